using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The view for one face-up card: shows it large with an order (file) and a build button. Order
/// needs an order left this turn, room among the wanted cards and no ban on ordering; build needs
/// a build left (or a free level-1 build for a level-1 card) and balls enough to pay.
/// </summary>
public class Gizmos_ChooseCardControl : MonoBehaviour
{
    public Transform parentView;
    public Button Btn_Order;
    public Button Btn_Build;

    Gizmos_GameControl theMaster;
    Action orderAction;
    Action buildAction;

    public void ShowCard(Gizmos_GameControl master, Gizmos_CardBean cardBean, Action order, Action build)
    {
        theMaster = master;
        orderAction = order;
        buildAction = build;
        Gizmos_PlayerBean playerBean = master.playerControls[master.meSeat].playerBean;

        GameObject card = master.CreateACard(cardBean);
        card.GetComponent<EventTrigger>().enabled = false;
        card.transform.SetParent(parentView, false);

        Btn_Order.interactable = playerBean.enableOrderNum > 0 && !playerBean.forbidOrder && playerBean.wantCards.Count < playerBean.orderMaxNum;
        Btn_Build.interactable = (playerBean.enableBuildCardNum > 0 || (playerBean.enableFreeBuildCard1Num > 0 && cardBean.level == 1))
            && Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardBean, false, false);
    }

    public void Btn_Order_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_orderCard);
        Act(orderAction, Btn_Order);
    }

    public void Btn_Build_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_buildBtn);
        Act(buildAction, Btn_Build);
    }

    void Act(Action action, Button button)
    {
        if (!button.interactable)
            return;
        // Like the wanted-cards view, nothing is taken while balls must still be handed back.
        if (theMaster.isNeedPullBall)
        {
            theMaster.ShowToast("请先退球");
            return;
        }
        CloseView();
        if (action != null)
            action();
    }

    public void Btn_Close_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        CloseView();
    }

    public void CloseView()
    {
        gameObject.SetActive(false);
        for (int i = parentView.childCount, k = 0; k < i; k++)
        {
            Destroy(parentView.GetChild(k).gameObject);
        }
        orderAction = null;
        buildAction = null;
    }
}
