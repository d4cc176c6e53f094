/*
 * Carousel item that overrides placement to keep its x position inside the parent's width and its
 * scale at or above 0.7.
 */
using UnityEngine;

public class LLShowCardItem : EnhanceItem
{
    private float scaleLimit = 0.7f;
    protected override void OnAwake()
    {
        float width= transform.parent.GetComponent<RectTransform>().rect.size.x;
        // Uses the width at the 0.7 minimum scale. With a parent of 800 and an item of 200, x is
        // 70 and the limits are (70, 730).
        float itemWidth= transform.GetComponent<RectTransform>().rect.size.x*0.7f;
        float x = itemWidth * 0.5f;
        positionLimit = new Vector2(x, width - x);
    }
    Vector2 positionLimit = Vector2.zero;

    public override void UpdateScrollViewItems(float xValue, float depthCurveValue, int depthFactor, float itemCount, float yValue, float scaleValue)
    {

        // Using scaleValue as its own maximum makes this a lower bound only.
        scaleValue = Mathf.Clamp(scaleValue, scaleLimit, scaleValue);
        xValue = Mathf.Clamp(xValue, positionLimit.x, positionLimit.y);
        // Starting from Vector3.one leaves the local z at 1.
        Vector3 worldPos = Vector3.one;
        Vector3 scaleTemp = Vector3.one;
        worldPos.x = xValue;
        worldPos.y = yValue;
        mTrs.localPosition = worldPos;
        SetItemDepth(depthCurveValue, depthFactor, itemCount);

        scaleTemp.x = scaleTemp.y = scaleValue;
        mTrs.localScale = scaleTemp;
    }

}
