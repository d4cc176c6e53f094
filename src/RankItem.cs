/*
 * Fills one leaderboard row from the list that RankDlg currently shows, and opens that player's
 * profile when the head is tapped. ScrollCellIndex looks up RankDlg, maps a zero-based cell index
 * to the matching entry and passes rank idx + 1 to RefreshItem. RefreshItem sets the name, the
 * typed score label, the head image and either a cup or the rank number.
 */
using cn.sharesdk.unity3d;
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    /// <summary>
    /// User id of the entry last shown in this row, used by OnClick_Head; it stays 0 until the row
    /// is filled.
    /// </summary>
    private int nUserID = 0;

    public  void OnClick_Head()
    {
        // Opens the other-player dialog with the rank page as its origin, then requests this row's
        // user info.
        CommonFunc.ShowOtherPlayerDlg(HallPageEnum.rank);
        WebSendMessage.Instance().SendQueryUserInfoService(nUserID);
    }

    public void RefreshItem(int rank, string strName, string url, int score, RankDlg dlg)
    {
        transform.Find("TextName").GetComponent<Text>().text = strName;
        Text textNum = transform.Find("TextNum").GetComponent<Text>();
        textNum.text = string.Format("{0}", rank);

        string strType = "";
        switch (dlg.curRankType)
        {
            case (RankType.Power):
                strType = "战力";
                break;
            case (RankType.Meili):
                strType = "魅力";
                break;
            case (RankType.Score):
                strType = "积分";
                break;
        }

        Text textScore = transform.Find("TextScore").GetComponent<Text>();
        textScore.text = string.Format("{0}:{1}", strType, score);
        // Only power scores get a value-based color; the other types show white.
        if (dlg.curRankType == RankType.Power)
        {
            textScore.color = CommonFunc.GetColorByPower(score);
        }
        else
        {
            textScore.color = Color.white;
        }
        Image imgHead = transform.Find("ImageHead").GetComponent<Image>();
        this.gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(url,imgHead);

        Image imgCup = transform.Find("ImageCup").GetComponent<Image>();
        // Ranks 1 to 3 show a cup from sprCup[rank - 1] and hide the number. Rank 4 and above show
        // the number instead.
        bool bVisible = rank < 4;
        if (bVisible)
        {
            imgCup.sprite = dlg.sprCup[rank-1];
        }
        imgCup.gameObject.SetActive(bVisible);
        textNum.gameObject.SetActive(!bVisible);
    }

    void ScrollCellIndex(int idx)
    {
        RankDlg dlg = GameObject.Find("Canvas/Rank").GetComponent<RankDlg>();

        List<RankItemData> rankItemDataList = null;
        switch (dlg.curRankType)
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

        // An index past the end of the list leaves the row unchanged.
        if (idx >= rankItemDataList.Count)
        {
            return;
        }

        RankItemData data = rankItemDataList[idx];
        nUserID = data.userid;
        RefreshItem(idx + 1, data.nickname, data.iconUrl, data.value, dlg);
    }
}
