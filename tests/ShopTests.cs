// The shop, charging and VIP.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts from a fresh login or room entry and sets the web answers for the services
    /// it checks.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// One good, id 31, priced at 6 stones and 0 gold. Tests copy it with another id or name,
        /// or strip its brackets to use it as a single object.
        /// </summary>
        const string Goods = "[{\"id\":31,\"classid\":1,\"goodsname\":\"海盗帽\",\"goodsdec\":\"\",\"goodstype\":1,\"iconurl\":\"\",\"userurl\":\"\",\"gameurl\":\"\",\"goldnum\":0,\"stonenum\":6,\"canbuy\":true,\"issingle\":true}]";
        /// <summary>
        /// One VIP plan, id 8, costing 30 for 30 days. The tests expect "¥30元" on its button and
        /// vipid 8 with paymoney 30 in its order.
        /// </summary>
        const string Vip = "[{\"id\":8,\"title\":\"月卡\",\"iconurl\":\"\",\"costmoney\":30,\"vipdays\":30,\"iostitle\":\"\",\"iosiconurl\":\"\",\"ioscostmoney\":30,\"iosvipdays\":30,\"iosproductidnew\":\"vip30\"}]";
        /// <summary>
        /// One charge plan, id 2, giving 60 stones for 6. Copies change its id and stone count to
        /// make a second plan.
        /// </summary>
        const string Charges = "[{\"id\":2,\"title\":\"60钻石\",\"iconurl\":\"\",\"costmoney\":6,\"stonenum\":60,\"iostitle\":\"\",\"iosiconurl\":\"\",\"ioscostmoney\":6,\"iosstonenum\":60,\"iosproductidnew\":\"d60\"}]";

        /// <summary>The days of this week (Monday 1 to Sunday 7) up to today: earlier ones signed in, today as given.</summary>
        internal static string Week(int todayStatus)
        {
            // DayOfWeek counts Sunday as 0, so Sunday maps to 7 and every other day keeps its
            // number; on a Wednesday, today is 3.
            int today = System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)System.DateTime.Now.DayOfWeek;
            // Day d rewards d*10 gold. Its status is 1 before today, todayStatus on today and 0
            // afterwards, so on a Wednesday days 1 and 2 are 1, day 3 takes the argument, and days
            // 4 to 7 are 0.
            var days = Enumerable.Range(1, 7).Select(d => "{\"day\":" + d + ",\"darkIcon\":\"\",\"lightIcon\":\"\",\"num\":" + (d * 10) + ",\"description\":\"\",\"status\":" + (d < today ? 1 : d == today ? todayStatus : 0) + ",\"itemClass\":1}");
            // The top-level day is today minus one, which is 2 on a Wednesday. The sign-in test
            // reads it back as the "num2" digit sprite.
            return Play.Ok("{\"week\":0,\"day\":" + (today - 1) + ",\"signstone\":5,\"weekConfig\":[],\"dayConfig\":[" + string.Join(",", days) + "]}");
        }

        /// <summary>
        /// Request bodies are DES-encrypted, so the latest request to the service is decrypted
        /// before its JSON text is matched. Last throws when the service was never called, which
        /// fails the test.
        /// </summary>
        static string Body(string service) { return DESEncrypt.Decrypt(WebServer.RequestsTo(service).Last().Body); }

        [Fact]
        public void ChargeFromTheHallsPersonalPageShowsThePlansOrdersOneUnpaidAndCloses()
        {
            Session s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s);
            // The answer lists the original plan (id 2, 60 stones) followed by a copy with id 3
            // and 300 stones. Item1 therefore shows the copy, and choosing it must send chargeid
            // 3.
            WebServer.SetResponse("GetChargeInfoService", Play.Ok(Charges.TrimEnd(']') + "," + Charges.Trim('[', ']').Replace("\"id\":2", "\"id\":3").Replace("\"stonenum\":60", "\"stonenum\":300") + "]"));
            WebServer.SetResponse("CreatePayOrderService", Play.Ok("\"order-2\""));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Personal", "tap Canvas/Personal PersonalDlg.OnClick_AddDiamond", "wait 1");
            Assert.Equal("300钻石", Play.Text("Canvas/ImageCharge/Image/ChargeItems/Item1/TextDiamond"));
            // The payment client answers unpaid unless told otherwise, so the order is created and
            // the unpaid message is shown.
            s.Do("click Canvas/ImageCharge/Image/ChargeItems/Item1", "click Canvas/ImageTip/ButtonZhifubao", "wait 1");
            Assert.Contains("\"paytype\":1,\"chargeid\":3", Body("CreatePayOrderService"));
            Assert.Contains("支付失败，请重试", Play.Messages());
            s.Do("tap Canvas/ImageCharge ChargeInfoDlg.OnClick_LoginClose");
            // Closing leaves no active charge dialog under the Canvas.
            Assert.Null(GameObject.Find("Canvas/ImageCharge"));
        }

        [Fact]
        public void ShopFromTheHallListsGoodsBuysOneRefusesOneChargesAndShowsTheVipTab()
        {
            Session s = PlatformPlay.LogIn();
            PlatformPlay.IntoHall(s);
            // Two goods come back in this order: id 31, then a copy with id 32 and another name.
            WebServer.SetResponse("GetGoodsListService", Play.Ok(Goods.TrimEnd(']') + "," + Goods.Trim('[', ']').Replace("\"id\":31", "\"id\":32").Replace("海盗帽", "王冠") + "]"));
            s.Do("tap Canvas/HallBottom HallBottomDlg.OnClick_Shop", "wait 1");
            Assert.Equal("Shop", SceneManager.GetActiveScene().name);
            Transform cells = Session.Find("Canvas/Shop/Loop Vertical Scroll Rect/Content").transform;
            // The first two cells hold the names in the order they were served.
            Assert.Equal(new[] { "海盗帽", "王冠" }, new[] { 0, 1 }.Select(i => cells.GetChild(i).Find("textName").GetComponent<UnityEngine.UI.Text>().text));
            WebServer.SetResponse("BuyGoodsService", Play.Ok("\"\""));
            // The path is quoted because the scroll rect's name contains spaces.
            s.Do("tap \"Canvas/Shop/Loop Vertical Scroll Rect/Content/[0]\" SkinInfoItem.OnClick_Buy");
            // The ask dialog shows the good's stone price, 6.
            Assert.Equal("6", Play.Text("Canvas/AskBuy/ImageBG/TextNum"));
            s.Do("tap Canvas/Shop ShopDlg.OnClick_ConfirmAskBuy", "wait 1");
            Assert.Contains("\"goodsid\":31", Body("BuyGoodsService"));
            Assert.Contains("购买成功", Play.Messages());
            // Status 0 with a message is a refusal: the message is shown and the ask dialog is
            // hidden.
            WebServer.SetResponse("BuyGoodsService", "{\"status\":0,\"msg\":\"金币不足\",\"data\":\"\"}");
            s.Do("tap \"Canvas/Shop/Loop Vertical Scroll Rect/Content/[1]\" SkinInfoItem.OnClick_Buy");
            s.Do("tap Canvas/Shop ShopDlg.OnClick_ConfirmAskBuy", "wait 1");
            Assert.Contains("\"goodsid\":32", Body("BuyGoodsService"));
            Assert.Contains("金币不足", Play.Messages());
            // GameObject.Find skips inactive objects, so the hidden dialog is reached through the
            // active Canvas's transform instead.
            Assert.False(GameObject.Find("Canvas").transform.Find("AskBuy").gameObject.activeSelf);

            // The charge plans fill the dialog's slots; a slot's tip pays through the payment stand-in, which answers unpaid.
            WebServer.SetResponse("GetChargeInfoService", Play.Ok(Charges));
            WebServer.SetResponse("CreatePayOrderService", Play.Ok("\"order-1\""));
            s.Do("tap Canvas/Shop ShopDlg.OnClick_AddDiamond", "wait 1");
            const string plans = "Canvas/Shop/ImageCharge/Image/ChargeItems/";
            Assert.Equal("60钻石", Play.Text(plans + "Item0/TextDiamond"));
            Assert.Equal("¥6元", Play.Text(plans + "Item0/Button/Text"));
            // With only one plan served, the second slot stays inactive.
            Assert.False(GameObject.Find("Canvas").transform.Find("Shop/ImageCharge/Image/ChargeItems/Item1").gameObject.activeSelf);
            s.Do("click " + plans + "Item0", "click Canvas/Shop/ImageTip/ButtonZhifubao", "wait 1");
            Assert.Contains("\"paytype\":1,\"chargeid\":2,\"paymoney\":6", Body("CreatePayOrderService"));
            // The order id returned by CreatePayOrderService is handed on to the payment client.
            Assert.Equal("order-1", XLPay.Pay.Orders.Last());
            Assert.Contains("支付失败，请重试", Play.Messages());
            // The next payment succeeds. Clearing the recorded requests lets the count below see
            // only the user-info refresh that follows that success.
            XLPay.Pay.NextResult = XLPay.Pay.PayResult.Success;
            WebServer.TakeRequests();
            WebServer.SetResponse("QueryUserInfoService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1200,\"stone\":63}"));
            // Paying again from the charge dialog succeeds and refreshes user info once, and the
            // answer's stone count of 63 replaces the shop's shown count.
            s.Do("tap Canvas/Shop/ImageCharge ChargeInfoDlg.OnClick_LoginZhifubao", "wait 1");
            Assert.Contains("支付成功", Play.Messages());
            Assert.Single(WebServer.RequestsTo("QueryUserInfoService"));
            Assert.Equal("63", Play.Text("Canvas/Shop/Top/Diamond/TextDiamond"));

            // The VIP tab shows the VIP panel in the shop's place with the plans; its return shows the shop again.
            WebServer.SetResponse("GetVipInfoService", Play.Ok(Vip));
            s.Do("tap Canvas/Shop ShopDlg.OnClick_VIP", "wait 1");
            // The shop is hidden, not unloaded, so the VIP panel's return can show it again.
            Assert.False(GameObject.Find("Canvas").transform.Find("Shop").gameObject.activeSelf);
            Assert.Equal("月卡", Play.Text("Canvas/Support/Image/VIPItems/Plan0/TextTitle"));
            s.Do("tap Canvas/Support SupportDlg.OnClick_Return");
            Assert.True(Session.Find("Canvas/Shop").activeSelf);
            s.Do("tap Canvas/Shop ShopDlg.OnClick_Return", "wait 1");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DailySignInFromTheMainPanelClaimsTodaysRewardOnceOnly()
        {
            Session s = PlatformPlay.LogIn();
            // This uses the same day mapping as Week, so the assertions follow whichever weekday
            // the test runs on.
            int today = System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)System.DateTime.Now.DayOfWeek;
            const string panel = "Canvas/UIRoot/ReUseUI/SignIn";
            WebServer.SetResponse("QuerySignInService", Week(0));
            WebServer.SetResponse("SignInService", Play.Ok("{\"weekIndex\":-1,\"dayInWeek\":" + today + "}"));
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Personal", "tap Canvas/UIRoot/MainPanel/UpPanel/Personal MainUI_PersonalDlg.OnClick_SignIn", "wait 1");
            // On a Wednesday, Week(0) reports day 2, so the digit sprite is "num2".
            Assert.Equal("num" + (today - 1), Session.Find(panel + "/ImageBg/TotalTime/Digit3").GetComponent<UnityEngine.UI.Image>().sprite.name);
            s.Do("click " + panel + "/buttonSignIn", "wait 1");
            Assert.Contains("\"dayInWeek\":" + today, Body("SignInService"));
            // The reward equals today's num from Week, today*10: 30 gold on a Wednesday.
            Assert.Equal("金币：+" + today * 10, Play.Text(panel + "/dayConfirm/Text"));

            // From here the query reports today as signed, so the panel refreshed after the
            // confirm sees that state.
            WebServer.SetResponse("QuerySignInService", Week(1));
            s.Do("click " + panel + "/dayConfirm/Button", "wait 1");
            // Recorded requests are cleared so the checks below see only what the second tap
            // sends: no sign-in request, just the refusal message.
            WebServer.TakeRequests();
            s.Do("click " + panel + "/buttonSignIn", "wait 1");
            Assert.Contains("今天已经签到过了", Play.Messages());
            Assert.Empty(WebServer.RequestsTo("SignInService"));
        }

        [Fact]
        public void NoticesPageListsArticlesAndTheAdStrip()
        {
            Session s = PlatformPlay.LogIn();
            WebServer.SetResponse("GetAds", Play.Ok("[{\"id\":1,\"adContent\":\"新游戏上线\",\"adUrl\":\"http://ads.example/1\",\"adImageUrl\":\"\",\"adType\":1}]"));
            WebServer.SetResponse("GetInfomations", Play.Ok("{\"page\":1,\"total\":1,\"content\":[{\"id\":5,\"infoTitle\":\"周末活动\",\"infoTitleImageUrl\":\"\",\"infoUrl\":\"http://news.example/5\",\"infoOwnerId\":1,\"infoOwner\":\"官方\",\"infoCreateDate\":\"2026-12-01\",\"commentNum\":3,\"infoType\":1,\"gameid\":3}]}"));
            s.Do("tap Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Page Info", "wait 1");
            // Opening the page asks for the first page of articles.
            Assert.Contains("page=1", WebServer.RequestsTo("GetInfomations").Single().ToString());
            // The page's list: the refresh tip, the ad strip, the article, the load-more footer.
            Transform content = Session.Find("Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content").transform;
            Transform ads = content.Find("Ads(Clone)"), row = content.GetComponentInChildren<InfoItemUI>().transform;
            // The list has four children, with the ad strip at index 1 and the article at 2, so
            // the refresh tip comes first and the load-more footer last.
            Assert.Equal((4, 1, 2), (content.childCount, ads.GetSiblingIndex(), row.GetSiblingIndex()));
            Assert.Equal(("周末活动", "官方"), (row.Find("TextName").GetComponent<UnityEngine.UI.Text>().text, row.Find("Detail/Owener").GetComponent<UnityEngine.UI.Text>().text));
            // Each of the five ad slots, Ad0 to Ad4, shows the single ad served.
            Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("新游戏上线", ads.Find("Ad" + i + "/Text").GetComponent<UnityEngine.UI.Text>().text));
            // The footer's load-more text sits outside the ad strip.
            Assert.DoesNotContain("点击加载更多", ads.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
        }

        [Fact]
        public void CompetitionsAreListedAndOneIsJoined()
        {
            Session s = PlatformPlay.LogIn();
            // The sign-up step ends two days from now, in Unix milliseconds, so it is still open
            // when the list is shown.
            long end = System.DateTimeOffset.Now.AddDays(2).ToUnixTimeMilliseconds();
            // Race 4 costs 100 gold and no stones. Its only step, step 1, is the current one, and
            // that step's title is shown as the progress.
            WebServer.SetResponse("GetRaceListService", Play.Ok("[{\"raceinfo\":{\"raceid\":4,\"title\":\"周末赛\",\"gameid\":3,\"state\":0,\"currentstepid\":1,\"signcostgold\":100,\"signcoststone\":0},"
                + "\"racesteps\":[{\"starttime\":0,\"endtime\":" + end + ",\"lasttime\":0,\"racecount\":1,\"raceid\":4,\"stepid\":1,\"steptype\":0,\"title\":\"报名中\"}],"
                + "\"racerewardinfos\":[],\"racerewardplayerinfos\":[],\"raceplayerinfo\":null}]"));
            WebServer.SetResponse("CheckUserInRoomService", Play.Ok("\"\""));
            s.Do("tap " + PlatformPlay.PK + " PKGameDlg.OnClick_Competition", "wait 1");
            const string item = "Canvas/UIRoot/ReUseUI/Competition/Loop Vertical Scroll Rect/Content/CompetitionItem";
            Assert.Equal("周末赛", Play.Text(item + "/title"));
            Assert.Equal("比赛进度：报名中", Play.Text(item + "/process"));
            Assert.Equal("报名参赛", Play.Text(item + "/action"));
            WebServer.SetResponse("SignUpRaceService", Play.Ok("\"\""));
            s.Do("tap \"" + item + "\" CompetitionItem.OnClick_Action");
            // The confirmation quotes the 100-gold fee.
            Assert.Equal("需要花费100金币，确定报名？", Play.Text("Canvas/UIRoot/ReUseUI/Competition/askSignUp/TextContent"));
            s.Do("tap Canvas/UIRoot/ReUseUI/Competition CompetitionDlg.OnClick_AskSignUpDlgConfirm", "wait 1");
            // The fee, charged in gold only, is sent with costtype 1.
            Assert.Contains("\"raceid\":4,\"costtype\":1", Body("SignUpRaceService"));
        }

        [Fact]
        public void VipPlansAreShownAndTheirPurchaseIsAnsweredUnpaid()
        {
            Session s = PlatformPlay.LogIn();
            WebServer.SetResponse("GetVipInfoService", Play.Ok(Vip));
            WebServer.SetResponse("CreateVipPayOrderService", Play.Ok("\"vip-order\""));
            // The support page is reached from the all-games page, which the PK panel's more
            // button opens.
            s.Do("tap " + PlatformPlay.PK + " PKGameDlg.OnClick_GetMore", "tap Canvas/UIRoot/ReUseUI/AllGame AllGameDlg.OnClick_Support", "wait 1");
            Assert.Equal("月卡", Play.Text("Canvas/UIRoot/ReUseUI/Support/Image/VIPItems/Plan0/TextTitle"));
            Assert.Equal("¥30元", Play.Text("Canvas/UIRoot/ReUseUI/Support/Image/VIPItems/Plan0/Button/Text"));
            // The argument 0 picks the first plan, so the order carries its vipid 8 and price 30,
            // with paytype 1.
            s.Do("tap Canvas/UIRoot/ReUseUI/Support SupportDlg.OnClick_AliPay 0", "wait 1");
            Assert.Contains("\"paytype\":1,\"vipid\":8,\"paymoney\":30", Body("CreateVipPayOrderService"));
            Assert.Equal("vip-order", XLPay.Pay.Orders.Last());
            Assert.Contains("支付失败，请重试", Play.Messages());
            s.Do("tap Canvas/UIRoot/ReUseUI/Support SupportDlg.OnClick_Return");
            // Returning from the support page shows the all-games page again.
            Assert.True(Session.Find("Canvas/UIRoot/ReUseUI/AllGame").activeSelf);
        }
    
        [Fact]
        public void TooLittleGoldToBeReadyLeadsToTheGemExchange()
        {
            Session s = HallTests.InRoom11();
            Transform exchange = GameObject.Find("Canvas").transform.Find("Personal/StoneExchangeGoldDlg");
            // Status 2 carries the gold the room needs, and the dialog quotes that 1500.
            WebServer.SetResponse("ReadyService", "{\"status\":2,\"msg\":\"金币不足\",\"data\":{\"needgold\":1500}}");
            s.Do("tap Canvas/Room RoomDlg.OnClick_Ready", "wait 1");
            Assert.Equal("此房间需要拥有<color=#0098d7ff>1500</color>金币才能游戏", Play.Text("Canvas/NotEnoughGold/textNeed"));
            // Recharging opens the exchange on the personal page, which the room hides until the player goes there.
            s.Do("tap Canvas/NotEnoughGold NotEnoughGoldDlg.OnClick_Recharge");
            // The exchange is activated on the Personal page, which stays inactive while the room
            // is shown. The exchange is therefore active itself but not in the hierarchy.
            Assert.True(exchange.gameObject.activeSelf);
            Assert.False(exchange.gameObject.activeInHierarchy);
            s.Do("tap Canvas/Room RoomDlg.OnClick_Return", "tap Canvas/HallBottom HallBottomDlg.OnClick_Personal");
            Assert.True(exchange.gameObject.activeInHierarchy);
            const string dlg = "Canvas/Personal/StoneExchangeGoldDlg";
            // An exchange of five stones is refused with the not-enough-gems message, before any
            // exchange answer has been set.
            s.Do("type " + dlg + "/InputField 5", "tap " + dlg + " StoneExchangeGoldDlg.OnClick_Exchange");
            Assert.Contains("宝石不足", Play.Messages());
            WebServer.SetResponse("StoneToGoldExchangeService", Play.Ok("{\"userid\":7,\"nickname\":\"Ann\",\"gold\":1400,\"stone\":1}"));
            s.Do("type " + dlg + "/InputField 2");
            // Two stones show 200 gold, which is 100 gold per stone.
            Assert.Equal("200", Play.Text(dlg + "/TextGold"));
            s.Do("tap " + dlg + " StoneExchangeGoldDlg.OnClick_Exchange", "wait 1");
            Assert.Contains("\"stonenum\":2", Body("StoneToGoldExchangeService"));
            Assert.Contains("兑换成功", Play.Messages());
            // The personal page shows the gold from the exchange answer, 1400.
            Assert.Equal("1400", Play.Text("Canvas/Personal/Info/Text3"));
        }

        [Fact]
        public void RoomCardsAreBoughtFromTheRoom()
        {
            Session s = HallTests.InRoom11();
            // Stripping the brackets turns the good into a single object; as card 40 it costs 10
            // gold.
            WebServer.SetResponse("GetGameCardInfoService", Play.Ok(Goods.Trim('[', ']').Replace("\"id\":31", "\"id\":40").Replace("\"goldnum\":0", "\"goldnum\":10")));
            s.Do("tap Canvas/Room RoomDlg.OnClick_RoomCard", "wait 1");
            Assert.Equal("价格：10金币", Play.Text("Canvas/BuyRoomCard/textDetail"));
            // A quantity of zero is refused with a message.
            s.Do("type Canvas/BuyRoomCard/inputField 0", "tap Canvas/BuyRoomCard BuyRoomCardDlg.OnClick_Buy");
            Assert.Contains("输入的局卡数量需要大于0！", Play.Messages());
            WebServer.SetResponse("BuyGoodsService", Play.Ok("\"\""));
            WebServer.SetResponse("GetMyGameCardNumService", Play.Ok("{\"userid\":7,\"num\":3}"));
            // Refresh recomputes the cost: 3 cards at 10 gold each is 30.
            s.Do("type Canvas/BuyRoomCard/inputField 3", "tap Canvas/BuyRoomCard BuyRoomCardDlg.Refresh");
            Assert.Equal("需要消耗的金币：30\u0003", Play.Text("Canvas/BuyRoomCard/textGold"));
            s.Do("tap Canvas/BuyRoomCard BuyRoomCardDlg.OnClick_Buy", "wait 1");
            Assert.Contains("\"goodsid\":40,\"goodsnum\":3", Body("BuyGoodsService"));
            Assert.Contains("购买成功", Play.Messages());
            // The card count comes from the num of 3 in GetMyGameCardNumService's answer.
            Assert.Equal("x3", Play.Text("Canvas/Room/textRoomCardNum"));
        }

        [Fact]
        public void NotEnoughGoldsAdAsksOnlyTheServerAndItsFreeGoldIsShownAsAReward()
        {
            Session s = HallTests.InRoom11();
            GameObject dlg = GameObject.Find("Canvas").transform.Find("NotEnoughGold").gameObject;
            // The free-gold counter comes back as 2 against a limit of 3, and the button then
            // reads "(2)".
            WebServer.SetResponse("AdGetCount", Play.Ok("{\"stonecountlimit\":1,\"stonecount\":0,\"standingscountlimit\":1,\"standingscount\":0,\"freegoldcountlimit\":3,\"freegoldcount\":2}"));
            WebServer.SetResponse("ReadyService", "{\"status\":2,\"msg\":\"金币不足\",\"data\":{\"needgold\":1500}}");
            s.Do("tap Canvas/Room RoomDlg.OnClick_Ready", "wait 1");
            Assert.Equal("(2)免费领取", Play.Text("Canvas/NotEnoughGold/textGetFree"));
            // No ad plays (the code has no ad player): the ad button only asks the server, whose answer does nothing.
            WebServer.SetResponse("AdCanGetGold", Play.Ok("{\"gold\":100}"));
            // The ad button sends one AdCanGetGold request and closes the dialog; the answer's 100
            // gold brings up no reward panel.
            s.Do("tap Canvas/NotEnoughGold NotEnoughGoldDlg.OnClick_PlayAd", "wait 1");
            Assert.Single(WebServer.RequestsTo("AdCanGetGold"));
            Assert.False(dlg.activeSelf);
            Assert.Null(GameObject.Find("Canvas/AdReward"));
            WebServer.SetResponse("GetFreeGold", Play.Ok("{\"gold\":200}"));
            // Tapping Ready again reopens the dialog, and taking the free gold shows the reward
            // panel with the answer's 200.
            s.Do("tap Canvas/Room RoomDlg.OnClick_Ready", "wait 1", "tap Canvas/NotEnoughGold NotEnoughGoldDlg.OnClick_GetFree", "wait 1");
            Assert.Equal("金币：+200", Play.Text("Canvas/AdReward/gold"));
            Assert.True(Session.Find("Canvas/AdReward/goGold").activeSelf);
        }
}
}
