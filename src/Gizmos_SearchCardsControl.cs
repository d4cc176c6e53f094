using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The search view: the top cards of one deck, top card first. The selected card (scrolled to, or
/// tapped) can be ordered or built once; closing hands the search back without taking a card.
/// The index handed to the callbacks is the card's place from the top of the deck.
/// </summary>
public class Gizmos_SearchCardsControl : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Transform parentView;
    public Button Btn_Order;
    public Button Btn_Build;

    Gizmos_GameControl theMaster;
    Gizmos_PlayerBean playerBean;
    List<Gizmos_CardBean> cardBeans = new List<Gizmos_CardBean>();
    Action<int> orderAction;
    Action<int> buildAction;
    Action cancelAction;
    int cardIndex = 0;

    public void ShowCard(Gizmos_GameControl master, List<GameObject> cards, Action<int> order, Action<int> build, Action cancel)
    {
        theMaster = master;
        playerBean = master.playerControls[master.meSeat].playerBean;
        orderAction = order;
        buildAction = build;
        cancelAction = cancel;
        cardBeans.Clear();
        foreach (GameObject item in cards)
        {
            Gizmos_CardBean bean = item.GetComponent<Gizmos_CardControl>().cardBean;
            cardBeans.Add(bean);
            GameObject p = master.CreateACard(bean);
            p.GetComponent<EventTrigger>().enabled = false;
            p.transform.SetParent(parentView, false);
        }
        Select(0);
    }

    public void Select(int index)
    {
        if (cardBeans.Count == 0)
        {
            Btn_Order.interactable = false;
            Btn_Build.interactable = false;
            return;
        }
        index = Mathf.Clamp(index, 0, cardBeans.Count - 1);
        parentView.GetChild(cardIndex).localScale = Vector3.one;
        cardIndex = index;
        parentView.GetChild(cardIndex).localScale = Vector3.one * 1.2f;
        // The search itself is the turn's action, so ordering only needs room and no ban, and
        // building only needs the balls (with the search discount).
        Gizmos_CardBean bean = cardBeans[cardIndex];
        Btn_Order.interactable = !playerBean.forbidOrder && playerBean.wantCards.Count < playerBean.orderMaxNum;
        Btn_Build.interactable = Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, bean, true, false);
    }

    public void DragEnd()
    {
        if (cardBeans.Count < 2)
            return;
        float dis = 1f / (cardBeans.Count - 1);
        int n = (int)(scrollRect.horizontalNormalizedPosition / dis + 0.5f);
        n = Mathf.Clamp(n, 0, cardBeans.Count - 1);
        scrollRect.horizontalNormalizedPosition = n * dis;
        Select(n);
    }

    public void Btn_Order_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_orderCard);
        if (Btn_Order.interactable)
            Take(orderAction);
    }

    public void Btn_Build_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_buildBtn);
        if (Btn_Build.interactable)
            Take(buildAction);
    }

    void Take(Action<int> action)
    {
        int index = cardIndex;
        CloseView();
        if (action != null)
            action(index);
    }

    public void Btn_Close_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        Action cancel = cancelAction;
        CloseView();
        if (cancel != null)
            cancel();
    }

    public void CloseView()
    {
        gameObject.SetActive(false);
        for (int i = parentView.childCount, k = 0; k < i; k++)
        {
            Destroy(parentView.GetChild(k).gameObject);
        }
        cardBeans.Clear();
        scrollRect.horizontalNormalizedPosition = 0;
        cardIndex = 0;
        orderAction = null;
        buildAction = null;
        cancelAction = null;
    }
}
