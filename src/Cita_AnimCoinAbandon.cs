/*
 * Animates a player paying coins. One coin sprite per coin flies to the table's coin pile,
 * launched 0.1 seconds apart. After each launch, the player's coin count is decremented and their
 * panel refreshed. totalCostTime is set in the constructor, so the build animation can read it
 * before calling Play. The coroutine then waits COST_TIME more so the last coin lands before the
 * finish delegate runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cita_AnimCoinAbandon
{
    public EventOnAnimFinish eventOnAnimFinish;
    public float totalCostTime;

    public float COST_TIME = 0.8f;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private int coinNum;

    public Cita_AnimCoinAbandon(MonoBehaviour monoBehaviour, int userid, int coinNum, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.coinNum = coinNum;
        this.eventOnAnimFinish = eventOnAnimFinish;
        // Example: 5 coins give 0.8 + 0.5 = 1.3 seconds. Changing the public COST_TIME after
        // construction does not update this total.
        totalCostTime = COST_TIME + coinNum * 0.1f;
    }

    public void Play()
    {
        Debug.Log("Cita_AnimCoinAbandon Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        if (coinNum > 0)
        {
            for (int i = 0; i < coinNum; i++)
            {
                //UI
                Transform transCanvasRoot = GameObject.Find("Canvas").transform;
                GameObject objectCoin = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCoin);
                objectCoin.transform.SetParent(transCanvasRoot);
                // The master player's coins start from the hero image; other players' coins start
                // from the exchange position.
                if (userid == Cita_Game.Instance().GetMasterUserid())
                    objectCoin.transform.position = Cita_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Hero/Hero").position;
                else
                    objectCoin.transform.position = Cita_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Pos/Exchange").position;
                objectCoin.transform.localScale = new Vector3(objectCoin.transform.localScale.x * transCanvasRoot.localScale.x, objectCoin.transform.localScale.y * transCanvasRoot.localScale.y, objectCoin.transform.localScale.z * transCanvasRoot.localScale.z);

                //移动
                objectCoin.transform.DOMove(Cita_Game.Instance().panelTable.transform.Find("Content/CoinPile").position, COST_TIME).OnComplete(() =>
                {
                    GameObject.DestroyImmediate(objectCoin);
                });

                // The count drops 0.1 seconds after each launch, not when that coin reaches the
                // pile.
                yield return new WaitForSeconds(0.1f);

                Cita_AudioManager.Instance.PlaySoundGameCommon("music_coin_losed");

                //动画
                Cita_Game.Instance().GetPlayerDataByUserid(this.userid).coin--;
                Cita_Game.Instance().GetPanelPlayerByUserid(this.userid).UpdatePlayerInfo();
            }
        }

        // This wait runs even when coinNum is zero or below, so the finish callback is still
        // delayed by COST_TIME.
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
