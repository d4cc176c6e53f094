/*
 * Runs a board-and-card game scene from prefabs, sprites, UI elements and sound clips assigned in
 * the inspector, plus private decks of card, map, score and gold beans and some per-turn state.
 * Start sets things up according to the game mode. Online and history modes find the local user's
 * seat in the room member list, build the scene, pick the seat to watch and refresh the players.
 * Update runs the turn countdown and gives alerts along the way. When the local player's time runs
 * out it cancels their action. The exit confirmation stops the timer, leaves the game in the way
 * the mode needs, and then returns the screen to portrait.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public partial class BearsPark_GameControl : AlvaraNormalGameControl
{
	//——预制——//
	public GameObject Prefab_Map;
    public GameObject Prefab_Map_UI;
    public Sprite[] resourceSprites;

    public List<GameObject> Prefab_Cards;
    public GameObject Prefab_Card_UI;
    public Sprite[] cardSprites_UI;
    public Sprite[] bjxHouseSprites_UI;
    public Sprite[] xmHouseSprites_UI;
    public Sprite[] gbxHouseSprites_UI;
    public Sprite[] wwxHouseSprites_UI;

    public GameObject Prefab_ScoreCard;
    public GameObject Prefab_ScoreCard_UI;
    public GameObject Prefab_Score;

    public GameObject Prefab_GoldCard_UI;
    public Sprite[] goldSprites_UI;

    public GameObject Prefab_ChooseCard;
    public GameObject Prefab_ChooseMap;
	public Sprite[] numSprites;

	public GameObject Prefab_Spark;

    public Sprite[] seatNumSprites;

    //————UI元素————//
    public GameObject toastView;
    public Text toastText;
    public GameObject helpINfo_goldCard;
    public Text text_helpInfo_goldCard;

    public Button btn_card1;
    public Button btn_card2;
    public Button btn_card3;
    public Button btn_map;

    public GameObject view_cards;
    public GameObject view_map;

    public GameObject falg_Resource1;
    public GameObject falg_Resource2;

    public GameObject numCard1;
    public GameObject numCard2;
    public GameObject numCard3;
    public GameObject numMap;
    public Text text_numCard1;
    public Text text_numCard2;
    public Text text_numCard3;
    public Text text_numMap;


    public Transform transform_socre;
    public List<Transform> transform_golds;

    public Transform view_mineCards;
    public GameObject selfCards;
    public List<BearsPark_PlayerControl> players;
    public Transform transform_center;
    public List<Transform> transform_playersMaps;
    public Transform view_touchMarker;


    //————声音相关————//
    public AudioClip sound_yourTurn;
    public AudioClip sound_timeAlert5;
    public AudioClip sound_timeAlert10;
    public AudioClip sound_cancel;
    public AudioClip sound_fail;
    public AudioClip sound_finishMap;
    public AudioClip sound_openCards;
    public AudioClip sound_aResource;
    public AudioClip sound_putMap;
    public AudioClip sound_putCard;
    public AudioClip sound_rotateCard;
    public AudioClip sound_sureBtn;
    public AudioClip sound_endCount;
    public AudioClip sound_victory;
    public AudioClip sound_sendGoldCard;
    public AudioClip sound_sendResource;
    public AudioClip sound_exit;
    public AudioClip sound_chooseResource;
    public AudioClip sound_error;

    //————游戏牌资源————//
    private List<BearsPark_CardBean> wcCardBeans;
    private List<BearsPark_CardBean> playgroundBeans;
    private List<BearsPark_CardBean> foodStreetBeans;
    private List<BearsPark_CardBean> riverBeans;
    private List<BearsPark_CardBean> houses_bjxBeans;
    private List<BearsPark_CardBean> houses_xmBeans;
    private List<BearsPark_CardBean> houses_gbxBeans;
    private List<BearsPark_CardBean> houses_wwxBeans;
    private List<BearsPark_CardBean> fenceBeans;
    //地图
    private List<BearsPark_MapBean> maps1Beans;//初始
    private List<BearsPark_MapBean> maps2Beans;//追加
    //计分牌
    private List<BearsPark_ScoreCardBean> scoreCardBeans;
    //黄金令牌
    private List<List<BearsPark_GoldCardBean>> goldCardBeansList;

    private List<GameObject> scoreCards = new List<GameObject>();
    /// <summary>
    /// Filled by NewGoldCardsLists when the object is constructed, so the outer list exists before
    /// Start or Update run.
    /// </summary>
    private List<List<GameObject>> goldCards = NewGoldCardsLists();

    //————进程控制————//
    private float timeNow = 0f;
    private BearsPark_Master singleMaster = null;

    //当前回合
    private int meSeat = -1;
    /// <summary>
    /// Update uses this as an index into players, so it must be a valid seat whenever timeNow is
    /// positive.
    /// </summary>
    private int turnSeat = -1;


    //玩家手上选中的牌及其行动
    private BearsPark_PlayerActionState actionType = BearsPark_PlayerActionState.None;

    //player已经选中的指定资源
    private List<BearsPark_MapPiceControl> coverPices = null;
    private BearsPark_MapPiceControl coverFirstPice = null;
    private List<int> canChooseResource = new List<int>();

    //进行中的指令操作相关
    BearsPark_ActionBean actionBean_hold = null;
    BearsPark_CardControl createCard_hold = null;
    BearsPark_CardChooseControl choosedCardControl = null;
    BearsPark_MapChooseControl choosedMapControl = null;
    int choosedMapType = -1;
    int[] choosedMapPutPosition = null;
    BearsPark_MapControl createMap_hold = null;
    bool needPutMap = false;

    //时间是否响到极端
    private bool isTimeOut = false;

    //观察者
    private int watchSeat = 0;
    public GameObject view_watch;
    public Text text_watch;
    public GameObject btn_watch_close;

    private bool hasGameOver = false;

    /// <summary>
    /// Each mode hides the buttons it does not use before it starts the game. Guide and Single hand
    /// off to their own start methods, while Online and History build the scene here.
    /// </summary>
    void Start()
	{
        switch (BearsPark_GameSettingControl.Instance().mode)
        {
            case GameMode.Guide:
                btn_eixtGame.SetActive(false);
                btn_jumpGuid.SetActive(true);
                btn_showChat.SetActive(false);
                btn_mic.SetActive(false);
                btn_voice.SetActive(false);

                StartGuide();
                break;
            case GameMode.Single:
                btn_showChat.SetActive(false);
                btn_mic.SetActive(false);
                btn_voice.SetActive(false);
                StartSingleGame(false);
                break;
            case GameMode.Online:
                btn_eixtGame.SetActive(false);
                // The mic and speaker icons are set to match GVoiceController's current state, not
                // a default.
                if (GVoiceController.Instance().GetMicStatus()) { btn_mic.GetComponent<Image>().sprite = sprite_micOn; }
                else { btn_mic.GetComponent<Image>().sprite = sprite_micOff; }
                if (GVoiceController.Instance().GetSpeakerStatus()) { btn_voice.GetComponent<Image>().sprite = sprite_voiceOn; }
                else { btn_voice.GetComponent<Image>().sprite = sprite_voiceOff; }

                //设置当前实际状态
                foreach (RoomMemberData item in NetManager.Instance().userData.roomMemberDataList)
                {
                    if (item.userid == NetManager.Instance().userData.userid)
                    {
                        meSeat = item.seatNum;
                        break;
                    }
                }
                //初始化游戏
                InitGameScene();
                if (meSeat != -1)
                {
                    watchSeat = meSeat;
                    MoveSelfSeat();
                }
                else
                {
                    watchSeat = 0;
                    selfCards.SetActive(false);
                }
                // Runs for players and spectators alike, after watchSeat has been chosen.
                ChangeWatcher(watchSeat);
                RefreshOnlineGamePlayers();
                //View退出按钮
                if (meSeat == -1)
                {
                    btn_eixtGame.SetActive(true);
                    if (GVoiceController.Instance().GetMicStatus()) { GVoiceController.Instance().SwitchMic(); }
                    btn_mic.GetComponent<Image>().sprite = sprite_micOff;
                }
                else if (BearsPark_GameSettingControl.Instance().playerNum == 2)
                {
                    btn_surrenderGame.SetActive(true);
                }

                //回调
                GVoiceController.Instance().InitCallback(new GVoiceController.RefreshSpeakerCallback(RefreshSpeakerStatus));
                break;
            case GameMode.History:
                btn_eixtGame.SetActive(false);
                btn_showChat.SetActive(false);
                btn_mic.SetActive(false);
                btn_voice.SetActive(false);
                //设置当前实际状态
                foreach (RoomMemberData item in NetManager.Instance().userData.roomMemberDataList)
                {
                    if (item.userid == NetManager.Instance().userData.userid)
                    {
                        meSeat = item.seatNum;
                        break;
                    }
                }
                //初始化游戏
                InitGameScene();
                if (meSeat != -1)
                {
                    watchSeat = meSeat;
                    MoveSelfSeat();
                }
                else
                {
                    watchSeat = 0;
                }
                ChangeWatcher(watchSeat);
                RefreshOnlineGamePlayers();
                break;
            default:
                break;
        }
    }

    void Update()
    {
        //计时逻辑
        if(timeNow > 0)
        {
            // A countdown with no players list is dropped, so players[turnSeat] below is never
            // read from null.
            if (players == null)
            {
                timeNow = 0f;
                return;
            }
            // Checks whether the 10-second mark is crossed in this frame, using the value before
            // it is decreased, so the alert fires once. For example, 10.02 with a deltaTime of
            // 0.03 gives 9.99, which triggers it. The 5-second check plays the same clip.
            if (timeNow > 10 && timeNow - Time.deltaTime <= 10)
            {
                if (turnSeat == meSeat) { soundPlayer.playSound(sound_timeAlert5); ShowToast("只剩10秒执行时间了!"); }
            }
            else if (timeNow > 5 && timeNow - Time.deltaTime <= 5)
            {
                if (turnSeat == meSeat) { soundPlayer.playSound(sound_timeAlert5); ShowToast("只剩5秒执行时间了!"); }
            }
            // The rounded-up values from before and after the decrease are compared, so the
            // displayed number only changes when a whole second is crossed. For example, 3.01
            // rounds up to 4, and after 0.02 it becomes 2.99, which rounds up to 3, so
            // ChangeTimeNum(3) is called once.
            int timeNowRound = (int)Math.Ceiling(timeNow);
            timeNow -= Time.deltaTime;
            int timeNowRoundNext = (int)Math.Ceiling(timeNow);
            if (timeNowRoundNext != timeNowRound) { players[turnSeat].ChangeTimeNum(timeNowRoundNext); }
            // When time runs out the value is clamped to zero, which stops the countdown. Only the
            // local player's client cancels the action and records the timeout.
            if (timeNow <= 0f)
            {
                timeNow = 0f;
                if (turnSeat == meSeat)
                {
                    CancelAction();
                    isTimeOut = true;
                }
            }
        }
    }

    public override void Btn_AlertExit_Sure_Click()
    {
        soundPlayer.playSound(sound_exit);
        alert_exit.SetActive(false);
        // The timer is stopped so that Update does no more work while the scene is being left.
        timeNow = 0f;
        // Gives control of screen sleep back to the system setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Online)
        {
            // In online mode a spectator asks to leave the room before FinishGame. A seated player
            // goes straight to FinishGame.
            if (meSeat == -1) { NetManager.Instance().RequestLeaveRoom(); }
            CommonFunc.FinishGame();
        }
        else if (BearsPark_GameSettingControl.Instance().mode == GameMode.History)
        {
            CommonFunc.ReturnSceneFromReplay();
        }
        else
        {
            // In single and guide modes the local master object is destroyed and cleared before
            // the scene changes.
            if(singleMaster != null)
            {
                singleMaster.DestroyMater();
                singleMaster = null;
            }
            // If there is a guide cache the game returns to the Login scene, otherwise to the Hall
            // scene.
            if (CommonFunc.GetGuideCache() != null) { UnityEngine.SceneManagement.SceneManager.LoadScene("Login"); }
            else { UnityEngine.SceneManagement.SceneManager.LoadScene("Hall"); }
        }
        // Runs after every branch, so each exit path returns the screen to portrait.
        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
    }
}
