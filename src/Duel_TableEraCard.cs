/*
 * Represents one era card on the duel table: it tracks whether the card is still free, abandoned,
 * built or covered, decides whether it can be clicked, and prices building it for a player.
 * BuildConditions asks GetBuildCardNeedRes for the units the player lacks. That method subtracts
 * owned resources, then applies the player's temporary either-or resources, and finally gives a
 * two-unit discount for type 6 cards when HasDevelopCard(405) is true. The shortfall is priced at
 * the player's per-resource prices. UpdateHighLightIcon uses that result to pick a sprite, and
 * BuildBy uses it to move gold. A click opens either the wonder foundation panel or the era-card
 * build panel, depending on the flag set by SetBuildWonder.
 */
using UnityEngine;

public class Duel_TableEraCard : MonoBehaviour
{
    /// <summary>
    /// IDs of the two table cards that EnableSelected checks; -1 in a slot means there is no card
    /// there. Init puts the left ID in slot 0 and the right ID in slot 1.
    /// </summary>
    public int[] childCardIDs =new int[2];

    /// <summary>
    /// Indexed by HighLightType cast to int, so it needs at least three sprites, in Free, Pay,
    /// Untake order.
    /// </summary>
    public Sprite[] spriteHighLight;
    /// <summary>
    /// Active only while clicks are enabled and EnableSelected holds. Its SpriteRenderer gets the
    /// sprite chosen by UpdateHighLightIcon.
    /// </summary>
    public GameObject highLightObject;

    public Duel_EraCard eraCard;
    public UseType useType;
    /// <summary>
    /// Set through SetBuildWonder. When true, a click opens the wonder foundation panel instead of
    /// the era-card build panel.
    /// </summary>
    private bool isBuildWonder;

    /// <summary>
    /// Result of BuildConditions. If the player cannot afford the card, totalCost and resCost are
    /// both -1 and canTake is false. A chain build returns with both costs at 0 and isChain true.
    /// </summary>
    public class BuildConditionsResult
    {
        public bool isChain;
        public int resCost;
        public int totalCost;
        public bool canTake;
    }

    /// <summary>
    /// Prices building this card for a player. totalCost is the card's gold cost plus resCost, and
    /// resCost adds up each missing unit times that resource's price for this player. Example: the
    /// card costs 1 gold and the player lacks 2 stone at price 3, so resCost is 6 and totalCost is
    /// 7. With rGold 5 the result becomes -1, -1 and not takeable. A null player is never takeable.
    /// </summary>
    public BuildConditionsResult BuildConditions(Duel_PlayerInfo playerInfo)
    {
        var conditionsResult = new BuildConditionsResult();
        var eraCardData = eraCard.GetCardData();
        var myRes = playerInfo != null ? playerInfo.resource : null;

        conditionsResult.resCost = 0;
        conditionsResult.totalCost = 0;
        conditionsResult.canTake = true;
        if (playerInfo != null)
        {
            // A match in chainFlag makes the card free through a chain, so the method returns
            // before any cost is added; canTake stays true and both costs stay 0.
            foreach (var cid in playerInfo.chainFlag)
            {
                if (cid == eraCardData.ID)
                {
                    conditionsResult.isChain = true;
                    return conditionsResult;
                }
            }
            var resNeed = GetBuildCardNeedRes(playerInfo);

            conditionsResult.totalCost += eraCardData.need.gold;
            conditionsResult.resCost += myRes.rsChina.resourcePrice * resNeed.china +
                myRes.rsSilk.resourcePrice * resNeed.silk +
                myRes.rsStone.resourcePrice * resNeed.stone +
                myRes.rsWood.resourcePrice * resNeed.wood +
                myRes.rsClay.resourcePrice * resNeed.clay;
            conditionsResult.totalCost += conditionsResult.resCost;
            // Only the total is compared with gold, and an equal amount is enough: totalCost 7
            // with rGold 7 is takeable.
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

    /// <summary>
    /// Chooses the sprite from BuildConditions. A takeable card at cost 0 (chains included) gets
    /// Free, a takeable card at a positive cost gets Pay, and anything else gets Untake. A null
    /// player leaves the current sprite as it is.
    /// </summary>
    public void UpdateHighLightIcon(Duel_PlayerInfo playerInfo)
    {
        if (playerInfo == null)
            return;
        var conditionResult = BuildConditions(playerInfo);
        if (conditionResult.canTake && conditionResult.totalCost == 0)
        {
            highLightObject.GetComponent<SpriteRenderer>().sprite = spriteHighLight[(int)HighLightType.Free];

        }
        else if (conditionResult.canTake && conditionResult.totalCost > 0)
        {
            highLightObject.GetComponent<SpriteRenderer>().sprite = spriteHighLight[(int)HighLightType.Pay];

        }
        else if (!conditionResult.canTake)
        {
            highLightObject.GetComponent<SpriteRenderer>().sprite = spriteHighLight[(int)HighLightType.Untake];
        }
    }

    /// <summary>
    /// Stores both child IDs, then calls SetClickEnable(false), which turns off any collider and
    /// hides the highlight until a later call enables them.
    /// </summary>
    public void Init(int leftChild, int rightChild)
    {
        childCardIDs[0] = leftChild;
        childCardIDs[1] = rightChild;
        SetClickEnable(false);
    }

    /// <summary>
    /// The card can be selected only if its data is loaded with an ID other than -1 and no child
    /// slot points to a table card whose useType is still Free. Once each child has been abandoned,
    /// built or covered, or the slots hold -1, this card becomes selectable.
    /// </summary>
    public bool EnableSelected()
    {
        if (eraCard == null || eraCard.GetCardData().ID == -1)
        {
            return false;
        }
        foreach (var cid in childCardIDs)
        {
            if (cid != -1)
            {
                // A child ID with no table card behind it (null) does not block selection.
                var card = Duel_Game.Instance().GetTableEraCard(cid);
                if (card != null && card.useType == UseType.Free)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on, so it
    /// only runs while SetClickEnable has left the BoxCollider2D enabled.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        // In replay mode a click opens no panel and does not advance the guide.
        if (Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }
        // The scene needs a root object named Canvas with both panels as children. They are looked
        // up by name on every click, and a missing one leaves null, so the GetComponent call on it
        // throws.
        var canvasObj = GameObject.Find("/Canvas");
        if (isBuildWonder)
        {
            var confirmWonderFoundation = canvasObj.transform.Find("PanelConfirmWonderFoundation").GetComponent<Duel_PanelConfirmWonderFoundation>();
            confirmWonderFoundation.ShowWonderFoundation(eraCard.GetCardData().ID);
        }
        else
        {
            var panelBuildEraCard = canvasObj.transform.Find("PanelBuildEraCard").GetComponent<Duel_PanelBuildEraCard>();
            panelBuildEraCard.Show(eraCard.GetCardData().ID);
        }

        // In the tutorial, the guide step finishes only after the panel has been shown.
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            Duel_Guide.Instance().OnStepFinish();
        }
    }

    public void SetBuildWonder(bool isBuildWonder)
    {
        this.isBuildWonder = isBuildWonder;
    }

    /// <summary>
    /// The collider is enabled only when enable is true and EnableSelected holds, and the highlight
    /// follows the same rule. Passing false turns off the highlight and any collider. If there is
    /// no BoxCollider2D, only the highlight changes.
    /// </summary>
    public void SetClickEnable(bool enable)
    {
        var box = gameObject.GetComponent<BoxCollider2D>();
        if (box != null)
        {
            if (EnableSelected())
            {
                box.enabled = enable;
            }
            else
            {
                box.enabled = false;
            }
        }
        if (enable)
        {
            highLightObject.SetActive(EnableSelected());
        }
        else
        {
            highLightObject.SetActive(false);
        }
    }

    public void SetDisplayFront(bool isFront)
    {
        eraCard.DisplayFront(isFront);
    }

    public bool IsDisplayFront()
    {
        return eraCard.IsDisplayFront();
    }


    public bool IsAbandoned()
    {
        return useType == UseType.Abandon;
    }

    public bool IsFree()
    {
        return useType == UseType.Free;
    }

    // 丢弃
    public void AbandonBy(int playerId)
    {
        // Marks the card abandoned, then pays the player 2 gold plus one for each entry under
        // earCards key 3, if that key exists (3 entries give 5 gold), and hides the card. Checking
        // the key first means a player without it still gets the base 2 gold.
        useType = UseType.Abandon;
        var playerInfo = Duel_Game.Instance().GetPlayerInfoById(playerId);
        if (!playerInfo.earCards.ContainsKey(3))
        { //市场
            playerInfo.rGold += 2;
        }
        else
        {
            playerInfo.rGold += 2 + playerInfo.earCards[3].Count;
        }
        Dismiss();
    }

    //建造
    public void BuildBy(int playerId, bool canDirectTake)
    {
        // If canDirectTake is true, no gold moves at all; otherwise gold is settled below.
        // BuildConditions runs before BuildCardToUpdatePlayerInfo, so the cost reflects the
        // player's resources before this card is added.
        useType = UseType.Build;
        var playerInfo = Duel_Game.Instance().GetPlayerInfoById(playerId);
        var opPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfoById(playerId);
        var conditionResult = BuildConditions(playerInfo);
        if (!canDirectTake)
        {
            // Only a takeable, positive cost is taken; a chain has totalCost 0, so nothing is
            // deducted.
            if (conditionResult.canTake && conditionResult.totalCost > 0)
            {
                playerInfo.rGold -= conditionResult.totalCost;
            }

            // A chain build while HasDevelopCard(410) is true gives the builder 4 gold.
            if (conditionResult.isChain && playerInfo.HasDevelopCard(410))
            {
                playerInfo.rGold += 4;
            }
            // An opponent for whom HasDevelopCard(403) is true gets resCost, the part of the price
            // paid for missing resources, not the card's gold cost. For a chain, resCost is 0, so
            // they gain nothing.
            if (opPlayerInfo.HasDevelopCard(403) && conditionResult.canTake)
            {
                opPlayerInfo.rGold += conditionResult.resCost;

            }
        }
        Duel_Game.Instance().BuildCardToUpdatePlayerInfo(playerId, eraCard.GetCardData().ID);
        Dismiss();
    }

    //覆盖
    public void CoverBy(int playerId)
    {
        // Covering only records the state and hides the card; no gold changes hands.
        useType = UseType.Cover;
        Dismiss();
    }

    // 关闭
    private void Dismiss()
    {
        // Deactivates the object without destroying it; CardDestroy is what removes it.
        gameObject.SetActive(false);
    }

    // 销毁
    public void CardDestroy()
    {
        // The null test uses Unity's overloaded equality, so a card that was already destroyed is
        // skipped.
        if (gameObject != null)
        {
            Object.Destroy(gameObject);
        }
    }

    //计算卡牌花费消费=卡牌消费-已有资源
    public Duel_BuildCardResourece GetBuildCardNeedRes(Duel_PlayerInfo playerInfo)
    {
        // Works out the shortfall for each resource as max(0, need - owned). Example: needing 3
        // stone and owning 1 gives stone 2, and owning 4 gives 0. Temporary resources are applied
        // before the skill discount, so the discount only works on what is left after them.
        var buildCardResourece = new Duel_BuildCardResourece();
        buildCardResourece.InitData();
        var eraCardData = eraCard.GetCardData();
        var needRes = new Duel_ResourceBean(eraCardData.need.resources);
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
        //工程师两种任意
        CraftSkillLessTwoResources(buildCardResourece, eraCardData, playerInfo);
        return buildCardResourece;
    }

    //临时资源替换
    void OrResourceReplaceRes(Duel_BuildCardResourece needRes, Duel_PlayerInfo playerInfo)
    {
        // Each temporary item removes at most one unit. An item with china and silk both at count
        // 1 takes from whichever of the two is still needed; if both are, it takes from the one
        // with the higher price, and ties go to china. A stone-wood-clay item takes from the
        // highest-priced needed one, with ties favouring stone, then wood. Counts are lowered only
        // when above 0, so none goes negative. Items that match neither pattern are ignored.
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
    /// Applies only when HasDevelopCard(405) is true and the card's type is 6. If two or fewer
    /// units are missing in total, every need becomes 0; otherwise two units are removed, starting
    /// with the highest-priced resource.
    /// </summary>
    private void CraftSkillLessTwoResources(Duel_BuildCardResourece needRes, Duel_EraCard_Data cardData, Duel_PlayerInfo playerInfo)
    {
        if (playerInfo.HasDevelopCard(405) && cardData.type == 6)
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
                var resourceInfos = new System.Collections.Generic.List<Duel_ResourceBean.Duel_ResourceInfo>();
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

                // Sorts by price, highest first, so the two free units replace the most expensive
                // needs. List.Sort is not stable, so equally priced resources can come out in any
                // order.
                resourceInfos.Sort(SortResource);

                int reduceNum = 2;
                // Example: silk 1 at price 4, stone 2 at price 3, wood 1 at price 2. Silk is below
                // 2, so reduceNum becomes |1-2| = 1 and silk becomes 0. Stone 2 covers the
                // remaining 1, which leaves stone 1 and ends the loop. A resource needing 0 leaves
                // reduceNum at 2.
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

                // Writes the reduced counts back by ID, because sorting broke the link between
                // list position and resource.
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
    /// Comparer for descending price: b is compared with a.
    /// </summary>
    private int SortResource(Duel_ResourceBean.Duel_ResourceInfo a, Duel_ResourceBean.Duel_ResourceInfo b)
    {
        return b.resourcePrice.CompareTo(a.resourcePrice);
    }

    public void SetUseType(UseType useType)
    {
        this.useType = useType;
    }
    /// <summary>
    /// Free is value 0, which is the field's default, so a card starts Free until it is abandoned,
    /// built or covered, or until SetUseType changes it.
    /// </summary>
    public enum UseType
    {
        Free,// 免费
        Abandon,// 丢弃
        Build,// 建造
        Cover// 覆盖
    }

    /// <summary>
    /// The values match the index order of spriteHighLight.
    /// </summary>
    public enum HighLightType
    {
        Free = 0,
        Pay = 1,
        Untake = 2,

    }

}
