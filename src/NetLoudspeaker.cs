/*
 * Receives loudspeaker broadcasts as JSON strings, queues the player messages and plays them one
 * at a time as scrolling notification tweens in the Login or Hall scene, falling back to the
 * system broadcast text when the queue is empty. Each notification spot has a ready flag that
 * PlayLouder clears while it plays; setting the flag from false back to true starts the next
 * message. Only one tween is tracked at a time, in the static playingTweener, which incoming
 * messages speed up or cut short. Unloading a scene resets that tween and the flags, or trims the
 * queue. JSON without a "data" key is handled as match-making data, which fills the match player
 * list and the current room data.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;


/// <summary>
/// Tells what the tween in playingTweener shows: the system broadcast, played when the queue was
/// empty, or a dequeued player message.
/// </summary>
public enum LouderType
{
    system,
    normalPlayer,
}

public class NetLoudspeaker
{
    /// <summary>
    /// Pending messages in arrival order; index 0 plays next and is removed when it is taken.
    /// </summary>
    List<string> louderMsgs = new List<string>();  //喇叭信息队列
    /// <summary>
    /// Text chosen by ReFreshEnableLouder for the next ShowMsg call; an empty or null value means
    /// nothing is played.
    /// </summary>
    string strEnableLouder;
    public string sysLouder;  //系统广播文本

    // 全局最多缓存10条消息
    public int maxMsgsCount = 10;
    // 全局最多喇叭缓存20条记录
    public int maxRecordsCount = 20;

    /// <summary>
    /// Static, so the state is shared by every instance; null when nothing is playing or after a
    /// scene reset.
    /// </summary>
    public static Tweener playingTweener;//当前播放的喇叭Tween动画
    public static LouderType playingLouderType;

    public List<GameInfoInMatch> gameInfoInMatchList;
    public List<BountyInfoInMatch> bountyInfoInMatchList;

    /// <summary>
    /// Each instance hooks scene unloading so a tween started in one scene does not stay tracked in
    /// the next.
    /// </summary>
    public NetLoudspeaker()
    {
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded += resetPlayingTweenerOnSceneChanged;
    }

    /// <summary>
    /// Gets the scene that was just unloaded, not the one being entered. Leaving Login or Hall
    /// finishes the tween and reopens every ready flag; leaving any other scene only trims the
    /// pending queue to maxMsgsCount.
    /// </summary>
    void resetPlayingTweenerOnSceneChanged(UnityEngine.SceneManagement.Scene scene)
    {
        if(scene.name == "Login" || scene.name == "Hall")
        {
            if(playingTweener != null)
            {
                playingTweener.Complete();
                playingTweener = null;
            }
            // Without this reset, a flag left false by a tween that never completed would block
            // PlayLouder in the next scene.
            ResetReadyStatus();
        }
        else
        {
            CutMsgs();
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //喇叭动画播放就绪标记
    bool bEnLouderReady = true;
    /// <summary>
    /// Each flag is false while its notification spot is playing; PlayLouder sets the flag to false
    /// before it starts a tween.
    /// </summary>
    bool bFiLouderReady = true;
    bool bHallLouderReady = true;
    bool bRoomLouderReady = true;
    bool bGameLouderReady = true;
    public void ResetReadyStatus()
    {
        bEnLouderReady = true;
        bFiLouderReady = true;
        bHallLouderReady = true;
        bRoomLouderReady = true;
        bGameLouderReady = true;
    }
    /// <summary>
    /// The Encyclopedia and PK spots in Login share a gate: a false-to-true change replays only
    /// when both flags are true. For example, setting this to true while FiLouderReady is false
    /// stores it but plays nothing. Setting it to false, or to true when it is already true, only
    /// stores the value.
    /// </summary>
    public bool EnLouderReady
    {
        set
        {
            if (!bEnLouderReady && value == true)
            {
                bEnLouderReady = value;
                if (bEnLouderReady && bFiLouderReady)
                    PlayLouder();
            }
            else
            {
                bEnLouderReady = value;
            }
        }
        get
        {
            return bEnLouderReady;
        }
    }
    public bool FiLouderReady
    {
        set
        {
            if (!bFiLouderReady && value == true)
            {
                bFiLouderReady = value;
                if (bEnLouderReady && bFiLouderReady)
                    PlayLouder();
            }
            else
            {
                bFiLouderReady = value;
            }
        }
        get
        {
            return bFiLouderReady;
        }
    }
    /// <summary>
    /// Unlike the Login pair, a false-to-true change here calls PlayLouder right away, without
    /// checking any other flag; RoomLouderReady and GameLouderReady follow the same rule.
    /// </summary>
    public bool HallLouderReady
    {
        set
        {
            if (!bHallLouderReady && value == true)
            {
                bHallLouderReady = value;
                PlayLouder();
            }
            else
            {
                bHallLouderReady = value;
            }
        }
        get
        {
            return bHallLouderReady;
        }
    }
    public bool RoomLouderReady
    {
        set
        {
            if (!bRoomLouderReady && value == true)
            {
                bRoomLouderReady = value;
                PlayLouder();
            }
            else
            {
                bRoomLouderReady = value;
            }
        }
        get
        {
            return bRoomLouderReady;
        }
    }
    public bool GameLouderReady
    {
        set
        {
            if (!GameLouderReady && value == true)
            {
                bGameLouderReady = value;
                PlayLouder();
            }
            else
            {
                bGameLouderReady = value;
            }
        }
        get
        {
            return bGameLouderReady;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //喇叭消息处理
    public void RecvMessage(string message)
    {
        // Null or empty input is ignored before any JSON parsing.
        if (string.IsNullOrEmpty(message))
            return;

        JsonData jsData = JsonMapper.ToObject(message);

        // Messages without a "data" key are match-making notices, not loudspeaker text.
        if (!jsData.Keys.Contains("data"))
        {
            ParseMatchData(jsData);
            return;
        }

        JsonData msgJson = null;

        if(jsData["data"] != null)
        {
            // The "data" value is turned back into text and parsed a second time, so it can arrive
            // either as a nested object or as a JSON string.
            msgJson = JsonMapper.ToObject(jsData["data"].ToString());
        }
        else
        {
            return;
        }

        
        string sendName = (string)msgJson["nickname"];
        string sendMsg = (string)msgJson["msg"];

        // A missing or null "roominfo" is stored as an empty string, so roomInfoList stays one
        // entry per record.
        string sendRoomInfo = "";
        if(msgJson.Keys.Contains("roominfo") && msgJson["roominfo"]!=null)
        {
            sendRoomInfo = (string)msgJson["roominfo"];
        }

        // For example, nickname "A" and msg "hi" give "[A]hi", which is the form that is queued
        // and recorded.
        string msgInfo = string.Format("[{0}]{1}", sendName, sendMsg);
        
        // The chat dialog and the in-game display get every message, even in a game scene;
        // queuing, recording and playback below are skipped there.
        RefreshLoudspeakerInChatDlg(sendName, sendMsg);

        CommonFunc.ShowLoudspeakerInGame(msgInfo, sendRoomInfo);

        if(CommonFunc.IsInGameScene())
            return;

        //以下仅处理在网页大厅的喇叭
        louderRecords.Add(msgInfo);
        // The record, queue and room info are added together; CutRecords depends on louderRecords
        // and roomInfoList staying the same length.
        louderMsgs.Add(msgInfo);
        roomInfoList.Add(sendRoomInfo);

        string curSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // Only an open NotificationDlg is refreshed; Login looks under the popup root, and Hall
        // uses an absolute path under the Canvas.
        switch (curSceneName)
        {
            case "Login":
                {//刷新喇叭记录
                    Transform dlgTransform = UIRootManager.Instance.transPopWindow.Find("NotificationDlg");
                    if (dlgTransform)
                        dlgTransform.GetComponent<NotificationDlg>().RefreshLoudspeaker();
                }
                break;
            case "Hall":
                {
                    GameObject dlgTransform = GameObject.Find("/Canvas/NotificationDlg");
                    if (dlgTransform)
                        dlgTransform.GetComponent<NotificationDlg>().RefreshLoudspeaker();
                }
                break;
        }

        // From here on, only a tween that is still running is changed.
        if (playingTweener == null || playingTweener.IsPlaying() == false)
            return;

        // A player message already on screen runs at double speed so the queue drains faster; a
        // system broadcast is finished at once so the new player message can take its place.
        if(playingLouderType == LouderType.normalPlayer)
            playingTweener.timeScale = 2;
        else
        {
            playingTweener.Complete();
            playingTweener = null;
        }
    }



    //////////////////////////////////////////////////////////////////////////
    //记录
    public List<string> louderRecords = new List<string>();
    //房间信息
    public List<string> roomInfoList = new List<string>();

    //播放喇叭
    public void PlayLouder()
    {
        // Picks the first active notification spot in the current scene, takes the next text,
        // closes that spot's ready flag and starts its tween. Scenes other than Login and Hall
        // play nothing.
        string curSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        switch (curSceneName)
        {
            case "Login":
            {
                Transform transform = UIRootManager.Instance.transMainPanel.Find("UpPanel");

                // The search includes inactive children, so the component is found even when
                // hidden; activeInHierarchy then decides whether this spot is used. The break
                // leaves the switch, so PK is only tried when Encyclopedia is not active.
                Transform transEncyclopedia = transform.Find("Encyclopedia").GetComponentInChildren<NotificationAnimation>(true).transform;
                if (transEncyclopedia.gameObject.activeInHierarchy)
                {
                    NotificationAnimation na1 = transEncyclopedia.GetComponent<NotificationAnimation>();
                    playingLouderType = ReFreshEnableLouder();
                    if (!string.IsNullOrEmpty(strEnableLouder))  // 如果没有系统信息，则不显示
                    {
                        // The flag is cleared only when a tween actually starts; with empty text
                        // it stays as it was.
                        EnLouderReady = false;
                        // The count is read after ReFreshEnableLouder has dequeued, so it is 1
                        // when no other message is waiting and 2 when more are queued.
                        playingTweener = na1.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);  // 播放一条以后不循环
                    }
                    break;
                }
                
                Transform transPK = transform.Find("PK").GetComponentInChildren<NotificationAnimation>(true).transform;
                if (transPK.gameObject.activeInHierarchy)
                {
                    NotificationAnimation na1 = transPK.GetComponent<NotificationAnimation>();
                    playingLouderType = ReFreshEnableLouder();
                    if (!string.IsNullOrEmpty(strEnableLouder))  // 如果没有系统信息，则不显示
                    {
                        FiLouderReady = false;
                        playingTweener = na1.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);  // 播放一条以后不循环
                    }
                    break;
                }
            }
            break;
            case "Hall":
                {
                    Transform canvasTransform = GameObject.Find("Canvas").transform;

                    // The Hall top bar is tried first; the Room bar is used only when the Hall one
                    // is inactive.
                    Transform notificationTransform = canvasTransform.Find("Hall/Top/ImageBG/ImageTrump/NotificationHall");

                    if (notificationTransform.gameObject.activeInHierarchy)
                    {
                        playingLouderType = ReFreshEnableLouder();
                        if (!string.IsNullOrEmpty(strEnableLouder))
                        {
                            HallLouderReady = false;
                            playingTweener = notificationTransform.GetComponent<NotificationAnimation>().ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);
                        }
                    }
                    else
                    {
                        notificationTransform = canvasTransform.Find("Room/ImageTop/ImageTrump/NotificationRoom");
                        if (notificationTransform.gameObject.activeInHierarchy)
                        {
                            playingLouderType = ReFreshEnableLouder();
                            if (!string.IsNullOrEmpty(strEnableLouder))
                            {
                                RoomLouderReady = false;
                                playingTweener = notificationTransform.GetComponent<NotificationAnimation>().ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Dequeues the oldest player message into strEnableLouder, or copies sysLouder when the queue
    /// is empty, and returns which kind was chosen. Because it dequeues, calling it without playing
    /// the result drops that message.
    /// </summary>
    LouderType ReFreshEnableLouder()
    {
        // 队列为空则使用系统广播
        if (louderMsgs.Count == 0)
        {
            strEnableLouder = sysLouder;
            return LouderType.system;
        }

        strEnableLouder = louderMsgs[0];
        louderMsgs.RemoveAt(0);
        return LouderType.normalPlayer;
    }

    /// <summary>
    /// Dequeues the oldest message, or returns an empty string when the queue is empty, without
    /// touching strEnableLouder or the playback type.
    /// </summary>
    string GetNextMsgInGameScene()
    {
        if (louderMsgs.Count <= 0)
            return string.Empty;

        string str = louderMsgs[0];
        louderMsgs.RemoveAt(0);
        return str;
    }

    //清理
    internal void CutMsgs()
    {
        // Drops the oldest entries from the front. For example, with 14 queued and the limit at
        // 10, it removes 4 starting at index 0.
        if (louderMsgs.Count > maxMsgsCount)
            louderMsgs.RemoveRange(0, louderMsgs.Count - maxMsgsCount);
    }

    /// <summary>
    /// Trims the record history and the parallel room-info list by the same range, keeping the
    /// entry at index 0. For example, with 23 records and the limit at 20, it removes the entries
    /// at indices 1 to 3 from both lists.
    /// </summary>
    internal void CutRecords()
    {
        if (louderRecords.Count > maxRecordsCount)
        {
            int removeNum = louderRecords.Count - maxRecordsCount;
            louderRecords.RemoveRange(1, removeNum);
            roomInfoList.RemoveRange(1, removeNum);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    void RefreshLoudspeakerInChatDlg(string strName, string strMsg)
    {
        // Messages whose sender name is "系统" are not added to the chat loudspeaker list.
        if (strName == "系统")
            return;

        var tem = new ChatItemData();
        tem.bPlayed = false;
        tem.userName = strName;
        tem.content = strMsg;
        NetManager.Instance().userData.loudspeakerItemDataList.Add(tem);
        // Keeps at most 20 items in the shared list by dropping the oldest.
        if (NetManager.Instance().userData.loudspeakerItemDataList.Count > 20)
            NetManager.Instance().userData.loudspeakerItemDataList.RemoveAt(0);

        // The list is always updated, but an open chat dialog only gets the item if it is active.
        GameObject dlg = GameObject.Find(CommonFunc.GetChatFullPathInScene());
        if (dlg != null && dlg.activeSelf)
            dlg.GetComponent<ChatDlg>().AddNewLoudspeakerItem(tem);
    }
    #region 一起游戏的消息处理
    public List<PlayerDataInMatch> playersInMatchList;
    /// <summary>
    /// Does nothing without a "code" field. Code 2 is ignored; codes 3, 4 and 5 report that the
    /// match timed out or failed; any other code is taken as a successful match.
    /// </summary>
    void ParseMatchData(LitJson.JsonData jsonData)
    {
        if (!jsonData.Keys.Contains("code"))
            return;

        int compareIndex = (int)jsonData["code"];
        switch (compareIndex)
        {
            case 2:
                break;
            case 3:
                CommonFunc.ShowMessage("匹配超时");
                break;
            // Code 4 cancels the match only if the Match dialog exists, and the message is shown
            // only in that case.
            case 4:
                {
                    GameObject dlg = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
                    if (dlg != null)
                    {
                        CommonFunc.ShowMessage("您未就绪，匹配失败");
                        dlg.GetComponent<MatchGameDlg>().CancelMatch();
                    }
                }
                break;
            // Code 5 leaves the room even when the Match dialog is missing; only the restart of
            // matching depends on the dialog.
            case 5:
                NetManager.Instance().RequestLeaveRoom();
                {
                    GameObject dlg = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
                    if (dlg != null)
                    {
                        CommonFunc.ShowMessage("有人未就绪，重新开始匹配");
                        dlg.GetComponent<MatchGameDlg>().ShowMatching();
                    }
                }
                break;
            // Leaves the current room, rebuilds the player list from "players", overwrites the
            // current room data and opens the matched dialog with the countdown.
            default:
                NetManager.Instance().RequestLeaveRoom();

                // The list is reused and cleared rather than replaced, so any reference held
                // elsewhere sees the new players.
                if (playersInMatchList == null)
                    playersInMatchList = new List<PlayerDataInMatch>();
                else
                    playersInMatchList.Clear();

                LitJson.JsonData playerJson = jsonData["players"];
                for (int i = 0; i < playerJson.Count; i++)
                {
                    LitJson.JsonData temp = playerJson[i];
                    PlayerDataInMatch temPlayer = new PlayerDataInMatch();
                    temPlayer.userId = (int)temp["userId"];
                    temPlayer.gameId = (int)temp["gameId"];
                    temPlayer.standings = (int)temp["standings"];
                    temPlayer.startMatchTime = (long)temp["startMatchTime"];
                    temPlayer.iconurl = (string)temp["iconurl"];
                    temPlayer.rivalLevel = (int)temp["rivalLevel"];
                    temPlayer.gameBountyLevel = (int)temp["gameBountyLevel"];
                    // LitJson stores a number as Int or Long depending on its size, so both are
                    // read; any other JSON type leaves endMatchTime at its default.
                    if (temp["endMatchTime"].GetJsonType() == JsonType.Long)
                        temPlayer.endMatchTime = (long)temp["endMatchTime"];
                    else if (temp["endMatchTime"].GetJsonType() == JsonType.Int)
                        temPlayer.endMatchTime = (int)temp["endMatchTime"];
                    temPlayer.robot = (bool)temp["robot"];
                    playersInMatchList.Add(temPlayer);
                }

                LitJson.JsonData infoJson = jsonData["roomInfo"];
                ParseRoomInfo(infoJson);

                //倒计时
                int countDown = (int)jsonData["countDown"];
                GameObject canvasObj = GameObject.Find("/Canvas");
                if (canvasObj != null)
                {
                    Transform transMsg = canvasObj.transform.Find("UIRoot/ReUseUI/Match");
                    if (transMsg != null)
                        transMsg.GetComponent<MatchGameDlg>().ShowMatched(countDown);
                }
                break;
        }
    }

    /// <summary>
    /// Writes straight into the shared current RoomData object; every field except password and
    /// bountyid must be present, since the others are read with no key check.
    /// </summary>
    void ParseRoomInfo(LitJson.JsonData jsData)
    {
        RoomData tempRoom = NetManager.Instance().userData.curRoomData;
        tempRoom.gameid = (int)jsData["gameid"];
        tempRoom.roomid = (int)jsData["roomid"];
        tempRoom.title = jsData["title"].ToString();
        tempRoom.nowNum = (int)jsData["nownum"];
        tempRoom.maxNum = (int)jsData["maxnum"];
        tempRoom.timeOut = (int)jsData["timeout"];
        tempRoom.gameMode = (int)jsData["gamemode"];
        tempRoom.teamMode = (int)jsData["teammode"];
        tempRoom.status = (int)jsData["status"];
        tempRoom.chatid = jsData["chatid"].ToString();
        tempRoom.host = jsData["host"].ToString();
        tempRoom.port = (int)jsData["port"];
        tempRoom.domain = jsData["domain"].ToString();
        tempRoom.nickName = jsData["nickname"].ToString();
        tempRoom.chatService = jsData["chatservice"].ToString();
        if (jsData.Keys.Contains("password") && jsData["password"] != null)
            tempRoom.password = jsData["password"].ToString();


        // A missing or null bountyid is stored as -1, so a room without a bounty can be told
        // apart.
        if (jsData.Keys.Contains("bountyid") && jsData["bountyid"] != null)
            tempRoom.bountyID = (int)jsData["bountyid"];
        else
            tempRoom.bountyID = -1;
    }

    /// <summary>
    /// Clears and refills the game list from "gameInfoWithUnlocks" and the bounty list from
    /// "bountyInfo", reusing the existing list objects.
    /// </summary>
    public void ParseGameAndBounty(LitJson.JsonData jsonData)
    {
        if (gameInfoInMatchList == null)
            gameInfoInMatchList = new List<GameInfoInMatch>();
        else
            gameInfoInMatchList.Clear();
        if (bountyInfoInMatchList == null)
            bountyInfoInMatchList = new List<BountyInfoInMatch>();
        else
            bountyInfoInMatchList.Clear();
        LitJson.JsonData gameJson = jsonData["gameInfoWithUnlocks"];
        for (int i = 0; i < gameJson.Count; i++)
        {
            LitJson.JsonData temp = gameJson[i];
            GameInfoInMatch gameInfo = new GameInfoInMatch();
            gameInfo.goldprice = (int)temp["goldprice"];
            gameInfo.stoneprice = (int)temp["stoneprice"];
            gameInfo.gameid = (int)temp["id"];
            gameInfo.iconurl = (string)temp["iconurl"];
            gameInfo.unlock = (bool)temp["unlock"];
            gameInfo.sourceversion = (int)temp["sourceversion"];
            gameInfoInMatchList.Add(gameInfo);
        }
        LitJson.JsonData bountyJson = jsonData["bountyInfo"];
        for (int i = 0; i < bountyJson.Count; i++)
        {
            LitJson.JsonData temp = bountyJson[i];
            BountyInfoInMatch bountyInfo = new BountyInfoInMatch();
            bountyInfo.level = (int)temp["level"];
            bountyInfo.maxreward = (int)temp["maxreward"];
            bountyInfo.unlock = (bool)temp["unlock"];
            bountyInfoInMatchList.Add(bountyInfo);
        }
    }
    #endregion
}
