using System.Collections.Generic;

/// <summary>
/// 报名比赛数据
/// </summary>
public class CompetitionInfo
{
    /// <summary>
    /// 比赛数据
    /// </summary>
    public RaceInfo                     raceInfo;
    /// <summary>
    /// 比赛阶段信息
    /// </summary>
    public List<RaceStep>               raceStepList;
    /// <summary>
    /// 奖励信息
    /// </summary>
    public List<RaceReward>             raceRewardList;
    /// <summary>
    /// 获奖者
    /// </summary>
    public List<RewardPlayer>           rewardPlayerList;
    /// <summary>
    /// The entry data for a single player. It uses the same type that CompetitionGroupInfo.RaceTeam
    /// holds in its playerList.
    /// </summary>
    public RacePlayer                   racePlayer;

    /// <summary>
    /// Every member starts non-null, so callers can add to the lists or set fields on raceInfo and
    /// racePlayer without null checks.
    /// </summary>
    public CompetitionInfo()
    {
        raceInfo = new RaceInfo();
        raceStepList = new List<RaceStep>();
        raceRewardList = new List<RaceReward>();
        rewardPlayerList = new List<RewardPlayer>();
        racePlayer = new RacePlayer();
    }

    /// <summary>
    /// Runs on the finalizer thread at an unpredictable time after the object becomes unreachable.
    /// It only drops its references to the lists and releases nothing else.
    /// </summary>
    ~CompetitionInfo()
    {
        // Drops only the list references. raceInfo and racePlayer are left as they are.
        raceStepList = null;
        raceRewardList = null;
        rewardPlayerList = null;
    }

    /// <summary>
    /// 将获奖排列排序
    /// </summary>
    public void SortList()
    {
        // Sorts in place by ascending ranking, so rank 1 comes first. For example, rankings 3, 1,
        // 2 become 1, 2, 3. List.Sort is not stable, so players with equal ranking may come out in
        // any order. A null entry in the list makes the comparer throw.
        rewardPlayerList.Sort(CompareRewardPlayer);
    }

    static int Compare(RaceStep a, RaceStep b)
    {
        return a.stepid.CompareTo(b.stepid);
    }

    /// <summary>
    /// Uses int.CompareTo rather than subtraction, so extreme ranking values cannot overflow and
    /// flip the order.
    /// </summary>
    static int CompareRewardPlayer(RewardPlayer a,RewardPlayer b)
    {
        return a.ranking.CompareTo(b.ranking);
    }

    /// <summary>
    /// 比赛信息
    /// </summary>
    public class RaceInfo
    {
        /// <summary>
        /// 比赛开始时间
        /// </summary>
        public long                         createtime;            
        /// <summary>
        /// 当前阶段
        /// </summary>
        public int                          currentstepid;         
        /// <summary>
        /// 阵营数量
        /// </summary>
        public int                          factioncount;          
        /// <summary>
        /// 每个阵营玩家数量
        /// </summary>
        public int                          factionplayercount;  
        /// <summary>
        /// 游戏Id
        /// </summary>
        public int                          gameid;                
        /// <summary>
        /// 比赛模式
        /// </summary>
        public int                          gamemode;             
        /// <summary>
        /// 参加比赛的最大人数
        /// </summary>
        public int                          maxplayercount;         
        /// <summary>
        /// 参加比赛的最小人数
        /// </summary>
        public int                          minplayercount;         
        /// <summary>
        /// 比赛Id
        /// </summary>
        public int                          raceid;                 
        /// <summary>
        /// 等待超时时长
        /// </summary>
        public int                          roomtimeout;           
        /// <summary>
        /// 规则
        /// </summary>
        public string                       rule;                   
        /// <summary>
        /// 报名花费的金币
        /// </summary>
        public int                          signcostgold;           
        /// <summary>
        /// 报名花费的钻石
        /// </summary>
        public int                          signcoststone;          
        /// <summary>
        /// 比赛状态
        /// </summary>
        public int                          state;                 
        /// <summary>
        /// 比赛名称
        /// </summary>
        public string                       title;                 
    }

    /// <summary>
    /// One stage of the competition. Stages are matched to RaceInfo.currentstepid through stepid.
    /// </summary>
    public class RaceStep
    {
        /// <summary>
        /// 阶段开始时间
        /// </summary>
        public long                             starttime;             
        /// <summary>
        /// 阶段结束时间
        /// </summary>
        public long                             endtime;               
        /// <summary>
        /// 阶段持续时间
        /// </summary>
        public long                             lasttime;              
        /// <summary>
        /// 阶段比赛局数
        /// </summary>
        public int                              racecount;             
        /// <summary>
        /// 比赛Id
        /// </summary>
        public int                              raceid;                
        /// <summary>
        /// 阶段Id
        /// </summary>
        public int                              stepid;                
        /// <summary>
        /// 阶段类型
        /// </summary>
        public int                              steptype;              
        /// <summary>
        /// 阶段标题
        /// </summary>
        public string                           title;
    }

    /// <summary>
    /// One prize tier. The rankid and ranking pair ties the tier to RewardPlayer.ranking, and
    /// rewardid ties it to RewardPlayer.rewardid.
    /// </summary>
    public class RaceReward
    {
        /// <summary>
        /// 比赛Id
        /// </summary>
        public int                              raceid;                
        /// <summary>
        /// 奖励段Id
        /// </summary>
        public int                              rankid;                
        /// <summary>
        /// Display name for the prize tier.
        /// </summary>
        public string                           rankname;             
        /// <summary>
        /// 奖励排名
        /// </summary>
        public int                              ranking;                
        /// <summary>
        /// 奖励Id
        /// </summary>
        public int                              rewardid;               
        /// <summary>
        /// 奖励现金
        /// </summary>
        public int                              rewardcash;             
        /// <summary>
        /// 奖励金币
        /// </summary>
        public int                              rewardgold;             
        /// <summary>
        /// 奖励钻石
        /// </summary>
        public int                              rewardstone;            
    }

    /// <summary>
    /// Besides this competition entry, the type is reused as a team member inside
    /// CompetitionGroupInfo.RaceTeam.
    /// </summary>
    public class RacePlayer
    {
        /// <summary>
        /// 比赛Id
        /// </summary>
        public int                              raceid;                 
        /// <summary>
        /// 玩家状态
        /// </summary>
        public string                           status;                 
        /// <summary>
        /// 玩家Id
        /// </summary>
        public int                              userid;                 
        /// <summary>
        /// 阵营id
        /// </summary>
        public int                              groupid;                
        /// <summary>
        /// 阵营名称
        /// </summary>
        public string                           groupname;              
        /// <summary>
        /// 玩家昵称
        /// </summary>
        public string                           nickname;              
        /// <summary>
        /// 玩家头像
        /// </summary>
        public string                           iconurl;                
        /// <summary>
        /// 玩家胜利局数
        /// </summary>
        public int                              isrise;                 
    }

    /// <summary>
    /// 比赛获奖玩家数据
    /// </summary>
    public class RewardPlayer
    {
        /// <summary>
        /// 比赛Id
        /// </summary>
        public int                              raceid;                 
        /// <summary>
        /// 玩家Id
        /// </summary>
        public int                              userid;                
        /// <summary>
        /// 奖励Id
        /// </summary>
        public int                              rewardid;               
        /// <summary>
        /// 玩家排名
        /// </summary>
        public int                              ranking;                
        /// <summary>
        /// 玩家现金
        /// </summary>
        public int                              rewardcash;             
        /// <summary>
        /// 玩家金币
        /// </summary>
        public int                              rewardgold;             
        /// <summary>
        /// 玩家钻石
        /// </summary>
        public int                              rewardstone;            
        /// <summary>
        /// 玩家昵称
        /// </summary>
        public string                           nickname;              
        /// <summary>
        /// 玩家头像
        /// </summary>
        public string                           iconurl;
    }
}

/// <summary>
/// 比赛综合分组数据
/// </summary>
public class CompetitionGroupInfo
{
    /// <summary>
    /// 组id
    /// </summary>
    public int                              groupid;               
    /// <summary>
    /// 组名称
    /// </summary>
    public string                           groupname;            
    /// <summary>
    /// 是否结束
    /// </summary>
    public bool                             bOver;                  
    /// <summary>
    /// 队伍列表
    /// </summary>
    public List<RaceTeam>                   teams;                 

    /// <summary>
    /// Starts teams as an empty list, so a group with no teams can be iterated without a null
    /// check.
    /// </summary>
    public CompetitionGroupInfo()
    {
        teams = new List<RaceTeam>();
    }

    /// <summary>
    /// Runs only when the collector finalizes the group, at a time that cannot be predicted.
    /// </summary>
    ~CompetitionGroupInfo()
    {
        teams.Clear();    
    }

    /// <summary>
    /// A team inside a group. Its groupid is the faction it belongs to, and its players reuse
    /// CompetitionInfo.RacePlayer.
    /// </summary>
    public class RaceTeam
    {
        /// <summary>
        /// 阵营id
        /// </summary>
        public int                                  groupid;                
        /// <summary>
        /// 队伍id
        /// </summary>
        public int                                  teamid;                 
        /// <summary>
        /// 赢的局数
        /// </summary>
        public int                                  winCount;               
        /// <summary>
        /// 上级队伍
        /// </summary>
        public int                                  nRise;                 
        /// <summary>
        /// 队伍人员列表
        /// </summary>
        public List<CompetitionInfo.RacePlayer>     playerList;             

        /// <summary>
        /// Starts playerList as an empty list, so a team with no members can be iterated at once.
        /// </summary>
        public RaceTeam()
        {
            playerList = new List<CompetitionInfo.RacePlayer>();
        }

        /// <summary>
        /// Only empties playerList. The RacePlayer objects are left untouched and may still be
        /// referenced elsewhere.
        /// </summary>
        ~RaceTeam()
        {
            playerList.Clear();
        }
    }
   
}

/// <summary>
/// 比赛积分数据
/// </summary>
public class CompetitionScores
{
    /// <summary>
    /// 每局战绩列表
    /// </summary>
    public List<RaceScore>                          raceScoreList;         

    /// <summary>
    /// Starts with an empty score list, so there is always something to iterate even before any
    /// game has been played.
    /// </summary>
    public CompetitionScores()
    {
        raceScoreList = new List<RaceScore>();
    }

    /// <summary>
    /// Clears the per-player tallies when the collector finalizes this object, at an unpredictable
    /// time.
    /// </summary>
    ~CompetitionScores()
    {
        raceScoreList.Clear();
    }

    /// <summary>
    /// One player's tally within a group. For example, with maxracecount 3 and needwincount 2, a 2
    /// to 0 record already meets the advancement target.
    /// </summary>
    public class RaceScore
    {
        /// <summary>
        /// 玩家id
        /// </summary>
        public int                                  userid;                 
        /// <summary>
        /// 玩家昵称
        /// </summary>
        public string                               nickName;              
        /// <summary>
        /// 每一组的局数
        /// </summary>
        public int                                  maxracecount;           
        /// <summary>
        /// 晋级要赢的局数
        /// </summary>
        public int                                  needwincount;           
        /// <summary>
        /// 赢的局数
        /// </summary>
        public int                                  wincount;               
        /// <summary>
        /// 输的局数
        /// </summary>
        public int                                  losscount;             
    }

}


/// <summary>
/// 游戏View信息
/// </summary>
public class PlayerDataInMatch
{
    /// <summary>
    /// Per-player state during a match. The start and end times use long, like the other time
    /// fields in this file.
    /// </summary>
    public int userId;
    public int gameId;
    public int standings;
    public long startMatchTime;
    public string iconurl;
    public int rivalLevel;
    public int gameBountyLevel;
    public long endMatchTime;
    public bool robot;
    public bool ready;
}
/// <summary>
/// 游戏View信息
/// </summary>
public class GameInfoInMatch
{
    /// <summary>
    /// Unlock price of a game, in gold and in diamonds.
    /// </summary>
    public int goldprice;
    public int stoneprice;
    public string iconurl;
    public int gameid;
    public bool unlock;
    /// <summary>
    /// Version number of the game's resources.
    /// </summary>
    public int sourceversion;
}
/// <summary>
/// 游戏View信息
/// </summary>
public class BountyInfoInMatch
{
    /// <summary>
    /// A bounty tier. The in-match player data points to it through gameBountyLevel.
    /// </summary>
    public int level;
    public int maxreward;
    public bool unlock;
}
/// <summary>
/// 签到信息
/// </summary>
public class SignInInfo
{
    /// <summary>
    /// Settings for one check-in reward. The list is indexed by day, together with the reward icons
    /// for the dark and lit states.
    /// </summary>
    public class DayInfo
    {
        public int day;
        public string darkIcon;
        public string lightIcon;
        public int num;
        public string description;
        public int status;
        public int itemClass;
    }
    /// <summary>
    /// A weekly reward carries every field of a daily reward plus the week number. That lets code
    /// that shows a DayInfo show a WeekInfo too.
    /// </summary>
    public class WeekInfo: DayInfo
    {
        public int weeks;
    }
    /// <summary>
    /// The player's current position in the check-in cycle, by week and by day.
    /// </summary>
    public int week;
    public int day;
    public int signstone;
    /// <summary>
    /// Neither list is created here, so both stay null until they are assigned.
    /// </summary>
    public List<DayInfo> dayConfig;
    public List<WeekInfo> weekConfig;
}
