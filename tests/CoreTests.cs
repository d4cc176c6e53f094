// The start's other paths (saved account, register, passwords, phone, third-party login,
// back key) and a game start through the Switch scene.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests for the login screen, account dialogs, back key and game launch paths, run against the
    /// web and game server replies set up in each test.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Path prefixes for reused dialogs and pop-up windows under the UI root.
        /// </summary>
        const string ReUse = "Canvas/UIRoot/ReUseUI/", Pop = "Canvas/UIRoot/PopWindow/";
        /// <summary>
        /// A reply with status 1 and an empty message, used as the success answer for the code
        /// services; 343 uses status 0 for a refusal.
        /// </summary>
        const string Code = "{\"status\":1,\"message\":\"\"}";

        static string[] Sent(string service)
        {
            // Keeps only requests under WebManager.BaseURL and decrypts their bodies with
            // DESEncrypt, so the tests can match JSON fields.
            return WebServer.RequestsTo(service).Where(r => r.Url.StartsWith(WebManager.BaseURL)).Select(r => DESEncrypt.Decrypt(r.Body)).ToArray();
        }

        /// <summary>The start with a saved account; the web server answers the configuration and the login.</summary>
        static Session FromSplash(string login)
        {
            // Prefs are cleared and then given a saved account with logintype "1"; keepPrefs stops
            // Start from clearing them.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("account", "ann"); PlayerPrefs.SetString("password", "pw"); PlayerPrefs.SetString("logintype", "1");
            // The login reply is set before the splash, so the automatic login request finds it.
            return Play.Start(keepPrefs: true, beforeSplash: () => WebServer.SetResponse("LoginService", login));
        }

        [Fact]
        public void SavedAccountLogsInByItselfFromTheSplash()
        {
            FromSplash(Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"isplayer\":false,\"gold\":1200,\"stone\":3,\"isgameopen\":true}"));
            // Exactly one login request goes out, carrying the saved username.
            Assert.Contains("\"username\":\"ann\"", Sent("LoginService").Single());
            // A successful login also connects the loudspeaker client.
            Assert.True(NetManager.Instance().IsLoudspeakerClientConnected());
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.Equal("Ann", Play.Text("Canvas/UIRoot/MainPanel/UpPanel/PK/Top/TextName"));
        }

        [Fact]
        public void TappedGameIsCheckedAndDownloadedThenItsHallOpens()
        {
            var s = Play.LoggedIn();
            PlayerPrefs.SetInt("CatanIsland", 1);                             // its tutorial was played
            // A fresh random temp folder, so the game's files must be downloaded.
            Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());   // no bundle kept yet
            s.Launch(GameType.CatanIsland);
            // Launch checks the room once, asks the game's source version with gameid 6, then
            // fetches from the catanisland address.
            Assert.Single(WebServer.RequestsTo("CheckUserInRoomService"));
            Assert.Contains("\"gameid\":6", Sent("GetGameSourceVersion").Single());
            Assert.NotEmpty(WebServer.RequestsTo("catanisland"));
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void WebGameFromTheHallOpensItsAddressFromTheStartsListAndGetsItsMessages()
        {
            var s = Play.InRoom(GameType.GAME_Okey);
            Assert.Empty(NetManager.Instance().webGameInfos);                  // unanswered at the start: asked again every 5 s
            // The list reply maps launch id 25 to its address, and the wait covers the next 5 s
            // request.
            s.Do("web GetGameUrlListService " + Play.Ok("[{\"gameLaunchId\":25,\"gameDownloadUrl\":\"http://games.example/okey\"}]"), "wait 5");
            // A room start (105) for a web game opens the WebGame scene with that address.
            s.Do("server " + Play.Msg(105, "{\"roomid\":11}"), "wait 1");
            Assert.Equal("WebGame", SceneManager.GetActiveScene().name);
            WebViewObject page = Object.FindObjectOfType<WebViewDlg_New>().webViewObject;
            Assert.Equal("http://games.example/okey", page.url);
            // Server messages reach the page only after it loads; code 5 is passed in through a
            // CocosUnityBridge.tococos call.
            page.PageLoaded();
            s.Do("server " + Play.Msg(5, "{\"tile\":7}"), "wait 0.5");
            Assert.Contains(page.evaluated, js => js.StartsWith("CocosUnityBridge.tococos(") && js.Contains("tile"));
        }

        [Fact]
        public void RefusedSavedAccountLeavesThePlayerLoggedOutOnLogin()
        {
            // Status 0 refuses the saved login; the player stays on Login, shown as not logged in.
            FromSplash("{\"status\":0,\"msg\":\"密码错误\",\"data\":\"\"}");
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.Equal("未登录", Play.Text("Canvas/UIRoot/MainPanel/UpPanel/PK/Top/TextName"));
        }

        [Fact]
        public void RefusedCodeUnlocksTheButtonAndRegisterStillAsksForIt()
        {
            var s = Play.Start();
            const string R = ReUse + "Register";
            // SendCode refuses with status 0, and its message is shown as is.
            WebServer.SetResponse("SendCode", "{\"status\":0,\"message\":\"发送太频繁\"}");
            s.Do("tap " + Play.LoginDlg + " LoginDlg.OnClick_Register", "type " + R + "/phoneNumber 13800000000", "tap " + R + " RegisterDlg.SendCode", "wait 0.5");
            Assert.Contains("发送太频繁", Play.Messages());
            // After the refusal the get-code button works again.
            Assert.True(Session.Find(R + "/getCodeBtn").GetComponent<Button>().interactable);
            // Without a successful code request, register asks for the code first and never calls
            // CheckCode.
            s.Do("type " + R + "/codeInput 1234", "tap " + R + " RegisterDlg.OnClick_Register");
            Assert.Contains("请先获取验证码", Play.Messages());
            Assert.Empty(WebServer.RequestsTo("CheckCode"));
        }

        [Fact]
        public void RegisterChecksTheCodeThenSendsTheAccountAndFillsLogin()
        {
            var s = Play.Start();
            const string R = ReUse + "Register";
            WebServer.SetResponse("SendCode", Code);
            WebServer.SetResponse("CheckCode", Code);
            WebServer.SetResponse("RegisterService", Play.Ok("\"\""));
            s.Do("tap " + Play.LoginDlg + " LoginDlg.OnClick_Register", "type " + R + "/phoneNumber 13800000000", "tap " + R + " RegisterDlg.SendCode", "type " + R + "/codeInput 1234",
                "type " + R + "/passwordInput pw1", "type " + R + "/confirmPasswordInput pw2", "type " + R + "/nicknameInput Bob",
                "tap " + R + " RegisterDlg.OnClick_Register");
            // Mismatched passwords are refused before any code check.
            Assert.Contains("两次输入的密码不一致", Play.Messages());
            Assert.Empty(WebServer.RequestsTo("CheckCode"));
            s.Do("type " + R + "/confirmPasswordInput pw1", "tap " + R + " RegisterDlg.OnClick_Register", "wait 1");
            // CheckCode gets the code as a form field, not in the encrypted body.
            Assert.Equal("1234", WebServer.RequestsTo("CheckCode").Single().Fields["code"]);
            Assert.Contains("\"nickname\":\"Bob\"", Sent("RegisterService").Single());
            Assert.Contains("注册成功", Play.Messages());
            // After registering, the phone number fills the login account field.
            Assert.Equal("13800000000", Session.Find(Play.LoginDlg + "/LoginPanel/AccountLine/Account").GetComponent<InputField>().text);
        }

        [Fact]
        public void FindPasswordSendsTheNewPasswordAndCloses()
        {
            var s = Play.Start();
            const string F = Pop + "FindPwd";
            s.Do("tap " + Play.LoginDlg + " LoginDlg.OnClick_ForgetPassword", "type " + F + "/phoneNumber 2380000000", "tap " + F + " FindPwdDlg.SendCode");
            // A ten-digit number is refused locally; Single below proves that attempt sent no
            // SendForgetCode.
            Assert.Contains("电话号码错误", Play.Messages());
            WebServer.SetResponse("SendForgetCode", Code);
            WebServer.SetResponse("CheckCode", Code);
            WebServer.SetResponse("ForgetPwdService", Play.Ok("\"\""));
            s.Do("type " + F + "/phoneNumber 13800000000", "tap " + F + " FindPwdDlg.SendCode", "type " + F + "/codeInput 1234",
                "type " + F + "/passwordInput new1", "type " + F + "/confirmPasswordInput new1", "tap " + F + " FindPwdDlg.OnClick_Confirm", "wait 1");
            Assert.Single(WebServer.RequestsTo("SendForgetCode"));
            Assert.Contains("\"phonenum\":\"13800000000\"", Sent("ForgetPwdService").Single());
            Assert.Contains("密码找回成功，请登录~！", Play.Messages());
            // Success closes the find-password dialog.
            Assert.Null(GameObject.Find(F));
        }

        [Fact]
        public void UnregisteredAccountSetsANicknameRegistersAndLogsInAgain()
        {
            var s = Play.Start();
            // Status 3 on login opens the nickname dialog, where an empty nickname is refused.
            WebServer.SetResponse("LoginService", "{\"status\":3,\"msg\":\"\",\"data\":\"\"}");
            WebServer.SetResponse("RegisterService", Play.Ok("\"\""));
            s.Do("type " + Play.LoginDlg + "/LoginPanel/AccountLine/Account ann", "type " + Play.LoginDlg + "/LoginPanel/PasswordLine/Password pw",
                "tap " + Play.LoginDlg + " LoginDlg.OnClick_Login", "wait 1", "tap " + Pop + "Nickname SetNicknameDlg.OnClick_Confirm");
            Assert.Contains("昵称不能为空", Play.Messages());
            WebServer.SetResponse("LoginService", Play.Ok("{\"userid\":7,\"nickname\":\"Annie\",\"isgameopen\":true}"));
            s.Do("type " + Pop + "Nickname/nicknameInputF Annie", "tap " + Pop + "Nickname SetNicknameDlg.OnClick_Confirm", "wait 1");
            Assert.Contains("\"nickname\":\"Annie\"", Sent("RegisterService").Single());
            // After registering with the nickname, login runs a second time with the same
            // username: two requests in all.
            Assert.Equal(2, Sent("LoginService").Count(b => b.Contains("\"username\":\"ann\"")));
            Assert.Null(GameObject.Find(Pop + "Nickname"));
        }

        [Fact]
        public void BindPhoneFromSettingsChecksTheCodeAndSendsTheNumber()
        {
            var s = Play.LoggedIn();
            // The settings dialog is created directly under MainPanel.
            SetupDlg.CreatSetupDlg(Session.Find("Canvas/UIRoot/MainPanel").transform, UIRootManager.Instance.transReUseUI, UIRootManager.Instance.prefabSetup);
            const string B = Pop + "BindMobileDlg";
            WebServer.SetResponse("SendBindPhone", Code);
            WebServer.SetResponse("CheckCode", Code);
            WebServer.SetResponse("BindPhonenumService", Play.Ok("{\"phonenum\":\"13800000000\"}"));
            s.Do("tap " + ReUse + "SetupDlg SetupDlg.OnClick_BindMoblie", "type " + B + "/phoneNumber 13800000000", "tap " + B + " BindMobileDlg.SendCode",
                "type " + B + "/codeInput 1234", "tap " + B + " BindMobileDlg.OnClick_Confirm", "wait 1");
            // The bind request carries the checked code as checkcode.
            Assert.Contains("\"checkcode\":\"1234\"", Sent("BindPhonenumService").Single());
            Assert.Contains("绑定成功！", Play.Messages());
            Assert.Null(GameObject.Find(B));
        }

        [Fact]
        public void ThirdPartyLoginWithoutTheClientSendsNothing()
        {
            var s = Play.Start();
            // Without the QQ or WeChat client, both taps send no login, leave the login dialog
            // open and raise no errors.
            s.Do("tap " + Play.LoginDlg + " LoginDlg.OnClick_QQLogin", "tap " + Play.LoginDlg + " LoginDlg.OnClick_WechatLogin", "wait 1");
            Assert.Empty(WebServer.RequestsTo("LoginService"));
            Assert.True(Session.Find(Play.LoginDlg).activeInHierarchy);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void BackKeyOnLoginClosesRegisterThenLoginThenAsksToQuit()
        {
            var s = Play.Start();
            // Each Escape closes one level: Register, then the login dialog, then a quit
            // confirmation.
            s.Do("tap " + Play.LoginDlg + " LoginDlg.OnClick_Register", "key Escape");
            Assert.False(UIRootManager.Instance.transReUseUI.Find("Register").gameObject.activeSelf);
            s.Do("key Escape");
            Assert.Null(GameObject.Find(Play.LoginDlg));
            s.Do("key Escape");
            Assert.Equal("确定要退出应用吗？", Play.Text(Pop + "ConfirmDlg/textlebal"));
        }

        [Fact]
        public void BackKeyInTheHallLeavesTheRoomThenTheHall()
        {
            var s = Play.InRoom(GameType.Uno);
            // Drains the room start messages.
            GameServer.TakeSent();
            // The first Escape leaves the room for the Hall; the second goes back to Login.
            s.Do("key Escape");
            Assert.True(Session.Find("Canvas/Hall").activeSelf);
            Assert.False(GameObject.Find("Canvas").transform.Find("Room").gameObject.activeSelf);
            s.Do("key Escape", "wait 0.5");
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BackKeyInTheShopReturnsToTheHall()
        {
            var s = Play.InRoom(GameType.Uno);
            // The shop is opened from the Hall bottom bar, and Escape there returns to the Hall.
            s.Do("key Escape", "tap Canvas/HallBottom HallBottomDlg.OnClick_Shop");
            Assert.Equal("Shop", SceneManager.GetActiveScene().name);
            s.Do("key Escape");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void GameStartLoadsTheGameAfterTheSwitchBarAndTellsTheServer()
        {
            var s = Play.InRoom(GameType.Uno);
            s.Do("server " + Play.Msg(101, "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true}]}"));
            GameServer.TakeSent();
            // Half a second after the start the Switch scene is still up and code 110 is not yet
            // sent.
            s.Do("server " + Play.Msg(105, ""), "wait 0.5");
            Assert.Equal("Switch", SceneManager.GetActiveScene().name); // the game's scene waits for the loading bar
            Assert.DoesNotContain(GameServer.Sent, m => m.Contains("\"code\":110"));
            // Two seconds later the Uno scene is loaded and code 110 has gone out.
            s.Do("wait 2");
            Assert.Equal("Uno", SceneManager.GetActiveScene().name);
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("\"code\":110"));
        }
    }
}
