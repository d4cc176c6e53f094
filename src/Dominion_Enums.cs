/// <summary>
/// How the Dominion table runs. A seated player's game is set as Net (NetRecvMessage,
/// Dominion_GameProcedure) and tested as Play (the action buttons) and ONLINE (the sends): the
/// three names are the one mode. AI is a game against the computer (a player with userid 0),
/// Watch a spectator, PlayVideo a replayed record.
/// </summary>
public enum Dominion_RunMode
{
    None = 0,
    Net = 1,
    Play = Net,
    ONLINE = Net,
    AI = 2,
    Watch = 3,
    PlayVideo = 4,
}

/// <summary>
/// Where a card object lies on the table: the supply piles (Purchase the kingdom cards, Cash the
/// treasures, Score the victory cards), the player's hand, the played ("shown") row, the draw pile
/// (Ready), the discard pile (Abandon), the Harbinger pick and a pop-up window.
/// </summary>
public enum WarCardPosition
{
    Purchase,
    Cash,
    Score,
    Hand,
    Shown,
    Ready,
    Abandon,
    Harbinger,
    Window,
}

/// <summary>
/// What tapping a hand card does at the moment: play it (DaPai), nothing (OutTurn), discard it
/// (QiPai), trash it (YiChu), or pick it for a card's effect (Throne Room 王座 WangZuo, 加臣
/// JiaChen, 护城河 HuChenghe, 矿坑 KuangKeng, 钱庄 QianZhuang).
/// </summary>
public enum HandCardStatus
{
    OutTurn,
    DaPai,
    QiPai,
    YiChu,
    WangZuo,
    JiaChen,
    HuChenghe,
    KuangKeng,
    QianZhuang,
}

/// <summary>
/// What the Sentry player does with each revealed card (SentryCardBean.action): keep it (Idle),
/// discard it, or trash it (Bury).
/// </summary>
public enum SentryCardAction
{
    Idle = 0,
    Discard = 1,
    Bury = 2,
}

/// <summary>
/// The action buttons under UIRoot/Actions; each value is its button's sibling index in the
/// default layout (Dominion_UIRootController.ChangeButtons).
/// </summary>
public enum Buttons
{
    JieShuXingDong,     //结束行动
    JieShuGouMai,       //结束购买
    ZiDongDaChuQianBi,  //自动打出钱币
    QueRenXuanZe,       //确认选择
    QueRenQiDiao,       //确认弃掉
    QueRenShunXu,       //确认顺序
    TiaoGuo,            //跳过
    BaoLiu,             //保留
    DaChuXingDongKa,    //打出行动卡
    BuDaChu,            //不打出
    QueRenYiChu,        //确认移除
    BuYiChu,            //不移除
    FaDongJiNeng,       //发动技能
    BuFaDongJiNeng,     //不发动技能
}

/// <summary>
/// Card codes: 101 to 126 the kingdom cards, 127 to 129 the treasures (copper, silver, gold),
/// 130 to 133 the victory cards and the curse (the supply lists in Dominion_GameProcedure: a
/// starting hand is seven 127 and three 130). The name of a code is the name of its card object.
/// Kingdom cards the code names (109 市集, 111 间谍, 117 嘉年华, 124 哨所) carry their names; the
/// others are named by code.
/// </summary>
public enum CardKind
{
    Card101 = 101,
    Card102,
    Card103,
    Card104,
    Card105,
    Card106,
    Card107,
    Card108,
    Market,         //109 市集
    Card110,
    Spy,            //111 间谍
    Card112,
    Card113,
    Card114,
    Card115,
    Card116,
    Festival,       //117 嘉年华
    Card118,
    Card119,
    Card120,
    Card121,
    Card122,
    Card123,
    Sentry,         //124 哨所
    Card125,
    Card126,
    Copper,         //127
    Silver,         //128
    Gold,           //129
    Estate,         //130
    Duchy,          //131
    Province,       //132
    Curse,          //133
}
