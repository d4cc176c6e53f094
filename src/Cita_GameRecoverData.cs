using System.Collections.Generic;
/// <summary>
/// Snapshot of a running game sent so a reconnecting client can rebuild the table, whose turn it is
/// and the countdown.
/// </summary>
public class Cita_GameRecoverData
{
    public int currentPlayerId; // 当前正在操作的玩家ID
    public int currentHeroId;   // 当前正在操作的角色ID
    public int currentCrownPlayerID; // 当前拥有皇冠的玩家ID
    public Cita_TableData tableData; // 当前玩家展示区数据
    public List<Cita_PlayerData> playerDataList; // 所有玩家数据
    public int timeLeft; // 当前剩余倒计时
    public int nowMsgCode; // 现在的操作状态
    public bool isMovie; // 当前是否在播动画
    public List<int> forPickCardList; // 已经选取的牌
    public int roundNum; // 轮数
}
