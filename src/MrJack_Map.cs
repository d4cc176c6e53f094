/*
 * Runs one online Jack-versus-detective match. It builds the two side bars, fills in both players'
 * names, avatars and room info, and turns JSON room messages from the server into board, card and
 * round-marker updates. ReceiveMessage handles timer, rejoin and give-up actions at once. Gameplay
 * actions go into a FIFO queue that runs one handler at a time, and the queue only moves on when
 * EndMessageExcute is called. A rejoin reloads the scene with the server snapshot kept in the
 * static _resetGameData, which Start passes to ResetGameWithData to rebuild cards, pieces, lights,
 * markers and the pending step. The end-round and cancel buttons send room messages or undo
 * through the command manager, and shared game state lives in MrJack_GameDefaultManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 对局主控脚本
/// </summary>
public class MrJack_Map : MonoBehaviour {
    /// <summary>
    /// None of these UI references are set in the Inspector. InitUIModule looks each one up under
    /// the instantiated Left_bar and Right_bar, so code that reads them must run after Start has
    /// called it.
    /// </summary>
    [HideInInspector] public Button _endRoundBtn;
    [HideInInspector] public Button _cancelBtn;
    [HideInInspector] public Button _settingBtn;
    [HideInInspector] public Button _leftbarAvatarBtn;
    [HideInInspector] public Button _rightbarAvatarBtn;
    [HideInInspector] public Text _oddDayTitle;
    [HideInInspector] public Text _evenDayTitle;
    /// <summary>
    /// Holds eight round markers: children 0–3 belong to the odd day of a pair and 4–7 to the even
    /// day. EndRound and ResetGameWithData paint the current one green and turn the previous one
    /// blue.
    /// </summary>
    [HideInInspector] public Transform _showRound;
    [HideInInspector] public Transform _roundBg;
    /// <summary>
    /// Holds the round cards on the right bar in slot order. The slot for a day and round is |day %
    /// 2 - 1| * 4 + round - 1, so day 2 round 3 gives 4 + 2 = 6 and day 1 round 3 gives 2.
    /// </summary>
    [HideInInspector] public Transform _roundCardRightBar;
    /// <summary>
    /// The left bar shows the opponent and the right bar shows the local player, for avatars, role
    /// icons, timer and buttons alike.
    /// </summary>
    [HideInInspector] public Transform _left_bar;
    [HideInInspector] public Transform _right_bar;
    [HideInInspector] public Transform _leftSpeak;
    [HideInInspector] public Transform _rightSpeak;
    [HideInInspector] public Transform _leftVip;
    [HideInInspector] public Transform _rightVip;
    /// <summary>
    /// Target position that a removed light flies to, in RemoveChessOnMapUnit, before it fades out.
    /// </summary>
    public Transform _mapRoot;
    
    [Space] public Sprite _img_exposeStatus0;
    public Sprite _img_exposeStatus1;
    /// <summary>
    /// Green icons mark the current round's side or a player's role. Blue marks a round already
    /// played; the blue variant is picked by whether that marker was the Jack green or the police
    /// green.
    /// </summary>
    public Sprite _iconJackBlue;
    public Sprite _iconJackGreen;
    public Sprite _iconPoliceBlue;
    public Sprite _iconPoliceGreen;

    [Space]
    public MrJack_CommandManager _commandManager;
    /// <summary>
    /// Gameplay messages waiting to run, in arrival order. It is set to null when a game_end with
    /// overtype 5 arrives, and ReceiveMessage and EndMessageExcute then skip all queued play.
    /// </summary>
    private Queue<JsonData> _messageQueue;
    /// <summary>
    /// True from the moment a queued message is started until EndMessageExcute finds the queue
    /// empty. It stops a new arrival from starting a second handler while one is still in progress.
    /// </summary>
    private bool _messageExcuting;
    /// <summary>
    /// Static so that it survives the scene reload in the gameinfo case. Start of the new instance
    /// reads it, and ResetGameWithData sets it back to null when done so a later load does not
    /// replay it.
    /// </summary>
    public static JsonData _resetGameData;
    /// <summary>
    /// These statics are filled by InitAvatarAndTitle, InitAIGameUI or ResetGameWithData. myId and
    /// otherId decide which avatar a gift animation starts from or flies to.
    /// </summary>
    public static string myNickName;
    public static string otherNickName;
    public static string myIconUrl;
    public static string otherIconUrl;
    public static int myId;
    public static int otherId;
    /// <summary>
    /// Seconds left on the visible countdown, as last sent in a roomtimer message and decremented
    /// by Timer2.
    /// </summary>
    int _timenum;
    /// <summary>
    /// While true, Update keeps ticking the countdown; it is cleared and the timer hidden once
    /// _timenum reaches 0.
    /// </summary>
    bool _reloadTimenum = false;
    /// <summary>
    /// Frame time accumulated since the last whole-second tick; Timer2 resets it to 0 on every
    /// tick.
    /// </summary>
    float _totalTime;
    GameObject _timerObj;
    Text _timerText;

    /// <summary>
    /// Cleared when a move_chess message runs. While it is true, an incoming search_route message
    /// skips the route display and only advances the queue.
    /// </summary>
    public bool _moveChessMessageIsRequesting;
    
    /// <summary>
    /// The command manager is created in Awake so that it exists before any Start runs, including
    /// this one's, and before CanUndo or Undo can be called.
    /// </summary>
    private void Awake()
    {
        _commandManager = new MrJack_CommandManager();
    }
    
    /// <summary>
    /// The order matters here: the static board transforms and the side bars must exist before
    /// avatars are filled in, and the queue must exist before a saved snapshot is replayed or a
    /// message is queued.
    /// </summary>
    private void Start()
    {
        // 手机常亮
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // The sound manager singleton can be missing, so music starts only when an instance
        // exists.
        if (MrJack_SoundManager.instance)
        {
            MrJack_SoundManager.instance.PlayBackgroundMusic();
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_start);
        }
        
        // These static transforms are what every handler below searches for pieces (_chessTrans),
        // map cells by child index (_mapTrans) and route highlights (_routeTrans).
        MrJack_GameDefaultManager._mapTrans = this.transform.Find("map_root_mask/map_root/map");
        MrJack_GameDefaultManager._chessTrans = this.transform.Find("map_root_mask/map_root/chess");
        MrJack_GameDefaultManager._routeTrans = this.transform.Find("map_root_mask/map_root/route");
        MrJack_GameDefaultManager.Instance._mapScript = this;

        MrJack_ChangeTheMap.ChangeTheDefaultMap();

        // Must run before InitAIGameUI and InitAvatarAndTitle, because both read _left_bar and
        // _right_bar, which only InitUIModule assigns.
        InitUIModule();
        InitAIGameUI();

        List<RoomMemberData> dataList = NetManager.Instance().userData.roomMemberDataList;
        InitAvatarAndTitle(dataList);
        
        // The mask layer starts visible and the card list panel is added on top; later role and
        // round logic decides when the mask is hidden.
        MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_Top, "UICardListPanel", 1);
        
        // ReceiveMessage enqueues gameplay actions only when this queue is non-null, so it has to
        // exist before any message arrives.
        _messageQueue = new Queue<JsonData>();
        // The role stays Undefine until an allocation_role message or a rejoin snapshot sets it to
        // Jack or Detective.
        MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Undefine;

        // A non-null snapshot means this scene was reloaded by a gameinfo message, so the board is
        // rebuilt from it before play resumes.
        if (_resetGameData != null)
        {
            ResetGameWithData(_resetGameData);
        }
        
        // FinishChoose is added to a static event, so OnDestroy must remove it or the event would
        // keep calling a destroyed map script.
        MrJack_RoleCard._finishChoose += FinishChoose;
    }

    /// <summary>
    /// In a robot room the opponent gets a fixed name, icon and id 0, and both avatar buttons are
    /// disabled, so no gift panel opens.
    /// </summary>
    void InitAIGameUI()
    {
        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
        {
            otherNickName = "機器人J";
            otherIconUrl = "http://wdweb.example/wao/icon/base.png";
            otherId = 0;
            _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt").GetComponent<Text>().text = otherNickName;
            Image avatar = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
            _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(otherIconUrl, avatar);
            _leftbarAvatarBtn = _left_bar.Find("UserInfoLeft").GetComponent<Button>();
            _leftbarAvatarBtn.interactable = false;
            _rightbarAvatarBtn = _right_bar.Find("UserInfoRight").GetComponent<Button>();
            _rightbarAvatarBtn.interactable = false;
            // Returning here skips enabling the speak and louder buttons, which are turned on only
            // for rooms with two human players.
            return;
        }
        
        MrJack_PanelMainUIController.Instance._speakBtn.gameObject.SetActive(true);
        MrJack_PanelMainUIController.Instance._louderBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the left bar with the first room member whose id differs from the local user, and
    /// fills the right bar with the local user. It also caches both names, icon URLs and ids in the
    /// statics used by the gift code.
    /// </summary>
    void InitAvatarAndTitle(List<RoomMemberData> dataList)
    {
        int roomId = NetManager.Instance().userData.curRoomData.roomid;
        for (int i = 0; i < dataList.Count; i++)
        {
            // Only the first non-local member is used; the break stops the loop once that member
            // is found.
            if (dataList[i].userid != NetManager.Instance().userData.userid)
            {
                _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt").GetComponent<Text>().text = dataList[i].nickName;
                Image avatar = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
                _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(dataList[i].iconUrl,
                    avatar);
                _leftVip.gameObject.SetActive(dataList[i].isvip);
                otherNickName = dataList[i].nickName;
                otherIconUrl = dataList[i].iconUrl;
                otherId = dataList[i].userid;
                break;
            }
        }
        _right_bar.Find("UserInfoRight/nickname/RivalNameTxt")
            .GetComponent<Text>().text = NetManager.Instance().userData.nickname;
        Image mineAvatar = _right_bar.Find("UserInfoRight/avatar/image").GetComponent<Image>();
        _right_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(NetManager.Instance().userData.iconurl,
            mineAvatar);
        _rightVip.gameObject.SetActive(NetManager.Instance().userData.isvip);
        myNickName = NetManager.Instance().userData.nickname;
        myIconUrl = NetManager.Instance().userData.iconurl;
        myId = NetManager.Instance()
            .userData.userid;

        // The room panel shows a fixed mode label, the room id and the room title from the current
        // room data.
        Transform roomInfoTrans = transform.Find("bg_border/RoomInfo");
        roomInfoTrans.Find("RoomDetail").GetComponent<Text>().text = "基础版伦敦";
        roomInfoTrans.Find("RoomId").GetComponent<Text>().text =
            "房间号：" + roomId.ToString();
        RoomData curRoomData = NetManager.Instance().userData.curRoomData;
        roomInfoTrans.Find("RoomTitle").GetComponent<Text>().text =
            "房间名称：" + curRoomData.title;
        
    }

    /// <summary>
    /// Counts the countdown down once per second while a roomtimer message has armed it. When
    /// _timenum reaches 0 or below, the timer object is hidden and ticking stops until the next
    /// roomtimer.
    /// </summary>
    private void Update()
    {
        if (_reloadTimenum)
        {
            if (_timenum > 0)
                Timer2();
            else {
                _reloadTimenum = false;
                _timerObj.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Adds frame time, and once at least one second has piled up, drops the count by one and
    /// resets the accumulator to 0. The leftover fraction is discarded. For example, timenum 3
    /// shows 3, then 2, 1 and 0 about a second apart, after which Update hides the timer.
    /// </summary>
    void Timer2()
    {
        _totalTime += Time.deltaTime;
        if (_totalTime >= 1)
        {
            _timenum -= 1;
            _timerText.text = _timenum.ToString();
            _totalTime = 0;
        }
    }
    /// <summary>
    /// Instantiates the left and right bar prefabs, using the _x variants when CommonFunc.IsiPhoneX
    /// reports true. It then finds every bar child this script needs and wires the button
    /// listeners.
    /// </summary>
    void InitUIModule()
    {
        if (CommonFunc.IsiPhoneX())
        {
            // This local variable shadows the field of the same name; the field itself is assigned
            // further down by Find.
            GameObject _left_bar = GameObject.Instantiate(MrJack_GameResourcesManager.Instance()
                .GetUIPrefab("Left_bar_x"));
            _left_bar.transform.SetParent(this.transform, false);
            // The instance is renamed so that the Find("Left_bar") and Find("Right_bar") calls
            // below locate it whichever prefab variant was used.
            _left_bar.name = "Left_bar";
            GameObject _right_bar = GameObject.Instantiate(MrJack_GameResourcesManager.Instance()
                .GetUIPrefab("Right_bar_x"));
            _right_bar.transform.SetParent(this.transform, false);
            _right_bar.name = "Right_bar";
        }
        else
        {
            GameObject _left_bar = GameObject.Instantiate(MrJack_GameResourcesManager.Instance()
                .GetUIPrefab("Left_bar"));
            _left_bar.transform.SetParent(this.transform, false);
            _left_bar.name = "Left_bar";
            GameObject _right_bar = GameObject.Instantiate(MrJack_GameResourcesManager.Instance()
                .GetUIPrefab("Right_bar"));
            _right_bar.transform.SetParent(this.transform, false);
            _right_bar.name = "Right_bar";
        }

        _left_bar = this.transform.Find("Left_bar");
        _right_bar = this.transform.Find("Right_bar");
        _leftSpeak = _left_bar.Find("UserInfoLeft/avatar/speak");
        _rightSpeak = _right_bar.Find("UserInfoRight/avatar/speak");
        _leftVip = _left_bar.Find("UserInfoLeft/avatar/vip");
        _rightVip = _right_bar.Find("UserInfoRight/avatar/vip");
        // The countdown lives on the right bar; MessageExcuteTimmer shows it and Update hides it.
        _timerObj = _right_bar.Find("Timerbg/Timer").gameObject;
        _timerText = _timerObj.transform.Find("Text").GetComponent<Text>();
        _endRoundBtn = _right_bar.Find("EndRoundBtn").GetComponent<Button>();
        // Listeners are added here once per scene load, and the bars are created fresh in this
        // method, so no handler is registered twice.
        _endRoundBtn.onClick.AddListener(OnClick_EndRound);
        _cancelBtn = _right_bar.Find("CancelBtn").GetComponent<Button>();
        _cancelBtn.onClick.AddListener(OnClick_CancelAction);
        _settingBtn = _right_bar.Find("SettingBtn").GetComponent<Button>();
        _settingBtn.onClick.AddListener(OnClick_SettingBtnClick);
        _leftbarAvatarBtn = _left_bar.Find("UserInfoLeft").GetComponent<Button>();
        _leftbarAvatarBtn.onClick.AddListener(OnClick_LeftAvatar);
        _rightbarAvatarBtn = _right_bar.Find("UserInfoRight").GetComponent<Button>();
        _rightbarAvatarBtn.onClick.AddListener(OnClick_RightAvatar);
        _oddDayTitle = _right_bar.Find("RoundDetail/OddRoundTitle/Text").GetComponent<Text>();
        _evenDayTitle = _right_bar.Find("RoundDetail/EvenRoundTitle/Text").GetComponent<Text>();
        _showRound = _right_bar.Find("RoundDetail/Round");
        _roundBg = _right_bar.Find("RoundDetail/RoundCard_bg");
        _roundCardRightBar = _right_bar.Find("RoundDetail/RoundCard");
    }

    /// <summary>
    /// Parses one server message. canoperate is applied first, even for messages that are ignored
    /// afterwards. A message without both userid and action is dropped. Timer, rejoin and give-up
    /// actions run at once, and gameplay actions go through the queue so that their animations do
    /// not overlap.
    /// </summary>
    public void ReceiveMessage(string message)
    {
        JsonData jsonData = JsonMapper.ToObject(message);
        if (jsonData.Keys.Contains("canoperate"))
        {
            MrJack_GameDefaultManager.Instance.Canoperate = (int) jsonData["canoperate"];
        }

        string userid = null;
        if (jsonData.Keys.Contains("userid"))
        {
            if (jsonData.Keys.Contains("action"))
            {
                string action = (string) jsonData["action"];
                // A game_end with overtype 5 skips the queue. Nulling the queue drops any pending
                // play, and later enqueues and EndMessageExcute calls do nothing.
                if (action == "game_end" && (int) jsonData["overtype"] == 5)
                {
                    _messageQueue = null;
                    GameEnd(jsonData);
                    return;
                }
                switch (action)
                {
                    // These three actions are accepted and ignored on the receiving side.
                    case "search_route_result":
                        break;
                    case "suspect_list":
                        break;
                    //数据同步指令
                    case "request_gameinfo":
                        break;
                    case "gameinfo":
                        // userid is read as a string and compared with the local id's ToString.
                        // Only the local player's own gameinfo triggers the rebuild.
                        userid = (string) jsonData["userid"];
                        if (userid == NetManager.Instance().userData.userid.ToString())
                        {
                            _resetGameData = jsonData;
                            // Reloading the scene destroys this instance; the snapshot survives in
                            // the static field and is applied by the new instance's Start.
                            SceneManager.LoadScene("MrJack");
                        }
                        break;
                    //游戏中指令
                    case "player_give_up":
                        // Only robot rooms react here. The play flags and the game manager
                        // instance are cleared and the room is left before the hall scene loads.
                        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
                        {
                            NetManager.Instance().userData.bIsGameEnd = false;
                            NetManager.Instance().userData.bIsPlaying = false;
                            MrJack_GameDefaultManager.Instance = null;
                            NetManager.Instance().RequestLeaveRoom();
                            SceneManager.LoadScene("Hall");
                        }
                        break;
                    case "allocation_role":
                    case "jack_choose_card":
                    case "system_allocation_card":
                    case "player_choosed_card":
                    case "move_chess":
                    case "search_route":
                    case "holmes_show_innocent_list":
                    case "holmes_choose_innocent":
                    case "gull_exchange":
                    case "goodlay_call_chess":
                    case "light_goodlay_call":
                    case "cancel_move":
                    case "end_round":
                    case "john_H_Waston_rotate":
                    case "game_end":
                        // With the queue nulled by a game end, these actions are dropped silently.
                        if (_messageQueue != null)
                        {
                            userid = (string) jsonData["userid"];
                            _messageQueue.Enqueue(jsonData);
                            // A handler starts immediately only if this message is the sole entry
                            // and nothing is running. Otherwise it waits until EndMessageExcute
                            // dequeues it, which adds a 0.5 s delay.
                            if (_messageQueue.Count == 1&&!_messageExcuting)
                            {
                                _messageExcuting = true;
                                StartCoroutine(MessageExcuteIEnumerator(_messageQueue.Dequeue(), userid,0));
                            }
                        }
                        break;
                    case "roomtimer":
                        // roomtimer messages bypass the queue, so the countdown updates even while
                        // a gameplay animation is still running.
                        MessageExcuteTimmer(jsonData);
                        break;
                    default: break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the countdown from timenum, shows the timer if it was hidden and arms Update.
    /// _totalTime is not reset here, so time already accumulated counts toward the first tick.
    /// </summary>
    private void MessageExcuteTimmer(JsonData data)
    {
        _timenum = (int) data["timenum"];
        _reloadTimenum = true;
        if (!_timerObj.activeSelf)
        {
            _timerObj.SetActive(true);
        }

        _timerText.text = _timenum.ToString();
    }

    /// <summary>
    /// 执行某条消息
    /// </summary>
    /// <param name="data">消息体</param>
    /// <param name="userid">消息发送者的id</param>
    private void MessageExcute(JsonData data, string userid)
    {
        // Runs one dequeued message. Some cases call EndMessageExcute themselves. allocation_role,
        // jack_choose_card, system_allocation_card, player_choosed_card, move_chess, the holmes
        // cases and gull_exchange do not call it in this method, so the queue stays blocked until
        // EndMessageExcute is called from elsewhere.
        string action = (string)data["action"];
        switch (action)
        {
            case "allocation_role":
                // The sender of allocation_role becomes Jack: matching the local id makes this
                // client Jack, and any other sender makes it Detective.
                if (userid == NetManager.Instance().userData.userid.ToString())
                {
                    MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Jack;
                }
                else
                {
                    MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Detective;
                }
                MrJack_PanelMainUIController.Instance.ShowVsPanel(data);
                break;
            case "jack_choose_card":
                // On day 1 round 1 this returns before playing a sound, changing state or
                // advancing the queue.
                if (MrJack_GameDefaultManager.Instance.CurrentDay == 1
                    && MrJack_GameDefaultManager.Instance.CurrentRound == 1)
                    return;
                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);
                // Day and round are forced to 1 here as the starting point of the match.
                MrJack_GameDefaultManager.Instance.CurrentDay = 1;
                MrJack_GameDefaultManager.Instance.CurrentRound = 1;
                ChessUnitKind jackChoose1 = (ChessUnitKind)(int)data["jack_choose_card"];
                MrJack_GameDefaultManager.Instance._jackChessUnitKind = jackChoose1;
                // Turning off raycasts on the innocent card list stops further clicks while the
                // chosen card plays its reveal.
                MrJack_UICardListController.Instance._innocentCardList.transform.Find("CardList")
                    .GetComponent<CanvasGroup>().blocksRaycasts = false;
                MrJack_UICardListController.Instance._innocentCardList.transform
                    .Find($"CardList/{jackChoose1}/back").GetComponent<MrJack_InnocentCardBack>()
                    .ReceiveChooseInnocentMessage(userid);
                MrJack_UICardListController.Instance.ChooseJackFinishHideInnocentCardList();
                break;
            case "system_allocation_card":
                // Both per-day card lists are rebuilt from game_cards, which must split into
                // exactly 8 entries. Entries 0–3 go to the odd-day list and 4–7 to the even-day
                // list; any other count throws ArgumentOutOfRangeException.
                MrJack_GameDefaultManager.Instance._oddRoundCardList.Clear();
                MrJack_GameDefaultManager.Instance._evenRoundCardList.Clear();
                string[] game_cardStringList1 = ((string)data["game_cards"]).Split(',');
                if (game_cardStringList1.Length == 8)
                {
                    for (var index = 0; index < game_cardStringList1.Length; index++)
                    {
                        ChessUnitKind gameCardItem = (ChessUnitKind)int.Parse(game_cardStringList1[index]);
                        if (index <= 3)
                        {
                            MrJack_GameDefaultManager.Instance._oddRoundCardList.Add(gameCardItem);
                        }
                        else
                        {
                            MrJack_GameDefaultManager.Instance._evenRoundCardList.Add(gameCardItem);
                        }
                    }

                    // The old right-bar cards are destroyed before the new deal is shown. Destroy
                    // is deferred to the end of the frame, so the children are still present
                    // during this call.
                    if (_roundCardRightBar.childCount != 0)
                    {
                        foreach (Transform child in _roundCardRightBar)
                        {
                            Destroy(child.gameObject);
                        }
                    }

                    MrJack_UICardListController.Instance.ShowAllocatedRoleCardList();
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }

                break;
            case "player_choosed_card":
                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);
                // The card kind arrives as an int and is cast to ChessUnitKind; its ToString must
                // match a child name under CardList for the Find to succeed.
                ChessUnitKind chooseCard = (ChessUnitKind)(int)data["player_choosed_card"];
                MrJack_UICardListController.Instance._roleCardList.transform
                    .Find($"CardList/{chooseCard}").GetComponent<MrJack_RoleCard>().ReceiveCardHadChoosed();
                break;
            case "move_chess":
                // Clearing the selected piece and the requesting flag here lets the next
                // search_route message display again.
                MrJack_ChessUnit._selectedChess = null;
                _moveChessMessageIsRequesting = false;
                Transform chooses = null;
                // Finds the first piece whose kind int equals move_chess. If none matches, chooses
                // stays null and the next step throws.
                foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
                {
                    if ((int) chessUnit.GetComponent<MrJack_ChessUnit>().chessUnitKind ==
                        (int) data["move_chess"])
                    {
                        chooses = chessUnit;
                        break;
                    }
                }

                // When IsGoodlayCall is 0 the selection effect is turned off; for a piece moved by
                // a Goodley call it is left as it is.
                if ((int) data["IsGoodlayCall"] == 0)
                {
                    chooses.Find("select_effect").gameObject.SetActive(false);
                }

                int target_position = (int) data["target_position"];
                // The move is replayed by the target map cell, found by child index
                // target_position under the map transform.
                MrJack_GameDefaultManager._mapTrans.GetChild(target_position)
                    .GetComponent<MrJack_MapUnit>().SyncMove(data);
                break;
            case "search_route":
                #region 控制移动范围显示

                // While a local move request is pending, the remote route display is skipped and
                // the queue simply advances.
                if (_moveChessMessageIsRequesting)
                {
                    EndMessageExcute();
                    break;
                }

                HideMessageBox();
                
                Transform chooseDesignate = null;
                foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
                {
                    if ((int) chessUnit.GetComponent<MrJack_ChessUnit>().chessUnitKind ==
                        (int) data["move_chess"])
                    {
                        chooseDesignate = chessUnit;
                        break;
                    }
                }

                // The piece's selection effect is shown and old highlights are cleared before
                // SyncRoute draws the route from the message's route_form and chess_kind.
                chooseDesignate.Find("select_effect").gameObject.SetActive(true);
                MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
                RouteForm route_form = (RouteForm) (int) data["route_form"];
                string chess_kind = (string) data["chess_kind"];
                chooseDesignate.GetComponent<MrJack_ChessUnit>().SyncRoute(route_form, chess_kind);

                EndMessageExcute();

                #endregion

                break;
            case "holmes_show_innocent_list":
                // Puts the player command into the Holmes-chooses-innocent state while the
                // innocent list is shown.
                MrJack_UICardListController.Instance.ShowInnocentCardList();
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.holmes_choose_innocent;
                break;
            case "holmes_choose_innocent":
                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);
                ChessUnitKind holmesChoose = (ChessUnitKind)(int)data["holmes_choose_innocent"];
                MrJack_UICardListController.Instance._innocentCardList.transform
                    .Find($"CardList/{holmesChoose}/back").GetComponent<MrJack_InnocentCardBack>()
                    .ReceiveChooseInnocentMessage(userid);
                // The chosen card is removed and the list hidden after 2 seconds, which gives the
                // reveal time to show.
                StartCoroutine(DelayRemoveChooseInnocentCard(holmesChoose));
                break;
            case "gull_exchange":
                HideMessageBox();
                Transform chooseGullExchange = null;
                foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
                {
                    if ((int) chessUnit.GetComponent<MrJack_ChessUnit>().chessUnitKind ==
                        (int) data["move_chess"])
                    {
                        chooseGullExchange = chessUnit;
                        break;
                    }
                }

                // The Gull swap is carried out by the matched piece. If no piece kind equals
                // move_chess this throws.
                chooseGullExchange.GetComponent<MrJack_ChessUnit>().GullExchangeRole();
                break;
            case "goodlay_call_chess":

                // The called piece's click is replayed only while PanelMask is active; otherwise
                // this message only advances the queue.
                if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                {
                    ChessUnitKind chooseGoodlay =
                        (ChessUnitKind)(int)data["goodlay_call_chess"];
                    MrJack_GameDefaultManager._chessTrans.Find(chooseGoodlay.ToString()).GetComponent<MrJack_ChessUnit>()
                        .ChessClickWithData(data);
                }

                EndMessageExcute();
                break;
            case "light_goodlay_call":
                MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
                // Rebuilds the piece's three step lists as map-cell transforms from the message's
                // indices on a fresh MrJack_HexAStar, then has the piece light the steps list.
                if (data["steps"] != null)
                {
                    List<int> _intSteps=new List<int>();
                    for (int i = 0; i < data["steps"].Count; i++)
                    {
                        _intSteps.Add((int)data["steps"][i]);
                    }
                    Transform chosseRoleTrans = null;
                    foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
                    {
                        if ((int) chessUnit.GetComponent<MrJack_ChessUnit>().chessUnitKind ==
                            (int) data["move_chess"])
                        {
                            chosseRoleTrans = chessUnit;
                            break;
                        }
                    }
                    MrJack_ChessUnit role=chosseRoleTrans.GetComponent<MrJack_ChessUnit>();
                    // A new path-finder instance replaces the piece's old one, so none of its
                    // previous step lists carry over.
                    role._hexAStar=new MrJack_HexAStar();                    
                    if (data["first_steps"] != null)
                    {
                        if (role._hexAStar._firstSteps==null)
                        {
                            role._hexAStar._firstSteps=new List<Transform>();
                        }
                        else
                        {
                            role._hexAStar._firstSteps.Clear();
                        }
                        for (int i = 0; i < data["first_steps"].Count; i++)
                        {
                            role._hexAStar._firstSteps.Add(MrJack_GameDefaultManager._mapTrans.GetChild((int) data["first_steps"][i]));
                        }
                    }
                    if (data["second_steps"] != null)
                    {
                        if (role._hexAStar._secondSteps==null)
                        {
                            role._hexAStar._secondSteps=new List<Transform>();
                        }
                        else
                        {
                            role._hexAStar._secondSteps.Clear();
                        }
                        for (int i = 0; i < data["second_steps"].Count; i++)
                        {
                            role._hexAStar._secondSteps.Add(MrJack_GameDefaultManager._mapTrans.GetChild((int) data["second_steps"][i]));
                        }
                    }
                    if (data["third_steps"] != null)
                    {
                        if (role._hexAStar._thirdSteps==null)
                        {
                            role._hexAStar._thirdSteps=new List<Transform>();
                        }
                        else
                        {
                            role._hexAStar._thirdSteps.Clear();
                        }
                        for (int i = 0; i < data["third_steps"].Count; i++)
                        {
                            role._hexAStar._thirdSteps.Add(MrJack_GameDefaultManager._mapTrans.GetChild((int) data["third_steps"][i]));
                        }
                    }
                    role.SyncLight(_intSteps,chosseRoleTrans);
                }
                EndMessageExcute();
                break;
            case "cancel_move":
                // SyncCancelMove restores the piece first; the queue is advanced only afterwards.
                SyncCancelMove(data);
                EndMessageExcute();
                break;
            case "john_H_Waston_rotate":
                int angle_index = (int)data["john_H_Waston_angle_index"];
                Transform rotates = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");
                rotates.gameObject.SetActive(true);
                // The angle index chooses which RotateAngle child replays its button click; the
                // rotate UI is shown first so that child is active.
                rotates.GetChild(angle_index).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                EndMessageExcute();
                break;
            case "end_round":
                // EndRound advances the queue itself, possibly after several seconds of day-change
                // toasts.
                EndRound(data);
                break;
            case "game_end":
                GameEnd(data);
                EndMessageExcute();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 使用overtype 来区分是哪种结束游戏
    /// </summary>
    private void GameEnd(JsonData data)
    {
        // Shows the end window only when both winner and overtype are present; if either is
        // missing it returns without showing anything. Reward strings are built per player from
        // keys suffixed with the local user id.
        int winner;
        if (data.Keys.Contains("winner"))
        {
            winner = (int) data["winner"];
        }
        else
        {
            return;
        }

        int overType;
        if (data.Keys.Contains("overtype"))
        {
            overType = (int) data["overtype"];
        }
        else
        {
            return;
        }

        bool _isWin;
        // winner 0 counts as a win for the Jack player, and any other value as a win for the
        // detective. For example, a detective receiving winner 1 gets _isWin true.
        if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
        {
            if (winner == 0)
            {
                _isWin = true;
            }
            else
            {
                _isWin = false;
            }
        }
        else
        {
            if (winner == 0)
            {
                _isWin = false;
            }
            else
            {
                _isWin = true;
            }
        }

        string playerId = NetManager.Instance().userData.userid.ToString();
        // Slot 0 holds exp, slot 1 gold and slot 2 stand. A slot whose key is absent stays null.
        string[] _dealValus = new string[3];
        if (data.Keys.Contains("exp_" + playerId))
        {
            int exp = (int) data["exp_" + playerId];
            _dealValus[0] = "+" + (exp).ToString();
        }

        if (data.Keys.Contains("gold_" + playerId))
        {
            int gold = (int) data["gold_" + playerId];
            _dealValus[1] = "+" + (gold).ToString();
        }

        if (data.Keys.Contains("stand_" + playerId))
        {
            int stand = (int) data["stand_" + playerId];
            // Mathf.Abs(stand) == stand holds for zero and positive values, so 5 gives "+5", 0
            // gives "+0" and -3 gives "-3".
            _dealValus[2] = ((Mathf.Abs(stand) == stand) ? "+" : "") + stand.ToString();
        }

        MrJack_GameMainLogic.ShowGameEndWindow(_isWin, _dealValus,(EndMode)overType);
        MrJack_PanelMainUIController.Instance._speakBtn.gameObject.SetActive(false);
        MrJack_PanelMainUIController.Instance._louderBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies the server's end_round. It locks every piece and both buttons, clears the Goodley
    /// and Gull flags, and takes the new day and round from the message. For days below 9 it then
    /// greys the finished card, updates the day titles and markers, and starts either the next
    /// round or the day-change sequence.
    /// </summary>
    private void EndRound(JsonData data)
    {
        HideMessageBox();
        // Every piece stops blinking and becomes non-interactive until the next round's card
        // choice activates one again.
        foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
        {
            chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
            chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = false;
        }

        MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
        MrJack_GameDefaultManager.Instance._gullExchangeRole = false;

        if (_endRoundBtn)
        {
            _endRoundBtn.interactable = false;
        }

        if (_cancelBtn)
        {
            _cancelBtn.interactable = false;
        }

        // Day and round are written before ShadowRightBarCard and the marker logic, because both
        // read the new values.
        MrJack_GameDefaultManager.Instance.CurrentDay = (int) data["day"];
        MrJack_GameDefaultManager.Instance.CurrentRound = (int) data["round"];
        // Day 9 and above skip all board updates and only advance the queue.
        if ((int) data["day"] < 9)
        {
            int currentDay = (int) data["day"];
            int currentRound = (int) data["round"];
            ShadowRightBarCard();
            // Titles change only on odd days. currentDay / 2 maps days 1, 3, 5 and 7 to cases 0–3,
            // so each title pair covers an odd day and the even day after it.
            if (currentDay % 2 == 1)
            {
                switch (currentDay / 2)
                {
                    case 0:
                        _oddDayTitle.text = "第一天";
                        _evenDayTitle.text = "第二天";
                        break;
                    case 1:
                        _oddDayTitle.text = "第三天";
                        _evenDayTitle.text = "第四天";
                        break;
                    case 2:
                        _oddDayTitle.text = "第五天";
                        _evenDayTitle.text = "第六天";
                        break;
                    case 3:
                        _oddDayTitle.text = "第七天";
                        _evenDayTitle.text = "第八天";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Uses the same slot formula as the right-bar cards. Odd days give round - 1 (0–3) and
            // even days give 4 + round - 1 (4–7); for example day 2 round 1 gives 4.
            int showOnRoundCount = Mathf.Abs((int) data["day"] % 2 - 1) * 4 + (int) data["round"] - 1;
            // True for rounds 2–3 of odd days and rounds 1 and 4 of even days, which get the Jack
            // marker. For example, odd day round 1 gives true XOR true, which is false, so it gets
            // the police marker.
            if ((int) data["round"] % 3 == 1 ^ (int) data["day"] % 2 == 1)
            {
                _showRound.GetChild(showOnRoundCount).GetComponent<Image>()
                    .sprite = _iconJackGreen;
                // In this branch the slot is 1, 2, 4 or 7, so the previous slot is never negative.
                // That previous marker turns blue in the same colour family it had.
                _showRound.GetChild(showOnRoundCount - 1).GetComponent<Image>()
                    .sprite = _showRound.GetChild(showOnRoundCount - 1).GetComponent<Image>().sprite == _iconJackGreen
                        ? _iconJackBlue
                        : _iconPoliceBlue;
            }
            else
            {
                _showRound.GetChild(showOnRoundCount).GetComponent<Image>()
                    .sprite = _iconPoliceGreen;
                // The police branch covers slots 0, 3, 5 and 6. For slot 0 (odd day round 1) the
                // index would be -1, so marker 7, the last slot of the previous pair, is dimmed
                // instead.
                _showRound.GetChild(showOnRoundCount - 1 > 0 ? showOnRoundCount - 1 : 7).GetComponent<Image>()
                        .sprite = _showRound.GetChild(showOnRoundCount - 1 > 0 ? showOnRoundCount - 1 : 7)
                        .GetComponent<Image>().sprite ==
                    _iconJackGreen
                        ? _iconJackBlue
                        : _iconPoliceBlue;
            }

            // isAddedDay 1 means a new day began. The expose flag is recomputed and stored, and
            // the light-removal sequence takes over the rest of the round start.
            if ((int) data["isAddedDay"] == 1)
            {
                bool exposeFlag = MrJack_GameMainLogic.JackExposeFlag();
                MrJack_GameMainLogic.ChangeExposeFlag(exposeFlag);
                MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = exposeFlag;
                // TakeAwayLight leads through ToastDayEnd to ToastEndBeginLastDay, which calls
                // EndMessageExcute, so the queue resumes only after those delays.
                TakeAwayLight(exposeFlag);
            }
            else
            {
                // At round 1 an even day deals its cards. An odd day requests a system allocation
                // only while PanelMask is inactive.
                if (MrJack_GameDefaultManager.Instance.CurrentRound == 1)
                {
                    if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 0)
                    {
                        MrJack_UICardListController.Instance.EvenRoundDealCards();
                    }
                    else if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                    {
                        MrJack_GameDefaultManager.Instance.Player_CMD = CMD.system_allocation_card;
                    }
                }

                // These two calls set up whose turn it is and the mask for the new round, and only
                // then is the next queued message allowed to run.
                MrJack_GameMainLogic.RoundEndGameFlowLogicControl();
                MrJack_GameMainLogic.RoundEndMaskControl();
                EndMessageExcute();
            }

        }
        else
        {
            EndMessageExcute();
        }
    }

    /// <summary>
    /// Reached by Invoke from ToastDayEnd. It runs the same round-start steps as EndRound's
    /// non-day-change branch, after the day-change toasts have been shown.
    /// </summary>
    private void ToastEndBeginLastDay()
    {
        if (MrJack_GameDefaultManager.Instance.CurrentRound == 1)
        {
            if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 0)
            {
                MrJack_UICardListController.Instance.EvenRoundDealCards();
            }
            else if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
            {
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.system_allocation_card;
            }
        }

        MrJack_GameMainLogic.RoundEndGameFlowLogicControl();
        MrJack_GameMainLogic.RoundEndMaskControl();
        EndMessageExcute();
    }

    /// <summary>
    /// Removes a child named MessageBox from the popup panel, if one exists, and hides the popup
    /// layer. With no such child nothing changes.
    /// </summary>
    void HideMessageBox()
    {
        if (MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.childCount > 0)
        {
            if (MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.Find("MessageBox") != null)
            {
                Destroy(MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.Find("MessageBox")
                    .gameObject);
                MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
            }
        }
    }

    /**
	 * 展示本局身份是什么阵营 */
    public void ToastRole(JsonData data)
    {
        // jack_cards must split into exactly 8 kinds. These become RoleChessList and the innocent
        // cards; otherwise the role toast is skipped and the queue advanced.
        string[] newRoleListStingList = ((string) data["jack_cards"]).Split(',');

        MrJack_GameDefaultManager.Instance.RoleChessList.Clear();
        if (newRoleListStingList.Length == 8)
        {
            foreach (var item in newRoleListStingList)
            {
                MrJack_GameDefaultManager.Instance.RoleChessList.Add((ChessUnitKind) int.Parse(item));
            }

            MrJack_UICardListController.Instance._innocentCardListScript.AddInnocentCard();

            string _msgBoxStrHead = null;
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                _msgBoxStrHead = "本局你的身份是: 杰克";
                // The left avatar gets the opponent's role icon and the right avatar the local
                // role, so each side shows the opposite colour to the other.
                _left_bar.Find("UserInfoLeft/avatar/role")
                    .GetComponent<Image>().sprite = _iconPoliceGreen;
                _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>()
                    .sprite = _iconJackGreen;
            }
            else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
            {
                _msgBoxStrHead = "本局你的身份是: 警探";
                _left_bar.Find("UserInfoLeft/avatar/role")
                    .GetComponent<Image>().sprite = _iconJackGreen;
                _right_bar.Find("UserInfoRight/avatar/role")
                    .GetComponent<Image>().sprite = _iconPoliceGreen;
            }
            else
            {
                _msgBoxStrHead = "出错了";
            }

            // The identity text stays up for 2 seconds, the same delay ShowInnocentCardList waits
            // before showing the card list.
            MrJack_PanelMainUIController.Instance.ShowIdentityMsg(_msgBoxStrHead, 2f);
            StartCoroutine(ShowInnocentCardList());
        }
        else
        {
            EndMessageExcute();
        }
    }

    /// <summary>
    /// After 2 seconds it sets the Jack-chooses-card command and shows the innocent list. It hides
    /// the mask for Jack so Jack can pick a card, and shows it for the detective so the detective
    /// cannot.
    /// </summary>
    IEnumerator ShowInnocentCardList()
    {
        yield return new WaitForSeconds(2f);
        MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_card;
        MrJack_UICardListController.Instance.ShowInnocentCardList();
        if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
        {
            MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        }
        else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
        {
            MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        }
    }

    IEnumerator AfterRoundEndCheckExpose()
    {
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Runs 2 seconds after Holmes's choice so that the card's reveal is seen before it is removed
    /// and the list closed.
    /// </summary>
    IEnumerator DelayRemoveChooseInnocentCard(ChessUnitKind chessUnitKind)
    {
        yield return new WaitForSeconds(2f);
        MrJack_UICardListController.Instance._innocentCardList.GetComponent<MrJack_InnocentCardList>()
            .RemoveChooseCard(chessUnitKind);
        MrJack_UICardListController.Instance.HideInnocentCardList();
    }

    /// <summary>
    /// Delays a handler by time seconds. It is 0 for a message started straight from ReceiveMessage
    /// and 0.5 for one dequeued by EndMessageExcute.
    /// </summary>
    IEnumerator MessageExcuteIEnumerator(JsonData data, string userid, float time)
    {
        yield return new WaitForSeconds(time);
        MessageExcute(data, userid);
    }

    /// <summary>
    /// Called through the static role-card event when a round card is picked. It moves the picked
    /// card into the current round's slot on the right bar, then makes the matching board piece
    /// interactive and clicks it.
    /// </summary>
    void FinishChoose(ChessUnitKind selectChessUnitKind)
    {
        // Right-bar cards are named by ChessUnitKind.ToString, which is why their names can be
        // compared with the picked kind.
        if (_roundCardRightBar
                .GetChild(Mathf.Abs(MrJack_GameDefaultManager.Instance.CurrentDay % 2 - 1) * 4 +
                          MrJack_GameDefaultManager.Instance.CurrentRound - 1)
                .name != selectChessUnitKind.ToString())
        {
            // If the picked card is not found among the children, nothing is swapped and
            // FinishChooseEnd is never set here.
            for (int i = 0; i < _roundCardRightBar.childCount; i++)
            {
                //此处拿到之前的第一张牌和玩家此时选中的牌交换位置
                if (_roundCardRightBar.GetChild(i).name == selectChessUnitKind.ToString())
                {
                    Transform _firstRoleCard = _roundCardRightBar.GetChild(
                        Mathf.Abs(MrJack_GameDefaultManager.Instance.CurrentDay % 2 - 1) * 4 +
                        MrJack_GameDefaultManager.Instance.CurrentRound - 1);
                    Transform _chooseRoleCard = _roundCardRightBar.GetChild(i);
                    int _firstRoleCard_Index = _firstRoleCard.GetSiblingIndex();
                    int _chooseRoleCard_Index = _chooseRoleCard.GetSiblingIndex();

                    // Sibling indices are swapped so the child order matches the new slots, and
                    // the two positions are swapped by 1-second tweens.
                    _firstRoleCard.SetSiblingIndex(_chooseRoleCard_Index);
                    _chooseRoleCard.SetSiblingIndex(_firstRoleCard_Index);
                    // Both target positions are read when the tweens are created, before either
                    // card has moved, so each card heads to the other's old spot.
                    _firstRoleCard.DOLocalMove(_chooseRoleCard.localPosition, 1f).OnComplete(() => { });
                    _chooseRoleCard.DOLocalMove(_firstRoleCard.localPosition, 1f)
                        .OnComplete(() => { MrJack_RoleCard.FinishChooseEnd = true; });
                    break;
                }
            }
        }
        else
        {
            // When the picked card already sits in the current slot, no animation runs and the
            // flag is set at once.
            MrJack_RoleCard.FinishChooseEnd = true;
        }

        //激活棋盘上对应的棋子
        foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
        {
            // The click is replayed on the piece whose kind matches the picked card, after its
            // interactable flag has been set.
            MrJack_ChessUnit _chessUnit = chessUnit.gameObject.GetComponent<MrJack_ChessUnit>();
            if (_chessUnit.chessUnitKind == selectChessUnitKind)
            {
                chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                _chessUnit.ChessClick();
            }
        }
    }

    public bool CanUndo()
    {
        return _commandManager.IsUndoAvailable();
    }

    public void Undo()
    {
        _commandManager.Undo();
    }

    /// <summary>
    /// Removes cleared suspects first. Then, for days 2–5, it flies light1 to light4 off the board.
    /// After that it shows the Jack exposed or hidden message and, 2 seconds later, the day-end
    /// toast. On other days only the messages are shown.
    /// </summary>
    public void TakeAwayLight(bool JackExposeFlag)
    {
        RemoveCardOnSuspectList();
        GameObject light_ = null;
        string msg = JackExposeFlag ? "杰克暴露中" : "杰克隐藏中";
        // CurrentDay has already been set to the new day by EndRound, so day 2 removes light1 and
        // day 5 removes light4.
        switch (MrJack_GameDefaultManager.Instance.CurrentDay)
        {
            case 2:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject;
                break;
            case 3:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject;
                break;
            case 4:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject;
                break;
            case 5:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light4").gameObject;
                break;
            default:
                break;
        }

        if (light_ != null)
        {
            // The destroy and toasts run only in the animation's callback, about 3 seconds later,
            // and only if some map cell holds this light as its _putOnObject.
            RemoveChessOnMapUnit(light_, delegate
            {
                Destroy(light_);
                if (msg != null)
                {
                    MrJack_PanelMainUIController.Instance.ShowUIMsgBox(msg, 1f);
                    // Invoke looks these methods up by name as strings, so renaming ToastDayEnd or
                    // ToastEndBeginLastDay stops the sequence without a compile error.
                    Invoke("ToastDayEnd", 2f);
                }
            });
        }
        else
        {
            MrJack_PanelMainUIController.Instance.ShowUIMsgBox(msg, 1f);
            Invoke("ToastDayEnd", 2f);
        }
    }

    /// <summary>
    /// Shows CurrentDay - 1 as the day that ended; for example, entering day 3 announces day 2. Two
    /// seconds later ToastEndBeginLastDay starts the round.
    /// </summary>
    private void ToastDayEnd()
    {
        MrJack_PanelMainUIController.Instance.ShowUIMsgBox(
            "第 " + (MrJack_GameDefaultManager.Instance.CurrentDay - 1).ToString() + " 天结束", 1f);
        Invoke("ToastEndBeginLastDay", 2f);
    }

    /// <summary>
    /// Finds the map cell that holds obj as its _putOnObject and clears that link. It then plays
    /// the removal: move to _mapRoot while scaling to 2 over 1.5 s, a further 1 s move, and a 0.5 s
    /// fade, and only then the callback. If no cell holds obj, no tween and no callback run.
    /// </summary>
    void RemoveChessOnMapUnit(GameObject obj, TweenCallback callback)
    {


        foreach (Transform child in MrJack_GameDefaultManager._mapTrans)
        {
            MrJack_MapUnit map = child.GetComponent<MrJack_MapUnit>();
            if (map._putOnObject == obj)
            {
                map._putOnObject = null;
                // Making obj the last sibling draws it above the other pieces while it grows and
                // flies.
                obj.transform.SetAsLastSibling();
                Sequence seq = DOTween.Sequence();
                seq.Append(obj.transform.DOMove(_mapRoot.position, 1.5f));
                seq.Insert(0, obj.transform.DOScale(2f, 1.5f));
                seq.Append(obj.transform.DOMove(_mapRoot.position, 1f));
                seq.Append(obj.GetComponent<Image>().DOFade(0f, .5f));
                seq.AppendCallback(callback);
                break;
            }
        }
    }

    /// <summary>
    /// Asks the game logic for the kinds to drop given the current expose flag. It removes each of
    /// those still present in the left-bar suspect list, greys their board pieces, and sends the
    /// same kinds with the flag to the room.
    /// </summary>
    void RemoveCardOnSuspectList()
    {
        bool _jackExposeFlag = MrJack_GameMainLogic.JackExposeFlag();
        var exclude_list = MrJack_GameMainLogic.ChessExposeStateList(_jackExposeFlag);
        var transform = _left_bar.Find("Suspect/SuspectList");
        foreach (ChessUnitKind unit in exclude_list)
        {
            if (transform.Find(unit.ToString()) != null)
            {
                // DestroyImmediate removes the card now rather than at frame end, so later Find
                // calls in the same frame no longer see it.
                DestroyImmediate(transform.Find(unit.ToString()).gameObject);
                ChangeChessPic(unit);
            }
        }
        // The string sent is built from the full list returned by ChessExposeStateList, including
        // kinds that were already gone from the suspect list.
        SendSuspectListString(ReturnSuspectListString(exclude_list), _jackExposeFlag);
    }

    public void ChangeChessPic(ChessUnitKind chessUnitKind)
    {
        foreach (Transform chess_p in MrJack_GameDefaultManager._chessTrans)
        {
            var unit_p = chess_p.GetComponent<MrJack_ChessUnit>();
            if (chessUnitKind == unit_p.chessUnitKind)
            {
                if (!unit_p._isExclude)
                {
                    unit_p._isExclude = true;
                    // Each piece is greyed only once, tracked by _isExclude. Only kinds whose enum
                    // value lies from Sherlock_Holmes to Jeremy_Bert inclusive (the eight
                    // characters) swap to the gray icon.
                    if (unit_p._grayIcon != null && (int) chessUnitKind >= (int) ChessUnitKind.Sherlock_Holmes &&
                        (int) chessUnitKind <= (int) ChessUnitKind.Jeremy_Bert)
                        chess_p.GetComponent<Image>().sprite = unit_p._grayIcon;
                }
            }
        }
    }

    /// <summary>
    /// Sends a suspect_list room message whose jack_expose field is 1 when the flag is true and 0
    /// otherwise.
    /// </summary>
    void SendSuspectListString(string str, bool jack_expose)
    {
        JsonData jsonData = new JsonData();
        jsonData["action"] = "suspect_list";
        jsonData["suspect_list"] = str;
        if (jack_expose)
            jsonData["jack_expose"] = 1;
        else
            jsonData["jack_expose"] = 0;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }

    /// <summary>
    /// Joins the kind ints of the list's children with commas and no trailing comma; children of
    /// kinds 3 and 5 give "3,5". No children give "".
    /// </summary>
    string ReturnSuspectListString(Transform list)
    {
        string str = "";

        for (int i = 0; i < list.childCount; i++)
        {
            int unitKind = (int) list.GetChild(i).GetComponent<MrJack_CardLongPressScaleTool>().chessUnitKind;
            if (i == list.childCount-1)
            {
                str += $"{unitKind}";
            }
            else
            {
                str += $"{unitKind},";
            }
        }
        return str;
    }
    
    /// <summary>
    /// Appends "kind," for each entry, then strips the last character, so [2, 7] gives "2,7". An
    /// empty list returns "" with nothing removed.
    /// </summary>
    string ReturnSuspectListString(List<ChessUnitKind> list)
    {
        string str = "";
        foreach (ChessUnitKind card in list)
        {
            str += $"{(int) card},";
        }
        if (str.Length > 0)
        {
            str = str.Remove(str.Length-1);
        }
        return str;
    }

    public void OnClick_SettingBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        MrJack_PanelMainUIController.Instance.ShowGameOptionsPanel();
    }

    private void ReJoinRoom()
    {
    }

    /// <summary>
    /// The local round counters are advanced before sending, so the message carries the next day
    /// and round. Both buttons are then disabled until they are re-enabled elsewhere.
    /// </summary>
    public void OnClick_EndRound()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        SendEndRoundMessage(RoundControlReturnIsAddedDay());
        CancelBtnUnable();
        EndRoundBtnUnable();
    }

    /// <summary>
    /// Sends end_round with the current day and round, which RoundControlReturnIsAddedDay has
    /// already advanced, and with the isAddedDay flag.
    /// </summary>
    static void SendEndRoundMessage(int isAddedDay)
    {
        JsonData jsonData = new JsonData();
        jsonData["action"] = "end_round";
        jsonData["day"] = MrJack_GameDefaultManager.Instance.CurrentDay;
        jsonData["round"] = MrJack_GameDefaultManager.Instance.CurrentRound;
        jsonData["isAddedDay"] = isAddedDay;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }

    void RoundEndCallBack()
    {
        MrJack_GameDefaultManager.Instance._mapScript.EndRoundBtnUnable();
    }

    /// <summary>
    /// Rounds run 1–4 within a day. Round 2 becomes 3 and returns 0, while round 4 wraps to round 1
    /// of the next day and returns 1; for example day 1 round 4 becomes day 2 round 1.
    /// </summary>
    int RoundControlReturnIsAddedDay()
    {
        if (MrJack_GameDefaultManager.Instance.CurrentRound != 4)
        {
            MrJack_GameDefaultManager.Instance.CurrentRound += 1;
            return 0;
        }
        else
        {
            MrJack_GameDefaultManager.Instance.CurrentRound = 1;
            MrJack_GameDefaultManager.Instance.CurrentDay += 1;
            return 1;
        }
    }

    public void EndRoundBtnEnable()
    {
        _endRoundBtn.interactable = true;
    }

    public void EndRoundBtnUnable()
    {
        _endRoundBtn.interactable = false;
    }

    /// <summary>
    /// The end-round button is disabled before the undo, so the round cannot be ended while the
    /// undone state is being restored.
    /// </summary>
    void OnClick_CancelAction()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        EndRoundBtnUnable();
        _commandManager.Undo();
    }

    /// <summary>
    /// The cancel button is enabled only while PanelMask is inactive; with the mask showing the
    /// call does nothing.
    /// </summary>
    public void CancelBtnEnable()
    {
        if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            _cancelBtn.interactable = true;
        }
    }

    public void CancelBtnUnable()
    {
        _cancelBtn.interactable = false;
    }

    /// <summary>
    /// Applies an opponent's or own cancel_move. It puts the piece back on start_num, moves the
    /// occupancy link from end_num to start_num, re-enables the piece and clears highlights, then
    /// redoes each kind's follow-up step.
    /// </summary>
    private void SyncCancelMove(JsonData data)
    {
        MrJack_ChessUnit._selectedChess = null;
        Transform chooseDesignate = null;
        foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
        {
            if ((int) chessUnit.GetComponent<MrJack_ChessUnit>().chessUnitKind == (int) data["move_chess"])
            {
                chooseDesignate = chessUnit;
                break;
            }
        }

        MrJack_ChessUnit chess = chooseDesignate.GetComponent<MrJack_ChessUnit>();
        // start_num and end_num are child indices of the map transform, the same indexing used by
        // move_chess targets.
        MrJack_MapUnit startMapUnit = MrJack_GameDefaultManager._mapTrans.GetChild((int) data["start_num"]).GetComponent<MrJack_MapUnit>();
        MrJack_MapUnit endMapUnit = MrJack_GameDefaultManager._mapTrans.GetChild((int) data["end_num"]).GetComponent<MrJack_MapUnit>();
        chess.transform.localPosition = startMapUnit.transform.localPosition;
        //显示选中图片
        chess.transform.Find("select_effect").gameObject.SetActive(true);
        chess.chessUnitXYZ = startMapUnit.mapUnitXYZ;
        chess._standAtMapTransform = startMapUnit.transform;
        startMapUnit._standOnRole = chess.gameObject;
        endMapUnit._standOnRole = null;

        chess.GetComponent<MrJack_ChessUnit>()._interactable = true;

        MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
        // Resetting this flag lets the piece move again after the undo.
        MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;

        MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);

        switch (chess.chessUnitKind)
        {
            case ChessUnitKind.Sergeant_Goodley:
            case ChessUnitKind.John_Smith:
            case ChessUnitKind.Inspector_Lestrade:
            case ChessUnitKind.Jeremy_Bert:
                if (chess.chessUnitKind == ChessUnitKind.Sergeant_Goodley)
                {
                    MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
                }
                // When _usingSkillFirst is false, every other piece is locked and stops blinking,
                // and the flag is set to true inside that loop. Otherwise this piece is locked,
                // and only the client that sent the cancel recomputes and sends a new route.
                if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                {
                    foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
                    {
                        if (chessUnit.name == chess.name)
                        {
                            continue;
                        }
                        chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = false;
                        chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                }
                else
                {
                    chess.GetComponent<MrJack_ChessUnit>()._interactable = false;
                    if ((string) data["userid"] == NetManager.Instance().userData.userid.ToString())
                    {
                        chess._hexAStar.SearchRoute();
                        chess.SendSearchRouteMessage();
                    }
                }
                break;
            // Miss Stealthy and Watson recompute and send a route on every client that handles
            // this cancel, with no check on who sent it.
            case ChessUnitKind.Miss_Stealthy:
                chess._hexAStar.SearchRoute();
                chess.SendSearchRouteMessage();
                break;
            case ChessUnitKind.John_H_Watson:
                // The Watson undo hides the rotate choices, puts the piece back at sibling index 8
                // and restores the half-transparent tint on each cell in the Watson expose list.
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle").gameObject.SetActive(false);
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson").SetSiblingIndex(8);
                foreach (Transform t in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
                {
                    t.Find("highlight_img").GetComponent<Image>().color = new Color(1f, 182f / 255f, 182f / 255f, 0.5f);
                }
                chess._hexAStar.SearchRoute();
                chess.SendSearchRouteMessage();
                break;
            case ChessUnitKind.Sherlock_Holmes:
                break;
        }

        // A visible PanelMask marks the client that sees the opponent's undo, so only that client
        // shows the message naming the piece.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            string cancelMoveRole =
                MrJack_GameMainLogic.ReturnChineseName(chess.GetComponent<MrJack_ChessUnit>().chessUnitKind);
            MrJack_PanelMainUIController.Instance.ShowUIMsgBox(
                "对手撤回了" + cancelMoveRole + "的移动", 1f);
        }
    }

    /// <summary>
    /// Maps an angle to a RotateAngle child by (angle - 30) / 60, so 30 selects child 0 and 330
    /// child 5. Any other value is ignored.
    /// </summary>
    public void RedrawWatsonAngle(int angle)
    {
        Transform rotateParent = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");

        switch (angle)
        {
            case 30:
                rotateParent.GetChild(0).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 90:
                rotateParent.GetChild(1).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 150:
                rotateParent.GetChild(2).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 210:
                rotateParent.GetChild(3).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 270:
                rotateParent.GetChild(4).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 330:
                rotateParent.GetChild(5).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Creates a round card under the right bar and places it at the world position of background
    /// slot rightBarCardNum.
    /// </summary>
    public void AddCardToRightBar(string cardName, int rightBarCardNum)
    {
        GameObject card = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetRoundCardPrefab(cardName));
        card.transform.SetParent(_roundCardRightBar, false);
        card.transform.position = _roundBg.GetChild(rightBarCardNum).position;
        // Naming the card after its kind string is what FinishChoose relies on when it matches a
        // picked card by name.
        card.name = cardName;
    }

    /// <summary>
    /// Clears the right-bar cards only on round 1 of an odd day. Destroy is deferred, so childCount
    /// is unchanged until the frame ends.
    /// </summary>
    private void DestoryRightBarCard()
    {
        if (MrJack_GameDefaultManager.Instance.CurrentRound == 1 &&
            MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1)
        {
            if (_roundCardRightBar.childCount != 0)
            {
                foreach (Transform child in _roundCardRightBar)
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Greys the card of the round just finished; it is skipped on round 1 of an odd day, which has
    /// no earlier card in the pair.
    /// </summary>
    private void ShadowRightBarCard()
    {
        if (!(MrJack_GameDefaultManager.Instance.CurrentRound == 1 &&
              MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1)) //不是第一张牌才触发
        {
            Transform card = null;
            if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1)
            {
                // On an odd day the finished card is at CurrentRound - 2; for example, round 3
                // greys slot 1.
                card = _roundCardRightBar.GetChild(MrJack_GameDefaultManager.Instance.CurrentRound - 1 - 1);
            }
            else
            {
                // On an even day the finished card is at round + childCount / 2 - 2. With 8 cards,
                // round 1 greys slot 3 (the odd day's last card) and round 2 greys slot 4.
                card = _roundCardRightBar.GetChild(MrJack_GameDefaultManager.Instance.CurrentRound +
                                                   _roundCardRightBar.childCount / 2 - 1 - 1);
            }

            card.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }

    /// <summary>
    /// Undoes what Start set up: it clears the robot-room flag, kills all DOTween tweens, removes
    /// the static event handler, stops coroutines, restores the screen-sleep setting and stops the
    /// music.
    /// </summary>
    private void OnDestroy()
    {
        MrJack_GameDefaultManager.Instance.isRobotRoom = false;
        DOTween.Clear();
        MrJack_RoleCard._finishChoose -= FinishChoose;
        StopAllCoroutines();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        if (MrJack_SoundManager.instance)
        {
            MrJack_SoundManager.instance.StopBackgroundMusic();
        }
    }
    
    /// <summary>
    /// Advances the message queue. It starts the next message after a 0.5 s delay, or marks
    /// execution finished when none is waiting. With a null queue it does nothing.
    /// </summary>
    public void EndMessageExcute()
    {
        if (_messageQueue != null)
        {
            if (_messageQueue.Count != 0)
            {
                JsonData jsonData = _messageQueue.Dequeue();
                var userid = (string) jsonData["userid"];
                StartCoroutine(MessageExcuteIEnumerator(jsonData, userid,.5f));
            }
            else
            {
                _messageExcuting = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole match from a gameinfo snapshot. It sets roles and avatars, the Jack card,
    /// the round cards and picks, the markers, day and round, the expose flag, the suspect list,
    /// piece positions and remaining lights. Last of all it applies the pending step, and it clears
    /// the stored snapshot.
    /// </summary>
    public void ResetGameWithData(JsonData data)
    {
        // jack_name holds the Jack player's user id as a string; it is compared with the local id
        // to choose the role.
        string jackName = (string) data["jack_name"];
        if (data.Keys.Contains("canoperate"))
        {
            MrJack_GameDefaultManager.Instance.Canoperate = (int) data["canoperate"];
        }
        
        if (jackName == NetManager.Instance().userData.userid.ToString())
        {
            MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Jack;
            _left_bar.Find("UserInfoLeft/avatar/role")
                .GetComponent<Image>().sprite = _iconPoliceGreen;
            _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>()
                .sprite = _iconJackGreen;
        }
        else
        {
            MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Detective;
            _left_bar.Find("UserInfoLeft/avatar/role")
                .GetComponent<Image>().sprite = _iconJackGreen;
            _right_bar.Find("UserInfoRight/avatar/role")
                .GetComponent<Image>().sprite = _iconPoliceGreen;
        }

        // Only the opponent's name and avatar are refreshed here; otherId is not updated in this
        // loop.
        foreach (var item in NetManager.Instance().userData.roomMemberDataList)
        {
            if (item.userid != NetManager.Instance().userData.userid)
            {
                _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt")
                    .GetComponent<Text>().text = item.nickName;
                Image avatar = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
                _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(item.iconUrl,
                    avatar);
                otherNickName = item.nickName;
                otherIconUrl = item.iconUrl;
                break;
            }
        }

        // jack_choose_card may be absent from the snapshot or not an int before Jack has chosen;
        // only an int creates the card on the left bar.
        if (data["jack_choose_card"].GetJsonType() == JsonType.Int)
        {
            MrJack_GameDefaultManager.Instance._jackChessUnitKind =
                (ChessUnitKind) (int) data["jack_choose_card"];
            GameObject innocentCardBack =
                GameObject.Instantiate(
                    MrJack_GameResourcesManager.Instance().GetInnocentCardPrefab(
                        MrJack_GameDefaultManager.Instance._jackChessUnitKind
                            .ToString()
                    ));
            innocentCardBack.name = "JackCard";
            innocentCardBack.transform.SetParent(_left_bar.Find("JackCard/JackRole"), false);
            innocentCardBack.transform.localPosition = new Vector3(0, 0, 0);
            innocentCardBack.transform.localScale = new Vector3(0.42f, 0.42f, 1f);
            // Jack sees the card's front, and the detective sees only its back.
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                innocentCardBack.transform.Find("back").gameObject.SetActive(false);
                innocentCardBack.transform.Find("front").gameObject.SetActive(true);
            }
            else
            {
                innocentCardBack.transform.Find("back").gameObject.SetActive(true);
                innocentCardBack.transform.Find("front").gameObject.SetActive(false);
            }
        }
        
        MrJack_GameDefaultManager.Instance._oddRoundCardList.Clear();
        MrJack_GameDefaultManager.Instance._evenRoundCardList.Clear();
        // An empty game_cards string leaves both lists cleared. Otherwise exactly 8 kinds are
        // required, split 4 and 4 as in system_allocation_card, or the method throws.
        if (((string) data["game_cards"]).Length > 0)
        {
            string[] game_cardStringList1 =
                ((string) data["game_cards"]).Split(',');
            if (game_cardStringList1.Length == 8)
            {
                for (int index = 0; index < game_cardStringList1.Length; index++)
                {
                    ChessUnitKind gameCardItem =
                        (ChessUnitKind) int.Parse(game_cardStringList1[index]);
                    if (index <= 3)
                    {
                        MrJack_GameDefaultManager.Instance._oddRoundCardList.Add(
                            gameCardItem);
                    }
                    else
                    {
                        MrJack_GameDefaultManager.Instance._evenRoundCardList.Add(
                            gameCardItem);
                    }
                }

                MrJack_UICardListController.Instance.ResetRoleCardList((int) data["day"]);
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        // Replays each chosen card in order: choice i is swapped into right-bar slot i by sibling
        // index and by instant local position. The role card is then reset with its isjack value.
        if (data["choosed_cards"].GetJsonType() == JsonType.Array)
        {
            int cardCount = data["choosed_cards"].Count;
            Transform root = MrJack_UICardListController.Instance._roleCardList.transform.Find("CardList");

            for (int i = 0; i < cardCount; i++)
            {
                Choosed_card choosedCard = JsonMapper.ToObject<Choosed_card>(data["choosed_cards"][i].ToJson());
                // Only the first right-bar card whose kind equals the chosen card is swapped.
                for (int j = 0; j < _roundCardRightBar.childCount; j++)
                {
                    if ((int) _roundCardRightBar.GetChild(j).GetComponent<MrJack_CardLongPressScaleTool>()
                            .chessUnitKind == choosedCard.card)
                    {
                        Transform _firstRoleCard = _roundCardRightBar.GetChild(i);
                        Transform _chooseRoleCard = _roundCardRightBar.GetChild(j);
                        int _firstRoleCard_Index = _firstRoleCard.GetSiblingIndex();
                        int _chooseRoleCard_Index = _chooseRoleCard.GetSiblingIndex();

                        _firstRoleCard.SetSiblingIndex(_chooseRoleCard_Index);
                        _chooseRoleCard.SetSiblingIndex(_firstRoleCard_Index);

                        Vector3 _roleCardTrans = _firstRoleCard.localPosition;
                        _firstRoleCard.localPosition = _chooseRoleCard.localPosition;
                        _chooseRoleCard.localPosition = _roleCardTrans;
                        _roleCardTrans = Vector3.zero;
                        break;
                    }
                    //不用判断循环到末尾仍然没找到的情况
                }


                for (int j = 0; j < root.childCount; j++)
                {
                    if ((int) root.GetChild(j).GetComponent<MrJack_RoleCard>()
                            .chessUnitKind == choosedCard.card)
                    {
                        root.GetChild(j).GetComponent<MrJack_RoleCard>().ResetRoleCard(choosedCard.isjack);
                        break;
                    }
                }

                _showRound.GetChild(0).GetComponent<Image>()
                    .sprite = _iconPoliceBlue;

                //除了最后一次选择的，需要置灰
                if (i < cardCount - 1 ||
                    (i == cardCount - 1 && cardCount < 1 - (int) data["day"] % 2 + (int) data["round"]))
                {
                    // Earlier picks are greyed. The latest pick is greyed only when cardCount is
                    // below round on an odd day, or below round + 1 on an even day. For example,
                    // odd day round 3 with 2 picks greys the second pick, while 3 picks leave it
                    // bright.
                    _roundCardRightBar.GetChild(i).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                }
            }
            
            // Same Jack and police pattern as EndRound's XOR test: on odd days rounds 1 and 4 show
            // police and rounds 2–3 Jack. Even days are the reverse, offset by 4 slots.
            if ((int) data["day"] % 2 == 1)
            {
                if ((int) data["round"] == 1 || (int) data["round"] == 4)
                {
                    _showRound.GetChild((int) data["round"] - 1).GetComponent<Image>()
                        .sprite = _iconPoliceGreen;
                }
                else
                {
                    _showRound.GetChild((int) data["round"] - 1).GetComponent<Image>()
                        .sprite = _iconJackGreen;
                }
            }
            else
            {
                if ((int) data["round"] == 1 || (int) data["round"] == 4)
                {
                    _showRound.GetChild(4 + (int) data["round"] - 1).GetComponent<Image>()
                        .sprite = _iconJackGreen;
                }
                else
                {
                    _showRound.GetChild(4 + (int) data["round"] - 1).GetComponent<Image>()
                        .sprite = _iconPoliceGreen;
                }
            }
        }

        // Day and round are stored only after the card replay above, and before the flow and mask
        // calls below, which depend on them.
        MrJack_GameDefaultManager.Instance.CurrentDay = (int) data["day"];
        MrJack_GameDefaultManager.Instance.CurrentRound = (int) data["round"];

        MrJack_GameMainLogic.ResetGameFlowLogicControl(MrJack_GameDefaultManager.Instance.CurrentDay,
            MrJack_GameDefaultManager.Instance.CurrentRound);

        //判断layer_Mask
        MrJack_GameMainLogic.RoundEndMaskControl();

        // (day - 1) / 2 pairs the days: days 1 and 2 give 0, day 6 gives 2 and day 8 gives 3. Day
        // 9 gives 4 and throws.
        switch ((MrJack_GameDefaultManager.Instance.CurrentDay - 1) / 2)
        {
            case 0:
                _oddDayTitle.text = "第一天";
                _evenDayTitle.text = "第二天";
                break;
            case 1:
                _oddDayTitle.text = "第三天";
                _evenDayTitle.text = "第四天";
                break;
            case 2:
                _oddDayTitle.text = "第五天";
                _evenDayTitle.text = "第六天";
                break;
            case 3:
                _oddDayTitle.text = "第七天";
                _evenDayTitle.text = "第八天";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }


        // jack_expose 0 means hidden and any other value means exposed. Both the live flag and the
        // last-round copy are set.
        if ((int) data["jack_expose"] == 0)
        {
            MrJack_GameMainLogic.ChangeExposeFlag(false);
            MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = false;
        }
        else
        {
            MrJack_GameMainLogic.ChangeExposeFlag(true);
            MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = true;
        }

        if (((string) data["jack_cards"]).Length > 0)
        {
            string JackChessList = (string) data["jack_cards"];
            MrJack_GameDefaultManager.Instance.RoleChessList.Clear();
            foreach (var item in JackChessList.Split(','))
            {
                MrJack_GameDefaultManager.Instance.RoleChessList.Add((ChessUnitKind) int.Parse(item));
            }

            MrJack_UICardListController.Instance._innocentCardListScript.AddInnocentCard();

            Transform suspectList = _left_bar.Find("Suspect/SuspectList");
            string suspectListStr = null;
            // Each role has its own suspect list in the snapshot, and the one for the local role
            // is used.
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                suspectListStr = (string) data["jack_suspect_list"];
            }
            else
            {
                suspectListStr = (string) data["detective_suspect_list"];
            }

            string[] findExcludeList = suspectListStr.Split(',');//唯一不需要排除的
            // A list of 8 or more entries removes nothing. With fewer, every left-bar suspect
            // whose kind int is missing from the list is destroyed and its piece greyed.
            if (findExcludeList.Length < 8)
            {
                // The loop runs backwards because DestroyImmediate shrinks the child list at once;
                // counting down keeps the indices still to visit valid.
                for (int i = suspectList.childCount-1; i >=0; i--)
                {
                    var kind = suspectList.GetChild(i).GetComponent<MrJack_CardLongPressScaleTool>().chessUnitKind;
                    if (Array.IndexOf(findExcludeList, ((int) kind).ToString()) == -1)
                    {
                        DestroyImmediate(suspectList.Find(kind.ToString()).gameObject);
                        ChangeChessPic(kind);
                    }
                }

            }
        }

        // Clears the board before locations are applied. Police boards reset to PoliceBoardEmpty
        // and are hidden, and every other piece clears both occupancy links of its current cell,
        // so each piece must already have a _standAtMapTransform.
        foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit _u = chessUnit.GetComponent<MrJack_ChessUnit>();
            if (_u.chessUnitKind == ChessUnitKind.PoliceBoardA ||
                _u.chessUnitKind == ChessUnitKind.PoliceBoardB ||
                _u.chessUnitKind == ChessUnitKind.PoliceBoardEmpty)
            {
                _u.chessUnitKind = ChessUnitKind.PoliceBoardEmpty;
                _u.gameObject.SetActive(false);
            }
            else
            {
                // The police boards are skipped here, so a board holder keeps its _putOnObject
                // link, which the PoliceBoardHolder branch below uses.
                MrJack_MapUnit _targetMapUnit = _u._standAtMapTransform.GetComponent<MrJack_MapUnit>();
                _targetMapUnit._standOnRole = null;
                _targetMapUnit._putOnObject = null;
            }
        }


        // Each location gives a map-cell child index and a piece kind int. The last piece whose
        // kind matches is used, because the search loop does not break.
        foreach (var item in (data["locations"] as JsonData))
        {
            CardLocation newLocation = JsonMapper.ToObject<CardLocation>((item as JsonData).ToJson());
            MrJack_MapUnit setingMapUnit =
                MrJack_GameDefaultManager._mapTrans.GetChild(newLocation.map_num).GetComponent<MrJack_MapUnit>();
            MrJack_ChessUnit setingRole = null;
            foreach (Transform i in MrJack_GameDefaultManager._chessTrans)
            {
                if ((int) i.GetComponent<MrJack_ChessUnit>().chessUnitKind == newLocation.chess_num)
                {
                    setingRole = i.GetComponent<MrJack_ChessUnit>();
                }
            }

            // On house, woods and central cells, lights, Moriarty and Hudson become the cell's
            // _putOnObject and characters its _standOnRole. The piece is then moved onto the cell
            // and its coordinates updated.
            switch (setingMapUnit.mapUnitKind)
            {
                    
                case MapUnitKind.House:
                case MapUnitKind.Woods:
                case MapUnitKind.Central:
                    switch (setingRole.chessUnitKind)
                    {
                        case ChessUnitKind.light1:
                        case ChessUnitKind.light2:
                        case ChessUnitKind.light3:
                        case ChessUnitKind.light4:
                        case ChessUnitKind.light5:
                        case ChessUnitKind.light6:
                        case ChessUnitKind.Professor_Moriarty:
                        case ChessUnitKind.Mrs_Hudson:
                            setingMapUnit._putOnObject = setingRole.gameObject;
                            break;
                        case ChessUnitKind.John_Smith:
                        case ChessUnitKind.Inspector_Lestrade:
                        case ChessUnitKind.Jeremy_Bert:
                        case ChessUnitKind.Miss_Stealthy:
                        case ChessUnitKind.Sir_William_Gull:
                        case ChessUnitKind.Sergeant_Goodley:
                        case ChessUnitKind.Sherlock_Holmes:
                        case ChessUnitKind.John_H_Watson:
                            setingMapUnit._standOnRole = setingRole.gameObject;
                            break;
                        default:
                            break;
                    }
                    setingRole.transform.localPosition = setingMapUnit.transform.localPosition;
                    setingRole.chessUnitXYZ = setingMapUnit.mapUnitXYZ;
                    setingRole._standAtMapTransform = setingMapUnit.transform;
                    break;
                // On a board holder, the board already linked to the cell takes the new kind. A or
                // B also makes it visible and fully opaque, while Empty leaves it hidden as the
                // clear loop set it.
                case MapUnitKind.PoliceBoardHolder:
                    switch (newLocation.chess_num)
                    {
                        case (int) ChessUnitKind.PoliceBoardA:
                        case (int) ChessUnitKind.PoliceBoardB:
                            setingMapUnit._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind =
                                (ChessUnitKind) newLocation.chess_num;
                            setingMapUnit._putOnObject.GetComponent<Image>().color = new Color(1,1,1,1);
                            setingMapUnit._putOnObject.SetActive(true);
                            break;
                        case (int) ChessUnitKind.PoliceBoardEmpty:
                            setingMapUnit._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind =
                                (ChessUnitKind) newLocation.chess_num;
                            break;
                        default:
                            break;
                    }

                    break;
            }
        }
        

        // Removes the lights that earlier days took away: day 2 removes light1, day 4 light1–3,
        // and days 5–8 light1–4, matching TakeAwayLight's one light per new day.
        switch (MrJack_GameDefaultManager.Instance.CurrentDay)
        {
            case 2:
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
                break;
            case 3:
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
                break;
            case 4:
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject);
                break;
            case 5:
            case 6:
            case 7:
            case 8:
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light4").gameObject);
                break;
            default:
                break;
        }

        // The saved Watson angle is replayed through the reset path of the matching RotateAngle
        // child.
        int angle_index = (int) data["john_H_Waston_angle_index"];
        Transform rotates = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");

        rotates.gameObject.SetActive(true);
        rotates.GetChild(angle_index).GetComponent<MrJack_JohnRotateAngle>().ReceiveResetGameMessage();

        // Runs last, because it reads the role, day, pieces and positions set up above.
        ResetGameStatus(data);
        _resetGameData = null;
    }

    /// <summary>
    /// Restores what the player was doing when the snapshot was taken. A status that is not an int
    /// leaves the board idle.
    /// </summary>
    void ResetGameStatus(JsonData data)
    {
        if (data["status"].GetJsonType() != JsonType.Int)
        {
            return;
        }

        ResetGame_Status status = (ResetGame_Status) (int) data["status"];
        switch (status)
        {
            // Restarts Jack's innocent-card choice, with the same 2-second list display as a new
            // game.
            case ResetGame_Status.ChooseJackCard:
            {
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_card;
                StartCoroutine(ShowInnocentCardList());
                break;
            }
            case ResetGame_Status.ChoosePlayerCard:
            {
                MrJack_UICardListController.Instance.ShowRoleCardList();
                break;
            }
            case ResetGame_Status.ChooseSkillOrMoveWindow:
            {
                // Only the listed skill characters are auto-clicked to reopen their
                // choose-skill-or-move prompt. Other round cards leave the board waiting.
                ChessUnitKind round_card = (ChessUnitKind) (int) data["current_round_card"];
                switch (round_card)
                {
                    case ChessUnitKind.John_Smith:
                    case ChessUnitKind.Inspector_Lestrade:
                    case ChessUnitKind.Jeremy_Bert:
                    case ChessUnitKind.Sir_William_Gull:
                    case ChessUnitKind.Sergeant_Goodley:
                    {
                        Transform chessunit = MrJack_GameDefaultManager._chessTrans.Find(round_card.ToString());
                        MrJack_ChessUnit script = chessunit.GetComponent<MrJack_ChessUnit>();
                        chessunit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                        script.ChessClick();
                        break;
                    }
                    default:
                        break;
                }

                break;
            }
            case ResetGame_Status.ChooseSkillThing:
            {
                ChessUnitKind current_round_card = (ChessUnitKind) (int) data["current_round_card"];
                // move_status 1 means the piece moved first, so the skill comes after the move.
                // Otherwise the skill is treated as coming first and no move has been made.
                if ((int) data["move_status"] == 1)
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = false;
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                }
                else
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;
                }

                MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = false;
                // Each skill case makes its target pieces interactable and blinking and moves them
                // to the end of the children. Miss Stealthy and the Gull need no targets here.
                switch (current_round_card)
                {
                    case ChessUnitKind.Miss_Stealthy:
                    case ChessUnitKind.Sir_William_Gull:
                        break;
                    case ChessUnitKind.John_Smith:
                    {
                        // count caps the visits at the original child count, since a matching lamp
                        // moves to the end and index is decremented to visit the child in its slot.
                        int count = MrJack_GameDefaultManager._chessTrans.childCount;

                        for (int index = 0; index < MrJack_GameDefaultManager._chessTrans.childCount; index++)
                        {
                            // For children [A, lamp, B], count starts at 3. Index 0 visits A
                            // (count 2); index 1 moves the lamp last, giving [A, B, lamp] (count
                            // 1); index 1 again visits B (count 0); and the break stops before the
                            // lamp is seen twice.
                            if (count == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit i =
                                MrJack_GameDefaultManager._chessTrans.GetChild(index).GetComponent<MrJack_ChessUnit>();
                            switch (i.chessUnitKind)
                            {
                                case ChessUnitKind.light1:
                                case ChessUnitKind.light2:
                                case ChessUnitKind.light3:
                                case ChessUnitKind.light4:
                                case ChessUnitKind.light5:
                                case ChessUnitKind.light6:
                                    i.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    i.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                    i.transform.SetAsLastSibling();
                                    index -= 1;
                                    break;
                            }

                            count -= 1;
                        }

                        break;
                    }
                    case ChessUnitKind.Inspector_Lestrade:
                    {
                        // Same walk as the John Smith case, but only police boards that are active
                        // become targets.
                        int count = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int index = 0; index < MrJack_GameDefaultManager._chessTrans.childCount; index++)
                        {
                            if (count == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit i =
                                MrJack_GameDefaultManager._chessTrans.GetChild(index).GetComponent<MrJack_ChessUnit>();
                            switch (i.chessUnitKind)
                            {
                                case ChessUnitKind.PoliceBoardA:
                                case ChessUnitKind.PoliceBoardB:
                                    if (i.gameObject.activeSelf)
                                    {
                                        i.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                        i.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                        i.transform.SetAsLastSibling();
                                        index -= 1;
                                    }

                                    break;
                            }

                            count -= 1;
                        }

                        break;
                    }
                    case ChessUnitKind.Jeremy_Bert:
                    {
                        // Same walk again, targeting Moriarty and Hudson.
                        int count = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int index = 0; index < MrJack_GameDefaultManager._chessTrans.childCount; index++)
                        {
                            if (count == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit i =
                                MrJack_GameDefaultManager._chessTrans.GetChild(index).GetComponent<MrJack_ChessUnit>();
                            switch (i.chessUnitKind)
                            {
                                case ChessUnitKind.Professor_Moriarty:
                                case ChessUnitKind.Mrs_Hudson:
                                    i.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    i.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                    i.transform.SetAsLastSibling();
                                    index -= 1;
                                    break;
                            }

                            count -= 1;
                        }

                        break;
                    }
                    default:
                        break;
                }

                break;
            }
            case ResetGame_Status.MoveSearchRoute:
            {
                HideMessageBox();

                // The route form and current piece come from the snapshot. The piece kind is fixed
                // as "person", unlike the live search_route, which reads chess_kind from the
                // message.
                RouteForm route_form = (RouteForm) (int) data["route_form"];
                ChessUnitKind current_round_card = (ChessUnitKind) (int) data["current_round_card"];

                // skill_status 1 means the skill was used first and is already spent. The move
                // itself is reset as not yet made.
                if ((int) data["skill_status"] == 1)
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                }
                else
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = false;
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = false;
                }

                MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;
                Transform chooseDesignate = null;
                foreach (Transform chessUnit in MrJack_GameDefaultManager._chessTrans)
                {
                    if (chessUnit.GetComponent<MrJack_ChessUnit>().chessUnitKind == current_round_card)
                    {
                        chooseDesignate = chessUnit;
                        break;
                    }
                }

                chooseDesignate.Find("select_effect").gameObject.SetActive(true);
                MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
                string chess_kind = "person";

                // A Jack-form route is drawn as such only for the Jack player; the detective is
                // shown the default form instead.
                if (route_form == RouteForm.jackForm)
                {
                    if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
                    {
                        chooseDesignate.GetComponent<MrJack_ChessUnit>().SyncRoute(route_form, chess_kind);
                    }
                    else
                    {
                        chooseDesignate.GetComponent<MrJack_ChessUnit>()
                            .SyncRoute(RouteForm.defaultForm, chess_kind);
                    }
                }
                else
                {
                    chooseDesignate.GetComponent<MrJack_ChessUnit>().SyncRoute(route_form, chess_kind);
                }

                break;
            }
            // Reopens Holmes's innocent choice, as the live holmes_show_innocent_list does.
            case ResetGame_Status.HolmesChooseInnocent:
                MrJack_UICardListController.Instance.ShowInnocentCardList();
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.holmes_choose_innocent;
                break;
            case ResetGame_Status.WatsonChooseSkill:
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle").gameObject
                    .SetActive(true);
                // The Watson piece is moved to sibling index 100, a different index from the 8
                // used when a Watson move is cancelled.
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson").SetSiblingIndex(100);
                MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                // This adds a handler to a static event, so each time this status is restored one
                // more subscription is added.
                MrJack_JohnRotateAngle._johnChangeAngle += MrJack_MapUnit.JohnEndChangeAngle;
                break;
            case ResetGame_Status.GoodleyChooseRole:
            {
                // movenum is how many Goodley steps were already used: 0, 1 or 2 leave 3, 2 or 1
                // steps. For example, movenum 1 sets _totalSteps to 2, and any other value changes
                // nothing.
                if (data["movenum"].GetJsonType() == JsonType.Int)
                {
                    int stepTimes = (int) data["movenum"];
                    if (stepTimes == 0 || stepTimes == 1 || stepTimes == 2)
                    {
                        MrJack_GameDefaultManager.Instance._totalSteps = 3 - stepTimes;
                        int count = MrJack_GameDefaultManager._chessTrans.childCount;

                        for (int index = 0; index < MrJack_GameDefaultManager._chessTrans.childCount; index++)
                        {
                            // count stops the loop after childCount visits. Each matching piece
                            // moves to the end, and index -= 1 revisits the slot it left.
                            if (count == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit i =
                                MrJack_GameDefaultManager._chessTrans.GetChild(index).GetComponent<MrJack_ChessUnit>();
                            switch (i.chessUnitKind)
                            {
                                case ChessUnitKind.Miss_Stealthy:
                                case ChessUnitKind.Jeremy_Bert:
                                case ChessUnitKind.John_Smith:
                                case ChessUnitKind.Inspector_Lestrade:
                                case ChessUnitKind.Sir_William_Gull:
                                case ChessUnitKind.Sherlock_Holmes:
                                case ChessUnitKind.John_H_Watson:
                                    i.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    i.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                    // Every character except Goodley can be called, and the call
                                    // flag is raised when the first such piece is found.
                                    MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;
                                    i.transform.SetAsLastSibling();
                                    index -= 1;
                                    break;
                            }

                            count -= 1;
                        }

                        // The move is marked as done so the restored turn continues with the call
                        // steps only.
                        MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    }
                }

                break;
            }
            case ResetGame_Status.WaitForEnd:
            case ResetGame_Status.ServerUnknown:
            default:
                break;
        }
    }

    /// <summary>
    /// Each avatar button opens the gift dialog for the user shown on that side: the right bar for
    /// the local user and the left bar for the opponent.
    /// </summary>
    void OnClick_RightAvatar()
    {
        CreatGiftPanel(myId);
    }
    
    void OnClick_LeftAvatar()
    {
        CreatGiftPanel(otherId);
    }

    /// <summary>
    /// The gift dialog is opened under a fixed scene path for the popup tip panel, with the target
    /// user's id.
    /// </summary>
    void CreatGiftPanel(int userid)
    {
        CommonFunc.ShowGiftDlg("/UIMain/Camera/Canvas/PanelMain/PanelPopupTip", userid);
    }

    /// <summary>
    /// startPos is the recipient's avatar: the right bar for the local user, the left bar for the
    /// opponent, and the zero vector for anyone else.
    /// </summary>
    internal void PlayMrJackGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Vector3 startPos = Vector3.zero;
        if (receiveGiftData.targetuserid == myId)//这个礼物是给自己的
        {
            startPos = _rightbarAvatarBtn.transform.position;
        }
        else if(receiveGiftData.targetuserid == otherId)//这个礼物是给对方的
        {
            startPos = _leftbarAvatarBtn.transform.position;
        }
        // If the sender is found in the room member list, this position is the left avatar;
        // otherwise it is the screen's top-right corner. The two positions are then passed to the
        // send animation with the gift id.
        var sendTopos = NetManager.Instance().userData.roomMemberDataList.FindIndex((RoomMemberData player) => {
            return player.userid == receiveGiftData.userid;
        }) != -1 ? this._leftbarAvatarBtn.transform.position : new Vector3(Screen.width, Screen.height);
        GiftAnimUtil.Instance().PlaySendGiftAnim(sendTopos, startPos, receiveGiftData.giftid);
    }

    /// <summary>
    /// Animates a gift sent from the open gift dialog. It starts at the button picked in that
    /// dialog and ends on the recipient's avatar: the right one for the local user, and the left
    /// one for anyone else.
    /// </summary>
    internal void StartMrJackSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform giftPanel = MrJack_PanelMainUIController.Instance.PanelPopupTip.transform.Find("ImageGift");
        GiftDlg giftDlg = giftPanel.GetComponent<GiftDlg>();
        // The start button is found by the dialog's btn_click_index, which names both the Gift
        // group and its Button child, for example Gift2/Button2.
        Transform startpos = giftPanel.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftDlg.btn_click_index.ToString() + "/Button" + giftDlg.btn_click_index.ToString()).transform;
        Vector3 topos = Vector3.zero;
        if (receiveGiftData.targetuserid == myId)//这个礼物是给自己的
        {
            topos = _rightbarAvatarBtn.transform.position;
        }
        else
        {
            topos = _leftbarAvatarBtn.transform.position;
        }
        GiftAnimUtil.Instance().PlayReceiveGiftAnim(startpos.position, topos, receiveGiftData.giftid);
    }

}
