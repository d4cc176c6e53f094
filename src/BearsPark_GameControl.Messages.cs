/*
 * Handles the game's outgoing and incoming messages and rebuilds the table from server state.
 * Outgoing text goes to the single-player master or to the room, depending on game mode. Incoming
 * server JSON is queued by ReceiveMessage, and ReceiveAMessage later dispatches each message by
 * its code to the set-up, turn, action, surrender, game-over and recovery handlers. Most handlers
 * end by calling InvokeCompleteMessage, either directly or from an animation callback.
 * RecoverDatas restores shared fields such as turnSeat, needPutMap and canChooseResource, then
 * recreates every player's maps, cards and score cards. The rest covers the card placement check,
 * voice buttons, chat and gift animations.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

using DG.Tweening;
using System.Linq;

public partial class BearsPark_GameControl : AlvaraNormalGameControl
{
    /// <summary>
    /// Returns the cells of the local player's maps that the card would cover when its first cell
    /// sits on firstPiceControl, or null when the placement is refused. Each rotated card cell
    /// offset is added to the anchor's mapXy, so offset (1,0) on anchor (3,2) targets (4,2). A
    /// target with no cell, an already filled cell, or a cell whose actionType is 5 refuses the
    /// placement at once. Unless the player has no finished cards yet, at least one covered cell
    /// must have a filled neighbour above, below, left or right.
    /// </summary>
    private List<BearsPark_MapPiceControl> JudgeCanPutCard(BearsPark_CardControl theCardControl, BearsPark_MapPiceControl firstPiceControl)
    {
        BearsPark_PlayerControl playerControl = players[meSeat];
        List<BearsPark_MapPiceControl> allPiceControlInHolder = playerControl.mapPiceControls;
        bool notDeny = false;
        // The first card is exempt from the adjacency rule, so notDeny starts true.
        if (playerControl.bean.finishedCards.Count == 0)
            notDeny = true;
        List<BearsPark_MapPiceControl> finalPlaceMapPiceControls = new List<BearsPark_MapPiceControl>();
        foreach (var pice in theCardControl.bean.rotatePices)
        {
            int tx = pice.xy[0];
            int ty = pice.xy[1];
            tx += firstPiceControl.bean.mapXy[0];
            ty += firstPiceControl.bean.mapXy[1];
            BearsPark_MapPiceControl piceControl = null;
            // Linear search by map coordinates; cells are matched by mapXy, not by list order.
            foreach (var mapPiceControl in allPiceControlInHolder)
            {
                if (tx == mapPiceControl.bean.mapXy[0] && ty == mapPiceControl.bean.mapXy[1])
                {
                    piceControl = mapPiceControl;
                    break;
                }
            }
            if (piceControl!=null && !piceControl.bean.filled && piceControl.bean.actionType!=5)
            {
                finalPlaceMapPiceControls.Add(piceControl);
                // The four neighbour probes below run only until one filled neighbour is found.
                // After that notDeny stays true, but the remaining cells are still checked for
                // being free.
                if (!notDeny)
                {
                    // Probes (tx, ty+1); for target (4,2) that is (4,3). A neighbour outside the
                    // player's maps counts as not filled.
                    int neighbourY = ty + 1;
                    BearsPark_MapPiceBean neighbourPice = null;
                    foreach (var mapPiceControl in allPiceControlInHolder)
                    {
                        if (tx == mapPiceControl.bean.mapXy[0] && neighbourY == mapPiceControl.bean.mapXy[1])
                        {
                            neighbourPice = mapPiceControl.bean;
                            break;
                        }
                    }

                    if (neighbourPice!=null && neighbourPice.filled)
                    {
                        notDeny = true;
                    }
                }
                
                if (!notDeny)
                {
                    // Probes the cell at (tx, ty-1).
                    int neighbourY = ty - 1;
                    BearsPark_MapPiceBean neighbourPice = null;
                    foreach (var mapPiceControl in allPiceControlInHolder)
                    {
                        if (tx == mapPiceControl.bean.mapXy[0] && neighbourY == mapPiceControl.bean.mapXy[1])
                        {
                            neighbourPice = mapPiceControl.bean;
                            break;
                        }
                    }
                    if (neighbourPice!=null && neighbourPice.filled)
                    {
                        notDeny = true;
                    }
                }
                
                if (!notDeny)
                {
                    // Probes the cell at (tx-1, ty).
                    int neighbourX = tx - 1;
                    BearsPark_MapPiceBean neighbourPice = null;
                    foreach (var mapPiceControl in allPiceControlInHolder)
                    {
                        if (neighbourX == mapPiceControl.bean.mapXy[0] && ty == mapPiceControl.bean.mapXy[1])
                        {
                            neighbourPice = mapPiceControl.bean;
                            break;
                        }
                    }
                    if (neighbourPice!=null && neighbourPice.filled)
                    {
                        notDeny = true;
                    }
                }
                
                if (!notDeny)
                {
                    // Probes the cell at (tx+1, ty).
                    int neighbourX = tx + 1;
                    BearsPark_MapPiceBean neighbourPice = null;
                    foreach (var mapPiceControl in allPiceControlInHolder)
                    {
                        if (neighbourX == mapPiceControl.bean.mapXy[0] && ty == mapPiceControl.bean.mapXy[1])
                        {
                            neighbourPice = mapPiceControl.bean;
                            break;
                        }
                    }
                    if (neighbourPice!=null && neighbourPice.filled)
                    {
                        notDeny = true;
                    }
                }
            }
            else
            {
                // A single blocked cell rejects the whole placement, even if the other cells were
                // free.
                return null;
            }
        }

        // Adjacency is judged only after all cells are checked, so any one covered cell touching a
        // filled cell makes the whole card acceptable.
        if (notDeny)
        {
            return finalPlaceMapPiceControls;
        }
        return null;
    }
    

    /// <summary>
    /// Routes an outgoing message by mode. In single mode it goes straight to the local master,
    /// online it is sent to the room, and any other mode sends nothing.
    /// </summary>
    void SendMsg(string msg)
    {
            if (BearsPark_GameSettingControl.Instance().mode == GameMode.Single)
            {
                singleMaster.ReceiveMessage(msg);
            }else if (BearsPark_GameSettingControl.Instance().mode == GameMode.Online)
            {
                NetManager.Instance().SendMsgByRoom(msg);
            }
    }

    /// <summary>
    /// Filters and queues raw incoming text. Only strings that start with { and end with } are
    /// parsed, and messages not flagged fromserver are ignored.
    /// </summary>
    public void ReceiveMessage(string message)
    {
        Debug.Log("=============>"+message);
        if (message.StartsWith("{", StringComparison.Ordinal) && message.EndsWith("}", StringComparison.Ordinal))
        {
            BearsPark_MessageBean bearsParkMessageBean = JsonUtility.FromJson<BearsPark_MessageBean>(message);
            if (bearsParkMessageBean == null)
                return;

            if (!bearsParkMessageBean.fromserver)
            {
                return;
            }

            // A recovery message (code 100) for another player id is dropped. One for this player
            // goes on, and it is queued only after ResetMessagesHolder runs.
            if (bearsParkMessageBean.code == 100)
            {
                BearsPark_RecoverBean recoverBean =
                    JsonUtility.FromJson<BearsPark_RecoverBean>(bearsParkMessageBean.body);
                if (recoverBean.playerId != NetManager.Instance().userData.userid)
                {
                    return;
                }
                
                //清空消息缓存区 滞后处理服务器返回的消息
                ResetMessagesHolder();
            }
            // Handling is deferred to HoldAMessage rather than done inline.
            HoldAMessage(message);
        }
    }
    /// <summary>
    /// Dispatches one queued message by its numeric code; the body is a nested JSON string that
    /// LitJson parses into a different type per code. Codes 125 and 500 do not call
    /// InvokeCompleteMessage here, and unknown codes only complete.
    /// </summary>
    public override void ReceiveAMessage(string message)
    {
        base.ReceiveAMessage(message);
        
        
        BearsPark_MessageBean bearsParkMessageBean = JsonUtility.FromJson<BearsPark_MessageBean>(message);
        int code = bearsParkMessageBean.code;
        switch (code)
        {
            // Code 1 is game start; its body is the full game bean.
            case 1:
                ShowToast("游戏开始");
                BearsPark_GameBean gameBean = LitJson.JsonMapper.ToObject<BearsPark_GameBean>(bearsParkMessageBean.body);
                SetUpGameData(gameBean);
                InvokeCompleteMessage();
                break;
            // Code 2 carries one starting map type per seat, with index i as the seat.
            case 2:
                List<int> types = LitJson.JsonMapper.ToObject<List<int>>(bearsParkMessageBean.body);
                for (int i = 0; i < types.Count; i++)
                {
                    PlayerReceiveStartMap(i,types[i]);
                }
                InvokeCompleteMessage();
                break;
            // Code 3 carries one card type per seat. InvokeCompleteMessage is the callback of each
            // seat's PlayerChooseACard, so it runs once per entry.
            case 3:
                List<int> cardTypes = LitJson.JsonMapper.ToObject<List<int>>(bearsParkMessageBean.body);
                
                for (int i = 0; i < cardTypes.Count; i++)
                {
                    PlayerChooseACard(i,cardTypes[i],()=>
                    {
                        InvokeCompleteMessage();
                    });
                }
                break;
            
            // Code 4 is a turn change. Only an inner code of 1 changes state; any other inner code
            // just completes.
            case 4:
                Dictionary<string,System.Object> turnDataDict = LitJson.JsonMapper.ToObject<Dictionary<string,System.Object>>(bearsParkMessageBean.body);
                if ((int)turnDataDict["code"]==1)
                {
                    if(BearsPark_GameSettingControl.Instance().mode == GameMode.Online)
                    {
                        // Online turns restart the countdown from the configured timeout; single
                        // mode leaves timeNow unchanged.
                        timeNow = BearsPark_GameSettingControl.Instance().timeout;
                    }
                    int seatNum = (int) turnDataDict["seatNum"];
                    HighlightTurnPlayer(seatNum);
                    // When the turn is this player's, the per-turn flags are reset before actions
                    // are enabled.
                    if (seatNum == meSeat)
                    {
                        isTimeOut = false;
                        needPutMap = false;
                        canChooseResource = null;
                        actionType = BearsPark_PlayerActionState.CanAction;
                        // The resource flag is shown only if at least one of the four resource
                        // lists is non-empty.
                        if (wcCardBeans.Count + foodStreetBeans.Count + playgroundBeans.Count + riverBeans.Count > 0)
                        {
                            falg_Resource1.SetActive(true);
                        }
                        soundPlayer.playSound(sound_yourTurn);
                        ShowToast("该你执行了");
                    }
                    else
                    {
                        actionType = BearsPark_PlayerActionState.Idle;
                        // Seats are zero-based, so seat 2 is announced as player 3.
                        ShowToast("等待"+(seatNum+1)+"号玩家执行");
                    }
                }
                InvokeCompleteMessage();
                break;
            
            
            // Code 5 is a player action. For this seat, a human action is not replayed and the
            // message just completes. A robot action taken for this seat first drops the local
            // pending action, then is replayed like any other player's.
            case 5:
                BearsPark_ActionBean actionBean = LitJson.JsonMapper.ToObject<BearsPark_ActionBean>(bearsParkMessageBean.body);
                if (actionBean.seatNum == meSeat)
                {
                    if (actionBean.isrobot)   //机器人操作的不必刷新提示
                    {
                        actionType = BearsPark_PlayerActionState.Idle;
                        CancelAction();
                    }
                    else
                    {
                        InvokeCompleteMessage();
                        return;
                    }
                }
                PlayerAction( actionBean);
                break;
            // Code 127 is a refused surrender. Status 1 means the mode forbids it; status 2 shows
            // the remaining wait, and only to the player who asked.
            case 127:
                AlvaraSurrenderResultBean resultBean =
                    LitJson.JsonMapper.ToObject<AlvaraSurrenderResultBean>(bearsParkMessageBean.body);
                switch (resultBean.failedStatusCode)
                {
                    case 1:
                        ShowToast("该模式不支持投降");
                        break;
                    case 2:
                        if (resultBean.surrenderPlayerId == NetManager.Instance().userData.userid)
                        {
                            // leftTime is in seconds and is split into hours, minutes and seconds,
                            // leaving out zero parts. For example, 3725 gives 1 hour (rest 125), 2
                            // minutes (rest 5) and 5 seconds. With leftTime 0, timeStr stays null
                            // and only the suffix is shown.
                            string timeStr = null;
                            int theTime = resultBean.leftTime;
                            int hour = theTime / 3600;
                            if (hour > 0)
                            {
                                timeStr += hour.ToString() + "小时";
                                theTime = theTime % 3600;
                            }

                            int min = theTime / 60;
                            if (min > 0)
                            {
                                timeStr += min.ToString() + "分";
                                theTime = theTime % 60;
                            }

                            int sec = theTime;
                            if (sec > 0)
                            {
                                timeStr += sec.ToString() + "秒";
                            }

                            ShowToast(timeStr + "后才允许认输");
                        }
                        break;
                }

                InvokeCompleteMessage();
                break;
            // Code 125 is game over; this path does not call InvokeCompleteMessage.
            case 125:
                BearsPark_GameOverBean gameOverBean =
                    LitJson.JsonMapper.ToObject<BearsPark_GameOverBean>(bearsParkMessageBean.body);
                ShowGameOver(gameOverBean);
                break;
            // Code 100 is full state recovery for this player, already filtered by ReceiveMessage.
            case 100:
            {
                BearsPark_RecoverBean recoverBean =
                    LitJson.JsonMapper.ToObject<BearsPark_RecoverBean>(bearsParkMessageBean.body);
                RecoverDatas(recoverBean);
            }
                InvokeCompleteMessage();
                break;
            
            // Code 500 has a bare user id as its body. Only the matching client asks NetManager to
            // recover, and no completion is signalled.
            case 500:
                int userid = int.Parse(bearsParkMessageBean.body);
                if (userid == NetManager.Instance().userData.userid)
                {
                    NetManager.Instance().RecoverGame();
                }
                break;
            default:
                InvokeCompleteMessage();
                break;
        }
    }

    #region 恢复数据
    /// <summary>
    /// Rebuilds the whole table from a recovery snapshot. Turn, timer and resource state are
    /// restored first, then SetUpGameData runs. Next, each seat's bean is overwritten field by
    /// field from playerBeans, and finally the views are recreated per player from those beans.
    /// </summary>
    private void RecoverDatas(BearsPark_RecoverBean recoverBean)
    {
        isTimeOut = recoverBean.isTimeOut;   //恢复超时状态
        canChooseResource = recoverBean.coveredResources;
        if (canChooseResource != null)
        {
            // Each covered resource index is passed to ChangeResourceNum once, in list order.
            for (int i = 0; i < canChooseResource.Count; i++)
            {
                int resourceIndex = canChooseResource[i];
                ChangeResourceNum(resourceIndex);
            }
        }

        timeNow = recoverBean.leftTime;
        HighlightTurnPlayer(recoverBean.currentSeatNum);
        needPutMap = recoverBean.needPutMap;   //需要放置地图块
        SetUpGameData(recoverBean.gameBean);
        // Beans are matched to players by seatNum, not by their position in playerBeans.
        foreach (var playerBean in recoverBean.playerBeans)
        {
            BearsPark_PlayerBean pb = players[playerBean.seatNum].bean;
            pb.score = playerBean.score;
            pb.finishedMaps = playerBean.finishedMaps;
            pb.maps = playerBean.maps;
            pb.finishedCards = playerBean.finishedCards;
            pb.cards_wc = playerBean.cards_wc;
            pb.cards_playerground = playerBean.cards_playerground;
            pb.cards_foodStreet = playerBean.cards_foodStreet;
            pb.cards_river = playerBean.cards_river;
            pb.cards_bjx = playerBean.cards_bjx;
            pb.cards_xm = playerBean.cards_xm;
            pb.cards_gbx = playerBean.cards_gbx;
            pb.cards_wwx = playerBean.cards_wwx;
            pb.cards_fence = playerBean.cards_fence;
            pb.goldCards = playerBean.goldCards;
            pb.scoreCards = playerBean.scoreCards;
        }

        
        // For each seat, recreates its placed maps, the hand cards (local seat only), placed
        // cards, score cards and turn prompts.
        for (int i = 0; i < players.Count; i++)
        {
            BearsPark_PlayerControl player = players[i];
            foreach (var map in player.bean.finishedMaps)
            {
                // Recreated maps get the same seat, side-choice and drag callbacks as maps placed
                // during play.
                GameObject mapGO = CreateAMap(map);
                var mapControl = mapGO.GetComponent<BearsPark_MapControl>();
                mapControl.playerSeat = i;
                mapControl.chooseCallback = ChooseMapSide;
                mapControl.dragCallBack = DragMap;
                //给地图添加事件
                var eventTrigger = mapControl.transform.GetChild(0).GetComponent<EventTrigger>();
                // Pointer down, drag and up on the map's first child are forwarded to the map's
                // touch binders through added EventTrigger entries, so that child must carry an
                // EventTrigger.
                var eventDown = new EventTrigger.Entry();
                eventDown.eventID = EventTriggerType.PointerDown;
                eventDown.callback = new EventTrigger.TriggerEvent();
                eventDown.callback.AddListener(arg0 =>
                {
                    mapControl.Touch_Down_Bind(arg0);
                });
                eventTrigger.triggers.Add(eventDown);
                var eventDrag = new EventTrigger.Entry();
                eventDrag.eventID = EventTriggerType.Drag;
                eventDrag.callback = new EventTrigger.TriggerEvent();
                eventDrag.callback.AddListener(arg0 =>
                {
                    mapControl.Touch_Drag_Bind(arg0);
                });
                eventTrigger.triggers.Add(eventDrag);
                var eventUp = new EventTrigger.Entry();
                eventUp.eventID = EventTriggerType.PointerUp;
                eventUp.callback = new EventTrigger.TriggerEvent();
                eventUp.callback.AddListener(arg0 =>
                {
                    mapControl.Touch_Up_Bind(arg0);
                });
                eventTrigger.triggers.Add(eventUp);
                
                
                // Maps sit on a grid of 2.48 units inside the holder's first child, so placeXy
                // (1,-2) gives local (2.48, -4.96, 0). Every component of the copied world
                // position is overwritten before it is used as localPosition.
                mapGO.transform.SetParent(transform_playersMaps[i].GetChild(0), false);
                Vector3 rightPosition = mapGO.transform.position;
                rightPosition.x = map.placeXy[0] * 2.48f;
                rightPosition.y = map.placeXy[1] * 2.48f;
                rightPosition.z = 0;
                mapGO.transform.localPosition = rightPosition;
                player.maps.Add(mapGO.GetComponent<BearsPark_MapControl>());
                List<BearsPark_MapPiceControl> piceControls = mapControl.piceControls;
                // Cell beans are paired with cell controls by index, so the hierarchy order of the
                // map's cells must match the order of map.pices.
                for (int j = 0; j < piceControls.Count; j++)
                {
                    BearsPark_MapPiceControl piceControl = piceControls[j];
                    piceControl.bean = map.pices[j];
                    player.mapPiceControls.Add(piceControl);
                }
                
                foreach (var mapPiceBean in map.pices)
                {
                    player.bean.allMapPices.Add(mapPiceBean);
                }
            }
            // Other seats' map holders are rescaled and moved to their holding spot; the local
            // seat keeps its own view.
            if (i != meSeat)
            {
                RefreshMapScale(i);
                Transform mapHolder = transform_playersMaps[i];
                mapHolder.position = player.position_hold;
                mapHolder.localScale = player.scale_hold;
            }
            
            player.scoreLabel.text = player.bean.score + "";


            #region 恢复手牌
            if (i == meSeat)
            {
                    RefreshCardsView();
            }
            #endregion
            
            
            #region 恢复已放置牌

            // Placed cards are recreated and turned to their saved rotateIndex.
            foreach (var cardBean in player.bean.finishedCards)
            {
                GameObject cardGo = CreateACard(i, cardBean, cardBean.type);
                int roIndex = cardBean.rotateIndex;
                // Indices 0–3 turn the first child in 90-degree steps around z. Indices 4–7 flip
                // it around y and 8–11 flip it around x before turning. Any other index leaves it
                // unrotated.
                switch (roIndex)
                {
                    case 0:
                        cardGo.transform.GetChild(0).eulerAngles = Vector3.zero;
                        break;
                    case 1:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(0,0,-90);
                        break;
                    case 2:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(0,0,-180);
                        break;
                    case 3:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(0,0,-270);
                        break;
                    case 4:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(0,180,0);
                        break;
                    case 5:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(0,180,90);
                        break;
                    case 6:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(0,180,180);
                        break;
                    case 7:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(0,180,270);
                        break;
                    case 8:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(180,0,0);
                        break;
                    case 9:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(180,0,90);
                        break;
                    case 10:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(180,0,180);
                        break;
                    case 11:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(180,0,270);
                        break;
                    default:
                        cardGo.transform.GetChild(0).eulerAngles = new Vector3(0,0,0);
                        break;
                }
                Transform cardHolderTransform = transform_playersMaps[i].GetChild(1);
                cardGo.transform.SetParent(cardHolderTransform, false);
                // Finds the cell under the card's first cell; the loop does not break, so the last
                // match wins.
                BearsPark_MapPiceControl firstPice = null;
                foreach (var mapPiceControl in players[i].mapPiceControls)
                {
                    if (mapPiceControl.bean.mapXy[0] == cardBean.firstPiceXyOnMap[0] &&
                        mapPiceControl.bean.mapXy[1] == cardBean.firstPiceXyOnMap[1])
                    {
                        firstPice = mapPiceControl;
                    }
                }

                Vector3 newPosition = firstPice.transform.position;
                // The offset from the card's first cell to the card root is added to the target
                // cell's position, so the card's first cell lands exactly on firstPice. The z
                // value comes from the holder.
                newPosition += (cardGo.transform.position - cardGo.transform.GetChild(0).GetChild(0).position);
                Vector3 cardPosition = cardGo.transform.position;
                cardPosition.x = newPosition.x;
                cardPosition.y = newPosition.y;
                cardPosition.z = cardHolderTransform.position.z;
                cardGo.transform.position = cardPosition;
            }

            #endregion


            #region 恢复记分牌
            // Score cards are rebuilt in the same holder as placed cards.
            foreach (var scoreCard in player.bean.scoreCards)
            {
                var scoreCardGo = CreateAScoreCard(scoreCard);
                Transform cardHolderTransform = transform_playersMaps[i].GetChild(1);
                scoreCardGo.transform.SetParent(cardHolderTransform, false);
                BearsPark_MapPiceControl scorePice = null;
                foreach (var mapPiceControl in players[i].mapPiceControls)
                {
                    if (mapPiceControl.bean.mapXy[0] == scoreCard.xyOnMap[0] &&
                        mapPiceControl.bean.mapXy[1] == scoreCard.xyOnMap[1])
                    {
                        scorePice = mapPiceControl;
                    }
                }

                // Score cards are centred on their cell. A missing cell leaves scorePice null
                // and throws here.
                Vector3 newPosition = scorePice.transform.position;
                Vector3 cardPosition = scoreCardGo.transform.position;
                cardPosition.x = newPosition.x;
                cardPosition.y = newPosition.y;
                cardPosition.z = cardHolderTransform.position.z;
                scoreCardGo.transform.position = cardPosition;
            }

            #endregion


            #region 恢复玩家状态

            // This block depends on turnSeat, set earlier by HighlightTurnPlayer, not on the
            // loop's i. A recoverBean.actionType of 1 restores the normal action state, and 2
            // restores the resource choice state.
            if (turnSeat == meSeat)
            {
                switch (recoverBean.actionType)
                {
                    case 1:
                        actionType = BearsPark_PlayerActionState.CanAction;
                        soundPlayer.playSound(sound_yourTurn);
                        ShowToast("该你执行了");
                        break;
                    case 2:
                        actionType = BearsPark_PlayerActionState.ChooseResource;
                        toastView.SetActive(true);
                        break;
                }
                // A pending map placement takes the first map in hand and shows the sides where it
                // may be attached.
                if (needPutMap)
                {
                    choosedMapType = players[meSeat].bean.maps[0].type;
                    ShowMapsChooseSides(true);
                    ShowToast("请贴地图块");
                }
            }
            else
            {
                switch (recoverBean.actionType)
                {
                    case 1:
                        ShowToast("等待"+(turnSeat+1)+"号玩家执行");
                        break;
                    case 2:
                        ShowToast("等待"+(turnSeat+1)+"号玩家选取资源");
                        break;
                }
                if (needPutMap)
                {
                    ShowToast("等待"+(turnSeat+1)+"号玩家贴地图块");
                }
            }

            #endregion
        }
    }

    #endregion
    

    /// <summary>
    /// Moves the turn marker to seatNum. After game over, the previous turn player's cover is shown
    /// first. Then every seat's turn state is set, and only the new turn seat's timer display is
    /// reset to the configured timeout.
    /// </summary>
    private void HighlightTurnPlayer(int seatNum)
    {
        if(hasGameOver)
        {
            players[turnSeat].flag_cover.SetActive(true);
        }
        
        turnSeat = seatNum;
        for (int i = 0; i < players.Count; i++)
        {
            var player = players[i];
            player.ChangePlayerTurnState(i==seatNum);
            if(i==seatNum)
            {
                player.ChangeTimeNum(BearsPark_GameSettingControl.Instance().timeout);
            }
        }
    }

    /// <summary>
    /// Replays a player action by actionType: 1 chooses a map, 2 chooses a card, 3 puts a map and 4
    /// puts a card. Each finishes through its callback; any other value calls nothing, so no
    /// completion is signalled.
    /// </summary>
    private void PlayerAction(BearsPark_ActionBean actionBean)
    {
        switch (actionBean.actionType)
        {
            case 1:
                PlayerChooseAMap(actionBean.seatNum, actionBean.mapIndex, () =>
                {
                    InvokeCompleteMessage();
                });
                break;
            case 2:
                PlayerChooseACard(actionBean.seatNum,actionBean.cardType, () =>
                {
                    InvokeCompleteMessage();
                });
                break;
            case 3:
                PlayerPutAMap(actionBean.seatNum,actionBean.mapType,actionBean.xy, () =>
                {
                    InvokeCompleteMessage();
                });
                break;
            case 4:
                // For a card put, a fresh card object is created without a bean and shaped to the
                // sent rotation before it is placed.
                BearsPark_CardControl card = CreateACard(actionBean.seatNum, null, actionBean.cardType).GetComponent<BearsPark_CardControl>();
                ChangeCardShape(card,actionBean.cardRotateIndex,false,null);
                PlayerPutACard(actionBean.seatNum,card,actionBean.xy, () =>
                {
                    InvokeCompleteMessage();
                });
                break;
        }
    }

    /// <summary>
    /// Shows each player's speaker icon from the room member list, matched by user id.
    /// </summary>
    void RefreshSpeakerStatus()
    {
        if(players==null)
        return;
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        foreach (BearsPark_PlayerControl player in players)
        {
            foreach (RoomMemberData roomMemberData in roomMemberDataList)
            {
                if(roomMemberData.userid == player.bean.playerId)
                {
                    player.speakIcon.SetActive(roomMemberData.speakStatus);
                }
            }
        }
    }


    /// <summary>
    /// Voice works only for online seated players; a meSeat of -1 is a spectator. The mic icon
    /// follows the state that SwitchMic returns.
    /// </summary>
    public void Btn_begSpeak_click()
    {
        if(BearsPark_GameSettingControl.Instance().mode != GameMode.Online)
        {
            return;
        }
        if(meSeat == -1)
        {
            ShowToast("你在旁观，不能发言");
            return;
        }
        if (GVoiceController.Instance().SwitchMic())
        {
            btn_mic.GetComponent<Image>().sprite = sprite_micOn;
        }
        else
        {
            btn_mic.GetComponent<Image>().sprite = sprite_micOff;
        }
    }

    /// <summary>
    /// The speaker icon follows the state that SwitchSpeaker returns.
    /// </summary>
    public void Btn_Listen_Click()
    {
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            btn_voice.GetComponent<Image>().sprite = sprite_voiceOn;
        }
        else
        {
            btn_voice.GetComponent<Image>().sprite = sprite_voiceOff;
        }
    }

    /// <summary>
    /// Opens the gift dialog for the clicked player's id, in online mode only.
    /// </summary>
    void ClickPlayer(BearsPark_PlayerControl playerScript)
    {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Online)
        {
            CommonFunc.ShowGiftDlg("Root/UI/Canvas/UI", playerScript.bean.playerId);
        }
    }

    /// <summary>
    /// Returns the head icon position for userId, or Vector3.zero when no player matches; callers
    /// treat zero as not found.
    /// </summary>
    private Vector3 GetAimPisitionFromUserId(int userId)
    {
        if(players != null)
        {
            foreach (BearsPark_PlayerControl player in players)
            {
                if(player.bean.playerId == userId)
                {
                    return player.headIconImage.transform.position;
                }
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Plays the send animation toward the target's head icon using the GiftDlg found by scene
    /// path. Nothing plays if the dialog or the target is missing.
    /// </summary>
    public void PlaySendGift(ReceiveGiftData receiveGiftData)
    {
        GameObject giftGameObject = GameObject.Find("Root/UI/Canvas/UI/ImageGift");
        if(giftGameObject != null)
        {
            GiftDlg giftDlg = giftGameObject.GetComponent<GiftDlg>();
            Vector3 aimPositon = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
            if(aimPositon != Vector3.zero)
            {
                giftDlg.StartCatanSendGiftAnim(aimPositon, receiveGiftData.giftid);
            }
        }
    }

    /// <summary>
    /// Plays a gift flight between head icons. A sender not among the players, such as a spectator,
    /// starts from watcherPoint; an unknown target plays nothing.
    /// </summary>
    public void PlayCatanGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Vector3 startPosition = GetAimPisitionFromUserId(receiveGiftData.userid);
        Vector3 aimPosition = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
        if (startPosition != Vector3.zero && aimPosition != Vector3.zero)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(startPosition, aimPosition, receiveGiftData.giftid);
        }
        if (startPosition == Vector3.zero && aimPosition != Vector3.zero)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(watcherPoint.transform.position, aimPosition, receiveGiftData.giftid);
        }
    }

    /// <summary>
    /// Plays the button sound and opens chat under the scene's chat parent.
    /// </summary>
    public void OnClick_Chat()
    {
        soundPlayer.playSound(sound_normalBtn);
        CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
    }
}
