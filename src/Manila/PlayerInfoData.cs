/*
 * Per-player record. Both strings start empty and both lists start as new empty lists, so a
 * freshly built record has no null members.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Manila{
public class PlayerInfoData
{
	public int userid;
	public string nickname = "";
	public bool isvip;
	public int seatnum;
	public int money;
	public int partnernum;
	public int stocknum;
	public string iconurl = "";
	public List<StockData> stocks = new List<StockData>();
	public List<int> initstocks = new List<int>();
	public int loannum;
	
}
}
