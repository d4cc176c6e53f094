/*
 * Runs the between-round and settlement steps of the stock card game on top of the partial game
 * controller's shared state: seat list, bidding areas, card layers and per-company lists.
 * initNewRound clears that state at the start of each round. showPlayerStockpileCards and
 * cardsFlyToCardStartPoint then chain coroutines seat by seat and card by card to pay each stock
 * card's company value. showShareHolderView pays major-shareholder bonuses company by company. The
 * public click handlers take the local player's bid amount and up/down company picks. The DOTween
 * coin and card animations only show money changes that have already been applied to
 * playerBean.money.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Stockpile
{
    public partial class StockpileGame : AlvaraBaseGameControl
    {
        private void initNewRound()
        {
            if (nowGameRound > 0)
            {
                // Picks the round badge counting down from the end of the sprite list, so round 1
                // uses roundNumSprite[6] and round 3 uses roundNumSprite[4]. Round 0 keeps the
                // badge already shown.
                view_nowRound.transform.GetChild(1).GetComponent<Image>().sprite = roundNumSprite[7 - nowGameRound];
            }
            //清空竞价数据
            bidding0.Clear();
            // The five bidding lists are emptied as a fixed set, apart from the per-area
            // biddingCards lists cleared further down.
            bidding1.Clear();
            bidding2.Clear();
            bidding3.Clear();
            bidding4.Clear();
            //清空玩家手中数据
            for (int i = 0; i < playerControls.Count; i++)
            {
                StockpilePlayerManager playerManager = playerControls[i];
                playerManager.playerBean.playerStartActionCards.Clear();
                playerManager.playerBean.playerActionCards.Clear();
                playerManager.playerBean.playerCompanyCards.Clear();
                playerManager.playerBean.playerForecastCards.Clear();
                playerManager.actionCards_player.Clear();
                // biddingArea is indexed by the same i as playerControls, so this assumes there
                // are at least as many bidding areas as players. -1 marks an area with no seat
                // holding it.
                biddingArea[i].GetComponent<StockpileBiddingManager>().clickPlayerSeat = -1;
                // Child 5 of a seat is its card holder: sub-slots 0 and 1 hold at most one card
                // each, so only their first child is destroyed, while slot 2 (filled by
                // click_comfirmBtn) is cleared completely. Slot 3 (stock cards) is left alone.
                if (playerManager.transform.GetChild(5).GetChild(0).childCount > 0)
                {
                    Destroy(playerManager.transform.GetChild(5).GetChild(0).GetChild(0).gameObject);
                }
                if (playerManager.transform.GetChild(5).GetChild(1).childCount > 0)
                {
                    Destroy(playerManager.transform.GetChild(5).GetChild(1).GetChild(0).gameObject);
                }
                if (playerManager.transform.GetChild(5).GetChild(2).childCount > 0)
                {
                    for (int j = 0; j < playerManager.transform.GetChild(5).GetChild(2).childCount; j++)
                    {
                        // Unity's Destroy is deferred to the end of the frame, so childCount does
                        // not shrink during this loop and every index j still reaches a child.
                        Destroy(playerManager.transform.GetChild(5).GetChild(2).GetChild(j).gameObject);
                    }
                }
            }
            if (cardsLayer.transform.GetChild(0).childCount > 0)
            {
                for (int i = 0; i < cardsLayer.transform.GetChild(0).childCount; i++)
                {
                    // Clears every card object on the two card layers; like the player slots, the
                    // objects stay in the hierarchy until the frame ends.
                    Destroy(cardsLayer.transform.GetChild(0).GetChild(i).gameObject);
                }
            }
            if (cardsLayer.transform.GetChild(1).childCount > 0)
            {
                for (int i = 0; i < cardsLayer.transform.GetChild(1).childCount; i++)
                {
                    Destroy(cardsLayer.transform.GetChild(1).GetChild(i).gameObject);
                }
            }
            //清空按钮
            for (int i = 0; i < biddingArea.Count; i++)
            {
                //重置按钮状态
                biddingArea[i].GetComponent<StockpileBiddingManager>().biddingCards.Clear();
                for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                {
                    // Every bid button in each area goes back to the normal sprite and is
                    // re-enabled, undoing highlights and limits from the previous round.
                    biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Image>().sprite = btnBgNormalSprite;
                    biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = true;
                }
                //当模式为教学的时候执行
                if (mode == RunMode.Tutorial)
                {
                    for (int j = 0; j < biddingArea[i].transform.GetChild(0).childCount; j++)
                    {
                        // Only in tutorial mode are the cards already dealt into each bidding
                        // area's card slot (child 0) destroyed here.
                        Destroy(biddingArea[i].transform.GetChild(0).GetChild(j).gameObject);
                    }
                }
            }
            if (mode == RunMode.Tutorial)
            {
                // The tutorial repeats the card-layer clear done above; destroying an object
                // already queued for destruction is harmless.
                for (int i = 0; i < cardsLayer.transform.GetChild(0).childCount; i++)
                {
                    Destroy(cardsLayer.transform.GetChild(0).GetChild(i).gameObject);
                }
                for (int i = 0; i < cardsLayer.transform.GetChild(1).childCount; i++)
                {
                    Destroy(cardsLayer.transform.GetChild(1).GetChild(i).gameObject);
                }
            }
            // Resets the round's shared lists, including the company indices picked through
            // click_comfirmBtn.
            cardsCompany_desk.Clear();
            cardsForecast_desk.Clear();
            stockpileUpCompany.Clear();
            stockpileDownCompany.Clear();
            myStartFunctionCards.Clear();
            putStockpileCardBean.Clear();
            if (mode != RunMode.Tutorial)
            {
                // Outside the tutorial the bidding layer is shown again and its title is reset.
                view_biddingLayer.transform.gameObject.SetActive(true);
                showMyCardLayerTitle.GetComponent<Text>().text = "你所掌握的资讯如下";
            }
        }
        /// <summary>
        /// 显示玩家股东卡牌
        /// </summary>
        /// <param name="bean"></param>
        /// <param name="seatNum"></param>
        /// <returns></returns>
        private IEnumerator showPlayerStockpileCards(Stockpile_GameDataBean bean, int seatNum)
        {
            // Hides the bidding layer and card layer and shows the card back that each flying card
            // travels to.
            int cardCount = 0;
            audioPlayer.playSound(Sound_showInformationCards);
            view_biddingLayer.transform.gameObject.SetActive(false);
            img_cardBack.transform.gameObject.SetActive(true);
            cardsLayer.transform.gameObject.SetActive(false);
            StockpilePlayerManager playerManager = playerControls[seatNum];
            // Child 5 → 3 of the seat holds its stock cards; their count sets how long this seat's
            // turn lasts.
            cardCount = playerManager.transform.GetChild(5).GetChild(3).childCount;
            playerManager.flag_turn.gameObject.SetActive(true);
            if (playerManager.transform.GetChild(5).GetChild(3).childCount > 0)
            {
                // Starts paying from the last card down to index 0, one card per step of the
                // recursive fly coroutine.
                StartCoroutine(cardsFlyToCardStartPoint(seatNum, playerManager.transform.GetChild(5).GetChild(3).childCount - 1));
            }
           
            
            // hideAddMoney is called by name through Invoke, so renaming that method silently
            // stops this call.
            Invoke("hideAddMoney", 2.5f);
            // Gives each card 0.8 s; with 3 cards the next seat starts after 2.4 s. The fly
            // coroutine moves on every 0.4 s, so its animations end before this wait does.
            yield return new WaitForSeconds(cardCount * 0.8f);
            seatNum++;
            playerManager.flag_turn.gameObject.SetActive(false);
            if (seatNum < playerNum)
            {
                // Moves on to the next seat by starting a fresh coroutine; the chain ends once
                // seatNum reaches playerNum. bean is only passed along.
                StartCoroutine(showPlayerStockpileCards(bean, seatNum));
            }
            else
            {
                StopCoroutine(showPlayerStockpileCards(bean, seatNum));
            }
        }
        /// <summary>
        /// （获取卡牌增加人物股票市值时使用）所有卡牌飞行动画
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private IEnumerator cardsFlyToCardStartPoint(int seatNum, int i)
        {
            if (i < 0)
            {
                StopCoroutine(cardsFlyToCardStartPoint(seatNum, i));
            }
            audioPlayer.playSound(Sound_playCard2);
            StockpilePlayerManager playerManager = playerControls[seatNum];
            // Card i is the i-th child of the stock card slot; index 0 is the last one handled.
            GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(i).gameObject;
            StockpileCardManager cardManager = card.GetComponent<StockpileCardManager>();
            playerManager.transform.GetChild(7).gameObject.SetActive(true);
            // Money is added right away, before any animation: the company's current value,
            // counted twice for a double card. Company numbers are 1-based, so company 2 with a
            // value of 4 on a double card gives +8.
            if (cardManager.cardBean.isDouble == true)
            {
                playerManager.text_addMoney.text = "+" + companyValue[cardManager.cardBean.company - 1] * 2;
                playerManager.playerBean.money += companyValue[cardManager.cardBean.company - 1] * 2;
                playerManager.RefreshPlayerGameShowInfo();
            }
            else
            {
                playerManager.text_addMoney.text = "+" + companyValue[cardManager.cardBean.company - 1];
                playerManager.playerBean.money += companyValue[cardManager.cardBean.company - 1];
                playerManager.RefreshPlayerGameShowInfo();
            }
           
            // The coin starts at moneyStartPoint in this controller's local space and, shrunk to
            // 0.8, flies to the seat.
            GameObject money = Instantiate(prefab_money);
            money.transform.SetParent(transform, false);
            money.transform.localPosition = moneyStartPoint.transform.localPosition;
            money.transform.localScale = new Vector3(0.8f, 0.8f);

            Sequence s = DOTween.Sequence();
            // Moves the card to the end of its sibling list so it draws on top while it moves.
            card.transform.SetAsLastSibling();
            s.AppendInterval(0.1f);
            // Join starts the coin's 0.3 s flight together with the card's 0.2 s move to the card
            // back. The card then waits 0.1 s and shrinks to 0 over 0.2 s, so the whole sequence
            // takes about 0.6 s.
            s.Append(card.transform.DOMove(img_cardBack.transform.GetChild(0).transform.position, 0.2f));
            s.Join(money.transform.DOMove(playerManager.transform.position, 0.3f));
            s.AppendInterval(0.1f);
            s.Append(card.transform.DOScale(0f, 0.2f));
            s.onComplete = () =>
            {
                audioPlayer.playSound(Sound_coinAdd);
                Destroy(card);
                Destroy(money);
                playerManager.transform.GetChild(7).gameObject.SetActive(false);
                playerManager.text_addMoney.text = null;
            };
            // The next card starts after 0.4 s, before this card's sequence has ended, so
            // consecutive animations overlap.
            yield return new WaitForSeconds(0.4f);
            i--;
            if (i < 0)
            {
                StopCoroutine(cardsFlyToCardStartPoint(seatNum, i));
            }
            else
            {
                // Recurses with the next lower index until index 0 has been paid.
                StartCoroutine(cardsFlyToCardStartPoint(seatNum, i));
            }
        }
        /// <summary>
        /// 重置场上其他玩家股票数量位置--花钱股票展示过后用到
        /// </summary>
        private void resetStockpileInCountView()
        {
            // Puts every seat's stock cards back on view at the seat's layout anchor (child 5 → 4)
            // at full scale.
            for (int i = 0; i < playerControls.Count; i++)
            {
                StockpilePlayerManager playerManager = playerControls[i];
                for (int j = 0; j < playerManager.transform.GetChild(5).GetChild(3).childCount; j++)
                {
                    GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(j).gameObject;
                    DrawTheCard(card);
                    if (card != null)
                    {
                        card.transform.gameObject.SetActive(true);
                        // Re-parenting to the same slot with worldPositionStays true keeps the
                        // card where it is before localPosition moves it to the anchor.
                        card.transform.SetParent(playerManager.transform.GetChild(5).GetChild(3).transform, true);
                        // A zero-length DOScale sets the scale to 1 at once, undoing the shrink to
                        // 0 from the fly animation.
                        card.transform.DOScale(new Vector3(1f, 1f), 0f);
                        card.transform.localPosition = playerManager.transform.GetChild(5).GetChild(4).localPosition;
                    }
                }
            }
        }
        /// <summary>
        /// 让玩家金额变动隐藏
        /// </summary>
        private void hideAddMoney()
        {
            for (int i = 0; i < playerControls.Count; i++)
            {
                Transform playerTransform = playerControls[i].transform;
                // Child 7 of each seat is the money-change label shown during payouts.
                playerTransform.GetChild(7).gameObject.SetActive(false);
                playerTransform.GetChild(7).GetComponent<Text>().text = null;
            }
        }
        /// <summary>
        /// 把玩家头像上的卡牌归位，并且隐藏头像上的flag标志
        /// </summary>
        private void hidePlayerCardsAndFlagTurn()
        {
            for (int i = 0; i < playerControls.Count; i++)
            {
                playerControls[i].flag_turn.transform.gameObject.SetActive(false);
                for (int j = 0; j < playerControls[i].transform.GetChild(5).GetChild(3).childCount; j++)
                {
                    // Each stock card is moved onto the seat's world position, used here as a
                    // local position, and hidden, so settlement can reveal cards one company at a
                    // time.
                    playerControls[i].transform.GetChild(5).GetChild(3).GetChild(j).transform.localPosition = playerControls[i].transform.position;
                    playerControls[i].transform.GetChild(5).GetChild(3).GetChild(j).gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Settles one company per call: showcount indexes the keys of shareHolderDic_player, and
        /// each value lists the seats that are major shareholders of that company.
        /// </summary>
        private IEnumerator showShareHolderView(int showcount)
        {
            hidePlayerCardsAndFlagTurn();
            view_gameHint.transform.gameObject.SetActive(true);
            //记录股东卡牌的数量
            List<string> stockpiles = new List<string>();
            // The keys are copied into a list so they can be reached by position, in the
            // dictionary's enumeration order.
            foreach (string key in shareHolderDic_player.Keys)
            {
                stockpiles.Add(key);
            }
            if (shareHolderDic_player.ContainsKey(stockpiles[showcount]))
            {
                // Keys are company numbers 1–6 stored as strings; each maps to that company's
                // settlement title shown in the hint.
                int index = int.Parse(stockpiles[showcount]);
                switch (index)
                {
                    case 1:
                        Text_gameHint.text = "人工智能 大股东结算";
                        break;
                    case 2:
                        Text_gameHint.text = "移动支付 大股东结算";
                        break;
                    case 3:
                        Text_gameHint.text = "物联网 大股东结算";
                        break;
                    case 4:
                        Text_gameHint.text = "新能源 大股东结算";
                        break;
                    case 5:
                        Text_gameHint.text = "大数据 大股东结算";
                        break;
                    case 6:
                        Text_gameHint.text = "新零售 大股东结算";
                        break;
                }
                #region 股东股票结算动画
                for (int i = 0; i < playerControls.Count; i++)
                {
                    StockpilePlayerManager playerManager = playerControls[i];       
                    for (int j = 0; j < playerManager.transform.GetChild(5).GetChild(3).childCount; j++)
                    {
                        GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(j).gameObject;
                        // Reveals on every seat only the cards of the company being settled; cards
                        // of other companies stay hidden after hidePlayerCardsAndFlagTurn.
                        if (card.GetComponent<StockpileCardManager>().cardBean.company == int.Parse(stockpiles[showcount]))
                        {
                            DrawTheCard(card);
                            card.transform.gameObject.SetActive(true);
                            card.transform.DOScale(new Vector3(1f, 1f), 0f);
                            audioPlayer.playSound(Sound_cardUnfold);
                        }
                    }
                    // A sole major shareholder gets 10 and a turn flag. With several tied
                    // shareholders, each listed seat gets 5. Seats not listed get nothing.
                    if (shareHolderDic_player[stockpiles[showcount]].Count == 1)
                    {
                        if (playerManager.playerBean.seatNum == shareHolderDic_player[stockpiles[showcount]][0])
                        {
                            playerManager.transform.GetChild(7).transform.gameObject.SetActive(true);
                            playerManager.transform.GetChild(7).GetComponent<Text>().text = "+10";
                            Invoke("hideAddMoney", 1.5f);
                            playerManager.playerBean.money += 10;
                            playerManager.flag_turn.transform.gameObject.SetActive(true);
                            // sendMoneyToShareHolder only plays the coin animation; the money was
                            // already added on the line above.
                            sendMoneyToShareHolder(playerManager.playerBean.seatNum);
                            playerManager.RefreshPlayerGameShowInfo();
                        }
                    }
                    else if (shareHolderDic_player[stockpiles[showcount]].Contains(playerManager.playerBean.seatNum))
                    {
                        playerManager.transform.GetChild(7).transform.gameObject.SetActive(true);
                        playerManager.transform.GetChild(7).GetComponent<Text>().text = "+5";
                        Invoke("hideAddMoney", 1.5f);
                        playerManager.playerBean.money += 5;
                        sendMoneyToShareHolder(playerManager.playerBean.seatNum);
                    }
                    playerManager.RefreshPlayerGameShowInfo();
                }
                #endregion
                #region 入值股票结算动画
                for (int i = 0; i < playerControls.Count; i++)
                {
                    // Spreads each seat's revealed cards out beside its anchor so they can be read
                    // during the wait.
                    resetShowCards(playerControls[i]);
                }
                #endregion
            }           
            // Each company's settlement stays on screen for 3.6 s before the next key is handled.
            yield return new WaitForSeconds(3.6f);
            showcount++;
            if (showcount < shareHolderDic_player.Count)
            {
                // Chains to the next company; after the last key the hint switches to the
                // per-player stock settlement and all cards are hidden again.
                StartCoroutine(showShareHolderView(showcount));
            }
            else
            {
                StopCoroutine(showShareHolderView(showcount));
                Text_gameHint.text="结算各个玩家股票";
                hidePlayerCardsAndFlagTurn();
            }  
        }
        /// <summary>
        /// 统计每个玩家的股东卡牌数量
        /// </summary>
        private void showplayerCardsCount(int seat)
        {
            StockpilePlayerManager playerManager = playerControls[seat];
            if (playerManager.transform.GetChild(5).GetChild(3).childCount > 0)
            {
                for (int i = 0; i < playerManager.transform.GetChild(5).GetChild(3).childCount; i++)
                {
                    GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(i).gameObject;
                    StockpileCardManager cardManager = card.GetComponent<StockpileCardManager>();
                    // Company values outside 1–6 match no case and are not counted.
                    switch (cardManager.cardBean.company)
                    {
                        case 1:
                            playerManager.playerBean.playerStockpile1++;
                            break;
                        case 2:
                            playerManager.playerBean.playerStockpile2++;
                            break;
                        case 3:
                            playerManager.playerBean.playerStockpile3++;
                            break;
                        case 4:
                            playerManager.playerBean.playerStockpile4++;
                            break;
                        case 5:
                            playerManager.playerBean.playerStockpile5++;
                            break;
                        case 6:
                            playerManager.playerBean.playerStockpile6 += 1;
                            break;
                    }
                    // A double card adds a second time, so one double card of company 3 adds 2 to
                    // playerStockpile3.
                    if (cardManager.cardBean.isDouble)
                    {
                        switch (cardManager.cardBean.company)
                        {
                            case 1:
                                playerManager.playerBean.playerStockpile1++;
                                break;
                            case 2:
                                playerManager.playerBean.playerStockpile2++;
                                break;
                            case 3:
                                playerManager.playerBean.playerStockpile3++;
                                break;
                            case 4:
                                playerManager.playerBean.playerStockpile4++;
                                break;
                            case 5:
                                playerManager.playerBean.playerStockpile5++;
                                break;
                            case 6:
                                playerManager.playerBean.playerStockpile6 += 1;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 把玩家头像上正在显示的卡牌移动到排列位置
        /// </summary>
        private void resetShowCards(StockpilePlayerManager playerManager)
        {
            // Only cards active in the hierarchy (the ones shown for the current company) are laid
            // out; their position in this list sets their slot.
            List<GameObject> myCards = new List<GameObject>();
            for (int x = 0; x < playerManager.transform.GetChild(5).GetChild(3).childCount; x++)
            {
                GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(x).gameObject;
                if (card.activeInHierarchy)
                {
                    myCards.Add(card);
                }
            }
            if (myCards.Count > 0)
            {
                for (int j = 0; j < myCards.Count; j++)
                {
                    // Each card gets its own coroutine, so all cards move at once.
                    StartCoroutine(showCardsMove(myCards[j], playerManager, j));
                }
            }
        }
        /// <summary>
        /// 执行移动动画
        /// </summary>
        /// <param name="card"></param>
        /// <param name="playerManager"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        private IEnumerator showCardsMove(GameObject card, StockpilePlayerManager playerManager, int i)
        {
            Sequence s = DOTween.Sequence();
            // Tweens the card to the seat's layout anchor in 0.15 s, then snaps it to its final
            // slot.
            s.Append(card.transform.DOMove(playerManager.transform.GetChild(5).GetChild(4).position, 0.15f));
            s.onComplete = () =>
            {
                // Seats with index 1 or 3 lay cards out to the left of the anchor and the others
                // to the right, 75 units apart at y = -70: slot 2 lands at anchor.x ∓ 150.
                if (playerManager.index == 1 || playerManager.index == 3)
                {
                    card.transform.localPosition = new Vector3(playerManager.transform.GetChild(5).GetChild(4).localPosition.x - i * 75, -70f);
                }
                else
                {
                    card.transform.localPosition = new Vector3(playerManager.transform.GetChild(5).GetChild(4).localPosition.x + i * 75, -70f);
                }
            };
            yield return new WaitForSeconds(0.05f);
        }
        /// <summary>
        /// 发送金币-股东
        /// </summary>
        /// <param name="seatNum"></param>
        private void sendMoneyToShareHolder(int seatNum)
        {
            // Animation only: a coin flies from moneyStartPoint to the seat over 0.5 s, waits 0.5
            // s, and is destroyed. The caller changes the money itself.
            audioPlayer.playSound(Sound_coinAdd);
            GameObject money = Instantiate(prefab_money);
            StockpilePlayerManager playerManager = playerControls[seatNum];
            money.transform.SetParent(this.transform, false);
            money.transform.localPosition = moneyStartPoint.transform.localPosition;
            Sequence s = DOTween.Sequence();
            s.Append(money.transform.DOMove(playerManager.transform.position, 0.5f));
            s.AppendInterval(0.5f);
            s.onComplete = () =>
            {
                Destroy(money);
            };
        }
        /// <summary>
        /// 金币飞入银行
        /// </summary>
        /// <param name="seatNum"></param>
        private void sendMoneyToBank(int seatNum)
        {
            StockpilePlayerManager playerManager = playerControls[seatNum];
            audioPlayer.playSound(Sound_coinCost);
            GameObject money = Instantiate(prefab_money);
            // The reverse flight: the coin is parented to the seat, starts on it and moves to
            // moneyStartPoint while shrinking from 0.8 to 0.6. It is destroyed 1.6 s after the
            // tween starts.
            money.transform.SetParent(playerManager.transform, true);
            money.transform.position = playerManager.transform.position;
            money.transform.localScale = new Vector3(0.8f, 0.8f);

            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.5f);
            s.Append(money.transform.DOMove(moneyStartPoint.transform.position, 0.8f));
            s.Join(money.transform.DOScale(new Vector3(0.6f, 0.6f), 0.5f));
            s.AppendInterval(0.3f);
            s.onComplete = () =>
            {
                Destroy(money);
            };
        }

        /// <summary>
        /// 发送金币-玩家
        /// </summary>
        /// <param name="seatNum"></param>
        private void sendMoneyToPlayer(int seatNum)
        {
            StockpilePlayerManager playerManager = playerControls[seatNum];
            audioPlayer.playSound(Sound_coinAdd);
            GameObject money = Instantiate(prefab_money);
            money.transform.SetParent(transform, false);
            // Same path as the shareholder coin but with a 0.2 s delay, a 0.8 s flight and growth
            // from 0.8 to full size.
            money.transform.localPosition = moneyStartPoint.transform.localPosition;
            money.transform.localScale = new Vector3(0.8f, 0.8f);
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.2f);
            s.Append(money.transform.DOMove(playerManager.transform.position, 0.8f));
            s.Join(money.transform.DOScale(new Vector3(1f, 1), 0.5f));
            s.AppendInterval(0.2f);
            s.onComplete = () =>
            {
                Destroy(money);
            };
        }
        /// <summary>
        /// 竞价内容
        /// </summary>
        /// <param name="biddingIndex"></param>
        /// <param name="buttonIndex"></param>
        public void clickPriceButton(int biddingIndex, int buttonIndex)
        {
            // The click sound plays even when the click is then ignored because playerActionState
            // is not 1.
            audioPlayer.playSound(Sound_biddingBtnClick);
            if (playerActionState != 1)
            {
                return;
            }
            //当玩家在进行教学时执行下面的逻辑
            if (mode == RunMode.Tutorial)
            {
                // The tutorial accepts only the "no bid" button of the first area, marks it with
                // the last player sprite, and advances the guide.
                if (biddingIndex == 0 && buttonIndex == 0)
                {
                    biddingArea[0].transform.GetChild(1).GetChild(0).gameObject.GetComponent<Image>().sprite =
                        playerBtnBgSprite[playerBtnBgSprite.Count - 1];
                    click_biddingMoney = 0;
                    Btn_FinishAction.SetActive(true);
                    ShowGuideStep();
                }
                else
                {
                    return;
                }
            }
            else //当玩家进行正常游戏时执行下面的逻辑
            {
                #region 判断是否加价
                // limitPlayerClickPriceButton runs first so that the interactable check below sees
                // the current limits.
                limitPlayerClickPriceButton();
                if (!biddingArea[biddingIndex].transform.GetChild(1).GetChild(buttonIndex).GetComponent<Button>().interactable)
                {
                    ShowToast("此竞价按钮不能点击");
                    return;
                }
                #endregion
                // Bids are only recorded while nowGameStep is 7; in any other step a valid click
                // has no effect beyond the sound.
                if (nowGameStep == 7)
                {
                    for (int i = 0; i < biddingArea[biddingIndex].transform.GetChild(1).childCount; i++)
                    {
                        biddingArea[biddingIndex].transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = btnBgNormalSprite;
                    }
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        StockpileBiddingManager stockpileBiddingManager = biddingArea[i].GetComponent<StockpileBiddingManager>();
                        if (i != biddingIndex)
                        {
                            if (stockpileBiddingManager.clickPlayerSeat > -1)
                            {
                                // Other areas that a seat already holds are restored through
                                // resetBiddingAreaButton, and free areas just lose highlights, so
                                // only one button of the local player stays marked.
                                resetBiddingAreaButton(i);
                            }
                            else
                            {
                                for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                                {
                                    biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Image>().sprite = btnBgNormalSprite;
                                }
                            }
                        }
                    }
                    biddingArea[biddingIndex].transform.GetChild(1).GetChild(buttonIndex).gameObject.GetComponent<Image>().sprite =
                        playerBtnBgSprite[playerBtnBgSprite.Count - 1];
                    click_biddingIndex = biddingIndex;
                    // Button index maps to a bid of 0, 1, 3, 6, 10, 15, 20 or 25; an index above 7
                    // leaves click_biddingMoney as it was while still recording
                    // click_biddingIndex.
                    switch (buttonIndex)
                    {
                        case 0: //不竞价
                            click_biddingMoney = 0;
                            break;
                        case 1: //1块
                            click_biddingMoney = 1;
                            break;
                        case 2: //3块
                            click_biddingMoney = 3;
                            break;
                        case 3: //6块
                            click_biddingMoney = 6;
                            break;
                        case 4: //10块
                            click_biddingMoney = 10;
                            break;
                        case 5: //15块
                            click_biddingMoney = 15;
                            break;
                        case 6: //20块
                            click_biddingMoney = 20;
                            break;
                        case 7: //25块
                            click_biddingMoney = 25;
                            break;
                    }

                    Btn_FinishAction.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 点击股票类型按钮
        /// </summary>
        /// <param name="buttonManager"></param>
        public void click_companyBtn(StockpileCompanyButtonManager buttonManager)
        {
            audioPlayer.playSound(Sound_biddingBtnClick);
            // The chosen company index is kept until click_comfirmBtn uses it; the confirm button
            // appears as soon as any company is clicked.
            click_CompanyIndex = buttonManager.index;
            btn_comfirm.SetActive(true);
            showCompanyFlag_turn(buttonManager.index);
            StockpilePlayerManager playerManager = playerControls[meSeat];
            if (Card_hold != null)
            {
                // For the held card, up_down 1 shows the rise flag (child 2) and 2 shows the fall
                // flag (child 3) on the chosen company's value row, hiding that flag on all other
                // rows.
                if (Card_hold.cardBean.up_down == 1)
                {
                    //当选中上涨卡牌
                    for (int i = 0; i < comPanyValueLayer.transform.childCount; i++)
                    {
                        GameObject flag = comPanyValueLayer.transform.GetChild(i).GetChild(2).gameObject;
                        flag.transform.gameObject.SetActive(false);
                        if (buttonManager.index == i)
                        {
                            flag.SetActive(true);
                        }
                    }
                }
                else if (Card_hold.cardBean.up_down == 2)
                {
                    //当选中下跌卡牌
                    for (int i = 0; i < comPanyValueLayer.transform.childCount; i++)
                    {
                        GameObject flag = comPanyValueLayer.transform.GetChild(i).GetChild(3).gameObject;
                        flag.transform.gameObject.SetActive(false);
                        if (buttonManager.index == i)
                        {
                            flag.SetActive(true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 选中公司按钮上的标示
        /// </summary>
        private void showCompanyFlag_turn(int index)
        {
            // Keeps exactly one selection marker on, the one whose position matches index, across
            // the company buttons.
            for (int i = 0; i < view_chooseCompany.transform.GetChild(2).childCount; i++)
            {
                GameObject flag = view_chooseCompany.transform.GetChild(2).GetChild(i).GetChild(2).GetChild(0).gameObject;
                flag.transform.gameObject.SetActive(false);
                if (index == i)
                {
                    flag.SetActive(true);
                }
            }
        }
        /// <summary>
        /// 点击确认按钮
        /// </summary>
        public void click_comfirmBtn()
        {
            audioPlayer.playSound(Sound_biddingBtnClick);
            StockpilePlayerManager playerManager = playerControls[meSeat];
            //关闭按钮界面
            view_chooseCompany.transform.gameObject.SetActive(false);
            btn_comfirm.transform.gameObject.SetActive(false);
            //隐藏标识
            for (int i = 0; i < view_chooseCompany.transform.GetChild(2).childCount; i++)
            {
                // Hides every selection marker and every rise/fall preview flag before checking
                // the held card, so the view is cleared even when nothing is confirmed.
                view_chooseCompany.transform.GetChild(2).GetChild(i).GetChild(2).GetChild(0).gameObject.transform.gameObject.SetActive(false);
            }
            //隐藏当前卡牌是否展示的标识
            for (int i = 0; i < comPanyValueLayer.transform.childCount; i++)
            {
                GameObject upFlag = comPanyValueLayer.transform.GetChild(i).GetChild(2).gameObject;
                GameObject downFlag = comPanyValueLayer.transform.GetChild(i).GetChild(3).gameObject;
                upFlag.transform.gameObject.SetActive(false);
                downFlag.transform.gameObject.SetActive(false);
            }
            // Without a held card or a chosen company (index below 0) nothing is recorded.
            if (Card_hold == null || click_CompanyIndex < 0)
            {
                return;
            }
            // Rise cards add the company index to stockpileUpCompany and fall cards to
            // stockpileDownCompany; any other up_down value adds nothing but the card is still put
            // away.
            switch (Card_hold.cardBean.up_down)
            {
                case 1: //涨
                    stockpileUpCompany.Add(click_CompanyIndex);
                    break;
                case 2: //跌
                    stockpileDownCompany.Add(click_CompanyIndex);
                    break;
            }
            Card_hold.transform.localPosition = playerManager.transform.position;
            // The used card is moved into the seat's slot 5 → 2 and hidden; that slot's child
            // count tracks how many action cards have been placed.
            Card_hold.transform.SetParent(playerManager.transform.GetChild(5).GetChild(2), false);
            Card_hold.transform.gameObject.SetActive(false);
            // The finish button appears only once the number of placed cards equals the player's
            // action card count.
            if (playerManager.transform.GetChild(5).GetChild(2).childCount == playerManager.actionCards_player.Count)
            {
                Btn_FinishAction.SetActive(true);
            }
        }

        //隐藏查看卡牌
        public void click_hideShowCardView()
        {
            if (checkCardView.transform.gameObject.activeInHierarchy)
            {
                // The loop keeps overwriting the index, so the last bidding area whose card slot
                // is empty is chosen.
                int biddingCountHas0 = -1; //记录竞价视图为0的位置
                for (int i = 0; i < biddingArea.Count; i++)
                {
                    if (biddingArea[i].transform.GetChild(0).childCount == 0)
                    {
                        biddingCountHas0 = i;
                    }
                }
                if (biddingCountHas0 > -1)
                {
                    for (int i = 0; i < checkCardsList.Count; i++)
                    {
                        // The cards being viewed are moved back into that empty area, the layout
                        // is refreshed and the list is replaced with a new empty one.
                        checkCardsList[i].gameObject.transform.SetParent(biddingArea[biddingCountHas0].transform.GetChild(0), false);
                    }
                    resetBiddingLayerCardPosition();
                    checkCardView.transform.gameObject.SetActive(false);
                    checkCardsList = new List<GameObject>();
                }
                // If no area is empty, the view is still hidden but checkCardsList keeps its
                // cards.
                checkCardView.transform.gameObject.SetActive(false);
            }
        }
    }
}
