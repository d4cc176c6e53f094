using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The route search of MrJack_HexAStar: the cells the piece can reach in one to _totalSteps steps
/// (Miss Stealthy one more), walking by GetNeighborList's rules. A piece may pass a cell another
/// character stands on but not stop there, but for the detective's route (detectiveForm), which stops
/// there to check that character. Each cell it can stop on is highlighted and kept in the step list
/// of its distance. A piece that is not a character goes to the free places of its kind.
/// </summary>
public partial class MrJack_HexAStar
{
    public void SearchRoute()
    {
        _firstSteps = new List<Transform>();
        _secondSteps = new List<Transform>();
        _thirdSteps = new List<Transform>();
        _fourthSteps = new List<Transform>();
        if (chess == null)
        {
            return;
        }
        MrJack_ChessUnit chessUnit = chess.GetComponent<MrJack_ChessUnit>();
        Transform start = chessUnit._standAtMapTransform;
        if (start == null)
        {
            return;
        }
        current_mapTrans = start;
        current_mapUnit = start.GetComponent<MrJack_MapUnit>();

        // A lamp, a manhole cover or a police board goes to any free place of its kind: an unlit
        // lamp holder, an open manhole, an exit whose board is empty.
        if (chessUnit.chessUnitKind < ChessUnitKind.Sherlock_Holmes || chessUnit.chessUnitKind > ChessUnitKind.Jeremy_Bert)
        {
            foreach (Transform cell in map_trans)
            {
                MrJack_MapUnit unit = cell.GetComponent<MrJack_MapUnit>();
                GameObject put = unit._putOnObject;
                bool free = unit.mapUnitKind == MapUnitKind.PoliceBoardHolder
                    ? put != null && put.GetComponent<MrJack_ChessUnit>().chessUnitKind == ChessUnitKind.PoliceBoardEmpty
                    : put == null;
                if (free && unit.mapUnitKind == ThingPlace(chessUnit.chessUnitKind))
                {
                    _firstSteps.Add(cell);
                    HighlightImage(cell, unit);
                }
            }
            return;
        }

        int maxSteps = MrJack_GameDefaultManager.Instance._totalSteps;
        if (chessUnit.chessUnitKind == ChessUnitKind.Miss_Stealthy)
        {
            maxSteps++;
        }
        List<Transform>[] stepLists = { _firstSteps, _secondSteps, _thirdSteps, _fourthSteps };

        HashSet<Transform> visited = new HashSet<Transform> { start };
        List<Transform> layer = new List<Transform> { start };
        for (int step = 0; step < maxSteps && step < stepLists.Length && layer.Count > 0; step++)
        {
            List<Transform> next = new List<Transform>();
            foreach (Transform cell in layer)
            {
                foreach (Transform neighbor in GetNeighborList(cell.GetComponent<MrJack_MapUnit>()))
                {
                    if (neighbor == null || !visited.Add(neighbor))
                    {
                        continue;
                    }
                    next.Add(neighbor);
                    MrJack_MapUnit unit = neighbor.GetComponent<MrJack_MapUnit>();
                    if (unit._standOnRole == null || unit._standOnRole == chess || routeForm == RouteForm.detectiveForm)
                    {
                        stepLists[step].Add(neighbor);
                        HighlightImage(neighbor, unit);
                    }
                }
            }
            layer = next;
        }
        chessUnit._canMoveOn = true;
    }

    static MapUnitKind ThingPlace(ChessUnitKind kind)
    {
        if (kind >= ChessUnitKind.Lamp_1 && kind <= ChessUnitKind.Lamp_6)
        {
            return MapUnitKind.LightHolder;
        }
        if (kind >= ChessUnitKind.ManholeCover_1 && kind <= ChessUnitKind.ManholeCover_2)
        {
            return MapUnitKind.Well;
        }
        return MapUnitKind.PoliceBoardHolder;
    }
}
