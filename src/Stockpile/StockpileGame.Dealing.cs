/*
 * Deals the opening cards and coins of a round and handles taps and drags on cards. Each card is
 * instantiated from prefab_card and given a bean. It is faced up or down through its
 * StockpileCardManager state plus StartFront/StartBack, then tweened with DOTween to a seat, the
 * local hand, a public pile or a bidding slot. DrawTheCard chooses the face sprite from the bean.
 * Dealing shares state through functionCards, which initActionCards fills and the send methods
 * consume from its end, and through cardsLayer, whose children 0, 1 and 2 hold the company,
 * forecast and action piles. ClickTheCard and DragCard branch on nowGameStep and playerActionState
 * to decide what a tap or drag does.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Core;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stockpile
{
    public partial class StockpileGame : AlvaraBaseGameControl
    {

        /// <summary>
        /// After a 0.2 s delay, spawns a coin at view_sendMoney child 1 and flies it to the seat in
        /// 0.5 s. It holds for 0.3 s, then destroys the coin and plays the coin sound. The seat's
        /// money is set to 20 and its display refreshed straight away, before the coin lands.
        /// </summary>
        IEnumerator sendStartMoneyToPlayer(int seatNum)
        {
            yield return new WaitForSeconds(0.2f);

            StockpilePlayerManager playerControl = playerControls[seatNum];
            GameObject money_desk = Instantiate(prefab_money);
            money_desk.transform.SetParent(view_sendMoney.transform, false);
            money_desk.transform.localPosition = view_sendMoney.transform.GetChild(1).localPosition;

            var moneySeq = DOTween.Sequence();
            moneySeq.Append(money_desk.transform.DOMove(playerControls[seatNum].transform.position, 0.5f));
            moneySeq.AppendInterval(0.3f);
            moneySeq.onComplete = () =>
            {
                Destroy(money_desk);
                // Only the last seat hides the coin source, so it stays visible while earlier
                // seats are served. With playerNum 4, it is hidden when seat 3's coin lands.
                if (seatNum == playerNum - 1)
                {
                    view_sendMoney.transform.GetChild(1).gameObject.SetActive(false);
                }
                audioPlayer.playSound(Sound_coinAdd);
            };

            // Seat child 2 is switched on when the coin is launched, not when it arrives.
            playerControls[seatNum].transform.GetChild(2).gameObject.SetActive(true);
            playerControl.playerBean.money = 20;
            playerControl.RefreshPlayerGameShowInfo();
        }

        /// <summary>
        /// Deals one stock card per seat, starting at seatNum. It then restarts itself for the next
        /// seat after 1.2 s, so a full deal of n seats takes about 1.2·n s. cardBeanList is indexed
        /// by seat number, so it needs at least playerNum entries.
        /// </summary>
        IEnumerator sendStockpileCardToPlayer(List<Stockpile_CardBean> cardBeanList, int seatNum)
        {
            audioPlayer.playSound(Sound_sendCard);
            // The send view and both source markers are re-shown on every step, because the last
            // seat's callbacks hide the markers.
            view_sendMoney.transform.gameObject.SetActive(true);
            view_sendMoney.transform.GetChild(1).gameObject.SetActive(true);
            view_sendMoney.transform.GetChild(2).gameObject.SetActive(true);
            StockpilePlayerManager playerControl = playerControls[seatNum];

            GameObject card_desk = Instantiate(prefab_card);
            StockpileCardManager deskCardControl = card_desk.GetComponent<StockpileCardManager>();
            card_desk.transform.SetParent(view_sendMoney.transform, false);
            card_desk.transform.localPosition = view_sendMoney.transform.GetChild(2).localPosition;
            deskCardControl.callback_click = ClickTheCard;
            // Only the local seat's card gets a drag handler, so other seats' cards can be tapped
            // but not dragged.
            if (seatNum == meSeat)
            {
                deskCardControl.dragCallBack = DragCard;
            }
            // The card flies face down, but DrawTheCard already sets its front sprite, so the flip
            // on arrival shows the right face.
            deskCardControl.state = StockpileCardManager.CardState.Back;
            deskCardControl.StartBack();
            deskCardControl.cardBean = cardBeanList[seatNum];
            DrawTheCard(card_desk);
            // The bean joins the seat's stock list when the card is launched, not when the tween
            // completes.
            playerControl.playerBean.playerStockCards.Add(deskCardControl.cardBean);


            var cardSeq = DOTween.Sequence();
            if (seatNum == meSeat)
            {
                cardSeq.Append(card_desk.transform.DOMove(myHandCardsPoint.transform.position, 0.5f));
            }
            else
            {
                cardSeq.Append(card_desk.transform.DOMove(playerControl.transform.position, 0.5f));
            }
            // The coin for this seat starts in parallel; its 0.2 s delay makes the coin trail the
            // card.
            StartCoroutine(sendStartMoneyToPlayer(seatNum));
            cardSeq.onComplete = () =>
            {
                // Seat child 5 child 3 is the stock-card container that DragCard checks in step 6.
                // Reparenting without keeping world position and zeroing the local position puts
                // the card on that container's anchor.
                card_desk.transform.SetParent(playerControl.transform.GetChild(5).GetChild(3), false);

                card_desk.transform.localPosition = new Vector3(0, 0, 0);
                deskCardControl.state = StockpileCardManager.CardState.Front;
                deskCardControl.StartFront();
                card_desk.transform.DOScale(new Vector3(1.5f, 1.5f), 0);
                // Other seats' cards are hidden once they arrive, so only the local player sees
                // their stock card.
                if (seatNum != meSeat)
                {
                    deskCardControl.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                    deskCardControl.transform.GetChild(1).rotation = Quaternion.Euler(0, 90, 0);
                    card_desk.transform.gameObject.SetActive(false);
                }
                else if (meSeat > -1)
                {
                    // After the reparent snaps the local card to the container anchor, it is sent
                    // on to the hand point again over 0.5 s.
                    card_desk.transform.DOMove(myHandCardsPoint.transform.position, 0.5f);
                    
                }
                if (seatNum == playerNum - 1)
                {
                    view_sendMoney.transform.GetChild(2).gameObject.SetActive(false);
                }
            };

            // The 1.2 s wait outlasts the 0.5 s card tween and the 1.0 s coin run (0.2 + 0.5 +
            // 0.3). Each seat's callbacks therefore run before the next seat starts, and before
            // the view is hidden. For playerNum 3, seatNum goes 0, 1, 2; then ++ gives 3 and the
            // else branch ends the deal.
            yield return new WaitForSeconds(1.2f);
            if (++seatNum < playerNum)
            {
                StartCoroutine(sendStockpileCardToPlayer(cardBeanList, seatNum));
            }
            else
            {
                view_sendMoney.transform.gameObject.SetActive(false);
                StopCoroutine(sendStockpileCardToPlayer(cardBeanList, seatNum));
                StopCoroutine(sendStartMoneyToPlayer(seatNum));
            }
        }

/// <summary>
/// Deals the opening company (type 4) and forecast (type 5) cards in one pass. Indexes below
/// playerNum double as seat numbers, so seat i receives the card at index i. Later indexes go to
/// the public piles. Cards of any other type are created at the start point but not moved or
/// parented further.
/// </summary>
private void sendStartCards(List<Stockpile_CardBean> cardBeanList)
{
    for (int i = 0; i < cardBeanList.Count; i++)
    {
        GameObject card_desk = Instantiate(prefab_card);
        StockpileCardManager deskCardControl = card_desk.GetComponent<StockpileCardManager>();
        card_desk.transform.SetParent(cardsLayer.transform, false);
        card_desk.transform.localPosition = cardsStartPoint.transform.localPosition;
        deskCardControl.callback_click = ClickTheCard;
        // The local seat's card starts face up and every other card face down.
        if (i == meSeat)
        {
            deskCardControl.state = StockpileCardManager.CardState.Front;
            deskCardControl.StartFront();
        }
        else
        {
            deskCardControl.state = StockpileCardManager.CardState.Back;
            deskCardControl.StartBack();
        }
        deskCardControl.cardBean = cardBeanList[i];
        // Every type-4 and type-5 card is recorded in its list, whether it goes to a seat or to a
        // public pile.
        if (deskCardControl.cardBean.type == 4)//公司卡片
        {
            cardsCompany_desk.Add(card_desk);
        }
        if (deskCardControl.cardBean.type == 5)//预测卡片
        {
            cardsForecast_desk.Add(card_desk);
        }
        // Public cards go under cardsLayer child 0 (company) or child 1 (forecast).
        // showPublicInformation and publicInformationCardFront read them back from there by child
        // index.
        if (i >= playerNum)
        {
            if (deskCardControl.cardBean.type == 4)
            {
                card_desk.transform.SetParent(cardsLayer.transform.GetChild(0), false);
                // The face is drawn only on arrival, and the card is then turned back, so the
                // public pile stays hidden.
                card_desk.transform.DOMove(cardsCompanyPoint.transform.position, 0.8f).OnComplete(() => {
                    DrawTheCard(card_desk);
                    deskCardControl.state = StockpileCardManager.CardState.Back;
                    deskCardControl.StartBack();
                });
            }
            if (deskCardControl.cardBean.type == 5)
            {
                card_desk.transform.SetParent(cardsLayer.transform.GetChild(1), false);
                card_desk.transform.DOMove(cardsForecastPoint.transform.position, 0.8f).OnComplete(() => {
                    DrawTheCard(card_desk);
                    deskCardControl.state = StockpileCardManager.CardState.Back;
                    deskCardControl.StartBack();
                });
            }
        }
        else
        {
            StockpilePlayerManager playerControl = playerControls[i];
            if (deskCardControl.cardBean.type == 4)
            {
                card_desk.transform.SetParent(playerControl.transform.GetChild(5).GetChild(0), false);
                playerControl.playerBean.playerCompanyCards.Add(deskCardControl.cardBean);
                // The local company card is shown enlarged at child 1 of the show-my-cards layer.
                // It moves there over 0.7 s while scaling to 1.5 over 0.5 s, then holds for 2.5 s.
                // At about 3.2 s it moves to myCompanyCardsPoint at normal scale.
                if (i == meSeat)
                {
                    view_showMyCardsLayer.transform.gameObject.SetActive(true);
                    DrawTheCard(card_desk);
                    Transform pMyCardsPos = view_showMyCardsLayer.transform.GetChild(1).transform;
                    var cardSeq = DOTween.Sequence();
                    cardSeq.Append(card_desk.transform.DOMove(pMyCardsPos.position, 0.7f));
                    cardSeq.Join(card_desk.transform.DOScale(new Vector3(1.5f, 1.5f), 0.5f));
                    cardSeq.AppendInterval(2.5f);
                    cardSeq.onComplete = () =>
                    {
                        card_desk.transform.DOMove(myCompanyCardsPoint.transform.position, 0.5f);
                        card_desk.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                    };
                }
                else
                {
                    // The tween is started and then the object is deactivated at once, so other
                    // seats' company cards stay hidden while their bean is still recorded.
                    card_desk.transform.DOMove(playerControl.transform.position, 0.7f).OnComplete(() => {
                        DrawTheCard(card_desk);
                        deskCardControl.state = StockpileCardManager.CardState.Front;
                        deskCardControl.StartFront();
                    });
                    card_desk.transform.gameObject.SetActive(false);
                }
            }
            if (deskCardControl.cardBean.type == 5)
            {
                // Seat child 5 child 1 holds forecast cards, just as child 0 holds company cards.
                card_desk.transform.SetParent(playerControl.transform.GetChild(5).GetChild(1), false);
                playerControl.playerBean.playerForecastCards.Add(deskCardControl.cardBean);
                if (i == meSeat)
                {
                    DrawTheCard(card_desk);
                    Transform pMyCardsPos = view_showMyCardsLayer.transform.GetChild(2).transform;
                    var cardSeq = DOTween.Sequence();
                    cardSeq.Append(card_desk.transform.DOMove(pMyCardsPos.position, 0.7f));
                    cardSeq.Join(card_desk.transform.DOScale(new Vector3(1.5f, 1.5f), 0.5f));
                    cardSeq.AppendInterval(2f);
                    cardSeq.onComplete = () =>
                    {
                        card_desk.transform.DOMove(myForecastCardsPoint.transform.position, 0.7f);
                        card_desk.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                    };
                    // The layer is hidden at 3.5 s, after the forecast sequence (0.7 s move plus 2
                    // s hold, 2.7 s) has sent the card on. hideShowMyCardsLayer is called by name,
                    // so renaming it breaks this call.
                    Invoke("hideShowMyCardsLayer", 3.5f);
                }
                else
                {
                    card_desk.transform.DOMove(playerControl.transform.position, 1f).OnComplete(() => {
                        DrawTheCard(card_desk);
                        deskCardControl.state = StockpileCardManager.CardState.Front;
                        deskCardControl.StartFront();
                    });
                    card_desk.transform.gameObject.SetActive(false);
                }
            }
        }
    }
}
        /// <summary>
        /// Target of Invoke calls made by name, so its name must match those strings.
        /// </summary>
        void hideShowMyCardsLayer()
        {
            view_showMyCardsLayer.transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the top card (last child) of each public pile to everyone. Both cards are flipped
        /// up, enlarged in the show-my-cards layer under a title, then returned to their pile
        /// points. It does nothing unless both piles hold at least one card.
        /// </summary>
        void showPublicInformation()
        {
            if (cardsLayer.transform.GetChild(0).childCount > 0 && cardsLayer.transform.GetChild(1).childCount > 0)
            {
                GameObject companyCard, forecastCard;

                companyCard = cardsLayer.transform.GetChild(0).GetChild(cardsLayer.transform.GetChild(0).childCount - 1).gameObject;
                forecastCard = cardsLayer.transform.GetChild(1).GetChild(cardsLayer.transform.GetChild(1).childCount - 1).gameObject;
                if (companyCard != null && forecastCard != null)
                {
                    StockpileCardManager companyControl, forecastControl;
                    companyControl = companyCard.GetComponent<StockpileCardManager>();
                    forecastControl = forecastCard.GetComponent<StockpileCardManager>();

                    companyControl.state = StockpileCardManager.CardState.Front;
                    companyControl.StartFront();
                    forecastControl.state = StockpileCardManager.CardState.Front;
                    forecastControl.StartFront();
                    view_showMyCardsLayer.transform.gameObject.SetActive(true);
                    showMyCardLayerTitle.GetComponent<Text>().text = "公共资讯如下";
                    Transform companyCardPos = view_showMyCardsLayer.transform.GetChild(1).transform;
                    Transform forecastCardPos = view_showMyCardsLayer.transform.GetChild(2).transform;

                    // A sequence lasts as long as its longest joined tween, here the 1 s company
                    // move. With the 2 s hold, the return tweens start at 3 s.
                    var cardSeq = DOTween.Sequence();
                    cardSeq.Append(companyCard.transform.DOMove(companyCardPos.position, 1f));
                    cardSeq.Join(forecastCard.transform.DOMove(forecastCardPos.position, 0.8f));
                    cardSeq.Join(companyCard.transform.DOScale(new Vector3(1.5f, 1.5f), 0.5f));
                    cardSeq.Join(forecastCard.transform.DOScale(new Vector3(1.5f, 1.5f), 0.5f));
                    cardSeq.AppendInterval(2f);
                    cardSeq.onComplete = () =>
                    {
                        companyCard.transform.DOMove(cardsCompanyPoint.transform.position, 0.5f);
                        companyCard.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                        forecastCard.transform.DOMove(cardsForecastPoint.transform.position, 0.65f);
                        forecastCard.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                    };
                }
                    // Both calls are scheduled inside the outer check. At 3.5 s the layer closes
                    // and every public card is turned face up.
                    Invoke("hideShowMyCardsLayer", 3.5f);
                Invoke("publicInformationCardFront",3.5f);
            }
        }

        /// <summary>
        /// Turns every card in both public piles face up, pairing them by index. The loop counts
        /// the company pile, so the forecast pile needs at least as many children for GetChild(i)
        /// to be in range.
        /// </summary>
        void publicInformationCardFront()
        {            
            for (int i = 0; i < cardsLayer.transform.GetChild(0).childCount; i++)
            {
                GameObject companyCard, forecastCard;

                companyCard = cardsLayer.transform.GetChild(0).GetChild(i).gameObject;
                forecastCard = cardsLayer.transform.GetChild(1).GetChild(i).gameObject;
                if (companyCard != null && forecastCard != null)
                {
                    StockpileCardManager companyControl, forecastControl;
                    companyControl = companyCard.GetComponent<StockpileCardManager>();
                    forecastControl = forecastCard.GetComponent<StockpileCardManager>();

                    companyControl.state = StockpileCardManager.CardState.Front;
                    companyControl.StartFront();
                    forecastControl.state = StockpileCardManager.CardState.Front;
                    forecastControl.StartFront();
                }

            }
        }


        /// <summary>
        /// Builds the face-down action deck under cardsLayer child 2. Each card is offset 0.08
        /// further left in local x: card 0 sits at the start point's x, and card 10 at x − 0.8.
        /// Beans are added in list order, so the last bean ends up on top of functionCards and is
        /// dealt first.
        /// </summary>
        void initActionCards(List<Stockpile_CardBean> cardBeans)
        {
            img_cardBack.transform.gameObject.SetActive(false);

            for (int i = 0; i < cardBeans.Count; i++)
            {
                GameObject card_desk = Instantiate(prefab_card);
                card_desk.transform.SetParent(cardsLayer.transform.GetChild(2), false);
                card_desk.transform.localPosition = new Vector3(cardsStartPoint.transform.localPosition.x - i * 0.08f, cardsStartPoint.transform.localPosition.y);

                StockpileCardManager deskCardControl = card_desk.GetComponent<StockpileCardManager>();
                deskCardControl.cardBean = cardBeans[(i)];
                deskCardControl.state = StockpileCardManager.CardState.Back;
                deskCardControl.StartBack();
                functionCards.Add(card_desk);
            }
        }

        /// <summary>
        /// Deals the card at the end of functionCards to seatNum without removing it, so callers
        /// must remove that entry afterwards. For the local seat, the card is marked as a start
        /// card, its child 2 is shown, and click, drag and touch-up handlers are attached.
        /// </summary>
        void sendActionCard(int seatNum)
        {
            StockpilePlayerManager playerManager = playerControls[seatNum];
            GameObject card_desk = functionCards[functionCards.Count - 1];
            StockpileCardManager deskCardControl = card_desk.GetComponent<StockpileCardManager>();
            if(seatNum == meSeat)
            {
                deskCardControl.isStartCard = true;
                deskCardControl.transform.GetChild(2).gameObject.SetActive(true);
                deskCardControl.callback_click = ClickTheCard;
                deskCardControl.dragCallBack = DragCard;
                deskCardControl.touchUpCallBack = touchUpCard;
            }
            audioPlayer.playSound(Sound_sendCard);
            card_desk.transform.DOMove(playerManager.transform.position, 1f).OnComplete(() =>
            {

                // The bean is added to the seat's start action cards only when the 1 s flight
                // ends.
                playerManager.playerBean.playerStartActionCards.Add(deskCardControl.cardBean);
                if (seatNum == meSeat)
                {
                    // The local card goes to the bidding layer as its last sibling, so it draws on
                    // top. The count picks its slot: the first goes to (220, −300) and the second
                    // to (350, −300), each scaled to 1.5 times its current scale. A third card
                    // keeps the position and scale it has after reparenting.
                    card_desk.transform.SetParent(view_biddingLayer.transform, false);
                    card_desk.transform.SetAsLastSibling();
                    DrawTheCard(card_desk);
                    deskCardControl.state = StockpileCardManager.CardState.Front;
                    deskCardControl.StartFront();
                    myStartFunctionCards.Add(card_desk);
                    switch (myStartFunctionCards.Count)
                    {
                        case 1:
                            card_desk.transform.localPosition = new Vector3(220, -300, 0f);
                            card_desk.transform.localScale = new Vector3(card_desk.transform.localScale.x * 1.5f, card_desk.transform.localScale.y * 1.5f, 1);
                            break;
                        case 2:
                            card_desk.transform.localPosition = new Vector3(350, -300, 0f);
                            card_desk.transform.localScale = new Vector3(card_desk.transform.localScale.x * 1.5f, card_desk.transform.localScale.y * 1.5f, 1);
                            break;

                    }
                }
                else
                {
                    card_desk.transform.SetParent(playerManager.transform.GetChild(5).GetChild(2), false);
                    card_desk.transform.localPosition = playerManager.transform.position;
                    DrawTheCard(card_desk);
                    deskCardControl.state = StockpileCardManager.CardState.Front;
                    deskCardControl.StartFront();
                }
            });
            // Other seats' cards are hidden as soon as their flight starts.
            if (seatNum != meSeat)
            {
                card_desk.transform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Deals two rounds of one action card per seat, so 3 players take 6 cards from the end of
        /// functionCards. The index is read before sendActionCard looks at that same last card, and
        /// removing it afterwards exposes the next card. functionCards must hold at least
        /// 2·playerNum cards.
        /// </summary>
        void sendActionCardsToPlayer()
        {
            for (int i = 0; i < 2; i++)
            {
                for (int k = 0; k < playerNum; k++)
                {
                    int index = functionCards.Count - 1;
                    sendActionCard(k);
                    functionCards.RemoveAt(index);
                }
            }


        }

        /// <summary>
        /// Sends the top action card face up to bidding slot index. Unlike dealing to a player, the
        /// face is drawn before the flight. On arrival the card sits in slot child 0 and is scaled
        /// to 1.5 at once (duration 0). It is also appended to the slot's biddingCards, which
        /// ClickTheCard uses to open the inspection view.
        /// </summary>
        void sendBiddingLayerActionCard(int index)
        {
            GameObject card_desk = functionCards[functionCards.Count - 1];
            StockpileCardManager deskCardControl = card_desk.GetComponent<StockpileCardManager>();
   
            DrawTheCard(card_desk);
            deskCardControl.state = StockpileCardManager.CardState.Front;
            deskCardControl.StartFront();
            deskCardControl.callback_click = ClickTheCard;
            audioPlayer.playSound(Sound_sendCard);
            card_desk.transform.DOMove(biddingArea[index].transform.position, 1f).OnComplete(() =>
            {
                card_desk.transform.SetParent(biddingArea[index].transform.GetChild(0), false);
                // Places the card on the anchor of the slot's child 0.
                card_desk.transform.localPosition = Vector3.zero;
                DrawTheCard(card_desk);
                deskCardControl.state = StockpileCardManager.CardState.Front;
                deskCardControl.StartFront();
                card_desk.transform.DOScale(new Vector3(1.5f, 1.5f), 0);
                biddingArea[index].GetComponent<StockpileBiddingManager>().biddingCards.Add(card_desk);
            });
        }

        /// <summary>
        /// Sends one card to each bidding slot using the same read-then-remove pattern, so
        /// functionCards needs at least biddingArea.Count cards.
        /// </summary>
        void sendActionCardsToBiddingLayer()
        {
            for (int i = 0; i < biddingArea.Count; i++)
            {
                int index = functionCards.Count - 1;
                sendBiddingLayerActionCard(i);
                functionCards.RemoveAt(index);
            }
        }

        /// <summary>
        /// Sets the front Image sprite from the bean. Each matching rule overwrites the one before,
        /// so later checks win; isDouble overrides all others. The tables are 1-based through the
        /// −1: company 3 selects companyCardsSprites[2]. up_down 1 or 2 selects entry 0 or 1, and
        /// any other value keeps the earlier sprite. Type 1 and isDouble cards index by company − 1
        /// with no guard, so they need company ≥ 1.
        /// </summary>
        void DrawTheCard(GameObject theCard)
        {
            StockpileCardManager cardManager = theCard.GetComponent<StockpileCardManager>();
            if (cardManager.cardBean.company > 0)
            {
                if (cardManager.cardBean.type == 4)
                {
                    cardManager.mFront.GetComponent<UnityEngine.UI.Image>().sprite = companyCardsSprites[cardManager.cardBean.company - 1];
                }
            }
            if (cardManager.cardBean.forecastType > 0)
            {
                if (cardManager.cardBean.type == 5)
                {
                    cardManager.mFront.GetComponent<UnityEngine.UI.Image>().sprite = forecastCardsSprite[cardManager.cardBean.forecastType - 1];
                }
            }
            if (cardManager.cardBean.payNum > 0)
            {
                if (cardManager.cardBean.type == 2)
                {
                    cardManager.mFront.GetComponent<UnityEngine.UI.Image>().sprite = actionCardsPay[cardManager.cardBean.payNum - 1];
                }
            }
            if (cardManager.cardBean.up_down > 0)
            {
                switch (cardManager.cardBean.up_down)
                {
                    case 1:
                        cardManager.mFront.GetComponent<UnityEngine.UI.Image>().sprite = actionCardsUpOrDown[0];
                        break;
                    case 2:
                        cardManager.mFront.GetComponent<UnityEngine.UI.Image>().sprite = actionCardsUpOrDown[1];
                        break;
                }
            }
            if (cardManager.cardBean.type == 1)
            {
                cardManager.mFront.GetComponent<UnityEngine.UI.Image>().sprite = stockpileCardsSprite[cardManager.cardBean.company - 1];
            }
            if (cardManager.cardBean.isDouble)
            {
                cardManager.mFront.GetComponent<UnityEngine.UI.Image>().sprite = doubleCompanySprite[cardManager.cardBean.company - 1];
            }
        }

        /// <summary>
        /// Ignored in tutorial mode. Otherwise it hides the card's child 2 marker, the one
        /// sendActionCard shows, then acts on the card by step and action state.
        /// </summary>
        public void ClickTheCard(StockpileCardManager cardControl)
        {
            if(mode == RunMode.Tutorial)
            {
                return;
            }

            StockpilePlayerManager playerManager = playerControls[meSeat];
            cardControl.transform.GetChild(2).gameObject.SetActive(false);
            //playerActionState为0是指在可以看卡牌的状态
            if (playerActionState == 0 && nowGameStep != 7)
            {
                // While cards may be viewed, a company or forecast card pulses to 2x over 0.8 s
                // and back over 0.8 s; other types do nothing.
                if (cardControl.cardBean.type == 4 || cardControl.cardBean.type == 5)
                {
                    cardControl.transform.DOScale(new Vector3(2f, 2f), 0.8f).OnComplete(()=>
                    {
                        cardControl.transform.DOScale(new Vector3(1, 1, 1), 0.8f);
                    });
                }
            }
            else
            {
                // In step 6, tapping one of the local start action cards hides the finish button
                // and puts the start cards back in place.
                if(nowGameStep == 6 && cardControl.isStartCard)
                {
                    Btn_FinishAction.transform.gameObject.SetActive(false);
                    resetMyStartActionCardsPosition();
                }
                // In step 8 only type-3 cards are accepted; others show a toast and stop. The card
                // is kept in Card_hold and the company chooser opens. Each button under chooser
                // child 2 is wired to click_companyBtn again on every valid tap.
                if (nowGameStep == 8)
                {
                    if (cardControl.cardBean.type != 3)
                    {
                        ShowToast("请点击行动卡");

                        return;
                    }
                    Card_hold = cardControl;
                    view_chooseCompany.SetActive(true);

                    for (int i = 0; i < view_chooseCompany.transform.GetChild(2).childCount; i++)
                    {
                        view_chooseCompany.transform.GetChild(2).GetChild(i).GetComponent<StockpileCompanyButtonManager>().callback_click = click_companyBtn;
                    }
                }
            }

            // This check runs separately from the branch above. In step 7 that branch only reaches
            // its else side, which has no step-7 case, so step-7 taps are handled here alone.
            if(nowGameStep == 7)//拍卖阶段
            {
                // Bidding-layer scales are restored before the tap is handled.
                recoverBiddingLayerScale();
                //点击的卡牌属于自己
                if (cardControl.transform.parent.parent == playerControls[meSeat].transform.GetChild(5) || cardControl.cardBean.type == 4 || cardControl.cardBean.type == 5)//如果点击的卡牌在自己的卡牌框里 则不用发送
                {
                    return;
                }
                

                // A card inside a bidding slot has the slot as its grandparent, because it sits in
                // the slot's child 0.
                if (cardControl.transform.parent.parent != null)
                {
                    // While the inspection view is open, any tap closes it. The inspected cards go
                    // back into the highest-indexed bidding slot whose child 0 is empty. If no
                    // slot is empty, the view stays open and the list is kept.
                    if (checkCardView.transform.gameObject.activeInHierarchy)//如果在查看卡牌的界面 点击 就会把它收起来
                    {
                        int checkCardIndex = -1;
                        for (int i = 0; i < biddingArea.Count; i++)
                        {
                            if (biddingArea[i].transform.GetChild(0).childCount == 0)
                            {
                                checkCardIndex = i;
                            }
                        }
                        
                        if (checkCardIndex > -1)
                        {
                            for (int i = 0; i < checkCardsList.Count; i++)
                            {
                                checkCardsList[i].gameObject.transform.SetParent(biddingArea[checkCardIndex].transform.GetChild(0), false);
                            }
                            resetBiddingLayerCardPosition();
                            checkCardView.transform.gameObject.SetActive(false);
                            checkCardsList = new List<GameObject>();
                        }
                    }
                    else
                    {
                        // Otherwise the tapped card's slot supplies biddingIndex. All of that
                        // slot's biddingCards move into inspection view child 1 and are recorded
                        // in checkCardsList, so the close path above can return them.
                        // resetCheckCardView runs even when the index is −1.
                        int checkCardIndex = -1;
                        checkCardIndex = cardControl.transform.parent.parent.GetComponent<StockpileBiddingManager>().biddingIndex;
                        if (checkCardIndex > -1)
                        {
                            StockpileBiddingManager biddingManager = biddingArea[checkCardIndex].GetComponent<StockpileBiddingManager>();
                            checkCardsList = new List<GameObject>();
                            checkCardView.transform.gameObject.SetActive(true);
                            for (int j = 0; j < biddingManager.biddingCards.Count; j++)
                            {
                                GameObject tempCard = biddingManager.biddingCards[j].gameObject;
                                tempCard.transform.SetParent(checkCardView.transform.GetChild(1), false);
                                checkCardsList.Add(tempCard);
                            }
                        }

                        resetCheckCardView();

                    }

                }
            }
        }

        /// <summary>
        /// Drag handler that receives a position delta. It does nothing unless playerActionState is
        /// 1.
        /// </summary>
        void DragCard(Vector3 pDelta, StockpileCardManager cardManager)
        {
            if (playerActionState != 1)
            {
                return;
            }
            if (mode == RunMode.Tutorial)
            {
                // In guide index 2, step 0, only the card with id 36 is accepted. It snaps to this
                // object's position, then goes into the play-cards container, the guide advances
                // and the finish button appears. Outside that guide step, tutorial drags fall
                // through to normal handling.
                if(guideIndex == 2 && guideStep == 0)
                {
                    if(cardManager.cardBean.id == 36)
                    {
                        playerActionState = 0;
                        cardManager.transform.DOMove(transform.position, 0.5f).OnComplete(() => {
                            playerActionState = 0;
                            cardManager.transform.SetParent(view_playCards.transform.GetChild(1).GetChild(0), false);
                            resetPutCardsView();
                            ShowGuideStep();
                            Btn_FinishAction.transform.gameObject.SetActive(true);

                        });
                    }
                    else
                    {
                        return;
                      
                    }
                }
            }
            if (cardManager == null)
                return;
            // In step 9 only type-1 stock cards move. The first drag of a card lists its bean and
            // flies it to the play area, and playerActionState is 0 during the 0.5 s flight so
            // further drags are ignored. A drag on a card that is already listed sends it back to
            // the hand container as its last sibling, and the bean is removed on arrival.
            if (nowGameStep == 9)
            {
                if(cardManager.cardBean.type != 1)
                {
                    ShowToast("请移动股票卡");
                    return;
                }
                audioPlayer.playSound(Sound_playCard2);
                if (!putStockpileCardBean.Contains(cardManager.cardBean))//如果是财富兑换阶段 点击要有判断
                {
                    putStockpileCardBean.Add(cardManager.cardBean);
                    playerActionState = 0;
                    cardManager.transform.DOMove(transform.position, 0.5f).OnComplete(() => {
                        playerActionState = 1;
                        cardManager.transform.SetParent(view_playCards.transform.GetChild(1).GetChild(0), false);
                        resetPutCardsView();
                        resetStockpileCard(meSeat);

                    });
                }
                else
                {
                    cardManager.transform.DOMove(myHandCardsPoint.transform.position, 0.5f).OnComplete(()=>
                    {
                        cardManager.transform.SetParent(playerControls[meSeat].transform.GetChild(5).GetChild(3), false);
                        cardManager.transform.SetAsLastSibling();
                        resetStockpileCard(meSeat);
                        putStockpileCardBean.Remove(cardManager.cardBean);
                        resetPutCardsView();
                    });
               
                }
            }
            // In step 6, cards in the local stock container are rejected. Other cards move freely
            // by the delta, but only while strictly inside the rectangle between view_touchMarker
            // child 1 (bottom-left) and child 0 (top-right). With corners (0,0) and (10,5), a step
            // to (11,3) is refused and the card stays put.
            if (nowGameStep == 6)
            {
                if(cardManager.transform.parent == playerControls[meSeat].transform.GetChild(5).GetChild(3))
                {
                    ShowToast("请移动行动卡");
                    return;
                }
                audioPlayer.playSound(Sound_playCard1);
                // Keeping the world position stops the card from jumping when it leaves its
                // container, and last-sibling order draws it above the other cards.
                cardManager.transform.SetParent(transform, true);
                cardManager.transform.SetAsLastSibling();
                Vector3 newPosition = cardManager.transform.position + pDelta;

                var checkPosition = newPosition;
                var maxRightTop = view_touchMarker.GetChild(0).position;
                var maxLeftButtom = view_touchMarker.GetChild(1).position;
                if (checkPosition.x > maxLeftButtom.x && checkPosition.x < maxRightTop.x && checkPosition.y > maxLeftButtom.y && checkPosition.y < maxRightTop.y)
                {
                    cardManager.transform.position = newPosition;
                }
            }
        }
    }
}
