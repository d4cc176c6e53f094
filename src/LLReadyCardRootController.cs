/*
 * Manages the face-down draw pile and the dealing of cards from it. Start derives the pile's card
 * size from the game's card size and ready-card scale. InitReadyRootCard clears the pile and
 * rebuilds it as plain back images. InitRemoveCard lays out the removed cards. InitPlayerRootCard
 * deals each player's first hand card from the top of the pile, one every 0.5 s. Dealing replaces
 * the top placeholder with a card prefab and tweens it either into the local hand, flipping it
 * face up, or to an opponent's seat. Only the last deal invokes the caller's callback.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LLReadyCardRootController : MonoBehaviour {
    [SerializeField]
    private Sprite bg;
    /// <summary>
    /// Stays zero until Start runs, so cards built before then get a zero size.
    /// </summary>
    Vector2 size = Vector2.zero;
    private void Start()
    {
        LLGame llGame = LLGame.GetLLGameScript();
        // Component-wise product, e.g. CardSize (100,140) with scale (0.5,0.5) gives (50,70); the
        // Vector3 is narrowed to Vector2.
        size = new Vector3(llGame.CardSize.x * llGame.ReadyCardScale.x,llGame.CardSize.y * llGame.ReadyCardScale.y);
    }
    public void InitReadyRootCard(int cardCodesCount)
    {
        ClearReadyRoot();
        //背面牌此板+已发的牌数----
        foreach (var item in LLData.Instance().allPlayerData)
        {
            // Cards already in players' hands are added back so the pile can be dealt from; e.g.
            // 10 plus two players holding one card each builds 12 backs.
            cardCodesCount += item.playerhandcard.Count;
        }
        for (int i = 0; i < cardCodesCount; i++)
        {
            GameObject item = new GameObject(@"card", typeof(Image));
            RectTransform rc = item.GetComponent<RectTransform>();
            rc.sizeDelta = size;
            item.GetComponent<Image>().sprite = bg;
            item.GetComponent<Image>().raycastTarget = false;
            item.transform.SetParent(transform, false);
            // Every back is identical, and dealing always takes from the last child.
            item.transform.SetAsFirstSibling();
        }
        // The layout is rebuilt now so the placeholders' local positions are valid when
        // ChangeImageToPrefab copies them in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }
   


    //初始化除牌
    public void InitRemoveCard()
    {
        List<int> removeCardList = LLData.Instance().removecard;
        List<int> removecardfortwo = LLData.Instance().removecardfortwo;
        LLGame llGame = LLGame.GetLLGameScript();
        Transform rmTrans = llGame.removeCardRoot.Find("RemoveCard");
        Transform rm2Trans = llGame.removeCardRoot.Find("RemoveCardForTwo");
        foreach (var item in removeCardList)
        {
            string name = LL_Static_Data.GetCardPrefabName(item);
             // Removed cards are created turned 90° about Y with their back shown. The two-player
             // removals below use no rotation and do not activate ImageBack.
             GameObject rmCard=Instantiate(llGame.GetCardPrefab(name),rmTrans.position, Quaternion.Euler(0, 90, 0), rmTrans);
            rmCard.name = name;
            rmCard.transform.Find(@"ImageBack").gameObject.SetActive(true);
            rmCard.GetComponent<Image>().raycastTarget = false;
            rmCard.GetComponent<RectTransform>().sizeDelta = size;
        }
        foreach (var item in removecardfortwo)
        {
            string name=LL_Static_Data.GetCardPrefabName(item);
            GameObject rm2Card = Instantiate(llGame.GetCardPrefab(name), rm2Trans.position, Quaternion.identity, rm2Trans);
            rm2Card.name = name;
            rm2Card.GetComponent<Image>().raycastTarget = false;
            rm2Card.GetComponent<RectTransform>().sizeDelta = size;
        }

    }
    //清除ReadyRoot
    public void ClearReadyRoot()
    {
        foreach (Transform item in transform)
        {
            // Destroy is deferred to the end of the frame, so the children are also detached to
            // make childCount drop to zero immediately for the rebuild that follows.
            Destroy(item.gameObject);
        }
        transform.DetachChildren();
    }

    //初始化发牌
    public void InitPlayerRootCard(Action callback=null)
    {
        // Maps userid to the first card in that player's hand; players with empty hands are
        // skipped, and userids must be unique because Add throws on a repeated key.
        Dictionary<int, int> dirt = new Dictionary<int, int>();
        
        foreach (var item in LLData.Instance().allPlayerData)
        {
            if(item.playerhandcard.Count>0)
            dirt.Add(item.userid, item.playerhandcard[0]);
        }
        // With nothing to deal, the callback still runs so the caller can continue.
        if(dirt.Count==0)
        {
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }
        List<Transform> itemsLeft = new List<Transform>();
        // Collects children from last to first and stops before index 0, so the bottom card is
        // never dealt; e.g. 5 children give indices 4, 3, 2, 1.
        for (int i = transform.childCount - 1; i > 0; i--)
        {
            itemsLeft.Add(transform.GetChild(i));
        }
        // If the pile is too small, an error is logged and the callback runs without dealing
        // anything.
        if (itemsLeft.Count < dirt.Count)
        {
            Debug.LogError(@"发牌数超出牌堆");
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }
        StartCoroutine(IInitCard(dirt,itemsLeft,callback));
    }
    IEnumerator IInitCard(Dictionary<int,int> dic,List<Transform> transList,Action callback)
    {
        WaitForSeconds waitTime = new WaitForSeconds(0.5f);
        int i = 0;
        // The i-th dictionary entry takes the i-th collected placeholder. Only the last entry
        // passes the callback, so it fires once, when the final deal's tween completes.
        foreach (var item in dic)
        {
            if(i< dic.Count-1)
            ChoupaiOneCard(item.Key, item.Value, transList[i]);
            else
            ChoupaiOneCard(item.Key, item.Value, transList[i],callback);
            i++;
            // A 0.5 s wait follows each deal, including the last.
            yield return waitTime;
        }
    }
    public GameObject ChangeImageToPrefab(int cardCode, Transform childTrans)
    {
        LLGame llGame = LLGame.GetLLGameScript();
        
        string name=LL_Static_Data.GetCardPrefabName(cardCode);
        // The card is created inside the pile, turned 90° about Y, and placed exactly where the
        // placeholder sits.
        GameObject card=Instantiate(llGame.GetCardPrefab(cardCode), transform, false);
        card.transform.localRotation = Quaternion.Euler(0, 90, 0);
        card.transform.localPosition = childTrans.localPosition;
        RectTransform rc = childTrans.GetComponent<RectTransform>();
        // Matches the placeholder's rendered width: e.g. a placeholder of scale 1 and width 50
        // against CardSize.x 100 gives a uniform scale of 0.5.
        float scale = ((childTrans.localScale.x * rc.sizeDelta.x) / llGame.CardSize.x);
        card.transform.localScale = new Vector3(scale, scale, scale);
        card.transform.Find("ImageBack").gameObject.SetActive(true);
        card.name = name;
        LLGame.GetLLGameScript().AddLayer(card.transform);
        // The LayoutElement and Canvas that may be added here are removed when the deal tween
        // completes.
        LLGame.GetLLGameScript().AddLayoutElement(card.transform);
        return card;
    }
    //发牌入口
    public void Choupai(int userId, int cardCode, Action callback = null)
    {
        // Passing no placeholder makes ChoupaiOneCard take the top (last) child of the pile.
        ChoupaiOneCard(userId, cardCode,null,callback);
    }
    
    private void ChoupaiOneCard(int userId, int cardCode,Transform childImage,Action callback=null)
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        float duration = 1f;
        if (null == childImage)
        {
            childImage = transform.GetChild(transform.childCount-1);
        }
        LLGame llGame = LLGame.GetLLGameScript();
        GameObject cardGo=ChangeImageToPrefab(cardCode, childImage);
        // The prefab has replaced the placeholder, which is destroyed so the pile shrinks by one.
        Destroy(childImage.gameObject);
        // Cards for the local user go to the hand and are flipped face up; cards for other players
        // only move to their seat.
        if (userId == NetManager.Instance().userData.userid)
        {
            Transform targetParent = llGame.handCardRoot;
            LLHandCardRoot handCtrl = targetParent.GetComponent< LLHandCardRoot>();
            Vector3 targetScale = llGame.HandCardScale;
            Vector3 targetWorldPos = handCtrl.GetHandCardPosition();
            if(handCtrl.transform.childCount>=1)
            {
                // A card already in the hand slides to the first two-card slot to make room for
                // the incoming card.
                handCtrl.transform.GetChild(0).DOLocalMove(handCtrl.twoCard1Position, 0.5f);
            }
            
            // worldPositionStays keeps the card on screen where it was; the value from
            // GetHandCardPosition is then used as its local target.
            cardGo.transform.SetParent(targetParent,true);
            
            Sequence s = DOTween.Sequence();
            Transform back = cardGo.transform.Find("ImageBack");
            // Move and scale run together over 1 s. The back turns to 90° over the first half and
            // is then hidden. From the halfway point the card turns from its 90° edge-on angle to
            // face front.
            s.Append(cardGo.transform.DOLocalMove(targetWorldPos, duration).SetEase(Ease.InOutSine));
            s.Join(cardGo.transform.DOScale(targetScale, duration));
            s.Join(back.DORotate(Vector3.up*90, duration/ 2, RotateMode.Fast).OnComplete(() => {
                back.gameObject.SetActive(false);
            }));
            s.Insert(duration / 2, cardGo.transform.DORotate(Vector3.zero, duration / 2, RotateMode.Fast));
            s.OnComplete(() => {
                BoxCollider2D bc = cardGo.GetComponent<BoxCollider2D>();
                if (bc == null)
                {
                    bc = cardGo.AddComponent<BoxCollider2D>();
                }
                // The hand card gets a 2D collider of CardColliderSize, reusing an existing one if
                // present.
                bc.size = llGame.CardColliderSize;

                if (cardGo.GetComponent<LayoutElement>())
                {
                    Destroy(cardGo.GetComponent<LayoutElement>());
                }
                if (cardGo.GetComponent<Canvas>())
                {
                    Destroy(cardGo.GetComponent<Canvas>());
                }
                // Each hand card's resting position is reset by hand size, two slots for two cards
                // or the single slot for one card.
                if (handCtrl.transform.childCount == 2)
                {
                    handCtrl.transform.GetChild(0).GetComponent<LLCard>().cardBeginPosition = handCtrl.twoCard1Position;
                    handCtrl.transform.GetChild(1).GetComponent<LLCard>().cardBeginPosition = handCtrl.twoCard2Position;
                }
                else if(handCtrl.transform.childCount==1)
                {
                    handCtrl.transform.GetChild(0).GetComponent<LLCard>().cardBeginPosition = handCtrl.oneCardPosition;
                }
                // The hidden back is returned to 90° about Y.
                back.localRotation = Quaternion.Euler(0, 90, 0);
                //调用全部发牌
                if (callback != null)
                {
                    callback.Invoke();
                }
            });
        }
        else
        {
            int index = LLData.GetPlayerIndex(userId);
            // An unknown player index ends the deal here, with no tween and no callback, and the
            // created card stays in the pile.
            if (index < 0) return;
            Transform targetRoot = LLGame.GetLLGameScript().playerRoot;
            Transform targetParent = targetRoot.GetChild(index).Find(@"PlayerCard");
            Vector3 targetWorldPos = targetRoot.GetComponent<LLPlayerRoot>().GetPlayerCardPosition(index);
            Vector3 targetScale = LLGame.GetLLGameScript().PlayerRootCardScale;
            cardGo.transform.SetParent(targetParent, true);
            Sequence s = DOTween.Sequence();
            // Opponent cards only move and scale; they are not flipped.
            s.Append(cardGo.transform.DOLocalMove(targetWorldPos, duration));
            s.Join(cardGo.transform.DOScale(targetScale, duration));
            s.OnComplete(() => {
                if(cardGo.GetComponent<LayoutElement>())
                {
                    Destroy(cardGo.GetComponent<LayoutElement>());
                }
                if(cardGo.GetComponent<Canvas>())
                {
                    Destroy(cardGo.GetComponent<Canvas>());
                }
                //调用全部发牌
                if (callback != null)
                {
                    callback.Invoke();
                }
            });
        }
    }
   

}
