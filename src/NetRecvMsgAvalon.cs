/*
 * Turns in-game server messages for the Avalon room into UI, audio and microphone changes, and
 * runs them strictly one at a time. RecvMessageInGame either runs a message through ExecuteMessage
 * or queues it while another is still running. Every handler must end by calling
 * MessageEndCallback, either directly or from an audio or animation callback; that call clears the
 * busy flag and starts the next queued message. Full snapshots from DataSync or code 1320 rebuild
 * the table through START, and MapperActionResult copies past mission rounds into the shared
 * Avalon_Data singleton. Countdown messages (code 1314) skip the queue entirely.
 */
using UnityEngine;
using System.Collections.Generic;
using Avalon;
using System;
using LitJson;

public class NetRecvMsgAvalon : NetRecvMsgBase {

    /// <summary>
    /// Backing field for AvalonVoiceCtrl; while it is null, each read of the property performs a
    /// fresh scene lookup.
    /// </summary>
    private Avalon_GVoiceControl avalonVoiceCtrl;
    /// <summary>
    /// Messages that arrived while another message was still executing, replayed in arrival order
    /// by MessageEndCallback.
    /// </summary>
    private Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();
    private Avalon_GVoiceControl AvalonVoiceCtrl
    {
        // Returns the stored controller if there is one, otherwise the Avalon_GVoiceControl found
        // on Canvas/GameRoot; that lookup result is returned but not stored.
        get
        {
            if (avalonVoiceCtrl != null)
            {
                return avalonVoiceCtrl;
            }
            return GameObject.Find("Canvas/GameRoot").GetComponent<Avalon.Avalon_GVoiceControl>();
        }
        set
        {
            avalonVoiceCtrl = value;
        }

    }

    /// <summary>
    /// Applies a full state sync through START without its confirm audio, so no MessageEndCallback
    /// is issued and the busy flag and queue are left as they are.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        if (AvalonVoiceCtrl == null)
        {
            AvalonVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<Avalon_GVoiceControl>();
        }
        START(msg, false);
    }

    public override void GameSceneLoadComplete()
    {

    }

    /// <summary>
    /// A null gift is ignored; gifts sent by the local user play the sending animation, gifts from
    /// anyone else play the receiving one.
    /// </summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            Avalon_GameRootControl.Instance().StartAvalonSendGiftAnim(receiveGiftData);
        }
        else
        {
            Avalon_GameRootControl.Instance().PlayAvalonGiftAnim(receiveGiftData);
        }
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (AvalonVoiceCtrl == null)
        {
            AvalonVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<Avalon_GVoiceControl>();
        }
        // Code 1314 carries countdown ticks; they are handled at once and never enter the queue,
        // so a timer keeps running while a long result animation holds the queue.
        switch (msg.code)
        {
            case 1314:
                TIMENUM(msg);
                return;
            default:
                break;
        }
        // Only one message executes at a time: ExecuteMessage sets the busy flag and
        // MessageEndCallback clears it. For example, a 1303 arriving while the 1307 vote-result
        // panel is on screen waits here until that panel's callback runs.
        if (bmessageIsExecutting == false)
        {
            ExecuteMessage(msg);
        }
        else
        {
            this.messageQueue.Enqueue(msg);
            // A ninth waiting message, and each one after it, calls RequestRecoverData; the
            // message itself stays queued either way.
            if (messageQueue.Count > 8)
            {
                RequestRecoverData();
            }
        }
    }

    /// <summary>
    /// Set by ExecuteMessage and cleared by MessageEndCallback; while true, incoming messages go to
    /// messageQueue.
    /// </summary>
    private bool bmessageIsExecutting = false;
    /// <summary>
    /// Code of the message currently or last executed, kept only for the start and end log lines.
    /// </summary>
    private int code;
    /// <summary>
    /// Ends the current message and starts the next queued one. The next handler may call back here
    /// synchronously, so a run of handlers that finish immediately is drained in one nested call
    /// chain. The first handler that waits on audio or an animation stops the chain until its
    /// callback fires.
    /// </summary>
    public void MessageEndCallback()
    {
        UnityEngine.Debug.Log("end " + code.ToString());
        this.bmessageIsExecutting = false;
        if (messageQueue.Count > 0)
        {
            MessageBaseBean nextMessage = messageQueue.Dequeue();
            this.ExecuteMessage(nextMessage);
        }
    }

    void RequestRecoverData()
    {

    }

    /// <summary>
    /// Marks the queue busy before dispatching, so the handler's closing MessageEndCallback always
    /// finds the flag set. Unrecognised codes end at once so they cannot stall the queue.
    /// </summary>
    public void ExecuteMessage(MessageBaseBean msg)
    {
        code = msg.code;
        Debug.Log("start " + code.ToString());
        this.bmessageIsExecutting = true;
        switch (msg.code)
        {
            case 1:
                this.FLUSH_PLAYER(msg);
                break;
            case 1300:
                this.START(msg);
                break;
            case 1301:
                this.STARTSPEAK(msg);
                break;
            case 1303:
                this.STARTTEAMMAKE(msg);
                break;
            case 1305:
                this.STARTTEAMVOTE(msg);
                break;
            case 1307:
                this.TEAMVOTERESULT(msg);
                break;
            case 1308:
                this.STARTACTIONVOTE(msg);
                break;
            case 1311:
                this.ACTIONRESULT(msg);
                break;
            case 1312:
                this.STARTNEXTACTION(msg);
                break;
            case 1315:
                this.KILLMEILIN(msg);
                break;
            case 1320:
                this.GAMEINFO(msg);
                break;
            case 1321:
                this.GETGAMEINFO(msg);
                break;
            case 1399:
                this.GAME_OVER(msg);
                break;
            case 1313:
                this.GAMEMSG(msg);
                break;
            default:
                this.MessageEndCallback();
                break;
        }
    }
    private void FLUSH_PLAYER(MessageBaseBean msg)
    {
    }

    /// <summary>
    /// Shows the initial view of the table from a full game snapshot. With isPlayAudio true, the
    /// queue resumes only after the confirm audio ends; with false, the caller decides when it resumes.
    /// </summary>
    private void START(MessageBaseBean msg, bool isPlayAudio = true)
    {
        Avalon_GameRootControl.Instance().playerRoot.GetComponent<Avalon_PlayerRootControl>().Init();

        JsonData data = JsonMapper.ToObject(msg.body);

        List<int> playerroles = JsonMapper.ToObject<List<int>>(data["playerroles"].ToJson());
        // The local user's position in the room member list doubles as the seat index into
        // playerroles, so roles must be listed in room-member order; for example, meIndex 2 reads
        // playerroles[2] as the local role.
        int meIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        if (Avalon_Data.Instance().runMode == RunMode.Online)
        {
            int myRole = playerroles[meIndex];
            Avalon_Data.Instance().myIndex = meIndex;
            Avalon_Data.Instance().myRole = myRole;
            Avalon_GameRootControl.Instance().ConfirmRoles(playerroles, myRole, meIndex);
        }
        else
        {
            // In Watch mode the local user is not in the room list, so myIndex is recorded as -1
            // and role confirmation is skipped.
            Avalon_Data.Instance().myIndex = -1;
        }

        Avalon_Data.Instance().playerCount = playerroles.Count;

        Avalon_Data.Instance().playerroles = playerroles;
        Avalon_Data.Instance().makerId = (int)data["teammaker"];

        Avalon_GameRootControl.Instance().InitMainUI(playerroles.Count);

        int state = (int)data["state"];
        Avalon_Data.Instance().state = state;

        // Mission history is rebuilt before ShowActionResult so the panel reads the refreshed
        // actionresults and round.
        this.MapperActionResult(data);
        Avalon_GameRootControl.Instance().ShowActionResult();
        Avalon_GameRootControl.Instance().ShowMakerIcon();
        Avalon_GameRootControl.Instance().RefreshOffline();
        // The snapshot's state picks which phase UI to restore: 1 speaking, 2 team selection, 3
        // team vote, 4 mission vote, 5 the KillMeiLin step. Any other value restores only the
        // common UI above.
        switch (state)
        {
            case 1:
                int userIdSpeaking = (int)data["nowactionuserid"];
                int positionSpeaking = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userIdSpeaking);

                // Only the current speaker's microphone is started; everyone else's is ended.
                if (userIdSpeaking == NetManager.Instance().userData.userid)
                {
                    UnityEngine.Debug.Log(Time.time);
                    this.AvalonVoiceCtrl.StartMic();
                    UnityEngine.Debug.Log("start mic");
                    Avalon_GameRootControl.Instance().ChangeTitle("请开始发言");
                }
                else
                {
                    this.AvalonVoiceCtrl.EndMic();
                    Debug.Log("end mic");
                    // Seats are shown 1-based, so position 0 is announced as player 1.
                    Avalon_GameRootControl.Instance().ChangeTitle(string.Format("请{0}号玩家发言", positionSpeaking + 1));
                }
                Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(positionSpeaking);
                break;
            case 2:
                int positionTeamMaking = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(Avalon_Data.Instance().makerId);

                if (Avalon_Data.Instance().makerId == NetManager.Instance().userData.userid)
                {
                    Avalon_GameRootControl.Instance().ChangeTitle("请选择任务队员");
                    Avalon_GameRootControl.Instance().LeaderChooseMember();
                }
                else
                {
                    Avalon_GameRootControl.Instance().ChangeTitle(string.Format("等待队长：{0}号玩家选择队员", positionTeamMaking + 1));
                }
                break;
            case 3:
                // Only users found in the room list can vote. canvote 1 also opens the team vote
                // panel with the leader and the proposed members' seat indexes.
                if (NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
                {
                    if ((int)data["canvote"] == 1)
                    {
                        List<int> teamMemberPosition = JsonMapper.ToObject<List<int>>(data["teamdata"]["teammembers"].ToJson());

                        Avalon_GameRootControl.Instance().ShowPanelVote(Avalon_Data.Instance().makerId, teamMemberPosition);
                        Avalon_GameRootControl.Instance().ChangeTitle("开始队伍投票");
                    }
                    else
                    {
                        Avalon_GameRootControl.Instance().ChangeTitle("开始队伍投票");
                    }
                }
                else
                {
                    Avalon_GameRootControl.Instance().ChangeTitle("开始队伍投票");
                }

                break;
            case 4:
                if (NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
                {
                    // canvote 1 opens the mission vote panel, 2 keeps the vote title without a
                    // panel, and any other value shows the waiting title.
                    int actionCanVote = (int)data["canvote"];
                    if (actionCanVote == 1)
                    {
                        Avalon_GameRootControl.Instance().ShowPanelActionVote();
                        Avalon_GameRootControl.Instance().ChangeTitle("开始任务投票");
                    }
                    else if (actionCanVote == 2)
                    {
                        Avalon_GameRootControl.Instance().ChangeTitle("开始任务投票");
                    }
                    else
                    {
                        Avalon_GameRootControl.Instance().ChangeTitle("等待队员玩家任务投票");
                    }
                }
                else
                {
                    Avalon_GameRootControl.Instance().ChangeTitle("等待队员玩家任务投票");
                }
                break;
            case 5:
                Avalon_GameRootControl.Instance().KillMeiLin();
                // The MollHero player gets the target-choice title. Everyone else sees the seat of
                // the MollHero player, found by that role's position in playerroles.
                if (Avalon_Data.Instance().myRole == (int)Avalon_Role.MollHero)
                {
                    Avalon_GameRootControl.Instance().ChangeTitle("开始选择刺杀目标");
                }
                else
                {
                    int index = Avalon_Data.Instance().playerroles.IndexOf((int)Avalon_Role.MollHero);
                    Avalon_GameRootControl.Instance().ChangeTitle(string.Format("等待{0}号玩家选择刺杀目标", index + 1));
                }
                break;
            default:
                break;
        }
        // With audio on, the queue resumes through MessageEndCallback once the confirm clip
        // finishes.
        if (isPlayAudio)
        {
            this.AvalonVoiceCtrl.PlayAudio(audioType.Confirm, MessageEndCallback);
        }
    }

    /// <summary>
    /// Announces the next speaker and updates the team leader. For the local speaker, the mic opens
    /// and the queue resumes only after the seat's announcement audio ends. For anyone else the
    /// audio plays without a callback and the queue resumes at the end of this method, so
    /// MessageEndCallback runs once on each path.
    /// </summary>
    private void STARTSPEAK(MessageBaseBean msg)
    {
        this.AvalonVoiceCtrl.StopBgMusic();
        JsonData data = JsonMapper.ToObject(msg.body);
        int userIdSpeaking = (int)data["userid"];
        int positionSpeaking = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userIdSpeaking);
        if (userIdSpeaking == NetManager.Instance().userData.userid)
        {
            Avalon_GameRootControl.Instance().ChangeTitle("请开始发言");
            this.AvalonVoiceCtrl.PlayAudio(positionSpeaking, () =>
            {
                this.AvalonVoiceCtrl.StartMic();
                this.MessageEndCallback();
            });
        }
        else
        {
            this.AvalonVoiceCtrl.PlayAudio(positionSpeaking, null);
            this.AvalonVoiceCtrl.EndMic();
            Avalon_GameRootControl.Instance().ChangeTitle(string.Format("请{0}号玩家发言", positionSpeaking + 1));
        }
        Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(positionSpeaking);

        int makerID = (int)data["teammaker"];
        Avalon_Data.Instance().makerId = makerID;
        Avalon_GameRootControl.Instance().ShowMakerIcon();
        // Mirrors the branch above, since the local speaker's path has already handed
        // MessageEndCallback to the audio callback.
        if (userIdSpeaking != NetManager.Instance().userData.userid)
        {
            this.MessageEndCallback();
        }
    }

    /// <summary>
    /// Closes the mic, refreshes state and mission history, then announces the leader by seat; only
    /// the leader gets the member-selection UI. Ends synchronously.
    /// </summary>
    private void STARTTEAMMAKE(MessageBaseBean msg)
    {
        this.AvalonVoiceCtrl.CloseMic();
        JsonData data = JsonMapper.ToObject(msg.body);

        int state = (int)data["state"];
        Avalon_Data.Instance().state = state;
        this.MapperActionResult(data);
        // playerroles is optional here and only refreshes the player count; the stored roles are
        // not replaced.
        if (data.Keys.Contains("playerroles"))
        {
            List<int> playerroles = JsonMapper.ToObject<List<int>>(data["playerroles"].ToJson());
            Avalon_Data.Instance().playerCount = playerroles.Count;
        }

        int makerID = (int)data["teammaker"];
        int makerIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(makerID);

        this.AvalonVoiceCtrl.PlayCombineAudio(makerIndex, audioType.TeamMake, null);
        Avalon_Data.Instance().makerId = makerID;
        if (makerID == NetManager.Instance().userData.userid)
        {
            Avalon_GameRootControl.Instance().ChangeTitle("请选择任务队员");
            Avalon_GameRootControl.Instance().LeaderChooseMember();
        }
        else
        {
            Avalon_GameRootControl.Instance().ChangeTitle(string.Format("等待队长：{0}号玩家选择队员", makerIndex + 1));
        }
        // Passes -1 instead of a seat index, as every later phase handler does.
        Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(-1);

        Avalon_GameRootControl.Instance().ShowMakerIcon();
        MessageEndCallback();
    }

    private void STARTTEAMVOTE(MessageBaseBean msg)
    {
        // The vote prompt plays first and the team-make music starts when it ends, but the queue
        // resumes at the end of this method without waiting for either.
        AvalonVoiceCtrl.PlayAudio(audioType.TeamVote, () =>
        {
            this.AvalonVoiceCtrl.PlayTeamMakeMusic();
        });
        JsonData data = JsonMapper.ToObject(msg.body);
        int state = (int)data["state"];
        Avalon_Data.Instance().state = state;

        int makerID = (int)data["teammaker"];

        // The leader's confirm UI is cleared before the vote panel appears.
        if (NetManager.Instance().userData.userid == makerID)
        {
            Avalon_GameRootControl.Instance().ClearConfirmUI();
        }
        List<int> teamMemberIndexs = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        // Only Online users get the vote panel; spectators see just the title.
        if (Avalon_Data.Instance().runMode == RunMode.Online)
        {
            Avalon_GameRootControl.Instance().ShowPanelVote(makerID, teamMemberIndexs);
        }
        Avalon_GameRootControl.Instance().ChangeTitle("开始队伍投票");
        Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(-1);
        MessageEndCallback();
    }

    /// <summary>
    /// Plays the pass or fail clip, sorts every room member into agree and disagree seat lists, and
    /// holds the queue until the vote result panel calls MessageEndCallback.
    /// </summary>
    private void TEAMVOTERESULT(MessageBaseBean msg)
    {
        AvalonVoiceCtrl.StopBgMusic();
        JsonData data = JsonMapper.ToObject(msg.body);
        int isagree = (int)data["isagree"];
        if (isagree == 1)
        {
            this.AvalonVoiceCtrl.PlayAudio(audioType.TeamSuccess, null);
        }
        else
        {
            this.AvalonVoiceCtrl.PlayAudio(audioType.TeamFail, null);
        }
        JsonData teamData = data["teamdata"];
        int maker = (int)data["teammaker"];
        List<int> agreePositions = new List<int>();
        List<int> disagreePositions = new List<int>();


        List<int> memberPositions = JsonMapper.ToObject<List<int>>(teamData["teammembers"].ToJson());

        List<RoomMemberData> listRoom = NetManager.Instance().userData.roomMemberDataList;
        // Each room member's vote is read from data under their user id as a string, so the body
        // needs a key for every member; 1 counts as agree and any other value as disagree. For a
        // room [10, 20, 30] with {"10":1,"20":0,"30":1}, agree is [0, 2] and disagree is [1].
        foreach (RoomMemberData roomdata in listRoom)
        {
            int userId = roomdata.userid;
            if ((int)data[userId.ToString()] == 1)
            {
                agreePositions.Add(listRoom.FindIndex(p => p.userid == userId));
            }
            else
            {
                disagreePositions.Add(listRoom.FindIndex(p => p.userid == userId));
            }
        }
        int makerIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(maker);

        Avalon_GameRootControl.Instance().ChangeTitle("队伍投票结束");
        Avalon_GameRootControl.Instance().ShowPanelVoteResult(isagree, makerIndex, memberPositions, agreePositions, disagreePositions, this.MessageEndCallback);
        Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(-1);
    }

    /// <summary>
    /// Starts mission voting; the prompt audio chains into the mission music, but the queue resumes
    /// at the end of this method.
    /// </summary>
    private void STARTACTIONVOTE(MessageBaseBean msg)
    {
        this.AvalonVoiceCtrl.PlayAudio(audioType.MissionVote, () =>
        {
            this.AvalonVoiceCtrl.PlayActionMusic();
        });
        AvalonVoiceCtrl.CloseMic();
        JsonData data = JsonMapper.ToObject(msg.body);
        List<int> memberPositions = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        if (Avalon_Data.Instance().runMode == RunMode.Online)
        {
            // Only team members, matched by seat index in teammembers, get the mission vote panel;
            // other seated players and spectators get a waiting message.
            if (memberPositions.Contains(NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid)))
            {
                Avalon_GameRootControl.Instance().ShowPanelActionVote();
                Avalon_GameRootControl.Instance().ChangeTitle("开始任务投票");
            }
            else
            {
                CommonFunc.ShowMessage("等待队员玩家任务投票");
            }
        }
        else
        {
            CommonFunc.ShowMessage("等待队员玩家任务投票");
        }
        Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(-1);
        this.MessageEndCallback();
    }

    private void ACTIONRESULT(MessageBaseBean msg)
    {
        AvalonVoiceCtrl.StopBgMusic();
        JsonData data = JsonMapper.ToObject(msg.body);
        // gameinfo arrives as a JSON string inside the body, so it is parsed a second time before
        // mission history is refreshed.
        JsonData gameinfoData = JsonMapper.ToObject((string)data["gameinfo"]);
        this.MapperActionResult(gameinfoData);
        Avalon_GameRootControl.Instance().ShowActionResult();

        int isSuccess = (int)data["issucess"];
        JsonData teamData = data["teamdata"];
        int maker = (int)data["teammaker"];

        List<int> memberPositions = JsonMapper.ToObject<List<int>>(teamData["teammembers"].ToJson());

        int agreeCount = 0;

        // teammembers holds seat indexes into roomMemberDataList, and each member's vote is read
        // under their user id. With members [1, 3] voting 1 and 0, agreeCount is 1 and
        // disagreeCount is 1.
        foreach (int memberPosition in memberPositions)
        {
            int memberID = NetManager.Instance().userData.roomMemberDataList[memberPosition].userid;
            if ((int)data[memberID.ToString()] == 1)
            {
                agreeCount++;
            }
        }

        int disagreeCount = memberPositions.Count - agreeCount;

        int makerIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(maker);

        Avalon_GameRootControl.Instance().ChangeTitle("任务执行结果");
        // The queue resumes when the result panel calls MessageEndCallback; the success or fail
        // clip starts right after the panel is opened.
        Avalon_GameRootControl.Instance().ShowActionVoteResult(isSuccess, makerIndex, memberPositions, agreeCount, disagreeCount, this.MessageEndCallback);
        if (isSuccess == 1)
        {
            this.AvalonVoiceCtrl.PlayAudio(audioType.MissionSuccess, null);
        }
        else
        {
            this.AvalonVoiceCtrl.PlayAudio(audioType.MissionFail, null);
        }
        Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(-1);
    }

    private void STARTNEXTACTION(MessageBaseBean msg)
    {
        CommonFunc.ShowMessage("开始执行新的任务回合");
        this.MessageEndCallback();
    }

    /// <summary>
    /// Repeats the state 5 branch of START for a live message, then resumes the queue at once
    /// without waiting for the opening clip.
    /// </summary>
    private void KILLMEILIN(MessageBaseBean msg)
    {
        AvalonVoiceCtrl.PlayAudio(audioType.AssassinStart, null);

        JsonData data = JsonMapper.ToObject(msg.body);
        int state = (int)data["state"];
        Avalon_Data.Instance().state = state;
        Avalon_GameRootControl.Instance().KillMeiLin();
        if (Avalon_Data.Instance().myRole == (int)Avalon_Role.MollHero)
        {
            Avalon_GameRootControl.Instance().ChangeTitle("开始选择刺杀目标");
        }
        else
        {
            int index = Avalon_Data.Instance().playerroles.IndexOf((int)Avalon_Role.MollHero);
            Avalon_GameRootControl.Instance().ChangeTitle(string.Format("等待{0}号玩家选择刺杀目标", index + 1));
        }
        Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(-1);
        this.MessageEndCallback();
    }

    /// <summary>
    /// Rebuilds the table from the snapshot without confirm audio, then ends the message explicitly
    /// because START(msg, false) does not.
    /// </summary>
    private void GAMEINFO(MessageBaseBean msg)
    {
        this.START(msg, false);
        this.MessageEndCallback();
    }

    /// <summary>
    /// Acknowledged without any action so the queue keeps moving.
    /// </summary>
    private void GETGAMEINFO(MessageBaseBean msg)
    {
        this.MessageEndCallback();
    }

    private void GAME_OVER(MessageBaseBean msg)
    {
        this.AvalonVoiceCtrl.EndMic();

        Avalon_GameRootControl.Instance().ChangeTitle("游戏结束");

        JsonData data = JsonMapper.ToObject(msg.body);

        if (Avalon_Data.Instance().myRole == (int)Avalon_Role.MollHero)
        {
            Avalon_GameRootControl.Instance().ClearConfirmUI();
        }

        int wintype = (int)data["wintype"];
        // wintype 1 and 3 carry cishadata and show that result before the game result, with 3
        // drawn as success and 1 as failure. Any other wintype goes straight to the game result.
        if (wintype == 1 || wintype == 3)
        {
            JsonData cishaData = data["cishadata"];
            int fromuserid = (int)cishaData["fromuserid"];
            // The acting player's seat is looked up from their user id, while the target already
            // arrives as a seat index.
            int toIndex = (int)cishaData["toindex"];
            int fromIndex = NetManager.Instance().userData.roomMemberDataList.FindIndex(p => p.userid == fromuserid);
            bool isSuccess = wintype == 3 ? true : false;
            if (wintype == 1)
            {
                this.AvalonVoiceCtrl.PlayAudio(audioType.AssassionFail, null);
            }
            else if (wintype == 3)
            {
                this.AvalonVoiceCtrl.PlayAudio(audioType.AssassionSuccess, null);
            }
            // ShowGameResult is chained inside the assassin-result callback, so the queue resumes
            // only after both panels finish.
            Avalon_GameRootControl.Instance().ShowAssassinResult(isSuccess, fromIndex, toIndex, () =>
            {
                Avalon_GameRootControl.Instance().ShowGameResult(data, this.MessageEndCallback);
            });
        }
        else
        {
            Avalon_GameRootControl.Instance().ShowGameResult(data, this.MessageEndCallback);
        }
        Avalon_GameRootControl.Instance().ShowPlayerSpeakIcon(-1);
    }

    /// <summary>
    /// Acknowledged without any action so the queue keeps moving.
    /// </summary>
    private void GAMEMSG(MessageBaseBean msg)
    {
        this.MessageEndCallback();
    }

    /// <summary>
    /// Ignores messages not marked fromserver; otherwise starts the countdown for the given user.
    /// Nothing here touches the queue, which matches its bypass in RecvMessageInGame.
    /// </summary>
    private void TIMENUM(MessageBaseBean msg)
    {
        if (msg.fromserver == false)
        {
            return;
        }
        JsonData data = JsonMapper.ToObject(msg.body);
        int timeNum = (int)data["timenum"];
        int userId = (int)data["userid"];

        Avalon_GameRootControl.Instance().StartCountDown(timeNum, userId);
    }

    public override void RefreshMembersInRoom()
    {
        Avalon_GameRootControl.Instance().RefreshOffline();
    }

    /// <summary>
    /// Picks the run mode before the scene loads: Watch when the room list is null, empty or lacks
    /// the local user, Online otherwise.
    /// </summary>
    internal static void ResetBeforeLoadAvalon()
    {
        List<RoomMemberData> datas = NetManager.Instance().userData.roomMemberDataList;
        if (datas == null || datas.Count == 0)
        {
            Avalon_Data.Instance().runMode = RunMode.Watch;
        }
        else
        {
            int index = datas.FindIndex(d => d.userid == NetManager.Instance().userData.userid);
            if (index == -1)
            {
                Avalon_Data.Instance().runMode = RunMode.Watch;
            }
            else
            {
                Avalon_Data.Instance().runMode = RunMode.Online;
            }
        }
        // Unity's object test is false for a missing or destroyed controller, so InitGameMode is
        // skipped when no game root exists yet.
        if (Avalon_GameRootControl.Instance())
        {
            Avalon_GameRootControl.Instance().InitGameMode();
        }
    }

    /// <summary>
    /// Copies actionresult entries into the shared Avalon_Data list, growing it as needed and
    /// reusing existing ActionResult objects; entries past the incoming count keep their old
    /// values.
    /// </summary>
    void MapperActionResult(JsonData data)
    {
        List<JsonData> actiondatas = JsonMapper.ToObject<List<JsonData>>(data["actionresult"].ToJson());

        List<ActionResult> actionresults = Avalon_Data.Instance().actionresults;
        for (int i = 0; i < actiondatas.Count; i++)
        {
            if (actionresults.Count <= i)
            {
                actionresults.Add(new ActionResult());
            }
            JsonData actiondata = actiondatas[i];
            actionresults[i].round = i + 1;
            actionresults[i].issucess = (int)actiondata["issucess"];
            // Entries with issucess 0 get only their round number. Nonzero ones also get the
            // leader's seat, the member seats and the vote split, counted as in ACTIONRESULT.
            if ((int)actiondata["issucess"] != 0)
            {
                JsonData teamdata = actiondata["teamdata"];
                actionresults[i].makerIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID((int)actiondata["teammaker"]);
                actionresults[i].membersIndex = JsonMapper.ToObject<List<int>>(teamdata["teammembers"].ToJson());

                int agreeNum = 0;
                foreach (int memberIndex in actionresults[i].membersIndex)
                {
                    if ((int)actiondata[NetManager.Instance().userData.roomMemberDataList[memberIndex].userid.ToString()] == 1)
                    {
                        agreeNum++;
                    }
                }
                actionresults[i].agreeCount = agreeNum;
                actionresults[i].disagreeCount = actionresults[i].membersIndex.Count - agreeNum;
            }
        }

        // round becomes one more than the index of the first entry with issucess 0; for example,
        // [1, 2, 0, 0, 0] gives round 3. If no entry is 0, round is left unchanged.
        for (int i = 0; i < Avalon_Data.Instance().actionresults.Count; i++)
        {
            if (Avalon_Data.Instance().actionresults[i].issucess == 0)
            {
                Avalon_Data.Instance().round = i + 1;
                break;
            }
        }
    }
}
