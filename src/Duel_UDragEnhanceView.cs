/*
 * Event trigger that forwards each drag's pointer delta to OnDragEnhanceViewMove and each drag end
 * to OnDragEnhanceViewEnd of the view given through SetScrollView, which Init calls; until a view
 * is set, drags reach only the base EventTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Duel_UDragEnhanceView : EventTrigger 
{
    private Duel_EnhanceScrollView enhanceScrollView;

    public void SetScrollView(Duel_EnhanceScrollView view)
    {
        enhanceScrollView = view;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
    }

     
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        if (enhanceScrollView != null)
        {
            enhanceScrollView.OnDragEnhanceViewMove(eventData.delta);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
    
        if (enhanceScrollView != null)
        {
            enhanceScrollView.OnDragEnhanceViewEnd();
        }
    }
}
