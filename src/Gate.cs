/*
 * Opening enables every listed Animator, so their animations start only then, and plays the
 * AudioSource on this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gate : MonoBehaviour
{
    public bool isActive;
    public List<Animator> animators;
    public float speed;

    private void Awake()
    {
        
    }

    public void Open()
    {
        foreach (var animator in animators)
        {
            animator.enabled = true;
        }

        GetComponent<AudioSource>().Play();
    }
}
