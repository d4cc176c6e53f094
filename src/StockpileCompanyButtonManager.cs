/*
 * Relays a click on a company button to callback_click, passing the component so the handler can
 * read its index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class StockpileCompanyButtonManager : AlvaraBaseControl {

	public Action<StockpileCompanyButtonManager> callback_click;

	public int index = 0;

	public override void Touch_Click (BaseEventData eventData)
	{
		base.Touch_Click (eventData);

		if (callback_click != null) {
			callback_click (this);
		}
	}
}
