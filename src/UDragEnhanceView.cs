/*
 * Forwards pointer drags on an item to its enhance scroll view and turns plain clicks into item
 * clicks. OnBeginDrag stores the start position, OnDrag passes each delta, and OnEndDrag reports
 * elapsed time and total displacement; drags are ignored until SetScrollView supplies the view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UDragEnhanceView : EventTrigger
{
    private EnhanceScrollView enhanceScrollView = null;
    private MyUGUIEnhanceItem myUGUIEnhanceItem = null;
    Vector2 position;

    void Start()
    {
        // Without a MyUGUIEnhanceItem no item reference is stored, so clicks do nothing.
        if (null == transform.GetComponent<MyUGUIEnhanceItem>())
        {
            return;
        }

        SetEnhanceItem();
    }

    public void SetScrollView(EnhanceScrollView view)
    {
        enhanceScrollView = view;
    }

    public void SetEnhanceItem()
    {
        myUGUIEnhanceItem = GetComponent<MyUGUIEnhanceItem>();
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        position = eventData.position;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        if (enhanceScrollView != null)
        {
            enhanceScrollView.OnDragEnhanceViewMove(eventData.delta,false);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        // Elapsed unscaled time since eventData.clickTime; for example, 2.0 then 2.3 gives 0.3
        // seconds.
        float time = Time.unscaledTime - eventData.clickTime;
        Vector2 distance = eventData.position - position;

        if (enhanceScrollView != null)
        {
            enhanceScrollView.OnDragEnhanceViewEnd(time, distance,false);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        // Skips clicks that end a drag, so swiping does not open the item.
        if (myUGUIEnhanceItem != null && false == eventData.dragging)
        {
            myUGUIEnhanceItem.OnClickUGUIButton();
        }
    }
}
