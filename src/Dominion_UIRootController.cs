/*
 * Drives the action-button bar and the confirm/cancel buttons of a card game's table UI, turning
 * taps into network messages and local card animations. ShowActionButton picks which buttons to
 * show from the shared Dominion_Data state, and ChangeButtons shows them by swapping the matching
 * children to the top of a button container. Each Send_ handler first drops multi-finger taps and
 * checks the run mode, the timeout flag and usually the interaction flag. It then branches on
 * Dominion_Data.zhixingCardCode, the card whose effect is being resolved, and sends a Send_ZHIXING
 * body, often only after an animation callback. Several handlers chain: for code 124,
 * Send_QUERENYICHU, then Send_QUERENQIDIAO, then Send_QueRenShunXu rebuild and annotate sentryList
 * and step sentryHandledCount through 1, 2 and 3. The rest of the class refreshes the score, turn,
 * spectator, gift and countdown widgets on the player seats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Dominion_UIRootController : MonoBehaviour
{
	/// <summary>
	/// Scene-assigned roots; only element 2 is read here, as the container whose children are the
	/// action buttons, ordered so that each child's sibling index equals its Buttons enum value
	/// until ChangeButtons reorders them.
	/// </summary>
	[SerializeField] private Transform[] childTransforms;

	/// <summary>
	/// One entry per currently shown button: the original sibling index of the button now moved to
	/// slot i. ButtonIndexReset replays these swaps backwards, so this list must stay in step with
	/// the container's real child order.
	/// </summary>
	private List<int> siblingIndexChange = new List<int>();

	/// <summary>
	/// Both references are resolved in Start; every handler dereferences them, so none may run
	/// before Start.
	/// </summary>
	private Dominion_Animation anim;
	private Dominion_HandCardController handCtrl;
	//页面上临时存储 可点击按钮的 集合
	private List<Buttons> buttons = new List<Buttons>();

	/// <summary>
	/// Every child of "Actions" gets an extra click listener that disables it for two seconds, so a
	/// single tap cannot send the same request twice.
	/// </summary>
	private void Start()
	{
		//给所有按钮添加限制点击，防止多次点击事件
		Transform trans = transform.Find("Actions");
		// GetChild(GetSiblingIndex()) returns the same child; the Button is taken per iteration so
		// each closure captures its own button.
		foreach (Transform child in trans)
		{
			int num = child.GetSiblingIndex();
			Button btn = trans.GetChild(num).GetComponent<Button>();
			btn.onClick.AddListener(delegate
			{
				StartCoroutine(RestButtonInteractable(btn));
			});
		}
		anim = transform.root.GetComponent<Dominion_Animation>();
		handCtrl = anim.transHandRoot.GetComponent<Dominion_HandCardController>();
	}

	/// <summary>
	/// Disables the button, waits two seconds of scaled time, then re-enables it. The check runs on
	/// both sides of the wait because the button may have been destroyed in between, and Unity's
	/// overloaded bool test is false for a destroyed object.
	/// </summary>
	private IEnumerator RestButtonInteractable(Button button)
	{
		if (button)
		{
			button.interactable = false; 
		}
		yield return new WaitForSeconds(2.0f);
		if (button)
		{
			button.interactable = true; 
		}
	}
	/// <summary>
	/// Chooses the buttons for the local player's own turn. It does nothing unless playerData is
	/// the local user, is the current actor, and the mode is Play or AI. In the action phase an
	/// action card in hand gives "end action". Otherwise, with buys left, it refreshes the buyable
	/// cards and shows "auto-play coins" plus "end buy", or only "end buy" when no gold card is
	/// held. With nothing left it clears the bar.
	/// </summary>
	public void ShowActionButton(PlayerData playerData)
	{
		if (playerData == null) return;
		if (playerData.userid != NetManager.Instance().userData.userid) return;
		if (playerData.userid != Dominion_Data.Instance().NowActionUserid) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		
		bool isEndAction = Dominion_Data.Instance().isEndAction;
		// The action branch is taken only while actions remain and Send_JIESHUXINGDONG has not set
		// isEndAction. Once that flag is set, control always goes to the buy-only else branch.
		if (Dominion_Data.Instance().actionNum > 0 && !isEndAction)
		{
			//检测 PlayerData 拥有的行动类卡牌的张数
			//如果张数大于0，弹“结束行动”按钮
			//小于等于0，弹出“结束购买”按钮
			if (Dominion_Data.Instance().CheckPlayerHasActionCard(playerData.userid))
			{
				ChangeButtons(Buttons.JieShuXingDong);
				return;
			}
			//检测购买次数，大于0
			//检测是否拥有金币牌
			//大于0，弹“自动打出全部钱币”，“结束购买”按钮
			//小于等于0，弹出“结束购买”按钮
			if (Dominion_Data.Instance().buyNum > 0)
			{
				anim.RefreshBuyCard();
				if (Dominion_Data.Instance().CheckPlayerHasGoldCard(playerData.userid))
				{
					ChangeButtons(Buttons.ZiDongDaChuQianBi, Buttons.JieShuGouMai);
					return;
				}
				ChangeButtons(Buttons.JieShuGouMai);
				return;
			}
			// Actions remain but no action card is held and no buys remain, so the bar is emptied.
			ChangeButtons();
		}
		else
		{
			if (Dominion_Data.Instance().buyNum > 0)
			{
				//检测是否拥有金币牌
				//大于0，弹“自动打出全部钱币”，“结束购买”按钮
				//小于等于0，弹出“结束购买”按钮
				anim.RefreshBuyCard();
				if (Dominion_Data.Instance().CheckPlayerHasGoldCard(playerData.userid))
				{
					ChangeButtons(Buttons.ZiDongDaChuQianBi, Buttons.JieShuGouMai);
					return;
				}
				ChangeButtons(Buttons.JieShuGouMai);
			}
			else
			{
				ChangeButtons();
			}
		}
	}

	#region 删减按钮

	//删除当前页面上一个可点击按钮
	public void DeleteOneButton(Buttons button)
	{
		// Removing a button rebuilds the whole bar from a copy of the list. ChangeButtons clears
		// the field through ButtonIndexReset before it reads its argument, which is why ToArray is
		// taken first.
		if (buttons.IndexOf(button) != -1)
		{
			buttons.Remove(button);
			ChangeButtons(buttons.ToArray());
		}
	}

	#endregion

	#region 增加按钮，需要按垂直方向进行调整
	// 0 顶部，数字越大越靠下
	public void AddOneButton(Buttons button, int verticalNum)
	{
		if (buttons.IndexOf(button) == -1)
		{
			// The slot is clamped to [0, Count], so an oversized value appends. For example, with
			// two buttons shown, AddOneButton(X, 5) inserts at 2, the bottom. A button that is
			// already shown is ignored.
			verticalNum = Mathf.Clamp(verticalNum, 0, buttons.Count);
			buttons.Insert(verticalNum, button);
			ChangeButtons(buttons.ToArray());
		}
	}

	#endregion

	#region 按钮刷新

	/// <summary>
	/// Shows exactly the requested buttons, top to bottom in argument order. The parameter shadows
	/// the field, so this.buttons is used to store the result. With no arguments, or outside
	/// Play/AI mode, it only resets, which hides the buttons the previous call showed.
	/// </summary>
	public void ChangeButtons(params Buttons[] buttons)
	{
		ButtonIndexReset();

		// ButtonIndexReset has already restored the original order, so sibling index equals enum
		// value again in the loop below.
		if (buttons.Length == 0 || (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI)) return;
		Transform trans = childTransforms[2];
		for (int i = 0; i < buttons.Length; i++)
		{
			// Placeholders are needed because the loop below fills the entries by argument
			// position, not by discovery order.
			siblingIndexChange.Add(0);
		}

		foreach (Transform child in trans)
		{
			int num = child.GetSiblingIndex();
			// The child's original sibling index is cast to Buttons, so a child is shown only if
			// its index matches a requested enum value. Its position in the argument list decides
			// its slot.
			int index = Array.IndexOf(buttons, (Buttons)num);
			if (index != -1)
			{
				child.gameObject.SetActive(true);
				siblingIndexChange[index] = num;
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}

		// Each requested button is swapped with whatever sits in slot i. Two SetSiblingIndex moves
		// form a swap. For example, with requested indices [5, 3], children 0 and 5 trade places,
		// then 1 and 3, leaving the two buttons in slots 0 and 1.
		for (int i = 0; i < siblingIndexChange.Count; i++)
		{
			Transform firstTrans = trans.GetChild(i);
			Transform secondTrans = trans.GetChild(siblingIndexChange[i]);
			firstTrans.SetSiblingIndex(siblingIndexChange[i]);
			secondTrans.SetSiblingIndex(i);
		}

		// The field records the shown set for later calls to AddOneButton and DeleteOneButton.
		this.buttons.Clear();
		foreach (var button in buttons)
		{
			this.buttons.Add(button);
		}
	}

	/// <summary>
	/// 重置按钮的位置
	/// </summary>
	public void ButtonIndexReset()
	{
		// Undoes ChangeButtons' swaps and hides the buttons involved. It must run before any new
		// layout, because ChangeButtons assumes the original sibling order.
		Transform trans = childTransforms[2];
		int count = siblingIndexChange.Count;
		if (count != 0)
		{
			// Swaps are replayed last-first; later swaps were made on the order left by earlier
			// ones, so undoing them front-first would scramble the children.
			for (int i = count - 1; i >= 0; i--)
			{
				Transform firstTrans = trans.GetChild(siblingIndexChange[i]);
				Transform secondTrans = trans.GetChild(i);
				firstTrans.SetSiblingIndex(i);
				secondTrans.SetSiblingIndex(siblingIndexChange[i]);
				firstTrans.gameObject.SetActive(false);
				secondTrans.gameObject.SetActive(false);
			}

			// Clearing here marks the container as back in its original order, so a second reset
			// becomes a no-op.
			siblingIndexChange.Clear();
		}

		buttons.Clear();
	}
	#endregion

	
	/// <summary>
	/// "Auto-play coins": hides the bar, puts the hand out of turn, and asks the server once to
	/// play every coin card. The click sound plays before the interaction, timeout and mode checks,
	/// so a rejected tap still sounds.
	/// </summary>
	public void Send_DAJIN()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		ChangeButtons();
		int childCount = anim.transHandRoot.childCount;
		if (childCount <= 0) return;
		// The hand is locked before the scan; if no settled coin card is found below, no message
		// is sent.
		anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
		for (int i = 0; i < childCount; ++i)
		{
			Dominion_Card card = (anim.transHandRoot.GetChild(i).Find("front")).GetComponent<Dominion_Card>();
			int cardCode = card.cardBean.cardcode;
			// Codes 127, 128 and 129 are the ones this method counts as gold cards.
			bool isGoldCard = cardCode == 127 || cardCode == 128 || cardCode == 129;
			if (isGoldCard)
			{
				// A card counts as settled in its hand slot when its squared distance from the
				// world origin is within 1 of its slot's. For example, 10.4 against 10.0 passes,
				// while a card still flying in from elsewhere usually does not.
				float magitude = Vector3.SqrMagnitude(card.transform.position) - Vector3.SqrMagnitude(handCtrl.Positions[i]);
				if (Mathf.Abs(magitude) < 1.0f)
				{
					NetManager.Instance().netSendMsg.dominion.Send_ZiDongDaChuQianBi();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Confirms a discard selection; the card being resolved decides the message and how many cards
	/// must be picked.
	/// </summary>
	public void Send_QUERENQIDIAO()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		string cardcodes = "";
		//庄园
		if (Dominion_Data.Instance().zhixingCardCode == 113)
		{
			if (!Dominion_Data.Instance().isOpenInteraction) return;
			int tempChildCount = transform.parent.Find("TempRoot").childCount;
			// The player must have moved exactly canSelectCardNum cards into TempRoot; any other
			// count shows a message and leaves the UI unchanged.
			if (tempChildCount != Dominion_Data.Instance().canSelectCardNum)
			{
				CommonFunc.ShowMessage($"必须弃掉{Dominion_Data.Instance().canSelectCardNum}张手牌");
				return;
			}
			ChangeHandAndTempMaskImgActive(false);
			ChangeButtons();
			for (int i = 0; i < tempChildCount; ++i)
			{
				Dominion_Card cardScript =transform.parent.Find("TempRoot").GetChild(i).GetComponentInChildren<Dominion_Card>();
				if (cardScript.IsCardSelected)
				{
					// Only cards flagged as selected are collected, as a comma-joined list. For
					// example, 101 and 105 give "101,105," and the trailing comma is trimmed next.
					cardcodes += cardScript.cardBean.cardcode + ",";
				}
			}
			if (!string.IsNullOrEmpty(cardcodes))
			{
				cardcodes = cardcodes.Remove(cardcodes.Length - 1, 1);
			}

			handCtrl.HandCardStatus = HandCardStatus.OutTurn;
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode,cardcodes,"qipais");
		}
		//间谍 || 强盗
		else if (Dominion_Data.Instance().zhixingCardCode == 111)
		{
			// This branch skips the isOpenInteraction check that the other branches make.
			// canSelectCardNum is 2 when it is entered from Send_BUFADONGJINENG.
			int tempChildCount = transform.parent.Find("TempRoot").childCount;
			if (tempChildCount != Dominion_Data.Instance().canSelectCardNum)
			{
				CommonFunc.ShowMessage("请将手牌弃到剩3张", 0f);
				return;
			}
			ChangeHandAndTempMaskImgActive(false);
			ChangeButtons();
			for (int i = 0; i < tempChildCount; ++i)
			{
				Dominion_Card cardScript = transform.parent.Find("TempRoot").GetChild(i).GetComponentInChildren<Dominion_Card>();
				if (cardScript.IsCardSelected)
				{
					cardcodes += cardScript.cardBean.cardcode + ",";
				}
			}
			if (!string.IsNullOrEmpty(cardcodes))
			{
				cardcodes = cardcodes.Remove(cardcodes.Length - 1, 1);
			}
			
			handCtrl.HandCardStatus = HandCardStatus.OutTurn;
			// The reply carries the attacker's id and the card code negated, the same form
			// Send_FADONGJINENG and the 109 branches use.
			JsonData body = new JsonData();
			body["isattacked"] = 1;
			body["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
			body["qipais"] = cardcodes;
			body["cardcode"] = -Dominion_Data.Instance().zhixingCardCode;
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
		}
		//哨所
		else if (Dominion_Data.Instance().zhixingCardCode == 124)
		{
			if (!Dominion_Data.Instance().isOpenInteraction) return;
			int qipaiCount = 0;
			// Second step of the 124 flow: each revealed card loses its effects and highlight, and
			// each selected one has its sentryList entry (set up by Send_QUERENYICHU) marked
			// Discard. Entries are matched by card code, so Find returns the first entry with that
			// code.
			foreach (Transform cardobject in anim.transHarbingerRoot)
			{
				Dominion_Card cardScript = cardobject.Find("front").GetComponent<Dominion_Card>();
				cardobject.Find("front/destroyEffect").gameObject.SetActive(false);
				cardobject.Find("front/removeEffect").gameObject.SetActive(false);
				cardScript.Color = Color.clear;
				if (cardScript.IsCardSelected)
				{
					Dominion_Data.Instance().sentryList.Find((SentryCardBean tempBean) => tempBean.cardcode == cardScript.cardBean.cardcode).action = (int)SentryCardAction.Discard;
					++qipaiCount;
				}
			}
			// Records that the discard step has run; Send_QUERENYICHU set 1 and Send_QueRenShunXu
			// sets 3.
			Dominion_Data.Instance().sentryHandledCount = 2;
			// When every remaining card is discarded there is nothing to order, so the decisions
			// are sent immediately as JSON.
			if (qipaiCount == anim.transHarbingerRoot.childCount)
			{
				ChangeHandAndTempMaskImgActive(false);
				ChangeButtons();
				JsonData body = new JsonData();
				body["cardcode"] = -124;
				body["fanpaiinfo"] = JsonMapper.ToJson(Dominion_Data.Instance().sentryList);
				NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
			}
			else
			{
				int actionCount = 0;
				foreach (SentryCardBean tempBean in Dominion_Data.Instance().sentryList)
				{
					// The loop stops at the first entry whose action is above zero, so actionCount
					// ends as 0 or 1 and only records whether any such entry exists.
					if (tempBean.action > 0)
					{
						++actionCount;
						break;
					}
				}
				// The decisions are sent straight away when some card already has an action or at
				// most one card is listed. Otherwise the player is asked to drag the remaining
				// cards into order and confirm with QueRenShunXu.
				if (actionCount > 0 || Dominion_Data.Instance().sentryList.Count <= 1)
				{
					ChangeHandAndTempMaskImgActive(false);
					JsonData body = new JsonData();
					body["cardcode"] = -124;
					body["fanpaiinfo"] = JsonMapper.ToJson(Dominion_Data.Instance().sentryList);
					NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
				}
				else
				{
					foreach (Transform cardobject in anim.transHarbingerRoot)
					{
						Dominion_Card cardScript = cardobject.GetComponentInChildren<Dominion_Card>();
						cardScript.bCanDrag = true;
					}
					ChangeButtons(Buttons.QueRenShunXu);
				}
			}
		}
		else
		{
			// Generic discard path: the selection is sent under the "qipais" key, with an empty
			// string when nothing is selected.
			if (!Dominion_Data.Instance().isOpenInteraction) return;
			ChangeHandAndTempMaskImgActive(false);
			ChangeButtons();
			handCtrl.HandCardStatus = HandCardStatus.OutTurn;
			int tempChildCount = transform.parent.Find("TempRoot").childCount;
			for (int i = 0; i < tempChildCount; ++i)
			{
				Dominion_Card cardScript = transform.parent.Find("TempRoot").GetChild(i).GetComponentInChildren<Dominion_Card>();
				if (cardScript.IsCardSelected)
				{
					cardcodes += cardScript.cardBean.cardcode + ",";
				}
			}
			if (!string.IsNullOrEmpty(cardcodes))
			{
				cardcodes = cardcodes.Remove(cardcodes.Length - 1, 1);
			}
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode, cardcodes, "qipais");
		}
	}

	/// <summary>
	/// Confirms a trash (remove) selection. Codes 114 and 123 animate the chosen card to the trash
	/// and then open a limited gain choice instead of sending at once.
	/// </summary>
	public void Send_QUERENYICHU()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		if (Dominion_Data.Instance().zhixingCardCode == 112)
		{
			ChangeButtons();
			ChangeHandAndTempMaskImgActive(false);
			int tempChildCount = transform.parent.Find("TempRoot").childCount;
			JsonData body = new JsonData();
			// Code 112 sends no card list, only whether anything was placed in TempRoot.
			if (tempChildCount > 0)
			{
				body["isremove"] = 1;
			}
			else
			{
				body["isremove"] = 0;
			}
			
			body["cardcode"] = 112;
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
		}
		else if(Dominion_Data.Instance().zhixingCardCode == 114)
		{
			if (transform.parent.Find("TempRoot").childCount <= 0)
			{
				CommonFunc.ShowMessage("请选择移除的卡牌");
				return;
			}
			ChangeButtons();
			ChangeHandAndTempMaskImgActive(false);
			// Only the first TempRoot card is used. It is read before RemoveTempCard moves it, and
			// the callback keeps reading it once the move completes.
			Dominion_TempController tempController = anim.transTempRoot.GetComponent<Dominion_TempController>();
			Dominion_Card card = transform.parent.Find("TempRoot").GetChild(0).GetComponentInChildren<Dominion_Card>();
			tempController.RemoveTempCard(anim.transDestroyRoot, () =>
			{
				// The gain limit is the trashed card's cost plus 2; for example, trashing a cost-3
				// card allows up to 5.
				Dominion_Data.Instance().cardAddGoldNum = card.cardBean.costnum + 2;
				Dominion_Data.Instance().cardGetCardCode = card.cardBean.cardcode;
				anim.RefreshBuyCardForRemodel();
				handCtrl.HandCardStatus = HandCardStatus.OutTurn;
			});
		}
		else if (Dominion_Data.Instance().zhixingCardCode == 123)
		{
			// With nothing chosen, only the card code is sent, with null list and key, and the
			// buttons and mask are left as they are.
			if (transform.parent.Find("TempRoot").childCount <= 0)
			{
				NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(123, null, null);
				return;
			}
			ChangeHandAndTempMaskImgActive(false);
			ChangeButtons();
			Dominion_TempController tempController = anim.transTempRoot.GetComponent<Dominion_TempController>();
			Dominion_Card card = transform.parent.Find("TempRoot").GetChild(0).GetComponentInChildren<Dominion_Card>();
			tempController.RemoveTempCard(anim.transDestroyRoot, () =>
			{
				// Same flow as 114, but the limit is cost plus 3 and a different buy-card refresh
				// is used.
				Dominion_Data.Instance().cardAddGoldNum = card.cardBean.costnum + 3;
				Dominion_Data.Instance().cardGetCardCode = card.cardBean.cardcode;
				anim.RefreshBuyCardForMine();
				handCtrl.HandCardStatus = HandCardStatus.OutTurn;
			});
		}
		else if (Dominion_Data.Instance().zhixingCardCode == 124)
		{
			// First step of the 124 flow: sentryList is rebuilt from the revealed cards, recording
			// each card's code and current position. Selected cards are marked Bury, unregistered
			// from the harbinger controller, and destroyed.
			Dominion_Data.Instance().sentryList.Clear();
			int buryCount = 0;
			for (int i = 0; i < anim.transHarbingerRoot.childCount; ++i)
			{
				Transform cardTrans = anim.transHarbingerRoot.GetChild(i);
				Dominion_Card cardScript = cardTrans.Find("front").GetComponent<Dominion_Card>();
				cardTrans.Find("front/destroyEffect").gameObject.SetActive(false);
				cardTrans.Find("front/removeEffect").gameObject.SetActive(false);
				cardScript.Color = Color.clear;
				SentryCardBean tempBean = new SentryCardBean
				{
					action = (int)SentryCardAction.Idle,
					cardcode = cardScript.cardBean.cardcode,
					cardindex = i
				};
				
				if (cardScript.IsCardSelected)
				{
					tempBean.action = (int)SentryCardAction.Bury;
					anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().RemoveHarbingerCardFromHarCards(cardTrans.gameObject);
					cardScript.DestoryCard(cardTrans.gameObject);
					++buryCount;
				}
				
				Dominion_Data.Instance().sentryList.Add(tempBean);
			}
			// If every card was buried nothing remains to discard or order, so the list is sent
			// now; otherwise unhandled cards are highlighted and the discard confirm button is
			// shown.
			if (buryCount == anim.transHarbingerRoot.childCount)
			{
				ChangeHandAndTempMaskImgActive(false);
				ChangeButtons();
				JsonData body = new JsonData();
				body["cardcode"] = -124;
				body["fanpaiinfo"] = JsonMapper.ToJson(Dominion_Data.Instance().sentryList);
				NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
			}
			else
			{
				foreach (Transform cardTrans in anim.transHarbingerRoot)
				{
					Dominion_Card cardScript = cardTrans.Find("front").GetComponent<Dominion_Card>();
					if (!cardScript.isCardHandled)
					{
						cardScript.Color = Color.yellow;
					}
				}
				ChangeButtons(Buttons.QueRenQiDiao);
			}

			// Set after the branch, so it is 1 even when the list was already sent.
			Dominion_Data.Instance().sentryHandledCount = 1;
		}
		else
		{
			ChangeHandAndTempMaskImgActive(false);
			ChangeButtons();
			anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
			// Starting from null works because C# concatenation treats null as empty. When nothing
			// is selected, null is sent under "yichupais".
			string cardcodes = null;
			int tempChildCount = transform.parent.Find("TempRoot").childCount;
			for (int i = 0; i < tempChildCount; ++i)
			{
				Dominion_Card cardScript = transform.parent.Find("TempRoot").GetChild(i).GetComponentInChildren<Dominion_Card>();
				if (cardScript.IsCardSelected)
				{
					cardcodes += cardScript.cardBean.cardcode + ",";
				}
			}
			if (!string.IsNullOrEmpty(cardcodes))
			{
				cardcodes = cardcodes.Remove(cardcodes.Length - 1, 1);
			}
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode, cardcodes, "yichupais");
		}
	}

	/// <summary>
	/// 确认牌库顶顺序
	/// </summary>
	public void Send_QueRenShunXu()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		// Last step of the 124 flow: each entry's cardindex is overwritten with its card's current
		// child position, which reflects the player's dragging, and dragging is turned off.
		if (Dominion_Data.Instance().zhixingCardCode == 124)
		{
			for (int i = 0; i < anim.transHarbingerRoot.childCount; ++i)
			{
				Dominion_Card cardScript = anim.transHarbingerRoot.GetChild(i).Find("front").GetComponent<Dominion_Card>();
				cardScript.bCanDrag = false;
				Dominion_Data.Instance().sentryList.Find((SentryCardBean tempBean) => tempBean.cardcode == cardScript.cardBean.cardcode).cardindex = i;
			}
			ChangeButtons();
			ChangeHandAndTempMaskImgActive(false);
			JsonData body=new JsonData();
			body["cardcode"] = -124;
			body["fanpaiinfo"] = JsonMapper.ToJson(Dominion_Data.Instance().sentryList);
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
		}
		// This line sits outside the 124 check, so any code that reaches it sets 3.
		Dominion_Data.Instance().sentryHandledCount = 3;
	}

	/// <summary>
	/// Confirms a single choice; codes 104, 126 and 109 each read the choice from a different
	/// place.
	/// </summary>
	public void Send_QUERENXUANZE()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.Instance().zhixingCardCode == 104)
		{
			if (!Dominion_Data.Instance().isOpenInteraction) return;
			string cardcodes = null;
			int harbingerCount = transform.parent.Find("HarbingerRoot").childCount;
			int cardIndex = -1;
			// Only the first selected harbinger card counts. cardIndex stays -1 as the "nothing
			// chosen" sentinel, which Send_BUFANGPAIKUDING sends explicitly.
			for (int i = 0; i < harbingerCount; ++i)
			{
				Dominion_Card cardScript = transform.parent.Find("HarbingerRoot").GetChild(i).GetComponentInChildren<Dominion_Card>();
				if (cardScript.IsCardSelected)
				{
					cardIndex = i;
					// Appending an int to null yields just that number as a string.
					cardcodes += cardScript.cardBean.cardcode;
					break;
				}
			}
			if(cardIndex == -1)
			{
				CommonFunc.ShowMessage("请选择放置牌库顶的卡牌");
				return;
			}
			ChangeHandAndTempMaskImgActive(false);
			ChangeButtons();
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(-104, cardcodes, "selectcodes", null, cardIndex);
		}
		else if (Dominion_Data.Instance().zhixingCardCode == 126)
		{
			if (!Dominion_Data.Instance().isOpenInteraction) return;
			if (transform.parent.Find("TempRoot").childCount <= 0)
			{
				CommonFunc.ShowMessage("请选择放置牌库顶的卡牌");
				return;
			}
			ChangeButtons();
			ChangeHandAndTempMaskImgActive(false);
			Dominion_TempController tempController = anim.transTempRoot.GetComponent<Dominion_TempController>();
			Dominion_Card card = transform.parent.Find("TempRoot").GetChild(0).GetComponentInChildren<Dominion_Card>();
			JsonData body = new JsonData();
			body["qipaicardcode"] = card.cardBean.cardcode;
			// The body is started before the move and completed in the callback, so maicardcode
			// and cardtype read cardGetCardCode as it stands when the animation ends.
			tempController.RemoveTempCard(anim.transReadyRoot,()=> 
			{
				body["maicardcode"] = Dominion_Data.Instance().cardGetCardCode;
				body["cardtype"] = Dominion_Func.GetCardType(Dominion_Data.Instance().cardGetCardCode);
				body["cardcode"] = Dominion_Data.Instance().zhixingCardCode;
				NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
			});
		}
		else if (Dominion_Data.Instance().zhixingCardCode == 109)
		{
			if (transform.parent.Find("TempRoot").childCount <= 0)
			{
				CommonFunc.ShowMessage("请选择放置牌库顶的卡牌");
				return;
			}
			ChangeButtons();
			ChangeHandAndTempMaskImgActive(false);
			Dominion_TempController tempController = anim.transTempRoot.GetComponent<Dominion_TempController>();
			Dominion_Card card = transform.parent.Find("TempRoot").GetChild(0).GetComponentInChildren<Dominion_Card>();
			JsonData body = new JsonData();
			// The 109 reply has no isOpenInteraction check; like the 111 discard, it answers with
			// the negated code and the attacker's id.
			body["qipais"] = string.Format("{0}", card.cardBean.cardcode);
			tempController.RemoveTempCard(anim.transReadyRoot, () =>
			{
				body["cardcode"] = -109;
				body["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
				body["isattacked"] = 1;
				NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
			});
		}
	}

	/// <summary>
	/// Declines putting a card on the deck for code 104. zhixingCardCode is cleared before the
	/// harbinger cards are hidden, and the -104 message with cardindex -1 goes out only once they
	/// are hidden.
	/// </summary>
	public void Send_BUFANGPAIKUDING()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		ChangeHandAndTempMaskImgActive(false);
		ChangeButtons();
		if (Dominion_Data.Instance().zhixingCardCode == 104)
		{
			Dominion_Data.Instance().zhixingCardCode = 0;
			anim.transUIRoot.GetComponent<Dominion_UIRootController>().ChangeButtons();
			// After sending, the turn returns to normal play: action buttons are recomputed for
			// the current actor and the hand goes back to DaPai.
			System.Action hideCallback = () =>
			{
				JsonData body = new JsonData();
				body["cardcode"] = -104;
				body["cardindex"] = -1;
				NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
				
				PlayerData playerData = Dominion_Data.Instance().NowActionPlayerData;
				anim.transUIRoot.GetComponent<Dominion_UIRootController>().ShowActionButton(playerData);
				anim.handCtrl.HandCardStatus = HandCardStatus.DaPai;
			};
			// The callback runs directly when there are no harbinger cards, so the message is sent
			// either way.
			if (anim.transHarbingerRoot.childCount > 0)
			{
				anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().HideHarbingerCards(-1, hideCallback);
			}
			else
			{
				hideCallback();
			}
		}
	}

	/// <summary>
	/// Ends the action phase. isEndAction must be set before ShowActionButton so it takes the buy
	/// branch. The hand's action-card effects are cleared and its cash cards highlighted.
	/// </summary>
	public void Send_JIESHUXINGDONG()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		ChangeHandAndTempMaskImgActive(false);
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		Dominion_Data.Instance().isEndAction = true;
		transform.parent.Find("HandCardRoot").GetComponent<Dominion_HandCardController>().EndActionClearActionCardEffect();
		transform.parent.Find("HandCardRoot").GetComponent<Dominion_HandCardController>().EndActionHighLightCashEffect();
		handCtrl.HandCardStatus = HandCardStatus.DaPai;
		ShowActionButton(Dominion_Data.Instance().NowActionPlayerData);
		anim.RefreshBuyCard();
	}

	/// <summary>
	/// Ends the turn. Besides the usual checks, it requires the local user to be the current actor.
	/// Buy highlights and buttons are cleared before OVERTURN is sent.
	/// </summary>
	public void Send_JIESHUGOUMAI()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		if (!NetManager.Instance().CheckIsSelf(Dominion_Data.Instance().NowActionUserid)) return;
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.finishButton);
		anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
		anim.ClearBuyCard();
		ChangeButtons();
		NetManager.Instance().netSendMsg.dominion.Send_OVERTURN();
	}

	public void Send_DACHUXINGDONGKA()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		if (Dominion_Data.Instance().zhixingCardCode == 106)
		{
			ChangeHandAndTempMaskImgActive(false);
			ChangeButtons();
			Dominion_Data.Instance().zhixingCardCode = 0;
			// Code 106, play: the first harbinger card is animated as played, and only when that
			// finishes is the message with action "dapai" sent and the harbinger root hidden.
			if (anim.transHarbingerRoot.childCount != 0)
			{
				Transform har = anim.transHarbingerRoot;
				GameObject tempGameObj = har.GetChild(0).gameObject;
				Dominion_Card card = tempGameObj.GetComponentInChildren<Dominion_Card>();
				System.Action destroyCallback = () =>
				{
					if (card != null)
					{
						card.Color = Color.clear;
					}
					har.gameObject.SetActive(false);
					JsonData body = new JsonData();
					body["cardcode"] = 106;
					body["fanpaicardcode"] = card.cardBean.cardcode;
					body["action"] = "dapai";
					NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
					Dominion_Data.Instance().isClickQueRenDaChuWithJiaChenCard=true;
				};
				anim.DaPaiMove(tempGameObj, false, destroyCallback,0.2f);
			}
		}
	}
	
	/// <summary>
	/// Code 106, decline: the first harbinger card is discarded through VassalAbandonCard. Its code
	/// is read beforehand so the callback does not depend on the card object.
	/// </summary>
	public void Send_BUDACHU()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		if (Dominion_Data.Instance().zhixingCardCode == 106)
		{
			ChangeHandAndTempMaskImgActive(false);
			ChangeButtons();
			Dominion_Data.Instance().zhixingCardCode = 0;
			Transform har = anim.transHarbingerRoot;
			if (anim.transHarbingerRoot.childCount != 0)
			{
				Dominion_HarbingerController tempController = har.GetComponent<Dominion_HarbingerController>();
				int cardcode = har.GetChild(0).GetComponentInChildren<Dominion_Card>().cardBean.cardcode;
				tempController.VassalAbandonCard(har.GetChild(0), () =>
				{
					JsonData body = new JsonData();
					body["cardcode"] = 106;
					body["qipaicode"] = cardcode;
					body["action"] = "qipai";
					NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
				});	
			}
		}
	}

	//发动技能
	public void Send_FADONGJINENG()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		ChangeButtons();
		// Activates the pending card's effect. It skips the interaction check and sends isattacked
		// 0 with the negated card code.
		JsonData body = new JsonData();
		body["isattacked"] = 0;
		body["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
		body["cardcode"] = -Dominion_Data.Instance().zhixingCardCode;
		NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
	}

	//不发动技能
	public void Send_BUFADONGJINENG()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		
		// In the WangZuo hand state, declining just sends the card code with no cards, and the
		// turn leaves the player.
		if (anim.handCtrl.HandCardStatus == HandCardStatus.WangZuo)
		{
			ChangeButtons();
			anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode, null, null);
			return;
		}
		switch (Dominion_Data.Instance().zhixingCardCode)
		{
			case 111://间谍
				{
					anim.handCtrl.generalHandCardStatus = HandCardStatus.QiPai;
					anim.handCtrl.HandCardStatus = HandCardStatus.QiPai;
					// Declining 111 starts a discard of exactly 2 cards that Send_QUERENQIDIAO
					// checks. The TempRoot count is reset to 0 first, so the selection starts
					// empty.
					Dominion_Data.Instance().canSelectCardNum = 2;
					anim.transTempRoot.GetComponent<Dominion_TempController>().tempCardCount = 0;
					ChangeButtons(Buttons.QueRenQiDiao);
					ChangeHandAndTempMaskImgActive(true);
					break;
				}
			case 109://市集
				{
					// 109 asks for a one-card choice only if the current actor has a score card;
					// otherwise the negated-code reply goes out at once. Codes not listed in the
					// switch change nothing.
					if (Dominion_Data.Instance().CheckPlayerHasScoreCard(Dominion_Data.Instance().NowActionUserid))
					{
						Dominion_Data.Instance().canSelectCardNum = 1;
						anim.transTempRoot.GetComponent<Dominion_TempController>().tempCardCount = 0;
						anim.handCtrl.generalHandCardStatus = HandCardStatus.QiPai;
						anim.handCtrl.HandCardStatus = HandCardStatus.QiPai;
						ChangeButtons(Buttons.QueRenXuanZe);
						ChangeHandAndTempMaskImgActive(true);
					}
					else
					{
						ChangeButtons();
						JsonData body = new JsonData();
						body["isattacked"] = 1;
						body["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
						body["cardcode"] = -109;
						NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
					}
					break;
				}
			case 117://嘉年华
				{
					ChangeButtons();
					JsonData body = new JsonData();
					body["isattacked"] = 1;
					body["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
					body["cardcode"] = -Dominion_Data.Instance().zhixingCardCode;
					NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
					break;
				}
			case 125:
				{
					ChangeButtons();
					JsonData body = new JsonData();
					body["isattacked"] = 1;
					body["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
					body["cardcode"] = -Dominion_Data.Instance().zhixingCardCode;
					NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
					break;
				}
		}
	}

	public void Send_BUYICHU()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		ChangeHandAndTempMaskImgActive(false);
		// Nothing is trashed: the picked cards go back to the hand and the card's effect ends with
		// only its code, as 123 sends with nothing chosen.
		ChangeButtons();
		// The message is sent only after every TempRoot card has been returned to the hand.
		anim.transTempRoot.GetComponent<Dominion_TempController>().PutAllTempCardBackToHand(() =>
		{
			handCtrl.HandCardStatus = HandCardStatus.OutTurn;
			NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode, null, null);
		});
	}

	/// <summary>
	/// Code 121, keep: the top (last) harbinger card's highlight is cleared, and the first card in
	/// libraryReadyCardList is drawn to the hand.
	/// </summary>
	public void Send_BAOLIU()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);

		if (Dominion_Data.Instance().zhixingCardCode == 121)
		{
			Transform tempObj = anim.transHarbingerRoot.GetChild(anim.transHarbingerRoot.childCount - 1);
			tempObj.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
			ChangeButtons();
			PlayerData player = Dominion_Data.Instance().GetPlayerDataWithUserid(Dominion_Data.Instance().NowActionUserid);
			int cardcode = Dominion_Data.Instance().libraryReadyCardList[0];
			CommonFunc.ShowMessage("保留一张" + Dominion_Func.GetCardName(cardcode));
			List<int> cardcodelist = new List<int>();
			cardcodelist.Add(cardcode);
			// tempObj is given to ChouPai as the animation source. It is unregistered and
			// destroyed right after this call, so the callback must not rely on it.
			anim.ChouPai(cardcodelist, () =>
			{
				if (anim.transHarbingerRoot.childCount <= 0)
				{
					anim.transHarbingerRoot.gameObject.SetActive(false);
				}
				Dominion_Data.Instance().libraryReadyCardList.Remove(cardcode);
				LibraryCard libraryCard = new LibraryCard {
					cardcode = cardcode,
					iskeep = 1
				};
				// Each kept card is logged with iskeep 1 and raises libraryKeepCardCount, which
				// decides when the reveal stops.
				++Dominion_Data.Instance().libraryKeepCardCount;
				Dominion_Data.Instance().libraryCardList.Add(libraryCard);
				anim.transReadyRoot.GetComponent<Dominion_ReadyController>().LibraryChangeReadyCardRoot(
					Dominion_Data.Instance().NowActionUserid,
					Dominion_Data.Instance().libraryReadyCardList.Count);
				
				int handcardCount = player.handCardList.Count;
				// Revealing stops once kept cards plus hand size reach 8: for example, 2 kept and
				// 6 in hand gives 8, so the remaining cards go to the discard area and
				// SendLibraryData(0) runs. Below 8, LibraryGetCard reveals the next card.
				if (Dominion_Data.Instance().libraryKeepCardCount + handcardCount >= 8)
				{
					anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().HideHarbingerCards(-1, () =>
					{
						anim.SendLibraryData(0);	
					},anim.transAbandonRoot);
				}
				else
				{
					anim.LibraryGetCard();	
				}
			},tempObj);
			anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().RemoveCardFromHarbinger(tempObj.gameObject);
			Destroy(tempObj.gameObject);
		}
	}

	/// <summary>
	/// Code 121, skip: the first ready card is logged with iskeep 0 and the next card is revealed
	/// at once, with no check against the limit of 8.
	/// </summary>
	public void Send_TIAOGUO()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (!Dominion_Data.Instance().isOpenInteraction) return;
		if (Dominion_Data.Instance().TimeoutFlag) return;
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) return;
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		if (Dominion_Data.Instance().zhixingCardCode == 121)
		{
			Transform tempObj = anim.transHarbingerRoot.GetChild(anim.transHarbingerRoot.childCount - 1);
			tempObj.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
			ChangeButtons();
			int cardcode = Dominion_Data.Instance().libraryReadyCardList[0];
			CommonFunc.ShowMessage("弃掉一张" + Dominion_Func.GetCardName(cardcode));
			Dominion_Data.Instance().libraryReadyCardList.Remove(cardcode);
			anim.transReadyRoot.GetComponent<Dominion_ReadyController>().LibraryChangeReadyCardRoot(
				Dominion_Data.Instance().NowActionUserid, 
				Dominion_Data.Instance().libraryReadyCardList.Count);
			LibraryCard libraryCard = new LibraryCard {
				cardcode = cardcode,
				iskeep = 0
			};
			Dominion_Data.Instance().libraryCardList.Add(libraryCard);
			anim.LibraryGetCard();
		}
	}

	//退回
	public void Send_TUIHUI()
	{
		//防止两根或多根手指点击
		if (Input.touchCount > 1)
		{
			// This handler only filters multi-touch and plays the click sound.
			return;
		}
		
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
	}


	#region 其他界面功能按钮

	/// <summary>
	/// Refreshes the counters and writes each seated member's score into Players/TextPlayer{index}.
	/// </summary>
	public void UI_RefreshPlayerData()
	{
		RefreshPlayerGameInfo();
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		RoomMemberData roomMemberData = null;
		for (int index = 0; index < roomMemberDataList.Count; ++index)
		{
			roomMemberData = roomMemberDataList[index];
			
			// The index returned by the lookup is only range-checked (0 to 4); the seat label uses
			// the loop index. The first member outside that range ends the loop.
			int roomMemberIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(roomMemberData.userid);
			if (roomMemberIndex >= 0 && roomMemberIndex <= 4)
			{
				Transform t = transform.Find(string.Format("Players/TextPlayer{0}", index));
				PlayerData tempPlayerData = Dominion_Data.Instance().GetPlayerDataWithUserid(roomMemberData.userid);
				if (tempPlayerData != null)
					t.Find("TextScore").GetComponent<Text>().text = "得分: " + tempPlayerData.pointNum;
				continue;
			}
			break;
		}
		// In AI mode seat 1 always shows the player with userid 0.
		if (Dominion_Data.runMode == Dominion_RunMode.AI)
		{
			Transform t = transform.Find(string.Format("Players/TextPlayer{0}", 1));
			PlayerData tempPlayerData = Dominion_Data.Instance().GetPlayerDataWithUserid(0);
			t.Find("TextScore").GetComponent<Text>().text = "得分: " + tempPlayerData.pointNum;
		}
	}

	/// <summary>
	/// Writes action, buy and gold counts from Dominion_Data; it does nothing when there is no
	/// "Infos" child.
	/// </summary>
	public void RefreshPlayerGameInfo()
	{
		Transform infoTrans = transform.Find("Infos");
		if (infoTrans == null) return;
		infoTrans.Find("actionnum").GetComponent<Text>().text = string.Format("行动力：{0}", Dominion_Data.Instance().actionNum.ToString());
		infoTrans.Find("buynum").GetComponent<Text>().text = string.Format("购买次数：{0}", Dominion_Data.Instance().buyNum.ToString());
		infoTrans.Find("goldnum").GetComponent<Text>().text = string.Format("金币数：{0}", Dominion_Data.Instance().goldNum.ToString());
	}

	/// <summary>
	/// Lights the highlight of the seat whose member matches userid and turns off the rest, with
	/// the same range rule as UI_RefreshPlayerData.
	/// </summary>
	public void ChangeTurn(int userid)
	{
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		RoomMemberData roomMemberData = null;
		for (int index = 0; index < roomMemberDataList.Count; ++index)
		{
			roomMemberData = roomMemberDataList[index];
			
			int roomMemberIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(roomMemberData.userid);
			if (roomMemberIndex >= 0 && roomMemberIndex <= 4)
			{
				transform.Find(string.Format("Players/ImagePlayer{0}/ImageHighLight", index)).gameObject.SetActive(roomMemberData.userid == userid);
				continue;
			}
			break;
		}
		if (Dominion_Data.runMode == Dominion_RunMode.AI)
		{
			transform.Find("Players/ImagePlayer1/ImageHighLight").gameObject.SetActive(userid == 0);
		}
	}

	/// <summary>
	/// Outside Watch mode a seat tap opens the gift panel. In Watch mode it picks the player to
	/// follow next turn: the chosen seat gets the "me" number sprite and the others the "other"
	/// one.
	/// </summary>
	public void WatchChangePlayer(int index)
	{
		if (Dominion_Data.runMode != Dominion_RunMode.Watch)
		{
			ShowGiftPanel(index);
			return;
		}
		List<RoomMemberData> roomMemberDatas = NetManager.Instance().userData.roomMemberDataList;
		if (index >= roomMemberDatas.Count) return;
		RoomMemberData roomMemberData = roomMemberDatas[index];
		// Choosing the player already queued is ignored, so a repeat tap gives no sound or
		// message.
		if (Dominion_Data.Instance().nextwatchUserid == roomMemberData.userid) return;
		if (transform.Find("Players") == null) return;
		for (int i = 0; i < roomMemberDatas.Count; ++i)
		{
			RoomMemberData tempData = roomMemberDatas[i];
			Transform numTrans = transform.Find($"Players/ImagePlayer{i}/ImageNum");
			Dominion_GameProcedure mgr = transform.root.GetComponent<Dominion_GameProcedure>();
			if (mgr == null) break;
			if (i == index)
			{
				numTrans.GetComponent<Image>().sprite = mgr.sprSeatNumImgMe;
			}
			else
			{
				numTrans.GetComponent<Image>().sprite = mgr.sprSeatNumImgOther;
			}
		}
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		CommonFunc.ShowMessage("已选择" + roomMemberData.nickName + "的视角，下回合自动切换");
		// Only the queued id is stored; the switch itself happens elsewhere on the next turn.
		Dominion_Data.Instance().nextwatchUserid = roomMemberData.userid;
	}

	public void AvatarClick(int index)
	{
		Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
		ShowGiftPanel(index);
	}

	/// <summary>
	/// Opens the gift dialog for the member in seat index; it does nothing in replay or AI mode or
	/// for an index beyond the member list.
	/// </summary>
	private void ShowGiftPanel(int index)
	{
		if (Dominion_Data.runMode == Dominion_RunMode.PlayVideo || Dominion_Data.runMode == Dominion_RunMode.AI)
		{
			return;
		}
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		if (index >= roomMemberDataList.Count) return;
		RoomMemberData roomMemberData = roomMemberDataList[index];
		
		if (Dominion_Data.runMode == Dominion_RunMode.AI && roomMemberData.userid == 0)
		{
			CommonFunc.ShowMessage("对不起，机器人拒绝接受任何礼物。", 0f);
			return;
		}
		
		CommonFunc.ShowGiftDlg("/Canvas", roomMemberData.userid);
	}

	public void OnClick_Chat()
	{
		CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
	}

	/// <summary>
	/// Plays the gift flight from the gift button last clicked in the dialog to the target's seat
	/// label; it stops if the dialog is gone or the target is not seated.
	/// </summary>
	public void StartDominionSendGiftAnim(ReceiveGiftData receiveGiftData)
	{
		GameObject giftImgGo = GameObject.Find("ImageGift");
		if (giftImgGo == null) return;
		GiftDlg giftScript = giftImgGo.GetComponent<GiftDlg>();
		Transform giftBtnTrans = giftImgGo.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftScript.btn_click_index + "/Button" + giftScript.btn_click_index).transform;
		
		int playerIndex = Dominion_Data.GetPlayerIndex(receiveGiftData.targetuserid);
		if (playerIndex == -1) return;
		Transform t = transform.Find("Players");
		GiftAnimUtil.Instance().PlaySendGiftAnim(giftBtnTrans.position, t.Find(string.Format("TextPlayer{0}", playerIndex)).position, receiveGiftData.giftid);
	}

	public void PlayDominionGiftAnim(ReceiveGiftData receiveGiftData)
	{
		int toPlayerIndex = Dominion_Data.GetPlayerIndex(receiveGiftData.targetuserid);
		if (toPlayerIndex == -1) return;
		int fromPlayerIndex = Dominion_Data.GetPlayerIndex(receiveGiftData.userid);
		Transform t = transform.Find("Players");
		// A sender with no seat, such as a spectator, is drawn from the screen's top-right corner.
		Vector3 fromObjPos = (fromPlayerIndex == -1) ? new Vector3(Screen.width, Screen.height, 0) : t.Find(string.Format("TextPlayer{0}", fromPlayerIndex)).position;
		GiftAnimUtil.Instance().PlayReceiveGiftAnim(fromObjPos, t.Find(string.Format("TextPlayer{0}", toPlayerIndex)).position, receiveGiftData.giftid);
	}

	/// <summary>
	/// The mask is toggled only when its state differs, and a missing mask is tolerated.
	/// </summary>
	public void ChangeHandAndTempMaskImgActive(bool isactive)
	{
		Transform maskTrans = transform.Find("HandAndTempMaskImg");
		if (maskTrans == null) return;
		if (isactive != maskTrans.gameObject.activeSelf)
		{
			maskTrans.gameObject.SetActive(isactive);
		}
	}

	/// <summary>
	/// Stops the countdown on every player's seat, finding each seat by the player's index.
	/// </summary>
	public void ClearAllCountDown()
	{
		foreach (PlayerData playerData in Dominion_Data.Instance().allPlayerData)
		{
			int playerIndex = Dominion_Data.GetPlayerIndex(playerData.userid);
			transform.Find(string.Format("Players/ImagePlayer{0}", playerIndex)).GetComponent<Dominion_PlayerController>().StopCountDown();
		}
	}

	#endregion
}
