/*
 * Turns a scroll rect into a number picker: this object's RectTransform is the scrolled content,
 * sized to maxPrice + 2 rows of 90 units, and a fixed set of Art_ScrollPriceItem labels is moved
 * and renumbered as it scrolls. Scroll movement becomes changes of curCenterValue, one unit per
 * four rows, which every item reads to place itself and choose its number. When scrolling settles
 * with no drag active, the content tweens so the nearest item snaps into place, and isCorrecting
 * keeps the tween from scheduling another settle. Init must run before scrolling or
 * SetCurrentPrice because it wires the callbacks and sets rectTransform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Art_ScrollPriceItem 的父类，总的滚动面板
/// </summary>
public class InfinityGridLayoutGroup : MonoBehaviour
{

    //每一项的高度
    private const float ITEM_HEIGHT = 90;
    //总滚动面板的高度
    private const float TotalScrollPriceHeight = ITEM_HEIGHT * 4;

    [SerializeField]
    private Art_ScrollPriceItem[] scrollPriceItems;//滚动面板的各项

    [SerializeField]
    private AnimationCurve positionCurve;//y坐标调节曲线

    [SerializeField]
    private AnimationCurve siblingCurve;//改变层级关系的曲线

    public Art_ScrollRectView scrollRect;

    private RectTransform rectTransform;

    private float SCROLL_VIEW_HEIGHT = 1000;//滚动面板的高度 

    private float dFactor = 0.25f;  //这个会影响显示index depth的动画曲线取值

    private float curCenterValue;   //当前显示在最中间的那一项的指数

    private List<Art_ScrollPriceItem> listSortedItems = new List<Art_ScrollPriceItem>();        //将scrollPriceItems里的元素储存到list数组

    private bool hasInit = false;

    private Vector2 startPosition;  //面板滚动起始点

    private int maxPrice;

    private bool isDraging = false;

    private bool isCorrecting = false;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(int maxPrice)
    {
        // The first call wires the listeners and numbers the items; with four items the offsets
        // are 0.75, 0.5, 0.25 and 0 and the labels 0 to 3. A later call with the same maxPrice
        // returns at once, and a different one resizes and resets the content to the top.
        if (!hasInit)
        {
            scrollRect.onValueChanged.AddListener(data => { ScrollCallback(data); });
            scrollRect.eventOnBeginDrag = OnBeginDrag;
            scrollRect.eventOnEndDrag = OnEndDrag;

            for (int i = 0; i < scrollPriceItems.Length; ++i)
            {
                listSortedItems.Add(scrollPriceItems[i]);
            }

            for (int i = 0; i < listSortedItems.Count; i++)
            {
                Art_ScrollPriceItem item = listSortedItems[i];
                item.CenterOffSet = dFactor * (listSortedItems.Count - i - 1);
                item.IndexInAll = i;
                item.SetTextNum(i);
            }
            this.hasInit = true;
        }else if (this.maxPrice == maxPrice)
        {
            return;
        }

        this.maxPrice = maxPrice;
        // Example: maxPrice 10 gives a height of 1080 and a start y of 1080 - 45 - 90 = 945.
        SCROLL_VIEW_HEIGHT = (maxPrice+2) * ITEM_HEIGHT;
        this.rectTransform = this.gameObject.GetComponent<RectTransform>();
        UnityEngine.Vector2 pos = this.rectTransform.anchoredPosition;
        this.rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x, this.SCROLL_VIEW_HEIGHT);
        Vector2 curPosition = new Vector2(this.rectTransform.anchoredPosition.x, this.SCROLL_VIEW_HEIGHT-ITEM_HEIGHT/2-ITEM_HEIGHT);
        startPosition = rectTransform.anchoredPosition = curPosition;       //将下拉框滚动起始坐标记为startPosition

        // The center value is reset to match the content at its start position.
        curCenterValue = 0.0F;

        UpdateEnhanceScrollView();
    }

    private void ScrollCallback(Vector2 data)
    {
        //计算出下拉框每次滚动的距离
        float deltaY = rectTransform.anchoredPosition.y - startPosition.y;
        // During the snap tween the items keep following the content, but no new settle timer is
        // started.
        if (isCorrecting)
        {
            UpdateChildren();
            return;
        }
        // Moves over 1 unit restart a 0.1 second settle timer, so it fires only once scrolling
        // pauses; smaller moves stop any leftover inertia.
        if (Mathf.Abs(deltaY) > 1)
        {
            CancelInvoke("OnScrollFinish");
            UpdateChildren();
            Invoke("OnScrollFinish", 0.1f);
        }
        else
        {
            scrollRect.StopMovement();
        }
    }

    private void OnScrollFinish()
    {
        if (!isDraging)
        {
            isCorrecting = true;
            // The nearest item's number is capped at maxPrice + 1, the first blank row.
            int index = GetCurrentItem().mNum;
            if (index > this.maxPrice)
            {
                index = this.maxPrice + 1;
            }
            // Example: height 1080 and index 3 give targetY = 1080 - 90 - 180 - 45 = 765, and the
            // tween goes to 720.
            float targetY = SCROLL_VIEW_HEIGHT - ITEM_HEIGHT - (index - 1) * ITEM_HEIGHT - ITEM_HEIGHT/2;
            transform.DOLocalMoveY(targetY - (ITEM_HEIGHT / 2), 0.5f).OnComplete(() =>
            {
                isCorrecting = false;
                scrollRect.StopMovement();
            });
        }

    }

    //开始拖动的回调
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Starting a drag kills any snap tween and stops inertia so the pointer takes over.
        isDraging = true;
        transform.DOKill();
        isCorrecting = false;
        scrollRect.StopMovement();
    }

    //拖动结束的回调
    public void OnEndDrag(PointerEventData eventData)
    {
        isDraging = false;
        // The settle check runs 0.1 seconds after release; continued inertia reschedules it
        // through ScrollCallback.
        Invoke("OnScrollFinish", 0.1f);
    }

    private void UpdateChildren()
    {
        Vector2 position = rectTransform.anchoredPosition;
        float deltaY = position.y - startPosition.y;
        // Each 360 units of movement is one unit of center value, and moving the content up lowers
        // it: a deltaY of +90 changes it by -0.25. startPosition is then moved so the next delta
        // is incremental.
        curCenterValue += -deltaY / TotalScrollPriceHeight;
        UpdateEnhanceScrollView();
        startPosition = position;
    }

    public void UpdateEnhanceScrollView()
    {

        for (int i = 0; i < listSortedItems.Count; i++)
        {
            Art_ScrollPriceItem element = listSortedItems[i];
            float yValue = GetYPosValue(curCenterValue, element.CenterOffSet);
            float siblingValue = GetSiblingValue(curCenterValue + element.CenterOffSet);
            element.UpdateScrollViewItems(yValue, siblingValue, listSortedItems.Count, curCenterValue, maxPrice);
        }
    }

    private float GetYPosValue(float centerValue, float offset)
    {
        // The curve value plus the whole-number lap, scaled by 360 units.
        return (positionCurve.Evaluate(centerValue + offset) + (int)(centerValue + offset)) * TotalScrollPriceHeight;
    }

    private float GetSiblingValue(float curValue)
    {
        return siblingCurve.Evaluate(curValue);
    }

    //返回最靠近中心的那一项
    private Art_ScrollPriceItem GetCurrentItem()
    {
        // Picks the item whose point 45 units below its pivot is vertically closest in world space
        // to the scroll rect's origin; the 1000 starting distance means item 0 is returned if
        // every item is farther away.
        int index = 0;
        float num = 1000;
        Vector3 curpos = scrollRect.transform.TransformPoint(Vector3.zero);
        for (int i = 0; i < listSortedItems.Count; i++)
        {
            Vector3 pos = listSortedItems[i].transform.TransformPoint(new Vector3(0, -ITEM_HEIGHT / 2, 0));
            if (num > Mathf.Abs(curpos.y - pos.y))
            {
                num = Mathf.Abs(curpos.y - pos.y);
                index = i;
            }
        }

        return listSortedItems[index];
    }

    public int GetCurrentPrice()
    {
        // The label number minus one, so a label showing 5 gives a price of 4.
        return GetCurrentItem().GetNum()-1;
    }

    public void SetCurrentPrice(int price)
    {
        // The content jumps straight to the target without a tween, and UpdateChildren turns that
        // jump into a center-value change. Example: height 1080 and price 4 give 1080 - 90 - 45 -
        // 270 - 45 = 630.
        float targetY = SCROLL_VIEW_HEIGHT - ITEM_HEIGHT - ITEM_HEIGHT/2 - (price - 1) * ITEM_HEIGHT - ITEM_HEIGHT/2;
        Vector2 targetPos = new Vector2(rectTransform.anchoredPosition.x, targetY);
        rectTransform.anchoredPosition = targetPos;
        UpdateChildren();
    }
}
