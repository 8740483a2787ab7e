/*
 * Chooses the player's eight-way animation: SetDirection maps a movement vector to a compass slice
 * through DirectionToIndex and plays the run clip for that slice. When the vector is near zero, it
 * plays the idle clip for the last direction instead. PlayerDeath plays the death clip and blocks
 * any later direction changes.
 */
using UnityEngine;

public class Player_Renderer : MonoBehaviour
{
    /// <summary>
    /// Both arrays follow DirectionToIndex order, counterclockwise from north, so a single index
    /// selects matching clips.
    /// </summary>
    public static readonly string[] staticDirections = { "Static N", "Static NW", "Static W", "Static SW", "Static S", "Static SE", "Static E", "Static NE"};
    public static readonly string[] runDirections = { "Run N", "Run NW", "Run W", "Run SW", "Run S", "Run SE", "Run E", "Run NE" };

    private Animator animator;
    /// <summary>
    /// Defaults to 0, so the player faces north until it first moves.
    /// </summary>
    private int lastDirection;
    private bool canMove;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        canMove = true;
    }

    //change player animation based on direction and whether player is moving or not
    public void SetDirection(Vector2 direction)
    {
        string[] directionArray = null;

        if (canMove)
        {
            if (direction.magnitude < 0.01f)
            {
                directionArray = staticDirections;
            }
            else
            {
                directionArray = runDirections;
                lastDirection = DirectionToIndex(direction, 8);
            }

            animator.Play(directionArray[lastDirection]);
        }
    }

    //Converts a direction to the index of an array in which the directions are spread out evenly and start at 12 o'clock counterclockwise
    public static int DirectionToIndex (Vector2 dir, int sliceCount)
    {
        Vector2 normDir = dir.normalized;
        float step = 360f / sliceCount;
        float halfStep = step / 2;
        // SignedAngle is positive counterclockwise, and adding half a slice centers each slice on
        // its direction. Example: right (1, 0) gives -90, plus 22.5 is -67.5, wrapped to 292.5,
        // divided by 45 is 6.5, and floored to 6, the E clips.
        float angle = Vector2.SignedAngle(Vector2.up, normDir);
        angle += halfStep;
        if (angle < 0)
        {
            angle += 360f;
        }
        float stepCount = angle / step;
        return Mathf.FloorToInt(stepCount);
    }

    public static int[] AnimatorStringArrayToHashArray(string[] animationArray)
    {
        int[] newArray = new int[animationArray.Length];
        for (int i = 0; i < animationArray.Length; i++)
        {
            newArray[i] = Animator.StringToHash(animationArray[i]);
        }
        return newArray;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object other)
    {
        return base.Equals(other);
    }

    public override string ToString()
    {
        return base.ToString();
    }

    //play death animation
    public void PlayerDeath()
    {
        canMove = false;
        animator.Play("Player_Death");
    }
}
