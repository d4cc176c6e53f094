/*
 * Drives the card animations and bookkeeping for a Stockpile round. First the local player places
 * the two start cards into bidding slots, and every player's two cards fly into the chosen slots.
 * Won slots are then paid out: cards move to hands, pay cards and bids are deducted, and hands are
 * re-laid out and sorted by card id. Company and forecast cards are then revealed one pair per
 * step, changing company values and paying dividends or handling bankruptcy and doubling. The
 * methods share scene state: biddingArea, playerControls indexed by seat, the hand container at
 * child path 5/3 of each player, and the minCompany, maxCompany and changeCompanyText fields that
 * are filled just before a counter coroutine starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;


namespace Stockpile
{

    public partial class StockpileGame : AlvaraBaseGameControl
    {
      /// <summary>
      /// Handles the release of a card the local player dragged. It snaps a start card to the
      /// nearest bidding slot, records which slot holds the face-up and face-down card, and shows
      /// the finish button once both cards are placed.
      /// </summary>
      private void touchUpCard(StockpileCardManager cardControl)
        {
            // Releases are ignored unless the local player is in action state 1.
            if (playerActionState != 1)
            {
                return;
            }
            // Only start cards in game step 6 are placed. Any other release changes nothing here.
            if (cardControl.isStartCard && nowGameStep == 6)
            {
                // The search for the nearest slot begins with slot 0. Distance is measured to each
                // slot's first child, which is the container the card is parented to, not to the
                // slot itself.
                GameObject biddingPos = biddingArea[0];
                GameObject btn_biddingArea = biddingPos.transform.GetChild(0).gameObject;
                for (int i = 0; i < biddingArea.Count; i++)
                {
                    if (i != 0)
                    {
                        GameObject otherBiddingPos = biddingArea[i];
                        GameObject otherBiddingBtn = otherBiddingPos.transform.GetChild(0).gameObject;

                        // A slot wins only when strictly closer, so on a tie the lower index is
                        // kept.
                        if (Vector2.Distance(otherBiddingBtn.transform.position, cardControl.transform.position) < Vector2.Distance(btn_biddingArea.transform.position, cardControl.transform.position))
                        {
                            btn_biddingArea = otherBiddingBtn;
                            biddingPos = otherBiddingPos;
                        }
                    }
                }
                // With worldPositionStays false, the card keeps its local coordinates relative to
                // the new parent, and the loop below places it.
                cardControl.transform.SetParent(btn_biddingArea.transform, false);
                // After this loop the card sits at the last index, x = -20 + (childCount - 1) *
                // 10. The loop also hides the card's child 2.
                for (int i = 0; i < btn_biddingArea.transform.childCount; i++)
                {
                    cardControl.transform.localPosition = new Vector3(-20 + i * 10, 0, 0);
                    cardControl.transform.GetChild(2).gameObject.SetActive(false);
                }
                    // Re-lays every slot's cards at x = -20 + k * 10, so a slot holding two cards
                    // shows them at -20 and -10.
                    for (int j = 0; j < biddingArea.Count; j++)
                    {
                        for (int k = 0; k < biddingArea[j].transform.GetChild(0).childCount; k++)
                        {
                            biddingArea[j].transform.GetChild(0).GetChild(k).localPosition = new Vector3(-20 + k * 10, 0, 0);
                        }
                    }
                StockpileBiddingManager biddingControl = biddingPos.GetComponent<StockpileBiddingManager>();
               
                StockpilePlayerManager player = playerControls[meSeat];
                // The slot of a face-up card is kept in fontCardIndex and its id in fontCardId.
                if (cardControl.state == StockpileCardManager.CardState.Front)
                {
                    fontCardIndex = biddingControl.biddingIndex;
                    fontCardId = cardControl.cardBean.id;
                    // If the bidding layer still has more children than there are slots, it counts
                    // the last child as the other start card, which is still loose. That card is
                    // flipped face down, so placing the face-up card leaves the remaining card
                    // face down.
                    if (view_biddingLayer.transform.childCount > biddingArea.Count)
                    {
                        StockpileCardManager backCtrl = view_biddingLayer.transform.GetChild(view_biddingLayer.transform.childCount - 1).gameObject.GetComponent<StockpileCardManager>();
                        backCtrl.state = StockpileCardManager.CardState.Back;
                        backCtrl.StartBack();
                    }
                }
                // This check runs after the flip above, so it only matches a card that was already
                // face down when released.
                if (cardControl.state == StockpileCardManager.CardState.Back)
                {
                    backCardIndex = biddingControl.biddingIndex;
                    backCardId = cardControl.cardBean.id;
                }
                // When the layer's child count equals the slot count, no loose start card is left
                // and the action can be finished.
                if (view_biddingLayer.transform.childCount == biddingArea.Count)
                {
                    Btn_FinishAction.SetActive(true);

                    // In tutorial mode the guide is moved on: arrow pages 0 and 2 under guideView
                    // path 0/2/0 are hidden and page 1 is shown.
                    if (mode == RunMode.Tutorial)
                    {
                        //隐藏竞标区教学箭头页面
                        guideView.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(
                            0).transform.gameObject.SetActive(false);
                        guideView.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(
                            1).transform.gameObject.SetActive(true);
                        guideView.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(
                            2).transform.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the local player's start cards back into the bidding layer face up at 1.5 scale,
        /// ready to be dragged again.
        /// </summary>
        private void resetMyStartActionCardsPosition()
        {
            for (int i = 0; i < myStartFunctionCards.Count; i++)
            {
                GameObject card=myStartFunctionCards[i];
                StockpileCardManager cardMgr=card.GetComponent<StockpileCardManager>();
                // A zero-duration DOScale sets the scale at once. The 2D vector leaves z at 0.
                cardMgr.transform.DOScale(new Vector3(1.5f,1.5f), 0);
                cardMgr.transform.SetParent(view_biddingLayer.transform, false);
                // Moving to the last sibling draws the card above the slots that share the layer.
                cardMgr.transform.SetAsLastSibling();
                cardMgr.state = StockpileCardManager.CardState.Front;
                cardMgr.StartFront();
                // Child 0 is turned flat and child 1 is turned 90 degrees edge-on, so only one
                // face of the card can be seen.
                cardMgr.transform.GetChild(0).rotation = Quaternion.Euler(0,0,0);
                cardMgr.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                DrawTheCard(card);
                // Only the first two cards get fixed spots, at (220,-300) and (350,-300). Any
                // further cards keep the position they already have.
                switch (i)
                {
                    case 0:
                        cardMgr.transform.localPosition =new Vector3(220,-300);
                        break;
                    case 1:
                        cardMgr.transform.localPosition = new Vector3(350,-300);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Replays one player's bid: the two cards in the player's container at 5/2 fly to the
        /// slots named in actionBean. The card whose id matches backCardId goes to backCardIndex
        /// face down, and the other goes to fontCardIndex.
        /// </summary>
        private void moveCardToBiddingPosition(Stockpile_PlayerActionBean actionBean)
        {
            audioPlayer.playSound(Sound_otherMoveCardBidding);
            StockpilePlayerManager playerManager=playerControls[actionBean.playerSeat];
           
            // Exactly two cards are read, so the container must hold at least two children or
            // GetChild throws.
            for (int i = 0; i < 2; i++)
            {
                // Each card stops being a start card, so touchUpCard will no longer place it.
                GameObject card=playerManager.transform.GetChild(5).GetChild(2).GetChild(i).gameObject;
                StockpileCardManager cardManager=card.GetComponent<StockpileCardManager>();
                cardManager.isStartCard = false;
                // Any card whose id is not backCardId takes the face-up path, even if neither card
                // matches.
                if (cardManager.cardBean.id == actionBean.backCardId)
                {
                    cardManager.state = StockpileCardManager.CardState.Back;//背景
                    cardManager.StartBack();
                    cardManager.transform.gameObject.SetActive(true);
                    // Reparenting waits until the 1.2 s move ends. Only then does the card take x
                    // = -25 + (count - 1) * 10 inside the slot's container.
                    cardManager.transform.DOMove(biddingArea[actionBean.backCardIndex].transform.position, 1.2f).onComplete = () =>
                    {
                        cardManager.transform.SetParent(biddingArea[actionBean.backCardIndex].transform.GetChild(0), false);
                        for (int j = 0; j < biddingArea[actionBean.backCardIndex].transform.GetChild(0).childCount; j++)
                        {
                            cardManager.transform.localPosition = new Vector3(-25 + j * 10, 0, 0);
                        }

                    };
                    // Cards of other seats are grown to 1.5 over 0.1 s to match the local cards,
                    // which were already scaled to 1.5 in resetMyStartActionCardsPosition.
                    if (actionBean.playerSeat != meSeat)
                        cardManager.transform.DOScale(new Vector3(1.5f, 1.5f), 0.1f);
                    // The slot's biddingCards list is updated at once, before the tween ends and
                    // before the card becomes a child of the slot.
                    biddingArea[actionBean.backCardIndex].GetComponent<StockpileBiddingManager>().biddingCards.Add(card);

                }
                else
                {
                    cardManager.transform.gameObject.SetActive(true);
                    cardManager.transform.DOMove(biddingArea[actionBean.fontCardIndex].transform.position, 1.2f).onComplete = () =>
                    {
                        cardManager.transform.SetParent(biddingArea[actionBean.fontCardIndex].transform.GetChild(0), false);
                        for (int j = 0; j < biddingArea[actionBean.fontCardIndex].transform.GetChild(0).childCount; j++)
                        {
                            cardManager.transform.localPosition = new Vector3(-25 + j * 10, 0, 0);
                        }

                    };
                    if (actionBean.playerSeat != meSeat)
                        cardManager.transform.DOScale(new Vector3(1.5f, 1.5f), 0.1f);
                    biddingArea[actionBean.fontCardIndex].GetComponent<StockpileBiddingManager>().biddingCards.Add(card);
                }

                // Clicks on the placed cards are routed to ClickTheCard.
                cardManager.callback_click = ClickTheCard;
            }
            // This runs right away, while the new cards are still moving, so it only re-lays cards
            // already in the slots. Each moving card places itself when its tween ends.
            resetBiddingLayerCardPosition();
        }
        /// <summary>
        /// Spaces the cards of every slot container 10 units apart from x = -25. For example, three
        /// cards sit at -25, -15 and -5.
        /// </summary>
        private void resetBiddingLayerCardPosition()
        {
            for (int i = 0; i < biddingArea.Count; i++)
            {
                for (int j = 0; j < biddingArea[i].transform.GetChild(0).childCount; j++)
                {
                    // Local position in the container is reset; y and z are forced to 0.
                    biddingArea[i].transform.GetChild(0).GetChild(j).gameObject.transform.localPosition = new Vector3(-25 + j * 10,
                                    0,
                                    0);
                }
            }
        }
        /// <summary>
        /// Settles the bidding. For each entry, every card in the won slot goes to the winning
        /// seat, stock and action cards are recorded in that player's bean, pay cards and the bid
        /// are deducted, and the loss is shown.
        /// </summary>
        private void playerReceiveCardFromBiddingArea(List<Stockpile_biddingBean> bean)
        {
            audioPlayer.playSound(Sound_biddingDeal);
            int oldMoney = 0;
            int newMoney = 0;
            // The bidding layer's scale is restored before the cards are animated out of it.
            recoverBiddingLayerScale();
            for (int i = 0; i < bean.Count; i++)
            {
                StockpilePlayerManager playerManager = playerControls[bean[i].playerSeat];
                oldMoney = playerManager.playerBean.money;
                // Cards leave the slot container only in tween callbacks, so childCount does not
                // change while this loop runs.
                for (int j = 0; j < biddingArea[bean[i].biddingIndex].transform.GetChild(0).childCount; j++)
                {
                    GameObject card = biddingArea[bean[i].biddingIndex].transform.GetChild(0).GetChild(j).gameObject;
                    StockpileCardManager cardManager = card.GetComponent<StockpileCardManager>();
                    cardManager.callback_click = ClickTheCard;
                    cardManager.cardBean.isBack = false;
                    // Type 1 is a stock card and type 3 an action card. Type 2 is not stored; it
                    // is handled as a payment below.
                    switch (cardManager.cardBean.type)
                    {
                        case 1:
                            playerManager.playerBean.playerStockCards.Add(cardManager.cardBean);
                            break;
                        case 3:
                            playerManager.playerBean.playerActionCards.Add(cardManager.cardBean);
                            playerManager.actionCards_player.Add(card);
                            break;
                    }
                    // A type 2 card costs payNum coins, for payNum 1 to 3. Other payNum values
                    // cost nothing.
                    if (cardManager.cardBean.type == 2)
                    {
                        // The counter coroutine animates from minCompany to maxCompany on
                        // changeCompanyText. These shared fields are overwritten by every later
                        // start.
                        minCompany = playerManager.playerBean.money;
                        switch (cardManager.cardBean.payNum)
                        {
                            case 1:
                                playerManager.playerBean.money--;
                                break;
                            case 2:
                                playerManager.playerBean.money -= 2;
                                break;
                            case 3:
                                playerManager.playerBean.money -= 3;
                                break;
                        }
                        maxCompany = playerManager.playerBean.money;
                        changeCompanyText = playerManager.text_score;
                        StartCoroutine(ChangePlayerScore());
                        audioPlayer.playSound(Sound_coinCost);
                    }
                    // The local player's cards fly to the hand point and stay visible. Cards of
                    // other seats fly to the player and are hidden.
                    if (playerManager.playerBean.seatNum == meSeat)
                    {
                        // When the card lands it is moved into the hand container at 5/3 and shown
                        // face up.
                        card.transform.DOMove(myHandCardsPoint.transform.position, 0.8f).onComplete = () =>
                        {
                            audioPlayer.playSound(Sound_cardUnfold);

                            card.transform.SetParent(playerManager.transform.GetChild(5).GetChild(3), false);


                            cardManager.state = StockpileCardManager.CardState.Front;
                            cardManager.StartFront();
                            cardManager.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                            cardManager.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                            if (cardManager.cardBean.type == 2)
                            {
                                // A pay card is shown large at this object's position, shrunk
                                // away, destroyed, and followed by a coin animation to the bank.
                                Sequence dividendCardSeq = DOTween.Sequence();
                                dividendCardSeq.Append(card.transform.DOMove(transform.position, 0.5f));
                                dividendCardSeq.Join(card.transform.DOScale(1.5f, 0.5f));
                                dividendCardSeq.AppendInterval(0.5f);
                                dividendCardSeq.Append(card.transform.DOScale(0, 0.3f));
                                dividendCardSeq.onComplete = () =>
                                {
                                    Destroy(card);
                                    sendMoneyToBank(meSeat);
                                };
                            }
                            // This leaves the card at hand x + 30 * (childCount - 1).
                            // resetStockpileCard below lays out the whole hand again anyway.
                            for (int m = 0; m < playerManager.transform.GetChild(5).GetChild(3).childCount; m++)
                            {
                                card.transform.localPosition = new Vector3(myHandCardsPoint.transform.localPosition.x + 30 * m,
                                    myHandCardsPoint.transform.localPosition.y, 0);
                            }

                            if (cardManager.cardBean.type == 1)
                            {
                                cardManager.dragCallBack = DragCard;
                            }

                            // This runs once for each landing card, so the hand is re-sorted after
                            // each arrival.
                            resetStockpileCard(meSeat);
                        };
                    }
                    else//如果不是我添加卡牌
                    {
                        // For another seat, the card is only moved under the player and hidden; a
                        // pay card is destroyed and its coins are sent to the bank.
                        card.transform.DOMove(playerManager.transform.position, 0.8f).onComplete = () =>
                        {
                            card.transform.SetParent(playerManager.transform.GetChild(5).GetChild(3), false);


                            cardManager.state = StockpileCardManager.CardState.Front;
                            cardManager.StartFront();
                            cardManager.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                            cardManager.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                            if (cardManager.cardBean.type == 2)
                            {

                                Destroy(card);
                                sendMoneyToBank(playerManager.playerBean.seatNum);
                            }
                            // This also runs after Destroy, which is valid because Unity removes
                            // the object only at the end of the frame.
                            card.transform.gameObject.SetActive(false);

                        };

                    }
                }
                // minCompany is taken after the pay-card deduction, so this counter animates only
                // the bid amount.
                minCompany = playerManager.playerBean.money;
                playerManager.playerBean.money -= bean[i].biddingMoney;
                newMoney = playerManager.playerBean.money;


                if (bean[i].biddingMoney > 0)
                {
                    sendMoneyToBank(playerManager.playerBean.seatNum);
                }

                maxCompany = playerManager.playerBean.money;
                changeCompanyText = playerManager.text_score;
                StartCoroutine(ChangePlayerScore());
                playerManager.RefreshPlayerGameShowInfo();
                // oldMoney was read before the card loop, so the popup shows pay cards plus the
                // bid. For example, money 10, a payNum 2 card and a bid of 3 leave 5, and "-5" is
                // shown.
                if (oldMoney - newMoney > 0)
                {
                    playerManager.transform.GetChild(7).gameObject.SetActive(true);
                    playerManager.transform.GetChild(7).GetComponent<Text>().text = "-" + (oldMoney - newMoney).ToString();
                    Invoke("hideAddMoney", 2);
                }
            }
            // The bidding layer starts to hide 1.5 s after the whole settlement has been queued.
            Invoke("hideBiddingLayer", 1.5f);
        }
        /// <summary>
        /// Shrinks the bidding layer to zero over 2 s, then restores its scale at once and
        /// deactivates it, so it appears at full size the next time it is enabled.
        /// </summary>
        private void hideBiddingLayer()
        {
            Sequence biddingHideSeq = DOTween.Sequence();
            biddingHideSeq.Append(view_biddingLayer.transform.DOScale(new Vector3(0, 0), 2));
            biddingHideSeq.onComplete = () =>
            {
                view_biddingLayer.transform.DOScale(new Vector3(1, 1), 0);
                view_biddingLayer.transform.gameObject.SetActive(false);
            };
        }
        /// <summary>
        /// For a seat that holds action cards, brings each type 3 card in the hand container to the
        /// front and turns on its child 2.
        /// </summary>
        private void actionCardShow(int seat)
        {
            StockpilePlayerManager playerManager = playerControls[seat];
            if (playerManager.playerBean.playerActionCards.Count > 0)
            {
                for (int i=0;i< playerManager.transform.GetChild(5).GetChild(3).childCount;i++)
                {
                    StockpileCardManager cardManager = playerManager.transform.GetChild(5).GetChild(3).GetChild(i).GetComponent<StockpileCardManager>();
                    if (cardManager.cardBean.type == 3)
                    {
                        cardManager.transform.SetAsLastSibling();
                        cardManager.transform.GetChild(2).gameObject.SetActive(true);                    
                    }
                }
            }
        }
        /// <summary>
        /// Lays out a seat's hand container in a row from myHandCardsPoint, then sorts it by
        /// ascending card id. The x offset comes from the local hand point even for other seats.
        /// </summary>
        private void resetStockpileCard(int seat)
        {
            StockpilePlayerManager playerManager = playerControls[seat];
            if (playerManager.transform.GetChild(5).GetChild(3).childCount > 0)
            {
                // Spacing is 40 only for the local player in step 9 while acting; in every other
                // case it is 30.
                if (seat == meSeat&&nowGameStep== 9 && playerActionState == 1)
                {
                    for (int i = 0; i < playerManager.transform.GetChild(5).GetChild(3).childCount; i++)
                    {
                        GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(i).gameObject;
                        DrawTheCard(card);
                        card.GetComponent<StockpileCardManager>().transform.localPosition = new Vector3(myHandCardsPoint.transform.localPosition.x + 40 * i, myHandCardsPoint.transform.localPosition.y);
                    }
                }
                else
                {
                    for (int i = 0; i < playerManager.transform.GetChild(5).GetChild(3).childCount; i++)
                    {
                        GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(i).gameObject;
                        DrawTheCard(card);
                        card.GetComponent<StockpileCardManager>().transform.localPosition = new Vector3(myHandCardsPoint.transform.localPosition.x + 30 * i, myHandCardsPoint.transform.localPosition.y);
                    }
                }

                Vector3 temp = Vector3.zero;
                int tempIndex = -1;
                // The bubble sort swaps both local positions and sibling indices, so slots and
                // drawing order both end in id order. For example, ids 5 and 2 at x 0 and 30 end
                // with id 2 first, at 0.
                for (int i = 0; i < playerManager.transform.GetChild(5).GetChild(3).childCount - 1; i++)
                {
                    for (int j = 0; j < playerManager.transform.GetChild(5).GetChild(3).childCount - 1 - i; j++)
                    {
                        GameObject card1 = playerManager.transform.GetChild(5).GetChild(3).GetChild(j).gameObject;
                        GameObject card2 = playerManager.transform.GetChild(5).GetChild(3).GetChild(j + 1).gameObject;
                        if (card1.GetComponent<StockpileCardManager>().cardBean.id
                            > card2.GetComponent<StockpileCardManager>().cardBean.id)
                        {
                            // Position and sibling index are swapped together. If only positions
                            // changed, the draw order would no longer follow the row.
                            temp = card1.transform.localPosition;
                            card1.transform.localPosition = card2.transform.localPosition;
                            card2.transform.localPosition = temp;

                            tempIndex = card1.transform.GetSiblingIndex();
                            card1.transform.SetSiblingIndex(card2.transform.GetSiblingIndex());
                            card2.transform.SetSiblingIndex(tempIndex);
                        }
                    }
                }

            }
        }
      
        /// <summary>
        /// Maps a raw company value back into the playing range after a change. A value of 0 or
        /// less becomes 5, 11 becomes 6, a value above 11 becomes value - 5, and 1 to 10 stay as
        /// they are.
        /// </summary>
        private int showCompanyValue(int value)
        {
            if (value <= 0)
            {
                return 5;
            }
            else if (value > 11)
            {
              // For example, 13 gives 13 - 11 + 6 = 8, and 12 gives 7.
              return value-11+6;
            }
            else if (value == 11)
            {
                return 6;
            }
            else
            {
                return value;
            }
        }
        /// <summary>
        /// Reveals the company and forecast cards one pair per call, applies each forecast, and
        /// schedules itself again 1 s after the animation. After six pairs it starts the next round
        /// instead.
        /// </summary>
        private void companyForecastCardsShow()
        {
            // Six pairs have been shown, so showNum is reset and a new round begins with a hint.
            if (showNum == 6)
            {
                view_playCards.transform.gameObject.SetActive(false);
                showNum = 0;
                initNewRound();
                view_gameHint.gameObject.SetActive(true);
                // The hint depends on nowGameRound - 1: above 0 it shows the rounds left, 0
                // announces the last round, and below 0 announces the final settlement.
                if ((nowGameRound - 1) > 0)
                {
                    Text_gameHint.text = "游戏还剩下" + (nowGameRound - 1) + "回合";
                }
                else if((nowGameRound - 1) ==0)      
                {
                    Text_gameHint.text = "最后一回合开始！";
                }
                else
                {
                    Text_gameHint.text = "游戏结束，开始进行结算";
                }
                Invoke("hideGameHint", 4);
                // In replay mode, the next replay message is run after 2 s, while the 4 s hint is
                // still on screen.
                if (mode == RunMode.Replay)
                    Invoke("InvokeRunNextReplayMsg", 2);
            }
            else
            {
                clearPutCardsView();
                audioPlayer.playSound(Sound_showInformationCards);
                view_playCards.SetActive(true);
                view_putCardsTitle.text = "展示公司卡及预测卡";
                // cardsCompany_desk and cardsForecast_desk are read by the same index, so both
                // lists must hold at least six entries.
                GameObject companyCard = cardsCompany_desk[showNum];
                GameObject forecastCard = cardsForecast_desk[showNum];
                companyCard.SetActive(true);
                forecastCard.SetActive(true);
                StockpileCardManager companyCardManager = companyCard.GetComponent<StockpileCardManager>();
                StockpileCardManager forecastCardManager = forecastCard.GetComponent<StockpileCardManager>();

                companyCard.transform.SetParent(view_playCards.transform, true);
                forecastCard.transform.SetParent(view_playCards.transform, true);
                // Company card to anchor 2 and forecast card to anchor 3 of view_playCards, each
                // grown to 2 over 0.5 s, held for 0.8 s, then shrunk together. That makes 2.3 s
                // before the forecast is applied.
                Sequence seq = DOTween.Sequence();
                seq.Append(companyCard.transform.DOMove(view_playCards.transform.GetChild(2).position, 0.5f));
                seq.Join(companyCard.transform.DOScale(2, 0.5f));

                seq.Append(forecastCard.transform.DOMove(view_playCards.transform.GetChild(3).position, 0.5f));
                seq.Join(forecastCard.transform.DOScale(2, 0.5f));

                seq.AppendInterval(0.8f);
                seq.Append(companyCard.transform.DOScale(0, 0.5f));
                seq.Join(forecastCard.transform.DOScale(0, 0.5f));

                // The forecast is applied only once both cards are gone, and showNum moves on here
                // rather than at the start of the call.
                seq.onComplete = () =>
                {
                    Destroy(companyCard);
                    Destroy(forecastCard);
                    showNum++;
                    // company is 1-based, so company 1 is companyValue[0]. Types 1, 2 and 3 raise
                    // the value by 1, 2 and 4; types 5 and 6 lower it by 2 and 3; type 4 pays
                    // dividends and leaves the value unchanged.
                    minCompany = companyValue[companyCardManager.cardBean.company - 1];
                    switch (forecastCardManager.cardBean.forecastType)
                    {
                        case 1:
                            companyValue[companyCardManager.cardBean.company - 1] += 1;
                            break;
                        case 2:
                            companyValue[companyCardManager.cardBean.company - 1] += 2;
                            break;
                        case 3:
                            companyValue[companyCardManager.cardBean.company - 1] += 4;
                            break;
                        case 4:
                            //展示对应公司股票
                            for (int i = 0; i < playerControls.Count; i++)
                            {
                                // Type 4 reveals other seats' hand cards of this company. The
                                // local hand is skipped.
                                if (playerControls[i].playerBean.seatNum != meSeat &&playerControls[i].transform.GetChild(5).GetChild(3).childCount>0)
                                {
                                    for (int j = 0; j < playerControls[i].transform.GetChild(5).GetChild(3).childCount; j++)
                                    {
                                        GameObject card=playerControls[i].transform.GetChild(5).GetChild(3).GetChild(j).gameObject;
                                        if(card.GetComponent<StockpileCardManager>().cardBean.company== companyCardManager.cardBean.company)
                                        {
                                            card.transform.gameObject.SetActive(true);//展示其他玩家该变量支持的股份
                                        }
                                    }
                                }
                            }
                            //重新整理股份位置
                            for(int i=0;i<playerControls.Count;i++)
                                if (playerControls[i].playerBean.seatNum != meSeat)
                                    resetDividendCards(playerControls[i]);
                            //给持股人分红
                            for (int p = 0; p < playerControls.Count; p++)
                            {
                                // Each stock card of the company in any player's bean sends a coin
                                // that pays 2, or 4 for a double card, when it arrives.
                                // playerManager and cardBean are declared inside the loops, so
                                // each callback credits its own player and card.
                                StockpilePlayerManager playerManager = playerControls[p];
                                for (int j = 0; j < playerManager.playerBean.playerStockCards.Count; j++)
                                {
                                    Stockpile_CardBean cardBean = playerManager.playerBean.playerStockCards[j];
                                    if (cardBean.company == companyCardManager.cardBean.company)
                                    {
                                        GameObject money = GameObject.Instantiate(prefab_money);
                                        money.transform.SetParent(gameObject.transform, false);
                                        money.transform.localPosition = moneyStartPoint.transform.localPosition;

                                        Sequence sq = DOTween.Sequence();
                                        sq.Append(money.transform.DOMove(playerControls[p].transform.position, 0.5f));
                                        sq.AppendInterval(0.5f);
                                        // The payment waits for the 0.5 s flight and the 0.5 s
                                        // pause, so money is added after the value counter starts.
                                        sq.onComplete = () =>
                                        {
                                            Destroy(money);
                                            playerManager.playerBean.money += 2;
                                            if (cardBean.isDouble)
                                            {
                                                playerManager.playerBean.money += 2;
                                            }
                                            playerManager.RefreshPlayerGameShowInfo();
                                            audioPlayer.playSound(Sound_coinAdd);
                                        };
                                    }
                                }
                            }
                            break;
                        case 5:
                            companyValue[companyCardManager.cardBean.company - 1] -= 2;
                            break;
                        case 6:
                            companyValue[companyCardManager.cardBean.company - 1] -= 3;
                            break;
                    }
                    // maxCompany is the new raw value before clamping, so the counter runs to the
                    // raw result, not the mapped one.
                    maxCompany = companyValue[companyCardManager.cardBean.company - 1];
                    changeCompanyText = comPanyValueLayer.transform.GetChild(companyCardManager.cardBean.company - 1).GetChild(0).GetChild(0).GetComponent<Text>();
                    StartCoroutine(ChangeTextValue());

                    //股价小于等于0
                    for (int i = 0; i < companyValue.Count; i++)
                    {
                        // Every company is checked on each step, not only the one just shown.
                        // Bankruptcy, at 0 or below, removes that company's stock cards from every
                        // bean, destroys the local player's copies and reveals other seats'
                        // copies.
                        if (companyValue[i] <= 0)
                        {
                            //刷新该公司股票状态
                            view_gameHint.transform.gameObject.SetActive(true);
                            Invoke("hideGameHint", 1.5f);
                            // Indices 0 to 5 each have their own bankruptcy message. Any other
                            // index leaves the previous text.
                            switch (i)
                            {
                                case 0:
                                    Text_gameHint.text = "人工智能破产，玩家弃掉该股票！";
                                    break;
                                case 1:
                                    Text_gameHint.text = "移动支付破产，玩家弃掉该股票！";
                                    break;
                                case 2:
                                    Text_gameHint.text = "物联网破产，玩家弃掉该股票！";
                                    break;
                                case 3:
                                    Text_gameHint.text = "新能源破产，玩家弃掉该股票！";
                                    break;
                                case 4:
                                    Text_gameHint.text = "大数据破产，玩家弃掉该股票！";
                                    break;
                                case 5:
                                    Text_gameHint.text = "新零售破产，玩家弃掉该股票！";
                                    break;
                            }
                            // Cards of the company are removed from playerStockCards here but stay
                            // in the hand container.
                            for (int j = 0; j < playerControls.Count; j++)
                            {
                                StockpilePlayerManager playerManager = playerControls[j];
                                if (playerManager.transform.GetChild(5).GetChild(3).childCount > 0)
                                {
                                    for (int k = 0; k < playerManager.transform.GetChild(5).GetChild(3).childCount; k++)
                                    {
                                        GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(k).gameObject;
                                        StockpileCardManager cardMgr = card.GetComponent<StockpileCardManager>();
                                        if ((cardMgr.cardBean.company - 1) == i)
                                        {
                                            playerManager.playerBean.playerStockCards.Remove(cardMgr.cardBean);
                                            if (playerManager.playerBean.seatNum == meSeat)
                                            {
                                                if (card != null)
                                                {
                                                    // Destroy is deferred to the end of the frame, so
                                                    // childCount is stable while k walks the container.
                                                    GameObject.Destroy(card);
                                                }
                                            }
                                            else
                                            {
                                                card.transform.gameObject.SetActive(true);
                                            }
                                            Debug.Log("展示阶段本地" + playerManager.playerBean.nickname + "抛出" + (i));
                                            Debug.Log("展示阶段本地" + playerManager.playerBean.nickname + "剩余" + (playerManager.playerBean.playerStockCards.Count));
                                        }
                                    }
                                }
                            }
                        }
                        // At 11 or more the company's stock cards level up. A card that is already
                        // double pays the local owner 10. A single card becomes double for the
                        // local player, while other seats' cards are only revealed. Other seats
                        // are then laid out again with resetYetDividendCards.
                        if (companyValue[i] >= 11)
                        {
                            //刷新该公司股票状态
                            for (int j=0;j< playerControls.Count;j++)
                            {
                                StockpilePlayerManager playerManager=playerControls[j];
                                if(playerManager.transform.GetChild(5).GetChild(3).childCount > 0)
                                {
                                    for (int k = 0; k < playerManager.transform.GetChild(5).GetChild(3).childCount; k++)
                                    {
                                        GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(k).gameObject;
                                        StockpileCardManager cardMgr = card.GetComponent<StockpileCardManager>();
                                        if((cardMgr.cardBean.company - 1) == i)
                                        {
                                             // Only the local player's card is set to double or
                                             // paid here. For other seats the card is only made
                                             // visible and redrawn.
                                             if(cardMgr.cardBean.isDouble)
                                            {
                                                if (playerManager.playerBean.seatNum == meSeat)
                                                {
                                                    playerManager.playerBean.money += 10;
                                                    sendMoneyToPlayer(meSeat);
                                                    playerManager.RefreshPlayerGameShowInfo();
                                                }
                                                else
                                                {
                                                    card.transform.gameObject.SetActive(true);
                                                }
                                            }
                                            else
                                            {
                                                if (playerManager.playerBean.seatNum == meSeat)
                                                {
                                                    cardMgr.cardBean.isDouble = true;
                                                }
                                                else
                                                {
                                                    card.transform.gameObject.SetActive(true);
                                                }
                                            }
                                            DrawTheCard(card);
                                        }
                                    }
                                }
                            }

                            //重新整理股份位置
                            for (int j = 0; j < playerControls.Count; j++)
                                if (playerControls[j].playerBean.seatNum != meSeat)
                                    resetYetDividendCards(playerControls[j]);
                        }
                        // The bankrupt test is repeated after the level-up block so the broken
                        // cards of other seats are laid out again. This still sees the raw value,
                        // because clamping comes next.
                        if (companyValue[i] <= 0)
                        {
                            //重新整理股份位置
                            for (int j = 0; j < playerControls.Count; j++)
                                if (playerControls[j].playerBean.seatNum != meSeat)
                                    resetBrokenCards(playerControls[j]);
                        }
                        // Clamping comes last, so each of the checks above saw the raw value. For
                        // example, a raw 13 is reported as 8.
                        companyValue[i] = showCompanyValue(companyValue[i]);
                    }  
                    // A spectator (meSeat -1) has no hand of its own to lay out.
                    if (meSeat > -1)
                        resetStockpileCard(meSeat);
                    // Schedules the next pair. The round ends once showNum reaches 6.
                    Invoke("companyForecastCardsShow", 1);
                };
            }
        }
        /// <summary>
        /// Hides the hint view and clears its text so a later hint does not show old text.
        /// </summary>
        private void hideGameHint()
        {
            view_gameHint.gameObject.SetActive(false);
            Text_gameHint.text = null;
        }
        /// <summary>
        /// Lays out another player's visible hand cards in a row from the anchor at 5/4, then hides
        /// that player's cards after 1.2 s.
        /// </summary>
        private void resetDividendCards(StockpilePlayerManager playerManager)
        {
            List<GameObject> cards = new List<GameObject>();
            for (int i = 0; i < playerManager.transform.GetChild(5).GetChild(3).childCount; i++)
            {
                GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(i).gameObject;
                // Only active cards are laid out, so the cards revealed for a dividend form the
                // row.
                if (card.activeInHierarchy)
                {
                    cards.Add(card);
                }
            }
            if (cards.Count > 0)
            {
                for (int i = 0; i < cards.Count; i++)
                {
                    cards[i].transform.DOScale(new Vector3(0.8f, 0.8f), 0);
                    // Seats with index 1 or 3 lay cards out leftward, 75 units per card, and all
                    // others rightward; y is fixed at -70. For example, the third card sits at
                    // anchor x ± 150.
                    if (playerManager.index == 1 || playerManager.index == 3)
                    {
                        cards[i].transform.localPosition = new Vector3(playerManager.transform.GetChild(5).GetChild(4).localPosition.x - i * 75,
                        -70);
                    }
                    else
                    {
                        cards[i].transform.localPosition = new Vector3(playerManager.transform.GetChild(5).GetChild(4).localPosition.x + i * 75,
                        -70);
                    }
                }
            }
            // Each call schedules another hideOtherPlayerCards, so a dividend step queues one hide
            // per other player.
            Invoke("hideOtherPlayerCards", 1.2f);
        }

    }
}
