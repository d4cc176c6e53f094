/*
 * Forwards input from a bidding panel: clickPriceButton reports the panel's biddingIndex together
 * with the pressed button's index, and a click on the panel itself hands the whole component to
 * click_callBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class StockpileBiddingManager : AlvaraBaseControl {

	public int biddingIndex = 0;
	public List<GameObject> priceButton;
	public Action<int,int> callback_click;

	public void clickPriceButton(int buttonIndex){

		// With no subscriber the price click is dropped silently.
		if(callback_click != null){
			callback_click(biddingIndex, buttonIndex);
		}
	}
        
	public List<GameObject> biddingCards = new List<GameObject> ();

	public Action<StockpileBiddingManager> click_callBack;

	public int clickPlayerSeat = -1;
	public override void Touch_Click (BaseEventData eventData)
	{
		base.Touch_Click (eventData);
		if (click_callBack != null) {
			click_callBack (this);
		}
	}
}
