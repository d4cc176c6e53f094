/*
 * Plain data classes and constant codes for an auction card game. They cover per-player state,
 * hand setup, game-over results, per-artwork ranking and a snapshot for recovering a game, plus
 * integer codes for bid, buyer and seller types and JSON key names. Only Art_PlayerInfo has
 * behaviour: it resets its per-buyer purchase counts. Seller codes 0 to 4 match the type field of
 * the card table in Art_CardHelper.
 */
using System.Collections.Generic;
using UnityEngine;

public class Art_PlayerInfo
{
	public string avatarUrl;
	public string skinUrl;
	public string nickname;
	public int seatnum;
	public int playerId;
	public int money;//当前真实资金
	public int symbol;
	public bool isGiveUp;
	public bool isVip;

	public List<int> handCard = new List<int> ();
	public List<int> tableCard = new List<int> ();

	/// <summary>
	/// Maps a buyer slot to the number of artworks bought. InitBuyCardNumData fills keys 0 to 4,
	/// while Art_BuyerType codes start at 1.
	/// </summary>
	public Dictionary<int, int> buyCardNum = new Dictionary<int, int> ();

	// 初始化每个玩家购买作品的数量Map
	public void InitBuyCardNumData ()
	{
		// Clearing first lets the method be called again, since the Add calls below would
		// otherwise throw on keys that already exist.
		if (buyCardNum != null || buyCardNum.Count > 0) {
			buyCardNum.Clear ();
		}
		// 牛皮大王
		buyCardNum.Add (0, 0);
		// 盘中孙子
		buyCardNum.Add (1, 0);
		// 煤炉师父
		buyCardNum.Add (2, 0);
		// 阿姨
		buyCardNum.Add (3, 0);
		// 金主
		buyCardNum.Add (4, 0);
	}
}
// main 发给客户端初始化手牌
public class SeasonAddHandCard
{
	public int playerId;
	public List<int> handCard;
}
// 游戏结束流拍玩家信息
public class GameOverPlayerInfo
{
	public int score;
	public int addGold;
	public int addStanding;
	public int addExp;
	public int playerId;
	public string avatarUrl;
	public string nickname;
}
// 单个艺术品加价信息
public class TableCardInfo
{
	// 艺术品名次
	public int ranking;
	// 艺术品历史价格
	public int historyPrice;
	// 艺术品成交次数
	public int num;
	// 艺术品成交者
	public List<int> currentArts = new List<int> ();

}
// 游戏恢复需要的数据结构
public class GameRecoverData
{
	public int currentPlayerId;
	public int[] currentCardNo;
	public List<Art_PlayerInfo> players;
	public List<TableCardInfo> artRanking;
	public bool isUnion;
	public int currentAuctionWay;
	public int currentPrice;
	public int currentAuctionSeason;
	public int playerId;
	public int timeLeft;
	public Dictionary<string, int> biddingMap;
	public int unionInitiator;
	public int auctionInitiator;
	public bool isMovie;
}

// 艺术品类型
public class Art_BidType
{

	// 价高者得
	public const int BID_TYPE_PRICE_PUBLIC = 1;

	// 先报价者得
	public const int BID_TYPE_ROUND_ONE = 2;

	// 暗拍
	public const int BID_TYPE_PRICE_DARK = 3;

	/// <summary>
	/// Codes 1 to 5 are the values used as bidType in the card table of Art_CardHelper. FIXED_PRICE
	/// (6) does not appear there.
	/// </summary>
	public const int BID_TYPE_PRICE_FIXED = 4;

	// 联合拍
	public const int BID_TYPE_PRICE_UNION = 5;

	// 定价
	public const int FIXED_PRICE = 6;
}

// 购买者类型
public class Art_BuyerType
{
	/// <summary>
	/// Codes 1 to 5 name the buyer types, and 6 is an extra type.
	/// </summary>
	public const int BUYER_TYPE_LEATHER = 1;//牛皮大王
	public const int BUYER_TYPE_DISH= 2;//盘中孙子
	public const int BUYER_TYPE_COAL= 3;//煤炉师傅
	public const int BUYER_TYPE_AUNTY= 4;//阿姨
	public const int BUYER_TYPE_GOLD= 5;//金主

	/// <summary>
	/// 城市新贵
	/// </summary>
	public const int BUYER_TYPE_CITY = 6;//城市新贵
}

// 卖家类型
public class Art_SellerType
{
	// 紫
	public const int SELLER_TYPE_PURPLE = 0;
	// 蓝
	public const int SELLER_TYPE_BLUE = 1;
	// 白色
	public const int SELLER_TYPE_WHITE = 2;
	// 黄
	public const int SELLER_TYPE_YELLOW = 3;
	// 绿
	public const int SELLER_TYPE_GREEN = 4;
}

// Json地址key
public class Art_BodyData
{
	/// <summary>
	/// Each constant's value is spelled exactly like its own name, so the key in a message is the
	/// field name as written here.
	/// </summary>
	public const string code = "code";
	public const string body = "body";
	public const string playerId = "playerId";
	public const string fromserver = "fromserver";
	public const string cardNo = "cardNo";
	public const string price = "price";
	public const string bidModel = "bidModel";
	public const string auctionType = "auctionType";
	public const string nextPlayerId = "nextPlayerId";
	public const string auctionPrice = "auctionPrice";
	public const string auctionWay = "auctionWay";
	public const string lastPrice = "lastPrice";
	public const string season = "season";
	public const string currentArtRankingInfo = "currentArtRankingInfo";
	public const string initHand = "initHand";
	public const string unionCardNo = "unionCardNo";
	public const string auctionCard = "auctionCard";
	// 参与拍卖的玩家ID
	public const string auctionPlayerId = "auctionPlayerId";
	// 成为发起联合的玩家ID
	public const string unionPlayerId = "unionPlayerId";
	public const string isGiveUp = "isGiveUp";
	// 当前最大加价Map
	public const string biddingMap = "biddingMap";
	public const string playerInfo = "playerInfo";
	public const string artRankingInfo = "artRankingInfo";
	public const string supplement = "supplement";
	public const string card = "card";
	public const string playerlist = "playerlist";
}
