/// <summary>
/// Art game constants: the auction ways (the server's auctionWay, the same numbers as Art_BidType)
/// and the number of one type's cards that ends a market.
/// </summary>
public class CommonConst
{
	// 拍卖方式
	public enum BidliandType
	{
		PUBLIC = Art_BidType.BID_TYPE_PRICE_PUBLIC,		// 公开竞拍
		BLIND = Art_BidType.BID_TYPE_PRICE_DARK,		// 暗标
		PRIVATE = Art_BidType.BID_TYPE_PRICE_FIXED,		// 定价拍卖
		UNION = Art_BidType.BID_TYPE_PRICE_UNION,		// 联合拍卖
	}

	// 同一类型卡牌在一个市场里最多打出的张数
	public enum CardNumType
	{
		MAX = 5,
	}
}
