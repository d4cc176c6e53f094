using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Lazily created singleton that keeps the parsed card table and three ID lists built from the
/// string table at the bottom of the class.
/// </summary>
public class Spice_CardHelper
{
    private static Spice_CardHelper instance = null;
	
	private Dictionary<int, Spice_CardData> allCardDatas;
	private List<int> originTraderCards;
	private List<int> commonTraderCards;
	//加分卡牌
	private List<int> scoreCards;
	
	/// <summary>
	/// Builds the shared instance on the first call and returns that same object afterwards; no
	/// cards are loaded until InitCards is called.
	/// </summary>
	public static Spice_CardHelper Instance()
	{
		if(instance == null)
		{
			instance = new Spice_CardHelper();
		}
		
		return instance;
	}

	/// <summary>
	/// Must run before the getters, which otherwise return null; each call throws away the previous
	/// collections and rebuilds them from cards_info.
	/// </summary>
	public void InitCards()
	{
		allCardDatas = new Dictionary<int, Spice_CardData>();
		originTraderCards = new List<int>();
		commonTraderCards = new List<int>();
		scoreCards = new List<int>();
		
		foreach(var cardStr in cards_info)
		{
			Spice_CardData cardData = ParseCardData(cardStr);
			// Dictionary.Add throws if two entries share an ID, so IDs in cards_info must be
			// unique.
			allCardDatas.Add(cardData.ID, cardData);

			switch (cardData.function)
			{
				// Function 0 cards go in once per copy, e.g. "1:0:0:5:02:-1:1" adds ID 1 five
				// times, while functions 1 and 2 add each ID once whatever num says.
				case 0:
					for (int j = 0; j < cardData.num; j++)
					{
						originTraderCards.Add(cardData.ID);
					}
					break;
				case 1:
					commonTraderCards.Add(cardData.ID);
					break;
				case 2:
					scoreCards.Add(cardData.ID);
					break;
			}
		}
	}

    /// <summary>
    /// Splits one "id:function:type:num:content1:content2:designid" entry; null or empty input
    /// returns null, and a string without exactly seven fields returns a card left at default
    /// values.
    /// </summary>
    private Spice_CardData ParseCardData(string cardStr)
    {
        if (cardStr == null || cardStr.Equals(""))
        {
            return null;
        }
        Spice_CardData cardData = new Spice_CardData();
        //1:1:0:4:0121:-1:1
        string[] contentStrs = cardStr.Split(':');
        if (contentStrs != null && contentStrs.Length == 7)
        {
            // Int32.Parse throws on any non-numeric field, so every field except the two content
            // strings must be an integer.
            cardData.ID = Int32.Parse(contentStrs[0]);
            cardData.function = Int32.Parse(contentStrs[1]);
            cardData.type = Int32.Parse(contentStrs[2]);
            cardData.num = Int32.Parse(contentStrs[3]);
            // The content fields stay as strings, to be decoded later by GetSpiceGroup; content2
            // holds "-1" when a card has no second content.
            cardData.content1 = contentStrs[4];
            cardData.content2 = contentStrs[5];
            cardData.designid = Int32.Parse(contentStrs[6]);
        }
        return cardData;
    }

	public Spice_CardData GetCardDataByID(int cardID)
	{
		// The indexer throws KeyNotFoundException for an ID not in the table.
		return allCardDatas[cardID];
	}

	public List<int> GetOriginTraderCards()
	{
		// Returns the stored list itself, so changes made by a caller alter the list that later
		// calls return.
		return originTraderCards;
	}

	public List<int> GetCommonTraderCards()
	{
		return commonTraderCards;
	}

	public List<int> GetScoreCards()
	{
		return scoreCards;
	}

	/// <summary>
	/// Reads the content as digit pairs of spice type then count, e.g. "0121" gives yellow 1 and
	/// red 1; an odd last character is dropped, so "2" yields an empty group.
	/// </summary>
	public Spice_SpiceGroup GetSpiceGroup(string content)
	{
		Spice_SpiceGroup spiceGroup = new Spice_SpiceGroup();
		for (int j = 0; j < content.Length / 2; j++)
		{
			int singleType = Int32.Parse(content[j * 2].ToString());
			int singleNum = Int32.Parse(content[j * 2 + 1].ToString());
			// A repeated type overwrites the earlier count, and type digits above 3 are skipped.
			switch (singleType)
			{
				case 0:
					spiceGroup.yellow_num = singleNum;
					break;
				case 1:
					spiceGroup.red_num = singleNum;
					break;
				case 2:
					spiceGroup.green_num = singleNum;
					break;
				case 3:
					spiceGroup.brown_num = singleNum;
					break;
			}
		}
		return spiceGroup;
	}

    //卡片格式解释
    //id:功能（原始商队、商队卡牌、加分卡）:类型：数量：content1：content2：设计样式
    private string[] cards_info = 
    {
	    "1:0:0:5:02:-1:1",
		"2:0:1:5:2:-1:2",
		"3:1:0:1:03:-1:3",
		"4:1:0:1:04:-1:3" ,
		"5:1:0:1:0111:-1:3" ,
		"6:1:0:1:0211:-1:3" ,
		"7:1:0:1:12:-1:3" ,
		"8:1:0:1:0121:-1:3" ,
		"9:1:0:1:21:-1:3" ,
		"10:1:0:1:31:-1:3" ,
		"11:1:1:1:3:-1:2" ,
		"12:1:2:1:03:1121:4" ,
		"13:1:2:1:05:23:4" ,
		"14:1:2:1:04:2131:4" ,
		"15:1:2:1:03:31:4" ,
		"16:1:2:1:02:12:4" ,
		"17:1:2:1:04:22:5" ,
		"18:1:2:1:02:21:5" ,
		"19:1:2:1:05:32:5" ,
		"20:1:2:1:03:13:5" ,
		"21:1:2:1:12:22:5" ,
		"22:1:2:1:13:23:6" ,
		"23:1:2:1:13:32:6" ,
		"24:1:2:1:12:0321:6" ,
		"25:1:2:1:11:03:6" ,
		"26:1:2:1:13:0322:6" ,
		"27:1:2:1:12:0231:7" ,
		"28:1:2:1:0111:31:7" ,
		"29:1:2:1:13:012131:7" ,
		"30:1:2:1:22:0213:7" ,
		"31:1:2:1:21:0112:7" ,
		"32:1:2:1:21:12:8" ,
		"33:1:2:1:22:32:8" ,
		"34:1:2:1:23:33:8" ,
		"35:1:2:1:0221:32:8" ,
		"36:1:2:1:21:0411:8" ,
		"37:1:2:1:22:1231:9" ,
		"38:1:2:1:22:021131:9" ,
		"39:1:2:1:31:13:9" ,
		"40:1:2:1:31:0321:9" ,
		"41:1:2:1:32:011123:9" ,
		"42:1:2:1:31:22:10" ,
		"43:1:2:1:31:011121:10" ,
		"44:1:2:1:31:0212:10" ,
		"45:1:2:1:32:1322:10" ,
		"46:2:3:1:0212:6:1" ,
		"47:2:3:1:0312:7:1" ,
		"48:2:3:1:14:8:1" ,
		"49:2:3:1:0222:8:1" ,
		"50:2:3:1:0213:8:2" ,
		"51:2:3:1:021131:9:2" ,
		"52:2:3:1:0322:9:2" ,
		"53:2:3:1:15:10:2" ,
		"54:2:3:1:1222:10:3" ,
		"55:2:3:1:0232:10:3" ,
		"56:2:3:1:0223:11:3" ,
		"57:2:3:1:0332:11:3" ,
		"58:2:3:1:1322:12:4" ,
		"59:2:3:1:24:12:4" ,
		"60:2:3:1:012231:12:4" ,
		"61:2:3:1:1232:12:4" ,
		"62:2:3:1:122131:12:5" ,
		"63:2:3:1:01112131:12:5" ,
		"64:2:3:1:1223:13:5" ,
		"65:2:3:1:021222:13:5" ,
		"66:2:3:1:2232:14:6" ,
		"67:2:3:1:1332:14:6" ,
		"68:2:3:1:03112131:14:6" ,
		"69:2:3:1:0233:14:6" ,
		"70:2:3:1:021232:15:7" ,
		"71:2:3:1:25:15:7" ,
		"72:2:3:1:34:16:7" ,
		"73:2:3:1:1233:16:8" ,
		"74:2:3:1:01132131:16:8" ,
		"75:2:3:1:2332:17:8" ,
		"76:2:3:1:022232:17:9" ,
		"77:2:3:1:01112331:18:9" ,
		"78:2:3:1:2233:18:9" ,
		"79:2:3:1:122232:19:10" ,
		"80:2:3:1:35:20:10" ,
		"81:2:3:1:01112133:20:10" 
	};
}

/// <summary>
/// Plain data holder with public fields and no methods; clickedMessage starts as an empty string
/// and the other fields start at 0 or false.
/// </summary>
public class Spice_SelectRobotItem
{
	public int robotNum;
	public bool canSelect;
	public bool needVip;
	public string clickedMessage = "";
}
