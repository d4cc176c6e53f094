/*
 * Routes each incoming JSON message from the room server to the right handler. Every message is
 * first parsed into a MessageBaseBean envelope. Room-level codes (destroy, cancel, start, data
 * sync, player list, ready, kick, gift, server notice, room status, voice id, chat, competition
 * scores, seat gold) are handled in this class. Everything else goes to a per-game NetRecvMsgBase
 * handler that Init picks from NetManager's current game id. Most handlers read and write shared
 * state on the NetManager singleton, mainly userData, and refresh whichever dialog the active
 * scene holds. Game start passes scene loading to the Switch scene through SwitchScene's static
 * fields. The ResetBefore... methods reset per-game static state for player, watch or replay play.
 * A message that arrives before any handler exists raises a flag that the next Init call turns
 * into a room-status request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds one game handler at a time. The two private flags record whether a message arrived while
/// no handler existed, and whether a game start has been received since the last reset.
/// </summary>
public class NetRecvMessage
{
    public NetRecvMsgBase gameRecvMsg;   // 当前游戏中接收消息处理

    /// <summary>
    /// Set when a message reaches the forwarding step while gameRecvMsg is null. Init reads and
    /// clears it.
    /// </summary>
    private bool bMessageCache = false;
    /// <summary>
    /// Set by Recv_GameStart and cleared by ResetAllRecv. While it is true, SetMessageCache leaves
    /// bMessageCache unchanged.
    /// </summary>
    private bool startIgnoreRecover = false;

    // 带有数据内容时直接丢弃的消息
    private static readonly int[] droppedMsgCodes = { 106, 110, 112, 119, 133, 134 };

    // 接收到消息的处理
    public void RecvMessageInGame(string message)
    {
        // The envelope is parsed for every message. Its body stays a string and is parsed a second
        // time below, only when it looks like JSON.
        MessageBaseBean msg = JsonMapper.ToObject<MessageBaseBean>(message);
        // Messages not flagged fromserver are dropped, except room chat and voice-member-id
        // changes, which pass either way. While the current game is MrJack, this check drops
        // nothing.
        if (!msg.fromserver && msg.code != (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_CHAT_IN_ROOM && msg.code != (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_VOICEMEMBER_ID_CHANGE && NetManager.Instance().userData.gameid != (int)GameType.MrJack)
        {
            return;
        }

        // Destroy and cancel are checked before the body is examined, so they act even when the
        // body is empty.
        if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_SERVER_DESTROY)
        {
            Recv_Destroy();
            return;
        }
        else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_CANCEL_GAME)
        {
            Recv_CancelGame();
            return;
        }

        if (!string.IsNullOrEmpty(msg.body))
        {
            // A body counts as JSON only if it contains ':' or '['. A bare value such as "ok" or
            // "5" skips parsing and every branch in this block, then falls through to the
            // game-start check and forwarding.
            if (msg.body.IndexOf(':') >= 0 || msg.body.IndexOf('[') >= 0)
            {
                // Parsed once and shared by whichever branch below matches the code.
                JsonData jsonData = JsonMapper.ToObject(msg.body);
                // Game start is handled here and again after the block, so it starts the game
                // whether or not it carries a body.
                if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_GAME_START)
                {
                    Recv_GameStart();
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_DATA_SYNC)          // 数据同步
                {
                    // Sync messages return here, before the recover-status filter further down. A
                    // sync with a JSON body therefore always reaches Recv_DataSync, even while
                    // isInRecoverStatus is set.
                    Recv_DataSync(message, msg, jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_FLUSH_ROOMPLAYERS)       // 房间内玩家信息刷新
                {
                    Recv_FlushRoomPlayers(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_READY)          // 接收玩家准备信息
                {
                    Recv_ReadyService(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_KICK)
                {
                    Recv_Kick(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_SENDGIFT)
                {
                    Recv_SendGift(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_SHOWSERVERMSG)
                {
                    Recv_ShowServerMsg(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_CHECK_ROOMSTATUS)
                {
                    Recv_CheckRoomStatus(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_VOICEMEMBER_ID_CHANGE)
                {
                    // Reaches here even when not from the server, because the sender check above
                    // lets this code through.
                    Recv_VoiceMemberIDChange(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_CHAT_IN_ROOM)
                {
                    Recv_ChatInRoom(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_COMPETITION_SCORE)
                {
                    Recv_CompetitionScore(jsonData);
                    return;
                }
                else if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_SEAT_GOLD_SHORT)
                {
                    Recv_SeatGoldShort(jsonData);
                    return;
                }
                else if (System.Array.IndexOf(droppedMsgCodes, msg.code) >= 0)
                {
                    // 这些消息丢弃
                    return;
                }
            }
        }

        // A dropped code with an empty or non-JSON body is not caught by the list above. It
        // continues here and is forwarded like any other message.
        if (msg.code == (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_GAME_START)
        {
            Recv_GameStart();
            return;
        }

        // For every game id other than 1, messages that reach this point while
        // NetManager.isInRecoverStatus is set are discarded. Recv_DataSync clears that flag once
        // the local user's sync has been applied.
        if (NetManager.Instance().userData.gameid != 1)
        {
            // 如果是在同步数据阶段，则要过滤掉这个消息
            if (NetManager.Instance().isInRecoverStatus)
            {
                return;
            }
        }

        // 游戏中收到的消息转发给具体游戏
        if (gameRecvMsg != null)
        {
            // Anything not consumed above goes to the per-game handler, with both the raw text and
            // the parsed envelope.
            gameRecvMsg.RecvMessageInGame(message, msg);
        }
        else
        {
            // With no handler, the message content is not kept. Only the fact that a message
            // arrived is recorded, so that Init can ask the server for the room status.
            SetMessageCache(true);
        }
    }

    /// <summary>
    /// Changes the flag only while startIgnoreRecover is false. After Recv_GameStart sets it, both
    /// true and false are ignored until ResetAllRecv runs again.
    /// </summary>
    public void SetMessageCache(bool b)
    {
        if (!startIgnoreRecover)
        {
            bMessageCache = b;
        }
    }

    // 根据当前游戏类型进行初始化
    public void Init()
    {
        // Clears the handler and startIgnoreRecover first but leaves bMessageCache as it is. A
        // message recorded before Init therefore still triggers the recovery step at the end of
        // this method.
        ResetAllRecv();

        // Picks the handler from userData.gameid. An id below 24 that matches none of these
        // branches leaves gameRecvMsg null, so later forwarded messages only set the cache flag.
        if (NetManager.Instance().userData.gameid == (int)GameType.Carcassonne) {
            gameRecvMsg = new NetRecvMsgCarcassonne();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Manila) {
            gameRecvMsg = new NetRecvMsgManila();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Stones) {
            gameRecvMsg = new NetRecvMsgStones();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Bricks) {
            gameRecvMsg = new NetRecvMsgBricks();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.CatanIsland) {
            gameRecvMsg = new NetRecvMsgCatan();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.BearsPark) {
            gameRecvMsg = new NetRecvMsgBearsPark();
        }  else if (NetManager.Instance().userData.gameid == (int)GameType.MrJack) {
        	gameRecvMsg = new NetRecvMsgMrJack();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Dominion) {
        	gameRecvMsg = new NetRecvMsgDominion();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Duel) {
            gameRecvMsg = new NetRecvMsgDuel();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Art) {
            gameRecvMsg = new NetRecvMsgArt();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Citadels) {
            gameRecvMsg = new NetRecvMsgCitadels();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Avalon) {
            gameRecvMsg = new NetRecvMsgAvalon();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Santorini) {
            gameRecvMsg = new NetRecvMsgSantorini();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.LoveLetter) {
            gameRecvMsg = new NetRecvMsgLoveLetter();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Uno) {
            gameRecvMsg = new NetRecvMsgUno();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.MillionsOfDollars) {
            gameRecvMsg = new NetRecvMsgMillionsOfDollars();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Saboteur) {
            gameRecvMsg = new NetRecvMsgSaboteur();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Gizmos) {
            gameRecvMsg = new NetRecvMsgGizmos();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.SpiceRoad) {
            gameRecvMsg = new NetRecvMsgSpiceRoad();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Stockpile) {
            gameRecvMsg = new NetRecvMsgStockpile();
        } else if (NetManager.Instance().userData.gameid == (int)GameType.Wonder) {
            gameRecvMsg = new NetRecvMsgWonder();
        }

        // Any id of 24 or more replaces whatever was chosen above with NetRecvMsgWebGame. For
        // example, id 30 always gets NetRecvMsgWebGame.
        if (NetManager.Instance().userData.gameid >= 24)
        {
            gameRecvMsg = new NetRecvMsgWebGame();
        }

        // When a message came in with no handler, the flag is cleared and per-game static state is
        // reset for the current run mode. A room-status request is then sent, and
        // Recv_CheckRoomStatus handles the reply by re-sending the pending request or going back
        // to the Hall.
        if (bMessageCache)
        {
            Debug.Log("Deal message Cache ");

            bMessageCache = false;

            ResetBeforeLoadGameScene();
			
            NetManager.Instance().netSendMsg.Send_CheckRoomStatus();
            // Drops any completion action left on SwitchScene, such as PrepareAfterLoadComplete
            // registered by an earlier Recv_GameStart.
            SwitchScene.completeAction = null;
        }
    }

    /// <summary>
    /// Called at the start of Init. Afterwards, a message that arrives with no handler can set
    /// bMessageCache again.
    /// </summary>
    public void ResetAllRecv()
    {
        startIgnoreRecover = false;
        gameRecvMsg = null;
    }

    private void Recv_GameStart()
    {
        // Set first, so that from here on SetMessageCache no longer changes bMessageCache.
        startIgnoreRecover = true;

        // A MrJack user who is not in the room member list is sent back. A notice is shown, the
        // room is left and the Hall scene is loaded directly, with no Switch scene, vibration or
        // voice join.
        if (NetManager.Instance().userData.gameid == (int)GameType.MrJack) {
        	if (NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) == null) {
                CommonFunc.ShowMessage("杰克先生暂不支持观战，已退回到大厅", 0, null);
				NetManager.Instance().room.leave();
				SceneManager.LoadScene("Hall");
        		return;
        	}
        } else if (NetManager.Instance().userData.gameid >= 24) {
            SceneManager.LoadScene("WebGame");
            NetManager.Instance().InitGameNetHandler();
            return;
        }

        Handheld.Vibrate();

        // When the game starts from the match dialog on the Login scene, the voice room is joined
        // here. The dialog must be active, not just present in the hierarchy.
        if (SceneManager.GetActiveScene().name == "Login") {
            var matchDlg = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
            if (matchDlg != null && matchDlg.gameObject.activeSelf) {
                NetManager.Instance().JoinVoiceRoom();
            } 
        }


        // The target scene name is the GameType enum name of the game id. For example,
        // GameType.Uno gives "Uno", so each game's scene must be named exactly like its enum
        // member. ResetBeforeLoadGameScene and PrepareAfterLoadComplete are stored on SwitchScene
        // before the Switch scene is loaded.
        SwitchScene.nextSceneName = ((GameType)NetManager.Instance().userData.gameid).ToString();
        SwitchScene.beforeLoadAction = ResetBeforeLoadGameScene;
        SwitchScene.completeAction = PrepareAfterLoadComplete;
        SceneManager.LoadScene("Switch");
    }

    private void Recv_DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // The owner id comes from "userid", which may be a JSON string or a number (the string
        // "1024" is parsed to 1024), or else from "playerId". A non-numeric string makes int.Parse
        // throw. -1 marks that neither key was present.
        int userid = -1;
        if (jsonData.Keys.Contains("userid"))
        {
            if (jsonData["userid"].GetJsonType() == JsonType.String)
            {
                userid = int.Parse((string)jsonData["userid"]);
            }
            else
            {
                userid = (int)jsonData["userid"];
            }
        }
        else if (jsonData.Keys.Contains("playerId"))
        {
            userid = (int)jsonData["playerId"];
        }

        // A sync with no id, or addressed to another user, is ignored and leaves isInRecoverStatus
        // unchanged.
        if (userid == -1 || userid != NetManager.Instance().userData.userid)
        {
            return;
        }
        // Static game state is reset for player or watch mode before the handler applies the
        // snapshot. The recover flag is cleared only afterwards, so messages filtered in
        // RecvMessageInGame flow again only once the sync is in place.
        ResetAfterRecvSyncData(userid);
        gameRecvMsg.DataSync(message, msg, jsonData);
        NetManager.Instance().isInRecoverStatus = false;
    }

    private void Recv_FlushRoomPlayers(JsonData jsonData)
    {
        List<RoomMemberData> roomMembers = NetManager.Instance().userData.roomMemberDataList;

        // The count is taken before clearing and compared with the count after the rebuild. The
        // join sound plays only when a non-empty list grew, for example from 2 to 3, not on a
        // first fill from 0 and not when someone leaves.
        int oldCount = roomMembers.Count;
        roomMembers.Clear();        
        // "playerlist" and the six per-player fields read right below are cast without a presence
        // check. memberid, title, isvip, isrobot, skinurl, level, exp and standings are applied
        // only when present and non-null.
        JsonData players = jsonData["playerlist"];

        UserGameData userGameData;
        for (int i = 0; i < players.Count; i++)
        {
            RoomMemberData roomMemberInfo = new RoomMemberData();
            roomMemberInfo.userid = (int)players[i]["userid"];
            roomMemberInfo.nickName = (string)players[i]["nickname"];
            roomMemberInfo.iconUrl = (string)players[i]["iconurl"];
            roomMemberInfo.seatNum = (int)players[i]["seatnum"];
            roomMemberInfo.readyStatus = (bool)players[i]["isready"];
            // The server sends isonline, which is stored inverted as offLine.
            roomMemberInfo.offLine = !(bool)players[i]["isonline"];
            if (((IDictionary)players[i]).Contains("memberid") && players[i]["memberid"] != null)
            {
                roomMemberInfo.voiceMemberID = (int)players[i]["memberid"];
            }
            if (((IDictionary)players[i]).Contains("title") && players[i]["title"] != null)
            {
                roomMemberInfo.title = (string)players[i]["title"];
            }
            if (((IDictionary)players[i]).Contains("isvip") && players[i]["isvip"] != null)
            {
                roomMemberInfo.isvip = (bool)players[i]["isvip"];
            }
            if (((IDictionary)players[i]).Contains("isrobot") && players[i]["isrobot"] != null)
            {
                roomMemberInfo.isRobot = (bool)players[i]["isrobot"];
            }
            if (((IDictionary)players[i]).Contains("skinurl") && players[i]["skinurl"] != null)
            {
                JsonData skinUrlList = players[i]["skinurl"];
                // Skin URLs keep their order and skip repeats, so ["a","b","a"] gives two entries.
                for (int k = 0; k < skinUrlList.Count; k++)
                {
                    string skinUrl = (string)skinUrlList[k];
                    if (!roomMemberInfo.skinUrlList.Contains(skinUrl))
                    {
                        roomMemberInfo.skinUrlList.Add(skinUrl);
                    }
                }
            }

            // Other players get a fresh UserGameData. The local user's entry shares the object
            // held in userData, or a new one that is also added to gamedataList. The level, exp
            // and standings below therefore update the user's own stored game data too.
            if (roomMemberInfo.userid != NetManager.Instance().userData.userid)
            {
                roomMemberInfo.userGameData = new UserGameData();
            }
            else
            {
                roomMemberInfo.userGameData = NetManager.Instance().userData.GetCurUserGameData();
                if (roomMemberInfo.userGameData == null)
                {
                    userGameData = new UserGameData();
                    userGameData.gameid = NetManager.Instance().userData.gameid;
                    userGameData.gamename = CommonFunc.GetCurGameChineseName();
                    roomMemberInfo.userGameData = userGameData;
                    NetManager.Instance().userData.gamedataList.Add(userGameData);
                }
            }
            if (((IDictionary)players[i]).Contains("level") && players[i]["level"] != null)
            {
                roomMemberInfo.userGameData.level = (int)players[i]["level"];
            }
            if (((IDictionary)players[i]).Contains("exp") && players[i]["exp"] != null)
            {
                roomMemberInfo.userGameData.exp = (int)players[i]["exp"];
            }
            if (((IDictionary)players[i]).Contains("standings") && players[i]["standings"] != null)
            {
                roomMemberInfo.userGameData.standings = (int)players[i]["standings"];
            }

            // Each rebuilt member is handed to userData, which fills the cleared list again one by
            // one.
            NetManager.Instance().userData.UpdateRoomMemberData(roomMemberInfo);
        }

        // In a game scene the handler redraws the members. Elsewhere, the Room dialog is refreshed
        // if it exists.
        if (CommonFunc.IsInGameScene())
        {
            gameRecvMsg.RefreshMembersInRoom();
        }
        else
        {
            GameObject roomDlg = GameObject.Find("/Canvas/Room");
            if (roomDlg != null)
            {
                roomDlg.GetComponent<RoomDlg>().RefreshRoom();
            }
            if (oldCount > 0 && oldCount < roomMembers.Count && roomDlg != null)
            {
                roomDlg.GetComponent<RoomDlg>().PlayJoinRoomAudio();
            }
        }
    }

    private void Recv_ReadyService(JsonData jsonData)
    {
        // Closes any loading dialog whatever the scene. Only the Hall and Login scenes then update
        // ready state; other scenes ignore the flag.
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

        int userid = (int)jsonData["userid"];
        bool isReady = (bool)jsonData["isready"];

        string activeSceneName = SceneManager.GetActiveScene().name;

        // In the Hall, the flag goes into the room member data. A user missing from the list is
        // skipped, but the Room dialog is still refreshed.
        if ("Hall".Equals(activeSceneName))
        {
            RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(userid);
            if (roomMemberData != null)
            {
                roomMemberData.readyStatus = isReady;
            }

            GameObject roomDlg = GameObject.Find("/Canvas/Room");
            if (roomDlg != null)
            {
                roomDlg.GetComponent<RoomDlg>().RefreshRoom();
            }
            
        }
        else if ("Login".Equals(activeSceneName))
        {
            // On Login, the flag is set on the first match entry with that user id, then the Match
            // dialog redraws its player heads.
            List<PlayerDataInMatch> players = NetManager.Instance().netLoudspeaker.playersInMatchList;
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].userId == userid)
                {
                    players[i].ready = isReady;
                    break;
                }
            }
            GameObject matchDlg = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
            if (matchDlg != null)
            {
                matchDlg.GetComponent<MatchGameDlg>().RefreshHead();
            }
        }
    }

    private void Recv_Kick(JsonData jsonData)
    {
        int kickUserid = (int)jsonData["userid"];
        // Kicks aimed at other users are ignored. If the Room dialog is present, the user is told
        // they were kicked and the dialog's return handler runs. Otherwise an inactivity notice is
        // shown, and leaving the room and loading Login wait for that notice's callback.
        if (kickUserid == NetManager.Instance().userData.userid)
        {
            GameObject roomObj = GameObject.Find("Canvas/Room");
            if (roomObj != null)
            {                
                RoomDlg roomDlg = roomObj.GetComponent<RoomDlg>();
                if (roomDlg != null)
                {
                    CommonFunc.ShowMessage("您已经被踢出房间",0, null);
                    roomDlg.OnClick_Return();                    
                    return;
                }
            }
            CommonFunc.ShowMessage("系统检测到你长时间未操作，将你踢出了房间", 0, () =>
            {
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Login");
            });
        }
    }

    private void Recv_SendGift(JsonData jsonData)
    {
        if (jsonData != null)
        {
            // The body is serialised back to text and mapped onto ReceiveGiftData. In a game scene
            // it goes to the handler, in the Hall to the Room dialog's gift animation, and in any
            // other scene it is ignored.
            ReceiveGiftData receiveGiftData = JsonMapper.ToObject<ReceiveGiftData>(jsonData.ToJson());

            if (CommonFunc.IsInGameScene())
            {
                gameRecvMsg.ReceiveGift(receiveGiftData);
            }
            else
            {
                string activeSceneName = SceneManager.GetActiveScene().name;
                if ("Hall".Equals(activeSceneName))
                {
                    ReceiveGift_Hall(receiveGiftData);
                }
            } 
        }
    }

    private void Recv_ShowServerMsg(JsonData jsonData)
    {
        string content = (string)jsonData["content"];
        // Null or empty content shows nothing.
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        CommonFunc.ShowMessage(content, 0, null);
    }

    private void Recv_CheckRoomStatus(JsonData jsonData)
    {
        // This reply uses the lowercase key "playerid", unlike "playerId" in Recv_DataSync. Ids of
        // 0 or below, and replies for other users, are ignored.
        int userid = (int)jsonData["playerid"];
        if (userid <= 0 || userid != NetManager.Instance().userData.userid)
        {
            return;
        }

        int roomStatus = (int)jsonData["roomstatus"];
        // Status 1 re-sends the pending request, unless isloading is present and true, in which
        // case nothing happens. For example, isloading false re-sends, isloading true does
        // nothing, and a missing isloading re-sends.
        if (roomStatus == 1)
        {
            if (((IDictionary)jsonData).Contains("isloading") && jsonData["isloading"] != null)
            {
                if (!(bool)jsonData["isloading"]) {
                    NetManager.Instance().ResendRequest();
                }
                return;
            }

			NetManager.Instance().ResendRequest();

            return;
        }
        else if (roomStatus == 2)
        {
            // Status 2 marks the game as ended and leaves the room before the notice. Any other
            // status skips that step but still shows the notice and loads the Hall when it is
            // closed.
            NetManager.Instance().userData.bIsGameEnd = true;
            NetManager.Instance().RequestLeaveRoom();
        }

        CommonFunc.ShowMessage("游戏已结束", 0, () =>
        {
            SceneManager.LoadScene("Hall");
        });
    }

    private void Recv_VoiceMemberIDChange(JsonData jsonData)
    {
        int userid = (int)jsonData["userid"];
        int voiceID = (int)jsonData["memberid"];
        if (userid <= 0)
        {
            return;
        }

        // Updates only the first room member with the matching id. An id not found in the list
        // changes nothing.
        List<RoomMemberData> members = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].userid == userid)
            {
                members[i].voiceMemberID = voiceID;
                Debug.LogFormat("Recv_VoiceMemberIDChange : {0}, {1}", members[i].nickName, voiceID);
                break;
            }
        }
    }

    private void Recv_ChatInRoom(JsonData jsonData)
    {
        // Chat without a user name or without content is ignored before anything is stored.
        string username = (string)jsonData["username"];
        if (string.IsNullOrEmpty(username))
        {
            return;
        }

        string content = (string)jsonData["content"];
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        ChatItemData chatItemData = new ChatItemData();
        chatItemData.userName = username;
        chatItemData.content = content;
        NetManager.Instance().userData.chatItemDataList.Add(chatItemData);
        // History is kept at 20 entries at most. Each add beyond 20 drops the oldest, so the 21st
        // message removes the first.
        if (NetManager.Instance().userData.chatItemDataList.Count > 20)
        {
            NetManager.Instance().userData.chatItemDataList.RemoveAt(0);
        }

        GameObject chatDlg = GameObject.Find(CommonFunc.GetChatFullPathInScene());
        // An open, active chat dialog receives the item at once. Otherwise the chat alert is shown
        // instead. The barrage below appears in both cases.
        if (chatDlg != null && chatDlg.activeSelf)
        {
            chatDlg.GetComponent<ChatDlg>().AddNewChatItem(chatItemData);
        }
        else
        {
            CommonFunc.SetChatAlertVisible(true);
        }

        CommonFunc.ShowBarrageDlg(chatItemData.userName, chatItemData.content, null, "00ff00");

        // 装载文字处理
        if (NetManager.Instance().userData.gameid == (int)GameType.Manila)
        {
            // For Manila only, the Replay object under the other-players root is told to run its
            // replay message later. Missing objects are skipped.
            GameObject playerRootObj = GameObject.Find(CommonFunc.GetOtherPlayerRootPath(true));
            if (playerRootObj != null)
            {
                Transform replayTran = playerRootObj.transform.Find("Replay");
                if (replayTran != null)
                {
                    replayTran.GetComponent<ReplayDlg>().LaterRunReplayMsg();
                }
            }
        }
    }

    private void Recv_CompetitionScore(JsonData jsonData)
    {
        int userid = (int)jsonData["userid"];
        // Scores meant for other users are ignored. For the local user, the stored list is
        // replaced wholesale rather than merged.
        if (userid != NetManager.Instance().userData.userid)
        {
            return;
        }

        CompetitionScores scores = NetManager.Instance().userData.competitionScores;
        scores.raceScoreList.Clear();

        JsonData results = jsonData["results"];
        for (int i = 0; i < results.Count; i++)
        {
            CompetitionScores.RaceScore raceScore = new CompetitionScores.RaceScore();

            raceScore.userid = (int)results[i]["userid"];
            raceScore.nickName = (string)results[i]["nickname"];
            raceScore.maxracecount = (int)results[i]["maxracecount"];
            raceScore.needwincount = (int)results[i]["needwincount"];
            raceScore.wincount = (int)results[i]["wincount"];
            raceScore.losscount = (int)results[i]["losscount"];

            scores.raceScoreList.Add(raceScore);
        }

        // Only the Room dialog in the Hall redraws the scores. In other scenes the scores are
        // stored and nothing is redrawn.
        if ("Hall".Equals(SceneManager.GetActiveScene().name))
        {
            GameObject roomDlg = GameObject.Find("/Canvas/Room");
            if (roomDlg != null)
            {
                RoomDlg _roomDlg = roomDlg.GetComponent<RoomDlg>();
                if (_roomDlg != null)
                {
                    _roomDlg.RefreshCompetitionScores();
                }
            }
        }
    }

    private void Recv_SeatGoldShort(JsonData jsonData)
    {
        int userid = (int)jsonData["userid"];
        // Only a notice for the local user counts, and only the Room dialog in the Hall reacts,
        // with a bubble tip animation.
        if (userid != NetManager.Instance().userData.userid)
        {
            return;
        }

        if ("Hall".Equals(SceneManager.GetActiveScene().name))
        {
            GameObject roomDlg = GameObject.Find("/Canvas/Room");
            if (roomDlg != null)
            {
                Debug.Log("Recv_SeatGoldShort");
                RoomDlg _roomDlg = roomDlg.GetComponent<RoomDlg>();
                if (_roomDlg != null)
                {
                    _roomDlg.AnimBubbleTip();
                }
            }
        }
    }

    private void Recv_CancelGame()
    {
        Debug.LogFormat("Recv_CancelGame: name[{0}], isloaded[{1}]", SceneManager.GetActiveScene().name, SceneManager.GetActiveScene().isLoaded);

        // In a loaded Switch scene, the cancel is passed to SwitchCanvasController.ReturnHall and
        // the method stops, even if the camera or controller is missing. While that scene is still
        // loading, or in any other scene, ready flags are reset and a notice leads back to the
        // Hall.
        if (SceneManager.GetActiveScene().isLoaded)
        {
            if ("Switch".Equals(SceneManager.GetActiveScene().name))
            {
                GameObject mainCamera = GameObject.Find("Main Camera");
                if (mainCamera != null)
                {
                    SwitchCanvasController switchCanvasController = mainCamera.GetComponent<SwitchCanvasController>();
                    if (switchCanvasController != null)
                    {
                        switchCanvasController.ReturnHall();
                    }
                }
                return;
            }
        }

        NetManager.Instance().userData.ResetRoomMemberReadyStatus();
        CommonFunc.ShowMessage("游戏异常，已终止", 1, () =>
        {
            SceneManager.LoadScene("Hall");
        });
    }
    
    private void ReceiveGift_Hall(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        GameObject roomObj = GameObject.Find("Canvas/Room");
        if (roomObj != null)
        {
            RoomDlg roomDlg = roomObj.GetComponent<RoomDlg>();
            if (roomDlg != null)
            {
                roomDlg.PlayGiftAnim(receiveGiftData);
            }
        }
    }

    private void Recv_Destroy()
    {
        // Ends the application. Unity ignores Application.Quit in the editor.
        Application.Quit();
    }

    public void ResetBeforeLoadRecover()
    {
        // Resets only Stones, Bricks, CatanIsland, BearsPark and Santorini, all with
        // GameMode.Online. Other games are left untouched.
        if (NetManager.Instance().userData.gameid == (int)GameType.Stones)
        {
            NetRecvMsgStones.ResetBeforeLoadStones(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Bricks)
        {
            NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.CatanIsland)
        {
            NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.BearsPark)
        {
            NetRecvMsgBearsPark.ResetBeforeLoadBearsPark(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Santorini)
        {
			NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.Online);
        }
    }

    public void ResetBeforeLoadGameScene()
    {
        // The run mode is Online when the local user is in the room member list and Watch when
        // not. Only games that take a RunMode receive this value; the rest get fixed modes, such
        // as Dominion_RunMode.Net or RunMode.None for Saboteur. Carcassonne has no branch here.
        RunMode curRunStatus = RunMode.Online;
        RoomMemberData selfRoomData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        if (selfRoomData == null)
        {
            curRunStatus = RunMode.Watch;
        }

        if (NetManager.Instance().userData.gameid == (int)GameType.Manila)
        {
            NetRecvMsgManila.ResetBeforeLoadManila(curRunStatus);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Stones)
        {
            NetRecvMsgStones.ResetBeforeLoadStones(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Bricks)
        {
            NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.CatanIsland)
        {
            NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.BearsPark)
        {
            NetRecvMsgBearsPark.ResetBeforeLoadBearsPark(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Duel)
        {
            NetRecvMsgDuel.ResetBeforeLoadDuel(curRunStatus);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Dominion)
        {
            NetRecvMsgDominion.ResetBeforeLoadDominion(Dominion_RunMode.Net);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Art)
        {
            NetRecvMsgArt.ResetBeforeLoadArt(curRunStatus);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Citadels)
        {
            NetRecvMsgCitadels.ResetBeforeLoadCitadels(curRunStatus);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Santorini)
        {
            NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.LoveLetter)
        {
            NetRecvMsgLoveLetter.ResetBeforeLoadLoveLetter(LLRunMode.Net);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Avalon)
        {
            NetRecvMsgAvalon.ResetBeforeLoadAvalon();
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Uno)
        {
            NetRecvMsgUno.ResetBeforeLoadUno(curRunStatus);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.MillionsOfDollars)
        {
            NetRecvMsgMillionsOfDollars.ResetBeforeLoadMOD();
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Saboteur)
        {
            NetRecvMsgSaboteur.ResetBeforeLoadSaboteur(RunMode.None);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Gizmos)
        {
            NetRecvMsgGizmos.ResetBeforeLoadScence(curRunStatus);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.SpiceRoad)
        {
            NetRecvMsgSpiceRoad.ResetBeforeLoadSpiceRoad(curRunStatus);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Stockpile)
        {
            NetRecvMsgStockpile.ResetBeforeLoadScence(curRunStatus);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Wonder)
        {
            NetRecvMsgWonder.ResetBeforeLoadWonder(RunMode.Online);
        }
    }

    public void ResetAfterRecvSyncData(int userid)
    {
        // Used for a data sync. When the given user is in the room member list, this defers to
        // ResetBeforeLoadGameScene. Otherwise each game gets its watch mode, and Carcassonne is
        // handled by setting CCS_Data.runMode directly.
        Debug.Log("ResetAfterRecvSyncData");
        if (NetManager.Instance().userData.GetRoomMemberDataByUserID(userid) != null)
        {
            ResetBeforeLoadGameScene();
            return;
        }

        if (NetManager.Instance().userData.gameid == (int)GameType.Carcassonne)
        {
            CCS_Data.runMode = RunMode.Watch;
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Manila)
        {
            NetRecvMsgManila.ResetBeforeLoadManila(RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Stones)
        {
            NetRecvMsgStones.ResetBeforeLoadStones(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Bricks)
        {
            NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.CatanIsland)
        {
            NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.BearsPark)
        {
            NetRecvMsgBearsPark.ResetBeforeLoadBearsPark(GameMode.Online);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Duel)
        {
            NetRecvMsgDuel.ResetBeforeLoadDuel(RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Dominion)
        {
            NetRecvMsgDominion.ResetBeforeLoadDominion(Dominion_RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Art)
        {
            NetRecvMsgArt.ResetBeforeLoadArt(RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Citadels)
        {
            NetRecvMsgCitadels.ResetBeforeLoadCitadels(RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Avalon)
        {
            NetRecvMsgAvalon.ResetBeforeLoadAvalon();
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Uno)
        {
            NetRecvMsgUno.ResetBeforeLoadUno(RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.MillionsOfDollars)
        {
            NetRecvMsgMillionsOfDollars.ResetBeforeLoadMOD();
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Stockpile)
        {
            NetRecvMsgStockpile.ResetBeforeLoadScence(RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Saboteur)
        {
            NetRecvMsgSaboteur.ResetBeforeLoadSaboteur(RunMode.None);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Gizmos) 
        {
            NetRecvMsgGizmos.ResetBeforeLoadScence(RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.SpiceRoad)
        {
            NetRecvMsgSpiceRoad.ResetBeforeLoadSpiceRoad(RunMode.Watch);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Wonder)
        {
            NetRecvMsgWonder.ResetBeforeLoadWonder(RunMode.Watch);
        }
    }

    public void ResetBeforeLoadReplay()
    {
        // Sets replay modes: RunMode.Replay, GameMode.History, or a game's own play-video mode.
        // Games without a branch are left as they are.
        if (NetManager.Instance().userData.gameid == (int)GameType.Manila)
        {
            NetRecvMsgManila.ResetBeforeLoadManila(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Stones)
        {
            NetRecvMsgStones.ResetBeforeLoadStones(GameMode.History);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Bricks)
        {
            NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.History);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.CatanIsland)
        {
            NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.History);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.BearsPark)
        {
            NetRecvMsgBearsPark.ResetBeforeLoadBearsPark(GameMode.History);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Duel)
        {
            NetRecvMsgDuel.ResetBeforeLoadDuel(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Dominion)
        {
            NetRecvMsgDominion.ResetBeforeLoadDominion(Dominion_RunMode.PlayVideo);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Art)
        {
            NetRecvMsgArt.ResetBeforeLoadArt(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Wonder)
        {
            NetRecvMsgWonder.ResetBeforeLoadWonder(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Santorini)
        {
            NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.History);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.LoveLetter)
        {
            NetRecvMsgLoveLetter.ResetBeforeLoadLoveLetter(LLRunMode.PlayVideo);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Citadels)
        {
            NetRecvMsgCitadels.ResetBeforeLoadCitadels(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Uno)
        {
            NetRecvMsgUno.ResetBeforeLoadUno(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Stockpile)
        {
            NetRecvMsgStockpile.ResetBeforeLoadScence(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Saboteur)
        {
            NetRecvMsgSaboteur.ResetBeforeLoadSaboteur(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Gizmos)
        {
            NetRecvMsgGizmos.ResetBeforeLoadScence(RunMode.Replay);
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.SpiceRoad)
        {
            NetRecvMsgSpiceRoad.ResetBeforeLoadSpiceRoad(RunMode.Replay);
        }
    }
    
    private void PrepareAfterLoadComplete()
    {
        // The handler is told the scene is ready first. The server is told the user is in the game
        // only when the local user is a room member, so spectators send nothing.
        gameRecvMsg.GameSceneLoadComplete();

        RoomMemberData selfRoomData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        if (selfRoomData != null)
        {
            NetManager.Instance().netSendMsg.Send_AlreadyInGame();
        }
    }
}

/// <summary>
/// Contract for the per-game handlers that Init creates. NetRecvMessage calls each of these members
/// at a fixed point in its own flow.
/// </summary>
public abstract class NetRecvMsgBase
{
    /// <summary>
    /// Receives the local user's sync after ResetAfterRecvSyncData has run, with the raw text, the
    /// envelope and the parsed body.
    /// </summary>
    public abstract void DataSync(string message, MessageBaseBean msg, JsonData jsonData);

    /// <summary>
    /// Called in a game scene after the room member list has been rebuilt from a player-list
    /// message.
    /// </summary>
    public abstract void RefreshMembersInRoom();

    /// <summary>
    /// Called with the typed gift data only while a game scene is active.
    /// </summary>
    public abstract void ReceiveGift(ReceiveGiftData receiveGiftData);

    /// <summary>
    /// Called from PrepareAfterLoadComplete, before Send_AlreadyInGame is sent.
    /// </summary>
    public abstract void GameSceneLoadComplete();
    // 游戏中接收到消息的处理
    public abstract void RecvMessageInGame(string message, MessageBaseBean msg);
}
