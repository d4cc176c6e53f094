// The Duel scene: "Game" with its "SpriteManager" (the card sprite sheets) and the three table
// era-card parents, the game's panels on the Canvas, and the tutorial's notice and step prompts.
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildDuel()
        {
            Transform canvas = Canvas();
            foreach (FieldInfo f in typeof(Duel_Game).GetFields())
                if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Name.StartsWith("Duel_") && f.FieldType != typeof(Duel_ResourceRoot))
                    Make(canvas, char.ToUpper(f.Name[0]) + f.Name.Substring(1), f.FieldType);
            Make(canvas, "PanelConfirmWonderFoundation", typeof(Duel_PanelConfirmWonderFoundation)).gameObject.SetActive(false);
            Make(canvas, "PanelGuideNotice", typeof(Duel_PanelGuideNotice)).gameObject.SetActive(false);
            var guide = Make(canvas, "GameGuide", typeof(Duel_Guide));
            foreach (GameObject step in BoardSlots(guide.transform, "Step", 21)) step.SetActive(false);

            BoardWire(canvas, 20);
            foreach (var info in new[] { "PanelPlayerOpponentInfo", "PanelPlayerSelfInfo" })
            {
                Transform panel = canvas.Find(info);
                // Each player's panel has its own card panels (the stand-in lent the second one the first one's).
                var player = panel.GetComponent<Duel_PanelPlayerInfo>();
                foreach (FieldInfo f in typeof(Duel_PanelPlayerInfo).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(player) is MonoBehaviour part && !part.transform.IsChildOf(panel))
                        Set(player, f.Name, Make(panel, f.Name, f.FieldType));
                panel.GetComponent<Duel_PanelPlayerInfo>().panelPlayerEraCard.transformColorHeaps = BoardTransforms(BoardSlots(panel, "EraCards/Heap", 7));
                if (info == "PanelPlayerSelfInfo") player.panelPlayerWondersCard.playerDiff = PlayerDiff.self;   // the own wonders open with their build button
                BoardSlots(panel, "PanelPage/ResourceInfo/ChainFlag/Flag/Chain", 17);
                BoardSlots(panel, "PanelPage/ResourceInfo/OrResource/Or", 6);
            }

            Make(canvas, "PanelSeeDevelopCard", typeof(Duel_PanelSeeDevelopCard)).gameObject.SetActive(false);
            GameObject[] develops = BoardSlots(canvas.Find("PanelRightDevelop"), "Develop", 5);
            for (int i = 0; i < 5; i++) develops[i].transform.Find("Image" + i);
            // The progress-token choice's five slots, each with its token and its selection circle.
            GameObject[] choices = BoardSlots(canvas.Find("PanelBuildDevelopCard/Content/RightDevelop"), "Develop", 5);
            for (int i = 0; i < 5; i++) { choices[i].transform.Find("Image" + i); choices[i].transform.Find("ImageCircle"); }

            var game = new GameObject("Game");
            BoardSprites(Make(game.transform, "SpriteManager", typeof(SpriteManager)), 80);
            for (int era = 1; era <= 3; era++) game.transform.Find("TableEraCard_" + era);
            game.SetActive(false);   // Awake waits until the panels are wired
            var duel = game.AddComponent<Duel_Game>();
            // Each panel field to its own panel (the stand-in gives fields of one type the first live one).
            foreach (FieldInfo f in typeof(Duel_Game).GetFields())
                if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Name.StartsWith("Duel_") && f.FieldType != typeof(Duel_ResourceRoot))
                    f.SetValue(duel, canvas.Find(char.ToUpper(f.Name[0]) + f.Name.Substring(1)).GetComponent(f.FieldType));
            BoardWire(canvas, 20);
            game.SetActive(true);
            // The table card prefab: its card face, its highlight and the three highlight sprites.
            GameObject card = duel.resourceRoot.prefab_TableEraCard;
            var face = card.AddComponent<Duel_EraCard>();
            var table = card.AddComponent<Duel_TableEraCard>();
            Set(table, "eraCard", face);
            table.spriteHighLight = Blanks<Sprite>(3, "highLight");
        }
    }
}
