/*
 * Plain data classes for a card game: a recovery snapshot, a server-sent game state, a per-player
 * action message, a bidding record, a game-over record and a card catalogue. None has behaviour
 * beyond field setup and one constructor, so other code fills and reads them. Four classes carry
 * [Serializable]; Stockpile_GameDataBean and Stockpile_Datas do not. Every card list uses
 * Stockpile_CardBean, and ids repeat across card kinds, so a card is told apart by its type and id
 * together. The catalogue builds new lists per instance: six company cards (type 4, ids 1 to 6),
 * six forecast cards (type 5, ids 1 to 6), twenty action cards (types 2 and 3, ids 61 to 80) and
 * sixty stockpile cards (type 1, ids 1 to 60, ten for each company 1 to 6).
 */
using System;
using System.Collections.Generic;

[Serializable]
//游戏恢复协议数据类
public class Stockpile_RecoverDataBean : AlvaraBaseRecoverBean
{
	/// <summary>
	/// Not set to -1 like the seat fields in the action and bidding classes, so a default of 0
	/// cannot be told apart from a real seat 0.
	/// </summary>
	public int startSeat;//游戏中开始的位置
	//展开的公司卡
	public List<Stockpile_CardBean> showCompanyCards = null;
	//展开的预言卡
	public List<Stockpile_CardBean> showForecastCards = null;
	//展开的行动卡
	public List<Stockpile_CardBean> showActionCards = null;
	//玩家恢复列表信息
	public List<Stockpile_PlayerBean> playersData = null;
	//保存每回合竞价信息的列表
	public List<Stockpile_biddingBean> biddingBeans = null;
	/// <summary>
	/// Same name and element type as the company value list in Stockpile_GameDataBean. Here it
	/// stays null until assigned, so indexing or adding to it first throws a
	/// NullReferenceException.
	/// </summary>
	public List<int> companyValue = null;
	/// <summary>
	/// Round and step both start at 0, because the constructor sets only biddingBeans.
	/// </summary>
	public int nowGameRound;//当前局数
	/// <summary>
	/// Has the same name as nowGameStep in Stockpile_PlayerActionBean, so a step read from an
	/// action message can be stored here unchanged.
	/// </summary>
	public int nowGameStep;//当前步骤
	
	/// <summary>
	/// Only biddingBeans is set up here. The card, player and company value lists stay null, so
	/// code that reads a snapshot must check them or assign them first.
	/// </summary>
	public Stockpile_RecoverDataBean(){
		// A new list is made for each snapshot, so two snapshots never share bidding records.
		biddingBeans = new List<Stockpile_biddingBean>();
		// Five separate records are added, not one record five times, so writing to
		// biddingBeans[2] leaves biddingBeans[3] unchanged. Each record starts with -1 in every
		// int field and an empty card list. With five entries, valid indexes are 0 to 4:
		// biddingBeans[4] works, while biddingBeans[5] throws ArgumentOutOfRangeException unless
		// more records are added first.
		biddingBeans.Add(new Stockpile_biddingBean());
		biddingBeans.Add(new Stockpile_biddingBean());
		biddingBeans.Add(new Stockpile_biddingBean());
		biddingBeans.Add(new Stockpile_biddingBean());
		biddingBeans.Add(new Stockpile_biddingBean());
	}
}

//游戏服务器发起的协议专用玩法数据类
public class Stockpile_GameDataBean{
	
	//公司卡牌
	public List<Stockpile_CardBean> companyCards = null;
	//预言卡牌
	public List<Stockpile_CardBean> forecastCards = null;
	//储备卡
	public List<Stockpile_CardBean> stockpileCards = null;
	//功能卡
	public List<Stockpile_CardBean> functionCards = null;

	/// <summary>
	/// Null by default, unlike the two fields below, so it must be assigned before any Add or
	/// index.
	/// </summary>
	public List<int> companyValue = null;//公司市值列表
	/// <summary>
	/// Starts as an empty list, so values can be added at once without creating the list first.
	/// </summary>
	public List<int> playerStockpileValue = new List<int>();//玩家储备能力值列表
	/// <summary>
	/// Defaults to 0 until the sender sets it.
	/// </summary>
	public int nowGameRound;//当前局数
	
	//股东数据字典
	public Dictionary<string,List<int>> shareHolderDic = new Dictionary<string, List<int>>();

}

//玩家行动——通用
[Serializable]
public class Stockpile_PlayerActionBean{
	/// <summary>
	/// The id, seat, card id and index fields in this class all start at -1. This keeps 0 free as a
	/// real account id, seat, card id or zero-based position.
	/// </summary>
	public int playerId = -1;//玩家账号id
	/// <summary>
	/// A default of -1 marks "no seat", while startSeat in the recovery data defaults to 0.
	/// </summary>
	public int playerSeat = -1;//玩家游戏位置
	/// <summary>
	/// Unlike the -1 fields, the step, round and bid amount start at 0.
	/// </summary>
	public int nowGameStep;//当前游戏步骤

	/// <summary>
	/// Holds the card's id, while backCardIndex holds its position in a list of action cards; the
	/// two differ. For example, in the catalogue's action list the card with id 65 is at position
	/// 4, because ids start at 61 and positions start at 0.
	/// </summary>
	public int backCardId = -1;//暗置卡编号
	/// <summary>
	/// Separate from backCardId, so one message can carry both a face-down and a face-up card; each
	/// stays -1 until set.
	/// </summary>
	public int fontCardId = -1;//明置卡编号

	/// <summary>
	/// A zero-based list position, so -1 can never match a real entry.
	/// </summary>
	public int backCardIndex = -1;//暗置卡在行动卡牌中的位置
	/// <summary>
	/// Set on its own, apart from fontCardId. Nothing here checks that the card at this position
	/// has that id.
	/// </summary>
	public int fontCardIndex = -1;//明置卡在行动卡牌中的位置

	//上一局满足条件可使用的预言行动卡列表
	public List<Stockpile_CardBean> actionCards = new List<Stockpile_CardBean>();
	//进入储备堆的卡牌
	public List<Stockpile_CardBean> stockpileCards = new List<Stockpile_CardBean>();

	/// <summary>
	/// Defaults to false.
	/// </summary>
	public bool isrobot;//是否托管玩家

	/// <summary>
	/// Stays -1 until a slot is set, since 0 is a valid slot number.
	/// </summary>
	public int biddingIndex = -1;//竞价位置编号

	/// <summary>
	/// Starts at 0, while biddingMoney in Stockpile_biddingBean starts at -1. A 0 here therefore
	/// cannot by itself tell an unset bid from a bid of zero.
	/// </summary>
	public int biddingMoney;//竞价的钱

	/// <summary>
	/// Holds company numbers; in the catalogue they run from 1 to 6, the same values as the company
	/// field on company and stockpile cards. Nothing here stops a company from appearing twice, or
	/// in both this list and the one below.
	/// </summary>
	public List<int> stockpileUpCompany = new List<int>();//储备堆牌可使公司市值上涨的公司列表

	/// <summary>
	/// Filled on its own, apart from the list above, and starts empty rather than null.
	/// </summary>
	public List<int> stockpileDownCompany = new List<int>();//储备堆牌可使公司市值下跌的公司列表

	/// <summary>
	/// Defaults to 0; same name as the round counters in the recovery and game data classes.
	/// </summary>
	public int nowGameRound;//当前局数
	
}
//记录竞价信息Bean
[Serializable]
public class Stockpile_biddingBean{
	/// <summary>
	/// Every int field starts at -1, including biddingMoney. So a record made by the recovery
	/// constructor reads as empty until a bid is written into it.
	/// </summary>
	public int playerId = -1;
	/// <summary>
	/// As with playerId, -1 means no seat has been recorded yet.
	/// </summary>
	public int playerSeat = -1;
	/// <summary>
	/// -1 until set; the record's place in the recovery list is separate from this stored value.
	/// </summary>
	public int biddingIndex = -1;
	/// <summary>
	/// Starts at -1 rather than 0, so a bid of zero can be told apart from a slot with no bid.
	/// </summary>
	public int biddingMoney = -1;
	/// <summary>
	/// Each record gets its own empty list rather than null, so the five prefilled records can be
	/// looped over and added to without a null check.
	/// </summary>
	public List<Stockpile_CardBean> biddingCards = new List<Stockpile_CardBean>();
}

//游戏结束数据
[Serializable]
public class Stockpile_GameOverBean : AlvaraBaseGameOverBean{
	//玩家牌数据：根据玩家confirm记录，玩家决策数量大于1的都记录
	public List<Stockpile_PlayerBean> players;
}

//卡牌数据
public class Stockpile_Datas{
		//公司卡的list
		public List<Stockpile_CardBean> cardsCompany = new List<Stockpile_CardBean>() { new Stockpile_CardBean{id = 1,type = 4,company =1,payNum = 0,up_down = 0},
																                        new Stockpile_CardBean{id = 2,type = 4,company =2,payNum = 0,up_down = 0},
																                        new Stockpile_CardBean{id = 3,type = 4,company =3,payNum = 0,up_down = 0},
																                        new Stockpile_CardBean{id = 4,type = 4,company =4,payNum = 0,up_down = 0},
																                        new Stockpile_CardBean{id = 5,type = 4,company =5,payNum = 0,up_down = 0},
																                        new Stockpile_CardBean{id = 6,type = 4,company =6,payNum = 0,up_down = 0}
                                                                                     };

		//预言卡的list
		public List<Stockpile_CardBean> cardsForecast = new List<Stockpile_CardBean>() { new Stockpile_CardBean{id = 1,type = 5,company = 0,payNum = 0,up_down = 0,forecastType = 1},
                                                                                    new Stockpile_CardBean{id = 2,type = 5,company = 0,payNum = 0,up_down = 0,forecastType = 2},
																                    new Stockpile_CardBean{id = 3,type = 5,company = 0,payNum = 0,up_down = 0,forecastType = 3},
																                    new Stockpile_CardBean{id = 4,type = 5,company = 0,payNum = 0,up_down = 0,forecastType =4},
																                    new Stockpile_CardBean{id = 5,type = 5,company = 0,payNum = 0,up_down =0,forecastType = 5},
																                    new Stockpile_CardBean{id = 6,type = 5,company = 0,payNum = 0,up_down = 0,forecastType = 6}
			                                                                    };

		//行动卡的List
		public List<Stockpile_CardBean> cardsAction = new List<Stockpile_CardBean>() {
				                                                                     new Stockpile_CardBean{id = 61,type = 2,company = 0,payNum = 1,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 62,type = 2,company = 0,payNum = 1,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 63,type = 2,company = 0,payNum = 1,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 64,type = 2,company = 0,payNum = 1,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 65,type = 2,company = 0,payNum = 2,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 66,type = 2,company = 0,payNum = 2,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 67,type = 2,company = 0,payNum = 2,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 68,type = 2,company = 0,payNum = 2,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 69,type = 2,company = 0,payNum = 3,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 70,type = 2,company = 0,payNum = 3,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 71,type = 2,company = 0,payNum = 3,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 72,type = 2,company = 0,payNum = 3,up_down = 0},
				                                                                     new Stockpile_CardBean{id = 73,type = 3,company = 0,payNum = 0,up_down = 1},
				                                                                     new Stockpile_CardBean{id = 74,type = 3,company = 0,payNum = 0,up_down = 1},
				                                                                     new Stockpile_CardBean{id = 75,type = 3,company = 0,payNum = 0,up_down = 1},
				                                                                     new Stockpile_CardBean{id = 76,type = 3,company = 0,payNum = 0,up_down = 1},
			                                                                         new Stockpile_CardBean{id = 77,type = 3,company = 0,payNum = 0,up_down = 2},
				                                                                     new Stockpile_CardBean{id = 78,type = 3,company = 0,payNum = 0,up_down = 2},
				                                                                     new Stockpile_CardBean{id = 79,type = 3,company = 0,payNum = 0,up_down = 2},
				                                                                     new Stockpile_CardBean{id = 80,type = 3,company = 0,payNum = 0,up_down = 2}
			                                                                     };

		//储备堆卡牌List
		public List<Stockpile_CardBean> cardsStockpile = new List<Stockpile_CardBean>() {new Stockpile_CardBean{id = 1,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 2,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 3,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 4,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 5,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 6,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 7,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 8,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 9,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 10,type = 1,company = 1,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 11,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 12,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 13,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 14,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 15,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 16,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 17,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 18,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 19,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 20,type = 1,company = 2,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 21,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 22,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 23,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 24,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 25,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 26,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 27,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 28,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 29,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 30,type = 1,company = 3,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 31,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 32,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 33,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 34,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 35,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 36,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 37,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 38,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 39,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 40,type = 1,company = 4,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 41,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 42,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 43,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 44,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 45,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 46,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 47,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 48,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 49,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 50,type = 1,company = 5,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 51,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 52,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 53,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 54,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 55,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 56,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 57,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 58,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 59,type = 1,company = 6,payNum = 0,up_down = 0},
			                                                                                  new Stockpile_CardBean{id = 60,type = 1,company = 6,payNum = 0,up_down = 0}
			                                                                        };

}
