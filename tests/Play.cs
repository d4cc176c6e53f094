// Test helpers: one session of the program as the host starts it, with the servers' stand-ins.
using System.IO;
using System.Linq;
using Host;
using XMPP;
using UnityEngine;
using UnityEngine.UI;
using WebServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Play
    {
        /// <summary>The web server's system config (the loudspeaker server's address, costs, the game list open).</summary>
        public const string Config = "{\"common_source_version\":\"1\",\"louder_server\":\"localhost\",\"louder_port\":\"5222\",\"modify_nickname_cost\":\"0\",\"modify_icon_cost\":\"0\",\"create_room_nopwd_cost\":\"0\",\"create_room_pwd_cost\":\"0\",\"speak_louder_cost\":\"0\",\"kick_user_cost\":\"0\",\"stone_ex_gold_rate\":\"10\",\"is_game_open\":true,\"louder_default_message\":\"\",\"official_website\":\"\",\"share_reward_gold\":\"0\",\"welcome_pic_url\":\"\",\"welcome_pic_delay\":\"0\",\"ad_stone_limit\":\"0\",\"ad_standings_limit\":\"0\",\"ad_stone_count\":\"0\",\"ad_gold_count\":\"0\",\"ad_gold_limit\":\"0\",\"ad_gold_delay\":\"0\",\"gift_daily_gold_count\":\"0\",\"gift_daily_gold_limit\":\"0\",\"gift_sys_gold_count\":\"0\",\"gift_sys_gamecard_count\":\"0\",\"web_charge_url\":\"\"}";

        /// <summary>A fresh start, as a new run of the program: the managers made anew, empty saved
        /// settings (unless kept), the web server answering the system config (CONFIG; null: unanswered) and
        /// what BEFORESPLASH sets, the start run from the Splash scene: with no saved account it loads Login.</summary>
        public static Session Start(bool keepPrefs = false, string config = Config, System.Action beforeSplash = null)
        {
            foreach (System.Type manager in new[] { typeof(NetManager), typeof(WebManager) })
                manager.GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            // The voice library's engine is the process's own: a new run starts with none (no room, no pending completion).
            typeof(gcloud_voice.IGCloudVoice.GCloudVoice).GetField("engine", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            if (!keepPrefs) PlayerPrefs.DeleteAll();
            var session = new Session(Output);
            session.Start();
            beforeSplash?.Invoke();
            if (config != null) session.Do("web GetSysConfigService " + Ok(config));
            session.Do("wait 1");
            // The login dialog is hidden in the scene: the personal page asks a logged-out player to log in.
            if (config != null && !keepPrefs) session.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Personal");
            return session;
        }

        /// <summary>What the session prints; a test fails on a command that the program could not run.</summary>
        static readonly StringWriter Output = new StringWriter();

        public static void Do(this Session s, params string[] commands)
        {
            foreach (string c in commands)
            {
                Output.GetStringBuilder().Clear();
                s.Run(c);
                string printed = Output.ToString();
                System.Console.Error.Write(printed);
                Assert.False(printed.StartsWith("error:") || printed.StartsWith("unknown command"), c + ": " + printed);
            }
        }

        /// <summary>The texts of the message boxes on screen.</summary>
        public static string[] Messages()
        {
            return Object.FindObjectsOfType<MessageBoxDlg>().Select(m => m.GetComponentInChildren<Text>().text).ToArray();
        }

        public const string LoginDlg = "Canvas/UIRoot/ReUseUI/Login";

        /// <summary>Starts and logs in as user 7, "Ann", with 1200 gold (and what LOGINEXTRA adds to the
        /// login answer): the main panel shows. BEFORELOGIN runs on the started program first.</summary>
        public static Session LoggedIn(int userid = 7, string loginExtra = "", System.Action beforeLogin = null, string config = Config)
        {
            Session s = Start(config: config);
            beforeLogin?.Invoke();
            WebServer.SetResponse("LoginService", Ok("{\"userid\":" + userid + ",\"nickname\":\"Ann\",\"isplayer\":false,\"gold\":1200,\"stone\":3,\"isgameopen\":true" + loginExtra + "}"));
            s.Do("wait 0.5", "type " + LoginDlg + "/LoginPanel/AccountLine/Account ann", "type " + LoginDlg + "/LoginPanel/PasswordLine/Password pw",
                "tap " + LoginDlg + " LoginDlg.OnClick_Login", "wait 1");
            return s;
        }

        public const string PK = "Canvas/UIRoot/MainPanel/UpPanel/PK";

        /// <summary>Logged in, a tap on GAME in the main panel's list (the list answered with it unlocked): the
        /// player is in no room, its resources are checked (version 1) and its bundles downloaded; then the
        /// game's Hall, or its tutorial on a first visit where it has one.</summary>
        public static void Launch(this Session s, GameType game)
        {
            WebServer.SetResponse("GetBoardGamesInfo", Ok("{\"fromType\":2,\"content\":[{\"id\":" + (int)game + ",\"gameLaunchId\":" + (int)game + ",\"gameNameCh\":\"" + game + "\",\"unLocked\":true}]}"));
            WebServer.SetResponse("CheckUserInRoomService", Ok("\"\""));
            WebServer.SetResponse("GetGameSourceVersion", Ok("{\"sourceversion\":[1]}"));
            WebServer.SetResponse("_commonres", "bundle");
            WebServer.SetResponse(game.ToString().ToLower(), "bundle");
            s.Do("tap " + PK + " PKGameDlg.SendFreshGameList", "wait 0.5", "click " + PK + "/GameList/Viewport/Content/Game0", "wait 1");
        }

        /// <summary>Logged in, GAME tapped in the main panel with its tutorial already played: the game's Hall.</summary>
        public static Session InHall(GameType game, int userid = 7, string loginExtra = "")
        {
            Session s = LoggedIn(userid, loginExtra);
            PlayerPrefs.SetInt(game.ToString(), 1);
            s.Launch(game);
            return s;
        }

        /// <summary>From a game's Hall, the personal page's records list one game of Ann's whose record at URL holds
        /// RECORD (its lines); a tap on it starts the replay.</summary>
        public static void Replay(this Session s, string url, string record)
        {
            WebServer.SetResponse("QueryUserInfoService", Ok("{\"userid\":7,\"nickname\":\"Ann\"}"));
            WebServer.SetResponse("GetUserGameRecordService", Ok("[{\"datetime\":1764547200000,\"isfavourite\":false,\"recordid\":12,\"players\":[{\"userid\":7,\"nickname\":\"Ann\",\"sortnum\":0,\"gold\":0,\"exp\":0,\"score\":0,\"standings\":0,\"isescape\":false,\"iswin\":true,\"reprot\":\"" + url + "\"}]}]"));
            s.Do("web " + url.Substring(url.LastIndexOf('/') + 1) + " " + System.Text.Json.JsonSerializer.Serialize(record),
                "tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "tap Canvas/Personal PersonalDlg.OnClick_RecordInfo", "wait 1",
                "tap \"Canvas/RecordInfo/Scroll View/Viewport/Content/[0]\" RecordInfoItem.OnClick_WatchRecord");
        }

        /// <summary>A record's two head lines: the room (MAXNUM seats, TIMEOUT seconds a step) and the server's 101
        /// seating PLAYERS (by default none).</summary>
        public static string Head(int maxnum = 4, int timeout = 30, string players = "{\"playerlist\":[]}")
        {
            return "{\"maxnum\":" + maxnum + ",\"timeout\":" + timeout + "}\n" + Msg(101, players) + "\n";
        }

        /// <summary>Logged in, then into room 11 of the game, for MAXNUM players (as a room item does): the Hall scene,
        /// the join request answered, the game server connected and the room joined.</summary>
        public static Session InRoom(GameType game, int userid = 7, int maxnum = 4, int gamemode = 0, int teammode = 0)
        {
            Session s = LoggedIn(userid);
            WebServer.SetResponse("JoinRoomService", Ok("{\"roomid\":11,\"gameid\":" + (int)game + ",\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"r\",\"maxnum\":" + maxnum + ",\"nownum\":1,\"status\":0,\"gamemode\":" + gamemode + ",\"teammode\":" + teammode + ",\"timeout\":30,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}"));
            NetManager.Instance().JumpIntoRoomForNormalMode((int)game, 11, "");
            s.Do("wait 2");
            return s;
        }

        /// <summary>In room 11 for MAXNUM players (of GAMEMODE and TEAMMODE), the game server seats PLAYERS (101) and starts the game (105).</summary>
        public static Session Started(GameType game, string players, int maxnum = 4, int gamemode = 0, int teammode = 0)
        {
            Session s = InRoom(game, maxnum: maxnum, gamemode: gamemode, teammode: teammode);
            GameServer.Deliver(Msg(101, players));
            s.Do("wait 1");
            GameServer.Deliver(Msg(105, ""));
            return s;
        }

        /// <summary>The game server's message: code and body (JSON text), as the server sends it.</summary>
        public static string Msg(int code, string body)
        {
            return LitJson.JsonMapper.ToJson(new System.Collections.Generic.Dictionary<string, object> { { "code", code }, { "body", body }, { "fromserver", true } });
        }

        /// <summary>Where TAP (Bob's seat touched) opens the gift dialog at DIALOG: it lists the server's gifts with their
        /// prices; a gift tapped is sent to Bob and flies when the server passes it on; one refused shows the refusal.
        /// Then the game server hands Bob's (8) gift to Ann (7) in the game: its animation flies.</summary>
        public static void GiftFlies(Session s, string tap = null, string dialog = null)
        {
            if (tap != null)
            {
                WebServer.SetResponse("GetGiftListService", Ok("[{\"id\":1,\"title\":\"鲜花\",\"info\":\"\",\"iconurl\":\"\",\"meili\":1,\"stone\":0,\"gold\":20},"
                    + "{\"id\":2,\"title\":\"钻戒\",\"info\":\"\",\"iconurl\":\"\",\"meili\":9,\"stone\":5,\"gold\":0}]"));
                WebServer.SetResponse("SendGiftService", Ok("\"\""));
                s.Do(tap, "wait 1");
                string slots = dialog + "/BoomGiftInfo/ImageGiftInfos/Gift";
                Assert.Equal(new[] { "20", "5" }, new[] { Text(slots + "0/TextPrice"), Text(slots + "1/TextPrice") });
                Assert.False(Shown(slots + "2"));
                s.Do("tap " + dialog + " GiftDlg.OnClick_SendGift 1", "wait 1");
                Assert.Contains("\"giftid\":2,\"targetuserid\":8", DESEncrypt.Decrypt(WebServer.RequestsTo("SendGiftService").Last().Body));
                s.Do("server " + Msg(104, "{\"userid\":7,\"targetuserid\":8,\"giftid\":2}"), "wait 0.5");
                Assert.NotNull(Session.Find("Canvas/ImageGift2(Clone)"));
                WebServer.SetResponse("SendGiftService", "{\"status\":0,\"msg\":\"金币不足\",\"data\":\"\"}");
                s.Do(tap, "wait 1", "tap " + dialog + " GiftDlg.OnClick_SendGift 0", "wait 1");
                Assert.Contains("金币不足", Messages());
            }
            s.Do("server " + Msg(104, "{\"userid\":8,\"targetuserid\":7,\"giftid\":1}"), "wait 0.5");
            Assert.NotNull(Session.Find("Canvas/ImageGift1(Clone)"));
        }

        public static string Text(string path) { return Session.Find(path).GetComponent<Text>().text; }

        /// <summary>Whether the object at PATH is on screen (active), as the commands find it.</summary>
        public static bool Shown(string path) { try { return Session.Find(path) != null; } catch (System.ArgumentException) { return false; } }

        public static string Ok(string data) { return "{\"status\":1,\"msg\":\"\",\"data\":" + data + "}"; }
    }
}
