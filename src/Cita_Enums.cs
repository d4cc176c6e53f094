/// <summary>
/// 角色技能, keys of Cita_PlayerData.skill; the values are the Cita_Skill hero skill ids 0 to 13.
/// </summary>
public enum Skill
{
    Skill_Kill = 0,        // 刺杀
    Skill_Steal = 1,       // 盗窃
    Skill_Resetcards = 2,  // 弃牌重置
    Skill_Exchangecards = 3, // 交换手牌
    Skill_Kingtax = 4,     // 国王收税
    Xxxx = 5,              // 国王拿皇冠
    Skill_Monktax = 6,     // 宗教收税
    Xxxx2 = 7,
    Skill_Businesstax = 8, // 商人收税
    Xxxx3 = 9,
    Skill_Gaincard2 = 10,  // 建筑师摸两张牌
    Xxxx4 = 11,
    Skill_Generaltax = 12, // 将军收税
    Skill_Destroycard = 13 // 将军破坏建筑
}

/// <summary>
/// 卡牌技能, keys of Cita_PlayerData.cardSkill; the values are Cita_Skill.Card_TieJiangPu (card 22)
/// and Cita_Skill.Card_ShiYanShi (card 25).
/// </summary>
public enum CardSkill
{
    CardSkill_MoreRoundGold = 100,
    CardSkill_MoreRoundCards = 101
}

/// <summary>
/// 带技能的建筑 (card 22 and card 25), same numbers as CardSkill.
/// </summary>
public enum BuildType
{
    Library = 100,
    Observatory = 101
}

/// <summary>
/// 角色承担技能面板的动作
/// </summary>
public enum ActionByHero_Type
{
    None,
    Kill_Hero,   // 刺杀
    Steal_Hero   // 偷窃
}

/// <summary>
/// 玩家面板被点击时做什么
/// </summary>
public enum Cita_ClickPanelType
{
    None,
    Type_ExchangeCards, // 魔术师交换手牌
    Type_DestroyCard    // 将军破坏建筑
}

/// <summary>
/// 手牌选择方式
/// </summary>
public enum Cita_HandCardSelectedType
{
    Type_Build,        // 建造，单选
    Type_Reset,        // 魔术师重置，多选
    Type_AbandonCard   // 弃牌，多选
}

/// <summary>
/// 角色预览放大时的移动方向
/// </summary>
public enum Cita_PrevieWard
{
    CENTER,
    UP,
    DOWN,
    LEFT,
    RIGHT
}
