// Issue 3: the start and logging in.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        const string Login = "Canvas/UIRoot/ReUseUI/Login";
        const string User = "{\"userid\":7,\"nickname\":\"Ann\",\"isplayer\":false,\"gold\":1200,\"stone\":3,\"isgameopen\":true}";

        [Fact]
        public void StartBringsUpLoginWithItsGlobalObjects()
        {
            Play.Start();
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk);
            Assert.NotNull(UIRootManager.Instance);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void LoginSendsAccountAndFillsUserData()
        {
            var s = Play.Start();
            WebServer.SetResponse("LoginService", Play.Ok(User));
            s.Do("type " + Login + "/LoginPanel/AccountLine/Account ann", "type " + Login + "/LoginPanel/PasswordLine/Password pw",
                "tap " + Login + " LoginDlg.OnClick_Login", "wait 1");
            var request = WebServer.RequestsTo("LoginService").Single(r => r.Url.StartsWith(WebManager.BaseURL));
            Assert.Contains("\"username\":\"ann\"", DESEncrypt.Decrypt(request.Body));
            Assert.Equal("Ann", Play.Text("Canvas/UIRoot/MainPanel/UpPanel/PK/Top/TextName"));
            Assert.Equal("1200", Play.Text("Canvas/UIRoot/MainPanel/UpPanel/PK/Top/TextGold"));
        }

        [Fact]
        public void EmptyAccountOrPasswordShowsMessageAndSendsNothing()
        {
            var s = Play.Start();
            s.Do("tap " + Login + " LoginDlg.OnClick_Login");
            Assert.Contains("用户名不可为空", Play.Messages());
            s.Do("type " + Login + "/LoginPanel/AccountLine/Account ann", "tap " + Login + " LoginDlg.OnClick_Login");
            Assert.Contains("密码不可为空", Play.Messages());
            Assert.Empty(WebServer.RequestsTo("LoginService"));
        }
    }
}
