/*
 * Plain data classes that describe a game: card decks, noble, city and skill cards, rules per
 * player count, stone counts, players, rooms, a player's choice, and sync and game-over snapshots.
 * Most carry [System.Serializable] so Unity's serializer can handle them; ReceiveMessageBean and
 * SurrenderBean do not. The data nests by value: GameData holds CardsData and GameRulesData, and
 * SynData bundles a GameData with a PlayerData list and a PlayerBean.
 */
using System.Collections.Generic;

namespace Stones {

	/// <summary>
	/// Full game setup: the decks, face-up cards, chip pool, and noble, city and skill lists.
	/// </summary>
	[System.Serializable]
	public class GameData {
		public CardsData cardList;
		public List<NobleCardBean> nobleList;
		public GameRulesData gameRule;
		public List<CardBean> frontCard;
		public StonesBean chips;
		public List<CityCardBean> cityList;
		public List<SkillCardBean> skillList;
	}

	/// <summary>
	/// Cards grouped by level, each of the three levels having a second, separate East list.
	/// </summary>
	[System.Serializable]
	public class CardsData {
		public List<CardBean> levelOne;
		public List<CardBean> levelTwo;
		public List<CardBean> levelThree;
		public List<CardBean> levelOneEast;
		public List<CardBean> levelTwoEast;
		public List<CardBean> levelThreeEast;
	}

	[System.Serializable]
	public class GameRulesData {
		/// <summary>
		/// One rule entry for each of the player2, player3 and player4 setups.
		/// </summary>
		public GameRuleItem player2;
		public GameRuleItem player3;
		public GameRuleItem player4;
	}

    /// <summary>
    /// Has no Serializable attribute, unlike most classes here; fromserver is false unless it is
    /// set.
    /// </summary>
    public class ReceiveMessageBean
    {
        public ReceiveMessageType code;
        public string body;
        public bool fromserver = false;
        public long timestamp;
    }

	[System.Serializable]
	public class NobleCardBean
	{
		public int id;
		public int score;
		public int white;
		public int blue;
		public int brown;
		public int red;
		public int green;
		public int userid;
	}

	[System.Serializable]
	public class CityCardBean
	{
		public int id;
		public int score;
		public int white;
		public int blue;
		public int brown;
		public int red;
		public int green;
		public int any;
		public int group;
	}

	[System.Serializable]
	public class SkillCardBean
	{
		public int id;
		public int score;
		public int white;
		public int blue;
		public int brown;
		public int red;
		public int green;
        public string name;
	}

	[System.Serializable]
	public class CardBean
	{
		public int id;
		public int level;
		public int score;
		public int fcolor;
		public int white;
		public int blue;
		public int brown;
		public int red;
		public int green;
		public bool isspecial;
		public int special;
		public int gold;
		public int rcolor;
		public int fnum;
        /// <summary>
        /// Starts as an empty list, so it is not null unless something replaces it.
        /// </summary>
        public List<int> fortresses = new List<int>();

		/// <summary>
		/// Sums only the five colour costs and leaves out gold, e.g. white 2, blue 1, red 3 gives
		/// 6.
		/// </summary>
		public int stonesNeed(){
			return white + blue + green + red + brown;
		}
	}

	[System.Serializable]
	public class StonesBean
	{
		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;
		public int gold;

		/// <summary>
		/// Unlike CardBean.stonesNeed, this count includes gold, e.g. white 1, blue 1, red 2, gold
		/// 1 gives 5.
		/// </summary>
		public int allStoneNum()
		{
			return white+blue+green+red+brown+gold;
		}
	}

	[System.Serializable]
	public class UserBean {
		public int userid;
		public string nickname;
		public string iconurl;
		public bool isvip;
	}


	/// <summary>
	/// Adds seat, online and ready state, owned cards, stones, nobles and cities to the user fields
	/// it inherits.
	/// </summary>
	[System.Serializable]
	public class PlayerBean : UserBean
	{
		public int seatnum;
		public bool isonline;
		public bool isready;
		public int score;
		public List<CardBean> whiteCards;
		public List<CardBean> blueCards;
		public List<CardBean> greenCards;
		public List<CardBean> redCards;
		public List<CardBean> brownCards;
		public StonesBean stones;
		public List<CardBean> wanteds;
		public List<NobleCardBean> nobles;

		public int exp;
		public int gold;
		public int standings;
		public List<CityCardBean> citys;
		public bool isGetCityCard;
		public List<CardBean> goldCards;

        /// <summary>
        /// Counts only the five colour lists, not wanteds or goldCards; all five must be non-null,
        /// since unlike PlayerData's lists they have no initializer.
        /// </summary>
        public int allCardNum(){
            int num = whiteCards.Count + blueCards.Count + greenCards.Count + redCards.Count + brownCards.Count;

            return num;
        }
		/// <summary>
		/// Starts at 3 for each new PlayerBean.
		/// </summary>
		public int fortressNum = 3;
        public List<int> playerSkillList = new List<int>();
        public List<NobleCardBean> orderNoble = new List<NobleCardBean>();
	}

	[System.Serializable]
	public class GameRuleItem{
		public int num;
		public int noble;
		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;
		public int gold;
	}

	[System.Serializable]
	public class RoomBean{
		public int roomid;
		public string title;
		public int nownum;
		public int maxnum;
		public int timeout;
		public int status;
		public string chatid;
		public string host;
		public int port;
		public string domain;
	}

	[System.Serializable]
	public class ChooseResult
	{
		public int userid;
		public int action;
		public int cardid;
		public int id;
		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;
		public int gold;
        public bool isrobot;
        public int removefortressid;
        public int cardIndex_fortress;
        public int reject;
        public int ccolor;
        public string level;
        public bool free;
	}
			
	[System.Serializable]
	public class SynData
	{
		public GameData game;
		public List<PlayerData> players;
		public PlayerBean player;
		public int timeout;
		public int action;
		public int firstseat;
		public int userid;
		public string msg;
        /// <summary>
        /// Defaults to -1, so it only holds a card index when one is set.
        /// </summary>
        public int newFillCardIndex = -1;
	}
				
	[System.Serializable]
	public class PlayerData
	{
		public int userid;
		public int seatnum;
		public int score;
		public int fortresses;
		/// <summary>
		/// Every list and the chips object start empty rather than null, so counts and loops work
		/// before any data is filled in.
		/// </summary>
		public List<CardBean> white = new List<CardBean>();
		public List<CardBean> blue = new List<CardBean>();
		public List<CardBean> green = new List<CardBean>();
		public List<CardBean> red = new List<CardBean>();
		public List<CardBean> brown = new List<CardBean>();
		public List<NobleCardBean> nobleList = new List<NobleCardBean>();
		public StonesBean chips = new StonesBean();
		public List<CardBean> book = new List<CardBean>();
		public List<CityCardBean> cityList = new List<CityCardBean>();
		public List<int> skillList = new List<int>();
		public List<NobleCardBean> bookNoble = new List<NobleCardBean>();
        public List<CardBean> goldGroup = new List<CardBean>();
	}

	[System.Serializable]
	public class GameOverData {
		public int surrenderPlayerId;
		public List<PlayerBean> playerlist;
		public int gamecosttime;
		public int countor;
	}

	public class SurrenderBean
	{
		public int playerId;
		public int leftTime;
	}
}
