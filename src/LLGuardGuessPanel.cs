/*
 * Slides a card-guess panel in and out of view and reports the player's choice or cancellation
 * through two callbacks. Showing adds a sorting layer and a raycaster, activates the object, then
 * tweens the "Mask/BG" child down over one second. Only when that tween ends does the panel accept
 * input and mark itself shown. Hiding blocks input at once, tweens the background back up, then
 * strips the Canvas and GraphicRaycaster, deactivates the object and runs the given callback.
 * Because of this, a card's SelectCardCallBack fires only after the panel is gone. The show, hide
 * and card-click entry points do nothing while interaction is switched off in LLData.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LLGuardGuessPanel : MonoBehaviour
{
    public Action<int> SelectCardCallBack;
    public Action CancelCallBack;

    private bool isShow = false;

    /// <summary>
    /// Local y targets for the background: upPos is where it sits while hidden, downPos where it
    /// sits while shown.
    /// </summary>
    private int upPos = 842;
    private int downPos = -26;

    private void Start()
    {
    }

    /// <summary>
    /// 检查界面是否显示
    /// </summary>
    public bool CheckGuessPanelIsShow()
    {
        return isShow;
    }

    /// <summary>
    /// 显示猜牌面板
    /// </summary>
    public void ShowGuessPanel(Action ShowCallBack = null)
    {
        if (!LLData.Instance().isOpenInteraction)
            return;

        LLGame.GetLLGameScript().AddLayer(this.transform).sortingOrder = 21;
        LLGame.GetLLGameScript().AddGraphicRaycaster(this.transform);

        this.transform.gameObject.SetActive(true);
        this.transform.Find("Mask/BG").DOLocalMove(Vector3.up * downPos, 1).OnComplete(() =>
        {
            // Input and isShow are turned on only after the slide finishes, so a click during the
            // one-second tween cannot reach the cards.
            this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            isShow = true;
            if(ShowCallBack != null)
                ShowCallBack();
        });
    }

    /// <summary>
    /// 隐藏猜牌面板
    /// </summary>
    public void HideGuessPanel(Action HideCallBack = null)
    {
        if (!LLData.Instance().isOpenInteraction)
            return;

        // Raycasts are blocked before the tween starts, so no further clicks reach the panel while
        // it slides away.
        this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        isShow = false;
        this.transform.Find("Mask/BG").DOLocalMove(Vector3.up * upPos, 1).OnComplete(() =>
        {
            // Removing these undoes what ShowGuessPanel added through AddLayer and
            // AddGraphicRaycaster, so the next show adds fresh ones.
            if (this.gameObject.GetComponent<GraphicRaycaster>() != null)
                GameObject.DestroyImmediate(this.gameObject.GetComponent<GraphicRaycaster>());
            if(this.gameObject.GetComponent<Canvas>() != null)
                GameObject.DestroyImmediate(this.gameObject.GetComponent<Canvas>());
            this.transform.gameObject.SetActive(false);
            if (HideCallBack != null)
                HideCallBack();
        });
    }

    /// <summary>
    /// 猜牌面板某牌被点击
    /// </summary>
    public void CardClick(int cardCode)
    {
        if (!LLData.Instance().isOpenInteraction)
            return;

        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.popWindowClick);
        HideGuessPanel(() =>
        {
            // SelectCardCallBack is invoked without a null check, so it must be assigned before
            // any card can be clicked.
            SelectCardCallBack(cardCode);
        });
    }

    /// <summary>
    /// 取消
    /// </summary>
    public void CancelClick()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.returnButtonClick);
        // A null CancelCallBack is accepted because HideGuessPanel checks its callback before
        // calling it.
        HideGuessPanel(CancelCallBack);
    }
}
