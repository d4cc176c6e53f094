/*
 * Plays the opening deal. Each player's current hand is set aside and replaced by an empty list.
 * The saved cards are then dealt back player by player through Cita_AnimCardGain in HANDOUT mode,
 * which re-adds them one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏开始时发牌动画
/// </summary>
public class Cita_AnimHandoutCards
{
    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;
    private Cita_PlayerData[] playerDatas;

    public Cita_AnimHandoutCards(MonoBehaviour monoBehaviour, Cita_PlayerData[] playerDatas, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.playerDatas = playerDatas;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        Debug.Log("Cita_AnimHandoutCards Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        //临时存储玩家卡片
        Dictionary<int, List<int>> tempPlayerCardList = new Dictionary<int, List<int>>();
        foreach (Cita_PlayerData playerData in playerDatas)
        {
            // Player userids must be distinct, or Dictionary.Add throws.
            tempPlayerCardList.Add(playerData.userid, playerData.cards);
            // The saved list is the original hand object; the new empty list is the one the gain
            // animation fills.
            playerData.cards = new List<int>();
            Cita_Game.Instance().GetPanelPlayerByUserid(playerData.userid).UpdatePlayerHandCards();
        }

        //发牌
        foreach (int userid in tempPlayerCardList.Keys)
        {
            Cita_AnimCardGain animationGainCard = new Cita_AnimCardGain(monoBehaviour, userid, tempPlayerCardList[userid], null, Cita_AnimCardGain.AnimType.HANDOUT);
            animationGainCard.Play();
            // Reading totalCostTime right after Play works because the gain coroutine sets it
            // before its first yield. Players are dealt strictly one after another.
            yield return new WaitForSeconds(animationGainCard.totalCostTime);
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
