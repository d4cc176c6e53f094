/*
 * Adjusts the main canvas layout to give a taller top area. It finds each panel under the given
 * root by path, then enlarges its header (148 units, or 160 for Friend and Support) or moves its
 * scroll area's top edge down.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class HallFitScreen
{
    /// <summary>
    /// Every path must exist under transform, because each Find result is used without a null
    /// check. A missing panel throws and stops the remaining adjustments.
    /// </summary>
    public static void FitiPhoneX(Transform transform) {
        /*大厅底部*/
        transform.Find("HallBottom").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 138);

        //大厅
        transform.Find("Hall/Top/ImageBG").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        // anchorMax is shifted rather than set, so each call moves the top edge down again. With a
        // top anchor of 1, one call gives 0.958.
        transform.Find("Hall/ScrollView").GetComponent<RectTransform>().anchorMax += Vector2.down * 0.042f;

        //房间
        transform.Find("Room/ImageTop").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        // A y offset of -332 puts the top edge 332 units below its anchor, and an x of 0 keeps the
        // right edge on it.
        transform.Find("Room/PlayerInfoRoot").GetComponent<RectTransform>().offsetMax = new Vector2(0, -332);

        //个人中心
        transform.Find("Personal/Top").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        transform.Find("Personal/Scroll View").GetComponent<RectTransform>().anchorMax += Vector2.down * 0.01f;

        //排行榜

        transform.Find("Rank/ImageTop").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        //回顾
        transform.Find("RecordInfo/ImageBG").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        //好友
        Transform friend = transform.Find("Friend");
        friend.Find("ImageHeader").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 160);
        friend.Find("Loop Vertical Scroll Rect").GetComponent<RectTransform>().offsetMax = new Vector2(0, -180);

        //客服
        Transform support = transform.Find("Support");
        support.Find("ImageHeader").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 160);
        Transform scrollview = support.Find("Scroll View");
        // Keeps the current horizontal offset and only lowers the top edge to 246 units below the
        // anchor.
        scrollview.GetComponent<RectTransform>().offsetMax = new Vector2(scrollview.GetComponent<RectTransform>().offsetMax.x, -246);


        //成就
        transform.Find("Achievement/Top").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
        RectTransform rectTransform5 = transform.Find("Achievement/ImageBg").GetComponent<RectTransform>();
        rectTransform5.offsetMax = new Vector2(rectTransform5.offsetMax.x, -170);

        //比赛

        transform.Find("Competition/ImageTitleBg").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
        // The three Competition areas move down by the same 0.04 of the parent height, so they
        // stay aligned.
        transform.Find("Competition/Loop Vertical Scroll Rect").GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;
        transform.Find("Competition/Detail Scroll View").GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;
        transform.Find("Competition/Schedule").GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;

    }
}
