/*
 * Board state is held as plain nested records. Positions carry a flag, seat, price and profit.
 * Goods hold their own positions. Ships carry step, goods, arrival flags and a position, which
 * Ship.RestoreScence reads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Manila{
public class GameInfo
{
	public class GameInfo_Position
	{
		public int flag;
		/// <summary>
		/// Starts at -1, unlike the other integer fields, which default to 0.
		/// </summary>
		public int seatnum = -1;
		public bool ishold;
		public int price;
		public int profit;
	}
	
	public class GameInfo_Goods
	{
		public int flag;
		public List<GameInfo_Position> positions;
		public int profit;
	}
	
	public class GameInfo_HarborMaster
	{
		public int seatnum;
		public int price;
	}
	
	public class GameInfo_Ship
	{
		public int step;
		public GameInfo_Goods goods;
		public bool isarrive;
		public bool isfinished;
		public bool isrob;
		public GameInfo_Position position;
	}
	public List<GameInfo_Position> positions;
	public List<StockData> stocks;
	public GameInfo_HarborMaster harborMaster;
	
	public List<GameInfo_Ship> ships;
}
}
