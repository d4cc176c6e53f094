// The SpiceRoad scene: what it holds that nothing in the code creates (the controller on "Game",
// the sprite and prefab managers, the table's card slots, five player panels, the guide objects),
// and the prefabs the code copies, with the children the cards look up (Region icons, Border, Text).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildSpiceRoad()
        {
            Transform canvas = Canvas();
            canvas.gameObject.SetActive(false);
            var sprites = new GameObject("SpriteManager").AddComponent<Spice_SpriteManager>();
            // Each of the six sprite sheet names goes through Fill with the count 60.
            foreach (string f in new[] { "cardSpice", "spice", "cardBorder", "traderCardDesign", "scoreCardDesign", "repeatNumBig" }) Fill(sprites, f, 60);
            var prefabs = new GameObject("PrefabsManager").AddComponent<Spice_PrefabsManager>();
            while (prefabs.transform.childCount > 0) Object.DestroyImmediate(prefabs.transform.GetChild(0).gameObject);
            SpicePrefabs(prefabs);
            var table = (Spice_PanelTable)Make(canvas, "PanelTable", typeof(Spice_PanelTable));
            // The table's six trader card slots, TraderCards/Card0 to Card5, each get nine icon
            // images and their card script, in slot order.
            for (int i = 0; i < 6; i++) table.tableTraderCardList.Add(SpiceCard<Spice_TableTraderCard>(table.transform.Find("TraderCards/Card" + i).gameObject, 9).GetComponent<Spice_TableTraderCard>());
            // The five score card slots take six icons each, unlike the trader cards' nine.
            for (int i = 0; i < 5; i++) table.tableScoreCardList.Add(SpiceCard<Spice_TableScoreCard>(table.transform.Find("ScoreCards/Card" + i).gameObject, 6).GetComponent<Spice_TableScoreCard>());
            Make(canvas, "PanelGuideNotice", typeof(Spice_PanelGameGuideNotice)).gameObject.SetActive(false);
            canvas.gameObject.SetActive(true);

            GameObject game = new GameObject("Game");
            game.SetActive(false);
            var spice = game.AddComponent<Spice_Game>();
            // Set writes the field by reflection and destroys any object already in it that is
            // named "panelTable", unless that object is the table itself.
            Set(spice, "panelTable", table);
            for (int i = 0; i < 5; i++)
            {
                var panel = (Spice_PanelPlayer)Make(canvas, "PanelPlayers/Player" + i, typeof(Spice_PanelPlayer));
                // The local player's spices sit on the right of the first panel, the others' in the centre.
                foreach (string h in new[] { "Content/Right/SpiceHeap", "Content/Center/SpiceHeap" })
                    for (int k = 0; k < 15; k++) panel.transform.Find(h + "/Spice" + k).gameObject.AddComponent<Image>();
                // Player 0 reads its spices from the Right heap and players 1 to 4 from the Center
                // heap, though both heaps of every panel get fifteen images.
                Set(panel, "transSpiceHeap", panel.transform.Find(i == 0 ? "Content/Right/SpiceHeap" : "Content/Center/SpiceHeap"));
                spice.panelPlayerList.Add(panel);
            }
            // The guide's children are its steps' hints, in step order (step 0's is PanelGuideNotice).
            var guide = new GameObject("GameGuide");
            // Steps 0 to 13 are hidden before Spice_GameGuide is added, so the component starts
            // with every step hidden.
            for (int i = 0; i <= 13; i++) guide.transform.Find("Step" + i).gameObject.SetActive(false);
            guide.AddComponent<Spice_GameGuide>();
            game.SetActive(true);
        }

        static GameObject[] spicePrefabs;

        /// <summary>The prefabs the code copies, made once (Resources keeps the same asset for a path).</summary>
        static void SpicePrefabs(Spice_PrefabsManager prefabs)
        {
            // Only the first call adds components to the loaded assets; a later call would add a
            // second set to the same objects, so it just reassigns the cached ones.
            if (spicePrefabs == null)
            {
                prefabs.tableTraderCard = SpiceCard<Spice_TableTraderCard>("tableTraderCard", 9);
                prefabs.tableScoreCard = SpiceCard<Spice_TableScoreCard>("tableScoreCard", 6);
                prefabs.playerHandTraderCard = SpiceCard<Spice_HandTraderCard>("playerHandTraderCard", 9);
                prefabs.handCardPos = SpicePrefab("handCardPos");
                // The card inside handCardPos gets its components in place; the returned object is
                // not kept.
                SpiceCard<Spice_HandTraderCard>(prefabs.handCardPos.transform.Find("HandTraderCard").gameObject, 9);
                prefabs.handTraderCard = SpiceCard<Spice_HandTraderCard>("handTraderCard", 9);
                prefabs.spiceOnCard = SpicePrefab("spiceOnCard");
                prefabs.animCoin = SpicePrefab("animCoin");
                prefabs.animAddSpiceScore = SpicePrefab("animAddSpiceScore");
                prefabs.animSpiceLittle = SpicePrefab("animSpiceLittle");
                prefabs.animSpiceSmall = SpicePrefab("animSpiceSmall");
                foreach (GameObject p in new[] { prefabs.animSpiceLittle, prefabs.animSpiceSmall }) { p.AddComponent<Image>(); p.AddComponent<Spice_AnimSpiceObject>(); }
                prefabs.audioManager = SpicePrefab("audioManager");
                prefabs.audioManager.AddComponent<Spice_AudioManager>();
                for (int i = 0; i < 5; i++) prefabs.audioManager.AddComponent<AudioSource>();
                // Index i here must match the field read from spicePrefabs[i] below, so both lists
                // change together.
                spicePrefabs = new[] { prefabs.tableTraderCard, prefabs.tableScoreCard, prefabs.playerHandTraderCard, prefabs.handCardPos, prefabs.handTraderCard, prefabs.spiceOnCard,
                    prefabs.animCoin, prefabs.animAddSpiceScore, prefabs.animSpiceLittle, prefabs.animSpiceSmall, prefabs.audioManager };
                return;
            }
            prefabs.tableTraderCard = spicePrefabs[0]; prefabs.tableScoreCard = spicePrefabs[1]; prefabs.playerHandTraderCard = spicePrefabs[2];
            prefabs.handCardPos = spicePrefabs[3]; prefabs.handTraderCard = spicePrefabs[4]; prefabs.spiceOnCard = spicePrefabs[5]; prefabs.animCoin = spicePrefabs[6];
            prefabs.animAddSpiceScore = spicePrefabs[7]; prefabs.animSpiceLittle = spicePrefabs[8]; prefabs.animSpiceSmall = spicePrefabs[9]; prefabs.audioManager = spicePrefabs[10];
        }

        /// <summary>
        /// Gives null when nothing loaded at the path is a GameObject.
        /// </summary>
        static GameObject SpicePrefab(string name) { return Resources.Load("Prefabs/Spice/" + name) as GameObject; }

        /// <summary>A card: its script and image, its Region of icons, its Border and Text.</summary>
        static GameObject SpiceCard<T>(string prefab, int icons) where T : Component { return SpiceCard<T>(Resources.Load("Prefabs/Spice/" + prefab) as GameObject, icons); }

        /// <summary>
        /// The icons count sets how many Region/IconN children get images: 9 gives Icon0 to Icon8.
        /// </summary>
        static GameObject SpiceCard<T>(GameObject card, int icons) where T : Component
        {
            card.AddComponent<Image>();
            for (int i = 0; i < icons; i++) card.transform.Find("Region/Icon" + i).gameObject.AddComponent<Image>();
            card.transform.Find("Border").gameObject.AddComponent<Image>();
            card.transform.Find("Text").gameObject.AddComponent<Text>();
            // The card script is added last, after its images and text exist.
            card.AddComponent<T>();
            return card;
        }
    }
}
