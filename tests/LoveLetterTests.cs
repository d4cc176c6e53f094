// LoveLetter — the online game and the game against the computer; the discard pile's preview; its three slots apart.
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit calls Dispose after each test. It leaves the room, clears LLData and puts the static
    /// run mode back to Net, because the AI, watch and replay tests change that static and it would
    /// otherwise carry into the next test.
    /// </summary>
    public class LoveLetterTests : System.IDisposable
    {
        public void Dispose() { NetManager.Instance().RequestLeaveRoom(); LLData.Instance().ResetData(); LLData.runMode = LLRunMode.Net; }

        /// <summary>
        /// One playerlist entry, always ready and online, seated at the given seat number.
        /// </summary>
        static string Member(int id, string name, int seat) =>
            "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}";
        /// <summary>
        /// User 7 sits at seat 0 and is the local player, since hands and sent messages are checked
        /// for user 7; user 8 sits at seat 1.
        /// </summary>
        static readonly string Players = "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}";
        // Ann holds a Prince (5), Bob a Priest (2); a Countess is set aside, two Guards and the Princess lie open.
        const string Start = "{\"paiduicards\":[1,1,1,2,2,3,3,4,4,5,5,6],\"chupaicards\":[],\"removecard\":[7],\"removecardfortwo\":[1,1,8],\"playerhandcards\":{\"7\":[5],\"8\":[2]},\"playerscore\":[0,0],\"playerisout\":[0,0],\"playeriswudi\":[0,0],\"gamenum\":1}";
        const string Root = "Canvas/GameRoot";

        /// <summary>
        /// Starts a LoveLetter room with the two players, then waits three seconds so the
        /// LoveLetter scene is up before any game message is delivered.
        /// </summary>
        static Session Online()
        {
            var s = Play.Started(GameType.LoveLetter, Players);
            s.Do("wait 3");
            return s;
        }

        /// <summary>
        /// Card codes of the hand in child order; a drawn card comes after the dealt one, so a hand
        /// checked as {5, 3} means 5 was dealt and 3 drawn.
        /// </summary>
        static int[] Hand() => Session.Find(Root + "/HandCardRoot").GetComponentsInChildren<LLCard>().Select(c => c.cardCode).ToArray();
        /// <summary>
        /// Keeps only sent messages whose code begins with the digits 10, which covers the 10xx
        /// game codes such as 1002 and 1009; other traffic is ignored.
        /// </summary>
        static string[] Sent() => GameServer.TakeSent().Where(m => m.StartsWith("{\"code\":10")).ToArray();

        /// <summary>The player drags a hand card onto a seat.</summary>
        static void Drag(Session s, int cardCode, int seat)
        {
            // First throws if no hand card has that code, so a test that drags a card it does not
            // hold fails here.
            Transform card = Session.Find(Root + "/HandCardRoot").GetComponentsInChildren<LLCard>().First(c => c.cardCode == cardCode).transform;
            // Seats are PlayerRoot children named by seat number, and seat 0 is the local player.
            s.Do("drag " + Seated.PathOf(card) + " " + Root + "/PlayerRoot/" + seat);
        }

        [Fact]
        public void OnlineGameDealsDrawsPlaysAndEnds()
        {
            var s = Online();
            Assert.Equal("LoveLetter", SceneManager.GetActiveScene().name);
            // Code 1000 deals from Start; the four seconds cover the deal before the seats and the
            // hand are read.
            GameServer.Deliver(Play.Msg(1000, Start));
            s.Do("wait 4");
            Assert.Equal("Ann", Play.Text(Root + "/PlayerRoot/0/TextName"));
            Assert.Equal("Bob", Play.Text(Root + "/PlayerRoot/1/TextName"));
            Assert.Equal("第1轮", Play.Text(Root + "/RoundTextRoot/Text"));
            Assert.Equal(new[] { 5 }, Hand());
            // The opponent's seat shows one card for the one card it holds.
            Assert.Single(Session.Find(Root + "/PlayerRoot/1/PlayerCard").GetComponentsInChildren<LLCard>());

            // Code 1005 is user 7's draw of a Baron, and its hand list already holds both cards;
            // 1007 then hands the turn to user 7.
            GameServer.Deliver(Play.Msg(1005, "{\"userid\":7,\"cardcode\":3,\"playerhandcards\":{\"7\":[5,3],\"8\":[2]},\"paiduicards\":[1,1,1,2,2,3,4,4,5,5,6]}"));
            GameServer.Deliver(Play.Msg(1007, "{\"nowactionuserid\":7}"));
            s.Do("wait 2");
            Assert.Equal("你的回合，请出牌", Play.Text(Root + "/tipsRoot/Text"));
            Assert.Equal(new[] { 5, 3 }, Hand());
            // Discards everything sent so far, so the next check sees only what the drags produce.
            Sent();
            Drag(s, 3, 0);                                       // a Baron on oneself is refused
            Assert.Empty(Sent());
            // The refusal appears in a message box, and no play goes out.
            Assert.Equal("不可对自己打出王爷", Play.Text("Canvas/MessageBoxPrefab(Clone)/ImageMask/Text"));
            Drag(s, 3, 1);
            s.Do("wait 1");
            // The play is sent as code 1002 with its body as an escaped JSON string: target 8,
            // card 3, and the sender's id as the string "7" rather than a number.
            Assert.Equal(new[] { "{\"code\":1002,\"fromserver\":false,\"body\":\"{\\\"touserid\\\":8,\\\"cardcode\\\":3,\\\"userid\\\":\\\"7\\\"}\"}" }, Sent());

            // The server confirms the Baron (1006) and puts user 8 out (1001); the ten seconds let
            // the result panel run before the discard pile and seat 1 are read.
            GameServer.Deliver(Play.Msg(1006, "{\"userid\":7,\"cardcode\":3,\"touserid\":8,\"playerhandcards\":{\"7\":[5],\"8\":[2]},\"chupaicards\":[3]}"));
            GameServer.Deliver(Play.Msg(1001, "{\"outuserid\":8}"));
            s.Do("wait 10");
            Assert.Equal("card3", Session.Find(Root + "/abandonCardRoot/TopImage").GetComponent<Image>().sprite.name);
            Assert.Equal("seatBgOut", Session.Find(Root + "/PlayerRoot/1/SeatBg").GetComponent<Image>().sprite.name);

            // Code 1013 ends the game. Players are listed with user 8 first, and playerscore pairs
            // with that order (8 has 3, 7 has 7), but the rows follow the sort_ ranks, so row 0 is
            // user 7 with score 7 and the 20 gold from gold_7.
            GameServer.Deliver(Play.Msg(1013, "{\"time\":300,\"turnnum\":5,\"exp_7\":10,\"stand_7\":5,\"gold_7\":20,\"players\":[{\"nickname\":\"Bob\",\"skinurl\":[\"\"],\"iconurl\":\"\",\"userid\":8},{\"nickname\":\"Ann\",\"skinurl\":[\"\"],\"iconurl\":\"\",\"userid\":7}],\"playerscore\":[3,7],\"sort_7\":1,\"sort_8\":2}"));
            s.Do("wait 2");
            Assert.Equal("Ann", Play.Text(Root + "/GameOver/Players/Player0/TextName"));
            Assert.Equal("7", Play.Text(Root + "/GameOver/Players/Player0/TextScore"));
            Assert.Equal("20", Play.Text(Root + "/GameOver/Players/Player0/TextGold"));
            // The user info answer is set before confirming, and the confirm then returns to the
            // hall.
            WebServerStandIn.WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1220}"));
            s.Do("tap " + Root + "/GameOver GameOverDlg.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // Only errors whose stack trace mentions " LL" or "LoveLetter" fail the test; errors
            // from other code are tolerated.
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains(" LL") || e.StackTrace.Contains("LoveLetter"));
        }
        [Fact]
        public void GameAgainstComputerJoinsTheRobotRoomAndPlaysAgainstSeatZero()
        {
            var s = Play.InHall(GameType.LoveLetter);
            // The room the computer game gets has id 12 and one seat.
            WebServerStandIn.WebServer.SetResponse("CreateRoomService", Play.Ok("{\"roomid\":12,\"gameid\":13,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":45,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}"));
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2");
            // The create request itself asks for a one-seat room.
            Assert.Contains("\"maxnum\":1", DESEncrypt.Decrypt(WebServerStandIn.WebServer.RequestsTo("CreateRoomService").Last().Body));
            Assert.Equal(12, NetManager.Instance().userData.curRoomData.roomid);
            // Code 101 seats user 7 alone; code 105, with an empty body, is delivered next, and
            // the LoveLetter scene then loads.
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(7, "Ann", 0) + "]}"));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 3");
            Assert.Equal("LoveLetter", SceneManager.GetActiveScene().name);
            // Giving the second hand to user 0 instead of 8 puts the game in AI mode, and seat 1
            // gets a fixed name with no playerlist entry behind it.
            GameServer.Deliver(Play.Msg(1000, Start.Replace("\"8\":", "\"0\":")));
            s.Do("wait 4");
            Assert.Equal(LLRunMode.AI, LLData.runMode);
            Assert.Equal("机器人", Play.Text(Root + "/PlayerRoot/1/TextName"));
            Assert.True(Session.Find(Root + "/giveUpBtn").activeSelf);
            // User 0 draws a Guard and plays it on user 7, guessing 5; the result panel for seat 1
            // shows that guess.
            GameServer.Deliver(Play.Msg(1005, "{\"userid\":0,\"cardcode\":1,\"playerhandcards\":{\"7\":[5],\"0\":[2,1]}}"));
            GameServer.Deliver(Play.Msg(1006, "{\"userid\":0,\"cardcode\":1,\"touserid\":7,\"tocardcode\":5,\"playerhandcards\":{\"7\":[5],\"0\":[2]},\"chupaicards\":[1]}"));
            s.Do("wait 3");                                    // the computer's Guard names Ann's Prince
            Assert.Equal("guess5", Session.Find(Root + "/PlayResultPanel/1/Result/guessCode").GetComponent<Image>().sprite.name);
            s.Do("wait 10");
            // A second Guard on Ann comes without a guess: its result still closes and the game goes on.
            GameServer.Deliver(Play.Msg(1005, "{\"userid\":0,\"cardcode\":1,\"playerhandcards\":{\"7\":[5],\"0\":[2,1]}}"));
            // This play has no tocardcode; the ten-second wait and the game-over message after it
            // must still go through.
            GameServer.Deliver(Play.Msg(1006, "{\"userid\":0,\"cardcode\":1,\"touserid\":7,\"playerhandcards\":{\"7\":[5],\"0\":[2]},\"chupaicards\":[1,1]}"));
            s.Do("wait 10");
            GameServer.Deliver(Play.Msg(1013, "{\"time\":60,\"turnnum\":2,\"players\":[{\"nickname\":\"Ann\",\"skinurl\":[],\"iconurl\":\"\",\"userid\":7},{\"nickname\":\"机器人\",\"skinurl\":[],\"iconurl\":\"\",\"userid\":0}],\"playerscore\":[7,1],\"sort_7\":1,\"sort_0\":2}"));
            s.Do("wait 2", "tap " + Root + "/GameOver GameOverDlg.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // Back in the hall, the room id is -1, so the computer room was left.
            Assert.Equal(-1, NetManager.Instance().userData.curRoomData.roomid);
        }
        /// <summary>Online, the deal done, Ann has drawn the second card and it is her turn.</summary>
        static Session MyTurnHolding(int first, int drawn)
        {
            var s = Online();
            GameServer.Deliver(Play.Msg(1000, Start.Replace("\"7\":[5]", "\"7\":[" + first + "]")));
            s.Do("wait 4");
            GameServer.Deliver(Play.Msg(1005, "{\"userid\":7,\"cardcode\":" + drawn + ",\"playerhandcards\":{\"7\":[" + first + "," + drawn + "],\"8\":[2]}}"));
            GameServer.Deliver(Play.Msg(1007, "{\"nowactionuserid\":7}"));
            s.Do("wait 2");
            Sent();
            return s;
        }

        [Fact]
        public void GuardIsSentOnlyWithTheGuessAndCancelTakesItBack()
        {
            // Holding a Princess and a Guard.
            var s = MyTurnHolding(8, 1);
            const string Guess = Root + "/guardGuessRoot/Mask/BG/";
            Assert.False(Play.Shown(Root + "/guardGuessRoot"));          // no guess panel from the deal
            // A Guard on seat 1 sends nothing yet, because it needs a guess first.
            Drag(s, 1, 1);
            s.Do("wait 2");
            Assert.Empty(Sent());
            // Range(2, 7) yields 2 through 8, so every card but the Guard is offered as a guess,
            // along with Cancel.
            Assert.True(Enumerable.Range(2, 7).Select(c => "Card" + c).Append("ButtonCancel").All(b => Play.Shown(Guess + b)));
            s.Do("click " + Guess + "ButtonCancel", "wait 2");
            Assert.False(Play.Shown(Root + "/guardGuessRoot"));
            // Cancel also clears the pending card on the hand root, so the next drag starts a new
            // play.
            Assert.Null(LLGame.GetLLGameScript().handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans);
            Drag(s, 1, 1);
            s.Do("wait 2", "click " + Guess + "Card2", "wait 2");
            // The same 1002 play as the Baron's, with the guess added as tocardcode.
            Assert.Equal(new[] { "{\"code\":1002,\"fromserver\":false,\"body\":\"{\\\"touserid\\\":8,\\\"cardcode\\\":1,\\\"tocardcode\\\":2,\\\"userid\\\":\\\"7\\\"}\"}" }, Sent());
        }

        [Fact]
        public void PrinceOnOneselfWhileHoldingThePrincessIsRefused()
        {
            // Holding a Princess and a Prince.
            var s = MyTurnHolding(8, 5);
            Drag(s, 5, 0);
            s.Do("wait 2");
            Assert.Equal("打出皇子会弃掉公主，请给其他人打出", Play.Text("Canvas/MessageBoxPrefab(Clone)/ImageMask/Text"));
            Assert.Empty(Sent());
            Drag(s, 5, 1);
            // Single also checks that the refused drag queued nothing.
            Assert.Contains("{\\\"touserid\\\":8,\\\"cardcode\\\":5,", Sent().Single());
        }

        [Fact]
        public void GiveUpAsksFirstThenSendsTheSurrender()
        {
            // Holding a Prince and a Baron.
            var s = MyTurnHolding(5, 3);
            // The give-up tap opens a confirm panel, and nothing is sent until it is confirmed.
            s.Do("tap " + Root + " LLGame.GiveUp");
            Assert.Equal("确定要认输吗？", Play.Text("Canvas/PanelConfirm/textLabel"));
            Assert.Empty(Sent());
            s.Do("tap Canvas/PanelConfirm LLConfirmController.OnClick_Confirm");
            // Confirming sends one message, with code 1009.
            Assert.Contains("\"code\":1009", Sent().Single());
        }
        [Fact]
        public void WatcherSeesTheTableAndRecordReplaysThroughTheSameHandler()
        {
            // The players are users 8 and 9, so local user 7 has no seat.
            var s = Play.Started(GameType.LoveLetter, "{\"playerlist\":[" + Member(8, "Bob", 0) + "," + Member(9, "Cy", 1) + "]}");
            s.Do("wait 3");
            // The deal's hands go to 8 and 9, and the client enters watch mode with a return
            // button.
            GameServer.Deliver(Play.Msg(1000, Start.Replace("\"7\":", "\"9\":")));
            s.Do("wait 4");
            Assert.Equal(LLRunMode.Watch, LLData.runMode);
            Assert.True(Session.Find(Root + "/returnBtn").activeSelf);
            Assert.Equal("Cy", Play.Text(Root + "/PlayerRoot/1/TextName"));
            // State is reset here so that the replay below starts clean; xUnit calls Dispose again
            // at the end.
            Dispose();

            s = Play.InHall(GameType.LoveLetter);
            // A record is the Play.Head prefix followed by one message per line: seating, deal,
            // then user 7's draw.
            string record = Play.Head() + string.Join("\n", Play.Msg(101, Players), Play.Msg(1000, Start),
                Play.Msg(1005, "{\"userid\":7,\"cardcode\":3,\"playerhandcards\":{\"7\":[5,3],\"8\":[2]}}"));
            s.Replay("http://records.invalid/ll-record.txt", record);
            s.Do("wait 20");
            // Played from a record, the run mode is PlayVideo, the draw rebuilds user 7's hand,
            // and interaction stays closed.
            Assert.Equal(LLRunMode.PlayVideo, LLData.runMode);
            Assert.Equal(new[] { 5, 3 }, Hand());
            Assert.False(LLData.Instance().isOpenInteraction);
        }
        [Fact]
        public void DiscardPileOfFiveShowsEveryCardInThePreviewAsTheRowIsDragged()
        {
            var s = Online();
            // Five cards in the discard pile; tapping its top image opens the preview row.
            GameServer.Deliver(Play.Msg(1000, Start.Replace("\"chupaicards\":[]", "\"chupaicards\":[4,1,2,3,5]")));
            s.Do("wait 4", "tap " + Root + "/abandonCardRoot LLAbandonCardController.OnClickAbandonTopImage");
            const string Row = "Canvas/ShowCardStack/ShownCard";
            int[] Shown() => Session.Find(Row).GetComponentsInChildren<LLCard>().Select(c => c.cardCode).ToArray();
            // The row holds three items, and it opens on the first three discards in pile order,
            // 4, 1 and 2, which are compared here sorted.
            Assert.Equal(new[] { 1, 2, 4 }, Shown().OrderBy(c => c));
            Assert.Equal(3, Enumerable.Range(0, 3).Select(i => Session.Find(Row + "/Item" + i).transform.localPosition.x).Distinct().Count());   // three slots apart
            var seen = new HashSet<int>();
            // The touch point is set left twice and then right twice, and Item1 is dragged after
            // each; every step must show at least two cards, and together the steps must show all
            // five.
            foreach (string x in new[] { "-100", "-100", "700", "700" })
            {
                s.Do("touch " + x + " 0", "drag " + Row + "/Item1", "wait 1");
                Assert.True(Shown().Length >= 2);
                seen.UnionWith(Shown());
            }
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, seen.OrderBy(c => c));
        }

        [Fact]
        public void RejoinRebuildsTheTableFromTheSnapshot()
        {
            var s = Online();
            // Code 100 is a rejoin snapshot: the deal with user 7 added as the one to act, a
            // two-card hand, and scores 2 and 1.
            GameServer.Deliver(Play.Msg(100, Start.Replace("{\"paiduicards\"", "{\"userid\":7,\"nowactionuserid\":7,\"paiduicards\"")
                .Replace("\"7\":[5]", "\"7\":[5,3]").Replace("\"playerscore\":[0,0]", "\"playerscore\":[2,1]")));
            s.Do("wait 4");
            Assert.Equal(new[] { 5, 3 }, Hand());
            // Interaction opens because the snapshot says it is user 7's turn.
            Assert.True(LLData.Instance().isOpenInteraction);
            // Seat 0's score of 2 shows as exactly two full score images.
            Assert.Equal(2, Session.Find(Root + "/PlayerRoot/0/Score").GetComponentsInChildren<Image>().Count(i => i.sprite != null && i.sprite.name == "scoreFull"));
        }

        [Fact]
        public void HandCardPreviewOpensAndAGuardsGuessShowsItsResultThenTheGameGoesOn()
        {
            var s = MyTurnHolding(8, 1);
            s.Do("click " + Root + "/HandCardRoot/8");                    // a tap on the Princess previews it
            LLCard shown = Session.Find("Canvas/ShowCardStack/ShownCard").GetComponentInChildren<LLCard>();
            Assert.Equal(8, shown.cardCode);
            Assert.False(shown.transform.Find("ImageBack").gameObject.activeSelf);     // face up
            // The blocker click closes the preview before the drag.
            s.Do("click Canvas/ShowCardStack/Blocker");
            Drag(s, 1, 1);
            s.Do("wait 2", "click " + Root + "/guardGuessRoot/Mask/BG/Card2", "wait 2");
            Assert.Contains("\\\"tocardcode\\\":2", Sent().Single());
            // The server confirms the guess of 2 against user 8, whose hand holds the Priest, then
            // puts user 8 out.
            GameServer.Deliver(Play.Msg(1006, "{\"userid\":7,\"cardcode\":1,\"touserid\":8,\"tocardcode\":2,\"playerhandcards\":{\"7\":[8],\"8\":[2]},\"chupaicards\":[1]}"));
            GameServer.Deliver(Play.Msg(1001, "{\"outuserid\":8}"));
            s.Do("wait 1.5");
            Assert.Equal("guess2", Session.Find(Root + "/PlayResultPanel/1/Result/guessCode").GetComponent<Image>().sprite.name);
            // The correct mark shows because the guess matched the Priest in user 8's hand.
            Assert.True(Session.Find(Root + "/PlayResultPanel/1/Result/correct").activeSelf);   // Bob held the Priest
            s.Do("wait 10");
            Assert.Equal("seatBgOut", Session.Find(Root + "/PlayerRoot/1/SeatBg").GetComponent<Image>().sprite.name);
            GameServer.Deliver(Play.Msg(1013, "{\"time\":60,\"turnnum\":2,\"players\":[{\"nickname\":\"Ann\",\"skinurl\":[\"\"],\"iconurl\":\"\",\"userid\":7},{\"nickname\":\"Bob\",\"skinurl\":[\"\"],\"iconurl\":\"\",\"userid\":8}],\"playerscore\":[7,0],\"sort_7\":1,\"sort_8\":2}"));
            s.Do("wait 2");
            Assert.Equal("Ann", Play.Text(Root + "/GameOver/Players/Player0/TextName"));
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains(" LL") || e.StackTrace.Contains("LoveLetter"));
        }
    }
}
