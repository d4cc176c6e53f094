/*
 * Holds one player's seat, profile and end-of-game results, filled in by two separate calls.
 */
using System.Collections.Generic;

public class AlvaraBasePlayerBean
{
    public int playerId;
    public string nickname;
    public string iconUrl;
    public int seatNum;
    public bool isrobot;
    public bool offLine;
    public bool isVip;
    public List<string> skinUrlList = new List<string>();

    public int standings;
    public int exp;
    public int gold;
    public int iswin;
    public bool isescape;
    public int sortnum;
    public bool hasFinishLastTurn;
    public int noActionCount;

    public void RefreshBaseInfo(AlvaraBasePlayerBean bean)
    {
        playerId = bean.playerId;
        nickname = bean.nickname;
        iconUrl = bean.iconUrl;
        isVip = bean.isVip;
        seatNum = bean.seatNum;
        isrobot = bean.isrobot;
        offLine = bean.offLine;
        // The list is shared by reference, so later changes to the list show through both beans.
        skinUrlList = bean.skinUrlList;
    }

    /// <summary>
    /// Copies only the result fields; sortnum, hasFinishLastTurn and noActionCount keep their
    /// current values.
    /// </summary>
    public void SetAddInfo(AlvaraJavaGameOverPlayerBean bean)
    {
        this.standings = bean.standings;
        this.exp = bean.exp;
        this.gold = bean.gold;
        this.iswin = bean.iswin;
        this.isescape = bean.isescape;
    }
}
