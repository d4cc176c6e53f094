/*
 * Turns in-game server messages into UI, audio and voice-chat changes for the MillionsOfDollars
 * game, using the shared MillionsOfDollars_Data singleton as game state and
 * MillionsOfDollars_GameRootControl for the UI. Countdown messages are handled at once. Every
 * other message goes through a one-at-a-time queue: ExecuteMessage dispatches by code, and each
 * handler must call MessageEndCallback, directly or from an animation or audio callback, before
 * the next queued message starts. DataSync rebuilds the whole state from a snapshot through
 * RecoverData. The static ResetBeforeLoadMOD picks Online or Watch mode from the room member list
 * before the game loads.
 */
using LitJson;
using System;
using System.Collections.Generic;
using MillionsOfDollars;
using UnityEngine;
/// <summary>
/// 接收服务器消息，并作相应处理
/// 注意：这里会收到所有服务器的命令，也会收到所有同学的聊天
/// </summary>
public class NetRecvMsgMillionsOfDollars : NetRecvMsgBase
{
    /// <summary>
    /// gamevoice控制器
    /// </summary>
    private MillionsOfDollars_GVoiceControl modVoiceCtrl;

    /// <summary>
    /// gamevoice控制器
    /// </summary>
    private MillionsOfDollars_GVoiceControl MODVoiceCtrl
    {
        // The lookup result is returned but not stored here; only the setter fills the field,
        // which DataSync and RecvMessageInGame do.
        get { return modVoiceCtrl != null ? modVoiceCtrl : GameObject.Find("Canvas/GameRoot").GetComponent<MillionsOfDollars_GVoiceControl>(); }
        set { modVoiceCtrl = value; }
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // Fills the voice controller before RecoverData uses it for the mic and speaker.
        if (MODVoiceCtrl == null)
        {
            MODVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<MillionsOfDollars_GVoiceControl>();
        }
        // Passes false as isPlayAudio.
        RecoverData(msg, false);
    }

    public override void GameSceneLoadComplete()
    {

    }

    //接收礼物
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        // A null gift is ignored without playing any animation.
        if (receiveGiftData == null)
        {
            return;
        }
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            ////如果是自己发的礼物，播放动画收到的动画
            MillionsOfDollars_GameRootControl.Instance().StartModSendGiftAnim(receiveGiftData);
        }
        else
        {
            ////如果是他人发的礼物，播放归位金币动画
            MillionsOfDollars_GameRootControl.Instance().PlayModGiftAnim(receiveGiftData);
        }
    }

    /// <summary>
    /// Holds messages that arrive while another message is still running; MessageEndCallback drains
    /// them in arrival order.
    /// </summary>
    private Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (MODVoiceCtrl == null)
        {
            MODVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<MillionsOfDollars_GVoiceControl>();
        }
        // TIME_NUM and STOPTIME skip the queue, so countdowns update even while a long animation
        // holds up other messages.
        if (msg.code == (int)ServerCode.TIME_NUM)
        {
            TIMENUM(msg);
            return;
        }
        if (msg.code == (int)ServerCode.STOPTIME)
        {
            STOPTIME();
            return;
        }
        if (!bmessageIsExecutting)
        {
            ExecuteMessage(msg);
        }
        else
        {
            // Only the most recent message runs at a time; later ones wait here until
            // MessageEndCallback.
            messageQueue.Enqueue(msg);
            // The check runs on each enqueue. With 9 or more waiting, RequestRecoverData is called
            // every time, and the message stays queued either way.
            if (messageQueue.Count > 8)
            {
                RequestRecoverData();
            }
        }
    }

    /// <summary>
    /// True from ExecuteMessage until the handler calls MessageEndCallback; while true,
    /// RecvMessageInGame queues instead of running.
    /// </summary>
    private bool bmessageIsExecutting = false;
    /// <summary>
    /// Code of the message now running, kept only for the start and end log lines.
    /// </summary>
    private int code = 0;
    /// <summary>
    /// Runs at most one queued message per call. If that handler also ends synchronously, it calls
    /// back in here, so a run of synchronous messages drains recursively on one call stack.
    /// </summary>
    public void MessageEndCallback()
    {
        Debug.Log("end " + code.ToString());
        // Must be cleared before dequeuing, because ExecuteMessage sets it again for the next
        // message.
        bmessageIsExecutting = false;
        if (messageQueue.Count != 0)
        {
            MessageBaseBean msg = messageQueue.Dequeue();
            ExecuteMessage(msg);
        }
    }

    private void RequestRecoverData()
    {
    }

    /// <summary>
    /// 执行消息，里面的每条都要调用MessageEndCallback执行下一条
    /// </summary>
    /// <param name="msg"></param>
    public void ExecuteMessage(MessageBaseBean msg)
    {
        code = msg.code;
        Debug.Log("start " + code.ToString());
        bmessageIsExecutting = true;
        switch (msg.code)
        {
            case (int)ServerCode.GAME_START:
                START(msg);
                break;
            // A RECOVER_GAME message is handled by START, not by RecoverData.
            case (int)ServerCode.RECOVER_GAME:
                START(msg);
                break;
            case (int)ServerCode.CHOOSE_ROLE_START:
                CHOOSE_ROLE_START(msg);
                break;
            case (int)ServerCode.CHOOSE_ROLE_RESULT:
                CHOOSE_ROLE_RESULT(msg);
                break;
            case (int)ServerCode.DISCUSS_START:
                DISCUSS_START(msg);
                break;
            case (int)ServerCode.DEAL_RECV:
                DEAL_RECV(msg);
                break;
            case (int)ServerCode.THREATEN_RECV:
                THREATEN_RECV(msg);
                break;
            case (int)ServerCode.ACTION_RECV:
                ACTION_RECV(msg);
                break;
            case (int)ServerCode.ROUND_RESULT:
                ROUNDRESULT(msg);
                break;
            case (int)ServerCode.DECLARE_ROLE_RECV:
                DECLARE_ROLE_RECV(msg);
                break;
            case (int)ServerCode.DECLARE_ATTITUDE_RECV:
                DECLARE_ATTITUDE_RECV(msg);
                break;
            case (int)ServerCode.ROB_GAOMIZHE_RECV:
                ROB_GAOMIZHE_RECV(msg);
                break;
            case (int)ServerCode.ROB_GAOMIZHE_RESULT:
                ROB_GAOMIZHE_RESULT(msg);
                break;
            case (int)ServerCode.ROB_RECV:
                ROB_RECV(msg);
                break;
            case (int)ServerCode.GAME_OVER:
                GAME_OVER(msg);
                break;
            default:
                // Unknown codes finish at once, so they do not block the queue.
                MessageEndCallback();
                break;
        }
    }

    /// <summary>
    /// Rebuilds the full local state from a snapshot body. JSON fields that hold lists or objects
    /// arrive as strings and are parsed a second time with JsonMapper.
    /// </summary>
    private void RecoverData(MessageBaseBean msg, bool isPlayAudio = true)
    {
        Debug.Log("<color=#ff0000ff>断线重连</color>");
        JsonData data = JsonMapper.ToObject(msg.body);
        MillionsOfDollars_Data.Instance().gameRound = (int)data["round"];
        MillionsOfDollars_Data.Instance().roundTargetData = JsonMapper.ToObject<RoundTargetData>((string)data["roundtarget"]);
        // The same list is kept in the singleton and in players, so later changes to
        // players[myIndex] come from that shared list.
        List<MillionsOfDollars.PlayerData> players = MillionsOfDollars_Data.Instance().playerDataList = JsonMapper.ToObject<List<MillionsOfDollars.PlayerData>>((string)data["playerdatalist"]);
        MillionsOfDollars_Data.Instance().playerCount = MillionsOfDollars_Data.Instance().playerDataList.Count;
        // FindIndex gives -1 when the own userid is not in the list. The Online path below indexes
        // players with myIndex, so it needs the local user to be present.
        int myIndex = MillionsOfDollars_Data.Instance().myIndex = MillionsOfDollars_Data.Instance().playerDataList.FindIndex((MillionsOfDollars.PlayerData p) => { return p.userid == NetManager.Instance().userData.userid; });
        int gameState = MillionsOfDollars_Data.Instance().gameState = (int)data["state"];
        // Player seats are rebuilt after playerDataList and myIndex are set, because Init and
        // UpdateUI read them.
        MillionsOfDollars_GameRootControl.Instance().playerRoot.GetComponent<MillionsOfDollars_PlayerRootControl>().Init();
        // randomroles is optional in the snapshot; without it the earlier randomRoles value is
        // kept.
        if (data.Keys.Contains("randomroles"))
        {
            MillionsOfDollars_Data.Instance().randomRoles = JsonMapper.ToObject<List<int>>((string)data["randomroles"]);
        }

        MillionsOfDollars_GameRootControl.Instance().UpdateUI();
        // Outside Online mode, the user only gets the speaker and the message ends here, with no
        // role panels or mic.
        if (MillionsOfDollars_Data.Instance().runMode != RunMode.Online)
        {
            MODVoiceCtrl.OpenSpeaker();
            MessageEndCallback();
            return;
        }
        switch (gameState)
        {
            case (int)GameState.COUNT_ROLE:
                {
                    bool needChooseRole = (bool)data["chooserole"];
                    MillionsOfDollars.PlayerData playerData = players[myIndex];
                    // The role panel is reopened only when the server still wants a choice and
                    // this player has not chosen, for example after reconnecting mid-choice.
                    if (!playerData.chooseRole && needChooseRole)
                    {
                        List<int> enableRoleList = MillionsOfDollars_Data.Instance().enableRoleList = JsonMapper.ToObject<List<int>>((string)data["enablerolelist"]);
                        MillionsOfDollars_GameRootControl.Instance().ShowChooseRolePanel(enableRoleList);
                        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("请选择任务角色");
                    }
                    else
                    {
                        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("请等待其他玩家选择任务角色");
                    }
                }
                break;
            case (int)GameState.ROB:
                {
                    bool needKickRole = (bool)data["kickrole"];
                    MillionsOfDollars.PlayerData playerData = players[myIndex];
                    if (needKickRole)
                    {
                        // The kick panel is shown only to a player with role value 1 who is not
                        // out, and only when the snapshot's kickrole flag is set.
                        if (playerData.role == 1 && !playerData.isOut)
                        {
                            MillionsOfDollars_GameRootControl.Instance().ShowChooseKickPanel(MillionsOfDollars_Data.Instance().randomRoles);
                        }
                    }
                }
                break;
        }
        //逻辑
        int playerState = players[myIndex].playerState;
        if (MillionsOfDollars_Data.Instance().gameState == (int)GameState.DISCUSS)
        {
            if (playerState == (int)PlayerState.SPEAK || playerState == (int)PlayerState.INSISIT)
            {
                MODVoiceCtrl.OpenMic();
            }
            else
            {
                MODVoiceCtrl.CloseMic();
            }
        }
        else
        {
            MODVoiceCtrl.CloseMic();
        }
        // The speaker is opened in every Online case, whatever the mic state.
        MODVoiceCtrl.OpenSpeaker();
        MessageEndCallback();
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    /// <param name="msg"></param>
    private void START(MessageBaseBean msg, bool isPlayAudio = true)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        MillionsOfDollars_Data.Instance().gameRound = (int)data["round"];
        MillionsOfDollars_Data.Instance().roundTargetData = JsonMapper.ToObject<RoundTargetData>((string)data["roundtarget"]);
        MillionsOfDollars_Data.Instance().playerDataList = JsonMapper.ToObject<List<MillionsOfDollars.PlayerData>>((string)data["playerdatalist"]);
        // enablerolelist is optional; when it is missing, the earlier list is kept.
        if (data.Keys.Contains("enablerolelist"))
        {
            MillionsOfDollars_Data.Instance().enableRoleList = JsonMapper.ToObject<List<int>>((string)data["enablerolelist"]);
        }
        MillionsOfDollars_Data.Instance().playerCount = MillionsOfDollars_Data.Instance().playerDataList.Count;
        MillionsOfDollars_Data.Instance().myIndex = MillionsOfDollars_Data.Instance().playerDataList.FindIndex((MillionsOfDollars.PlayerData p) => { return p.userid == NetManager.Instance().userData.userid; });
        MillionsOfDollars_Data.Instance().gameState = (int)data["state"];
        if (MillionsOfDollars_Data.Instance().gameRound != 1)
        {
            MODVoiceCtrl.StopBgAudio();
            MODVoiceCtrl.PlayProcessAudio(processAudioType.StartNewRound);
            // The first action rebuilds seats and UI during the effect. The second sets the title
            // and calls MessageEndCallback, so queued messages wait until the effect has finished.
            OverTurnEffect.StartOverTurnEffect(new Action(() =>
            {
                MillionsOfDollars_GameRootControl.Instance().playerRoot.GetComponent<MillionsOfDollars_PlayerRootControl>().Init();
                MillionsOfDollars_GameRootControl.Instance().UpdateUI();
            }), new Action(() =>
            {
                MillionsOfDollars_GameRootControl.Instance().ChangeTitle("生辰纲已出现，请各路势力确认生辰纲信息");
                MODVoiceCtrl.PlayProcessAudio(processAudioType.Start);
                MessageEndCallback();
            }));
            return;
        }
        MillionsOfDollars_GameRootControl.Instance().playerRoot.GetComponent<MillionsOfDollars_PlayerRootControl>().Init();
        MillionsOfDollars_GameRootControl.Instance().UpdateUI();
        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("生辰纲已出现，请各路势力确认生辰纲信息");
        MODVoiceCtrl.PlayProcessAudio(processAudioType.Start);
        MODVoiceCtrl.PlayerBgAudio(bgAudioType.Start);
        MessageEndCallback();
    }

    /// <summary>
    /// 选择角色
    /// </summary>
    /// <param name="msg"></param>
    private void CHOOSE_ROLE_START(MessageBaseBean msg)
    {
        MillionsOfDollars_GameRootControl.Instance().ActiveInput(true);
        MillionsOfDollars_GameRootControl.Instance().StopCountDown();
        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("请各方势力选择己方要上场的好汉");
        MODVoiceCtrl.PlayProcessAudio(processAudioType.ChooseRole);
        //如果我是旁观，不弹出选择任务窗口
        if (NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) == -1)
        {
            MessageEndCallback();
            return;
        }
        JsonData data = JsonMapper.ToObject(msg.body);
        List<int> enableRoleList = MillionsOfDollars_Data.Instance().enableRoleList = JsonMapper.ToObject<List<int>>((string)data["enablerolelist"]);
        MillionsOfDollars_GameRootControl.Instance().ShowChooseRolePanel(enableRoleList);
        MessageEndCallback();
    }

    /// <summary>
    /// 选择角色结果
    /// </summary>
    /// <param name="msg"></param>
    private void CHOOSE_ROLE_RESULT(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        bool isAutoAction = (bool)data["isautoaction"];
        int index = (int)data["index"];
        if (isAutoAction)
        {
            MillionsOfDollars_GameRootControl.Instance().HideChooseRolePanel();
        }
        //只刷新自己的角色
        if (index == MillionsOfDollars_Data.Instance().myIndex)
        {
            int role = (int)data["role"];
            MillionsOfDollars_Data.Instance().playerDataList[index].role = role;
            MillionsOfDollars_GameRootControl.Instance().AnimUpdatePlayerRole(index, role);
        }
        MillionsOfDollars_GameRootControl.Instance().ShowChooseRoleResult(index, MessageEndCallback);
    }

    /// <summary>
    /// 讨论开始
    /// </summary>
    /// <param name="msg"></param>
    private void DISCUSS_START(MessageBaseBean msg)
    {
        MillionsOfDollars_GameRootControl.Instance().ActiveInput(true);
        JsonData data = JsonMapper.ToObject(msg.body);
        MillionsOfDollars_Data.Instance().gameState = (int)data["state"];
        List<int> playerdollars = JsonMapper.ToObject<List<int>>((string)data["playerdollars"]);
        List<int> randomRoles = JsonMapper.ToObject<List<int>>((string)data["randomroles"]);
        int ticket = (int)data["ticket"];
        MillionsOfDollars_Data.Instance().randomRoles = randomRoles;
        MillionsOfDollars_GameRootControl.Instance().AnimShowRandomRoles(new Action(() =>
        {
            MillionsOfDollars_GameRootControl.Instance().ChangeTitle("谈判阶段，请各方势力在限定时间内进行谈判");
            MODVoiceCtrl.PlayProcessAudio(processAudioType.StartSpeak, new Action(() =>
            {
                MillionsOfDollars_GameRootControl.Instance().UpdateAllPlayerDollars(playerdollars, ticket);
                MODVoiceCtrl.StopBgAudio();
                // Spectators hear no voice chat: only room members get mic and speaker opened.
                if (NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
                {
                    MODVoiceCtrl.OpenMic();
                    MODVoiceCtrl.OpenSpeaker();
                }
                MillionsOfDollars_GameRootControl.Instance().UpdateButtons();
                MessageEndCallback();
            }));
        }));
    }

    /// <summary>
    /// 给
    /// </summary>
    /// <param name="msg"></param>
    private void DEAL_RECV(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        int toIndex = (int)data["toindex"];
        int index = (int)data["index"];
        int dealnum = (int)data["dealnum"];
        List<int> playerDollarsList = JsonMapper.ToObject<List<int>>((string)data["playerdollarslist"]);
        //index -> toindex
        MillionsOfDollars_GameRootControl.Instance().DealAnim(index, toIndex, () =>
        {
            MillionsOfDollars_GameRootControl.Instance().UpdateAllPlayerDollars(playerDollarsList, dealnum);
            if (MillionsOfDollars_Data.Instance().myIndex == toIndex)
            {
                MillionsOfDollars_GameRootControl.Instance().ShowRecvDeal(index, dealnum);
                MODVoiceCtrl.PlayProcessAudio(processAudioType.Deal);
            }
        });
        // This ends the message right after the animation starts, not in its callback. The next
        // queued message can run while the deal animation is still playing.
        MessageEndCallback();
    }

    /// <summary>
    /// 威胁
    /// </summary>
    /// <param name="msg"></param>
    private void THREATEN_RECV(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        bool isSuccess = (bool)data["issuccess"];
        int index = (int)data["index"];
        if (isSuccess)
        {
            int toIndex = (int)data["toindex"];
            //全部人提示谁去威胁了谁
            //威胁我的人看到威胁的结果
            //我威胁的人看到谁威胁了自己
            if (MillionsOfDollars_Data.Instance().myIndex == toIndex)
            {
                //我被威胁
                CommonFunc.ShowMessage(string.Format("{0}号玩家偷看了你的底牌", index + 1));
                MODVoiceCtrl.PlayProcessAudio(processAudioType.Threaten);
            }
            else if (MillionsOfDollars_Data.Instance().myIndex == index)
            {
                //我成功威胁
                int role = (int)data["role"];
                MillionsOfDollars_GameRootControl.Instance().ShowThreatenResult(toIndex, role);
                MODVoiceCtrl.PlayProcessAudio(processAudioType.Threaten);
            }
            else
            {
                //其他人威胁了别人
                CommonFunc.ShowMessage(string.Format("{0}号玩家偷看{1}号玩家的底牌", index + 1, toIndex + 1));
            }
            // The actor's remaining card count is updated for every viewer, not only the actor.
            int threatenCardCount = (int)data["threatenCardCount"];
            MillionsOfDollars_GameRootControl.Instance().UpdatePlayerThreatenCardCount(index, threatenCardCount);
        }
        else
        {
            // A failed attempt is reported only to the actor; other clients show nothing.
            if (MillionsOfDollars_Data.Instance().myIndex == index)
            {
                CommonFunc.ShowMessage("你的威胁卡不足");
            }
        }
        MessageEndCallback();
    }

    /// <summary>
    /// 玩家状态更新
    /// </summary>
    /// <param name="msg"></param>
    private void ACTION_RECV(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        int index = (int)data["index"];
        int playerState = (int)data["playerstate"];
        int ticket = (int)data["ticket"];
        MillionsOfDollars_Data.Instance().playerDataList[index].playerState = playerState;
        if (playerState == (int)PlayerState.OUT)
        {
            // isOut is only ever set to true here; other states leave it as it was.
            MillionsOfDollars_Data.Instance().playerDataList[index].isOut = true;
        }
        MillionsOfDollars_GameRootControl.Instance().UpdateButtons();

        MillionsOfDollars_GameRootControl.Instance().UpdatePlayerState(index, playerState);
        // When restoreticket is set, that one seat's dollars are redrawn from ticket and dollars.
        if ((bool)data["restoreticket"])
        {
            int newDollars = (int)data["dollars"];
            MillionsOfDollars_GameRootControl.Instance().UpdateOnePlayerDollars(index, ticket, newDollars, true);
        }
        // Click sounds play only on the acting player's own client.
        if (index == MillionsOfDollars_Data.Instance().myIndex)
        {
            if (playerState == (int)PlayerState.OUT)
            {
                MODVoiceCtrl.PlayClickAudio(clickAudioType.Quit);
            }
            else if (playerState == (int)PlayerState.INSISIT)
            {
                MODVoiceCtrl.PlayClickAudio(clickAudioType.Insisit);
            }
        }
        MessageEndCallback();
    }

    /// <summary>
    /// 玩家声明角色
    /// </summary>
    /// <param name="msg"></param>
    private void DECLARE_ROLE_RECV(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        int index = (int)data["index"];
        int role = (int)data["role"];
        MillionsOfDollars_GameRootControl.Instance().UpdateDeclareRole(index, role);
        MessageEndCallback();
    }

    /// <summary>
    /// 玩家态度更新
    /// </summary>
    /// <param name="msg"></param>
    private void DECLARE_ATTITUDE_RECV(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        int index = (int)data["index"];
        int attitude = (int)data["attitude"];
        MillionsOfDollars_GameRootControl.Instance().UpdateDeclareAttitude(index, attitude);
        MessageEndCallback();
    }

    /// <summary>
    /// 开始抢劫，通知告密者做选择
    /// </summary>
    /// <param name="msg"></param>
    private void ROB_GAOMIZHE_RECV(MessageBaseBean msg)
    {
        MillionsOfDollars_GameRootControl.Instance().ActiveInput(true);
        JsonData data = JsonMapper.ToObject(msg.body);
        bool needKick = (bool)data["needkick"];
        MillionsOfDollars_Data.Instance().gameState = (int)data["state"];
        if (NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
        {
            MODVoiceCtrl.CloseMic();
            MODVoiceCtrl.CloseSpeaker();
            MillionsOfDollars_GameRootControl.Instance().ResetUIForStartRob();
            MillionsOfDollars_GameRootControl.Instance().UpdateButtons();
            MODVoiceCtrl.PlayProcessAudio(processAudioType.EndSpeak);
        }
        // When needkick is true, the list must hold at least one seat, because element 0 is read
        // without a check.
        List<int> gaomizheList = JsonMapper.ToObject<List<int>>((string)data["gaomizhe"]);
        if (needKick)
        {
            if (gaomizheList[0] == MillionsOfDollars_Data.Instance().myIndex)
            {
                List<int> randomRoles = JsonMapper.ToObject<List<int>>((string)data["randomroles"]);
                // The panel gets MessageEndCallback, so this client's queue waits until the choice
                // is made.
                MillionsOfDollars_GameRootControl.Instance().ShowChooseKickPanel(randomRoles, MessageEndCallback);
            }
            else
            {
                MillionsOfDollars_GameRootControl.Instance().ChangeTitle("等待告密者踢人");
                MessageEndCallback();
            }
        }
        else
        {
            // With no kick pending and an empty list, there is nothing to animate, so the message
            // ends at once.
            if (gaomizheList.Count > 0)
            {
                MillionsOfDollars_GameRootControl.Instance().KickPlayer(gaomizheList, 1, MessageEndCallback, false, false);
            }
            else
            {
                MessageEndCallback();
            }
        }
    }

    /// <summary>
    /// 告密者选择结果
    /// </summary>
    /// <param name="msg"></param>
    private void ROB_GAOMIZHE_RESULT(MessageBaseBean msg)
    {
        MillionsOfDollars_GameRootControl.Instance().ActiveInput(true);
        JsonData data = JsonMapper.ToObject(msg.body);
        int role = (int)data["role"];
        List<int> kickList = JsonMapper.ToObject<List<int>>((string)data["kicklist"]);
        MillionsOfDollars_GameRootControl.Instance().HideChooseKickPanel();
        // KickPlayer ends the message through MessageEndCallback.
        MillionsOfDollars_GameRootControl.Instance().KickPlayer(kickList, role, MessageEndCallback, kickList.Count == 0 ? true : false, true);
    }

    /// <summary>
    /// 抢劫消息
    /// </summary>
    /// <param name="msg"></param>
    private void ROB_RECV(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        bool kickbaotu = (bool)data["kickbaotu"];
        List<int> baotulist = JsonMapper.ToObject<List<int>>((string)data["baotulist"]);
        // Dollar totals are changed before the first kick animation. baotudollars is read in step
        // with baotulist, so it must be at least as long.
        if (kickbaotu)
        {
            int ticket = (int)data["ticket"];
            List<int> baotudollars = JsonMapper.ToObject<List<int>>((string)data["baotudollars"]);

            for (int i = 0; i < baotulist.Count; i++)
            {
                MillionsOfDollars_GameRootControl.Instance().UpdateOnePlayerDollars(baotulist[i], ticket, baotudollars[i], true);
            }
        }
        MillionsOfDollars_GameRootControl.Instance().KickPlayer(baotulist, 2, () =>
        {
            // Later lists and flags are read from the captured data inside each callback, only
            // when that step is reached.
            bool kicksiji = (bool)data["kicksiji"];
            List<int> sijilist = JsonMapper.ToObject<List<int>>((string)data["sijilist"]);
            MillionsOfDollars_GameRootControl.Instance().KickPlayer(sijilist, 3, () =>
            {
                bool kickegun = (bool)data["kickegun"];
                List<int> egunlist = JsonMapper.ToObject<List<int>>((string)data["egunlist"]);
                MillionsOfDollars_GameRootControl.Instance().KickPlayer(egunlist, 4, () =>
                {
                    bool kickmoushi = (bool)data["kickmoushi"];
                    List<int> moushilist = JsonMapper.ToObject<List<int>>((string)data["moushilist"]);
                    MillionsOfDollars_GameRootControl.Instance().KickPlayer(moushilist, 5, () =>
                    {
                        List<MillionsOfDollars.PlayerData> robList = JsonMapper.ToObject<List<MillionsOfDollars.PlayerData>>((string)data["roblist"]);
                        if (robList.Count > 0)
                        {
                            for (int i = 0; i < robList.Count; i++)
                            {
                                // Every revealed seat except the local player's is animated; the
                                // local role is already known on this client.
                                if (robList[i].seatNum != MillionsOfDollars_Data.Instance().myIndex)
                                {
                                    MillionsOfDollars_GameRootControl.Instance().AnimUpdatePlayerRole(robList[i].seatNum, robList[i].role);
                                }
                            }
                        }
                        List<MillionsOfDollars.PlayerData> quitList = JsonMapper.ToObject<List<MillionsOfDollars.PlayerData>>((string)data["quitlist"]);
                        if (quitList.Count > 0)
                        {
                            for (int i = 0; i < quitList.Count; i++)
                            {
                                if (quitList[i].seatNum != MillionsOfDollars_Data.Instance().myIndex)
                                {
                                    MillionsOfDollars_GameRootControl.Instance().AnimUpdatePlayerRole(quitList[i].seatNum, quitList[i].role);
                                }
                            }
                        }
                        // Known success values are 0, 1 and 2; any other value only changes
                        // nothing in the title. Value 1 reads robList[0], so it needs a non-empty
                        // roblist.
                        int success = (int)data["success"];
                        switch (success)
                        {
                            case 0:
                                MillionsOfDollars_GameRootControl.Instance().ChangeTitle("抢劫人数不足,抢劫失败");
                                MODVoiceCtrl.PlayProcessAudio(processAudioType.RobFail);
                                break;
                            case 1:
                                MillionsOfDollars.PlayerData player = robList[0];
                                int ticket = player.dollars;
                                int dollars = player.deltaDollars;
                                int index = player.seatNum;
                                MillionsOfDollars_GameRootControl.Instance().UpdateOnePlayerDollars(index, dollars, ticket, true);
                                MillionsOfDollars_GameRootControl.Instance().ChangeTitle("当前场面只留下白日鼠，白日鼠损失300万");
                                MODVoiceCtrl.PlayProcessAudio(processAudioType.RobFail);
                                break;
                            case 2:
                                // Concatenation treats the starting null as empty, so seats 0 and
                                // 2 give "1 3 " before formatting.
                                string res = null;
                                foreach (MillionsOfDollars.PlayerData p in robList)
                                {
                                    res += (p.seatNum + 1).ToString() + " ";
                                }
                                MillionsOfDollars_GameRootControl.Instance().ChangeTitle(string.Format("{0}号玩家进行抢劫", res));
                                break;
                            default:
                                break;
                        }
                        // The message ends only after Delayfinish, so the outcome title stays up
                        // before the next queued message.
                        MillionsOfDollars_GameRootControl.Instance().Delayfinish(MessageEndCallback);
                    }, !kickmoushi, false);
                }, !kickegun, false);
            }, !kicksiji, false);
        }, !kickbaotu, false);

    }

    /// <summary>
    /// 一轮的结果
    /// </summary>
    /// <param name="msg"></param>
    private void ROUNDRESULT(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("开始分赃");
        MillionsOfDollars_GameRootControl.Instance().RoundEnd(data, MessageEndCallback);
    }

    private void FLUSH_PLAYER(MessageBaseBean msg)
    {

    }

    /// <summary>
    /// 游戏彻底结束
    /// </summary>
    /// <param name="msg"></param>
    private void GAME_OVER(MessageBaseBean msg)
    {
        MODVoiceCtrl.CloseMic();
        MODVoiceCtrl.CloseSpeaker();
        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("游戏结束");
        List<PlayerGameResult> gameResultList = JsonMapper.ToObject<List<PlayerGameResult>>(msg.body);
        // Find gives null when the local user has no result row, which is the spectator case
        // below.
        PlayerGameResult myResult = gameResultList.Find((PlayerGameResult r) => r.userid == NetManager.Instance().userData.userid);
        //旁观播放胜利音效
        if (myResult == null)
        {
            MODVoiceCtrl.PlayerBgAudio(bgAudioType.Win);
        }
        else
        {
            // Only iswin == 1 counts as a win; any other value plays the lose audio.
            if (myResult.iswin == 1)
            {
                MODVoiceCtrl.PlayerBgAudio(bgAudioType.Win);
            }
            else
            {
                MODVoiceCtrl.PlayerBgAudio(bgAudioType.Lose);
            }
        }
        bool isOnline = MillionsOfDollars_Data.Instance().runMode == RunMode.Online;
        // The current round number is passed as the dialog's pageNum.
        int pageNum = MillionsOfDollars_Data.Instance().gameRound;
        CommonFunc.ShowGameOverDlg("Canvas/GameRoot", isOnline, pageNum, gameResultList);
        MessageEndCallback();
    }

    /// <summary>
    /// 提示消息
    /// </summary>
    /// <param name="msg"></param>
    private void GAMEMSG(MessageBaseBean msg)
    {
        // Only ends the message; the body is not read.
        MessageEndCallback();
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    /// <param name="msg"></param>
    private void TIMENUM(MessageBaseBean msg)
    {
        if (!msg.fromserver)
        {
            return;
        }
        JsonData data = JsonMapper.ToObject(msg.body);
        int timenum = (int)data["timenum"];
        int userid = (int)data["userid"];
        // Ids of 1 or less always pass this check, as do ids equal to the own userid.
        if (userid > 1 && userid != NetManager.Instance().userData.userid)
        {
            return;
        }
        // Only -1000 keeps a running countdown going. Every other id that passes stops it first.
        if (userid != -1000)
        {
            MillionsOfDollars_GameRootControl.Instance().StopCountDown();
        }
        // -1 and -100 start the countdown under the local user's id; any other id, -1000 included,
        // is passed through. For example, userid -1 stops the current countdown and starts timenum
        // for the own id.
        if ((userid != -1 && userid != -100))
        {
            MillionsOfDollars_GameRootControl.Instance().StartCountDown(timenum, userid);
        }
        else
        {
            MillionsOfDollars_GameRootControl.Instance().StartCountDown(timenum, NetManager.Instance().userData.userid);
        }
    }

    private void STOPTIME()
    {
        MillionsOfDollars_GameRootControl.Instance().StopCountDown();
    }

    public override void RefreshMembersInRoom()
    {
        // Any change in room membership refreshes the offline markers on seats.
        MillionsOfDollars_GameRootControl.Instance().RefreshOffline();
    }

    #region 静态方法

    /// <summary>
    /// Must run before the game loads so the mode is set before UI setup. An empty or null member
    /// list, or one without the local user, means Watch; otherwise Online. The game-mode init runs
    /// only when Instance() evaluates true in the condition.
    /// </summary>
    internal static void ResetBeforeLoadMOD()
    {
        List<RoomMemberData> members = NetManager.Instance().userData.roomMemberDataList;
        if (members == null || members.Count == 0)
        {
            MillionsOfDollars_Data.Instance().runMode = RunMode.Watch;
        }
        else if (members.FindIndex(d => d.userid == NetManager.Instance().userData.userid) == -1)
        {
            MillionsOfDollars_Data.Instance().runMode = RunMode.Watch;
        }
        else
        {
            MillionsOfDollars_Data.Instance().runMode = RunMode.Online;
        }
        if (MillionsOfDollars_GameRootControl.Instance())
        {
            MillionsOfDollars_GameRootControl.Instance().InitGameMode();
        }
    }

    #endregion
}
