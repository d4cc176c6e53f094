using System;
using System.Collections.Generic;

/// <summary>
/// 领土 game data kept across the table's controllers: the supply piles and their counts, every
/// player's cards (PlayerData), whose turn it is and the counters of the current turn (actions,
/// buys, coins), the pending card effect (zhixingCardCode) with its choices, and who a spectator
/// or replay follows. runMode is static so it is set before the scene loads
/// (NetRecvMsgDominion.ResetBeforeLoadDominion).
/// </summary>
public class Dominion_Data
{
    public static Dominion_RunMode runMode = Dominion_RunMode.None;

    private static Dominion_Data instance;

    public static Dominion_Data Instance()
    {
        if (instance == null)
        {
            instance = new Dominion_Data();
        }
        return instance;
    }

    //供应牌 (行动牌)、钱币牌、得分牌 and the cards left in each pile, in the same order
    public List<int> actioncards = new List<int>();
    public List<int> actioncardsnum = new List<int>();
    public List<int> goldcards = new List<int>();
    public List<int> goldcardsnum = new List<int>();
    public List<int> pointcards = new List<int>();
    public List<int> pointcardsnum = new List<int>();

    public List<PlayerData> allPlayerData = new List<PlayerData>();

    //当前行动玩家
    public int NowActionUserid;
    //本回合剩余行动数、购买数、钱币数
    public int actionNum;
    public int buyNum;
    public int goldNum;
    public bool isEndAction;
    //本回合已超时
    public bool TimeoutFlag;
    //是否允许点击操作
    public bool isOpenInteraction;
    //续局
    public bool isRecoverGame;

    //正在执行的卡牌 and what its effect lets the player pick
    public int zhixingCardCode;
    public int canSelectCardNum;
    public int cardAddGoldNum;
    public int cardGetCardCode;
    public bool iswangzuo;
    public bool isjiachenplay;
    public bool isClickQueRenDaChuWithJiaChenCard;

    //图书馆: the revealed cards, those kept, and the reply to send when done
    public List<LibraryCard> libraryCardList = new List<LibraryCard>();
    public List<int> libraryReadyCardList = new List<int>();
    public int libraryKeepCardCount;
    public Action libraryMessageCallback;

    //哨所: the revealed cards and what is done with each
    public List<SentryCardBean> sentryList = new List<SentryCardBean>();
    public int sentryHandledCount;

    //旁观/战报跟随的玩家 (-1, no user, outside watching and replay: the computer's userid is 0)
    public int watchUserid = -1;
    public int nextwatchUserid;

    public PlayerData NowActionPlayerData
    {
        get { return GetPlayerDataWithUserid(NowActionUserid); }
    }

    /// <summary>
    /// The player's index in the room member list, -1 when not there; against the computer its
    /// player (userid 0) sits at seat 1 (Dominion_GameProcedure.InitAIGameUI).
    /// </summary>
    public static int GetPlayerIndex(int userid)
    {
        if (runMode == Dominion_RunMode.AI && userid == 0)
        {
            return 1;
        }
        List<RoomMemberData> members = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].userid == userid)
            {
                return i;
            }
        }
        return -1;
    }

    public PlayerData GetPlayerDataWithUserid(int userid)
    {
        foreach (PlayerData playerData in allPlayerData)
        {
            if (playerData.userid == userid)
            {
                return playerData;
            }
        }
        return null;
    }

    public bool CheckPlayerHasActionCard(int userid)
    {
        return HandHas(userid, 1);
    }

    public bool CheckPlayerHasGoldCard(int userid)
    {
        return HandHas(userid, 2);
    }

    public bool CheckPlayerHasScoreCard(int userid)
    {
        return HandHas(userid, 3);
    }

    private bool HandHas(int userid, int cardType)
    {
        PlayerData playerData = GetPlayerDataWithUserid(userid);
        if (playerData == null)
        {
            return false;
        }
        foreach (int code in playerData.handCardList)
        {
            if (Dominion_Func.GetCardType(code) == cardType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears everything for the next game; runMode is left for the caller to set.
    /// </summary>
    public void ResetData()
    {
        instance = new Dominion_Data();
    }
}
