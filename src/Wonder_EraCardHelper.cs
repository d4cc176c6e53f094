/*
 * Builds and serves an in-memory table of card definitions parsed from three embedded arrays of
 * colon-separated strings. The single shared instance comes from Instance(), and InitCards must
 * run before any lookup, because the dictionary stays null until then. InitCards passes each
 * string to ParseCardData, which uses SplitToArray for comma-separated list fields, and stores
 * each result under its ID. Callers then look cards up by ID or by tagID, or build a deal by era
 * and player count, where era 3 also gets a random draw from the cards whose type is 7.
 */
using System.Collections.Generic;

public class Wonder_EraCardHelper{
    /// <summary>
    /// Shared single instance, created on the first Instance() call and never reset afterwards.
    /// </summary>
    static Wonder_EraCardHelper instance;

    /// <summary>
    /// Keyed by card ID. It stays null until InitCards runs, so GetCardDataByID and
    /// GetCardDataByChainCardID throw NullReferenceException before then, while
    /// GetEraCardIDsByPlayerNum returns an empty list.
    /// </summary>
    private Dictionary<int, Wonder_EraCard_Data> allCardDatas;

    public static Wonder_EraCardHelper Instance()
    {
        if (instance == null)
        {
            instance = new Wonder_EraCardHelper();
        }
        return instance;
    }

    /// <summary>
    /// Each call replaces the dictionary, so calling it again reloads from the arrays rather than
    /// adding to the old table. Dictionary.Add throws ArgumentException on a repeated key, so every
    /// ID must be distinct across all three arrays. The rows are added in array order: cards_1,
    /// then cards_2, then cards_3.
    /// </summary>
    public void InitCards()
    {
        allCardDatas = new Dictionary<int, Wonder_EraCard_Data>();
        foreach (string str in cards_1)
        {
            Wonder_EraCard_Data cardData = ParseCardData(str);
            allCardDatas.Add(cardData.ID, cardData);
        }

        foreach (string str in cards_2)
        {
            Wonder_EraCard_Data cardData = ParseCardData(str);
            allCardDatas.Add(cardData.ID, cardData);
        }

        foreach (string str in cards_3)
        {
            Wonder_EraCard_Data cardData = ParseCardData(str);
            allCardDatas.Add(cardData.ID, cardData);
        }
    }

    /// <summary>
    /// Returns null only for null or empty input. A string that does not split into exactly 24
    /// fields still returns a new object whose fields keep their defaults, so its ID is 0. Fields
    /// are positional: 0 to 4 are ID, era, type, tag and minimum player count; 5 to 7 are the cost;
    /// 8 to 20 are the gains; 21 to 23 are display text. Numeric slots must hold a number, because
    /// int.Parse throws FormatException on an empty slot, while an empty list slot becomes null.
    /// </summary>
    private Wonder_EraCard_Data ParseCardData(string cardStr)
    {
        if (cardStr == null || cardStr.Equals(""))
        {
            return null;
        }

        Wonder_EraCard_Data cardData = new Wonder_EraCard_Data();
        // string.Split keeps empty entries, so "a::b" gives three fields. Empty slots therefore
        // still count toward the 24. For row 101, vals[5] is "", so need.resources becomes null,
        // and vals[6] is "1", so need.coin is 1.
        string[] vals = cardStr.Split(':');
        if(vals != null && vals.Length == 24)
        {

            cardData.ID = int.Parse(vals[0]);
            cardData.eraAge = int.Parse(vals[1]);
            cardData.type = int.Parse(vals[2]);
            cardData.tagID = int.Parse(vals[3]);
            cardData.playerNum = int.Parse(vals[4]);
            cardData.need.resources = SplitToArray(vals[5]);
            cardData.need.coin = int.Parse(vals[6]);
            cardData.need.chainTagID = SplitToArray(vals[7]);

            cardData.worth.coin = int.Parse(vals[8]);
            cardData.worth.chainTagID = SplitToArray(vals[9]);
            cardData.worth.realScore = int.Parse(vals[10]);
            cardData.worth.scienceID = int.Parse(vals[11]);
            cardData.worth.warNum = int.Parse(vals[12]);
            cardData.worth.resources = SplitToArray(vals[13]);
            cardData.worth.orResources = SplitToArray(vals[14]);

            // A new OneResource and a new SameTypeReward are created for every card, so no two
            // cards share these objects.
            cardData.worth.oneResource = new Wonder_EraCard_Data.OneResource();
            cardData.worth.oneResource.resources = SplitToArray(vals[15]);
            cardData.worth.oneResource.directions = SplitToArray(vals[16]);

            cardData.worth.reward = new Wonder_EraCard_Data.SameTypeReward();
            // Copies the card's own ID into the reward, so the reward alone identifies the card it
            // came from.
            cardData.worth.reward.eraCardid = cardData.ID;
            cardData.worth.reward.elementTypes = SplitToArray(vals[17]);
            cardData.worth.reward.eachWinCoin = int.Parse(vals[18]);
            cardData.worth.reward.eachWinScore = int.Parse(vals[19]);
            cardData.worth.reward.elementDirections = SplitToArray(vals[20]);

            // The last three fields are kept as raw strings and are not parsed.
            cardData.name = vals[21];
            cardData.cardNeed = vals[22];
            cardData.cardEffect = vals[23];
        }

        return cardData;
    }

    /// <summary>
    /// IDs of zero or below return null without a lookup. A positive ID that is not in the table
    /// makes the indexer throw KeyNotFoundException.
    /// </summary>
    public Wonder_EraCard_Data GetCardDataByID(int cardID)
    {
        if(cardID <= 0)
        {
            return null;
        }
        return allCardDatas[cardID];
    }

    /// <summary>
    /// Compares tagID, not ID. For example, 102 and 109 both carry tag 1002, so they count as the
    /// same card. If either ID is zero or below, the lookup returns null and reading tagID throws
    /// NullReferenceException.
    /// </summary>
    public bool IsSameCards(int cardid_A, int cardid_B)
    {
        Wonder_EraCard_Data dataA = GetCardDataByID(cardid_A);
        Wonder_EraCard_Data dataB = GetCardDataByID(cardid_B);

        return dataA.tagID == dataB.tagID;
    }

    /// <summary>
    /// A card qualifies when its era matches and its playerNum field is at most the given count.
    /// For example, era 1 with 4 players includes 101 (3) and 107 (4) but not 110 (5). In the rows
    /// shown, the type-7 cards have playerNum 99, so for any smaller count they reach the result
    /// only through the era-3 random draw.
    /// </summary>
    public List<int> GetEraCardIDsByPlayerNum(int eraAge, int playerNum)
    {
        List<int> ids = new List<int>();
        List<int> eraCardPile = new List<int>();
        if (allCardDatas != null)
        {
            foreach (Wonder_EraCard_Data cardData in allCardDatas.Values)
            {
                if (cardData.eraAge == eraAge && playerNum >= cardData.playerNum)
                {
                    ids.Add(cardData.ID);
                }

                // This test ignores era and player count, so every type-7 card goes into the pile,
                // whatever era is asked for.
                if (cardData.type == 7)
                {
                    eraCardPile.Add(cardData.ID);
                }
            }

            if (eraAge == 3)
            {
                // Draws playerNum + 2 cards and appends them after the regular ones. For example,
                // 4 players draw 6 of the ten type-7 rows, 341 to 350.
                ids.AddRange(GetRandomEraCards(eraCardPile, playerNum + 2));
            }
        }
        return ids;
    }

    /// <summary>
    /// Returns the first card whose tagID equals the argument, or null when none match. Several
    /// cards share a tag (1006 is on both 106 and 107), so which one comes back depends on the
    /// dictionary's enumeration order.
    /// </summary>
    public Wonder_EraCard_Data GetCardDataByChainCardID(int chainCardID)
    {
        Wonder_EraCard_Data data = null;
        foreach(Wonder_EraCard_Data cardData in allCardDatas.Values)
        {
            if(cardData.tagID == chainCardID)
            {
                data = cardData;
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// Each drawn index is removed from cardPile, so no card is picked twice and the caller's list
    /// shrinks by num entries.
    /// </summary>
    private List<int> GetRandomEraCards(List<int> cardPile, int num)
    {
        List<int> eraCardList = new List<int>();

        for (int i = 0; i < num; i++)
        {
            int randomIndex = Spice_Tools.Random(0, cardPile.Count);
            eraCardList.Add(cardPile[randomIndex]);
            cardPile.RemoveAt(randomIndex);
        }

        return eraCardList;
    }

    /// <summary>
    /// Null or empty input returns null, not an empty array, so callers must check list fields for
    /// null. "2,3" gives {2,3} and "-1,0,1" gives {-1,0,1}. An empty piece, such as one left by a
    /// trailing comma, makes int.Parse throw.
    /// </summary>
    public int[] SplitToArray(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        string[] strs = str.Split(',');
        int[] ints = new int[strs.Length];
        for (int i = 0; i < strs.Length; i++)
        {
            ints[i] = int.Parse(strs[i]);
        }
        return ints;
    }

    /// <summary>
    /// Each row is 24 colon-separated fields, in the order ParseCardData reads them. These rows
    /// hold era 1 in field 1 and IDs 101 to 149, and field 4 is the minimum player count that
    /// GetEraCardIDsByPlayerNum checks.
    /// </summary>
    private string[] cards_1 = new string[] {
      "101:1:1:1001:3::1:-1:0:-1:0:-1:0::2,3::::0:0::木料场:1金币:每回合提供石料、木材其中一种",
      "102:1:1:1002:3::0:-1:0:-1:0:-1:0:3:::::0:0::森林:无:每回合提供木材x1",
      "103:1:1:1003:3::1:-1:0:-1:0:-1:0::0,1::::0:0::牧场:1金币:每回合提供黏土、皮毛其中一种",
      "104:1:1:1004:3::0:-1:0:-1:0:-1:0:2:::::0:0::山岭:无:每回合提供石料x1",
      "105:1:1:1005:3::0:-1:0:-1:0:-1:0:0:::::0:0::黏土坑:无:每回合提供黏土x1",
      "106:1:1:1006:3::0:-1:0:-1:0:-1:0:1:::::0:0::饲养场:无:每回合提供皮毛x1",
      "107:1:1:1006:4::0:-1:0:-1:0:-1:0:1:::::0:0::饲养场:无:每回合提供皮毛x1",
      "108:1:1:1007:4::1:-1:0:-1:0:-1:0::0,2::::0:0::挖掘场:1金币:每回合提供石料、黏土其中一种",
      "109:1:1:1002:4::0:-1:0:-1:0:-1:0:3:::::0:0::森林:无:每回合提供木材x1",
      "110:1:1:1005:5::0:-1:0:-1:0:-1:0:0:::::0:0::黏土坑:无:每回合提供黏土x1",
      "111:1:1:1004:5::0:-1:0:-1:0:-1:0:2:::::0:0::山岭:无:每回合提供石料x1",
      "112:1:1:1008:5::1:-1:0:-1:0:-1:0::1,3::::0:0::狩猎场:1金币:每回合提供木材、皮毛其中一种",
      "113:1:1:1009:6::1:-1:0:-1:0:-1:0::1,2::::0:0::采石场:1金币:每回合提供石料、皮毛其中一种",
      "114:1:1:1010:6::1:-1:0:-1:0:-1:0::0,3::::0:0::林场:1金币:每回合提供木材、黏土其中一种",
      "115:1:2:1011:3::0:-1:0:-1:0:-1:0:6:::::0:0::造纸作坊:无:每回合提供纸张x1",
      "116:1:2:1012:3::0:-1:0:-1:0:-1:0:5:::::0:0::矿石作坊:无:每回合提供矿石x1",
      "117:1:2:1013:3::0:-1:0:-1:0:-1:0:4:::::0:0::玻璃作坊:无:每回合提供玻璃x1",
      "118:1:2:1011:6::0:-1:0:-1:0:-1:0:6:::::0:0::造纸作坊:无:每回合提供纸张x1",
      "119:1:2:1013:6::0:-1:0:-1:0:-1:0:4:::::0:0::玻璃作坊:无:每回合提供玻璃x1",
      "120:1:2:1012:6::0:-1:0:-1:0:-1:0:5:::::0:0::矿石作坊:无:每回合提供矿石x1",
      "121:1:3:1014:3::0:-1:0:2008:0:-1:0:::4,5,6:-1,1::0:0::集市:无:可以1金币购买左、右玩家的玻璃、矿石、纸张",
      "122:1:3:1015:3::0:-1:0:2009:0:-1:0:::0,1,2,3:-1::0:0::西驿站:无:可以1金币购买左边玩家的黏土、石料、木材、皮毛",
      "123:1:3:1016:3::0:-1:0:2009:0:-1:0:::0,1,2,3:1::0:0::东驿站:无:可以1金币购买右边玩家的黏土、石料、木材、皮毛",
      "124:1:3:1017:4::0:-1:5:-1:0:-1:0::::::0:0::酒窖:无:获得5金币",
      "125:1:3:1017:5::0:-1:5:-1:0:-1:0::::::0:0::酒窖:无:获得5金币",
      "126:1:3:1014:6::0:-1:0:2008:0:-1:0:::4,5,6:-1,1::0:0::集市:无:可以1金币购买左、右玩家的玻璃、矿石、纸张",
      "127:1:3:1016:7::0:-1:0:2009:0:-1:0:::0,1,2,3:1::0:0::东驿站:无:可以1金币购买右边玩家的黏土、石料、木材、皮毛",
      "128:1:3:1017:7::0:-1:5:-1:0:-1:0::::::0:0::酒窖::获得5金币",
      "129:1:3:1015:7::0:-1:0:2009:0:-1:0:::0,1,2,3:-1::0:0::西驿站:无:可以1金币购买左边玩家的黏土、石料、木材、皮毛",
      "130:1:4:1018:3:6:0:-1:0:2014,2022:0:3:0::::::0:0::文字间:纸张x1:一种科技标志",
      "131:1:4:1019:3:4:0:-1:0:2012,2017:0:2:0::::::0:0::药铺:玻璃x1:一种科技标志",
      "132:1:4:1020:3:5:0:-1:0:2015,2018:0:1:0::::::0:0::讲习室:矿石x1:一种科技标志",
      "133:1:4:1018:4:6:0:-1:0:2014,2022:0:3:0::::::0:0::文字间:纸张x1:一种科技标志",
      "134:1:4:1020:5:5:0:-1:0:2015,2018:0:1:0::::::0:0::讲习室:矿石x1:一种科技标志",
      "135:1:4:1019:7:4:0:-1:0:2012,2017:0:2:0::::::0:0::药铺:玻璃x1:一种科技标志",
      "136:1:5:1021:3:1:0:-1:0:-1:0:-1:1::::::0:0::哨所:皮毛x1:获得1个战争标志",
      "137:1:5:1022:3:0:0:-1:0:-1:0:-1:1::::::0:0::训练场:黏土x1:获得1个战争标志",
      "138:1:5:1023:3:3:0:-1:0:-1:0:-1:1::::::0:0::营寨:木材x1:获得1个战争标志",
      "139:1:5:1022:4:0:0:-1:0:-1:0:-1:1::::::0:0::训练场:黏土x1:获得1个战争标志",
      "140:1:5:1021:5:1:0:-1:0:-1:0:-1:1::::::0:0::哨所:皮毛x1:获得1个战争标志",
      "141:1:5:1023:7:3:0:-1:0:-1:0:-1:1::::::0:0::营寨:木材x1:获得1个战争标志",
      "142:1:6:1024:3::0:-1:0:2020:2:-1:0::::::0:0::观音庙:无:获得2分",
      "143:1:6:1025:3:2:0:-1:0:2023:3:-1:0::::::0:0::农田:石料x1:获得3分",
      "144:1:6:1026:3::0:-1:0:2021:2:-1:0::::::0:0::水井:无:获得2分",
      "145:1:6:1027:4::0:-1:0:-1:3:-1:0::::::0:0::马厩:无:获得3分",
      "146:1:6:1024:5::0:-1:0:2020:2:-1:0::::::0:0::观音庙:无:获得2分",
      "147:1:6:1026:6::0:-1:0:2021:2:-1:0::::::0:0::水井:无:获得2分",
      "148:1:6:1025:7:2:0:-1:0:2023:3:-1:0::::::0:0::农田:石料x1:获得3分",
      "149:1:6:1027:7::0:-1:0:-1:3:-1:0::::::0:0::马厩:无:获得3分"
};

  /// <summary>
  /// Era 2 rows, IDs 201 to 249. Their chain cost in field 7 refers to tags of era 1 cards. For
  /// example, 215 needs tag 1014, which cards 121 and 126 carry.
  /// </summary>
  private string[] cards_2 = new string[] {
    "201:2:1:2001:3::1:-1:0:-1:0:-1:0:1,1:::::0:0::皮毛加工厂:1金币:每回合提供皮毛x2",
    "202:2:1:2002:3::1:-1:0:-1:0:-1:0:2,2:::::0:0::石料加工厂:1金币:每回合提供石料x2",
    "203:2:1:2003:3::1:-1:0:-1:0:-1:0:3,3:::::0:0::木材加工厂:1金币:每回合提供木材x2",
    "204:2:1:2004:3::1:-1:0:-1:0:-1:0:0,0:::::0:0::黏土加工厂:1金币:每回合提供黏土x2",
    "205:2:1:2001:4::1:-1:0:-1:0:-1:0:1,1:::::0:0::皮毛加工厂:1金币:每回合提供皮毛x2",
    "206:2:1:2004:4::1:-1:0:-1:0:-1:0:0,0:::::0:0::黏土加工厂:1金币:每回合提供黏土x2",
    "207:2:1:2002:4::1:-1:0:-1:0:-1:0:2,2:::::0:0::石料加工厂:1金币:每回合提供石料x2",
    "208:2:1:2003:4::1:-1:0:-1:0:-1:0:3,3:::::0:0::木材加工厂:1金币:每回合提供木材x2",
    "209:2:2:1013:3::0:-1:0:-1:0:-1:0:4:::::0:0::玻璃作坊:无:每回合提供玻璃x1",
    "210:2:2:1011:3::0:-1:0:-1:0:-1:0:6:::::0:0::造纸作坊:无:每回合提供纸张x1",
    "211:2:2:1012:3::0:-1:0:-1:0:-1:0:5:::::0:0::矿石作坊:无:每回合提供矿石x1",
    "212:2:2:1013:5::0:-1:0:-1:0:-1:0:4:::::0:0::玻璃作坊:无:每回合提供玻璃x1",
    "213:2:2:1012:5::0:-1:0:-1:0:-1:0:5:::::0:0::矿石作坊:无:每回合提供矿石x1",
    "214:2:2:1011:5::0:-1:0:-1:0:-1:0:6:::::0:0::造纸作坊:无:每回合提供纸张x1",
    "215:2:3:2008:3:3,3:0:1014:0:3002:0:-1:0::0,1,2,3::::0:0::市场:木材x2:每回合提供黏土、皮毛、木材、石料其中一种(不可交易)",
    "216:2:3:2009:3:0,0:0:1015,1016:0:3003:0:-1:0::4,5,6::::0:0::商旅走廊:黏土x2:每回合提供玻璃、矿石、纸张其中一种(不可交易)",
    "217:2:3:2010:3::0:-1:0:-1:0:-1:0:::::1:1:0:-1,0,1:庄园:无:到当前回合，左、右玩家和自己每拥有一张棕色建筑卡，自己获得1金币",
    "218:2:3:2011:4::0:-1:0:-1:0:-1:0:::::2:2:0:-1,0,1:广场:无:到当前回合，左、右玩家和自己每拥有一张灰色建筑卡，自己获得2金币",
    "219:2:3:2008:5:3,3:0:1014:0:3002:0:-1:0::0,1,2,3::::0:0::市场:木材x2:每回合提供黏土、皮毛、木材、石料其中一种(不可交易)",
    "220:2:3:2010:6::0:-1:0:-1:0:-1:0:::::1:1:0:-1,0,1:庄园:无:到当前回合，左、右玩家和自己每拥有一张棕色建筑卡，自己获得1金币",
    "221:2:3:2009:6:0,0:0:1015,1016:0:3003:0:-1:0::4,5,6::::0:0::商旅走廊:黏土x2:每回合提供玻璃、矿石、纸张其中一种(不可交易)",
    "222:2:3:2008:6:3,3:0:1014:0:3002:0:-1:0::0,1,2,3::::0:0::市场:木材x2:每回合提供黏土、皮毛、木材、石料其中一种(不可交易)",
    "223:2:3:2009:7:0,0:0:1015,1016:0:3003:0:-1:0::4,5,6::::0:0::商旅走廊:黏土x2:每回合提供玻璃、矿石、纸张其中一种(不可交易)",
    "224:2:3:2011:7::0:-1:0:-1:0:-1:0:::::2:2:0:-1,0,1:广场:无:到当前回合，左、右玩家和自己每拥有一张灰色建筑卡，自己获得2金币",
    "225:2:4:2012:3:0,0,6:0:1019:0:3007,3011:0:2:0::::::0:0::医馆:黏土x2、纸张x1:一种科技标志",
    "226:2:4:2013:3:3,6:0:-1:0:3005,3009:0:3:0::::::0:0::实验室:木材x1、纸张x1:一种科技标志",
    "227:2:4:2014:3:2,2,5:0:1018:0:3006,3015:0:3:0::::::0:0::藏书阁:石料x2、矿石x1:一种科技标志",
    "228:2:4:2015:3:1,1,4:0:1020:0:3001,3008:0:1:0::::::0:0::学校:皮毛x2、玻璃x1:一种科技标志",
    "229:2:4:2015:4:1,1,4:0:1020:0:3001,3008:0:1:0::::::0:0::学校:皮毛x2、玻璃x1:一种科技标志",
    "230:2:4:2012:5:0,0,6:0:1019:0:3007,3011:0:2:0::::::0:0::医馆:黏土x2、纸张x1:一种科技标志",
    "231:2:4:2014:6:2,2,5:0:1018:0:3006,3015:0:3:0::::::0:0::藏书阁:石料x2、矿石x1:一种科技标志",
    "232:2:4:2013:7:3,6:0:-1:0:3005,3009:0:3:0::::::0:0::实验室:木材x1、纸张x1:一种科技标志",
    "233:2:5:2016:3:2,2,2:0:-1:0:3012:0:-1:2::::::0:0::兵器库:石料x3:获得2个战争标志",
    "234:2:5:2017:3:3,3,1:0:1019:0:-1:0:-1:2::::::0:0::医疗兵营:木材x2、皮毛x1:获得2个战争标志",
    "235:2:5:2018:3:0,3,1:0:1020:0:-1:0:-1:2::::::0:0::军校:黏土x1、木材x1、皮毛x1:获得2个战争标志",
    "236:2:5:2019:4:1,1,3:0:-1:0:3013:0:-1:2::::::0:0::堡垒:木材x1、皮毛x2:获得2个战争标志",
    "237:2:5:2018:5:0,1,3:0:1020:0:-1:0:-1:2::::::0:0::军校:黏土x1、木材x1、皮毛x1:获得2个战争标志",
    "238:2:5:2019:6:1,1,3:0:-1:0:3013:0:-1:2::::::0:0::堡垒:木材x1、皮毛x2:获得2个战争标志",
    "239:2:5:2017:6:3,3,1:0:1019:0:-1:0:-1:2::::::0:0::医疗兵营:木材x2、皮毛x1:获得2个战争标志",
    "240:2:5:2016:7:2,2,2:0:-1:0:3012:0:-1:2::::::0:0::兵器库:石料x3:获得2个战争标志",
    "241:2:5:2019:7:1,1,3:0:-1:0:3013:0:-1:2::::::0:0::堡垒:木材x1、皮毛x2:获得2个战争标志",
    "242:2:6:2020:3:0,3,4:0:1024:0:3017:3:-1:0::::::0:0::帝王阁:黏土x1、木材x1、玻璃x1:获得3分",
    "243:2:6:2021:3:1,1,3:0:1026:0:3016:4:-1:0::::::0:0::引水渠:木材x1、皮毛x2:获得4分",
    "244:2:6:2022:3:0,0,5:0:1018:0:-1:4:-1:0::::::0:0::寺院:黏土x2、矿石x1:获得4分",
    "245:2:6:2023:3:2,2,2:0:1025:0:-1:5:-1:0::::::0:0::粮仓:石料x3:获得5分",
    "246:2:6:2022:5:0,0,5:0:1018:0:-1:4:-1:0::::::0:0::寺院:黏土x2、矿石x1:获得4分",
    "247:2:6:2020:6:0,3,4:0:1024:0:3017:3:-1:0::::::0:0::帝王阁:黏土x1、木材x1、玻璃x1:获得3分",
    "248:2:6:2021:7:1,1,3:0:1026:0:3016:4:-1:0::::::0:0::引水渠:木材x1、皮毛x2:获得4分",
    "249:2:6:2023:7:2,2,2:0:1025:0:-1:5:-1:0::::::0:0::粮仓:石料x3:获得5分"
  };

  /// <summary>
  /// The array is declared with an explicit length of 50, so C# requires exactly 50 initializers.
  /// Era 3 rows 341 to 350 have type 7 and player count 99, and they form the pile for the random
  /// draw.
  /// </summary>
  private string[] cards_3 = new string[50] {
    "301:3:3:3001:3:1,2,2:0:2015:0:-1:0:-1:0:::::8:3:1::造船厂:石料x2、皮毛x1:到当前回合，部落每升级一次获得3金币；游戏中，部落每升级一次获得1分",
    "302:3:3:3002:3:2,4:0:2008:0:-1:0:-1:0:::::3:1:1::商会所:石料x1、玻璃x1:到当前回合，每拥有一张黄卡获得1金币；游戏中，每拥有一张黄卡获得1分",
    "303:3:3:3003:3:1,3,5:0:2009:0:-1:0:-1:0:::::1:1:1::港口:木材x1、皮毛x1、矿石x1:到当前回合，每拥有一张棕卡获得1金币；游戏中，每拥有一张棕卡获得1分",
    "304:3:3:3003:4:1,3,5:0:2009:0:-1:0:-1:0:::::1:1:1::港口:木材x1、皮毛x1、矿石x1:到当前回合，每拥有一张棕卡获得1金币；游戏中，每拥有一张棕卡获得1分",
    "305:3:3:3004:4:0,0,6:0:-1:0:-1:0:-1:0:::::2:2:2::灯塔:黏土x2、纸张x1:到当前回合，每拥有一张灰卡获得2金币；游戏中，每拥有一张灰卡获得2分",
    "306:3:3:3001:5:1,2,2:0:2015:0:-1:0:-1:0:::::8:3:1::造船厂:石料x2、皮毛x1:到当前回合，每升级一次获得3金币；游戏中，部落每升级一次获得1分",
    "307:3:3:3002:6:2,4:0:2008:0:-1:0:-1:0:::::3:1:1::商会所:石料x1、玻璃x1:到当前回合，每拥有一张黄卡获得1金币；游戏中，每拥有一张黄卡获得1分",
    "308:3:3:3004:6:0,0,6:0:-1:0:-1:0:-1:0:::::2:2:2::灯塔:黏土x2、纸张x1:到当前回合，每拥有一张灰卡获得2金币；游戏中，每拥有一张灰卡获得2分",
    "309:3:3:3001:7:1,2,2:0:2015:0:-1:0:-1:0:::::8:3:1::造船厂:石料x2、皮毛x1:到当前回合，部落每升级一次获得3金币；游戏中，部落每升级一次获得1分",
    "310:3:4:3005:3:2,2,2,4:0:2013:0:-1:0:1:0::::::0:0::科研所:石料x3、玻璃x1:一种科技标志",
    "311:3:4:3006:3:3,3,4,6:0:2014:0:-1:0:3:0::::::0:0::学术中心:木材x2、纸张x1、玻璃x1:一种科技标志",
    "312:3:4:3007:3:1,1,4,5:0:2012:0:-1:0:2:0::::::0:0::医疗中心:皮毛x2、玻璃x1、矿石x1:一种科技标志",
    "313:3:4:3008:3:0,0,5,6:0:2015:0:-1:0:1:0::::::0:0::大学:黏土x2、纸张x1、矿石x1:一种科技标志",
    "314:3:4:3009:3:3,5,6:0:2013:0:-1:0:2:0::::::0:0::天文台:木材x1、纸张x1、矿石x1:一种科技标志",
    "315:3:4:3006:4:3,3,4,6:0:2014:0:-1:0:3:0::::::0:0::学术中心:木材x2、纸张x1、玻璃x1:一种科技标志",
    "316:3:4:3009:5:3,5,6:0:2013:0:-1:0:2:0::::::0:0::天文台:木材x1、纸张x1、矿石x1:一种科技标志",
    "317:3:4:3008:6:0,0,5,6:0:2015:0:-1:0:1:0::::::0:0::大学:黏土x2、纸张x1、矿石x1:一种科技标志",
    "318:3:4:3007:7:1,1,4,5:0:2012:0:-1:0:2:0::::::0:0::医疗中心:皮毛x2、玻璃x1、矿石x1:一种科技标志",
    "319:3:4:3005:7:2,2,2,4:0:2013:0:-1:0:1:0::::::0:0::科研所:石料x3、玻璃x1:一种科技标志",
    "320:3:5:3010:3:3,3,1,5:0:-1:0:-1:0:-1:3::::::0:0::指挥部:木材x2、皮毛x1、矿石x1:获得3个战争标志",
    "321:3:5:3011:3:0,0,0,3:0:-1:0:-1:0:-1:3::::::0:0::精英部队营:黏土x3、木材x1:获得3个战争标志",
    "322:3:5:3012:3:1,1,1,2:0:-1:0:-1:0:-1:3::::::0:0::军工厂:皮毛x3、石料x1:获得3个战争标志",
    "323:3:5:3010:4:3,3,1,5:0:-1:0:-1:0:-1:3::::::0:0::指挥部:木材x2、皮毛x1、矿石x1:获得3个战争标志",
    "324:3:5:3013:4:2,2,2,1:0:-1:0:-1:0:-1:3::::::0:0::要塞:石料x3、皮毛x1:获得3个战争标志",
    "325:3:5:3011:5:0,0,0,3:0:-1:0:-1:0:-1:3::::::0:0::精英部队营:黏土x3、木材x1:获得3个战争标志",
    "326:3:5:3013:5:2,2,2,1:0:-1:0:-1:0:-1:3::::::0:0::要塞:石料x3、皮毛x1:获得3个战争标志",
    "327:3:5:3013:6:2,2,2,1:0:-1:0:-1:0:-1:3::::::0:0::要塞:石料x3、皮毛x1:获得3个战争标志",
    "328:3:5:3012:7:1,1,1,2:0:-1:0:-1:0:-1:3::::::0:0::军工厂:皮毛x3、石料x1:获得3个战争标志",
    "329:3:5:3010:7:3,3,1,5:0:-1:0:-1:0:-1:3::::::0:0::指挥部:木材x2、皮毛x1、矿石x1:获得3个战争标志",
    "330:3:6:3014:3:2,2,1,4:0:-1:0:-1:6:-1:0::::::0:0::城楼:石料x2、皮毛x1、玻璃x1:获得6分",
    "331:3:6:3015:3:3,3,2,1:0:2014:0:-1:6:-1:0::::::0:0::教堂:木材x2、石料x1、皮毛x1:获得6分",
    "332:3:6:3016:3:0,0,3:0:2021:0:-1:5:-1:0::::::0:0::运河:黏土x2、木材x1:获得5分",
    "333:3:6:3017:3:0,0,1,4,5,6:0:2020:0:-1:7:-1:0::::::0:0::万神殿:黏土x2、皮毛x1、玻璃x1、纸张x1、矿石x1:获得7分",
    "334:3:6:3018:3:0,1,2,3,4,5,6:0:-1:0:-1:8:-1:0::::::0:0::宫殿:石料x1、皮毛x1、木材x1、黏土x1、玻璃x1、纸张x1、矿石x1:获得8分",
    "335:3:6:3016:4:0,0,3:0:2021:0:-1:5:-1:0::::::0:0::运河:黏土x2、木材x1:获得5分",
    "336:3:6:3015:5:3,3,1,2:0:2014:0:-1:6:-1:0::::::0:0::教堂:木材x2、石料x1、皮毛x1:获得6分",
    "337:3:6:3014:5:2,2,1,4:0:-1:0:-1:6:-1:0::::::0:0::城楼:石料x2、皮毛x1、玻璃x1:获得6分",
    "338:3:6:3017:6:0,0,1,4,5,6:0:2020:0:-1:7:-1:0::::::0:0::万神殿:黏土x2、皮毛x1、玻璃x1、纸张x1、矿石x1:获得7分",
    "339:3:6:3014:6:2,2,1,4:0:-1:0:-1:6:-1:0::::::0:0::城楼:石料x2、皮毛x1、玻璃x1:获得6分",
    "340:3:6:3018:7:0,1,2,3,4,5,6:0:-1:0:-1:8:-1:0::::::0:0::宫殿:石料x1、皮毛x1、木材x1、黏土x1、玻璃x1、纸张x1、矿石x1:获得8分",
    "341:3:7:3019:99:3,3,3,2,5:0:-1:0:-1:0:-1:0:::::6:0:1:-1,1:政法司:木材x3、石料x1、矿石x1:游戏中，左、右玩家每拥有一张蓝卡，自己获得1分",
    "342:3:7:3020:99:0,0,0,5,6:0:-1:0:-1:0:-1:0:::::4:0:1:-1,1:哲空庙:黏土x3、纸张x1、矿石x1:游戏中，左、右玩家每拥有一张绿卡，自己获得1分",
    "343:3:7:3021:99:4,5,6:0:-1:0:-1:0:-1:0:::::3:0:1:-1,1:奇商楼:玻璃x1、矿石x1、纸张x1:游戏中，左、右玩家每拥有一张黄卡，自己获得1分",
    "344:3:7:3022:99:0,0,0,4:0:-1:0:-1:0:-1:0:::::5:0:1:-1,1:神武坛:黏土x3、玻璃x1:游戏中，左、右玩家每拥有一张红卡，自己获得1分",
    "345:3:7:3023:99:2,2,0,0,4:0:-1:0:-1:0:-1:0:::::8:0:1:-1,0,1:永慧泉:石料x2、黏土x2、玻璃x1:游戏中，左、右玩家和自己每升级一次，自己获得1分",
    "346:3:7:3024:99:1,1,0,2,3:0:-1:0:-1:0:-1:0:::::1:0:1:-1,1:土木宫:皮毛x2、黏土x1、石料x1、木材x1:游戏中，左、右玩家每拥有一张棕卡，自己获得1分",
    "347:3:7:3025:99:3,3,1,1,6:0:-1:0:-1:0:-1:0:::::10:0:0::观星台:木材x2、皮毛x2、纸张x1:代表任意一个科技标志",
    "348:3:7:3026:99:1,1,2,2:0:-1:0:-1:0:-1:0:::::2:0:2:-1,1:工匠殿:皮毛x2、石料x2:游戏中，左、右玩家每拥有一张灰卡，自己获得2分",
    "349:3:7:3027:99:1,1,2,5:0:-1:0:-1:0:-1:0:::::11:0:1:-1,1:战神寺:皮毛x2、石料x1、矿石x1:游戏中，左、右玩家每拥有一个战争-1旗帜，自己获得1分",
    "350:3:7:3028:99:3,3,3,4,6:0:-1:0:-1:0:-1:0:::::1,2,7:0:1::万佛塔:木材x3、玻璃x1、纸张x1:游戏中，自己每拥有一张棕、灰、紫卡，自己获得1分"
  };
}
