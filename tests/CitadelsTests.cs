// Citadels — online (with the build rules the action panel enforces and a rejoin's sync),
// against the computer, the tutorial, watching and replay. Messages are made from what
// EmRecvMsgCitadels parses.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    public class CitadelsTests
    {
        /// <summary>
        /// Scene paths the tests use: the hero pick panel, the local player's action panel, the
        /// first player panel (where the local player sits), and the panel that opens when two
        /// drawn cards are offered to keep one.
        /// </summary>
        const string Sel = "Canvas/PanelSelectedHero", Act = "Canvas/PanelPlayerAction", P0 = "Canvas/PanelPlayers/PanelPlayer0", Two = "Canvas/PanelSelectCard";
        /// <summary>
        /// Base table JSON: heroes 1 to 8 all open, nothing picked, shown or hidden, -1 in both
        /// target ids, three free cards. The recovery test edits this text with Replace on
        /// "\"showHeroRoles\":[]", so that substring must stay exactly as written.
        /// </summary>
        const string Table = "{\"heroRoles\":[1,2,3,4,5,6,7,8],\"selectedHeroRoles\":[],\"showHeroRoles\":[],\"hideHeroRoles\":[],\"killheroId\":-1,\"stealheroId\":-1,\"freeCards\":[2,3,4],\"abandonCards\":[]}";

        /// <summary>
        /// Builds one entry of a room's player list, with every player marked ready and online and
        /// an empty icon URL.
        /// </summary>
        static string Member(int id, string name, int seat) { return "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}"; }
        /// <summary>
        /// Builds one seat's game data, and every seat starts with hand cards 1, 5, 9 and 12.
        /// `built` goes into the array as raw text, so "12,5" gives [12,5]. The recovery test swaps
        /// the literal "\"heroid\":0" for another hero, so that text must not change.
        /// </summary>
        static string Seat(int id, string name, int seat, int coin = 2, string built = "") { return "{\"nickName\":\"" + name + "\",\"userid\":" + id + ",\"skinUrlList\":[],\"seatNum\":" + seat + ",\"coin\":" + coin + ",\"score\":0,\"cards\":[1,5,9,12],\"buildCards\":[" + built + "],\"heroid\":0}"; }
        /// <summary>
        /// A code 301 game start message carrying exactly two seats plus the shared table.
        /// </summary>
        static string Init(string a, string b) { return Play.Msg(301, "{\"playerDatas\":[" + a + "," + b + "],\"tableData\":" + Table + "}"); }

        /// <summary>In room 11 with the given members, the server starts the game: the Citadels scene through Switch.</summary>
        static Host.Session Started(int me, string members)
        {
            // `me` is the local user id; the members passed in need not include it, and the
            // watcher test relies on that.
            var s = Play.InRoom(GameType.Citadels, me);
            // Code 101 sets the room's player list before code 105 starts the game, and the waits
            // let the scene change finish.
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + members + "]}"));
            s.Do("wait 1");
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            // Drains everything sent during the start, so later TakeSent calls see only what the
            // test's own taps caused.
            GameServer.TakeSent();
            return s;
        }

        [Fact]
        public void OnlineGameSeatsPlayersSendsActionsAndEndsWithResult()
        {
            // Ann (7) is the local player; Bob takes seat 1.
            var s = Started(7, Member(7, "Ann", 0) + "," + Member(8, "Bob", 1));
            Assert.Equal("Citadels", SceneManager.GetActiveScene().name);
            GameServer.Deliver(Init(Seat(7, "Ann", 0), Seat(8, "Bob", 1)));
            s.Do("wait 5");
            Assert.Equal("Ann", Play.Text(P0 + "/textPlayerName"));
            // With two seats, the other seat is expected in player panel 3, not panel 1.
            Assert.Equal("Bob", Play.Text("Canvas/PanelPlayers/PanelPlayer3/textPlayerName"));
            // None of the status overlays in panels 0 to 6 may be visible right after the start.
            Assert.DoesNotContain(Enumerable.Range(0, 7).SelectMany(i => new[] { "offLine", "imageSpeakStatus", "heroSkill1Hint", "heroSkill2Hint" }
                .Select(f => "Canvas/PanelPlayers/PanelPlayer" + i + "/" + f)), Play.Shown);

            GameServer.Deliver(Play.Msg(303, "{\"userid\":7,\"timeout\":30,\"isLast\":false}"));
            // Picking index 1 of the open heroes [1..8] chooses hero 2, which the next assertion
            // checks.
            s.Do("wait 3", "tap " + Sel + " Cita_PanelSelectedHero.OnSelectedHero 1", "tap " + Sel + " Cita_PanelSelectedHero.OnConfirm");
            // The game payload travels as a JSON string inside the outer message, so its quotes
            // arrive escaped; the match includes the backslashes.
            Assert.Contains("\\\"heroid\\\":2", GameServer.TakeSent().Single(m => m.Contains("\"code\":304")));
            // The server echoes the pick (304) and then calls hero 2's turn (305); only after that
            // is the action panel usable.
            GameServer.Deliver(Play.Msg(304, "{\"userid\":7,\"heroid\":2,\"isLast\":false}"));
            s.Do("wait 4");
            GameServer.Deliver(Play.Msg(305, "{\"heroid\":2,\"timeout\":30}"));
            s.Do("wait 6", "tap " + Act + " Cita_PanelPlayerAction.OnClickedSelectCoinOrCard",
                "tap Canvas/PanelSelectCoinOrCardAction Cita_PanelSelectCoinOrCardAction.OnClickedPickCoin");
            // Taking coins sends code 307; the coins change only once the server echoes 307 back.
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("\"code\":307"));
            GameServer.Deliver(Play.Msg(307, "{\"userid\":7}"));
            s.Do("wait 3", "tap Canvas/PanelTop Cita_PanelTop.OnClickedQuit");
            // Ann started with the Seat default of 2 coins, so 2 + 2 = 4 after taking coins.
            Assert.Equal("4", Play.Text(P0 + "/textCoinNum"));
            // Quitting is refused while a game runs; the watcher test shows the opposite case.
            Assert.Contains("您正在游戏中不能退出游戏！", Play.Messages());

            // Game over (code 125) lists Bob first with 12 points; result row 0 is expected to
            // show that first entry.
            GameServer.Deliver(Play.Msg(125, "{\"gameOver\":[{\"playerId\":8,\"nickname\":\"Bob\",\"iswin\":1,\"scoreSet\":{\"totalScore\":12}},{\"playerId\":7,\"nickname\":\"Ann\",\"iswin\":0,\"scoreSet\":{\"totalScore\":3}}]}"));
            s.Do("wait 16");
            Assert.Equal("Bob", Play.Text("Canvas/GameOver/Players/Player0/TextName"));
            Assert.Equal("12", Play.Text("Canvas/GameOver/Players/Player0/TextScore"));
            // The user info reply is set before the confirm tap that leads back to the Hall.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1250}"));
            s.Do("tap Canvas/GameOver GameOverDlg.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // Passes only if no engine error's stack trace mentions a Cita type.
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Cita"));
        }

        [Fact]
        public void TakenCardIsKeptAndBuildIsRefusedForRepeatOrTooFewCoins()
        {
            var s = Started(7, Member(7, "Ann", 0) + "," + Member(8, "Bob", 1));
            // Ann already has card 5 built, which the repeat-build check below depends on.
            GameServer.Deliver(Init(Seat(7, "Ann", 0, 2, "5"), Seat(8, "Bob", 1)));
            s.Do("wait 5");
            // The dialog panels are hidden until the code opens them.
            Assert.DoesNotContain(new[] { "SelectCard", "SelectCoinOrCardAction", "PreviewOrDestroyCard", "ImplementActionByHero", "PlayerAcitonHint", "UseCardSkillHint" },
                p => Play.Shown("Canvas/Panel" + p));
            // No 303 pick step here; the server assigns hero 2 to Ann directly.
            GameServer.Deliver(Play.Msg(304, "{\"userid\":7,\"heroid\":2,\"isLast\":false}"));
            s.Do("wait 4");
            GameServer.Deliver(Play.Msg(305, "{\"heroid\":2,\"timeout\":30}"));
            s.Do("wait 6", "tap " + Act + " Cita_PanelPlayerAction.OnClickedSelectCoinOrCard",
                "tap Canvas/PanelSelectCoinOrCardAction Cita_PanelSelectCoinOrCardAction.OnClickedPickCard");
            // Choosing cards instead of coins sends code 308, and the server answers with the two
            // drawn cards 20 and 21.
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("\"code\":308"));
            GameServer.Deliver(Play.Msg(308, "{\"userid\":7,\"cards\":[20,21]}"));
            s.Do("wait 1");
            Assert.True(Play.Shown(Two));
            // Confirming with no card chosen only shows a prompt; the next assertion checks that
            // nothing was sent.
            s.Do("tap " + Two + " Cita_PanelSelectCard.OnClickedConfirm");
            Assert.Contains("请选择一张卡牌！", Play.Messages());
            Assert.Empty(GameServer.TakeSent());
            // Index 1 of [20, 21] is card 21, so code 309 must carry cardid 21.
            s.Do("tap " + Two + " Cita_PanelSelectCard.OnClickedSelectCard 1", "tap " + Two + " Cita_PanelSelectCard.OnClickedConfirm");
            Assert.Contains("\\\"cardid\\\":21", GameServer.TakeSent().Single(m => m.Contains("\"code\":309")));
            GameServer.Deliver(Play.Msg(309, "{\"userid\":7,\"cardid\":21}"));
            s.Do("wait 2", "tap " + Act + " Cita_PanelPlayerAction.OnClickedBuild");
            // After the keep is confirmed and echoed, the card choice panel is closed.
            Assert.False(Play.Shown(Two));
            // Four starting cards plus the kept card 21 gives 5.
            Assert.Equal("5", Play.Text(P0 + "/textCardNum"));
            Assert.Contains("请选择需要建造的卡牌！", Play.Messages());
            // The hand is read back from the scene; the inline notes map indices 1, 2 and 3 to
            // cards 5, 9 and 12.
            var hand = Session(P0 + "/Content/Cards").GetComponentsInChildren<Cita_HandCard>();
            string Pick(int i) => "click " + Seated.PathOf(hand[i].transform);
            s.Do(Pick(1));   // card 5, already built
            s.Do("tap " + Act + " Cita_PanelPlayerAction.OnClickedBuild");
            Assert.Contains("您不能建造相同的建筑！", Play.Messages());
            // The earlier pick is clicked again before the next one, so each build attempt has a
            // single picked card.
            s.Do(Pick(1), Pick(2));   // card 9 costs 3, Ann has 2 coins
            s.Do("tap " + Act + " Cita_PanelPlayerAction.OnClickedBuild");
            Assert.Contains("金币不足，无法建造！", Play.Messages());
            // Neither refused build may reach the server.
            Assert.Empty(GameServer.TakeSent());
            s.Do(Pick(2), Pick(3));   // card 12 costs 1
            s.Do("tap " + Act + " Cita_PanelPlayerAction.OnClickedBuild");
            // Ann's 2 coins cover card 12's cost of 1, so this build is sent as code 310.
            Assert.Contains("\\\"cardid\\\":12", GameServer.TakeSent().Single(m => m.Contains("\"code\":310")));
        }

        [Fact]
        public void WarlordsPickIsNotKeptWhenTheDestroyViewOpensAgain()
        {
            var s = Started(7, Member(7, "Ann", 0) + "," + Member(8, "Bob", 1));
            // Bob has cards 12 and 5 built, so the destroy view has cards to show.
            GameServer.Deliver(Init(Seat(7, "Ann", 0), Seat(8, "Bob", 1, 2, "12,5")));
            s.Do("wait 5");
            GameServer.Deliver(Play.Msg(304, "{\"userid\":7,\"heroid\":8,\"isLast\":false}"));
            s.Do("wait 4");
            GameServer.Deliver(Play.Msg(305, "{\"heroid\":8,\"timeout\":30}"));
            const string Destroy = "tap Canvas/PanelPreviewOrDestroyCard Cita_PanelPreviewOrDestroyCard.";
            // Opening the destroy view takes the hero's second skill and then a tap on Bob's panel
            // (panel 3); the same steps run twice.
            string[] open = { "tap " + P0 + "/Content/Hero/Skill2 Cita_ButtonHeroSkill.OnPointerClick", "tap Canvas/PanelPlayers/PanelPlayer3 Cita_PanelPlayer.OnClickedPanelPlayer" };
            s.Do("wait 6"); s.Do(open);
            // Card 0 is picked and the view cancelled; the second opening below must start with
            // nothing picked.
            s.Do(Destroy + "Click_Card 0", Destroy + "Cancle_Destroy");
            s.Do(open); s.Do(Destroy + "Confirm_DestroyCard");          // nothing picked this time
            Assert.Contains("请选择需要摧毁的卡牌", Play.Messages());
            // No destroy request (311) may go out for the pick from the cancelled view.
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.Contains("\"code\":311"));
        }

        [Fact]
        public void BackAndFrontAsksToRecoverAndTheSyncRestoresTheTableAndThePlayersTurn()
        {
            var s = Started(7, Member(7, "Ann", 0) + "," + Member(8, "Bob", 1));
            GameServer.Deliver(Init(Seat(7, "Ann", 0), Seat(8, "Bob", 1)));
            // Losing and regaining focus must keep the Citadels scene and ask the server for a
            // recovery (code 112) with Ann's player id.
            s.Do("wait 5", "focus off", "wait 2", "focus", "wait 3");
            Assert.Equal("Citadels", SceneManager.GetActiveScene().name);
            Assert.Contains("\\\"playerid\\\":7", GameServer.TakeSent().Single(m => m.Contains("\"code\":112")));
            // Ann has 5 coins, cards 1 and 5 built and hero 2; Bob has 3 coins and hero 4.
            string ann = Seat(7, "Ann", 0, 5, "1,5").Replace("\"heroid\":0", "\"heroid\":2"), bob = Seat(8, "Bob", 1, 3).Replace("\"heroid\":0", "\"heroid\":4");
            // Code 100 recovery data: Ann is the current player with hero 2, Bob holds the crown,
            // hero 3 lies face up, and the round is 3.
            GameServer.Deliver(Play.Msg(100, "{\"userid\":7,\"gameRecoverData\":{\"currentPlayerId\":7,\"currentHeroId\":2,\"currentCrownPlayerID\":8,\"tableData\":" + Table.Replace("\"showHeroRoles\":[]", "\"showHeroRoles\":[3]")
                + ",\"playerDataList\":[" + ann + "," + bob + "],\"timeLeft\":20,\"nowMsgCode\":307,\"roundNum\":3}}"));
            s.Do("wait 2");
            // Coin counts come from the recovery data, not from the Seat default of 2.
            Assert.Equal("5", Play.Text(P0 + "/textCoinNum"));
            Assert.Equal("3", Play.Text("Canvas/PanelPlayers/PanelPlayer3/textCoinNum"));
            Assert.Equal(3, Cita_Game.Instance().roundNum);
            // Ann's turn resumes after taking income (pickNum 1 in the data: income still open), so the action panel is back.
            Assert.True(Session(Act).GetComponent<Cita_PanelPlayerAction>().btnCoinOrCard.interactable);
            // The face-up abandoned hero is greyed on the table; the next round's table holds none, so it is plain again.
            var hero3 = Session("Canvas/PanelTable/Content/Heros/Hero2").GetComponent<UnityEngine.UI.Image>();
            // Hero 3 sits in slot Hero2 because the roles start at 1, and it must be tinted while
            // listed as shown.
            Assert.NotEqual(Color.white, hero3.color);
            // A code 302 table message with an empty shown list must bring the tint back to white.
            GameServer.Deliver(Play.Msg(302, "{\"tableData\":" + Table + "}"));
            s.Do("wait 2");
            Assert.Equal(Color.white, hero3.color);
            Seated.NoErrorsIn("Cita_");
        }

        /// <summary>
        /// Finds a scene object by path through Host.Session.Find.
        /// </summary>
        static GameObject Session(string path) { return Host.Session.Find(path); }

        [Fact]
        public void AgainstTheComputerRunsFromDealToResult()
        {
            // A game against the computer starts from the Hall button with no room or server
            // messages.
            var s = Play.InHall(GameType.Citadels);
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 5");
            Assert.Equal("Citadels", SceneManager.GetActiveScene().name);
            // Player panel 2 holds a robot.
            Assert.Equal("机器人1号", Play.Text("Canvas/PanelPlayers/PanelPlayer2/textPlayerName"));
            // The player picks the first open hero, keeps the second of two drawn cards on the first turn and takes two
            // coins on the others; the robots play by their own rules.
            bool kept = false;
            // At most 1500 one-second steps, so a stalled game fails the test instead of hanging;
            // the loop ends when the result dialog appears.
            for (int t = 0; t < 1500 && GameObject.Find("Canvas/GameOver") == null; t++)
            {
                var sel = GameObject.Find(Sel);
                // Picks only while the pick panel shows the local player's own title, not while a
                // robot is choosing.
                if (sel != null && sel.GetComponent<Cita_PanelSelectedHero>().textTitle.text == "请选择一张身份卡")
                {
                    s.Do("tap " + Sel + " Cita_PanelSelectedHero.OnSelectedHero 0");
                    // Confirm is tapped only when the first hero slot has a confirm button.
                    if (GameObject.Find(Sel + "/Content/Heros/Hero0/Comfirm") != null) s.Do("tap " + Sel + " Cita_PanelSelectedHero.OnConfirm");
                }
                var act = GameObject.Find(Act);
                // Acts only on Ann's turn (userid 7).
                if (act != null && Cita_Game.Instance().GetCurrentUserid() == 7)
                {
                    // The first time income is open, the card path runs once: the empty confirm is
                    // refused, then the second card is kept and the hand grows by one.
                    if (!kept && act.GetComponent<Cita_PanelPlayerAction>().btnCoinOrCard.interactable)
                    {
                        int hand = int.Parse(Play.Text(P0 + "/textCardNum"));
                        s.Do("tap " + Act + " Cita_PanelPlayerAction.OnClickedSelectCoinOrCard", "tap Canvas/PanelSelectCoinOrCardAction Cita_PanelSelectCoinOrCardAction.OnClickedPickCard",
                            "tap " + Two + " Cita_PanelSelectCard.OnClickedConfirm");
                        Assert.Contains("请选择一张卡牌！", Play.Messages());
                        s.Do("tap " + Two + " Cita_PanelSelectCard.OnClickedSelectCard 1", "tap " + Two + " Cita_PanelSelectCard.OnClickedConfirm", "wait 2");
                        Assert.False(Play.Shown(Two));
                        Assert.Equal((hand + 1).ToString(), Play.Text(P0 + "/textCardNum"));
                        kept = true;
                    }
                    // On later turns, and on the first if income is still open, two coins are
                    // taken.
                    if (act.GetComponent<Cita_PanelPlayerAction>().btnCoinOrCard.interactable)
                        s.Do("tap " + Act + " Cita_PanelPlayerAction.OnClickedSelectCoinOrCard", "tap Canvas/PanelSelectCoinOrCardAction Cita_PanelSelectCoinOrCardAction.OnClickedPickCoin", "wait 2");
                    // The turn is always ended explicitly, whatever was taken.
                    s.Do("tap " + Act + " Cita_PanelPlayerAction.OnClickedActionComplete");
                }
                s.Do("wait 1");
            }
            Assert.True(kept);
            // The result dialog has four rows, for Ann and three robots.
            var names = Enumerable.Range(0, 4).Select(i => Play.Text("Canvas/GameOver/Players/Player" + i + "/TextName")).ToList();
            Assert.Contains("Ann", names);
            Assert.Contains("机器人3号", names);
            // An offline game must send nothing to the game server.
            Assert.Empty(GameServer.Sent);
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Cita"));
        }

        [Fact]
        public void TutorialStepsRunToTheEnd()
        {
            var s = Play.LoggedIn();
            s.Launch(GameType.Citadels);
            s.Do("wait 5");
            // Each child of GameGuide is one prompt; child 0 is not checked.
            Transform guide = Session("Canvas/GameGuide").transform;
            // Thirteen waits in the script; after each one the next prompt must be active.
            string[] taps = { "tap Canvas/PanelGuideNotice Cita_PanelGameGuideNotice.BtnConfirm", "wait 11",
                "tap " + Sel + " Cita_PanelSelectedHero.OnSelectedHero 0", "tap " + Sel + " Cita_PanelSelectedHero.OnConfirm", "wait 2",
                "tap " + Act + " Cita_PanelPlayerAction.OnClickedSelectCoinOrCard", "wait 1",
                "tap Canvas/PanelSelectCoinOrCardAction Cita_PanelSelectCoinOrCardAction.OnClickedPickCoin", "wait 2",
                "click " + P0 + "/Content/Cards/prefab_HandCard(Clone)", "wait 1",
                "tap " + Act + " Cita_PanelPlayerAction.OnClickedBuild", "wait 4",
                "tap " + P0 + "/Content/Hero/Skill1 Cita_ButtonHeroSkill.OnPointerClick", "wait 2",
                "tap " + P0 + "/Content/Hero/Skill2 Cita_ButtonHeroSkill.OnPointerClick", "wait 1",
                "tap Canvas/PanelPlayers/PanelPlayer2 Cita_PanelPlayer.OnClickedPanelPlayer", "wait 1",
                "tap Canvas/PanelPreviewOrDestroyCard Cita_PanelPreviewOrDestroyCard.Click_Card 0", "wait 1",
                "tap Canvas/PanelPreviewOrDestroyCard Cita_PanelPreviewOrDestroyCard.Confirm_DestroyCard", "wait 3",
                "tap " + Act + " Cita_PanelPlayerAction.OnClickedActionComplete", "wait 2",
                "tap Canvas/GameGuide Cita_GameGuide.OnStepFinish", "wait 2" };
            int step = 0;
            foreach (string t in taps)
            {
                s.Do(t);
                // `step` is incremented before GetChild, so the first wait checks child 1 and the
                // thirteenth checks child 13.
                if (t.StartsWith("wait")) Assert.True(guide.GetChild(++step).gameObject.activeSelf, "prompt " + step);
            }
            Assert.Equal(13, step);
            s.Do("wait 16");
            // Ann: builds worth 23, five types +3, seven built +2; seat 2 (first to seven) 20 + 4 + 2 = 26.
            Assert.Equal("Ann", Play.Text("Canvas/GameOver/Players/Player0/TextName"));
            Assert.Equal("28", Play.Text("Canvas/GameOver/Players/Player0/TextScore"));
        }

        [Fact]
        public void WatcherSeesTableAndReplayPlaysThroughTheHandler()
        {
            // Local id 7 is not among the members (9 and 8), so the session watches.
            var s = Started(7, Member(9, "Cy", 0) + "," + Member(8, "Bob", 1));
            GameServer.Deliver(Init(Seat(9, "Cy", 0), Seat(8, "Bob", 1)));
            s.Do("wait 5");
            GameServer.Deliver(Play.Msg(303, "{\"userid\":8,\"timeout\":30,\"isLast\":false}"));
            // The watcher taps the pick panel while Bob picks; nothing may be sent.
            s.Do("wait 3", "tap " + Sel + " Cita_PanelSelectedHero.OnSelectedHero 1", "tap " + Sel + " Cita_PanelSelectedHero.OnConfirm");
            Assert.Equal("Cy", Play.Text(P0 + "/textPlayerName"));
            // The title shows that someone else is choosing.
            Assert.Contains("正在选择身份", Play.Text(Sel + "/textTitle"));
            Assert.Empty(GameServer.TakeSent());
            // Unlike a player, a watcher may quit, and lands in the Hall.
            s.Do("tap Canvas/PanelTop Cita_PanelTop.OnClickedQuit", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);

            // The replay text is Play.Head() followed by one message per line: the start, Bob's
            // pick turn and his pick of hero 4.
            s.Replay("http://records/rec15.txt", Play.Head() + string.Join("\n", Init(Seat(7, "Ann", 0), Seat(8, "Bob", 1)),
                Play.Msg(303, "{\"userid\":8,\"timeout\":30,\"isLast\":false}"), Play.Msg(304, "{\"userid\":8,\"heroid\":4,\"isLast\":false}")));
            s.Do("wait 20");
            Assert.Equal("Bob", Play.Text("Canvas/PanelPlayers/PanelPlayer3/textPlayerName"));
            // After Bob picks hero 4, seven of the eight hero slots are left on the pick panel.
            Assert.Equal(7, Enumerable.Range(0, 8).Count(i => GameObject.Find(Sel + "/Content/Heros/Hero" + i) != null));
        }
    }
}
