/*
 * Shifts a fixed set of UI elements under a given root sideways by 60 anchored-position units
 * each, leaving y unchanged. It moves PanelPlayer1, PanelRank, TribeCard_1 and the TextHint of
 * guide steps 2 and 3 right. It moves PanelPlayer2, TribeCard_2 and the other six step-2 items
 * left. Each element is found by a path relative to the root, and a missing top-level path is
 * skipped. The offset is added to the current position, so each call shifts everything again.
 */
using UnityEngine;
using UnityEngine.UI;
public class Wonder_FitScene : MonoBehaviour
{
    /// <summary>
    /// transform is the scene root that every Find path below is resolved against.
    /// </summary>
    public static void FitiPhoneX(Transform transform)
    {
        //适配 panelPlayer1后继往右移
        Transform transfrom1 = transform.Find("PanelPlayers/PanelPlayer1");
        if (transfrom1 != null)
        {
            RectTransform rt = transfrom1.GetComponent<RectTransform>();
            // Adds to the existing x: an x of 100 becomes 160, and a second call would make it
            // 220.
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + 60, rt.anchoredPosition.y);
        }
        //适配 panelPlayer2后继往左移
        Transform transfrom2 = transform.Find("PanelPlayers/PanelPlayer2");
        if (transfrom2 != null)
        {
            RectTransform rt = transfrom2.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x - 60, rt.anchoredPosition.y);
        }

        //panelRank右移
        Transform transRank = transform.Find("PanelRank");
        if (transRank != null)
        {
            RectTransform rt = transRank.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + 60, rt.anchoredPosition.y);
        }

        //TribeCard1右移
        Transform trans_tribecard1 = transform.Find("PanelSelectTribeCard/Content/TribeCard_1");
        if (trans_tribecard1 != null)
        {
            RectTransform rt = trans_tribecard1.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + 60, rt.anchoredPosition.y);
        }

        //TribeCard2左移
        Transform trans_tribecard2 = transform.Find("PanelSelectTribeCard/Content/TribeCard_2");
        if (trans_tribecard2 != null)
        {
            RectTransform rt = trans_tribecard2.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x - 60, rt.anchoredPosition.y);
        }

        //第二步
        Transform step2 = transform.Find("GameGuide/Step_2");
        if (step2 != null)
        {
            // Once Step_2 is found, all seven of these children must exist under it, because the
            // individual lookups are not null-checked.
            RectTransform rt = step2.Find("TextHint").GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + 60, rt.anchoredPosition.y);

            // Within step 2 only TextHint moves right; the three images and the three numbered
            // hints all move left.
            RectTransform rt1 = step2.Find("Image1").GetComponent<RectTransform>();
            rt1.anchoredPosition = new Vector2(rt1.anchoredPosition.x - 60, rt1.anchoredPosition.y);

            RectTransform rt2 = step2.Find("TextHint1").GetComponent<RectTransform>();
            rt2.anchoredPosition = new Vector2(rt2.anchoredPosition.x - 60, rt2.anchoredPosition.y);

            RectTransform rt3 = step2.Find("Image2").GetComponent<RectTransform>();
            rt3.anchoredPosition = new Vector2(rt3.anchoredPosition.x - 60, rt3.anchoredPosition.y);

            RectTransform rt4 = step2.Find("TextHint2").GetComponent<RectTransform>();
            rt4.anchoredPosition = new Vector2(rt4.anchoredPosition.x - 60, rt4.anchoredPosition.y);

            RectTransform rt5 = step2.Find("Image3").GetComponent<RectTransform>();
            rt5.anchoredPosition = new Vector2(rt5.anchoredPosition.x - 60, rt5.anchoredPosition.y);

            RectTransform rt6 = step2.Find("TextHint3").GetComponent<RectTransform>();
            rt6.anchoredPosition = new Vector2(rt6.anchoredPosition.x - 60, rt6.anchoredPosition.y);
        }


        //第三步
        Transform step3 = transform.Find("GameGuide/Step_3");
        if (step3 != null)
        {
            // Step_3 must contain a TextHint child once the step itself is found, since this
            // lookup is not null-checked.
            RectTransform rt = step3.Find("TextHint").GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + 60, rt.anchoredPosition.y);
        }


    }
}
