/*
 * Builds the card catalogue from the cards_info string table and derives the pile of free cards
 * for a game. InitCards must run before GetCardDataByID or InitGameFreeCardids, because both read
 * allCardDatas and only InitCards fills it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cita_CardHelper
{
    private static Cita_CardHelper instance;

    public static Cita_CardHelper Instance()
    {
        if (instance == null)
        {
            instance = new Cita_CardHelper();
        }
        return instance;
    }

    private Dictionary<int, Cita_CardData> allCardDatas;
    /// <summary>
    /// Rebuilds the dictionary on every call, so a dictionary returned earlier keeps its old
    /// contents. A repeated ID makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, Cita_CardData> InitCards()
    {
        allCardDatas = new Dictionary<int, Cita_CardData>();
        foreach (string card_str in cards_info)
        {
            Cita_CardData data = ParseCardData(card_str);
            allCardDatas.Add(data.ID, data);
        }
        return allCardDatas;
    }
    private Cita_CardData ParseCardData(string cardStr)
    {
        if (cardStr == null || cardStr.Equals(""))
        {
            return null;
        }
        Cita_CardData cita_CardData = new Cita_CardData();
        // Entries have the form ID:type:cost:num, so "4:0:5:2" gives ID 4, type 0, cost 5 and num
        // 2. A string with any number of parts other than four leaves the new object unfilled. A
        // non-numeric part makes int.Parse throw FormatException.
        string[] sArray = cardStr.Split(':');
        if (sArray != null && sArray.Length == 4)
        {
            cita_CardData.ID = int.Parse(sArray[0]);
            cita_CardData.type = int.Parse(sArray[1]);
            cita_CardData.cost = int.Parse(sArray[2]);
            cita_CardData.num = int.Parse(sArray[3]);
        }
        return cita_CardData;
    }
    public Cita_CardData GetCardDataByID(int cardID)
    {
        // An unknown id throws KeyNotFoundException rather than returning null.
        return allCardDatas[cardID];
    }

    /// <summary>
    /// 获得所有游戏内自由卡牌
    /// </summary>
    /// <returns></returns>
    public List<int> InitGameFreeCardids()
    {
        List<int> freecards = new List<int>();
        foreach (int id in allCardDatas.Keys)
        {
            Cita_CardData data = allCardDatas[id];
            // Each card id is added num times, so the entry "1:0:1:3" puts three copies of id 1 in
            // the list. The result is grouped by id, not shuffled.
            for (int m = 0; m < data.num; m++)
            {
                freecards.Add(id);
            }
        }
        return freecards;
    }




    private string[] cards_info = new string[]
        { "1:0:1:3",
            "2:0:2:3",
            "3:0:3:3",
            "4:0:5:2",
            "5:1:1:3",
            "6:1:2:3",
            "7:1:3:3",
            "8:1:5:2",
            "9:2:3:5",
            "10:2:4:4",
            "11:2:5:3",
            "12:3:1:5",
            "13:3:2:4",
            "14:3:2:3",
            "15:3:3:3",
            "16:3:4:3",
            "17:3:5:2",
            "18:4:2:1",
            "19:4:3:1",
            "20:4:3:1",
            "21:4:5:1",
            "22:4:5:1",
            "23:4:5:1",
            "24:4:5:1",
            "25:4:5:1",
            "26:4:5:1",
            "27:4:5:1",
            "28:4:6:1",
            "29:4:6:1",
            "30:4:6:1"
        };
}
