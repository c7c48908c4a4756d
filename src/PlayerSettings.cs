/*
 * Shared movement settings asset; it also holds runtime state, the grounded flag and turn
 * velocity, that the player scripts write.
 */
using UnityEngine;
[CreateAssetMenu]
public class PlayerSettings : ScriptableObject
{
    public float damp = 1;
    [HideInInspector]
    public float turnSmoothVelocity;
    public float turnSmoothTime = 0.1f;
    [Header("Rigidbody Settings")]
    public float rigidbodyMoveSpeed;
    [Header("Ground Settings")]
    public bool isGrounded;
    public float groundCheckerSphereRadius;
    [Header("Jump Settings")]
    public float jumpPower = 80f;
}
