using System.Collections.Generic;

/// <summary>
/// 牌桌数据
/// Hero ids on the table for the round, which are picked, shown face up or hidden, the killed and
/// robbed hero (-1 for none) and the building deck with its discard pile.
/// </summary>
[System.Serializable]
public class Cita_TableData
{
    public List<int> heroRoles = new List<int>();          // 本轮可选的角色
    public List<int> selectedHeroRoles = new List<int>();  // 已被选择的角色
    public List<int> showHeroRoles = new List<int>();      // 明弃的角色
    public List<int> hideHeroRoles = new List<int>();      // 暗弃的角色
    public int killheroId = -1;                            // 被刺杀的角色
    public int stealheroId = -1;                           // 被偷窃的角色
    public List<int> freeCards = new List<int>();          // 牌堆
    public List<int> abandonCards = new List<int>();       // 弃牌堆

    /// <summary>
    /// 重置牌桌数据
    /// </summary>
    public void InitTableData()
    {
        heroRoles.Clear();
        selectedHeroRoles.Clear();
        showHeroRoles.Clear();
        hideHeroRoles.Clear();
        killheroId = -1;
        stealheroId = -1;
    }
}
