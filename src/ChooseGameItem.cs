/*
 * Drives one cell of a game list: ScrollCellIndex maps the cell's position to a game id, shows its
 * name and icon, and paints the choose button as selected, empty or locked from the match dialog's
 * state. OnClick_Choose then toggles that game's entry in the dialog's chooseGameList, using the
 * id and dlg reference that ScrollCellIndex stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseGameItem : MonoBehaviour
{
    [SerializeField]
    Text gameName;
    [SerializeField]
    Image gameIcon;
    [SerializeField]
    Image btnChoose;

    /// <summary>
    /// Zero-based index into dlg.chooseGameList; the game id passed to lookups is id + 1.
    /// </summary>
    int id;
    MatchGameDlg dlg;
    /// <summary>
    /// Locked games ignore the click, and nothing is toggled until ScrollCellIndex has found the
    /// dialog.
    /// </summary>
    public void OnClick_Choose()
    {
        if (!IsGameUnlock(id + 1))
        {
            return;
        }

        if (dlg != null)
        {
            dlg.chooseGameList[id] = !dlg.chooseGameList[id];
            if (dlg.chooseGameList[id])
            {
                btnChoose.sprite = dlg.sprSelect;
            }
            else
            {
                btnChoose.sprite = dlg.sprEmpty;
            }

            // Deselecting any game while the choose-all flag is set makes the dialog reset its
            // choose-all button.
            if (!dlg.chooseGameList[id] && dlg.bChooseAllGame)
            {
                dlg.ResetChooseAllGameBtn();
            }
        }
    }

    void ScrollCellIndex(int idx)
    {
        // Indices outside 0 to 26 leave the cell as it was.
        if (idx < 0 || idx >= 27)
        {
            return; 
        }

        id = idx;

        // The two shifts skip ids 4 and 11: idx 3 stays 3, idx 4 becomes 5, idx 10 becomes 11 then
        // 12, and idx 26 becomes 28.
        if (id >= 4)
        {
            id += 1;
        }

        if (id >= 11)
        {
            id += 1;
        }

        int gameid = id + 1;

        gameName.text = CommonFunc.GetGameChineseName(gameid);

        gameIcon.sprite = GameIconsCache.Instance().GetGameIcon(gameid);

        // The dialog is looked up by scene path only once and reused for later cells and clicks.
        if (dlg == null)
        {
            GameObject matchDlg = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");

            if(matchDlg != null)
            {
                dlg = matchDlg.GetComponent<MatchGameDlg>();
            }
        }

        if(dlg != null)
        {
            if (IsGameUnlock(gameid))
            {
                if (dlg.chooseGameList[id])
                {
                    btnChoose.sprite = dlg.sprSelect;
                }
                else
                {
                    btnChoose.sprite = dlg.sprEmpty;
                }
            }
            else
            {
                btnChoose.sprite = dlg.sprLock;
            }
        }
    }

    /// <summary>
    /// 查询这个游戏是否解锁
    /// </summary>
    bool IsGameUnlock(int gameid)
    {
        List<GameInfoInMatch> gameInfoList = NetManager.Instance().netLoudspeaker.gameInfoInMatchList;

        // With no list, or no entry for this game id, the game counts as unlocked.
        if(gameInfoList == null)
        {
            return true;
        }

        for (int i = 0; i < gameInfoList.Count; i++)
        {
            if (gameInfoList[i].gameid == gameid)
            {
                return gameInfoList[i].unlock;
            }
        }

        return true;
    }
}
