/*
 * Adjusts the room canvas for a tall screen with a top cutout by nudging named children of the
 * given transform. The player list, room title content and stock price panel move down 60 units.
 * The user info, goods and speaker panels move up 30, and the title background gets a fixed height
 * of 160.
 */
using Manila;
using UnityEngine; 

public class MNL_FItScreen : MonoBehaviour
{
    /// <summary>
    /// Each offset is added to the current anchored position, so calling this twice moves the
    /// panels twice. Any child that is not found is skipped.
    /// </summary>
    public static void FitiPhoneX(Transform transform)
    {
        Transform node = transform.Find("PlayerInfo");
        if (node != null)
        {
            RectTransform rectTransform = node.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y - 60f);                     
        }

        Transform node2 = transform.Find("RoomTop/RoomTitleBg");
        if (node2 != null)
        {
            RectTransform rectTransform = node2.GetComponent<RectTransform>();
            // A width delta of 0 makes the background exactly as wide as its anchor span, while
            // the height is set outright rather than offset.
            rectTransform.sizeDelta = new Vector2(0 , 160f);
        }

        Transform node3 = transform.Find("RoomTop/Content");
        if (node3 != null)
        {
            RectTransform rectTransform = node3.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y - 60f);
        }

        Transform node4 = transform.Find("MarketStockPrice");
        if (node4 != null)
        {
            RectTransform rectTransform = node4.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y - 60f);
        }


        Transform node5 = transform.Find("UserInfo");
        if (node5 != null)
        {
            RectTransform rectTransform = node5.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + 30f);
        }  


        Transform node6 = transform.Find("PanelGoods");
        if (node6 != null)
        {
            RectTransform rectTransform = node6.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + 30f);
        }


        Transform node7 = transform.Find("PanelSpeaker");
        if (node7 != null)
        {
            RectTransform rectTransform = node7.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + 30f);
        }        
    }
}
