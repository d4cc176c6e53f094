// Issue 22: Santorini online (room from the hall, the game server's messages, the client's moves) and against the computer.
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
        public const string Players = "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},"
            + "{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}";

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
            var s = Play.Start();
            WebServer.SetResponse("LoginService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"isplayer\":false,\"gold\":1200,\"stone\":3,\"isgameopen\":true,\"goods\":[\"skin/base.png\"]}"));
            s.Do("type " + Play.LoginDlg + "/LoginPanel/AccountLine/Account ann", "type " + Play.LoginDlg + "/LoginPanel/PasswordLine/Password pw",
                "tap " + Play.LoginDlg + " LoginDlg.OnClick_Login", "wait 1");
            NetManager.Instance().RequestLeaveRoom();
            NetManager.Instance().userData.gameid = (int)game;
            SceneManager.LoadScene("Hall");
            s.Do("wait 1");
            return s;
        }

        /// <summary>No exception thrown from the part's own code (by its namespace or file names).</summary>
        public static void NoErrorsIn(string part)
        {
            var mine = EngineLoop.Errors.Where(e => (e.StackTrace ?? "").Contains(part)).Select(e => e.Message + e.StackTrace);
            Assert.True(!mine.Any(), string.Join("\n", mine));
        }
    }

    public class SantoriniTests
    {
        const string Pair = "[{\"userid\":7,\"seatnum\":0,\"playerindex\":0,\"nickname\":\"Ann\",\"iconurl\":\"\"},{\"userid\":8,\"seatnum\":1,\"playerindex\":1,\"nickname\":\"Bob\",\"iconurl\":\"\"}]";
        static readonly string Board = "[" + string.Join(",", Enumerable.Repeat("{\"floor\":0}", 25)) + "]";

        static GameControl Dealt(Host.Session s)
        {
            GameServer.Deliver(Play.Msg(4, "{\"players\":" + Pair + ",\"gameData\":" + Board + ",\"floor1count\":22,\"floor2count\":18,\"floor3count\":14,\"capcount\":18}"));
            s.Do("wait 2");
            return GameObject.Find("Root").GetComponent<GameControl>();
        }

        static string Hint(GameControl g) { return g.gameHint.transform.GetChild(0).GetComponent<Text>().text; }

        [Fact]
        public void OnlineGamePlacesBuildersSendsSetupShowsResultAndLeaves()
        {
            var s = Seated.Start(GameType.Santorini);
            Assert.Equal("Santorini", SceneManager.GetActiveScene().name);
            GameControl g = Dealt(s);
            Assert.Equal("Ann", g.playerInfos[1].transform.GetChild(2).GetComponent<Text>().text);
            Assert.Equal("x22", g.firstFloorsCount.GetComponent<TextMesh>().text);

            GameServer.Deliver(Play.Msg(9, "{\"userid\":7,\"playerindex\":0,\"possibleindexs\":[12,13]}"));
            s.Do("wait 1");
            Assert.Equal("请移动自己的建造师", Hint(g));
            g.players[2].GetComponent<PlayerControl>().Click(); s.Do("wait 0.2");
            g.desk[12].GetComponent<DeskControl>().Click(); s.Do("wait 2");
            g.players[3].GetComponent<PlayerControl>().Click(); s.Do("wait 0.2");
            g.desk[13].GetComponent<DeskControl>().Click(); s.Do("wait 2");
            Assert.Equal("{\"code\":10,\"body\":\"{\\\"positionindex\\\":12,\\\"positionindex1\\\":13,\\\"userid\\\":7}\",\"fromserver\":false,\"timestamp\":0}", GameServer.TakeSent().Single());
            Assert.Equal("请等待其他玩家操作", Hint(g));

            GameServer.Deliver(Play.Msg(24, "{\"gamecosttime\":65,\"countor\":9,\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"standings\":12,\"gold\":30,\"exp\":5,\"sortnum\":0},{\"userid\":8,\"nickname\":\"Bob\",\"standings\":-12,\"sortnum\":1}]}"));
            s.Do("wait 1");
            Assert.True(g.panel_gameOver.activeSelf);
            Assert.Equal("+12", g.myStanding.GetComponent<Text>().text);
            Assert.Equal("本局游戏历时1分钟5秒9轮次", g.gamecoastTime.GetComponent<Text>().text);
            Assert.True(g.btn_win.activeSelf);

            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1230}"));
            g.Btn_click_exitGame();
            s.Do("wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Santorini");
        }
    }
}
