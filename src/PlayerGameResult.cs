/// <summary>
/// One player's line in the game over dialog (CommonFunc.ShowGameOverDlg), built by each game from
/// its own result data or read from the server's result list.
/// </summary>
public class PlayerGameResult
{
	public int userid;          //用户id
	public string nickname;     //昵称
	public string avatarUrl;    //头像URL
	public int score;           //游戏中的得分
	public int sortnum;         //排名数
	public int iswin;           //0输 1赢 2平
	public int addGold;         //返利值
	public int addStanding;     //所增加的排位分
	public int addExp;          //所增加的经验值
}
