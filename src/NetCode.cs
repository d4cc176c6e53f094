/// <summary>
/// Love Letter room codes (1000 to 1099). The client sends 1002 for a play, 1009 to surrender and
/// 1010 to ask for its state again (NetSendMsgLoveLetter); the server answers with the same codes.
/// </summary>
public class NetCode
{
    public const int Ll_START = 1000;            // 初始化游戏
    public const int Ll_CHUJU = 1001;            // 有人出局
    public const int Ll_DAPAI = 1002;            // 打牌
    public const int Ll_KANPAI = 1003;           // 看牌
    public const int Ll_QIPAI = 1004;            // 亮牌
    public const int Ll_GUOPAI = 1005;           // 摸牌
    public const int Ll_ZHIXING = 1006;          // 执行卡牌效果
    public const int Ll_READYACTION = 1007;      // 准备行动
    public const int Ll_GAMEKEYINFO = 1008;      // 游戏关键信息
    public const int Ll_TOUXIANG = 1009;         // 认输
    public const int Ll_COMPAREBEFOREEND = 1011; // 结束前比牌
    public const int Ll_OVERTURN = 1012;         // 翻牌
    public const int LL_GAMEOVER = 1013;         // 游戏结束
    public const int Ll_GAMEMESSAGE = 1014;      // 游戏消息
    public const int Ll_TIMENUM = 1015;          // 倒计时
}
