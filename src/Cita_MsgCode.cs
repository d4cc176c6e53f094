/// <summary>
/// Integer codes for protocol messages. Codes 301 to 311 follow a round in order: player setup, new
/// round, role picking start and completion, and each player's action start and end. Within an
/// action they cover taking gold, asking for and finishing a card pick, building and skill use.
/// Game over (125), data sync (100), sync start (320) and data error (500) sit outside that run, so
/// the codes do not form one contiguous range.
/// </summary>
public class Cita_MsgCode
{
    /** 初始化所有玩家数据 */
    public const int CODE_INIT_PLAYERS_DATA = 301;

    /** 下一轮开始 */
    public const int CODE_INIT_NEW_ROUND = 302;

    /** 开始轮流选择角色 */
    public const int CODE_SELECT_HERO_ROLE_START = 303;

    /* 所有玩家角色选择完成 */
    public const int CODE_SELECT_HERO_ROLE_COMPLETE = 304;

    /* 玩家开始行动 */
    public const int CODE_PLAYER_ACTION_START = 305;

    /* 玩家行动完成 */
    public const int CODE_PLAYER_ACTION_COMPLETE = 306;

    /** 玩家选择金币 */
    public const int CODE_PLAYER_ACTION_PICK_COIN = 307;

    /** 玩家请求选牌，只有行动玩家有权限 */
    public const int CODE_PLAYER_ACTION_PICK_CARD_ASKFOR = 308;

    /** 玩家选牌结束 */
    public const int CODE_PLAYER_ACTION_PICK_CARD_COMPLETE = 309;

    /** 玩家选择建造功能，包括两个选择确认 */
    public const int CODE_PLAYER_ACTION_BUILD_CARD = 310;

    /** 玩家使用技能 */
    public const int CODE_PLAYER_ACTION_USE_SKILL = 311;

    /** 游戏结束 */
    public const int CODE_GAME_OVER = 125;


    /** 区域数据刷新开始，玩家表现同步执行 */
    public const int CODE_DATA_SYNC_START = 320;

    /** 区域数据刷新，玩家表现同步执行 */
    public const int CODE_DATA_SYNC = 100;

    /** 玩家数据同步失败 */
    public const int CODE_PLAYER_DATA_ERROR = 500;
}
