using UnityEngine;

/// <summary>
/// One item of Duel_EnhanceScrollView. The view places it along its curves through
/// UpdateScrollViewItems; subclasses draw the depth and selection.
/// </summary>
public class Duel_EnhanceItem : MonoBehaviour
{
    // 在全部卡牌中的序号
    public int IndexInAll;
    // 在曲线上相对中心的偏移
    public float CenterOffSet;
    // 按位置排序后的序号
    public int RealIndex;

    void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    /// <summary>
    /// 更新该Item的位置、深度和缩放
    /// </summary>
    public void UpdateScrollViewItems(float xValue, float depthCurveValue, int itemCount, float yValue, float scaleValue)
    {
        transform.localPosition = new Vector3(xValue, yValue, 0);
        SetItemDepth(depthCurveValue, itemCount);
        transform.localScale = new Vector3(scaleValue, scaleValue, 1);
    }

    protected virtual void SetItemDepth(float depthCurveValue, float itemCount)
    {
    }

    public virtual void SetSelectState(bool isCenter)
    {
    }

    public virtual void SetVisible(bool isVisible)
    {
    }

    /// <summary>
    /// 点击Item，滚动到中间
    /// </summary>
    protected void OnClickEnhanceItem()
    {
        if (Duel_EnhanceScrollView.GetInstance != null)
        {
            Duel_EnhanceScrollView.GetInstance.SetHorizontalTargetItemIndex(this);
        }
    }
}
