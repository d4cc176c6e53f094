/*
 * Makes a guide arrow bob back and forth along one axis every frame. moveDistance tracks the
 * offset from the starting point. Update reverses the step once that offset passes MaxDistance or
 * drops below zero, then translates the transform in the chosen direction.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 指示箭头动画类
/// </summary>
public class Anim_GuideArrowUtil : MonoBehaviour
{
    public int MoveSpeed = 40;
    /// <summary>
    /// 最大移动距离  
    /// </summary>
    private float MaxDistance = 30;

    private bool isOutter = true;

    //移动方向  
    public Direction direction;

    /// <summary>
    /// 移动的距离  
    /// </summary>
    private float moveDistance;
    /// <summary>
    /// 每一次移动的距离  
    /// </summary>
    private float tempMoveDistance;


    void Update()
    {
        // The direction flips only after a bound is crossed, so the arrow overshoots by up to one
        // frame's step; at speed 40 and 0.02 s per frame it moves 0.8 per frame and turns just
        // past 30.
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

        switch (direction) {
            case Direction.Up:
                transform.Translate(Vector3.up * tempMoveDistance);
                break;
            case Direction.Down:
                // Down and Right negate the Up and Left vectors; Translate moves in local space by
                // default.
                transform.Translate(-Vector3.up * tempMoveDistance);
                break;
            case Direction.Left:
                transform.Translate(Vector3.left * tempMoveDistance);
                break;
            case Direction.Right:
                transform.Translate(-Vector3.left * tempMoveDistance);
                break;
        }
    }

    /// <summary>
    /// 停止所有动画  
    /// </summary>
    public void Stop()
    {
        if (this.transform != null)
        {
            // DOKill stops only DOTween tweens on this transform; the Update-driven bobbing keeps
            // running while the component is enabled.
            this.transform.DOKill();
        }
    }
    
    
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down,
    }
}
