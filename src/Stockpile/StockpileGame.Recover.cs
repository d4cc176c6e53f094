/*
 * Restores a Stockpile table from a JSON snapshot, sets up seats and bidding areas, clears the
 * table for a new game, and handles the local player's echoed and cancelled moves.
 * InitPlayerControls trims the seat and bidding-area lists to the player count and wires the area
 * callbacks. RecoverGame parses the snapshot, writes the company values, rebuilds each player's
 * cards through RefreshPlayerData and the shown desk cards through RecoverShowCards, then restores
 * the bidding layer and the local prompts for the saved step. Steps 6 to 9 (tender, bidding,
 * action card, stock sale) decide what RecoverGame, PlayerAction and CancelSelfAction do. Cards
 * are found by numbered child transforms: child 5 of a player control holds the company, forecast,
 * start-action and stock slots at 0 to 3, and child 0 of a bidding area holds its cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace Stockpile
{
    public partial class StockpileGame : AlvaraBaseGameControl
    {
        /// <summary>
        /// Trims the seat controls, bidding areas and button sprites to the player count, spaces
        /// the remaining areas evenly, then hooks the click callbacks of every area left. A count
        /// other than 3 or 4 leaves all three lists untouched. Later code relies on
        /// biddingArea.Count matching what is left here; for example, resetMyStartActionCard counts
        /// the bidding layer's extra children against it.
        /// </summary>
        public override void InitPlayerControls()
        {
            if (mode == RunMode.Tutorial)
            {//教程局，屏蔽外部玩家，按照3人局
                // The tutorial always uses the three-seat layout, whatever count was set before.
                playerNum = 3;
            }

            switch (playerNum)
            {
                case 3:
                    // Removing indices 2 and 3 moves any control that followed them down to index
                    // 2, so the seats that are kept stay contiguous in the list.
                    GameObject player3 = playerControls[2].gameObject;
                    GameObject player4 = playerControls[3].gameObject;
                    // Entries leave the lists before Destroy runs, and Unity defers Destroy to the
                    // end of the frame, so the callback loop below never reaches a removed object.
                    playerControls.RemoveRange(2, 2);
                    Destroy(player3);
                    Destroy(player4);
                    // Areas 3 and 4 are dropped, so the areas left sit at indices 0, 1 and 2, and
                    // those three are positioned below.
                    GameObject biddingArea1 = biddingArea[3];
                    GameObject biddingArea2 = biddingArea[4];
                    biddingArea.RemoveRange(3, 2);
                    Destroy(biddingArea1);
                    Destroy(biddingArea2);
                    playerBtnBgSprite.RemoveRange(2, 2);
                    // Three areas are spaced 250 apart and centred on zero: -250, 0 and 250.
                    biddingArea[0].transform.localPosition=new Vector3(-250,0);
                    biddingArea[1].transform.localPosition=new Vector3(0,0);
                    biddingArea[2].transform.localPosition=new Vector3(250,0);
                    break;
                case 4:
                    GameObject player5 = playerControls[3].gameObject;
                    playerControls.RemoveRange(3, 1);
                    Destroy(player5);
                    // Only area 4 is dropped, which leaves areas 0 to 3 for the four seats.
                    GameObject biddingArea3 = biddingArea[4];
                    biddingArea.RemoveRange(4, 1);
                    Destroy(biddingArea3);
                    playerBtnBgSprite.RemoveRange(3, 1);
                    // Four areas are spaced 190 apart and symmetric about zero: -285, -95, 95 and
                    // 285.
                    biddingArea[0].transform.localPosition=new Vector3(-285,0);
                    biddingArea[1].transform.localPosition=new Vector3(-95,0);
                    biddingArea[2].transform.localPosition=new Vector3(95,0);
                    biddingArea[3].transform.localPosition=new Vector3(285,0);
                    break;
            }
            // Every remaining area gets both callbacks, so clicks on it reach clickPriceButton and
            // ClickTheBidding on this class.
            for (int i = 0; i < biddingArea.Count; i++)
            {//竞价组件点击回调
                biddingArea[i].GetComponent<StockpileBiddingManager>().callback_click = clickPriceButton;
                biddingArea[i].GetComponent<StockpileBiddingManager>().click_callBack = ClickTheBidding;
            }
        }

        /// <summary>
        /// Toggles the zoom of one bidding area, and does so only in step 7. Tapping an area that
        /// is already at 1.5 shrinks it back. Tapping any other area first shrinks every enlarged
        /// area and returns the cards of an open check view, then enlarges the tapped one.
        /// </summary>
        public void ClickTheBidding(StockpileBiddingManager biddingManager)
        {
            if (nowGameStep != 7)//竞价阶段
            {
                return;
            }
            // The comparison is against (1.5, 1.5, 0), the exact vector that DOScale targets. An
            // area still in the middle of a tween therefore counts as not enlarged and is enlarged
            // again.
            if (biddingManager.transform.localScale == new Vector3(1.5f, 1.5f))
            {
                biddingManager.transform.DOScale(new Vector3(1f, 1f), 0.5f);
                return;
            }

            // This runs before the new zoom so that the previous area's shrink and any check-card
            // return start first.
            recoverBiddingLayerScale();
            biddingManager.transform.DOScale(new Vector3(1.5f, 1.5f), 0.5f);
        }

        /// <summary>
        /// Lays out the cards under the check view's second child in a row starting at x = -300, 70
        /// apart. For example, the third card (i = 2) sits at -160.
        /// </summary>
        private void resetCheckCardView()
        {
            if (checkCardView.transform.GetChild(1).childCount > 0)
            {
                for(int i=0;i<checkCardView.transform.GetChild(1).childCount;i++)
                {
                    checkCardView.transform.GetChild(1).GetChild(i).gameObject.transform.localPosition =
                        new Vector3(-300+i*70, 0);
                }
            }
        }

        /// <summary>
        /// Shrinks every bidding area that is at exactly the 1.5 zoom back to 1. If the check-card
        /// view is open, it also moves that view's cards into a bidding area that holds no cards,
        /// redoes the layout and closes the view.
        /// </summary>
        private void recoverBiddingLayerScale()
        {
            for (int i = 0; i < biddingArea.Count; i++)
            {
                if (biddingArea[i].transform.localScale == new Vector3(1.5f, 1.5f))
                {
                    biddingArea[i].transform.DOScale(new Vector3(1f, 1f), 0.5f);
                }
            }

            if (checkCardView.transform.gameObject.activeInHierarchy)
            {
                // The last empty area found wins, so when areas 1 and 3 are both empty the cards
                // go to area 3. If no area is empty, the view stays open and checkCardsList keeps
                // its cards.
                int resetIndex = -1;
                for (int i = 0; i < biddingArea.Count; i++)
                {
                    if (biddingArea[i].transform.GetChild (0).childCount == 0)
                    {
                        resetIndex = i;
                    }
                }

                if (resetIndex > -1)
                {
                    for (int i = 0; i < checkCardsList.Count; i++)
                    {
                        checkCardsList[i].transform.SetParent(biddingArea[resetIndex].transform.GetChild(0),
                            false);
                    }
                                
                    // The layout is redone once all the cards are back. The view is then hidden
                    // and a new list is started, so the moved cards are no longer tracked as
                    // checked.
                    resetBiddingLayerCardPosition();
                    checkCardView.SetActive(false);
                    checkCardsList = new List<GameObject>();
                }
            }
        }

        /// <summary>
        /// Rotates playerControls left by Count - 1 - meSeat steps so the local seat ends up at the
        /// last index. With 4 seats and meSeat 1, two steps turn [0,1,2,3] into [1,2,3,0] and then
        /// [2,3,0,1]. A spectator (meSeat -1) gets Count steps, a full turn that leaves the order
        /// unchanged.
        /// </summary>
        private void MoveSelfSeat()
        {//自己的座位始终放在最下面
            for (int i = 0; i < playerControls.Count - 1 - meSeat; i++)
            {
                StockpilePlayerManager player = playerControls[0];
                playerControls.Remove(player);
                playerControls.Add(player);
            }
        }

        /// <summary>
        /// Rotates right by the same Count - 1 - meSeat steps, moving the last control to the front
        /// each time. [2,3,0,1] becomes [1,2,3,0] and then [0,1,2,3], so each index equals its seat
        /// number again. It undoes MoveSelfSeat only if Count and meSeat have not changed since
        /// that ran.
        /// </summary>
        private void ResetSelfSeat()
        {//还原玩家位置
            for (int i = playerControls.Count - 1; i > meSeat; i--)
            {
                StockpilePlayerManager player = playerControls[playerControls.Count - 1];
                playerControls.Remove(player);
                playerControls.Insert(0,player);
            }
        }

        /// <summary>
        /// Rebuilds the table from a snapshot in this order: company values, each player's data and
        /// cards, shown desk cards, timer and turn, round, and finally the bidding layer and local
        /// prompt for the saved step. It adds card objects and list entries without removing any
        /// that already exist.
        /// </summary>
        public override void RecoverGame(string message)
        {
            if (mode != RunMode.Tutorial)
            {
                otherViews.transform.gameObject.SetActive(true);
            }
            // The message is an envelope whose body is itself a JSON string, so it is parsed
            // twice.
            var outMessage = JsonMapper.ToObject<AlvaraBaseMessageBean>(message);
            Stockpile_RecoverDataBean recoverDataBean =
                JsonMapper.ToObject<Stockpile_RecoverDataBean>(outMessage.body);
            // GetRange over the full count gives companyValue a list of its own instead of the
            // bean's list.
            companyValue = recoverDataBean.companyValue.GetRange(0, recoverDataBean.companyValue.Count);
            // Label i under comPanyValueLayer shows company i; the text component sits at child i,
            // then 0, then 0.
            for (int i = 0; i < recoverDataBean.companyValue.Count; i++)
            {
                comPanyValueLayer.transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>().text =
                    companyValue[i].ToString();
            }

            //数据恢复
            for (int i = 0; i < recoverDataBean.playersData.Count; i++)
            {
                // The bean at position i is attached to the control at index i, but
                // RefreshPlayerData looks the control up by the bean's seatNum. The snapshot's
                // order and seat numbers are both taken to match the control order.
                Stockpile_PlayerBean playerBean = recoverDataBean.playersData[i];
                var thePlayer = playerControls[i];
                thePlayer.playerBean = playerBean;
                // Child 2 is shown here and hidden again by ResetTheGame.
                thePlayer.transform.GetChild(2).gameObject.SetActive(true);
                //刷新所有玩家数据
                RefreshPlayerData(thePlayer.playerBean.seatNum);
            }

            //刷新明牌
            RecoverShowCards(4, recoverDataBean.showCompanyCards);
            RecoverShowCards(5, recoverDataBean.showForecastCards);
            // Restores the countdown: timeAction takes the base timeout, while timeLeft takes the
            // time the snapshot says remains.
            timeAction = AlvaraBaseGameControl.timeout;
            timeLeft = recoverDataBean.leftTime;
            turnSeat = recoverDataBean.currentSeatNum;
            // playerActionState becomes 1 only when the turn belongs to the local seat;
            // CancelSelfAction sets it back to 0.
            if (turnSeat == meSeat)
            {
                playerActionState = 1;
            }

            HighlightTurnPlayer(true);
            //刷新当前游戏轮次
            nowGameRound = recoverDataBean.nowGameRound;
            // Round sprites are indexed from the end: round 1 uses index 6 and round 3 uses index
            // 4, so rounds 1 to 7 map to indices 6 down to 0. Round 0 leaves the current sprite in
            // place.
            if (nowGameRound > 0)
            {
                view_nowRound.transform.GetChild(1).GetComponent<Image>().sprite = roundNumSprite[7 - nowGameRound];
            }

            // At most one of the step blocks below runs, because each tests a different value of
            // nowGameStep. Steps outside 6 to 9 restore neither the bidding layer nor a prompt.
            nowGameStep = recoverDataBean.nowGameStep;
            if (nowGameStep == 6)
            {
                //游戏步骤恢复
                RecoverBiddingLayerCards(recoverDataBean.biddingBeans);
                // Prompts go only to a seated local player whose turn it is, and never in the
                // tutorial. Here the hint asks the player to drag a hand card to the bidding area,
                // and the hand is laid out again.
                if (turnSeat == meSeat && meSeat > -1 && mode != RunMode.Tutorial)
                {
                    view_gameHint.transform.gameObject.SetActive(true);
                    Text_gameHint.text = "请拖动手牌至竞价区";
                    resetStockpileCard(meSeat);
                }
            }

            if (nowGameStep == 7)
            {
                // The bidding step restores both the tendered cards and the bids already recorded
                // on each area.
                RecoverBiddingLayerCards(recoverDataBean.biddingBeans);
                RecoverBiddingLayerButtons(recoverDataBean.biddingBeans);
                if (mode == RunMode.Tutorial)
                {
                    Btn_FinishAction.transform.gameObject.SetActive(false);
                }

                // The hint asks the player to click a bid button. The finish button appears only
                // when some area already records a bid from the local seat.
                if (turnSeat == meSeat && meSeat > -1 && mode != RunMode.Tutorial)
                {
                    view_gameHint.transform.gameObject.SetActive(true);
                    Text_gameHint.text = "请点击你要选择的竞价按钮";
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        if (biddingArea[i].GetComponent<StockpileBiddingManager>().clickPlayerSeat == meSeat)
                        {//自己产生过竞价
                            Btn_FinishAction.SetActive(true);
                        }
                    }
                }
            }

            if (nowGameStep == 8)
            {
                // In the action-card step, the local seat gets the action-card display and a hint
                // only while it still holds action cards; with none, nothing is shown.
                if (turnSeat == meSeat && meSeat > -1 && mode != RunMode.Tutorial)
                {
                    if (playerControls[meSeat].GetComponent<StockpilePlayerManager>().playerBean.playerActionCards
                        .Count > 0)
                    {
                        actionCardShow(meSeat);
                        view_gameHint.transform.gameObject.SetActive(true);
                        Text_gameHint.text = "请点击你要出的行动卡";
                    }
                }
            }

            if (nowGameStep == 9)
            {
                // In the selling step, a local seat that holds stock cards gets an emptied play
                // area, a fresh hand layout, the sell panel titled with the drag-to-sell prompt,
                // and the finish button. The small hint is hidden.
                if (turnSeat == meSeat && meSeat > -1 && mode != RunMode.Tutorial)
                {
                    if (playerControls[meSeat].GetComponent<StockpilePlayerManager>().playerBean.playerStockCards
                        .Count > 0)
                    {
                        view_gameHint.transform.gameObject.SetActive(false);
                        Text_gameHint.text = null;
                        clearPutCardsView();
                        resetStockpileCard(meSeat);
                        view_playCards.SetActive(true);
                        view_putCardsTitle.text = "请拖动你要出售的股票卡";
                        Btn_FinishAction.SetActive(true);
                    }
                }
            }

            if (mode == RunMode.Tutorial)
            {
                // In the tutorial, each control's seat badge is taken from playerSeatSprites by
                // its position in the list.
                for (int i = 0; i < playerControls.Count; i++)
                {
                    playerControls[i].GetComponent<StockpilePlayerManager>().seatNum.sprite =
                        playerSeatSprites[i];
                }
            }
        }

        /// <summary>
        /// Builds face-up desk cards only for beans after the first playerNum. With 3 players and 5
        /// beans, beans 3 and 4 become desk cards and beans 0 to 2 are skipped. Type 4 goes to the
        /// company pile and type 5 to the forecast pile; any other type stays under cardsLayer at
        /// the start point and joins neither list.
        /// </summary>
        private void RecoverShowCards(int cardType, List<Stockpile_CardBean> cardBeans)
        {
            for (int i = 0; i < cardBeans.Count; i++)
            {
                if (i >= playerNum)
                {
                    GameObject card_desk = GameObject.Instantiate(prefab_card);
                    StockpileCardManager card_manager = card_desk.GetComponent<StockpileCardManager>();
                    // With worldPositionStays false, the local position set here is kept under
                    // cardsLayer, so the card starts at the start point before it is moved to its
                    // pile.
                    card_desk.transform.localPosition = cardsStartPoint.transform.localPosition;
                    card_desk.transform.SetParent(cardsLayer.transform, false);
                    card_manager.callback_click = ClickTheCard;
                    card_manager.state = StockpileCardManager.CardState.Front;
                    card_manager.StartFront();
                    card_manager.cardBean = cardBeans[i];
                    DrawTheCard(card_desk);
                    if (cardType == 4)
                    {
                        cardsCompany_desk.Add(card_desk);
                        // The card is reparented to the pile container before its position is set,
                        // so the pile point's local position is applied in that container's space.
                        card_desk.transform.SetParent(cardsLayer.transform.GetChild(0), false);
                        card_desk.transform.localPosition = cardsCompanyPoint.transform.localPosition;
                    }

                    if (cardType == 5)
                    {
                        cardsForecast_desk.Add(card_desk);
                        card_desk.transform.SetParent(cardsLayer.transform.GetChild(1), false);
                        card_desk.transform.localPosition = cardsForecastPoint.transform.localPosition;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the card objects one player holds, grouped by kind, in the slots under the
        /// player's child 5. Company cards go to slot 0, forecast to 1, start action to 2 and stock
        /// to 3; action cards are created without a parent. The local seat's cards are shown and
        /// laid out, while other seats' cards are created hidden.
        /// </summary>
        private void RefreshPlayerData(int seatNum)
        {
            StockpilePlayerManager player = playerControls[seatNum];
            // Hides the money-change animation and calls hideAddMoney before the player's info is
            // redrawn.
            player.transform.GetChild(7).gameObject.SetActive(false);//关闭金钱增减动画
            hideAddMoney();
            Stockpile_PlayerBean playerBean = player.playerBean;
            player.RefreshPlayerGameShowInfo();
            //恢复卡牌

            if (playerBean.playerCompanyCards.Count > 0)
            {
                // Only the first company card is built. It joins cardsCompany_desk alongside the
                // desk cards added by RecoverShowCards.
                GameObject card_desk = GameObject.Instantiate(prefab_card);
                StockpileCardManager card_manager = card_desk.GetComponent<StockpileCardManager>();
                card_manager.callback_click = ClickTheCard;
                card_manager.cardBean = playerBean.playerCompanyCards[0];
                DrawTheCard(card_desk);
                cardsCompany_desk.Add(card_desk);
                card_manager.state = StockpileCardManager.CardState.Front;
                card_manager.StartFront();
                card_desk.transform.SetParent(player.transform.GetChild(5).GetChild(0), false);
                // Another seat's card is hidden at the slot's origin. The local seat's card is
                // tweened over 0.2 s to the world position of myCompanyCardsPoint.
                if (seatNum != meSeat)
                {
                    card_desk.transform.gameObject.SetActive(false);
                    card_desk.transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    card_desk.transform.DOMove(myCompanyCardsPoint.transform.position, 0.2f);
                }
            }

            if (playerBean.playerForecastCards.Count > 0)
            {
                // The forecast card follows the same path as the company card, into slot 1 and
                // cardsForecast_desk, and is tweened to myForecastCardsPoint.
                GameObject card_desk = GameObject.Instantiate(prefab_card);
                StockpileCardManager card_manager = card_desk.GetComponent<StockpileCardManager>();
                card_manager.callback_click = ClickTheCard;
                card_manager.cardBean = playerBean.playerForecastCards[0];
                DrawTheCard(card_desk);
                cardsForecast_desk.Add(card_desk);
                card_manager.state = StockpileCardManager.CardState.Front;
                card_manager.StartFront();
                card_desk.transform.SetParent(player.transform.GetChild(5).GetChild(1), false);
                if (seatNum != meSeat)
                {
                    card_desk.transform.gameObject.SetActive(false);
                    card_desk.transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    card_desk.transform.DOMove(myForecastCardsPoint.transform.position, 0.2f);
                }
            }

            if (playerBean.playerStockCards.Count > 0)
            {
                for (int j = 0; j < playerBean.playerStockCards.Count; j++)
                {
                    GameObject card_desk = GameObject.Instantiate(prefab_card);
                    var card_manager = card_desk.GetComponent<StockpileCardManager>();
                    card_desk.transform.SetParent(player.transform.GetChild(5).GetChild(3), false);
                    card_manager.cardBean = playerBean.playerStockCards[j];
                    card_manager.state = StockpileCardManager.CardState.Front;
                    card_manager.StartFront();
                    card_manager.callback_click = ClickTheCard;
                    // Child 0 is set flat and child 1 is turned 90 degrees about Y, the same pair
                    // used everywhere a card is restored face up in this file.
                    card_desk.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                    card_desk.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                    DrawTheCard(card_desk);
                    // Only the local seat's stock cards get a drag callback. In the tutorial only
                    // the card with id 36 gets it, so the rest of that hand cannot be dragged.
                    if (seatNum == meSeat)
                    {//自己的底牌拖拽归位
                        if (mode == RunMode.Tutorial)
                        {
                            if (card_manager.cardBean.id == 36)
                            {//引导只有特定卡能拖拽
                                card_manager.dragCallBack = DragCard;
                            }
                        }
                        else
                        {
                            card_manager.dragCallBack = DragCard;
                        }
                        // A zero-length DOScale applies the 1.5 size at once. The layout is redone
                        // after each card, so the last call lays out the whole hand.
                        card_manager.transform.DOScale(new Vector3(1.5f, 1.5f), 0f);
                        resetStockpileCard(meSeat);
                    }
                    else
                    {
                        card_desk.transform.gameObject.SetActive(false);
                        card_desk.transform.localPosition = player.transform.position;
                    }
                }
            }

            if (playerBean.playerActionCards.Count > 0)
            {
                for (int j = 0; j < playerBean.playerActionCards.Count; j++)
                {
                    GameObject card_desk = GameObject.Instantiate(prefab_card);
                    var card_manager = card_desk.GetComponent<StockpileCardManager>();
                    card_manager.cardBean = playerBean.playerActionCards[j];
                    card_manager.state = StockpileCardManager.CardState.Front;
                    card_manager.StartFront();
                    card_desk.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                    card_desk.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                    DrawTheCard(card_desk);
                    // Local action cards get a click callback, the 1.5 size, and a fresh layout
                    // and action-card display after each card is added.
                    if (seatNum == meSeat)
                    {
                        card_manager.callback_click = ClickTheCard;
                        card_manager.transform.DOScale(new Vector3(1.5f, 1.5f), 0f);
                        resetStockpileCard(meSeat);
                        actionCardShow(meSeat);
                    }
                    else
                    {
                        card_desk.transform.gameObject.SetActive(false);
                        card_desk.transform.localPosition = player.transform.position;
                    }
                }
            }

            if (playerBean.playerStartActionCards.Count > 0)
            {
                // Start action cards are flagged as start cards, show their child 2, and get
                // click, drag and release callbacks whichever seat holds them.
                for (int j = 0; j < playerBean.playerStartActionCards.Count; j++)
                {
                    GameObject card_desk = GameObject.Instantiate(prefab_card);
                    var card_manager = card_desk.GetComponent<StockpileCardManager>();
                    card_manager.cardBean = playerBean.playerStartActionCards[j];
                    card_manager.isStartCard = true;
                    card_manager.transform.GetChild(2).gameObject.SetActive(true);
                    card_manager.callback_click = ClickTheCard;
                    card_manager.dragCallBack = DragCard;
                    card_manager.touchUpCallBack = touchUpCard;
                    card_manager.state = StockpileCardManager.CardState.Front;
                    card_manager.StartFront();
                    card_desk.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                    card_desk.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                    DrawTheCard(card_desk);
                    // The local seat's start cards are placed on the bidding layer as its last
                    // children, which is where resetMyStartActionCard looks for them. Other seats'
                    // start cards go hidden into slot 2.
                    if (seatNum == meSeat)
                    {
                        card_desk.transform.DOScale(new Vector3(1.5f, 1.5f), 0f);
                        card_desk.transform.SetParent(view_biddingLayer.transform, false);
                        card_desk.transform.SetAsLastSibling();
                        myStartFunctionCards.Add(card_desk);
                        // The position comes from the list size after the add, and that size
                        // counts cards added earlier too, since the list is not emptied here. The
                        // first card goes to (220, -300), the second to (350, -300), and any later
                        // card keeps its default position.
                        switch (myStartFunctionCards.Count)
                        {
                            case 1:
                                card_desk.transform.localPosition = new Vector3(220, -300);
                                break;
                            case 2:
                                card_desk.transform.localPosition = new Vector3(350, -300);
                                break;
                        }
                    }
                    else
                    {
                        card_desk.transform.SetParent(player.transform.GetChild(5).GetChild(2), false);
                        card_desk.transform.localPosition = player.transform.position;
                        card_desk.transform.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the cards tendered to each bidding area: bean j fills child 0 of area j at 1.5
        /// size. A card with isBack set is started face down and not drawn; any other card is
        /// started face up and drawn. A single layout pass runs after all areas are filled.
        /// </summary>
        private void RecoverBiddingLayerCards(List<Stockpile_biddingBean> biddingBeans)
        {
            for (int j = 0; j < biddingBeans.Count; j++)
            {
                //重构桌面
                if (biddingBeans[j].biddingCards.Count > 0)
                {
                    for (int k = 0; k < biddingBeans[j].biddingCards.Count; k++)
                    {
                        GameObject card_desk = GameObject.Instantiate(prefab_card);
                        var card_manager = card_desk.GetComponent<StockpileCardManager>();
                        card_manager.callback_click = ClickTheCard;
                        card_manager.cardBean = biddingBeans[j].biddingCards[k];
                        card_desk.transform.SetParent(biddingArea[j].transform.GetChild(0), false);
                        card_desk.transform.DOScale(new Vector3(1.5f, 1.5f), 0f);
                        if (card_manager.cardBean.isBack)
                        {
                            card_manager.state = StockpileCardManager.CardState.Back;
                            card_manager.StartBack();
                        }
                        else
                        {
                            card_manager.state = StockpileCardManager.CardState.Front;
                            card_manager.StartFront();
                            card_manager.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                            card_manager.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                            DrawTheCard(card_desk);
                        }
                    }
                }
            }

            resetBiddingLayerCardPosition();
        }

        /**
         * 恢复按钮显示状态
         */
        private void RecoverBiddingLayerButtons(List<Stockpile_biddingBean> biddingBeans)
        {
            // For beans 0 to 4, a recorded bid is copied as a new action bean into the matching
            // list, bidding0 to bidding4. A bean after index 4 still gets its button restored
            // below. A playerSeat of -1 means no bid, and that area is left untouched.
            for (int i = 0; i < biddingBeans.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        if (biddingBeans[0].playerSeat > -1)
                        {
                            Stockpile_PlayerActionBean restoredBid = new Stockpile_PlayerActionBean();
                            restoredBid.playerSeat = biddingBeans[0].playerSeat;
                            restoredBid.biddingMoney = biddingBeans[0].biddingMoney;
                            bidding0.Add(restoredBid);
                        }

                        break;
                    case 1:
                        if (biddingBeans[1].playerSeat > -1)
                        {
                            Stockpile_PlayerActionBean restoredBid = new Stockpile_PlayerActionBean();
                            restoredBid.playerSeat = biddingBeans[1].playerSeat;
                            restoredBid.biddingMoney = biddingBeans[1].biddingMoney;
                            bidding1.Add(restoredBid);
                        }

                        break;
                    case 2:
                        if (biddingBeans[2].playerSeat > -1)
                        {
                            Stockpile_PlayerActionBean restoredBid = new Stockpile_PlayerActionBean();
                            restoredBid.playerSeat = biddingBeans[2].playerSeat;
                            restoredBid.biddingMoney = biddingBeans[2].biddingMoney;
                            bidding2.Add(restoredBid);
                        }

                        break;
                    case 3:
                        if (biddingBeans[3].playerSeat > -1)
                        {
                            Stockpile_PlayerActionBean restoredBid = new Stockpile_PlayerActionBean();
                            restoredBid.playerSeat = biddingBeans[3].playerSeat;
                            restoredBid.biddingMoney = biddingBeans[3].biddingMoney;
                            bidding3.Add(restoredBid);
                        }

                        break;
                    case 4:
                        if (biddingBeans[4].playerSeat > -1)
                        {
                            Stockpile_PlayerActionBean restoredBid = new Stockpile_PlayerActionBean();
                            restoredBid.playerSeat = biddingBeans[4].playerSeat;
                            restoredBid.biddingMoney = biddingBeans[4].biddingMoney;
                            bidding4.Add(restoredBid);
                        }

                        break;
                }

                if (biddingBeans[i].playerSeat > -1)
                {//有人竞价
                    // clickPlayerSeat records who bid on the area; CancelSelfAction and
                    // RecoverGame's step-7 prompt read it.
                    biddingArea[i].GetComponent<StockpileBiddingManager>().clickPlayerSeat = biddingBeans[i].playerSeat;
                    var player = playerControls[biddingBeans[i].playerSeat];

                    int biddingIndex = -1;
                    // Maps the bid amount to its button: 0, 1, 3, 6, 10, 15, 20 and 25 become
                    // buttons 0 to 7, so a bid of 10 lights button 4. Any other amount leaves
                    // biddingIndex at -1.
                    switch (biddingBeans[i].biddingMoney)
                    {
                        case 0:
                            biddingIndex = 0;
                            break;
                        case 1:
                            biddingIndex = 1;
                            break;
                        case 3:
                            biddingIndex = 2;
                            break;
                        case 6:
                            biddingIndex = 3;
                            break;
                        case 10:
                            biddingIndex = 4;
                            break;
                        case 15:
                            biddingIndex = 5;
                            break;
                        case 20:
                            biddingIndex = 6;
                            break;
                        case 25:
                            biddingIndex = 7;
                            break;
                    }

                    Image valueBtn = biddingArea[i].transform.GetChild(1).GetChild(biddingIndex).GetComponent<Image>();
                    // A seated viewer sees its own bid with the last sprite in playerBtnBgSprite
                    // and other players' bids with the sprite at the bidder's index. A spectator
                    // sees every bid with the bidder's index.
                    if (meSeat > -1)
                    {
                        if (biddingBeans[i].playerSeat != meSeat)
                        {
                            valueBtn.sprite = playerBtnBgSprite[player.index];
                        }
                        else
                        {
                            valueBtn.sprite = playerBtnBgSprite[playerBtnBgSprite.Count - 1];
                        }
                    }
                    else
                    {
                        valueBtn.sprite = playerBtnBgSprite[player.index];
                    }
                }
            }
        }

        /**
     * 恢复对局数据和显示
    */
        public override void ResetTheGame()
        {
            // Outside the tutorial, the seat rotation is undone first so that each index equals
            // its seat number again.
            if (mode != RunMode.Tutorial)
            {
                ResetSelfSeat();
            }

            view_biddingLayer.SetActive(true);
            Text_gameHint.text = null;
            view_gameHint.transform.gameObject.SetActive(false);
            view_nowRound.transform.gameObject.SetActive(true);
            cardsLayer.transform.gameObject.SetActive(true);
            initNewRound();
            foreach (StockpilePlayerManager player in playerControls)
            {
                player.ResetPlayerControl();
            }

            // Every company value restarts at 5, and all six labels are rewritten to match.
            companyValue = new List<int>() {5, 5, 5, 5, 5, 5};
            for (int i = 0; i < companyValue.Count; i++)
            {
                comPanyValueLayer.transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>().text =
                    companyValue[i].ToString();
            }

            // Clears each player's slots (the single company and forecast cards, then every start
            // and stock card), resets money to 0, and redraws the player info.
            for (int i = 0; i < playerControls.Count; i++)
            {
                var thePlayer = playerControls[i];
                thePlayer.transform.GetChild(2).gameObject.SetActive(false);
                thePlayer.playerBean.money = 0;
                // Only the first child of slots 0 and 1 is destroyed, matching the single card
                // RefreshPlayerData places in each.
                if (thePlayer.transform.GetChild(5).GetChild(0).childCount > 0)
                {
                    Destroy(thePlayer.transform.GetChild(5).GetChild(0).GetChild(0).gameObject);
                }

                if (thePlayer.transform.GetChild(5).GetChild(1).childCount > 0)
                {
                    Destroy(thePlayer.transform.GetChild(5).GetChild(1).GetChild(0).gameObject);
                }

                if (thePlayer.transform.GetChild(5).GetChild(2).childCount > 0)
                {
                    // Destroy is deferred to the end of the frame, so childCount and the child
                    // indices stay fixed while this loop runs.
                    for (int j = 0; j < thePlayer.transform.GetChild(5).GetChild(2).childCount; j++)
                    {
                        Destroy(thePlayer.transform.GetChild(5).GetChild(2).GetChild(j).gameObject);
                    }
                }

                if (thePlayer.transform.GetChild(5).GetChild(3).childCount > 0)
                {
                    for (int j = 0; j < thePlayer.transform.GetChild(5).GetChild(3).childCount; j++)
                    {
                        Destroy(thePlayer.transform.GetChild(5).GetChild(3).GetChild(j).gameObject);
                    }
                }

                thePlayer.RefreshPlayerGameShowInfo();
            }

            ResetMessagesHolder();
        }

        /**
     * 玩家操作
     */
        private void PlayerAction(Stockpile_PlayerActionBean actionBean)
        {
            // The local player's own moves are already on screen, so the server echo is ignored. A
            // robot move made for this seat first undoes whatever the player had started; the seat's
            // recorded move in a replay, where the player starts nothing, only takes its start cards
            // back from the bidding layer at the tender. Both then play as the others' moves do.
            if (actionBean.playerSeat == meSeat)
            {
                if (actionBean.isrobot)
                {
                    CancelSelfAction();
                }
                else if (mode == RunMode.Replay)
                {
                    if (nowGameStep == 6)
                    {
                        resetMyStartActionCard();
                    }
                }
                else
                {
                    return;
                }
            }

            // Each handled step passes the whole action bean to its handler. Steps outside 6 to 9
            // fall through, and the action has no effect.
            switch (nowGameStep)
            {
                case 6:
                {//投标
                    moveCardToBiddingPosition(actionBean);
                    break;
                }
                case 7:
                {//竞价
                    playerBidding(actionBean);
                    break;
                }
                case 8:
                {//行动卡
                    playerPutActionCard(actionBean);
                    break;
                }
                case 9:
                {//出牌
                    playerPutStockpileCard(actionBean);
                    break;
                }
            }
        }

        /// <summary>
        /// Withdraws whatever the local player had started in the current step. Hints, the finish
        /// and confirm buttons and zoomed areas are cleared first, then the step's own undo runs.
        /// PlayerAction calls this before playing a robot move for the local seat.
        /// </summary>
        public override void CancelSelfAction()
        {
            view_gameHint.gameObject.SetActive(false);
            Text_gameHint.text = null;
            playerActionState = 0;
            Btn_FinishAction.transform.gameObject.SetActive(false);
            btn_comfirm.transform.gameObject.SetActive(false);
            recoverBiddingLayerScale();
            switch (nowGameStep)
            {
                case 6: //投标阶段，把投标的卡牌退回
                {
                    resetMyStartActionCard();
                    break;
                }
                case 7:
                {
                    //竞价阶段
                    if (checkCardView.transform.gameObject.activeInHierarchy)
                    {
                        // Returns the check view's cards to the last empty area, the same return
                        // that recoverBiddingLayerScale performs just above.
                        int resetIndex = -1;
                        for (int i = 0; i < biddingArea.Count; i++)
                        {
                            if (biddingArea[i].transform.GetChild (0).childCount == 0)
                            {
                                resetIndex = i;
                            }
                        }

                        if (resetIndex > -1)
                        {
                            for (int i = 0; i < checkCardsList.Count; i++)
                            {
                                checkCardsList[i].transform.SetParent(biddingArea[resetIndex].transform.GetChild(0),
                                    false);
                            }
                                
                            resetBiddingLayerCardPosition();
                            checkCardView.SetActive(false);
                            checkCardsList = new List<GameObject>();
                        }
                    }

                    // Every button of the area the player clicked is reset to the normal sprite.
                    if (click_biddingIndex > -1)
                    {
                        for (int i = 0; i < biddingArea[click_biddingIndex].transform.GetChild(1).childCount; i++)
                        {
                            biddingArea[click_biddingIndex].transform.GetChild(1).GetChild(i).GetComponent<Image>()
                                .sprite = btnBgNormalSprite;
                        }
                    }

                    // Each other area either has its recorded bid redrawn by
                    // resetBiddingAreaButton or, with no bid, all its buttons set back to normal.
                    // The clicked area is not visited again here.
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        var biddingManager = biddingArea[i].GetComponent<StockpileBiddingManager>();
                        if (i != click_biddingIndex)
                        {
                            if (biddingManager.clickPlayerSeat > -1)
                            {
                                resetBiddingAreaButton(i);
                            }
                            else
                            {
                                for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                                {
                                    biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Image>()
                                        .sprite = btnBgNormalSprite;
                                }
                            }
                        }
                    }

                    break;
                }
                case 8:
                {
                    view_chooseCompany.transform.gameObject.SetActive(false);
                    break;
                }
                case 9:
                {
                    // Each slot of the play panel that holds a card hands it back to the local
                    // seat's stock slot, and the hand is laid out again. The loop walks the slots
                    // rather than the moved cards, so its indices do not shift.
                    view_playCards.transform.gameObject.SetActive(false);
                    for (int i = 0; i < view_playCards.transform.GetChild(1).childCount; i++)
                    {
                        if (view_playCards.transform.GetChild(1).GetChild(i).childCount > 0)
                        {
                            view_playCards.transform.GetChild(1).GetChild(i).GetChild(0).gameObject.transform
                                .SetParent(playerControls[meSeat].transform.GetChild(5).GetChild(3), false);
                            resetStockpileCard(meSeat);
                        }
                    }

                    break;
                }
            }
        }

        /**
         * 投标阶段取消投标后重置牌
         */
        private void resetMyStartActionCard()
        {
            // A spectator has no start cards to take back.
            if (meSeat == -1)
            {
                return;
            }

            var thePlayer = playerControls[meSeat];
            for (int i = 0; i < biddingArea.Count; i++)
            {
                if (biddingArea[i].transform.GetChild(0).childCount > 0)
                {
                    // Each area's cards are walked from the end, because SetParent removes a card
                    // from the area and would shift the later indices in a forward loop.
                    for (int j = biddingArea[i].transform.GetChild(0).childCount - 1; j >= 0; j--)
                    {
                        var card_desk = biddingArea[i].transform.GetChild(0).GetChild(j).gameObject;
                        var card_Manager = card_desk.GetComponent<StockpileCardManager>();
                        for (int k = 0; k < thePlayer.playerBean.playerStartActionCards.Count; k++)
                        {
                            // Cards are matched to the local seat's start action cards by id, then
                            // returned face up to slot 2 and drawn again.
                            if (card_Manager.cardBean.id == thePlayer.playerBean.playerStartActionCards[k].id)
                            {
                                card_desk.transform.SetParent(
                                    thePlayer.transform.GetChild(5).GetChild(2), false);
                                card_Manager.state = StockpileCardManager.CardState.Front;
                                card_Manager.StartFront();
                                card_Manager.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                                card_Manager.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                                DrawTheCard(card_desk);
                            }
                        }
                    }
                }
            }

            // Up to two start cards still lying on the bidding layer are then moved back. Any
            // child past the count of bidding areas is taken as one, and the last child goes
            // first, since RefreshPlayerData appended these cards as the last siblings.
            for (int i = 0; i < 2; i++)
            {
                if (view_biddingLayer.transform.childCount > biddingArea.Count)
                {
                    var childIndex = view_biddingLayer.transform.childCount - 1;
                    var card_desk = view_biddingLayer.transform.GetChild(childIndex).gameObject;
                    var card_Manager = card_desk.GetComponent<StockpileCardManager>();
                    card_desk.transform.SetParent(
                        thePlayer.transform.GetChild(5).GetChild(2), false);
                    card_Manager.state = StockpileCardManager.CardState.Front;
                    card_Manager.StartFront();
                    card_Manager.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                    card_Manager.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                    DrawTheCard(card_desk);
                }
            }
        }
    }
}
