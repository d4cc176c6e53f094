/*
 * Builds development marker data from numeric card ids. A lazily created shared instance maps each
 * id to a new data object with a name, display text and one or two skills, and CreateCard applies
 * that mapping to a whole array, keeping its order.
 */
using System.Collections.Generic;
using UnityEngine;

// 描    述: 创建科技卡牌

public class Duel_Create_DevelopCard
{

    /// <summary>
    /// Created on the first call to Instance and reused after that.
    /// </summary>
    static Duel_Create_DevelopCard instance;
    public static Duel_Create_DevelopCard Instance()
    {
        if (instance == null)
        {
            instance = new Duel_Create_DevelopCard();
        }

        return instance;
    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="randomCardIDs"></param>
    /// <returns></returns>
    public List<Duel_DevelopCard_Data> CreateCard(int []randomCardIDs)
    {
        // A null array gives an empty list, so callers can iterate over the result without
        // checking for null.
        List<Duel_DevelopCard_Data> developCardDatas = new List<Duel_DevelopCard_Data>();
        if (randomCardIDs == null)
        {
            return developCardDatas;
        }

        // One entry is made per id, in array order, so a repeated id yields two separate data
        // objects.
        for (int i = 0; i < randomCardIDs.Length; i++)
        {
            developCardDatas.Add(GetDevelopCardData(randomCardIDs[i]));
        }

        return developCardDatas;
    }

    /// <summary>
    /// 生成标记修改
    /// </summary>
    /// <returns></returns>
    public Duel_DevelopCard_Data GetDevelopCardData(int cardID)
    {
        // A new object is made on every call, so changes to one result do not affect the others.
        Duel_DevelopCard_Data developCardData = new Duel_DevelopCard_Data();
        // Only ids 401 to 410 are handled; any other id returns the object without base info,
        // description or skills.
        switch (cardID) {
            case 401:
                developCardData.SetBaseInfo(cardID, "农林");
                // The description is display text only; the skills added below are set separately,
                // so changing one does not update the other.
                developCardData.description = "立即获得6金，该标记价值4分。";
                // This card has two skills: an immediate gold gain and a fixed score value.
                developCardData.AddSkill(Duel_Develop.Skill.Win6Gold);
                developCardData.AddSkill(Duel_Develop.Skill.Win4Score);
                break;
            case 402:
                developCardData.SetBaseInfo(cardID, "土木");
                developCardData.description = "建造奇观时可以减少2份资源花费。";
                developCardData.AddSkill(Duel_Develop.Skill.BuildWonderLessTwoResources);
                break;
            case 403:
                developCardData.SetBaseInfo(cardID, "商业");
                developCardData.description = "当对手用交易的方式获得资源（木材、石料、砖块、丝绸、陶瓷）时，支付的金币归你所有。";
                developCardData.AddSkill(Duel_Develop.Skill.OppoGoldForResourceToYou);
                break;
            case 404:
                developCardData.SetBaseInfo(cardID, "律法");
                developCardData.description = "该标记相当于一个科技符号。";
                developCardData.AddSkill(Duel_Develop.Skill.OneSpecialScience);
                break;
            case 405:
                developCardData.SetBaseInfo(cardID, "工艺");
                developCardData.description = "建造每张蓝色卡牌时都可以减少2份资源花费。";
                developCardData.AddSkill(Duel_Develop.Skill.BuildBlueCardLessTwoResources);
                break;
            case 406:
                developCardData.SetBaseInfo(cardID, "数理");
                developCardData.description = "游戏结束时，玩家每拥有一个成就标记（包含此标记）就可以获得3分。";
                developCardData.AddSkill(Duel_Develop.Skill.GameOverWin3ScorePerScience);
                break;
            case 407:
                developCardData.SetBaseInfo(cardID, "美食");
                developCardData.description = "该标记价值7分。";
                developCardData.AddSkill(Duel_Develop.Skill.Win7Score);
                break;
            case 408:
                developCardData.SetBaseInfo(cardID, "军事");
                developCardData.description = "该标记进入游戏后，拥有此标记的玩家所有新建成的军事卡都将获得1个额外的战力，奇观卡不享受此加成。";
                developCardData.AddSkill(Duel_Develop.Skill.ConflictExtraOne);
                break;
            case 409:
                developCardData.SetBaseInfo(cardID, "宗教");
                developCardData.description = "该玩家所有往后建设的奇观均拥有额外1回合的效果，此效果与奇观本身的额外回合效果不能重复生效。";
                developCardData.AddSkill(Duel_Develop.Skill.BuildWonderOnceMore);
                break;
            case 410:
                developCardData.SetBaseInfo(cardID, "都城");
                developCardData.description = "立即获得6金币，每当你通过连锁效果免费建造1个建筑时，你可以获得4金币。";
                // The gold skill here is the same one card 401 uses, paired with the
                // chain-building gold skill.
                developCardData.AddSkill(Duel_Develop.Skill.Win6Gold);
                developCardData.AddSkill(Duel_Develop.Skill.ChainBuildEraCardWin4Gold);
                break;
        }

       // Every handled case breaks out of the switch before reaching this return.
       return developCardData;
    }


}
