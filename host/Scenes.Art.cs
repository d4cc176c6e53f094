// The Art scene: what it holds that nothing in the code creates (the controller on "Game", the
// panels the code finds under Canvas by name, the five player panels, the sprite tables, the bid
// wheel's scroll view and rows), and the array fields the scene fills. Also the array helper the
// other board-game builders here use.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildArt()
        {
            Transform canvas = Canvas();
            canvas.gameObject.SetActive(false);
            var sprites = new GameObject("SpriteManager").AddComponent<Art_SpriteManager>();
            foreach (string f in new[] { "card_0", "card_1", "card_2", "card_3", "card_4" }) Fill(sprites, f, 16);
            foreach (string f in new[] { "bidTitle", "buyerFlag", "numIcon", "seasonIcon", "cardNumIcon", "bidPriceIcon" }) Fill(sprites, f, 10);
            Fill(Make(canvas, "PanelEmoji", typeof(Art_PanelEmoji)), "spriteEmoji", 6);
            Make(canvas, "GameAlphaBg", typeof(Art_GameAlphaBg));
            Make(canvas, "GameGuide", typeof(Art_GameGuide)).gameObject.SetActive(false);
            var table = (Art_PanelTable)Make(canvas, "PanelTable", typeof(Art_PanelTable));
            Fill(table, "objectBidPos", 3);
            Fill(table, "slideViewTableCards", 3);
            var progress = Make(canvas, "PanelLandProgress", typeof(Art_PanelLandProgress));
            // The market board: a row a seller under Content/ProGress (where the season end reads them), each with its
            // price and five hidden marks.
            var sellers = new Transform[5];
            for (int i = 0; i < 5; i++)
            {
                sellers[i] = progress.transform.Find("Content/ProGress/Seller" + i);
                sellers[i].Find("TextPrice").gameObject.AddComponent<Text>();
                for (int j = 0; j < 5; j++) sellers[i].Find("Progress/Mark" + j).gameObject.SetActive(false);
            }
            Set(progress, "proTransform", sellers);
            var gameOver = Make(canvas, "PanelGameOver", typeof(Art_PanelGameOver));
            foreach (string f in new[] { "nickname", "flagme", "score", "skin" }) Fill(gameOver, f, 5);
            gameOver.gameObject.SetActive(false);

            // The bid wheel: a 200x180 scroll view; its content (the wheel) hangs by its top from the view's
            // bottom and holds four rows 90 high, each hanging by its top from the content's bottom.
            var view = (Art_ScrollRectView)Make(canvas, "PanelBidLandDialog/ScrollPrice", typeof(Art_ScrollRectView));
            Shape(view.transform, new Vector2(200f, 180f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
            Shape(view.transform.Find("Viewport"), new Vector2(200f, 180f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
            var wheel = (InfinityGridLayoutGroup)Make(view.transform, "Viewport/Content", typeof(InfinityGridLayoutGroup));
            Shape(wheel.transform, new Vector2(200f, 180f), new Vector2(0.5f, 0f), new Vector2(0.5f, 1f));
            wheel.scrollRect = view;
            Fill(wheel, "scrollPriceItems", 4);
            foreach (Transform row in wheel.transform) Shape(row, new Vector2(200f, 90f), new Vector2(0.5f, 0f), new Vector2(0.5f, 1f));
            var bid = Make(canvas, "PanelBidLandDialog", typeof(Art_PanelBidLandDialog));
            Set(bid, "scrollPrice", wheel);
            canvas.Find("HandOutCard");
            var hand = (Art_SlideView)Make(canvas, "PanelPlayerSelfInfo/HandCards", typeof(Art_SlideView));
            hand.gameObject.AddComponent<HorizontalLayoutGroup>();
            Set(hand, "panelTable", table);
            canvas.gameObject.SetActive(true);
            GameObject game = new GameObject("Game");
            game.SetActive(false);
            var art = game.AddComponent<Art_Game>();
            Set(art, "panelTable", table);
            Set(art, "panelLandProgress", progress);
            Set(art, "slideView", hand);
            Set(art, "panelBidLandDialog", bid);
            for (int i = 0; i < 5; i++)
            {
                var panel = (Art_PanelPlayerInfo)Make(canvas, "PanelPlayers/Player" + i, typeof(Art_PanelPlayerInfo));
                panel.gameObject.AddComponent<AsyncImageDownload>();
                Fill(panel, "imageCardNum", 5);
                Fill(panel, "rootCrardNum", 5);
                art.panelPlayers.Add(panel);
            }
            Art_ResourceRoot res = art.resourceRoot;
            res.prefab_AudioManager.AddComponent<Art_AudioManager>();
            for (int i = 0; i < 4; i++) res.prefab_AudioManager.AddComponent<AudioSource>();
            var moneyX = res.prefab_Anim_Money_X.AddComponent<Art_AnimMoneyX>();
            Fill(moneyX, "objectMoney10s", 5);
            Fill(moneyX, "objectMoneyXs", 5);
            res.prefab_HandCard.AddComponent<Art_SlideViewItem>();
            game.SetActive(true);
        }

        /// <summary>A UI object's size, its anchors (together, at ANCHOR of the parent's rect) and its pivot.</summary>
        static void Shape(Transform t, Vector2 size, Vector2 anchor, Vector2 pivot)
        {
            var r = (RectTransform)t;
            r.sizeDelta = size;
            r.anchorMin = r.anchorMax = anchor;
            r.pivot = pivot;
        }

        /// <summary>Fills an array field with n elements named after the field: blank sprites, or
        /// children of the component's object (with the element's component).</summary>
        internal static void Fill(Component c, string field, int n)
        {
            FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Type t = f.FieldType.GetElementType();
            Array a = Array.CreateInstance(t, n);
            for (int i = 0; i < n; i++)
            {
                string name = field + i;
                if (t == typeof(Sprite)) { a.SetValue(new Sprite { name = name }, i); continue; }
                Transform child = c.transform.Find(name);
                a.SetValue(t == typeof(GameObject) ? child.gameObject : t == typeof(Transform) ? (object)child : child.gameObject.AddComponent(t), i);
            }
            f.SetValue(c, a);
        }
    }
}
