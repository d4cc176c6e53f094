// Stockpile online (room from the hall, the game server's messages, the client's bid) and against the computer;
// action cards played on the companies chosen online and against the computer, the final count; replay, tutorial names;
// watching past a round's reveal to the result, a replay of the viewer's own game.
using System.Diagnostics;
using System.Linq;
using Stockpile;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    public class StockpileTests
    {
        static string Seat(int id, string name, int seat) { return "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]}"; }
        const string Three = "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]},"
            + "{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]},"
            + "{\"userid\":9,\"nickname\":\"Cid\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]}]}";

        /// <summary>Cards of TYPE numbered from 1, each with KEY set to one of VALUES.</summary>
        static string Cards(int type, string key, params int[] values) { return "[" + string.Join(",", values.Select((v, i) => "{\"id\":" + (i + 1) + ",\"type\":" + type + ",\"" + key + "\":" + v + "}")) + "]"; }

        /// <summary>A round's action cards of three seats, dealt from the end: two start cards a seat (seat 0: 74, 77; seat 1: 41, 62;
        /// seat 2: 75, 63), then one a bidding area (73, 42, 61).</summary>
        const string Deal = "[{\"id\":61,\"type\":2,\"payNum\":1},{\"id\":42,\"type\":1,\"company\":5},{\"id\":73,\"type\":3,\"up_down\":1},{\"id\":63,\"type\":2,\"payNum\":1},"
            + "{\"id\":62,\"type\":2,\"payNum\":1},{\"id\":77,\"type\":3,\"up_down\":2},{\"id\":75,\"type\":3,\"up_down\":1},{\"id\":41,\"type\":1,\"company\":5},{\"id\":74,\"type\":3,\"up_down\":1}]";

        /// <summary>The record of a game of ROUNDS rounds, SEAT0 at seat 0 beside SEAT1 (by default Bob) and Cid: a round has seat 0's and seat 1's
        /// start cards placed (one face down) and their bids, seat 0's three action cards played (up on companies 0 and 3, down on 1), the reveal;
        /// the last round seat 0's stock card sold, then seat 1's, before it; then the shareholders, the final count and the result.</summary>
        static string Record(string seat0, int rounds = 1, string seat1 = null)
        {
            string Turn(int step, int seat = 0) => Play.Msg(6, "{\"playerSeat\":" + seat + ",\"nowGameStep\":" + step + "}");
            string Move(int seat, int step, string move) => Play.Msg(7, "{\"playerSeat\":" + seat + ",\"nowGameStep\":" + step + "," + move + "}");
            return Play.Head(3, 30, "{\"playerlist\":[" + seat0 + "," + (seat1 ?? Seat(8, "Bob", 1)) + "," + Seat(9, "Cid", 2) + "]}") + string.Join("\n", new[] {
                Play.Msg(1, "{\"nowGameRound\":" + rounds + ",\"companyValue\":[5,5,5,5,5,5]}"), Play.Msg(2, Cards(1, "company", 1, 2, 3)) }
                .Concat(Enumerable.Range(0, rounds).SelectMany(r => new[] { Play.Msg(3, Cards(4, "company", 1, 2, 3, 4, 5, 6)), Play.Msg(4, Cards(5, "forecastType", 3, 1, 4, 2, 1, 2)),
                Play.Msg(5, Deal),
                Turn(6), Move(0, 6, "\"fontCardId\":74,\"fontCardIndex\":0,\"backCardId\":77,\"backCardIndex\":0"), Move(1, 6, "\"fontCardId\":41,\"fontCardIndex\":1,\"backCardId\":62,\"backCardIndex\":1"),
                Turn(7), Move(0, 7, "\"biddingIndex\":0,\"biddingMoney\":1"), Move(1, 7, "\"biddingIndex\":1,\"biddingMoney\":0"),
                Play.Msg(8, "[{\"playerSeat\":0,\"biddingIndex\":0,\"biddingMoney\":1},{\"playerSeat\":1,\"biddingIndex\":1,\"biddingMoney\":0}]"),
                Turn(8), Move(0, 8, "\"stockpileUpCompany\":[0,3],\"stockpileDownCompany\":[1]") }
                .Concat(r < rounds - 1 ? new string[0] : new[] { Turn(9), Move(0, 9, "\"stockpileCards\":[{\"id\":1,\"type\":1,\"company\":1}]"),
                    Turn(9, 1), Move(1, 9, "\"stockpileCards\":[{\"id\":2,\"type\":1,\"company\":2}]") }).Append(Play.Msg(9, "{}"))))
                .Concat(new[] { Play.Msg(10, "{\"shareHolderDic\":{\"5\":[1]}}"), Play.Msg(11, "{}"),
                Play.Msg(125, "{\"useTime\":300,\"players\":[{\"playerId\":8,\"nickname\":\"Bob\",\"money\":90,\"skinUrlList\":[\"s\"]},{\"playerId\":7,\"nickname\":\"Ann\",\"money\":58,\"skinUrlList\":[\"s\"]},"
                    + "{\"playerId\":9,\"nickname\":\"Cid\",\"money\":40,\"skinUrlList\":[\"s\"]}]}") })) + "\n";
        }

        [Fact]
        public void OnlineGameStartsTurnsSendsBidShowsResultAndLeaves()
        {
            var s = Play.Started(GameType.Stockpile, Three, maxnum: 3);
            s.Do("wait 5");
            Assert.Equal("Stockpile", SceneManager.GetActiveScene().name);
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            Assert.Equal(3, g.playerControls.Count);
            Assert.Equal("Ann", g.playerControls[0].label_nickname.text);

            GameServer.Deliver(Play.Msg(1, "{\"nowGameRound\":7,\"companyValue\":[5,5,5,5,5,5]}"));
            GameServer.Deliver(Play.Msg(6, "{\"playerSeat\":1,\"nowGameStep\":6}"));
            s.Do("wait 1");
            Assert.Equal("等待2号玩家拖动手牌至竞价区", g.Text_gameHint.text);
            Assert.True(g.playerControls[1].flag_turn.activeSelf);

            GameServer.Deliver(Play.Msg(6, "{\"playerSeat\":0,\"nowGameStep\":7}"));
            s.Do("wait 1");
            Assert.Equal("请点击你要选择的竞价按钮", g.Text_gameHint.text);
            GameServer.TakeSent();
            // No money yet: a 6 bid is refused, only "no bid" is offered.
            string price = "tap " + Seated.PathOf(g.biddingArea[2].transform) + " StockpileBiddingManager.clickPriceButton ";
            s.Do(price + 3);
            Assert.Equal("此竞价按钮不能点击", g.toast.transform.Find("Text").GetComponent<Text>().text);
            Assert.False(g.Btn_FinishAction.activeSelf);
            s.Do(price + 0);
            Assert.True(g.Btn_FinishAction.activeSelf);
            s.Do("tap " + Seated.PathOf(g.transform) + " StockpileGame.clickEndActionButton", "wait 0.5");
            var bid = LitJson.JsonMapper.ToObject(Seated.SentWith(301));
            Assert.Equal(301, (int)bid["code"]);
            var body = LitJson.JsonMapper.ToObject((string)bid["body"]);
            Assert.Equal(new[] { 7, 0, 7, 2, 0 }, new[] { (int)body["playerId"], (int)body["playerSeat"], (int)body["nowGameStep"], (int)body["biddingIndex"], (int)body["biddingMoney"] });

            GameServer.Deliver(Play.Msg(125, "{\"useTime\":300,\"players\":[{\"playerId\":8,\"nickname\":\"Bob\",\"money\":90,\"standings\":9,\"skinUrlList\":[\"s\"]},"
                + "{\"playerId\":7,\"nickname\":\"Ann\",\"money\":70,\"standings\":-3,\"skinUrlList\":[\"s\"]},{\"playerId\":9,\"nickname\":\"Cid\",\"money\":40,\"skinUrlList\":[\"s\"]}]}"));
            s.Do("wait 1");
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("回合：7", over.transform.Find("TextRound").GetComponent<Text>().text);
            Assert.Equal("Bob", over.transform.Find("Players/Player0/TextName").GetComponent<Text>().text);
            Assert.Equal("-3", over.transform.Find("Players/Player1/TextStanding").GetComponent<Text>().text);

            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200}"));
            s.Do("tap " + Seated.PathOf(over.transform) + " GameOverDlg.OnClick_Confirm", "wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Stockpile");
        }

        [Fact]
        public void AgainstComputerPlaysActionCardsOnChosenCompaniesAndLeaves()
        {
            var s = Seated.InHall(GameType.Stockpile);
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3");
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            Assert.Equal(3, g.playerControls.Count);
            Transform layer = g.view_biddingLayer.transform, hand = g.playerControls[g.meSeat].transform.GetChild(5).GetChild(3);
            string Tap(Transform t) { string p = Seated.PathOf(t); return "drag " + p + " " + p; }     // a touch down and up in one place
            int Actions(int i) => g.biddingArea[i].transform.GetChild(0).GetComponentsInChildren<StockpileCardManager>(true).Count(c => c.cardBean.type == 3);
            int played = 0;
            // The computer master deals and plays on real-time threads (its own delays), so real time passes as the frames run. At each of
            // its turns the player does what the hint asks, then finishes, until it has played action cards (a round may deal none).
            var clock = Stopwatch.StartNew();
            while (played == 0 && clock.Elapsed.TotalMinutes < 10)
            {
                EngineLoop.RunFrame();
                System.Threading.Thread.Sleep(5);
                if (g.turnSeat != g.meSeat || g.playerActionState != 1) continue;
                switch (g.Text_gameHint.text)
                {
                    case "请拖动手牌至竞价区":           // both start cards, once dealt, onto the area with the most action cards
                        if (layer.childCount < g.biddingArea.Count + 2) continue;
                        int most = Enumerable.Range(0, 3).OrderByDescending(Actions).First();
                        while (layer.childCount > g.biddingArea.Count)
                            s.Do("drag " + Seated.PathOf(layer.GetChild(layer.childCount - 1)) + " " + Seated.PathOf(g.biddingArea[most].transform) + "/0");
                        break;
                    case "请点击你要选择的竞价按钮":       // the highest bid the player can make on the area with the most action cards
                        foreach (int i in Enumerable.Range(0, 3).OrderByDescending(Actions))
                            for (int price = 7; price >= 0 && !g.Btn_FinishAction.activeSelf; price--)
                                s.Do("tap " + Seated.PathOf(g.biddingArea[i].transform) + " StockpileBiddingManager.clickPriceButton " + price);
                        break;
                    case "请点击你要出的行动卡":          // each action card on a company chosen in the chooser
                        StockpileCardManager card;
                        while ((card = hand.GetComponentsInChildren<StockpileCardManager>().FirstOrDefault(c => c.cardBean.type == 3)) != null)
                        {
                            s.Do(Tap(card.transform));
                            Assert.True(g.view_chooseCompany.activeSelf);
                            s.Do(Tap(g.view_chooseCompany.transform.GetChild(2).GetChild(played++ % 6)));
                            Assert.True(g.btn_comfirm.activeSelf);          // a company chosen
                            s.Do("tap Canvas/Root StockpileGame.click_comfirmBtn");
                            Assert.False(card.gameObject.activeInHierarchy);  // the card played
                        }
                        break;
                    default:                             // the sale: nothing sold
                        if (!g.view_playCards.activeSelf) continue;
                        break;
                }
                Assert.True(g.Btn_FinishAction.activeSelf);
                s.Do("tap Canvas/Root StockpileGame.clickEndActionButton");
            }
            Assert.True(played > 0);
            Assert.Empty(GameServer.Sent);

            // Leaving returns to the hall.
            s.Do("click " + Seated.PathOf(g.btn_eixtGame.transform), "click " + Seated.PathOf(g.btn_sureEixtGame.transform), "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Stockpile");
        }

        [Fact]
        public void RejoinSyncRestoresTheTurnAndStockCardsThenActionCardsGoOnChosenCompaniesAndTheStockIsCounted()
        {
            // Four seats: the table the scene trimmed at its start stays as it is through the sync.
            var s = Play.Started(GameType.Stockpile, Three.Substring(0, Three.Length - 2) + "," + Seat(10, "Dee", 3) + "]}");
            s.Do("wait 5");
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            string P(int id, int seat, int money) { return "{\"playerId\":" + id + ",\"seatNum\":" + seat + ",\"money\":" + money + ",\"nickname\":\"p" + id + "\",\"skinUrlList\":[\"s\"],\"playerStockCards\":[{\"id\":" + id + ",\"type\":1,\"company\":1}]}"; }
            string bid(int seat, int area, int money) { return "{\"playerSeat\":" + seat + ",\"biddingIndex\":" + area + ",\"biddingMoney\":" + money + ",\"biddingCards\":[]}"; }
            string free = bid(-1, -1, -1);
            GameServer.Deliver(Play.Msg(100, "{\"playerId\":7,\"companyValue\":[5,6,7,8,9,10],\"playersData\":[" + P(7, 0, 12) + "," + P(8, 1, 20) + "," + P(9, 2, 4) + "," + P(10, 3, 4) + "],"
                + "\"showCompanyCards\":[],\"showForecastCards\":[],\"biddingBeans\":[" + free + "," + bid(0, 1, 3).Replace("[]", "[{\"id\":73,\"type\":3,\"up_down\":1},{\"id\":77,\"type\":3,\"up_down\":2}]") + "," + free + "," + free + "],"
                + "\"currentSeatNum\":0,\"leftTime\":20,\"nowGameRound\":5,\"nowGameStep\":7}"));
            s.Do("wait 2");
            Assert.Equal("12", g.playerControls[0].text_score.text);
            Assert.Equal("10", g.comPanyValueLayer.transform.GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>().text);
            Assert.Equal("请点击你要选择的竞价按钮", g.Text_gameHint.text);
            Assert.True(g.Btn_FinishAction.activeSelf);
            Assert.Equal(4, g.playerControls.Count);
            // The bidding ends: the player takes its pile's two action cards and plays them, each on the company chosen for it.
            GameServer.Deliver(Play.Msg(8, "[" + bid(0, 1, 3) + "]"));
            GameServer.Deliver(Play.Msg(6, "{\"playerSeat\":0,\"nowGameStep\":8}"));
            s.Do("wait 2");
            Assert.Equal("请点击你要出的行动卡", g.Text_gameHint.text);
            GameServer.TakeSent();
            var hand = g.playerControls[0].transform.GetChild(5).GetChild(3);
            // The companies marked: a chooser button's selected mark, a company's rise or fall mark.
            int[] Marked() => Enumerable.Range(0, 6).Where(c => g.view_chooseCompany.transform.GetChild(2).GetChild(c).Find("2/0").gameObject.activeSelf
                || g.comPanyValueLayer.transform.GetChild(c).GetChild(2).gameObject.activeSelf || g.comPanyValueLayer.transform.GetChild(c).GetChild(3).gameObject.activeSelf).ToArray();
            foreach (var (id, company) in new[] { (73, 4), (77, 2) })     // the rise card on company 4, the fall card on company 2
            {
                string card = Seated.PathOf(hand.GetComponentsInChildren<StockpileCardManager>().First(c => c.cardBean.id == id).transform);
                string pick = Seated.PathOf(g.view_chooseCompany.transform.GetChild(2).GetChild(company));
                s.Do("drag " + card + " " + card);
                Assert.True(g.view_chooseCompany.activeSelf);
                Assert.False(g.btn_comfirm.activeSelf);         // its confirm only once a company is chosen
                Assert.Empty(Marked());
                s.Do("drag " + pick + " " + pick);
                Assert.Equal(new[] { company }, Marked());      // the chosen company alone
                s.Do("tap Canvas/Root StockpileGame.click_comfirmBtn");
                Assert.False(g.view_chooseCompany.activeSelf);
            }
            s.Do("tap Canvas/Root StockpileGame.clickEndActionButton", "wait 0.5");
            var played = LitJson.JsonMapper.ToObject((string)LitJson.JsonMapper.ToObject(Seated.SentWith(301))["body"]);
            Assert.Equal("8 [4] [2]", (int)played["nowGameStep"] + " " + played["stockpileUpCompany"].ToJson() + " " + played["stockpileDownCompany"].ToJson());
            GameServer.Deliver(Play.Msg(6, "{\"playerSeat\":3,\"nowGameStep\":8}"));   // the game goes on
            s.Do("wait 1");
            Assert.Equal("等待4号玩家出行动卡", g.Text_gameHint.text);
            GameServer.Deliver(Play.Msg(11, "{}"));       // the final count: each seat's stock card (restored by the sync) flies to the card back
            s.Do("wait 5");
            Assert.All(g.playerControls, p => Assert.Equal(0, p.transform.GetChild(5).GetChild(3).childCount));
            Seated.NoErrorsIn("Stockpile");
        }

        /// <summary>A watched game of two rounds from its first round's action cards (FIRSTDEALT: that round dealt now, else already on
        /// the table): each round's reveal runs through its six company and forecast pairs and the next round starts; then the shareholders,
        /// the final count (each seat's stock card flies to the card back, the first seat's counted double), the result, and the watcher's exit.</summary>
        static void WatchedToTheResultAndLeft(Host.Session s, StockpileGame g, bool firstDealt)
        {
            foreach (string next in new[] { "最后一回合开始！", "游戏结束，开始进行结算" })
            {
                if (firstDealt || next != "最后一回合开始！")
                    foreach (string deal in new[] { Play.Msg(3, Cards(4, "company", 1, 2, 3, 4, 5, 6)), Play.Msg(4, Cards(5, "forecastType", 3, 1, 4, 2, 1, 2)),
                        Play.Msg(5, Deal) })
                        GameServer.Deliver(deal);
                s.Do("wait 6", "server " + Play.Msg(9, "{}"), "wait 23");
                Assert.Equal(next, g.Text_gameHint.text);
            }
            s.Do("wait 5", "server " + Play.Msg(10, "{\"shareHolderDic\":{\"1\":[0]}}"), "wait 1");
            Assert.Equal("人工智能 大股东结算", g.Text_gameHint.text);
            Assert.Equal("+10", g.playerControls[0].transform.GetChild(7).GetComponent<Text>().text);
            s.Do("wait 4", "server " + Play.Msg(11, "{}"), "wait 5");
            Assert.All(g.playerControls, p => Assert.Equal(0, p.transform.GetChild(5).GetChild(3).childCount));
            Assert.Equal("46", g.playerControls[0].text_score.text);
            GameServer.Deliver(Play.Msg(125, "{\"useTime\":300,\"players\":[{\"playerId\":8,\"nickname\":\"Bob\",\"money\":46,\"skinUrlList\":[\"s\"]},"
                + "{\"playerId\":9,\"nickname\":\"Cid\",\"money\":40,\"skinUrlList\":[\"s\"]},{\"playerId\":10,\"nickname\":\"Dee\",\"money\":30,\"skinUrlList\":[\"s\"]}]}"));
            s.Do("wait 1");
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal(new[] { "Bob", "Cid", "Dee" }, Enumerable.Range(0, 3).Select(i => over.transform.Find("Players/Player" + i + "/TextName").GetComponent<Text>().text));

            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200}"));
            s.Do("click " + Seated.PathOf(g.btn_eixtGame.transform), "click " + Seated.PathOf(g.btn_sureEixtGame.transform), "wait 3");
            Assert.Empty(GameServer.Rooms);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Stockpile");
        }

        [Fact]
        public void WatcherSeesTwoRoundsToTheResultAndLeavesTheRoom()
        {
            var s = Play.Started(GameType.Stockpile, "{\"playerlist\":[" + Seat(8, "Bob", 0) + "," + Seat(9, "Cid", 1) + "," + Seat(10, "Dee", 2) + "]}", maxnum: 3);
            s.Do("wait 5");
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            Assert.Equal(RunMode.Watch, AlvaraBaseGameControl.mode);
            Assert.Equal("Cid", g.playerControls[1].label_nickname.text);
            Assert.True(g.btn_eixtGame.activeSelf);
            Assert.False(g.btn_surrenderGame.activeSelf);
            GameServer.Deliver(Play.Msg(6, "{\"playerSeat\":2,\"nowGameStep\":8}"));
            s.Do("wait 1");
            Assert.Equal("等待3号玩家出行动卡", g.Text_gameHint.text);
            GameServer.Deliver(Play.Msg(1, "{\"nowGameRound\":2,\"companyValue\":[5,5,5,5,5,5]}"));
            GameServer.Deliver(Play.Msg(2, Cards(1, "company", 1, 2, 3)));       // a stock card a seat
            s.Do("wait 4");
            WatchedToTheResultAndLeft(s, g, true);
        }

        [Fact]
        public void WatcherOfARunningGameFromTheRoomListSeesItFromTheSyncToTheResultAndLeaves()
        {
            // A new player (the game's first visit runs its tutorial, skipped to the Hall) taps a room whose game runs.
            var s = Play.LoggedIn(loginExtra: ",\"goods\":[\"skin/base.png\"]");
            s.Launch(GameType.Stockpile);
            s.Do("wait 3", "click Canvas/Root/btn_jumpGuid", "wait 3");
            string room = "{\"roomid\":11,\"gameid\":17,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"r\",\"maxnum\":3,\"nownum\":3,\"status\":1,\"gamemode\":0,\"teammode\":0,\"timeout\":30,\"nickname\":\"Bob\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}";
            WebServer.SetResponse("GetRoomListService", Play.Ok("{\"page\":1,\"total\":1,\"custom\":{\"lightAchievement\":false},\"content\":[" + room + "]}"));
            WebServer.SetResponse("JoinRoomService", Play.Ok(room));
            s.Do("tap Canvas/Hall HallDlg.OnDragDownEnd", "wait 3", "tap Canvas/Hall/scrollView/Content/RoomItem RoomItem.OnClick_EnterRoom", "wait 3",
                "server " + Play.Msg(101, "{\"playerlist\":[" + Seat(8, "Bob", 0) + "," + Seat(9, "Cid", 1) + "," + Seat(10, "Dee", 2) + "]}"), "server " + Play.Msg(113, "{\"playerid\":7,\"roomstatus\":1}"), "wait 1");
            Assert.Contains("{\"code\":302,\"body\":\"7\"}", GameServer.TakeSent());       // the watch request
            // The sync: round 1 of 2, seat 2's action cards; each seat has 20, a stock card, and its company and forecast card of the round's six.
            string P(int seat, string name) => "{\"playerId\":" + (8 + seat) + ",\"seatNum\":" + seat + ",\"money\":20,\"nickname\":\"" + name + "\",\"skinUrlList\":[\"s\"],"
                + "\"playerStockCards\":" + Cards(1, "company", seat + 1) + ",\"playerCompanyCards\":" + Cards(4, "company", seat + 1) + ",\"playerForecastCards\":" + Cards(5, "forecastType", new[] { 3, 1, 4 }[seat]) + "}";
            string free = "{\"playerSeat\":-1,\"biddingIndex\":-1,\"biddingMoney\":-1,\"biddingCards\":[]}";
            s.Do("server " + Play.Msg(100, "{\"playerId\":7,\"companyValue\":[5,5,5,5,5,5],\"playersData\":[" + P(0, "Bob") + "," + P(1, "Cid") + "," + P(2, "Dee") + "],"
                + "\"showCompanyCards\":" + Cards(4, "company", 1, 2, 3, 4, 5, 6) + ",\"showForecastCards\":" + Cards(5, "forecastType", 3, 1, 4, 2, 1, 2) + ",\"biddingBeans\":[" + free + "," + free + "," + free + "],"
                + "\"currentSeatNum\":2,\"leftTime\":20,\"nowGameRound\":2,\"nowGameStep\":8}"), "wait 1");
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            Assert.Equal(3, g.playerControls.Count);
            Assert.Equal(3, g.biddingArea.Count);
            Assert.Equal("Dee", g.playerControls[2].label_nickname.text);
            Assert.True(g.btn_eixtGame.activeSelf);
            WatchedToTheResultAndLeft(s, g, false);
        }

        [Fact]
        public void RecordOfOthersReplaysThroughTheRevealToTheResult()
        {
            var s = Play.InHall(GameType.Stockpile);
            s.Replay(WebManager.BaseURL + "rec17", Record(Seat(10, "Dee", 0), 2));
            s.Do("wait 140");      // the game asks for each next step itself, no tap between, each round's after its reveal
            Assert.Equal("Stockpile", SceneManager.GetActiveScene().name);
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            Assert.Equal(-1, g.meSeat);
            // Each round's reveal ran through its six pairs: each company's value moved twice by the actions and its forecast (13 shown as 8).
            Assert.Equal("7 3 5 8 7 9", string.Join(" ", g.comPanyValueLayer.GetComponentsInChildren<Text>().Select(t => t.text)));
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("90", over.transform.Find("Players/Player0/TextScore").GetComponent<Text>().text);
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Stockpile");
        }

        [Fact]
        public void OwnRecordReplaysTheViewersMovesAsTheOthersToTheResult()
        {
            var s = Play.InHall(GameType.Stockpile);
            s.Replay(WebManager.BaseURL + "rec18", Record(Seat(7, "Ann", 0)));
            s.Do("wait 1");
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            Assert.Equal(0, g.meSeat);
            // The record plays a message every two seconds; the viewer's turns open no prompt and give no action state.
            void To(int step)
            {
                while (!Play.Text("Canvas/Root/Replay/num").StartsWith(step + "/"))
                {
                    s.Do("wait 0.5");
                    Assert.Equal(0, g.playerActionState);
                    Assert.False(g.Btn_FinishAction.activeSelf || g.view_chooseCompany.activeSelf);
                    Assert.DoesNotContain("请", g.Text_gameHint.text + g.view_putCardsTitle.text);
                }
            }
            string Area(int i) => string.Join(" ", g.biddingArea[i].transform.GetChild(0).GetComponentsInChildren<StockpileCardManager>()
                .Select(c => c.cardBean.id + (c.state == StockpileCardManager.CardState.Back ? "b" : "")));
            Image Price(int area, int button) => g.biddingArea[area].transform.GetChild(1).GetChild(button).GetComponent<Image>();
            To(9);         // the start cards placed, the viewer's as Bob's
            Assert.Equal("73 77b 74", Area(0));
            Assert.Equal("42 41 62b", Area(1));
            To(12);        // the bids
            Assert.Equal(g.playerBtnBgSprite.Last(), Price(0, 1).sprite);
            Assert.Equal(g.playerBtnBgSprite[g.playerControls[1].index], Price(1, 0).sprite);
            To(15);        // the action cards on their companies, and gone from the hand
            Assert.Equal("7 3 5 7 5 5", string.Join(" ", g.comPanyValueLayer.GetComponentsInChildren<Text>().Select(t => t.text)));
            var hand = g.playerControls[0].transform.GetChild(5).GetChild(3);
            Assert.DoesNotContain(hand.GetComponentsInChildren<StockpileCardManager>(true), c => c.cardBean.type == 3);
            To(17);        // the sale
            Assert.Equal("1号玩家出售股票卡", g.view_putCardsTitle.text);
            Assert.Equal(1, g.view_playCards.transform.GetChild(1).GetChild(0).GetComponentInChildren<StockpileCardManager>().cardBean.id);
            s.Do("wait 34");
            Assert.Equal("Ann", Object.FindObjectOfType<GameOverDlg>().transform.Find("Players/Player1/TextName").GetComponent<Text>().text);
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Stockpile");
        }

        [Fact]
        public void OwnRecordSittingSecondSellsAfterTheFirstSeatKeepingItsOwnCardsToTheResult()
        {
            var s = Play.InHall(GameType.Stockpile);
            s.Replay(WebManager.BaseURL + "rec19", Record(Seat(10, "Dee", 0), 2, Seat(7, "Ann", 1)));
            s.Do("wait 1");
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            Assert.Equal(1, g.meSeat);
            while (!Play.Text("Canvas/Root/Replay/num").StartsWith("32/"))       // the viewer's sale, right after Dee's, whose card lies in the sale view
                s.Do("wait 0.5");
            Assert.DoesNotContain(g.playerControls[1].transform.GetChild(5).GetChild(3).GetComponentsInChildren<StockpileCardManager>(true), c => c.cardBean.company == 1);
            s.Do("wait 40");        // the final count of the viewer's own cards gives its result
            var over = Object.FindObjectOfType<GameOverDlg>().transform.Find("Players/Player1");
            Assert.Equal("Ann", over.Find("TextName").GetComponent<Text>().text);
            Assert.Equal(over.Find("TextScore").GetComponent<Text>().text, g.playerControls[1].text_score.text);
            Seated.NoErrorsIn("Stockpile");
        }

        [Fact]
        public void TutorialFromTheFirstVisitRunsItsThreePagesToTheResult()
        {
            var s = Play.LoggedIn(loginExtra: ",\"goods\":[\"skin/base.png\"]");
            s.Launch(GameType.Stockpile);          // the game tapped in the main panel: its first visit runs the tutorial
            s.Do("wait 3");
            var g = GameObject.Find("Canvas/Root").GetComponent<StockpileGame>();
            bool Shows(string step) => g.guideView.transform.Find(step).gameObject.activeInHierarchy;
            string area(int i) => Seated.PathOf(g.biddingArea[i].transform);
            string finish = "tap Canvas/Root StockpileGame.clickEndActionButton";
            Assert.True(Shows("Page0/Step0"));
            Assert.Equal(3, g.playerControls.Count);
            s.Do("tap " + area(1) + " StockpileBiddingManager.clickPriceButton 0");   // a bid: not the tender's move
            Assert.True(Shows("Page0/Step0"));
            s.Do("tap Canvas/Root StockpileGame.Btn_GuideContinue_Click", "tap Canvas/Root StockpileGame.Btn_GuideContinue_Click");
            Assert.True(Shows("Page0/Step2/Hints/0"));          // the tender: the two start cards wait to be dragged
            Assert.False(Shows("Page0/Step2/Hints/1"));

            // A stock card from the hand is refused; the two start cards dragged onto two bidding areas lie there.
            var hand = g.playerControls[0].transform.GetChild(5).GetChild(3);
            s.Do("drag " + Seated.PathOf(hand.GetChild(0)) + " " + area(0) + "/0");
            Assert.Equal("请移动行动卡", g.toast.transform.Find("Text").GetComponent<Text>().text);
            Assert.Equal(1, hand.childCount);
            var cards = g.view_biddingLayer.GetComponentsInChildren<StockpileCardManager>();
            s.Do("drag " + Seated.PathOf(cards[0].transform) + " " + area(1) + "/0", "wait 1");
            Assert.False(g.Btn_FinishAction.activeSelf);
            s.Do("drag " + Seated.PathOf(cards[1].transform) + " " + area(2) + "/0", "wait 1");
            Assert.Equal(g.biddingArea[1].transform.GetChild(0), cards[0].transform.parent);
            Assert.Equal(g.biddingArea[2].transform.GetChild(0), cards[1].transform.parent);
            Assert.Equal(StockpileCardManager.CardState.Back, cards[1].state);
            Assert.True(Shows("Page0/Step2/Hints/1"));          // the finish button's hint
            s.Do(finish, "wait 1");

            // Page 1, the bidding: only the first area's "no bid" is taken.
            Assert.True(Shows("Page1/Step0"));
            s.Do("tap " + area(1) + " StockpileBiddingManager.clickPriceButton 3");
            Assert.True(Shows("Page1/Step0"));
            Assert.False(g.Btn_FinishAction.activeSelf);
            s.Do("tap " + area(0) + " StockpileBiddingManager.clickPriceButton 0");
            Assert.True(Shows("Page1/Step1"));
            s.Do(finish, "wait 1");

            // Page 2, the selling: the finish before the stock card is sold does nothing; the card dragged, it does.
            Assert.True(Shows("Page2/Step0"));
            s.Do(finish);
            Assert.True(Shows("Page2/Step0"));
            s.Do("drag " + Seated.PathOf(hand.GetChild(0)) + " Canvas/Root", "wait 1");
            Assert.True(Shows("Page2/Step1"));
            Assert.True(g.Btn_FinishAction.activeSelf);
            s.Do(finish, "wait 2");
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("Ann", over.transform.Find("Players/Player0/TextName").GetComponent<Text>().text);
            for (int i = 1; i < 3; i++)         // the computer's seats by the names their panels show
                Assert.Equal(g.playerControls[i].label_nickname.text, over.transform.Find("Players/Player" + i + "/TextName").GetComponent<Text>().text);
            Assert.Equal("25", over.transform.Find("Players/Player0/TextScore").GetComponent<Text>().text);
            Assert.Empty(GameServer.Sent);
            Seated.NoErrorsIn("Stockpile");
        }
    }
}
