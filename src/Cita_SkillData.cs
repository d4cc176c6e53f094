using System.Collections.Generic;

/// <summary>
/// 技能数据
/// What a player sends to use a skill: the skill id (Cita_Skill) and its targets.
/// </summary>
[System.Serializable]
public class Cita_SkillData
{
    public int skillid = -1;                      // -1: none (a robot skill that found no target)
    public int targetHeroid = -1;                 // 刺杀、偷窃的角色
    public int targetUserid;                      // 交换手牌、破坏建筑的玩家
    public int destroyCardid;                     // 被破坏的建筑
    public List<int> cards = new List<int>();     // 重置的手牌
    public List<int> abandonCards = new List<int>(); // 丢弃的手牌

    public Cita_SkillData()
    {
    }

    public Cita_SkillData(int skillid)
    {
        this.skillid = skillid;
    }
}
