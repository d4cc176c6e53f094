// The Wonder scene: "Game" with its panels on the Canvas, the three seat panels (each coin text in its group), "SpriteManager" with
// its sprite sheets, "PrefabsManager" with its prefabs (the audio prefab with its five sources) and
// the tutorial's notice and step prompts (Step_0..Step_20).
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static Transform[] BoardTransforms(GameObject[] slots) { return Array.ConvertAll(slots, g => g.transform); }

        /// <summary>A purchase's goods, as the build notices read them by index: 0 and 9 the left and right sellers' markers,
        /// 1-7 and 10-16 the goods bought from each (hidden), 8 and 17 each side's total.</summary>
        static void WonderGoods(Transform group)
        {
            foreach (string side in new[] { "Left", "Right" })
            {
                group.Find(side);
                for (int i = 1; i <= 7; i++) group.Find(side + i).gameObject.AddComponent<UnityEngine.UI.Image>().gameObject.SetActive(false);
                group.Find(side + "Total").gameObject.AddComponent<UnityEngine.UI.Text>();
            }
        }

        static void BuildWonder()
        {
            Transform canvas = Canvas();
            foreach (FieldInfo f in typeof(Wonder_Game).GetFields())
                if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Name.StartsWith("Wonder_Panel"))
                    Make(canvas, f.FieldType.Name.Replace("Wonder_", ""), f.FieldType);
            Transform Panel(string name) { return canvas.Find(name); }
            Panel("PanelRandomTribe").GetComponent<Wonder_PanelRandomTribe>().transPlayer = BoardTransforms(BoardSlots(Panel("PanelRandomTribe"), "Players/Player", 7));
            Panel("PanelRank").GetComponent<Wonder_PanelRank>().transGameSeatNums = BoardTransforms(BoardSlots(Panel("PanelRank"), "Seats/Seat", 7));
            Panel("PanelSelectEraCard").GetComponent<Wonder_PanelSelectEraCard>().transEraCards = BoardTransforms(BoardSlots(Panel("PanelSelectEraCard"), "Cards/Card", 7));
            Set(Panel("PanelSelectEraCard").GetComponent<Wonder_PanelSelectEraCard>(), "transCards", Panel("PanelSelectEraCard").Find("Cards"));   // the card slots move in and out together
            Panel("PanelSelectTribeCard").GetComponent<Wonder_PanelSelectTribeCard>().transTribeCards = BoardTransforms(BoardSlots(Panel("PanelSelectTribeCard"), "Cards/Card", 2));
            Panel("PanelBuildNotice").GetComponent<Wonder_PanelBuildNotice>().transRows = BoardTransforms(BoardSlots(Panel("PanelBuildNotice"), "Rows/Row", 4));
            foreach (Transform row in Panel("PanelBuildNotice").GetComponent<Wonder_PanelBuildNotice>().transRows) WonderGoods(row.Find("Resource"));
            WonderGoods(Panel("PanelBuildNotice2").GetComponent<Wonder_PanelBuildNotice2>().tansRowResource);
            Make(canvas, "PanelGuideNotice", typeof(Wonder_PanelGameGuideNotice)).gameObject.SetActive(false);
            var guide = Make(canvas, "GameGuide", typeof(Wonder_GameGuide));
            for (int i = 0; i <= 20; i++) guide.transform.Find("Step_" + i).gameObject.SetActive(false);
            var players = new System.Collections.Generic.List<Wonder_PanelPlayer>();
            for (int i = 0; i < 3; i++)
            {
                var p = (Wonder_PanelPlayer)Make(canvas, "PanelPlayers/PanelPlayer" + i, typeof(Wonder_PanelPlayer));
                players.Add(p);
                Set(p, "textCoin", p.transform.Find("Coin/textCoin").gameObject.AddComponent<UnityEngine.UI.Text>());   // the coin group, shown on one's own panel
                for (int c = 0; c < 8; c++) BoardSlots(p.transTopEraCards, "Column" + c + "/Card", 4);
                BoardSlots(p.transLeftWarScore, "War", 3);
                BoardSlots(p.transRightWarScore, "War", 3);
                BoardSlots(p.transTribe, "Function/Function", 4);
            }

            var sprites = new GameObject("SpriteManager").AddComponent<Wonder_SpriteManager>();
            BoardSprites(sprites, 100);
            var prefabs = new GameObject("PrefabsManager").AddComponent<Wonder_PrefabsManager>();
            BoardPrefabs(prefabs, "Wonder");
            for (int i = 0; i < 5; i++) prefabs.audioManager.AddComponent<AudioSource>();
            prefabs.audioManager.AddComponent<Wonder_AudioManager>();
            BoardSlots(prefabs.cardStackBig.transform, "Card", 7);
            BoardSlots(prefabs.cardStackSmall.transform, "Card", 7);

            var game = new GameObject("Game").AddComponent<Wonder_Game>();
            game.panelPlayerList = players;
            BoardWire(canvas, 20);
        }
    }
}
