/*
 * Shows a set of card codes as a scrolling carousel built on EnhanceScrollView. InitCardData wraps
 * each code in an LLCardData with a 1-based order and calls ShowAds. ShowAds fills the item slots
 * and gives each item an offset from the center item. It then jumps, without a tween, to the
 * position that centers the start item. InitItems fills slots from the third child on, and
 * InitItem refills or empties a single slot as the view scrolls. LerpTweenToTarget keeps the
 * horizontal value within card-count bounds when it jumps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LLShowCard : EnhanceScrollView
{
    /// <summary>
    /// Card payload for one carousel slot; adOrder is its 1-based position in the list.
    /// </summary>
    public class LLCardData : EnhanceScrollView.ListData 
    {

        public int cardCode;
        public LLCardData(int cardCode, int adOrder)
        {
            this.adOrder = adOrder;
            this.cardCode = cardCode;

        }
    }

    [SerializeField]
    public List<GameObject> cards;
    /// <summary>
    /// Start is overridden to do nothing, so the view stays empty until InitCardData is called.
    /// </summary>
    protected override void Start()
    {
    }

    public void InitCardData(List<int> cardCodes)
    {
        m_list = new List<ListData>();
        int i = 1;
        foreach (var item in cardCodes)
        {
            m_list.Add(new LLCardData(item,i));
            i++;
        }
        ShowAds();
    }
    public override void ShowAds()
    {
        InitItems(m_list);
        canChangeItem = true;
        int count = listEnhanceItems.Count;
        // Spacing between items, rounded to two decimals: 3 items give 0.33 and 6 items give 0.17.
        dFactor = Mathf.RoundToInt(1.0f / count * 100) * 0.01f;
        mCenterIndex = count / 2;
        if(count%2==0)
        {
            // With an even count the center is left of the middle: 5 items give index 2, 4 items
            // give index 1.
            mCenterIndex = count / 2 - 1;
        }
        int index = 0;
        for (int i = count - 1; i >= 0; i--)
        {
            listEnhanceItems[i].CurveOffSetIndex = i;
            // index counts up while i counts down. With 3 items, dFactor 0.33 and center 1, items
            // 2, 1 and 0 get offsets 0.33, 0 and -0.33.
            listEnhanceItems[i].CenterOffSet = dFactor * (mCenterIndex - index);
            listEnhanceItems[i].SetSelectState(false);
            GameObject listItem = listEnhanceItems[i].gameObject;
            if (inputType == InputSystemType.UGUIInput)
            {
                LLDragEnhanceView up = listItem.GetComponent<LLDragEnhanceView>();
                if (up != null)
                {
                    up.SetScrollView(this);
                }
            }
            index++;
        }
        if (startCenterIndex < 0 || startCenterIndex >= count)
        {
            Debug.LogError("## startCenterIndex < 0 || startCenterIndex >= listEnhanceItems.Count  out of index ##");
            // An out-of-range start index falls back to the computed center.
            startCenterIndex = mCenterIndex;
        }

        listSortedItems = new List<EnhanceItem>(listEnhanceItems.ToArray());
        totalHorizontalWidth = cellWidth * count;
        curCenterItem = listEnhanceItems[startCenterIndex];
        // Subtracting the center item's offset from 0.5 places that item in the middle of the
        // view.
        curHorizontalValue = 0.5f - curCenterItem.CenterOffSet;
        LerpTweenToTarget(0, curHorizontalValue, false, true);
        EnableDrag(true );
    }
    //子类重写
    protected override void InitItems(List<ListData> m_list)
    {
        // The first two children are never filled. With three or more codes, children from index 2
        // onward take list entries in order. With fewer codes, entry i goes to child i+2.
        if(m_list.Count>=3)
        {
            int adIndex = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (i >= 2)
                {
                    Transform child = transform.GetChild(i);
                    LLCardData mListData = null;
                    if (m_list[adIndex] is LLCardData)
                    {
                        mListData = (LLCardData)m_list[adIndex];
                    }
                    if (mListData != null)
                    {
                        while (child.childCount != 0)
                        {
                            DestroyImmediate(child.GetChild(0).gameObject);
                        }
                        // Any previous card in the slot is destroyed first; code 1 instantiates
                        // element 0.
                        GameObject card = Instantiate(cards[mListData.cardCode - 1], child);
                        // The card ignores raycasts and interaction, so input falls through to the
                        // slot.
                        card.GetComponent<CanvasGroup>().blocksRaycasts = false;
                        card.GetComponent<CanvasGroup>().interactable = false;
                        // Card size is SingleCardScale times CardSize on each axis.
                        card.GetComponent<RectTransform>().sizeDelta = new Vector2(LLGame.GetLLGameScript().SingleCardScale.x * LLGame.GetLLGameScript().CardSize.x, LLGame.GetLLGameScript().SingleCardScale.y * LLGame.GetLLGameScript().CardSize.y);
                        child.GetComponent<EnhanceItem>().m_data = mListData;
                    }
                    adIndex++;
                }
            }
            return;
        }
        for (int i = 0; i < m_list.Count; i++)
        {
            Transform child = transform.GetChild(i+2);
            LLCardData mListData = null;
            if (m_list[i] is LLCardData)
            {
                mListData = (LLCardData)m_list[i];
            }
            if (mListData != null)
            {
                while (child.childCount != 0)
                {
                    DestroyImmediate(child.GetChild(0).gameObject);
                }
                GameObject card = Instantiate(cards[mListData.cardCode - 1], child);
                card.GetComponent<CanvasGroup>().blocksRaycasts = false;
                card.GetComponent<CanvasGroup>().interactable = false;
                card.GetComponent<RectTransform>().sizeDelta = new Vector2(LLGame.GetLLGameScript().SingleCardScale.x * LLGame.GetLLGameScript().CardSize.x, LLGame.GetLLGameScript().SingleCardScale.y * LLGame.GetLLGameScript().CardSize.y);
                child.GetComponent<EnhanceItem>().m_data = mListData;
            }
        }
    }
   
    protected override void InitItem(EnhanceItem item, ListData data, int middleAdOrder, bool isFirstItem)
    {
        // Parsed as (first item and middleAdOrder <= 2) or (not first and middleAdOrder >=
        // count-1). Such a slot is emptied and its data cleared, so blanks show past either end of
        // the list.
        if (middleAdOrder <= 2 && isFirstItem||(middleAdOrder>=m_list.Count-1&&!isFirstItem))
        {
            while (item.transform.childCount != 0)
            {
                DestroyImmediate(item.transform.GetChild(0).gameObject);
            }
            item.m_data = null;
            return;
        }
        // The data is assumed to be an LLCardData here, since the cast throws otherwise.
        LLCardData mListData = (LLCardData)data;

            while (item.transform.childCount != 0)
            {
                DestroyImmediate(item.transform.GetChild(0).gameObject);
            }
            GameObject card = Instantiate(cards[mListData.cardCode - 1], item.transform);

            card.GetComponent<CanvasGroup>().blocksRaycasts = false;
            card.GetComponent<CanvasGroup>().interactable = false;
            card.GetComponent<RectTransform>().sizeDelta = new Vector2(LLGame.GetLLGameScript().SingleCardScale.x * LLGame.GetLLGameScript().CardSize.x, LLGame.GetLLGameScript().SingleCardScale.y * LLGame.GetLLGameScript().CardSize.y);
            item.m_data = mListData;
    }

    /// <summary>
    /// Update horizontal value to target with Lerp. 
    /// </summary>
    /// <param name="targetValue">目标值</param>
    /// <param name="needTween">是否需要渐变</param>
    public override void LerpTweenToTarget(float originValue, float targetValue, bool needTween = false, bool isInit = false)
    {
        if (!needTween)
        {
            originHorizontalValue = targetValue;
            int count =m_list.Count;
            // Clamped to [0.55 - (count-1)*0.2 - 0.1, 0.55]; e.g. 4 cards give [-0.15, 0.55]. The
            // unclamped value is still stored above.
            targetValue = Mathf.Clamp(targetValue, 0.55f-(count-1) * 0.2f- 0.1f, 0.55f);
            UpdateEnhanceScrollView(targetValue,false);
            SortEnhanceItem();//需要做偏移的时候调用的
            OnTweenOver();
        }
        else
        {
            originHorizontalValue = originValue;
            curHorizontalValue = targetValue;
            mCurrentDuration = 0;
        }

        // Records whether the tween branch was taken.
        enableLerpTween = needTween;
    }
}
