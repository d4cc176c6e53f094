/*
 * Computes coin and score rewards for cards from the card table and the players' built cards. The
 * yellow and purple reward methods look up the card by id and the current, left and right players
 * by user id. They then multiply each counted element total by the card's per-element amount.
 * CalculateScore_Science scores a list of card ids from their scienceID counts, optionally trying
 * extra symbols and keeping the best total. All methods are static and keep no state between
 * calls.
 */
using System.Collections.Generic;
using System.Linq;

public class Wonder_CalculateHelper
{
    /// <summary>
    /// 根据卡牌id计算黄卡的金币奖励
    /// </summary>
    /// <param name="userid_current"></param>
    /// <param name="cardid_current"></param>
    /// <returns></returns>
    public static int CalculateRewardCoin_YellowCard(int userid_current, int cardid_current)
    {
        int result = 0;
        Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid_current);
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userid_current);
        Wonder_PlayerData leftPlayerData = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid_current);
        Wonder_PlayerData rightPlayerData = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid_current);
        // Only a card with type 3 and a non-null elementTypes list pays anything; any other card
        // returns 0.
        if (cardData.type == 3 && cardData.worth.reward.elementTypes != null)
        {
            // Each entry in elementTypes adds separately, so an element listed twice is counted
            // twice.
            foreach (int element in cardData.worth.reward.elementTypes)
            {
                // elementDirections picks whose cards count: 0 for the player, -1 for the left
                // neighbour, 1 for the right. Each listed direction adds its own total, and
                // duplicates count once because Contains is used. Example: elementTypes {2},
                // directions {-1,1}, eachWinCoin 1, with the left player holding 3 and the right
                // holding 2 of element 2, gives 5.
                if (cardData.worth.reward.elementDirections != null)
                {
                    // 统计左邻右舍
                    if (cardData.worth.reward.elementDirections.Contains<int>(0))
                    {
                        result += playerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinCoin;
                    }
                    if (cardData.worth.reward.elementDirections.Contains<int>(-1))
                    {
                        result += leftPlayerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinCoin;
                    }
                    if (cardData.worth.reward.elementDirections.Contains<int>(1))
                    {
                        result += rightPlayerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinCoin;
                    }
                }
                else {
                    // Without a directions list, only the player's own cards count.
                    result += playerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinCoin;
                }
                
            }
        }
        
        return result;
    }

    /// <summary>
    /// 根据卡牌id计算黄卡的分数奖励
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="cardid"></param>
    /// <returns></returns>
    public static int CalculateRewardScore_YellowCard(int userid,int cardid)
    {
        int result = 0;
        Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid);
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        Wonder_PlayerData leftPlayerData = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid);
        Wonder_PlayerData rightPlayerData = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid);
        // Same counting as CalculateRewardCoin_YellowCard, but each counted card is multiplied by
        // eachWinScore instead of eachWinCoin.
        if (cardData.type == 3 && cardData.worth.reward.elementTypes != null)
        {
            foreach (int element in cardData.worth.reward.elementTypes)
            {
                if (cardData.worth.reward.elementDirections != null)
                {// 统计左邻右舍
                    if (cardData.worth.reward.elementDirections.Contains<int>(0))
                    {
                        result += playerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinScore;
                    }
                    if (cardData.worth.reward.elementDirections.Contains<int>(-1))
                    {
                        result += leftPlayerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinScore;
                    }
                    if (cardData.worth.reward.elementDirections.Contains<int>(1))
                    {
                        result += rightPlayerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinScore;
                    }
                }
                else
                {
                    result += playerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinScore;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 计算科技类绿卡分数
    /// </summary>
    /// <param name="greenCardList"></param>
    /// <param name="orNum"></param> 1是或，2是与或
    /// <returns></returns>
    public static int CalculateScore_Science(List<int> greenCardList, int orNum)
    {

        int result = 0;
        List<List<int>> orList = new List<List<int>>();
        // orNum 1 tries one extra symbol of ID 1, 2 or 3. orNum 2 tries every unordered pair of
        // two extra symbols. Any other value adds none and takes the else branch.
        if (orNum == 1)
        {
            orList.Add(new List<int>() { 1 });
            orList.Add(new List<int>() { 2 });
            orList.Add(new List<int>() { 3 });
        }
        else if (orNum == 2)
        {
            orList.Add(new List<int>() { 1, 1 });
            orList.Add(new List<int>() { 1, 2 });
            orList.Add(new List<int>() { 1, 3 });
            orList.Add(new List<int>() { 2, 2 });
            orList.Add(new List<int>() { 2, 3 });
            orList.Add(new List<int>() { 3, 3 });
        }
        
        if (orList.Count>0)
        {
            foreach (List<int> item in orList)
            {
                int score = 0;
                // The counts start from the trial symbols, and the cards' scienceIDs are then
                // added on top.
                Dictionary<int, int> tempDic = new Dictionary<int, int>();
                foreach (int element in item)
                {
                    if (tempDic.ContainsKey(element))
                    {
                        tempDic[element]++;
                    }
                    else
                    {
                        tempDic.Add(element, 1);
                    }
                }
                foreach (int cardid in greenCardList)
                {
                    Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid);
                    if (tempDic.ContainsKey(cardData.worth.scienceID))
                    {
                        tempDic[cardData.worth.scienceID]++;
                    }
                    else
                    {
                        tempDic.Add(cardData.worth.scienceID, 1);
                    }
                }
                // 取出最小的
                int minNum = 1000;
                foreach (int cardType in tempDic.Keys)
                {
                    // The score is the sum of squared counts per scienceID. Example: cards with
                    // IDs {1,1,2} and orNum 1. Trial {3} gives 4+1+1 plus the set bonus 7 = 13;
                    // trial {1} gives 9+1 = 10; trial {2} gives 4+4 = 8; so the result is 13.
                    score += tempDic[cardType] * tempDic[cardType];
                    if (minNum > tempDic[cardType])
                    {
                        minNum = tempDic[cardType];
                    }
                }
                // The bonus is 7 times the smallest count, that is 7 for each complete set, and
                // applies only when exactly three distinct IDs are present. A fourth distinct
                // scienceID makes Count 4 and drops the bonus entirely.
                if (tempDic.Keys.Count == 3 && minNum != 1000)
                {
                    score += 7 * minNum;
                }
                // Keeps the best trial. result starts at 0, so an empty card list with orNum 1
                // still scores 1 from the extra symbol alone.
                if (score > result)
                {
                    result = score;
                }
            }
        }
        else
        {
            // With no extra symbols, the cards are scored once with the same squares-plus-set
            // formula. An empty list returns 0.
            Dictionary<int, int> tempDic = new Dictionary<int, int>();
            foreach (int cardid in greenCardList)
            {
                Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid);
                if (tempDic.ContainsKey(cardData.worth.scienceID))
                {
                    tempDic[cardData.worth.scienceID]++;
                }
                else
                {
                    tempDic.Add(cardData.worth.scienceID, 1);
                }
            }


            // 取出最小的
            int minNum = 1000;
            foreach (int cardType in tempDic.Keys)
            {
                result += tempDic[cardType] * tempDic[cardType];
                if (minNum > tempDic[cardType])
                {
                    minNum = tempDic[cardType];
                }
            }

            if (tempDic.Keys.Count == 3 && minNum!=1000)
            {
                result += 7 * minNum;
            } 
        }
        return result;
    }

    /// <summary>
    /// Same counting as the yellow score reward, but only for type 7 cards.
    /// </summary>
    public static int CalculateRewardScore_PurpleCard(int userid,int cardid)
    {
        int result = 0;
        Wonder_EraCard_Data cardData = Wonder_EraCardHelper.Instance().GetCardDataByID(cardid);
        Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userid);
        Wonder_PlayerData leftPlayerData = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid);
        Wonder_PlayerData rightPlayerData = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid);
        if (cardData.type == 7 && cardData.worth.reward.elementTypes != null)
        {
            foreach (int element in cardData.worth.reward.elementTypes)
            {
                // An elementTypes entry of 10 adds nothing here, whatever the directions say.
                if (element != 10)
                {
                    if (cardData.worth.reward.elementDirections != null)
                    {// 统计左邻右舍
                        if (cardData.worth.reward.elementDirections.Contains<int>(0))
                        {
                            result += playerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinScore;
                        }
                        if (cardData.worth.reward.elementDirections.Contains<int>(-1))
                        {
                            result += leftPlayerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinScore;
                        }
                        if (cardData.worth.reward.elementDirections.Contains<int>(1))
                        {
                            result += rightPlayerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinScore;
                        }
                    }
                    else
                    {
                        result += playerData.GetSameElementTypeTotalNum(element) * cardData.worth.reward.eachWinScore;
                    }
                }
            }
        }
        return result;
    }
}
