// Uno — the online game, the game against the computer, the tutorial.
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XMPP;
using Xunit;

namespace Tests
{
    public class UnoTests : System.IDisposable
    {
        public void Dispose() { NetManager.Instance().RequestLeaveRoom(); Uno_GameController.runMode = RunMode.Online; }

        /// <summary>
        /// Builds one player entry for a playerlist, with the player ready and online, so each test
        /// can seat its own table.
        /// </summary>
        static string Member(int id, string name, int seat) =>
            "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}";
        /// <summary>
        /// Ann (7) is at seat 0, Bob (8) at seat 1 and Cy (9) at seat 2; the tests treat user 7 as
        /// the local player, whose hand shows at the bottom.
        /// </summary>
        static readonly string Players = "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "," + Member(9, "Cy", 2) + "]}";
        // Ann holds blue 0-5 and red 1; Bob green 2-8; Cy yellow 1-7; the first card on the table is blue 9.
        const string Deal = "[{\"userid\":7,\"cardList\":[0,1,2,3,4,5,27]},{\"userid\":8,\"cardList\":[15,16,17,18,19,20,21]},{\"userid\":9,\"cardList\":[40,41,42,43,44,45,46]},{\"userid\":-1,\"cardList\":[9]}]";
        /// <summary>
        /// Root path of the Uno canvas, which prefixes every object the tests look up.
        /// </summary>
        const string Game = "Canvas/Uno";

        /// <summary>
        /// The parameterless GetComponentsInChildren skips inactive objects, so only cards still
        /// showing are returned.
        /// </summary>
        static Uno_CardInHand[] Hand() => Session.Find(Game + "/cardsBtmRoot").GetComponentsInChildren<Uno_CardInHand>();
        /// <summary>
        /// Sorted so that assertions do not depend on the order the cards are laid out in.
        /// </summary>
        static int[] HandIds() => Hand().Select(c => c.GetCardID()).OrderBy(i => i).ToArray();
        /// <summary>What the client sent to the game server in Uno's codes (3xx) since the last call.</summary>
        static string[] Sent() => GameServer.TakeSent().Where(m => m.StartsWith("{\"code\":3")).ToArray();

        /// <summary>The player drags a card of the hand up the screen onto the table.</summary>
        static void Drag(Session s, int cardId) { Drag(s, Hand().First(c => c.GetCardID() == cardId)); }
        /// <summary>
        /// A touch starts the gesture, then the drag addresses the card by its current child index,
        /// which is read at call time because playing cards changes positions.
        /// </summary>
        static void Drag(Session s, Uno_CardInHand card) { s.Do("touch 300 900", "drag " + Game + "/cardsBtmRoot/[" + card.transform.GetSiblingIndex() + "]"); }

        /// <summary>In room 11 with Bob and Cy; the server starts the game: the Uno scene comes up through Switch.</summary>
        static Session Online()
        {
            // Starting the game switches to the Uno scene; the wait gives that switch time to
            // finish.
            var s = Play.Started(GameType.Uno, Players);
            s.Do("wait 3");
            return s;
        }

        /// <summary>
        /// Follows one online round from seating to the Hall: deal, a refused and an accepted play,
        /// another seat's play and colour message, and the result dialog.
        /// </summary>
        [Fact]
        public void OnlineGameSeatsDealsPlaysAndEnds()
        {
            var s = Online();
            Assert.Equal("Uno", SceneManager.GetActiveScene().name);

            // The 301 message carries the deal; the long wait lets hands and the first table card
            // settle before they are checked.
            GameServer.Deliver(Play.Msg(301, Deal));
            s.Do("wait 8");
            Assert.Equal("Ann", Play.Text(Game + "/playerRoot/Player0/TextName"));
            // Bob sits at seat 1 but shows in the Player2 slot, so screen slots are not seat
            // numbers.
            Assert.Equal("Bob", Play.Text(Game + "/playerRoot/Player2/TextName"));
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 27 }, HandIds());
            Assert.Equal("sprBlue9", Session.Find(Game + "/imgRevealCard").GetComponent<Image>().sprite.name);

            GameServer.Deliver(Play.Msg(302, "{\"userid\":7}"));
            s.Do("wait 1");
            // Drains earlier traffic so the next assertions see only what the drags send.
            Sent();
            Assert.True(Play.Shown(Game + "/btnDraw"));
            Drag(s, 27);                                   // red 1 on blue 9: refused, nothing sent
            Assert.Empty(Sent());
            // Blue 2 matches the blue 9 on the table by colour, so the play goes out as a 303 with
            // the card and the user.
            Drag(s, 2);
            Assert.Contains("{\"code\":303,\"fromserver\":false,\"body\":\"{\\\"cardid\\\":2,\\\"userid\\\":7}\"}", Sent());

            // The server confirms Ann's play; the card leaves her hand and becomes the table card.
            GameServer.Deliver(Play.Msg(304, "{\"userid\":7,\"cardid\":2,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"));
            s.Do("wait 1");
            Assert.Equal(new[] { 0, 1, 3, 4, 5, 27 }, HandIds().Where(i => Hand().First(c => c.GetCardID() == i).gameObject.activeSelf).ToArray());
            Assert.Equal("sprBlue2", Session.Find(Game + "/imgRevealCard").GetComponent<Image>().sprite.name);

            GameServer.Deliver(Play.Msg(302, "{\"userid\":8}"));
            // Bob's green 2 matches the blue 2 by number; his shown hand drops from 7 to 6 cards.
            GameServer.Deliver(Play.Msg(304, "{\"userid\":8,\"cardid\":15,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"));
            s.Do("wait 1");
            Assert.Equal("sprGreen2", Session.Find(Game + "/imgRevealCard").GetComponent<Image>().sprite.name);
            Assert.Equal(6, Session.Find(Game + "/playerRoot/Player2/cardsRoot").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            // Another seat's colour shows in the message box, outside the colour dialog.
            GameServer.Deliver(Play.Msg(308, "{\"userid\":9,\"color\":3,\"cardid\":52,\"unodrawcards\":\"\"}"));
            s.Do("wait 0.5");
            Assert.Equal("Cy选择了黄色", Play.Text(Game + "/msgBox/msg"));

            // The 125 result lists Bob first by sortnum, and the game-over dialog shows him in its
            // first slot.
            GameServer.Deliver(Play.Msg(125, "[{\"userid\":8,\"nickname\":\"Bob\",\"score\":30,\"sortnum\":1,\"iswin\":1},{\"userid\":7,\"nickname\":\"Ann\",\"score\":0,\"sortnum\":2,\"iswin\":0}]"));
            s.Do("wait 1");
            Assert.Equal("Bob", Play.Text("Canvas/GameOver/Players/Player0/TextName"));
            // The user info answer is stubbed before the confirm tap that leads back to the Hall
            // scene.
            WebServerStandIn.WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1250}"));
            s.Do("tap Canvas/GameOver GameOverDlg.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            s.Do("tap Canvas/Room RoomDlg.OnClick_Return");
            Assert.True(Play.Shown("Canvas/Hall"));
            // No engine error may come from a stack passing through Uno code.
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Uno"));
        }
        [Fact]
        public void GameAgainstComputerRunsFromDealToResult()
        {
            var s = Play.InHall(GameType.Uno);
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2");
            Assert.Equal("Uno", SceneManager.GetActiveScene().name);
            // Picks three players, then waits for the deal; each hand starts with at least seven
            // cards.
            s.Do("tap " + Game + "/ChoosePlayerNum Uno_ChoosePlayerNumDlg.OnClick_Choose 3", "wait 8");
            Assert.True(Hand().Length >= 7);
            // Computer players must not show the offline or vip markers.
            Assert.DoesNotContain(Object.FindObjectsOfType<Uno_Player>(), p => p.transform.Find("offLine").gameObject.activeSelf || p.transform.Find("vip").gameObject.activeSelf);
            var game = Uno_GameController.Instance();
            // Each pass handles at most one prompt, in this order: the colour dialog, the doubt
            // dialog, the skip after a draw, then the local turn; the 600-pass cap keeps a stalled
            // game from looping forever.
            for (int t = 0; t < 600 && !Play.Shown(Game + "/gameEnd"); t++)
            {
                if (Play.Shown(Game + "/chooseColor")) s.Do("tap " + Game + "/chooseColor Uno_ChooseColorDlg.OnClick_Choose 1");
                else if (Play.Shown(Game + "/doubtDlg")) s.Do("tap " + Game + "/doubtDlg Uno_DoubtDlg.OnClick_CloseDoubt");
                else if (Play.Shown(Game + "/btnJump")) s.Do("tap " + Game + " Uno_GameController.OnClick_JumpAfterDraw");
                else if (Play.Shown(Game + "/btnDraw"))
                {
                    // On the local turn, plays the first card the game data allows; Uno is pressed
                    // first whenever its button can be pressed; with no playable card it draws
                    // instead.
                    Uno_CardInHand card = Hand().FirstOrDefault(c => c.gameObject.activeSelf && game.gameData.CouldCastCard(c.GetCardID()));
                    if (Play.Shown(Game + "/btnUno") && Session.Find(Game + "/btnUno").GetComponent<Button>().interactable) s.Do("tap " + Game + " Uno_GameController.OnClick_Uno");
                    if (card != null) Drag(s, card);
                    else s.Do("tap " + Game + " Uno_GameController.OnClick_Draw");
                }
                s.Do("wait 1");
            }
            // Either winner text is accepted, since the computer players may win.
            Assert.Matches("^(恭喜你|机器人\\d号)获得了胜利", Play.Text(Game + "/gameEnd/content"));
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Uno"));
        }
        [Fact]
        public void TutorialRunsItsStepsToTheWin()
        {
            var s = Play.LoggedIn();
            s.Launch(GameType.Uno);
            s.Do("wait 2");
            Assert.Equal("Uno", SceneManager.GetActiveScene().name);
            s.Do("tap " + Game + "/tutorial Uno_Tutorial.OnClick_Start", "wait 3");
            var tutorial = Object.FindObjectOfType<Uno_Tutorial>();
            var prompts = new List<string>();
            // A prompt is recorded once per tutorial step, when the step number first reaches the
            // count of prompts seen and the guide is showing.
            for (int t = 0; t < 300 && !Play.Shown(Game + "/gameEnd"); t++)
            {
                if (Play.Shown(Game + "/chooseColor")) s.Do("tap " + Game + "/chooseColor Uno_ChooseColorDlg.OnClick_Choose 2");
                else if (tutorial.GetStep() >= prompts.Count && Play.Shown(Game + "/tutorial/goGuide"))
                {
                    prompts.Add(Play.Text(Game + "/tutorial/txtInfo"));
                    Transform hand = Session.Find(Game + "/cardsBtmRoot").transform;
                    // Step 7 wants a draw followed by a skip, and step 8 wants Uno pressed before
                    // the card is played.
                    if (tutorial.GetStep() == 7) s.Do("tap " + Game + " Uno_GameController.OnClick_Draw", "wait 2", "tap " + Game + " Uno_GameController.OnClick_JumpAfterDraw");
                    if (tutorial.GetStep() == 8) s.Do("tap " + Game + " Uno_GameController.OnClick_Uno");
                    // Step 0 plays the first card and steps 1 to 6 the third; later steps play the
                    // first playable draw card.
                    Uno_CardInHand card = tutorial.GetStep() == 0 ? hand.GetChild(0).GetComponent<Uno_CardInHand>() : tutorial.GetStep() <= 6 ? hand.GetChild(2).GetComponent<Uno_CardInHand>()
                        : hand.GetComponentsInChildren<Uno_CardInHand>().First(c => Uno_GameController.Instance().gameData.CouldCastCard(c.GetCardID()) && Uno_GameController.Instance().IsDrawCard(c.transform));
                    Drag(s, card);
                }
                s.Do("wait 1");
            }
            // Steps 0 to 9 each gave exactly one prompt.
            Assert.Equal(10, prompts.Count);
            Assert.StartsWith("颜色相同的牌才可打出", prompts[0]);
            Assert.Equal("打出最后一张牌，赢取胜利", prompts[9]);
            Assert.Equal("恭喜你获得了胜利！", Play.Text(Game + "/gameEnd/content"));
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Uno"));
        }
        [Fact]
        public void RejoinRestoresHandsAndAsksOnceForTheColourStillOwed()
        {
            var s = Online();
            // The recover state is itself a JSON string inside the 100 message, so JsonMapper
            // escapes it into the outer body.
            string recover = "{\"roundNum\":4,\"revealCardID\":52,\"color\":0,\"direct\":1,\"curUserID\":7,\"bUno\":false,\"timeLeft\":12,\"curMsgCode\":307,"
                + "\"playerDataList\":[{\"userid\":7,\"cardList\":[3,30]},{\"userid\":8,\"cardList\":[15,16,17]},{\"userid\":9,\"cardList\":[40]}]}";
            GameServer.Deliver(Play.Msg(100, LitJson.JsonMapper.ToJson(new Dictionary<string, object> { { "userid", 7 }, { "recover", recover } })));
            s.Do("wait 1");
            Assert.Equal(new[] { 3, 30 }, HandIds());
            // The table card 52 with colour 0 shows the general colour sprite.
            Assert.Equal("sprGeneralColor0", Session.Find(Game + "/imgRevealCard").GetComponent<Image>().sprite.name);
            Sent();
            // Two colour taps are made, yet only the first yields a 307, so the owed colour is
            // asked once.
            s.Do("tap " + Game + "/chooseColor Uno_ChooseColorDlg.OnClick_Choose 3", "tap " + Game + "/chooseColor Uno_ChooseColorDlg.OnClick_Choose 1");
            Assert.Equal(new[] { "{\"code\":307,\"fromserver\":false,\"body\":\"{\\\"color\\\":3,\\\"cardid\\\":52,\\\"userid\\\":7}\"}" }, Sent());
        }

        [Fact]
        public void DrawnCardThatCannotBePlayedPassesAndAPlayableOneWaitsForPlayOrSkip()
        {
            var s = Online();
            GameServer.Deliver(Play.Msg(301, Deal));
            s.Do("wait 8");
            GameServer.Deliver(Play.Msg(302, "{\"userid\":7}"));
            // Drawing on Ann's turn sends exactly one 305 request.
            s.Do("wait 1", "tap " + Game + " Uno_GameController.OnClick_Draw");
            Assert.Contains("\"code\":305", Sent().Single());
            GameServer.Deliver(Play.Msg(306, "{\"userid\":7,\"cardid\":28}"));     // red 2 on blue 9
            s.Do("wait 2");
            // The drawn red 2 cannot go on blue 9, so the client passes by itself with card -1.
            Assert.Contains("{\\\"cardid\\\":-1,", Sent().Single());
            GameServer.Deliver(Play.Msg(302, "{\"userid\":7}"));
            GameServer.Deliver(Play.Msg(306, "{\"userid\":7,\"cardid\":8}"));      // blue 8
            s.Do("wait 2");
            // Blue 8 can be played, so nothing is sent until the player chooses.
            Assert.Empty(Sent());
            Assert.True(Play.Shown(Game + "/btnJump"));
            s.Do("tap " + Game + " Uno_GameController.OnClick_JumpAfterDraw");
            // Skipping sends the same -1 pass; the hand now holds 7 plus the 2 drawn cards.
            Assert.Contains("{\\\"cardid\\\":-1,", Sent().Single());
            Assert.Equal(9, Hand().Length);
        }
        [Fact]
        public void RecordReplaysThroughTheSameHandler()
        {
            var s = Play.InHall(GameType.Uno);
            // The record is a header followed by server messages, one per line, which replay
            // through the same handling as live ones.
            string record = Play.Head() + string.Join("\n", Play.Msg(101, Players), Play.Msg(301, Deal), Play.Msg(302, "{\"userid\":7}"),
                Play.Msg(304, "{\"userid\":7,\"cardid\":2,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"), Play.Msg(302, "{\"userid\":8}"),
                Play.Msg(304, "{\"userid\":8,\"cardid\":15,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"));
            s.Replay("http://records.invalid/uno-record.txt", record);
            // The long wait lets the whole record play out before the end state is checked.
            s.Do("wait 25");
            Assert.Equal("Uno", SceneManager.GetActiveScene().name);
            Assert.Equal(RunMode.Replay, Uno_GameController.runMode);
            Assert.Equal("Ann", Play.Text(Game + "/playerRoot/Player0/TextName"));
            // After replay the hands and table match the online test after Bob's play, and replay
            // sends nothing.
            Assert.Equal(new[] { 0, 1, 3, 4, 5, 27 }, HandIds().Where(i => Hand().First(c => c.GetCardID() == i).gameObject.activeSelf).ToArray());
            Assert.Equal("sprGreen2", Session.Find(Game + "/imgRevealCard").GetComponent<Image>().sprite.name);
            Assert.Empty(Sent());
        }
        [Fact]
        public void WatcherSeesTheTableAndCannotPlay()
        {
            // User 7 is not in this list, so the client joins as a watcher.
            var s = Play.Started(GameType.Uno, "{\"playerlist\":[" + Member(8, "Bob", 0) + "," + Member(9, "Cy", 1) + "," + Member(10, "Di", 2) + "]}");
            s.Do("wait 3");
            Assert.Equal(RunMode.Watch, Uno_GameController.runMode);
            Assert.True(Play.Shown(Game + "/goWatch"));
            // The deal gives Ann's cards to Di so the bottom hand still has seven cards.
            GameServer.Deliver(Play.Msg(301, Deal.Replace("\"userid\":7,", "\"userid\":10,")));
            s.Do("wait 8");
            Assert.Equal(7, Hand().Length);
            GameServer.Deliver(Play.Msg(302, "{\"userid\":8}"));
            s.Do("wait 1");
            Sent();
            // Dragging and drawing as a watcher must send nothing, even during a turn.
            Drag(s, Hand()[0]);
            s.Do("tap " + Game + " Uno_GameController.OnClick_Draw");
            Assert.Empty(Sent());
        }
    }
}
