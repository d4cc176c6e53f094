// The CatanIsland scene: Root (found by name by NetRecvMsgCatan) with its GameControl, and what the
// editor would have set under it: its UI canvas; four seats; the 19 tiles, 54 building spots and 72 road slots with
// their highlight tags (hidden until lit) in the child order MapPropertys documents; the prefab and
// sprite tables; the guide's seven tips; the stock counters' starting texts; the bank trade and resource picking
// dialogs' buttons and counts; the panels and turn buttons hidden until a turn shows them, the rob toast, the two
// flags and the toast until the code shows them, the prompt's text inside its panel; the audio player's
// sounds. The stand-in runs Awake as the component is added (an
// inactive Root would make the views' back-references to GameControl recurse), so InitGame, which
// Awake calls to link the board, runs again once the board is there.
using UnityEngine;
using UnityEngine.UI;
using CatanIsland;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildCatanIsland()
        {
            var root = new GameObject("Root");
            root.transform.Find("Canvas"); // the UI canvas: replay panel and result dialog go under it
            var game = root.AddComponent<GameControl>();
            // The four seats in the screen's corners, where gifts fly to and from their head icons.
            for (int i = 0; i < 4; i++) Make(game.PlayersLayer, "Player" + i, typeof(CatanPlayerControl)).transform.localPosition = SeatCorner(i);
            for (int i = 0; i < 19; i++)
            {
                // Each spot's highlight tag, as the game pairs them (GameControl sets the same at its start).
                Component tag = Make(game.ResourcesTagLayer, "Tag" + i, typeof(ChooseTagControl));
                tag.gameObject.SetActive(false);
                Set(Make(game.ResourcesLayer, "Pice" + i, typeof(PiceCoontrol)), "HightlightTagControl", tag);
                game.NumsLayer.Find("Num" + i);
            }
            for (int i = 0; i < 54; i++)
            {
                Component tag = Make(game.BuildsTagLayer, "Tag" + i, typeof(ChooseTagControl));
                tag.gameObject.SetActive(false);
                var build = (BuildControl)Make(game.BuildsLayer, "Build" + i, typeof(BuildControl));
                build.index = i;
                Set(build, "HightlightTagControl", tag);
            }
            for (int i = 0; i < 72; i++)
            {
                Component tag = Make(game.RoadsTagLayer, "Tag" + i, typeof(ChooseTagControl));
                tag.gameObject.SetActive(false);
                Set(Make(game.RoadsLayer, "Road" + i, typeof(RoadControl)), "HightlightTagControl", tag);
            }
            game.Prefabs_Resource = CatanPrefabs(6, "Resource");
            game.Prefabs_Num = CatanPrefabs(10, "Num");
            game.Prefabs_Road = CatanPrefabs(4, "Road");
            game.Prefabs_Build1 = CatanPrefabs(4, "Village");
            game.Prefabs_Build2 = CatanPrefabs(4, "City");
            game.Prefabs_UIResource = CatanPrefabs(5, "UIResource");
            game.countNums = Blanks<Sprite>(10, "count");
            game.timeNums = Blanks<Sprite>(10, "time");
            game.CardImgs = Blanks<Sprite>(9, "card");   // one face per card kind (1-9)
            for (int i = 0; i < 7; i++) game.guideView.transform.Find("Tip" + i).gameObject.SetActive(false);   // the guide's tips, read by index
            // The bank trade: the bank's five resources and the player's own five (wood, brick, sheep, rice, stone), each own one with
            // its count's digits (child 0) and text (child 1), as the pay preview img_own; the rate icons of ports 1-6, and the 4:1 last.
            // The picking dialog: its five resources, each with its picked count.
            ViewBuyResourceControl buy = game.buyResourceControl;
            ViewChooseResourcesControl choose = game.chooseResourceControl;
            GameObject Art(Transform dialog, string path, Sprite art) { var image = (Image)Make(dialog, path, typeof(Image)); image.sprite = art; return image.gameObject; }
            foreach (string r in new[] { "Wood", "Brick", "Sheep", "Rice", "Stone" })
            {
                var art = new Sprite { name = r };
                buy.Btns.Add(Art(buy.transform, "Btns/" + r, art));
                buy.Btn_Copys.Add(CountHolder(Art(buy.transform, "Btn_Copys/" + r, art).transform));
                choose.Btns.Add(Art(choose.transform, "Btns/" + r, art));
                choose.chooseNumLabels.Add((Text)Make(choose.transform, "Btns/" + r + "/Num", typeof(Text)));
            }
            CountHolder(buy.img_own.transform);
            for (int i = 0; i < 7; i++) buy.chooseIcons.Add(buy.transform.Find(i < 6 ? "Rates/Port" + (i + 1) : "Rates/FourToOne").gameObject);
            foreach (GameObject view in new[] { game.chooseResourceControl.gameObject, game.useCardControl.gameObject, game.buyResourceControl.gameObject,
                game.view_Sure, game.view_SureExit, game.view_SureSurrender, game.toastView, game.guideView, game.Btn_Dice.gameObject, game.Btn_FinishAction.gameObject,
                game.RobToast, game.RoadFlag, game.RiderFlag, game.toast })
                view.SetActive(false);
            game.text_toast.transform.SetParent(game.toastView.transform, false);   // the prompt's text, shown and hidden with its panel
            game.text_roadNum.text = "15"; game.text_build1Num.text = "5"; game.text_build2Num.text = "4"; game.CardsNum.text = "25";
            game.audioPlayer.sounds = new[] { new AudioClip() };
            game.toast.transform.Find("Text").gameObject.AddComponent<Text>();
            typeof(GameControl).GetMethod("InitGame", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(game, null);
        }

        /// <summary>A count button's layout: the digits' holder (child 0) and the count's text (child 1).</summary>
        static GameObject CountHolder(Transform t)
        {
            t.Find("Digits");
            t.Find("Count").gameObject.AddComponent<Text>();
            return t.gameObject;
        }

        static GameObject[] CatanPrefabs(int n, string name)
        {
            var a = new GameObject[n];
            for (int i = 0; i < n; i++) a[i] = Resources.Load<GameObject>("Catan/" + name + i);
            return a;
        }
    }
}
