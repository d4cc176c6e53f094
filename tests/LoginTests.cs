// The start from Splash, logging in and out.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Path of the login dialog under the reusable UI root; the account and password fields and
        /// the tap target are all built from it.
        /// </summary>
        const string Login = "Canvas/UIRoot/ReUseUI/Login";
        /// <summary>
        /// LoginService's answer body; its nickname and its gold of 1200 are what the main panel is
        /// checked for after the login.
        /// </summary>
        const string User = "{\"userid\":7,\"nickname\":\"Ann\",\"isplayer\":false,\"gold\":1200,\"stone\":3,\"isgameopen\":true}";

        [Fact]
        public void StartAsksSplashsConfigAndWebGamesThenBringsUpLogin()
        {
            Play.Start();
            // Exactly one config request is made, and its URL is the base address with the service
            // name appended, so the service name rides in the path.
            Assert.Single(WebServer.RequestsTo("GetSysConfigService"), r => r.Url == WebManager.BaseURL + "GetSysConfigService");
            Assert.Single(WebServer.RequestsTo("GetGameUrlListService"));
            // The trumpetServer value from the config answer has reached NetManager's
            // systemConfigData, which shows the answer was parsed and stored.
            Assert.Equal("localhost", NetManager.Instance().systemConfigData.trumpetServer);
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk);
            Assert.NotNull(UIRootManager.Instance);
            // Any error logged by the engine during the start fails the test.
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void UnansweredConfigShowsItsMessageAndIsAskedAgainUntilAnswered()
        {
            // Passing a null config leaves GetSysConfigService unanswered, so the splash scene
            // stays up and shows its network message.
            var s = Play.Start(config: null);
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
            Assert.Contains("网络异常，正在重新连接", Play.Messages());
            // The answer is set, then three seconds pass; that is enough for the retry to ask
            // again and for the Login scene to load.
            s.Do("web GetSysConfigService " + Play.Ok(Play.Config), "wait 3");
            // Two requests: the first, unanswered, and the retry that got the answer.
            Assert.Equal(2, WebServer.RequestsTo("GetSysConfigService").Count);
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void LogoutFromSetupResetsTheUserAndShowsTheMainPanelLoggedOut()
        {
            var s = Play.LoggedIn();
            // The logout path runs through the personal page, its settings, the quit prompt and
            // its confirm; the half second lets the scene rebuild.
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Personal", "tap Canvas/UIRoot/MainPanel/UpPanel/Personal MainUI_PersonalDlg.OnClick_Setup", "tap Canvas/UIRoot/ReUseUI/SetupDlg SetupDlg.OnClick_QuitTip",
                "tap Canvas/UIRoot/PopWindow/ConfirmDlg ConfirmDlg.OnClick_Confirm", "wait 0.5");
            // The user id drops to -1 and the saved account is emptied, so the next start does not
            // log in again.
            Assert.Equal(-1, NetManager.Instance().userData.userid);
            Assert.Equal("", PlayerPrefs.GetString("account", ""));
            Assert.True(Host.Session.Find("Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia").activeInHierarchy);      // the main panel, logged out
            Assert.Null(GameObject.Find("Canvas/UIRoot/ReUseUI/SetupDlg"));
            Assert.Empty(EngineLoop.Errors);      // the login's push account and social login, and the logout
        }

        [Fact]
        public void LoginSendsAccountAndFillsUserData()
        {
            var s = Play.Start();
            // The answer is set before the tap, because the login request goes out as soon as the
            // tap is handled.
            WebServer.SetResponse("LoginService", Play.Ok(User));
            s.Do("type " + Login + "/LoginPanel/AccountLine/Account ann", "type " + Login + "/LoginPanel/PasswordLine/Password pw",
                "tap " + Login + " LoginDlg.OnClick_Login", "wait 1");
            // Single throws unless exactly one login request went to the base address.
            var request = WebServer.RequestsTo("LoginService").Single(r => r.Url.StartsWith(WebManager.BaseURL));
            // The body is DES-encrypted; decrypting it shows the typed account under the username
            // key.
            Assert.Contains("\"username\":\"ann\"", DESEncrypt.Decrypt(request.Body));
            Assert.Equal("Ann", Play.Text("Canvas/UIRoot/MainPanel/UpPanel/PK/Top/TextName"));
            Assert.Equal("1200", Play.Text("Canvas/UIRoot/MainPanel/UpPanel/PK/Top/TextGold"));
        }

        [Fact]
        public void EmptyAccountOrPasswordShowsMessageAndSendsNothing()
        {
            var s = Play.Start();
            // With both fields empty, the account check runs first, so only its message is
            // expected here.
            s.Do("tap " + Login + " LoginDlg.OnClick_Login");
            Assert.Contains("用户名不可为空", Play.Messages());
            s.Do("type " + Login + "/LoginPanel/AccountLine/Account ann", "tap " + Login + " LoginDlg.OnClick_Login");
            Assert.Contains("密码不可为空", Play.Messages());
            // Neither refused attempt reaches the server.
            Assert.Empty(WebServer.RequestsTo("LoginService"));
        }
    }
}
