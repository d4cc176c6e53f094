using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MessageBoxDlg : MonoBehaviour
{
    public delegate void CompleteFunc();
    private event CompleteFunc _func;
    private Sequence seq;
    /// <summary>
    /// Shows a toast that slides up from below the screen while fading in, waits, then slides off
    /// the top while fading out, destroys itself and runs the callback once.
    /// </summary>
    public void ShowMessage(string strContent, float stayTime, CompleteFunc completefunc)
    {
        _func = completefunc;
        GetComponentInChildren<Text>().text = strContent;

        Transform canvas = GameObject.Find("Canvas").transform;

        RectTransform rectTran = transform.GetComponent<RectTransform>();

        // Half the screen height plus half the box height plus 10 puts the box just out of view.
        float yFinal = Screen.height * 0.5f + rectTran.rect.height * 0.5f + 10;
        transform.localPosition = new Vector3(0, -yFinal, canvas.localPosition.z);

        Vector3 vPosMiddle = new Vector3(0, 0, canvas.localPosition.z);
        Vector3 vPosTop = new Vector3(0, yFinal, canvas.localPosition.z);


        
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        
        canvasGroup.alpha = 0;
        // Any running sequence is killed first, so a repeated call restarts the animation.
        if(seq!=null)
        {
            seq.Kill();
        }
        
        seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMove(vPosMiddle, 0.5f).SetEase(Ease.OutBack));
        seq.Join(canvasGroup.DOFade(1, 0.5f));
		// Example: stayTime 2 gives 0.5 in, 3 of pause and 0.5 out, 4 seconds in all.
		seq.AppendInterval(1.0f + stayTime);
        seq.Append(transform.DOLocalMove(vPosTop, 0.5f));
        seq.Join(canvasGroup.DOFade(0, 0.5f));
        seq.AppendCallback(OnComplete);
    }

    void OnComplete()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
        if (_func != null)
        {
            _func();
            _func = null;
        }
    }

    /// <summary>
    /// If the box is disabled early, the sequence is killed and the callback does not run.
    /// </summary>
    void OnDisable()
    {
        if(seq!=null)
        {
            seq.Kill();
        }
    }
}
