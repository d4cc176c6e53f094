// Issue 21: Saboteur online from a hall room, in the form of the guide's recorded messages.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using XMPP;
using Xunit;
using Saboteur;

namespace Tests
{
    public class SaboteurTests
    {
        /// <summary>A JSON text as a JSON string value: the server nests its lists this way.</summary>
        static string Q(string json) { return System.Text.Json.JsonSerializer.Serialize(json); }

        static string Start()
        {
            string players = "[{\"role\":0,\"brokenToolList\":[],\"handCardList\":[6,21,22,25,28,31],\"peekList\":[],\"nickName\":\"Ann\",\"userid\":7,\"iconUrl\":\"\",\"skinUrlList\":[\"s\"],\"seatNum\":0,\"offLine\":false,\"isvip\":false},"
                + "{\"role\":1,\"brokenToolList\":[],\"handCardList\":[10,11,9,21,11,5],\"peekList\":[],\"nickName\":\"Bob\",\"userid\":8,\"iconUrl\":\"\",\"skinUrlList\":[\"s\"],\"seatNum\":1,\"offLine\":false,\"isvip\":false}]";
            return "{\"biground\":1,\"playerscoreslist\":" + Q("[{\"playerId\":7,\"score\":0,\"score1\":0,\"score2\":0,\"score3\":0},{\"playerId\":8,\"score\":0,\"score1\":0,\"score2\":0,\"score3\":0}]")
                + ",\"playerdatalist\":" + Q(players) + ",\"treasureshownlist\":\"[0,0,0]\",\"cardstackcount\":55,\"mapinfo\":" + Q("{\"0\":0,\"2\":0,\"4\":0,\"42\":1}") + "}";
        }

        static string[] Hand(Saboteur_GameRootControl r)
        {
            return Enumerable.Range(0, r.handCardRoot.childCount).Select(i => r.handCardRoot.GetChild(i).name).ToArray();
        }

        [Fact]
        public void OnlineGameDealsRolesAndHandDiscardsAndEnds()
        {
            var s = Play.InRoom(GameType.Saboteur);
            GameServer.Deliver(Play.Msg(101, CatanTests.Players));
            s.Do("wait 1");
            GameServer.Deliver(Play.Msg(105, ""));
            s.Do("wait 3");
            Assert.Equal("Saboteur", SceneManager.GetActiveScene().name);
            EngineLoop.Errors.Clear();
            GameServer.TakeSent();

            GameServer.Deliver(Play.Msg(1900, Start()));
            s.Do("wait 15");
            var r = Saboteur_GameRootControl.Instance();
            Assert.Equal("Bob", Play.Text("Canvas/GameRoot/playerRoot/Player1/TextName"));
            Assert.False(r.playerRoot.GetChild(2).gameObject.activeSelf);
            Assert.Equal(new[] { "card6", "card21", "card22", "card25", "card28", "card31" }, Hand(r));
            Assert.Same(r.roles[0], r.playerRoot.GetChild(0).Find("ImageRole").GetComponent<Image>().sprite);
            Assert.Same(r.roles[2], r.playerRoot.GetChild(1).Find("ImageRole").GetComponent<Image>().sprite);
            Assert.Same(r.tileCards[1], r.mazeRoot.GetChild(42).Find("ImageCard").GetComponent<Image>().sprite);

            GameServer.Deliver(Play.Msg(1901, "{\"userid\":7,\"round\":1,\"playerindex\":0,\"availabledict\":" + Q("{\"6\":[[41,0,1],[43,1,0],[37,1,1]]}") + "}"));
            s.Do("wait 1");
            Assert.Contains("请开始回合", Play.Messages());
            s.Do("click Canvas/GameRoot/handCardRoot/card21", "click Canvas/GameRoot/bottom/ButtonRemove", "wait 1");
            var sent = GameServer.TakeSent().Single();
            Assert.Contains("\"code\":1902", sent);
            Assert.Contains("\\\"action\\\":6", sent);
            Assert.Contains("\\\"cardindex\\\":1", sent);
            Assert.False(r.handCardRoot.GetChild(0).GetComponent<Button>().interactable);

            // The server's answer: the card leaves the hand and a new one (id 9) is drawn.
            GameServer.Deliver(Play.Msg(1903, "{\"userid\":7,\"round\":1,\"cardstackcount\":54,\"playerindex\":0,\"action\":6,\"cardindex\":1,\"getcardid\":9,\"handcardlist\":\"[6,22,25,28,31,9]\"}"));
            s.Do("wait 5");
            Assert.Equal(new[] { "card6", "card22", "card25", "card28", "card31", "card9" }, Hand(r));

            GameServer.Deliver(Play.Msg(125, "[{\"userid\":7,\"nickname\":\"Ann\",\"score\":3,\"iswin\":1,\"addGold\":4},{\"userid\":8,\"nickname\":\"Bob\",\"score\":0,\"iswin\":0,\"addGold\":-4}]"));
            s.Do("wait 1");
            var over = Object.FindObjectOfType<GameOverDlg>();
            Assert.Equal("3", over.transform.Find("Players/Player0/TextScore").GetComponent<Text>().text);
            Assert.True(over.transform.Find("Players/Player0/ImageWin").gameObject.activeSelf);
            over.OnClick_Confirm();
            s.Do("wait 1");
            Assert.NotEmpty(WebServerStandIn.WebServer.RequestsTo("QueryUserInfoService"));
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
