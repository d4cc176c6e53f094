/*
 * Plain data for a gem-and-card game: each player's state, card definitions with their skill
 * flags, decks and box gems, player actions and payments, reconnect snapshots and the end-of-game
 * result. Only Gizmos_PlayerBean has behavior. BuildACard files a card into one of five owned
 * lists by its type and adds its append or build skills to permanent counters. ResetActionNum and
 * ResetCards then refill per-turn counters and clear card use flags from that permanent state.
 * BallNum, CardNum and AllScore are computed again on each read, so they follow the fields and
 * lists directly.
 */
using System.Collections.Generic;
using UnityEngine;

#region -------------------------------Player相关协议-------------------------------
/// <summary>
/// One player's gems, owned cards, limits and turn counters; fields named build...Num are permanent
/// totals, and the matching enable... fields are per-turn copies that ResetActionNum refills from
/// them.
/// </summary>
public class Gizmos_PlayerBean : AlvaraBasePlayerBean
{
    public int score;                               // 分数     ps:赛璐珞卡有
    public int scoreCardsNum;                       // 分数卡数量
    public int black;                               // 黑宝石数量
    public int blue;                                // 蓝宝石数量
    public int yellow;                              // 黄宝石数量
    public int red;                                 // 红宝石数量   
    public int level3CardsNum;                      // 3级卡数量    ps:可使用（限制获得贵族卡）
    public bool forbidSearch;                       // 禁止搜索能力 ps:不能再使用或搜索获得搜索卡，如果拥有弯曲滑行卡才能在本轮搜索一次     可使用
    public bool forbidOrder;                        // 禁止订卡能力 ps:不能再使用或搜索获得订卡卡，如果拥有铝金属蓝卡才能在本轮订一次          可使用
    /// <summary>
    /// Sums only the four colored gems; randomBallNum is not part of this total.
    /// </summary>
    public int BallNum { get { return black + blue + yellow + red; } }             // 宝石总数
    /// <summary>
    /// Counts the five owned card lists; wantCards is not included.
    /// </summary>
    public int CardNum { get { return appendCards.Count + exchangeCards.Count + chooseCards.Count + orderCards.Count + buildCards.Count; } }    // 卡牌总数
    /// <summary>
    /// Starts from score plus scoreCardsNum, then each append card may add the gem total and the
    /// score card count again. Example: score 5, scoreCardsNum 2, 3 gems and one append card with
    /// addScoreEqualBalls gives 5 + 2 + 3 = 10; two such cards would give 13.
    /// </summary>
    public int AllScore    // 总分数
    {
        get
        {
            int s = this.score + this.scoreCardsNum;
            foreach (var item in appendCards)
            {
                var skillBean = item.appendCardSkillBean;
                if (skillBean.addScoreEqualBalls)
                {
                    s += this.BallNum;
                }
                if (skillBean.addScoreEqualScoreCardsNum)
                {
                    s += this.scoreCardsNum;
                }
            }

            return s;
        }
    }

    /// <summary>
    /// Permanent discount totals; in this class they only grow, in BuildACard, one step for each
    /// matching skill flag.
    /// </summary>
    public int buildOrderCardMinus1BallNum;     // 恒星变化桌面订卡需-1宝石卡数量（有效）
    public int buildSearchCardMinus1BallNum;    // 恒星变化搜索卡需-1宝石卡数量（有效）
    public int buildCard2Minus1BallNum;         // 恒星变化桌面卡2需-1宝石卡数量（有效）

    /// <summary>
    /// Per-turn action counters; ResetActionNum sets each of them to zero and nothing in this class
    /// raises them.
    /// </summary>
    public int enableOrderNum;                  // 可以订卡的次数（主要计算出是否可以买恒星变化搜索卡，因为这样可能通过它订卡）
    public int enableChooseBallNum;             // 可以拿取宝石的次数
    public int enableBuildCardNum;              // 可以购买卡牌的次数 （弯曲卡滑行卡大于0）
    public int enableSearchNum;                 // 可以搜索卡牌的次数（恒星变化卡大于0）
    public int enableFreeBuildCard1Num;         // 可以免费购买一级桌面卡次数
    /// <summary>
    /// Per-turn discount counters; BuildACard raises them together with the permanent totals, so a
    /// discount gained mid-turn can be used that same turn.
    /// </summary>
    public int enableBuildOrderCardMinus1BallNum;   // 恒星变化订卡需-1宝石卡数量（有效）
    public int enableBuildSearchCardMinus1BallNum;  // 恒星变化搜索卡需-1宝石卡数量（有效）
    public int enableBuildCard2Minus1BallNum;       // 恒星变化桌面卡2需-1宝石卡数量（有效）

    public int randomBallNum;                       // 灰色宝石数量   可使用
    public bool addSearchOrder;                     // 下次订卡可以搜索一次，如果订卡+能搜索+有恒星变化卡，则显示【搜索】牌
                                                    // 并且搜索牌需要订卡消耗，订卡多余的搜索次数自动改为订卡次数
                                                    // 先搜，并可以使用

    public List<Gizmos_CardBean> appendCards = new List<Gizmos_CardBean>();                // 已拥有的扩展牌
    public List<Gizmos_CardBean> exchangeCards = new List<Gizmos_CardBean>();              // 已拥有的兑换牌（赛璐珞卡）
    public List<Gizmos_CardBean> orderCards = new List<Gizmos_CardBean>();                 // 已拥有的订卡牌（铝金属蓝卡）

    public List<Gizmos_CardBean> chooseCards = new List<Gizmos_CardBean>();                // 已拥有的拿取牌（碳质球颗粒) ps:可使用
                                                                                           // 可以使用碳质球颗粒拿取时，将所有手中的碳质球颗粒【高亮】

    public List<Gizmos_CardBean> buildCards = new List<Gizmos_CardBean>();                 // 已拥有的建造牌（金属玻璃字母形状）

    /// <summary>
    /// Limits start at 5, 1 and 3 and rise by the addBallNum, addOrderNum and addSearchNum of each
    /// append card built.
    /// </summary>
    public int ballMaxNum = 5;         // 最大持球数量 可扩展  ps:可使用（任何一个棕色+球状都会让这张卡片有"1个球"的建造要求）
    public int orderMaxNum = 1;        // 最大订卡数量 可扩展
    public int searchMaxNum = 3;       // 最大搜索上限 可扩展

    public List<Gizmos_CardBean> wantCards = new List<Gizmos_CardBean>();                    // 想要的卡牌列表

    #region 其他方法
    /// <summary>
    /// Color codes 1 to 4 map to black, blue, yellow and red; any other value leaves every count
    /// unchanged.
    /// </summary>
    public void AddBall(int ball)
    {
        switch (ball)
        {
            case 1:
                black++;
                break;
            case 2:
                blue++;
                break;
            case 3:
                yellow++;
                break;
            case 4:
                red++;
                break;
        }
    }

    /// <summary>
    /// Uses the same color codes as AddBall, and any other value changes nothing.
    /// </summary>
    public void MinusBall(int ball)
    {
        switch (ball)
        {
            case 1:
                black--;
                break;
            case 2:
                blue--;
                break;
            case 3:
                yellow--;
                break;
            case 4:
                red--;
                break;
        }
    }

    /// <summary>
    /// Applies a newly built card: counts level 3 cards, adds the card's score, then stores it in
    /// the list for its type and applies the skills that change player counters.
    /// </summary>
    public void BuildACard(Gizmos_CardBean cardBean)
    {
        if (cardBean.level == 3)
        {
            level3CardsNum++;
        }

        // Added for every type, including an unknown type whose card is then stored in no list.
        this.score += cardBean.score;

        switch (cardBean.type)
        {
            case 1:     // 扩展卡
                this.appendCards.Add(cardBean);
                // A type 1 card must carry appendCardSkillBean, since it is read with no null
                // check; AllScore reads it again for every append card.
                var appendSkillBean = cardBean.appendCardSkillBean;
                this.ballMaxNum += appendSkillBean.addBallNum;
                this.orderMaxNum += appendSkillBean.addOrderNum;
                this.searchMaxNum += appendSkillBean.addSearchNum;
                // Each discount flag raises both the permanent and the per-turn counter, so the
                // two stay in step until the next ResetActionNum.
                if (appendSkillBean.buildOrderCardMinus1Ball)
                {
                    this.buildOrderCardMinus1BallNum++;
                    this.enableBuildOrderCardMinus1BallNum++;
                }
                if (appendSkillBean.buildSearchCardMinus1Ball)
                {
                    this.buildSearchCardMinus1BallNum++;
                    this.enableBuildSearchCardMinus1BallNum++;
                }
                if (appendSkillBean.buildCard2Minus1Ball)
                {
                    this.buildCard2Minus1BallNum++;
                    this.enableBuildCard2Minus1BallNum++;
                }
                // Forbid flags are only ever set to true here; nothing in this class sets them
                // back to false.
                if (appendSkillBean.forbidOrder)
                {
                    this.forbidOrder = true;
                }
                if (appendSkillBean.forbidSearch)
                {
                    this.forbidSearch = true;
                }
                break;
            case 2:     // 兑换卡
                this.exchangeCards.Add(cardBean);
                break;
            case 3:     // 订卡卡
                this.orderCards.Add(cardBean);
                break;
            case 4:     // 拿取卡
                this.chooseCards.Add(cardBean);
                break;
            case 5:     // 建造卡
                this.buildCards.Add(cardBean);
                // Of all the build skill flags, only buildCard2Minus1Ball changes player state in
                // this class; a type 5 card must carry buildCardSkillBean.
                var skillBean = cardBean.buildCardSkillBean;
                if (skillBean.buildCard2Minus1Ball)
                {
                    this.buildCard2Minus1BallNum++;
                    this.enableBuildCard2Minus1BallNum++;
                }
                break;
            // The card is not stored, so CardNum leaves it out, but its level and score were
            // already counted above.
            default:
                break;
        }
    }

    /// <summary>
    /// Clears hasUse on the four lists of usable cards; append cards are left alone, since their
    /// effects apply at build time or in AllScore.
    /// </summary>
    public void ResetCards()
    {
        foreach (var item in exchangeCards)
        {
            item.hasUse = false;
        }
        foreach (var item in orderCards)
        {
            item.hasUse = false;
        }
        foreach (var item in chooseCards)
        {
            item.hasUse = false;
        }
        foreach (var item in buildCards)
        {
            item.hasUse = false;
        }
    }

    /// <summary>
    /// Begins a new turn: sets the action counters and addSearchOrder back to zero or false, then
    /// copies the permanent discount totals into the per-turn ones. Each discount gained so far is
    /// then available once more this turn.
    /// </summary>
    public void ResetActionNum()
    {
        this.addSearchOrder = false;
        this.enableBuildCardNum = 0;
        this.enableOrderNum = 0;
        this.enableChooseBallNum = 0;
        this.enableSearchNum = 0;
        this.enableFreeBuildCard1Num = 0;

        this.enableBuildCard2Minus1BallNum = this.buildCard2Minus1BallNum;
        this.enableBuildOrderCardMinus1BallNum = this.buildOrderCardMinus1BallNum;
        this.enableBuildSearchCardMinus1BallNum = this.buildSearchCardMinus1BallNum;
    }

    #endregion
}

// 卡牌相关
public class Gizmos_CardBean
{
    public int id;
    public int color;
    /// <summary>
    /// Selects how BuildACard files the card: 1 append, 2 exchange, 3 order, 4 choose, 5 build;
    /// other values go into no list.
    /// </summary>
    public int type;
    public int level;
    public int payNum;
    public int payColor;
    public int score;
    public int skillType;   // 技能类型
    // （技能细节声明）
    public Gizmos_AppendCardSkillBean appendCardSkillBean;        // 扩展
    public Gizmos_ExchangeCardSkillBean exchangeCardSkillBean;    // 兑换
    public Gizmos_OrderCardSkillBean orderCardSkillBean;          // 订卡
    public List<int> chooseBallSkillToRandomColors;               // 拿取（随机的颜色）
    public Gizmos_BuildCardSkillBean buildCardSkillBean;          // 建造

    // 此字段为购买加成卡牌专用
    public bool hasUse;
}

public class Gizmos_AppendCardSkillBean
{
    /// <summary>
    /// Added to the player's gem, order and search limits when a card with this skill is built.
    /// </summary>
    public int addBallNum;
    public int addOrderNum;
    public int addSearchNum;

    public bool buildOrderCardMinus1Ball;       // 建造订卡需-1宝石
    public bool buildSearchCardMinus1Ball;      // 建造搜索卡需-1宝石
    public bool buildCard2Minus1Ball;           // 建造桌面卡2需-1宝石

    public bool forbidSearch;
    public bool forbidOrder;
    /// <summary>
    /// When true, AllScore counts scoreCardsNum one more time for this card.
    /// </summary>
    public bool addScoreEqualScoreCardsNum;   // 分数按靛青分数卡
    /// <summary>
    /// When true, AllScore adds the player's current gem total, so the score rises and falls as
    /// gems are gained or spent.
    /// </summary>
    public bool addScoreEqualBalls;           // 分数按棕色+球状           // 1、没有建造时数量直接计算
                                              // 2、建造中数量实时计算，使用了棕色+球状反而分数减少
                                              // 3、前2个均有此效果时直接计算
}

public class Gizmos_ExchangeCardSkillBean
{
    /// <summary>
    /// A list of possible trades, each described by one Gizmos_ExchangeBallBean.
    /// </summary>
    public List<Gizmos_ExchangeBallBean> exchangeList;       // 兑换宝石（可兑换多种宝石，现根据实际情况只返回其中一种）
}

public class Gizmos_ExchangeBallBean
{
    /// <summary>
    /// A trade of fromNum gems of fromColor for toNum gems of toColor.
    /// </summary>
    public int fromColor;
    public int fromNum;
    public int toColor;
    public int toNum;
}

public class Gizmos_OrderCardSkillBean
{
    public bool choose1Ball;             // 选择自己场上球颜色 +1个
    public bool random1Ball;             // 随机1个
    public bool random3Ball;             // 随机3个
    public bool add1Score;               // 传染玻璃黑心卡+1
}

public class Gizmos_BuildCardSkillBean
{
    public bool blackChooseBall;        // 自选1棕球
    public bool blueChooseBall;         // 自选1靛球
    public bool yellowChooseBall;       // 自选1黄球
    public bool redChooseBall;          // 自选1红球

    public bool blackAdd1Score;          // 棕色+1分
    public bool blueAdd1Score;          // 靛青+1分
    public bool yellowAdd1Score;        // 黄色+1分
    public bool redAdd1Score;           // 红色+1分

    public bool blackAdd2Score;         // 棕色+2分
    public bool blueAdd2Score;          // 靛青+2分
    public bool yellowAdd2Score;        // 黄色+2分
    public bool redAdd2Score;           // 红色+2分

    public bool blackAppendOrder;         // 棕色增加订卡次数卡
    public bool blueAppendOrder;          // 靛青增加订卡次数卡
    public bool yellowAppendOrder;        // 黄色增加订卡次数卡
    public bool redAppendOrder;           // 红色增加订卡次数卡

    public bool blackAppendSearch;        // 棕色增加搜索卡
    public bool blueAppendSearch;         // 靛青增加搜索卡
    public bool yellowAppendSearch;       // 黄色增加搜索卡
    public bool redAppendSearch;          // 红色增加搜索卡

    public bool blackAppendFreeBuyBuildLevel1Card;      // 棕色增加免费购买一级建造卡
    public bool blueAppendFreeBuyBuildLevel1Card;       // 靛青增加免费购买一级建造卡
    public bool yellowAppendFreeBuyBuildLevel1Card;     // 黄色增加免费购买一级建造卡
    public bool redAppendFreeBuyBuildLevel1Card;        // 红色增加免费购买一级建造卡

    /// <summary>
    /// These two pairs are not read by BuildACard; only buildCard2Minus1Ball below changes the
    /// player's discount counters there.
    /// </summary>
    public bool buildOrderCardChoose2Ball;      // 金属字母形状H，可购卡需-1、拿2个子（扩展卡与下面一个互斥：别的加分数了）
    public bool buildOrderCardAdd2Score;        // 金属字母形状H，可购卡需-1、+2分数（扩展卡与上面一个互斥：别的就不拿子了）

    public bool buildCard2Choose2Ball;          // 金字母形状R，可购卡2需-1、拿2个子（扩展卡与下面一个互斥：别的加分数了）
    public bool buildCard2Minus1Ball;           // 金字母形状R，可购卡2需-1、（扩展卡与上面一个互斥：别的就不拿子了）
}

#endregion

#region -------------------------------game相关协议-------------------------------
//  游戏数据
public class Gizmos_GameDataBean
{
    /// <summary>
    /// The draw piles for card levels 1, 2 and 3.
    /// </summary>
    public List<Gizmos_CardBean> cards1;     // 牌堆1
    public List<Gizmos_CardBean> cards2;     // 牌堆2
    public List<Gizmos_CardBean> cards3;     // 牌堆3
    
    /// <summary>
    /// Gems left in the box, as a list of ints.
    /// </summary>
    public List<int> boxBalls;               // 箱子里的球数据（剩下的）
}
#endregion

#region -------------------------------action相关协议-------------------------------
public class Gizmos_PlayerActionBean
{
    public int playerId;
    public int playerSeat;
    public int actionType;                  // 操作类型
    public int chooseBallIndex;             // 卡片获取的球拿几个（碳质球颗粒）
    public int cardFrom;                    // 拿了哪个桌面的牌
    /// <summary>
    /// The card's id rather than its position in a list.
    /// </summary>
    public int cardIndex;                   // 牌索引 对应id
    public int randomBallIndex;

    public List<int> pullBalls;
    public Gizmos_PayBallActionBean payBalls;
    /// <summary>
    /// Defaults to 10 whenever the sender does not set it.
    /// </summary>
    public int actionTime = 10;             // 倒计时时间

    public bool isrobot;                    // 用来区分超时的时候是否服务器出牌提示
}
#endregion

#region -------------------------------pay相关协议-------------------------------
public class Gizmos_PayBallActionBean
{
    /// <summary>
    /// The gems a player pays, with any card trades listed separately in useCardActions.
    /// </summary>
    public List<int> payBalls;

    public List<Gizmos_PayBallCardActionBean> useCardActions;   // 使用的卡
}

public class Gizmos_PayBallCardActionBean
{
    /// <summary>
    /// Each entry records one owned card used during payment, turning num gems of useBall into
    /// toBall.
    /// </summary>
    public int cardIndex;               // 卡牌索引
    public int useBall;                 // 使用的颜色
    public int toBall;                  // 变成的颜色
    public int num;                     // 数量
}
#endregion

#region -------------------------------Recover相关协议-------------------------------
/// <summary>
/// A full snapshot for rebuilding a game in progress: hidden and face-up piles for each level, box
/// and table gems, every player's state and the current search and turn flags.
/// </summary>
public class Gizmos_RecoverDataBean : AlvaraBaseRecoverBean
{
    public int startSeat;                           // 先手位
    public List<Gizmos_CardBean> cards1;             // 隐蔽牌堆
    public List<Gizmos_CardBean> cards2;             // 隐蔽牌堆
    public List<Gizmos_CardBean> cards3;             // 隐蔽牌堆
    public List<Gizmos_CardBean> cards1_show;        // 明牌牌堆
    public List<Gizmos_CardBean> cards2_show;        // 明牌牌堆
    public List<Gizmos_CardBean> cards3_show;        // 明牌牌堆

    public List<int> boxBalls;                      // 箱子里的宝石数量
    public List<int> showBalls;                     // 桌上的宝石数量

    public List<Gizmos_PlayerBean> playersData;      // 玩家数据

    /// <summary>
    /// Zero means no search is in progress; any other value names the pile being searched.
    /// </summary>
    public int nowSearchCardFrom;                   // 当前正在搜索的牌堆（0 代表不是处于搜索状态）

    public bool isNeedPullBall;                     // 是否需要强制出牌
    public bool isFirstAct;                         // 是不是所有玩家当前的第一次行动
}

#endregion

#region -------------------------------Game Over相关协议-------------------------------
/// <summary>
/// The final state of every player, from which totals such as AllScore can be read.
/// </summary>
public class Gizmos_GameOverBean : AlvaraBaseGameOverBean
{
    public List<Gizmos_PlayerBean> players;      // 玩家信息
}
#endregion
