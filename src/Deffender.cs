/*
 * When the player enters, the object tweens to downPos over duration while the screen blacks out
 * with a sound for one second; when the tween ends, it fires the inspector event and then the
 * shared death action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class Deffender : MonoBehaviour
{
    [SerializeField] private Vector3 downPos;
    public UnityEvent completeAction;
    public float duration = 0.3f;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent<CharacterController>(out CharacterController player))
        {
            StartCoroutine(PlaySound());
            transform.DOMove(downPos, duration).OnComplete(CompleteFallAction);
        }
    }

    public void CompleteFallAction()
    {
        completeAction.Invoke();
        Actions.OnPlayerDied.Invoke();
    }
    
    public IEnumerator PlaySound()
    {
        GameManager.instance.blackImage.SetActive(true);
        AudioManager.instance.PlayDeffenderSoundEffect();
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(0.5f);
        GameManager.instance.blackImage.SetActive(false);
    }

    private void Reset()
    {
        // Reset runs in the editor, so downPos starts at the placed position.
        downPos = transform.position;
    }
}
