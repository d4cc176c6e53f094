/*
 * Shows a built era card in a full-canvas overlay for one second. It then hides the overlay's
 * flag, status image and background, and flies the card to the hand-card toggle on the player's
 * panel while shrinking it to 0.2 scale over 0.8 seconds. When the move ends, eventAnimFinish
 * receives the card ID and player ID, and only then is the overlay destroyed. The host
 * MonoBehaviour runs the coroutine that Play starts, and eventAnimFinish must be set beforehand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimBuildEraCard
{
    public delegate void EventAnimFinish(int eraCardId, int playerId);
    public EventAnimFinish eventAnimFinish;
    private MonoBehaviour monoBehaviour;
    private Duel_TableEraCard tableEraCard;
    private Duel_PanelPlayerInfo panelPlayerInfo;
    private int playerId;
    private GameObject cardRectObject;

    public Duel_AnimBuildEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard tableEraCard, Duel_PanelPlayerInfo panelPlayerInfo, int playerId)
    {
        this.monoBehaviour = monoBehaviour;
        this.tableEraCard = tableEraCard;
        this.panelPlayerInfo = panelPlayerInfo;
        this.playerId = playerId;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        cardRectObject = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_TakeEraCard) as GameObject;
        cardRectObject.transform.SetParent(GameObject.Find("/Canvas").transform);
        GameObject uiCard = cardRectObject.transform.Find("content/EraCard").gameObject;

        //赋值卡图Sprite
        uiCard.GetComponent<Image>().sprite = tableEraCard.eraCard.GetComponent<SpriteRenderer>().sprite;

        //调整缩放比例
        RectTransform rectTransform = cardRectObject.transform.GetComponent<RectTransform>();
        // Zero offsets stretch the overlay to fill the canvas. The scale is reset to 1 because
        // SetParent keeps the world scale and may leave the local scale changed.
        rectTransform.offsetMin = new Vector2(0f, 0f);
        rectTransform.offsetMax = new Vector2(0f, 0f);
        rectTransform.localScale = new Vector3(1f, 1f, 1f);

        // The target is looked up before the wait, and its world position is read when the move
        // starts.
        Transform transHandCard = panelPlayerInfo.transform.Find("BtnMenu/ToggleButton/ToggleHandCard/Background");
        GameObject uiFinishFlag = cardRectObject.transform.Find("content/FinishFlag").gameObject;
        GameObject uiImageStatus = cardRectObject.transform.Find("content/ImageStatus").gameObject;

        yield return new WaitForSeconds(1f);
        uiFinishFlag.SetActive(false);
        uiImageStatus.SetActive(false);
        cardRectObject.transform.GetComponent<Image>().enabled = false;
        // Only the move tween carries the completion callback; the scale tween has the same 0.8
        // second length, so both end together.
        Tween tween = uiCard.transform.DOMove(transHandCard.position, 0.8f);
        uiCard.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.8f);
        tween.onComplete = OnAnimFinish;
        yield return null;
    }

    public void OnAnimFinish()
    {
        // The event fires before the overlay is destroyed, so a handler can still reach the card
        // image.
        eventAnimFinish(tableEraCard.eraCard.GetCardData().ID, playerId);
        GameObject.Destroy(cardRectObject);
    }
}
