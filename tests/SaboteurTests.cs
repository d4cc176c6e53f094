// Saboteur online from a hall room (messages in the form of the guide's recorded ones), the
// tutorial from its start, and a record's replay for a watcher; the repair window's tools.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using XMPP;
using Xunit;
using Saboteur;

namespace Tests
{
    /// <summary>
    /// xUnit facts that drive the Saboteur scene through a session's typed commands ("wait",
    /// "click", "tap") and messages delivered into GameServer, then read the resulting scene
    /// objects; Start and MyTurn build the server bodies they share.
    /// </summary>
    public class SaboteurTests
    {
        /// <summary>A JSON text as a JSON string value: the server nests its lists this way.</summary>
        static string Q(string json) { return System.Text.Json.JsonSerializer.Serialize(json); }

        /// <summary>
        /// Builds the game-start body for seat 0 (user 7, Ann) and seat 1 (user 8, Bob);
        /// myBrokenTools replaces only seat 0's broken tool list, so Start("[1]") gives Ann one
        /// broken tool and leaves Bob's list empty.
        /// </summary>
        static string Start(string myBrokenTools = "[]")
        {
            // Seat 0's hand 6,21,22,25,28,31 is what the tests later expect as card6 to card31 in
            // that order; Bob's role is 1 and Ann's is 0.
            string players = "[{\"role\":0,\"brokenToolList\":" + myBrokenTools + ",\"handCardList\":[6,21,22,25,28,31],\"peekList\":[],\"nickName\":\"Ann\",\"userid\":7,\"iconUrl\":\"\",\"skinUrlList\":[\"s\"],\"seatNum\":0,\"offLine\":false,\"isvip\":false},"
                + "{\"role\":1,\"brokenToolList\":[],\"handCardList\":[10,11,9,21,11,5],\"peekList\":[],\"nickName\":\"Bob\",\"userid\":8,\"iconUrl\":\"\",\"skinUrlList\":[\"s\"],\"seatNum\":1,\"offLine\":false,\"isvip\":false}]";
            // The score list, player list and mapinfo go through Q so they arrive as JSON strings
            // inside the body, while treasureshownlist is written directly as a string literal;
            // mapinfo key 42 with value 1 is what the first test checks as tileCards[1] on maze
            // cell 42.
            return "{\"biground\":1,\"playerscoreslist\":" + Q("[{\"playerId\":7,\"score\":0,\"score1\":0,\"score2\":0,\"score3\":0},{\"playerId\":8,\"score\":0,\"score1\":0,\"score2\":0,\"score3\":0}]")
                + ",\"playerdatalist\":" + Q(players) + ",\"treasureshownlist\":\"[0,0,0]\",\"cardstackcount\":55,\"mapinfo\":" + Q("{\"0\":0,\"2\":0,\"4\":0,\"42\":1}") + "}";
        }

        /// <summary>
        /// Returns the hand card object names in child order, so an equality assert checks both
        /// which cards are held and their slots.
        /// </summary>
        static string[] Hand(Saboteur_GameRootControl r)
        {
            return Enumerable.Range(0, r.handCardRoot.childCount).Select(i => r.handCardRoot.GetChild(i).name).ToArray();
        }

        /// <summary>Seated in room 11 with Bob, the game scene up.</summary>
        static Host.Session Seated()
        {
            // Each test starts from this point, so the Errors.Clear and TakeSent below make later
            // asserts see only what happens after the scene is up.
            var s = Play.Started(GameType.Saboteur, CatanTests.Players);
            s.Do("wait 3");
            Assert.Equal("Saboteur", SceneManager.GetActiveScene().name);
            EngineLoop.Errors.Clear();
            GameServer.TakeSent();
            return s;
        }

        /// <summary>
        /// A turn message for user 7 at player index 0; availabledict is nested with Q in the same
        /// way as Start's lists.
        /// </summary>
        static string MyTurn { get { return Play.Msg(1901, "{\"userid\":7,\"round\":1,\"playerindex\":0,\"availabledict\":" + Q("{\"6\":[[41,0,1],[43,1,0],[37,1,1]]}") + "}"); } }

        [Fact]
        public void OnlineGameDealsRolesAndHandDiscardsAndEnds()
        {
            var s = Seated();
            // A long wait after the start message, so the deal is fully shown before the seats,
            // hand and maze are read.
            GameServer.Deliver(Play.Msg(1900, Start()));
            s.Do("wait 15");
            var r = Saboteur_GameRootControl.Instance();
            Assert.Equal("Bob", Play.Text("Canvas/GameRoot/playerRoot/Player1/TextName"));
            // Only two players are seated, so the third seat object stays hidden.
            Assert.False(r.playerRoot.GetChild(2).gameObject.activeSelf);
            Assert.Equal(new[] { "card6", "card21", "card22", "card25", "card28", "card31" }, Hand(r));
            // Ann's own seat shows roles[0] for her role 0, but Bob's role 1 is not drawn as
            // roles[1]: his seat shows roles[2], the same sprite the watcher tests expect on every
            // seat.
            Assert.Same(r.roles[0], r.playerRoot.GetChild(0).Find("ImageRole").GetComponent<Image>().sprite);
            Assert.Same(r.roles[2], r.playerRoot.GetChild(1).Find("ImageRole").GetComponent<Image>().sprite);
            Assert.Same(r.tileCards[1], r.mazeRoot.GetChild(42).Find("ImageCard").GetComponent<Image>().sprite);

            GameServer.Deliver(MyTurn);
            s.Do("wait 1");
            Assert.Contains("请开始回合", Play.Messages());
            // card21 sits in slot 1 of [6,21,22,25,28,31], so discarding it must send cardindex 1.
            s.Do("click Canvas/GameRoot/handCardRoot/card21", "click Canvas/GameRoot/bottom/ButtonRemove", "wait 1");
            // Single fails unless exactly one message went out for the discard.
            var sent = GameServer.TakeSent().Single();
            Assert.Contains("\"code\":1902", sent);
            // The quotes are escaped because the body is itself a JSON string inside the outer
            // message.
            Assert.Contains("\\\"action\\\":6", sent);
            Assert.Contains("\\\"cardindex\\\":1", sent);
            // Once the action is sent, the hand buttons stay disabled until the server's answer
            // arrives.
            Assert.False(r.handCardRoot.GetChild(0).GetComponent<Button>().interactable);

            // The server's answer: the card leaves the hand and a new one (id 9) is drawn.
            GameServer.Deliver(Play.Msg(1903, "{\"userid\":7,\"round\":1,\"cardstackcount\":54,\"playerindex\":0,\"action\":6,\"cardindex\":1,\"getcardid\":9,\"handcardlist\":\"[6,22,25,28,31,9]\"}"));
            s.Do("wait 5");
            // handcardlist from the answer decides the new hand: 21 is gone and 9 is appended at
            // the end.
            Assert.Equal(new[] { "card6", "card22", "card25", "card28", "card31", "card9" }, Hand(r));

            // Message 125 carries the result rows; Ann's row is first and shows score 3 with the
            // win image.
            GameServer.Deliver(Play.Msg(125, "[{\"userid\":7,\"nickname\":\"Ann\",\"score\":3,\"iswin\":1,\"addGold\":4},{\"userid\":8,\"nickname\":\"Bob\",\"score\":0,\"iswin\":0,\"addGold\":-4}]"));
            s.Do("wait 1");
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("3", over.transform.Find("Players/Player0/TextScore").GetComponent<Text>().text);
            Assert.True(over.transform.Find("Players/Player0/ImageWin").gameObject.activeSelf);
            // The confirm is invoked through the dialog's own path, and leaving the result must
            // query the user's info on the web server.
            s.Do("tap " + global::Tests.Seated.PathOf(over.transform) + " GameOverDlg.OnClick_Confirm", "wait 1");
            Assert.NotEmpty(WebServerStandIn.WebServer.RequestsTo("QueryUserInfoService"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Looks up the card that currently sits in the slot when called, so the click follows
        /// whatever hand the tutorial has dealt for the lesson.
        /// </summary>
        static string Card(int slot) { return "click Canvas/GameRoot/handCardRoot/" + Saboteur_GameRootControl.Instance().handCardRoot.GetChild(slot).name; }

        /// <summary>The tap each waiting step of the guide asks for (the guide's mask points at it).</summary>
        static string Tap(Saboteur_GameGuide.Step step)
        {
            // maze + 37 concatenates to "click Canvas/GameRoot/mazeRoot/Maze37"; the other
            // constants are whole commands.
            const string maze = "click Canvas/GameRoot/mazeRoot/Maze", confirm = "click Canvas/GameRoot/mazeConfirm/Root/ButtonConfirm", player2 = "click Canvas/GameRoot/playerRoot/Player1";
            // Several steps share a tap, such as _10_04, _11_03 and _12_03, which all press the
            // maze confirm button.
            switch (step)
            {
                case Saboteur_GameGuide.Step._10_01_PutCard: case Saboteur_GameGuide.Step._15_01_Remove: return Card(0);
                case Saboteur_GameGuide.Step._11_01_Peek: return Card(1);
                case Saboteur_GameGuide.Step._13_02_Broke: return Card(2);
                case Saboteur_GameGuide.Step._14_03_Repair: return Card(4);
                case Saboteur_GameGuide.Step._12_01_Destroy: return Card(5);
                case Saboteur_GameGuide.Step._10_02_PutCard: case Saboteur_GameGuide.Step._12_02_Destroy: return maze + 37;
                case Saboteur_GameGuide.Step._11_02_peek: return maze + 2;
                case Saboteur_GameGuide.Step._10_03_PutCard: return "click Canvas/GameRoot/mazeConfirm/Root/ButtonRotate";
                case Saboteur_GameGuide.Step._10_04_PutCard: case Saboteur_GameGuide.Step._11_03_Peek: case Saboteur_GameGuide.Step._12_03_Destroy: return confirm;
                case Saboteur_GameGuide.Step._13_03_Broke: case Saboteur_GameGuide.Step._14_04_Repair: return player2;
                case Saboteur_GameGuide.Step._14_05_Repair: return "click Canvas/GameRoot/repairConfirm/btns/ButtonCar";
                case Saboteur_GameGuide.Step._14_06_Repair: return "click Canvas/GameRoot/repairConfirm/ButtonConfirm";
                case Saboteur_GameGuide.Step._15_02_Remove: return "click Canvas/GameRoot/bottom/ButtonRemove";
            }
            // A step not listed here needs no tap, so the loop only waits or presses Continue.
            return null;
        }

        [Fact]
        public void TutorialRunsIntroAndEveryLessonToTheEnd()
        {
            // The test logs in without a room, because the tutorial starts on a first entry to the
            // game rather than from a room.
            var s = Play.LoggedIn();
            EngineLoop.Errors.Clear();
            s.Launch(GameType.Saboteur); // a first entry to the game (after its resources) starts the tutorial
            s.Do("wait 3");
            Assert.Equal("Saboteur", SceneManager.GetActiveScene().name);
            var guide = Saboteur_GameGuide.Instance();
            // Reads the guide's description text fresh on each call, so it can be checked after
            // every lesson.
            System.Func<string> text = () => guide.discribeRoot.Find("Text").GetComponent<Text>().text;
            Assert.Equal("欢迎来到矮人矿工，是否开始新手教程呢?", text());
            // Steps are kept in first-seen order without duplicates, and the final check runs over
            // this list.
            var seen = new System.Collections.Generic.List<Saboteur_GameGuide.Step>();
            // The intro, then each of the six lessons from the lesson menu; each waits for Continue or its tap.
            foreach (int lesson in new[] { -1, 0, 1, 2, 3, 4, 5 })
            {
                // Lesson -1 skips the menu tap, so the intro runs from the guide's own start; the
                // other values pass the lesson index to OnClick_Switch.
                if (lesson >= 0) s.Do("tap " + global::Tests.Seated.PathOf(guide.transform) + " Saboteur_GameGuide.OnClick_Switch " + lesson);
                // Up to 30 rounds of 1.5 s, about 45 s per lesson, ending once the guide is back
                // at _05_Switch with the lesson menu shown; if that never happens, the assert
                // after the loop fails.
                for (int t = 0; t < 30 && !(guide.step == Saboteur_GameGuide.Step._05_Switch && guide.switchRoot.gameObject.activeSelf); t++)
                {
                    s.Do("wait 1.5");
                    if (!seen.Contains(guide.step)) seen.Add(guide.step);
                    // Continue takes priority: a tap is only tried when no Continue button is
                    // showing.
                    if (guide.BtnContinue.gameObject.activeSelf) s.Do("click " + global::Tests.Seated.PathOf(guide.BtnContinue.transform));
                    else if (guide.step == Saboteur_GameGuide.Step._03_CardBrief)
                    {
                        string root = global::Tests.Seated.PathOf(Saboteur_GameRootControl.Instance().transform);
                        s.Do("tap " + root + " Saboteur_GameRootControl.OnClick_Explain", "tap " + root + " Saboteur_GameRootControl.OnClick_CloseExplain");
                    }
                    else if (Tap(guide.step) != null) s.Run(Tap(guide.step));     // the step's object may not show yet: tried again next round
                }
                // Every lesson must return to the lesson menu with its fixed prompt text.
                Assert.True(guide.switchRoot.gameObject.activeSelf);
                Assert.Equal("游戏中共有拼接,偷看,塌方,禁手,解手,弃牌共6种操作,点击进入了解详情", text());
            }
            // Every step was reached (the hand reset before each lesson passes within a frame).
            Assert.DoesNotContain(System.Enum.GetValues(typeof(Saboteur_GameGuide.Step)).Cast<Saboteur_GameGuide.Step>(),
                st => !seen.Contains(st) && st != Saboteur_GameGuide.Step._06_ActiveHandCard);
            // Both flags must have been set by the time the last lesson ends.
            Assert.True(guide.actStep_1 && guide.actStep_6);
            // Quit from the guide must take the player back to the Hall scene.
            s.Do("click " + global::Tests.Seated.PathOf(guide.BtnQuit.transform), "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void RecordReplaysThroughTheSameHandlerForAWatcher()
        {
            // From the game's Hall the player (Ann) watches the record of Cid and Bob's game.
            var s = Play.InHall(GameType.Saboteur);
            // The Replace patterns carry an escaped quote because Start nests the player and score
            // lists through Q; the record thus seats user 9 (Cid) in seat 0, so the watching Ann
            // (7) is in neither seat.
            string record = Play.Head() + Play.Msg(1900, Start().Replace("\"userid\\\":7", "\"userid\\\":9").Replace("\"playerId\\\":7", "\"playerId\\\":9").Replace("Ann", "Cid")) + "\n"
                + Play.Msg(1901, "{\"userid\":8,\"round\":1,\"playerindex\":1}") + "\n"
                + Play.Msg(1903, "{\"userid\":8,\"round\":1,\"cardstackcount\":54,\"playerindex\":1,\"action\":6,\"cardindex\":0,\"getcardid\":0}") + "\n"
                + Play.Msg(125, "[{\"userid\":8,\"nickname\":\"Bob\",\"score\":3,\"iswin\":1},{\"userid\":9,\"nickname\":\"Cid\",\"score\":0,\"iswin\":0}]") + "\n";
            EngineLoop.Errors.Clear();
            GameServer.TakeSent();
            // The record's messages go through the same handler as live ones, so the scene must
            // end in the same state as in an online game.
            s.Replay("http://files.example/record/sab.rec", record);
            // A long wait so that every line of the record is played.
            s.Do("wait 40");
            Assert.Equal("Saboteur", SceneManager.GetActiveScene().name);
            Assert.Equal(RunMode.Watch, Saboteur_GameData.Instance().runMode);
            var r = Saboteur_GameRootControl.Instance();
            Assert.Equal("Cid", Play.Text("Canvas/GameRoot/playerRoot/Player0/TextName"));
            Assert.Equal(0, r.handCardRoot.childCount); // a watcher sees no hand
            // The first result row is Bob's, the winner in the recorded 125 message.
            Assert.Equal("Bob", Object.FindObjectOfType<GameOverDlg>().transform.Find("Players/Player0/TextName").GetComponent<Text>().text);
            // Replaying a record must send nothing to the game server.
            Assert.Empty(GameServer.TakeSent());
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>Cid and Bob's game as the server sends it (Cid in Ann's seat 0).</summary>
        static string CidAndBob(string m) { return m.Replace("\"userid\\\":7", "\"userid\\\":9").Replace("\"playerId\\\":7", "\"playerId\\\":9").Replace("Ann", "Cid"); }

        [Fact]
        public void WatcherOfTheNextGameSeesNoRoleOfItsFormerSeat()
        {
            var s = Seated();
            GameServer.Deliver(Play.Msg(1900, Start()));
            s.Do("wait 15");
            GameServer.Deliver(Play.Msg(125, "[{\"userid\":7,\"nickname\":\"Ann\",\"score\":3,\"iswin\":1},{\"userid\":8,\"nickname\":\"Bob\",\"score\":0,\"iswin\":0}]"));
            // The result dialog is tapped by its object name, GameOver.
            s.Do("wait 1", "tap GameOver GameOverDlg.OnClick_Confirm");
            // Ann stands up: Cid takes seat 0 and the next game starts with Ann watching.
            GameServer.Deliver(Play.Msg(101, CatanTests.Players.Replace("\"userid\":7", "\"userid\":9").Replace("Ann", "Cid")));
            // Message 105 is delivered here with an empty body, just as Seated.Start does before
            // each game.
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 3");
            GameServer.Deliver(Play.Msg(1900, CidAndBob(Start())));
            s.Do("wait 15");
            var r = Saboteur_GameRootControl.Instance();
            Assert.Equal(RunMode.Watch, Saboteur_GameData.Instance().runMode);
            Assert.Equal("Cid", Play.Text("Canvas/GameRoot/playerRoot/Player0/TextName"));
            // Both seats show roles[2]; Ann's former seat 0 would have shown roles[0] in her own
            // game.
            Assert.All(new[] { 0, 1 }, i => Assert.Same(r.roles[2], r.playerRoot.GetChild(i).Find("ImageRole").GetComponent<Image>().sprite));
            // Ann is now a watcher and is dealt no hand.
            Assert.Equal(0, r.handCardRoot.childCount);
        }

        [Fact]
        public void BrokenToolRefusesPathCardsAllowsDiscardAndRepair()
        {
            var s = Seated();
            GameServer.Deliver(Play.Msg(1900, Start("[1]")));
            s.Do("wait 15");
            var r = Saboteur_GameRootControl.Instance();
            // With "[1]" in seat 0's broken list, Ann's seat shows brokenTags[0] in its first tag
            // image.
            Assert.Same(r.brokenTags[0], r.playerRoot.GetChild(0).Find("ImageTag0").GetComponent<Image>().sprite);
            GameServer.Deliver(MyTurn);
            // card6 is refused with a message while a tool is broken, and maze cell 37 gets no
            // highlight.
            s.Do("wait 1", "click Canvas/GameRoot/handCardRoot/card6");
            Assert.Contains("工具被破坏不能打出地图卡", Play.Messages());
            Assert.False(r.mazeRoot.GetChild(37).Find("ImageAvaliable").gameObject.activeSelf);
            // Discarding is still allowed with a broken tool and sends action 6.
            s.Do("click Canvas/GameRoot/bottom/ButtonRemove", "wait 1");
            Assert.Contains("\\\"action\\\":6", GameServer.TakeSent().Single());

            // Card 28 mends the lamp or the cart: its repair window offers those two at its first opening; the pick is sent.
            GameServer.Deliver(MyTurn);
            // Card 28 is aimed at Ann's own seat, which opens the repair window.
            s.Do("wait 1", "click Canvas/GameRoot/handCardRoot/card28", "click Canvas/GameRoot/playerRoot/Player0", "wait 0.5");
            // The window's buttons in child order: the first two are shown and the third is
            // hidden.
            Assert.Equal(new[] { true, true, false }, r.repairConfirm.Find("btns").Cast<Transform>().Select(b => b.gameObject.activeSelf));
            s.Do("click Canvas/GameRoot/repairConfirm/btns/ButtonLight", "click Canvas/GameRoot/repairConfirm/ButtonConfirm", "wait 0.5");
            // The trailing comma makes sure the value is exactly 1 and not a longer number that
            // starts with 1.
            Assert.Contains("\\\"repairtype\\\":1,", GameServer.TakeSent().Single());
        }

        [Fact]
        public void JoiningARunningRoomFromTheListWatchesItsGame()
        {
            // status 1 and nownum 2 mark the room as running with two players, which decides that
            // joining it means watching.
            const string room = "{\"roomid\":11,\"gameid\":18,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"r\",\"maxnum\":4,\"nownum\":2,\"status\":1,\"gamemode\":0,\"teammode\":0,\"timeout\":30,\"nickname\":\"Bob\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}";
            // The room list response must be set before login so that the hall shows the room as
            // Room0.
            var s = Play.LoggedIn(beforeLogin: () => WebServerStandIn.WebServer.SetResponse("GetAllRoomListService", Play.Ok("{\"page\":1,\"total\":1,\"content\":[" + room + "]}")));
            WebServerStandIn.WebServer.SetResponse("encyclopaedia/CheckGameUnlocked", Play.Ok("{\"unLocked\":true}"));
            WebServerStandIn.WebServer.SetResponse("JoinRoomService", Play.Ok(room));
            s.Do("click Canvas/UIRoot/MainPanel/UpPanel/PK/RoomList/Viewport/Content/Room0", "wait 3");
            Assert.True(NetManager.Instance().watchModeWhenJoin);
            Assert.Equal("Saboteur", SceneManager.GetActiveScene().name);
            GameServer.TakeSent();
            // Once message 113 reports roomstatus 1, the client must answer with exactly one
            // message.
            GameServer.Deliver(Play.Msg(113, "{\"playerid\":7,\"roomstatus\":1}"));
            s.Do("wait 1");
            Assert.Contains("\"code\":1991", GameServer.TakeSent().Single());   // the watch request
            // Substring(1) drops the opening brace of the Start body, so
            // "{userid:7,nowactionindex:1," becomes the head of one JSON object that holds all of
            // Start's fields.
            GameServer.Deliver(Play.Msg(100, "{\"userid\":7,\"nowactionindex\":1," + CidAndBob(Start()).Substring(1)));
            s.Do("wait 3");
            var r = Saboteur_GameRootControl.Instance();
            Assert.Equal(RunMode.Watch, Saboteur_GameData.Instance().runMode);
            Assert.Equal("Bob", Play.Text("Canvas/GameRoot/playerRoot/Player1/TextName"));
            Assert.Same(r.roles[2], r.playerRoot.GetChild(0).Find("ImageRole").GetComponent<Image>().sprite);
            Assert.Equal(0, r.handCardRoot.childCount);
            // A watcher is given the return button in the top bar.
            Assert.True(r.top.Find("ButtonReturn").gameObject.activeSelf);
        }
    }
}
