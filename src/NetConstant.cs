/// <summary>
/// Game server message codes by game, for the places that compare a recorded code (nowMsgCode)
/// with the codes the game's handler parses. Same numbers as Wonder_MsgCode.
/// </summary>
public class NetConstant
{
    public const int WONDER_125 = 125; //游戏结束
    public const int WONDER_301 = 301; //首次加载_构建所有玩家的信息
    public const int WONDER_302 = 302; //开始选择部落版图
    public const int WONDER_303 = 303; //选择部落版图结束
    public const int WONDER_304 = 304; //操作阶段开始
    public const int WONDER_305 = 305; //操作完成
    public const int WONDER_306 = 306; //技能使用阶段开始
    public const int WONDER_307 = 307; //技能使用完成
    public const int WONDER_308 = 308; //部落开战
}
