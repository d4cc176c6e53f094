/*
 * Holds a fixed table of card definitions as colon-separated strings, parses them into
 * Art_Card_Data objects and looks them up by ID. Access goes through one lazily created shared
 * instance. Init must run before GetCardDataByID, because the lookup dictionary is only created
 * there. The dictionary is static, so a second Init replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Art_CardHelper
{

	private static Art_CardHelper instance;

	public static Art_CardHelper Instance ()
	{
		if (instance == null) {
			instance = new Art_CardHelper ();
		}
		return instance;
	}

	/// <summary>
	/// Each entry is "ID:type:name:bidType". The type is the same within each ID block: 0 for IDs 1
	/// to 12, 1 for the 100s, and so on. bidType runs from 1 to 5.
	/// </summary>
	private string[] cards_info = {
		"1:0:登科地产:1",
		"2:0:登科地产:1",
		"3:0:登科地产:1",
		"4:0:登科地产:2",
		"5:0:登科地产:2",
		"6:0:登科地产:2",
		"7:0:登科地产:3",
		"8:0:登科地产:3",
		"9:0:登科地产:4",
		"10:0:登科地产:4",
		"11:0:登科地产:5",
		"12:0:登科地产:5",
		"101:1:泰远地产:1",
		"102:1:泰远地产:1",
		"103:1:泰远地产:1",
		"104:1:泰远地产:2",
		"105:1:泰远地产:2",
		"106:1:泰远地产:3",
		"107:1:泰远地产:3",
		"108:1:泰远地产:3",
		"109:1:泰远地产:4",
		"110:1:泰远地产:4",
		"111:1:泰远地产:4",
		"112:1:泰远地产:5",
		"113:1:泰远地产:5",
		"201:2:白梨园地产:1",
		"202:2:白梨园地产:1",
		"203:2:白梨园地产:1",
		"204:2:白梨园地产:2",
		"205:2:白梨园地产:2",
		"206:2:白梨园地产:2",
		"207:2:白梨园地产:3",
		"208:2:白梨园地产:3",
		"209:2:白梨园地产:3",
		"210:2:白梨园地产:4",
		"211:2:白梨园地产:4",
		"212:2:白梨园地产:4",
		"213:2:白梨园地产:5",
		"214:2:白梨园地产:5",
		"301:3:黄土地产:1",
		"302:3:黄土地产:1",
		"303:3:黄土地产:1",
		"304:3:黄土地产:2",
		"305:3:黄土地产:2",
		"306:3:黄土地产:2",
		"307:3:黄土地产:3",
		"308:3:黄土地产:3",
		"309:3:黄土地产:3",
		"310:3:黄土地产:4",
		"311:3:黄土地产:4",
		"312:3:黄土地产:4",
		"313:3:黄土地产:5",
		"314:3:黄土地产:5",
		"315:3:黄土地产:5",
		"401:4:宝绿地产:1",
		"402:4:宝绿地产:1",
		"403:4:宝绿地产:1",
		"404:4:宝绿地产:1",
		"405:4:宝绿地产:2",
		"406:4:宝绿地产:2",
		"407:4:宝绿地产:2",
		"408:4:宝绿地产:3",
		"409:4:宝绿地产:3",
		"410:4:宝绿地产:3",
		"411:4:宝绿地产:4",
		"412:4:宝绿地产:4",
		"413:4:宝绿地产:4",
		"414:4:宝绿地产:5",
		"415:4:宝绿地产:5",
		"416:4:宝绿地产:5",
	};
	private static Dictionary<int,Art_Card_Data> allCardDatas;

	public void Init ()
	{
		allCardDatas = new Dictionary<int, Art_Card_Data> ();
		foreach (string cardStr in cards_info) {
			Art_Card_Data artData;

			artData = ParseCardData (cardStr);
			// Dictionary.Add throws on a repeated key, so every ID in the table must be unique.
			allCardDatas.Add (artData.ID, artData);
		}
	}

	public Art_Card_Data ParseCardData (string cardStr)
	{
		if (cardStr == null || cardStr.Equals ("")) {
			return null;
		}
		Art_Card_Data artData = new Art_Card_Data ();
		string[] cardsDatas = cardStr.Split (':');
		// A string without exactly four fields still returns an object, with zero or null fields.
		// For example, "1:0:x" yields ID 0. A non-numeric ID, type or bidType makes int.Parse
		// throw.
		if (cardsDatas != null && cardsDatas.Length == 4) {
			artData.ID = int.Parse (cardsDatas [0]);
			artData.type = int.Parse (cardsDatas [1]);
			artData.name = cardsDatas [2];
			artData.bidType = int.Parse (cardsDatas [3]);
		}
		return artData;
	}

	public Art_Card_Data GetCardDataByID (int cardID)
	{
		// The indexer throws KeyNotFoundException for an ID not in the table.
		return allCardDatas [cardID];
	}

}

public class Art_Card_Data
{
	public int ID;
	public int type;
	public int bidType;
	public string name;
}
