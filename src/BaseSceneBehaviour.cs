/*
 * Shared helpers for scene behaviours. One is a lazily created toast that slides down from above
 * the screen, shows a message for a second and slides back out. The others adapt the main camera's
 * field of view, scale transforms on particular phones and set the CanvasScaler match mode. The
 * toast object and its tween sequence are kept between calls, so a new toast first completes the
 * previous animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/*
 * 所有窗口的基类，提供常用功能
 */

public class BaseSceneBehaviour : MonoBehaviour {
    private GameObject toast;                // toast控件
    private Sequence toastSequence;          // toast动画序列


	// 显示toast
    public void ShowToast(string msg){
        if (!toast) {
            toast = Instantiate(Resources.Load("Prefabs/Stones/toast")) as GameObject;
            toast.transform.SetParent(GameObject.Find("Canvas").transform, false);
        }
        toast.transform.SetAsLastSibling();
        Text toastText = toast.transform.Find("Text").gameObject.GetComponent<Text>();

        float setWidth = 500;   // 默认toast宽度
        float setHeigth = 80;   // 默认toast高度

        // Glyphs must be in the font texture before GetCharacterInfo can report their advance
        // widths, which are summed to give the text's pixel width.
        toastText.font.RequestCharactersInTexture(msg, toastText.fontSize, FontStyle.Normal);
        CharacterInfo characterInfo;
        float strlen = 0;
        for (int i = 0; i < msg.Length; i++){
            toastText.font.GetCharacterInfo(msg[i], out characterInfo, toastText.fontSize);
            strlen += characterInfo.advance;
        }

        // Short text shrinks the box to the text width plus 120 of padding. Longer text keeps
        // width 500 and grows 40 per 380-pixel line; for example, a width of 900 gives ceil(2.37)
        // = 3 lines, so the height is 160.
        if (strlen < 380) {
            setWidth = strlen + 120;
        }else{
            setHeigth = 40 * Mathf.Ceil(strlen / 380) + 40;
        }

        toast.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(setWidth, setHeigth);//尺寸
        // The start position sits half the box height above y 667, and the sequence returns the
        // toast there at the end.
        toast.transform.localPosition = new Vector3(0, 667 + setHeigth / 2, 0);

        // Completing the old sequence runs its OnComplete, which hides the toast, so
        // SetActive(true) must come after this.
        if (toastSequence != null)
            toastSequence.Complete();
        toast.SetActive(true);          // 显示
        toastText.text = msg;        // 设置文字

        toastSequence = DOTween.Sequence();
        toastSequence.Append(toast.transform.DOLocalMove(new Vector3(0, 300, 0), 0.3f).SetEase(Ease.OutBack));
        toastSequence.AppendInterval(1);
        toastSequence.Append(toast.transform.DOLocalMove(new Vector3(0, 667 + setHeigth / 2, 0), 0.2f));
        toastSequence.OnComplete(ToastComplete);
    }

    private void ToastComplete() {
        toast.SetActive(false);     // 隐藏
    }

    /*
	 * 适配主摄像机视角大小，使其能根据画面比例进行调整
	 * aimWidth和aimHeight代表了设计时候画面的宽高
	 * aimFiled代表设计时候的主摄像机视角大小
	 */
    public void FitMainCameraFieldViewToScreen(int aimWidth, int aimHeight, float aimField) {
        float width = (float)Screen.width;
        float height = (float)Screen.height;
        float ratio = width / height;
        // curRatio2 is the reciprocal of curRatio1, so the larger one is at least 1 and the field
        // of view never drops below aimField. For example, 750x1334 on a 1080x1920 screen gives
        // about 1.0005.
        float curRatio1 = (float)aimWidth / (float)aimHeight / ratio;

        ratio = height / width;
        float curRatio2 = (float)aimHeight / (float)aimWidth / ratio;

        Camera.main.fieldOfView = aimField * (curRatio1 > curRatio2 ? curRatio1 : curRatio2);
    }

    /*
	 * 针对一些特殊机型，如ipx，调整相关的transform
	 */
    public void FitSpecialPhonesOfTransform(Transform aimTransform) {
        if (CommonFunc.IsiPhoneX()) {
            aimTransform.transform.localScale = new Vector3(0.92f, 0.92f, 1);
        }
    }



    /*
     * 画布适配，主要适配手机、ipad等特殊屏幕
     */
    public void FitCanvasScaler(CanvasScaler scaler, bool isLandscape) {
        Screen.sleepTimeout = SleepTimeout.NeverSleep; // 常亮
        SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
        float maxLen = 0;
        float minLen = 0;
        if (Screen.width > Screen.height) {
            maxLen = Screen.width;
            minLen = Screen.height;
        } else {
            minLen = Screen.width;
            maxLen = Screen.height;
        }

        // Short side over long side is compared with 750/1334, about 0.562. A screen less
        // elongated than that, such as 4:3 at 0.75, matches width in landscape or height in
        // portrait; otherwise the scaler's setting is left as it was.
        float curScale = (float)minLen / (float)maxLen;
        float aimScale = (float)750 / (float)1334;
        if (curScale > aimScale) {//长宽比大于16:9，以750宽为基准
            scaler.matchWidthOrHeight = isLandscape ? 0 : 1;//长的屏幕，高度上完全匹配
        }
    }
}
