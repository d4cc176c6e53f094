/*
 * Draws one match row for the group at a given index of the shared competitionGroupInfoList and
 * opens a player's profile when an icon is clicked. ScrollCellIndex fills the row and keeps the
 * index in id, so OnClick_Icon later reads the same group. The first player of team 0 fills the
 * left side and the first player of team 1 fills the right side. A name equal to the local user's
 * nickname is drawn red. Win and lose badges use sprites from the CompetitionSubScheduleDlg three
 * levels up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 赛事子界面：赛程 item
/// </summary>
public class CompetitionSubScheduleItem : MonoBehaviour
{
    /// <summary>
    /// The name colour restored when a reused row no longer shows the local user.
    /// </summary>
    private Color originColor = new Color(0.2196f, 0.247f, 0.3725f);

    [SerializeField] Text title;

    [SerializeField] Text name1;
    [SerializeField] Text name2;
    [SerializeField] Text score;
    [SerializeField] CircleImage icon1;
    [SerializeField] CircleImage icon2;
    [SerializeField] Image result1;
    [SerializeField] Image result2;

    /// <summary>
    /// Found on the first finished match at transform.parent.parent.parent, so the row must sit at
    /// that depth below the schedule dialog.
    /// </summary>
    private CompetitionSubScheduleDlg dlg;

    private int id;
    private void ScrollCellIndex(int idx)
    {
        List<CompetitionGroupInfo> groupList = NetManager.Instance().userData.competitionGroupInfoList;

        // An index past the end of the list leaves the row's earlier content and id in place.
        if (idx >= groupList.Count) { return; }

        id = idx;
        CompetitionGroupInfo g = groupList[idx];

        title.text = g.groupname;

        // Team 0 is drawn only when it has a player. Otherwise name1 and icon1 keep their earlier
        // content, while the right side falls back to "?".
        if(g.teams.Count > 0 && g.teams[0].playerList.Count > 0)
        {
            CompetitionInfo.RacePlayer Pinfo = g.teams[0].playerList[0];           
          
            name1.text = Pinfo.nickname;
            if (Pinfo.nickname == NetManager.Instance().userData.nickname)
            {
                name1.color = Color.red;
            } else
            {
                name1.color = originColor;
            }
            icon1.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(Pinfo.iconurl, icon1);
        }        

        if(g.teams.Count > 1 && g.teams[1].playerList.Count > 0)
        {
            CompetitionInfo.RacePlayer Pinfo = g.teams[1].playerList[0];           
            name2.text = Pinfo.nickname;
            if (Pinfo.nickname == NetManager.Instance().userData.nickname)
            {
                name2.color = Color.red;
            }
            else
            {
                name2.color = originColor;
            }
            icon1.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(Pinfo.iconurl, icon2);
        } else
        {
            name2.text = "?";
        } 

        // For a finished match the score is team 0 wins against team 1 wins, and a team with nRise
        // above zero gets the win sprite. For example, winCount 2 and 1 with nRise 1 and 0 gives
        // "2:1", win on the left and lose on the right.
        if (g.bOver)
        {            
            if(g.teams.Count > 1)
            { // 两队
                score.text = string.Format("{0}:{1}", g.teams[0].winCount, g.teams[1].winCount);
                result1.gameObject.SetActive(true);
                result2.gameObject.SetActive(true);

                if(dlg == null)
                {
                    dlg = transform.parent.parent.parent.GetComponent<CompetitionSubScheduleDlg>();
                }
                if(dlg != null)
                {
                    if(g.teams[0].nRise > 0)
                    {
                        result1.sprite = dlg.sprWin;
                    } else
                    {
                        result1.sprite = dlg.sprLose;
                    }
                    if (g.teams[1].nRise > 0)
                    {
                        result2.sprite = dlg.sprWin;
                    }
                    else
                    {
                        result2.sprite = dlg.sprLose;
                    }
                }            
            } else if(g.teams.Count > 0)
            { // 一队
                // With a single team the other side scores 0, and the lone team is always shown as
                // the winner.
                score.text = string.Format("{0}:{1}", g.teams[0].winCount, 0);
                result1.gameObject.SetActive(true);
                result2.gameObject.SetActive(true);

                if (dlg == null)
                {
                    dlg = transform.parent.parent.parent.GetComponent<CompetitionSubScheduleDlg>();
                }
                if (dlg != null)
                {
                    result1.sprite = dlg.sprWin;
                    result2.sprite = dlg.sprLose;
                } 
            }

        } else
        {
            // For an unfinished match a partial score appears once either side has a win,
            // otherwise a not-played label is shown, and the badges are hidden. For example, 0 and
            // 0 shows the label, while 1 and 0 shows "1:0".
            var win0 = g.teams.Count > 0 ? g.teams[0].winCount : 0;
            var win1 = g.teams.Count > 1 ? g.teams[1].winCount : 0;
            if (win0 > 0 || win1 > 0)
            {
                score.text = string.Format("{0}:{1}", win0, win1);
            } else
            {
                score.text = "未比赛";
            }

            result1.gameObject.SetActive(false);
            result2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// index picks team 0 or team 1 of the group last drawn, and nothing happens if that team has
    /// no player. The object hidden is four levels up, one level above the dialog lookup.
    /// </summary>
    public void OnClick_Icon(int index)
    {
        List<CompetitionGroupInfo> groupList = NetManager.Instance().userData.competitionGroupInfoList;

        if (id >= groupList.Count) { return; }
        CompetitionGroupInfo g = groupList[id];
        if (g.teams.Count > index && g.teams[index].playerList.Count > 0)
        {
            CommonFunc.ShowOtherPlayerDlg(HallPageEnum.Competition);
            WebSendMessage.Instance().SendQueryUserInfoService(g.teams[index].playerList[0].userid);
            transform.parent.parent.parent.parent.gameObject.SetActive(false);
        }
    }
}
