/*
 * Receives network messages for the Saboteur game, writes them into the shared Saboteur_GameData
 * singleton and drives Saboteur_GameRootControl. Countdown codes run at once. Every other in-game
 * message goes through ExecuteMessage one at a time: a flag marks a message as running, later
 * arrivals wait in a queue, and MessageEndCallback clears the flag and starts the next one.
 * MessageEndCallback is handed to the root-control animations as their completion callback.
 * DataSync rebuilds the board from one snapshot through RecoverData, and ResetBeforeLoadSaboteur
 * picks the run mode from the room member list.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Saboteur;
using UnityEngine;

public class NetRecvMsgSaboteur : NetRecvMsgBase
{
    /// <summary>
    /// Cached voice controller, written only through the SABVoiceCtrl setter.
    /// </summary>
    private Saboteur_GVoiceControl sabVoiceCtrl;

    /// <summary>
    /// True from ExecuteMessage until MessageEndCallback. While it is set, RecvMessageInGame queues
    /// new messages instead of running them, so one message's animations do not overlap the next.
    /// </summary>
    private bool bmessageIsExecutting;

    /// <summary>
    /// Returns the cached controller, or else looks up the GameRoot object under Canvas on each
    /// access without storing the result. GetComponent is called straight on the Find result, so a
    /// missing GameRoot object throws here.
    /// </summary>
    private Saboteur_GVoiceControl SABVoiceCtrl
    {
        get
        {
            if (sabVoiceCtrl != null)
            {
                return sabVoiceCtrl;
            }
            else
            {
                return GameObject.Find("Canvas/GameRoot").GetComponent<Saboteur_GVoiceControl>();
            }
        }

        set
        {
            sabVoiceCtrl = value;
        }
    }

    /// <summary>
    /// Reconnection path: makes the voice controller reachable, then rebuilds the whole state from
    /// the snapshot in msg.body.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        if (SABVoiceCtrl == null)
        {
            SABVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<Saboteur_GVoiceControl>();
        }
        RecoverData(msg, false);
    }

    public override void GameSceneLoadComplete()
    {

    }

    /// <summary>
    /// 设置游戏模式并初始化玩家信息
    /// </summary>
    internal static void ResetBeforeLoadSaboteur(RunMode runMode = RunMode.None) 
    {
        // The run mode comes from room membership alone. A null or empty member list, or a list
        // without the local user's id, gives Watch; finding the local user gives Online. For
        // example, members with ids 7 and 12 and a local id of 12 give index 1, so Online.
        var members = NetManager.Instance().userData.roomMemberDataList;
        if (members == null || members.Count == 0)
        {
            Saboteur_GameData.Instance().runMode = RunMode.Watch;
        }
        else
        {
            //寻找本机玩家
            var index = members.FindIndex(d => d.userid == NetManager.Instance().userData.userid);
            if (index == -1)
            {
                Saboteur_GameData.Instance().runMode = RunMode.Watch;
            }
            else
            {
                Saboteur_GameData.Instance().runMode = RunMode.Online;
            }

        }
        // The game root is told to apply the mode only when its instance already exists; otherwise
        // the mode is held only in Saboteur_GameData.
        if (Saboteur_GameRootControl.Instance())
        {
            Saboteur_GameRootControl.Instance().InitGameMode();
        }
    }

    /// <summary>
    /// Null gift data is ignored. A gift whose userid is the local user plays the sending
    /// animation; any other userid plays the receiving animation.
    /// </summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            Saboteur_GameRootControl.Instance().StartSendGiftAnim(receiveGiftData);
        }
        else
        {
            Saboteur_GameRootControl.Instance().PlayGiftAnim(receiveGiftData);
        }
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (SABVoiceCtrl == null)
        {
            SABVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<Saboteur_GVoiceControl>();
        }
        // Codes 1990 and 1992 bypass both the queue and the executing flag, so the countdown
        // updates even while another message's animation is still running.
        if (msg.code == 1990)
        {
            TIMENUM(msg);
            return;
        }
        if (msg.code == 1992)
        {
            STOPTIME();
            return;
        }
        // Only one message runs at a time; the rest wait in arrival order until MessageEndCallback
        // dequeues them.
        if(bmessageIsExecutting == false)
        {
            ExecuteMessage(msg);
        }
        else
        {
            messageQueue.Enqueue(msg);
            // The check runs after each enqueue. With 8 messages already waiting, the ninth pushes
            // Count to 9 and triggers the recovery request.
            if(messageQueue.Count > 8)
            {
                RequestRecoverData();
            }
        }
    }
    void RequestRecoverData()
    {
    }

    /// <summary>
    /// Clears the flag, then starts the next queued message, which sets the flag again. In Tutorial
    /// mode the guide is told the step ended once the queue is empty after that dispatch.
    /// </summary>
    public void MessageEndCallback()
    {
        Debug.Log("end "+ code);
        bmessageIsExecutting = false;
        if(messageQueue.Count != 0)
        {
            MessageBaseBean msg = messageQueue.Dequeue();
            ExecuteMessage(msg);
        }

        if (messageQueue.Count == 0 && Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
        {
            Saboteur_GameGuide.Instance().StepEndCallback();
        }
    }
    /// <summary>
    /// Code of the most recently dispatched message, read only by the start and end log lines.
    /// </summary>
    int code;
    /// <summary>
    /// Sets the flag before dispatch. The handlers for codes 1900, 1901, 1903, 1904 and 1905 finish
    /// by calling MessageEndCallback directly or by passing it to an animation as its completion
    /// callback.
    /// </summary>
    public void ExecuteMessage(MessageBaseBean msg)
    {
        code = msg.code;
        Debug.Log("start " + code);
        bmessageIsExecutting = true;
        switch (msg.code)
        {
            case 1900:
                START(msg);
                break;
            case 1901:
                PLAYER_RECV_START_TURN(msg);
                break;
            case 1903:
                PLAYER_RECV_ACTION(msg);
                break;
            case 1904:
                SHOW_TREASURE(msg);
                break;
            case 1905:
                SCORE(msg);
                break;
            case 125:
                GAME_OVER(msg);
                break;
            // An unknown code ends at once, so the next queued message starts without waiting.
            default:
                MessageEndCallback();
                break;
        }
    }

    /// <summary>
    /// 开始游戏，开局初始化一些状态和位置，目前是个独立的action
    /// </summary>
    /// <param name="msg"></param>
    private void START(MessageBaseBean msg)
    {
        Debug.Log("<color=#00ff00ff>" + "开始游戏" + "</color>");
        SABVoiceCtrl.PlayProcessAudio(processAudioType.Start, null);
        SABVoiceCtrl.PlayerBgAudio(null);
        // The list and map fields in the body are JSON strings nested inside the JSON object. Each
        // one is therefore cast to string and parsed a second time into its typed form.
        JsonData jd = JsonMapper.ToObject(msg.body);
        Saboteur_GameData.Instance().PlayerDataList = JsonMapper.ToObject<List<Saboteur.PlayerData>>((string)jd["playerdatalist"]);
        Saboteur_GameData.Instance().mapInfo = JsonMapper.ToObject<Dictionary<string, int>>((string)jd["mapinfo"]);
        Saboteur_GameData.Instance().playerScoresList= JsonMapper.ToObject<List<PlayerScores>>((string)jd["playerscoreslist"]);
        Saboteur_GameData.Instance().cardStackCount = (int)jd["cardstackcount"];
        int bigRound = Saboteur_GameData.Instance().bigRound = (int)jd["biground"];
        // treasureshownlist is optional; when it is absent, the list already in Saboteur_GameData
        // is kept.
        if (jd.Keys.Contains("treasureshownlist"))
        {
            Saboteur_GameData.Instance().treasureShownList = JsonMapper.ToObject<List<int>>((string)jd["treasureshownlist"]);
        }
        foreach (var pd in Saboteur_GameData.Instance().PlayerDataList)
        {
            Debug.Log("role : " + pd.role);
        }

        

        Saboteur_GameRootControl.Instance().UpdatePlayerUI();
        Saboteur_GameRootControl.Instance().UpdateMaze();
        Saboteur_GameRootControl.Instance().UpdateCardStackCount();
        Saboteur_GameRootControl.Instance().UpdatePlayerScores();
        // Each player index from 0 to PlayerDataList.Count - 1 has its broken tag and role display
        // reset.
        for(int i = 0;i< Saboteur_GameData.Instance().PlayerDataList.Count; i++)
        {
            Saboteur_GameRootControl.Instance().UpdateBrokenTag(i);
            Saboteur_GameRootControl.Instance().ResetRole(i);
        }
        // The big-round animation plays first, then the start animation. Only the start
        // animation's completion releases the queue.
        Saboteur_GameRootControl.Instance().AnimUpdateBigRound(bigRound, () =>
        {
            Saboteur_GameRootControl.Instance().AnimStart(MessageEndCallback);
        });
        
    }
    /// <summary>
    /// 通知前端开始回合，并在这里根据有无自己的回合来区分不同状态和显示状态，如，道具牌高亮显示，摸牌，上交卡牌切换，等等
    /// </summary>
    /// <param name="msg"></param>
    private void PLAYER_RECV_START_TURN(MessageBaseBean msg)
    {
        JsonData jd = JsonMapper.ToObject(msg.body);
        int userId = (int)jd["userid"];
        int index = (int)jd["playerindex"];
        Debug.Log(Saboteur_GameData.Instance().PlayerDataList.Find(p => p.userid == userId).nickName + " 开始行动回合");

        //跳转到下一个玩家操作， 先结束之前的所有操作，并重置积分显示栏
        Saboteur_GameRootControl.Instance().UpdataTurn(index);
        //以下为非自己的行为，可以设置为进行自己的时候就变灰或者降低亮度，
        if (userId != NetManager.Instance().userData.userid)
        {
            // For another player's turn, the local client ends its turn and releases the queue
            // here. In Tutorial mode it falls through instead and runs the own-turn path.
            if(Saboteur_GameData.Instance().runMode != RunMode.Tutorial)
            {
                Saboteur_GameRootControl.Instance().EndTurn();
                MessageEndCallback();
                return;
            }
        }

        //跳转到该玩家操作
        
        Saboteur_GameData.Instance().availableDict = JsonMapper.ToObject<Dictionary<string, List<List<int>>>>((string)jd["availabledict"]);
        // availabledict is parsed only when this client takes the turn, before StartTurn is
        // called.
        Saboteur_GameRootControl.Instance().StartTurn();
        CommonFunc.ShowMessage("请开始回合", 0f, null);
        MessageEndCallback();
    }
    /// <summary>
    /// 进行某玩家进行一个操作回合，目前多种类型之间只考虑串行性，如果可以并行最好
    /// </summary>
    /// <param name="msg"></param>
    private void PLAYER_RECV_ACTION(MessageBaseBean msg)
    {
        String data = msg.body;
        JsonData jd = JsonMapper.ToObject(data);
        int userId = (int)jd["userid"];
        // The round stored here is the value GAME_OVER later passes to the game-over dialog.
        Saboteur_GameData.Instance().gameRound = (int)jd["round"];
        Saboteur_GameData.Instance().cardStackCount = (int)jd["cardstackcount"];
        Debug.Log(Saboteur_GameData.Instance().PlayerDataList.Find(p => p.userid == userId).nickName + " 的行动结果");
        // The whole parsed body goes to RecvAction, with MessageEndCallback handed over as its
        // completion callback.
        Saboteur_GameRootControl.Instance().RecvAction(jd, MessageEndCallback);
    }

    /// <summary>
    /// 展示宝藏正反面，通知寻宝成功的玩家加分
    /// </summary>
    /// <param name="msg"></param>
    private void SHOW_TREASURE(MessageBaseBean msg)
    {
        JsonData jd = JsonMapper.ToObject(msg.body);
        if (jd.Keys.Contains("treasureshownlist"))
        {
            Saboteur_GameData.Instance().treasureShownList = JsonMapper.ToObject<List<int>>((string)jd["treasureshownlist"]);
        }
        //所有宝藏牌的指向，正反面
        Dictionary<string, int> treasuceDict = JsonMapper.ToObject<Dictionary<string, int>>((String)jd["treasuredict"]);
        //所有寻宝玩家的相应index坐标（终点或者路径点）
        Dictionary<string, Stack<int>> passWaydict = JsonMapper.ToObject<Dictionary<string, Stack<int>>>((String)jd["passwaydict"]);
        // The treasure display receives MessageEndCallback, so queued messages wait until it
        // finishes.
        Saboteur_GameRootControl.Instance().ShowTreasure(passWaydict, treasuceDict, MessageEndCallback);
    }

    /// <summary>
    /// 实际上该消息在ShowTreasure内，可以单独拉出来作一些角色加分动画
    /// </summary>
    /// <param name="msg"></param>
    private void SCORE(MessageBaseBean msg)
    {
        JsonData jd = JsonMapper.ToObject(msg.body);
        // The plain int list playerscores drives UpdateAllRole, while playerscoreslist replaces
        // the stored PlayerScores entries.
        List<int> scores = JsonMapper.ToObject<List<int>>((String)jd["playerscores"]);
        Saboteur_GameData.Instance().playerScoresList = JsonMapper.ToObject<List<PlayerScores>>((string)jd["playerscoreslist"]);
        Saboteur_GameRootControl.Instance().UpdateAllRole(scores, MessageEndCallback);
    }

    private void GAME_OVER(MessageBaseBean msg)
    {
        // Here the body is itself the result array, not an object that wraps it.
        List<PlayerGameResult> resultList = JsonMapper.ToObject<List<PlayerGameResult>>(msg.body);
        PlayerGameResult data = resultList.Find(r => r.userid == NetManager.Instance().userData.userid);
        
        
        SABVoiceCtrl.StopBgAudio();
        // A local user with no entry in the results hears the win sound. Otherwise iswin == 1
        // plays win and any other value plays lose.
        if (data == null)
        {
            SABVoiceCtrl.PlayProcessAudio(processAudioType.Win, null);
        }
        else
        {
            if (data.iswin == 1)
            {
                SABVoiceCtrl.PlayProcessAudio(processAudioType.Win, null);
            }
            else
            {
                SABVoiceCtrl.PlayProcessAudio(processAudioType.Lose, null);
            }
        }
        
        // The dialog on the GameRoot canvas gets the online flag and the last round stored by
        // PLAYER_RECV_ACTION.
        bool onlineMode = Saboteur_GameData.Instance().runMode == RunMode.Online;
        int round = Saboteur_GameData.Instance().gameRound;
        
        CommonFunc.ShowGameOverDlg("Canvas/GameRoot", onlineMode, round, resultList, 0, null);
    }
    private void STOPTIME()
    {
        Saboteur_GameRootControl.Instance().StopCountDown();
    }

    private void TIMENUM(MessageBaseBean msg)
    {
        JsonData jd = JsonMapper.ToObject(msg.body);
        int timenum = (int)jd["timenum"];
        int recvUserId = (int)jd["userid"];
        bool isRecover = (int)jd["isrecover"] == 1;
        bool isMine = recvUserId == NetManager.Instance().userData.userid;
        // A recovery countdown is applied only when it targets the local user.
        if (isRecover && !isMine)
        {
            return;
        }
        // Every id except -1000 stops the running countdown first; -1000 starts a new one without
        // stopping the old one.
        if (recvUserId != -1000)
        {
            Saboteur_GameRootControl.Instance().StopCountDown();
        }
        // Ids -1 and -100 run the countdown for the local user; any other id runs it for that id.
        // For example, userid -1 with timenum 30 gives StartCountDown(30, local user id).
        if(recvUserId != -1 && recvUserId != -100)
        {
            Saboteur_GameRootControl.Instance().StartCountDown(timenum, recvUserId);
        }
        else
        {
            Saboteur_GameRootControl.Instance().StartCountDown(timenum, NetManager.Instance().userData.userid);
        }
    }

    /// <summary>
    /// Holds messages that arrive while one is executing. RecvMessageInGame fills it and
    /// MessageEndCallback drains it one message per call.
    /// </summary>
    Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();

    public override void RefreshMembersInRoom()
    {
        Saboteur_GameRootControl.Instance().RefreshOffline();
    }

    /// <summary>
    /// Parses the same state fields as START but redraws without animation. Hand cards and roles
    /// are refreshed directly, and the big round is set without its animation.
    /// </summary>
    private void RecoverData(MessageBaseBean msg, bool v)
    {
        Debug.Log("<color=#ff0000ff>" + "断线重连" + "</color>");
        JsonData jd = JsonMapper.ToObject(msg.body);
        Saboteur_GameData.Instance().PlayerDataList = JsonMapper.ToObject<List<Saboteur.PlayerData>>((string)jd["playerdatalist"]);
        Saboteur_GameData.Instance().mapInfo = JsonMapper.ToObject<Dictionary<string, int>>((string)jd["mapinfo"]);
        Saboteur_GameData.Instance().playerScoresList = JsonMapper.ToObject<List<PlayerScores>>((string)jd["playerscoreslist"]);
        Saboteur_GameData.Instance().cardStackCount = (int)jd["cardstackcount"];
        int bigRound = Saboteur_GameData.Instance().bigRound = (int)jd["biground"];
        if (jd.Keys.Contains("treasureshownlist"))
        {
            Saboteur_GameData.Instance().treasureShownList = JsonMapper.ToObject<List<int>>((string)jd["treasureshownlist"]);
        }
        Saboteur_GameRootControl.Instance().UpdatePlayerUI();
        Saboteur_GameRootControl.Instance().UpdateMaze();
        Saboteur_GameRootControl.Instance().UpdateHandCard();
        Saboteur_GameRootControl.Instance().UpdateRole();
        Saboteur_GameRootControl.Instance().UpdateCardStackCount();
        Saboteur_GameRootControl.Instance().UpdatePlayerScores();
        Saboteur_GameRootControl.Instance().UpdateBigRound(bigRound);
        // nowactionindex is compared with myIndex to decide whether the local client resumes its
        // own turn; availabledict is parsed only in that case.
        int index = (int)jd["nowactionindex"];
        Saboteur_GameRootControl.Instance().UpdataTurn(index);
        //以下为非自己的行为，可以设置为进行自己的时候就变灰或者降低亮度，
        if (index != Saboteur_GameData.Instance().myIndex)
        {
            Saboteur_GameRootControl.Instance().EndTurn();
        }
        else
        {
            Saboteur_GameData.Instance().availableDict = JsonMapper.ToObject<Dictionary<string, List<List<int>>>>((string)jd["availabledict"]);
            Saboteur_GameRootControl.Instance().StartTurn();
        }

        

    }
}
