/*
 * Lays out the local hand as one instantiated card per id, sorted in ascending order, and tracks
 * selection as indices into that order. Clicks come back from each Cita_HandCard through
 * OnSelectedCard, which raises a card by 20 to mark it and lowers it by 20 to unmark it. Build and
 * AbandonCard modes allow one marked card, and Reset mode allows many. SetSelectedStatus switches
 * the mode and rebuilds the view, which clears the selection. GetSelectedIds maps the stored
 * indices back to card ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_UpdateSelfHandCard : MonoBehaviour
{
	/// <summary>
	/// 记录选中牌的下标。
	/// </summary>
	private List<int> selectedIndexs = new List<int>();

	/// <summary>
	/// 本机手牌列表。
	/// </summary>
	private List<int> cardIds = new List<int>();
    /// <summary>
    /// 本机手牌选中类型。
    /// </summary>
	private Cita_HandCardSelectedType selectedType = Cita_HandCardSelectedType.Type_Build;

	/// <summary>
	/// 刷新手牌View。
	/// </summary>
	public void Refresh_HandCardView(List<int> cardIds)
	{
		// Only a null list is skipped; the caller's own list is sorted in place and then copied.
		if (cardIds != null && cardIds.Count >= 0)
		{
            cardIds.Sort(delegate (int x, int y)
            {
                return x.CompareTo(y);
            });
            this.cardIds.Clear();
            this.cardIds.AddRange(cardIds);
            // Rebuilding drops the selection, since old indices would no longer match the new
            // cards.
            selectedIndexs.Clear();
            transform.GetComponent<HorizontalLayoutGroup>().enabled = true;
			for (int i = 0; i < transform.childCount; i++)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
			for (int i = 0; i < cardIds.Count; i++)
			{
				GameObject instance = Instantiate(Cita_Game.Instance().resourceRoot.prefab_HandCard);
				// Each card's scale is multiplied by the Canvas object's scale; e.g. a card at 1
				// under a canvas at 0.5 becomes 0.5.
				Transform scalePoint = GameObject.Find("Canvas/").transform;
				instance.transform.localScale = new Vector3(
					instance.transform.localScale.x * scalePoint.localScale.x,
					instance.transform.localScale.y * scalePoint.localScale.y,
					instance.transform.localScale.z * scalePoint.localScale.z);
				instance.transform.SetParent(transform);
				instance.transform.Find("Image").GetComponent<Image>().sprite =
					Cita_SpriteManager.Instance().GetCardSprite(cardIds[i]);
				instance.GetComponent<Cita_HandCard>().OnPointerUp(null);
				// Passes the card's index in the sorted list and OnSelectedCard as its click
				// callback.
				instance.GetComponent<Cita_HandCard>().Init(i, OnSelectedCard);
			}
		}
	}

	/// <summary>
	/// 手牌被点击的处理。
	/// </summary>
	public void OnSelectedCard(int index)
	{
		// Negative indices are ignored.
		if (index <= -1 && index < cardIds.Count) return;
		switch (selectedType)
		{
		case Cita_HandCardSelectedType.Type_Build:
		case Cita_HandCardSelectedType.Type_AbandonCard:
			{
				// In one-card modes, the first click raises a card and a second click on it lowers
				// it again. Clicking another card lowers the old one and raises the new one; e.g.
				// with {2} selected, clicking 5 leaves {5}.
				if (selectedIndexs.Count == 0)
				{
					selectedIndexs.Add(index);
					UpdateSelectedCardView(index);
				}
				else if (selectedIndexs.Count == 1)
				{
					if (selectedIndexs.Contains(index))
					{
						selectedIndexs.Clear();
						UpdateSelectedCardView(index, true);
					}
					else
					{
						UpdateSelectedCardView(selectedIndexs[0], true);
						selectedIndexs.Clear();
						selectedIndexs.Add(index);
						UpdateSelectedCardView(index);
					}
				}
			}
			break;
		case Cita_HandCardSelectedType.Type_Reset:
			{
				// Reset mode toggles each card on its own, so any number of cards can be raised.
				if (selectedIndexs.Contains(index))
				{
					selectedIndexs.Remove(index);
					UpdateSelectedCardView(index, true);
				}
				else
				{
					selectedIndexs.Add(index);
					UpdateSelectedCardView(index);
				}
			}
			break;
		}
	}

	private void UpdateSelectedCardView(int index, bool isReset = false)
	{
		// Out-of-range indices change nothing, and the offset is relative, so each raise must be
		// paired with a lower to bring the card back.
		if (index >= 0 && index < transform.childCount)
		{
			RectTransform rect = transform.GetChild(index).GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y + (isReset ? -20f : 20f));
		}
	}

	/// <summary>
	/// 该接口由Cita_Game类调用。
	/// </summary>
	public void SetSelectedStatus(Cita_HandCardSelectedType selectedType)
	{
		this.selectedType = selectedType;
		// Copied because Refresh_HandCardView clears cardIds before copying from its argument, so
		// passing cardIds itself would empty the hand.
		var cards = new List<int>();
		cards.AddRange(cardIds);
		Refresh_HandCardView(cards);
	}

	/// <summary>
	/// 选中的手牌牌ID列表。
  	/// 该接口由Cita_Game类调用。
	/// </summary>
	public List<int> GetSelectedIds()
	{
		var selectedCardIds = new List<int>();
		// Indices outside the current hand are skipped, and ids come back in the order the cards
		// were selected, not hand order.
		if (selectedIndexs.Count > 0 && cardIds.Count > 0)
		{
			foreach (int currentIndex in selectedIndexs)
			{
				if (currentIndex >= 0 && currentIndex < cardIds.Count)
				{
					selectedCardIds.Add(cardIds[currentIndex]);
				}
			}
		}
		return selectedCardIds;
	}
}
