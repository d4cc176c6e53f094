// The MrJack scene: UIMain with its camera, canvas and the layer panels (MrJack_PanelMainUIController),
// and the game panel prefab that controller adds (UIGamePanel, whose MrJack_Map starts the game).
// The other UI prefabs are blanks whose controllers the code fetches with GetComponent.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildMrJack()
        {
            GameObject panel = Resources.Load<GameObject>("MrJack/UI/UIGamePanel");
            if (panel.GetComponents<MrJack_Map>().Length == 0) panel.AddComponent<MrJack_Map>();
            GameObject identity = Resources.Load<GameObject>("MrJack/UI/ShowIdentityPanel");
            if (identity.transform.Find("Text").GetComponents<Text>().Length == 0) identity.transform.Find("Text").gameObject.AddComponent<Text>();

            // The eight characters' innocent cards: a face-down back that is tapped to pick, and a front.
            for (var kind = ChessUnitKind.Sherlock_Holmes; kind <= ChessUnitKind.Jeremy_Bert; kind++)
            {
                GameObject card = Resources.Load<GameObject>("MrJack/InnocentCard/" + kind);
                if (card.GetComponents<MrJack_InnocentRoleCard>().Length > 0) continue;
                card.AddComponent<MrJack_InnocentRoleCard>().chessUnitKind = kind;
                card.transform.Find("back").gameObject.AddComponent<Button>();
                card.transform.Find("back").gameObject.AddComponent<MrJack_InnocentCardBack>();
                card.transform.Find("front").gameObject.AddComponent<Button>();
                // and its round card, whose front is tapped to take that character for the turn
                GameObject role = Resources.Load<GameObject>("MrJack/RoleCardList/" + kind);
                role.AddComponent<MrJack_RoleCard>().chessUnitKind = kind;
                role.transform.Find("front").gameObject.AddComponent<Button>();
                role.transform.Find("back").gameObject.AddComponent<Button>();
            }

            // The right bar's eight round-card slots.
            Transform slots = Resources.Load<GameObject>("MrJack/UI/Right_bar").transform.Find("RoundDetail/RoundCard_bg");
            for (int i = 0; i < 8; i++) slots.Find("Slot" + i);

            var root = new GameObject("UIMain");
            Transform canvas = root.transform.Find("Camera/Canvas");
            canvas.gameObject.AddComponent<Canvas>();
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            Make(canvas, "PanelMain", typeof(MrJack_PanelMainUIController));
        }
    }
}
