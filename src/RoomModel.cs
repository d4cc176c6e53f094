/*
 * Plain data holder for a room's fields, with no logic.
 */
using UnityEngine;

public class RoomModel
{
    public string gameid;
    public int gametype;
    public int roomtime;
    public int nownum;
    public int roomid;
    public string roomtitle;
    public int issystem;
    public int roomstatus;
}
