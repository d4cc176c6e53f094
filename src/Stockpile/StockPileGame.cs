/*
 * Runs the client side of a multi-seat card game about company values, stock cards and bidding.
 * ActAMessage parses each incoming JSON message, picks a branch by its code and updates round
 * state, hints, turn highlights and sounds. Each branch except game over ends by calling
 * InvokeCompleteMessage, and replay mode also schedules the next recorded message. The two
 * coroutines animate a number text from minCompany toward maxCompany, reading the shared fields
 * maxCompany, minCompany and changeCompanyText, so callers must set all three before starting
 * either one. The seat setup methods reorder playerControls and then renumber every control by its
 * list index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using DG.Tweening;
using System.Collections;

namespace Stockpile
{
    public partial class StockpileGame : AlvaraBaseGameControl
    {
        #region 音效--------------------------------------------
        /// <summary>
        /// Clips played through audioPlayer at game events. ChangeTextValue plays Sound_stockpileUp
        /// or Sound_stockpileDown, and ChangePlayerScore plays Sound_coinAdd or Sound_coinCost.
        /// </summary>
        public AudioClip Sound_biddingBtnClick;
        public AudioClip Sound_biddingDeal;
        public AudioClip Sound_CardBack;
        public AudioClip Sound_CardDelete;
        public AudioClip Sound_coinAdd;
        public AudioClip Sound_coinCost;
        public AudioClip Sound_Count;
        public AudioClip Sound_finishBtnClick;
        public AudioClip Sound_playCard1;
        public AudioClip Sound_playCard2;
        public AudioClip Sound_sendCard;
        public AudioClip Sound_stockpileUp;
        public AudioClip Sound_stockpileDown;
        public AudioClip Sound_showInformationCards;
        public AudioClip Sound_otherBid;
        public AudioClip Sound_cardUnfold;
        public AudioClip Sound_otherMoveCardBidding;
        #endregion

        #region---------预制体--------------
        public GameObject prefab_card;
        public GameObject prefab_money;
        #endregion

        #region ---------图片资源--------------
        /// <summary>
        /// Indexed by list position when seats are renumbered, so it needs at least as many entries
        /// as playerControls.
        /// </summary>
        public List<Sprite> playerSeatSprites;//玩家座位号
        public List<Sprite> companyCardsSprites;//公司 
        public List<Sprite> forecastCardsSprite;//预测
        public List<Sprite> actionCardsUpOrDown;//行动上升和下降
        public List<Sprite> actionCardsPay;//行动付款
        public List<Sprite> stockpileCardsSprite;//股票
        /// <summary>
        /// Indexed as 7 - nowGameRound at game start, so round 7 shows entry 0 and round 1 shows
        /// entry 6.
        /// </summary>
        public List<Sprite> roundNumSprite;//轮次
        public List<Sprite> companyValueSprite;//公司价值
        public List<Sprite> playerBtnBgSprite;//手牌背景
        public Sprite btnBgNormalSprite;//手牌背景闲置
        public List<Sprite> doubleCompanySprite;//双人下公司牌
        #endregion

        #region---------定位标记-----         
        public GameObject cardsStartPoint;
        public GameObject startMoneyPoint;
        public GameObject cardsCompanyPoint;
        public GameObject cardsForecastPoint;
        public GameObject myCompanyCardsPoint;
        public GameObject myForecastCardsPoint; 
        public GameObject myHandCardsPoint;
        public GameObject moneyStartPoint;
        #endregion

        #region ------面板------
        /// <summary>
        /// Hidden together with view_nowRound when the shareholder message (code 10) arrives.
        /// </summary>
        public GameObject view_biddingLayer;//竞价面板底部
        public GameObject view_nowRound;//显示轮次面板
        public GameObject cardsLayer;//发牌面板
        /// <summary>
        /// resetCompanyValueScale reads each child's first grandchild as a Text, so every child
        /// here needs a child that itself has a child.
        /// </summary>
        public GameObject comPanyValueLayer;//公司价值
        public GameObject view_sendMoney;//发送玩家初始资金面板
        public GameObject view_SureExit;
        public GameObject view_playCards;
        public GameObject view_chooseCompany;
        public GameObject btn_comfirm;
        /// <summary>
        /// A seat number is a position in this list: GetPlayerControl and HighlightTurnPlayer index
        /// it by seat, and the seat setup methods reorder it before renumbering.
        /// </summary>
        public List<StockpilePlayerManager> playerControls;//游戏中玩家对象集合
        /// <summary>
        /// At bidding step 7, the local player gets the finish button only if one of these areas
        /// reports clickPlayerSeat equal to meSeat.
        /// </summary>
        public List<GameObject> biddingArea = new List<GameObject>();       
        public Transform view_touchMarker;//触摸标记（本地）
        public GameObject img_cardBack;
        public Text view_putCardsTitle;
        public GameObject view_showMyCardsLayer;
        public GameObject view_gameHint;
        public Text Text_gameHint;
        public GameObject checkCardView;
        public GameObject showMyCardLayerTitle;
        public GameObject btn_contineGuide;
        public GameObject otherViews;
        /// <summary>
        /// Shown only during the local player's turn at bidding step 7 or stock-selling step 9.
        /// </summary>
        public GameObject Btn_FinishAction;
        #endregion

        #region---列表---
        /// <summary>
        /// Replaced by the game-start list. Then each turn message at step 9 replaces every entry
        /// with what showCompanyValue returns for it.
        /// </summary>
        private List<int> companyValue = new List<int>();
        /// <summary>
        /// Replaced by the shareholder dictionary from the code 10 message body.
        /// </summary>
        private Dictionary<string, List<int>> shareHolderDic_player = new Dictionary<string, List<int>>();
        private List<int> stockpileUpCompany = new List<int>();
        private List<int> stockpileDownCompany = new List<int>();
        List<Stockpile_CardBean> putStockpileCardBean = new List<Stockpile_CardBean>();
        List<GameObject> cardsCompany_desk = new List<GameObject>();
        List<GameObject> cardsForecast_desk = new List<GameObject>();
        List<GameObject> functionCards = new List<GameObject>();
        List<GameObject> myStartFunctionCards = new List<GameObject>();
        List<GameObject> stockpileCards = new List<GameObject>();
        List<GameObject> checkCardsList = new List<GameObject>();
        private StockpileCardManager Card_hold = null;
        int backCardId = -1;//用来操作放在桌子上背面向上的股票要卡片ID
        int fontCardId = -1;
        int backCardIndex = -1;
        int fontCardIndex = -1;
        /// <summary>
        /// Taken from each turn message (code 6). Values 6 to 9 choose the hint and controls shown
        /// for that turn.
        /// </summary>
        int nowGameStep = -1;
        /// <summary>
        /// Set at game start and lowered by one on each company settlement message (code 9).
        /// </summary>
        int nowGameRound = -1;
        int click_biddingIndex = -1;
        int click_biddingMoney = -1;
        int click_CompanyIndex = -1;
        int showNum = 0;
        #endregion
        #region 竞价列表
        private List<Stockpile_PlayerActionBean> bidding0 = new List<Stockpile_PlayerActionBean>();
        private List<Stockpile_PlayerActionBean> bidding1 = new List<Stockpile_PlayerActionBean>();
        private List<Stockpile_PlayerActionBean> bidding2 = new List<Stockpile_PlayerActionBean>();
        private List<Stockpile_PlayerActionBean> bidding3 = new List<Stockpile_PlayerActionBean>();
        private List<Stockpile_PlayerActionBean> bidding4 = new List<Stockpile_PlayerActionBean>();
        #endregion
        /// <summary>
        /// Target value for the number animations. ChangeTextValue first passes it through
        /// showCompanyValue.
        /// </summary>
        private int maxCompany = 0;
        /// <summary>
        /// Starting value for the number animations. Each step moves the shown number one unit away
        /// from it.
        /// </summary>
        private int minCompany = 0;
        /// <summary>
        /// Step per tick: +1 when rising, -1 when falling, 0 when ChangeTextValue finds the values
        /// equal.
        /// </summary>
        private int delta;
        /// <summary>
        /// Text that both coroutines write into. Callers choose it before starting them.
        /// </summary>
        private Text changeCompanyText;


        #region---------------------公式显示部分---------------------------
        /// <summary>
        /// Waits 0.1s, then replaces maxCompany with showCompanyValue(maxCompany) and counts the
        /// text from minCompany to it one unit per 0.1s. Example: min 3 and a result of 6 give
        /// delta 1, the up sound, a 2x scale, and the texts 4, 5, 6.
        /// </summary>
        IEnumerator ChangeTextValue()
        {
            yield return new WaitForSeconds(0.1f);
            maxCompany = showCompanyValue(maxCompany);
            // The sign of the difference sets delta and, just below, which sound plays.
            if (maxCompany > minCompany) delta = 1;
            else if (maxCompany == minCompany) delta = 0;
            else delta = -1;
            if (delta != 0)
            {
                // Enlarges the text only when the value changes, so equal values neither scale nor
                // play a sound.
                if (changeCompanyText != null && changeCompanyText != null)
                {
                    changeCompanyText.transform.DOScale(new Vector3(2, 2), 0.1f);
                }
            }
            if (delta > 0)
                audioPlayer.playSound(Sound_stockpileUp);
            if (delta < 0)
                audioPlayer.playSound(Sound_stockpileDown);
            int shownValue = 0;
            shownValue = minCompany;
            // Runs |max - min| times, so equal values skip the loop and only the final assignment
            // below runs.
            for (int i = 0; i < Math.Abs(maxCompany - minCompany); i++)
            {
                shownValue += delta;
                changeCompanyText.GetComponent<Text>().text = shownValue.ToString();
                yield return new WaitForSeconds(0.1f);
            }
            // Sets the exact target once the loop ends, so the text shows maxCompany even when the
            // loop never ran.
            changeCompanyText.GetComponent<Text>().text = maxCompany.ToString();
            StopCoroutine(ChangeTextValue());
            if (changeCompanyText != null)
            {
                // A zero-length tween returns the scale to normal at once instead of easing back.
                changeCompanyText.transform.DOScale(new Vector3(1, 1), 0);
            }
            // Also returns every company value text in comPanyValueLayer to normal scale, not only
            // the one just animated.
            resetCompanyValueScale();
        }
        /// <summary>
        /// Walks each child of comPanyValueLayer to the Text on its first grandchild and sets that
        /// Text's scale to 1 with no animation. Children with no Text there are skipped.
        /// </summary>
        private void resetCompanyValueScale()
        {
            for (int i = 0; i < comPanyValueLayer.transform.childCount; i++)
            {
                Text text = comPanyValueLayer.transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>();
                if (text != null)
                {
                    text.transform.DOScale(new Vector3(1, 1), 0);
                }
            }
        }

        

        /// <summary>
        /// Same counting as ChangeTextValue but with 0.2s per step, no first wait and no
        /// showCompanyValue. Example: min 10 and max 7 give the coin-cost sound and the texts 9, 8,
        /// 7. Equal values fall into the else branch, so the cost sound plays and the loop does not
        /// run.
        /// </summary>
        IEnumerator ChangePlayerScore()
        {
            if (maxCompany > minCompany)
            {
                delta = 1;
                audioPlayer.playSound(Sound_coinAdd);
            }
            else
            {
                delta = -1;
                audioPlayer.playSound(Sound_coinCost);
            }

            int shownValue = 0;
            shownValue = minCompany;
            for (int i = 0; i < Math.Abs(maxCompany - minCompany) ; i++)
            {
                shownValue += delta;
                changeCompanyText.GetComponent<Text>().text = shownValue.ToString();
                yield return new WaitForSeconds(0.2f);
            }
            changeCompanyText.GetComponent<Text>().text = maxCompany.ToString();
            StopCoroutine(ChangePlayerScore());
        }
        #endregion
        /// <summary>
        /// Looks up the control by list position, so after a reorder the seat means the new
        /// position.
        /// </summary>
        public override AlvaraBasePlayerControl GetPlayerControl(int seat)
        {
            return playerControls[seat];
        }
        /// <summary>
        /// Rearranges controls only in Online and Tutorial modes. Online moves the local seat
        /// through MoveSelfSeat if a seat is assigned. Tutorial rotates the list. Both then give
        /// each control the seat sprite and seat number of its list index.
        /// </summary>
        public override void ChangePlayerControlsSeatIndex()
        {
            if (mode == RunMode.Online)
            {
                if (meSeat > -1)
                {
                    MoveSelfSeat();
                }
                for (int i = 0; i < playerControls.Count; i++)
                {
                    playerControls[i].GetComponent<StockpilePlayerManager>().seatNum.sprite = playerSeatSprites[i];
                    playerControls[i].GetComponent<StockpilePlayerManager>().playerBean.seatNum = i;
                }
            }
            if (mode == RunMode.Tutorial)
            {
                // Moving the head to the tail Count - 1 times amounts to moving the last control
                // to the front. Example: A,B,C,D becomes D,A,B,C.
                for (int i = 0; i < playerControls.Count - 1; i++)
                {
                    StockpilePlayerManager player = playerControls[0];
                    playerControls.Remove(player);
                    playerControls.Add(player);
                }
                for (int i = 0; i < playerControls.Count; i++)
                {
                    playerControls[i].GetComponent<StockpilePlayerManager>().seatNum.sprite = playerSeatSprites[i];
                    playerControls[i].GetComponent<StockpilePlayerManager>().playerBean.seatNum = i;
                }
            }
        }

        #region---------------------高亮当前玩家------------------
        /// <summary>
        /// With toLight true, only the control at turnSeat shows its turn flag. Outside Single
        /// mode, its time display is shown as well. Passing false hides them on every control. The
        /// loop runs to playerNum, so playerControls must hold at least that many entries.
        /// </summary>
        public override void HighlightTurnPlayer(bool toLight)
        {
            for (int i = 0; i < AlvaraBaseGameControl.playerNum; i++)
            {
                StockpilePlayerManager thisControl = playerControls[i];
                thisControl.flag_turn.SetActive(toLight && i == turnSeat);
                if (mode != RunMode.Single)
                {
                    thisControl.leftTime.SetActive(toLight && i == turnSeat);
                }
            }
        }
        #endregion

        /// <summary>
        /// Turns one message into screen updates. The base bean holds a numeric code and a JSON
        /// body, and each case parses the body into its own bean type.
        /// </summary>
        public override void ActAMessage(string message)
        {
            AlvaraBaseMessageBean msgBean = JsonMapper.ToObject<AlvaraBaseMessageBean>(message);
            switch (msgBean.code)
            {
                //游戏开始
                case 1:
                    // Game start: takes the round number and the list of company values from the
                    // body.
                    Stockpile_GameDataBean _gameDataGameStart = JsonMapper.ToObject<Stockpile_GameDataBean>(msgBean.body);
                    audioPlayer.playSound(sound_start);
                    otherViews.transform.gameObject.SetActive(true);
                    ShowToast("游戏开始");
                    nowGameRound = _gameDataGameStart.nowGameRound;
                    companyValue = _gameDataGameStart.companyValue;
                    // The round image is set only for positive rounds, which avoids index 7 or
                    // higher when the round is zero or negative.
                    if (nowGameRound > 0)
                    {
                        view_nowRound.transform.GetChild(1).GetComponent<Image>().sprite = roundNumSprite[7 - nowGameRound];
                    }
                    InvokeCompleteMessage();
                    break;
                //发放起始资金
                case 2:
                    List<Stockpile_CardBean> _cardMoneyBean = JsonMapper.ToObject<List<Stockpile_CardBean>>(msgBean.body);
                    // Starts dealing the starting money from the first list entry. The coroutine
                    // goes on while the message completes.
                    StartCoroutine(sendStockpileCardToPlayer(_cardMoneyBean, 0));
                    InvokeCompleteMessage(1);
                    break;
                //发放公司牌
                case 3:
                    // Company cards open a new round, so round state is reset before these cards
                    // are dealt.
                    initNewRound();
                    List<Stockpile_CardBean> _cardCompanyBean = JsonMapper.ToObject<List<Stockpile_CardBean>>(msgBean.body);
                    audioPlayer.playSound(Sound_sendCard);
                    sendStartCards(_cardCompanyBean);
                    InvokeCompleteMessage();
                    break;
                //发放预测牌
                case 4:
                    List<Stockpile_CardBean> _cardForecastBean = JsonMapper.ToObject<List<Stockpile_CardBean>>(msgBean.body);
                    audioPlayer.playSound(Sound_sendCard);
                    sendStartCards(_cardForecastBean);
                    // Unity's Invoke calls showPublicInformation by name after 5 seconds, so the
                    // dealing animation has time to finish first.
                    Invoke("showPublicInformation", 5);
                    InvokeCompleteMessage(0.5f);
                    break;
                //牌堆翻牌
                case 5:
                    List<Stockpile_CardBean> _cardStockpileBean = JsonMapper.ToObject<List<Stockpile_CardBean>>(msgBean.body);
                    // The revealed pile cards are built first, then dealt to the players, then
                    // placed in the bidding layer.
                    initActionCards(_cardStockpileBean);
                    sendActionCardsToPlayer();
                    sendActionCardsToBiddingLayer();
                    InvokeCompleteMessage(1f);
                    break;
                //系统指定玩家进行操作
                case 6:
                    Stockpile_PlayerActionBean _playerActionBean = JsonMapper.ToObject<Stockpile_PlayerActionBean>(msgBean.body);
                    turnSeat = _playerActionBean.playerSeat;
                    nowGameStep = _playerActionBean.nowGameStep;
                    // Records the seat of the first turn seen. Later turns leave startSeat alone
                    // until it is set back to -1.
                    if (startSeat == -1)
                    {
                        startSeat = turnSeat;
                    }
                    if (nowGameStep == 9)
                    {
                        //每轮开始计算公司价值
                        for (int i = 0; i < companyValue.Count; i++)
                        {
                            companyValue[i] = showCompanyValue(companyValue[i]);
                        }
                    }
                    HighlightTurnPlayer(true);

                    //轮到自己
                    // In a replay the own seat's turns give no action state: they wait for its
                    // recorded moves, as the others' turns do.
                    if (turnSeat == meSeat && mode != RunMode.Replay)
                    {
                        audioPlayer.playSound(sound_turn);
                        // Set only on the local seat's own turn outside replay. The other branch
                        // leaves it unchanged.
                        playerActionState = 1;
                        switch (nowGameStep)
                        {
                            //竞价阶段，放卡到竞价区
                            case 6:
                                view_gameHint.transform.gameObject.SetActive(true);
                                Text_gameHint.text = "请拖动手牌至竞价区";
                                resetStockpileCard(meSeat);
                                break;
                            //竞价阶段，选择竞价按钮
                            case 7:
                                view_gameHint.transform.gameObject.SetActive(true);
                                Text_gameHint.text = "请点击你要选择的竞价按钮";
                                for (int i = 0; i < biddingArea.Count; i++)
                                {
                                    if (biddingArea[i].GetComponent<StockpileBiddingManager>().clickPlayerSeat == meSeat)
                                    {
                                        Btn_FinishAction.SetActive(true);
                                    }
                                }
                                break;
                            //选择行动卡阶段，点击卡牌
                            case 8:
                                // With no action cards left, no hint and no cards are shown for
                                // this turn.
                                if (playerControls[meSeat].GetComponent<StockpilePlayerManager>().playerBean.playerActionCards.Count > 0)
                                {
                                    actionCardShow(meSeat);
                                    view_gameHint.transform.gameObject.SetActive(true);
                                    Text_gameHint.text = "请点击你要出的行动卡";
                                }
                                break;
                            //选择股票卡阶段，点击卡牌
                            case 9:
                                // Step 9 replaces the hint bar with the sell panel, and only when
                                // the player still holds stock cards.
                                if (playerControls[meSeat].GetComponent<StockpilePlayerManager>().playerBean.playerStockCards.Count > 0)
                                {
                                    view_gameHint.transform.gameObject.SetActive(false);
                                    Text_gameHint.text = null;
                                    clearPutCardsView();
                                    resetStockpileCard(meSeat);
                                    view_playCards.SetActive(true);
                                    view_putCardsTitle.text = "请拖动你要出售的股票卡";
                                    Btn_FinishAction.SetActive(true);
                                }
                                break;
                        }
                    }
                    //未轮到自己
                    else
                    {
                        switch (nowGameStep)
                        {
                            //等待拖动卡牌到竞价区
                            case 6:
                                view_gameHint.transform.gameObject.SetActive(true);
                                // Seats count from 0 and the hint counts from 1, so seat 2 reads
                                // as player 3.
                                Text_gameHint.text = "等待" + (turnSeat + 1).ToString() + "号玩家拖动手牌至竞价区";
                                break;
                            //等待点击竞价按钮 
                            case 7:
                                view_gameHint.transform.gameObject.SetActive(true);
                                Text_gameHint.text = "等待" + (turnSeat + 1).ToString() + "号玩家竞价";
                                break;
                            //等待出行动卡
                            case 8:
                                view_gameHint.transform.gameObject.SetActive(true);
                                Text_gameHint.text = "等待" + (turnSeat + 1).ToString() + "号玩家出行动卡";
                                break;
                            //等待出售股票卡
                            case 9:
                                view_gameHint.transform.gameObject.SetActive(true);
                                Text_gameHint.text = "等待" + (turnSeat + 1).ToString() + "号玩家出售股票卡";
                                break;
                        }
                    }

                    // Online turns reset the turn timer and the remaining time to the full
                    // timeout.
                    if (mode == RunMode.Online)
                    {
                        timeAction = timeout;
                        timeLeft = timeout;
                    }
                    InvokeCompleteMessage();
                    break;
                //动作广播
                case 7:
                    Stockpile_PlayerActionBean _otherPlayerAction = JsonMapper.ToObject<Stockpile_PlayerActionBean>(msgBean.body);
                    PlayerAction(_otherPlayerAction);
                    InvokeCompleteMessage();
                    break;
                //竞价结束
                case 8:
                    HighlightTurnPlayer(false);
                    List<Stockpile_biddingBean> _biddingBean = JsonMapper.ToObject<List<Stockpile_biddingBean>>(msgBean.body);
                    // Hands the cards in each bidding area to the winning players listed in the
                    // body.
                    playerReceiveCardFromBiddingArea(_biddingBean);
                    InvokeCompleteMessage();
                    break;
                //结算已行动的公司
                case 9:
                    HighlightTurnPlayer(false);
                    // The round counter drops here, and the forecast cards are revealed 2 seconds
                    // later.
                    nowGameRound--;
                    Invoke("companyForecastCardsShow", 2);
                    InvokeCompleteMessage();
                    break;
                case 10:
                    HighlightTurnPlayer(false);
                    view_nowRound.transform.gameObject.SetActive(false);
                    view_biddingLayer.transform.gameObject.SetActive(false);
                    Stockpile_GameDataBean _nowRoundcompanyValue = JsonMapper.ToObject<Stockpile_GameDataBean>(msgBean.body);
                    // The shareholder map from the body is kept, then the shareholder view is
                    // shown from its first entry.
                    shareHolderDic_player = new Dictionary<string, List<int>>();
                    shareHolderDic_player = _nowRoundcompanyValue.shareHolderDic;
                    StartCoroutine(showShareHolderView(0));
                    InvokeCompleteMessage(1.0f);
                    break;
                //计算牌堆牌的股票回合
                case 11:
                    HighlightTurnPlayer(false);
                    Stockpile_GameDataBean _stockpileCountEnd = JsonMapper.ToObject<Stockpile_GameDataBean>(msgBean.body);
                    // Clears the stock count view before the coroutine shows each player's stock
                    // cards, starting from entry 0.
                    resetStockpileInCountView();
                    StartCoroutine(showPlayerStockpileCards(_stockpileCountEnd, 0));
                    InvokeCompleteMessage();
                    break;
                // Game over is the only case that does not call InvokeCompleteMessage. The result
                // dialog's continue callback takes over.
                case 125://游戏结束
                    HighlightTurnPlayer(false);
                    view_nowRound.SetActive(false);
                    Stockpile_GameOverBean over = JsonMapper.ToObject<Stockpile_GameOverBean>(msgBean.body);
                    List<PlayerGameResult> resultList = new List<PlayerGameResult>();
                    for (int i = 0; i < over.players.Count; i++)
                    {
                        // Sets the step count from the number of players: 3 gives 7, 4 gives 6, 5
                        // gives 5. Any other count keeps the value from the body.
                        switch (over.players.Count)
                        {
                            case 3:
                                over.useStep = 7;
                                break;
                            case 4:
                                over.useStep = 6;
                                break;
                            case 5:
                                over.useStep = 5;
                                break;
                        }
                        Stockpile_PlayerBean p = over.players[i];
                        // The first player in the list gets the win sound if that player is the
                        // local user or if there is no local seat (-1). Otherwise the fail sound
                        // plays.
                        if (i == 0)
                        {
                            if (p.playerId == NetManager.Instance().userData.userid || meSeat == -1)
                            {
                                audioPlayer.playSound(sound_win);
                            }
                            else
                            {
                                audioPlayer.playSound(sound_fail);
                            }
                        }
                        // Rank follows list order. The avatar is the first skin URL, so each
                        // player needs at least one.
                        resultList.Add(new PlayerGameResult
                        {
                            userid = p.playerId,
                            sortnum = i,
                            nickname = p.nickname,
                            avatarUrl = p.skinUrlList[0],
                            score = p.money,
                            addExp = p.exp,
                            addGold = p.gold,
                            addStanding = p.standings
                        });
                    }
                    // Shows the result dialog under the same root as the gift view and passes
                    // whether the game is online.
                    CommonFunc.ShowGameOverDlg("Canvas/Root", mode == RunMode.Online, over.useStep, resultList, over.useTime, () =>
                    {
                        Btn_Continue_Click();
                    });
                    break;
                default:
                    InvokeCompleteMessage();
                    break;
            }
            // A round's reveal (code 9) asks for the next step itself when its last pair is shown.
            if (mode == RunMode.Replay && msgBean.code != 9)
            {
                // 播放下一条
                Invoke("InvokeRunNextReplayMsg", 2);
            }
        }

        /// <summary>
        /// Sets up seats like the online branch of ChangePlayerControlsSeatIndex, then returns a
        /// new local master.
        /// </summary>
        public override AlvaraBaseMaster CreateSingleGameMaster()
        {
            if (meSeat > -1)
            {
                MoveSelfSeat();
            }
            for (int i = 0; i < playerControls.Count; i++)
            {
                playerControls[i].GetComponent<StockpilePlayerManager>().seatNum.sprite = playerSeatSprites[i];
                playerControls[i].GetComponent<StockpilePlayerManager>().playerBean.seatNum = i;
            }
            return new Stockpile_Master();
        }

        #region 送礼道具相关
        public override string GetGiftViewPath()
        {
            return "Canvas/Root";
        }

        /// <summary>
        /// Returns the world position of the skin image of the first control whose player id
        /// matches. If no control matches, it returns Vector3.zero.
        /// </summary>
        public override Vector3 GetAimPisitionFromUserId(int userId)
        {
            foreach (StockpilePlayerManager player in playerControls) 
            {
                if (player.playerBean.playerId == userId)
                {
                    return player.image_skin.transform.position;
                }
            }
            return Vector3.zero;
        }
        #endregion
    }
}
