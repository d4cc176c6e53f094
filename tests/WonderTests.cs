// Wonder — online (with the build rules the card panel enforces and a rejoin's sync), the
// robot room, the tutorial, watching and replay. Messages are made from what NetRecvMsgWonder parses.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit tests of the Wonder game. They build server messages by hand as JSON strings, deliver
    /// them with GameServer.Deliver and check both the scene and the messages the client sends
    /// back.
    /// </summary>
    public class WonderTests
    {
        /// <summary>
        /// Scene paths of the era-card panel, the tribe-card panel and the panel of the first
        /// player shown.
        /// </summary>
        const string Era = "Canvas/PanelSelectEraCard", Tribe = "Canvas/PanelSelectTribeCard", P0 = "Canvas/PanelPlayers/PanelPlayer0";
        /// <summary>
        /// Room reply used as the CreateRoomService response in the robot-room test; maxnum and
        /// nownum are both 1.
        /// </summary>
        const string Room = "{\"roomid\":12,\"gameid\":21,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":45,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}";

        /// <summary>
        /// One entry of the code-101 player list, with the player ready and online.
        /// </summary>
        static string Member(int id, string name, int seat) { return "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}"; }
        /// <summary>
        /// One seat's player data for code 301 and the rejoin message; more goes in right after
        /// gameSeatNum, as the tribe choice does in the rejoin test, and every seat starts with 3
        /// coins and empty era lists 1 to 7.
        /// </summary>
        static string Seat(int id, string name, int seat, string more = "") { return "{\"nickName\":\"" + name + "\",\"userid\":" + id + ",\"skinUrlList\":[],\"seatNum\":" + seat + ",\"gameSeatNum\":" + seat + more + ",\"coin\":3,\"eraCards\":{\"1\":[],\"2\":[],\"3\":[],\"4\":[],\"5\":[],\"6\":[],\"7\":[]}}"; }
        /// <summary>
        /// Table fields shared by Init, Deal and the rejoin message: age 1, round 1, three seats.
        /// </summary>
        const string Table = "\"eraAge\":1,\"roundNum\":1,\"gameSeatNums\":[0,1,2],\"gameTribeIDs\":[1,2,3]";
        /// <summary>
        /// Code 301 seats Ann as userid 7, Bob as 8 and Cy as 9, whatever id Started was given.
        /// </summary>
        static readonly string Init = Play.Msg(301, "{\"playerDatas\":[" + Seat(7, "Ann", 0) + "," + Seat(8, "Bob", 1) + "," + Seat(9, "Cy", 2) + "],\"tableData\":{" + Table + "}}");
        /// <summary>
        /// Seven era-card ids per player, in the order the selection panel lists them.
        /// </summary>
        const string Hands = "\"playerCanSelectEraCards\":[{\"userid\":7,\"eraCardids\":[143,101,122,142,130,103,124]},"
            + "{\"userid\":8,\"eraCardids\":[102,136,106,114,115,117,138]},{\"userid\":9,\"eraCardids\":[105,121,131,123,137,132,126]}]";
        /// <summary>
        /// Code 304 deals the first-round hands with a 40-second timeout.
        /// </summary>
        static readonly string Deal = Play.Msg(304, "{\"timeout\":40,\"tableData\":{" + Table + "," + Hands + "}}");
        /// <summary>
        /// One keyed entry of allPlayerResults: Act(7, 1, 143) gives
        /// "7":{"userid":7,"actionid":1,"eraCardid":143}.
        /// </summary>
        static string Act(int u, int a, int c) { return "\"" + u + "\":{\"userid\":" + u + ",\"actionid\":" + a + ",\"eraCardid\":" + c + "}"; }

        /// <summary>The server seats Ann, Bob and Cy (Ann only when a member) and starts the game: the Wonder scene through Switch.</summary>
        static Host.Session Started(Host.Session s, int me)
        {
            // Ann's member id is me; the watcher test passes 6, and the game then runs in Watch
            // mode.
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(me, "Ann", 0) + "," + Member(8, "Bob", 1) + "," + Member(9, "Cy", 2) + "]}"));
            s.Do("wait 1");
            // Code 105 starts the game, and the five-second wait covers the switch to the Wonder
            // scene before Init arrives.
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            GameServer.Deliver(Init);
            s.Do("wait 10");
            // Drains whatever was sent during the start, so that tests can look for one message
            // with Single.
            GameServer.TakeSent();
            return s;
        }

        /// <summary>The tribe card chosen (the second one) and the server's confirmation: the main table shows.</summary>
        static void TribeChosen(Host.Session s)
        {
            // Code 302 opens the tribe-card choice with a 30-second timeout.
            GameServer.Deliver(Play.Msg(302, "{\"timeout\":30}"));
            s.Do("wait 3", "tap " + Tribe + " Wonder_PanelSelectTribeCard.OnSelectTribeCard 1", "tap " + Tribe + " Wonder_PanelSelectTribeCard.OnClickConfirm");
            // The second tribe card, index 1, is sent as tribeCardid 102 in a code-303 message.
            Assert.Contains("\\\"tribeCardid\\\":102", GameServer.TakeSent().Single(m => m.Contains("\"code\":303")));
            // The server echoes the choice, which brings up the main table.
            GameServer.Deliver(Play.Msg(303, "{\"userid\":7,\"tribeCardid\":102,\"allPlayerResults\":[{\"userid\":7,\"tribeCardid\":102}]}"));
            s.Do("wait 3");
        }

        [Fact]
        public void OnlineGameSendsChoicesRefusesWhatCannotBeBuiltAndEndsWithResult()
        {
            var s = Started(Play.InRoom(GameType.Wonder), 7);
            // Joined through a room with userid 7 as a member, the game runs in Online mode.
            Assert.Equal(RunMode.Online, Wonder_Game.runMode);
            TribeChosen(s);
            Assert.Equal("Ann", Play.Text(P0 + "/textNickName"));
            GameServer.Deliver(Play.Msg(303, "{\"userid\":8,\"tribeCardid\":103,\"allPlayerResults\":[]}"));   // Bob's gives ore
            GameServer.Deliver(Play.Msg(303, "{\"userid\":9,\"tribeCardid\":105,\"allPlayerResults\":[]}"));   // Cy's fur
            GameServer.Deliver(Deal);
            // Index 4 in Ann's hand is card 130.
            s.Do("wait 15", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickCard 4", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard");
            Assert.Contains("对不起，无法建造", Play.Messages());   // card 130 needs paper, which Ann lacks
            // The refused build sends nothing.
            Assert.Empty(GameServer.TakeSent());
            // Index 0 is card 143, sent with actionid 1 in a code-305 message.
            s.Do("tap " + Era + " Wonder_PanelSelectEraCard.OnClickCard 0", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard");
            Assert.Contains("\\\"actionid\\\":1,\\\"eraCardid\\\":143", GameServer.TakeSent().Single(m => m.Contains("\"code\":305")));

            // isAllComplete ends the round: Ann builds 143, Bob builds 106 and Cy takes action 3
            // with card 105.
            GameServer.Deliver(Play.Msg(305, "{\"userid\":7,\"isAllComplete\":true,\"allPlayerResults\":{" + Act(7, 1, 143) + "," + Act(8, 1, 106) + "," + Act(9, 3, 105) + "}}"));
            s.Do("wait 15", "tap Canvas/PanelButtons Wonder_PanelButtons.OnClickedQuit");
            Assert.Equal("3", Play.Text(P0 + "/textScore"));                 // the farm gives 3 points
            Assert.Equal("Wonder", SceneManager.GetActiveScene().name);     // an online game is not left

            // Round 2: ore only Bob (right) sells; fur both neighbours (Cy's tribe, Bob's new fur yard), a row for each.
            GameServer.Deliver(Play.Msg(304, "{\"timeout\":40,\"tableData\":{" + Table.Replace("\"roundNum\":1", "\"roundNum\":2") + ",\"playerCanSelectEraCards\":[{\"userid\":7,\"eraCardids\":[132,136,114]}]}}"));
            // Round 2 deals Ann 132, 136 and 114; index 0, card 132, opens the single-row purchase
            // panel.
            s.Do("wait 15", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickCard 0", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard");
            const string N2 = "Canvas/PanelBuildNotice2/tansRowResource/", N = "Canvas/PanelBuildNotice/Rows/Row";
            // Both the row total and the panel cost read 2 gold for the one ore bought from the
            // right.
            Assert.Equal(new[] { "2金", "2金" }, new[] { Play.Text(N2 + "RightTotal"), Play.Text("Canvas/PanelBuildNotice2/textRowCost") });
            Assert.True(Play.Shown(N2 + "Right1") && !Play.Shown(N2 + "Right2") && !Play.Shown(N2 + "Left"));
            // Cancelling returns to the hand; index 1, card 136, opens the panel that lists
            // several rows.
            s.Do("tap Canvas/PanelBuildNotice2 Wonder_PanelBuildNotice2.OnClickCancel", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickCard 1", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard");
            // Row 0 buys from the right only, row 1 from the left only, and there is no third row.
            Assert.True(Play.Shown(N + "0/Resource/Right1") && Play.Shown(N + "1/Resource/Left1") && !Play.Shown(N + "1/Resource/Right") && !Play.Shown(N + "2"));
            Assert.Equal("2金", Play.Text(N + "1/Resource/LeftTotal"));
            // Choosing row 1 and confirming sends the build with that purchase plan.
            s.Do("tap Canvas/PanelBuildNotice Wonder_PanelBuildNotice.OnSelectedItem 1", "tap Canvas/PanelBuildNotice Wonder_PanelBuildNotice.OnClickConfirm");
            // The body field is itself a JSON string, so it is parsed a second time to reach
            // actionData.
            var sent = LitJson.JsonMapper.ToObject((string)LitJson.JsonMapper.ToObject(GameServer.TakeSent().Single(m => m.Contains("\"code\":305")))["body"])["actionData"];
            // In rsInfos[1], num_Left is 1 and num_Right is 0: the fur comes from the left seat
            // only.
            Assert.Equal(new[] { 136, 1, 0 }, new[] { (int)sent["eraCardid"], (int)sent["buyResPlan"]["rsInfos"][1]["num_Left"], (int)sent["buyResPlan"]["rsInfos"][1]["num_Right"] });   // one fur from Cy
            // Code 125 carries the final scores; the Game Over rows are checked by position.
            GameServer.Deliver(Play.Msg(125, "[{\"userid\":8,\"score\":30,\"iswin\":1},{\"userid\":7,\"score\":20,\"iswin\":0},{\"userid\":9,\"score\":10,\"iswin\":0}]"));
            s.Do("wait 15");
            Assert.Equal("Bob", Play.Text("Canvas/GameOver/Players/Player0/TextName"));
            Assert.Equal("20", Play.Text("Canvas/GameOver/Players/Player1/TextScore"));
            // The user-info response is set before the confirm tap that leads back to the hall.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1250}"));
            s.Do("tap Canvas/GameOver GameOverDlg.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // Only errors from Wonder_ code fail the test.
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Wonder_"));
        }

        [Fact]
        public void RejoinSyncRestoresTheTableAndTheCardChoice()
        {
            var s = Started(Play.InRoom(GameType.Wonder), 7);
            // Added to every seat, so no one is left at the tribe choice.
            const string Chosen = ",\"tribeCardID\":102,\"tribeID\":1";   // each player has chosen a tribe card
            // Code 100 rejoins in the middle of a code-304 deal with 30 seconds left; only Ann's
            // coins are raised from 3 to 6.
            GameServer.Deliver(Play.Msg(100, "{\"userid\":7,\"gameRecoverData\":{\"nowMsgCode\":304,\"timeLeft\":30,\"roundNum\":1,\"playerDataList\":["
                + Seat(7, "Ann", 0, Chosen).Replace("\"coin\":3", "\"coin\":6") + "," + Seat(8, "Bob", 1, Chosen) + "," + Seat(9, "Cy", 2, Chosen) + "],\"tableData\":{" + Table + "," + Hands + "}}}"));
            s.Do("wait 3");
            Assert.Equal("6", Play.Text(P0 + "/Coin/textCoin"));
            // The selection panel's hand is restored in the order of Hands.
            Assert.Equal(new[] { 143, 101, 122, 142, 130, 103, 124 }, Host.Session.Find(Era).GetComponent<Wonder_PanelSelectEraCard>().toSelectEraCardids);
        }

        [Fact]
        public void RobotRoomIsAskedJoinedAndPlayedAsSingle()
        {
            var s = Play.InHall(GameType.Wonder);
            // Set before the AI-game tap, so the room request made by that tap gets this reply.
            WebServer.SetResponse("CreateRoomService", Play.Ok(Room));
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2");
            // The request body is DES-encrypted; decrypted, it must ask for a one-seat room.
            Assert.Contains("\"maxnum\":1,", DESEncrypt.Decrypt(WebServer.RequestsTo("CreateRoomService").Single().Body));
            Assert.NotEmpty(GameServer.Rooms);
            // The same start messages as in an online game, yet the robot room runs in Single
            // mode.
            Started(s, 7);
            Assert.Equal(RunMode.Single, Wonder_Game.runMode);
            TribeChosen(s);
            // Unlike in an online game, quitting a single game returns to the hall.
            s.Do("tap Canvas/PanelButtons Wonder_PanelButtons.OnClickedQuit", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TutorialStepsRunToTheEnd()
        {
            var s = Play.LoggedIn();
            s.Launch(GameType.Wonder);
            s.Do("wait 5");
            // Opening the game from the main panel on a first visit starts it in Tutorial mode.
            Assert.Equal(RunMode.Tutorial, Wonder_Game.runMode);
            // Next ends in a space so that the step number can be appended; Card always taps index
            // 0 because the scripted card comes first.
            const string Next = "tap Canvas/GameGuide Wonder_GameGuide.OnClickNextStep ", Card = "tap " + Era + " Wonder_PanelSelectEraCard.OnClickCard 0";
            // Each stage: the player's taps, then the prompt that shows next (the scripted cards come first in each dealt hand).
            var stages = new (string[] taps, int prompt)[] {
                (new[] { "tap Canvas/PanelGuideNotice Wonder_PanelGameGuideNotice.BtnConfirm", "wait 6" }, 2),
                (new[] { "tap " + Tribe + " Wonder_PanelSelectTribeCard.OnSelectTribeCard 1", "tap " + Tribe + " Wonder_PanelSelectTribeCard.OnClickConfirm", "wait 3" }, 3),
                (new[] { Next + "3", "wait 12" }, 5),
                (new[] { Next + "5", "wait 1" }, 6),
                (new[] { Card, "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard", "wait 25" }, 8),     // the farm, 143
                (new[] { Card, "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard", "wait 25" }, 10),    // the outpost, 136
                (new[] { Card, "tap " + Era + " Wonder_PanelSelectEraCard.OnClickAbandon", "wait 25" }, 12),         // the apothecary, 131
                (new[] { Card, "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildTribeCard", "wait 20" }, 13),  // the temple, 142
                (new[] { Next + "13", "wait 15" }, 15),
                (new[] { Next + "15", "wait 20" }, 16) };
            foreach (var stage in stages)
            {
                s.Do(stage.taps);
                // The prompt number is passed as the assertion message, so a failure names the
                // stage that went wrong.
                Assert.True(Session("Canvas/GameGuide/Step_" + stage.prompt).activeSelf, "prompt " + stage.prompt);
            }
            // The tutorial's last stage reaches the Game Over panel, whose round text is checked.
            Assert.Equal("回合：18", Play.Text("Canvas/GameOver/TextRound"));
            // The first result row holds the logged-in user's own nickname.
            Assert.Equal(NetManager.Instance().userData.nickname, Play.Text("Canvas/GameOver/Players/Player0/TextName"));
        }

        /// <summary>
        /// Looks up a scene object by its path through Host.Session.Find.
        /// </summary>
        static GameObject Session(string path) { return Host.Session.Find(path); }

        [Fact]
        public void WatcherSeesTableAndReplayPlaysThroughTheHandler()
        {
            // Passing 6 keeps the user's id 7 out of the member list, which gives Watch mode.
            var s = Started(Play.InRoom(GameType.Wonder), 6);
            Assert.Equal(RunMode.Watch, Wonder_Game.runMode);
            GameServer.Deliver(Play.Msg(302, "{\"timeout\":30}"));
            s.Do("wait 3", "tap " + Tribe + " Wonder_PanelSelectTribeCard.OnClickConfirm");
            // A watcher's confirm tap sends nothing.
            Assert.Empty(GameServer.TakeSent());
            GameServer.Deliver(Play.Msg(303, "{\"userid\":7,\"tribeCardid\":102,\"allPlayerResults\":[]}"));
            s.Do("wait 3");
            Assert.Equal("Ann", Play.Text(P0 + "/textNickName"));        // a watcher follows the first player
            s.Do("tap Canvas/PanelButtons Wonder_PanelButtons.OnClickedQuit", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);

            // The replay plays Init and a single tribe choice as its record lines.
            s.Replay("http://records/rec21.txt", Play.Head() + string.Join("\n", Init,
                Play.Msg(303, "{\"userid\":7,\"tribeCardid\":102,\"allPlayerResults\":[]}")));
            s.Do("wait 20");
            // A game started from a record runs in Replay mode.
            Assert.Equal(RunMode.Replay, Wonder_Game.runMode);
            Assert.Equal("Ann", Play.Text(P0 + "/textNickName"));
            // The ReplayDlg is found by type, and the return tap on it ends the replay.
            s.Do("tap " + Seated.PathOf(Object.FindObjectOfType<ReplayDlg>().transform) + " ReplayDlg.OnClick_Return", "wait 2");
        }

        [Fact]
        public void EverySeatsPanelShowsAndFollowsTheServersMessages()
        {
            var s = Started(Play.InRoom(GameType.Wonder), 7);
            TribeChosen(s);
            const string P1 = "Canvas/PanelPlayers/PanelPlayer1", P2 = "Canvas/PanelPlayers/PanelPlayer2";
            // Cy, seat 2, is on the first side panel and Bob, seat 1, on the second.
            Assert.Equal("Cy", Play.Text(P1 + "/textNickName"));          // Ann's left-hand neighbour
            Assert.Equal("Bob", Play.Text(P2 + "/textNickName"));         // and her right
            Transform Panel(string p) => GameObject.Find(p).transform;
            // Coins show on the user's own panel but not on a neighbour's.
            Assert.True(Panel(P0).Find("Coin").gameObject.activeSelf);    // coins show on one's own panel only
            Assert.False(Panel(P1).Find("Coin").gameObject.activeSelf);
            GameServer.Deliver(Deal);
            s.Do("wait 15", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickCard 0", "tap " + Era + " Wonder_PanelSelectEraCard.OnClickBuildEraCard");
            // Ann and Bob build (Bob card 102), while Cy takes action 3 with card 105.
            GameServer.Deliver(Play.Msg(305, "{\"userid\":7,\"isAllComplete\":true,\"allPlayerResults\":{" + Act(7, 1, 143) + "," + Act(8, 1, 102) + "," + Act(9, 3, 105) + "}}"));
            s.Do("wait 15");
            // Exactly one image in Bob's top row has a sprite: the card he built.
            Assert.Single(Panel(P2).Find("transTopEraCards").GetComponentsInChildren<UnityEngine.UI.Image>(), i => i.sprite != null);   // Bob's new card
            Assert.DoesNotContain(Panel(P1).Find("transTopEraCards").GetComponentsInChildren<UnityEngine.UI.Image>(), i => i.sprite != null);   // Cy sold hers
            Assert.True(Panel(P1).gameObject.activeSelf && Panel(P2).gameObject.activeSelf);
            // A build from the discard pile: closed and opened again from the skill button, the first card shows as chosen.
            GameServer.Deliver(Play.Msg(306, "{\"timeout\":30,\"allPlayerOptions\":{\"7\":{\"skillid\":3,\"eraCardList\":[105,131]}}}"));
            // The panel is closed and opened again from the skill button, which is meant to keep
            // the earlier choice.
            s.Do("wait 2", "tap Canvas/PanelSeeAndSelectEraCards Wonder_PanelSeeAndSelectEraCards.OnClickedClose", "tap Canvas/PanelButtons Wonder_PanelButtons.OnClickButtonSkill");
            var cards = Object.FindObjectOfType<Wonder_PanelSeeAndSelectEraCards>().transEraCards;
            // Only the first card's SelectedFlag is active.
            Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(i => cards.GetChild(i).Find("SelectedFlag").gameObject.activeSelf));
        }

        [Fact]
        public void ASeatOffScreenGainsTheSkillOfTheTribeFunctionItBuilds()
        {
            // Four seats: Ann sees Dan (left) and Bob (right); Cy, across, has no panel.
            var s = Play.InRoom(GameType.Wonder);
            // Four members, with Dan in seat 3.
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "," + Member(9, "Cy", 2) + "," + Member(10, "Dan", 3) + "]}"));
            s.Do("wait 1");
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            // Four seats with tribes 1, 2, 7 and 3; Cy's tribe is 7.
            GameServer.Deliver(Play.Msg(301, "{\"playerDatas\":[" + Seat(7, "Ann", 0) + "," + Seat(8, "Bob", 1) + "," + Seat(9, "Cy", 2) + "," + Seat(10, "Dan", 3)
                + "],\"tableData\":{\"eraAge\":1,\"roundNum\":1,\"gameSeatNums\":[0,1,2,3],\"gameTribeIDs\":[1,2,7,3]}}"));
            s.Do("wait 10");
            GameServer.Deliver(Play.Msg(302, "{\"timeout\":30}"));
            // Each player's tribe-card result is delivered before the three-second wait.
            foreach (var (u, t) in new[] { (7, 102), (8, 103), (9, 113), (10, 105) })
                GameServer.Deliver(Play.Msg(303, "{\"userid\":" + u + ",\"tribeCardid\":" + t + ",\"allPlayerResults\":[]}"));
            s.Do("wait 3");
            // Cy builds his tribe's first function (3 points), then its second: any science symbol, worth 1 point alone.
            foreach (int f in new[] { 1, 2 })
            {
                // Ann, Bob and Dan take action 3; Cy takes action 2 on cards 121 and then 122, and
                // the Replace adds functionid before Act's only closing brace, for example
                // ..."eraCardid":121,"functionid":1}.
                GameServer.Deliver(Play.Msg(305, "{\"userid\":7,\"isAllComplete\":true,\"allPlayerResults\":{" + Act(7, 3, 142 + f) + "," + Act(8, 3, 105 + f) + ","
                    + Act(9, 2, 120 + f).Replace("}", ",\"functionid\":" + f + "}") + "," + Act(10, 3, 104 + f) + "}}"));
                // Twenty-five seconds lets each round's results finish before the next round is
                // sent.
                s.Do("wait 25");
            }
            // The rank panel reads 4 for Cy's seat, 3 for the first function plus 1 for the
            // second.
            Assert.Equal("4", Play.Text("Canvas/PanelRank/Seats/Seat2/Score"));
        }
    }
}
