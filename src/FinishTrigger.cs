/*
 * After the player enters, it waits 15 seconds and loads build scene 2; Unity runs this
 * IEnumerator trigger handler as a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishTrigger : MonoBehaviour
{
    public bool isUsed;
    private void Awake()
    {
        Destroy(GetComponentInChildren<MeshRenderer>());
    }

    private IEnumerator OnTriggerEnter(Collider other)
    {
        if (isUsed)
        {
            yield break;
        }
        
        if (other.TryGetComponent(out CharacterController player))
        {
            Debug.Log("Finish girildi");
            // Set before the wait so that entries during the wait exit early.
            isUsed = true;
            yield return new WaitForSeconds(15);
            SceneManager.LoadScene(2);
        }
    }
}
