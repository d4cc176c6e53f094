// MrJack — the online game: sides dealt, Jack's identity drawn, the rounds' cards, the result.
// On the scene's plain board, moves along the shown route, a skill, the other side's move,
// each end's text, and two turns against the computer.
// The settings button's give-up, refused on day 1, confirmed and sent after it.
// The detective's accusation, Jack's exit after day 1, the suspect panel at the day's reveal.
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
    /// <summary>
    /// Disposing after each test leaves the room and clears the manager singleton, so the next test
    /// starts a fresh match.
    /// </summary>
    public class MrJackTests : System.IDisposable
    {
        // A game left without its end panel keeps the match state; the next test starts as a new run.
        public void Dispose() { NetManager.Instance().RequestLeaveRoom(); MrJack_GameDefaultManager.Instance = null; }
        /// <summary>
        /// One player-list entry, ready and online.
        /// </summary>
        static string Member(int id, string name, int seat) =>
            "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}";
        /// <summary>
        /// Every MrJack game action travels as code 200, with the action name inside the body.
        /// </summary>
        static string Act(string json) => Play.Msg(200, json);
        const string Panel = "UIMain/Camera/Canvas/PanelMain";
        /// <summary>
        /// Root of the board, holding the map cells, the pieces (chess) and the route markers.
        /// </summary>
        const string Board = Panel + "/PanelBottom/UIGamePanel/map_root_mask/map_root";
        /// <summary>
        /// Local position under the board. The tests compare a cell's position with a piece's to
        /// see that a move landed.
        /// </summary>
        static Vector3 At(string path) => Session.Find(Board + "/" + path).transform.localPosition;

        /// <summary>Ann (7) against Bob (8): the sides dealt, Jack's card drawn (Miss Stealthy) and
        /// the eight round cards dealt (Deal); day 1, round 1, the detective's pick.</summary>
        static Session Dealt(bool annIsJack)
        {
            // Ann is seat 0 (userid 7) and Bob seat 1 (userid 8).
            var s = Play.Started(GameType.MrJack, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}");
            s.Do("wait 3");
            return Deal(s, annIsJack ? "7" : "8");
        }

        /// <summary>
        /// Delivers the three setup actions in order, each with time for its animation, then
        /// discards what the client sent. The defaults draw card 6 for Jack and deal the round
        /// cards as 1,4,2,3,5,6,7,8.
        /// </summary>
        static Session Deal(Session s, string jack, int jackCard = 6, string cards = "1,4,2,3,5,6,7,8")
        {
            // allocation_role makes the named userid Jack and lists the eight candidate cards.
            GameServer.Deliver(Act("{\"action\":\"allocation_role\",\"userid\":\"" + jack + "\",\"jack_cards\":\"1,2,3,4,5,6,7,8\"}"));
            s.Do("wait 7");
            GameServer.Deliver(Act("{\"action\":\"jack_choose_card\",\"userid\":\"" + jack + "\",\"jack_choose_card\":" + jackCard + "}"));
            s.Do("wait 6");
            // game_cards sets the order of the round cards. The computer test moves card 4 to
            // fifth place.
            GameServer.Deliver(Act("{\"action\":\"system_allocation_card\",\"userid\":\"" + jack + "\",\"game_cards\":\"" + cards + "\"}"));
            s.Do("wait 5");
            GameServer.TakeSent();
            return s;
        }

        /// <summary>The server hands on a pick and the route search of the piece it moves (in the detective's form).</summary>
        static void Pick(Session s, string user, int piece)
        {
            GameServer.Deliver(Act("{\"action\":\"player_choosed_card\",\"userid\":\"" + user + "\",\"player_choosed_card\":" + piece + "}"));
            s.Do("wait 3");
            // route_form 1 asks for the route in the detective's form, as the summary above says.
            GameServer.Deliver(Act("{\"action\":\"search_route\",\"userid\":\"" + user + "\",\"move_chess\":" + piece + ",\"route_form\":1,\"chess_kind\":\"person\"}"));
            s.Do("wait 1");
        }

        static void Move(Session s, string user, int piece, int cell, string kind)
        {
            // The server's echo of a move, which places the piece on the board. IsGoodlayCall is
            // always 0 here.
            GameServer.Deliver(Act("{\"action\":\"move_chess\",\"userid\":\"" + user + "\",\"move_chess\":" + piece + ",\"target_position\":" + cell + ",\"chess_kind\":\"" + kind + "\",\"IsGoodlayCall\":0}"));
            s.Do("wait 3");
        }

        /// <summary>
        /// As detective, Ann picks Holmes. Taps off the shown route send nothing, and a suspect's
        /// cell asks for confirmation. The move is followed by an accusation, and the lost-standing
        /// dialog shows the amount lost.
        /// </summary>
        [Fact]
        public void DetectiveMovesAlongItsShownRouteOntoASuspectAndAccusesIt()
        {
            var s = Dealt(annIsJack: false);
            // Tapping Holmes' front card sends player_choosed_card 1.
            s.Do("tap " + Panel + "/PanelTop/UICardListPanel/RoleCardList/CardList/Sherlock_Holmes MrJack_RoleCard.FrontCardChoosed");
            Assert.Contains("\\\"player_choosed_card\\\":1", GameServer.TakeSent().Single());
            Pick(s, "7", 1);
            Assert.Contains("\\\"action\\\":\\\"search_route\\\"", GameServer.TakeSent().Single());   // the pick starts the route search, which the room hands back
            Assert.Equal(22, Session.Find(Board + "/route").transform.childCount);   // 19 free cells and Lestrade's, Gull's and Goodley's
            // Cells 25 and 0 lie off the route and send nothing. Cell 51 holds a suspect and opens
            // the confirm window.
            s.Do("click " + Board + "/map/25", "click " + Board + "/map/0", "click " + Board + "/map/51", "wait 1");
            Assert.Equal("你确定要检查莱斯特雷德探长的身份吗？", Play.Text(Panel + "/PanelPopupWindow/UIConfirmWindowPanel/_labelText"));
            // Cancel closes the window without sending, clicking 51 again reopens it, and confirm
            // sends the move.
            s.Do("click " + Panel + "/PanelPopupWindow/UIConfirmWindowPanel/_cancelBtn", "wait 1", "click " + Board + "/map/51", "wait 1",
                "click " + Panel + "/PanelPopupWindow/UIConfirmWindowPanel/_confirmBtn", "wait 1");
            string sent = GameServer.TakeSent().Single();   // the move alone: the cancel and the taps off the route sent nothing
            Assert.Contains("\\\"target_position\\\":51", sent);
            Assert.Contains("\\\"move_chess\\\":1", sent);
            Move(s, "7", 1, 51, "person");
            Assert.Equal(At("map/51"), At("chess/Sherlock_Holmes"));
            // Landing on the suspect makes the client send catch_jack for piece 5.
            Assert.Contains("\\\"action\\\":\\\"catch_jack\\\",\\\"target_chess\\\":5", GameServer.TakeSent().Single());
            // Jack is Miss Stealthy: the server answers a wrong accusation.
            GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"7\",\"winner\":0,\"overtype\":2,\"stand_7\":-3}"));
            s.Do("wait 1");
            Assert.Equal("未能抓到真正的杰克，杰克胜利！", Play.Text(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_lose(Clone)/EndText(Clone)"));
            s.Do("click " + Panel + "/PanelPopupWindow/UIEndGamePanel/BtnRoot/ZLBHBtn");
            // stand_7 of -3 appears in the dialog as 3 standing lost.
            Assert.Equal("观看广告可抵消本次减少的3战力", Session.Find("GameOverConfirmDlg").transform.Find("contentFitter").GetComponent<Text>().text);   // the standing lost, as the panel shows it
        }

        /// <summary>
        /// Smith's pick shows his skill text. Confirming marks the lamps, a lamp's click asks for
        /// its route, and the single route cell moves it there.
        /// </summary>
        [Fact]
        public void SmithsSkillShowsItsTextAndMovesALampToTheUnlitHolder()
        {
            var s = Dealt(annIsJack: false);
            s.Do("tap " + Panel + "/PanelTop/UICardListPanel/RoleCardList/CardList/John_Smith MrJack_RoleCard.FrontCardChoosed");
            GameServer.Deliver(Act("{\"action\":\"player_choosed_card\",\"userid\":\"7\",\"player_choosed_card\":4}"));
            s.Do("wait 3");
            Assert.Contains("选择一个路灯，将其移动到一个熄灭的路灯处", Play.Text(Panel + "/PanelPopupWindow/MessageBox/_labelText"));
            s.Do("click " + Panel + "/PanelPopupWindow/MessageBox/_confirmBtn", "wait 1");
            Assert.True(Session.Find(Board + "/chess/light3/select_effect").activeSelf);
            GameServer.TakeSent();
            // Clicking a marked lamp sends a route search of kind thing.
            s.Do("click " + Board + "/chess/light3");
            Assert.Contains("\\\"chess_kind\\\":\\\"thing\\\"", GameServer.TakeSent().Single());
            // The lamp is piece 14, searched with route_form 0.
            GameServer.Deliver(Act("{\"action\":\"search_route\",\"userid\":\"7\",\"move_chess\":14,\"route_form\":0,\"chess_kind\":\"thing\"}"));
            s.Do("wait 1");
            // The route holds one cell, the free holder.
            Assert.Equal(1, Session.Find(Board + "/route").transform.childCount);
            s.Do("click " + Board + "/map/30");
            Assert.Contains("\\\"target_position\\\":30", GameServer.TakeSent().Single());
            Move(s, "7", 14, 30, "thing");
            Assert.Equal(At("map/30"), At("chess/light3"));
        }

        /// <summary>
        /// With Ann as Jack, Bob's pick, move and lantern turn show up on her board.
        /// </summary>
        [Fact]
        public void TheOtherPlayersMoveAndLanternTurnShowOnTheBoard()
        {
            var s = Dealt(annIsJack: true);
            Pick(s, "8", 2);
            Move(s, "8", 2, 21, "person");
            Assert.Equal(At("map/21"), At("chess/John_H_Watson"));
            // After Watson's move his rotate control is shown.
            Assert.True(Session.Find(Board + "/chess/John_H_Watson/RotateAngle").activeSelf);
            GameServer.Deliver(Act("{\"action\":\"john_H_Waston_rotate\",\"userid\":\"8\",\"john_H_Waston_angle_index\":1}"));
            s.Do("wait 1");
            // Angle index 1 is compared with a 90-degree turn about the z axis.
            Assert.Equal(Quaternion.AngleAxis(90, Vector3.forward), Session.Find(Board + "/chess/John_H_Watson/arrow").transform.localRotation);
            // The turn hides the rotate control again.
            Assert.False(Session.Find(Board + "/chess/John_H_Watson").transform.Find("RotateAngle").gameObject.activeSelf);
        }

        /// <summary>
        /// Each game_end overtype shows its own text. Overtypes 2 and 3 share one text.
        /// </summary>
        [Fact]
        public void EachEndShowsItsText()
        {
            var s = Dealt(annIsJack: false);
            var texts = new Dictionary<int, string> { { 0, "杰克成功逃走，杰克胜利！" }, { 1, "杰克被成功逮捕，警探胜利！" }, { 2, "未能抓到真正的杰克，杰克胜利！" }, { 3, "未能抓到真正的杰克，杰克胜利！" }, { 5, "对手认输，游戏胜利！" } };
            foreach (var end in texts)
            {
                // Every end is sent with winner 1 and stand_7 3. The panel's first child is the
                // cloned background that holds the end text.
                GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"8\",\"winner\":1,\"overtype\":" + end.Key + ",\"stand_7\":3}"));
                s.Do("wait 1");
                Assert.Equal(end.Value, Session.Find(Panel + "/PanelPopupWindow/UIEndGamePanel").transform.GetChild(0).Find("EndText(Clone)").GetComponent<Text>().text);
            }
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("MrJack"));
        }

        /// <summary>
        /// The full setup in the client's own hands: Ann is made Jack and clicks her card, and
        /// eight round cards come. A pick and an end arrive together, the win panel shows the
        /// award, and confirming returns to the hall.
        /// </summary>
        [Fact]
        public void OnlineGameDealsSidesDrawsJackAndEnds()
        {
            var s = Play.Started(GameType.MrJack, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}");
            s.Do("wait 3");
            Assert.Equal("MrJack", SceneManager.GetActiveScene().name);
            Assert.Equal("Bob", Play.Text(Panel + "/PanelBottom/UIGamePanel/Left_bar/UserInfoLeft/nickname/RivalNameTxt"));

            // userid 7 is named, so Ann is Jack. Her identity text is checked after 4.5 seconds
            // and the setup gets 2.5 more.
            GameServer.Deliver(Act("{\"action\":\"allocation_role\",\"userid\":\"7\",\"jack_cards\":\"1,2,3,4,5,6,7,8\"}"));
            s.Do("wait 4.5");
            Assert.Equal("本局你的身份是: 杰克", Play.Text(Panel + "/PanelTop/ShowIdentityPanel/Text"));
            s.Do("wait 2.5");
            GameServer.TakeSent();
            // Clicking the back of Miss Stealthy's card sends jack_choose_card 6.
            s.Do("click " + Panel + "/PanelTop/UICardListPanel/InnocentCardList/CardList/Miss_Stealthy/back");
            Assert.Contains("\\\"jack_choose_card\\\":6", GameServer.TakeSent().Single());
            GameServer.Deliver(Act("{\"action\":\"jack_choose_card\",\"userid\":\"7\",\"jack_choose_card\":6}"));
            s.Do("wait 1");
            // The server's echo turns that card face up.
            Assert.True(Session.Find(Panel + "/PanelTop/UICardListPanel/InnocentCardList/CardList/Miss_Stealthy/front").activeSelf);
            GameServer.Deliver(Act("{\"action\":\"system_allocation_card\",\"userid\":\"7\",\"game_cards\":\"1,2,3,4,5,6,7,8\"}"));
            s.Do("wait 5");
            Assert.Equal(8, Session.Find(Panel + "/PanelBottom/UIGamePanel/Right_bar/RoundDetail/RoundCard").transform.childCount);
            s.Do("tap " + Panel + "/PanelTop/UICardListPanel/RoleCardList/CardList/John_H_Watson MrJack_RoleCard.FrontCardChoosed");
            Assert.Contains("\\\"player_choosed_card\\\":2", GameServer.TakeSent().Single());
            GameServer.Deliver(Act("{\"action\":\"player_choosed_card\",\"userid\":\"7\",\"player_choosed_card\":2}"));
            // The pick's echo and the game end arrive back to back. gold_7 of 20 appears as +20 on
            // the win panel.
            GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"7\",\"winner\":0,\"overtype\":0,\"exp_7\":10,\"gold_7\":20,\"stand_7\":5}"));
            s.Do("wait 5");
            Assert.Equal("+20", Play.Text(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_win(Clone)/Award/TextGold/Text"));
            Assert.Equal("杰克成功逃走，杰克胜利！", Play.Text(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_win(Clone)/EndText(Clone)"));
            WebServerStandIn.WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1220}"));
            s.Do("tap " + Panel + "/PanelPopupWindow/UIEndGamePanel MrJack_UIEndGamePanel.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("MrJack"));
        }

        /// <summary>
        /// Against the computer: a robot room is created from the hall, Ann plays Jack as Smith,
        /// and the day-2 reveal trims the suspects. She leaves by an exit, and the room is left at
        /// the end.
        /// </summary>
        [Fact]
        public void AgainstTheComputerJackLeavesByAnExitAfterDayOneAndTheRobotRoomIsLeftAtTheEnd()
        {
            var s = Play.InHall(GameType.MrJack);
            // The create-room answer: room 12 with a single seat.
            WebServerStandIn.WebServer.SetResponse("CreateRoomService", Play.Ok("{\"roomid\":12,\"gameid\":5,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":0,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}"));
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2");
            // The hall's AI button joins one room.
            Assert.Single(GameServer.Rooms);
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(7, "Ann", 0) + "]}"));
            // The room list with Ann alone, then code 105 with an empty body, start the game
            // against the robot.
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 3");
            Assert.Equal("MrJack", SceneManager.GetActiveScene().name);
            Assert.Equal("機器人J", Play.Text(Panel + "/PanelBottom/UIGamePanel/Left_bar/UserInfoLeft/nickname/RivalNameTxt"));
            // Ann is Jack as John Smith, whose round card comes on day 2; day 1 ends with him unseen, so the
            // reveal takes the seen characters off the suspect panel.
            Deal(s, "7", 4, "1,2,3,5,4,6,7,8");
            // end_round moves play to day 2, round 1, with a new day added.
            GameServer.Deliver(Act("{\"action\":\"end_round\",\"userid\":\"0\",\"day\":2,\"round\":1,\"isAddedDay\":1}"));
            s.Do("wait 10");
            // The reveal leaves two suspects on the panel.
            Assert.Equal(new[] { "Sergeant_Goodley", "John_Smith" }, Session.Find(Panel + "/PanelBottom/UIGamePanel/Left_bar/Suspect/SuspectList").transform.Cast<Transform>().Select(t => t.name));
            // Smith moves first (the skill box cancelled): his route is Jack's, which opens the exit three steps off.
            s.Do("tap " + Panel + "/PanelTop/UICardListPanel/RoleCardList/CardList/John_Smith MrJack_RoleCard.FrontCardChoosed");
            GameServer.Deliver(Act("{\"action\":\"player_choosed_card\",\"userid\":\"7\",\"player_choosed_card\":4}"));
            s.Do("wait 3");
            GameServer.TakeSent();
            s.Do("click " + Panel + "/PanelPopupWindow/MessageBox/_cancelBtn", "wait 1");
            // Cancelling the skill box sends a route search with route_form 2.
            Assert.Contains("\\\"route_form\\\":2,", GameServer.TakeSent().Single());
            GameServer.Deliver(Act("{\"action\":\"search_route\",\"userid\":\"7\",\"move_chess\":4,\"route_form\":2,\"chess_kind\":\"person\"}"));
            s.Do("wait 1", "click " + Board + "/map/4");
            Assert.Contains("\\\"target_position\\\":4,", GameServer.TakeSent().Single());
            Move(s, "7", 4, 4, "person");
            Assert.Equal(At("map/4"), At("chess/John_Smith"));
            // winner 0 is Jack's side and 1 the detectives', as these tests pair them. So this end
            // is Ann's win.
            GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"7\",\"winner\":0,\"overtype\":0}"));
            s.Do("wait 1");
            Assert.Equal("杰克成功逃走，杰克胜利！", Play.Text(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_win(Clone)/EndText(Clone)"));
            s.Do("wait 1", "tap " + Panel + "/PanelPopupWindow/UIEndGamePanel MrJack_UIEndGamePanel.OnClick_Confirm", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // After the end, the room id is reset to -1.
            Assert.Equal(-1, NetManager.Instance().userData.curRoomData.roomid);
        }
        /// <summary>
        /// Giving up is refused on day 1. From day 2 it asks for confirmation, sends
        /// player_give_up, and ends with the loss text.
        /// </summary>
        [Fact]
        public void GivingUpIsRefusedOnDayOneAndAfterItIsConfirmedSentAndEndsTheGame()
        {
            var s = Dealt(annIsJack: false);
            const string Options = Panel + "/PanelPopupWindow/GameOptionsPanel";
            // Opens settings, then the give-up button and its inner button.
            s.Do("click " + Panel + "/PanelBottom/UIGamePanel/Right_bar/SettingBtn", "click " + Options + "/_giveUpBtn", "click " + Options + "/_giveUpBtn/Button");
            Assert.Contains("第一天结束后才可以认输", Play.Messages());
            // The popup holds no added confirm window after the refusal.
            Assert.Equal(1, Session.Find(Panel + "/PanelPopupWindow").transform.childCount);
            s.Do("click " + Options + "/_closeBtn", "wait 1");
            GameServer.Deliver(Act("{\"action\":\"end_round\",\"userid\":\"8\",\"day\":2,\"round\":1,\"isAddedDay\":1}"));
            // After the day-2 end_round, the give-up opens the confirm window at once.
            s.Do("wait 8", "click " + Panel + "/PanelBottom/UIGamePanel/Right_bar/SettingBtn", "click " + Options + "/_giveUpBtn", "wait 1");
            Assert.Equal("确定要认输么？", Play.Text(Panel + "/PanelPopupWindow/UIConfirmWindowPanel/_labelText"));
            GameServer.TakeSent();
            s.Do("click " + Panel + "/PanelPopupWindow/UIConfirmWindowPanel/_confirmBtn", "wait 1");
            Assert.Contains("\\\"action\\\":\\\"player_give_up\\\"", GameServer.TakeSent().Single());
            // Ann is a detective, so winner 0 with overtype 5 is her loss.
            GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"7\",\"winner\":0,\"overtype\":5}"));
            s.Do("wait 2");
            Assert.Equal("游戏失败！", Play.Text(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_lose(Clone)/EndText(Clone)"));
        }
        /// <summary>
        /// With userid 7 absent from the list, the client leaves for the hall and holds no room.
        /// </summary>
        [Fact]
        public void WatcherIsSentBackToTheHall()
        {
            var s = Play.Started(GameType.MrJack, "{\"playerlist\":[" + Member(8, "Bob", 0) + "," + Member(9, "Cy", 1) + "]}");
            s.Do("wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Empty(GameServer.Rooms);
        }
        /// <summary>
        /// The room timer counts down, and a give-up delivered right after the sides are dealt ends
        /// the game at once.
        /// </summary>
        [Fact]
        public void TimerCountsDownAndGivingUpEndsAtOnceWhileTheQueueWaits()
        {
            var s = Play.Started(GameType.MrJack, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}");
            s.Do("wait 3");
            GameServer.Deliver(Act("{\"action\":\"roomtimer\",\"userid\":\"8\",\"timenum\":30}"));
            s.Do("wait 2.5");
            // 30 - 2.5 leaves 27.5 seconds, shown as 28.
            Assert.Equal("28", Play.Text(Panel + "/PanelBottom/UIGamePanel/Right_bar/Timerbg/Timer/Text"));
            GameServer.Deliver(Act("{\"action\":\"allocation_role\",\"userid\":\"8\",\"jack_cards\":\"1,2,3,4,5,6,7,8\"}"));
            // The end arrives right behind the side deal, without the deal's usual waits.
            GameServer.Deliver(Act("{\"action\":\"game_end\",\"userid\":\"8\",\"winner\":1,\"overtype\":5,\"stand_7\":4}"));
            s.Do("wait 0.5");
            // userid 8 was made Jack, so Ann's side is the detectives.
            Assert.Equal(RoleKind.Detective, MrJack_GameDefaultManager.Instance._roleKind);
            // After only 0.5 seconds the win panel is already up, as winner 1 is the detectives.
            Assert.True(Session.Find(Panel + "/PanelPopupWindow/UIEndGamePanel/bg_game_win(Clone)").activeSelf);
        }
    }
}
