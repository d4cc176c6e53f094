/*
 * Holds the signed-in player's profile, room, shop, ranking, record, competition and ad state in
 * one UserData object, plus the plain data classes those lists carry. The constructor allocates
 * the collections and sub-objects, then calls ResetData, which zeroes the profile fields and
 * empties most lists in place, so references to those lists stay valid. The Update methods upsert:
 * they replace the first entry whose key matches and otherwise append, so a list fed only through
 * them holds one entry per key. The Get methods scan linearly and return the first match, or null,
 * an empty string or -1 when nothing matches. A room member who leaves while the Carcassonne scene
 * is active is only flagged offline, and stays listed until ClearOffLineRoomMember removes them.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using GangSDKUnity;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.moblink.unity3d;

/// <summary>
/// 用户数据
/// </summary>
public class UserData
{
    /// <summary>
    /// Comparison for List.Sort that orders ads by ascending adOrder. adOrder is not declared on
    /// AdItemData, so it comes from its EnhanceScrollView.ListData base. Equal orders compare as 0,
    /// and List.Sort is not stable, so tied ads may come out in either order.
    /// </summary>
    public static int SortAds(AdItemData a,AdItemData b)
    {
        return a.adOrder.CompareTo(b.adOrder);
    }

    //用户信息
    public string nickname;
    /// <summary>
    /// ResetData sets this to -1, so until a real id is stored, GetCurRoomMemberData looks up id
    /// -1.
    /// </summary>
    public int userid;
    public string title;
    public string iconurl;
    public string phonenum;
    public int gold;
    public int diamond;
    public int meili;
    public int level;
    public int exp;
    public int roomCardNum;

    // 总场次
    public int total_game_number;
    // 胜场数
    public int win_game_num;
    // 负场数
    public int lose_game_num;
    // 逃场数
    public int leave_game_num;

    // 一日内购买记录消耗的总钻石
    public int buyRecordDiamondCost;
    // 一日内查看排行消耗的总钻石
    public int onListRecordDiamondCost;


    // 是否为新用户，用于赠送礼物界面
    public bool bNewbieForGift;

    public bool isvip;
    /// <summary>
    /// Unlike isvip, ResetData does not touch this field, integral or the two codes below, so they
    /// keep their values across a reset.
    /// </summary>
    public long vipoverdate;
    public int integral;
    public string promotioncode;
    public string invitationcode;
    // 游戏信息
    public int gameid;
    public string gameIcon;
    // 游戏是否在游戏中
    public bool bIsPlaying = false;
    // 控制战令界面在游戏场景战斗胜利展示
    public bool bIsGameEnd = false;
    public bool bIsGameOpen;

    // 游戏规则(网页版)网页地址列表
    public List<string> gameRuleUrlList;
    // 加载界面的贴士列表
    public List<LoadingTips> gameTipsList;
    // 所有有实时战况的信息列表(用于加奖券)
    public List<BountyInfos> bountyInfoList;
    // 用于加奖券的时候显示游戏信息
    public RecommendRecordInfo curRecommendRecordInfo;
    // 用于加奖券的时候显示加奖人信息
    public GoodsData roomCardData;
    // 穿戴中皮肤
    public List<string> wearedUrlList;
    /// <summary>
    /// GetCurUserGameData searches this list with the gameid field and takes the first entry whose
    /// gameid matches as the current game's data.
    /// </summary>
    public List<UserGameData> gamedataList;
    public List<GoodsData> shopGoods;
    public List<GoodsData> myGoodsDataList;
    // 当前房间
    public RoomData curRoomData;
    // 声浪里的说话人ID
    public int recoverSpeakUserID;

    public float callRoomMemberRealTime;
    public float callRoomMemberCoolDownTime;
    // 可以匹配的房间列表
    public List<RoomItemData> roomItemDataList;
    /// <summary>
    /// UpdateRoomMemberData keys this list by userid. A leaving member can be flagged offLine
    /// instead of removed, so the list's count includes offline members until
    /// ClearOffLineRoomMember runs.
    /// </summary>
    public List<RoomMemberData> roomMemberDataList;
    public List<GiftItemData> giftItemDataList;
    public List<ChargeInfoData> chargeInfoDataList;
    public List<VIPInfoData> vipInfoDataList;

    /// <summary>
    /// All three rank lists go through UpdateRankItemData, which takes the target list as a
    /// parameter and upserts by userid.
    /// </summary>
    public List<RankItemData> meiliRankItemDataList;
    public List<RankItemData> scoreRankItemDataList;
    public List<RankItemData> battleInfoRankItemDataList;

    public List<RecordItemData> recordItemDataList;
    // 收藏的录像本地文本列表
    public List<string> replayNetMsgList;

    public List<ChatItemData> chatItemDataList;
    public List<ChatItemData> loudspeakerItemDataList;

    /// <summary>
    /// GetAchievementItemDataByid compares its argument against each entry's series, not
    /// achievementid.
    /// </summary>
    public List<AchievementItemData> achievementItemDataList;
    public List<TitleItemData> titleItemDataList;

    public List<RecommendRecord> recommendRecordList;

    /// <summary>
    /// ResetCompetitionData resets these competition fields and lists together, and ResetData calls
    /// it as part of a full reset.
    /// </summary>
    public bool competitionMode;
    public int competitionGameID;
    public int competitionRaceID;
    public List<CompetitionInfo> competitionInfoList;
    public List<CompetitionGroupInfo> competitionGroupInfoList;
    public CompetitionScores competitionScores;

    //广告碎片次数限制
    public int adStonecountlimit;
    //广告碎片累计次数限制
    public int adStonecount;
    /// <summary>
    /// Each ad category has a limit and count pair, and ResetData zeroes all eight values. This
    /// class never compares a count with its limit, so any cap has to be checked by the code that
    /// uses them.
    /// </summary>
    public int adStandingscountlimit;
    public int adStandingscount;
    public int adGoldcountlimit;
    public int adGoldcount;
    public int adFreeGoldcountlimit;
    public int adFreeGoldcount;
    public bool pushSetting;
    public bool audioSwitcher;
    public bool musicSwitcher;
    public bool rtmpSpeaking;
    public int recommendRecordValue;
    public int friendMsgValue;
    public bool showdialogs;
    public bool alllocked;

    /// <summary>
    /// UpdateGameItemData upserts this list by id. ResetData clears neither this list nor
    /// fightList, infoList, the search lists, the ad list, gameTipsList, bountyInfoList or
    /// recentOnlineUsersList, so they all survive a reset.
    /// </summary>
    public List<GameItemData> encyclopediaList;
    /// <summary>
    /// Created empty in the constructor and never replaced or cleared by ResetData.
    /// </summary>
    public JsonData encyclopediaJsonData;

    public List<InfoItemData> infoList;
    public JsonData infoJsonData;

    public List<GameItemData> fightList;

    /// <summary>
    /// Backing list for adList. The constructor allocates it, so the getter returns an empty list
    /// rather than null before the first assignment.
    /// </summary>
    private List<AdItemData> mAdList;
    public List<AdItemData> adList
    {
        // Returns the stored list itself, so items added through the getter skip the sort and
        // renumbering that the setter applies.
        get { return mAdList; }
        // Sorts the incoming list in place, which also reorders the caller's list, and then
        // rewrites adOrder as consecutive 1-based positions. For example, orders 7, 3, 3, 10 sort
        // to 3, 3, 7, 10 and are renumbered 1, 2, 3, 4, which also breaks the tie between the two
        // 3s. A null value throws at Sort before anything is stored.
        set
        {
            value.Sort(SortAds);
            for (int i = 0; i < value.Count; i++)
            {
                // Because renumbering runs after the sort, the orders run from 1 to Count right
                // after assignment, whatever gaps, duplicates or negative values arrived.
                value[i].adOrder = i + 1;
            }
            mAdList = value;
        }
    }

    public List<GameItemData> searchGameList;
    public List<InfoItemData> searchInfoList;
    public bool isGangSDKInit = false;
    public int consortiaid;
    /// <summary>
    /// The constructor does not allocate this list and ResetData sets it to null, so readers must
    /// check for null before iterating it.
    /// </summary>
    public List<XLMessageBody> consortiaChats;

    public GameItemData DescribeData;

    public List<XPRecentOnlineUserBean> recentOnlineUsersList;
    
    public PushData pushData;
    public bool isGangToFriend = false;

    /// <summary>
    /// The constructor leaves this null and ResetData nulls it again, while pushData is left as it
    /// is by both.
    /// </summary>
    public MobLinkScene mobLinkScene;

    /// <summary>
    /// Allocates every collection and sub-object before calling ResetData. ResetData calls Clear on
    /// the lists and writes through curRoomData and competitionScores, so any of them left null
    /// would throw.
    /// </summary>
    public UserData()
    {
        // 房间相关
        curRoomData = new RoomData();
        // curRecommendRecordInfo and roomCardData are created only here, and ResetData leaves them
        // alone. RecommendRecordInfo has its own Reset for clearing its contents.
        curRecommendRecordInfo = new RecommendRecordInfo();
        roomCardData = new GoodsData();
        gameRuleUrlList = new List<string>();
        gameTipsList = new List<LoadingTips>();
        bountyInfoList = new List<BountyInfos>();
        wearedUrlList = new List<string>();
        gamedataList = new List<UserGameData>();
        shopGoods = new List<GoodsData>();
        myGoodsDataList = new List<GoodsData>();
        roomItemDataList = new List<RoomItemData>();
        roomMemberDataList = new List<RoomMemberData>();
        giftItemDataList = new List<GiftItemData>();
        chargeInfoDataList = new List<ChargeInfoData>();
        vipInfoDataList = new List<VIPInfoData>();

        meiliRankItemDataList = new List<RankItemData>();
        scoreRankItemDataList = new List<RankItemData>();
        battleInfoRankItemDataList = new List<RankItemData>();

        recordItemDataList = new List<RecordItemData>();
        replayNetMsgList = new List<string>();

        chatItemDataList = new List<ChatItemData>();
        loudspeakerItemDataList = new List<ChatItemData>();

        achievementItemDataList = new List<AchievementItemData>();
        titleItemDataList = new List<TitleItemData>();

        recommendRecordList = new List<RecommendRecord>();

        competitionInfoList = new List<CompetitionInfo>();
        competitionGroupInfoList = new List<CompetitionGroupInfo>();
        competitionScores = new CompetitionScores();

        encyclopediaList = new List<GameItemData>();
        fightList = new List<GameItemData>();
        infoList = new List<InfoItemData>();
        // Gives both JsonData fields a non-null empty value from the start.
        encyclopediaJsonData = new JsonData();
        infoJsonData = new JsonData();

        mAdList = new List<AdItemData>();

        searchGameList = new List<GameItemData>();
        searchInfoList = new List<InfoItemData>();

        DescribeData = new GameItemData();

        recentOnlineUsersList = new List<XPRecentOnlineUserBean>();

        // Runs last so that every field ResetData touches is already allocated.
        ResetData();
    }

    /// <summary>
    /// Returns the object to its signed-out state without replacing collections. Lists are emptied
    /// with Clear, so other code holding a reference to one sees it empty rather than holding stale
    /// data.
    /// </summary>
    public void ResetData()
    {
        // -1 marks that no user is signed in. Lookups with this value, as in GetCurRoomMemberData,
        // match nothing unless some entry itself carries -1.
        userid = -1;
        nickname = "";
        iconurl = "";
        phonenum = "";
        title = "";
        gold = 0;
        diamond = 0;
        meili = 0;
        level = 0;
        exp = 0;
        roomCardNum = 0;
        isvip = false;
        bNewbieForGift = false;
        total_game_number = 0;
        win_game_num = 0;
        lose_game_num = 0;
        leave_game_num = 0;
        buyRecordDiamondCost = 0;
        onListRecordDiamondCost = 0;
        recommendRecordValue = 0;
        friendMsgValue = 0;

        gamedataList.Clear();
        wearedUrlList.Clear();
        shopGoods.Clear();
        myGoodsDataList.Clear();

        // 帮派相关
        isGangSDKInit = false;

        // 游戏信息
        isGangToFriend = false;
        gameid = 0;
        gameIcon = "";
        bIsPlaying = false;
        bIsGameEnd = false;
        bIsGameOpen = false;
        // Only roomid is reset on the existing RoomData object. Its other fields, such as host,
        // port and password, keep the last room's values until UpdateRoomData swaps in a new
        // object.
        curRoomData.roomid = -1;
        recoverSpeakUserID = -1;
        callRoomMemberRealTime = -1;
        callRoomMemberCoolDownTime = 0;

        //广告碎片次数限制
        adStonecountlimit = 0;
        adStonecount = 0;
        adStandingscountlimit = 0;
        adStandingscount = 0;
        adGoldcountlimit = 0;
        adGoldcount = 0;
        adFreeGoldcountlimit = 0;
        adFreeGoldcount = 0;

        // 清空列表数据
        wearedUrlList.Clear();
        gamedataList.Clear();
        shopGoods.Clear();
        myGoodsDataList.Clear();

        roomItemDataList.Clear();
        roomMemberDataList.Clear();
        giftItemDataList.Clear();
        chargeInfoDataList.Clear();
        vipInfoDataList.Clear();

        meiliRankItemDataList.Clear();
        scoreRankItemDataList.Clear();
        battleInfoRankItemDataList.Clear();

        recordItemDataList.Clear();
        replayNetMsgList.Clear();

        chatItemDataList.Clear();
        loudspeakerItemDataList.Clear();

        achievementItemDataList.Clear();
        titleItemDataList.Clear();

        recommendRecordList.Clear();

        isGangSDKInit = false;
        // 帮派相关
        consortiaid = 0;
        // Nulls the chat list rather than clearing it, so the next user of it must assign a fresh
        // list.
        consortiaChats = null;

        // Resets competition state as part of a full reset. ResetCompetitionData can also be
        // called on its own to leave competition mode without touching the profile.
        ResetCompetitionData();

        gameRuleUrlList.Clear();
        // Refills the list with exactly 26 empty strings. Callers can then read or assign indexes
        // 0 to 25 directly without first growing the list.
        for (int i = 0; i < 26; i++)
        {
            gameRuleUrlList.Add("");
        }
        mobLinkScene = null;
    }

    /// <summary>
    /// Turns competitionMode off, sets both ids to 0, and empties the two lists and the score list
    /// in place, keeping the same objects.
    /// </summary>
    public void ResetCompetitionData()
    {
        competitionMode = false;
        competitionGameID = 0;
        competitionRaceID = 0;
        competitionInfoList.Clear();
        competitionGroupInfoList.Clear();
        competitionScores.raceScoreList.Clear();
    }

    /// <summary>
    /// Upserts by roomid: replaces the first entry with the same roomid with the new object, and
    /// otherwise appends. For example, with rooms 5 and 8 listed, passing room 8 replaces the
    /// second entry and the count stays 2, while passing room 9 makes the count 3.
    /// </summary>
    public void UpdateRoomItemDataInRoomList(RoomItemData roomItemData)
    {
        for (int i = 0; i < roomItemDataList.Count; i++)
        {
            if (roomItemDataList[i].roomid == roomItemData.roomid)
            {
                roomItemDataList[i] = roomItemData;
                return;
            }
        }
        roomItemDataList.Add(roomItemData);
    }

    public void UpdateRoomData(RoomData roomData)
    {
        // Replaces the reference instead of copying fields, so later changes to roomData show
        // through curRoomData, and the previous object is no longer referenced here.
        curRoomData = roomData;
    }

    /// <summary>
    /// Linear search that returns the first entry with a matching roomid, or null when the room is
    /// not in roomItemDataList.
    /// </summary>
    public RoomItemData GetRoomItemDataByID(int roomID)
    {
        for (int i = 0; i < roomItemDataList.Count; i++)
        {
            if (roomItemDataList[i].roomid == roomID)
            {
                return roomItemDataList[i];
            }
        }
        return null;
    }

    // 更新游戏房间成员数据
    public void UpdateRoomMemberData(RoomMemberData roomMemberData)
    {
        // Upserts by userid and replaces the whole entry. Any state set only on the old object,
        // such as an earlier offLine flag, is lost.
        for (int i = 0; i < roomMemberDataList.Count; i++)
        {
            if (roomMemberDataList[i].userid == roomMemberData.userid)
            {
                roomMemberDataList[i] = roomMemberData;
                return;
            }
        }
        roomMemberDataList.Add(roomMemberData);
    }

    // 更新游戏房间成员数据
    public void UpdateRoomMemberLeave(int userID)
    {
        // Only the first member with the given userid is affected, and an unknown id changes
        // nothing.
        for (int i = 0; i < roomMemberDataList.Count; i++)
        {
            if (roomMemberDataList[i].userid == userID)
            {
                // While the Carcassonne scene is active, the member is only flagged offLine and
                // keeps its position, so GetIndexOfRoomMemberDataByUserID still returns the same
                // index for the others. In any other scene the entry is removed at once. Both
                // branches return right away, because index i is no longer valid after RemoveAt.
                if (SceneManager.GetActiveScene().name == "Carcassonne")
                {
                    roomMemberDataList[i].offLine = true;
                }
                else
                {
                    roomMemberDataList.RemoveAt(i);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Removes every member flagged offLine, which pairs with the flag-only path in
    /// UpdateRoomMemberLeave.
    /// </summary>
    public void ClearOffLineRoomMember()
    {
        // Walks from the end so that RemoveAt never shifts entries not yet visited; a forward loop
        // would skip the entry after each removal. For example, with four members where indexes 1
        // and 2 are offline, both are removed, leaving the entries formerly at 0 and 3.
        for (int i = roomMemberDataList.Count - 1; i >= 0; i--)
        {
            if(roomMemberDataList[i].offLine)
            {
                roomMemberDataList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Sets readyStatus to false on every member, including members flagged offLine.
    /// </summary>
    public void ResetRoomMemberReadyStatus()
    {
        for (int i = 0; i < roomMemberDataList.Count; i++)
        {
            roomMemberDataList[i].readyStatus = false;
        }
    }

    // 根据游戏内成员ID获取玩家昵称
    public string GetNickNameByUserid(int userID)
    {
        // Returns the first matching member's nickName, or an empty string, not null, when no
        // member has that id.
        for (int i = 0; i < roomMemberDataList.Count; i++)
        {
            if (roomMemberDataList[i].userid == userID)
            {
                return roomMemberDataList[i].nickName;
            }
        }
        return "";
    }

    /// <summary>
    /// Same lookup, but returns iconUrl; a missing member also gives an empty string.
    /// </summary>
    public string GetAvatarUrlByUserid(int userID)
    {
        for (int i = 0; i < roomMemberDataList.Count; i++)
        {
            if (roomMemberDataList[i].userid == userID)
            {
                return roomMemberDataList[i].iconUrl;
            }
        }
        return "";
    }

    /// <summary>
    /// Returns the position of the first member with that userid, or -1 if there is none. The index
    /// stays meaningful only until the list is next changed.
    /// </summary>
    public int GetIndexOfRoomMemberDataByUserID(int userID)
    {
        for (int i = 0; i < roomMemberDataList.Count; i++)
        {
            if (roomMemberDataList[i].userid == userID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the stored object itself, so a caller that edits it changes the list entry. Returns
    /// null when no member has that userid.
    /// </summary>
    public RoomMemberData GetRoomMemberDataByUserID(int userID)
    {
        for (int i = 0; i < roomMemberDataList.Count; i++)
        {
            if (roomMemberDataList[i].userid == userID)
            {
                return roomMemberDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up the signed-in player through the userid field, so it returns null while that player
    /// is not in roomMemberDataList.
    /// </summary>
    public RoomMemberData GetCurRoomMemberData()
    {
        return GetRoomMemberDataByUserID(userid);
    }

    // 更新排行榜数据
    public void UpdateRankItemData(RankItemData rankItemData, List<RankItemData> rankItemDataList)
    {
        // Works on whichever list is passed in, so one method serves the meili, score and battle
        // rankings. It replaces or appends by userid and never re-sorts, so the list keeps the
        // order in which entries were added.
        for (int i = 0; i < rankItemDataList.Count; i++)
        {
            if (rankItemDataList[i].userid == rankItemData.userid)
            {
                rankItemDataList[i] = rankItemData;
                return;
            }
        }
        rankItemDataList.Add(rankItemData);
    }

    // 游戏当前数据
    public UserGameData GetCurUserGameData()
    {
        // Matches against the gameid field. After ResetData that field is 0, so this returns null
        // unless an entry has gameid 0.
        for (int i = 0; i < gamedataList.Count; i++)
        {
            if (gamedataList[i].gameid == gameid)
            {
                return gamedataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Upserts into shopGoods by id. UpdateMyGoodsData applies the same rule to myGoodsDataList, so
    /// the two lists can hold separate objects with the same id.
    /// </summary>
    public void UpdateGoodsData(GoodsData newGoodsData)
    {
        for (int i = 0; i < shopGoods.Count; i++)
        {
            if (shopGoods[i].id == newGoodsData.id)
            {
                shopGoods[i] = newGoodsData;
                return;
            }
        }
        shopGoods.Add(newGoodsData);
    }

    public void UpdateMyGoodsData(GoodsData newGoodsData)
    {
        for (int i = 0; i < myGoodsDataList.Count; i++)
        {
            if (myGoodsDataList[i].id == newGoodsData.id)
            {
                myGoodsDataList[i] = newGoodsData;
                return;
            }
        }
        myGoodsDataList.Add(newGoodsData);
    }

    /// <summary>
    /// Returns the first owned item with that id, or null.
    /// </summary>
    public GoodsData GetMyGoodsDataByid(int id)
    {
        for (int i = 0; i < myGoodsDataList.Count; i++)
        {
            if (myGoodsDataList[i].id == id)
            {
                return myGoodsDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Clears isweared on every owned item. It does not change wearedUrlList, which is kept
    /// separately.
    /// </summary>
    public void ResetAllMyGoodsDataWearedStatus()
    {
        for (int i = 0; i < myGoodsDataList.Count; i++)
        {
            myGoodsDataList[i].isweared = false;
        }
    }

    /// <summary>
    /// Upserts into encyclopediaList by id. UpdateFightGameItemData does the same for fightList, so
    /// one game can appear in both lists as separate objects.
    /// </summary>
    public void UpdateGameItemData(GameItemData gameItemData)
    {
        for (int i = 0; i < encyclopediaList.Count; i++)
        {
            if (encyclopediaList[i].id == gameItemData.id)
            {
                encyclopediaList[i] = gameItemData;
                return;
            }
        }
        encyclopediaList.Add(gameItemData);
    }

    public void UpdateFightGameItemData(GameItemData gameItemData)
    {
        for (int i = 0; i < fightList.Count; i++)
        {
            if (fightList[i].id == gameItemData.id)
            {
                fightList[i] = gameItemData;
                return;
            }
        }
        fightList.Add(gameItemData);
    }

    public void UpdateInfoItemData(InfoItemData infoItemData)
    {
        for (int i = 0; i < infoList.Count; i++)
        {
            if (infoList[i].id == infoItemData.id)
            {
                infoList[i] = infoItemData;
                return;
            }
        }
        infoList.Add(infoItemData);
    }

    /// <summary>
    /// Gift, charge and VIP entries, like the info items above, use the same rule: replace the
    /// first entry with a matching id, or append.
    /// </summary>
    public void UpdateGiftItemData(GiftItemData giftItemData)
    {
        for (int i = 0; i < giftItemDataList.Count; i++)
        {
            if (giftItemDataList[i].id == giftItemData.id)
            {
                giftItemDataList[i] = giftItemData;
                return;
            }
        }
        giftItemDataList.Add(giftItemData);
    }

    public void UpdateChargeInfoData(ChargeInfoData chargeInfoData)
    {
        for (int i = 0; i < chargeInfoDataList.Count; i++)
        {
            if (chargeInfoDataList[i].id == chargeInfoData.id)
            {
                chargeInfoDataList[i] = chargeInfoData;
                return;
            }
        }
        chargeInfoDataList.Add(chargeInfoData);
    }

    public void UpdateVipInfoData(VIPInfoData vipInfoData)
    {
        for (int i = 0; i < vipInfoDataList.Count; i++)
        {
            if (vipInfoDataList[i].id == vipInfoData.id)
            {
                vipInfoDataList[i] = vipInfoData;
                return;
            }
        }
        vipInfoDataList.Add(vipInfoData);
    }

    /// <summary>
    /// Keys on the nested bean.userid of both the stored and the incoming item, not on a top-level
    /// id.
    /// </summary>
    public void UpdateRecentOnlineUsersData(XPRecentOnlineUserBean recentOnlineUserBean)
    {
        for (int i = 0; i < recentOnlineUsersList.Count; i++)
        {
            if (recentOnlineUsersList[i].bean.userid == recentOnlineUserBean.bean.userid)
            {
                recentOnlineUsersList[i] = recentOnlineUserBean;
                return;
            }
        }
        recentOnlineUsersList.Add(recentOnlineUserBean);
    }

    /// <summary>
    /// Compares the id argument against series, not achievementid, so a caller must pass a series
    /// value. The first entry in that series is returned, or null.
    /// </summary>
    public AchievementItemData GetAchievementItemDataByid(int id)
    {
        for (int i = 0; i < achievementItemDataList.Count; i++)
        {
            if (achievementItemDataList[i].series == id)
            {
                return achievementItemDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first tips entry for the game, or null when none was loaded. ResetData does not
    /// clear gameTipsList.
    /// </summary>
    public LoadingTips GetGameTipsByGameID(int id)
    {
        for (int i = 0; i < gameTipsList.Count; i++)
        {
            if (gameTipsList[i].tipsGameID == id)
            {
                return gameTipsList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first bounty info for the game, or null. Like the tips list, bountyInfoList
    /// survives ResetData.
    /// </summary>
    public BountyInfos GetBountyInfoByGameID(int id)
    {
        for (int i = 0; i < bountyInfoList.Count; i++)
        {
            if (bountyInfoList[i].gameid == id)
            {
                return bountyInfoList[i];
            }
        }
        return null;
    }
}

/// <summary>
/// Plain holder for configuration values and costs. Nothing here validates or derives a value, so
/// each field is exactly what was assigned.
/// </summary>
public class SystemConfigData
{
    public int version;
    public int common_source_version;
    public string trumpetServer;
    public int trumpetPort;
    public int changeNickNameCost;
    public int changeIconCost;
    public int createRoomNoPwdCost;
    public int createRoomPwdCost;
    public int sendTrumpetCost;
    public int kickUserCost;
    public int stoneExGoldRate;
    public bool isOpenGame;
    public string notification;
    public UpdateInfo updateInfo;
    public string officialWebsite;
    public int shareRewardGold;
    public string welcome_pic_url;
    public string welcome_pic_delay;
    public int ad_stone_limit;
    public int ad_standings_limit;
    public int ad_stone_count;
    public int ad_gold_count;
    public int ad_gold_limit;
    public int ad_gold_delay;
    public int gift_daily_gold_count;
    public int gift_daily_gold_limit;
    public int gift_sys_gold_count;
    public int gift_sys_gamecard_count;
    public string web_charge_url;
    public string record_share_key;
}

public class WebGameInfo
{
    public int gameLaunchId;
    public string gameDownloadUrl;
}

public class UpdateInfo
{
    public string version;
    public string updateinfo;
    public string downloadurl;
    public int ismust;
    public double size;
    public long createtime;
}

/// <summary>
/// asknum and nownum sit beside isfinished and isaward, but no code here links them. UserData looks
/// these entries up by series.
/// </summary>
public class AchievementItemData
{
    public int gameid;
    public int achievementid;
    public string name;
    public string description;
    public string icon;
    public int gold; //单位：金币
    public int stone; //单位：钻石
    public int meili; //单位：魅力
    public string skin; //皮肤url
    public string honor; //勋章url
    public int honorid; //勋章id
    public int asknum;
    public int series;
    public int nownum;
    public bool isaward;
    public bool isfinished;
}

public class TitleItemData
{
    public string title; //名字
    public int id; //标识
}

/// <summary>
/// Statistics for one user in one game. UserData.GetCurUserGameData picks the entry whose gameid
/// matches the current game.
/// </summary>
public class UserGameData
{
    public int gameid;
    public int userid;
    public string gamename;
    public string gameiconurl;
    public int score;
    public int exp;
    public int level;
    public int totalbout;
    public int winbout;
    public int losebout;
    public int escapebout;
    public int standings;
    public bool unlocked;
}

/// <summary>
/// Serves both as a shop catalogue entry and as an owned item, keyed by id in either list.
/// ResetAllMyGoodsDataWearedStatus clears isweared on all owned items.
/// </summary>
public class GoodsData
{
    public int id;
    public int classid;
    public string goodsname;
    public string goodsdec;
    public int goodstype;
    public string iconurl;
    public string userurl;
    public string gameurl;
    public int goldnum;
    public int diamondNum;
    public int sex;
    public bool canbuy;
    public bool issingle;
    public int keepdays;
    public int goodsnum;
    public bool isweared;
}

/// <summary>
/// Summary of a listed room, keyed by roomid in UserData.roomItemDataList. bountyID defaults to -1
/// and title and password to empty strings, while userinfo starts null.
/// </summary>
public class RoomItemData
{
    public string title = "";
    public int roomid;
    public string password = "";
    public int nowNum;
    public int maxNum;
    public int bountyID = -1;
    public int gameMode;
    public int teamMode;
    public int timeOut;
    public int status;
    public int gold;
    public int gameid;
    public bool unlocked;
    public List<PKRoomUserInfo> userinfo;
}

public class PKRoomUserInfo
{
    public int userid;
    public List<string> skin;
}

/// <summary>
/// State of the room the player is in. ResetData only sets roomid back to -1, so the defaults below
/// apply only to a newly created object.
/// </summary>
public class RoomData
{
    // 房间基本信息
    public string title = "";
    public int gameid;
    public int roomid;
    public int nowNum;
    public int maxNum;
    public int bountyID = -1;
    public int gameMode;
    public int teamMode;
    public int timeOut;
    public int status;
    public int port;
    public string chatid = "";
    public string host = "";
    public string domain = "";
    public string nickName = "";
    public string chatService = "";
    public string password = "";
}

public class RoomMemberData
{
    public string title = "";
    public int voiceMemberID = -1;
    public string nickName;
    public int userid;
    public string iconUrl;
    // 皮肤
    public string skinUrl;
    public List<string> skinUrlList;
    public int seatNum;
    public int level;
    public UserGameData userGameData;
    public bool readyStatus;
    /// <summary>
    /// UserData.UpdateRoomMemberLeave sets this in the Carcassonne scene instead of removing the
    /// member, and ClearOffLineRoomMember reads it to remove such members later.
    /// </summary>
    public bool offLine;
    public bool speakStatus;
    public bool isvip;
    public bool isRobot;

    /// <summary>
    /// Allocates skinUrlList so a new member never starts with a null skin list; skinUrl stays null
    /// until it is set.
    /// </summary>
    public RoomMemberData()
    {
        skinUrlList = new List<string>();
    }

    ~RoomMemberData()
    {
        skinUrlList.Clear();
    }
}

public class RoomLookerData
{
    public int userid;
    public string iconurl;
    public string nickname;
}

/// <summary>
/// value holds whichever metric its containing rank list is ranked by. UserData.UpdateRankItemData
/// keys entries by userid.
/// </summary>
public class RankItemData
{
    public int userid;
    public string nickname;
    public string iconUrl;
    public int value;
}

public class RecordPlayerData
{
    public int userid;
    public string nickname;

    /// <summary>
    /// 排位
    /// </summary>
    public int sortnum;

    /// <summary>
    /// 金币
    /// </summary>
    public int gold;

    /// <summary>
    /// 经验
    /// </summary>
    public int exp;

    /// <summary>
    /// 战绩
    /// </summary>
    public int score;

    /// <summary>
    /// 名次
    /// </summary>
    public int standings;

    public bool isescape;
    public bool iswin;
}

public class RecordItemData
{
    public long dateTime;

    /// <summary>
    /// 录像ID
    /// </summary>
    public int recordID;

    /// <summary>
    /// 录像URL
    /// </summary>
    public string recordUrl;

    /// <summary>
    /// 收藏列表中第一页展示
    /// </summary>
    public bool isOwn;

    /// <summary>
    /// -1：还没点击过热度排序，虚线箭头向上
    /// 0：热度升序排列，实线箭头向上
    /// 1：热度降序排列，实线箭头向下
    /// </summary>
    public int hotSort;

    /// <summary>
    /// -1：还没点击过时间排序，虚线箭头向下
    /// 0：时间升序排列，实线箭头向上
    /// 1：时间降序排列，实线箭头向下
    /// </summary>
    public int newSort;

    /// <summary>
    /// 参与玩家昵称
    /// </summary>
    public List<RecordPlayerData> recordPlayerList;

    /// <summary>
    /// Starts both sort states at -1, the not-yet-clicked state described above, and allocates the
    /// player list so it is never null on a new record.
    /// </summary>
    public RecordItemData()
    {
        hotSort = -1;
        newSort = -1;
        recordPlayerList = new List<RecordPlayerData>();
    }

    ~RecordItemData()
    {
        recordPlayerList.Clear();
    }

    /// <summary>
    /// Sorts players in place by ascending sortnum. For example, sortnum 3, 1, 2 becomes 1, 2, 3;
    /// ties can come out in either order because List.Sort is not stable.
    /// </summary>
    public void SortList()
    {
        recordPlayerList.Sort(Compare);
    }

    private static int Compare(RecordPlayerData a, RecordPlayerData b)
    {
        return a.sortnum.CompareTo(b.sortnum);
    }
}

public class ChatItemData
{
    public bool bPlayed;
    public string userName;
    public string content;
}

public class GameItemData
{
    public int gameRanking; //游戏排名, 0: 未发布 | 1 ~ N: 排名

    public int recommendStatus; //推荐状态 0: 未推荐/没有被推荐过 | 1: 已推荐 | 2: 已被推荐过
    public int recommendNum; //被推荐数
    public int unRecommendNum; //被下推荐数
    public string gameNameEn;
    public string gameDescription;
    public string gameVideoUrl;
    public string gameRuleUrl;
    public int id;
    public int gameLaunchId;
    public string gameNameCh;
    public int gameMinPlayer;
    public int gameOptimumPlayer;
    public int gameMaxPlayer;
    public int gameMinDuration;
    public int gameMaxDuration;
    public double gameGrade;
    public int gameDifficultyIndex;
    /// <summary>
    /// Recomputed on every read from gameDifficultyIndex. Indexes 1 to 4 map to the four fixed
    /// labels, and any other value, including 0 or a negative, falls to the default label.
    /// </summary>
    public string GameDifficultyCH
    {
        get
        {
            switch (gameDifficultyIndex)
            {
                case 1:
                    {
                        return "毛线";
                    }
                case 2:
                    {
                        return "轻度策略";
                    }
                case 3:
                    {
                        return "中度策略";
                    }
                case 4:
                    {
                        return "重度策略";
                    }
                default:
                    {
                        return "未知";
                    }
            }
        }
    }
    public int commentNum; //评论人数
    public string gameIcon;
    public string gameCover;
    public string gameIntro;
    public int gameOnlineNum;
    public int gameBelongType;
    public bool unLocked;
    public int markType; //右下角标记 1：热门 2: 最新
    public int sourceVersion;
    public string gameDownloadUrl;
}

public sealed class InfoItemData
{
    public int id;
    public string infoTitle;
    public string infoTitleImageUrl;
    public string infoUrl;
    public int infoOwnerId;
    public string infoOwner;
    public string infoCreateDate;
    public int commentNum;
    public int infoType;
    public int gameid;
}

/// <summary>
/// A ListData subtype whose inherited adOrder is overwritten with a 1-based position each time a
/// list is assigned to UserData.adList.
/// </summary>
public class AdItemData : EnhanceScrollView.ListData
{
    public int id;
    public string adContent;
    public string adUrl;
    public string adImageUrl;
    public int adType;
}

public class GiftItemData
{
    public int id;
    public string title;
    public string info;
    public string iconUrl;
    public int meili;
    public int diamond;
    public int gold;
}

public class ReceiveGiftData
{
    public int userid;
    public int targetuserid;
    public int giftid;
}

public class ChargeInfoData
{
    public int id;
    public string title;
    public string iconUrl;
    public int costMoney;
    public int diamondNum;
    public string iostitle;
    public string iosiconUrl;
    public int ioscostMoney;
    public int iosdiamondNum;
    public string iosproductidnew;
}

/// <summary>
/// Every field, ids included, is a string. Values such as roomid and gameid must be parsed before
/// they can be compared with the int ids used in UserData.
/// </summary>
public class PushData
{
    public string inviteid;
    public string alert;
    public string fromid;
    public string fromnick;
    public string gameid;
    public string gamename;
    public string invitetype;
    public string roomid;
    public string roomname;
    public string password;
    // roomInvite、chatmsg(gangmsg)、report
    public string pushtype;
    public string url;
    public string title;
    public string urldesc;
    public string reportTxt;
    //gangmsg
    public string content;
}

/// <summary>
/// The discount dates and text are kept as strings, and nothing here computes a discounted price
/// from the price and discount fields.
/// </summary>
public class GameUnlockCostData
{
    public string discountcontent;
    public string discountexpire;
    public string discountstart;
    public int gameid;
    public double golddiscount;
    public int goldprice;
    public double stonediscount;
    public int stoneprice;
}

public class BuyGameResultData
{
    public int gameid;
    public string gamename;
    public int butype; //0:已购买 1:购买成功 2:金币不足 3:钻石不足 4:未知错误
    public int stoneprice;
    public int goldprice;
    public double stonediscount;
    public double golddiscount;
    public int stonecost;
    public int goldcost;
    public int stone;
    public int gold;
}

public class PersonalData
{
    public string nickname;
    public string iconurl;
    public int gold;
    public int stone;
    public int meili;
    public UserGameData[] gamedatas;
    public GoodsData[] goods;
}

public class ReportCacheData
{
    public int gameid;
    public string infourl;
}

public class RecommendRecord
{
    public int recordid;
    public int gameid;
    public long dateTime;
    public int playCount;
    public int supportCount;
    public int commentCount;
    public string strTitle;

    public class CommentPlayer
    {
        public int userid;
        public string nickname;
        public string iconurl;

        /// <summary>
        /// 排位
        /// </summary>
        public int sortnum;

        /// <summary>
        /// 金币
        /// </summary>
        public int gold;

        /// <summary>
        /// 经验
        /// </summary>
        public int exp;

        /// <summary>
        /// 战绩
        /// </summary>
        public int score;

        /// <summary>
        /// 名次
        /// </summary>
        public int standings;

        public bool isescape;
        public bool iswin;

        public int recordid;
        public string gamereport;
    }

    public List<CommentPlayer> commentPlayerList;

    /// <summary>
    /// Allocates commentPlayerList so it is never null on a new record.
    /// </summary>
    public RecommendRecord()
    {
        commentPlayerList = new List<CommentPlayer>();
    }

    ~RecommendRecord()
    {
        commentPlayerList.Clear();
    }
}

public class RecommendRecordInfo
{
    public class Comment
    {
        public int id;
        public int userid;
        public string nickname;
        public int recordid;
        public int step;
        public string comment;
        public long createTime;
        public bool bVIP;
    }

    public class Support
    {
        public int id;
        public int userid;
        public string nickname;
        public int recordid;
        public int step;
        public long createTime;
    }

    public int userid;
    public int recordid;
    public int gameid;
    public long createTime;
    public string gameReport;
    public List<Comment> commentList;
    public List<Support> supportList;

    public RecommendRecordInfo()
    {
        commentList = new List<Comment>();
        supportList = new List<Support>();
    }

    ~RecommendRecordInfo()
    {
        commentList.Clear();
        supportList.Clear();
    }

    /// <summary>
    /// Zeroes the three ids, empties gameReport and clears both lists in place, but leaves
    /// createTime unchanged.
    /// </summary>
    public void Reset()
    {
        recordid = 0;
        userid = 0;
        gameid = 0;
        gameReport = "";
        commentList.Clear();
        supportList.Clear();
    }
};

public class LoadingTips
{
    public int tipsGameID;
    public List<string> loadingTipsList;

    /// <summary>
    /// Allocates the tips list so GetGameTipsByGameID callers get a non-null list on any new entry.
    /// </summary>
    public LoadingTips()
    {
        loadingTipsList = new List<string>();
    }

    ~LoadingTips()
    {
        loadingTipsList.Clear();
    }
}

public class BountyInfoItem
{
    public int basereward;
    public int bountyid;
    public int gameid;
    public int isdefault;
    public int level;
    public int maxreward;
    public int rate;
    public int rewardtype;
}

/// <summary>
/// Holds one game's bounty items. UserData.GetBountyInfoByGameID returns the first of these whose
/// gameid matches, and the constructor makes sure bountyInfoItemList starts non-null.
/// </summary>
public class BountyInfos
{
    public int gameid;
    public List<BountyInfoItem> bountyInfoItemList;

    public BountyInfos()
    {
        bountyInfoItemList = new List<BountyInfoItem>();
    }

    ~BountyInfos()
    {
        bountyInfoItemList.Clear();
    }
}
