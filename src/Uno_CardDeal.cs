/*
 * Holds a card object with an in-use flag and a counter.
 */
using UnityEngine;

public class Uno_CardDeal
{
	public GameObject gameObj;

	public bool bUsed;

	//计时开始位置
	public int nCurCount = 0;

	public Uno_CardDeal ()
	{
		
	}
}
