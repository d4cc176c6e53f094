/// <summary>
/// Keeps a built-in table of wonder card definitions as colon-separated strings and turns a row
/// into a Duel_WonderCard_Data on request. GetWonderCardData maps a 1-based card ID to a row and
/// hands it to ParseCardData, which splits the row into 13 positional fields and fills need and
/// worth. It uses SplitToArray for the comma-separated resource-code lists. GetInstance creates one
/// shared instance lazily. Parsing keeps no state between calls, so each call returns a new object.
/// </summary>
public class Duel_Create_WonderCard
{
    private static Duel_Create_WonderCard instance;

    public static Duel_Create_WonderCard GetInstance()
    {
        if (instance == null)
        {
            instance = new Duel_Create_WonderCard();
        }
        return instance;
    }

    /// <summary>
    /// Null or empty input gives null. A string that does not split into exactly 13 fields still
    /// gives a new object, left with default values (ID 0, null name and arrays). The fields are: 0
    /// ID, 1 name, 2 cost codes, 3 to 11 worth values, 12 description.
    /// </summary>
    public Duel_WonderCard_Data ParseCardData(string cardStr)
    {
       
        if (cardStr == null || cardStr.Equals(""))
        {
            return null;
        }
        Duel_WonderCard_Data WonderCard = new Duel_WonderCard_Data();
        string[] fields = cardStr.Split(':');
        if (fields != null && fields.Length == 13)
        {
            WonderCard.ID = int.Parse(fields[0]);
            WonderCard.name = fields[1];
            WonderCard.need.resources = SplitToArray(fields[2]);
            WonderCard.worth.gold = int.Parse(fields[3]);
            WonderCard.worth.oppoLoseGold = int.Parse(fields[4]);
            WonderCard.worth.score = int.Parse(fields[5]);
            WonderCard.worth.conflict = int.Parse(fields[6]);
            WonderCard.worth.oneAbandonDevelopSignIn3 = int.Parse(fields[7]);
            // Field 8 is empty in most rows, so orResources is null there; row 4 gives [4,5].
            WonderCard.worth.orResources = SplitToArray(fields[8]);
            WonderCard.worth.onceMore = int.Parse(fields[9]);
            WonderCard.worth.oppoLoseOneElement = int.Parse(fields[10]);
            WonderCard.worth.oneAbandonCard = int.Parse(fields[11]);
            WonderCard.description = fields[12];
        }    
        return WonderCard;
    }

    // "1,1,2"
    public int[] SplitToArray(string str)
    {
        // Null or empty input gives null, not an empty array. Otherwise "1,1,2" becomes [1,1,2]. A
        // blank item, such as one left by a trailing comma, makes int.Parse throw.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        string[] parts = str.Split(',');
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = int.Parse(parts[i]);
        }
        return values;
    }

    public Duel_WonderCard_Data GetWonderCardData(int wonderCardID)
    {
        // IDs are 1-based: ID 1 reads cards[0], and an ID outside 1 to 12 throws
        // IndexOutOfRangeException. Each call parses the row again.
        return ParseCardData(cards[wonderCardID-1]);
    }

    private string[] cards = new string[]{
     "1:华山:1,1,1,5:0:0:9:0:0::0:0:0:该奇观价值9分。",  
     "2:钟楼:3,3,4,5:6:0:3:0:0::1:0:0:玩家立刻获得6金；玩家获得一个额外的行动回合并立即执行；该奇观价值3分。",
     "3:大唐芙蓉园:3,1,1,4:0:0:3:1:0::0:2:0:摧毁对手一张灰色资源卡：丝绸，陶瓷，并将其丢至弃牌堆；该奇观使玩家获得1战力；该奇观价值3分。",
     "4:碑林:3,3,1,2:0:0:2:0:0:4,5:1:0:0:该奇观每回合可代替1丝绸或者1陶瓷；玩家获得一个额外的行动回合并立即执行；该奇观价值2分。",
     "5:秦始皇兵马俑:3,1,2,5,5:0:0:3:1:0::0:1:0:摧毁对手一张棕色资源卡：木材，石料，砖块，并将其丢至弃牌堆；该奇观使玩家获得1战力；该奇观价值3分。",
     "6:陕西历史博物馆:3,3,3,4,5:0:0:4:0:1::0:0:0:从游戏开始前丢弃的成就标记中随机抽取三张，选择一张直接获得；该奇观价值4分。",
     "7:华清池:1,2,4,4:0:0:6:0:0::1:0:0:玩家获得一个额外行动回合并立即执行；该奇观价值6分。",
     "8:黄帝陵:2,2,2,4:0:0:3:2:0::0:0:0:该奇观使玩家获得2战力；该奇观价值3分。",
     "9:法门寺:3,1,4,5:12:0:0:0:0::1:0:0:玩家立刻获得12金；玩家获得一个额外行动回合并立即执行。",
     "10:乾陵:2,2,5,4,4:0:0:2:0:0::0:0:1:从弃牌堆中挑选一张卡牌直接免费建造；该奇观价值2分。",
     "11:西安城墙:1,1,2,2,5:3:3:3:0:0::1:0:0:玩家立刻获得3金；对手金币减3；玩家获得一个额外的行动回合并立即执行；该奇观价值3分。",
     "12:大雁塔:3,1,5,5:0:0:4:0:0:1,2,3:0:0:0:该奇观每回合可代替1木材或者1石料或者1砖块；该奇观价值4分。"};
 
}
