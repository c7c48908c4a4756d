using UnityEngine;

/// <summary>
/// Turns the head and body toward where the camera is looking, using the animator IK pass.
/// </summary>
public class IKLook : MonoBehaviour
{
    Transform camera;
    Animator animator;
    private void Awake()
    {
        Initilaze();
    }
    public void Initilaze()
    {
        animator = GetComponent<Animator>();
        camera = Camera.main.transform;
    }
    private void OnAnimatorIK(int layerIndex)
    {
        animator.SetLookAtWeight(0.8f, 1, 1, 0.5f, 0.8f);
        // The target is 25 units from the character along the camera's forward, not from the
        // camera.
        var lookRay = new Ray(transform.position, camera.transform.forward);
        animator.SetLookAtPosition(lookRay.GetPoint(25));
    }
}
