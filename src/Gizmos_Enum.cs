/// <summary>
/// Ball colours, as Gizmos_PlayerBean counts them and ballSprites/sprite_balls are ordered
/// (colour code 1 at index 0): 1 black, 2 blue, 3 yellow, 4 red (the order PlayerPayABall and
/// PlayerRechARandomBall place them); 5 purple is the "any colour" of trades and costs.
/// </summary>
public enum Enum_BallColor
{
    Black = 1,
    Blue = 2,
    Yellow = 3,
    Red = 4,
    Purple = 5,
}

/// <summary>
/// The same colour codes under the names Gizmos_PayBallsControl uses.
/// </summary>
public enum Gizmos_BallColor
{
    black = 1,
    blue = 2,
    yellow = 3,
    red = 4,
    anyColor = 5,
}

/// <summary>
/// Gizmos_CardBean.type, in the order Gizmos_Datas lists each colour's cards.
/// </summary>
public enum Enum_CardType
{
    Search = 1,
    Exchange = 2,
    Order = 3,
    ChooseBall = 4,
    Build = 5,
}

/// <summary>
/// Gizmos_CardBean.skillType, the index into cardSkillSprites; 0 is no skill, the rest follow
/// the order the skills first appear in Gizmos_Datas.
/// </summary>
public enum Enum_SkillType
{
    None = 0,
    TopCard1_1,
    TopCard1_2,
    TopCard1_EXCHANGE_BALL,
    TopCard1_EXCHANGE_BALL2,
    TopCard1_CG_BALL,
    TopCard1_CG_BALL2,
    TopCard1_Random_1BALL,
    PrevChooseBall_Remove_2Ball_Add_Red_1ball,
    PrevChooseBall_Remove_BG_Add_Red_1ball,
    PrevChooseBall_Remove_GY_Add_Black_1ball,
    PrevChooseBall_Remove_BR_Add_Black_1ball,
    NextChooseBall_Blue_Choose_Ball,
    BUILD_RED_ADD_1_SCORE,
    NextChooseBall_Yellow_Choose_Ball,
    BUILD_BLACK_ADD_1_SCORE,
    NextChooseBall_Red_Choose_Ball,
    BUILD_BLUE_ADD_1_SCORE,
    NextChooseBall_Black_Choose_Ball,
    BUILD_YELLOW_ADD_1_SCORE,
    TopCard2_1,
    BUILD_CHOOSE_2_BALL,
    EXCHANGE_BLUE_1_TO_2,
    BUILD_CHOOSE_GREEN_BALL,
    BUILD_GREEN_PURPLE_BALL,
    EXCHANGE_YELLOW_2_PURPLE,
    EXCHANGE_BLACK_1_TO_2,
    EXCHANGE_RED_1_TO_2,
    EXCHANGE_BLUE_2_PURPLE,
    BUILD_GB_RANDOM_BALL,
    BUILD_GR_RANDOM_BALL,
    BUILD_BR_RANDOM_BALL,
    BUILD_BLACK_RED_RANDOM_BALL,
    BUILD_RED_BLUE_CHOOSE_BALL,
    BUILD_YELLOW_RED_CHOOSE_BALL,
    BUILD_2_ADD_1_SCORE,
    ADD_2_BALL,
    BUILD_2_CHOOSE_BALL,
    BUILD_RED_YELLOW_ADD_1_SCORE,
    BUILD_BLACK_RED_CHOOSE_BALL,
    BUILD_BLUE_BLACK_CHOOSE_BALL,
    BUILD_BLACK_YELLOW_ADD_1_SCORE,
    BUILD_YELLOW_BLUE_ADD_SCORE,
    BUILD_YELLOW_BLACK_ADD_1_SCORE,
    BUILD_1_BALL_SCORE,
    SEARCH_FORBIDDEN_SEARCH,
    BUY_ADD_4_BALL,
    BUILD_ORDER_MINUS_1_BALL,
    FORBIDDEN_BUY_ORDER,
    BUY_BUILD1_BALL_MINUS_1BALL,
    BUY_ADD_SCORE_EQUAL_CARDS,
    BUY_ADD_SCORE_EQUAL_BALLS,
    EXCHANGE_BLUE_RED_BALL,
    EXCHANGE_YELLOW_BLACK_BALL,
    EXCHANGE_PURPLE_BALL,
    BUY_ADD_1_SCORE,
    BUY_RANDOM_3_BALL,
    BUILD_CARD2_ADD_2_BALL,
    BUILD_RED_BLUE_ADD_2_SCORE,
    BUILD_CHOOSE_1ORDER_BLUE_YELLOW_1ORDER,
    YELLOW_RED_FREE_LEVEL1,
    YELLOW_RED_SEARCH,
    BUILD_ADD_SCORE_2,
    BLUE_BLACK_FREE_LEVEL1,
    BLUE_RED_SEARCH,
    BUILD_YELLOW_BLACK_ADD_2_SCORE,
    BLUE_BLACK_SEARCH,
}

/// <summary>
/// The code of a Gizmos game message (AlvaraBaseMessageBean.code) that ActAMessage switches on;
/// GameOver is the shared result message AlvaraBaseMaster sends (125).
/// </summary>
public static class MsgType
{
    public const int GameStart = 1;
    public const int AddWantedCards = 2;
    public const int GameTurn = 3;
    public const int GamePlayerAction = 4;
    public const int GameOver = 125;
}
