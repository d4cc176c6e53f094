// The Hall scene's pages and dialogs, as the scene and its prefabs hold them: the bottom bar's
// pages (the room list, ranks, the personal page), the pages opened from them (achievements,
// records, titles, sign-in, another player's page), the room panel's sub-dialogs (chat, invite,
// watchers, gifts, room cards), the gold dialogs and the loudspeaker dialog. Each starts hidden
// where the code shows it.
using System;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void HallPages(Transform canvas)
        {
            Cells(canvas.Find("Hall/scrollView"), "RoomItem", typeof(RoomItem));
            // The password prompt (RoomItem shows it): its field shows what is typed in its label, which HallDlg reads.
            Transform ask = canvas.Find("Hall/AskInputPwd/ImageBG/InputField");
            ask.GetComponent<InputField>().textComponent = ask.Find("Text").GetComponent<Text>();
            canvas.Find("Hall/AskInputPwd").gameObject.SetActive(false);
            // HallBottomDlg.pages is indexed by HallPageEnum: main 0, rank 2, personal 4.
            var rank = (RankDlg)Hidden(canvas, "Rank", typeof(RankDlg));
            rank.btns = new[] { "Meili", "Score", "Power" }.Select(b => rank.transform.Find("Buttons/" + b).gameObject).ToArray();
            rank.sprCup = Blanks<Sprite>(3, "cup");
            Cells(rank.transform.Find("ScrollView"), "RankItem", typeof(RankItem));
            var personal = Hidden(canvas, "Personal", typeof(PersonalDlg));
            Set(personal, "userData", Enumerable.Range(0, 12).Select(i => personal.transform.Find("Info/Text" + i).gameObject.AddComponent<Text>()).ToArray());
            Hidden(personal.transform, "ChangeHead", typeof(AvatarChangeDlg));
            personal.transform.Find("Nickname/ImageBG/InputField").GetComponent<InputField>();
            personal.transform.Find("Nickname").gameObject.SetActive(false);
            var exchange = (StoneExchangeGoldDlg)Hidden(personal.transform, "StoneExchangeGoldDlg", typeof(StoneExchangeGoldDlg));
            UnityEventTools.AddPersistentListener(exchange.transform.Find("InputField").GetComponent<InputField>().onValueChanged, exchange.OnValueChanged_Stone);
            Set(canvas.Find("HallBottom").GetComponent<HallBottomDlg>(), "pages", new[] { canvas.Find("Hall"), null, rank.transform, null, personal.transform });

            Cells(Hidden(canvas, "Achievement", typeof(AchievementDlg)).transform.Find("ImageBg/Loop Vertical Scroll Rect"), "AchievementItem", typeof(AchievementItem));
            Cells(Hidden(canvas, "TitleOption", typeof(TitleDlg)).transform.Find("Loop Vertical Scroll Rect"), "TitleItem", typeof(TitleItem));
            // The records page's item prefab: a row for each of up to four players.
            GameObject item = Resources.Load<GameObject>("RecordInfoItem");
            item.GetComponent<RecordInfoItem>();
            for (int i = 0; i < 4; i++) item.transform.Find("Rows/Row" + i);
            var records = (RecordInfoDlg)Hidden(canvas, "RecordInfo", typeof(RecordInfoDlg));
            Set(records, "recordInfoItemPrefab", item);
            foreach (string dlg in new[] { "Share", "askDlg", "onListDlg" }) records.transform.Find(dlg).gameObject.SetActive(false);
            // The personal page's sign-in: the four digits of the total and the art read by index.
            var sign = Hidden(personal.transform, "SignIn", typeof(SignInDlg));
            for (int i = 0; i < 4; i++) sign.transform.Find("ImageBg/TotalTime/Digit" + i);
            Set(sign, "signNums", Blanks<Sprite>(10, "num"));
            foreach (string art in new[] { "golds", "jukas", "meilis", "rewards" }) Set(sign, art, Blanks<Sprite>(3, art));

            // Another player's page, its prefab's copy (Transform.Find would make a blank one): the widgets of each orientation.
            var other = (OtherPlayerDlg)Hidden(canvas, "OtherPlayer", typeof(OtherPlayerDlg));
            foreach (string side in new[] { "vertical", "horizontal" })
            {
                var values = new OtherPlayerObject();
                foreach (var f in typeof(OtherPlayerObject).GetFields())
                {
                    GameObject go = other.transform.Find(side + "/" + f.Name).gameObject;
                    f.SetValue(values, f.FieldType == typeof(Text) ? go.AddComponent<Text>() : (object)go);
                }
                typeof(OtherPlayerDlg).GetField(side + "Values").SetValue(other, values);
            }
            foreach (string list in new[] { "ImageVBg/ImageScrollView", "ImageHBg/ImageInfo" })
                Cells(other.transform.Find(list + "/Loop Vertical Scroll Rect"), "OtherPlayerItem", typeof(OtherPlayerItem));

            // The create-room dialog: each option list's buttons and, last, one that is not an option.
            var create = Hidden(canvas, "CreateRoom", typeof(CreateRoomDlg));
            foreach (var list in new[] { ("goRoomMode", 2), ("goGameMode", 6), ("goBountyMode", 3), ("goNum", 9), ("goTime", 4) })
                for (int i = 0; i <= list.Item2; i++) create.transform.Find(list.Item1 + "/" + (i < list.Item2 ? "Option" + i : "End"));
            Set(create, "inputName", create.transform.Find("ImageBG/subRoot/InputFieldRoomName").GetComponent<InputField>());
            Set(create, "inputPWD", create.transform.Find("ImageBG/subRoot/InputFieldRoomPwd").GetComponent<InputField>());
            // The charge dialog's prefab, which CommonFunc.ShowChargeDlg copies onto the canvas (the scene holds none).
            GameObject charge = Resources.Load<GameObject>("Prefabs/UI/ImageCharge");
            ChargePlans(charge.transform);
            charge.GetComponent<ChargeInfoDlg>();
            SceneData.Lacks(canvas, "ImageCharge");
            Hidden(canvas, "NotEnoughGold", typeof(NotEnoughGoldDlg));
            Hidden(canvas, "BuyRoomCard", typeof(BuyRoomCardDlg));
            Hidden(canvas, "AssetBundleSync", typeof(AssetBundleSyncDlg));
            // The loudspeaker dialog (HallDlg.OnClick_ImageTrump).
            NoticeList((NotificationDlg)Hidden(canvas, "NotificationDlg", typeof(NotificationDlg)));
            // The Hall's VIP, recommended records and competitions pages (HallDlg.OnClick_Support, OnClick_RecommendRecord, OnClick_Competition).
            VipPanel(canvas.Find("Support"));
            RecordsPage(canvas, "RecommendRecord");
            CompetitionPanel(canvas, "Competition");
        }

        /// <summary>The loudspeaker dialog's list: its row template is Content's first child, which
        /// NotificationDlg.OnClick_Text counts past.</summary>
        internal static void NoticeList(NotificationDlg notice)
        {
            var lines = (SuperScrollView.LoopListView2)Make(notice.transform, "ScrollView", typeof(SuperScrollView.LoopListView2));
            GameObject row = lines.transform.Find("Viewport/Content/NotificationItem").gameObject;
            row.GetComponent<SuperScrollView.LoopListViewItem2>();
            row.GetComponent<ContentSizeFitter>();
            lines.mItemPrefabDataList.Add(new SuperScrollView.ItemPrefabConfData { mItemPrefab = row });
            Set(notice, "m_view", lines);
        }

        /// <summary>The room panel's sub-dialogs, hidden until its buttons.</summary>
        static void RoomDialogs(Transform room)
        {
            // A room's chat has no replay comment view; its channels' lists, the room's shown first.
            var chat = Hidden(room, "Chat", typeof(ChatDlg));
            Set(chat, "goCommentScrollView", null);
            foreach (var view in new[] { ("goRoomScrollView", ""), ("goGangScrollView", " Gang"), ("goTrumpetScrollView", " trumpet") })
            {
                GameObject list = chat.transform.Find("ImageBg/Scroll View" + view.Item2).gameObject;
                Set(chat, view.Item1, list);
                list.SetActive(view.Item2 == "");
            }
            var watch = (WatchSubDlg)Hidden(room, "Watch", typeof(WatchSubDlg));
            watch.giftObject = Enumerable.Range(0, 5).Select(i => watch.transform.Find("Looker" + i).gameObject).ToArray();
            foreach (GameObject slot in watch.giftObject) slot.SetActive(false);
            // The player panel stays live: a seat's touch finds it with GameObject.Find.
            GiftSlots(Make(room, "ImageGift", typeof(GiftDlg)).transform);
            // The invite dialog's prefab: its two tabs and the list's cells.
            GameObject invite = Resources.Load<GameObject>("InviteSubDlg");
            invite.GetComponent<InviteSubDlg>();
            var tabs = invite.transform.Find("Info/ToggleGroup").GetComponent<ToggleGroup>();
            foreach (string tab in new[] { "Friends", "Recent" }) invite.transform.Find("Info/ToggleGroup/" + tab).GetComponent<Toggle>().group = tabs;
            tabs.transform.Find("Friends").GetComponent<Toggle>().isOn = true;
            Cells(invite.transform.Find("Info/ScrollView"), "InvitePlayerItemUI", typeof(InvitePlayerItemUI));
            Set(room.GetComponent<RoomDlg>(), "invitePrefab", invite);
        }

        /// <summary>The gift dialog's content, the room's and the in-game prefab's (GiftDlg.Refresh): the top bar's name and
        /// kick tip, and six gift slots, each with its button (a sent gift flies from it), price and price icon.</summary>
        internal static void GiftSlots(Transform gift)
        {
            gift.Find("BoomGiftInfo/ImageTop/ButtonName/TextName").GetComponent<Text>();
            gift.Find("BoomGiftInfo/ImageTop/TextTip").GetComponent<Text>();
            for (int i = 0; i < 6; i++)
            {
                Transform slot = gift.Find("BoomGiftInfo/ImageGiftInfos/Gift" + i);
                slot.Find("Button" + i);
                slot.Find("TextPrice").GetComponent<Text>();
                slot.Find("ImagePriceIcon").GetComponent<Image>();
            }
        }

        /// <summary>The Login scene's match dialog and download progress dialog.</summary>
        static void UIRootDialogs(Transform root)
        {
            var match = Hidden(root, "ReUseUI/Match", typeof(MatchGameDlg));
            Set(match, "sprAnim", Blanks<Sprite>(4, "match"));
            // The matched players' head slots, each with its icon (six: a count the code does not fix).
            for (int i = 0; i < 6; i++) match.transform.Find("goHead/Head" + i + "/Icon").GetComponent<RectangleImage>();
            Cells(match.transform.Find("scrollView"), "ChooseGameItem", typeof(ChooseGameItem));
            Hidden(root, "PopWindow/AssetBundleSync", typeof(AssetBundleSyncDlg));
        }

        /// <summary>The list's cell prefab NAME, carrying the cell's script.</summary>
        static void Cells(Transform list, string name, Type script)
        {
            Resources.Load<GameObject>(name).GetComponent(script);
            list.GetComponent<LoopVerticalScrollRect>().prefabSource.prefabName = name;
        }
    }
}
