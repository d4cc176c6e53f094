/*
 * Shows one of three leaderboards (Meili, score, power) in a looping vertical scroll list,
 * highlights the matching tab and reports the player's own position. Meili uses its cached list
 * when it is non-empty, while score and power always ask the server for a fresh list. ShowRanks
 * sets curRankType first because each RankItem row reads it to pick its list and label.
 */
using cn.sharesdk.unity3d;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class RankDlg : MonoBehaviour {

    public Sprite[] sprCup;

    public GameObject[] btns; 

    [HideInInspector]
    public RankType curRankType;

    //点击魅力排名
    public void OnClick_Meili()
    {
        // Requests the list only when nothing is cached yet.
        if (NetManager.Instance().userData.meiliRankItemDataList.Count <= 0)
        {
            SendFreshRankList(RankType.Meili);
        }
        else
        {
            ShowRanks(RankType.Meili);
        }
    }

    //点击积分排名
    public void OnClick_Score()
    {
        SendFreshRankList(RankType.Score);
    }

    //点击战力排名
    public void OnClick_BattleScore()
    {
        SendFreshRankList(RankType.Power);
    }

    //点击返回
    public void OnClick_Return()
    {
        Transform bottom = GameObject.Find("Canvas").transform.Find("HallBottom");
        bottom.gameObject.SetActive(true);
        bottom.GetComponent<HallBottomDlg>().ShowingPage = HallPageEnum.main;
    }
    /// <summary>
    /// 显示排名数据
    /// </summary>
    public void ShowRanks(RankType rankType)
    {
        curRankType = rankType;
        ActiveCurRankButton();

        List<RankItemData> rankItemDataList = null;
        switch (rankType)
        {
            case RankType.Meili:
                rankItemDataList = NetManager.Instance().userData.meiliRankItemDataList;
                break;
            case RankType.Score:
                rankItemDataList = NetManager.Instance().userData.scoreRankItemDataList;
                break;
            case RankType.Power:
                rankItemDataList = NetManager.Instance().userData.battleInfoRankItemDataList;
                break;
            default:
                return;
        }

        Transform ScrollView = transform.Find("ScrollView");
        // Sets the row count to the list size and refreshes the scroll list, so the rows rebuild
        // for the current type.
        ScrollView.GetComponent<LoopVerticalScrollRect>().totalCount = rankItemDataList.Count;
        
        ScrollView.GetComponent<SG.InitOnStart>().Refresh();
        

        Transform textInfo = transform.Find("ImageBg/TextInfo");

        // A 1-based position, or -1 when the player is absent; for example, the player at index 4
        // is shown as 5.
        int myRank = GetMyRank(rankItemDataList);
        if (myRank > 0)
        {
            textInfo.GetComponent<Text>().text = string.Format("自己的排名: {0}", myRank);
        }
        else
        {
            textInfo.GetComponent<Text>().text = "自己的排名: 未上榜";
        }
    }

    //请求刷新数据
    public void SendFreshRankList(RankType rankType = RankType.Power)
    {
        WebSendMessage.Instance().SendGetGameSortedListService((int)rankType);
    }

    //获取自己的排名
    private int GetMyRank(List<RankItemData> rankItemDataList)
    {
        int myUserId = NetManager.Instance().userData.userid;
        // The first matching entry wins if the id appears more than once.
        for (int i = 0; i < rankItemDataList.Count; i++)
        {
            if (rankItemDataList[i].userid == myUserId)
            {
                return i + 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// 激活当前点击按钮
    /// </summary>
    private void ActiveCurRankButton()
    {
        for (int i = 0; i < btns.Length; i++)
        {
            // Every tab first gets its disabled sprite, then only the current tab gets its pressed
            // sprite.
            btns[i].GetComponent<Image>().sprite = btns[i].GetComponent<Button>().spriteState.disabledSprite;
        }
        // Assumes btns is ordered by RankType value starting at 1, so a value of 1 selects
        // btns[0].
        int index = (int)curRankType - 1;
        btns[index].GetComponent<Image>().sprite = btns[index].GetComponent<Button>().spriteState.pressedSprite;
    }
}
