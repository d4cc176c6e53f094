// The MillionsOfDollars scene: Canvas/GameRoot (found by path by the handler and by
// MillionsOfDollars_GameRootControl.Instance) with the root and voice controls, six seats under
// playerRoot, the card and money prefabs' scripts, and the sprite arrays it indexes by role.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildMillionsOfDollars()
        {
            GameObject go = Canvas().Find("GameRoot").gameObject;
            // The voice control plays through the root's three audio sources: process, click, background.
            for (int i = 0; i < 3; i++) go.AddComponent<AudioSource>();
            var voice = go.AddComponent<MillionsOfDollars.MillionsOfDollars_GVoiceControl>();
            voice.processAudio = ModClips(20); voice.clickAudio = ModClips(20); voice.bgAudio = ModClips(20); voice.bgMusic = ModClips(20);
            voice.micBtnBgs = ModSprites("mic", 2); voice.speakerBtnBgs = ModSprites("speaker", 2);
            var g = go.AddComponent<MillionsOfDollars.MillionsOfDollars_GameRootControl>();
            for (int i = 0; i < 6; i++)
            {
                var seat = g.playerRoot.Find("Player" + i).gameObject;
                seat.AddComponent<MillionsOfDollars.MillionsOfDollars_PlayerItemControl>();
                seat.SetActive(false);
            }
            // The role picker: five role buttons named Image under ChooseRole/Roles, each with its
            // light and confirm button (hidden until picked).
            Transform panel = go.transform.Find("ChooseRole");
            Transform roles = panel.Find("Roles");
            for (int i = 0; i < 5; i++)
            {
                var role = new GameObject("Image", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
                role.transform.SetParent(roles, false);
                role.transform.Find("ImageLight").gameObject.SetActive(false);
                role.transform.Find("ButtonConfirm").gameObject.SetActive(false);
            }
            var picker = panel.gameObject.AddComponent<MillionsOfDollars.MillionsOfDollars_ChooseResultPanelCtrl>();
            Set(picker, "transRoles", roles);
            Set(g, "chooseRole", panel);
            for (int i = 0; i < 7; i++) g.table.Find("Roles/Role" + i).gameObject.AddComponent<UnityEngine.UI.Image>();
            g.roleSprites = ModSprites("role", 8);
            g.attitudeprites = ModSprites("attitude", 8);
            g.cardSprites = ModSprites("card", 8);
            foreach (Transform hidden in new[] { g.chooseRole, g.deal, g.dealDetail, g.dealRecv, g.chooseKick, g.explain })
                hidden.gameObject.SetActive(false);
        }

        static AudioClip[] ModClips(int n)
        {
            var list = new AudioClip[n];
            for (int i = 0; i < n; i++) list[i] = new AudioClip { name = "clip" + i };
            return list;
        }

        static Sprite[] ModSprites(string name, int n)
        {
            var list = new Sprite[n];
            for (int i = 0; i < n; i++) list[i] = new Sprite { name = name + i };
            return list;
        }
    }
}
