/*
 * Fills a scrolling ad carousel with the ad entries held in the user data on `NetManager`. `Start`
 * calls `ShowAds` once if there are ads. `ShowAds` copies the ads into `m_list` and binds them to
 * child items through `InitItems`. It then places each item on the curve around a center index and
 * tweens to the starting item. `InitItems` gives each child its image, its data and its caption,
 * cycling through the ads when there are fewer than five.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdsScrollView : EnhanceScrollView
{
    public bool isShowAds = false;

    protected override void Start()
    {
        // The `isShowAds` flag stops this from binding the ads again if `ShowAds` has already run.
        if (!isShowAds && NetManager.Instance().userData.adList.Count > 0)
        {
            ShowAds();
        }
    }

    public override void ShowAds()
    {
        isShowAds = true;

        List<AdItemData> adList = NetManager.Instance().userData.adList;
        if (adList != null && adList.Count > 0)
        {
            // The ads are copied into a fresh `ListData` list so the base class can work with them
            // through its `m_list` field.
            m_list = new List<ListData>();
            foreach (AdItemData data in adList)
            {
                m_list.Add(data);
            }
            InitItems(m_list);
            canChangeItem = true;
            int num = listEnhanceItems.Count;
            // Step between neighbouring items, rounded to two decimals: 5 items give 1/5*100 = 20,
            // so 0.2; 3 items give 33.33, rounded to 33, so 0.33.
            dFactor = Mathf.RoundToInt(1f / num * 100f) * 0.01f;
            // The center is the middle item for odd counts and the left of the two middle items
            // for even counts: 5 gives 2, 4 gives 1.
            mCenterIndex = num / 2;
            if (num % 2 == 0)
            {
                mCenterIndex = num / 2 - 1;
            }
            int colIdx2 = 0;
            // Walks backwards while `colIdx2` counts up, so item i gets offset
            // `dFactor*(mCenterIndex-(num-1-i))`. With 5 items, item 4 gets 0.4, item 2 gets 0 and
            // item 0 gets -0.4.
            for (int i = num - 1; i >= 0; i--)
            {
                listEnhanceItems[i].CurveOffSetIndex = i;
                listEnhanceItems[i].CenterOffSet = dFactor * (mCenterIndex - colIdx2);
                listEnhanceItems[i].SetSelectState(false);
                GameObject gameobject = listEnhanceItems[i].gameObject;
                // Drag handlers are only linked back to this view when UGUI input is in use.
                if (inputType == InputSystemType.UGUIInput)
                {
                    UDragEnhanceView uDragEnhanceView = gameobject.GetComponent<UDragEnhanceView>();
                    if (uDragEnhanceView != null)
                    {
                        uDragEnhanceView.SetScrollView(this);
                    }
                }
                colIdx2++;
            }
            // An out-of-range starting index is logged and replaced by the computed center.
            if (startCenterIndex < 0 || startCenterIndex >= num)
            {
                Debug.LogError("## startCenterIndex < 0 || startCenterIndex >= listEnhanceItems.Count  out of index ##");
                startCenterIndex = mCenterIndex;
            }
            // Separate copy of the item list, so that reordering `listSortedItems` leaves
            // `listEnhanceItems` in its original order.
            listSortedItems = new List<EnhanceItem>(listEnhanceItems.ToArray());
            totalHorizontalWidth = cellWidth * num;
            curCenterItem = listEnhanceItems[startCenterIndex];
            // Scroll value that puts the starting item in the middle: an item with offset 0 gives
            // 0.5, and the view tweens from 0 to it.
            curHorizontalValue = 0.5f - curCenterItem.CenterOffSet;
            LerpTweenToTarget(0f, curHorizontalValue, false, true);
            EnableDrag(true);
        }
    }

    protected override void InitItems(List<ListData> m_list)
    {
        // With five or more ads, each child takes the ad at its own index, so `m_list` must have
        // at least as many entries as there are children.
        if (m_list.Count >= 5)
        {
            for (int colIdx = 0; colIdx < transform.childCount; colIdx++)
            {
                Transform item = transform.GetChild(colIdx);
                AsyncImageDownload async = item.GetComponent<AsyncImageDownload>();
                // The completion callback is set before the download starts so the callback is in
                // place when the image arrives.
                async.downloadImageCallback = async.SetGrayArea;
                AdItemData itemData = null;
                // An entry that is not an `AdItemData` leaves that child as it was.
                if (m_list[colIdx] is AdItemData)
                {
                    itemData = (AdItemData)m_list[colIdx];
                }
                if (itemData != null)
                {
                    async.SetAsyncRectangleImage(itemData.adImageUrl, item.GetComponent<RectangleImage>());
                    item.GetComponent<MyUGUIEnhanceItem>().m_data = itemData;
                    item.GetComponentInChildren<Text>().text = itemData.adContent;
                }
            }
        }
        else
        {
            if (m_list.Count > 0)
            {
                // With one to four ads, exactly the first five children are filled and the ads
                // wrap around: two ads fill them as 0,1,0,1,0. This needs at least five children.
                for (int colIdx = 0; colIdx < 5; colIdx++)
                {
                    int dataIndex = colIdx % m_list.Count;
                    Transform item = transform.GetChild(colIdx);
                    AsyncImageDownload async = item.GetComponent<AsyncImageDownload>();
                    async.downloadImageCallback = async.SetGrayArea;
                    AdItemData itemData = null;
                    if (m_list[dataIndex] is AdItemData)
                    {
                        itemData = (AdItemData)m_list[dataIndex];
                    }
                    async.SetAsyncRectangleImage(itemData.adImageUrl, item.GetComponent<RectangleImage>());
                    item.GetComponent<MyUGUIEnhanceItem>().m_data = itemData;
                    item.GetComponentInChildren<Text>().text = itemData.adContent;
                }
            }
        }
    }



    /// <summary>
    /// Binds a single item the same way `InitItems` does. The direct cast throws
    /// `InvalidCastException` if `data` is not an `AdItemData`; `middleAdOrder` and `isFirstItem`
    /// are not read.
    /// </summary>
    protected override void InitItem(EnhanceItem item, ListData data, int middleAdOrder, bool isFirstItem)
    {
        AsyncImageDownload async = item.GetComponent<AsyncImageDownload>();
        async.downloadImageCallback = async.SetGrayArea;

        AdItemData itemData = (AdItemData)data;
        async.SetAsyncRectangleImage(itemData.adImageUrl, item.GetComponent<RectangleImage>());
        item.GetComponent<MyUGUIEnhanceItem>().m_data = itemData;
        item.GetComponentInChildren<Text>().text = itemData.adContent;
    }
}
