/*
 * Drives the card animations around the players' avatar slots: showing a card above a player,
 * flipping cards, sending cards to the discard pile, the two-card comparison for a Baron play, and
 * swapping cards between players. Each child of this transform is one player's slot, picked by the
 * index LLData.GetPlayerIndex returns, and holds a PlayerCard container, a ShowCardRoot and an
 * ImageSelect. A typical animation lifts the card with a Canvas from LLGame.AddLayer, often adds a
 * LayoutElement, and covers the screen with a half-transparent blocker. It then chains DOTween
 * sequences, and its completion handler removes those helpers, restores raycasts and invokes the
 * caller's callback last. Callers that chain steps rely on that callback firing only after
 * cleanup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class LLPlayerRoot : MonoBehaviour
{
    /// <summary>
    /// 出士兵比大小时双方上升位置
    /// </summary>
    Vector3 playerCardPosition1 = Vector3.left * 5f;
    /// <summary>
    /// Used with playerCardPosition1 by GetPlayerCardPosition: a lone card sits at position1, and a
    /// second card takes position2 after the first is shifted to position1, so two cards end up 10
    /// units apart.
    /// </summary>
    Vector3 playerCardPosition2 = Vector3.right * 5f;

    /// <summary>
    /// Instantiated by CreatComparePanel under this object's parent for each Baron comparison.
    /// </summary>
    public GameObject comparePanelPrefab;
    public GameObject lightfire;

    // Start is called before the first frame update
    void Start()
    {

    }


    /// <summary>
    /// 刷新玩家的头像界面
    /// </summary>
    public void UI_RefreshPlayerData()
    {
        // Slots are looked up by name, so children must be named by their decimal index ("0", "1",
        // ...) and there must be one for each entry in allPlayerData, in the same order.
        for (int i = 0; i < LLData.Instance().allPlayerData.Count; i++)
        {
            transform.Find("" + i).GetComponent<LLPlayer>().RefreshPlayer(LLData.Instance().allPlayerData[i]);
        }
    }

    /// <summary>
    /// 在玩家上方展示头像
    /// </summary>
    public void ShowCardOnPlayer(int playerId, float duringTime = 1f, bool isDelayTimeHide = true, System.Action callBack = null)
    {
        // The slot index also selects the child of this transform, so slot order must match
        // LLData's player order.
        int Index = LLData.GetPlayerIndex(playerId);
        // Only the first card in the slot's PlayerCard container is shown.
        Transform card = transform.GetChild(Index).Find("PlayerCard").GetChild(0);

        card.GetComponent<CanvasGroup>().blocksRaycasts = false;
        // Kept in the parent's local space so HideCard can return the card to the same spot.
        Vector3 startPosition = card.localPosition;

        // The extra Canvas lifts the card above the other UI while it flies; HideCard destroys it
        // and the LayoutElement when the return finishes.
        Canvas cardCanvas = LLGame.GetLLGameScript().AddLayer(card);
        //添加一个LayoutElement组件让卡牌忽略动态布局，否则手牌缩放开始游戏后会影响到玩家的卡牌比例
        LayoutElement cardLayoutElement = LLGame.GetLLGameScript().AddLayoutElement(card);

        //存放用于拦截点击事件的遮挡页面
        GameObject blocker = null;
        // With a timed hide the blocker only swallows clicks; otherwise tapping the blocker is the
        // only way to dismiss the card, and the tap starts HideCard with no wait.
        if (isDelayTimeHide)
        {
            blocker = CreateBlocker(false);
        }
        else
        {
            // The lambda reads blocker when the tap happens, after this assignment has completed,
            // so HideCard gets the real object; both HideCard and the Button listener in
            // CreateBlocker destroy it, each behind a null check.
            blocker = CreateBlocker(true, () =>
            {
                HideCard(card, cardCanvas, cardLayoutElement, blocker, startPosition, 0.0f, duringTime, () =>
                 {
                     callBack?.Invoke();
                 });
            });
        }

        // With duringTime = 1 the card flies to the world origin and scales over 0 to 1 s, the
        // back image turns edge-on over 0 to 0.5 s and is hidden, and the card turns to zero
        // rotation over 0.5 to 1 s, giving a flip that reveals the face.
        Sequence mySequence = DOTween.Sequence();
        //先拼成玩家的样子（位置，缩放，旋转）
        mySequence.Append(card.DOMove(Vector3.zero, duringTime));
        mySequence.Join(card.DOScale(LLGame.GetLLGameScript().SingleCardOnPlayerScale, duringTime));
        mySequence.Join(card.Find("ImageBack").DORotate(Vector3.up * 90, duringTime / 2).OnComplete(() =>
        {
            card.Find("ImageBack").gameObject.SetActive(false);
        }));
        //insert()的作用是在指定的动画帧中播放动画
        mySequence.Insert(duringTime / 2, card.DORotate(Vector3.zero, duringTime / 2));
        // In timed mode the card stays shown for 2 s after the flip before HideCard reverses it.
        mySequence.OnComplete(() =>
        {
            if (isDelayTimeHide)
            {
                HideCard(card, cardCanvas, cardLayoutElement, blocker, startPosition, 2.0f, duringTime, () =>
                 {
                     callBack?.Invoke();
                 });
            }
        });
    }


    /// <summary>
    /// Reverses ShowCardOnPlayer: after ShowingTime seconds the card returns to position in its
    /// parent's local space, shrinks to PlayerRootCardScale and flips back so the back image shows
    /// again. Cleanup runs only at the end, so the card stays raised and unclickable until it has
    /// landed.
    /// </summary>
    private void HideCard(Transform card, Canvas cardCanvas, LayoutElement layoutElement, GameObject blocker, Vector3 position, float ShowingTime, float duringTime, System.Action callBack = null)
    {
        Sequence mySequence = DOTween.Sequence();
        //先回到头像的位置，同时销毁遮挡界面（播放完全部动画后会销毁遮挡界面）
        mySequence.Append(card.DOLocalMove(position, duringTime).OnStart(() =>
        {
            if (null != blocker)
            {
                Destroy(blocker);
            }
        }));
        mySequence.Join(card.DOScale(LLGame.GetLLGameScript().PlayerRootCardScale, duringTime));
        // First half: the card turns edge-on and the back image is enabled; second half: the back
        // image turns to zero, completing the flip back.
        mySequence.Join(card.DORotate(Vector3.up * 90, duringTime / 2).OnComplete(() =>
        {
            card.Find("ImageBack").gameObject.SetActive(true);
        }));
        mySequence.Insert(duringTime / 2, card.Find("ImageBack").DORotate(Vector3.zero, duringTime / 2));

        // SetDelay on the sequence postpones everything, including the OnStart above; ShowingTime
        // 0 starts the return at once.
        mySequence.SetDelay(ShowingTime);
        mySequence.OnComplete(() =>
        {
            // Raycasts come back before the helper components are removed and before the callback,
            // so the caller already sees a clickable card.
            card.GetComponent<CanvasGroup>().blocksRaycasts = true;
            if (null != cardCanvas)
            {
                Destroy(cardCanvas);
            }
            if (null != layoutElement)
            {
                Destroy(layoutElement);
            }
            callBack?.Invoke();
        });
    }

    /// <summary>
    /// 生成遮挡界面，拦截点击事件
    /// </summary>
    private GameObject CreateBlocker(bool isClickable, System.Action onClick = null)
    {
        // The blocker is placed under the active scene object named Canvas, so one must exist when
        // this runs; SetAsLastSibling puts it after its siblings so it is drawn over them and hit
        // first.
        GameObject blocker = new GameObject("Blocker");
        var blockerRect = blocker.AddComponent<RectTransform>();
        GameObject Canvas = GameObject.Find("Canvas");
        blockerRect.SetParent(Canvas.transform, false);
        blocker.transform.SetAsLastSibling();

        // Anchors at 0 and 1 with zero sizeDelta stretch the blocker over the whole Canvas.
        blockerRect.anchorMin = Vector3.zero;
        blockerRect.anchorMax = Vector3.one;
        blockerRect.sizeDelta = Vector2.zero;
        blocker.AddComponent<GraphicRaycaster>();

        // The Image receives raycasts, so the full-screen area catches pointer events, and its 50%
        // black dims what lies behind.
        var blockerImage = blocker.AddComponent<Image>();
        blockerImage.color = new Color(0, 0, 0, 0.5f);

        //生成的遮挡界面可点击则添加Button
        if (isClickable)
        {
            // A tap runs onClick first and then removes the blocker, so the caller's handler runs
            // while the blocker still exists.
            blocker.AddComponent<Button>().onClick.AddListener(() =>
            {
                onClick?.Invoke();
                if (null != blocker)
                {
                    Destroy(blocker);
                }
            });
        }

        // Callers keep the returned object and destroy it when their animation starts or ends.
        return blocker;
    }

    /// <summary>
    /// 在玩家上方展示卡牌，然后再移动到弃牌区
    /// </summary>
    /// <param name="callBack"></param>
    public void ShowPlayerCardAndMoveToAbandon(int playerId, float duringTime = 1f, System.Action callBack = null)
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);

        int Index = LLData.GetPlayerIndex(playerId);
        Transform cardParent = transform.GetChild(Index).Find("PlayerCard");
        //玩家临时显示的卡牌Panel如果有两个则删掉一个
        if (cardParent.childCount > 1)
        {
            // DestroyImmediate removes child 0 at once, so each pass deletes the new first child;
            // with 3 children the loop runs for j = 1 and 2, deleting two and leaving the one that
            // was last.
            for (int i = cardParent.childCount, j = 1; j < i; j++)
            {
                DestroyImmediate(cardParent.GetChild(0).gameObject);
            }
        }
        Transform card = cardParent.GetChild(0);

        card.GetComponent<CanvasGroup>().blocksRaycasts = false;
        Transform ShowCardParent = transform.GetChild(Index).Find("ShowCardRoot");
        // Reparenting with worldPositionStays true keeps the card where it was on screen as it
        // moves under ShowCardRoot; the scale is then reset for the new parent.
        card.SetParent(ShowCardParent, true);
        card.transform.localScale = LLGame.GetLLGameScript().PlayerRootCardScale;

        if (null != card.GetComponent<BoxCollider2D>())
        {
            Destroy(card.GetComponent<BoxCollider2D>());
        }
        LLGame llGame = LLGame.GetLLGameScript();
        Canvas cardCanvas = llGame.AddLayer(card);

        Sequence mySequence = DOTween.Sequence();
        // Timeline: the back image turns edge-on over 0 to 0.25 s and is hidden, the card turns to
        // zero over 0.25 to 0.75 s, then the scale-up and move to the ShowCardRoot origin run over
        // 0.75 to 1.25 s because Append waits for the inserted tween, and the card then holds for
        // duringTime (2.25 s in total with the default).
        mySequence.Append(card.Find("ImageBack").DORotate(Vector3.up * 90, 0.25f).OnComplete(() =>
        {
            card.Find("ImageBack").gameObject.SetActive(false);
        }));
        mySequence.Insert(0.25f, card.DORotate(Vector3.zero, 0.5f));
        mySequence.Append(card.DOScale(LLGame.GetLLGameScript().SingleCardOnPlayerScale, 0.5f));
        mySequence.Join(card.DOLocalMove(Vector3.zero, 0.5f));
        mySequence.AppendInterval(duringTime);
        // The discard move is a second sequence, so it starts only after the holding interval.
        mySequence.OnComplete(() =>
        {
            //从玩家头像中心移动到弃牌区
            Sequence sequence = DOTween.Sequence();
            sequence.Append(card.DOMove(LLGame.GetLLGameScript().abandonCardRoot.Find("TopImage").position, 0.5f));
            sequence.Join(card.DOScale(LLGame.GetLLGameScript().AbandonCardScale, 0.5f));
            sequence.OnComplete(() =>
            {
                // The card is destroyed right after landing, so it no longer exists when callBack
                // runs.
                card.SetParent(llGame.abandonCardRoot.Find("TopImage"), false);
                Destroy(cardCanvas);
                DestroyImmediate(card.gameObject);
                callBack?.Invoke();
            });
        });
    }

    public void PlayEndShowCard(eLLCardType eLLCardType, JsonData data, float duringTime = 1f, System.Action callBack = null)
    {
        // Runs as a coroutine started on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(IPlayEndShowCard(eLLCardType, data, duringTime, callBack));
    }

    IEnumerator IPlayEndShowCard(eLLCardType eLLCardType, JsonData data, float duringTime , System.Action callBack = null)
    {
        yield return new WaitForEndOfFrame();
        // data must carry userid and cardcode as ints; the casts use LitJson's explicit int
        // conversion.
        int showCardUserId = (int)data["userid"];
        int showCardCode = (int)data["cardcode"];
        LLPlayerData lLPlayerData = LLData.Instance().GetPlayerDataWithUserid(showCardUserId);
        LLPlayerData lLToPlayerData = null;
        // touserid is optional; without it toUserid stays -2 and lLToPlayerData stays null, so the
        // Baron comparison below, which reads both players' hands, needs this key.
        bool hasTouserid = ((IDictionary)data).Contains("touserid");
        int toUserid = -2;
        if (hasTouserid)
        {
            toUserid = (int)data["touserid"];
            lLToPlayerData = LLData.Instance().GetPlayerDataWithUserid(toUserid);
        }
        LLGame lLGame = LLGame.GetLLGameScript();
        // Without the game script nothing can animate, so the callback runs at once and the
        // caller's chain continues.
        if (null == lLGame)
        {
            callBack?.Invoke();
            yield break;
        }
        //是否是牌主
        bool isUserIsNowPlayer = NetManager.Instance().CheckIsSelf(showCardUserId);
        //是否是出士兵卡牌对方
        bool isSelfIsToUser = NetManager.Instance().CheckIsSelf(toUserid);
        Transform card = null;
        Transform cardParent = null;

        // For Baron the played card is the one still held: the first card of the local hand when
        // this client is the owner, else the first card in the owner's slot.
        if (eLLCardType == eLLCardType.Baron)
        {
            if (isUserIsNowPlayer)
            {
                cardParent = lLGame.handCardRoot;
                card = cardParent.GetChild(0);
            }
            else
            {
                int Index = LLData.GetPlayerIndex(showCardUserId);
                cardParent = transform.GetChild(Index).Find("PlayerCard");
                card = cardParent.GetChild(0);
            }
        }
        else
        {
            //处理牌主
            if (isUserIsNowPlayer)
            {
                // For other card types the local player's card is the one LLHandCardRoot marked as
                // played; another player's card is found in its slot by using the card code as the
                // child name.
                card = lLGame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans;
            }
            //处理其他玩家
            else
            {
                int Index = LLData.GetPlayerIndex(showCardUserId);
                cardParent = transform.GetChild(Index).Find("PlayerCard");
                card = cardParent.Find(showCardCode.ToString());
                if (card == null)
                {
                    Debug.LogError("没有找到这张卡");
                    callBack?.Invoke();
                    yield break;
                }
            }
        }
        // Collider and raycasts are turned off so the card cannot be clicked mid-flight;
        // PutCompareCardBack turns them back on, and MoveCardToAbandon destroys the card.
        if (null != card.GetComponent<BoxCollider2D>())
        {
            card.GetComponent<BoxCollider2D>().enabled = false;
        }
        if (null != card.GetComponent<CanvasGroup>())
        {
            card.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
        //将卡牌层级提升
        Canvas cardCanvas = lLGame.AddLayer(card);
        // The played card's layer is raised one above the order AddLayer assigned.
        cardCanvas.sortingOrder += 1;
        //添加一个LayoutElement组件让卡牌忽略动态布局，否则手牌缩放开始游戏后会影响到玩家的卡牌比例
        LayoutElement cardlayoutElement = lLGame.AddLayoutElement(card);

        GameObject blocker = null;
        // One blocker covers the whole sequence; it is removed by the first MoveCardToAbandon or
        // PutCompareCardBack that starts.
        blocker = CreateBlocker(false);
        // Baron: both cards meet in the centre, each participant sees the other's card face up,
        // and the card with the lower code goes to the discard pile.
        if (eLLCardType == eLLCardType.Baron)
        {
            Transform toCard = null;
            Transform toCardParent = null;
            bool changeToSelfLayer = false;
            bool changeToUserLayer = false;
            if (isUserIsNowPlayer)
            {
                // Owner's client: the opponent's card is taken from its slot and turned face up on
                // the way in (changeToUserLayer).
                int Index = LLData.GetPlayerIndex(toUserid);
                toCardParent = transform.GetChild(Index).Find("PlayerCard");
                toCard = toCardParent.GetChild(0);
                changeToUserLayer = true;
            }
            else if (isSelfIsToUser)
            {
                // Target's client: the opponent's card is this client's own hand card, and the
                // owner's card is turned face up instead (changeToSelfLayer).
                toCardParent = lLGame.handCardRoot;
                toCard = toCardParent.GetChild(0);
                changeToSelfLayer = true;
            }
            else
            {
                // Observer's client: both cards come from slots and stay face down until the
                // result is known.
                int Index = LLData.GetPlayerIndex(toUserid);
                toCardParent = transform.GetChild(Index).Find("PlayerCard");
                toCard = toCardParent.GetChild(0);
            }

            if (null != toCard.GetComponent<BoxCollider2D>())
            {
                toCard.GetComponent<BoxCollider2D>().enabled = false;
            }
            if (null != toCard.GetComponent<CanvasGroup>())
            {
                toCard.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            Canvas toCardCanvas = lLGame.AddLayer(toCard);
            LayoutElement toCardLayoutElement = lLGame.AddLayoutElement(toCard);

            // Position and scale are saved in the original parents' space; PutCompareCardBack
            // reparents before moving back, so these values apply again.
            Vector3 startPosition = card.localPosition;
            Vector3 toStartPosition = toCard.localPosition;
            Vector3 cardScale = card.localScale;
            Vector3 toCardScale = toCard.localScale;
            // Moving both cards under the game root keeps them in place on screen, and the ±190
            // local targets below are measured from that root.
            card.SetParent(lLGame.transform, true);
            toCard.SetParent(lLGame.transform, true);
            LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiLong);

            Sequence compareSequence = DOTween.Sequence();
            // Timing with duringTime = 1: the owner's card slides to x = -190 over 0 to 1 s, a 0.5
            // s pause follows, then the other card slides to x = +190 over 1.5 to 2.5 s.
            compareSequence.Append(card.DOLocalMove(Vector3.left * 190f, duringTime));
            compareSequence.Join(card.DOScale(LLGame.GetLLGameScript().CompareCardScale, duringTime));
            if (changeToSelfLayer)
            {
                // Turns the owner's card face up for the target: the back image goes edge-on in
                // the first half of the move, then the card turns to zero rotation in the second
                // half.
                compareSequence.Join(card.Find("ImageBack").DORotate(Vector3.up * -90, duringTime / 2).OnComplete(() =>
                {
                    card.Find("ImageBack").gameObject.SetActive(false);
                }));
                compareSequence.Insert(duringTime / 2, card.DORotate(Vector3.zero, duringTime / 2));
            }

            compareSequence.AppendInterval(0.5f);
            compareSequence.Append(toCard.DOLocalMove(Vector3.right * 190f, duringTime));
            compareSequence.Join(toCard.DOScale(LLGame.GetLLGameScript().CompareCardScale, duringTime));
            //把对方的牌翻到正面
            if (changeToUserLayer)
            {
                compareSequence.Join(toCard.Find("ImageBack").DORotate(Vector3.up * -90, duringTime / 2).OnComplete(() =>
                 {
                     toCard.Find("ImageBack").gameObject.SetActive(false);
                 }));
                // Starts at duringTime + 0.5 + duringTime / 2, halfway through the second move;
                // with duringTime = 1 the card turns over 2.0 to 2.5 s after its back image turned
                // over 1.5 to 2.0 s.
                compareSequence.Insert(duringTime + 0.5f + duringTime / 2, toCard.DORotate(Vector3.zero, duringTime / 2));
            }



            compareSequence.OnComplete(() =>
            {
                // The winner comes from each player's first hand card in LLData, not from the
                // displayed objects; CheckCardCode first makes the sprites match those codes.
                int cardCode = lLPlayerData.playerhandcard[0];
                int toCardCode = lLToPlayerData.playerhandcard[0];
                CheckCardCode(card, cardCode);
                CheckCardCode(toCard, toCardCode);
                // Everything after this runs only when the compare panel calls back.
                CreatComparePanel(cardCode, toCardCode, card, toCard, () =>
                {
                    //如果是牌主用户或被比牌用户参与了互相比较牌的大小
                    if (isUserIsNowPlayer | isSelfIsToUser)
                    {
                        // Higher code wins. Example, owner holds 5 and target 3: the winner sound
                        // plays on the owner's client and the wrong sound on the target's, the
                        // target's card goes to the discard pile, and the owner's card returns,
                        // turned face down again only on the target's client (needTrun =
                        // !isUserIsNowPlayer).
                        if (cardCode > toCardCode)
                        {
                            LLAudioManager.Instance().PlayExfSound(isUserIsNowPlayer ? LLAudioManager.AudioType.show3 : LLAudioManager.AudioType.showWrong);
                            MoveCardToAbandon(toCard, toCardCanvas, toCardLayoutElement, blocker, () =>
                            {
                                PutCompareCardBack(!isUserIsNowPlayer, card, cardParent, startPosition, cardScale, blocker, () =>
                                {
                                    if (isUserIsNowPlayer)
                                    {
                                        // The local hand layout is rebuilt only on the owner's
                                        // client.
                                        lLGame.handCardRoot.GetComponent<LLHandCardRoot>().RefreshHandCardLayout();
                                    }
                                    callBack?.Invoke();
                                });
                            });
                        }
                        else if (cardCode < toCardCode)
                        {
                            // Mirror case: the owner's card is discarded and the target's card
                            // returns, turned face down again only on the owner's client.
                            LLAudioManager.Instance().PlayExfSound(isSelfIsToUser ? LLAudioManager.AudioType.show3 : LLAudioManager.AudioType.showWrong);
                            MoveCardToAbandon(card, cardCanvas, cardlayoutElement, blocker, () =>
                            {
                                PutCompareCardBack(!isSelfIsToUser, toCard, toCardParent, toStartPosition, toCardScale, blocker, () =>
                                {
                                    if (isUserIsNowPlayer)
                                    {
                                        lLGame.handCardRoot.GetComponent<LLHandCardRoot>().RefreshHandCardLayout();
                                    }
                                    callBack?.Invoke();
                                });
                            });
                        }
                        else
                        {
                            // Tie: both cards return; only the second call carries the callback,
                            // and both moves take 1 s, so it fires once both are back.
                            LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.show1);
                            PutCompareCardBack(!isUserIsNowPlayer, card, cardParent, startPosition, cardScale, blocker, null);
                            PutCompareCardBack(!isSelfIsToUser, toCard, toCardParent, toStartPosition, toCardScale, blocker, () =>
                            {
                                if (isUserIsNowPlayer)
                                {
                                    lLGame.handCardRoot.GetComponent<LLHandCardRoot>().RefreshHandCardLayout();
                                }
                                callBack?.Invoke();
                            });
                        }
                    }
                    else
                    {
                        // Observer: the loser is first turned face up with TurnCard so its value
                        // is visible, then discarded; the winner goes back unturned, as it was
                        // never shown.
                        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.show1);
                        if (cardCode > toCardCode)
                        {
                            TurnCard(toCard, () =>
                            {
                                MoveCardToAbandon(toCard, toCardCanvas, toCardLayoutElement, blocker, () =>
                                {
                                    PutCompareCardBack(false, card, cardParent, startPosition, cardScale, blocker, () =>
                                    {
                                        callBack?.Invoke();
                                    });
                                });
                            });
                        }
                        else if (cardCode < toCardCode)
                        {
                            TurnCard(card, () =>
                            {
                                MoveCardToAbandon(card, cardCanvas, cardlayoutElement, blocker, () =>
                                {
                                    PutCompareCardBack(false, toCard, toCardParent, toStartPosition, toCardScale, blocker, () =>
                                    {
                                        callBack?.Invoke();
                                    });
                                });
                            });
                        }
                        else
                        {
                            PutCompareCardBack(false, card, cardParent, startPosition, cardScale, blocker, null);
                            PutCompareCardBack(false, toCard, toCardParent, toStartPosition, toCardScale, blocker, () =>
                            {
                                callBack?.Invoke();
                            });
                        }
                    }
                });
            });
        }
        else
        {
            // Other card types: the card flies to the centre face up, then a result panel, if one
            // is created, shows the outcome from data before the card is discarded; with no panel
            // the card is discarded directly.
            LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiLong);
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(card.DOMove(Vector3.zero, duringTime));
            mySequence.Join(card.DOScale(LLGame.GetLLGameScript().SingleCardOnPlayerScale, duringTime));
            mySequence.Join(card.Find("ImageBack").DORotate(Vector3.up * -90, duringTime / 2).OnComplete(() =>
            {
                card.Find("ImageBack").gameObject.SetActive(false);
            }));
            mySequence.Insert(duringTime / 2, card.DORotate(Vector3.zero, duringTime / 2));
            mySequence.OnComplete(() =>
            {
                GameObject resultPanel = LLPlayResultController.CreatePlayResultPanel();
                if (null == resultPanel)
                {
                    MoveCardToAbandon(card, cardCanvas, cardlayoutElement, blocker, () =>
                    {
                        callBack?.Invoke();
                    });
                }
                else
                {
                    resultPanel.GetComponent<LLPlayResultController>().ShowPlayResult(data, () =>
                    {
                        MoveCardToAbandon(card, cardCanvas, cardlayoutElement, blocker, () =>
                        {
                            callBack?.Invoke();
                        });
                    });
                }
            });
        }
    }



    /// <summary>
    /// Flies a played card to the centre with the same flip as ShowCardOnPlayer, drawn at sorting
    /// order 20; callBack is called without a null check, so callers must pass one.
    /// </summary>
    public void ShowPlayOutCard(Transform card, float duringTime, System.Action callBack)
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        Canvas cardCanvas = LLGame.GetLLGameScript().AddLayer(card);
        cardCanvas.sortingOrder = 20;

        Sequence showCardSequence = DOTween.Sequence();
        showCardSequence.Append(card.DOMove(Vector3.zero, duringTime));
        showCardSequence.Join(card.DOScale(LLGame.GetLLGameScript().SingleCardOnPlayerScale, duringTime));
        showCardSequence.Join(card.Find("ImageBack").DORotate(Vector3.up * -90, duringTime / 2).OnComplete(() =>
        {
            card.Find("ImageBack").gameObject.SetActive(false);
        }));
        showCardSequence.Insert(duringTime / 2, card.DORotate(Vector3.zero, duringTime / 2));
        showCardSequence.OnComplete(() =>
        {
            callBack();
        });
    }

    public void MoveCardToAbandon(Transform card, Canvas cardCanvas, LayoutElement layoutElement, GameObject blocker, System.Action callBack = null)
    {

        StartCoroutine(IMoveCardToAbandon(card, cardCanvas, layoutElement, blocker, callBack));
    }

    IEnumerator IMoveCardToAbandon(Transform card, Canvas cardCanvas, LayoutElement layoutElement, GameObject blocker, System.Action callBack = null)
    {
        // The card holds in place for 1 s before moving, and the blocker stays up during this
        // wait.
        yield return new WaitForSeconds(1f);
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);

        float duringTime = 0.5f;

        // Forces the face-up state, wherever an earlier flip left the card.
        card.localRotation = Quaternion.Euler(Vector3.zero);
        card.transform.Find("ImageBack").gameObject.SetActive(false);

        LLGame llGame = LLGame.GetLLGameScript();
        llGame.AddLayer(card.transform);

        Sequence mySequence = DOTween.Sequence();
        // OnStart is chained onto the sequence that Append returns, so the blocker goes when the
        // sequence starts, right after the wait.
        mySequence.Append(card.DOMove(LLGame.GetLLGameScript().abandonCardRoot.Find("TopImage").position, duringTime)).OnStart(() =>
        {
            if (null != blocker)
            {
                Destroy(blocker);
            }
        });
        mySequence.Join(card.DOScale(LLGame.GetLLGameScript().AbandonCardScale, duringTime));
        mySequence.OnComplete(() =>
        {
            // The canvas and layout element are removed first, then the card is destroyed
            // immediately, so it no longer exists when callBack runs.
            if (null != cardCanvas)
            {
                Destroy(cardCanvas);
            }
            if (null != layoutElement)
            {
                Destroy(layoutElement);
            }
            card.SetParent(llGame.abandonCardRoot.Find("TopImage"), false);
            card.GetComponent<CanvasGroup>().blocksRaycasts = true;
            DestroyImmediate(card.gameObject);
            callBack?.Invoke();
        });
    }

    /// <summary>
    /// Animates a card swap between two players over 2 s, in three cases: this client started the
    /// swap, this client is the target, or neither. The first two involve the local hand, found as
    /// the HandCardRoot sibling of this object, and give the card that lands there a collider.
    /// </summary>
    public void ExchangeCard(int userid, int touserid, int cardcode, int tocardcode, System.Action callback = null)
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);

        float duringTime = 2f;
        LLGame lLGame = LLGame.GetLLGameScript();
        //玩家换牌
        if (userid == NetManager.Instance().userData.userid)
        {
            Transform cardParent = transform.parent.Find("HandCardRoot");
            Transform card = cardParent.GetChild(0);
            Vector3 cardScale = lLGame.HandCardScale;
            Canvas cardCanvas = lLGame.AddLayer(card);
            LayoutElement cardLayout = lLGame.AddLayoutElement(card);
            if (null != card.GetComponent<BoxCollider2D>())
            {
                Destroy(card.GetComponent<BoxCollider2D>());
            }


            int toIndex = LLData.GetPlayerIndex(touserid);
            Transform toCardParent = transform.GetChild(toIndex).Find("PlayerCard");
            Transform toCard = toCardParent.GetChild(0);
            Vector3 toCardScale = lLGame.PlayerRootCardScale;
            Canvas toCardCanvas = lLGame.AddLayer(toCard);
            LayoutElement toCardLayout = lLGame.AddLayoutElement(toCard);
            if (null != toCard.GetComponent<BoxCollider2D>())
            {
                Destroy(toCard.GetComponent<BoxCollider2D>());
            }

            // Before moving, raycasts go off and each card gets a fixed face state: the outgoing
            // hand card has its back image on at a 90° turn, and the incoming card has its back
            // image off at zero rotation.
            card.GetComponent<CanvasGroup>().blocksRaycasts = false;
            card.transform.Find("ImageBack").gameObject.SetActive(true);
            card.transform.localRotation = Quaternion.Euler(Vector3.up * 90);

            toCard.GetComponent<CanvasGroup>().blocksRaycasts = false;
            toCard.transform.Find("ImageBack").gameObject.SetActive(false);
            toCard.transform.localRotation = Quaternion.Euler(Vector3.zero);

            Vector3 startPosition = card.localPosition;
            Vector3 toStartPosition = toCard.localPosition;
            // Parents are swapped first with world positions kept, so the local moves below end
            // each card exactly where the other sat, using the local positions saved just above.
            card.SetParent(toCardParent, true);
            toCard.SetParent(cardParent, true);

            Sequence exchangeSequence = DOTween.Sequence();
            exchangeSequence.Append(card.DOLocalMove(toStartPosition, duringTime));
            exchangeSequence.Join(toCard.DOLocalMove(startPosition, duringTime));
            // Scales swap as well: the outgoing card shrinks to PlayerRootCardScale and the
            // incoming one grows to HandCardScale.
            exchangeSequence.Join(card.DOScale(toCardScale, duringTime));
            exchangeSequence.Join(toCard.DOScale(cardScale, duringTime));
            exchangeSequence.OnComplete(() =>
            {
                Destroy(cardLayout);
                Destroy(toCardLayout);
                // toCard is now in the hand, so it gets a BoxCollider2D sized to CardColliderSize,
                // added if absent.
                BoxCollider2D cardBoxCollider2D = toCard.GetComponent<BoxCollider2D>();
                if (null == cardBoxCollider2D)
                {
                    cardBoxCollider2D = toCard.gameObject.AddComponent<BoxCollider2D>();
                }
                cardBoxCollider2D.size = lLGame.CardColliderSize;

                card.GetComponent<CanvasGroup>().blocksRaycasts = true;
                toCard.GetComponent<CanvasGroup>().blocksRaycasts = true;
                Destroy(cardCanvas);
                Destroy(toCardCanvas);
                callback?.Invoke();
            });
        }
        //玩家换其他人的牌
        else if (touserid == NetManager.Instance().userData.userid)
        {
            int userIndex = LLData.GetPlayerIndex(userid);
            Transform cardParent = transform.GetChild(userIndex).Find("PlayerCard");
            Vector3 cardScale = lLGame.PlayerRootCardScale;
            Transform card = cardParent.GetChild(0);
            Canvas cardCanvas = lLGame.AddLayer(card);
            LayoutElement cardLayout = lLGame.AddLayoutElement(card);

            Transform toCardParent = transform.parent.Find("HandCardRoot");
            Vector3 toCardScale = lLGame.HandCardScale;
            Transform toCard = toCardParent.GetChild(0);
            Canvas toCardCanvas = lLGame.AddLayer(toCard);
            LayoutElement toCardLayout = lLGame.AddLayoutElement(toCard);

            // Here the cards travel along curved world-space paths from GetPath and are reparented
            // only after they arrive.
            List<Vector3> path = GetPath(card.position, toCard.position);
            List<Vector3> toPath = GetPath(toCard.position, card.position);
            if (null != card.GetComponent<BoxCollider2D>())
            {
                Destroy(card.GetComponent<BoxCollider2D>());
            }
            if (null != toCard.GetComponent<BoxCollider2D>())
            {
                Destroy(toCard.GetComponent<BoxCollider2D>());
            }

            card.GetComponent<CanvasGroup>().blocksRaycasts = false;
            // The incoming card shows its face and the outgoing hand card shows its back while
            // they travel.
            card.transform.Find("ImageBack").gameObject.SetActive(false);
            card.transform.localRotation = Quaternion.Euler(Vector3.zero);

            toCard.GetComponent<CanvasGroup>().blocksRaycasts = false;
            toCard.transform.Find("ImageBack").gameObject.SetActive(true);
            toCard.transform.localRotation = Quaternion.Euler(Vector3.up * 90);

            //动画
            Sequence exchangeSequence = DOTween.Sequence();
            exchangeSequence.Append(card.DOPath(path.ToArray(), duringTime));
            exchangeSequence.Join(toCard.DOPath(toPath.ToArray(), duringTime));
            exchangeSequence.Join(card.DOScale(toCardScale, duringTime));
            exchangeSequence.Join(toCard.DOScale(cardScale, duringTime));
            exchangeSequence.OnComplete(() =>
            {
                Destroy(cardLayout);
                Destroy(toCardLayout);
                card.SetParent(toCardParent, true);
                toCard.SetParent(cardParent, true);

                // card now sits in the hand, so it receives the collider.
                BoxCollider2D cardBoxCollider2D = card.GetComponent<BoxCollider2D>();
                if (null == cardBoxCollider2D)
                {
                    cardBoxCollider2D = card.gameObject.AddComponent<BoxCollider2D>();
                }
                cardBoxCollider2D.size = lLGame.CardColliderSize;
                Destroy(cardCanvas);
                Destroy(toCardCanvas);
                card.GetComponent<CanvasGroup>().blocksRaycasts = true;
                toCard.GetComponent<CanvasGroup>().blocksRaycasts = true;
                callback?.Invoke();
            });
        }
        //其他玩家之间
        else
        {
            // Between two other players only layers are added; no layout elements, colliders or
            // scale changes are involved.
            int userIndex = LLData.GetPlayerIndex(userid);
            int toIndex = LLData.GetPlayerIndex(touserid);
            Transform cardParent = transform.GetChild(userIndex).Find("PlayerCard");
            Transform card = cardParent.GetChild(0);
            Canvas cardCanvas = lLGame.AddLayer(card);

            Transform toCardParent = transform.GetChild(toIndex).Find("PlayerCard");
            Transform toCard = toCardParent.GetChild(0);
            Canvas toCardCanvas = lLGame.AddLayer(toCard);

            List<Vector3> path = GetPath(card.position, toCard.position);
            List<Vector3> toPath = GetPath(toCard.position, card.position);

            //动画
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(card.DOPath(path.ToArray(), duringTime));
            mySequence.Join(toCard.DOPath(toPath.ToArray(), duringTime));
            mySequence.OnComplete(() =>
            {
                card.SetParent(toCardParent, true);
                toCard.SetParent(cardParent, true);
                Destroy(cardCanvas);
                Destroy(toCardCanvas);
                card.GetComponent<CanvasGroup>().blocksRaycasts = true;
                toCard.GetComponent<CanvasGroup>().blocksRaycasts = true;
                callback?.Invoke();
            });
        }
    }

    /// <summary>
    /// Builds an arc of 11 points: the start, nine points from spherical interpolation at t = 0.1
    /// to 0.9, and the end.
    /// </summary>
    private List<Vector3> GetPath(Vector3 startPositon, Vector3 endPosition)
    {
        Vector3 middle = (startPositon + endPosition) * 0.5f;

        Vector3 project = Vector3.Project(middle, endPosition - startPositon);
        // normal is the part of the midpoint perpendicular to the start-to-end direction, measured
        // from the world origin; the sign flip ties the side to whether the direction points with
        // or against (1,1,1).
        Vector3 normal = (middle - project).normalized;
        if (Vector3.Angle(endPosition - startPositon, Vector3.one) > 90)
        {
            normal = -normal;
        }

        //设置曲线半径
        middle = middle + normal * 300;

        List<Vector3> path = new List<Vector3>();
        path.Add(startPositon);
        for (int i = 1; i < 10; i++)
        {
            // Slerp turns the offset from middle toward the end offset and blends their lengths,
            // so the points curve around middle. Example: start (0,100,0), end (100,100,0) gives
            // midpoint (50,100,0), normal (0,1,0) and middle (50,400,0); both offsets are about
            // 304.1 long, so the point at t = 0.5 is (50, 95.9, 0), a shallow bow away from
            // middle.
            Vector3 p = Vector3.Slerp(startPositon - middle, endPosition - middle, 0.1f * i) + middle;
            path.Add(p);

        }
        path.Add(endPosition);
        return path;
    }


    /// <summary>
    /// With an empty slot this returns the left spot; otherwise it moves the existing first card to
    /// the left spot and returns the right one, so it serves one or two cards.
    /// </summary>
    public Vector3 GetPlayerCardPosition(int index)
    {
        Transform parent = transform.GetChild(index).Find("PlayerCard");
        if (parent.childCount == 0)
        {
            return playerCardPosition1;
        }
        else
        {
            parent.GetChild(0).localPosition = playerCardPosition1;
            return playerCardPosition2;
        }
    }


    private void CreatComparePanel(int cardCode, int toCardCode, Transform leftTrans, Transform rightTrans, System.Action callback)
    {
        // The panel is created under this object's parent, and the callback is set before
        // ShowCompare so it is in place when the comparison starts.
        GameObject go = Instantiate(comparePanelPrefab, transform.parent, false);
        LLComparePanelController controller = go.GetComponent<LLComparePanelController>();
        controller.callback = callback;
        controller.ShowCompare(cardCode, toCardCode, leftTrans, rightTrans);
    }


    private void TurnCard(Transform card, System.Action callbak)
    {
        // A sequential flip with plain tweens: the back image goes edge-on over 0.5 s and is
        // hidden, then the card turns to zero over 0.5 s, then callbak runs, which must not be
        // null.
        float duringTime = 1f;
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);

        card.Find("ImageBack").DORotate(Vector3.up * 90, duringTime / 2).OnComplete(() =>
        {
            card.Find("ImageBack").gameObject.SetActive(false);
            card.DORotate(Vector3.zero, duringTime / 2).OnComplete(() =>
             {
                 callbak();
             });
        });
    }

    private void CheckCardCode(Transform card, int cardCode)
    {
        // Nothing changes when the card already shows this code. Codes are 1-based into cardsList:
        // code 3 copies the sprite of cardsList[2].
        if (card.GetComponent<LLCard>().cardCode == cardCode)
        {
            return;
        }
        GameObject cardP = LLGame.GetLLGameScript().cardsList[cardCode - 1];
        //更新sprite
        card.GetComponent<Image>().sprite = cardP.GetComponent<Image>().sprite;
        card.GetComponent<LLCard>().cardCode = cardCode;
    }

    /// <summary>
    /// 回到之前的位置
    /// </summary>
    /// <param name="needTrun"></param>
    /// <param name="card"></param>
    /// <param name="parent"></param>
    /// <param name="startPosition"></param>
    /// <param name="startScale"></param>
    /// <param name="blocker"></param>
    /// <param name="callback"></param>
    private void PutCompareCardBack(bool needTrun, Transform card, Transform parent, Vector3 startPosition, Vector3 startScale, GameObject blocker, System.Action callback)
    {
        float time = 1f;
        // The blocker goes when the return starts, not when it ends.
        if (null != blocker)
        {
            Destroy(blocker);
        }
        // Reparenting first, keeping the world position, lets DOLocalMove use startPosition, which
        // was saved in this parent's space.
        card.SetParent(parent, true);
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);

        Sequence cardMoveSequence = DOTween.Sequence();
        cardMoveSequence.Append(card.DOLocalMove(startPosition, time));
        cardMoveSequence.Join(card.DOScale(startScale, time));
        // needTrun turns the card face down again: the card goes edge-on in the first half, the
        // back image is enabled, then the back image turns to zero in the second half.
        if (needTrun)
        {
            cardMoveSequence.Join(card.DORotate(Vector3.up * 90, time / 2).OnComplete(() =>
            {
                card.Find("ImageBack").gameObject.SetActive(true);

            }));
            cardMoveSequence.Insert(time / 2, card.Find("ImageBack").DORotate(Vector3.zero, time / 2));
        }
        cardMoveSequence.OnComplete(() =>
        {
            // DestroyImmediate removes the raised canvas and layout element at once, so a hand
            // layout rebuild in the callback already sees a plain card.
            if (null != card.GetComponent<Canvas>())
            {
                DestroyImmediate(card.GetComponent<Canvas>());
            }
            if (null != card.GetComponent<LayoutElement>())
            {
                DestroyImmediate(card.GetComponent<LayoutElement>());
            }
            if (card.GetComponent<BoxCollider2D>())
            {
                card.GetComponent<BoxCollider2D>().enabled = true;
            }
            if (card.GetComponent<CanvasGroup>())
            {
                card.GetComponent<CanvasGroup>().blocksRaycasts = true;

            }
            callback?.Invoke();
        });
    }


    public void ExchangeFrameAnimaForTurn()
    {
        // Only the slot whose sibling index matches the acting user's index plays its turn
        // animation and all others stop, so every child must carry LLPlayer.
        int index = LLData.GetPlayerIndex(LLData.Instance().NowActionUserid);
        foreach (Transform obj in transform)
        {
            LLPlayer llPlayer = obj.GetComponent<LLPlayer>();
            if (obj.GetSiblingIndex() == index)
            {
                llPlayer.PlayAnim();
            }
            else
            {
                llPlayer.StopAnim();
            }
        }
    }

    /// <summary>
    /// 去除所有头像的选中框
    /// </summary>
    public void ClearAllSelectEffect()
    {
        // Every slot must have an ImageSelect child; only active ones are switched off.
        foreach (Transform obj in transform)
        {
            GameObject diGameObject = obj.Find("ImageSelect").gameObject;
            if (diGameObject.activeSelf)
            {
                diGameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// 区分玩家头像被点击的方法
    /// </summary>
    /// <param name="playerTag"></param>
    public void OnClick_SendGift(int playerTag)
    {
        var mgr = NetManager.Instance();

        // Gift sending is disabled in AI and replay modes.
        if (LLData.runMode == LLRunMode.AI || LLData.runMode == LLRunMode.PlayVideo)
        {
            return;
        }

        var members = mgr.userData.roomMemberDataList;
        // playerTag indexes the room member list directly; a tag beyond the end of the list is
        // ignored.
        if (members.Count <= playerTag)
        {
            return;
        }

        var mem = members[playerTag];
        CommonFunc.ShowGiftDlg("/Canvas", mem.userid);
    }
}
