/*
 * Shows a score popup for a flag. ShowScore sets the flag sprite and a category label, then runs a
 * DOTween sequence that slides the dialog to x 0 while it fades in and holds it on screen.
 * OnComplete then puts x back to the value recorded in Awake and hides the dialog again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CCS_GainScoreDlg : MonoBehaviour {
    public Sprite[] spriteFlag;
    Sequence seq;
    float originX;

    void Awake() {
        originX = transform.localPosition.x;
    }

    public void ShowScore(CCS_FlagColor fc, int flagPosType, int num, int score) {
        Image imageFlag = transform.Find("ImageFlag").GetComponent<Image>();
        int spriteIndex = (int)fc;
        // Enum values outside spriteFlag keep the previous sprite.
        if (spriteIndex >= 0 && spriteIndex < spriteFlag.Length) {
            imageFlag.sprite = spriteFlag[spriteIndex];
        }

        Text textScore = transform.Find("TextScore").GetComponent<Text>();
        // flagPosType values other than 1 to 4 leave the previous label text in place.
        switch (flagPosType) {
            case 1:
                textScore.text = string.Format("寺庙：+{0}分", score);
                break;
            case 2:
                textScore.text = string.Format("土地：+{0}分", score);
                break;
            case 3:
                textScore.text = string.Format("道路：+{0}分", score);
                break;
            case 4:
                textScore.text = string.Format("城堡：+{0}分", score);
                break;
        }

        var cv = transform.GetComponent<CanvasGroup>();
        cv.alpha = 0;

        if (seq != null) {
            // Kill(false) stops an unfinished popup without completing it, so its OnComplete is
            // skipped and the new slide starts from wherever the dialog currently sits.
            seq.Kill(false);
        }

        // 应飞行0.3s,多增加1s显示得分，作为奖励战动画
        float extend = 1.3f;

        seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutBack));
        seq.Join(cv.DOFade(1, 0.3f));
        seq.AppendInterval(extend);
        seq.AppendCallback(OnComplete);
    }

    void OnComplete() {
        transform.localPosition = new Vector3(originX, transform.localPosition.y, transform.localPosition.z);
        transform.GetComponent<CanvasGroup>().alpha = 0;
    }
}
