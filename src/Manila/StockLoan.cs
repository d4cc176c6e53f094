using UnityEngine;

namespace Manila{
// 抵当の種類
public class StockLoan
{
	// 1.入札者
	public const int LOAN_TYPE_BIDDIRECTOR = 1;
	
	// 2.株を取る
	public const int LOAN_TYPE_BUYSTOCK = 2;
	
	// 3.駒を置く
	public const int LOAN_TYPE_PUTPARTNER = 3;
	
	// 4.任意アクションスキップ
	public const int LOAN_TYPE_SKIP_ACTION = 4;
}
}
