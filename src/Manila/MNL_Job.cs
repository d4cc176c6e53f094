using UnityEngine;

namespace Manila{
/// <summary>
/// The board positions a partner can take, by position flag; the same numbers as the RedCostButton
/// IDs and the server's "position".
/// </summary>
public class MNL_Job
{
	public const int ID_NAVIGATOR_SMALL = 0;	// 小领航员
	public const int ID_NAVIGATOR_BIG = 1;		// 大领航员
	public const int ID_PIRATE_CAPTAIN = 2;		// 海盗船长
	public const int ID_PIRATE = 3;				// 海盗
	public const int ID_SHIP_LOADING_A = 4;		// 码头A
	public const int ID_SHIP_LOADING_B = 5;		// 码头B
	public const int ID_SHIP_LOADING_C = 6;		// 码头C
	public const int ID_SHIP_REPAIR_A = 7;		// 修理厂A
	public const int ID_SHIP_REPAIR_B = 8;		// 修理厂B
	public const int ID_SHIP_REPAIR_C = 9;		// 修理厂C
	public const int ID_INSURANCE = 10;			// 保险公司
}
}
