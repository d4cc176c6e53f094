// Issue 10: Bricks online (room from the hall, the game server's messages, the client's choice) and against the computer.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bricks;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    public class BricksTests
    {
        const string Trays = "{\"trays\":[{\"index\":1,\"tilingsNum\":4,\"tilings\":[0,0,2,3]},{\"index\":2,\"tilingsNum\":4,\"tilings\":[0,1,1,3]},"
            + "{\"index\":3,\"tilingsNum\":4,\"tilings\":[0,1,3,4]},{\"index\":4,\"tilingsNum\":4,\"tilings\":[0,1,2,2]},{\"index\":5,\"tilingsNum\":4,\"tilings\":[0,1,4,3]}]}";

        static object Field(GameControl g, string name) { return typeof(GameControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g); }
        static List<GameObject> Plates(GameControl g) { return (List<GameObject>)Field(g, "dishs"); }

        /// <summary>Takes the first colour of the first plate that holds tiles and puts it on the floor line.</summary>
        static void TakeToFloor(Host.Session s, GameControl g)
        {
            Plates(g).Concat(new[] { (GameObject)Field(g, "deskDish") }).First(d => !d.GetComponent<DishControl>().isEmpty).GetComponent<DishControl>().Click();
            s.Do("wait 0.3");
            Object.FindObjectsOfType<UIBrakeControl>().First(u => u.gameObject.activeInHierarchy).OnPointerClick(null);
            s.Do("wait 0.3");
            g.Btn_waste_click();
        }

        [Fact]
        public void OnlineRoundDealsTurnSendsChoiceShowsResultAndLeaves()
        {
            var s = Play.InRoom(GameType.Bricks);
            NetManager.Instance().userData.curRoomData.maxNum = 2;
            GameServer.Deliver(Play.Msg(101, Seated.Players));
            s.Do("wait 1");
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            Assert.Equal("Bricks", SceneManager.GetActiveScene().name);
            var g = GameObject.Find("Root").GetComponent<GameControl>();
            Assert.Equal("Ann", g.playersName[0].transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Bob", g.playersName[1].transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);

            GameServer.Deliver(Play.Msg(201, Trays));
            s.Do("wait 2");
            Assert.Equal(4, Plates(g)[0].transform.GetChild(0).GetComponentsInChildren<BrakeControl>().Length);
            GameServer.Deliver(Play.Msg(213, "{\"playerId\":7}"));
            s.Do("wait 2");
            GameServer.TakeSent();
            Plates(g)[0].GetComponent<DishControl>().Click();
            s.Do("wait 0.3");
            Object.FindObjectsOfType<UIBrakeControl>().First(u => u.color == 0 && u.gameObject.activeInHierarchy).OnPointerClick(null);
            s.Do("wait 0.3");
            g.view_showBoard_Lines[1].GetComponent<UIPlaceControl>().OnPointerClick(null);
            Assert.True(g.btn_submit.GetComponent<UnityEngine.UI.Button>().interactable);
            g.Btn_click_sure();
            s.Do("wait 1");
            Assert.Equal("{\"code\":202,\"body\":\"{\\\"playerId\\\":7,\\\"choiceFrom\\\":1,\\\"choiceTiling\\\":0,\\\"choiceLine\\\":2,\\\"isRobort\\\":false,\\\"dish\\\":null}\"}", Seated.SentWith(202));

            GameServer.Deliver(Play.Msg(208, "{\"surrenderPlayerId\":0,\"gamecosttime\":125,\"countor\":5,\"winner\":[7],\"playerlist\":[{\"playerId\":7,\"addStanding\":15,\"addExp\":4,\"addGold\":20},{\"playerId\":8,\"addStanding\":-15}]}"));
            s.Do("wait 2");
            Assert.True(g.panel_gameOver.activeSelf);
            Assert.Equal("Ann 获胜", g.text_winner.text);
            Assert.Equal("2分5秒", g.text_useTime.text);
            Assert.Equal("15", g.text_forth.text);

            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1220}"));
            g.Btn_SureExit_Click();
            s.Do("wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Bricks");
        }

        [Fact]
        public void AgainstComputerRunsFromDealToResult()
        {
            var s = Play.LoggedIn();
            NetManager.Instance().RequestLeaveRoom();
            NetManager.Instance().userData.gameid = (int)GameType.Bricks;
            SceneManager.LoadScene("Hall");
            s.Do("wait 1");
            Object.FindObjectOfType<HallDlg>().OnClick_AIGame();
            s.Do("wait 3");
            var g = GameObject.Find("Root").GetComponent<GameControl>();
            for (int t = 0; t < 1500 && !g.panel_gameOver.activeSelf; t++)
            {
                if (Field(g, "state").ToString() == "PlayerTurn") TakeToFloor(s, g);
                s.Do("wait 1");
            }
            Assert.True(g.panel_gameOver.activeSelf);
            Assert.EndsWith("获胜", g.text_winner.text);
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Bricks");
        }

        static string Lines(string second) { return "[{\"tilingLimit\":1,\"nowNum\":0,\"tiling\":0}," + second + ",{\"tilingLimit\":3,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":4,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":5,\"nowNum\":0,\"tiling\":0}]"; }

        [Fact]
        public void RejoinSyncRestoresBoardsAndLineRulesRefuseBadPlacements()
        {
            var s = Play.InRoom(GameType.Bricks);
            NetManager.Instance().userData.curRoomData.maxNum = 2;
            GameServer.Deliver(Play.Msg(101, Seated.Players));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            var g = GameObject.Find("Root").GetComponent<GameControl>();
            string trays = Trays.Substring(Trays.IndexOf('['), Trays.LastIndexOf(']') - Trays.IndexOf('[') + 1);
            GameServer.Deliver(Play.Msg(100, "{\"playerId\":7,\"trays\":" + trays + ",\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":[]},\"currentPlayerId\":7,\"round\":2,\"timeLeft\":20,\"playerDatas\":["
                + "{\"playerId\":7,\"score\":3,\"floorLine\":[],\"wall\":[{\"x\":0,\"y\":0,\"tiling\":0}],\"designLines\":" + Lines("{\"tilingLimit\":2,\"nowNum\":1,\"tiling\":3}") + "},"
                + "{\"playerId\":8,\"score\":5,\"floorLine\":[-99],\"wall\":[],\"designLines\":" + Lines("{\"tilingLimit\":2,\"nowNum\":0,\"tiling\":0}") + "}]}"));
            s.Do("wait 2");
            Assert.Equal("PlayerTurn", Field(g, "state").ToString());
            GameObject myHome = ((List<GameObject>)Field(g, "homes"))[0];
            Assert.Single(myHome.transform.GetChild(1).GetChild(0).GetComponentsInChildren<BrakeControl>());
            Assert.Single(myHome.transform.GetChild(0).GetChild(1).GetComponentsInChildren<BrakeControl>());

            Plates(g)[0].GetComponent<DishControl>().Click();
            s.Do("wait 0.3");
            Object.FindObjectsOfType<UIBrakeControl>().First(u => u.color == 0 && u.gameObject.activeInHierarchy).OnPointerClick(null);
            s.Do("wait 0.3");
            var submit = g.btn_submit.GetComponent<UnityEngine.UI.Button>();
            g.view_showBoard_Lines[0].GetComponent<UIPlaceControl>().OnPointerClick(null);   // wall row 0 already holds this colour
            g.view_showBoard_Lines[1].GetComponent<UIPlaceControl>().OnPointerClick(null);   // line 2 holds another colour
            Assert.False(submit.interactable);
            g.view_showBoard_Lines[2].GetComponent<UIPlaceControl>().OnPointerClick(null);
            Assert.True(submit.interactable);
            Seated.NoErrorsIn("Bricks");
        }

        [Fact]
        public void RecordReplaysThroughTheHandlerToTheResult()
        {
            var s = Play.LoggedIn();
            NetManager.Instance().userData.roomMemberDataList.Clear();
            WebServer.SetResponse("rec4", "{}\n{}\n" + Play.Msg(201, Trays) + "\n"
                + Play.Msg(208, "{\"gamecosttime\":61,\"countor\":5,\"winner\":[],\"playerlist\":[]}") + "\n");
            CommonFunc.StartLoadReplay(WebManager.BaseURL + "rec4", (int)GameType.Bricks);
            s.Do("wait 30");
            Assert.Equal("Bricks", SceneManager.GetActiveScene().name);
            var g = GameObject.Find("Root").GetComponent<GameControl>();
            Assert.Equal(4, Plates(g)[0].transform.GetChild(0).GetComponentsInChildren<BrakeControl>().Length);
            Assert.True(g.panel_gameOver.activeSelf);
            Assert.Equal("1分1秒", g.text_useTime.text);
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Bricks");
        }

        [Fact]
        public void WatcherSeesTurnsAndLeavesTheRoom()
        {
            var s = Play.InRoom(GameType.Bricks);
            NetManager.Instance().userData.curRoomData.maxNum = 2;
            GameServer.Deliver(Play.Msg(101, Seated.Players.Replace("\"userid\":7,\"nickname\":\"Ann\"", "\"userid\":9,\"nickname\":\"Cid\"")));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            var g = GameObject.Find("Root").GetComponent<GameControl>();
            Assert.Equal("Cid", g.playersName[0].transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
            GameServer.Deliver(Play.Msg(201, Trays));
            GameServer.Deliver(Play.Msg(213, "{\"playerId\":8}"));
            s.Do("wait 3");
            Assert.Equal("Wait", Field(g, "state").ToString());
            Assert.Equal("等待2号玩家执行", g.toast.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);

            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200}"));
            g.Btn_SureExit_Click();
            s.Do("wait 3");
            Assert.Empty(GameServer.Rooms);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Bricks");
        }

        [Fact]
        public void TutorialFromTheFirstVisitRunsItsStepsToTheEnd()
        {
            var s = Play.LoggedIn();
            NetManager.Instance().userData.gameid = (int)GameType.Bricks;
            UIRootManager.AfterDownloadAction();              // the game's first visit, its assets in place
            s.Do("wait 3");
            var g = GameObject.Find("Root").GetComponent<GameControl>();
            bool Shows(string tip) => g.guideView.transform.Find(tip).gameObject.activeInHierarchy;
            UIBrakeControl Colour(int c) => Object.FindObjectsOfType<UIBrakeControl>().First(u => u.color == c && u.gameObject.activeInHierarchy);
            Assert.True(Shows("Stage0/Tip0"));
            Plates(g)[0].GetComponent<DishControl>().Click();   // not the plate the lesson points at
            Assert.True(Shows("Stage0/Tip0"));
            Plates(g)[3].GetComponent<DishControl>().Click();
            s.Do("wait 0.3");
            Assert.True(Shows("Stage0/Tip1"));
            Colour(1).OnPointerClick(null);                     // not the colour the lesson asks for
            Assert.True(Shows("Stage0/Tip1"));
            Colour(2).OnPointerClick(null);
            Assert.True(Shows("Stage0/Tip2/Part1"));
            s.Do("tap Root GameControl.Btn_guideContinue_click");
            Assert.True(Shows("Stage0/Tip2/Part2"));
            s.Do("tap Root GameControl.Btn_guideContinue_click", "tap Root GameControl.Btn_guideContinue_click");
            Assert.True(Shows("Stage1/Tip0"));
            for (int i = 0; i < 3; i++) s.Do("tap Root GameControl.Btn_guideContinue_click", "wait 3");
            Assert.False(g.guideView.activeSelf);
            Seated.NoErrorsIn("Bricks");
        }
    }
}
