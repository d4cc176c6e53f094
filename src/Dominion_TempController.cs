/*
 * Runs a temporary card area whose child objects are card holders, each with a "front" card face.
 * It uses the root's Dominion_Animation to deal cards into the area one at a time, to enlarge a
 * card for detail and put it back, and to move cards into the hand root. A returned card either
 * merges into a hand card with a matching name or is added as a new hand card. tempCardCount goes
 * down as cards are returned, and the area deactivates itself once it reaches zero or is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;

public class Dominion_TempController : MonoBehaviour
{
    /// <summary>
    /// Target world positions of this area's children, last set by anim.GetDeltaPosition when the
    /// remaining temp cards are laid out again.
    /// </summary>
    public List<Vector3> positions;
    Dominion_Animation anim;
    /// <summary>
    /// Goes down by one for each card returned through PutCardBackToHand, and reaching zero or
    /// below hides the area. ClearTempCard and RemoveTempCard set it to 0.
    /// </summary>
    public int tempCardCount;
    void Awake()
    {
        // Every other method uses anim, so Awake must run before any of them are called.
        anim = transform.root.GetComponent<Dominion_Animation>();
    }
    public Sequence ShowDetailCard(Transform cardTrans)
    {
        // The card moves down by half its parent's rect height times size. With a parent 200 high,
        // the offset is 200 * 2 / 2 = 200.
        float size = 2.0f;
        Vector2 parentSize = cardTrans.parent.GetComponent<RectTransform>().rect.size;
        // The old parent's size is read before the card is moved under the top animation root, so
        // the enlarged card draws above the other UI.
        cardTrans.SetParent(anim.transTopAnimationRoot);
        Sequence seq = DOTween.Sequence();
        seq.Append(cardTrans.transform.DOMove(cardTrans.position + Vector3.down * parentSize.y * size / 2, 0.3f));
        seq.Join(cardTrans.transform.DOScale(Vector3.one * size, 0.3f));
        // The sequence is returned so the caller can chain onto it or kill it.
        return seq;
    }
    public void HideDetailCard(Transform cardTrans, Action HideDetailCardCallback = null)
    {
        Dominion_Card tempCard = cardTrans.GetComponent<Dominion_Card>();
        // The card keeps the holder it came from, and moving to local zero snaps it back onto that
        // holder's origin.
        Transform parent = tempCard.parent;
        cardTrans.SetParent(parent);
        cardTrans.SetAsFirstSibling();
        Sequence seq = DOTween.Sequence();
        // The sequence is stored on the card, so the card has a reference to this running tween.
        tempCard.seq = seq;
        seq.Append(cardTrans.DOLocalMove(Vector3.zero, 0.3f));
        seq.Join(cardTrans.DOScale(Vector3.one, 0.3f));
        // The callback runs only after both the move and the scale tweens have finished.
        seq.OnComplete(() =>
        {
            if(HideDetailCardCallback != null)
            {
                HideDetailCardCallback();
            }
        });
    }


    /// <summary>
    /// 临时区放回手牌Button,手牌区放回自己手牌
    /// </summary>
    /// <param name="transform"></param>
    public void PutCardBackToHand(Transform transform, Action callBack = null)
    {
        HideDetailCard(transform, () =>
        {
            tempCardCount--;
            if (tempCardCount <= 0) {
                gameObject.SetActive(false);
            }
            //放回的手牌卡
            Transform selfHandRoot = anim.transHandRoot;
            Dominion_HandCardController selfHandCtrl = selfHandRoot.GetComponent<Dominion_HandCardController>();
            foreach (Transform handcard in selfHandRoot) {
                // A hand card whose name matches this card's holder is the same card type, so the
                // returned card merges into that stack instead of becoming a new hand card.
                if (handcard.name == transform.GetComponent<Dominion_Card>().parent.name) {

                    // The holder leaves this area here, so its childCount drops before the
                    // relayout below.
                    transform.parent.SetParent(selfHandRoot);
                    transform.parent.SetSiblingIndex(handcard.GetSiblingIndex() + 1);
                    transform.parent.DOMove(handcard.position, 0.2f).OnComplete(() =>
                    {
                        // The holder is destroyed unless the face being returned is the matched
                        // hand card's own face. Either way, the stack count goes up by one.
                        if (transform != handcard.Find("front")) {
                            DestroyImmediate(transform.parent.gameObject);
                        }
                        //数量加1
                        Dominion_Card cardInfo = handcard.GetComponentInChildren<Dominion_Card>();
                        cardInfo.CardNum = cardInfo.CardNum + 1;
                        selfHandCtrl.HandCardStatus = selfHandCtrl.generalHandCardStatus;
                        cardInfo.SetHandCardBCanBeSelected(selfHandCtrl.HandCardStatus);

                        // A null result means no relayout is done. Otherwise the remaining temp
                        // cards slide to their new positions.
                        List<Vector3> newPositions = selfHandCtrl.getPosition(this.transform.childCount, this.transform);
                        if (newPositions != null) {
                            this.positions = anim.GetDeltaPosition(this.transform, newPositions);
                            for (int i = 0; i < this.transform.childCount; i++) {
                                this.transform.GetChild(i).DOMove(this.positions[i], 0.2f);
                            }
                        }
                        if (callBack != null) {
                            callBack();
                        }
                        Dominion_FingerController.ResetDrag();

                    });
                    // Returning here stops the append path below from also running for a card that
                    // merged.
                    return;
                }
            }
            // SetParent puts the holder last under the hand root, so it takes the last computed
            // hand position.
            transform.parent.SetParent(selfHandRoot);
            List<Vector3> handPositions = selfHandCtrl.Positions = selfHandCtrl.getPosition();
            // The loop stops one short because the newly added holder is last and gets its own
            // tween below.
            for (int i = 0; i < selfHandRoot.childCount - 1; i++) {
                selfHandRoot.GetChild(i).DOMove(handPositions[i], 0.2f);
            }
            transform.parent.DOMove(handPositions[handPositions.Count - 1], 0.2f).OnComplete(() =>
            {
                transform.Find("destroyEffect").gameObject.SetActive(false);
                transform.Find("removeEffect").gameObject.SetActive(false);

                Dominion_Card cardInfo = transform.GetComponent<Dominion_Card>();

                // After the move the card counts as a hand card, and its selectability is reset
                // from the hand controller's general status.
                cardInfo.warPosition = WarCardPosition.Hand;
                selfHandCtrl.HandCardStatus = selfHandCtrl.generalHandCardStatus;
                cardInfo.SetHandCardBCanBeSelected(selfHandCtrl.HandCardStatus);
                Dominion_FingerController.ResetDrag();
                List<Vector3> newPositions1 = selfHandCtrl.getPosition(this.transform.childCount, this.transform);
                if (newPositions1 != null) {
                    this.positions = anim.GetDeltaPosition(this.transform, newPositions1);
                    int index = 0;
                    foreach (Transform child in this.transform) {
                        child.DOMove(this.positions[index], 0.2f);
                        index++;
                    }

                }
                if (callBack != null) {
                    callBack();
                }
            });
        });

    }


	public void ClearTempCard()
	{
		tempCardCount = 0;
		// Both branches deactivate the area. Destroy is deferred, so the children are still
		// present until the end of the frame.
		if (this.transform.childCount <= 0) {
			gameObject.SetActive(false);
		} else {
			foreach (Transform temCard in this.transform) {
				Destroy(temCard.gameObject);
			}
			gameObject.SetActive(false);
		}
	}

    public void RemoveTempCard(Transform endTransform, Action RemoveTempCardCallback)
    {
        tempCardCount = 0;
        if (this.transform.childCount <= 0) {
            // With no children the callback runs before deactivation. In the animated branch it
            // runs after.
            RemoveTempCardCallback();
            gameObject.SetActive(false);
        } else {
            List<GameObject> items = new List<GameObject>();
            foreach (Transform temCard in this.transform) {
                items.Add(temCard.gameObject);

            }
            Vector2 parentSize = endTransform.GetComponent<RectTransform>().rect.size;
            // The scale shrinks each card from cell size to the end rect. If the end rect is half
            // the cell size on each axis, the scale is (0.5, 0.5, 1).
            Vector3 scale = new Vector3(parentSize.x / Dominion_HandCardController.CELL_SIZE.x, parentSize.y / Dominion_HandCardController.CELL_SIZE.y, 1);
            anim.HideCard(items, endTransform, scale, false, () =>
            {
                gameObject.SetActive(false);
                RemoveTempCardCallback();
            });
        }
    }


    public void ShowTempCardForWatch(List<int> cardCodes, Transform endPosition, float waittime = 1f, bool bIsRemove = true, Action showCardCallback = null)
    {

        // An empty list calls the callback right away and leaves the area's active state
        // unchanged.
        if (cardCodes.Count == 0)
        {
            if (showCardCallback != null)
            {
                showCardCallback();
            }
            return;
        }

        // The object is activated before StartCoroutine because a coroutine cannot start on an
        // inactive object.
        gameObject.SetActive(true);
        StartCoroutine(ShowTempCard(cardCodes, endPosition, bIsRemove, showCardCallback, waittime));
    }

    public void ShowTempCardForWatchWithStringCodes(List<string> cardCodes, Transform endPosition, float waittime = 1f, bool bIsRemove = true, Action showCardCallback = null)
    {

        if (cardCodes.Count == 0)
        {
            if (showCardCallback != null)
            {
                showCardCallback();
            }
            return;
        }

        List<int> intList = new List<int>();
        foreach (string strCode in cardCodes)
        {
            // int.Parse throws on text that is not a number, so the whole call stops before the
            // area is shown.
            intList.Add(int.Parse(strCode));
        }

        gameObject.SetActive(true);
        StartCoroutine(ShowTempCard(intList, endPosition, bIsRemove, showCardCallback, waittime));
    }

    IEnumerator ShowTempCard(List<int> cardCodes, Transform endPosition, bool bIsRemove, Action callback, float waittime = 1)
    {
        // i only advances inside anim's completion callback, so each card waits for the previous
        // one to finish. If that callback never fires, the coroutine waits forever.
        int i = 0;
        while (i < cardCodes.Count)
        {
            bool bCardIsMoving = true;
            anim.ShowTempCard(cardCodes[i], bIsRemove, () => { i++; bCardIsMoving = false; }, false);
            yield return new WaitUntil(() => !bCardIsMoving);
        }

        // Once the loop has ended this condition holds, so the hide delay starts after the last
        // card arrives.
        if (i >= cardCodes.Count)
        {
            StartCoroutine(HideTempCard(waittime, endPosition, callback));
        }
    }

    IEnumerator HideTempCard(float WaitTime, Transform endPosition, Action callback)
    {
        // After the wait the area is deactivated, but its cards stay as children.
        yield return new WaitForSeconds(WaitTime);

        gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }


    /// <summary>
    /// 将临时区的牌逐张放回手牌，直到临时区没有牌为止
    /// </summary>
    /// <param name="callBack"></param>
    public void PutAllTempCardBackToHand(Action callBack = null)
    {
        // This recursion ends because each PutCardBackToHand call moves child 0's holder to the
        // hand root. With three temp cards, the chain runs three times and then calls callBack.
        if (this.transform.childCount <= 0)
        {
            if (callBack != null)
            {
                callBack();
            }
        }
        else
        {
            PutCardBackToHand(this.transform.GetChild(0).Find("front"), () =>
            {
                // The count is checked again on completion because the child list has changed
                // since this call started.
                if (this.transform.childCount > 0)
                {
                    PutAllTempCardBackToHand(callBack);
                }
                else if (callBack != null)
                {
                    callBack();
                }
            });
        }
    }
}
