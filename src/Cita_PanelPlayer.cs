/*
 * Drives one player's seat panel from a Cita_PlayerData: name, card count, coins, score, hero
 * portrait, skill buttons, built cards and status badges. Init stores the data and resets the
 * flags, and the Update methods then redraw parts of the panel as the game state changes. They
 * compare the panel's userid with the master userid from the Cita_Game singleton to tell whether
 * the panel belongs to the local player. For that player the panel shows the real hand and
 * clickable built-card slots; for other players it shows counts, card faces and a hero that stays
 * unshown until revealed. A click on the panel is routed by clickPanelType, which
 * SetPanelClickEnabale sets, into a skill message or the destroy-card view.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelPlayer : MonoBehaviour
{
	[SerializeField]
	public Image imageHero;

	[SerializeField]
	private Text textPlayerName;

	[SerializeField]
	private Text textCardNum;

	[SerializeField]
	private Text textCoinNum;

	[SerializeField]
	private Text textScoreNum;

	[SerializeField]
	private GameObject crown;

	public Image imageSkin;

	[SerializeField]
	private GameObject bgActionFlag;

	[SerializeField]
	private GameObject bgSelectedFlag;

	[SerializeField]
	private Button btnClickPanel;

	[SerializeField]
	private Image imageSpeakStatus;

	[SerializeField]
	private GameObject offLine;

	[SerializeField]
	private GameObject objectVip;

	[SerializeField]
	private GameObject heroSkill1Hint;

	[SerializeField]
	private GameObject heroSkill2Hint;

	/// <summary>
	/// Set by SetPanelClickEnabale and read by OnClickedPanelPlayer to decide what a click on this
	/// panel does. With None, the switch there matches no case, so the click only plays its sound.
	/// </summary>
	private Cita_ClickPanelType clickPanelType = Cita_ClickPanelType.None;

	/// <summary>
	/// Looked up in Init only for the panel named PanelPlayer0 and left null on other panels. The
	/// skill routines below check for null and skip their work in that case.
	/// </summary>
	private Cita_ButtonHeroSkill heroSkill_1;

	private Cita_ButtonHeroSkill heroSkill_2;

	/// <summary>
	/// Assigned by Init. The Update methods read it directly, so Init must run before any of them.
	/// </summary>
	public Cita_PlayerData playerData;

	public void Init(Cita_PlayerData playerData)
	{
		this.playerData = playerData;
		// The skill buttons exist only on the seat with this object name, so they are fetched only
		// here.
		if (base.transform.name.Equals("PanelPlayer0"))
		{
			heroSkill_1 = base.transform.Find("Content/Hero/Skill1").GetComponent<Cita_ButtonHeroSkill>();
			heroSkill_2 = base.transform.Find("Content/Hero/Skill2").GetComponent<Cita_ButtonHeroSkill>();
		}
		UpdatePlayerInfo();
		crown.SetActive(value: false);
		SetSkillClickEnable(clickEnable: false);
		clickPanelType = Cita_ClickPanelType.None;
		// SetSkillClickEnable above may have activated the buttons according to the skill count.
		// These lines run after it, so the panel starts with both skills and their hints hidden.
		if (heroSkill_1 != null)
		{
			heroSkill_1.gameObject.SetActive(value: false);
			heroSkill1Hint.SetActive(value: false);
		}
		if (heroSkill_2 != null)
		{
			heroSkill_2.gameObject.SetActive(value: false);
			heroSkill2Hint.SetActive(value: false);
		}
		if (bgActionFlag != null)
		{
			bgActionFlag.SetActive(value: false);
		}
		if (bgSelectedFlag != null)
		{
			bgSelectedFlag.SetActive(value: false);
		}
		// Only the first skin URL is loaded, asynchronously, through the AsyncImageDownload
		// component on this object. With a null or empty list, the skin image keeps whatever it
		// showed before.
		if (playerData.skinUrlList != null && playerData.skinUrlList.Count > 0)
		{
			GetComponent<AsyncImageDownload>().SetAsyncImage(playerData.skinUrlList[0], imageSkin);
		}
		objectVip.SetActive(playerData.isvip);
	}

	/// <summary>
	/// Within this class it is called only for the local player's panel. Panels without a
	/// Content/Cards child are left unchanged.
	/// </summary>
	public void UpdateMasterPlayerHandCards(List<int> cards)
	{
		Transform transform = base.transform.Find("Content/Cards");
		if (transform != null)
		{
			transform.GetComponent<Cita_UpdateSelfHandCard>().Refresh_HandCardView(cards);
		}
	}

	/// <summary>
	/// Other players' panels show only the number of cards. The local player's panel also redraws
	/// the face-up hand.
	/// </summary>
	public void UpdatePlayerHandCards()
	{
		if (textCardNum != null)
		{
			textCardNum.text = Convert.ToString(playerData.cards.Count);
		}
		if (playerData.userid == Cita_Game.Instance().GetMasterUserid())
		{
			UpdateMasterPlayerHandCards(playerData.cards);
		}
	}

	/// <summary>
	/// Fills the fixed child slots under Content/BuildCards in order from cards. The number of
	/// slots, not cards.Count, bounds each loop, so ids beyond the last slot are not shown. For
	/// example, with 8 slots and 3 cards, another player's panel shows slots 0-2 and hides 3-7. The
	/// local player's panel shows all 8, and 5 of them carry the empty background.
	/// </summary>
	public void UpdateBuildCards(List<int> cards)
	{
		Transform transform = base.transform.Find("Content/BuildCards");
		if (transform == null)
		{
			return;
		}
		// For other players, slots only display card faces, and unused slots are hidden.
		if (playerData.userid != Cita_Game.Instance().GetMasterUserid())
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				if (i < cards.Count)
				{
					transform.GetChild(i).GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cards[i]);
					transform.GetChild(i).gameObject.SetActive(value: true);
				}
				else
				{
					transform.GetChild(i).gameObject.SetActive(value: false);
				}
			}
			return;
		}
		// Each slot receives OnPointerUp(null) before any id is replaced below, so that handler
		// still sees the old card id.
		for (int j = 0; j < transform.childCount; j++)
		{
			transform.GetChild(j).GetComponent<Cita_BuildCardClick>().OnPointerUp(null);
		}
		for (int k = 0; k < transform.childCount; k++)
		{
			if (k < cards.Count)
			{
				transform.GetChild(k).GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cards[k]);
				transform.GetChild(k).GetComponent<Cita_BuildCardClick>().UpdateBuildedCardId(cards[k]);
			}
			else
			{
				transform.GetChild(k).GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetBgBuildCardSelf();
				transform.GetChild(k).GetComponent<Cita_BuildCardClick>().UpdateBuildedCardId(-1);
			}
			transform.GetChild(k).gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Unassigned text fields are skipped. A heroid of 0 hides both skill buttons and hints, but
	/// this method never shows them; SetSkillClickEnable does that. The method ends by redrawing
	/// the hand (local player only) and the built cards.
	/// </summary>
	public void UpdatePlayerInfo()
	{
		if (textPlayerName != null)
		{
			textPlayerName.text = playerData.nickName;
		}
		if (textCardNum != null)
		{
			textCardNum.text = Convert.ToString(playerData.cards.Count);
		}
		if (textCoinNum != null)
		{
			textCoinNum.text = Convert.ToString(playerData.coin);
		}
		if (textScoreNum != null)
		{
			textScoreNum.text = Convert.ToString(playerData.score);
		}
		if (playerData.heroid == 0)
		{
			if (heroSkill_1 != null)
			{
				heroSkill_1.gameObject.SetActive(value: false);
				heroSkill1Hint.SetActive(value: false);
			}
			if (heroSkill_2 != null)
			{
				heroSkill_2.gameObject.SetActive(value: false);
				heroSkill2Hint.SetActive(value: false);
			}
		}
		if (playerData.userid == Cita_Game.Instance().GetMasterUserid())
		{
			UpdateMasterPlayerHandCards(playerData.cards);
		}
		UpdateBuildCards(playerData.buildCards);
	}

	/// <summary>
	/// For the local player, a nonzero heroid shows that hero's sprite, and the portrait can always
	/// be enlarged. For other players, a revealed hero shows its sprite. An assigned but unrevealed
	/// hero shows the sprite for id 0 and cannot be enlarged. A heroid of 0 hides the portrait in
	/// both cases.
	/// </summary>
	public void UpdateHeroRole()
	{
		if (playerData == null)
		{
			return;
		}
		if (playerData.userid == Cita_Game.Instance().GetMasterUserid())
		{
			if (playerData.heroid == 0)
			{
				imageHero.gameObject.SetActive(value: false);
			}
			else
			{
				imageHero.gameObject.SetActive(value: true);
				imageHero.sprite = Cita_SpriteManager.Instance().GetHeroSprite(playerData.heroid);
			}
			imageHero.transform.GetComponent<Cita_PreviewHero>().clickeEnlarge = true;
		}
		else
		{
			if (playerData.isHeroAppear)
			{
				imageHero.gameObject.SetActive(value: true);
				imageHero.sprite = Cita_SpriteManager.Instance().GetHeroSprite(playerData.heroid);
			}
			else if (playerData.heroid == 0)
			{
				imageHero.gameObject.SetActive(value: false);
			}
			else
			{
				imageHero.gameObject.SetActive(value: true);
				imageHero.sprite = Cita_SpriteManager.Instance().GetHeroSprite(0);
			}
			imageHero.transform.GetComponent<Cita_PreviewHero>().clickeEnlarge = playerData.isHeroAppear;
		}
		// Both buttons are disabled first. Then skillKeys[0] feeds button 1 and skillKeys[1] feeds
		// button 2, and any further keys are ignored. Turning the buttons back on is left to
		// SetSkillClickEnable.
		if (!(heroSkill_1 == null) && !(heroSkill_2 == null) && playerData.skill.Count > 0)
		{
			heroSkill_1.transform.GetComponent<Button>().interactable = false;
			heroSkill_2.transform.GetComponent<Button>().interactable = false;
			for (int i = 0; i < playerData.skillKeys.Count; i++)
			{
				if (i == 0)
				{
					heroSkill_1.UpdateHeroSkill(playerData.skillKeys[i]);
				}
				if (i == 1)
				{
					heroSkill_2.UpdateHeroSkill(playerData.skillKeys[i]);
				}
			}
		}
	}

	public void UpdateCrown(bool isShow)
	{
		crown.SetActive(isShow);
	}

	public void Show()
	{
		base.gameObject.SetActive(value: true);
	}

	public void Dismiss()
	{
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Opens the preview panel found under the scene's Canvas with this player's built cards.
	/// Nothing happens when no cards are built or when the mode is not online, single or watch.
	/// </summary>
	public void Click_PreviewCard()
	{
		if (playerData == null || playerData.buildCards.Count <= 0 || !Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single, RunMode.Watch))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		Transform transform = GameObject.Find("Canvas").transform;
		if (transform != null)
		{
			transform.Find("PanelPreviewOrDestroyCard").GetComponent<Cita_PanelPreviewOrDestroyCard>().ShowPreviewBuildedCards(playerData.buildCards);
		}
	}

	public List<int> GetSelectedCardid()
	{
		List<int> list = new List<int>();
		Transform transform = base.transform.Find("Content/Cards").transform;
		if (transform != null)
		{
			list.AddRange(transform.GetComponent<Cita_UpdateSelfHandCard>().GetSelectedIds());
		}
		return list;
	}

	/// <summary>
	/// In tutorial mode, a click on PanelPlayer2 only advances the guide. Otherwise, in online or
	/// single mode, clickPanelType chooses the action. The exchange type marks this panel and sends
	/// a skill with id 3 aimed at this player. The destroy type opens the destroy view, but only if
	/// Cita_Game allows this player to be targeted and the player has buildings; otherwise a
	/// message is shown.
	/// </summary>
	public void OnClickedPanelPlayer()
	{
		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial) && base.transform.name.Equals("PanelPlayer2"))
		{
			Cita_GameGuide.Instance().OnStepFinish();
		}
		else
		{
			if (bgSelectedFlag == null || !Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
			{
				return;
			}
			Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
			switch (clickPanelType)
			{
			case Cita_ClickPanelType.Type_ExchangeCards:
			{
				bgSelectedFlag.SetActive(value: true);
				Cita_SkillData cita_SkillData = new Cita_SkillData(3);
				cita_SkillData.targetUserid = playerData.userid;
				Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(cita_SkillData);
				break;
			}
			case Cita_ClickPanelType.Type_DestroyCard:
				if (!Cita_Game.Instance().IsDestroyCardByUserid(playerData.userid))
				{
					CommonFunc.ShowMessage("此玩家不能被拆！");
				}
				else if (playerData.buildCards == null || playerData.buildCards.Count <= 0)
				{
					CommonFunc.ShowMessage("此玩家暂无可拆建筑！");
				}
				else
				{
					Cita_Game.Instance().panelPreviewOrDestroyCard.ShowDestroyCards(playerData.buildCards, playerData.userid);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Runs the same checks as the destroy case above, but it always targets the local player's own
	/// data, whichever panel it is called on.
	/// </summary>
	public void OnDestroyCardBySelf()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_PlayerData playerDataByUserid = Cita_Game.Instance().GetPlayerDataByUserid(Cita_Game.Instance().GetMasterUserid());
		if (playerDataByUserid == null)
		{
			return;
		}
		if (!Cita_Game.Instance().IsDestroyCardByUserid(playerDataByUserid.userid))
		{
			CommonFunc.ShowMessage("您不能被拆！");
		}
		else if (playerDataByUserid.buildCards == null || playerDataByUserid.buildCards.Count <= 0)
		{
			CommonFunc.ShowMessage("您暂无可拆建筑！");
		}
		else
		{
			Cita_Game.Instance().panelPreviewOrDestroyCard.ShowDestroyCards(playerDataByUserid.buildCards, playerDataByUserid.userid);
		}
	}

	/// <summary>
	/// Button visibility follows the skill count: 1 shows only the first button, 2 shows both, and
	/// any other count leaves visibility unchanged. When enabling, each button and its hint are
	/// made active only if the skill dictionary entry, keyed by the matching skillKeys value as a
	/// string, is false. For example, skillKeys [5] with skill["5"] = true leaves button 1 disabled
	/// and its hint hidden.
	/// </summary>
	public void SetSkillClickEnable(bool clickEnable)
	{
		if (heroSkill_1 == null || heroSkill_2 == null)
		{
			return;
		}
		if (playerData.skill.Count == 1)
		{
			heroSkill_1.gameObject.SetActive(value: true);
			heroSkill_2.gameObject.SetActive(value: false);
		}
		else if (playerData.skill.Count == 2)
		{
			heroSkill_1.gameObject.SetActive(value: true);
			heroSkill_2.gameObject.SetActive(value: true);
		}
		if (!clickEnable)
		{
			heroSkill_1.transform.GetComponent<Button>().interactable = false;
			heroSkill1Hint.SetActive(value: false);
			heroSkill_2.transform.GetComponent<Button>().interactable = false;
			heroSkill2Hint.gameObject.SetActive(value: false);
		}
		else
		{
			if (playerData == null)
			{
				return;
			}
			for (int i = 0; i < playerData.skillKeys.Count; i++)
			{
				if (i == 0)
				{
					heroSkill_1.transform.GetComponent<Button>().interactable = !playerData.skill[playerData.skillKeys[i].ToString()];
					heroSkill1Hint.SetActive(!playerData.skill[playerData.skillKeys[i].ToString()]);
				}
				if (i == 1)
				{
					heroSkill_2.transform.GetComponent<Button>().interactable = !playerData.skill[playerData.skillKeys[i].ToString()];
					heroSkill2Hint.SetActive(!playerData.skill[playerData.skillKeys[i].ToString()]);
				}
			}
		}
	}

	/// <summary>
	/// The action marker is shown only when this panel's userid matches Cita_Game's current userid;
	/// otherwise it is turned off.
	/// </summary>
	public void ShowActionFlag()
	{
		if (bgActionFlag != null)
		{
			bgActionFlag.SetActive(Cita_Game.Instance().GetCurrentUserid() == playerData.userid);
		}
	}

	/// <summary>
	/// Also hides the click overlay and resets clickPanelType to None.
	/// </summary>
	public void DismissSelectedFlag()
	{
		if (bgSelectedFlag != null)
		{
			bgSelectedFlag.SetActive(value: false);
		}
		SetPanelClickEnabale(isEanble: false, Cita_ClickPanelType.None);
	}

	public void SetHandCardSelectedType(Cita_HandCardSelectedType selectedType)
	{
		Transform transform = base.transform.Find("Content/Cards").transform;
		if (transform != null)
		{
			transform.GetComponent<Cita_UpdateSelfHandCard>().SetSelectedStatus(selectedType);
		}
	}

	/// <summary>
	/// clickPanelType is stored only when the overlay button is assigned. A panel without the
	/// button therefore keeps its previous type.
	/// </summary>
	public void SetPanelClickEnabale(bool isEanble, Cita_ClickPanelType clickPanelType)
	{
		if (btnClickPanel != null)
		{
			btnClickPanel.gameObject.SetActive(isEanble);
			this.clickPanelType = clickPanelType;
		}
	}

	public void UpdateSpeakStatus(bool status)
	{
		if (imageSpeakStatus != null)
		{
			imageSpeakStatus.gameObject.SetActive(status);
		}
	}

	/// <summary>
	/// Reports the speak icon's own active flag, not whether it is visible in the hierarchy.
	/// Returns false when no icon is assigned.
	/// </summary>
	public bool IsSpeaking()
	{
		if (imageSpeakStatus != null)
		{
			return imageSpeakStatus.gameObject.activeSelf;
		}
		return false;
	}

	public void UpdatePlayerOfflineStatus(bool isOffline)
	{
		offLine.SetActive(isOffline);
	}

	/// <summary>
	/// The gift dialog opens only in online or watch mode and only for a non-negative userid.
	/// </summary>
	public void Clicked_Skin()
	{
		if (Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Watch) && playerData.userid >= 0)
		{
			CommonFunc.ShowGiftDlg("/Canvas", playerData.userid);
		}
	}
}
