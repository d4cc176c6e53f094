/*
 * Makes a hand card interactive. On Start it attaches a drag component and routes its click and
 * drag events here. A click opens a single-card preview under the Canvas. A drag moves the card
 * with the pointer; on release the card is either played at the player held in LLGame.toPlayer or
 * tweened back to cardBeginPosition. Playing checks LLData.IsCardCanPlayedOut, reparents the card
 * to the target, registers it as LLHandCardRoot.PlayOutCardTrans and sends the play message, with
 * a guess panel when a guard targets another player. While PlayOutCardTrans is set, every drag
 * handler returns early.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using LitJson;
using System;

[DisallowMultipleComponent]
public class LLCard : MonoBehaviour {

    /// <summary>
    /// Card code passed to the preview and the play checks, and cast to eLLCardType to choose how
    /// the play is sent.
    /// </summary>
    public int cardCode;
    /// <summary>
    /// Local position the card tweens back to when a drop is rejected or a play is undone; this
    /// class reads it but never assigns it.
    /// </summary>
    public Vector3 cardBeginPosition;

	// Use this for initialization
	void Start () {
        // The drag component is added at runtime. The drag and drag-end handlers are stored both
        // in its onDragAction fields and as listeners.
        LLCardDrag cardDrag = this.gameObject.AddComponent<LLCardDrag>();
        cardDrag.onClick.AddListener(OnClick);
        cardDrag.onDragBegin.AddListener(OnDragBegin);
        UnityEngine.Events.UnityAction<PointerEventData> drag = cardDrag.onDragAction = OnDrag;
        cardDrag.onDrag.AddListener(drag);
        UnityEngine.Events.UnityAction<PointerEventData> dragEnd = cardDrag.onDragEndAction = OnDragEnd;
        cardDrag.onDragEnd.AddListener(dragEnd);
	}

	private void OnClick() {

        GameObject canvas = GameObject.Find("Canvas");
        // Without a Canvas the click is ignored.
        if(canvas == null) {
            return;
        }
        Transform showCardStack = canvas.transform.Find("ShowCardStack");
        // Any earlier preview is destroyed first, so a repeated click replaces the preview instead
        // of stacking a second one.
        if (showCardStack != null) {
            GameObject.Destroy(showCardStack.gameObject);
        }

        GameObject obj = GameObject.Instantiate(LLGame.GetLLGameScript().abandonCardRoot.GetComponent<LLAbandonCardController>().showCardStackPrefab, canvas.transform);
        obj.name = "ShowCardStack";
        LLShowCardController llshowcard = obj.GetComponent<LLShowCardController>();
        // The preview takes a list; here it holds only this card's code.
        List<int> cardcode = new List<int>();
        cardcode.Add(this.cardCode);
        llshowcard.ShowCardStack(cardcode);
        
    }

    private void OnDragBegin() {
        // The same three guards open each drag handler. It returns early when interaction is
        // closed, when a timeout is flagged, or when a card is already being played.
        if (!LLData.Instance().isOpenInteraction)
            return;
        if (LLData.Instance().TimeoutFlag)
        {
            return;
        }
        LLGame llgame = LLGame.GetLLGameScript();
        

        if (llgame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans != null)
            return;

        // The target is cleared at drag start, so OnDragEnd sees a target only if one is chosen
        // during this drag.
        llgame.toPlayer = null;

        return;
    }

    private void OnDrag(PointerEventData eventData) {
        

        if (!LLData.Instance().isOpenInteraction)
            return;
        if (LLData.Instance().TimeoutFlag)
        {
            return;
        }

        LLGame llgame = LLGame.GetLLGameScript();

        if (llgame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans != null)
            return;

        // The pointer's screen position is turned into a world point and z is forced to 0, so the
        // card stays on the card plane whatever depth the conversion yields.
        Vector3 point = Camera.main.ScreenToWorldPoint(eventData.position);
        

        this.transform.position = new Vector3(point.x,point.y,0);
        


    }

    private void OnDragEnd(PointerEventData arg0) {
        if (!LLData.Instance().isOpenInteraction)
            return;
        if (LLData.Instance().TimeoutFlag)
        {
            return;
        }
        LLGame llgame = LLGame.GetLLGameScript();
        
        if (llgame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans != null)
            return;


        //已选中玩家去除选中效果
        llgame.playerRoot.GetComponent<LLPlayerRoot>().ClearAllSelectEffect();


        if (llgame.toPlayer != null)
        {
            LLPlayer player = llgame.toPlayer.GetComponent<LLPlayer>();
            
            // A rejected play leaves the card where it was dropped, so it is tweened home over
            // half a second. An accepted play has already moved the card to the target.
            if (!IsPlayCardOut(player.llPlayerData.userid, this.cardCode))
            {
                this.transform.DOLocalMove(this.cardBeginPosition, 0.5f);
            }
            
        }
        else
        {
            // Released over no player, the card returns home.
            this.transform.DOLocalMove(this.cardBeginPosition, 0.5f);
        }
    }

    /// <summary>
    /// 卡牌打出操作
    /// </summary>
    /// <param name="toUserid"></param>
    /// <param name="cardCode"></param>
    /// <returns></returns>
    public bool IsPlayCardOut(int toUserid,int cardCode) {
        // Returns whether the play was accepted. On acceptance, the card is cut off from input
        // (collider removed, raycasts blocked), parented to the target and slid to its centre. It
        // is registered as PlayOutCardTrans before anything is sent, and that registration locks
        // the drag handlers until it is cleared.
        LLGame llGame = LLGame.GetLLGameScript();
        
        bool canplay = LLData.Instance().IsCardCanPlayedOut(toUserid, cardCode);
        //可以出牌
        if (canplay) {

            this.transform.SetParent(llGame.toPlayer.transform);
            if (this.gameObject.GetComponent<BoxCollider2D>() != null)
            {
                Destroy(this.gameObject.GetComponent<BoxCollider2D>());
            }
            if (this.gameObject.GetComponent<CanvasGroup>() != null)
            {
                this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            Tweener tween = this.transform.DOLocalMove(Vector3.zero, 0.2f);
            llGame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans = this.transform;
            JsonData data = new JsonData();
            // Card code 5 always carries the target id. Other cards omit it when the target is the
            // local user, so a card played on oneself sends only cardcode.
            if (cardCode == 5)
            {
                data["touserid"] = toUserid;
            }
            else
            {
                if (toUserid != NetManager.Instance().userData.userid)
                {
                    data["touserid"] = toUserid;
                }
            }
            
            data["cardcode"] = cardCode;
            switch ((eLLCardType)cardCode)
            {
                // Princess sends nothing; IsCardCanPlayedOut refuses it, so canplay is false
                // before this point.
                case eLLCardType.Princess:
                    break;
                case eLLCardType.Priest:
                case eLLCardType.Baron:
                case eLLCardType.Handmaid:
                case eLLCardType.King:
                case eLLCardType.Countess:
                    NetManager.Instance().netSendMsg.loveLetter.Send_DAPAI(data);
                    break;
                case eLLCardType.Guard:
                    // A guard aimed at oneself is sent at once. Aimed at another player, it waits
                    // for a guessed card code from the panel.
                    if (toUserid == NetManager.Instance().userData.userid)
                    {
                        NetManager.Instance().netSendMsg.loveLetter.Send_DAPAI(data);
                    }
                    else {
                        LLGuardGuessPanel panel = llGame.guardGuessRoot.GetComponent<LLGuardGuessPanel>();
                        panel.ShowGuessPanel();
                        // The guess is added as tocardcode and then sent. PlayOutCardTrans stays
                        // set while the panel is open, which keeps other drags blocked.
                        panel.SelectCardCallBack = (int selectCode)=> {
                            data["tocardcode"] = selectCode;
                            NetManager.Instance().netSendMsg.loveLetter.Send_DAPAI(data);
                        };
                        panel.CancelCallBack = () => {
                            // Cancelling undoes the play: the lock is cleared and the card goes
                            // back under the hand root. When the one-second tween ends, a collider
                            // of CardColliderSize is restored and raycasts are re-enabled.
                            llGame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans = null;
                            this.transform.SetParent(llGame.handCardRoot.transform);
                            this.transform.DOLocalMove(cardBeginPosition, 1f).OnComplete(()=> {
                                BoxCollider2D a = this.gameObject.GetComponent<BoxCollider2D>();
                                if (a == null)
                                {
                                    a = this.gameObject.AddComponent<BoxCollider2D>();
                                }
                                if(this.gameObject.GetComponent<CanvasGroup>() != null) {
                                    this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                                }
                                a.size = llGame.CardColliderSize;
                            });
                            return;
                        };
                    }
                    break;
                case eLLCardType.Prince:
                    // The play is refused when other players can be targeted, the target is the
                    // local user, and the local hand holds the Princess; the player is told to
                    // play it on someone else.
                    if (LLData.Instance().CheckCanAttackPlayerCount() > 0 && toUserid == NetManager.Instance().userData.userid && LLData.Instance().GetPlayerDataWithUserid(NetManager.Instance().userData.userid).playerhandcard.Contains((int)eLLCardType.Princess))
                    {
                        llGame.ShowLLMessageBox("打出"+LL_Static_Data.GetCardName((int)eLLCardType.Prince) + "会弃掉"+LL_Static_Data.GetCardName((int)eLLCardType.Princess)+"，请给其他人打出");

                        llGame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans = null;
                        this.transform.SetParent(llGame.handCardRoot.transform);
                        // The 0.2 s move toward the target is killed first so it does not compete
                        // with the return tween.
                        DOTween.Kill(tween);
                        this.transform.DOLocalMove(cardBeginPosition, 1f).OnComplete(() => {
                            BoxCollider2D a = this.gameObject.GetComponent<BoxCollider2D>();
                            if (a == null)
                            {
                                a = this.gameObject.AddComponent<BoxCollider2D>();
                            }
                            if(this.gameObject.GetComponent<CanvasGroup>() != null) {
                                this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                            }
                            a.size = llGame.CardColliderSize;
                        });
                        // Returning false makes OnDragEnd treat this as a rejected drop.
                        return false;
                    }
                    else {
                        NetManager.Instance().netSendMsg.loveLetter.Send_DAPAI(data);
                    }
                    break;
            }
            

        }
        // False means IsCardCanPlayedOut refused the target, which may already have shown a
        // message.
        return canplay;

    }


    // Update is called once per frame
    void Update () {
        
		
	}
}
