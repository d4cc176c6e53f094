/// <summary>
/// Sound effect names shared by the games' audio managers (Carcassonne's CCS_AudioManager and
/// Manila's AudioManager_Manila map each one to a clip).
/// </summary>
public enum AudioType
{
	btn_click,      //按钮点击
	put_tile,       //放置方块音效
	put_flag,       //放置旗帜音效
	game_lose,
	game_win,
	game_start,
	your_round,
	count_down,
	settle_account,
}
