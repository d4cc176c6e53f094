/*
 * Animates a player building a card. It runs the coin payment animation first, then removes the
 * card from the hand and shows it at screen centre. Next the card moves into the next slot of the
 * player's built-card row, and finally a score change equal to the card's cost plays.
 * totalCostTime is the coin animation's time plus the 0.7-second display plus COST_TIME, and is
 * set inside the coroutine. Card ids of zero or below skip straight to the finish callback, which
 * receives the user and card ids.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 建造卡片
/// </summary>
public class Cita_AnimCardBuild
{
    public EventOnAnimFinish eventOnAnimFinish;
    public float totalCostTime;

    public float COST_TIME = 0.5f;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private int cardid;
    private int costnum;

    public Cita_AnimCardBuild(MonoBehaviour monoBehaviour, int userid, int cardid, int costnum, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.cardid = cardid;
        this.costnum = costnum;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        Debug.Log("Cita_AnimCardBuild Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        if (cardid > 0)
        {
            Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(userid);
            Cita_PanelPlayer panelPlayer = Cita_Game.Instance().GetPanelPlayerByUserid(userid);

            //支付金币
            Cita_AnimCoinAbandon animationCoinAbandon = new Cita_AnimCoinAbandon(this.monoBehaviour, userid, costnum, null);
            totalCostTime = animationCoinAbandon.totalCostTime + 0.7f + COST_TIME;
            animationCoinAbandon.Play();
            yield return new WaitForSeconds(animationCoinAbandon.totalCostTime);

            //动画
            playerData.cards.Remove(cardid);
            panelPlayer.UpdatePlayerInfo();
            Transform transCanvasRoot = GameObject.Find("Canvas").transform;

            //UI
            GameObject objectCard = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCard);
            objectCard.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cardid);
            objectCard.transform.SetParent(transCanvasRoot);
            // Screen centre in pixels. Screen width and height are ints, so odd sizes round down.
            objectCard.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            objectCard.transform.localScale = new Vector3(objectCard.transform.localScale.x * transCanvasRoot.localScale.x, objectCard.transform.localScale.y * transCanvasRoot.localScale.y, objectCard.transform.localScale.z * transCanvasRoot.localScale.z);
            Cita_AudioManager.Instance.PlaySpecialSound("music_builded_card");

            yield return new WaitForSeconds(0.7f);

            Vector3 scaleCard = new Vector3(0.3482f, 0.3482f, 0.3482f);
            // The master player's row uses the larger target scale; every other player gets
            // 0.2946.
            if (this.userid != Cita_Game.Instance().GetMasterUserid())
                scaleCard = new Vector3(0.2946f, 0.2946f, 0.2946f);

            //移动
            Transform transCardTarget = panelPlayer.transform.Find("Content/BuildCards").transform.GetChild(playerData.buildCards.Count);
            objectCard.transform.DOScale(scaleCard, COST_TIME);
            // The tween destroys the flying card itself when it arrives.
            objectCard.transform.DOMove(transCardTarget.position, COST_TIME).OnComplete(()=> { GameObject.DestroyImmediate(objectCard); });

            yield return new WaitForSeconds(COST_TIME);

            Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
            // A card id with no card data skips the score animation but still reaches the finish
            // callback.
            if (cardData != null)
            {
                new Cita_AnimScoreChange(this.monoBehaviour, userid, cardData.cost).Play();
            }
        }

        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
            eventOnAnimFinish(userid, cardid);
    }

    public delegate void EventOnAnimFinish(int userid, int cardid);
}
