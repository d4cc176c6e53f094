// The SpiceRoad game: online play, against the computer, the tutorial, watching and replay.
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
    /// Drives the SpiceRoad scene through scripted taps, waits and server messages, and checks what
    /// the scene shows and which messages the client sends back.
    /// </summary>
    public class SpiceRoadTests
    {
        /// <summary>
        /// Two seated players: Ann (user 7) in seat 0 and Bob (user 8) in seat 1. The online tests
        /// play from Ann's side.
        /// </summary>
        const string Players = "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}";
        /// <summary>
        /// The per-seat state of message 301. Ann starts with 3 yellow spices and Bob with 4, and
        /// both hold trader cards 1 and 2, the cards the tests pick from the hand.
        /// </summary>
        const string Seats = "[{\"userid\":7,\"actionNo\":0,\"spiceGroup\":{\"yellow_num\":3},\"traderCards\":[1,2],\"skinUrlList\":[]},{\"userid\":8,\"actionNo\":1,\"spiceGroup\":{\"yellow_num\":4},\"traderCards\":[1,2],\"skinUrlList\":[]}]";
        /// <summary>
        /// Six table trader cards (31, 18, 9, 29, 35, 40) and five score cards; the 4 gold coins
        /// are the count checked on the table panel.
        /// </summary>
        const string Table = "{\"goldCoinNum\":4,\"silverCoinNum\":4,\"traderCards\":[{\"ID\":31},{\"ID\":18},{\"ID\":9},{\"ID\":29},{\"ID\":35},{\"ID\":40}],\"scoreCards\":[51,47,48,49,50]}";
        /// <summary>
        /// The body of message 301, which deals the game; the computer and replay tests reuse it,
        /// with edits where needed.
        /// </summary>
        const string Init = "{\"playerDatas\":" + Seats + ",\"tableData\":" + Table + "}";
        /// <summary>
        /// Path prefix of the player panels; the seat number is appended, as in "Player0".
        /// </summary>
        const string Panels = "Canvas/PanelPlayers/";

        /// <summary>
        /// Opens a started game and delivers the deal (301) after a short wait. It then discards
        /// what the client sent so far, so a later Sent(code) looks only at messages from the
        /// test's own steps.
        /// </summary>
        static Host.Session Started(string players = Players)
        {
            var s = Play.Started(GameType.SpiceRoad, players);
            s.Do("wait 5");
            GameServer.Deliver(Play.Msg(301, Init));
            s.Do("wait 8");
            GameServer.TakeSent();
            return s;
        }

        /// <summary>
        /// Finds the card object of type T with this id, restricted by its parent's name to the
        /// live table or hand slot. The type checks run on every candidate, but only the branch for
        /// T's own type can match. Enumerable.First throws if no card matches, which fails the
        /// test.
        /// </summary>
        static T Card<T>(int id) where T : MonoBehaviour
        {
            return Object.FindObjectsOfType<T>().First(m => (m is Spice_TableTraderCard t && t.transform.parent.name == "TraderCards" && t.GetTableTraderCardData()?.ID == id)
                || (m is Spice_HandTraderCard h && h.transform.parent.parent.name == "Cards" && h.GetCardData().ID == id)
                || (m is Spice_TableScoreCard c && c.transform.parent.name == "ScoreCards" && c.GetTableScoreCardData().ID == id));
        }

        /// <summary>A tap on the card with this id (the card's button).</summary>
        static string Pick<T>(int id) where T : MonoBehaviour { return "tap " + Seated.PathOf(Card<T>(id).transform) + " " + typeof(T).Name + ".OnClickCard"; }

        /// <summary>
        /// Takes the sent messages, keeps the last one whose "code" equals the given code, and
        /// parses its "body". The body is itself JSON text inside a string, so it is parsed twice.
        /// If nothing with that code was sent, Last throws.
        /// </summary>
        static JsonData Sent(int code)
        {
            string m = GameServer.TakeSent().Last(x => (int)JsonMapper.ToObject(x)["code"] == code);
            return JsonMapper.ToObject((string)JsonMapper.ToObject(m)["body"]);
        }

        /// <summary>
        /// Covers a whole online round from Ann's side: deal, a refused buy, playing a hand card,
        /// the server's echo, the result dialog and the return to the hall.
        /// </summary>
        [Fact]
        public void OnlineGameFromDealToResultAndBackToHall()
        {
            var s = Started();
            Assert.Equal("SpiceRoad", SceneManager.GetActiveScene().name);
            Assert.Equal("Ann", Play.Text(Panels + "Player0/textPlayerName"));
            Assert.Equal("Bob", Play.Text(Panels + "Player1/textPlayerName"));
            Assert.Equal("4", Play.Text("Canvas/PanelTable/transPos0GoldCoin/Text"));
            Assert.Equal(5, Object.FindObjectsOfType<Spice_TableScoreCard>().Count(c => c.transform.parent.name == "ScoreCards" && c.gameObject.activeSelf));
            Play.GiftFlies(s, "tap " + Panels + "Player1 Spice_PanelPlayer.Clicked_Skin", "Canvas/ImageGift");

            // Message 302 names the player whose turn it is; user 7 makes it Ann's turn.
            GameServer.Deliver(Play.Msg(302, "{\"userid\":7,\"timeout\":30,\"roundnum\":1}"));
            s.Do("wait 1");
            Assert.Contains("Ann 请执行动作", Play.Messages());
            s.Do("tap Canvas/PanelTable/TraderCards/Card5 Spice_TableTraderCard.OnClickCard");   // the sixth card costs 5 spices: Ann has 3
            Assert.Contains("需要花费的礼物不够哦!", Play.Messages());
            s.Do(Pick<Spice_HandTraderCard>(1));
            s.Do("tap Game/panelActionCard Spice_PanelActionCard.OnClickOk");
            // Playing hand card 1 is sent as code 303 with action 0 and card id 1.
            JsonData action = Sent(303)["actionData"];
            Assert.Equal(0, (int)action["actionid"]);
            Assert.Equal(1, (int)action["cardid"]);

            // The server's echo of the same action moves the card to Ann's used pile, whose count
            // becomes 1.
            GameServer.Deliver(Play.Msg(303, "{\"userid\":7,\"actionData\":{\"actionid\":0,\"cardid\":1}}"));
            s.Do("wait 5");
            Assert.Equal("1", Play.Text(Panels + "Player0/Content/Right/UsedCardHeap/Text"));
            GameServer.Deliver(Play.Msg(125, "[{\"userid\":7,\"score\":20,\"iswin\":1,\"addGold\":5},{\"userid\":8,\"score\":12,\"iswin\":0}]"));
            s.Do("wait 15");
            Assert.Equal("Ann", Play.Text("Canvas/GameOver/Players/Player0/TextName"));
            Assert.Equal("12", Play.Text("Canvas/GameOver/Players/Player1/TextScore"));
            // The response is set before the confirm, so the lookup made on the way back to the
            // hall has an answer.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1205,\"stone\":3}"));
            s.Do("tap Canvas/GameOver GameOverDlg.OnClick_Confirm", "wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void UpgradeCardRefusesBrownAndExtraStepsAndSendsMergedSteps()
        {
            var s = Started();
            GameServer.Deliver(Play.Msg(302, "{\"userid\":7,\"timeout\":30,\"roundnum\":1}"));
            s.Do("wait 1");
            s.Do(Pick<Spice_HandTraderCard>(2));                     // card 2 upgrades twice
            const string Up = "tap Game/panelSpiceUpgrade Spice_PanelSpiceUpgrade.OnClickSpiceButton ";
            // Spice button 3 is brown, which cannot be upgraded.
            s.Do(Up + "3");
            Assert.Contains("抱歉，棕色宝石不能升级", Play.Messages());
            s.Do(Up + "0", Up + "1", Up + "0");                               // yellow to red, that red to green, one more
            Assert.Contains("抱歉，您的升级次数已满", Play.Messages());
            s.Do("tap Game/panelSpiceUpgrade Spice_PanelSpiceUpgrade.OnClickOk");
            JsonData steps = Sent(303)["actionData"]["upgradeSpiceGroup"];   // the chained steps go as one: yellow to green twice
            Assert.Equal(1, steps.Count);
            // The steps 0→1 and 1→2 arrive as one entry: from 0, to 2, with upgradeTimes 2, the
            // number of single steps taken.
            Assert.Equal(new[] { 0, 2, 2 }, new[] { (int)steps[0]["fromSpiceType"], (int)steps[0]["toSpiceType"], (int)steps[0]["upgradeTimes"] });
        }

        [Fact]
        public void AgainstTheComputerFromTheHallsAIButton()
        {
            var s = Play.InHall(GameType.SpiceRoad);
            // The created room holds one player (maxnum 1), the room the computer game runs in.
            WebServer.SetResponse("CreateRoomService", Play.Ok("{\"roomid\":12,\"gameid\":20,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":45,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}"));
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2");
            Assert.Single(WebServer.RequestsTo("CreateRoomService"));
            Assert.Equal("机器房", Play.Text("Canvas/Room/ImageTop/Title"));
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true}]}"));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            Assert.True(Spice_Game.Instance().IsRunMode(RunMode.Single));
            // Message 310 offers the computer opponents: robot 0 can be chosen, while robot 2
            // cannot and carries the message shown when it is tapped.
            GameServer.Deliver(Play.Msg(310, "{\"selectRobotItems\":[{\"robotNum\":0,\"canSelect\":true,\"needVip\":false},{\"robotNum\":2,\"canSelect\":false,\"needVip\":true,\"clickedMessage\":\"先赢简单\"}]}"));
            s.Do("wait 1");
            GameServer.TakeSent();
            // Tapping the locked robot only shows its message; the next tap on robot 0 is the one
            // that sends 311.
            s.Do("tap Game/panelSelectRobot Spice_PanelSelectRobot.OnClickRobotEasy 2");
            Assert.Contains("先赢简单", Play.Messages());
            s.Do("tap Game/panelSelectRobot Spice_PanelSelectRobot.OnClickRobotEasy 0");
            Assert.Equal(0, (int)Sent(311)["robotNum"]);
            GameServer.Deliver(Play.Msg(311, "{\"robotNum\":0}"));
            // The deal with Bob's user id replaced by -101, which seats the computer in Bob's
            // place.
            GameServer.Deliver(Play.Msg(301, Init.Replace("\"userid\":8", "\"userid\":-101")));
            s.Do("wait 8");
            // Once the computer's game is dealt, the robot chooser is hidden.
            Assert.False(Host.Session.Find("Game").transform.Find("panelSelectRobot").gameObject.activeSelf);
            Assert.Equal("Ann", Play.Text(Panels + "Player0/textPlayerName"));
        }

        [Fact]
        public void TutorialRunsItsRecordedStepsToTheEnd()
        {
            var s = Play.LoggedIn();
            s.Launch(GameType.SpiceRoad);                                 // first launch: the tutorial
            s.Do("wait 2");
            Transform guide = Host.Session.Find("GameGuide").transform;
            System.Action<string[]> step = taps => { s.Do(taps); s.Do("wait 6"); };
            // Index of the one active guide page. Single throws if no page or more than one page
            // is shown.
            System.Func<int> shown = () => Enumerable.Range(0, guide.childCount).Single(i => guide.GetChild(i).gameObject.activeSelf);
            const string Ok = "tap Game/panelActionCard Spice_PanelActionCard.OnClickOk";
            Assert.True(Host.Session.Find("Canvas/PanelGuideNotice").activeSelf);
            step(new[] { "tap Canvas/PanelGuideNotice Spice_PanelGameGuideNotice.BtnConfirm" });
            Assert.Equal(1, shown());
            step(new[] { "tap GameGuide Spice_GameGuide.OnClickNextStep 1" });
            s.Do(Pick<Spice_TableTraderCard>(31)); s.Do("wait 1");        // not the card step 2 asks for: nothing happens
            Assert.Equal(2, shown());
            // Each of these steps picks the card the guide asks for and confirms it in the action
            // panel.
            s.Do(Pick<Spice_TableTraderCard>(18)); step(new[] { Ok });
            s.Do(Pick<Spice_HandTraderCard>(18)); step(new[] { Ok });
            s.Do(Pick<Spice_HandTraderCard>(1)); step(new[] { Ok });
            s.Do(Pick<Spice_HandTraderCard>(2)); step(new string[0]);
            Assert.Equal(6, shown());
            const string Up = "tap Game/panelSpiceUpgrade Spice_PanelSpiceUpgrade.";
            // Upgrades a spice from button 0, then button 2, and confirms.
            step(new[] { Up + "OnClickSpiceButton 0", Up + "OnClickSpiceButton 2", Up + "OnClickOk" });
            s.Do(Pick<Spice_TableScoreCard>(51)); step(new[] { Ok });
            step(new[] { "tap " + Panels + "Player0 Spice_PanelPlayer.OnClickedRecycle" });
            step(new[] { "tap GameGuide Spice_GameGuide.OnClickNextStep 9" });
            s.Do(Pick<Spice_TableScoreCard>(47)); step(new[] { Ok, "wait 10" });
            Assert.Equal(11, shown());
            // The tutorial's scripted game ends with Ann at 76.
            Assert.Equal("76", Play.Text("Canvas/GameOver/Players/Player0/TextScore"));
            Assert.True(Play.Shown("Canvas/GameOver/Players/Player0/ImageWin"));      // the robot's 51 does not win
            Assert.False(Play.Shown("Canvas/GameOver/Players/Player1/ImageWin"));
            step(new[] { "tap GameGuide Spice_GameGuide.OnClickNextStep 11", "tap GameGuide Spice_GameGuide.OnClickNextStep 12" });
            Assert.Equal(13, shown());
            // The whole tutorial plays without sending a single action (303) to the server.
            Assert.Empty(GameServer.TakeSent().Where(m => m.Contains("\"code\":303")));
        }

        /// <summary>
        /// Covers the app losing and regaining focus during Bob's turn.
        /// </summary>
        [Fact]
        public void BackAndFrontAsksTheServerToRecoverAndItsSyncShowsTheGame()
        {
            var s = Started();
            GameServer.Deliver(Play.Msg(302, "{\"userid\":8,\"timeout\":30,\"roundnum\":1}"));
            s.Do("wait 1", "focus off", "wait 2", "focus", "wait 3");
            Assert.Equal("SpiceRoad", SceneManager.GetActiveScene().name);
            // On coming back, the client sends 112 with its own id to ask for the game state.
            Assert.Equal(7, (int)Sent(112)["playerid"]);
            // The synced table has 3 gold coins instead of 4, so the check below can tell the
            // synced view apart from the deal.
            string table = Table.Replace("\"goldCoinNum\":4", "\"goldCoinNum\":3");
            // The sync makes Ann (7) the current player in step 302, so the scene shows her turn
            // prompt.
            GameServer.Deliver(Play.Msg(100, "{\"userid\":7,\"gameRecoverData\":{\"currentPlayerId\":7,\"nowMsgCode\":302,\"timeLeft\":20,\"roundNum\":3,\"playerDataList\":" + Seats + ",\"tableData\":" + table + "}}"));
            s.Do("wait 1");
            Assert.Equal("Bob", Play.Text(Panels + "Player1/textPlayerName"));
            Assert.Equal("3", Play.Text("Canvas/PanelTable/transPos0GoldCoin/Text"));
            Assert.Contains("Ann 请执行动作", Play.Messages());
            Seated.NoErrorsIn("Spice");
        }

        /// <summary>
        /// Bob and Cy are seated, and Ann (7) is not in the list, so she only watches.
        /// </summary>
        const string Watched = "{\"playerlist\":[{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":9,\"nickname\":\"Cy\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}";

        [Fact]
        public void WatcherSeesTheTableAndItsSyncButCannotAct()
        {
            var s = Play.InRoom(GameType.SpiceRoad);                            // Ann is in the room, not seated
            GameServer.Deliver(Play.Msg(101, Watched));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            Assert.True(Spice_Game.Instance().IsRunMode(RunMode.Watch));
            // The replacement order matters. Turning 8 into 9 first, then 7 into 8, gives Bob (8)
            // Ann's seat data and Cy (9) Bob's. The other order would turn both into 9.
            string seats = Seats.Replace("\"userid\":8", "\"userid\":9").Replace("\"userid\":7", "\"userid\":8");
            GameServer.Deliver(Play.Msg(100, "{\"userid\":7,\"gameRecoverData\":{\"currentPlayerId\":8,\"nowMsgCode\":302,\"timeLeft\":20,\"roundNum\":3,\"playerDataList\":" + seats + ",\"tableData\":" + Table + "}}"));
            s.Do("wait 3");
            Assert.Equal("Bob", Play.Text(Panels + "Player0/textPlayerName"));
            Assert.Equal("4", Play.Text("Canvas/PanelTable/transPos0GoldCoin/Text"));
            // A watcher's tap on a table card opens no action panel and sends no 303.
            s.Do("tap Canvas/PanelTable/TraderCards/Card0 Spice_TableTraderCard.OnClickCard");
            Assert.False(Host.Session.Find("Game").transform.Find("panelActionCard").gameObject.activeSelf);
            Assert.Empty(GameServer.TakeSent().Where(m => m.Contains("\"code\":303")));
        }

        [Fact]
        public void ReplayPlaysRecordedMessagesThroughTheGameHandler()
        {
            var s = Play.InHall(GameType.SpiceRoad);
            // The record is a header followed by three newline-separated messages: seating (101),
            // the deal (301) and Bob's turn (302).
            s.Replay("http://files.example/record/spice1.rec", Play.Head() + Play.Msg(101, Players) + "\n" + Play.Msg(301, Init) + "\n" + Play.Msg(302, "{\"userid\":8,\"timeout\":30,\"roundnum\":1}") + "\n");
            s.Do("wait 25");
            Assert.Equal("SpiceRoad", SceneManager.GetActiveScene().name);
            // The counter shows all three recorded messages played.
            Assert.Equal("3/3", Play.Text("Canvas/Replay/num"));
            Assert.Equal("Bob", Play.Text(Panels + "Player1/textPlayerName"));
            Assert.Equal("4", Play.Text("Canvas/PanelTable/transPos0GoldCoin/Text"));
            // Replay sends nothing to the game server.
            Assert.Empty(GameServer.TakeSent());
        }
    }
}
