// Issue 14: Dominion. The game server's own messages (deal, turn, each card's effect, scores, game
// over) have no handler in the code, so only the rejoin sync (710 / data sync), the buy broadcast
// (703) and the client's sends run; the robot room from the hall's AI button is asked and joined.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    public class DominionTests
    {
        const string Hand = "\"handCardList\":[127,127,127,130,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"readyCardList\":[127,127,127,127,130],\"abandonCardList\":[],\"shownCardList\":[]";
        const string Supply = "\"actioncards\":[109,111,117,124,101,102,103,104,105,106],\"actioncardsnum\":[10,10,10,10,10,10,10,10,10,10],"
            + "\"goldcards\":[127,128,129],\"goldcardsnum\":[46,40,30],\"pointcards\":[130,131,132,133],\"pointcardsnum\":[8,8,8,10]";

        static string Sync(int acting) { return "{" + Supply + ",\"allPlayerData\":[{\"userid\":7," + Hand + "},{\"userid\":8," + Hand + "}],\"NowActionUserid\":" + acting + ",\"actionNum\":0,\"buyNum\":1,\"goldNum\":3}"; }
        static Transform Canvas() { return GameObject.Find("Canvas").transform; }
        static bool Shown(string button) { return Canvas().Find("UIRoot/Actions/" + button).gameObject.activeSelf; }

        [Fact]
        public void RejoinSyncLaysTableOpensTurnSendsEndTurnAndShowsOthersBuy()
        {
            var s = Seated.Start(GameType.Dominion);
            Assert.Equal("Dominion", SceneManager.GetActiveScene().name);
            GameServer.Deliver(Play.Msg(710, Sync(7)));
            s.Do("wait 3");
            Assert.Equal(10, Canvas().Find("PurchaseCardRoot").childCount);
            Assert.Equal(new[] { "Copper", "Silver", "Gold" }, Canvas().Find("CashCardRoot").Cast<Transform>().Select(t => t.name));
            Assert.True(Canvas().Find("UIRoot/Players/ImagePlayer0/ImageHighLight").gameObject.activeSelf);
            Assert.True(Shown("ZiDongDaChuQianBi") && Shown("JieShuGouMai") && !Shown("JieShuXingDong"));

            Canvas().Find("UIRoot").GetComponent<Dominion_UIRootController>().Send_JIESHUGOUMAI();
            s.Do("wait 0.5");
            Assert.Equal("{\"code\":712,\"fromserver\":false,\"body\":\"{\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith(712));
            Assert.False(Shown("JieShuGouMai"));

            GameServer.Deliver(Play.Msg(703, "{\"cardcode\":128,\"userid\":8}"));
            s.Do("wait 3");
            Assert.Equal("Silver", Canvas().Find("ShownRoot").GetChild(0).name);
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void OthersTurnInSyncOffersNoActionAndRefusesEndTurn()
        {
            var s = Seated.Start(GameType.Dominion);
            GameServer.Deliver(Play.Msg(710, Sync(8)));
            s.Do("wait 3");
            Assert.True(Canvas().Find("UIRoot/Players/ImagePlayer1/ImageHighLight").gameObject.activeSelf);
            Assert.False(Shown("JieShuGouMai"));
            Canvas().Find("UIRoot").GetComponent<Dominion_UIRootController>().Send_JIESHUGOUMAI();
            s.Do("wait 0.5");
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.StartsWith("{\"code\":712,"));
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void AIButtonAsksRobotRoomAndJoinsIt()
        {
            var s = Seated.InHall(GameType.Dominion);
            WebServer.SetResponse("CreateRoomService", Play.Ok("{\"roomid\":12,\"gameid\":9,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":90,\"chatid\":\"\",\"bountyid\":0}"));
            Object.FindObjectOfType<HallDlg>().OnClick_AIGame();
            s.Do("wait 3");
            Assert.Contains("\"maxnum\":1", DESEncrypt.Decrypt(WebServer.RequestsTo("CreateRoomService").Single().Body));
            Assert.Equal(Dominion_RunMode.AI, Dominion_Data.runMode);
            Assert.Single(GameServer.Rooms);
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 5");
            Assert.Equal("Dominion", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void WatcherSyncShowsFirstPlayersTableWithoutActions()
        {
            var s = Seated.Start(GameType.Dominion, "{\"playerlist\":[{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},"
                + "{\"userid\":9,\"nickname\":\"Cid\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}");
            GameServer.Deliver(Play.Msg(100, Sync(8).Replace("\"userid\":7", "\"userid\":9").Replace("{" + Supply, "{\"userid\":7," + Supply)));
            s.Do("wait 3");
            Assert.Equal(Dominion_RunMode.Watch, Dominion_Data.runMode);
            Assert.Equal(8, Dominion_Data.Instance().watchUserid);
            Assert.Equal(10, Canvas().Find("PurchaseCardRoot").childCount);
            Assert.Equal(2, Canvas().Find("HandCardRoot").childCount);
            Assert.False(Shown("JieShuGouMai") || Shown("ZiDongDaChuQianBi"));
            Seated.NoErrorsIn("Dominion");
        }
    }
}
