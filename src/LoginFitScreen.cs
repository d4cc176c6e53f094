/*
 * On notched screens, sets the Top child of each main-panel page to a height of 148. Pages without
 * a Top child are skipped, and an x of 0 keeps the width set by the anchors.
 */
using UnityEngine;

/// <summary>
/// 登录场景在刘海屏上的适配：各界面顶部加高
/// </summary>
public class LoginFitScreen
{
    public static void FitiPhoneX(Transform transform)
    {
        Transform uiRoot = transform.Find("UIRoot");
        foreach (Transform page in uiRoot.Find("MainPanel/UpPanel"))
        {
            Transform top = page.Find("Top");
            if (top != null)
            {
                top.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
            }
        }
    }
}
