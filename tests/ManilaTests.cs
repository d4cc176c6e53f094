// The Manila game: online play, the tutorial, watching and replay.
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives a Manila session by delivering game-server messages by code and tapping
    /// named objects, then checks the shown texts and the messages the client sent out.
    /// </summary>
    public class ManilaTests
    {
        /// <summary>
        /// The room list has three ready, online seats. Seat 0 is userid 7, the session's own
        /// player; the watcher test leaves userid 7 out and so gets watch mode.
        /// </summary>
        const string Players = "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true},{\"userid\":9,\"nickname\":\"Cy\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":true,\"isonline\":true}]}";
        /// <summary>
        /// Four share flags (0-3), five of each, all priced 0. This array is reused inside the
        /// init, the share offers and the rejoin sync.
        /// </summary>
        const string Stocks = "[{\"flag\":0,\"num\":5,\"price\":0},{\"flag\":1,\"num\":5,\"price\":0},{\"flag\":2,\"num\":5,\"price\":0},{\"flag\":3,\"num\":5,\"price\":0}]";
        // Game init (code 7): 30 coins, 3 partners and two shares each.
        const string Init = "{\"playerlist\":[{\"userid\":7,\"seatnum\":0,\"money\":30,\"partnernum\":3,\"stocknum\":2,\"stocks\":[{\"flag\":0,\"num\":1},{\"flag\":2,\"num\":1}]},{\"userid\":8,\"seatnum\":1,\"money\":30,\"partnernum\":3,\"stocknum\":2,\"stocks\":[{\"flag\":1,\"num\":1},{\"flag\":3,\"num\":1}]},{\"userid\":9,\"seatnum\":2,\"money\":30,\"partnernum\":3,\"stocknum\":2,\"stocks\":[{\"flag\":0,\"num\":1},{\"flag\":1,\"num\":1}]}],\"stocks\":" + Stocks + "}";
        /// <summary>
        /// Prefix of the per-seat info panels, followed by "player" and a seat number.
        /// </summary>
        const string Info = "Canvas/PlayerInfo/";

        // Init with Ann at 3 coins and SHARES: the share count, then the shares.
        static string Poor(string shares) { return Init.Replace("\"money\":30,\"partnernum\":3,\"stocknum\":2,\"stocks\":[{\"flag\":0,\"num\":1},{\"flag\":2,\"num\":1}]", "\"money\":3,\"partnernum\":3,\"stocknum\":" + shares); }

        /// <summary>
        /// Opens the scene with the given room list and waits for it to load. It then delivers the
        /// code 7 init, lets it show, and discards what the client sent meanwhile. Tests can swap
        /// in the watcher list or a Poor init.
        /// </summary>
        static Host.Session Started(string players = Players, string init = Init)
        {
            var s = Play.Started(GameType.Manila, players);
            s.Do("wait 5");
            GameServer.Deliver(Play.Msg(7, init));
            s.Do("wait 3");
            // Clearing the sent messages here means Sent and DoesNotContain later see only what
            // the test itself triggers.
            GameServer.TakeSent();
            return s;
        }

        /// <summary>
        /// Takes the client's outgoing messages and keeps the latest whose envelope code matches.
        /// The envelope's body is itself a JSON string, so it is parsed a second time. Last throws
        /// when no message has the code, which fails the test, and earlier matches are dropped.
        /// </summary>
        static JsonData Sent(int code)
        {
            string m = GameServer.TakeSent().Last(x => (int)JsonMapper.ToObject(x)["code"] == code);
            return JsonMapper.ToObject((string)JsonMapper.ToObject(m)["body"]);
        }

        /// <summary>
        /// Looks under the Game object and uses activeInHierarchy, so a child of a hidden panel
        /// counts as hidden even if it is active itself.
        /// </summary>
        static bool Shown(string path) { return Host.Session.Find("Game").transform.Find(path).gameObject.activeInHierarchy; }

        /// <summary>Whether the player's touch reaches the red spot (its collider is on).</summary>
        static bool Touchable(int spot) { return Host.Session.Find("Game/RedCostButtons/spot" + spot).GetComponent<CircleCollider2D>().enabled; }

        /// <summary>Ann's turn to place a partner: a touch on red spot SPOT and its cost confirmed.</summary>
        static void PlaceOn(Host.Session s, int spot)
        {
            // The confirm tap follows at once. The tests then check which panel or message the
            // pair of taps led to.
            s.Do("tap Game/RedCostButtons/spot" + spot + " RedCostButton.OnMouseUpAsButton", "tap Game/panelPayCoinHint PanelPayCoinHint.Confirm");
        }

        /// <summary>
        /// One full round: the harbour-master bid, a share, loading and starting the ships, partner
        /// placements, two dice rolls, the result and the return to the hall room.
        /// </summary>
        [Fact]
        public void OnlineGameFromInitToResultAndBackToTheRoom()
        {
            var s = Started();
            Assert.Equal("Manila", SceneManager.GetActiveScene().name);
            // Both another seat's panel and the own panel show the init's 30 coins.
            Assert.Equal("30", Play.Text(Info + "player2/textGoldNum"));
            Assert.Equal("30", Play.Text("Game/panelPlayerSelf/textGoldNum"));

            // Code 8 opens the bid dialog for seat 0 at price 0.
            GameServer.Deliver(Play.Msg(8, "{\"seatnum\":0,\"price\":0,\"timeout\":30}"));
            s.Do("wait 1");
            Assert.Equal("0", Play.Text("Game/panelBidDirector/textCurrentPrice"));
            for (int i = 0; i < 5; i++) s.Do("tap Game/panelBidDirector PanelBidDirector.OnClickInc");
            s.Do("tap Game/panelBidDirector PanelBidDirector.Confirm");
            // From price 0 the dialog starts at 1, and five increments give 6.
            JsonData bid = Sent(9);
            Assert.Equal(6, (int)bid["price"]);                                  // the dialog starts one above the current price
            Assert.False((bool)bid["isskip"]);

            // Code 10 settles the bid: seat 0 pays 5, so 30 - 5 = 25, and its panel gets the
            // director icon.
            GameServer.Deliver(Play.Msg(10, "{\"seatnum\":0,\"price\":5}"));
            s.Do("wait 3");
            Assert.Equal("25", Play.Text(Info + "player0/textGoldNum"));
            Assert.True(Host.Session.Find(Info + "player0/imageDirectorIcon").activeSelf);
            // Code 11 offers shares to seat 1, and the hint names that seat's player.
            GameServer.Deliver(Play.Msg(11, "{\"seatnum\":1,\"stocks\":" + Stocks + ",\"timeout\":30}"));
            s.Do("wait 1");
            Assert.Contains("Bob", Play.Text("Game/panelGameActionHint/gameObjectHint/TextHint"));

            // One round: Bob's share, jade, silk and ginseng loaded, the ships' start, Ann's partner on the jade ship.
            foreach (string m in new[] { Play.Msg(12, "{\"seatnum\":1,\"flag\":3,\"isskip\":false}"), Play.Msg(14, "{\"seatnum\":0,\"goods\":[3,1,2]}"), Play.Msg(15, "{\"seatnum\":0,\"timeout\":30}") })
            { GameServer.Deliver(m); s.Do("wait 2"); }
            // The goods order [3,1,2] from code 14 sets the three ship icons in the same order.
            Assert.Equal(new[] { "spriteShip3", "spriteShip1", "spriteShip2" }, new[] { 0, 1, 2 }.Select(i => Host.Session.Find("Game/panelShipSetPoint/shipIcon" + i).GetComponent<UnityEngine.UI.Image>().sprite.name));
            // Code 16 sets the ships' starting steps, and code 17 opens seat 0's turn to place a
            // partner.
            foreach (string m in new[] { Play.Msg(16, "{\"seatnum\":0,\"steps\":[5,4,0]}"), Play.Msg(17, "{\"seatnum\":0,\"timeout\":30}") })
            { GameServer.Deliver(m); s.Do("wait 3"); }
            // Ship 0 is the jade ship. The cost hint shows 3, and the confirm sends code 18 with
            // that cost.
            s.Do("tap Game/Ships/ship0 Ship.OnMouseUpAsButton");
            Assert.Equal("您需要为此支付3金币", Play.Text("Game/panelPutPartnerToship/textCostHint"));
            s.Do("tap Game/panelPutPartnerToship PanelPutPartnerToShip.Confirm");
            Assert.Equal(3, (int)Sent(18)["costcoin"]);
            // Ann on jade, Bob on port A and the insurance (+10), Cy on wreck A and silk; two rolls dock jade, the round wrecks the others.
            foreach (string m in new[] { "0,\"position\":20,\"costcoin\":3", "1,\"position\":4,\"costcoin\":4", "2,\"position\":7,\"costcoin\":4", "1,\"position\":10,\"costcoin\":0", "2,\"position\":14,\"costcoin\":3" })
            { GameServer.Deliver(Play.Msg(18, "{\"isskip\":false,\"seatnum\":" + m + "}")); s.Do("wait 4"); }
            // Each code 18 echo charges its seat. Ann has 30 - 5 - 3 = 22 and Cy has 30 - 4 - 3 =
            // 23.
            Assert.Equal(new[] { "22", "31", "23" }, new[] { 0, 1, 2 }.Select(i => Play.Text(Info + "player" + i + "/textGoldNum")));
            // Two code 28 rolls and the code 29 round end. Each is given 15 seconds for its
            // animations.
            foreach (string m in new[] { Play.Msg(28, "{\"nums\":[6,2,3]}"), Play.Msg(28, "{\"nums\":[3,1,1]}"), Play.Msg(29, "[]") })
            { GameServer.Deliver(m); s.Do("wait 15"); }
            // Only the fourth share price reads 5. The coins below follow as 22 + 36 = 58, 31 + 6
            // - 6 - 8 = 23 and 23 + 6 = 29.
            Assert.Equal(new[] { "0", "0", "0", "5" }, new[] { 1, 2, 3, 4 }.Select(i => Play.Text("Canvas/MarketStockPrice/StocksPrice/Price" + i + "/TextPriceStock" + i)));
            // Jade's 36 to Ann; port A's 6 to Bob, who insures wrecks A and B (6 + 8); wreck A's 6 to Cy, silk's seat nothing.
            Assert.Equal(new[] { "58", "23", "29" }, new[] { 0, 1, 2 }.Select(i => Play.Text(Info + "player" + i + "/textGoldNum")));

            // Code 125 is the ranked result. Seat 0 gains gold 5 and standings 3, which picks the
            // gain buttons.
            GameServer.Deliver(Play.Msg(125, "[{\"userid\":7,\"nickname\":\"Ann\",\"seatnum\":0,\"money\":60,\"gold\":5,\"standings\":3,\"iscomplete\":false},{\"userid\":8,\"nickname\":\"Bob\",\"seatnum\":1,\"money\":40,\"iscomplete\":false},{\"userid\":9,\"nickname\":\"Cy\",\"seatnum\":2,\"money\":20,\"iscomplete\":false}]"));
            s.Do("wait 3");
            Assert.Equal("Ann", Play.Text("Game/panelGameOver/playerRankInfo0/TextNickname"));
            Assert.Equal("60", Play.Text("Game/panelGameOver/playerRankInfo0/TextGoldNum"));
            Assert.True(Shown("panelGameOver/btn_zsjl"));                          // a gain: the reward button only
            Assert.False(Shown("panelGameOver/btn_zlbh"));
            // The user-info answer is set before the tap that leaves the game, so the hall has
            // data for the returning player.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1205,\"stone\":3}"));
            s.Do("tap Game/panelGameOver PanelGameOver.BtnGameContinue", "wait 3");
            // Continuing leads back to the hall, with the player seated in the room again.
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Equal("Ann", Play.Text("Canvas/Room/PlayerInfoRoot/Seat0/TextName"));
        }

        /// <summary>
        /// Bids beyond the coins on hand: within coins plus share loans, the mortgage hint opens;
        /// beyond that, the refusal opens. Neither sends a bid, and cancelling sends a pass.
        /// </summary>
        [Fact]
        public void BidAboveCoinsOffersALoanOrRefusesAndSkipSendsPass()
        {
            var s = Started();
            GameServer.Deliver(Play.Msg(8, "{\"seatnum\":0,\"price\":0,\"timeout\":30}"));
            s.Do("wait 1");
            // Forty-one increments from the start of 1 pass the 30 coins but stay within 30 + 24.
            for (int i = 0; i < 41; i++) s.Do("tap Game/panelBidDirector PanelBidDirector.OnClickInc");
            s.Do("tap Game/panelBidDirector PanelBidDirector.Confirm");       // 41 > 30 coins, but two shares lend 24
            Assert.True(Play.Shown("Game/panelMortgageHintMessage"));
            // Twenty more increments carry the bid past the 54 that coins and loans can cover.
            for (int i = 0; i < 20; i++) s.Do("tap Game/panelBidDirector PanelBidDirector.OnClickInc");
            s.Do("tap Game/panelBidDirector PanelBidDirector.Confirm");       // 61 is beyond even a loan
            Assert.True(Play.Shown("Game/panelUnableActionHintMessage"));
            // Neither panel let a code 9 bid out.
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.Contains("\"code\":9,"));
            // Cancel sends code 9 with isskip set, the pass.
            s.Do("tap Game/panelBidDirector PanelBidDirector.Cancel");
            Assert.True((bool)Sent(9)["isskip"]);
        }

        /// <summary>
        /// With 3 coins, port A's cost of 4 needs a loan. Mortgaging both shares sends one code 19
        /// entry, and the server's code 20 answer lets the placement go out.
        /// </summary>
        [Fact]
        public void PartnerSpotBeyondCoinsAsksToMortgageAShareThenPlaces()
        {
            // Seat 0 starts with 3 coins and a single share entry holding two of flag 0.
            var s = Started(init: Poor("2,\"stocks\":[{\"flag\":0,\"num\":2}]"));
            GameServer.Deliver(Play.Msg(17, "{\"seatnum\":0,\"timeout\":30}"));
            s.Do("wait 1");
            PlaceOn(s, 4);                                                       // port A costs 4: the share lends 12
            Assert.True(Play.Shown("Game/panelMortgageHintMessage"));
            s.Do("tap Game/panelMortgageHintMessage PanelMortgageHintMessage.Confirm");
            // The mortgage panel shows the two shares held of the first flag.
            Assert.Equal("2", Play.Text("Game/panelMortgageStock/textStockHoldNum0"));
            // Two taps on the same share add up into one entry with num 2 rather than two entries.
            s.Do("tap Game/panelMortgageStock PanelMortgageStock.OnClick 0", "tap Game/panelMortgageStock PanelMortgageStock.OnClick 0", "tap Game/panelMortgageStock PanelMortgageStock.Confirm");
            JsonData loan = Sent(19)["stocks"];
            Assert.Equal(1, loan.Count);                                         // both shares in one entry
            Assert.Equal(0, (int)loan[0]["flag"]);
            Assert.Equal(2, (int)loan[0]["num"]);
            // Code 20 answers with 3 + 2 × 12 = 27 coins and both shares on loan.
            GameServer.Deliver(Play.Msg(20, "{\"seatnum\":0,\"money\":27,\"stocks\":[{\"flag\":0,\"num\":2,\"loannum\":2}]}"));
            s.Do("wait 1");
            Assert.Equal(4, (int)Sent(18)["position"]);                          // the loan made, the partner goes
        }

        /// <summary>
        /// With 3 coins and no shares, port A is refused and nothing is sent. Cancelling the
        /// refusal re-enables the spots, and port C at 2 coins goes through.
        /// </summary>
        [Fact]
        public void PartnerSpotBeyondCoinsAndSharesIsRefusedAndItsCancelLetsThePlayerPlaceAgain()
        {
            // Seat 0 holds 3 coins and an empty share list, so nothing can be mortgaged.
            var s = Started(init: Poor("0,\"stocks\":[]"));
            GameServer.Deliver(Play.Msg(17, "{\"seatnum\":0,\"timeout\":30}"));
            s.Do("wait 1");
            PlaceOn(s, 4);
            Assert.True(Play.Shown("Game/panelUnableActionHintMessage"));
            // While the refusal is open, the other spots' colliders are off, so no second
            // placement can start.
            Assert.False(Touchable(6));
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.Contains("\"code\":18,"));
            // Cancelling closes the refusal and turns the spot colliders back on.
            s.Do("tap Game/panelUnableActionHintMessage PanelUnableActionHintMessage.Cancel");
            Assert.False(Play.Shown("Game/panelUnableActionHintMessage"));
            Assert.True(Touchable(6));
            PlaceOn(s, 6);                                                       // port C costs 2
            // The 3 coins cover the cost of 2, so code 18 goes out directly.
            Assert.Equal(2, (int)Sent(18)["costcoin"]);
        }

        /// <summary>
        /// A code 100 sync rebuilds the seats' coins and the director icon and reopens the
        /// share-buy step. A later share offer starts with no pick, so confirming sends nothing
        /// until a choice or a cancel.
        /// </summary>
        [Fact]
        public void RejoinSyncRestoresPlayersAndReopensTheCurrentStep()
        {
            var s = Started();
            // Ann rejoins while it is her turn to buy a share; Bob is harbour master for 8.
            string players = JsonMapper.ToObject(Init)["playerlist"].ToJson().Replace("\"userid\":8,\"seatnum\":1,\"money\":30", "\"userid\":8,\"seatnum\":1,\"money\":22");
            // The sync carries action 11 (the share step) for userid 7, the full player list, and
            // game info naming seat 1 as harbour master.
            GameServer.Deliver(Play.Msg(100, "{\"userid\":7,\"action\":11,\"timeout\":20,\"player\":{\"seatnum\":0},\"playerlist\":" + players + ",\"gameinfo\":{\"stocks\":" + Stocks + ",\"positions\":[],\"harborMaster\":{\"seatnum\":1,\"price\":8},\"ships\":[]}}"));
            s.Do("wait 2");
            Assert.Equal("22", Play.Text(Info + "player1/textGoldNum"));
            Assert.True(Host.Session.Find(Info + "player1/imageDirectorIcon").activeSelf);
            Assert.True(Shown("panelBuyStock"));
            // Picking share 1 and confirming sends code 12 with flag 1.
            s.Do("tap Game/panelBuyStock PanelBuyStock.Onclick 1", "tap Game/panelBuyStock PanelBuyStock.Confirm");
            Assert.Equal(1, (int)Sent(12)["flag"]);
            // A second offer for seat 0 reopens the buy panel.
            GameServer.Deliver(Play.Msg(11, "{\"seatnum\":0,\"stocks\":" + Stocks + ",\"timeout\":30}"));
            s.Do("wait 1", "tap Game/panelBuyStock PanelBuyStock.Confirm");   // the next offer keeps no earlier pick
            // The confirm with no pick sent no code 12.
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.Contains("\"code\":12,"));
            // Cancel sends the skip.
            s.Do("tap Game/panelBuyStock PanelBuyStock.Cancel");
            Assert.True((bool)Sent(12)["isskip"]);
        }

        /// <summary>
        /// The tutorial plays to its result on local steps. Each step shows one guide page, and no
        /// game move is sent to the server.
        /// </summary>
        [Fact]
        public void TutorialRunsItsRecordedStepsToTheEnd()
        {
            var s = Play.LoggedIn();
            s.Launch(GameType.Manila);                                  // first launch: the tutorial
            s.Do("wait 2");
            // The GameGuide object's children are the guide pages, one active at a time.
            Transform guide = Host.Session.Find("GameGuide").transform;
            // Returns the index of the single active page. Single throws when none or several are
            // active, which fails the test.
            System.Func<int> shown = () => Enumerable.Range(0, guide.childCount).Single(i => guide.GetChild(i).gameObject.activeSelf);
            // Runs a step's taps, then waits 4 seconds for the next page to come up.
            System.Action<string[]> step = taps => { s.Do(taps); s.Do("wait 4"); };
            Assert.Equal(0, shown());
            step(new[] { "tap Canvas/PanelGuideNotice MNL_PanelGameGuideNotice.BtnConfirm" });
            Assert.Equal("40", Play.Text(Info + "player2/textGoldNum"));            // the robots are seated
            // One increment and a confirm make the tutorial's director bid.
            step(new[] { "tap Game/panelBidDirector PanelBidDirector.OnClickInc", "tap Game/panelBidDirector PanelBidDirector.Confirm" });
            step(new[] { "tap Game/panelBuyStock PanelBuyStock.Onclick 1" });   // the tutorial wants the first share
            // After the pick of share 1 the guide shows page 2. The next step picks share 0 and
            // confirms.
            Assert.Equal(2, shown());
            step(new[] { "tap Game/panelBuyStock PanelBuyStock.Onclick 0", "tap Game/panelBuyStock PanelBuyStock.Confirm" });
            // Three shares picked and confirmed in the select panel.
            step(new[] { "tap Game/panelSelectStock PanelSelectStock.Onclick 0", "tap Game/panelSelectStock PanelSelectStock.Onclick 1", "tap Game/panelSelectStock PanelSelectStock.Onclick 2", "tap Game/panelSelectStock PanelSelectStock.Confirm" });
            Assert.Equal(4, shown());
            string inc = "tap Game/panelShipSetPoint PanelShipSetPoint.OnClickInc ";
            // Three increments for each of ships 0, 1 and 2, then a confirm.
            step(new[] { inc + 0, inc + 0, inc + 0, inc + 1, inc + 1, inc + 1, inc + 2, inc + 2, inc + 2, "tap Game/panelShipSetPoint PanelShipSetPoint.Confirm" });
            step(new[] { "tap Game/Pirates Pirates.OnMouseUpAsButton" });
            step(new[] { "tap Game/panelPayCoinHint PanelPayCoinHint.Confirm", "wait 25" });   // two dice rolls play out
            Assert.Equal(9, shown());
            step(new[] { "tap Game/panelPirateRobberyAction PanelPirateRobberyAction.Confirm", "wait 30" });
            Assert.Equal(11, shown());
            Assert.Equal("Ann", Play.Text("Game/panelGameOver/playerRankInfo0/TextNickname"));
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.Contains("\"code\":9,") || m.Contains("\"code\":12,"));   // the tutorial sends no moves
        }

        /// <summary>
        /// The room list without userid 7, so the session's own player is in the room but holds no
        /// seat.
        /// </summary>
        const string Watched = "{\"playerlist\":[{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":9,\"nickname\":\"Cy\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true},{\"userid\":10,\"nickname\":\"Dee\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":true,\"isonline\":true}]}";

        /// <summary>
        /// A watcher gets watch mode, no own panel and no bid dialog, and may leave through the
        /// back button.
        /// </summary>
        [Fact]
        public void WatcherSeesTheTableWithoutOwnPanelAndMayLeave()
        {
            var s = Started(Watched);                                                 // Ann is in the room, not seated
            Assert.Equal(RunMode.Watch, Manila.MNL_MainGame.mode);
            Assert.False(Host.Session.Find("Game").transform.Find("panelPlayerSelf").gameObject.activeSelf);
            // Seat 1 in this list is Cy, whose panel shows the init's 30 coins.
            Assert.Equal("30", Play.Text(Info + "player1/textGoldNum"));
            GameServer.Deliver(Play.Msg(8, "{\"seatnum\":0,\"price\":0,\"timeout\":30}"));
            s.Do("wait 1");
            // A bid turn for seat 0 opens no dialog for a watcher.
            Assert.False(Shown("panelBidDirector"));
            Assert.True(Host.Session.Find("Canvas/RoomTop/Content/BtnGameBack").activeSelf);
            s.Do("tap Game MNL_MainGame.Btn_BackGame", "wait 1");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// A recorded match is replayed through the game's handler. All four messages play, the
        /// coins and result show, and nothing goes to the server.
        /// </summary>
        [Fact]
        public void ReplayPlaysRecordedMessagesThroughTheGameHandler()
        {
            var s = Play.InHall(GameType.Manila);
            // A header, then one message per line: the room list (101), the init (7), the
            // harbour-master result (10) with seat 1 paying 7, and the ranked result (125).
            s.Replay("http://files.example/record/manila1.rec", Play.Head() + Play.Msg(101, Players) + "\n" + Play.Msg(7, Init) + "\n" + Play.Msg(10, "{\"seatnum\":1,\"price\":7}") + "\n"
                + Play.Msg(125, "[{\"userid\":7,\"nickname\":\"Ann\",\"seatnum\":0,\"money\":60,\"standings\":3}]") + "\n");
            s.Do("wait 40");
            Assert.Equal("Manila", SceneManager.GetActiveScene().name);
            // Four of four recorded messages have played.
            Assert.Equal("4/4", Play.Text("Canvas/Replay/num"));
            // Seat 1 paid 7 for the harbour master, so 30 - 7 = 23.
            Assert.Equal("23", Play.Text(Info + "player1/textGoldNum"));
            Assert.Equal("Ann", Play.Text("Game/panelGameOver/playerRankInfo0/TextNickname"));
            Assert.False(Shown("panelGameOver/btn_zsjl") || Shown("panelGameOver/btn_zlbh"));   // a replay shows neither
            // The replay sent nothing to the game server.
            Assert.Empty(GameServer.TakeSent());
        }
    }
}
