/*
 * Prices and settles the building of a wonder for a player, through a single instance created on
 * first use. BuildConditions asks GetBuildWonderNeedRes for the units the player lacks. That
 * method subtracts owned resources, then applies temporary either-or resources, then gives a
 * two-unit discount when HasDevelopCard(402) is true. The shortfall is priced at the player's
 * per-resource prices. BuildBy uses that price to move gold between the builder and the opponent,
 * and then has Duel_Game and the player record the wonder.
 */
using System.Collections.Generic;
using UnityEngine;

public class Duel_WonderCardHelper
{
    private static Duel_WonderCardHelper instance = null;

    /// <summary>
    /// Creates the instance on the first call and returns the same one after that.
    /// </summary>
    public static Duel_WonderCardHelper GetInstance()
    {
        if (instance == null)
        {
            instance = new Duel_WonderCardHelper();
        }
        return instance;
    }

    /// <summary>
    /// Numbers of 0 or below return null without a lookup; positive numbers are passed on to
    /// Duel_Create_WonderCard.
    /// </summary>
    public Duel_WonderCard_Data GetWonderCardData(int wonderCardNo)
    {
        if (wonderCardNo <= 0)
        {
            return null;
        }
        else
        {
            return Duel_Create_WonderCard.GetInstance().GetWonderCardData(wonderCardNo);
        }
    }

    /// <summary>
    /// Like the era-card result but without a chain flag. On failure, both costs are -1 and canTake
    /// is false.
    /// </summary>
    public class BuildConditionsResult
    {
        public int resCost;
        public int totalCost;
        public bool canTake;
    }

    /// <summary>
    /// totalCost here is just resCost, since the wonder adds no gold cost. Example: lacking 1 wood
    /// at price 2 and 1 silk at price 4 gives resCost 6 and totalCost 6, which is takeable only
    /// with rGold of at least 6. A null player is never takeable.
    /// </summary>
    public BuildConditionsResult BuildConditions(Duel_PlayerInfo playerInfo, int cardNo)
    {
        var conditionsResult = new BuildConditionsResult();
        conditionsResult.resCost = 0;
        conditionsResult.totalCost = 0;
        conditionsResult.canTake = true;


        // This call comes before the null check; GetBuildWonderNeedRes returns an empty need for a
        // null player.
        var resNeed = GetBuildWonderNeedRes(cardNo, playerInfo);
        if (playerInfo != null)
        {
            var myRes = playerInfo.resource;           
            conditionsResult.resCost += myRes.rsChina.resourcePrice * resNeed.china +
                myRes.rsSilk.resourcePrice * resNeed.silk +
                myRes.rsStone.resourcePrice * resNeed.stone +
                myRes.rsWood.resourcePrice * resNeed.wood +
                myRes.rsClay.resourcePrice * resNeed.clay;
            conditionsResult.totalCost += conditionsResult.resCost;
            if (conditionsResult.totalCost > playerInfo.rGold)
            {
                conditionsResult.totalCost = -1;
                conditionsResult.resCost = -1;
                conditionsResult.canTake = false;
            }
        }
        else
        {
            conditionsResult.totalCost = -1;
            conditionsResult.resCost = -1;
            conditionsResult.canTake = false;
        }

        return conditionsResult;
    }

    //计算卡牌花费消费=卡牌消费-已有资源
    public Duel_BuildCardResourece GetBuildWonderNeedRes(int cardNo, Duel_PlayerInfo playerInfo)
    {
        // Each field becomes max(0, need - owned) for its resource; for example, needing 2 clay
        // and owning none gives clay 2. A cardNo of 0 or below makes GetWonderCardData return
        // null, so the caller must pass a valid wonder number.
        var buildCardResourece = new Duel_BuildCardResourece();
        if (playerInfo != null)
        {
            var wonderCardData = GetWonderCardData(cardNo);
            var needRes = new Duel_ResourceBean(wonderCardData.need.resources);
            var myres = playerInfo.resource;

            int chinaNum = myres.rsChina.resourceNum - needRes.rsChina.resourceNum;
            int clayNum = myres.rsClay.resourceNum - needRes.rsClay.resourceNum;
            int silkNum = myres.rsSilk.resourceNum - needRes.rsSilk.resourceNum;
            int stoneNum = myres.rsStone.resourceNum - needRes.rsStone.resourceNum;
            int woodNum = myres.rsWood.resourceNum - needRes.rsWood.resourceNum;

            if (chinaNum < 0)
            {
                buildCardResourece.china = Mathf.Abs(chinaNum);
            }

            if (clayNum < 0)
            {
                buildCardResourece.clay = Mathf.Abs(clayNum);
            }

            if (silkNum < 0)
            {
                buildCardResourece.silk = Mathf.Abs(silkNum);
            }

            if (stoneNum < 0)
            {
                buildCardResourece.stone = Mathf.Abs(stoneNum);
            }

            if (woodNum < 0)
            {
                buildCardResourece.wood = Mathf.Abs(woodNum);
            }

            //临时资源
            OrResourceReplaceRes(buildCardResourece, playerInfo);
            //文官两种任意
            CivilSkillLessTwoResources(buildCardResourece, playerInfo);
        }

        return buildCardResourece;
    }

    //临时资源替换
    void OrResourceReplaceRes(Duel_BuildCardResourece needRes, Duel_PlayerInfo playerInfo)
    {
        // Works the same way as for era cards. Each temporary item lowers at most one needed unit,
        // picking the higher-priced resource among those still needed. Ties go to china over silk,
        // and to stone, then wood, then clay. Needs already at 0 are never lowered.
        if (playerInfo.tempResource != null && playerInfo.tempResource.Count > 0)
        {
            foreach (var item in playerInfo.tempResource)
            {
                //china + silk
                if (item.rsChina.resourceNum == 1 && item.rsSilk.resourceNum == 1)
                {
                    if (needRes.china > 0 && needRes.silk > 0)
                    {
                        if (playerInfo.resource.rsChina.resourcePrice >= playerInfo.resource.rsSilk.resourcePrice)
                        {
                            needRes.china -= 1;
                        }
                        else
                        {
                            needRes.silk -= 1;
                        }
                    }
                    else if (needRes.china > 0 && needRes.silk <= 0)
                    {
                        needRes.china -= 1;
                    }
                    else if (needRes.china <= 0 && needRes.silk > 0)
                    {
                        needRes.silk -= 1;
                    }
                }//stone+wood+clay
                else if (item.rsStone.resourceNum == 1 && item.rsWood.resourceNum == 1 && item.rsClay.resourceNum == 1)
                {
                    if (needRes.stone > 0 && needRes.wood > 0 && needRes.clay > 0)
                    {
                        if (playerInfo.resource.rsStone.resourcePrice >= playerInfo.resource.rsWood.resourcePrice && playerInfo.resource.rsStone.resourcePrice >= playerInfo.resource.rsClay.resourcePrice)
                        {
                            needRes.stone -= 1;
                        }
                        else if (playerInfo.resource.rsWood.resourcePrice >= playerInfo.resource.rsStone.resourcePrice && playerInfo.resource.rsWood.resourcePrice >= playerInfo.resource.rsClay.resourcePrice)
                        {
                            needRes.wood -= 1;
                        }
                        else if (playerInfo.resource.rsClay.resourcePrice >= playerInfo.resource.rsWood.resourcePrice && playerInfo.resource.rsClay.resourcePrice >= playerInfo.resource.rsStone.resourcePrice)
                        {
                            needRes.clay -= 1;
                        }
                    }//只有 石 木
                    else if (needRes.stone > 0 && needRes.wood > 0 && needRes.clay <= 0)
                    {
                        if (playerInfo.resource.rsStone.resourcePrice >= playerInfo.resource.rsWood.resourcePrice)
                        {
                            needRes.stone -= 1;
                        }
                        else
                        {
                            needRes.wood -= 1;
                        }
                    }//只有 木 土
                    else if (needRes.stone <= 0 && needRes.wood > 0 && needRes.clay > 0)
                    {
                        if (playerInfo.resource.rsWood.resourcePrice >= playerInfo.resource.rsClay.resourcePrice)
                        {
                            needRes.wood -= 1;
                        }
                        else
                        {
                            needRes.clay -= 1;
                        }
                    }//只有 石 土
                    else if (needRes.stone > 0 && needRes.wood <= 0 && needRes.clay > 0)
                    {
                        if (playerInfo.resource.rsStone.resourcePrice >= playerInfo.resource.rsClay.resourcePrice)
                        {
                            needRes.stone -= 1;
                        }
                        else
                        {
                            needRes.clay -= 1;
                        }
                    }//只有石资源
                    else if (needRes.stone > 0 && needRes.wood <= 0 && needRes.clay <= 0)
                    {
                        needRes.stone -= 1;
                    }
                    else if (needRes.stone <= 0 && needRes.wood > 0 && needRes.clay <= 0)
                    {
                        needRes.wood -= 1;
                    }
                    else if (needRes.stone <= 0 && needRes.wood <= 0 && needRes.clay > 0)
                    {
                        needRes.clay -= 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies to every wonder while HasDevelopCard(402) is true, with no card-type check. A total
    /// need of 2 or less is cleared completely; otherwise two units come off the highest-priced
    /// needs.
    /// </summary>
    public void CivilSkillLessTwoResources(Duel_BuildCardResourece needRes, Duel_PlayerInfo playerInfo)
    {
        if (playerInfo.HasDevelopCard(402))
        {
            if (needRes.silk + needRes.stone + needRes.wood + needRes.china + needRes.clay <= 2)
            {
                needRes.silk = 0;
                needRes.stone = 0;
                needRes.wood = 0;
                needRes.china = 0;
                needRes.clay = 0;
            }
            else
            {
                var resourceInfos = new List<Duel_ResourceBean.Duel_ResourceInfo>();
                resourceInfos.Add(new Duel_ResourceBean.Duel_ResourceInfo(
                    (int)ResourceType.STONE, needRes.stone, playerInfo.resource.rsStone.resourcePrice));

                resourceInfos.Add(new Duel_ResourceBean.Duel_ResourceInfo(
                    (int)ResourceType.CLAY, needRes.clay, playerInfo.resource.rsClay.resourcePrice));

                resourceInfos.Add(new Duel_ResourceBean.Duel_ResourceInfo(
                    (int)ResourceType.WOOD, needRes.wood, playerInfo.resource.rsWood.resourcePrice));

                resourceInfos.Add(new Duel_ResourceBean.Duel_ResourceInfo(
                    (int)ResourceType.CHINA, needRes.china, playerInfo.resource.rsChina.resourcePrice));

                resourceInfos.Add(new Duel_ResourceBean.Duel_ResourceInfo(
                    (int)ResourceType.SILK, needRes.silk, playerInfo.resource.rsSilk.resourcePrice));

                // Sorts by descending price. Equal prices can come out in any order because
                // List.Sort is not stable.
                resourceInfos.Sort(SortResource);

                int reduceNum = 2;
                // Example: stone 1 at price 3, clay 3 at price 2. Stone 1 is below 2, so reduceNum
                // becomes 1 and stone becomes 0; clay 3 covers the rest, leaving clay 2. Entries
                // at 0 keep reduceNum unchanged, and since the total is above 2 the loop always
                // gets reduceNum to 0.
                foreach (var item in resourceInfos)
                {
                    if (item.resourceNum >= reduceNum)
                    {
                        item.resourceNum -= reduceNum;
                        reduceNum = 0;
                        break;
                    }
                    else
                    {
                        reduceNum = Mathf.Abs(item.resourceNum - reduceNum);
                        item.resourceNum = 0;
                    }
                }

                // Copies the counts back by resource ID, because the sort reordered the list.
                foreach (var item in resourceInfos)
                {
                    switch (item.ID)
                    {
                        case (int)ResourceType.CHINA:
                            needRes.china = item.resourceNum;
                            break;
                        case (int)ResourceType.CLAY:
                            needRes.clay = item.resourceNum;
                            break;
                        case (int)ResourceType.SILK:
                            needRes.silk = item.resourceNum;
                            break;
                        case (int)ResourceType.STONE:
                            needRes.stone = item.resourceNum;
                            break;
                        case (int)ResourceType.WOOD:
                            needRes.wood = item.resourceNum;
                            break;
                    }
                }


            }
        }
    }

    /// <summary>
    /// Compares b with a so that higher prices sort first.
    /// </summary>
    public int SortResource(Duel_ResourceBean.Duel_ResourceInfo a, Duel_ResourceBean.Duel_ResourceInfo b)
    {
        return b.resourcePrice.CompareTo(a.resourcePrice);
    }

    /// <summary>
    /// The builder loses totalCost when the build is takeable and the cost is positive. The cost is
    /// worked out before BuildWonderToUpdatePlayerInfo, so it reflects resources before the wonder
    /// is added. eraCard is used only when passed to BuildWonderCardFinished, which runs last.
    /// </summary>
    public void BuildBy(int playerId, int eraCard, int wonderCard)
    {
        var playerInfo = Duel_Game.Instance().GetPlayerInfoById(playerId);
        var opPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfoById(playerId);
        var conditionResult = BuildConditions(playerInfo, wonderCard);
        if (conditionResult.canTake && conditionResult.totalCost > 0)
        {
            playerInfo.rGold -= conditionResult.totalCost;
        }
        // An opponent for whom HasDevelopCard(403) is true gains resCost only when the build is
        // takeable, so a -1 resCost is never added.
        if (opPlayerInfo.HasDevelopCard(403) && conditionResult.canTake)
        {
            opPlayerInfo.rGold += conditionResult.resCost;

        }
        Duel_Game.Instance().BuildWonderToUpdatePlayerInfo(playerId, wonderCard);
        playerInfo.BuildWonderCardFinished(wonderCard, eraCard);
    }
}
