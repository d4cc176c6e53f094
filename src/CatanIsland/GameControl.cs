/*
 * Runs the main Catan island board scene. On load it scales the canvases, wires the tile,
 * build-spot and road layers into one linked board graph, and hooks pointer clicks to handlers.
 * Start sets up the UI for the current game mode. Update counts down the turn timer, redraws its
 * digit sprites and drops the local player into the waiting state when time runs out. Click
 * handlers fill actionBeanHold and open view_Sure. The confirm callbacks from the three resource
 * and card panels build a PlayerActionBean, send it under code 301 in Online mode and then apply
 * it locally.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

namespace CatanIsland
{
    public partial class GameControl : AlvaraGameControl
    {


        public MapScaler mapScaler;
        public CanvasScaler bgScaler;
        public CanvasScaler uiScaler;
        public Transform ResourcesLayer; // 图块层
        public Transform NumsLayer; // 数字层
        /// <summary>
        /// Children of this layer are matched by index to ResourcesLayer children in InitGame, so
        /// both layers need the same child order.
        /// </summary>
        public Transform ResourcesTagLayer; // 图块标记层
        public Transform BuildsLayer; // 建造层
        /// <summary>
        /// Matched by index to BuildsLayer children in InitGame; it needs at least as many children
        /// as BuildsLayer.
        /// </summary>
        public Transform BuildsTagLayer; // 建造标记层
        public Transform RoadsLayer; // 道路层
        /// <summary>
        /// Matched by index to RoadsLayer children in InitGame; it needs at least as many children
        /// as RoadsLayer.
        /// </summary>
        public Transform RoadsTagLayer; // 道路标记层
        public Transform PlayersLayer; // 玩家层
        public GameObject[] Prefabs_Resource; // 生成图块
        public GameObject[] Prefabs_Num; // 生成数字
        public GameObject[] Prefabs_Road;
        public GameObject[] Prefabs_Build1;
        public GameObject[] Prefabs_Build2;
        public GameObject[] Prefabs_UIResource; // 生成UI显示资源
        public GameObject Prefabs_Score;
        public Sprite[] countNums; // 数字样式集合
        public GameObject Prefab_countNum; // 数字样式预制物
        /// <summary>
        /// Indexed by a single decimal digit in ChangeTimeNum, so it needs a sprite for each of 0
        /// to 9 in that order.
        /// </summary>
        public Sprite[] timeNums; // 数字样式集合
        /// <summary>
        /// One instance per drawn digit goes under timeView; ChangeTimeNum destroys the old ones
        /// before adding new ones.
        /// </summary>
        public GameObject Prefab_timeNum; // 数字样式预制物
        public GameObject layer_adder; // 显示者资源按钮
        public Button Btn_build;
        public Button Btn_road;
        public Button Btn_levelUpBuild;
        public Button Btn_BuyCard;
        public Button Btn_Bank;
        public Button Btn_UseCards;
        public Button Btn_FinishAction;
        public Button Btn_Dice;
        /// <summary>
        /// The click handlers open this panel after filling actionBeanHold, so what it confirms is
        /// always the most recently built bean.
        /// </summary>
        public GameObject view_Sure; // 通用操作确认面板
        public GameObject view_SureExit; // 退出确认面板
        public GameObject view_SureSurrender; // 投降确认面板
        public ViewBuyResourceControl buyResourceControl;
        public ViewUseCardControl useCardControl;
        public ViewChooseResourcesControl chooseResourceControl;
        public Text woodLabel;
        public Text brickLabel;
        public Text sheepLabel;
        public Text riceLabel;
        public Text stoneLabel;

        public GameObject Robber;
        public Transform RobberDefaultPosition;
        public GameObject RiderFlag;
        public GameObject RoadFlag;
        public Transform RoadFlagDefaultPosition;
        public Text text_roadNum;
        public Text text_build1Num;
        public Text text_build2Num;
        public Text CardsNum;
        public GameObject Prefab_UseCard;
        public GameObject Prefab_SendCard;
        public Sprite[] CardImgs;
        public GameObject toastView;
        public Text text_toast;
        public GameObject RobToast;
        public CatanIalandDice dice1;
        public CatanIalandDice dice2;
        public GameObject btn_speak;
        public GameObject btn_listen;
        public GameObject watchPosition;
        public GameObject btn_chat;
        public GameObject btn_exit;
        public GameObject btn_surrender;
        public GameObject btn_jump;
        public AlvaraAudioPlayer audioPlayer;
        public GameObject flashing;
        public Sprite AIHead;
        public AudioClip sound_btn;
        public AudioClip sound_gameStart;
        public AudioClip sound_btnExit;
        public AudioClip sound_useCards;
        public AudioClip sound_buyCreate;
        public AudioClip sound_buyCard;
        public AudioClip sound_createRoad;
        public AudioClip sound_createBuild;
        public AudioClip sound_levelUp;
        public AudioClip sound_yourTurn;
        public AudioClip sound_rob;
        public AudioClip sound_putRobor;
        public AudioClip sound_useRoadCard;
        public AudioClip sound_useLDCard;
        public AudioClip sound_useRidderCard;
        public AudioClip sound_win;
        public AudioClip sound_lose;
        public AudioClip sound_dicing;
        public AudioClip sound_sureExchange;
        public AudioClip sound_getResources;
        public AudioClip sound_sendResources;
        public AudioClip sound_addScore;
        public AudioClip sound_market;
        public AudioClip sound_alert;
        public Sprite sprite_micOn;
        public Sprite sprite_micOff;
        public Sprite sprite_voiceOn;
        public Sprite sprite_voiceOff;

        /// <summary>
        /// JudgeCanBuild treats any value other than 2 as the setup phase, where a building needs
        /// no adjoining road of the player's own.
        /// </summary>
        private int gameInitState = 0; // 游戏状态，0为最开始的初始化阶段，1为游戏已加载了地图，但未开始游戏的阶段，2为正式开始游戏（不在自己行动时会回到1）
        private long timeStamp; //本局游戏开始时间戳
        private PlayerActionState actionState; // 当前玩家所在的行动阶段
        public GameObject Prefab_Skin; // 皮肤装饰预置物
        /// <summary>
        /// Update checks this for null before redrawing, so the countdown still runs when no time
        /// view exists.
        /// </summary>
        GameObject timeView; // 显示倒计时的视图
        /// <summary>
        /// SureChooseResources destroys it once a rabbit-trade or send-card choice has finished
        /// resolving.
        /// </summary>
        GameObject usingCard; // 正在使用中的卡牌
        /// <summary>
        /// Update resets this to 0 when the local player's turn times out, so a new turn starts
        /// with no road-card placements used.
        /// </summary>
        int roadCardNum; // 以使用筑路次数，最多两次
        bool isDicing; // 等待掷色子中
        [HideInInspector]
        public List<int> gameCards; // 游戏中的卡牌列表
        DateTime dateStart;
        /// <summary>
        /// Seconds left in the current turn. Update only counts down while this is positive and
        /// clamps it to 0 at the end.
        /// </summary>
        private float timeNow;
        List<int> dropPlayerSeats; // 因为必须交牌而停止的玩家列表
        /// <summary>
        /// The pending action. ClickBuild, ClickRoad and ClickPice replace it with a new bean each
        /// time, so only the last selection is kept.
        /// </summary>
        PlayerActionBean actionBeanHold;
        bool isGameOver = false;
        /// <summary>
        /// Awake runs before Start, so the player list and the board graph built by InitGame
        /// already exist when the mode-specific setup in Start runs.
        /// </summary>
        private void Awake()
        {
            // Both canvases are fitted before InitGame reads the layers, so the board objects are
            // laid out for the screen before they are linked.
            FitCanvasScaler(bgScaler, true);
            FitCanvasScaler(uiScaler, true);
            FitSpecialPhoneForTransform(PlayersLayer);
            InitGame();
        }

        private void Start()
        {

            // Each mode hides the controls it cannot use. Single has no chat or voice, History and
            // Guide have neither voice nor exit, and only Guide shows the skip button. Guide is
            // the only mode that does not set mapScaler.isOpen.
            switch (GameSettingControl.Instance().mode)
            {
                case GameMode.Single:
                    mapScaler.isOpen = true;
                    btn_chat.SetActive(false);
                    btn_speak.SetActive(false);
                    btn_listen.SetActive(false);
                    StartSingleGame();
                    break;
                case GameMode.Online:
                    // Registers the speaker refresh callback before the button sprites are set, so
                    // later voice status changes can update the buttons.
                    GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
                    mapScaler.isOpen = true;
                    btn_exit.SetActive(false);
                    RefreshOnlineGamePlayers();
                    // The mic and speaker buttons start with the voice controller's current state
                    // instead of a fixed default.
                    if (GVoiceController.Instance().GetMicStatus() == true)
                    {
                        btn_speak.GetComponent<Image>().sprite = sprite_micOn;
                    }
                    else
                    {
                        btn_speak.GetComponent<Image>().sprite = sprite_micOff;
                    }
                    if (GVoiceController.Instance().GetSpeakerStatus() == true)
                    {
                        btn_listen.GetComponent<Image>().sprite = sprite_voiceOn;
                    }
                    else
                    {
                        btn_listen.GetComponent<Image>().sprite = sprite_voiceOff;
                    }
                    break;
                case GameMode.History:
                    mapScaler.isOpen = true;
                    RefreshOnlineGamePlayers();
                    btn_exit.SetActive(false);
                    btn_chat.SetActive(false);
                    btn_speak.SetActive(false);
                    btn_listen.SetActive(false);
                    break;
                case GameMode.Guide:
                    btn_exit.SetActive(false);
                    btn_jump.SetActive(true);
                    btn_chat.SetActive(false);
                    btn_speak.SetActive(false);
                    btn_listen.SetActive(false);
                    ShowGuide();
                    break;
            }
        }

        private void Update()
        {
            // Does nothing while no turn time is running, for example after a timeout has clamped
            // timeNow to 0.
            if (timeNow > 0)
            {
                // With no player list the timer is stopped at once, so the rest of the countdown
                // never reads player data.
                if (playerControls == null)
                {
                    timeNow = 0;
                    return;
                }
                // This condition is true only on the frame that crosses the five-second mark. For
                // example, timeNow 5.02 with deltaTime 0.03 becomes 4.99 and the alert plays. On
                // the next frame timeNow is no longer above 5, so it plays once, and only on the
                // local player's turn.
                if (timeNow > 5.0f && timeNow - Time.deltaTime <= 5.0f && turnSeat == meSeat)
                {
                    audioPlayer.playSound(sound_alert);
                    ShowToast("只剩5秒执行时间了!");
                }
                // Rounding up means a whole number only changes when a boundary is crossed. For
                // example, 2.4 shows 3, and after a 0.5 step it becomes 1.9, shows 2 and triggers
                // one redraw.
                int beforeInt = (int)Math.Ceiling(timeNow);
                timeNow -= Time.deltaTime;
                int afterInt = (int)Math.Ceiling(timeNow);
                if (afterInt != beforeInt && timeView != null)
                {
                    ChangeTimeNum(afterInt);
                }
                // Clamping to 0 makes the next Update skip the whole block, so the timeout logic
                // below runs only once per turn.
                if (timeNow <= 0)
                {
                    timeNow = 0;
                    // 如果规定时间内你没有操作任何操作，则进入添加卡牌或交易牌结束状态，下一玩家开始计时
                    if (turnSeat == meSeat)
                    {
                        actionState = PlayerActionState.Idle;
                        roadCardNum = 0;
                        ToOtherPlayerActionState();
                    }
                }

            }
        }

        /// <summary>
        /// Each of the four state switchers first closes the three panels and the confirm dialog
        /// and clears highlights, so no half-finished selection outlives a phase change. This one
        /// is the waiting state: Finish stays visible but disabled, and only card use stays
        /// enabled.
        /// </summary>
        private void ToOtherPlayerActionState()
        {
            chooseResourceControl.CloseView();
            useCardControl.CloseView();
            buyResourceControl.CloseView();
            view_Sure.SetActive(false);
            CancelAllHighlight();
            Btn_Bank.interactable = false;
            Btn_FinishAction.interactable = false;
            Btn_FinishAction.gameObject.SetActive(true);
            Btn_Dice.interactable = false;
            Btn_Dice.gameObject.SetActive(false);
            Btn_UseCards.interactable = true;
        }

        /// <summary>
        /// The roll-dice phase. The dice button replaces the Finish button, and bank and card use
        /// are both disabled until the roll.
        /// </summary>
        private void ToDiceState()
        {
            chooseResourceControl.CloseView();
            useCardControl.CloseView();
            buyResourceControl.CloseView();
            view_Sure.SetActive(false);
            CancelAllHighlight();
            Btn_Bank.interactable = false;
            Btn_FinishAction.gameObject.SetActive(false);
            Btn_Dice.gameObject.SetActive(true);
            Btn_Dice.interactable = true;
            Btn_UseCards.interactable = false;
        }

        /// <summary>
        /// Locks every action, and also hides the toast. SureUseCard enters this state while a card
        /// resolves, so nothing else can be clicked in the meantime.
        /// </summary>
        private void ToForbidActionState()
        {
            chooseResourceControl.CloseView();
            useCardControl.CloseView();
            buyResourceControl.CloseView();
            view_Sure.SetActive(false);
            CancelAllHighlight();
            Btn_Bank.interactable = false;
            Btn_FinishAction.gameObject.SetActive(true);
            Btn_FinishAction.interactable = false;
            Btn_Dice.gameObject.SetActive(false);
            Btn_UseCards.interactable = false;
            toastView.SetActive(false);
        }

        /// <summary>
        /// The free-action phase after rolling. Bank, Finish and card use are all enabled, then
        /// HighLightEnableActions marks what can be built.
        /// </summary>
        private void ToActionState()
        {
            chooseResourceControl.CloseView();
            useCardControl.CloseView();
            buyResourceControl.CloseView();
            view_Sure.SetActive(false);
            CancelAllHighlight();
            Btn_Bank.interactable = true;
            Btn_FinishAction.gameObject.SetActive(true);
            Btn_FinishAction.interactable = true;
            Btn_Dice.gameObject.SetActive(false);
            Btn_UseCards.interactable = true;
            HighLightEnableActions();
        }

        /// <summary>
        /// 更改时间图片
        /// </summary>
        /// <param name="num"></param>
		void ChangeTimeNum(int num)
        {
            // A negative value leaves the current digits on screen.
            if (num < 0)
            {
                return;
            }
            // The count is read first and children are fetched by index. Unity's Destroy only
            // takes effect at the end of the frame, so the old children keep their indices during
            // the loop while the new digits are added after them.
            int clearCount = timeView.transform.childCount;
            for (int i = 0; i < clearCount; i++)
            {
                Destroy(timeView.transform.GetChild(i).gameObject);
            }
            // Splits the number into decimal digits. For example, 125 gives 1, 2 and 5, and 45
            // gives 0, 4 and 5, so only 4 and 5 are drawn.
            int hundreds = num / 100;
            int tens = (num % 100) / 10;
            int ones = num % 10;
            if (hundreds > 0)
            {
                GameObject hundredsImg = Instantiate(Prefab_timeNum);
                hundredsImg.GetComponent<Image>().sprite = timeNums[hundreds];
                hundredsImg.transform.SetParent(timeView.transform);
            }
            // The tens digit is drawn only when it is nonzero.
            if (tens > 0)
            {
                GameObject tensImg = Instantiate(Prefab_timeNum);
                tensImg.GetComponent<Image>().sprite = timeNums[tens];
                tensImg.transform.SetParent(timeView.transform);
            }
            // The ones digit is always drawn, so a value of 0 still shows a single 0.
            GameObject onesImg = Instantiate(Prefab_timeNum);
            onesImg.GetComponent<Image>().sprite = timeNums[ones];
            onesImg.transform.SetParent(timeView.transform);
        }



        /// <summary>
        /// 初始化
        /// </summary>
        void InitGame()
        {

            // 初始化玩家
            for (int i = 0; i < PlayersLayer.childCount; i++)
            {
                // Players are ordered by their child order under PlayersLayer. The first playerNum
                // children are kept as seats 0 and up, and the rest are destroyed. Destroy is
                // deferred, so childCount stays stable through the loop.
                Transform child = PlayersLayer.GetChild(i);
                CatanPlayerControl playerControl = child.GetComponent<CatanPlayerControl>();
                if (i < GameSettingControl.Instance().playerNum)
                {
                    playerControls.Add(playerControl);
                }
                else
                {
                    Destroy(child.gameObject);
                }
            }

            // 初始化图块层
            List<GameObject> HightlightTagControl = new List<GameObject>();
            // The highlight markers are collected first so that tile i can take marker i. This
            // relies on both layers listing children in the same board order.
            for (int i = 0; i < ResourcesTagLayer.childCount; i++)
            {
                HightlightTagControl.Add(ResourcesTagLayer.GetChild(i).gameObject);
            }
            for (int i = 0; i < ResourcesLayer.childCount; i++)
            {
                PiceCoontrol picecontrol = ResourcesLayer.GetChild(i).GetComponent<PiceCoontrol>();
                // Pices and piceCoontrols are filled in the same order, so one index names the
                // same tile in both lists.
                Pices.Add(ResourcesLayer.GetChild(i));
                picecontrol.HightlightTagControl = HightlightTagControl[i].GetComponent<ChooseTagControl>();
                piceCoontrols.Add(picecontrol);
            }

            // 初始化数字层
            for (int i = 0; i < NumsLayer.childCount; i++)
            {
                // Number tokens are stored in child order; nothing here links them to tiles.
                Nums.Add(NumsLayer.GetChild(i));
            }
            // 初始化建造层
            List<GameObject> HightlightBuildTagControl = new List<GameObject>();
            for (int i = 0; i < BuildsTagLayer.childCount; i++)
            {
                HightlightBuildTagControl.Add(BuildsTagLayer.GetChild(i).gameObject);
            }
            for (int i = 0; i < BuildsLayer.childCount; i++)
            {
                BuildControl buildControl = BuildsLayer.GetChild(i).GetComponent<BuildControl>();
                buildControl.HightlightTagControl = HightlightBuildTagControl[i].GetComponent<ChooseTagControl>();
                buildControls.Add(buildControl);
            }
            // 初始化道路层
            List<GameObject> HightlightRoadTagControl = new List<GameObject>();
            for (int i = 0; i < RoadsTagLayer.childCount; i++)
            {
                HightlightRoadTagControl.Add(RoadsTagLayer.GetChild(i).gameObject);
            }
            for (int i = 0; i < RoadsLayer.childCount; i++)
            {
                RoadControl roadControl = RoadsLayer.GetChild(i).GetComponent<RoadControl>();
                roadControl.HightlightTagControl = HightlightRoadTagControl[i].GetComponent<ChooseTagControl>();
                roadControls.Add(roadControl);
            }
            // 对物体链接赋值
            MapPropertys mapPropertys = new MapPropertys();
            for (int i = 0; i < piceCoontrols.Count; i++)
            {
                foreach (var j in mapPropertys.buildsForPice[i])
                {
                    // Each entry j is an index into buildControls, so every index in the table has
                    // to be within the number of build spots.
                    piceCoontrols[i].buildControls.Add(buildControls[j]);
                }
            }
            for (int i = 0; i < buildControls.Count; i++)
            {
                foreach (var j in mapPropertys.buildsForBuild[i])
                {
                    buildControls[i].buildControls.Add(buildControls[j]);
                }
                foreach (var j in mapPropertys.picesForBuild[i])
                {
                    buildControls[i].piceCoontrols.Add(piceCoontrols[j]);
                }
                foreach (var j in mapPropertys.roadsForBuild[i])
                {
                    buildControls[i].roadControls.Add(roadControls[j]);
                }
            }
            for (int i = 0; i < roadControls.Count; i++)
            {
                RoadControl roadControl = roadControls[i];
                // Every road gets exactly one build spot at each end. ClickBuild, JudgeCanBuild
                // and other code reach neighbours through these links, not through positions on
                // screen.
                roadControl.leftBuildControl = buildControls[mapPropertys.buildForRoadLeft[i]];
                roadControl.rightBuildControl = buildControls[mapPropertys.buildForRoadRight[i]];
                foreach (var j in mapPropertys.roadsForRoadLeft[i])
                {
                    roadControl.leftRoadControls.Add(roadControls[j]);
                }
                foreach (var j in mapPropertys.roadsForRoadRight[i])
                {
                    roadControl.rightRoadControls.Add(roadControls[j]);
                }
                // Roads with the indices listed here get -60 and those in the next switch get 60.
                // Any road in neither list keeps the rotateAngle it already had.
                switch (i)
                {
                    case 0:
                        roadControl.rotateAngle = -60;
                        break;
                    case 2:
                        roadControl.rotateAngle = -60;
                        break;
                    case 4:
                        roadControl.rotateAngle = -60;
                        break;
                    case 10:
                        roadControl.rotateAngle = -60;
                        break;
                    case 12:
                        roadControl.rotateAngle = -60;
                        break;
                    case 14:
                        roadControl.rotateAngle = -60;
                        break;
                    case 16:
                        roadControl.rotateAngle = -60;
                        break;
                    case 23:
                        roadControl.rotateAngle = -60;
                        break;
                    case 25:
                        roadControl.rotateAngle = -60;
                        break;
                    case 27:
                        roadControl.rotateAngle = -60;
                        break;
                    case 29:
                        roadControl.rotateAngle = -60;
                        break;
                    case 31:
                        roadControl.rotateAngle = -60;
                        break;
                    case 40:
                        roadControl.rotateAngle = -60;
                        break;
                    case 42:
                        roadControl.rotateAngle = -60;
                        break;
                    case 44:
                        roadControl.rotateAngle = -60;
                        break;
                    case 46:
                        roadControl.rotateAngle = -60;
                        break;
                    case 48:
                        roadControl.rotateAngle = -60;
                        break;
                    case 55:
                        roadControl.rotateAngle = -60;
                        break;
                    case 57:
                        roadControl.rotateAngle = -60;
                        break;
                    case 59:
                        roadControl.rotateAngle = -60;
                        break;
                    case 61:
                        roadControl.rotateAngle = -60;
                        break;
                    case 67:
                        roadControl.rotateAngle = -60;
                        break;
                    case 69:
                        roadControl.rotateAngle = -60;
                        break;
                    case 71:
                        roadControl.rotateAngle = -60;
                        break;
                }
                switch (i)
                {
                    case 1:
                        roadControl.rotateAngle = 60;
                        break;
                    case 3:
                        roadControl.rotateAngle = 60;
                        break;
                    case 5:
                        roadControl.rotateAngle = 60;
                        break;
                    case 11:
                        roadControl.rotateAngle = 60;
                        break;
                    case 13:
                        roadControl.rotateAngle = 60;
                        break;
                    case 15:
                        roadControl.rotateAngle = 60;
                        break;
                    case 17:
                        roadControl.rotateAngle = 60;
                        break;
                    case 24:
                        roadControl.rotateAngle = 60;
                        break;
                    case 26:
                        roadControl.rotateAngle = 60;
                        break;
                    case 28:
                        roadControl.rotateAngle = 60;
                        break;
                    case 30:
                        roadControl.rotateAngle = 60;
                        break;
                    case 32:
                        roadControl.rotateAngle = 60;
                        break;
                    case 39:
                        roadControl.rotateAngle = 60;
                        break;
                    case 41:
                        roadControl.rotateAngle = 60;
                        break;
                    case 43:
                        roadControl.rotateAngle = 60;
                        break;
                    case 45:
                        roadControl.rotateAngle = 60;
                        break;
                    case 47:
                        roadControl.rotateAngle = 60;
                        break;
                    case 54:
                        roadControl.rotateAngle = 60;
                        break;
                    case 56:
                        roadControl.rotateAngle = 60;
                        break;
                    case 58:
                        roadControl.rotateAngle = 60;
                        break;
                    case 60:
                        roadControl.rotateAngle = 60;
                        break;
                    case 66:
                        roadControl.rotateAngle = 60;
                        break;
                    case 68:
                        roadControl.rotateAngle = 60;
                        break;
                    case 70:
                        roadControl.rotateAngle = 60;
                        break;
                }
            }
            // 添加点击玩家事件
            foreach (var i in playerControls)
            {
                var eventTrigger = i.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback = new EventTrigger.TriggerEvent();
                entry.callback.AddListener((arg0) => { i.ClickPlayer(); });
                eventTrigger.triggers.Add(entry);
                i.clickCallback = ClickPlayer;
            }
            foreach (var i in piceCoontrols)
            {
                var eventTrigger = i.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback = new EventTrigger.TriggerEvent();
                entry.callback.AddListener((arg0) => { i.ClickPice(); });
                eventTrigger.triggers.Add(entry);
                i.clickBuildCallback = ClickPice;
            }
            foreach (var i in buildControls)
            {
                var eventTrigger = i.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback = new EventTrigger.TriggerEvent();
                entry.callback.AddListener((arg0) => { i.ClickBuild(); });
                eventTrigger.triggers.Add(entry);
                i.clickBuildCallback = ClickBuild;
            }
            foreach (var i in roadControls)
            {
                var eventTrigger = i.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback = new EventTrigger.TriggerEvent();
                entry.callback.AddListener((arg0) => { i.ClickRoad(); });
                eventTrigger.triggers.Add(entry);
                i.clickRoadCallback = ClickRoad;
            }
            // Each panel gets its confirm callback and a reference back to this class, so
            // confirming in a panel leads into the matching Sure method below.
            chooseResourceControl.sureBtnClickCallback = SureChooseResources;
            chooseResourceControl.gameControl = this;
            useCardControl.sureBtnClickCallback = SureUseCard;
            useCardControl.gameControl = this;
            buyResourceControl.sureBtnClickCallback = SureBuyResource;
            buyResourceControl.gameControl = this;
        }

        /// <summary>
        /// 点击建造物
        /// </summary>
        /// <param name="buildControl"></param>
        void ClickBuild(BuildControl buildControl)
        {
            // The build spot's index in buildControls becomes the action position, which is the
            // same index the MapPropertys tables use.
            actionBeanHold = new PlayerActionBean();
            actionBeanHold.playerId = NetManager.Instance().userData.userid;
            actionBeanHold.position = buildControls.IndexOf(buildControl);
            // clickType chooses the action: 1 builds on an empty spot, 2 upgrades a building, and
            // 3 robs the player who owns the building.
            switch (buildControl.clickType)
            {
                case 1:
                    {
                        // In Guide mode only build spot 28 is accepted; the click then hides the
                        // guide's step pointer at child 4 before going on.
                        if (GameSettingControl.Instance().mode == GameMode.Guide)
                        {
                            if (buildControl != buildControls[28])
                            {
                                return;
                            }
                            guideView.transform.GetChild(4).gameObject.SetActive(false);
                        }
                        actionBeanHold.actionType = (int)PlayerBehavior.BUILD;
                    }
                    break;
                case 2:
                    {
                        if (GameSettingControl.Instance().mode == GameMode.Guide)
                        {
                            if (buildControl != buildControls[28])
                            {
                                return;
                            }
                            guideView.transform.GetChild(4).gameObject.SetActive(false);
                        }
                        actionBeanHold.actionType = (int)PlayerBehavior.LEVELUP;
                    }
                    break;
                case 3:
                    {
                        actionBeanHold.actionType = (int)PlayerBehavior.ROBFROMTHETOP;
                        actionBeanHold.robPlayerSeat = buildControl.playerSeat;
                        // The target's id comes from the seat stored on the building, so the seat
                        // has to index a player that still exists in playerControls.
                        actionBeanHold.robPlayerId = playerControls[buildControl.playerSeat].playerId;
                    }
                    break;
            }
            view_Sure.SetActive(true);
        }

        void ClickRoad(RoadControl roadControl)
        {
            // In Guide mode only road 41 is accepted, and picking it hides guide child 2.
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                if (roadControl != roadControls[41])
                {
                    return;
                }
                guideView.transform.GetChild(2).gameObject.SetActive(false);
            }
            actionBeanHold = new PlayerActionBean();
            actionBeanHold.playerId = NetManager.Instance().userData.userid;
            actionBeanHold.actionType = (int)PlayerBehavior.ROAD;
            actionBeanHold.position = roadControls.IndexOf(roadControl);
            view_Sure.SetActive(true);
        }

        void ClickPice(PiceCoontrol piceControl)
        {
            // Clicking a tile sets up a ROB action whose position is the tile's index in
            // piceCoontrols.
            actionBeanHold = new PlayerActionBean();
            actionBeanHold.playerId = NetManager.Instance().userData.userid;
            actionBeanHold.actionType = (int)PlayerBehavior.ROB;
            actionBeanHold.position = piceCoontrols.IndexOf(piceControl);
            view_Sure.SetActive(true);
        }

        /// <summary>
        /// 确定购买资源
        /// </summary>
        /// <param name="buyResource"></param>
        /// <param name="payResources"></param>
        void SureBuyResource(int buyResource, List<int> payResources)
        {
            // The resources paid go in as castoff, and the one bought resource is wrapped in a
            // one-item list.
            audioPlayer.playSound(sound_sureExchange);
            actionBeanHold = new PlayerActionBean();
            actionBeanHold.playerId = NetManager.Instance().userData.userid;
            actionBeanHold.actionType = (int)PlayerBehavior.EXCHANGE; // 这个序号是为了兼容之前的客户端服务端
            actionBeanHold.castoff = payResources;
            actionBeanHold.resource = new List<int> { buyResource, };
            // The bean is serialized twice: once into the body string and again inside the outer
            // code-301 message. Other modes do not send anything and only apply the action
            // locally.
            if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                Dictionary<string, object> jsonData = new Dictionary<string, object>();
                jsonData.Add("code", 301);
                jsonData.Add("body", JsonMapper.ToJson(actionBeanHold));
                NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(jsonData));
            }
            // The trade is always applied locally. When it finishes, highlights are redrawn only
            // if it is still the local player's turn and this is not a replay, because the new
            // resources may unlock actions.
            PlayerBuyResource(meSeat, buyResource, payResources, () =>
                {
                    if (GameSettingControl.Instance().mode != GameMode.History && meSeat == turnSeat)
                    {
                        HighLightEnableActions();
                    }
                });
        }

        void SureUseCard(int cardIndex)
        {
            // Actions are locked before anything else, so no other click can start while the card
            // is sent and resolved.
            ToForbidActionState();
            actionBeanHold = new PlayerActionBean();
            actionBeanHold.playerId = NetManager.Instance().userData.userid;
            actionBeanHold.actionType = (int)PlayerBehavior.USECARD;
            actionBeanHold.cardIndex = cardIndex;
            if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                Dictionary<string, object> jsonData = new Dictionary<string, object>();
                jsonData.Add("code", 301);
                jsonData.Add("body", JsonMapper.ToJson(actionBeanHold));
                NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(jsonData));
            }
            UseCard(meSeat, cardIndex, null);
        }

        /// <summary>
        /// 选择好了资源
        /// </summary>
        /// <param name="chooseType"></param>
        void SureChooseResources(int chooseType, List<int> choosedesources)
        {
            actionBeanHold = new PlayerActionBean();
            actionBeanHold.playerId = NetManager.Instance().userData.userid;
            // chooseType comes from the choose panel: 1 discards cards, 2 takes a rabbit trade,
            // and 3 hands out resources. Each case uses its own raw action number in the bean.
            switch (chooseType)
            {
                case 1: // 丢弃交换牌
                    {
                        actionBeanHold.actionType = 15;
                        actionBeanHold.castoff = choosedesources;
                        if (GameSettingControl.Instance().mode == GameMode.Online)
                        {
                            Dictionary<string, object> jsonData = new Dictionary<string, object>();
                            jsonData.Add("code", 301);
                            jsonData.Add("body", JsonMapper.ToJson(actionBeanHold));
                            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(jsonData));
                        }
                        // The discard is applied locally right after sending. It has no callback,
                        // so this method does not change the button state here.
                        ThePlayerDropResources(meSeat, choosedesources);
                    }
                    break;
                case 2: // 交易灵兔牌
                    {
                        actionBeanHold.actionType = 14;
                        actionBeanHold.resource = choosedesources;
                        if (GameSettingControl.Instance().mode == GameMode.Online)
                        {
                            Dictionary<string, object> jsonData = new Dictionary<string, object>();
                            jsonData.Add("code", 301);
                            jsonData.Add("body", JsonMapper.ToJson(actionBeanHold));
                            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(jsonData));
                        }
                        // Only the first chosen resource goes to PlayerLDResources, although the
                        // whole list is sent. When it finishes, the card being played is removed
                        // and the action state returns if it is still the local player's turn.
                        PlayerLDResources(meSeat, choosedesources[0], () =>
                            {
                                if (usingCard != null)
                                {
                                    Destroy(usingCard);
                                }
                                if (GameSettingControl.Instance().mode != GameMode.History && meSeat == turnSeat)
                                {
                                    ToActionState();
                                }
                            });
                    }
                    break;
                case 3: // 送牌
                    {
                        actionBeanHold.actionType = 13;
                        actionBeanHold.resource = choosedesources;
                        if (GameSettingControl.Instance().mode == GameMode.Online)
                        {
                            Dictionary<string, object> jsonData = new Dictionary<string, object>();
                            jsonData.Add("code", 301);
                            jsonData.Add("body", JsonMapper.ToJson(actionBeanHold));
                            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(jsonData));
                        }
                        // Each resource is sent 0.1 seconds after the previous one. For example,
                        // three resources start at 0, 0.1 and 0.2 seconds, all from the screen
                        // point of the world origin.
                        for (int i = 0; i < choosedesources.Count; i++)
                        {
                            int buy = choosedesources[i];
                            // Only the last resource, the one that starts latest, carries the
                            // cleanup callback, so the card is removed and the action state
                            // returns after the final send.
                            if (i == choosedesources.Count - 1)
                            {
                                SendResourceToPlayer(meSeat, buy, Camera.main.WorldToScreenPoint(Vector3.zero), i * 0.1f, () =>
                                {
                                    if (usingCard != null)
                                    {
                                        Destroy(usingCard);
                                    }
                                    if (GameSettingControl.Instance().mode != GameMode.History && turnSeat == meSeat)
                                    {
                                        ToActionState();
                                    }
                                });
                            }
                            else
                            {
                                SendResourceToPlayer(meSeat, buy, Camera.main.WorldToScreenPoint(Vector3.zero), i * 0.1f, null);
                            }
                        }
                    }
                    break;

            }
        }

        public bool JudgeCanBuild(int playerSeat, BuildControl buildControl)
        {
            // The spot must be empty, and every neighbouring spot must be empty too, so two
            // buildings are never placed side by side.
            if ((buildControl.level) != 0)
            {
                return false;
            }
            foreach (var i in buildControl.buildControls)
            {
                if (i.level != 0)
                {
                    return false;
                }
            }
            CatanPlayerControl playerControl = playerControls[playerSeat];
            // Outside the main game (gameInitState other than 2), placement only needs the spacing
            // rule above.
            if (gameInitState != 2)
            {
                return true;
            }
            // In the main game the spot also needs one of its roads to belong to this seat. For
            // example, a spot whose three roads belong to seats 1, -, and 2 passes for seats 1 and
            // 2 and fails for any other seat.
            foreach (var i in buildControl.roadControls)
            {
                if (i.playerSeat == playerSeat)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
