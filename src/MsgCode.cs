/// <summary>
/// Uno's room codes. The server deals (301) and names who goes (302); each request the client
/// sends (odd codes from 303) is answered with the next code up (304, 306, ...). A rejoin's data
/// sync reports in curMsgCode the request the current player still owes.
/// </summary>
public class MsgCode
{
    public enum Code
    {
        Code_Uno_ChooseCast = 303,      // 出牌（cardid -1 为不出）
        Code_Uno_ChooseDraw = 305,      // 抽牌
        Code_Uno_ChooseColor = 307,     // 万能牌选择颜色
        Code_Uno_ChooseDoubt = 309,     // 质疑
        Code_Uno_ChooseUno = 311,       // 喊UNO
        Code_Uno_RequestRecover = 313,  // 重连后请求恢复，服务器以数据同步(100)回复
    }
}
