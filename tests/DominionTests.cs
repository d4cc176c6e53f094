// Dominion: the rejoin sync (710 / data sync), the deal (701), the plays (702), coins (706), buys
// (703), effects (708) and turns (712) as NetRecvMsgDominion takes them (the server's codes and
// fields are chosen there), online, against the computer (the robot room), watching and in a replay;
// the give-up (709) asked through the confirm panel, and the game over (125) with its result.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    public class DominionTests
    {
        /// <summary>
        /// Hand is one player's card lists in a sync: five cards in hand (three 127, two 130), ten
        /// owned, five ready, and no discarded or shown cards. Sync gives both players these same
        /// lists.
        /// </summary>
        const string Hand = "\"handCardList\":[127,127,127,130,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"readyCardList\":[127,127,127,127,130],\"abandonCardList\":[],\"shownCardList\":[]";
        /// <summary>
        /// Supply has ten action piles of 10, three treasure piles (127, 128, 129) holding 46, 40
        /// and 30, and four point piles holding 8, 8, 8 and 10. Later pile counts are checked
        /// against these starting values.
        /// </summary>
        const string Supply = "\"actioncards\":[109,111,117,124,101,102,103,104,105,106],\"actioncardsnum\":[10,10,10,10,10,10,10,10,10,10],"
            + "\"goldcards\":[127,128,129],\"goldcardsnum\":[46,40,30],\"pointcards\":[130,131,132,133],\"pointcardsnum\":[8,8,8,10]";

        /// <summary>
        /// Sync builds a 710 body for users 7 and 8, whose turn belongs to acting, with 0 actions,
        /// 1 buy and 3 coins. With acting 7 the local user 7 has the turn and seat 0 lights; with
        /// 8, seat 1 lights.
        /// </summary>
        static string Sync(int acting) { return "{" + Supply + ",\"allPlayerData\":[{\"userid\":7," + Hand + "},{\"userid\":8," + Hand + "}],\"NowActionUserid\":" + acting + ",\"actionNum\":0,\"buyNum\":1,\"goldNum\":3}"; }
        static Transform Canvas() { return GameObject.Find("Canvas").transform; }
        /// <summary>
        /// Shown reports whether the named button under UIRoot/Actions is active, which is how
        /// phase changes are read.
        /// </summary>
        static bool Shown(string button) { return Canvas().Find("UIRoot/Actions/" + button).gameObject.activeSelf; }

        const string Five = "127,127,127,130,130";
        /// <summary>
        /// P builds one allPlayerData entry. hand, abandon and ready are comma-separated code lists
        /// spliced into JSON arrays, so an empty string gives an empty array. pointNum defaults to
        /// 3, and the owned list is always the same ten cards.
        /// </summary>
        static string P(int userid, string hand, string abandon = "", string ready = "127,127,130,130,127", int point = 3)
        {
            return "{\"userid\":" + userid + ",\"handCardList\":[" + hand + "],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"readyCardList\":[" + ready + "],\"abandonCardList\":[" + abandon + "],\"shownCardList\":[],\"pointNum\":" + point + "}";
        }
        /// <summary>
        /// Players wraps two entries into the allPlayerData field, keeping the order they are given
        /// in.
        /// </summary>
        static string Players(string first, string second) { return "\"allPlayerData\":[" + first + "," + second + "]"; }
        static string Text(string path) { return Canvas().Find(path).GetComponent<UnityEngine.UI.Text>().text; }
        /// <summary>
        /// Names lists the direct children of a canvas path in sibling order. Hand, shown and pile
        /// groups are compared through it.
        /// </summary>
        static string[] Names(string root) { return Canvas().Find(root).Cast<Transform>().Select(t => t.name).ToArray(); }
        /// <summary>
        /// Lit tells whether a seat's turn highlight is active. When the local user 7 acts, seat 0
        /// lights.
        /// </summary>
        static bool Lit(int seat) { return Canvas().Find("UIRoot/Players/ImagePlayer" + seat + "/ImageHighLight").gameObject.activeSelf; }
        /// <summary>
        /// Icons counts the card icons on a seat's avatar, for example 5 after a five-card deal and
        /// 4 after one card is played.
        /// </summary>
        static int Icons(int seat) { return Canvas().Find("UIRoot/Players/ImagePlayer" + seat + "/HandCard").childCount; }

        [Fact]
        public void RejoinSyncLaysTableOpensTurnSendsEndTurnAndShowsOthersBuy()
        {
            var s = Seated.Start(GameType.Dominion);
            Assert.Equal("Dominion", SceneManager.GetActiveScene().name);
            // The rejoin sync is the first game message, with no deal before it; the 3 s wait lets
            // the table be laid.
            GameServer.Deliver(Play.Msg(710, Sync(7)));
            s.Do("wait 3");
            // The table has one child per action pile, matching the ten actioncards of Supply.
            Assert.Equal(10, Canvas().Find("PurchaseCardRoot").childCount);
            // The treasure piles keep the order of goldcards, which shows 127, 128 and 129 as
            // Copper, Silver and Gold.
            Assert.Equal(new[] { "Copper", "Silver", "Gold" }, Canvas().Find("CashCardRoot").Cast<Transform>().Select(t => t.name));
            Assert.True(Canvas().Find("UIRoot/Players/ImagePlayer0/ImageHighLight").gameObject.activeSelf);
            // With 0 actions in the sync, the turn opens straight in the buy phase. The coin and
            // end-of-buy buttons are shown and the end-of-action button is hidden.
            Assert.True(Shown("ZiDongDaChuQianBi") && Shown("JieShuGouMai") && !Shown("JieShuXingDong"));
            // The three labels mirror actionNum 0, buyNum 1 and goldNum 3 of the sync, in that
            // order.
            Assert.Equal(new[] { "行动力：0", "购买次数：1", "金币数：3" }, new[] { "actionnum", "buynum", "goldnum" }.Select(t => Text("UIRoot/Infos/" + t)));

            s.Do("click Canvas/UIRoot/Actions/JieShuGouMai", "wait 0.5");
            // Ending the buy sends 712, whose body is itself an escaped JSON string carrying
            // userid as the string "7".
            Assert.Equal("{\"code\":712,\"fromserver\":false,\"body\":\"{\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith(712));
            // Once 712 is sent, the button hides, so it cannot be clicked twice.
            Assert.False(Shown("JieShuGouMai"));

            // A 703 from user 8 buying 128 is shown in ShownRoot as Silver, so other players' buys
            // are visible.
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
            // tap calls the handler directly and bypasses the hidden button, so the refusal must
            // come from the handler's own turn check.
            s.Do("tap Canvas/UIRoot Dominion_UIRootController.Send_JIESHUGOUMAI", "wait 0.5");
            // Only a message starting with code 712 fails the check; other sent messages are
            // ignored.
            Assert.DoesNotContain(GameServer.TakeSent(), m => m.StartsWith("{\"code\":712,"));
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void SyncWithAMemberWithoutPlayerDataLaysTheTable()
        {
            // String.Replace adds a third member, Cid (userid 9, seat 2), before the closing "]}"
            // of the seated member list. The sync below has data only for users 7 and 8.
            var s = Seated.Start(GameType.Dominion, Seated.Players.Replace("]}", ",{\"userid\":9,\"nickname\":\"Cid\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":true,\"isonline\":true}]}"));
            GameServer.Deliver(Play.Msg(710, Sync(7)));   // Cid watches: the game has no data for him
            s.Do("wait 3");
            // Seat 0 lit and end-of-buy shown mean the extra member did not stop the table from
            // being laid.
            Assert.True(Lit(0) && Shown("JieShuGouMai"));
            Seated.NoErrorsIn("Dominion");
        }

        // The server's game over (125): 12 rounds in 12:34, Bob won, the one who gave up is last.
        static string GameOver(int loser, string name) { return Play.Msg(125, "{\"useStep\":12,\"useTime\":754,\"players\":[{\"userid\":8,\"nickname\":\"Bob\",\"score\":6,\"iswin\":1},{\"userid\":" + loser + ",\"nickname\":\"" + name + "\",\"score\":3,\"iswin\":0}]}"); }
        /// <summary>
        /// Over reads whether a part of a result row (ImageWin, ImageMe) is active in the scene's
        /// GameOverDlg. Rows follow the order of players in 125, not the seats.
        /// </summary>
        static bool Over(int seat, string part) { return Object.FindObjectOfType<GameOverDlg>().transform.Find("Players/Player" + seat + "/" + part).gameObject.activeSelf; }

        [Fact]
        public void GiveUpAsksFirstSendsItsMessageClosesTheTurnAndTheGameOverShowsTheResult()
        {
            var s = Seated.Start(GameType.Dominion);
            // The server step delivers the sync. The give-up button then opens a confirm panel
            // rather than sending anything.
            s.Do("server " + Play.Msg(710, Sync(7)), "wait 3", "click Canvas/UIRoot/ButtonGiveUp");
            Assert.Equal("确定要认输吗？", Text("panelConfirmPrefab(Clone)/Text"));
            // Only the confirm button sends 709, with userid "7" as a string. The scene stays on
            // Dominion until the game over arrives.
            s.Do("click Canvas/panelConfirmPrefab(Clone)/ButtonConfirm", "wait 1");
            Assert.Equal("{\"code\":709,\"fromserver\":false,\"body\":\"{\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith(709));
            Assert.Equal("Dominion", SceneManager.GetActiveScene().name);
            // After giving up, the coin handler tapped directly sends nothing, and the coin and
            // end-of-buy buttons stay hidden. The turn is closed on this side.
            s.Do("tap Canvas/UIRoot Dominion_UIRootController.Send_DAJIN", "wait 0.5");
            Assert.False(Shown("ZiDongDaChuQianBi") || Shown("JieShuGouMai"));
            Assert.Empty(GameServer.TakeSent());
            // Ann (7) is listed second in 125, so she fills row 1. That row is marked as the local
            // player and not the winner, while Bob's row 0 shows the win.
            s.Do("server " + GameOver(7, "Ann"), "wait 1");
            Assert.Equal("Ann", Text("GameOver/Players/Player1/TextName"));
            Assert.True(Over(0, "ImageWin") && Over(1, "ImageMe") && !Over(1, "ImageWin"));
            // useStep 12 becomes the round label. useTime 754 s is shown as 12:34 (12 × 60 + 34 =
            // 754).
            Assert.Equal(new[] { "回合：12", "用时：12:34" }, new[] { Text("GameOver/TextRound"), Text("GameOver/TextTime") });
            // A user-info reply carrying the new gold is set before the confirm that leads back to
            // the Hall.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200}"));
            s.Do("tap Canvas/GameOver GameOverDlg.OnClick_Confirm", "wait 3");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void RobotRoomFromAIButtonDealsAndPlaysTheComputersTurnThenThePlayers()
        {
            // The robot room starts from the Hall. loginExtra appends a goods list to the login
            // reply.
            var s = Play.InHall(GameType.Dominion, loginExtra: ",\"goods\":[\"skin/base.png\"]");
            // The CreateRoomService reply describes a one-seat room (maxnum 1, nownum 1) on the
            // local game server.
            WebServer.SetResponse("CreateRoomService", Play.Ok("{\"roomid\":12,\"gameid\":9,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"机器房\",\"maxnum\":1,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":90,\"chatid\":\"\",\"bountyid\":0}"));
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3");
            // The request body is DES-encrypted. Decrypting the one request made shows that the
            // client asked for a single seat.
            Assert.Contains("\"maxnum\":1", DESEncrypt.Decrypt(WebServer.RequestsTo("CreateRoomService").Single().Body));
            Assert.Single(GameServer.Rooms);
            // 101 lists Ann alone at seat 0, then 105 starts the game and switches to the Dominion
            // scene.
            s.Do("server " + Play.Msg(101, "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true}]}"), "server " + Play.Msg(105, ""), "wait 5");
            Assert.Equal("Dominion", SceneManager.GetActiveScene().name);
            // The computer (userid 0) deals first and sits at seat 1.
            s.Do("server " + Play.Msg(701, "{" + Supply + "," + Players(P(0, Five), P(7, "102,127,127,127,127")) + ",\"NowActionUserid\":0,\"actionNum\":1,\"buyNum\":1,\"goldNum\":0}"), "wait 8");
            // After a deal that includes userid 0, the run mode is AI and seat 1 carries the
            // robot's name.
            Assert.Equal(Dominion_RunMode.AI, Dominion_Data.runMode);
            Assert.Equal("机器人", Text("UIRoot/Players/TextPlayer1/NickRoot/TextName"));
            Assert.True(Lit(1));
            // The computer's five-card hand shows only as five icons on its avatar, never as
            // cards.
            Assert.Equal(5, Icons(1));
            // 706 plays the computer's three 127s and 703 buys a 128. Both land in ShownRoot in
            // that order, and its icons drop from 5 to 2 (the buy removes none).
            s.Do("server " + Play.Msg(706, "{\"userid\":0,\"cardcodes\":[127,127,127],\"goldNum\":3}"), "wait 3",
                "server " + Play.Msg(703, "{\"userid\":0,\"cardcode\":128,\"buyNum\":0}"), "wait 3");
            Assert.Equal(new[] { "Copper", "Silver" }, Names("ShownRoot"));
            Assert.Equal(2, Icons(1));
            // Ann's hand of 102 plus four 127s groups as Copper with count 4. The computer's coins
            // leave that count unchanged.
            Assert.Equal("4", Text("HandCardRoot/Copper/front/TextNum"));   // the computer's coins leave Ann's hand as it is
            // 712 gives Ann the turn with 1 action and 1 buy. The computer's entry carries a fresh
            // five-card hand and 127,127,127,128 as its ready cards.
            s.Do("server " + Play.Msg(712, "{\"NowActionUserid\":7,\"actionNum\":1,\"buyNum\":1,\"goldNum\":0," + Players(P(0, Five, "", "127,127,127,128"), P(7, "102,127,127,127,127")) + "}"), "wait 6");
            Assert.True(Lit(0) && Shown("JieShuXingDong"));
            // Ending the action phase moves to buying, so the coin and end-of-buy buttons appear.
            s.Do("click Canvas/UIRoot/Actions/JieShuXingDong", "wait 0.5");
            Assert.True(Shown("ZiDongDaChuQianBi") && Shown("JieShuGouMai"));
            // Sent messages are cleared here so the Empty check below sees only what the card
            // click sends.
            GameServer.TakeSent();
            // Once the action phase has ended, clicking action card 102 sends nothing.
            s.Do("click Canvas/HandCardRoot/Card102/front", "wait 1");   // the action phase is over
            Assert.Empty(GameServer.TakeSent());
            // The computer's icons are back to five from its 712 hand, and the turn change emptied
            // ShownRoot.
            Assert.Equal(5, Icons(1));
            Assert.Empty(Names("ShownRoot"));
            // The auto-coin button sends 706 with only the userid, leaving the choice of coins to
            // the server.
            s.Do("click Canvas/UIRoot/Actions/ZiDongDaChuQianBi", "wait 1");
            Assert.Equal("{\"code\":706,\"fromserver\":false,\"body\":\"{\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith(706));
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void WatcherSyncShowsFirstPlayersTableWithoutActions()
        {
            var s = Seated.Start(GameType.Dominion, "{\"playerlist\":[{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},"
                + "{\"userid\":9,\"nickname\":\"Cid\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}");
            // The watcher sync (100) reuses Sync(8) with player 7 renamed to 9 and a top-level
            // userid 7 added. The local user 7 is therefore among the members but not the players.
            GameServer.Deliver(Play.Msg(100, Sync(8).Replace("\"userid\":7", "\"userid\":9").Replace("{" + Supply, "{\"userid\":7," + Supply)));
            s.Do("wait 3");
            Assert.Equal(Dominion_RunMode.Watch, Dominion_Data.runMode);
            // The watched player is Bob (8), the first player listed in the sync.
            Assert.Equal(8, Dominion_Data.Instance().watchUserid);
            Assert.Equal(10, Canvas().Find("PurchaseCardRoot").childCount);
            // Bob's five-card hand (three 127, two 130) shows as two grouped children.
            Assert.Equal(2, Canvas().Find("HandCardRoot").childCount);
            // A watcher gets neither the buy nor the coin action.
            Assert.False(Shown("JieShuGouMai") || Shown("ZiDongDaChuQianBi"));
            // Cid (9) lost, and his row 1 is not marked as the local player, since the viewer is
            // 7.
            s.Do("server " + GameOver(9, "Cid"), "wait 1");
            Assert.Equal("Cid", Text("GameOver/Players/Player1/TextName"));
            Assert.True(Over(0, "ImageWin") && !Over(1, "ImageMe") && !Over(1, "ImageWin"));
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void OnlineDealThenActionWithItsDiscardCoinsBuyAndEndOfTurn()
        {
            var s = Seated.Start(GameType.Dominion);
            // The deal gives Ann the turn with 1 action, 2 buys and 0 coins, and a hand of 113,
            // three 127s and a 130.
            s.Do("server " + Play.Msg(701, "{" + Supply + "," + Players(P(7, "113,127,127,127,130"), P(8, Five)) + ",\"NowActionUserid\":7,\"actionNum\":1,\"buyNum\":2,\"goldNum\":0}"), "wait 8");
            // The hand groups by card code: Estate, Copper, then the action card named by its
            // code.
            Assert.Equal(new[] { "Estate", "Copper", "Card113" }, Names("HandCardRoot"));
            // The highlight is a fill image, and a fillAmount below 1 shows the turn timer
            // running.
            Assert.True(Lit(0) && Canvas().Find("UIRoot/Players/ImagePlayer0/ImageHighLight").GetComponent<Image>().fillAmount < 1);
            Assert.Equal(new[] { "行动力：1", "购买次数：2", "金币数：0" }, new[] { "actionnum", "buynum", "goldnum" }.Select(t => Text("UIRoot/Infos/" + t)));
            Assert.True(Shown("JieShuXingDong"));
            Play.GiftFlies(s, "tap Canvas/UIRoot Dominion_UIRootController.AvatarClick 1", "Canvas/ImageGift");
            // The action card: the server asks for two discards, picked from the hand and confirmed.
            s.Do("click Canvas/HandCardRoot/Card113/front", "wait 1");
            // Clicking the action card sends 702 with cardcode 113 and userid "7".
            Assert.Equal("{\"code\":702,\"fromserver\":false,\"body\":\"{\\\"cardcode\\\":113,\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith(702));
            // The server's reply leaves 0 actions, asks for two picks (canselectnum 2) and returns
            // the hand without 113.
            s.Do("server " + Play.Msg(702, "{\"userid\":7,\"cardcode\":113,\"actionNum\":0,\"canselectnum\":2," + Players(P(7, "127,127,127,130"), P(8, Five)) + "}"), "wait 2");
            Assert.True(Shown("QueRenQiDiao"));
            // Estate is clicked before Copper, and the confirm then sends both picks.
            s.Do("click Canvas/HandCardRoot/Estate/front", "wait 1", "click Canvas/HandCardRoot/Copper/front", "wait 1", "click Canvas/UIRoot/Actions/QueRenQiDiao", "wait 1");
            // qipais lists 130 before 127, so the discards follow click order, not hand order.
            Assert.Contains("\\\"qipais\\\":\\\"130,127\\\",\\\"cardcode\\\":113", Seated.SentWith(708));
            // 708 returns the discards and draws two 128s (chouPais). The hand becomes
            // 127,127,128,128, grouped as Silver and Copper.
            s.Do("server " + Play.Msg(708, "{\"userid\":7,\"cardcode\":113,\"qipais\":[130,127],\"chouPais\":[128,128]," + Players(P(7, "127,127,128,128", "130,127"), P(8, Five)) + "}"), "wait 4");
            Assert.Equal(new[] { "Silver", "Copper" }, Names("HandCardRoot"));
            // With no action left, the buy-phase buttons show.
            Assert.True(Shown("ZiDongDaChuQianBi") && Shown("JieShuGouMai"));
            s.Do("click Canvas/UIRoot/Actions/ZiDongDaChuQianBi", "wait 1");
            Seated.SentWith(706);
            // The server's 706 plays all four treasures for 8 coins, empties the hand and keeps
            // the two discards.
            s.Do("server " + Play.Msg(706, "{\"userid\":7,\"cardcodes\":[127,127,128,128],\"goldNum\":8," + Players(P(7, "", "130,127"), P(8, Five)) + "}"), "wait 4");
            // The played treasures join Card113 in ShownRoot as grouped cards.
            Assert.Equal(new[] { "Card113", "Silver", "Copper" }, Names("ShownRoot"));   // all the hand's coins at once, in its order
            Assert.Empty(Names("HandCardRoot"));
            // The coin label takes goldNum straight from the 706 message.
            Assert.Equal("金币数：8", Text("UIRoot/Infos/goldnum"));
            s.Do("click Canvas/ScoreCardRoot/Province/front", "wait 1");
            // Clicking the Province pile sends 703 with its code, 132, the third point pile of
            // Supply.
            Assert.Contains("\\\"cardcode\\\":132", Seated.SentWith(703));
            s.Do("server " + Play.Msg(703, "{\"userid\":7,\"cardcode\":132,\"buyNum\":1,\"goldNum\":0}"), "wait 3");
            // The Province pile goes from 8 to 7 after the confirmed buy.
            Assert.Equal("7", Text("ScoreCardRoot/Province/front/TextNum"));
            s.Do("click Canvas/UIRoot/Actions/JieShuGouMai", "wait 1");
            Seated.SentWith(712);
            // Bob's turn: Ann's new hand is dealt, the played cards are gone, her score is shown.
            s.Do("server " + Play.Msg(712, "{\"NowActionUserid\":8,\"actionNum\":1,\"buyNum\":1,\"goldNum\":0," + Players(P(7, Five, "130,127,127,127,128,128,132,113", "", 9), P(8, "127,127,127,130,105")) + "}"), "wait 8");
            Assert.Equal(new[] { "Estate", "Copper" }, Names("HandCardRoot"));
            Assert.Empty(Names("ShownRoot"));
            // The highlight moves to Bob's seat 1 and leaves seat 0.
            Assert.True(Lit(1) && !Lit(0));
            // The score label shows Ann's pointNum from the 712 entry.
            Assert.Equal("得分: 9", Text("UIRoot/Players/TextPlayer0/TextScore"));
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void OnlineChoicesVassalPlaysTrashGainsAndAnAttackOffersTheReaction()
        {
            var s = Seated.Start(GameType.Dominion);
            // The deal gives Ann 2 actions and a hand of 106, 114, 122, two 102s and two 127s.
            s.Do("server " + Play.Msg(701, "{" + Supply + "," + Players(P(7, "106,114,122,102,102,127,127"), P(8, "111,127,127,130,130")) + ",\"NowActionUserid\":7,\"actionNum\":2,\"buyNum\":1,\"goldNum\":0}"), "wait 8");
            // Card 106 turns an action card, played from its button (the turn's 30 s run: short waits).
            s.Do("click Canvas/HandCardRoot/Card106/front", "server " + Play.Msg(702, "{\"userid\":7,\"cardcode\":106,\"fanpaicardcode\":113,\"isaction\":1}"), "wait 2");
            Assert.True(Shown("DaChuXingDongKa") && Shown("BuDaChu"));
            // Sent messages are cleared so SentWith below sees only the choice.
            GameServer.TakeSent();
            s.Do("click Canvas/UIRoot/Actions/DaChuXingDongKa", "wait 1");
            // Playing the revealed card sends 708 carrying fanpaicardcode 113 and action "dapai".
            Assert.Contains("\\\"fanpaicardcode\\\":113,\\\"action\\\":\\\"dapai\\\"", Seated.SentWith(708));
            // Card 114: the copper picked is trashed on confirm, then a pile up to its cost + 2 is gained.
            s.Do("server " + Play.Msg(708, "{\"userid\":7,\"cardcode\":113}"), "wait 1", "click Canvas/HandCardRoot/Card114/front",
                "server " + Play.Msg(702, "{\"userid\":7,\"cardcode\":114,\"canremovenum\":1}"), "wait 1");
            Assert.True(Shown("QueRenYiChu") && Shown("BuYiChu"));
            // Copper is selected, then confirmed as the card to trash.
            s.Do("click Canvas/HandCardRoot/Copper/front", "wait 0.5", "click Canvas/UIRoot/Actions/QueRenYiChu", "wait 1.5");
            // After the confirm the TempRoot panel is hidden and the Duchy pile cannot be picked,
            // since it is beyond the gain limit. Nothing is sent yet.
            Assert.False(Canvas().Find("TempRoot").gameObject.activeSelf || Canvas().Find("ScoreCardRoot/Duchy/front").GetComponent<Dominion_Card>().CanBeSelected);
            GameServer.TakeSent();
            s.Do("click Canvas/ScoreCardRoot/Estate/front");
            // Picking Estate sends one 708 that carries the trashed 127, the gained 130 and the
            // card 114 together.
            Assert.Contains("{\\\"yichupais\\\":\\\"127\\\",\\\"gaincard\\\":130,\\\"cardcode\\\":114", Seated.SentWith(708));
            s.Do("server " + Play.Msg(708, "{\"userid\":7,\"cardcode\":114,\"yichupais\":[127],\"gaincard\":130}"), "wait 2");
            // The Estate pile goes from 8 to 7 after gaincard 130.
            Assert.Equal("7", Text("ScoreCardRoot/Estate/front/TextNum"));
            // The throne room (122 here) takes an action card, not a treasure; with no action left a treasure is still played.
            s.Do("click Canvas/HandCardRoot/Card122/front", "server " + Play.Msg(702, "{\"userid\":7,\"cardcode\":122,\"actionNum\":1,\"wangzuo\":1}"), "wait 1");
            GameServer.TakeSent();
            // While 122 waits for a card, clicking a treasure sends nothing.
            s.Do("click Canvas/HandCardRoot/Copper/front", "wait 1");
            Assert.Empty(GameServer.TakeSent());
            s.Do("click Canvas/HandCardRoot/Card102/front", "wait 1");
            // The chosen action card is sent with iswangzuo true.
            Assert.Contains("{\\\"cardcode\\\":102,\\\"userid\\\":\\\"7\\\",\\\"iswangzuo\\\":true}", Seated.SentWith(702));
            // After the reply leaves 0 actions, clicking 102 again sends nothing.
            s.Do("server " + Play.Msg(702, "{\"userid\":7,\"cardcode\":102,\"actionNum\":0}"), "wait 2", "click Canvas/HandCardRoot/Card102/front", "wait 1");
            Assert.Empty(GameServer.TakeSent());
            s.Do("click Canvas/HandCardRoot/Copper/front", "wait 1");
            // A treasure can still be played with no actions left, so 702 goes out with 127.
            Assert.Contains("\\\"cardcode\\\":127", Seated.SentWith(702));
            // Bob's attack: Ann holds a reaction card, so she is asked first; not reacting opens the discard.
            s.Do("server " + Play.Msg(712, "{\"NowActionUserid\":8,\"actionNum\":1,\"buyNum\":1,\"goldNum\":0}"), "wait 8",
                "server " + Play.Msg(702, "{\"userid\":8,\"cardcode\":111,\"attackeduserids\":[7],\"reactuserids\":[7]}"), "wait 3");
            Assert.True(Shown("FaDongJiNeng") && Shown("BuFaDongJiNeng"));
            // Declining the reaction opens the discard confirm.
            s.Do("click Canvas/UIRoot/Actions/BuFaDongJiNeng", "wait 1");
            Assert.True(Shown("QueRenQiDiao"));
            // The same attack arrives again, and this time Ann chooses to react.
            s.Do("server " + Play.Msg(702, "{\"userid\":8,\"cardcode\":111,\"attackeduserids\":[7],\"reactuserids\":[7]}"), "wait 3");
            GameServer.TakeSent();
            s.Do("click Canvas/UIRoot/Actions/FaDongJiNeng", "wait 1");
            // The reaction 708 carries isattacked 0, the attacker 8 and the attack card's code
            // negated (-111), with no discards.
            Assert.Equal("{\"code\":708,\"fromserver\":false,\"body\":\"{\\\"isattacked\\\":0,\\\"attackuserid\\\":8,\\\"cardcode\\\":-111,\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith(708));
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void OthersPlayGainTrashAndAttacksShowOnTheTableAndAnAttackAsksTheDiscard()
        {
            var s = Seated.Start(GameType.Dominion);
            // The deal gives Bob the turn with a hand of 105, 111, a 127 and two 130s.
            s.Do("server " + Play.Msg(701, "{" + Supply + "," + Players(P(7, Five), P(8, "105,111,127,130,130")) + ",\"NowActionUserid\":8,\"actionNum\":2,\"buyNum\":1,\"goldNum\":0}"), "wait 8");
            // Bob plays 105: it shows in ShownRoot and his icons drop from 5 to 4.
            s.Do("server " + Play.Msg(702, "{\"userid\":8,\"cardcode\":105,\"actionNum\":1}"), "wait 2");
            Assert.Equal(new[] { "Card105" }, Names("ShownRoot"));
            Assert.Equal(4, Icons(1));
            // The bandit gains Bob a gold, trashes his estate and shows Ann's top cards.
            s.Do("server " + Play.Msg(708, "{\"userid\":8,\"cardcode\":105,\"gaincard\":129,\"banditcards\":{\"7\":[128,130]},\"yichupais\":[130]}"), "wait 2.5");
            // banditcards keyed by "7" shows Ann's two cards, 128 and 130, in order as clones in
            // her seat 0 show area.
            Assert.Equal(new[] { "Silver(Clone)", "Estate(Clone)" }, Names("PlayerShowRoot/ImagePlayer0/Shown"));
            // gaincard 129 takes the Gold pile from 30 to 29. The gain and trash leave Bob's icons
            // at 4.
            Assert.Equal("29", Text("CashCardRoot/Gold/front/TextNum"));
            Assert.Equal(4, Icons(1));
            // moatuserids marks Ann as blocking, and a moatCard clone is added last under her
            // avatar.
            s.Do("wait 3", "server " + Play.Msg(702, "{\"userid\":8,\"cardcode\":111,\"moatuserids\":[7]}"), "wait 1");
            Assert.Equal("moatCard(Clone)", Canvas().Find("UIRoot/Players/ImagePlayer0/HandCard").Cast<Transform>().Last().name);
            // attackeduserids without reactuserids opens the discard confirm straight away.
            s.Do("wait 3", "server " + Play.Msg(702, "{\"userid\":8,\"cardcode\":111,\"attackeduserids\":[7]}"), "wait 3");
            Assert.True(Shown("QueRenQiDiao"));
            GameServer.TakeSent();
            s.Do("click Canvas/HandCardRoot/Estate/front", "wait 1", "click Canvas/HandCardRoot/Copper/front", "wait 1", "click Canvas/UIRoot/Actions/QueRenQiDiao", "wait 1");
            // Ann's discard reply carries isattacked 1, the attacker, qipais in click order and
            // the negated card code.
            Assert.Equal("{\"code\":708,\"fromserver\":false,\"body\":\"{\\\"isattacked\\\":1,\\\"attackuserid\\\":8,\\\"qipais\\\":\\\"130,127\\\",\\\"cardcode\\\":-111,\\\"userid\\\":\\\"7\\\"}\"}", Seated.SentWith(708));
            s.Do("server " + Play.Msg(703, "{\"userid\":8,\"cardcode\":128,\"buyNum\":0," + Players(P(7, "127,127,127"), P(8, "127,130", "", "", 5)) + "}"), "wait 3");
            // Bob's 703 buy adds Silver after Card105 and his attack card, which shows as Spy. His
            // score label takes pointNum 5.
            Assert.Equal(new[] { "Card105", "Spy", "Silver" }, Names("ShownRoot"));
            Assert.Equal("得分: 5", Text("UIRoot/Players/TextPlayer1/TextScore"));
            Seated.NoErrorsIn("Dominion");
        }

        [Fact]
        public void WatcherFollowsTheSeatItPicksAndReplayPlaysTheRecordThroughTheHandler()
        {
            const string Members = "{\"playerlist\":[{\"userid\":8,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},"
                + "{\"userid\":9,\"nickname\":\"Cid\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}";
            string deal = Play.Msg(701, "{" + Supply + "," + Players(P(8, "113,127,127,127,130"), P(9, Five)) + ",\"NowActionUserid\":8,\"actionNum\":1,\"buyNum\":1,\"goldNum\":0}");
            string play = Play.Msg(702, "{\"userid\":8,\"cardcode\":113,\"actionNum\":0}");
            string turn = Play.Msg(712, "{\"NowActionUserid\":9,\"actionNum\":1,\"buyNum\":1,\"goldNum\":0," + Players(P(8, Five, "127,127,127,130,113"), P(9, "128,127,127,130,130")) + "}");
            var s = Seated.Start(GameType.Dominion, Members);
            s.Do("server " + deal, "wait 8", "server " + play, "wait 2");
            Assert.Equal(Dominion_RunMode.Watch, Dominion_Data.runMode);
            Assert.Equal(new[] { "Estate", "Copper" }, Names("HandCardRoot"));
            Assert.Equal(new[] { "Card113" }, Names("ShownRoot"));
            s.Do("tap Canvas/UIRoot Dominion_UIRootController.WatchChangePlayer 1", "server " + turn, "wait 8");
            Assert.Equal(9, Dominion_Data.Instance().watchUserid);
            Assert.Equal(new[] { "Estate", "Copper", "Silver" }, Names("HandCardRoot"));
            Assert.True(Lit(1) && !Shown("JieShuGouMai"));
            // The return button asks first, then leaves the room for the Hall.
            s.Do("click Canvas/UIRoot/ButtonReturn");
            Assert.Equal("确定要退出吗？", Text("panelConfirmPrefab(Clone)/Text"));
            s.Do("click Canvas/panelConfirmPrefab(Clone)/ButtonConfirm", "wait 3");
            Assert.Empty(GameServer.Rooms);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);

            // Another start, no room joined: the record from the records page gives the seats and the turn time.
            s = Seated.InHall(GameType.Dominion);
            s.Replay("http://files.example/record/dom.rec", Play.Head(2, 30, Members) + deal + "\n" + play + "\n" + turn + "\n");
            s.Do("wait 20");
            Assert.Equal(Dominion_RunMode.PlayVideo, Dominion_Data.runMode);
            Assert.Equal(new[] { "Estate", "Copper" }, Names("HandCardRoot"));
            Assert.True(Lit(1));
            Assert.NotNull(Object.FindObjectOfType<ReplayDlg>());
            Assert.Empty(GameServer.TakeSent());
            Seated.NoErrorsIn("Dominion");
        }
    }
}
