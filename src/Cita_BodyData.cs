/// <summary>
/// Holds the string keys for the fields of a protocol message. The keys cover the code, body and
/// timeout, and the acting and target users and heroes. They also cover cards, skills with their
/// data and results, game over, and the player, display-area, role-panel and replay state. The rest
/// are flags for server origin, gold and card gains, last display and sync error. Every constant's
/// value is exactly its own name, so cardid, cardids and cards are three separate keys.
/// </summary>
public class Cita_BodyData
{
    /** 协议码 */
    public const string code = "code";
    /** 数据体 */
    public const string body = "body";
    /** 延时时间 */
    public const string timeout = "timeout";
    /** 用户id */
    public const string userid = "userid";
    /** 目标用户id */
    public const string targetUserid = "targetUserid";
    /** 使用角色id */
    public const string heroid = "heroid";
    /** 目标使用角色id */
    public const string targetHeroid = "targetHeroid";
    /** 使用卡牌id */
    public const string cardid = "cardid";
    /** 使用技能id */
    public const string skillid = "skillid";
    /** 多张卡牌合集 */
    public const string cards = "cards";
    /** 技能需要的数据 */
    public const string skilldata = "skilldata";
    /** 技能使用结果 */
    public const string skillresult = "skillresult";
    /** 游戏是否结束 */
    public const string gameOver = "gameOver";
    /** 所有玩家数据数组 */
    public const string playerDatas = "playerDatas";
    /** 展示区数据 */
    public const string tableData = "tableData";
    /** 角色选择面板 */
    public const string heroRoles = "heroRoles";
    /** 隐藏角色卡片数据 */
    public const string hideHeroRoles = "hideHeroRoles";
    /** 明牌角色卡片数据 */
    public const string showHeroRoles = "showHeroRoles";
    /** 复盘信息 */
    public const string gameRecoverData = "gameRecoverData";

    /** 是否是服务器传来的数据 */
    public const string fromserver = "fromserver";
    /** 获取金币数量 */
    public const string goldnum = "goldnum";
    /** 获取卡牌id */
    public const string cardids = "cardids";
    /** 是否是最后一次发送的表现 */
    public const string isLast = "isLast";
    /** 是否数据同步异常 */
    public const string dataError = "dataError";
}
