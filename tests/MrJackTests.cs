// Issue 20: MrJack — the online game: sides dealt, Jack's identity drawn, the rounds' cards, the result.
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
    public class MrJackTests : System.IDisposable
    {
        public void Dispose() { NetManager.Instance().RequestLeaveRoom(); }
        static string Member(int id, string name, int seat) =>
            "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}";
        static string Act(string json) => Play.Msg(200, json);
        const string Panel = "UIMain/Camera/Canvas/PanelMain";

        [Fact]
        public void OnlineGameDealsSidesDrawsJackAndEnds()
        {
            var s = Play.InRoom(GameType.MrJack);
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}"));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 3");
            Assert.Equal("MrJack", SceneManager.GetActiveScene().name);
            Assert.Equal("Bob", Play.Text(Panel + "/PanelBottom/UIGamePanel/Left_bar/UserInfoLeft/nickname/RivalNameTxt"));

            GameServer.Deliver(Act("{\"action\":\"allocation_role\",\"userid\":\"7\",\"jack_cards\":\"1,2,3,4,5,6,7,8\"}"));
            s.Do("wait 4.5");
            Assert.Equal("本局你的身份是: 杰克", Play.Text(Panel + "/PanelTop/ShowIdentityPanel/Text"));
            s.Do("wait 2.5");
            GameServer.TakeSent();
            s.Do("click " + Panel + "/PanelTop/UICardListPanel/InnocentCardList/CardList/Miss_Stealthy/back");
            Assert.Contains("\\\"jack_choose_card\\\":6", GameServer.TakeSent().Single());
            GameServer.Deliver(Act("{\"action\":\"jack_choose_card\",\"userid\":\"7\",\"jack_choose_card\":6}"));
            s.Do("wait 1");
            Assert.True(Session.Find(Panel + "/PanelTop/UICardListPanel/InnocentCardList/CardList/Miss_Stealthy/front").activeSelf);
            GameServer.Deliver(Act("{\"action\":\"system_allocation_card\",\"userid\":\"7\",\"game_cards\":\"1,2,3,4,5,6,7,8\"}"));
            s.Do("wait 5");
            Assert.Equal(8, Session.Find(Panel + "/PanelBottom/UIGamePanel/Right_bar/RoundDetail/RoundCard").transform.childCount);
            s.Do("tap " + Panel + "/PanelTop/UICardListPanel/RoleCardList/CardList/John_H_Watson MrJack_RoleCard.FrontCardChoosed");
            Assert.Contains("\\\"player_choosed_card\\\":2", GameServer.TakeSent().Single());
            GameServer.Deliver(Act("{\"action\":\"player_choosed_card\",\"userid\":\"7\",\"player_choosed_card\":2}"));
            GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"7\",\"winner\":0,\"overtype\":0,\"exp_7\":10,\"gold_7\":20,\"stand_7\":5}"));
            s.Do("wait 5");
            Assert.Equal("+20", Play.Text(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_win(Clone)/Award/TextGold/Text"));
            Assert.Equal("杰克成功逃走，杰克胜利！", Play.Text(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_win(Clone)/EndText(Clone)"));
            WebServerStandIn.WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1220}"));
            s.Do("tap " + Panel + "/PanelPopupWindow/UIEndGamePanel MrJack_UIEndGamePanel.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("MrJack"));
        }

        [Fact]
        public void GameAgainstComputerAsksForTheRobotRoomAndLeavesItAtTheEnd()
        {
            var s = Play.LoggedIn();
            NetManager.Instance().userData.gameid = (int)GameType.MrJack;
            SceneManager.LoadScene("Hall");
            WebServerStandIn.WebServer.SetResponse("CreateRoomService", Play.Ok("{\"roomid\":12,\"gameid\":5,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":0,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}"));
            s.Do("wait 1", "tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2");
            Assert.Single(GameServer.Rooms);
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(7, "Ann", 0) + "]}"));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 3");
            Assert.Equal("MrJack", SceneManager.GetActiveScene().name);
            Assert.Equal("機器人J", Play.Text(Panel + "/PanelBottom/UIGamePanel/Left_bar/UserInfoLeft/nickname/RivalNameTxt"));
            GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"0\",\"winner\":1,\"overtype\":5}"));
            s.Do("wait 2", "tap " + Panel + "/PanelPopupWindow/UIEndGamePanel MrJack_UIEndGamePanel.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Equal(-1, NetManager.Instance().userData.curRoomData.roomid);
        }
        [Fact]
        public void WatcherIsSentBackToTheHall()
        {
            var s = Play.InRoom(GameType.MrJack);
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(8, "Bob", 0) + "," + Member(9, "Cy", 1) + "]}"));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Empty(GameServer.Rooms);
        }
        [Fact]
        public void TimerCountsDownAndGivingUpEndsAtOnceWhileTheQueueWaits()
        {
            var s = Play.InRoom(GameType.MrJack);
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}"));
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 3");
            GameServer.Deliver(Act("{\"action\":\"roomtimer\",\"userid\":\"8\",\"timenum\":30}"));
            s.Do("wait 2.5");
            Assert.Equal("28", Play.Text(Panel + "/PanelBottom/UIGamePanel/Right_bar/Timerbg/Timer/Text"));
            GameServer.Deliver(Act("{\"action\":\"allocation_role\",\"userid\":\"8\",\"jack_cards\":\"1,2,3,4,5,6,7,8\"}"));
            GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"8\",\"winner\":1,\"overtype\":5,\"stand_7\":4}"));
            s.Do("wait 0.5");
            Assert.Equal(RoleKind.Detective, MrJack_GameDefaultManager.Instance._roleKind);
            Assert.True(Session.Find(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_win(Clone)").activeSelf);
        }
    }
}
