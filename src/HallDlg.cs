/*
 * Drives the game hall screen: it pages the room list from the server into a looping scroll view,
 * loads the current game's rule link, and routes button clicks to create, join, quick-join or AI
 * rooms and to other canvas panels. Start reads one-shot flags on NetManager to pick a single
 * entry action: resume play, jump into a room, open records, quick join or re-enter the current
 * room. Room paging keeps page and canBeLoadMore between SendFreshRoomList, which sends the
 * request, and RefreshRooms, which advances the page and refills the list. Much of the state lives
 * in NetManager's userData, which other screens share.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
[RequireComponent(typeof(LoopScrollRect))]
public class HallDlg : MonoBehaviour
{
    /// <summary>
    /// Next 1-based page of the room list to request. It is reset to 1 on enable and on pull-down
    /// refresh, and RefreshRooms advances it from the number of rooms already held.
    /// </summary>
    int page;
    /// <summary>
    /// RefreshRooms clears this once the server reports fewer pages than the one requested. While
    /// it is false, SendFreshRoomList only shows a message unless it is called with isClear.
    /// </summary>
    bool canBeLoadMore;
    /// <summary>
    /// Room picked in the list before the password prompt; OnClick_EnterPwdRoom looks it up and
    /// joins with it.
    /// </summary>
    public int clickedRoomID;

    /// <summary>
    /// Rooms per page; RefreshRooms divides the held room count by this to get the next page.
    /// </summary>
    const int size = 18;

    /// <summary>
    /// Rule page link for the current game, read from the cached list or filled in by
    /// GetBoardGameInnerRequestSuccess. OnClick_Rule refuses to open while it is empty.
    /// </summary>
    string ruleUrl;

    [SerializeField]
    GameObject ruleIntroducePrefab;

    [SerializeField]
    GameObject scrollView;

    [SerializeField]
    GameObject confirmPrefab;

	public float lastClickTime;

    List<string> gameModeNameList;
    List<int> gameModeList;

    /// <summary>
    /// Last recommendation reply passed to ShowGameOverConfirmDlgForReGameService, kept public for
    /// other code to read.
    /// </summary>
    public JsonData regameServiceData;

    void OnEnable()
    {
        // Each time the hall is shown, paging starts over, so an earlier end-of-list state does
        // not block a refresh.
        page = 1;
        canBeLoadMore = true;

        if(NetManager.Instance().userData.competitionMode)
        {
            // Invoke calls by method name after 0.25 seconds, so renaming
            // RefreshCompetitionRoomList or RefreshRoomList breaks this without a compile error.
            // Both targets check activeSelf because the hall may be hidden again within the delay.
            Invoke("RefreshCompetitionRoomList", 0.25f);
        }
        else
        {
            Invoke("RefreshRoomList", 0.25f);
        }

        // The loudspeaker plays only once both the hall and room loudspeaker data are ready.
        if (NetManager.Instance().netLoudspeaker.HallLouderReady && NetManager.Instance().netLoudspeaker.RoomLouderReady) {
            NetManager.Instance ().netLoudspeaker.PlayLouder ();
        }
    }

    void Start()
    {
        Canvas.ForceUpdateCanvases();

        // Received-message state and the suspended-user check are reset each time the hall starts.
        NetManager.Instance().netRecvMsg.ResetAllRecv();
        WebSendMessage.Instance().StopCheckUserSuspended();
        GuideCache guideCache = GuideCache.Instance();
        // A guide cache at page 5 carries a game to recommend. Once the server returns that game's
        // source version, the selected game switches to it, its asset bundle is downloaded under
        // the lower-case GameType name, and the recommendation dialog is shown.
        if (guideCache != null && guideCache.GetComponent<GuideCache>().page == 5)
        {
            WebSendMessage.Instance().SendGetGameSourceVersion(guideCache.gameid, gameVersion =>
            {
                NetManager.Instance().userData.gameid = guideCache.gameid;
                AssetBundleLoader.Instance().DownloadAssetBundle(((GameType)guideCache.gameid).ToString().ToLower(), gameVersion);
                ShowGameOverConfirmDlgForReGameService(guideCache.recommendGameData);
            });
        }
        // The guide cache is destroyed whenever it is present, whether or not it was at page 5, so
        // its data is used only on this start.
        if (guideCache != null) Destroy(guideCache.gameObject);

        RefreshGameName();
        RefreshRightSide();
        // Fetches the rule link only when it is not cached yet.
        SendGetBoardGameInnerRequest(NetManager.Instance().userData.gameid);

        // Game config is requested only when no tips are cached for the current game id.
        UpdateGameConfig();

        if (NetManager.Instance().userData.competitionMode)
        {
            /*
             * 比赛模式加入房间的变量置为false，让房间适配比赛模式
             */
            NetManager.Instance().joinRoomMode = false;
            //重置回调方法，使其为加载比赛房间列表的方法
            DragScrollView scrollView_drag = scrollView.GetComponent<DragScrollView>();
            // Clearing the callbacks first stops the competition refresh from being added
            // alongside listeners already on the drag component. Both drag directions then reload
            // the competition list.
            scrollView_drag.ResetCallback();
            scrollView_drag._dragUpEndCallback.AddListener(RefreshCompetitionRoomList);
            scrollView_drag._dragDownEndCallback.AddListener(RefreshCompetitionRoomList);
        }

        // Only the first matching case runs. The jump, record and join flags are cleared before
        // acting so a later Start does not repeat the action; bIsPlaying is left as is.
        if (NetManager.Instance().userData.bIsPlaying)
        {
            OnClick_Quick();
        }
        else if (NetManager.Instance().jumpMode)
        {
            NetManager.Instance().jumpMode = false;
            RequestEnterRoomByJump();
        }
        else if (NetManager.Instance().enterRecordMode)
        {
            NetManager.Instance().enterRecordMode = false;
            ShowRecordDlg();
        }
        else if (NetManager.Instance().joinRoomMode)
        {
            NetManager.Instance().joinRoomMode = false;
            OnClick_Quick();
        }
        else if (NetManager.Instance().userData.curRoomData.roomid > 0)
        {
            // A room id above zero means the user is still in a room. Offline members are cleared,
            // the room panel is shown and refreshed, and the re-game service is requested.
            NetManager.Instance().userData.ClearOffLineRoomMember();
            EnterRoom();
            GameObject.Find("Canvas/Room").GetComponent<RoomDlg>().RefreshRoom();
            WebSendMessage.Instance().SendReGameService();
        }
    }

    void UpdateGameConfig()
    {
        if (NetManager.Instance().userData.GetGameTipsByGameID(NetManager.Instance().userData.gameid) == null)
        {
            WebSendMessage.Instance().SendGetGameConfigService();
        }
    }

    void SendGetBoardGameInnerRequest(int gameid)
    {
        // The id indexes gameRuleUrlList at gameid - 1, so ids outside 1 to 26, or beyond the list
        // length, return without a request. For example, gameid 3 reads index 2.
        if (gameid <= 0 || gameid >= 27 || gameid > NetManager.Instance().userData.gameRuleUrlList.Count)
        {
            return;
        }

        // This local shadows the field. The field is set here only when the cached link is
        // non-empty; otherwise the request's success handler fills it in.
        string ruleUrl = NetManager.Instance().userData.gameRuleUrlList[gameid - 1];

        if (string.IsNullOrEmpty(ruleUrl))
        {
            WWWForm form = new WWWForm();
            form.AddField("version", Application.version);
            form.AddField("boardGameId", gameid);
            // The request runs as a coroutine on this component, so Unity stops it if the hall
            // object is deactivated or destroyed first.
            StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "encyclopaedia/GetBoardGameInner"));
        }
        else
        {
            this.ruleUrl = ruleUrl;
        }
    }

    public void GetBoardGameInnerRequestSuccess(JsonData data)
    {
        // Takes data.data.gameRuleUrl from the reply and caches it at index gameid - 1 of the
        // shared list, so later starts of the hall skip the request for this game.
        ruleUrl = (string)data["data"]["gameRuleUrl"];

        int curGameID = NetManager.Instance().userData.gameid;
        NetManager.Instance().userData.gameRuleUrlList[curGameID - 1] = ruleUrl;
    }

    void RefreshCompetitionRoomList()
    {
        if (gameObject.activeSelf)
        {
            // The competition list is always requested with the same argument, independent of page
            // and canBeLoadMore.
            WebSendMessage.Instance().SendGetRaceRoomListService(0);
        }
    }

    void RefreshRoomList()
    {
        if (gameObject.activeSelf)
        {
            // Passes isClear so paging restarts at page 1.
            SendFreshRoomList(true);
        }
    }

    public void SendFreshRoomList(bool isClear)
    {
        // Pull-down refresh (isClear true) restarts from page 1. Pull-up (false) asks for the page
        // that RefreshRooms left in page, or shows a no-more-rooms message once canBeLoadMore is
        // false.
        if (isClear)
        {
            page = 1;  //从1重新开始下拉刷新
            canBeLoadMore = true;
        }

        if (canBeLoadMore)
        {
            RefreshRoomRequest();
        }
        else
        {
            CommonFunc.ShowMessage("没有更多房间了", 0, null);
        }
    }

    public void RefreshRoomRequest()
    {
        WebSendMessage.Instance().SendGetRoomListService(page);
    }

    public void OnClick_Rule()
    {
        AudioManager.Instance().PlayBtnClick();
        // Without a link, a message is shown and nothing opens.
        if (string.IsNullOrEmpty(ruleUrl))
        {
            CommonFunc.ShowMessage("未获取到链接，请退出重试", 0, null);
            return;
        }

        Transform tfCanvas = GameObject.Find("Canvas").transform;

        //先关闭游戏玩法页面，防止通知回复时不是通知页面
        Transform tf = tfCanvas.Find("RuleIntroduce");

        if(tf != null)
        {
            // DestroyImmediate removes the old page at once. A deferred Destroy would leave it
            // under Canvas until the end of the frame, beside the new object of the same name.
            DestroyImmediate(tf.gameObject);
        }               

        GameObject go = GameObject.Instantiate(ruleIntroducePrefab) as GameObject;
        go.name = "RuleIntroduce";
        // The web view gets the link and this hall's transform, and then the hall hides itself.
        go.GetComponent<WebViewDlg_New>().Url = ruleUrl;
        go.GetComponent<WebViewDlg_New>().transCall = this.transform;
        go.transform.SetParent(tfCanvas, false);

        gameObject.SetActive(false);
    }

    public void OnClick_Share()
    {
        AudioManager.Instance().PlayBtnClick();

        // Shares an invite through the GlobalListener object, which must exist in the scene for
        // Find to succeed.
        GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_Invite(false);
    }

    public void OnClick_Competition()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform tfCanvas = GameObject.Find("Canvas").transform;

        // Hides the bottom bar and the hall before showing the Competition panel;
        // OnClick_ReturnNews reuses this in competition mode.
        tfCanvas.Find("HallBottom").gameObject.SetActive(false);

        transform.gameObject.SetActive(false);

        tfCanvas.Find("Competition").gameObject.SetActive(true);
    }

    public void OnClick_CreatRoom()
    {
        AudioManager.Instance().PlayBtnClick();

        GameObject go = GameObject.Find("Canvas").transform.Find("CreateRoom").gameObject;

        go.SetActive(true);
    }

    public void OnClick_AIGame()
    {
        AudioManager.Instance().PlayBtnClick();

        GameType curGameId = (GameType)Enum.ToObject(typeof(GameType), NetManager.Instance().userData.gameid);
        // There are three kinds of start. Local single-player games set their static mode and
        // player count, name the target scene and load the Switch scene. Other games ask the
        // server for a robot room through SendCreateRoomService. The grouped cases above Gomoku,
        // ids with no case, and undefined values all do nothing.
        switch (curGameId)
        {
            case GameType.Carcassonne:
                InitCarcassonneAIGame();
                break;
            case GameType.Stones:
                InitStonesAIGame();
                break;
            case GameType.Bricks:
                InitBricksAIGame();
                break;
            case GameType.CatanIsland:
                CatanIsland.GameSettingControl.Instance().mode = GameMode.Single;
                CatanIsland.GameSettingControl.Instance().playerNum = 3;
                SwitchScene.nextSceneName = GameType.CatanIsland.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.BearsPark:
                BearsPark_GameSettingControl.Instance().mode = GameMode.Single;
                BearsPark_GameSettingControl.Instance().playerNum = 2;
                SwitchScene.nextSceneName = GameType.BearsPark.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.MrJack:
                RequestMrJackAIGame();
                break;
            case GameType.Duel:
                RequestDuelAIGame();
                break;
            case GameType.Santorini:
                RequestSantoriniAIGame();
                break;
            case GameType.Dominion:
                RequestDominionAIGame();
                break;
            case GameType.LoveLetter:
                RequestLoveLetterAIGame();
                break;
            case GameType.Citadels:
                Cita_Game.runMode = RunMode.Single;
                SwitchScene.nextSceneName = GameType.Citadels.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.Uno:
                Uno_GameController.runMode = RunMode.Single;
                SwitchScene.nextSceneName = GameType.Uno.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.Manila:
            case GameType.Paotuan:
            case GameType.Art:
			case GameType.Avalon:
			case GameType.MillionsOfDollars:
			//在线版本不实现，单机版本实现
   			case GameType.Saboteur:
                break;
				case GameType.Gomoku:
                RequestGomokuAIGame();
                break;
            case GameType.Stockpile:
                AlvaraBaseGameControl.mode = RunMode.Single;
                AlvaraBaseGameControl.playerNum = 3;
                SwitchScene.nextSceneName = GameType.Stockpile.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.Gizmos:
                AlvaraBaseGameControl.mode = RunMode.Single;
                AlvaraBaseGameControl.playerNum = 2;
                SwitchScene.nextSceneName = GameType.Gizmos.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.SpiceRoad:
                RequestSpiceAIGame();
                break;
            case GameType.Wonder:
                RequestWonderAIGame();
                break;
            case GameType.GoGame:
                RequestGoAIGame();
                break;
            case GameType.CChess:
                RequestCChessAIGame();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unlike the other single-player starts, this sets no mode directly. The single-player mode is
    /// set by CarcassonneBeforeLoad, which is registered here on SwitchScene.
    /// </summary>
    public static void InitCarcassonneAIGame()
    {
        SwitchScene.nextSceneName = GameType.Carcassonne.ToString();
        SwitchScene.beforeLoadAction = CarcassonneBeforeLoad;
        SwitchScene.completeAction = CarcassonneLoadComplete;
        SceneManager.LoadScene("Switch");
    }

    public static void InitStonesAIGame()
    {
        // Stones plays single-player with the rule set stored as player2Mode.
        Stones.GameRuleSetting.instance().mode = GameMode.Single;
        Stones.GameRuleSetting.instance().gameRule = Stones.DataResources.instance().player2Mode;
        SwitchScene.nextSceneName = GameType.Stones.ToString();
        SceneManager.LoadScene("Switch");
    }

    public static void InitBricksAIGame()
    {
        Bricks.GameSettingControl.Instance().mode = GameMode.Single;
        Bricks.GameSettingControl.Instance().playerNum = 2;
        SwitchScene.nextSceneName = GameType.Bricks.ToString();
        SceneManager.LoadScene("Switch");
    }

    static void CarcassonneBeforeLoad()
    {
        CCS_Data.runMode = RunMode.Single;
        CCS_Data.Instance().netControllClickable = true;
    }

    static void CarcassonneLoadComplete()
    {
        NetRecvMsgCarcassonne msgCarcassonne = null;
        // The game handler is started only when the current received-message handler is the
        // Carcassonne one; otherwise nothing happens.
        if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
        {
            msgCarcassonne = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
        }
        if (msgCarcassonne != null)
        {
            msgCarcassonne.RootGameStart();
        }
    }

    void StonesBeforeLoad()
    {
        Stones.GameRuleSetting.instance().mode = GameMode.Single;
        Stones.GameRuleSetting.instance().gameRule = Stones.DataResources.instance().player2Mode;
    }

    void RequestMrJackAIGame()
    {
        // Every robot-room request passes the same arguments except the last one, which is 0 here,
        // 90 in RequestDominionAIGame and 45 in the others.
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 0);
    }

    void RequestDuelAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45);
    }

    void RequestDominionAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 90);
    }

    void RequestLoveLetterAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45);
    }

    void RequestSantoriniAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45);
    }

    void RequestSpiceAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45);
    }

    void RequestWonderAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45);
    }

    void RequestGoAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45);
    }

    void RequestCChessAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45);
    }


    void RequestGomokuAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45);
    }

    public void OnClick_Quick()
    {
        AudioManager.Instance().PlayBtnClick();

        // Quick join leaves the choice of room to the server. Start also uses it to resume a game
        // in progress or to honour joinRoomMode.
        WebSendMessage.Instance().SendFastJoinRoomService();
    }

    public void SendCanJoinService(int roomid, string pwd)
    {
        // Only sends the request. The password check happens before this in OnClick_EnterPwdRoom,
        // and RequestEnterRoomByJump passes the stored room password.
        WebSendMessage.Instance().SendJoinRoomService(roomid, pwd);
    }

    public void OnClick_CloseAskInputPwd()
    {
        transform.Find("AskInputPwd").gameObject.SetActive(false);
    }

    public void OnClick_EnterPwdRoom()
    {
        OnClick_CloseAskInputPwd();

        // The typed password is read from the input's Text child after the prompt has already been
        // hidden.
        string pwd = transform.Find("AskInputPwd/ImageBG/InputField/Text").GetComponent<Text>().text;

        // 加入已经销毁的房间需给出提示
        RoomItemData itemData = NetManager.Instance().userData.GetRoomItemDataByID(clickedRoomID);
        // The room is looked up in the cached room list, so a room missing from that list is
        // treated as destroyed.
        if (itemData == null)
        {
            CommonFunc.ShowMessage("此房间已销毁，无法加入", 0, null);
            return;
        }
        // The password is compared locally with the cached value, and only a match sends the join
        // request.
        if (itemData.password == pwd)
        {
            SendCanJoinService(clickedRoomID, pwd);
        }
        else
        {
            CommonFunc.ShowMessage("密码错误", 0, null);
        }
    }

    public void OnClick_ConfirmReturnGame()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject.Find("Canvas/Hall/AskReturnGame").SetActive(false);
    }

    public void OnClick_CancelReturnGame()
    {
        AudioManager.Instance().PlayBtnClick();

        GameObject.Find("Canvas/Hall/AskReturnGame").SetActive(false);
    }

    public void OnClick_ReturnNews()
    {
		// The room is left first in both modes. Competition mode then resets its data and opens
		// the Competition panel; otherwise the Login scene loads.
		NetManager.Instance ().RequestLeaveRoom ();

        if (NetManager.Instance().userData.competitionMode)
        {
            NetManager.Instance().userData.ResetCompetitionData();
            OnClick_Competition();
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }

    public void OnClick_ImageTrump()
    {
		Transform t_tf = GameObject.Find("Canvas").transform.Find("NotificationDlg");
		t_tf.gameObject.SetActive(true);
    }

    /// <summary>
    /// Swaps the hall for the Room panel and refreshes it from curRoomData, whose title becomes the
    /// room title.
    /// </summary>
    public void EnterRoom()
    {
        Transform tfCanvas = GameObject.Find("Canvas").transform;
        tfCanvas.Find("HallBottom").gameObject.SetActive(false);
        transform.gameObject.SetActive(false);
        Transform roomTf = tfCanvas.Find("Room");
        roomTf.gameObject.SetActive(true);
        roomTf.GetComponent<RoomDlg>().RefreshRoom();
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        roomTf.GetComponent<RoomDlg>().RefreshRoomTitle(roomData.title);
    }

    public bool IsOnlineAIGame()
    {
        // Each game keeps its run mode in its own static or singleton state, so each case checks a
        // different flag. Games without a case count as not AI.
        bool isAIGame = false;
        int curGameID = NetManager.Instance().userData.gameid;
        switch ((GameType)curGameID)
        {
            case GameType.MrJack:
                if (MrJack_GameDefaultManager.Instance.isRobotRoom)
                    isAIGame = true;
                break;
            case GameType.Duel:
                if (Duel_Game.runMode == RunMode.AI)
                    isAIGame = true;
                break;
            case GameType.Dominion:
                if (Dominion_Data.runMode == Dominion_RunMode.AI)
                    isAIGame = true;
                break;
            case GameType.LoveLetter:
                if (LLData.runMode == LLRunMode.AI)
                    isAIGame = true;
                break;
            case GameType.Santorini:
                if (Santorini.GameSettingControl.Instance().mode == GameMode.AI)
                    isAIGame = true;
                break;
            case GameType.Citadels:
                if (Cita_Game.runMode == RunMode.AI)
                    isAIGame = true;
                break;
			case GameType.SpiceRoad:
				if (Spice_Game.runMode == RunMode.AI)
				{
					isAIGame = true;
				}
            	break;
			default:
                break;
        }
        return isAIGame;
    }

    public bool PrepareOnlineAIGameData()
    {
        // For an online AI room, the ready message is sent for the current room right away and
        // true is returned; otherwise nothing is sent.
        if (IsOnlineAIGame())
        {
            WebSendMessage.Instance().SendReadyService(NetManager.Instance().userData.curRoomData.roomid);
            return true;
        }
        return false;
    }

    public void RefreshRooms(int totalPage)
    {
        List<RoomItemData> roomDataList = NetManager.Instance().userData.roomItemDataList;

        // A reply for page 1 turns loading more back on.
        if (page == 1)
        {
            canBeLoadMore = true;
        }

        // If the server's total is below the requested page, loading stops and the list is not
        // refilled. For example, asking for page 3 when totalPage is 2 stops here.
        if (totalPage < page)
        {
            canBeLoadMore = false;
            return;
        }

        if (roomDataList.Count >= 0)
        {
            // The next page comes from how many rooms are held. 36 rooms give 36 / 18 + 1 = 3, and
            // 40 rooms also give 3 by integer division, so a partly filled page is requested
            // again.
            page = roomDataList.Count / size + 1;
        }
        else
        {
            page = 1;
        }

        InitGameMode();
        // The looping view's item count is set to the whole held list before the refill.
        scrollView.GetComponent<LoopVerticalScrollRect>().totalCount = roomDataList.Count;
        scrollView.GetComponent<SG.InitOnStart>().Refill();
    }

    void InitGameMode()
    {
        // The mode lists are built once and reused for the life of this component.
        if (null != gameModeNameList && null != gameModeList)
        {
            return;
        }

        int minPlayerNum = 0;
        int[] playerNum = new int[2];
        int[] gameMode = new int[3];

        gameModeNameList = new List<string>();
        gameModeList = new List<int>();
        // SetCreateRoomInfo fills the two lists by ref. The player-count and mode arrays are
        // scratch values that are dropped after the call.
        CommonFunc.SetCreateRoomInfo(ref minPlayerNum, ref playerNum, ref gameMode, ref gameModeList, ref gameModeNameList);
    }

    public string GetGameModeName(int gameMode)
    {
        // Returns an empty string when the lists are missing, when they differ in length, or when
        // they hold no such mode.
        if (null == gameModeNameList || null == gameModeList)
        {
            return "";
        }

        if (gameModeList.Count != gameModeNameList.Count)
        {
            return "";
        }

        // The two lists are parallel, so the name at the index where gameMode is found is
        // returned. Modes [a, b] with names [x, y] give y for b.
        for (int i = 0; i < gameModeList.Count; i++)
        {
            if (gameModeList[i] == gameMode)
            {
                return gameModeNameList[i];
            }
        }

        return "";
    }

    void RefreshGameName()
    {
        // The title sprite is set only when the GameTitleCache object exists at the canvas root.
        GameObject obj = GameObject.Find("/Canvas/GameTitleCache");
        if (obj != null)
        {
            Sprite sprite = obj.GetComponent<GameTitleCache>().GetGameTitle(NetManager.Instance().userData.gameid);
            transform.Find("Top/ImageBG/ImageTitle").GetComponent<Image>().sprite = sprite;
        }
    }

    void RefreshRightSide()
    {
        GameType gameType = (GameType)(NetManager.Instance().userData.gameid);
        // The listed games hide the AI button; all other games leave it as it was set in the
        // scene.
        switch (gameType)
        {
            case GameType.Avalon:
            case GameType.Manila:
            case GameType.Art:
            case GameType.MillionsOfDollars:
		    //不支持玩家与玩家联机，暂时在线联机不实现
    		case GameType.Saboteur:
                transform.Find("RightSide/ButtonAIGame").gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    void RequestEnterRoomByJump()
    {
        // Joins the room stored in curRoomData, using its stored password.
        int curRoomID = NetManager.Instance().userData.curRoomData.roomid;
        string pwd = NetManager.Instance().userData.curRoomData.password;
        SendCanJoinService(curRoomID, pwd);
    }

    void ShowRecordDlg()
    {
        gameObject.SetActive(false);
        Transform tfCanvas = GameObject.Find("/Canvas").transform;
        // The bottom bar is switched to the personal page before the record panel opens, and the
        // Personal panel is kept hidden.
        tfCanvas.Find("HallBottom").GetComponent<HallBottomDlg>().ShowingPage = HallPageEnum.personal;
        tfCanvas.Find("Personal").gameObject.SetActive(false);
        tfCanvas.Find("RecordInfo").gameObject.SetActive(true);
    }

    public void ShowGameOverConfirmDlgForReGameService(JsonData jsonData)
    {
        regameServiceData = jsonData;
        // Nothing happens unless the reply's pass flag is true. LitJson's explicit casts throw if
        // gameid, gamename, locked or times hold another type.
        if ((bool)jsonData["pass"])
        {
            int gameid = (int)jsonData["gameid"];
            string gamename = (string)jsonData["gamename"];
            bool locked = (bool)jsonData["locked"];
            int times = (int)jsonData["times"];
            string message = string.Format("你已经连续{0}局玩{1},要不要尝试一下比他更好玩的{2}", times, CommonFunc.GetCurGameChineseName(), gamename);
            // The prompt is skipped when the stored ReGameService value equals today's day of the
            // month. Only the day is compared, so a stored 5 matches the 5th of any month.
            bool isShow = !PlayerPrefs.HasKey("ReGameService") || PlayerPrefs.GetInt("ReGameService") != DateTime.Now.Day;
            if (isShow)
            {
                // On confirm, the room's return handler runs first. A locked game then asks for
                // its unlock cost. An unlocked one leaves the room, resets voice callbacks and
                // checks whether the user is in a room. Both paths store gameid as gameLaunchId
                // first.
                GameOverConfirmDlg.CreatConfirmDlg(transform.parent, message, GameOverConfirmDlg.Type.Recommend, llocked =>
                {
                    transform.parent.Find("Room").GetComponent<RoomDlg>().OnClick_Return();
                    if (llocked)
                    {
                        NetManager.Instance().userData.DescribeData.gameLaunchId = gameid;
                        WebSendMessage.Instance().SendGetGameUnlockCost(gameid);
                    }
                    else
                    {
                        NetManager.Instance().RequestLeaveRoom();
                        GVoiceController.Instance().ResetCallback();
                        NetManager.Instance().userData.DescribeData.gameLaunchId = gameid;
                        WebSendMessage.Instance().SendCheckUserInRoomService();
                    }
                }, isShow, locked);
            }
        }
    }

    public void OnDragUpEnd()
    {
        // Pulling up loads the next page, and pulling down restarts from page 1.
        SendFreshRoomList(false);
    }

    public void OnDragDownEnd()
    {
        SendFreshRoomList(true);
    }

    void OnDestroy() {
        // The ResourceManager's game object lives only as long as this hall.
        CanvasController.DestoryObjImmediate(SG.ResourceManager.Instance.gameObject);
    }

    public void OnClick_RecommendRecord()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform tfCanvas = GameObject.Find("Canvas").transform;

        tfCanvas.Find("HallBottom").gameObject.SetActive(false);

        // Hides the Hall panel by its path, which is this object when the hall sits at
        // Canvas/Hall.
        tfCanvas.Find("Hall").gameObject.SetActive(false);

        tfCanvas.Find("RecommendRecord").gameObject.SetActive(true);
    }

    public void OnClick_Support()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform tfCanvas = GameObject.Find("Canvas").transform;

        tfCanvas.Find("HallBottom").gameObject.SetActive(false);

        tfCanvas.Find("Hall").gameObject.SetActive(false);

        tfCanvas.Find("Support").gameObject.SetActive(true);
    }

    //加入三方sdk friend
    public void OnClick_Friend()
    {
        AudioManager.Instance().PlayBtnClick();

        NetManager.Instance().userData.isGangToFriend = false;

        WebSendMessage.Instance().SendGangsdkGetChatListRequest();
    }
}
