using UnityEngine;
using UnityEngine.UI;

/*
客户端自己处理的(client_自定义) 和  server发来的 
*/
public class Wonder_MsgCode
{
    public const int CODE_INIT_PLAYERS_DATA = 301; //首次加载_构建所有玩家的信息
    public const int CODE_PLAYER_SELECT_TRIBE_CARD_START = 302; //每次行动的阶段开始 = 开始选择部落版图
    /// <summary>
    /// Tribe selection ends with each player's tribe data sent to everyone.
    /// </summary>
    public const int CODE_PLAYER_SELECT_TRIBE_CARD_COMPLETE = 303; //选择部落版图结束 //为全部玩家发送每个玩家的部落信息 //其实是自己阶段开始的cache封包
    public const int CODE_PLAYER_ACTION_START = 304;//操作阶段开始
    public const int CODE_PLAYER_ACTION_COMPLETE = 305;//所有人操作完成 //全局贸易价格变动
    public const int CODE_PLAYER_SKILL_START = 306;//技能使用阶段开始
    public const int CODE_PLAYER_SKILL_COMPLETE = 307;//技能使用完成 
    public const int CODE_TRIBE_WAR = 308;  //部落开战一次性发来 
    public const int CODE_PLAYER_ADMIT_DEFEAT_TO_JUDGE  = 312;  //投降
    /// <summary>
    /// CODE_GAME_OVER (125), CODE_PLAYER_ADMIT_DEFEAT_FAILED (127) and CODE_DATA_SYNC (100) fall
    /// outside the 300s block, so range checks on 301-320 would miss them.
    /// </summary>
    public const int CODE_GAME_OVER = 125; //游戏结束
    public const int CODE_PLAYER_ADMIT_DEFEAT_FAILED = 127; //投降失败
    public const int CODE_DATA_SYNC_START = 320; //数据校验开始
    public const int CODE_DATA_SYNC = 100; //数据校验
    public const int CODE_PLAYER_DATA_ERROR = 500;//检测到玩家数据异常
}
