/*
 * Holds the player list and stock list for a game's setup.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Manila{
public class InitGameData
{
	public  List<PlayerInfoData> playerlist;
	public  List<StockData> stocks;
}
}
