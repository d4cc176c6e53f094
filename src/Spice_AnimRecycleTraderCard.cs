/*
 * Plays the recycle animation for a trader-card action. Play runs AnimStart on the supplied
 * MonoBehaviour. Only for action id 2 and the master user does it move every used card back into
 * the hand in the player's data and reveal those cards one by one. In every case it then invokes
 * eventOnAnimFinish when one is set.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spice_AnimRecycleTraderCard
{
    public delegate void EventOnAnimFinish(int userid, Spice_ActionData actionData);
    public EventOnAnimFinish eventOnAnimFinish;

    MonoBehaviour monoBehaviour;
    int userid;
    Spice_ActionData actionData;

    public Spice_AnimRecycleTraderCard(MonoBehaviour monoBehaviour, int userid, Spice_ActionData actionData, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.actionData = actionData;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_trader_card_recycle");

        bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        if (actionData.actionid == 2)
        {
            if (isMasterUser)
            {
                // The used list is copied before it is cleared, because the copy supplies both the
                // cards added back to the hand and the IDs to animate.
                List<int> tempUsedTraderCards = new List<int>(playerData.usedTraderCards);
                playerData.usedTraderCards.Clear();
                panelPlayer.UpdateUsedTraderCards();

                playerData.traderCards.AddRange(tempUsedTraderCards);
                panelPlayer.UpdateHandTraderCards();

                List<Spice_HandTraderCard> handTraderCardList = panelPlayer.GetHandTraderCardList();
                // All recycled cards are hidden first. The second pass then shows them one at a
                // time, fading the card and each child of its Region over 0.1 seconds, 0.1 seconds
                // apart. Matching is by card ID, so a hand card that shares an ID with a recycled
                // card is animated too.
                foreach (Spice_HandTraderCard handTraderCard in handTraderCardList)
                {
                    if (tempUsedTraderCards.Contains(handTraderCard.GetCardData().ID))
                    {
                        handTraderCard.gameObject.SetActive(false);
                    }
                }
                foreach (Spice_HandTraderCard handTraderCard in handTraderCardList)
                {
                    if (tempUsedTraderCards.Contains(handTraderCard.GetCardData().ID))
                    {
                        handTraderCard.gameObject.SetActive(true);
                        Image imageHandTraderCard = handTraderCard.GetComponent<Image>();
                        imageHandTraderCard.color = new Color32(255, 255, 255, 0);
                        imageHandTraderCard.DOFade(1, 0.1f);
                        Transform transRegion = handTraderCard.transform.Find("Region");
                        for (int i = 0; i < transRegion.childCount; i++)
                        {
                            Image imageSpice = transRegion.GetChild(i).GetComponent<Image>();
                            imageSpice.color = new Color32(255, 255, 255, 0);
                            imageSpice.DOFade(1, 0.1f);
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
        }

        // For other users or action ids the data is not changed here, and the callback fires in
        // the same frame the audio starts.
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, actionData);
        }
    }
}
