/*
 * Carries the player along with this object. On contact the player is parented here and the
 * Cinemachine brain switches to LateUpdate for both updates and blends. On separation the player
 * is unparented and the brain returns to FixedUpdate.
 */
using UnityEngine;
using Cinemachine;

public class Attach : MonoBehaviour
{
    public float tempDamp;
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.TryGetComponent<CharacterController>(out CharacterController player))
        {
            // Records the player's damp setting the first time only, while the field is still
            // zero.
            if (tempDamp == 0)
            {
                tempDamp = player.playerSettings.damp;
            }
            
            collision.gameObject.transform.parent = transform;
            GameManager.instance.cinemachineBrain.m_UpdateMethod = CinemachineBrain.UpdateMethod.LateUpdate;
            GameManager.instance.cinemachineBrain.m_BlendUpdateMethod = CinemachineBrain.BrainUpdateMethod.LateUpdate;
        }
        
    }
    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.TryGetComponent<CharacterController>(out CharacterController player))
        {
            GameManager.instance.cinemachineBrain.m_UpdateMethod = CinemachineBrain.UpdateMethod.FixedUpdate;
            GameManager.instance.cinemachineBrain.m_BlendUpdateMethod = CinemachineBrain.BrainUpdateMethod.FixedUpdate;
            collision.gameObject.transform.parent = null;
        }
    }
}
