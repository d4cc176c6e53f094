/*
 * Runs the card animations of a card-game board UI: drawing cards into the local hand, playing
 * cards onto the shown row, clearing the hand and shown piles, flying bought cards, filling the
 * temporary area, and the face-down card backs shown for other players. Each animation is a
 * DOTween sequence whose completion callback starts the next step and finally calls the caller's
 * Action. Plays onto the shown row run one at a time through the bDaPai flag and DaPaiQueue.
 * Changes to an opponent's card backs are queued per player in PlayerCards, guarded by
 * dotweenPlayings, so InitQueueList must run before any of them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using System.Collections;
using UnityEngine.UI;


/// <summary>
/// Sits on the same GameObject as Dominion_GameProcedure and a CanvasScaler, which Start and
/// getRealSizeToFitterScreen fetch with GetComponent, and has a Dominion_HandCardController
/// somewhere below it.
/// </summary>
public class Dominion_Animation : MonoBehaviour
{


    /// <summary>
    /// Prefab for one face-down card back in another player's hand row. Its RectTransform size is
    /// also the target size when ChangeAbandonCardWithAbandonList scales a face-up card into a
    /// player's abandon slot.
    /// </summary>
    public GameObject playerCard;
    /// <summary>
    /// Prefab that ShowMoatCardAtPlayer briefly lays over the last card back of a player's hand
    /// row.
    /// </summary>
    public GameObject moatCard;
    /**************************Root Transforms*********************************/
    [Space] [SerializeField] public Transform transPlayerShowRoot;//公示区
    /// <summary>
    /// Supply row searched first by Recv_MAIPAI and GetCardTrans when a card is looked up by name.
    /// Its cards take their counts from goldcardsnum in RefreshGameCardsNum.
    /// </summary>
    [SerializeField] public Transform transCashRoot;
    [SerializeField] public Transform transScoreRoot;//分数区
    [SerializeField] public Transform transPurchaseRoot;//行动区
    [SerializeField] public Transform transAbandonRoot;//弃牌区
    [SerializeField] public Transform transReadyRoot;//待抽区
    [SerializeField] public Transform transShownRoot;//已打出
    [SerializeField] public Transform transHandRoot;//手牌区
    [SerializeField] public Transform transUIRoot;//UI区
    /// <summary>
    /// DaPai's isjiachenplay path plays this root's first child, and both that path and HideCard
    /// deactivate the root once its card has left.
    /// </summary>
    [SerializeField] public Transform transHarbingerRoot;//公示区
    /// <summary>
    /// Target of ShowTempCard. Its Dominion_TempController holds the running card count and the
    /// slot positions computed here.
    /// </summary>
    [SerializeField] public Transform transTempRoot;//临时牌堆
    [SerializeField] public Transform transDestroyRoot;//废弃区
    /// <summary>
    /// Cards in flight are parented here so they draw above the zones. ClearHandCard and
    /// ClearShownCard move their cards here and then address them by child index from 0, so they
    /// expect this root to hold nothing else at that moment.
    /// </summary>
    [SerializeField] public Transform transTopAnimationRoot;//最上层动画区
    [SerializeField] public Transform transBg;//背景
    /************************** End *********************************/
    public Vector3 LerpCenter;
    public Vector3 screenMiddle;
    public float radius;
    public Vector2 cardSize;
    public Vector2 bgSize;
    public string[] testData;
    /// <summary>
    /// Assigned in Start from the same GameObject. Every card object in this class comes from
    /// pro.GetCardPrefab, looked up by CardKind name.
    /// </summary>
    public Dominion_GameProcedure pro;
    /// <summary>
    /// Found in Start among the children. Supplies CELL_SIZE, hand slot positions (insertPosition,
    /// getPosition) and HandCardStatus.
    /// </summary>
    public Dominion_HandCardController handCtrl;

    /// <summary>
    /// Sizes in the 1334 by 750 layout space that getAspectPositionToFitterScreen works in. With
    /// 100-wide cards and the starting gap of 5, a row of 780 holds 7 side by side, because 7 × 105
    /// = 735 &lt; 780 while 8 × 105 = 840 is too wide.
    /// </summary>
    public static Vector2 SHOWN_CARD_SIZE = new Vector2(100f, 150f);
    public static Vector2 SHOWN_PANEL_SIZE = new Vector2(780f, 150f);
    public static Vector2 BANDIT_CARD_SIZE = new Vector2(94.84f, 144f);
    /// <summary>
    /// Gap between neighbouring shown cards, in layout units. The narrowing branch of DaPaiMove
    /// lowers it, and ResetShownCardSpacing puts it back to 5.
    /// </summary>
    private float shownCardSpacing = 5;
    /// <summary>
    /// True from the moment DaPaiMove starts until its sequence completes. Every play path checks
    /// it and queues a DaPaiMoveBean while it is set, so only one card travels to the shown row at
    /// a time.
    /// </summary>
    public bool bDaPai = false;

    /// <summary>
    /// Shared buffer that GetPath clears and refills. ClearHandCard reads it later, inside each
    /// card's first-stage completion, so any GetPath call made in between changes the arc those
    /// cards follow.
    /// </summary>
    public List<Vector3> NewPath = new List<Vector3>();


    /// <summary>
    /// Counts the narrowing steps taken in DaPaiMove. Each step halves the per-card offset, 100 /
    /// 2^scaleTimes: 50 after the first step, 25 after the second. ResetShownCardSpacing sets it
    /// back to 0.
    /// </summary>
    private int scaleTimes;

    /// <summary>
    /// FIFO of plays waiting for the running DaPaiMove. DaPaiMove's completion dequeues one entry
    /// and starts it.
    /// </summary>
    private Queue<DaPaiMoveBean> DaPaiQueue = new Queue<DaPaiMoveBean>();
    /// <summary>
    /// Holds the arguments of a deferred DaPaiMove call. There is no delay field, so a dequeued
    /// move starts with delayTime 0.
    /// </summary>
    public class DaPaiMoveBean
    {
        public GameObject cardgo;
        public bool needFitterMove;
        public Action DaPaiCallback;
        public float duringTime;

        public DaPaiMoveBean(GameObject cardgo, bool needFitterMove,
            Action daPaiCallback, float duringTime = 0.2f)
        {
            this.cardgo = cardgo;
            this.needFitterMove = needFitterMove;
            this.DaPaiCallback = daPaiCallback;
            this.duringTime = duringTime;
        }
    }
    /// <summary>
    /// Chooses what ReduceCard does with a removed card back: Default only fades it out, Da_Pai
    /// plays a face-up copy onto the shown row through DaPaiMove, and Qi_Pai flies the copy into
    /// that player's abandon slot.
    /// </summary>
    public enum ReduceType
    {
        Default = 0,//默认不修改父节点
        Da_Pai =1,//打牌
        Qi_Pai =2,//弃牌
    }
    /// <summary>
    /// Chooses how AddCard adds a back: Default fades a new back in, and Mai_Pai first flies a
    /// flipped copy of the supply card over with LinearMoveCard.
    /// </summary>
    public enum AddType
    {
        Default=0,//默认添加牌，无任何操作
        Mai_Pai=1,//买牌，动画创建临时牌，然后移动到牌堆
    }
    /// <summary>
    /// Reused by every GetPlayerCardPosition call, which clears and returns this same list, so a
    /// caller must finish using the result before the next call.
    /// </summary>
    private List<Vector3> playerPositions = new List<Vector3>();
    /// <summary>
    /// One pending add or removal for one player's card backs. CheckPlayerQueue sends it to AddCard
    /// when bIsAdd is true and to ReduceCard otherwise.
    /// </summary>
    private class PlayerCardBean
    {
        public bool bIsAdd;
        public int index;
        public int cardCode;//卡牌code
        public AddType addType;
        public ReduceType reduceType;
        public Action callback;
        public bool isjiachenplay;
        public PlayerCardBean(int index, bool bIsAdd, Action callback = null)
        {
            this.index = index;
            this.bIsAdd = bIsAdd;
            this.callback = callback;
        }
        /// <summary>
        /// Bought-card add: bIsAdd is forced true and addType is Mai_Pai, so AddCard flies the
        /// supply card with this cardCode.
        /// </summary>
        public PlayerCardBean(int index, int cardCode, Action callback = null)
        {
            this.index = index;
            this.bIsAdd =true;
            this.cardCode = cardCode;
            this.addType = AddType.Mai_Pai;
            this.callback = callback;
        }
        /// <summary>
        /// Add with a caller-chosen type and no card code, so cardCode stays 0.
        /// </summary>
        public PlayerCardBean(int index, AddType addType,Action callback = null)
        {
            this.index = index;
            this.addType = addType;
            this.bIsAdd = true;
            this.callback = callback;
        }
        /// <summary>
        /// Removal entry. bIsAdd keeps its default of false, which routes it to ReduceCard.
        /// </summary>
        public PlayerCardBean(int index, ReduceType reduceType, int cardCode, Action callback = null, bool isjiachenplay = false)
        {
            this.index = index;
            this.reduceType = reduceType;
            this.cardCode = cardCode;
            this.callback = callback;
            this.isjiachenplay = isjiachenplay;
        }
    }
    /// <summary>
    /// PlayerCards and dotweenPlayings are parallel lists indexed by player index: one queue and
    /// one busy flag per player.
    /// </summary>
    private List<Queue<PlayerCardBean>> PlayerCards;
    private List<bool> dotweenPlayings;

    /// <summary>
    /// The lists start empty here and InitQueueList appends one entry per player, so InitQueueList
    /// is meant to run once before any per-player call.
    /// </summary>
    void Start()
    {
        pro =GetComponent<Dominion_GameProcedure>();
        handCtrl = GetComponentInChildren<Dominion_HandCardController>();
        PlayerCards = new List<Queue<PlayerCardBean>>();
        dotweenPlayings = new List<bool>();
    }


    /// <summary>
    /// Waits twenty one-second steps, then sends each code in the fixed list through DaPai(int).
    /// Only the first play starts at once; the rest queue behind bDaPai.
    /// </summary>
    private IEnumerator CountDownStatus()
    {
        int n = 20;

        WaitForSeconds time = new WaitForSeconds(1);
        while (n > 0)
        {
            //每次循环的时候其实就是通过时间的传递，减小n
            yield return time;
            n--;
        }

        int[] Demo = new int[]{ 101,104,107,102,109,103,108,104,105,105,106,107,108,109,110,
            111,112,113,114,106,115,116,117,118,119,120,121,122,123,124,125,101,102,103,104,
            104,105,105,106,106,107,107,108,108,109,109,110,111,112,113,114,115,116,117,118,
            119,120,121,122,123,124,125};

        foreach (int i in Demo)
        {
            DaPai(i);
        }
            
    }

    /// <summary>
    /// 初始化动画队列
    /// </summary>
    public void InitQueueList()
    {
        // AI runs get two player slots. Other modes get one slot per room member reported by
        // NetManager.
        if (Dominion_Data.runMode == Dominion_RunMode.AI)
        {
            for (int i = 0; i < 2; i++)
            {
                PlayerCards.Add(new Queue<PlayerCardBean>());
                dotweenPlayings.Add(false);
            }
        }
        else
        {
            int playerCount = NetManager.Instance().userData.roomMemberDataList.Count;
            for (int i = 0; i < playerCount; i++)
            {
                PlayerCards.Add(new Queue<PlayerCardBean>());
                dotweenPlayings.Add(false);
            }
        }
    }

    #region 为手牌区抽牌
    /// <summary>
    /// 先将牌添加到手牌，再移动，最后销毁
    /// </summary>
    /// <param name="cards">抽到的卡牌名字</param>
    /// <param name="ChouPaiCallback">抽牌成功后的回调函数</param>
    /// <param name="startPosition">抽到的牌起始位置</param>
    public void ChouPai(List<string> cards, Action ChouPaiCallback = null, Transform startPosition = null, int userid = 0)
    {
        // An empty list completes at once, so a caller chaining on the callback does not stall.
        if (cards.Count == 0)
        {
            if (ChouPaiCallback != null)
            {
                ChouPaiCallback();
            }
            return;
        }

        // With no start given, the cards fly out of the draw pile.
        if (startPosition == null)
        {
            startPosition = transReadyRoot;
        }

        //回调函数需要判断一下
        if (startPosition == transReadyRoot)
        {
            // Drawing from the draw pile adds a refresh of that pile's display for userid. Because
            // += appends, it runs after the caller's own callback, and it also makes the callback
            // non-null even when the caller passed none.
            ChouPaiCallback += () =>
            {
                transReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(userid);
            };
        }

        //防止连续抽牌时将牌摁头不放
        foreach (Transform tran in transHandRoot)
        {
            // Hand cards stop catching raycasts while the draw runs. They are enabled again in the
            // last sequence's completion, inside the same null check that guards the callback.
            CanvasGroup cg = tran.GetComponent<CanvasGroup>();
            if (cg)
            {
                cg.blocksRaycasts = false;
            }
        }
        //拖动途中抽牌
        if (Dominion_FingerController.bDragOut && Dominion_FingerController.DragCard != null && Dominion_FingerController.DragCard.transform.position.x - Dominion_FingerController.DragStartPosition.x > 1.0f && Dominion_FingerController.DragCard.transform.position.y - Dominion_FingerController.DragStartPosition.y > 1.0f)
        {
            // A drag still in progress, and moved more than one unit right and up from where it
            // began, is cancelled before the draw. If a copy exists the dragged object is
            // destroyed; otherwise the card is put back at its start. Then the drag state is
            // reset.
            if (Dominion_FingerController.CopyCard != null)
            {
                GameObject.DestroyImmediate(Dominion_FingerController.DragCard);

            }
            else
            {
                Dominion_FingerController.DragCard.transform.position = Dominion_FingerController.DragStartPosition;
            }
            Dominion_FingerController.ResetDrag();
        }

        List<GameObject> handCards = new List<GameObject>();
        Rect rect = startPosition.GetComponent<RectTransform>().rect;
        Vector2 cellSize = Dominion_HandCardController.CELL_SIZE;

        Vector3 cardScale = new Vector3(rect.x / cellSize.x, rect.y / cellSize.y, 1);
        foreach (string code in cards)
        {
            // Each drawn card starts invisible at the start position, under the top animation
            // root, sized to CELL_SIZE and scaled to the start's shape.
            GameObject handCard = GameObject.Instantiate(pro.GetCardPrefab(code), startPosition.position, Quaternion.identity, transTopAnimationRoot);
            handCard.name = code;
            handCard.GetComponent<CanvasGroup>().alpha = 0;
            Dominion_Card cardScript = handCard.GetComponentInChildren<Dominion_Card>();
            cardScript.CardNum = 1;
            cardScript.warPosition = WarCardPosition.Hand;

            RectTransform cardRect = handCard.GetComponent<RectTransform>();
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cellSize.x);
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cellSize.y);
            handCard.transform.localScale = cardScale;
            int transCount = cardScript.transform.childCount;
            // The last two children of the card's transform are hidden. This class toggles those
            // two together with the card's count badge whenever a stack shrinks to one or grows
            // past one.
            cardScript.transform.GetChild(transCount - 1).gameObject.SetActive(false);
            cardScript.transform.GetChild(transCount - 2).gameObject.SetActive(false);
            handCards.Add(handCard);
        }

        List<int> cardCodes = new List<int>();
        foreach (GameObject card in handCards)
        {
            cardCodes.Add(card.GetComponentInChildren<Dominion_Card>().cardBean.cardcode);
        }
        // insertPosition returns a key and a target world position for each drawn code. The loop
        // pairs the j-th entry with the j-th created card, so it relies on the dictionary yielding
        // entries in the order the codes were passed.
        Dictionary<int, Vector3> positions = handCtrl.insertPosition(cardCodes);
        int j = 0;
        int sequenceCount = 0;
        foreach (KeyValuePair<int, Vector3> card in positions)
        {
            Sequence sequence = DOTween.Sequence();
            GameObject cardGo = handCards[j];
            cardGo.transform.SetParent(transHandRoot);
            // The sibling index is read from the key with integer division: key 31250 gives 31250
            // % 10000 = 1250, and 1250 / 10 = 125. The last digit is checked in OnComplete.
            cardGo.transform.SetSiblingIndex(card.Key % 10000 / 10);
            float duringTime = 0.5f;
            // Scale and fade finish at 90% of the 0.5 s move, so the card is full size and opaque
            // slightly before it lands.
            sequence.Append(cardGo.transform.DOScale(1, duringTime * 0.9f));
            sequence.Join(cardGo.GetComponent<CanvasGroup>().DOFade(1, duringTime * 0.9f));
            sequence.Join(cardGo.transform.DOMove(card.Value, duringTime));
            // Runs at the very start of each card's sequence. When the start object sits under the
            // cash supply root, that supply stack's CardNum drops by one.
            sequence.InsertCallback(0,()=> {
                if (startPosition.parent == transCashRoot|| startPosition.parent == transCashRoot || startPosition.parent == transCashRoot)//将来还需要考虑其他卡片区，任何不止一张
                {
                    startPosition.GetComponentInChildren<Dominion_Card>().CardNum -= 1;
                }
            });
            // Each card waits 0.2 s × j before its sequence starts. The sound is inserted at j ×
            // 0.2 s on the sequence's own timeline, which begins after that delay: for j = 2 the
            // card starts at 0.4 s and its sound plays at 0.8 s.
            sequence.SetDelay(j * 0.2f);
            sequence.InsertCallback(j* 0.2f, () => {
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.getCard);
            });
            sequence.OnComplete(() =>
            {
                // A key whose last digit is 0 means the hand already holds this card: the existing
                // stack's count goes up and the flying object is destroyed. Any other key keeps
                // the new object as its own hand card and activates it.
                if (card.Key % 10 == 0)
                {
                    handCtrl.AddExistCardNum(cardGo.GetComponentInChildren<Dominion_Card>().cardBean.cardcode);
                    GameObject.DestroyImmediate(cardGo);
                }
                else
                {
                    Dominion_Card cardComp = cardGo.GetComponentInChildren<Dominion_Card>();
                    cardComp.ActivateCard();
                    cardComp.SetHandCardBCanBeSelected(handCtrl.HandCardStatus);
                }
                // The counter rises once per finished sequence, so the callback runs once, when
                // the last of positions.Count sequences ends.
                sequenceCount++;
                if (ChouPaiCallback != null && sequenceCount == positions.Count)
                {
                    foreach (Transform tran in transHandRoot)
                    {
                        CanvasGroup cg = tran.GetComponent<CanvasGroup>();
                        if (cg)
                        {
                            cg.blocksRaycasts = true;
                        }
                    }
                    ChouPaiCallback();
                }
            });
            j++;
        }
    }

    /// <summary>
    /// 重置拖动、放大的牌组动画
    /// </summary>
    internal void ResetDragedOrEnlargedCardForExecuteNetMessage()
    {
        // Starts a 0.5 s input block, forces every running tween to its end, and then repairs
        // whatever a cut-short animation left behind in the hand, the temp area and the drag
        // state.
        StartCoroutine(IIgnoreCardInput());

        DG.Tweening.DOTween.CompleteAll();


        //check手牌(有可能强制断tween，导致hierarchy有残存动画卡牌)
        while (null != transHandRoot.Find("front"))
        {
            //恢复卡牌自身位置
            Transform child = transHandRoot.Find("front");
            // A child named "front" directly under the hand root is a card face that was detached
            // during an animation. It goes back under the parent its Dominion_Card stores. Each
            // pass moves one such child out, so the while loop ends.
            Dominion_Card card = child.GetComponent<Dominion_Card>();
            child.transform.SetParent(card.parent);
            child.localPosition = Vector3.zero;
            child.localScale = Vector3.one;
        }
        //恢复card本身的位置
        foreach (Transform trans in transHandRoot)
        {
            // With stray faces put back, every hand card's own "front" child is reset to local
            // origin and unit scale, undoing any hover offset or enlargement.
            Transform card = trans.Find("front");
            if (card)
            {
                card.localPosition = Vector3.zero;
                card.localScale = Vector3.one;
            }
        }
        //check temp区域
        if (transTempRoot.gameObject.activeSelf)
        {
            // The temp area gets the same repair, but only while it is active.
            while (null != transTempRoot.Find("front"))
            {
                //恢复卡牌自身位置
                Transform child = transTempRoot.Find("front");
                Dominion_Card card = child.GetComponent<Dominion_Card>();
                child.transform.SetParent(card.parent);
                child.localPosition = Vector3.zero;
                child.localScale = Vector3.one;
            }
            //恢复card本身的位置
            foreach (Transform trans in transTempRoot)
            {
                Transform card = trans.Find("front");
                if (card)
                {
                    card.localPosition = Vector3.zero;
                    card.localScale = Vector3.one;
                }
            }
        }

        //check拖动的牌，
        if (null != Dominion_FingerController.DragCard)//拖动中的手牌标识符
        {

            // A drag made from a stack leaves a copy: one card goes back to the original stack,
            // found by matching name, before the copy is destroyed. A drag without a copy just
            // returns the card to its start.
            if (null != Dominion_FingerController.CopyCard)
            {
                foreach (Transform child in transHandRoot)//copy牌，原来的牌一定（在手牌区）
                {
                    if (child.name == Dominion_FingerController.CopyCard.name)
                    {
                        Dominion_Card card = child.GetComponentInChildren<Dominion_Card>();
                        card.CardNum += 1;
                        break;
                    }
                }
                GameObject.DestroyImmediate(Dominion_FingerController.CopyCard);
            }
            else
            {
                Dominion_FingerController.DragCard.transform.position = Dominion_FingerController.DragStartPosition;
            }
            Dominion_FingerController.ResetDrag();
        }
    }

    private IEnumerator IIgnoreCardInput()
    {
        // The card lists are snapshots taken now. Cards created during the 0.5 s wait are not
        // blocked, and cards destroyed meanwhile are skipped by the null checks below.
        Dominion_Card[] handCards = transHandRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] tempCards = transTempRoot.GetComponentsInChildren<Dominion_Card>();
        foreach (Dominion_Card card in handCards)
        {
            card.bAnswerInput = false;
        }
        foreach (Dominion_Card card in tempCards)
        {
            card.bAnswerInput = false;
        }
        yield return new WaitForSeconds(0.5f);
        foreach (Dominion_Card card in handCards)
        {
            if (card != null)
            {
                card.bAnswerInput = true;
            }
        }
        foreach (Dominion_Card card in tempCards)
        {
            if (card != null)
            {
                card.bAnswerInput = true;
            }
        }
    }

    /// <summary>
    /// 先将牌添加到手牌，再移动，最后销毁
    /// </summary>
    /// <param name="cardCodes">抽到的卡牌code</param>
    /// <param name="ChouPaiCallback">抽牌成功后的回调函数</param>
    /// <param name="startPosition">抽到的牌起始位置</param>
    public void ChouPai(List<int> cardCodes, Action ChouPaiCallback = null, Transform startPosition = null, int userid = 0)
    {
        // Converts codes to CardKind names. A code outside the enum gives a null name.
        List<string> cards = new List<string>();
        foreach (int code in cardCodes)
        {
            cards.Add(Enum.GetName(typeof(CardKind), code));
        }

        ChouPai(cards, ChouPaiCallback, startPosition, userid);
    }

    /// <summary>
    /// 清除购买选择状态
    /// </summary>
    public void ClearBuyCard()
    {
        // Turns off the buyable mark on every card in the three supply roots.
        Dominion_Card[] cashCards = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scoreCards = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchaseCards = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        for (int i = 0; i < cashCards.Length; i++)
        {
            cashCards[i].SetBuyCardBCanBeSelected(false);
        }
        for (int i = 0; i < scoreCards.Length; i++)
        {
            scoreCards[i].SetBuyCardBCanBeSelected(false);
        }
        for (int i = 0; i < purchaseCards.Length; i++)
        {
            purchaseCards[i].SetBuyCardBCanBeSelected(false);
        }
    }
    /// <summary>
    /// 刷新购买卡牌
    /// </summary>
    public void RefreshBuyCard()
    {
        // Acts only while the local player is the one taking the turn.
        if (!NetManager.Instance().CheckIsSelf(Dominion_Data.Instance().NowActionUserid))
        {
            return;
        }
        // While actions remain and the action phase has not been ended, a player still holding an
        // action card returns early, leaving the buy marks untouched.
        if (Dominion_Data.Instance().actionNum > 0 && !Dominion_Data.Instance().isEndAction)
        {
            if (Dominion_Data.Instance().CheckPlayerHasActionCard(Dominion_Data.Instance().NowActionUserid))
            {
                return;
            }
        }
        Dominion_Card[] cashCards = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scoreCards = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchaseCards = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();

        for (int i = 0; i < cashCards.Length; i++)
        {
            // A supply card is buyable when its pile is not empty, its cost is at most goldNum,
            // the hand is in DaPai status, and buyNum is above 0. With goldNum 4, a cost 5 card is
            // off; a cost 3 card is off too if buyNum is 0.
            if (cashCards[i].CardNum > 0 && cashCards[i].cardBean.costnum <= Dominion_Data.Instance().goldNum && handCtrl.HandCardStatus == HandCardStatus.DaPai)
            {
                if (Dominion_Data.Instance().buyNum <= 0)
                {
                    cashCards[i].SetBuyCardBCanBeSelected(false);
                }
                else
                {
                    cashCards[i].SetBuyCardBCanBeSelected(true);
                }
            }
            else
            {
                cashCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
        for (int i = 0; i < scoreCards.Length; i++)
        {
            if (scoreCards[i].CardNum > 0 && scoreCards[i].cardBean.costnum <= Dominion_Data.Instance().goldNum && handCtrl.HandCardStatus == HandCardStatus.DaPai)
            {
                if (Dominion_Data.Instance().buyNum <= 0)
                {
                    scoreCards[i].SetBuyCardBCanBeSelected(false);
                }
                else
                {
                    scoreCards[i].SetBuyCardBCanBeSelected(true);
                }
            }
            else
            {
                scoreCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
        for (int i = 0; i < purchaseCards.Length; i++)
        {
            if (purchaseCards[i].CardNum > 0 && purchaseCards[i].cardBean.costnum <= Dominion_Data.Instance().goldNum&& handCtrl.HandCardStatus == HandCardStatus.DaPai)
            {
                if (Dominion_Data.Instance().buyNum <= 0)
                {
                    purchaseCards[i].SetBuyCardBCanBeSelected(false);
                }
                else
                {
                    purchaseCards[i].SetBuyCardBCanBeSelected(true);
                }
            }
            else
            {
                purchaseCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
    }

    /// <summary>
    /// Marks supply cards by cost alone: every card with costnum ≤ maxCost is buyable. With maxCost
    /// 4, cards costing 4 or less are on and the rest are off.
    /// </summary>
    public void RefreshBuyCardForGameCard(int maxCost)
    {
        //群雄卡和木匠卡牌购买刷新
        Dominion_Card[] cashCards = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scoreCards = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchaseCards = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();

        for (int i = 0; i < cashCards.Length; i++)
        {
            if (cashCards[i].cardBean.costnum <= maxCost)
            {
                cashCards[i].SetBuyCardBCanBeSelected(true);
            }
            else
            {
                cashCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
        for (int i = 0; i < scoreCards.Length; i++)
        {
            if (scoreCards[i].cardBean.costnum <= maxCost)
            {
                scoreCards[i].SetBuyCardBCanBeSelected(true);
            }
            else
            {
                scoreCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
        for (int i = 0; i < purchaseCards.Length; i++)
        {
            if (purchaseCards[i].cardBean.costnum <= maxCost)
            {
                purchaseCards[i].SetBuyCardBCanBeSelected(true);
            }
            else
            {
                purchaseCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
    }

    /// <summary>
    /// Uses cardAddGoldNum as the cost ceiling and needs a non-empty pile. A ceiling of 0 or below
    /// turns every card off.
    /// </summary>
    public void RefreshBuyCardForRemodel()
    {
        //艺匠卡牌购买刷新
        Dominion_Card[] cashCards = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scoreCards = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchaseCards = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();

        for (int i = 0; i < cashCards.Length; i++)
        {
            if (Dominion_Data.Instance().cardAddGoldNum > 0 && cashCards[i].CardNum > 0 && cashCards[i].cardBean.costnum <= Dominion_Data.Instance().cardAddGoldNum)
            {
                cashCards[i].SetBuyCardBCanBeSelected(true);
            }
            else
            {
                cashCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
        for (int i = 0; i < scoreCards.Length; i++)
        {
            if (Dominion_Data.Instance().cardAddGoldNum > 0 && scoreCards[i].CardNum > 0 && scoreCards[i].cardBean.costnum <= Dominion_Data.Instance().cardAddGoldNum)
            {
                scoreCards[i].SetBuyCardBCanBeSelected(true);
            }
            else
            {
                scoreCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
        for (int i = 0; i < purchaseCards.Length; i++)
        {
            if (Dominion_Data.Instance().cardAddGoldNum > 0 && purchaseCards[i].CardNum > 0 && purchaseCards[i].cardBean.costnum <= Dominion_Data.Instance().cardAddGoldNum)
            {
                purchaseCards[i].SetBuyCardBCanBeSelected(true);
            }
            else
            {
                purchaseCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
    }

    /// <summary>
    /// Same test as RefreshBuyCardForRemodel, but over the cash supply row only.
    /// </summary>
    public void RefreshBuyCardForMine()
    {
        Dominion_Card[] cashCards = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        for (int i = 0; i < cashCards.Length; i++)
        {
            if (Dominion_Data.Instance().cardAddGoldNum > 0 && cashCards[i].CardNum > 0 && cashCards[i].cardBean.costnum <= Dominion_Data.Instance().cardAddGoldNum)
            {
                cashCards[i].SetBuyCardBCanBeSelected(true);
            }
            else
            {
                cashCards[i].SetBuyCardBCanBeSelected(false);
            }
        }
    }

    /// <summary>
    /// 清除购买选择状态
    /// </summary>
    public void ClearBuyCardSelectStatus()
    {
        Dominion_Card[] cashCards = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scoreCards = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchaseCards = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        for (int i = 0; i < cashCards.Length; i++)
        {
            cashCards[i].SetBuyCardBCanBeSelected(false);
        }
        for (int i = 0; i < scoreCards.Length; i++)
        {
            scoreCards[i].SetBuyCardBCanBeSelected(false);
        }
        for (int i = 0; i < purchaseCards.Length; i++)
        {
            purchaseCards[i].SetBuyCardBCanBeSelected(false);
        }
    }

    /// <summary>
    /// 刷新供应区卡牌数量
    /// </summary>
    public void RefreshGameCardsNum()
    {
        // The i-th card in each supply root takes the i-th count from the matching data array, so
        // the child order must follow the array order and each array must be at least as long as
        // its root's card list.
        Dominion_Card[] cashCards = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scoreCards = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchaseCards = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        for (int i = 0; i < cashCards.Length; i++)
        {
            cashCards[i].CardNum = Dominion_Data.Instance().goldcardsnum[i];
        }
        for (int i = 0; i < scoreCards.Length; i++)
        {
            scoreCards[i].CardNum = Dominion_Data.Instance().pointcardsnum[i];
        }
        for (int i = 0; i < purchaseCards.Length; i++)
        {
            purchaseCards[i].CardNum = Dominion_Data.Instance().actioncardsnum[i];
        }
    }


    /// <summary>
    /// 移除手牌区卡牌
    /// </summary>
    /// <param name="cardCodes">移除的卡牌code</param>
    /// <param name="YiChuPaiCallback">移除成功后的回调函数</param>
    public void YiChuPai(List<string> cardCodes, Action YiChuPaiCallback = null)
    {
        // An empty list runs the callback straight away and changes nothing.
        if (cardCodes.Count == 0)
        {
            if (YiChuPaiCallback != null)
            {
                YiChuPaiCallback();
            }
            return;
        }
        // Looks up the hand by the child name HandCardRoot under this transform, not through
        // transHandRoot.
        Transform panelChild = transform.Find("HandCardRoot");

        // Walks backwards so the indices still ahead stay valid while DestroyImmediate removes
        // children.
        for (int i = panelChild.childCount - 1; i >= 0; i--)
        {
            Transform childTrans = panelChild.GetChild(i);
            Dominion_Card card = childTrans.GetChild(0).GetComponent<Dominion_Card>();
            // The whole slot is destroyed when its code appears in the list, stacked count
            // included.
            if (cardCodes.Contains(card.cardBean.cardcode.ToString()))
            {
                GameObject.DestroyImmediate(childTrans.gameObject);
            }
        }

        if (YiChuPaiCallback != null)
        {
            YiChuPaiCallback();
        }
    }
    #endregion
    public void DaPai(int cardCode, Action DaPaiCallback = null, bool isjiachenplay = false)
    {
        // Converts the code to its CardKind name and plays the hand card of that name.
        string cardName = Enum.GetName(typeof(CardKind), cardCode);
        DaPai(cardName, DaPaiCallback, isjiachenplay);
    }

    public void DaPai(GameObject cardGo, Action DaPaiCallback = null)
    {
        // An object without a Dominion_Card completes at once through the callback.
        Dominion_Card card = cardGo.GetComponentInChildren<Dominion_Card>();
        if (card == null)
        {
            if (DaPaiCallback != null)
            {
                DaPaiCallback();
            }
            return;
        }
        // Marks the card as shown and blocks its input before it moves, so it cannot be dragged in
        // flight. needFitterMove is true, so the remaining hand re-lays out.
        card.warPosition = WarCardPosition.Shown;
        card.bAnswerInput = false;
        if (bDaPai)
        {
            DaPaiMoveBean bean = new DaPaiMoveBean(cardGo, true, DaPaiCallback, 0.2f);
            DaPaiQueue.Enqueue(bean);
            return;
        }
        DaPaiMove(cardGo, true, DaPaiCallback, 0.2f);
    }

    /// <summary>
    /// 手牌打出，打出到已打出区
    /// </summary>
    /// <param name="cardName"></param>
    /// <param name="DaPaiCallback"></param>
    public void DaPai(string cardName, Action DaPaiCallback = null, bool isjiachenplay = false)
    {

        // isjiachenplay plays the first card in the harbinger root instead of a hand card, with no
        // hand re-layout. The wrapped callback clears that card's colour and hides the root before
        // calling the caller's callback. An empty root completes at once.
        if (isjiachenplay)
        {
            if (transHarbingerRoot.childCount != 0)
            {
                GameObject cardObj = transHarbingerRoot.GetChild(0).gameObject;
                Dominion_Card card = cardObj.GetComponentInChildren<Dominion_Card>();
                Action Callback = () =>
                {
                    //设置透明
                    if (card != null)
                    {
                        card.Color = Color.clear;
                    }
                    transHarbingerRoot.gameObject.SetActive(false);//跟临时牌堆不同，不能设置透明，否则影响后续
                    if (DaPaiCallback != null)
                    {
                        DaPaiCallback();
                    }
                };
                if (bDaPai)
                {
                    DaPaiQueue.Enqueue(new DaPaiMoveBean(cardObj, false, Callback, 0.2f));
                }
                else
                {
                    DaPaiMove(cardObj, false, Callback);
                }
            }
            else
            {
                if (DaPaiCallback != null)
                {
                    DaPaiCallback();
                }
            }
            return;
        }

        // An empty hand, or no hand card with this name, completes at once so the caller's chain
        // continues.
        if (transHandRoot.childCount == 0)
        {
            if (DaPaiCallback != null)
            {
                DaPaiCallback();
            }
            return;
        }

        // Either splits a single copy off a stack or hands back the last card of that name (see
        // GetHandCard).
        GameObject cardGo = GetHandCard(cardName, WarCardPosition.Shown);
        if (cardGo == null)
        {
            if (DaPaiCallback != null)
            {
                DaPaiCallback();
            }
            return;
        }
        cardGo.transform.GetComponentInChildren<Dominion_Card>().bAnswerInput = false;
        if (bDaPai)
        {
            DaPaiMoveBean bean = new DaPaiMoveBean(cardGo, true, DaPaiCallback, 0.2f);
            DaPaiQueue.Enqueue(bean);
            return;
        }
        DaPaiMove(cardGo, true, DaPaiCallback, 0.2f);
    }

    /// <summary>
    /// 观察手牌打出，打到指定位置
    /// </summary>
    /// <param name="cardCode">打出的卡牌</param>
    /// <param name="userId">那个用户打的牌</param>
    /// <param name="DaPaiWatchCallback">回调函数</param>
    public void DaPaiWatch(int cardCode, int userId, Action DaPaiWatchCallback = null)
    {
        // The watched player's plays come out of the real hand through DaPai. The local player,
        // when not the watched one, goes through ReducePlayerCard with Da_Pai.
        if (NetManager.Instance().CheckIsSelf(userId) || userId == Dominion_Data.Instance().watchUserid)//本地用户打牌
        {

            if (userId == Dominion_Data.Instance().watchUserid)//观战玩家打牌
            {
                DaPai(cardCode, DaPaiWatchCallback);
            }
            else
            {
                ReducePlayerCard(userId, ReduceType.Da_Pai, DaPaiWatchCallback, cardCode);
            }
        }
        else//非本地用户打牌
        {
            // Any other player: a face-up copy is created at the "Card" child of that player's
            // show slot and played onto the shown row without re-laying out the local hand.
            int index = Dominion_Data.GetPlayerIndex(userId);
            Transform fathTrans = transPlayerShowRoot.GetChild(index).Find("Card");

            Vector2 cardSize = fathTrans.GetComponent<RectTransform>().rect.size;
            // The prefab is sized to CELL_SIZE and then scaled by slot size / CELL_SIZE so it
            // starts at the slot's apparent size.
            Vector3 cardScale = new Vector3(cardSize.x / Dominion_HandCardController.CELL_SIZE.x, cardSize.y / Dominion_HandCardController.CELL_SIZE.y, 1);

            string cardName = Enum.GetName(typeof(CardKind), cardCode);
            GameObject cardGo = GameObject.Instantiate(pro.GetCardPrefab(cardName), fathTrans.position, Quaternion.identity, transTopAnimationRoot);
            cardGo.name = cardName;
            RectTransform cardRect = cardGo.GetComponent<RectTransform>();
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
            cardRect.transform.localScale = cardScale;
            Dominion_Card card = cardGo.GetComponentInChildren<Dominion_Card>();
            card.CardNum = 1;
            card.warPosition = WarCardPosition.Shown;
            card.bAnswerInput = false;

            int transCount = card.transform.childCount;
            card.transform.GetChild(transCount - 1).gameObject.SetActive(false);
            card.transform.GetChild(transCount - 2).gameObject.SetActive(false);

            if (bDaPai)
            {
                DaPaiMoveBean bean = new DaPaiMoveBean(cardGo, false, DaPaiWatchCallback, 0.2f);
                DaPaiQueue.Enqueue(bean);
                return;
            }
            DaPaiMove(cardGo, false, DaPaiWatchCallback, 0.2f);
        }
    }

    /// <summary>
    /// 观察多张牌打出（矿洞卡）
    /// </summary>
    /// <param name="cardCodes">卡牌列表</param>
    /// <param name="userId">玩家id</param>
    public void DaPaiWatch(List<int> cardCodes, int userId, Action DaPaiWatchCallback = null)
    {
        // An empty or negative-length list runs the callback at once.
        if (cardCodes.Count <= 0)
        {
            if (DaPaiWatchCallback != null)
            {
                DaPaiWatchCallback();
            }
            return;
        }
        for (int i = 0; i < cardCodes.Count; i++)
        {
            // Only the last card carries the callback. On the DaPaiMove paths the first call sets
            // bDaPai at once and the rest queue behind it, so that callback fires after the
            // earlier plays have finished.
            DaPaiWatch(cardCodes[i], userId, i == cardCodes.Count - 1 ? DaPaiWatchCallback : null);
        }
    }
    /// <summary>
    /// 判断手牌中牌的个数，如果大于等于2则克隆卡牌设置为选中。如果等于1则设置卡牌为选中
    /// </summary>
    /// <param name="cardName">要打出的牌</param>
    /// <param name="warCardPosition">卡片的当前位置</param>
    public GameObject GetHandCard(string cardName, WarCardPosition warCardPosition)
    {
        // Matches hand cards by GameObject name; the first match wins and null means none.
        foreach (Transform cardGo in transHandRoot)
        {
            if (cardGo.name == cardName)//查看卡牌
            {
                Dominion_Card cardBase = cardGo.GetComponentInChildren<Dominion_Card>();
                // An active NumImage marks a stack. The stack loses one and a fresh single copy is
                // returned: a stack of 3 is left showing 2, while a stack of 2 drops to 1 and its
                // badge is hidden.
                if (cardBase.transform.Find("NumImage").gameObject.activeSelf)//大于1卡牌
                {
                    cardBase.CardNum--;
                    if (cardBase.CardNum <= 1)
                    {
                        int transCount = cardBase.transform.childCount;
                        cardBase.transform.GetChild(transCount - 1).gameObject.SetActive(false);
                        cardBase.transform.GetChild(transCount - 2).gameObject.SetActive(false);
                    }
                    // The copy is created under the hand root at the stack's position and placed
                    // right after it in sibling order, so it animates out from the stack's spot.
                    GameObject card = GameObject.Instantiate(pro.GetCardPrefab(cardName), cardGo.position, Quaternion.identity, transHandRoot);
                    card.name = cardGo.name;
                    card.transform.SetSiblingIndex(cardGo.GetSiblingIndex() + 1);
                    RectTransform cardRect = card.GetComponent<RectTransform>();
                    cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
                    cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
                    Dominion_Card childBaseCard = card.GetComponentInChildren<Dominion_Card>();
                    childBaseCard.CardNum = 1;
                    childBaseCard.warPosition = warCardPosition;
                    childBaseCard.bAnswerInput = false;
                    // The returned card is set to OutTurn and has its warCardPosition changed,
                    // whether it is a split copy or the last card itself.
                    childBaseCard.SetHandCardBCanBeSelected(HandCardStatus.OutTurn);
                    return card;
                }
                else//last 1 card
                {
                    Dominion_Card card = cardGo.gameObject.GetComponentInChildren<Dominion_Card>();
                    card.warPosition = warCardPosition;
                    card.SetHandCardBCanBeSelected(HandCardStatus.OutTurn);
                    return cardGo.gameObject;
                }
            }

        }
        return null;
    }

    /// <summary>
    /// Called when the shown row is cleared, so the next play lays out from the full 5-unit gap
    /// again.
    /// </summary>
    public void ResetShownCardSpacing()
    {
        shownCardSpacing = 5;
        scaleTimes = 0;
    }

    public void DaPaiMove(GameObject cardgo, bool needFitterMove, Action DaPaiCallback,
        float duringTime = 0.2f, float delayTime = 0f)
    {
        // Set synchronously, so any play requested before this sequence completes is queued.
        bDaPai = true;
        // Counted before the card is reparented (that happens at 70% of the move), so the new card
        // is not part of this count.
        int childCount = transShownRoot.childCount;//已经出牌的卡牌个数

        Vector2 startSize = Dominion_HandCardController.CELL_SIZE;
        Vector2 endSize = SHOWN_CARD_SIZE;

        Sequence sequence = DOTween.Sequence();
        sequence.SetDelay(delayTime);
        // Scales from hand size to shown size: localScale becomes SHOWN_CARD_SIZE / CELL_SIZE on
        // each axis.
        sequence.Append(cardgo.transform.DOScale(new Vector3(endSize.x / startSize.x, endSize.y / startSize.y, 1), duringTime));
        // Plays the attack sound when cardBean.isattack is 1, otherwise the normal play sound.
        sequence.InsertCallback(delayTime, () =>
        {
            Dominion_AudioManager.AudioType audiotype;
            if (cardgo.GetComponentInChildren<Dominion_Card>().cardBean.isattack == 1)
            {
                audiotype = Dominion_AudioManager.AudioType.playOutAttackCard;
            }
            else
            {
                audiotype = Dominion_AudioManager.AudioType.playOutActionCard;
            }
            Dominion_AudioManager.Instance().PlayExfSound(audiotype);
        });
        // At 70% of the move the card joins the shown root. For a card that came from the hand,
        // new slot positions are fetched and the remaining hand cards slide to them, matched by
        // child order.
        sequence.InsertCallback(duringTime * 0.7f, () =>
        {
            cardgo.transform.SetParent(transShownRoot);
            if (needFitterMove)
            {
                List<Vector3> handPositions = handCtrl.Positions = handCtrl.getPosition();
                int i = 0;
                if (handPositions != null)
                {
                    foreach (Transform hand in transHandRoot)
                    {
                        hand.DOMove(handPositions[i], 0.2f);
                        i++;
                    }
                }
            }
        });

        bool needDestroy = false;
        RectTransform shownRect = transShownRoot.GetComponent<RectTransform>();
        //刚开局
        if (childCount == 0)
        {
            // The first card goes to the row's left edge. deltaDis = (100 − 780) / 2 = −340 moves
            // from the panel centre to half a card in from the left. deltaPivotOffset turns the
            // pivot point into the centre: it is 0 for pivot 0.5 and +390 on x for pivot 0.
            float deltaDis = (SHOWN_CARD_SIZE.x - SHOWN_PANEL_SIZE.x) / 2;
            Vector3 deltaPivotOffset = new Vector3((0.5f - shownRect.pivot.x) * SHOWN_PANEL_SIZE.x, (0.5f - shownRect.pivot.y) * SHOWN_PANEL_SIZE.y, 0);
            // Positions are converted to 1334 by 750 layout units for the arithmetic and back to
            // pixels for the tween, so the transforms' world positions are treated as screen
            // pixels.
            Vector3 panelPosition = getAspectPositionToFitterScreen(transShownRoot.position);
            sequence.Insert(0, cardgo.transform.DOMove(
                getRealPositionToFitterScreen(panelPosition + Vector3.right * deltaDis + deltaPivotOffset),
                duringTime
                ));
        }
        else//特殊判断，相邻相同牌放到一起
        {
            Transform lastShown = transShownRoot.GetChild(childCount - 1);
            // A card with the same name as the last shown card flies onto it and merges. On
            // arrival the stack's badge is shown if needed and its count goes up: CardNum 1
            // becomes 2, and a count below 1 is first raised to 1. The moving object is destroyed
            // in OnComplete.
            if (cardgo.name == lastShown.name)
            {
                needDestroy = true;

                sequence.Insert(0, cardgo.transform.DOMove(
                                   lastShown.position, duringTime).OnComplete(() =>
                                   {
                                       Dominion_Card card = lastShown.GetComponentInChildren<Dominion_Card>();
                                       if (!card.transform.GetChild(0).gameObject.activeSelf)
                                       {
                                           int transCount = card.transform.childCount;
                                           card.transform.GetChild(transCount - 1).gameObject.SetActive(true);
                                           card.transform.GetChild(transCount - 2).gameObject.SetActive(true);
                                       }
                                       if (card.CardNum < 1)
                                       {
                                           card.CardNum = 1;
                                       }
                                       card.CardNum++;
                                   }));
            }
            else
            {
                // Three layouts, traced with gap 5: up to 6 shown cards the new card goes 105
                // right of the last; at 7 the row narrows; from 8 on, the new card goes 50 right
                // of the last, overlapping it.
                int count = transShownRoot.childCount;
                //尽可能在第一行摆放。第二行重新跟第一行对齐
                if ((count + 1) * (SHOWN_CARD_SIZE.x + shownCardSpacing) < SHOWN_PANEL_SIZE.x)
                {
                    //increase
                    Vector3 lastPosition = getAspectPositionToFitterScreen(lastShown.position);
                    // Increase branch: one card width plus the current gap to the right of the
                    // last card.
                    sequence.Insert(0, cardgo.transform.DOMove(
                                       getRealPositionToFitterScreen(lastPosition + Vector3.right * (SHOWN_CARD_SIZE.x + shownCardSpacing)),
                                       duringTime
                                       ));
                }
                else if (count * (SHOWN_CARD_SIZE.x + shownCardSpacing) < SHOWN_PANEL_SIZE.x)
                {
                    //narrow
                    scaleTimes++;
                    float spacing = SHOWN_CARD_SIZE.x / Mathf.Pow(2, scaleTimes);
                    if (Mathf.Abs(shownCardSpacing - 5) < 0)
                    {
                        shownCardSpacing = SHOWN_CARD_SIZE.x / 2;
                    }
                    else
                    {
                        shownCardSpacing -= spacing;
                    }
                    Vector3 firstShown = getAspectPositionToFitterScreen(transShownRoot.GetChild(0).position);
                    for (int i = 1; i < count; i++)
                    {
                        // Cards 1 to count − 1 slide to first + offset × i. With count 7 and
                        // offset 50 they land at 50, 100, …, 300 to the right of the first card.
                        sequence.Insert(0, transShownRoot.GetChild(i).DOMove(getRealPositionToFitterScreen(firstShown + Vector3.right * spacing), duringTime));
                        spacing += SHOWN_CARD_SIZE.x / Mathf.Pow(2, scaleTimes);
                    }
                    // The new card takes the next slot, first + offset × count (350 in that
                    // example). It is appended, so it starts moving only after the scale step
                    // rather than at time 0.
                    sequence.Append(cardgo.transform.DOMove(getRealPositionToFitterScreen(firstShown
                        + Vector3.right * SHOWN_CARD_SIZE.x / Mathf.Pow(2, scaleTimes) * count), duringTime));
                }
                else
                {
                    //wrap
                    Vector3 lastPosition = getAspectPositionToFitterScreen(lastShown.position);
                    // Wrap branch: half a card to the right of the last shown card, so cards
                    // overlap by half.
                    sequence.Insert(0, cardgo.transform.DOMove(
                                       getRealPositionToFitterScreen(lastPosition + Vector3.right * (SHOWN_CARD_SIZE.x / 2)),
                                       duringTime
                                       ));
                }
            }
        }

        sequence.OnComplete(() =>
        {

            // The card accepts input again once it rests in the shown row.
            cardgo.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
            cardgo.GetComponentInChildren<Dominion_Card>().bAnswerInput = true;
            // bDaPai is cleared before the caller's callback runs, so a play issued from inside
            // that callback starts at once instead of queueing. After the callback, one queued
            // move is started.
            bDaPai = false;
            //如果需要相加就直接销毁牌对象
            if (needDestroy)
            {
                GameObject.DestroyImmediate(cardgo);
            }
            if (DaPaiCallback != null)
            {
                DaPaiCallback();
            }
            if (DaPaiQueue.Count != 0)
            {
                DaPaiMoveBean daipaiBean = DaPaiQueue.Dequeue();

                DaPaiMove(daipaiBean.cardgo, daipaiBean.needFitterMove,
                    daipaiBean.DaPaiCallback, daipaiBean.duringTime);
            }
        });
    }

    /// <summary>
    /// Rebuilds the shown row instantly from a list of card codes, with no tweens and no sounds. An
    /// empty list does nothing.
    /// </summary>
    public void RecoverCreateShownCard(List<int> list)
    {
        if (list.Count == 0)
        {
            return;
        }
        foreach (int i in list)
        {
            string cardname = Dominion_Func.GetCardEnName(i);
            // Created with no parent; CalculateShownCardPosition parents it to the shown root, or
            // destroys it when it merges into the previous card.
            GameObject bandit = Instantiate(pro.GetCardPrefab(cardname));
            bandit.name = cardname;
            bandit.GetComponentInChildren<Dominion_Card>().CardNum = 1;
            bandit.GetComponentInChildren<Dominion_Card>().warPosition = WarCardPosition.Shown;
            bandit.GetComponentInChildren<Dominion_Card>().bAnswerInput = true;
            Vector3 cardScale = new Vector3(SHOWN_CARD_SIZE.x / Dominion_HandCardController.CELL_SIZE.x, SHOWN_CARD_SIZE.y / Dominion_HandCardController.CELL_SIZE.y, 1);
            // The shown/hand size ratio is passed through the screen-fitting size factor. With
            // CanvasScaler match 0.5 on a 2668 by 1500 screen the factor is 2, so the ratio
            // doubles.
            Vector2 changeScale = getRealSizeToFitterScreen(cardScale);
            bandit.transform.localScale = new Vector3(changeScale.x, changeScale.y, 1);
            Transform card = bandit.GetComponentInChildren<Dominion_Card>().transform;
            int transCount = card.childCount;
            card.GetChild(transCount - 1).gameObject.SetActive(false);
            card.GetChild(transCount - 2).gameObject.SetActive(false);
            RectTransform cardRect = bandit.GetComponent<RectTransform>();
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
            CalculateShownCardPosition(bandit, cardRect);
        }
    }

    /// <summary>
    /// 将卡牌直接摆放到已打出牌堆区域
    /// </summary>
    /// <param name="card">摆放的卡牌</param>
    /// <param name="rect">卡牌的RectTransform</param>
    public void CalculateShownCardPosition(GameObject card, RectTransform rect)
    {

        // Places a card straight into the shown row using the same three cases as DaPaiMove, but
        // with a fixed gap of 5 and a fixed half-card offset when narrowing. It leaves
        // shownCardSpacing and scaleTimes unchanged.
        int count = transShownRoot.childCount;//已经出牌的卡牌个数
        RectTransform shownRect = transShownRoot.GetComponent<RectTransform>();

        if (count == 0)
        {
            // The first card sits half a card in from the row's left edge, computed as in
            // DaPaiMove.
            float deltaDis = (SHOWN_CARD_SIZE.x - SHOWN_PANEL_SIZE.x) / 2;
            Vector3 deltaPivotOffset = new Vector3((0.5f - shownRect.pivot.x) * SHOWN_PANEL_SIZE.x, (0.5f - shownRect.pivot.y) * SHOWN_PANEL_SIZE.y, 0);

            Vector3 panelPosition = getAspectPositionToFitterScreen(transShownRoot.position);

            card.transform.SetParent(transShownRoot, true);
            Vector3 position2 = getRealPositionToFitterScreen(
                panelPosition + Vector3.right * deltaDis + deltaPivotOffset);

            rect.SetPositionAndRotation(position2, Quaternion.identity);
        }
        //特殊判断，相邻相同牌放到一起
        else
        {
            Transform lastShown = transShownRoot.GetChild(count - 1);
            // Same name as the last shown card: that card's count goes up by one (a count below 1
            // is first raised to 1) and the new object is destroyed at once.
            if (card.name == lastShown.name)
            {
                
                Dominion_Card lastCard = lastShown.GetComponentInChildren<Dominion_Card>();
                if (!lastCard.transform.GetChild(0).gameObject.activeSelf)
                {
                    int transCount = lastCard.transform.childCount;
                    lastCard.transform.GetChild(transCount - 1).gameObject.SetActive(true);
                    lastCard.transform.GetChild(transCount - 2).gameObject.SetActive(true);
                }
                if (lastCard.CardNum < 1)
                {
                    lastCard.CardNum = 1;
                }
                lastCard.CardNum++;
                GameObject.DestroyImmediate(card);
            }
            else
            {
                int count1 = transShownRoot.childCount;
                //尽可能在第一行摆放。第二行重新跟第一行对齐
                if ((count1 + 1) * (SHOWN_CARD_SIZE.x + 5) < SHOWN_PANEL_SIZE.x)
                {
                    // Up to 6 existing cards, the new one goes 105 to the right of the last.
                    Vector3 lastPosition = getAspectPositionToFitterScreen(lastShown.position);
                    card.transform.SetParent(transShownRoot, true);
                    Vector3 position1 = getRealPositionToFitterScreen(
                        lastPosition + Vector3.right * (SHOWN_CARD_SIZE.x + 5));
                    rect.SetPositionAndRotation(position1, Quaternion.identity);
                }
                else if (count1 * (SHOWN_CARD_SIZE.x + 5) < SHOWN_PANEL_SIZE.x)
                {
                    // With exactly 7 cards (7 × 105 < 780) the row is re-spaced at half-card
                    // steps: cards 1 to 6 move to 50, 100, …, 300 from the first, and the new card
                    // goes to 350.
                    float spacing = SHOWN_CARD_SIZE.x / 2;
                    Vector3 firstShown = getAspectPositionToFitterScreen(transShownRoot.GetChild(0).position);
                    for (int i = 1; i < count1; i++)
                    {
                        transShownRoot.GetChild(i).transform.position =
                            getRealPositionToFitterScreen(firstShown + Vector3.right * spacing);
                        spacing += SHOWN_CARD_SIZE.x / 2;
                    }

                    card.transform.SetParent(transShownRoot, true);
                    Vector3 position2 = getRealPositionToFitterScreen(
                        firstShown + Vector3.right * (SHOWN_CARD_SIZE.x / 2) * count);
                    rect.SetPositionAndRotation(position2, Quaternion.identity);
                }
                else
                {
                    // From 8 cards on, each new card sits half a card right of the previous one.
                    Vector3 lastPosition = getAspectPositionToFitterScreen(lastShown.position);
                    card.transform.SetParent(transShownRoot, true);
                    Vector3 position1 = getRealPositionToFitterScreen(
                        lastPosition + Vector3.right * (SHOWN_CARD_SIZE.x / 2));
                    rect.SetPositionAndRotation(position1, Quaternion.identity);
                }
            }
        }
    }

    private Sprite getSprite(CardKind cardkind)
    {
        switch (cardkind)
        {
            case CardKind.Province:
                break;
        }

        return null;
    }
    #region 线性移动卡片
    /// <summary>
    /// 直线移动卡片
    /// </summary>
    /// <param name="startPosition">起点transform</param>
    /// <param name="endPosition">终点transform</param>
    /// <param name="needTurn">是否需要翻转</param>
    /// <param name="needDestroy">是否删除</param>
    /// <param name="duringTime">移动所需时间</param>
    /// <param name="moveCallBack">回调函数</param>
    public void LinearMoveCard(Transform startPosition, Transform endPosition, bool needTurn = false, bool needDestroy = false, float duringTime = 1.5f, Action moveCallBack = null)
    {
        // The copy is found by startPosition's object name, so the start must be a card object
        // named after its CardKind.
        GameObject card = GameObject.Instantiate(pro.GetCardPrefab(startPosition.name), startPosition.position,
            Quaternion.identity, transTopAnimationRoot);//CardKind中的牌
        // The copy is renamed "card", so name lookups in other roots will not match it.
        card.name = "card";

        RectTransform startRect = startPosition.GetComponent<RectTransform>();
        RectTransform endRect = endPosition.GetComponent<RectTransform>();
        RectTransform cardRect = card.GetComponent<RectTransform>();

        // The copy takes the start card's rect size so it looks the same when it appears.
        if (startRect.rect.size != cardRect.rect.size)
        {
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, startRect.rect.size.x);
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, startRect.rect.size.y);
        }

        // Hides the count badge and background on the flying copy.
        card.transform.Find("front/ImageBg").gameObject.SetActive(false);
        card.transform.Find("front/NumImage").gameObject.SetActive(false);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(card.transform.DOMove(endPosition.position, duringTime));
        // Flip: child 1 is switched on, child 0 turns to 90° on y, and then child 1 turns back to
        // 0°. Each half takes duringTime / 2 × 0.7, which is 0.525 s for the default 1.5 s.
        if (needTurn)
        {
            card.transform.GetChild(1).gameObject.SetActive(true);
            Tweener turn = card.transform.GetChild(0).DORotate(Vector3.up * 90, duringTime / 2 * 0.7f)
                                                .OnComplete(() => {
                                                    card.transform.GetChild(1).DORotate(Vector3.zero, duringTime / 2 * 0.7f);
                                                });
            sequence.Insert(0, turn);
        }
        //判断是否需要形状改变
        if (startRect != endRect)
        {
            // When the ends are different RectTransforms, the copy's sizeDelta tweens to the end
            // rect's size over half the duration, 0.75 s by default.
            Tweener resizeTween = card.gameObject.GetComponent<RectTransform>().DOSizeDelta(endRect.rect.size, duringTime / 2);
            sequence.Insert(0, resizeTween);
        }
        // On arrival the copy is destroyed or kept as a child of the end transform, then the
        // callback runs.
        sequence.OnComplete(() =>
        {
            if (needDestroy)
            {
                GameObject.DestroyImmediate(card);
            }
            else
            {
                card.transform.SetParent(endPosition);
            }
            if (moveCallBack != null)
            {
                moveCallBack();
            }
        });
    }
    #endregion

    #region 清空功能
    /// <summary>
    /// 清除手牌区
    /// </summary>
    /// <param name="ClearHandCardCallback">回调函数</param>
    /// <param name="needTurn">是否需要翻转</param>
    public void ClearHandCard(Action ClearHandCardCallback = null, bool needTurn = false, WarCardPosition endPosition = WarCardPosition.Abandon)
    {
        handCtrl.spacing = -1000;
        // An empty hand runs the callback at once.
        int count = transHandRoot.childCount;
        if (count == 0)
        {
            if (ClearHandCardCallback != null)
            {
                ClearHandCardCallback();
            }
            return;
        }

        int sequenceCount = 0;
        // Every card first slides horizontally to the last hand card's x, then follows a common
        // arc from that point. startSize is taken from the first hand card.
        Transform lastHandTrans = transHandRoot.GetChild(count - 1);
        Vector3 startPosition = lastHandTrans.position;
        Vector2 startSize = transHandRoot.GetChild(0).GetComponent<RectTransform>().rect.size;
        //判断结束位置
        Transform endTrans = transAbandonRoot;

        // Picks the destination root. Positions not listed keep the abandon root.
        switch (endPosition)
        {
            case WarCardPosition.Abandon:
                endTrans = transAbandonRoot;
                break;
            case WarCardPosition.Cash:
                endTrans = transCashRoot;
                break;
            case WarCardPosition.Hand:
                endTrans = transHandRoot;
                break;
            case WarCardPosition.Purchase:
                endTrans = transPurchaseRoot;
                break;
            case WarCardPosition.Ready:
                endTrans = transReadyRoot;
                break;
            case WarCardPosition.Score:
                endTrans = transScoreRoot;
                break;
            case WarCardPosition.Shown:
                endTrans = transShownRoot;
                break;
        }

        Vector2 endSize = endTrans.GetComponent<RectTransform>().rect.size;
        float firstStepTime = 0.3f;
        float secondStepTime = 0.5f;
        float deltaStep = 0.03f;

        // Moves every hand card under the top animation root with centred anchors, so the hand
        // layout no longer drives them. They are then addressed there by index 0 … count − 1.
        while (transHandRoot.childCount > 0)
        {
            Transform handChild = transHandRoot.GetChild(0);
            handChild.SetParent(transTopAnimationRoot);
            handChild.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
            handChild.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
        }
        // One upward arc with a 100-unit bulge is computed into NewPath and shared by all cards.
        List<Vector3> nextStepPath = GetPath(startPosition, endTrans.position, 100f, Arcdirection.up);
        for (int i = 0; i < count; i++)
        {
            Transform child = transTopAnimationRoot.GetChild(i);
            // insertTime = 0.3 + (count − 1 − i) × 0.03. With 5 cards, i = 4 waits 0.3 s and i = 0
            // waits 0.42 s, so the rightmost card leaves first.
            float insertTime = firstStepTime + (count - 1 - i) * deltaStep;
            // Stage one is a 0.3 s slide along x. Stage two is built in its completion, so its
            // delay counts from the end of that slide.
            child.DOMoveX(startPosition.x, firstStepTime).OnComplete(() =>
            {
                Sequence sequence = DOTween.Sequence();
                // Follows the 11 path points linearly in 0.5 s.
                sequence.Append(child.DOPath(NewPath.ToArray(), secondStepTime, PathType.Linear, PathMode.Full3D, 10));

                if (needTurn)
                {
                    child.GetChild(1).gameObject.SetActive(true);
                    sequence.Join(child.GetChild(0).DORotate(Vector3.up * 90, secondStepTime / 2)
                                              .OnComplete(() => {
                                                  child.GetChild(1).DORotate(Vector3.zero, secondStepTime / 2);
                                              }));
                }

                // Scales so the card arrives at the destination root's size: end size / start size
                // on each axis.
                sequence.Insert(0, child.DOScale(new Vector3(endSize.x / startSize.x,
                       endSize.y / startSize.y, 1), secondStepTime));

                // Each card is destroyed on arrival. The callback runs once, when the count-th
                // card finishes.
                sequence.OnComplete(() =>
                {
                    GameObject.DestroyImmediate(child.gameObject);
                    sequenceCount++;
                    //只有Callback会被执行，确保每次都执行同样逻辑
                    if (ClearHandCardCallback != null && sequenceCount == count)
                    {
                        ClearHandCardCallback();
                    }
                });
                sequence.SetDelay(insertTime);
            });
        }
    }

    public List<Vector3> GetPath(Vector3 startPositon, Vector3 endPosition, float delta, Arcdirection direction)
    {
        // The arc's centre starts at the midpoint of start and end.
        Vector3 center = default(Vector3);
        center = (startPositon + endPosition) * 0.5f;

        // center − project is the part of the midpoint vector at right angles to the start→end
        // direction. Normalising gives the side the arc bulges toward; if the midpoint is parallel
        // to that direction, this is zero and there is no bulge.
        Vector3 project = Vector3.Project(center, endPosition - startPositon);
        Vector3 normalize = (center - project).normalized;
        delta = Mathf.Abs(delta);
        // The side is flipped to match the request: up keeps x ≥ 0, down keeps x ≤ 0, left keeps y
        // ≤ 0 and right keeps y ≥ 0.
        switch (direction)
        {
            case Arcdirection.up:
                if (normalize.x < 0)
                {
                    normalize = -normalize;
                }
                break;
            case Arcdirection.down:
                if (normalize.x > 0)
                {
                    normalize = -normalize;
                }
                break;
            case Arcdirection.left:
                if (normalize.y > 0)
                {
                    normalize = -normalize;
                }
                break;
            case Arcdirection.right:
                if (normalize.y < 0)
                {
                    normalize = -normalize;
                }
                break;
        }
        // The centre moves delta units to that side; a larger delta gives a flatter arc.
        center += normalize * Mathf.Abs(delta);

        // Overwrites the shared NewPath: the start point, nine points at t = 0.1 … 0.9, and the
        // end point, 11 in all.
        NewPath.Clear();
        NewPath.Add(startPositon);
        for (int j = 1; j < 10; j++)
        {
            // Slerp of the start and end offsets around the moved centre turns both direction and
            // length, giving a curved path rather than a straight line.
            Vector3 newPosition = Vector3.Slerp(startPositon - center, endPosition - center, 0.1f * j) + center;
            NewPath.Add(newPosition);
        }
        NewPath.Add(endPosition);
        return NewPath;
    }

    public enum Arcdirection
    {
        up = 0,
        down,
        left,
        right
    }

    /// <summary>
    /// 清除已打出牌堆
    /// </summary>
    /// <param name="ClearShownCardCallback">回调函数</param>
    public void ClearShownCard(Transform endPosition, Action ClearShownCardCallback = null)
    {
        // An empty shown row runs the callback at once.
        int count = transShownRoot.childCount;
        if (count == 0)
        {
            if (ClearShownCardCallback != null)
            {
                ClearShownCardCallback();
            }
            return;
        }
        // All cards first slide along x to the first shown card's x, then fly to endPosition over
        // 0.7 s while scaling to its size.
        Transform firstShownTrans = transShownRoot.GetChild(0);
        float firstStepTime = 0.3f;
        float deltaStep = 0.05f;
        Vector2 startSize = firstShownTrans.GetComponent<RectTransform>().rect.size;
        Vector2 endSize = endPosition.GetComponent<RectTransform>().rect.size;

        int sequenceCount = 0;
        int cardtotalCount = 0;
        // Every shown card moves under the top animation root, keeping its world position.
        while (transShownRoot.childCount > 0)
        {
            transShownRoot.GetChild(0).SetParent(transTopAnimationRoot, true);
        }
        int dealWithCount = transTopAnimationRoot.childCount;

        for (int i = 0; i < dealWithCount; i++)
        {
            Transform child = transTopAnimationRoot.GetChild(i);
            // insertTime = 0.3 + i × 0.05: the first card waits 0.3 s after its slide and the
            // fifth waits 0.5 s.
            float insertTime = firstStepTime + i * deltaStep;
            float secondStepTime = 0.7f;

            child.DOMoveX(firstShownTrans.position.x, firstStepTime).OnComplete(() =>
            {
                // Runs on every slide completion, so the shown spacing is back to 5 before the
                // next play.
                ResetShownCardSpacing();

                Sequence sequence = DOTween.Sequence();
                sequence.Append(child.DOMove(endPosition.position, secondStepTime));
                sequence.Insert(0, child.DOScale(new Vector3(endSize.x / startSize.x,
                    endSize.y / startSize.y, 1), secondStepTime));
                sequence.OnComplete(() =>
                {
                    sequenceCount++;
                    // When going to the abandon pile, the stack counts of finished cards are
                    // summed, so a stack of 2 adds 2.
                    if (endPosition == transAbandonRoot)
                    {
                        //弃牌
                        Dominion_Card cardScript = child.GetComponentInChildren<Dominion_Card>();
                        cardtotalCount += cardScript.CardNum;

                        // When the last card arrives, a list of cardtotalCount entries built from
                        // the finishing card's code is handed to the abandon controller, after
                        // BeforeClearCard, for the acting player.
                        if (sequenceCount == count)
                        {
                            Dominion_AbandonController ctrl = transAbandonRoot.GetComponent<Dominion_AbandonController>();
                            int userid = Dominion_Data.Instance().NowActionUserid;
                            string cardcode = cardScript.cardBean.cardcode.ToString();
                            List<string> newAbandonCardList = new List<string>();
                            for (int j = 0; j < cardtotalCount; j++)
                            {
                                newAbandonCardList.Add(cardcode);
                            }
                            ctrl.BeforeClearCard(userid);
                            ctrl.CellarEndChangeAbandon(userid, newAbandonCardList);
                        }
                    }
                    GameObject.DestroyImmediate(child.gameObject);
                    // The callback runs once, when the count-th card has arrived.
                    if (ClearShownCardCallback != null && sequenceCount == count)
                    {
                        ClearShownCardCallback();
                    }
                });
                //瞬间移动后动画运行间隔
                sequence.SetDelay(insertTime);
            });
        }
    }

    public void Recv_MAIPAI(string msgBody, Action callback)
    {
        // Reads cardcode from the message body.
        JsonData jdata = JsonMapper.ToObject(msgBody);
        int cardcode = (int)jdata["cardcode"];
        string cardname = Enum.GetName(typeof(CardKind), cardcode);
        Transform startTransform = null;
        if (startTransform == null)
        {
            // Looks for a supply card with that CardKind name in the cash, score and purchase
            // roots, in that order.
            foreach (Transform child in transCashRoot)
            {
                if (cardname == child.name)
                {
                    startTransform = child;
                    break;
                }
            }
        }
        if (startTransform == null)
        {
            foreach (Transform child in transScoreRoot)
            {
                if (cardname == child.name)
                {
                    startTransform = child;
                    break;
                }
            }
        }
        if (startTransform == null)
        {
            foreach (Transform child in transPurchaseRoot)
            {
                if (cardname == child.name)
                {
                    startTransform = child;
                    break;
                }
            }
        }

        Dominion_AudioManager.Instance().PlayCardSound(cardcode);

        // A face-up copy appears at the supply card, sized to CELL_SIZE and then scaled to the
        // supply card's size.
        GameObject card = Instantiate(pro.GetCardPrefab(startTransform.name), startTransform.position, Quaternion.identity, transTopAnimationRoot);
        card.name = startTransform.name;
        Vector2 startSize = startTransform.GetComponent<RectTransform>().rect.size;
        RectTransform cardRect = card.GetComponent<RectTransform>();
        //判断是否需要形状改变
        if (startSize != cardRect.rect.size)
        {
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
        }
        //准备开始转换
        Vector3 cardScale = new Vector3(startSize.x / Dominion_HandCardController.CELL_SIZE.x, startSize.y / Dominion_HandCardController.CELL_SIZE.y, 1);
        cardRect.transform.localScale = cardScale;
        card.GetComponentInChildren<Dominion_Card>().CardNum = 1;
        card.GetComponentInChildren<Dominion_Card>().warPosition = WarCardPosition.Shown;
        card.GetComponentInChildren<Dominion_Card>().bAnswerInput = false;
        // Flies to the shown row at 0.5 s per move instead of 0.2 s, queued behind any running
        // play.
        if (bDaPai)
        {
            DaPaiMoveBean bean = new DaPaiMoveBean(card, false, callback, 0.5f);
            DaPaiQueue.Enqueue(bean);
            return;
        }
        DaPaiMove(card, false, callback, 0.5f);
    }

    #endregion

    #region 铸币相关动画
    /// <summary>
    /// 铸币动画
    /// </summary>
    /// <param name="PlayAllCoinsCallBack"></param>
    public void PlayAllCoins(Action PlayAllCoinsCallBack = null)
    {
        // Finishes tweens and cancels drags first, so the hand is stable before coins are picked
        // out.
        ResetDragedOrEnlargedCardForExecuteNetMessage();
        List<Dominion_Card> moneyCards = new List<Dominion_Card>();
        foreach (Transform child in transHandRoot)
        {
            Dominion_Card card = child.GetComponentInChildren<Dominion_Card>();
            int cardcode = card.cardBean.cardcode;
            // Only hand cards with these three codes are played, and each is set to OutTurn
            // straight away.
            if (cardcode == 127 || cardcode == 128 || cardcode == 129)
            {
                card.SetHandCardBCanBeSelected(HandCardStatus.OutTurn);
                moneyCards.Add(card);
            }
        }
        if (moneyCards.Count == 0)
        {
            if (PlayAllCoinsCallBack != null)
            {
                PlayAllCoinsCallBack();
            }
            return;
        }
        List<Transform> newMoneyCards = new List<Transform>();
        foreach (Dominion_Card card in moneyCards)
        {
            // A stack is split into single objects: its count is set to 1, then num − 1 clones are
            // placed right after it in sibling order.
            int num = card.CardNum;
            //先将叠放的卡牌数字改为1
            if (num != 1)
            {
                card.CardNum = 1;
            }
            Transform cardTrans = card.parent;
            newMoneyCards.Add(cardTrans);//保存本身
            // Clones are inserted at the original's list index, so each one goes in front of it: a
            // stack of 3 gives the list order clone 2, clone 1, original.
            int index = newMoneyCards.IndexOf(cardTrans);
            int cardIndex = cardTrans.GetSiblingIndex();

            for (int i = 1; i < num; i++)
            {

                GameObject copy = GameObject.Instantiate(cardTrans.gameObject, cardTrans.position, cardTrans.rotation, transHandRoot);
                if (copy.transform.GetChild(0).localPosition != Vector3.zero)
                {
                    copy.transform.GetChild(0).localPosition = Vector3.zero;
                }
                copy.name = cardTrans.name;
                copy.GetComponentInChildren<Dominion_Card>().warPosition = WarCardPosition.Shown;
                copy.transform.SetSiblingIndex(cardIndex + i);
                newMoneyCards.Insert(index, copy.transform);
            }
        }

        // Appended, so after the caller's callback the remaining hand cards slide into new slots.
        // An empty hand skips the slide.
        PlayAllCoinsCallBack += () =>
        {
            //排序
            int handCount = transHandRoot.childCount;
            if (handCount == 0)
            {
                return;
            }
            List<Vector3> handPositions = handCtrl.Positions = handCtrl.getPosition(handCount);
            int i = 0;
            foreach (Transform hand in transHandRoot)
            {
                hand.DOMove(handPositions[i], 0.2f);
                i++;
            }
        };

        // All coin objects are marked shown and lose input before any of them moves.
        foreach (Transform trans in newMoneyCards)
        {
            Dominion_Card card = trans.GetComponentInChildren<Dominion_Card>();
            card.bAnswerInput = false;
            card.warPosition = WarCardPosition.Shown;
        }

        for (int i = 0; i < newMoneyCards.Count; i++)
        {
            int callbackIndex = i;
            // The first move starts directly and sets bDaPai; the rest queue. Only the last
            // carries the callback, so it runs after every coin has landed.
            if (bDaPai)
            {
                DaPaiMoveBean bean = new DaPaiMoveBean(newMoneyCards[i].gameObject,
                    false, callbackIndex == newMoneyCards.Count - 1 ? PlayAllCoinsCallBack : null);
                DaPaiQueue.Enqueue(bean);
            }
            else
            {
                DaPaiMove(newMoneyCards[i].gameObject, false,
                    callbackIndex == newMoneyCards.Count - 1 ? PlayAllCoinsCallBack : null);
            }
        }
    }

    #endregion

    /// <summary>
    /// 从指定卡片堆移动获得一些卡牌到手牌堆
    /// 首次判断card的牌数量大于1则-1，否则将card设置隐藏
    /// </summary>
    /// <param name="cardCode">移动卡牌的code</param>
    /// <param name="startTransform">移动卡牌的起始位置如 供应牌堆</param>
    public void GetCardToHand(int cardCode, Transform startTransform, Action GetCardToHandCallback = null)
    {
        List<int> cards = new List<int> { cardCode };
        Dominion_Card startCard = startTransform.GetComponentInChildren<Dominion_Card>();
        // A supply with at least one card draws one copy into the hand from the supply's position.
        // An empty supply only runs the callback.
        if (startCard.CardNum >= 1)//单一判断资源牌区
        {
            // Appended after the caller's callback. It shrinks the supply stack once the drawn
            // card has landed.
            GetCardToHandCallback += () =>
            {
                int transCount = startCard.transform.childCount;
                // CardNum 3 becomes 2; CardNum 2 becomes 1 and its badge is hidden.
                if (startCard.CardNum > 1)
                {
                    startCard.CardNum--;
                    if (startCard.CardNum <= 1)
                    {
                        startCard.transform.GetChild(transCount - 1).gameObject.SetActive(false);
                        startCard.transform.GetChild(transCount - 2).gameObject.SetActive(false);
                    }
                }
                else if (startCard.CardNum == 1)
                {
                    // The last card takes the count to 0 and hides every child of the supply slot.
                    startCard.CardNum--;
                    foreach (Transform child in startTransform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            };
            ChouPai(cards, GetCardToHandCallback, startTransform, Dominion_Data.Instance().NowActionUserid);
        }
        else
        {
            if (GetCardToHandCallback != null)
            {
                GetCardToHandCallback();
            }
        }
    }

    public List<Vector3> GetDeltaPosition(Transform endRoot, List<Vector3> positions)
    {
        // Shifts hand-layout positions into endRoot: the offset between the two roots, in layout
        // units, plus a pivot correction.
        Vector3 deltaPositions = endRoot.position - transHandRoot.position;
        deltaPositions = getAspectPositionToFitterScreen(deltaPositions);

        RectTransform endRect = endRoot.GetComponent<RectTransform>();
        RectTransform handRect = transHandRoot.GetComponent<RectTransform>();
        // The pivot difference is multiplied by the end root's size minus fixed margins, giving
        // the shift between the two pivot points.
        Vector3 deltaPivot = new Vector3((handRect.pivot.x - endRect.pivot.x) * (endRect.rect.width - 33 - 38), (handRect.pivot.y - endRect.pivot.y) * (endRect.rect.height - 45), 0);

        // Changes the passed list in place and returns that same list.
        for (int i = 0; i < positions.Count; i++)
        {
            positions[i] = getAspectPositionToFitterScreen(positions[i]);
            positions[i] += deltaPositions + deltaPivot;
            positions[i] = getRealPositionToFitterScreen(positions[i]);
        }
        return positions;
    }

    /// <summary>
    /// 隐藏卡牌。
    /// </summary>
    /// <param name="cards">移动的卡牌</param>
    /// <param name="endPositon">移动的终点</param>
    public void HideCard(List<GameObject> cards, Transform endPositon, Vector3 cardScale, bool bIsHarbinger, Action HideHarbingerCardsCallback)
    {
        // Each card takes 1 s to move. Cards start 0.1 s apart, last index first: with 3 cards,
        // index 2 starts at 0, index 1 at 0.1 s and index 0 at 0.2 s.
        float secondStepTime = 1.0f;
        float delayStep = 0.1f;
        // Whether the harbinger root is hidden at the end depends on where the first card sits
        // when this is called.
        bool bNeedHideHar = (cards[0].transform.parent == transHarbingerRoot) ? true : false;

        for (int i = cards.Count - 1; i >= 0; i--)
        {
            int callbackIndex = i;
            cards[callbackIndex].transform.GetChild(1).gameObject.SetActive(true);
            Sequence sequence = DOTween.Sequence();
            sequence.SetDelay((cards.Count - 1 - i) * delayStep);
            // With bIsHarbinger, card 0 goes to the draw pile while the others go to endPositon.
            if (i == 0 && bIsHarbinger == true)
            {
                sequence.Append(cards[callbackIndex].transform.DOMove(transReadyRoot.position, secondStepTime));
            }
            else
            {
                sequence.Append(cards[callbackIndex].transform.DOMove(endPositon.position, secondStepTime));
            }
            // The scale reaches cardScale at 40% of the move. The flip turns child 0 to 90° in
            // 0.15 s, then child 1 back to 0° in 0.15 s, and the card is then reparented to the
            // top animation root.
            sequence.Join(cards[callbackIndex].transform.DOScale(cardScale, secondStepTime * 0.4f));
            sequence.Join(cards[callbackIndex].transform.GetChild(0).DORotate(Vector3.up * 90, secondStepTime * 0.3f / 2)
                                                                .OnComplete(() =>
                                                                {
                                                                    cards[callbackIndex].transform.GetChild(1).DORotate(Vector3.zero, secondStepTime * 0.3f / 2)
                                                                    .OnComplete(() =>
                                                                    {
                                                                        cards[callbackIndex].transform.SetParent(transTopAnimationRoot);
                                                                    });
                                                                }));
            // Each card is destroyed on arrival. Card 0 has the longest delay and the same
            // duration, so it arrives last and carries the root hiding and the callback.
            sequence.OnComplete(() =>
            {
                //不能用Destroy 会导致弃牌区卡牌隐藏状态未更新
                GameObject.DestroyImmediate(cards[callbackIndex]);
                if (callbackIndex == 0)
                {
                    if (bNeedHideHar == true)
                    {
                        transHarbingerRoot.gameObject.SetActive(false);
                    }

                    //回调函数判断
                    if (HideHarbingerCardsCallback != null)
                    {
                        HideHarbingerCardsCallback();
                    }
                }
            });
            // Each card gets one sound, chosen by destination: the delete sound for the destroy
            // root, the turn sound otherwise.
            if (endPositon == transDestroyRoot)
            {
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.deleteCard);
            }
            else
            {
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.TurnCard);
            }
        }
    }
    /// <summary>
    /// 显示临时区域牌
    /// </summary>
    /// <param name="card">显示的卡牌</param>
    /// <param name="bIsRemove">移除移除隐藏牌标识</param>
    /// <param name="showTempCardCallback">回调函数</param>
    /// <param name="bAnswerInput">是否允许响应点击</param>
    public void ShowTempCard(GameObject card, bool bIsRemove, Action showTempCardCallback = null, bool bAnswerInput = true)
    {
        // The hand count is captured now so that, on arrival, the code can tell whether the hand
        // changed during the 0.2 s move.
        int handCardCount = transHandRoot.childCount;//animation播放时的剩余手牌

        // A null card (for example, none found in the hand) runs the callback at once.
        if (card == null)
        {
            if (showTempCardCallback != null)
            {
                showTempCardCallback();
            }
            return;
        }

        //先添加作用区域数量
        transTempRoot.GetComponent<Dominion_TempController>().tempCardCount += 1;
        transTempRoot.gameObject.SetActive(true);

        // The temp count goes up before the move, so the check on arrival counts this card.
        Dominion_Card cardScript = card.GetComponentInChildren<Dominion_Card>();
        //重置状态
        if (!bAnswerInput)
        {
            // With input off, the card is unselected and unclickable at once and stays that way.
            // With input on, it becomes selected and clickable only when it arrives.
            cardScript.IsCardSelected = false;
            cardScript.bAnswerInput = false;
        }
        card.transform.SetParent(transTopAnimationRoot);
        // Slots for the existing temp cards plus this one come from the hand layout and are
        // shifted into the temp root. They are also stored on the temp controller.
        List<Vector3> positions = handCtrl.getPosition(transTempRoot.childCount + 1, transform);
        List<Vector3> temPositions = transTempRoot.GetComponent<Dominion_TempController>().positions = GetDeltaPosition(transTempRoot, positions);

        //先挪动已有的牌再添加，避免一头一尾闪现
        if (transTempRoot.childCount > 0)
        {
            // Existing temp cards move first, so the new card does not appear on top of one of
            // them.
            int i = 0;
            foreach (Transform child in transTempRoot)
            {
                child.DOMove(temPositions[i], 0.2f);
                i++;
            }
        }

        // The new card takes the last slot.
        card.transform.DOMove(temPositions[temPositions.Count - 1], 0.2f).OnComplete(() =>
        {
            //显示数量判断是否全部牌移动到位
            if (transTempRoot.GetComponent<Dominion_TempController>().tempCardCount >= Dominion_Data.Instance().canSelectCardNum)
            {
                // Once the temp count reaches canSelectCardNum, the hand switches to OutTurn.
                handCtrl.HandCardStatus = HandCardStatus.OutTurn;
            }
            card.transform.SetParent(transTempRoot);
            if (bAnswerInput)
            {
                cardScript.IsCardSelected = true;
                cardScript.bAnswerInput = true;
            }
            cardScript.warPosition = WarCardPosition.Window;

            // bIsRemove shows the remove effect; otherwise the destroy effect is shown.
            if (bIsRemove)
            {
                card.transform.Find("front/removeEffect").gameObject.SetActive(true);
                card.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
            }
            else
            {
                card.transform.Find("front/destroyEffect").gameObject.SetActive(true);
                card.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
            }

            // If the hand's child count changed during the move, the hand cards slide to fresh
            // slots, skipping any stray child named "front".
            if (handCardCount != transHandRoot.childCount)
            {
                List<Vector3> handPositions = handCtrl.Positions = handCtrl.getPosition();

                int i = 0;
                if (handPositions != null)
                {
                    foreach (Transform hand in transHandRoot)
                    {
                        if (hand.name == "front")
                        {
                            continue;
                        }
                        hand.DOMove(handPositions[i], 0.2f);
                        i++;
                    }
                }
            }
            if (showTempCardCallback != null)
            {
                showTempCardCallback();
            }
        });
    }
    /// <summary>
    /// 显示临时区域牌
    /// </summary>
    /// <param name="cardCode">显示的卡牌</param>
    /// <param name="bIsRemove">移除移除隐藏牌标识</param>
    /// <param name="showTempCardCallback">回调函数</param>
    /// <param name="bAnswerInput">是否允许响应点击</param>
    public void ShowTempCard(int cardCode, bool bIsRemove, Action showTempCardCallback = null, bool bAnswerInput = true)
    {
        string name = Enum.GetName(typeof(CardKind), cardCode);
        // Takes the card out of the hand, splitting a stack if needed, and shows it in the temp
        // area. No match gives null, which completes at once.
        GameObject card = GetHandCard(name, WarCardPosition.Shown);
        ShowTempCard(card, bIsRemove, showTempCardCallback, bAnswerInput);
    }

    /// <summary>
    /// 刷新显示用户展示的牌
    /// </summary>
    /// <param name="cardList">展示的卡牌</param>
    /// <param name="userid">玩家的userid</param>
    /// <param name="index">玩家的索引</param>
    public void PlayerShowBanditCard(List<int> cardList, int userid, int index, Action removeBanditCardCallBack = null)
    {
        // Shows this player's revealed cards under the "Shown" child of their slot in the player
        // show root.
        Transform parentTF = transPlayerShowRoot.GetChild(index);
        List<int> destoryCardList = new List<int>();
        int destroyCount = 0;
        foreach (int code in cardList)
        {
            GameObject cardObj = Instantiate(pro.GetCardPrefab(Dominion_Func.GetCardEnName(code)));
            cardObj.transform.SetParent(parentTF.Find("Shown"));
            cardObj.transform.localPosition = Vector3.zero;
            cardObj.transform.localScale = Vector3.one;
            Dominion_Card cardScript = cardObj.GetComponentInChildren<Dominion_Card>();
            cardScript.CardNum = 1;
            cardScript.warPosition = WarCardPosition.Window;
            int transCount = cardScript.transform.childCount;
            cardScript.transform.GetChild(transCount - 1).gameObject.SetActive(false);
            cardScript.transform.GetChild(transCount - 2).gameObject.SetActive(false);
            // Cards with these two codes are collected into destoryCardList. Only the first of
            // them gets the destroy effect.
            if (code == 128 || code == 129)//移除钢铁卡牌
            {
                if (destroyCount == 0)
                {
                    cardObj.transform.Find("front/destroyEffect").gameObject.SetActive(true);
                }
                destroyCount++;
                destoryCardList.Add(code);
            }
        }

        // Everything revealed stays on screen for 2 s before RemoveBanditCard clears it.
        StartCoroutine(RemoveBanditCard(cardList, destoryCardList, userid, parentTF, removeBanditCardCallBack));
    }

    private IEnumerator RemoveBanditCard(List<int> cardList, List<int> removeCardList, int userid, Transform destoryParent, Action removeBanditCardCallBack = null)
    {
        // Holds the revealed cards for 2 s.
        yield return new WaitForSeconds(2f);

        //刷新弃牌区牌
        ChangeAbandonCardWithUserid(userid, null);


        //移除展示出的卡牌
        foreach (Transform shown in destoryParent.Find("Shown"))
        {
            // Destroy is deferred to the end of the frame, so the revealed objects are still
            // children until then.
            Destroy(shown.gameObject);
        }

        //判断是否为本地用户，从而刷新牌堆与弃牌区
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            // The draw pile and abandon top are refreshed only for the local or the watched
            // player.
            transReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(userid);
            transAbandonRoot.GetComponent<Dominion_AbandonController>().ChangeTopImage(userid);
        }

        if (removeBanditCardCallBack != null)
        {
            removeBanditCardCallBack();
        }
    }

    public void LibraryGetCard()
    {
        // Drawing continues card by card until the acting player's hand reaches 8; each card's
        // handling calls this method again.
        PlayerData player = Dominion_Data.Instance().NowActionPlayerData;
        // At 8 or more hand cards, the pending library message callback runs and drawing stops.
        if (player.handCardList.Count >= 8)
        {
            if (Dominion_Data.Instance().libraryMessageCallback != null)
            {
                Dominion_Data.Instance().libraryMessageCallback();
            }
            return;
        }
        // Cards waiting in the library ready list are checked first, starting from its front.
        if (Dominion_Data.Instance().libraryReadyCardList.Count > 0)
        {
            int cardcode = Dominion_Data.Instance().libraryReadyCardList[0];
            LibraryCheckCard(cardcode, () =>
            {
                // After each card, if kept cards plus hand cards reach 8 (hand 6 and kept 2, for
                // example), the cards waiting in the harbinger area go to the abandon pile, the
                // mask is lifted and the result is sent with isover 0. Otherwise the next card is
                // drawn.
                if (Dominion_Data.Instance().libraryKeepCardCount + player.handCardList.Count >= 8)
                {
                    transHarbingerRoot.GetComponent<Dominion_HarbingerController>().HideHarbingerCards(-1, () =>
                    {
                        transUIRoot.GetComponent<Dominion_UIRootController>().ChangeHandAndTempMaskImgActive(false);
                        SendLibraryData(0);
                    }, transAbandonRoot);
                    return;
                }
                LibraryGetCard();
            });
            return;
        }
        // With the ready list empty: an empty abandon list fires the pending callback once, hides
        // the harbinger cards and sends isover 0; a non-empty abandon list sends isover 1.
        if (player.abandonCardList.Count == 0)
        {
            if (Dominion_Data.Instance().libraryMessageCallback != null)
            {
                Dominion_Data.Instance().libraryMessageCallback();
                Dominion_Data.Instance().libraryMessageCallback = null;
            }
            if (Dominion_Data.Instance().libraryReadyCardList.Count == 0)
            {
                transHarbingerRoot.GetComponent<Dominion_HarbingerController>().HideHarbingerCards(-1, () =>
                {
                    transUIRoot.GetComponent<Dominion_UIRootController>().ChangeHandAndTempMaskImgActive(false);
                    SendLibraryData(0);
                }, transAbandonRoot);
            }
        }
        else
        {
            SendLibraryData(1);
        }
    }

    /// <summary>
    /// 图书馆获得待选牌
    /// </summary>
    /// <param name="cardcode"></param>
    /// <param name="ChouPaiCallBack"></param>
    public void LibraryCheckCard(int cardcode, Action ChouPaiCallBack = null)
    {
        // Type 1 cards are shown masked in the harbinger area with the keep and skip buttons.
        // ChouPaiCallBack is not called on this path.
        if (Dominion_Func.GetCardType(cardcode) == 1)//行动牌让玩家进行选择
        {
            transUIRoot.GetComponent<Dominion_UIRootController>().ChangeHandAndTempMaskImgActive(true);
            transHarbingerRoot.gameObject.SetActive(true);
            transHarbingerRoot.GetComponent<Dominion_HarbingerController>().ShowLibraryCard(cardcode, () =>
            {
                transUIRoot.GetComponent<Dominion_UIRootController>().ChangeButtons(Buttons.BaoLiu, Buttons.TiaoGuo);
            });
        }
        else
        {
            // Other cards are kept automatically: recorded with iskeep 1, counted, and removed
            // from the ready list (first occurrence).
            LibraryCard libraryCard = new LibraryCard
            {
                cardcode = cardcode,
                iskeep = 1
            };
            Dominion_Data.Instance().libraryCardList.Add(libraryCard);
            Dominion_Data.Instance().libraryKeepCardCount++;
            Dominion_Data.Instance().libraryReadyCardList.Remove(cardcode);
            CommonFunc.ShowMessage("保留一张" + Dominion_Func.GetCardName(cardcode), 2);
            // The draw pile display is updated with the number of ready cards left.
            transReadyRoot.GetComponent<Dominion_ReadyController>().LibraryChangeReadyCardRoot(Dominion_Data.Instance().NowActionUserid,
                Dominion_Data.Instance().libraryReadyCardList.Count);
            List<int> cards = new List<int>{ cardcode };
            // The null start means the card flies from the draw pile, so ChouPai also appends a
            // draw-pile refresh for the acting player.
            ChouPai(cards, ChouPaiCallBack,null, Dominion_Data.Instance().NowActionUserid);
        }
    }

    public void SendLibraryData(int isover)
    {
        // Sends nothing outside Play and AI run modes.
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI)
        {
            return;
        }
        // The pending library message callback runs at most once: it is cleared after being
        // called.
        if (Dominion_Data.Instance().libraryMessageCallback != null)
        {
            Dominion_Data.Instance().libraryMessageCallback();
            Dominion_Data.Instance().libraryMessageCallback = null;
        }
        JsonData jw = new JsonData();
        // guopaiinfos carries the library card list as a JSON string nested inside the message.
        jw["guopaiinfos"] = JsonMapper.ToJson(Dominion_Data.Instance().libraryCardList);
        // isover is included only when it is 1; a value of 0 leaves the key out.
        if (isover == 1)
        {
            jw["isover"] = isover;
        }
        // Sent together with the code of the card currently being carried out.
        jw["cardcode"] = Dominion_Data.Instance().zhixingCardCode;
        NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(jw);
    }
    /// <summary>
    /// 获取指定code的卡片子节点
    /// </summary>
    /// <param name="cardcode">卡牌code</param>
    public Transform GetCardTrans(int cardcode)
    {
        // Looks for a direct child with the card's CardKind name in the cash, score and purchase
        // roots, in that order; null means none.
        string str = Enum.GetName(typeof(CardKind), cardcode);
        Transform trans = transCashRoot.Find(str);
        if (trans == null)
        {
            trans = transScoreRoot.Find(str);
        }
        if (trans == null)
        {
            trans = transPurchaseRoot.Find(str);
        }
        if (trans == null)
        {
            return null;
        }
        return trans;
    }

    public Vector2 getRealSizeToFitterScreen(Vector2 size)
    {
        int width = Screen.width;
        int height = Screen.height;
        // One factor, blending the width and height ratios by the CanvasScaler's match value,
        // scales both axes.
        float weightMatch = GetComponent<CanvasScaler>().matchWidthOrHeight;

        // Factor = (1 − m) × W / 1334 + m × H / 750. With m = 0.5 on a 2668 by 1500 screen it is 1
        // + 1 = 2.
        float xScale = ((1 - weightMatch) * width / 1334 + weightMatch * height / 750) * size.x;
        float yScale = ((1 - weightMatch) * width / 1334 + weightMatch * height / 750) * size.y;
        return new Vector2(xScale, yScale);
    }

    public Vector3 getRealPositionToFitterScreen(Vector3 position)
    {
        int width = Screen.width;
        int height = Screen.height;

        // Layout units to pixels, each axis on its own; z is dropped. On 1920 by 1080, (667, 375)
        // becomes (960, 540).
        float xPosition = width / 1334f * position.x;
        float yPosition = height / 750f * position.y;
        return new Vector3(xPosition, yPosition, 0);
    }

    public Vector3 getAspectPositionToFitterScreen(Vector3 position)
    {
        int width = Screen.width;
        int height = Screen.height;

        // The inverse of getRealPositionToFitterScreen: pixels to 1334 by 750 layout units, with z
        // dropped.
        float newX = 1334f / width * position.x;
        float newY = 750f / height * position.y;
        return new Vector3(newX, newY, 0);
    }

    /// <summary>
    /// 显示那个玩家对应攻击
    /// </summary>
    /// <param name="userId"></param>
    public void ShowMoatCardAtPlayer(int userId, Action ShowMoatCallBack = null)
    {
        // An unknown player, or one with no data, completes at once.
        int playerindex = Dominion_Data.GetPlayerIndex(userId);
        PlayerData playerdata = Dominion_Data.Instance().GetPlayerDataWithUserid(userId);
        if (playerindex == -1 || playerdata == null)
        {
            if (ShowMoatCallBack != null)
            {
                ShowMoatCallBack();
            }
            return;
        }
        Transform handCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", playerindex));

        // A hand row without backs completes at once.
        if (handCard.childCount <= 0)
        {
            if (ShowMoatCallBack != null)
            {
                ShowMoatCallBack();
            }
            return;
        }
        Transform cardTrans = handCard.GetChild(handCard.childCount - 1);
        // The last back fades out in 0.1 s, the overlay appears in its place and fades in over 0.1
        // s, holds for 1.5 s, then the back fades in again and the overlay is destroyed: about 1.7
        // s in all.
        cardTrans.GetComponent<Image>().DOFade(0, 0.1f).OnComplete(() =>
        {
            // The overlay is created inside the hand row, so while it is shown it counts as an
            // extra child wherever the row's childCount is read.
            GameObject moat = GameObject.Instantiate(moatCard, cardTrans.position, Quaternion.identity, handCard);
            moat.GetComponent<Image>().DOFade(1, 0.1f).OnComplete(() =>
            {
                StartCoroutine(DelayDestoryMoat(cardTrans, moat, ShowMoatCallBack));
            });
        });
    }

    private IEnumerator DelayDestoryMoat(Transform cardTrans, GameObject moat, Action ShowMoatCallBack = null)
    {
        yield return new WaitForSeconds(1.5f);

        cardTrans.GetComponent<Image>().DOFade(1, 0.1f).OnComplete(() =>
        {
            GameObject.Destroy(moat);
            if (ShowMoatCallBack != null)
            {
                ShowMoatCallBack();
            }
        });
    }

    /// <summary>
    /// 通过userid更改弃牌区显示
    /// </summary>
    /// <param name="userId"></param>
    public void ChangeAbandonCardWithUserid(int userId, Action ChangeAbandonCardPlayerCallback = null)
    {
        // An unknown player, or one with no data, completes at once. Otherwise the player's
        // abandon list drives the slot.
        int playerindex = Dominion_Data.GetPlayerIndex(userId);
        PlayerData playerdata = Dominion_Data.Instance().GetPlayerDataWithUserid(userId);
        if (playerindex == -1 || playerdata == null)
        {
            if (ChangeAbandonCardPlayerCallback != null)
            {
                ChangeAbandonCardPlayerCallback();
            }
            return;
        }
        ChangeAbandonCardWithAbandonList(playerindex, playerdata.abandonCardList, ChangeAbandonCardPlayerCallback);
    }

    /// <summary>
    /// 通过弃牌对列表改变对应玩家弃牌区界面
    /// </summary>
    /// <param name="abandonCardList">弃牌列表</param>
    public void ChangeAbandonCardWithAbandonList(int index, List<int> abandonCardList, Action ChangeAbandonCardPlayerCallback = null)
    {
        // An inactive abandon slot is left untouched.
        Transform abandonCardRoot = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/AbandonCard", index));
        if (!abandonCardRoot.gameObject.activeInHierarchy)
        {
            if (ChangeAbandonCardPlayerCallback != null)
            {
                ChangeAbandonCardPlayerCallback();
            }
            return;
        }
        // An empty list clears the slot.
        if (abandonCardList.Count == 0)
        {
            if (abandonCardRoot.childCount > 0)
            {
                foreach (Transform child in abandonCardRoot)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
            if (ChangeAbandonCardPlayerCallback != null)
            {
                ChangeAbandonCardPlayerCallback();
            }
            return;
        }
        // Only the last code in the list is shown, as a single card.
        int cardCode = abandonCardList[abandonCardList.Count - 1];
        string name = Enum.GetName(typeof(CardKind), cardCode);
        //实时更新弃牌区
        if (name == null)
        {
            // A code with no CardKind name leaves the slot as it was.
            if (ChangeAbandonCardPlayerCallback != null)
            {
                ChangeAbandonCardPlayerCallback();
            }
            return;
        }
        // Old children are destroyed at the end of the frame, so they stay alongside the new card
        // until then.
        if (abandonCardRoot.childCount > 0)
        {
            foreach (Transform child in abandonCardRoot)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        GameObject card = Instantiate(pro.GetCardPrefab(name), abandonCardRoot.position, Quaternion.identity, abandonCardRoot);
        card.name = name;
        // The card is scaled so that, from CELL_SIZE, it ends at playerCard's size.
        Vector2 startSize = playerCard.GetComponent<RectTransform>().rect.size;
        RectTransform cardRect = card.GetComponent<RectTransform>();
        //判断是否需要形状改变
        if (startSize != cardRect.rect.size)
        {
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
            cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
        }
        //准备开始转换
        Vector3 cardScale = new Vector3(startSize.x / Dominion_HandCardController.CELL_SIZE.x, startSize.y / Dominion_HandCardController.CELL_SIZE.y, 1);
        cardRect.transform.localScale = cardScale;
        card.GetComponentInChildren<Dominion_Card>().CardNum = 1;
        card.GetComponentInChildren<Dominion_Card>().bAnswerInput = false;

        if (ChangeAbandonCardPlayerCallback != null)
        {
            ChangeAbandonCardPlayerCallback();
        }
    }

    public void AddPlayerDefaultTypeCardWithCount(int userId, int count, Action AddCardPlayerCallback = null)
    {
        // An unknown player or a count of 0 or less completes at once.
        if (Dominion_Data.GetPlayerIndex(userId) == -1)
        {
            if (AddCardPlayerCallback != null)
            {
                AddCardPlayerCallback();
            }
            return;
        }
        if (count <= 0)
        {
            if (AddCardPlayerCallback != null)
            {
                AddCardPlayerCallback();
            }
            return;
        }
        for (int i = 0; i < count; i++)
        {
            // One queued add per card; only the last carries the callback, and the player's queue
            // keeps them in order.
            AddPlayerSingleCard(userId, AddType.Default, i == count - 1 ? AddCardPlayerCallback : null);
        }
    }

    /// <summary>
    /// 各个玩家添加默认的牌（填充、缩放、）
    /// </summary>
    /// <param name="userId">玩家userid</param>
    public void AddPlayerSingleCard(int userId, AddType addType = AddType.Default, Action AddCardPlayerCallback = null)
    {
        // While this player's back animation runs, the add waits in their queue; otherwise it
        // starts at once.
        int playerIndex = Dominion_Data.GetPlayerIndex(userId);
        if (playerIndex == -1)
        {
            if (AddCardPlayerCallback != null)
            {
                AddCardPlayerCallback();
            }
            return;
        }
        if (dotweenPlayings[playerIndex])
        {
            PlayerCards[playerIndex].Enqueue(new PlayerCardBean(playerIndex, addType, AddCardPlayerCallback));
            return;
        }
        AddCard(playerIndex, addType, AddCardPlayerCallback);
    }

    public void AddPlayerSingleCardWithCode(int userId, int code, Action AddCardPlayerCallback = null)
    {
        int playerIndex = Dominion_Data.GetPlayerIndex(userId);
        if (playerIndex == -1)
        {
            if (AddCardPlayerCallback != null)
            {
                AddCardPlayerCallback();
            }
            return;
        }
        // Same queueing as AddPlayerSingleCard, but as a Mai_Pai add carrying the supply card
        // code.
        if (dotweenPlayings[playerIndex])
        {
            PlayerCards[playerIndex].Enqueue(new PlayerCardBean(playerIndex, code, AddCardPlayerCallback));
            return;
        }
        AddCard(playerIndex, AddType.Mai_Pai, AddCardPlayerCallback, code);
    }

    /// <summary>
    /// 初始化玩家UI
    /// </summary>
    public void InstantiatePlayerCard(int userId, int count, Action InstantiateCardPlayerCallback = null)
    {
        int playerIndex = Dominion_Data.GetPlayerIndex(userId);
        if (playerIndex == -1)
        {
            if (InstantiateCardPlayerCallback != null)
            {
                InstantiateCardPlayerCallback();
            }
            return;
        }
        // Acts only on an empty hand row, so a row that already has backs is left as it is.
        Transform handRoot = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", playerIndex));
        if (handRoot.childCount != 0)
        {
            if (InstantiateCardPlayerCallback != null)
            {
                InstantiateCardPlayerCallback();
            }
            return;
        }
        // A count of 0 or less gives null positions and completes at once.
        List<Vector3> positions = GetPlayerCardPosition(playerIndex, count);
        if (positions == null)
        {
            if (InstantiateCardPlayerCallback != null)
            {
                InstantiateCardPlayerCallback();
            }
            return;
        }
        // Backs are placed straight into their slots with no tween.
        for (int i = 0; i < count; i++)
        {
            GameObject card = GameObject.Instantiate(playerCard, positions[i], Quaternion.identity, handRoot);
            card.name = "playerCard";
            card.GetComponent<Image>().color = Color.white;
        }
        if (InstantiateCardPlayerCallback != null)
        {
            InstantiateCardPlayerCallback();
        }
    }

    /// <summary>
    /// 清除玩家区域的牌
    /// </summary>
    /// <param name="userId"></param>
    public void ClearPlayerCard(int userId, Action ReduceCardPlayerCallback = null)
    {
        int playerIndex = Dominion_Data.GetPlayerIndex(userId);
        if (playerIndex == -1)
        {
            if (ReduceCardPlayerCallback != null)
            {
                ReduceCardPlayerCallback();
            }
            return;
        }
        // An empty row completes at once.
        int handCount = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", playerIndex)).childCount;
        if (handCount == 0)
        {
            if (ReduceCardPlayerCallback != null)
            {
                ReduceCardPlayerCallback();
            }
            return;
        }
        // Queues one Default removal per existing back; only the last carries the callback.
        for (int i = handCount, j = 0; j < i; j++)
        {
            ReducePlayerCard(userId, ReduceType.Default, j == i - 1 ? ReduceCardPlayerCallback : null);
        }
    }


    public void ReducePlayerCardWithCount(int userId, int count, Action ReduceCardPlayerCallback = null, bool isjiachenplay = false)
    {
        int playerIndex = Dominion_Data.GetPlayerIndex(userId);
        // A jiachen play by the acting or local player removes nothing here and only runs the
        // callback.
        if (playerIndex == -1 || ((isjiachenplay) && (userId == Dominion_Data.Instance().NowActionUserid || NetManager.Instance().CheckIsSelf(userId))))
        {
            if (ReduceCardPlayerCallback != null)
            {
                ReduceCardPlayerCallback();
            }
            return;
        }
        if (count <= 0)
        {
            if (ReduceCardPlayerCallback != null)
            {
                ReduceCardPlayerCallback();
            }
            return;
        }
        // The number of backs is read now, before any queued removal has happened.
        int handCount = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", playerIndex)).childCount;
        if (handCount == 0)
        {
            if (ReduceCardPlayerCallback != null)
            {
                ReduceCardPlayerCallback();
            }
            return;
        }
        // Caps the removals at the backs present: asking for 4 with 2 backs removes 2.
        int realCount = count < handCount ? count : handCount;
        for (int i = 0; i < realCount; i++)
        {
            ReducePlayerCard(userId, ReduceType.Default, i == realCount - 1 ? ReduceCardPlayerCallback : null);
        }
    }

    public void ReduceWithStringListAndType(int userId, List<string> list, ReduceType reduceType = ReduceType.Da_Pai, Action ReduceCardPlayerCallback = null, bool isjiachenplay = false)
    {
        List<int> cardCodes = new List<int>();
        foreach (string str in list)
        {
            // int.Parse throws on a string that is not a number.
            cardCodes.Add(int.Parse(str));
        }
        ReduceWithListAndType(userId, cardCodes, reduceType, ReduceCardPlayerCallback, isjiachenplay);
    }

    public void ReduceWithListAndType(int userId, List<int> list, ReduceType reduceType = ReduceType.Da_Pai, Action ReduceCardPlayerCallback = null, bool isjiachenplay = false)
    {
        int playerIndex = Dominion_Data.GetPlayerIndex(userId);
        // The same skip rule for jiachen plays as in ReducePlayerCardWithCount.
        if (playerIndex == -1 || ((isjiachenplay) && (userId == Dominion_Data.Instance().NowActionUserid || NetManager.Instance().CheckIsSelf(userId))))
        {
            if (ReduceCardPlayerCallback != null)
            {
                ReduceCardPlayerCallback();
            }
            return;
        }
        if (list.Count <= 0)
        {
            if (ReduceCardPlayerCallback != null)
            {
                ReduceCardPlayerCallback();
            }
            return;
        }
        int handCount = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", playerIndex)).childCount;
        if (handCount == 0)
        {
            if (ReduceCardPlayerCallback != null)
            {
                ReduceCardPlayerCallback();
            }
            return;
        }
        // Capped as in ReducePlayerCardWithCount. Codes are used from the front: 3 codes with 2
        // backs removes backs showing the first two.
        int realCount = list.Count < handCount ? list.Count : handCount;
        for (int i = 0; i < realCount; i++)
        {
            ReducePlayerCard(userId, reduceType, i == realCount - 1 ? ReduceCardPlayerCallback : null, list[i]);
        }
    }

    /// <summary>
    /// 玩家区域减少牌——>指定界面转化
    /// </summary>
    /// <param name="userId"></param>
    public void ReducePlayerCard(int userId, ReduceType reduceType = ReduceType.Default, Action ReduceCardPlayerCallback = null, int cardCode = 0, bool isjiachenplay = false)
    {
        int playerIndex = Dominion_Data.GetPlayerIndex(userId);
        // A jiachen play by the acting or local player is not dropped here: it continues with its
        // type forced to Da_Pai. Other calls that match this test complete at once.
        if (playerIndex == -1 || ((isjiachenplay) && (userId == Dominion_Data.Instance().NowActionUserid || NetManager.Instance().CheckIsSelf(userId))))
        {
            if (isjiachenplay)
            {
                reduceType = ReduceType.Da_Pai;
            }
            else
            {
                if (ReduceCardPlayerCallback != null)
                {
                    ReduceCardPlayerCallback();
                }
                return;
            }

        }
        // While this player's row is animating, the removal waits in their queue.
        if (dotweenPlayings[playerIndex])
        {
            PlayerCards[playerIndex].Enqueue(new PlayerCardBean(playerIndex, reduceType, cardCode, ReduceCardPlayerCallback, isjiachenplay));
            return;
        }
        ReduceCard(playerIndex, reduceType, ReduceCardPlayerCallback, cardCode, isjiachenplay);
    }
    /// <summary>
    /// 新增一张卡片
    /// </summary>
    /// <param name="index">玩家编号</param>
    /// <param name="AddCardCallback">回调函数</param>
    private void AddCard(int index, AddType addType, Action AddCardCallback = null, int cardCode = 0)
    {
        // Locks the player's queue. Every exit of this method ends in CheckPlayerQueue, which
        // starts the next entry or unlocks.
        dotweenPlayings[index] = true;

        Transform handRoot = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        // Slot positions for the current backs plus one. This is the shared playerPositions list,
        // and it is read again inside the completion callbacks below.
        List<Vector3> positions = GetPlayerCardPosition(index, handRoot.childCount + 1);
        if (positions == null)
        {
            if (AddCardCallback != null)
            {
                AddCardCallback();
            }
            CheckPlayerQueue(index);
            return;
        }

        Sequence sequence = DOTween.Sequence();
        // With 5 or more backs the row compresses: existing backs move to slots 1…n and the new
        // back takes slot 0 as the first sibling. With fewer, the new back goes to slot childCount
        // at the end.
        if (handRoot.childCount >= 5)
        {
            for (int i = 0; i < handRoot.childCount; i++)
            {
                sequence.Join(handRoot.GetChild(i).DOMove(positions[i + 1], 0.2f));
            }
            //是否替换生成的可视牌还是增加
            if (addType == AddType.Default)
            {
                GameObject card = GameObject.Instantiate(playerCard, positions[0], Quaternion.identity, handRoot);
                card.name = "playerCard";
                card.transform.SetAsFirstSibling();
                // Appended, so the new back fades in only after the others have shifted.
                sequence.Append(card.GetComponent<Image>().DOFade(1, 0.2f));
                sequence.OnComplete(() =>
                {
                    if (AddCardCallback != null)
                    {
                        AddCardCallback();
                    }
                    CheckPlayerQueue(index);
                });
            }
            else
            {

                sequence.OnComplete(() =>
                {
                    // After the shift the supply card is looked up by code. A missing supply card
                    // adds no back and completes.
                    Transform cardTrans = GetCardTrans(cardCode);
                    if (cardTrans == null)
                    {

                        if (AddCardCallback != null)
                        {
                            AddCardCallback();
                        }
                        CheckPlayerQueue(index);
                    }
                    else
                    {
                        // A placeholder back is created first, and a flipped copy flies from the
                        // supply onto it over 1.5 s. The copy is then destroyed and the
                        // placeholder's colour set to white.
                        GameObject playerCard0 = GameObject.Instantiate(playerCard, positions[0], Quaternion.identity, handRoot);
                        playerCard0.name = "playerCard";
                        playerCard0.transform.SetAsFirstSibling();

                        LinearMoveCard(cardTrans, playerCard0.transform, true, true, 1.5f, () =>
                        {
                            playerCard0.GetComponent<Image>().color = Color.white;
                            if (AddCardCallback != null)
                            {
                                AddCardCallback();
                            }
                            CheckPlayerQueue(index);
                        });
                    }
                });
            }
        }
        else
        {
            if (addType == AddType.Default)
            {
                // Appended at slot childCount and faded in over 0.2 s.
                GameObject card = GameObject.Instantiate(playerCard, positions[handRoot.childCount], Quaternion.identity, handRoot);
                card.name = "playerCard";
                sequence.Append(card.GetComponent<Image>().DOFade(1, 0.2f));
                sequence.OnComplete(() =>
                {
                    if (AddCardCallback != null)
                    {
                        AddCardCallback();
                    }
                    CheckPlayerQueue(index);
                });
            }
            else
            {
                //购买来的牌
                sequence.OnComplete(() =>
                {
                    // Bought card without compression: the same supply flight as above, ending at
                    // the next free slot.
                    Transform cardTrans = GetCardTrans(cardCode);
                    if (cardTrans == null)
                    {
                        if (AddCardCallback != null)
                        {
                            AddCardCallback();
                        }
                        CheckPlayerQueue(index);
                    }
                    else
                    {
                        GameObject playerCard0 = GameObject.Instantiate(playerCard, positions[handRoot.childCount], Quaternion.identity, handRoot);
                        playerCard0.name = "playerCard";
                        LinearMoveCard(cardTrans, playerCard0.transform, true, true, 1.5f, () =>
                        {
                            playerCard0.GetComponent<Image>().color = Color.white;
                            if (AddCardCallback != null)
                            {
                                AddCardCallback();
                            }
                            CheckPlayerQueue(index);
                        });
                    }
                });
            }
        }
    }

    /// <summary>
    /// 减少一张卡片
    /// </summary>
    /// <param name="index">玩家编号</param>
    /// <param name="ReduceCardCallback">回调函数</param>
    private void ReduceCard(int index, ReduceType reduceType, Action ReduceCardCallback = null, int cardCode = 0, bool isjiachenplay = false)
    {
        Transform handRoot = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        //卡牌位置调整
        if (handRoot.childCount == 0 && !isjiachenplay)
        {
            // An empty row completes at once, unless this is a jiachen play, which does not use a
            // back.
            if (ReduceCardCallback != null)
            {
                ReduceCardCallback();
            }
            CheckPlayerQueue(index);
            return;
        }

        //锁定玩家动画队列
        dotweenPlayings[index] = true;

        Transform playerCard1;
        // A jiachen play starts from the row's ImageCard5 marker; any other removal starts from
        // the last back.
        if (isjiachenplay)
        {
            playerCard1 = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/ImageCard5", index));
        }
        else
        {
            playerCard1 = handRoot.GetChild(handRoot.childCount - 1);
        }
        Sequence squence = DOTween.Sequence();
        if (reduceType == ReduceType.Default)
        {
            // Default removal fades the back out in 0.2 s and destroys it when the fade ends.
            squence.Append(playerCard1.GetComponent<Image>().DOFade(0, 0.2f).OnComplete(() =>
            {
                GameObject.DestroyImmediate(playerCard1.gameObject);
            }));
        }
        else
        {
            // Other removal types show a face-up copy at the back's position, sized like the back.
            string cardName = Enum.GetName(typeof(CardKind), cardCode);
            GameObject card = GameObject.Instantiate(pro.GetCardPrefab(cardName), playerCard1.position, Quaternion.identity, transTopAnimationRoot);

            card.name = cardName;
            Vector2 startSize = playerCard1.GetComponent<RectTransform>().rect.size;
            RectTransform cardRect = card.GetComponent<RectTransform>();
            //判断是否需要形状改变
            if (startSize != cardRect.rect.size)
            {
                cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
                cardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
            }
            //准备开始转换
            Vector3 cardScale = new Vector3(startSize.x / Dominion_HandCardController.CELL_SIZE.x, startSize.y / Dominion_HandCardController.CELL_SIZE.y, 1);
            cardRect.transform.localScale = cardScale;
            card.GetComponentInChildren<Dominion_Card>().CardNum = 1;
            card.GetComponentInChildren<Dominion_Card>().warPosition = WarCardPosition.Shown;
            card.GetComponentInChildren<Dominion_Card>().bAnswerInput = false;

            if (!isjiachenplay)
            {
                // Destroy is deferred, so the removed back is still counted in handRoot.childCount
                // below; that is why the re-layout uses childCount − 1.
                Destroy(playerCard1.gameObject);
            }

            if (reduceType == ReduceType.Da_Pai)
            {
                // For a play, the sequence is held paused until the shown-row move finishes, so
                // this player's queue waits for the whole play.
                squence.Pause();
                Action Callback = () =>
                {
                    squence.Play();
                };
                if (bDaPai)
                {
                    DaPaiMoveBean bean = new DaPaiMoveBean(card, false, Callback, 0.2f);
                    DaPaiQueue.Enqueue(bean);
                }
                else
                {
                    DaPaiMove(card, false, Callback, 0.2f);
                }
            }
            else
            {

                Transform abandonRoot = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/AbandonCard", index));
                // Discard: the copy flies to the player's abandon slot in 0.2 s, the slot's old
                // card is removed, and the copy is reparented there keeping its world position.
                squence.Append(card.transform.DOMove(abandonRoot.position, 0.2f).OnComplete(() =>
                  {


                      int count = abandonRoot.childCount;
                      if (count > 0)
                      {
                          for (int i = 0; i < count; i++)
                          {
                              GameObject.DestroyImmediate(abandonRoot.GetChild(0).gameObject);
                          }
                      }
                      card.transform.SetParent(abandonRoot, true);
                  }));
            }
        }
        // Only a row of more than 5 backs is compressed. With 5 or fewer, slots sit at fixed
        // quarter steps, so removing the last back leaves the others in place.
        if (handRoot.childCount > 5)
        {
            List<Vector3> positions = GetPlayerCardPosition(index, handRoot.childCount - 1);
            if (positions == null)
            {
                if (ReduceCardCallback != null)
                {
                    ReduceCardCallback();
                }
                CheckPlayerQueue(index);
                return;
            }
            // The first move is appended and the rest joined, so the remaining backs slide
            // together after the removal step.
            for (int i = 0; i < handRoot.childCount - 1; i++)
            {
                if (i == 0)
                {
                    squence.Append(handRoot.GetChild(i).DOMove(positions[i], 0.2f));
                }
                else
                {
                    squence.Join(handRoot.GetChild(i).DOMove(positions[i], 0.2f));
                }
            }
        }
        // The callback runs, and then the next queued entry for this player is started.
        squence.OnComplete(() =>
        {
            if (ReduceCardCallback != null)
            {
                ReduceCardCallback();
            }
            CheckPlayerQueue(index);
        });
    }

    /// <summary>
    /// 判断玩家动画队列
    /// </summary>
    /// <param name="index">玩家编号</param>
    private void CheckPlayerQueue(int index)
    {
        // Runs the next queued add or removal for this player, or marks the player idle when the
        // queue is empty.
        if (PlayerCards[index].Count != 0)
        {
            PlayerCardBean cardBean = PlayerCards[index].Dequeue();
            if (cardBean.bIsAdd)
            {
                AddCard(cardBean.index, cardBean.addType, cardBean.callback, cardBean.cardCode);
            }
            else
            {
                ReduceCard(cardBean.index, cardBean.reduceType, cardBean.callback, cardBean.cardCode, cardBean.isjiachenplay);
            }
        }
        else
        {
            dotweenPlayings[index] = false;
        }
    }

    /// <summary>
    /// 获取玩家UI卡牌的位置
    /// </summary>
    /// <param name="index">玩家编号</param>
    /// <param name="count">玩家手牌数量</param>
    private List<Vector3> GetPlayerCardPosition(int index, int count)
    {
        //index是玩家index，count是整体和原来位置的数量
        if (index < 0 || count <= 0)
        {
            // A negative index or a count of 0 or less gives null, which callers treat as nothing
            // to place.
            return null;
        }
        // Clears and refills the shared list; earlier results are overwritten.
        playerPositions.Clear();
        // A single back sits on the ImageCard1 marker.
        if (count == 1)
        {
            Vector3 position = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/ImageCard1", index)).position;
            playerPositions.Add(position);
        }
        else
        {
            Vector3 firstPosition = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/ImageCard1", index)).position;
            Vector3 lastPosition = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/ImageCard5", index)).position;
            for (int i = 0; i <= count - 1; i++)
            {
                // Slots are evenly spaced between ImageCard1 and ImageCard5, using max(count, 5) −
                // 1 steps. Count 3 gives t = 0, 0.25, 0.5, the first three of five slots. Count 9
                // gives t = i / 8, nine slots across the whole span.
                Vector3 newPosition = Vector3.Lerp(firstPosition, lastPosition, 1f / (Mathf.Clamp(count, 5, count) - 1) * i);
                playerPositions.Add(newPosition);
            }
        }
        return playerPositions;
    }
    #region 数据
    /// <summary>
    /// 清除顶部动画区的卡片
    /// </summary>
    public void ClearTopAnimationCard()
    {
        if (transTopAnimationRoot.childCount <= 0)
        {
            return;
        }
        // Destroy is deferred, so the children are gone only at the end of the frame.
        foreach (Transform child in transTopAnimationRoot)
        {
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// 其他区域卡牌清除
    /// </summary>
    public void CheckRootCardAndClear()
    {
        // Empties the temp and harbinger areas through their controllers, then clears the top
        // animation root.
        transTempRoot.GetComponent<Dominion_TempController>().ClearTempCard();
        transHarbingerRoot.GetComponent<Dominion_HarbingerController>().ClearHarbingerCard();
        ClearTopAnimationCard();
    }
    #endregion
}
