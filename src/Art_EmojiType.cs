/// <summary>
/// The reaction emojis Art_PanelEmoji shows after a sale (in its sprite order).
/// </summary>
public enum Art_EmojiType
{
	SELL_SUCCESS,	// 卖出
	BUY_SUCCESS,	// 买到
	CARD_UNION,		// 联合拍卖
	BUY_FAIL,		// 没买到
}
