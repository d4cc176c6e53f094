/// <summary>
/// Skill ids for the skillid message field; hero skills run 0 to 13, card skills start at 100 so
/// the two never overlap.
/// </summary>
public class Cita_Skill
{
    //角色技能
    public const int Hero_Kill = 0; //刺杀
    public const int Hero_Steal = 1; //盗窃
    public const int Hero_ResetCards = 2; //弃牌重置(魔法师技能1)
    public const int Hero_ExchangeCards = 3; //交换手牌(魔法师技能2)
    public const int Hero_Tax_King = 4; //国王醒来收税
    public const int Hero_Crown = 5; //国王拿皇冠
    public const int Hero_Tax_Monk = 6; //宗教收税
    /// <summary>
    /// Its text is Cita_Skill_Describe.Hero_Guard, which ties it to role 8, the General.
    /// </summary>
    public const int Hero_Guard = 7;
    public const int Hero_Tax_Businessman = 8; //商人收税
    public const int Hero_Trade = 9; //商人技能
    public const int Hero_GainCards2 = 10; //建筑师技能1
    public const int Hero_BuildCards3 = 11; //建筑师技能2
    public const int Hero_Tax_General = 12; //将军收税
    public const int Hero_DestroyCard1 = 13; //将军技能
    //卡牌技能
    public const int Card_TieJiangPu = 100; //铁匠铺技能
    public const int Card_ShiYanShi = 101; //实验室技能
}
