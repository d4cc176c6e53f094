// The player's page, ranks and other players' pages.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests of the player's own page, the ranks, other players' pages, records, titles,
    /// achievements, the avatar and the sound switches. Each test starts in a hall and sets the web
    /// server's answer for a service before the command that makes the program ask for it.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>In the hall of Stones, its bottom bar's pages as the Hall scene holds them.</summary>
        internal static Session HallPages(string configExtra = "", int game = 0)
        {
            // configExtra is passed to PlatformPlay.LogIn unchanged. GAME is handed to
            // PlatformPlay.IntoHall and defaults to 0, the Stones hall named in the summary.
            Session s = PlatformPlay.LogIn(configExtra);
            PlatformPlay.IntoHall(s, game);
            return s;
        }

        /// <summary>
        /// Wraps a sorted list in the success envelope from Play.Ok. For example, Rank("3", Bob +
        /// "," + Ann) yields a data object of sorttype 3 whose sortedlist holds Bob then Ann. The
        /// type is inserted without quotes, so it must be numeric text.
        /// </summary>
        static string Rank(string type, string list)
        {
            return Play.Ok("{\"sorttype\":" + type + ",\"sortedlist\":[" + list + "]}");
        }

        /// <summary>
        /// Two rank entries. Bob's value of 900 sits above Ann's 500 and is listed first, so Ann,
        /// userid 7, is the second entry in any list that holds both.
        /// </summary>
        const string Bob = "{\"userid\":9,\"nickname\":\"Bob\",\"iconurl\":\"\",\"value\":900}";
        const string Ann = "{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"value\":500}";

        [Fact]
        public void PersonalPageShowsTheServersDataAndTakesANewNickname()
        {
            Session s = HallPages();
            // Info/Text0, Text2, Text3 and Text4 are checked against nickname, meili, gold and
            // stone in that order, and Text11 is checked against the title.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1500,\"stone\":8,\"meili\":42,\"title\":\"新手\"}"));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "wait 1");
            Assert.Equal(new[] { "Ann", "42", "1500", "8" }, new[] { 0, 2, 3, 4 }.Select(i => Play.Text("Canvas/Personal/Info/Text" + i)));
            Assert.Equal("新手", Play.Text("Canvas/Personal/Info/Text11"));
            // The server refuses an empty name: the page keeps the old one.
            WebServer.SetResponse("ModifyNicknameService", "{\"status\":0,\"msg\":\"昵称不能为空\",\"data\":\"\"}");
            // The type command is given no text after the field's path, so the nickname is
            // confirmed empty and the refusal answer is exercised.
            s.Do("tap Canvas/Personal PersonalDlg.OnClick_ChangeName", "type Canvas/Personal/Nickname/ImageBG/InputField", "tap Canvas/Personal PersonalDlg.OnClick_ConfirmNickname", "wait 1");
            Assert.Contains("昵称不能为空", Play.Messages());
            Assert.Equal("Ann", Play.Text("Canvas/Personal/Info/Text0"));
            // After the refusal the nickname panel is still open, so the accepted attempt types
            // straight into the field without another OnClick_ChangeName.
            WebServer.SetResponse("ModifyNicknameService", Play.Ok("\"\""));
            s.Do("type Canvas/Personal/Nickname/ImageBG/InputField Annie",
                "tap Canvas/Personal PersonalDlg.OnClick_ConfirmNickname", "wait 1");
            // Request bodies are DES-encrypted. Decrypting the last ModifyIconService-style body,
            // here the ModifyNicknameService one, is how the test sees the new name actually sent.
            Assert.Contains("\"nickname\":\"Annie\"", DESEncrypt.Decrypt(WebServer.RequestsTo("ModifyNicknameService").Last().Body));
            Assert.Equal("Annie", Play.Text("Canvas/Personal/Info/Text0"));
            // Once the rename succeeds, the Nickname panel is inactive. Reaching it through the
            // Canvas transform finds children whether active or not.
            Assert.False(GameObject.Find("Canvas").transform.Find("Personal/Nickname").gameObject.activeSelf);

            // The page's sign-in opens the panel it holds, and today is signed in there.
            int today = System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)System.DateTime.Now.DayOfWeek;
            // today maps DayOfWeek onto 1 to 7 with Sunday as 7, so Wednesday is 3. The sign-in
            // answer echoes that value as dayInWeek.
            WebServer.SetResponse("QuerySignInService", ShopTests.Week(0));
            WebServer.SetResponse("SignInService", Play.Ok("{\"weekIndex\":-1,\"dayInWeek\":" + today + "}"));
            s.Do("tap Canvas/Personal PersonalDlg.OnClick_PersonGoSign", "wait 1", "click Canvas/Personal/SignIn/buttonSignIn", "wait 1");
            Assert.Contains("\"dayInWeek\":" + today, DESEncrypt.Decrypt(WebServer.RequestsTo("SignInService").Single().Body));
            // The reward shown is ten gold per day index. On a Wednesday the test expects +30, and
            // the request must carry dayInWeek 3.
            Assert.Equal("金币：+" + today * 10, Play.Text("Canvas/Personal/SignIn/dayConfirm/Text"));
        }

        [Fact]
        public void DeletingAPhoneAccountFromThePersonalPageForgetsItAndALoginInTheLoginSceneShowsTheMainPanel()
        {
            Session s = HallPages();
            // HallPages leaves a saved account in PlayerPrefs. Destroying the account must remove
            // it, as checked after the final OK.
            Assert.True(PlayerPrefs.HasKey("account"));
            // A pre-destroy answer with logintype 1 and a phone number sends the page to the phone
            // confirmation, which the next assertion checks is active.
            WebServer.SetResponse("PreDestroyService", Play.Ok("{\"logintype\":1,\"username\":\"ann\",\"phonenum\":\"13800000000\"}"));
            WebServer.SetResponse("DestroyCodeService", Play.Ok("\"\""));
            WebServer.SetResponse("DestroyService", Play.Ok("\"\""));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "tap Canvas/Personal PersonalDlg.OnClick_DestroyAccount", "tap Canvas/Personal PersonalDlg.OnClick_DestroyAccountOK", "wait 1");
            Assert.True(Session.Find("Canvas/DestroyConfirmPhone").activeSelf);
            s.Do("type Canvas/Personal/destroyPhonenum 13800000000", "tap Canvas/Personal PersonalDlg.OnClick_DestroyGetCode", "wait 1",
                "type Canvas/Personal/destroyCode 123456", "tap Canvas/Personal PersonalDlg.OnClick_DestroyAccountOKPhone", "tap Canvas/Personal PersonalDlg.OnClick_DestroyConfirmFinalOK", "wait 1");
            // The destroy request carries type 1 together with the code typed into destroyCode.
            Assert.Contains("\"type\":1,\"code\":\"123456\"", DESEncrypt.Decrypt(WebServer.RequestsTo("DestroyService").Single().Body));
            s.Do("tap Canvas/Personal PersonalDlg.OnClick_DestroyAccountSuccessOK", "wait 1");
            // After the success dialog the program is in the LoginTemp scene. The saved account is
            // gone and the userid has been reset to -1.
            Assert.Equal("LoginTemp", SceneManager.GetActiveScene().name);
            Assert.False(PlayerPrefs.HasKey("account"));
            Assert.Equal(-1, NetManager.Instance().userData.userid);
            // A new login as userid 8 from that scene must land in the Login scene. The main panel
            // then shows the new nickname, and the new account is saved.
            WebServer.SetResponse("LoginService", Play.Ok("{\"userid\":8,\"nickname\":\"Bea\",\"isplayer\":false,\"gold\":50,\"stone\":0,\"isgameopen\":true}"));
            s.Do("type " + Play.LoginDlg + "/LoginPanel/AccountLine/Account bea", "type " + Play.LoginDlg + "/LoginPanel/PasswordLine/Password pw",
                "tap " + Play.LoginDlg + " LoginDlg.OnClick_Login", "wait 1");
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.Equal("Bea", Play.Text(Play.PK + "/Top/TextName"));
            Assert.Equal("bea", PlayerPrefs.GetString("account"));
        }

        [Fact]
        public void EachRankTypeIsListedWithThePlayersOwnPlace()
        {
            Session s = HallPages();
            // The rank page's first request asks for sorttype 3. Single() also proves that opening
            // the page sent exactly one request.
            WebServer.SetResponse("GetGameSortedListService", Rank("3", Bob + "," + Ann));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Rank", "wait 1");
            Assert.Contains("\"sorttype\":3", DESEncrypt.Decrypt(WebServer.RequestsTo("GetGameSortedListService").Single().Body));
            Assert.Equal("Bob", Play.Text("Canvas/Rank/ScrollView/Content/RankItem/TextName"));
            // Ann is second in the answered list, so her own place reads 2.
            Assert.Equal("自己的排名: 2", Play.Text("Canvas/Rank/ImageBg/TextInfo"));
            // The meili tab's answer omits Ann, so the own-place text switches to the not-listed
            // wording.
            WebServer.SetResponse("GetGameSortedListService", Rank("1", Bob));
            s.Do("tap Canvas/Rank RankDlg.OnClick_Meili", "wait 1");
            Assert.Equal("自己的排名: 未上榜", Play.Text("Canvas/Rank/ImageBg/TextInfo"));
        }

        [Fact]
        public void RankItemOpensTheOtherPlayersPage()
        {
            Session s = HallPages();
            WebServer.SetResponse("GetGameSortedListService", Rank("3", Bob));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Rank", "wait 1");
            // This answer describes player 9, with one game's data at level 4. The other player's
            // list shows that level with the Lv. prefix.
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":9,\"nickname\":\"Bob\",\"meili\":77,\"gamedatas\":[{\"gameid\":3,\"userid\":9,\"gamename\":\"宝石商人\",\"gameiconurl\":\"\","
                + "\"score\":0,\"exp\":0,\"level\":4,\"totalbout\":9,\"winbout\":5,\"losebout\":4,\"escapebout\":0,\"standings\":0,\"unlocked\":true}]}"));
            s.Do("tap Canvas/Rank/ScrollView/Content/RankItem RankItem.OnClick_Head", "wait 1");
            // Tapping the rank item's head asks for the tapped player's info by targetuserid, not
            // for the logged-in player.
            Assert.Contains("\"targetuserid\":9", DESEncrypt.Decrypt(WebServer.RequestsTo("QueryUserInfoService").Last().Body));
            Assert.Equal("Bob", Play.Text("Canvas/OtherPlayer/vertical/tName"));
            Assert.Equal("77", Play.Text("Canvas/OtherPlayer/vertical/tMeili"));
            Assert.Equal("Lv.4", GameObject.Find("Canvas").transform.Find("OtherPlayer/ImageVBg/ImageScrollView/Loop Vertical Scroll Rect/Content/OtherPlayerItem/TextLevel").GetComponent<Text>().text);
            // Showing another player's page leaves the logged-in player's own userData untouched.
            Assert.Equal("Ann", NetManager.Instance().userData.nickname);
        }

        /// <summary>The hall's records page (as the scene holds it, with its item prefab's four player rows), opened from the
        /// personal page with one record of Bob and Ann.</summary>
        static Transform RecordsPage(out Session s, string configExtra = "", int game = 0)
        {
            s = HallPages(configExtra, game);
            // The page is looked up through the Canvas transform before it is opened, so the
            // returned Transform reaches it even while it is inactive.
            Transform page = GameObject.Find("Canvas").transform.Find("RecordInfo");
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\"}"));
            // Holds one record with two players that both point to the same record file. sortnum 0
            // puts Bob in the first row and sortnum 1 puts Ann in the second.
            WebServer.SetResponse("GetUserGameRecordService", Play.Ok("[{\"datetime\":1764547200000,\"isfavourite\":false,\"recordid\":12,\"players\":["
                + "{\"userid\":9,\"nickname\":\"Bob\",\"sortnum\":0,\"gold\":10,\"exp\":5,\"score\":30,\"standings\":1,\"isescape\":false,\"iswin\":true,\"reprot\":\"" + RecordUrl + "\"},"
                + "{\"userid\":7,\"nickname\":\"Ann\",\"sortnum\":1,\"gold\":0,\"exp\":5,\"score\":21,\"standings\":0,\"isescape\":false,\"iswin\":false,\"reprot\":\"" + RecordUrl + "\"}]}]"));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "tap Canvas/Personal PersonalDlg.OnClick_RecordInfo", "wait 1");
            return page;
        }

        /// <summary>
        /// The replay test registers the record file's answer under the text after the last slash,
        /// r12.rec.
        /// </summary>
        const string RecordUrl = "http://files.example/record/r12.rec";

        [Fact]
        public void RecordsPageListsTheGamesPlayed()
        {
            Transform page = RecordsPage(out Session s);
            // The first records request asks for page 1, and it is the only request made.
            Assert.Contains("\"page\":1", DESEncrypt.Decrypt(WebServer.RequestsTo("GetUserGameRecordService").Single().Body));
            Transform rows = page.Find("Scroll View/Viewport/Content").GetChild(0).Find("Rows");
            Assert.Equal(new[] { "Bob", "Ann" }, new[] { 0, 1 }.Select(i => rows.GetChild(i).Find("TextName").GetComponent<Text>().text));
            Assert.Equal("21", rows.GetChild(1).Find("TextScore").GetComponent<Text>().text);
            // Only Ann's row, that of logged-in user 7, shows ImageMe.
            Assert.True(rows.GetChild(1).Find("ImageMe").gameObject.activeSelf);
            // The item prefab holds four rows. With two players, the third row is left inactive.
            Assert.False(rows.GetChild(2).gameObject.activeSelf);
        }
    
        /// <summary>
        /// Game 0 replays in the Stones scene, whose Replay UI sits under Canvas/Root. Game 3 uses
        /// the Art scene, whose Replay UI sits directly under Canvas.
        /// </summary>
        [Theory]
        [InlineData(0, "Stones", "Canvas/Root")]
        [InlineData(3, "Art", "Canvas")]
        public void ARecordIsReplayedInItsGamesScene(int game, string scene, string root)
        {
            Transform page = RecordsPage(out Session s, "", game);
            // The file holds the two head lines from Play.Head(), a four-seat room at 30 seconds a
            // step with an empty seating, and then a second 101 message seating three players.
            // Every line ends with a newline.
            WebServer.SetResponse("r12.rec", Play.Head() + Play.Msg(101, "{\"playerlist\":[{\"userid\":9,\"nickname\":\"Bob\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},"
                + "{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true},{\"userid\":8,\"nickname\":\"Cy\",\"iconurl\":\"\",\"seatnum\":2,\"isready\":true,\"isonline\":true}]}") + "\n");
            s.Do("tap \"Canvas/RecordInfo/Scroll View/Viewport/Content/[0]\" RecordInfoItem.OnClick_WatchRecord");
            s.Do("wait 1");
            // The tap fetches the record file exactly once.
            Assert.Single(WebServer.RequestsTo("r12.rec"));
            // The long wait gives the replay time to load its game's scene before the counter is
            // read.
            s.Do("wait 15");
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Assert.Equal("1/1", Play.Text(root + "/Replay/num"));
        }

        [Fact]
        public void ARecordsShareCopiesItsTokenAndWeChatIsRefusedWithoutItsClient()
        {
            // Adds record_share_key to the web config. The copied text is expected to be the key's
            // text before the dollar signs, followed by the DES encryption of
            // userid#recordid#nickname, here 7#12#Ann.
            Transform page = RecordsPage(out Session s, ",\"record_share_key\":\"来看战报$$$$$$\"");
            Transform share = page.Find("Share");
            s.Do("tap \"Canvas/RecordInfo/Scroll View/Viewport/Content/[0]\" RecordInfoItem.OnClick_Share");
            Assert.Equal("来看战报" + DESEncrypt.Encrypt("7#12#Ann"), GUIUtility.systemCopyBuffer);
            Assert.True(share.gameObject.activeSelf);
            // BtnClick 1 chooses the WeChat share. Without its client the program shows a refusal
            // message and closes the Share panel.
            s.Do("tap Canvas/RecordInfo/Share ShareRecordDlg.BtnClick 1", "wait 0.5");
            Assert.Contains("未安装微信", Play.Messages());
            Assert.False(share.gameObject.activeSelf);
        }

        [Fact]
        public void ATitleIsChosenAndShownOnThePersonalPage()
        {
            Session s = HallPages();
            // The title picker is taken from the Canvas transform before it is opened, while it is
            // still inactive.
            GameObject picker = GameObject.Find("Canvas").transform.Find("TitleOption").gameObject;
            WebServer.SetResponse("GetAllUserHonor", Play.Ok("[{\"honorid\":2,\"title\":\"宝石大师\"}]"));
            WebServer.SetResponse("ActiveUserHonor", Play.Ok("\"\""));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "tap Canvas/Personal PersonalDlg.OnClick_Title", "wait 1");
            Transform cells = picker.transform.Find("Loop Vertical Scroll Rect/Content");
            // The list holds the server's single honor followed by one more entry that the server
            // did not send.
            Assert.Equal(new[] { "宝石大师", "无" }, new[] { 0, 1 }.Select(i => cells.GetChild(i).Find("textName").GetComponent<Text>().text));
            s.Do("tap \"Canvas/TitleOption/Loop Vertical Scroll Rect/Content/[0]\" TitleItem.OnClick_Choose");
            s.Do("tap Canvas/TitleOption TitleDlg.OnClick_Confirm", "wait 1");
            // Confirming sends the chosen honorid. After the success message the personal page's
            // Text11 shows the new title.
            Assert.Contains("\"honorid\":2", DESEncrypt.Decrypt(WebServer.RequestsTo("ActiveUserHonor").Single().Body));
            Assert.Contains("称号设置成功", Play.Messages());
            Assert.Equal("宝石大师", Play.Text("Canvas/Personal/Info/Text11"));
        }

        [Fact]
        public void SoundAndMusicSwitchesAreKeptForTheNextStart()
        {
            // Each scene's canvas carries CanvasController, which reads the saved switches when the scene starts.
            Session s = HallPages();
            // After login both switches are on. Each tap below turns one off and saves 0 under its
            // key.
            Assert.True(NetManager.Instance().userData.musicSwitcher && NetManager.Instance().userData.audioSwitcher);
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "tap Canvas/Personal PersonalDlg.OnClick_Music", "tap Canvas/Personal PersonalDlg.OnClick_Audio");
            Assert.Equal(new[] { 0, 0 }, new[] { PlayerPrefs.GetInt("music"), PlayerPrefs.GetInt("audio") });
            // Starting again with keepPrefs rebuilds the managers but keeps PlayerPrefs, so the
            // off switches must be read back into the new userData.
            Play.Start(keepPrefs: true);
            Assert.False(NetManager.Instance().userData.musicSwitcher);
            Assert.False(NetManager.Instance().userData.audioSwitcher);
        }

        [Fact]
        public void AchievementsAreListedAndAFinishedOnesRewardClaimed()
        {
            Session s = HallPages();
            GameObject page = GameObject.Find("Canvas").transform.Find("Achievement").gameObject;
            // Builds an achievement whose id is series + 100 and that asks for 4 with a 50-gold
            // reward. For example, Ach(1, ...) has achievementid 101.
            string Ach(int series, string name, int now, int finished) => "{\"gameid\":3,\"achievementid\":" + (series + 100) + ",\"name\":\"" + name + "\",\"description\":\"\",\"icon\":\"\",\"gold\":50,\"stone\":0,\"meili\":0,\"skin\":\"\",\"honor\":null,\"honorid\":null,\"asknum\":4,\"series\":" + series + ",\"nownum\":" + now + ",\"isaward\":0,\"isfinished\":" + finished + "}";
            // The first achievement is finished at 4/4. The second stands at 3/4 and is
            // unfinished.
            WebServer.SetResponse("GetAllUserAchievement", Play.Ok("[" + Ach(1, "初出茅庐", 4, 1) + "," + Ach(2, "百战百胜", 3, 0) + "]"));
            WebServer.SetResponse("ActiveAchievement", Play.Ok("\"\""));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Achievement", "wait 1");
            // The total counts finished achievements over all of them: 1 of 2.
            Assert.Equal("达成的成就：<color=#00FF2AFF>1/2</color>", Play.Text("Canvas/Achievement/total"));
            Transform cells = page.transform.Find("ImageBg/Loop Vertical Scroll Rect/Content");
            // Each cell joins its name, its progress as nownum/asknum and its gold reward.
            Assert.Equal(new[] { "初出茅庐 4/4 50", "百战百胜 3/4 50" }, new[] { 0, 1 }.Select(i => string.Join(" ", new[] { "achName", "progress", "title" }.Select(t => cells.GetChild(i).Find(t).GetComponent<Text>().text))));
            s.Do("tap \"Canvas/Achievement/ImageBg/Loop Vertical Scroll Rect/Content/[1]\" AchievementItem.OnClick_Get");
            // Claiming the unfinished achievement only shows a prompt. The Single() check on
            // ActiveAchievement below proves that this tap sent no request.
            Assert.Contains("请完成后再来领取", Play.Messages());
            s.Do("tap \"Canvas/Achievement/ImageBg/Loop Vertical Scroll Rect/Content/[0]\" AchievementItem.OnClick_Get");
            s.Do("wait 1");
            Assert.Contains("\"achievementid\":101", DESEncrypt.Decrypt(WebServer.RequestsTo("ActiveAchievement").Single().Body));
            Assert.Contains("成就奖励领取成功", Play.Messages());
        }

        [Fact]
        public void APickedPhotoIsScaledUploadedAndBecomesTheAvatar()
        {
            Session s = HallPages();
            // The photo picker's stand-in picks a blank picture.
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "tap Canvas/Personal PersonalDlg.OnClick_Head", "wait 0.5");
            var dlg = Session.Find("Canvas/Personal/ChangeHead").GetComponent<AvatarChangeDlg>();
            // The picked picture is scaled to 200 by 200 before upload.
            Assert.Equal(new[] { 200, 200 }, new[] { dlg.texture2D.width, dlg.texture2D.height });
            // The confirm text states a cost of 10 for changing the avatar.
            Assert.Equal("修改头像需消耗 10 \n确认修改", dlg.diamondCost.GetComponent<Text>().text);
            WebServer.SetResponse("FileUpload", Play.Ok("{\"url\":\"http://img.example/7.png\"}"));
            WebServer.SetResponse("ModifyIconService", Play.Ok("\"\""));
            s.Do("tap Canvas/Personal/ChangeHead AvatarChangeDlg.OnClick_HallGo", "wait 1");
            // The upload carries a non-empty file part.
            Assert.NotEmpty(WebServer.RequestsTo("FileUpload").Single().Files["file"]);
            // The URL from the upload's answer is what ModifyIconService receives and what
            // userData.iconurl becomes.
            Assert.Contains("http://img.example/7.png", DESEncrypt.Decrypt(WebServer.RequestsTo("ModifyIconService").Single().Body));
            Assert.Contains("头像设置成功", Play.Messages());
            Assert.Equal("http://img.example/7.png", NetManager.Instance().userData.iconurl);
        }
}
}
