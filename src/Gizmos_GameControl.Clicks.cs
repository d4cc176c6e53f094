/*
 * Handles the local player's clicks on cards, balls and turn buttons, and redraws the board pieces
 * they change. Each click checks the turn state and the player's remaining action counters. It
 * updates those counters through ChangeEnableActionNum, sends a code-301 action message to the
 * server, and then applies the same action locally, so the local view does not wait for a reply.
 * Ball returning is split into steps: Btn_PullBall_Click builds up pullBalls and takes the balls
 * off the player's bean, and then either Btn_SubmitPullBalls_Click sends the returns or
 * Btn_CancelPullBalls_Click restores them. The Recover and Send helpers rebuild or deal the shared
 * display lists (cardsN_show, showBalls) that the click paths read.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
    #region private fuction begin

    /// <summary>
    /// Routes a card click by its cardFrom value. Values 1–3 are face-up display rows, 5–7 are the
    /// deck lists cards1–cards3 that are searched from the top, and 4 opens the player's own board.
    /// Tutorial and busy states can block the click before any counter or message is touched.
    /// </summary>
    private void ClickTheCard(Gizmos_CardControl cardControl)
    {
        // While an explosion is running or it is not this player's action phase, only cardFrom 4
        // clicks get through. Viewing a board stays possible at any time, but nothing can be
        // ordered, built or searched.
        if (isBooming || playerActionState != 1)
        {
            if (cardControl.cardFrom != 4)
            {
                return;
            }
        }

        // In the tutorial, only the single click the current guide step expects is accepted.
        // ShowGuideStep advances the guide before the action itself runs. Every other guideIndex
        // or step blocks all card clicks.
        if (mode == RunMode.Tutorial)
        {
            if (guideIndex == 0)
            {
                if (guideStep == 1)
                {
                    // Guide 0, step 1 accepts only a click on the deck with cardFrom 6.
                    if (cardControl.cardFrom == 6)
                    {
                        ShowGuideStep();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else if (guideIndex == 1)
            {
                if (guideStep == 1)
                {
                    // Guide 1, step 1 accepts only the first face-up card (slot 0) of row 3.
                    if (cardControl.cardFrom == 3 && cardControl.showCardIndex == 0)
                    {
                        ShowGuideStep();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        // The acting player is always the local seat meSeat, whatever card was clicked.
        Gizmos_PlayerBean playerBean = playerControls[meSeat].playerBean;

        switch (cardControl.cardFrom)
        {
            // Case 1 has no body, so it runs the same code as rows 2 and 3. Only row 1 can also be
            // opened by a free-build charge.
            case 1://pick from focus 



            case 2:
            case 3:
                // The choose dialog opens if any order or build charge remains. For example, with
                // enableBuildCardNum 0, enableOrderNum 0 and enableFreeBuildCard1Num 1, a row-1
                // card opens but a row-2 card does nothing.
                if (playerBean.enableBuildCardNum > 0 || playerBean.enableOrderNum > 0 || (playerBean.enableFreeBuildCard1Num > 0 && cardControl.cardFrom == 1))
                {
                    audioPlayer.playSound(sound_chooseCard);

                    chooseCardControl.gameObject.SetActive(true);

                    // ShowCard takes two callbacks. The first orders the card (actionType 3). The
                    // second tries to build it (actionType 2).
                    chooseCardControl.ShowCard(this, cardControl.cardBean, () =>
                    {
                        // The charge is spent before the message is sent and before
                        // PlayerOrderCard moves the card locally, so the counters already show the
                        // spent action when the card animates.
                        ChangeEnableActionNum(playerBean, 3);

                        SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
                        {
                            code = 301,
                            body = JsonMapper.ToJson(new Gizmos_PlayerActionBean()
                            {
                                playerId = NetManager.Instance().userData.userid,
                                playerSeat = meSeat,

                                actionType = 3, //order card

                                cardFrom = cardControl.cardFrom,
                                cardIndex = cardControl.showCardIndex,
                            })
                        }));

                        PlayerOrderCard(meSeat, cardControl.cardFrom, cardControl.showCardIndex);

                    }, () =>
                    {
                        // JudgePlayerDerectBuildCard returning true means the build was handled
                        // without the pay view. The pay dialog opens only when it returns false.
                        if (JudgePlayerDerectBuildCard(cardControl.cardBean, playerBean, cardControl.cardFrom, cardControl.showCardIndex))
                        {
                            return;
                        }

                        payBallsControl.gameObject.SetActive(true);
                        payBallsControl.ShowPayView(this, cardControl.cardBean, false, (obj) =>
                        {
                            // ChangeEnableActionNum gets the card bean as well, so the build
                            // charge it spends can depend on the card. The balls chosen in the pay
                            // view (obj) travel to the server as payBalls.
                            ChangeEnableActionNum(playerBean, 2, cardControl.cardBean);

                            Gizmos_PlayerActionBean actionBean = new Gizmos_PlayerActionBean()
                            {
                                playerId = NetManager.Instance().userData.userid,
                                playerSeat = meSeat,

                                actionType = 2, //build card

                                cardFrom = cardControl.cardFrom,
                                cardIndex = cardControl.showCardIndex,

                                payBalls = obj,
                            };

                            SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
                            {
                                code = 301,
                                body = JsonMapper.ToJson(actionBean),
                            }));

                            // The same actionBean sent to the server is applied locally, so both
                            // sides see the same cardFrom, index and payment.
                            ShowPlayerBuidACard(actionBean, playerBean);
                        }, null);
                    });
                }
                break;
            case 5://pick card from deck
            case 6:
            case 7:
                // Searching needs a search charge. With enableSearchNum 0 the click does nothing.
                if (playerBean.enableSearchNum > 0)
                {
                    // If the player holds more balls than ballMaxNum, returning balls comes first.
                    // A toast is shown, and no charge is spent and no message is sent.
                    if (isNeedPullBall)
                    {
                        ShowToast("请先退球");
                        return;
                    }

                    // The searched deck is kept in nowSearchCardFrom for code outside this method.
                    nowSearchCardFrom = cardControl.cardFrom;

                    audioPlayer.playSound(sound_searchCards);
                    // The search charge is spent and the search is announced (actionType 5) before
                    // the dialog opens. Cancelling later therefore sends its own actionType 8 and
                    // does not undo this step.
                    ChangeEnableActionNum(playerBean, 5);

                    SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
                    {
                        code = 301,
                        body = JsonMapper.ToJson(new Gizmos_PlayerActionBean()
                        {
                            playerId = NetManager.Instance().userData.userid,
                            playerSeat = meSeat,

                            actionType = 5,

                            cardFrom = cardControl.cardFrom,
                        })
                    }));

                    searchCardsControl.gameObject.SetActive(true);

                    // The last element of a deck list is its top card, so the search shows cards
                    // starting from the end.
                    List<GameObject> searchData = new List<GameObject>();

                    List<GameObject> boxData = null;
                    switch (cardControl.cardFrom)
                    {
                        case 5:
                            boxData = cards1;
                            break;
                        case 6:
                            boxData = cards2;
                            break;
                        case 7:
                            boxData = cards3;
                            break;
                    }

                    // Up to searchMaxNum cards are taken from the top. For example, with a 10-card
                    // deck and searchMaxNum 3, indices 9, 8 and 7 are taken. With only 2 cards
                    // left, the bounds check gives just indices 1 and 0.
                    for (int i = 0; i < playerControls[meSeat].playerBean.searchMaxNum; i++)
                    {
                        if (boxData.Count - 1 - i >= 0)
                        {
                            searchData.Add(boxData[boxData.Count - 1 - i]);
                        }
                    }

                    searchCardsControl.ShowCard(this, searchData,//display the card in deck
                        (int chooseIndex) =>
                        {
                            // Ordering from a search spends charge code 6 locally but still goes
                            // to the server as actionType 3. The local code tells a search order
                            // apart from an order out of a display row.
                            ChangeEnableActionNum(playerBean, 6);

                            SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
                            {
                                code = 301,
                                body = JsonMapper.ToJson(new Gizmos_PlayerActionBean()
                                {
                                    playerId = NetManager.Instance().userData.userid,
                                    playerSeat = meSeat,

                                    actionType = 3, //order card

                                    cardFrom = cardControl.cardFrom,
                                    cardIndex = chooseIndex,
                                })
                            }));

                            PlayerOrderCard(meSeat, cardControl.cardFrom, chooseIndex);

                        }, (int chooseIndex) =>
                        {
                            // The chosen card is looked up through GetTheCardBean with the deck
                            // and chooseIndex, not taken from searchData directly.
                            Gizmos_CardBean chooseCard = GetTheCardBean(playerBean, cardControl.cardFrom, chooseIndex);

                            // The extra true argument marks this as a build out of a search, both
                            // for the direct-build check and for the pay view below.
                            if (JudgePlayerDerectBuildCard(chooseCard, playerBean, cardControl.cardFrom, chooseIndex, true))
                            {
                                return;
                            }

                            payBallsControl.gameObject.SetActive(true);
                            payBallsControl.ShowPayView(this, GetTheCardBean(playerBean, cardControl.cardFrom, chooseIndex), true, (obj) =>
                            {
                                // Building from a search spends local code 7 while sending
                                // actionType 2, in the same way that ordering uses 6 and 3.
                                ChangeEnableActionNum(playerBean, 7, GetTheCardBean(playerBean, cardControl.cardFrom, chooseIndex));

                                Gizmos_PlayerActionBean actionBean = new Gizmos_PlayerActionBean()
                                {
                                    playerId = NetManager.Instance().userData.userid,
                                    playerSeat = meSeat,

                                    actionType = 2, //build card

                                    cardFrom = cardControl.cardFrom,
                                    cardIndex = chooseIndex,

                                    payBalls = obj,
                                };

                                SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
                                {
                                    code = 301,
                                    body = JsonMapper.ToJson(actionBean),
                                }));

                                ShowPlayerBuidACard(actionBean, playerBean);
                            }, () =>
                            {
                                SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
                                {
                                    code = 301,
                                    body = JsonMapper.ToJson(new Gizmos_PlayerActionBean()
                                    {
                                        playerId = NetManager.Instance().userData.userid,
                                        playerSeat = meSeat,

                                        actionType = 8,
                                    })
                                }));

                                ChangeEnableActionNum(playerBean, 8);
                            });

                        }, () =>
                        {
                            SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
                            {
                                code = 301,
                                body = JsonMapper.ToJson(new Gizmos_PlayerActionBean()
                                {
                                    playerId = NetManager.Instance().userData.userid,
                                    playerSeat = meSeat,

                                    actionType = 8,
                                })
                            }));

                            ChangeEnableActionNum(playerBean, 8);
                        });

                }
                break;
            case 4://choose card from other player
                // The board opened here is the local player's own (meSeat), not another seat's.
                audioPlayer.playSound(sound_chooseCard);
                ShowPlayerCardBoard(meSeat);
                break;
        }
    }

    /// <summary>
    /// Opens the card board of seatNum. Picking one of that seat's wantCards tries to build it with
    /// cardFrom 4, and the clicked index is used as cardIndex.
    /// </summary>
    private void ShowPlayerCardBoard(int seatNum)
    {
        showCardsBoardControl.gameObject.SetActive(true);

        showCardsBoardControl.ShowCard(this, seatNum, (index) =>
        {
            // The build is checked against the watched seat's bean, while the message below still
            // names meSeat as the acting player.
            Gizmos_PlayerBean watch = playerControls[seatNum].playerBean;

            Gizmos_CardBean cardBean = watch.wantCards[index];

            if (JudgePlayerDerectBuildCard(cardBean, watch, 4, index))
            {
                return;
            }

            payBallsControl.gameObject.SetActive(true);
            // The pay view reads the card again from playerControls[seatNum], which is the same
            // list as watch.wantCards here.
            payBallsControl.ShowPayView(this, playerControls[seatNum].playerBean.wantCards[index], false, (obj) =>
            {
                ChangeEnableActionNum(playerControls[seatNum].playerBean, 2, playerControls[seatNum].playerBean.wantCards[index]);

                Gizmos_PlayerActionBean actionBean = new Gizmos_PlayerActionBean()
                {
                    playerId = NetManager.Instance().userData.userid,
                    playerSeat = meSeat,

                    actionType = 2, //build card

                    cardFrom = 4,
                    cardIndex = index,

                    payBalls = obj,
                };

                SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
                {
                    code = 301,
                    body = JsonMapper.ToJson(actionBean),
                }));

                ShowPlayerBuidACard(actionBean, playerControls[seatNum].playerBean);
            }, null);
        });
    }

    /// <summary>
    /// Each click returns one ball of one colour, while the player holds more than ballMaxNum.
    /// Colours are numbered 1 black, 2 blue, 3 yellow and 4 red, matching both the sounds and the
    /// bean fields.
    /// </summary>
    public void Btn_PullBall_Click(int ball)
    {
        if (isBooming || playerActionState != 1)
        {
            return;
        }

        Gizmos_PlayerControl playerControl = playerControls[meSeat];

        // The colour's sound plays on every click during the returning phase, even when that
        // colour has no ball left to take.
        if (playerActionState == 1 && isNeedPullBall)
        {
            switch (ball)
            {
                case 1:
                    audioPlayer.playSound(sound_blackBall);
                    break;
                case 2:
                    audioPlayer.playSound(sound_blueBall);
                    break;
                case 3:
                    audioPlayer.playSound(sound_yellowBall);
                    break;
                case 4:
                    audioPlayer.playSound(sound_redBall);
                    break;
            }

            // Balls are only taken while the total is over the limit. Once BallNum equals
            // ballMaxNum, further clicks change nothing.
            if (playerControl.playerBean.BallNum > playerControl.playerBean.ballMaxNum)
            {
                switch (ball)
                {
                    case 1:
                        if (playerControl.playerBean.black > 0)
                        {
                            // The ball comes off the bean at once and is recorded in pullBalls.
                            // Submit sends that list, and Cancel gives it back through AddBall.
                            playerControl.playerBean.black--;
                            pullBalls.Add(1);
                        }
                        break;
                    case 2:
                        if (playerControl.playerBean.blue > 0)
                        {
                            playerControl.playerBean.blue--;
                            pullBalls.Add(2);
                        }
                        break;
                    case 3:
                        if (playerControl.playerBean.yellow > 0)
                        {
                            playerControl.playerBean.yellow--;
                            pullBalls.Add(3);
                        }
                        break;
                    case 4:
                        if (playerControl.playerBean.red > 0)
                        {
                            playerControl.playerBean.red--;
                            pullBalls.Add(4);
                        }
                        break;

                }

                RefreshPlayerData(meSeat);
                // RefreshPlayerData recomputes isNeedPullBall, and then the colour flags are
                // redrawn from the new counts.
                RefreshPullBallFlags();

                // For example, with BallNum 8 and ballMaxNum 6, two clicks bring the count to 6
                // and show Submit and Cancel. The buttons appear only on an exact match, which the
                // one-ball steps always reach.
                if (playerControl.playerBean.BallNum == playerControl.playerBean.ballMaxNum)
                {
                    Btn_SubmitPullBalls.SetActive(true);
                    Btn_CancelPullBalls.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Sends the balls in pullBalls as one lose-ball action and animates them away. The bean counts
    /// were already lowered by Btn_PullBall_Click, so they are not changed again here.
    /// </summary>
    public void Btn_SubmitPullBalls_Click()
    {
        audioPlayer.playSound(sound_btn);
        Btn_SubmitPullBalls.SetActive(false);
        Btn_CancelPullBalls.SetActive(false);

        // The message is serialized while pullBalls still holds the balls. Clearing the list
        // further down does not change the JSON already built.
        SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
        {
            code = 301,
            body = JsonMapper.ToJson(new Gizmos_PlayerActionBean()
            {
                playerId = NetManager.Instance().userData.userid,
                playerSeat = meSeat,

                actionType = 6, //lose ball

                pullBalls = pullBalls,
            })
        }));

        for (int i = 0; i < pullBalls.Count; i++)
        {
            int nowBall = pullBalls[i];
            // PlayerPayABall receives 0.1f * i for each ball in turn, so three returned balls get
            // 0, 0.1 and 0.2.
            PlayerPayABall(meSeat, nowBall, 0.1f * i, true, true, null);
        }

        pullBalls.Clear();
        // Clearing isNeedPullBall lets the deck search in ClickTheCard run again.
        isNeedPullBall = false;

        Gizmos_PlayerBean me = playerControls[meSeat].playerBean;

        if (playerActionState == 1)
        {
            // When no choose, order, search, build or free-build charge is left, the turn ends by
            // itself: the action flags are hidden and the game-over check runs. Otherwise the
            // Finish button is shown so the player can end the turn by hand.
            if (me.enableChooseBallNum == 0 && me.enableOrderNum == 0 && me.enableSearchNum == 0 && me.enableBuildCardNum == 0 && me.enableFreeBuildCard1Num == 0)
            {
                RefreshPlayerActionNum(true);

                Btn_FinishAction.SetActive(false);

                // The game-over check runs only once. If the game has already ended, this seat is
                // just covered.
                if (!hasGameOver)
                {
                    JudgeGameOver(me);

                    if (hasGameOver)
                    {
                        CoverForPlayerFinished(me.seatNum);
                    }
                }
                else
                {
                    playerControls[meSeat].flag_cover.SetActive(true);
                }
            }
            else
            {
                Btn_FinishAction.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Undoes the returns made so far. Each recorded ball goes back to the bean with AddBall, and
    /// the list is emptied.
    /// </summary>
    public void Btn_CancelPullBalls_Click()
    {
        audioPlayer.playSound(sound_btn);
        //return ball
        foreach (var item in pullBalls)
        {
            playerControls[meSeat].playerBean.AddBall(item);
        }

        pullBalls.Clear();

        // Recounting brings back isNeedPullBall, so the player stays in the returning phase and
        // has to pick again.
        RefreshPlayerData(meSeat);
        RefreshPullBallFlags();

        Btn_SubmitPullBalls.SetActive(false);
        Btn_CancelPullBalls.SetActive(false);
    }

    /// <summary>
    /// A colour's return flag is shown only while the player is over the limit and holds at least
    /// one ball of that colour. Below the limit all four flags are hidden.
    /// </summary>
    private void RefreshPullBallFlags()
    {
        Gizmos_PlayerControl playerControl = playerControls[meSeat];

        if (playerControl.playerBean.BallNum > playerControl.playerBean.ballMaxNum)
        {
            pullStoneFlag[0].SetActive(playerControl.playerBean.black > 0);
            pullStoneFlag[1].SetActive(playerControl.playerBean.blue > 0);
            pullStoneFlag[2].SetActive(playerControl.playerBean.yellow > 0);
            pullStoneFlag[3].SetActive(playerControl.playerBean.red > 0);
        }
        else
        {
            pullStoneFlag[0].SetActive(false);
            pullStoneFlag[1].SetActive(false);
            pullStoneFlag[2].SetActive(false);
            pullStoneFlag[3].SetActive(false);
        }
    }

    /// <summary>
    /// Ends the local player's turn by hand. In the tutorial only the sound plays and nothing else
    /// changes.
    /// </summary>
    public void Btn_FinishAction_Click()
    {
        audioPlayer.playSound(sound_finishBtn);

        if (mode == RunMode.Tutorial)
        {
            return;
        }

        RefreshPlayerActionNum(true);

        // Setting playerActionState to 0 makes every later card and ball click return early, apart
        // from cardFrom 4.
        playerActionState = 0;

        Btn_FinishAction.SetActive(false);

        SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean()
        {
            code = 301,
            body = JsonMapper.ToJson(new Gizmos_PlayerActionBean()
            {
                playerId = NetManager.Instance().userData.userid,
                playerSeat = meSeat,

                actionType = 7, //finish 
            })
        }));

        // The turn state is reset only after the finish action (actionType 7) has been sent.
        ResetNowPlayerAction();

        if (!hasGameOver)
        {
            JudgeGameOver(playerControls[meSeat].playerBean);

            if (hasGameOver)
            {
                CoverForPlayerFinished(meSeat);
            }
        }
        else
        {
            playerControls[meSeat].flag_cover.SetActive(true);
        }
    }

    /// <summary>
    /// Deals the top card of deck cardFrom into display slot cardIndex. The card back turns
    /// edge-on, is swapped for a new face-up card, and that card flies to the slot. If the deck is
    /// empty, nothing happens and the slot stays as it is.
    /// </summary>
    private void AddACard(int cardFrom, int cardIndex)
    {
        switch (cardFrom)
        {
            case 1:
                if (cards1.Count > 0)
                {
                    //update focus display
                    GameObject card = cards1[cards1.Count - 1];
                    // The card leaves the deck list at once, before its animation ends, so a
                    // second call deals the next card down.
                    cards1.Remove(card);

                    // The card is turned to 90° over 0.5 s, edge-on to the view, so the swap to
                    // the face-up copy cannot be seen.
                    card.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.5f).onComplete = () =>
                    {
                        // Unity destroys objects at the end of the frame, so the card's component
                        // and position can still be read after Destroy on the next lines.
                        GameObject.Destroy(card);
                        Gizmos_CardControl oldCardControl = card.GetComponent<Gizmos_CardControl>();
                        GameObject newCard = CreateACard(oldCardControl.cardBean);
                        newCard.transform.SetParent(layer_activeShow, false);
                        newCard.transform.position = card.transform.position;
                        // The new card starts at the old card's position and turns back to 0°
                        // while moving to the slot for 1 s. Row 1 starts at 90°, while rows 2 and
                        // 3 start at 60°.
                        newCard.transform.eulerAngles = new Vector3(0, 90, 0);
                        Gizmos_CardControl cardControl = newCard.GetComponent<Gizmos_CardControl>();
                        cardControl.cardFrom = 1;
                        cardControl.showCardIndex = cardIndex;

                        // The slot in cards1_show is set before the move ends, so clicks find the
                        // new card at once.
                        cards1_show[cardIndex] = newCard;
                        DOTween.Sequence().Append(newCard.transform.DORotate(Vector3.zero, 0.5f)).Join(newCard.transform.DOMove(transform_card1_show[cardIndex].position, 1f));
                    };

                    // After the removal, the new top card is raised 6 local units. For example, a
                    // card at y = 10 moves to y = 16.
                    if (cards1.Count > 0)
                    {
                        GameObject nextCard = cards1[cards1.Count - 1];
                        Vector3 currentPosition = nextCard.transform.localPosition;
                        currentPosition.y += 6;
                        nextCard.transform.localPosition = currentPosition;
                    }
                }
                break;
            case 2:
                if (cards2.Count > 0)
                {
                    GameObject card = cards2[cards2.Count - 1];
                    cards2.Remove(card);
                    card.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.5f).onComplete = () =>
                     {
                         GameObject.Destroy(card);
                         Gizmos_CardControl oldCardControl = card.GetComponent<Gizmos_CardControl>();
                         GameObject newCard = CreateACard(oldCardControl.cardBean);
                         newCard.transform.SetParent(layer_activeShow, false);
                         newCard.transform.position = card.transform.position;
                         newCard.transform.eulerAngles = new Vector3(0, 60, 0);
                         Gizmos_CardControl cardControl = newCard.GetComponent<Gizmos_CardControl>();
                         cardControl.cardFrom = 2;
                         cardControl.showCardIndex = cardIndex;

                         cards2_show[cardIndex] = newCard;
                         DOTween.Sequence().Append(newCard.transform.DORotate(Vector3.zero, 0.5f)).Join(newCard.transform.DOMove(transform_card2_show[cardIndex].position, 1f));
                     };

                    if (cards2.Count > 0)
                    {
                        GameObject nextCard = cards2[cards2.Count - 1];
                        Vector3 currentPosition = nextCard.transform.localPosition;
                        currentPosition.y += 6;
                        nextCard.transform.localPosition = currentPosition;
                    }
                }
                break;
            case 3:
                if (cards3.Count > 0)
                {
                    GameObject card = cards3[cards3.Count - 1];
                    cards3.Remove(card);
                    card.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.5f).onComplete = () =>
                   {
                       GameObject.Destroy(card);
                       Gizmos_CardControl oldCardControl = card.GetComponent<Gizmos_CardControl>();
                       GameObject newCard = CreateACard(oldCardControl.cardBean);
                       newCard.transform.SetParent(layer_activeShow, false);
                       newCard.transform.position = card.transform.position;
                       newCard.transform.eulerAngles = new Vector3(0, 60, 0);
                       Gizmos_CardControl cardControl = newCard.GetComponent<Gizmos_CardControl>();
                       cardControl.cardFrom = 3;
                       cardControl.showCardIndex = cardIndex;

                       cards3_show[cardIndex] = newCard;
                       DOTween.Sequence().Append(newCard.transform.DORotate(Vector3.zero, 0.5f)).Join(newCard.transform.DOMove(transform_card3_show[cardIndex].position, 1f));
                   };

                    if (cards3.Count > 0)
                    {
                        GameObject nextCard = cards3[cards3.Count - 1];
                        Vector3 currentPosition = nextCard.transform.localPosition;
                        currentPosition.y += 6;
                        nextCard.transform.localPosition = currentPosition;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Tops up the ball display. Balls from ballIndex onward move to the slot matching their list
    /// index over 0.8 s. Then the last ball of boxBallsData is taken, grows from scale 0 to 1 in
    /// the next free slot, and is added to showBalls.
    /// </summary>
    private void AddABall(int ballIndex)
    {
        GameObject ballGet = null;
        Vector3 moveTo = Vector3.zero;
        for (int i = ballIndex; i < showBalls.Count; i++)
        {
            ballGet = showBalls[i];
            moveTo = transform_balls[i].position;
            ballGet.transform.DOMove(moveTo, 0.8f);
        }

        // The new ball is taken from the end of boxBallsData. The list must not be empty, and
        // transform_balls needs a slot at index showBalls.Count.
        int ballType = boxBallsData[boxBallsData.Count - 1];
        boxBallsData.RemoveAt(boxBallsData.Count - 1);
        ballGet = CreateABall(ballType, true);
        ballGet.transform.SetParent(layer_activeShow, false);
        ballGet.transform.position = transform_balls[showBalls.Count].position;
        ballGet.transform.localScale = Vector3.zero;
        ballGet.transform.DOScale(1, 1);
        showBalls.Add(ballGet);
    }

    /// <summary>
    /// Rebuilds one display row from saved beans with no animation. Entry i goes into slot i and
    /// keeps showCardIndex i, so later clicks and AddACard use the same index.
    /// </summary>
    private void RecoverShowCards(int cardFrom, List<Gizmos_CardBean> cardBeans)
    {
        for (int i = 0; i < cardBeans.Count; i++)
        {
            Gizmos_CardBean cardBean = cardBeans[i];

            // A null entry leaves its slot empty, and restoring goes on with the later slots.
            if (cardBean == null)
            {
                continue;
            }

            switch (cardFrom)
            {
                case 1:
                    {
                        GameObject card = CreateACard(cardBean);

                        card.transform.SetParent(layer_activeShow, false);
                        card.transform.position = transform_card1_show[i].transform.position;

                        Gizmos_CardControl cardControl = card.GetComponent<Gizmos_CardControl>();

                        cardControl.cardFrom = cardFrom;
                        cardControl.showCardIndex = i;

                        cards1_show[i] = card;
                    }
                    break;
                case 2:
                    {
                        GameObject card = CreateACard(cardBean);
                        card.transform.SetParent(layer_activeShow, false);
                        card.transform.position = transform_card2_show[i].transform.position;
                        Gizmos_CardControl cardControl = card.GetComponent<Gizmos_CardControl>();
                        cardControl.cardFrom = cardFrom;
                        cardControl.showCardIndex = i;

                        cards2_show[i] = card;
                    }
                    break;
                case 3:
                    {
                        GameObject card = CreateACard(cardBean);
                        card.transform.SetParent(layer_activeShow, false);
                        card.transform.position = transform_card3_show[i].transform.position;
                        Gizmos_CardControl cardControl = card.GetComponent<Gizmos_CardControl>();
                        cardControl.cardFrom = cardFrom;
                        cardControl.showCardIndex = i;

                        cards3_show[i] = card;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the ball display from saved types. Each ball goes into the next free slot in list
    /// order, with no animation.
    /// </summary>
    private void RecoverShowBalls(List<int> balls)
    {
        foreach (var ballType in balls)
        {
            GameObject ball = CreateABall(ballType, true);
            Gizmos_BallControl ballControl = ball.GetComponent<Gizmos_BallControl>();

            ball.transform.SetParent(layer_activeShow, false);
            ball.transform.position = transform_balls[showBalls.Count].position;

            showBalls.Add(ball);
        }
    }

    /// <summary>
    /// Deals one starting card to each seat. Card i goes to playerControls[i], so starts must not
    /// be longer than the player list.
    /// </summary>
    private void SendStartCards(List<Gizmos_CardBean> starts)
    {
        for (int i = 0; i < starts.Count; i++)
        {
            Gizmos_CardBean cardBean = starts[i];
            GameObject cardSend = CreateACard(cardBean);
            cardSend.transform.SetParent(layer_activeShow, false);
            cardSend.transform.position = transform_ballBox.position;
            Gizmos_PlayerControl playerControl = playerControls[i];

            // The card is added to the bean right away. Only the icon and the redrawn skill box
            // and counters wait for the 0.8 s flight.
            playerControl.playerBean.BuildACard(cardBean);

            DOTween.Sequence().Append(cardSend.transform.DOMove(playerControl.image_card_num1.transform.position, 0.8f)).Join(cardSend.transform.DOScale(0.5f, 0.8f)).onComplete = () =>
            {
                GameObject.Destroy(cardSend);
                // The seat is found again with IndexOf on the captured control, which matches i in
                // this loop.
                RefreshPlayerSkillBox(playerControls.IndexOf(playerControl));
                RefreshPlayerData(playerControls.IndexOf(playerControl));
            };
        }
    }

    /// <summary>
    /// Redraws the seat's info. For the local seat it also builds the one- or two-digit counters
    /// from numSprites. For example, black 12 gives tens 1 and ones 2, with both images shown.
    /// </summary>
    private void RefreshPlayerData(int seatNum)
    {
        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        Gizmos_PlayerBean playerBean = playerControl.playerBean;

        playerControl.RefreshPlayerGameShowInfo();

        if (seatNum == meSeat)
        {
            // Indexing numSprites directly means wantCards.Count and orderMaxNum must be valid
            // sprite indices.
            image_orderCard_num1.sprite = numSprites[playerBean.wantCards.Count];
            image_orderCard_num2.sprite = numSprites[playerBean.orderMaxNum];

            if (playerBean.black > 9)
            {
                image_blackBall_num2.gameObject.SetActive(true);
                int tens = playerBean.black / 10;
                int ones = playerBean.black % 10;
                image_blackBall_num1.sprite = numSprites[tens];
                image_blackBall_num2.sprite = numSprites[ones];
            }
            else
            {
                image_blackBall_num2.gameObject.SetActive(false);
                image_blackBall_num1.sprite = numSprites[playerBean.black];
            }

            if (playerBean.blue > 9)
            {
                image_blueBall_num2.gameObject.SetActive(true);
                int tens = playerBean.blue / 10;
                int ones = playerBean.blue % 10;
                image_blueBall_num1.sprite = numSprites[tens];
                image_blueBall_num2.sprite = numSprites[ones];
            }
            else
            {
                image_blueBall_num2.gameObject.SetActive(false);
                image_blueBall_num1.sprite = numSprites[playerBean.blue];
            }

            if (playerBean.yellow > 9)
            {
                image_yellowBall_num2.gameObject.SetActive(true);
                int tens = playerBean.yellow / 10;
                int ones = playerBean.yellow % 10;
                image_yellowBall_num1.sprite = numSprites[tens];
                image_yellowBall_num2.sprite = numSprites[ones];
            }
            else
            {
                image_yellowBall_num2.gameObject.SetActive(false);
                image_yellowBall_num1.sprite = numSprites[playerBean.yellow];
            }

            if (playerBean.red > 9)
            {
                image_redBall_num2.gameObject.SetActive(true);
                int tens = playerBean.red / 10;
                int ones = playerBean.red % 10;
                image_redBall_num1.sprite = numSprites[tens];
                image_redBall_num2.sprite = numSprites[ones];
            }
            else
            {
                image_redBall_num2.gameObject.SetActive(false);
                image_redBall_num1.sprite = numSprites[playerBean.red];
            }

            // The total ball count uses the other layout: num1 holds the tens and is hidden below
            // 10, and num2 always holds the ones digit. For example, 7 balls shows only num2 with
            // 7.
            if (playerBean.BallNum > 9)
            {
                image_allBall_num1.gameObject.SetActive(true);
                int tens = playerBean.BallNum / 10;
                int ones = playerBean.BallNum % 10;
                image_allBall_num1.sprite = numSprites[tens];
                image_allBall_num2.sprite = numSprites[ones];
            }
            else
            {
                image_allBall_num1.gameObject.SetActive(false);
                image_allBall_num2.sprite = numSprites[playerBean.BallNum];
            }

            // The maximum uses num3 for the tens, or for the single digit, and num4 for the ones,
            // which is hidden below 10.
            if (playerBean.ballMaxNum > 9)
            {
                image_allBall_num4.gameObject.SetActive(true);
                int tens = playerBean.ballMaxNum / 10;
                int ones = playerBean.ballMaxNum % 10;
                image_allBall_num3.sprite = numSprites[tens];
                image_allBall_num4.sprite = numSprites[ones];
            }
            else
            {
                image_allBall_num4.gameObject.SetActive(false);
                image_allBall_num3.sprite = numSprites[playerBean.ballMaxNum];
            }
        }

        // The returning phase is recomputed on every call from whichever seat was refreshed. It is
        // true only while BallNum is greater than ballMaxNum.
        isNeedPullBall = playerBean.BallNum > playerBean.ballMaxNum;
    }

    /// <summary>
    /// Shows the remaining action counters and buffs of the seat whose turn it is. With isHide true
    /// every count is drawn as 0 and every flag is off. Card highlights are based on the local
    /// seat.
    /// </summary>
    private void RefreshPlayerActionNum(bool isHide)
    {
        Gizmos_PlayerBean playerBean = playerControls[turnSeat].playerBean;

        RefreshFlagShow(buff_forbidSearch, !isHide && playerBean.forbidSearch);
        RefreshFlagShow(buff_forbidOrder, !isHide && playerBean.forbidOrder);

        RefreshFlagAndTextNum(buff_buildCard2Minus1Ball, image_buildCard2Minus1Ball, isHide ? 0 : playerBean.enableBuildCard2Minus1BallNum, 1);
        RefreshFlagAndTextNum(buff_buildOrderCardMinus1Ball, image_buildOrderCardMinus1Ball, isHide ? 0 : playerBean.enableBuildOrderCardMinus1BallNum, 1);
        RefreshFlagAndTextNum(buff_buildSearchCardMinus1Ball, image_buildSearchCardMinus1Ball, isHide ? 0 : playerBean.enableBuildSearchCardMinus1BallNum, 1);
        RefreshFlagAndTextNum(buff_freeBuildCard1Num, image_freeBuildCard1Num, isHide ? 0 : playerBean.enableFreeBuildCard1Num, 1);

        RefreshFlagAndTextNum(flag_chooseNum, image_canChooseNum, isHide ? 0 : playerBean.enableChooseBallNum, 2);
        RefreshFlagAndTextNum(flag_orderNum, image_canOrderNum, isHide ? 0 : playerBean.enableOrderNum, 2);
        RefreshFlagAndTextNum(flag_searchNum, image_canSearchNum, isHide ? 0 : playerBean.enableSearchNum, 2);

        // Highlighting happens only in the action phase. Normal build charges come first.
        // Free-build charges use the alternate highlight, and with neither charge every highlight
        // is removed.
        if (playerActionState == 1 && !isHide)
        {
            if (playerBean.enableBuildCardNum > 0)
            {
                HighlightBuildCards(meSeat);
            }
            else if (playerBean.enableFreeBuildCard1Num > 0)
            {
                HighlightBuildCards(meSeat, true);
            }
            else
            {
                CancelHightlightAllCards();
            }
        }
        else
        {
            CancelHightlightAllCards();
        }
    }

    #endregion
}
