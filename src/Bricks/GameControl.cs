/*
 * Runs one table of a tile-drafting board game in Unity in four modes: a local game against robot
 * seats, an online room driven by server messages, History mode (which reuses the online setup),
 * and a scripted tutorial. InitGame builds the homes, dishes, a shared desk dish and the player
 * figures, trims them to the seat count and binds click callbacks; MoveSelfSeat then rotates the
 * seat-indexed lists so that list index equals seat number. A move is PlayerChooseBrake (take
 * tiles from a dish) followed by PlayerPutBrake (place them on a pattern line or the floor),
 * chained through DOTween callbacks. Round scoring and final scoring walk the players in list
 * order through callback chains that end in the next round, a message completion or ShowGameOver.
 * The fields state, turnSeat, meSeat, nextStartSeat and timeCount are shared by all of these paths
 * and by Update's turn timer.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Bricks
{
    public class GameControl : AlvaraGameControl
    {
        /// <summary>
        /// Durations in seconds for figure and tile animations. PlayerChooseBrake runs appear, hold
        /// and disappear twice, so one take lasts about 0.5 × 6 = 3 seconds before its callback,
        /// and PlayerPutBrake staggers each placed tile by animationTIme_showBrake.
        /// </summary>
        public const float animationTIme_player_disappear = 0.5f;
        public const float animationTIme_player_appear = 0.5f;
        public const float animationTIme_player_hold = 0.5f;
        public const float animationTIme_player_fly = 1f;
        public const float animationTIme_showBrake = 0.2f;
        public const float animationTIme_brake = 0.5f;
        public const float animationTIme_score = 1f;
        public const float animationTIme_addScore = 0.5f;

        /// <summary>
        /// The background cloud scrolled every frame by CloudMove; starlayer and Prefab_star are
        /// the parent and prefab for the twinkle bursts made by RandomStar.
        /// </summary>
        public GameObject cloud;
        public GameObject starlayer;
        public GameObject Prefab_star;

        /// <summary>
        /// Full-screen touch layer shown while the camera is focused on one home; Touch_Drag orbits
        /// the camera and Touch_Click hides the layer again.
        /// </summary>
        public GameObject layer_touch;

        public Transform defaultWatchPoint;

        /// <summary>
        /// Scene anchors for several seat layouts at once. InitGame destroys the entries the
        /// current seat count does not use, so the survivors line up index by index with homes,
        /// players and dishes.
        /// </summary>
        public List<GameObject> homeWatchPoints;
        public List<GameObject> homePositions;
        public List<GameObject> dishPositions;
        public List<GameObject> homeInfos;

        /// <summary>
        /// Tile prefabs indexed by tile color (0 to 4): the 3D pieces for the board and their UI
        /// counterparts for the choice panels, with the same index meaning the same color.
        /// </summary>
        public GameObject[] Prefab_Brakes;
        public GameObject[] Prefab_UIBrakes;
        public GameObject Prefab_home;
        public GameObject Prefab_player;
        public GameObject Prefab_dish;
        public GameObject Prefab_deskDish;
        public GameObject Prefab_Score;

        /// <summary>
        /// Marker for the first player to take from the desk dish in a round. It sits in that
        /// player's floor row, uses up one floor slot and costs one point in CountMinusScore.
        /// </summary>
        public GameObject nextStartFlag;

        /// <summary>
        /// Choice UI: view_showDish lists the tiles of the opened dish, view_showBoard shows the
        /// five pattern lines as targets, view_showBoard_Choosed shows the picked tiles, and
        /// choosedNum shows a count when more than five are picked.
        /// </summary>
        public GameObject panel_choose;
        public GameObject view_showDish;
        public GameObject view_showBoard;
        public GameObject view_showBoard_Choosed;
        public List<GameObject> view_showBoard_Lines;
        public GameObject choosedNum;
        public GameObject btn_submit;

        public GameObject panel_gameOver;

        public AlvaraAudioPlayer audioPlayer;

        public GameObject btn_speak;
        public GameObject btn_listen;

        public GameObject watchPosition;

        public GameObject btn_surrender;

        public GameObject btn_exit;
        public GameObject view_SureExit;
        public GameObject view_SureSurrender;

        public GameObject btn_skipGuid;

        /// <summary>
        /// Shared centre dish. Tiles of a dish that do not match the picked color slide here, and
        /// server messages address it as choice 0.
        /// </summary>
        private GameObject deskDish;

        /// <summary>
        /// Seat name labels, bound to PlayerControl.nickName in InitGame; their children hold the
        /// offline, speaking and VIP markers.
        /// </summary>
        public List<GameObject> playersName;
        public List<GameObject> playerPositions;
        public List<GameObject> aims;

        public Sprite sprite_micOn;
        public Sprite sprite_micOff;
        public Sprite sprite_voiceOn;
        public Sprite sprite_voiceOff;

        /// <summary>
        /// Digit sprites indexed by the digit value; the seat number badges use blackNums[seat +
        /// 1], and the score panels use redNums.
        /// </summary>
        public List<Sprite> blackNums;
        public List<Sprite> redNums;
        public Sprite whiteX;
        public Sprite sprite_bg_box;
        /// <summary>
        /// Home that Touch_Drag orbits around; set in ClickHomeCallBack.
        /// </summary>
        GameObject touchHome;
        public Text text_winner;
        public List<GameObject> playerInfos;
        public Text text_useRound;
        public Text text_useTime;
        public Text text_exp;
        public Text text_gold;
        public Text text_forth;

        /// <summary>
        /// Buttons shown after an online game depending on the sign of addStanding; addStanding is
        /// passed on to CommonFunc when they are clicked.
        /// </summary>
        public GameObject btn_zlbh;
        public GameObject btn_zsjl;
        public int addStanding = 0;

        /// <summary>
        /// Seat-indexed once MoveSelfSeat has run: index i is seat i. The objects built at index 0
        /// (the larger home) end up on the local user's seat.
        /// </summary>
        List<GameObject> homes = new List<GameObject>();
        List<GameObject> dishs = new List<GameObject>();
        List<GameObject> players = new List<GameObject>();

        /// <summary>
        /// Local input state: Idle before a game, PlayerTurn when the local seat may open a dish,
        /// SelfChoosing once it has opened one, Wait otherwise. Update and CancelChoose use it to
        /// decide whether a timeout must undo a half-made choice.
        /// </summary>
        GameState state = GameState.Idle;
        /// <summary>
        /// meSeat -1 means the local user has no seat (spectator or not set up yet); turnSeat -1
        /// means no seat is timed or highlighted; nextStartSeat -1 means nobody has taken from the
        /// desk this round.
        /// </summary>
        int meSeat = -1;
        int turnSeat = -1;
        int nextStartSeat = -1;
        /// <summary>
        /// Online, it is increased after each 201 message, so it holds the number of the next
        /// round; a 201 arriving while it is 1 marks the start of the game.
        /// </summary>
        int roundNum = 1;
        /// <summary>
        /// Single-mode bag of undrawn tiles. Discarded line tiles, floor tiles and overflow tiles
        /// return here.
        /// </summary>
        List<BrakeBean> brakesData;
        GameObject me;
        PlayerControl meControl;
        /// <summary>
        /// Seat that started the current single-mode round; it is the last tie-break in
        /// ShowGameOver.
        /// </summary>
        int firstSeat;

        DateTime dateStart;

        /// <summary>
        /// Dish currently listed in view_showDish, or null. After each move RefreshShowUIDish
        /// redraws it, so the list never shows tiles that were already taken.
        /// </summary>
        GameObject dishShowing;

        /// <summary>
        /// Newest server timestamp handled; ReceiveAMessage skips anything older.
        /// </summary>
        long timeStamp = 0;

        /// <summary>
        /// Seconds left in the current turn; Update counts it down while turnSeat is set.
        /// </summary>
        float timeCount;

        GameResoultBean gameResoultBean;
        public GameObject btn_chat;

        public CanvasScaler canvasScaler;
        /// <summary>
        /// Countdown ring and number under the turn seat's info panel. They are looked up again
        /// each time the turn moves to another seat.
        /// </summary>
        private Image img_turn;
        private Text text_turn;

        void Awake()
        {
            // Two tutorial board snapshots in the server's sync format. ShowNextGuide parses
            // guideDatas[guideIndex] and applies it with the same SynOnline* methods used for
            // reconnect data.
            guideDatas = new string[] { "{\"playerId\":0,\"trays\":[{\"index\":1,\"tilingsNum\":4,\"tilings\":[0,0,2,3]},{\"index\":2,\"tilingsNum\":4,\"tilings\":[0,1,1,3]},{\"index\":3,\"tilingsNum\":4,\"tilings\":[0,1,3,4]},{\"index\":4,\"tilingsNum\":4,\"tilings\":[0,1,2,2]},{\"index\":5,\"tilingsNum\":4,\"tilings\":[0,1,4,3]}],\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":null},\"currentPlayerId\":0,\"round\":0,\"timeLeft\":0,\"playerDatas\":[{\"designLines\":[{\"tilingLimit\":0,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":2,\"nowNum\":2,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\":2,\"tiling\":1},{\"tilingLimit\":4,\"nowNum\":2,\"tiling\":2},{\"tilingLimit\":5,\"nowNum\":5,\"tiling\":3}],\"floorLine\":[0],\"wall\":[{\"x\":0,\"y\":0,\"tiling\":0},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":2,\"y\":4,\"tiling\":2}],\"playerId\":10000,\"score\":3},{\"designLines\":[{\"tilingLimit\":1,\"nowNum\":1,\"tiling\":3},{\"tilingLimit\":2,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":4,\"nowNum\":4,\"tiling\":1},{\"tilingLimit\":5,\"nowNum\":3,\"tiling\":0}],\"floorLine\":[2,2],\"wall\":[{\"x\":0,\"y\":1,\"tiling\":1},{\"x\":2,\"y\":4,\"tiling\":2},{\"x\":3,\"y\":2,\"tiling\":4}],\"playerId\":0,\"score\":2}]}"
            , "{\"playerId\":0,\"trays\":[{\"index\":1,\"tilingsNum\":0,\"tilings\":[]},{\"index\":2,\"tilingsNum\":0,\"tilings\":[]},{\"index\":3,\"tilingsNum\":0,\"tilings\":[]},{\"index\":4,\"tilingsNum\":0,\"tilings\":[]},{\"index\":5,\"tilingsNum\":0,\"tilings\":[]}],\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":null},\"currentPlayerId\":0,\"round\":0,\"timeLeft\":0,\"playerDatas\":[{\"designLines\":[{\"tilingLimit\":1,\"nowNum\":1,\"tiling\":3},{\"tilingLimit\":2,\"nowNum\":2,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\":2,\"tiling\":1},{\"tilingLimit\":4,\"nowNum\":2,\"tiling\":3},{\"tilingLimit\":5,\"nowNum\":5,\"tiling\":2}],\"floorLine\":[0],\"wall\":[{\"x\":0,\"y\":0,\"tiling\":0},{\"x\":0,\"y\":1,\"tiling\":1},{\"x\":0,\"y\":2,\"tiling\":2},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":1,\"y\":3,\"tiling\":2},{\"x\":1,\"y\":0,\"tiling\":4},{\"x\":2,\"y\":4,\"tiling\":2},{\"x\":2,\"y\":2,\"tiling\":0},{\"x\":3,\"y\":4,\"tiling\":1},{\"x\":3,\"y\":0,\"tiling\":2},{\"x\":4,\"y\":2,\"tiling\":3},{\"x\":4,\"y\":3,\"tiling\":4}],\"playerId\":10000,\"score\":3},{\"designLines\":[{\"tilingLimit\":1,\"nowNum\":1,\"tiling\":0},{\"tilingLimit\":2,\"nowNum\":2,\"tiling\":2},{\"tilingLimit\":3,\"nowNum\":1,\"tiling\":0},{\"tilingLimit\":4,\"nowNum\":4,\"tiling\":3},{\"tilingLimit\":5,\"nowNum\":3,\"tiling\":0}],\"floorLine\":[-99],\"wall\":[{\"x\":0,\"y\":1,\"tiling\":1},{\"x\":0,\"y\":3,\"tiling\":3},{\"x\":0,\"y\":4,\"tiling\":4},{\"x\":1,\"y\":1,\"tiling\":0},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":1,\"y\":4,\"tiling\":3},{\"x\":1,\"y\":0,\"tiling\":4},{\"x\":2,\"y\":1,\"tiling\":4},{\"x\":3,\"y\":4,\"tiling\":1},{\"x\":3,\"y\":0,\"tiling\":2},{\"x\":3,\"y\":2,\"tiling\":4},{\"x\":4,\"y\":3,\"tiling\":4},{\"x\":4,\"y\":0,\"tiling\":1}],\"playerId\":0,\"score\":2}]}" };
            // The screen is kept awake during play; Btn_SureExit_Click restores the system setting
            // on leaving.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        }

        /// <summary>
        /// Fits the camera and canvas, builds the table, then starts the chosen mode. Single mode
        /// picks seats and starts play after 2 seconds, Online and History seat the room members,
        /// and Guide hides most buttons and runs the tutorial.
        /// </summary>
        void Start()
        {
            // Speaker changes reported by the voice service redraw the speaking icons through
            // RefreshSpeakerStatus.
            GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
            mode = GameSettingControl.Instance().mode;
            FitMainCameraFieldViewToScreen(750, 1334, 5.431135F);
            FitCanvasScaler(canvasScaler, false);
            // InitGame has to run before any mode starts, because every later step indexes the
            // homes, dishs and players lists that it fills.
            InitGame();

            if (GameSettingControl.Instance().mode == GameMode.SingleGame)
            {
                btn_listen.SetActive(false);
                dateStart = DateTime.Now;
                InitSingleGamePlayers();
                ShowToast("游戏开始");
                // Invoke by name depends on StartSingleGame keeping that name; the 2 second delay
                // lets the start toast show first.
                Invoke("StartSingleGame", 2F);
            }
            else if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                // The mic and speaker icons start out matching the voice service's current state.
                if (GVoiceController.Instance().GetMicStatus())
                {
                    btn_speak.GetComponent<Image>().sprite = sprite_micOn;
                }
                else
                {
                    btn_speak.GetComponent<Image>().sprite = sprite_micOff;
                }
                if (GVoiceController.Instance().GetSpeakerStatus())
                {
                    btn_listen.GetComponent<Image>().sprite = sprite_voiceOn;
                }
                else
                {
                    btn_listen.GetComponent<Image>().sprite = sprite_voiceOff;
                }
                StartOnlineGame();
            }
            else if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                btn_chat.SetActive(false);
                btn_listen.SetActive(false);
                btn_exit.SetActive(false);
                btn_skipGuid.SetActive(true);
                StartGuide();
            }
            else if (GameSettingControl.Instance().mode == GameMode.History)
            {
                btn_exit.SetActive(false);
                btn_chat.SetActive(false);
                btn_listen.SetActive(false);
                StartOnlineGame();
            }
            // The mic button exists only online, and a spectator (no seat after StartOnlineGame)
            // always gets the muted icon.
            btn_speak.SetActive(GameSettingControl.Instance().mode == GameMode.Online);
            if (GameSettingControl.Instance().mode == GameMode.Online && me == null)
            {
                btn_speak.GetComponent<Image>().sprite = sprite_micOff;
            }
            // Starts the self-rescheduling star loop.
            PlayStar();
        }

        private void OnDestroy()
        {
            // Kills every running tween, so no pending onComplete chain runs against objects of
            // this scene after it is gone.
            DOTween.KillAll();
        }

        public override float GetHistoryDuration()
        {
            return 5;
        }

        /// <summary>
        /// Sets up a two-seat tutorial: seat 0 is the local user with userid 0 and seat 1 is a
        /// robot with userid 10000. These ids match the playerId fields in the guideDatas
        /// snapshots, which is how SynOnlinePlayer finds each seat.
        /// </summary>
        void StartGuide()
        {
            dateStart = DateTime.Now;
            guideView.SetActive(true);
            homeInfos[0].GetComponent<InfoControl>().num.sprite = blackNums[1];
            GameObject player1 = players[0];
            PlayerControl playerControl1 = player1.GetComponent<PlayerControl>();
            // The chained assignment sets seatnum, meSeat and index all to 0; no MoveSelfSeat is
            // needed, since the local user stays on the index 0 objects.
            int index = playerControl1.playerBean.seatnum = meSeat = 0;
            playerControl1.playerBean.userid = 0;
            playerControl1.playerBean.nickname = NetManager.Instance().userData.nickname;
            playerControl1.playerBean.iconurl = NetManager.Instance().userData.iconurl;
            me = player1;
            meControl = player1.GetComponent<PlayerControl>();
            playerControl1.nickName.transform.GetChild(1).GetComponent<Text>().text = playerControl1.playerBean.nickname;
            CircleImage headIcon = homeInfos[0].GetComponent<InfoControl>().headIcon;
            headIcon.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(playerControl1.playerBean.iconurl,headIcon);

            homeInfos[1].GetComponent<InfoControl>().num.sprite = blackNums[2];
            GameObject player2 = players[1];
            PlayerControl playerControl2 = player2.GetComponent<PlayerControl>();
            playerControl2.playerBean.seatnum = 1;
            playerControl2.playerBean.userid = 10000;
            playerControl2.playerBean.nickname = "机器人" + 1 + "号";
            playerControl2.nickName.transform.GetChild(1).GetComponent<Text>().text = playerControl2.playerBean.nickname;
            // Shows the step selected by the current guideIndex and guideStep.
            ShowNextGuide();
        }

        void ShowNextGuide()
        {
            switch (guideIndex)
            {
                case 0://进入游戏
                    switch (guideStep)
                    {
                        case 0:
                            // On page 0 the user acts. PlayerTurn makes ShowChooseDish record the
                            // opened dish and switch to SelfChoosing.
                            state = GameState.PlayerTurn;
                            guideView.transform.GetChild(0).gameObject.SetActive(true);
                            // ResetData(false) keeps the seat identities from StartGuide and only
                            // clears board data, so the snapshot's playerIds still match the
                            // seats.
                            ResetData(false);
                            ResetScene();
                            SynDataBean synDataBeanGuide = JsonMapper.ToObject<SynDataBean>(guideDatas[guideIndex]);
                            SynOnlineDishs(synDataBeanGuide.trays);
                            SynOnlineDeskDish(synDataBeanGuide.table);
                            SynOnlinePlayer(synDataBeanGuide.playerDatas);
                            guideView.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);

                            // The tips are UI objects, so each dish's world position goes through
                            // WorldToScreenPoint and is then raised 80 pixels to sit above the
                            // dish.
                            Vector3 tipsPos1 = MainCamera.WorldToScreenPoint(dishs[4].transform.position);
                            tipsPos1.y += 80;
                            guideView.transform.GetChild(0).GetChild(0).GetChild(0).transform.position = tipsPos1;

                            Vector3 tipsPos2 = MainCamera.WorldToScreenPoint(dishs[3].transform.position);
                            tipsPos2.y += 80;
                            guideView.transform.GetChild(0).GetChild(0).GetChild(1).transform.position = tipsPos2;
                            // Step 1 is advanced by ClickDishCallback, and only when dishs[3] is
                            // clicked.
                            guideStep = 1;
                            break;
                        case 1:
                            guideView.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                            guideView.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                            // Step 2 is advanced when the UI tile of color 2 is clicked in
                            // ClickUIBrakeCallback.
                            guideStep = 2;
                            break;
                        case 2:
                            guideView.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                            guideView.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                            guideStep = 3;
                            break;
                        case 3:
                            guideView.transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(false);
                            guideView.transform.GetChild(0).GetChild(2).GetChild(2).gameObject.SetActive(true);
                            // Step 4 is advanced by Btn_click_sure when the move is submitted.
                            guideStep = 4;
                            break;
                        case 4:
                            guideView.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                            // Step 5 reaches the default branch when Btn_click_sure's put
                            // animation finishes and calls back here.
                            guideStep = 5;
                            break;
                        default:
                            guideView.transform.GetChild(0).gameObject.SetActive(false);
                            // Goes on to page 1 at once, through recursion.
                            guideIndex = 1;
                            guideStep = 0;
                            ShowNextGuide();
                            break;
                    }
                    break;
                case 1:
                    switch (guideStep)
                    {
                        case 0:
                            // Page 1 is watch-only. Because state is Wait, ShowChooseDish will not
                            // start a choice on dish clicks.
                            state = GameState.Wait;
                            guideView.transform.GetChild(1).gameObject.SetActive(true);
                            ResetData(false);
                            ResetScene();
                            SynDataBean synDataBeanGuide = JsonMapper.ToObject<SynDataBean>(guideDatas[guideIndex]);
                            SynOnlineDishs(synDataBeanGuide.trays);
                            SynOnlineDeskDish(synDataBeanGuide.table);
                            SynOnlinePlayer(synDataBeanGuide.playerDatas);
                            guideView.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);

                            Vector3 tipsPos1 = MainCamera.WorldToScreenPoint(dishs[4].transform.position);
                            tipsPos1.y += 80;
                            guideView.transform.GetChild(1).GetChild(0).GetChild(1).transform.position = tipsPos1;

                            // The second snapshot has a -99 floor entry, so SynOnlinePlayer has
                            // already placed the start flag that this tip points at.
                            Vector3 tipsPos2 = MainCamera.WorldToScreenPoint(nextStartFlag.transform.position);
                            guideView.transform.GetChild(1).GetChild(0).GetChild(0).transform.position = tipsPos2;
                            guideStep = 1;
                            break;
                        case 1:
                            guideView.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
                            guideStep = 2;
                            // Round scoring runs. When CountPlayerRoundLineScore finds
                            // JudgeGameOver true in Guide mode, it calls back here for step 2
                            // instead of starting final scoring.
                            StartCountTurnScore();
                            break;
                        case 2:
                            guideView.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                            Vector3 tipsPos = MainCamera.WorldToScreenPoint(dishs[4].transform.position);
                            tipsPos.y += 80;
                            guideView.transform.GetChild(1).GetChild(0).GetChild(0).transform.position = tipsPos;
                            // Points the tip at the local seat's wall cell in row 1, column 2;
                            // brakeObjects is indexed [row, column].
                            Vector3 tipsPos3 = MainCamera.WorldToScreenPoint(meControl.playerBean.playerData.collectData.brakeObjects[1, 2].transform.position);
                            guideView.transform.GetChild(1).GetChild(1).GetChild(1).transform.position = tipsPos3;
                            guideStep = 3;
                            break;
                        // Leaving the tutorial runs full final scoring, which ends in
                        // ShowGameOver.
                        default:
                            guideView.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                            guideView.transform.GetChild(1).gameObject.SetActive(false);
                            guideIndex = 0;
                            guideStep = 0;
                            guideView.SetActive(false);
                            StartCountScore();
                            break;
                    }
                    break;
            }
        }

        public void Btn_guideContinue_click()
        {
            ShowNextGuide();
        }

        /// <summary>
        /// Drives the cloud and the turn timer. The timer runs only while a seat is highlighted
        /// (turnSeat not -1) and time is left.
        /// </summary>
        private void Update()
        {
            CloudMove();
            if (turnSeat != -1 && timeCount > 0)
            {
                GameObject homeInfo = homeInfos[turnSeat];
                if (timeCount > 5)
                {
                    // True only on the frame where the countdown crosses 5 seconds, so the warning
                    // toast, sound and shake fire once per turn.
                    if (timeCount - Time.deltaTime <= 5)
                    {
                        ShowToast("只剩5秒执行时间了!");
                        audioPlayer.playSound(audioPlayer.sounds[2]);
                        (homeInfo.transform.GetChild(3)).transform.DOShakeRotation(0.5f, new Vector3(0, 0, 30), 60, 90, false);
                    }
                }

                if (img_turn != null)
                {
                    // The ring fill is the fraction of the configured timeout that is left; for
                    // example 12 of 30 seconds gives 0.4.
                    img_turn.fillAmount = (timeCount / GameSettingControl.Instance().timeout);
                }
                timeCount -= Time.deltaTime;

                if (text_turn != null)
                {
                    // Rounded up, so 4.2 seconds shows as 5 and the number reaches 0 only when
                    // time is gone.
                    text_turn.text = Math.Ceiling(timeCount) + "";
                }

                if (timeCount <= 0)
                {
                    timeCount = 0;
                    // When time runs out during the local seat's own choice, the half-made choice
                    // is rolled back. Only PlayerTurn and SelfChoosing qualify, so a move already
                    // submitted (Wait) is left to finish its animation.
                    if (me != null)
                    {
                        if (state == GameState.PlayerTurn || state == GameState.SelfChoosing)
                        {
                            state = GameState.Wait;
                            CancelChoose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts one burst of 1 to 4 stars; the int overload of Random.Range excludes its upper
        /// bound.
        /// </summary>
        void PlayStar()
        {
            RandomStar(UnityEngine.Random.Range(1, 5));
        }

        void RandomStar(int num)
        {
            for (int i = 0; i < num; i++)
            {
                GameObject star = Instantiate(Prefab_star);
                star.transform.SetParent(starlayer.transform, false);
                Vector3 localPosition = star.transform.localPosition;
                // Each star gets a random spot within ±300 of the layer centre and a random
                // uniform scale from 0.2 to 1.
                localPosition.x = UnityEngine.Random.Range(-300, 300);
                localPosition.y = UnityEngine.Random.Range(-300, 300);
                star.transform.localPosition = localPosition;
                float scale = UnityEngine.Random.Range(0.2f, 1);
                star.transform.localScale = new Vector3(scale, scale, 1);
                // Only the last star of a burst schedules the next burst, 5 to 9 seconds after it
                // ends, so just one chain of bursts runs.
                if (i == num - 1)
                {
                    star.GetComponent<Duel_Frame_Anim>().play_once(() =>
                    {
                        Destroy(star);
                        Invoke("PlayStar", UnityEngine.Random.Range(5, 10));
                    });
                    continue;
                }
                star.GetComponent<Duel_Frame_Anim>().play_once(() =>
                {
                    Destroy(star);
                });
            }
        }

        /// <summary>
        /// Scrolls the cloud left at 1024 / 30, about 34 units per second, and jumps it back to x =
        /// 1024 once it is past -(Screen.width + 1024); on a 750-pixel-wide screen that is -1774.
        /// </summary>
        private void CloudMove()
        {
            Vector3 cloudLocalPos = cloud.transform.localPosition;
            cloudLocalPos.x -= Time.deltaTime * 1024 / 30;
            if (cloudLocalPos.x <= -(Screen.width + 1024))
            {
                cloudLocalPos.x = 1024;
            }
            cloud.transform.localPosition = cloudLocalPos;
        }

        /// <summary>
        /// Child 3 of each info panel is the turn indicator; with turnSeat -1 all of them are
        /// hidden.
        /// </summary>
        void HighlightTurnSeat()
        {
            for (int i = 0; i < homeInfos.Count; i++)
            {
                (homeInfos[i].transform.GetChild(3)).gameObject.SetActive(i == turnSeat);
            }
        }

        /// <summary>
        /// Creates four homes, nine dishes, the desk dish and four figures, then deletes what the
        /// seat count does not use. Each seat-count case also trims the anchor lists so that every
        /// remaining list has exactly one entry per object, index for index. After this the lists
        /// are only rotated (MoveSelfSeat and ResetSelfSeat), never resized.
        /// </summary>
        void InitGame()
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject theHome = Instantiate(Prefab_home);
                // Index 0 gets the larger scale; after MoveSelfSeat this home sits on the local
                // user's seat.
                if (i == 0)
                {
                    theHome.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                }
                else
                {
                    theHome.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                }
                homes.Add(theHome);
            }

            for (int i = 0; i < 9; i++)
            {
                GameObject theDish = Instantiate(Prefab_dish);
                dishs.Add(theDish);
            }
            deskDish = Instantiate(Prefab_deskDish);

            for (int i = 0; i < 4; i++)
            {
                GameObject thePlayer = Instantiate(Prefab_player);
                thePlayer.transform.localScale = new Vector3(5, 5, 5);
                players.Add(thePlayer);
            }
            int playerNum = GameSettingControl.Instance().playerNum;
            switch (playerNum)
            {
                // Two seats keep indices 0 and 2 of homes, figures, panels and labels (opposite
                // sides of the table) and the first five dishes.
                case 2:
                    GameObject homeInfo1 = homeInfos[1];
                    GameObject homeInfo3 = homeInfos[3];
                    homeInfos.Remove(homeInfo1);
                    homeInfos.Remove(homeInfo3);
                    Destroy(homeInfo1);
                    Destroy(homeInfo3);

                    GameObject seatInfo1 = playersName[1];
                    GameObject seatInfo3 = playersName[3];
                    playersName.Remove(seatInfo1);
                    playersName.Remove(seatInfo3);
                    Destroy(seatInfo1);
                    Destroy(seatInfo3);

                    GameObject player1 = players[1];
                    GameObject player3 = players[3];
                    players.Remove(player1);
                    players.Remove(player3);
                    Destroy(player1);
                    Destroy(player3);

                    GameObject home1 = homes[1];
                    GameObject home3 = homes[3];
                    homes.Remove(home1);
                    homes.Remove(home3);
                    Destroy(home1);
                    Destroy(home3);

                    GameObject dish6 = dishs[5];
                    GameObject dish7 = dishs[6];
                    GameObject dish8 = dishs[7];
                    GameObject dish9 = dishs[8];
                    dishs.Remove(dish6);
                    dishs.Remove(dish7);
                    dishs.Remove(dish8);
                    dishs.Remove(dish9);
                    Destroy(dish6);
                    Destroy(dish7);
                    Destroy(dish8);
                    Destroy(dish9);

                    // For the seat anchors: the three trailing entries go first, then indices 1
                    // and 3 of the four left, keeping anchors 0 and 2 to match the kept objects.
                    for (int i = 0; i < 3; i++)
                    {
                        GameObject homePosition = homePositions[homePositions.Count - 1];
                        homePositions.Remove(homePosition);
                        Destroy(homePosition);

                        GameObject homewatchPoint = homeWatchPoints[homeWatchPoints.Count - 1];
                        homeWatchPoints.Remove(homewatchPoint);
                        Destroy(homewatchPoint);

                        GameObject playerPosition = playerPositions[playerPositions.Count - 1];
                        playerPositions.Remove(playerPosition);
                        Destroy(playerPosition);

                        GameObject aim = aims[aims.Count - 1];
                        aims.Remove(aim);
                        Destroy(aim);
                    }
                    GameObject homePosition1 = homePositions[1];
                    GameObject homePosition3 = homePositions[3];
                    homePositions.Remove(homePosition1);
                    homePositions.Remove(homePosition3);
                    Destroy(homePosition1);
                    Destroy(homePosition3);

                    GameObject homewatchPoint1 = homeWatchPoints[1];
                    GameObject homewatchPoint3 = homeWatchPoints[3];
                    homeWatchPoints.Remove(homewatchPoint1);
                    homeWatchPoints.Remove(homewatchPoint3);
                    Destroy(homewatchPoint1);
                    Destroy(homewatchPoint3);

                    GameObject playerPosition1 = playerPositions[1];
                    GameObject playerPosition3 = playerPositions[3];
                    playerPositions.Remove(playerPosition1);
                    playerPositions.Remove(playerPosition3);
                    Destroy(playerPosition1);
                    Destroy(playerPosition3);

                    GameObject aim1 = aims[1];
                    GameObject aim3 = aims[3];
                    aims.Remove(aim1);
                    aims.Remove(aim3);
                    Destroy(aim1);
                    Destroy(aim3);

                    // dishPositions loses its last eight entries, then four from index 5. With the
                    // 18 entries the three cases imply, this keeps indices 0 to 4 for the dishes
                    // and the old index 9 as the desk slot read below as
                    // dishPositions[dishs.Count].
                    for (int i = 0; i < 8; i++)
                    {
                        GameObject dishPositon = dishPositions[dishPositions.Count - 1];
                        dishPositions.Remove(dishPositon);
                        Destroy(dishPositon);
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        GameObject dishPosition = dishPositions[5];
                        dishPositions.Remove(dishPosition);
                        Destroy(dishPosition);
                    }
                    break;
                // Three seats drop seat index 2 and two dishes, leaving seven. The seat anchor
                // lists lose their first four entries and dishPositions its first ten, so the
                // trailing three-seat anchors and eight dish anchors remain.
                case 3:
                    GameObject homeInfo2 = homeInfos[2];
                    homeInfos.Remove(homeInfo2);
                    Destroy(homeInfo2);

                    GameObject seatInfo2 = playersName[2];
                    playersName.Remove(seatInfo2);
                    Destroy(seatInfo2);

                    GameObject player2 = players[2];
                    players.Remove(player2);
                    Destroy(player2);

                    GameObject home2 = homes[2];
                    homes.Remove(home2);
                    Destroy(home2);

                    GameObject dish8_3 = dishs[7];
                    GameObject dish9_3 = dishs[8];
                    dishs.Remove(dish8_3);
                    dishs.Remove(dish9_3);
                    Destroy(dish8_3);
                    Destroy(dish9_3);

                    for (int i = 0; i < 4; i++)
                    {
                        GameObject homePosition = homePositions[0];
                        homePositions.Remove(homePosition);
                        Destroy(homePosition);

                        GameObject homewatchPoint = homeWatchPoints[0];
                        homeWatchPoints.Remove(homewatchPoint);
                        Destroy(homewatchPoint);

                        GameObject playerPosition = playerPositions[0];
                        playerPositions.Remove(playerPosition);
                        Destroy(playerPosition);

                        GameObject aim = aims[0];
                        aims.Remove(aim);
                        Destroy(aim);
                    }

                    for (int i = 0; i < 10; i++)
                    {
                        GameObject dishPositon = dishPositions[0];
                        dishPositions.Remove(dishPositon);
                        Destroy(dishPositon);
                    }
                    break;
                // Four seats keep every object and drop the trailing three seat anchors and eight
                // dish anchors, the reverse of the three-seat case.
                case 4:
                    for (int i = 0; i < 3; i++)
                    {
                        GameObject homePosition = homePositions[homePositions.Count - 1];
                        homePositions.Remove(homePosition);
                        Destroy(homePosition);

                        GameObject homewatchPoint = homeWatchPoints[homeWatchPoints.Count - 1];
                        homeWatchPoints.Remove(homewatchPoint);
                        Destroy(homewatchPoint);

                        GameObject playerPosition = playerPositions[playerPositions.Count - 1];
                        playerPositions.Remove(playerPosition);
                        Destroy(playerPosition);

                        GameObject aim = aims[aims.Count - 1];
                        aims.Remove(aim);
                        Destroy(aim);
                    }

                    for (int i = 0; i < 8; i++)
                    {
                        GameObject dishPosition = dishPositions[dishPositions.Count - 1];
                        dishPositions.Remove(dishPosition);
                        Destroy(dishPosition);
                    }
                    break;
            }
            // Pairs each seat's home, figure, info panel, watch point, aim and name label by
            // index. position_Idle is where the figure returns after every move.
            for (int i = 0; i < players.Count; i++)
            {
                homes[i].transform.position = homePositions[i].transform.position;
                HomeControl homeBtn = homes[i].GetComponent<HomeControl>();
                homeBtn.homeIndex = i;
                homeBtn.homeInfo = homeInfos[i];
                homeBtn.watchPoint = homeWatchPoints[i];
                PlayerControl playerControl = players[i].GetComponent<PlayerControl>();
                players[i].transform.position = playerPositions[i].transform.position;
                playerControl.position_Idle = playerPositions[i].transform.position;
                playerControl.transform_Aim = aims[i].transform;
                playerControl.nickName = playersName[i];
            }
            // Runs one step past the last dish: that extra index places the desk dish, so
            // dishPositions has to hold dishs.Count + 1 entries at this point.
            for (int i = 0; i <= dishs.Count; i++)
            {
                if (i == dishs.Count)
                {
                    deskDish.transform.position = dishPositions[i].transform.position;
                }
                else
                {
                    dishs[i].transform.position = dishPositions[i].transform.position;
                }
            }

            foreach (GameObject home in homes)
            {
                home.GetComponent<HomeControl>().clickCallBack = ClickHomeCallBack;
            }
            foreach (GameObject dish in dishs)
            {
                dish.GetComponent<DishControl>().clickCallBack = ClickDishCallback;
            }
            deskDish.GetComponent<DishControl>().clickCallBack = ClickDishCallback;
            foreach (var uiBoardLine in view_showBoard_Lines)
            {
                uiBoardLine.GetComponent<UIPlaceControl>().clickCallBack = ClickUIPlaceCallback;
            }

            foreach (GameObject player in players)
            {
                player.GetComponent<PlayerControl>().clickCallBack = ClickPlayer;
            }

            // Panels and labels are bound to the figure at the same index before any rotation.
            // MoveSelfSeat rotates homeInfos and players together, so the pairing still holds
            // afterwards.
            foreach (GameObject info in homeInfos)
            {
                InfoControl infoControl = info.GetComponent<InfoControl>();
                infoControl.playerControl = players[homeInfos.IndexOf(info)].GetComponent<PlayerControl>();
                infoControl.clickCallBack = ClickPlayer;
            }

            foreach (var seatInfo in playersName)
            {
                InfoControl infoControl = seatInfo.GetComponent<InfoControl>();
                infoControl.playerControl = players[playersName.IndexOf(seatInfo)].GetComponent<PlayerControl>();
                infoControl.clickCallBack = ClickPlayer;
            }
        }

        /// <summary>
        /// Rotates homes, players and homeInfos right by selfSeat, so the objects built at index 0
        /// end up at index selfSeat. Example: [A, B, C, D] with selfSeat 1 becomes [D, A, B, C], so
        /// seat 1 is A. playersName is not rotated, because each figure already holds its own
        /// label.
        /// </summary>
        void MoveSelfSeat(int selfSeat)
        {
            for (int i = 0; i < selfSeat; i++)
            {
                GameObject homeFirst = homes[homes.Count - 1];
                homes.Remove(homeFirst);
                homes.Insert(0, homeFirst);

                GameObject playerFirst = players[players.Count - 1];
                players.Remove(playerFirst);
                players.Insert(0, playerFirst);

                // players.Count - 1 serves as the last index here; after InitGame it equals the
                // last index of homeInfos.
                GameObject infoFIrst = homeInfos[players.Count - 1];
                homeInfos.Remove(infoFIrst);
                homeInfos.Insert(0, infoFIrst);
            }
        }

        /// <summary>
        /// Inverse of MoveSelfSeat: rotates left by selfSeat. With meSeat -1 the loop does not run.
        /// </summary>
        void ResetSelfSeat(int selfSeat)
        {
            for (int i = 0; i < selfSeat; i++)
            {
                GameObject homeFirst = homes[0];
                homes.Remove(homeFirst);
                homes.Add(homeFirst);

                GameObject playerFirst = players[0];
                players.Remove(playerFirst);
                players.Add(playerFirst);

                GameObject infoFIrst = homeInfos[0];
                homeInfos.Remove(infoFIrst);
                homeInfos.Add(infoFIrst);
            }
        }

        /// <summary>
        /// With isSingleGame true (the default, used by restart), everything goes, including the
        /// seat rotation and the player identities. With false (sync and tutorial), only each
        /// seat's board data is replaced, so the seated users stay. In both cases tiles still held
        /// by a seat's action are destroyed and the action is reset.
        /// </summary>
        void ResetData(bool isSingleGame=true)
        {
            turnSeat = -1;
            timeCount = 0;
            HighlightTurnSeat();
            nextStartSeat = -1;
            roundNum = 1;
            if (isSingleGame)
            {
                state = GameState.Idle;
                brakesData = null;
                // Has to run before meSeat is cleared, since it needs the old seat to undo the
                // rotation.
                ResetSelfSeat(meSeat);
                meSeat = -1;
                me = null;
                meControl = null;
            }
            foreach (var player in players)
            {
                PlayerControl playerControl = player.GetComponent<PlayerControl>();
                if (isSingleGame)
                {
                    playerControl.playerBean = new PlayerBean();
                }
                else
                {
                    playerControl.playerBean.playerData = new PlayerDataBean();
                }
                foreach (var brakeObject in playerControl.actionBean.dishBrakes)
                {
                    Destroy(brakeObject);
                }
                playerControl.ResetActionBean();
            }
        }

        /// <summary>
        /// Removes every tile object from the dishes, the desk, the homes and the choice UI, and
        /// resets the score digits, without touching PlayerBean data; callers pair it with
        /// ResetData. Each home has three slot groups: child 0 the pattern-line slots, child 1 the
        /// 25 wall cells (row × 5 + column) and child 2 the floor slots.
        /// </summary>
        void ResetScene()
        {
            panel_choose.SetActive(false);
            panel_gameOver.SetActive(false);
            view_showDish.SetActive(false);
            view_showBoard.SetActive(false);
            nextStartFlag.SetActive(false);

            for (int i = 0; i < layer_activeShow.childCount; i++)
            {
                Destroy(layer_activeShow.GetChild(i).gameObject);
            }

            ClearUIDish();
            ClearUIBoard();

            foreach (GameObject dish in dishs)
            {
                for (int i = 0; i < dish.transform.GetChild(0).childCount; i++)
                {
                    if (dish.transform.GetChild(0).GetChild(i).childCount > 0)
                    {
                        Destroy(dish.transform.GetChild(0).GetChild(i).GetChild(0).gameObject);
                    }
                }
            }

            // Desk tiles all share one container, while dish tiles sit one per slot, so the desk
            // is cleared by child index directly.
            for (int i = 0; i < deskDish.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                Destroy(deskDish.transform.GetChild(0).GetChild(0).GetChild(i).gameObject);
            }

            foreach (GameObject home in homes)
            {
                Transform Landing = home.transform.GetChild(0);
                for (int i = 0; i < Landing.childCount; i++)
                {
                    if (Landing.GetChild(i).childCount > 0)
                    {
                        Destroy(Landing.GetChild(i).GetChild(0).gameObject);
                    }
                }

                Transform Collective = home.transform.GetChild(1);
                for (int i = 0; i < Collective.childCount; i++)
                {
                    if (Collective.GetChild(i).childCount > 0)
                    {
                        Destroy(Collective.GetChild(i).GetChild(0).gameObject);
                    }
                }

                Transform Waste = home.transform.GetChild(2);
                for (int i = 0; i < Waste.childCount; i++)
                {
                    if (Waste.GetChild(i).childCount > 0)
                    {
                        Destroy(Waste.GetChild(i).GetChild(0).gameObject);
                    }
                }
            }

            foreach (var homeInfo in homeInfos)
            {
                InfoControl infoControl = homeInfo.GetComponent<InfoControl>();
                infoControl.score2.gameObject.SetActive(false);
                infoControl.score3.gameObject.SetActive(false);
                // Scores show as a single 0 until the next refresh draws real digits.
                infoControl.score1.GetComponent<Image>().sprite = blackNums[0];
            }
        }

        /// <summary>
        /// Rebuilds the open dish list after tiles have moved. If the dish is now empty, the panel
        /// closes instead and dishShowing is dropped.
        /// </summary>
        void RefreshShowUIDish()
        {
            for (int i = 0; i < view_showDish.transform.GetChild(0).childCount; i++)
            {
                Transform BrakeFromDish = view_showDish.transform.GetChild(0).GetChild(i).GetChild(0);
                if (BrakeFromDish.childCount > 0)
                {
                    Destroy(BrakeFromDish.GetChild(0).gameObject);
                }
            }

            if (dishShowing.GetComponent<DishControl>().isEmpty)
            {
                dishShowing = null;
                panel_choose.SetActive(false);
                view_showDish.SetActive(false);
                return;
            }
            ShowChooseDish(dishShowing);
        }

        /// <summary>
        /// Plays a take for thePlayer. From the desk it takes every tile of actionBean.brakeColor
        /// and leaves the rest; from a normal dish it takes the matching tiles and slides the
        /// others to the desk. Taken tiles are bound to the figure and listed in brakes_put, while
        /// dishBrakes and dishBrakeBeans keep what CancelChoose needs to put the dish back. A null
        /// actionBean means the figure's own actionBean, as used by the local and robot paths.
        /// </summary>
        void PlayerChooseBrake(GameObject thePlayer, UserActionBean actionBean, Action finishCallBack)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (actionBean == null)
            {
                actionBean = playerControl.actionBean;
            }

            // The animator's PlayerState integer is stepped 1, 2, 0 in time with the appear, hold
            // and disappear durations, both on the way to the dish and on the way to the aim
            // point.
            playerControl.animator.SetInteger("PlayerState", 1);

            DOTween.Sequence().AppendInterval(animationTIme_player_appear).onComplete = () =>
            {
                playerControl.animator.SetInteger("PlayerState", 2);
                thePlayer.transform.position = actionBean.dish.transform.position;
                thePlayer.transform.eulerAngles = new Vector3(0, 160, 0);

                DOTween.Sequence().AppendInterval(animationTIme_player_hold).onComplete = () =>
                {
                    playerControl.animator.SetInteger("PlayerState", 0);

                    DOTween.Sequence().AppendInterval(animationTIme_player_disappear).onComplete = () =>
                    {
                        audioPlayer.playSound(audioPlayer.sounds[4]);
                        if (actionBean.dish == deskDish)
                        {
                            // Only the first taker from the desk in a round gets the flag;
                            // nextStartSeat is cleared again by PrepareNewRound and StartNewRound.
                            if (nextStartSeat == -1)
                            {
                                nextStartSeat = playerControl.playerBean.seatnum;
                                playerControl.isNextStart = true;
                                playerControl.isJustGetNextStartFlag = true;
                                nextStartFlag.SetActive(true);
                                // The flag goes into the floor slot right after the existing waste
                                // tiles (with two waste tiles it sits in slot 2). From then on
                                // isNextStart counts it as one filled floor slot.
                                nextStartFlag.transform.position = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(thePlayer.GetComponent<PlayerControl>().playerBean.playerData.wasteData.wasteBrakes.Count).position;
                                nextStartFlag.transform.localScale = new Vector3(0, 0, 0);
                                nextStartFlag.transform.DOScale(new Vector3(1, 1, 1), 0.5F);
                            }
                            else
                            {
                                // isJustGetNextStartFlag tells CancelChoose whether undoing this
                                // take also has to give the flag back.
                                playerControl.isJustGetNextStartFlag = false;
                            }
                            for (int i = 0; i < actionBean.dish.transform.GetChild(0).GetChild(0).childCount; i++)
                            {
                                Transform brakeFromTable = actionBean.dish.transform.GetChild(0).GetChild(0).GetChild(i);
                                if (brakeFromTable.GetComponent<BrakeControl>().brakeBean.tiling == actionBean.brakeColor)
                                {
                                    actionBean.dishBrakeBeans.Add(brakeFromTable.GetComponent<BrakeControl>().brakeBean);
                                    actionBean.dishBrakes.Add(brakeFromTable.gameObject);
                                    brakeFromTable.GetComponent<BrakeControl>().BindToPlayer(thePlayer, actionBean.brakes_put.Count);
                                    actionBean.brakes_put.Add(brakeFromTable.gameObject);
                                }
                            }
                            // Tiles are detached only after the loop, so the loop over the
                            // container's children keeps stable indices while it runs.
                            for (int i = 0; i < actionBean.brakes_put.Count; i++)
                            {
                                actionBean.brakes_put[i].transform.parent = null;
                            }
                            // The desk counts as empty only when no tile of any color is left in
                            // it.
                            if (actionBean.dish.transform.GetChild(0).GetChild(0).childCount == 0)
                            {
                                actionBean.dish.GetComponent<DishControl>().isEmpty = true;
                            }
                        }
                        else
                        {
                            // Empty dish slots are skipped. Every tile found is recorded in
                            // dishBrakes, not just the taken ones, so CancelChoose can rebuild the
                            // whole dish.
                            for (int i = 0; i < actionBean.dish.transform.GetChild(0).childCount; i++)
                            {
                                if (actionBean.dish.transform.GetChild(0).GetChild(i).childCount == 0)
                                {
                                    continue;
                                }

                                Transform brakeFromDish = actionBean.dish.transform.GetChild(0).GetChild(i).GetChild(0);

                                actionBean.dishBrakeBeans.Add(brakeFromDish.GetComponent<BrakeControl>().brakeBean);
                                actionBean.dishBrakes.Add(brakeFromDish.gameObject);

                                if (brakeFromDish.GetComponent<BrakeControl>().brakeBean.tiling == actionBean.brakeColor)
                                {
                                    brakeFromDish.GetComponent<BrakeControl>().BindToPlayer(thePlayer, actionBean.brakes_put.Count);
                                    actionBean.brakes_put.Add(brakeFromDish.gameObject);
                                }
                                else
                                {
                                    brakeFromDish.GetComponent<BrakeControl>().dish = deskDish;
                                    deskDish.GetComponent<DishControl>().isEmpty = false;
                                    brakeFromDish.SetParent(deskDish.transform.GetChild(0).GetChild(0));
                                    // Leftovers slide to the desk one after another, 0.05 seconds
                                    // apart per slot index, to a random spot within ±0.2 of the
                                    // container on y and z.
                                    DOTween.Sequence().AppendInterval(i * 0.05F).Append(brakeFromDish.transform.DOLocalMove(new Vector3(0, UnityEngine.Random.Range(-0.2F, 0.2F), UnityEngine.Random.Range(-0.2F, 0.2F)), animationTIme_showBrake));
                                }
                            }
                            for (int i = 0; i < actionBean.brakes_put.Count; i++)
                            {
                                actionBean.brakes_put[i].transform.parent = null;
                            }
                            // A normal dish is always empty after a take, since each of its tiles
                            // goes either to the player or to the desk.
                            actionBean.dish.GetComponent<DishControl>().isEmpty = true;
                        }

                        playerControl.animator.SetInteger("PlayerState", 1);

                        DOTween.Sequence().AppendInterval(animationTIme_player_appear).onComplete = () =>
                        {
                            playerControl.animator.SetInteger("PlayerState", 2);
                            thePlayer.transform.position = playerControl.transform_Aim.position;
                            thePlayer.transform.eulerAngles = new Vector3(0, 300, 0);

                            DOTween.Sequence().AppendInterval(animationTIme_player_hold).onComplete = () =>
                            {
                                playerControl.animator.SetInteger("PlayerState", 0);

                                DOTween.Sequence().AppendInterval(animationTIme_player_disappear).onComplete = () =>
                                {
                                    if (finishCallBack != null)
                                    {
                                        finishCallBack();
                                    }
                                };
                            };
                        };
                    };
                };
            };
        }

        /// <summary>
        /// Places the tiles in actionBean.brakes_put. A putLine of 0 to 4 targets that pattern
        /// line: its free slots are filled and any surplus goes to the floor. Any other putLine (-1
        /// from the floor button, 5 from server choice 6) sends every tile to the floor. The floor
        /// has 7 slots including the start flag; tiles past that are destroyed and, in single mode,
        /// returned to the bag.
        /// </summary>
        void PlayerPutBrake(GameObject thePlayer, UserActionBean actionBean, Action finishCallBack)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (actionBean == null)
            {
                actionBean = playerControl.actionBean;
            }

            if (actionBean.putLine >= 0 && actionBean.putLine < 5)
            {
                for (int i = 0; i < actionBean.brakes_put.Count; i++)
                {
                    GameObject brakeObject = actionBean.brakes_put[i];
                    BrakeControl brakeControl = brakeObject.GetComponent<BrakeControl>();
                    brakeControl.RemoveBind();
                    BrakeBean brakeBean = playerControl.playerBean.playerData.roundData.linesNum[actionBean.putLine];
                    AlvaraAudioPlayer ap = brakeObject.GetComponent<BrakeControl>().audioPlayer;
                    if (brakeBean.num < actionBean.putLine + 1)
                    {
                        int beginIndex = 0;
                        // Pattern-line slots form one flat list, and line k starts at the
                        // triangular number 0, 1, 3, 6 or 10. Example: putLine 2 with num 1 fills
                        // slot 3 + 1 = 4.
                        switch (actionBean.putLine)
                        {
                            case 0:
                                break;
                            case 1:
                                beginIndex = 1;
                                break;
                            case 2:
                                beginIndex = 3;
                                break;
                            case 3:
                                beginIndex = 6;
                                break;
                            case 4:
                                beginIndex = 10;
                                break;
                        }

                        Transform theFloor = homes[playerControl.playerBean.seatnum].transform.GetChild(0).GetChild(beginIndex + brakeBean.num);
                        brakeObject.transform.rotation = new Quaternion();
                        brakeObject.transform.localScale = Vector3.zero;
                        brakeObject.transform.SetParent(theFloor,false);
                        brakeObject.transform.localPosition = Vector3.zero;
                        // Each tile pops in animationTIme_showBrake after the one before, with its
                        // placement sound at the start of its pop.
                        DOTween.Sequence().AppendInterval(i * animationTIme_showBrake).AppendCallback(()=> 
                        {
                            ap.playSound(ap.sounds[0]);
                        }).Append(brakeObject.transform.DOScale(new Vector3(1, 1, 1), animationTIme_showBrake));

                        // The first tile on an empty line sets the line's color, which
                        // JudgePlayerPutLine then requires of every later tile.
                        if (brakeBean.num == 0)
                        {
                            brakeBean.tiling = brakeControl.brakeBean.tiling;
                        }

                        playerControl.playerBean.playerData.roundData.lineBrakes[beginIndex + brakeBean.num] = brakeObject;

                        brakeBean.num++;
                    }
                    else
                    {
                        // Floor slot index = waste count + 1 if this player holds the start flag,
                        // and 7 means the floor is full. Example: flag plus five waste tiles puts
                        // the next tile in slot 6, and the one after that is discarded.
                        if (playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0) >= 7)
                        {
                            if (GameSettingControl.Instance().mode == GameMode.SingleGame)
                            {
                                brakesData.Add(brakeControl.brakeBean);
                            }
                            Destroy(brakeObject);
                        }
                        else
                        {
                            Transform theWasteBrake = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0));
                            brakeObject.transform.rotation = new Quaternion();
                            brakeObject.transform.localScale = Vector3.zero;
                            brakeObject.transform.SetParent(theWasteBrake,false);
                            brakeObject.transform.localPosition = Vector3.zero;
                            DOTween.Sequence().AppendInterval(i * animationTIme_showBrake).AppendCallback(() => 
                            {
                                ap.playSound(ap.sounds[1]);
                            }).Append(brakeObject.transform.DOScale(new Vector3(1, 1, 1), animationTIme_showBrake));

                            playerControl.playerBean.playerData.wasteData.wasteBrakes.Add(brakeObject);
                        }
                    }
                }
            }
            else
            {
                // Floor-only placement uses the same slot index and the same capacity of 7 as the
                // overflow branch above.
                for (int i = 0; i < actionBean.brakes_put.Count; i++)
                {
                    GameObject brakeObject = actionBean.brakes_put[i];
                    BrakeControl brakeControl = brakeObject.GetComponent<BrakeControl>();
                    brakeControl.RemoveBind();
                    if (playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0) >= 7)
                    {
                        if (GameSettingControl.Instance().mode == GameMode.SingleGame)
                        {
                            brakesData.Add(brakeControl.brakeBean);
                        }
                        Destroy(brakeObject);
                    }
                    else
                    {
                        AlvaraAudioPlayer ap = brakeObject.GetComponent<BrakeControl>().audioPlayer;
                        Transform theWasteBrake = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0));
                        brakeObject.transform.rotation = new Quaternion();
                        brakeObject.transform.localScale = Vector3.zero;
                        brakeObject.transform.SetParent(theWasteBrake, false);
                        brakeObject.transform.localPosition = Vector3.zero;
                        DOTween.Sequence().AppendInterval(i * animationTIme_showBrake).AppendCallback(() =>
                        {
                            ap.playSound(ap.sounds[1]);
                        }).Append(brakeObject.transform.DOScale(new Vector3(1, 1, 1), animationTIme_showBrake));

                        playerControl.playerBean.playerData.wasteData.wasteBrakes.Add(brakeObject);
                    }
                }
            }

            // The midpoint is shifted by -0.5 on x and +0.5 on z, so the Catmull-Rom path arcs
            // instead of running straight home.
            Vector3 middlePos = (thePlayer.transform.position + playerControl.position_Idle) / 2;
            middlePos.x -= 0.5f;
            middlePos.z += 0.5f;

            Vector3[] path = new Vector3[] { thePlayer.transform.position, middlePos, playerControl.position_Idle };

            playerControl.animator.SetInteger("PlayerState", 3);
            thePlayer.transform.eulerAngles = new Vector3(0, 340, 0);
            // The flight waits until every placed tile has popped in: 0.2 seconds per tile, so 0.6
            // seconds for three tiles.
            DOTween.Sequence().AppendInterval((animationTIme_showBrake * actionBean.brakes_put.Count)).Append(thePlayer.transform.DOPath(path: path, duration: animationTIme_player_fly, pathType: PathType.CatmullRom)).onComplete = () =>
              {
                  playerControl.animator.SetInteger("PlayerState", 0);
                  // A final short move and rotation settle the figure exactly on its idle pose
                  // before finishCallBack runs.
                  DOTween.Sequence().Append(thePlayer.transform.DOMove(playerControl.position_Idle, animationTIme_player_disappear)).Join(thePlayer.transform.DORotate(playerControl.rotate_Idle.eulerAngles, animationTIme_player_disappear)).onComplete = () =>
                  {
                      if (finishCallBack != null)
                      {
                          finishCallBack();
                      }
                  };
              };
        }

        /// <summary>
        /// Entry points called by Invoke by name. Scoring always starts at players[0] and walks the
        /// list in order.
        /// </summary>
        void StartCountTurnScore()
        {
            CountPlayerRoundScore(players[0]);
        }

        void StartCountScore()
        {
            CountGameScore(players[0]);
        }

        public void Btn_SurrenderGame()
        {
            view_SureSurrender.SetActive(true);
        }

        public void Btn_CancelSurrender_Click()
        {
            view_SureSurrender.SetActive(false);
        }

        /// <summary>
        /// Sends code 215 with the local user id. The body is serialized to a JSON string first and
        /// nested as a string in the outer message. ReceiveAMessage handles code 400, which carries
        /// how long the user still has to wait before surrendering.
        /// </summary>
        public void Btn_SureSurrender_Click()
        {
            view_SureSurrender.SetActive(false);
            Dictionary<string, object> sendMsgDict = new Dictionary<string, object>();
            sendMsgDict.Add("code", 215);
            Dictionary<string, object> body = new Dictionary<string, object>();
            body.Add("playerId", NetManager.Instance().userData.userid);
            sendMsgDict.Add("body", JsonMapper.ToJson(body));
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendMsgDict));
        }

        /// <summary>
        /// Rotates the seats around the local user's seat if the user is a room member; spectators
        /// keep the unrotated order.
        /// </summary>
        void StartOnlineGame()
        {
            foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
            {
                if (member.userid == NetManager.Instance().userData.userid)
                {
                    MoveSelfSeat(member.seatNum);
                    break;
                }
            }
            RefreshOnlineGamePlayers();
        }

        /// <summary>
        /// Rebuilds each seat's identity from the room member list. Exit is offered only to
        /// spectators, and surrender only to a seated user in a two-seat online game.
        /// </summary>
        public void RefreshOnlineGamePlayers()
        {
            foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
            {
                PlayerBean playerBean = new PlayerBean
                {
                    userid = member.userid,
                    nickname = member.nickName,
                    iconurl = member.iconUrl,
                    seatnum = member.seatNum,
                    isonline = !member.offLine,
                    isvip = member.isvip
                };
                RefreshplayerState(playerBean);
            }

            btn_exit.SetActive(GameSettingControl.Instance().mode == GameMode.Online && me == null);
            btn_surrender.SetActive(GameSettingControl.Instance().mode == GameMode.Online && GameSettingControl.Instance().playerNum == 2 && me != null);
        }

        /// <summary>
        /// Replaces the seat's PlayerBean but carries over the existing playerData, so board state
        /// survives a member refresh.
        /// </summary>
        void RefreshplayerState(PlayerBean playerBean)
        {
            GameObject player = players[playerBean.seatnum];
            PlayerControl playerControl = player.GetComponent<PlayerControl>();

            PlayerDataBean playerDataBean = playerControl.playerBean.playerData;
            playerControl.playerBean = playerBean;
            playerControl.playerBean.playerData = playerDataBean;

            // Seat badges show seat + 1, so seat 0 displays as 1.
            homeInfos[playerBean.seatnum].GetComponent<InfoControl>().num.sprite = blackNums[playerBean.seatnum + 1];
            playerControl.nickName.transform.GetChild(1).GetComponent<Text>().text = playerBean.nickname;
            playerControl.nickName.transform.GetChild(2).gameObject.SetActive(playerBean.isvip);
            CircleImage headIcon = homeInfos[playerBean.seatnum].GetComponent<InfoControl>().headIcon;
            headIcon.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(playerBean.iconurl, headIcon);
            // Child 0/0 of the name label is the offline marker.
            playerControl.nickName.transform.GetChild(0).GetChild(0).gameObject.SetActive(!playerBean.isonline);

            // The seat carrying the local user id becomes me; if no seat does, me keeps its
            // previous value (null for a spectator).
            if (playerControl.playerBean.userid == NetManager.Instance().userData.userid)
            {
                meSeat = playerBean.seatnum;
                me = player;
                meControl = player.GetComponent<PlayerControl>();
            }
        }

        /// <summary>
        /// Entry for raw room messages. Only strings shaped like a JSON object that come from the
        /// server pass. Until isReady, only codes 201, 208 and 100 pass, and a 100 addressed to
        /// another user is dropped. Codes 100 and 208 replace the whole table state, so any held
        /// messages are discarded first; everything that passes is queued with HoldAMessage for
        /// ReceiveAMessage.
        /// </summary>
        public void ReceiveMessage(string message)
        {
            if (!message.StartsWith("{") || !message.EndsWith("}"))
            {
                return;
            }
            ReceiveMessageBean receiveMessageBean = JsonUtility.FromJson<ReceiveMessageBean>(message);
            if (receiveMessageBean == null)
            {
                return;
            }
            if (!receiveMessageBean.fromserver)
            {
                return;
            }
            if (!isReady)
            {
                if (receiveMessageBean.code != 201 && receiveMessageBean.code != 208 && receiveMessageBean.code != 100)
                {
                    return;
                }
            }
            if (receiveMessageBean.code == 100)
            {
                if (JsonMapper.ToObject<SynDataBean>(receiveMessageBean.body).playerId != NetManager.Instance().userData.userid)
                {
                    return;
                }
            }

            if (receiveMessageBean.code == 100 || receiveMessageBean.code == 208)
            {
                ResetMessagesHolder();
            }

            HoldAMessage(message);
        }

        /// <summary>
        /// Handles one queued message. Branches call InvokeCompleteMessage either directly or at
        /// the end of the animation chain they start. Messages older than the newest timestamp seen
        /// are completed with no effect.
        /// </summary>
        public override void ReceiveAMessage(string message)
        {
            base.ReceiveAMessage(message);
            ReceiveMessageBean receiveMessageBean = JsonUtility.FromJson<ReceiveMessageBean>(message);
            if (receiveMessageBean.timestamp < timeStamp)
            {
                InvokeCompleteMessage(0);
                return;
            }
            timeStamp = receiveMessageBean.timestamp;
            switch (receiveMessageBean.code)
            {
                // 201 starts a round. While roundNum is 1 it is the first round, which also sets
                // isReady so ReceiveMessage stops filtering.
                case 201://开始/下一轮
                    if (roundNum == 1)
                    {
                        isReady = true;
                        ShowToast("游戏开始");
                    }
                    else
                    {
                        ShowToast("第 " + roundNum + " 轮");
                    }
                    PrepareNewRound(JsonMapper.ToObject<NewRoundBean>(receiveMessageBean.body));
                    roundNum++;
                    InvokeCompleteMessage(1);
                    break;
                case 213://通知玩家出牌
                    // 213 names the seat to move: the timer restarts at the full timeout, the
                    // highlight moves and input opens only for the local user. If the id matches
                    // no seat, nothing is completed here.
                    GameResultPlayerBean gameResultPlayerBean = JsonMapper.ToObject<GameResultPlayerBean>(receiveMessageBean.body);
                    foreach (GameObject player in players)
                    {
                        PlayerBean playerBean = player.GetComponent<PlayerControl>().playerBean;
                        if (playerBean.userid == gameResultPlayerBean.playerId)
                        {
                            timeCount = GameSettingControl.Instance().timeout;
                            turnSeat = playerBean.seatnum;

                            GameObject turnInfoBack = homeInfos[turnSeat];
                            img_turn = turnInfoBack.transform.GetChild(3).GetChild(0).GetComponent<Image>();
                            text_turn = turnInfoBack.transform.GetChild(3).GetChild(1).GetComponent<Text>();

                            HighlightTurnSeat();
                            player.GetComponent<PlayerControl>().ResetActionBean();
                            if (playerBean.userid == NetManager.Instance().userData.userid)
                            {
                                audioPlayer.playSound(audioPlayer.sounds[1]);
                                state = GameState.PlayerTurn;
                                ShowToast("该你执行了");
                                // Refreshes an open dish list so it matches dishes changed by
                                // earlier moves.
                                if (dishShowing != null)
                                {
                                    RefreshShowUIDish();
                                }
                            }
                            else
                            {
                                state = GameState.Wait;
                                ShowToast("等待" + (turnSeat+1) + "号玩家执行");
                            }
                            InvokeCompleteMessage(0);
                            return;
                        }
                    }
                    break;
                case 203://玩家选择
                    // 203 is a finished move. For the local user's own move the animation already
                    // ran in Btn_click_sure, so it is only completed. If the server played it as a
                    // robot, the local half-made choice is undone first and the move is replayed
                    // like any other seat's.
                    ChooseResultBean chooseResultBean = JsonMapper.ToObject<ChooseResultBean>(receiveMessageBean.body);
                    foreach (GameObject player in players)
                    {
                        if (player.GetComponent<PlayerControl>().playerBean.userid == chooseResultBean.playerId)
                        {
                            if (GameSettingControl.Instance().mode == GameMode.Online && me == player)
                            {
                                if (chooseResultBean.isRobort)
                                {
                                    CancelChoose();
                                }
                                else
                                {
                                    InvokeCompleteMessage(0);
                                    return;
                                }
                            }
                            PlayerMakeChoice(player, chooseResultBean);
                            return;
                        }
                    }
                    break;
                // 214 ends a round: the timer stops and round scoring starts after 1.5 seconds;
                // that chain ends with InvokeCompleteMessage(2) or with final scoring.
                case 214://通知周期内计算
                    timeCount = 0;
                    turnSeat = -1;
                    HighlightTurnSeat();
                    ShowToast("本轮结束，开始计算得分");
                    Invoke("StartCountTurnScore", 1.5F);
                    break;
                case 204://游戏结束
                    // 204 may carry a surrender. A spectator is told the surrendering seat by
                    // number, a seated user is told whether they or the opponent gave up, and then
                    // round scoring starts as for 214.
                    gameResoultBean = JsonMapper.ToObject<GameResoultBean>(receiveMessageBean.body);
                    if (gameResoultBean.surrenderPlayerId != 0)
                    {
                        if (meSeat == -1)
                        {
                            int surrenderSeat = 0;
                            for (int i = 0; i < players.Count; i++)
                            {
                                if (players[i].GetComponent<PlayerControl>().playerBean.userid == gameResoultBean.surrenderPlayerId)
                                {
                                    surrenderSeat = i;
                                    break;
                                }
                            }
                            ShowToast((surrenderSeat + 1) + "号玩家认输了");
                        }
                        else
                        {
                            if (gameResoultBean.surrenderPlayerId == NetManager.Instance().userData.userid)
                            {
                                ShowToast("你认输了");
                            }
                            else
                            {
                                ShowToast("对方认输了");
                            }
                        }
                    }
                    timeCount = 0;
                    turnSeat = -1;
                    HighlightTurnSeat();
                    ShowToast("本轮结束，开始计算得分");
                    Invoke("StartCountTurnScore", 1.5F);
                    break;
                // 208 shows the result panel from the server's result data.
                case 208://本局结束
                    gameResoultBean = JsonMapper.ToObject<GameResoultBean>(receiveMessageBean.body);
                    timeCount = 0;
                    turnSeat = -1;
                    HighlightTurnSeat();
                    ShowGameOver();
                    break;
                case 100://同步游戏数据
                    // Full resync. Unless the table is still idle, running tweens and dialogs are
                    // dropped, figures go back to idle and the table is cleared while the seat
                    // identities stay.
                    SynDataBean synDataBean = JsonMapper.ToObject<SynDataBean>(receiveMessageBean.body);

                    if (state != GameState.Idle)
                    {
                        //消除提示框
                        GameObject messageBox = GameObject.Find("messageBox");
                        if (messageBox != null)
                        {
                            Destroy(messageBox);
                        }

                        DOTween.KillAll();
                        foreach (var player in players)
                        {
                            PlayerControl playerControl = player.GetComponent<PlayerControl>();
                            player.transform.position = playerControl.position_Idle;
                            player.transform.rotation = playerControl.rotate_Idle;
                            playerControl.animator.SetInteger("PlayerState", 0);
                        }
                        ResetData(false);
                        ResetScene();
                    }
                
                    // The server's round is the current round, so roundNum is set one ahead, as
                    // after a 201; if no seat is current, it is put back below.
                    roundNum = synDataBean.round + 1;
                    timeCount = synDataBean.timeLeft;
                    SynOnlineDishs(synDataBean.trays);
                    SynOnlineDeskDish(synDataBean.table);
                    SynOnlinePlayer(synDataBean.playerDatas);
                    isReady = true;
                    bool hasSynTurn = false;
                    foreach (var player in players)
                    {
                        PlayerControl playerControl = player.GetComponent<PlayerControl>();
                        if (playerControl.playerBean.userid == synDataBean.currentPlayerId)
                        {
                            turnSeat = playerControl.playerBean.seatnum;

                            GameObject turnInfoBackLoad = homeInfos[turnSeat];
                            img_turn = turnInfoBackLoad.transform.GetChild(3).GetChild(0).GetComponent<Image>();
                            text_turn = turnInfoBackLoad.transform.GetChild(3).GetChild(1).GetComponent<Text>();

                            HighlightTurnSeat();
                            // On the local user's own turn nothing is completed here; the message
                            // stays open until the local move finishes in Btn_click_sure.
                            if (synDataBean.currentPlayerId == NetManager.Instance().userData.userid)
                            {
                                state = GameState.PlayerTurn;
                                ShowToast("该你执行了");
                            }
                            else
                            {
                                state = GameState.Wait;
                                ShowToast("等待" + (turnSeat + 1) + "号玩家执行");
                                InvokeCompleteMessage(0);
                            }
                            hasSynTurn = true;
                            return;
                        }
                    }
                    if (!hasSynTurn)
                    {
                        roundNum -= 1;
                        InvokeCompleteMessage(0);
                    }
                    break;
                // 400 formats leftTime seconds as hours, minutes and seconds, skipping zero parts;
                // 3725 shows 1 hour, 2 minutes, 5 seconds.
                case 400://获取认输前需要等待的时间
                    SurrenderBean surrenderBean = JsonMapper.ToObject<SurrenderBean>(receiveMessageBean.body);
                    if (surrenderBean.playerId == NetManager.Instance().userData.userid)
                    {
                        string timeLeft = null;
                        int leftSeconds = surrenderBean.leftTime;
                        int hours = leftSeconds / 3600;
                        if (hours > 0)
                        {
                            timeLeft += hours + "小时";
                            leftSeconds %= 3600;
                        }
                        int minites = leftSeconds / 60;
                        if (minites > 0)
                        {
                            timeLeft += minites + "分";
                            leftSeconds %= 60;
                        }
                        int seconds = leftSeconds;
                        if (seconds > 0)
                        {
                            timeLeft += seconds + "秒";
                        }
                        ShowToast(timeLeft+"后才允许认输");
                    }
                    InvokeCompleteMessage(0);
                    break;
                // 500: the same account joined from another client, so the online game is handed
                // to NetManager.RecoverGame.
                case 500://用户在另一客户端加入房间
                    Dictionary<string, int> dict = JsonMapper.ToObject<Dictionary<string,int>>(receiveMessageBean.body);
                    if (GameSettingControl.Instance().mode == GameMode.Online && dict["playerId"] == NetManager.Instance().userData.userid)
                    {
                        NetManager.Instance().RecoverGame();
                    }
                    InvokeCompleteMessage(0);
                    break;
                default:
                    InvokeCompleteMessage(0);
                    break;
            }
        }

        /// <summary>
        /// Undoes the local seat's unfinished choice on timeout or robot takeover. It stops all
        /// tweens, puts the figure back, closes the panels and, if tiles were already taken,
        /// destroys them and rebuilds the dish from dishBrakeBeans. It needs me to be set.
        /// </summary>
        void CancelChoose()
        {
            PlayerControl playerControl = me.GetComponent<PlayerControl>();
            //消除提示框
            GameObject messageBox = GameObject.Find("messageBox");
            if (messageBox != null)
            {
                Destroy(messageBox);
            }

            // KillAll stops every tween in the scene, not only the local figure's.
            DOTween.KillAll();
            me.transform.position = playerControl.position_Idle;
            me.GetComponent<PlayerControl>().animator.SetInteger("PlayerState", 0);
            state = GameState.Wait;

            panel_choose.SetActive(false);

            view_showDish.SetActive(false);
            ClearUIDish();

            view_showBoard.SetActive(false);
            ClearUIBoard();

            UserActionBean actionResult = playerControl.actionBean;
            if (actionResult.dish != null && actionResult.dishBrakeBeans.Count > 0)
            {
                actionResult.dish.GetComponent<DishControl>().isEmpty = false;
                foreach (var dishBrake in actionResult.dishBrakes)
                {
                    Destroy(dishBrake);
                }
                for (int i = 0; i < actionResult.dishBrakeBeans.Count; i++)
                {
                    BrakeBean brakeBean = actionResult.dishBrakeBeans[i];
                    GameObject brakeObject = Instantiate(Prefab_Brakes[brakeBean.tiling]);
                    GameObject dish = actionResult.dish;
                    if (actionResult.dish == deskDish)
                    {
                        brakeObject.transform.SetParent(deskDish.transform.GetChild(0).GetChild(0),false);
                        brakeObject.transform.DOLocalMove(new Vector3(0, UnityEngine.Random.Range(-0.2F, 0.2F), UnityEngine.Random.Range(-0.2F, 0.2F)), animationTIme_showBrake);
                    }
                    else
                    {
                        // Normal dish tiles go back into slots 0, 1, 2 and on in list order, the
                        // order PlayerChooseBrake recorded them in.
                        Transform brakeParent = dish.transform.GetChild(0).GetChild(i);
                        brakeObject.transform.position = Vector3.zero;
                        brakeObject.transform.SetParent(brakeParent,false);
                    }
                    BrakeControl brakeControl = brakeObject.GetComponent<BrakeControl>();
                    brakeControl.dish = dish;
                    brakeControl.brakeBean = brakeBean;
                }
                // If this take had just claimed the start flag, the flag is given back so the next
                // desk taker can claim it.
                if (actionResult.dish == deskDish && playerControl.isJustGetNextStartFlag)
                {
                    playerControl.isJustGetNextStartFlag = false;
                    nextStartFlag.SetActive(false);
                    playerControl.isNextStart = false;
                    nextStartSeat = -1;
                }
                playerControl.ResetActionBean();
            }
        }

        /// <summary>
        /// Fills the dishes from a 201 message. Trays carry a 1-based index into dishs and -1 for
        /// an empty slot, and a tray of only -1 stays empty with no dishBean stored. Example:
        /// tilings [2, -1, 0, 4] put colors 2, 0 and 4 into slots 0, 2 and 3.
        /// </summary>
        void PrepareNewRound(NewRoundBean newRoundBean)
        {
            List<DishBean> trays = newRoundBean.trays;
            foreach (var tray in trays)
            {
                bool isEmpty = true;
                foreach (var item in tray.tilings)
                {
                    if (item != -1)
                    {
                        isEmpty = false;
                    }
                }
                GameObject dish = dishs[tray.index - 1];
                DishControl dishControl = dish.GetComponent<DishControl>();
                dishControl.isEmpty = isEmpty;
                if (!isEmpty)
                {
                    dishControl.isEmpty = false;
                    for (int i = 0; i < tray.tilingsNum; i++)
                    {
                        if (tray.tilings[i] != -1)
                        {
                            BrakeBean brakeBean = new BrakeBean();
                            brakeBean.tiling = tray.tilings[i];
                            Transform theDishBrakePos = dish.transform.GetChild(0).GetChild(i);
                            GameObject theDishBrake = Instantiate(Prefab_Brakes[brakeBean.tiling]);
                            theDishBrake.transform.position = Vector3.zero;
                            theDishBrake.transform.SetParent(theDishBrakePos,false);
                            BrakeControl brakeControl = theDishBrake.GetComponent<BrakeControl>();
                            brakeControl.dish = dish;
                            brakeControl.brakeBean = brakeBean;
                        }
                    }
                    dishs[tray.index - 1].GetComponent<DishControl>().dishBean = new DishBean() { index=tray.index,tilingsNum=tray.tilingsNum,tilings=tray.tilings };
                }
            }
            nextStartSeat = -1;
        }

        /// <summary>
        /// Replays a move from a 203 message. choiceFrom 0 is the desk and n is dishs[n - 1];
        /// choiceLine is 1-based, so 6 becomes putLine 5 and goes to the floor. Completion is
        /// signalled only after both animations have finished.
        /// </summary>
        void PlayerMakeChoice(GameObject thePlayer, ChooseResultBean chooseResultBean)
        {
            state = GameState.Wait;
            UserActionBean actionBean = new UserActionBean();
            actionBean.dish = chooseResultBean.choiceFrom == 0 ? deskDish : dishs[chooseResultBean.choiceFrom - 1];
            actionBean.brakeColor = chooseResultBean.choiceTiling;
            actionBean.putLine = chooseResultBean.choiceLine - 1;
            PlayerChooseBrake(thePlayer, actionBean, () =>
             {
                 if (dishShowing != null)
                 {
                     RefreshShowUIDish();
                 }
                 PlayerPutBrake(thePlayer, actionBean, () =>
                 {
                     InvokeCompleteMessage(1);
                 });
             });
        }

        /// <summary>
        /// Same slot rules as PrepareNewRound, but dishBean is stored for every tray, empty or not,
        /// and no tween runs.
        /// </summary>
        void SynOnlineDishs(List<DishBean> trays)
        {
            foreach (var tray in trays)
            {
                GameObject dish = dishs[tray.index - 1];
                bool isEmpty = true;
                foreach (var item in tray.tilings)
                {
                    if (item != -1)
                    {
                        isEmpty = false;
                    }
                }
                dish.GetComponent<DishControl>().isEmpty = isEmpty;
                dish.GetComponent<DishControl>().dishBean = tray;
                if (!isEmpty)
                {
                    for (int i = 0; i < tray.tilingsNum; i++)
                    {
                        if (tray.tilings[i] != -1)
                        {
                            BrakeBean brakeBean = new BrakeBean();
                            brakeBean.tiling = tray.tilings[i];
                            Transform theDishBrakePos = dish.transform.GetChild(0).GetChild(i);
                            GameObject theDishBrake = Instantiate(Prefab_Brakes[brakeBean.tiling]);
                            theDishBrake.transform.position = Vector3.zero;
                            theDishBrake.transform.SetParent(theDishBrakePos,false);
                            BrakeControl brakeControl = theDishBrake.GetComponent<BrakeControl>();
                            brakeControl.dish = dish;
                            brakeControl.brakeBean = brakeBean;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Desk tiles from a snapshot all go into the one desk container at random offsets within
        /// ±0.2; tilingsNum 0 marks the desk empty.
        /// </summary>
        void SynOnlineDeskDish(DishBean tray)
        {
            GameObject dish = deskDish;
            dish.GetComponent<DishControl>().isEmpty = tray.tilingsNum==0;
            dish.GetComponent<DishControl>().dishBean = tray;
            for (int i = 0; i < tray.tilingsNum; i++)
            {
                BrakeBean brakeBean = new BrakeBean();
                brakeBean.tiling = tray.tilings[i];
                Transform theDishBrakePos = dish.transform.GetChild(0).GetChild(0);
                GameObject theDishBrake = Instantiate(Prefab_Brakes[brakeBean.tiling]);
                theDishBrake.transform.SetParent(theDishBrakePos,false);
                theDishBrake.transform.DOLocalMove(new Vector3(0, UnityEngine.Random.Range(-0.2F, 0.2F), UnityEngine.Random.Range(-0.2F, 0.2F)), animationTIme_showBrake);
                BrakeControl brakeControl = theDishBrake.GetComponent<BrakeControl>();
                brakeControl.dish = dish;
                brakeControl.brakeBean = brakeBean;
            }
        }

        /// <summary>
        /// Rebuilds each listed seat's board from a snapshot, matched by playerId. designLines are
        /// keyed by tilingLimit 1 to 5 (line capacity), and entries with nowNum 0 are skipped. wall
        /// entries give x as row and y as column, placed at wall cell y + x × 5, while the
        /// BrakeBean stores them swapped (x column, y row), as CountPlayerRoundLineScore does.
        /// </summary>
        void SynOnlinePlayer(List<SynPlayerDataBean> playerDatas)
        {
            foreach (var synPlayerData in playerDatas)
            {
                foreach (var player in players)
                {
                    PlayerBean playerBean = player.GetComponent<PlayerControl>().playerBean;
                    if (synPlayerData.playerId == playerBean.userid)
                    {
                        foreach (var line in synPlayerData.designLines)
                        {
                            if (line.nowNum != 0)
                            {
                                for (int i = 0; i < line.nowNum; i++)
                                {
                                    GameObject theBrake = Instantiate(Prefab_Brakes[line.tiling]);
                                    BrakeBean brakeBean = new BrakeBean();
                                    brakeBean.tiling = line.tiling;
                                    theBrake.GetComponent<BrakeControl>().brakeBean = brakeBean;
                                    int beginIndex = 0;
                                    // The same triangular slot offsets as PlayerPutBrake, keyed by
                                    // capacity: capacity 3 starts at slot 3.
                                    switch (line.tilingLimit)
                                    {
                                        case 1:
                                            break;
                                        case 2:
                                            beginIndex = 1;
                                            break;
                                        case 3:
                                            beginIndex = 3;
                                            break;
                                        case 4:
                                            beginIndex = 6;
                                            break;
                                        case 5:
                                            beginIndex = 10;
                                            break;
                                    }

                                    Transform theFloor = homes[playerBean.seatnum].transform.GetChild(0).GetChild(beginIndex + i);
                                    theBrake.transform.rotation = new Quaternion();
                                    theBrake.transform.localScale = new Vector3(1,1,1);
                                    theBrake.transform.SetParent(theFloor,false);
                                    theBrake.transform.localPosition = Vector3.zero;
                                    playerBean.playerData.roundData.lineBrakes[beginIndex + i] = theBrake;
                                }
                                // Capacity 3 maps to linesNum[2], the third line.
                                playerBean.playerData.roundData.linesNum[line.tilingLimit - 1].tiling = line.tiling;
                                playerBean.playerData.roundData.linesNum[line.tilingLimit - 1].num = line.nowNum;
                            }
                        }

                        foreach (var wall in synPlayerData.wall)
                        {
                            GameObject CollectiveBrake = Instantiate(Prefab_Brakes[wall.tiling]);
                            BrakeBean brakeBean = new BrakeBean();
                            brakeBean.tiling = wall.tiling;
                            CollectiveBrake.GetComponent<BrakeControl>().brakeBean = brakeBean;
                            playerBean.playerData.collectData.brakeObjects[wall.x, wall.y] = CollectiveBrake;
                            brakeBean.x = wall.y;
                            brakeBean.y = wall.x;
                            playerBean.playerData.collectData.breakBeans.Add(brakeBean);

                            Transform theCollectiveBrake = homes[playerBean.seatnum].transform.GetChild(1).GetChild(wall.y + wall.x * 5);
                            CollectiveBrake.transform.rotation = new Quaternion();
                            CollectiveBrake.transform.localScale = new Vector3(1,1,1);
                            CollectiveBrake.transform.SetParent(theCollectiveBrake,false);
                            CollectiveBrake.transform.localPosition = Vector3.zero;
                        }

                        // floorLine lists the floor slots in order; -99 marks the start flag in
                        // that slot, and any other value is a tile color.
                        for (int i = 0; i < synPlayerData.floorLine.Count; i++)
                        {
                            int theBrakeColor = synPlayerData.floorLine[i];
                            if (theBrakeColor == -99)//下一个开始
                            {
                                nextStartSeat = playerBean.seatnum;
                                player.GetComponent<PlayerControl>().isNextStart = true;
                                nextStartFlag.SetActive(true);
                                nextStartFlag.transform.position = homes[playerBean.seatnum].transform.GetChild(2).GetChild(i).position;
                            }
                            else
                            {
                                GameObject theWasteBrake = Instantiate(Prefab_Brakes[theBrakeColor]);
                                BrakeBean brakeBean = new BrakeBean();
                                brakeBean.tiling = theBrakeColor;
                                theWasteBrake.GetComponent<BrakeControl>().brakeBean = brakeBean;

                                Transform theWasteBrakePos = homes[playerBean.seatnum].transform.GetChild(2).GetChild(i);
                                theWasteBrake.transform.rotation = new Quaternion();
                                theWasteBrake.transform.SetParent(theWasteBrakePos,false);
                                theWasteBrake.transform.localPosition = Vector3.zero;

                                playerBean.playerData.wasteData.wasteBrakes.Add(theWasteBrake);
                            }
                        }

                        playerBean.playerData.score = synPlayerData.score;
                        InfoControl infoControl = homeInfos[playerBean.seatnum].GetComponent<InfoControl>();
                        // Score digits: 123 shows 1, 2 and 3, 47 shows 4 and 7, and 5 shows only
                        // 5.
                        if (playerBean.playerData.score > 99)
                        {
                            infoControl.score2.gameObject.SetActive(true);
                            infoControl.score3.gameObject.SetActive(true);
                            int digit1 = playerBean.playerData.score / 100;
                            int digit2 = playerBean.playerData.score % 100 / 10;
                            int digit3 = playerBean.playerData.score % 100 % 10;
                            infoControl.score1.GetComponent<Image>().sprite = redNums[digit1];
                            infoControl.score2.GetComponent<Image>().sprite = redNums[digit2];
                            infoControl.score3.GetComponent<Image>().sprite = redNums[digit3];
                        }
                        else if (playerBean.playerData.score > 9)
                        {
                            infoControl.score2.gameObject.SetActive(true);
                            infoControl.score3.gameObject.SetActive(false);
                            int digit1 = playerBean.playerData.score / 10;
                            int digit2 = playerBean.playerData.score % 10;
                            infoControl.score1.GetComponent<Image>().sprite = redNums[digit1];
                            infoControl.score2.GetComponent<Image>().sprite = redNums[digit2];
                        }
                        else
                        {
                            infoControl.score2.gameObject.SetActive(false);
                            infoControl.score3.gameObject.SetActive(false);
                            infoControl.score1.GetComponent<Image>().sprite = redNums[playerBean.playerData.score];
                        }
                        break;
                    }
                }
            }      
        }

        /// <summary>
        /// Fills the bag and the dishes, starts at seat 0 and hands the first turn to
        /// StartPlayerTurn after 1 second.
        /// </summary>
        void StartSingleGame()
        {
            InitSingleGameBrakeData();
            InitSingleNewRoundDishs();
            turnSeat = 0;
            Invoke("StartPlayerTurn", 1);
        }
        /// <summary>
        /// Picks a random seat for the user and rotates the objects there, then names the other
        /// seats as robots with userid 10000 + seat (seat 2 becomes 10002).
        /// </summary>
        void InitSingleGamePlayers()
        {
            meSeat = UnityEngine.Random.Range(0, GameSettingControl.Instance().playerNum);
            MoveSelfSeat(meSeat);
            for (int i = 0; i < players.Count; i++)
            {
                homeInfos[i].GetComponent<InfoControl>().num.sprite = blackNums[i + 1];
                GameObject player = players[i];
                PlayerControl playerControl = player.GetComponent<PlayerControl>();
                playerControl.playerBean.seatnum = i;
                if (playerControl.playerBean.seatnum == meSeat)
                {
                    playerControl.playerBean.userid = NetManager.Instance().userData.userid;
                    playerControl.playerBean.nickname = NetManager.Instance().userData.nickname;
                    playerControl.playerBean.iconurl = NetManager.Instance().userData.iconurl;
                    playerControl.playerBean.isvip = NetManager.Instance().userData.isvip;
                    me = player;
                    meControl = player.GetComponent<PlayerControl>();
                    playerControl.nickName.transform.GetChild(1).GetComponent<Text>().text = playerControl.playerBean.nickname;
                    playerControl.nickName.transform.GetChild(2).gameObject.SetActive(playerControl.playerBean.isvip);
                    CircleImage headIcon = homeInfos[meSeat].GetComponent<InfoControl>().headIcon;
                    headIcon.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(playerControl.playerBean.iconurl, headIcon);
                }
                else
                {
                    playerControl.playerBean.userid = 10000 + i;
                    playerControl.playerBean.nickname = "机器人" + (i + 1) + "号";
                    playerControl.nickName.transform.GetChild(1).GetComponent<Text>().text = playerControl.playerBean.nickname;
                }
            }
        }
        /// <summary>
        /// Builds the bag: 20 tiles of each of the 5 colors, 100 in all, mixed by 100 random pair
        /// swaps, where a slot may swap with itself.
        /// </summary>
        void InitSingleGameBrakeData()
        {
            List<int> tileColors = new List<int>();
            for (int color = 0; color < 5; color++)
            {
                for (int i = 0; i < 20; i++)
                {
                    tileColors.Add(color);
                }
            }
            for (int i = 0; i < 100; i++)
            {
                int sourceIndex = UnityEngine.Random.Range(0, 100);
                int targetIndex = UnityEngine.Random.Range(0, 100);
                int temporaryValue = tileColors[sourceIndex];
                tileColors[sourceIndex] = tileColors[targetIndex];
                tileColors[targetIndex] = temporaryValue;
            }
            brakesData = new List<BrakeBean>();
            for (int i = 0; i < tileColors.Count; i++)
            {
                brakesData.Add(new BrakeBean() { tiling = tileColors[i] });
            }
        }
        /// <summary>
        /// Deals the bag into the dishes in list order and stops once it is empty, so later dishes
        /// may stay empty.
        /// </summary>
        void InitSingleNewRoundDishs()
        {
            foreach (var dish in dishs)
            {
                if (brakesData.Count == 0)
                {
                    return;
                }
                AddBrakeForDish(dish);
            }
        }
        /// <summary>
        /// Fills each slot from the front of the bag. InitSingleNewRoundDishs only calls this with
        /// at least one tile left, so a dish marked non-empty gets at least one tile.
        /// </summary>
        void AddBrakeForDish(GameObject theDish)
        {
            theDish.GetComponent<DishControl>().isEmpty = false;
            for (int i = 0; i < theDish.transform.GetChild(0).transform.childCount; i++)
            {
                if (brakesData.Count == 0)
                {
                    return;
                }
                BrakeBean brakeBean = brakesData[0];
                brakesData.Remove(brakeBean);
                Transform theDishBrakePos = theDish.transform.GetChild(0).GetChild(i);
                GameObject theDishBrake = Instantiate(Prefab_Brakes[brakeBean.tiling]);
                theDishBrake.transform.position = Vector3.zero;
                theDishBrake.transform.SetParent(theDishBrakePos,false);
                BrakeControl brakeControl = theDishBrake.GetComponent<BrakeControl>();
                brakeControl.dish = theDish;
                brakeControl.brakeBean = brakeBean;
            }
        }

        /// <summary>
        /// Single-mode turn. For the local seat it opens input and waits for Btn_click_sure. For a
        /// robot it asks AIControl for a dish and color, plays the take, asks for a line, plays the
        /// put, and then either ends the round (every dish and the desk empty) or passes to the
        /// next seat.
        /// </summary>
        void StartPlayerTurn()
        {
            HighlightTurnSeat();
            GameObject player = players[turnSeat];
            PlayerControl playerControl = player.GetComponent<PlayerControl>();
            UserActionBean actionResult = playerControl.actionBean;
            playerControl.ResetActionBean();
            if (playerControl != null)
            {
                if (me == player)
                {
                    audioPlayer.playSound(audioPlayer.sounds[1]);
                    ShowToast("轮你了");
                    state = GameState.PlayerTurn;
                    if (dishShowing != null)
                    {
                        RefreshShowUIDish();
                    }
                    return;
                }
                else
                {
                    state = GameState.Wait;
                    ChooseResultBean chooseResultBean = AIControl.Instance().ComputDishToChoose(player, dishs, deskDish);
                    actionResult.dish = chooseResultBean.dish;
                    actionResult.brakeColor = chooseResultBean.choiceTiling;
                    PlayerChooseBrake(players[turnSeat], actionResult, () =>
                    {
                        // The line is chosen only after the take, because the choice depends on
                        // how many tiles were actually taken (brakes_put.Count).
                        actionResult.putLine = AIControl.Instance().ComputLineToPut(player, actionResult.brakeColor, actionResult.brakes_put.Count);
                        if (dishShowing != null)
                        {
                            RefreshShowUIDish();
                        }
                        PlayerPutBrake(player, null, () =>
                        {
                            if (JudgeTurnEnd())
                            {
                                turnSeat = -1;
                                HighlightTurnSeat();
                                ShowToast("本轮结束，开始计算得分");
                                Invoke("StartCountTurnScore", 1.5F);
                            }
                            else
                            {
                                NextPlayerChoose();
                            }
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Seats wrap around: with 3 players, seat 2 is followed by seat 0.
        /// </summary>
        void NextPlayerChoose()
        {
            turnSeat++;
            if (turnSeat == GameSettingControl.Instance().playerNum)
            {
                turnSeat = 0;
            }
            StartPlayerTurn();
        }

        /// <summary>
        /// Starts the next single-mode round with the seat that took the start flag and records it
        /// as firstSeat for the final tie-break.
        /// </summary>
        void StartNewRound()
        {
            InitSingleNewRoundDishs();
            turnSeat = nextStartSeat;
            firstSeat = nextStartSeat;
            nextStartSeat = -1;
            Invoke("StartPlayerTurn", 1);
        }

        /// <summary>
        /// Zooms the camera to a home's watch point over 0.3 seconds and turns on the touch layer;
        /// does nothing in the tutorial.
        /// </summary>
        void ClickHomeCallBack(HomeControl theHome)
        {
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                return;
            }
            layer_touch.SetActive(true);

            MainCamera.transform.DOMove(theHome.watchPoint.transform.position, 0.3F);
            MainCamera.transform.DORotate(theHome.watchPoint.transform.rotation.eulerAngles, 0.3F);
            touchHome = theHome.gameObject;
        }

        /// <summary>
        /// Opens a dish's contents. In the tutorial only dishs[3] at page 0, step 1 is accepted,
        /// and it advances the guide before the dish opens.
        /// </summary>
        void ClickDishCallback(DishControl theDish)
        {
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                if (guideIndex == 0 && guideStep == 1 && theDish.gameObject == dishs[3])
                {
                    ShowNextGuide();
                }
                else
                {
                    return;
                }
            }
            ShowChooseDish(theDish.gameObject);
        }

        /// <summary>
        /// Picks a color from the opened dish, only in SelfChoosing and never in History. It marks
        /// the lines the color cannot go to, shows how many tiles will be taken, draws the tiles
        /// already on each line, and then swaps the dish view for the board view.
        /// </summary>
        void ClickUIBrakeCallback(int theColor)
        {
            if (GameSettingControl.Instance().mode == GameMode.History)
            {
                return;
            }
            if (state != GameState.SelfChoosing)
            {
                return;
            }

            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                if (theColor == 2)
                {
                    ShowNextGuide();
                }
                else
                {
                    return;
                }
            }

            meControl.actionBean.brakeColor = theColor;

            view_showDish.SetActive(false);

            for (int i = 0; i < 5; i++)
            {
                // A line gets the whiteX sprite when JudgePlayerPutLine rejects it;
                // ClickUIPlaceCallback rejects the same lines.
                if (!JudgePlayerPutLine(players[meSeat], theColor, i))
                {
                    for (int j = 0; j < view_showBoard_Lines[i].transform.childCount; j++)
                    {
                        view_showBoard_Lines[i].transform.GetChild(j).GetComponent<Image>().sprite = whiteX;
                    }
                }
            }

            int chooseNum = 0;
            if (deskDish == meControl.actionBean.dish)
            {
                for (int i = 0; i < meControl.actionBean.dish.transform.GetChild(0).GetChild(0).childCount; i++)
                {
                    if (meControl.actionBean.dish.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<BrakeControl>().brakeBean.tiling == theColor)
                    {
                        chooseNum++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < meControl.actionBean.dish.transform.GetChild(0).childCount; i++)
                {
                    if (meControl.actionBean.dish.transform.GetChild(0).GetChild(i).childCount > 0 && meControl.actionBean.dish.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<BrakeControl>().brakeBean.tiling == theColor)
                    {
                        chooseNum++;
                    }
                }
            }
            // Up to five picked tiles are drawn one per slot. More show a single tile with a
            // count: 12 shows digits 1 and 2, and 7 shows only 7.
            if (chooseNum > 5)
            {
                GameObject theChoosedBrake = Instantiate(Prefab_UIBrakes[theColor]);
                Transform theChoosedBrakePos = view_showBoard_Choosed.transform.GetChild(0);
                theChoosedBrake.transform.SetParent(theChoosedBrakePos,false);

                choosedNum.SetActive(true);
                GameObject objectDigit1 = choosedNum.transform.GetChild(0).gameObject;
                GameObject objectDigit2 = choosedNum.transform.GetChild(1).gameObject;
                int daigit1 = chooseNum / 10;
                int digit2 = chooseNum % 10;
                if (daigit1 > 0)
                {
                    objectDigit1.GetComponent<Image>().sprite = blackNums[daigit1];
                    objectDigit2.SetActive(true);
                    objectDigit2.GetComponent<Image>().sprite = blackNums[digit2];
                }
                else
                {
                    objectDigit1.GetComponent<Image>().sprite = blackNums[digit2];
                    objectDigit2.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < chooseNum; i++)
                {
                    GameObject theChoosedBrake = Instantiate(Prefab_UIBrakes[theColor]);
                    Transform theChoosedBrakePos = view_showBoard_Choosed.transform.GetChild(i);
                    theChoosedBrake.transform.SetParent(theChoosedBrakePos,false);
                }
            }

            for (int i = 0; i < 5; i++)
            {
                BrakeBean theBrakeBean = me.GetComponent<PlayerControl>().playerBean.playerData.roundData.linesNum[i];
                GameObject theLineUI = view_showBoard_Lines[i];
                // Tiles already on a line are drawn with their child 0 marker turned on.
                for (int j = 0; j < theBrakeBean.num; j++)
                {
                    GameObject theLineBrake = Instantiate(Prefab_UIBrakes[theBrakeBean.tiling]);
                    theLineBrake.transform.GetChild(0).gameObject.SetActive(true);
                    Transform theLineBrakePos = theLineUI.transform.GetChild(j);
                    theLineBrake.transform.SetParent(theLineBrakePos,false);
                }
            }

            view_showBoard.SetActive(true);
            ClearUIDish();
        }

        void ClickUIPlaceCallback(int theLiine)
        {
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                if (theLiine == 1 && guideStep == 3)
                {
                    ShowNextGuide();
                }
                else
                {
                    return;
                }
            }
            if (JudgePlayerPutLine(players[meSeat], meControl.actionBean.brakeColor, theLiine))
            {
                meControl.actionBean.putLine = theLiine;
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < view_showBoard_Lines[i].transform.childCount; j++)
                    {
                        view_showBoard_Lines[i].transform.GetChild(j).GetComponent<Image>().color = theLiine == i ? Color.yellow : Color.white;
                    }
                }
                btn_submit.GetComponent<Button>().interactable = true;
            }
        }

        /// <summary>
        /// Fills view_showDish with UI tiles for a dish; empty dishes do not open. For the desk,
        /// one tile per color goes into the slot with that color's index, with a count badge when
        /// there is more than one; for a normal dish, tiles mirror their slot positions.
        /// </summary>
        void ShowChooseDish(GameObject theDish)
        {
            if (theDish.GetComponent<DishControl>().isEmpty)
            {
                return;
            }

            dishShowing = theDish;
            panel_choose.SetActive(true);

            for (int i = 0; i < 5; i++)
            {
                // Count badges from the previous opening are hidden first; they are shown again
                // only for desk colors with more than one tile.
                view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).gameObject.SetActive(false);
            }

            if (theDish == deskDish)
            {
                int[] brakeNums = new int[5];
                for (int i = 0; i < theDish.transform.GetChild(0).GetChild(0).childCount; i++)
                {
                    Transform brake = theDish.transform.GetChild(0).GetChild(0).GetChild(i);
                    BrakeControl brakeControl = brake.GetComponent<BrakeControl>();
                    if (brakeNums[brakeControl.brakeBean.tiling] == 0)
                    {
                        GameObject UIBrake = Instantiate(Prefab_UIBrakes[brake.GetComponent<BrakeControl>().brakeBean.tiling]);
                        UIBrakeControl UIBrakeControl = UIBrake.GetComponent<UIBrakeControl>();
                        UIBrakeControl.clickCallBack = ClickUIBrakeCallback;
                        UIBrakeControl.color = brakeControl.brakeBean.tiling;
                        UIBrake.transform.SetParent(view_showDish.transform.GetChild(0).GetChild(brakeControl.brakeBean.tiling).GetChild(0),false);
                        UIBrake.transform.localPosition = Vector3.zero;
                    }
                    brakeNums[brakeControl.brakeBean.tiling]++;
                }
                for (int i = 0; i < brakeNums.Length; i++)
                {
                    if (brakeNums[i] > 1)
                    {
                        view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).gameObject.SetActive(true);
                        GameObject objectDigit1 = view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).GetChild(0).gameObject;
                        GameObject objectDigit2 = view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).GetChild(1).gameObject;
                        int daigit1 = brakeNums[i] / 10;
                        int digit2 = brakeNums[i] % 10;
                        if (daigit1 > 0)
                        {
                            objectDigit1.GetComponent<Image>().sprite = blackNums[daigit1];
                            objectDigit2.SetActive(true);
                            objectDigit2.GetComponent<Image>().sprite = blackNums[digit2];
                        }
                        else
                        {
                            objectDigit1.GetComponent<Image>().sprite = blackNums[digit2];
                            objectDigit2.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < theDish.transform.GetChild(0).childCount; i++)
                {
                    if (theDish.transform.GetChild(0).GetChild(i).childCount > 0)
                    {
                        BrakeControl brakeControl = theDish.transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<BrakeControl>();
                        GameObject UIBrake = Instantiate(Prefab_UIBrakes[brakeControl.brakeBean.tiling]);
                        UIBrakeControl UIBrakeControl = UIBrake.GetComponent<UIBrakeControl>();
                        UIBrakeControl.clickCallBack = ClickUIBrakeCallback;
                        UIBrakeControl.color = brakeControl.brakeBean.tiling;
                        Transform UIBrakePos = view_showDish.transform.GetChild(0).GetChild(i).GetChild(0);
                        UIBrake.transform.SetParent(UIBrakePos,false);
                    }
                }
            }
            view_showDish.SetActive(true);

            // Anyone may look at a dish; only in PlayerTurn does opening it also make it the local
            // choice and switch to SelfChoosing.
            if (state == GameState.PlayerTurn)
            {
                meControl.actionBean.dish = theDish;
                state = GameState.SelfChoosing;
            }
        }

        /// <summary>
        /// Orbits the camera around the focused home on the vertical axis, one degree per pixel of
        /// horizontal drag.
        /// </summary>
        public override void Touch_Drag(BaseEventData eventData)
        {
            base.Touch_Drag(eventData);
            MainCamera.transform.RotateAround(touchHome.transform.position, new Vector3(0, 1, 0), ((PointerEventData)eventData).delta.x);
        }
        /// <summary>
        /// Returns to the default view, snapping straight there after a drag and tweening over 0.3
        /// seconds after a plain tap.
        /// </summary>
        public override void Touch_Click(BaseEventData eventData)
        {
            base.Touch_Click(eventData);
            layer_touch.SetActive(false);
            if (hasDrag)
            {
                MainCamera.transform.position = defaultWatchPoint.transform.position;
                MainCamera.transform.rotation = defaultWatchPoint.transform.rotation;
            }
            else
            {
                MainCamera.transform.DOMove(defaultWatchPoint.transform.position, 0.3F);
                MainCamera.transform.DORotate(defaultWatchPoint.transform.rotation.eulerAngles, 0.3F);
            }
        }

        /// <summary>
        /// Sends every picked tile to the floor by setting putLine to -1 before submitting.
        /// </summary>
        public void Btn_waste_click()
        {
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                return;
            }
            meControl.actionBean.putLine = -1;
            Btn_click_sure();
        }

        /// <summary>
        /// Submits the local choice. Online, it sends code 202 with 1-based fields: choiceFrom is
        /// dishs.IndexOf + 1, which gives 0 for the desk because IndexOf returns -1; choiceLine is
        /// putLine + 1, with -1 mapped to 6. The move then animates locally at once, without
        /// waiting for the server.
        /// </summary>
        public void Btn_click_sure()
        {
            audioPlayer.playSound(audioPlayer.sounds[3]);
            state = GameState.Wait;
            panel_choose.SetActive(false);
            view_showBoard.SetActive(false);
            ClearUIBoard();

            if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                Dictionary<string, object> dictionarySend = new Dictionary<string, object>();
                dictionarySend.Add("code", 202);
                ChooseResultBean chooseResultBean = new ChooseResultBean()
                {
                    choiceFrom = dishs.IndexOf(meControl.actionBean.dish) + 1,
                    choiceTiling = meControl.actionBean.brakeColor,
                    choiceLine = meControl.actionBean.putLine + 1 == 0 ? 6 : meControl.actionBean.putLine + 1,
                    playerId = NetManager.Instance().userData.userid
                };
                dictionarySend.Add("body", JsonMapper.ToJson(chooseResultBean));
                NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(dictionarySend));
            }
            else if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                ShowNextGuide();
            }

            PlayerChooseBrake(players[meSeat], null, () =>
            {
                if (dishShowing != null)
                {
                    RefreshShowUIDish();
                }
                PlayerPutBrake(players[meSeat], null, () =>
                {
                    // After the put, single mode checks for the end of the round, Online and
                    // History complete the held message, and the tutorial advances.
                    if (GameSettingControl.Instance().mode == GameMode.SingleGame)
                    {
                        if (JudgeTurnEnd())
                        {
                            turnSeat = -1;
                            HighlightTurnSeat();
                            ShowToast("本轮结束，开始计算得分");
                            Invoke("StartCountTurnScore", 1.5F);
                        }
                        else
                        {
                            NextPlayerChoose();
                        }
                    }
                    else if (GameSettingControl.Instance().mode == GameMode.Online || GameSettingControl.Instance().mode == GameMode.History)
                    {
                        InvokeCompleteMessage(0);
                    }
                    else if (GameSettingControl.Instance().mode == GameMode.Guide)
                    {
                        ShowNextGuide();
                    }
                });
            });
        }

        /// <summary>
        /// Closes the panels. If a dish was opened this turn, the state returns to PlayerTurn with
        /// color and line cleared, so another dish can be picked.
        /// </summary>
        public void Btn_click_cancel()
        {
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                return;
            }
            audioPlayer.playSound(audioPlayer.sounds[0]);
            panel_choose.SetActive(false);
            view_showDish.SetActive(false);
            ClearUIDish();
            view_showBoard.SetActive(false);
            ClearUIBoard();
            if (state == GameState.SelfChoosing)
            {
                state = GameState.PlayerTurn;
                meControl.actionBean.brakeColor = -1;
                meControl.actionBean.putLine = -1;
            }
        }

        /// <summary>
        /// Also forgets dishShowing, so RefreshShowUIDish will not reopen the list.
        /// </summary>
        void ClearUIDish()
        {
            dishShowing = null;
            for (int i = 0; i < view_showDish.transform.GetChild(0).childCount; i++)
            {
                Transform BrakeFromDish = view_showDish.transform.GetChild(0).GetChild(i).GetChild(0);
                if (BrakeFromDish.childCount > 0)
                {
                    Destroy(BrakeFromDish.GetChild(0).gameObject);
                }
            }
        }
        /// <summary>
        /// Removes the picked and line tiles from the board view and resets each line slot to the
        /// plain box sprite and white color. Submit ends disabled until a legal line is picked.
        /// </summary>
        void ClearUIBoard()
        {
            choosedNum.SetActive(false);
            for (int i = 0; i < view_showBoard_Choosed.transform.childCount; i++)
            {
                if (view_showBoard_Choosed.transform.GetChild(i).childCount > 0)
                {
                    Destroy(view_showBoard_Choosed.transform.GetChild(i).GetChild(0).gameObject);
                }
            }
            foreach (GameObject lineUI in view_showBoard_Lines)
            {
                for (int i = 0; i < lineUI.transform.childCount; i++)
                {
                    if (lineUI.transform.GetChild(i).childCount > 0)
                    {
                        Destroy(lineUI.transform.GetChild(i).GetChild(0).gameObject);
                    }
                }
            }
            foreach (GameObject lineUI in view_showBoard_Lines)
            {
                for (int j = 0; j < lineUI.transform.childCount; j++)
                {
                    lineUI.transform.GetChild(j).GetComponent<Image>().color = Color.white;
                    lineUI.transform.GetChild(j).GetComponent<Image>().sprite = sprite_bg_box;
                }
            }
            btn_submit.GetComponent<Button>().interactable = true;
            btn_submit.GetComponent<Button>().interactable = false;
        }

        /// <summary>
        /// Single and tutorial modes work out the result locally from the seats; Online and History
        /// show gameResoultBean from a 204 or 208 message.
        /// </summary>
        void ShowGameOver()
        {
            panel_gameOver.SetActive(true);
            string timeFonmated = null;
            if (GameSettingControl.Instance().mode == GameMode.SingleGame || GameSettingControl.Instance().mode == GameMode.Guide)
            {
                // Elapsed time since dateStart; hours, minutes and seconds are each added only
                // when non-zero.
                TimeSpan timeSpan = DateTime.Now - dateStart;
                if (timeSpan.Hours > 0)
                {
                    timeFonmated += timeSpan.Hours + "小时";
                }
                if (timeSpan.Minutes > 0)
                {
                    timeFonmated += timeSpan.Minutes + "分";
                }
                if (timeSpan.Seconds > 0)
                {
                    timeFonmated += timeSpan.Seconds + "秒";
                }
                text_useRound.text = roundNum + "轮";
                text_useTime.text = timeFonmated;
                List<PlayerBean> playerBeans = new List<PlayerBean>();
                foreach (var player in players)
                {
                    playerBeans.Add(player.GetComponent<PlayerControl>().playerBean);
                }
                // Bubble sort by descending score: neighbours swap when the left one scores less.
                for (int j = 0; j < playerBeans.Count; j++)
                {
                    for (int i = 0; i < playerBeans.Count - 1 - j; i++)
                    {
                        if (playerBeans[i].playerData.score < playerBeans[i + 1].playerData.score)
                        {
                            PlayerBean player = playerBeans[i];
                            playerBeans[i] = playerBeans[i + 1];
                            playerBeans[i + 1] = player;
                        }
                        else if (playerBeans[i].playerData.score == playerBeans[i + 1].playerData.score)
                        {
                            int playerLineNum1 = 0;//第一个玩家空行数
                            for (int m = 0; m < playerBeans[i].playerData.roundData.linesNum.Length; m++)
                            {
                                for (int n = 0; n < playerBeans[i].playerData.roundData.linesNum.Length; n++)
                                {
                                    if (playerBeans[i].playerData.collectData.brakeObjects[m, n] == null)
                                    {
                                        playerLineNum1++;
                                    }
                                }
                            }
                            int playerLineNum2 = 0;//第二个玩家空行数
                            for (int m = 0; m < playerBeans[i].playerData.roundData.linesNum.Length; m++)
                            {
                                for (int n = 0; n < playerBeans[i].playerData.roundData.linesNum.Length; n++)
                                {
                                    if (playerBeans[i].playerData.collectData.brakeObjects[m, n] == null)
                                    {
                                        playerLineNum2++;
                                    }
                                }
                            }
                            if (playerLineNum1 < playerLineNum2)
                            {
                                PlayerBean player = playerBeans[i];
                                playerBeans[i] = playerBeans[i + 1];
                                playerBeans[i + 1] = player;
                            }
                            else if (playerLineNum1 == playerLineNum2)
                            {
                                // On equal score, the player with more collected wall tiles moves
                                // right.
                                if (playerBeans[i].playerData.collectData.breakBeans.Count > playerBeans[i + 1].playerData.collectData.breakBeans.Count)
                                {
                                    PlayerBean player = playerBeans[i];
                                    playerBeans[i] = playerBeans[i + 1];
                                    playerBeans[i + 1] = player;
                                }
                                else if (playerBeans[i].playerData.collectData.breakBeans.Count == playerBeans[i + 1].playerData.collectData.breakBeans.Count)
                                {
                                    // Last tie-break is seat order relative to firstSeat. With
                                    // firstSeat 1, seats 2 and 3 swap so 3 comes first, seat 2
                                    // against seat 0 swaps so 0 comes first, and a player on
                                    // firstSeat always moves right.
                                    bool exchange = false;
                                    if (playerBeans[i].seatnum > firstSeat && playerBeans[i + 1].seatnum > firstSeat)
                                    {
                                        if (playerBeans[i].seatnum < playerBeans[i + 1].seatnum)
                                        {
                                            exchange = true;
                                        }
                                    }
                                    else if (playerBeans[i].seatnum < firstSeat && playerBeans[i + 1].seatnum < firstSeat)
                                    {
                                        if (playerBeans[i].seatnum < playerBeans[i + 1].seatnum)
                                        {
                                            exchange = true;
                                        }
                                    }
                                    else if (playerBeans[i].seatnum > firstSeat && playerBeans[i + 1].seatnum < firstSeat)
                                    {
                                        exchange = true;
                                    }
                                    else if (playerBeans[i].seatnum == firstSeat)
                                    {
                                        exchange = true;
                                    }
                                    if (exchange)
                                    {
                                        PlayerBean player = playerBeans[i];
                                        playerBeans[i] = playerBeans[i + 1];
                                        playerBeans[i + 1] = player;
                                    }
                                }
                            }
                        }
                    }
                }
                text_winner.text = playerBeans[0].nickname + " 获胜";
                for (int i = 0; i < 4; i++)
                {
                    GameObject playerInfo = playerInfos[i];
                    if (i < playerBeans.Count)
                    {
                        playerInfo.SetActive(true);
                        PlayerBean playerBean = playerBeans[i];
                        GameObject head = playerInfo.transform.GetChild(1).gameObject;
                        GameObject name = playerInfo.transform.GetChild(2).gameObject;
                        GameObject score = playerInfo.transform.GetChild(3).gameObject;
                        // In single mode only the local seat has an avatar URL, so only that row
                        // loads a picture.
                        if (playerBean.seatnum == meSeat)
                        {
                            head.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.iconurl, head.GetComponent<Image>());
                        }
                        name.GetComponent<Text>().text = playerBean.nickname;
                        score.GetComponent<Text>().text = "得分:" + playerBean.playerData.score;
                    }
                    else
                    {
                        playerInfo.SetActive(false);
                    }
                }
                // Sound 7 plays when the local seat ranks first, sound 8 otherwise.
                if (playerBeans[0].seatnum == meSeat)
                {
                    audioPlayer.playSound(audioPlayer.sounds[7]);
                }
                else
                {
                    audioPlayer.playSound(audioPlayer.sounds[8]);
                }
            }
            else if (GameSettingControl.Instance().mode == GameMode.Online || GameSettingControl.Instance().mode == GameMode.History)
            {
                if (gameResoultBean.surrenderPlayerId != 0)
                {
                    if (meSeat == -1)
                    {
                        int surrenderSeat = 0;
                        for (int i = 0; i < players.Count; i++)
                        {
                            if (players[i].GetComponent<PlayerControl>().playerBean.userid == gameResoultBean.surrenderPlayerId)
                            {
                                surrenderSeat = i;
                                break;
                            }
                        }
                        ShowToast((surrenderSeat + 1) + "号玩家认输了");
                    }
                    else
                    {
                        if (gameResoultBean.surrenderPlayerId == NetManager.Instance().userData.userid)
                        {
                            ShowToast("你认输了");
                        }
                        else
                        {
                            ShowToast("对方认输了");
                        }
                    }
                }
                // Server game time in seconds, formatted like the 400 message: 3725 gives 1 hour,
                // 2 minutes, 5 seconds.
                int gamecosttime = gameResoultBean.gamecosttime;
                int hours = gamecosttime / 3600;
                if (hours > 0)
                {
                    timeFonmated += hours + "小时";
                    gamecosttime = gamecosttime % 3600;
                }
                int minites = gamecosttime / 60;
                if (minites > 0)
                {
                    timeFonmated += minites + "分";
                    gamecosttime = gamecosttime % 60;
                }
                int seconds = gamecosttime;
                if (seconds > 0)
                {
                    timeFonmated += seconds + "秒";
                }
                text_useRound.text = gameResoultBean.countor + "轮";
                text_useTime.text = timeFonmated;

                bool win = false;
                string nicknames = "";
                // Several winners are possible; their names are joined with spaces.
                foreach (var winnerId in gameResoultBean.winner)
                {
                    if (winnerId == NetManager.Instance().userData.userid)
                    {
                        win = true;
                    }
                    foreach (var player in players)
                    {
                        PlayerBean playerBean = player.GetComponent<PlayerControl>().playerBean;
                        if (playerBean.userid == winnerId)
                        {
                            nicknames += playerBean.nickname + " ";
                        }
                    }
                }
                text_winner.text = nicknames + "获胜";

                for (int i = 0; i < 4; i++)
                {
                    GameObject playerInfo = playerInfos[i];
                    if (i < gameResoultBean.playerlist.Count)
                    {
                        playerInfo.SetActive(true);
                        GameResultPlayerBean gamePlayerBean = gameResoultBean.playerlist[i];
                        // Each result row is matched to a seat by playerId for its name, avatar
                        // and locally tracked score.
                        PlayerBean playerBean = null;
                        foreach (var player in players)
                        {
                            playerBean = player.GetComponent<PlayerControl>().playerBean;
                            if (playerBean.userid == gamePlayerBean.playerId)
                            {
                                break;
                            }
                        }
                        GameObject head = playerInfo.transform.GetChild(1).gameObject;
                        GameObject name = playerInfo.transform.GetChild(2).gameObject;
                        GameObject score = playerInfo.transform.GetChild(3).gameObject;
                        head.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.iconurl, head.GetComponent<Image>());
                        name.GetComponent<Text>().text = playerBean.nickname;
                        score.GetComponent<Text>().text = "得分:" + playerBean.playerData.score;
                    }
                    else
                    {
                        playerInfo.SetActive(false);
                    }
                }
                foreach (var player in gameResoultBean.playerlist)
                {
                    if (player.playerId == NetManager.Instance().userData.userid)
                    {
                        // Only online games change standing: a loss offers btn_zlbh, and zero or a
                        // gain offers btn_zsjl.
                        if (GameSettingControl.Instance().mode == GameMode.Online)
                        {
                            addStanding = player.addStanding;
                            if (player.addStanding < 0)
                            {
                                btn_zlbh.SetActive(true);
                            }
                            else
                            {
                                btn_zsjl.SetActive(true);
                            }
                        }
                        text_exp.text = player.addExp + "";
                        text_gold.text = player.addGold + "";
                        text_forth.text = player.addStanding + "";
                        break;
                    }
                }
                // Spectators always hear the first result sound.
                if (me == null || win)
                {
                    audioPlayer.playSound(audioPlayer.sounds[7]);
                }
                else
                {
                    audioPlayer.playSound(audioPlayer.sounds[8]);
                }
            }
        }

        /// <summary>
        /// Single mode restarts in place with a new random seat; every other mode leaves the scene.
        /// </summary>
        public void Btn_click_Restart()
        {
            if (GameSettingControl.Instance().mode == GameMode.SingleGame)
            {
                ResetData();
                ResetScene();
                dateStart = DateTime.Now;
                InitSingleGamePlayers();
                ShowToast("游戏开始");
                Invoke("StartSingleGame", 2F);
            }
            else
            {
                Btn_SureExit_Click();
            }
        }

        public void Btn_exit()
        {
            view_SureExit.SetActive(true);
        }

        public void Btn_CancelExit_Click()
        {
            view_SureExit.SetActive(false);
        }

        /// <summary>
        /// Leaves the table. An online spectator also leaves the room, History returns from the
        /// replay, and single and tutorial games load Login when a guide cache exists or Hall
        /// otherwise.
        /// </summary>
        public void Btn_SureExit_Click()
        {
            view_SureExit.SetActive(false);
            DOTween.KillAll();
            audioPlayer.playSound(audioPlayer.sounds[0]);

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                if (me == null)
                {
                    NetManager.Instance().RequestLeaveRoom();
                }
                CommonFunc.FinishGame();
            }
            else if (GameSettingControl.Instance().mode == GameMode.History)
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else
            {
                if (CommonFunc.GetGuideCache() != null)
                {
                    SceneManager.LoadScene("Login");
                }
                else
                {
                    SceneManager.LoadScene("Hall");
                }
            }
        }

        /// <summary>
        /// Hands score sharing to the GlobalListener object in the scene.
        /// </summary>
        public void Btn_share_click()
        {
            audioPlayer.playSound(audioPlayer.sounds[0]);
            GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
        }

        /// <summary>
        /// The button turns non-interactive once CommonFunc reports success through the callback.
        /// </summary>
        public void Btn_ZSJL_Click()
        {
            CommonFunc.OnClickDiamond(addStanding, () =>
            {
                btn_zsjl.GetComponent<Button>().interactable = false;
            });
        }

        public void Btn_ZLBH_Click()
        {
            CommonFunc.OnClickProtected(addStanding, () =>
            {
                btn_zlbh.GetComponent<Button>().interactable = false;
            });
        }

        bool JudgePlayerPutLine(GameObject thePlayer, int theBrakeColor, int theLine)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    int x = theBrakeColor + theLine;
                    if (x >= 5)
                    {
                        x -= 5;
                    }
                    int y = theLine;
                    if (playerBean.playerData.collectData.brakeObjects[y, x] != null)
                    {
                        return false;
                    }
                    if ((playerBean.playerData.roundData.linesNum[theLine].num > 0) && (playerBean.playerData.roundData.linesNum[theLine].num == theLine + 1 || playerBean.playerData.roundData.linesNum[theLine].tiling != theBrakeColor))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when at least one of the five lines accepts the color.
        /// </summary>
        bool JudgePlayerHasPutLine(GameObject thePlayer, int theBrakeColor)
        {
            for (int i = 0; i < 5; i++)
            {
                if (JudgePlayerPutLine(thePlayer, theBrakeColor, i))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A round ends only when every dish and the desk are empty.
        /// </summary>
        bool JudgeTurnEnd()
        {
            foreach (var dish in dishs)
            {
                if (!dish.GetComponent<DishControl>().isEmpty)
                {
                    return false;
                }
            }
            if (!deskDish.GetComponent<DishControl>().isEmpty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True as soon as any seat has a full wall row; the inner loop breaks at the first empty
        /// cell, so reaching column 4 means all five cells are filled.
        /// </summary>
        bool JudgeGameOver()
        {
            foreach (var player in players)
            {
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        if (player.GetComponent<PlayerControl>().playerBean.playerData.collectData.brakeObjects[i, j] == null)
                        {
                            break;
                        }
                        if (j == 4)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds theScore to addScore, which RefreshPlayerScore later shows as one sum and resets,
        /// and floats a popup from the figure's screen position, rising 40 pixels. The name plate
        /// tints red for gains and green otherwise, then goes back to white.
        /// </summary>
        private void ShowScoreCount(GameObject thePlayer, int theScore)
        {
            thePlayer.GetComponent<PlayerControl>().addScore += theScore;
            audioPlayer.playSound(audioPlayer.sounds[5]);
            GameObject scoreObject = Instantiate(Prefab_Score);
            scoreObject.transform.SetParent(layer_activeShow,false);
            scoreObject.transform.position = MainCamera.WorldToScreenPoint(thePlayer.transform.position);
            scoreObject.GetComponent<Text>().text = (theScore >= 0 ? "+" : "") + theScore;
            Vector3 theTarget = scoreObject.transform.position;
            theTarget.y += 40;
            DOTween.Sequence().Append(scoreObject.transform.DOScale(1, 1)).Join(scoreObject.transform.DOMove(theTarget, 1)).Join(scoreObject.GetComponent<Text>().DOFade(0.7F, 1)).Join(thePlayer.GetComponent<PlayerControl>().nickName.transform.GetChild(0).GetComponent<Image>().DOColor(theScore > 0 ? Color.red : Color.green, 1)).onComplete = () =>
            {
                thePlayer.GetComponent<PlayerControl>().nickName.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                Destroy(scoreObject);
            };
        }

        /// <summary>
        /// Round scoring for one seat, then the next in list order. If any pattern line is full,
        /// CountPlayerRoundLineScore takes over for the first such line and continues the chain
        /// itself. Otherwise floor penalties apply and the score panel refreshes; after the last
        /// seat, JudgeGameOver decides between final scoring and the next round (single mode) or
        /// InvokeCompleteMessage(2).
        /// </summary>
        private void CountPlayerRoundScore(GameObject thePlayer)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
                    {
                        if ((i + 1) == playerBean.playerData.roundData.linesNum[i].num)
                        {
                            CountPlayerRoundLineScore(thePlayer, i);
                            return;
                        }
                    }
                    CountMinusScore(thePlayer, () =>
                    {
                        RefreshPlayerScore(thePlayer).onComplete = () =>
                        {
                            if (thePlayer == players[players.Count - 1])
                            {
                                if (JudgeGameOver())
                                {
                                    ShowToast("游戏结束，开始计算最后得分");
                                    Invoke("StartCountScore", 2F);
                                }
                                else
                                {
                                    if (GameSettingControl.Instance().mode == GameMode.SingleGame)
                                    {
                                        roundNum += 1;
                                        ShowToast("第 " + roundNum + " 轮");
                                        Invoke("StartNewRound", 2F);
                                    }
                                    else
                                    {
                                        InvokeCompleteMessage(2);
                                    }
                                }
                            }
                            else
                            {
                                CountPlayerRoundScore(players[players.IndexOf(thePlayer) + 1]);
                            }
                        };
                    });
                }
            }
        }

        /// <summary>
        /// Moves the last tile of full line theLine onto the wall and scores it. The line's other
        /// tiles are destroyed (returned to the bag in single mode) and the line is reset to empty
        /// with color -1.
        /// </summary>
        private void CountPlayerRoundLineScore(GameObject thePlayer, int theLine)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    int beginIndex = 0;
                    switch (theLine)
                    {
                        case 0:
                            break;
                        case 1:
                            beginIndex = 1;
                            break;
                        case 2:
                            beginIndex = 3;
                            break;
                        case 3:
                            beginIndex = 6;
                            break;
                        case 4:
                            beginIndex = 10;
                            break;
                    }
                    GameObject theBrakeToCollect = null;
                    BrakeBean theToCollectBrakeBean = null;
                    for (int i = 0; i < theLine + 1; i++)
                    {
                        theBrakeToCollect = playerBean.playerData.roundData.lineBrakes[beginIndex + i];
                        playerBean.playerData.roundData.lineBrakes[beginIndex + i] = null;
                        theToCollectBrakeBean = theBrakeToCollect.GetComponent<BrakeControl>().brakeBean;
                        if (i != theLine)//其余放回预备区
                        {
                            if (GameSettingControl.Instance().mode == GameMode.SingleGame)
                            {
                                brakesData.Add(theToCollectBrakeBean);
                            }
                            Destroy(theBrakeToCollect);
                        }
                    }

                    playerBean.playerData.roundData.linesNum[theLine].num = 0;
                    playerBean.playerData.roundData.linesNum[theLine].tiling = -1;
                    // Wall column, the same rule as JudgePlayerPutLine: (color + line) mod 5.
                    int y = theToCollectBrakeBean.tiling + theLine;
                    if (y >= 5)
                    {
                        y -= 5;
                    }
                    int x = theLine;
                    // Stored as [row, column], with the bean's x as the column and y as the row,
                    // the layout the other wall readers expect.
                    playerBean.playerData.collectData.brakeObjects[x, y] = theBrakeToCollect;
                    theToCollectBrakeBean.x = y;
                    theToCollectBrakeBean.y = x;
                    playerBean.playerData.collectData.breakBeans.Add(theToCollectBrakeBean);

                    Transform theLinedBrakeParent = homes[playerBean.seatnum].transform.GetChild(1).GetChild(y + x * 5);
                    theBrakeToCollect.transform.rotation = new Quaternion();
                    theBrakeToCollect.transform.localScale = Vector3.zero;
                    theBrakeToCollect.transform.SetParent(theLinedBrakeParent,false);
                    theBrakeToCollect.transform.localPosition = Vector3.zero;

                    // The score counts the connected run through the new tile, walking up, left,
                    // down and right until an empty cell or the edge. Each axis with a neighbour
                    // gives its run length + 1, and a lone tile scores 1. Example: two tiles to
                    // the left, one to the right and one above give horizontal 3 + 1 = 4 and
                    // vertical 1 + 1 = 2, so 6.
                    int score = 0;
                    bool closed = false;
                    int tempX = y;
                    int tempY = x;
                    List<GameObject> toLights = new List<GameObject>();
                    toLights.Add(theBrakeToCollect);
                    int horizentalNum = 0;
                    int verticalNum = 0;

                    //上
                    while (!closed)
                    {
                        if (tempY != 0)
                        {
                            tempY--;
                            if (playerBean.playerData.collectData.brakeObjects[tempY, tempX] != null)
                            {
                                toLights.Add(playerBean.playerData.collectData.brakeObjects[tempY, tempX]);
                                verticalNum++;
                            }
                            else
                            {
                                closed = true;
                            }
                        }
                        else
                        {
                            closed = true;
                        }
                    }

                    closed = false;
                    tempX = y;
                    tempY = x;

                    //左
                    while (!closed)
                    {
                        if (tempX != 0)
                        {
                            tempX--;
                            if (playerBean.playerData.collectData.brakeObjects[tempY, tempX] != null)
                            {
                                toLights.Add(playerBean.playerData.collectData.brakeObjects[tempY, tempX]);
                                horizentalNum++;
                            }
                            else
                            {
                                closed = true;
                            }
                        }
                        else
                        {
                            closed = true;
                        }
                    }

                    closed = false;
                    tempX = y;
                    tempY = x;

                    //下
                    while (!closed)
                    {
                        if (tempY != 4)
                        {
                            tempY++;
                            if (playerBean.playerData.collectData.brakeObjects[tempY, tempX] != null)
                            {
                                toLights.Add(playerBean.playerData.collectData.brakeObjects[tempY, tempX]);
                                verticalNum++;
                            }
                            else
                            {
                                closed = true;
                            }
                        }
                        else
                        {
                            closed = true;
                        }
                    }

                    closed = false;
                    tempX = y;
                    tempY = x;

                    //右
                    while (!closed)
                    {
                        if (tempX != 4)
                        {
                            tempX++;
                            if (playerBean.playerData.collectData.brakeObjects[tempY, tempX] != null)
                            {
                                toLights.Add(playerBean.playerData.collectData.brakeObjects[tempY, tempX]);
                                horizentalNum++;
                            }
                            else
                            {
                                closed = true;
                            }
                        }
                        else
                        {
                            closed = true;
                        }
                    }

                    if (horizentalNum > 0)
                    {
                        score = score + horizentalNum + 1;
                    }
                    if (verticalNum > 0)
                    {
                        score = score + verticalNum + 1;
                    }
                    if (score == 0)
                    {
                        score = score + 1;
                    }

                    playerBean.playerData.score += score;

                    // After the tile pops in, every counted tile nudges to local x -0.2 and back,
                    // with the score popup in between.
                    DOTween.Sequence().Append(theBrakeToCollect.transform.DOScale(new Vector3(1, 1, 1), animationTIme_showBrake)).AppendInterval(animationTIme_showBrake).onComplete = () =>
                    {
                        Sequence sequence = DOTween.Sequence();
                        foreach (var toLight in toLights)
                        {
                            Vector3 v = toLight.transform.localPosition;
                            v.x = -0.2F;
                            sequence.Join(toLight.transform.DOLocalMove(v, 0.5F));
                        }
                        sequence.AppendCallback(() =>
                        {
                            ShowScoreCount(thePlayer, score);
                        });
                        for (int i = 0; i < toLights.Count; i++)
                        {
                            GameObject light = toLights[i];
                            // The position is read while the sequence is being built, before any
                            // nudge has run, so this tween returns each tile to where it started.
                            Vector3 v = light.transform.localPosition;
                            if (i == 0)
                            {
                                sequence.Append(light.transform.DOLocalMove(v, 0.5F));
                            }
                            else
                            {
                                sequence.Join(light.transform.DOLocalMove(v, 0.5F));
                            }
                        }
                        // Carries on with the next full line below theLine, so lines are scored
                        // top to bottom, each once, before penalties.
                        sequence.onComplete = () =>
                        {
                            for (int i = theLine + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
                            {
                                if ((i + 1) == playerBean.playerData.roundData.linesNum[i].num)
                                {
                                    CountPlayerRoundLineScore(thePlayer, i);
                                    return;
                                }
                            }
                            CountMinusScore(thePlayer, () =>
                            {
                                RefreshPlayerScore(thePlayer).onComplete = () =>
                                {
                                    if (thePlayer == players[players.Count - 1])
                                    {
                                        if (JudgeGameOver())
                                        {
                                            // In the tutorial a full row hands control back to
                                            // ShowNextGuide instead of starting final scoring.
                                            if (GameSettingControl.Instance().mode == GameMode.Guide)
                                            {
                                                ShowNextGuide();
                                                return;
                                            }
                                            ShowToast("游戏结束，开始计算最后得分");
                                            Invoke("StartCountScore", 2F);
                                        }
                                        else
                                        {
                                            if (GameSettingControl.Instance().mode == GameMode.SingleGame)
                                            {
                                                roundNum += 1;
                                                ShowToast("第 " + roundNum + " 轮");
                                                Invoke("StartNewRound", 2F);
                                            }
                                            else
                                            {
                                                InvokeCompleteMessage(2);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CountPlayerRoundScore(players[players.IndexOf(thePlayer) + 1]);
                                    }
                                };
                            });
                        };
                    };
                }
            }
        }

        /// <summary>
        /// Floor penalty: slot i costs 1, 1, 2, 2, 2, 3, 3 for i = 0 to 6. The start flag takes
        /// slot 0 and costs 1, shifting waste tiles to slot 1 onward. Example: the flag plus three
        /// tiles costs 1 + 1 + 2 + 2 = 6; three tiles without the flag cost 1 + 1 + 2 = 4. With no
        /// tiles and no flag it only runs the callback.
        /// </summary>
        private void CountMinusScore(GameObject thePlayer, Action finishCallBack)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            PlayerBean playerBean = thePlayer.GetComponent<PlayerControl>().playerBean;
            if (playerBean.playerData.wasteData.wasteBrakes.Count == 0 && !playerControl.isNextStart)
            {
                if (finishCallBack != null)
                {
                    finishCallBack();
                }
                return;
            }
            int firstIndex = 0;
            int minusScore = 0;
            if (playerControl.isNextStart)
            {
                firstIndex = 1;
                minusScore += 1;
                playerBean.playerData.score -= 1;
            }
            int wasteCount = playerBean.playerData.wasteData.wasteBrakes.Count;
            for (int i = firstIndex; i < wasteCount + firstIndex; i++)
            {
                switch (i)
                {
                    case 0:
                        playerBean.playerData.score -= 1;
                        minusScore += 1;
                        break;
                    case 1:
                        playerBean.playerData.score -= 1;
                        minusScore += 1;
                        break;
                    case 2:
                        playerBean.playerData.score -= 2;
                        minusScore += 2;
                        break;
                    case 3:
                        playerBean.playerData.score -= 2;
                        minusScore += 2;
                        break;
                    case 4:
                        playerBean.playerData.score -= 2;
                        minusScore += 2;
                        break;
                    case 5:
                        playerBean.playerData.score -= 3;
                        minusScore += 3;
                        break;
                    case 6:
                        playerBean.playerData.score -= 3;
                        minusScore += 3;
                        break;
                }
            }

            // After a 0.5 second pause, all floor tiles (and the flag) nudge together, the penalty
            // popup shows, and they move back.
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(0.5F);
            for (int i = 0; i < playerBean.playerData.wasteData.wasteBrakes.Count; i++)
            {
                GameObject wasteTile = playerBean.playerData.wasteData.wasteBrakes[i];
                Vector3 v = wasteTile.transform.localPosition;
                v.x = -0.2F;
                if (i == 0)
                {
                    sequence.Append(wasteTile.transform.DOLocalMove(v, 0.5F));
                }
                else
                {
                    sequence.Join(wasteTile.transform.DOLocalMove(v, 0.5F));
                }
            }
            if (playerControl.isNextStart)
            {
                Vector3 v = nextStartFlag.transform.localPosition;
                v.y += 0.2F;
                if (playerBean.playerData.wasteData.wasteBrakes.Count == 0)
                {
                    sequence.Append(nextStartFlag.transform.DOLocalMove(v, 0.5F));
                }
                else
                {
                    sequence.Join(nextStartFlag.transform.DOLocalMove(v, 0.5F));
                }
            }

            sequence.AppendCallback(() =>
            {
                ShowScoreCount(thePlayer, -minusScore);
            });

            for (int i = 0; i < playerBean.playerData.wasteData.wasteBrakes.Count; i++)
            {
                GameObject wasteTile = playerBean.playerData.wasteData.wasteBrakes[i];
                Vector3 v = wasteTile.transform.localPosition;
                if (i == 0)
                {
                    sequence.Append(wasteTile.transform.DOLocalMove(v, 0.5F));
                }
                else
                {
                    sequence.Join(wasteTile.transform.DOLocalMove(v, 0.5F));
                }
            }
            if (playerControl.isNextStart)
            {
                Vector3 v = nextStartFlag.transform.localPosition;
                sequence.Join(nextStartFlag.transform.DOLocalMove(v, 0.5F));
            }

            sequence.onComplete = () =>
            {
                if (playerControl.isNextStart)
                {
                    playerControl.isNextStart = false;
                    nextStartFlag.SetActive(false);
                }
                // Always removes index 0, since the list shrinks on every pass; i holds the
                // starting count.
                for (int i = playerBean.playerData.wasteData.wasteBrakes.Count, j = 0; j < i; j++)
                {
                    GameObject wasteTile = playerBean.playerData.wasteData.wasteBrakes[0];
                    if (GameSettingControl.Instance().mode == GameMode.SingleGame)
                    {
                        brakesData.Add(wasteTile.GetComponent<BrakeControl>().brakeBean);
                    }
                    playerBean.playerData.wasteData.wasteBrakes.Remove(wasteTile);
                    Destroy(wasteTile);
                }
                // A round's penalties never take the score below 0.
                if (playerBean.playerData.score < 0)
                {
                    playerBean.playerData.score = 0;
                }

                if (finishCallBack != null)
                {
                    finishCallBack();
                }
            };
        }

        /// <summary>
        /// Final bonuses for one seat, chained: every color with all 5 tiles on the wall gives 10,
        /// every full row 2 and every full column 7. The first qualifying item hands over to its
        /// helper, which scans on from the next index and then the later categories, so each bonus
        /// counts once. When none is left, the panel refreshes and the next seat follows, or
        /// ShowGameOver after the last seat.
        /// </summary>
        private void CountGameScore(GameObject thePlayer)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    // Sized by the five pattern lines, a length that also serves as the number of
                    // colors and the wall width.
                    int[] colorsNum = new int[playerBean.playerData.roundData.linesNum.Length];
                    foreach (var brake in playerBean.playerData.collectData.breakBeans)
                    {
                        colorsNum[brake.tiling]++;
                    }
                    for (int i = 0; i < colorsNum.Length; i++)
                    {
                        if (colorsNum[i] == playerBean.playerData.roundData.linesNum.Length)
                        {
                            CountColorScore(thePlayer, i);
                            return;
                        }
                    }
                    for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
                    {
                        bool horizontal = true;
                        for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                        {
                            if (playerBean.playerData.collectData.brakeObjects[i, j] == null)
                            {
                                horizontal = false;
                                break;
                            }
                        }
                        if (horizontal)
                        {
                            CountHorizentalScore(thePlayer, i);
                            return;
                        }
                    }
                    for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
                    {
                        bool vertical = true;
                        for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                        {
                            if (playerBean.playerData.collectData.brakeObjects[j, i] == null)
                            {
                                vertical = false;
                                break;
                            }
                        }
                        if (vertical)
                        {
                            CountColumnScore(thePlayer, i);
                            return;
                        }
                    }
                    //播放闪烁
                    RefreshPlayerScore(thePlayer).onComplete = () =>
                      {
                          if (thePlayer == players[players.Count - 1])
                          {
                              Invoke("ShowGameOver", 1);
                          }
                          else
                          {
                              CountGameScore(players[players.IndexOf(thePlayer) + 1]);
                          }
                      };
                }
            }
        }

        private void CountColorScore(GameObject thePlayer, int theColor)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    playerBean.playerData.score += 10;
                    List<GameObject> theBrakes = new List<GameObject>();
                    foreach (var brake in playerBean.playerData.collectData.breakBeans)
                    {
                        if (brake.tiling == theColor)
                        {
                            // brakeObjects is indexed [row, column], and the bean stores y as the
                            // row and x as the column.
                            theBrakes.Add(playerBean.playerData.collectData.brakeObjects[brake.y, brake.x]);
                        }
                    }

                    Sequence sequence = DOTween.Sequence();
                    foreach (var item in theBrakes)
                    {
                        Vector3 v = item.transform.localPosition;
                        v.x = -0.2F;
                        sequence.Join(item.transform.DOLocalMove(v, 0.5F));
                    }
                    sequence.AppendCallback(() =>
                    {
                        ShowScoreCount(thePlayer, 10);
                    });
                    for (int i = 0; i < theBrakes.Count; i++)
                    {
                        GameObject lightBrake = theBrakes[i];
                        Vector3 v = lightBrake.transform.localPosition;
                        if (i == 0)
                        {
                            sequence.Append(lightBrake.transform.DOLocalMove(v, 0.5F));
                        }
                        else
                        {
                            sequence.Join(lightBrake.transform.DOLocalMove(v, 0.5F));
                        }
                    }

                    sequence.onComplete = () =>
                    {
                        int[] colorsNum = new int[playerBean.playerData.roundData.linesNum.Length];
                        foreach (var collected in playerBean.playerData.collectData.breakBeans)
                        {
                            colorsNum[collected.tiling]++;
                        }
                        // Rescans from theColor + 1 with a fresh count; the wall does not change
                        // during final scoring, so the count matches the first scan.
                        for (int i = theColor + 1; i < colorsNum.Length; i++)
                        {
                            if (colorsNum[i] == playerBean.playerData.roundData.linesNum.Length)
                            {
                                CountColorScore(thePlayer, i);
                                return;
                            }
                        }
                        for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
                        {
                            bool horizontal = true;
                            for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[i, j] == null)
                                {
                                    horizontal = false;
                                    break;
                                }
                            }
                            if (horizontal)
                            {
                                CountHorizentalScore(thePlayer, i);
                                return;
                            }
                        }
                        for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
                        {
                            bool vertical = true;
                            for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[j, i] == null)
                                {
                                    vertical = false;
                                    break;
                                }
                            }
                            if (vertical)
                            {
                                CountColumnScore(thePlayer, i);
                                return;
                            }
                        }
                        RefreshPlayerScore(thePlayer).onComplete = () =>
                        {
                            if (thePlayer == players[players.Count - 1])
                            {
                                Invoke("ShowGameOver", 1);
                            }
                            else
                            {
                                CountGameScore(players[players.IndexOf(thePlayer) + 1]);
                            }
                        };
                    };
                }
            }
        }

        private void CountHorizentalScore(GameObject thePlayer, int theLine)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    playerBean.playerData.score += 2;
                    List<GameObject> theBrakes = new List<GameObject>();
                    for (int i = 0; i < 5; i++)
                    {
                        theBrakes.Add(playerBean.playerData.collectData.brakeObjects[theLine, i]);
                    }
                    Sequence sequence = DOTween.Sequence();
                    foreach (var item in theBrakes)
                    {
                        Vector3 v = item.transform.localPosition;
                        v.x = -0.2F;
                        sequence.Join(item.transform.DOLocalMove(v, 0.5F));
                    }
                    sequence.AppendCallback(() =>
                    {
                        ShowScoreCount(thePlayer, 2);
                    });
                    for (int i = 0; i < theBrakes.Count; i++)
                    {
                        GameObject lightBrake = theBrakes[i];
                        Vector3 v = lightBrake.transform.localPosition;
                        if (i == 0)
                        {
                            sequence.Append(lightBrake.transform.DOLocalMove(v, 0.5F));
                        }
                        else
                        {
                            sequence.Join(lightBrake.transform.DOLocalMove(v, 0.5F));
                        }
                    }

                    sequence.onComplete = () =>
                    {
                        // Later rows are checked first, then every column from 0, since no column
                        // bonus has been counted yet in this chain.
                        for (int i = theLine + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
                        {
                            bool horizontal = true;
                            for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[i, j] == null)
                                {
                                    horizontal = false;
                                    break;
                                }
                            }
                            if (horizontal)
                            {
                                CountHorizentalScore(thePlayer, i);
                                return;
                            }
                        }
                        for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
                        {
                            bool vertical = true;
                            for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[j, i] == null)
                                {
                                    vertical = false;
                                    break;
                                }
                            }
                            if (vertical)
                            {
                                CountColumnScore(thePlayer, i);
                                return;
                            }
                        }
                        RefreshPlayerScore(thePlayer).onComplete = () =>
                        {
                            if (thePlayer == players[players.Count - 1])
                            {
                                Invoke("ShowGameOver", 1);
                            }
                            else
                            {
                                CountGameScore(players[players.IndexOf(thePlayer) + 1]);
                            }
                        };
                    };
                }
            }
        }

        private void CountColumnScore(GameObject thePlayer, int theColumn)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    playerBean.playerData.score += 7;
                    List<GameObject> theBrakes = new List<GameObject>();
                    for (int i = 0; i < 5; i++)
                    {
                        theBrakes.Add(playerBean.playerData.collectData.brakeObjects[i, theColumn]);
                    }
                    Sequence sequence = DOTween.Sequence();
                    foreach (var item in theBrakes)
                    {
                        Vector3 v = item.transform.localPosition;
                        v.x = -0.2F;
                        sequence.Join(item.transform.DOLocalMove(v, 0.5F));
                    }
                    sequence.AppendCallback(() =>
                    {
                        ShowScoreCount(thePlayer, 7);
                    });
                    for (int i = 0; i < theBrakes.Count; i++)
                    {
                        GameObject lightBrake = theBrakes[i];
                        Vector3 v = lightBrake.transform.localPosition;
                        if (i == 0)
                        {
                            sequence.Append(lightBrake.transform.DOLocalMove(v, 0.5F));
                        }
                        else
                        {
                            sequence.Join(lightBrake.transform.DOLocalMove(v, 0.5F));
                        }
                    }

                    sequence.onComplete = () =>
                    {
                        // Columns come last in the chain, so only the columns after theColumn are
                        // left to check.
                        for (int i = theColumn + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
                        {
                            bool vertical = true;
                            for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[j, i] == null)
                                {
                                    vertical = false;
                                    break;
                                }
                            }
                            if (vertical)
                            {
                                CountColumnScore(thePlayer, i);
                                return;
                            }
                        }
                        RefreshPlayerScore(thePlayer).onComplete = () =>
                        {
                            if (thePlayer == players[players.Count - 1])
                            {
                                Invoke("ShowGameOver", 1);
                            }
                            else
                            {
                                CountGameScore(players[players.IndexOf(thePlayer) + 1]);
                            }
                        };
                    };
                }
            }
        }

        /// <summary>
        /// Returns a sequence that waits 1 second, enlarges and reddens the seat's score panel,
        /// shows the summed addScore popup and resets it, redraws the red digits, and shrinks back.
        /// Callers attach onComplete to continue their chain, so the returned sequence must not be
        /// given another onComplete here.
        /// </summary>
        private Sequence RefreshPlayerScore(GameObject thePlayer)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            PlayerBean playerBean = playerControl.playerBean;
            InfoControl infoControl = homeInfos[playerBean.seatnum].GetComponent<InfoControl>();

            return DOTween.Sequence().AppendInterval(1F).Append(infoControl.transform.GetChild(2).DOScale(1.5F, 0.5F)).Join(infoControl.transform.GetChild(0).GetComponent<Image>().DOColor(Color.red, 0.5f)).AppendCallback(() =>
            {
                int score = playerControl.addScore;
                audioPlayer.playSound(audioPlayer.sounds[6]);

                GameObject scoreObject = Instantiate(Prefab_Score);
                scoreObject.transform.SetParent(layer_activeShow,false);
                Vector2 pos = infoControl.transform.position;
                pos.y += 30F;
                pos.x += 80F;
                scoreObject.transform.position = pos;
                scoreObject.GetComponent<Text>().text = (score >= 0 ? "+" : "") + score;
                playerControl.addScore = 0;
                Vector2 theTarget = pos;
                theTarget.y += 20F;
                DOTween.Sequence().Append(scoreObject.transform.DOScale(1, 1)).Join(scoreObject.transform.DOMove(theTarget, 1)).Join(scoreObject.GetComponent<Text>().DOFade(0.7F, 1)).onComplete = () =>
                {
                    Destroy(scoreObject);
                };

                // Same digit split as SynOnlinePlayer: 105 shows 1, 0 and 5.
                if (playerBean.playerData.score > 99)
                {
                    infoControl.score2.gameObject.SetActive(true);
                    infoControl.score3.gameObject.SetActive(true);
                    int digit1 = playerBean.playerData.score / 100;
                    int digit2 = playerBean.playerData.score % 100 / 10;
                    int digit3 = playerBean.playerData.score % 100 % 10;
                    infoControl.score1.GetComponent<Image>().sprite = redNums[digit1];
                    infoControl.score2.GetComponent<Image>().sprite = redNums[digit2];
                    infoControl.score3.GetComponent<Image>().sprite = redNums[digit3];
                }
                else if (playerBean.playerData.score > 9)
                {
                    infoControl.score2.gameObject.SetActive(true);
                    infoControl.score3.gameObject.SetActive(false);
                    int digit1 = playerBean.playerData.score / 10;
                    int digit2 = playerBean.playerData.score % 10;
                    infoControl.score1.GetComponent<Image>().sprite = redNums[digit1];
                    infoControl.score2.GetComponent<Image>().sprite = redNums[digit2];
                }
                else
                {
                    infoControl.score2.gameObject.SetActive(false);
                    infoControl.score3.gameObject.SetActive(false);
                    infoControl.score1.GetComponent<Image>().sprite = redNums[playerBean.playerData.score];
                }
            }).Append(infoControl.transform.GetChild(2).DOScale(1F, 0.5F)).Join(infoControl.transform.GetChild(0).GetComponent<Image>().DOColor(Color.white, 0.5f));
        }

        /// <summary>
        /// Voice callback: child 0/1 of each name label shows whether that member is speaking.
        /// </summary>
        void RefreshSpeakerStatus()
        {
            if (players == null)
            {
                return;
            }
            List<RoomMemberData> members = NetManager.Instance().userData.roomMemberDataList;
            foreach (var player in players)
            {
                foreach (var member in members)
                {
                    PlayerControl playerControl = player.GetComponent<PlayerControl>();
                    if (member.userid == playerControl.playerBean.userid)
                    {
                        playerControl.nickName.transform.GetChild(0).GetChild(1).gameObject.SetActive(member.speakStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Only a seated online user can toggle the mic; the icon follows the state SwitchMic
        /// returns.
        /// </summary>
        public void Btn_begSpeak_click()
        {
            if (GameSettingControl.Instance().mode != GameMode.Online)
            {
                return;
            }
            if (me == null)
            {
                ShowToast("你在旁观，不能发言");
                return;
            }
            if (GVoiceController.Instance().SwitchMic())
            {
                btn_speak.GetComponent<Image>().sprite = sprite_micOn;
            }
            else
            {
                btn_speak.GetComponent<Image>().sprite = sprite_micOff;
            }
        }

        /// <summary>
        /// The icon follows the speaker state that SwitchSpeaker returns.
        /// </summary>
        public void Btn_Listen_Click()
        {
            if (GVoiceController.Instance().SwitchSpeaker())
            {
                btn_listen.GetComponent<Image>().sprite = sprite_voiceOn;
            }
            else
            {
                btn_listen.GetComponent<Image>().sprite = sprite_voiceOff;
            }
        }

        /// <summary>
        /// Opens the gift dialog for the clicked seat, online only.
        /// </summary>
        void ClickPlayer(PlayerControl playerScript)
        {
            if (GameSettingControl.Instance().mode != GameMode.Online)
            {
                return;
            }
            CommonFunc.ShowGiftDlg("Root/UILayer/Canvas", playerScript.playerBean.userid);
        }

        /// <summary>
        /// Screen position of the figure with that user id; Vector3.zero doubles as the not-found
        /// result that both gift methods test for.
        /// </summary>
        private Vector3 GetAimPisitionFromUserId(int userId)
        {
            if (players != null)
            {
                foreach (var playerGameObject in players)
                {
                    PlayerControl playerScript = playerGameObject.GetComponent<PlayerControl>();
                    if (playerScript.playerBean.userid == userId)
                    {
                        return MainCamera.WorldToScreenPoint(playerGameObject.transform.position);
                    }
                }
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Plays the send animation from the gift dialog toward the target seat, if the dialog is
        /// open and the target is seated.
        /// </summary>
        public void PlaySendGift(ReceiveGiftData receiveGiftData)
        {
            GameObject giftDlg = GameObject.Find("Root/UILayer/Canvas/ImageGift");
            if (giftDlg != null)
            {
                GiftDlg dlgScript = giftDlg.GetComponent<GiftDlg>();
                Vector3 aimViewPos = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
                if (aimViewPos != Vector3.zero)
                {
                    dlgScript.StartCatanSendGiftAnim(aimViewPos, receiveGiftData.giftid);
                }
            }
        }

        /// <summary>
        /// If the sender has no seat (for example a spectator), the animation starts from
        /// watchPosition instead.
        /// </summary>
        public void PlayBricksGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Vector3 srcViewPos = GetAimPisitionFromUserId(receiveGiftData.userid);
            Vector3 aimViewPos = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
            if (srcViewPos != Vector3.zero && aimViewPos != Vector3.zero)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(srcViewPos, aimViewPos, receiveGiftData.giftid);
            }
            if (srcViewPos == Vector3.zero && aimViewPos != Vector3.zero)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(watchPosition.transform.position, aimViewPos, receiveGiftData.giftid);
            }
        }

        /// <summary>
        /// Opens the chat dialog under the scene's chat parent.
        /// </summary>
        public void OnClick_Chat()
        {
            CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
        }
    }
}
