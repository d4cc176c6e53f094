/*
 * Plain data holders for the Catan game: classes with public fields and no behavior, used to carry
 * messages, the hex map, players, cards, buildings, turn actions, surrender, game-state recovery
 * and game-over results. Bigger types nest the smaller ones. MapBean and RecoverBean hold lists of
 * PiceBean, RecoverBean holds PlayerBean entries, PlayerBean holds CardBean entries, and
 * GameOverBean holds GameOverPlayerBean entries.
 */
namespace CatanIsland
{
    public class MessageBean
    {
        public int code;
        public string body;
        public bool fromserver;
        public long timestamp;
    }

    //地图类
    public class MapBean
    {
        /// <summary>
        /// One PiceBean per hex tile, carrying the tile's index, its resource and the dice number
        /// attached to it.
        /// </summary>
        public System.Collections.Generic.List<PiceBean> resourceAndIndex;
    }

    //地图块
    public class PiceBean
    {
        public int hexagonIndex;
        public int hexagonResource;
        public int diceResourceNum;
    }

    //玩家类
    public class PlayerBean
    {
        public bool isvip;
        public bool isonline;
        public int playerId;
        public string nickname;
        public string iconurl;
        public int seatNum;
        public System.Collections.Generic.List<string> skinUrlList;/*玩家皮肤*/
        public int score;						    // 玩家分数
        public int roadLength;                         //道路长度
        public int usedKnight;                             //使用过的骑士卡数量
        /// <summary>
        /// The road, village, cities and reachPorts lists hold integer positions or ids for the
        /// board. The code here does not define how those integers map to the board.
        /// </summary>
        public System.Collections.Generic.List<int> road;         //玩家道路数组
        public System.Collections.Generic.List<int> resource;      //玩家资源
        public System.Collections.Generic.List<CardBean> cards;     //玩家卡
        public System.Collections.Generic.List<int> village;      //玩家村庄
        public System.Collections.Generic.List<int> cities;         //玩家城市
        public System.Collections.Generic.List<int> reachPorts;     //舰队覆盖的所有港口
    }

    //卡类
    public class CardBean
    {
        public int cardType;
        public bool canUse;

    }

    //建物
    public class BuildBean
    {
        public int level;
        /// <summary>
        /// Starts at -1 so that a building not yet placed cannot be confused with location 0.
        /// </summary>
        public int location = -1;
    }

    //服务器玩家行为类
    public class ServerPlayerActionBean
    {
        public int nextPlayerId;
        public int nextSeatNum;
        public int actionType;
        public int leftTime;
    }

    /// <summary>
    /// Fields for every kind of player action sit in one type. Only the fields that match
    /// actionType are meaningful for a given action.
    /// </summary>
    public class PlayerActionBean
    {
        public bool hasPost;
        public bool isRobot;
        public int playerId;
        public int seatNum;
        public int actionType;
        public System.Collections.Generic.List<int> dices;
        public int position;
        public int robPlayerId;
        public int robPlayerSeat;
        public System.Collections.Generic.List<int> castoff;
        public System.Collections.Generic.List<int> resource;
        public int cardIndex;
    }

    //认输类
    public class SurrenderBean
    {
        public int playerId;
        public int leftTime;
    }

    public class RecoverBean
    {
        public int playerId;
        public int seatNum;
        public int currentPlayerId;
        public int currentSeatNum;
        public int actionType;
        public int currentCardNo;
        public int leftTime;
        public int robberStay;
        public int roadCardNum;                                                        //抽卡数
        /// <summary>
        /// The -1 defaults stand for "no holder yet", because 0 is a valid seat number.
        /// </summary>
        public int longestRoadSeatNum = -1;                                            //最长道路座位号
        public int mostRiderSeatNum = -1;                                              //最大骑士座位号
        /// <summary>
        /// Carries the full map and every player's table so that a reconnecting client can rebuild
        /// the board and each hand.
        /// </summary>
        public System.Collections.Generic.List<PiceBean> hexagonInfo;
        public System.Collections.Generic.List<PlayerBean> playerTableInfos;
        public int cardsNum;
    }

    public class GameOverBean
    {
        public int surrenderPlayerId;
        public int winnerId;
        public int gamecosttime;
        public int gameround;
        public System.Collections.Generic.List<GameOverPlayerBean> playerlist;
    }

    public class GameOverPlayerBean
    {
        public int playerId;
        public int score;
        public int addGold;
        public int addStanding;
        public int addExp;
    }
}
