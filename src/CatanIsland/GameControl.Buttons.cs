/*
 * Turns button presses and incoming room messages into game actions for online, single-player
 * (against robot seats) and guide modes. In online mode each confirmed action is wrapped with
 * LitJson in a code-301 envelope and sent to the room, and the local animation then plays as in
 * the other modes. Single-player turns cycle through SingleGamePlayerAction, AIAction and
 * NextPlayerAction, which share turnSeat, meSeat, gameInitState and actionState. gameInitState 0
 * and 1 are the two placement rounds and 2 is normal play. CreateSingleGameData builds a shuffled
 * card deck and board layout before the first turn is scheduled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System.Linq;

namespace CatanIsland
{
    public partial class GameControl : AlvaraGameControl
    {
        /// <summary>
        /// 操作确定
        /// </summary>
        public void Btn_Sure_Click()
        {
            // Commits whatever action is staged in actionBeanHold by switching on its actionType.
            // hasPost is set and the confirm panel hidden before the branch runs. Each branch
            // clears its own highlights and toast before animating, so the board stops offering
            // choices while the result plays.
            audioPlayer.playSound(sound_btn);
            actionBeanHold.hasPost = true;
            view_Sure.SetActive(false);
            // playerControl is only read in the village branch, to count how many villages the
            // local seat has built.
            CatanPlayerControl playerControl = playerControls[meSeat];
            switch (actionBeanHold.actionType)
            {
                case 1://修建村庄
                    // Online, the bean is sent to the room as an envelope whose body is the bean's
                    // own JSON. The local build below still runs in every mode.
                    if (GameSettingControl.Instance().mode == GameMode.Online)//发送修建村庄
                    {
                        Dictionary<string, object> prame = new Dictionary<string, object>();
                        prame.Add("code", 301);
                        prame.Add("body", JsonMapper.ToJson(actionBeanHold));
                        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(prame));
                    }
                    HighlightCanBuildsLocations(false);
                    toastView.SetActive(false);
                    // The callback runs after the village animation ends. Everything inside except
                    // the guide step concerns the placement rounds, when gameInitState is 0 or 1.
                    CreateBuild(meSeat, actionBeanHold.position, 0f, () =>
                    {
                        ///如果是第一或第二轮村庄
                        if (gameInitState != 2)
                        {
                            ///第二个村庄，获得旁边地块的资源
                            if (playerControl.Builded1Num == 2)
                            {
                                // Builded1Num equal to 2 marks the second placement village, which
                                // pays one resource per adjacent tile. Ocean tiles are filtered
                                // out because they produce nothing.
                                List<PiceCoontrol> piceWithResource = new List<PiceCoontrol>();
                                //遍历所有旁边地块上 可以产出资源的
                                BuildControl buildControl = buildControls[actionBeanHold.position];
                                foreach (var pice in buildControl.piceCoontrols)
                                {
                                    if (pice.resourceType != (int)PiceType.BLUEOCEAN)//不是海地块
                                    {
                                        piceWithResource.Add(pice);
                                    }
                                }
                                // With no land neighbours nothing is paid. In single mode a road
                                // for turnSeat is placed at the spot the AI computes, and the turn
                                // passes after one second.
                                if (piceWithResource.Count == 0)
                                {
                                    if (GameSettingControl.Instance().mode == GameMode.Single)//单机模式修建道路
                                    {
                                        CreateRoad(turnSeat, CatanAIControl.Instance().ComputRoadPosition(this, turnSeat), 0f, (isUseCardEnd) =>
                                        {
                                            //单机执行下一个玩家行为
                                            Invoke("NextPlayerAction", 1f);
                                        });
                                    }
                                }
                                else
                                {
                                    // One resource per land tile flies to turnSeat, and only the
                                    // last send gets a callback, so the road prompt appears once,
                                    // after the final resource. Example: three land tiles make
                                    // sends 0 and 1 with a null callback and send 2 with the
                                    // prompt.
                                    for (int i = 0; i < piceWithResource.Count; i++)
                                    {
                                        PiceCoontrol piceCoontrol = piceWithResource[i];
                                        // The tile's world position is turned into screen
                                        // coordinates with MainCamera because the resource
                                        // animation starts from that screen point.
                                        Vector3 fromPosition = MainCamera.WorldToScreenPoint(piceCoontrols[piceCoontrols.IndexOf(piceCoontrol)].transform.position);
                                        //是最后一次发送资源，在回调中创建道路
                                        if (i == piceWithResource.Count - 1)
                                        {
                                            SendResourceToPlayer(turnSeat, piceCoontrol.resourceType, fromPosition, 0f, () =>
                                            {
                                                if (GameSettingControl.Instance().mode == GameMode.Single)//单机模式修建道路
                                                {
                                                    HighlightCanRoadLocations(true);
                                                    ShowToastInfo("请点击修建道路");
                                                }
                                            });
                                        }
                                        else
                                        {
                                            SendResourceToPlayer(turnSeat, piceCoontrol.resourceType, fromPosition, 0f, null);
                                        }
                                    }
                                }
                            }
                            //第一或第二轮村庄
                            //开始修建道路
                            else
                            {
                                // Any placement village other than the second goes straight to
                                // road placement, and in single mode the player is prompted to
                                // click a road spot.
                                if (GameSettingControl.Instance().mode == GameMode.Single)//单机模式修建道路
                                {
                                    HighlightCanRoadLocations(true);
                                    ShowToastInfo("请点击修建道路");
                                }
                            }

                        }
                        // Guide mode advances its tutorial page after every village, in any round.
                        if (GameSettingControl.Instance().mode == GameMode.Guide)
                        {
                            ShowNextStepInPage();
                        }
                    });
                    break;
                case 2://修建道路
                    if (GameSettingControl.Instance().mode == GameMode.Online)
                    {
                        Dictionary<string, object> prame = new Dictionary<string, object>();
                        prame.Add("code", 301);
                        prame.Add("body", JsonMapper.ToJson(actionBeanHold));
                        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(prame));
                    }
                    HighlightCanRoadLocations(false);
                    toastView.SetActive(false);
                    // The callback decides what follows the road, checked in order. While a road
                    // card is active, more road spots are highlighted. If isUseCardEnd is true,
                    // control returns to the action state. Otherwise, during placement rounds,
                    // single mode passes the turn after one second. A road-card road therefore
                    // never passes the turn here.
                    CreateRoad(meSeat, actionBeanHold.position, 0f, (isUseCardEnd) =>
                     {
                         if (actionState == PlayerActionState.RoadCard)
                         {
                             HighlightCanRoadLocations(true);
                         }
                         else if (isUseCardEnd)
                         {
                             ToActionState();
                         }
                         else if (gameInitState != 2)///初始化状态
                         {
                             if (GameSettingControl.Instance().mode == GameMode.Single)//单机模式执行下一个玩家行为
                             {
                                 Invoke("NextPlayerAction", 1f);
                             }
                         }
                         if (GameSettingControl.Instance().mode == GameMode.Guide)
                         {
                             ShowNextStepInPage();
                         }
                     });
                    break;
                case 3://升级村庄
                    if (GameSettingControl.Instance().mode == GameMode.Online)
                    {
                        Dictionary<string, object> prame = new Dictionary<string, object>();
                        prame.Add("code", 301);
                        prame.Add("body", JsonMapper.ToJson(actionBeanHold));
                        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(prame));
                    }
                    HighlightCanLevelUpBuilds(false);
                    toastView.SetActive(false);
                    // An upgrade only animates, and in guide mode it advances the tutorial
                    // afterwards.
                    LevelUpBuild(meSeat, actionBeanHold.position, 0f, () =>
                     {
                         if (GameSettingControl.Instance().mode == GameMode.Guide)
                         {
                             ShowNextStepInPage();
                         }
                     });
                    break;
                case (int)PlayerBehavior.BUYCARD://购买卡牌
                    if (GameSettingControl.Instance().mode == GameMode.Online)
                    {
                        // Buying a card spends resources 3, 4 and 5, which are sheep, rice and
                        // stone in the numbering ComputeRobeResource uses. They are animated 0.1 s
                        // apart toward the buy button, and only in online mode.
                        SendResourceToBuild(meSeat, 3, Btn_BuyCard.transform.position, 0f, null);
                        SendResourceToBuild(meSeat, 4, Btn_BuyCard.transform.position, 0.1f, null);
                        SendResourceToBuild(meSeat, 5, Btn_BuyCard.transform.position, 0.2f, null);
                        Dictionary<string, object> prame = new Dictionary<string, object>();
                        prame.Add("code", 301);
                        prame.Add("body", JsonMapper.ToJson(actionBeanHold));
                        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(prame));
                    }
                    // Any mode other than single and guide stops after the network send, so no
                    // card is drawn locally.
                    if (GameSettingControl.Instance().mode != GameMode.Single && GameSettingControl.Instance().mode != GameMode.Guide)
                    {
                        break;
                    }
                    //购卡行为，什么也不操作，单机游戏时进行下一玩家操作
                    int Cardindex = gameCards[0];
                    // The local seat buys the card at the top of the shuffled deck, gameCards[0].
                    PlayerBuyCard(meSeat, Cardindex);
                    break;
                case (int)PlayerBehavior.ROB:
                    if (GameSettingControl.Instance().mode == GameMode.Online)
                    {
                        Dictionary<string, object> prame = new Dictionary<string, object>();
                        prame.Add("code", 301);
                        prame.Add("body", JsonMapper.ToJson(actionBeanHold));
                        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(prame));
                    }
                    // The robber is placed with animation, and the callback then looks for
                    // buildings next to the chosen tile.
                    HighlightCanRobePices(false);
                    toastView.SetActive(false);
                    //展示摆放强盗动画
                    PutRobber(actionBeanHold.position, true, () =>
                     {
                         //摧毁旁边的村庄
                         List<BuildControl> robeBuilds = ComputeCanRobeBuilds(actionBeanHold.position);
                         // With no adjacent building, the else branch cleans up at once without
                         // any transfer. In online mode, nothing more happens here when buildings
                         // exist.
                         if (robeBuilds.Count > 0)
                         {
                             if (GameSettingControl.Instance().mode == GameMode.Single || GameSettingControl.Instance().mode == GameMode.Guide)
                             {
                                 // A choice is needed only when adjacent buildings belong to
                                 // different seats. Example: owners [2,2] rob seat 2 directly,
                                 // while owners [2,0] ask the player to pick a building.
                                 bool needSelectdPlayer = false;
                                 if (robeBuilds.Count > 1)
                                 {
                                     BuildControl firstControl = robeBuilds[0];
                                     for (int i = 1; i < robeBuilds.Count; i++)
                                     {
                                         if (robeBuilds[i].playerSeat != firstControl.playerSeat)
                                         {
                                             needSelectdPlayer = true;
                                             break;
                                         }
                                     }
                                 }
                                 if (needSelectdPlayer)
                                 {
                                     ShowToastInfo("请选择一位玩家掠夺资源");
                                     HighlightCanRobeBuilds(true);
                                 }
                                 else
                                 {
                                     // Robbing your own building is allowed; it only shows a toast
                                     // before the transfer runs.
                                     if (robeBuilds[0].playerSeat == meSeat)
                                     {
                                         ShowToast("你把自己抢劫了!");
                                     }
                                     // ComputeRobeResource picks a random resource type the victim
                                     // holds, or -1 if they hold none. After the transfer, the
                                     // used card object is destroyed, the dice are hidden and the
                                     // action state returns.
                                     GetResourceFromPlayer(meSeat, robeBuilds[0].playerSeat, ComputeRobeResource(playerControls[robeBuilds[0].playerSeat]), 0f, () =>
                                     {
                                         if (usingCard != null)
                                         {
                                             Destroy(usingCard);
                                         }
                                         dice1.gameObject.SetActive(false);
                                         dice2.gameObject.SetActive(false);
                                         ToActionState();
                                     });
                                 }
                             }
                         }
                         else
                         {
                             // This cleanup matches the transfer callback, so both paths leave the
                             // dice hidden and the player in the action state.
                             if (usingCard != null)
                             {
                                 Destroy(usingCard);
                             }
                             dice1.gameObject.SetActive(false);
                             dice2.gameObject.SetActive(false);
                             ToActionState();
                         }
                     });
                    break;
                case (int)PlayerBehavior.ROBFROMTHETOP://掠夺
                    if (GameSettingControl.Instance().mode == GameMode.Online)
                    {
                        Dictionary<string, object> prame = new Dictionary<string, object>();
                        prame.Add("code", 301);
                        prame.Add("body", JsonMapper.ToJson(actionBeanHold));
                        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(prame));
                    }
                    //发送资源
                    HighlightCanRobeBuilds(false);
                    // Here the victim was already picked by clicking a highlighted building, so
                    // robPlayerSeat names them. Only single mode performs the transfer locally.
                    toastView.SetActive(false);
                    if (GameSettingControl.Instance().mode == GameMode.Single)
                    {
                        if (actionBeanHold.robPlayerSeat == meSeat)
                        {
                            ShowToast("你把自己抢劫了!");
                        }
                        GetResourceFromPlayer(meSeat, actionBeanHold.robPlayerSeat, ComputeRobeResource(playerControls[actionBeanHold.robPlayerSeat]), 0f, () =>
                        {
                            if (usingCard != null)
                            {
                                Destroy(usingCard);
                            }
                            dice1.gameObject.SetActive(false);
                            dice2.gameObject.SetActive(false);
                            ToActionState();
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// 掷骰子
        /// </summary>
        public void Btn_Dice_Click()
        {
            audioPlayer.playSound(sound_btn);
            toastView.SetActive(false);
            // The dice button is disabled at once so a second press cannot start another roll
            // while this one animates.
            Btn_Dice.interactable = false;
            if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                // Online only plays the rolling animation, with no callback, and sends a new DICE
                // bean tagged with the user id; no numbers are rolled locally.
                ShowPlayerDicing(meSeat, 0f, null);
                actionBeanHold = new PlayerActionBean();
                actionBeanHold.playerId = NetManager.Instance().userData.userid;
                actionBeanHold.actionType = (int)PlayerBehavior.DICE;
                Dictionary<string, object> prame = new Dictionary<string, object>();
                prame.Add("code", 301);
                prame.Add("body", JsonMapper.ToJson(actionBeanHold));
                NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(prame));
            }
            if (GameSettingControl.Instance().mode == GameMode.Single || GameSettingControl.Instance().mode == GameMode.Guide)
            {
                if (GameSettingControl.Instance().mode == GameMode.Guide)
                {
                    guideView.transform.GetChild(0).gameObject.SetActive(false);
                }
                ShowPlayerDicing(meSeat, 1f, () =>
                {
                    // Random.Range with int bounds excludes the upper bound, so each die gives 1
                    // to 6. Guide mode fixes 2 and 4, a sum of 6, so the tutorial never takes the
                    // seven branch.
                    int diceNum1 = GameSettingControl.Instance().mode == GameMode.Guide ? 2 : UnityEngine.Random.Range(1, 7);
                    int diceNum2 = GameSettingControl.Instance().mode == GameMode.Guide ? 4 : UnityEngine.Random.Range(1, 7);
                    ShowPlayerDiceNum(turnSeat, new List<int> { diceNum1, diceNum2 }, () =>
                    {
                        // A sum of 7 goes to SingleGamePlayersDropResources instead of paying out.
                        // Any other sum pays tiles with that number, then hides the dice and
                        // enters the action state.
                        if ((diceNum1 + diceNum2) == 7)
                        {
                            SingleGamePlayersDropResources();
                        }
                        else
                        {
                            SendResourcesAfterDice(diceNum1 + diceNum2, () =>
                            {
                                dice1.gameObject.SetActive(false);
                                dice2.gameObject.SetActive(false);
                                ToActionState();
                                if (GameSettingControl.Instance().mode == GameMode.Guide)
                                {
                                    ShowNextStepInPage();
                                }
                            });
                        }
                    });
                });
            }
        }

        /// <summary>
        /// 结束行动
        /// </summary>
        public void Btn_FinishAction_Click()
        {
            // Finishing does nothing in guide mode; it returns even before the button sound plays.
            if (GameSettingControl.Instance().mode == GameMode.Guide)//新手模式
            {
                return;
            }
            if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                actionBeanHold = new PlayerActionBean();
                actionBeanHold.playerId = NetManager.Instance().userData.userid;
                actionBeanHold.actionType = (int)PlayerBehavior.FINISHACTION;
                Dictionary<string, object> prame = new Dictionary<string, object>();
                prame.Add("code", 301);
                prame.Add("body", JsonMapper.ToJson(actionBeanHold));
                NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(prame));
            }
            toastView.SetActive(false);
            audioPlayer.playSound(sound_btn);
            // ChangeCardStatus(false) is applied to the local seat here. NextPlayerAction calls
            // ChangeCardStatus(true) on the outgoing seat before advancing turnSeat.
            playerControls[meSeat].ChangeCardStatus(false);
            ToOtherPlayerActionState();
            //单机模式下，结束行动可以进行下一玩家行动 
            if (GameSettingControl.Instance().mode == GameMode.Single)
            {
                // Invoke looks the method up by name at runtime after the delay, so the string
                // must match NextPlayerAction exactly.
                Invoke("NextPlayerAction", 1f);
            }
        }



        /// <summary>
        ///  继续游戏
        /// </summary>
        public void Btn_Continue_Click()
        {
            audioPlayer.playSound(sound_btn);
            if (GameSettingControl.Instance().mode == GameMode.Single)//单机模式
            {
                // Single mode restarts in place with a new random seat and board. Every other mode
                // leaves through the exit path.
                ResetSingleGame();
                StartSingleGame();
            }
            else//在线模式
            {
                Btn_SureExit_Click();
            }
        }

        /// <summary>
        /// 分享结果
        /// </summary>
        public void Btn_Share_Click()
        {
            audioPlayer.playSound(sound_btn);
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                ShowToast("此模式不支持分享");
            }
            else
            {
                // Outside guide mode, sharing is handed to the GlobalListener component on the
                // object found by name in the scene.
                GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
            }
        }
        /// <summary>
        /// 退出游戏
        /// </summary>
        public void Btn_ExitGame_Click()
        {
            // This only opens the confirmation panel; leaving happens in Btn_SureExit_Click.
            view_SureExit.SetActive(true);
        }

        /// <summary>
        /// 取消退出游戏
        /// </summary>
        public void Btn_CancelExit_Click()
        {
            view_SureExit.SetActive(false);
        }

        /// <summary>
        /// Leaves the match after confirmation. The destination depends on mode: online finishes
        /// the game (first leaving the room when meSeat is -1), history returns from the replay, a
        /// non-null guide cache loads Login, and anything else loads Hall.
        /// </summary>
        public void Btn_SureExit_Click()
        {
            view_SureExit.SetActive(false);
            audioPlayer.playSound(sound_btnExit);
            timeNow = 0;
            // timeNow is zeroed and screen sleep goes back to the system setting before any scene
            // change. Portrait orientation is restored at the end for every branch.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            if (GameSettingControl.Instance().mode == GameMode.Online)//在线模式
            {
                if (meSeat == -1)
                {
                    NetManager.Instance().RequestLeaveRoom();
                }
                CommonFunc.FinishGame();
            }
            else if (GameSettingControl.Instance().mode == GameMode.History)//回放模式
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else if(CommonFunc.GetGuideCache()!=null)
            {
                SceneManager.LoadScene("Login");
            }
            else//单机模式
            {
                SceneManager.LoadScene("Hall");
            }
            SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        }


        /// <summary>
        /// Starts a single-player match. Turn order begins at seat 0 whatever seat the local player
        /// draws, and the first turn is scheduled one second after the map has been shown.
        /// </summary>
        void StartSingleGame()
        {
            turnSeat = 0;
            dateStart = System.DateTime.UtcNow;
            SetUpPlayers(UnityEngine.Random.Range(0, playerControls.Count));
            audioPlayer.playSound(sound_gameStart);
            ShowMap(CreateSingleGameData(), true, () =>
            {
                Invoke("SingleGamePlayerAction", 1f);
            });
        }

        /// <summary>
        /// Fills every seat's profile. The seat equal to mSeat gets the local user's name, avatar,
        /// skins and VIP flag, and every other seat becomes a numbered robot whose playerId is its
        /// seat index. Example: with four seats and mSeat 2, seats 0, 1 and 3 are labelled robots
        /// 1, 2 and 4.
        /// </summary>
        void SetUpPlayers(int mSeat)
        {
            meSeat = mSeat;
            for (int i = 0; i < playerControls.Count; i++)
            {
                CatanPlayerControl playerControl = playerControls[i];
                if (i == meSeat)
                {
                    playerControl.nicknameLabel.text = NetManager.Instance().userData.nickname;
                    // Guide mode gives the local seat playerId -1000 instead of the user id.
                    playerControl.playerId = GameSettingControl.Instance().mode == GameMode.Guide ? -1000 : NetManager.Instance().userData.userid;
                    playerControl.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(NetManager.Instance().userData.iconurl, playerControl.headIconImage);
                    playerControl.skinUrlList = NetManager.Instance().userData.wearedUrlList;
                    playerControl.vip.SetActive(NetManager.Instance().userData.isvip);
                }
                else
                {
                    playerControl.playerId = i;
                    playerControl.nicknameLabel.text = "机器人" + (i + 1) + "号";
                    playerControl.headIconImage.sprite = AIHead;
                    playerControl.skinUrlList = new List<string>() { "http://assets.example/skin/base.png" };
                }
                // One skin image object is created under the seat's skin transform per URL, and
                // each loads its picture asynchronously.
                foreach (var url in playerControl.skinUrlList)
                {
                    GameObject go = Instantiate(Prefab_Skin);
                    Image image = go.GetComponent<Image>();
                    go.transform.SetParent(playerControl.skin, false);
                    image.GetComponent<AsyncImageDownload>().SetAsyncImage(url, image);
                }

            }
        }


        /// <summary>
        /// 单机游戏的行动
        /// </summary>
        void SingleGamePlayerAction()
        {
            // Dispatches the turn of turnSeat. For the local seat it only prompts, for placement
            // or dice, and then waits for button presses. For robot seats it plays the whole turn
            // through chained callbacks that end in NextPlayerAction or AIAction.
            HighlightPlayer();
            CatanPlayerControl playerControl = playerControls[turnSeat];
            if (turnSeat == meSeat)//轮到自己行动
            {
                audioPlayer.playSound(sound_yourTurn);
                // The trade and card panels are closed so the local turn starts without leftover
                // dialogs.
                buyResourceControl.CloseView();
                useCardControl.CloseView();
                if (gameInitState != 2)//初始化状态 放置建筑（村庄、道路）
                {
                    ShowToastInfo("请点击放置建筑!");
                    HighlightCanBuildsLocations(true);
                }
                else//正常游戏状态（投骰子、购买卡牌、用卡；投资源给玩家；移动强盗……）
                {
                    ShowToastInfo("请投骰子");
                    ToDiceState();
                }
            }
            else
            {
                if (gameInitState == 0)
                {
                    // First placement round for a robot: a village, then a road 0.5 s later, then
                    // the next seat.
                    CreateBuild(turnSeat, CatanAIControl.Instance().ComputeBuildPosition(this, turnSeat), 0f, () =>
                    {
                        CreateRoad(turnSeat, CatanAIControl.Instance().ComputRoadPosition(this, turnSeat), 0.5f, (isUseCardEnd) =>
                         {
                             Invoke("NextPlayerAction", 1f);
                         });
                    });
                }
                else if (gameInitState == 1)
                {
                    //开启ai
                    int p = CatanAIControl.Instance().ComputeBuildPosition(this, turnSeat);
                    // Second placement round for a robot. It uses the same payout as the local
                    // player's second village: one resource per land tile, with the road built in
                    // the callback of the last send. With no land tiles, the road is built at
                    // once.
                    CreateBuild(turnSeat, p, 0f, () =>
                      {
                          List<PiceCoontrol> piceWithResource = new List<PiceCoontrol>();
                          //遍历所有旁边地块上 可以产出资源的
                          BuildControl buildControl = buildControls[p];
                          foreach (var pice in buildControl.piceCoontrols)
                          {
                              if (pice.resourceType != (int)PiceType.BLUEOCEAN)//不是海地块
                              {
                                  piceWithResource.Add(pice);
                              }
                          }
                          if (piceWithResource.Count == 0)
                          {
                              CreateRoad(turnSeat, CatanAIControl.Instance().ComputRoadPosition(this, turnSeat), 0f, (isUseCardEnd) =>
                               {
                                   Invoke("NextPlayerAction", 1f);
                               });
                          }
                          else
                          {
                              for (int i = 0; i < piceWithResource.Count; i++)
                              {
                                  PiceCoontrol piceCoontrol = piceWithResource[i];
                                  Vector3 fromPosition = MainCamera.WorldToScreenPoint(piceCoontrols[piceCoontrols.IndexOf(piceCoontrol)].transform.position);
                                  //是最后一次发送资源，在回调中创建道路
                                  if (i == piceWithResource.Count - 1)
                                  {
                                      SendResourceToPlayer(turnSeat, piceCoontrol.resourceType, fromPosition, 0f, () =>
                                      {
                                          CreateRoad(turnSeat, CatanAIControl.Instance().ComputRoadPosition(this, turnSeat), 0f, (isUseCardEnd) =>
                                           {
                                               Invoke("NextPlayerAction", 1f);
                                           });
                                      });
                                  }
                                  else
                                  {
                                      SendResourceToPlayer(turnSeat, piceCoontrol.resourceType, fromPosition, 0f, null);
                                  }
                              }
                          }
                      });
                }
                else
                {
                    // Normal robot turn. It rolls like the local player, but after the payout
                    // control passes to AIAction instead of the action state.
                    ShowPlayerDicing(turnSeat, 1f, () =>
                     {
                         int diceNum1 = UnityEngine.Random.Range(1, 7);
                         int diceNum2 = UnityEngine.Random.Range(1, 7);
                         ShowPlayerDiceNum(turnSeat, new List<int> { diceNum1, diceNum2 }, () =>
                         {
                             if ((diceNum1 + diceNum2) == 7)
                             {
                                 SingleGamePlayersDropResources();
                             }
                             else
                             {
                                 SendResourcesAfterDice(diceNum1 + diceNum2, () =>
                                 {
                                     dice1.gameObject.SetActive(false);
                                     dice2.gameObject.SetActive(false);
                                     AIAction();
                                 });
                             }
                         });
                     });
                }
            }
        }

        /// <summary>
        /// 进入游戏或者结束行动时，轮到下一玩家行动
        /// </summary>
        void NextPlayerAction()
        {
            // Stops the turn cycle once the game is over, including delayed Invoke calls that
            // reach here afterwards.
            if (actionState == PlayerActionState.GameOver)
            {
                return;
            }
            // The seat whose turn is ending gets ChangeCardStatus(true) before turnSeat moves on.
            playerControls[turnSeat].ChangeCardStatus(true);
            // Turn order snakes through the placement rounds. With four seats, state 0 visits 0,
            // 1, 2, 3; then turnSeat 4 is pulled back to 3 and the state becomes 1, so seat 3
            // places twice in a row. State 1 visits 3, 2, 1, 0; then -1 becomes 0 with state 2, so
            // seat 0 opens normal play. stepCount rises at each wrap.
            switch (gameInitState)
            {
                case 0:
                    turnSeat++;
                    //一轮修建结束
                    if (turnSeat == playerControls.Count)
                    {
                        turnSeat = playerControls.Count - 1;
                        gameInitState = 1;
                        stepCount++;
                    }
                    break;
                case 1:
                    turnSeat--;
                    if (turnSeat == -1)
                    {
                        turnSeat = 0;
                        gameInitState = 2;
                        stepCount++;
                    }
                    break;
                case 2:
                    turnSeat++;
                    if (turnSeat == playerControls.Count)
                    {
                        // In normal play seats cycle from 0 to Count-1 and wrap back to 0.
                        turnSeat = 0;
                        stepCount++;
                    }
                    break;
            }
            SingleGamePlayerAction();
        }



        /// <summary>
        /// 玩家操作
        /// </summary>
        void AIAction()
        {
            // Runs one AI decision for turnSeat. For most action types it calls itself again from
            // the completion callback, so a robot keeps acting until ComputeAction returns
            // FINISHACTION, which passes the turn after one second.
            if (actionState == PlayerActionState.GameOver)
            {
                return;
            }
            PlayerActionBean actionBean = CatanAIControl.Instance().ComputeAction(this, turnSeat);
            switch (actionBean.actionType)
            {
                case (int)PlayerBehavior.BUILD:
                    CreateBuild(actionBean.seatNum, actionBean.position, 0f, () =>
                    {
                        AIAction();
                    });
                    break;
                case (int)PlayerBehavior.ROAD:
                    CreateRoad(actionBean.seatNum, actionBean.position, 0f, (isUseCardEnd) =>
                    {
                        AIAction();
                    });
                    break;
                case (int)PlayerBehavior.LEVELUP:
                    LevelUpBuild(actionBean.seatNum, actionBean.position, 0f, () =>
                    {
                        AIAction();
                    });
                    break;
                case (int)PlayerBehavior.EXCHANGE:
                    // An exchange passes the first entry of resource, plus castoff, to
                    // PlayerBuyResource.
                    PlayerBuyResource(actionBean.seatNum, actionBean.resource[0], actionBean.castoff, () =>
                    {
                        AIAction();
                    });
                    break;
                case (int)PlayerBehavior.BUYCARD:
                    PlayerBuyCard(actionBean.seatNum, actionBean.cardIndex, () =>
                    {
                        AIAction();
                    });
                    break;
                case (int)PlayerBehavior.USECARD:
                    // UseCard gets no callback, so the decision loop does not resume from this
                    // method.
                    UseCard(actionBean.seatNum, actionBean.cardIndex, null);
                    break;
                case (int)PlayerBehavior.FINISHACTION:
                    Invoke("NextPlayerAction", 1f);
                    break;
            }
        }

        //创建单机游戏数据
        MapBean CreateSingleGameData()
        {
            // The deck holds 25 cards: two of type 1, fourteen of type 2, two each of types 3 and
            // 4, and one each of types 5 to 9.
            List<int> gameCards = new List<int>() { 1,1, 2, 2, 2, 2 ,2 ,2 ,2 ,2 ,2 ,2,2,2,2,2 , 3,3 ,4,4,5,6,7,8,9};
            for (int i = 0; i < gameCards.Count; i++)//打乱发牌
            {
                // Each position swaps with a random index drawn over the whole list. The local
                // list then replaces the gameCards field.
                int rath = UnityEngine.Random.Range(0, (gameCards.Count));
                int hold = gameCards[i];
                gameCards[i] = gameCards[rath];
                gameCards[rath] = hold;
            }
            //游戏卡牌设置
            this.gameCards = gameCards;

            //地块属性  木砖羊谷石
            List<int> hexagonResources = new List<int>() { 1, 1, 1, 1, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 0 };
            // The 19 tiles are four each of 1, 3 and 4, three each of 2 and 5, and one 0. They are
            // shuffled the same way, and the 0 tile gets no dice number below.
            for (int i = 0; i < hexagonResources.Count; i++)//打乱牌序
            {
                int rath = UnityEngine.Random.Range(0, (hexagonResources.Count));
                int hold = hexagonResources[i];
                hexagonResources[i] = hexagonResources[rath];
                hexagonResources[rath] = hold;
            }
            List<int> indexSorts = new List<int>();//排序后的序列
            List<int> sideIndex = new List<int>() { 0, 3, 7, 12, 16, 17, 18, 15, 11, 6, 2, 1 };//顺时针序列
            List<int> middleIndex = new List<int>() { 4, 8, 13, 14, 10, 5 };
            // indexSorts is the order in which dice numbers are laid. It holds the 12 outer tiles
            // rotated to a random start, then the 6 inner tiles rotated to start where
            // GetMiddleDoorIndex points for the last outer tile, then tile 9.
            int itemp = UnityEngine.Random.Range(0, sideIndex.Count);
            // Example: itemp 2 gives 7, 12, 16, 17, 18, 15, 11, 6, 2, 1, 0, 3. Since 3 maps to 8,
            // the inner part continues 8, 13, 14, 10, 5, 4, and tile 9 comes last, for 19 entries.
            indexSorts.AddRange(sideIndex.GetRange(itemp, sideIndex.Count - itemp));
            indexSorts.AddRange(sideIndex.GetRange(0, itemp));
            int middleStatrIndex = GetMiddleDoorIndex(indexSorts[indexSorts.Count - 1]);
            itemp = middleIndex.IndexOf(middleStatrIndex);
            indexSorts.AddRange(middleIndex.GetRange(itemp, middleIndex.Count - itemp));
            indexSorts.AddRange(middleIndex.GetRange(0, itemp));
            indexSorts.Add(9);
            //地块资源生成
            List<PiceBean> pices = new List<PiceBean>();
            // pices[i] takes hexagonResources[i], so the shuffled resource list is the board in
            // tile-index order.
            for (int i = 0; i < hexagonResources.Count; i++)
            {
                PiceBean pice = new PiceBean();
                pice.hexagonResource = hexagonResources[i];
                pices.Add(pice);
            }
            //点数闪亮表
            List<int> dices = new List<int>() { 5, 2, 6, 3, 8, 10, 9, 12, 11,4, 8, 10,9, 4, 5, 6, 3, 11 };
            //按顺时针设置地块产出点
            int j = 0;
            // Numbers are given by walking indexSorts and skipping the resource-0 tile. The 18
            // entries of dices therefore cover exactly the 18 non-zero tiles, and j ends at 18.
            for (int i = 0; i < pices.Count; i++)
            {
                PiceBean holdPice = pices[indexSorts[i]];
                if (holdPice.hexagonResource != 0)
                {
                    holdPice.diceResourceNum = dices[j];
                    j++;
                }
            }

            // Only resourceAndIndex is filled on the returned map.
            MapBean map = new MapBean();
            map.resourceAndIndex = pices;
            return map;
        }



        /// <summary>
        /// Maps each outer tile of sideIndex to the inner tile where the inner run of numbers
        /// begins. Any other input falls back to 4.
        /// </summary>
        int GetMiddleDoorIndex(int inNum)
        {
            switch (inNum)
            {
                case 0:
                    return 4;
                case 3:
                    return 8;
                case 7:
                    return 8;
                case 12:
                    return 13;
                case 16:
                    return 13;
                case 17:
                    return 14;
                case 18:
                    return 14;
                case 15:
                    return 10;
                case 11:
                    return 5;
                case 6:
                    return 5;
                case 2:
                    return 5;
                case 1:
                    return 4;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Picks a random resource type the player holds at least one of: 1 wood, 2 brick, 3 sheep,
        /// 4 rice, 5 stone. Each held type has equal odds regardless of amount. Example: wood 0,
        /// brick 3, stone 1 and the rest 0 give candidates [2, 5] at even odds. Returns -1 when the
        /// player holds nothing.
        /// </summary>
        int ComputeRobeResource(CatanPlayerControl playerControl)
        {
            List<int> resources = new List<int>();
            if (playerControl.wood > 0) { resources.Add(1); }
            if (playerControl.brick > 0) { resources.Add(2); }
            if (playerControl.sheep > 0) { resources.Add(3); }
            if (playerControl.rice > 0) { resources.Add(4); }
            if (playerControl.stone > 0) { resources.Add(5); }
            if (resources.Count > 0)
            {
                return resources[UnityEngine.Random.Range(0, resources.Count)];
            }
            else
            {
                return -1;
            }
        }

        #region <<--------- onlinegame ----------->>
        /// <summary>
        /// 刷新在线模式的玩家
        /// </summary>
        public void RefreshOnlineGamePlayers()
        {
            // Roster updates are ignored once the game is over.
            if (isGameOver)
            {
                return;
            }
            // Each room member in the network user data is copied into a PlayerBean and applied to
            // the seat given by its seatNum. The member matching the local user id sets meSeat.
            foreach (var memberData in NetManager.Instance().userData.roomMemberDataList)
            {
                PlayerBean playerBean = new PlayerBean();
                playerBean.playerId = memberData.userid;
                playerBean.nickname = memberData.nickName;
                playerBean.iconurl = memberData.iconUrl;
                playerBean.seatNum = memberData.seatNum;
                playerBean.isonline = !memberData.offLine;
                playerBean.skinUrlList = memberData.skinUrlList;
                playerBean.isvip = memberData.isvip;
                RefreshplayerState(playerBean);
            }
            // When meSeat is -1 after this pass, the local user holds no seat. The exit button is
            // shown and the microphone is switched off through the voice controller if it is on.
            // Otherwise, a two-player online game shows the surrender button.
            if (GameSettingControl.Instance().mode == GameMode.Online && meSeat == -1)
            {
                btn_exit.SetActive(true);
                if (GVoiceController.Instance().GetMicStatus())
                {
                    GVoiceController.Instance().SwitchMic();
                }
                btn_speak.GetComponent<Image>().sprite = sprite_micOff;
            }
            else if (GameSettingControl.Instance().mode == GameMode.Online && GameSettingControl.Instance().playerNum == 2)
            {
                btn_surrender.SetActive(true);
            }
        }

        /// <summary>
        /// Rewrites one seat from a PlayerBean. Old skin children are destroyed before new ones are
        /// created, so repeated refreshes do not stack skins.
        /// </summary>
        void RefreshplayerState(PlayerBean playerBean)
        {
            if (playerBean.playerId == NetManager.Instance().userData.userid)
            {
                meSeat = playerBean.seatNum;
            }
            CatanPlayerControl playerControl = playerControls[playerBean.seatNum];
            playerControl.playerId = playerBean.playerId;
            playerControl.nicknameLabel.text = playerBean.nickname;
            playerControl.vip.SetActive(playerBean.isvip);
            playerControl.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.iconurl, playerControl.headIconImage);
            // childCount is read once, and Unity's Destroy takes effect at the end of the frame,
            // so GetChild(i) stays valid for the whole loop.
            for (int i = 0, j = playerControl.skin.childCount; i < j; i++)
            {
                Destroy(playerControl.skin.GetChild(i).gameObject);
            }
            playerControl.skinUrlList = playerBean.skinUrlList;
            foreach (var url in playerControl.skinUrlList)
            {
                GameObject go = Instantiate(Prefab_Skin);
                Image image = go.GetComponent<Image>();
                go.transform.SetParent(playerControl.skin, false);
                image.GetComponent<AsyncImageDownload>().SetAsyncImage(url, image);
            }
            // The onlineFlag object is shown when the player is offline and hidden when online.
            playerControl.onlineFlag.SetActive(!playerBean.isonline);
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        /// <param name="message">Message.</param>
        public void ReceiveMessage(string message)
        {
            // Incoming text must pass four gates before it is stored: the game is not over, the
            // text starts and ends with braces, it parses to a MessageBean, and fromserver is
            // true. Anything else is dropped silently.
            if (isGameOver)
            {
                return;
            }
            if (!message.StartsWith("{") || !message.EndsWith("}"))
            {
                return;
            }

            MessageBean messageBean = JsonUtility.FromJson<MessageBean>(message);
            if (messageBean == null)
            {
                return;
            }

            if (!messageBean.fromserver)
            {
                return;
            }

            // A code 100 message carrying the local user's id clears the held messages, and this
            // message is then stored. A code 100 message for another user is discarded entirely.
            if (messageBean.code == 100)//游戏刚刚启动
            {
                RecoverBean data = JsonUtility.FromJson<RecoverBean>(messageBean.body);
                if (data.playerId != NetManager.Instance().userData.userid)
                {
                    return;
                }
                ResetMessagesHolder();
            }
            // Every accepted message is stored with HoldAMessage rather than handled at once.
            HoldAMessage(message);
        }
        #endregion
    }
}
