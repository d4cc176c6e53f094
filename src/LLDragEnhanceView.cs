using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 需要添加的视图拖动事件，继承EventTrigger 
/// </summary>
public class LLDragEnhanceView : EventTrigger
{
    /// <summary>
    /// 视图集合
    /// </summary>
    private EnhanceScrollView enhanceScrollView;

    /// <summary>
    /// 设置视图集合
    /// </summary>
    /// <param name="view"></param>
    public void SetScrollView(EnhanceScrollView view)
    {
        enhanceScrollView = view;
    }

    /// <summary>
    /// 开始拖动
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        position = eventData.position;
    }

    /// <summary>
    /// 拖动
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (enhanceScrollView != null)
        {
            // Passes only the per-frame delta, so the view accumulates the movement itself.
            enhanceScrollView.OnDragEnhanceViewMove(eventData.delta, true);
        }
    }

    /// <summary>
    /// 结束拖动
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // Time from the last press to release, both on the unscaled clock, so it holds while the
        // timescale is paused.
        float clickTime = Time.unscaledTime - eventData.clickTime;
        // Total swipe from the begin-drag point, for example releasing at (300,100) after starting
        // at (100,100) gives (200,0).
        Vector2 dragDistance = eventData.position - position;
        if (enhanceScrollView != null)
        {
            enhanceScrollView.OnDragEnhanceViewEnd(clickTime, dragDistance, true);
        }
    }

    /// <summary>
    /// 开始滑动的位置
    /// </summary>
    private Vector2 position;
}
