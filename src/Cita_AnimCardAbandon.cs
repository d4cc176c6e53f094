/*
 * Animates a player discarding specific cards. For each requested id, the first matching card in
 * that player's hand is removed and the hand panel is refreshed. A card-back sprite then flies
 * from the player's exchange position to the table's card pile. Cards move one at a time, each
 * taking COST_TIME seconds, and the finish delegate fires after the last one. totalCostTime is
 * filled in when Play starts the coroutine, not by the constructor.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cita_AnimCardAbandon
{
    public float COST_TIME = 0.2f;

    public EventOnAnimFinish eventOnAnimFinish;
    public float totalCostTime;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private List<int> cardIds;

    public Cita_AnimCardAbandon(MonoBehaviour monoBehaviour, int userid, List<int> cardIds, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.cardIds = cardIds;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        Debug.Log("Cita_AnimCardAbandon Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        if (cardIds != null)
        {
            // Example: 3 ids at 0.2 seconds give 0.6 seconds. Ids not found in the hand still
            // count toward this total, although they play no animation.
            totalCostTime = COST_TIME * cardIds.Count;

            foreach (int id in cardIds)
            {
                // The hand list is fetched again for each id and edited in place, so later ids see
                // the cards already removed.
                List<int> cards = Cita_Game.Instance().GetPlayerDataByUserid(this.userid).cards;
                foreach (int cardid in cards)
                {
                    if (id == cardid)
                    {
                        //动画
                        cards.Remove(cardid);
                        Cita_Game.Instance().GetPanelPlayerByUserid(this.userid).UpdatePlayerHandCards();
                        Transform transCanvasRoot = GameObject.Find("Canvas").transform;
                        
                        //UI
                        GameObject objectCard = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCardBack);
                        objectCard.transform.SetParent(transCanvasRoot);
                        objectCard.transform.position = Cita_Game.Instance().GetPanelPlayerByUserid(this.userid).transform.Find("Content/Pos/Exchange").position;
                        // The master player's card keeps the prefab size times the canvas scale.
                        // Other players' cards start at half that size.
                        if (this.userid == Cita_Game.Instance().GetMasterUserid())
                            objectCard.transform.localScale = new Vector3(objectCard.transform.localScale.x * transCanvasRoot.localScale.x * 1.0f, objectCard.transform.localScale.y * transCanvasRoot.localScale.y * 1.0f, objectCard.transform.localScale.z * transCanvasRoot.localScale.z * 1.0f);
                        else
                            objectCard.transform.localScale = new Vector3(objectCard.transform.localScale.x * transCanvasRoot.localScale.x * 0.5f, objectCard.transform.localScale.y * transCanvasRoot.localScale.y * 0.5f, objectCard.transform.localScale.z * transCanvasRoot.localScale.z * 0.5f);
                        //移动
                        objectCard.transform.DOMove(Cita_Game.Instance().panelTable.transform.Find("Content/CardPile").position, COST_TIME);
                        objectCard.transform.DOScale(new Vector3(0.39f, 0.39f, 0.39f), COST_TIME);

                        // Waiting the full tween time makes the discards strictly sequential.
                        yield return new WaitForSeconds(COST_TIME);

                        GameObject.DestroyImmediate(objectCard);

                        // Leaving the loop here is required because the list was just modified,
                        // and advancing its enumerator again would throw. It also limits each id
                        // to one removed card, so duplicate ids remove duplicate cards one by one.
                        break;
                    }
                }
            }
        }

        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
            eventOnAnimFinish();
    }

    public delegate void EventOnAnimFinish();
}
