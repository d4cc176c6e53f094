/*
 * Takes a screenshot two ways: it saves a PNG under the streaming assets path, and at the end of
 * the frame it captures a texture and shows its 200x200 region starting at (200,200) in the child
 * Image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScreenShotTool : MonoBehaviour
{
    Texture2D lastTex;
    void Start()
    {
    }

    public void ScreenShot()
    {
        StartCoroutine(RecordFrame());
        ScreenCapture.CaptureScreenshot(Application.streamingAssetsPath + "/ScreenShot.png");
    }

    IEnumerator RecordFrame()
    {
        yield return new WaitForEndOfFrame();
        var tex = ScreenCapture.CaptureScreenshotAsTexture();
        transform.Find("Image").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(200, 200, 200, 200), new Vector2(.5f, .5f));
        // The previous capture is destroyed, so at most one texture from this tool stays alive.
        if (lastTex != null) Destroy(lastTex);
        lastTex = tex;
    }
}
