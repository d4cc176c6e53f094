// The Stones scene: Canvas/Root (found by path by NetRecvMsgStones) with its StonesGame, laid out
// by child index as StonesGame.Table.cs documents: four player panels (hidden until a seat uses one;
// child 0 turn ring, child 1 choose box with a card slot and three stone slots, child 7 fortress
// count, child 8 skill mark), the guide's pages, the card group's face-up slots, draw piles, noble and reserve slots (and the east
// layout's), the result panel's four rows (ten cells each, read by index), and the prefabs (cards
// read by child index, each with an audio player that has a sound).
using UnityEngine;
using Stones;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildStones()
        {
            Transform rootT = Canvas().Find("Root");
            var game = rootT.gameObject.AddComponent<StonesGame>();
            for (int i = 0; i < 4; i++)
            {
                Transform p = game.playersLayer.transform.Find("Player" + i);
                for (int k = 0; k < 8; k++) p.Find("C" + k);
                p.Find("SkillMark").gameObject.SetActive(false);   // child 8, shown in the trade-way mode
                for (int k = 0; k < 4; k++) p.GetChild(1).Find("Slot" + k);
                p.gameObject.AddComponent<Player>();
                p.localPosition = SeatCorner(i);   // gifts fly between the seats
                p.gameObject.SetActive(false);
            }
            for (int i = 0; i < 40; i++) game.cardGroup.transform.Find("Slot" + i);
            for (int i = 0; i < 45; i++) game.cardGroup_east.transform.Find("Slot" + i);
            game.audioPlayer.sounds = Blanks<AudioClip>(30, "clip");
            var result = game.view_gameOver.GetComponent<GameResult>();
            IndexedChildren(result.playerResultGroup.transform, 4, 10, 1);
            result.vsView.SetActive(false);   // shown by the result of a 2V2 room
            game.view_gameOver.SetActive(false);
            // The guide's four pages, read by index (StonesGame.StartNextGuideStep), hidden until shown:
            // pages 1 and 2 hold six screens, page 3 four; a page opens on its first screens.
            int[] screens = { 0, 6, 6, 4 };
            for (int page = 0; page < 4; page++)
            {
                Transform p = game.GuideView.transform.Find("Page" + page);
                for (int k = 0; k < screens[page]; k++) p.Find("Screen" + k).gameObject.SetActive(k == 0 || page == 1 && k == 1);
                p.gameObject.SetActive(false);
            }
            game.GuideView.SetActive(false);
            game.GuideView_downArrow.SetActive(false);
            foreach (GameObject prefab in new[] { game.Prefab_card, game.Prefab_cards, game.Prefab_stone, game.Prefab_noble, game.Prefab_city, game.Prefab_skillcard })
            {
                if (prefab != game.Prefab_stone && prefab.transform.childCount == 0) IndexedChildren(prefab.transform, 10, 4, 2);
                if (prefab == game.Prefab_card || prefab == game.Prefab_cards)
                    foreach (Transform mark in prefab.transform.GetChild(6)) mark.gameObject.SetActive(false);   // the honour mode's fortress marks
                var audio = prefab.GetComponent<AlvaraAudioPlayer>();
                if (audio.sounds.Length == 0) audio.sounds = Blanks<AudioClip>(5, "clip");
            }
        }

        /// <summary>Children by index, as a prefab read by GetChild(i).GetChild(j)... would have them.</summary>
        internal static void IndexedChildren(Transform t, params int[] breadths)
        {
            if (breadths.Length == 0) return;
            for (int i = 0; i < breadths[0]; i++) IndexedChildren(t.Find("C" + i), breadths[1..]);
        }
    }
}
