// The Duel scene: "Game" with its "SpriteManager" (the card sprite sheets) and the three table
// era-card parents, the game's panels on the Canvas, and the tutorial's step prompts.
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
                if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Name.StartsWith("Duel_"))
                    Make(canvas, char.ToUpper(f.Name[0]) + f.Name.Substring(1), f.FieldType);
            Make(canvas, "PanelConfirmWonderFoundation", typeof(Duel_PanelConfirmWonderFoundation)).gameObject.SetActive(false);

            foreach (var info in new[] { "PanelPlayerOpponentInfo", "PanelPlayerSelfInfo" })
            {
                Transform panel = canvas.Find(info);
                panel.GetComponent<Duel_PanelPlayerInfo>().panelPlayerEraCard.transformColorHeaps = Transforms(BoardSlots(panel, "EraCards/Heap", 7));
                BoardSlots(panel, "PanelPage/ResourceInfo/ChainFlag/Flag/Chain", 17);
            }

            var game = new GameObject("Game");
            BoardSprites(Make(game.transform, "SpriteManager", typeof(SpriteManager)), 80);
            for (int era = 1; era <= 3; era++) game.transform.Find("TableEraCard_" + era);
            var duel = game.AddComponent<Duel_Game>();
            BoardWire(canvas, 20);
            // The table card prefab: its card face, its highlight and the three highlight sprites.
            GameObject card = duel.resourceRoot.prefab_TableEraCard;
            var face = card.AddComponent<Duel_EraCard>();
            var table = card.AddComponent<Duel_TableEraCard>();
            Set(table, "eraCard", face);
            table.spriteHighLight = BoardBlanks<Sprite>(3, "highLight");
        }
    }
}
