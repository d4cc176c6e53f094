// MillionsOfDollars online (room from the hall, the game server's messages, the client's role choice).
// The game server's codes are the ServerCode values chosen this session (none is in the code); the tests use the names.
using System.Collections.Generic;
using LitJson;
using MillionsOfDollars;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests seat three players, feed server messages by their ServerCode names, and check the game
    /// root's tip text, buttons and the envelopes the client sent.
    /// </summary>
    public class MillionsOfDollarsTests
    {
        /// <summary>
        /// Seat 0 is userid 7, the session's own player. Each entry carries one skin URL.
        /// </summary>
        const string Three = "{\"playerlist\":["
            + "{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]},"
            + "{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]},"
            + "{\"userid\":9,\"nickname\":\"Cid\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]}]}";

        /// <summary>
        /// A string body goes out as given, and any other object is serialized by JsonMapper. The
        /// dictionaries below therefore carry nested JSON (roundtarget, playerdatalist,
        /// playerdollars) as strings inside the body, not as objects.
        /// </summary>
        static void Server(ServerCode code, object body) { GameServer.Deliver(Play.Msg((int)code, body as string ?? JsonMapper.ToJson(body))); }
        /// <summary>
        /// Reads the tip text at the bottom of the game root, which each phase rewrites.
        /// </summary>
        static string Title() { return GameObject.Find("Canvas/GameRoot").transform.Find("bottom/TextProcessTip").GetComponent<Text>().text; }

        /// <summary>
        /// A full online round: start, role choice, discussion with declarations, tags, a deal and
        /// an insist, the informer's kick and the result, then back to the hall.
        /// </summary>
        [Fact]
        public void OnlineGameSeatsPlayersSendsRoleChoiceShowsResultAndLeaves()
        {
            var s = Seated.Start(GameType.MillionsOfDollars, Three);
            Assert.Equal("MillionsOfDollars", SceneManager.GetActiveScene().name);
            string players = "[{\"userid\":7,\"nickName\":\"Ann\",\"dollars\":10},{\"userid\":8,\"nickName\":\"Bob\",\"dollars\":12},{\"userid\":9,\"nickName\":\"Cid\",\"dollars\":10}]";
            // GAME_START in the ROB state. Seat 1's dollars of 12 appear on Player1.
            Server(ServerCode.GAME_START, new Dictionary<string, object> { { "round", 1 }, { "state", (int)GameState.ROB }, { "roundtarget", "{\"dollars\":60,\"buffRole\":2,\"ticket\":5}" }, { "playerdatalist", players } });
            s.Do("wait 3");
            Transform root = GameObject.Find("Canvas/GameRoot").transform;
            Assert.Equal("生辰纲已出现，请各路势力确认生辰纲信息", Title());
            Assert.Equal("Bob", root.Find("playerRoot/Player1/TextName").GetComponent<Text>().text);
            Assert.Equal("12", root.Find("playerRoot/Player1/TextDollars").GetComponent<Text>().text);

            // Roles 1-3 are offered: the fourth button is off; picking the first sends role 1 (the informer, who kicks).
            Server(ServerCode.CHOOSE_ROLE_START, "{\"enablerolelist\":\"[1,2,3]\"}");
            s.Do("wait 2");
            Assert.Equal("请各方势力选择己方要上场的好汉", Title());
            Transform roles = root.Find("ChooseRole/Roles");
            // Child i of Roles stands for role i + 1. The list [1,2,3] enables children 0-2 and
            // leaves child 3 off.
            Assert.True(roles.GetChild(2).GetComponent<Button>().interactable);
            Assert.False(roles.GetChild(3).GetComponent<Button>().interactable);
            s.Do("tap Canvas/GameRoot/ChooseRole MillionsOfDollars_ChooseResultPanelCtrl.OnClick_Role 0",
                "tap Canvas/GameRoot/ChooseRole MillionsOfDollars_ChooseResultPanelCtrl.OnClick_Confirm", "wait 0.5");
            // The envelope holds the code, fromserver false, and a body string. In that body the
            // role is the tapped index plus one (0 gives 1), and userid is "7" as a string.
            Assert.Equal("{\"code\":" + (int)ServerCode.CHOOSE_ROLE + ",\"fromserver\":false,\"body\":\"{\\\"role\\\":1,\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith((int)ServerCode.CHOOSE_ROLE));
            // Confirming closes the role panel.
            Assert.False(root.Find("ChooseRole").gameObject.activeSelf);
            Server(ServerCode.CHOOSE_ROLE_RESULT, "{\"isautoaction\":false,\"index\":0,\"role\":1}");

            // DISCUSS_START carries each seat's dollars, the two drawn roles and the ticket.
            Server(ServerCode.DISCUSS_START, new Dictionary<string, object> { { "state", (int)GameState.DISCUSS }, { "playerdollars", "[5,7,5]" }, { "randomroles", "[1,2]" }, { "ticket", 5 } });
            s.Do("wait 8");
            Assert.Equal("谈判阶段，请各方势力在限定时间内进行谈判", Title());
            // Both drawn roles are dealt face up onto the table's slots.
            Assert.Equal("card1 card2", MillionsOfDollars_GameRootControl.Instance().table.Find("Roles/Role0").GetComponent<Image>().sprite.name + " " + MillionsOfDollars_GameRootControl.Instance().table.Find("Roles/Role1").GetComponent<Image>().sprite.name);
            // The role list offers the blank and the enabled roles; a pick declares it.
            const string G = "Canvas/GameRoot/";
            // The role grid shows the blank (Role0) through Role3 and hides Role4, which is
            // outside the enabled list.
            s.Do("tap Canvas/GameRoot MillionsOfDollars_GameRootControl.OnClick_Role");
            Assert.True(Play.Shown(G + "RoleGrid/ImageBg/Role0") && Play.Shown(G + "RoleGrid/ImageBg/Role3") && !Play.Shown(G + "RoleGrid/ImageBg/Role4"));
            // Clicking Role3 declares role 3.
            s.Do("click " + G + "RoleGrid/ImageBg/Role3");
            Assert.Contains("{\\\"role\\\":3,", Seated.SentWith((int)ServerCode.DECLARE_ROLE_SEND));
            // Any role tags Bob's seat; Ann's own seat offers only the blank and her role.
            s.Do("tap Canvas/GameRoot MillionsOfDollars_GameRootControl.OnClick_Tag 1", "click " + G + "TagGrid/ImageBg/Tag3", "tap Canvas/GameRoot MillionsOfDollars_GameRootControl.OnClick_Tag 0");
            // Another seat's tag takes the picked role's sprite.
            Assert.Equal("role3", root.Find("playerRoot/Player1/ImageRoleTag").GetComponent<Image>().sprite.name);
            // On the own seat only the blank and role 1, the role chosen above, are offered.
            Assert.True(Play.Shown(G + "TagGrid/ImageBg/Tag0") && Play.Shown(G + "TagGrid/ImageBg/Tag1") && !Play.Shown(G + "TagGrid/ImageBg/Tag2"));
            // DEAL_RECV: seat index 1 gives 3 to seat index 0.
            Server(ServerCode.DEAL_RECV, "{\"index\":1,\"toindex\":0,\"dealnum\":3,\"playerdollarslist\":\"[5,4,5]\"}");
            s.Do("wait 3");
            // The text numbers the giver one above its index, so index 1 shows as player 2, with
            // dealnum 3 as the amount.
            Assert.Equal("收到2号玩家给您的3万美金", Play.Text(G + "dealRecv/[1]/Text"));
            s.Do("tap Canvas/GameRoot MillionsOfDollars_GameRootControl.OnClick_Insist");
            // Insisting in the discussion sends ACTION_SEND with action 1.
            Assert.Equal("{\"code\":" + (int)ServerCode.ACTION_SEND + ",\"fromserver\":false,\"body\":\"{\\\"action\\\":1,\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith((int)ServerCode.ACTION_SEND));
            // The informer's kick: the offered roles and a face-down card; a pick and confirm send it, and the next message goes on.
            Server(ServerCode.ROB_GAOMIZHE_RECV, "{\"needkick\":true,\"state\":3,\"gaomizhe\":\"[0]\",\"randomroles\":\"[2,3]\"}");
            s.Do("wait 2");
            // Role0 and Role1 hold the offered roles [2,3] and Role2 the face-down card, while
            // Role3 stays hidden.
            Assert.True(Play.Shown(G + "chooseKick/roles/Role2") && !Play.Shown(G + "chooseKick/roles/Role3"));
            // Index 1 within [2,3] picks role 3, which the confirm sends.
            s.Do("tap Canvas/GameRoot/chooseKick MillionsOfDollars_KickPanelControl.OnClick_Role 1", "tap Canvas/GameRoot/chooseKick MillionsOfDollars_KickPanelControl.OnClick_Confirm");
            Assert.Contains("{\\\"role\\\":3,", Seated.SentWith((int)ServerCode.ROB_GAOMIZHE_SEND));

            // GAME_OVER lists Bob first and Ann second, in the order the rows fill.
            Server(ServerCode.GAME_OVER, "[{\"userid\":8,\"nickname\":\"Bob\",\"score\":70,\"iswin\":1,\"addStanding\":8},{\"userid\":7,\"nickname\":\"Ann\",\"score\":20,\"addStanding\":-4}]");
            s.Do("wait 2");
            Assert.Equal("游戏结束", Title());
            var over = root.GetComponentInChildren<GameOverDlg>();
            Assert.Equal("Bob", over.transform.Find("Players/Player0/TextName").GetComponent<Text>().text);
            // The own-player mark is on row 1, where userid 7 sits.
            Assert.True(over.transform.Find("Players/Player1/ImageMe").gameObject.activeSelf);

            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200}"));
            // Confirming the result leads back to the hall. The user-info answer above is set
            // before this tap.
            s.Do("tap " + Seated.PathOf(over.transform) + " GameOverDlg.OnClick_Confirm", "wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("MillionsOfDollars");
        }

        /// <summary>
        /// Without userid 7 seated, the client watches. It gets a return button and no role picker,
        /// and an insist tap outside the discussion sends nothing.
        /// </summary>
        [Fact]
        public void WatcherGetsNoRolePickerAndDiscussButtonsIgnoreOutOfPhase()
        {
            // Swaps userid 7 for 10, so the session's own player holds no seat.
            string others = Three.Replace("\"userid\":7,\"nickname\":\"Ann\"", "\"userid\":10,\"nickname\":\"Dee\"");
            var s = Seated.Start(GameType.MillionsOfDollars, others);
            Transform root = GameObject.Find("Canvas/GameRoot").transform;
            Assert.Equal(RunMode.Watch, MillionsOfDollars_Data.Instance().runMode);
            Assert.True(root.Find("top/ButtonReturn").gameObject.activeSelf);
            Server(ServerCode.GAME_START, new Dictionary<string, object> { { "round", 1 }, { "state", (int)GameState.ROB }, { "roundtarget", "{\"dollars\":60,\"buffRole\":1,\"ticket\":5}" },
                { "playerdatalist", "[{\"userid\":10,\"dollars\":10},{\"userid\":8,\"dollars\":10},{\"userid\":9,\"dollars\":10}]" } });
            Server(ServerCode.CHOOSE_ROLE_START, "{\"enablerolelist\":\"[1,2,3]\"}");
            s.Do("wait 3");
            Assert.Equal("请各方势力选择己方要上场的好汉", Title());
            // The role picker stays hidden for a watcher even when role choice starts.
            Assert.False(root.Find("ChooseRole").gameObject.activeSelf);
            // Insist and quit only count in the discussion.
            GameServer.TakeSent();
            s.Do("tap Canvas/GameRoot MillionsOfDollars_GameRootControl.OnClick_Insist");
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.StartsWith("{\"code\":" + (int)ServerCode.ACTION_SEND + ","));
            Seated.NoErrorsIn("MillionsOfDollars");
        }
    }
}
