/*
 * Shows the player's paged list of game records and lets them collect (buy) or list a record for a
 * diamond cost. OnEnable empties the shared recordItemDataList in userData and asks the server for
 * page 1, and Refresh rebuilds one item per entry in that list. Each built item's RecordInfoItem
 * is given its list index and later calls ShowAskDlg or ShowOnListDlg. Those store recordID, which
 * the matching confirm handler then sends to the server. Dragging past the bottom requests the
 * next page.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecordInfoDlg : MonoBehaviour {
    /// <summary>
    /// Instantiated once per record in Refresh; it must have Rows, TextDate, TextNewList,
    /// TextHotList, ImageStatus and ButtonStore children and a RecordInfoItem component.
    /// </summary>
    public GameObject recordInfoItemPrefab; //预制道具

    [SerializeField]
    private Sprite win;
    [SerializeField]
    private Sprite lose;
    [SerializeField]
    private Sprite mid;
    [SerializeField]
    private Sprite outstanding;
    [SerializeField]
    private Sprite unstore;
    [SerializeField]
    private Sprite stored;

    [SerializeField]
    private GameObject askDlg;
    [SerializeField]
    private GameObject onListDlg;
    /// <summary>
    /// Set by ShowAskDlg or ShowOnListDlg and read by the matching confirm handler, so a dialog
    /// must be opened before its confirm is clicked.
    /// </summary>
    private int recordID;
    /// <summary>
    /// Last vertical normalized scroll position; values below 0 mean the content was pulled past
    /// its bottom edge.
    /// </summary>
    private float scrollViewY;
    /// <summary>
    /// Recomputed in Refresh as the record count divided by 10.
    /// </summary>
    private int page = 1;

    void OnEnable() {
        RefreshGameName();
        // The collect cost is fetched only when it is still unknown, because ShowAskDlg refuses to
        // open while the cost is 0 or less.
        if (NetManager.Instance().userData.buyRecordDiamondCost <= 0){
            WebSendMessage.Instance().SendGetGameCostItems();
        }
        // Emptying the shared list first means stale entries from an earlier visit are not mixed
        // with the page-1 reply.
        NetManager.Instance().userData.recordItemDataList.Clear();
        WebSendMessage.Instance().SendGetUserGameRecordService(1);
        RectTransform tr = transform.Find("Scroll View/Viewport/Content").GetComponent<RectTransform>();
        // Resets the content to its top position so a reopened dialog does not keep the old scroll
        // offset.
        tr.anchoredPosition = new Vector2(tr.anchoredPosition.x, 0);
    }

    public void OnClick_Return() {
        AudioManager.Instance().PlayBtnClick();
        Transform canvasTrans = GameObject.Find("Canvas").transform;
        canvasTrans.Find("Personal").gameObject.SetActive(true);
        canvasTrans.Find("RecordInfo").gameObject.SetActive(false);
    }
    public void OnClick_ConfirmBuy() {
        if (!NetManager.Instance().systemConfigData.isOpenGame) {
            CommonFunc.ShowMessage("暂时不可收藏");
            return;
        }
        AudioManager.Instance().PlayBtnClick();
        askDlg.SetActive(false);
        WebSendMessage.Instance().SendBuyGameReport(recordID);
    }
    public void OnClick_CancelBuy() {
        AudioManager.Instance().PlayBtnClick();
        askDlg.SetActive(false);
    }
    public void OnClick_ConfirmOnList() {
        if (!NetManager.Instance().systemConfigData.isOpenGame) {
            CommonFunc.ShowMessage("暂时不可上榜");
            return;
        }
        AudioManager.Instance().PlayBtnClick();
        string roomName = onListDlg.transform.Find("InputField").GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(roomName)) {
            CommonFunc.ShowMessage("录像标题不能为空");
            return;
        }
        onListDlg.SetActive(false);
        WebSendMessage.Instance().SendRecommendGameReport(recordID, roomName);
    }
    public void OnClick_CancelOnList() {
        AudioManager.Instance().PlayBtnClick();
        onListDlg.SetActive(false);
    }

    public void OnScrollRectChange(Vector2 pos) {
        scrollViewY = pos.y;
    }
    //当拖拽结束的时候， 加载下一页的列表
    public void OnDragEnd() {
        // The threshold shrinks as more pages load. For example, with 20 records page is 2, so a
        // drag must end below -0.05, and page 3 is then requested.
        if (scrollViewY<-0.1f/page) {
            // Resetting the position prevents a second drag end, before the next scroll event,
            // from requesting the same page again.
            scrollViewY = 0f;
            WebSendMessage.Instance().SendGetUserGameRecordService(page+1); 
        }
    }
    //刷新游戏名称
    private void RefreshGameName() {
        GameObject tempGoj = GameObject.Find("/Canvas/GameTitleCache");
        if (tempGoj != null) {
            Sprite gameLogo = tempGoj.GetComponent<GameTitleCache>().GetGameRecord(NetManager.Instance().userData.gameid);
            transform.Find("ImageBG/ImageTitle").GetComponent<Image>().sprite = gameLogo;
        }
    }

    //清除滚动视图内容
    private void ClearScrollViewContent() {
        Transform contentTrans = transform.Find("Scroll View/Viewport/Content");
        // Walks backwards so that child indices stay valid while each item is queued for
        // destruction.
        for (int i = contentTrans.childCount - 1; i >= 0; i--) {
            GameObject tempGoj = contentTrans.GetChild(i).gameObject;
            Destroy(tempGoj);
        }
        // Destroy only takes effect at the end of the frame. Detaching empties childCount now, so
        // the new items take indices 0..count-1, which RefreshItemStatus relies on.
        contentTrans.DetachChildren();
    }

    private void RefreshItem(Transform trans, RecordItemData data) {
        int userid = NetManager.Instance().userData.userid;
        Transform rowsTrans = trans.Find("Rows");
        // Only rows that have a matching player are filled. The status sprite comes from whichever
        // row holds the local user.
        for (int i = 0; i < rowsTrans.childCount; i++) {
            Transform rowTrans = rowsTrans.GetChild(i);
            if (data.recordPlayerList.Count > i) {
                rowTrans.Find("TextName").GetComponent<Text>().text = data.recordPlayerList[i].nickname;
                rowTrans.Find("TextScore").GetComponent<Text>().text = data.recordPlayerList[i].score.ToString();
                if (data.recordPlayerList[i].userid == userid) {
                    rowTrans.Find("ImageMe").gameObject.SetActive(true);
                    trans.Find("ImageStatus").GetComponent<Image>().sprite = 
                        ChooseSprite(data.recordPlayerList[i].sortnum, data.recordPlayerList.Count);
                }
            }

        }
        //刷新时间及上下榜文字
        Transform dateTrans = trans.Find("TextDate");
        DateTime time = CommonFunc.ConvertJavaLongtimeToDatetime(data.dateTime);
        dateTrans.GetComponent<Text>().text = string.Format("{0}/{1}/{2}", time.Year, time.Month, time.Day);
        string strText = "新榜：未上榜";
        // A negative rank shows nothing, 1 to 49 shows the rank, and 0 or 50 and above keeps the
        // not-listed text. The hot list below follows the same rule.
        if (data.newSort < 0) {
            strText = "";
        }else if (data.newSort < 50 && data.newSort > 0) {
            strText = string.Format("新榜：{0}", data.newSort);
        }
        trans.Find("TextNewList").GetComponent<Text>().text = strText;
        strText = "热榜：未上榜";
        if (data.hotSort < 0) {
            strText = "";
        }else if (data.hotSort < 50 && data.hotSort > 0) {
            strText = string.Format("热榜：{0}", data.hotSort);
        }
        trans.Find("TextHotList").GetComponent<Text>().text = strText;
        
    }
    /// <summary>
    /// Picks the result badge from the player's order among count players. Order 0 always wins.
    /// With 6 players, mid is 3, so orders 1–2 are outstanding and 3–5 lose. With 5 players, mid is
    /// 2, so order 1 is outstanding, 2 is mid, and 3–4 lose.
    /// </summary>
    private Sprite ChooseSprite(int order, int count) {
        if (order == 0) {
            return win;
        }
        //偶数
        if (count % 2 == 0) {
            int mid = count / 2;
            if (order < mid) {
                return outstanding;
            } else {
                return lose;
            }
        } else { //奇数
            int mid = (count - 1) / 2;
            if (order == mid) {
                return this.mid;
            } else if (order < mid) {
                return outstanding;
            } else {
                return lose;
            }
        }
    }

    //刷新战绩
    public void Refresh() {
        // Old items are removed before rebuilding, so calling this again after more pages arrive
        // redraws the whole list from index 0.
        ClearScrollViewContent();
        transform.Find("Scroll View").GetComponent<ScrollRect>().StopMovement();
        Transform contentTrans = transform.Find("Scroll View/Viewport/Content");
        List<RecordItemData> data = NetManager.Instance().userData.recordItemDataList;
        int count = data.Count;
        float contentHeight = 0;

        // 获取当前页数，每一页有10张
        if (count >= 0)
        {
            page = count / 10;
        } else
        {
            page = 1;
        }

        // 每个条目的整体大小
        float baseHeight = 760;
        // Each record's item height is cut by 64 units per empty row. For example, with 6 row
        // slots and 4 players, the offset is 128, the item is 632 high, and the rows area is 192.
        for (int i = 0; i < count; i++) {
            GameObject tempGoj = GameObject.Instantiate(recordInfoItemPrefab);
            tempGoj.transform.SetParent(contentTrans);
            tempGoj.transform.localScale = new Vector3(1, 1, 1);
            Transform rowListTrans = tempGoj.transform.Find("Rows");
            RecordItemData itemData = data[i];
            int curRowCount = itemData.recordPlayerList.Count;//当前玩家数

            // 调整Item大小,(玩家数量少于6每个区块缩短)
            float offset = 64 * (rowListTrans.childCount - curRowCount);
            tempGoj.GetComponent<RectTransform>().sizeDelta = new Vector2(706, baseHeight - offset);
            contentHeight += baseHeight - offset;


            // This index links the item back to its entry in recordItemDataList for all of
            // RecordInfoItem's handlers.
            tempGoj.GetComponent<RecordInfoItem>().index = i;
            //上榜按钮（收藏按钮）
            Transform storeBtnTrans = tempGoj.transform.Find("ButtonStore");
            // The store button appears only for records saved on the server, meaning a positive
            // recordID and a non-empty URL. Its sprite shows whether the user already owns the
            // record.
            bool isShow = itemData.recordID > 0 && !string.IsNullOrEmpty(itemData.recordUrl);
            storeBtnTrans.gameObject.SetActive(isShow);
            if (isShow) {
                if (itemData.isOwn) {//显示已收藏
                    storeBtnTrans.GetComponent<Image>().sprite = stored;
                } else {//未收藏
                    storeBtnTrans.GetComponent<Image>().sprite = unstore;
                }
            }

            /* 调整每行的大小,减少显示，少于六行隐藏后面行数 */
            float height = 320 - offset;
            // Clamped at 0 so that a large offset cannot make the rows area negative.
            if (height < 0) {
                height = 0;
            }
            rowListTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(500, height);
            for (int j = curRowCount; j < rowListTrans.childCount; j++) {
                rowListTrans.GetChild(j).gameObject.SetActive(false);
            }
            RefreshItem(tempGoj.transform, itemData);
        }
        // 调整内容大小
        contentHeight += 10 * (count - 1);
        contentTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(0, contentHeight);
    }
    //显示确认购买（收藏录像）对话框
    public void ShowAskDlg(int recordid) {
        int costValue = NetManager.Instance().userData.buyRecordDiamondCost;
        // The dialog stays closed until a positive cost is known from the cost request in
        // OnEnable.
        if (costValue <= 0) {
            return;
        }
        recordID = recordid;
        askDlg.SetActive(true);
        askDlg.transform.Find("TextContent").GetComponent<Text>().text = string.Format("收藏此录像需要花费{0}钻石", costValue);

    }
    //显示上榜确认对话框
    public void ShowOnListDlg(int recordid) {
        // The listing cost is checked like the collect cost; the dialog stays hidden while it is 0
        // or less.
        int costValue = NetManager.Instance().userData.onListRecordDiamondCost;
        if (costValue <= 0) {
            return;
        }
        recordID = recordid;
        onListDlg.SetActive(true);
        onListDlg.transform.Find("TextTip").GetComponent<Text>().text = string.Format("此操作每次花费{0}钻石", costValue);
    }

    /// <summary>
    /// Updates only the store button of one item, for example after collecting, without rebuilding
    /// the list. The index must be valid both for the content children and for the data list.
    /// </summary>
    public void RefreshItemStatus(int index) {
        if (index < 0) return;//index值 > 0
        Transform contentTrans = transform.Find("Scroll View/Viewport/Content");
        if (index >= contentTrans.childCount) return;
        List<RecordItemData> data = NetManager.Instance().userData.recordItemDataList;
        if (index >= data.Count) return;
        RecordItemData recordItemData = data[index];
        Transform storeBtnTrans = contentTrans.GetChild(index).transform.Find("ButtonStore");
        bool isShow = recordItemData.recordID > 0 && !string.IsNullOrEmpty(recordItemData.recordUrl);
        storeBtnTrans.gameObject.SetActive(isShow);
        if (isShow) {
            if (recordItemData.isOwn) {
                storeBtnTrans.GetComponent<Image>().sprite = stored;
            } else {
                storeBtnTrans.GetComponent<Image>().sprite = unstore;
            }
        }
    }
}
