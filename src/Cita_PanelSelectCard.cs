/*
 * Offers exactly two cards to pick from. Show loads both card images and clears the selection
 * marks, OnClickedSelectCard toggles a mark and records the chosen id, and OnClickedConfirm sends
 * that id and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelSelectCard : MonoBehaviour
{
	[SerializeField]
	Image[] imageFlag;

	List<int> cardids = null;

	int selectedCardid = -1;
	public void Show(List<int> cardids)
	{
		this.cardids = cardids;
		selectedCardid = -1;
		// Images and marks refresh only for a list of exactly two cards; any other list shows the
		// panel with its old contents.
		if (cardids != null && cardids.Count == 2)
		{
			for (int i = 0; i < cardids.Count; i++)
			{
				transform.Find("Content/Cards/ImageCard" + i).GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cardids[i]);
			}

			foreach (var image in imageFlag)
			{
				image.gameObject.SetActive(false);
			}
		}

		gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}

	/**
     * 选择卡牌
     */
	public void OnClickedSelectCard(int index)
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");

		// Indices at or past the card count are ignored.
		if (cardids != null && index < cardids.Count)
		{
			for (int i = 0; i < imageFlag.Length; i++)
			{
				if (i == index)
				{
					// Clicking a marked card again clears it and sets the selection back to -1.
					if (imageFlag[index].gameObject.activeInHierarchy)
					{
						imageFlag[index].gameObject.SetActive(false);
						selectedCardid = -1;
					}
					else
					{
						imageFlag[index].gameObject.SetActive(true);
						selectedCardid = cardids[index];
					}
				}
				else
				{
					imageFlag[i].gameObject.SetActive(false);
				}
			}
		}
	}


	public void OnClickedConfirm()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");

		// -1 means no card is marked, so confirming shows a prompt and the panel stays open.
		if (selectedCardid == -1)
		{
			CommonFunc.ShowMessage("请选择一张卡牌！");
			return;
		}

		Cita_Game_SendMessage.Instance().SendPlayerActionPickCardComplete(selectedCardid);
		Dismiss();
	}
}
