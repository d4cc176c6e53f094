/*
 * Shows the hall's battle page and routes its taps to web requests. Enabling the page redraws the
 * player header and, only for a logged-in user with games open, asks for the game list, page 1 of
 * the room list and the red-dot data. The answers reach WebManager, which stores them in
 * NetManager's userData and calls back into ShowGameList, ShowRoomList or ShowRedDot. Starting a
 * game and opening a competition both send the same in-room check; bSendCheckFromCompetition tells
 * WebManager which of the two asked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面的对战页（UIRoot/MainPanel/UpPanel/PK）：玩家信息、可对战的游戏列表、房间列表和红点。
/// 点游戏开始游戏（已解锁时检查是否在房间中，之后由 WebManager 进入大厅），点房间加入房间。
/// </summary>
public class PKGameDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject gameItemPrefab;
    [SerializeField]
    private GameObject roomItemPrefab;

    /// <summary>
    /// 从比赛入口发出的房间检查：不在房间中时（WebManager）打开比赛界面
    /// </summary>
    [HideInInspector]
    public bool bSendCheckFromCompetition;

    /// <summary>
    /// Used as the "limit" of the game-list request, which always asks for page 1, so at most this
    /// many games are requested.
    /// </summary>
    private const int countInPage = 24;

    void OnEnable()
    {
        RefreshPlayerInfo();
        // A userid of -1 means no one is logged in; then the page shows only the logged-out header
        // and sends nothing.
        if (NetManager.Instance().userData.userid != -1 && NetManager.Instance().systemConfigData.isOpenGame)
        {
            SendFreshGameList();
            WebSendMessage.Instance().SendGetAllRoomListServer(1);
            WebSendMessage.Instance().SendGetRedPointService();
        }
    }

    /// <summary>
    /// 玩家的昵称、金币、钻石、局卡和称号
    /// </summary>
    public void RefreshPlayerInfo()
    {
        UserData userData = NetManager.Instance().userData;
        bool bLogin = userData.userid != -1;
        // When logged out, the name reads "未登录" and the gold, diamond and room-card counts read 0,
        // so the previous user's values do not stay on screen.
        transform.Find("Top/TextName").GetComponent<Text>().text = bLogin ? userData.nickname : "未登录";
        transform.Find("Top/TextGold").GetComponent<Text>().text = bLogin ? userData.gold.ToString() : "0";
        transform.Find("Top/TextDiamond").GetComponent<Text>().text = bLogin ? userData.diamond.ToString() : "0";
        transform.Find("Top/TextRoomCard").GetComponent<Text>().text = bLogin ? userData.roomCardNum.ToString() : "0";
        RefreshTitle();
    }

    public void RefreshTitle()
    {
        UserData userData = NetManager.Instance().userData;
        Text textTitle = transform.Find("Top/TextTitle").GetComponent<Text>();
        textTitle.text = userData.title;
        // The title text is hidden when the title is null or empty.
        textTitle.gameObject.SetActive(!string.IsNullOrEmpty(userData.title));
    }

    /// <summary>
    /// 请求对战游戏列表（gameType 2），回应由 WebManager 存入 fightList 后调用 ShowGameList
    /// </summary>
    public void SendFreshGameList()
    {
        // The list is emptied before the request, so ShowGameList shows only entries stored after
        // this call.
        NetManager.Instance().userData.fightList.Clear();
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("page", 1);
        form.AddField("limit", countInPage);
        form.AddField("gameType", 2);
        int userid = NetManager.Instance().userData.userid;
        if (userid != -1)
        {
            // userId is sent only for a logged-in user; a guest request carries just version,
            // page, limit and gameType.
            form.AddField("userId", userid);
        }
        WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.GetBoardGamesInfo, "PK");
    }

    public void ShowGameList()
    {
        Transform content = transform.Find("GameList/Viewport/Content");
        ClearChildren(content);
        List<GameItemData> fightList = NetManager.Instance().userData.fightList;
        for (int i = 0; i < fightList.Count; i++)
        {
            // Declared inside the loop body, so each button's listener captures its own entry
            // rather than the last one.
            GameItemData data = fightList[i];
            GameObject go = GameObject.Instantiate(gameItemPrefab);
            go.name = "Game" + i;
            go.transform.SetParent(content, false);
            go.SetActive(true);
            go.transform.Find("TextName").GetComponent<Text>().text = data.gameNameCh;
            // The lock image shows for locked games; OnClick_Game sends those to the unlock-cost
            // request instead of the room check.
            go.transform.Find("ImageLock").gameObject.SetActive(!data.unLocked);
            go.GetComponent<Button>().onClick.AddListener(() => OnClick_Game(data));
        }
    }

    /// <summary>
    /// 开始游戏：已解锁时检查是否已在房间中，未解锁时请求解锁费用
    /// </summary>
    public void OnClick_Game(GameItemData data)
    {
        if (!UIRootManager.CheckLogin(gameObject))
        {
            return;
        }
        // The chosen game's launch id and icon are kept in the shared DescribeData for whichever
        // of the two requests follows.
        NetManager.Instance().userData.DescribeData.gameLaunchId = data.gameLaunchId;
        NetManager.Instance().userData.DescribeData.gameIcon = data.gameIcon;
        if (data.unLocked)
        {
            WebSendMessage.Instance().SendCheckUserInRoomService();
        }
        else
        {
            WebSendMessage.Instance().SendGetGameUnlockCost(data.gameLaunchId);
        }
    }

    public void ShowRoomList()
    {
        Transform content = transform.Find("RoomList/Viewport/Content");
        ClearChildren(content);
        List<RoomItemData> rooms = NetManager.Instance().userData.roomItemDataList;
        for (int i = 0; i < rooms.Count; i++)
        {
            RoomItemData room = rooms[i];
            GameObject go = GameObject.Instantiate(roomItemPrefab);
            go.name = "Room" + i;
            go.transform.SetParent(content, false);
            go.SetActive(true);
            go.transform.Find("TextTitle").GetComponent<Text>().text = room.title;
            go.transform.Find("TextGame").GetComponent<Text>().text = CommonFunc.GetGameChineseName(room.gameid);
            // Shows occupancy as current over maximum, for example 3/6.
            go.transform.Find("TextNum").GetComponent<Text>().text = string.Format("{0}/{1}", room.nowNum, room.maxNum);
            go.GetComponent<Button>().onClick.AddListener(() => OnClick_Room(room));
        }
    }

    /// <summary>
    /// 加入房间：先确认游戏已解锁
    /// </summary>
    public void OnClick_Room(RoomItemData room)
    {
        if (!UIRootManager.CheckLogin(gameObject))
        {
            return;
        }
        // The room is joined only from the unlock check's callback, with the room id and password
        // from the tapped row.
        WebSendMessage.Instance().SendCheckGameUnlocked(room.gameid, () =>
        {
            NetManager.Instance().JumpIntoRoomForNormalMode(room.gameid, room.roomid, room.password);
        });
    }

    /// <summary>
    /// 请求失败：按已有的数据显示
    /// </summary>
    public void HandleFailedRequest()
    {
        // Redraws the game list from what fightList holds now instead of leaving the old buttons.
        ShowGameList();
    }

    /// <summary>
    /// 更多游戏（AllGame）
    /// </summary>
    public void OnClick_GetMore()
    {
        Transform allGame = UIRootManager.Instance.transReUseUI.Find("AllGame");
        allGame.gameObject.SetActive(true);
        allGame.SetAsLastSibling();
    }

    /// <summary>
    /// 好友（按钮 ButtonFriend）：请求好友聊天列表，收到后 WebManager 显示 ReUseUI/Friend 并隐藏本页
    /// </summary>
    public void OnClick_Friend()
    {
        AudioManager.Instance().PlayBtnClick();
        NetManager.Instance().userData.isGangToFriend = false;
        WebSendMessage.Instance().SendGangsdkGetChatListRequest();
    }

    public void OnClick_Competition()
    {
        if (!UIRootManager.CheckLogin(gameObject))
        {
            return;
        }
        // Set before sending the same in-room check that OnClick_Game sends, so the answer can
        // open the competition page.
        bSendCheckFromCompetition = true;
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    public void ShowCompetitionDlg()
    {
        Transform competition = UIRootManager.Instance.transReUseUI.Find("Competition");
        competition.gameObject.SetActive(true);
        competition.SetAsLastSibling();
    }

    /// <summary>
    /// 推荐战报（按钮 ButtonRecord）：ReUseUI/RecommendRecord 打开时请求列表
    /// </summary>
    public void OnClick_Record()
    {
        Transform record = UIRootManager.Instance.transReUseUI.Find("RecommendRecord");
        record.gameObject.SetActive(true);
        record.SetAsLastSibling();
    }

    /// <summary>
    /// 有新推荐战报或好友消息（id 大于上次看过的）时显示红点
    /// </summary>
    public void ShowRedDot(int recommendRecordID, int friendMessageID)
    {
        int userid = NetManager.Instance().userData.userid;
        // Keys are per user, for example "42_recommendrecordid", and read as 0 when absent. If the
        // server reports record 5 and 3 is stored, the record dot shows; if 3 is reported, it
        // stays hidden.
        int lastRecord = PlayerPrefs.GetInt(string.Format("{0}_recommendrecordid", userid), 0);
        int lastMessage = PlayerPrefs.GetInt(string.Format("{0}_friendmessageid", userid), 0);
        transform.Find("ButtonRecord/ImageRedDot").gameObject.SetActive(recommendRecordID > lastRecord);
        transform.Find("ButtonFriend/ImageRedDot").gameObject.SetActive(friendMessageID > lastMessage);
    }

    private void ClearChildren(Transform content)
    {
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the children are also detached
        // now; otherwise the old rows would still be under content while the new ones are added.
        content.DetachChildren();
    }
}
