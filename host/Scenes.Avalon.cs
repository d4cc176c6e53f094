// The Avalon scene: Canvas/GameRoot (found by path by the handler and Avalon_GameRootControl.Instance)
// with the root and voice controls (two audio sources: cues, music), ten seats under playerRoot
// (hidden until the room's players fill them), the mission grids, the sprite arrays the code indexes
// and the panel prefabs it copies under GameRoot.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildAvalon()
        {
            GameObject go = Canvas().Find("GameRoot").gameObject;
            go.AddComponent<AudioSource>();
            go.AddComponent<AudioSource>();
            var voice = go.AddComponent<Avalon.Avalon_GVoiceControl>();
            voice.fayanAudio = Blanks<AudioClip>(12, "clip"); voice.playerAudio = Blanks<AudioClip>(12, "clip"); voice.audios = Blanks<AudioClip>(20, "clip"); voice.bgMusic = Blanks<AudioClip>(2, "clip");
            voice.micBtnBgs = Blanks<Sprite>(2, "mic"); voice.speakerBtnBgs = Blanks<Sprite>(2, "speaker");
            var g = go.AddComponent<Avalon.Avalon_GameRootControl>();
            var seats = g.playerRoot.gameObject.AddComponent<Avalon.Avalon_PlayerRootControl>();
            seats.RoleSprites = new System.Collections.Generic.List<Sprite>(Blanks<Sprite>(10, "role"));
            // The role picker, a prefab copied on a seat's role card: a hidden role button a role (role r at child r-1,
            // with its role's art), ImageTop last, and the CanvasGroup its opening makes interactable.
            GameObject picker = Resources.Load<GameObject>("Avalon/RolePicker");
            bool made = picker.transform.childCount > 0;   // Resources.Load keeps the asset: its objects are made once
            for (int r = 1; r <= 10; r++)
            {
                GameObject role = picker.transform.Find("Role" + r).gameObject;
                if (!made) { role.AddComponent<Button>(); role.SetActive(false); }
                role.GetComponent<Image>().sprite = seats.RoleSprites[r - 1];
            }
            if (!made)
            {
                picker.transform.Find("ImageTop").gameObject.AddComponent<Image>();
                picker.AddComponent<CanvasGroup>().interactable = false;
                picker.AddComponent<Avalon.Avalon_RolePicker>();
            }
            Set(seats, "RolePickerPrefab", picker);
            for (int i = 0; i < 10; i++)
            {
                Transform seat = g.playerRoot.Find("Player" + i);
                seat.Find("ImageChoose").gameObject.SetActive(false);
                seat.gameObject.AddComponent<Avalon.Avalon_PlayerItemControl>();
                seat.gameObject.SetActive(false);
            }
            for (int i = 0; i < 5; i++)
            {
                g.bottom.Find("MissionCountGrid/Count" + i).gameObject.AddComponent<Text>();
                g.bottom.Find("MissionGrid/Mission" + i).gameObject.AddComponent<Image>();
            }
            g.bottom.Find("ButtonConfirm").gameObject.SetActive(false);
            g.missionSprites = Blanks<Sprite>(3, "mission");
            g.endBgs = Blanks<Sprite>(2, "end");
            // The vote, result, speaking-turn and assassination panels are prefabs kept outside the scene,
            // copied under GameRoot when shown; their result images hidden until one is shown.
            foreach (var (field, script) in new (string, System.Type)[] {
                ("panelVote", typeof(Avalon.Avalon_PanelVote)), ("panelVoteResult", typeof(Avalon.Avalon_PanelVoteResult)),
                ("panelActionVote", typeof(Avalon.Avalon_PanelActionVote)), ("panelActionVoteResult", typeof(Avalon.Avalon_PanelActionVoteResult)),
                ("panelActionVoteResultGray", typeof(Avalon.Avalon_PanelActionVoteResult)), ("panelSpeakTurn", typeof(Avalon.Avalon_PanelSpeakTurn)),
                ("panelAssassinResult", null) })
            {
                GameObject prefab = Resources.Load<GameObject>("Avalon/" + field);
                if (prefab.transform.childCount == 0)
                {
                    if (script != null) prefab.AddComponent(script);
                    foreach (string image in new[] { "ImageSuccess", "ImageSuccessTxt", "ImageFail", "ImageFailTxt" })
                        prefab.transform.Find(image).gameObject.SetActive(false);
                }
                Set(g, field, prefab);
            }
            foreach (Transform hidden in new[] { g.gameEnd, g.explain })
                hidden.gameObject.SetActive(false);
        }
    }
}
