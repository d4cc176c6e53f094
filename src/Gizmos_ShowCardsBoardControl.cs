/*
 * Shows one player's build area as a horizontal row of card objects. ShowCard creates one card per
 * entry in wantCards under parentView. For the local player it also highlights buildable cards
 * during their turn, enlarges the selected card and sets up the build button. DragEnd snaps the
 * scroll to the nearest card, moves the enlargement there and re-checks the build button.
 * Btn_Build_Click hands cardIndex to the action passed to ShowCard and then closes; CloseView
 * destroys the cards and resets the index, action and button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 他人或自己玩家构建牌区界面
/// </summary>
public class Gizmos_ShowCardsBoardControl : MonoBehaviour
{

    public ScrollRect scrollRect;
    public Transform parentView;
    public Button Btn_Build;

    /// <summary>
    /// Set by ShowCard and cleared by CloseView, so a build click after closing calls nothing.
    /// </summary>
    private Action<int> buildAction;

    Gizmos_GameControl theMaster;

    Gizmos_PlayerBean playerBean;

    bool isMine;
    /// <summary>
    /// Indexes both wantCards and the children of parentView. These line up because ShowCard adds
    /// one child per wanted card in the same order.
    /// </summary>
    int cardIndex = 0;

    public void ShowCard(Gizmos_GameControl master, int seatNum, Action<int> build)
    {
        theMaster = master;
        playerBean = master.playerControls[seatNum].playerBean;
        isMine = seatNum == master.meSeat;
        buildAction = build;

        foreach (Gizmos_CardBean oneCardBean in playerBean.wantCards)
        {
            GameObject p = theMaster.CreateACard(oneCardBean);
            // Disables the card's EventTrigger so the cards in this view do not run its pointer
            // handlers.
            p.GetComponent<EventTrigger>().enabled = false;
            p.transform.SetParent(parentView, false);
        }

        if (isMine)
        {
            if(theMaster.turnSeat == master.meSeat)//如果是我的回合
            {
                HighlightBuildCards();
            }

            if (parentView.childCount > 0)
            {
                // cardIndex is 0 after CloseView, so the first card opens enlarged by 1.2×.
                // DragEnd divides by 1.2 before moving the enlargement, so only one card is ever
                // enlarged.
                parentView.GetChild(cardIndex).transform.localScale = parentView.GetChild(cardIndex).transform.localScale * 1.2f;
                Btn_Build.gameObject.SetActive(true);
                // The button is shown whenever cards exist, but interactable is set only when a
                // build right applies. Otherwise it keeps its earlier value, which CloseView
                // leaves false.
                if (playerBean.enableBuildCardNum > 0 || (playerBean.enableFreeBuildCard1Num > 0 && playerBean.wantCards[cardIndex].level == 1))
                {
                    Gizmos_CardBean wantCardBean = playerBean.wantCards[cardIndex];
                    Btn_Build.interactable = Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, wantCardBean, false, false);
                }
            }
        }
    }

    //如果玩家可以建造牌区中的牌的话，就将该牌高亮
    void HighlightBuildCards()
    {
        // A card is highlighted only when a build right applies (a general one, or the free
        // level-1 right for a level-1 card) and ComputePlayerCanBuildCard agrees. Child i is the
        // card for wantCards[i].
        for(int i = 0; i < playerBean.wantCards.Count; i++)
        {
            Gizmos_CardBean wantCardBean = playerBean.wantCards[i];
            bool doHighlight = false;
            if (playerBean.enableBuildCardNum > 0)
            {
                doHighlight = true;
            }
            else if (playerBean.enableFreeBuildCard1Num > 0 && wantCardBean.level == 1)
            {
                //免费建卡区一级牌的技能
                doHighlight = true;
            }

            if (doHighlight)
            {
                if(Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, wantCardBean, false, false))
                {
                    //该牌可以建造，把牌高亮
                    parentView.GetChild(i).GetComponent<Gizmos_CardControl>().bg_hightlight.SetActive(true);
                }
            }
        }
    }

    public void DragEnd()
    {
        if (isMine)
        {
            //获取到每一个子牌控件的平均值
            float dis = 1f / (parentView.childCount + 2 - 3);
            //当前触摸点
            float s = scrollRect.horizontalNormalizedPosition;
            // Rounds to the nearest card, with dis = 1/(childCount-1). With 5 cards dis is 0.25,
            // so position 0.6 gives 0.6/0.25+0.5 = 2.9, n = 2, and the scroll snaps to 0.5. With
            // one card dis is infinite, so n is 0.
            int n = (int)(s / dis + 0.5f);
            if (n < 0) n = 0;//边界检测
            if (n > playerBean.wantCards.Count - 1) n = playerBean.wantCards.Count - 1;//边界检测
            
            s = n * dis;
            scrollRect.horizontalNormalizedPosition = s;

            if (parentView.childCount > 0)
            {
                // The old card is shrunk back before cardIndex changes; reversing these steps
                // would leave two cards enlarged.
                parentView.GetChild(cardIndex).transform.localScale = parentView.GetChild(cardIndex).transform.localScale / 1.2f;
            }
            cardIndex = n;
            if (parentView.childCount > 0)
            {
                parentView.GetChild(cardIndex).transform.localScale = parentView.GetChild(cardIndex).transform.localScale * 1.2f;
            }

            Gizmos_CardBean wantCardBean = playerBean.wantCards[cardIndex];
            // Same rule as HighlightBuildCards. Without a build right the button is
            // disabled.
            bool doHighlight = false;
            if (playerBean.enableBuildCardNum > 0)
            {
                doHighlight = true;
            }
            else if (playerBean.enableFreeBuildCard1Num > 0 && wantCardBean.level == 1)
            {
                //免费建卡区一级牌的技能
                doHighlight = true;
            }
            Btn_Build.interactable = false;
            if (doHighlight)
            {
                Btn_Build.interactable = Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, wantCardBean, false, false);
            }
        }
    }

    #region 按钮方法

    /// <summary>
    /// 玩家建造当前展示的WantCard
    /// </summary>
    public void Btn_Build_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_buildBtn);

        // The build is refused while a ball return is pending. The view stays open and the action
        // is not called.
        if(theMaster.isNeedPullBall)
        {
            theMaster.ShowToast("请先退球");
            return;
        }

        if (buildAction != null)
            buildAction(cardIndex);
        // Closing after building clears buildAction, so one opening of the view can start at most
        // one build.
        Btn_Close_Click();
    }
    /// <summary>
    /// 关闭窗口
    /// </summary>
    public void Btn_Close_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        CloseView();
    }
    #endregion

    public void CloseView()
    {
        gameObject.SetActive(false);

        // The count is read once before the loop. Unity's Destroy removes objects at the end of
        // the frame, so the children stay in place and GetChild(k) stays valid throughout.
        for (int i = parentView.transform.childCount, k = 0; k < i; k++)
        {
            Destroy(parentView.GetChild(k).gameObject);
        }

        scrollRect.horizontalNormalizedPosition = 0;
        cardIndex = 0;
        buildAction = null;

        Btn_Build.gameObject.SetActive(false);
        Btn_Build.interactable = false;
    }
}
