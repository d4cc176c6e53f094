/*
 * Animates a player receiving coins. One coin sprite per coin flies from the table's coin pile to
 * the player's panel, launched 0.1 seconds apart. When each coin's tween completes, it adds one to
 * the player's count, refreshes the panel and plays a sound. totalCostTime is set only inside the
 * coroutine, and only when coinNum is positive.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cita_AnimCoinGain
{
    public EventOnAnimFinish eventOnAnimFinish;
    public float totalCostTime;

    public float COST_TIME = 0.8f;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private int coinNum;

    public Cita_AnimCoinGain(MonoBehaviour monoBehaviour, int userid, int coinNum, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.coinNum = coinNum;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        Debug.Log("Cita_AnimCoinGain Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        if (coinNum > 0)
        {
            // Example: 4 coins give 0.8 + 0.4 = 1.2 seconds. With zero coins the total stays 0,
            // even though the coroutine still waits COST_TIME.
            totalCostTime = COST_TIME + coinNum * 0.1f;

            for (int i = 0; i < coinNum; i++)
            {
                //UI
                Transform transCanvasRoot = GameObject.Find("Canvas").transform;
                GameObject objectCoin = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCoin);
                objectCoin.transform.SetParent(transCanvasRoot);
                objectCoin.transform.position = Cita_Game.Instance().panelTable.transform.Find("Content/CoinPile").position;
                objectCoin.transform.localScale = new Vector3(objectCoin.transform.localScale.x * transCanvasRoot.localScale.x, objectCoin.transform.localScale.y * transCanvasRoot.localScale.y, objectCoin.transform.localScale.z * transCanvasRoot.localScale.z);

                //移动
                Vector3 targetPosition;
                // The master player's coins land on the hero image; other players' coins land on
                // the exchange position.
                if (userid == Cita_Game.Instance().GetMasterUserid())
                    targetPosition = Cita_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Hero/Hero").position;
                else
                    targetPosition = Cita_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Pos/Exchange").position;
                // Counting happens on arrival, so the displayed total rises as each coin lands
                // rather than at launch.
                objectCoin.transform.DOMove(targetPosition, COST_TIME).OnComplete(() =>
                {
                    Cita_AudioManager.Instance.PlaySoundGameCommon("music_coin_get");

                    //执行动画
                    Cita_Game.Instance().GetPlayerDataByUserid(this.userid).coin++;
                    Cita_Game.Instance().GetPanelPlayerByUserid(this.userid).UpdatePlayerInfo();

                    GameObject.DestroyImmediate(objectCoin);
                });

                yield return new WaitForSeconds(0.1f);
            }
        }

        // The last coin was launched 0.1 seconds before this wait and flies for COST_TIME, so it
        // has landed and been counted by the time the delegate runs.
        yield return new WaitForSeconds(COST_TIME);

        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
            eventOnAnimFinish();
    }

    public delegate void EventOnAnimFinish();
}
