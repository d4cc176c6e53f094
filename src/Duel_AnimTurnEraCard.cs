/*
 * Flips an era card to show its front with two half-second rotations. The card turns edge-on, its
 * front is shown, and it turns back to face the camera.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// 描    述: 时代卡牌翻牌的动画


public class Duel_AnimTurnEraCard
{
    private MonoBehaviour monoBehaviour = null;
    private Duel_TableEraCard tableEraCard;

    public Duel_AnimTurnEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard tableEraCard)
    {
        this.monoBehaviour = monoBehaviour;
        this.tableEraCard = tableEraCard;
    }
  
    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }
    IEnumerator AnimStart()
    {
        // Unity's bool check on the component, so nothing happens when the card is missing or
        // destroyed.
        if (tableEraCard)
        {
            // At -90 degrees on Y the card is edge-on, so swapping the displayed face here is not
            // seen.
            var param1 = tableEraCard.transform.DOLocalRotate(new Vector3(0, -90, 0), 0.5f);
            param1.onComplete = OnAnim1Complete;

            yield return null;
        }
    }

    private void OnAnim1Complete()
    {
        tableEraCard.eraCard.DisplayFront(true);
        // The instant -180 turn puts the card at the mirrored edge-on angle, so the following
        // tween back to 0 completes the flip from the opposite side.
        tableEraCard.transform.Rotate(new Vector3(0,-180,0));
        tableEraCard.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);

    }
}
