/*
 * Decodes each incoming server message for the gem-card game and applies it to the board, the
 * players and the local turn state. ReceiveAMessage parses a JSON envelope, discards any message
 * whose timestamp is older than the last one accepted, and then dispatches on its code. The
 * handlers share the class's fields: state, isReady, index_turn, firstSeat, the card, noble, city
 * and skill lists, and the timeNow/timeAll countdown. Most handlers drive DOTween animations or
 * Unity's delayed Invoke, and most paths end in InvokeCompleteMessage, often from a tween's
 * onComplete callback. The DEALCARD or DATASYN message must come first, because it sets isReady;
 * turn and result messages that arrive before it are acknowledged and skipped.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// Entry point for one raw JSON message. The envelope carries a timestamp, a code and a
        /// body string, and the body is parsed again per code. DEALCARD uses Unity's JsonUtility
        /// and most other codes use LitJson's JsonMapper. Most branches finish with
        /// InvokeCompleteMessage and a delay in seconds. GAMEOVER, the return-to-login path of
        /// DATASYN and the RecoverGame paths end without it.
        /// </summary>
        public override void ReceiveAMessage(string message)
        {
            ReceiveMessageBean receiveMessageBean = JsonUtility.FromJson<ReceiveMessageBean>(message);
            // The comparison is strict, so a message with the same timestamp as the last accepted
            // one is still handled. For example, with timeStamp at 100, a message stamped 99 is
            // acknowledged with zero delay and dropped, while 100 or 101 goes on.
            if (receiveMessageBean.timestamp < timeStamp)
            {
                InvokeCompleteMessage(0f);
                return;
            }
            // The stored stamp is advanced before the switch, so even a message that a handler
            // later skips, such as one that arrives before isReady is set, still raises the
            // threshold for later messages.
            timeStamp = receiveMessageBean.timestamp;
            switch (receiveMessageBean.code)
            {
                // Game start only switches the state and shows a toast; the board is laid out
                // later by DEALCARD.
                case ReceiveMessageType.MessageType_START:
                {
                    state = GameState.Start;
                    ShowToast("游戏开始！");
                    InvokeCompleteMessage(1f);
                    break;
                }
                // Initial deal. This branch copies every deck, chip and bonus list out of the body
                // and then stages the board build with Unity's name-based Invoke. Stones and east
                // cards appear at 1.5 s, nobles, cities and skills at 2.2 s, the face-up cards at
                // 2.5 s, and the acknowledgement is given at 3 s. The strings must match method
                // names exactly, because Invoke finds them by name.
                case ReceiveMessageType.MessageType_DEALCARD:
                {
                    // isReady is set here, before any parsing, so that the turn handlers below
                    // stop ignoring messages from now on.
                    isReady = true;
                    GameData gameData =
                        JsonUtility.FromJson<GameData>(receiveMessageBean.body);
                    cardBeans3 = gameData.cardList.levelThree;
                    cardBeans2 = gameData.cardList.levelTwo;
                    cardBeans1 = gameData.cardList.levelOne;
                    // The three east decks are read only in the east-door expansion.
                    // needShowEastCard also decides which card group, stone counters and return
                    // arrows are used in later handlers.
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.EastDoorExpand)
                    {
                        cardBeans3_east = gameData.cardList.levelThreeEast;
                        cardBeans2_east = gameData.cardList.levelTwoEast;
                        cardBeans1_east = gameData.cardList.levelOneEast;
                        needShowEastCard = true;
                    }
                    // A new StonesBean is built from the six chip counts, so the bank totals held
                    // in stoneBeans come only from this message.
                    stoneBeans = new StonesBean
                    {
                        white = gameData.chips.white,
                        blue = gameData.chips.blue,
                        green = gameData.chips.green,
                        red = gameData.chips.red,
                        brown = gameData.chips.brown,
                        gold = gameData.chips.gold
                    };
                    // Nobles are stored and scheduled only when the list has entries. With an
                    // empty list, nobleBeans keeps whatever it held before.
                    if (gameData.nobleList.Count != 0)
                    {
                        nobleBeans = gameData.nobleList;
                        Invoke("initShowNobles", 2.2f);
                    }
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand)
                    {
                        cityBeans = gameData.cityList;
                        Invoke("initShowCitys", 2.2f);
                    }
                    // In the trade-way expansion, skills are shown only when the list is
                    // non-empty, but showPlayerSkillMark runs either way, straight away rather
                    // than after the 2.2 s delay.
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.TradeWayExpand)
                    {
                        if (gameData.skillList.Count != 0)
                        {
                            skillBeans = gameData.skillList;
                            Invoke("initShowSkills", 2.2f);
                        }
                        showPlayerSkillMark();
                    }
                    // animated is true for this dealing pass. DATASYN sets it to false before
                    // calling the same initStoneCards and initStones methods.
                    animated = true;
                    audioPlayer.playSound(audioPlayer.sounds[0]);
                    initStoneCards();
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.EastDoorExpand)
                    {
                        Invoke("initEastCards", 1.5f);
                    }
                    Invoke("initStones", 1.5f);
                    Invoke("initShowCards", 2.5f);
                    InvokeCompleteMessage(3f);
                    break;
                }
                // Announces whose turn it is to take a card. This branch moves that player's
                // object to the top of its siblings, resets the countdown to the room timeout,
                // points img_turn at the turn ring of that seat, and either opens input for the
                // local player or puts the local client into waiting.
                case ReceiveMessageType.MessageType_PRO_PICKCARD:
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    PlayerBean playerBean = JsonMapper.ToObject<PlayerBean>(receiveMessageBean.body);
                    //在多玩家中是最后选择的玩家
                    foreach (GameObject go in players)
                    {
                        // Players are matched by userid here, but just below they are indexed by
                        // seatnum, so the players list is expected to be ordered by seat number.
                        if (go.GetComponent<Player>().bean.userid == playerBean.userid)
                        {
                            // SetAsLastSibling makes this player the last child of its parent.
                            // Unity UI draws later siblings on top, so the player who is choosing
                            // last is drawn over the others.
                            go.transform.SetAsLastSibling();
                            HighlightTurePlayer(go);
                            break;
                        }
                    }
                    // timeNow and timeAll both start at the room timeout. The other turn prompts
                    // use fixed values instead: 15 s for fortresses and 10 s for award rounds,
                    // skills, noble booking and free picks.
                    timeNow = GameRuleSetting.instance().room.timeout;
                    timeAll = GameRuleSetting.instance().room.timeout;
                    index_turn = playerBean.seatnum;
                    // The turn ring is taken to be the first child of the seat's object, and its
                    // Image is kept in img_turn.
                    GameObject turnRing = players[index_turn].transform.GetChild(0).gameObject;
                    img_turn = turnRing.GetComponent<Image>();
                    // -1 is the "no first seat yet" marker, so the first turn message of a game
                    // records the starting seat. DATASYN overwrites this with the server's value.
                    if (firstSeat == -1)
                    {
                        firstSeat = index_turn;
                    }
                    // The local player is recognised by comparing userids with the network
                    // manager's user data.
                    if (playerBean.userid == NetManager.Instance().userData.userid)
                    {
                        // The state becomes PlayerTurn only in Online or History mode. In any
                        // other mode the state is left as it was, although the highlight, prompt
                        // and sound below still happen.
                        if (GameRuleSetting.instance().mode == GameMode.Online ||
                            GameRuleSetting.instance().mode == GameMode.History)
                        {
                            state = GameState.PlayerTurn;
                        }
                        // hasPost is cleared at the start of each local turn. The robot branch of
                        // POST_PICKCARD reads this flag to decide whether to recover the game.
                        me.GetComponent<Player>().actionBean.hasPost = false;
                        ShowToast("该你选了!");
                        HandleCardHighlight(true);
                        audioPlayer.playSound(audioPlayer.sounds[1]);
                    }
                    else
                    {
                        state = GameState.Wait;
                        // Seats are zero-based internally and shown one-based, so seatnum 2
                        // appears as player 3 in the waiting toast.
                        ShowToast("等待" + (index_turn + 1) + "号玩家选!");
                        HandleCardHighlight(false);
                    }
                    InvokeCompleteMessage(1f);
                    break;
                }
                // Replays the outcome of one player's action, chosen by chooseResult.action. The
                // state drops to Wait first. Each action then either shows the choose box or
                // animates the move, and passes the acknowledgement to the end of that animation
                // where there is one.
                case ReceiveMessageType.MessageType_POST_PICKCARD:
                {
                        if (!isReady)
                        {
                            InvokeCompleteMessage(0f);
                            return;
                        }
                        state = GameState.Wait;
                        ChooseResult chooseResult = JsonMapper.ToObject<ChooseResult>(receiveMessageBean.body);
                        int userid = chooseResult.userid;
                        // Only online results for the local user are filtered here. A result made
                        // by the local user without a robot is acknowledged and not replayed. A
                        // robot result first checks hasPost: if the local client had already
                        // posted an action, the flag is cleared and RecoverGame is called with no
                        // acknowledgement. Otherwise the local selection is cancelled and the
                        // result is replayed like any other player's.
                        if (userid == NetManager.Instance().userData.userid && GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
                            if (chooseResult.isrobot)
                            {
                                if (actionBean.hasPost)
                                {
                                    me.GetComponent<Player>().actionBean.hasPost = false;
                                    NetManager.Instance().RecoverGame();
                                    return;
                                }
                                CancelChoose();
                            }
                            else
                            {
                                InvokeCompleteMessage(0f);
                                return;
                            }
                        }
                        // thePlayer stays null when no seat has the result's userid. In that case
                        // the action switch below is skipped entirely.
                        GameObject thePlayer = null;
                        foreach (GameObject go in players)
                        {
                            if (go.GetComponent<Player>().bean.userid == userid)
                            {
                                thePlayer = go;
                                HighlightTurePlayer(go);
                                break;
                            }
                        }
                        //在多玩家中是最后选择的玩家
                        if (thePlayer)
                        {
                            // This is the acting player's own actionBean. Actions 3, 7 and 18 set
                            // isWanted on it, and the fortress counts may read its card_click.
                            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
                            thePlayer.transform.SetAsLastSibling();
                            switch (chooseResult.action)
                            {
                                // Each action that calls OpenChooseBox follows the same pattern. A
                                // non-null tween means the choose box is being shown: its
                                // completion acknowledges with zero delay, and the action's own
                                // move is not played.
                                case 1: //pickCard
                                    {
                                        Tweener tweener = OpenChooseBox(thePlayer);
                                        if (tweener != null)
                                        {
                                            tweener.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(0f);
                                            };
                                        }
                                        else
                                        {
                                            playerChooseCard(thePlayer, chooseResult.cardid).onComplete = delegate
                                            {
                                                InvokeCompleteMessage(1f);
                                            };
                                        }
                                        // Fortress counting here applies only in the honour
                                        // expansion. It uses the face-up card at cardid, or the
                                        // player's card_click when that slot is null. For example,
                                        // a card listing two fortresses adds 2 to fortressNum
                                        // before the badge is refreshed.
                                        if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.HonourExPand &&
                                            (showCards[chooseResult.cardid] ?? actionBean.card_click).GetComponent<Card>().bean.fortresses.Count > 0)
                                        {
                                            thePlayer.GetComponent<Player>().bean.fortressNum += (showCards[chooseResult.cardid] ?? actionBean.card_click)
                                                .GetComponent<Card>()
                                                .bean.fortresses.Count;
                                            ShowPlayerFortressNum(thePlayer);
                                        }
                                        break;
                                    }
                                // One stone tween is appended per stone, in a fixed colour order:
                                // white, blue, green, red, brown. Gold is not part of this action.
                                case 2: //payStone
                                    {
                                        Tweener tweener = OpenChooseBox(thePlayer);
                                        if (tweener != null)
                                        {
                                            tweener.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(0f);
                                            };
                                            // This break leaves the case as soon as the choose box
                                            // is shown, so no stone tweens are built.
                                            break;
                                        }
                                        // As an example, white 2 and red 1 append three tweens in
                                        // turn: two with the default index and one with index 18.
                                        // The acknowledgement comes 3.5 s after the whole sequence
                                        // finishes.
                                        Sequence sequence = DOTween.Sequence();
                                        int i = chooseResult.white;
                                        for (; i > 0; i--)
                                        {
                                            sequence.Append(playerChooseStone(thePlayer));
                                        }
                                        i = chooseResult.blue;
                                        for (; i > 0; i--)
                                        {
                                            sequence.Append(playerChooseStone(thePlayer, 16));
                                        }
                                        i = chooseResult.green;
                                        for (; i > 0; i--)
                                        {
                                            sequence.Append(playerChooseStone(thePlayer, 17));
                                        }
                                        i = chooseResult.red;
                                        for (; i > 0; i--)
                                        {
                                            sequence.Append(playerChooseStone(thePlayer, 18));
                                        }
                                        i = chooseResult.brown;
                                        for (; i > 0; i--)
                                        {
                                            sequence.Append(playerChooseStone(thePlayer, 19));
                                        }
                                        sequence.onComplete = delegate
                                        {
                                            InvokeCompleteMessage(3.5f);
                                        };
                                        break;
                                    }
                                case 3: //order
                                    {
                                        // isWanted is set before OpenChooseBox, so it is already
                                        // true whether the box or the card move is played.
                                        actionBean.isWanted = true;

                                        Tweener tweener = OpenChooseBox(thePlayer);
                                        if (tweener != null)
                                        {
                                            tweener.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(0f);
                                            };
                                        }
                                        else
                                        {
                                            Tweener cardMove = playerChooseCard(thePlayer, chooseResult.cardid);
                                            // Only one gold stone is animated, however large gold
                                            // is. That tween is not joined to cardMove, so the
                                            // acknowledgement follows only the card animation.
                                            if (chooseResult.gold > 0)
                                            {
                                                playerChooseStone(thePlayer, 20);
                                            }
                                            cardMove.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(2f);
                                            };
                                        }
                                        // Unlike action 1, this fortress gain runs in every game
                                        // version. It uses the same choice between the face-up
                                        // slot and card_click.
                                        if ((showCards[chooseResult.cardid] ?? actionBean.card_click).GetComponent<Card>().bean.fortresses.Count > 0)
                                        {
                                            thePlayer.GetComponent<Player>().bean.fortressNum += (showCards[chooseResult.cardid] ?? actionBean.card_click)
                                                .GetComponent<Card>()
                                                .bean.fortresses.Count;
                                            PlayerRemoveFortress(thePlayer, chooseResult.cardid); //解除可能得要塞限制
                                            ShowPlayerFortressNum(thePlayer);
                                        }
                                        break;
                                    }
                                // Books a noble (achievement) card. If the local player's noble
                                // picker is still open, it is closed first, and then the noble at
                                // cardid in showNobles is passed to ReceiveOrderNoble.
                                case 15: //order成就卡
                                    //关成就界面
                                    if (thePlayer == me && nobles_choose != null)
                                    {
                                        FinishChooseNoble();
                                    }
                                    //收到成就卡
                                    ReceiveOrderNoble(thePlayer, showNobles[chooseResult.cardid]);
                                    InvokeCompleteMessage(0f);
                                    break;
                                case 4: //fetch
                                    {
                                        Player playerScript = thePlayer.GetComponent<Player>();

                                        // A ccolor of zero or less leaves the player's earlier
                                        // pasteColor in place. Action 14 instead assigns it
                                        // unconditionally.
                                        if (chooseResult.ccolor > 0)
                                            playerScript.actionBean.pasteColor = chooseResult.ccolor;

                                        //需要弹出给宝石窗口
                                        Tweener tweener = OpenChooseBox(thePlayer);
                                        if (tweener != null)
                                        {
                                            tweener.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(0f);
                                            };
                                        }
                                        else
                                        {
                                            Tweener orderCardMove = null;
                                            //如果这个玩家是me
                                            if (thePlayer == me)
                                            {
                                                // For the local player, the reserved card comes from
                                                // the cards_order objects at cardid. Other players
                                                // have no such objects, so their card bean is looked
                                                // up in bean.wanteds.
                                                orderCardMove = ChooseOrderCard(thePlayer, cards_order[chooseResult.cardid]);
                                            }
                                            else //其他玩家
                                            {
                                                CardBean theCardBean = null;
                                                // cardid 100 is handled as a special value. Instead
                                                // of indexing wanteds, the loop scans for a bean
                                                // whose id equals chooseResult.id. When several
                                                // match, the last one wins, and when none match
                                                // theCardBean stays null.
                                                if (chooseResult.cardid != 100) //先判定是否为以前的招聘卡
                                                    theCardBean = playerScript.bean.wanteds[chooseResult.cardid];
                                                else
                                                {
                                                    foreach (CardBean bean in playerScript.bean.wanteds)
                                                    {
                                                        if (bean.id == chooseResult.id)
                                                            theCardBean = bean;
                                                    }
                                                }

                                                orderCardMove = otherPlayerChooseOrder(thePlayer, theCardBean);
                                            }
                                            // The acknowledgement waits for the reserved card's
                                            // move, with a 2 s delay after it.
                                            orderCardMove.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(2f);
                                            };
                                        }
                                        // The fortresses are those of the reserved card just
                                        // bought, which ChooseOrderCard made the player's card_click.
                                        if (actionBean.card_click.GetComponent<Card>().bean.fortresses.Count > 0)
                                        {
                                            thePlayer.GetComponent<Player>().bean.fortressNum += actionBean.card_click
                                                .GetComponent<Card>()
                                                .bean.fortresses.Count;
                                            ShowPlayerFortressNum(thePlayer);
                                        }
                                        break;
                                    }
                                case 5: //nobel
                                    // In the city expansion the award is a city from showCities,
                                    // and otherwise a noble from showNobles, both indexed by
                                    // cardid. Either way, the matching picker is closed first when
                                    // the local player still has it open.
                                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand)
                                    {
                                        //关成就界面
                                        if (thePlayer == me && citys_choose != null)
                                        {
                                            FinishChooseCity();
                                        }
                                        //收到成就卡
                                        ReceiveCity(thePlayer, showCitys[chooseResult.cardid], false);
                                    }
                                    else
                                    {
                                        //关成就界面
                                        if (thePlayer == me && nobles_choose != null)
                                        {
                                            FinishChooseNoble();
                                        }
                                        //收到成就卡
                                        ReceiveNoble(thePlayer, showNobles[chooseResult.cardid], false);
                                    }

                                    // Unlike actions 15 and 17, the acknowledgement here is
                                    // delayed by 1 s.
                                    InvokeCompleteMessage(1f);
                                    break;
                                // Returns stones to the bank without a tween sequence. PayStone is
                                // called once per stone, in the order white, blue, green, red,
                                // brown, gold, with gold using index 20. For example, blue 1 and
                                // gold 2 make one PayStone call with 16 and two with 20.
                                case 6: //stonepulled
                                    {
                                        int j = chooseResult.white;
                                        while (j > 0)
                                        {
                                            PayStone(thePlayer);
                                            j--;
                                        }
                                        j = chooseResult.blue;
                                        while (j > 0)
                                        {
                                            PayStone(thePlayer, 16);
                                            j--;
                                        }
                                        j = chooseResult.green;
                                        while (j > 0)
                                        {
                                            PayStone(thePlayer, 17);
                                            j--;
                                        }
                                        j = chooseResult.red;
                                        while (j > 0)
                                        {
                                            PayStone(thePlayer, 18);
                                            j--;
                                        }
                                        j = chooseResult.brown;
                                        while (j > 0)
                                        {
                                            PayStone(thePlayer, 19);
                                            j--;
                                        }
                                        j = chooseResult.gold;
                                        while (j > 0)
                                        {
                                            PayStone(thePlayer, 20);
                                            j--;
                                        }

                                        InvokeCompleteMessage(1f);

                                        // The local player gets the return arrows again after each
                                        // payment, east or standard according to needShowEastCard.
                                        if (thePlayer == me)
                                        {
                                            if (needShowEastCard)
                                            {
                                                showBackStoneArrowEast();
                                            }
                                            else
                                            {
                                                showBackStoneArrow();
                                            }
                                        }
                                        break;
                                    }
                                case 7: //wanted
                                    {
                                        actionBean.isWanted = true;

                                        Tweener tweener = OpenChooseBox(thePlayer);
                                        if (tweener != null)
                                        {
                                            tweener.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(0f);
                                            };
                                        }
                                        else
                                        {
                                            // PlayerOrderInCards returns a Sequence, and its
                                            // completion drives the 1.5 s acknowledgement. The
                                            // optional single gold stone runs alongside it.
                                            Sequence sequence = PlayerOrderInCards(thePlayer, chooseResult.cardid);
                                            if (chooseResult.gold > 0)
                                            {
                                                playerChooseStone(thePlayer, 20);
                                            }
                                            sequence.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(1.5f);
                                            };
                                        }
                                        break;
                                    }
                                // Places a fortress on the card at cardid, hides the fortress
                                // picker and takes one from the player's fortress count.
                                case 8://放置要塞
                                    view_chooseFortress.SetActive(false);
                                    playerPutFortress(thePlayer, chooseResult.cardid);
                                    thePlayer.GetComponent<Player>().bean.fortressNum -= 1;
                                    ShowPlayerFortressNum(thePlayer);
                                    InvokeCompleteMessage(0f);
                                    break;
                                // Moves a fortress: it is removed from removefortressid and placed
                                // on cardid. No change is made to fortressNum, so the count stays
                                // the same.
                                case 9: //放置要塞、解除要塞
                                    view_chooseFortress.SetActive(false);
                                    PlayerRemoveFortress(thePlayer, chooseResult.removefortressid);
                                    playerPutFortress(thePlayer, chooseResult.cardid);
                                    ShowPlayerFortressNum(thePlayer);
                                    InvokeCompleteMessage(0f);
                                    break;
                                // Removes a fortress from the card at removefortressid. The owner
                                // who gets the fortress back is found first: it is the first seat
                                // whose userid appears in that card's fortresses list. That
                                // owner's count goes up by one, even when the owner is a different
                                // player from thePlayer.
                                case 10://解除要塞
                                    {
                                        view_chooseFortress.SetActive(false);
                                        GameObject p_remove = null;
                                        foreach (GameObject player in players)
                                        {
                                            Player script = player.GetComponent<Player>();
                                            if (showCards[chooseResult.removefortressid].GetComponent<Card>().bean.fortresses.Contains(script.bean.userid))
                                            {
                                                p_remove = player;
                                                break;
                                            }
                                        }

                                        // The removal is called with the acting player, while the
                                        // count refund goes to p_remove, found by the loop above.
                                        PlayerRemoveFortress(thePlayer, chooseResult.removefortressid);
                                        p_remove.GetComponent<Player>().bean.fortressNum += 1;
                                        ShowPlayerFortressNum(p_remove);
                                        InvokeCompleteMessage(0f);
                                        break;
                                    }
                                case 11: //取得highlight
                                    {
                                        // cardid -1 means the bonus round was given up.
                                        if (chooseResult.cardid == -1)
                                        {
                                            ShowToast("放弃奖励回合");
                                            InvokeCompleteMessage(0f);
                                        }
                                        else
                                        {
                                            // A taken bonus-round card plays like action 1, but
                                            // its acknowledgement is delayed by 2 s. Its fortress
                                            // gain applies in every game version.
                                            Tweener tweener = OpenChooseBox(thePlayer);
                                            if (tweener != null)
                                            {
                                                tweener.onComplete = delegate
                                                {
                                                    InvokeCompleteMessage(0f);
                                                };
                                            }
                                            else
                                            {
                                                playerChooseCard(thePlayer, chooseResult.cardid).onComplete = delegate
                                                {
                                                    InvokeCompleteMessage(2f);
                                                };
                                            }
                                            if ((showCards[chooseResult.cardid] ?? actionBean.card_click).GetComponent<Card>().bean.fortresses.Count > 0)
                                            {
                                                thePlayer.GetComponent<Player>().bean.fortressNum += (showCards[chooseResult.cardid] ?? actionBean.card_click)
                                                    .GetComponent<Card>()
                                                    .bean.fortresses.Count;
                                                ShowPlayerFortressNum(thePlayer);
                                            }
                                        }
                                        break;
                                    }
                                // Books stones. The sequence is built exactly as for action 2, but
                                // it is acknowledged 2 s after it finishes, and the choose-box
                                // branch uses an else rather than an early break.
                                case 13: //预约宝石
                                    {
                                        Tweener tweener = OpenChooseBox(thePlayer);
                                        if (tweener != null)
                                        {
                                            tweener.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(0f);
                                            };
                                        }
                                        else
                                        {
                                            Sequence sequence = DOTween.Sequence();
                                            int i = chooseResult.white;
                                            for (; i > 0; i--)
                                            {
                                                sequence.Append(playerChooseStone(thePlayer));
                                            }
                                            i = chooseResult.blue;
                                            for (; i > 0; i--)
                                            {
                                                sequence.Append(playerChooseStone(thePlayer, 16));
                                            }
                                            i = chooseResult.green;
                                            for (; i > 0; i--)
                                            {
                                                sequence.Append(playerChooseStone(thePlayer, 17));
                                            }
                                            i = chooseResult.red;
                                            for (; i > 0; i--)
                                            {
                                                sequence.Append(playerChooseStone(thePlayer, 18));
                                            }
                                            i = chooseResult.brown;
                                            for (; i > 0; i--)
                                            {
                                                sequence.Append(playerChooseStone(thePlayer, 19));
                                            }
                                            sequence.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(2f);
                                            };
                                        }
                                        break;
                                    }
                                case 14: //预约卡牌
                                    {
                                        // pasteColor is set to ccolor even when it is zero, before
                                        // the card move plays.
                                        thePlayer.GetComponent<Player>().actionBean.pasteColor = chooseResult.ccolor;

                                        Tweener tweener = OpenChooseBox(thePlayer);
                                        if (tweener != null)
                                        {
                                            tweener.onComplete = delegate
                                            {
                                                InvokeCompleteMessage(0f);
                                            };
                                        }
                                        else
                                        {
                                            playerChooseCard(thePlayer, chooseResult.cardid).onComplete = delegate
                                            {
                                                InvokeCompleteMessage(2f);
                                            };
                                        }
                                        break;
                                    }
                                // The same noble award as the non-city branch of action 5,
                                // acknowledged with zero delay. It has no city-expansion branch.
                                case 17: //奖励回合自动选择成就卡
                                    //关成就界面
                                    if (thePlayer == me && nobles_choose != null)
                                    {
                                        FinishChooseNoble();
                                    }
                                    //收到成就卡
                                    ReceiveNoble(thePlayer, showNobles[chooseResult.cardid], false);
                                    InvokeCompleteMessage(0f);
                                    break;
                                // Takes an east-door card. It mirrors action 7, but uses
                                // PlayerOrderInEastCards on the east card set.
                                case 18: //取东门宝石卡
                                {
                                    actionBean.isWanted = true;

                                    Tweener tweener = OpenChooseBox(thePlayer);
                                    if (tweener != null)
                                    {
                                        tweener.onComplete = delegate
                                        {
                                            InvokeCompleteMessage(0f);
                                        };
                                    }
                                    else
                                    {
                                        Sequence sequence = PlayerOrderInEastCards(thePlayer, chooseResult.cardid);
                                        if (chooseResult.gold > 0)
                                        {
                                            playerChooseStone(thePlayer, 20);
                                        }

                                        sequence.onComplete = delegate
                                        {
                                            InvokeCompleteMessage(1.5f);
                                        };
                                    }

                                    break;
                                }
                            }
                        }
                        break;
                    }
                // Asks a player to choose a noble. The body is a bare userid string, parsed with
                // int.Parse on every loop pass, which throws on text that is not numeric.
                // index_turn is not updated here, so the waiting toast shows the seat of the last
                // turn message.
                case ReceiveMessageType.MessageType_PRO_PICKNOBEL:
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    GameObject playerNoble = null;
                    foreach (GameObject go in players)
                    {
                        if (go.GetComponent<Player>().bean.userid == int.Parse(receiveMessageBean.body))
                        {
                            playerNoble = go;
                            HighlightTurePlayer(go);
                            break;
                        }
                    }
                    // For the local player, the choice list comes from PlayerMatchedCitys or
                    // PlayerMatchedNobles on that player, depending on whether the city expansion
                    // is active.
                    if (playerNoble == me)
                    {
                        me.GetComponent<Player>().actionBean.hasPost = false;
                        if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand)
                        {
                            ChooseCity(PlayerMatchedCitys(playerNoble));
                        }
                        else
                        {
                            ChooseNoble(PlayerMatchedNobles(playerNoble));
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家选择一张成就卡");
                    }
                    // The countdown is reset after InvokeCompleteMessage is called, using the room
                    // timeout.
                    InvokeCompleteMessage(1f);
                    timeNow = GameRuleSetting.instance().room.timeout;
                    timeAll = GameRuleSetting.instance().room.timeout;
                    break;
                }
                // Asks a player to return excess stones. For the local player, the PullStones
                // state, prompt and arrows are shown only in Online mode; in other modes nothing
                // is shown for the local player.
                case ReceiveMessageType.MessageType_PRO_PUllSTONE:
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    GameObject playerStone = null;
                    foreach (GameObject go in players)
                    {
                        if (go.GetComponent<Player>().bean.userid == int.Parse(receiveMessageBean.body))
                        {
                            playerStone = go;
                            HighlightTurePlayer(go);
                            break;
                        }
                    }
                    if (playerStone == me)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            state = GameState.PullStones;
                            ShowToast("请退还多余的宝石");
                            if (needShowEastCard)
                            {
                                showBackStoneArrowEast();
                            }
                            else
                            {
                                showBackStoneArrow();
                            }
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家退还多余的宝石");
                    }
                    InvokeCompleteMessage(1f);
                    timeNow = GameRuleSetting.instance().room.timeout;
                    timeAll = GameRuleSetting.instance().room.timeout;
                    break;
                }
                // Stops the countdown by zeroing both timers and passes the parsed result to
                // GameOver. No acknowledgement is issued here.
                case ReceiveMessageType.MessageType_GAMEOVER:
                {
                    timeNow = 0f;
                    timeAll = 0f;
                    GameOverData gameOverData = JsonMapper.ToObject<GameOverData>(receiveMessageBean.body);
                    GameOver(gameOverData);
                    break;
                }
                // Full resynchronisation, used when reconnecting. This branch rebuilds everything
                // without animation: decks, chips, nobles, cities, skills, each player's data, the
                // current turn, the countdown and the local player's pending action. It ends by
                // acknowledging after 1 s.
                case ReceiveMessageType.MessageType_DATASYN: //数据同步
                {
                    isReady = true;
                    SynData synData = JsonMapper.ToObject<SynData>(receiveMessageBean.body);
                    if (synData.msg != null)
                    {
                        ShowToast(synData.msg);
                    }
                    //空空如也，说明是全部人提交了数据线，返回主界面
                    if (synData.game.nobleList == null && synData.game.chips == null && synData.game.frontCard == null)
                    {
                        NetManager.Instance().RequestLeaveRoom();
                        SceneManager.LoadScene("Login");
                        return;
                    }
                    else
                    {
                        // Nobles and cities are shown at once here, whereas DEALCARD schedules
                        // them with a delay.
                        if (synData.game.nobleList != null)
                        {
                            nobleBeans = synData.game.nobleList;
                            initShowNobles();
                        }
                        if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand &&
                            synData.game.cityList != null)
                        {
                            cityBeans = synData.game.cityList;
                            initShowCitys();
                        }
                        firstSeat = synData.firstseat;
                        // Each PlayerData is applied to the object at its seatnum. The turn
                        // highlight goes to the seat whose userid matches synData.player, the
                        // player whose turn it is.
                        foreach (PlayerData p in synData.players)
                        {
                            GameObject player = players[p.seatnum];
                            if (p.userid == synData.player.userid)
                            {
                                HighlightTurePlayer(player);
                            }
                            SynPlayerData(player, p);
                        }
                        cardBeans3 = synData.game.cardList.levelThree;
                        cardBeans2 = synData.game.cardList.levelTwo;
                        cardBeans1 = synData.game.cardList.levelOne;

                        if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.EastDoorExpand)
                        {
                            cardBeans1_east = synData.game.cardList.levelOneEast;
                            cardBeans2_east = synData.game.cardList.levelTwoEast;
                            cardBeans3_east = synData.game.cardList.levelThreeEast;
                            needShowEastCard = true;
                        }

                        // The snapshot decides which board is shown: the east group when
                        // needShowEastCard is set, and the standard group otherwise. The other
                        // group is hidden.
                        if (needShowEastCard)
                        {
                            cardGroup_east.SetActive(true);
                            cardGroup.SetActive(false);
                        }
                        else
                        {
                            cardGroup.SetActive(true);
                            cardGroup_east.SetActive(false);
                        }

                        stoneBeans = new StonesBean
                        {
                            white = synData.game.chips.white,
                            blue = synData.game.chips.blue,
                            green = synData.game.chips.green,
                            red = synData.game.chips.red,
                            brown = synData.game.chips.brown,
                            gold = synData.game.chips.gold
                        };
                        // A non-negative newFillCardIndex marks the newly refilled card slot and
                        // is also added to unableCardIndex. Repeated resyncs with the same index
                        // add it again, because this is a list.
                        newCardIndex = synData.newFillCardIndex;
                        if (newCardIndex >= 0)
                        {
                            unableCardIndex.Add(synData.newFillCardIndex);
                        }
                        if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.TradeWayExpand &&
                            synData.game.skillList != null)
                        {
                            skillBeans = synData.game.skillList;
                            initShowSkills();

                            showPlayerSkillMark();
                        }
                        
                        // animated is false, so initStoneCards and initStones run as a resync
                        // rather than as the DEALCARD pass. The face-up cards are then restored
                        // from frontCard.
                        animated = false;
                        initStoneCards();
                        initStones();
                        SynShowCards(synData.game.frontCard);

                        // Six stone counters are refreshed in each layout: indices 21 to 26 on the
                        // east board and 15 to 20 otherwise.
                        if (needShowEastCard)
                        {
                            showStonesNum(21);
                            showStonesNum(22);
                            showStonesNum(23);
                            showStonesNum(24);
                            showStonesNum(25);
                            showStonesNum(26);
                            initEastCards();
                        }
                        else
                        {
                            showStonesNum(15);
                            showStonesNum(16);
                            showStonesNum(17);
                            showStonesNum(18);
                            showStonesNum(19);
                            showStonesNum(20);
                        }

                        index_turn = synData.player.seatnum;
                        GameObject turnRing = players[index_turn].transform.GetChild(0).gameObject;
                        img_turn = turnRing.GetComponent<Image>();
                        // A score of 15 or more for any player triggers the covering logic below.
                        // The previous seat is covered unless the current turn is back at
                        // firstSeat. The seat before 0 wraps to gameRule.num - 1; for example,
                        // with 4 players and index_turn 0, players[3] is covered. The turn player
                        // is also covered when the pending action is 8 or 11.
                        bool have15Points = false;
                        foreach (GameObject phonePlayer in players)
                        {
                            if (phonePlayer.GetComponent<Player>().bean.score >= 15)
                            {
                                have15Points = true;
                                break;
                            }
                        }
                        if (have15Points)//在游戏结束时断线
                        {
                            GameObject turnPlayer = players[index_turn];
                            if (index_turn != firstSeat)
                            {
                                GameObject previousPlayer = null;
                                if (index_turn == 0)
                                {
                                    previousPlayer = players[GameRuleSetting.instance().gameRule.num - 1];
                                }
                                else
                                {
                                    previousPlayer = players[index_turn - 1];
                                }
                                coverPlayer(true, previousPlayer);
                            }
                            // These action codes are the snapshot's own. They are not the same
                            // numbering as ChooseResult.action in POST_PICKCARD: here 8 is picking
                            // a card and 11 is returning stones.
                            if (synData.action == 8 || synData.action == 11)//选卡或者奖励回合
                            {
                                coverPlayer(true, turnPlayer);
                            }
                        }
                        // The countdown resumes from the snapshot's remaining timeout rather than
                        // a full room timeout.
                        timeNow = synData.timeout;
                        timeAll = synData.timeout;
                        if (synData.player.userid == NetManager.Instance().userData.userid)
                        {
                            // Restores the local player's prompt for the pending action. Action 8
                            // reopens card picking. Action 10 reopens the noble picker, with no
                            // city branch. Action 11 restores the return arrows. Action 16 sets
                            // PutFortress. Action 17 restores the award round and its card
                            // highlight. Action 18 sets ChooseExtStone. Other codes change
                            // nothing.
                            switch (synData.action)
                            {
                                case 8: //pickCard
                                    ShowToast("该你选了");
                                    state = GameState.PlayerTurn;
                                    HandleCardHighlight(true);
                                    break;
                                case 10: //choose noble
                                    ChooseNoble(PlayerMatchedNobles(me));
                                    break;
                                case 11: //stonepulled
                                    ShowToast("请退还多余的宝石");
                                    state = GameState.PullStones;
                                    if (needShowEastCard)
                                    {
                                        showBackStoneArrowEast();
                                    }
                                    else
                                    {
                                        showBackStoneArrow();
                                    }

                                    break;
                                case 16: //put fortress
                                    state = GameState.PutFortress;
                                    ShowToast("请放置或移除要塞");
                                    break;
                                case 17: //award round
                                    state = GameState.PlayerTurn;
                                    isAwardRound = true;
                                    HandleAwardCardsHighlight(true);
                                    ShowToast("请执行奖励回合");
                                    break;
                                case 18: //choose skill
                                    state = GameState.ChooseExtStone;
                                    ShowToast("技能触发,请取宝石");
                                    break;
                            }
                        }
                        else
                        {
                            HandleCardHighlight(false);
                        }
                    }
                    InvokeCompleteMessage(1f);
                    break;
                }
                // A player's connection change is passed to RefreshplayerState using the
                // PlayerBean in the body.
                case ReceiveMessageType.MessageType_OFFLINE:
                    PlayerBean offLinePlayBean = JsonMapper.ToObject<PlayerBean>(receiveMessageBean.body);
                    RefreshplayerState(offLinePlayBean);
                    InvokeCompleteMessage(0f);
                    break;
                // Reports how long the local player must wait before surrendering. leftTime is in
                // seconds and is split into hours, minutes and seconds, with zero units left out.
                // For example, 3725 gives 1 hour, which leaves 125, then 2 minutes, which leaves
                // 5, then 5 seconds. A value of 60 gives only "1分". With leftTime zero or
                // negative, tip stays null and the toast shows only the suffix.
                case ReceiveMessageType.MessageType_SURRENDER:
                    SurrenderBean surrenderBean = JsonMapper.ToObject<SurrenderBean>(receiveMessageBean.body);
                    if (surrenderBean.playerId == NetManager.Instance().userData.userid)
                    {
                        string tip = null;
                        int time = surrenderBean.leftTime;
                        int hour = time / 3600;
                        if (hour > 0)
                        {
                            tip += hour + "小时";
                            time %= 3600;
                        }
                        // The hour variable is reused for minutes and then seconds. time is
                        // reduced only when a unit is non-zero, which is enough because the
                        // remainder is already below that unit.
                        hour = time / 60;
                        if (hour > 0)
                        {
                            tip += hour + "分";
                            time %= 60;
                        }
                        hour = time;
                        if (hour > 0)
                        {
                            tip += hour + "秒";
                        }
                        ShowToast(tip + "才允许认输");
                    }
                    InvokeCompleteMessage(0f);
                    break;
                // Asks a player to place or remove a fortress. The prompt and the PutFortress
                // state apply to the local player only in Online mode, and the countdown is fixed
                // at 15 s.
                case ReceiveMessageType.MessageType_PUTFORTRESS: //放置要塞
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    GameObject player = null;
                    foreach (GameObject go in players)
                    {
                        if (go.GetComponent<Player>().bean.userid == int.Parse(receiveMessageBean.body))
                        {
                            player = go;
                            HighlightTurePlayer(go);
                            break;
                        }
                    }
                    if (player == me)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            state = GameState.PutFortress;
                            ShowToast("请放置或移除要塞");
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家放置或移除要塞");
                    }
                    InvokeCompleteMessage(1f);
                    timeNow = 15f;
                    timeAll = 15f;
                    break;
                }
                // Starts a bonus round. For the local player in Online mode, isAwardRound is set
                // and only the award cards are highlighted. The countdown is fixed at 10 s.
                case ReceiveMessageType.MessageType_AWARDROUND: //奖励回合
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    GameObject player = null;
                    foreach (GameObject go in players)
                    {
                        if (go.GetComponent<Player>().bean.userid == int.Parse(receiveMessageBean.body))
                        {
                            player = go;
                            HighlightTurePlayer(go);
                            break;
                        }
                    }
                    if (player == me)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            isAwardRound = true;
                            state = GameState.PlayerTurn;
                            HandleAwardCardsHighlight(true);
                            ShowToast("请执行奖励回合");
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家执行奖励回合");
                    }
                    InvokeCompleteMessage(1f);
                    timeNow = 10f;
                    timeAll = 10f;
                    break;
                }
                // Skill trigger. The body is a ChooseResult rather than a bare userid, because it
                // also carries reject.
                case ReceiveMessageType.MessageType_CHOOSEEXTSTONE: //使用技能
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    GameObject player = null;
                    ChooseResult choose = JsonMapper.ToObject<ChooseResult>(receiveMessageBean.body);
                    int userid = choose.userid;
                    foreach (GameObject go in players)
                    {
                        if (go.GetComponent<Player>().bean.userid == userid)
                        {
                            player = go;
                            HighlightTurePlayer(go);
                            break;
                        }
                    }
                    if (player == me)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            state = GameState.ChooseExtStone;
                            // reject is turned into a stone index by adding 14, so reject 3 gives
                            // rejectStoneIndex 17, which is on the same index scale as the
                            // standard stone counters.
                            rejectStoneIndex = choose.reject + 14;
                            ShowToast("技能触发,请取宝石");
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家使用技能");
                    }
                    InvokeCompleteMessage(1f);
                    timeNow = 10f;
                    timeAll = 10f;
                    break;
                }
                // Booking a noble follows the PRO_PICKCARD turn pattern, with a fixed 10 s
                // countdown. For the local player, isOrderNoble is set and the picker lists only
                // nobles that are not null and whose bean userid is negative.
                case ReceiveMessageType.MessageType_PRO_BOOK_NOBLE: //预约成就卡
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    PlayerBean playerBean = JsonMapper.ToObject<PlayerBean>(receiveMessageBean.body);
                    //在多玩家中是最后选择的玩家
                    foreach (GameObject go in players)
                    {
                        if (go.GetComponent<Player>().bean.userid == playerBean.userid)
                        {
                            go.transform.SetAsLastSibling();
                            HighlightTurePlayer(go);
                            break;
                        }
                    }
                    timeNow = 10f;
                    timeAll = 10f;
                    index_turn = playerBean.seatnum;
                    GameObject turnRing = players[index_turn].transform.GetChild(0).gameObject;
                    img_turn = turnRing.GetComponent<Image>();
                    if (firstSeat == -1)
                    {
                        firstSeat = index_turn;
                    }
                    if (playerBean.userid == NetManager.Instance().userData.userid)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online ||
                            GameRuleSetting.instance().mode == GameMode.History)
                        {
                            state = GameState.PlayerTurn;
                        }
                        me.GetComponent<Player>().actionBean.hasPost = false;
                        ShowToast("请选择你要预约的成就卡");
                        isOrderNoble = true;
                        List<GameObject> tempList = new List<GameObject>();
                        foreach (GameObject noble in this.showNobles)
                        {
                            if (noble != null && noble.GetComponent<Noble>().bean.userid < 0)
                                tempList.Add(noble);
                        }
                        ChooseNoble(tempList);
                        audioPlayer.playSound(audioPlayer.sounds[1]);
                    }
                    else
                    {
                        state = GameState.Wait;
                        ShowToast("等待" + (index_turn + 1) + "号玩家选择一张成就卡");
                    }
                    InvokeCompleteMessage(1f);
                    break;
                }
                // Free card pick. For the local player in Online mode, isFreePickCard is set and
                // the cards of the level in the body are highlighted.
                case ReceiveMessageType.MessageType_PRO_PICKCARD_FREE: //免费收服务员
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    ChooseResult choose = JsonMapper.ToObject<ChooseResult>(receiveMessageBean.body);
                    int userid = choose.userid;
                    GameObject player = null;
                    foreach (GameObject go in players)
                    {
                        if (go.GetComponent<Player>().bean.userid == userid)
                        {
                            player = go;
                            HighlightTurePlayer(go);
                            break;
                        }
                    }
                    if (player == me)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            if (GameRuleSetting.instance().mode == GameMode.Online ||
                                GameRuleSetting.instance().mode == GameMode.History)
                            {
                                state = GameState.PlayerTurn;
                            }

                            isFreePickCard = true;
                            ShowToast("请选择一张宝石卡");
                            // level arrives as a string and is parsed with int.Parse. Only levels
                            // 1 and 2 highlight cards and set canClickCardLevel; any other value
                            // leaves both unchanged.
                            switch (int.Parse(choose.level))
                            {
                                case 1:
                                    HandleLevelOneCardsHighlight(true);
                                    canClickCardLevel = 1;
                                    break;
                                case 2:
                                    HandleLevelTwoCardsHighlight(true);
                                    canClickCardLevel = 2;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家选择宝石卡");
                    }
                    InvokeCompleteMessage(1f);
                    timeNow = 10f;
                    timeAll = 10f;
                    break;
                }
                // For the local user, this branch calls RecoverGame and gives no acknowledgement
                // here. For any other user it only acknowledges with zero delay.
                case ReceiveMessageType.MessageType_RECOVERGAME: //用户从运营后台返回游戏
                {
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    PlayerBean playerBean = JsonMapper.ToObject<PlayerBean>(receiveMessageBean.body);
                    int userid = playerBean.userid;
                    if (userid == NetManager.Instance().userData.userid)
                        NetManager.Instance().RecoverGame();
                    else
                        InvokeCompleteMessage(0f);
                    break;
                }
                // Codes with no case here are acknowledged with zero delay and otherwise ignored.
                default:
                    InvokeCompleteMessage(0f);
                    break;
            }
        }
    }
}
