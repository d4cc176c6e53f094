using UnityEngine;
using System;
using LitJson;
using DG.Tweening;
using UnityEngine.Purchasing;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class BearsPark_GameControl : AlvaraNormalGameControl
{
	/// <summary>
	/// Unrotates the held card's bean (rotation 0) before its object is destroyed, and clears the
	/// cover references so no stale highlight target remains.
	/// </summary>
	private void DeleteCardHold()
	{
		if (createCard_hold != null)
		{
			ShowHighlightMapPices(false);
			BearsPark_Tool.ChangeCardBeanForRotateCard(createCard_hold.bean, 0);
			Destroy(createCard_hold.gameObject);
			createCard_hold = null;
			coverFirstPice = null;
			coverPices = null;
		}
	}

	public void LongTouchScoreCard()
	{
		helpINfo_goldCard.SetActive(true);
		text_helpInfo_goldCard.text = "当你拼满了1张地图块时，即可获得这张分值卡，该成就可获得多次";
	}

	/// <summary>
	/// index selects a gold card pile, and the hint comes from the type of that pile's first card.
	/// Types outside 1..10 leave the panel open with whatever text it showed before.
	/// </summary>
	private void LongTouchGoldCard(int index)
	{
		helpINfo_goldCard.SetActive(true);
		switch (goldCardBeansList[index][0].type)
		{
			case 1:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的拥有北极熊的拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 2:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的拥有熊猫的拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 3:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的拥有棕熊的拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 4:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的拥有黑熊的拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 5:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的动物房拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 6:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含6张及以上的相互连接的绿地拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 7:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的垂直相连的美食街拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 8:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的相互连接的围栏区拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 9:
				text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的相互连接的河流拼图时，即可获得这张成就，该成就只能获得一次";
				break;
			case 10:
				text_helpInfo_goldCard.text = "当你同时拼满了2张地图块时，即可获得这张成就，该成就只能获得一次";
				break;
		}
	}

	public void UpFromGoldCard()
	{
		helpINfo_goldCard.SetActive(false);
	}

	#region 观看他人地图方法

	/// <summary>
	/// 地图点击
	/// </summary>
	/// <param name="watcherSeat">观察者的座位号</param>
	private void Btn_ClickMap(int watcherSeat)
	{
		// The guide mode never allows switching to another player's map.
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
		{
			return;
		}
		//点击到自己了
		if (watcherSeat == watchSeat)
		{
			return;
		}
		//按照规则更改地图坐标
		ChangeWatcher(watcherSeat);
	}

	/// <summary>
	/// Only one map is enlarged at a time. position_hold and scale_hold are its resting layout, and
	/// watchSeat -1 means no map is currently enlarged.
	/// </summary>
	private void ChangeWatcher(int watcherSeat)
	{
		//还原上个人的
		if (watchSeat != -1)
		{
			// Put the previously watched map back first, or two maps would sit at the center at
			// once.
			transform_playersMaps[watchSeat].position = players[watchSeat].position_hold;
			transform_playersMaps[watchSeat].localScale = players[watchSeat].scale_hold;
		}
		watchSeat = watcherSeat;
		transform_playersMaps[watchSeat].position = transform_center.position;
		transform_playersMaps[watchSeat].localScale = transform_center.localScale;

		//看的是自己
		if (watchSeat == meSeat)
		{
			view_watch.SetActive(false);
		}
		else
		{
			// A card held for placing is dropped while viewing someone else's park.
			DeleteCardHold();
			view_watch.SetActive(true);
			// Seats are 0-based but shown 1-based, so seat 2 reads as player 3.
			text_watch.text = "正在查看" + (watchSeat + 1) + "号玩家";
			// The close button only appears when the viewer has a seat of their own to return to.
			if (meSeat != -1)
			{
				btn_watch_close.SetActive(true);
			}
		}
	}

	public void Btn_CloseWatch()
	{
		ChangeWatcher(meSeat);
	}
	#endregion

	#region 卡 方法
	//***卡UI***
	//自建卡按钮
	public void Btn_Card1_Click()
	{
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
		{
			// In the guide this button only works at step (0,0) and step (1,3), and each tap
			// advances the guide by one step.
			if (guideIndex == 0 && guideStep == 0)
			{
				ShowGuideStep(1);
			}
			else if (guideIndex == 1 && guideStep == 3)
			{
				ShowGuideStep(4);
			}
			else
			{
				return;
			}
		}
		soundPlayer.playSound(sound_openCards);
		ShowCardsView(1);
		view_cards.SetActive(true);
	}

	//动物卡按钮
	public void Btn_Card2_Click()
	{
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
		{
			return;
		}
		soundPlayer.playSound(sound_openCards);
		ShowCardsView(2);
		view_cards.SetActive(true);
	}

	//围栏卡按钮
	public void Btn_Card3_Click()
	{
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
		{
			return;
		}
		soundPlayer.playSound(sound_openCards);
		ShowCardsView(3);
		view_cards.SetActive(true);
	}

	public void Btn_Cards_Close_Click()
	{
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
		{
			return;
		}
		soundPlayer.playSound(sound_normalBtn);
		CloseCardsView();
	}

	/// <summary>
	/// 关闭卡的方法
	/// </summary>
	private void CloseCardsView()
	{
		view_cards.SetActive(false);
		// Child 1 holds the card slots. Only each slot's first child is the created card, and
		// Destroy only takes effect at the end of the frame.
		Transform cards = view_cards.transform.GetChild(1);
		int count = cards.childCount;
		for (int i = 0; i < count; i++)
		{
			Transform child = cards.GetChild(i);
			if (child.childCount > 0)
			{
				Destroy(child.GetChild(0).gameObject);
			}
		}
	}

	private void ShowCardsView(int viewType)
	{
		// Slots are children of view_cards child 1. Types 1 and 2 show the top card of each
		// non-empty pile, filling slots 2 and 3 and then jumping to 8 and 9. With all four piles
		// non-empty the cards land in 2, 3, 8 and 9. With the first pile empty they land in 2, 3
		// and 8.
		switch (viewType)
		{
			case 1:
				{
					int childIndex = 2;
					Transform trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					//展示自建卡
					if (wcCardBeans.Count > 0)
					{
						// The top card is the last element. The pile size is passed so it can be
						// shown.
						BearsPark_CardBean bean = wcCardBeans[wcCardBeans.Count - 1];
						GameObject card = CreateAChooseCard(bean, wcCardBeans.Count);
						card.transform.SetParent(trans, false);
						childIndex++;
						trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					}

					if (playgroundBeans.Count > 0)
					{
						BearsPark_CardBean bean = playgroundBeans[playgroundBeans.Count - 1];
						GameObject card = CreateAChooseCard(bean, playgroundBeans.Count);
						card.transform.SetParent(trans, false);
						childIndex++;
						if (childIndex == 4)
						{
							childIndex = 8;
						}
						trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					}

					if (foodStreetBeans.Count > 0)
					{
						BearsPark_CardBean bean = foodStreetBeans[foodStreetBeans.Count - 1];
						GameObject card = CreateAChooseCard(bean, foodStreetBeans.Count);
						card.transform.SetParent(trans, false);
						childIndex++;
						if (childIndex == 4)
						{
							childIndex = 8;
						}
						trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					}

					if (riverBeans.Count > 0)
					{
						BearsPark_CardBean bean = riverBeans[riverBeans.Count - 1];
						GameObject card = CreateAChooseCard(bean, riverBeans.Count);
						card.transform.SetParent(trans, false);
						childIndex++;
						if (childIndex == 4)
						{
							childIndex = 8;
						}
						trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					}
				}
				break;
			case 2:
				{
					int childIndex = 2;
					Transform trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					//展示动物卡
					if (houses_bjxBeans.Count > 0)
					{
						BearsPark_CardBean bean = houses_bjxBeans[houses_bjxBeans.Count - 1];
						GameObject card = CreateAChooseCard(bean, houses_bjxBeans.Count);
						card.transform.SetParent(trans, false);
						childIndex++;
						trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					}
					if (houses_xmBeans.Count > 0)
					{
						BearsPark_CardBean bean = houses_xmBeans[houses_xmBeans.Count - 1];
						GameObject card = CreateAChooseCard(bean, houses_xmBeans.Count);
						card.transform.SetParent(trans, false);
						childIndex++;
						if (childIndex == 4)
						{
							childIndex = 8;
						}
						trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					}
					if (houses_gbxBeans.Count > 0)
					{
						BearsPark_CardBean bean = houses_gbxBeans[houses_gbxBeans.Count - 1];
						GameObject card = CreateAChooseCard(bean, houses_gbxBeans.Count);
						card.transform.SetParent(trans, false);
						childIndex++;
						if (childIndex == 4)
						{
							childIndex = 8;
						}
						trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					}
					if (houses_wwxBeans.Count > 0)
					{
						BearsPark_CardBean bean = houses_wwxBeans[houses_wwxBeans.Count - 1];
						GameObject card = CreateAChooseCard(bean, houses_wwxBeans.Count);
						card.transform.SetParent(trans, false);
						childIndex++;
						if (childIndex == 4)
						{
							childIndex = 8;
						}
						trans = view_cards.transform.GetChild(1).GetChild(childIndex);
					}
				}
				break;
			case 3:
				{
					int showIndex = 0;
					Transform trans = null;
					// Fence cards are each shown on their own, starting at slot 0, with a count of
					// 1.
					foreach (var fenceBean in fenceBeans)
					{
						trans = view_cards.transform.GetChild(1).GetChild(showIndex);
						GameObject card = CreateAChooseCard(fenceBean, 1);
						card.transform.SetParent(trans, false);
						showIndex++;
					}
				}
				break;
		}
	}
	#endregion

	#region 地图方法

	//***地图UI***
	public void Btn_map_Click()
	{
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
		{
			// In the guide the map picker only opens at step (1,6).
			if (guideIndex == 1 && guideStep == 6)
			{
				ShowGuideStep(7);
			}
			else
			{
				return;
			}
		}
		soundPlayer.playSound(sound_openCards);

		view_map.SetActive(true);

		// Slot 0 shows the top of pile 1 and slot 1 the top of pile 2. These index values are the
		// ones PlayerChooseAMap expects.
		if (maps1Beans.Count > 0)
		{
			BearsPark_MapBean bean = maps1Beans[maps1Beans.Count - 1];
			GameObject card = CreateAChooseMap(bean, 1);
			card.transform.SetParent(view_map.transform.GetChild(1).GetChild(0), false);
		}
		if (maps2Beans.Count > 0)
		{
			BearsPark_MapBean bean = maps2Beans[maps2Beans.Count - 1];
			GameObject card = CreateAChooseMap(bean, 2);
			card.transform.SetParent(view_map.transform.GetChild(1).GetChild(1), false);
		}
	}

	public void Btn_Map_Close_Click()
	{
		soundPlayer.playSound(sound_normalBtn);
		view_map.SetActive(false);

		Transform maps = view_map.transform.GetChild(1);
		int count = maps.childCount;
		for (int i = 0; i < count; i++)
		{
			Transform child = maps.GetChild(i);
			if (child.childCount > 0)
			{
				Destroy(child.GetChild(0).gameObject);
			}
		}
	}
	#endregion

	public void Btn_Continue_Click()
	{
		soundPlayer.playSound(sound_normalBtn);
		// Only single mode restarts in place. Every other mode leaves through the exit path.
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Single)
		{
			ResetSingleGame();
			StartSingleGame(true);
		}
		else
		{
			Btn_AlertExit_Sure_Click();
		}
	}

	public void Btn_Share_Click()
	{
		soundPlayer.playSound(sound_normalBtn);
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
		{
			ShowToast("此模式不支持分享");
			return;
		}
		GlobalListener globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
		globalListener.ShareSDK_ShareScore();
	}

	/// <summary>
	/// 展现地图边方法
	/// </summary>
	/// <param name="show"></param>
	private void ShowMapsChooseSides(bool show)
	{
		// A side marker appears on each placed map for each free neighbouring cell. Sides are 0 up
		// (Y+1), 1 down (Y-1), 2 left and 3 right (X+1).
		var player = players[meSeat];
		foreach (var map in player.maps)
		{
			for (int i = 0; i < 4; i++)
			{
				if (show)
				{
					//查看是否有相邻的地图
					int X = map.bean.placeXy[0];
					int Y = map.bean.placeXy[1];
					switch (i)
					{
						case 0:
							Y++;
							break;
						case 1:
							Y--;
							break;
						case 2:
							X--;
							break;
						case 3:
							X++;
							break;
					}
					BearsPark_MapControl neighbour = null;
					foreach (var otherMap in player.maps)
					{
						if (otherMap.bean.placeXy[0] == X && otherMap.bean.placeXy[1] == Y)
						{
							neighbour = otherMap;
							break;
						}
					}
					// The down side is never offered on row Y = 0, so the park cannot grow below
					// the starting row. For example, a map at (0,0) with a neighbour at (1,0)
					// offers only up and left.
					if (neighbour == null && (map.bean.placeXy[1] != 0 || i != 1))
					{
						map.chooseSides[i].SetActive(true);
					}
				}
				else
				{
					// Hiding turns off all four sides, whether they were shown or not.
					map.chooseSides[i].SetActive(false);
				}
			}
		}
	}

	private void RefreshCardsView()
	{
		// Destroyed children remain until the end of the frame, so the new icons are appended
		// after them.
		int count = view_mineCards.childCount;
		for (int i = 0; i < count; i++)
		{
			Destroy(view_mineCards.transform.GetChild(i).gameObject);
		}

		// Each pile gets one icon for its first card, with the pile size as its number. The order
		// is wc, playground, food street, river, bjx, xm, gbx, wwx, then one icon per fence card.
		var bean = players[meSeat].bean;
		if (bean != null)
		{
			if (bean.cards_wc.Count > 0)
			{
				var cardBean = bean.cards_wc[0];
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = bean.cards_wc.Count.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
			if (bean.cards_playerground.Count > 0)
			{
				var cardBean = bean.cards_playerground[0];
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = bean.cards_playerground.Count.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
			if (bean.cards_foodStreet.Count > 0)
			{
				var cardBean = bean.cards_foodStreet[0];
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = bean.cards_foodStreet.Count.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
			if (bean.cards_river.Count > 0)
			{
				var cardBean = bean.cards_river[0];
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = bean.cards_river.Count.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
			if (bean.cards_bjx.Count > 0)
			{
				var cardBean = bean.cards_bjx[0];
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = bean.cards_bjx.Count.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
			if (bean.cards_xm.Count > 0)
			{
				var cardBean = bean.cards_xm[0];
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = bean.cards_xm.Count.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
			if (bean.cards_gbx.Count > 0)
			{
				var cardBean = bean.cards_gbx[0];
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = bean.cards_gbx.Count.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
			if (bean.cards_wwx.Count > 0)
			{
				var cardBean = bean.cards_wwx[0];
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = bean.cards_wwx.Count.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
			foreach (var cardBean in players[meSeat].bean.cards_fence)
			{
				GameObject card = CreateAUICard(cardBean);
				BearsPark_CardUIControl control = card.GetComponent<BearsPark_CardUIControl>();
				control.bg.enabled = true;
				control.bean = cardBean;
				control.clickCallBack = ClickCardUI;
				control.num.SetActive(true);
				control.text_num.text = 1.ToString();
				card.transform.SetParent(view_mineCards, false);
			}
		}
	}

	#region 播放卡的动画

	/// <summary>
	/// 展示起始地图
	/// </summary>
	private void PlayerReceiveStartMap(int seatNum, int type)
	{
		soundPlayer.playSound(sound_normalBtn);
		// New piece beans are built for each player, and the map type is a 1-based index into
		// StartMapList.
		BearsPark_MapBean mapBean = new BearsPark_MapBean();
		mapBean.type = type;
		mapBean.placeXy = new int[2];
		foreach (var mapPiceBean in BearsPark_GameDatas.StartMapList[type - 1].pices)
		{
			mapBean.pices.Add(new BearsPark_MapPiceBean()
			{
				xy = mapPiceBean.xy,
				actionType = mapPiceBean.actionType
			});
		}
		// The start map is always placed at the origin (0,0).
		BearsPark_Tool.ChangeMapBeanForAddMap(mapBean, new int[2] { 0, 0 });

		var playerControl = players[seatNum];
		// The data is recorded at once. The visible map is only created after the one-second
		// fly-in finishes.
		playerControl.bean.finishedMaps.Add(mapBean);
		foreach (var piceBean in mapBean.pices)
		{
			playerControl.bean.allMapPices.Add(piceBean);
		}
		GameObject showMapUI = CreateAUIMap(mapBean);
		showMapUI.transform.SetParent(layer_activeShow, false);
		showMapUI.transform.position = btn_map.transform.position;
		showMapUI.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		DOTween.Sequence().Append(showMapUI.transform.DOMove(playerControl.headIconImage.transform.position, 1)).Join(
		showMapUI.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1)).onComplete =
		() =>
		{
			Destroy(showMapUI);
			//创建UI
			GameObject map = CreateAMap(mapBean);
			BearsPark_MapControl mapControl = map.GetComponent<BearsPark_MapControl>();
			mapControl.playerSeat = seatNum;
			mapControl.dragCallBack = DragMap;
			mapControl.chooseCallback = ChooseMapSide;
			var list = mapControl.piceControls;
			// Piece controls are paired with bean pieces by index, so the prefab's piece order
			// must match the bean's piece order.
			for (int i = 0; i < list.Count; i++)
			{
				var pice = list[i];
				pice.bean = mapBean.pices[i];
				playerControl.mapPiceControls.Add(pice);
			}
			// Pointer down, drag and up on the map's first child are routed to this map's control.
			EventTrigger eventTrigger = map.transform.GetChild(0).GetComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback = new EventTrigger.TriggerEvent();
			entry.callback.AddListener((arg0) => { mapControl.Touch_Down_Bind(arg0); });
			eventTrigger.triggers.Add(entry);
			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.Drag;
			entry.callback = new EventTrigger.TriggerEvent();
			entry.callback.AddListener((arg0) => { mapControl.Touch_Drag_Bind(arg0); });
			eventTrigger.triggers.Add(entry);
			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerUp;
			entry.callback = new EventTrigger.TriggerEvent();
			entry.callback.AddListener((arg0) => { mapControl.Touch_Up_Bind(arg0); });
			eventTrigger.triggers.Add(entry);
			map.transform.SetParent(transform_playersMaps[seatNum].GetChild(0), false);
			playerControl.maps.Add(map.GetComponent<BearsPark_MapControl>());

			map.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			DOTween.Sequence().Append(
			map.transform.DOScale(new Vector3(1, 1, 1), 1));
		};
	}

	private void PlayerChooseAMap(int seatNum, int index, Action callback)
	{
		soundPlayer.playSound(sound_sendResource);
		// Entries equal to 4 are removed from the choosable resources once a map is taken.
		if (canChooseResource != null)
		{
			//删除四个
			for (int i = 0; i < canChooseResource.Count; i++)
			{
				if (canChooseResource[i] == 4)
				{
					canChooseResource.RemoveAt(i);
					i--;
				}
			}
		}
		//删除可领取地图块块
		RemoveResourceNums();

		// Set before the animation. If PlayerPutAMap clears it before the fly-in ends, the side
		// markers are not shown.
		needPutMap = true;

		var playerBean = players[seatNum].bean;
		BearsPark_MapBean mapBean = null;
		// index 1 takes from pile 1 and any other value from pile 2, always popping the top card
		// (the last element) that the picker displayed.
		if (index == 1)
		{
			mapBean = maps1Beans[maps1Beans.Count - 1];
			maps1Beans.RemoveAt(maps1Beans.Count - 1);
		}
		else
		{
			mapBean = maps2Beans[maps2Beans.Count - 1];
			maps2Beans.RemoveAt(maps2Beans.Count - 1);
		}

		playerBean.maps.Add(mapBean);
		var playerControl = players[seatNum];
		GameObject showMapUI = CreateAUIMap(mapBean);
		showMapUI.transform.SetParent(layer_activeShow, false);
		showMapUI.transform.position = btn_map.transform.position;
		showMapUI.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		DOTween.Sequence().Append(showMapUI.transform.DOMove(playerControl.headIconImage.transform.position, 1)).Join(
		showMapUI.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1)).onComplete =
		() =>
		{
			Destroy(showMapUI);
			if (callback != null)
			{
				callback();
			}
			// Side markers are only shown for the local player, while a placement is still pending
			// and the turn has not timed out.
			if (seatNum == meSeat && needPutMap && isTimeOut == false)
			{
				ShowMapsChooseSides(true);
				if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide && guideIndex == 1)
				{
					ShowGuideStep(9);
				}
			}
		};
	}

	private void PlayerPutAMap(int seatNum, int type, int[] placeXy, Action callback)
	{
		needPutMap = false;
		var playerControl = players[seatNum];
		BearsPark_PlayerBean playerBean = playerControl.bean;
		BearsPark_MapBean mapBean = null;
		//赋值
		int count = playerBean.maps.Count;
		// The first map in hand with a matching type is placed and moved to finishedMaps.
		for (int i = 0; i < count; i++)
		{
			var handMap = playerBean.maps[i];
			if (handMap.type == type)
			{
				mapBean = handMap;
				mapBean.placeXy = placeXy;
				playerBean.maps.RemoveAt(i);
				playerBean.finishedMaps.Add(mapBean);
				break;
			}
		}

		// Piece data is updated for the placement before the pieces are added to allMapPices and
		// before the map object is built.
		BearsPark_Tool.ChangeMapBeanForAddMap(mapBean, placeXy);
		foreach (var piceBean in mapBean.pices)
		{
			playerBean.allMapPices.Add(piceBean);
		}

		GameObject map = CreateAMap(mapBean);
		BearsPark_MapControl mapControl = map.GetComponent<BearsPark_MapControl>();
		mapControl.playerSeat = seatNum;
		mapControl.chooseCallback = ChooseMapSide;
		mapControl.dragCallBack = DragMap;
		var list = mapControl.piceControls;
		for (int i = 0; i < list.Count; i++)
		{
			var pice = list[i];
			pice.bean = mapBean.pices[i];
			playerControl.mapPiceControls.Add(pice);
		}

		EventTrigger eventTrigger = map.transform.GetChild(0).GetComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener((arg0) => { mapControl.Touch_Down_Bind(arg0); });
		eventTrigger.triggers.Add(entry);
		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.Drag;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener((arg0) => { mapControl.Touch_Drag_Bind(arg0); });
		eventTrigger.triggers.Add(entry);
		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerUp;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener((arg0) => { mapControl.Touch_Up_Bind(arg0); });
		eventTrigger.triggers.Add(entry);

		playerControl.maps.Add(map.GetComponent<BearsPark_MapControl>());
		map.transform.SetParent(transform_playersMaps[seatNum].GetChild(0), false);

		RefreshMapScale(seatNum);

		if (meSeat == seatNum)
		{
			var pos = map.transform.position;
			// Each grid cell is 2.48 local units, so placeXy (2,-1) becomes (4.96, -2.48).
			pos.x = placeXy[0] * 2.48f;
			pos.y = placeXy[1] * 2.48f;
			pos.z = 0;
			map.transform.localPosition = pos;
			map.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			soundPlayer.playSound(sound_putMap);
			map.transform.DOScale(new Vector3(1, 1, 1), 1).onComplete = () =>
			{
				if (callback != null)
				{
					callback();
				}
			}; ;
		}
		else
		{
			var pos = map.transform.position;
			pos.x = placeXy[0] * 2.48f;
			pos.y = placeXy[1] * 2.48f;
			pos.z = 0;
			map.transform.localPosition = pos;
			// For another seat the map stays invisible until that board is restored from the watch
			// view. Only then does it grow in, and the callback runs after the grow.
			map.transform.localScale = Vector3.zero;
			ScaleMap(seatNum).onComplete = () =>
			{
				soundPlayer.playSound(sound_putMap);
				map.transform.DOScale(new Vector3(1, 1, 1), 1).onComplete = () =>
				{
					if (callback != null)
					{
						callback();
					}
				}; ;
			};
		}
	}
	#endregion

	/// <summary>
	/// 刷新地图的缩放
	/// </summary>
	/// <param name="seatNum"></param>
	private Sequence ScaleMap(int seatNum)
	{
		// The steps run in order: first shrink back if the board is enlarged beyond its resting
		// scale, then move it back if it is off its resting position. Either step is skipped when
		// it is not needed.
		Sequence sequence = DOTween.Sequence();
		var playerControl = players[seatNum];
		var trans = transform_playersMaps[seatNum];
		if (playerControl.scale_hold.x < trans.transform.localScale.x)
		{
			sequence.Append(trans.DOScale(playerControl.scale_hold, 0.5f));
		}
		if (trans.position != playerControl.position_hold)
		{
			sequence.Append(trans.DOMove(playerControl.position_hold, 0.5f));
		}
		return sequence;
	}
}
