/*
 * Adapts the game HUD for a taller top inset: FitiPhoneX grows the GameTop background and the
 * tile-library top bar through SetIphoneXTop, and widens the player grid's vertical spacing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCS_FitScreen : MonoBehaviour {
    public static void FitiPhoneX(Transform transform) {
        // 顶部拉伸
        var imageBg = transform.Find("GameTop/ImageBg");
        SetIphoneXTop(imageBg);

        // 移动玩家图标
        imageBg.Find("Player").GetComponent<GridLayoutGroup>().spacing = new Vector2(5, 20);
        // 块库顶部拉伸
        SetIphoneXTop(transform.Find("TileLibrary/ImageTop"));
    }

    private static void SetIphoneXTop(Transform parentTransfrom) {
        var rectTransform = parentTransfrom.GetComponent<RectTransform>();
        // Width delta becomes 0 and height grows by 60 on each call, so calling twice adds 120.
        rectTransform.sizeDelta = new Vector2(0, rectTransform.sizeDelta.y + 60);
        if (parentTransfrom.childCount > 1) {
            parentTransfrom.Find("ImageDefault").gameObject.SetActive(false);
            parentTransfrom.Find("Image_X").gameObject.SetActive(true);
        }
    }
}
