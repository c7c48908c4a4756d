/*
 * Audio singleton: Awake publishes the instance that other scripts use to play the defender clip.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    public AudioClip deffender;
    private AudioSource audioSource;
    private void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayDeffenderSoundEffect()
    {
        // PlayOneShot lets repeated calls overlap.
        audioSource.PlayOneShot(deffender);
    }
}
