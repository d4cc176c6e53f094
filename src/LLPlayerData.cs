/*
 * Holds one player's state for a round: user ID, seat, score, status flags and remaining hand
 * cards.
 */
using System.Collections.Generic;

public class LLPlayerData
{
    //玩家的ID号 UserID
    public int userid;

    //玩家的座位号
    public int seatnum;

    //玩家分数
    public int playerscore;

    //玩家是否牌已出完
    public int playerisout;

    public int playeriswudi;

    //玩家手中剩余手牌
    public List<int> playerhandcard;

    public LLPlayerData()
    {
        // -1 marks no user assigned.
        userid = -1;
        seatnum = 0;
        playerscore = 0;
        playerisout = 0;
        playerhandcard = new List<int> { };
    }
} //end of LLPlayerData
