using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tile kinds of the game: how many of each kind there are and their marker positions.
/// </summary>
public class CCS_TileInfoMgr
{
}
