// The MrJack scene: UIMain with its camera, canvas and the layer panels (MrJack_PanelMainUIController),
// and the game panel prefab that controller adds (UIGamePanel, whose MrJack_Map starts the game).
// The options panel holds its buttons, the confirm window its controller and the left bar its suspect
// list; the other UI prefabs are blanks whose controllers the code fetches with GetComponent.
// The board (cells under map_root_mask/map_root/map, pieces under chess) is designer data that is
// not in the code: the one here is a plain board whose values are chosen (see Board).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildMrJack()
        {
            GameObject panel = Resources.Load<GameObject>("MrJack/UI/UIGamePanel");
            if (panel.GetComponents<MrJack_Map>().Length == 0) { panel.AddComponent<MrJack_Map>(); Board(panel.transform.Find("map_root_mask/map_root")); }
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

            // The right bar's eight round-card slots, and the eight round markers above them.
            Transform slots = Resources.Load<GameObject>("MrJack/UI/Right_bar").transform.Find("RoundDetail/RoundCard_bg");
            Transform marks = Resources.Load<GameObject>("MrJack/UI/Right_bar").transform.Find("RoundDetail/Round");
            for (int i = 0; i < 8; i++) { slots.Find("Slot" + i); marks.Find("Round" + i); }

            // The left bar's suspect panel (and its iPhone X layout's): an entry for each of the eight characters,
            // named by its kind, with its long-press preview; the reveals take the cleared ones off.
            foreach (string bar in new[] { "Left_bar", "Left_bar_x" })
            {
                Transform suspects = Resources.Load<GameObject>("MrJack/UI/" + bar).transform.Find("Suspect/SuspectList");
                if (suspects.childCount > 0) continue;
                for (var kind = ChessUnitKind.Sherlock_Holmes; kind <= ChessUnitKind.Jeremy_Bert; kind++)
                    suspects.Find(kind.ToString()).gameObject.AddComponent<MrJack_CardLongPressScaleTool>().chessUnitKind = kind;
            }

            // The settings button's options panel: close, give-up (locked on day 1, under an overlay that tells
            // why), settings and return; and the confirm window the give-up asks through.
            GameObject options = Resources.Load<GameObject>("MrJack/UI/GameOptionsPanel");
            if (options.GetComponents<MrJack_GameOptionsPanelController>().Length == 0)
            {
                options.AddComponent<MrJack_GameOptionsPanelController>()._giveUpBtn.interactable = false;
                new GameObject("Button", typeof(Alpha0Image), typeof(Button)).transform.SetParent(options.transform.Find("_giveUpBtn"), false);
                Resources.Load<GameObject>("MrJack/UI/UIConfirmWindowPanel").AddComponent<UIConfirmWindowController>();
            }

            var root = new GameObject("UIMain");
            Transform canvas = root.transform.Find("Camera/Canvas");
            canvas.gameObject.AddComponent<Canvas>();
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            Make(canvas, "PanelMain", typeof(MrJack_PanelMainUIController));
        }

        // The plain board, values chosen: a regular hexagon of radius 4 in cube coordinates
        // (x + y + z = 0), 61 cells named by their index, drawn flat-topped so that Watson's lantern
        // angles (30 = x up, z down; 90 = y up, z down; ...) point along the axes the code walks.
        // Cells are Street but for the few below; the pieces stand where the list puts them.
        static readonly Dictionary<(int, int), MapUnitKind> MapCells = new Dictionary<(int, int), MapUnitKind>
        {
            // (x, z): four exits at the corners, a police board holder beside each
            { (4, 0), MapUnitKind.EscapeRoute }, { (4, -4), MapUnitKind.EscapeRoute }, { (-4, 0), MapUnitKind.EscapeRoute }, { (-4, 4), MapUnitKind.EscapeRoute },
            { (3, 1), MapUnitKind.PoliceBoardHolder }, { (4, -3), MapUnitKind.PoliceBoardHolder }, { (-3, -1), MapUnitKind.PoliceBoardHolder }, { (-4, 3), MapUnitKind.PoliceBoardHolder },
            { (2, 1), MapUnitKind.Well }, { (-2, -1), MapUnitKind.Well }, { (1, -2), MapUnitKind.Well }, { (-1, 2), MapUnitKind.Well },
            { (1, 1), MapUnitKind.LightHolder }, { (-1, -1), MapUnitKind.LightHolder }, { (2, -2), MapUnitKind.LightHolder }, { (-2, 2), MapUnitKind.LightHolder },
            { (3, -1), MapUnitKind.LightHolder }, { (-3, 1), MapUnitKind.LightHolder }, { (0, 0), MapUnitKind.LightHolder },
        };
        static readonly (ChessUnitKind kind, int x, int z)[] Pieces =
        {
            (ChessUnitKind.Sherlock_Holmes, 2, -1), (ChessUnitKind.John_H_Watson, -2, 1), (ChessUnitKind.Sergeant_Goodley, 1, -3),
            (ChessUnitKind.John_Smith, -1, 3), (ChessUnitKind.Inspector_Lestrade, 3, -3), (ChessUnitKind.Miss_Stealthy, -3, 3),
            (ChessUnitKind.Sir_William_Gull, 1, 2), (ChessUnitKind.Jeremy_Bert, -1, -2),
            (ChessUnitKind.light1, 1, 1), (ChessUnitKind.light2, -1, -1), (ChessUnitKind.light3, 2, -2), (ChessUnitKind.light4, -2, 2),
            (ChessUnitKind.light5, 3, -1), (ChessUnitKind.light6, -3, 1), (ChessUnitKind.cap0, 2, 1), (ChessUnitKind.cap1, -2, -1),
            (ChessUnitKind.PoliceBoardA, 3, 1), (ChessUnitKind.PoliceBoardB, 4, -3), (ChessUnitKind.PoliceBoardEmpty, -3, -1), (ChessUnitKind.PoliceBoardEmpty, -4, 3),
        };

        static void Board(Transform root)
        {
            Transform map = root.Find("map"), chess = root.Find("chess");
            root.Find("route");
            var units = new List<MrJack_MapUnit>();
            for (int x = -4; x <= 4; x++)
                for (int z = Mathf.Max(-4, -x - 4); z <= Mathf.Min(4, -x + 4); z++)
                {
                    var cell = new GameObject(units.Count.ToString(), typeof(Image), typeof(Button));
                    cell.transform.SetParent(map, false);
                    cell.transform.localPosition = new Vector3(60f * x, -69.28f * (z + x / 2f), 0);
                    cell.GetComponent<Button>().interactable = false;
                    new GameObject("highlight_img", typeof(Image)).transform.SetParent(cell.transform, false);
                    cell.transform.Find("highlight_img").GetComponent<Image>().color = new Color(1, 1, 1, 0);
                    var unit = cell.AddComponent<MrJack_MapUnit>();
                    foreach (string f in new[] { "movedChess", "startTransform", "_standOnRole", "_putOnObject", "_parentStep", "defaultRole" }) Set(unit, f, null);
                    unit.mapUnitKind = MapCells.TryGetValue((x, z), out MapUnitKind kind) ? kind : MapUnitKind.Street;
                    unit.mapUnitXYZ = new Vector3(x, -x - z, z);
                    unit._mapNumber = units.Count;
                    units.Add(unit);
                }
            // Neighbours as MrJack_HexAStar counts them: a street, lamp or manhole cell has the cells at
            // cube distance 2 beside it, and a manhole also every other manhole. An exit has its cells
            // beside it too, so the way of a route's steps onto it is found back (FindMovingWay).
            foreach (MrJack_MapUnit a in units)
                foreach (MrJack_MapUnit b in units)
                    if (a != b && (a.mapUnitKind == MapUnitKind.Well && b.mapUnitKind == MapUnitKind.Well
                        || (a.mapUnitKind == MapUnitKind.Street || a.mapUnitKind == MapUnitKind.LightHolder || a.mapUnitKind == MapUnitKind.Well || a.mapUnitKind == MapUnitKind.EscapeRoute)
                        && Mathf.Abs(a.mapUnitXYZ.x - b.mapUnitXYZ.x) + Mathf.Abs(a.mapUnitXYZ.y - b.mapUnitXYZ.y) + Mathf.Abs(a.mapUnitXYZ.z - b.mapUnitXYZ.z) == 2))
                        a.neighborsList.Add(b.transform);

            foreach (var p in Pieces)
            {
                MrJack_MapUnit at = units.Find(u => u.mapUnitXYZ == new Vector3(p.x, -p.x - p.z, p.z));
                var piece = new GameObject(p.kind.ToString(), typeof(Image), typeof(MrJack_LongPressOrClickEventTrigger));
                piece.transform.SetParent(chess, false);
                piece.transform.localPosition = at.transform.localPosition;
                var effect = new GameObject("select_effect", typeof(Image));
                effect.transform.SetParent(piece.transform, false);
                effect.SetActive(false);
                Set(effect.AddComponent<MrJack_ChessSelectEffect>(), "_effectImage", effect.GetComponent<Image>());
                var unit = piece.AddComponent<MrJack_ChessUnit>();
                unit.chessUnitKind = p.kind;
                unit.chessUnitXYZ = at.mapUnitXYZ;
                Set(unit, "_standAtMapTransform", at.transform);
                if (p.kind <= ChessUnitKind.Jeremy_Bert) at._standOnRole = piece;
                else at._putOnObject = piece;
                if (p.kind == ChessUnitKind.PoliceBoardEmpty) piece.SetActive(false);
            }
            // Watson's lantern: its arrow, and the six angle buttons (30, 90, ... 330) shown after his move.
            Transform watson = chess.Find("John_H_Watson");
            GameObject arrow = watson.Find("arrow").gameObject;
            Transform angles = watson.Find("RotateAngle");
            for (int i = 0; i < 6; i++)
            {
                var button = new GameObject("angle" + (30 + 60 * i), typeof(Image), typeof(Button));
                button.transform.SetParent(angles, false);
                var angle = button.AddComponent<MrJack_JohnRotateAngle>();
                angle.angle = 30 + 60 * i;
                Set(angle, "John_H_WastonArrow", arrow);
            }
            angles.gameObject.SetActive(false);
        }
    }
}
