/*
 * Fills one row of the unlocked-games list in the other-player dialog. ScrollCellIndex looks up
 * the dialog by path on every call, ignores indexes past the end of unlockGameDataList, and passes
 * the entry to Refresh. Refresh writes each field into its named child and starts the game icon
 * download.
 */
using UnityEngine;

public class OtherPlayerItem : MonoBehaviour
{
    // 加载滚动界面每一个item的数据
    private void ScrollCellIndex(int idx)
    {
        OtherPlayerDlg otherPlayerDlg = GameObject.Find(CommonFunc.GetOtherPlayerRootPath() + "/OtherPlayer").GetComponent<OtherPlayerDlg>();
        // An index at or beyond the list count leaves the row unchanged.
        if (idx >= otherPlayerDlg.unlockGameDataList.Count)
        {
            return;
        }
        Refresh(otherPlayerDlg.unlockGameDataList[idx], idx);
    }

    internal void Refresh(UserGameData itemData, int itemDataIndex)
    {
        // The number shown is 1-based, so index 0 shows "1".
        transform.Find("TextNum").GetComponent<UnityEngine.UI.Text>().text = string.Format("{0}", itemDataIndex + 1);
        transform.Find("TextName").GetComponent<UnityEngine.UI.Text>().text = itemData.gamename;
        transform.Find("TextLevel").GetComponent<UnityEngine.UI.Text>().text = string.Format("Lv.{0}", itemData.level);
        // 游戏头像
        RectangleImage headImage = transform.Find("ImageHead").GetComponent<RectangleImage>();
        GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(itemData.gameiconurl, headImage);
        // 全场最佳次数
        transform.Find("TextWin").GetComponent<UnityEngine.UI.Text>().text = "全场最佳次数：" + itemData.winbout;
        // 玩的次数
        transform.Find("PlayCount").GetComponent<UnityEngine.UI.Text>().text = "总场数：" + itemData.totalbout;

        // 当前游戏战力
        transform.Find("TextStandings").GetComponent<UnityEngine.UI.Text>().text = "战力：" + itemData.standings;
        //当前游戏积分
        transform.Find("Score").GetComponent<UnityEngine.UI.Text>().text = "总积分：" + itemData.score;
    }
}
