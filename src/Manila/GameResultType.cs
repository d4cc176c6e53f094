using UnityEngine;

namespace Manila{
/// <summary>
/// Why an action could not be paid for; the number is the StockLoan type the hint was shown with.
/// </summary>
public enum GameResultType
{
	unablePutpartner = StockLoan.LOAN_TYPE_PUTPARTNER,	// 放置仆从的钱不够
}
}
