/// <summary>
/// A message in a game room, as the game server delivers it and as replays record it:
/// {"code":105,"body":"...","fromserver":true}. The body is itself JSON text or a plain string.
/// </summary>
public class MessageBaseBean
{
    public int code;
    public string body;
    public bool fromserver;

    /// <summary>
    /// The room codes the platform handles itself (NetRecvMessage); the games use their own
    /// codes (201..., 301..., 1300..., 1900...) and share 125 (results) and 127 (surrender failed).
    /// 100 is the data sync the games answer a recover request with (their DataSync replays it as
    /// code 100); 117 and 120 are relayed from other clients with the codes this client sends
    /// (NetSendMessage); 105 is what replays of Bricks skip on their first line, the game start
    /// that would load the scene again; 106, 110, 112, 119, 133 and 134 are dropped.
    /// </summary>
    public enum MSG_CODE
    {
        MSG_MOBILE_DATA_SYNC = 100,             // 数据同步
        MSG_MOBILE_FLUSH_ROOMPLAYERS = 101,     // 房间内玩家信息刷新
        MSG_MOBILE_READY = 102,                 // 玩家准备
        MSG_MOBILE_KICK = 103,                  // 踢人
        MSG_MOBILE_SENDGIFT = 104,              // 送礼物
        MSG_MOBILE_GAME_START = 105,            // 游戏开始
        MSG_MOBILE_SHOWSERVERMSG = 107,         // 服务器提示
        MSG_MOBILE_CANCEL_GAME = 108,           // 游戏取消
        MSG_SERVER_DESTROY = 109,               // 服务器关闭
        MSG_MOBILE_CHECK_ROOMSTATUS = 113,      // 房间状态查询结果
        MSG_MOBILE_VOICEMEMBER_ID_CHANGE = 117, // 语音成员id变化
        MSG_MOBILE_COMPETITION_SCORE = 118,     // 比赛成绩
        MSG_MOBILE_CHAT_IN_ROOM = 120,          // 房间聊天
        MSG_MOBILE_SEAT_GOLD_SHORT = 124,       // 入座金币不足
    }
}
