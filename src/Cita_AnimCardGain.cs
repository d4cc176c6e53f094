/*
 * Animates a player receiving cards one at a time. Each card-back flies from the table's card pile
 * to the player's exchange position and is destroyed. Only then is its id appended to the player's
 * hand and the hand panel refreshed. The per-card time comes from AnimType, 0.2 seconds for
 * HANDOUT and 0.3 for PICK, and totalCostTime is that time multiplied by the number of cards. The
 * finish delegate fires after the last card, or at once when the list is null.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cita_AnimCardGain
{
    public enum AnimType
    {
        HANDOUT,
        PICK
    }

    public const float COST_TIME_HANDOUT = 0.2f;
    public const float COST_TIME_PICK = 0.3f;

    public EventOnAnimFinish eventOnAnimFinish;
    public float costTime;
    public float totalCostTime;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private List<int> cardIds;

    public Cita_AnimCardGain(MonoBehaviour monoBehaviour, int userid, List<int> cardIds, EventOnAnimFinish eventOnAnimFinish, AnimType animType)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.cardIds = cardIds;
        this.eventOnAnimFinish = eventOnAnimFinish;
        // Any value outside the two listed cases leaves costTime at 0, giving zero-length tweens
        // and waits.
        switch (animType)
        {
            case AnimType.HANDOUT: costTime = COST_TIME_HANDOUT; break;
            case AnimType.PICK: costTime = COST_TIME_PICK; break;
            default: break;
        }

    }

    public void Play()
    {
        Debug.Log("Cita_AnimGainCard Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        if (cardIds != null)
        {
            // This is set before the coroutine's first yield, which runs inside Play, so callers
            // can read it as soon as Play returns. Example: 4 picked cards give 1.2 seconds.
            totalCostTime = costTime * cardIds.Count;
            Transform transCanvasRoot = GameObject.Find("Canvas").transform;

            for (int i = 0; i < cardIds.Count; i++)
            {
                Cita_AudioManager.Instance.PlaySpecialSound("music_gain_card");

                //UI
                GameObject objectCard = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCardBack);
                objectCard.transform.SetParent(transCanvasRoot);
                objectCard.transform.position = Cita_Game.Instance().panelTable.transform.Find("Content/CardPile").position;
                // The card starts at 0.39 of its canvas-scaled size, the same scale the discard
                // animation shrinks cards to at the pile.
                objectCard.transform.localScale = new Vector3(objectCard.transform.localScale.x * transCanvasRoot.localScale.x * 0.39f, objectCard.transform.localScale.y * transCanvasRoot.localScale.y * 0.39f, objectCard.transform.localScale.z * transCanvasRoot.localScale.z * 0.39f);
                
                //移动
                objectCard.transform.DOMove(Cita_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Pos/Exchange").position, costTime);
                Vector3 scaleCard = new Vector3(1.0f, 1.0f, 1.0f);
                // Cards for players other than the master end at half scale.
                if (this.userid != Cita_Game.Instance().GetMasterUserid())
                    scaleCard = new Vector3(0.5f, 0.5f, 0.5f);
                objectCard.transform.DOScale(scaleCard, costTime);

                yield return new WaitForSeconds(costTime);

                GameObject.DestroyImmediate(objectCard);

                //动画
                Cita_Game.Instance().GetPlayerDataByUserid(userid).cards.Add(cardIds[i]);
                Cita_Game.Instance().GetPanelPlayerByUserid(userid).UpdatePlayerHandCards();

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
