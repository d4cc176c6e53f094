// The Gizmos scene: Root (found by name by NetRecvMsgGizmos) with its game control and UI root
// (Canvas/RootScale), the four player panels (turn, voice and finished flags hidden), the table's slots (4/3/2 face-up card slots per level,
// six ball slots, ten slots for paid balls), the five skill rows of the local player and of the
// skills panel (ten slots each: slot child 1 the skill image and the count badge, hidden), the pulled-ball flags, the action
// flags' and buffs' highlight (child 0), the card prefabs' hidden highlight and price badge (a copy's Awake makes its
// star slots, hidden), and every sprite table the editor fills (blank sprites, enough for each index used).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildGizmos()
        {
            var root = new GameObject("Root");
            root.transform.Find("Canvas/RootScale"); // the UI root: replay panel and result dialog go under it
            var game = root.AddComponent<Gizmos_GameControl>();
            for (int i = 0; i < 4; i++)
            {
                var player = (Gizmos_PlayerControl)Make(Canvas(), "Players/Player" + i, typeof(Gizmos_PlayerControl));
                BlankSpriteLists(player);
                foreach (GameObject flag in new[] { player.flag_turn, player.flag_speaking, player.flag_cover }) flag.SetActive(false); // the turn, a speaker, a finished seat show them
                game.playerControls.Add(player);
            }
            for (int i = 0; i < 4; i++) game.transform_card1_show.Add(game.transform_deskCard1.Find("Show" + i));
            for (int i = 0; i < 3; i++) game.transform_card2_show.Add(game.transform_deskCard2.Find("Show" + i));
            for (int i = 0; i < 2; i++) game.transform_card3_show.Add(game.transform_deskCard3.Find("Show" + i));
            for (int i = 0; i < 6; i++) game.transform_balls.Add(game.transform_ballBox.Find("Ball" + i));
            for (int i = 0; i < 10; i++) game.transform_exchangeBalls.Find("Slot" + i); // where paid balls fly
            GizmosSkillRows(game.transform_skillBox, game.transform_skills);
            GizmosSkillRows(game.showPlayerSillControl.transform, game.showPlayerSillControl.transform_skills);
            for (int i = 0; i < 4; i++) game.pullStoneFlag.Add(root.transform.Find("PullFlags/Flag" + i).gameObject);
            game.btn_skillBox.transform.Find("Arrow");
            // The own box as CleanSkillBox leaves it: the slots past six and the expand button show only for a seventh skill type.
            foreach (Transform row in game.transform_skills) for (int j = 6; j < 10; j++) row.GetChild(j).gameObject.SetActive(false);
            game.btn_skillBox.gameObject.SetActive(false);
            foreach (GameObject flag in new[] { game.flag_chooseNum, game.flag_searchNum, game.flag_orderNum, game.buff_forbidOrder, game.buff_forbidSearch,
                game.buff_freeBuildCard1Num, game.buff_buildCard2Minus1Ball, game.buff_buildOrderCardMinus1Ball, game.buff_buildSearchCardMinus1Ball })
                flag.transform.Find("Highlight");
            foreach (GameObject prefab in new[] { game.Prefab_Card, game.Prefab_DeskCard })
                if (prefab.GetComponents<Gizmos_CardControl>().Length == 0)
                {
                    var card = prefab.AddComponent<Gizmos_CardControl>();
                    card.bg_hightlight.SetActive(false);
                    card.numImage.gameObject.SetActive(false);
                }
            BlankSpriteLists(game);
            game.audioPlayer.sounds = Blanks<AudioClip>(1, "clip");
            // The pay view: per colour (black, blue, yellow, red) a change and a split button with its label,
            // two counts (gained, own); the change picker (child 1 its arrow) with three colours; the any-colour
            // picker with four.
            Gizmos_PayBallsControl pay = game.payBallsControl;
            Transform payT = pay.transform;
            var counts = new[] { pay.text_blackNums, pay.text_blueNums, pay.text_yellowNums, pay.text_redNums };
            for (int c = 0; c < 4; c++)
            {
                pay.btn_changes.Add((Button)Make(payT, "Change" + c, typeof(Button)));
                payT.Find("Change" + c + "/Text").gameObject.AddComponent<Text>();
                pay.btn_doubles.Add((Button)Make(payT, "Double" + c, typeof(Button)));
                payT.Find("Double" + c + "/Text").gameObject.AddComponent<Text>();
                for (int k = 0; k < 2; k++) counts[c].Add((Text)Make(payT, "Count" + c + "_" + k, typeof(Text)));
                pay.btn_chooseViewBalls.Add((Button)Make(pay.view_chooseBalls.transform, "Ball" + c, typeof(Button)));
            }
            pay.view_choose.transform.Find("Bg"); pay.view_choose.transform.Find("Arrow");
            for (int c = 0; c < 3; c++) pay.btn_chooseBalls.Add((Button)Make(pay.view_choose.transform, "Arrow/Ball" + c, typeof(Button)));
            BlankSpriteLists(pay);
            pay.view_choose.SetActive(false);
            pay.view_chooseBalls.SetActive(false);
            // The card, search, pay, board and skill panels, the board's build button (off, as CloseView leaves it), the
            // ball-return flags and buttons, the finish button, a skill's light chains (the card chain holding its three) and
            // the exit and give-up alerts, each holding its cancel and confirm: hidden until the code opens them.
            foreach (GameObject b in new[] { game.btn_cancelEixtGame, game.btn_sureEixtGame }) b.transform.SetParent(game.alertView_exit.transform, false);
            foreach (GameObject b in new[] { game.btn_cancelSurrenderGame, game.btn_sureSurrenderGame }) b.transform.SetParent(game.alertView_surrender.transform, false);
            foreach (Component chain in new[] { game.cardLightChain1, game.cardLightChain2, game.cardLightChain3 }) chain.transform.SetParent(game.cardLightChain.transform, false);
            game.showCardsBoardControl.Btn_Build.interactable = false;
            foreach (Component panel in new Component[] { game.chooseCardControl, game.searchCardsControl, pay, game.showCardsBoardControl, game.showPlayerSillControl,
                game.showCardsBoardControl.Btn_Build, game.lightChain })
                panel.gameObject.SetActive(false);
            foreach (GameObject hidden in new List<GameObject>(game.pullStoneFlag) { game.Btn_SubmitPullBalls, game.Btn_CancelPullBalls, game.Btn_FinishAction,
                game.cardLightChain, game.alertView_exit, game.alertView_surrender })
                hidden.SetActive(false);
            // The guide's two pages, read by index (ShowGuidePage, ShowGuideStep), each step hidden until shown:
            // page 0 four steps (the search, its deck, the view, a ball), page 1 seven (the card, its build, the
            // pay view's change, colour, split and build, the end).
            AlvaraGuidePages(game.guideView.transform, 4, 7);
            game.guideView.SetActive(false);   // shown as the guide starts
        }

        /// <summary>Hidden guide pages "Page0".. under VIEW, each with its hidden steps "Step0"...</summary>
        static void AlvaraGuidePages(Transform view, params int[] steps)
        {
            for (int page = 0; page < steps.Length; page++)
            {
                Transform p = view.Find("Page" + page);
                for (int k = 0; k < steps[page]; k++) p.Find("Step" + k).gameObject.SetActive(false);
                p.gameObject.SetActive(false);
            }
        }

        /// <summary>Five skill rows of ten slots (child 1 of a slot shows the skill), each with its Gizmos_SkillControl whose
        /// count badge holds its number; the skill and the badge hidden until a held skill shows them.</summary>
        static void GizmosSkillRows(Transform parent, List<Transform> rows)
        {
            for (int t = 0; t < 5; t++)
            {
                Transform row = parent.Find("Row" + t);
                for (int j = 0; j < 10; j++)
                {
                    Transform slot = row.Find("Skill" + j);
                    slot.Find("Bg"); slot.Find("Image").gameObject.SetActive(false);
                    var skill = slot.gameObject.AddComponent<Gizmos_SkillControl>();
                    skill.numImage.transform.SetParent(skill.gameObject_num.transform, false);
                    skill.gameObject_num.SetActive(false);
                }
                rows.Add(row);
            }
        }

        /// <summary>Fills each empty List&lt;Sprite&gt; field of a component with blank sprites.</summary>
        static void BlankSpriteLists(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType == typeof(List<Sprite>) && ((List<Sprite>)f.GetValue(c)).Count == 0)
                    f.SetValue(c, new List<Sprite>(Blanks<Sprite>(100, f.Name)));
        }
    }
}
