// Stones online from a hall room, against the computer from the hall's AI game button, and a
// record's replay from the records page; a turn's timer running out.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using XMPP;
using Xunit;
using Stones;

namespace Tests
{
    /// <summary>
    /// xUnit tests that drive the Stones scene through scripted Host.Session steps. GameServer
    /// supplies the incoming messages and collects the outgoing ones, and EngineLoop.Errors is
    /// checked so that any logged error fails the test.
    /// </summary>
    public class StonesTests
    {
        /// <summary>
        /// Reads the child named Text under the game's toast object, which holds whichever toast is
        /// current, so each call has to come after the wait that lets the triggering message or tap
        /// be handled.
        /// </summary>
        static string Toast(StonesGame g) { return g.toast.transform.Find("Text").GetComponent<Text>().text; }

        [Fact]
        public void AIGameFromHallSeatsPlayersAndDealsTheTable()
        {
            // Play.InHall leaves the session in the hall of the Stones game type, before any room
            // is joined.
            var s = Play.InHall(GameType.Stones);
            // Cleared after the hall loads, so the final assertion counts only errors raised from
            // the AI game button onward.
            EngineLoop.Errors.Clear();
            // The five-second wait gives the Stones scene time to load and deal before the scene
            // name is checked.
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 5");
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
            var game = GameObject.Find("Canvas/Root").GetComponent<StonesGame>();
            // The first four children of playersLayer are the seat panels; inactive ones are
            // dropped, and each remaining name is read from the Text named Name.
            var names = Enumerable.Range(0, 4).Select(i => game.playersLayer.transform.GetChild(i)).Where(p => p.gameObject.activeSelf)
                .Select(p => p.GetComponentsInChildren<Text>().First(t => t.name == "Name").text).ToArray();
            // Exactly two seats are active: the user's and a computer player's, whose name is
            // matched only by its prefix.
            Assert.Equal(2, names.Length);
            Assert.Contains("Ann", names);
            Assert.Contains(names, n => n.StartsWith("机器人"));
            // The decks and the twelve face-up cards are dealt onto the table.
            Assert.True(game.showCardsLayer.transform.childCount >= 12);
            // Assert.Empty lists any error logged since the clear, which helps when the UI
            // assertions above still pass.
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Builds the GameData for a deal: level one takes 20 cards from the sixth on, level two
        /// the first 15, level three the first 10, plus three nobles, five gold and four stones of
        /// each colour except white, which the caller may set (Deal(3) gives three white).
        /// </summary>
        static GameData Deal(int white = 4)
        {
            // Decks from the game's own card tables (the last level-1 card, face up in slot 8, a red one costing one of each
            // other colour), three nobles, stones of each colour.
            var d = DataResources.instance();
            // Each call builds new lists, so a test may change the result, as the city test does,
            // without affecting other tests.
            return new GameData
            {
                cardList = new CardsData { levelOne = d.level1CardDatas.Skip(5).Take(20).ToList(), levelTwo = d.level2CardDatas.Take(15).ToList(), levelThree = d.level3CardDatas.Take(10).ToList() },
                nobleList = d.nobleDatas.Take(3).ToList(),
                chips = new StonesBean { white = white, blue = 4, green = 4, red = 4, brown = 4, gold = 5 }
            };
        }

        /// <summary>Seated in room 11 (game MODE; TEAM 1 a 2V2 room) with Bob (and Cid, Dee up to SEATS), the game started and DEAL dealt.</summary>
        static StonesGame Dealt(out Host.Session s, int white = 4, int mode = 0, int team = 0, int seats = 2, GameData deal = null)
        {
            // Adds seats - 2 extra members by replacing the closing }]} of CatanTests.Players:
            // seats 4 adds Cid (userid 9, seat 2) and Dee (userid 10, seat 3), while seats 2 takes
            // none, so the list is rebuilt unchanged as } plus ]}.
            s = Play.Started(GameType.Stones, CatanTests.Players.Replace("}]}", "}" + string.Concat(new[] { "Cid", "Dee" }.Take(seats - 2).Select((n, i) =>
                ",{\"userid\":" + (9 + i) + ",\"nickname\":\"" + n + "\",\"iconurl\":\"\",\"seatnum\":" + (2 + i) + ",\"isready\":true,\"isonline\":true,\"skinurl\":[]}")) + "]}"),
                seats, mode, team);
            // Waits for the scene switch that the started room triggers before the scene name is
            // asserted.
            s.Do("wait 3");
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
            // Cleared after the scene loads, so later assertions see only errors from the deal
            // onward.
            EngineLoop.Errors.Clear();
            // Drains everything sent while the room started, so a later TakeSent().Single() sees
            // only the move under test.
            GameServer.TakeSent();
            // Code 6 with an empty body comes before code 7, which carries the deal as JSON; a
            // given deal takes the place of Deal(white), and white is then unused.
            GameServer.Deliver(Play.Msg(6, ""));
            GameServer.Deliver(Play.Msg(7, JsonMapper.ToJson(deal ?? Deal(white))));
            s.Do("wait 5");
            // The game is found by scene path each time because the StonesGame component lives on
            // Canvas/Root in the newly loaded scene.
            return GameObject.Find("Canvas/Root").GetComponent<StonesGame>();
        }

        /// <summary>
        /// Clicks the stone box at its full scene path; one click takes one stone of that colour.
        /// </summary>
        static void Take(Host.Session s, GameObject box) { s.Do("click " + Seated.PathOf(box.transform)); }

        [Fact]
        public void OnlineGameDealsTableSendsTakenStonesAndEnds()
        {
            // Defaults: two seats, game mode 0, no team, four white stones.
            var game = Dealt(out Host.Session s);
            // 20 + 15 + 10 cards from Deal give the 45 children of showCardsLayer.
            Assert.Equal(45, game.showCardsLayer.transform.childCount);
            Play.GiftFlies(s);

            // Code 8 names the seat whose turn it is; userid 7 in seat 0 gives the turn to the
            // user.
            GameServer.Deliver(Play.Msg(8, "{\"userid\":7,\"seatnum\":0}"));
            s.Do("wait 2");
            Assert.Equal("该你选了!", Toast(game));
            // Taking three stones of different colours: the move goes to the server as a code-9 choose result.
            foreach (GameObject box in new[] { game.stoneBox_white, game.stoneBox_blue, game.stoneBox_green }) Take(s, box);
            s.Do("tap " + Seated.PathOf(game.transform) + " StonesGame.Btn_Submit_Click", "wait 1");
            // Single() holds because Dealt drained the sent queue; the choice is the only message
            // sent.
            string sent = GameServer.TakeSent().Single();
            Assert.Contains("\"code\":9", sent);
            // The quotes are escaped because the move is a JSON string nested inside the outer
            // message's body.
            Assert.Contains("\\\"action\\\":2", sent);
            // One stone each of white, blue and green and none of red shows that each of the three
            // clicks was counted once.
            Assert.Contains("\\\"white\\\":1,\\\"blue\\\":1,\\\"green\\\":1,\\\"red\\\":0", sent);

            // The turn passes to seat 1, userid 8, and the toast changes to one that names the
            // waiting player.
            GameServer.Deliver(Play.Msg(8, "{\"userid\":8,\"seatnum\":1}"));
            s.Do("wait 2");
            Assert.Equal("等待2号玩家选!", Toast(game));
            // Bob gives up his award round; the turn then still comes to Ann.
            GameServer.Deliver(Play.Msg(9, "{\"userid\":8,\"action\":11,\"cardid\":-1}"));

            // Ann's next turn: a card she can't afford, touched, tells her to hold it; held, it is reserved with a gold stone.
            Card Slot(int i) => game.showCardsLayer.GetComponentsInChildren<Card>().Single(c => c.state == CardState.IsShowing && c.index == i);
            // The card path is captured once, before the reserve, and reused for both the tap and
            // the held click on the same slot.
            string submit = "tap " + Seated.PathOf(game.transform) + " StonesGame.Btn_Submit_Click", card = Seated.PathOf(Slot(0).transform);
            GameServer.Deliver(Play.Msg(8, "{\"userid\":7,\"seatnum\":0}"));
            // With no stones yet in this turn the card can't be paid for, so the tap only raises a
            // toast.
            s.Do("wait 2", "click " + card);
            Assert.Equal("宝石不够，长按可预留这张卡", Toast(game));
            // The reserve goes out as action 3, and its cardid is the slot index, 0.
            s.Do("click " + card + " 1", submit, "wait 2");
            Assert.Contains("\\\"action\\\":3,\\\"cardid\\\":0", GameServer.TakeSent().Single());
            // Reserving moves one gold from the table to the player: the table gold count goes
            // from 5 to 4, Stone5 reads 1 and Wanted counts one reserved card.
            Assert.Equal(new[] { "4", "1", "1" }, new[] { "gameObject_goldNum", "playersLayer/Player0/Info/Stone5", "playersLayer/Player0/Info/Wanted" }.Select(t => Play.Text("Canvas/Root/" + t)));
            // The turn after: the card that her stones and the gold pay for, touched, is bought.
            GameServer.Deliver(Play.Msg(8, "{\"userid\":8,\"seatnum\":1}"));
            // Bob's turn is passed with no move; the wait lets the code-8 message be handled
            // before the turn comes back.
            s.Do("wait 2");
            GameServer.Deliver(Play.Msg(8, "{\"userid\":7,\"seatnum\":0}"));
            // The slot-8 card costs one each of white, blue, green and brown; the three stones
            // taken earlier and the gold for brown cover it.
            s.Do("wait 2", "click " + Seated.PathOf(Slot(8).transform), "wait 1", submit, "wait 2");
            // A purchase goes out as action 1, with the slot index as cardid.
            Assert.Contains("\\\"action\\\":1,\\\"cardid\\\":8", GameServer.TakeSent().Single());
            // Card3 counts the bought red card, and Stone5 returns to 0 because the gold was
            // spent.
            Assert.Equal(new[] { "1", "0" }, new[] { "Card3", "Stone5" }.Select(t => Play.Text("Canvas/Root/playersLayer/Player0/Info/" + t)));

            // Code 12 ends the game; 125 seconds of game time is shown as 2 minutes 5 seconds, and
            // the user's 6 gold appear in the result.
            GameServer.Deliver(Play.Msg(12, "{\"surrenderPlayerId\":0,\"gamecosttime\":125,\"playerlist\":[{\"userid\":7,\"score\":15,\"gold\":6,\"exp\":2},{\"userid\":8,\"score\":9,\"gold\":-6,\"exp\":1}]}"));
            s.Do("wait 2");
            Assert.True(game.view_gameOver.activeSelf);
            var result = game.view_gameOver.GetComponent<GameResult>();
            Assert.Equal("2分5秒", result.gameTime.GetComponentInChildren<Text>().text);
            Assert.Equal("6", result.game_golds.GetComponentInChildren<Text>().text);
            // The vs view stays hidden in this room, which has no team mode; the 2V2 test checks
            // the opposite.
            Assert.False(result.vsView.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AnotherPlayersReservedCardBoughtGivesTheFortressesOfThatCard()
        {
            // The id of the slot-1 card is read now, because after the reserves it is named by id
            // rather than by slot.
            var game = Dealt(out Host.Session s);
            int id = game.showCardsLayer.GetComponentsInChildren<Card>().Single(c => c.state == CardState.IsShowing && c.index == 1).bean.id;
            // Each of Bob's moves is preceded by a code-8 message for his seat, and the
            // five-second wait lets the move finish before the next one.
            void Bob(string move) { GameServer.Deliver(Play.Msg(8, "{\"userid\":8,\"seatnum\":1}")); GameServer.Deliver(Play.Msg(9, "{\"userid\":8," + move + "}")); s.Do("wait 5"); }
            Bob("\"action\":3,\"cardid\":0");          // Bob reserves the cards in slots 0 and 1
            Bob("\"action\":3,\"cardid\":1");
            // Action 8 with cardid 0 targets the card dealt into slot 0 after the first reserve
            // emptied it.
            Bob("\"action\":8,\"cardid\":0");          // and puts a fortress on the card dealt into slot 0
            // C7 on Bob's panel reads 2 once the fortress is placed.
            Assert.Equal("2", Play.Text("Canvas/Root/playersLayer/Player1/C7"));
            Bob("\"action\":4,\"cardid\":0");          // He buys his first reserved card, which holds no fortress,
            // Cardid 100 together with an id field picks the reserved card by its id instead of by
            // slot.
            Bob("\"action\":4,\"cardid\":100,\"id\":" + id);   // then the other, named by its id.
            Assert.Empty(EngineLoop.Errors);
            // After both purchases Bob holds no reserved cards, and C7 still reads 2.
            Assert.Equal(new[] { "2", "0" }, new[] { "C7", "Info/Wanted" }.Select(t => Play.Text("Canvas/Root/playersLayer/Player1/" + t)));
        }

        [Fact]
        public void TwoVsTwoRoomResultShowsTheVsView()
        {
            // Team 1 with four seats adds Cid and Dee, as userids 9 and 10, to the room.
            var game = Dealt(out Host.Session s, team: 1, seats: 4);
            GameServer.Deliver(Play.Msg(12, "{\"surrenderPlayerId\":0,\"gamecosttime\":125,\"playerlist\":[{\"userid\":7,\"score\":15},{\"userid\":9,\"score\":12},{\"userid\":8,\"score\":9},{\"userid\":10,\"score\":8}]}"));
            s.Do("wait 2");
            // In the 2V2 room the result shows the vs view, unlike the two-seat game.
            Assert.True(game.view_gameOver.GetComponent<GameResult>().vsView.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void CityGameShowsEachCityCostWithItsAnySlot()
        {
            var deal = Deal();
            // Skip(4) starts the cities at the fifth entry of the table, giving cities 5, 6 and 7.
            deal.cityList = DataResources.instance().cityDatas.Skip(4).Take(3).ToList();   // city 5 asks no "any", 6 and 7 four of any colour
            // Mode 1 is the city game; the custom deal replaces Deal(white).
            var game = Dealt(out Host.Session s, mode: 1, deal: deal);
            // One CityCard is created for each city in the deal.
            var cities = game.stonesLayer.GetComponentsInChildren<CityCard>();
            Assert.Equal(3, cities.Length);
            // cities[1] is city 6, one of the two cities that ask four of any colour.
            Transform any = cities[1].transform.GetChild(3);   // after its two colours
            // Assert.Same requires the exact sprite object held in bg_anyCardNum, not just a
            // sprite that looks alike.
            Assert.Same(game.bg_anyCardNum, any.GetChild(0).GetComponent<Image>().sprite);
            Assert.Equal("4", any.GetChild(1).GetComponent<Text>().text);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void RecordFromTheRecordsPageSeatsItsPlayersAndPlaysToTheResult()
        {
            // No room joined: the record's head seats Cid and Bob; its steps are the game's messages.
            var s = Play.InHall(GameType.Stones);
            // The record's players are the usual list with userid 7 and Ann renamed to 9 and Cid,
            // so the user watching the record is not one of its seats.
            string seated = CatanTests.Players.Replace("\"userid\":7", "\"userid\":9").Replace("Ann", "Cid");
            EngineLoop.Errors.Clear();
            // Each game message is one line of the record after the head built by Play.Head; the
            // replay feeds them in order as if they came from the server.
            s.Replay("http://files.example/record/st.rec", Play.Head(2, 30, seated) + string.Join("\n", Play.Msg(6, ""), Play.Msg(7, JsonMapper.ToJson(Deal())),
                Play.Msg(8, "{\"userid\":8,\"seatnum\":1}"), Play.Msg(9, "{\"userid\":8,\"action\":2,\"cardid\":-1,\"white\":1,\"blue\":1,\"green\":1,\"red\":0,\"brown\":0,\"gold\":0}"),
                Play.Msg(12, "{\"surrenderPlayerId\":0,\"gamecosttime\":125,\"playerlist\":[{\"userid\":9,\"score\":15},{\"userid\":8,\"score\":9}]}")));
            // Fifteen seconds lets the replay get through the deal and Bob's take before his
            // stones are read.
            s.Do("wait 15");
            var game = GameObject.Find("Canvas/Root").GetComponent<StonesGame>();
            Assert.Equal(new[] { "Cid", "Bob" }, new[] { 0, 1 }.Select(i => Play.Text("Canvas/Root/playersLayer/Player" + i + "/Info/Name")));
            var bob = game.playersLayer.GetComponentsInChildren<Player>().Single(p => p.bean.userid == 8).bean;
            // Bob's stones equal the recorded action-2 counts: one white, one blue, one green and
            // no red or brown.
            Assert.Equal(new[] { 1, 1, 1, 0, 0 }, new[] { bob.stones.white, bob.stones.blue, bob.stones.green, bob.stones.red, bob.stones.brown });
            s.Do("wait 15");
            // The first result row's fourth child holds Cid's name; Cid has the higher score, 15
            // against 9.
            Assert.Equal("Cid", game.view_gameOver.GetComponent<GameResult>().playerResultGroup.transform.GetChild(0).GetChild(3).GetComponent<Text>().text);
            // A replay sends nothing to the server, even when it plays moves.
            Assert.Empty(GameServer.TakeSent());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TurnWhoseTimerRunsOutWarnsWithItsSoundAndGoesOn()
        {
            // Default two-seat game; the user's turn begins with the code-8 message below.
            var game = Dealt(out Host.Session s);
            GameServer.Deliver(Play.Msg(8, "{\"userid\":7,\"seatnum\":0}"));
            s.Do("wait 2");
            // One white stone is taken and never submitted, so the turn runs on until its timer
            // runs out.
            Take(s, game.stoneBox_white);
            // After 23.3 seconds the timer is far enough down to show the last-seconds warning.
            s.Do("wait 23.3");
            Assert.Equal("只剩5秒执行时间了!", Toast(game));
            // The warning plays the third sound in audioPlayer.sounds; Assert.Same compares the
            // clip object itself.
            Assert.Same(game.audioPlayer.sounds[2], game.audioPlayer.player.clip);
            // Five more seconds, 28.3 in all, and the turn has timed out.
            s.Do("wait 5");
            Assert.Equal("4", Play.Text("Canvas/Root/gameObject_whiteNum"));   // the taken stone is back on the table
            GameServer.Deliver(Play.Msg(8, "{\"userid\":8,\"seatnum\":1}"));
            s.Do("wait 1");
            // Once the timeout is over, the next code-8 message hands the turn to seat 1 as usual.
            Assert.Equal("等待2号玩家选!", Toast(game));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TakingStonesKeepsToTheColourRules()
        {
            // Three white stones on the table are too few for taking two of that colour.
            var game = Dealt(out Host.Session s, white: 3);
            GameServer.Deliver(Play.Msg(8, "{\"userid\":7,\"seatnum\":0}"));
            s.Do("wait 2");
            Take(s, game.stoneBox_white);
            s.Do("wait 1");
            // The second white is refused and a toast explains why.
            Take(s, game.stoneBox_white);
            Assert.Equal("这种宝石不足4个，不能选2个", Toast(game));
            Take(s, game.stoneBox_blue);
            s.Do("wait 1");
            // Two blue are refused as well, because one white was already taken this turn.
            Take(s, game.stoneBox_blue);
            Assert.Equal("不能再选这种宝石", Toast(game));
            Take(s, game.stoneBox_green);
            s.Do("wait 1");
            // Green makes three different stones, so red is a fourth and is refused.
            Take(s, game.stoneBox_red);
            Assert.Equal("最多选3个宝石", Toast(game));
            s.Do("tap " + Seated.PathOf(game.transform) + " StonesGame.Btn_Submit_Click", "wait 1");
            // The submitted counts show only the accepted stones: one white, one blue, one green
            // and no red.
            Assert.Contains("\\\"white\\\":1,\\\"blue\\\":1,\\\"green\\\":1,\\\"red\\\":0", GameServer.TakeSent().Single());
        }

        [Fact]
        public void TutorialFromTheFirstVisitRunsItsPagesToTheEnd()
        {
            // Play.LoggedIn stops short of the hall; Launch then opens the game as from the main
            // panel.
            var s = Play.LoggedIn();
            s.Launch(GameType.Stones);          // the game tapped in the main panel: its first visit runs the tutorial
            s.Do("wait 3");
            var game = GameObject.Find("Canvas/Root").GetComponent<StonesGame>();
            const string Next = "tap Canvas/Root StonesGame.Btn_click_guide";
            // activeInHierarchy is used because each screen sits inside a page object, and both
            // must be active for it to show.
            bool Shows(string page) => game.GuideView.transform.Find(page).gameObject.activeInHierarchy;
            Assert.True(Shows("Page0"));
            s.Do(Next);
            Assert.True(Shows("Page1/Screen1"));
            s.Do("click Canvas/Root/stoneBox_red");                // not the stone the lesson asks for
            Assert.True(Shows("Page1/Screen1"));
            // The three stones the lesson asks for, each followed by a wait so that the guide can
            // move to its next screen.
            s.Do("click Canvas/Root/stoneBox_white", "wait 1", "click Canvas/Root/stoneBox_blue", "wait 1", "click Canvas/Root/stoneBox_green", "wait 1");
            Assert.True(Shows("Page1/Screen4"));
            // The taken stones appear as three Stone components under the first player's C1.
            Assert.Equal(3, game.playersLayer.transform.Find("Player0/C1").GetComponentsInChildren<Stone>().Length);   // the three taken
            s.Do(Next, Next);
            Assert.True(Shows("Page2/Screen0"));
            // Five taps of the guide button go through page 2 to the first screen of page 3.
            for (int i = 0; i < 5; i++) s.Do(Next);
            Assert.True(Shows("Page3/Screen0"));
            // Five more taps finish page 3 and close the guide view.
            for (int i = 0; i < 5; i++) s.Do(Next);
            Assert.False(game.GuideView.activeSelf);
            // Only errors whose stack trace mentions the Stones namespace fail the test.
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Stones."));
        }
    }
}
