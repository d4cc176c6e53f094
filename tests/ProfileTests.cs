// Issue 5: the player's page, ranks and other players' pages.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using WebServerStandIn;
using Xunit;

namespace Tests
{
    public class ProfileTests
    {
        /// <summary>In the hall, with the bottom bar's pages as the Hall scene holds them: the room list,
        /// the rank page (its three type buttons and list) and the personal page (its twelve texts).</summary>
        internal static Session HallPages()
        {
            Session s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s);
            Transform canvas = GameObject.Find("Canvas").transform;
            Transform rank = canvas.Find("Rank"), personal = canvas.Find("Personal");
            rank.gameObject.SetActive(false);
            personal.gameObject.SetActive(false);
            var rankDlg = rank.gameObject.AddComponent<RankDlg>();
            rankDlg.btns = new[] { "Meili", "Score", "Power" }.Select(b => rank.Find("Buttons/" + b).gameObject).ToArray();
            PlatformPlay.Cells("Canvas/Rank/ScrollView", "RankItem", typeof(RankItem));
            var dlg = personal.gameObject.AddComponent<PersonalDlg>();
            Field(dlg, "userData", Enumerable.Range(0, 12).Select(i => personal.Find("Info/Text" + i).gameObject.AddComponent<Text>()).ToArray());
            Field(canvas.Find("HallBottom").GetComponent<HallBottomDlg>(), "pages", new[] { canvas.Find("Hall"), null, rank, null, personal });
            return s;
        }

        internal static void Field(object o, string name, object value)
        {
            o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);
        }

        static string Rank(string type, string list)
        {
            return Play.Ok("{\"sorttype\":" + type + ",\"sortedlist\":[" + list + "]}");
        }

        const string Bob = "{\"userid\":9,\"nickname\":\"Bob\",\"iconurl\":\"\",\"value\":900}";
        const string Ann = "{\"userid\":7,\"nickname\":\"Ann\",\"iconurl\":\"\",\"value\":500}";

        [Fact]
        public void PersonalPageShowsTheServersDataAndTakesANewNickname()
        {
            Session s = HallPages();
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1500,\"stone\":8,\"meili\":42,\"title\":\"新手\"}"));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "wait 1");
            Assert.Equal(new[] { "Ann", "42", "1500", "8" }, new[] { 0, 2, 3, 4 }.Select(i => Play.Text("Canvas/Personal/Info/Text" + i)));
            Assert.Equal("新手", Play.Text("Canvas/Personal/Info/Text11"));
            WebServer.SetResponse("ModifyNicknameService", Play.Ok("\"\""));
            s.Do("tap Canvas/Personal PersonalDlg.OnClick_ChangeName", "type Canvas/Personal/Nickname/ImageBG/InputField Annie",
                "tap Canvas/Personal PersonalDlg.OnClick_ConfirmNickname", "wait 1");
            Assert.Contains("\"nickname\":\"Annie\"", DESEncrypt.Decrypt(WebServer.RequestsTo("ModifyNicknameService").Single().Body));
            Assert.Equal("Annie", Play.Text("Canvas/Personal/Info/Text0"));
            Assert.False(GameObject.Find("Canvas").transform.Find("Personal/Nickname").gameObject.activeSelf);
        }

        [Fact]
        public void EachRankTypeIsListedWithThePlayersOwnPlace()
        {
            Session s = HallPages();
            WebServer.SetResponse("GetGameSortedListService", Rank("3", Bob + "," + Ann));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Rank", "wait 1");
            Assert.Contains("\"sorttype\":3", DESEncrypt.Decrypt(WebServer.RequestsTo("GetGameSortedListService").Single().Body));
            Assert.Equal("Bob", Play.Text("Canvas/Rank/ScrollView/Content/RankItem/TextName"));
            Assert.Equal("自己的排名: 2", Play.Text("Canvas/Rank/ImageBg/TextInfo"));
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
            // The page (Transform.Find makes it, so the code never copies its prefab) with the portrait widgets it names.
            GameObject prefab = GameObject.Find("Canvas").transform.Find("OtherPlayer").gameObject;
            prefab.SetActive(false);
            var values = new OtherPlayerObject();
            foreach (var f in typeof(OtherPlayerObject).GetFields())
                f.SetValue(values, f.FieldType == typeof(Text) ? prefab.transform.Find("V/" + f.Name).gameObject.AddComponent<Text>() : (object)prefab.transform.Find("V/" + f.Name).gameObject);
            prefab.AddComponent<OtherPlayerDlg>().verticalValues = values;
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":9,\"nickname\":\"Bob\",\"meili\":77,\"gamedatas\":[]}"));
            s.Do("tap Canvas/Rank/ScrollView/Content/RankItem RankItem.OnClick_Head", "wait 1");
            Assert.Contains("\"targetuserid\":9", DESEncrypt.Decrypt(WebServer.RequestsTo("QueryUserInfoService").Last().Body));
            var other = Object.FindObjectOfType<OtherPlayerDlg>();
            Assert.Equal("Bob", other.verticalValues.tName.text);
            Assert.Equal("77", other.verticalValues.tMeili.text);
            Assert.Equal("Ann", NetManager.Instance().userData.nickname);
        }

        [Fact]
        public void RecordsPageListsTheGamesPlayed()
        {
            Session s = HallPages();
            // The records page and its item prefab (four player rows) as the scene holds them.
            Transform page = GameObject.Find("Canvas").transform.Find("RecordInfo");
            page.gameObject.SetActive(false);
            GameObject item = Resources.Load<GameObject>("RecordInfoItem");
            item.AddComponent<RecordInfoItem>();
            for (int i = 0; i < 4; i++) item.transform.Find("Rows/Row" + i);
            page.gameObject.AddComponent<RecordInfoDlg>().recordInfoItemPrefab = item;
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\"}"));
            WebServer.SetResponse("GetUserGameRecordService", Play.Ok("[{\"datetime\":1764547200000,\"isfavourite\":false,\"recordid\":12,\"players\":["
                + "{\"userid\":9,\"nickname\":\"Bob\",\"sortnum\":0,\"gold\":10,\"exp\":5,\"score\":30,\"standings\":1,\"isescape\":false,\"iswin\":true,\"reprot\":\"r12\"},"
                + "{\"userid\":7,\"nickname\":\"Ann\",\"sortnum\":1,\"gold\":0,\"exp\":5,\"score\":21,\"standings\":0,\"isescape\":false,\"iswin\":false,\"reprot\":\"r12\"}]}]"));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "tap Canvas/Personal PersonalDlg.OnClick_RecordInfo", "wait 1");
            Assert.Contains("\"page\":1", DESEncrypt.Decrypt(WebServer.RequestsTo("GetUserGameRecordService").Single().Body));
            Transform rows = page.Find("Scroll View/Viewport/Content").GetChild(0).Find("Rows");
            Assert.Equal(new[] { "Bob", "Ann" }, new[] { 0, 1 }.Select(i => rows.GetChild(i).Find("TextName").GetComponent<Text>().text));
            Assert.Equal("21", rows.GetChild(1).Find("TextScore").GetComponent<Text>().text);
            Assert.True(rows.GetChild(1).Find("ImageMe").gameObject.activeSelf);
            Assert.False(rows.GetChild(2).gameObject.activeSelf);
        }
    }
}
