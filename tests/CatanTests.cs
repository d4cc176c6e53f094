// Catan (CatanIsland) online from a hall room, against the computer, and replay (from the records page); online bank trade and discard picks;
// an online discard waits for the server, the road card, the computer game's cards, the scene's hidden toasts and flags; another seat's bank card.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using XMPP;
using Xunit;
using CatanIsland;

namespace Tests
{
    public class CatanTests
    {
        internal const string Players = "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true,\"skinurl\":[\"s7\"]},"
            + "{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true,\"skinurl\":[\"s8\"]}]}";

        // 19 tiles: tile 9 is the desert (resource 0, no number), the rest wood..stone with numbers 2-12 but 7.
        static string Map()
        {
            return "{\"resourceAndIndex\":[" + string.Join(",", Enumerable.Range(0, 19).Select(i => "{\"hexagonIndex\":" + i
                + ",\"hexagonResource\":" + (i == 9 ? 0 : 1 + i % 5) + ",\"diceResourceNum\":" + (i == 9 ? 0 : new[] { 2, 3, 4, 5, 6, 8, 9, 10, 11, 12 }[i % 10]) + "}")) + "]}";
        }

        static GameControl Game() { return GameObject.Find("Root").GetComponent<GameControl>(); }

        /// <summary>The prompt on screen (its panel shown), else "".</summary>
        static string Toast() { return Play.Shown("Root/toastView/text_toast") ? Play.Text("Root/toastView/text_toast") : ""; }

        static Host.Session Started()
        {
            var s = Play.Started(GameType.CatanIsland, Players);
            s.Do("wait 3");
            GameServer.TakeSent();
            EngineLoop.Errors.Clear();
            return s;
        }

        [Fact]
        public void OnlineGameSeatsPlayersShowsMapTakesTurnAndEnds()
        {
            var s = Started();
            Assert.Equal("CatanIsland", SceneManager.GetActiveScene().name);
            GameControl game = Game();
            Assert.Equal(0, game.meSeat);
            Assert.DoesNotContain(new[] { "Root/RobToast", "Root/RoadFlag", "Root/RiderFlag", "Root/toast", "Root/toastView/text_toast" }, Play.Shown);
            Assert.Equal("Bob", game.playerControls[1].nicknameLabel.text);
            Play.GiftFlies(s, "tap Root/PlayersLayer/Player1 CatanPlayerControl.ClickPlayer", "Root/Canvas/ImageGift");

            GameServer.Deliver(Play.Msg(201, Map()));
            s.Do("wait 2");
            Assert.All(game.Pices, p => Assert.Equal(1, p.childCount));
            Assert.Equal(9, game.RobberPosition);
            Assert.Equal(0, game.Nums[9].childCount);

            GameServer.Deliver(Play.Msg(202, "{\"nextPlayerId\":7,\"nextSeatNum\":0,\"actionType\":1,\"leftTime\":30}"));
            s.Do("wait 1");
            Assert.Equal("请点击放置建筑!", Toast());
            s.Do("tap Root/BuildsLayer/Build10 BuildControl.ClickBuild", "tap Root GameControl.Btn_Sure_Click", "wait 2");
            var sent = GameServer.TakeSent().Single();
            Assert.Contains("\"code\":301", sent);
            Assert.Contains("\\\"actionType\\\":1", sent);
            Assert.Contains("\\\"position\\\":10", sent);
            Assert.Equal(1, game.playerControls[0].Builded1Num);

            // Bob's village and turn: his build shows on the board.
            GameServer.Deliver(Play.Msg(203, "{\"playerId\":8,\"seatNum\":1,\"actionType\":1,\"position\":30}"));
            GameServer.Deliver(Play.Msg(202, "{\"nextPlayerId\":8,\"nextSeatNum\":1,\"actionType\":2,\"leftTime\":30}"));
            s.Do("wait 3");
            Assert.Equal(1, game.buildControls[30].playerSeat);
            Assert.Equal("等待2号玩家修建道路", Toast());

            GameServer.Deliver(Play.Msg(206, "{\"surrenderPlayerId\":0,\"winnerId\":7,\"gamecosttime\":60,\"gameround\":3,\"playerlist\":[{\"playerId\":7,\"score\":10,\"addGold\":5,\"addStanding\":2,\"addExp\":1},{\"playerId\":8,\"score\":4,\"addGold\":-5,\"addStanding\":-2,\"addExp\":1}]}"));
            s.Do("wait 8");
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("Ann", over.transform.Find("Players/Player0/TextName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("4", over.transform.Find("Players/Player1/TextScore").GetComponent<UnityEngine.UI.Text>().text);
            s.Do("tap " + Seated.PathOf(over.transform) + " GameOverDlg.OnClick_Confirm", "wait 2");
            Assert.NotEmpty(WebServerStandIn.WebServer.RequestsTo("QueryUserInfoService"));
            Assert.Empty(EngineLoop.Errors);
        }
    
        /// <summary>The player's part in a game on the device, by the taps the prompts on screen ask for: a discard
        /// picked from the counts shown, a lit spot, road or tile then the confirm, the dice, else the end of the turn. With CARDS the player
        /// settles where sheep, rice and stone (a card's cost) come most often.</summary>
        static void Act(Host.Session s, GameControl g, bool cards = false)
        {
            if (g.chooseResourceControl.gameObject.activeSelf)
            {
                int left = int.Parse(Play.Text("Root/chooseResourceControl/text_info").Replace("请弃掉", "").Replace("张资源", ""));
                string[] labels = { "woodLabel", "brickLabel", "sheepLabel", "riceLabel", "stoneLabel" };
                for (int k = 1; k <= 5; k++)
                    for (int n = int.Parse(Play.Text("Root/" + labels[k - 1])); n > 0 && left > 0; n--, left--)
                        s.Do("tap Root/chooseResourceControl ViewChooseResourcesControl.ResourceClick " + k);
                s.Do("tap Root/chooseResourceControl ViewChooseResourcesControl.Btn_sure_Click");
                return;
            }
            if (g.turnSeat != g.meSeat) return;
            var build = g.buildControls.Where(x => x.HightlightTagControl.gameObject.activeSelf && x.clickType != 0)
                .OrderByDescending(x => cards && x.clickType == 1 ? x.piceCoontrols.Where(p => p.resourceType >= 3).Sum(p => 6 - System.Math.Abs(7 - p.num)) : 0).FirstOrDefault();
            var road = g.roadControls.FirstOrDefault(x => x.HightlightTagControl.gameObject.activeSelf);
            var pice = g.piceCoontrols.FirstOrDefault(x => x.HightlightTagControl.gameObject.activeSelf);
            if (build != null) s.Do("tap Root/BuildsLayer/" + build.name + " BuildControl.ClickBuild", "tap Root GameControl.Btn_Sure_Click");
            else if (road != null) s.Do("tap Root/RoadsLayer/" + road.name + " RoadControl.ClickRoad", "tap Root GameControl.Btn_Sure_Click");
            else if (pice != null) s.Do("tap Root/ResourcesLayer/" + pice.name + " PiceCoontrol.ClickPice", "tap Root GameControl.Btn_Sure_Click");
            else if (Toast() == "请投骰子" && g.Btn_Dice.gameObject.activeSelf && g.Btn_Dice.interactable) s.Do("tap Root GameControl.Btn_Dice_Click");
            else if (g.Btn_FinishAction.gameObject.activeSelf && g.Btn_FinishAction.interactable) s.Do("tap Root GameControl.Btn_FinishAction_Click");
        }

        [Fact]
        public void AIGameFromHallRunsSetupAndTurnsWithComputerPlayers()
        {
            var s = Play.InHall(GameType.CatanIsland);
            // A fixed deal and dice.
            UnityEngine.Random.InitState(55);
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3");
            EngineLoop.Errors.Clear();
            GameControl g = Game();
            Assert.Equal(3, g.playerControls.Count);
            Assert.Equal("机器人" + ((g.meSeat + 1) % 3 + 1) + "号", g.playerControls[(g.meSeat + 1) % 3].nicknameLabel.text);
            int myDice = 0, rounds = 0;
            var tops = new System.Collections.Generic.List<int>();   // the deck's top card at each of the player's purchases
            for (int t = 0; t < 300 && (rounds < 3 || tops.Count < 3); t++)
            {
                bool dice = g.turnSeat == g.meSeat && g.text_toast.text == "请投骰子" && g.Btn_Dice.interactable;
                if (myDice > 0 && g.turnSeat == g.meSeat && Toast() == "" && g.Btn_BuyCard.interactable && g.Btn_FinishAction.interactable)
                {
                    tops.Add(g.gameCards[0]);
                    s.Do("tap Root GameControl.Btn_BuyCard_Click", "tap Root GameControl.Btn_Sure_Click", "wait 4");
                }
                else Act(s, g, true);
                if (dice && !g.Btn_Dice.interactable) myDice++;
                if (dice && myDice > rounds) rounds = myDice;
                s.Do("wait 0.5");
            }
            // Every seat placed its two setup villages and roads; the turn went round the table three times.
            Assert.All(g.playerControls, p => Assert.True(p.Builded1Num + p.Builded2Num >= 2 && p.RoadedNum >= 2));
            Assert.Equal(3, rounds);
            // Each card bought is the one then on top of the deck (not one kind); the deck's count shows what is left.
            Assert.Equal(tops, g.playerControls[g.meSeat].cards.Select(c => c.cardType));
            Assert.True(tops.Distinct().Count() > 1);
            Assert.Equal(g.gameCards.Count.ToString(), Play.Text("Root/CardsNum"));

            // Next turn the bank card played opens the bank, the turn's controls back.
            for (int t = 0; t < 100 && !(g.Btn_FinishAction.interactable && g.playerControls[g.meSeat].cards.Any(c => c.cardType == 1 && c.canUse)); t++)
            { Act(s, g, true); s.Do("wait 0.5"); }
            int bank = g.playerControls[g.meSeat].cards.FindIndex(c => c.cardType == 1);
            s.Do("tap Root GameControl.Btn_UseCards_Click", "click Root/useCardControl/cardsLayer/" + bank, "tap Root/useCardControl ViewUseCardControl.Btn_sure_Click", "wait 2");
            Assert.True(Play.Shown("Root/buyResourceControl"));
            Assert.True(g.Btn_FinishAction.interactable && g.Btn_UseCards.interactable && g.Btn_Bank.interactable);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>The card counts the seats' panels show ("资源 N").</summary>
        static int[] Counts(GameControl g)
        {
            return Enumerable.Range(0, g.playerControls.Count).Select(i => Play.Text("Root/PlayersLayer/Player" + i + "/resourceLabel"))
                .Select(t => t.Length > 3 ? int.Parse(t.Substring(3)) : 0).ToArray();
        }

        /// <summary>A game against the computer from the Hall (S in it) on a fixed deal and dice (SEED), played until the player's roll
        /// comes up 7 while a computer player shows more than seven cards: the counts shown before that roll (null if none came).</summary>
        static int[] PlayToASevenWithAComputerOverSeven(Host.Session s, int seed, out GameControl g)
        {
            UnityEngine.Random.InitState(seed);
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3");
            g = Game();
            EngineLoop.Errors.Clear();
            for (int t = 0; t < 700; t++)
            {
                bool dice = g.turnSeat == g.meSeat && Toast() == "请投骰子" && g.Btn_Dice.gameObject.activeSelf && g.Btn_Dice.interactable;
                int[] shown = Counts(g);
                int me = g.meSeat;
                Act(s, g);
                if (dice && shown.Where((n, i) => i != me).Any(n => n > 7))
                {
                    s.Do("wait 3");
                    if (Toast() == "请弃资源!" || Toast() == "请点击放置强盗") return shown;
                }
                s.Do("wait 0.5");
            }
            return null;
        }

        [Fact]
        public void ComputerOverSevenCardsDiscardsHalfOnceThenRobberStepFollows()
        {
            var s = Play.InHall(GameType.CatanIsland);
            // On this deal the player's roll comes up 7 while a computer shows 11 cards (and the player 9).
            int[] before = PlayToASevenWithAComputerOverSeven(s, 73, out GameControl g);
            Assert.NotNull(before);
            // The player, over seven too, is asked to discard half once the computer's cards have gone; then the robber step follows.
            s.Do("wait 5");
            if (Toast() == "请弃资源!") { Act(s, g); s.Do("wait 5"); }
            int[] after = Counts(g);
            // Each seat over seven, the computer's and the player's, gave up half its cards once.
            Assert.Equal(before.Select(n => n > 7 ? n - n / 2 : n), after);
            Assert.Equal("请点击放置强盗", Toast());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void RecordFromTheRecordsPageSeatsItsPlayersAndPlaysToTheResult()
        {
            // No room joined: the record's head gives the two seats (Cid and Bob) and the turn time.
            var s = Play.InHall(GameType.CatanIsland);
            string others = Players.Replace("\"userid\":7", "\"userid\":9").Replace("Ann", "Cid");
            EngineLoop.Errors.Clear();
            s.Replay("http://files.example/record/catan1.rec", Play.Head(2, 30, others) + string.Join("\n", Play.Msg(201, Map()),
                Play.Msg(203, "{\"playerId\":8,\"seatNum\":1,\"actionType\":1,\"position\":30}"),
                Play.Msg(202, "{\"nextPlayerId\":9,\"nextSeatNum\":0,\"actionType\":1,\"leftTime\":30}"),
                Play.Msg(206, "{\"surrenderPlayerId\":0,\"winnerId\":9,\"gamecosttime\":60,\"gameround\":3,\"playerlist\":[{\"playerId\":9,\"score\":10},{\"playerId\":8,\"score\":4}]}")));
            // The prompt stands from about 10 s to 13 s into the replay: it is read in the middle.
            s.Do("wait 11.5");
            GameControl game = Game();
            Assert.Equal(-1, game.meSeat);
            Assert.Equal(new[] { "Cid", "Bob" }, game.playerControls.Select(p => p.nicknameLabel.text));
            Assert.Equal(1, game.buildControls[30].playerSeat);
            Assert.Equal("等待1号玩家放置建筑", Toast());
            s.Do("wait 16.5");
            Assert.Equal("Cid", Play.Text("Root/Canvas/GameOver/Players/Player0/TextName"));
            Assert.Empty(GameServer.TakeSent());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void OnlineResultShowsTheServersTimeAndRound()
        {
            var s = Started();
            GameServer.Deliver(Play.Msg(201, Map()));
            GameServer.Deliver(Play.Msg(202, "{\"nextPlayerId\":8,\"nextSeatNum\":1,\"actionType\":1,\"leftTime\":30}"));
            s.Do("wait 3");
            GameServer.Deliver(Play.Msg(206, "{\"surrenderPlayerId\":0,\"winnerId\":8,\"gamecosttime\":754,\"gameround\":12,\"playerlist\":[{\"playerId\":8,\"score\":10},{\"playerId\":7,\"score\":4}]}"));
            s.Do("wait 8");
            Assert.Equal("回合：12", Play.Text("Root/Canvas/GameOver/TextRound"));
            Assert.Equal("用时：12:34", Play.Text("Root/Canvas/GameOver/TextTime"));
        }

        [Fact]
        public void OnlineBoughtScoreCardFliesToThePlayerAndTheDeckShrinks()
        {
            var s = Started();
            s.Do("server " + Play.Msg(201, Map()), "wait 2");
            // The server deals Ann a score card (kind 7 of the nine): its face flies in, the deck counter drops.
            s.Do("server " + Play.Msg(203, "{\"playerId\":7,\"seatNum\":0,\"actionType\":8,\"cardIndex\":7}"), "wait 3");
            Assert.Equal("24", Play.Text("Root/CardsNum"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>Seat SEAT's part of a snapshot: player ID holding RES (one entry a card), its two villages and roads, its CARDS.</summary>
        static string Seat(int id, int seat, string res, string villages, string roads, string cards = "")
        {
            return "{\"playerId\":" + id + ",\"seatNum\":" + seat + ",\"score\":2,\"resource\":[" + res + "],\"village\":[" + villages + "],\"road\":[" + roads + "],\"cards\":[" + cards + "]}";
        }

        [Fact]
        public void OnlineBankTradeShowsCountsEnablesConfirmOncePickedAndDiscardShowsPicks()
        {
            var s = Started();
            string buy = "Root/buyResourceControl", choose = "Root/chooseResourceControl";
            // The server's snapshot: Ann's turn to act, with 5 wood, 2 sheep and 4 stone.
            string map = Map();
            s.Do("server " + Play.Msg(100, "{\"playerId\":7,\"currentSeatNum\":0,\"actionType\":16,\"robberStay\":9,\"cardsNum\":25,\"hexagonInfo\":"
                + map.Substring(map.IndexOf('[')).TrimEnd('}') + ",\"playerTableInfos\":[" + Seat(7, 0, "1,1,1,1,1,3,3,5,5,5,5", "12,14", "12,15", "{\"cardType\":2,\"canUse\":true}") + ","
                + Seat(8, 1, "2,2,2,4,4,4,1,3,5", "30,40", "36,51", "{\"cardType\":3,\"canUse\":true},{\"cardType\":1,\"canUse\":true}") + "]}"), "wait 2", "tap Root GameControl.Btn_Bank_Click");
            Assert.Equal(new[] { "5", "0", "2", "0", "4" }, new[] { "Wood", "Brick", "Sheep", "Rice", "Stone" }.Select(r => Play.Text(buy + "/Btn_Copys/" + r + "/Count")));
            Assert.Equal("count5", Host.Session.Find(buy + "/Btn_Copys/Wood/Digits/[0]").GetComponent<UnityEngine.UI.Image>().sprite.name);
            // 4 wood paid: the own count drops to 1, the payment shows 4; the confirm waits for the bank's brick.
            s.Do("tap " + buy + " ViewBuyResourceControl.ResourceCopyClick 1");
            Assert.Equal(new[] { "1", "4", "4:1" }, new[] { "/Btn_Copys/Wood/Count", "/img_own/Count", "/text_percent" }.Select(p => Play.Text(buy + p)));
            Assert.False(Game().buyResourceControl.Btn_Sure.interactable);
            s.Do("tap " + buy + " ViewBuyResourceControl.ResourceClick 2");
            Assert.Equal("Brick", Game().buyResourceControl.img_bank.sprite.name);
            Assert.True(Game().buyResourceControl.Btn_Sure.interactable);
            s.Do("tap " + buy + " ViewBuyResourceControl.Btn_sure_Click", "wait 3");
            Assert.Contains("\\\"castoff\\\":[1,1,1,1],\\\"resource\\\":[2]", GameServer.TakeSent().Single());
            Assert.Equal(new[] { "1", "1" }, new[] { Play.Text("Root/woodLabel"), Play.Text("Root/brickLabel") });
            // Her road card lights the slots she can build on; two taps lay two free roads (wood and brick stay), then her turn ends.
            s.Do("tap Root GameControl.Btn_UseCards_Click", "click Root/useCardControl/cardsLayer/0", "tap Root/useCardControl ViewUseCardControl.Btn_sure_Click", "wait 2");
            for (int i = 0; i < 2; i++)
                s.Do("tap Root/RoadsLayer/" + Game().roadControls.First(r => r.HightlightTagControl.gameObject.activeSelf).name + " RoadControl.ClickRoad", "tap Root GameControl.Btn_Sure_Click", "wait 2");
            Assert.Equal(4, Game().playerControls[0].RoadedNum);
            Assert.Equal(new[] { "1", "1" }, new[] { Play.Text("Root/woodLabel"), Play.Text("Root/brickLabel") });
            Assert.True(Game().Btn_FinishAction.interactable);
            s.Do("tap Root GameControl.Btn_FinishAction_Click");
            Assert.Equal(new[] { 9, 2, 2, 10 }, GameServer.TakeSent().Select(m => (int)LitJson.JsonMapper.ToObject((string)LitJson.JsonMapper.ToObject(m)["body"])["actionType"]));

            // Bob plays his bank card (Ann's bank dialog stays closed) and a knight (his count shows it), then rolls a 7; Ann, holding 8, discards 4: each pick shows in its count, the confirm only at the fourth.
            s.Do("server " + Play.Msg(202, "{\"nextPlayerId\":8,\"nextSeatNum\":1,\"actionType\":12,\"leftTime\":30}"), "wait 1",
                "server " + Play.Msg(203, "{\"playerId\":8,\"seatNum\":1,\"actionType\":9,\"cardIndex\":1}"), "wait 3");
            Assert.False(Play.Shown(buy));
            s.Do("server " + Play.Msg(203, "{\"playerId\":8,\"seatNum\":1,\"actionType\":9,\"cardIndex\":0}"), "wait 3");
            Assert.Equal("侠客 1", Play.Text("Root/PlayersLayer/Player1/riderCountLabel"));
            s.Do("server " + Play.Msg(203, "{\"playerId\":8,\"seatNum\":1,\"actionType\":11,\"dices\":[3,4]}"), "wait 4",
                "server " + Play.Msg(202, "{\"nextPlayerId\":8,\"nextSeatNum\":1,\"actionType\":15,\"leftTime\":30}"), "wait 1");
            foreach (int r in new[] { 5, 5, 3 }) s.Do("tap " + choose + " ViewChooseResourcesControl.ResourceClick " + r);
            Assert.Equal(new[] { "0", "0", "1", "0", "2" }, new[] { "Wood", "Brick", "Sheep", "Rice", "Stone" }.Select(r => Play.Text(choose + "/Btns/" + r + "/Num")));
            Assert.False(Game().chooseResourceControl.Btn_Sure.interactable);
            s.Do("tap " + choose + " ViewChooseResourcesControl.ResourceClick 1", "tap " + choose + " ViewChooseResourcesControl.Btn_sure_Click", "wait 2");
            Assert.Contains("\\\"castoff\\\":[5,5,3,1]", GameServer.TakeSent().Single());
            Assert.Equal("2", Play.Text("Root/stoneLabel"));
            // Until the server's next message nothing else moves (no robber, no turn played for Bob); his discard (203) takes his cards only.
            s.Do("wait 5");
            Assert.Equal(new[] { 4, 9, 0, 0 }, Counts(Game()));
            Assert.Equal(9, Game().RobberPosition);
            s.Do("server " + Play.Msg(203, "{\"playerId\":8,\"seatNum\":1,\"actionType\":15,\"castoff\":[2,2,4,4]}"), "wait 3");
            Assert.Equal(new[] { 4, 5, 0, 0 }, Counts(Game()));
            Assert.Equal("玩家弃资源", Toast());
            Assert.Empty(GameServer.TakeSent());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void OnlineKnightPlayedByThePlayerWithNoHolderTakesTheRiderFlag()
        {
            var s = Started();
            // The server's snapshot: Ann's turn to act, with a knight card; nobody holds the flag.
            string map = Map();
            s.Do("server " + Play.Msg(100, "{\"playerId\":7,\"currentSeatNum\":0,\"actionType\":16,\"robberStay\":9,\"cardsNum\":25,\"hexagonInfo\":"
                + map.Substring(map.IndexOf('[')).TrimEnd('}') + ",\"playerTableInfos\":[" + Seat(7, 0, "1,1", "12,14", "12,15", "{\"cardType\":3,\"canUse\":true}") + ","
                + Seat(8, 1, "2,2", "30,40", "36,51") + "]}"), "wait 2");
            s.Do("tap Root GameControl.Btn_UseCards_Click", "click Root/useCardControl/cardsLayer/0", "tap Root/useCardControl ViewUseCardControl.Btn_sure_Click", "wait 1.5");
            Assert.Equal("你获得了最多侠客卡标记", Play.Text("Root/toast/Text"));
            s.Do("wait 1.5");
            Assert.True(Play.Shown("Root/RiderFlag"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void SetupOffersOnlySpotsAwayFromBuildingsAndRoadsBesideOwnVillage()
        {
            var s = Started();
            GameControl game = Game();
            GameServer.Deliver(Play.Msg(201, Map()));
            GameServer.Deliver(Play.Msg(203, "{\"playerId\":8,\"seatNum\":1,\"actionType\":1,\"position\":30}"));
            GameServer.Deliver(Play.Msg(202, "{\"nextPlayerId\":7,\"nextSeatNum\":0,\"actionType\":1,\"leftTime\":30}"));
            s.Do("wait 4");
            // Bob's spot and its neighbours are not offered; every other spot is.
            var blocked = game.buildControls[30].buildControls.Append(game.buildControls[30]).ToList();
            Assert.All(game.buildControls, b => Assert.Equal(!blocked.Contains(b), b.clickType == 1 && b.HightlightTagControl.gameObject.activeSelf));
            Assert.Equal(54 - blocked.Count, game.buildControls.Count(b => b.clickType == 1));

            s.Do("tap Root/BuildsLayer/Build0 BuildControl.ClickBuild", "tap Root GameControl.Btn_Sure_Click", "wait 2");
            GameServer.Deliver(Play.Msg(202, "{\"nextPlayerId\":7,\"nextSeatNum\":0,\"actionType\":2,\"leftTime\":30}"));
            s.Do("wait 1");
            // The first road goes only beside the village just built.
            var lit = game.roadControls.Where(r => r.HightlightTagControl.gameObject.activeSelf).ToList();
            Assert.Equal(game.buildControls[0].roadControls.OrderBy(r => r.name), lit.OrderBy(r => r.name));
            Assert.Equal(2, lit.Count);
        }

        [Fact]
        public void TutorialFromTheFirstVisitSeatsThreeAndRunsItsStepsToTheResult()
        {
            var s = Play.LoggedIn(loginExtra: ",\"goods\":[\"skin/base.png\"]");
            s.Launch(GameType.CatanIsland);          // the game tapped in the main panel: its first visit runs the tutorial
            s.Do("wait 3");
            GameControl g = Game();
            Assert.Equal(3, g.playerControls.Count);                 // the snapshot's three seats
            bool Tip(int i) => g.guideView.transform.GetChild(i).gameObject.activeSelf;
            Assert.True(Tip(0));
            s.Do("tap Root GameControl.Btn_Dice_Click", "wait 5");
            Assert.True(Tip(1));
            s.Do("tap Root GameControl.Btn_Build_Click", "wait 1");  // not this step's button
            Assert.True(Tip(1));
            s.Do("tap Root GameControl.Btn_Road_Click", "wait 1", "tap Root/RoadsLayer/Road40 RoadControl.ClickRoad");   // not the lesson's road
            Assert.False(g.view_Sure.activeSelf);
            s.Do("tap Root/RoadsLayer/Road41 RoadControl.ClickRoad", "tap Root GameControl.Btn_Sure_Click", "wait 8");
            Assert.True(Tip(3));
            s.Do("tap Root GameControl.Btn_Build_Click", "wait 1", "tap Root/BuildsLayer/Build28 BuildControl.ClickBuild", "tap Root GameControl.Btn_Sure_Click", "wait 8");
            Assert.Equal(2, g.playerControls[0].Builded1Num);
            s.Do("tap Root GameControl.Btn_LevelUp_Click", "wait 1", "tap Root/BuildsLayer/Build28 BuildControl.ClickBuild", "tap Root GameControl.Btn_Sure_Click", "wait 8");
            Assert.Equal(3, g.playerControls[0].Builded2Num);
            s.Do("tap Root GameControl.Btn_BuyCard_Click", "wait 1", "tap Root GameControl.Btn_Sure_Click", "wait 8");
            Assert.Equal("Ann", Play.Text("Root/Canvas/GameOver/Players/Player0/TextName"));
            Assert.Equal("10", Play.Text("Root/Canvas/GameOver/Players/Player0/TextScore"));
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("CatanIsland"));
        }
    }
}
