/*
 * Receives in-game server messages for the LoveLetter scene, applies their JSON bodies to the
 * shared LLData state and drives the matching table animations through LLGame and its child
 * controllers. RecvMessageInGame filters by code and runs chat and countdown messages at once.
 * Every other message goes through a one-at-a-time queue: ExecuteMessage marks the receiver busy,
 * and the handler's animation chain ends by calling MessageEndCallback, which clears the flag and
 * starts the next queued message. Several handlers merge the body into LLData through
 * RefreshAllGameData, so the UI reads updated hands, piles and flags. Reconnection data arrives
 * through DataSync, and a backlog beyond 20 messages triggers a full reload through
 * RequestRecoverData.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

//增加断线重连的模式后，需要把每个协议都写一个检测是不是正在处理的函数，如果还再处理中，那么后续的协议会动态排队
public class NetRecvMsgLoveLetter : NetRecvMsgBase
{
    /// <summary>
    /// True from the moment ExecuteMessage starts a handler until that handler's chain calls
    /// MessageEndCallback. While it is true, new messages wait in messageQueue instead of starting
    /// over an unfinished animation.
    /// </summary>
    private bool bmessageIsExecutting = false;
    /// <summary>
    /// Messages that arrived while another was executing, kept in arrival order. MessageEndCallback
    /// takes one of them per completion. Reset, RequestRecoverData, Recv_GAMEOVER and Recv_TOUXIANG
    /// clear it.
    /// </summary>
    private Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();
    /// <summary>
    /// Routes one incoming message: it filters by code, runs the two queue-free codes directly, and
    /// either executes or queues everything else depending on the busy flag.
    /// </summary>
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // Only codes 1000 through 1099 inclusive pass. For example, 999 or 1100 returns here with
        // no effect on state or queue.
        if (msg.code < 1000 || msg.code > 1099)
        {
            return;
        }
        // Chat text and countdown updates do not touch the card animations. They run immediately,
        // never enter the queue and never change the busy flag.
        switch (msg.code)
        {
            case NetCode.Ll_GAMEMESSAGE:
                Recv_GAMEMESSAGE(msg);
                return;
            case NetCode.Ll_TIMENUM:
                Recv_TIMENUM(msg);
                return;
        }

        // When idle, the message runs now; otherwise it waits. Example: if a played-card animation
        // is running and three messages arrive, they queue as 1, 2, 3 and run in that order, each
        // starting when the previous one completes.
        if (bmessageIsExecutting == false)
        {
            ExecuteMessage(msg);
        }
        else
        {
            messageQueue.Enqueue(msg);
            // Once more than 20 messages are waiting (that is, when the 21st is enqueued),
            // RequestRecoverData discards the backlog and reloads the scene. In PlayVideo mode
            // that method returns early, so the queue keeps growing.
            if (messageQueue.Count > 20)
            {
                RequestRecoverData();
            }
        }
    }

    /// <summary>
    /// Drops all pending messages and marks the receiver idle, so the next incoming message
    /// executes at once.
    /// </summary>
    public void Reset()
    {
        messageQueue.Clear();
        bmessageIsExecutting = false;
    }

    /// <summary>
    /// Completion hook passed to every queued handler. It clears the busy flag and starts at most
    /// one queued message, and ExecuteMessage sets the flag again, so the chain advances one
    /// message per completion. A handler that finishes synchronously calls this inside the same
    /// call stack, so a run of instant messages drains recursively.
    /// </summary>
    public void MessageEndCallback()
    {
        bmessageIsExecutting = false;

        if (messageQueue.Count > 0)
        {
            MessageBaseBean msg = messageQueue.Dequeue();
            ExecuteMessage(msg);
        }
    }

    /// <summary>
    /// Sets the busy flag before dispatching, so any message arriving during the handler queues
    /// behind it. Each case hands MessageEndCallback to the handler as its completion. Codes inside
    /// the accepted range with no case complete at once, so the queue moves past them.
    /// </summary>
    private void ExecuteMessage(MessageBaseBean msg)
    {
        bmessageIsExecutting = true;
        switch (msg.code)
        {
            case NetCode.Ll_START:
                Recv_START(msg, MessageEndCallback);
                break;
            case NetCode.Ll_CHUJU:
                Recv_CHUJU(msg, MessageEndCallback);
                break;
            case NetCode.Ll_DAPAI:
                Recv_DAPAI(msg, MessageEndCallback);
                break;
            case NetCode.Ll_KANPAI:
                Recv_KANPAI(msg, MessageEndCallback);
                break;
            case NetCode.Ll_QIPAI:
                Recv_QIPAI(msg, MessageEndCallback);
                break;
            case NetCode.Ll_GUOPAI:
                Recv_GUOPAI(msg, MessageEndCallback);
                break;
            case NetCode.Ll_ZHIXING:
                Recv_ZHIXING(msg, MessageEndCallback);
                break;
            case NetCode.Ll_READYACTION:
                Recv_READYACTION(msg, MessageEndCallback);
                break;
            case NetCode.Ll_GAMEKEYINFO:
                Recv_GAMEKEYINFO(msg, MessageEndCallback);
                break;
            case NetCode.Ll_COMPAREBEFOREEND:
                Recv_COMPAREBEFOREEND(msg, MessageEndCallback);
                break;
            case NetCode.Ll_OVERTURN:
                Recv_OVERTURN(msg, MessageEndCallback);
                break;
            // Game over takes no callback. On the server path Recv_GAMEOVER clears the queue and
            // busy flag itself; it calls MessageEndCallback only on the other path.
            case NetCode.LL_GAMEOVER:
                Recv_GAMEOVER(msg);
                break;
            default:
                MessageEndCallback();
                break;
        }
    }

    /// <summary>
    /// 直接断开连接导致消息同步发生错误时候使用
    /// </summary>
    private void RequestRecoverData()
    {
        // Replay playback leaves queue, data and scene untouched.
        if (LLData.runMode == LLRunMode.PlayVideo) return;
        // State is wiped before the resend, so queued messages and old LLData are not applied to
        // the reloaded scene. runMode is then forced to Net.
        bmessageIsExecutting = false;
        messageQueue.Clear();
        LLData.Instance().ResetData();
        LLData.runMode = LLRunMode.Net;

        // ResendRequest is issued first, and then the scene named LoveLetter is loaded again.
        NetManager.Instance().ResendRequest();
        SceneManager.LoadScene("LoveLetter");
    }

    //初始化游戏
    private void Recv_START(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        // Messages not marked fromserver finish immediately without touching state. The same guard
        // opens most handlers below.
        if (msg.fromserver == false)
        {
            messageEndCallback();
            return;
        }
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.Overturn);
        // ResetData runs before the player list is rebuilt. allPlayerData then holds one entry per
        // room member in room-member order, and RefreshPlayerData's index-based arrays rely on
        // that order.
        LLData.Instance().ResetData();
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        LLGame game;
        bool isVideo;
        UserData roomData = NetManager.Instance().userData;
        foreach (RoomMemberData roommemberdata in roomData.roomMemberDataList) 
        {
            LLPlayerData playerdata = new LLPlayerData();
            playerdata.userid = roommemberdata.userid;
            LLData.Instance().allPlayerData.Add(playerdata);
        }
        // A room with a single member gets a second entry with userid 0, so the table has two
        // seats. Recv_RecoverData does the same.
        if (roomData.roomMemberDataList.Count == 1)
        {
            LLPlayerData playerdata = new LLPlayerData();
            playerdata.userid = 0;
            LLData.Instance().allPlayerData.Add(playerdata);
        }

        // Applied before looking up the scene objects, so LLData is current even when the Canvas
        // or LLGame is missing and the message ends early.
        RefreshAllGameData(jsonData);

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            messageEndCallback();
            return;
        }

        game = LLGame.GetLLGameScript();

        if (game == null)
        {
            messageEndCallback();
            return;
        }

        // gamenum is optional; when it is absent, the round display is not refreshed.
        if(jsonData.Contains("gamenum"))
        {
            int gamenum = (int)jsonData["gamenum"];
            game.RefreshRound(gamenum);
        }

        // The completion passes to Recv_InitGameData, and the queue resumes only when that method
        // invokes it. isVideo is true only in PlayVideo mode.
        isVideo = LLData.runMode == LLRunMode.PlayVideo;
        game.Recv_InitGameData(messageEndCallback, false, isVideo);
    }

    //有人出局
    private void Recv_CHUJU(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        if (msg.fromserver == false)
        {
            messageEndCallback();
            return;
        }
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            messageEndCallback();
            return;
        }
        // No RefreshAllGameData here; only outuserid is read. A body without outuserid finishes
        // with nothing shown.
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        if (jsonData.Contains("outuserid"))
        {
            // Converts the server userid to a seat index. The seat object under playerRoot is
            // found by that index as a name; for example, index 2 is looked up as child "2".
            int outuserindex = LLData.GetPlayerIndex((int)jsonData["outuserid"]);

            LLGame game = LLGame.GetLLGameScript();
            if (game == null)
            {
                messageEndCallback();
                return;
            }

            LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.beOut);
            game.playerRoot.Find(outuserindex.ToString()).GetComponent<LLPlayer>().ChangePlayerToOut();
            // ChangePlayerToOut is called and the completion follows in the same call, without
            // waiting on any callback.
            messageEndCallback();
        }
        else
        {
            messageEndCallback();
        }
    }

    //只在5个以上玩家时出现
    private void Recv_DAPAI(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        // Acknowledged without reading the body; the queue moves on at once.
        messageEndCallback();
    }

    private void Recv_KANPAI(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        // Like Recv_DAPAI, this completes immediately without reading the body.
        messageEndCallback();
    }

    //亮牌（牌本身亮）
    private void Recv_QIPAI(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        if (msg.fromserver == false)
        {
            messageEndCallback();
            return;
        }
        JsonData jsonData = JsonMapper.ToObject(msg.body);

        // Piles, hands and per-player flags are taken from the body before the sound check.
        RefreshAllGameData(jsonData);

        int code = (int)jsonData["cardcode"];
        // Only card code 8 plays its card sound here; any other code updates data without sound.
        if (code == 8)
        {
            LLAudioManager.Instance().PlayCardSound(code);
        }

        messageEndCallback();
    }

    //摸牌
    private void Recv_GUOPAI(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        if (msg.fromserver == false)
        {
            messageEndCallback();
            return;
        }
        JsonData jsonData = JsonMapper.ToObject(msg.body);

        RefreshAllGameData(jsonData);

        // The body must carry both userid and cardcode; they identify who draws and which card
        // face Choupai shows.
        int userid = (int)jsonData["userid"];
        int code = (int)jsonData["cardcode"];

        LLGame game = LLGame.GetLLGameScript();
        if (game == null)
        {
            messageEndCallback();
            return;
        }
        // Draw animations need an initialised table. Before isInit is set, the data update above
        // still applies, but nothing is animated.
        if (!game.isInit)
        {
            messageEndCallback();
            return;
        }

        // Choupai receives the completion, and the queue resumes only when it calls it.
        game.readyCardRoot.GetComponent<LLReadyCardRootController>().Choupai(userid, code, messageEndCallback);
    }

    //接收执行的处理纸牌执行action消息
    public void Recv_ZHIXING(MessageBaseBean msg, System.Action callback)
    {
        if (msg.fromserver == false)
        {
            callback();
            return;
        }
        JsonData data = JsonMapper.ToObject(msg.body);
        RefreshAllGameData(data);

        int userid = (int)data["userid"];
        int cardcode = (int)data["cardcode"];

        // playerData is read only by the King case, for its first hand card.
        LLPlayerData playerData = LLData.Instance().GetPlayerDataWithUserid(userid);

        LLPlayerData toPlayerData = null;
        bool containsToUser = data.Contains("touserid");
        // touserid stays -2 when the body names no target. isSelfIsToUser is computed from
        // whatever value touserid holds.
        int touserid = -2;
        if (containsToUser)
        {
            touserid = (int)data["touserid"];
            toPlayerData = LLData.Instance().GetPlayerDataWithUserid(touserid);
        }

        LLGame game = LLGame.GetLLGameScript();
        if (game == null)
        {
            callback();
            return;
        }

        bool isSelf = NetManager.Instance().CheckIsSelf(userid);
        bool isSelfIsToUser = NetManager.Instance().CheckIsSelf(touserid);

        // A card transform already recorded on LLHandCardRoot.PlayOutCardTrans is reused. Only
        // when it is null is the card searched for below.
        Transform playOutCardTrans = game.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans;

        // Every completion path goes through this wrapper. It clears the captured local
        // playOutCardTrans before handing control back through callback.
        Action messageEndCallback = () =>
        {
            playOutCardTrans = null;
            callback();
        };

        //显示出牌
        if (null == playOutCardTrans)
        {
            // For the local player, the first hand-root child whose cardCode equals cardcode is
            // taken and also stored on LLHandCardRoot.
            if (isSelf)
            {
                foreach (Transform t in game.handCardRoot)
                {
                    if (t.GetComponent<LLCard>().cardCode == cardcode)
                    {
                        playOutCardTrans = t;
                        game.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans = playOutCardTrans;
                        break;
                    }
                }
            }
            else
            {
                int playeridx = LLData.GetPlayerIndex(userid);
                Transform playercardroot = game.playerRoot.GetChild(playeridx).Find("PlayerCard");
                // For another player, the seat's PlayerCard container must hold at least two
                // cards. With fewer, nothing is animated and the message completes.
                if (playercardroot.childCount < 2)
                {
                    messageEndCallback();
                    return;
                }
                foreach (Transform t in playercardroot)
                {
                    if (t.GetComponent<LLCard>().cardCode == cardcode)
                    {
                        playOutCardTrans = t;
                        game.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans = playOutCardTrans;
                        break;
                    }
                }
            }

        }

        // No child matched cardcode, so there is nothing to animate and the message completes.
        if (playOutCardTrans == null)
        {
            messageEndCallback();
            return;
        }

        // AddLayer is applied to the played card before any animation starts.
        LLGame.GetLLGameScript().AddLayer(playOutCardTrans);

        LLAudioManager.Instance().PlayCardSound(cardcode);
        LLHandCardRoot handCardRoot = game.handCardRoot.GetComponent<LLHandCardRoot>();
        LLPlayerRoot playerRoot = game.playerRoot.GetComponent<LLPlayerRoot>();
        LLAbandonCardController abandonCardController = game.abandonCardRoot.GetComponent<LLAbandonCardController>();

        // The raw card code is cast directly to eLLCardType to pick the effect animation.
        switch ((eLLCardType)cardcode)
        {
            //任意一个角色猜他人手牌
            case eLLCardType.Guard:
                //自己出牌
                if (isSelf)
                {
                    // An open guess panel is closed before the result plays.
                    if (game.guardGuessRoot.GetComponent<LLGuardGuessPanel>().CheckGuessPanelIsShow())
                    {
                        game.guardGuessRoot.GetComponent<LLGuardGuessPanel>().HideGuessPanel();
                    }
                    if (containsToUser == true)
                    {
                        // With a target, the Guard show plays first, then the guess is checked:
                        // tocardcode is compared against the target's hand as refreshed from this
                        // body. Example: guess 3 with target hand [3] plays show3 and moves the
                        // target's card to the abandon pile. Target hand [5] plays showWrong and
                        // ends the chain.
                        playerRoot.PlayEndShowCard(eLLCardType.Guard, data, 1f, () =>
                        {
                            int tocardcode = (int)data["tocardcode"];
                            //出牌对桌面牌造成影响
                            abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                            if (toPlayerData.playerhandcard.Contains(tocardcode))
                            {
                                LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.show3);
                                playerRoot.ShowPlayerCardAndMoveToAbandon(touserid, 1f, () =>
                                {
                                    handCardRoot.RefreshHandCardLayout();
                                    abandonCardController.ChangeAbandonTopImage();
                                    messageEndCallback();
                                });
                            }
                            else
                            {
                                LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.showWrong);
                                handCardRoot.RefreshHandCardLayout();
                                abandonCardController.ChangeAbandonTopImage();
                                messageEndCallback();
                            }
                        });
                    }
                    else
                    {
                        // Without a target, the card only moves to the abandon pile before the
                        // hand is relaid.
                        playerRoot.MoveCardToAbandon(playOutCardTrans, playOutCardTrans.GetComponent<Canvas>(), null, null, () =>
                        {
                            handCardRoot.RefreshHandCardLayout();
                            abandonCardController.ChangeAbandonTopImage();
                            messageEndCallback();
                        });
                    }
                }
                else
                {
                    // Another player's Guard runs the same guess check. When the local player is
                    // the target, their own hand card flips through handCardRoot instead of a
                    // seat.
                    playerRoot.PlayEndShowCard(eLLCardType.Guard, data,1f, () =>
                     {
                         //出牌对桌面牌造成影响
                         abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                         if (containsToUser == true)
                         {
                             // A target without tocardcode completes after the show, without
                             // calling ChangeAbandonTopImage again.
                             if (data.Contains("tocardcode"))
                             {
                                 int tocardcode = (int)data["tocardcode"];
                                 if (toPlayerData.playerhandcard.Contains(tocardcode))
                                 {
                                     if (isSelfIsToUser == true)
                                     {
                                         // The guess matched the local player's card, so the
                                         // showWrong sound plays and the local hand card flips
                                         // onto the pile.
                                         LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.showWrong);
                                         //播放自己卡牌翻牌效果
                                         handCardRoot.ShowHandCardAndMoveToAbandon(() =>
                                         {
                                             abandonCardController.ChangeAbandonTopImage();
                                             messageEndCallback();
                                         });
                                     }
                                     else
                                     {
                                         LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.show3);
                                         playerRoot.ShowPlayerCardAndMoveToAbandon(touserid, 1f, () =>
                                         {
                                             abandonCardController.ChangeAbandonTopImage();
                                             messageEndCallback();
                                         });
                                     }
                                 }
                                 else
                                 {
                                     LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.showWrong);
                                     messageEndCallback();
                                 }
                             }
                             else
                             {
                                 messageEndCallback();
                             }
                         }
                         else
                         {
                             abandonCardController.ChangeAbandonTopImage();
                             messageEndCallback();
                         }
                     });
                }
                break;

            //亮出手上的牌
            case eLLCardType.Priest:
                // For a Priest played by the local player, once the card reaches the pile, the
                // target's card is shown on their seat through ShowCardOnPlayer before the hand is
                // relaid.
                if (isSelf)
                {
                    if (containsToUser == true)
                    {
                        playerRoot.MoveCardToAbandon(playOutCardTrans, playOutCardTrans.GetComponent<Canvas>(), null, null, () =>
                        {
                            abandonCardController.ChangeAbandonTopImage();
                            playerRoot.ShowCardOnPlayer(touserid, 1f, true, () =>
                              {
                                  handCardRoot.RefreshHandCardLayout();
                                  messageEndCallback();
                              });
                        });
                    }
                    else
                    {
                        playerRoot.MoveCardToAbandon(playOutCardTrans, playOutCardTrans.GetComponent<Canvas>(), null, null, () =>
                        {
                            handCardRoot.RefreshHandCardLayout();
                            abandonCardController.ChangeAbandonTopImage();
                            messageEndCallback();
                        });
                    }
                }
                else
                {
                    // For another player's Priest, only the table show plays; this branch reveals
                    // no card.
                    playerRoot.PlayEndShowCard(eLLCardType.Priest, data,1f, () =>
                    {
                        abandonCardController.ChangeAbandonTopImage();
                        messageEndCallback();
                    });
                }
                break;

            //和局
            case eLLCardType.Baron:

                // Continuation shared by local and remote plays: move the card to the pile, then
                // play the Baron show when there is a target. Remote plays first run
                // ShowPlayOutCard with 1f and then call this.
                Action playOutBaronCardCb = () =>
                {
                    playerRoot.MoveCardToAbandon(playOutCardTrans, playOutCardTrans.GetComponent<Canvas>(), null, null, () =>
                    {
                        if (containsToUser == true)
                        {
                            abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                            playerRoot.PlayEndShowCard(eLLCardType.Baron, data, 1f, () =>
                            {
                                abandonCardController.ChangeAbandonTopImage();
                                messageEndCallback();
                            });
                        }
                        else
                        {
                            handCardRoot.RefreshHandCardLayout();
                            messageEndCallback();
                        }
                    });
                };

                if (isSelf)
                {
                    playOutBaronCardCb();
                }
                else
                {
                    playerRoot.ShowPlayOutCard(playOutCardTrans, 1f, playOutBaronCardCb);
                }

                break;

            //无敌
            case eLLCardType.Handmaid:
                {
                    // Handmaid: after the move or the show, the player's seat refreshes its
                    // guarded display, which runs after LLData was updated from this body.
                    if (isSelf)
                    {
                        playerRoot.MoveCardToAbandon(playOutCardTrans, playOutCardTrans.GetComponent<Canvas>(), null, null, () =>
                        {
                            handCardRoot.RefreshHandCardLayout();
                            int playerindex = LLData.GetPlayerIndex(userid);
                            Transform playerTrans = game.playerRoot.GetChild(playerindex);
                            playerTrans.GetComponent<LLPlayer>().RefreshPlayerIsGuarded();
                            abandonCardController.ChangeAbandonTopImage();
                            messageEndCallback();
                        });
                    }
                    else
                    {
                        playerRoot.PlayEndShowCard(eLLCardType.Handmaid, data, 1f, () =>
                        {
                            int playerindex = LLData.GetPlayerIndex(userid);
                            Transform playerTrans = game.playerRoot.GetChild(playerindex);
                            playerTrans.GetComponent<LLPlayer>().RefreshPlayerIsGuarded();
                            abandonCardController.ChangeAbandonTopImage();
                            messageEndCallback();
                        });
                    }
                }
                break;

            //王子
            case eLLCardType.Prince:
                {
                    // Prince has four outcomes by player and target: local on self, local on
                    // another, other on local, other on another. The local hand flips through
                    // handCardRoot, and a seat uses ShowPlayerCardAndMoveToAbandon.
                    if (isSelf)
                    {
                        if (isSelfIsToUser == true)
                        {
                            playerRoot.MoveCardToAbandon(playOutCardTrans, playOutCardTrans.GetComponent<Canvas>(), null, null, () =>
                            {
                                abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                                handCardRoot.RefreshHandCardLayout();
                                //播放自己卡牌翻牌效果
                                handCardRoot.ShowHandCardAndMoveToAbandon(() =>
                                {
                                    abandonCardController.ChangeAbandonTopImage();
                                    messageEndCallback();
                                });
                            });
                        }
                        else
                        {
                            playerRoot.PlayEndShowCard(eLLCardType.Prince, data, 1f, () =>
                            {
                                abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                                playerRoot.ShowPlayerCardAndMoveToAbandon(touserid, 1f, () =>
                                {
                                    handCardRoot.RefreshHandCardLayout();
                                    abandonCardController.ChangeAbandonTopImage();
                                    messageEndCallback();
                                });
                            });
                        }

                    }
                    else
                    {
                        playerRoot.PlayEndShowCard(eLLCardType.Prince, data, 1f, () =>
                        {
                            abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                            if (isSelfIsToUser == true)
                            {
                                //播放自己卡牌翻牌效果
                                handCardRoot.ShowHandCardAndMoveToAbandon(() =>
                                {
                                    abandonCardController.ChangeAbandonTopImage();
                                    messageEndCallback();
                                });
                            }
                            else
                            {
                                playerRoot.ShowPlayerCardAndMoveToAbandon(touserid, 1f, () =>
                                {
                                    abandonCardController.ChangeAbandonTopImage();
                                    messageEndCallback();
                                });
                            }
                        });
                    }
                }
                break;

            //国王
            case eLLCardType.King:

                // King: after the card moves to the pile, with a target the two players' first
                // hand cards are swapped on screen. The values come from hands already refreshed
                // from this body. Remote plays show the card first, as for Baron.
                Action playOutKingCardCb = () =>
                {
                    playerRoot.MoveCardToAbandon(playOutCardTrans, playOutCardTrans.GetComponent<Canvas>(), null, null, () =>
                    {
                        abandonCardController.ChangeAbandonTopImage();
                        if (containsToUser == true)
                        {
                            playerRoot.ExchangeCard(userid, touserid, playerData.playerhandcard[0],
                                toPlayerData.playerhandcard[0], () =>
                                {
                                    handCardRoot.RefreshHandCardLayout();
                                    messageEndCallback();
                                });
                        }
                        else
                        {
                            handCardRoot.RefreshHandCardLayout();
                            messageEndCallback();
                        }
                    });
                };

                if (isSelf)
                {
                    playOutKingCardCb();
                }
                else
                {
                    playerRoot.ShowPlayOutCard(playOutCardTrans, 1f, playOutKingCardCb);
                }

                break;

            //直接出局
            case eLLCardType.Countess:
                // Countess reads no target: the card goes to the pile, then the hand is relaid.
                if (isSelf)
                {
                    playerRoot.MoveCardToAbandon(playOutCardTrans, playOutCardTrans.GetComponent<Canvas>(), null, null, () =>
                    {
                        handCardRoot.RefreshHandCardLayout();
                        abandonCardController.ChangeAbandonTopImage();
                        messageEndCallback();
                    });
                }
                else
                {
                    playerRoot.PlayEndShowCard(eLLCardType.Countess, data, 1f, () =>
                    {
                        abandonCardController.ChangeAbandonTopImage();
                        messageEndCallback();
                    });
                }
                break;

            //公主出牌，直接出局
            case eLLCardType.Princess:
                // Princess plays no movement; the hand is relaid and the pile top updated at once.
                handCardRoot.RefreshHandCardLayout();
                abandonCardController.ChangeAbandonTopImage();
                messageEndCallback();
                break;
        }
    }

    /// <summary>
    /// 当前玩家回合开始
    /// </summary>
    /// <param name="msg"></param>
    private void Recv_READYACTION(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        if (msg.fromserver == false)
        {
            messageEndCallback();
            return;
        }
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.Overturn);
        JsonData data = JsonMapper.ToObject(msg.body);

        // Also stores nowactionuserid as the acting user through RefreshPlayerData.
        RefreshAllGameData(data);


        // Without nowactionuserid, only the data refresh above takes effect.
        if (data.Contains("nowactionuserid"))
        {
            int userid = (int)data["nowactionuserid"];

            LLGame game = LLGame.GetLLGameScript();
            if (game == null)
            {
                messageEndCallback();
                return;
            }

            if(data.Contains("gamenum"))
            {
                int gamenum = (int)data["gamenum"];
                game.RefreshRound(gamenum);
            }

            // null is passed where OverTurnHandleGameUI passes the scoreuserids list.
            game.RefreshAllPlayerGameUI(null);
            game.playerRoot.GetComponent<LLPlayerRoot>().ExchangeFrameAnimaForTurn();

            // Both branches complete immediately. Only the local player's turn can show the tip,
            // and only while isOpenInteraction is set.
            if (NetManager.Instance().CheckIsSelf(userid))
            {
                if (LLData.Instance().isOpenInteraction)
                {
                    game.ShowTips("你的回合，请出牌");
                }
                messageEndCallback();
            }
            else
            {
                messageEndCallback();
            }
        }
        else
        {
            messageEndCallback();
        }
    }

    //同步游戏关键信息（是否和局，剩余牌，分数）
    private void Recv_GAMEKEYINFO(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        if (msg.fromserver == false)
        {
            messageEndCallback();
            return;
        }
        // Server bodies are acknowledged without being read or applied.
        messageEndCallback();
    }

    /// <summary>
    /// 和局，各角色手牌亮出
    /// </summary>
    private void Recv_COMPAREBEFOREEND(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        if (msg.fromserver == false)
        {
            messageEndCallback();
            return;
        }
        JsonData jsonData = JsonMapper.ToObject(msg.body);

        RefreshAllGameData(jsonData);

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            messageEndCallback();
            return;
        }
        LLGame game = LLGame.GetLLGameScript();
        if (game == null)
        {
            messageEndCallback();
            return;
        }

        // Counter shared by all reveal callbacks and the skip branch. Each of the
        // allPlayerData.Count players advances it once, and whichever step runs last sees Count -
        // 1 and completes. Example with three players where the second is out: the skip moves it
        // from 0 to 1 at once, the first reveal callback finds 1 and moves it to 2, and the last
        // finds 2 and completes.
        int playerIndex = 0;
        foreach (LLPlayerData playerData in LLData.Instance().allPlayerData)
        {
            // Only players still in (playerisout 0) holding at least one card are revealed: the
            // local player through handCardRoot, others on their seat with 2f.
            if (playerData.playerhandcard.Count > 0 && playerData.playerisout == 0)
            {
                if (NetManager.Instance().CheckIsSelf(playerData.userid))
                {
                    game.handCardRoot.GetComponent<LLHandCardRoot>().ShowHandCardAndMoveToAbandon(() =>
                    {
                        if (playerIndex == LLData.Instance().allPlayerData.Count - 1)
                        {
                            messageEndCallback();
                        }
                        playerIndex++;
                    });
                }
                else
                {
                    game.playerRoot.GetComponent<LLPlayerRoot>().ShowPlayerCardAndMoveToAbandon(playerData.userid, 2f, () =>
                    {
                        if (playerIndex == LLData.Instance().allPlayerData.Count - 1)
                        {
                            messageEndCallback();
                        }
                        playerIndex++;
                    });
                }
            }
            else
            {
                if (playerIndex == LLData.Instance().allPlayerData.Count - 1)
                {
                    messageEndCallback();
                }
                playerIndex++;
            }
        }
    }

    /// <summary>
    /// 游戏结束，翻剩余玩家的牌
    /// </summary>
    private void Recv_OVERTURN(MessageBaseBean msg, System.Action messageEndCallback = null)
    {
        if (msg.fromserver == false)
        {
            messageEndCallback();
            return;
        }

        LLGame game = LLGame.GetLLGameScript();
        if (game == null)
        {
            messageEndCallback();
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(msg.body);
        // iscompare must be present. When it equals 1, no cards are revealed here and the table UI
        // is rebuilt at once.
        bool isTie = (int) jsonData["iscompare"] == 1;
        if (isTie)
        {
            OverTurnHandleGameUI(game, jsonData, messageEndCallback);
            return;
        }

        // Uses the same counting scheme as Recv_COMPAREBEFOREEND, but the last step calls
        // OverTurnHandleGameUI instead of completing directly, and seats use 1.5f.
        int individualPlayeIdex = 0;

        // Reveals run before RefreshAllGameData, which is called inside OverTurnHandleGameUI, so
        // they use the hands held before this body.
        foreach (LLPlayerData playerData in LLData.Instance().allPlayerData)
        {
            if (playerData.playerhandcard.Count > 0 && playerData.playerisout == 0)
            {
                if (NetManager.Instance().CheckIsSelf(playerData.userid))
                {
                    game.handCardRoot.GetComponent<LLHandCardRoot>().ShowHandCardAndMoveToAbandon(() =>
                    {
                        if (individualPlayeIdex == LLData.Instance().allPlayerData.Count - 1)
                        {
                            OverTurnHandleGameUI(game, jsonData, messageEndCallback);
                        }
                        individualPlayeIdex++;
                    });
                }
                else
                {
                    game.playerRoot.GetComponent<LLPlayerRoot>().ShowPlayerCardAndMoveToAbandon(playerData.userid, 1.5f, () =>
                    {
                        if (individualPlayeIdex == LLData.Instance().allPlayerData.Count - 1)
                        {
                            OverTurnHandleGameUI(game, jsonData, messageEndCallback);
                        }
                        individualPlayeIdex++;
                    });
                }
            }
            else
            {
                if (individualPlayeIdex == LLData.Instance().allPlayerData.Count - 1)
                {
                    OverTurnHandleGameUI(game, jsonData, messageEndCallback);
                }
                individualPlayeIdex++;
            }
        }
    }

    /// <summary>
    /// Applies the body and refreshes the round, then clears and rebuilds the table.
    /// OverTurnClearGameUI runs before RefreshAllPlayerGameUI, and OverTurnInitGameUI receives the
    /// completion, so the queue resumes when it calls it.
    /// </summary>
    private void OverTurnHandleGameUI(LLGame lLGame, JsonData data, Action messageEndCallback)
    {
        RefreshAllGameData(data);
        // scoreuserids is optional; the list stays null when it is absent.
        List<int> sharescore = null;
        if (data.Contains("scoreuserids"))
        {
            sharescore = JsonMapper.ToObject<List<int>>(data["scoreuserids"].ToJson());
        }

        if(data.Contains("gamenum"))
        {
            int gamenum = (int)data["gamenum"];
            lLGame.RefreshRound(gamenum);
        }

        lLGame.OverTurnClearGameUI();
        lLGame.RefreshAllPlayerGameUI(sharescore);
        lLGame.OverTurnInitGameUI(messageEndCallback);

    }

    //接收游戏结束
    public void Recv_GAMEOVER(MessageBaseBean msg)
    {
        // Non-server messages complete through MessageEndCallback directly.
        if (msg.fromserver == false)
        {
            MessageEndCallback();
            return;
        }
        // Ending the game discards pending messages and marks the receiver idle. No completion is
        // called on this path.
        bmessageIsExecutting = false;
        messageQueue.Clear();
        JsonData data = JsonMapper.ToObject(msg.body);

        LLGameEndController.GameEndData gameEndData = new LLGameEndController.GameEndData();

        if (data.Keys.Contains("time"))
        {
            gameEndData.time = (int)data["time"];
        }

        if (data.Keys.Contains("turnnum"))
        {
            gameEndData.turnnum = (int)data["turnnum"];
        }

        // Per-user values use keys built from the local userid; for example, userid 42 reads
        // exp_42, stand_42 and gold_42. A missing key leaves that GameEndData field as it was
        // created.
        int userid = NetManager.Instance().userData.userid;
        string expKey = string.Format("exp_{0}", userid);
        if (data.Keys.Contains(expKey))
        {
            gameEndData.exp = (int)data[expKey];
        }
        string standKey = string.Format("stand_{0}", userid);
        if (data.Keys.Contains(standKey))
        {
            gameEndData.stand = (int)data[standKey];
        }
        string goldKey = string.Format("gold_{0}", userid);
        if (data.Keys.Contains(goldKey))
        {
            gameEndData.gold = (int)data[goldKey];
        }

        //1,2，3,4对应玩家userid1，userid2，userid3,userid4
        if (data.Keys.Contains("players"))
        {
            // Scores are matched by position: the i-th playerscore entry goes to the i-th entry of
            // players.
            gameEndData.PlayerDatas = JsonMapper.ToObject<List<LLGameEndController.PlayerEndData>>(data["players"].ToJson());
            if (data.Keys.Contains("playerscore"))
            {
                List<int> scores = JsonMapper.ToObject<List<int>>(data["playerscore"].ToJson());
                for (int i = 0; i < gameEndData.PlayerDatas.Count; i++)
                {
                    gameEndData.PlayerDatas[i].playerscore = scores[i];
                }

                // Keys such as sort_42 carry a rank. Remove(0, 5) drops the five characters
                // "sort_" to leave "42", and the rank is stored on the player whose userid is 42.
                // A userid not found in players is skipped.
                foreach (string playerKey in data.Keys)
                {
                    if (playerKey.Contains("sort_"))
                    {
                        int sort = (int)data[playerKey];
                        int userId = int.Parse(playerKey.Remove(0, 5));
                        int findIndex = gameEndData.PlayerDatas.FindIndex(d => d.userid == userId);
                        if (findIndex != -1)
                        {
                            gameEndData.PlayerDatas[findIndex].sort = sort;
                        }
                    }
                }
            }

            // The end panel receives players ordered ascending by sort.
            gameEndData.PlayerDatas.Sort((x, y) =>
            {
                return x.sort.CompareTo(y.sort);
            });
        }

        LLGame game = LLGame.GetLLGameScript();
        game.ShowGameEndPanel(gameEndData);
    }

    private void Recv_TIMENUM(MessageBaseBean msg)
    {

        if (msg.fromserver == false)
        {
            return;
        }


        // Runs outside the queue. Without a scene game or a timenum key, nothing happens.
        LLGame game = LLGame.GetLLGameScript();
        if (game == null)
        {
            return;
        }
        JsonData jsonData = JsonMapper.ToObject(msg.body);

        int timenum = 0;
        if (jsonData.Contains("timenum"))
        {
            timenum = (int)jsonData["timenum"];
            // The countdown runs on the abandon pile controller with the server's value.
            game.abandonCardRoot.GetComponent<LLAbandonCardController>().StartCountDown(timenum);
        }
    }

    private void Recv_GAMEMESSAGE(MessageBaseBean msg)
    {

        if (msg.fromserver == false)
        {
            return;
        }
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        string content;
        // The text shows for 1.5f. With a userid, it appears only on that user's client; without
        // one, it appears on every client that receives it.
        if (jsonData.Contains("content"))
        {
            content = (string)jsonData["content"];
            if (jsonData.Contains("userid"))
            {
                int userId = (int)jsonData["userid"];
                if (NetManager.Instance().CheckIsSelf(userId)) CommonFunc.ShowMessage(content, 1.5f, null);
            }
            else
            {
                CommonFunc.ShowMessage(content, 1.5f, null);
            }
        }
    }

    private void Recv_TOUXIANG(MessageBaseBean msg)
    {
        // Ends the game locally: pending messages are dropped, FinishGame is called, LLData is
        // reset and the run mode is set back to Net.
        messageQueue.Clear();
        CommonFunc.FinishGame();

        LLData.Instance().ResetData();
        LLData.runMode = LLRunMode.Net;
    }

    /// <summary>
    /// 中途重连
    /// </summary>
    private void Recv_RecoverData(MessageBaseBean msg)
    {
        if (msg.fromserver == false)
        {
            return;
        }
        JsonData data = JsonMapper.ToObject(msg.body);

        // Recovery data addressed to another userid is ignored; only the client whose userid
        // matches rebuilds.
        int selfselectid = (int)data["userid"];
        if (NetManager.Instance().CheckIsSelf(selfselectid) == false)
        {
            return;
        }
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.Overturn);
        // The rebuild mirrors Recv_START: ResetData, one entry per room member, a userid 0 entry
        // when alone, then the body applied.
        LLData.Instance().ResetData();

        UserData roomData = NetManager.Instance().userData;
        foreach (RoomMemberData roommemberdata in roomData.roomMemberDataList)
        {
            LLPlayerData playerdata = new LLPlayerData();
            playerdata.userid = roommemberdata.userid;
            LLData.Instance().allPlayerData.Add(playerdata);
        }
        if (NetManager.Instance().userData.roomMemberDataList.Count == 1)
        {
            LLPlayerData playerdata = new LLPlayerData();
            playerdata.userid = 0;
            LLData.Instance().allPlayerData.Add(playerdata);
        }

        RefreshAllGameData(data);

        LLGame game = LLGame.GetLLGameScript();

        if (game == null)
        {
            return;
        }
        if(data.Contains("gamenum"))
        {
            int gamenum = (int)data["gamenum"];
            game.RefreshRound(gamenum);
        }
        // Init runs with the arguments true and false. Once it completes, the pile top is set.
        // Each player holding more than one card replays the draw of playerhandcard[1] before the
        // turn frame animation; every other player gets the frame animation directly.
        game.Recv_InitGameData(() =>
        {
            game.abandonCardRoot.GetComponent<LLAbandonCardController>().ChangeAbandonTopImage();
            foreach (LLPlayerData lLPlayerData in LLData.Instance().allPlayerData)
            {
                if (lLPlayerData.playerhandcard.Count > 1)
                {
                    game.readyCardRoot.GetComponent<LLReadyCardRootController>().Choupai(lLPlayerData.userid, lLPlayerData.playerhandcard[1], () =>
                    {
                        game.playerRoot.GetComponent<LLPlayerRoot>().ExchangeFrameAnimaForTurn();
                    });
                }
                else
                {
                    game.playerRoot.GetComponent<LLPlayerRoot>().ExchangeFrameAnimaForTurn();
                }
            }

        }, true, false);
    }

    private void RefreshPlayerData(JsonData data)
    {
        // Arrays are positional, so element i belongs to allPlayerData[i]. Example: with two
        // players and playerscore [3, 1], the first gets 3 and the second 1. Each present array is
        // parsed again on every iteration, and absent keys leave the fields unchanged.
        for (int i = 0; i < LLData.Instance().allPlayerData.Count; i++)
        {
            LLPlayerData playerData = LLData.Instance().allPlayerData[i];

            if (data.Contains("playerscore"))
            {
                List<int> scores = JsonMapper.ToObject<List<int>>(data["playerscore"].ToJson());
                playerData.playerscore = scores[i];
            }

            if (data.Contains("playerisout"))
            {
                List<int> isouts = JsonMapper.ToObject<List<int>>(data["playerisout"].ToJson());
                playerData.playerisout = isouts[i];
            }

            if (data.Contains("playeriswudi"))
            {
                List<int> isWudis = JsonMapper.ToObject<List<int>>(data["playeriswudi"].ToJson());
                playerData.playeriswudi = isWudis[i];
            }
        }

        if (data.Contains("nowactionuserid"))
        {
            // Records who acts now; Recv_READYACTION reads the same key for its turn UI.
            LLData.Instance().NowActionUserid = (int)data["nowactionuserid"];
        }
    }

    private void RefreshAllGameData(JsonData data)
    {
        //牌堆剩余牌
        if (data.Contains("paiduicards"))
        {
            // Each pile list is replaced as a whole only when its key is present; absent keys keep
            // the previous list.
            LLData.Instance().paiduicards = JsonMapper.ToObject<List<int>>(data["paiduicards"].ToJson());
        }

        //弃牌堆牌
        if (data.Contains("chupaicards"))
        {
            LLData.Instance().chupaicards = JsonMapper.ToObject<List<int>>(data["chupaicards"].ToJson());
        }

        //翻牌数组
        if (data.Contains("removecard"))
        {
            LLData.Instance().removecard = JsonMapper.ToObject<List<int>>(data["removecard"].ToJson());
        }

        //二人局的翻牌数组
        if (data.Contains("removecardfortwo"))
        {
            LLData.Instance().removecardfortwo = JsonMapper.ToObject<List<int>>(data["removecardfortwo"].ToJson());
        }

        if (data.Contains("playerhandcards"))
        {
            // playerhandcards is an object keyed by userid strings; for example, {"42":[3,5]} sets
            // that player's hand to [3, 5]. Processing stops at the first key with no matching
            // player, so later keys in that object are not applied.
            foreach (string playerid in data["playerhandcards"].Keys)
            {
                List<int> handcards = JsonMapper.ToObject<List<int>>(data["playerhandcards"][playerid].ToJson());
                LLPlayerData playerdata = LLData.Instance().GetPlayerDataWithUserid(Int32.Parse(playerid));
                if (playerdata != null)
                {
                    playerdata.playerhandcard = handcards;
                    playerdata.userid = Int32.Parse(playerid);
                }
                else
                {
                    break;
                }
            }
        }

        // Per-player arrays and the acting user are applied after piles and hands.
        RefreshPlayerData(data);
    }

    /// <summary>
    /// Asks the scene's LLGame to refresh every member's online state. It does nothing when no
    /// LLGame is found.
    /// </summary>
    private void Recv_RefreshMemberStatus() { RefreshMemberStatus(); }

    /// <summary>
    /// 刷新用户
    /// </summary>
    public void RefreshMemberStatus()
    {
        LLGame module = LLGame.GetLLGameScript();

        if (module == null)
        {
            return;
        }

        module.RefreshAllMembersOffLine();
    }

    /// <summary>
    /// Reconnection sync is handled by Recv_RecoverData, which receives only msg.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        Recv_RecoverData(msg);
    }

    public override void RefreshMembersInRoom()
    {
        Recv_RefreshMemberStatus();
    }

    /// <summary>
    /// 接收礼物消息
    /// </summary>
    /// <param name="receiveGiftData"></param>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        // A null gift is ignored, as is a missing Canvas/GameRoot object or LLGame component.
        if (receiveGiftData == null)
        {
            return;
        }

        GameObject canvas = GameObject.Find("Canvas/GameRoot");
        if (canvas != null)
        {
            LLGame module = canvas.GetComponent<LLGame>();
            if (module != null)
            {
                // When the gift's userid is the local user, StartLLSendGiftAnim runs; any other
                // userid plays PlayLLGiftAnim.
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    module.StartLLSendGiftAnim(receiveGiftData);
                }
                else
                {
                    module.PlayLLGiftAnim(receiveGiftData);
                }
            }
        }
    }

    public override void GameSceneLoadComplete()
    {
    }

    /// <summary>
    /// Sets the static run mode before the scene loads, so handlers see PlayVideo or Net from the
    /// first message.
    /// </summary>
    public static void ResetBeforeLoadLoveLetter(LLRunMode runMode)
    {
        LLData.runMode = runMode;
    }

    /// <summary>
    /// Replay pacing: parses the raw message and returns the seconds to wait for its code. Example:
    /// Ll_ZHIXING returns 3, Ll_GUOPAI 1 and Ll_CHUJU 0.3. Null or empty text returns 0, as does
    /// any code without a case.
    /// </summary>
    public float GetReplayMessageDelayTime(string msg)
    {
        float delayTime = 0f;
        if (string.IsNullOrEmpty(msg))
        {
            return delayTime;
        }
        MessageBaseBean messageBaseBean = LitJson.JsonMapper.ToObject<MessageBaseBean>(msg);
        switch (messageBaseBean.code)
        {
            case NetCode.Ll_START:
                delayTime = 2;
                break;
            case NetCode.Ll_CHUJU:
                delayTime = 0.3f;
                break;
            case NetCode.Ll_DAPAI:
                delayTime = 0;
                break;
            case NetCode.Ll_KANPAI:
                delayTime = 0;
                break;
            case NetCode.Ll_QIPAI:
                delayTime = 0;
                break;
            case NetCode.Ll_GUOPAI:
                delayTime = 1f;
                break;
            case NetCode.Ll_ZHIXING:
                delayTime = 3;
                break;
            case NetCode.Ll_READYACTION:
                delayTime = 0;
                break;
            case NetCode.Ll_GAMEKEYINFO:
                delayTime = 0;
                break;
            case NetCode.Ll_COMPAREBEFOREEND:
                delayTime = 2;
                break;
            case NetCode.Ll_OVERTURN:
                delayTime = 2;
                break;
            case NetCode.LL_GAMEOVER:
                delayTime = 2;
                break;
            case NetCode.Ll_TOUXIANG:
                delayTime = 0;
                break;
            case NetCode.Ll_GAMEMESSAGE:
                delayTime = 0;
                break;
            case NetCode.Ll_TIMENUM:
                delayTime = 0;
                break;
            default:
                delayTime = 0;
                break;
        }
        return delayTime;
    }
}
