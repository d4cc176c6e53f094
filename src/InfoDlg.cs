/*
 * Shows a paged news list in a LoopListView2. Index 0 is a pull-to-refresh header, index 1 an ads
 * row, then one row per entry, and the last index is a load-more footer. Entries come from the
 * shared NetManager userData cache, and requests go out through WebSendMessage. ShowList takes a
 * response, advances the page counter and finishes whichever refresh or load-more is pending.
 * mLoadingTipStatus moves from None to WaitRelease while the user pulls, to WaitLoad on release or
 * footer click, then to Loaded after a refresh. Update returns it to None one second later.
 */
using UnityEngine;
using SuperScrollView;
using System.Collections.Generic;
using LitJson;

public class InfoDlg : MonoBehaviour
{
    [SerializeField]
    LoopListView2 m_view;
    private List<InfoItemData> m_list;
    [SerializeField]
    GameObject emptyBg;

    /// <summary>
    /// Shared by the header and the footer. Drag and click handlers only start a new load while it
    /// is None, or WaitRelease for the header.
    /// </summary>
    LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
    /// <summary>
    /// These two flags record which kind of request is outstanding, so ShowList knows whether to
    /// finish a refresh or a load-more.
    /// </summary>
    bool mIsWaittingRefreshData = false;
    bool mIsWaitLoadingMoreData = false;
    /// <summary>
    /// Seconds the success header stays visible. It is set to 1 on refresh and counted down in
    /// Update.
    /// </summary>
    float mDataLoadedTipShowLeftTime = 0;
    /// <summary>
    /// Header height in pixels, and also the pull distance that arms a refresh.
    /// </summary>
    float mLoadingTipItemHeight = 80;
    /// <summary>
    /// Cleared when a page comes back empty, so SendFreshInfoList stops asking for more.
    /// </summary>
    private bool canBeLoadMore;

    /// <summary>
    /// Next page number to request. It starts at 1 and ShowList increments it after each non-empty
    /// page.
    /// </summary>
    int page;

    void Start() {
        page = 1;
        canBeLoadMore = true;
        m_view.mOnBeginDragAction = OnBeginDrag;
        m_view.mOnDragingAction = OnDraging;
        m_view.mOnEndDragAction = OnEndDrag;
		// Invoked by name after 0.3 seconds, so renaming CheckIsNeedSendRequest silently breaks
		// this call.
		Invoke("CheckIsNeedSendRequest", 0.3f);
    }

    public virtual void CheckIsNeedSendRequest() {
        // Reuses cached data only when both the news list and the ads list are non-empty.
        // Otherwise it requests both again.
        if (NetManager.Instance().userData.infoList.Count>0&& NetManager.Instance().userData.adList.Count>0)
        {
            // Restores the page from the cached response. ShowList then increments it, so a cached
            // page of 2 makes the next load-more request page 3.
            page = (int)NetManager.Instance().userData.infoJsonData["data"]["page"];
            ShowList(NetManager.Instance().userData.infoJsonData);
            // Finds the instantiated ads row by its clone name under the scroll content.
            Transform ads = transform.Find("ScrollRect/Viewport/Content/Ads(Clone)");
            if (ads!=null)
            {
                ads.gameObject.GetComponent<AdsScrollView>().ShowAds();
            }
        }
        else
        {
            SendAdsRequest();
            SendFreshInfoList(true);
        }
    }
    
    public void SendAdsRequest() {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("adType", 1);
        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "advertising/GetAds", null));
    }

    /// <summary>
    /// A refresh (isClear true) restarts at page 1 and re-enables paging, so the canBeLoadMore
    /// check below can only stop a load-more.
    /// </summary>
    public void SendFreshInfoList(bool isClear) {
        if (isClear)
        {
            page = 1;
            canBeLoadMore = true;
            mIsWaittingRefreshData = true;
            mIsWaitLoadingMoreData = false;
        }
        else
        {
            mIsWaitLoadingMoreData = true;
            mIsWaittingRefreshData = false;
        }
        if (!canBeLoadMore)
        {
            mIsWaittingRefreshData = false;
            // Resets the footer from WaitLoad back to None before the message is shown.
            OnDataSourceLoadMoreFinished();
            CommonFunc.ShowMessage("没有更多资讯了");
            return;
        }
        
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("page", page);
        form.AddField("limit", 15);
        WebSendMessage.Instance().SendBoardWebRequest(form, "infomation/GetInfomations");
    }

    public void ShowList(JsonData data) {
        // Takes the shared userData list by reference, so the row count below reflects whatever
        // that list holds now.
        m_list = NetManager.Instance().userData.infoList;
        emptyBg.SetActive(false);
        // A page value of 1 here means the response belongs to the first page.
        if (page == 1)
        {
            canBeLoadMore = true;
        }
        // An empty page ends paging and releases any pending footer, without advancing page.
        if (data["data"]["content"].Count==0) 
        {
            canBeLoadMore = false;
            mIsWaittingRefreshData = false;
            OnDataSourceLoadMoreFinished();
            return;
        }
        // For example, a refresh requests page 1 and a non-empty reply makes the next load-more
        // ask for page 2.
        page++;
        if (!m_view.mListViewInited)
        {
            // Three extra rows hold the header, ads and footer. With 15 entries there are 18 rows:
            // 0 header, 1 ads, 2–16 entries, 17 footer.
            m_view.InitListView(m_list.Count + 3, OnGetItemByIndex);
        }
        else if (mIsWaittingRefreshData)
        {
            OnDataSourceRefreshFinished();
        }
        else if (mIsWaitLoadingMoreData)
        {
            mIsWaitLoadingMoreData = false;
            OnDataSourceLoadMoreFinished();
        }
    }

    public void HandleFailedRequest() {
        emptyBg.SetActive(true);
    }

    public void ReloadData() {
        SendFreshInfoList(true);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Valid indices run from 0 to Count+2; anything outside returns no item.
        if (index < 0 || index > m_list.Count + 2)
        {
            return null;
        }
        LoopListViewItem2 item = null;
        if (index == 0)
        {
            item = listView.NewListViewItem("ItemPrefab0");
            UpdateLoadingTip(item, index);
            return item;
        }
        if (index == 1)
        {
            item = listView.NewListViewItem("Ads");
            UpdateLoadingTip(item, index);
            return item;
        }
        if (index == m_list.Count + 2)
        {
            item = listView.NewListViewItem("ItemPrefab1");
            // IsInitHandlerCalled ensures the click listener is added only once to a reused footer
            // item.
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
				item.GetComponent<ListItem11> ().mRootButton.onClick.AddListener (OnLoadMoreBtnClicked);
            }
            UpdateLoadingTip(item, index);
            return item;
        }
        // Entry rows start after the header and ads rows, so index 2 maps to m_list[0].
        int realIdx = index - 2;
        InfoItemData itemData = m_list[realIdx];
        if (itemData == null)
        {
            return null;
        }
        item = listView.NewListViewItem("ListItemUI");
        InfoItemUI itemScript = item.GetComponent<InfoItemUI>();
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
        }
        itemScript.SetDisp(itemData);
        return item;
    }

    /// <summary>
    /// Index 0 drives the header. Every other index, including the ads row, looks for a ListItem11
    /// and returns if the item has none.
    /// </summary>
    void UpdateLoadingTip(LoopListViewItem2 item,int index) {
        if (item == null)
        {
            return;
        }
        if (index == 0)
        {
            ListItem0 itemScript = item.GetComponent<ListItem0>();
            if (itemScript == null)
            {
                return;
            }
            if (mLoadingTipStatus == LoadingTipStatus.None)
            {
                itemScript.mRoot.SetActive(false);
                // The idle header is collapsed to zero height, so it takes no space above the ads
                // row.
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitRelease)
            {
                itemScript.mRoot.SetActive(true);
                itemScript.mText.text = "释放刷新";
                itemScript.mArrow.SetActive(true);
                itemScript.mWaitingIcon.SetActive(false);
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                itemScript.mRoot.SetActive(true);
                itemScript.mArrow.SetActive(false);
                itemScript.mWaitingIcon.SetActive(true);
                itemScript.mText.text = "加载中 ...";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.Loaded)
            {
                itemScript.mRoot.SetActive(true);
                itemScript.mArrow.SetActive(false);
                itemScript.mWaitingIcon.SetActive(false);
                itemScript.mText.text = "刷新成功";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
        }
        else
        {
            ListItem11 itemScript = item.GetComponent<ListItem11>();
            if (itemScript == null)
            {
                return;
            }
            // The footer only reacts to None and WaitLoad; other states leave its text unchanged.
            if (mLoadingTipStatus == LoadingTipStatus.None)
            {
                itemScript.mText.text = "点击加载更多";
                itemScript.mWaitingIcon.SetActive(false);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                itemScript.mWaitingIcon.SetActive(true);
                itemScript.mText.text = "加载中 ...";
            }
        }
    }

    void OnBeginDrag()
    {
    }

    void OnDraging() {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        // The header is only toggled while idle or armed, so a running load or a shown success tip
        // is not disturbed.
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        LoopListViewItem2 item = m_view.GetShownItemByItemIndex(0);
        if (item != null)
        {
            // Content pulled down more than the header height (y below -80) arms the refresh;
            // pulling back less than that disarms it.
            if (m_view.ScrollRect.content.localPosition.y < -mLoadingTipItemHeight)
            {
                if (mLoadingTipStatus != LoadingTipStatus.None)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.WaitRelease;
                UpdateLoadingTip(item, 0);
                // Shifts the grown header up by its height so it sits above the content being
                // pulled.
                item.CachedRectTransform.localPosition = new Vector3(0, mLoadingTipItemHeight,0);
            }
            else
            {
                if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.None;
                UpdateLoadingTip(item, 0);
                item.CachedRectTransform.localPosition = new Vector3(0, 0,0);
            }
        }
    }

    void OnEndDrag()
    {
        if(m_view.ShownItemCount == 0)
        {
            return;
        }
        if(mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        LoopListViewItem2 item = m_view.GetShownItemByItemIndex(0);
        if(item == null)
        {
            return;
        }
        // Tells the list the header may have changed size, so it relayouts before a refresh is
        // possibly started.
        m_view.OnItemSizeChanged(item.ItemIndex);
        if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(item, 0);
        // Releasing while armed starts a refresh from page 1.
        SendFreshInfoList(true);
    }

    void OnLoadMoreBtnClicked()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        // Ignores footer clicks while any load or tip is active.
        if (mLoadingTipStatus != LoadingTipStatus.None)
        {
            return;
        }
        LoopListViewItem2 item = m_view.GetShownItemByItemIndex(m_list.Count + 2);
        if (item == null)
        {
            return;
        }
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(item, m_list.Count + 2);
        // Continues from the current page without clearing.
        SendFreshInfoList(false);
    }

    void OnDataSourceRefreshFinished() {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        // Only a header-initiated refresh (WaitLoad) shows the success tip, resizes the list to
        // Count+3, scrolls to the top and starts the one-second timer.
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.Loaded;
            mDataLoadedTipShowLeftTime = 1;
            m_view.SetListItemCount(m_list.Count+3);
            m_view.RefreshAllShownItem();
            m_view.MovePanelToItemIndex(0, 0);
            LoopListViewItem2 item = m_view.GetShownItemByItemIndex(0);
            if (item == null)
            {
                return;
            }
            UpdateLoadingTip(item, 0);
        }
    }

    void OnDataSourceLoadMoreFinished() {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            // Resizes to the new Count+3 after more entries arrive and returns the footer to its
            // idle text.
            m_view.SetListItemCount(m_list.Count + 3,false);
            m_view.RefreshAllShownItem();
        }
    }

    void Update()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.Loaded)
        {
            // Counts down the success tip in real frame time.
            mDataLoadedTipShowLeftTime -= Time.deltaTime;
            if (mDataLoadedTipShowLeftTime <= 0)
            {
                mLoadingTipStatus = LoadingTipStatus.None;
                LoopListViewItem2 item = m_view.GetShownItemByItemIndex(0);
                if (item == null)
                {
                    return;
                }
                UpdateLoadingTip(item, 0);
                // Moves the collapsed header and reports its size change so the list closes the
                // gap.
                item.CachedRectTransform.localPosition = new Vector3(0, -mLoadingTipItemHeight, 0);
                m_view.OnItemSizeChanged(0);
            }
        }
    }


}
