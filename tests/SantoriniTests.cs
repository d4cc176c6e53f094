// Santorini online (room from the hall, the game server's messages, the client's moves) and against the computer.
using System.Linq;
using Santorini;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>In room 11 of the game with Ann (7, seat 0) and Bob (8, seat 1), then the server's game start.</summary>
    internal static class Seated
    {
        /// <summary>
        /// The body of message 101 (the room's seat list) that Start delivers; both players are
        /// ready and online.
        /// </summary>
        public const string Players = "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},"
            + "{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}";

        /// <summary>
        /// Enters a room, delivers the seat list, clears errors, then sends 105 with a long wait
        /// and drains sent messages, so a test begins at a started game with nothing pending.
        /// </summary>
        public static Host.Session Start(GameType game, string players = Players)
        {
            var s = Play.InRoom(game);
            GameServer.Deliver(Play.Msg(101, players));
            s.Do("wait 1");
            EngineLoop.Errors.Clear();
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            GameServer.TakeSent();
            return s;
        }

        /// <summary>Logged in as Ann (7) wearing a skin, in the Hall of the game, out of any room: the hall's AI button is on screen.</summary>
        public static Host.Session InHall(GameType game)
        {
            // loginExtra is appended inside the login response's JSON, hence its leading comma.
            return Play.InHall(game, loginExtra: ",\"goods\":[\"skin/base.png\"]");
        }

        /// <summary>The typed path of an object on screen from its root: each name, or "[N]" for a place among
        /// siblings of the same name (cards and cells), quoted for spaces.</summary>
        public static string PathOf(Transform t)
        {
            // Recursive: a root gives its bare name, and each child after it gives its name, or
            // "[i]" with its sibling index when a sibling shares the name; for example, the fourth
            // of several cells named "Desk" gives ".../[3]".
            string Path(Transform x) => x.parent == null ? x.name : Path(x.parent) + "/"
                + (x.parent.Cast<Transform>().Count(c => c.name == x.name) > 1 ? "[" + x.GetSiblingIndex() + "]" : x.name);
            // The whole path is quoted so that names with spaces stay one argument of the typed
            // command.
            return "\"" + Path(t) + "\"";
        }

        /// <summary>The one message with this code the client sent to the game server since the last take (others, such as voice status, are left out).</summary>
        public static string SentWith(int code)
        {
            // Every sent message is parsed with LitJson and matched on its "code"; messages with
            // other codes are taken too and dropped, and Single throws on none or several matches.
            return GameServer.TakeSent().Single(m => (int)LitJson.JsonMapper.ToObject(m)["code"] == code);
        }

        /// <summary>No exception thrown from the part's own code (by its namespace or file names).</summary>
        public static void NoErrorsIn(string part)
        {
            // A null stack trace counts as empty, so that error never matches; each match is
            // reported as its message and trace.
            var mine = EngineLoop.Errors.Where(e => (e.StackTrace ?? "").Contains(part)).Select(e => e.Message + e.StackTrace);
            // On failure, the assert message lists every matching error, one per line.
            Assert.True(!mine.Any(), string.Join("\n", mine));
        }
    }

    /// <summary>
    /// xUnit facts for Santorini in a room, against the computer, after a refused or stale message,
    /// on rejoin and in a replay, all built from the same dealt board.
    /// </summary>
    public class SantoriniTests
    {
        /// <summary>
        /// Each player's playerindex equals their seatnum: Ann is 0 and Bob is 1.
        /// </summary>
        const string Pair = "[{\"userid\":7,\"seatnum\":0,\"playerindex\":0,\"nickname\":\"Ann\",\"iconurl\":\"\"},{\"userid\":8,\"seatnum\":1,\"playerindex\":1,\"nickname\":\"Bob\",\"iconurl\":\"\"}]";
        /// <summary>
        /// 25 cells, all at floor 0.
        /// </summary>
        static readonly string Board = "[" + string.Join(",", Enumerable.Repeat("{\"floor\":0}", 25)) + "]";

        /// <summary>
        /// Message 4 deals the players, board and piece counts, and the table is read from the Root
        /// object.
        /// </summary>
        static GameControl Dealt(Host.Session s)
        {
            GameServer.Deliver(Play.Msg(4, "{\"players\":" + Pair + ",\"gameData\":" + Board + ",\"floor1count\":22,\"floor2count\":18,\"floor3count\":14,\"capcount\":18}"));
            s.Do("wait 2");
            return GameObject.Find("Root").GetComponent<GameControl>();
        }

        /// <summary>
        /// The hint's text lives on the first child of gameHint.
        /// </summary>
        static string Hint(GameControl g) { return g.gameHint.transform.GetChild(0).GetComponent<Text>().text; }

        [Fact]
        public void OnlineGamePlacesBuildersSendsSetupShowsResultAndLeaves()
        {
            var s = Seated.Start(GameType.Santorini);
            Assert.Equal("Santorini", SceneManager.GetActiveScene().name);
            GameControl g = Dealt(s);
            // Ann is shown in playerInfos[1] even though she holds seat 0.
            Assert.Equal("Ann", g.playerInfos[1].transform.GetChild(2).GetComponent<Text>().text);
            // The count is shown as "x" followed by floor1count, so 22 gives "x22".
            Assert.Equal("x22", g.firstFloorsCount.GetComponent<TextMesh>().text);

            // The god-card draft: Bob deals and keeps two (48, 51); Ann touches the first, reads it and confirms it.
            const string Card = "Root/UILayer/Canvas/CardGroup/Slots/Slot0/Card2";
            GameServer.Deliver(Play.Msg(5, "{\"userid\":8,\"playerindex\":1,\"cards\":[46,47,48,49,50,51,52,53,54,55]}"));
            GameServer.Deliver(Play.Msg(6, "{\"userid\":8,\"playerindex\":1,\"selectedgodcards\":[48,51]}"));
            // All three draft messages are queued before a single wait, so they are handled in
            // order.
            GameServer.Deliver(Play.Msg(7, "{\"userid\":7,\"playerindex\":0,\"possiblegodcards\":[48,51]}"));
            s.Do("wait 2", "click " + Card, "wait 1");
            Assert.StartsWith("土遁", Play.Text("Root/UILayer/Canvas/CardGroup/Info/Text"));
            s.Do("click " + Card + "/Confirm");
            // Ann's pick is 48 and the remaining 51 is sent as finallygodcard; the assert also
            // fixes the key order.
            Assert.Contains("{\\\"godcard\\\":48,\\\"userid\\\":7,\\\"finallygodcard\\\":51,", Seated.SentWith(8));
            GameServer.Deliver(Play.Msg(8, "{\"userid\":7,\"playerindex\":0,\"godcard\":48,\"finallygodcard\":51,\"finallyuserid\":8}"));
            s.Do("wait 1");
            Assert.Equal(new[] { "Card5", "Card2" }, g.playerInfos.Select(p => p.transform.GetChild(5).GetChild(0).name));   // Bob's, Ann's

            GameServer.Deliver(Play.Msg(9, "{\"userid\":7,\"playerindex\":0,\"possibleindexs\":[12,13]}"));
            s.Do("wait 1");
            Assert.Equal("请移动自己的建造师", Hint(g));
            // Each builder is tapped before its cell: Builder2 goes to 12 and Builder3 to 13, the
            // two offered positions.
            s.Do("tap Root/PlayerLayer/Builder2 PlayerControl.Click", "tap Root/DeskLayer/Desk12 DeskControl.Click", "wait 2",
                "tap Root/PlayerLayer/Builder3 PlayerControl.Click", "tap Root/DeskLayer/Desk13 DeskControl.Click", "wait 2");
            // Both placements go out together in one message with fromserver false and timestamp
            // 0.
            Assert.Equal("{\"code\":10,\"body\":\"{\\\"positionindex\\\":12,\\\"positionindex1\\\":13,\\\"userid\\\":7}\",\"fromserver\":false,\"timestamp\":0}", Seated.SentWith(10));
            Assert.Equal("请等待其他玩家操作", Hint(g));

            GameServer.Deliver(Play.Msg(24, "{\"gamecosttime\":65,\"countor\":9,\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"standings\":12,\"gold\":30,\"exp\":5,\"sortnum\":0},{\"userid\":8,\"nickname\":\"Bob\",\"standings\":-12,\"sortnum\":1}]}"));
            s.Do("wait 1");
            Assert.True(g.panel_gameOver.activeSelf);
            // Ann's standings of 12 are shown with a sign, as "+12".
            Assert.Equal("+12", g.myStanding.GetComponent<Text>().text);
            // gamecosttime 65 gives 1 minute 5 seconds, and countor 9 gives the 9 rounds in the
            // text.
            Assert.Equal("本局游戏历时1分钟5秒9轮次", g.gamecoastTime.GetComponent<Text>().text);
            Assert.True(g.btn_win.activeSelf);

            // The user info response is set before leaving, so the return to the hall can load
            // Ann's gold.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1230}"));
            s.Do("tap Root GameControl.Btn_click_exitGame", "wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Santorini");
        }

        [Fact]
        public void AIButtonAsksRobotRoomJoinsAndPlaysAsOnline()
        {
            var s = Seated.InHall(GameType.Santorini);
            WebServer.SetResponse("CreateRoomService", Play.Ok("{\"roomid\":12,\"gameid\":12,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":45,\"chatid\":\"\",\"bountyid\":0}"));
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3");
            // The room request body is DES-encrypted, so it is decrypted before checking the 45
            // timeout.
            Assert.Contains("\"timeout\":45", DESEncrypt.Decrypt(WebServer.RequestsTo("CreateRoomService").Single().Body));
            Assert.Equal(GameMode.AI, GameSettingControl.Instance().mode);
            // Exactly one room must have been opened on the game server.
            Assert.Single(GameServer.Rooms);
            // The robot sits in seat 1 with userid 0 and isrobot set.
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":0,\"nickname\":\"AI\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true,\"isrobot\":true}]}"));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            GameControl g = Dealt(s);
            GameServer.Deliver(Play.Msg(9, "{\"userid\":7,\"playerindex\":0,\"possibleindexs\":[0]}"));
            s.Do("wait 1");
            Assert.Equal("请移动自己的建造师", Hint(g));
            Seated.NoErrorsIn("Santorini");
        }

        static string Stamped(int code, string body, long timestamp)
        {
            // Unlike Play.Msg, this sets the timestamp explicitly, with the body nested as a
            // string by LitJson.
            return LitJson.JsonMapper.ToJson(new System.Collections.Generic.Dictionary<string, object> { { "code", code }, { "body", body }, { "fromserver", true }, { "timestamp", timestamp } });
        }

        [Fact]
        public void StaleMessageIsIgnoredAndRefusedSetupAsksForRecovery()
        {
            var s = Seated.Start(GameType.Santorini);
            GameControl g = Dealt(s);
            // Bob's turn at timestamp 50 becomes the newest handled message and puts up the
            // waiting prompt.
            GameServer.Deliver(Stamped(9, "{\"userid\":8,\"playerindex\":1}", 50));
            s.Do("wait 1");
            Assert.Equal("请等待其他玩家操作", Hint(g));
            // Older than the last one handled (10 < 50): dropped, the prompt stays.
            GameServer.Deliver(Stamped(9, "{\"userid\":7,\"playerindex\":0,\"possibleindexs\":[1]}", 10));
            s.Do("wait 1");
            Assert.Equal("请等待其他玩家操作", Hint(g));
            GameServer.TakeSent();

            // A refused placement with nothing to undo: the table reloads and asks the room's status.
            GameServer.Deliver(Stamped(25, "{\"userid\":7,\"message\":\"还没轮到你执行设置动作\"}", 60));
            s.Do("wait 5");
            Assert.Equal("Santorini", SceneManager.GetActiveScene().name);
            // NotSame shows that the scene was reloaded and a new table control was created.
            Assert.NotSame(g, GameObject.Find("Root").GetComponent<GameControl>());
            // The status request is code 112 and carries the player's id.
            Assert.Contains(GameServer.TakeSent(), m => m.StartsWith("{\"code\":112,") && m.Contains("playerid"));
            Seated.NoErrorsIn("Santorini");
        }

        [Fact]
        public void RejoinSyncRebuildsBoardAndResumesThePlacement()
        {
            var s = Seated.Start(GameType.Santorini);
            // Only the first cell is built, to floor 2.
            string board = "[{\"floor\":2}," + string.Join(",", Enumerable.Repeat("{\"floor\":0}", 24)) + "]";
            // currentCode 9 with its data makes the sync resume the pending placement, as if that
            // message had just arrived.
            string sync = Play.Msg(100, "{\"userid\":7,\"players\":" + Pair + ",\"gameData\":" + board + ",\"floor1count\":21,\"floor2count\":17,\"floor3count\":14,\"capcount\":18,"
                + "\"currentCode\":9,\"delay\":12,\"currentCodeData\":{\"userid\":7,\"playerindex\":0,\"possibleindexs\":[3,4]}}");
            GameServer.Deliver(sync);
            s.Do("wait 2");
            GameControl g = GameObject.Find("Root").GetComponent<GameControl>();
            // The second-floor count comes from the sync's floor2count, 17.
            Assert.Equal("x17", g.secondFloorsCount.GetComponent<TextMesh>().text);
            // Cell 0's floor 2 shows as exactly one child under the cell's second child.
            Assert.Equal(1, g.desk[0].transform.GetChild(1).childCount);
            Assert.Equal("请移动自己的建造师", Hint(g));
            // A second sync (the app back from the background) shows the same building, not one more block.
            GameServer.Deliver(sync);
            s.Do("wait 2");
            Assert.Equal(1, g.desk[0].transform.GetChild(1).childCount);
            Assert.Equal("Ann", g.playerInfos[1].transform.GetChild(2).GetComponent<Text>().text);
            Seated.NoErrorsIn("Santorini");
        }

        [Fact]
        public void RecordReplaysThroughTheHandlerToTheResult()
        {
            var s = Play.InHall(GameType.Santorini);
            // Pair is plain JSON, so the pattern has no escaped quote; Cid (9) replaces Ann and
            // she only watches.
            string others = Pair.Replace("\"userid\":7", "\"userid\":9").Replace("Ann", "Cid");
            // The record is fetched from an address under the web server's BaseURL.
            s.Replay(WebManager.BaseURL + "rec1", Play.Head()
                + Play.Msg(4, "{\"players\":" + others + ",\"gameData\":" + Board + ",\"floor1count\":22,\"floor2count\":18,\"floor3count\":14,\"capcount\":18}") + "\n"
                + Play.Msg(24, "{\"gamecosttime\":65,\"countor\":9,\"playerlist\":[{\"userid\":8,\"nickname\":\"Bob\",\"sortnum\":0},{\"userid\":9,\"nickname\":\"Cid\",\"sortnum\":1}]}") + "\n");
            s.Do("wait 20");
            Assert.Equal("Santorini", SceneManager.GetActiveScene().name);
            GameControl g = GameObject.Find("Root").GetComponent<GameControl>();
            Assert.Equal("Cid", g.playerInfos[0].transform.GetChild(2).GetComponent<Text>().text);
            Assert.True(g.panel_gameOver.activeSelf);
            // The first-player name comes from the row with sortnum 0, which is Bob's.
            Assert.Equal("Bob", g.firstPlayerNickName.GetComponent<Text>().text);
            // GameServer.Sent is read without taking, and it stays empty for the whole replay.
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Santorini");
        }
    }
}
