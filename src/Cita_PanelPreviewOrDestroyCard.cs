/*
 * Shows a row of card images, either as a read-only preview of built cards or as a picker for
 * destroying one of a given player's cards. ShowDestroyCards stores the card list and the owner's
 * id, Click_Card toggles a flag on one card and records its id, and Confirm_DestroyCard checks the
 * choice and the current player's coins before sending a destroy skill message. A pointer press on
 * the panel closes it in online, single and watch modes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cita_PanelPreviewOrDestroyCard : MonoBehaviour, IPointerDownHandler
{
	/// <summary>
	/// Only ShowDestroyCards fills this list; a preview leaves it as it was, and Click_Card checks
	/// indices against it.
	/// </summary>
	private List<int> cardNos = new List<int>();

	public GameObject[] gameObjectCards;
	public GameObject textTitle;
	public GameObject btnDestroy;
	public GameObject btnCancle;

	void ShowCardView(List<int> cardNos)
	{
		foreach (var go in gameObjectCards)
		{
			go.SetActive(false);
		}
		// Stops at the smaller of the two counts, so cards beyond the slot count are not shown.
		for (int i = 0; i < cardNos.Count && i < gameObjectCards.Length; i++)
		{
			gameObjectCards[i].SetActive(true);
			gameObjectCards[i].transform.Find("Image").GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cardNos[i]);
			gameObjectCards[i].transform.Find("flag").GetComponent<Image>().gameObject.SetActive(false);
		}
		gameObject.SetActive(true);
	}

	public void ShowPreviewBuildedCards(List<int> cardNos)
	{
		// A null or empty list returns without showing the panel.
		if (cardNos == null || cardNos.Count <= 0)
		{
			return;
		}

		textTitle.SetActive(false);
		btnDestroy.SetActive(false);
		btnCancle.SetActive(false);

		ShowCardView(cardNos);
	}

	/// <summary>
	/// select_cardid is -1 while no card is chosen.
	/// </summary>
	int select_cardid = -1;
	int userid = -1;
	public void ShowDestroyCards(List<int> cardNos, int userid)
	{
		// The owner id is stored before the empty check, so even an empty list updates the target.
		this.userid = userid;
		if (cardNos == null || cardNos.Count <= 0)
		{
			return;
		}

		textTitle.SetActive(true);
		btnDestroy.SetActive(true);
		btnCancle.SetActive(true);

		this.cardNos.Clear();
		this.cardNos.AddRange(cardNos);
		select_cardid = -1;

		ShowCardView(cardNos);
	}
	public void Click_Card(int index)
	{
		// In the tutorial only card 0 reacts: it gets the flag and advances the guide, but no card
		// id is recorded.
		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial) && index == 0)
		{
			Cita_GameGuide.Instance().OnStepFinish();
			gameObjectCards[0].transform.Find("flag").GetComponent<Image>().gameObject.SetActive(true);
			return;
		}

		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");

		if (index < 0 || index >= cardNos.Count)
		{
			return;
		}

		for (int i = 0; i < gameObjectCards.Length; i++)
		{
			var go = gameObjectCards[i].transform.Find("flag").GetComponent<Image>().gameObject;
			if (i == index)
			{
				// Clicking the already flagged card clears the flag and the selection, and every
				// other card's flag is cleared.
				if (go.activeInHierarchy)
				{
					go.SetActive(false);
					select_cardid = -1;
				}
				else
				{
					go.SetActive(true);
					select_cardid = cardNos[index];
				}
			}
			else
			{
				go.SetActive(false);
			}
		}
	}

	public void Confirm_DestroyCard()
	{

		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
		{
			Cita_GameGuide.Instance().OnStepFinish();
			return;
		}

		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");

		if (select_cardid <= -1)
		{
			CommonFunc.ShowMessage("请选择需要摧毁的卡牌");
			return;
		}

		if (select_cardid == 19)//严禁摧毁城墙
		{
			CommonFunc.ShowMessage("不能摧毁城墙，请重新选择！");
			return;
		}

		var cardData = Cita_CardHelper.Instance().GetCardDataByID(select_cardid);

		int curruseid = Cita_Game.Instance().GetCurrentUserid();//当前摧毁者

		// Destroying costs one coin less than the card's cost; for example, a cost of 3 needs 2
		// coins.
		int needcoin = cardData.cost - 1;//需要金币

		// The coin check uses the current player's data, not the card owner's.
		if (Cita_Game.Instance().GetPlayerDataByUserid(curruseid) == null)
		{
			return;
		}
		if (Cita_Game.Instance().GetPlayerDataByUserid(curruseid).coin < needcoin)//金币不足
		{
			CommonFunc.ShowMessage("金币不足，无法摧毁！请重新选择！");
			return;
		}
		var skillData = new Cita_SkillData(13);
		skillData.targetUserid = userid;
		skillData.destroyCardid = select_cardid;
		Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);

		// After sending, the player-panel highlight is cleared and this panel closes.
		Cita_Game.Instance().SetPanelPlayerHight(false, Cita_ClickPanelType.None);
		Dismiss();
	}


	public void Cancle_Destroy()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
		Dismiss();
		Cita_Game.Instance().SetPanelPlayerHight(false, Cita_ClickPanelType.None);
		// Cancel also removes the selected flag from the target player's panel, found by the
		// stored userid.
		Cita_Game.Instance().GetPanelPlayerByUserid(userid).DismissSelectedFlag();
	}

	/// <summary>
	/// Fires for any press that reaches this object, closing the panel without sending anything.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single, RunMode.Watch))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
		Dismiss();
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}
}
