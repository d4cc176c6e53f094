/*
 * Runs the table scene of a card game in which players hold coloured chips, shown cards and
 * nobles, as a Unity component derived from AlvaraGameControl. Start decides which buttons are
 * visible for the current GameRuleSetting mode and then calls DelayStart, which builds the board
 * and seats players. Players come from the room member list in online and history modes, or from a
 * stored JSON snapshot for the guide, which is loaded after a short Invoke delay. Update counts
 * down the current turn and drops the local player out of PlayerTurn when time runs out. The guide
 * is a page and step state machine over the children of GuideView, advanced by Btn_click_guide.
 * ReceiveMessage filters incoming network text before passing it to the message holder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.Networking;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        const float AnimationTime_Init = 0.03f;//初始化动画时，卡牌飞出的延迟时间间隔。
        /// <summary>
        /// Used as the Invoke delay before the guide scene is prepared, so the guide starts 0.2
        /// seconds after DelayStart.
        /// </summary>
        const float AnimationTime = 0.2f;
        const float AnimationTime_openChooseBox = 0.1f;
        public GameObject btn_surrender;
        public GameObject btn_exit;
        public GameObject btn_skipGuid;
        public GameObject btn_speak;
        public GameObject btn_listen;
        [SerializeField]
        GameObject btn_Chat;
        public AlvaraAudioPlayer audioPlayer;

        public GameObject cardGroup;

        public GameObject showCardsLayer;
        public GameObject stonesLayer;
        public GameObject playersLayer;

        public GameObject btn_submit;

        public GameObject stoneBox_white;
        public GameObject stoneBox_blue;
        public GameObject stoneBox_green;
        public GameObject stoneBox_red;
        public GameObject stoneBox_brown;
        public GameObject stoneBox_gold;

        public GameObject view_gameOver;
        public GameObject label_stonesNum;

        public GameObject view_chooseNoble;

        public GameObject view_SureExit;
        public GameObject view_SureSurrender;
        public GameObject btn_again;
        public GameObject btn_shareRecord;

        public GameObject view_sendGift;

        public GameObject watchPosition;

        public GameObject gameObject_whiteNum;
        public GameObject gameObject_blueNum;
        public GameObject gameObject_greenNum;
        public GameObject gameObject_redNum;
        public GameObject gameObject_brownNum;
        public GameObject gameObject_goldNum;

        public GameObject btn_zlbh;
        public GameObject btn_zsjl;

        public GameObject Prefab_card;
        public GameObject Prefab_cards;
        public GameObject Prefab_stone;
        public GameObject Prefab_noble;

        public Sprite sprite_micOn;
        public Sprite sprite_micOff;
        public Sprite sprite_voiceOn;
        public Sprite sprite_voiceOff;

        public Sprite bg_blue1;
        public Sprite bg_blue2;
        public Sprite bg_blue3;
        public Sprite bg_blueCardNum;
        public Sprite bg_blueStoneNum;
        public Sprite bg_brown1;
        public Sprite bg_brown2;
        public Sprite bg_brown3;
        public Sprite bg_brownCardNum;
        public Sprite bg_brownStoneNum;
        public Sprite bg_cards1;
        public Sprite bg_cards2;
        public Sprite bg_cards3;
        public Sprite bg_enableCard;
        public Sprite bg_enableCard2;
        public Sprite bg_green1;
        public Sprite bg_green2;
        public Sprite bg_green3;
        public Sprite bg_greenCardNum;
        public Sprite bg_greenStoneNum;
        public Sprite bg_noble1;
        public Sprite bg_noble2;
        public Sprite bg_noble3;
        public Sprite bg_noble4;
        public Sprite bg_noble5;
        public Sprite bg_noble6;
        public Sprite bg_noble7;
        public Sprite bg_noble8;
        public Sprite bg_noble9;
        public Sprite bg_noble10;
        public Sprite bg_red1;
        public Sprite bg_red2;
        public Sprite bg_red3;
        public Sprite bg_redCardNum;
        public Sprite bg_redStoneNum;
        public Sprite bg_white1;
        public Sprite bg_white2;
        public Sprite bg_white3;
        public Sprite bg_whiteCardNum;
        public Sprite bg_whiteStoneNum;
        public Sprite bg_yellowStoneNum;//金色边框

        public Sprite blueStone;
        public Sprite brownStone;
        public Sprite cards1;
        public Sprite cards2;
        public Sprite cards3;
        public Sprite greenStone;
        public Sprite icon_card1;
        public Sprite icon_card2;
        public Sprite icon_card3;
        public Sprite num1_stone;
        public Sprite num2_stone;
        public Sprite num3_stone;
        public Sprite num4_stone;
        public Sprite num5_stone;
        public Sprite num6_stone;
        public Sprite num7_stone;
        public Sprite ownSeat1;
        public Sprite ownSeat2;
        public Sprite ownSeat3;
        public Sprite ownSeat4;
        public Sprite redStone;
        public Sprite robort;
        public Sprite seat1;
        public Sprite seat2;
        public Sprite seat3;
        public Sprite seat4;
        public Sprite whiteStone;
        public Sprite yellowStone;

        public Sprite bg_anyCardNum;
        public Sprite bg_anyColor1;
        public Sprite bg_anyColor2;
        public Sprite bg_blueEast2;
        public Sprite bg_brownEast2;
        public Sprite bg_goldCard;
        public Sprite bg_greenEast2;
        public Sprite bg_playerSkill1;
        public Sprite bg_playerSkill2;
        public Sprite bg_playerSkill3;
        public Sprite bg_playerSkill4;
        public Sprite bg_playerSkill5;
        public Sprite bg_redEast2;
        public Sprite bg_skill1;
        public Sprite bg_skill2;
        public Sprite bg_skill3;
        public Sprite bg_skill4;
        public Sprite bg_skill5;
        public Sprite bg_whiteEast2;
        public Sprite eastCards1;
        public Sprite eastCards2;
        public Sprite eastCards3;
        public Sprite fort_blue;
        public Sprite fort_green;
        public Sprite fort_red;
        public Sprite fort_yellow;


        public GameObject Prefab_city;
        public GameObject Prefab_skillcard;

        /// <summary>
        /// Level three, two and one card data for the board. In the guide they are filled from the
        /// snapshot's cardList before initStoneCards runs.
        /// </summary>
        private List<CardBean> cardBeans3;
        private List<CardBean> cardBeans2;
        private List<CardBean> cardBeans1;
        private StonesBean stoneBeans;
        private List<NobleCardBean> nobleBeans;
        /// <summary>
        /// Cleared in PrepareGuideScence before the board init calls, so a rebuilt guide scene is
        /// treated as not yet animated.
        /// </summary>
        private bool animated = false;
        private List<CityCardBean> cityBeans;
        private List<SkillCardBean> skillBeans;

        private GameState state;
        /// <summary>
        /// Player seat objects indexed by seat number. PrepareGuideScence reads
        /// players[item.seatnum], so every seat number in a snapshot must be inside this array.
        /// Update also treats a null array as no game and stops the countdown.
        /// </summary>
        private GameObject[] players;
        /// <summary>
        /// Stays null when no room member was seated as the local player. DelayStart uses that to
        /// show the exit button and hide the surrender button.
        /// </summary>
        private GameObject me;

        private List<GameObject> level3Cards;
        private List<GameObject> level2Cards;
        private List<GameObject> level1Cards;
        private List<GameObject> whiteStones;
        private List<GameObject> blueStones;
        private List<GameObject> greenStones;
        private List<GameObject> redStones;
        private List<GameObject> brownStones;
        private List<GameObject> goldStones;

        int meSeat;
        private GameObject[] showCards;
        private GameObject[] showNobles;
        private GameObject[] showCitys;
        private GameObject[] showSkills;
        private List<GameObject> nobles_choose;
        private List<GameObject> citys_choose;

        private long timeStamp;
        private bool forbidClick = false;
        bool oneReach = false;
        int stepCount = 0;

        DateTime dateStart;

        private int index_turn;
        /// <summary>
        /// Seconds left in the current turn. Update counts it down only while it is positive and
        /// img_turn exists.
        /// </summary>
        private float timeNow;
        /// <summary>
        /// Full length of the turn. Update divides timeNow by it to get the fill fraction of
        /// img_turn.
        /// </summary>
        private float timeAll;
        public GameObject GuideView;
        public GameObject GuideView_downArrow;
        /// <summary>
        /// Index of the active child page under GuideView. It is 0 by default, so DelayStartGuide
        /// opens the first page without setting it.
        /// </summary>
        private int guidePageIndex;
        /// <summary>
        /// Step within the current guide page. StartNextGuidePage resets it to 0, and
        /// StartNextGuideStep increments it before choosing what to show.
        /// </summary>
        private int guidePageStep;
        /// <summary>
        /// Turn timer image whose fillAmount shows the share of time left. While it is null the
        /// countdown in Update does not advance.
        /// </summary>
        private Image img_turn;
        private int addStanding;
        public GameObject view_chooseFortress;
        private bool isMove;
        private bool isAwardRound;
        private int rejectStoneIndex;
        public GameObject BackArrowLayer;
        public GameObject Panel_checkSkillCardIntro;
        public GameObject cardGroup_east;
        private List<CardBean> cardBeans3_east;
        private List<CardBean> cardBeans2_east;
        private List<CardBean> cardBeans1_east;
        private List<GameObject> level3Cards_east;
        private List<GameObject> level2Cards_east;
        private List<GameObject> level1Cards_east;
        private bool needShowEastCard;
        public GameObject view_choosePasteCard;
        public GameObject stoneBox_whiteEast;
        public GameObject stoneBox_blueEast;
        public GameObject stoneBox_greenEast;
        public GameObject stoneBox_redEast;
        public GameObject stoneBox_brownEast;
        public GameObject stoneBox_goldEast;
        public GameObject EastBackArrowLayer;
        private bool isOrderNoble;
        private bool isFreePickCard;
        public GameObject view_checkOrderNoble;

        /// <summary>
        /// Per-frame turn countdown. It does nothing while timeNow is 0 or less, so setting timeNow
        /// to 0 stops it.
        /// </summary>
        void Update()
        {
            if (timeNow > 0)
            {
                // Without seated players there is no turn to time, so the timer is cleared instead
                // of counting.
                if (players == null)
                {
                    timeNow = 0;
                    return;
                }

                if (img_turn != null)
                {
                    // Fires once, on the frame that crosses five seconds. For example, with
                    // timeNow 5.01 and deltaTime 0.02, 5.01 is above 5 and 4.99 is not, so the
                    // toast and sound play once and later frames fail the first test.
                    if (timeNow > 5 && timeNow - Time.deltaTime <= 5)
                    {
                        ShowToast("只剩5秒执行时间了!");
                        audioPlayer.playSound(audioPlayer.sounds[2]);
                    }
                    timeNow = timeNow - Time.deltaTime;

                    // At zero the timer is clamped. Only a local PlayerTurn is ended, by moving to
                    // Wait and cancelling any open choice. Other states just let the timer stop.
                    if (timeNow <= 0)
                    {
                        timeNow = 0;
                        if (state == GameState.PlayerTurn)
                        {
                            state = GameState.Wait;
                            CancelChoose();
                        }
                    }


                    // Runs after the clamp, so at time-out the image ends exactly empty (0 /
                    // timeAll).
                    img_turn.fillAmount = timeNow / timeAll;
                }
            }
        }
        /// <summary>
        /// Stores the mode, sets button visibility and microphone and speaker icons for that mode,
        /// then runs DelayStart in the same frame.
        /// </summary>
        void Start()
        {
            // Registers RefreshSpeakerStatus as the voice controller's speaker callback before any
            // mode-specific setup.
            GVoiceController.Instance().InitCallback(new GVoiceController.RefreshSpeakerCallback(RefreshSpeakerStatus));
            mode = GameRuleSetting.instance().mode;
            if (GameRuleSetting.instance().mode == GameMode.Single)
            {
                btn_exit.SetActive(true);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                // Online mode mirrors the current microphone and speaker states onto the two
                // toggle buttons' sprites.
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
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                btn_exit.SetActive(false);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
                btn_Chat.SetActive(false);
            }
            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                btn_skipGuid.SetActive(true);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
                btn_Chat.SetActive(false);
                cardGroup.SetActive(true);
                cardGroup_east.SetActive(false);
            }
            DelayStart();
        }
        /// <summary>
        /// Fits the transform for special phones and calls initGame before any players are seated,
        /// so seating always targets an initialised board.
        /// </summary>
        void DelayStart()
        {
            FitSpecialPhonesOfTransform(transform);
            initGame();
            if (GameRuleSetting.instance().mode == GameMode.Single)
            {
                StartSingleGame();
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                // Each room member is turned into a PlayerBean and applied through
                // RefreshplayerState. Its online flag is the inverse of offLine.
                foreach (RoomMemberData item in NetManager.Instance().userData.roomMemberDataList)
                {
                    PlayerBean synBean = new PlayerBean() { userid = item.userid, nickname = item.nickName, iconurl = item.iconUrl, seatnum = item.seatNum, isonline = !item.offLine, isready = item.readyStatus };
                    RefreshplayerState(synBean);
                }
                // The exit button is shown only when no seat became the local player. Surrender
                // needs a seated local player in a room with maxnum 2.
                btn_exit.SetActive(GameRuleSetting.instance().mode == GameMode.Online && me == null);
                btn_surrender.SetActive(GameRuleSetting.instance().mode == GameMode.Online && GameRuleSetting.instance().room.maxnum == 2 && me != null);
                // With no local seat, the microphone icon is forced to off whatever Start set.
                if (me == null)
                {
                    btn_speak.GetComponent<Image>().sprite = sprite_micOff;
                }
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                foreach (RoomMemberData item in NetManager.Instance().userData.roomMemberDataList)
                {
                    PlayerBean synBean = new PlayerBean() { userid = item.userid, nickname = item.nickName, iconurl = item.iconUrl, seatnum = item.seatNum, isonline = !item.offLine, isready = item.readyStatus };
                    RefreshplayerState(synBean);
                }
            }
            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                // The guide scene is built after the AnimationTime delay rather than immediately.
                Invoke("DelayStartGuide", AnimationTime);
            }
        }
        /// <summary>
        /// Returns the fixed value 2 for the base class's history duration.
        /// </summary>
        public override float GetHistoryDuration()
        {
            return 2;
        }
        /// <summary>
        /// Builds the first guide snapshot, shows the guide overlay with its current page, and
        /// hides the speak and chat buttons. State is set to PlayerTurn so the scripted board
        /// accepts the player's actions.
        /// </summary>
        void DelayStartGuide()
        {
            PrepareGuideScence(0);
            btn_speak.SetActive(false);
            GuideView.SetActive(true);

            btn_Chat.SetActive(false);
            //第一页引导
            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(true);
            state = GameState.PlayerTurn;
        }

        /// <summary>
        /// Rebuilds the board from guide snapshot number guidePage in DataResources.guideStrings.
        /// It resets the game, seats the local user at seat 0 and a robot at seat 1, then applies
        /// the snapshot's players, cards, chips, nobles and shown cards.
        /// </summary>
        private void PrepareGuideScence(int guidePage)
        {
            ResetGame();
            PlayerBean synBean_0 = new PlayerBean() { userid = NetManager.Instance().userData.userid, nickname = NetManager.Instance().userData.nickname, isonline = true, isready = true, iconurl = NetManager.Instance().userData.iconurl, seatnum = 0 };
            RefreshplayerState(synBean_0);
            // The robot uses userid 10001 with an empty icon URL. The snapshot's player entries
            // are matched to seats by seatnum, not by this id.
            PlayerBean synBean2_0 = new PlayerBean() { userid = 10001, nickname = "机器人1号", isonline = true, isready = true, iconurl = "", seatnum = 1 };
            RefreshplayerState(synBean2_0);


            // The snapshot is parsed with LitJson into the same SynData shape used for
            // synchronisation. firstseat is taken from it before players are applied.
            SynData data = JsonMapper.ToObject<SynData>(DataResources.instance().guideStrings[guidePage]);
            firstSeat = data.firstseat;
            foreach (PlayerData item in data.players)
            {
                GameObject temp = players[item.seatnum];
                // Only the player whose userid equals data.player.userid gets the turn highlight.
                // Every player is then synced.
                if (item.userid == data.player.userid)
                {
                    HighlightTurePlayer(temp);
                }
                SynPlayerData(temp, item);
            }

            cardBeans3 = data.game.cardList.levelThree;
            cardBeans2 = data.game.cardList.levelTwo;
            cardBeans1 = data.game.cardList.levelOne;
            // Builds the chip pool from the snapshot's six chip counts for the stone
            // initialisation below.
            stoneBeans = new StonesBean() { white = data.game.chips.white, blue = data.game.chips.blue, green = data.game.chips.green, red = data.game.chips.red, brown = data.game.chips.brown, gold = data.game.chips.gold };
            nobleBeans = data.game.nobleList;
            animated = false;
            initStoneCards();
            initStones();
            initShowNobles();
            // Shown cards are synced after the card lists, stones and nobles are initialised, so
            // the front cards land on a ready board.
            SynShowCards(data.game.frontCard);
            // Refreshes the six chip count labels with the arguments 15 through 20, then refreshes
            // the local player's own counts with false.
            showStonesNum(15);
            showStonesNum(16);
            showStonesNum(17);
            showStonesNum(18);
            showStonesNum(19);
            showStonesNum(20);
            ShowSelfStonesNum(false);
        }

        /// <summary>
        /// Button handler for the guide overlay. Each press advances exactly one guide step.
        /// </summary>
        public void Btn_click_guide()
        {
            StartNextGuideStep();
        }
        /// <summary>
        /// Hides the current page, moves to the next one with step 0, and shows it. On entering
        /// page index 3 the board is rebuilt from snapshot 1, so the last page plays on a different
        /// position.
        /// </summary>
        void StartNextGuidePage()
        {
            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(false);
            guidePageIndex++;
            guidePageStep = 0;
            if (guidePageIndex == 3)
            {
                PrepareGuideScence(1);
            }
            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(true);
            state = GameState.PlayerTurn;

            HandleCardHighlight(true);
        }
        /// <summary>
        /// Highlights cards, increments guidePageStep and then selects on page and step. Case 0 is
        /// not reached from here because the step is at least 1 when tested. Pages 1 and 2 swap
        /// child panels and the down arrow on steps 1 to 4 and move to the next page on step 5. On
        /// page 0 any press moves to page 1.
        /// </summary>
        void StartNextGuideStep()
        {
            HandleCardHighlight(true);
            guidePageStep++;
            Transform tf = GuideView.transform.GetChild(guidePageIndex);
            switch (guidePageIndex)
            {
                case 0:
                    StartNextGuidePage();
                    break;
                case 1:
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            tf.GetChild(1).gameObject.SetActive(false);
                            tf.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 2:
                            tf.GetChild(2).gameObject.SetActive(false);
                            tf.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 3:
                            tf.GetChild(0).gameObject.SetActive(false);
                            tf.GetChild(3).gameObject.SetActive(false);
                            tf.GetChild(4).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 4:
                            tf.GetChild(4).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            tf.GetChild(5).gameObject.SetActive(true);
                            break;
                        case 5:
                            StartNextGuidePage();
                            break;
                    }
                    break;
                case 2:
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            tf.GetChild(0).gameObject.SetActive(false);
                            tf.GetChild(1).gameObject.SetActive(true);
                            tf.GetChild(5).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 2:
                            tf.GetChild(5).gameObject.SetActive(false);
                            tf.GetChild(1).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            tf.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 3:
                            tf.GetChild(2).gameObject.SetActive(false);
                            tf.GetChild(3).gameObject.SetActive(true);
                            tf.GetChild(5).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 4:
                            tf.GetChild(3).gameObject.SetActive(false);
                            tf.GetChild(5).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            tf.GetChild(4).gameObject.SetActive(true);
                            break;
                        case 5:
                            StartNextGuidePage();
                            break;
                    }
                    break;
                // On the last page, step 5 hides the whole overlay. Later presses match no case
                // and change nothing.
                case 3:
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            tf.GetChild(0).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 2:
                            GuideView_downArrow.SetActive(false);
                            tf.GetChild(1).gameObject.SetActive(true);
                            break;
                        case 3:
                            tf.GetChild(1).gameObject.SetActive(false);
                            tf.GetChild(2).gameObject.SetActive(true);
                            tf.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 4:
                            tf.GetChild(3).gameObject.SetActive(false);
                            tf.GetChild(2).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 5:
                            GuideView.SetActive(false);
                            break;
                    }
                    break;
            }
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
        /// Closes the confirm dialog and sends a room message whose code is the surrender message
        /// type as an int. The body is the local userid converted to a string.
        /// </summary>
        public void Btn_SureSurrender_Click()
        {
            view_SureSurrender.SetActive(false);
            Dictionary<string, object> oMap = new Dictionary<string, object>();
            oMap.Add("code", ((int)ReceiveMessageType.MessageType_SURRENDERGAME));
            oMap.Add("body", NetManager.Instance().userData.userid + "");
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(oMap));
        }
        /// <summary>
        /// Re-applies every room member to the seats, like DelayStart, and also copies the VIP flag
        /// into each PlayerBean.
        /// </summary>
        public void RefreshOnlineGamePlayers()
        {
            foreach (RoomMemberData item in NetManager.Instance().userData.roomMemberDataList)
            {
                PlayerBean synBean = new PlayerBean() { userid = item.userid, nickname = item.nickName, iconurl = item.iconUrl, seatnum = item.seatNum, isonline = !item.offLine, isready = item.readyStatus, isvip = item.isvip };
                RefreshplayerState(synBean);
            }
        }
        /// <summary>
        /// Entry point for raw network text. It drops anything that is not brace-delimited, fails
        /// to parse, or is not marked as coming from the server, then hands the original string to
        /// HoldAMessage.
        /// </summary>
        public void ReceiveMessage(string message)
        {
            // A cheap shape check that skips JSON parsing for non-object text. For example, a
            // plain ping string is ignored here.
            if (!message.StartsWith("{") || !message.EndsWith("}"))
            {
                return;
            }
            ReceiveMessageBean data = JsonUtility.FromJson<ReceiveMessageBean>(message);
            if (data == null)
            {
                return;
            }
            if (!(data.fromserver))
            {
                return;
            }
            // For data sync messages the body is parsed a second time with LitJson only to read
            // its userid. A sync meant for another user is dropped entirely. A matching one calls
            // ResetMessagesHolder before it is held, so it is stored after the reset.
            if (data.code == ReceiveMessageType.MessageType_DATASYN)
            {
                if (JsonMapper.ToObject<SynData>(data.body).userid != NetManager.Instance().userData.userid)
                {
                    return;
                }
                ResetMessagesHolder();
            }
            HoldAMessage(message);
        }
    }
}
