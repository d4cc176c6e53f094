/*
 * Lays out and animates a temporary row of revealed cards under this object. Cards are
 * instantiated at the abandon or ready pile, flown and flipped into layout slots supplied by the
 * animation's hand controller, then reparented here. harCards mirrors the children in sibling
 * order and actuallyPositons holds each card's slot. cardScale is set before instantiation so new
 * cards start at the pile's size. Selection helpers highlight one child and slide the cards after
 * it sideways when more than five are shown. HideHarbingerCards can move a chosen card to the
 * front before handing the whole list to the animation to fly away.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class Dominion_HarbingerController : MonoBehaviour
{
    /// <summary>
    /// Slot positions for the current row, converted by GetDeltaPosition relative to this
    /// transform.
    /// </summary>
    public List<Vector3> positions;
    /// <summary>
    /// The same slots shifted right by the card overlap when more than five cards are shown;
    /// otherwise this is the very same list as positions.
    /// </summary>
    public List<Vector3> fitterpositons;
    private Dominion_Animation anim;
    /// <summary>
    /// Spawned cards in the same order as their sibling indices here, since HideHarbingerCards uses
    /// cardIndex both as an index into this list and as a sibling index.
    /// </summary>
    private List<GameObject> harCards = new List<GameObject>();//先祖卡
    /// <summary>
    /// Scale that makes a CELL_SIZE card match the abandon pile's rect; InstantiateCard applies it
    /// as the starting scale and HideCard receives it when cards fly back.
    /// </summary>
    private Vector3 cardScale;
    /// <summary>
    /// Slot for each list index, used to slide the remaining cards back into place after the chosen
    /// one is moved to the front.
    /// </summary>
    private List<Vector3> actuallyPositons = new List<Vector3>();//真正的手牌位置
    void Awake()
    {
        anim = transform.root.GetComponent<Dominion_Animation>();
    }
    private void OnEnable()
    {
        // Drops references left over from the previous showing whenever the row is re-enabled.
        if (harCards != null)
        {
            harCards.Clear();
        }
    }

    public void ShowHarCard(Transform cardTrans)
    {
        // This local 2 shadows the field. The card moves down by parentSize.y * 2 / 2, the
        // parent's full height (150 for a 150-high parent), while scaling to double over 0.3 s.
        float cardScale = 2;
        Vector2 parentSize = cardTrans.parent.GetComponent<RectTransform>().rect.size;
        cardTrans.SetParent(anim.transTopAnimationRoot);
        var s = DOTween.Sequence();
        s.Append(cardTrans.transform.DOMove(cardTrans.position + Vector3.down * parentSize.y * cardScale / 2, .3f));
        s.Join(cardTrans.transform.DOScale(Vector3.one * cardScale, .3f));
    }
    public void HideDetailCard(Transform cardTrans, System.Action HideDetailCardCallback = null)
    {
        // The card returns under the parent stored on its Dominion_Card as first sibling, then
        // tweens to local origin and unit scale; the callback runs only after both 0.3 s tweens
        // end.
        Transform parent = cardTrans.GetComponent<Dominion_Card>().parent;
        cardTrans.SetParent(parent);
        cardTrans.SetAsFirstSibling();
        var s = DOTween.Sequence();
        s.Append(cardTrans.DOLocalMove(Vector3.zero, .3f));
        s.Join(cardTrans.DOScale(Vector3.one, .3f));
        s.OnComplete(() =>
        {
            if (HideDetailCardCallback != null)
            {
                HideDetailCardCallback();
            }

        });
    }

    public void RemoveCardFromHarbinger(GameObject obj)
    {
        if (harCards.Contains(obj))
        {
            harCards.Remove(obj);
        }
    }

    //显示故事牌   接牌
    public void ShowHarbingerCards(List<int> cardCodes, System.Action ShowHarbingerCardsCallback = null,bool bAnswerInput = true)
    {
        this.gameObject.SetActive(true);
        // Both lists are rebuilt on every call, so cards from an earlier showing are no longer
        // tracked here.
        harCards.Clear();
        actuallyPositons.Clear();
        // With no codes the callback still fires at once, so callers waiting on it continue.
        if (cardCodes == null || cardCodes.Count == 0)
        {
            if (ShowHarbingerCardsCallback != null)
                ShowHarbingerCardsCallback();
            return;
        }
        float time = 0.5f;
        float duringTime = 0.05f;

        Vector2 cardSize = anim.transAbandonRoot.GetComponent<RectTransform>().rect.size;
        int count = cardCodes.Count;
        // Must be set before InstantiateCard, which applies it as the starting local scale. For
        // example, a 50x70 pile with a 100x140 cell gives 0.5, so cards appear pile-sized and grow
        // to 1 in flight.
        cardScale = new Vector3(cardSize.x / Dominion_HandCardController.CELL_SIZE.x, cardSize.y / Dominion_HandCardController.CELL_SIZE.y, 1);
        for (int i = 0; i < cardCodes.Count; i++)
        {
            int cardCode = cardCodes[i];
            GameObject card = InstantiateCard(cardCode, WarCardPosition.Abandon, anim.transAbandonRoot, anim.transAbandonRoot.position);
            harCards.Add(card);
        }
        // Layout for count cards from the hand controller, made relative to this transform; the
        // shifted fitter positions are derived right after.
        positions = anim.GetDeltaPosition(this.transform, anim.handCtrl.getPosition(count, this.transform));
        var actuallyPos = positions;
        SetFitterPositions();
        for (int i = 0; i < harCards.Count; i++)
        {
            // Copy of i for the closures below; capturing i itself would make every callback see
            // the final loop value.
            int num = i;
            Vector3 actuallyPositon = actuallyPos[num];
            actuallyPositons.Add(actuallyPositon);
            harCards[num].transform.GetChild(1).gameObject.SetActive(true);
            var s = DOTween.Sequence();
            // Starts are staggered by 0.05 s per card, so card 3 starts at 0.15 s and lands at
            // 0.65 s.
            s.SetDelay(duringTime * num);
            s.Append(harCards[num].transform.DOMove(actuallyPositon, time));
            s.Join(harCards[num].transform.DOScale(1, time));
            // Flip: child 1 turns edge-on in 0.175 s (0.5 / 2 * 0.7), then child 0 turns from
            // edge-on to facing, undoing the 90-degree start that InstantiateCard gives the front.
            s.Join(harCards[num].transform.GetChild(1).DORotate(Vector3.up * 90, time / 2f * 0.7f).OnComplete(() =>
            {
                harCards[num].transform.GetChild(0).DORotate(Vector3.zero, time / 2f * 0.7f);
            }));
            // Reparenting happens at 0.35 s into each move. Because starts are staggered and all
            // moves last equally, cards join here in index order, keeping sibling order equal to
            // list order.
            s.InsertCallback(time * 0.7f, () =>
            {
                harCards[num].transform.SetParent(transform);
            });
            s.OnComplete(() =>
           {
               // The last card starts latest and every move lasts the same, so its completion
               // means the whole row has landed; only then are all children tagged Harbinger and
               // optionally opened to input.
               if (num == harCards.Count - 1)
               {
                    foreach (Transform item in transform)
                   {
                       Dominion_Card card = item.GetComponentInChildren<Dominion_Card>();
                       card.warPosition = WarCardPosition.Harbinger;
                       if(bAnswerInput)
                           card.bAnswerInput = true;
                   }
                   if (ShowHarbingerCardsCallback != null)
                       ShowHarbingerCardsCallback();
               }
           });
        }
    }

    GameObject InstantiateCard(int cardCode, WarCardPosition warCardPosition, Transform parentTransform, Vector3 startPosition)
    {
        // Builds one card from the prefab named after the code and places it first among the
        // parent's children, with a count of 1 and the given position tag.
        string cardName = Dominion_Func.GetCardEnName(cardCode);

        GameObject card = Object.Instantiate(anim.pro.GetCardPrefab(cardName)) as GameObject;
        card.name = cardName;
        card.transform.SetParent(parentTransform, false);
        card.transform.SetAsFirstSibling();
        Dominion_Card dominionCard = card.GetComponentInChildren<Dominion_Card>();

        dominionCard.CardNum = 1;
        dominionCard.warPosition = warCardPosition;

        Transform frontTrans = dominionCard.transform;
        Transform backTrans = card.transform.Find("back");

        int frontTransChildCount = frontTrans.childCount;
        // Hides the last two children of the front, so the front must have at least two children.
        frontTrans.GetChild(frontTransChildCount - 1).gameObject.SetActive(false);
        frontTrans.GetChild(frontTransChildCount - 2).gameObject.SetActive(false);

        RectTransform cardRect = card.GetComponent<RectTransform>();
        // Sized to CELL_SIZE so that the cardScale field maps it to the pile's size.
        cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
        cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);

        card.transform.localScale = cardScale;
        cardRect.SetPositionAndRotation(startPosition, Quaternion.identity);
        // The front starts rotated 90 degrees about Y while the back sits unrotated at the front's
        // position; the flip tweens in ShowHarbingerCards and ShowLibraryCard reverse this.
        frontTrans.SetPositionAndRotation(frontTrans.position, Quaternion.Euler(0, 90, 0));
        backTrans.SetPositionAndRotation(frontTrans.position, Quaternion.identity);
        return card;
    }

    public void HideHarbingerCards(int cardIndex, System.Action HideHarbingerCardsCallback = null, Transform endPositiion = null)
    {
        // For an empty row, the object is deactivated and called back only when a callback was
        // given; without one nothing changes.
        if (transform.childCount <= 0)
        {
            if (HideHarbingerCardsCallback != null)
            {
                this.gameObject.SetActive(false);
                HideHarbingerCardsCallback();
            }
            return;
        }
        foreach (Transform item in transform)
        {
            // Turns off selection on every card, and clears the remove effect on the chosen
            // sibling if it is showing.
            item.GetComponentInChildren<Dominion_Card>().SetHarCardBCanBeSelected(false, Color.clear);
            if (item.GetSiblingIndex() == cardIndex)
            {
                Transform removeTrans = item.Find("front/removeEffect");
                if (removeTrans && removeTrans.gameObject.activeSelf)
                {
                    removeTrans.gameObject.SetActive(false);
                }
            }
        }
        if (endPositiion == null)
        {
            endPositiion = anim.transAbandonRoot;
        }
        // A cardIndex above 0 first moves the chosen card to the front, 0 hides at once, and a
        // negative index hides with false instead of true.
        if (cardIndex > 0)
        {
            // This waypoint lies 1.1 cells below and 1.1 cells left of the first card, so the
            // chosen card swings out and back into slot 0 along two arcs, each given 100 for
            // GetPath.
            Vector3 middlePosition = harCards[0].transform.position + Vector3.down * 1.1f * Dominion_HandCardController.CELL_SIZE.y + 1.1f * Vector3.left * Dominion_HandCardController.CELL_SIZE.x;
            List<Vector3> pathOne = new List<Vector3>(anim.GetPath(harCards[cardIndex].transform.position, middlePosition, 100, Dominion_Animation.Arcdirection.right));
            List<Vector3> pathTwo = new List<Vector3>(anim.GetPath(middlePosition, harCards[0].transform.position, 100, Dominion_Animation.Arcdirection.left));
            float firstStepTime = 1;
            // NewPath belongs to the animation object, so it is cleared before the two arcs are
            // joined into one path.
            anim.NewPath.Clear();
            foreach (var item in pathOne)
            {
                anim.NewPath.Add(item);
            }
            foreach (var item in pathTwo)
            {
                anim.NewPath.Add(item);
            }
            GameObject card = harCards[cardIndex];
            // Reorders the list to match the new front: [A,B,C] with index 2 becomes [C,A,B].
            harCards.Remove(card);
            harCards.Insert(0, card);

            var s = DOTween.Sequence();
            s.Append(card.transform.DOPath(anim.NewPath.ToArray(), firstStepTime, PathType.Linear));
            // Halfway through the one-second path, the card becomes first sibling and the rest
            // slide over 0.2 s (1 / 2 * 0.4) to their slots, so A goes to actuallyPositons[1] and
            // B to [2].
            s.InsertCallback(.5f, () =>
            {
                card.transform.SetAsFirstSibling();
                for (int i = 1; i < harCards.Count; i++)
                {
                    harCards[i].transform.DOMove(actuallyPositons[i], firstStepTime / 2f * 0.4f);
                }
            });
            s.OnComplete(() =>
            {
                // Hiding starts only after the chosen card reaches the front, so HideCard receives
                // the reordered list.
                anim.HideCard(harCards, endPositiion, cardScale, true, HideHarbingerCardsCallback);
            });
        }
        else if (cardIndex == 0)
        {
            anim.HideCard(harCards, endPositiion, cardScale, true, HideHarbingerCardsCallback);
        }
        else
        {

            anim.HideCard(harCards, endPositiion, cardScale, false, HideHarbingerCardsCallback);
        }
    }

    //新马任务 隐士使用
    public void ShowVassalCard(int cardCode, int isAction, System.Action ShowVassalCardCallback = null, int wangzuocardcode = 0, int userid = 0)
    {
        // Runs once the single card has landed. With isAction 1 the callback fires right away;
        // otherwise every tracked card is discarded after a one-second wait and the callback
        // follows.
        System.Action tempfunction = () =>
        {
            if (isAction == 1)
            {
                if(ShowVassalCardCallback != null)
                {
                    ShowVassalCardCallback();
                }
            }
            else
            {
                //抛掉
                Transform card = anim.transHarbingerRoot.GetChild(0);
                StartCoroutine(IVassalAbandonCard(card, () =>
                {
                    if (ShowVassalCardCallback != null)
                    {
                        ShowVassalCardCallback();
                    }
                }));


            }
        };
        List<int> cardCodes = new List<int>() { cardCode };
        // Input is left off for this card.
        ShowHarbingerCards(cardCodes, tempfunction, false);
    }


    public void ShowLibraryCard(int cardCode, System.Action ShowLibraryCardCallback = null)
    {
        // Adds one card to the existing row by recomputing the layout for one more card. The new
        // card flies from the ready pile to the last slot and flips, while existing children slide
        // horizontally. With 2 children the layout is for 3: the new card goes to slot 2, and
        // children 0 and 1 move to the x of slots 0 and 1.
        int childCount = transform.childCount;
        List<Vector3> nowPositions = anim.handCtrl.getPosition(childCount + 1, this.transform);
        positions = anim.GetDeltaPosition(this.transform, nowPositions);
        //展示出来 让卖方进行选择
        GameObject card = InstantiateCard(cardCode, WarCardPosition.Ready, anim.transReadyRoot, anim.transReadyRoot.position);
        harCards.Add(card);
        float duringTime = 0.5f;
        card.transform.GetChild(1).gameObject.SetActive(true);
        var s = DOTween.Sequence();
        s.Append(card.transform.DOMove(positions[positions.Count - 1], duringTime));
        s.Join(card.transform.DOScale(1, duringTime));
        s.Join(card.transform.GetChild(1).DORotate(Vector3.up * 90, duringTime / 2f * 0.7f).OnComplete(() =>
         {
             card.transform.GetChild(0).DORotate(Vector3.zero, duringTime / 2f * 0.7f);
         }));
        // Reparenting happens at 0.25 s, half the move.
        s.InsertCallback(duringTime / 2f, () =>
       {
           card.transform.SetParent(transform);
       });
        s.OnComplete(() =>
        {
            if (ShowLibraryCardCallback != null)
                ShowLibraryCardCallback();
        });
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                transform.GetChild(i).DOMoveX(nowPositions[i].x, 0.2f);
            }
        }
    }

    // 刘备不弃牌  偷牌弃牌
    IEnumerator IVassalAbandonCard(Transform card, System.Action callback)
    {
        // The one-second wait keeps the card visible before every tracked card is sent to the
        // abandon pile.
        yield return new WaitForSeconds(1);
        anim.HideCard(harCards, anim.transAbandonRoot, cardScale, false, callback);
    }

    //抛掉马仔
    public void VassalAbandonCard(Transform card, System.Action callback)
    {
        anim.HideCard(harCards, anim.transAbandonRoot, cardScale, false, callback);
    }

    //展示选中的卡牌
    public void ShowSelectedCard(Transform seclectedCard)
    {
        // Clears any current selection first. Every child must have front/removeEffect, and an
        // active effect marks the selected card.
        foreach (Transform item in this.transform)
        {
            Transform removeTrans = item.Find("front/removeEffect");
            Dominion_Card card = item.GetComponentInChildren<Dominion_Card>();

            if (removeTrans.gameObject.activeSelf)
            {
                card.IsCardSelected = false;
                removeTrans.gameObject.SetActive(false);


            }

        }
        seclectedCard.Find("front/removeEffect").gameObject.SetActive(true);
        seclectedCard.GetComponentInChildren<Dominion_Card>().IsCardSelected = true;
    }
    public void SetFitterPositions()
    {
        // With five or fewer cards the two lists are the same object, so HarFitterMove has no
        // offset to apply.
        if (positions.Count <= 5)
        {
            fitterpositons = positions;
            return;
        }
        // Overlap between neighbours is cell width minus slot spacing; for example, 100-wide cards
        // 60 apart shift right by 40. This needs at least two positions, which a count above 5
        // guarantees.
        float haftWidth = Dominion_HandCardController.CELL_SIZE.x -
            Mathf.Abs(positions[0].x - positions[1].x);

        fitterpositons = new List<Vector3>();
        foreach (var item in positions)
        {
            fitterpositons.Add(item + Vector3.right * haftWidth);
        }
    }
    #region  卡牌自适应位置
    /// <summary>
    /// 靠牌自适应位置
    /// </summary>
    public void HarFitterMove(int index)//index选中的卡牌位置
    {

        // Cards up to the selected index return to their base x if they sit at the shifted slot,
        // and later cards shift right if they sit at the base slot, uncovering the selected card.
        // A squared distance under 1 counts as sitting there, so cards mid-tween are left alone.
        // Both lists need an entry for each child.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            if (i <= index)
            {
                if (Vector3.SqrMagnitude(child.position - fitterpositons[i]) < 1)
                {
                    child.DOMoveX(positions[i].x, 0.2f);
                }
            }
            else
            {
                if (Vector3.SqrMagnitude(child.position - positions[i]) < 1)
                {
                    child.DOMoveX(fitterpositons[i].x, 0.2f);


                }
            }
        }
    }
    #endregion


    //将目标牌从harcards列表删除
    public void RemoveHarbingerCardFromHarCards(GameObject obj)
    {
        harCards.Remove(obj);
    }
    //销毁卡牌
    public void ClearHarbingerCard()
    {
        if (transform.childCount <= 0)
        {
            return;
        }
        // Destroy takes effect at the end of the frame, so every child is still visited while
        // iterating.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        this.gameObject.SetActive(false);

    }
}
