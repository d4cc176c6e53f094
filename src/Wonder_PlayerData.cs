/*
 * Holds per-player and per-table game state as serializable classes, and computes scores and coins
 * from that state. Wonder_PlayerData gathers a player's coins, era cards grouped under type keys
 * "1" to "7", science counts, resources, rewards and war results. InitData must run first, because
 * it creates the era-card keys that AddEraCard and UpdateScienceScore rely on. Reward and score
 * methods sort the player list by gameSeatNum and take the entries on either side, wrapping at the
 * ends, as neighbours. They then count cards, functions or -1 war entries on the chosen players.
 * Wonder_ResourceBean keeps seven resource slots with owned counts, planned purchases per side and
 * per-side prices; Wonder_TableData deals and rotates hands of era cards.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using System;

#region 玩家数据
[Serializable]
public class Wonder_PlayerData
{
    #region 基础属性
    public string official = "无名村民";//当前职位
    public string nickName;
    public int userid;
    public string iconUrl;
    public List<string> skinUrlList;
    public int seatNum;
    public bool isvip;
    #endregion


    public int gameSeatNum; //游戏座位号
    public int tribeID; //部落ID
    public int tribeCardID;//部落卡ID
    public int coin; //拥有的钱币数量
    public int warNum;//需要进行的战争次数

    /// <summary>
    /// Keeps the score parts separate; the total is recomputed from them on each GetTotalScore call
    /// rather than kept current as parts change.
    /// </summary>
    [Serializable]
    public class ScoreSet
    {
        public int warScore;        //战争得分
        public int scienceScore;    //科技点得分
        public int realScore;       //奇迹得分
        public int elementScore;    //时代卡元素奖励积分
        public int coinScore;       //钱币积分

        /// <summary>
        /// Holds the last GetTotalScore result and is only read through that method, which
        /// overwrites it first.
        /// </summary>
        int totalScore;
        public int GetTotalScore()
        {
            totalScore = warScore + scienceScore + realScore + elementScore + coinScore;
            return totalScore;
        }
        public void Clear()
        {
            warScore = 0;
            scienceScore = 0;
            realScore = 0;
            elementScore = 0;
            coinScore = 0;
            totalScore = 0;
        }
    }
    public ScoreSet scoreSet = new ScoreSet();
    public List<int> chainTagIDs = new List<int>(); //已拥有链条ID
    public Wonder_ResourceBean resource = new Wonder_ResourceBean();//拥有的资源
    /// <summary>
    /// Each entry is one bean of alternative resources added by AddOrResources; entries are never
    /// merged into resource.
    /// </summary>
    public List<Wonder_ResourceBean> orResources = new List<Wonder_ResourceBean>(); //可使用的Or资源
    /// <summary>
    /// Each entry carries its own directionList, which UpdateResourcesPrice reads to lower the
    /// per-side purchase prices in resource.
    /// </summary>
    public List<Wonder_ResourceBean> oneResources = new List<Wonder_ResourceBean>();//可购买的资源,左右各一份资源

    public List<int> functionList = new List<int>(); //奇迹功能列表ID
    /// <summary>
    /// Keys are science IDs written as strings, values are counts, both filled by AddScience.
    /// </summary>
    public Dictionary<string, int> sciences = new Dictionary<string, int>(); //科研点数量
    public Dictionary<string, List<int>> eraCards = new Dictionary<string, List<int>>(); //拥有的七种类型的时代卡列表 [类型 : 时代卡ID]

    /// <summary>
    /// Filled by AddReward and read by UpdateRewardScore, GetRewardByElementType and
    /// ContainsReward.
    /// </summary>
    public List<Wonder_EraCard_Data.SameTypeReward> rewards = new List<Wonder_EraCard_Data.SameTypeReward>();
    public Dictionary<string, Wonder_SkillData> skillDataDict = new Dictionary<string, Wonder_SkillData>();
    /// <summary>
    /// GetElementTypeWinNum and GetSameElementTypeTotalNum count the -1 entries in this list and in
    /// rightWarScore.
    /// </summary>
    public List<int> leftWarScore = new List<int>(); //左侧玩家战争胜负分数情况
    public List<int> rightWarScore = new List<int>(); //右侧玩家战争胜负分数情况

    public List<int> toSelectEraCards = new List<int>();//只有在广场和贸易前期阶段才会使用,表示选择的可选卡ID

    public bool isActioning = true;//代表在职位排序里是否还在进行操作，如果为true,代表还可以操作聊天发表情等

    /// <summary>
    /// Resets coins to 3 and rebuilds all seven era-card type keys with empty lists; sciences,
    /// rewards, resources and the other state are left as they are.
    /// </summary>
    public void InitData()
    {
        coin = 3;
        eraCards.Clear();
        eraCards.Add(1.ToString(), new List<int>());
        eraCards.Add(2.ToString(), new List<int>());
        eraCards.Add(3.ToString(), new List<int>());
        eraCards.Add(5.ToString(), new List<int>());
        eraCards.Add(4.ToString(), new List<int>());
        eraCards.Add(6.ToString(), new List<int>());
        eraCards.Add(7.ToString(), new List<int>());
    }

    /// <summary>
    /// Unlike InitData, it doesn't clear eraCards, so it needs an empty dictionary: Dictionary.Add
    /// throws ArgumentException when a key already exists.
    /// </summary>
    public void InitSkill()
    {
        coin = 3;
        eraCards.Add(1.ToString(), new List<int>());
        eraCards.Add(2.ToString(), new List<int>());
        eraCards.Add(3.ToString(), new List<int>());
        eraCards.Add(5.ToString(), new List<int>());
        eraCards.Add(4.ToString(), new List<int>());
        eraCards.Add(6.ToString(), new List<int>());
        eraCards.Add(7.ToString(), new List<int>());
    }

    /// <summary>
    /// Files the card under the type Wonder_EraCardHelper reports for it. A card whose type key
    /// doesn't exist yet is dropped, and a card already in its list isn't added again.
    /// </summary>
    public void AddEraCard(int eraCardid)
    {
        Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(eraCardid);
        if (eraCards.ContainsKey(cardData.type.ToString()) == true)
        {
            if (eraCards[cardData.type.ToString()].Contains(eraCardid) == false)
            {
                eraCards[cardData.type.ToString()].Add(eraCardid);
            }
        }
    }

    /// <summary>
    /// Applies the same rules as AddEraCard to each ID; a null array adds nothing.
    /// </summary>
    public void AddEraCards(int[] eraCardids)
    {
        if (eraCardids != null)
        {
            foreach (int tmpCardID in eraCardids)
            {
                Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(tmpCardID);
                if (eraCards.ContainsKey(cardData.type.ToString()) == true)
                {
                    if (eraCards[cardData.type.ToString()].Contains(tmpCardID) == false)
                    {
                        eraCards[cardData.type.ToString()].Add(tmpCardID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matches through Wonder_EraCardHelper.IsSameCards rather than by ID equality, scanning every
    /// type list and stopping at the first match.
    /// </summary>
    public bool ContainEraCard(int eraCardid)
    {
        foreach (string type in eraCards.Keys)
        {
            foreach (int tmpCardID in eraCards[type])
            {
                if (Wonder_EraCardHelper.Instance().IsSameCards(tmpCardID, eraCardid))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first owned card whose tagID equals any chain tag the given card needs, or 0
    /// when none matches. The scan follows eraCards key enumeration.
    /// </summary>
    public int GetChainCard(int cardid) {
        int chainCardid = 0;
        Wonder_EraCard_Data eraCardData = Wonder_EraCardHelper.Instance ().GetCardDataByID (cardid);

        foreach (string type in eraCards.Keys) {
            foreach (int tmpCardID in eraCards[type]) {
                Wonder_EraCard_Data tmpCardData = Wonder_EraCardHelper.Instance ().GetCardDataByID (tmpCardID);
                foreach (int chainTagID in eraCardData.need.chainTagID) {
                    if (tmpCardData.tagID == chainTagID) {
                        return tmpCardID;
                    }
                }
            }
        }
        return chainCardid;
    }

    /// <summary>
    /// Flattens all type lists into a new list; an ID present in several lists is kept each time.
    /// </summary>
    public List<int> GetEraCardList()
    {
        List<int> cardist = new List<int>();
        foreach (string type in eraCards.Keys)
        {
            cardist.AddRange(eraCards[type]);
        }
        return cardist;
    }

    /// <summary>
    /// Each value is a slot index from 0 to 6 into resource.rsInfos and adds one unit. Repeats
    /// stack, so {2, 2, 5} adds two to slot 2 and one to slot 5. An index outside 0–6 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void AddResources(int[] cardResources)
    {
        if (cardResources != null)
        {
            foreach (int rsType in cardResources)
            {
                resource.rsInfos[rsType].num++;
            }
        }
    }

    /// <summary>
    /// Stores the choice as its own bean, with no directions, instead of adding it to resource.
    /// </summary>
    public void AddOrResources (int[] cardOrResource, bool canSell) {
        if (cardOrResource != null) {
            orResources.Add(new Wonder_ResourceBean(cardOrResource, null, canSell));
        }
    }

    /// <summary>
    /// Adds the purchasable resource with its directions, then recomputes all prices so the new
    /// bean takes effect at once.
    /// </summary>
    public void AddOneResources(Wonder_EraCard_Data.OneResource cardOneResource)
    {
        if (cardOneResource != null)
        {
            oneResources.Add(new Wonder_ResourceBean(cardOneResource.resources, cardOneResource.directions, false));
            UpdateResourcesPrice();
        }
    }

    public void AddOneResources(Wonder_TribeCard_Data.OneResource cardOneResource)
    {
        if (cardOneResource != null)
        {
            oneResources.Add(new Wonder_ResourceBean(cardOneResource.resources, cardOneResource.directions, false));
            UpdateResourcesPrice();
        }
    }

    /// <summary>
    /// Sets every slot's left and right price back to 2. Then any resource held by a bean with
    /// direction -1 gets a left price of 1, and any held by a bean with direction 1 gets a right
    /// price of 1; other direction values change nothing. Example: a bean holding slot 3 with
    /// directions {-1, 1} makes slot 3 cost 1 on both sides, while every other slot stays at 2.
    /// </summary>
    public void UpdateResourcesPrice()
    {
        for (int i = 0; i < resource.rsInfos.Length; i++)
        {
            resource.rsInfos[i].price_Left = 2;
            resource.rsInfos[i].price_Right = 2;
        }
        if (oneResources != null)
        {
            foreach (Wonder_ResourceBean tmpBean in oneResources)
            {
                if (tmpBean.directionList != null && tmpBean.directionList.Count > 0)
                {
                    foreach (int direction in tmpBean.directionList)
                    {
                        if (direction == -1)
                        {
                            for (int i = 0; i < tmpBean.rsInfos.Length; i++)
                            {
                                if (tmpBean.rsInfos[i].num > 0)
                                {
                                    resource.rsInfos[i].price_Left = 1;
                                }
                            }
                        }
                        else if (direction == 1)
                        {
                            for (int i = 0; i < tmpBean.rsInfos.Length; i++)
                            {
                                if (tmpBean.rsInfos[i].num > 0)
                                {
                                    resource.rsInfos[i].price_Right = 1;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// -1 means no science. Otherwise the count for that ID string goes up by one, and a new key
    /// starts at 1.
    /// </summary>
    public void AddScience(int scienceID)
    {
        if (scienceID == -1)
        {
            return;
        }
        if (sciences.ContainsKey(scienceID.ToString()) == true)
        {
            sciences[scienceID.ToString()]++;
        }
        else
        {
            sciences.Add(scienceID.ToString(), 1);
        }
    }

    /// <summary>
    /// Ignores null arrays and arrays whose first value is -1; any other array is appended whole,
    /// duplicates included.
    /// </summary>
    public void AddChainTag(int[] tagIDs)
    {
        if (tagIDs == null || (tagIDs != null && tagIDs [0] == -1))
        {
            return;
        }
        chainTagIDs.AddRange(tagIDs);  
    }

    /// <summary>
    /// Unlike AddEraCard(int), this overload takes the type as given, creates the key when it is
    /// missing and appends the ID even if it is already present.
    /// </summary>
    public void AddEraCard(int cardType, int cardID)
    {
        if (eraCards.ContainsKey(cardType.ToString()) == true)
        {
            eraCards[cardType.ToString()].Add(cardID);
        }
        else
        {
            eraCards.Add(cardType.ToString(), new List<int>() { cardID });
        }
    }

    /// <summary>
    /// Rewards without element types are discarded. No duplicate check is made here; ContainsReward
    /// serves that purpose.
    /// </summary>
    public void AddReward(Wonder_EraCard_Data.SameTypeReward reward)
    {
        if (reward == null || reward.elementTypes == null)
        {
            return;
        }
        rewards.Add(reward);
    }

    /// <summary>
    /// Sorts the caller's list by gameSeatNum in place, then takes the entries before and after
    /// this player, wrapping around, as neighbours. Example: seats sorted to [A, B, C, D] with this
    /// player as A at index 0 give D as left and B as right. Coins are added once per listed
    /// direction (-1 left, 0 self, 1 right), so {-1, 1} pays for both neighbours; with no
    /// directions, only this player is counted.
    /// </summary>
    public void AddRewardCoin(Wonder_EraCard_Data.SameTypeReward reward, List<Wonder_PlayerData> playerDataList)
    {
        playerDataList.Sort((x, y) => { return x.gameSeatNum.CompareTo(y.gameSeatNum); });
        Wonder_PlayerData leftPlayer = null;
        Wonder_PlayerData selfPlayer = null;
        Wonder_PlayerData rightPlayer = null;

        // The lookup relies on this player's userid being in the list; if it isn't, all three
        // references stay null.
        for (int i = 0; i < playerDataList.Count; i++)
        {
            if (userid == playerDataList[i].userid)
            {
                leftPlayer = 0 == i ? playerDataList[playerDataList.Count - 1] : playerDataList[i - 1];
                selfPlayer = playerDataList[i];
                rightPlayer = i == playerDataList.Count - 1 ? playerDataList[0] : playerDataList[i + 1];
                break;
            }
        }

        if (reward.elementDirections != null && reward.elementDirections.Length > 0)
        {
            for (int i = 0; i < reward.elementDirections.Length; i++)
            {
                int direction = reward.elementDirections[i];
                if (direction == -1)
                {
                    coin += GetElementTypeWinNum(reward.elementTypes, leftPlayer, reward.eachWinCoin);
                }
                else if (direction == 0)
                {
                    coin += GetElementTypeWinNum(reward.elementTypes, selfPlayer, reward.eachWinCoin);
                }
                else if (direction == 1)
                {
                    coin += GetElementTypeWinNum(reward.elementTypes, rightPlayer, reward.eachWinCoin);
                }
            }
        }
        else
        {
            coin += GetElementTypeWinNum(reward.elementTypes, selfPlayer, reward.eachWinCoin);
        }
    }

    /// <summary>
    /// Counts each listed element type on the target and multiplies the count by eachWinNum. Types
    /// 1–7 count the cards under that type key, 8 counts functionList entries, and 11 counts -1
    /// entries in both war score lists; any other value adds nothing. A repeated type is counted
    /// twice. Example: types {2, 8} on a target with three type-2 cards and two functions, with
    /// eachWinNum 1, give 5.
    /// </summary>
    public int GetElementTypeWinNum(int[] elementTypes, Wonder_PlayerData targetPlayer, int eachWinNum)
    {
        int winNum = 0;
        if (elementTypes != null)
        {
            foreach (int elementType in elementTypes)
            {
                switch (elementType)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        if (targetPlayer.eraCards.ContainsKey(elementType.ToString()) == true)
                        {
                            winNum += targetPlayer.eraCards[elementType.ToString()].Count * eachWinNum;
                        }
                        break;
                    case 8:
                        winNum += targetPlayer.functionList.Count * eachWinNum;
                        break;
                    case 11:
                        foreach (int warScore in targetPlayer.leftWarScore)
                        {
                            if (warScore == -1)
                            {
                                winNum += eachWinNum;
                            }
                        }
                        foreach (int warScore in targetPlayer.rightWarScore)
                        {
                            if (warScore == -1)
                            {
                                winNum += eachWinNum;
                            }
                        }
                        break;
                }
            }
        }
        return winNum;
    }

    /// <summary>
    /// Loops over positions in functionList and passes the position, not the stored value, to
    /// GetFunctionData along with this tribe card. It returns the 1-based positions whose data has
    /// warNum above 0. Example: three entries where positions 0 and 2 qualify give [1, 3].
    /// </summary>
    public List<int> GetFunctionWarIDList()
    {
        List<int> warIDList = new List<int>();
        for (int i = 0; i < functionList.Count; i++)
        {
            if (Wonder_TribeCardHelper.Instance().GetFunctionData(tribeCardID, i).worth.warNum > 0)
            {
                warIDList.Add(i + 1);
            }
        }
        return warIDList;
    }

    /// <summary>
    /// Returns a new list, empty when the type key is missing, so callers can change it without
    /// touching eraCards.
    /// </summary>
    public List<int> GetSameTypeEraCardList(int cardType)
    {
        List<int> typeCardIDList = new List<int>();
        if (eraCards.ContainsKey(cardType.ToString()) == true)
        {
            typeCardIDList.AddRange(eraCards[cardType.ToString()]);
        }
        return typeCardIDList;
    }

    /// <summary>
    /// 根据余MAGIC判定玩家的同类型卡数量
    /// </summary>
    /// <returns>The same element type total number.</returns>
    /// <param name="elementType">Element type.</param>
    public int GetSameElementTypeTotalNum(int elementType)
    {
        // Applies the counting rules of GetElementTypeWinNum to this player with a weight of one;
        // unknown element types give 0.
        int totalNum = 0;
        switch (elementType)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                if (eraCards.ContainsKey(elementType.ToString()) == true)
                {
                    totalNum =  eraCards[elementType.ToString()].Count;
                }
                break;
            case 8:
                totalNum = functionList.Count;
                break;
        case 11:
            foreach (int warScore in leftWarScore)
            {
                if (warScore == -1)
                {
                    totalNum++;
                }
            }
            foreach (int warScore in rightWarScore)
            {
                if (warScore == -1)
                {
                    totalNum++;
                }
            }
            break;
        }
        return totalNum;
    }

    /// <summary>
    /// Neighbours come from Wonder_Game, looked up by this player's userid. The method returns the
    /// first stored reward that lists outElementType and whose directions point at outUserid.
    /// Within one reward it tests left, then right, then self. A reward without directions matches
    /// only this player, and null is returned when nothing fits.
    /// </summary>
    public Wonder_EraCard_Data.SameTypeReward GetRewardByElementType(int outUserid, int outElementType)
    {
        Wonder_PlayerData leftPlayer = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid);
        Wonder_PlayerData rightPlayer = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid);
        foreach (Wonder_EraCard_Data.SameTypeReward reward in rewards)
        {
            if (reward != null && reward.elementTypes != null && reward.elementTypes.Contains(outElementType) == true)
            {
                if (reward.elementDirections != null)
                {
                    if (reward.elementDirections.Contains(-1) == true && leftPlayer.userid == outUserid)
                    {
                        return reward;
                    }
                    else if (reward.elementDirections.Contains(1) == true && rightPlayer.userid == outUserid)
                    {
                        return reward;
                    }
                    else if (reward.elementDirections.Contains(0) == true && userid == outUserid)
                    {
                        return reward;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    if (userid == outUserid)
                    {
                        return reward;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A stored reward counts as the same when its coin and score weights are equal and every
    /// direction of targetReward appears in it, or both have none. In addition, when both have
    /// element types, every type of targetReward must appear in it. Containment is checked one way
    /// only, so a stored reward with extra directions or types still matches. A null target gives
    /// false.
    /// </summary>
    public bool ContainsReward(Wonder_EraCard_Data.SameTypeReward targetReward)
    {
        foreach (Wonder_EraCard_Data.SameTypeReward tmpReward in rewards)
        {
            if (targetReward != null && tmpReward != null)
            {
                bool isSame = true;

                if (targetReward.eachWinCoin != tmpReward.eachWinCoin)
                {
                    isSame = false;
                }
                if (targetReward.eachWinScore != tmpReward.eachWinScore)
                {
                    isSame = false;
                }
  
                if (targetReward.elementDirections != null && tmpReward.elementDirections != null)
                {
                    foreach (int elementDirection in targetReward.elementDirections)
                    {
                        if (tmpReward.elementDirections.Contains(elementDirection) == false)
                        {
                            isSame = false;
                            break;
                        }
                    }
                } else if ((targetReward.elementDirections != null && tmpReward.elementDirections == null) ||
                    (targetReward.elementDirections == null && tmpReward.elementDirections != null))
                {
                    isSame = false;
                }

                if (targetReward.elementTypes != null && tmpReward.elementTypes != null)
                {
                    foreach (int elementType in targetReward.elementTypes)
                    {
                        if (tmpReward.elementTypes.Contains(elementType) == false)
                        {
                            isSame = false;
                            break;
                        }
                    }
                }

                if (isSame == true)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 根据自己的科技点数量排布得到最优科技得分
    /// </summary>
    public void UpdateScienceScore()
    {
        // Counts extra science points from two sources: card 347 in the type-7 list and skill key
        // "5". eraCards must already hold key "7", as InitData creates it, or the indexer throws
        // KeyNotFoundException.
        int step = 0;
        if (eraCards[7.ToString()].Contains(347) == true)
        {
            step++;
        }
        if (skillDataDict.ContainsKey(5.ToString()) == true)
        {
            step++;
        }
        // Each arrangement is an unordered choice of science IDs 1–3 for the extra points; with
        // two points, all six pairs are listed.
        List<List<int>> arragementList = new List<List<int>>();

        if (step == 1)
        {
            arragementList.Add(new List<int>() { 1 });
            arragementList.Add(new List<int>() { 2 });
            arragementList.Add(new List<int>() { 3 });
        }
        else if (step == 2)
        {
            arragementList.Add(new List<int>() { 1, 1 });
            arragementList.Add(new List<int>() { 1, 2 });
            arragementList.Add(new List<int>() { 1, 3 });
            arragementList.Add(new List<int>() { 2, 2 });
            arragementList.Add(new List<int>() { 2, 3 });
            arragementList.Add(new List<int>() { 3, 3 });
        }

        // A set of counts scores the sum of its squared counts, plus 7 times the smallest count
        // when exactly three IDs exist, and the best arrangement wins. Example: counts {1:2, 2:1,
        // 3:1} score 4+1+1+7 = 13. With one extra point, adding it to 1 gives 9+1+1+7 = 18, which
        // beats the 16 from adding it to 2 or 3.
        int maxScore = 0;
        if (arragementList.Count > 0)
        {
            foreach (List<int> arragement in arragementList)
            {
                int tmpScore = 0;
                // 1000 is a start value above any real count; the three-ID check also requires
                // that it was lowered.
                int minScienceCount = 1000;
                // Works on a copy, so trying arrangements never changes sciences.
                Dictionary<string, int> tmpSciences = new Dictionary<string, int>();
                foreach (string scienceID in sciences.Keys)
                {
                    tmpSciences.Add(scienceID, sciences[scienceID]);
                }
                foreach (int science in arragement)
                {
                    if (tmpSciences.ContainsKey(science.ToString()) == true)
                    {
                        tmpSciences[science.ToString()]++;
                    }
                    else
                    {
                        tmpSciences.Add(science.ToString(), 1);
                    }
                }
                foreach (string scienceID in tmpSciences.Keys)
                {
                    tmpScore += tmpSciences[scienceID] * tmpSciences[scienceID];

                    if (minScienceCount > tmpSciences[scienceID])
                    {
                        minScienceCount = tmpSciences[scienceID];
                    }
                }
                if (tmpSciences.Keys.Count == 3 && minScienceCount != 1000)
                {
                    tmpScore += 7 * minScienceCount;
                }

                if (tmpScore > maxScore)
                {
                    maxScore = tmpScore;
                }
            }
        }
        else
        {
            // With no extra points, the counts are scored directly using the same formula.
            int minScienceCount = 1000;
            foreach (string scienceID in sciences.Keys)
            {
                maxScore += sciences[scienceID] * sciences[scienceID];

                if (minScienceCount > sciences[scienceID])
                {
                    minScienceCount = sciences[scienceID];
                }
            }
            if (sciences.Keys.Count == 3 && minScienceCount != 1000)
            {
                maxScore += 7 * minScienceCount;
            }
        }
        scoreSet.scienceScore = maxScore;
    }

    /// <summary>
    /// Recomputes elementScore from scratch over all stored rewards. It uses eachWinScore and the
    /// same neighbour and direction rules as AddRewardCoin, and it sorts the caller's list by
    /// gameSeatNum in place.
    /// </summary>
    public void UpdateRewardScore(List<Wonder_PlayerData> playerDataList)
    {
        int rewardScore = 0;
        Wonder_PlayerData leftPlayer = null;
        Wonder_PlayerData selfPlayer = null;
        Wonder_PlayerData rightPlayer = null;

        playerDataList.Sort((x, y) => { return x.gameSeatNum.CompareTo(y.gameSeatNum); });

        for (int i = 0; i < playerDataList.Count; i++)
        {
            if (userid == playerDataList[i].userid)
            {
                leftPlayer = 0 == i ? playerDataList[playerDataList.Count - 1] : playerDataList[i - 1];
                selfPlayer = playerDataList[i];
                rightPlayer = i == playerDataList.Count - 1 ? playerDataList[0] : playerDataList[i + 1];
                break;
            }
        }

        foreach (Wonder_EraCard_Data.SameTypeReward reward in rewards)
        {
            if (reward.elementDirections != null && reward.elementDirections.Length > 0)
            {
                for (int i = 0; i < reward.elementDirections.Length; i++)
                {
                    int direction = reward.elementDirections[i];
                    if (direction == -1)
                    {
                        rewardScore += GetElementTypeWinNum(reward.elementTypes, leftPlayer, reward.eachWinScore);
                    }
                    else if (direction == 0)
                    {
                        rewardScore += GetElementTypeWinNum(reward.elementTypes, selfPlayer, reward.eachWinScore);
                    }
                    else if (direction == 1)
                    {
                        rewardScore += GetElementTypeWinNum(reward.elementTypes, rightPlayer, reward.eachWinScore);
                    }
                }
            }
            else
            {
                rewardScore += GetElementTypeWinNum(reward.elementTypes, selfPlayer, reward.eachWinScore);
            }
        }
        scoreSet.elementScore = rewardScore;
    }
}
#endregion

#region 资源类数据
[Serializable]
public class Wonder_ResourceBean
{
    /// <summary>
    /// Set only when Init receives directions and null otherwise; UpdateResourcesPrice and ToString
    /// both handle null.
    /// </summary>
    public List<int> directionList;
    /// <summary>
    /// Seven slots indexed by resource type. Every constructor fills all of them, so no slot is
    /// null after construction.
    /// </summary>
    public Wonder_ResourceInfo[] rsInfos = new Wonder_ResourceInfo[7];
    public bool canSell = true;
    [Serializable]
    public class Wonder_ResourceInfo {
        public int ID = -1;
        public int num;
        public int num_Left;
        public int num_Right;
        public int price_Left = 2;
        public int price_Right = 2;

        public Wonder_ResourceInfo() {
        }

        public Wonder_ResourceInfo(int ID, int num)
        {
            this.ID = ID;
            this.num = num;
        }
    }

    public Wonder_ResourceBean()
    {
        for (int i = 0; i < rsInfos.Length; i++)
        {
            rsInfos[i] = new Wonder_ResourceInfo();
        }
    }

    public Wonder_ResourceBean(int[] resources, bool canSell = true)
    {
        for (int i = 0; i < rsInfos.Length; i++)
        {
            rsInfos[i] = new Wonder_ResourceInfo();
        }
        Init(resources, null, canSell);
    }

    public Wonder_ResourceBean(int[] resources, int[] directions, bool canSell)
    {
        for (int i = 0; i < rsInfos.Length; i++)
        {
            rsInfos[i] = new Wonder_ResourceInfo();
        }
        Init(resources, directions, canSell);
    }

    /// <summary>
    /// Adds to the existing counts instead of resetting them, so a second call accumulates. Each
    /// resource value is a slot index from 0 to 6, and directions are copied into a new list.
    /// </summary>
    public void Init(int[] resources, int[] directions, bool canSell)
    {
        if (resources != null)
        {
            foreach (int rs in resources)
            {
                rsInfos[rs].num++;
            }
        }
        if (directions != null)
        {
            directionList = new List<int>();
            foreach (int direction in directions)
            {
                directionList.Add(direction);
            }
        }
        this.canSell = canSell;
    }

    /// <summary>
    /// Totals the units across all slots, skipping zero or negative counts.
    /// </summary>
    public int GetResCount()
    {
        int count = 0;
        for (int i = 0; i < rsInfos.Length; i++)
        {
            if (rsInfos[i].num > 0)
            {
                count += rsInfos[i].num;
            }
        }
        return count;
    }

    /// <summary>
    /// Adds the left and right purchase costs. Example: slot 1 with num_Left 2 at price 1, plus
    /// slot 4 with num_Right 1 at price 2, costs 2 + 2 = 4.
    /// </summary>
    public int GetBuyResTotalCost()
    {
        int totalCost = 0;
        for (int i = 0; i < rsInfos.Length; i++)
        {
            if (rsInfos[i].num_Left > 0)
            {
                totalCost += rsInfos[i].num_Left * rsInfos[i].price_Left;
            }
            if (rsInfos[i].num_Right > 0)
            {
                totalCost += rsInfos[i].num_Right * rsInfos[i].price_Right;
            }
        }
        return totalCost;
    }

    public int GetNeedResCostLeft()
    {
        int totalCost = 0;
        for (int i = 0; i < rsInfos.Length; i++)
        {
            if (rsInfos[i].num_Left > 0)
            {
                totalCost += rsInfos[i].num_Left * rsInfos[i].price_Left;
            }
        }
        return totalCost;
    }

    public int GetNeedResCostRight()
    {
        int totalCost = 0;
        for (int i = 0; i < rsInfos.Length; i++)
        {
            if (rsInfos[i].num_Right > 0)
            {
                totalCost += rsInfos[i].num_Right * rsInfos[i].price_Right;
            }
        }
        return totalCost;
    }

    /// <summary>
    /// Builds a new bean whose num equals the left-side purchase amounts; its prices are the
    /// defaults, not this bean's prices.
    /// </summary>
    public Wonder_ResourceBean GetNeedResLeft()
    {
        Wonder_ResourceBean leftNeedRes = new Wonder_ResourceBean();
        for (int i = 0; i < rsInfos.Length; i++)
        {
            if (rsInfos[i].num_Left > 0)
            {
                leftNeedRes.rsInfos[i].num = rsInfos[i].num_Left;
            }
        }
        return leftNeedRes;
    }

    public Wonder_ResourceBean GetNeedResRight()
    {
        Wonder_ResourceBean rightNeedRes = new Wonder_ResourceBean();
        for (int i = 0; i < rsInfos.Length; i++)
        {
            if (rsInfos[i].num_Right > 0)
            {
                rightNeedRes.rsInfos[i].num = rsInfos[i].num_Right;
            }
        }
        return rightNeedRes;
    }

    /// <summary>
    /// Copies canSell and each slot's counts and prices; directionList and the slot ID keep their
    /// defaults in the copy.
    /// </summary>
    public Wonder_ResourceBean Copy()
    {
        Wonder_ResourceBean bean = new Wonder_ResourceBean();
        bean.canSell = canSell;
        for (int i = 0; i < rsInfos.Length; i++)
        {
            bean.rsInfos[i].num = rsInfos[i].num;
            bean.rsInfos[i].num_Left = rsInfos[i].num_Left;
            bean.rsInfos[i].num_Right = rsInfos[i].num_Right;
            bean.rsInfos[i].price_Left = rsInfos[i].price_Left;
            bean.rsInfos[i].price_Right = rsInfos[i].price_Right;
        }
        return bean;
    }

    /// <summary>
    /// Prints the directions and the owned count of each of the seven slots only.
    /// </summary>
    public override string ToString()
    {
        return " directionList:" + (directionList != null ? Wonder_Tools.ListToString(directionList) : "null") +
            " rsInfos[0].num:" + rsInfos[0].num + 
            " rsInfos[1].num:" + rsInfos[1].num +
            " rsInfos[2].num:" + rsInfos[2].num +
            " rsInfos[3].num:" + rsInfos[3].num +
            " rsInfos[4].num:" + rsInfos[4].num +
            " rsInfos[5].num:" + rsInfos[5].num +
            " rsInfos[6].num:" + rsInfos[6].num;
    }

    /// <summary>
    /// Writes a -i- marker for every slot and appends the side amount and price only where a
    /// purchase is planned, as in "-0--1- num_Left:2 price_Left:1-2-".
    /// </summary>
    public string GetBuyPlanString()
    {
        string buyPlan = "";
        for (int i = 0; i < rsInfos.Length; i++) {
            buyPlan += "-" + i + "-";
            if (rsInfos[i].num_Left > 0)
            {
                buyPlan += " num_Left:" + rsInfos[i].num_Left;
                buyPlan += " price_Left:" + rsInfos[i].price_Left;
            }
            if (rsInfos[i].num_Right > 0)
            {
                buyPlan += " num_Right:" + rsInfos[i].num_Right;
                buyPlan += " price_Right:" + rsInfos[i].price_Right;
            }
        }
        return buyPlan;
    }
}
#endregion

#region 对战下发数据类
[Serializable]
public class Wonder_TableData
{
    public int eraAge; //当前时代，1|2|3
    public int roundNum;//当前时代回合数
    public List<int> gameSeatNums;//对应tribeIDList的玩家座位
    public List<int> gameTribeIDs;//以玩家座位顺序排序的部落卡完整ID ，首引用索引tableDataList 获得tableData; 次引用索引 tableData.gameTribeCardIDs 获得tribeId

    /// <summary>
    /// Draw piles per era; GetRandomEraCards removes dealt cards from them.
    /// </summary>
    public List<int> eraCardPile_1 = new List<int>();
    public List<int> eraCardPile_2 = new List<int>();
    public List<int> eraCardPile_3 = new List<int>();
    public List<int> abandonPile = new List<int>();

    /// <summary>
    /// Holds one hand per player. Rotation moves the list references between entries, so each
    /// userid keeps its entry while the cards move.
    /// </summary>
    public List<Wonder_SelectEraCardData> playerCanSelectEraCards = new List<Wonder_SelectEraCardData>();

    /// <summary>
    /// 表示玩家可选客户端显示的时代牌
    /// </summary>
    /// <returns>The player can select era cards.</returns>
    /// <param name="eraAge">Era age.</param>
    /// <param name="playerDataList">Player data list.</param>
    public List<Wonder_SelectEraCardData> CreatePlayerCanSelectEraCards(int eraAge, List<Wonder_PlayerData> playerDataList)
    {
        // Sorts the caller's list in place and deals seven cards per player from the pile of the
        // given era; any other eraAge gives an empty list. The result is returned, not stored in
        // playerCanSelectEraCards.
        playerDataList.Sort((x, y) => { return x.gameSeatNum.CompareTo(y.gameSeatNum); });
        List<Wonder_SelectEraCardData> selectEraCardList = new List<Wonder_SelectEraCardData>();
        for (int i = 0; i < playerDataList.Count; i++)
        {
            switch (eraAge)
            {
                case 1:
                    selectEraCardList.Add(new Wonder_SelectEraCardData(playerDataList[i].userid, GetRandomEraCards(eraCardPile_1, 7)));
                    break;
                case 2:
                    selectEraCardList.Add(new Wonder_SelectEraCardData(playerDataList[i].userid, GetRandomEraCards(eraCardPile_2, 7)));
                    break;
                case 3:
                    selectEraCardList.Add(new Wonder_SelectEraCardData(playerDataList[i].userid, GetRandomEraCards(eraCardPile_3, 7)));
                    break;
            }
        }
        return selectEraCardList;
    }

    /// <summary>
    /// 根据时代牌数进行循环转牌,得到转牌后玩家对应的时代牌数据
    /// </summary> 
    /// <returns>The player can select era cards.</returns>
    /// <param name="isClockWise">If set to <c>true</c> is clock wise.</param>
    public List<Wonder_SelectEraCardData> RotatePlayerCanSelectEraCards(bool isClockWise)
    {
        // Clockwise, each entry gets the hand of the entry after it, and the last entry gets the
        // first's: hands [A, B, C] become [B, C, A]. Otherwise each entry gets the hand before it,
        // giving [C, A, B]. The lists themselves are moved, not copied.
        List<int> tmpEraCardList = new List<int>();

        if (isClockWise == true)
        {
            tmpEraCardList = playerCanSelectEraCards[0].eraCardids;
            for (int i = playerCanSelectEraCards.Count - 1; i >= 0; i--)
            {
                Wonder_SelectEraCardData tmpData = playerCanSelectEraCards[i];
                List<int> originalEraCards = tmpData.eraCardids;
                tmpData.eraCardids = tmpEraCardList;
                tmpEraCardList = originalEraCards;
            }
        }
        else
        {
            tmpEraCardList = playerCanSelectEraCards[playerCanSelectEraCards.Count - 1].eraCardids;
            for (int i = 0; i < playerCanSelectEraCards.Count; i++)
            {
                Wonder_SelectEraCardData tmpData = playerCanSelectEraCards[i];
                List<int> originalEraCards = tmpData.eraCardids;
                tmpData.eraCardids = tmpEraCardList;
                tmpEraCardList = originalEraCards;
            }
        }
        return playerCanSelectEraCards;
    }

    /// <summary>
    /// Removes one occurrence of the card from every entry for that userid that holds it.
    /// </summary>
    public void RemovePlayerCanSelectEraCard(int userid, int eraCardid)
    {
        foreach (Wonder_SelectEraCardData tmpSelectCardData in playerCanSelectEraCards)
        {
            if (userid == tmpSelectCardData.userid && tmpSelectCardData.eraCardids.Contains(eraCardid) == true)
            {
                tmpSelectCardData.eraCardids.Remove(eraCardid);
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller alter the hand; returns null
    /// when the userid has no entry.
    /// </summary>
    public List<int> GetPlayerCanSelectEraCards(int userid)
    {
        foreach(Wonder_SelectEraCardData tmpSelectCardData in playerCanSelectEraCards)
        {
            if (userid == tmpSelectCardData.userid)
            {
                return tmpSelectCardData.eraCardids;
            }
        }
        return null;
    }

    /// <summary>
    /// Each pick is taken out of cardPile, so the pile shrinks by num and the same pile entry can't
    /// be dealt twice.
    /// </summary>
    private List<int> GetRandomEraCards(List<int> cardPile, int num)
    {
        List<int> randomCardIDList = new List<int>();
        for (int i = 0; i < num; i ++)
        {
            int rdmIndex = Spice_Tools.Random (0, cardPile.Count);
            randomCardIDList.Add(cardPile[rdmIndex]);
            cardPile.RemoveAt(rdmIndex);
        }
        return randomCardIDList;
    }
}

[Serializable]
public class Wonder_SelectTribeCardData
{
    public int userid;
    public int tribeCardid;

    public Wonder_SelectTribeCardData()
    {
    }

    public Wonder_SelectTribeCardData(int userid, int tribeCardid)
    {
        this.userid = userid;
        this.tribeCardid = tribeCardid;
    }
}

[Serializable]
public class Wonder_SelectEraCardData
{
    public int userid;
    public List<int> eraCardids;

    public Wonder_SelectEraCardData()
    {
    }

    /// <summary>
    /// Keeps the given list reference, which later rotation and removal act on.
    /// </summary>
    public Wonder_SelectEraCardData(int userid, List<int> eraCardids)
    {
        this.userid = userid;
        this.eraCardids = eraCardids;
    }
}
#endregion

#region 战争结果
[Serializable]
public class Wonder_TribeWarResult
{
    public int userid;
    public int eraAge;

    public int warNum_current;    //当前 第x场 战争
    public int warNum_Left;       //左 侧剩余战争数
    public int warNum_Right;      //右 侧剩余战争数
    public int warScore_Left;      //左 侧战争得分
    public int warScore_Right;      //右 侧战争得分

    /// <summary>
    /// The parameterless constructor leaves every field at 0.
    /// </summary>
    public Wonder_TribeWarResult()
    {
    }

    public Wonder_TribeWarResult(int userid, int eraAge, int warNum_current,
        int warNum_Left, int warNum_Right, int warScore_Left, int warScore_Right)
    {
        this.userid = userid;
        this.eraAge = eraAge;
        this.warNum_current = warNum_current;
        this.warNum_Left = warNum_Left;
        this.warNum_Right = warNum_Right;
        this.warScore_Left = warScore_Left;
        this.warScore_Right = warScore_Right;
    }
}
#endregion

public class Wonder_BuildConditionsResult
{
    public int totalCost;           //购买所需资源所需要钱币总数
    public int minLackResCost;      //左侧买资源与右侧买资源最少所需钱币的一方
    public int chainCardID;         //链接卡ID
    public bool isChain;            //是否可链接
    public bool canTake;
    /// <summary>
    /// Starts as an empty list, so callers can add purchase beans without a null check.
    /// </summary>
    public List<Wonder_ResourceBean> allBuyResPlans = new List<Wonder_ResourceBean>();
    public Wonder_BuildConditionsResult()
    {
    }
}
