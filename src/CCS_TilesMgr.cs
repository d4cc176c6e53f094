using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board (TileRoot): placed tiles, the free cells beside them, the tile drawn this round, the
/// markers and the round flow.
/// </summary>
public class CCS_TilesMgr : MonoBehaviour
{
}
