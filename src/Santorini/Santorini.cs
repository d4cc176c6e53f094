/*
 * Plain data classes exchanged with the server. ReceiveMessageBean wraps an incoming message with
 * a code and a string body, and SynData is the sync payload holding the player list and the
 * board's DeskBean list. PlayerBean carries both a player's profile and the per-turn selection
 * results, such as chosen positions, candidate indexes and card ids. GameOverData, CardBean,
 * moveOtherBean and ExtraDataBean hold settlement, card, move and vote results. Most integer ids
 * and indexes default to -1, so an unset value can be told apart from index 0.
 */
using System.Collections.Generic;
using System;

namespace Santorini
{
    /// <summary>
    /// 接收服务器消息的body结构
    /// </summary>
    public class ReceiveMessageBean
    {
        public ReceiveMessageType code;
        public string body;
        public bool fromserver;
        public long timestamp;
    }

    /// <summary>
    /// 同步数据的客户端到服务器实体
    /// </summary>
    [System.Serializable]
    public class SynData
    {
        /// <summary>
        /// The -1 here and in the counts below marks a field not yet filled, so a missing value is
        /// not read as zero.
        /// </summary>
        public int userid = -1;
        public List<PlayerBean> players;
        public List<DeskBean> gameData;
        public int gameState; // 用于通知开始游戏
        public int capcount = -1; // 棋子
        public int floor1count = -1;
        public int floor2count = -1;
        public int floor3count = -1;
        public int currentCode; // 通知当前指令
        /// <summary>
        /// Player data that goes with currentCode, so the receiver reads the instruction and its
        /// details from one message.
        /// </summary>
        public PlayerBean currentCodeData;
        public string message;
        public int delay; // 延迟时间
    }

    /// <summary>
    /// 玩家道具
    /// </summary>
    [System.Serializable]
    public class PlayerBean
    {
        // 客户端主动设置的信息
        public int userid = -1;
        public int seatnum = -1; // 座位
        public int playerindex = -1;
        public string nickname;
        public string iconurl;
        public bool isonline;
        public bool isready;
        public List<string> skinurl;
        public bool isvip;

        public int positionindex = -1; // 选择了某个位置落子
        public int positionindex1 = -1; // 选择了建筑并修筑的位置列表（修筑时为【同层，下层】，放棋时为[上层，下层]）
        public List<int> positionindexs; // 选择了某个道具的位置列表

        public List<moveOtherBean> moveinfos; // 移动斗争成功的木棒位置列表

        public int fromindex = -1; // 记录上一步成功的选择位置(放棋子时返回上层索引，移动木棒时返回木棒的位置)

        public int selectedindex = -1; // 被选中可操作的索引位置（棋子落子时的建筑物索引，移动木棒后的建筑物索引）

        public List<int> removedbuildindexs; //强制电梯移除建筑的索引

        public List<int> possibleremoveindexs;

        public bool isrelay = false; // 是否与上一个摆子一致

        public List<int> possibleindexs; // 可以操作的索引列表

        // 拿到的随机卡牌列表
        public List<int> cards;

        // 选择的卡牌列表（6个）
        public List<int> selectedgodcards;

        // 可能的卡牌列表（来自玩家的牌)
        public List<int> possiblegodcards;

        // 当前第3步可以是否可以使用道具
        public bool godcanuse = false;

        // 玩家道具消息记录
        public ReceiveMessageBean godaction;

        public int godcard = -1; // 玩家拥有的卡牌
        public int finallygodcard = -1; // 最终由多人随机表决的卡牌
        public int finallyuserid = -1; // 最终由多人随机表决的卡牌对应的用户ID
        public int usedgodcard = -1; // 被使用的牌

        public bool onceonly = false; // 是否为上一次的卡牌

        /// <summary>
        /// Per-player counterparts of the SynData totals, with the same -1 default for unset.
        /// </summary>
        public int buildcount = -1;
        public int capcount = -1;
        public int floor1count = -1;
        public int floor2count = -1;
        public int floor3count = -1;

        //阿波罗（木棒位置映射表，key为走了一步的木棒位置，value为对应的可以搭建的位置数组）
        public Dictionary<string, List<int>> possibleindexmap;

        // 雅典娜（当前木棒是否还可以跳跃）
        public bool hasthirdbuilder;
    }

    /// <summary>
    /// 玩家.卡牌实体
    /// </summary>
    [System.Serializable]
    public class DeskBean
    {
        // 层级
        public int floor;
        // 是否盖顶
        public bool iscap;
        // 盖的人
        public int userid = -1;
        // 可选择
        public bool selected;
    }

    /// <summary>
    /// 游戏结算数据
    /// </summary>
    [System.Serializable]
    public class GameOverData
    {
        public List<GameResultPlayerBean> playerlist;
        public int gamecosttime;
        public int countor;
    }

    /// <summary>
    /// 单个玩家的结算数据
    /// </summary>
    [System.Serializable]
    public class GameResultPlayerBean
    {
        public int userid;
        public int gold;
        public int standings;
        public int exp;

        public int sortnum;

        public string nickname;
    }

    /// <summary>
    /// 卡牌双向实体
    /// </summary>
    [System.Serializable]
    public class CardBean
    {
        /// <summary>
        /// CardControl holds one of these as its bean.
        /// </summary>
        public int id;
        public string description;
    }

    /// <summary>
    /// 其他木棒移动实体
    /// </summary>
    [System.Serializable]
    public class moveOtherBean
    {
        /// <summary>
        /// One move from fromindex to positionindex; PlayerBean.moveinfos holds a list of these,
        /// and -1 marks an end not set.
        /// </summary>
        public int fromindex = -1;
        public int positionindex = -1;
    }

    /// <summary>
    /// 多方表决结果数据
    /// </summary>
    [System.Serializable]
    public class ExtraDataBean
    {
        /// <summary>
        /// Unlike the PlayerBean fields of the same names, these have no -1 default and start at 0.
        /// </summary>
        public int usedgodcard;
        public int selectedindex;
    }

}
