/*
 * Keeps the screen awake, forces landscape and, when the screen is wide enough for its height,
 * makes the canvas scale by width.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Stones
{
    public class CanvasFitter : MonoBehaviour
    {
        private void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);

            int screenWidth = 0;
            int screenHeight = 0;
            // Width and height are taken as the long and short sides, whatever the current
            // orientation. For example, 1080x1920 gives width 1920, height 1080 and aspect 0.5625,
            // which passes the test.
            if (Screen.width > Screen.height)
            {
                screenWidth = Screen.width;
                screenHeight = Screen.height;
            }
            else
            {
                screenWidth = Screen.height;
                screenHeight = Screen.width;
            }

            float aspect = (float)screenHeight / (float)screenWidth;
            if (aspect > 0.5622189f)
            {
                // Needs a CanvasScaler on this object; below the threshold, the scaler's existing
                // match value is left as it is.
                GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            }
        }
    }
}
