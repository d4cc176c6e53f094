using System.Collections.Generic;

/// <summary>
/// 技能结果
/// What a skill gave the player: coins (negative when paid) and cards drawn.
/// </summary>
[System.Serializable]
public class Cita_SkillResult
{
    public int coin;
    public List<int> cards = new List<int>();
}
