/*
 * Turns Unity pointer callbacks on a UI element into card gestures (click, long press, long-press
 * end, and drag begin, move and end), each raised through a UnityEvent. OnPointerDown records the
 * press time, and Update polls it each frame to fire onLongPress once durationThreshold seconds
 * pass without a drag. The flags isPointerDown, longPressTriggered and isDrag are shared across
 * handlers. This is how a long press suppresses click and drag moves, and how a drag suppresses
 * click and long press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class LLCardDrag : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public class MyEvent : UnityEvent<PointerEventData>
    {

    }

    /// <summary>
    /// Seconds a press must be held before onLongPress fires; the check is strictly greater-than,
    /// so with 0.5 a press held exactly 0.5 s has not yet triggered.
    /// </summary>
    public float durationThreshold = 0.5f;

    public UnityEvent onLongPress = new UnityEvent();
    public UnityEvent onClick = new UnityEvent();
    public UnityEvent onLongPressEnd = new UnityEvent();
    public UnityEvent onDragBegin = new UnityEvent();

    public MyEvent onPointerEnter = new MyEvent();
    public MyEvent onDrag = new MyEvent();
    public MyEvent onDragEnd = new MyEvent();
    public MyEvent onPointerExit = new MyEvent();

    public UnityAction<PointerEventData> onPointerEnterAction;
    public UnityAction<PointerEventData> onDragAction;
    public UnityAction<PointerEventData> onDragEndAction;
    public UnityAction<PointerEventData> onPointerExitAction;


    private bool isPointerDown = false;
    private bool longPressTriggered = false;
    private bool isDrag = false;

    private float timePressStarted;

    /// <summary>
    /// Screen position of the current gesture: the press point after OnPointerDown, the drag start
    /// point after OnBeginDrag, and zero after release, exit or drag end.
    /// </summary>
    public Vector2 pressPosition = Vector2.zero;

    private void Update()
    {
        // Fires once per press, since longPressTriggered stays true until the next OnPointerDown
        // clears it.
        if (isPointerDown && !longPressTriggered && !isDrag)
        {
            if (Time.time - timePressStarted > this.durationThreshold)
            {
                longPressTriggered = true;
                onLongPress.Invoke();
            } // end of if
        } // end of if
    } // end update

    public void OnPointerDown(PointerEventData eventData)
    {
        // With more than one touch the press is ignored, so no timer starts and the flags keep
        // their earlier values.
        if (Input.touchCount > 1)
        {
            return;
        } 
        timePressStarted = Time.time;
        isPointerDown = true;
        // The only reset of longPressTriggered, so suppression from the last long press lasts
        // until the next press.
        longPressTriggered = false;
        pressPosition = eventData.pressPosition;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        bool wasPointerDown = isPointerDown;
        isPointerDown = false;
        pressPosition = Vector2.zero;
        // An exit before release already cleared isPointerDown, so onLongPressEnd is raised at
        // most once per press.
        if (wasPointerDown && longPressTriggered)
        {
            onLongPressEnd.Invoke();
        } // end of if
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        onPointerEnter.Invoke(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        bool wasPointerDown = isPointerDown;
        // Ending the press here stops Update from firing a long press later; onPointerExit is
        // raised after any onLongPressEnd.
        isPointerDown = false;
        pressPosition = Vector2.zero;
        if (wasPointerDown && longPressTriggered)
        {
            onLongPressEnd.Invoke();
        }

        onPointerExit.Invoke(eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Input.touchCount > 1)
        {
            return;
        } 

        if (!longPressTriggered && !isDrag)
        {
            onClick.Invoke();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 1)
        {
            return;
        }

        isDrag = true;

        pressPosition = eventData.position;
        onDragBegin.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    { 
        if (Input.touchCount > 1)
        {
            return;
        }

        // Movement is not forwarded after a long press, though onDragBegin and onDragEnd still
        // fire.
        if (!longPressTriggered)
        {
            onDrag.Invoke(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // No multi-touch check here, so isDrag is cleared on every drag end.
        isDrag = false;
        pressPosition = Vector2.zero;
        onDragEnd.Invoke(eventData);
    }
}
