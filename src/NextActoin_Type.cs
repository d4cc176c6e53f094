/// <summary>
/// The game step Art_AnimManager holds back until the running animation ends.
/// </summary>
public enum NextActoin_Type
{
	NONE,
	HIT_CARD,		// 轮到玩家出牌
	BID_PRICE,		// 轮到玩家竞价
	HANDOUT_CARD,	// 新市场发牌
	GAMEOVER,		// 游戏结束
}
