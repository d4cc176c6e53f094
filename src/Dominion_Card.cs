using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A card's data: its code (CardKind), type (Dominion_Func.GetCardType), cost, and whether it is an
/// attack.
/// </summary>
public class Dominion_CardBean
{
    public int cardcode;
    public int cardtype;
    public int costnum;
    public int isattack;
}

/// <summary>
/// One card object on the Dominion table. Its card object is named after its CardKind
/// (Dominion_GameProcedure names every card it creates so), and cardBean is read from that name.
/// CardNum is the count shown in the corner of a supply pile; Color tints the card's highlight;
/// the Set...BCanBeSelected calls say whether a tap on it is answered where it lies. A tap on a
/// supply pile that can be bought sends the buy (703); a tap on a hand card plays it (PlayCard, 702)
/// or picks it for a card's effect. parent is
/// the slot the card sits in, kept when the card is lifted out of it to be shown larger.
/// </summary>
public class Dominion_Card : MonoBehaviour, IPointerClickHandler
{
    public Sprite smallSprite;
    public Sequence seq;

    public WarCardPosition warPosition;
    public bool bAnswerInput = true;
    public bool bCanDrag;
    public bool isCardHandled;
    public bool IsCardSelected;

    private Dominion_CardBean mCardBean;
    private int mCardNum;
    private Color mColor = Color.clear;
    private bool bCanBeSelected;
    private Transform mParent;

    public Transform parent
    {
        get
        {
            if (mParent == null)
            {
                mParent = transform.parent;
            }
            return mParent;
        }
    }

    void Start()
    {
        if (mParent == null)
        {
            mParent = transform.parent;
        }
        // The bean is kept once the card bears its name, so a card read after it is destroyed
        // (114's and 123's trash, read when the move ends) still knows its code and cost.
        if (mCardBean == null && CardName() != null)
        {
            mCardBean = CreateBean(CardName());
        }
    }

    public Dominion_CardBean cardBean
    {
        get
        {
            if (mCardBean == null)
            {
                mCardBean = CreateBean(CardName());
            }
            return mCardBean;
        }
    }

    public int CardNum
    {
        get { return mCardNum; }
        set
        {
            mCardNum = value;
            Transform num = transform.Find("TextNum");
            if (num != null && num.GetComponent<Text>() != null)
            {
                num.GetComponent<Text>().text = value.ToString();
            }
        }
    }

    public Color Color
    {
        get { return mColor; }
        set
        {
            mColor = value;
            Transform highLight = transform.Find("ImageHighLight");
            if (highLight != null && highLight.GetComponent<Image>() != null)
            {
                highLight.GetComponent<Image>().color = value;
            }
        }
    }

    public bool CanBeSelected
    {
        get { return bCanBeSelected; }
    }

    /// <summary>
    /// A supply pile can be bought while it still holds cards.
    /// </summary>
    public void SetBuyCardBCanBeSelected(bool canSelect)
    {
        bCanBeSelected = canSelect && CardNum > 0;
        Color = bCanBeSelected ? Color.yellow : Color.clear;
    }

    /// <summary>
    /// A hand card answers taps unless it is not the player's turn; while playing (DaPai)
    /// treasures are playable, and action cards in the action phase (actions left, not ended);
    /// the throne room (WangZuo) takes only an action card.
    /// </summary>
    public void SetHandCardBCanBeSelected(HandCardStatus status)
    {
        switch (status)
        {
            case HandCardStatus.OutTurn:
                bCanBeSelected = false;
                break;
            case HandCardStatus.DaPai:
                int type = cardBean.cardtype;
                bCanBeSelected = type == 2 || (type == 1 && Dominion_Data.Instance().actionNum > 0 && !Dominion_Data.Instance().isEndAction);
                break;
            case HandCardStatus.WangZuo:
                bCanBeSelected = cardBean.cardtype == 1;
                break;
            default:
                bCanBeSelected = true;
                break;
        }
        bCanDrag = bCanBeSelected;
        if (!bCanBeSelected)
        {
            IsCardSelected = false;
        }
    }

    public void SetHarCardBCanBeSelected(bool canSelect, Color color)
    {
        bCanBeSelected = canSelect;
        Color = color;
    }

    /// <summary>
    /// Makes a card that was dealt face down answer input again.
    /// </summary>
    public void ActivateCard()
    {
        bAnswerInput = true;
        isCardHandled = false;
    }

    /// <summary>
    /// Plays this hand card: the server is told (in a seated or computer game) and the card moves
    /// to the played row.
    /// </summary>
    public void PlayCard()
    {
        IsCardSelected = false;
        if (NetManager.Instance().netSendMsg.dominion != null)
        {
            NetManager.Instance().netSendMsg.dominion.Send_DAPAI(cardBean.cardcode);
        }
        Dominion_Animation anim = GetComponentInParent<Dominion_Animation>();
        if (anim != null)
        {
            anim.DaPai(CardObject().name);   // by name, so one card of a stack is played
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!bAnswerInput || !bCanBeSelected)
        {
            return;
        }
        if (warPosition == WarCardPosition.Hand)
        {
            // A tap on a hand card picks it as a drag would: the hand controller plays it or
            // moves it to the temp area, as the hand's state says.
            Dominion_HandCardController hand = GetComponentInParent<Dominion_HandCardController>();
            if (hand != null)
            {
                // One card of a stack is taken out of it (GetHandCard), as a drag takes one.
                bool play = hand.HandCardStatus == HandCardStatus.DaPai || hand.HandCardStatus == HandCardStatus.WangZuo;
                Dominion_Animation anim = GetComponentInParent<Dominion_Animation>();
                Dominion_FingerController.DragCard = play || anim == null ? CardObject() : anim.GetHandCard(CardObject().name, WarCardPosition.Hand);
                hand.GetCardToFinger(transform, parent, eventData);
            }
            return;
        }
        if (warPosition == WarCardPosition.Purchase || warPosition == WarCardPosition.Cash || warPosition == WarCardPosition.Score)
        {
            Dominion_Data data = Dominion_Data.Instance();
            if ((data.zhixingCardCode == 114 || data.zhixingCardCode == 123) && data.cardAddGoldNum > 0)
            {
                // The gain after 114's or 123's trash (Send_QUERENYICHU keeps the trashed card in
                // cardGetCardCode): the effect (708) names the trashed card and the pile's.
                JsonData body = new JsonData();
                body["yichupais"] = data.cardGetCardCode.ToString();
                body["gaincard"] = cardBean.cardcode;
                body["cardcode"] = data.zhixingCardCode;
                data.cardAddGoldNum = 0;
                Dominion_Animation table = GetComponentInParent<Dominion_Animation>();
                if (table != null) table.ClearBuyCard();
                if (NetManager.Instance().netSendMsg.dominion != null) NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
                return;
            }
            Dominion_Data.Instance().cardGetCardCode = cardBean.cardcode;
            if (NetManager.Instance().netSendMsg.dominion != null)
            {
                NetManager.Instance().netSendMsg.dominion.Send_MAIPAI(cardBean.cardcode, cardBean.cardtype);
            }
        }
    }

    public void DestoryCard(GameObject cardObject)
    {
        Destroy(cardObject);
    }

    private GameObject CardObject()
    {
        Transform t = transform;
        while (t != null)
        {
            if (Enum.IsDefined(typeof(CardKind), t.name))
            {
                return t.gameObject;
            }
            t = t.parent;
        }
        return gameObject;
    }

    private string CardName()
    {
        Transform t = transform;
        while (t != null)
        {
            if (Enum.IsDefined(typeof(CardKind), t.name))
            {
                return t.name;
            }
            t = t.parent;
        }
        return null;
    }

    private static Dominion_CardBean CreateBean(string name)
    {
        Dominion_CardBean bean = new Dominion_CardBean();
        if (name == null)
        {
            return bean;
        }
        bean.cardcode = (int)Enum.Parse(typeof(CardKind), name);
        bean.cardtype = Dominion_Func.GetCardType(bean.cardcode);
        bean.costnum = Dominion_Func.GetCardCost(bean.cardcode);
        bean.isattack = bean.cardcode == (int)CardKind.Spy ? 1 : 0;
        return bean;
    }
}
