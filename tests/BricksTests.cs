// Bricks online (room from the hall, the game server's messages, the client's choice) and against the computer.
using System.Linq;
using Bricks;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives a running game session with scripted steps, such as taps, clicks, waits and
    /// "server" messages, and then checks the scene. The five trays in Trays decide what every
    /// plate holds, so the expected colours in the assertions come from these lists.
    /// </summary>
    public class BricksTests
    {
        /// <summary>
        /// The first tray holds tilings 0,0,2,3, so the first plate shows four tiles and has two
        /// tiles of colour 0. The other trays' lists are the source of the colours that the later
        /// turns move.
        /// </summary>
        const string Trays = "{\"trays\":[{\"index\":1,\"tilingsNum\":4,\"tilings\":[0,0,2,3]},{\"index\":2,\"tilingsNum\":4,\"tilings\":[0,1,1,3]},"
            + "{\"index\":3,\"tilingsNum\":4,\"tilings\":[0,1,3,4]},{\"index\":4,\"tilingsNum\":4,\"tilings\":[0,1,2,2]},{\"index\":5,\"tilingsNum\":4,\"tilings\":[0,1,4,3]}]}";

        // The plates are scene roots of one name: "NAME[N]" names the Nth.
        const string Plate = "Prefab_dish(Clone)", Centre = "Prefab_deskDish(Clone)";
        /// <summary>
        /// The order comes from the scene's root order. The "[N]" paths in the steps and the
        /// Array.IndexOf lookups depend on that order staying the same from one call to the next.
        /// </summary>
        static GameObject[] Plates() { return SceneManager.GetActiveScene().GetRootGameObjects().Where(r => r.name == Plate).ToArray(); }
        /// <summary>
        /// Counts the BrakeControl components under the first child of the object found at that
        /// path. An empty plate gives 0.
        /// </summary>
        static int Tiles(string plate) { return Host.Session.Find(plate).transform.GetChild(0).GetComponentsInChildren<BrakeControl>().Length; }
        /// <summary>A click on a tile of colour C in the shown plate's view.</summary>
        static string Colour(int c) { return "click " + Seated.PathOf(Object.FindObjectsOfType<UIBrakeControl>().First(u => u.color == c && u.gameObject.activeInHierarchy).transform); }
        /// <summary>
        /// Line views are numbered from 0, but a choice sent to the server is numbered from 1.
        /// Line(1) ends up as "choiceLine":2 in the message that is sent.
        /// </summary>
        static string Line(int l) { return "click Root/view_showBoard/Line" + l; }
        /// <summary>The turn mark lit on the player's panel alone (at the deal every panel shows it).</summary>
        static bool MyTurn() { return GameObject.Find("Root/UILayer/Canvas/HomeInfos").transform.Cast<Transform>().Count(i => i.Find("Turn").gameObject.activeSelf) == 1 && Play.Shown("Root/UILayer/Canvas/HomeInfos/Info0/Turn"); }

        /// <summary>Takes the first colour of a plate that holds tiles (the first plate, else the centre, else another)
        /// and puts it on the floor line.</summary>
        static void TakeToFloor(Host.Session s)
        {
            // Searches the first plate, then the centre, then every plate; the first plate is
            // checked twice, which does no harm. With no plates, the search starts at the centre.
            // If nothing holds a tile, First throws, and the test fails.
            GameObject plate = Plates().Take(1).Append(GameObject.Find(Centre)).Concat(Plates()).First(d => d.transform.GetChild(0).GetComponentsInChildren<BrakeControl>().Length > 0);
            // The centre is tapped by its name. A plate is tapped by its position in a fresh
            // Plates() array, which assumes the root order has not changed since the line above.
            s.Do("tap " + (plate.name == Centre ? Centre : Plate + "[" + System.Array.IndexOf(Plates(), plate) + "]") + " DishControl.Click");
            // Picks the colour of the first visible tile in the plate's view and clicks it. Then
            // the waste button sends that colour to the floor line instead of a pattern line.
            s.Do(Colour(Object.FindObjectsOfType<UIBrakeControl>().First(u => u.gameObject.activeInHierarchy).color), "tap Root GameControl.Btn_waste_click");
        }

        [Fact]
        public void OnlineRoundDealsTurnSendsChoiceShowsResultAndLeaves()
        {
            // A two-seat room. The seats fill name slots 0 and 2, which is why Bob's name is read
            // from Name2.
            var s = Play.Started(GameType.Bricks, Seated.Players, maxnum: 2);
            s.Do("wait 5");
            Assert.Equal("Bricks", SceneManager.GetActiveScene().name);
            Assert.Equal("Ann", Play.Text("Root/UILayer/Canvas/PlayersName/Name0/Text"));
            Assert.Equal("Bob", Play.Text("Root/UILayer/Canvas/PlayersName/Name2/Text"));

            // After the Trays are dealt, the first plate shows the four tiles from the first tray.
            s.Do("server " + Play.Msg(201, Trays), "wait 2");
            Assert.Equal(4, Tiles(Plate));
            // The turn goes to player 7 (Ann). The messages sent before her choice are taken here,
            // so the check below looks only at the choice.
            s.Do("server " + Play.Msg(213, "{\"playerId\":7}"), "wait 2");
            GameServer.TakeSent();
            s.Do("tap " + Plate + " DishControl.Click");
            s.Do(Colour(0), Line(1));
            Assert.True(Host.Session.Find("Root/btn_submit").GetComponent<UnityEngine.UI.Button>().interactable);
            // The submit only sends something once a plate, a colour and a line are all chosen.
            // The check above shows that the button is enabled at that point.
            s.Do("tap Root GameControl.Btn_click_sure", "wait 1");
            // The choice comes from the first plate (choiceFrom 1 = index 0 + 1), uses colour 0
            // and goes to line view 1, which is sent as choiceLine 2.
            Assert.Equal("{\"code\":202,\"body\":\"{\\\"playerId\\\":7,\\\"choiceFrom\\\":1,\\\"choiceTiling\\\":0,\\\"choiceLine\\\":2,\\\"isRobort\\\":false,\\\"dish\\\":null}\"}", Seated.SentWith(202));

            // This message arrives through GameServer.Deliver instead of a "server" step. The
            // following wait lets the scene handle it.
            GameServer.Deliver(Play.Msg(208, "{\"surrenderPlayerId\":0,\"gamecosttime\":125,\"countor\":5,\"winner\":[7],\"playerlist\":[{\"playerId\":7,\"addStanding\":15,\"addExp\":4,\"addGold\":20},{\"playerId\":8,\"addStanding\":-15}]}"));
            s.Do("wait 2");
            Assert.True(Play.Shown("Root/panel_gameOver"));
            Assert.Equal("Ann 获胜", Play.Text("Root/text_winner"));
            // The gamecosttime of 125 is shown as 2 minutes 5 seconds (125 = 2·60 + 5).
            Assert.Equal("2分5秒", Play.Text("Root/text_useTime"));
            // Shows the addStanding of the winner, player 7, which is 15.
            Assert.Equal("15", Play.Text("Root/text_forth"));

            // Leaving to the Hall asks the web server for the user's info. This response gives Ann
            // back with her gold.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1220}"));
            s.Do("tap Root GameControl.Btn_SureExit_Click", "wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Bricks");
        }

        /// <summary>The colours the line view shows on each of its five lines.</summary>
        static string LineView() { return string.Join("|", Enumerable.Range(0, 5).Select(l => string.Concat(Host.Session.Find("Root/view_showBoard/Line" + l).GetComponentsInChildren<UIBrakeControl>().Select(u => u.color)))); }
        /// <summary>The colours on a home's pattern lines, slot by slot (line L starts at slot 0, 1, 3, 6, 10).</summary>
        static string HomeLines(int home) { return string.Concat(Host.Session.Find("Prefab_home(Clone)[" + home + "]/Landing").GetComponentsInChildren<BrakeControl>().Select(b => b.brakeBean.tiling)); }
        /// <summary>
        /// Builds the message the server sends when a choice is echoed. Plate and line numbers are
        /// counted from 1 here.
        /// </summary>
        static string Choice(int player, int from, int colour, int line) { return "server " + Play.Msg(203, "{\"playerId\":" + player + ",\"choiceFrom\":" + from + ",\"choiceTiling\":" + colour + ",\"choiceLine\":" + line + ",\"isRobort\":false}"); }

        [Fact]
        public void OnlineTurnsOfTwoPlayersLandOnEachOnesOwnLines()
        {
            var s = Play.Started(GameType.Bricks, Seated.Players, maxnum: 2);
            // Deals the same Trays, so the plates hold the same colours as in the first test.
            s.Do("wait 5", "server " + Play.Msg(201, Trays), "wait 2");
            string Turn(int player) => "server " + Play.Msg(213, "{\"playerId\":" + player + "}");
            // Ann's turns: a plate, one of its colours, a line, the submit button; the server echoes the choice.
            foreach (var (plate, colour, line) in new[] { (0, 0, 1), (2, 4, 4) })
            {
                s.Do(Turn(7), "wait 1", "tap " + Plate + "[" + plate + "] DishControl.Click");
                s.Do(Colour(colour), Line(line), "click Root/btn_submit", "wait 5", Choice(7, plate + 1, colour, line + 1), "wait 1",
                    Turn(8), "wait 1", plate == 0 ? Choice(8, 2, 1, 4) : Choice(8, 4, 2, 3), "wait 5");
            }
            Assert.Equal("004", HomeLines(0));
            Assert.Equal("2211", HomeLines(1));
            s.Do(Turn(7), "wait 1", "tap " + Plate + "[4] DishControl.Click");
            s.Do(Colour(3));
            // Choosing colour 3 from plate 4 without a line leaves the view showing only Ann's own
            // lines. Line view 1 holds "00" and line view 4 holds "4"; none of Bob's colours
            // appear.
            Assert.Equal("|00|||4", LineView());
            Seated.NoErrorsIn("Bricks");
        }

        [Fact]
        public void AgainstComputerRunsFromDealToResult()
        {
            var s = Play.InHall(GameType.Bricks);
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3");
            // The player's turn: the turn mark on the player's panel lights (once per turn). The first two
            // own turns land on the player's own floor (the first home).
            bool acted = false;
            int turns = 0;
            // Counts the tiles on the first home's floor line.
            int Floor() => Host.Session.Find("Prefab_home(Clone)/Waste").GetComponentsInChildren<BrakeControl>().Length;
            // Stops after at most 1500 one-second waits, or earlier once the result panel shows.
            for (int t = 0; t < 1500 && !Play.Shown("Root/panel_gameOver"); t++)
            {
                bool mine = MyTurn();
                if (mine && !acted)
                {
                    int before = Floor();
                    TakeToFloor(s);
                    // Only the first two own turns are checked to add tiles to the floor. Four
                    // seconds are given for each move to land.
                    if (++turns <= 2) { s.Do("wait 4"); Assert.True(Floor() > before); }
                }
                acted = mine;
                s.Do("wait 1");
            }
            Assert.True(Play.Shown("Root/panel_gameOver"));
            Assert.EndsWith("获胜", Play.Text("Root/text_winner"));
            // A game against the computer sends nothing to the game server.
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Bricks");
        }

        /// <summary>
        /// Five pattern lines with limits 1 to 5. Only the second line (limit 2) varies between the
        /// two players.
        /// </summary>
        static string Lines(string second) { return "[{\"tilingLimit\":1,\"nowNum\":0,\"tiling\":0}," + second + ",{\"tilingLimit\":3,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":4,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":5,\"nowNum\":0,\"tiling\":0}]"; }

        [Fact]
        public void RejoinSyncRestoresBoardsAndLineRulesRefuseBadPlacements()
        {
            var s = Play.Started(GameType.Bricks, Seated.Players, maxnum: 2);
            s.Do("wait 5");
            // Cuts the array out of Trays, from its first '[' to its last ']' inclusive. This
            // drops the outer {"trays": … } wrapper.
            string trays = Trays.Substring(Trays.IndexOf('['), Trays.LastIndexOf(']') - Trays.IndexOf('[') + 1);
            // A rejoin sync puts Ann on turn. Her wall has colour 0 at row 0 and her second line
            // holds one tile of colour 3. Bob's second line is empty, and his floor holds one
            // entry.
            GameServer.Deliver(Play.Msg(100, "{\"playerId\":7,\"trays\":" + trays + ",\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":[]},\"currentPlayerId\":7,\"round\":2,\"timeLeft\":20,\"playerDatas\":["
                + "{\"playerId\":7,\"score\":3,\"floorLine\":[],\"wall\":[{\"x\":0,\"y\":0,\"tiling\":0}],\"designLines\":" + Lines("{\"tilingLimit\":2,\"nowNum\":1,\"tiling\":3}") + "},"
                + "{\"playerId\":8,\"score\":5,\"floorLine\":[-99],\"wall\":[],\"designLines\":" + Lines("{\"tilingLimit\":2,\"nowNum\":0,\"tiling\":0}") + "}]}"));
            s.Do("wait 2");
            Assert.True(MyTurn());
            // The wall tile from the sync appears in the first wall slot.
            Assert.Single(Host.Session.Find("Prefab_home(Clone)/Collective/Slot0").GetComponentsInChildren<BrakeControl>());
            Assert.Single(Host.Session.Find("Prefab_home(Clone)/Landing/Slot1").GetComponentsInChildren<BrakeControl>());

            s.Do("tap " + Plate + " DishControl.Click");
            s.Do(Colour(0));
            var submit = Host.Session.Find("Root/btn_submit").GetComponent<UnityEngine.UI.Button>();
            s.Do(Line(0), Line(1));   // wall row 0 already holds this colour; line 2 holds another colour
            Assert.False(submit.interactable);
            // Line view 2 is empty and its wall row has no colour 0, so this placement is allowed.
            s.Do(Line(2));
            Assert.True(submit.interactable);
            Seated.NoErrorsIn("Bricks");
        }

        [Fact]
        public void RecordReplaysFromTheRecordsPageWithItsSeatsStepsAndWinner()
        {
            var s = Play.InHall(GameType.Bricks);
            s.Replay(WebManager.BaseURL + "rec4", Play.Head(2, 30, Seated.Players) + Play.Msg(201, Trays) + "\n" + Play.Msg(213, "{\"playerId\":8}") + "\n"
                + Play.Msg(203, "{\"playerId\":8,\"choiceFrom\":1,\"choiceTiling\":0,\"choiceLine\":2,\"isRobort\":false}") + "\n"
                + Play.Msg(208, "{\"gamecosttime\":61,\"countor\":5,\"winner\":[8],\"playerlist\":[{\"playerId\":8,\"addStanding\":15},{\"playerId\":7,\"addStanding\":-15}]}") + "\n");
            // Gives the replay time to play through every message in the record.
            s.Do("wait 40");
            Assert.Equal("Bricks", SceneManager.GetActiveScene().name);
            Assert.Equal("Ann", Play.Text("Root/UILayer/Canvas/PlayersName/Name0/Text"));
            Assert.Equal("Bob", Play.Text("Root/UILayer/Canvas/PlayersName/Name2/Text"));
            // Bob's home gets the two 0s of the first tray in slots 1–2.
            Assert.Equal("00", HomeLines(1));
            Assert.True(Play.Shown("Root/panel_gameOver"));
            Assert.Equal("Bob 获胜", Play.Text("Root/text_winner"));
            // The gamecosttime of 61 is shown as 1 minute 1 second.
            Assert.Equal("1分1秒", Play.Text("Root/text_useTime"));
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Bricks");
        }

        [Fact]
        public void WatcherSeesTurnsAndLeavesTheRoom()
        {
            // Player 7 is replaced by a player with id 9. The user who opens the room is then not
            // among the seated players, and the first name slot shows Cid.
            var s = Play.Started(GameType.Bricks, Seated.Players.Replace("\"userid\":7,\"nickname\":\"Ann\"", "\"userid\":9,\"nickname\":\"Cid\""), maxnum: 2);
            s.Do("wait 5");
            Assert.Equal("Cid", Play.Text("Root/UILayer/Canvas/PlayersName/Name0/Text"));
            s.Do("server " + Play.Msg(201, Trays), "server " + Play.Msg(213, "{\"playerId\":8}"), "wait 1.5");
            // The toast checked here appears after the turn goes to player 8.
            Assert.Equal("等待2号玩家执行", Play.Text("Root/toast/Text"));

            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200}"));
            s.Do("tap Root GameControl.Btn_SureExit_Click", "wait 3");
            // Leaving as a watcher leaves no room on the game server.
            Assert.Empty(GameServer.Rooms);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Bricks");
        }

        [Fact]
        public void TutorialFromTheFirstVisitRunsItsStepsToTheEnd()
        {
            // Launching the game from the main panel, instead of starting a room, is what runs the
            // tutorial.
            var s = Play.LoggedIn();
            s.Launch(GameType.Bricks);          // the game tapped in the main panel: its first visit runs the tutorial
            s.Do("wait 3");
            bool Shows(string tip) => Play.Shown("Root/guideView/" + tip);
            Assert.True(Shows("Stage0/Tip0"));
            s.Do("tap " + Plate + " DishControl.Click");       // not the plate the lesson points at
            Assert.True(Shows("Stage0/Tip0"));
            // Plate 3 is the one the lesson accepts, so the lesson moves on to its next tip.
            s.Do("tap " + Plate + "[3] DishControl.Click");
            Assert.True(Shows("Stage0/Tip1"));
            s.Do(Colour(1));                                     // not the colour the lesson asks for
            Assert.True(Shows("Stage0/Tip1"));
            s.Do(Colour(2));
            Assert.True(Shows("Stage0/Tip2/Part1"));
            s.Do("tap Root GameControl.Btn_guideContinue_click");
            Assert.True(Shows("Stage0/Tip2/Part2"));
            s.Do("tap Root GameControl.Btn_guideContinue_click", "tap Root GameControl.Btn_guideContinue_click");
            Assert.True(Shows("Stage1/Tip0"));
            // Three more continue taps, each followed by a wait, take the guide to its end.
            for (int i = 0; i < 3; i++) s.Do("tap Root GameControl.Btn_guideContinue_click", "wait 3");
            Assert.False(Play.Shown("Root/guideView"));
            Seated.NoErrorsIn("Bricks");
        }
    }
}
