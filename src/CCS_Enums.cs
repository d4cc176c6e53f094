using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marker colours. A player's colour is their seat index (CCS_Data), and colours 0..4 index the
/// score tallies; None (5) is no marker.
/// </summary>
public enum CCS_FlagColor
{
    Red = 0,
    Blue = 1,
    Yellow = 2,
    Green = 3,
    Purple = 4,
    None = 5,
}

/// <summary>
/// What a marker position lies on; the numbers are FlagPosInfo.type (CCS_GainScoreDlg's score
/// texts: 1 寺庙, 2 土地, 3 道路, 4 城堡).
/// </summary>
public enum CCS_FlagPosType
{
    Temple = 1,
    Grass = 2,
    Road = 3,
    City = 4,
}

/// <summary>
/// CCS_FlagData.scoreStatus values.
/// </summary>
public static class CCS_ScoreStatus
{
    public const int None = 0;
    public const int Complete = 1;
    public const int UnComplete = 2;
}

/// <summary>
/// CCS_Data.gameMode: 0 the 24-kind tile set, 1 the 36-kind one.
/// </summary>
public enum CCS_gameMode
{
    TwentyFour = 0,
    ThirtySix = 1,
}

public static class CCS_Util
{
    /// <summary>
    /// Background music tracks of CCS_AudioManager.
    /// </summary>
    public enum BgAudioType
    {
        unknow,
        hall,
        game,
    }
}

/// <summary>
/// One marker position of a tile kind: its feature type (CCS_FlagPosType, 5 a position that takes
/// no border), the sub-edges it touches (edge * 3 + 0..2), and the position of the marker on the
/// tile in hundredths of a unit. sequence is its index in CCS_TileInfoMgr.flagPosInfoList.
/// </summary>
public class FlagPosInfo
{
    public int sequence;
    public int tileID;
    public int type;
    public List<int> subEdgeList = new List<int>();
    public List<int> grassEdgeTypeList = new List<int>();
    public List<int> cityOwnGrassSubEdgeList = new List<int>();
    public Vector2 pos;
}
