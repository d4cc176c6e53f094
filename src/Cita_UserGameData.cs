/// <summary>
/// 房间内玩家的游戏数据: the platform's UserGameData under Citadels' name.
/// </summary>
public class Cita_UserGameData : UserGameData
{
}
