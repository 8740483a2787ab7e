/*
 * Moves the player in FixedUpdate using the horizontal and vertical input axes and passes each
 * step's movement vector to the child Player_Renderer for animation; StopMovement freezes the
 * player.
 */
using UnityEngine;

public class Player_Movement : MonoBehaviour
{
    private Player_Renderer isoRenderer;
    private Rigidbody2D rbody;
    public float movementSpeed = 1f;
    private bool canMove;

    void Awake()
    {
        rbody = GetComponent<Rigidbody2D>();
        isoRenderer = GetComponentInChildren<Player_Renderer>();
        canMove = true;
    }

    void Start()
    {
        transform.position = new Vector3(-2.5f, -1f, 0);
    }

    //move based on Axis Input, clamped to a magnitude of 1
    void FixedUpdate()
    {
        if (canMove)
        {
            Vector2 currentPos = rbody.position;
            float inputX = Input.GetAxis("Horizontal");
            float inputY = Input.GetAxis("Vertical");
            // Clamping keeps diagonal speed equal to straight speed: input (1, 1), about 1.41
            // long, becomes about (0.71, 0.71).
            Vector2 movement = Vector2.ClampMagnitude(new Vector2(inputX, inputY), 1f) * movementSpeed;
            
            Vector2 newPos = currentPos + movement * Time.fixedDeltaTime;
     
            isoRenderer.SetDirection(movement);
            rbody.MovePosition(newPos);
        }
        else
        {
            // A zero vector makes the renderer show the idle pose.
            isoRenderer.SetDirection(Vector2.zero);
        }
    }

    //stop moving
    public void StopMovement()
    {
        canMove = false;
    }
}
