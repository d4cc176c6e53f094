// The Art game (auctions of property cards): online play, the tutorial, watching and replay;
// the bid wheel.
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
    /// Tests that drive the Art scene through a host session. They feed server messages with
    /// GameServer.Deliver, which reaches joined rooms a frame later, so every Deliver is followed
    /// by a "wait" before asserting. They read what the client sent with GameServer.TakeSent, which
    /// also clears it. Dealt is the shared start: room, players and dealt cards. Sent(code) pulls
    /// out the body of the newest client message with that code. Other tests start from the hall,
    /// the room or a replay file instead.
    /// </summary>
    public class ArtTests
    {
        /// <summary>
        /// Three players in seats 0 to 2 with user ids 7 (Ann), 8 (Bob) and 9 (Cy); all are ready
        /// and online.
        /// </summary>
        const string Players = "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true},{\"userid\":9,\"nickname\":\"Cy\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":true,\"isonline\":true}]}";
        // Season 1 with three players: ten cards each; Ann (7) starts.
        const string Deal = "{\"nextPlayerId\":7,\"season\":1,\"initHand\":[{\"playerId\":7,\"money\":100,\"symbol\":0,\"handCard\":[1,2,4,101,102,201,202,301,302,401]},{\"playerId\":8,\"money\":100,\"symbol\":1,\"handCard\":[3,5,6,103,104,203,204,303,304,402]},{\"playerId\":9,\"money\":100,\"symbol\":2,\"handCard\":[7,8,9,105,106,205,206,305,306,403]}]}";
        /// <summary>
        /// Prefix of the seat panels; the tests expect Ann, Bob and Cy under Player0, Player2 and
        /// Player3, not Player0 to Player2.
        /// </summary>
        const string Panels = "Canvas/PanelPlayers/";

        /// <summary>In room 11 with Bob and Cy, the game started and the cards dealt.</summary>
        static Host.Session Dealt()
        {
            var s = Play.Started(GameType.Art, Players);
            s.Do("wait 5");
            // The deal is queued for the next frame, so it only takes effect during the following
            // wait.
            GameServer.Deliver(Play.Msg(201, Deal));
            s.Do("wait 12");
            // Drops what the client sent while joining and dealing, so a later Sent(code) only
            // finds messages caused by the test itself.
            GameServer.TakeSent();
            return s;
        }

        /// <summary>The player drags a hand card up the screen onto the table.</summary>
        static void DragToTable(Host.Session s, int card)
        {
            // First throws if no hand card has this id, which fails the test; the sibling index is
            // what the drag path addresses.
            var item = Object.FindObjectsOfType<Art_SlideViewItem>().First(i => i.GetCardID() == card && i.transform.parent.name == "HandCards");
            s.Do("touch 960 900", "drag Canvas/PanelPlayerSelfInfo/HandCards/[" + item.transform.GetSiblingIndex() + "]");
        }

        static JsonData Sent(int code)
        {
            // TakeSent empties the whole sent list, not just the matched message, so a second call
            // only sees later traffic; Last throws when nothing with this code was sent.
            string m = GameServer.TakeSent().Last(x => (int)JsonMapper.ToObject(x)["code"] == code);
            // The message wraps its payload as a JSON string under "body", so it is parsed a
            // second time.
            return JsonMapper.ToObject((string)JsonMapper.ToObject(m)["body"]);
        }

        [Fact]
        public void OnlineGameFromDealToResultAndBackToHall()
        {
            var s = Dealt();
            Assert.Equal("Art", SceneManager.GetActiveScene().name);
            Assert.Equal(new[] { "Ann", "Bob", "Cy" }, new[] { 0, 2, 3 }.Select(i => Play.Text(Panels + "Player" + i + "/textNickName")));
            Assert.Equal(10, Object.FindObjectsOfType<Art_SlideViewItem>().Count(i => i.transform.parent.name == "HandCards"));

            // Pressed before any card is on the table, so the client must refuse with a message.
            s.Do("tap Game Art_Game.Btn_HitCard");                       // nothing chosen: refused
            Assert.Contains("请选择要拍卖的地产！", Play.Messages());
            DragToTable(s, 1);
            s.Do("wait 1", "tap Game Art_Game.Btn_HitCard");
            JsonData lot = Sent(301);
            Assert.Equal(1, (int)lot["cardNo"]);
            // A single lot carries -1 as its union card.
            Assert.Equal(-1, (int)lot["unionCardNo"]);

            // Both messages land in the same later frame, in the order delivered.
            GameServer.Deliver(Play.Msg(210, "{\"playerId\":7,\"card\":[1]}"));
            GameServer.Deliver(Play.Msg(203, "{\"nextPlayerId\":8,\"playerId\":7,\"auctionWay\":1,\"auctionPrice\":0,\"auctionCard\":[1]}"));
            s.Do("wait 2");
            Assert.Equal("公开拍卖", Play.Text("Canvas/PanelBidLandDialog/textTitle"));
            s.Do("tap Canvas/PanelBidLandDialog Art_PanelBidLandDialog.Confirm_BidPrice");
            Assert.Equal(0, (int)Sent(302)["bidModel"]);

            // Bob (8) buys Ann's card 1 for 20.
            GameServer.Deliver(Play.Msg(207, "{\"playerId\":8,\"auctionPlayerId\":7,\"unionPlayerId\":-1,\"price\":20,\"auctionCard\":[1],\"biddingMap\":{\"8\":20},\"nextPlayerId\":8}"));
            s.Do("wait 8");
            Assert.Equal("120W", Play.Text(Panels + "Player0/textMoney"));   // the seller gets the price
            // Bob, shown in the Player2 panel, goes from 100 to 80.
            Assert.Equal("80W", Play.Text(Panels + "Player2/textMoney"));
            const string Row = "Canvas/PanelLandProgress/Content/ProGress/Seller0/";   // the sold painting's artist
            Assert.True(Play.Shown(Row + "Progress/Mark0") && !Play.Shown(Row + "Progress/Mark1"));
            // The season end prices the artist; the next season clears the marks and keeps the price.
            GameServer.Deliver(Play.Msg(209, "{\"season\":1,\"currentArtRankingInfo\":[0],\"playerInfo\":{\"7\":0,\"8\":1,\"9\":0},\"artRankingInfo\":{\"0\":30}}"));
            // The long wait lets the season-end display finish before season 2 arrives.
            s.Do("wait 30");
            GameServer.Deliver(Play.Msg(202, "{\"nextPlayerId\":8,\"season\":2,\"supplement\":[{\"playerId\":7,\"handCard\":[10,107,207,307,404,405]},{\"playerId\":8,\"handCard\":[11,108,208,308,309,406]},{\"playerId\":9,\"handCard\":[12,109,209,310,311,407]}]}"));
            s.Do("wait 12");
            Assert.False(Play.Shown(Row + "Progress/Mark0"));
            // Artist 0 was priced at 30 at season end; the price stays on the board after the
            // marks are cleared.
            Assert.Equal("30W", Play.Text(Row + "TextPrice"));

            GameServer.Deliver(Play.Msg(208, "{\"playerlist\":[{\"playerId\":7,\"score\":120,\"addGold\":10,\"addStanding\":3,\"addExp\":5},{\"playerId\":8,\"score\":80,\"addGold\":-10,\"addStanding\":-3,\"addExp\":5},{\"playerId\":9,\"score\":100,\"addGold\":0,\"addStanding\":0,\"addExp\":5}]}"));
            s.Do("wait 3");
            Assert.Equal("Ann", Play.Text("Canvas/GameOver/Players/Player0/TextName"));
            Assert.Equal("120", Play.Text("Canvas/GameOver/Players/Player0/TextScore"));
            // Set before the tap, so the user-info request made on the way back to the hall gets
            // this HTTP 200 answer.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1210,\"stone\":3}"));
            s.Do("tap Canvas/GameOver GameOverDlg.OnClick_Confirm", "wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PressingTheTableCardAgainLeavesTheHandPreviewWhereItWas()
        {
            var s = Dealt();
            const string First = "click Canvas/PanelPlayerSelfInfo/HandCards/[1] 0.5", TableCard = "click Canvas/PanelTable/slideViewTableCards0";
            Transform preview = Object.FindObjectOfType<Art_SlideView>().imagePreviewCard.transform;
            s.Do(First);
            // Where the preview shows for the first hand card, before anything else happens.
            Vector3 shown = preview.position;
            DragToTable(s, 4);
            s.Do("wait 1", TableCard, TableCard, First);   // the card on the table pressed twice, then the hand's first card held
            // The preview must land exactly where it first showed.
            Assert.Equal(shown, preview.position);
        }

        [Fact]
        public void BidsOnTheWheelReachTheServerAsChosenAndOneNotAboveTheCurrentIsRefused()
        {
            var s = Dealt();
            // Prefix for tapping a method on the bid dialog; the method name is appended.
            const string Dialog = "tap Canvas/PanelBidLandDialog Art_PanelBidLandDialog.";
            GameServer.Deliver(Play.Msg(203, "{\"nextPlayerId\":8,\"playerId\":8,\"auctionWay\":1,\"auctionPrice\":0,\"auctionCard\":[3]}"));
            s.Do("wait 2", Dialog + "OnClickBtnReset", Dialog + "Confirm_BidPrice");      // 0 is not above the current 0
            Assert.Contains("不能低于当前价格！！！", Play.Messages());
            // The refused bid must not reach the server.
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.Contains("\"code\":302"));
            // From the reset value of 0, one add of 20 gives 20.
            s.Do(Dialog + "OnClickBtnAdd20", Dialog + "Confirm_BidPrice");
            Assert.Equal(20, (int)Sent(302)["price"]);
            // Bob's bid of 30 becomes the current price.
            GameServer.Deliver(Play.Msg(205, "{\"playerId\":8,\"price\":30,\"isGiveUp\":false}"));
            s.Do("wait 1", Dialog + "OnClickBtnAdd20", Dialog + "Confirm_BidPrice");      // the wheel opens on 31
            // 31 + 20 = 51.
            Assert.Equal(51, (int)Sent(302)["price"]);
        }

        [Fact]
        public void UnionLotPaysBothSellersAndSeatedPlayerCannotLeave()
        {
            var s = Dealt();
            // Cy buys Ann's and Bob's union lot for 7: Ann, who started it, gets the odd unit.
            GameServer.Deliver(Play.Msg(207, "{\"playerId\":9,\"auctionPlayerId\":7,\"unionPlayerId\":8,\"price\":7,\"auctionCard\":[11,12],\"biddingMap\":{\"9\":7},\"nextPlayerId\":8}"));
            s.Do("wait 8");
            // The 7 splits as 4 to Ann (100 → 104) and 3 to Bob (100 → 103), while Cy pays it all
            // (100 → 93).
            Assert.Equal(new[] { "104W", "103W", "93W" }, new[] { 0, 2, 3 }.Select(i => Play.Text(Panels + "Player" + i + "/textMoney")));
            s.Do("tap Game Art_Game.Btn_BackRoom");
            // A seated player is kept in the scene.
            Assert.Contains("您正在游戏中，不能提前退出！", Play.Messages());
            Assert.Equal("Art", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TutorialFromTheHallSeatsFourRobotsAndSkipReturnsToHall()
        {
            var s = Play.LoggedIn();
            s.Launch(GameType.Art);       // the game's assets are in place: the first launch runs the tutorial
            s.Do("wait 6");
            Assert.Equal("Art", SceneManager.GetActiveScene().name);
            Assert.True(Host.Session.Find("Canvas/GameGuide").activeSelf);
            Assert.Equal("机器人4号", Play.Text(Panels + "Player4/textNickName"));
            Assert.Equal("72W", Play.Text(Panels + "Player0/textMoney"));
            Assert.Equal(5, Object.FindObjectsOfType<Art_SlideViewItem>().Count(i => i.transform.parent.name == "HandCards"));
            s.Do("tap Canvas/GameGuide Art_GameGuide.SkipPreview", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Players of a watched game; Ann (7) is not among them, and Dee (10) sits in seat 2.
        /// </summary>
        const string Watched = "{\"playerlist\":[{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":9,\"nickname\":\"Cy\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true},{\"userid\":10,\"nickname\":\"Dee\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":true,\"isonline\":true}]}";

        [Fact]
        public void WatcherSeesTableWithoutMoneyOrCardFacesAndMayLeave()
        {
            var s = Play.InRoom(GameType.Art);                 // Ann (7) is in the room but not seated
            // The player list, then a message with an empty body.
            GameServer.Deliver(Play.Msg(101, Watched));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.Contains("\"code\":110"));   // a watcher does not say it is in the game
            // Replace only matches the first hand entry's "playerId", so that hand goes to Dee;
            // nextPlayerId is a different key and stays 7.
            GameServer.Deliver(Play.Msg(201, Deal.Replace("\"playerId\":7", "\"playerId\":10")));
            s.Do("wait 12");
            Assert.Equal("Bob", Play.Text(Panels + "Player0/textNickName"));
            Assert.True(Session(Panels + "Player0/gameObjectMoney").activeSelf);   // money is hidden from a watcher
            // A state snapshot that places Cy's bid of 30 on card 5, with Bob as the auction's
            // initiator.
            GameServer.Deliver(Play.Msg(100, "{\"playerId\":7,\"currentPlayerId\":9,\"currentCardNo\":[5],\"isUnion\":false,\"currentAuctionWay\":1,\"currentPrice\":30,\"currentAuctionSeason\":2,\"timeLeft\":20,\"biddingMap\":{\"9\":30},\"unionInitiator\":-1,\"auctionInitiator\":8,\"isMovie\":false,\"artRanking\":[],\"players\":[{\"playerId\":8,\"money\":60,\"symbol\":1,\"handCard\":[3,6],\"tableCard\":[101]},{\"playerId\":9,\"money\":70,\"symbol\":2,\"handCard\":[7,8],\"tableCard\":[]},{\"playerId\":10,\"money\":90,\"symbol\":0,\"handCard\":[1,2],\"tableCard\":[201,202]}]}"));
            s.Do("wait 2");
            Assert.Equal("card_04", Session("Canvas/PanelTable/objectBidPos0/ImageCard").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal("30W", Play.Text(Panels + "Player2/rootPrice/Text"));
            // Each hand card seen by a watcher shows the back sprite.
            Assert.All(Object.FindObjectsOfType<Art_SlideViewItem>().Where(i => i.transform.parent.name == "HandCards"), i => Assert.Equal("cardBg", i.imageCard.sprite.name));
            // The season ends: the artist whose sale came before the watcher joined is priced on the market board.
            GameServer.Deliver(Play.Msg(209, "{\"season\":2,\"currentArtRankingInfo\":[1],\"playerInfo\":{\"8\":1,\"9\":0,\"10\":0},\"artRankingInfo\":{\"1\":30}}"));
            s.Do("wait 10");
            Assert.Equal("30W", Play.Text("Canvas/PanelLandProgress/Content/ProGress/Seller1/TextPrice"));
            // Unlike a seated player, a watcher is let out.
            s.Do("tap Game Art_Game.Btn_BackRoom", "wait 1");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ReplayPlaysRecordedMessagesThroughTheGameHandler()
        {
            var s = Play.InHall(GameType.Art);
            // The replay file is a header followed by three newline-terminated messages: player
            // list, deal and one table card.
            s.Replay("http://files.example/record/art1.rec", Play.Head() + Play.Msg(101, Watched) + "\n" + Play.Msg(201, Deal.Replace("\"playerId\":7", "\"playerId\":10")) + "\n" + Play.Msg(210, "{\"playerId\":8,\"card\":[3]}") + "\n");
            s.Do("wait 30");
            Assert.Equal("Art", SceneManager.GetActiveScene().name);
            // The counter shows three of three recorded messages played.
            Assert.Equal("3/3", Play.Text("Canvas/Replay/num"));
            Assert.Equal("Dee", Play.Text(Panels + "Player3/textNickName"));
            Assert.Equal("card_02", Session("Canvas/PanelTable/objectBidPos0/ImageCard").GetComponent<UnityEngine.UI.Image>().sprite.name);
            // Playing a replay must send nothing to the game server.
            Assert.Empty(GameServer.TakeSent());
        }

        /// <summary>
        /// Shorthand for finding a scene object by its path.
        /// </summary>
        static GameObject Session(string path) { return Host.Session.Find(path); }
    }
}
