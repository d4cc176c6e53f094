/*
 * Shifts selected UI elements under the given root 60 units right along x. Each element is found
 * by path with Transform.Find and is skipped when the path is missing. The shift is added to the
 * current anchoredPosition, so calling the method twice moves everything 120 units.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spice_FitScene : MonoBehaviour
{
    public static void FitiPhoneX(Transform transform){

        Transform posPanel0Left = transform.Find("PanelPlayers/PanelPlayer0/Content/Left");
        if(posPanel0Left != null){
            RectTransform posPanel0LeftTransform = posPanel0Left.GetComponent<RectTransform>();
            posPanel0LeftTransform.anchoredPosition = new Vector2(posPanel0LeftTransform.anchoredPosition.x + 60, posPanel0LeftTransform.anchoredPosition.y);
        }

        // Moves whole panels for players 1 to 4, while for player 0 only the Left content and the
        // two animation anchors below are moved.
        for(int i = 1; i < 5; i++){
            Transform posPanel1 = transform.Find("PanelPlayers/PanelPlayer"+i);
            if(posPanel1 != null){
                RectTransform posPanel1Transform = posPanel1.GetComponent<RectTransform>();
                posPanel1Transform.anchoredPosition = new Vector2(posPanel1Transform.anchoredPosition.x + 60, posPanel1Transform.anchoredPosition.y);
            }
        }


        Transform posPanel0Anim= transform.Find ("PanelPlayers/PanelPlayer0/AnimScoreHappy");
        if (posPanel0Anim != null) {
            RectTransform posPanel0AnimTransform = posPanel0Anim.GetComponent<RectTransform> ();
            posPanel0AnimTransform.anchoredPosition = new Vector2 (posPanel0AnimTransform.anchoredPosition.x + 60, posPanel0AnimTransform.anchoredPosition.y);
        }

        Transform posPanel0_2_1_Spice= transform.Find ("PanelPlayers/PanelPlayer0/PosAnimAddSpiceScore");
        if (posPanel0_2_1_Spice != null) {
            RectTransform posPanel0_2_1_SpiceTransform = posPanel0_2_1_Spice.GetComponent<RectTransform> ();
            posPanel0_2_1_SpiceTransform.anchoredPosition = new Vector2 (posPanel0_2_1_SpiceTransform.anchoredPosition.x + 60, posPanel0_2_1_SpiceTransform.anchoredPosition.y);
        }

        Transform Step_1 = transform.Find ("GameGuide/Step_1");
        if (Step_1 != null) {
            // Only children at indexes 6 to 9 of Step_1 move: with 8 children just 6 and 7 shift,
            // and with 6 or fewer none do.
            for(int i = 0; i < Step_1.childCount; i++){
                if (i >= 6 && i <= 9 && Step_1.GetChild (i) != null) {
                    RectTransform Step_1Transform = Step_1.GetChild (i).GetComponent<RectTransform> ();
                    Step_1Transform.anchoredPosition = new Vector2 (Step_1Transform.anchoredPosition.x + 60, Step_1Transform.anchoredPosition.y);
                }
            }
        }

        // Step_9 moves as a whole, unlike Step_1, where only some children move.
        Transform Step_9 = transform.Find ("GameGuide/Step_9");
        if (Step_9 != null) {
            RectTransform Step_9Transform = Step_9.GetComponent<RectTransform> ();
            Step_9Transform.anchoredPosition = new Vector2 (Step_9Transform.anchoredPosition.x + 60, Step_9Transform.anchoredPosition.y);
        }

    }
}
