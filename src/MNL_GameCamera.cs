/*
 * Runs once at Start to widen an orthographic camera so that at least 7.5 world units fit across
 * the screen on narrow displays.
 */
using UnityEngine;

public class MNL_GameCamera : MonoBehaviour {
    //基本分辨率宽
    private float devWidth = 7.5f;

    private void Start() {
        float screenHeight = Screen.height;
        Camera camera = this.GetComponent<Camera>();
        float ortohSize = camera.orthographicSize;

        float sWidth = Screen.width * 1.0f / Screen.height;
        float width = ortohSize * 2 * sWidth;
        if (width < devWidth) {
            // For example, size 5 on a 9:16 screen gives a width of 5.625, so the size becomes 7.5
            // / 1.125 ≈ 6.67.
            ortohSize = devWidth / (2 * sWidth);
            camera.orthographicSize = ortohSize;
        }
    }
}
