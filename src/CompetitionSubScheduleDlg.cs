/*
 * Rebuilds the schedule scroll list: it clears the list, sets the count to the user's competition
 * group count and refreshes. The rows read sprWin and sprLose from here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 赛事子界面：赛程
/// </summary>
public class CompetitionSubScheduleDlg : MonoBehaviour
{
    public Sprite sprWin;
    public Sprite sprLose; 

    public void Refresh()
    {
        Transform trans = transform.Find("Loop Vertical Scroll Rect");
        trans.GetComponent<SG.InitOnStart>().ClearScrollView();
        trans.GetComponent<LoopVerticalScrollRect>().totalCount = NetManager.Instance().userData.competitionGroupInfoList.Count;
        trans.GetComponent<SG.InitOnStart>().Refresh();
    }
}
