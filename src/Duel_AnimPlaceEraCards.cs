/*
 * Fades in a list of era cards one after another and reports when all have finished. Play starts a
 * coroutine on the supplied MonoBehaviour, each card's fade tween calls OnOneCardAnimFinish when
 * done, and the last completion invokes eventAnimFinish with the stored player id.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// 描    述: 放置时代卡牌的动画


public class Duel_AnimPlaceEraCards
{

    //动画播放完成
    public delegate void EventAnimFinish( int playerId );
    public EventAnimFinish eventAnimFinish;

    private MonoBehaviour monoBehaviour = null;
    private List<Duel_TableEraCard> eraCardList;
    private int playerId;
    /// <summary>
    /// Counts finished fades, reset at each coroutine start; once it reaches Count - 1, the next
    /// completion is the last one.
    /// </summary>
    private int cardAnimCount;
    public Duel_AnimPlaceEraCards(MonoBehaviour monoBehaviour, List<Duel_TableEraCard> eraCardList,int playerId )
    {
        this.monoBehaviour = monoBehaviour;
        this.eraCardList = eraCardList;
        this.playerId = playerId;
    }
  
    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }
    IEnumerator AnimStart()
    {  
        cardAnimCount = 0;
        for (int i = 0; i < eraCardList.Count; i++)
        {
            // Cards are started 0.2 seconds apart, so with 3 cards the last fade starts at 0.4 s
            // and ends at 1.9 s.
            eraCardList[i].gameObject.SetActive(true);
            var renderer = eraCardList[i].eraCard.transform.GetComponent<SpriteRenderer>();
            renderer.color = new Color32(255, 255, 255, 0);
            renderer.DOColor(new Color32(255, 255, 255, 255),1.5f).OnComplete(OnOneCardAnimFinish);

            Duel_AudioManager.Instance.PlayGameSound("Sound_PlaceEraCards");
            yield return new WaitForSeconds(0.2f);

        
        }
    }

    /// <summary>
    /// 单张卡牌转牌动画完成
    /// </summary>
    public void OnOneCardAnimFinish() {
        // With 3 cards, the first two completions raise the count to 1 and 2, and the third sees 2
        // == 2 and fires the event; an empty list starts no tweens and never fires it.
        if (cardAnimCount == eraCardList.Count - 1)
        {
            OnAnimFinish(playerId);
        }
        else {
            cardAnimCount++;
        }
    }


    public void OnAnimFinish(int playerId)
    {
        eventAnimFinish(playerId);
    }
}
