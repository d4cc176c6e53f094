// Duel — online (with the draft rule the wonder panel enforces and a rejoin's sync), the
// robot room, the tutorial, watching and replay. Messages are made from what NetRecvMsgDuel parses.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    public class DuelTests
    {
        /// <summary>
        /// The three paths are the wonder panel, the first era's table card prefix (a card code is
        /// appended) and the game-over panel prefix.
        /// </summary>
        const string Wonders = "Canvas/PanelSelectWonderCard", Table = "Game/TableEraCard_1/EraCard_", Over = "Canvas/PanelGameOver/";
        /// <summary>
        /// Draft is a 201 that offers Ann (7) eight wonders and five tokens for draft turn 0.
        /// </summary>
        static readonly string Draft = Play.Msg(201, "{\"playerId\":7,\"wonders\":[1,2,3,4,5,6,7,8],\"develops\":[401,402,403,404,405],\"turn\":0}");
        /// <summary>
        /// EraOne is a 203 that lays out twenty era cards: 101 to 118, 120 and 121.
        /// </summary>
        static readonly string EraOne = Play.Msg(203, "{\"playerId\":7,\"eraAge\":1,\"conflictIndicator\":0,\"eraData\":[101,102,103,104,105,106,107,108,109,110,111,112,113,114,115,116,117,118,120,121]}");

        /// <summary>
        /// Member builds one ready, online entry of a 101 member list.
        /// </summary>
        static string Member(int id, string name, int seat) { return "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}"; }
        /// <summary>
        /// Drafted builds a 202 that reports the wonders kept by user who (confirmId). Its playerId
        /// and turn are fixed.
        /// </summary>
        static string Drafted(int who, string cards) { return Play.Msg(202, "{\"playerId\":8,\"turn\":-1,\"confirmId\":" + who + ",\"cardNo\":[" + cards + "]}"); }

        /// <summary>The server seats Ann (when 7 is a member) and Bob and starts the game: the Duel scene through Switch.</summary>
        static Host.Session Started(Host.Session s, int ann)
        {
            // ann is the user at seat 0. When it is not 7, the local user is not seated and only
            // watches.
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(ann, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}"));
            s.Do("wait 1");
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            // Messages sent while joining are dropped, so later Single checks see only game
            // messages.
            GameServer.TakeSent();
            return s;
        }

        /// <summary>The wonders are drafted (four each) and the first era's twenty cards are laid out.</summary>
        static void EraOneLaidOut(Host.Session s, int ann)
        {
            // Ann keeps wonders 1, 3, 5 and 6, so her 0-based slot 3 holds wonder 6.
            GameServer.Deliver(Drafted(ann, "1,3,5,6"));
            s.Do("wait 3");
            GameServer.Deliver(Drafted(8, "2,4,7,8"));
            s.Do("wait 3");
            GameServer.Deliver(EraOne);
            s.Do("wait 8");
        }

        [Fact]
        public void OnlineGameDraftsBuildsAndEndsWithResult()
        {
            var s = Started(Play.InRoom(GameType.Duel), 7);
            Assert.Equal("Duel", SceneManager.GetActiveScene().name);
            GameServer.Deliver(Draft);
            // Draft turn 0 takes one wonder: index 0 (wonder 1) is picked and confirmed.
            s.Do("wait 3", "tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_CardSelected 0", "tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_Confirm");
            Assert.Equal("请选择1张奇观卡", Play.Text(Wonders + "/Content/TextTitle"));
            // 301 carries the picked wonder and the draft turn.
            Assert.Contains("\\\"cardNo\\\":[1],\\\"turn\\\":0", GameServer.TakeSent().Single(m => m.Contains("\"code\":301")));
            EraOneLaidOut(s, 7);
            // 211 with Ann's id comes before each of her moves.
            GameServer.Deliver(Play.Msg(211, "{\"playerId\":7}"));
            // The own museum (slot 3) tapped shows its build button; its five resources cost 10 gold, more than Ann's 7.
            const string Museum = "tap Canvas/PanelPlayerSelfInfo/panelPlayerWondersCard Duel_PanelPlayerWondersCard.OnClicked_SelectCard 3", See = "tap Canvas/PanelSeeOrBuildWonderCard Duel_PanelSeeOrBuildWonderCard.";
            // Tapping slot 3 opens wonder 6. Its build is refused with a message because Ann lacks
            // the resources.
            s.Do("wait 2", Museum, See + "OnClick_Build");
            Assert.Contains("资源不够无法建造奇观！", Play.Messages());
            s.Do(See + "OnClick_Close", "tap " + Table + "120 Duel_TableEraCard.OnMouseUpAsButton", "tap Canvas/PanelBuildEraCard Duel_PanelBuildEraCard.OnClick_Build");
            // Building era card 120 on its own sends 302 with wonderCard -1 and actionType 0.
            Assert.Contains("\\\"eraCard\\\":120,\\\"wonderCard\\\":-1,\\\"actionType\\\":0", GameServer.TakeSent().Single(m => m.Contains("\"code\":302")));

            GameServer.Deliver(Play.Msg(210, "{\"playerId\":7,\"eraCard\":120,\"wonderCard\":-1,\"actionType\":0,\"action\":{\"actionType\":0}}"));
            s.Do("wait 6");
            // Describe dumps the object tree, and the sprite of 120 under Heap2 shows it among
            // Ann's buildings.
            Assert.Contains("sprite=spriteEraCards_120", Describe("Canvas/PanelPlayerSelfInfo/EraCards/Heap2"));   // the tavern, built
            // With 11 gold the museum is built on card 118; its token choice shows the three tokens, the first selected.
            GameServer.Deliver(Play.Msg(211, "{\"playerId\":7}"));
            s.Do("wait 2", Museum, See + "OnClick_Build", "tap " + Table + "118 Duel_TableEraCard.OnMouseUpAsButton", "tap Canvas/PanelConfirmWonderFoundation Duel_PanelConfirmWonderFoundation.ConfirmBuildWonder");
            // Building the wonder on card 118 sends 302 with wonderCard 6 and actionType 2.
            Assert.Contains("\\\"eraCard\\\":118,\\\"wonderCard\\\":6,\\\"actionType\\\":2", GameServer.TakeSent().Single(m => m.Contains("\"code\":302")));
            // The server answers with action type 1, offering tokens 406 to 408 from source 2.
            GameServer.Deliver(Play.Msg(210, "{\"playerId\":7,\"eraCard\":118,\"wonderCard\":6,\"actionType\":2,\"action\":{\"actionType\":1,\"develop\":[406,407,408],\"from\":2}}"));
            s.Do("wait 8");
            const string Tokens = "Canvas/PanelBuildDevelopCard/Content/RightDevelop/Develop";
            Assert.Contains("Image3 sprite=spriteDevelopsNormal7", Describe(Tokens + "3"));
            // The circle on Develop1 marks the first token as selected by default.
            Assert.True(Host.Session.Find(Tokens + "1/ImageCircle").activeSelf);
            // DevelopCard_OnClick 2 picks 407, the second token, so this index counts from 1.
            s.Do("tap Canvas/PanelBuildDevelopCard Duel_PanelBuildDevelopCard.DevelopCard_OnClick 2", "tap Canvas/PanelBuildDevelopCard Duel_PanelBuildDevelopCard.BuildDevelopCard");
            Assert.Contains("\\\"develop\\\":407,\\\"from\\\":2", GameServer.TakeSent().Single(m => m.Contains("\"code\":303")));
            // 213 names Ann (7) the winner with addGold 5.
            GameServer.Deliver(Play.Msg(213, "{\"winner\":7,\"winType\":2,\"playerlist\":[{\"playerId\":7,\"score\":12,\"addGold\":5},{\"playerId\":8,\"score\":9}]}"));
            s.Do("wait 3");
            Assert.Equal("Ann", Play.Text(Over + "textName_1"));
            Assert.Equal("1", Play.Text(Over + "textGold_1"));   // 7 to start, 4 from the tavern, 10 for the museum
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1250}"));
            // Continuing from the result returns to the Hall, with the user-info reply set
            // beforehand.
            s.Do("tap Canvas/PanelGameOver Duel_PanelGameOver.BtnGameContinue", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // Only errors whose stack mentions Duel_ code fail here.
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Duel_"));
        }

        static string Describe(string path)
        {
            // Describe runs the session's show command in a second session that writes into a
            // StringWriter, then returns the text.
            var w = new System.IO.StringWriter();
            new Host.Session(w).Run("show " + path);
            return w.ToString();
        }

        [Fact]
        public void DraftConfirmNeedsTheTurnsCardCount()
        {
            var s = Started(Play.InRoom(GameType.Duel), 7);
            // Draft turn 1 needs two wonders.
            GameServer.Deliver(Play.Msg(201, "{\"playerId\":7,\"wonders\":[1,2,3,4,5,6,7,8],\"develops\":[401,402,403,404,405],\"turn\":1}"));
            // Confirming with none picked, then with one, is refused both times with the two-card
            // message.
            s.Do("wait 3", "tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_Confirm",
                "tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_CardSelected 0", "tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_Confirm");
            Assert.Contains("请选择2张！", Play.Messages());
            s.Do("tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_CardSelected 1", "tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_CardSelected 2");
            // A third pick is refused with the at-most-two message, and nothing is sent until the
            // confirm.
            Assert.Contains("最多选取2张", Play.Messages());
            Assert.Empty(GameServer.TakeSent());
            s.Do("tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_Confirm");
            // Single without a filter shows that the confirm sent exactly one message, with cardNo
            // [1,2] and turn 1.
            Assert.Contains("\\\"cardNo\\\":[1,2],\\\"turn\\\":1", GameServer.TakeSent().Single());
        }

        [Fact]
        public void RejoinSyncRestoresTheTableAndTheGold()
        {
            var s = Started(Play.InRoom(GameType.Duel), 7);
            // Player builds one sync entry holding gold, built era cards keyed by a heap
            // ("3":[120]) and fixed military penalties.
            string Player(int id, int gold, string built) { return "{\"playerId\":" + id + ",\"rGold\":" + gold + ",\"earCards\":{" + built + "},\"militaryGoldPunishment\":[0,2,5]}"; }
            // This 100 with resumeType 1 puts the game back on Ann's turn in era 1, with -1 where
            // 120 lay on the table.
            GameServer.Deliver(Play.Msg(100, "{\"playerId\":7,\"resumeType\":1,\"currentPlayerId\":7,\"data\":{\"earAge\":1,\"conflictIndicator\":0,\"turn\":0,"
                + "\"eraGameTable\":[101,102,103,104,105,106,107,108,109,110,111,112,113,114,115,116,117,118,-1,121],\"wonders\":[1,2,3,4,5,6,7,8],\"develops\":[401,402,403,404,405],"
                + "\"players\":[" + Player(7, 11, "\"3\":[120]") + "," + Player(8, 7, "") + "]}}"));
            s.Do("wait 3");
            Assert.Equal("11", Play.Text("Canvas/PanelPlayerSelfInfo/BtnMenu/PlayerInfo/Gold/TextGold"));
            Assert.Equal("7", Play.Text("Canvas/PanelPlayerOpponentInfo/BtnMenu/PlayerInfo/Gold/TextGold"));
            // 121 is still on the table, while 120 sits in Ann's heap, and its -1 slot lays
            // nothing.
            Assert.NotNull(GameObject.Find(Table + "121"));   // the free card stays on the table; 120 is Ann's
            Assert.Null(GameObject.Find(Table + "120"));
        }

        [Fact]
        public void RobotRoomIsAskedJoinedAndPlayedAsSingle()
        {
            var s = Play.InHall(GameType.Duel);
            WebServer.SetResponse("CreateRoomService", Play.Ok("{\"roomid\":13,\"gameid\":8,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":45,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}"));
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2");
            // The room request asks for a single seat.
            Assert.Contains("\"maxnum\":1,", DESEncrypt.Decrypt(WebServer.RequestsTo("CreateRoomService").Single().Body));
            Assert.NotEmpty(GameServer.Rooms);
            Started(s, 7);
            // The robot room runs in Single mode.
            Assert.Equal(RunMode.Single, Duel_Game.runMode);
            GameServer.Deliver(Draft);
            // Index 3 picks wonder 4, counting from 0 as in the online draft.
            s.Do("wait 3", "tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_CardSelected 3", "tap " + Wonders + " Duel_PanelSelectWonderCard.OnClicked_Confirm");
            Assert.Contains("\\\"cardNo\\\":[4]", GameServer.TakeSent().Single(m => m.Contains("\"code\":301")));
        }

        [Fact]
        public void TutorialStepsRunToTheEnd()
        {
            var s = Play.LoggedIn();
            // Launching with no room joined starts the tutorial.
            s.Launch(GameType.Duel);
            s.Do("wait 5");
            const string W = "tap " + Wonders + " Duel_PanelSelectWonderCard.", B = "tap Canvas/PanelBuildEraCard Duel_PanelBuildEraCard.", Step = "tap Canvas/GameGuide Duel_Guide.OnStepFinish";
            // Card finds an era card on the table by its code: codes above 300 lie on
            // TableEraCard_3, all others on TableEraCard_1.
            string Card(int id) { return "tap Game/TableEraCard_" + (id > 300 ? 3 : 1) + "/EraCard_" + id + " Duel_TableEraCard.OnMouseUpAsButton"; }
            // The taps of steps 0 to 20, each followed by the next step's prompt (step 8 moves on by itself).
            string[][] taps = {
                new[] { "tap Canvas/PanelGuideNotice Duel_PanelGuideNotice.BtnConfirm" }, new[] { W + "OnClicked_CardSelected 0", W + "OnClicked_Confirm", "wait 5" },
                new[] { W + "OnClicked_CardSelected 0", W + "OnClicked_CardSelected 3", W + "OnClicked_Confirm", "wait 3" },
                new[] { Card(203) }, new[] { B + "OnClick_Build", "wait 3" }, new[] { Card(216) }, new[] { B + "OnClick_Build", "wait 6" },
                new[] { "tap Canvas/PanelBuildDevelopCard Duel_PanelBuildDevelopCard.BuildDevelopCard", "wait 5" }, new[] { Step },
                new[] { Card(212) }, new[] { B + "OnClick_Build", "wait 8" }, new[] { Step }, new[] { Card(206) }, new[] { B + "OnClick_Build", "wait 3" },
                new[] { Card(202) }, new[] { B + "OnClick_Abandon" }, new[] { "tap Canvas/PanelPlayerSelfInfo/panelPlayerWondersCard Duel_PanelPlayerWondersCard.OnClicked_SelectCard 2" },
                new[] { "tap Canvas/PanelSeeOrBuildWonderCard Duel_PanelSeeOrBuildWonderCard.OnClick_Build" }, new[] { Card(301) } };
            int step = 0;
            foreach (string[] t in taps)
            {
                s.Do(t);
                // After the eighth group, while step is 7, step jumps to 9; every other group adds
                // one, so the 19 groups end at step 20.
                step += step == 7 ? 2 : 1;
                // The assert message names the prompt step that failed to show.
                Assert.True(Host.Session.Find("Canvas/GameGuide/Step" + step).activeSelf, "prompt " + step);
            }
            // The last wonder confirm ends the tutorial, and the game then runs Online to its
            // result.
            s.Do("tap Canvas/PanelConfirmWonderFoundation Duel_PanelConfirmWonderFoundation.ConfirmBuildWonder", "wait 20");
            Assert.Equal(RunMode.Online, Duel_Game.runMode);   // the tutorial is over
            Assert.Equal("Ann", Play.Text(Over + "textName_1"));
        }

        [Fact]
        public void WatcherSeesTheTable()
        {
            // With 6 at seat 0 the local user 7 is not a member, so the game is watched.
            var s = Started(Play.InRoom(GameType.Duel), 6);
            Assert.Equal(RunMode.Watch, Duel_Game.runMode);
            EraOneLaidOut(s, 6);
            // A watcher also gets the era-one table, and sends nothing.
            Assert.NotNull(GameObject.Find(Table + "120"));
            Assert.Empty(GameServer.TakeSent());
        }

        [Fact]
        public void RecordFromTheRecordsPageSeatsItsPlayersAndPlaysToTheResult()
        {
            // No room joined: the record's head seats Cid and Bob; Cid builds the tavern, then wins.
            var s = Play.InHall(GameType.Duel);
            // Errors left by earlier runs are cleared, so the check below covers only this replay.
            EngineLoop.Errors.Clear();
            // The head seats Cid at 0 and Bob at 1. Play.Msg escapes the body, so the escaped
            // playerId in EraOne is swapped to 9.
            s.Replay("http://records/rec8.txt", Play.Head(2, 30, "{\"playerlist\":[" + Member(9, "Cid", 0) + "," + Member(8, "Bob", 1) + "]}") + string.Join("\n",
                Drafted(9, "1,3,5,7"), Drafted(8, "2,4,6,8"), EraOne.Replace("\\\"playerId\\\":7", "\\\"playerId\\\":9"), Play.Msg(211, "{\"playerId\":9}"),
                Play.Msg(210, "{\"playerId\":9,\"eraCard\":120,\"wonderCard\":-1,\"actionType\":0,\"action\":{\"actionType\":0}}"),
                Play.Msg(213, "{\"winner\":9,\"winType\":2,\"playerlist\":[{\"playerId\":9,\"score\":12},{\"playerId\":8,\"score\":9}]}")));
            s.Do("wait 30");
            Assert.Equal(RunMode.Replay, Duel_Game.runMode);
            var game = Object.FindObjectOfType<Duel_Game>();
            // playerInfoArray follows the seats given in the record's head.
            Assert.Equal(new[] { "Cid", "Bob" }, game.playerInfoArray.Select(p => p.nickname));
            Assert.Equal("11", Play.Text("Canvas/PanelPlayerSelfInfo/BtnMenu/PlayerInfo/Gold/TextGold"));   // 7 to start and 4 from the tavern
            s.Do("wait 15");
            // After 15 more seconds the result lists Cid first and Bob second.
            Assert.Equal(new[] { "Cid", "Bob" }, new[] { 1, 2 }.Select(i => Play.Text(Over + "textName_" + i)));
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Duel_"));
            // PathOf gives the ReplayDlg's path so its return handler can be tapped.
            s.Do("tap " + Seated.PathOf(Object.FindObjectOfType<ReplayDlg>().transform) + " ReplayDlg.OnClick_Return", "wait 2");
        }
    }
}
