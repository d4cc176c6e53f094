// Platform: what the Login scene's main panel and the Shop scene hold beyond their root objects:
// the dialogs the code shows when needed (login, all games, VIP, sign-in, competitions, charge;
// hidden in the scene), the lists' cell prefabs with their item script, the game rows' five styles,
// the ad strip's cells and the dialog prefabs' scripts.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The text colours of the game rows' five styles (scene data the code does not hold: chosen).</summary>
        static readonly string[] RowColors = { "8a5a2b", "2b6a8a", "6a2b8a", "2b8a4a", "8a2b2b" };

        /// <summary>The Login scene's reused dialogs and main panel pages, below UIRoot.</summary>
        static void BuildMain(Transform root)
        {
            // Shown by UIRootManager.CreatLogin and PKGameDlg.OnClick_GetMore; hidden until then,
            // so the scene loaded again after a login shows the main panel.
            root.Find("ReUseUI/Login").gameObject.SetActive(false);
            Transform allGame = Hidden(root, "ReUseUI/AllGame", typeof(AllGameDlg)).transform;
            allGame.Find("Loop Vertical Scroll Rect").GetComponent<LoopVerticalScrollRect>().prefabSource.prefabName = GameRow("AllGameItem").name;
            VipPanel(root.Find("ReUseUI/Support"));
            Set(root.Find("MainPanel/UpPanel/Encyclopedia").GetComponent<EncyclopediaDlg>(), "gameItemPrefab", GameRow("EncyclopediaItem").gameObject);
            // The daily sign-in panel: the four digits of the total, the digits' sprites 0 to 9, and
            // each reward kind's two icons (dark, light) and its pop-up icon.
            Transform signIn = root.Find("ReUseUI/SignIn");
            signIn.gameObject.SetActive(false);
            for (int i = 0; i < 4; i++) signIn.Find("ImageBg/TotalTime/Digit" + i).GetComponent<Image>();
            var signInDlg = signIn.gameObject.AddComponent<SignInDlg>();
            Set(signInDlg, "signNums", Blanks<Sprite>(10, "num"));
            foreach (string icons in new[] { "golds", "jukas", "meilis" }) Set(signInDlg, icons, Blanks<Sprite>(2, icons));
            Set(signInDlg, "rewards", Blanks<Sprite>(3, "rewards"));
            // The competitions panel (PKGameDlg.ShowCompetitionDlg) and the recommended records (PKGameDlg.OnClick_Record).
            CompetitionPanel(root, "ReUseUI/Competition");
            RecordsPage(root, "ReUseUI/RecommendRecord");
            var manager = root.GetComponent<UIRootManager>();
            // The details dialog's five stars, named 1 to 5 as GameDetailsDlg reads them, and its like and dislike buttons' two sprites (off, on).
            var details = manager.prefabGameDetailsDlg.GetComponent<GameDetailsDlg>();
            Transform stars = details.transform.Find("starYellowRoot");
            for (int i = 1; i <= 5; i++) stars.Find(i.ToString());
            Set(details, "starYellowRoot", stars);
            Set(details, "recommendImage", Blanks<Sprite>(2, "recommend"));
            Set(details, "notRecommendImage", Blanks<Sprite>(2, "notRecommend"));
            // The title list's prefab and its rows.
            Cells(manager.prefabSetTitle.GetComponent<SetTitleDlg>().transform.Find("ImageBG/Loop Vertical Scroll Rect"), "SetTitleItem", typeof(SetTitleItem));
            manager.prefabNickNameChange.GetComponent<NicknameChangeDlg>();
            // The friends page (shown when the chats arrive), and the list and chat prefabs it opens beside it, with their rows.
            Set(Hidden(root, "ReUseUI/Friend", typeof(FriendDlg)), "friendItemPrefab", FriendRow());
            Set(Resources.Load<GameObject>("Prefabs/UI/FriendList").GetComponent<FriendListDlg>(), "friendItemPrefab", FriendRow());
            var chat = Resources.Load<GameObject>("Prefabs/UI/FriendChat").GetComponent<FriendChatDlg>();
            chat.transform.Find("InputField").GetComponent<InputField>();
            GameObject line = Resources.Load<GameObject>("FriendChatItem");
            foreach (string text in new[] { "TextName", "TextLine" }) line.transform.Find(text).GetComponent<Text>();
            Set(chat, "chatItemPrefab", line);
            SceneData.Lacks(root.Find("ReUseUI"), "FriendList(Clone)", "FriendChat(Clone)");
            // The main panel has no family page (WebManager looks it up before the friends page).
            SceneData.Lacks(root.Find("MainPanel/UpPanel"), "Gang");
            // The Info page's list (InfoDlg.m_view) on its ScrollRect, with its four item prefabs kept under it: the pull-to-refresh
            // tip, the ad strip with five cells (its copy, "Ads(Clone)", is what WebManager and InfoDlg find), the news row and the load-more footer.
            var list = (SuperScrollView.LoopListView2)Make(root, "MainPanel/UpPanel/Info/ScrollRect", typeof(SuperScrollView.LoopListView2));
            Transform ads = list.transform.Find("Ads");
            SceneData.Lacks(ads.gameObject, typeof(SuperScrollView.ListItem11));   // the strip is no load-more footer (InfoDlg asks it for one)
            for (int i = 0; i < 5; i++) ads.Find("Ad" + i).gameObject.AddComponent<MyUGUIEnhanceItem>().transform.Find("Text").GetComponent<Text>();
            foreach (var item in new[] { ("ItemPrefab0", typeof(SuperScrollView.ListItem0)), ("Ads", typeof(AdsScrollView)), ("ListItemUI", typeof(InfoItemUI)), ("ItemPrefab1", typeof(SuperScrollView.ListItem11)) })
            {
                GameObject prefab = list.transform.Find(item.Item1).gameObject;
                prefab.SetActive(false);
                prefab.GetComponent(item.Item2);
                prefab.GetComponent<SuperScrollView.LoopListViewItem2>();
                list.mItemPrefabDataList.Add(new SuperScrollView.ItemPrefabConfData { mItemPrefab = prefab });
            }
            SceneData.Lacks(list.transform.Find("Viewport/Content"), "Ads(Clone)");
            Set(root.Find("MainPanel/UpPanel/Info").GetComponent<InfoDlg>(), "m_view", list);
        }

        /// <summary>The competitions panel, hidden until its button: its rows' backgrounds (three, chosen) and cells, and, hidden
        /// until a row's buttons, the schedule with its group cells, the detail with the result's three winner rows, and the sign-up question.</summary>
        static void CompetitionPanel(Transform parent, string path)
        {
            Transform competition = parent.Find(path);
            Cells(competition.Find("Loop Vertical Scroll Rect"), "CompetitionItem", typeof(CompetitionItem));
            var schedule = Hidden(competition, "Schedule", typeof(CompetitionSubScheduleDlg));
            Cells(schedule.transform.Find("Loop Vertical Scroll Rect"), "CompetitionSubScheduleItem", typeof(CompetitionSubScheduleItem));
            var detail = Hidden(competition, "Detail Scroll View", typeof(CompetitionSubDetailDlg));
            Transform result = detail.transform.Find("result");
            for (int i = 1; i <= 3; i++) Set(detail, "player" + i, result.Find("ImageBg/Player" + i));
            competition.Find("askSignUp").gameObject.SetActive(false);
            var dlg = (CompetitionDlg)Hidden(parent, path, typeof(CompetitionDlg));
            dlg.sprItemBg = Blanks<Sprite>(3, "CompetitionItemBg");
            Set(dlg, "schedule", schedule.gameObject);
            Set(dlg, "detail", detail.gameObject);
            Set(dlg, "askSignUp", competition.Find("askSignUp").gameObject);
        }

        /// <summary>The recommended records page, hidden until its button, and its row prefab: the record's texts on a button.</summary>
        static void RecordsPage(Transform parent, string path)
        {
            GameObject row = Resources.Load<GameObject>("RecommendRecordItem");
            row.GetComponent<Button>();
            foreach (string text in new[] { "TextTitle", "TextGame", "TextPlay", "TextSupport", "TextComment" }) row.transform.Find(text).GetComponent<Text>();
            Set(Hidden(parent, path, typeof(RecommendRecordDlg)), "recordItemPrefab", row);
        }

        /// <summary>A friend's row prefab: its name, its head's avatar, a button.</summary>
        static GameObject FriendRow()
        {
            GameObject row = Resources.Load<GameObject>("FriendItem");
            row.GetComponent<Button>();
            row.GetComponent<AsyncImageDownload>();
            row.transform.Find("TextName").GetComponent<Text>();
            row.transform.Find("Head/Avatar").GetComponent<RectangleImage>();
            return row;
        }

        /// <summary>A game row prefab (GameItem) with the five styles' art and colours, and five stars named 1 to 5.</summary>
        static GameItem GameRow(string name)
        {
            var item = Resources.Load<GameObject>(name).GetComponent<GameItem>();
            foreach (string art in new[] { "backgrounds", "shadows", "locks" }) Set(item, art, Blanks<Sprite>(5, name + "_" + art));
            Set(item, "colors", RowColors);
            Set(item, "onlineTextColors", RowColors);
            for (int i = 1; i <= 5; i++) item.transform.Find("StarYellowRoot/" + i);
            return item;
        }

        /// <summary>The Shop scene: the shop with its goods cells and charge dialog, the buy prompt and the VIP panel.</summary>
        static void BuildShop()
        {
            Transform canvas = Canvas();
            Cells(canvas.Find("Shop/Loop Vertical Scroll Rect"), "SkinInfoItem", typeof(SkinInfoItem));
            canvas.Find("AskBuy").gameObject.SetActive(false);
            ChargePlans(canvas.Find("Shop/ImageCharge"));
            Hidden(canvas, "Shop/ImageCharge", typeof(ChargeInfoDlg));
            VipPanel(canvas.Find("Support"));
            // The balance RefreshDiamond writes is the one the top bar shows.
            Set(Make(canvas, "Shop", typeof(ShopDlg)), "TextDiamond", canvas.Find("Shop/Top/Diamond/TextDiamond").GetComponent<Text>());
            // The shop's canvas holds neither the main panel's UIRoot nor the hall's personal page, which the code looks up first.
            SceneData.Lacks(canvas, "UIRoot", "Personal");
        }

        /// <summary>The charge dialog's plan slots (six: a count the code does not fix), each a button with its texts.</summary>
        static void ChargePlans(Transform charge)
        {
            for (int i = 0; i < 6; i++) charge.Find("Image/ChargeItems/Item" + i).GetComponent<Button>();
        }

        /// <summary>The VIP panel, hidden until a VIP button shows it, with its plans' slots (three: a count the code does not fix).</summary>
        static void VipPanel(Transform support)
        {
            support.gameObject.SetActive(false);
            for (int i = 0; i < 3; i++) support.Find("Image/VIPItems/Plan" + i);
            support.gameObject.AddComponent<SupportDlg>();
        }
    }
}
