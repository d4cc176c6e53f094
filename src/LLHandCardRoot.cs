/*
 * Lays out a player's hand of one or two cards and animates a revealed card to the discard pile.
 * RefreshHandCardLayout tweens the children to fixed positions. GetHandCardPosition reports where
 * a card would sit under that same layout without moving anything. ShowHandCardAndMoveToAbandon
 * takes the first child, gives it its own canvas layer, reparents it under the current player's
 * ShowCardRoot and shows it for two seconds. It then hands the card to MoveShownHandCardToAbandon,
 * which flies it to the discard pile's TopImage, destroys it and runs the callback. Both animation
 * methods also run their callback when they exit early, so callers can chain on them.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LLHandCardRoot : MonoBehaviour
{
    public Vector3 oneCardPosition; //玩家手牌只剩一张时的位置
    public Vector3 twoCard1Position; //玩家手牌有两张时的位置
    public Vector3 twoCard2Position;

    private Transform playOutCardTrans;
    public Transform PlayOutCardTrans
    {
        get { return playOutCardTrans; }
        set { playOutCardTrans = value; }
    }

    private void Start()
    {
    }

    /// <summary>
    /// 刷新手牌布局
    /// </summary>
    public void RefreshHandCardLayout()
    {
        // With one child it goes to oneCardPosition. With two or more, index 0 goes to
        // twoCard1Position and every later index to twoCard2Position.
        for(int i = 0; i < this.transform.childCount; i++)
        {
            Transform handCardTrans = this.transform.GetChild(i);
            if (this.transform.childCount == 1)
            {
                handCardTrans.transform.DOLocalMove(oneCardPosition, 0.2f);
            }
            else
            {
                handCardTrans.transform.DOLocalMove(i == 0 ? twoCard1Position : twoCard2Position, 0.2f);
            }
        }
    }

    /// <summary>
    /// 出牌动画通过此接口获得前一张牌的有效位置
    /// 此接口只是获得位置，并不会修改牌的位置
    /// 此接口的返回值跟RefreshHandCardLayout接口的逻辑是相匹配的
    /// </summary>
    /// <returns></returns>
    public Vector3 GetHandCardPosition()
    {
        // Any count above zero returns twoCard2Position, the slot that index 1 takes in
        // RefreshHandCardLayout.
        int childSum = this.transform.childCount;
        if (childSum == 0) //手牌为0张，说明玩家正在出第1张牌
        {
            return oneCardPosition;
        }
        else //手牌为1张，说明玩家正在出第2张牌
        {
            return twoCard2Position;
        }
    }

    /// <summary>
    /// 显示手牌并移动至弃牌区
    /// </summary>
    /// <param name="callBack"></param>
    public void ShowHandCardAndMoveToAbandon(Action callBack = null)
    {
        LLGame game = LLGame.GetLLGameScript();
        if (game == null)
        {
            if (callBack != null)
                callBack();
            return;
        }

        // In watch mode the watched user's seat is used, so the card flies to the seat being
        // viewed rather than to the local player's seat.
        int userid = NetManager.Instance().userData.userid;

        if (LLData.runMode == LLRunMode.Watch)
        {
            userid = LLData.Instance().watchUserid;
        }

        int playerIndex = LLData.GetPlayerIndex(userid);

        if (this.transform.childCount == 0)
        {
            if (callBack != null)
                callBack();
            return;
        }

        Transform cardTrans = this.transform.GetChild(0);
        // The collider is removed before the card leaves the hand, so it no longer takes part in
        // 2D trigger or collision checks while it animates.
        if (cardTrans.GetComponent<BoxCollider2D>() != null)
        {
            GameObject.Destroy(cardTrans.GetComponent<BoxCollider2D>());
        }

        LLGame llGame = LLGame.GetLLGameScript();
        // The returned canvas is passed on so that MoveShownHandCardToAbandon can destroy it once
        // the card is discarded.
        Canvas cardCanvas = llGame.AddLayer(cardTrans);

        Transform curPlayerTran = game.playerRoot.GetChild(playerIndex);

        // worldPositionStays true keeps the card where it is on screen, so the tween to local zero
        // animates it from the hand to the seat's ShowCardRoot.
        cardTrans.SetParent(curPlayerTran.Find("ShowCardRoot"), true);

        Sequence sequence = DOTween.Sequence();
        // Move and scale run together for 0.5 s, then a 2 s interval keeps the card on show before
        // the discard move starts.
        sequence.Join(cardTrans.DOLocalMove(Vector3.zero, 0.5f));
        sequence.Join(cardTrans.DOScale(game.SingleCardOnPlayerScale, 0.5f));
        sequence.AppendInterval(2f);
        sequence.OnComplete(() =>
        {
            MoveShownHandCardToAbandon(cardTrans, cardCanvas, callBack);
        });
    }

    /// <summary>
    /// 将已经显示在场上的对手手牌牌移动至弃牌堆
    /// </summary>
    /// <param name="callBack"></param>
    public void MoveShownHandCardToAbandon(Transform cardTrans, Canvas cardCanvas, Action callBack = null)
    {
        LLGame game = LLGame.GetLLGameScript();
        if(game == null)
        {
            if (callBack != null)
                callBack();
            return;
        }

        Sequence sequence = DOTween.Sequence();
        // DOMove works in world space because the card is still parented to ShowCardRoot while it
        // flies to TopImage.
        sequence.Append(cardTrans.DOMove(LLGame.GetLLGameScript().abandonCardRoot.Find("TopImage").position, 0.5f));
        sequence.Join(cardTrans.DOScale(game.AbandonCardScale, 0.5f));
        sequence.OnComplete(() => 
        {
            // The card is reparented and then destroyed immediately, so nothing stays under
            // TopImage; only the flight itself is seen.
            cardTrans.SetParent(game.abandonCardRoot.Find("TopImage"), false);
            GameObject.Destroy(cardCanvas);
            GameObject.DestroyImmediate(cardTrans.gameObject);

            if (callBack != null)
                callBack();
        });
    }
}
