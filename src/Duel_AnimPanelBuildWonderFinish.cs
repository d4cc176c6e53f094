/*
 * Sits on a popup panel and plays a short display when a wonder is finished. Play stores the
 * wonder, player and era card values, shows the panel and starts the coroutine. For a positive
 * wonder number, the coroutine resets three images to full opacity, sets the wonder sprite, holds
 * for one second and fades for one second. In every case it then passes all three stored values to
 * eventAnimFinish, which must be set, and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimPanelBuildWonderFinish : MonoBehaviour
{
    public delegate void EventAnimFinish(int wonderCard, int playerId, int eraCard);
    public EventAnimFinish eventAnimFinish;
    private int wonderCard;
    private int playerId;
    private int eraCard;

    public void Play(int wonderCard, int playerId, int eraCard)
    {
        this.wonderCard = wonderCard;
        this.playerId = playerId;
        this.eraCard = eraCard;
        Show();
        StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        // A wonder number of zero or below skips the display, and the finish event fires in the
        // same frame as Play.
        if (wonderCard > 0)
        {
            Image imageCard = transform.Find("Content/Image").GetComponent<Image>();
            Image imageStatus = transform.Find("Content/ImageStatus").GetComponent<Image>();
            Image imageFinished = transform.Find("Content/ImageFinished").GetComponent<Image>();
            // Zero-length fades restore full opacity, because a previous run leaves all three
            // images faded to 0.
            imageCard.DOFade(1, 0f);
            imageStatus.DOFade(1, 0f);
            imageFinished.DOFade(1, 0f);
            imageCard.sprite = GameObject.Find("/Game").GetComponent<Duel_Game>().GetSpriteManager().GetSpriteWonderCard(wonderCard);
            gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            imageCard.DOFade(0, 1);
            imageStatus.DOFade(0, 1);
            imageFinished.DOFade(0, 1);
            // The wait matches the one-second fade, so the panel is hidden only after the images
            // are gone.
            yield return new WaitForSeconds(1f);
        }
        OnAnimFinish();
    }

    public void OnAnimFinish()
    {
        eventAnimFinish(wonderCard, playerId, eraCard);
        // The event fires before the panel is deactivated, so handlers still see it active.
        Dismiss();
    }
    /// <summary>
    /// 显示弹出面板
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// 关闭面板
    /// </summary>
    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
}
