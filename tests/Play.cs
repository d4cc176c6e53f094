// Test helpers: one session of the program as the host starts it, with the servers' stand-ins.
using System.IO;
using System.Linq;
using Host;
using XMPP;
using UnityEngine;
using UnityEngine.UI;
using WebServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Play
    {
        /// <summary>A fresh start, as a new run of the program: the managers made anew, empty saved
        /// settings (unless kept), the Login scene loaded.</summary>
        public static Session Start(bool keepPrefs = false)
        {
            foreach (System.Type manager in new[] { typeof(NetManager), typeof(WebManager) })
                manager.GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            if (!keepPrefs) PlayerPrefs.DeleteAll();
            var session = new Session(System.Console.Error);
            session.Start();
            // The login dialog is hidden in the scene: the personal page asks a logged-out player to log in.
            session.Run("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Personal");
            return session;
        }

        public static void Do(this Session s, params string[] commands)
        {
            foreach (string c in commands) s.Run(c);
        }

        /// <summary>The texts of the message boxes on screen.</summary>
        public static string[] Messages()
        {
            return Object.FindObjectsOfType<MessageBoxDlg>().Select(m => m.GetComponentInChildren<Text>().text).ToArray();
        }

        public const string LoginDlg = "Canvas/UIRoot/ReUseUI/Login";

        /// <summary>Starts and logs in as user 7, "Ann", with 1200 gold (and what LOGINEXTRA adds to the
        /// login answer): the main panel shows. BEFORELOGIN runs on the started program first.</summary>
        public static Session LoggedIn(int userid = 7, string loginExtra = "", System.Action beforeLogin = null)
        {
            Session s = Start();
            beforeLogin?.Invoke();
            WebServer.SetResponse("user/LoginService", 404, "");       // the social SDK's login: not reached
            WebServer.SetResponse("LoginService", Ok("{\"userid\":" + userid + ",\"nickname\":\"Ann\",\"isplayer\":false,\"gold\":1200,\"stone\":3,\"isgameopen\":true" + loginExtra + "}"));
            s.Do("wait 0.5", "tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Personal", "type " + LoginDlg + "/LoginPanel/AccountLine/Account ann", "type " + LoginDlg + "/LoginPanel/PasswordLine/Password pw",
                "tap " + LoginDlg + " LoginDlg.OnClick_Login", "wait 1");
            return s;
        }

        /// <summary>Logged in, then into room 11 of the game (as a room item does): the Hall scene,
        /// the join request answered, the game server connected and the room joined.</summary>
        public static Session InRoom(GameType game, int userid = 7)
        {
            Session s = LoggedIn(userid);
            WebServer.SetResponse("JoinRoomService", Ok("{\"roomid\":11,\"gameid\":" + (int)game + ",\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"r\",\"maxnum\":4,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":30,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}"));
            NetManager.Instance().JumpIntoRoomForNormalMode((int)game, 11, "");
            s.Do("wait 2");
            return s;
        }

        /// <summary>The game server's message: code and body (JSON text), as the server sends it.</summary>
        public static string Msg(int code, string body)
        {
            return LitJson.JsonMapper.ToJson(new System.Collections.Generic.Dictionary<string, object> { { "code", code }, { "body", body }, { "fromserver", true } });
        }

        public static string Text(string path) { return Session.Find(path).GetComponent<Text>().text; }

        public static string Ok(string data) { return "{\"status\":1,\"msg\":\"\",\"data\":" + data + "}"; }
    }
}
