/// <summary>
/// Follow-up action the server attaches to a card choice (body.action.actionType of 208 and 210);
/// 0 means none. Same numbers as DuelActionType.
/// </summary>
public enum CardSelectionResultActionType
{
    BUILD_SELF = 1,        // 选择成果卡
    ABANDON_OPPONENT = 2,  // 摧毁对手的卡牌
    BUILD_ABANDON = 3      // 从弃牌堆建造
}

/// <summary>
/// Pending special action of a restored game (data.action.actionType); 0 means none.
/// </summary>
public enum DuelActionType
{
    BuildDevelopCard = 1,  // 选择成果卡
    DestroyHandCard = 2,   // 摧毁对手的卡牌
    BuildInDumpCards = 3,  // 从弃牌堆建造
    NewEraPlayerStart = 4  // 新时代选择先手
}

/// <summary>
/// Whose panel this is. An unset field is the opponent's, which cannot build.
/// </summary>
public enum PlayerDiff
{
    opponent,
    self
}

/// <summary>
/// Resource ids, the same numbers as Duel_Resource.
/// </summary>
public enum ResourceType
{
    STONE = 1,  // 石料
    CLAY = 2,   // 砖块
    WOOD = 3,   // 木材
    CHINA = 4,  // 陶瓷
    SILK = 5    // 丝绸
}
