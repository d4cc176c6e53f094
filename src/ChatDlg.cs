/*
 * Runs a Unity chat panel with separate scroll views for room chat, gang chat, loudspeaker
 * messages and replay comments, building one row per message from a prefab and sizing rows and the
 * content area by hand. Awake copies replay comments into commentlist when a comment view is
 * assigned, finds a ReplayDlg on the parent, and asks GangSDK once for gang history that is cached
 * in shared user data. OnEnable adjusts the layout and fills whichever view is active, and
 * OnDisable destroys every row, so each enable rebuilds the rows from the cached lists. Tab
 * handlers set nChannel, which OnClick_SendMsg uses to route outgoing text unless a ReplayDlg was
 * found, in which case text is posted as a replay comment.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GangSDKUnity;

public class ChatDlg : MonoBehaviour
{
    /// <summary>
    /// Normal and selected sprite pairs for the three tab buttons; the tab handlers show the
    /// selected sprite on the clicked tab and the normal sprite on the other two.
    /// </summary>
    [SerializeField] private Sprite roomNormal;
    [SerializeField] private Sprite roomSelect;
    [SerializeField] private Sprite GangNormal;
    [SerializeField] private Sprite GangSelect;
    [SerializeField] private Sprite trumpetNormal;
    [SerializeField] private Sprite trumpetSelect;
    /// <summary>
    /// Each row is a copy of this prefab, and the code looks up its children "TextName",
    /// "ImageLineBg" (with an Image) and "ImageLineBg/TextLine" (with a Text) by path.
    /// </summary>
    [SerializeField] private GameObject chatItemPrefab;
    /// <summary>
    /// Bubble sprite given only to rows whose name equals the local user's nickname.
    /// </summary>
    [SerializeField] private Sprite chatBubbleBg;
    [SerializeField] private InputField inputText;
    [SerializeField] private Button btnRoom;
    [SerializeField] private Button btnGang;
    [SerializeField] private Button btnTrumpet;
    /// <summary>
    /// The activeSelf state of these views decides which list OnEnable rebuilds, while the refresh
    /// and add coroutines find their views by hierarchy path rather than through these fields.
    /// </summary>
    [SerializeField] private GameObject goRoomScrollView;
    [SerializeField] private GameObject goGangScrollView;
    [SerializeField] private GameObject goTrumpetScrollView;
    [SerializeField] private GameObject goCommentScrollView;

    /// <summary>
    /// Built only when goCommentScrollView is assigned; OnClick_SendMsg appends to it in replay
    /// mode so a later rebuild includes the user's own comments.
    /// </summary>
    private List<ChatItemData> commentlist;
    /// <summary>
    /// Stays null unless the comment view exists and the direct parent has a ReplayDlg; being
    /// non-null switches sending and closing into replay mode.
    /// </summary>
    private ReplayDlg replayDlg;
    /// <summary>
    /// Defaults to 0, so before any tab is clicked OnClick_SendMsg sends to room chat.
    /// </summary>
    private int nChannel = 0; //0:房间 1:家族 2:喇叭

    void Awake()
    {
        // Comment mode: the comment list is taken from the recommend record currently held in
        // shared user data.
        if (goCommentScrollView != null)
        {
            RecommendRecordInfo recommendRecordInfo = NetManager.Instance().userData.curRecommendRecordInfo;
            commentlist = new List<ChatItemData>();
            for (int k = 0; k < recommendRecordInfo.commentList.Count; k++)
            {
                ChatItemData item = new ChatItemData();
                item.userName = recommendRecordInfo.commentList[k].nickname;
                item.content = recommendRecordInfo.commentList[k].comment;
                commentlist.Add(item);
            }
            // The ReplayDlg must sit on the direct parent; once found, Return resumes playback and
            // Send posts replay comments.
            Transform root = transform.parent;
            if (root != null)
            {
                replayDlg = root.GetComponent<ReplayDlg>();
            }
        }

        // Gang history is requested only when the user belongs to a gang and no history is cached,
        // so reopening the panel reuses the earlier result.
        if(NetManager.Instance().userData.consortiaid != 0 && NetManager.Instance().userData.consortiaChats == null)
        {
            // An empty reply clears the cache; otherwise the JSON array is parsed into the shared
            // cache, and the gang view is redrawn at once only if it is visible, otherwise the
            // next gang tab click or OnEnable draws it.
            GangSDK.GangSDKOnReceivedMessageHistroy messageHistroyCallback = delegate(string str)
            {
                if (string.IsNullOrEmpty(str))
                {
                    NetManager.Instance().userData.consortiaChats = null;
                }
                else
                {
                    List<XLMessageBody> list = LitJson.JsonMapper.ToObject<List<XLMessageBody>>(str);
                    NetManager.Instance().userData.consortiaChats = list;
                    if (goGangScrollView != null && goGangScrollView.activeSelf)
                    {
                        StartCoroutine(RefreshItemsInGang());
                    }
                }
            };
            GangSDK.SendMessageHistroy(NetManager.Instance().userData.consortiaid, 2, 20, messageHistroyCallback);
        }
    }

    private void OnEnable()
    {
        // The orientation flag is read once and used both for the iPhone X fit and for the
        // landscape background offset.
        bool bIsPortraitOrient = CommonFunc.IsScreenOrientPortrait();
        if (CommonFunc.IsiPhoneX() && bIsPortraitOrient)
        {
            FitiPhoneX();
        }

        RectTransform rtBg = transform.Find("ImageBg").GetComponent<RectTransform>();
        if (!bIsPortraitOrient)
        {
            // In landscape the background starts 706 units from the parent's left edge; in
            // portrait it keeps the prefab's offset.
            rtBg.offsetMin = new Vector2(706, 0f);
        }
        RectTransform rtParent = transform.GetComponent<RectTransform>();
        // Sizes the tap area to the part of the panel left of the background: for a parent 1334
        // wide and a background left offset of 706, offsetMax.x becomes -628.
        transform.Find("ButtonVoid").GetComponent<RectTransform>().offsetMax = new Vector2(-(rtParent.rect.width - rtBg.offsetMin.x), 0f);

        if(btnTrumpet != null)
        {
            // The loudspeaker tab is shown only in the game scene.
            btnTrumpet.gameObject.SetActive(CommonFunc.IsInGameScene());
        }

        // Only the first active view in this order is rebuilt; the comment view shares the
        // "ImageBg/Scroll View" path with room chat.
        if (goRoomScrollView != null && goRoomScrollView.activeSelf)
        {
            StartCoroutine(RefreshItemsInChat());
        }
        else if(goGangScrollView != null && goGangScrollView.activeSelf)
        {
            StartCoroutine(RefreshItemsInGang());
        }
        else if(goTrumpetScrollView != null && goTrumpetScrollView.activeSelf)
        {
            StartCoroutine(RefreshItemsInLoudspeaker());
        }
        else if(goCommentScrollView != null && goCommentScrollView.activeSelf)
        {
            StartCoroutine(RefreshItemsInComment());
        }
    }

    private void OnDisable()
    {
        // Clearing rows here lets OnEnable rebuild from the cached lists without duplicating rows.
        DestroyAllChatItems();
    }

    void FitiPhoneX()
    {
        // On iPhone X in portrait the top bar is made 140 tall and the room and loudspeaker scroll
        // views are pushed 140 down to sit below it.
        Transform tf = transform.Find("ImageBg/ImageTopBg");
        tf.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 140);
        tf = transform.Find("ImageBg/Scroll View");
        tf.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -140f);
        tf = transform.Find("ImageBg/Scroll View trumpet");
        if (tf != null)
        {
            tf.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -140f);
        }
    }

    void DestroyAllChatItems()
    {
        // The room content path is looked up without a null check, while the loudspeaker and gang
        // paths are skipped when absent.
        Transform content = transform.Find("ImageBg/Scroll View/Viewport/Content");
        int cc = content.childCount;
        for (int i = 0; i < cc; i++)
        {
            // Destroy only takes effect at the end of the frame, so the children are counted
            // before the loop and then detached so childCount reads 0 at once, which the tab
            // handlers rely on to decide whether to rebuild.
            Destroy(content.GetChild(i).gameObject);
        }
        content.DetachChildren();

        content = transform.Find("ImageBg/Scroll View trumpet/Viewport/Content");
        if (content != null)
        {
            cc = content.childCount;
            for (int i = 0; i < cc; i++)
            {
                Destroy(content.GetChild(i).gameObject);
            }
            content.DetachChildren();
        }

        content = transform.Find("ImageBg/Scroll View Gang/Viewport/Content");
        if (content != null)
        {
            cc = content.childCount;
            for (int i = 0; i < cc; i++)
            {
                Destroy(content.GetChild(i).gameObject);
            }
            content.DetachChildren();
        }
    }

    /// <summary>
    /// Tapping the area outside the background behaves like the return button.
    /// </summary>
    public void OnClick_Void()
    {
        OnClick_Return();
    }
    public void OnClick_Return()
    {
        // Rows are cleared before hiding, and replay playback resumes if the panel was opened from
        // a replay.
        DestroyAllChatItems();
        this.gameObject.SetActive(false);
        
        if (replayDlg != null)
        {
            replayDlg.OnClick_Play();
        }
    }
    /// <summary>
    /// Each tab handler sets the channel, swaps the tab sprites and shows one view, rebuilding its
    /// rows only when its content is empty so switching back keeps rows already added.
    /// </summary>
    public void OnClick_Room()
    {
        nChannel = 0;
        btnRoom.GetComponent<Image>().sprite = roomSelect;
        btnGang.GetComponent<Image>().sprite = GangNormal;
        btnTrumpet.GetComponent<Image>().sprite = trumpetNormal;
        goRoomScrollView.SetActive(true);
        goGangScrollView.SetActive(false);
        goTrumpetScrollView.SetActive(false);

        Transform content = transform.Find("ImageBg/Scroll View/Viewport/Content");
        if (content.childCount == 0)
        {
            StartCoroutine(RefreshItemsInChat());
        }
    }
    public void OnClick_Gang()
    {
        // Without a gang a message is shown and the channel, sprites and views stay unchanged.
        if(NetManager.Instance().userData.consortiaid == 0)
        {
            CommonFunc.ShowMessage("还未加入家族~");
            return;
        }
        nChannel = 1;
        btnRoom.GetComponent<Image>().sprite = roomNormal;
        btnGang.GetComponent<Image>().sprite = GangSelect;
        btnTrumpet.GetComponent<Image>().sprite = trumpetNormal;
        goRoomScrollView.SetActive(false);
        goGangScrollView.SetActive(true);
        goTrumpetScrollView.SetActive(false);

        Transform content = transform.Find("ImageBg/Scroll View Gang/Viewport/Content");
        if (content.childCount == 0)
        {
            StartCoroutine(RefreshItemsInGang());
        }
    }
    public void OnClick_Trumpet()
    {
        nChannel = 2;
        btnRoom.GetComponent<Image>().sprite = roomNormal;
        btnGang.GetComponent<Image>().sprite = GangNormal;
        btnTrumpet.GetComponent<Image>().sprite = trumpetSelect;
        goRoomScrollView.SetActive(false);
        goGangScrollView.SetActive(false);
        goTrumpetScrollView.SetActive(true);

        Transform content = transform.Find("ImageBg/Scroll View trumpet/Viewport/Content");
        if (content.childCount == 0)
        {
            StartCoroutine(RefreshItemsInLoudspeaker());
        }
    }

    public void OnClick_SendMsg()
    {
        string str = inputText.text;
        // The input box is cleared before the check, and empty text sends nothing.
        inputText.text = "";
        if (!string.IsNullOrEmpty(str))
        {
            if (replayDlg != null)
            {
                // Replay mode: the comment is added to commentlist and drawn right away as a local
                // echo, then sent through the ReplayDlg.
                ChatItemData item = new ChatItemData();
                item.userName = NetManager.Instance().userData.nickname;
                item.content = str;
                commentlist.Add(item);
                AddNewCommentItem(item);

                replayDlg.SendComment(str);
            }
            else
            {
                // Outside replay mode the text is routed by nChannel, and no row is added locally
                // here.
                if (nChannel == 0)
                {
                    NetManager.Instance().netSendMsg.Send_ChatMsg(str);
                }
                else if (nChannel == 1)
                {
                    // The gang send result is shown to the user whenever it is anything other than
                    // "success".
                    GangSDK.GangSDKOnReceivedTextMessage textMessageCallback = delegate (string StrResult)
                    {
                        if ("success" != StrResult)
                        {
                            CommonFunc.ShowMessage(StrResult);
                        }
                    };
                    GangSDK.SendTextMessage(str, 2, textMessageCallback);
                }
                else if (nChannel == 2)
                {
                    string roomInfoStr = "";
                    // Room info is attached only when in a room with no password, as
                    // "gameid,roomid", for example gameid 5 and roomid 123 give "5,123"; otherwise
                    // an empty string is sent.
                    if (NetManager.Instance().userData.curRoomData.roomid > 0 && string.IsNullOrEmpty(NetManager.Instance().userData.curRoomData.password))
                    {
                        roomInfoStr = string.Format("{0},{1}", NetManager.Instance().userData.gameid, NetManager.Instance().userData.curRoomData.roomid);
                    }

                    WebSendMessage.Instance().SendLouderService(str, roomInfoStr);
                }
            }
        }
    }

    IEnumerator RefreshItemsInChat()
    {
        // Every refresh coroutine hides the chat alert, appends a row for each cached entry, waits
        // one frame before reading row sizes, then sets heights, re-runs the vertical layout and
        // scrolls to the newest row.
        CommonFunc.SetChatAlertVisible(false);
        Transform goScrollView = this.transform.Find("ImageBg/Scroll View");
        Transform content = goScrollView.Find("Viewport/Content");

        // Room rows come from the shared chatItemDataList each time the view is rebuilt.
        List<ChatItemData> chatDatas = NetManager.Instance().userData.chatItemDataList;
        AddNewScrollItem(content, chatDatas);

        yield return null;
        ModifyScrollItemPosition(content);
        RefreshScrollView(content);
        ScrollDown(goScrollView);
    }

    IEnumerator RefreshItemsInGang()
    {
        CommonFunc.SetChatAlertVisible(false);
        Transform goScrollView = this.transform.Find("ImageBg/Scroll View Gang");
        Transform content = goScrollView.Find("Viewport/Content");

        List<XLMessageBody> chatDatas = NetManager.Instance().userData.consortiaChats;
        // If history has not arrived yet only the sizing runs, and the Awake callback redraws the
        // view when it arrives.
        if (chatDatas != null)
        {
            AddNewScrollItem(content, chatDatas);
        }

        yield return null;
        ModifyScrollItemPosition(content);
        RefreshScrollView(content);
        ScrollDown(goScrollView);
    }

    IEnumerator RefreshItemsInLoudspeaker()
    {
        CommonFunc.SetChatAlertVisible(false);
        Transform goScrollView = this.transform.Find("ImageBg/Scroll View trumpet");
        Transform content = goScrollView.Find("Viewport/Content");

        List<ChatItemData> loudspeaker = NetManager.Instance().userData.loudspeakerItemDataList;
        AddNewScrollItem(content, loudspeaker);

        yield return null;
        ModifyScrollItemPosition(content);
        RefreshScrollView(content);
        ScrollDown(goScrollView);
    }

    IEnumerator RefreshItemsInComment()
    {
        CommonFunc.SetChatAlertVisible(false);
        Transform goScrollView = this.transform.Find("ImageBg/Scroll View");
        Transform content = goScrollView.Find("Viewport/Content");

        // Comment rows go into the same "ImageBg/Scroll View" content as room chat.
        AddNewScrollItem(content, commentlist);

        yield return null;
        ModifyScrollItemPosition(content);
        RefreshScrollView(content);
        ScrollDown(goScrollView);
    }

    /// <summary>
    /// A row counts as the user's own when its name equals the local nickname: own rows get white
    /// message text and the bubble sprite, others get a white name.
    /// </summary>
    void AddNewScrollItem(Transform content, List<ChatItemData> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(chatItemPrefab);
            go.transform.SetParent(content, false);
            Text nameText = go.transform.Find("TextName").GetComponent<Text>();
            nameText.text = list[i].userName;
            Text messageText = go.transform.Find("ImageLineBg/TextLine").GetComponent<Text>();
            messageText.text = list[i].content;
            // Sets the message width from the measured text length.
            ModifyTextLen(list[i].content, messageText);
            bool isSelf = (NetManager.Instance().userData.nickname == list[i].userName);
            if (!isSelf)
            {
                nameText.color = Color.white;
            }
            if (isSelf)
            {
                messageText.color = Color.white;
            }
            Transform imageBg = go.transform.Find("ImageLineBg");
            if (isSelf)
            {
                imageBg.GetComponent<Image>().sprite = chatBubbleBg;
            }
        }
    }

    void AddNewScrollItem(Transform content, List<XLMessageBody> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(chatItemPrefab);
            go.transform.SetParent(content, false);
            Text nameText = go.transform.Find("TextName").GetComponent<Text>();
            nameText.text = list[i].nickname;
            Text messageText = go.transform.Find("ImageLineBg/TextLine").GetComponent<Text>();
            // Only text messages show their body; any other message type shows a fixed
            // placeholder.
            if (list[i].messagetype == XLMessageType.MESSAGE_TYPE_TEXT)
            {
                messageText.text = list[i].message;
            }
            else
            {
                messageText.text = "[暂不支持的消息类型]";
            }
            // Width is measured from the text actually shown, so the placeholder is sized too.
            ModifyTextLen(messageText.text, messageText);
            bool isSelf = (NetManager.Instance().userData.nickname == list[i].nickname);
            if (!isSelf)
            {
                nameText.color = Color.white;
            }
            if (isSelf)
            {
                messageText.color = Color.white;
            }
            Transform imageBg = go.transform.Find("ImageLineBg");
            if (isSelf)
            {
                imageBg.GetComponent<Image>().sprite = chatBubbleBg;
            }
        }
    }

    /// <summary>
    /// Each row's height becomes its name height plus its bubble height, and the content height is
    /// the row heights plus a 30 gap between rows plus 6 padding: rows of 80 and 100 give
    /// 80+30+100+30 = 240, then 240-30+6 = 216; with no rows the height is 6.
    /// </summary>
    void ModifyScrollItemPosition(Transform content)
    {
        float totalHeight = 0f;
        for (int i = 0; i < content.childCount; i++)
        {
            Transform tf1 = content.GetChild(i);
            Transform tfName = tf1.Find("TextName");
            RectTransform imageBg = tf1.Find("ImageLineBg").GetComponent<RectTransform>();
            float sizeY = tfName.GetComponent<RectTransform>().sizeDelta.y + imageBg.sizeDelta.y;
            RectTransform rectTf = tf1.GetComponent<RectTransform>();
            rectTf.sizeDelta = new Vector2(rectTf.sizeDelta.x, sizeY);
            totalHeight += sizeY + 30f;
        }
        if (totalHeight > 30f)
        {
            totalHeight = totalHeight - 30f + 6f;
        }
        else
        {
            totalHeight = 6f;
        }
        RectTransform rtTf = content.GetComponent<RectTransform>();
        rtTf.sizeDelta = new Vector2(rtTf.sizeDelta.x, totalHeight);
    }

	/// <summary>
	/// Appends a single live message to the room view, whether or not that view is active.
	/// </summary>
	public void AddNewChatItem(ChatItemData item)
	{
        Transform goScrollView = this.transform.Find("ImageBg/Scroll View");
        StartCoroutine(AddChatItem(item.userName, item.content, goScrollView));
    }

    public void AddNewGangItem(XLMessageBody item)
    {
        Transform goScrollView = this.transform.Find("ImageBg/Scroll View Gang");
        // Gang messages are added only while the gang view is active; otherwise the next rebuild
        // draws the cached list.
        if (goScrollView.gameObject.activeSelf)
        {
            StartCoroutine(AddChatItem(item.nickname, item.message, goScrollView));
        }
    }

    public void AddNewLoudspeakerItem(ChatItemData item)
    {
        Transform goScrollView = this.transform.Find("ImageBg/Scroll View trumpet");
        StartCoroutine(AddChatItem(item.userName, item.content, goScrollView));
    }

    public void AddNewCommentItem(ChatItemData item)
    {
        Transform goScrollView = this.transform.Find("ImageBg/Scroll View");
        StartCoroutine(AddChatItem(item.userName, item.content, goScrollView));
    }

    /// <summary>
    /// Builds one row like AddNewScrollItem, waits a frame, then grows the content height instead
    /// of recomputing it: content at 86 plus a 100-tall row gives 86+100+30 = 216, and the first
    /// row takes off another 33.
    /// </summary>
    IEnumerator AddChatItem(string nickName, string messagebody, Transform goScrollView)
    {
        Transform content = goScrollView.Find("Viewport/Content");
        RectTransform contentRect = content.GetComponent<RectTransform>();

        GameObject o = Instantiate(chatItemPrefab);
        o.transform.SetParent(content, false);

        bool isSelf = (NetManager.Instance().userData.nickname == nickName);
        Transform oName = o.transform.Find("TextName");
        Text t = oName.GetComponent<Text>();
        t.text = nickName;
        if (!isSelf)
        {
            t.color = Color.white;
        }
        Text oText = o.transform.Find("ImageLineBg/TextLine").GetComponent<Text>();
        oText.text = messagebody;
        ModifyTextLen(messagebody, oText);
        if (isSelf)
        {
            oText.color = Color.white;
        }
        Transform oBg = o.transform.Find("ImageLineBg");
        if (isSelf)
        {
            oBg.GetComponent<Image>().sprite = chatBubbleBg;
        }

        yield return null;

        RectTransform rtBg = oBg.GetComponent<RectTransform>();
        float sizeY = oName.GetComponent<RectTransform>().sizeDelta.y + rtBg.sizeDelta.y;
        RectTransform rt = o.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, sizeY);

        float totalH = contentRect.sizeDelta.y + sizeY + 30f;

        if (content.childCount == 1) totalH -= 33f;

        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, totalH);

        Debug.Log("h : " + sizeY.ToString());
        Debug.Log("totalH delata : " + (sizeY + 30f).ToString());
        Debug.Log("totalH : " + totalH.ToString());

        RefreshScrollView(content);
        Debug.Log("end totalH : " + contentRect.sizeDelta.y.ToString());

        ScrollDown(goScrollView);
    }

    void ScrollDown(Transform goScrollView)
    {
        ScrollRect sr = goScrollView.GetComponent<ScrollRect>();
        // A normalized position of 0 is the bottom, where the newest row sits.
        sr.verticalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Callers pass the Content transform, which must carry a VerticalLayoutGroup.
    /// </summary>
    void RefreshScrollView(Transform goScrollView)
    {
        VerticalLayoutGroup vlayoutGroup = goScrollView.GetComponent<VerticalLayoutGroup>();
        vlayoutGroup.SetLayoutVertical();
        vlayoutGroup.CalculateLayoutInputVertical();
    }

    void ModifyTextLen(string strContent, Text t)
    {
        // Widths under 500 are applied with a minimum of 12, so 8 becomes 12 and 300 stays 300;
        // 500 or more leaves the prefab's width unchanged.
        float len = CommonFunc.CalculateLengthOfText(strContent, t);
        if (len < 500)
        {
            if (len < 12)
            {
                len = 12;
            }
            //text
            RectTransform rt = t.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(len, rt.sizeDelta.y);
        }
    }
}
