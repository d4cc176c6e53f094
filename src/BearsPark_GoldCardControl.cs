/*
 * Touch control for a gold card that runs the base class's pointer handling first, then reports
 * the card's index to an optional listener on press and signals release without arguments.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

public class BearsPark_GoldCardControl : AlvaraBaseControl {

	[HideInInspector]
	public int index;
	/// <summary>
	/// Receives index on press; when null, the press is still handled by the base class.
	/// </summary>
	public System.Action<int> downTouchCallback;
	public System.Action touchUpCallback;

	public override void Touch_Down_Bind(BaseEventData eventData)
	{
		base.Touch_Down_Bind(eventData);
		if(downTouchCallback != null)
		{
			downTouchCallback(index);
		}
	}

	public override void Touch_Up_Bind(BaseEventData eventData)
	{
		base.Touch_Up_Bind(eventData);
		if(touchUpCallback != null)
		{
			touchUpCallback();
		}
	}
}
