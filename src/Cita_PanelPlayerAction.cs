/*
 * Runs the player's action bar during their turn, switching between three sub-panels: main
 * actions, a card reset view and a discard-card view. The main buttons open the coin-or-card
 * panel, check and send a build request for the first selected hand card, or end the turn. Reset
 * and discard send use-skill messages with the selected cards and then return to the main view.
 * Three cached flags mirror the main buttons' interactable state: the Set methods update both,
 * SavaMainButtonStatus copies the buttons into the flags, and returning to the main view applies
 * the flags again. In tutorial runs the main buttons only advance the guide step.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelPlayerAction : MonoBehaviour
{
	[SerializeField]
	GameObject objectActionMain;
	[SerializeField]
	GameObject objectActionReset;
	[SerializeField]
	GameObject objectActionAbandonCard;

	public Button btnCoinOrCard;
	public Button btnBuildCard;
	public Button btnActionStop;

	/// <summary>
	/// These defaults match RestMainButtonStatus: select and build enabled, stop disabled.
	/// </summary>
	bool interactable_select = true;
	bool interactable_build = true;
	bool interactable_stop = false;

	public void Show()
	{
		// This resets only the cached flags; the buttons take those values the next time
		// UpdateButtonClickStatus runs.
		RestMainButtonStatus();
		Show(0);
	}

	public void Show(int playerActionType)
	{
		objectActionMain.SetActive(false);
		objectActionReset.SetActive(false);
		objectActionAbandonCard.SetActive(false);
		// Type 2 or any unlisted value leaves all three sub-panels hidden while the panel itself
		// becomes visible.
		switch (playerActionType)
		{
			case 0:
				objectActionMain.SetActive(true);
				break;
			case 1:
				objectActionReset.SetActive(true);
				break;
			case 3: //丢弃一张卡
				objectActionAbandonCard.SetActive(true);
				break;
		}
		gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}

	/**
     * 建造卡牌
     */
	public void OnClickedSelectCoinOrCard()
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
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

		Cita_Game.Instance().panelSelectCoinOrCardAction.Show();
	}

	public void OnClickedBuild()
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
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

		// Only the first selected card id is built, even if several are selected.
		var cardData = Cita_Game.Instance().panelPlayerList[0].GetSelectedCardid();

		if (cardData != null && cardData.Count > 0)
		{
			Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(NetManager.Instance().userData.userid);
			Cita_CardData data = Cita_CardHelper.Instance().GetCardDataByID(cardData[0]);

			// 是否是重复建造
			if (playerData.buildCards.Contains(cardData[0]) && !playerData.buildCards.Contains(27))
			{
				CommonFunc.ShowMessage("您不能建造相同的建筑！");
				return;
			}
			// A type 4 card costs one coin less when card 23 is built; for example, a cost of 5
			// passes with 4 coins.
			if(data.type == 4 && playerData.buildCards.Contains(23))
			{
                if (playerData != null && playerData.coin >= ( (int)(data.cost) - 1) )
				{
                    Cita_Game_SendMessage.Instance().SendPlayerActionBuildCard(cardData[0]);
                }
				else
				{
                    CommonFunc.ShowMessage("金币不足，无法建造！");
                }
			}
            else if (playerData != null && playerData.coin >= data.cost)
            {
                Cita_Game_SendMessage.Instance().SendPlayerActionBuildCard(cardData[0]);
            }
            else
            {
                CommonFunc.ShowMessage("金币不足，无法建造！");
            }
        }
		else
		{
			CommonFunc.ShowMessage("请选择需要建造的卡牌！");
		}
	}

	public void OnClickedActionComplete()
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
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_round_end");

		// The turn-complete message carries the heroid of the player returned by GetCurrentUserid.
		int useri = Cita_Game.Instance().GetCurrentUserid();

		Cita_Game_SendMessage.Instance().SendPlayerActionComplete(Cita_Game.Instance().GetPlayerDataByUserid(useri).heroid);


        Dismiss();
	}

	public void OnClickedActionAbandonCard()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

		// Discard sends skill 101 with the cards in abandonCards, while reset sends skill 2 with
		// them in cards.
		var cardData = Cita_Game.Instance().panelPlayerList[0].GetSelectedCardid();
		if (cardData == null || cardData.Count == 0)
		{
			CommonFunc.ShowMessage("请选择需要重置的卡牌");
			return;
		}

		var skillData = new Cita_SkillData(101);
		skillData.abandonCards = cardData;
		Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);

		// Going back through OnClickedResetCancel checks the run mode again and plays a second
		// click sound.
		OnClickedResetCancel();
	}

	public void OnClickedResetCancel()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		objectActionMain.SetActive(true);
		objectActionReset.SetActive(false);
		objectActionAbandonCard.SetActive(false);

		// Applies the cached flags so the main buttons regain the state stored before the
		// sub-panel opened.
		UpdateButtonClickStatus();

		// Puts hand-card selection back into build mode for the main view.
		Cita_Game.Instance().panelPlayerList[0].SetHandCardSelectedType(Cita_HandCardSelectedType.Type_Build);
	}

	public void OnClickedResetConfirm()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		var cardData = Cita_Game.Instance().panelPlayerList[0].GetSelectedCardid();
		if (cardData == null || cardData.Count == 0)
		{
			CommonFunc.ShowMessage("请选择需要重置的卡牌");
			return;
		}

		var skillData = new Cita_SkillData(2);
		skillData.cards = cardData;
		Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);
		OnClickedResetCancel();
	}

	/**
	* 左侧动作面板上的按钮点击状态
	* */
	public void SetBtnCoinOrCardClickEnable(bool isEnable)
	{
		interactable_select = isEnable;
		btnCoinOrCard.interactable = isEnable;
	}
	public void SetBtnActionStopClickEnable(bool isEnable)
	{
		interactable_stop = isEnable;
		btnActionStop.interactable = isEnable;
	}

	public void SetBtnBuildCardClickEnable(bool isEnable)
	{
		interactable_build = isEnable;
		btnBuildCard.interactable = isEnable;
	}

	void UpdateButtonClickStatus()
	{
		btnCoinOrCard.interactable = interactable_select;
		btnBuildCard.interactable = interactable_build;
		btnActionStop.interactable = interactable_stop;
	}

	/// <summary>
	/// Copies the current button states into the cached flags, so a later return to the main view
	/// brings them back.
	/// </summary>
	public void SavaMainButtonStatus()
	{
		interactable_stop = btnActionStop.interactable;
		interactable_build = btnBuildCard.interactable;
		interactable_select = btnCoinOrCard.interactable;
	}

	void RestMainButtonStatus()
	{
		interactable_stop = false;
		interactable_build = true;
		interactable_select = true;
	}
}
