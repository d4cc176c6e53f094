// The Login scene's main panel as its scene holds it: the all-games list, the encyclopedia,
// the newbie reward, the personal page and a game's unlock.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using WebServerStandIn;
using Xunit;

namespace Tests
{
    public class MainPanelTests
    {
        /// <summary>
        /// A game entry without braces, so it can sit in a list (by itself in braces) or be
        /// followed by detail fields in the detail answer; 3 to 4 players, best with 4, grade 7.
        /// </summary>
        const string Catan = "\"id\":6,\"gameLaunchId\":6,\"gameNameCh\":\"卡坦岛\",\"gameNameEn\":\"Catan\",\"unLocked\":false,\"gameBelongType\":1,\"gameMinPlayer\":3,\"gameMaxPlayer\":4,\"gameOptimumPlayer\":4,\"gameMinDuration\":60,\"gameMaxDuration\":90,\"gameGrade\":7,\"gameRanking\":2";
        const string Personal = "Canvas/UIRoot/MainPanel/UpPanel/Personal";

        /// <summary>
        /// TextName text of each direct child, in child order; a child without TextName throws.
        /// </summary>
        static string[] Names(Transform rows)
        {
            return Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).Find("TextName").GetComponent<Text>().text).ToArray();
        }

        /// <summary>
        /// Friend-service answers wrap the data in a status-1 object, encrypt it with
        /// GangsdkEncrypt, and put the result in a json field.
        /// </summary>
        static string Gang(string data) { return "{\"json\":\"" + DESEncrypt.GangsdkEncrypt("{\"status\":1,\"data\":" + data + "}") + "\"}"; }

        [Fact]
        public void FriendsChatsListAndAChatOpenFromTheFightPageAMessageIsSentAndTheBackKeyClosesEach()
        {
            Session s = PlatformPlay.LogIn();
            const string cat = "{\"friendid\":3,\"gameuserid\":12,\"iconurl\":\"\",\"nickname\":\"Cat\"}", ui = "Canvas/UIRoot/ReUseUI/";
            WebServer.SetResponse("GetFriendChatListFromGameService", Gang("[" + cat + "]"));
            // The second friend is a copy of the first with ":3," changed to ":4,", which hits
            // only friendid (gameuserid is 12), and with the name changed.
            WebServer.SetResponse("GetFriendListFromGameService", Gang("[" + cat + "," + cat.Replace(":3,", ":4,").Replace("Cat", "Dan") + "]"));
            WebServer.SetResponse("GetFriendMessageListFromGameService", Gang("[{\"message\":\"在吗\",\"messagetype\":1,\"nickname\":\"Cat\",\"createtime\":1764547200000}]"));
            WebServer.SetResponse("SendMessageFromGameService", Gang("\"\""));
            // The friend button opens the chat list and hides the PK page; GameObject.Find returns
            // null for an inactive object.
            s.Do("tap " + PlatformPlay.PK + " PKGameDlg.OnClick_Friend", "wait 1");
            Assert.Equal("Cat", Play.Text(ui + "Friend/ScrollView/Viewport/Content/Friend0/TextName"));
            Assert.Null(GameObject.Find(PlatformPlay.PK));
            s.Do("tap " + ui + "Friend FriendDlg.OnClick_FriendList", "wait 1");
            Assert.Equal(new[] { "Cat", "Dan" }, Names(Session.Find(ui + "FriendList(Clone)/ScrollView/Viewport/Content").transform));
            // Escape closes only the topmost layer, here the full friend list.
            s.Do("key Escape");
            Assert.Null(GameObject.Find(ui + "FriendList(Clone)"));
            s.Do("click " + ui + "Friend/ScrollView/Viewport/Content/Friend0", "wait 1");
            // Opening a chat shows the friend's name as the title and the one fetched message as
            // Message0.
            Assert.Equal(new[] { "Cat", "在吗" }, new[] { "TextTitle", "ScrollView/Viewport/Content/Message0/TextLine" }.Select(t => Play.Text(ui + "FriendChat(Clone)/" + t)));
            s.Do("type " + ui + "FriendChat(Clone)/InputField 来一局", "tap " + ui + "FriendChat(Clone) FriendChatDlg.OnClick_Send", "wait 1");
            // The send request carries its data in a json field encrypted with GangsdkDecrypt's
            // counterpart, and it holds the friend's id, 3, and the typed text.
            var sent = LitJson.JsonMapper.ToObject(DESEncrypt.GangsdkDecrypt(WebServer.RequestsTo("SendMessageFromGameService").Single().Fields["json"]));
            Assert.Equal((3, "来一局"), ((int)sent["friendid"], (string)sent["message"]));
            // The sent text is appended after the fetched message, as Message1.
            Assert.Equal("来一局", Play.Text(ui + "FriendChat(Clone)/ScrollView/Viewport/Content/Message1/TextLine"));
            s.Do("key Escape", "wait 1");
            Assert.Null(GameObject.Find(ui + "FriendChat(Clone)"));
            Assert.True(Session.Find(ui + "Friend").activeSelf);
            // The last Escape closes the chat list and brings the PK page back.
            s.Do("key Escape");
            Assert.Null(GameObject.Find(ui + "Friend"));
            Assert.True(Session.Find(PlatformPlay.PK).activeSelf);
        }

        [Fact]
        public void MainPanelShowsTheNewbieRewardAllGamesAndAnEncyclopediaGamesDetails()
        {
            // cangetsysgift in the login answer is what brings up the newbie reward.
            Session s = PlatformPlay.LogIn(loginExtra: ",\"cangetsysgift\":true");
            // The scene loaded again after the login shows the main panel alone, then the reward.
            Assert.Null(GameObject.Find(Play.LoginDlg));
            Assert.Null(GameObject.Find("Canvas/UIRoot/ReUseUI/AllGame"));
            Assert.Equal("金币：+1", Play.Text("Canvas/UIRoot/PopWindow/NewbieReward/textGold"));
            WebServer.SetResponse("GetSysGift", Play.Ok("{\"gold\":100,\"gamecard\":1}"));
            // Claiming the reward uses GetSysGift's answer for the message and for the gold shown.
            s.Do("tap Canvas/UIRoot/PopWindow/NewbieReward NewbieRewardDlg.OnClick_RewardGold", "wait 1");
            Assert.Contains("恭喜你获得了100金币，1张局卡！", Play.Messages());
            Assert.Equal("1300", Play.Text(PlatformPlay.PK + "/Top/TextGold"));

            // Puts gameBelongType 1 before each unLocked key in the game list.
            WebServer.SetResponse("GetBoardGamesInfo", Play.Ok(PlatformPlay.Games.Replace("\"unLocked\"", "\"gameBelongType\":1,\"unLocked\"")));
            s.Do("tap " + PlatformPlay.PK + " PKGameDlg.OnClick_GetMore", "wait 1");
            Transform rows = Session.Find("Canvas/UIRoot/ReUseUI/AllGame/Loop Vertical Scroll Rect/Content").transform;
            Assert.Equal(new[] { "璀璨宝石", "卡坦岛", "水果", "现代艺术" }, Names(rows));
            // The lock shows only on Catan, the one entry with unLocked false.
            Assert.Equal(new[] { false, true, false, false }, Enumerable.Range(0, 4).Select(i => rows.GetChild(i).Find("ImageHead/ImageLock").gameObject.activeSelf));
            s.Do("tap Canvas/UIRoot/ReUseUI/AllGame AllGameDlg.OnClick_Return");
            Assert.True(Session.Find(PlatformPlay.PK).activeSelf);

            WebServer.SetResponse("GetBoardGamesInfo", Play.Ok("{\"fromType\":1,\"content\":[{\"id\":3,\"gameLaunchId\":3,\"gameNameCh\":\"璀璨宝石\",\"unLocked\":true,\"gameBelongType\":1,\"gameGrade\":-1},{" + Catan + "}]}"));
            WebServer.SetResponse("GetBoardGameInfo", Play.Ok("{" + Catan + ",\"gameDescription\":\"开拓 岛屿\",\"recommendNum\":5,\"unRecommendNum\":1,\"recommendStatus\":0}"));
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Encyclopedia", "wait 1");
            const string list = "Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/ScrollView/Viewport/Content/";
            Assert.Equal(new[] { "璀璨宝石", "卡坦岛" }, Names(Session.Find(list).transform));
            // The player count is written as min-max inside a color tag, 3-4 for Catan.
            Assert.Equal("<color=#" + "2b6a8a" + ">3-4人</color>", Play.Text(list + "Game1/Detail/PlayerCount"));
            s.Do("tap " + list + "Game1 GameItem.OnClick_Item", "wait 1");
            // Tapping the item fetches its details by the entry's id, 6.
            Assert.Contains("boardGameId=6", WebServer.RequestsTo("GetBoardGameInfo").Single().ToString());
            const string dlg = "Canvas/UIRoot/ReUseUI/GameDetailsDlg";
            // textNum combines min, max and the best count; the description is shown with its
            // space removed and two full-width spaces in front.
            Assert.Equal(new[] { "卡坦岛/Catan", "3-4（推荐4人）", "　　开拓岛屿" }, new[] { "textName", "textNum", "textDescribe" }.Select(t => Play.Text(dlg + "/" + t)));
            // With gameGrade 7, the first four of the five stars are lit.
            Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(1, 5).Select(i => Session.Find(dlg).transform.Find("starYellowRoot/" + i).gameObject.activeSelf));
            // A like, a dislike in its place, then the dislike withdrawn: the counts follow, and the last request withdraws (0).
            WebServer.SetResponse("RecommendBoardGame", Play.Ok("\"\""));
            // A like raises the like count from 5 to 6 and switches the button image.
            s.Do("tap " + dlg + " GameDetailsDlg.Onclick_ButtonRecommend", "wait 1");
            Assert.Equal(("6", "recommend1"), (Play.Text(dlg + "/numRecommend"), Session.Find(dlg + "/buttonRecommend").GetComponent<Image>().sprite.name));
            s.Do("tap " + dlg + " GameDetailsDlg.Onclick_ButtonNotRecommend", "wait 1");
            // A dislike replaces the like: likes go back to 5 and dislikes go from 1 to 2.
            Assert.Equal(("5", "2"), (Play.Text(dlg + "/numRecommend"), Play.Text(dlg + "/numNotRecommend")));
            s.Do("tap " + dlg + " GameDetailsDlg.Onclick_ButtonNotRecommend", "wait 1");
            // Disliking again withdraws it, so dislikes return to 1.
            Assert.Equal(("5", "1"), (Play.Text(dlg + "/numRecommend"), Play.Text(dlg + "/numNotRecommend")));
            Assert.Contains("recommend=0", WebServer.RequestsTo("RecommendBoardGame").Last().ToString());
            s.Do("tap " + dlg + " GameDetailsDlg.Onclick_Return");
            Assert.True(Session.Find("Canvas/UIRoot/MainPanel").activeSelf);
        }

        [Fact]
        public void PersonalPagesButtonsChangeTheNicknameOpenTheTitlesAndTheSettings()
        {
            // Ten gems in the login answer cover the nickname change; the next test logs in
            // without them and is refused.
            Session s = PlatformPlay.LogIn(loginExtra: ",\"stone\":10");
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Personal");
            Assert.Equal("Ann", Play.Text(Personal + "/Info/TextName"));
            WebServer.SetResponse("ModifyNicknameService", Play.Ok("\"\""));
            const string nickname = "Canvas/UIRoot/PopWindow/NicknameChange";
            // With the input empty, the change is refused with a message and nothing is sent.
            s.Do("tap " + Personal + " MainUI_PersonalDlg.OnClick_ChangeNickname", "click " + nickname + "/buttonGo");
            Assert.Contains("昵称不能为空", Play.Messages());
            Assert.Empty(WebServer.RequestsTo("ModifyNicknameService"));
            s.Do("type " + nickname + "/inputField Annie", "click " + nickname + "/buttonGo", "wait 1");
            Assert.Contains("\"nickname\":\"Annie\"", DESEncrypt.Decrypt(WebServer.RequestsTo("ModifyNicknameService").Single().Body));
            // After the answer, the personal page shows the new nickname.
            Assert.Equal("Annie", Play.Text(Personal + "/Info/TextName"));

            s.Do("tap " + Personal + " MainUI_PersonalDlg.OnClick_SetTitle", "wait 1");
            Assert.NotNull(Session.Find("Canvas/UIRoot/PopWindow/SetTitleDlg").GetComponent<SetTitleDlg>());
            // Opening the titles dialog makes exactly one GetAllUserHonor request.
            Assert.Single(WebServer.RequestsTo("GetAllUserHonor"));
            s.Do("tap Canvas/UIRoot/PopWindow/SetTitleDlg SetTitleDlg.OnClick_Close", "tap " + Personal + " MainUI_PersonalDlg.OnClick_Setup");
            Assert.NotNull(Session.Find("Canvas/UIRoot/ReUseUI/SetupDlg").GetComponent<SetupDlg>());
            // The settings dialog hides the personal page, and its return shows the page again.
            Assert.Null(GameObject.Find(Personal));
            s.Do("tap Canvas/UIRoot/ReUseUI/SetupDlg SetupDlg.OnClick_Return");
            Assert.True(Session.Find(Personal).activeSelf);
        }

        [Fact]
        public void ANicknameChangeCostingMoreGemsThanHeldIsRefusedAndNotSent()
        {
            Session s = PlatformPlay.LogIn();
            const string nickname = "Canvas/UIRoot/PopWindow/NicknameChange";
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Personal", "tap " + Personal + " MainUI_PersonalDlg.OnClick_ChangeNickname",
                "type " + nickname + "/inputField Annie", "click " + nickname + "/buttonGo", "wait 1");
            Assert.Contains("宝石不足", Play.Messages());
            Assert.Empty(WebServer.RequestsTo("ModifyNicknameService"));
        }

        [Fact]
        public void AnInvitationCodeTypedInTheSettingsIsSentAndItsDialogCloses()
        {
            Session s = PlatformPlay.LogIn();
            // The invitation query answers with an empty code, so a code can still be bound.
            WebServer.SetResponse("queryInvitationCodeService", Play.Ok("{\"invitationcode\":\"\"}"));
            WebServer.SetResponse("BindInvitationCodeService", Play.Ok("\"\""));
            const string dlg = "Canvas/UIRoot/PopWindow/BindInvitor";
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Personal", "tap " + Personal + " MainUI_PersonalDlg.OnClick_Setup",
                "tap Canvas/UIRoot/ReUseUI/SetupDlg SetupDlg.OnClick_BindInvitor", "wait 1", "type " + dlg + "/InputField K8Q2", "click " + dlg + "/ButtonConfirm", "wait 1");
            Assert.Contains("\"invitationcode\":\"K8Q2\"", DESEncrypt.Decrypt(WebServer.RequestsTo("BindInvitationCodeService").Single().Body));
            Assert.Contains("绑定成功", Play.Messages());
            // A successful bind shows its message and destroys the dialog.
            Assert.Null(GameObject.Find(dlg));
        }

        [Fact]
        public void AGameUnlockedWithGoldShowsTheNewGoldAndNoLock()
        {
            Session s = PlatformPlay.LogIn();
            WebServer.SetResponse("GetGameUnlockCost", Play.Ok("{\"gameid\":6,\"goldprice\":500,\"stoneprice\":5,\"golddiscount\":1,\"stonediscount\":1,\"discountcontent\":\"\"}"));
            // Clicking the locked Game1 in the PK list fetches its price and opens the unlock
            // dialog.
            s.Do("click " + PlatformPlay.PK + "/GameList/Viewport/Content/Game1", "wait 1");
            Assert.Equal("500", Play.Text("Canvas/UIRoot/PopWindow/UnlockGameDlg/goldOriginPrice"));
            WebServer.SetResponse("BuyGameService", Play.Ok("{\"gameid\":6,\"gamename\":\"卡坦岛\",\"butype\":1,\"gold\":700,\"stone\":3,\"stoneprice\":5,\"goldprice\":500,\"stonediscount\":1,\"golddiscount\":1}"));
            // The refreshed game list marks every game unlocked, so the lock on Game1 disappears.
            WebServer.SetResponse("GetBoardGamesInfo", Play.Ok(PlatformPlay.Games.Replace("\"unLocked\":false", "\"unLocked\":true")));
            s.Do("tap Canvas/UIRoot/PopWindow/UnlockGameDlg UnlockGameDlg.OnClick_Gold", "wait 1");
            // The gold button buys with buytype 1 for launch id 6.
            Assert.Contains("\"gamelaunchid\":6,\"buytype\":1", DESEncrypt.Decrypt(WebServer.RequestsTo("BuyGameService").Single().Body));
            Assert.Contains("卡坦岛已解锁，快去体验吧", Play.Messages());
            // The gold shown is the 700 from BuyGameService's answer.
            Assert.Equal("700", Play.Text(PlatformPlay.PK + "/Top/TextGold"));
            Assert.Equal("卡坦岛", Play.Text(PlatformPlay.PK + "/GameList/Viewport/Content/Game1/TextName"));
            Assert.Null(GameObject.Find(PlatformPlay.PK + "/GameList/Viewport/Content/Game1/ImageLock"));
        }
    }
}
