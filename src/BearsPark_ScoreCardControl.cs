using UnityEngine.EventSystems;

/// <summary>
/// A score card in the centre pile. Pressing it shows the card's hint, releasing hides it.
/// </summary>
public class BearsPark_ScoreCardControl : AlvaraBaseControl
{
    public System.Action downTouchCallback;
    public System.Action touchUpCallback;

    public override void Touch_Down_Bind(BaseEventData eventData)
    {
        base.Touch_Down_Bind(eventData);
        if (downTouchCallback != null)
        {
            downTouchCallback();
        }
    }

    public override void Touch_Up_Bind(BaseEventData eventData)
    {
        base.Touch_Up_Bind(eventData);
        if (touchUpCallback != null)
        {
            touchUpCallback();
        }
    }
}
