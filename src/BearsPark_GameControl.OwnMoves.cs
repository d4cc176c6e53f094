/*
 * Handles the local player's own moves: picking a card or map in the pick views, dragging a held
 * card or map over the player's board, and confirming or cancelling a placement. The four confirm
 * handlers each send a JSON message with code 301 whose body is the serialized actionBean_hold,
 * then apply the same move locally at once. Held state lives in shared fields (createCard_hold,
 * coverFirstPice, coverPices, createMap_hold, choosedMapType, choosedMapPutPosition,
 * canChooseResource). A click or drag sets these fields and a confirm or cancel clears them. In
 * guide mode, guideIndex decides which clicks and drags are accepted and moves the guide forward.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

public partial class BearsPark_GameControl : AlvaraNormalGameControl {
    /// <summary>
    /// Moves the held card by pDelta, then finds the map piece nearest to the card's anchor and
    /// asks JudgeCanPutCard whether the card fits there. A non-null result is kept in coverPices
    /// and shows the confirm button. In guide step 1 dragging is off. In step 2 it only works at
    /// rotateIndex 1 and stops once a fitting spot is found, so the card stays on that spot.
    /// </summary>
    private void DragCard(UnityEngine.Vector3 pDelta) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (guideIndex == 1) {
                return;
            }
            if (guideIndex == 2) {
                if (createCard_hold.bean.rotateIndex != 1 || coverPices != null) {
                    return;
                }
            }
        }
        UnityEngine.Vector3 movedPosition = createCard_hold.transform.position + pDelta;
        UnityEngine.Vector3 screenPosition = MainCamera.WorldToScreenPoint(movedPosition);
        UnityEngine.Vector3 topLeft = view_touchMarker.GetChild(0).position;
        UnityEngine.Vector3 bottomRight = view_touchMarker.GetChild(1).position;

        // The new position is tested before it is applied. Child 0 and child 1 of view_touchMarker
        // bound the allowed area, and a move that lands on or past either edge is dropped whole,
        // not clamped. The test needs child 0's x and y both below child 1's, otherwise no move
        // passes.
        if (screenPosition.x <= topLeft.x || screenPosition.x >= bottomRight.x || screenPosition.y <= topLeft.y || screenPosition.y >= bottomRight.y) {
            return;
        }

        createCard_hold.transform.position = movedPosition;
        createCard_hold.btn_Sure.SetActive(false);

        // Turns off the old highlights and sets coverPices to null before the new search, so a
        // spot found on an earlier drag never survives a move that no longer fits.
        ShowHighlightMapPices(false);
        System.Collections.Generic.List<BearsPark_MapPiceControl> pices = players[meSeat].mapPiceControls;
        // Linear nearest search from the card's anchor (grandchild 0 of the card) to every piece
        // of the local player's board. It uses 2D distance, so z is ignored. Example: distances
        // 3.0, 1.2 and 2.0 pick the second piece, and a tie keeps the earlier one. The list must
        // not be empty, since pices[0] is read first.
        BearsPark_MapPiceControl firstPice = pices[0];
        for (int i = 0; i < pices.Count; i++) {
            if (i == 0) {
                continue;
            } else {
                BearsPark_MapPiceControl pice = pices[i];
                if (UnityEngine.Vector2.Distance(pice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position) < UnityEngine.Vector2.Distance(firstPice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position)) {
                    firstPice = pice;
                }
            }
        }
        // coverFirstPice is kept even when the card does not fit. The confirm button only appears
        // when coverPices is non-null, so PutCardSureClick is reached only with a fitting anchor
        // piece.
        coverFirstPice = firstPice;
        coverPices = JudgeCanPutCard(createCard_hold, firstPice);
        if (coverPices != null) {
            createCard_hold.btn_Sure.SetActive(true);
            // Pops the confirm button in by scaling it from zero to full size over 0.2 seconds.
            createCard_hold.btn_Sure.transform.localScale = UnityEngine.Vector3.zero;
            createCard_hold.btn_Sure.transform.DOScale(1f, 0.2f);
            ShowHighlightMapPices(true);



            if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
                if (guideIndex == 2) {
                    ShowGuideStep(3);
                }
            }
        }
    }


    /// <summary>
    /// Sets the highlight flag on every covered piece. Turning highlights off also drops
    /// coverPices, so callers must call this with false before nulling coverPices themselves, or
    /// the flags stay lit.
    /// </summary>
    private void ShowHighlightMapPices(bool toLight) {
        if (coverPices != null) {
            foreach (BearsPark_MapPiceControl item in coverPices) {
                item.highlightFlag.SetActive(toLight);
            }
            if (!toLight) {
                coverPices = null;
            }
        }
    }

    /// <summary>
    /// Confirms the held card. The anchor piece's map coordinates and the card's rotation go into
    /// actionBean_hold, which must already exist from the card pick, and the message is sent before
    /// the card is placed locally. coverFirstPice must stay set because PutTheCard snaps to it and
    /// reads its coordinates.
    /// </summary>
    public void PutCardSureClick() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            ShowGuideStep(-1);
        }

        soundPlayer.playSound(sound_putCard);
        actionBean_hold.xy = coverFirstPice.bean.mapXy;
        actionBean_hold.cardRotateIndex = createCard_hold.bean.rotateIndex;
        


        BearsPark_MessageBean messageBean = new BearsPark_MessageBean() {
            code = 301,
            body = JsonMapper.ToJson(actionBean_hold),
        };

        SendMsg(JsonMapper.ToJson(messageBean));
        PutTheCard(createCard_hold);
    }

    /// <summary>
    /// Drops the held card. In guide mode it is refused with an error sound. Otherwise highlights
    /// are cleared first, while coverPices still lists the pieces, then the card object is
    /// destroyed and all held-card state is reset.
    /// </summary>
    public void CancelCardClick() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            soundPlayer.playSound(sound_error);
            return;
        }

        soundPlayer.playSound(sound_cancel);
        ShowHighlightMapPices(false);
        BearsPark_Tool.ChangeCardBeanForRotateCard(createCard_hold.bean, 0);
        UnityEngine.Object.Destroy(createCard_hold.gameObject);
        createCard_hold = null;
        actionBean_hold = null;
        coverFirstPice = null;
        coverPices = null;
        DeleteCardHold();
    }


    /// <summary>
    /// Pans the watched board by pDelta; guide mode disallows this. The pan is accepted when at
    /// least one tile under the board's child 0 would still lie strictly inside the touch-marker
    /// area, so the board can't be dragged fully out of view.
    /// </summary>
    private void DragMap(int playerSeat, UnityEngine.Vector3 pDelta) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            return;
        }

        if (playerSeat == watchSeat) {
            UnityEngine.Vector3 topLeft = view_touchMarker.GetChild(0).position;
            UnityEngine.Vector3 bottomRight = view_touchMarker.GetChild(1).position;
            bool moveFlag = false;
            for (int i = 0; i < transform_playersMaps[watchSeat].GetChild(0).childCount; i++) {
                UnityEngine.Vector3 movedPosition = transform_playersMaps[watchSeat].GetChild(0).GetChild(i).position + pDelta;
                UnityEngine.Vector3 screenPosition = MainCamera.WorldToScreenPoint(movedPosition);
                if (screenPosition.x > topLeft.x && screenPosition.x < bottomRight.x && screenPosition.y > topLeft.y && screenPosition.y < bottomRight.y) {
                    moveFlag = true;
                    break;
                }
            }
            if (!moveFlag) {
                return;
            }

            transform_playersMaps[watchSeat].position += pDelta;

            // The board moved under the held card, so the nearest-piece search and fit test from
            // DragCard are run again against the new layout. Unlike DragCard, this never moves the
            // guide forward.
            if (createCard_hold != null) {
                ShowHighlightMapPices(false);
                createCard_hold.btn_Sure.SetActive(false);

                System.Collections.Generic.List<BearsPark_MapPiceControl> pices = players[meSeat].mapPiceControls;
                BearsPark_MapPiceControl firstPice = pices[0];
                for (int i = 0; i < pices.Count; i++) {
                    if (i == 0) {
                        continue;
                    } else {
                        BearsPark_MapPiceControl pice = pices[i];
                        if (UnityEngine.Vector2.Distance(pice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position) < UnityEngine.Vector2.Distance(firstPice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position)) {
                            firstPice = pice;
                        }
                    }
                }
                coverFirstPice = firstPice;
                coverPices = JudgeCanPutCard(createCard_hold, firstPice);
                if (coverPices != null) {

                    createCard_hold.btn_Sure.SetActive(true);
                    createCard_hold.btn_Sure.transform.localScale = UnityEngine.Vector3.zero;
                    createCard_hold.btn_Sure.transform.DOScale(1f, 0.2f);
                    ShowHighlightMapPices(true);
                }
            }
        }
    }



    /// <summary>
    /// 放置一张卡片
    /// </summary>
    private void PutTheCard(BearsPark_CardControl theCard) {
        // Locks in the card: the action state returns to Idle, and the held card loses its
        // buttons, collider and all callbacks so it no longer reacts to input.
        actionType = BearsPark_PlayerActionState.Idle;
        falg_Resource1.SetActive(false);

        ShowHighlightMapPices(false);
        createCard_hold.btn_Sure.SetActive(false);
        createCard_hold.btn_Cancel.SetActive(false);
        createCard_hold.theCollider.enabled = false;
        createCard_hold.dragCallBack = null;
        createCard_hold.clickCallBack = null;
        createCard_hold.sureCallBack = null;
        createCard_hold.cancelCallBack = null;

        soundPlayer.playSound(sound_putCard);
        theCard.ShowHelpLight(false);
        // Reparents the card under child 1 of the local board while keeping its world position, so
        // from now on it moves with the board.
        theCard.transform.SetParent(transform_playersMaps[meSeat].GetChild(1), true);

        BearsPark_PlayerControl playerControl = players[meSeat];
        playerControl.cardControls.Add(theCard);
        BearsPark_PlayerBean playerBean = playerControl.bean;
        BearsPark_CardBean cardBean = theCard.bean;
        // Removes the card bean from the hand list that matches its type, 1 to 8; any other type
        // is treated as a fence card. The bean then moves to finishedCards.
        switch (cardBean.type) {
            case 1:
                playerBean.cards_wc.Remove(cardBean);
                break;
            case 2:
                playerBean.cards_playerground.Remove(cardBean);
                break;
            case 3:
                playerBean.cards_foodStreet.Remove(cardBean);
                break;
            case 4:
                playerBean.cards_river.Remove(cardBean);
                break;
            case 5:
                playerBean.cards_bjx.Remove(cardBean);
                break;
            case 6:
                playerBean.cards_xm.Remove(cardBean);
                break;
            case 7:
                playerBean.cards_gbx.Remove(cardBean);
                break;
            case 8:
                playerBean.cards_wwx.Remove(cardBean);
                break;
            default:
                playerBean.cards_fence.Remove(cardBean);
                break;
        }
        playerBean.finishedCards.Add(cardBean);
        RefreshCardsView();

        // playerBean.score is the model total, and PlayerAddScore is given the same amount for the
        // seat's display.
        if (cardBean.score > 0) {
            playerBean.score += cardBean.score;
            PlayerAddScore(meSeat, cardBean.score);
        }

        //防止位置对不准，重置卡片位置
        UnityEngine.Vector3 targetMP = coverFirstPice.transform.position;
        // Adds the offset from the card's anchor to its root, so the anchor, not the root, lands
        // on the piece. Example: a piece at (5, 3), card root at (4.2, 2.9) and anchor at (4.0,
        // 3.1) give the target (5.2, 2.8).
        targetMP += (theCard.transform.position - theCard.transform.GetChild(0).GetChild(0).position);
        // Only x and y come from the target, so the card keeps its own z. The local z is then set
        // to 0 so the card lies on the board's plane.
        UnityEngine.Vector3 offset = theCard.transform.position;
        offset.x = targetMP.x;
        offset.y = targetMP.y;
        UnityEngine.Vector3 localP = transform_playersMaps[meSeat].GetChild(1).InverseTransformPoint(offset);
        localP.z = 0f;
        // Everything after the 0.2 second snap runs in onComplete, so createCard_hold and
        // coverFirstPice stay set until the tween ends.
        DOTween.Sequence().Append(
            theCard.transform.DOLocalMove(localP, 0.2f)
            ).onComplete = () => {
                createCard_hold = null;
                // PlayerPutACard updates the model for the card at the anchor coordinates and
                // returns the covered piece beans, which feed the reward pass below.
                System.Collections.Generic.List<BearsPark_MapPiceBean> resultBeans = BearsPark_Tool.PlayerPutACard(playerBean, cardBean, coverFirstPice.bean.mapXy);
                coverFirstPice = null;

                List<int> resourceTypes = new List<int>();
                List<BearsPark_MapPiceBean> resourcePices = new List<BearsPark_MapPiceBean>();
                // Reward pass. Each covered piece with actionType 1 to 3 asks for a card of that
                // tier from the remaining supply: tier 1 counts the four small lists, tier 2 the
                // four house lists and tier 3 the fence list. A request that its own tier can't
                // meet falls back to a lower tier when the combined counts allow it. Example: with
                // no fence cards and two house cards, one actionType 3 piece gives fenceNeed 1
                // against 0, but 0 + 2 covers 1 + 0, so tier 2 is offered.
                int smallCardCount = wcCardBeans.Count + playgroundBeans.Count + foodStreetBeans.Count + riverBeans.Count;
                int houseCardCount = houses_bjxBeans.Count + houses_xmBeans.Count + houses_gbxBeans.Count + houses_wwxBeans.Count;
                int fenceCardCount = fenceBeans.Count;
                int smallNeed = 0;
                int houseNeed = 0;
                int fenceNeed = 0;
                foreach (BearsPark_MapPiceBean resultPice in resultBeans) {
                    switch (resultPice.actionType) {
                        case 1:
                            smallNeed++;
                            if (smallCardCount >= smallNeed) {
                                resourceTypes.Add(1);
                                resourcePices.Add(resultPice);
                            }
                            break;
                        case 2:
                            houseNeed++;
                            if (houseCardCount >= houseNeed) {
                                resourceTypes.Add(2);
                                resourcePices.Add(resultPice);
                            } else if (houseCardCount + smallCardCount >= houseNeed + smallNeed) {
                                resourceTypes.Add(1);
                                resourcePices.Add(resultPice);
                            }
                            break;
                        case 3:
                            fenceNeed++;
                            if (fenceCardCount >= fenceNeed) {
                                resourceTypes.Add(3);
                                resourcePices.Add(resultPice);
                            } else if (fenceCardCount + houseCardCount >= fenceNeed + houseNeed) {
                                resourceTypes.Add(2);
                                resourcePices.Add(resultPice);
                            } else if (fenceCardCount + houseCardCount + smallCardCount >= fenceNeed + houseNeed + smallNeed) {
                                resourceTypes.Add(1);
                                resourcePices.Add(resultPice);
                            }
                            break;
                        // A map reward (4) is offered only while the player has placed fewer than
                        // four maps. actionTypes outside 1 to 4 give nothing.
                        case 4:
                            if (playerBean.finishedMaps.Count < 4) {
                                resourceTypes.Add(4);
                                resourcePices.Add(resultPice);
                            }
                            break;
                    }
                }
                // canChooseResource holds one entry per granted reward. ClickAChoosedCard and
                // ClickTheMap read it to decide which picks are allowed.
                if (resourceTypes.Count > 0) {
                    canChooseResource = resourceTypes;
                    ShowCoveredResources(playerControl, resourcePices);
                }

                // The callback gets the index of a gold-card pile and either the matching card
                // beans or, when those are null, the matching map beans. The top of the pile is
                // taken from the end of both goldCardBeansList and goldCards, so each bean list
                // and its object list must stay in the same order.
                BearsPark_Tool.JudgePlayerReceiveAGoldCard(playerBean, goldCardBeansList, (int listIndex, List<BearsPark_CardBean> cardBeans, List<BearsPark_MapBean> mapBeans) => {
                    BearsPark_GoldCardBean goldCardBean = goldCardBeansList[listIndex][goldCardBeansList[listIndex].Count - 1];
                    goldCardBeansList[listIndex].Remove(goldCardBean);
                    playerBean.goldCards.Add(goldCardBean);
                    playerBean.score += goldCardBean.score;
                    GameObject goldCard = goldCards[listIndex][goldCards[listIndex].Count - 1];
                    goldCards[listIndex].Remove(goldCard);

                    // Collects the view objects whose beans earned the award so they can blink.
                    List<GameObject> flashObjects = new List<GameObject>();
                    if (cardBeans != null) {
                        foreach (BearsPark_CardBean matchBean in cardBeans) {
                            foreach (BearsPark_CardControl cardControl in playerControl.cardControls) {
                                if (cardControl.bean == matchBean) {
                                    flashObjects.Add(cardControl.gameObject);
                                }
                            }
                        }
                    } else {
                        foreach (BearsPark_MapBean matchMap in mapBeans) {
                            foreach (BearsPark_MapControl mapControl in playerControl.maps) {
                                if (mapControl.bean == matchMap) {
                                    flashObjects.Add(mapControl.gameObject);
                                }
                            }
                        }
                    }

                    // Blinks the matched objects off and on twice in 0.2 second steps, then flies
                    // the gold card to the head icon while shrinking it over one second. The score
                    // was added to the model at once; the display only gets it when the flight
                    // ends.
                    DOTween.Sequence()
                        .AppendInterval(0.2f)
                        .AppendCallback(() => {
                            foreach (GameObject flashObject in flashObjects) {
                                flashObject.SetActive(false);
                            }
                        })
                        .AppendInterval(0.2f)
                        .AppendCallback(() => {
                            foreach (GameObject flashObject in flashObjects) {
                                flashObject.SetActive(true);
                            }
                        })
                        .AppendInterval(0.2f)
                        .AppendCallback(() => {
                            foreach (GameObject flashObject in flashObjects) {
                                flashObject.SetActive(false);
                            }
                        })
                        .AppendInterval(0.2f)
                        .AppendCallback(() => {
                            foreach (GameObject flashObject in flashObjects) {
                                flashObject.SetActive(true);
                            }
                        }).onComplete = () => {
                            soundPlayer.playSound(sound_sendGoldCard);
                            DOTween.Sequence()
                                .Append(goldCard.transform.DOMove(playerControl.headIconImage.transform.position, 1f))
                                .Join(goldCard.transform.DOScale(0.2f, 1f)).onComplete = () => {
                                    UnityEngine.Object.Destroy(goldCard);
                                    PlayerAddScore(meSeat, goldCardBean.score);
                                };
                        };
                });

                // When a map is finished, the top score card is taken from the ends of
                // scoreCardBeans and scoreCards, which must stay parallel, and its score is added
                // to the model.
                BearsPark_Tool.JudgePlayerFinishAMap(playerBean, (BearsPark_MapBean map) => {
                    soundPlayer.playSound(sound_finishMap);
                    BearsPark_ScoreCardBean scoreCardBean = scoreCardBeans[scoreCardBeans.Count - 1];
                    scoreCardBeans.RemoveAt(scoreCardBeans.Count - 1);
                    playerBean.scoreCards.Add(scoreCardBean);
                    playerBean.score += scoreCardBean.score;
                    GameObject flyCard = scoreCards[scoreCards.Count - 1];
                    scoreCards.Remove(flyCard);

                    DOTween.Sequence()
                        .Append(flyCard.transform.DOMove(playerControl.headIconImage.transform.position, 1f))
                        .Join(flyCard.transform.DOScale(0.2f, 1f)).onComplete = () => {
                            UnityEngine.Object.Destroy(flyCard);
                            PlayerAddScore(meSeat, scoreCardBean.score);
                            // After the flight, the score card is laid on the first piece of the
                            // map with actionType 5. That piece is marked filled and its
                            // coordinates are stored on the score card bean. A view piece with the
                            // same coordinates must exist in mapPiceControls, because its position
                            // is read without a null check.
                            foreach (BearsPark_MapPiceBean mapPice in map.pices) {
                                if (mapPice.actionType == 5) {
                                    mapPice.filled = true;
                                    int[] piceXy = mapPice.mapXy;
                                    scoreCardBean.xyOnMap = piceXy;
                                    BearsPark_MapPiceControl piceControl = null;
                                    foreach (BearsPark_MapPiceControl item in playerControl.mapPiceControls) {
                                        if (item.bean.mapXy[0] == piceXy[0] && item.bean.mapXy[1] == piceXy[1]) {
                                            piceControl = item;
                                            break;
                                        }
                                    }
                                    GameObject scoreCard = CreateAScoreCard(scoreCardBean);
                                    scoreCard.transform.SetParent(transform_playersMaps[meSeat].GetChild(1), false);
                                    localP = transform_playersMaps[meSeat].GetChild(1).InverseTransformPoint(piceControl.transform.position);
                                    // The card starts at z -0.01 and 1.5 times its size, shrinks
                                    // to normal over one second, and only then moves to z 0.
                                    localP.z = -0.01f;
                                    scoreCard.transform.localPosition = localP;
                                    scoreCard.transform.localScale = new UnityEngine.Vector3(1.5f, 1.5f, 1.5f);
                                    soundPlayer.playSound(sound_putCard);
                                    DOTween.Sequence().Append(
                                        scoreCard.transform.DOScale(1f, 1f)
                                        ).onComplete = () => {
                                            UnityEngine.Vector3 scoreCardPosition = scoreCard.transform.localPosition;
                                            scoreCardPosition.z = 0f;
                                            scoreCard.transform.localPosition = scoreCardPosition;
                                            // Game over is set once the player has placed four
                                            // maps and all of them report isFull; the player's
                                            // cover flag is then shown.
                                            if (playerBean.finishedMaps.Count == 4) {
                                                bool allFull = true;
                                                foreach (BearsPark_MapBean finishedMap in playerBean.finishedMaps) {
                                                    if (!finishedMap.isFull) {
                                                        allFull = false;
                                                        break;
                                                    }
                                                }
                                                if (allFull) {
                                                    hasGameOver = true;
                                                    playerControl.flag_cover.SetActive(true);
                                                }
                                            }
                                            // In guide step 2, this same completion ends the
                                            // guide.
                                            if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide && guideIndex == 2) {
                                                ShowGuideGameOver();
                                            }
                                        };
                                    // Only the first actionType 5 piece gets the score card.
                                    return;
                                }
                            }
                        };
                });
        };

    }




    /// <summary>
    /// Selects a card in the pick view. While choosing a reward, a card is allowed if any non-map
    /// entry in canChooseResource is at least the card's tier: types 1 to 4 need 1, types 5 to 8
    /// need 2, and others need 3. Example: rewards [1, 2] and a type 6 card give one match, so the
    /// card can be picked. During a normal turn only types below 5 can be picked.
    /// </summary>
    private void ClickAChoosedCard(BearsPark_CardChooseControl control) {
        // In guide steps 0 and 1 only a type 3 card is accepted, and it moves the guide forward;
        // later steps ignore clicks.
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (guideIndex == 0) {
                if (control.bean.type == 3) {
                    ShowGuideStep(2);
                } else {
                    return;
                }
            } else if (guideIndex == 1) {
                if (control.bean.type == 3) {
                    ShowGuideStep(5);
                } else {
                    return;
                }
            } else {
                return;
            }
        }

        if (actionType == BearsPark_PlayerActionState.ChooseResource && !isTimeOut) {
            int canChooseCardCount = 0; //可以选的卡片数量
            int judgeNum = 1; //卡片类型对应资源类型的数量
            switch (control.bean.type) {
                case 1:
                case 2:
                case 3:
                case 4:
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                    judgeNum = 2;
                    break;
                default:
                    judgeNum = 3;
                    break;
            }
            foreach (int item in canChooseResource) {
                if (item != 4) {
                    if (item >= judgeNum) {
                        canChooseCardCount++;
                    }
                }
            }

            if (canChooseCardCount > 0) {
                soundPlayer.playSound(sound_chooseResource);

                // Keeps a single selection: the previous card's highlight and button are hidden
                // before the new card is marked. Clicking the already selected card changes
                // nothing more.
                if (choosedCardControl != control) {
                    if (choosedCardControl != null) {
                        choosedCardControl.choosedBg.SetActive(false);
                        choosedCardControl.chooseBtn.SetActive(false);
                    }

                    control.sureCallBack = ChooseTheCard;
                    control.choosedBg.SetActive(true);
                    control.chooseBtn.SetActive(true);

                    choosedCardControl = control;
                }
            }
        } else if (actionType == BearsPark_PlayerActionState.CanAction) {
            if (control.bean.type < 5) {
                soundPlayer.playSound(sound_chooseResource);

                // A held card is cancelled first, so starting a new pick never leaves an old card
                // on the board.
                if (createCard_hold != null) {
                    CancelCardClick();
                }
                if (choosedCardControl != control) {
                    if (choosedCardControl != null) {
                        choosedCardControl.choosedBg.SetActive(false);
                        choosedCardControl.chooseBtn.SetActive(false);
                    }

                    control.sureCallBack = ChooseTheCard;
                    control.choosedBg.SetActive(true);
                    control.chooseBtn.SetActive(true);

                    choosedCardControl = control;
                }
            }
        }

    }
    /// <summary>
    /// Confirms the picked card: sends actionType 2 with the card type, then applies the pick
    /// locally and closes the view. Guide steps 0 and 1 move the guide forward, and other guide
    /// steps refuse.
    /// </summary>
    private void ChooseTheCard(BearsPark_CardBean theCard) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (guideIndex == 0) {
                ShowGuideStep(-1);
            } else if (guideIndex == 1) {
                ShowGuideStep(6);
            } else {
                return;
            }
        }

        soundPlayer.playSound(sound_sureBtn);
        actionBean_hold = new BearsPark_ActionBean() {
            seatNum = meSeat,
            playerId = NetManager.Instance().userData.userid,
            actionType = 2,
            cardType = theCard.type,
        };
        BearsPark_MessageBean messageBean = new BearsPark_MessageBean() {
            code = 301,
            body = JsonMapper.ToJson(actionBean_hold),
        };

        SendMsg(JsonMapper.ToJson(messageBean));

        PlayerChooseACard(meSeat, theCard.type, null);
        CloseCardsView();
        choosedCardControl = null;
    }



    /// <summary>
    /// Selects a map. This is only allowed while choosing a reward with at least one map reward (4)
    /// in canChooseResource. The map's type is kept in choosedMapType for PrePutMap and SurePutMap.
    /// In guide mode only map index 1 is accepted.
    /// </summary>
    private void ClickTheMap(BearsPark_MapChooseControl control) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (control.mapIndex == 1) {
                ShowGuideStep(8);
            } else {
                return;
            }
        }

        if (actionType == BearsPark_PlayerActionState.ChooseResource && !isTimeOut) {
            int canChooseCardCount = 0; //可以选的卡片数量
            foreach (int item in canChooseResource) {
                if (item == 4) {
                    canChooseCardCount++;
                }
            }

            if (canChooseCardCount > 0) {
                soundPlayer.playSound(sound_chooseResource);

                if (choosedMapControl != control) {
                    if (choosedMapControl != null) {
                        choosedMapControl.choosedBg.SetActive(false);
                        choosedMapControl.chooseBtn.SetActive(false);
                    }

                    control.sureCallBack = ChooseTheMap;
                    control.choosedBg.SetActive(true);
                    control.chooseBtn.SetActive(true);

                    choosedMapControl = control;
                    choosedMapType = control.bean.type;
                }
            }
        }
    }
    /// <summary>
    /// Confirms the picked map index: sends actionType 1, closes the map view and applies the pick
    /// locally.
    /// </summary>
    private void ChooseTheMap(int mapIndex) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            ShowGuideStep(-1);
        }

        soundPlayer.playSound(sound_sureBtn);
        actionBean_hold = new BearsPark_ActionBean() {
            seatNum = meSeat,
            playerId = NetManager.Instance().userData.userid,
            actionType = 1,
            mapIndex = mapIndex,
        };
        BearsPark_MessageBean messageBean = new BearsPark_MessageBean() {
            code = 301,
            body = JsonMapper.ToJson(actionBean_hold),
        };

        SendMsg(JsonMapper.ToJson(messageBean));
        Btn_Map_Close_Click();
        PlayerChooseAMap(meSeat, mapIndex, null);
    }

    /// <summary>
    /// Turns a side of a placed map into the neighbouring grid cell: side 1 is y + 1, 2 is y - 1, 3
    /// is x - 1 and 4 is x + 1. Any other value keeps the map's own cell. Example: a map at (2, 0)
    /// with side 4 gives (3, 0). Guide mode accepts only side 4.
    /// </summary>
    private void ChooseMapSide(BearsPark_MapControl aimMap, int side) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (side == 4) {
                ShowGuideStep(10);
            } else {
                return;
            }
        }

        soundPlayer.playSound(sound_sureBtn);
        ShowMapsChooseSides(false);
        int x = aimMap.bean.placeXy[0];
        int y = aimMap.bean.placeXy[1];
        switch (side) {
            case 1:
                y += 1;
                break;
            case 2:
                y -= 1;
                break;
            case 3:
                x -= 1;
                break;
            case 4:
                x += 1;
                break;
        }

        PrePutMap(new int[] { x, y });
    }


    /// <summary>
    /// Builds a preview map at the chosen cell. The first unplaced map bean of choosedMapType is
    /// shown, made draggable through pointer down, drag and up triggers on its child 0, and wired
    /// to SurePutMap and CancelPutMap.
    /// </summary>
    private void PrePutMap(int[] mapPutPosition) {
        ShowMapsChooseSides(false);
        choosedMapPutPosition = mapPutPosition;
        BearsPark_MapBean mapBean = null;
        foreach (BearsPark_MapBean item in players[meSeat].bean.maps) {
            // Uses the first map of the chosen type. If the player has none, mapBean stays null.
            if (item.type == choosedMapType) {
                mapBean = item;
                break;
            }
        }
        UnityEngine.GameObject go = CreateAMap(mapBean);
        BearsPark_MapControl mapControl = go.GetComponent<BearsPark_MapControl>();
        mapControl.playerSeat = meSeat;
        createMap_hold = mapControl;

        UnityEngine.EventSystems.EventTrigger trigger = go.transform.GetChild(0).GetComponent<UnityEngine.EventSystems.EventTrigger>();
        UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
        entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
        entry.callback.AddListener((arg0) => { mapControl.Touch_Down_Bind(arg0); });
        trigger.triggers.Add(entry);
        entry = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry.eventID = UnityEngine.EventSystems.EventTriggerType.Drag;
        entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
        entry.callback.AddListener((arg0) => { mapControl.Touch_Drag_Bind(arg0); });
        trigger.triggers.Add(entry);
        entry = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
        entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
        entry.callback.AddListener((arg0) => { mapControl.Touch_Up_Bind(arg0); });
        trigger.triggers.Add(entry);

        mapControl.dragCallBack = DragMap;
        mapControl.ShowHelpLight(true);
        mapControl.sureCallBack = SurePutMap;
        mapControl.cancelCallBack = CancelPutMap;

        go.transform.SetParent(transform_playersMaps[meSeat].GetChild(0), false);
        UnityEngine.Vector3 mapPosition = go.transform.position;
        // All three local coordinates are overwritten, so starting from the world position has no
        // effect. Each grid step is 2.48 units, so cell (3, -1) sits at (7.44, -2.48, 0).
        mapPosition.x = mapPutPosition[0] * 2.48f;
        mapPosition.y = mapPutPosition[1] * 2.48f;
        mapPosition.z = 0f;
        go.transform.localPosition = mapPosition;
    }



    /// <summary>
    /// Removes the preview and shows the side choices again so another cell can be picked; guide
    /// mode refuses.
    /// </summary>
    private void CancelPutMap() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            return;
        }

        UnityEngine.Object.Destroy(createMap_hold.gameObject);
        createMap_hold = null;
        choosedMapPutPosition = null;

        ShowMapsChooseSides(true);
    }
    /// <summary>
    /// Commits the preview map. In guide mode the guide is hidden and page 2 is shown half a second
    /// later through Invoke, which finds InvokeShowGuide2 by its name string, so renaming that
    /// method breaks this.
    /// </summary>
    private void SurePutMap() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            ShowGuideStep(-1);
            Invoke("InvokeShowGuide2", 0.5f);
        }

        // Sends actionType 3 with the map type and the chosen cell.
        actionBean_hold = new BearsPark_ActionBean() {
            seatNum = meSeat,
            playerId = NetManager.Instance().userData.userid,
            actionType = 3,
            mapType = choosedMapType,
            xy = choosedMapPutPosition,
        };
        BearsPark_MessageBean messageBean = new BearsPark_MessageBean() {
            code = 301,
            body = JsonMapper.ToJson(actionBean_hold),
        };

        SendMsg(JsonMapper.ToJson(messageBean));

        // Moves the bean from maps to finishedMaps, which is the count PutTheCard checks against
        // four, and adds its pieces to allMapPices.
        BearsPark_PlayerControl playerControl = players[meSeat];
        BearsPark_PlayerBean playerBean = playerControl.bean;
        BearsPark_MapBean mapBean = createMap_hold.bean;
        mapBean.placeXy = choosedMapPutPosition;
        playerBean.maps.Remove(mapBean);
        playerBean.finishedMaps.Add(mapBean);
        BearsPark_Tool.ChangeMapBeanForAddMap(mapBean, choosedMapPutPosition);
        //添加地图格子
        foreach (BearsPark_MapPiceBean item in mapBean.pices) {
            playerBean.allMapPices.Add(item);
        }
        // Pairs view pieces with bean pieces by index, so the map object's piece controls must
        // match mapBean.pices in order and count.
        List<BearsPark_MapPiceControl> pics = createMap_hold.piceControls;

        for (int i = 0; i < pics.Count; i++) {
            BearsPark_MapPiceControl picControl = pics[i];
            picControl.bean = mapBean.pices[i];
            playerControl.mapPiceControls.Add(picControl);
        }
        // Setting chooseCallback lets this placed map offer its sides for the next map placement.
        createMap_hold.chooseCallback = ChooseMapSide;
        playerControl.maps.Add(createMap_hold);

        createMap_hold.ShowHelpLight(false);
        createMap_hold.transform.DOShakeScale(0.5f, new UnityEngine.Vector3(0.01f, 0.01f, 0f), 10, 90f, true);
        soundPlayer.playSound(sound_putMap);

        createMap_hold.sureCallBack = null;
        createMap_hold.cancelCallBack = null;

        // Clears the placement state so the next map starts fresh, then refreshes the board scale.
        choosedMapType = 0;
        choosedMapPutPosition = null;

        createMap_hold = null;

        RefreshMapScale(meSeat);
    }

    private void InvokeShowGuide2() {

        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            ShowGuidePage(2);
        }
    }

    /// <summary>
    /// Ends the player's pending action. It hides both pick views and destroys the first child of
    /// each slot under their child 1, then drops any held card. When a map is still to be placed,
    /// it also hides the side choices, clears the map selection and removes any preview map.
    /// </summary>
    private void CancelAction() {
        view_cards.SetActive(false);
        int childCount = view_cards.transform.GetChild(1).childCount;
        for (int i = 0; i < childCount; i++) {
            Transform slot = view_cards.transform.GetChild(1).GetChild(i);
            if (slot.childCount > 0) {
                UnityEngine.Object.Destroy(slot.GetChild(0).gameObject);
            }
        }

        view_map.SetActive(false);
        childCount = view_map.transform.GetChild(1).childCount;
        for (int i = 0; i < childCount; i++) {
            Transform slot = view_map.transform.GetChild(1).GetChild(i);
            if (slot.childCount > 0) {
                UnityEngine.Object.Destroy(slot.GetChild(0).gameObject);
            }
        }

        if (createCard_hold != null) {
            DeleteCardHold();
        }

        if (needPutMap) {
            ShowMapsChooseSides(false);
            choosedMapType = 0;
            choosedMapPutPosition = null;
            if (createMap_hold != null) {
                UnityEngine.Object.Destroy(createMap_hold.gameObject);
                createMap_hold = null;
            }
        }
    }
}
