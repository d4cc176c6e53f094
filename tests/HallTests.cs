// The hall and rooms, and web games.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>The platform's start as the splash scene leaves it: the system config fetched
    /// (the loudspeaker server's address), then logged in on the main panel.</summary>
    public static class PlatformPlay
    {
        /// <summary>
        /// Path of the main panel's upper panel. The game list cells sit under it at
        /// GameList/Viewport/Content/Game{index}, where the index follows the order of the Games
        /// list below.
        /// </summary>
        public const string PK = "Canvas/UIRoot/MainPanel/UpPanel/PK";
        /// <summary>
        /// The system config, left without its closing brace so that LogIn can splice in extra
        /// fields before adding "}". An extra must therefore begin with a comma. The costs set here
        /// are what the dialogs later show; for example, kick_user_cost "1" is the 1 in the kick
        /// panel's tip.
        /// </summary>
        public const string Config = "{\"common_source_version\":\"1\",\"louder_server\":\"louder.example\",\"louder_port\":\"5222\",\"modify_nickname_cost\":\"10\",\"modify_icon_cost\":\"10\",\"create_room_nopwd_cost\":\"0\",\"create_room_pwd_cost\":\"5\",\"speak_louder_cost\":\"2\",\"kick_user_cost\":\"1\",\"stone_ex_gold_rate\":\"100\",\"is_game_open\":true,\"louder_default_message\":\"\",\"official_website\":\"\",\"share_reward_gold\":\"10\",\"welcome_pic_url\":\"\",\"welcome_pic_delay\":\"0\",\"ad_stone_limit\":\"1\",\"ad_standings_limit\":\"1\",\"ad_stone_count\":\"1\",\"ad_gold_count\":\"1\",\"ad_gold_limit\":\"1\",\"ad_gold_delay\":\"1\",\"gift_daily_gold_count\":\"1\",\"gift_daily_gold_limit\":\"1\",\"gift_sys_gold_count\":\"1\",\"gift_sys_gamecard_count\":\"1\",\"web_charge_url\":\"\"";
        /// <summary>
        /// The main panel's game list, in cell order: index 0 is game 3, index 1 is game 6
        /// (locked), index 2 is the web game 24 and index 3 is game 10. HallWithRoomList(2) relies
        /// on this order to reach game 24.
        /// </summary>
        public const string Games = "{\"fromType\":2,\"content\":[{\"id\":3,\"gameLaunchId\":3,\"gameNameCh\":\"璀璨宝石\",\"unLocked\":true},{\"id\":6,\"gameLaunchId\":6,\"gameNameCh\":\"卡坦岛\",\"unLocked\":false},{\"id\":24,\"gameLaunchId\":24,\"gameNameCh\":\"水果\",\"unLocked\":true},{\"id\":10,\"gameLaunchId\":10,\"gameNameCh\":\"现代艺术\",\"unLocked\":true}]}";

        /// <summary>
        /// Logs in with the config and answers the board-games request, so the main panel fills its
        /// game list. configExtra is spliced into the config, and beforeLogin runs inside the
        /// login's own hook, ahead of the game list's answer.
        /// </summary>
        public static Session LogIn(string configExtra = "", System.Action beforeLogin = null, string loginExtra = "")
        {
            // The config string is closed here: Config + configExtra + "}". With an empty extra,
            // the JSON is just Config with its brace restored.
            return Play.LoggedIn(loginExtra: loginExtra, config: Config + configExtra + "}", beforeLogin: () =>
            {
                // The caller's hook runs first. This lets a test seed state the login reads, such
                // as push data, before the panels are built.
                beforeLogin?.Invoke();
                WebServer.SetResponse("GetBoardGamesInfo", Play.Ok(Games));
            });
        }

        /// <summary>Starts a listed game (Stones first; its tutorial, and Art's, already seen; Art's bundle
        /// downloaded first): the Hall scene.</summary>
        public static void IntoHall(Session s, int game = 0)
        {
            // Marks the Stones tutorial as seen, so the list click leads to the hall. Without
            // these flags the same click opens the game's own scene, as the unlocked-game test
            // shows.
            PlayerPrefs.SetInt("Stones", 1);
            // The same flag for Art's tutorial.
            PlayerPrefs.SetInt("Art", 1);
            // A source version for the game, so the bundle check has an answer before the bundles
            // are fetched.
            WebServer.SetResponse("GetGameSourceVersion", Play.Ok("{\"sourceversion\":[1]}"));
            WebServer.SetResponse("_commonres", "bundle");
            WebServer.SetResponse("art", "bundle");
            // An empty string means the player is in no room. The other-room test answers with a
            // room instead, and that raises the go-back dialog.
            WebServer.SetResponse("CheckUserInRoomService", Play.Ok("\"\""));
            // Clicks the cell of the given index and gives the scene change a second.
            s.Do("click " + PK + "/GameList/Viewport/Content/Game" + game, "wait 1");
        }
    }

    /// <summary>
    /// Hall, room, match, web-game and platform-panel tests. They drive the UI through the session
    /// and answer the web services and the game server by hand.
    /// </summary>
    public class HallTests
    {
        /// <summary>
        /// Room 11 of game 3: four seats, one present, status 0 and a 30 s turn time. Tests derive
        /// variants with Replace. Because the string holds a single "}", Replace("}",
        /// ",\"password\":\"88\"}") appends a password field just before the closing brace.
        /// </summary>
        const string Room11 = "{\"roomid\":11,\"gameid\":3,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"Bob的房间\",\"maxnum\":4,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":30,\"nickname\":\"Bob\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}";
        /// <summary>
        /// The seat list that message 101 carries: user 9 in seat 0 and ready, user 7 in seat 1 and
        /// not ready. User 7 is the logged-in player, as the later own-ready, kick and mic
        /// assertions show.
        /// </summary>
        const string Players = "{\"playerlist\":[{\"userid\":9,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":false,\"isonline\":true}]}";

        /// <summary>In the hall of Stones, with its room list answered.</summary>
        static Session HallWithRoomList(int game = 0)
        {
            // Builds the hall state from a fresh login. The room list answer is set before the
            // drag-down, so the refresh that the drag triggers receives it.
            Session s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s, game);
            WebServer.SetResponse("GetRoomListService", Play.Ok("{\"page\":1,\"total\":1,\"custom\":{\"lightAchievement\":false},\"content\":[" + Room11 + "]}"));
            // Drag-down-end refreshes the room list, which makes the GetRoomListService request
            // the answer above serves.
            s.Do("tap Canvas/Hall HallDlg.OnDragDownEnd", "wait 1");
            return s;
        }

        /// <summary>Ann in Bob's room 11 of Stones, its members shown.</summary>
        internal static Session InRoom11()
        {
            // Joins through the hall list and then pushes the seat list. Without the 101 message
            // the room panel would have no members, and seat-based taps such as Seat0's avatar
            // would find no player.
            Session s = HallWithRoomList(0);
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 2", "server " + Play.Msg(101, Players));
            return s;
        }

        /// <summary>
        /// Decrypts the body of the most recent request to a service, so assertions can match plain
        /// JSON. Only the last request is read, and LINQ's Last throws if the service was never
        /// called.
        /// </summary>
        static string Body(string service) { return DESEncrypt.Decrypt(WebServer.RequestsTo(service).Last().Body); }

        /// <summary>
        /// The list shows titles and locks from the Games answer. Clicking the locked cell (index
        /// 1, game 6) asks for the unlock cost instead of starting the game.
        /// </summary>
        [Fact]
        public void MainPanelListsGamesAndLockedGameAsksItsUnlockCost()
        {
            Session s = PlatformPlay.LogIn();
            Assert.Equal("璀璨宝石", Play.Text(PlatformPlay.PK + "/GameList/Viewport/Content/Game0/TextName"));
            Assert.True(Session.Find(PlatformPlay.PK + "/GameList/Viewport/Content/Game1/ImageLock").activeSelf);
            s.Do("click " + PlatformPlay.PK + "/GameList/Viewport/Content/Game1");
            // Single also proves that exactly one cost request went out for the one click.
            Assert.Contains("boardGameId=6", WebServer.RequestsTo("GetGameUnlockCost").Single().ToString());
        }

        /// <summary>
        /// Without IntoHall's tutorial flags, the first click on game 3 lands in its own scene,
        /// which is the tutorial. After a second login, IntoHall sets the flags and the same game
        /// leads to the hall, which fetches its room list.
        /// </summary>
        [Fact]
        public void UnlockedGameOpensItsTutorialForANewPlayerThenTheHall()
        {
            Session s = PlatformPlay.LogIn();
            WebServer.SetResponse("CheckUserInRoomService", Play.Ok("\"\""));
            s.Do("click " + PlatformPlay.PK + "/GameList/Viewport/Content/Game0", "wait 1");
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
            // A new session is started. The PlayerPrefs flags are written afterwards by IntoHall,
            // so only this second entry sees them.
            s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.NotEmpty(WebServer.RequestsTo("GetRoomListService"));
        }

        /// <summary>
        /// The join request carries room 11, one game-server room is opened and the room panel
        /// shows. Seats fill from message 101 by seatnum: user 9 in Seat0 and user 7 in Seat1.
        /// </summary>
        [Fact]
        public void RoomFromTheListIsJoinedOnTheGameServerAndShowsItsMembers()
        {
            Session s = HallWithRoomList();
            Assert.Equal("Bob的房间", Play.Text("Canvas/Hall/scrollView/Content/RoomItem/TextTitle"));
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 2");
            Assert.Contains("\"roomid\":11", Body("JoinRoomService"));
            Assert.Single(GameServer.Rooms);
            Assert.True(Session.Find("Canvas/Room").activeSelf);
            s.Do("server " + Play.Msg(101, Players));
            Assert.Equal("Bob", Play.Text("Canvas/Room/PlayerInfoRoot/Seat0/TextName"));
            Assert.Equal("Ann", Play.Text("Canvas/Room/PlayerInfoRoot/Seat1/TextName"));
            s.Do("tap Canvas/Room RoomDlg.OnClick_Ready");
            // The ready tap reaches the web service as isready true. The seat list had user 7 as
            // not ready.
            Assert.Contains("\"isready\":true", Body("ReadyService"));
            // Share, before the invite dialog was ever opened.
            s.Do("tap Canvas/Room RoomDlg.OnClick_Share");
        }

        /// <summary>
        /// The room carries password "88". The input is compared before any join request, so typing
        /// 87 shows the error message and sends nothing. A second try with 88 sends the password in
        /// the join body and opens the room.
        /// </summary>
        [Fact]
        public void APasswordRoomIsJoinedWithItsPasswordAndAWrongOneRefused()
        {
            Session s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s);
            string room = Room11.Replace("}", ",\"password\":\"88\"}");
            WebServer.SetResponse("GetRoomListService", Play.Ok("{\"page\":1,\"total\":1,\"custom\":{\"lightAchievement\":false},\"content\":[" + room + "]}"));
            WebServer.SetResponse("JoinRoomService", Play.Ok(room));
            const string field = "Canvas/Hall/AskInputPwd/ImageBG/InputField";
            // Both room entries are preceded by a three-second wait, as in every other list entry
            // here, before the room item is tapped.
            s.Do("tap Canvas/Hall HallDlg.OnDragDownEnd", "wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom",
                "type " + field + " 87", "tap Canvas/Hall HallDlg.OnClick_EnterPwdRoom", "wait 1");
            Assert.Contains("密码错误", Play.Messages());
            // No join request proves the wrong password was refused on the client.
            Assert.Empty(WebServer.RequestsTo("JoinRoomService"));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "type " + field + " 88", "tap Canvas/Hall HallDlg.OnClick_EnterPwdRoom", "wait 2");
            Assert.Contains("\"password\":\"88\"", Body("JoinRoomService"));
            Assert.True(GameServer.Rooms.Single().joined);
            Assert.True(Session.Find("Canvas/Room").activeSelf);
        }

        /// <summary>
        /// An empty title is refused on the client, with no create request. A time picked and then
        /// abandoned by closing does not persist: the reopened dialog sends its defaults, the first
        /// size option (2 players) and the second time option (45 s).
        /// </summary>
        [Fact]
        public void ARoomCreatedWithATitleIsJoinedAndAnEmptyTitleRefused()
        {
            Session s = HallWithRoomList();
            s.Do("tap Canvas/Hall HallDlg.OnClick_CreatRoom");
            Assert.Equal(new[] { "2人", "3人", "4人" }, Enumerable.Range(0, 3).Select(i => Play.Text("Canvas/CreateRoom/goNum/Option" + i + "/Text")));
            s.Do("tap Canvas/CreateRoom CreateRoomDlg.OnClick_Create");
            Assert.Contains("房间名字不可为空", Play.Messages());
            Assert.Empty(WebServer.RequestsTo("CreateRoomService"));
            // A turn time picked and the dialog closed: reopened, it is back on its second option (45 s).
            s.Do("tap Canvas/CreateRoom CreateRoomDlg.OnClick_ToggleTime 3", "tap Canvas/CreateRoom CreateRoomDlg.OnClick_Close", "tap Canvas/Hall HallDlg.OnClick_CreatRoom");
            WebServer.SetResponse("CreateRoomService", Play.Ok(Room11.Replace("Bob的房间", "宝石局")));
            s.Do("type Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName 宝石局", "tap Canvas/CreateRoom CreateRoomDlg.OnClick_Create", "wait 2");
            // The create body is parsed as JSON, so the tuple compares typed fields, not
            // substrings.
            var sent = LitJson.JsonMapper.ToObject(Body("CreateRoomService"));
            Assert.Equal(("宝石局", 2, 45), ((string)sent["title"], (int)sent["maxnum"], (int)sent["timeout"]));
            // Find through the Canvas transform reaches the dialog even when it is inactive, where
            // GameObject.Find alone would return null.
            Assert.False(GameObject.Find("Canvas").transform.Find("CreateRoom").gameObject.activeSelf);
            Assert.True(GameServer.Rooms.Single().joined);
            Assert.True(Session.Find("Canvas/Room").activeSelf);
        }

        /// <summary>
        /// A status 0 answer is a failed join. Its msg text is shown as the message, and no
        /// game-server room is opened.
        /// </summary>
        [Fact]
        public void FailedJoinShowsTheServersMessage()
        {
            Session s = HallWithRoomList();
            WebServer.SetResponse("JoinRoomService", "{\"status\":0,\"msg\":\"房间已满\",\"data\":\"\"}");
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 1");
            Assert.Contains("房间已满", Play.Messages());
            Assert.Empty(GameServer.Rooms);
        }

        /// <summary>
        /// Message 105 (game start) passes through the Switch scene and, three seconds later,
        /// reaches the game's scene. After 180 s with no input the idle warning appears, and ten
        /// seconds later the session is back at Login.
        /// </summary>
        [Fact]
        public void GameStartTakesTheRoomThroughSwitchIntoTheGameWhereAnIdlePlayerIsWarned()
        {
            Session s = InRoom11();
            s.Do("server " + Play.Msg(105, "{\"roomid\":11}"));
            Assert.Equal("Switch", SceneManager.GetActiveScene().name);
            s.Do("wait 3");
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
            // Three minutes without a move: the idle warning counts down, then the room is left.
            s.Do("wait 180");
            Assert.StartsWith("监测到你在3分钟内没有任何操作", Play.Text("Canvas/CheckUserSuspend(Clone)/content"));
            s.Do("wait 10");
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
        }

        /// <summary>In room 11 of the web game 24 when its game starts: the WebGame scene with the game's page loaded.</summary>
        internal static WebViewObject InWebGame(out Session s)
        {
            s = HallWithRoomList(2);
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11.Replace("\"gameid\":3", "\"gameid\":24")));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 2", "server " + Play.Msg(101, Players));
            // Nothing in the code asks for the web games' address list; its answer is handled as the server would send it.
            WebServer.SetResponse("GetGameUrlListService", Play.Ok("[{\"gameLaunchId\":24,\"gameDownloadUrl\":\"http://games.example/fruit\"}]"));
            // Runs the web request coroutine directly, on the web-send singleton, so the address
            // list is answered before the game starts. Message 105 then opens the web view on that
            // address.
            WebSendMessage.Instance().StartCoroutine(WebManager.Instance().SendWebRequest(WebSendMessage.Instance().GenBaseRequestData(new LitJson.JsonData()), "GetGameUrlListService"));
            s.Do("server " + Play.Msg(105, "{\"roomid\":11}"), "wait 1");
            WebViewObject page = Object.FindObjectOfType<WebViewDlg_New>().webViewObject;
            // Signals the page as loaded. Messages meant for the page are then passed to it, and
            // the short wait lets that state settle.
            page.PageLoaded();
            s.Do("wait 0.2");
            return page;
        }

        /// <summary>
        /// Game message 5 is turned into a script call on the page carrying its body. A call from
        /// the page, URL-escaped JSON, is unescaped and sent to the game server.
        /// </summary>
        [Fact]
        public void WebGameOpensInTheWebViewAndItsMessagesReachThePage()
        {
            WebViewObject page = InWebGame(out Session s);
            Assert.Equal("WebGame", SceneManager.GetActiveScene().name);
            Assert.Equal("http://games.example/fruit", page.url);
            s.Do("server " + Play.Msg(5, "{\"fruit\":1}"), "wait 0.5");
            Assert.Contains(page.evaluated, js => js.StartsWith("CocosUnityBridge.tococos(") && js.Contains("fruit"));
            // The page sends its data URL-escaped, so the test escapes the JSON the same way a
            // page would.
            page.PageCall(UnityEngine.Networking.UnityWebRequest.EscapeURL("{\"pick\":2}"));
            s.Do("wait 0.5");
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("pick"));
        }

        /// <summary>
        /// Chat goes to the game server as code 120. The content sits inside a body that is itself
        /// a JSON string, so two parses reach it. An incoming 120 adds both a plain line and a line
        /// that ends with the colour-tagged sender name, a colon and the text.
        /// </summary>
        [Fact]
        public void ChatInTheRoomGoesToTheGameServerAndOthersLinesAreShown()
        {
            Session s = HallWithRoomList();
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 2", "server " + Play.Msg(101, Players));
            // Clears what the join sent, so Single below sees only the chat message.
            GameServer.TakeSent();
            s.Do("tap Canvas/Room RoomDlg.OnClick_Chat", "type Canvas/Room/Chat/inputText 你好", "tap Canvas/Room/Chat ChatDlg.OnClick_SendMsg");
            var sent = LitJson.JsonMapper.ToObject(GameServer.TakeSent().Single());
            Assert.Equal(120, (int)sent["code"]);
            Assert.Equal("你好", (string)LitJson.JsonMapper.ToObject((string)sent["body"])["content"]);
            s.Do("server " + Play.Msg(120, "{\"action\":\"\",\"username\":\"Bob\",\"content\":\"开始吧\"}"), "wait 0.5");
            Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "开始吧" && t.name == "TextLine");
            Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.EndsWith(">Bob</color>:开始吧"));
        }
    
        /// <summary>
        /// The first Match tap downloads the game's bundle and sends no match request. The second
        /// sends it. The estimate of 95 s shows as 01:35 (1 min 35 s). A found match joins its
        /// room, each 102 ready raises the count, and message 105 starts the game without a room
        /// panel.
        /// </summary>
        [Fact]
        public void MatchRequestIsSentAfterTheBundleDownloadAndAFoundMatchJoinsItsRoomWhereBothReadiesCount()
        {
            Session s = PlatformPlay.LogIn();
            GameObject match = GameObject.Find("Canvas").transform.Find("UIRoot/ReUseUI/Match").gameObject;
            WebServer.SetResponse("GetQuickMatchInfo", Play.Ok("{\"gameInfoWithUnlocks\":[{\"id\":3,\"goldprice\":0,\"stoneprice\":0,\"iconurl\":\"\",\"unlock\":true,\"sourceversion\":7}],\"bountyInfo\":[]}"));
            WebServer.SetResponse("_commonres", "bundle");
            WebServer.SetResponse("stones", "bundle");
            WebServer.SetResponse("QuickMatchSerivce", Play.Ok("{\"estimatedSecond\":95}"));
            WebServer.SetResponse("CheckUserInRoomService", Play.Ok("\"\""));
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Match", "wait 1");
            Assert.True(match.activeSelf);
            // The game list's third cell, Stones.
            s.Do("tap Canvas/UIRoot/ReUseUI/Match/scrollView/Content/[2] ChooseGameItem.OnClick_Choose");
            // The first match downloads the game's bundle and reopens the dialog; the second is sent.
            s.Do("tap Canvas/UIRoot/ReUseUI/Match MatchGameDlg.OnClick_Match", "wait 1");
            Assert.Empty(WebServer.RequestsTo("QuickMatchSerivce"));
            Assert.True(match.activeSelf);
            s.Do("tap Canvas/UIRoot/ReUseUI/Match MatchGameDlg.OnClick_Match", "wait 1");
            Assert.Contains("\"gameIds\":[3]", Body("QuickMatchSerivce"));
            Assert.Equal("预估时间：01:35", Play.Text("Canvas/UIRoot/ReUseUI/Match/textEstimate"));

            WebServer.SetResponse("GetGameSourceVersion", Play.Ok("{\"sourceversion\":[1]}"));
            const string matched = "{\"userId\":7,\"gameId\":3,\"standings\":0,\"startMatchTime\":0,\"iconurl\":\"\",\"rivalLevel\":1,\"gameBountyLevel\":0,\"endMatchTime\":0,\"robot\":false}";
            // The two matched players come from one string. Replace(":7,", ":12,") alters only
            // userId, because no other field has the value 7 followed by a comma. The password
            // field is added with the same single-brace Replace as Room11.
            s.Do("broadcast {\"code\":1,\"countDown\":10,\"players\":[" + matched + "," + matched.Replace(":7,", ":12,") + "],\"roomInfo\":" + Room11.Replace("}", ",\"password\":\"\"}") + "}", "wait 1");
            // The shown name differs from game 3's title in the Games list, so it does not come
            // from that list.
            Assert.Equal("宝石商人", Play.Text("Canvas/UIRoot/ReUseUI/Match/textGameName"));
            Assert.True(GameServer.Rooms.Single().joined);
            Assert.Equal(11, NetManager.Instance().userData.curRoomData.roomid);
            // Each player's ready, as the game server tells it, is counted; the own one lights the ready button.
            WebServer.SetResponse("ReadyService", Play.Ok("\"\""));
            // The own ready is sent to the web service, but the count moves only when the game
            // server's 102 for user 7 arrives: 1 of 2. User 12's 102 makes it 2/2.
            s.Do("tap Canvas/UIRoot/ReUseUI/Match MatchGameDlg.OnClick_Ready", "wait 0.5", "server " + Play.Msg(102, "{\"userid\":7,\"isready\":true}"));
            Assert.Contains("\"isready\":true", Body("ReadyService"));
            Assert.Equal("1/2 已就绪", Play.Text("Canvas/UIRoot/ReUseUI/Match/textReadyCount"));
            Assert.Equal("sprReady", Session.Find("Canvas/UIRoot/ReUseUI/Match/imgReady").GetComponent<UnityEngine.UI.Image>().sprite.name);
            s.Do("server " + Play.Msg(102, "{\"userid\":12,\"isready\":true}"));
            Assert.Equal("2/2 已就绪", Play.Text("Canvas/UIRoot/ReUseUI/Match/textReadyCount"));
            // The server seats the matched players (the main panel shows no room panel) and starts the game.
            string seat = "{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true}";
            // The second seat is user 12 in seat 1, built by three Replaces on the first. The main
            // panel still creates no room panel.
            s.Do("server " + Play.Msg(101, "{\"playerlist\":[" + seat + "," + seat.Replace("\"userid\":7", "\"userid\":12").Replace("Ann", "Cat").Replace("\"seatnum\":0", "\"seatnum\":1") + "]}"));
            Assert.Null(GameObject.Find("/Canvas/Room"));
            // Message 105 with an empty body is enough to start the game from the match.
            s.Do("server " + Play.Msg(105, ""), "wait 3");
            Assert.Equal("Stones", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Room11 as is, without a password field, must still be joined from a match broadcast.
        /// </summary>
        [Fact]
        public void AFoundMatchWhoseRoomHasNoPasswordJoinsItsRoom()
        {
            Session s = PlatformPlay.LogIn();
            WebServer.SetResponse("GetGameSourceVersion", Play.Ok("{\"sourceversion\":[1]}"));
            WebServer.SetResponse("_commonres", "bundle");
            WebServer.SetResponse("stones", "bundle");
            const string matched = "{\"userId\":7,\"gameId\":3,\"standings\":0,\"startMatchTime\":0,\"iconurl\":\"\",\"rivalLevel\":1,\"gameBountyLevel\":0,\"endMatchTime\":0,\"robot\":false}";
            s.Do("broadcast {\"code\":1,\"countDown\":10,\"players\":[" + matched + "," + matched.Replace(":7,", ":12,") + "],\"roomInfo\":" + Room11 + "}", "wait 1");
            Assert.True(GameServer.Rooms.Single().joined);
            Assert.Equal(11, NetManager.Instance().userData.curRoomData.roomid);
        }

        /// <summary>
        /// The encyclopedia page lists the single game answered. Tapping it requests details for
        /// board game 6 and hides the main panel. The dialog shows the asked fields, and a locked
        /// game's start button asks the unlock cost. Return shows the main panel again.
        /// </summary>
        [Fact]
        public void EncyclopediaGameShowsItsDetailsAndItsUnlockIsAsked()
        {
            Session s = PlatformPlay.LogIn();
            const string catan = "\"id\":6,\"gameLaunchId\":6,\"gameNameCh\":\"卡坦岛\",\"gameNameEn\":\"Catan\",\"unLocked\":false,\"gameBelongType\":1,\"gameMinPlayer\":3,\"gameMaxPlayer\":4,\"gameOptimumPlayer\":4,\"gameMinDuration\":60,\"gameMaxDuration\":90,\"gameGrade\":7,\"gameRanking\":2";
            WebServer.SetResponse("GetBoardGamesInfo", Play.Ok("{\"fromType\":1,\"content\":[{" + catan + "}]}"));
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Encyclopedia", "wait 1");
            const string row = "Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/ScrollView/Viewport/Content/Game0";
            Assert.Equal("卡坦岛", Play.Text(row + "/TextName"));
            WebServer.SetResponse("GetBoardGameInfo", Play.Ok("{" + catan + ",\"gameDescription\":\"开拓 岛屿\",\"recommendNum\":5,\"unRecommendNum\":1,\"recommendStatus\":0}"));
            s.Do("tap " + row + " GameItem.OnClick_Item", "wait 1");
            Assert.Contains("boardGameId=6", WebServer.RequestsTo("GetBoardGameInfo").Single().ToString());
            Assert.False(GameObject.Find("Canvas").transform.Find("UIRoot/MainPanel").gameObject.activeSelf);
            const string dlg = "Canvas/UIRoot/ReUseUI/GameDetailsDlg";
            // The description's space is dropped in the shown text, and two full-width spaces
            // indent it. The player range "3-4" carries the optimum of 4.
            Assert.Equal(new[] { "卡坦岛/Catan", "排名： 2", "3-4（推荐4人）", "时长 ：60-90分钟", "　　开拓岛屿", "5" },
                new[] { "textName", "textRank", "textNum", "textTime", "textDescribe", "numRecommend" }.Select(t => Play.Text(dlg + "/" + t)));
            // Grade 7 lights four of the five yellow stars.
            Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(1, 5).Select(i => Session.Find(dlg).transform.Find("starYellowRoot/" + i).gameObject.activeSelf));
            Assert.Equal("解锁", Session.Find(dlg + "/buttonStart").GetComponentInChildren<UnityEngine.UI.Text>().text);
            s.Do("tap " + dlg + " GameDetailsDlg.Onclick_ButtonStart", "wait 1");
            Assert.Contains("boardGameId=6", WebServer.RequestsTo("GetGameUnlockCost").Single().ToString());
            s.Do("tap " + dlg + " GameDetailsDlg.Onclick_Return");
            Assert.True(Session.Find("Canvas/UIRoot/MainPanel").activeSelf);
        }

        /// <summary>
        /// The kick tip shows the config's kick_user_cost of 1. The kick request names user 9, the
        /// avatar tapped. A 103 for another user changes nothing visible, while a 103 for user 7
        /// gives the single kicked message and leaves the room panel and the game-server room.
        /// </summary>
        [Fact]
        public void AMemberIsKickedFromItsPanelAndAKickedPlayerLeavesTheRoom()
        {
            Session s = InRoom11();
            WebServer.SetResponse("GetGiftListService", Play.Ok("[]"));
            s.Do("tap Canvas/Room/PlayerInfoRoot/Seat0 RoomMemberItem.OnClick_Avatar", "wait 1");
            Assert.Equal("每次踢人需消耗  1", Play.Text("Canvas/Room/ImageGift/BoomGiftInfo/ImageTop/TextTip"));
            s.Do("tap Canvas/Room/ImageGift GiftDlg.OnClick_Kick", "wait 1");
            Assert.Contains("\"kickuserid\":9", Body("KickUserService"));
            s.Do("server " + Play.Msg(103, "{\"userid\":9}"), "server " + Play.Msg(103, "{\"userid\":7}"), "wait 1");
            // The exact array shows that only the own kick produced a message, not the 103 for
            // user 9.
            Assert.Equal(new[] { "您已经被踢出房间" }, Play.Messages());
            Assert.Null(GameObject.Find("Canvas/Room"));
            Assert.Empty(GameServer.Rooms);
        }

        /// <summary>
        /// Seats are user 9 in seat 0, user 12 in seat 1, user 14 in seat 2 and user 7 moved to
        /// seat 3. With seat 2's panel open, a new list without user 12 arrives. The kick must
        /// still name user 14, so the panel stays bound to its player, not to a list position.
        /// </summary>
        [Fact]
        public void AMemberLeavingWhileAnothersPanelIsOpenLeavesThePanelOnItsPlayer()
        {
            Session s = HallWithRoomList();
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11));
            WebServer.SetResponse("GetGiftListService", Play.Ok("[]"));
            const string cat = "{\"userid\":12,\"nickname\":\"Cat\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":false,\"isonline\":true},";
            const string dan = "{\"userid\":14,\"nickname\":\"Dan\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":false,\"isonline\":true},";
            string ann = Players.Replace("\"seatnum\":1", "\"seatnum\":3");
            // The extra members are inserted before user 7's entry by replacing its opening, which
            // keeps the JSON array valid.
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 2", "server " + Play.Msg(101, ann.Replace("{\"userid\":7", cat + dan + "{\"userid\":7")));
            // Dan's panel open, Cat leaves: the kick still goes to Dan.
            s.Do("tap Canvas/Room/PlayerInfoRoot/Seat2 RoomMemberItem.OnClick_Avatar", "wait 1", "server " + Play.Msg(101, ann.Replace("{\"userid\":7", dan + "{\"userid\":7")), "wait 1");
            s.Do("tap Canvas/Room/ImageGift GiftDlg.OnClick_Kick", "wait 1");
            Assert.Contains("\"kickuserid\":14", Body("KickUserService"));
        }

        /// <summary>
        /// The game server refuses the join after the web join succeeded. The failure message shows
        /// and the current room id is -1.
        /// </summary>
        [Fact]
        public void GameServerRefusingTheJoinShowsTheFailure()
        {
            Session s = HallWithRoomList();
            GameServer.RefuseJoins = true;
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 1");
            // Cleared before the asserts, so a failing assert cannot leave later tests with
            // refused joins.
            GameServer.RefuseJoins = false;
            Assert.Contains("加入房间失败", Play.Messages());
            Assert.Equal(-1, NetManager.Instance().userData.curRoomData.roomid);
        }

        /// <summary>
        /// Sending gift 0 (price 20) names gift 1, target user 9 and room 11. An incoming 104 flies
        /// the gift's image to its target seat. A later gift removes the earlier image and lands on
        /// seat 1.
        /// </summary>
        [Fact]
        public void GiftsSentAndReceivedFlyBetweenTheSeats()
        {
            Session s = InRoom11();
            WebServer.SetResponse("GetGiftListService", Play.Ok("[{\"id\":1,\"title\":\"鲜花\",\"info\":\"\",\"iconurl\":\"\",\"meili\":1,\"stone\":0,\"gold\":20}]"));
            WebServer.SetResponse("SendGiftService", Play.Ok("\"\""));
            s.Do("tap Canvas/Room/PlayerInfoRoot/Seat0 RoomMemberItem.OnClick_Avatar", "wait 1");
            Assert.Equal("20", Play.Text("Canvas/Room/ImageGift/BoomGiftInfo/ImageGiftInfos/Gift0/TextPrice"));
            s.Do("tap Canvas/Room/ImageGift GiftDlg.OnClick_SendGift 0", "wait 1");
            Assert.Contains("\"giftid\":1,\"targetuserid\":9,\"roomid\":11", Body("SendGiftService"));
            Transform bob = Session.Find("Canvas/Room/PlayerInfoRoot/Seat0").transform, ann = Session.Find("Canvas/Room/PlayerInfoRoot/Seat1").transform;
            // Seat 0 is moved to x 100 so that its landing point cannot coincide with the image's
            // starting position.
            bob.position = new Vector3(100, 0, 0);
            s.Do("server " + Play.Msg(104, "{\"userid\":7,\"targetuserid\":9,\"giftid\":1}"), "wait 2.5");
            Assert.Equal(bob.position, Session.Find("Canvas/ImageGift1(Clone)").transform.position);
            // The extra 1.5 s lets the first gift's image finish and be removed before the second
            // arrives.
            s.Do("wait 1.5", "server " + Play.Msg(104, "{\"userid\":9,\"targetuserid\":7,\"giftid\":2}"), "wait 2.5");
            Assert.Null(GameObject.Find("Canvas/ImageGift1(Clone)"));
            Assert.Equal(ann.position, Session.Find("Canvas/ImageGift2(Clone)").transform.position);
        }

        /// <summary>
        /// Friends come from a service answered in a differently encrypted {"json":…} wrapper.
        /// Inviting with nothing selected is refused. A selected cell sends user 12 with the
        /// inviter's nickname and room 11 and closes the dialog. Reopened on the recent tab, user
        /// 15 is invited with invitetype 2.
        /// </summary>
        [Fact]
        public void FriendsAndRecentPlayersAreInvitedFromTheRoom()
        {
            Session s = InRoom11();
            WebServer.SetResponse("GetFriendListFromGameService", "{\"json\":\"" + DESEncrypt.GangsdkEncrypt("{\"status\":1,\"data\":[{\"friendid\":3,\"gameuserid\":12,\"iconurl\":\"\",\"nickname\":\"Cat\"}]}") + "\"}");
            WebServer.SetResponse("InviteUserService", Play.Ok("\"\""));
            s.Do("tap Canvas/Room RoomDlg.OnClick_Invite", "tap Canvas/Room RoomDlg.OnClick_InviteType_GameFriend", "wait 1");
            const string cell = "Canvas/Room/Invite/Info/ScrollView/Content/InvitePlayerItemUI";
            Assert.Equal("Cat", Play.Text(cell + "/Head/Nickname"));
            s.Do("tap Canvas/Room/Invite InviteSubDlg.OnClick_Invite");
            Assert.Contains("你还没有选择好友~！", Play.Messages());
            s.Do("tap " + cell + " InvitePlayerItemUI.OnValueChange true", "tap Canvas/Room/Invite InviteSubDlg.OnClick_Invite", "wait 1");
            Assert.Contains("\"targetuserids\":\"12\",\"nickname\":\"Ann\"", Body("InviteUserService"));
            Assert.Contains("\"roomid\":11", Body("InviteUserService"));
            Assert.Contains("邀请成功", Play.Messages());
            Assert.Null(GameObject.Find("Canvas/Room/Invite"));

            WebServer.SetResponse("QueryRecentOnlineUsers", Play.Ok("[{\"userid\":15,\"nickname\":\"Dan\",\"iconurl\":\"\"}]"));
            s.Do("tap Canvas/Room RoomDlg.OnClick_InviteType_GameFriend", "wait 1");
            // The recent toggle is clicked and its change handler tapped. The friends toggle must
            // go off, and the list is refilled from the recent-users answer.
            s.Do("click Canvas/Room/Invite/Info/ToggleGroup/Recent", "tap Canvas/Room/Invite InviteSubDlg.OnValueChanged true", "wait 1");
            Assert.False(Session.Find("Canvas/Room/Invite/Info/ToggleGroup/Friends").GetComponent<UnityEngine.UI.Toggle>().isOn);
            Assert.Equal("Dan", Play.Text(cell + "/Head/Nickname"));
            s.Do("tap " + cell + " InvitePlayerItemUI.OnValueChange true", "tap Canvas/Room/Invite InviteSubDlg.OnClick_Invite", "wait 1");
            Assert.Contains("\"targetuserids\":\"15\"", Body("InviteUserService"));
            Assert.Contains("\"invitetype\":2", Body("InviteUserService"));
        }

        /// <summary>
        /// Push data set before login raises the invite dialog on the main panel. Accepting marks
        /// invite 5 with state 1, joins room 11 and ends in the hall.
        /// </summary>
        [Fact]
        public void AnInvitePushedToThePlayerOpensAndItsAcceptJoinsTheRoom()
        {
            // The push plugin's notification, kept until the loudspeaker connection is made.
            Session s = PlatformPlay.LogIn("", () => NetManager.Instance().userData.pushData =
                new PushData { pushtype = "roomInvite", fromnick = "Bob", gameid = "3", roomid = "11", inviteid = "5", password = "" });
            const string dlg = "Canvas/UIRoot/PopWindow/ReceiveInviteDlg";
            Assert.Equal("Bob邀请你一起玩宝石商人\n是否加入？", Play.Text(dlg + "/Text"));
            WebServer.SetResponse("CheckGameUnlocked", Play.Ok("{\"unLocked\":true}"));
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11));
            s.Do("tap " + dlg + " ReceiveInviteDlg.OnClick_Accept", "wait 3");
            Assert.Contains("\"inviteid\":5,\"invitestate\":1", Body("UpdateInviteStateService"));
            Assert.Contains("\"roomid\":11", Body("JoinRoomService"));
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.True(GameServer.Rooms.Single().joined);
        }

        /// <summary>
        /// One watcher fills Looker0, and Looker1 stays hidden.
        /// </summary>
        [Fact]
        public void TheRoomsWatchersAreListed()
        {
            Session s = InRoom11();
            WebServer.SetResponse("GetLookerListService", Play.Ok("[{\"userid\":20,\"iconurl\":\"\",\"nickname\":\"Eve\"}]"));
            s.Do("tap Canvas/Room RoomDlg.OnClick_Watch", "wait 1");
            Assert.Contains("\"roomid\":11", Body("GetLookerListService"));
            Assert.Equal("Eve", Play.Text("Canvas/Room/Watch/Looker0/Text"));
            Assert.False(GameObject.Find("Canvas").transform.Find("Room/Watch/Looker1").gameObject.activeSelf);
        }

        /// <summary>
        /// Starting game 3 while the server reports a room of game 6 offers to go back. Going back
        /// fetches game 6's source version and bundle and ends in the hall.
        /// </summary>
        [Fact]
        public void StartingAGameWhileInAnotherGamesRoomOffersToGoBackToIt()
        {
            Session s = PlatformPlay.LogIn();
            WebServer.SetResponse("CheckUserInRoomService", Play.Ok(Room11.Replace("\"gameid\":3", "\"gameid\":6").Replace("}", ",\"password\":\"\"}")));
            s.Do("click " + PlatformPlay.PK + "/GameList/Viewport/Content/Game0", "wait 1");
            const string dlg = "Canvas/UIRoot/PopWindow/CheckInOtherGameDlg";
            Assert.Equal("系统发现你正在玩坎探岛\n是否回去继续？", Play.Text(dlg + "/Text"));
            WebServer.SetResponse("GetGameSourceVersion", Play.Ok("{\"sourceversion\":[2]}"));
            WebServer.SetResponse("_commonres", "bundle");
            WebServer.SetResponse("catanisland", "bundle");
            s.Do("tap " + dlg + " CheckInOtherGameDlg.OnClick_GoBack", "wait 2");
            Assert.Contains("\"gameid\":6", Body("GetGameSourceVersion"));
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// The loudspeaker sent from an open room carries roominfo "3,11": Room11's game id and
        /// room id. A broadcast from another player is listed in the trumpet view as its own line.
        /// </summary>
        [Fact]
        public void LoudspeakerIsSentWithTheOpenRoomAndOthersAreListedInTheChat()
        {
            Session s = InRoom11();
            WebServer.SetResponse("SendLouderService", Play.Ok("\"\""));
            s.Do("tap Canvas/Room RoomDlg.OnClick_Chat", "tap Canvas/Room/Chat ChatDlg.OnClick_Trumpet", "type Canvas/Room/Chat/inputText 来玩宝石", "tap Canvas/Room/Chat ChatDlg.OnClick_SendMsg", "wait 1");
            Assert.Contains("\"roominfo\":\"3,11\"", Body("SendLouderService"));
            GameServer.Broadcast("{\"code\":1,\"data\":\"{\\\"msg\\\":\\\"一起来\\\",\\\"nickname\\\":\\\"Cat\\\",\\\"roominfo\\\":\\\"3,12\\\",\\\"userid\\\":12}\"}");
            s.Do("wait 0.5");
            Assert.Contains(GameObject.Find("Canvas").transform.Find("Room/Chat/ImageBg/Scroll View trumpet").GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "一起来" && t.name == "TextLine");
        }

        /// <summary>
        /// Opening the speaker joins voice room "3_11", game id and room id. A new player's default
        /// opens the mic too. Closing the mic sends code 117 with user 7, and leaving the room
        /// leaves the voice room.
        /// </summary>
        [Fact]
        public void VoiceRoomIsJoinedWhenTheSpeakerOpensAndLeftWithTheRoom()
        {
            Session s = InRoom11();
            var engine = (gcloud_voice.VoiceEngine)gcloud_voice.IGCloudVoice.GCloudVoice.GetEngine();
            GameServer.TakeSent();
            s.Do("tap Canvas/Room RoomDlg.OnClick_Speaker", "wait 0.5");
            Assert.Equal("3_11", engine.room);
            // A new player's saved setting (1 under "7_closeMic") opens the mic with the room; its button closes it.
            Assert.True(engine.speakerOn && engine.micOn);
            s.Do("tap Canvas/Room RoomDlg.OnClick_Mic");
            Assert.False(engine.micOn);
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("\"code\":117") && m.Contains("\\\"userid\\\":7"));
            s.Do("tap Canvas/Room RoomDlg.OnClick_Return", "wait 1");
            Assert.Null(engine.room);
            Assert.Empty(GameServer.Rooms);
        }

        /// <summary>
        /// Confirming the exit from the game returns to the hall with the room panel and asks
        /// ReGameService. After a new start, 113 with roomstatus 2 shows the ended message. Four
        /// seconds later the hall list shows, the room panel is hidden and no game-server room
        /// remains.
        /// </summary>
        [Fact]
        public void LeavingTheGameReturnsToItsRoomAndAnEndedRoomToTheHall()
        {
            Session s = InRoom11();
            s.Do("server " + Play.Msg(105, "{\"roomid\":11}"), "wait 3");
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1300}"));
            s.Do("tap Canvas/Root StonesGame.Btn_SureExit_Click", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.True(Session.Find("Canvas/Room").activeSelf);
            Assert.NotEmpty(WebServer.RequestsTo("ReGameService"));

            // The server finds the room's game ended (status 2): the room is left and the Hall shows its list.
            s.Do("server " + Play.Msg(105, "{\"roomid\":11}"), "wait 3");
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
            s.Do("server " + Play.Msg(113, "{\"playerid\":7,\"roomstatus\":2}"), "wait 0.5");
            Assert.Contains("游戏已结束", Play.Messages());
            s.Do("wait 4");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.True(Session.Find("Canvas/Hall").activeSelf);
            Assert.False(GameObject.Find("Canvas").transform.Find("Room").gameObject.activeSelf);
            Assert.Empty(GameServer.Rooms);
        }

        /// <summary>
        /// A share token of the form ¥…¥ on the clipboard is read when the app regains focus. The
        /// token built from "9#12#Bob" leads to a request for record 12 and a dialog naming the
        /// sharer. Go downloads the record once and replays it in the game's scene.
        /// </summary>
        [Fact]
        public void AnotherPlayersSharedRecordIsOfferedOnReturningToTheAppAndWatched()
        {
            Session s = PlatformPlay.LogIn();
            GUIUtility.systemCopyBuffer = "来看战报¥" + DESEncrypt.Encrypt("9#12#Bob") + "¥";
            WebServer.SetResponse("GetGameRecordInfoService", Play.Ok("{\"userid\":9,\"gameid\":3,\"recordid\":12,\"gamereport\":\"http://files.example/record/r12.rec\",\"createtime\":1764547200000,\"comments\":[],\"supports\":[]}"));
            WebServer.SetResponse("GetGameSourceVersion", Play.Ok("{\"sourceversion\":[3]}"));
            WebServer.SetResponse("_commonres", "bundle");
            WebServer.SetResponse("stones", "bundle");
            // The record file is a head line followed by a single message 6, enough for the replay
            // to open the scene.
            WebServer.SetResponse("r12.rec", Play.Head() + Play.Msg(6, "") + "\n");
            // The app gains focus again.
            s.Do("focus", "wait 2");
            Assert.Contains("\"recordid\":12", Body("GetGameRecordInfoService"));
            Assert.Equal("你将通过Bob分享的游戏口令播放", Play.Text("Canvas/WatchShareRelayDlg/TextBy"));
            Assert.Equal("【宝石商人】精彩录像对战", Play.Text("Canvas/WatchShareRelayDlg/Name"));
            s.Do("tap Canvas/WatchShareRelayDlg WatchShareRelayDlg.OnClick_ButtonGo", "wait 6");
            Assert.Single(WebServer.RequestsTo("r12.rec"));
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// The VIP page hides the hall and its bottom bar and lists the plan with its title and
        /// price. Paying for plan 0 creates an order for VIP 8, but the payment step fails and
        /// shows its message. Return restores both hall views.
        /// </summary>
        [Fact]
        public void TheHallsVipPageListsThePlansRefusesAnUnpaidPurchaseAndItsReturnShowsTheHall()
        {
            Session s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s);
            WebServer.SetResponse("GetVipInfoService", Play.Ok("[{\"id\":8,\"title\":\"月卡\",\"iconurl\":\"\",\"costmoney\":30,\"vipdays\":30,\"iostitle\":\"\",\"iosiconurl\":\"\",\"ioscostmoney\":30,\"iosvipdays\":30,\"iosproductidnew\":\"vip30\"}]"));
            WebServer.SetResponse("CreateVipPayOrderService", Play.Ok("\"vip-order\""));
            s.Do("tap Canvas/Hall HallDlg.OnClick_Support", "wait 1");
            Assert.Equal(new[] { "月卡", "¥30元" }, new[] { "TextTitle", "Button/Text" }.Select(t => Play.Text("Canvas/Support/Image/VIPItems/Plan0/" + t)));
            Assert.False(Play.Shown("Canvas/Hall") || Play.Shown("Canvas/HallBottom"));
            s.Do("tap Canvas/Support SupportDlg.OnClick_AliPay 0", "wait 1");
            Assert.Contains("\"vipid\":8", Body("CreateVipPayOrderService"));
            Assert.Contains("获取订单信息失败", Play.Messages());
            s.Do("tap Canvas/Support SupportDlg.OnClick_Return");
            Assert.True(Play.Shown("Canvas/Hall") && Play.Shown("Canvas/HallBottom"));
            Assert.False(Play.Shown("Canvas/Support"));
        }

        /// <summary>
        /// Three races: 3 is open for sign-up, 4 has a schedule and 5 has winners. Sign-up confirms
        /// with costtype 1. The schedule shows an ended group's score and win sprite, and an
        /// unended one's not-played text. Detail lists only the two winners. Each Return closes one
        /// layer: detail, schedule, then the dialog.
        /// </summary>
        [Fact]
        public void TheHallsCompetitionsSignUpShowARacesScheduleAndWinnersAndReturnClosesEachThenShowsTheHall()
        {
            Session s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s);
            // The step ends two days ahead, so each race's current step is still running when the
            // page reads it.
            long end = System.DateTimeOffset.Now.AddDays(2).ToUnixTimeMilliseconds();
            // Builds one race with a single step whose id equals currentstepid, so that step is
            // the current one. Its steptype chooses what the row offers.
            string Race(int id, int type, string extra) => "{\"raceinfo\":{\"raceid\":" + id + ",\"title\":\"赛" + id + "\",\"gameid\":3,\"state\":0,\"currentstepid\":" + id + ",\"signcostgold\":100},"
                + "\"racesteps\":[{\"starttime\":0,\"endtime\":" + end + ",\"stepid\":" + id + ",\"steptype\":" + type + ",\"title\":\"\"}],\"racerewardinfos\":[],\"raceplayerinfo\":null," + extra + "}";
            WebServer.SetResponse("GetRaceListService", Play.Ok("[" + Race(3, 0, "\"racerewardplayerinfos\":[]") + "," + Race(4, 1, "\"racerewardplayerinfos\":[]") + ","
                + Race(5, 2, "\"racerewardplayerinfos\":[{\"userid\":9,\"nickname\":\"Bob\",\"rewardgold\":500},{\"userid\":12,\"nickname\":\"Cat\",\"rewardstone\":5}]") + "]"));
            string Team(int win, int rise, string name) => "{\"groupid\":1,\"teamid\":1,\"isrise\":" + rise + ",\"wincount\":" + win + ",\"raceplayers\":[{\"raceid\":4,\"status\":\"\",\"userid\":1,\"groupid\":1,\"groupname\":\"\",\"nickname\":\"" + name + "\",\"iconurl\":\"\"}]}";
            WebServer.SetResponse("GetRaceGroupService", Play.Ok("[{\"groupid\":1,\"groupname\":\"A组\",\"isend\":true,\"raceteams\":[" + Team(2, 1, "Ann") + "," + Team(1, 0, "Bob") + "]},"
                + "{\"groupid\":2,\"groupname\":\"B组\",\"isend\":false,\"raceteams\":[" + Team(0, 0, "Cat") + "," + Team(0, 0, "Dan") + "]}]"));
            WebServer.SetResponse("SignUpRaceService", Play.Ok("\"\""));
            // These paths contain spaces, so taps quote them. Play.Text takes the path as an
            // argument and needs no quotes.
            const string dlg = "Canvas/Competition", rows = dlg + "/Loop Vertical Scroll Rect/Content/";
            s.Do("tap Canvas/Hall HallDlg.OnClick_Competition", "wait 1");
            Assert.Equal(new[] { "赛3", "赛4", "赛5" }, Enumerable.Range(0, 3).Select(i => Play.Text(rows + "[" + i + "]/title")));
            Assert.False(Play.Shown(dlg + "/askSignUp") || Play.Shown(dlg + "/Schedule") || Play.Shown(dlg + "/Detail Scroll View"));
            s.Do("tap \"" + rows + "[0]\" CompetitionItem.OnClick_Action", "tap " + dlg + " CompetitionDlg.OnClick_AskSignUpDlgConfirm", "wait 1");
            Assert.Contains("\"raceid\":3,\"costtype\":1", Body("SignUpRaceService"));
            s.Do("tap \"" + rows + "[1]\" CompetitionItem.OnClick_Schedule", "wait 1");
            Assert.Contains("\"raceid\":4", Body("GetRaceGroupService"));
            string cell = dlg + "/Schedule/Loop Vertical Scroll Rect/Content/";
            // Group A ended with 2 wins to 1, shown as "2:1" with the win sprite on the first
            // team. Group B has not ended, so its score slot shows the not-played text.
            Assert.Equal(new[] { "A组", "Ann", "Bob", "2:1", "sprWin", "B组", "Cat", "Dan", "未比赛" }, new[] { "[0]/title", "[0]/name1", "[0]/name2", "[0]/score", "[0]/result1", "[1]/title", "[1]/name1", "[1]/name2", "[1]/score" }
                .Select(t => t.EndsWith("result1") ? Session.Find(cell + t).GetComponent<UnityEngine.UI.Image>().sprite.name : Play.Text(cell + t)));
            s.Do("tap \"" + rows + "[2]\" CompetitionItem.OnClick_Detail", "wait 1");
            Assert.Equal(new[] { "Bob", "Cat" }, new[] { 1, 2 }.Select(i => Play.Text(dlg + "/Detail Scroll View/result/ImageBg/Player" + i + "/TextName")));
            Assert.False(Play.Shown(dlg + "/Detail Scroll View/result/ImageBg/Player3"));
            s.Do("tap " + dlg + " CompetitionDlg.OnClick_Return");
            Assert.False(Play.Shown(dlg + "/Detail Scroll View"));
            Assert.True(Play.Shown(dlg + "/Schedule"));
            s.Do("tap " + dlg + " CompetitionDlg.OnClick_Return", "tap " + dlg + " CompetitionDlg.OnClick_Return");
            Assert.True(Play.Shown("Canvas/Hall") && Play.Shown("Canvas/HallBottom"));
            Assert.False(Play.Shown(dlg));
        }
}
}
