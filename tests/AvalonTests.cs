// Avalon online (room from the hall, the game server's messages, the leader's team choice); the role picker.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test seats a room through Seated.Start, plays the game server's part with
    /// GameServer.Deliver and then advances frames with s.Do waits, because delivered messages only
    /// reach the room callbacks in a later frame.
    /// </summary>
    public class AvalonTests
    {
        /// <summary>
        /// One playerlist entry with every player ready and online; the seat number decides which
        /// Player slot shows the name, so id 11 at seat 4 appears under Player4.
        /// </summary>
        static string P(int id, string name, int seat) { return "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]}"; }
        /// <summary>
        /// Ann (id 7) sits at seat 0, which is the seat whose user id the sent team carries and
        /// whose stand_7, exp_7 and gold_7 keys the end message fills.
        /// </summary>
        static readonly string Five = "{\"playerlist\":[" + P(7, "Ann", 0) + "," + P(8, "Bob", 1) + "," + P(9, "Cid", 2) + "," + P(10, "Dee", 3) + "," + P(11, "Eve", 4) + "]}";
        /// <summary>
        /// Five mission entries, all with issucess 0, so the table opens with no mission played.
        /// </summary>
        const string Unplayed = "[{\"issucess\":0},{\"issucess\":0},{\"issucess\":0},{\"issucess\":0},{\"issucess\":0}]";

        static Transform Root() { return GameObject.Find("Canvas/GameRoot").transform; }
        static string Title() { return Root().Find("bottom/TextProcessTip").GetComponent<Text>().text; }
        /// <summary>
        /// The [seat] segment clicks the playerRoot child at that index rather than a named PlayerN
        /// object.
        /// </summary>
        static string Pick(int seat) { return "click Canvas/GameRoot/playerRoot/[" + seat + "]/ButtonSkin"; }

        [Fact]
        public void OnlineLeaderPicksTeamWithinLimitSendsItShowsResultAndLeaves()
        {
            var s = Seated.Start(GameType.Avalon, Five);
            Assert.Equal("Avalon", SceneManager.GetActiveScene().name);
            // Message 1300 opens the game with state 2 and teammaker 7, making Ann, the local
            // seat, the leader who must choose a team.
            GameServer.Deliver(Play.Msg(1300, "{\"playerroles\":[1,2,3,4,6],\"teammaker\":7,\"state\":2,\"actionresult\":" + Unplayed + "}"));
            s.Do("wait 5");
            Assert.Equal("Eve", Root().Find("playerRoot/Player4/TextName").GetComponent<Text>().text);
            Assert.Equal("正在选择执行队伍的队员", Title());

            // Cid's role card opens the picker with the roles a loyal player may mark; a pick shows on the card and closes it.
            s.Do("click Canvas/GameRoot/playerRoot/Player2/ImageRole", "wait 1");
            // ImageTop is a header child of the picker, so it is left out, and only the active
            // role buttons are listed.
            Assert.Equal("Role1 Role2 Role3 Role4 Role5 Role6 Role9", string.Join(" ", Root().Find("RolePicker(Clone)").Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name != "ImageTop").Select(t => t.name)));
            s.Do("click Canvas/GameRoot/RolePicker(Clone)/Role3", "wait 1");
            Assert.Equal("role2", Root().Find("playerRoot/Player2/ImageRole").GetComponent<Image>().sprite.name);
            Assert.False(Play.Shown("Canvas/GameRoot/RolePicker(Clone)"));

            // Five players, first mission: two members. A third pick is refused.
            s.Do(Pick(0), Pick(2), Pick(3));
            Assert.False(Root().Find("playerRoot/Player3/ImageChoose").gameObject.activeSelf);
            Transform confirm = Root().Find("bottom/ButtonConfirm");
            Assert.True(confirm.gameObject.activeSelf);
            s.Do("click Canvas/GameRoot/bottom/ButtonConfirm", "wait 0.5");
            // The body is itself a JSON string, so its quotes appear escaped once more. The
            // refused pick at seat 3 is missing from teammembers [0,2], and userid is sent as a
            // string.
            Assert.Equal("{\"code\":1304,\"fromserver\":false,\"body\":\"{\\\"teammembers\\\":[0,2],\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith(1304));

            // Message 1399 ends the game; the stand value shown is read from the key suffixed with
            // the local user's id, so stand_7 of -6 becomes "-6".
            GameServer.Deliver(Play.Msg(1399, "{\"wintype\":2,\"playerroles\":[1,2,3,4,6],\"stand_7\":-6,\"exp_7\":3,\"gold_7\":0,"
                + "\"players\":[{\"seatnum\":0,\"nickname\":\"Ann\"},{\"seatnum\":1,\"nickname\":\"Bob\"},{\"seatnum\":2,\"nickname\":\"Cid\"},{\"seatnum\":3,\"nickname\":\"Dee\"},{\"seatnum\":4,\"nickname\":\"Eve\"}]}"));
            s.Do("wait 3");
            Assert.Equal("游戏结束", Title());
            Transform end = Root().Find("gameEnd/ImageBg");
            Assert.True(end.Find("TiTle/ImageLoyalLose").gameObject.activeSelf);
            Assert.Equal("-6", end.Find("Goods/TextStand").GetComponent<Text>().text);
            Assert.Equal("Cid", end.Find("LoyalItem0/TextNickName").GetComponent<Text>().text);
            Assert.Equal("Eve", end.Find("LackeyItem2/TextNickName").GetComponent<Text>().text);

            // The return to the hall queries the user info, so an answer for id 7 is set before
            // the click.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200}"));
            s.Do("click Canvas/GameRoot/gameEnd/ImageBg/Buttons/ButtonReturn", "wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Avalon");
        }

        [Fact]
        public void WatcherSeesTableAndReturnLeavesRoom()
        {
            // User 7 is absent from this list, so the local user only watches, and Fay at seat 4
            // fills the fifth slot.
            string others = "{\"playerlist\":[" + P(8, "Bob", 0) + "," + P(9, "Cid", 1) + "," + P(10, "Dee", 2) + "," + P(11, "Eve", 3) + "," + P(12, "Fay", 4) + "]}";
            var s = Seated.Start(GameType.Avalon, others);
            GameServer.Deliver(Play.Msg(1300, "{\"playerroles\":[1,2,3,4,6],\"teammaker\":9,\"state\":2,\"actionresult\":" + Unplayed + "}"));
            s.Do("wait 5");
            // The leader's number is the seat plus one: teammaker 9 sits at seat 1, so the prompt
            // names player 2.
            Assert.Equal("等待队长：2号玩家选择队员", Title());
            Assert.Equal("Fay", Root().Find("playerRoot/Player4/TextName").GetComponent<Text>().text);
            // A rejected team: after its result, Dee speaks, then Dee is made leader; the later message wins.
            GameServer.Deliver(Play.Msg(1307, "{\"isagree\":2,\"teammaker\":9,\"teamdata\":{\"teammembers\":[0,1]},\"8\":2,\"9\":1,\"10\":2,\"11\":2,\"12\":1}"));
            GameServer.Deliver(Play.Msg(1301, "{\"userid\":10,\"teammaker\":9}"));
            GameServer.Deliver(Play.Msg(1303, "{\"state\":2,\"teammaker\":10,\"actionresult\":" + Unplayed + "}"));
            s.Do("wait 10");
            Assert.True(Root().Find("playerRoot/Player2/ImageLeader").gameObject.activeSelf);
            Assert.False(Root().Find("playerRoot/Player2/ImageSpeak").gameObject.activeSelf);
            Transform back = Root().Find("top/ButtonReturn");
            Assert.True(back.gameObject.activeSelf);

            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200}"));
            s.Do("click Canvas/GameRoot/top/ButtonReturn", "wait 3");
            // Returning must leave the room: the room is no longer in GameServer.Rooms once leave
            // or Detach has run.
            Assert.Empty(GameServer.Rooms);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Avalon");
        }

        [Fact]
        public void TeamVoteAndMissionVoteAreClickedAndSentAndMerlinCannotFail()
        {
            var s = Seated.Start(GameType.Avalon, Five);
            GameServer.Deliver(Play.Msg(1300, "{\"playerroles\":[1,2,3,4,6],\"teammaker\":7,\"state\":2,\"actionresult\":" + Unplayed + "}"));
            s.Do("wait 5");
            // Clearing what the opening sent leaves only the messages produced by the clicks below
            // in GameServer.Sent.
            GameServer.TakeSent();
            GameServer.Deliver(Play.Msg(1305, "{\"state\":3,\"teammaker\":7,\"teammembers\":[0,2]}"));
            s.Do("wait 2");
            // Seats count from 1 in the text: leader seat 0 reads as player 1, and members [0,2]
            // read as "1,3".
            Assert.Equal("1号玩家提议由:\n1,3号玩家组成队伍\n超过半数同意则组队成功", Play.Text("Canvas/GameRoot/panelVote/ImagePanel/TextDetails"));
            s.Do("click Canvas/GameRoot/panelVote/ImagePanel/ButtonAgree");
            // Agreeing sends votetype 1 in the 1306 body.
            Assert.Contains("{\\\"votetype\\\":1,", Seated.SentWith(1306));
            // The vote panel must be gone from GameRoot's children, which is stricter than being
            // inactive.
            Assert.DoesNotContain(Root().Cast<Transform>(), t => t.name == "panelVote");   // the panel closes

            // With three votes of 1 against two votes of 2, the team passes (isagree 1), and 1308
            // then names the mission members.
            GameServer.Deliver(Play.Msg(1307, "{\"isagree\":1,\"teammaker\":7,\"teamdata\":{\"teammembers\":[0,2]},\"7\":1,\"8\":1,\"9\":1,\"10\":2,\"11\":2}"));
            GameServer.Deliver(Play.Msg(1308, "{\"teammembers\":[0,2]}"));
            s.Do("wait 2");
            Assert.True(Root().Find("panelVoteResult/ImageSuccess").gameObject.activeSelf);
            s.Do("wait 8");
            Assert.Equal("开始任务投票", Title());
            s.Do("click Canvas/GameRoot/panelActionVote/ImagePanel/ButtonFail");   // Ann is Merlin (role 1): fail is refused
            // TakeSent also clears the list, so the later 1309 check can only see what the success
            // click sends.
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.Contains("\"code\":1309"));
            s.Do("click Canvas/GameRoot/panelActionVote/ImagePanel/ButtonSuccess");
            Assert.Contains("{\\\"votetype\\\":1,", Seated.SentWith(1309));
            Seated.NoErrorsIn("Avalon");
        }
    }
}
