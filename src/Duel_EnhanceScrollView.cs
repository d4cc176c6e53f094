/*
 * Lays out up to five card images along animation curves as a looping horizontal carousel, all
 * driven by one scroll value. Init creates the items, gives each a fixed offset from the center
 * slot and a card index, and places them. Every later move changes curHorizontalValue and calls
 * UpdateEnhanceScrollView, which evaluates the position, scale and depth curves at value plus
 * offset for each item. Clicks go through SetHorizontalTargetItemIndex and drags through
 * OnDragEnhanceViewMove and OnDragEnhanceViewEnd; both end in a timed tween that Update runs. With
 * five or more cards, an item that wraps across the ends is given a new card index, so five
 * objects can show any number of cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



/// <summary>
/// Init has to run before drags or clicks reach this view, since the items, cardIDs and
/// totalHorizontalWidth are set only there.
/// </summary>
public class Duel_EnhanceScrollView : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several views exist, the one that woke last is the one returned.
    /// </summary>
    private static Duel_EnhanceScrollView instance;
    public static Duel_EnhanceScrollView GetInstance
    {
        get
        {
            return instance;
        }
    }

	public delegate void SelectItemEventHandler (int index);
	/// <summary>
	/// Raised with the card index (IndexInAll) of the item at or nearest the center, after each
	/// tween and on every drag step.
	/// </summary>
	public event SelectItemEventHandler SelectItemEvent;

    //用来插值运算correveTween表示曲线插值
    public AnimationCurve scaleCurve;
    //用来坐标插值运算
    public AnimationCurve positionCurve;
    /// <summary>
    /// The default depth is 1 in the middle of the curve and 0 at both ends, so the item whose
    /// input is nearest 0.5 is drawn on top.
    /// </summary>
    public AnimationCurve depthCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
    //当滑动的时候两个Item的距离

    public float cellWidth = 10f;
    /// <summary>
    /// Number of slots on the curve; it also sets totalHorizontalWidth and the card-index jump when
    /// an item wraps.
    /// </summary>
    private  int maxCellCount = 5;
  

    /// <summary>
    /// cellWidth times maxCellCount, e.g. 10 * 5 = 50; scales the position curve output into local
    /// x.
    /// </summary>
    private float totalHorizontalWidth;
    private float yFixedPositionValue;


    //-------------------------使用插值进行动画--------------
    public float lerpDuration = 0.2f;
    public bool enableLerpTween = true;
    //记录动画开始运行的时间
    private float mCurrentDuration;
    /// <summary>
    /// Blocks clicks while a tween runs; cleared by a click or drag end, set again when
    /// TweenViewToTarget finishes.
    /// </summary>
    private bool canChangeItem = true;

    //曲线取点的偏差量
    private float dFactor = 0.2f;
    //初始值
    private float originHorizontalValue = 0.1f;
    /// <summary>
    /// An item's curve input is this plus its CenterOffSet; after Init the center item's input is
    /// 0.5.
    /// </summary>
    public float curHorizontalValue = 0.5f;

	[Tooltip("The Start center index")]
	public int startCenterIndex;

    //存储所有的Item
    private List<Duel_EnhanceItem> listVisibleSortedItems = new List<Duel_EnhanceItem>();
    /// <summary>
    /// List index of the center item as Init creates the list.
    /// </summary>
    private int mCenterIndex;

    private Duel_EnhanceItem curCenterItem;
    private Duel_EnhanceItem preCenterItem;

    /// <summary>
    /// False when fewer than five cards are given, so drags are ignored and only clicks change the
    /// view.
    /// </summary>
    private bool canDrag = true;
    private bool isDraging = false;

    //拖动系数
    public float factor = 0.001f;


    /// <summary>
    /// Full card list; each item points into it through IndexInAll.
    /// </summary>
    private int[] cardIDs;

    void Awake()
    {
        instance = this;
    }

    public void Init(int[] cardIDs)
    {
        this.cardIDs = cardIDs;
        // Returns before the item list is touched on null or empty input.
        if (cardIDs == null || cardIDs.Length == 0)
        {
            return;
        }

        if (cardIDs != null)
        {
            listVisibleSortedItems.Clear();
            // At most five items; with fewer cards there is one item per card and dragging is off.
            int needCreateNum = 5;
            if (cardIDs.Length < 5)
            {
                needCreateNum = cardIDs.Length;
                canDrag = false;
            }
            else
            {
                canDrag = true;
            }

            for (int i = 0; i < needCreateNum; ++i)
            {
                GameObject go = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_SeeEraCardItem) as GameObject;
                go.transform.SetParent(transform);

                Duel_EnhanceItem mUGUIItem = go.GetComponent<Duel_EnhanceItem>();
                mUGUIItem.GetComponent<Image>().sprite = GetEraCardImage(cardIDs[i]); 

                listVisibleSortedItems.Add(mUGUIItem);
            }
        }

        canChangeItem = true;

            
		// Slots for offsets: 4 or 5 items use 5 slots, 2 or 3 use 3, one item uses 1; the center
		// slot is then 2, 1 or 0.
		int itemNum = maxCellCount;
        //自己设置的，为了防止超出根据实际大小自动确定
        if (listVisibleSortedItems.Count > 3)
        {
			itemNum = maxCellCount;
        }
        else if (listVisibleSortedItems.Count <= 3 && listVisibleSortedItems.Count > 1)
        {
            itemNum = 3;
        }
        else
        {
			itemNum = listVisibleSortedItems.Count;
        }
        mCenterIndex = itemNum / 2;
        if ((itemNum % 2) == 0)
        {
            mCenterIndex = itemNum / 2 - 1;
        }
        // Rounded to four decimals, e.g. 1/3 gives 0.3333.
        dFactor = Mathf.RoundToInt(1.0f / itemNum * 10000) * 0.0001f;

        // Number of leading items that show cards from the end of the list, so card 0 lands on the
        // center item.
        int lastIndex = 2;
        if (listVisibleSortedItems.Count == 3 || listVisibleSortedItems.Count == 2)
        {
            lastIndex = 1;
        }
        else if (listVisibleSortedItems.Count == 1)
        {
            lastIndex = 0;
        }
        // Example with 8 cards and 5 items: lastIndex 2 gives slots 0..4 the cards 6, 7, 0, 1, 2,
        // with card 0 at center slot 2.
        int[] needIndexs = new int[cardIDs.Length];
        for (int i = 0; i < cardIDs.Length; ++i)
        {
            if (i < lastIndex)
            {
                needIndexs[i] = cardIDs.Length - lastIndex + i;
            }
            else
            {
                needIndexs[i] = i - lastIndex;
            }
        }
        int realIndex = 0;
        for (int i = 0; i < listVisibleSortedItems.Count; i++)
        {
            listVisibleSortedItems[i].IndexInAll = needIndexs[i];
            // Offsets step by dFactor around the center, e.g. -0.4, -0.2, 0, 0.2, 0.4 for five
            // items; four items take the first four of those.
            listVisibleSortedItems[i].CenterOffSet = dFactor * (realIndex - mCenterIndex);
            listVisibleSortedItems[i].SetSelectState(false);
            Duel_UDragEnhanceView dragView = listVisibleSortedItems[i].gameObject.GetComponent<Duel_UDragEnhanceView>();
            if (dragView != null)
            {
                dragView.SetScrollView(this);
            }

            realIndex++;
        }
        
        totalHorizontalWidth = cellWidth * maxCellCount;
        curCenterItem = listVisibleSortedItems[mCenterIndex];

        // Chosen so the center item's input, value plus its offset of 0, is exactly 0.5.
        originHorizontalValue = curHorizontalValue = 0.5f - curCenterItem.CenterOffSet;
        
        DisableLerpTween();
        for (int i = 0; i < listVisibleSortedItems.Count; ++i)
        {
            Duel_EnhanceItem item = listVisibleSortedItems[i];
            // Replaces the sprite set at creation with the card from the rotated index.
            listVisibleSortedItems[i].GetComponent<Image>().sprite = GetEraCardImage(cardIDs[item.IndexInAll]);
            float xPosvalue = GetXPosValue(curHorizontalValue, item.CenterOffSet);
            float scaleValue = GetScaleValue(curHorizontalValue, item.CenterOffSet);
            //求出深度调整系数
            float depthValue = GetDepthValue(curHorizontalValue + item.CenterOffSet);
            item.UpdateScrollViewItems(xPosvalue, depthValue, listVisibleSortedItems.Count, yFixedPositionValue,scaleValue);
        }

        // Highlights the center item and raises SelectItemEvent for its card.
        OnTweenOver();
    }

    // Use this for initialization
    void Start()
    {
    }


    //当设置返回值时调用该函数插值运算
    private void LerpTweenToTarget(float originValue, float targetValue, bool needTween = false, bool toLeft = true)
    {
        // Without a tween the view jumps to targetValue at once, selects and re-sorts by x;
        // curHorizontalValue is not written here, so callers set it first. With a tween only start
        // and end are stored and the timer reset, and Update moves the view over lerpDuration.
        if (!needTween)
        {
            originHorizontalValue = targetValue;
            UpdateEnhanceScrollView(targetValue, toLeft);
            OnTweenOver();
            SortEnhanceItem();
        }
        else
        {
            //保存上次的值和改变后的
            originHorizontalValue = originValue;
            curHorizontalValue = targetValue;
            mCurrentDuration = 0f;
        }
        // Update tweens only while this is true.
        enableLerpTween = needTween;  
    }

    public void DisableLerpTween()
    {
        enableLerpTween = false;
    }

    public void UpdateEnhanceScrollView(float fValue, bool toLeft)
    { 
        // Compares each item's new x with its current local x before moving it; an x that moves
        // against the direction of travel is treated as the item wrapping from one end to the
        // other. Five or more items swap cards, four or two items change offsets, three or one
        // item change nothing.
        if (listVisibleSortedItems.Count >= 5)
        {
            //改变在最前面的Item和它前一个位置上的值
            for (int i = 0; i < listVisibleSortedItems.Count; i++)
            {
                Duel_EnhanceItem enItem = listVisibleSortedItems[i];
                //求出曲线移动需要的系数
                float lastPosValue = enItem.transform.localPosition.x;
                float posXValue = positionCurve.Evaluate(fValue + enItem.CenterOffSet) * totalHorizontalWidth;
                if (toLeft && posXValue > lastPosValue)
                {
                    // Moving left, the wrapped item now trails the other four, so it shows the
                    // card after the one four places ahead. Example with 8 cards: index 6 gives 10
                    // % 8 = 2, then card 3.
                    int realIndex = enItem.IndexInAll + maxCellCount -1;
                    int finalIndex = 0;
                    if (realIndex >= cardIDs.Length)
                    { 
                        finalIndex = realIndex % cardIDs.Length;
                    }else
                    {
                        finalIndex = realIndex;
                    }


                    int currentIndex = 0;
                    if (finalIndex == cardIDs.Length - 1)
                    {
                        currentIndex = 0;
                    }else
                    {
                        currentIndex = finalIndex +1;
                    }


                    listVisibleSortedItems[i].IndexInAll = currentIndex;
                    listVisibleSortedItems[i].GetComponent<Image>().sprite = GetEraCardImage(cardIDs[currentIndex]);
                }
                else
                {
                    if (!toLeft && posXValue < lastPosValue)
                    {
                        // Moving right, the mirror case: the card before the one four places
                        // behind, e.g. index 2 gives -2 + 8 = 6, then card 5.
                        int realIndex = enItem.IndexInAll - (maxCellCount - 1);
                        int finalIndex = 0;
                        if (realIndex >= 0)
                        {
                            finalIndex = realIndex;
                        }
                        else
                        {
                            finalIndex = realIndex + cardIDs.Length;
                        }


                        int currentIndex = 0;
                        if (finalIndex == 0)
                        {
                            currentIndex = cardIDs.Length - 1;
                        }else
                        {
                            currentIndex = finalIndex - 1;
                        }
                        listVisibleSortedItems[i].IndexInAll = currentIndex;
                        listVisibleSortedItems[i].GetComponent<Image>().sprite = GetEraCardImage(cardIDs[currentIndex]);
                    }
                }
               
            }



        }
        else if(listVisibleSortedItems.Count == 4)
        {
            for (int i = 0; i < listVisibleSortedItems.Count; i++)
            {
                Duel_EnhanceItem enItem = listVisibleSortedItems[i];
                //求出曲线移动需要的系数
                float lastPosValue = enItem.transform.localPosition.x;
                float posXValue = positionCurve.Evaluate(fValue + enItem.CenterOffSet) * totalHorizontalWidth;
                if (toLeft && posXValue > lastPosValue)
                {
                    // Four items use four of five 0.2-spaced offsets; a wrapped item steps its
                    // offset down by 0.2, and from -0.4 jumps to 0.4.
                    float currentOffSet = enItem.CenterOffSet;
                    if (Mathf.Abs(currentOffSet + 0.4f) < 0.001f)
                    {
                        enItem.CenterOffSet = 0.4f;
                    }else
                    {
                        enItem.CenterOffSet = currentOffSet - 0.2f;
                    }
                    
                }
                else
                {
                    if (!toLeft && posXValue < lastPosValue)
                    {
                        // Mirror case: from 0.4 jumps back to -0.4, otherwise adds 0.2.
                        float currentOffSet = enItem.CenterOffSet;
                        if (Mathf.Abs(currentOffSet - 0.4f) < 0.001f)
                        {
                            enItem.CenterOffSet = -0.4f;
                        }else
                        {
                            enItem.CenterOffSet = currentOffSet + 0.2f;
                        }
                       
                    }
                }
                
            }
        }else if( listVisibleSortedItems.Count == 2)
        {
            for (int i = 0; i < listVisibleSortedItems.Count; i++)
            {
                Duel_EnhanceItem enItem = listVisibleSortedItems[i];
                //求出曲线移动需要的系数
                float lastPosValue = enItem.transform.localPosition.x;
                float posXValue = positionCurve.Evaluate(fValue + enItem.CenterOffSet) * totalHorizontalWidth;
                if (toLeft && posXValue > lastPosValue)
                {
                    // Same stepping for two items using dFactor, wrapping -dFactor to dFactor.
                    float currentOffSet = enItem.CenterOffSet;
                    if (Mathf.Abs(currentOffSet + dFactor) < 0.001f)
                    {
                        enItem.CenterOffSet = dFactor;
                    }
                    else
                    {
                        enItem.CenterOffSet = currentOffSet - dFactor;
                    }

                }
                else
                {
                    if (!toLeft && posXValue < lastPosValue)
                    {
                        float currentOffSet = enItem.CenterOffSet;
                        if (Mathf.Abs(currentOffSet - dFactor) < 0.001f)
                        {
                            enItem.CenterOffSet = -dFactor;
                        }
                        else
                        {
                            enItem.CenterOffSet = currentOffSet + dFactor;
                        }

                    }
                }
            }
        }
       
    
        // Final placement uses the offsets as changed above.
        for (int i = 0; i < listVisibleSortedItems.Count; ++i)
        {
            Duel_EnhanceItem item = listVisibleSortedItems[i];
            float xPosvalue = GetXPosValue(fValue, item.CenterOffSet);
            float scaleValue = GetScaleValue(fValue, item.CenterOffSet);
            //求出深度调整系数
            float depthValue = GetDepthValue(fValue + item.CenterOffSet);
            item.UpdateScrollViewItems(xPosvalue, depthValue, listVisibleSortedItems.Count, yFixedPositionValue,scaleValue);
        }
    }

    void Update()
    {
        if (enableLerpTween)
        {
            TweenViewToTarget();
        }
    }
    private void TweenViewToTarget()
    {
        // Example: lerpDuration 0.2 with 0.05 s frames gives factors 0.25, 0.5, 0.75, 1, so the
        // tween ends on the fourth frame.
        mCurrentDuration += Time.deltaTime;
        if (mCurrentDuration > lerpDuration)
        {
            // Clamped so the last frame lands exactly on the target value.
            mCurrentDuration = lerpDuration;
        }
        //根据比例插值
        float factor = mCurrentDuration / lerpDuration ;
        float value = Mathf.Lerp(originHorizontalValue, curHorizontalValue, factor);

        // Direction is left when the target is below the start.
        UpdateEnhanceScrollView(value, (curHorizontalValue < originHorizontalValue ? true : false));
        if (mCurrentDuration >= lerpDuration)
        {
            // Unlocks clicks and reports the new center only once the tween has finished.
            canChangeItem = true;
            enableLerpTween = false;
            OnTweenOver();
        }
    }
    private void OnTweenOver()
    {
        // Dims the previous center item and brightens the current one before reporting the current
        // one's card.
        if (preCenterItem != null)
        {
            preCenterItem.SetSelectState(false);
        }

        if (curCenterItem != null)
        {
            curCenterItem.SetSelectState(true);
        }

		if(SelectItemEvent != null){
			SelectItemEvent(curCenterItem.IndexInAll);
		}

    }

    private float GetScaleValue(float sliderValue, float added)
    {
        return scaleCurve.Evaluate(sliderValue + added);
    }

    private float GetXPosValue(float sliderValue, float added)
    {
        return positionCurve.Evaluate(sliderValue + added) * totalHorizontalWidth;
    }

    private float GetDepthValue(float time)
    {
        return depthCurve.Evaluate(time);
    }

    //-------------计算这次点击需要移动几个Item----------------

    private int GetMoveCurveFactorCount(Duel_EnhanceItem preCenterItem, Duel_EnhanceItem newCenterItem)
    {
        // Sorting by x refreshes RealIndex, the left-to-right rank; the count is the rank
        // distance, e.g. rank 4 against rank 2 is 2 steps.
        SortEnhanceItem();
        return Mathf.Abs(Mathf.Abs(newCenterItem.RealIndex) - Mathf.Abs(preCenterItem.RealIndex));
    }

    //----------------根据位置进行排序listViewItems---------------

    public static int SortPosition(Duel_EnhanceItem a, Duel_EnhanceItem b)
    {
        // Ascending local x, for List.Sort.
        return a.transform.localPosition.x.CompareTo(b.transform.localPosition.x);
    }

    private void SortEnhanceItem()
    {
        listVisibleSortedItems.Sort(SortPosition);
        for (int i = 0; i < listVisibleSortedItems.Count; i++)
        {
            listVisibleSortedItems[i].RealIndex = i;
        }
    }

    public void SetHorizontalTargetItemIndex(Duel_EnhanceItem selectItem)
    {

        // Ignored while a tween runs or when the clicked item is already centered.
        if (canChangeItem == false)
            return;

        if (curCenterItem == selectItem)
        {
            return;
        }

        canChangeItem = false;
        preCenterItem = curCenterItem;
        curCenterItem = selectItem;

        //----------------求出是左移还是右移----------------------------------
        float centerValueCurve = positionCurve.Evaluate(0.5f) * totalHorizontalWidth;
        // Items right of the curve's x at 0.5 need the value to drop; items left of it need it to
        // rise.
        bool toCenterRight = false;

        if (selectItem.transform.localPosition.x > centerValueCurve)
        {
            toCenterRight = true;
        }

        //-----------------算出移动几个Item--------------------------------------
        int findMoveCurveCount = GetMoveCurveFactorCount(preCenterItem, selectItem);

        float moveOffValue = 0f;

        // Example with five items: clicking the item two slots right gives -0.2 * 2 = -0.4, so the
        // value goes from 0.5 to 0.1 and the tween runs leftward.
        if (toCenterRight)
        {
            moveOffValue = -dFactor * findMoveCurveCount;
        }
        else
        {
            moveOffValue = dFactor * findMoveCurveCount;
        }



        float old = curHorizontalValue;
        //保存初始值
        LerpTweenToTarget(old, curHorizontalValue + moveOffValue, true, (moveOffValue < 0 ? true : false));
    }


    //-----------------------以下四个函数为拖动相关函数---------------------

    public void OnDragEnhanceViewMove(Vector2 delta)
    { 
        //判断是否可以拖动
        if (!canDrag)
        {
            return;
        }
            
        // Stays true until OnDragEnhanceViewEnd; IsDraging exposes it.
        isDraging = true;

        // Each pixel of horizontal drag moves the value by factor, e.g. 100 px * 0.001 = 0.1, half
        // a five-slot step; the view updates at once and the nearest card is reported.
        if (Mathf.Abs(delta.x) > 0)
        {
            curHorizontalValue += delta.x * factor;
            LerpTweenToTarget(0f, curHorizontalValue, false, (delta.x < 0 ? true : false));

            Duel_EnhanceItem nowCloseItem = GetClosestCenterItem();
            SelectItemEvent(nowCloseItem.IndexInAll);
        }
    }
     
    public void OnDragEnhanceViewEnd()
    {
        if (!canDrag)
        {
            return;
        }


        // Finds the item nearest the center the same way GetClosestCenterItem does, then snaps to
        // it.
        int closestIndex = 0;
        float currentValue = curHorizontalValue - (int)curHorizontalValue;
        float fleta = float.MaxValue;
        float standardValue = 0.5f * (curHorizontalValue < 0 ? -1 : 1);
        for (int i = 0; i < listVisibleSortedItems.Count; ++i)
        {
            float icurOff = Mathf.Abs(Mathf.Abs(currentValue) - Mathf.Abs(standardValue - listVisibleSortedItems[i].CenterOffSet));
            if (icurOff < fleta)
            {
                closestIndex = i;
                fleta = icurOff;
            }
        }

        originHorizontalValue = curHorizontalValue;
        // Whole part plus the amount that puts that item's input at .5; e.g. 1.32 with closest
        // offset 0.2 gives 1 + 0.3 = 1.3, and 1.3 + 0.2 = 1.5.
        float endValue = (int)curHorizontalValue + (standardValue - listVisibleSortedItems[closestIndex].CenterOffSet);

        preCenterItem = curCenterItem;
        curCenterItem = listVisibleSortedItems[closestIndex];

        LerpTweenToTarget(originHorizontalValue, endValue, true, (currentValue < 0 ? true : false));


        // Set after LerpTweenToTarget, which does not touch this flag, so clicks stay locked until
        // the snap tween ends.
        canChangeItem = false;
        isDraging = false;
    }

    public Duel_EnhanceItem GetClosestCenterItem()
    {
        int closestIndex = 0;

        // Takes the fractional part (truncation keeps the sign) and scores each item by how far
        // that is from its offset's distance to ±0.5; e.g. 1.32 gives 0.32, and offset 0.2 scores
        // |0.32 - 0.3| = 0.02. Ties keep the first item.
        float currentValue = curHorizontalValue - (int)curHorizontalValue;
        float fleta = float.MaxValue;
        float standardValue = 0.5f * (curHorizontalValue < 0 ? -1 : 1);

        for (int i = 0; i < listVisibleSortedItems.Count; ++i)
        {

            float icurOff = Mathf.Abs(Mathf.Abs(currentValue) - Mathf.Abs(standardValue - listVisibleSortedItems[i].CenterOffSet));
            if (icurOff < fleta)
            {

                closestIndex = i;
                fleta = icurOff;

            }
        }

        return listVisibleSortedItems[closestIndex];

    }

    public bool IsDraging()
    {
        return isDraging;
    }

    public Sprite GetEraCardImage(int index)
    {
        return Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(index);
    }

    /// <summary>
    /// 清理物体
    /// </summary>
    public void DestroyPrefabsItems() 
    {
        if (listVisibleSortedItems != null) {
            foreach (Duel_EnhanceItem item in listVisibleSortedItems) {
                // Destroyed items test false in Unity and are skipped.
                if (item)
                    GameObject.Destroy(item.gameObject);
            }
        }
    }


}

/// <summary>
/// UGUI item that routes its Button click to the base click handler, orders drawing by sibling
/// index and tints by selection.
/// </summary>
public class Duel_MyUGUIEnhanceItem : Duel_EnhanceItem
{
    private Button uButton;
    private Image image;

    protected override void OnStart()
    {
        image = GetComponent<Image>();
        uButton = GetComponent<Button>();
        uButton.onClick.AddListener(OnClickUGUIButton);
    }

    /// <summary>
    /// 当用户点击Item时设置选中的Item
    /// </summary>
    private void OnClickUGUIButton()
    {
        OnClickEnhanceItem();
    }

    protected override void SetItemDepth(float depthCurveValue, float itemCount)
    {
        // Later siblings draw over earlier ones, so a higher depth puts the item in front; e.g.
        // depth 0.5 with five items gives index 2.
        int realTimeFount = (int)(depthCurveValue * itemCount);
        transform.SetSiblingIndex(realTimeFount);
    }

    public override void SetSelectState(bool isCenter)
    {
        // Init sets the select state on new items, so the Image may not yet be cached by OnStart.
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        image.color = isCenter ? Color.white : Color.gray;
    }

    public override void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
}
