/*
 * Each frame it tests a sphere at groundCheckObject against the selected layers and writes the
 * result to the shared PlayerSettings, where CharacterController reads it before allowing a jump;
 * the gizmo draws the same sphere.
 */
using UnityEngine;


public class GroundChecker : MonoBehaviour
{
    public PlayerSettings playerSettings;
    
    [Header("Select Ground Layer")]
    public LayerMask whatIsGroundLayer;
    public Transform groundCheckObject;

    private void Update()
    {
        playerSettings.isGrounded = Physics.CheckSphere(groundCheckObject.position, playerSettings.groundCheckerSphereRadius, whatIsGroundLayer);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(groundCheckObject.position, playerSettings.groundCheckerSphereRadius);
    }
}
