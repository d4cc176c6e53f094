/*
 * Holds one player's state during a match and rebuilds their per-round hero abilities.
 * ResetHeroInfo clears the skill tables and the build and pick counts. It then refills them from
 * the hero id and from the buildings already in buildCards, and leaves coins, score and cards
 * untouched.
 */
using System.Collections.Generic;

/// <summary>
/// 玩家数据
/// </summary>
[System.Serializable]
public class Cita_PlayerData
{
    public string nickName;
    public int userid;
    public string iconUrl;
    public List<string> skinUrlList;
    public int seatNum;
    public bool isvip;
    public int coin;
    public int score;
    public List<int> cards = new List<int>();
    public List<int> buildCards = new List<int>();
    /// <summary>
    /// 角色拥有的特殊方法
    /// true 没有使用，false 使用过
    /// </summary>
    public Dictionary<string, bool> skill = new Dictionary<string, bool>();

    /// <summary>
    /// Filled by ResetHeroInfo from buildCards. Its keys are CardSkill enum values as strings, and
    /// every entry is added as false.
    /// </summary>
    public Dictionary<string, bool> cardSkill = new Dictionary<string, bool>();

    /// <summary>
    /// Numeric keys that accompany the skill entries, in the numbering that
    /// Cita_AudioManager.PlaySoundHeroSkill switches on. For example, hero 8 gets 12 and 13.
    /// </summary>
    public List<int> skillKeys = new List<int>();

    //建造权
    public int buildNum = 1;
    //抽牌数
    public int pickNum = 1;

    public int heroid;
    /// <summary>
    /// 角色是否会出现 默认不出现
    /// </summary>
    public bool isHeroAppear;

    /// <summary>
    /// 重置角色信息与技能
    /// </summary>
    /// <param name="heroid"></param>
    public void ResetHeroInfo(int heroid, bool isHeroAppear = false)
    {
        this.heroid = heroid;
        this.isHeroAppear = isHeroAppear;
        skill.Clear();
        skillKeys.Clear();
        cardSkill.Clear();
        buildNum = 1;
        pickNum = 1;
        // Keys are enum values turned into strings, such as ((int)Skill.Skill_Kill).ToString().
        // Hero ids outside 1 to 8 leave skill and skillKeys empty. Heroes 4 to 7 get a second
        // entry, Xxxx to Xxxx4, which is added as true while every other entry starts as false.
        switch (heroid)
        {
            case 1:
                skill.Add(((int)Skill.Skill_Kill).ToString(), false);
                skillKeys.Add(0);
                break;
            case 2:
                skill.Add(((int)Skill.Skill_Steal).ToString(), false);
                skillKeys.Add(1);
                break;
            case 3:
                skill.Add(((int)Skill.Skill_Resetcards).ToString(), false);
                skill.Add(((int)Skill.Skill_Exchangecards).ToString(), false);

                skillKeys.Add(2);
                skillKeys.Add(3);
                break;
            case 4:
                skill.Add(((int)Skill.Skill_Kingtax).ToString(), false);
                skill.Add(((int)Skill.Xxxx).ToString(), true);
                skillKeys.Add(4);
                skillKeys.Add(5);
                break;
            case 5:
                skill.Add(((int)Skill.Skill_Monktax).ToString(), false);
                skill.Add(((int)Skill.Xxxx2).ToString(), true);
                skillKeys.Add(6);
                skillKeys.Add(7);
                break;
            case 6:
                skill.Add(((int)Skill.Skill_Businesstax).ToString(), false);
                skill.Add(((int)Skill.Xxxx3).ToString(), true);
                skillKeys.Add(8);
                skillKeys.Add(9);
                break;
            case 7:
                skill.Add(((int)Skill.Skill_Gaincard2).ToString(), false);
                skill.Add(((int)Skill.Xxxx4).ToString(), true);
                skillKeys.Add(10);
                skillKeys.Add(11);
                // This is the only case that changes a count: hero 7 gets a buildNum of 3 instead
                // of the reset value of 1.
                buildNum = 3;
                break;
            case 8:
                skill.Add(((int)Skill.Skill_Generaltax).ToString(), false);
                skill.Add(((int)Skill.Skill_Destroycard).ToString(), false);
                skillKeys.Add(12);
                skillKeys.Add(13);
                break;

        }



        // These checks run after the clears above, so owning building 22 or 25 adds its card skill
        // again on every reset. Both can be present together.
        if (buildCards.Contains(22))
        {
            cardSkill.Add(((int)CardSkill.CardSkill_MoreRoundGold).ToString(), false);
        }
        if (buildCards.Contains(25))
        {
            cardSkill.Add(((int)CardSkill.CardSkill_MoreRoundCards).ToString(), false);
        }
    }

}
