using System.Collections.Generic;

public enum RunMode
{
	Network,
	Free,
	Tutorial,
    Self,
    None,
    Online,
    Watch,
    Replay,
    Single,
    AI,
    Good,
    Test,
    Human2machine = Single,   // Uno's cards and colour dialog name the game against the computer so; the controller and the hall call it Single
}

public class CCS_TileFlagData
{
    public CCS_TileController tc;
    public FlagPosInfo flagPosInfo;
}

/// <summary>
/// Starts with no score, Red colour and an empty tile list, so callers can add tiles without a null
/// check.
/// </summary>
public class CCS_FlagData
{
	public CCS_FlagData()
	{
        score = 0;
        scoreStatus = 0;
        flagColor = CCS_FlagColor.Red;
        tileList = new List<CCS_TileController>();
    }
    public CCS_FlagColor flagColor;
    public CCS_TileFlagData tileFlagData;
    public List<CCS_TileController> tileList;
    public int score;
    public int scoreStatus;
}

/// <summary>
/// One recorded tile placement: who placed which tile, at which grid cell, facing which direction,
/// in what order.
/// </summary>
public class CCS_RecordData
{
    public int userid;
    public int tileID;
    public int indexX;
    public int indexY;
    public int direct;
    public int seq;
}
