/*
 * Shows the loudspeaker notice list, sends new notices, and jumps to the room that a clicked
 * notice links to. RefreshLoudspeaker calls CutRecords on the shared netLoudspeaker and passes a
 * copy of its records to ShowGameList, which fills the LoopListView2 through OnGetItemByIndex.
 * m_list and roomInfoList are read with the same index, so the records and the room info list are
 * expected to line up one to one. The cost label is set by both OnEnable and CreatNotification,
 * and each of them hides the detail panel when the cost is zero.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SuperScrollView;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NotificationDlg : MonoBehaviour
{
    [SerializeField] private Button buttonClose;

    [SerializeField] private InputField inputField;

    [SerializeField] private Transform detail;

    [Space]
    [SerializeField] private LoopListView2 m_view;

    private List<string> roomInfoList;
    private string[] m_list;

    private void Start()
    {
        buttonClose.onClick.AddListener(Onclick_ButtonClose);
        RefreshLoudspeaker();
    }

    private void OnEnable()
    {
        // OnEnable runs each time the dialog is shown again, so the cost display follows the
        // current system config.
        int trumpetCost = NetManager.Instance().systemConfigData.sendTrumpetCost;
        var notificationInstance = gameObject.GetComponent<NotificationDlg>();
        if (trumpetCost == 0)
        {
            notificationInstance.detail.gameObject.SetActive(false);
        }
        else
        {
            var tsrans = notificationInstance.detail.Find("DiamondCount");
            if (tsrans)
            {
                tsrans.GetComponent<Text>().text = trumpetCost.ToString();
            }
        }

        // Text left unsent from the previous showing is discarded.
        if (!string.IsNullOrEmpty(inputField.text))
        {
            inputField.text = string.Empty;
        }
    }

    public void RefreshLoudspeaker()
    {
        // CutRecords runs before the lists are read, so the view only sees the records left after
        // it.
        NetManager.Instance().netLoudspeaker.CutRecords();
        roomInfoList = NetManager.Instance().netLoudspeaker.roomInfoList;
        // ToArray copies the records, so later changes to louderRecords reach m_list only on the
        // next refresh.
        var arr = NetManager.Instance().netLoudspeaker.louderRecords.ToArray();
        ShowGameList(arr);
    }
    
    private void Onclick_ButtonClose()
    {
        // Only Login and Hall are handled. In Login the dialog is destroyed, and in Hall it is
        // only hidden so it can be shown again. In any other scene the button does nothing.
        var sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Login")
        {
            Destroy(gameObject);
        }
        else if (sceneName == "Hall")
        {
            gameObject.SetActive(false);
        }
    }

    public void Onclick_ButtonSend()
    {
        // The login check applies only when a UIRootManager exists; without one, sending goes
        // ahead.
        if (UIRootManager.Instance != null && !UIRootManager.CheckLogin(gameObject)) return;

        var notification = inputField.text;
        // The field is cleared before validation, so an empty submission also resets it.
        inputField.text = "";

        if (string.IsNullOrEmpty(notification))
        {
            CommonFunc.ShowMessage("发送内容不能为空！");
            return;
        }

        var RelateUrl = "";
        // A "gameid,roomid" link is attached only when the user is in a room with an id above 0
        // and no password. For example, game 5 and room 1203 give "5,1203"; otherwise RelateUrl
        // stays empty.
        if (NetManager.Instance().userData.curRoomData.roomid > 0 && string.IsNullOrEmpty(NetManager.Instance().userData.curRoomData.password))
            RelateUrl = string.Format("{0},{1}", NetManager.Instance().userData.gameid, NetManager.Instance().userData.curRoomData.roomid);

        WebSendMessage.Instance().SendLouderService(notification, RelateUrl);
    }

    public void ShowGameList(string[] notificationItem)
    {
        m_list = notificationItem;
        // An empty array sets zero items without calling InitListView, so a later non-empty call
        // still initializes a view that was never set up.
        if (m_list.Length == 0)
        {
            m_view.SetListItemCount(0, false);
            m_view.RefreshAllShownItem();
            return;
        }

        // InitListView runs only once. After that, only the item count changes and the items
        // already on screen are redrawn.
        if (m_view.mListViewInited)
        {
            m_view.SetListItemCount(m_list.Length, false);
            m_view.RefreshAllShownItem();
            ScrollToBottom();
        }
        else
        {
            m_view.InitListView((m_list.Length), OnGetItemByIndex);
            ScrollToBottom();
        }
    }

    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Indexes outside 0..Length-1 produce no item.
        if (index < 0 || index > m_list.Length - 1)
            return null;

        LoopListViewItem2 listItem = null;
        int itemIndex = index;
        string notice = m_list[itemIndex];
        if (null == notice)
        {
            return null;
        }

        // A non-empty room entry at the same index marks the notice as clickable and appends a red
        // hint to its text.
        if (!string.IsNullOrEmpty(roomInfoList[itemIndex]))
        {
            notice = string.Format("{0} <color=#FF0000FF>[点击进入房间]</color>", notice);
        }

        listItem = listView.NewListViewItem("NotificationItem");
        if (!listItem.IsInitHandlerCalled)
        {
            listItem.IsInitHandlerCalled = true;
        }
        listItem.GetComponent<Text>().text = notice;
        // SetLayoutVertical resizes the item to the new text now instead of on the next layout
        // pass.
        listItem.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        return listItem;
    }

    /// <summary>
    /// Instantiates the prefab under transParent, keeping its local layout because SetParent gets
    /// false, then names it and fills in the cost the same way OnEnable does.
    /// </summary>
    internal static void CreatNotification(Transform transParent, GameObject prefab, int cost)
    {
        GameObject inst = GameObject.Instantiate(prefab);
        inst.name = "NotificationDlg";
        inst.transform.SetParent(transParent, false);
        var notificationInstance = inst.GetComponent<NotificationDlg>();
        if (cost == 0)
        {
            notificationInstance.detail.gameObject.SetActive(false);
            return;
        }
        var tsrans = notificationInstance.detail.Find("DiamondCount");
        if (tsrans)
        {
            tsrans.GetComponent<Text>().text = cost.ToString();
        }
    }
    
    // 滚动到最近的公告
    private void ScrollToBottom()
    {
        // Tweens the ScrollRect's vertical normalized position to 0, which is the bottom of a
        // Unity ScrollRect, over 0.5 seconds with DOTween.
        ShortcutExtensions46.DOVerticalNormalizedPos(m_view.GetComponent<ScrollRect>(), 0f, 0.5f);
    }

    // 公告消息被点击
    public void OnClick_Text(Transform trans)
    {
        // The item index of the clicked list item is its record index.
        var listItem = trans.GetComponentInParent<LoopListViewItem2>();
        // A click outside any list item yields -1 and is ignored.
        var index = listItem != null ? listItem.ItemIndex : -1;
        if (index < 0 || index >= roomInfoList.Count) return;

        if (string.IsNullOrEmpty(roomInfoList[index])) return;

        // 正则会带有问题，因此暂时采用下面写法
        var commaIndex = roomInfoList[index].IndexOf(',');
        // The entry is split at its first comma into game id and room id; for example, "5,1203"
        // gives 5 and 1203.
        string gameIdStr = roomInfoList[index].Substring(0, commaIndex);
        string roomIdStr = roomInfoList[index].Substring(commaIndex + 1);

        if (string.IsNullOrEmpty(gameIdStr) || string.IsNullOrEmpty(roomIdStr)) return;

        var gameId = int.Parse(gameIdStr);
        var roomId = int.Parse(roomIdStr);

        // Clicking a notice for the room the user is already in does nothing.
        if (NetManager.Instance().userData.gameid == gameId && NetManager.Instance().userData.curRoomData.roomid == roomId) return;

        // The dialog is destroyed first. Then the game's source version is fetched and the asset
        // bundle named by the lowercase GameType is downloaded, and only after that does the user
        // join the room.
        Destroy(gameObject);
        WebSendMessage.Instance().SendGetGameSourceVersion(gameId, gameVersion =>
        {
            AssetBundleLoader.Instance().DownloadAssetBundle(((GameType)gameId).ToString().ToLower(), gameVersion, () =>
            {
                NetManager.Instance().JumpIntoRoomForNormalMode(gameId, roomId, "");
            });
        });
    }
}
