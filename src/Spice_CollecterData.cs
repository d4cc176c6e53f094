/*
 * Holds the game's data records for the table, players, room members, actions and results, plus
 * integer and string constants for card kinds, spice colours, message codes and message keys.
 * Spice_TableData owns two draw piles of card IDs and the face-up cards dealt from them. InitData
 * must run first to fill the piles; each take call then removes matching face-up cards and draws a
 * replacement from the matching pile. Draws are random and without replacement, so a pile only
 * shrinks. Spice_SpiceGroup stores a count per colour and can map a flat index to a colour.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Spice_TableData
{

    /// <summary>
    /// Coins left on the table; InitData sets both to two per player.
    /// </summary>
    public int goldCoinNum = 0;
    public int silverCoinNum = 0;
    /// <summary>
    /// Draw piles of card IDs; an entry is removed from its pile when it is dealt face up, so the
    /// same entry is not drawn again.
    /// </summary>
    public List<int> traderCardPile = new List<int>();
    public List<int> scoreCardPile = new List<int>();
    // 场上显示的交易卡牌
    public List<Spice_TableTraderCardData> traderCards = new List<Spice_TableTraderCardData>();
    public List<int> scoreCards = new List<int>();

    /// <summary>
    /// Refills both piles from Spice_CardHelper, clears the face-up rows and deals six trader cards
    /// and five score cards from them. Coins scale with the player count: with 3 players the table
    /// starts with 6 gold and 6 silver. The piles are replaced before dealing, so the deal never
    /// draws from a previous game's pile.
    /// </summary>
    public void InitData(int totalPlayerNum){
        traderCardPile = Spice_CardHelper.Instance().GetCommonTraderCards();
        scoreCardPile = Spice_CardHelper.Instance().GetScoreCards();
        goldCoinNum = 0;
        silverCoinNum = 0;

        traderCards.Clear();
        scoreCards.Clear();

        traderCards.AddRange(GetRandomTraderCards(6));
        scoreCards.AddRange (GetRandomScoreCards(5));


        goldCoinNum = totalPlayerNum * 2;
        silverCoinNum = totalPlayerNum * 2;
    }

    // 取走场上交易卡牌的某张，并重新在牌堆中选择1张
    public void TakeTurnTraderCard(int cardid){
        for(int i=0; i<traderCards.Count; i++){
            if(traderCards[i].ID == cardid){
                traderCards.RemoveAt(i);
            }
        }
        traderCards.AddRange(GetRandomTraderCards(1));
    }

    // 取走场上得分卡牌的某张，并重新在牌堆中选择1张
    public void TakeTurnScoreCard(int cardid){
        for(int i=0; i<scoreCards.Count; i++){
            if(scoreCards[i] == cardid){
                scoreCards.RemoveAt(i);
            }
        }
        scoreCards.AddRange(GetRandomScoreCards(1));
    }

    /// <summary>
    /// Deals up to num cards picked at random from traderCardPile, removing each one from the pile;
    /// once the pile is empty the remaining passes add nothing, so the result can be shorter than
    /// num. Each dealt card starts with an empty paySpiceOnCardList.
    /// </summary>
    public List<Spice_TableTraderCardData> GetRandomTraderCards(int num){
        List<Spice_TableTraderCardData> traderCards = new List<Spice_TableTraderCardData>();
        for(int i = 0; i < num; i++){
            if(traderCardPile.Count > 0){
                // Spice_Tools.Random excludes its upper bound, so randomNum is a valid index from
                // 0 to Count - 1.
                int randomNum = Spice_Tools.Random(0, traderCardPile.Count);
                Spice_TableTraderCardData traderCardData = new Spice_TableTraderCardData();

                traderCardData.ID = traderCardPile[randomNum];
                traderCards.Add(traderCardData);
                traderCardPile.RemoveAt(randomNum);
            }
        }
        return traderCards;
    }

    /// <summary>
    /// Score-card version of GetRandomTraderCards: returns at most num IDs and shrinks
    /// scoreCardPile by the same count.
    /// </summary>
    public List<int> GetRandomScoreCards(int num){
        List<int> scoreCards = new List<int>();
        for(int i = 0; i < num; i++){
            if(scoreCardPile.Count > 0){
                int randomNum = Spice_Tools.Random(0, scoreCardPile.Count);
                scoreCards.Add(scoreCardPile[randomNum]);

                scoreCardPile.RemoveAt(randomNum);
            }
        }
        return scoreCards;
    }


}

[Serializable]
public class Spice_TableTraderCardData{
    public int ID = 0;   //卡牌ID
    public List<int> paySpiceOnCardList = new List<int>();

    public Spice_TableTraderCardData(){}

    public Spice_TableTraderCardData(int ID){
        this.ID = ID;
    }
    /// <summary>
    /// Keeps the passed list itself, not a copy, so later changes made through either reference are
    /// seen by both.
    /// </summary>
    public Spice_TableTraderCardData(int ID, List<int> paySpiceOnCardList){
        this.ID = ID;
        this.paySpiceOnCardList = paySpiceOnCardList;
    }
}

//卡牌属性
public class Spice_CardData
{
    public int ID = 0;   //卡牌ID
    public int function = 0;  //功能
    public int type = 0;  //业务类型
    public int num = 0;  //数量
    public string content1;  //第1条业务参数
    public string content2;  //第2条业务参数
    public int designid = 0;
}

public class Spice_CardFunction{
    public const int Origin = 0;
    public const int Common = 1;
    public const int Score = 2;
}

public class Spice_CardType{
    public const int Produce = 0;
    public const int Upgrade = 1;
    public const int Transform = 2;
    public const int Score = 3;
}

public class Spice_SpiceType{
    public const int None = -1;
    public const int Yellow = 0;
    public const int Red = 1;
    public const int Green = 2;
    public const int Brown = 3;
}

/// <summary>
/// Values do not form one contiguous range: 100, 125, 127, 301 to 305, 310 to 312, 320 and 500 are
/// in use, so a new code needs a value outside this set.
/// </summary>
public class Spice_MsgCode{
    public const int CODE_INIT_PLAYERS_DATA = 301;  // 第一次初始化玩家数据
    public const int CODE_PLAYER_ACTION_START = 302;
    public const int CODE_PLAYER_ACTION_COMPLETE = 303;

    public const int CODE_PLAYER_SEND_BACK_SPICE_START = 304;    //送出多余的香料
    public const int CODE_PLAYER_SEND_BACK_SPICE_COMPLETE = 305;

    public const int CODE_SELECT_ROBOT_START = 310;   //选择要托管的玩家
    public const int CODE_SELECT_ROBOT_COMPLETE = 311;

    public const int CODE_PLAYER_ADMIT_DEFEAT_TO_JUDGE = 312;   //玩家选择认输
    public const int CODE_GAME_OVER = 125;   //游戏结束

    public const int CODE_PLAYER_ADMIT_DEFEAT_FAILED = 127;


    public const int CODE_DATA_SYNC_START = 320;

    public const int CODE_DATA_SYNC = 100;

    public const int CODE_PLAYER_DATA_ERROR = 500;
}

public class Spice_MsgAction{
    public const int ACTION_DISCARD_TRADER_CARD = 0;
    public const int ACTION_PICK_TRADER_CARD = 1;
    public const int ACTION_RECYCLE_TRADER_CARD = 2;
    public const int ACTION_PICK_SCORE_CARD = 3;
    public const int ACTION_SEND_BACK_SPICE = 4;   
}

public class Spice_BodyData{
    public const string code = "code";  //数据的协议号
    public const string body = "body";  //具体数据
    public const string timeout = "timeout";  //操作倒计时
    public const string roundnum = "roundnum";  //操作回合数
    public const string userid = "userid";
    public const string beforeSendBackSpice = "beforeSendBackSpice";
    public const string actionData = "actionData";   //当前玩家的行动数据
    public const string spiceGroup = "spiceGroup";   //所有玩家的香料数据
    public const string cardid = "cardid"; 
    public const string cardids = "cardids"; 
    public const string gameOver = "gameOver";
    public const string playerDatas = "playerDatas";
    public const string tableData = "tableData";
    public const string gameRecoverData = "gameRecoverData";
    public const string robotNum = "robotNum";
    public const string selectRobotItems = "selectRobotItems";

    public const string failedStatusCode = "failedStatusCode";

    public const string surrenderPlayerId = "surrenderPlayerId";

    public const string leftTime = "leftTime";

    public const string fromserver = "fromserver";  //数据来自服务器

    public const string dataError = "dataError";  //数据出现问题
}

[Serializable]
public class Spice_PlayerData{
    public string nickName;   //欲显示的昵称
    public int userid = 0;  //此用户在米聊上的id
    public string iconUrl;   //头像URL
    public List<string> skinUrlList;   //皮肤的ejs地址 
    public int seatNum = 0;  //位置索引，不同玩家本地客户端显示时都是从1号位开始
    public bool isvip = false;
    public int actionNo;   //操作顺序
    public int goldCoin = 0;    //金色香料数
    public int silverCoin = 0;    //银色香料数
    public int score = 0;     //得分
    public Spice_SpiceGroup spiceGroup = new Spice_SpiceGroup();  //香料

    public List<int> traderCards = new List<int>();  //交易卡牌
    public List<int> usedTraderCards = new List<int>();  //使用过的交易卡牌
    public List<int> scoreCards = new List<int>();  //得分卡牌
}

[Serializable]
public class Spice_SpiceGroup{

    public int yellow_num = 0;
    public int red_num = 0;
    public int green_num = 0;
    public int brown_num = 0;

    // 根据index值获取香料类型
    public int GetSpiceTypeByIndex(int index){

        // Treats the spices as one row ordered yellow, red, green, brown. With 2 yellow, 1 red, 0
        // green and 3 brown, indexes 0 and 1 are yellow, 2 is red, 3 to 5 are brown, and 6 or
        // above returns -1, the same value as Spice_SpiceType.None.
        if(index < yellow_num){
            return Spice_SpiceType.Yellow;
        }
        if(index < yellow_num + red_num){
            return Spice_SpiceType.Red;
        }
        if(index < yellow_num + red_num + green_num){
            return Spice_SpiceType.Green;
        }
        if(index < yellow_num + red_num + green_num + brown_num){
            return Spice_SpiceType.Brown;
        }
        return -1;
    }

    // 获取香料总数
    public int GetTotalNum(){
        return yellow_num + red_num + green_num + brown_num;
    }
}

public class Spice_RoomMemberData
{
    public string nickName;   //欲显示的昵称
    public int userid = 0;  //此用户在米聊上的id
    public string iconUrl;   //头像URL
    public List<string> skinUrlList;   //皮肤的ejs地址 
    public int seatNum = 0;  //位置索引，不同玩家本地客户端显示时都是从1号位开始
    public int level;
    public bool readyStatus = false;   //true表示已准备
    public bool offLine = false;   //true表示已掉线
    public bool speakStatus = false;
    public bool isvip = false;
    public Spice_UserGameData userGameData = null;
    public string title = "";  //头衔
    public int voiceMemberID = -1;  //语音中成员的ID:KUID
}

public class Spice_UserGameData{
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

public class Spice_PlayerResultClient
{//结算列表里面的单个玩家的数据
    public int userid = 0;  //用户id
    public int addGold = 0;  //返利值
    public int addStanding = 0;  //所增加的排位分
    public int addExp = 0;  //所增加的经验值
    public string avatarUrl;   //头像URL
    public string nickname;   //昵称
    public int sortnum;  //排名数
    public int iswin = 0;  //若为0则是输的，为1则是赢的,为2则是平的
    public int score = 0;  //游戏中的得分
    public int seatnum = 0;  //座位数
}

public class Spice_GameRecoverData
{//断线重连数据
    public int currentPlayerId = 0;
    public Spice_TableData tableData;
    public List<Spice_PlayerData> playerDataList;
    public int timeLeft = 0;

    public int nowMsgCode = 0;

    public bool isMovie = false;

    public int roundNum = 0;
}

[Serializable]
public class Spice_ActionData{
    public int actionid;
    public int cardid;
    public Spice_TableData tableData;
    public List<Spice_UpgradeSpice> upgradeSpiceGroup;
    public int coinNo = 0;   // 1 金色 0 银色
    public int transformTimes = 0;
}

[Serializable]
public class Spice_UpgradeSpice{
    public int fromSpiceType = 0;
    public int toSpiceType = 0;
    public int upgradeTimes = 0;

    public Spice_UpgradeSpice(){}
    public Spice_UpgradeSpice(int fromSpiceType, int toSpiceType, int upgradeTimes){
        this.fromSpiceType = fromSpiceType;
        this.toSpiceType = toSpiceType;
        this.upgradeTimes = upgradeTimes;
    }
}
public class Spice_PlayerScores{
    public int playerId;
    public int score;
    public int score1;
    public int score2;
    public int score3;
}
