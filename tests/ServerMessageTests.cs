// The game server's own messages to the connection (host commands broadcast, kick, drop).
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using XMPP;
using Xunit;

namespace Tests
{
    public class ServerMessageTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so every test ends
        /// by asking the net manager to leave its room, and a room joined in one test does not
        /// carry into the next.
        /// </summary>
        public void Dispose() { NetManager.Instance().RequestLeaveRoom(); }

        /// <summary>A loudspeaker line from Cat; ROOM ("gameid,roomid") makes it an invite to that room.</summary>
        static string Louder(string msg, string room) =>
            "broadcast {\"code\":1,\"data\":\"{\\\"msg\\\":\\\"" + msg + "\\\",\\\"nickname\\\":\\\"Cat\\\",\\\"roominfo\\\":\\\"" + room + "\\\",\\\"userid\\\":12}\"}";
        /// <summary>
        /// The object is left without its closing brace so callers can append fields. Each caller
        /// here appends only "}" before wrapping it with Play.Ok as a JoinRoomService answer, and
        /// roomid 12 is what the joining tests read back from curRoomData.
        /// </summary>
        static string Room12(int game) => "{\"roomid\":12,\"gameid\":" + game + ",\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"Cat的房间\",\"maxnum\":2,\"nownum\":1,\"status\":0,\"gamemode\":0,\"teammode\":0,\"timeout\":30,\"nickname\":\"Cat\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0";

        [Fact]
        public void MainPanelsLoudspeakerDialogListsALineReceivedAndNoneOpensByItself()
        {
            Session s = PlatformPlay.LogIn();
            // A line received while the notification dialog is closed must not open it.
            s.Do(Louder("早", ""), "wait 1");
            Assert.False(Play.Shown("Canvas/UIRoot/PopWindow/NotificationDlg"));
            // The dialog is created before the invite arrives, so its list holds both the earlier
            // line and the invite received while it is open.
            s.Do("tap Canvas/UIRoot UIRootManager.CreatNotificationDlg", Louder("来玩", "3,12"), "wait 1");
            Transform rows = Session.Find("Canvas/UIRoot/PopWindow/NotificationDlg/ScrollView/Viewport/Content").transform;
            // Rows can hold Text components with empty text, so those are filtered out before the
            // two expected rows are compared in order.
            Assert.Equal(new[] { "[Cat]早", "[Cat]来玩 <color=#FF0000FF>[点击进入房间]</color>" }, rows.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Where(t => t.Length > 0));
        }

        [Fact]
        public void LoudspeakerLineScrollsInTheHallAfterTheSystemNoticeAndAnInviteInItsListJoinsTheRoom()
        {
            // The extra fragment is appended to the login config and supplies the default
            // loudspeaker message, which heads the Hall's list below as the red system row.
            Session s = PlatformPlay.LogIn(",\"louder_default_message\":\"欢迎\"");
            PlatformPlay.IntoHall(s);
            s.Do(Louder("来玩", ""), "wait 1");
            Transform scroller = Session.Find("Canvas/Hall/Top/ImageBG/ImageTrump/NotificationHall").transform;
            Assert.Contains(scroller.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "[Cat]来玩");
            // The loudspeaker's list, opened from the Hall, takes the invite received while it is open; its row joins the room.
            const string Rows = "Canvas/NotificationDlg/ScrollView/Viewport/Content";
            // The half-second wait lets the Hall's list open before the invite arrives, so the
            // invite is added to an open list.
            s.Do("tap Canvas/Hall HallDlg.OnClick_ImageTrump", "wait 0.5", Louder("一起来", "3,12"), "wait 1");
            Assert.Equal(new[] { "<color=#ff0000ff>[系统]欢迎</color>", "[Cat]来玩", "[Cat]一起来 <color=#FF0000FF>[点击进入房间]</color>" },
                Session.Find(Rows).GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
            WebServer.SetResponse("stones", "bundle");
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room12(3) + "}"));
            // The tap targets the child at index 3 of the list content, and the join goes through
            // JoinRoomService, answered with room 12 of game 3.
            s.Do("tap Canvas/NotificationDlg NotificationDlg.OnClick_Text " + Rows + "/[3]", "wait 3");
            Assert.True(GameServer.Rooms.Single().joined);
            Assert.Equal(12, NetManager.Instance().userData.curRoomData.roomid);
            Assert.True(Play.Shown("Canvas/Room"));
        }

        [Fact]
        public void InviteOverTheLoudspeakerShowsItsBannerInAGameAndItsButtonJoinsTheRoom()
        {
            // The board-games answer lists only game 16, unlocked, so Game0 in the main panel's
            // list is that game.
            Session s = Play.LoggedIn(config: PlatformPlay.Config + "}", beforeLogin: () =>
                WebServer.SetResponse("GetBoardGamesInfo", Play.Ok("{\"fromType\":2,\"content\":[{\"id\":16,\"gameLaunchId\":16,\"gameNameCh\":\"游诺牌\",\"unLocked\":true}]}")));
            PlayerPrefs.SetInt("Uno", 1);
            // These answers cover the room check, the version query and the bundles requested
            // while the game is fetched and started from the main panel.
            WebServer.SetResponse("CheckUserInRoomService", Play.Ok("\"\""));
            WebServer.SetResponse("GetGameSourceVersion", Play.Ok("{\"sourceversion\":[1]}"));
            WebServer.SetResponse("_commonres", "bundle");
            WebServer.SetResponse("uno", "bundle");
            // Uno downloaded from the main panel, then played against the computer.
            s.Do("click " + PlatformPlay.PK + "/GameList/Viewport/Content/Game0", "wait 2", "tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 2",
                "tap Canvas/Uno/ChoosePlayerNum Uno_ChoosePlayerNumDlg.OnClick_Choose 3", "wait 2");
            // The invite names game 16, the game being played, so the banner shows the line and
            // its button offers the join.
            s.Do(Louder("一起来", "16,12"), "wait 1");
            Assert.Equal("[Cat]一起来", Play.Text("Canvas/LoudspeakerInGame/msgRoot/copy(Clone)/Text"));
            Assert.True(Play.Shown("Canvas/LoudspeakerInGame/btn"));
            WebServer.SetResponse("JoinRoomService", Play.Ok(Room12(16) + "}"));
            s.Do("tap Canvas/LoudspeakerInGame LoudspeakerInGame.OnClick_EnterRoom", "wait 3");
            // Joining from inside the game leaves the game's scene for the Hall.
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.True(GameServer.Rooms.Single().joined);
            Assert.Equal(12, NetManager.Instance().userData.curRoomData.roomid);
        }

        [Fact]
        public void LostConnectionShowsItsDialogAndReconnectsOnceTheNetworkAnswers()
        {
            Session s = PlatformPlay.LogIn();
            // Logging in leaves exactly one client on the game server.
            Assert.Single(GameServer.Clients);
            // Within 0.3 s the drop has shown the connection dialog and the server holds no
            // client. Three seconds later a new client exists and the dialog is gone.
            s.Do("drop CONNECTION_LOST", "wait 0.3");
            Assert.True(Play.Shown("Canvas/UIRoot/PopWindow/EnsureDlg"));
            Assert.Empty(GameServer.Clients);
            s.Do("wait 3");
            Assert.Single(GameServer.Clients);
            Assert.False(Play.Shown("Canvas/UIRoot/PopWindow/EnsureDlg"));
        }

        [Fact]
        public void LostConnectionSharedWithTheGameReconnectsInTheGameAndRejoinsItsRoom()
        {
            // The game server is also the loudspeaker's (localhost:5222): one connection for both.
            Session s = Play.Started(GameType.Uno, "{\"playerlist\":[{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}]}");
            s.Do("wait 3");
            Assert.Equal("Uno", SceneManager.GetActiveScene().name);
            // The shared connection drops mid-game. Within three seconds there is one client again
            // and the room is joined again, and the scene stays Uno through a further wait.
            s.Do("drop CONNECTION_LOST", "wait 3");
            Assert.Single(GameServer.Clients);
            Assert.True(GameServer.Rooms.Single().joined);
            s.Do("wait 3");
            Assert.Equal("Uno", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void KickFromTheRoomReturnsToLoginAndAKickedConnectionShowsItsDialog()
        {
            Session s = Play.InRoom(GameType.Uno);
            // The kick sends the player back to the Login scene and leaves the server with no
            // room. The later BE_KICKED drop shows OnlyEnsureDlg rather than the EnsureDlg that a
            // lost connection shows.
            s.Do("kick idle", "wait 1");
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.Empty(GameServer.Rooms);
            s.Do("drop BE_KICKED", "wait 0.3");
            Assert.True(Play.Shown("Canvas/UIRoot/PopWindow/OnlyEnsureDlg"));
        }
    }
}
