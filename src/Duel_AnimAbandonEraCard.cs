/*
 * Shows an abandoned era card's sprite as a UI image in the middle of the canvas, holds it for one
 * second, and then fades it out over 1.5 seconds. When the fade ends, it destroys the image and
 * reports the card's ID and the player ID through eventAnimFinish. The caller builds it with a
 * MonoBehaviour that hosts the coroutine, then calls Play. eventAnimFinish must be assigned before
 * the fade completes, because it is invoked without a null check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimAbandonEraCard
{
    public delegate void EventAnimFinish(int eraCardId, int playerId);
    public EventAnimFinish eventAnimFinish;
    private MonoBehaviour monoBehaviour;
    private Duel_TableEraCard tableEraCard;
    private int playerId;
    private GameObject cardRectObject;

    public Duel_AnimAbandonEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard tableEraCard, int playerId)
    {
        this.monoBehaviour = monoBehaviour;
        this.tableEraCard = tableEraCard;
        this.playerId = playerId;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        //在中央位置显示卡，并有alpha动画渐隐
        cardRectObject = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_AbandonEraCard) as GameObject;
        cardRectObject.transform.SetParent(GameObject.Find("/Canvas").transform);
        GameObject cardObject = cardRectObject.transform.Find("EraCard").gameObject;

        //赋值卡图Sprite
        cardObject.GetComponent<Image>().sprite = tableEraCard.eraCard.GetComponent<SpriteRenderer>().sprite;

        //调整缩放比例
        RectTransform rectTransform = cardRectObject.transform.GetComponent<RectTransform>();
        // Insets the rect 119 units from the left and right edges, recentres it vertically and
        // fixes its height at 587.
        rectTransform.offsetMin = new Vector2(119f, rectTransform.offsetMin.y);
        rectTransform.offsetMax = new Vector2(-119f, rectTransform.offsetMin.y);
        rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, 0, 0);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 587f);

        yield return new WaitForSeconds(1f);
        Tween tween = cardObject.GetComponent<Image>().DOFade(0, 1.5f);
        // OnAnimFinish runs about 2.5 seconds after Play: one second of hold plus the 1.5 second
        // fade.
        tween.onComplete = OnAnimFinish;
        yield return null;
    }

    public void OnAnimFinish()
    {
        // The image is destroyed before the event is raised, so handlers no longer see it.
        GameObject.Destroy(cardRectObject);
        eventAnimFinish(tableEraCard.eraCard.GetCardData().ID, playerId);
    }
}
