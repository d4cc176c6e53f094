// Issue 4: the hall and rooms, and web games.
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
        public const string PK = "Canvas/UIRoot/MainPanel/UpPanel/PK";
        public const string Config = "{\"common_source_version\":\"1\",\"louder_server\":\"louder.example\",\"louder_port\":\"5222\",\"modify_nickname_cost\":\"10\",\"modify_icon_cost\":\"10\",\"create_room_nopwd_cost\":\"0\",\"create_room_pwd_cost\":\"5\",\"speak_louder_cost\":\"2\",\"kick_user_cost\":\"1\",\"stone_ex_gold_rate\":\"100\",\"is_game_open\":true,\"louder_default_message\":\"\",\"official_website\":\"\",\"share_reward_gold\":\"10\",\"welcome_pic_url\":\"\",\"welcome_pic_delay\":\"0\",\"ad_stone_limit\":\"1\",\"ad_standings_limit\":\"1\",\"ad_stone_count\":\"1\",\"ad_gold_count\":\"1\",\"ad_gold_limit\":\"1\",\"ad_gold_delay\":\"1\",\"gift_daily_gold_count\":\"1\",\"gift_daily_gold_limit\":\"1\",\"gift_sys_gold_count\":\"1\",\"gift_sys_gamecard_count\":\"1\",\"web_charge_url\":\"\"";
        public const string Games = "{\"fromType\":2,\"content\":[{\"id\":3,\"gameLaunchId\":3,\"gameNameCh\":\"璀璨宝石\",\"unLocked\":true},{\"id\":6,\"gameLaunchId\":6,\"gameNameCh\":\"卡坦岛\",\"unLocked\":false},{\"id\":24,\"gameLaunchId\":24,\"gameNameCh\":\"水果\",\"unLocked\":true}]}";

        public static Session LogIn(string configExtra = "")
        {
            Session s = Play.Start();
            WebServer.SetResponse("GetSysConfigService", Play.Ok(Config + configExtra + "}"));
            WebServer.SetResponse("GetBoardGamesInfo", Play.Ok(Games));
            WebSendMessage.Instance().SendGetSysConfigService();
            WebServer.SetResponse("LoginService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"isplayer\":false,\"gold\":1200,\"stone\":3,\"isgameopen\":true}"));
            s.Do("wait 0.5", "type " + Play.LoginDlg + "/LoginPanel/AccountLine/Account ann", "type " + Play.LoginDlg + "/LoginPanel/PasswordLine/Password pw",
                "tap " + Play.LoginDlg + " LoginDlg.OnClick_Login", "wait 1");
            return s;
        }

        /// <summary>What the scene gives the list at PATH: its cell prefab NAME carrying the cell's script.</summary>
        public static void Cells(string path, string name, System.Type script)
        {
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab.GetComponent(script) == null) prefab.AddComponent(script);
            GameObject.Find("Canvas").transform.Find(path.Substring(7)).GetComponent<UnityEngine.UI.LoopVerticalScrollRect>().prefabSource.prefabName = name;
        }

        /// <summary>Starts the first listed game (Stones, its tutorial already seen): the Hall scene.</summary>
        public static void IntoHall(Session s, int game = 0)
        {
            PlayerPrefs.SetInt("Stones", 1);
            WebServer.SetResponse("CheckUserInRoomService", Play.Ok("\"\""));
            s.Do("click " + PK + "/GameList/Viewport/Content/Game" + game, "wait 1");
        }
    }

    public class HallTests
    {
        const string Room11 = "{\"roomid\":11,\"gameid\":3,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"Bob的房间\",\"maxnum\":4,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":30,\"nickname\":\"Bob\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}";
        const string Players = "{\"playerlist\":[{\"userid\":9,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":false,\"isonline\":true}]}";

        /// <summary>In the hall of Stones, with its room list answered and the room's seats as the scene holds them.</summary>
        static Session HallWithRoomList(int game = 0)
        {
            Session s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s, game);
            PlatformPlay.Cells("Canvas/Hall/scrollView", "RoomItem", typeof(RoomItem));
            WebServer.SetResponse("GetRoomListService", Play.Ok("{\"page\":1,\"total\":1,\"custom\":{\"lightAchievement\":false},\"content\":[" + Room11 + "]}"));
            s.Do("tap Canvas/Hall HallDlg.OnDragDownEnd", "wait 1");
            return s;
        }

        static string Body(string service) { return DESEncrypt.Decrypt(WebServer.RequestsTo(service).Last().Body); }

        [Fact]
        public void MainPanelListsGamesAndLockedGameAsksItsUnlockCost()
        {
            Session s = PlatformPlay.LogIn();
            Assert.Equal("璀璨宝石", Play.Text(PlatformPlay.PK + "/GameList/Viewport/Content/Game0/TextName"));
            Assert.True(Session.Find(PlatformPlay.PK + "/GameList/Viewport/Content/Game1/ImageLock").activeSelf);
            s.Do("click " + PlatformPlay.PK + "/GameList/Viewport/Content/Game1");
            Assert.Contains("boardGameId=6", WebServer.RequestsTo("GetGameUnlockCost").Single().ToString());
        }

        [Fact]
        public void UnlockedGameOpensItsTutorialForANewPlayerThenTheHall()
        {
            Session s = PlatformPlay.LogIn();
            WebServer.SetResponse("CheckUserInRoomService", Play.Ok("\"\""));
            s.Do("click " + PlatformPlay.PK + "/GameList/Viewport/Content/Game0", "wait 1");
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
            s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.NotEmpty(WebServer.RequestsTo("GetRoomListService"));
        }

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
            Assert.Contains("\"isready\":true", Body("ReadyService"));
        }

        [Fact]
        public void FailedJoinShowsTheServersMessage()
        {
            Session s = HallWithRoomList();
            WebServer.SetResponse("JoinRoomService", "{\"status\":0,\"msg\":\"房间已满\",\"data\":\"\"}");
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 1");
            Assert.Contains("房间已满", Play.Messages());
            Assert.Empty(GameServer.Rooms);
        }

        [Fact]
        public void GameStartTakesTheRoomThroughSwitchIntoTheGame()
        {
            Session s = HallWithRoomList();
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 2", "server " + Play.Msg(101, Players));
            s.Do("server " + Play.Msg(105, "{\"roomid\":11}"));
            Assert.Equal("Switch", SceneManager.GetActiveScene().name);
            s.Do("wait 3");
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
        }

        /// <summary>In room 11 of the web game 24 when its game starts: the WebGame scene with the game's page loaded.</summary>
        internal static WebViewObject InWebGame(out Session s)
        {
            s = HallWithRoomList(2);
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11.Replace("\"gameid\":3", "\"gameid\":24")));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 2", "server " + Play.Msg(101, Players));
            // Nothing in the code asks for the web games' address list; its answer is handled as the server would send it.
            WebServer.SetResponse("GetGameUrlListService", Play.Ok("[{\"gameLaunchId\":24,\"gameDownloadUrl\":\"http://games.example/fruit\"}]"));
            WebSendMessage.Instance().StartCoroutine(WebManager.Instance().SendWebRequest(WebSendMessage.Instance().GenBaseRequestData(new LitJson.JsonData()), "GetGameUrlListService"));
            s.Do("server " + Play.Msg(105, "{\"roomid\":11}"), "wait 1");
            WebViewObject page = Object.FindObjectOfType<WebViewDlg_New>().webViewObject;
            page.PageLoaded();
            s.Do("wait 0.2");
            return page;
        }

        [Fact]
        public void WebGameOpensInTheWebViewAndItsMessagesReachThePage()
        {
            WebViewObject page = InWebGame(out Session s);
            Assert.Equal("WebGame", SceneManager.GetActiveScene().name);
            Assert.Equal("http://games.example/fruit", page.url);
            s.Do("server " + Play.Msg(5, "{\"fruit\":1}"), "wait 0.5");
            Assert.Contains(page.evaluated, js => js.StartsWith("CocosUnityBridge.tococos(") && js.Contains("fruit"));
            page.PageCall(UnityEngine.Networking.UnityWebRequest.EscapeURL("{\"pick\":2}"));
            s.Do("wait 0.5");
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("pick"));
        }

        [Fact]
        public void ChatInTheRoomGoesToTheGameServerAndOthersLinesAreShown()
        {
            Session s = HallWithRoomList();
            // The room's chat panel as the scene holds it (no replay comment view there).
            Transform chat = GameObject.Find("Canvas").transform.Find("Room/Chat");
            chat.gameObject.SetActive(false);
            ProfileTests.Field(chat.gameObject.AddComponent<ChatDlg>(), "goCommentScrollView", null);
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room11));
            s.Do("wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 2", "server " + Play.Msg(101, Players));
            GameServer.TakeSent();
            s.Do("tap Canvas/Room RoomDlg.OnClick_Chat", "type Canvas/Room/Chat/inputText 你好", "tap Canvas/Room/Chat ChatDlg.OnClick_SendMsg");
            var sent = LitJson.JsonMapper.ToObject(GameServer.TakeSent().Single());
            Assert.Equal(120, (int)sent["code"]);
            Assert.Equal("你好", (string)LitJson.JsonMapper.ToObject((string)sent["body"])["content"]);
            s.Do("server " + Play.Msg(120, "{\"action\":\"\",\"username\":\"Bob\",\"content\":\"开始吧\"}"), "wait 0.5");
            Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "开始吧" && t.name == "TextLine");
            Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.EndsWith(">Bob</color>:开始吧"));
        }
    }
}
