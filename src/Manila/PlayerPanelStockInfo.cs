/*
 * Pairs a stock flag with an isMortgage flag.
 */
using UnityEngine;

namespace Manila{
public class PlayerPanelStockInfo
{
	public int flag;
	public bool isMortgage;
}
}
