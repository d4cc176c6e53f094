/*
 * Plain record of one player's state in the room, including ready, offline, speaking and VIP
 * flags; title starts empty and voiceMemberID starts at -1.
 */
using System.Collections.Generic;

/// <summary>
/// 房间内的玩家数据
/// </summary>
public class Cita_RoomMemberData
{
    public string nickName;

    public int userid;

    public string iconUrl;
    public List<string> skinUrlList;
    public int seatNum;

    public int level;

    public bool readyStatus;
    public bool offLine;
    public bool speakStatus;
    public bool isvip;
    public Cita_UserGameData userGameData;

    public string title = "";

    public int voiceMemberID = -1;

}
