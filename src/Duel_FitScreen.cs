/*
 * Moves and resizes named panels under a given transform by fixed amounts. The two info panels and
 * the action hint move down 60 units, the self-info panel and the bottom menu move up 30, and the
 * two menu bars get fixed heights. Each child is found by name with Transform.Find and skipped
 * when absent. Offsets are added to the current anchoredPosition, so a second call shifts the
 * panels again.
 */
using UnityEngine;

public class Duel_FitScreen : MonoBehaviour
{


    public static void FitiPhoneX(Transform transform)
    {

        //玩家信息背景（用于放置玩家的图标， 昵称， 以及玩家的声望等级等）
        var PanelPlayerOpponentInfoTrans = transform.Find("PanelPlayerOpponentInfo");
        if (PanelPlayerOpponentInfoTrans != null)
        {
            RectTransform PanelPlayerOpponentInfo = PanelPlayerOpponentInfoTrans.GetComponent<RectTransform>();
            PanelPlayerOpponentInfo.anchoredPosition = new Vector2(PanelPlayerOpponentInfo.anchoredPosition.x, PanelPlayerOpponentInfo.anchoredPosition.y - 60);
        }

        //上面按钮
        var TopBtnMenuBg = (transform.Find("TopBtnMenuBg"));
        if (TopBtnMenuBg != null)
        {
            // A sizeDelta width of 0 makes the width equal to the anchor span. With horizontally
            // stretched anchors the bar spans its parent; with point anchors it ends up zero wide.
            TopBtnMenuBg.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 170);
        }


        //上面的提示
        var PanelGameActionHintTrans = transform.Find("PanelGameActionHint");
        if (PanelGameActionHintTrans != null)
        {
            RectTransform PanelGameActionHint = PanelGameActionHintTrans.GetComponent<RectTransform>();
            PanelGameActionHint.anchoredPosition = new Vector2(PanelGameActionHint.anchoredPosition.x, PanelGameActionHint.anchoredPosition.y - 60);
        }


        //玩家信息背景（用于放置玩家的图标， 昵称， 以及玩家的声望等级等）
        var PanelPlayerSelfInfoTrans = transform.Find("PanelPlayerSelfInfo");
        if (PanelPlayerSelfInfoTrans != null)
        {
            RectTransform PanelPlayerSelfInfo = PanelPlayerSelfInfoTrans.GetComponent<RectTransform>();
            PanelPlayerSelfInfo.anchoredPosition = new Vector2(PanelPlayerSelfInfo.anchoredPosition.x, PanelPlayerSelfInfo.anchoredPosition.y + 30);
        }

        //下面按钮
        var BottomBtnMenuBg = transform.Find("BottomBtnMenuBg");

        if (BottomBtnMenuBg != null)
        {
            RectTransform BottomBtnMenu = BottomBtnMenuBg.GetComponent<RectTransform>();
            BottomBtnMenu.anchoredPosition = new Vector2(BottomBtnMenu.anchoredPosition.x, BottomBtnMenu.anchoredPosition.y + 30);
            // Sets the height to 140 after the 30-unit shift. The width rule is the same as for
            // TopBtnMenuBg.
            BottomBtnMenu.sizeDelta = new Vector2(0, 140);

        }



    }


}
