using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Linq;
namespace Stockpile {
	public partial class StockpileGame : AlvaraBaseGameControl {

        /// <summary>
        /// 隐藏其他玩家手中的股息卡
        /// </summary>
        void hideOtherPlayerCards()
        {
            // Runs over every seat except the local one (meSeat). Each card under child 5/3 gets a
            // 1.5 scale, is moved to a local position taken from the player's own transform
            // position, and is switched off, so opponents' cards go back to being hidden.
            // resetYetDividendCards schedules this one second after laying out revealed cards, so
            // that row stays visible for about that second.
            for (int i = 0; i < playerControls.Count; i++)
            {
                StockpilePlayerManager playerManager = playerControls[i];
                if (playerManager.playerBean.seatNum!=meSeat)
                {
                    if (playerManager.transform.GetChild(5).GetChild(3).childCount > 0)
                    {
                        for (int j = 0; j <  playerManager.transform.GetChild(5).GetChild(3).childCount; j++)
                        {
                            GameObject dividendCard =  playerManager.transform.GetChild(5).GetChild(3).GetChild(j).gameObject;
                            dividendCard.transform.DOScale(new Vector3(1.5f, 1.5f), 0f);
                            dividendCard.transform.localPosition = playerManager.transform.position;
                            dividendCard.transform.gameObject.SetActive(false);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 能否获得股息
        /// </summary>
        void resetYetDividendCards(StockpilePlayerManager playerManager)
        {
            // Handles an opponent's cards that a dividend has revealed. Each active card is
            // processed once. A card already doubled pays the player 10 and shows the money label.
            // A card not yet doubled becomes doubled and is redrawn by DrawTheCard. The cards are
            // then laid out in a row at scale 0.8, and hideOtherPlayerCards is scheduled for one
            // second later.
            List<GameObject> yetDividendCards_active = new List<GameObject>();
            for (int i = 0; i < playerManager.transform.GetChild(5).GetChild(3).childCount; i++)
            {
                GameObject card =  playerManager.transform.GetChild(5).GetChild(3).GetChild(i).gameObject;
                // Only cards that playerPutActionCard activated for the companies that reached the
                // cap are counted here. Inactive cards belong to other companies.
                if (card.activeInHierarchy)
                {
                    yetDividendCards_active.Add(card);
                }
            }
            if (yetDividendCards_active.Count > 0)
            {
                for (int i = 0; i < yetDividendCards_active.Count; i++)
                {
                    // A card reaching the cap a second time pays out, while the first time only
                    // marks it doubled, the same rule playerPutActionCard applies inline to the
                    // local player's cards.
                    if (yetDividendCards_active[i].GetComponent<StockpileCardManager>().cardBean.isDouble)
                    {

                        playerManager.transform.GetChild(7).gameObject.SetActive(true);
                        // The label shows the number of revealed cards times 10, so three active
                        // cards give "+30", while the money below rises by 10 for each doubled
                        // card this loop reaches. hideAddMoney is invoked by name 1.5 seconds
                        // later.
                        playerManager.transform.GetChild(7).GetComponent<Text>().text = "+" + (yetDividendCards_active.Count * 10).ToString();
                        Invoke("hideAddMoney", 1.5f);
                        playerManager.playerBean.money += 10;
                        // sendMoneyToPlayer and RefreshPlayerGameShowInfo run once per doubled
                        // card, each time right after its 10 is added.
                        sendMoneyToPlayer(playerManager.playerBean.seatNum);
                        playerManager.RefreshPlayerGameShowInfo();
                    }
                    else
                    {
                        // The bean is edited in place, so the doubled flag stays on this card for
                        // the next time its company reaches the cap.
                        yetDividendCards_active[i].GetComponent<StockpileCardManager>().cardBean.isDouble = true;
                        DrawTheCard(yetDividendCards_active[i]);
                    }
                    yetDividendCards_active[i].transform.DOScale(new Vector3(0.8f, 0.8f), 0f);

                    // Seats with index 1 or 3 grow the row leftwards from the anchor at child 5/4,
                    // and the others grow it rightwards. Cards sit 75 apart (70 plus a 5 gap) at y
                    // −70, so the third card (i = 2) lands 150 from the anchor.
                    if (playerManager.index == 1 || playerManager.index == 3)
                    {
                        yetDividendCards_active[i].transform.localPosition = new Vector3(playerManager.transform.GetChild(5).GetChild(4).localPosition.x - (i * (70 + 5)), -70);
                    }
                    else
                    {
                        yetDividendCards_active[i].transform.localPosition = new Vector3(playerManager.transform.GetChild(5).GetChild(4).localPosition.x + (i * (70 + 5)), -70);
                    }
                }
            }
            // Scheduled whether or not any card was active.
            Invoke("hideOtherPlayerCards", 1f); 
        }
        /// <summary>
        /// Marks a bid on one bidding area. biddingMoney is turned into a button position, and that
        /// button takes the bidder's colour and is disabled. Every cheaper button is greyed and
        /// disabled. The bid is then appended to that area's history list, which
        /// resetBiddingAreaButton reads. Buttons above the bid are not touched.
        /// </summary>
        void playerBidding(Stockpile_PlayerActionBean actionBean)
        {
            audioPlayer.playSound(Sound_otherBid);
            StockpilePlayerManager playerManager = playerControls[actionBean.playerSeat];
            // Only the eight amounts 0, 1, 3, 6, 10, 15, 20 and 25 are mapped, to positions 0 to 7
            // in that order. For example, a bid of 10 selects the fifth button (index 4). Any
            // other amount leaves the index at −1.
            int loseMoneyIndex=-1;
            switch (actionBean.biddingMoney)
            {
                case 0:
                    loseMoneyIndex = 0;
                    break;
                case 1:
                    loseMoneyIndex = 1;
                    break;
                case 3:
                    loseMoneyIndex = 2;
                    break;
                case 6:
                    loseMoneyIndex = 3;
                    break;
                case 10:
                    loseMoneyIndex = 4;
                    break;
                case 15:
                    loseMoneyIndex = 5;
                    break;
                case 20:
                    loseMoneyIndex = 6;
                    break;
                case 25:
                    loseMoneyIndex = 7;
                    break;
            }
            Image changeImage =  biddingArea[actionBean.biddingIndex].transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Image>();
            // When there is a local seat (meSeat above −1), the local player's own bid uses the
            // last sprite in playerBtnBgSprite and other bidders use the sprite at their index. A
            // spectator sees every bidder in their index colour.
            if (meSeat > -1)
            {
                if (actionBean.playerSeat!= meSeat)
                {
                    changeImage.sprite = playerBtnBgSprite[playerManager.index];
                }
                else
                {
                    changeImage.sprite = playerBtnBgSprite[playerBtnBgSprite.Count - 1];
                }
            }
            else
            {
                changeImage.sprite = playerBtnBgSprite[playerManager.index];
            }

            // For a bid of 6 (index 3), buttons 0 to 2 are greyed and disabled here.
            // clickPlayerSeat is written with the bidder's seat on every pass, so it ends the same
            // whatever the button count.
            for (int i = 0; i < biddingArea[actionBean.biddingIndex].transform.GetChild(1).childCount; i++)
            {

                if (i<loseMoneyIndex)
                {
                    biddingArea[actionBean.biddingIndex].transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = btnBgNormalSprite;
                    biddingArea[actionBean.biddingIndex].transform.GetChild(1).GetChild(i).GetComponent<Button>().interactable = false;
                }
                biddingArea[actionBean.biddingIndex].GetComponent<StockpileBiddingManager>().clickPlayerSeat = playerManager.playerBean.seatNum;

            }
            biddingArea[actionBean.biddingIndex].transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Button>().interactable = false;
            // biddingIndex 0 to 4 picks the history list, and any other value stores nothing.
            // resetBiddingAreaButton later reads only the last entry of each list.
            switch (actionBean.biddingIndex)
            {
                case 0:
                    bidding0.Add(actionBean);
                    break;
                case 1:
                    bidding1.Add(actionBean);
                    break;
                case 2:
                    bidding2.Add(actionBean);
                    break;
                case 3:
                    bidding3.Add(actionBean);
                    break;
                case 4:
                    bidding4.Add(actionBean);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds an area's buttons from the most recent bid in its history. Every button gets
        /// the normal sprite, those below the bid are disabled, and the bid's own button is
        /// disabled and coloured. The list is chosen by the component's biddingIndex; the index
        /// argument only picks the area. That list must hold at least one bid, because its Count −
        /// 1 entry is read. Unlike playerBidding, the bid button always takes playerBtnBgSprite at
        /// the bidder's index, with no separate sprite for the local seat.
        /// </summary>
        void resetBiddingAreaButton(int index)
        {
            StockpileBiddingManager biddingManager= biddingArea[index].GetComponent<StockpileBiddingManager>();
            int loseMoneyIndex = -1;
            switch (biddingManager.biddingIndex)
            {
                case 0:
                    // Same eight-step mapping as in playerBidding: 0, 1, 3, 6, 10, 15, 20 and 25
                    // give 0 to 7.
                    switch (bidding0[bidding0.Count-1].biddingMoney)
                    {
                        case 0:
                            loseMoneyIndex = 0;
                            break;
                        case 1:
                            loseMoneyIndex = 1;
                            break;
                        case 3:
                            loseMoneyIndex = 2;
                            break;
                        case 6:
                            loseMoneyIndex = 3;
                            break;
                        case 10:
                            loseMoneyIndex = 4;
                            break;
                        case 15:
                            loseMoneyIndex = 5;
                            break;
                        case 20:
                            loseMoneyIndex = 6;
                            break;
                        case 25:
                            loseMoneyIndex = 7;
                            break;
                    }
                    // Every button's sprite is reset here, including those above the bid, so
                    // earlier colours are cleared. This method never sets interactable back to
                    // true.
                    for (int i = 0; i < biddingArea[index].transform.GetChild(1).childCount; i++)
                    {
                        if (i < loseMoneyIndex)
                        {
                            biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Button>().interactable = false;
                        }
                        biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = btnBgNormalSprite;
                    }
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Button>().interactable = false;
                    // The last bid's seat is looked up in playerControls to find its colour index.
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Image>().sprite = playerBtnBgSprite[playerControls[bidding0[bidding0.Count-1].playerSeat].index];
                    break;
                // Cases 1 to 4 repeat case 0 with bidding1 to bidding4.
                case 1:
                    switch (bidding1[bidding1.Count - 1].biddingMoney)
                    {
                        case 0:
                            loseMoneyIndex = 0;
                            break;
                        case 1:
                            loseMoneyIndex = 1;
                            break;
                        case 3:
                            loseMoneyIndex = 2;
                            break;
                        case 6:
                            loseMoneyIndex = 3;
                            break;
                        case 10:
                            loseMoneyIndex = 4;
                            break;
                        case 15:
                            loseMoneyIndex = 5;
                            break;
                        case 20:
                            loseMoneyIndex = 6;
                            break;
                        case 25:
                            loseMoneyIndex = 7;
                            break;
                    }
                    for (int i = 0; i < biddingArea[index].transform.GetChild(1).childCount; i++)
                    {
                        if (i < loseMoneyIndex)
                        {
                            biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Button>().interactable = false;
                        }
                        biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = btnBgNormalSprite;
                    }
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Button>().interactable = false;
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Image>().sprite = playerBtnBgSprite[playerControls[bidding1[bidding1.Count-1].playerSeat].index];
                    break;
                case 2:
                    switch (bidding2[bidding2.Count - 1].biddingMoney)
                    {
                        case 0:
                            loseMoneyIndex = 0;
                            break;
                        case 1:
                            loseMoneyIndex = 1;
                            break;
                        case 3:
                            loseMoneyIndex = 2;
                            break;
                        case 6:
                            loseMoneyIndex = 3;
                            break;
                        case 10:
                            loseMoneyIndex = 4;
                            break;
                        case 15:
                            loseMoneyIndex = 5;
                            break;
                        case 20:
                            loseMoneyIndex = 6;
                            break;
                        case 25:
                            loseMoneyIndex = 7;
                            break;
                    }
                    for (int i = 0; i < biddingArea[index].transform.GetChild(1).childCount; i++)
                    {
                        if (i < loseMoneyIndex)
                        {
                            biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Button>().interactable = false;
                        }
                        biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = btnBgNormalSprite;
                    }
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Button>().interactable = false;
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Image>().sprite = playerBtnBgSprite[playerControls[bidding2[bidding2.Count-1].playerSeat].index];
                    break;
                case 3:
                    switch (bidding3[bidding3.Count - 1].biddingMoney)
                    {
                        case 0:
                            loseMoneyIndex = 0;
                            break;
                        case 1:
                            loseMoneyIndex = 1;
                            break;
                        case 3:
                            loseMoneyIndex = 2;
                            break;
                        case 6:
                            loseMoneyIndex = 3;
                            break;
                        case 10:
                            loseMoneyIndex = 4;
                            break;
                        case 15:
                            loseMoneyIndex = 5;
                            break;
                        case 20:
                            loseMoneyIndex = 6;
                            break;
                        case 25:
                            loseMoneyIndex = 7;
                            break;
                    }
                    for (int i = 0; i < biddingArea[index].transform.GetChild(1).childCount; i++)
                    {
                        if (i < loseMoneyIndex)
                        {
                            biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Button>().interactable = false;
                        }
                        biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = btnBgNormalSprite;
                    }
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Button>().interactable = false;
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Image>().sprite = playerBtnBgSprite[playerControls[bidding3[bidding3.Count-1].playerSeat].index];
                    break;
                case 4:

                    switch (bidding4[bidding4.Count - 1].biddingMoney)
                    {
                        case 0:
                            loseMoneyIndex = 0;
                            break;
                        case 1:
                            loseMoneyIndex = 1;
                            break;
                        case 3:
                            loseMoneyIndex = 2;
                            break;
                        case 6:
                            loseMoneyIndex = 3;
                            break;
                        case 10:
                            loseMoneyIndex = 4;
                            break;
                        case 15:
                            loseMoneyIndex = 5;
                            break;
                        case 20:
                            loseMoneyIndex = 6;
                            break;
                        case 25:
                            loseMoneyIndex = 7;
                            break;
                    }
                    for (int i = 0; i < biddingArea[index].transform.GetChild(1).childCount; i++)
                    {

                        if (i < loseMoneyIndex)
                        {
                            biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Button>().interactable=false;
                        }
                        biddingManager.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = btnBgNormalSprite;
                    }
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Button>().interactable = false;
                    biddingManager.transform.GetChild(1).GetChild(loseMoneyIndex).GetComponent<Image>().sprite = playerBtnBgSprite[playerControls[bidding4[bidding4.Count - 1].playerSeat].index];
                    break;
            }
        }
        /// <summary>
        /// 玩家先抛出行动卡
        /// </summary>
        /// <param name="actionBean"></param>
        void playerPutActionCard(Stockpile_PlayerActionBean actionBean)
        {
            // Applies an action card. Each listed company rises or falls by 2. Companies at 11 or
            // more pay dividends on matching stock cards, and companies at 0 or less wipe out
            // matching cards. Then the acting player's type 3 cards are destroyed, and all company
            // values pass through showCompanyValue and are written to their labels. The rises are
            // processed in full, dividends included, before any fall is applied.
            audioPlayer.playSound(Sound_playCard1);
            if (actionBean.stockpileUpCompany.Count > 0)
            {
                for (int i = 0; i < actionBean.stockpileUpCompany.Count; i++)
                {
                    // minCompany holds the old value and maxCompany the new one, and
                    // changeCompanyText holds the company's label. These shared fields are set
                    // right before ChangeTextValue starts and are overwritten on the next pass.
                    // For example, a company at 9 gives 9 and 11.
                    minCompany = companyValue[actionBean.stockpileUpCompany[i]];
                    companyValue[actionBean.stockpileUpCompany[i]] += 2;
                    maxCompany = companyValue[actionBean.stockpileUpCompany[i]];
                    changeCompanyText = comPanyValueLayer.transform.GetChild(actionBean.stockpileUpCompany[i]).GetChild(0).GetChild(0).GetComponent<Text>();
                    StartCoroutine(ChangeTextValue());
                    audioPlayer.playSound(Sound_stockpileUp);
                }
                bool dividendPaid = false;
                // Checks all companies, not only the ones just raised, so any value at 11 or more
                // triggers payouts. cardBean.company is 1-based, hence company − 1 == i.
                for (int i = 0; i < companyValue.Count; i++)
                {
                    if (companyValue[i]>=11)
                    {
                        dividendPaid = true;
                        for (int j = 0; j < playerControls.Count; j++)
                        {
                            if (playerControls[j].transform.GetChild(5).GetChild(3).childCount>0)
                            {
                                for (int k = 0; k <  playerControls[j].transform.GetChild(5).GetChild(3).childCount; k++)
                                {
                                    GameObject card =  playerControls[j].transform.GetChild(5).GetChild(3).GetChild(k).gameObject;
                                    StockpileCardManager cardManager = card.GetComponent<StockpileCardManager>();
                                    if (cardManager.cardBean.company-1==i)
                                    {
                                        // For the local seat the rule is applied here: a doubled
                                        // card pays 10 and a plain card becomes doubled.
                                        // Opponents' matching cards are only switched on, and
                                        // resetYetDividendCards applies the same rule to them
                                        // afterwards.
                                        if (cardManager.cardBean.isDouble)
                                        {
                                            if (playerControls[j].playerBean.seatNum == meSeat)
                                            {
                                                playerControls[j].playerBean.money += 10;
                                                sendMoneyToPlayer(meSeat);
                                                playerControls[j].RefreshPlayerGameShowInfo();
                                            }
                                            else
                                            {
                                                card.transform.gameObject.SetActive(true);
                                            }
                                        }
                                        else
                                        {
                                            if (playerControls[j].playerBean.seatNum == meSeat)
                                            {
                                                cardManager.cardBean.isDouble = true;
                                            }
                                            else
                                            {
                                                card.transform.gameObject.SetActive(true);
                                            }
                                        }
                                        // Every matching card is redrawn, whoever owns it.
                                        DrawTheCard(card);
                                    }
                                }
                            }

                        }
                        // The value passes through showCompanyValue only after this company's
                        // cards have been handled for all players.
                        companyValue[i] = showCompanyValue(companyValue[i]);
                    }
                }
                // Only opponents go through resetYetDividendCards; the local seat was already paid
                // in the loop above.
                if (dividendPaid)
                {
                    for (int j = 0; j < playerControls.Count; j++)
                    {
                        if (playerControls[j].playerBean.seatNum!=meSeat)
                        {
                            // Runs once after every company that hit the cap has revealed its
                            // cards, so each revealed card is processed once.
                            resetYetDividendCards(playerControls[j]);
                        }
                    }
                }
            }
            // Falls are applied only after the rise phase, including its dividends, has finished.
            if (actionBean.stockpileDownCompany.Count>0)
            {
                for (int i = 0; i < actionBean.stockpileDownCompany.Count; i++)
                {
                    minCompany = companyValue[actionBean.stockpileDownCompany[i]];
                    companyValue[actionBean.stockpileDownCompany[i]] -= 2;
                    maxCompany = companyValue[actionBean.stockpileDownCompany[i]];
                    changeCompanyText = comPanyValueLayer.transform.GetChild(actionBean.stockpileDownCompany[i]).GetChild(0).GetChild(0).GetComponent<Text>();
                    StartCoroutine(ChangeTextValue());
                    audioPlayer.playSound(Sound_stockpileDown);
                }
                // A company at 0 or less removes every matching card. The card's bean leaves
                // playerStockCards, the local player's card object is destroyed, and an opponent's
                // card is switched on so that resetBrokenCards can show it before it goes.
                for (int i = 0; i < companyValue.Count; i++)
                {
                    if (companyValue[i] <= 0)
                    {
                        for (int j = 0; j < playerControls.Count; j++)
                        {
                            if (playerControls[j].transform.GetChild(5).GetChild(3).childCount>0)
                            {
                                for (int k = 0; k < playerControls[j].transform.GetChild(5).GetChild(3).childCount; k++)
                                {
                                    GameObject card = playerControls[j].transform.GetChild(5).GetChild(3).GetChild(k).gameObject;
                                    StockpileCardManager cardManager = card.GetComponent<StockpileCardManager>();
                                    if (cardManager.cardBean.company - 1 == i)
                                    {
                                        playerControls[j].playerBean.playerStockCards.Remove(cardManager.cardBean);
                                        if (playerControls[j].playerBean.seatNum == meSeat)
                                        {
                                            if (card != null)
                                            {
                                                // Destroy only takes effect at the end of the frame,
                                                // so childCount and the indexes in this loop do not
                                                // shift.
                                                Destroy(card);
                                            }
                                        }
                                        else
                                        {
                                            cardManager.transform.gameObject.SetActive(true);
                                        }
                                        Debug.Log("出行动卡阶段本地" + playerControls[j].playerBean.nickname + "抛出" + i);
                                        Debug.Log("出行动卡阶段本地" + playerControls[j].playerBean.nickname + "剩余" + playerControls[j].playerBean.playerStockCards.Count);
                                    }
                                }
                            }
                        }
                        // resetBrokenCards runs inside the per-company loop, once for each company
                        // found at 0 or less. It picks active cards whose beans are no longer in
                        // playerStockCards.
                        for (int j = 0; j < playerControls.Count; j++)
                        {
                            if (playerControls[j].playerBean.seatNum != meSeat)
                            {
                                resetBrokenCards(playerControls[j]);
                            }
                        }
                        companyValue[i] = showCompanyValue(companyValue[i]);
                    }
                }
            }
            // Runs for every action card, after both phases. The acting player's cards with type 3
            // are destroyed; destruction is deferred to the end of the frame, so the loop's
            // indexes hold.
            StockpilePlayerManager playerManager = playerControls[actionBean.playerSeat];
            for (int i = 0; i < playerManager.transform.GetChild(5).GetChild(3).childCount; i++)
            {
                GameObject card =  playerManager.transform.GetChild(5).GetChild(3).GetChild(i).gameObject;
                if (card.GetComponent<StockpileCardManager>().cardBean.type==3)
                {
                    Destroy(card);
                }
            }
            // Only the local seat rebuilds its cards through resetStockpileCard.
            if (playerManager.playerBean.seatNum == meSeat)
            {
                resetStockpileCard(meSeat);
            }
            // Finally every company value is stored and shown through showCompanyValue, whether or
            // not it changed.
            for (int i = 0; i < companyValue.Count; i++)
            {
                companyValue[i] = showCompanyValue(companyValue[i]);
                comPanyValueLayer.transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>().text = (showCompanyValue(companyValue[i])).ToString();
            }
        }
        /// <summary>
        /// Lays out an opponent's cards that are switched on but whose beans are no longer in
        /// playerStockCards, which are the ones removed by a company falling to 0 or less. They go
        /// into the same 0.8-scale row used by resetYetDividendCards, and then one removal
        /// animation starts per card. Cards still in playerStockCards, and inactive ones, stay
        /// untouched.
        /// </summary>
        void resetBrokenCards(StockpilePlayerManager playerManager)
        {
            List<GameObject> brokenCards = new List<GameObject>();
            for (int i = 0; i < playerManager.transform.GetChild(5).GetChild(3).childCount; i++)
            {
                GameObject card = playerManager.transform.GetChild(5).GetChild(3).GetChild(i).gameObject;
                if (card.activeInHierarchy && !playerManager.playerBean.playerStockCards.Contains(card.GetComponent<StockpileCardManager>().cardBean))
                {
                    brokenCards.Add(card);
                }
            }
            if (brokenCards.Count > 0)
            {
                for (int i = 0; i < brokenCards.Count; i++)
                {
                    // Index 1 or 3 grows the row leftwards from child 5/4 and the rest grow it
                    // rightwards, 75 apart at y −70. Both branches set the same 0.8 scale.
                    if (playerManager.index == 1 || playerManager.index == 3)
                    {
                        brokenCards[i].transform.DOScale(new Vector3(0.8f, 0.8f), 0f);
                        brokenCards[i].transform.localPosition = new Vector3(playerManager.transform.GetChild(5).GetChild(4).localPosition.x - (i * (70 + 5)), -70);
                    }
                    else
                    {
                        brokenCards[i].transform.DOScale(new Vector3(0.8f, 0.8f), 0f);
                        brokenCards[i].transform.localPosition = new Vector3(playerManager.transform.GetChild(5).GetChild(4).localPosition.x + (i * (70 + 5)), -70);
                    }
                }
                // All coroutines start in the same frame, so the cards vanish together rather than
                // in turn.
                for (int i = 0; i < brokenCards.Count; i++)
                {
                    StartCoroutine(showBrokenStockpileCards(brokenCards[i]));

                }
            }

        }
        /// <summary>
        /// Waits 0.1 seconds and plays the delete sound. It then pops the card to scale 1 in 0.05
        /// seconds, holds for 0.2 and shrinks it to 0 in 0.15, about 0.5 seconds in all before the
        /// card is destroyed. The null check covers a card already destroyed elsewhere, which
        /// Unity's overloaded comparison reports as null.
        /// </summary>
        IEnumerator showBrokenStockpileCards(GameObject card)
        {

            yield return new WaitForSeconds(0.1f);
            audioPlayer.playSound(Sound_CardDelete);
            Sequence s = DOTween.Sequence();
            s.Append(card.transform.DOScale(1f, 0.05f));
            s.AppendInterval(0.2f);
            s.Append(card.transform.DOScale(0f, 0.15f));
            s.onComplete = () =>{
                if (card != null)
                {
                    Destroy(card);
                }

            };
        }
        /// <summary>
        /// 玩家出售股票
        /// </summary>
        /// <param name="actionBean"></param>
        void playerPutStockpileCard(Stockpile_PlayerActionBean actionBean)
        {
            // Shows a sale. It clears the previous sale view and stockpileCards, then finds each
            // sold card among the player's cards by id, reveals it face up and removes its bean
            // from playerStockCards. The player is then paid the sum of the sold companies'
            // current values. The money is added at once; ChangePlayerScore and the "+" label only
            // display it, while playerPutStockpileCards flies the revealed cards into the view one
            // by one. An empty sale hides the view and shows a toast.
            view_gameHint.transform.gameObject.SetActive(false);
            Text_gameHint.text = null;
            clearPutCardsView();
            stockpileCards.Clear();
            StockpilePlayerManager playerManager = playerControls[actionBean.playerSeat];
            // minCompany is reused here as the starting money for ChangePlayerScore, and
            // maxCompany receives the final money below.
            minCompany = playerManager.playerBean.money;
            int addMoney = 0;
            Text addMoneyText = playerManager.transform.GetChild(7).GetComponent<Text>();
            if (actionBean.stockpileCards.Count>0)
            {
                
                view_playCards.SetActive(true);
                // The title is numbered from turnSeat + 1, not from actionBean.playerSeat.
                view_putCardsTitle.text= Convert.ToString(turnSeat+1) + "号玩家" + "出售股票卡";
                if (playerManager.transform.GetChild(5).GetChild(3).childCount > 0)
                {
                    for (int i = 0; i < actionBean.stockpileCards.Count; i++)
                    {
                        // Matching is by id against every child, so a sold card that is missing
                        // from child 5/3 is still paid for below but not shown.
                        for (int j = 0; j < playerManager.transform.GetChild(5).GetChild(3).childCount; j++)
                        {
                            GameObject playCard = playerManager.transform.GetChild(5).GetChild(3).GetChild(j).gameObject;
                            StockpileCardManager cardManager = playCard.GetComponent<StockpileCardManager>();
                            if (cardManager.cardBean.id==actionBean.stockpileCards[i].id)
                            {
                                playCard.transform.gameObject.SetActive(true);
                                cardManager.state = StockpileCardManager.CardState.Front;
                                cardManager.StartFront();
                                // Child 0 is reset to no rotation and child 1 is turned 90° about
                                // Y, whatever they were before.
                                cardManager.transform.GetChild(0).rotation = Quaternion.Euler(0, 0f, 0f);
                                cardManager.transform.GetChild(1).rotation = Quaternion.Euler(0, 90f, 0f);
                                DrawTheCard(playCard);
                                stockpileCards.Add(playCard);
                                playerManager.playerBean.playerStockCards.Remove(cardManager.cardBean);
                                Debug.Log("本地" + playerManager.playerBean.nickname + "出卡" + stockpileCards.Count + "张后剩余" + playerManager.playerBean.playerStockCards.Count);
                            }
                        }
                    }
                    
                }
                // Each sold card pays companyValue[company − 1], or twice that if the card is
                // doubled. The doubled flag comes from actionBean.stockpileCards, not from the
                // local card. For example, a doubled company-2 card with companyValue[1] at 7 adds
                // 14. A company outside 1 to 6 adds nothing.
                for (int i = 0; i < actionBean.stockpileCards.Count; i++)
                {
                    if (actionBean.stockpileCards[i].isDouble)
                    {
                        switch (actionBean.stockpileCards[i].company)
                        {
                            case 1:
                                playerManager.playerBean.money += companyValue[0] * 2;
                                addMoney += (companyValue[0] * 2);
                                break;
                            case 2:
                                playerManager.playerBean.money += companyValue[1] * 2;
                                addMoney += (companyValue[1] * 2);
                                break;
                            case 3:
                                playerManager.playerBean.money += companyValue[2] * 2;
                                addMoney += (companyValue[2] * 2);
                                break;
                            case 4:
                                playerManager.playerBean.money += companyValue[3] * 2;
                                addMoney += (companyValue[3] * 2);
                                break;
                            case 5:
                                playerManager.playerBean.money += companyValue[4] * 2;
                                addMoney += (companyValue[4] * 2);
                                break;
                            case 6:
                                playerManager.playerBean.money += companyValue[5] * 2;
                                addMoney += (companyValue[5] * 2);
                                break;
                        }
                    }
                    else
                    {
                        switch (actionBean.stockpileCards[i].company)
                        {
                            case 1:
                                playerManager.playerBean.money += companyValue[0];
                                addMoney += (companyValue[0]);
                                break;
                            case 2:
                                playerManager.playerBean.money += companyValue[1];
                                addMoney += (companyValue[1]);
                                break;
                            case 3:
                                playerManager.playerBean.money += companyValue[2];
                                addMoney += (companyValue[2]);
                                break;
                            case 4:
                                playerManager.playerBean.money += companyValue[3];
                                addMoney += (companyValue[3]);
                                break;
                            case 5:
                                playerManager.playerBean.money += companyValue[4];
                                addMoney += (companyValue[4]);
                                break;
                            case 6:
                                playerManager.playerBean.money += companyValue[5];
                                addMoney += (companyValue[5]);
                                break;
                        }
                    }
                }
                // maxCompany and changeCompanyText are set right before ChangePlayerScore starts;
                // these are the same shared fields the company animations use.
                maxCompany = playerManager.playerBean.money;
                changeCompanyText = playerManager.text_score;
                StartCoroutine(ChangePlayerScore());
                playerManager.transform.GetChild(7).gameObject.SetActive(true);
                addMoneyText.text = "+" + addMoney.ToString();
                // The label is hidden by name through Invoke after 2 seconds, however long the
                // card animations take.
                Invoke("hideAddMoney", 2f);
                // The card chain starts at index 0. It is only entered here, when the action lists
                // at least one card.
                StartCoroutine(playerPutStockpileCards(0));
            }
            else
            {
                view_playCards.transform.gameObject.SetActive(false);
                ShowToast("玩家本回合放弃出售股票卡");
            }
        }
        /// <summary>
        /// Flies stockpileCards[index] to this object's position while scaling it to 2, pauses,
        /// then moves it onto card_hold's child 1 at scale 1.5. The steps take 0.5 + 0.3 + 0.2 = 1
        /// second, matching the one-second wait before the next card starts in a fresh coroutine.
        /// Each landed card is reparented under card_hold's child 0 and spaced 45 apart from child
        /// 1's x, so the third card (index 2) sits at x + 90.
        /// </summary>
        IEnumerator playerPutStockpileCards(int index)
        {
            audioPlayer.playSound(Sound_playCard2);
            if (index== stockpileCards.Count)
            {
                StopCoroutine(playerPutStockpileCards(index));
            }
            GameObject card = stockpileCards[index];
            Transform card_hold = view_playCards.transform.GetChild(1).transform;
            Sequence s = DOTween.Sequence();
            s.Append(card.transform.DOMove(this.transform.position, 0.5f));
            s.Join(card.transform.DOScale(2, 0.4f));
            s.AppendInterval(0.3f);
            s.Append(card.transform.DOMove(card_hold.transform.GetChild(1).transform.position,0.2f));
            s.Join(card.transform.DOScale(1.5f, 0.2f));
            s.onComplete = () => {
                // SetParent with true keeps the world position, and localPosition then snaps the
                // card into its slot.
                card.transform.SetParent(card_hold.transform.GetChild(0).transform,true);
                card.transform.DOScale(1.5f, 0f);
                card.transform.localPosition = new Vector3(card_hold.transform.GetChild(1).localPosition.x + 45 * index, 0f);
                // sendMoneyToPlayer is called for turnSeat once per landed card.
                sendMoneyToPlayer(turnSeat);
            };
            yield return new WaitForSeconds(1);
            index++;
            if (index < stockpileCards.Count)
            {
                StartCoroutine(playerPutStockpileCards(index));
            }
            else
            {
                StopCoroutine(playerPutStockpileCards(index));
            }
        }

        /// <summary>
        /// Destroys every card under the sale view's child 1/0. Destruction is deferred to the end
        /// of the frame, so childCount stays fixed while the loop runs.
        /// </summary>
        void clearPutCardsView()
        {
            if (view_playCards.transform.GetChild(1).GetChild(0).childCount>0)
            {
                for (int i = 0; i < view_playCards.transform.GetChild(1).GetChild(0).childCount; i++)
                {
                    Destroy(view_playCards.transform.GetChild(1).GetChild(0).GetChild(i).gameObject);
                }
            }
        }
        /// <summary>
        /// Re-lays the cards under the sale view's child 1/0 in child order, 45 apart from child
        /// 1's x at y 0, the same spacing playerPutStockpileCards gives. The list is gathered
        /// first, so the loop works on a fixed set while SetParent runs.
        /// </summary>
        void resetPutCardsView()
        {
            List<GameObject> cards = new List<GameObject>();
            if (view_playCards.transform.GetChild(1).GetChild(0).childCount > 0)
            {
                for (int i = 0; i < view_playCards.transform.GetChild(1).GetChild(0).childCount; i++)
                {
                    GameObject card = view_playCards.transform.GetChild(1).GetChild(0).GetChild(i).gameObject;
                    cards.Add(card);
                }
            }
            if (cards.Count>0)
            {
                for (int i = 0; i < cards.Count; i++)
                {
                    // The parent is the one the cards already have. Passing false keeps their
                    // local values, and the next line sets the position.
                    cards[i].transform.SetParent(view_playCards.transform.GetChild(1).GetChild(0), false);
                    cards[i].transform.localPosition = new Vector3(view_playCards.transform.GetChild(1).GetChild(1).localPosition.x + i * 45,0f,0f);
                }
            }
        }
    }
}
