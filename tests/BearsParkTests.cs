// BearsPark online from a hall room (the deal made by the game's own master, in the form the
// server sends it), against the computer, and a record's replay. No seat finished, speaking or
// offline before it is; the turn flag only on the turn seat.
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using XMPP;
using Xunit;

namespace Tests
{
    public class BearsParkTests
    {
        static string Toast(BearsPark_GameControl g) { return g.toast.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text; }

        static BearsPark_GameControl Game() { return GameObject.Find("Root").GetComponent<BearsPark_GameControl>(); }

        /// <summary>The player takes the first card of the hand and drags it onto the cell at INDEX of the own map (in the map bean's piece order).</summary>
        static BearsPark_CardControl DragCardOnto(Host.Session s, BearsPark_PlayerControl me, int index)
        {
            var laid = Object.FindObjectsOfType<BearsPark_CardControl>();
            s.Do("tap Root/view_mineCards/[0] BearsPark_CardUIControl.Btn_Click");
            var card = Object.FindObjectsOfType<BearsPark_CardControl>().Except(laid).Single();
            s.Do("drag " + Seated.PathOf(card.transform.Find("Shape")) + " " + Seated.PathOf(me.mapPiceControls[index].transform));
            return card;
        }

        /// <summary>Ann and Bob seated in a room for two, the game started and its maps and cards dealt as the server deals them.</summary>
        static BearsPark_GameControl Dealt(out Host.Session s)
        {
            s = Play.Started(GameType.BearsPark, CatanTests.Players, maxnum: 2);
            s.Do("wait 3");
            EngineLoop.Errors.Clear();
            var master = new BearsPark_Master { playerNum = 2 };
            master.InitGameData();
            GameServer.Deliver(Play.Msg(1, JsonMapper.ToJson(master.game)));
            GameServer.Deliver(Play.Msg(2, "[1,2]"));
            GameServer.Deliver(Play.Msg(3, "[1,1]"));
            s.Do("wait 6");
            return Game();
        }

        [Fact]
        public void CardDraggedOntoTheMapIsConfirmedAndSent()
        {
            Dealt(out Host.Session s);
            GameServer.Deliver(Play.Msg(4, "{\"code\":1,\"seatNum\":0}"));
            s.Do("wait 1");
            GameServer.TakeSent();
            var card = DragCardOnto(s, Game().players[0], 5);
            Assert.True(card.btn_Sure.activeSelf);
            Assert.Empty(GameServer.TakeSent());
            s.Do("click " + Seated.PathOf(card.btn_Sure.transform));
            string sent = GameServer.TakeSent().Single();
            Assert.Contains("\"code\":301", sent);
            Assert.Contains("\\\"cardType\\\":1,\\\"cardRotateIndex\\\":0,\\\"mapIndex\\\":0,\\\"mapType\\\":0,\\\"xy\\\":[1,-1]", sent);
        }

        [Fact]
        public void OnlineGameDealsMapsAndCardsTurnsAndEnds()
        {
            var game = Dealt(out Host.Session s);
            Assert.Equal("BearsPark", SceneManager.GetActiveScene().name);
            Assert.Equal(2, game.players.Count);
            Assert.Equal("Bob", game.players[1].nicknameLabel.text);
            Assert.All(game.players, p => Assert.Single(p.bean.finishedMaps));
            Assert.All(game.players, p => Assert.Single(p.bean.cards_wc));
            Assert.Equal(new[] { 1, 2 }, game.players.Select(p => p.bean.finishedMaps[0].type));
            Assert.DoesNotContain(game.players, p => p.flag_cover.activeInHierarchy || p.speakIcon.activeInHierarchy || p.offLineFlag.activeInHierarchy || p.turnFlag.activeInHierarchy);
            bool[] OnTurn() => game.players.SelectMany(p => new[] { p.turnFlag.activeInHierarchy, p.timeLabel.gameObject.activeInHierarchy }).ToArray();

            GameServer.Deliver(Play.Msg(4, "{\"code\":1,\"seatNum\":0}"));
            s.Do("wait 1");
            Assert.Equal("该你执行了", Toast(game));
            Assert.Equal(new[] { true, true, false, false }, OnTurn());   // the turn flag and countdown
            GameServer.Deliver(Play.Msg(4, "{\"code\":1,\"seatNum\":1}"));
            s.Do("wait 1");
            Assert.Equal("等待2号玩家执行", Toast(game));
            Assert.Equal(new[] { false, false, true, true }, OnTurn());

            GameServer.Deliver(Play.Msg(125, "{\"useTime\":\"75秒\",\"useStep\":4,\"players\":[{\"playerId\":8,\"nickname\":\"Bob\",\"score\":9,\"iswin\":1},{\"playerId\":7,\"nickname\":\"Ann\",\"score\":5,\"iswin\":0}]}"));
            s.Do("wait 2");
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("用时：1:15", over.transform.Find("TextTime").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Bob", over.transform.Find("Players/Player0/TextName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AIGameFromHallDealsAndTheComputerTakesItsTurns()
        {
            var s = Play.InHall(GameType.BearsPark, loginExtra: ",\"goods\":[\"skin0\"]");   // the worn skin
            EngineLoop.Errors.Clear();
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 1");
            var game = Game();
            var end = System.DateTime.UtcNow.AddSeconds(20);
            System.Func<bool> myTurn = () => Toast(game) == "该你执行了";
            // The deal: each seat gets its start map and a first card; then the first turn (a random seat).
            while (!myTurn() && !Toast(game).StartsWith("等待") && System.DateTime.UtcNow < end) { s.Do("wait 0.2"); System.Threading.Thread.Sleep(50); }
            Assert.All(game.players, p => Assert.Single(p.bean.finishedMaps));
            Assert.Contains(game.players, p => p.nicknameLabel.text == "Ann");
            Assert.Contains(game.players, p => p.nicknameLabel.text.StartsWith("机器人"));
            Assert.Single(game.players, p => p.turnFlag.activeInHierarchy);   // the first turn's seat
            Assert.DoesNotContain(new[] { "alert_exit", "btn_surrenderGame", "btn_jumpGuid" }, p => Play.Shown("Root/" + p));   // shown by the code when it asks
            if (!myTurn())
            {
                // The computer lays its cards by its own rules, then the turn comes to the player.
                var robot = game.players.First(p => p.bean.isrobot).bean;
                while (!myTurn() && System.DateTime.UtcNow < end) { s.Do("wait 0.2"); System.Threading.Thread.Sleep(50); }
                Assert.True(myTurn());
                Assert.NotEmpty(robot.finishedCards);
            }
            Assert.True(game.falg_Resource1.activeSelf);
            Assert.Equal(game.players.Select(p => !p.bean.isrobot), game.players.Select(p => p.turnFlag.activeInHierarchy));
            // A card dragged onto the own map and confirmed goes to the computer's judge, which lays it.
            var me = game.players.First(p => !p.bean.isrobot);
            var card = DragCardOnto(s, me, me.mapPiceControls.FindIndex(p => p.bean.actionType != 5));   // a cell the one-cell card may cover
            s.Do("click " + Seated.PathOf(card.btn_Sure.transform), "wait 2");
            Assert.Single(me.bean.finishedCards);
            Assert.DoesNotContain(game.players, p => p.flag_cover.activeInHierarchy || p.speakIcon.activeInHierarchy || p.offLineFlag.activeInHierarchy);
            // Leaving through the exit confirm stops the computer and returns to the hall.
            s.Do("tap Root BearsPark_GameControl.Btn_ExitGame_Click");
            Assert.True(Play.Shown("Root/alert_exit"));
            s.Do("tap Root BearsPark_GameControl.Btn_AlertExit_Sure_Click", "wait 1");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void RecordReplaysThroughTheSameHandler()
        {
            // The record holds the seats (Cid and Bob) and the game's messages.
            var s = Play.InHall(GameType.BearsPark);
            NetManager.Instance().userData.curRoomData.maxNum = 2;
            var master = new BearsPark_Master { playerNum = 2 };
            master.InitGameData();
            EngineLoop.Errors.Clear();
            GameServer.TakeSent();
            s.Replay("http://files.example/record/bp.rec", Play.Head(2, 30, CatanTests.Players.Replace("\"userid\":7", "\"userid\":9").Replace("Ann", "Cid"))
                + Play.Msg(1, JsonMapper.ToJson(master.game)) + "\n" + Play.Msg(2, "[3,4]") + "\n" + Play.Msg(3, "[1,1]") + "\n" + Play.Msg(4, "{\"code\":1,\"seatNum\":1}") + "\n");
            s.Do("wait 25");
            Assert.Equal("BearsPark", SceneManager.GetActiveScene().name);
            var game = Game();
            Assert.Equal("Cid", game.players[0].nicknameLabel.text);
            Assert.Equal(new[] { 3, 4 }, game.players.Select(p => p.bean.finishedMaps[0].type));
            Assert.All(game.players, p => Assert.Single(p.bean.cards_wc));
            Assert.Equal("等待2号玩家执行", Toast(game));
            Assert.NotNull(Object.FindObjectOfType<ReplayDlg>());
            Assert.Empty(GameServer.TakeSent());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TutorialFromTheFirstVisitRunsItsPagesToTheResult()
        {
            var s = Play.LoggedIn(loginExtra: ",\"goods\":[\"skin0\"]");
            s.Launch(GameType.BearsPark);          // the game tapped in the main panel: its first visit runs the tutorial
            s.Do("wait 3");
            var g = Game();
            bool Shows(string step) => g.guideView.transform.Find(step).gameObject.activeInHierarchy;
            string Choice(bool type3) => "tap " + Seated.PathOf(Object.FindObjectsOfType<BearsPark_CardChooseControl>().First(c => (c.bean.type == 3) == type3).transform) + " BearsPark_CardChooseControl.";
            Assert.True(Shows("Page0/Step0"));
            s.Do("tap Root BearsPark_GameControl.Btn_map_Click");            // not the pile the lesson points at
            Assert.True(Shows("Page0/Step0"));
            s.Do("tap Root BearsPark_GameControl.Btn_Card1_Click", "wait 1");
            Assert.True(Shows("Page0/Step1"));
            s.Do(Choice(false) + "Btn_Click");
            Assert.True(Shows("Page0/Step1"));
            s.Do(Choice(true) + "Btn_Click");
            Assert.True(Shows("Page0/Step2"));
            s.Do(Choice(true) + "Btn_ChooseBtn_Click", "wait 2");
            Assert.True(Shows("Page1/Step0"));
            // Page 1: the hand card turned to its place and laid, the rewards: a card, a map laid beside.
            BearsPark_CardControl card = null;
            string Held()
            {
                var laid = Object.FindObjectsOfType<BearsPark_CardControl>();
                s.Do("tap Root/view_mineCards/[0] BearsPark_CardUIControl.Btn_Click", "wait 1");
                card = Object.FindObjectsOfType<BearsPark_CardControl>().Except(laid).Single();
                return Seated.PathOf(card.transform.Find("Shape"));
            }
            string shape = Held();
            Assert.True(Shows("Page1/Step1"));
            Assert.False(card.btn_Sure.activeSelf);                 // the confirm shows once the card may be laid
            s.Do("drag " + shape + " " + shape, "wait 1");        // a tap turns the card
            Assert.True(Shows("Page1/Step2"));
            Assert.True(card.btn_Sure.activeSelf);
            s.Do("click " + Seated.PathOf(card.btn_Sure.transform), "wait 3");
            Assert.True(Shows("Page1/Step3"));
            s.Do("tap Root BearsPark_GameControl.Btn_Card1_Click", "wait 1");
            s.Do(Choice(true) + "Btn_Click");
            Assert.True(Shows("Page1/Step5"));
            s.Do(Choice(true) + "Btn_ChooseBtn_Click", "wait 2");
            Assert.True(Shows("Page1/Step6"));
            s.Do("tap Root BearsPark_GameControl.Btn_map_Click", "wait 1");
            Assert.True(Shows("Page1/Step7"));
            s.Do("tap " + Seated.PathOf(Object.FindObjectsOfType<BearsPark_MapChooseControl>().Single(m => m.mapIndex == 2).transform) + " BearsPark_MapChooseControl.Btn_Click");
            Assert.True(Shows("Page1/Step7"));
            var map = Object.FindObjectsOfType<BearsPark_MapChooseControl>().Single(m => m.mapIndex == 1);
            s.Do("tap " + Seated.PathOf(map.transform) + " BearsPark_MapChooseControl.Btn_Click");
            Assert.True(Shows("Page1/Step8"));
            s.Do("tap " + Seated.PathOf(map.transform) + " BearsPark_MapChooseControl.Btn_ChooseBtn_Click", "wait 3");
            Assert.True(Shows("Page1/Step9"));
            string side = "tap " + Seated.PathOf(g.players[1].maps[0].transform) + " BearsPark_MapControl.Btn_ChooseSide_Click ";
            s.Do(side + 1);                                              // not the side the lesson asks for
            Assert.True(Shows("Page1/Step9"));
            s.Do(side + 4, "wait 1");
            Assert.True(Shows("Page1/Step10"));
            s.Do("tap " + Seated.PathOf(g.players[1].maps[0].transform.parent.GetChild(1)) + " BearsPark_MapControl.Btn_Sure_Click", "wait 3");
            Assert.True(Shows("Page2/Step0"));
            // Page 2: the second card turned once and dragged beside the laid one, filling the start map: the result.
            shape = Held();
            Assert.True(Shows("Page2/Step1"));
            s.Do("drag " + shape + " " + shape, "wait 1");
            Assert.True(Shows("Page2/Step2"));
            s.Do("drag " + shape + " " + shape, "wait 1");        // turned once only
            Assert.Equal(1, card.bean.rotateIndex);
            var cell = g.players[1].mapPiceControls.First(p => p.bean.mapXy[0] == 3 && p.bean.mapXy[1] == 0);
            s.Do("drag " + shape + " " + Seated.PathOf(cell.transform), "wait 1");
            Assert.True(Shows("Page2/Step3"));
            s.Do("click " + Seated.PathOf(card.btn_Sure.transform), "wait 5");
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("Ann", over.transform.Find("Players/Player0/TextName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("86", over.transform.Find("Players/Player0/TextScore").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("BearsPark");
        }
    }
}
