/*
 * Turns each server message into board animations, turn highlights and UI prompts, and rebuilds
 * the whole table from a recovery snapshot after a reconnect. ReceiveAMessage drops messages whose
 * timestamp is older than the last one applied, then branches on the message code: turn changes
 * (202), player actions (203), game over (206/207), recovery (100), reconnect (500) and surrender
 * refusal (400). Most branches call InvokeCompleteMessage, either at once or when an animation
 * ends. RecoverGameData and RecoverPlayerData rebuild map, robber, buildings, roads, flags and the
 * current turn prompt, and the guide reuses that path with one fixed snapshot.
 * RefreshSpeakerStatus syncs the voice icon on each avatar with room member data.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CatanIsland
{
    public partial class GameControl : AlvaraGameControl
    {
        /// <summary>
        /// Parses the envelope with JsonUtility, then parses the body with LitJson's JsonMapper
        /// into a type chosen by the code. Each handled branch works on the shared turn fields:
        /// turnSeat, meSeat, timeNow, actionState, gameInitState and usingCard.
        /// </summary>
        public override void ReceiveAMessage(string message)
        {
            base.ReceiveAMessage(message);
            MessageBean messageBean = JsonUtility.FromJson<MessageBean>(message);
            // The check is strict, so a message with the same timestamp as the last one is still
            // applied. A stale message is still marked complete, with no effect on the board.
            if (messageBean.timestamp < timeStamp)
            {
                InvokeCompleteMessage(0f);
                return;
            }
            // Stored before dispatch, so any later message older than this one is dropped, even if
            // this one fails to render.
            timeStamp = messageBean.timestamp;
            switch (messageBean.code)
            {
                // Start of the game: draws the map with animation and marks the message complete
                // only when the map callback fires.
                case 201://游戏开始
                    MapBean mapBean= JsonMapper.ToObject<MapBean>(messageBean.body);
                    audioPlayer.playSound(sound_gameStart);
                    ShowMap(mapBean, true, delegate
                    {
                        InvokeCompleteMessage(0f);
                    });
                    break;
               
                    
                case 202://回合切换  202
                    //回合切换
                    ServerPlayerActionBean turnChangeBean= JsonMapper.ToObject<ServerPlayerActionBean>(messageBean.body);
                    // The remaining turn time comes from the server on each turn change, whatever
                    // the action type.
                    timeNow = turnChangeBean.leftTime;
                    switch (turnChangeBean.actionType)
                    {
                        // In the opening village placement, the active seat is highlighted for
                        // everyone. Only the seat whose turn it is gets a prompt and, when playing
                        // online, highlights of the legal spots.
                        case AllCode.SERVER_ACTIONTYPE_FIRST_VILLAGE://第一次放村庄   1
                            turnSeat = turnChangeBean.nextSeatNum;
                            HighlightPlayer();
                            if (turnChangeBean.nextSeatNum == meSeat)//自己的回合
                            {
                                audioPlayer.playSound(sound_yourTurn);
                                ShowToastInfo("请点击放置建筑!");
                                // Board highlights that invite input are shown only in Online
                                // mode. In other modes the local client just shows the prompt.
                                if (GameSettingControl.Instance().mode == GameMode.Online)
                                {
                                    HighlightCanBuildsLocations(true);
                                }
                            }
                            else
                            {
                                // Seats are zero based, while the prompt shows them one based. For
                                // example, nextSeatNum 2 is shown as player 3.
                                ShowToastInfo("等待" + (turnChangeBean.nextSeatNum + 1) + "号玩家放置建筑");
                            }
                            break;
                        case AllCode.SERVER_ACTIONTYPE_FIRST_ROAD://第一次放道路  2
                            turnSeat = turnChangeBean.nextSeatNum;
                            HighlightPlayer();
                            if (turnChangeBean.nextSeatNum == meSeat)//自己的回合
                            {
                                ShowToastInfo("请点击修建道路");
                                if (GameSettingControl.Instance().mode == GameMode.Online)
                                {
                                    HighlightCanRoadLocations(true);
                                }
                            }
                            else
                            {
                                ShowToastInfo("等待" + (turnChangeBean.nextSeatNum + 1) + "号玩家修建道路");
                            }
                            break;
                        //接下来是4和5，使用卡牌和进入下一回合都是服务端的响应，不做响应处理
                        case AllCode.SERVER_ACTIONTYPE_THIEF: //盗贼出现    6
                            turnSeat = turnChangeBean.nextSeatNum;
                            HighlightPlayer();
                            toastView.SetActive(false);
                            if (turnChangeBean.nextSeatNum == meSeat)//自己的回合
                            {
                                ShowToastInfo("请点击放置强盗");
                                if (GameSettingControl.Instance().mode == GameMode.Online)
                                {
                                    HighlightCanRobePices(true);
                                }
                            }
                            else
                            {
                                ShowToastInfo("等待" + (turnChangeBean.nextSeatNum + 1) + "号玩家放置强盗");
                            }
                            break;
                        // After the robber is placed, the active player picks a building owner to
                        // rob. Only that player's client highlights the buildings it can rob.
                        case AllCode.SERVER_ACTIONTYPE_THIEF_ROB://盗贼抢夺  7
                            turnSeat = turnChangeBean.nextSeatNum;
                            HighlightPlayer();
                            if (turnChangeBean.nextSeatNum == meSeat)//自己的回合
                            {
                                ShowToastInfo("选择一位玩家掠夺资源");
                                if (GameSettingControl.Instance().mode == GameMode.Online)
                                {
                                    HighlightCanRobeBuilds(true);
                                }
                            }
                            else
                            {
                                ShowToastInfo("等待" + (turnChangeBean.nextSeatNum + 1) + "号玩家掠夺资源");
                            }
                            break;
                        // Dice phase: gameInitState is set to 2 here, which later branches use to
                        // tell the normal game from the opening placement.
                        case 12:
                            //投色子开始
                                gameInitState = 2;
                                turnSeat = turnChangeBean.nextSeatNum;
                                HighlightPlayer();
                                if (turnChangeBean.nextSeatNum == meSeat)//自己的回合
                                {
                                    audioPlayer.playSound(sound_yourTurn);
                                    ShowToastInfo("请投骰子");
                                    if (GameSettingControl.Instance().mode == GameMode.Online)
                                    {
                                        // The own seat's card buttons are enabled and the client
                                        // enters the dice state, ready for the roll input.
                                        playerControls[meSeat].ChangeCardStatus(true);
                                        ToDiceState();
                                    }
                                }
                                else
                                {
                                    // On other players' turns the local action state is reset and
                                    // any pending road card count is cleared, so a half-used road
                                    // card doesn't carry over.
                                    actionState = PlayerActionState.Idle;
                                    roadCardNum = 0;
                                    // A client with a seat in an online game gets the
                                    // watch-other-player state. Every other case gets the
                                    // forbidden state.
                                    if (GameSettingControl.Instance().mode == GameMode.Online && meSeat!=-1)
                                    {
                                        ToOtherPlayerActionState();
                                    }
                                    else
                                    {
                                        ToForbidActionState();
                                    }
                                    ShowToastInfo("等待" + (turnChangeBean.nextSeatNum + 1) + "号玩家投骰子");
                                }
                            break;
                        // The toast text marks 13 as the harvest choice. The own online seat opens
                        // the resource picker in mode 3 with up to 2 picks.
                        case 13:
                            turnSeat = turnChangeBean.nextSeatNum;
                            HighlightPlayer();
                            if (turnChangeBean.nextSeatNum == meSeat)//自己的回合
                            {
                                if (GameSettingControl.Instance().mode == GameMode.Online)
                                {
                                    chooseResourceControl.gameObject.SetActive(true);
                                    chooseResourceControl.chooseType = 3;
                                    chooseResourceControl.chooseMax = 2;
                                    chooseResourceControl.PrepareView();
                                }
                            }
                            else
                            {
                                ShowToastInfo("等待" + (turnChangeBean.nextSeatNum + 1) + "号玩家选择丰收资源");
                            }
                            break;
                        // The toast text marks 14 as the monopoly choice. The picker opens in mode
                        // 2 with a single pick.
                        case 14:
                            turnSeat = turnChangeBean.nextSeatNum;
                            HighlightPlayer();
                            if (turnChangeBean.nextSeatNum == meSeat)//自己的回合
                            {
                                if (GameSettingControl.Instance().mode == GameMode.Online)
                                {
                                    chooseResourceControl.gameObject.SetActive(true);
                                    chooseResourceControl.chooseType = 2;
                                    chooseResourceControl.chooseMax = 1;
                                    chooseResourceControl.PrepareView();
                                }
                            }
                            else
                            {
                                ShowToastInfo("等待" + (turnChangeBean.nextSeatNum + 1) + "号玩家选择垄断资源");
                            }
                            break;
                        // Discard phase: this branch doesn't update turnSeat, because every seated
                        // player checks their own hand. Only hands over 7 must discard half,
                        // rounded down by integer division. For example, 9 cards gives chooseMax
                        // 4, and 8 cards gives 4.
                        case 15://资源超上限
                            ShowToastInfo("玩家弃资源");
                            if (GameSettingControl.Instance().mode == GameMode.Online && meSeat!=-1 )
                            {
                                CatanPlayerControl player = playerControls[meSeat];
                                if (player.ResourceCount>7)
                                {
                                    // The card button stays disabled while the picker is open, so
                                    // no card can be played during the discard.
                                    Btn_UseCards.interactable = false;
                                    chooseResourceControl.gameObject.SetActive(true);
                                    chooseResourceControl.chooseType = 1;
                                    chooseResourceControl.chooseMax = player.ResourceCount/2;
                                    chooseResourceControl.PrepareView();
                                }
                            }
                            break;
                        case 16:
                            break;
                        default:
                            break;
                    }
                    // Every 202 subtype, including 16 and unknown ones, finishes right away. The
                    // prompts above don't block the queue.
                    InvokeCompleteMessage(0f);
                    break;
                // Applies an action that a player performed, and replays its effect on the board
                // for all clients.
                case 203://玩家操作返回
                    PlayerActionBean actionBean= JsonMapper.ToObject<PlayerActionBean>(messageBean.body);
                    // This branch handles only actions that this client's own user made while
                    // online. If a robot acted for the user and the action was already posted, a
                    // match with the held action triggers a game recovery. If it wasn't posted,
                    // input is locked.
                    if (actionBean.playerId==NetManager.Instance().userData.userid&&GameSettingControl.Instance().mode==GameMode.Online)
                    {
                        if (actionBean.isRobot)
                        {
                            if (actionBean.hasPost)
                            {
                                if (actionBean.actionType==actionBeanHold.actionType)
                                {
                                    NetManager.Instance().RecoverGame();
                                }
                            }
                            else
                            {
                                ToForbidActionState();
                            }
                        }
                        else
                        {
                            // For the user's own manual actions, only 7 (rob), 8 (buy card) and 11
                            // (dice) go on to the switch. Every other type is marked complete and
                            // skips the board replay.
                            if (actionBean.actionType!=7&& actionBean.actionType!=8&&actionBean.actionType!=11)
                            {
                                InvokeCompleteMessage(0f);
                                return;
                            }
                        }
                    }
                    switch (actionBean.actionType)
                    {
                        // The village is placed. The callback then checks for the second opening
                        // village, which pays out starting resources.
                        case 1://第一次放村庄
                            toastView.SetActive(false);
                            CreateBuild(actionBean.seatNum, actionBean.position, 0f, delegate
                            {
                                // This applies only before the dice phase (gameInitState not 2),
                                // when the seat now owns exactly two villages. Each adjacent tile
                                // that isn't ocean sends its resource to turnSeat.
                                if (gameInitState!=2&&playerControls[actionBean.seatNum].Builded1Num==2)
                                {
                                    List<PiceCoontrol> resPices = new List<PiceCoontrol>();
                                    foreach (var pCtrl in buildControls[actionBean.position].piceCoontrols)
                                    {
                                        if (pCtrl.resourceType!=(int)PiceType.BLUEOCEAN)
                                        {
                                            resPices.Add(pCtrl);
                                        }
                                    }
                                    // If all the adjacent tiles are ocean, nothing is sent.
                                    if(resPices.Count!=0)
                                    {
                                        for (int i = 0; i < resPices.Count; i++)
                                        {
                                            var pCtrl = resPices[i];
                                            
                                            Vector3 from = MainCamera.WorldToScreenPoint(piceCoontrols[piceCoontrols.IndexOf(pCtrl)].transform.position);
                                            // Only the last transfer gets a callback, and it is
                                            // empty. The earlier ones pass null.
                                            if (i == resPices.Count - 1)
                                                SendResourceToPlayer(turnSeat, pCtrl.resourceType, from, 0f, delegate()
                                                {
                                                });
                                            else
                                                SendResourceToPlayer(turnSeat, pCtrl.resourceType, from, 0f, null);
                                        }
                                    }
                                }
                            });
                            break;
                        case 2://第一次放道路
                            toastView.SetActive(false);
                            // The callback's flag tells whether a road card was finished. This
                            // branch ignores it.
                            CreateRoad(actionBean.seatNum, actionBean.position, 0f, delegate(bool isUseCardEnd)
                            {
                                
                            });
                            break;
                        case 3://升级建筑
                            toastView.SetActive(false);
                            LevelUpBuild(actionBean.seatNum, actionBean.position, 0f, (() =>
                            {
                            }));
                            break;
                        case 4:
                            //交易资源
                            toastView.SetActive(false);
                            // Only the first entry of resource is passed as the traded resource,
                            // together with castoff.
                            PlayerBuyResource(actionBean.seatNum, actionBean.resource[0], actionBean.castoff, delegate()
                            {
                            });
                            break;
                        case 5:
                            //弃资源
                            toastView.SetActive(false);
                            break;
                        case 6://放置强盗
                            toastView.SetActive(false);
                            // The robber moves with animation. The callback decides whether the
                            // turn can resume at once.
                            PutRobber(actionBean.position, true, delegate()
                            {
                                // If no building near the new robber tile can be robbed, no 7 will
                                // follow. The card is removed, the dice are hidden and the active
                                // online owner gets back to the action state here.
                                if (ComputeCanRobeBuilds(actionBean.position).Count==0)
                                {

                                    if(usingCard!=null)
                                        Destroy(usingCard);
                                    dice1.gameObject.SetActive(false);
                                    dice2.gameObject.SetActive(false);
                                    if(GameSettingControl.Instance().mode==GameMode.Online && turnSeat==meSeat)
                                        ToActionState();
                                }
                            });
                            break;
                        // Moves one resource, the first entry of resource, from robPlayerSeat to
                        // seatNum. The robbed player sees a toast first.
                        case 7://强盗抢夺
                            toastView.SetActive(false);
                            //抢夺建筑
                            if (actionBean.robPlayerSeat==meSeat)
                            {
                                ShowToast("你被抢劫了!");
                            }
                            GetResourceFromPlayer(actionBean.seatNum, actionBean.robPlayerSeat, actionBean.resource[0], 0f, delegate()
                            {
                                if(usingCard!=null)
                                    Destroy(usingCard);
                                dice1.gameObject.SetActive(false);
                                dice2.gameObject.SetActive(false);
                                // The turn resumes only for the active seat in Online mode. Other
                                // clients just clean up the card and dice.
                                if(GameSettingControl.Instance().mode==GameMode.Online && turnSeat==meSeat)
                                    ToActionState();
                            });
                            break;
                        case 8://交易卡牌
                            toastView.SetActive(false);
                            PlayerBuyCard(actionBean.seatNum, actionBean.cardIndex, delegate()
                            {
                            });
                            break;
                        case 9://使用卡牌
                            toastView.SetActive(false);
                            UseCard(actionBean.seatNum, actionBean.cardIndex, delegate()
                            {
                            });
                            break;
                        // Dice result. isDicing tells whether this client has already started its
                        // own roll animation.
                        case 11:
                            toastView.SetActive(false);
                                // The local roll animation is already running, so the result waits
                                // 1.5 seconds for it before showing the numbers.
                                if (isDicing)
                                {
                                    //投骰色子动画结束回调
                                    DOTween.Sequence().AppendInterval(1.5f).onComplete=()=> {
                                        ShowPlayerDiceNum(actionBean.seatNum, actionBean.dices, delegate()
                                        {
                                            // The total is the sum of the two dice. For example,
                                            // [3,4] gives 7, and [2,6] gives 8, which goes to
                                            // SendResourcesAfterDice.
                                            int totalDices=actionBean.dices[0]+actionBean.dices[1];
                                            // On a 7 no resources are paid. A wait toast is shown
                                            // if any other seat holds more than 7 resources. The
                                            // branch then returns without hiding the dice, so the
                                            // discard and robber messages take over.
                                            if (totalDices==7)
                                            {
                                                for (int i = 0; i < playerControls.Count; i++)
                                                {
                                                    if (playerControls[i].ResourceCount>7&&i!=meSeat)
                                                    {
                                                        ShowToastInfo("等待其他玩家弃资源");
                                                    }
                                                }
                                               
                                                return;
                                                
                                            }
                                            SendResourcesAfterDice(totalDices, delegate()
                                            {
                                                dice1.gameObject.SetActive(false);
                                                dice2.gameObject.SetActive(false);
                                                if(GameSettingControl.Instance().mode==GameMode.Online && turnSeat==meSeat)
                                                    ToActionState();
                                            });
                                        });
                                    };
                                }
                                else
                                {
                                    // The roll came from elsewhere or wasn't animated yet. The own
                                    // dice button is disabled, a 1 second dicing animation runs,
                                    // and then the same result logic follows.
                                    if (actionBean.seatNum==meSeat)
                                    {
                                        Btn_Dice.interactable=false;
                                    }
                                    //玩家摇色子动画开始
                                    ShowPlayerDicing(actionBean.seatNum, 1f, delegate()
                                    {
                                        ShowPlayerDiceNum(actionBean.seatNum, actionBean.dices, delegate()
                                        {
                                            int totalDices=actionBean.dices[0]+actionBean.dices[1];
                                            if (totalDices==7)
                                            {
                                                for (int i = 0; i < playerControls.Count; i++)
                                                {
                                                    if (playerControls[i].ResourceCount>7&&i!=meSeat)
                                                    {
                                                        ShowToastInfo("等待其他玩家弃资源");
                                                    }
                                                }
                                                return;
                                            }
                                            SendResourcesAfterDice(totalDices, delegate()
                                            {
                                                dice1.gameObject.SetActive(false);
                                                dice2.gameObject.SetActive(false);
                                                if(GameSettingControl.Instance().mode==GameMode.Online && turnSeat==meSeat)
                                                    ToActionState();
                                            });
                                        });
                                    });
                                }
                                
                            break;
                        // Harvest: each chosen resource flies from the screen point of the world
                        // origin, staggered by 0.1 second each, so for three resources the delays
                        // are 0, 0.1 and 0.2 seconds.
                        case 13:
                            toastView.SetActive(false);

                            //丰收，做一次转移,回到ACTION状态
                            for (int i = 0; i < actionBean.resource.Count; i++)
                            {
                                int res = actionBean.resource[i];
                                if (i==actionBean.resource.Count-1)
                                {
                                    // Only the last transfer finishes the card and restores the
                                    // action state. An empty list does neither.
                                    SendResourceToPlayer(actionBean.seatNum, res, Camera.main.WorldToScreenPoint(Vector3.zero),i*0.1f, delegate()
                                    {
                                        if (usingCard!=null)
                                            Destroy(usingCard);
                                        if(GameSettingControl.Instance().mode==GameMode.Online && turnSeat==meSeat)
                                            ToActionState();
                                    });
                                }
                                else
                                    SendResourceToPlayer(actionBean.seatNum, res, Camera.main.WorldToScreenPoint(Vector3.zero),i*0.1f, null);
                            }

                            break;
                        // Monopoly: the first resource is taken from the other players in one
                        // batch. With an empty list the card is removed but the action state isn't
                        // restored.
                        case 14:
                            //垄断，做一次批量转移,回到ACTION状态
                            toastView.SetActive(false);
                            if (actionBean.resource.Count>0)
                            {
                                PlayerLDResources(actionBean.seatNum, actionBean.resource[0], delegate()
                                {
                                    if (usingCard!=null)
                                        Destroy(usingCard);
                                    if(GameSettingControl.Instance().mode==GameMode.Online && turnSeat==meSeat)
                                        ToActionState();
                                });
                            }
                            else
                            {
                                if (usingCard!=null)
                                    Destroy(usingCard);
                            }
                            break;
                        // Applies the seat's discards listed in castoff.
                        case 15:
                            //弃资源
                            ThePlayerDropResources(actionBean.seatNum, actionBean.castoff);
                            break;
                    }
                    // Every 203 action is marked complete as soon as its animation starts. The
                    // callbacks above finish later on their own.
                    InvokeCompleteMessage(0f);
                    break;
                
                
                // Normal game end: sets isGameOver and shows the result from the body. Unlike 207,
                // this branch makes no completion call.
                case 206:
                    //游戏正常结束
                    isGameOver = true;
                    ShowGameOver(JsonMapper.ToObject<GameOverBean>(messageBean.body));
                    break;
                // End by surrender: same result screen, then the message is marked complete.
                case 207:
                    //游戏认输结束
                    isGameOver = true;
                    ShowGameOver(JsonMapper.ToObject<GameOverBean>(messageBean.body));
                    InvokeCompleteMessage(0f);
                    break;
                 
                 
                // Full recovery snapshot: the table is rebuilt from the body before completion.
                case 100:
                    RecoverBean recoverBean= JsonMapper.ToObject<RecoverBean>(messageBean.body);
                    RecoverGameData(recoverBean);
                    InvokeCompleteMessage(0f);
                    break;
                // The body is a flat map of string to int. Only the client whose user id matches
                // playerId starts a recovery.
                case 500:
                    Dictionary<string, int> connectBean=JsonMapper.ToObject<Dictionary<string,int>>(messageBean.body);
                    if (connectBean["playerId"]==NetManager.Instance().userData.userid)
                    {
                        NetManager.Instance().RecoverGame();
                    }
                    InvokeCompleteMessage(0f);
                    break;
                // Surrender refused: the remaining wait is shown as hours, minutes and seconds,
                // and any zero unit is left out.
                case 400:
                {
                    SurrenderBean surBean=JsonMapper.ToObject<SurrenderBean>(messageBean.body);
                    if (surBean.playerId==NetManager.Instance().userData.userid)
                    {
                        string timeTxt = null;
                        int timeLeft = surBean.leftTime;
                        // For example, leftTime 3725 gives h = 1 and leaves 125, then m = 2 and
                        // leaves 5, then s = 5. Likewise 3605 skips minutes and gives hours plus 5
                        // seconds.
                        int h = timeLeft / 3600;
                        if (h>0)
                        {
                            timeTxt += h + "小时";
                            timeLeft %= 3600;
                        }
                        int m = timeLeft / 60;
                        if (m>0)
                        {
                            timeTxt += m + "分";
                            timeLeft %= 60;
                        }
                        int s = timeLeft;
                        if (s>0)
                        {
                            timeTxt += s + "秒";
                        }
                        // When leftTime is 0, timeTxt stays null. Concatenation treats that as
                        // empty, so only the suffix is shown.
                        ShowToast(timeTxt + "后才允许认输");
                    }
                    InvokeCompleteMessage(0f);
                    break;
                }
                // Unknown codes are just marked complete.
                default:
                    InvokeCompleteMessage(0f);
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the table from a snapshot: award holders, deck count, map, robber, every
        /// player's pieces, the setup stage, the card in use and finally the prompt for the current
        /// action. Both the reconnect path and the guide call it.
        /// </summary>
        private void RecoverGameData(RecoverBean recoverBean)
        {
            roadLongestSeat = recoverBean.longestRoadSeatNum;
            riderSeat = recoverBean.mostRiderSeatNum;
            CardsNum.text = recoverBean.cardsNum + "";
            // Only the hexagon info is copied into a new MapBean. The map is drawn without
            // animation and without a callback.
            MapBean mapBean = new MapBean();
            mapBean.resourceAndIndex = recoverBean.hexagonInfo;
            ShowMap(mapBean,false , null);
            // RobberPosition is stored before PutRobber runs, and the robber is placed without
            // animation.
            RobberPosition = recoverBean.robberStay;
            //初始化盗贼位置
            PutRobber(RobberPosition, false, null);
			//设置玩家
            foreach (var playerBean in recoverBean.playerTableInfos)
            {
                RecoverPlayerData(playerBean);
            }
            // Setup counts as finished only if every seat has at least two roads. For example, one
            // seat with a single road sets the stage back to 0, the opening placement.
            gameInitState = 2;
            foreach (var player in playerControls)
            {
                if (player.RoadedNum<2)
                {
                    gameInitState = 0;
                    break;
                }
            }
            // -1 means no holder. Otherwise the flag moves onto that seat's own flag anchor.
            if (roadLongestSeat!=-1)
            {
                RoadFlag.SetActive(true);
                RoadFlag.transform.position = playerControls[roadLongestSeat].roadFlag.transform.position;
            }
            if (riderSeat!=-1)
            {
                RiderFlag.SetActive(true);
                RiderFlag.transform.position = playerControls[riderSeat].riderFlag.transform.position;
            }
            // A positive currentCardNo means a card is in play. CardImgs is indexed from zero, so
            // card 1 uses sprite 0. Card 1 also restores the road card state and the count of
            // roads still to place.
            if (recoverBean.currentCardNo>0)
            {
                if (recoverBean.currentCardNo == 1)
                {
                    actionState = PlayerActionState.RoadCard;
                    roadCardNum = recoverBean.roadCardNum;
                }
                usingCard = Instantiate(Prefab_UseCard);
                usingCard.GetComponent<Image>().sprite =
                    CardImgs[recoverBean.currentCardNo - 1];
                usingCard.transform.SetParent(layer_adder.transform, false);
                // The card image sits 20 units to the right of the current seat's dice anchor.
                usingCard.transform.position =
                    playerControls[recoverBean.currentSeatNum].dices.position + new Vector3(20f, 0f, 0f);
            }
            // The prompt below matches the 202 handler, but these recovery branches set turnSeat
            // from currentSeatNum. Most of them also highlight spots without checking Online mode.
            timeNow = recoverBean.leftTime;
            switch (recoverBean.actionType)
            {
                case AllCode.SERVER_ACTIONTYPE_FIRST_VILLAGE://第一次放村庄   1
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    if (turnSeat == meSeat)//自己的回合
                    {
                        audioPlayer.playSound(sound_yourTurn);
                        HighlightCanBuildsLocations(true);
                        ShowToastInfo("请点击放置建筑!");
                    }
                    else
                    {
                        ShowToastInfo("等待" + (turnSeat + 1) + "号玩家放置建筑");
                    }
                    break;
                case AllCode.SERVER_ACTIONTYPE_FIRST_ROAD://第一次放道路  2
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    if (turnSeat == meSeat)//自己的回合
                    {
                        HighlightCanRoadLocations(true);
                        ShowToastInfo("请点击修建道路");
                    }
                    else
                    {
                        ShowToastInfo("等待" + (turnSeat + 1) + "号玩家修建道路");
                    }
                    break;
                //接下来是4和5，使用卡牌和进入下一回合都是服务端的响应，不做响应处理
                case AllCode.SERVER_ACTIONTYPE_THIEF://盗贼出现    6
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    if (turnSeat == meSeat)//自己的回合
                    {
                        HighlightCanRobePices(true);
                        ShowToastInfo("请点击放置强盗");
                    }
                    else
                    {
                        ShowToastInfo("等待" + (turnSeat + 1) + "号玩家放置强盗");
                    }
                    break;
                case AllCode.SERVER_ACTIONTYPE_THIEF_ROB://盗贼抢夺  7
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    if (turnSeat == meSeat)//自己的回合
                    {
                        HighlightCanRobeBuilds(true);
                        ShowToastInfo("选择一位玩家掠夺资源");
                    }
                    else
                    {
                        ShowToastInfo("等待" + (turnSeat + 1) + "号玩家掠夺资源");
                    }
                    break;
                // Same as the dice turn change, except that for other seats the action state and
                // road card count are left as restored above.
                case 12:
                    //投色子开始
                    gameInitState = 2;
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    if (turnSeat == meSeat)//自己的回合
                    {
                        audioPlayer.playSound(sound_yourTurn);
                        playerControls[meSeat].ChangeCardStatus(true);
                        ToDiceState();
                        ShowToastInfo("请投骰子");
                    }
                    else
                    {
                        if (GameSettingControl.Instance().mode == GameMode.Online && meSeat!=-1)
                        {
                            ToOtherPlayerActionState();
                        }
                        else
                        {
                            ToForbidActionState();
                        } 
                        ShowToastInfo("等待" + (turnSeat + 1) + "号玩家投骰子");
                    }
                    break;
                // During the own harvest choice, other input is forbidden while the picker is
                // open, in mode 3 with 2 picks.
                case 13:
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    if (turnSeat == meSeat)//自己的回合
                    {
                        ToForbidActionState();
                        chooseResourceControl.gameObject.SetActive(true);
                        chooseResourceControl.chooseType = 3;
                        chooseResourceControl.chooseMax = 2;
                        chooseResourceControl.PrepareView();
                    }
                    else
                    {
                        if (GameSettingControl.Instance().mode == GameMode.Online && meSeat!=-1)
                        {
                            ToOtherPlayerActionState();
                        }
                        else
                        {
                            ToForbidActionState();
                        }
                        ShowToastInfo("等待" + (turnSeat + 1) + "号玩家选择丰收资源");
                    }
                    break;
                case 14:
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    if (turnSeat == meSeat)//自己的回合
                    {
                        ToForbidActionState();
                        chooseResourceControl.gameObject.SetActive(true);
                        chooseResourceControl.chooseType = 2;
                        chooseResourceControl.chooseMax = 1;
                        chooseResourceControl.PrepareView();
                    }
                    else
                    {
                        if (GameSettingControl.Instance().mode == GameMode.Online && meSeat!=-1)
                        {
                            ToOtherPlayerActionState();
                        }
                        else
                        {
                            ToForbidActionState();
                        }
                        ShowToastInfo("等待" + (turnSeat + 1) + "号玩家选择垄断资源");
                    }
                    break;
                // The active seat is highlighted. The discard itself depends only on the local
                // hand: over 7 cards opens the picker for half, rounded down. For example, 11
                // cards gives 5.
                case 15://资源超上限
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    ShowToastInfo("玩家弃资源");
                    // Unlike the turn change handler, this check doesn't require Online mode, only
                    // a seat.
                    if (meSeat!=-1 )
                    {
                        CatanPlayerControl player = playerControls[meSeat];
                        if (player.ResourceCount>7)
                        {
                            Btn_UseCards.interactable = false;
                            chooseResourceControl.gameObject.SetActive(true);
                            chooseResourceControl.chooseType = 1;
                            chooseResourceControl.chooseMax = player.ResourceCount/2;
                            chooseResourceControl.PrepareView();
                        }
                    }
                    break;
                // 16 restores the free action state for the own turn. Other seats just see the
                // highlight.
                case 16:
                    turnSeat = recoverBean.currentSeatNum;
                    HighlightPlayer();
                    if (turnSeat == meSeat)//自己的回合
                    {
                        ToActionState();
                    }
                    break;
                default:
                    break;
            }
        }
        //初始化玩家数据
        private void RecoverPlayerData(PlayerBean playerBean)
        {
            // Resource counts and building tallies are added to what the seat already holds, so a
            // seat should start from empty counts.
            CatanPlayerControl player = playerControls[playerBean.seatNum];
            if (playerBean.resource != null)
            {
                // Codes 1 to 5 map to wood, brick, sheep, rice and stone. Any other code is
                // ignored.
                foreach (int res in playerBean.resource)
                {
                    switch (res)
                    {
                        case 1:
                            player.wood++;
                            break;
                        case 2:
                            player.brick++;
                            break;
                        case 3:
                            player.sheep++;
                            break;
                        case 4:
                            player.rice++;
                            break;
                        case 5:
                            player.stone++;
                            break;
                    }
                }
            }
            player.score = playerBean.score;
            player.roadLength = playerBean.roadLength;
            player.riderNum = playerBean.usedKnight;
            // A null cards list leaves the seat's current cards in place.
            if (playerBean.cards != null)
            {
                player.cards = playerBean.cards;
            }
            // Each village index marks that spot as level 1 for the seat, counts it, checks port
            // access and attaches the seat's village model.
            if (playerBean.village != null)
            {
                foreach (var index in playerBean.village)
                {
                    BuildControl build = buildControls[index];
                    build.level = 1;
                    build.playerSeat = playerBean.seatNum;
                    playerControls[playerBean.seatNum].Builded1Num++;
                    // The port check takes the spot's index from the buildControls list.
                    JudgePlayerReachPort(player, buildControls.IndexOf(build));
                    GameObject prefab = Instantiate(Prefabs_Build1[playerBean.seatNum]);
                    prefab.transform.SetParent(build.transform, false);
                }
                if (playerBean.seatNum == meSeat)
                {
                    // The counter shows the villages left out of 5. For example, 2 placed shows
                    // "3". Cities use 4 and roads use 15 in the same way.
                    text_build1Num.text = (5 - playerBean.village.Count) + "";
                }
            }
            if (playerBean.cities != null)
            {
                foreach (var index in playerBean.cities)
                {
                    BuildControl build = buildControls[index];
                    build.level = 2;
                    build.playerSeat = playerBean.seatNum;
                    playerControls[playerBean.seatNum].Builded2Num++;
                    JudgePlayerReachPort(player, buildControls.IndexOf(build));
                    GameObject prefab = Instantiate(Prefabs_Build2[playerBean.seatNum]);
                    prefab.transform.SetParent(build.transform, false);
                }
                if (playerBean.seatNum == meSeat)
                {
                    text_build2Num.text = (4 - playerBean.cities.Count) + "";
                }
            }
            // Each road is assigned to the seat, counted, added to buildedRoadsList and given a
            // model rotated by the slot's rotateAngle about the Z axis.
            if (playerBean.road != null)
            {
                foreach (var index in playerBean.road)
                {
                    RoadControl roadControl = roadControls[index];
                    roadControl.playerSeat = playerBean.seatNum;
                    player.RoadedNum ++;
                    player.buildedRoadsList.Add(roadControl);
                    GameObject prefab =Instantiate(Prefabs_Road[playerBean.seatNum]);
                    prefab.transform.SetParent(roadControl.transform, false);
                    float rotate = roadControl.rotateAngle;
                    prefab.transform.eulerAngles = new Vector3(0, 0, rotate);
                }
                if (playerBean.seatNum == meSeat)
                {
                    text_roadNum.text = (15 - playerBean.road.Count) + "";
                }
            }
            // A seat with fewer than 2 roads and fewer than 2 buildings puts the stage back into
            // the opening placement.
            if (player.RoadedNum<2&&(player.Builded1Num+player.Builded2Num)<2)
            {
                gameInitState = 0;
            }
            // The seat's info panel is redrawn after all counts are set.
            RefreshPlayerInfo(playerBean.seatNum);
        }
        /// <summary>
        /// Starts the guide: records the start time in UTC, loads one fixed recovery snapshot,
        /// shows the guide view, sets up the players, fills the deck and opens the first page.
        /// </summary>
        private void ShowGuide()
        {
            dateStart = DateTime.UtcNow;

            // The guide snapshot is in RecoverBean JSON, the same format as message 100, so the
            // guide board is built by RecoverGameData.
            guideDatas = new string[1] {
                "{\"playerId\":0,\"seatNum\":0,\"currentPlayerId\":-1000,\"currentSeatNum\":0,\"actionType\":12,\"currentCardNo\":0,\"leftTime\":0,\"robberStay\":0,\"roadCardNum\":0,\"hexagonInfo\":[{\"hexagonIndex\":0,\"hexagonResource\":1,\"diceResourceNum\":5},{\"hexagonIndex\":1,\"hexagonResource\":4,\"diceResourceNum\":10},{\"hexagonIndex\":2,\"hexagonResource\":3,\"diceResourceNum\":8},{\"hexagonIndex\":3,\"hexagonResource\":5,\"diceResourceNum\":2},{\"hexagonIndex\":4,\"hexagonResource\":2,\"diceResourceNum\":9},{\"hexagonIndex\":5,\"hexagonResource\":5,\"diceResourceNum\":11},{\"hexagonIndex\":6,\"hexagonResource\":1,\"diceResourceNum\":4},{\"hexagonIndex\":7,\"hexagonResource\":4,\"diceResourceNum\":6},{\"hexagonIndex\":8,\"hexagonResource\":3,\"diceResourceNum\":4},{\"hexagonIndex\":9,\"hexagonResource\":0,\"diceResourceNum\":0},{\"hexagonIndex\":10,\"hexagonResource\":4,\"diceResourceNum\":3},{\"hexagonIndex\":11,\"hexagonResource\":5,\"diceResourceNum\":11},{\"hexagonIndex\":12,\"hexagonResource\":1,\"diceResourceNum\":3},{\"hexagonIndex\":13,\"hexagonResource\":4,\"diceResourceNum\":5},{\"hexagonIndex\":14,\"hexagonResource\":2,\"diceResourceNum\":6},{\"hexagonIndex\":15,\"hexagonResource\":3,\"diceResourceNum\":12},{\"hexagonIndex\":16,\"hexagonResource\":2,\"diceResourceNum\":8},{\"hexagonIndex\":17,\"hexagonResource\":3,\"diceResourceNum\":10},{\"hexagonIndex\":18,\"hexagonResource\":1,\"diceResourceNum\":9}],\"playerTableInfos\":[{\"isvip\":false,\"isonline\":false,\"playerId\":-1000,\"nickname\":null,\"iconurl\":null,\"seatNum\":0,\"score\":5,\"roadLength\":3,\"useKnight\":0,\"road\":[24,34,50,56,57],\"resource\":[1,1,3,3,4,4,5,5,5,5],\"cards\":null,\"village\":[39],\"cities\":[16,40],\"reachPorts\":null},{\"isvip\":false,\"isonline\":false,\"playerId\":1,\"nickname\":null,\"iconurl\":null,\"seatNum\":1,\"score\":6,\"roadLength\":4,\"useKnight\":0,\"road\":[14,15,21,30],\"resource\":[1,1,3,3,5,5],\"cards\":null,\"village\":null,\"cities\":[13,14,25],\"reachPorts\":null},{\"isvip\":false,\"isonline\":false,\"playerId\":2,\"nickname\":null,\"iconurl\":null,\"seatNum\":2,\"score\":4,\"roadLength\":3,\"useKnight\":0,\"road\":[11,65,71],\"resource\":[1,1,3,5],\"cards\":null,\"village\":[12,46],\"cities\":[53],\"reachPorts\":null}],\"cardsNum\":25,\"longestRoadSeatNum\":-1,\"mostRiderSeatNum\":-1}"
            };
            guideView.SetActive(true);
            SetUpPlayers(0);
            // The deck is a fixed list of card codes. The counts per code are 1 for each of 5 to
            // 9, then 2 of code 1, 15 of code 2, 2 of code 3 and 2 of code 4.
            gameCards = new List<int>
            {
                5, 6, 7, 8, 9,
                1, 1,
                2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
                3, 3,
                4, 4,
            };
            ShowGuidePage(0);
        }
        /// <summary>
        /// Stores the page index, rebuilds the board from the first guide snapshot whatever the
        /// page, and restarts at step 0.
        /// </summary>
        private void ShowGuidePage(int page)
        {
            guideIndex = page;
            RecoverGameData(JsonMapper.ToObject<RecoverBean>(guideDatas[0]));
            guideStep = 0;
            ShowNextStepInPage();
        }

        /// <summary>
        /// Shows the guide child for the current step and then moves the step on. Steps past 7 just
        /// count up without showing anything.
        /// </summary>
        private void ShowNextStepInPage()
        {
            switch (guideStep)
            {
                case 0:
                    guideView.transform.GetChild(0).gameObject.SetActive(true);
                    break;
                case 1:
                    guideView.transform.GetChild(1).gameObject.SetActive(true);
                    break;
                case 2:
                    guideView.transform.GetChild(2).gameObject.SetActive(true);
                    break;
                case 3:
                    guideView.transform.GetChild(3).gameObject.SetActive(true);
                    break;
                case 4:
                    guideView.transform.GetChild(4).gameObject.SetActive(true);
                    break;
                case 5:
                    guideView.transform.GetChild(5).gameObject.SetActive(true);
                    break;
                // Step 6 shows child 4 again instead of a new child.
                case 6:
                    guideView.transform.GetChild(4).gameObject.SetActive(true);
                    break;
                case 7:
                    guideView.transform.GetChild(6).gameObject.SetActive(true);
                    break;
                default:
                    break;
            }

            guideStep++;
        }
        /**
         * 根据SpeakStatus刷新头像的Icon
         */
        void RefreshSpeakerStatus()
        {
            // Does nothing before the player controls exist.
            if (playerControls == null)
            {
                return;
            }
            // Each player control is matched to room members by user id. A control with no
            // matching member keeps its current icon state.
            List<RoomMemberData> memberDatas = NetManager.Instance().userData.roomMemberDataList;
            foreach (var playerCtrl in playerControls)
            {
                foreach (RoomMemberData roomMemberData in memberDatas)
                {
                    if (roomMemberData.userid == playerCtrl.playerId)
                    {
                        playerCtrl.speakIcon.SetActive(roomMemberData.speakStatus);
                    }
                }
            }
        }
        
    }
}
