/*
 * A ScrollRect that runs its own drag start and end handling first and then passes the event to an
 * optional delegate, so an owner can react to drags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//可控制拖动开始和拖动结束的scroll控件
public class Art_ScrollRectView : ScrollRect
{
    public delegate void EventOnBeginDrag(PointerEventData data);
    public delegate void EventOnEndDrag(PointerEventData data);
    public Art_ScrollRectView.EventOnBeginDrag eventOnBeginDrag;
    public Art_ScrollRectView.EventOnEndDrag eventOnEndDrag;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (eventOnBeginDrag != null)
        {
            eventOnBeginDrag(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (eventOnEndDrag != null)
        {
            eventOnEndDrag(eventData);
        }
    }
}
