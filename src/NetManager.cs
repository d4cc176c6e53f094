/*
 * Holds one shared NetManager with the player's data and two XMPP connections: a game client and a
 * broadcast (loudspeaker) client. When both point at the same host and port, these are the same
 * object. Connecting goes through XMPPClientConnect or XMPPLoudspeakerClientConnect, whose
 * callbacks attach handlers through InitClientCallback or LoudspeakerConnectCallback. When a room
 * id is set, XMPP_JoinRoom then builds or rejoins an XMPPRoom, and the room's join callbacks drive
 * HallDlg, voice chat and RecoverGame's scene change. Room chat goes to netRecvMsg and broadcast
 * text goes to netLoudspeaker. RequestLeaveRoom resets the room state in userData and is reused by
 * the disconnect, kick, jump and reset paths.
 */
using System.Collections.Generic;
using XMPP;
using XMPP.protocol.x.muc;
using XMPP.protocol.client;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class NetManager
{
    #region 字段
    /// <summary>
    /// Assigned only inside Instance(); other code reaches the singleton through Instance() rather
    /// than this field.
    /// </summary>
    private static NetManager instance;

    public UserData userData;

    public SystemConfigData systemConfigData;

    public float lastSendRealTime;

    /// <summary>
    /// May reference the same object as loudspeakerClient; several methods compare the two by
    /// reference so they only add or remove their own handlers on a shared connection instead of
    /// overwriting the broadcast ones.
    /// </summary>
    public XMPPClient client;
    /// <summary>
    /// Set only by InitRoomCallback or InitWatchRoomCallback once a join succeeds, and nulled by
    /// RequestLeaveRoom; when it is still set, XMPP_JoinRoom rejoins this same room on the current
    /// client.
    /// </summary>
    public XMPPRoom room;

    /// <summary>
    /// Set by LoudspeakerConnectCallback and nulled when it is replaced in
    /// XMPPLoudspeakerClientConnect or reset in ResetAllClient.
    /// </summary>
    public XMPPClient loudspeakerClient;

    /// <summary>
    /// Stored by roomWillJoinCallback and consumed once by HandleRoomJoinNative.
    /// </summary>
    XMPPRoom.RoomJoinHandle roomJoinNativeHandle;

    public NetSendMessage netSendMsg;

    public NetRecvMessage netRecvMsg;

    public NetLoudspeaker netLoudspeaker;

    /// <summary>
    /// Chooses the join callbacks in XMPP_JoinRoom and which request ResendRequest sends;
    /// RequestLeaveRoom sets it back to false.
    /// </summary>
    public bool watchModeWhenJoin;
    public bool jumpMode;

    /// <summary>
    /// Set to true right before the recover or watch callback is invoked; nothing in this class
    /// clears it.
    /// </summary>
    public bool isInRecoverStatus;

    public delegate void SendRecoverRequestCallback();
    /// <summary>
    /// When null, SendRecoverRequest does nothing and leaves isInRecoverStatus unchanged; the same
    /// holds for _sendWatchRequest.
    /// </summary>
    SendRecoverRequestCallback _sendRecoverRequest;

    public delegate void SendWatchRequestCallback();
    SendWatchRequestCallback _sendWatchRequest;

    public List<WebGameInfo> webGameInfos = new List<WebGameInfo>();

    public bool enterRecordMode;
    public bool joinRoomMode;

    #endregion

    #region 方法

    /// <summary>
    /// The first call builds the instance together with its data and message objects; later calls
    /// return the same object. It does not call InitGameNetHandler.
    /// </summary>
    public static NetManager Instance()
    {
        if (instance == null)
        {
            instance = new NetManager();
            instance.userData = new UserData();

            instance.systemConfigData = new SystemConfigData();

            instance.netSendMsg = new NetSendMessage();
            instance.netRecvMsg = new NetRecvMessage();
            instance.netLoudspeaker = new NetLoudspeaker();
        }

        return instance;
    }

    /// <summary>
    /// Called by RecoverGame after the web game scene is loaded, so both message objects are
    /// initialised again on each recovery into that scene.
    /// </summary>
    public void InitGameNetHandler()
    {
        //回调需要的消息
        instance.netSendMsg.Init();

        //回调需要的消息
        instance.netRecvMsg.Init();
    }

    /// <summary>
    /// 初始化恢复游戏func
    /// </summary>
    public void InitRecoverRequest(SendRecoverRequestCallback func)
    {
        _sendRecoverRequest = func;
    }

    public void InitWatchRequest(SendWatchRequestCallback func)
    {
        _sendWatchRequest = func;
    }

    /// <summary>
    /// Reuse comes first. A connected broadcast client at the same host and port is handed straight
    /// to the callback, synchronously. A disconnected one becomes client and is reconnected. A
    /// connected game client at the same address is reused. Any other existing client is dropped
    /// and a new one is built. The client field is set here only in the shared-reconnect branch;
    /// otherwise it is set when the callback calls InitClientCallback.
    /// </summary>
    public void XMPPClientConnect(string host, int port, XMPPClient.XMPPClientConnectCallback xmppClientConnectCallback)
    {
        // Only the host is checked; a zero or negative port goes on to the connection code.
        if (string.IsNullOrEmpty(host))
        {
            CommonFunc.ShowMessage("游戏服务器地址错误，无法连接", 0, null);
            return;
        }

        //显示正在等待进入房间
        CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
        //是否与喇叭连接相同
        if (loudspeakerClient != null && loudspeakerClient.config.host == host && loudspeakerClient.config.port == port)
        {
            if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECTED)
            {
                // An older, separate game client is cleared of handlers before it is disconnected.
                // That way disConnectCallback, which leaves the room and shows dialogs, is no
                // longer attached to it.
                if (loudspeakerClient != client && client != null)
                {
                    ClearClientCallback(client);
                    //需要停止之前的游戏
                    if (client.connectType == XMPPClient.ConnectType.CONNECTED) client.disConnect();
                    client = null;
                }
                xmppClientConnectCallback(loudspeakerClient);
                return;
            }
            else
            {
                // Handlers are added with += so that the broadcast handlers already on the shared
                // client stay attached; InitClientCallback later removes these two one-shot
                // handlers again.
                client = loudspeakerClient;
                client.connectCallback += xmppClientConnectCallback;
                client.disConnectCallback += ClientConnectFailedCallback;
                loudspeakerClient.connect();
                return;
            }
        }

        //如果有连接
        if (client != null)
        {
            //判断之前的服务器地址是否与新服务器地址相同
            if (client.connectType == XMPPClient.ConnectType.CONNECTED && client.config.host == host && client.config.port == port)
            {
                // Here the callback runs synchronously on the reused client, so the loading dialog
                // shown above must be closed by that callback path.
                xmppClientConnectCallback(client);
                return;
            }
            else
            {
                ClearClientCallback(client);
                //需要停止之前的游戏
                if (client.connectType == XMPPClient.ConnectType.CONNECTED) client.disConnect();
                client = null;
            }
        }

        // The new client is not stored in any field yet. The username is built from the user id,
        // so userid 42 gives "user_42".
        XMPPClient xmlStream = new XMPPClient(new XMPPClient.Config()
        {
            host = host,
            port = port,
            username = "user_" + userData.userid,
            password = "123456",
            resource = "unity"
        });
        xmlStream.debug = false;
        // Plain assignment replaces any handlers. A failed connection lands in
        // ClientConnectFailedCallback, which closes the eJoinRoom dialog opened above.
        xmlStream.connectCallback = xmppClientConnectCallback;
        xmlStream.disConnectCallback = ClientConnectFailedCallback;
        xmlStream.connect();
    }

    /// <summary>
    /// Follows the same reuse-or-replace logic for the broadcast server but sets no disconnect
    /// handler. When LoudspeakerConnectCallback is the callback passed in, it stores the client and
    /// attaches the broadcast handlers itself.
    /// </summary>
    public void XMPPLoudspeakerClientConnect(string host, int port, XMPPClient.XMPPClientConnectCallback xmppClientConnectCallback)
    {
        if (string.IsNullOrEmpty(host))
        {
            CommonFunc.ShowMessage("喇叭服务器地址错误，无法连接", 0, null);
            return;
        }
        //是否与喇叭连接相同
        if (loudspeakerClient != null)
        {
            //判断之前的服务器地址是否与新服务器地址相同
            if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECTED && loudspeakerClient.config.host == host && loudspeakerClient.config.port == port)
            {
                xmppClientConnectCallback(loudspeakerClient);
                return;
            }
            else
            {
                // When loudspeakerClient is also client, this removes the game handlers as well,
                // because both names refer to one object.
                ClearClientCallback(loudspeakerClient);
                //需要停止之前的游戏
                if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECTED) loudspeakerClient.disConnect();
                loudspeakerClient = null;
            }
        }

        // Shown only when a new connection is started; the reuse path above shows no dialog.
        CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eNone);

        XMPPClient xmlStream = new XMPPClient(new XMPPClient.Config()
        {
            host = host,
            port = port,
            username = "user_" + userData.userid,
            password = "123456",
            resource = "unity"
        });
        xmlStream.debug = false;
        xmlStream.connectCallback = xmppClientConnectCallback;
        xmlStream.connect();
    }

    private void ClientConnectFailedCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
        Debug.Log("ClientConnectFailedCallback");
    }

    /// <summary>
    /// 连接服务器，角色登陆
    /// </summary>
    public void XMPPConnect(string host, int port)
    {
        // ClientConnectCallback joins the stored room once the connection is up.
        XMPPClientConnect(host, port, ClientConnectCallback);
    }

    /// <summary>
    /// 服务器连接回调
    /// </summary>
    /// <param name="c">连接</param>
    private void ClientConnectCallback(XMPPClient c)
    {
        // This swaps the connect callback to ClientConnectAgainCallback, so later automatic
        // reconnects take the rejoin path instead of this one.
        InitClientCallback(c);

        RoomData roomData = this.userData.curRoomData;
        // A room id of zero or less means no room. The write on the next lines stores the same
        // value back.
        if (roomData.roomid > 0)
        {
            this.XMPP_JoinRoom(roomData.roomid);

            Instance().userData.curRoomData.roomid = roomData.roomid;
        }
    }
    /// <summary>
    /// A separate client gets all four handlers by assignment. A shared client gets its game
    /// handlers removed and then only the connect and message handlers added back, which keeps the
    /// broadcast disconnect and reconnecting handlers and prevents duplicates. Removing a handler
    /// that is not attached has no effect on a C# delegate.
    /// </summary>
    public void InitClientCallback(XMPPClient c)
    {
        client = c;
        if (loudspeakerClient == client)
        {
            client.reConnectingCallback -= reConnectingCallback;
            client.receivedMessageCallback -= receivedMessageCallback;
            client.connectCallback -= ClientConnectAgainCallback;
            client.disConnectCallback -= disConnectCallback;
            client.connectCallback -= ClientConnectCallback;
            client.disConnectCallback -= ClientConnectFailedCallback;

            client.connectCallback += ClientConnectAgainCallback;
            client.receivedMessageCallback += receivedMessageCallback;
        }
        else
        {
            client.connectCallback = ClientConnectAgainCallback;
            client.disConnectCallback = disConnectCallback;
            client.reConnectingCallback = reConnectingCallback;
            client.receivedMessageCallback = receivedMessageCallback;
        }
    }

    /// <summary>
    /// Nulls all four delegates, including any broadcast handlers when the client is shared.
    /// </summary>
    private void ClearClientCallback(XMPPClient c)
    {
        c.disConnectCallback = null;
        c.reConnectingCallback = null;
        c.receivedMessageCallback = null;
        c.connectCallback = null;
    }

    /// <summary>
    /// 服务器再次连接回调
    /// </summary>
    /// <param name="pclient">连接</param>
    private void ClientConnectAgainCallback(XMPPClient pclient)
    {
        // Runs after a reconnect. In Hall with the room panel still open, it leaves the room and
        // reloads Hall. In any scene other than Login or Hall, it rejoins the stored room.
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        InitClientCallback(pclient);
        string LaodSceneName = SceneManager.GetActiveScene().name;
        if (LaodSceneName == "Hall")
        {
            GameObject obj = GameObject.Find("Canvas/Room");
            if (obj != null)
            {
                //在大厅，但是房间还是打开状态，那么返回大厅
                RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
        }
        if (LaodSceneName != "Login" && LaodSceneName != "Hall")
        {
            RoomData roomData = this.userData.curRoomData;
            if (roomData.roomid <= 0)
            {
                Debug.LogWarning("查找不到当前进入的房间");
                return;
            }
            // Setting this makes the join handler (HandleRoomJoinGameProcedure or
            // reRoomJoinCallback) call RecoverGame once the room is joined again.
            this.userData.bIsPlaying = true;
            Instance().userData.curRoomData.roomid = roomData.roomid;
            this.XMPP_JoinRoom(roomData.roomid);
        }
    }

    /// <summary>
    /// The room is left on every disconnect, before the type is checked. For APP_PAUSE no dialog is
    /// shown, and when Application.isPlaying is false no dialog is shown at all.
    /// </summary>
    private void disConnectCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
        Instance().RequestLeaveRoom();
        if (Application.isPlaying)
        {
            if (type == XMPPClient.DisConnType.APP_PAUSE)
            {
                return;
            }
            else if (type == XMPPClient.DisConnType.BE_KICKED)
            {
                CommonFunc.ShowOnlyEnsureDlg();
            }
            else
            {
                CommonFunc.ShowEnsureDlg();
            }
        }
    }

    /// <summary>
    /// The eNone loading dialog opened here is closed by ClientConnectAgainCallback when the
    /// reconnect succeeds.
    /// </summary>
    private void reConnectingCallback(XMPPClient c)
    {
        CommonFunc.ShowMessage("连接断开, 正在重连...", 2, null);
        CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eNone);
    }

    /// <summary>
    /// 收到服务器消息的回调
    /// </summary>
    /// <param name="c">连接</param>
    /// <param name="message">内容</param>
    /// <param name="username">用户名或昵称</param>
    private void receivedMessageCallback(XMPPClient c, string message, string username, XMPPClient.MessageType type)
    {
    }

    #endregion
    #region 登陆

    /// <summary>
    /// With no client, it reconnects to the stored room host and port, but only when the host is
    /// non-empty and the port is above zero. It skips a shared client, leaving that to
    /// CheckLoudspeakerClient, and skips one already in REDISCONNECT. A connected client is left
    /// alone.
    /// </summary>
    public void CheckClient()
    {
        if (client == null)
        {
            //中断之后并且解散之后
            RoomData roomdata = Instance().userData.curRoomData;
            if (string.IsNullOrEmpty(roomdata.host) || roomdata.port <= 0)
            {
                //应该是不存在这种情况的，如果存在那么应该去创建新房间，进入别的房间
                return;
            }
            else
            {
                //重连
                XMPPClientConnect(roomdata.host, roomdata.port, ClientConnectAgainCallback);
                return;
            }
        }
        else if (loudspeakerClient == client)
        {
            return;
        }
        else if (client.connectType == XMPPClient.ConnectType.REDISCONNECT)
        {
            return;
        }

        if (client.connectType != XMPPClient.ConnectType.CONNECTED)
        {
            // Only the connect handler is replaced; the disconnect, reconnecting and message
            // handlers from InitClientCallback stay in place.
            client.connectCallback = ClientConnectAgainCallback;
            client.connect();
        }
    }

    #endregion


    #region 登录登陆

    /// <summary>
    /// Returns silently unless the client is connected and the stored room id is above zero. The
    /// local room declared below hides the field; the field is only set when a join callback calls
    /// InitRoomCallback or InitWatchRoomCallback.
    /// </summary>
    void XMPP_JoinRoom(int roomid)
    {
        if (client != null && client.connectType == XMPPClient.ConnectType.CONNECTED)
        {
            RoomData extern_data;
            extern_data = Instance().userData.curRoomData;
            if (extern_data.roomid <= 0)
            {
                return;
            }

            if (this.room != null)
            {
                //重连前的房间，更换新的连接服务器
                this.room.join(client);
            }
            else
            {
                // The chat id text goes into the Config constructor, while the nickname member is
                // then set from nickName.
                string nickname = extern_data.chatid.ToString();
                XMPPRoom room = new XMPPRoom(new XMPPRoom.Config(nickname, extern_data.chatService)
                {
                    nickname = extern_data.nickName,
                    password = extern_data.password,
                });
                // Watch mode gets a different join handler and no kick handler.
                if(!watchModeWhenJoin)
                {
                    room.joinCallback = roomJoinCallback;
                    room.beKickCallback = roomBeKickCallback;
                }
                else
                {
                    room.joinCallback = WatchRoomJoinCallback;
                }
                // Set in both modes. The join is paused in roomWillJoinCallback until
                // HandleRoomJoinNative runs the stored handle.
                room.roomWillJoinCallback = roomWillJoinCallback;
                room.joinFailCallback = roomJoinFailCallback;
                room.join(client);
            }
        }
    }

    /// <summary>
    /// Reached only through ResendRequest when watch mode is off.
    /// </summary>
    void SendRecoverRequest()
    {
        if(_sendRecoverRequest != null)
        {
            isInRecoverStatus = true;
            _sendRecoverRequest.Invoke();
        }        
    }

    /// <summary>
    /// Handles the first successful join. InitRoomCallback swaps the join handler to
    /// reRoomJoinCallback, so later rejoins skip JoinVoiceRoom.
    /// </summary>
    private void roomJoinCallback(XMPPRoom r, Affiliation affiliation, Role role)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);

        InitRoomCallback(r);

        HandleRoomJoinGameProcedure();
    }

    //当加入房间时，根据情况作不同的游戏流程处理
    void HandleRoomJoinGameProcedure()
    {
        //检查是否正在创建中
        GameObject canvasObj = GameObject.Find("/Canvas/Hall");
        // The Hall canvas exists only in the lobby. When PrepareOnlineAIGameData returns true, the
        // method returns early and skips EnterRoom, voice and the recovery check.
        if (canvasObj != null)
        {
            HallDlg ldlg = canvasObj.GetComponent<HallDlg>();
            if (ldlg.PrepareOnlineAIGameData()) return;
            //#128256出现bug，房间号没更新，加入房间之前执行
            ldlg.EnterRoom();
            JoinVoiceRoom();
        }

        //检测是否需要恢复之前的游戏 服务加入房间之后 情况1 进入游戏后中断恢复 情况2 群里点击祝你好井自动加入游戏
        if (this.userData.bIsPlaying)
        {
            // The flag is cleared before RecoverGame, so each time it is set it triggers at most
            // one recovery.
            this.userData.bIsPlaying = false;
            //#128256不用每次都发个请求恢复房间信息吧
            RecoverGame();
        }
    }

    /// <summary>
    /// With gameid 5 and roomid 1203 the voice room is "5_1203". If either value is zero or less,
    /// JoinRoom is still called, with an empty name.
    /// </summary>
    public void JoinVoiceRoom()
    {
        if (GVoiceController.Instance() != null)
        {
            string roomName = GetVoiceRoomName();
            GVoiceController.Instance().JoinRoom(roomName);
        }
    }

    string GetVoiceRoomName()
    {
        if (Instance().userData.gameid <= 0 || Instance().userData.curRoomData.roomid <= 0) return "";
        return string.Format("{0}_{1}", Instance().userData.gameid, Instance().userData.curRoomData.roomid);
    }

    /// <summary>
    /// Game ids at or above GAME_Fruit are treated as web games. Their DescribeData is refreshed
    /// from the first fightList entry whose launch id matches, and if none matches the method
    /// returns without changing scene. Other ids go through the Switch scene.
    /// </summary>
    public void RecoverGame()
    {
        GVoiceController.Instance().ResetCallback();
        if (Instance().userData.gameid >= (int)GameType.GAME_Fruit)//网页游戏
        {
            if (Instance().userData.gameid != Instance().userData.DescribeData.gameLaunchId)
            {
                GameItemData itemdata = null;
                // Only the first matching entry is used.
                foreach (GameItemData item in Instance().userData.fightList)
                {
                    if (item.gameLaunchId == Instance().userData.gameid)
                    {
                        itemdata = item;
                        break;
                    }
                }
                if (itemdata == null)
                {
                    return;
                }
                Instance().userData.DescribeData.gameLaunchId = itemdata.gameLaunchId;
                Instance().userData.DescribeData.gameDownloadUrl = itemdata.gameDownloadUrl;
                Instance().userData.DescribeData.gameNameCh = itemdata.gameNameCh;
                Instance().userData.DescribeData.gameNameEn = itemdata.gameNameEn;
            }
            SceneManager.LoadScene("WebGame");
            Instance().InitGameNetHandler();
        }
        else
        {
            // The scene name is the enum member's name, so a gameid equal to GameType.GAME_Chess
            // gives "GAME_Chess". An id with no defined member gives its number as text.
            SwitchScene.nextSceneName = ((GameType)Instance().userData.gameid).ToString();
            // SwitchScene decides when these actions run; this code only hands them over.
            SwitchScene.beforeLoadAction = Instance().netRecvMsg.ResetBeforeLoadRecover;
            SwitchScene.completeAction = Instance().netSendMsg.Send_CheckRoomStatus;
            SceneManager.LoadScene("Switch");
        }

    }

    /// <summary>
    /// 被服务器主动踢出房间
    /// </summary>
    private void roomBeKickCallback(XMPPRoom r, string reason)
    {
        // Leaves the room first, so the Login scene starts with no room data.
        RequestLeaveRoom();
        SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// Pauses the XMPP join. It keeps the handle and asks the web service to join with the stored
    /// room id and password, and HandleRoomJoinNative continues the join later.
    /// </summary>
    private void roomWillJoinCallback(XMPPRoom r, XMPPRoom.RoomJoinHandle roomJoinHandle)
    {
        WebManager.Instance().reJoinRoomByNative = true;
        roomJoinNativeHandle = roomJoinHandle;
        WebSendMessage.Instance().SendJoinRoomService(Instance().userData.curRoomData.roomid, Instance().userData.curRoomData.password);
    }

    /// <summary>
    /// The handle is cleared after one call, so repeated calls do nothing until
    /// roomWillJoinCallback stores a new one.
    /// </summary>
    public void HandleRoomJoinNative()
    {
        if (roomJoinNativeHandle != null)
        {
            roomJoinNativeHandle(this.room);
            roomJoinNativeHandle = null;
        }
    }

    /// <summary>
    /// 加入房间失败
    /// </summary>
    private void roomJoinFailCallback(XMPPRoom r, ErrorType type, ErrorCode code)
    {
        // Setting the room id to -1 stops the connect callbacks and XMPP_JoinRoom from trying this
        // room again.
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
        this.userData.curRoomData.roomid = -1;
        CommonFunc.ShowMessage("加入房间失败", 0, null);
    }

    /// <summary>
    /// 离开了房间
    /// </summary>
    private void RoomLeaveCallback(XMPPRoom r)
    {
        // Does the same as the Hall branch of ClientConnectAgainCallback. RequestLeaveRoom clears
        // this handler before calling leave().
        Debug.Log("RoomLeaveCallback");
        string LaodSceneName = SceneManager.GetActiveScene().name;
        if (LaodSceneName == "Hall")
        {
            GameObject obj = GameObject.Find("Canvas/Room");
            if (obj != null)
            {
                //在大厅，但是房间还是打开状态，那么返回大厅
                RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
        }
    }

    /// <summary>
    /// Stores the joined room and replaces its join handler, so any later join on this room goes to
    /// reRoomJoinCallback.
    /// </summary>
    private void InitRoomCallback(XMPPRoom r)
    {
        this.room = r;
        this.room.receivedMessageCallback = roomReceivedMessageCallback;                //收到聊天消息的回调
        this.room.joinCallback = reRoomJoinCallback;                //加入房间的再次回调回调
        this.room.leaveCallback = RoomLeaveCallback;
    }

    /// <summary>
    /// 收到房间聊天消息
    /// </summary>
    private void roomReceivedMessageCallback(XMPPRoom r, string nickname, string message)
    {
        this.netRecvMsg.RecvMessageInGame(message);
    }

    /// <summary>
    /// Runs when the same room is rejoined after a reconnect. It does not close a loading dialog,
    /// and it recovers the game only if ClientConnectAgainCallback set bIsPlaying.
    /// </summary>
    private void reRoomJoinCallback(XMPPRoom r, Affiliation affiliation, Role role)
    {
        if (SceneManager.GetActiveScene().name == "Hall")
        {
            GameObject obj = GameObject.Find("Canvas/Hall");
            if (obj != null)
            {
                obj.GetComponent<HallDlg>().EnterRoom();
            }
        }
        if (this.userData.bIsPlaying)
        {
            this.userData.bIsPlaying = false;

            RecoverGame();
        }
    }

    #endregion
    #region 登录发送消息

    /// <summary>
    /// The room must be set when strMsg is non-empty. An empty message sends nothing, but the
    /// suspension check still runs for every game outside the five listed.
    /// </summary>
    public void SendMsgByRoom(string strMsg)
    {
        if (!string.IsNullOrEmpty(strMsg))
        {
            this.room.sendMessage(strMsg);
        }

        if (userData.gameid != (int)GameType.GAME_Okey &&
            userData.gameid != (int)GameType.GAME_Chess &&
            userData.gameid != (int)GameType.GAME_DDZ &&
            userData.gameid != (int)GameType.GAME_ThreeCardPoker &&
            userData.gameid != (int)GameType.GAME_Blackjack)
        {
            WebSendMessage.Instance().CheckUserSuspended();
        }
    }

    #endregion
    #region 离开房间

    /// <summary>
    /// 离开房间
    /// </summary>
    public void RequestLeaveRoom()
    {
        // Voice and userData are reset even when no room is joined. The room handlers are cleared
        // before leave(), so none of this class's room handlers remain attached while leaving.
        if (GVoiceController.Instance() != null)
        {
            GVoiceController.Instance().ResetCallback();
            GVoiceController.Instance().QuitRoom();
        }

        watchModeWhenJoin = false;
        userData.bIsPlaying = false;
        // Minus one marks "no room" for every roomid > 0 check in this class.
        userData.curRoomData.roomid = -1;
        userData.curRoomData.gameMode = 0;
        userData.curRoomData.teamMode = 0;

        userData.roomMemberDataList.Clear();
        userData.chatItemDataList.Clear();
        userData.loudspeakerItemDataList.Clear();

        if (this.room == null)
        {
            return;
        }

        this.room.joinCallback = null;
        this.room.joinFailCallback = null;
        this.room.receivedMessageCallback = null;
        this.room.leaveCallback = null;

        this.room.leave();
        this.room = null;
    }
    #endregion

    #region 观战
    /// <summary>
    /// A watch join skips HallDlg and the bIsPlaying check and goes straight to RecoverGame.
    /// </summary>
    private void WatchRoomJoinCallback(XMPPRoom r, Affiliation affiliation, Role role)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);

        InitWatchRoomCallback(r);

        //进入游戏
        RecoverGame();
    }

    /// <summary>
    /// Reached only through ResendRequest when watchModeWhenJoin is true.
    /// </summary>
    void SendWatchRequest()
    {
        if (_sendWatchRequest != null)
        {
            isInRecoverStatus = true;
            _sendWatchRequest.Invoke();
        }
    }

    /// <summary>
    /// Stores the room and swaps its join handler to reWatchRoomJoinCallback for any later rejoin.
    /// </summary>
    public void InitWatchRoomCallback(XMPPRoom r)
    {
        this.room = r;
        this.room.receivedMessageCallback = roomReceivedMessageCallback;
        this.room.joinCallback = reWatchRoomJoinCallback;     //加入房间的再次回调回调
        this.room.leaveCallback = WatchRoomLeaveCallback;
    }

    private void WatchRoomLeaveCallback(XMPPRoom r)
    {

    }

    /// <summary>
    /// Unlike reRoomJoinCallback, this recovers on every rejoin, with no flag to check.
    /// </summary>
    private void reWatchRoomJoinCallback(XMPPRoom r, Affiliation affiliation, Role role)
    {
        RecoverGame();
    }

    #endregion

    #region 喇叭消息
    /// <summary>
    /// Shows the same dialogs as disConnectCallback, but it does not leave the room.
    /// </summary>
    private void BoardGameDisConnectCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
        if (Application.isPlaying)
        {
            //如果是应用启动，那么直接进入退出应用，断线重进
            if (type == XMPPClient.DisConnType.APP_PAUSE)
            {
                return;
            }
            else if (type == XMPPClient.DisConnType.BE_KICKED)
            {
                CommonFunc.ShowOnlyEnsureDlg();
            }
            else
            {
                CommonFunc.ShowEnsureDlg();
            }
        }
    }

    /// <summary>
    /// Passes the raw message text to netLoudspeaker without checking the sender or type.
    /// </summary>
    private void BoardReceivedMessageCallback(XMPPClient client1, string message, string username, XMPPClient.MessageType type)
    {
        netLoudspeaker.RecvMessage(message);
    }

    /// <summary>
    /// Feeds a fixed sample message to the broadcast parser without any connection. The data field
    /// is itself a JSON string, which is why its quotes are escaped twice.
    /// </summary>
    public void Test()
    {
        string chatMessage = "{\"code\":1,\"data\":\"{\\\"msg\\\":\\\"测试玩家已经连赢3场宝石商人，大家快去挑战他吧~\\\",\\\"nickname\\\":\\\"系统广播\\\",\\\"roominfo\\\":null,\\\"userid\\\":0}\"}";
        Debug.Log(chatMessage);
        netLoudspeaker.RecvMessage(chatMessage);
    }

    /// <summary>
    /// Closes the eNone loading dialog that XMPPLoudspeakerClientConnect opens.
    /// </summary>
    private void BoaraGameClientConnectFailedCallback(XMPPClient client1, XMPPClient.DisConnType disConnType)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        CommonFunc.ShowMessage("连接失败~！", 1.5f, null);
    }

    /// <summary>
    /// Each handler is removed before it is added, so calling this more than once still leaves one
    /// copy of each. The one-shot connect handler is swapped for LoudspeakerConnectAgainCallback.
    /// </summary>
    public void LoudspeakerConnectCallback(XMPPClient pclient)
    {
        this.loudspeakerClient = pclient;
        pclient.connectCallback -= LoudspeakerConnectCallback;
        pclient.connectCallback += LoudspeakerConnectAgainCallback;
        pclient.disConnectCallback -= BoardGameDisConnectCallback;
        pclient.disConnectCallback += BoardGameDisConnectCallback;
        pclient.reConnectingCallback -= reConnectingCallback;
        pclient.reConnectingCallback += reConnectingCallback;
        pclient.receivedMessageCallback -= BoardReceivedMessageCallback;
        pclient.receivedMessageCallback += BoardReceivedMessageCallback;
    }

    /// <summary>
    /// Keeps exactly one BoardGameDisConnectCallback attached after each reconnect of the broadcast
    /// client.
    /// </summary>
    private void LoudspeakerConnectAgainCallback(XMPPClient pclient)
    {
        pclient.disConnectCallback -= BoardGameDisConnectCallback;
        pclient.disConnectCallback += BoardGameDisConnectCallback;
    }

    /// <summary>
    /// A shared connection is reconnected here, with both the broadcast and game connect handlers.
    /// </summary>
    public void CheckLoudspeakerClient()
    {
        // A missing client is created from systemConfigData, and REDISCONNECT is left to finish. A
        // separate, disconnected client is reconnected with its handlers unchanged; only the
        // shared case changes connect handlers.
        if (loudspeakerClient == null)
        {
            XMPPLoudspeakerClientConnect(systemConfigData.trumpetServer, systemConfigData.trumpetPort, LoudspeakerConnectCallback);
            return;
        }
        else if (loudspeakerClient.connectType == XMPPClient.ConnectType.REDISCONNECT)
        {
            return;
        }
        else if (loudspeakerClient.connectType != XMPPClient.ConnectType.CONNECTED)
        {
            if (loudspeakerClient != client)
            {
                //长时间不处理消息时会导致与后台的socket断开联系，这时应该递归回主执行的地方去
                loudspeakerClient.connect();
            }
            else
            {
                // On a shared client, the connect handlers are reset so that one reconnect runs
                // both LoudspeakerConnectCallback and the game rejoin in
                // ClientConnectAgainCallback, each attached once.
                loudspeakerClient.connectCallback -= LoudspeakerConnectAgainCallback;
                loudspeakerClient.connectCallback -= LoudspeakerConnectCallback;
                loudspeakerClient.connectCallback += LoudspeakerConnectCallback;
                loudspeakerClient.connectCallback -= ClientConnectAgainCallback;
                loudspeakerClient.connectCallback += ClientConnectAgainCallback;
                loudspeakerClient.connect();
            }
        }
    }
    #endregion

    #region 公共功能

    /// <summary>
    /// 重发恢复数据请求
    /// </summary>
    public void ResendRequest()
    {
        // Watch mode takes priority; when watch mode is off, the recover request is sent.
        if (watchModeWhenJoin)
        {
            SendWatchRequest();
            return;
        }
        SendRecoverRequest();
    }

    /// <summary>
    /// 正常模式下进入房间
    /// </summary>
    /// <param name="roomid"></param>
    public void JumpIntoRoomForNormalMode(int gameid, int roomid, string pwd)
    {
        // A normal join clears any competition data, while the competition path below sets
        // competitionMode before the same jump.
        Instance().userData.ResetCompetitionData();
        Instance().JumpIntoRoom(gameid, roomid, pwd);
    }

    /// <summary>
    /// 赛制模式下进入房间
    /// </summary>
    /// <param name="roomid"></param>
    public void JumpIntoRoomForCompetition(int gameid, int roomid, string pwd)
    {
        Instance().userData.competitionMode = true;
        Instance().JumpIntoRoom(gameid, roomid, pwd);
    }

    /// <summary>
    /// 跳转进入房间
    /// </summary>
    /// <param name="gameid"></param>
    /// <param name="roomid"></param>
    /// <param name="pwd"></param>
    void JumpIntoRoom(int gameid, int roomid, string pwd)
    {
        // This must run first because it sets the room id to -1; doing it after the assignments
        // below would erase the new room id and password.
        RequestLeaveRoom();
        Instance().jumpMode = true;
        Instance().userData.gameid = gameid;
        Instance().userData.curRoomData.roomid = roomid;
        Instance().userData.curRoomData.password = pwd;

        SceneManager.LoadScene("Hall");
    }

    /// <summary>
    /// 重置所有客户端
    /// </summary>
    public void ResetAllClient()
    {
        //断开连接
        if (loudspeakerClient != null)
        {
            // For a shared client, the room is left and both fields are cleared, so the object is
            // disconnected only once, here.
            ClearClientCallback(loudspeakerClient);
            if (client == loudspeakerClient)
            {
                RequestLeaveRoom();
                ClearClientCallback(client);
                client = null;
            }
            loudspeakerClient.disConnect();
            loudspeakerClient = null;
        }
        if (client != null)
        {
            RequestLeaveRoom();
            ClearClientCallback(client);
            client.disConnect();
            client = null;
        }
    }

    /// <summary>
    /// 在休眠时断开连接
    /// </summary>
    public void DisconnectFromPause()
    {
        // Disconnects both connections but keeps the fields. In a game scene the room id survives
        // RequestLeaveRoom, so 1203 goes to -1 and back to 1203, and a later reconnect rejoins
        // through ClientConnectAgainCallback.
        if (loudspeakerClient != null)
        {
            ClearClientCallback(loudspeakerClient);
            loudspeakerClient.disConnect();
        }
        if (client != null)
        {
            int roomid = this.userData.curRoomData.roomid;
            RequestLeaveRoom();
            //如果当前是游戏场景
            if (CommonFunc.IsInGameScene())
            {
                this.userData.curRoomData.roomid = roomid;
            }
            ClearClientCallback(client);
            // A shared client was already disconnected through loudspeakerClient above.
            if (loudspeakerClient != client)
            {
                client.disConnect();
            }
        }
    }


    /// <summary>
    /// 检查是否是自己
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public bool CheckIsSelf(int userid)
    {
        // Compares against the stored user id of the shared instance.
        if (userid == Instance().userData.userid)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only CONNECTED returns true among the listed states. The CONNECTING, DISCONNECT and
    /// REDISCONNECT states show a message and return false, and any other state reaches the final
    /// return true.
    /// </summary>
    public bool IsLoudspeakerClientConnected()
    {
        if (loudspeakerClient == null)
        {
            CommonFunc.ShowMessage("游戏服务器正在连接中，请稍候", 0, null);
            return false;
        }
        else if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECTED)
        {
            return true;
        }
        else if (loudspeakerClient.connectType == XMPPClient.ConnectType.CONNECTING)
        {
            CommonFunc.ShowMessage("游戏服务器正在连接中，请稍候", 0, null);
            return false;
        }
        else if (loudspeakerClient.connectType == XMPPClient.ConnectType.DISCONNECT)
        {
            CommonFunc.ShowMessage("游戏服务器断开连接，无法开始游戏", 0, null);
            return false;
        }
        else if (loudspeakerClient.connectType == XMPPClient.ConnectType.REDISCONNECT)
        {
            CommonFunc.ShowMessage("游戏服务器重新连接中，无法开始游戏", 0, null);
            return false;
        }
        return true;
    }
    #endregion
}
