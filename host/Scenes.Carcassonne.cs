// The Carcassonne scene: the board (TileRoot with the tile, free-cell, marker-place and marker-border
// prefabs, and a marker prefab a colour), the camera, and the Canvas dialogs the code finds by name: GameTop,
// GameBottom, Tutorial (with Hint, and AskGuide whose start button deals the guided round and whose skip button leaves), GameEnd, TileLibrary, HintBG.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildCarcassonne()
        {
            var root = new GameObject("TileRoot");
            root.SetActive(false);
            var tiles = root.AddComponent<CCS_TilesMgr>();
            FieldPrefabOf(tiles, "tile_Prefab").AddComponent<CCS_TileController>();
            FieldPrefabOf(tiles, "backTile_Prefab").AddComponent<CCS_BackTileController>();
            FieldPrefabOf(tiles, "flagBorder_Prefab").AddComponent<CCS_FlagBorderController>();
            tiles.flag_Prefab = System.Array.ConvertAll(new[] { 0, 1, 2, 3, 4 }, i => Resources.Load<GameObject>("Prefabs/Carcassonne/flag_Prefab" + i));
            tiles.waitingForOthers.SetActive(false);      // the waiting hint: the online start shows it, the first turn hides it
            root.SetActive(true);

            Transform canvas = Canvas();
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            if (Object.FindObjectOfType<CCS_AudioManager>() == null) new GameObject("AudioManager_CCS", typeof(CCS_AudioManager));
            foreach (var (name, type, open) in new (string, System.Type, bool)[] {
                ("GameTop", typeof(CCS_GameTopDlg), true), ("GameBottom", typeof(CCS_GameBottomDlg), true),
                ("Tutorial", typeof(CCS_Tutorial), false), ("GameEnd", typeof(CCS_GameEndDlg), false),
                ("TileLibrary", typeof(CCS_GameTileLibraryDlg), false) })
            {
                GameObject dlg = canvas.Find(name).gameObject;
                dlg.SetActive(open);
                dlg.AddComponent(type);
            }
            // The top bar: its seats (transPlayer, where gifts fly), the give-up button Init shows online only, and its give-up dialog (askGiveUpDlg), hidden until OnClick_GiveUp: confirm sends the give-up, cancel closes it.
            var top = canvas.Find("GameTop").GetComponent<CCS_GameTopDlg>();
            Set(top, "transPlayer", canvas.Find("GameTop/ImageBg/Player"));
            canvas.Find("GameTop/ImageBg/ButtonGiveUp").gameObject.SetActive(false);
            Transform ask = canvas.Find("GameTop/askGiveUpDlg");
            ask.Find("ButtonConfirm").gameObject.AddComponent<Button>().onClick.AddListener(top.OnClick_GiveUpInAskDlg);
            ask.Find("ButtonCancel").gameObject.AddComponent<Button>().onClick.AddListener(top.OnClick_CloseGiveUpDlg);
            ask.gameObject.SetActive(false);
            // Its team images (teamImg): blue for seats 0 and 1, red for seats 2 and 3, hidden until Refresh shows them in a 2V2 game.
            Set(top, "teamImg", System.Array.ConvertAll(new[] { "ImageTeamBlue", "ImageTeamRed" }, n => { var go = canvas.Find("GameTop/ImageBg/" + n).gameObject; go.AddComponent<Image>(); go.SetActive(false); return go; }));
            canvas.Find("Tutorial/Hint/Text").gameObject.AddComponent<Text>();
            canvas.Find("GameTop/ImageBg/Title").gameObject.AddComponent<Text>();
            var tutorial = canvas.Find("Tutorial").GetComponent<CCS_Tutorial>();
            canvas.Find("Tutorial/AskGuide/ButtonStart").gameObject.AddComponent<Button>().onClick.AddListener(tutorial.OnClick_StartGuide);
            canvas.Find("Tutorial/AskGuide/ButtonSkip").gameObject.AddComponent<Button>().onClick.AddListener(tutorial.OnClick_Skip);
            canvas.Find("Tutorial/AskGuide").gameObject.SetActive(false);
            canvas.Find("HintBG").gameObject.SetActive(false);
            // The result's score row template: RefreshScoreNormal shows a copy a seat, ResetGameEnd destroys the shown rows.
            canvas.Find("GameEnd/playerScore0").gameObject.SetActive(false);
            // Its awards (RefreshAwards: experience, gold, standing) and its team panel, which RefreshScore shows for a team game online.
            Set(canvas.Find("GameEnd").GetComponent<CCS_GameEndDlg>(), "textAwards", System.Array.ConvertAll(new[] { "TextExp", "TextGold", "TextStanding" }, n => canvas.Find("GameEnd/Awards/" + n).gameObject.AddComponent<Text>()));
            canvas.Find("GameEnd/teamRoot").gameObject.SetActive(false);
            // The team panel's blue (seats 0 and 1) and red (seats 2 and 3) sums and its four rows in seat order (teamPlayerScore), laid out as RefreshOneScore and the rank code read them.
            var end = canvas.Find("GameEnd").GetComponent<CCS_GameEndDlg>();
            Set(end, "textBlueScore", canvas.Find("GameEnd/teamRoot/TextBlueScore").gameObject.AddComponent<Text>());
            Set(end, "textRedScore", canvas.Find("GameEnd/teamRoot/TextRedScore").gameObject.AddComponent<Text>());
            Set(end, "teamPlayerScore", System.Array.ConvertAll(new[] { 0, 1, 2, 3 }, i =>
            {
                Transform row = canvas.Find("GameEnd/teamRoot/teamPlayerScore" + i);
                row.gameObject.AddComponent<AsyncImageDownload>();
                foreach (string n in new[] { "TextName", "TextScore" }) row.Find(n).gameObject.AddComponent<Text>();
                row.Find("ImageScoreHead").gameObject.AddComponent<Image>();
                row.Find("ImageRank/Text").gameObject.AddComponent<Text>();
                foreach (string n in new[] { "ImageFrame", "ImageCup", "ImageRank" }) row.Find(n).gameObject.SetActive(false);
                return row;
            }));
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.AddComponent<CCS_CameraController>();
        }
    }
}
