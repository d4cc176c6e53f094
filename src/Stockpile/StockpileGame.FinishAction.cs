/*
 * Handles the local player's finish button and the helpers that go with it. clickEndActionButton
 * picks an action from nowGameStep and fills a Stockpile_PlayerActionBean. It wraps the bean as
 * JSON in a code 301 message, sends it with SendMsg, and then changes local money, companyValue
 * and card objects to match. Company values sit in the shared companyValue list with 0-based
 * indexes, while card company numbers start at 1. limitPlayerClickPriceButton turns off bid
 * buttons the player cannot pay for. The tutorial path drives guideIndex and guideStep instead and
 * ends with resetTutorialModeScene and a fixed result from ShowGuideGameOver.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Stockpile
{
    public partial class StockpileGame : AlvaraBaseGameControl
    {
        /// <summary>
        /// Handles the finish button for the local player. Tutorial mode only advances the scripted
        /// guide and sends nothing to the server; otherwise the branch taken depends on
        /// nowGameStep: 6 places the two start cards, 7 places a bid, 8 plays action cards, 9
        /// cashes in stock cards.
        /// </summary>
        public void clickEndActionButton() {
            // Tutorial mode always reaches the return below, whatever guideIndex and guideStep
            // hold, so it never runs the network branches that follow.
            if (mode == RunMode.Tutorial)
            {
                // The tutorial hint under the guide view is found by child position, so reordering
                // that hierarchy breaks this line.
                guideView.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(1).transform.gameObject.SetActive(false);
                // Only the pair guideIndex and guideStep decides what the tutorial does. A pair
                // that matches none of the three checks just hides the hint and returns.
                if (guideIndex == 0 && guideStep == 2) {
                    ShowGuidePage();
                }
                // At guide page 1, step 1 the play-cards view is shown and the finish button
                // hidden, so the player's next input has to come from the play cards.
                if (guideIndex == 1 && guideStep == 1)
                {
                    ShowGuidePage();
                    view_playCards.transform.gameObject.SetActive(true);
                    Btn_FinishAction.transform.gameObject.SetActive(false);
                }
                // Last tutorial step: grants the scripted 5 money, resets the board and shows the
                // scripted result screen one second later.
                if (guideIndex == 2 && guideStep == 1)
                {
                    HideGuideStep();
                    sendMoneyToPlayer(meSeat);
                    // The 5 is added straight to playerBean.money, and RefreshPlayerGameShowInfo
                    // then redraws the seat so the shown total includes it.
                    playerControls[meSeat].playerBean.money += 5;
                    playerControls[meSeat].RefreshPlayerGameShowInfo();
                    Btn_FinishAction.transform.gameObject.SetActive(false);
                    // initNewRound is called first and resetTutorialModeScene second. The latter
                    // only does anything while mode is Tutorial and meSeat is not -1, which holds
                    // on this path unless meSeat is -1.
                    initNewRound();
                    resetTutorialModeScene();
                    // Invoke looks the method up by name, so renaming ShowGuideGameOver silently
                    // stops the result screen.
                    Invoke("ShowGuideGameOver", 1);
                }
                return;
            }
            // From here the shared UI is reset before any branch runs. The hint is hidden and
            // emptied, playerActionState drops to 0, and the finish button and play view are
            // hidden, so the button cannot be pressed again until something shows it.
            audioPlayer.playSound(Sound_finishBtnClick);
            recoverBiddingLayerScale();
            view_gameHint.gameObject.SetActive(false);
            Text_gameHint.text = null;
            playerActionState = 0;
            Btn_FinishAction.transform.gameObject.SetActive(false);
            view_playCards.transform.gameObject.SetActive(false);
            // playerController is the local seat's manager. cardManager is scratch space that
            // every card loop below overwrites.
            StockpilePlayerManager playerController = playerControls[meSeat];
            StockpileCardManager cardManager;
            // Step 6 places the start cards, step 7 places a bid, step 8 plays action cards and
            // step 9 cashes in stock cards.
            if (nowGameStep != 6)
            {
                if (nowGameStep != 7)
                {
                    if (nowGameStep == 8)
                    {
                        // The step 8 message always carries code 301, the user id, the seat and
                        // the step. The three card lists are added below only when they are not
                        // empty.
                        AlvaraBaseMessageBean alvaraBaseMessageBean = new AlvaraBaseMessageBean();
                        alvaraBaseMessageBean.code = 301;
                        Stockpile_PlayerActionBean actionBean = new Stockpile_PlayerActionBean();
                        actionBean.playerId = NetManager.Instance().userData.userid;
                        actionBean.playerSeat = meSeat;
                        actionBean.nowGameStep = nowGameStep;
                        // GetRange(0, Count) sends a copy of the list. An empty list is left out,
                        // so those fields stay unset in the message.
                        if (playerController.playerBean.playerActionCards.Count > 0)
                        {
                            actionBean.actionCards = playerController.playerBean.playerActionCards.GetRange(0, playerController.playerBean.playerActionCards.Count);
                        }
                        if (stockpileUpCompany.Count > 0)
                        {
                            actionBean.stockpileUpCompany = stockpileUpCompany.GetRange(0, stockpileUpCompany.Count);
                        }
                        if (stockpileDownCompany.Count > 0)
                        {
                            actionBean.stockpileDownCompany = stockpileDownCompany.GetRange(0, stockpileDownCompany.Count);
                        }
                        // The action is sent before the local board changes, so local values are a
                        // prediction of what the server will apply.
                        alvaraBaseMessageBean.body = JsonMapper.ToJson(actionBean);
                        string message = JsonMapper.ToJson(alvaraBaseMessageBean);
                        SendMsg(message);
                        // Each raised company gains 2. minCompany and maxCompany hold the start
                        // and end values for the ChangeTextValue count-up, so with several raises
                        // at once each coroutine reads whatever values the last loop pass left.
                        if (stockpileUpCompany.Count > 0)
                        {
                            for (int i = 0; i < stockpileUpCompany.Count; i++)
                            {
                                // Example: a company at 9 raised once gives minCompany 9 and
                                // maxCompany 11 before its count-up coroutine starts, and
                                // companyValue then holds 11.
                                minCompany = companyValue[stockpileUpCompany[i]];
                                companyValue[stockpileUpCompany[i]] += 2;
                                maxCompany = companyValue[stockpileUpCompany[i]];
                                changeCompanyText = comPanyValueLayer.transform.GetChild(stockpileUpCompany[i]).GetChild(0).GetChild(0).GetComponent<Text>();
                                StartCoroutine(ChangeTextValue());
                            }
                            // The payout scan walks every company, not only the ones just raised.
                            // Any company already at 11 or more when this runs is paid out here as
                            // well.
                            for (int j = 0; j < companyValue.Count; j++)
                            {
                                // A company at 11 or more pays out. Your matching stock card
                                // becomes double if it was single; if it was already double it
                                // pays 10 money instead. Either way the card is drawn.
                                if (companyValue[j] >= 11)
                                {
                                    // Child 5/3 of a player view holds that player's stock cards;
                                    // card company values are 1-based, so company - 1 is the index
                                    // into companyValue.
                                    if (playerController.transform.GetChild(5).GetChild(3).childCount > 0)
                                    {
                                        for (int k = 0; k < playerController.transform.GetChild(5).GetChild(3).childCount; k++)
                                        {
                                            GameObject cardObject = playerController.transform.GetChild(5).GetChild(3).GetChild(k).gameObject;
                                            cardManager = playerController.transform.GetChild(5).GetChild(3).GetChild(k).GetComponent<StockpileCardManager>();
                                            // Example: when companyValue[2] reaches 11, a single
                                            // card with company 3 becomes double. If the same card
                                            // is hit again as a double, it pays 10 instead.
                                            if (cardManager.cardBean.company - 1 == j)
                                            {
                                                if (cardManager.cardBean.isDouble)
                                                {
                                                    // Money changes locally first. The seat display is
                                                    // then redrawn and sendMoneyToPlayer is called for
                                                    // the local seat, once for each double card paid.
                                                    playerController.playerBean.money += 10;
                                                    playerController.RefreshPlayerGameShowInfo();
                                                    sendMoneyToPlayer(meSeat);
                                                }
                                                else
                                                {
                                                    cardManager.cardBean.isDouble = true;
                                                }
                                                // DrawTheCard receives the card object in both
                                                // cases, after the double flag or the money has
                                                // already changed.
                                                DrawTheCard(cardObject);
                                            }
                                        }
                                    }
                                    // Other players' matching cards are only made visible here;
                                    // their payout is handled by resetYetDividendCards.
                                    for (int l = 0; l < playerControls.Count; l++)
                                    {
                                        StockpilePlayerManager otherPlayer = playerControls[l];
                                        if (otherPlayer.playerBean.seatNum != meSeat)
                                        {
                                            for (int m = 0; m < otherPlayer.transform.GetChild(5).GetChild(3).childCount; m++)
                                            {
                                                GameObject otherCardObject = otherPlayer.transform.GetChild(5).GetChild(3).GetChild(m).gameObject;
                                                cardManager = otherCardObject.GetComponent<StockpileCardManager>();
                                                if (cardManager.cardBean.company - 1 == j)
                                                {
                                                    otherCardObject.transform.gameObject.SetActive(value: true);
                                                }
                                            }
                                        }
                                    }
                                    // resetYetDividendCards runs once for every other seat for
                                    // each paying company, after that company's matching cards on
                                    // all other seats have been made visible.
                                    for (int seatIndex = 0; seatIndex < playerControls.Count; seatIndex++)
                                    {
                                        if (playerControls[seatIndex].playerBean.seatNum != meSeat)
                                        {
                                            resetYetDividendCards(playerControls[seatIndex]);
                                        }
                                    }
                                    // showCompanyValue caps the stored value, so a paid-out
                                    // company does not pay again on the next pass.
                                    companyValue[j] = showCompanyValue(companyValue[j]);
                                }
                            }
                        }
                        // Each lowered company loses 2. A company at 0 or below goes broke, and
                        // every stock card of that company is removed from its owner.
                        if (stockpileDownCompany.Count > 0)
                        {
                            for (int n = 0; n < stockpileDownCompany.Count; n++)
                            {
                                // Example: a company at 1 lowered once drops to -1. minCompany is
                                // 1 and maxCompany is -1, and the scan below treats that company
                                // as broke.
                                minCompany = companyValue[stockpileDownCompany[n]];
                                companyValue[stockpileDownCompany[n]] -= 2;
                                maxCompany = companyValue[stockpileDownCompany[n]];
                                changeCompanyText = comPanyValueLayer.transform.GetChild(stockpileDownCompany[n]).GetChild(0).GetChild(0).GetComponent<Text>();
                                StartCoroutine(ChangeTextValue());
                            }
                            // Like the payout scan, this checks every company, so one already at 0
                            // or below before this action is also handled here.
                            for (int downIndex = 0; downIndex < companyValue.Count; downIndex++)
                            {
                                if (companyValue[downIndex] <= 0)
                                {
                                    if (playerController.transform.GetChild(5).GetChild(3).childCount > 0)
                                    {
                                        for (int cardIndex = 0; cardIndex < playerController.transform.GetChild(5).GetChild(3).childCount; cardIndex++)
                                        {
                                            GameObject brokenCardObject = playerController.transform.GetChild(5).GetChild(3).GetChild(cardIndex).gameObject;
                                            cardManager = playerController.transform.GetChild(5).GetChild(3).GetChild(cardIndex).GetComponent<StockpileCardManager>();
                                            if (cardManager.cardBean.company - 1 == downIndex)
                                            {
                                                // Your broken cards are removed from the list and
                                                // destroyed. Other players' cards are removed from
                                                // their lists and only made visible, so
                                                // resetBrokenCards can deal with the objects.
                                                playerController.playerBean.playerStockCards.Remove(cardManager.cardBean);
                                                // Logs the broken company index and how many stock
                                                // cards the local player has left.
                                                Debug.Log("本地出行动卡自己抛出" + downIndex + "剩余" + playerController.playerBean.playerStockCards.Count);
                                                // The list entry is removed before the object is
                                                // destroyed. Because Destroy waits until the end of
                                                // the frame, cardIndex keeps pointing at the same
                                                // children for the rest of this loop.
                                                UnityEngine.Object.Destroy(brokenCardObject);
                                                audioPlayer.playSound(Sound_CardDelete);
                                            }
                                        }
                                    }
                                    for (int playerIndex = 0; playerIndex < playerControls.Count; playerIndex++)
                                    {
                                        StockpilePlayerManager otherPlayer = playerControls[playerIndex];
                                        if (otherPlayer.playerBean.seatNum == meSeat)
                                        {
                                            continue;
                                        }
                                        // The child count is read again on each pass. The objects
                                        // are only shown and not destroyed, so the count does not
                                        // change here.
                                        for (int otherCardIndex = 0; otherCardIndex < otherPlayer.transform.GetChild(5).GetChild(3).childCount; otherCardIndex++)
                                        {
                                            GameObject otherBrokenCardObject = otherPlayer.transform.GetChild(5).GetChild(3).GetChild(otherCardIndex).gameObject;
                                            cardManager = otherBrokenCardObject.GetComponent<StockpileCardManager>();
                                            if (cardManager.cardBean.company - 1 == downIndex)
                                            {
                                                otherPlayer.playerBean.playerStockCards.Remove(cardManager.cardBean);
                                                otherBrokenCardObject.transform.gameObject.SetActive(value: true);
                                                Debug.Log("本地出行动卡抛出" + downIndex + playerController.playerBean.nickname + "剩余" + playerController.playerBean.playerStockCards.Count);
                                            }
                                        }
                                    }
                                    // resetBrokenCards runs for each other seat after its broken
                                    // cards have been removed from its list and made visible.
                                    for (int seatIndex = 0; seatIndex < playerControls.Count; seatIndex++)
                                    {
                                        if (playerControls[seatIndex].playerBean.seatNum != meSeat)
                                        {
                                            resetBrokenCards(playerControls[seatIndex]);
                                        }
                                    }
                                    companyValue[downIndex] = showCompanyValue(companyValue[downIndex]);
                                }
                            }
                        }
                        // Played action cards live under child 5/2. Destroy takes effect at the
                        // end of the frame, so childCount stays valid through this loop.
                        if (playerController.playerBean.playerActionCards.Count > 0)
                        {
                            // The guard checks the action-card list, not childCount. When the list
                            // is empty, any objects under child 5/2 are left in place.
                            for (int actionCardIndex = 0; actionCardIndex < playerController.transform.GetChild(5).GetChild(2).childCount; actionCardIndex++)
                            {
                                UnityEngine.Object.Destroy(playerController.transform.GetChild(5).GetChild(2).GetChild(actionCardIndex).gameObject);
                            }
                        }
                        // resetStockpileCard(meSeat) runs after the broken cards have been
                        // destroyed, and then the seat display is redrawn with the new money and
                        // cards.
                        resetStockpileCard(meSeat);
                        playerController.RefreshPlayerGameShowInfo();
                        // The displayed value of every company is forced back to its shown value
                        // after all raises and drops.
                        for (int companyIndex = 0; companyIndex < companyValue.Count; companyIndex++)
                        {
                            // Both the stored value and the label text pass through
                            // showCompanyValue, so the list and the label end this step on the
                            // same number.
                            companyValue[companyIndex] = showCompanyValue(companyValue[companyIndex]);
                            comPanyValueLayer.transform.GetChild(companyIndex).GetChild(0).GetChild(0).GetComponent<Text>()
                                .text = showCompanyValue(companyValue[companyIndex]).ToString();
                        }
                    }
                    else if (nowGameStep == 9)
                    {
                        // stockpileCards starts as an empty list, so even when no card is cashed
                        // in the field is sent as an empty list rather than left unset.
                        Stockpile_PlayerActionBean stockCardBean = new Stockpile_PlayerActionBean();
                        stockCardBean.stockpileCards = new List<Stockpile_CardBean>();
                        stockCardBean.playerId = NetManager.Instance().userData.userid;
                        stockCardBean.playerSeat = meSeat;
                        stockCardBean.nowGameStep = nowGameStep;
                        if (putStockpileCardBean.Count > 0)
                        {
                            stockCardBean.stockpileCards = putStockpileCardBean.GetRange(0, putStockpileCardBean.Count);
                        }
                        AlvaraBaseMessageBean stockCardMessageBean = new AlvaraBaseMessageBean();
                        stockCardMessageBean.code = 301;
                        stockCardMessageBean.body = JsonMapper.ToJson(stockCardBean);
                        string stockCardMessage = JsonMapper.ToJson(stockCardMessageBean);
                        SendMsg(stockCardMessage);
                        // Cashing in pays the company's current value per card, twice that for a
                        // double card. For example, a double card in a company worth 7 pays 14.
                        // Company numbers outside 1..6 are removed from the list but pay nothing.
                        if (putStockpileCardBean.Count > 0)
                        {
                            for (int putIndex = 0; putIndex < putStockpileCardBean.Count; putIndex++)
                            {
                                Stockpile_CardBean putCard = putStockpileCardBean[putIndex];
                                playerController.playerBean.playerStockCards.Remove(putCard);
                                // Example: company 1 maps to index 0 and company 6 to index 5.
                                // Company 0 or 7 gives -1 or 6 and fails the range check below.
                                int putCompany = putCard.company - 1;
                                if (putCompany >= 0 && putCompany < 6)
                                {
                                    if (putCard.isDouble)
                                    {
                                        playerController.playerBean.money += companyValue[putCompany] * 2;
                                    }
                                    else
                                    {
                                        playerController.playerBean.money += companyValue[putCompany];
                                    }
                                }
                            }
                            // sendMoneyToPlayer is called once, after all cards have been summed,
                            // and only when at least one card was put.
                            sendMoneyToPlayer(meSeat);
                        }
                        Debug.Log("本地自己出卡剩余的卡" + playerController.playerBean.playerStockCards.Count);
                        resetStockpileCard(meSeat);
                        playerController.RefreshPlayerGameShowInfo();
                        // clearPutCardsView runs last, after the put list has been serialized and
                        // every card in it has been paid out.
                        clearPutCardsView();
                    }
                }
                else
                {
                    // The bid is sent first, then this player's price buttons in the chosen area
                    // are locked below the chosen price level.
                    AlvaraBaseMessageBean biddingMessageBean = new AlvaraBaseMessageBean();
                    biddingMessageBean.code = 301;
                    Stockpile_PlayerActionBean biddingBean = new Stockpile_PlayerActionBean();
                    biddingBean.playerId = NetManager.Instance().userData.userid;
                    biddingBean.playerSeat = meSeat;
                    biddingBean.nowGameStep = nowGameStep;
                    // click_biddingIndex picks the bidding area and click_biddingMoney the amount.
                    // Both are read here as they stand and are not checked before sending.
                    biddingBean.biddingIndex = click_biddingIndex;
                    biddingBean.biddingMoney = click_biddingMoney;
                    biddingMessageBean.body = JsonMapper.ToJson(biddingBean);
                    string biddingMessage = JsonMapper.ToJson(biddingMessageBean);
                    SendMsg(biddingMessage);
                    // Maps a bid amount to its button index: 0,1,3,6,10,15,20,25 map to 0..7. Any
                    // other amount leaves -1, so no button is locked.
                    int priceLevel = -1;
                    switch (click_biddingMoney)
                    {
                        case 0:
                            priceLevel = 0;
                            break;
                        case 1:
                            priceLevel = 1;
                            break;
                        case 3:
                            priceLevel = 2;
                            break;
                        case 6:
                            priceLevel = 3;
                            break;
                        case 10:
                            priceLevel = 4;
                            break;
                        case 15:
                            priceLevel = 5;
                            break;
                        case 20:
                            priceLevel = 6;
                            break;
                        case 25:
                            priceLevel = 7;
                            break;
                    }
                    // Example: a bid of 6 gives priceLevel 3, so buttons 0, 1 and 2 of that area
                    // become non-interactable and buttons 3 and up keep their current state.
                    for (int priceIndex = 0; priceIndex < biddingArea[click_biddingIndex].transform.GetChild(1).childCount; priceIndex++)
                    {
                        if (priceIndex < priceLevel)
                        {
                            biddingArea[click_biddingIndex].transform.GetChild(1).GetChild(priceIndex).GetComponent<Button>().interactable = false;
                        }
                    }
                    // Marks the chosen bidding area as taken by this seat.
                    biddingArea[click_biddingIndex].GetComponent<StockpileBiddingManager>().clickPlayerSeat = meSeat;
                }
            }
            else
            {
                // Step 6 sends the chosen front and back start cards, then moves each into its
                // chosen bidding area.
                AlvaraBaseMessageBean startCardMessageBean = new AlvaraBaseMessageBean();
                startCardMessageBean.code = 301;
                Stockpile_PlayerActionBean startCardBean = new Stockpile_PlayerActionBean();
                startCardBean.playerId = NetManager.Instance().userData.userid;
                startCardBean.playerSeat = meSeat;
                startCardBean.nowGameStep = nowGameStep;
                // Both card ids and both target area indexes go into the message before any local
                // card is moved.
                startCardBean.fontCardId = fontCardId;
                startCardBean.backCardId = backCardId;
                startCardBean.fontCardIndex = fontCardIndex;
                startCardBean.backCardIndex = backCardIndex;
                startCardMessageBean.body = JsonMapper.ToJson(startCardBean);
                string startCardMessage = JsonMapper.ToJson(startCardMessageBean);
                SendMsg(startCardMessage);
                GameObject fontCard = null;
                // If no start card has the sent id, fontCard stays null and the next line throws.
                foreach (GameObject startCard in myStartFunctionCards)
                {
                    if (startCard.GetComponent<StockpileCardManager>().cardBean.id == fontCardId)
                    {
                        fontCard = startCard;
                        break;
                    }
                }
                // The found card is added to that area's biddingCards list and loses its
                // start-card flag. Only the list and the flag change here, not the card's place in
                // the hierarchy.
                biddingArea[fontCardIndex].GetComponent<StockpileBiddingManager>().biddingCards.Add(fontCard);
                fontCard.GetComponent<StockpileCardManager>().isStartCard = false;
                GameObject backCard = null;
                // A second search over the same start cards, this time for backCardId. If both ids
                // match one card, that one object is added to both areas.
                foreach (GameObject startCard in myStartFunctionCards)
                {
                    if (startCard.GetComponent<StockpileCardManager>().cardBean.id == backCardId)
                    {
                        backCard = startCard;
                        break;
                    }
                }
                biddingArea[backCardIndex].GetComponent<StockpileBiddingManager>().biddingCards.Add(backCard);
                backCard.GetComponent<StockpileCardManager>().isStartCard = false;
                // The start hand is cleared after both cards are placed, so they cannot be chosen
                // again.
                myStartFunctionCards.Clear();
            }
        }

        /// <summary>
        /// On your own turn, disables the price buttons you cannot afford. Price button j costs
        /// 0,1,3,6,10,15,20,25 for j=0..7. For example, with 7 money the branch "&lt; 10" locks
        /// buttons 4 and up.
        /// </summary>
        private void limitPlayerClickPriceButton() {
            // A meSeat of -1 means no local seat. That case, like another player's turn, leaves
            // every button as it is. This method only sets interactable to false and never turns a
            // button back on.
            if(meSeat > -1 && turnSeat == meSeat)
            {
                // With negative money only the free button 0 stays usable. Branches are checked in
                // order, so only the first matching bound applies.
                if (playerControls[meSeat].playerBean.money < 0)
                {
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                        {
                            // j > 0 here and j >= 1 in the next branch select the same buttons,
                            // everything but the free button 0.
                            if(j > 0)
                            {
                                biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = false;
                            }
                        }
                    }
                }else if(playerControls[meSeat].playerBean.money < 1 && playerControls[meSeat].playerBean.money >= 0)
                {
                    // Money of exactly 0 lands here and keeps only button 0, the free bid.
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                        {
                            if (j >= 1)
                            {
                                biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = false;
                            }
                        }
                    }
                }else if(playerControls[meSeat].playerBean.money < 3 && playerControls[meSeat].playerBean.money > 0)
                {
                    // Money of 1 or 2 locks buttons 2 and up, the prices of 3 and more.
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                        {
                            if (j >= 2)
                            {
                                biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = false;
                            }
                        }
                    }
                }else if(playerControls[meSeat].playerBean.money < 6 && playerControls[meSeat].playerBean.money > 0)
                {
                    // Money of 3 to 5 reaches this branch because the earlier bounds failed, and
                    // locks buttons 3 and up.
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                        {
                            if (j >= 3)
                            {
                                biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = false;
                            }
                        }
                    }
                }else if(playerControls[meSeat].playerBean.money < 10 && playerControls[meSeat].playerBean.money > 0)
                {
                    // Money of 6 to 9 locks buttons 4 and up, the prices of 10 and more.
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                        {
                            if (j >= 4)
                            {
                                biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = false;
                            }
                        }
                    }
                }else if(playerControls[meSeat].playerBean.money < 15 && playerControls[meSeat].playerBean.money > 0)
                {
                    // Money of 10 to 14 locks buttons 5 and up, the prices of 15 and more.
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                        {
                            if (j >= 5)
                            {
                                biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = false;
                            }
                        }
                    }
                }else if(playerControls[meSeat].playerBean.money < 20 && playerControls[meSeat].playerBean.money > 0)
                {
                    // Money of 15 to 19 locks buttons 6 and up, the prices of 20 and more.
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                        {
                            if (j >= 6)
                            {
                                biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = false;
                            }
                        }
                    }
                }else if(playerControls[meSeat].playerBean.money < 25 && playerControls[meSeat].playerBean.money > 0)
                {
                    // Money of 20 to 24 locks only button 7, the price of 25. With 25 or more no
                    // branch matches and nothing is locked.
                    for (int i = 0; i < biddingArea.Count; i++)
                    {
                        for (int j = 0; j < biddingArea[i].transform.GetChild(1).childCount; j++)
                        {
                            if (j >= 7)
                            {
                                biddingArea[i].transform.GetChild(1).GetChild(j).GetComponent<Button>().interactable = false;
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Joins the numbers with a space after each one, trailing space included. An empty list
        /// gives "".
        /// </summary>
        private string numListToString(List<int> list)
        {
            // The string is rebuilt with + on each pass. For [1, 2] the result is "1 2 " with its
            // trailing space.
            string str = "";
            foreach (int num in list)
            {
                str = str + num.ToString() + " ";
            }
            return str;
        }
        /// <summary>
        /// Writes one "key:values" line per entry, for debug output.
        /// </summary>
        private string mapToString(Dictionary<string, List<int>> dic)
        {
            string str = "";
            foreach (KeyValuePair<string, List<int>> pair in dic)
            {
                // Example: key "a" with [3, 4] gives the line "a:3 4 " followed by a newline, so
                // the trailing space sits before the line break.
                str = str + pair.Key + ":" + numListToString(pair.Value) + "\n";
            }
            return str;
        }
        public void Btn_GuideContinue_Click()
        {
            // ShowGuideStep is called before otherViews is shown again. This method itself does
            // not change guideIndex or guideStep.
            ShowGuideStep();
            otherViews.transform.gameObject.SetActive(true);
        }
        /// <summary>
        /// Builds the tutorial's fixed result: 25, 25 and 19 money for the first three seats, with
        /// seat 0 shown as the logged-in user. This needs at least three player controls and a
        /// non-empty skinUrlList for each.
        /// </summary>
        private void ShowGuideGameOver()
        {
            // Only display fields are copied into new beans, so the money held in playerControls'
            // own beans is left untouched by the fixed scores.
            List<Stockpile_PlayerBean> playerList = new List<Stockpile_PlayerBean>();
            for (int i = 0; i < 3; i++)
            {
                Stockpile_PlayerBean playerBean = playerControls[i].playerBean;
                Stockpile_PlayerBean copyBean = new Stockpile_PlayerBean();
                copyBean.playerId = playerBean.playerId;
                copyBean.nickname = playerBean.nickname;
                copyBean.iconUrl = playerBean.iconUrl;
                copyBean.isVip = playerBean.isVip;
                // skinUrlList is assigned, not copied, so the copy and the original bean share the
                // same list object.
                copyBean.skinUrlList = playerBean.skinUrlList;
                if (i == 0)
                {
                    // Seat 0's copy takes the logged-in user's id and nickname, whoever seat 0
                    // actually holds.
                    copyBean.playerId = NetManager.Instance().userData.userid;
                    copyBean.money = 25;
                    copyBean.nickname = NetManager.Instance().userData.nickname;
                }
                else if (i == 1)
                {
                    copyBean.money = 25;
                }
                else
                {
                    copyBean.money = 19;
                }
                playerList.Add(copyBean);
            }
            Stockpile_GameOverBean gameOverBean = new Stockpile_GameOverBean();
            // useTime and useStep are both zero, so the result dialog is given no play time and no
            // move count.
            gameOverBean.useTime = 0;
            gameOverBean.useStep = 0;
            gameOverBean.players = playerList;
            List<PlayerGameResult> resultList = new List<PlayerGameResult>();
            // sortnum follows list order, so the three results rank 0, 1 and 2 for the scores 25,
            // 25 and 19.
            for (int j = 0; j < gameOverBean.players.Count; j++)
            {
                Stockpile_PlayerBean resultPlayer = gameOverBean.players[j];
                if (j == 0)
                {
                    // In the tutorial the first result always belongs to the local user, so the
                    // win sound plays.
                    if (resultPlayer.playerId == NetManager.Instance().userData.userid || meSeat == -1)
                    {
                        audioPlayer.playSound(this.sound_win);
                    }
                    else
                    {
                        audioPlayer.playSound(this.sound_fail);
                    }
                }
                PlayerGameResult playerGameResult = new PlayerGameResult();
                playerGameResult.userid = resultPlayer.playerId;
                playerGameResult.sortnum = j;
                playerGameResult.nickname = resultPlayer.nickname;
                // Only the first entry of skinUrlList is used as the avatar, so an empty list
                // throws here.
                playerGameResult.avatarUrl = resultPlayer.skinUrlList[0];
                playerGameResult.score = resultPlayer.money;
                // exp, gold and standings were not set on the copied beans above, so these take
                // whatever a fresh Stockpile_PlayerBean holds.
                playerGameResult.addExp = resultPlayer.exp;
                playerGameResult.addGold = resultPlayer.gold;
                playerGameResult.addStanding = resultPlayer.standings;
                resultList.Add(playerGameResult);
            }
            // The online flag is true only for Online or Watch mode, so on the tutorial path it is
            // false. The callback runs Btn_Continue_Click when the dialog continues.
            CommonFunc.ShowGameOverDlg("Canvas/Root", mode == RunMode.Online || mode == RunMode.Watch, gameOverBean.useStep, resultList, gameOverBean.useTime, delegate
            {
                Btn_Continue_Click();
            });
        }
        /// <summary>
        /// Clears every player's card areas (children 5/0 to 5/3) and hides the play and bidding
        /// views. Runs only in tutorial mode with a seated player.
        /// </summary>
        private void resetTutorialModeScene()
        {
            // clearPutCardsView and the two view hides run before the card areas are emptied. All
            // of it is skipped outside tutorial mode or without a seat.
            if (mode == RunMode.Tutorial && meSeat != -1) {
                clearPutCardsView();
                view_playCards.transform.gameObject.SetActive(false);
                view_biddingLayer.transform.gameObject.SetActive(false);
                for (int i = 0; i < playerControls.Count; i++)
                {
                    StockpilePlayerManager stockpilePlayerManager = playerControls[i];
                    if (stockpilePlayerManager.transform.GetChild(5).GetChild(0).childCount > 0)
                    {
                        // Slots 5/0 and 5/1 lose only their first child. Any further children
                        // under those two slots are left in place.
                        UnityEngine.Object.Destroy(stockpilePlayerManager.transform.GetChild(5).GetChild(0).GetChild(0).gameObject);
                    }
                    if (stockpilePlayerManager.transform.GetChild(5).GetChild(1).childCount > 0)
                    {
                        UnityEngine.Object.Destroy(stockpilePlayerManager.transform.GetChild(5).GetChild(1).GetChild(0).gameObject);
                    }
                    if (stockpilePlayerManager.transform.GetChild(5).GetChild(2).childCount > 0)
                    {
                        // Destroy waits until the end of the frame, so childCount stays fixed
                        // during the loop and every child of 5/2, and of 5/3 below, is reached.
                        for (int j = 0; j < stockpilePlayerManager.transform.GetChild(5).GetChild(2).childCount; j++)
                        {
                            UnityEngine.Object.Destroy(stockpilePlayerManager.transform.GetChild(5).GetChild(2).GetChild(j).gameObject);
                        }
                    }
                    if (stockpilePlayerManager.transform.GetChild(5).GetChild(3).childCount > 0)
                    {
                        for (int k = 0; k < stockpilePlayerManager.transform.GetChild(5).GetChild(3).childCount; k++)
                        {
                            UnityEngine.Object.Destroy(stockpilePlayerManager.transform.GetChild(5).GetChild(3).GetChild(k).gameObject);
                        }
                    }
                }
            }
        }
    }
}
