/*
 * Drives the player from keyboard input each frame. The axes set a move direction that feeds the
 * animator speed, turns the body relative to the camera and sets Rigidbody velocity along the
 * facing. Grounded state comes from the shared PlayerSettings asset. Death arrives through
 * Actions.OnPlayerDied, which freezes input, plays the glitch video and respawns through
 * CheckpointManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class CharacterController : MonoBehaviour
{
    public PlayerSettings playerSettings;
    public bool isObjectDetected;
    public float objectDistance;
    float inputX;
    float inputY;
    Animator animator;
    Vector3 moveDirection;
    Rigidbody rigidbody;
    Transform camera;
    public bool isJumping;
    public bool stopInput;
    public bool isDied;
    public bool isSlowed;
    private void OnEnable()
    {
        Actions.OnPlayerDied += Died;
    }
    private void OnDisable()
    {
        Actions.OnPlayerDied -= Died;
    }
    private void Awake()
    {
        Initilaze();
    }
    public void Initilaze()
    {
        animator = GetComponent<Animator>();
        rigidbody = GetComponent<Rigidbody>();
        camera = Camera.main.transform;
        Cursor.lockState = CursorLockMode.Locked;
    }
    private void Update()
    {
        // While input is frozen, the move direction is cleared and the animator speed damps toward
        // zero; velocity is not touched on this path.
        if (stopInput)
        {
            moveDirection = Vector3.zero;
            animator.SetFloat("speed", 0, 0.2f, Time.deltaTime);
            return;
        }
        inputX = Input.GetAxis("Horizontal");
        inputY = Input.GetAxis("Vertical");
        moveDirection.x = inputX;
        moveDirection.z = inputY;
        InputMove();
        Rotate();
        MoveWithRigidbody();
        ObjectChecker();
        if (Input.GetKeyDown(KeyCode.Space) && playerSettings.isGrounded == true && isJumping == false)
        {
            Jump();
        }

        // isSlowed is set after movement has run, so a Shift change first affects the next frame's
        // animation speed; holding Left Shift gives full speed.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            isSlowed = false;
        }
        else
        {
            isSlowed = true;
        }
    }
    public void InputMove() // Smoothly changes the characters' speed for animation.
    {
        // Normalized magnitude is 1 for any input and 0 for none, so speed is 1, 0.5 or 0; e.g.
        // input (0.3, 0.4) without Shift gives 0.5.
        float speed = isSlowed ? moveDirection.normalized.magnitude / 2 : moveDirection.normalized.magnitude;
        animator.SetFloat("speed", speed, playerSettings.damp, Time.deltaTime * 10);
    }

    public void MoveWithRigidbody() // Moves the character using rigidbody component.
    {
        // Speed is constant whatever the input size, because velocity follows the facing set by
        // Rotate; the vertical component is kept so gravity and jump impulses survive.
        if (moveDirection.magnitude > 0.1)
        {
            Vector3 velocity = transform.forward * playerSettings.rigidbodyMoveSpeed;
            velocity.y = rigidbody.velocity.y;
            rigidbody.velocity = velocity;
        }
        else
        {
            rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
        }

    }

    public void Rotate() // When you walk, rotates the character according to the camera.
    {
        if (moveDirection.magnitude >= 0.1)
        {
            // Atan2(x, z) is the input angle measured from forward, offset by the camera yaw; e.g.
            // right input (1, 0) gives 90, and a yaw of 30 makes it 120 degrees.
            float targetAngle = Mathf.Atan2(moveDirection.normalized.x, moveDirection.normalized.z) * Mathf.Rad2Deg +
                                camera.eulerAngles.y;
            float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle,
                ref playerSettings.turnSmoothVelocity, playerSettings.turnSmoothTime);
            transform.rotation = Quaternion.Euler(0f, angle, 0f);
        }
    }

    
    public void Jump() // The character jump.
    {
        // Root motion is switched off so the animation does not override the impulse; JumpFinished
        // restores it and clears isJumping, which Update requires before the next jump.
        animator.applyRootMotion = false;
        rigidbody.AddForce(Vector3.up * playerSettings.jumpPower, ForceMode.Impulse);
        animator.SetTrigger("Jump");
        animator.SetBool("IsJumping", true);
        isJumping = true;
    }
    public void ObjectChecker() // Emits a straight ray from the characters' position to rightaheadforwards.
    {
        Vector3 objectCheckerPosition = transform.position;
        objectCheckerPosition.y += 0.5f;
        
        Debug.DrawRay(objectCheckerPosition, transform.forward * 5f, Color.yellow);
        
        
        // The ray starts 0.5 above the pivot and reaches 5 units; with no hit, objectDistance is
        // set to 999.
        if (Physics.Raycast(objectCheckerPosition, transform.forward * 5f, out RaycastHit hit, 5f))
        {
            isObjectDetected = true;
            objectDistance = Vector3.Distance(hit.point, objectCheckerPosition);
        }
        else
        {
            isObjectDetected = false;
            objectDistance = 999;
        }
    }

    public void JumpFinished()
    {
        isJumping = false;
        animator.SetBool("IsJumping", false);
        animator.applyRootMotion = true;
    }

    private void OnGUI()
    {
        GUI.color = Color.red;
        GUI.Label(new Rect(10, 10, 100, 20),rigidbody.velocity.magnitude.ToString());
    }

    public void Died()
    {
        StartCoroutine(OnDied());
    }

    public IEnumerator OnDied()
    {
        isDied = true;
        // Input stays frozen for 2 seconds while the respawn comes after 1, so the player stands
        // still for a second at the checkpoint; isDied blocks death triggers until the respawn.
        StartCoroutine(StopInput(2));
        GameManager.instance.PlayGlitch();
        yield return new WaitForSeconds(1);
        CheckpointManager.instance.ReSpawn();
        isDied = false;
    }

    public IEnumerator StopInput(float delay)
    {
        stopInput = true;
        yield return new WaitForSeconds(delay);
        stopInput = false;
    }
}
