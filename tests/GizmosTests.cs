// Gizmos online from a hall room, against the computer from the hall's AI game button, and
// a record's replay. Online no seat is covered before it finishes; the own skill box shows only the skills held.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using XMPP;
using Xunit;

namespace Tests
{
    public class GizmosTests
    {
        /// <summary>Runs frames, letting real time pass for the computer's threads, until the condition holds.</summary>
        static bool Until(Host.Session s, Func<bool> done, double seconds = 30)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < end) { s.Do("wait 0.2"); System.Threading.Thread.Sleep(50); }
            return done();
        }

        /// <summary>A tap on a ball the table offers.</summary>
        static string TakeABall()
        {
            return "tap " + Seated.PathOf(UnityEngine.Object.FindObjectsOfType<Gizmos_BallControl>().First(b => b.callback_click != null).transform) + " Gizmos_BallControl.Btn_Ball_Click";
        }

        [Fact]
        public void AIGameFromHallTakesABallAndTheComputerPlays()
        {
            var s = Play.InHall(GameType.Gizmos, loginExtra: ",\"goods\":[\"skin0\"]");   // the worn skin
            EngineLoop.Errors.Clear();
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 1");
            var g = GameObject.Find("Root").GetComponent<Gizmos_GameControl>();
            Gizmos_PlayerBean me = g.playerControls[g.meSeat].playerBean, robot = g.playerControls[1 - g.meSeat].playerBean;
            Assert.Equal("Ann", g.playerControls[g.meSeat].label_nickname.text);
            // The panels and alerts are hidden until the code opens them: a tap on the computer's head opens its board, without the build button.
            Assert.DoesNotContain(new[] { "chooseCardControl", "searchCardsControl", "payBallsControl", "showCardsBoardControl", "alertView_exit", "alertView_surrender" }, p => Play.Shown("Root/" + p));
            s.Do("tap " + Seated.PathOf(g.playerControls[1 - g.meSeat].transform) + " Gizmos_PlayerControl.Btn_ShowOrderCards_Click");
            Assert.True(Play.Shown("Root/showCardsBoardControl"));
            Assert.False(Play.Shown("Root/showCardsBoardControl/Btn_Build"));
            s.Do("tap Root/showCardsBoardControl Gizmos_ShowCardsBoardControl.Btn_Close_Click");

            // Whoever starts, the turn comes to the player: take a ball from the table and finish.
            Assert.True(Until(s, () => g.turnSeat == g.meSeat && g.playerActionState == 1));
            Assert.Equal("该你执行了", g.toast.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
            s.Do(TakeABall());
            Assert.True(Until(s, () => me.BallNum == 1, 5));
            Func<string> robotState = () => robot.BallNum + "/" + robot.CardNum + "/" + robot.wantCards.Count;
            string robotBefore = robotState();
            s.Do("tap Root Gizmos_GameControl.Btn_FinishAction_Click");
            // The computer takes its turn by its own rules, and the turn comes back.
            Assert.True(Until(s, () => g.turnSeat == g.meSeat && g.playerActionState == 1));
            Assert.NotEqual(robotBefore, robotState()); // it took a ball, built or ordered a card
            // Leaving through the exit confirm stops the computer and returns to the hall.
            s.Do("click " + Seated.PathOf(g.btn_eixtGame.transform));
            Assert.True(Play.Shown("Root/alertView_exit"));
            s.Do("click " + Seated.PathOf(g.btn_sureEixtGame.transform), "wait 1");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void OnlineGameDealsTableTakesABallAndEnds()
        {
            var s = Play.Started(GameType.Gizmos, CatanTests.Players, maxnum: 2);
            s.Do("wait 3");
            Assert.Equal("Gizmos", SceneManager.GetActiveScene().name);
            EngineLoop.Errors.Clear();
            GameServer.TakeSent();
            var g = GameObject.Find("Root").GetComponent<Gizmos_GameControl>();
            Assert.Equal(0, g.meSeat);
            Assert.Equal("Bob", g.playerControls[1].label_nickname.text);

            // The deal: the decks unshuffled (a row takes its deck's last cards: level 1 ids 33-36, two blue then two
            // yellow, level 2 ids 70-72), a full-colour card on the level-3 deck's top, a box of yellow balls.
            var d = new Gizmos_Datas();
            Gizmos_CardBean full = d.cards3.Find(c => c.color == 5);
            d.cards3.Remove(full); d.cards3.Add(full);
            GameServer.Deliver(Play.Msg(1, LitJson.JsonMapper.ToJson(new Gizmos_GameDataBean { cards1 = d.cards1, cards2 = d.cards2, cards3 = d.cards3, boxBalls = Enumerable.Repeat(3, 52).ToList() })));
            s.Do("wait 4");
            // Rows of 4, 3 and 2 face-up cards over the three decks, and six balls on the table.
            var faceUp = UnityEngine.Object.FindObjectsOfType<Gizmos_CardControl>().Where(c => c.cardFrom < 4).GroupBy(c => c.cardFrom).OrderBy(r => r.Key);
            Assert.Equal(new[] { 4, 3, 2 }, faceUp.Select(r => r.Count()));
            Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<Gizmos_BallControl>().Length);
            // A card shows one star a point of score, the full-colour one its mark (slot 8); none is lit before a turn.
            string Stars(Gizmos_CardControl c) => string.Concat(c.stars.Select(x => x.activeInHierarchy ? "*" : "."));
            Assert.All(faceUp.First(), c => Assert.Equal("*........", Stars(c)));
            Assert.Equal("........*", Stars(faceUp.Last().Single(c => c.cardBean.id == full.id)));
            Func<int[]> lit = () => UnityEngine.Object.FindObjectsOfType<Gizmos_CardControl>().Where(c => c.bg_hightlight.activeInHierarchy).Select(c => c.cardBean.id).OrderBy(i => i).ToArray();
            Assert.Empty(lit());
            // Only the face-up cards show their price badge; the decks lie face down.
            Assert.All(UnityEngine.Object.FindObjectsOfType<Gizmos_CardControl>(), c => Assert.Equal(c.cardFrom < 4, c.numImage.gameObject.activeInHierarchy));
            // No seat is covered, speaking or on turn; the start cards dealt, the own skill box shows the one skill held and its count.
            Assert.DoesNotContain(g.playerControls, p => p.flag_cover.activeInHierarchy || p.flag_speaking.activeInHierarchy || p.flag_turn.activeInHierarchy);
            GameServer.Deliver(Play.Msg(2, LitJson.JsonMapper.ToJson(d.cardsStart.GetRange(0, 2))));
            s.Do("wait 2");
            var skills = g.transform_skills.SelectMany(r => r.Cast<Transform>()).Select(k => k.GetComponent<Gizmos_SkillControl>()).ToList();
            Assert.Equal(new[] { 1, 1 }, new[] { skills.Count(k => k.transform.GetChild(1).gameObject.activeInHierarchy), skills.Count(k => k.numImage.gameObject.activeInHierarchy) });
            Assert.False(g.btn_skillBox.gameObject.activeInHierarchy);   // no more types to expand to
            GameServer.Deliver(Play.Msg(3, "0"));
            s.Do("wait 1");
            Assert.Equal("该你执行了", g.toast.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
            s.Do(TakeABall(), "wait 1");
            var action = GameServer.TakeSent().Single();
            Assert.Contains("\\\"actionType\\\":1", action);
            Assert.Equal(1, g.playerControls[0].playerBean.BallNum);
            // One ball a turn: a second one is refused and nothing more is sent.
            s.Do(TakeABall(), "wait 1");
            Assert.Empty(GameServer.TakeSent());
            Assert.Equal(1, g.playerControls[0].playerBean.BallNum);
            // Bob orders the level-2 row's first card (id 72, 3 points): his board, opened from his head, shows its three stars, unlit.
            s.Do("tap Root Gizmos_GameControl.Btn_FinishAction_Click");
            GameServer.Deliver(Play.Msg(3, "1"));
            GameServer.Deliver(Play.Msg(4, "{\"playerSeat\":1,\"actionType\":3,\"cardFrom\":2,\"cardIndex\":0}"));
            s.Do("wait 3", "tap " + Seated.PathOf(g.playerControls[1].transform) + " Gizmos_PlayerControl.Btn_ShowOrderCards_Click");
            Gizmos_CardControl onBoard = g.showCardsBoardControl.parentView.GetComponentsInChildren<Gizmos_CardControl>().Single();
            Assert.Equal("***......", Stars(onBoard));
            Assert.False(onBoard.bg_hightlight.activeInHierarchy);
            Assert.DoesNotContain(g.playerControls, p => p.flag_cover.activeInHierarchy);
            // The player's next turn, a yellow ball held: only the yellow level-1 cards can be built, and only they are lit.
            GameServer.Deliver(Play.Msg(3, "0"));
            s.Do("wait 1");
            Assert.Equal(new[] { 35, 36 }, lit());
            // Back in the game after a drop: a level-1 slot the deck left empty stays empty, and the row's later cards show.
            var rows = new System.Collections.Generic.List<Gizmos_CardBean>();
            GameServer.Deliver(Play.Msg(100, LitJson.JsonMapper.ToJson(new Gizmos_RecoverDataBean { playerId = 7, cards1 = rows, cards2 = rows, cards3 = rows,
                cards1_show = new System.Collections.Generic.List<Gizmos_CardBean> { d.cards1[0], null, d.cards1[1], d.cards1[2] }, cards2_show = rows, cards3_show = rows,
                boxBalls = new System.Collections.Generic.List<int>(), showBalls = new System.Collections.Generic.List<int>(), playersData = g.playerControls.Take(2).Select(p => p.playerBean).ToList() })));
            s.Do("wait 1");
            Assert.Equal(new[] { 0, 2, 3 }, UnityEngine.Object.FindObjectsOfType<Gizmos_CardControl>().Where(c => c.cardFrom == 1 && d.cards1.Take(3).Any(x => x.id == c.cardBean.id)).Select(c => c.showCardIndex).OrderBy(i => i));

            GameServer.Deliver(Play.Msg(125, "{\"useTime\":75,\"useStep\":6,\"players\":[{\"playerId\":8,\"nickname\":\"Bob\",\"score\":12,\"skinUrlList\":[\"s8\"]},{\"playerId\":7,\"nickname\":\"Ann\",\"score\":7,\"skinUrlList\":[\"s7\"]}]}"));
            s.Do("wait 2");
            var over = UnityEngine.Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("Bob", over.transform.Find("Players/Player0/TextName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("12", over.transform.Find("Players/Player0/TextScore").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void RecordReplaysFromTheRecordsPageWithNoRoom()
        {
            // The record's head seats Cid and Bob; a 101 after it (the seats again) still lets the game's messages play.
            var s = Play.InHall(GameType.Gizmos);
            string seats = CatanTests.Players.Replace("\"userid\":7", "\"userid\":9").Replace("Ann", "Cid");
            var deal = new System.Collections.Generic.List<string>();
            new Gizmos_Master { callback_SendMsg = deal.Add, needDestroy = true }.StartMaster(new System.Collections.Generic.List<AlvaraBasePlayerBean> { new AlvaraBasePlayerBean { playerId = 9, seatNum = 0 }, new AlvaraBasePlayerBean { playerId = 8, seatNum = 1 } });
            EngineLoop.Errors.Clear();
            GameServer.TakeSent();
            s.Replay("http://files.example/record/giz.rec", Play.Head(2, 30, seats) + Play.Msg(101, seats) + "\n" + deal[0] + "\n" + Play.Msg(3, "1") + "\n"
                + Play.Msg(125, "{\"useTime\":75,\"useStep\":6,\"players\":[{\"playerId\":8,\"nickname\":\"Bob\",\"score\":12,\"skinUrlList\":[\"s8\"]},{\"playerId\":9,\"nickname\":\"Cid\",\"score\":7,\"skinUrlList\":[\"s7\"]}]}") + "\n");
            s.Do("wait 20");
            Assert.Equal("Gizmos", SceneManager.GetActiveScene().name);
            var g = GameObject.Find("Root").GetComponent<Gizmos_GameControl>();
            Assert.Equal(-1, g.meSeat);
            Assert.Equal(new[] { "Cid", "Bob" }, g.playerControls.Take(2).Select(p => p.label_nickname.text));
            Assert.Equal(9, UnityEngine.Object.FindObjectsOfType<Gizmos_CardControl>().Count(c => c.cardFrom < 4));
            Assert.Equal(1, g.turnSeat);
            Assert.Equal("Bob", UnityEngine.Object.FindObjectOfType<GameOverDlg>().transform.Find("Players/Player0/TextName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(GameServer.TakeSent());
            Assert.Empty(EngineLoop.Errors);
        }
    
        [Fact]
        public void TutorialFromTheFirstVisitRunsItsPagesToTheResult()
        {
            var s = Play.LoggedIn(loginExtra: ",\"goods\":[\"skin0\"]");
            s.Launch(GameType.Gizmos);          // the game tapped in the main panel: its first visit runs the tutorial
            s.Do("wait 3");
            var g = GameObject.Find("Root").GetComponent<Gizmos_GameControl>();
            bool Shows(string step) => g.guideView.transform.Find(step).gameObject.activeInHierarchy;
            string Card(int from, int slot = 0) => "tap " + Seated.PathOf(UnityEngine.Object.FindObjectsOfType<Gizmos_CardControl>().First(c => c.cardFrom == from && c.showCardIndex == slot).transform) + " Gizmos_CardControl.Btn_Card_Click";
            const string Next = "tap Root Gizmos_GameControl.Btn_GuideContinue_Click";
            Assert.True(Shows("Page0/Step0"));
            s.Do(Next);
            Assert.True(Shows("Page0/Step1"));
            s.Do(Card(1));                                   // not the deck the lesson points at
            Assert.True(Shows("Page0/Step1"));
            s.Do(Card(6), "wait 1");
            Assert.True(Shows("Page0/Step2"));
            s.Do(Next, "tap Root/searchCardsControl Gizmos_SearchCardsControl.Btn_Close_Click");
            Assert.True(Shows("Page0/Step3"));
            s.Do(TakeABall(), "wait 0.5");
            Assert.Equal(1, g.playerControls[0].playerBean.BallNum);
            s.Do("wait 2");
            Assert.True(Shows("Page1/Step0"));
            s.Do(Next);
            Assert.True(Shows("Page1/Step1"));
            s.Do(Card(3, 1));                                   // not the card the lesson points at
            Assert.True(Shows("Page1/Step1"));
            s.Do(Card(3, 0), "wait 1");
            Assert.True(Shows("Page1/Step2"));
            s.Do("tap Root/chooseCardControl Gizmos_ChooseCardControl.Btn_Build_Click", "wait 1");
            const string Pay = "tap Root/payBallsControl Gizmos_PayBallsControl.";
            s.Do(Pay + "Btn_Change_Click 0");                    // not the change the lesson asks for
            Assert.True(Shows("Page1/Step2"));
            s.Do(Pay + "Btn_Change_Click 1", Pay + "Btn_ChooseBall_Click 1", Pay + "Btn_Double_Click 2");
            Assert.True(Shows("Page1/Step5"));
            s.Do(Pay + "Btn_Build_Click", "wait 3");           // the card built: the lesson's result
            var over = UnityEngine.Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("Ann", over.transform.Find("Players/Player0/TextName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(4, g.playerControls[0].playerBean.CardNum);   // the start card, the two exchange cards and the one built
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Gizmos");
        }
    }
}
