/// <summary>
/// 房间内玩家的游戏数据
/// </summary>
public class Cita_UserGameData
{
    public int gameid = 0;
    public int userid = 0;
    public string gamename;
    public string gameiconurl;
    public int score = 0;
    public int exp = 0;
    public int level = 0;
    public int totalbout = 0;
    public int winbout = 0;
    public int losebout = 0;
    public int escapebout = 0;
    public int standings = 0;
    public bool unlocked = false;
}
