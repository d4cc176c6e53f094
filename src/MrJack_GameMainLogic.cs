using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rules of Mr. Jack the board decides locally: who acts in each round, whether Jack is seen
/// (a character is seen when a neighbouring cell holds another character or a lit lamp, or when
/// Watson's lantern lights its cell), which suspects that clears, and the end window.
/// </summary>
public static class MrJack_GameMainLogic
{
    /// <summary>
    /// Jack acts on odd days in rounds 2 and 3 and on even days in rounds 1 and 4; the detective in
    /// the others (the pattern the round markers are painted with).
    /// </summary>
    static bool IsJackTurn(int day, int round)
    {
        return (round % 3 == 1) ^ (day % 2 == 1);
    }

    /// <summary>
    /// Sets the card list step for the side that picks next: its first card in rounds 1 and 2,
    /// its second in rounds 3 and 4.
    /// </summary>
    public static void ResetGameFlowLogicControl(int day, int round)
    {
        if (day < 1 || round < 1 || round > 4)
        {
            return;
        }
        bool first = round <= 2;
        if (IsJackTurn(day, round))
        {
            MrJack_GameDefaultManager.Instance.Player_CMD = first ? CMD.jack_choose_firstcard : CMD.jack_choose_secondcard;
        }
        else
        {
            MrJack_GameDefaultManager.Instance.Player_CMD = first ? CMD.detective_choose_firstcard : CMD.detective_choose_secondcard;
        }
    }

    public static void RoundEndGameFlowLogicControl()
    {
        ResetGameFlowLogicControl(MrJack_GameDefaultManager.Instance.CurrentDay, MrJack_GameDefaultManager.Instance.CurrentRound);
    }

    /// <summary>
    /// Lifts the mask for the side whose turn it is and raises it for the other.
    /// </summary>
    public static void RoundEndMaskControl()
    {
        int day = MrJack_GameDefaultManager.Instance.CurrentDay;
        int round = MrJack_GameDefaultManager.Instance.CurrentRound;
        RoleKind role = MrJack_GameDefaultManager.Instance._roleKind;
        if (role == RoleKind.Undefine || day < 1)
        {
            return;
        }
        bool myTurn = IsJackTurn(day, round) == (role == RoleKind.Jack);
        if (myTurn)
        {
            MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        }
        else
        {
            MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        }
    }

    static bool IsCharacter(ChessUnitKind kind)
    {
        return kind >= ChessUnitKind.Sherlock_Holmes && kind <= ChessUnitKind.Jeremy_Bert;
    }

    /// <summary>
    /// Whether the character standing on cell is seen.
    /// </summary>
    static bool IsSeen(MrJack_ChessUnit chess)
    {
        Transform cell = chess._standAtMapTransform;
        if (cell == null)
        {
            return false;
        }
        if (MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Contains(cell))
        {
            return true;
        }
        MrJack_MapUnit unit = cell.GetComponent<MrJack_MapUnit>();
        if (unit == null || unit.neighborsList == null)
        {
            return false;
        }
        foreach (Transform neighbor in unit.neighborsList)
        {
            if (neighbor == null)
            {
                continue;
            }
            foreach (Transform t in MrJack_GameDefaultManager._chessTrans)
            {
                MrJack_ChessUnit other = t.GetComponent<MrJack_ChessUnit>();
                if (other == null || other == chess || !t.gameObject.activeSelf || other._standAtMapTransform != neighbor)
                {
                    continue;
                }
                if (IsCharacter(other.chessUnitKind) || (other.chessUnitKind >= ChessUnitKind.light1 && other.chessUnitKind <= ChessUnitKind.light6))
                {
                    return true;
                }
            }
        }
        return false;
    }

    static MrJack_ChessUnit FindChess(ChessUnitKind kind)
    {
        if (MrJack_GameDefaultManager._chessTrans == null)
        {
            return null;
        }
        foreach (Transform t in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit unit = t.GetComponent<MrJack_ChessUnit>();
            if (unit != null && unit.chessUnitKind == kind)
            {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Whether Jack's character is seen now. Without a known Jack, he counts as hidden.
    /// </summary>
    public static bool JackExposeFlag()
    {
        MrJack_ChessUnit jack = FindChess(MrJack_GameDefaultManager.Instance._jackChessUnitKind);
        if (jack == null || !IsCharacter(jack.chessUnitKind))
        {
            return false;
        }
        return IsSeen(jack);
    }

    /// <summary>
    /// The characters the witness call clears: the unseen ones when Jack is seen, the seen ones
    /// when he is hidden.
    /// </summary>
    public static List<ChessUnitKind> ChessExposeStateList(bool jackExposeFlag)
    {
        List<ChessUnitKind> list = new List<ChessUnitKind>();
        if (MrJack_GameDefaultManager._chessTrans == null)
        {
            return list;
        }
        foreach (Transform t in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit unit = t.GetComponent<MrJack_ChessUnit>();
            if (unit == null || !IsCharacter(unit.chessUnitKind) || list.Contains(unit.chessUnitKind))
            {
                continue;
            }
            if (IsSeen(unit) != jackExposeFlag)
            {
                list.Add(unit.chessUnitKind);
            }
        }
        return list;
    }

    /// <summary>
    /// Shows whether Jack is seen on the suspect bar.
    /// </summary>
    public static void ChangeExposeFlag(bool exposeFlag)
    {
        MrJack_Map map = MrJack_GameDefaultManager.Instance._mapScript;
        if (map == null || map._left_bar == null)
        {
            return;
        }
        Image image = map._left_bar.Find("Suspect/ExposeStatus").GetComponent<Image>();
        image.sprite = exposeFlag ? map._img_exposeStatus1 : map._img_exposeStatus0;
    }

    public static void ShowGameEndWindow(bool isWin, string[] dealValues, EndMode endMode)
    {
        MrJack_SoundManager.instance.PlayExfSound(isWin ? MrJack_SoundType.game_win : MrJack_SoundType.game_lose);
        MrJack_UIEndGamePanel.Instance.ShowEndGamePanel(isWin, dealValues, endMode);
    }

    public static string ReturnChineseName(ChessUnitKind kind)
    {
        switch (kind)
        {
            case ChessUnitKind.Sherlock_Holmes: return "夏洛克·福尔摩斯";
            case ChessUnitKind.John_H_Watson: return "约翰·H.华生医生";
            case ChessUnitKind.Sergeant_Goodley: return "古德莱夫探长";
            case ChessUnitKind.John_Smith: return "约翰·史密斯";
            case ChessUnitKind.Inspector_Lestrade: return "莱斯特雷德探长";
            case ChessUnitKind.Miss_Stealthy: return "米兰尼亚小姐";
            case ChessUnitKind.Sir_William_Gull: return "威廉·格尔爵士";
            case ChessUnitKind.Jeremy_Bert: return "杰瑞米·伯特";
            case ChessUnitKind.Mrs_Hudson: return "哈德森太太";
            case ChessUnitKind.Professor_Moriarty: return "莫里亚蒂教授";
            default: return kind.ToString();
        }
    }
}
