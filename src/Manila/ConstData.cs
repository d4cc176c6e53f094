using UnityEngine;

namespace Manila{
public class ConstData
{
	// 積み荷：Flag
	public const int Stock_Flag1 = 0;
	public const int Stock_Flag2 = 1;
	public const int Stock_Flag3 = 2;
	public const int Stock_Flag4 = 3;
	
	// ナビ船ゴールFlag
	public const int Goods_Flag1 = 0; // 積み荷No1・「4」THE COST IS 2.
	public const int Goods_Flag2 = 1; // 積み荷No2・「4」THE COST IS 3.
	public const int Goods_Flag3 = 2; // 積み荷No3・「3」THE COST IS 4.
	/// <summary>
	/// Shares the numeric range of the goods flags, but value 3 here means the harbour master.
	/// </summary>
	public const int Goods_Flag4 = 3; // Harbour Master
}
}
