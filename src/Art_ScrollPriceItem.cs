/*
 * One number label on a vertical wheel driven by InfinityGridLayoutGroup. The parent gives each
 * item a fixed IndexInAll and CenterOffSet; on every update the item takes the whole part of
 * centerValue plus its offset as a lap and computes both its y position and its number from lap ×
 * itemCount + index. Numbers above maxNum show blank, while mNum still records them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每一个显示数字的 滚动面板项
/// </summary>
public class Art_ScrollPriceItem : MonoBehaviour
{

    public int IndexInAll          //在列表里面的索引
    {
        get { return indexInAll; }
        set { indexInAll = value; }
    }

    public float CenterOffSet       //在动画曲线上的偏移量
    {
        get { return dCurveCenterOffset; }
        set { dCurveCenterOffset = value; }
    }

    private int indexInAll;
    private float dCurveCenterOffset;
    private Text mText;
    private RectTransform mRectTransform;

    public int mNum;

    private void Awake()
    {
        mRectTransform = transform.GetComponent<RectTransform>();
        mText = GetComponent<Text>();
    }

    /// <summary>
    /// 更新列表项x坐标，y坐标以及层级关系
    /// </summary>
    /// <param name="yPosCurveValue"></param>
    /// <param name="siblingCurveValue"></param>
    /// <param name="itemCount">Item count.</param>
    /// <param name="centerValue">Center value.</param>
    public void UpdateScrollViewItems(float yPosCurveValue, float siblingCurveValue, int itemCount, float centerValue, int maxNum)
    {
        SetItemPosition(centerValue, itemCount);
        SetItemSibling(siblingCurveValue, itemCount);
        SetItemTextNum(centerValue, itemCount, maxNum);
    }

    protected void SetItemPosition(float centerValue, int itemCount)
    {
        // Example: centerValue 1.3, offset 0.5, 4 items, index 2 gives lap 1 and y = (1×4 + 2 + 1)
        // × 90 + 45 = 675; x is kept.
        float Y = (((int)(centerValue + dCurveCenterOffset)) * itemCount + indexInAll + 1) * 90f + 45f;
        Vector3 targetPos = Vector3.one;
        targetPos.x = mRectTransform.anchoredPosition.x;
        targetPos.y = Y;
        mRectTransform.anchoredPosition = targetPos;
    }

    protected void SetItemSibling(float siblingCurveValue, int itemCount)
    {
        // The curve value is scaled by the item count, so 0.6 with 4 items gives sibling index 2.
        int siblingIndex = (int)(siblingCurveValue * itemCount);
        this.transform.SetSiblingIndex(siblingIndex);
    }

    protected void SetItemTextNum(float centerValue, int itemCount, int maxNum)
    {
        // Uses the same lap as the position, so the number is one less than the row used for y;
        // the example above shows 6.
        int num = ((int)(centerValue + dCurveCenterOffset)) * itemCount + indexInAll;
        if (num <= maxNum)
        {
            SetTextNum(num);
        }
        else
        {
            // mNum is still set, so GetNum reports the out-of-range number even though the label
            // is blank.
            mText.text = "";
            mNum = num;
        }

    }

    public void SetTextNum(int num)
    {
        mText.text = System.Convert.ToString(num);
        mNum = num;
    }

    public int GetNum()
    {
        return mNum;
    }
}
