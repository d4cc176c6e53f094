// The Uno scene: the game controller with the seats, the table's card stack, the dialogs and the
// card prefabs its fields point at. Sprite and sound lists get blank entries, as the scene's art would.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildUno()
        {
            var go = new GameObject("Uno");
            go.SetActive(false);
            go.transform.SetParent(Canvas(), false);
            var game = go.AddComponent<Uno_GameController>();
            Transform t = go.transform;
            for (int i = 0; i < 6; i++)
            {
                var player = Make(t, "playerRoot/Player" + i, typeof(Uno_Player));
                BlankArtLists(player, 10); t.Find("playerRoot/Player" + i + "/cardsRoot/Back");
                // The offline and VIP marks start hidden (the room data shows them online); the seats
                // hold the computer players' names (chosen), which Awake blanks online.
                foreach (string mark in new[] { "offLine", "vip" }) Set(player, mark, Hidden(t, "playerRoot/Player" + i + "/" + mark, typeof(Image)).transform);
                if (i > 0) t.Find("playerRoot/Player" + i + "/TextName").gameObject.AddComponent<Text>().text = "机器人" + i + "号";
            }
            for (int i = 0; i < 10; i++) t.Find("available/Card" + i);
            for (int i = 0; i < 4; i++) t.Find("colorTip/Tip" + i);
            for (int i = 0; i < 6; i++) t.Find("chooseColor/Color" + i);
            var chooseColorDlg = t.Find("chooseColor").gameObject.AddComponent<Uno_ChooseColorDlg>();
            // The message box (another seat's colour, the challenge's result) stands outside the colour dialog, hidden.
            Set(chooseColorDlg, "msgBox", Hidden(t, "msgBox", typeof(Image)).gameObject);
            Set(chooseColorDlg, "msg", t.Find("msgBox/msg").gameObject.AddComponent<Text>());
            Set(game, "choosePlayerNum", Make(t, "ChoosePlayerNum", typeof(Uno_ChoosePlayerNumDlg)).transform);
            ((RectTransform)t.Find("cardsBtmRoot")).sizeDelta = new Vector2(560, 150);
            t.Find("cardsBtmRoot").gameObject.AddComponent<Uno_CardsBtmController>();
            t.Find("gameEnd").gameObject.AddComponent<Uno_GameEndDlg>();
            GameObject card = FieldPrefabOf(game, "prefab_cardBtm");
            card.AddComponent<Image>();
            card.AddComponent<Uno_CardInHand>();
            BlankArtLists(game, 13);
            BlankArtLists(t.GetComponentInChildren<Uno_AudioManager>(true), 20);
            foreach (string closed in new[] { "gameEnd", "chooseColor", "tutorial", "imgColorFly", "imgCastCard", "otherTipRoot" }) t.Find(closed).gameObject.SetActive(false);
            go.SetActive(true);
        }

        /// <summary>Fills a component's empty art lists (sprites, sounds) with n blank entries.</summary>
        static void BlankArtLists(Component c, int n)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type e = f.FieldType.GetElementType();
                if (!f.FieldType.IsArray || !(typeof(Sprite).IsAssignableFrom(e) || typeof(AudioClip).IsAssignableFrom(e))) continue;
                if (((Array)f.GetValue(c)).Length > 0) continue;
                Array a = Array.CreateInstance(e, n);
                for (int i = 0; i < n; i++) { var o = (UnityEngine.Object)Activator.CreateInstance(e); o.name = f.Name + i; a.SetValue(o, i); }
                f.SetValue(c, a);
            }
        }
    }
}
