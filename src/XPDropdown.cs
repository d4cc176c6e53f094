/*
 * Extends Unity's Dropdown so that opening the list also adds a dim overlay to the main panel and
 * shows an up arrow. Closing the list removes the overlay and picks a down arrow based on the
 * selected value. The arrow sprites come from an XPDropdownArrow on the same object. The overlay
 * is found and removed by its name "maskImage" under UIRootManager's main panel.
 */
using UnityEngine.UI;
using UnityEngine;

//打开下拉列表时创建遮罩并切换箭头图片，关闭时销毁遮罩

public class XPDropdown : Dropdown
{
    //重载创建blocker方法,创建全屏的遮罩
    protected override GameObject CreateBlocker(Canvas rootCanvas)
    {
        CreatMask();
        captionImage.sprite = gameObject.GetComponent<XPDropdownArrow>().blue_arrow_up;
        return base.CreateBlocker(rootCanvas);
    }

    //重载销毁blocker方法,销毁全屏的遮罩
    protected override void DestroyBlocker(GameObject blocker)
    {
        DestroyMask();
        base.DestroyBlocker(blocker);

        // Option 0 gets the gray down arrow, and any other selection gets the blue one.
        if (value == 0)
        {
            captionImage.sprite = gameObject.GetComponent<XPDropdownArrow>().gray_arrow_down;
        }
        else
        {
            captionImage.sprite = gameObject.GetComponent<XPDropdownArrow>().blue_arrow_down;
        }
    }

    private void CreatMask()
    {
        // If a mask already exists it is kept, so at most one exists at a time.
        if (UIRootManager.Instance.transMainPanel.Find("maskImage"))
        {
            return;
        }
        GameObject img = new GameObject("maskImage", typeof(Image));
        img.transform.SetParent(UIRootManager.Instance.transMainPanel);
        img.transform.SetAsLastSibling();
        img.transform.localScale = Vector3.one;
        img.GetComponent<Image>().color = new Color(0, 0, 0, 0.4f);//透明黑

        RectTransform rt = img.GetComponent<RectTransform>();
        rt.pivot = Vector3.zero;
        // The anchors span the bottom edge across the full width, so the mask's height comes from
        // the top offset set below.
        rt.anchorMax = Vector2.right;
        rt.anchorMin = Vector2.zero;
        rt.SetPositionAndRotation(Vector3.zero, Quaternion.identity);


        //计算扩充的大小
        Transform parent = UIRootManager.Instance.transMainPanel;
        Transform target = parent.Find("UpPanel/Encyclopedia/FilterGroup");        //筛选类型，选出类型，剩下部分黑化
        float matchValue = base.transform.root.GetComponent<CanvasScaler>().matchWidthOrHeight;
        float bottonTargetY = 0;
        if (matchValue == 0)
        {
            // Converts the target's y into reference units. With width matching 750 units span the
            // screen width, so y 900 on a 1125-wide screen gives 600; height matching uses 1334
            // across the screen height.
            bottonTargetY = target.position.y * 750 / (float)Screen.width;
        }
        else if (matchValue == 1)
        {
            bottonTargetY = target.position.y * 1334 / (float)Screen.height;
        }
        else
        {
            // Any other match value leaves bottonTargetY at 0.
            Debug.LogError("undefined canvas scaler match mode");
        }
        // Subtracts the target's rect height from its converted y, e.g. 600 - 80 = 520, which
        // becomes the mask's top offset.
        float unmaskHeight = bottonTargetY - target.GetComponent<RectTransform>().rect.height;
        rt.offsetMax = new Vector2(0, unmaskHeight);
    }

    private void DestroyMask()
    {
        Transform parent = UIRootManager.Instance.transMainPanel;
        // Lookup is by name, so a mask made by any XPDropdown instance is removed.
        Transform maskImg = parent.Find("maskImage");
        if (maskImg)
        {
            GameObject.Destroy(maskImg.gameObject);
        }
    }
}
