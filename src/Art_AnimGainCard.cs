/*
 * Animates cards flying from the table to a player's info panel. Play runs a coroutine on the
 * given MonoBehaviour. For each table card position, the coroutine hides that table card and
 * spawns a hand-card copy sized to match it. The copy jumps toward the player's "Info" object
 * while shrinking, then destroys itself. Copies launch 0.1 s apart, and a final 1.2 s wait lets
 * the last one-second tween end before the finish callback fires. A two-card list is flipped when
 * the player is not on the left, and the sound plays only for the local user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Art_AnimGainCard
{
    public delegate void EventOnAnimFinish();
    public EventOnAnimFinish eventOnAnimFinish = null;

    private MonoBehaviour monoBehaviour = null;

    private Art_PanelTable panelTable;
    private Art_PanelPlayerInfo panelPlayer;

    public Art_AnimGainCard(MonoBehaviour monoBehaviour, Art_PanelTable panelTable, Art_PanelPlayerInfo panelPlayer, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.panelTable = panelTable;
        this.panelPlayer = panelPlayer;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(CardFlyStart());
    }

    IEnumerator CardFlyStart()
    {
        List<int> cardPosIndexList = panelTable.GetCardPosIndexList();

        // The order is flipped only for exactly two cards, so the cards keep a left-to-right order
        // toward a panel on the right; other counts keep the table's order.
        bool bIsLocateLeft = this.panelPlayer.IsLocateLeft();
        if (cardPosIndexList != null && cardPosIndexList.Count == 2 && !bIsLocateLeft)
        {
            cardPosIndexList.Reverse();
        }

        if (this.panelPlayer.GetPlayerID() == NetManager.Instance().userData.userid)
        { 
            Art_AudioManager.Instance.PlayAnimSound("Sound_BidEnd_GetCard");
        }

        for (int i = 0; i < cardPosIndexList.Count; ++i)
        {
            Art_Card_Data cardData = panelTable.GetCardDataByIndex(cardPosIndexList[i]);

            Image imageCard = panelTable.GetCardImage(cardPosIndexList[i]);
            // The table card's size is read here so the copy can be scaled to it at the line that
            // sets localScale.
            float ICardW = imageCard.rectTransform.rect.width;
            float ICardH = imageCard.rectTransform.rect.height;
            panelTable.DismissCard(cardPosIndexList[i]);

            GameObject flyCardObject = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard);
            flyCardObject.transform.SetParent(GameObject.Find("Canvas").transform);
            flyCardObject.transform.position = imageCard.transform.position;
            flyCardObject.transform.Find("Card").GetComponent<Image>().sprite = Art_SpriteManager.Instance().GetCardSprite(cardData.ID);
            var objFlyImage = flyCardObject.transform.Find("Card").GetComponent<Image>();

            float flyCardW = objFlyImage.rectTransform.rect.width;
            float flyCardH = objFlyImage.rectTransform.rect.height;
            // The copy's scale is matched to the table card per axis: a 60x80 table card and a
            // 120x160 prefab card give a scale of 0.5, 0.5.
            objFlyImage.transform.localScale = new Vector3(ICardW / flyCardW, ICardH / flyCardH, 1.0f);

            Vector3 pos = this.panelPlayer.gameObject.transform.Find("Info").transform.position;
            // The jump (height 80, one bounce) and the shrink to 0.4 both run for 1 s in parallel,
            // and finishing the shrink destroys the copy.
            flyCardObject.transform.DOJump(pos, 80.0f, 1, 1.0f);
            flyCardObject.transform.DOScale(0.4f, 1.0f).OnComplete(() =>
            {
                GameObject.Destroy(flyCardObject);
            });
            yield return new WaitForSeconds(0.1f);
        }

        // Three cards launch at 0, 0.1 and 0.2 s, and the loop ends at 0.3 s; the callback then
        // fires at 1.5 s, after the last tween ends at 1.2 s.
        yield return new WaitForSeconds(1.2f);
        
        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        // A null callback is allowed, and the animation then ends silently.
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }


}
