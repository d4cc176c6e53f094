// Issue 27: Wonder — online, the robot room, watching and replay, with the build rules the card
// panel enforces. Messages are made from what NetRecvMsgWonder parses.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    public class WonderTests
    {
        const string Era = "Canvas/PanelSelectEraCard", Tribe = "Canvas/PanelSelectTribeCard", P0 = "Canvas/PanelPlayers/PanelPlayer0";
        const string Room = "{\"roomid\":12,\"gameid\":21,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":45,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}";

        static string Member(int id, string name, int seat) { return "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}"; }
        static string Seat(int id, string name, int seat) { return "{\"nickName\":\"" + name + "\",\"userid\":" + id + ",\"skinUrlList\":[],\"seatNum\":" + seat + ",\"coin\":3,\"eraCards\":{\"1\":[],\"2\":[],\"3\":[],\"4\":[],\"5\":[],\"6\":[],\"7\":[]}}"; }
        const string Table = "\"eraAge\":1,\"roundNum\":1,\"gameSeatNums\":[0,1,2],\"gameTribeIDs\":[1,2,3]";
        static readonly string Init = Play.Msg(301, "{\"playerDatas\":[" + Seat(7, "Ann", 0) + "," + Seat(8, "Bob", 1) + "," + Seat(9, "Cy", 2) + "],\"tableData\":{" + Table + "}}");
        static readonly string Deal = Play.Msg(304, "{\"timeout\":40,\"tableData\":{" + Table + ",\"playerCanSelectEraCards\":[{\"userid\":7,\"eraCardids\":[143,101,122,142,130,103,124]},"
            + "{\"userid\":8,\"eraCardids\":[102,136,106,114,115,117,138]},{\"userid\":9,\"eraCardids\":[105,121,131,123,137,132,126]}]}}");
        static string Act(int u, int a, int c) { return "\"" + u + "\":{\"userid\":" + u + ",\"actionid\":" + a + ",\"eraCardid\":" + c + "}"; }

        /// <summary>The server seats Ann, Bob and Cy (Ann only when a member) and starts the game: the Wonder scene through Switch.</summary>
        static Host.Session Started(Host.Session s, int me)
        {
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(me, "Ann", 0) + "," + Member(8, "Bob", 1) + "," + Member(9, "Cy", 2) + "]}"));
            s.Do("wait 1");
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            GameServer.Deliver(Init);
            s.Do("wait 10");
            GameServer.TakeSent();
            return s;
        }

        /// <summary>The tribe card chosen (the second one) and the server's confirmation: the main table shows.</summary>
        static void TribeChosen(Host.Session s)
        {
            GameServer.Deliver(Play.Msg(302, "{\"timeout\":30}"));
            s.Do("wait 3", "tap " + Tribe + " Wonder_PanelSelectTribeCard.OnSelectTribeCard 1", "tap " + Tribe + " Wonder_PanelSelectTribeCard.OnClickConfirm");
            Assert.Contains("\\\"tribeCardid\\\":102", GameServer.TakeSent().Single(m => m.Contains("\"code\":303")));
            GameServer.Deliver(Play.Msg(303, "{\"userid\":7,\"tribeCardid\":102,\"allPlayerResults\":[{\"userid\":7,\"tribeCardid\":102}]}"));
            s.Do("wait 3");
        }

        [Fact]
        public void OnlineGameSendsChoicesRefusesWhatCannotBeBuiltAndEndsWithResult()
        {
            var s = Started(Play.InRoom(GameType.Wonder), 7);
            Assert.Equal(RunMode.Online, Wonder_Game.runMode);
            TribeChosen(s);
            Assert.Equal("Ann", Play.Text(P0 + "/textNickName"));
            GameServer.Deliver(Deal);
            s.Do("wait 15", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickCard 4", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard");
            Assert.Contains("对不起，无法建造", Play.Messages());   // card 130 needs paper, which Ann lacks
            Assert.Empty(GameServer.TakeSent());
            s.Do("tap " + Era + " Wonder_PanelSelectEraCard.OnClickCard 0", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard");
            Assert.Contains("\\\"actionid\\\":1,\\\"eraCardid\\\":143", GameServer.TakeSent().Single(m => m.Contains("\"code\":305")));

            GameServer.Deliver(Play.Msg(305, "{\"userid\":7,\"isAllComplete\":true,\"allPlayerResults\":{" + Act(7, 1, 143) + "," + Act(8, 1, 102) + "," + Act(9, 3, 105) + "}}"));
            s.Do("wait 15", "tap Canvas/PanelButtons Wonder_PanelButtons.OnClickedQuit");
            Assert.Equal("3", Play.Text(P0 + "/textScore"));                 // the farm gives 3 points
            Assert.Equal("Wonder", SceneManager.GetActiveScene().name);     // an online game is not left
            GameServer.Deliver(Play.Msg(125, "[{\"userid\":8,\"score\":30,\"iswin\":1},{\"userid\":7,\"score\":20,\"iswin\":0},{\"userid\":9,\"score\":10,\"iswin\":0}]"));
            s.Do("wait 15");
            Assert.Equal("Bob", Play.Text("Canvas/GameOver/Players/Player0/TextName"));
            Assert.Equal("20", Play.Text("Canvas/GameOver/Players/Player1/TextScore"));
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1250}"));
            s.Do("tap Canvas/GameOver GameOverDlg.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void RobotRoomIsAskedJoinedAndPlayedAsSingle()
        {
            var s = Play.LoggedIn();
            NetManager.Instance().userData.gameid = (int)GameType.Wonder;
            NetManager.Instance().userData.curRoomData.roomid = 0;   // in no room (an earlier test's room stays in the user data)
            SceneManager.LoadScene("Hall");
            WebServer.SetResponse("CreateRoomService", Play.Ok(Room));
            s.Do("wait 1", "tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2");
            Assert.Contains("\"maxnum\":1,", DESEncrypt.Decrypt(WebServer.RequestsTo("CreateRoomService").Single().Body));
            Assert.NotEmpty(GameServer.Rooms);
            Started(s, 7);
            Assert.Equal(RunMode.Single, Wonder_Game.runMode);
            TribeChosen(s);
            s.Do("tap Canvas/PanelButtons Wonder_PanelButtons.OnClickedQuit", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void WatcherSeesTableAndReplayPlaysThroughTheHandler()
        {
            var s = Started(Play.InRoom(GameType.Wonder), 6);
            Assert.Equal(RunMode.Watch, Wonder_Game.runMode);
            GameServer.Deliver(Play.Msg(302, "{\"timeout\":30}"));
            s.Do("wait 3", "tap " + Tribe + " Wonder_PanelSelectTribeCard.OnClickConfirm");
            Assert.Empty(GameServer.TakeSent());
            GameServer.Deliver(Play.Msg(303, "{\"userid\":7,\"tribeCardid\":102,\"allPlayerResults\":[]}"));
            s.Do("wait 3");
            Assert.Equal("Ann", Play.Text(P0 + "/textNickName"));        // a watcher follows the first player
            s.Do("tap Canvas/PanelButtons Wonder_PanelButtons.OnClickedQuit", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);

            WebServer.SetResponse("rec21.txt", string.Join("\n", Play.Msg(101, "{}"), Play.Msg(105, ""), Init,
                Play.Msg(303, "{\"userid\":7,\"tribeCardid\":102,\"allPlayerResults\":[]}")));
            CommonFunc.StartLoadReplay("http://records/rec21.txt", 21);
            s.Do("wait 20");
            Assert.Equal(RunMode.Replay, Wonder_Game.runMode);
            Assert.Equal("Ann", Play.Text(P0 + "/textNickName"));
            Object.FindObjectOfType<ReplayDlg>().OnClick_Return();
            s.Do("wait 2");
        }
    }
}
