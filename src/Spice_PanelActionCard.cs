/*
 * Shows a confirmation panel for one card action (taking a trader card, discarding one, or taking
 * a score card), then turns the player's confirmation into an action message. Show records the
 * action type, card id and slot index, picks which title to show and renders the card. OnClickOk
 * later reads that same state to build and send the action, and Dismiss hides the panel and clears
 * the stored table card data. For a discarded transform card, Show works out how many times the
 * player can afford it, and OnClickRepeat cycles the chosen count that OnClickOk sends.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spice_PanelActionCard : MonoBehaviour
{
	public GameObject objectTitleDiscard;
	public GameObject objectTitlePickScore;
	public GameObject objectTitlePickTraderProduce;
	public GameObject objectTitlePickTraderTransform;
	public GameObject objectTitlePickTraderUpgrade;

	public GameObject objectTraderCardRepeat;
	public GameObject objectButtonRepeat;

	public Spice_TableTraderCard traderCard;
	public Spice_TableScoreCard scoreCard;

	/// <summary>
	/// Holds one of the three TYPE_ constants below; Show sets it, and both UpdateCard and
	/// OnClickOk branch on it.
	/// </summary>
	private int actionType;
	public const int TYPE_PICK_TRADER_CARD = 1;
	public const int TYPE_DISCARD_TRADER_CARD = 2;
	public const int TYPE_PICK_SCORE_CARD = 3;

	private int cardid;
	private int placeIndex;

	private Spice_TableTraderCardData tableTraderCardData;

	/// <summary>
	/// Chosen repeat count for a discarded transform card, kept between 1 and totalTransformTimes
	/// by OnClickRepeat.
	/// </summary>
	private int currentTransformTimes = 0;
	private int totalTransformTimes = 0;

	public void Show(int actionType, Spice_TableTraderCardData tableTraderCardData, int placeIndex)
	{
		// Stored before delegating so the other overload finds it non-null and keeps this instance
		// instead of building one from the id.
		this.tableTraderCardData = tableTraderCardData;
		Show(actionType, tableTraderCardData.ID, placeIndex);
	}

	public void Show(int actionType, int cardid, int placeIndex)
	{
		this.cardid = cardid;
		this.actionType = actionType;
		this.placeIndex = placeIndex;

		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);
		// Dismiss nulls this field, so a Show by id alone after a Dismiss builds fresh data from
		// the card id.
		if (tableTraderCardData == null)
		{
			tableTraderCardData = new Spice_TableTraderCardData(cardid);
		}

		// Repeat controls start hidden; only the discard case for a transform card turns them back
		// on.
		objectButtonRepeat.SetActive(false);
		objectTraderCardRepeat.SetActive(false);

		switch (actionType)
		{
		case TYPE_PICK_TRADER_CARD:
			{
				objectTitleDiscard.SetActive(false);
				objectTitlePickScore.SetActive(false);
				objectTitlePickTraderProduce.SetActive(false);
				objectTitlePickTraderTransform.SetActive(false);
				objectTitlePickTraderUpgrade.SetActive(false);

				switch (cardData.type)
				{
				case (int)Spice_CardType.Produce:
					{
						objectTitlePickTraderProduce.SetActive(true);
						break;
					}
				case (int)Spice_CardType.Transform:
					{
						objectTitlePickTraderTransform.SetActive(true);
						break;
					}
				case (int)Spice_CardType.Upgrade:
					{
						objectTitlePickTraderUpgrade.SetActive(true);
						break;
					}
				}
				break;
			}
		case TYPE_DISCARD_TRADER_CARD:
			{
				objectTitleDiscard.SetActive(true);
				objectTitlePickScore.SetActive(false);
				objectTitlePickTraderProduce.SetActive(false);
				objectTitlePickTraderTransform.SetActive(false);
				objectTitlePickTraderUpgrade.SetActive(false);

				if (cardData.type == (int)Spice_CardType.Transform)
				{
					objectButtonRepeat.SetActive(true);
					objectTraderCardRepeat.SetActive(true);

					// The count starts at 1; UpdateUITransformTimes hides the repeat controls
					// again when the player can afford at most one use.
					currentTransformTimes = 1;
					totalTransformTimes = GetTotalTransformTimes();
					UpdateUITransformTimes(currentTransformTimes, totalTransformTimes);
				}
				break;
			}
		case TYPE_PICK_SCORE_CARD:
				{
					objectTitleDiscard.SetActive(false);
					objectTitlePickScore.SetActive(true);
					objectTitlePickTraderProduce.SetActive(false);
					objectTitlePickTraderTransform.SetActive(false);
					objectTitlePickTraderUpgrade.SetActive(false);

					break;
				}
		}

		UpdateCard(cardid);

		gameObject.SetActive(true);
	}

	public void UpdateCard(int cardid)
	{
		switch (actionType)
		{
		case TYPE_PICK_TRADER_CARD:
			{
				traderCard.InitCommonCard(tableTraderCardData);
				traderCard.gameObject.SetActive(true);
				scoreCard.gameObject.SetActive(false);
				break;
			}
		case TYPE_DISCARD_TRADER_CARD:
			{
				traderCard.InitCommonCard(tableTraderCardData);
				traderCard.gameObject.SetActive(true);
				scoreCard.gameObject.SetActive(false);
				break;
			}
		case TYPE_PICK_SCORE_CARD:
			{
				// Score cards are drawn from the id alone; the trader-card data is not used here.
				scoreCard.InitCommonCard(cardid);
				scoreCard.gameObject.SetActive(true);
				traderCard.gameObject.SetActive(false);
				break;
			}
		}
	}

	private void UpdateUITransformTimes(int times, int totalTimes)
	{
		Image numTen = objectTraderCardRepeat.transform.Find("Image_10").GetComponent<Image>();
		Image numOne = objectTraderCardRepeat.transform.Find("Image_1").GetComponent<Image>();

		// Digits are only updated when times is above zero; with times of 0 the controls keep
		// whatever state they already had.
		if (totalTimes > 1) // 配方重复生效没有必要
		{
			if (times >= 10)
			{
				// The tens digit is clamped to 9, so 123 shows tens 9 and ones 3.
				numTen.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times / 10 > 9 ? 9 : times / 10);
				numOne.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times % 10);
				numOne.gameObject.SetActive(true);
				numTen.gameObject.SetActive(true);
				objectTraderCardRepeat.SetActive(true);
				objectButtonRepeat.SetActive(true);
			}
			else if (times > 0)
			{
				// For example, times 7 shows only the ones sprite for 7, with the tens image
				// hidden.
				numOne.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times % 10);
				numOne.gameObject.SetActive(true);
				numTen.gameObject.SetActive(false);
				objectTraderCardRepeat.SetActive(true);
				objectButtonRepeat.SetActive(true);
			}
		}
		else
		{
			objectTraderCardRepeat.SetActive(false);
			objectButtonRepeat.SetActive(false);
		}
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
		// Cleared so the next Show does not reuse this card's data.
		tableTraderCardData = null;
	}

	public void OnClickOk()
	{
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");

		// guide
		if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
		{
			// In the tutorial the guide advances instead; nothing is sent and the panel stays
			// open.
			Spice_GameGuide.Instance().OnStepFinish();
			return;
		}

		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);
		Spice_PlayerData myPlayerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
		Spice_ActionData actionData = new Spice_ActionData();

		actionData.cardid = cardid;
		switch (actionType)
		{
		case TYPE_PICK_TRADER_CARD:
			{
				actionData.actionid = 1;
				// Taking the card at slot placeIndex needs that many spices. The check runs on a
				// copy, so the player's own counts are not changed, and the spent spices are not
				// sent.
				if (placeIndex > 0)
				{
					Spice_SpiceGroup v4 = new Spice_SpiceGroup();
					v4.yellow_num = myPlayerData.spiceGroup.yellow_num;
					v4.red_num = myPlayerData.spiceGroup.red_num;
					v4.green_num = myPlayerData.spiceGroup.green_num;
					v4.brown_num = myPlayerData.spiceGroup.brown_num;

					for (int i = 0; i < placeIndex; i++)
					{
						// Spends yellow first, then red, green and brown. For example, placeIndex
						// 3 with 1 yellow and 1 red takes both, fails on the third, shows a
						// message and returns, leaving the panel open.
						if (v4.yellow_num > 0) v4.yellow_num--;
						else if (v4.red_num > 0) v4.red_num--;
						else if (v4.green_num > 0) v4.green_num--;
						else if (v4.brown_num > 0) v4.brown_num--;
						else
						{
							CommonFunc.ShowMessage("没有香料，不能拿这个卡哦");
							return;
						}
					}
				}
				break;
			}
		case TYPE_DISCARD_TRADER_CARD:
			{
				actionData.actionid = 0;
				if (cardData.type == (int)Spice_CardType.Transform)
				{
					// The repeat count is attached only for transform cards; other discards send
					// no count.
					if (currentTransformTimes > 0)
					{
						actionData.transformTimes = currentTransformTimes;
					}
				}
				break;
			}
		case TYPE_PICK_SCORE_CARD:
			{
				actionData.actionid = 3;
				break;
			}
		}

		Spice_Game_SendMessage.Instance().SendPlayerActionComplete(actionData);
		Dismiss();
	}

	public void OnClickCancel()
	{
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
		if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
		{
			Spice_GameGuide.Instance().ShowStepNumObject();
		}
		Dismiss();
	}

	public void OnClickRepeat()
	{
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
		// Cycles through 1..totalTransformTimes; with a total of 3, the clicks go 2, 3, 1.
		currentTransformTimes++;

		if (currentTransformTimes > totalTransformTimes)
		{
			currentTransformTimes = 1;
		}

		UpdateUITransformTimes(currentTransformTimes, totalTransformTimes);
	}

	private int GetTotalTransformTimes()
	{
		// 1000 is a starting ceiling, lowered by each spice color the card costs.
		int ret = 1000;
		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);
		if (cardData.type == (int)Spice_CardType.Transform)
		{
			Spice_SpiceGroup costSpice = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
			Spice_SpiceGroup myKingdomSpice = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid()).spiceGroup;

			// Each cost color limits uses to the amount owned divided by the cost, rounded down.
			// For example, a cost of 2 yellow and 1 red with 5 yellow and 1 red owned gives min(2,
			// 1) = 1.
			if (costSpice.yellow_num > 0 && ret > myKingdomSpice.yellow_num / costSpice.yellow_num)
			{
				ret = myKingdomSpice.yellow_num / costSpice.yellow_num;
			}
			if (costSpice.red_num > 0 && ret > myKingdomSpice.red_num / costSpice.red_num)
			{
				ret = myKingdomSpice.red_num / costSpice.red_num;
			}
			if (costSpice.green_num > 0 && ret > myKingdomSpice.green_num / costSpice.green_num)
			{
				ret = myKingdomSpice.green_num / costSpice.green_num;
			}
			if (costSpice.brown_num > 0 && ret > myKingdomSpice.brown_num / costSpice.brown_num)
			{
				ret = myKingdomSpice.brown_num / costSpice.brown_num;
			}

			// If no color has a positive cost, the ceiling is left untouched and is reported as 0
			// uses.
			if (ret == 1000)
			{
				ret = 0;
			}
		}

		// Non-transform cards return the 1000 ceiling unchanged.
		return ret;
	}
}
