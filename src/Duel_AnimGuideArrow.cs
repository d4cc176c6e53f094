/*
 * Makes a guide arrow point in the chosen direction and bob back and forth along it in world
 * space. Start rotates the arrow once about z: Up is left as is, Down is rotated 180 degrees, and
 * Left and Right are rotated by 90 and -90 degrees. Each Update steps the arrow MoveSpeed units
 * per second outward until its offset passes MaxDistance, then steps it back until the offset
 * drops below zero. At the default speed of 40 and a distance of 30, each leg takes about 0.75
 * seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Duel_AnimGuideArrow : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }

    public Direction direction;
    /// <summary>
    /// Units per second along the pointing direction.
    /// </summary>
    public int MoveSpeed = 40;

    private float MaxDistance = 30f;

    /// <summary>
    /// Running offset from the start position, in the same units as MaxDistance.
    /// </summary>
    private float moveDistance = 0f;
    private float tempMoveDistance = 0f;

    private bool isOutter = true;

    // Use this for initialization
    void Start()
    {
        switch (direction)
        {
            case Direction.Up:
                {

                }
                break;
            case Direction.Down:
                {
                    transform.Rotate(new Vector3(0, 0, 180));
                }
                break;
            case Direction.Left:
                {
                    transform.Rotate(new Vector3(0, 0, 90));
                }
                break;
            case Direction.Right:
                {
                    transform.Rotate(new Vector3(0, 0, -90));
                }
                break;
        }
    }
    /// <summary>
    /// 暂停动画
    /// </summary>
    public void Stop()
    {
        if (transform != null)
        {
            // Kills any DOTween tweens that target this transform.
            transform.DOKill();
        }
    }

    void Update()
    {
        // The direction only flips after the offset passes a bound, so each turn overshoots by at
        // most one frame's step.
        if (MaxDistance < moveDistance)
        {
            isOutter = false;
        }
        else if (moveDistance < 0)
        {
            isOutter = true;
        }
        if (isOutter)
        {
            tempMoveDistance = MoveSpeed * Time.deltaTime;
        }
        else
        {
            tempMoveDistance = -MoveSpeed * Time.deltaTime;
        }
        // The offset is accumulated before moving, so it stays in step with the actual
        // displacement.
        moveDistance += tempMoveDistance;
        switch (direction)
        {
            case Direction.Up:
                {
                    transform.Translate(Vector3.up * tempMoveDistance, Space.World);
                }
                break;
            case Direction.Down:
                {
                    transform.Translate(-Vector3.up * tempMoveDistance, Space.World);
                }
                break;
            case Direction.Left:
                {
                    transform.Translate(Vector3.left * tempMoveDistance, Space.World);
                }
                break;
            case Direction.Right:
                {
                    // -Vector3.left is world right.
                    transform.Translate(-Vector3.left * tempMoveDistance, Space.World);
                }
                break;
        }
    }
}
