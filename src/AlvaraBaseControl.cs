/*
 * Turns pointer events into click, drag and long-press callbacks for a scene object.
 * Touch_Down_Bind records the press point, Update counts how long it is held, Touch_Drag_Bind
 * passes each move on as a world-space delta, and Touch_Up_Bind decides whether the release counts
 * as a click before clearing the press state. Subclasses override the four empty virtual hooks to
 * react.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Concurrent;

public class AlvaraBaseControl : MonoBehaviour
{
    [HideInInspector]
    public bool hasDrag = false;

    /// <summary>
    /// Filled from Camera.main on first use and again whenever the cached camera is null.
    /// </summary>
    private Camera mCanera;

    public Camera MainCamera
    {
        get
        {
            if (mCanera == null)
                mCanera = Camera.main;
            return mCanera;

        }
    }

    /// <summary>
    /// Seconds a press must be held before Touch_LongTouch runs.
    /// </summary>
    private const float timeLong = 0.4f;

    private bool touched = false;

    private Vector2 touchDownPosition;

    private Vector3 beforePosition;

    private float touchDuration;

    private void Update()
    {
        if (touched)
        {
            // touchDuration is cleared only on release, so once it passes 0.4 s Touch_LongTouch
            // runs again on every frame until the pointer goes up.
            touchDuration += Time.deltaTime;

            if (touchDuration >= timeLong)
            {
                Touch_LongTouch();
            }
        }
    }

    public virtual void Touch_Down_Bind(BaseEventData eventData)
    {
        touched = true;
        // Screen-space press point, kept for the click tolerance check in Touch_Up_Bind.
        touchDownPosition = (eventData as PointerEventData).position;
        //按下时设置扔的基准位置
        beforePosition = MainCamera.ScreenToWorldPoint((eventData as PointerEventData).position);
    }

    public virtual void Touch_Drag_Bind(BaseEventData eventData)
    {
        Touch_Drag(eventData);

        //滑动变化值
        Vector3 delta = MainCamera.ScreenToWorldPoint((eventData as PointerEventData).position) - beforePosition;
        // Only x and y movement is passed on, so overrides of Touch_Drag3D get a planar delta.
        delta.z = 0;

        // Each call gets the change since the previous drag event, not since the press.
        Touch_Drag3D(delta);

        //更新上一次的位置
        beforePosition = MainCamera.ScreenToWorldPoint((eventData as PointerEventData).position);

        hasDrag = true;
    }
    public virtual void Touch_Up_Bind(BaseEventData eventData)
    {
        //移动超过阈值就不算点击了
        int dis = (int)System.Math.Ceiling(Screen.dpi / 160) * 2;
        // The release must fall inside a square of ±dis pixels around the press point. For
        // example, at 320 dpi dis is ceil(2) * 2 = 4, and at 480 dpi it is 6.
        if ((eventData as PointerEventData).position.x >= touchDownPosition.x - dis)
        {
            if ((eventData as PointerEventData).position.x <= touchDownPosition.x + dis)
            {
                if ((eventData as PointerEventData).position.y >= touchDownPosition.y - dis)
                {
                    if ((eventData as PointerEventData).position.y <= touchDownPosition.y + dis)
                    {
                        Touch_Click(eventData);
                        // hasDrag is cleared only by a click, so after a drag ending outside the
                        // square it stays true until a later click.
                        hasDrag = false;
                    }
                }
            }
        }

        // The press state is reset whether or not a click fired, which stops Update from counting
        // hold time.
        touched = false;
        beforePosition = Vector3.zero;
        touchDuration = 0;
    }

    public virtual void Touch_Drag(BaseEventData eventData)
    {
    }

    public virtual void Touch_Drag3D(Vector3 pDelta)
    {
    }
    public virtual void Touch_Click(BaseEventData eventData)
    {
    }

    public virtual void Touch_LongTouch()
    {
    }
}
