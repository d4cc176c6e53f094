/*
 * Makes a guide arrow bob back and forth along one axis every frame. Update adds MoveSpeed units
 * per second to moveDistance, turns back once it passes MaxDistance or drops below zero, and
 * translates the transform by the same step in the chosen direction.
 */
using DG.Tweening;
using UnityEngine;

public class Wonder_AnimGuideArrow : MonoBehaviour
{
    public enum Direction
    {
        Left, Right, Up, Down,
    }

    public Direction direction;

    public int MoveSpeed = 40;
    private float moveDistance;
    private float tempMoveDistance;
    private float MaxDistance = 30;
    /// <summary>
    /// True while stepping outward with positive steps, false while returning.
    /// </summary>
    private bool isOutter = true;

    void Update()
    {
        // The bounds are checked before stepping, so the travel can overshoot by up to one frame's
        // step, about 0.67 units at 40 per second and 60 fps.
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
        moveDistance += tempMoveDistance;
        switch (direction)
        {
            case Direction.Up:
                transform.Translate(Vector3.up * tempMoveDistance);
                break;
            case Direction.Down:
                transform.Translate(Vector3.down * tempMoveDistance);
                break;
            case Direction.Left:
                transform.Translate(Vector3.left * tempMoveDistance);
                break;
            case Direction.Right:
                transform.Translate(Vector3.right * tempMoveDistance);
                break;
        }
    }

    public void Stop()
    {
        if (transform != null)
        {
            transform.DOKill();
        }
    }

}
