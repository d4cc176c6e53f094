// The Citadels scene: the objects the code finds by name ("Game", "SpriteManager", "RobotGameJudge",
// the Canvas panels), the seven seat panels, a flag on each of the two drawn cards, the tutorial's
// notice and fourteen step prompts, the sprite tables and the audio prefab's four sources. Also the
// Board* helpers the Wonder and Duel scenes share: slot lists, blank sprites, prefab fields and panel
// wiring.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildCitadels()
        {
            Transform canvas = Canvas();
            foreach (string panel in new[] { "PanelPreviewSkill", "PanelTop", "PanelVoice" }) canvas.Find(panel);
            var players = new System.Collections.Generic.List<Cita_PanelPlayer>();
            for (int i = 0; i < 7; i++)
            {
                players.Add((Cita_PanelPlayer)Make(canvas, "PanelPlayers/PanelPlayer" + i, typeof(Cita_PanelPlayer)));
                BoardSlots(players[i].transform, "Content/BuildCards/Card", 12);
                // Shown by the code only when a seat goes offline or speaks, and the player's own skills' hints.
                foreach (string flag in new[] { "offLine", "imageSpeakStatus", "heroSkill1Hint", "heroSkill2Hint" }) players[i].transform.Find(flag).gameObject.SetActive(false);
            }
            var table = (Cita_PanelTable)Make(canvas, "PanelTable", typeof(Cita_PanelTable));
            table.objectHeroCards = BoardSlots(table.transform, "Content/Heros/Hero", 8);
            table.abandonHeroUp = BoardImages(BoardSlots(table.transform, "Content/AbandonUp/Hero", 4));
            table.abandonHeroDown = BoardImages(BoardSlots(table.transform, "Content/AbandonDown/Hero", 4));
            var selected = (Cita_PanelSelectedHero)Make(canvas, "PanelSelectedHero", typeof(Cita_PanelSelectedHero));
            selected.objectHeros = BoardSlots(selected.transform, "Content/Heros/Hero", 8);
            var byHero = (Cita_PanelImplementActionByHero)Make(canvas, "PanelImplementActionByHero", typeof(Cita_PanelImplementActionByHero));
            byHero.objectHeros = BoardSlots(byHero.transform, "Content/Heros/Hero", 8);
            byHero.actionFlag = Blanks<Sprite>(8, "flag");
            var preview = (Cita_PanelPreviewOrDestroyCard)Make(canvas, "PanelPreviewOrDestroyCard", typeof(Cita_PanelPreviewOrDestroyCard));
            preview.gameObjectCards = BoardSlots(preview.transform, "Content/Cards/Card", 8);
            foreach (var t in new[] { typeof(Cita_PanelPlayerAction), typeof(Cita_PanelPlayerAcitonHint), typeof(Cita_PanelSelectCard),
                typeof(Cita_PanelSelectCoinOrCardAction), typeof(Cita_UseCardSkillHint), typeof(Cita_PanelTop), typeof(Cita_PanelVoice) })
                Make(canvas, t == typeof(Cita_UseCardSkillHint) ? "PanelUseCardSkillHint" : t.Name.Replace("Cita_", ""), t);
            var two = canvas.Find("PanelSelectCard").GetComponent<Cita_PanelSelectCard>();
            Set(two, "imageFlag", BoardImages(new[] { 0, 1 }.Select(i => two.transform.Find("Content/Cards/ImageCard" + i + "/ImageFlag").gameObject).ToArray()));
            Make(canvas, "PanelGuideNotice", typeof(Cita_PanelGameGuideNotice)).gameObject.SetActive(false);
            var guide = Make(canvas, "GameGuide", typeof(Cita_GameGuide));
            foreach (GameObject step in BoardSlots(guide.transform, "Step", 14)) step.SetActive(false);
            canvas.gameObject.AddComponent<Cita_FitScene>();

            var sprites = new GameObject("SpriteManager").AddComponent<Cita_SpriteManager>();
            sprites.heros = Blanks<Sprite>(9, "hero");
            sprites.cards = Blanks<Sprite>(31, "card");
            sprites.skills = Blanks<Sprite>(20, "skill");
            new GameObject("RobotGameJudge", typeof(Cita_RobotGameJudge));

            var game = new GameObject("Game").AddComponent<Cita_Game>();
            game.panelPlayerList = players;
            // The dialog panels: hidden until the code opens them (hidden after the game's fields are wired to them).
            foreach (Component panel in new Component[] { game.panelSelectCard, game.panelSelectCoinOrCardAction, game.panelPreviewOrDestroyCard,
                game.panelImplementActionByHero, game.panelPlayerAcitonHint, game.panelUseCardSkillHint }) panel.gameObject.SetActive(false);
            GameObject audio = game.resourceRoot.prefab_AudioManager;
            for (int i = 0; i < 4; i++) audio.AddComponent<AudioSource>();
            audio.AddComponent<Cita_AudioManager>();
        }

        /// <summary>n children of parent named path0..path(n-1), as a scene's list of slots.</summary>
        internal static GameObject[] BoardSlots(Transform parent, string path, int n)
        {
            var a = new GameObject[n];
            for (int i = 0; i < n; i++) a[i] = parent.Find(path + i).gameObject;
            return a;
        }

        static UnityEngine.UI.Image[] BoardImages(GameObject[] slots) { return System.Array.ConvertAll(slots, g => g.AddComponent<UnityEngine.UI.Image>()); }

        /// <summary>Every GameObject field of c becomes a prefab (an asset outside the scene) named after it.</summary>
        internal static void BoardPrefabs(Component c, string folder)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == typeof(GameObject)) Set(c, f.Name, Resources.Load("Prefabs/" + folder + "/" + f.Name) as GameObject);
        }

        /// <summary>The components below root: each empty Sprite[] field gets n blanks, and each field holding a blank
        /// the stand-in made for it, whose type has one panel directly on the Canvas, points at that panel instead.</summary>
        internal static void BoardWire(Transform root, int n)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
                for (System.Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(all | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (f.FieldType == typeof(Sprite[]) && ((Sprite[])v).Length == 0) f.SetValue(c, Blanks<Sprite>(n, f.Name));
                        if (!(v is Component blank) || blank.name != f.Name || blank.transform.parent != c.transform) continue;
                        Component[] panels = Canvas().Cast<Transform>().SelectMany(p => p.GetComponents<Component>()).Where(p => f.FieldType.IsInstanceOfType(p)).ToArray();
                        if (panels.Length == 1) Set(c, f.Name, panels[0]);
                    }
        }

        /// <summary>Every Sprite[] field of c gets n blank sprites, as the sprite sheets would hold.</summary>
        internal static void BoardSprites(Component c, int n)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == typeof(Sprite[])) f.SetValue(c, Blanks<Sprite>(n, f.Name));
        }
    }
}
