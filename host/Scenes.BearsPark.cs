// The BearsPark scene: Root (found by name by NetRecvMsgBearsPark) with its game control and UI root
// (UI/Canvas/UI), the four seats (their turn flag and countdown, speaker, offline and finished flags
// hidden) and their four map areas, three gold-card slots, the card and map panels (hidden; child 1
// holds their 12 slots), the sprite tables, and the prefabs: the park map with its 16 cells under
// child 0/0 and a resource sprite per cell, the hand-card map with 16 cells, one park-card prefab per
// card type (child 0 the shape, its child 1 the score mark), and the other card prefabs' face (child 0).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildBearsPark()
        {
            var root = new GameObject("Root");
            root.transform.Find("UI/Canvas/UI"); // the UI root: replay panel and result dialog go under it
            var game = root.AddComponent<BearsPark_GameControl>();
            for (int i = 0; i < 4; i++)
            {
                var player = (BearsPark_PlayerControl)Make(Canvas(), "Players/Player" + i, typeof(BearsPark_PlayerControl));
                foreach (GameObject flag in new[] { player.turnFlag, player.timeLabel.gameObject, player.speakIcon, player.offLineFlag, player.flag_cover })
                    flag.SetActive(false);   // the turn seat, a speaker, an offline seat, a finished seat show them
                game.players.Add(player);
                Transform map = root.transform.Find("PlayersMaps/Map" + i);
                map.Find("Maps"); map.Find("Cards");
                game.transform_playersMaps.Add(map);
            }
            for (int i = 0; i < 3; i++) game.transform_golds.Add(Canvas().Find("Golds/Gold" + i));
            // The area a held card may be dragged in (screen points, child 0 the lower corner): the whole screen.
            game.view_touchMarker.Find("TopLeft").position = Vector3.zero;
            game.view_touchMarker.Find("BottomRight").position = new Vector3(Screen.width, Screen.height, 0);
            game.transform_center.Find("C0"); game.transform_center.Find("C1");
            foreach (GameObject view in new[] { game.view_cards, game.view_map })
            {
                view.transform.Find("Title");
                for (int i = 0; i < 12; i++) view.transform.Find("Slots/Slot" + i);
                view.SetActive(false);
            }
            // Each view holds its text, the watch banner its close button too. The exit and give-up alerts, the gold cards'
            // long-press hint, the turn's and the reward's flags, the reward prompt and its four counts, the watch banner's
            // close, the give-up and the guide's skip buttons: hidden until the code shows them.
            foreach (var (part, view) in new (Component, GameObject)[] { (game.toastText, game.toastView), (game.text_helpInfo_goldCard, game.helpINfo_goldCard),
                (game.text_numCard1, game.numCard1), (game.text_numCard2, game.numCard2), (game.text_numCard3, game.numCard3), (game.text_numMap, game.numMap),
                (game.text_watch, game.view_watch), (game.btn_watch_close.transform, game.view_watch) })
                part.transform.SetParent(view.transform, false);
            foreach (GameObject hidden in new[] { game.alert_exit, game.alert_surrender, game.helpINfo_goldCard, game.falg_Resource1, game.falg_Resource2,
                game.toastView, game.numCard1, game.numCard2, game.numCard3, game.numMap, game.btn_watch_close, game.btn_surrenderGame, game.btn_jumpGuid })
                hidden.SetActive(false);
            game.resourceSprites = Blanks<Sprite>(6, "resource");
            game.cardSprites_UI = Blanks<Sprite>(20, "card");
            game.bjxHouseSprites_UI = Blanks<Sprite>(6, "bjx");
            game.xmHouseSprites_UI = Blanks<Sprite>(6, "xm");
            game.gbxHouseSprites_UI = Blanks<Sprite>(6, "gbx");
            game.wwxHouseSprites_UI = Blanks<Sprite>(6, "wwx");
            game.goldSprites_UI = Blanks<Sprite>(40, "gold");
            game.numSprites = Blanks<Sprite>(20, "num");
            game.seatNumSprites = Blanks<Sprite>(4, "seat");

            GameObject map0 = game.Prefab_Map;
            if (map0.GetComponents<BearsPark_MapControl>().Length == 0)
            {
                for (int i = 0; i < 16; i++)
                {
                    // Row by row from the top left, in the order of the map bean's pieces: four cells make the
                    // 2.48 units a map takes on the board (the code places maps 2.48 apart).
                    Transform cell = map0.transform.Find("Board/Cells/Cell" + i);
                    cell.localPosition = new Vector3(i % 4 * 0.62f, -(i / 4) * 0.62f, 0);
                    cell.gameObject.AddComponent<BearsPark_MapPiceControl>().highlightFlag.SetActive(false);   // shown where the held card may lie
                }
                var mapControl = map0.AddComponent<BearsPark_MapControl>();
                for (int i = 0; i < 16; i++) mapControl.theResoucesSpriteRender.Add(map0.transform.Find("Resources/R" + i).gameObject.AddComponent<SpriteRenderer>());
                for (int i = 0; i < 4; i++) mapControl.chooseSides.Add(map0.transform.Find("Sides/S" + i).gameObject);
                foreach (GameObject shown in new System.Collections.Generic.List<GameObject>(mapControl.chooseSides) { mapControl.btn_Sure, mapControl.btn_Cancel })
                    shown.SetActive(false);   // the sides shown as a map is placed, the buttons while it is laid (ShowHelpLight)
            }
            if (game.Prefab_Map_UI.transform.childCount == 0)
                for (int i = 0; i < 16; i++) game.Prefab_Map_UI.transform.Find("Cell" + i).gameObject.SetActive(false);
            foreach (GameObject prefab in new[] { game.Prefab_ScoreCard, game.Prefab_ScoreCard_UI, game.Prefab_GoldCard_UI, game.Prefab_Score, game.Prefab_Card_UI, game.Prefab_ChooseCard, game.Prefab_ChooseMap })
                if (prefab.transform.childCount == 0) prefab.transform.Find("Face");
            for (int i = 0; i < 12; i++)
            {
                GameObject card = Resources.Load<GameObject>("BearsPark/Card" + i);
                card.transform.Find("Shape/Cell"); card.transform.Find("Shape/Score"); // child 0: the shape; its child 1 the score mark
                var control = card.GetComponent<BearsPark_CardControl>();
                control.btn_Sure.SetActive(false); control.btn_Cancel.SetActive(false);   // shown when the held card may be laid; while it is held
                game.Prefab_Cards.Add(card);
            }
            // The map picker's entry: a resource mark per cell (index x - 4y), hidden until a cell has one.
            var chooseMap = game.Prefab_ChooseMap.GetComponent<BearsPark_MapChooseControl>();
            if (chooseMap.theResourcesImage == null || chooseMap.theResourcesImage.Count == 0)
            {
                chooseMap.theResourcesImage = new System.Collections.Generic.List<Image>();
                for (int i = 0; i < 16; i++) chooseMap.theResourcesImage.Add((Image)Hidden(chooseMap.transform, "Resources/R" + i, typeof(Image)));
            }
            // The pickers' entries: the picked mark and the pick button show once the entry is tapped, the count badge for two or more.
            var chooseCard = game.Prefab_ChooseCard.GetComponent<BearsPark_CardChooseControl>();
            foreach (GameObject mark in new[] { chooseCard.choosedBg, chooseCard.chooseBtn, chooseCard.bg_num, chooseMap.choosedBg, chooseMap.chooseBtn })
                mark.SetActive(false);
            // The guide's three pages, read by index (ShowGuidePage, ShowGuideStep(i)), each step hidden until shown:
            // page 0 three steps (the card piles, a card, its pick), page 1 eleven (the hand card, its turns, the
            // rewards, the piles, a card, its pick, the maps, a map, its sides, the side), page 2 four (the hand
            // card, its turn, its place, the confirm).
            AlvaraGuidePages(game.guideView.transform, 3, 11, 4);
        }
    }
}
