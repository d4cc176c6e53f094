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
            voice.processAudio = Blanks<AudioClip>(20, "clip"); voice.clickAudio = Blanks<AudioClip>(20, "clip"); voice.bgAudio = Blanks<AudioClip>(20, "clip"); voice.bgMusic = Blanks<AudioClip>(20, "clip");
            voice.micBtnBgs = Blanks<Sprite>(2, "mic"); voice.speakerBtnBgs = Blanks<Sprite>(2, "speaker");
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
            g.roleSprites = Blanks<Sprite>(8, "role");
            g.attitudeprites = Blanks<Sprite>(8, "attitude");
            g.cardSprites = Blanks<Sprite>(8, "card");
            // The kick picker: seven role slots (the table's count), each an Image whose first child is its hidden
            // light, and the confirm button (hidden until a pick).
            var kick = g.chooseKick.gameObject.AddComponent<MillionsOfDollars.MillionsOfDollars_KickPanelControl>();
            for (int i = 0; i < 7; i++)
                kick.roles.Find("Role" + i).gameObject.AddComponent<UnityEngine.UI.Image>().transform.Find("ImageLight").gameObject.SetActive(false);
            g.chooseKick.Find("ButtonConfirm").gameObject.SetActive(false);
            // A received deal's note: the hidden template the code copies, with its text and close button.
            Transform recv = g.dealRecv.Find("ImageRecv");
            recv.Find("Text").gameObject.AddComponent<UnityEngine.UI.Text>();
            recv.Find("Button").gameObject.AddComponent<UnityEngine.UI.Button>();
            recv.gameObject.SetActive(false);
            // The declaration and tag lists (hidden until opened): one Button an entry, its sibling index the role's
            // (the five of MillionsOfDollars_Data.Role) or attitude's number (one an attitude sprite), 0 the blank.
            for (int k = 0; k <= 5; k++)
            {
                UnityEditor.Events.UnityEventTools.AddIntPersistentListener(Make(go.transform, "RoleGrid/ImageBg/Role" + k, typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick, g.OnClick_RoleList, k);
                Make(go.transform, "TagGrid/ImageBg/Tag" + k, typeof(UnityEngine.UI.Button));
            }
            for (int k = 0; k < g.attitudeprites.Length; k++)
                UnityEditor.Events.UnityEventTools.AddIntPersistentListener(Make(go.transform, "AttitudeGrid/ImageBg/Attitude" + k, typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick, g.OnClick_AttitudeList, k);
            foreach (Transform hidden in new[] { g.chooseRole, g.deal, g.dealDetail, g.chooseKick, g.explain, go.transform.Find("RoleGrid"), go.transform.Find("AttitudeGrid"), go.transform.Find("TagGrid") })
                hidden.gameObject.SetActive(false);
        }
    }
}
