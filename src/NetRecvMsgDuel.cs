using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class NetRecvMsgDuel : NetRecvMsgBase
{
    public INetRecvMsgDuelCallback recvMessageCallback;

    //보관하고있는 최근의 메세지
    private MessageBaseBean latestMessage;

    public NetRecvMsgDuel() : base()
    {
        GameObject obj = GameObject.Find("Game");
        if (obj != null)
        {
            Duel_Game game = obj.GetComponent<Duel_Game>();
            if (game != null)
            {
                setNetRecvMessageCallback(game);
            }
        }
    }

    public void setNetRecvMessageCallback(INetRecvMsgDuelCallback recvMessageCallback)
    {
        this.recvMessageCallback = recvMessageCallback;
    }

    public void SetDelayRecvMessage(MessageBaseBean msg)
    {
        latestMessage = msg;
    }

    public MessageBaseBean GetLatestMessage()
    {
        return latestMessage;
    }

    public void RecvMessageInGame()
    {
        if(latestMessage != null)
        {
            RecvMessageInGame("", latestMessage);
        }
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (!Duel_Game.gameScenceFine && msg.code != 100)
        {
            return;
        }

        JsonData jsonData = null;

        switch (msg.code)
        {
            case 201:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvInitGameData((int)jsonData["playerId"], JsonMapper.ToObject<int[]>(jsonData["wonders"].ToJson()), JsonMapper.ToObject<int[]>(jsonData["develops"].ToJson()), (int)jsonData["turn"]);
                }
                break;
            //WonderCard선택완료된 메세지
            case 202:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvSelectWonderCardComplete((int)jsonData["playerId"], (int)jsonData["turn"], (int)jsonData["confirmId"], JsonMapper.ToObject<int[]>(jsonData["cardNo"].ToJson()));
                }
                break;
            //시작하는 시대의 카드셋이 주어짐
            case 203:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvGameStart((int)jsonData["playerId"], (int)jsonData["eraAge"], (int)jsonData["conflictIndicator"], JsonMapper.ToObject<int[]>(jsonData["eraData"].ToJson()));
                }
                break;
            //다음시대 시작. 애니끝나야됨
            case 204:
                {
                    if (Duel_AnimationManager.Instance.IsPlaying())
                    {
                        Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DUEL_ANIM_STEP.ANIM_STEP_1, msg);
                        return;
                    }

                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvNewEraGameStart((int)jsonData["playerId"], (int)jsonData["eraAge"], (int)jsonData["startType"], JsonMapper.ToObject<int[]>(jsonData["cards"].ToJson()));
                }
                break;
            //어떤 Develop카드를 선택하였는지 수신됨(재시작시작업차이 있음)
            case 205:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvSelectedDevelopCardComplete((int)jsonData["playerId"], (int)jsonData["develop"]);
                }
                break;
            //다음 플레이어가 시작함
            case 206:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvNewEraPlayerStartAction((int)jsonData["playerId"]);
                }
                break;
            //버린 카드 건설 완료
            case 208:
                {
                    Duel_AnimationManager.Instance.StartToDelayMessage();

                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvBuildAbandonCardComplete((int)jsonData["playerId"], (int)jsonData["eraCard"]);
                    int actionType = (int)jsonData["action"]["actionType"];
                    if (actionType == (int)CardSelectionResultActionType.BUILD_SELF)
                    {
                        if (Duel_AnimationManager.Instance.IsPlaying())
                        {
                            Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DUEL_ANIM_STEP.ANIM_STEP_3, msg);
                            return;
                        }
                        recvMessageCallback.OnRecvSelectedDevelopCardStart((int)jsonData["playerId"], JsonMapper.ToObject<int[]>(jsonData["action"]["develop"].ToJson()), (int)jsonData["action"]["from"]);
                    }
                }
                break;
            //상대 카드 버림 완료
            case 209:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    Duel_AnimationManager.Instance.StartToDelayMessage();
                    recvMessageCallback.OnRecvAbandonOppoHandCardComplete((int)jsonData["playerId"], (int)jsonData["rivalId"], (int)jsonData["cardNo"], (int)jsonData["abandonType"]);
                }
                break;
            case 210:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    // 여기서 메시지를 이전 애니메이션때문에 지연멸지와 billingCard 처리할 메시지가 called되여있기때문에 우선 멈추쿠 올리고 큐에 넣어둔다
                    Duel_AnimationManager.Instance.StartToDelayMessage();

                    recvMessageCallback.OnRecvSelectedCardComplete((int)jsonData["playerId"], (int)jsonData["eraCard"] , (int)jsonData["wonderCard"], (int)jsonData["actionType"]);
                    int actionType = (int)jsonData["action"]["actionType"];
                    if(actionType == (int)CardSelectionResultActionType.BUILD_SELF)
                    {
                        //Build_Personal에 대한 처리만 먼저 해준다.
                        if(Duel_AnimationManager.Instance.IsPlaying())
                        {
                            Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DUEL_ANIM_STEP.ANIM_STEP_3, msg);
                            return;
                        }
                        recvMessageCallback.OnRecvSelectedDevelopCardStart((int)jsonData["playerId"], JsonMapper.ToObject<int[]>(jsonData["action"]["develop"].ToJson()), (int)jsonData["action"]["from"]);
                    }
                    else if(actionType == (int)CardSelectionResultActionType.ABANDON_OPPONENT)
                    {
                        //hero-finger에 대한 처리만 먼저 해준다.
                        if (Duel_AnimationManager.Instance.IsPlaying())
                        {
                            Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DUEL_ANIM_STEP.ANIM_STEP_4, msg);
                            return;
                        }
                        recvMessageCallback.OnRecvAbandonOppoHandCardStart((int)jsonData["playerId"], (int)jsonData["action"]["rivalId"], JsonMapper.ToObject<int[]>(jsonData["action"]["rivalCards"].ToJson()), (int)jsonData["action"]["abandonType"]);
                    }
                    else if (actionType == (int)CardSelectionResultActionType.BUILD_ABANDON)
                    {
                        //건설버림에 대한 처리만 먼저해준다.
                        if (Duel_AnimationManager.Instance.IsPlaying())
                        {
                            Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DUEL_ANIM_STEP.ANIM_STEP_5, msg);
                            return;
                        }
                        recvMessageCallback.OnRecvBuildAbandonCardStart((int)jsonData["playerId"], JsonMapper.ToObject<int[]>(jsonData["action"]["abandonEra"].ToJson()));
                    }
                }
                break;
            //현재 플레이어의 변경
            case 211:
                {
                    if (Duel_AnimationManager.Instance.IsPlaying())
                    {
                        Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DUEL_ANIM_STEP.ANIM_STEP_2, msg);
                        return;
                    }
                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvGameTurnPlayer((int)jsonData["playerId"]);
                }
                break;
            //게임끝났다는 메세지(보상들 계산함. 애니끝나야됨)
            case 213:
                {
                    if (Duel_AnimationManager.Instance.IsPlaying())
                    {
                        Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DUEL_ANIM_STEP.ANIM_STEP_6, msg);
                        return;
                    }
                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvGameOver(JsonMapper.ToObject<Duel_GameOverData>(jsonData.ToJson()));
                }
                break;
            //중간에 다시 들어오기
            case 100:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvGameDataSyn(JsonMapper.ToObject<Duel_GameRestoreData>(jsonData.ToJson()));
                }
                break;
            //오류
            case 500:
                {
                    jsonData = JsonMapper.ToObject(msg.body);
                    if (((IDictionary)jsonData).Contains("playerId"))
                    {
                        recvMessageCallback.OnRecvErrorMessage((int)jsonData["playerId"], (int)jsonData["errorCode"]);
                    }
                }
                break;
            default:
                break;
        }
    }

    public void RecvFlushRoomPlayers()
    {
       
        if (recvMessageCallback != null)
        {
            recvMessageCallback.OnRecvFlushRoomPlayers();
        }
    }

    //리플레이시 각 명령우이 뒤연시간
    public float GetReplayMessageDelayTime(string msg)
    {
        float delayTime = 0;

        if (msg == null || msg.Length <= 0)
        {
            return delayTime;
        }

        // 메세지 작성
        MessageBaseBean msgBase = JsonMapper.ToObject<MessageBaseBean>(msg);

        JsonData jsonData = JsonMapper.ToObject(msgBase.body);

        switch (msgBase.code)
        {
            case 201:
                {
                    delayTime = 3.0f;
                }
                break;
            //WonderCard선택완료된 메세지
            case 202:
                {
                    delayTime = 3.0f;
                }
                break;
            //시작하는 시대의 카드셋이 주어짐
            case 203:
                {
                    delayTime = 7.0f;
                }
                break;
            //다음시대 시작. 애니끝나야됨
            case 204:
                {
                    delayTime = 10.0f;
                }
                break;
            //어떤 Develop카드를 선택하였는지 수신됨(재시작시작업차이 있음)
            case 205:
                {
                    delayTime = 3.0f;
                }
                break;
            //다음 플레이어가 시작함
            case 206:
                {
                    delayTime = 3.0f;
                }
                break;
            case 208:
                {
                    delayTime = 4.0f;

                    break;
                }
            case 209:
                {
                    delayTime = 3.0f;

                    break;
                }

            //카드선택(카드 선택에 대한 json데이터를 받았으므로 그것을 처리(o))
            case 210:
                {
                    int actionType = (int)jsonData["action"]["actionType"];
                    if(actionType == (int)CardSelectionResultActionType.BUILD_SELF
                        || actionType == (int)CardSelectionResultActionType.ABANDON_OPPONENT
                        || actionType == (int)CardSelectionResultActionType.BUILD_ABANDON)
                    {
                        delayTime = 7.0f;
                    }
                    else
                    {
                        delayTime = 0;
                    }
                }
                break;
            //현재 플레이어의 변경
            case 211:
                {
                    delayTime = 7.0f;
                }
                break;
            //게임끝났다는 메세지(보상들 계산함. 애니끝나야됨)
            case 213:
                {
                    delayTime = 15.0f;
                }
                break;
            default:
                break;
        }

        return delayTime;
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        RecvMessageInGame("", msg);
    }

    public override void RefreshMembersInRoom()
    {
        //맴버 정보를 재설정하고 표시하기
        RecvFlushRoomPlayers();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if(receiveGiftData == null)
        {
            return;
        }
        //내가 보낸 선물이였으면
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            GameObject giftCanvas = GameObject.Find("Canvas/ImageGift");
            if (giftCanvas != null)
            {
                GiftDlg giftDlg = giftCanvas.GetComponent<GiftDlg>();
                if (giftDlg != null)
                {
                    giftDlg.StartDuelSendGiftAnim(receiveGiftData);
                }
            }
        }
        else
        {
            GameObject gameObj = GameObject.Find("Game");
            if (gameObj != null)
            {
                Duel_Game game = gameObj.GetComponent<Duel_Game>();
                if (game != null)
                {
                    game.PlayDuelGiftAnim(receiveGiftData);
                }
            }
        }
    }

    public override void GameSceneLoadComplete()
    {
    }

    public static void ResetBeforeLoadDuel(RunMode mode)
    {
        Duel_Game.gameScenceFine = true;
        if (mode == RunMode.Replay)
        {
            Duel_Game.runMode = RunMode.Replay;
        }
        else
        {
            UserData UserData = NetManager.Instance().userData;
            if (UserData.curRoomData.maxNum == 1)
            {
                Duel_Game.runMode = RunMode.Single;
            }
            else
            {
                if (UserData.GetIndexOfRoomMemberDataByUserID(UserData.userid) >= 0)
                {
                    Duel_Game.runMode = RunMode.Online;
                }
                else
                {
                    Duel_Game.runMode = RunMode.Watch;
                }
            }
        }
    }
}
