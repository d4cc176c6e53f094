/*
 * Runs the shared scene controller for a seat-based board game, and a concrete game subclass fills
 * in the player controls, rules and rendering. On Start it scales the canvases, binds the buttons
 * and calls InitGame, which picks a start path from the static mode: a tutorial, a local single
 * game, an online or watched room, or a replay. Incoming game messages arrive through
 * ReceiveMessage, either from the network or from a local master in single mode. Codes 100 and 127
 * are handled at once, and the rest wait in a FIFO queue. That queue passes messages to
 * ActAMessage one at a time, and the subclass frees the next one by calling InvokeCompleteMessage.
 * Update counts down the turn timer, and toast, voice, gift and exit flows share the same seat and
 * mode state.
 */
using LitJson;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;
using UnityEngine;

public abstract class AlvaraBaseGameControl : AlvaraBaseControl
{
    /// <summary>
    /// Static, so it survives scene loads: it has to be set before this scene starts, because Start
    /// reads it to choose the start path, and the exit handler resets it to None.
    /// </summary>
    public static RunMode mode = RunMode.None;

    /// <summary>
    /// Used as the seat count when building local players, covering seats and bounding the random
    /// seat in single mode; the surrender button only appears when it is 2.
    /// </summary>
    public static int playerNum = 2;

    public static string title;
    public static int timeout;

    /// <summary>
    /// Values meant for playerActionState: 0 while waiting and 1 while it is the player's turn.
    /// </summary>
    public const int PlayerActionState_Wait = 0;
    public const int PlayerActionState_Turn = 1;

    public GameObject toast;

    public List<CanvasScaler> canvasScalers;
    public List<Transform> canvasRootTransforms;

    public Transform layer_activeShow;

    public GameObject btn_mic;
    public GameObject btn_voice;
    public Sprite sprite_micOn;
    public Sprite sprite_micOff;
    public Sprite sprite_voiceOn;
    public Sprite sprite_voiceOff;

    public GameObject watcherPoint;

    public GameObject btn_showChat;

    public GameObject alertView_exit;
    public GameObject btn_eixtGame;
    public GameObject btn_cancelEixtGame;
    public GameObject btn_sureEixtGame;

    public GameObject alertView_surrender;
    public GameObject btn_surrenderGame;
    public GameObject btn_cancelSurrenderGame;
    public GameObject btn_sureSurrenderGame;

    public GameObject btn_jumpGuid;

    public AlvaraAudioPlayer audioPlayer;
    public AudioClip sound_btn;
    public AudioClip sound_exit;
    public AudioClip sound_start;
    public AudioClip sound_turn;
    public AudioClip sound_alert5;
    public AudioClip sound_alert10;
    public AudioClip sound_fail;
    public AudioClip sound_win;

    [HideInInspector]
    public int meSeat = -1;
    [HideInInspector]
    public int startSeat = -1;
    [HideInInspector]
    public float timeAction = 0;
    [HideInInspector]
    public float timeLeft = 0;
    [HideInInspector]
    public int turnSeat = 0;

    private AlvaraBaseMaster master;
    [HideInInspector]
    public int playerActionState = 0;
    public bool isForbidMsg = false;

    public GameObject guideView;
    [HideInInspector]
    public int guideIndex = -1;
    [HideInInspector]
    public int guideStep = -1;
    [HideInInspector]
    public string[] guideDatas;
    [HideInInspector]
    public GameObject ParentGameObjec;
    [HideInInspector]
    public GameObject ChildGameObjec;

    /// <summary>
    /// FIFO of raw messages waiting for ActAMessage; currentMessageComplete is false while one
    /// message is being acted on, and only CompleteMessage or ResetMessagesHolder set it back to
    /// true.
    /// </summary>
    private List<string> messagesHolder = new List<string>();
    private bool currentMessageComplete = true;

    /// <summary>
    /// Kept so a new toast can finish the previous animation before it starts its own.
    /// </summary>
    private Sequence toastSequence;

    public abstract void InitPlayerControls();
    public abstract void ChangePlayerControlsSeatIndex();
    public abstract AlvaraBasePlayerControl GetPlayerControl(int seat);
    public abstract AlvaraBaseMaster CreateSingleGameMaster();
    public abstract void ResetTheGame();
    public abstract void InitGuideData();
    public abstract void HighlightTurnPlayer(bool toLight);
    public abstract void CancelSelfAction();

    /// <summary>
    /// Rebuilds the board from a full state message; it is used for code 100 reconnects and for
    /// each tutorial page's saved data.
    /// </summary>
    public abstract void RecoverGame(string message);
    /// <summary>
    /// Plays one queued message. The implementation must call InvokeCompleteMessage when it is
    /// done, or no later message leaves the queue.
    /// </summary>
    public abstract void ActAMessage(string message);

    public abstract string GetGiftViewPath();
    /// <summary>
    /// The gift code treats Vector3.zero as "this user has no seat on the board".
    /// </summary>
    public abstract Vector3 GetAimPisitionFromUserId(int userId);
    public virtual void Start()
    {
        // Canvas fitting runs before InitGame, so layouts are scaled before any player control is
        // filled in.
        foreach (CanvasScaler scaler in canvasScalers)
        {
            FitCanvasScaler(scaler);
        }

        foreach (Transform trans in canvasRootTransforms)
        {
            FitFullScreen(trans);
        }

        //绑定回调
        BindBtns();

        //初始化游戏
        InitGame();
    }

    private void BindBtns()
    {
        // Every button listed here must be assigned in the scene, because GetComponent is called
        // on each one with no null check.
        btn_showChat.GetComponent<Button>().onClick.AddListener(Btn_Chat_Click);

        btn_voice.GetComponent<Button>().onClick.AddListener(Btn_Listen_Click);
        btn_mic.GetComponent<Button>().onClick.AddListener(Btn_begSpeak_click);

        btn_jumpGuid.GetComponent<Button>().onClick.AddListener(Btn_Continue_Click);
        btn_eixtGame.GetComponent<Button>().onClick.AddListener(Btn_ExitGame_Click);
        btn_cancelEixtGame.GetComponent<Button>().onClick.AddListener(Btn_AlertExit_Cancel_Click);
        btn_sureEixtGame.GetComponent<Button>().onClick.AddListener(Btn_AlertExit_Sure_Click);

        btn_surrenderGame.GetComponent<Button>().onClick.AddListener(Btn_SurrenderGame_Click);
        btn_cancelSurrenderGame.GetComponent<Button>().onClick.AddListener(Btn_AlertSurrender_Cancel_Click);
        btn_sureSurrenderGame.GetComponent<Button>().onClick.AddListener(Btn_AlertSurrender_Sure_Click);
    }

    /// <summary>
    /// 根据运行模式初始化游戏
    /// </summary>
    public void InitGame()
    {
        //初始化各按钮
        btn_showChat.SetActive(false);
        // All optional buttons are hidden first, and each mode case below turns on only the ones
        // it uses.
        btn_eixtGame.SetActive(false);
        btn_surrenderGame.SetActive(false);
        btn_jumpGuid.SetActive(false);

        btn_showChat.SetActive(false);
        btn_mic.SetActive(false);
        btn_voice.SetActive(false);

        switch (mode)
        {
            case RunMode.Tutorial:
                // Tutorial: the skip button is shown, and the guide then drives the board through
                // RecoverGame with the saved page data.
                btn_jumpGuid.SetActive(true);
                InitPlayerControls();
                ChangePlayerControlsSeatIndex();
                StartGuide();
                break;
            case RunMode.Single:
                // Single: only exit is offered, and StartSingleGame picks a random seat and starts
                // a local master.
                btn_eixtGame.SetActive(true);
                InitPlayerControls();
                StartSingleGame();
                break;
            case RunMode.Online:
                btn_showChat.SetActive(true);
                btn_mic.SetActive(true);
                btn_voice.SetActive(true);

                //初始化语音相关
                GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);

                // 先找到我的座位
                foreach (var item in NetManager.Instance().userData.roomMemberDataList)
                {
                    // Looks up the local user's seat in the room list; if the user is not listed,
                    // meSeat stays -1 and the else branch below sets up a spectator.
                    if (item.userid == NetManager.Instance().userData.userid)
                    {
                        meSeat = item.seatNum;
                        break;
                    }
                }

                if (meSeat != -1)
                {
                    //开关语音
                    if (GVoiceController.Instance().GetMicStatus())
                    {
                        // The mic and speaker icons copy the voice service's current state, so
                        // they match settings kept from an earlier room.
                        btn_mic.GetComponent<Image>().sprite = sprite_micOn;
                    }
                    else
                    {
                        btn_mic.GetComponent<Image>().sprite = sprite_micOff;
                    }

                    if (GVoiceController.Instance().GetSpeakerStatus())
                    {
                        btn_voice.GetComponent<Image>().sprite = sprite_voiceOn;
                    }
                    else
                    {
                        btn_voice.GetComponent<Image>().sprite = sprite_voiceOff;
                    }

                    if (playerNum == 2)
                    {
                        // Surrender is offered only in two-player rooms and only to a seated
                        // player.
                        btn_surrenderGame.SetActive(true);
                    }
                }
                else
                {
                    // 旁观
                    btn_eixtGame.SetActive(true);

                    btn_mic.GetComponent<Image>().sprite = sprite_micOff;
                    btn_mic.GetComponent<Button>().enabled = false;
                }
                InitPlayerControls();
                ChangePlayerControlsSeatIndex();
                RefreshOnlineGamePlayers();
                break;
            case RunMode.Watch:
                btn_eixtGame.SetActive(true);
                btn_showChat.SetActive(true);
                btn_mic.SetActive(true);
                btn_voice.SetActive(true);

                // Watchers may never speak: a mic left on from before is switched off, and the
                // button is disabled rather than hidden.
                if (GVoiceController.Instance().GetMicStatus())
                {
                    GVoiceController.Instance().SwitchMic();
                }
                btn_mic.GetComponent<Image>().sprite = sprite_micOff;
                btn_mic.GetComponent<Button>().enabled = false;

                //初始化语音相关
                GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);

                InitPlayerControls();
                ChangePlayerControlsSeatIndex();
                RefreshOnlineGamePlayers();
                break;
            case RunMode.Replay:
                // Replay only needs the seat so the board can be drawn from the local user's side;
                // no voice or chat buttons are shown.
                foreach (var item in NetManager.Instance().userData.roomMemberDataList)
                {
                    if (item.userid == NetManager.Instance().userData.userid)
                    {
                        meSeat = item.seatNum;
                        break;
                    }
                }
                InitPlayerControls();
                ChangePlayerControlsSeatIndex();
                RefreshOnlineGamePlayers();
                break;
        }
    }

    public void RefreshOnlineGamePlayers()
    {
        // While isForbidMsg is set, room changes are ignored here, just as incoming messages are
        // in ReceiveMessage.
        if (isForbidMsg)
        {
            return;
        }
        foreach (var item in NetManager.Instance().userData.roomMemberDataList)
        {
            // Copies each room member into a player bean; the seatNum must be a seat that
            // GetPlayerControl can resolve.
            AlvaraBasePlayerBean bean = new AlvaraBasePlayerBean
            {
                playerId = item.userid,
                nickname = item.nickName,
                iconUrl = item.iconUrl,
                seatNum = item.seatNum,
                offLine = item.offLine,
                skinUrlList = item.skinUrlList,
                isVip = item.isvip
            };
            RefreshPlayerControl(bean);
        }
    }

    private void RefreshPlayerControl(AlvaraBasePlayerBean playerData)
    {
        GetPlayerControl(playerData.seatNum).RefreshPlayerInfo(playerData);
        // The head click handler is set again on each refresh; it opens the gift dialog only in
        // Online or Watch mode.
        GetPlayerControl(playerData.seatNum).callBack_ClickHead = ClickPlayerCallBack;
    }

    private List<AlvaraBasePlayerBean> CreatePlayersData()
    {
        List<AlvaraBasePlayerBean> playerDataList = new List<AlvaraBasePlayerBean>();

        // Builds one bean per seat from 0 to playerNum-1: the local user's profile at meSeat and a
        // robot at every other seat. For example, with playerNum 3 and meSeat 1, seats 0 and 2
        // become robots with playerId 0 and 2, and nicknames numbered 1 and 3.
        for (int i = 0; i < playerNum; i++)
        {
            if (i == meSeat)
            {
                AlvaraBasePlayerBean playerData = new AlvaraBasePlayerBean
                {
                    playerId = NetManager.Instance().userData.userid,
                    nickname = NetManager.Instance().userData.nickname,
                    seatNum = i,
                    isVip = NetManager.Instance().userData.isvip,
                    skinUrlList = NetManager.Instance().userData.wearedUrlList,
                    iconUrl = NetManager.Instance().userData.iconurl
                };

                // Each bean is pushed to its seat's player control as it is built, so the board
                // shows names before the master starts.
                RefreshPlayerControl(playerData);

                playerDataList.Add(playerData);
            }
            else
            {
                AlvaraBasePlayerBean playerData = new AlvaraBasePlayerBean()
                {
                    isrobot = true,
                    playerId = i,
                    nickname = "机器人" + (i + 1) + "号",
                    seatNum = i,
                    skinUrlList = new List<string>() { "http://assets.example/game/skin/base.png" },
                    iconUrl = "http://assets.example/game/icon/base.png"
                };

                RefreshPlayerControl(playerData);

                playerDataList.Add(playerData);
            }
        }
        return playerDataList;
    }

    private void StartSingleGame()
    {
        // Random.Range with int arguments excludes the upper bound, so meSeat falls in
        // 0..playerNum-1. The seat indexes are remapped before players are built on that seat.
        this.startSeat = -1;
        this.meSeat = Random.Range(0, playerNum);
        ChangePlayerControlsSeatIndex();

        master = CreateSingleGameMaster();
        // The master's outgoing messages go back through ReceiveMessage, so they pass the same
        // fromserver and code checks as network traffic before they are queued.
        master.mode = 1;
        master.callback_SendMsg = ReceiveMessage;
        master.StartMaster(CreatePlayersData());
    }

    public void ResetGame()
    {
        ResetTheGame();

        timeLeft = 0;
        turnSeat = 0;

        // Clears the turn timer and the local seat after the subclass has reset its board;
        // Btn_Continue_Click relies on this before it restarts a single game.
        meSeat = -1;
    }

    #region 教学

    private void StartGuide()
    {
        InitGuideData();
        guideView.SetActive(true);

        ShowGuidePage();
    }

    public void ShowGuidePage()
    {
        if (guideIndex > -1)
        {
            // Pages after the first reset the board before the next page's state is loaded; the
            // first page (guideIndex -1) starts from a fresh board.
            ResetGame();
        }
        // The tutorial always seats the local player at seat 0 and rebuilds the players with
        // robots in the other seats.
        meSeat = 0;
        CreatePlayersData()[meSeat].playerId = -1000;

        ++guideIndex;

        if (ParentGameObjec != null)
        {
            ParentGameObjec.SetActive(false);
        }
        // The page index must stay below the guide view's child count and the length of
        // guideDatas, because GetChild and the array index both throw when out of range.
        ParentGameObjec = guideView.transform.GetChild(guideIndex).gameObject;
        ParentGameObjec.SetActive(true);

        ShowGuideSence(guideDatas[guideIndex]);
    }

    private void ShowGuideSence(string data)
    {
        RecoverGame(data);

        // Each new page restarts its steps at -1, so the call below shows step 0.
        guideStep = -1;
        ShowGuideStep();
    }

    public void ShowGuideStep()
    {
        HideGuideStep();

        ++guideStep;
        // Past the last step the index is stepped back and nothing is shown; the current step has
        // already been hidden by then.
        if (guideStep == ParentGameObjec.transform.childCount)
        {
            --guideStep;
            return;
        }
        ChildGameObjec = ParentGameObjec.transform.GetChild(guideStep).gameObject;
        ChildGameObjec.SetActive(true);
    }

    public void HideGuideStep()
    {
        if (ChildGameObjec != null)
        {
            ChildGameObjec.SetActive(false);
        }
    }
    #endregion

    public virtual void Update()
    {
        if (timeLeft > 0)
        {
            // Each warning fires once, on the frame the remaining time crosses 10 or 5 seconds,
            // and only on the local player's turn. If a single frame crosses both, the else-if
            // lets only the 10-second branch run.
            if (timeLeft > 10 && (timeLeft - Time.deltaTime) <= 10)
            {
                if (turnSeat == meSeat)
                {
                    audioPlayer.playSound(sound_alert5);
                    ShowToast("只剩10秒执行时间了!");
                }
            }
            else if (timeLeft > 5 && (timeLeft - Time.deltaTime) <= 5)
            {
                if (turnSeat == meSeat)
                {
                    audioPlayer.playSound(sound_alert5);
                    ShowToast("只剩5秒执行时间了!");
                }
            }
            //刷新时间
            int beforeTime = (int)Math.Ceiling(timeLeft);
            timeLeft -= Time.deltaTime;
            int currentTime = (int)Math.Ceiling(timeLeft);

            GetPlayerControl(turnSeat).RefreshPlayerActionTime(timeLeft / timeAction, currentTime != beforeTime, currentTime);

            // The value is clamped to 0 so the timer stops; only the local player's own timeout
            // cancels its action here, and timeouts for other seats are left to the messages that
            // follow.
            if (timeLeft <= 0)
            {
                timeLeft = 0;
                if (turnSeat == meSeat)
                {
                    CancelSelfAction();
                }
            }
        }
    }

    public void CountActionTime(int aTime)
    {
        // Starts a new turn timer; Update counts it down against turnSeat, so turnSeat should be
        // set for the new turn as well.
        timeAction = aTime;
        timeLeft = aTime;
    }

    /// <summary>
    /// 遮蔽已完成游戏的玩家
    /// </summary>
    /// <param name="seatNum"></param>
    public void CoverForPlayerFinished(int seatNum)
    {
        // Builds the seat order from startSeat and covers seats in that order up to and including
        // seatNum. For example, with 4 players and startSeat 2 the order is [2,3,0,1], so seatNum
        // 0 covers seats 2, 3 and 0. If seatNum is not a valid seat, every seat is covered.
        List<int> seats = new List<int>();
        for (int i = 0; i < playerNum; i++)
        {
            seats.Add(i);
        }

        for (int i = 0; i < startSeat; i++)
        {
            int headSeat = seats[0];

            seats.Remove(headSeat);
            seats.Add(headSeat);
        }

        foreach (var item in seats)
        {
            GetPlayerControl(item).flag_cover.SetActive(true);
            if (item == seatNum)
            {
                break;
            }
        }
    }

    /// <summary>
    /// 玩家都没有遮蔽
    /// </summary>
    public void CancelCoverPlayers()
    {
        for (int i = 0; i < playerNum; i++)
        {
            GetPlayerControl(i).flag_cover.SetActive(false);
        }
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    private void Btn_ExitGame_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_exit.SetActive(true);
    }

    /// <summary>
    /// 退出游戏弹窗——取消
    /// </summary>
    private void Btn_AlertExit_Cancel_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_exit.SetActive(false);
    }

    /// <summary>
    /// 退出游戏弹窗——确定
    /// </summary>
    private void Btn_AlertExit_Sure_Click()
    {
        audioPlayer.playSound(sound_exit);
        alertView_exit.SetActive(false);

        // The message queue is cleared before leaving so no queued message waits in the coroutine
        // after the scene changes.
        ResetMessagesHolder();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        switch (mode)
        {
            case RunMode.Tutorial:
                // In the tutorial the scene chosen depends on whether CommonFunc has a cached
                // guide value: Login if it does, Hall if it does not.
                if (CommonFunc.GetGuideCache() != null)
                {
                    SceneManager.LoadScene("Login");
                }
                else
                {
                    SceneManager.LoadScene("Hall");
                }
                break;
            case RunMode.Single:
                if (master != null)
                {
                    // The local master is destroyed and released before the scene changes, so a
                    // later single game starts with a new one.
                    master.DestroyMater();
                    master = null;
                }
                SceneManager.LoadScene("Hall");
                break;
            case RunMode.Online:
                CommonFunc.FinishGame();
                break;
            case RunMode.Watch:
                NetManager.Instance().RequestLeaveRoom();
                CommonFunc.FinishGame();
                break;
            case RunMode.Replay:
                CommonFunc.ReturnSceneFromReplay();
                break;
        }
        // After every mode the screen goes back to portrait and mode is reset to None, so the next
        // scene has to set mode again.
        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        mode = RunMode.None;
    }

    private void Btn_SurrenderGame_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_surrender.SetActive(true);
    }

    private void Btn_AlertSurrender_Cancel_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_surrender.SetActive(false);
    }
    private void Btn_AlertSurrender_Sure_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_surrender.SetActive(false);

        // Sends a surrender request with code 126 and the user id as the body; the answer comes
        // back as code 127 and is handled in ReceiveMessage.
        Dictionary<string, object> chatData = new Dictionary<string, object>
        {
            { "code", 126 },
            { "body", NetManager.Instance().userData.userid.ToString() }
        };

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(chatData));
    }

    private void Btn_Chat_Click()
    {
        audioPlayer.playSound(sound_btn);
        CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
    }
    public void Btn_Continue_Click()
    {
        audioPlayer.playSound(sound_btn);
        // The same button restarts a single game and quits every other mode, which is how the
        // tutorial skip button leaves the guide.
        if (mode == RunMode.Single)
        {
            ResetGame();
            StartSingleGame();
        }
        else
        {
            Btn_AlertExit_Sure_Click();
        }
    }

    public void Btn_CreateGuideData()
    {
        // Sends a message with code 302 and the user id as the body through SendMsg, so it only
        // goes out in Single or Online mode.
        string data = JsonMapper.ToJson(new AlvaraBaseMessageBean
        {
            code = 302,
            body = NetManager.Instance().userData.userid.ToString()
        });
        SendMsg(data);
    }

    public void ReceiveMessage(string message)
    {
        if (isForbidMsg)
        {
            return;
        }
        Debug.Log("=============>" + message);
        //简易验证
        if (!message.StartsWith("{", StringComparison.Ordinal) || !message.EndsWith("}", StringComparison.Ordinal))
        {
            return;
        }

        AlvaraBaseMessageBean messageBean = JsonUtility.FromJson<AlvaraBaseMessageBean>(message);
        if (messageBean == null)
        {
            return;
        }

        // Messages without fromserver set are dropped, including any local echo that lacks it.
        if (messageBean.fromserver == false)
        {
            return;
        }

        //判断是否是重连消息
        if (messageBean.code == 500)
        {
            // Code 500 triggers a network recovery only when the body's user id is the local
            // user's; the body must be numeric, because int.Parse throws otherwise. The chain
            // below also sends code 500 to the queue.
            if (int.Parse(messageBean.body) == NetManager.Instance().userData.userid)
            {
                NetManager.Instance().RecoverGame();
            }
        }

        // Codes 100 and 127 are handled at once and never enter the queue, so they can run while a
        // queued message is still playing.
        if (messageBean.code == 100) //恢复游戏
        {
            AlvaraBaseRecoverBean recoverBean = JsonUtility.FromJson<AlvaraBaseRecoverBean>(messageBean.body);

            if (recoverBean.playerId == NetManager.Instance().userData.userid)
            {
                RecoverGame(message);
            }
        }
        else if (messageBean.code == 127) //投降
        {
            AlvaraSurrenderResultBean surrenderResultBean = JsonMapper.ToObject<AlvaraSurrenderResultBean>(messageBean.body);
            switch (surrenderResultBean.failedStatusCode)
            {
                case 1:
                    ShowToast("该模式不支持投降");
                    break;
                case 2:
                    if (surrenderResultBean.surrenderPlayerId == NetManager.Instance().userData.userid)
                    {
                        string formatStr = null;

                        // Turns the remaining seconds into hours, minutes and seconds, leaving out
                        // zero parts. For example, 3725 gives 1 hour, 125 left, then 2 minutes and
                        // 5 seconds. With 0, formatStr stays null, and concatenation treats it as
                        // empty, so only the suffix is shown.
                        int leftTime = surrenderResultBean.leftTime;
                        int hour = leftTime / 3600;
                        if (hour > 0)
                        {
                            formatStr = formatStr + hour.ToString() + "小时";
                            leftTime %= 3600;
                        }
                        int minute = leftTime / 60;
                        if (minute > 0)
                        {
                            formatStr = formatStr + minute.ToString() + "分";
                            leftTime %= 60;
                        }
                        int second = leftTime;
                        if (second > 0)
                        {
                            formatStr = formatStr + second.ToString() + "秒";
                        }
                        ShowToast(formatStr + "后才允许认输");
                    }
                    break;
            }
        }
        else
        {
            HoldAMessage(message);
        }
    }

    private void HoldAMessage(string message)
    {
        // A new drain coroutine starts only when nothing is in progress and this is the only
        // queued message; otherwise the running coroutine picks it up after the current message
        // completes.
        messagesHolder.Add(message);
        if (currentMessageComplete)
        {
            if (messagesHolder.Count == 1)
            {
                StartCoroutine(CompleteAMessage());
            }
        }
    }

    public IEnumerator CompleteAMessage()
    {
        if (messagesHolder.Count > 0)
        {
            // The flag is cleared before ActAMessage runs, so a completion raised inside
            // ActAMessage is not lost. The coroutine then waits until InvokeCompleteMessage or
            // ResetMessagesHolder sets it back.
            currentMessageComplete = false;
            string message = messagesHolder[0];
            messagesHolder.RemoveAt(0);
            ActAMessage(message);
        }

        yield return new WaitUntil(() => currentMessageComplete);

        if (messagesHolder.Count > 0)
        {
            // Each message is handled in a new coroutine instance rather than a loop; the chain
            // stops when the queue is empty.
            StartCoroutine(CompleteAMessage());
        }
    }

    public void InvokeRunNextReplayMsg()
    {
        CommonFunc.RunReplayMsg(2f);
    }

    public void InvokeCompleteMessage(float afterTime = 0f)
    {
        // Invoke finds the method by name, so renaming CompleteMessage silently breaks the queue;
        // afterTime lets an animation finish before the next message starts.
        Invoke("CompleteMessage", afterTime);
    }

    private void CompleteMessage()
    {
        currentMessageComplete = true;
    }

    public void ResetMessagesHolder()
    {
        currentMessageComplete = true;
        // A new list replaces the old one, and the flag is set so a waiting coroutine resumes,
        // finds nothing and stops.
        messagesHolder = new List<string>();
    }

    public void SendMsg(string msg)
    {
        // Single mode sends to the local master and Online mode to the room; in every other mode
        // the message is dropped.
        if (mode == RunMode.Single)
        {
            master.ReceiveMessage(msg);
        }
        else if (mode == RunMode.Online)
        {
            NetManager.Instance().SendMsgByRoom(msg);
        }

    }

    private void RefreshSpeakerStatus()
    {
        foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
        {
            // Runs as the voice service callback: each seated member's speaking flag copies
            // speakStatus from the room data.
            GetPlayerControl(member.seatNum).flag_speaking.SetActive(member.speakStatus);
        }
    }

    public void Btn_begSpeak_click()
    {
        // SwitchMic toggles the mic and its return value chooses the icon, so the icon shows the
        // new state reported by the service.
        if (GVoiceController.Instance().SwitchMic())
        {
            btn_mic.GetComponent<Image>().sprite = sprite_micOn;
        }
        else
        {
            btn_mic.GetComponent<Image>().sprite = sprite_micOff;
        }
    }

    public void Btn_Listen_Click()
    {
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            btn_voice.GetComponent<Image>().sprite = sprite_voiceOn;
        }
        else
        {
            btn_voice.GetComponent<Image>().sprite = sprite_voiceOff;
        }
    }

    public void ClickPlayerCallBack(int playerId)
    {
        if (mode != RunMode.Online && mode != RunMode.Watch)
        {
            return;
        }

        CommonFunc.ShowGiftDlg(GetGiftViewPath(), playerId);
    }

    public void PlaySendGift(ReceiveGiftData receiveGiftData)
    {
        //Find GameObject
        GameObject giftObject = GameObject.Find(string.Format("{0}/{1}", GetGiftViewPath(), "ImageGift"));
        // Nothing plays if the gift view is not open or the target has no seat (zero position).
        if (giftObject != null)
        {
            GiftDlg dlg = giftObject.GetComponent<GiftDlg>();

            Vector3 animTargetPostion = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
            if (animTargetPostion != Vector3.zero)
            {
                dlg.StartCatanSendGiftAnim(animTargetPostion, receiveGiftData.giftid);
            }
        }
    }

    public void PlayCatanGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Vector3 animAtPostion = GetAimPisitionFromUserId(receiveGiftData.userid);
        Vector3 animTargetPostion = GetAimPisitionFromUserId(receiveGiftData.targetuserid);

        //普通
        if (animAtPostion != Vector3.zero && animTargetPostion != Vector3.zero)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(animAtPostion, animTargetPostion, receiveGiftData.giftid);
        }

        //观战
        if (animAtPostion == Vector3.zero && animTargetPostion != Vector3.zero)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(watcherPoint.transform.position, animTargetPostion, receiveGiftData.giftid);
        }
    }

    public void ShowToast(string msg)
    {
        ShowToast(msg, 1);
    }

    public void ShowToast(string msg, float showTime)
    {
        //Always cover the other views
        toast.transform.SetAsLastSibling();
        //1 调整底圆长度
        Text text = toast.transform.Find("Text").gameObject.GetComponent<Text>();
        float width = 500;
        float height = 80;
        // Glyphs are requested first so GetCharacterInfo returns valid advances for this font
        // size.
        text.font.RequestCharactersInTexture(msg, text.fontSize, FontStyle.Normal);

        float w = 0;
        for (int i = 0; i < msg.Length; i++)
        {
            CharacterInfo ci;
            text.font.GetCharacterInfo(msg[i], out ci, text.fontSize);
            w += ci.advance;
        }

        // Short text makes a one-line bubble that fits the text; longer text keeps a 500 width and
        // grows 40 per 380 units of text. For example, w=200 gives 320x80, and w=800 gives
        // ceil(2.1)=3 lines, so 500x160.
        if (w < 380)
        {
            width = w + 120;
        }
        else
        {
            height = 40 * Mathf.Ceil(w / 380) + 40;
        }

        toast.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        // The toast starts just above the top edge, slides down to y=200, waits showTime, slides
        // back up and is hidden.
        toast.transform.localPosition = new Vector3(0, Screen.height / 2 + height / 2, 0);

        if (toastSequence != null)
        {
            // Completing the old sequence runs its onComplete, which hides the toast, so
            // SetActive(true) has to come after this call.
            toastSequence.Complete();
        }
        toast.SetActive(true);
        text.text = msg;
        //2 动画出现
        toastSequence = DOTween.Sequence();
        toastSequence.Append(toast.transform.DOLocalMove(new Vector3(0, 200, 0), 0.3f, false).SetEase(Ease.OutBack));

        toastSequence.AppendInterval(showTime);
        toastSequence.Append(toast.transform.DOLocalMove(new Vector3(0, Screen.height / 2 + height / 2, 0), 0.2f, false));
        toastSequence.onComplete = () => { toast.SetActive(false); };
    }

    //按照宽高比适配
    private void FitCanvasScaler(CanvasScaler scaler)
    {
        int width = 0;
        int height = 0;
        // The longer screen side is always treated as the width, so the result does not depend on
        // orientation.
        if (Screen.width > Screen.height)
        {
            width = Screen.width;
            height = Screen.height;
        }
        else
        {
            width = Screen.height;
            height = Screen.width;
        }

        // The short/long ratio is compared with a fixed threshold: above it the scaler matches
        // width (0), and at or below it matches height (1).
        float widthRatio = (float)height / width;
        if (widthRatio > 0.5622189f)
        {
            scaler.matchWidthOrHeight = 0;
        }
        else
        {
            scaler.matchWidthOrHeight = 1;
        }
    }

    //整理特殊机型的间距
    private void FitFullScreen(Transform aimTransform)
    {
        if (CommonFunc.IsiPhoneX())
        {
            // Scales the root down by 0.92 only on the devices that IsiPhoneX detects; running it
            // again scales the root down again.
            aimTransform.transform.localScale = aimTransform.transform.localScale * 0.92f;
        }
    }
}
