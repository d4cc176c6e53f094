// Carcassonne — the online game and the game against the computer.
// At the marker step a tap on a free cell leaves the laid tile where it is.
// The give-up dialog stays hidden until the give-up button opens it. Cancel at the marker step, then OK, gives the marker step again.
// Placed markers show on their tiles, online and against the computer; a completed feature's markers leave.
// The online result lists one row a seat, no empty row.
// The online result shows the seat's experience, gold and standing; against the computer no team panel and no waiting hint.
// Without teams no team image or panel; a 36-kind 2V2 room made in the create-room dialog (after a game against the computer) starts on kind 24, lays the extra kinds where they fit, and shows the team result.
// The tutorial's ask is skipped (back to the first-run guide); the lesson shows its OK where it asks for it, and once done leads to the Hall.
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XMPP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test ends with Dispose, which asks to leave the room. No room stays open for the next
    /// test.
    /// </summary>
    public class CarcassonneTests : System.IDisposable
    {
        [Fact]
        public void BoardTapUnderTheButtonsIsIgnoredAndBesideTheBoardPlacesTheTile()
        {
            var s = Online();
            // A round card lists a player, a deal index and a tile id. Here Ann (7) gets deal 0
            // with tile 4.
            GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"7,0,4\"}"));
            s.Do("wait 1");
            string cell = "TileRoot/" + Tiles().GetBackTileList()[0].name + " CCS_BackTileController.OnMouseUp";
            // A tap right after a touch at (0,0) lands under the buttons and lays no tile.
            s.Do("touch 0 0", "tap " + cell);
            Assert.Null(Tiles().NewTile);
            s.Do("touch 500 500", "tap " + cell);
            Assert.NotNull(Tiles().NewTile);
        }

        public void Dispose() { NetManager.Instance().RequestLeaveRoom(); }

        /// <summary>
        /// Builds one seated, ready and online member for a player list.
        /// </summary>
        static string Member(int id, string name, int seat) =>
            "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}";
        /// <summary>
        /// The tile manager lives on the "TileRoot" object.
        /// </summary>
        static CCS_TilesMgr Tiles() => GameObject.Find("TileRoot").GetComponent<CCS_TilesMgr>();
        /// <summary>The tiles that show a marker, one entry a marker.</summary>
        static List<CCS_TileController> Marked() => Tiles().GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("flag_Prefab")).Select(t => t.parent.GetComponent<CCS_TileController>()).ToList();

        /// <summary>The player taps a free cell beside the board (away from the buttons), as a touch on the board does.</summary>
        static void TapCell(Session s, GameObject cell)
        {
            // The touch has to come before the tap. A tap after a touch at (0,0) is ignored.
            s.Do("touch 500 500");
            s.Do("tap TileRoot/" + cell.name + " CCS_BackTileController.OnMouseUp");
        }

        static Session Online()
        {
            // Ann sits in seat 0 and Bob in seat 1.
            var s = Play.Started(GameType.Carcassonne, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}");
            s.Do("wait 3");
            return s;
        }

        [Fact]
        public void OnlineGameDealsPlacesReportsAndEnds()
        {
            var s = Online();
            Assert.Equal("Carcassonne", SceneManager.GetActiveScene().name);
            Assert.Equal("Bob", Play.Text("Canvas/GameTop/ImageBg/Player/PlayerInfo1/TextName"));
            Assert.False(Play.Shown("Canvas/GameTop/ImageBg/ImageTeamBlue"));
            Play.GiftFlies(s);
            // The gift goes to user 9, who is not in the room. The check below shows it raises no
            // error from the game's own CCS_ code.
            s.Do("server " + Play.Msg(104, "{\"userid\":8,\"targetuserid\":9,\"giftid\":1}"), "wait 0.5");   // to a user no longer in the room: no flight
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("CCS_"));
            // The start tile is laid at (0, 0).
            Assert.NotNull(Tiles().GetTile(0, 0));
            // Takes the messages sent so far, so the checks below see only this turn's messages.
            GameServer.TakeSent();

            GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"7,0,4\"}"));       // Ann draws a tile with one city side
            s.Do("wait 1");
            // Ann is on turn, so the board takes her taps.
            Assert.True(CCS_Data.Instance().netControllClickable);
            TapCell(s, Tiles().GetBackTileList().Single(c => c.name == "BackTile_0_-1"));     // above the start tile's city, which it closes
            Assert.NotNull(Tiles().NewTile);
            // The first OK fixes the tile and brings up the marker step. The second OK, further
            // down, ends the turn.
            s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 1");
            var tc = Tiles().NewTile.GetComponent<CCS_TileController>();
            var city = tc.GetComponentsInChildren<CCS_FlagBorderController>().Single(b => b.flagData.tileFlagData.flagPosInfo.type == (int)CCS_FlagPosType.City);
            int seq = city.flagData.tileFlagData.flagPosInfo.sequence;
            // The tap reaches the city's marker place by its child index ("[i]") under the laid
            // tile.
            s.Do("touch 500 500", "tap TileRoot/" + tc.name + "/[" + city.transform.GetSiblingIndex() + "] CCS_FlagBorderController.OnMouseUp");
            Assert.Equal(new[] { tc }, Marked());                                   // Ann's marker shows on her tile
            s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 1");
            string sent = GameServer.TakeSent().Single(m => m.Contains("\"action\":203"));
            // The round data lists the player, tile id, x, y, the tile's direction and the
            // marker's sequence. Ann's move reads 7, 4, 0, -1, the direction and the city's
            // sequence.
            Assert.Contains("\"roundData\":\"7,4,0,-1," + tc.GetDirect() + "," + seq + "\"", sent);

            // The server echoes Ann's move as round 0. The next card gives Bob deal 1 with tile
            // 20.
            GameServer.Deliver(Play.Msg(220, "{\"gameRound\":0,\"cardover\":false,\"roundData\":\"7,4,0,-1," + tc.GetDirect() + "," + seq + "\"}"));
            GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"8,1,20\"}"));      // Bob's turn: Ann may not place
            s.Do("wait 2");
            Assert.NotNull(Tiles().GetTile(0, -1));
            Assert.Empty(Marked());                                                   // the city closed: Ann's marker left
            Assert.False(CCS_Data.Instance().netControllClickable);
            Assert.Equal("70", Play.Text("Canvas/GameBottom/TileLeftCount"));
            // Looks up the sequence of tile 20's first road in the tile info, so Bob's move below
            // can name it.
            int road = CCS_Data.Instance().tileInfoMgr.flagPosInfoList.First(f => f.tileID == 20 && f.type == (int)CCS_FlagPosType.Road).sequence;
            // Bob lays tile 20 at (1, 0) with direction 0 and puts a marker on that road.
            GameServer.Deliver(Play.Msg(220, "{\"gameRound\":1,\"cardover\":false,\"roundData\":\"8,20,1,0,0," + road + "\"}"));   // Bob marks his road
            s.Do("wait 1");
            Assert.Equal(new[] { Tiles().GetTile(1, 0) }, Marked());

            // A tile id of -1 means no tile is left. The client then sends a message with action
            // 204.
            GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"8,2,-1\"}"));      // no tile left: the client reports the end
            s.Do("wait 1");
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("\"action\":204"));
            // Ann (7) wins with score 4, gold 10, exp 5 and standing 3. Bob gets standing -3.
            GameServer.Deliver(Play.Msg(214, "{\"count\":2,\"winner\":\"7\",\"data\":[{\"userid\":7,\"score\":4,\"gold\":10,\"exp\":5,\"standing\":3},{\"userid\":8,\"score\":0,\"gold\":0,\"exp\":5,\"standing\":-3}]}"));
            s.Do("wait 2");
            Assert.Equal("Ann", Play.Text("Canvas/GameEnd/playerScore1/TextName"));
            Assert.Equal("4", Play.Text("Canvas/GameEnd/playerScore1/TextScore"));
            Assert.Equal("Bob", Play.Text("Canvas/GameEnd/playerScore2/TextName"));
            Assert.False(Play.Shown("Canvas/GameEnd/playerScore0"));                 // one row a seat: the row template stays hidden
            Assert.False(Play.Shown("Canvas/GameEnd/teamRoot"));
            // Ann's exp 5, gold 10 and standing 3 show as "+5", "+10" and "+3".
            Assert.Equal(new[] { "+5", "+10", "+3" }, new[] { "TextExp", "TextGold", "TextStanding" }.Select(n => Play.Text("Canvas/GameEnd/Awards/" + n)));   // Ann's awards
            // The return to the Hall asks for the user's info, and this answer supplies it.
            WebServerStandIn.WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1210}"));
            s.Do("tap Canvas/GameEnd CCS_GameEndDlg.OnClick_Return", "wait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("CCS_"));
        }

        [Fact]
        public void ExpansionTwoVsTwoRoomLaysTheExtraKindsAndShowsTheTeamResult()
        {
            var s = Play.InHall(GameType.Carcassonne);
            // A game against the computer is played and left before the room is created. This is
            // why the new room has to switch to the 36-kind set on its own.
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3", "tap Canvas/GameTop CCS_GameTopDlg.OnClick_Return", "wait 2");     // a 24-kind game first
            // The room that the create request returns: game mode 1, team mode 1, four seats.
            string room = "{\"roomid\":12,\"gameid\":1,\"host\":\"localhost\",\"port\":5222,\"domain\":\"game\",\"title\":\"扩展局\",\"maxnum\":4,\"nownum\":1,\"status\":0,\"gamemode\":1,\"teammode\":1,\"timeout\":30,\"nickname\":\"Ann\",\"chatid\":\"\",\"chatservice\":\"\",\"bountyid\":0}";
            // The room list gets the same room but with team mode 0. The list item's game text is
            // checked for that combination.
            WebServerStandIn.WebServer.SetResponse("GetRoomListService", Play.Ok("{\"page\":1,\"total\":1,\"custom\":{\"lightAchievement\":false},\"content\":[" + room.Replace("\"teammode\":1", "\"teammode\":0") + "]}"));
            s.Do("tap Canvas/Hall HallDlg.OnDragDownEnd", "wait 1", "tap Canvas/Hall HallDlg.OnClick_CreatRoom");
            Assert.Equal("扩展版+单人", Play.Text("Canvas/Hall/scrollView/Content/RoomItem/TextGame"));
            Assert.Equal(new[] { "基础版", "扩展版" }, new[] { 0, 1 }.Select(i => Play.Text("Canvas/CreateRoom/goGameMode/Option" + i + "/Text")));
            WebServerStandIn.WebServer.SetResponse("CreateRoomService", Play.Ok(room));
            // Chooses option 1 for both game mode and team mode, types the room name, and creates
            // the room.
            s.Do("tap Canvas/CreateRoom CreateRoomDlg.OnClick_ToggleGameMode 1", "tap Canvas/CreateRoom CreateRoomDlg.OnClick_ToggleTeamMode 1",
                "type Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName 扩展局", "tap Canvas/CreateRoom CreateRoomDlg.OnClick_Create", "wait 2");
            // The create request body is decrypted with DESEncrypt and parsed with LitJson. It
            // asks for game mode 1, team mode 1 and four seats.
            var asked = LitJson.JsonMapper.ToObject(DESEncrypt.Decrypt(WebServerStandIn.WebServer.RequestsTo("CreateRoomService").Last().Body));
            Assert.Equal((1, 1, 4), ((int)asked["gamemode"], (int)asked["teammode"], (int)asked["maxnum"]));
            // Four players fill seats 0 to 3 in the order Ann, Mei, Tao, Kim. The next message,
            // carrying the room id, starts the game.
            GameServer.Deliver(Play.Msg(101, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(11, "Mei", 1) + "," + Member(8, "Tao", 2) + "," + Member(3, "Kim", 3) + "]}"));
            s.Do("wait 1");
            GameServer.Deliver(Play.Msg(105, "{\"roomid\":12}"));
            s.Do("wait 3");
            // In this set the start tile has kind 24, not the start of the base set.
            Assert.Equal(24, Tiles().GetTile(0, 0).GetTileID());                   // the 36-kind set's start
            Assert.True(Play.Shown("Canvas/GameTop/ImageBg/ImageTeamBlue") && Play.Shown("Canvas/GameTop/ImageBg/ImageTeamRed"));
            GameServer.TakeSent();

            GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"7,0,25\"}"));      // Ann draws a city with a crossroads
            s.Do("wait 1");
            // The tile count shown after the first deal of this set.
            Assert.Equal("83", Play.Text("Canvas/GameBottom/TileLeftCount"));
            TapCell(s, Tiles().GetBackTileList().Single(c => c.name == "BackTile_0_-1"));     // its city on the start's
            s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 1");
            var tc = Tiles().NewTile.GetComponent<CCS_TileController>();
            var places = tc.GetComponentsInChildren<CCS_FlagBorderController>();
            Assert.Equal(7, places.Length);                                         // a city, three roads, three fields
            var road = places.First(b => b.flagData.tileFlagData.flagPosInfo.type == (int)CCS_FlagPosType.Road);
            // Marks the tile's first road place and ends the turn with OK.
            s.Do("touch 500 500", "tap TileRoot/" + tc.name + "/[" + road.transform.GetSiblingIndex() + "] CCS_FlagBorderController.OnMouseUp", "tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 1");
            // Only the round data's prefix is checked, because the direction and the marker's
            // sequence depend on the tile just laid.
            string data = LitJson.JsonMapper.ToObject(GameServer.TakeSent().Single(m => m.Contains("\"action\":203")))["roundData"].ToString();
            Assert.StartsWith("7,25,0,-1,", data);
            int meiRoad = CCS_Data.Instance().tileInfoMgr.flagPosInfoList.First(f => f.tileID == 26 && f.type == (int)CCS_FlagPosType.Road).sequence;
            // Round i's move is followed by the next player's card. Mei gets tile 26 and marks a
            // road, Tao gets base kind 20 and lays it at (-1, 0) with no marker (-1), and Kim's
            // card has no tile.
            string[] moves = { data, "11,26,1,0,2," + meiRoad, "8,20,-1,0,0,-1" }, cards = { "11,1,26", "8,2,20", "3,3,-1" };     // Mei marks her road; Tao lays a base kind
            for (int i = 0; i < 3; i++)
            {
                GameServer.Deliver(Play.Msg(220, "{\"gameRound\":" + i + ",\"cardover\":false,\"roundData\":\"" + moves[i] + "\"}"));
                GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"" + cards[i] + "\"}"));
                s.Do("wait 2");
            }
            // Ann's tile 25 lies at (0,-1), Mei's 26 at (1,0) and Tao's 20 at (-1,0).
            Assert.Equal((25, 26, 20), (Tiles().GetTile(0, -1).GetTileID(), Tiles().GetTile(1, 0).GetTileID(), Tiles().GetTile(-1, 0).GetTileID()));
            // Ann's marker at y -1 sorts before Mei's at y 0. Tao's tile carries no marker.
            Assert.Equal(new[] { Tiles().GetTile(0, -1), Tiles().GetTile(1, 0) }, Marked().OrderBy(t => t.GetIndexY()));
            // Kim's card without a tile made the client send a message with action 204.
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("\"action\":204"));

            // Ann and Mei win. The blue total below is 9 + 11 = 20 and the red total is 8 + 3 =
            // 11.
            GameServer.Deliver(Play.Msg(214, "{\"count\":4,\"winner\":\"7,11\",\"data\":[{\"userid\":7,\"score\":9,\"gold\":30,\"exp\":7,\"standing\":5},{\"userid\":11,\"score\":11,\"gold\":30,\"exp\":7,\"standing\":5},"
                + "{\"userid\":8,\"score\":8,\"gold\":0,\"exp\":7,\"standing\":-5},{\"userid\":3,\"score\":3,\"gold\":0,\"exp\":7,\"standing\":-5}]}"));
            s.Do("wait 2");
            string Row(int i, string part) => "Canvas/GameEnd/teamRoot/teamPlayerScore" + i + "/" + part;
            Assert.Equal(new[] { "Ann 9", "Mei 11", "Tao 8", "Kim 3" }, Enumerable.Range(0, 4).Select(i => Play.Text(Row(i, "TextName")) + " " + Play.Text(Row(i, "TextScore"))));
            Assert.Equal(("20", "11"), (Play.Text("Canvas/GameEnd/teamRoot/TextBlueScore"), Play.Text("Canvas/GameEnd/teamRoot/TextRedScore")));
            // Only the first row, Ann's, shows the frame.
            Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(i => Play.Shown(Row(i, "ImageFrame"))));
            // The cups go to the two winners, Ann (7) and Mei (11).
            Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(i => Play.Shown(Row(i, "ImageCup"))));
            // Tao and Kim are shown with ranks 3 and 4.
            Assert.Equal(("3", "4"), (Play.Text(Row(2, "ImageRank/Text")), Play.Text(Row(3, "ImageRank/Text"))));
            // Ann's awards are exp 7, gold 30 and standing 5.
            Assert.Equal(new[] { "+7", "+30", "+5" }, new[] { "TextExp", "TextGold", "TextStanding" }.Select(n => Play.Text("Canvas/GameEnd/Awards/" + n)));
            Assert.True(Play.Shown("Canvas/GameEnd/playAdWinBtn") && !Play.Shown("Canvas/GameEnd/playAdLoseBtn"));
            WebServerStandIn.WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1230}"));
            s.Do("tap Canvas/GameEnd CCS_GameEndDlg.OnClick_Return", "wait 2");
            // A room game returns to its room panel rather than to the Hall.
            Assert.True(Play.Shown("Canvas/Room"));
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("CCS_"));
        }

        [Fact]
        public void GameAgainstComputerRunsFromDealToResult()
        {
            var s = Play.InHall(GameType.Carcassonne);
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3");
            Assert.Equal("Carcassonne", SceneManager.GetActiveScene().name);
            Assert.Equal("聪明的电脑", Play.Text("Canvas/GameTop/ImageBg/Player/PlayerInfo1/TextName"));
            CCS_TilesMgr tiles = Tiles();
            int mine = 0;
            // At most 800 steps of half a second. Each step taps OK if it shows; otherwise, when
            // no tile is pending and the board takes taps, it lays on the first free cell.
            for (int t = 0; t < 800 && !Play.Shown("Canvas/GameEnd"); t++)
            {
                if (Play.Shown("Canvas/GameBottom/ButtonOK")) s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK");
                else if (tiles.NewTile == null && tiles.GetBackTileList().Count > 0 && CCS_Data.Instance().netControllClickable) { TapCell(s, tiles.GetBackTileList()[0]); mine++; }
                s.Do("wait 0.5");
            }
            // Counts only the cells tapped, which is one for each own tile that was laid.
            Assert.InRange(mine, 30, 40);                // the turns alternate with the computer's
            Assert.True(Play.Shown("Canvas/GameEnd"));
            var names = new[] { Play.Text("Canvas/GameEnd/playerScore1/TextName"), Play.Text("Canvas/GameEnd/playerScore2/TextName") };
            Assert.Contains("Ann", names);
            Assert.Contains("聪明的电脑", names);
            Assert.False(Play.Shown("Canvas/GameEnd/teamRoot") || Play.Shown("Canvas/GameTop/ImageBg/ImageTeamBlue"));
            // The waiting-for-others hint stays hidden against the computer.
            Assert.False(Play.Shown("TileRoot/waitingForOthers"));
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("CCS_"));
        }
        [Fact]
        public void RecordReplaysThroughTheSameHandler()
        {
            var s = Play.InHall(GameType.Carcassonne);
            string record = Play.Head(2, 30, "{\"playerlist\":[" + Member(7, "Ann", 0) + "," + Member(8, "Bob", 1) + "]}") + string.Join("\n",
                Play.Msg(221, "{\"roundCard\":\"8,0,1\"}"),                                   // Bob draws a monastery
                Play.Msg(220, "{\"gameRound\":0,\"cardover\":false,\"roundData\":\"8,1,0,1,0,-1\"}"));
            // The record has a header and two messages, and it is played from this address.
            s.Replay("http://records.invalid/ccs-record.txt", record);
            s.Do("wait 20");
            Assert.Equal("Carcassonne", SceneManager.GetActiveScene().name);
            Assert.Equal(RunMode.Watch, CCS_Data.runMode);
            Assert.Equal(new[] { "Ann", "Bob" }, new[] { 0, 1 }.Select(i => Play.Text("Canvas/GameTop/ImageBg/Player/PlayerInfo" + i + "/TextName")));
            Assert.NotNull(Tiles().GetTile(0, 1));
            // In watch mode the board takes no taps, and nothing is sent to the game server.
            Assert.False(CCS_Data.Instance().netControllClickable);
            Assert.Empty(GameServer.TakeSent());
        }
        [Fact]
        public void TutorialGuidesOneRoundStepByStep()
        {
            // Logging in with "showdialogs" opens the first-run guide. The services below answer
            // what is asked for when the game loads.
            var s = Play.LoggedIn(loginExtra: ",\"showdialogs\":true");      // a new player in the first-run guide picks Carcassonne's lesson
            foreach (var (service, answer) in new[] { ("CheckUserInRoomService", Play.Ok("\"\"")), ("GetGameSourceVersion", Play.Ok("{\"sourceversion\":[1]}")), ("_commonres", "bundle"), ("carcassonne", "bundle") })
                WebServerStandIn.WebServer.SetResponse(service, answer);
            // Option 2 of the guide leads to Carcassonne's lesson.
            s.Do("tap Canvas/UIRoot/PopWindow/NewDirDlg NewDirDlg.OnClick_Guide 2", "wait 3");
            Assert.Equal(RunMode.Tutorial, CCS_Data.runMode);
            s.Do("click Canvas/Tutorial/AskGuide/ButtonSkip", "wait 1");         // skipped: out at once, back to the guide
            Assert.Equal(("Login", RunMode.Online), (SceneManager.GetActiveScene().name, CCS_Data.runMode));
            Assert.True(Play.Shown("Canvas/UIRoot/PopWindow/NewDirDlg/ImageBeginer"));

            // A new login launched from the main panel asks again whether to take the lesson.
            s = Play.LoggedIn();
            s.Launch(GameType.Carcassonne);
            s.Do("wait 2");
            Assert.Equal(RunMode.Tutorial, CCS_Data.runMode);
            Assert.True(Play.Shown("Canvas/Tutorial/AskGuide"));
            // Seeds Unity's random generator before the lesson starts, so the run repeats the same
            // way.
            UnityEngine.Random.InitState(3);
            s.Do("click Canvas/Tutorial/AskGuide/ButtonStart", "wait 1");        // the player takes the lesson
            Assert.False(Play.Shown("Canvas/Tutorial/AskGuide"));
            string Hint() => Play.Text("Canvas/Tutorial/Hint/Text");
            Assert.Equal("点击高亮的空位，放下这张地块", Hint());
            GameObject[] cells = Tiles().GetBackTileList().ToArray();
            // Finds a cell outside column x = 0 and row y = 1, judged from the cell names. No such
            // cell may exist, hence the check for null.
            GameObject off = cells.FirstOrDefault(c => !c.name.StartsWith("BackTile_0_") && !c.name.EndsWith("_1"));
            if (off != null) { TapCell(s, off); Assert.Null(Tiles().NewTile); }     // a cell off the lesson's row or column is ignored
            TapCell(s, cells.First(c => c.name.StartsWith("BackTile_0_") || c.name.EndsWith("_1")));
            Assert.Equal("点击地块可以旋转它，让边缘与相邻地块吻合", Hint());
            // OK stays hidden until the lesson's rotation step is done.
            Assert.False(Play.Shown("Canvas/GameBottom/ButtonOK"));
            // Tapping the laid tile rotates it, and that is the step the lesson waits for.
            s.Do("tap TileRoot/" + Tiles().NewTile.name + " CCS_TileController.OnMouseUp");
            Assert.Equal("点击确定，放好这张地块", Hint());
            Assert.True(Play.Shown("Canvas/GameBottom/ButtonOK"));
            s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 1");
            Assert.Equal("点击地块上的圆框，放下一个小人", Hint());
            // Any marker place on the new tile is accepted.
            var border = Tiles().NewTile.GetComponentsInChildren<CCS_FlagBorderController>().First();
            s.Do("touch 500 500");
            s.Do("tap TileRoot/" + Tiles().NewTile.name + "/" + border.name + " CCS_FlagBorderController.OnMouseUp");
            Assert.Equal("点击确定，结束这一回合", Hint());
            Assert.True(Play.Shown("Canvas/GameBottom/ButtonOK"));
            s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 1");
            Assert.Equal("教学完成！", Hint());
            s.Do("wait 2");                                                       // the lesson done, the player is led out
            Assert.Equal(("Hall", RunMode.Online), (SceneManager.GetActiveScene().name, CCS_Data.runMode));
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("CCS_"));
        }
        [Fact]
        public void ComputerLaysEachTileOnAFreeCellThatFitsItsNeighbours()
        {
            var s = Play.InHall(GameType.Carcassonne);
            // A fixed seed, so the computer's tiles and moves repeat from run to run.
            UnityEngine.Random.InitState(2);
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 3");
            CCS_TilesMgr tiles = Tiles();
            // The tile that is still being laid is left out.
            List<CCS_TileController> Laid() => tiles.GetComponentsInChildren<CCS_TileController>().Where(t => t.gameObject != tiles.NewTile).ToList();
            int marked = 0;
            // Eleven laid tiles: the start tile plus five turns each for the player and the
            // computer.
            for (int t = 0; t < 100 && Laid().Count < 11; t++)     // the start tile, then five turns each
            {
                var laying = tiles.NewTile?.GetComponent<CCS_TileController>();
                // A disabled pending tile with OK showing is the marker step.
                if (laying != null && !laying.enabled && Play.Shown("Canvas/GameBottom/ButtonOK"))   // the marker step: a tap on another free cell moves nothing
                {
                    // Done only once. Cancel frees the tile, it is laid on another cell, and OK
                    // returns to the marker step without dealing a new tile.
                    if (marked == 0)    // Cancel frees the tile: laid on another cell, OK gives the marker step again
                    {
                        int dealt = tiles.GetCurTileIndex();
                        s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_Cancel", "wait 1");
                        TapCell(s, tiles.GetBackTileList().First(c => c.transform.position != laying.transform.position));
                        s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 1");
                        Assert.False(laying.enabled);
                        Assert.True(Play.Shown("Canvas/GameBottom/ButtonCancel"));
                        Assert.Equal(dealt, tiles.GetCurTileIndex());
                    }
                    // Records the tile's cell and position, so the tap on another free cell can be
                    // shown to move nothing.
                    var at = (laying.GetIndexX(), laying.GetIndexY(), laying.transform.position);
                    TapCell(s, tiles.GetBackTileList().First(c => c.transform.position != at.position));
                    marked++;
                    Assert.Equal(at, (laying.GetIndexX(), laying.GetIndexY(), laying.transform.position));
                    var border = laying.GetComponentsInChildren<CCS_FlagBorderController>().First();
                    // Puts a marker on the first place of the tile.
                    s.Do("touch 500 500", "tap TileRoot/" + laying.name + "/[" + border.transform.GetSiblingIndex() + "] CCS_FlagBorderController.OnMouseUp");
                    Assert.Contains(laying, Marked());          // the player's marker shows on its tile
                }
                if (Play.Shown("Canvas/GameBottom/ButtonOK")) s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK");
                else if (tiles.NewTile == null && tiles.GetBackTileList().Count > 0 && CCS_Data.Instance().netControllClickable) TapCell(s, tiles.GetBackTileList()[0]);
                s.Do("wait 0.5");
            }
            var info = CCS_Data.Instance().tileInfoMgr;
            // Direction d points to the neighbour at (dx[d], dy[d]): left, above, right, below.
            // The neighbour's facing side is d + 2.
            int[] dx = { -1, 0, 1, 0 }, dy = { 0, -1, 0, 1 };
            Assert.Equal(11, Laid().Count);
            Assert.NotEqual(0, marked);
            // The markers in play, the player's and the computer's, show on their tiles; a completed feature's have left.
            List<CCS_FlagData> inPlay = tiles.GetFlagDataList();
            // Each marker in play has exactly one marker shown on its tile.
            Assert.Equal(inPlay.Select(f => f.tileFlagData.tc.name).OrderBy(n => n), Marked().Select(t => t.name).OrderBy(n => n));
            // Both the player and the computer have markers in play.
            Assert.Equal(2, inPlay.Select(f => f.flagColor).Distinct().Count());
            Assert.Contains(CCS_Data.Instance().playerList, p => p.score > 0);
            foreach (CCS_TileController tc in Laid())
            {
                int x = tc.GetIndexX(), y = tc.GetIndexY();
                Assert.Equal("Tile_" + x + "_" + y, tc.name);           // one tile a cell, shown where it lies
                Assert.Same(tc, tiles.GetTile(x, y));
                for (int d = 0; d < 4; d++)
                    if (tiles.GetTile(x + dx[d], y + dy[d]) is CCS_TileController nb)
                    {
                        Assert.Equal((x + dx[d], y + dy[d]), (nb.GetIndexX(), nb.GetIndexY()));
                        // The side types must match after taking away each tile's direction. For
                        // the left neighbour (d = 0), its side 2 is compared with this tile's side
                        // 0, each less the tile's own direction.
                        Assert.Equal(info.GetSideType(nb.GetTileID(), d + 2 - nb.GetDirect()), info.GetSideType(tc.GetTileID(), d - tc.GetDirect()));
                    }
            }
        }
        [Fact]
        public void GiveUpDialogOpensAfterFiveMinutesAndSendsOnConfirm()
        {
            var s = Online();
            const string ask = "Canvas/GameTop/askGiveUpDlg";
            Assert.False(Play.Shown(ask));
            // Too early: no dialog opens, only a message.
            s.Do("tap Canvas/GameTop CCS_GameTopDlg.OnClick_GiveUp");
            Assert.False(Play.Shown(ask));
            Assert.Contains("游戏进行5分钟后才可认输！", Play.Messages());
            // The waits add up to 150 + 1 + 1 + 150 = 302 seconds, which is past five minutes by
            // the time of the next give-up tap.
            s.Do("wait 150");
            GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"7,0,4\"}"));       // Ann lays a tile meanwhile (a move keeps the idle warning away)
            s.Do("wait 1");
            TapCell(s, Tiles().GetBackTileList()[0]);
            s.Do("tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 1", "tap Canvas/GameBottom CCS_GameBottomDlg.OnClick_OK", "wait 150");
            // Cancel closes the dialog without sending anything.
            s.Do("tap Canvas/GameTop CCS_GameTopDlg.OnClick_GiveUp", "click " + ask + "/ButtonCancel");
            Assert.False(Play.Shown(ask));
            GameServer.TakeSent();
            s.Do("tap Canvas/GameTop CCS_GameTopDlg.OnClick_GiveUp");
            Assert.True(Play.Shown(ask));
            s.Do("click " + ask + "/ButtonConfirm");
            Assert.False(Play.Shown(ask));
            // Confirming sends a message with action 207.
            Assert.Contains(GameServer.TakeSent(), m => m.Contains("\"action\":207"));
        }
        [Fact]
        public void TileDealtOutOfOrderReloadsAndAsksTheRoomStatus()
        {
            var s = Online();
            GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"7,0,4\"}"));
            s.Do("wait 1");
            GameServer.TakeSent();
            // After deal 0, this card carries deal 2, so deal 1 is skipped.
            GameServer.Deliver(Play.Msg(221, "{\"roundCard\":\"8,2,20\"}"));   // tile 1 never came
            s.Do("wait 0.3");
            Assert.Contains("正在同步最新游戏数据", Play.Messages());
            // The card that skipped a deal lays no tile.
            Assert.Null(Tiles().NewTile);
            s.Do("wait 4");
            Assert.Equal("Carcassonne", SceneManager.GetActiveScene().name);
            // The client then sends a message with code 112.
            Assert.Contains(GameServer.TakeSent(), m => m.StartsWith("{\"code\":112,"));
        }
    }
}
