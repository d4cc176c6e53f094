// Stand-in for the outside carousel list view script EnhanceScrollView (with its nested ListData)
// and its item EnhanceItem, as AdsScrollView, LLShowCard, LLShowCardItem, MyUGUIEnhanceItem,
// UDragEnhanceView, LLDragEnhanceView and UserData use them. Items (the children) sit on a loop:
// each has a CenterOffSet, and the view value plus that offset, wrapped to 0..1, is its place on
// the curves (x = place * totalHorizontalWidth, biggest scale and depth at 0.5, the centre). An
// item that runs off one end comes back at the other and is given the next entry through InitItem.
// Dragging moves the value; releasing snaps (tweened) to the nearest item, a quick swipe one further.
using System.Collections.Generic;
using UnityEngine;

public class EnhanceScrollView : MonoBehaviour
{
    public enum InputSystemType { UGUIInput }

    /// <summary>One entry of the list; adOrder is the entry's 1-based order.</summary>
    public class ListData
    {
        public int adOrder;
    }

    public InputSystemType inputType = InputSystemType.UGUIInput;
    // Distance between two items in the scene's units.
    public float cellWidth = 200f;
    public float yFixedPositionValue = 0f;
    public float lerpDuration = 0.2f;
    // The middle slot of the five-item prefabs.
    public int startCenterIndex = 2;
    // View value per dragged pixel.
    public float factor = 0.001f;
    public float curHorizontalValue = 0.5f;

    protected List<ListData> m_list = new List<ListData>();
    protected List<EnhanceItem> listSortedItems = new List<EnhanceItem>();
    protected EnhanceItem curCenterItem;
    protected EnhanceItem preCenterItem;
    protected float dFactor = 0.2f;
    protected int mCenterIndex;
    protected float totalHorizontalWidth = 1000f;
    protected float originHorizontalValue = 0.1f;
    protected float mCurrentDuration;
    protected bool canChangeItem = true;
    protected bool enableLerpTween = false;

    const float Eps = 0.0001f;
    const float QuickSwipeTime = 0.3f;
    const float QuickSwipeDistance = 30f;

    List<EnhanceItem> items = new List<EnhanceItem>();
    bool canDrag = true;
    bool isDraging;
    int dragStartStep;
    float shownValue = 0.5f;
    // Bookkeeping of the loop since the last layout reset.
    bool laidOut;
    List<ListData> trackedList;
    int trackedCount;
    float baseValue;
    int baseDataIndex;
    Dictionary<EnhanceItem, int> slots = new Dictionary<EnhanceItem, int>();
    Dictionary<EnhanceItem, int> turns = new Dictionary<EnhanceItem, int>();

    /// <summary>The items are the children that carry an EnhanceItem, in child order when first asked for.</summary>
    protected List<EnhanceItem> listEnhanceItems
    {
        get
        {
            if (items.Count == 0)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    EnhanceItem[] found = transform.GetChild(i).GetComponents<EnhanceItem>();
                    if (found.Length > 0) items.Add(found[0]);
                }
            }
            return items;
        }
    }

    /// <summary>Lays out a list given before the first frame, unless ShowAds already did.</summary>
    protected virtual void Start()
    {
        if (!laidOut && m_list != null && m_list.Count > 0) ShowAds();
    }

    void Update()
    {
        if (enableLerpTween) TweenViewToTarget();
    }

    /// <summary>Fills the items from m_list and puts the start item in the centre.</summary>
    public virtual void ShowAds()
    {
        InitItems(m_list);
        canChangeItem = true;
        int count = listEnhanceItems.Count;
        if (count == 0) return;
        dFactor = Mathf.RoundToInt(1f / count * 100f) * 0.01f;
        mCenterIndex = count % 2 == 0 ? count / 2 - 1 : count / 2;
        for (int i = 0; i < count; i++)
        {
            listEnhanceItems[i].CurveOffSetIndex = i;
            listEnhanceItems[i].CenterOffSet = dFactor * (i - mCenterIndex);
            listEnhanceItems[i].SetSelectState(false);
        }
        if (startCenterIndex < 0 || startCenterIndex >= count) startCenterIndex = mCenterIndex;
        listSortedItems = new List<EnhanceItem>(listEnhanceItems);
        totalHorizontalWidth = cellWidth * count;
        curCenterItem = listEnhanceItems[startCenterIndex];
        curHorizontalValue = 0.5f - curCenterItem.CenterOffSet;
        LerpTweenToTarget(0f, curHorizontalValue, false, true);
        EnableDrag(true);
    }

    /// <summary>Gives each item the entry at its index, going round the list when it is shorter.</summary>
    protected virtual void InitItems(List<ListData> m_list)
    {
        if (m_list == null || m_list.Count == 0) return;
        for (int i = 0; i < listEnhanceItems.Count; i++) listEnhanceItems[i].m_data = m_list[i % m_list.Count];
    }

    /// <summary>
    /// Called for an item that ran off one end of the loop: data is its new entry, middleAdOrder the
    /// 1-based order of the entry in the centre before this move, isFirstItem whether it came back at
    /// the left end.
    /// </summary>
    protected virtual void InitItem(EnhanceItem item, ListData data, int middleAdOrder, bool isFirstItem)
    {
        item.m_data = data;
    }

    public void EnableDrag(bool isEnabled)
    {
        canDrag = isEnabled;
    }

    /// <summary>Shows the view at targetValue now, or tweens there from originValue over lerpDuration.</summary>
    public virtual void LerpTweenToTarget(float originValue, float targetValue, bool needTween = false, bool isInit = false)
    {
        if (!needTween)
        {
            originHorizontalValue = targetValue;
            UpdateEnhanceScrollView(targetValue, isInit);
            SortEnhanceItem();
            OnTweenOver();
        }
        else
        {
            originHorizontalValue = originValue;
            curHorizontalValue = targetValue;
            mCurrentDuration = 0f;
        }
        enableLerpTween = needTween;
    }

    void TweenViewToTarget()
    {
        mCurrentDuration = Mathf.Min(mCurrentDuration + Time.deltaTime, lerpDuration);
        float t = lerpDuration > 0f ? mCurrentDuration / lerpDuration : 1f;
        UpdateEnhanceScrollView(Mathf.Lerp(originHorizontalValue, curHorizontalValue, t), false);
        if (mCurrentDuration >= lerpDuration)
        {
            enableLerpTween = false;
            canChangeItem = true;
            SortEnhanceItem();
            OnTweenOver();
        }
    }

    static float Place(float t)
    {
        t += Eps;
        return t - Mathf.Floor(t);
    }

    /// <summary>
    /// Places every item for view value fValue. isInit (or a new list) restarts the loop's
    /// bookkeeping from the items' present entries; otherwise items that wrapped get new entries.
    /// </summary>
    public void UpdateEnhanceScrollView(float fValue, bool isInit)
    {
        List<EnhanceItem> list = listEnhanceItems;
        int n = list.Count;
        if (n == 0) return;
        EnhanceItem before = laidOut ? ClosestCenterItem() : null;
        shownValue = fValue;
        foreach (EnhanceItem item in list)
        {
            float u = Place(fValue + item.CenterOffSet);
            float x = u * totalHorizontalWidth;
            float scale = 1f - 0.8f * Mathf.Abs(u - 0.5f);
            float depth = 1f - 2f * Mathf.Abs(u - 0.5f);
            item.UpdateScrollViewItems(x, depth, n - 1, n, yFixedPositionValue, scale);
        }

        EnhanceItem centre = ClosestCenterItem();
        if (isInit || !laidOut || trackedList != m_list || trackedCount != n)
        {
            laidOut = true;
            trackedList = m_list;
            trackedCount = n;
            float uc = Place(fValue + centre.CenterOffSet);
            baseValue = fValue - (uc - 0.5f);
            baseDataIndex = 0;
            if (m_list != null && centre.m_data != null && m_list.IndexOf(centre.m_data) >= 0) baseDataIndex = m_list.IndexOf(centre.m_data);
            slots.Clear();
            turns.Clear();
            foreach (EnhanceItem item in list)
            {
                slots[item] = Mathf.RoundToInt((Place(fValue + item.CenterOffSet) - uc) / dFactor);
                turns[item] = Mathf.FloorToInt(fValue + item.CenterOffSet + Eps);
            }
            return;
        }
        if (m_list == null || m_list.Count == 0) return;

        Dictionary<EnhanceItem, int> newSlots = new Dictionary<EnhanceItem, int>();
        foreach (EnhanceItem item in list)
        {
            int turn = Mathf.FloorToInt(fValue + item.CenterOffSet + Eps);
            newSlots[item] = slots[item] + n * (turns[item] - turn);
            turns[item] = turn;
        }
        int middle = DataIndex(slots[before]);
        foreach (EnhanceItem item in list)
        {
            int old = slots[item];
            int now = newSlots[item];
            slots[item] = now;
            if (now != old) InitItem(item, m_list[DataIndex(now)], middle + 1, now < old);
        }
    }

    int DataIndex(int slot)
    {
        int c = m_list.Count;
        return ((baseDataIndex + slot) % c + c) % c;
    }

    EnhanceItem ClosestCenterItem()
    {
        EnhanceItem best = null;
        float bestOff = float.MaxValue;
        foreach (EnhanceItem item in listEnhanceItems)
        {
            float off = Mathf.Abs(Place(shownValue + item.CenterOffSet) - 0.5f);
            if (off < bestOff)
            {
                bestOff = off;
                best = item;
            }
        }
        return best;
    }

    /// <summary>Marks the item now in the centre as selected and the previous one as not.</summary>
    protected void OnTweenOver()
    {
        EnhanceItem centre = ClosestCenterItem();
        if (centre != null && centre != curCenterItem)
        {
            preCenterItem = curCenterItem;
            curCenterItem = centre;
        }
        if (preCenterItem != null && preCenterItem != curCenterItem) preCenterItem.SetSelectState(false);
        if (curCenterItem != null) curCenterItem.SetSelectState(true);
    }

    /// <summary>Orders listSortedItems from left to right.</summary>
    protected void SortEnhanceItem()
    {
        if (listSortedItems == null) return;
        listSortedItems.Sort((a, b) => a.transform.localPosition.x.CompareTo(b.transform.localPosition.x));
    }

    // Centre step from the reset centre: 1 is the next entry to the right.
    float StepAt(float value)
    {
        return (baseValue - value) / dFactor;
    }

    /// <summary>Moves the view with the drag; isLimited keeps the centre within the list's entries.</summary>
    public void OnDragEnhanceViewMove(Vector2 delta, bool isLimited)
    {
        if (!canDrag || listEnhanceItems.Count == 0) return;
        if (!isDraging)
        {
            isDraging = true;
            if (enableLerpTween) curHorizontalValue = shownValue;
            enableLerpTween = false;
            dragStartStep = Mathf.RoundToInt(StepAt(curHorizontalValue));
        }
        if (Mathf.Abs(delta.x) > 0f)
        {
            curHorizontalValue += delta.x * factor;
            if (isLimited && m_list != null && m_list.Count > 0)
            {
                float lowStep = -baseDataIndex - 0.5f;
                float highStep = m_list.Count - 1 - baseDataIndex + 0.5f;
                curHorizontalValue = Mathf.Clamp(curHorizontalValue, baseValue - highStep * dFactor, baseValue - lowStep * dFactor);
            }
            LerpTweenToTarget(0f, curHorizontalValue, false, false);
        }
    }

    /// <summary>
    /// Snaps to the nearest item; a swipe quicker than 0.3 s that did not pass an item goes one item
    /// on in its direction. isLimited keeps the centre within the list's entries.
    /// </summary>
    public void OnDragEnhanceViewEnd(float time, Vector2 distance, bool isLimited)
    {
        if (!canDrag || listEnhanceItems.Count == 0) return;
        if (!isDraging) dragStartStep = Mathf.RoundToInt(StepAt(curHorizontalValue));
        isDraging = false;
        int step = Mathf.RoundToInt(StepAt(curHorizontalValue));
        if (step == dragStartStep && time < QuickSwipeTime && Mathf.Abs(distance.x) > QuickSwipeDistance)
        {
            step += distance.x < 0f ? 1 : -1;
        }
        if (isLimited && m_list != null && m_list.Count > 0)
        {
            step = Mathf.Clamp(step, -baseDataIndex, m_list.Count - 1 - baseDataIndex);
        }
        canChangeItem = false;
        LerpTweenToTarget(shownValue, baseValue - step * dFactor, true, false);
    }
}

public class EnhanceItem : MonoBehaviour
{
    // Index of the item in the view's list.
    public int CurveOffSetIndex;
    // Offset of the item from the view value on the curves.
    public float CenterOffSet;
    public EnhanceScrollView.ListData m_data;

    protected Transform mTrs { get { return transform; } }

    void Awake()
    {
        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnStart()
    {
    }

    /// <summary>Puts the item at (xValue, yValue) with the scale given and orders it by depth.</summary>
    public virtual void UpdateScrollViewItems(float xValue, float depthCurveValue, int depthFactor, float itemCount, float yValue, float scaleValue)
    {
        mTrs.localPosition = new Vector3(xValue, yValue, 0f);
        SetItemDepth(depthCurveValue, depthFactor, itemCount);
        mTrs.localScale = new Vector3(scaleValue, scaleValue, 1f);
    }

    /// <summary>Deeper items (nearer the centre) get a later sibling index, so they draw on top.</summary>
    protected virtual void SetItemDepth(float depthCurveValue, int depthFactor, float itemCount)
    {
        mTrs.SetSiblingIndex(Mathf.Clamp(Mathf.RoundToInt(depthCurveValue * depthFactor), 0, Mathf.Max(0, (int)itemCount - 1)));
    }

    public virtual void SetSelectState(bool isCenter)
    {
    }
}
