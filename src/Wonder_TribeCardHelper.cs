/*
 * Lazily created singleton that holds tribe card definitions parsed from colon-separated rows.
 * InitCards must run before any lookup, because the dictionary is created there. Each row
 * describes one function of a card, and rows sharing an id are merged. The first row for an id
 * creates the card with its tag, stage and origin resources. Every row then appends a Function in
 * row order, so row order fixes each function's index.
 */
using System ;
using System . Collections ;
using System . Collections . Generic ;
using UnityEngine ;

public class Wonder_TribeCardHelper
{
    private static Wonder_TribeCardHelper instance;

    /// <summary>
    /// Maps card id to card data; it stays null until InitCards runs.
    /// </summary>
    private Dictionary<int, Wonder_TribeCard_Data> allCardDatas;

    /// <summary>
    /// The parser reads the 15 fields in this order. 0 is the id, 1 tagID, 2 stage and 3
    /// originResources. 4 to 12 are need resources, coin, realScore, warNum, resources,
    /// orResources, one-resource resources, directions and skill. 13 and 14 are the condition and
    /// effect texts. Empty fields become null arrays.
    /// </summary>
    private string[] cards_data = new string[]
    {
        "101:1:1:2:2,2:0:3:0:::::0:石料x2:获得3分" ,
        "101:1:2:2:3,3,3:0:5:0:::::0:木材x3:获得5分",
        "101:1:3:2:2,2,2,2:0:7:0:::::0:石料x4:获得7分",
        "102:1:1:2:3,3:0:3:0:::::0:木材x2:获得3分" ,
        "102:1:2:2:2,2,2:0:5:0:::::0:石料x3:获得5分",
        "102:1:3:2:0,0,0:0:5:0:::::0:黏土x3:获得5分",
        "102:1:4:2:2,2,2,2,6:0:7:0:::::0:石料x4、纸张x1:获得7分",
        "103:2:1:5:0,0:0:3:0:::::0:黏土x2:获得3分",
        "103:2:2:5:1,1,1:0:0:0:::::3:皮毛x3:从弃牌堆免费建造一张" ,
        "103:2:3:5:5,5:0:7:0:::::0:矿石x2:获得7分",
        "104:2:1:5:1,1:0:2:0:::::3:皮毛x2:获得2分、从弃牌堆免费建造一张",
        "104:2:2:5:0,0,0:0:1:0:::::3:黏土x3:获得1分、从弃牌堆免费建造一张",
        "104:2:3:5:4,5,6:0:0:0:::::3:玻璃x1、纸张x1、矿石x1:从弃牌堆免费建造一张",
        "105:3:1:1:3,3:0:3:0:::::0:木材x2:获得3分",
        "105:3:2:1:0,0,0:0:0:2:::::0:黏土x3:获得2个战争标志",
        "105:3:3:1:1,1,1,1:0:7:0:::::0:皮毛x4:获得7分",
        "106:3:1:1:2,2,2:3:3:1:::::0:石料x3:获得1个战争标志、3分、3金币" ,
        "106:3:2:1:1,1,1,1:4:4:1:::::0:皮毛x4:获得1个战争标志、4分、4金币",
        "107:4:1:4:2,2:0:3:0:::::0:石料x2:获得3分" ,
        "107:4:2:4:1,1:0:0:0::0,1,2,3:::0:皮毛x2:每回合提供黏土、皮毛、木材、石料其中一种(不可交易)",
        "107:4:3:4:4,4:0:7:0:::::0:玻璃x2:获得7分",
        "108:4:1:4:0,0:0:0:0::0,1,2,3:::0:黏土x2:每回合提供黏土、皮毛、木材、石料其中一种(不可交易)",
        "108:4:2:4:3,3:0:0:0::4,5,6:::0:木材x2:每回合提供玻璃、矿石、纸张其中一种(不可交易)",
        "108:4:3:4:2,2,2:0:7:0:::::0:石料x3:获得7分",
        "109:5:1:3:3,3:0:3:0:::::0:木材x2:获得3分" ,
        "109:5:2:3:2,2:0:0:0:::::1:石料x2:每个时代从手牌免费建造一张",
        "109:5:3:3:1,1:0:7:0:::::0:皮毛x2:获得7分",
        "110:5:1:3:3,3:0:0:0:::0,1,2,3:-1,1:0:木材x2:可以1金币购买左、右玩家的木材、石料、皮毛、黏土" ,
        "110:5:2:3:2,2:0:5:0:::::0:石料x2:获得5分",
        "110:5:3:3:1,1,5:0:0:0:::::4:皮毛x2、矿石x1:游戏结束前，从相邻部落复制一张紫卡" ,
        "111:6:1:6:2,2:0:3:0:::::0:石料x2:获得3分",
        "111:6:2:6:3,3:9:0:0:::::0:木材x2:获得9金币",
        "111:6:3:6:6,6:0:7:0:::::0:纸张x2:获得7分",
        "112:6:1:6:2,2:4:2:0:::::0:石料x2:获得2分、4金币",
        "112:6:2:6:3,3:4:3:0:::::0:木材x2:获得3分、4金币",
        "112:6:3:6:4,5,6:4:5:0:::::0:玻璃x1、纸张x1、矿石x1:获得5分、4金币",
        "113:7:1:0:0,0:0:3:0:::::0:黏土x2:获得3分" ,
        "113:7:2:0:3,3,3:0:0:0:::::5:木材x3:代表任意一个科技标志" ,
        "113:7:3:0:0,0,0,0:0:7:0:::::0:黏土x4:获得7分" ,
        "114:7:1:0:0,5:0:3:0:::::0:黏土x1、矿石x1:获得3分",
        "114:7:2:0:4,3,3:0:0:0:::::2:玻璃x1、木材x2:可以使用每个时代最后一张卡牌",
        "114:7:3:0:0,0,0,6:0:0:0:::::5:黏土x3、纸张x1:代表任意一个科技标志" ,
    };

    public static Wonder_TribeCardHelper Instance()
    {
        if (instance == null)
        {
            instance = new Wonder_TribeCardHelper();
        }
        return instance;
    }

    public void InitCards()
    {
        // Each call replaces the dictionary, so calling InitCards again discards earlier data and
        // parses all rows afresh.
        allCardDatas = new Dictionary<int, Wonder_TribeCard_Data>();
        foreach (string card in cards_data)
        {
            ParseCardDataToAll(card);
        }
    }

    private void ParseCardDataToAll(string cardStr)
    {
        if (cardStr == null || cardStr.Equals(""))
        {
            return;
        }
        string[] paraStrs = cardStr.Split(':');
        // Rows that do not split into exactly 15 fields are silently skipped, so a ':' inside the
        // condition or effect text would drop the row.
        if (paraStrs != null && paraStrs.Length == 15)
        {
            int id = int.Parse(paraStrs[0]);
            // Card-level fields come only from the first row with a given id; fields 1 to 3 of
            // later rows are ignored.
            if (!allCardDatas.ContainsKey(id))
            {
                Wonder_TribeCard_Data cardData = new Wonder_TribeCard_Data();
                cardData.ID = int.Parse(paraStrs[0]);
                cardData.tagID = int.Parse(paraStrs[1]);
                cardData.stage = int.Parse(paraStrs[2]);
                cardData.originResources = SplitToArray(paraStrs[3]);

                allCardDatas.Add(id, cardData);
            }

            Wonder_TribeCard_Data.Function func = new Wonder_TribeCard_Data.Function();
            func.need.resources = SplitToArray(paraStrs[4]);
            func.worth.coin = int.Parse(paraStrs[5]);
            func.worth.realScore = int.Parse(paraStrs[6]);
            func.worth.warNum = int.Parse(paraStrs[7]);
            func.worth.resources = SplitToArray(paraStrs[8]);
            func.worth.orResources = SplitToArray(paraStrs[9]);
            func.worth.oneResource = new Wonder_TribeCard_Data.OneResource();
            func.worth.oneResource.resources = SplitToArray(paraStrs[10]);
            func.worth.oneResource.directions = SplitToArray(paraStrs[11]);
            func.worth.skillData = new Wonder_SkillData(int.Parse(paraStrs[12]));
            func.functionNeed = paraStrs[13];
            func.functionEffect = paraStrs[14];

            // Appends in row order: id 102 has four rows, so its functions get indexes 0 to 3.
            allCardDatas[id].functionList.Add(func);
        }
    }

    public Wonder_TribeCard_Data GetCardDataByID(int cardID)
    {
        // An unknown id makes the dictionary indexer throw KeyNotFoundException.
        return allCardDatas[cardID];
    }

    public Wonder_TribeCard_Data.Function GetFunctionData(int tribeCardID, int functionIndex)
    {
        Wonder_TribeCard_Data cardData = GetCardDataByID(tribeCardID);
        // An index past the end returns null instead of throwing, but a negative index would still
        // throw from the list indexer.
        if (functionIndex >= cardData.functionList.Count)
        {
            return null;
        }

        return cardData.functionList[functionIndex];
    }

    /// <summary>
    /// 返回分割好的int数组
    /// </summary>
    /// <param name="str"> 以逗号分割</param>
    /// <returns></returns>
    public int[] SplitToArray(string str)
    {
        // Null or empty input returns null rather than an empty array; "2,2" gives [2, 2], "-1,1"
        // gives [-1, 1], and non-numeric parts make int.Parse throw.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        string[] paraStrs = str.Split(',');

        int[] ret = new int[paraStrs.Length];

        for (int i = 0; i < paraStrs.Length; i++)
        {
            ret[i] = int.Parse(paraStrs[i]);
        }

        return ret;
    }
}
