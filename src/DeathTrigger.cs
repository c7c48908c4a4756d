/*
 * Invisible volume that broadcasts player death when the player enters it.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
    private void Awake()
    {
        Destroy(GetComponentInChildren<MeshRenderer>());
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out CharacterController player))
        {
            // isDied stays true during the death sequence, so entering again then is ignored.
            if (player.isDied == false)
            {
                Actions.OnPlayerDied.Invoke();
            }
        }
    }
}
