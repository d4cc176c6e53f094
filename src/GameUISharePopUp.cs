using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Screenshot for sharing a score, on the GlobalListener object. ScreenShot saves the screen at the
/// end of the frame and then hands the file's path to Shareaction (GlobalListener.Share).
/// </summary>
public class GameUISharePopUp : MonoBehaviour
{
    public event Action<string> Shareaction;

    public void ScreenShot()
    {
        StartCoroutine(CaptureAndShare());
    }

    IEnumerator CaptureAndShare()
    {
        yield return new WaitForEndOfFrame();
        string imagePath = Application.persistentDataPath + "/ShareScreenShot.png";
        ScreenCapture.CaptureScreenshot(imagePath);
        // The file is written during the next frame on a device, so the path is handed on after it.
        yield return null;
        Action<string> action = Shareaction;
        // Each ScreenShot shares once: the handler added for it is removed again.
        Shareaction = null;
        if (action != null)
        {
            action(imagePath);
        }
    }
}
