/*
 * Serializable record of a stock's flag, count, price and loan count.
 */
using UnityEngine;

namespace Manila{
[System.Serializable]
public class StockData
{
	public int flag;
	public int num;
	public int price;
	public int loannum;
}
}
