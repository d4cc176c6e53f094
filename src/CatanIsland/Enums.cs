namespace CatanIsland
{
    /// <summary>
    /// The server's turn types in message 202 (ServerPlayerActionBean.actionType). 4 (use card)
    /// and 5 (next turn) are answered by the server itself; 12 to 16 are handled by number.
    /// </summary>
    public static class AllCode
    {
        public const int SERVER_ACTIONTYPE_FIRST_VILLAGE = 1; //第一次放村庄
        public const int SERVER_ACTIONTYPE_FIRST_ROAD = 2;    //第一次放道路
        public const int SERVER_ACTIONTYPE_THIEF = 6;         //盗贼出现
        public const int SERVER_ACTIONTYPE_THIEF_ROB = 7;     //盗贼抢夺
    }

    /// <summary>
    /// A tile's hexagonResource: 1 wood, 2 brick, 3 sheep, 4 rice, 5 stone; 0 is the tile that
    /// yields nothing.
    /// </summary>
    public enum PiceType
    {
        BLUEOCEAN = 0,
    }

    /// <summary>
    /// Where the local player is in a turn.
    /// </summary>
    public enum PlayerActionState
    {
        Idle,       //普通
        RoadCard,   //使用道路卡后修路
        GameOver,   //游戏结束
    }

    /// <summary>
    /// PlayerActionBean.actionType of a move (code 301 sent, 203 received): 1 build, 2 road,
    /// 3 level up, 4 bank trade, 6 place robber, 7 rob, 8 buy card, 9 use card, 11 dice; 13, 14
    /// and 15 are the harvest, monopoly and discard answers.
    /// </summary>
    public enum PlayerBehavior
    {
        BUILD = 1,          //修建村庄
        ROAD = 2,           //修建道路
        LEVELUP = 3,        //升级建筑
        EXCHANGE = 4,       //交易资源
        ROB = 6,            //放置强盗
        ROBFROMTHETOP = 7,  //强盗抢夺
        BUYCARD = 8,        //购买卡牌
        USECARD = 9,        //使用卡牌
        FINISHACTION = 10,  //结束行动
        DICE = 11,          //投骰子
    }
}
