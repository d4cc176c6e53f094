/*
 * Shows a text toast that widens to fit its message, holds, shrinks back and destroys itself,
 * firing ondestroy when it is gone. The text width is measured, padded by 105 and clamped to the
 * range 300–750. Each tween phase takes 0.5 s, or half that when another message is waiting.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LLMessageBox : MonoBehaviour
{
    public Action ondestroy;

    private readonly int maxWidth = 750;
    private readonly int fitWidth = 300;
    private readonly Vector2 startSize = new Vector2(100, 126);

    public void ShowLLMessageBox(string message, bool bHasMessageWaiting)
    {
        float duringTime = 0.5f;
        if (bHasMessageWaiting) 
        {
            duringTime /= 2;
        }
        Text messageText = this.transform.Find("ImageMask/Text").GetComponent<Text>();
        messageText.text = message;
        int lengthOfText = CommonFunc.CalculateLengthOfText(message, messageText);
        messageText.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lengthOfText);
        // Example: a measured width of 40 gives 145, which is clamped up to 300; a measured width
        // of 700 gives 805, which is clamped down to 750.
        int width = lengthOfText + 105;

        width = Mathf.Clamp(width, fitWidth, maxWidth);

        RectTransform rect = this.GetComponent<RectTransform>();
        rect.DOSizeDelta(new Vector2(width, startSize.y), duringTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The shrink waits three phase lengths: 1.5 s normally, or 0.75 s when a message is
            // waiting.
            rect.DOSizeDelta(startSize, duringTime).SetEase(Ease.Linear).SetDelay(duringTime * 3).OnComplete(() =>
            {
                GameObject.Destroy(gameObject);
            });
        });
    }

    private void OnDestroy()
    {
        if (ondestroy != null)
        { 
            // ondestroy runs on any destruction of this object, not only the one at the end of the
            // shrink tween.
            ondestroy();
        }
    }
}
