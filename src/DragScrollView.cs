/*
 * Detects long vertical drags on a looping vertical scroll list and raises one of two Unity events
 * when such a drag ends with the list already at an end. OnBeginDrag records the start height and
 * arms the check. OnEndDrag measures the travel, reads the normalized position from the scroll
 * rect found in Awake, and then disarms.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class DragScrollView : MonoBehaviour, IBeginDragHandler,IEndDragHandler{

    float startY;
    bool canLoadData = false;

    LoopVerticalScrollRect loopRect;

    public UnityEvent _dragUpEndCallback;
    public UnityEvent _dragDownEndCallback;

    void Awake()
    {
        loopRect = GetComponent<LoopVerticalScrollRect>();
    }

    public void ResetCallback()
    {
        // Replaces both events with fresh empty ones, which drops every listener added in the
        // Inspector or by code.
        _dragUpEndCallback = new UnityEvent();
        _dragDownEndCallback = new UnityEvent();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        startY = eventData.position.y;
        canLoadData = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        var offsetY = Mathf.Abs(eventData.position.y - startY);
        // Only drags that travel more than 200 pixels up or down count; shorter drags just reset
        // the state below.
        if (canLoadData && offsetY > 200f)
        {
            var curValue = loopRect.verticalNormalizedPosition;
            // At or below 0 the dragDown event fires and at or above 1 the dragUp event fires;
            // positions in between fire nothing.
            if (curValue <= 0)
            {
                if(_dragDownEndCallback != null)
                    _dragDownEndCallback.Invoke();
            }
            else if (curValue >= 1)
            {
                if(_dragUpEndCallback != null)
                    _dragUpEndCallback.Invoke();
            }
        }
        //重置初始值
        startY = 0;
        canLoadData = false;
    }
}
