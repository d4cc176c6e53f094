/*
 * Handles a player building or ordering a card, then runs the follow-up "boom" effects of the
 * player's cards. Seven source codes pick where a card comes from: 1 to 3 are the face-up rows
 * cards1_show to cards3_show, 4 is the player's wantCards, and 5 to 7 are the piles cards1 to
 * cards3, counted from their end. PlayerBuildCard and PlayerOrderCard remove the card from its
 * source, update the player data, and animate the card with DOTween. Their final callbacks hand
 * control to StartBuildBoom or StartOrderBoom, which walk the player's buildCards or orderCards
 * one at a time. Each chain ends in ChangeBoomStatus(false) and JudgeAfterBoom.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
	/// <summary>
	/// Reads the bean without removing anything. For piles, cardIndex 0 is the last element: with
	/// cards1.Count 10 and cardIndex 1, it returns cards1[8]. playerBean is used only for source 4,
	/// and any unlisted cardFrom returns null.
	/// </summary>
	private Gizmos_CardBean GetTheCardBean(Gizmos_PlayerBean playerBean, int cardFrom, int cardIndex)
	{
		Gizmos_CardBean result = null;
		switch (cardFrom)
		{
		case 1:
			result = cards1_show[cardIndex].GetComponent<Gizmos_CardControl>().cardBean;
			break;
		case 2:
			result = cards2_show[cardIndex].GetComponent<Gizmos_CardControl>().cardBean;
			break;
		case 3:
			result = cards3_show[cardIndex].GetComponent<Gizmos_CardControl>().cardBean;
			break;
		case 4:
			result = playerBean.wantCards[cardIndex];
			break;
		case 5:
			result = cards1[cards1.Count - 1 - cardIndex].GetComponent<Gizmos_CardControl>().cardBean;
			break;
		case 6:
			result = cards2[cards2.Count - 1 - cardIndex].GetComponent<Gizmos_CardControl>().cardBean;
			break;
		case 7:
			result = cards3[cards3.Count - 1 - cardIndex].GetComponent<Gizmos_CardControl>().cardBean;
			break;
		}
		return result;
	}

	private bool JudgeGameOver(Gizmos_PlayerBean playerBean)
	{
		// Ends the game when level3CardsNum reaches 4 or more, or when the five card lists
		// together hold 16 or more cards. hasGameOver is only ever set here, never cleared.
		if (playerBean.level3CardsNum > 3 || playerBean.appendCards.Count + playerBean.exchangeCards.Count + playerBean.orderCards.Count + playerBean.chooseCards.Count + playerBean.buildCards.Count > 15)
		{
			hasGameOver = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes the card from its source, records the build and score at once, and then animates.
	/// The animation takes one of three paths: a pile card is flipped face up; a want-list card
	/// with no on-screen object is created from scratch; any other card moves as it is. All three
	/// paths end in the same completion that starts the build boom chain.
	/// </summary>
	private void PlayerBuildCard(int seatNum, int cardFrom, int cardIndex)
	{
		float buildDuration = 0.3f;
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		GameObject card = null;
		Gizmos_CardControl cardControl = null;
		Gizmos_CardBean cardBean = null;
		switch (cardFrom)
		{
		case 1:
			card = cards1_show[cardIndex];
			// The slot is nulled before AddACard receives its index, so the displayed row no
			// longer holds the taken object.
			cards1_show[cardIndex] = null;
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			AddACard(1, cardIndex);
			break;
		case 2:
			card = cards2_show[cardIndex];
			cards2_show[cardIndex] = null;
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			AddACard(2, cardIndex);
			break;
		case 3:
			card = cards3_show[cardIndex];
			cards3_show[cardIndex] = null;
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			AddACard(3, cardIndex);
			break;
		case 4:
			cardBean = playerControl.playerBean.wantCards[cardIndex];
			// Removes by reference, so the first entry equal to cardBean is dropped from the
			// player's list.
			playerControl.playerBean.wantCards.Remove(cardBean);
			// Only the local seat keeps on-screen objects in wantedCards. For other seats, card
			// stays null and the null branch below creates one.
			if (seatNum == meSeat)
			{
				card = wantedCards[cardIndex];
				cardControl = card.GetComponent<Gizmos_CardControl>();
				wantedCards.Remove(card);
				// Re-lays out the remaining wanted cards. Each card i sits 20 units left per index
				// from transform_wantCards, in layer_activeShow space, so i=2 lands at x-40.
				for (int i = 0; i < wantedCards.Count; i++)
				{
					GameObject wantedCard = wantedCards[i];
					Vector3 position = transform_wantCards.position;
					position = layer_activeShow.transform.InverseTransformPoint(position);
					position.x -= i * 20;
					wantedCard.transform.localPosition = position;
				}
			}
			break;
		case 5:
			card = cards1[cards1.Count - 1 - cardIndex];
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			cards1.Remove(card);
			break;
		case 6:
			card = cards2[cards2.Count - 1 - cardIndex];
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			cards2.Remove(card);
			break;
		case 7:
			card = cards3[cards3.Count - 1 - cardIndex];
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			cards3.Remove(card);
			break;
		}
		playerControl.playerBean.BuildACard(cardBean);
		PlayerAddScore(seatNum, cardBean.score);
		// Sources 5 to 7 are pile searches. The taken card is already out of the pile, so
		// PutBackSearchingCards is called with isClose false, which puts back searchMaxNum-1
		// cards.
		if (cardFrom > 4)
		{
			PutBackSearchingCards(playerControl.playerBean, false);
			// Turns the face-down card edge-on, then swaps it for a face-up copy at the same angle
			// and rotates that copy back to 0. Unity's Destroy takes effect only at the end of the
			// frame, so the old card's position can still be read.
			card.transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.3f).onComplete = delegate
			{
				Object.Destroy(card);
				GameObject faceUpCard = CreateACard(cardBean);
				faceUpCard.transform.SetParent(layer_activeShow, false);
				faceUpCard.transform.position = card.transform.position;
				faceUpCard.transform.eulerAngles = new Vector3(0f, 90f, 0f);
				// Reassigning the captured variable makes the inner completion destroy the face-up
				// copy, not the old card.
				card = faceUpCard;
				cardControl = card.GetComponent<Gizmos_CardControl>();
				card.transform.SetAsLastSibling();
				DOTween.Sequence().Append(faceUpCard.transform.DORotate(Vector3.zero, 0.3f)).AppendInterval(0.3f)
					.Append(card.transform.DOMove(playerControl.image_card_num1.transform.position, buildDuration))
					.Join(card.transform.DOScale(0.8f, buildDuration))
					.AppendInterval(0.5f)
					.Append(card.transform.DOScale(0.3f, buildDuration))
					.onComplete = delegate
				{
					audioPlayer.playSound(sound_receiveCard);
					Object.Destroy(card);
					RefreshPlayerActionNum(false);
					RefreshPlayerData(seatNum);
					RefreshPlayerSkillBox(seatNum);
					if (playerControl.playerBean.buildCards.Count > 0)
					{
						// isOrder is true only when the built card came from the player's want
						// list. The chain always starts at the first build card.
						StartBuildBoom(seatNum, playerControl.playerBean.buildCards[0], cardFrom == 4, cardBean);
					}
					else
					{
						ChangeBoomStatus(false);
						JudgeAfterBoom(playerControl.playerBean);
					}
				};
			};
		}
		else if (card == null)
		{
			card = CreateACard(cardBean);
			card.transform.SetParent(layer_activeShow, false);
			// The created card starts at scale zero on the player's order marker, then flies to
			// the card counter like the other paths.
			card.transform.position = playerControl.image_order_num2.transform.position;
			card.transform.localScale = Vector2.zero;
			card.transform.SetAsLastSibling();
			DOTween.Sequence().Append(card.transform.DOScale(1f, 0.3f)).Join(card.transform.DOScale(0.8f, buildDuration))
				.AppendInterval(0.5f)
				.Append(card.transform.DOMove(playerControl.image_card_num1.transform.position, buildDuration))
				.Join(card.transform.DOScale(0.3f, buildDuration))
				.onComplete = delegate
			{
				audioPlayer.playSound(sound_receiveCard);
				Object.Destroy(card);
				RefreshPlayerActionNum(false);
				RefreshPlayerData(seatNum);
				RefreshPlayerSkillBox(seatNum);
				if (playerControl.playerBean.buildCards.Count > 0)
				{
					StartBuildBoom(seatNum, playerControl.playerBean.buildCards[0], cardFrom == 4, cardBean);
				}
				else
				{
					ChangeBoomStatus(false);
					JudgeAfterBoom(playerControl.playerBean);
				}
			};
		}
		else
		{
			card.transform.SetAsLastSibling();
			DOTween.Sequence().Append(card.transform.DOMove(playerControl.image_card_num1.transform.position, buildDuration)).Join(card.transform.DOScale(0.8f, buildDuration))
				.AppendInterval(0.5f)
				.Append(card.transform.DOScale(0.3f, buildDuration))
				.onComplete = delegate
			{
				audioPlayer.playSound(sound_receiveCard);
				Object.Destroy(card);
				RefreshPlayerActionNum(false);
				RefreshPlayerData(seatNum);
				RefreshPlayerSkillBox(seatNum);
				if (playerControl.playerBean.buildCards.Count > 0)
				{
					StartBuildBoom(seatNum, playerControl.playerBean.buildCards[0], cardFrom == 4, cardBean);
				}
				else
				{
					ChangeBoomStatus(false);
					JudgeAfterBoom(playerControl.playerBean);
				}
			};
		}
	}

	/// <summary>
	/// Visits buildCards in list order, one level of recursion per card. It skips the card just
	/// built (nowCardBean) and any card whose hasUse is set. For other cards, it continues only
	/// inside PlayerBoomACard's callback, so the effects run one after another. After the last
	/// card, it closes the boom status and calls JudgeAfterBoom.
	/// </summary>
	private void StartBuildBoom(int seatNum, Gizmos_CardBean cardBean, bool isOrder, Gizmos_CardBean nowCardBean)
	{
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		Gizmos_PlayerBean playerBean = playerControl.playerBean;
		if (cardBean == nowCardBean)
		{
			// IndexOf finds the card's current position, so the walk follows the list as it stands
			// at each step.
			int buildIndex = playerBean.buildCards.IndexOf(cardBean);
			if (buildIndex != playerBean.buildCards.Count - 1)
			{
				buildIndex++;
				StartBuildBoom(seatNum, playerBean.buildCards[buildIndex], isOrder, nowCardBean);
			}
			else
			{
				ChangeBoomStatus(false);
				JudgeAfterBoom(playerBean);
			}
		}
		else if (!cardBean.hasUse)
		{
			PlayerBoomACard(seatNum, cardBean, 0, isOrder, nowCardBean, delegate
			{
				int buildIndex = playerBean.buildCards.IndexOf(cardBean);
				if (buildIndex != playerBean.buildCards.Count - 1)
				{
					buildIndex++;
					StartBuildBoom(seatNum, playerBean.buildCards[buildIndex], isOrder, nowCardBean);
				}
				else
				{
					ChangeBoomStatus(false);
					JudgeAfterBoom(playerBean);
				}
			});
		}
		else
		{
			int buildIndex = playerBean.buildCards.IndexOf(cardBean);
			if (buildIndex != playerBean.buildCards.Count - 1)
			{
				buildIndex++;
				StartBuildBoom(seatNum, playerBean.buildCards[buildIndex], isOrder, nowCardBean);
			}
			else
			{
				ChangeBoomStatus(false);
				JudgeAfterBoom(playerBean);
			}
		}
	}

	private void PutBackSearchingCards(Gizmos_PlayerBean playerBean, bool isClose)
	{
		// takenNum is 1 when one searched card has been taken and 0 when the search closes with
		// nothing taken.
		int takenNum = 1;
		if (isClose)
		{
			takenNum = 0;
		}
		List<GameObject> pile = null;
		// nowSearchCardFrom must be 5, 6 or 7; any other value leaves pile null.
		switch (nowSearchCardFrom)
		{
		case 5:
			pile = cards1;
			break;
		case 6:
			pile = cards2;
			break;
		case 7:
			pile = cards3;
			break;
		}
		// Moves cards from the top (end) of the pile to the bottom (front). With searchMaxNum 3
		// and one card taken, the 2 cards still looked at go under the pile. The loop stops early
		// if the pile empties.
		for (int i = 0; i < playerBean.searchMaxNum - takenNum; i++)
		{
			if (pile.Count <= 0)
			{
				break;
			}
			GameObject item = pile[pile.Count - 1];
			pile.Remove(item);
			pile.Insert(0, item);
		}
		Vector3 pilePosition = Vector3.zero;
		switch (nowSearchCardFrom)
		{
		case 5:
			pilePosition = transform_deskCard1.position;
			break;
		case 6:
			pilePosition = transform_deskCard2.position;
			break;
		case 7:
			pilePosition = transform_deskCard3.position;
			break;
		}
		// Re-lays out every card in the pile from the desk anchor. Each card's sibling index
		// follows its list position, so later cards draw above earlier ones.
		for (int j = 0; j < pile.Count; j++)
		{
			Vector3 position = pilePosition;
			GameObject pileCard = pile[j];
			pileCard.transform.position = position;
			position = pileCard.transform.localPosition;
			// The x offsets for j = 0 to 4 are 0, 3, 6, 9 and 12, and every card after that stays
			// at 12. The top card (last index) is also lifted by 6 in y.
			if (j < 5)
			{
				position.x += j * 3;
			}
			else
			{
				position.x += 12f;
			}
			if (j == pile.Count - 1)
			{
				position.y += 6f;
			}
			pileCard.transform.localPosition = position;
			pileCard.transform.SetSiblingIndex(j);
		}
		// Clearing this means a second call before a new search would find no pile.
		nowSearchCardFrom = 0;
	}

	/// <summary>
	/// Follows the same source handling as PlayerBuildCard, but has no case for source 4. The bean
	/// joins wantCards and the boom status is set before any animation runs. The order boom chain
	/// starts from the sequence's completion.
	/// </summary>
	private void PlayerOrderCard(int seatNum, int cardFrom, int cardIndex)
	{
		float orderDuration = 0.3f;
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		GameObject card = null;
		Gizmos_CardControl cardControl = null;
		Gizmos_CardBean cardBean = null;
		switch (cardFrom)
		{
		case 1:
			card = cards1_show[cardIndex];
			cards1_show[cardIndex] = null;
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			AddACard(1, cardIndex);
			break;
		case 2:
			card = cards2_show[cardIndex];
			cards2_show[cardIndex] = null;
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			AddACard(2, cardIndex);
			break;
		case 3:
			card = cards3_show[cardIndex];
			cards3_show[cardIndex] = null;
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			AddACard(3, cardIndex);
			break;
		case 5:
			card = cards1[cards1.Count - 1 - cardIndex];
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			cards1.Remove(card);
			break;
		case 6:
			card = cards2[cards2.Count - 1 - cardIndex];
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			cards2.Remove(card);
			break;
		case 7:
			card = cards3[cards3.Count - 1 - cardIndex];
			cardControl = card.GetComponent<Gizmos_CardControl>();
			cardBean = cardControl.cardBean;
			cards3.Remove(card);
			break;
		}
		playerControl.playerBean.wantCards.Add(cardBean);
		ChangeBoomStatus(true);
		if (cardFrom > 4)
		{
			PutBackSearchingCards(playerControl.playerBean, false);
			card.transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.3f).onComplete = delegate
			{
				Object.Destroy(card);
				GameObject faceUpCard = CreateACard(cardBean);
				faceUpCard.transform.SetParent(layer_activeShow, false);
				faceUpCard.transform.position = card.transform.position;
				faceUpCard.transform.eulerAngles = new Vector3(0f, 90f, 0f);
				card = faceUpCard;
				cardControl = card.GetComponent<Gizmos_CardControl>();
				card.transform.SetAsLastSibling();
				DOTween.Sequence().Append(faceUpCard.transform.DORotate(Vector3.zero, 0.3f)).AppendInterval(0.3f)
					.onComplete = delegate
				{
					Sequence sequence = DOTween.Sequence();
					if (seatNum == meSeat)
					{
						// wantedCards.Count is read before the Add, so the new card takes the next
						// free slot: with 2 wanted cards it goes to x-40, matching the layout in
						// PlayerBuildCard.
						Vector3 wantPosition = transform_wantCards.position;
						wantPosition = layer_activeShow.transform.InverseTransformPoint(wantPosition);
						wantPosition.x -= wantedCards.Count * 20;
						// Setting cardFrom to 4 makes this card count as a want-list card from now
						// on.
						cardControl.cardFrom = 4;
						wantedCards.Add(card);
						RefreshSiblingIndexs(wantedCards);
						sequence.Append(card.transform.DOScale(0.325f, 0.5f)).Join(card.transform.DOLocalMove(wantPosition, 0.5f));
					}
					else
					{
						card.transform.SetAsLastSibling();
						audioPlayer.playSound(sound_receiveCard);
						// For other seats, the card flies to the player's order marker, shrinks,
						// and is destroyed. No want-list object is kept.
						sequence.Append(card.transform.DOMove(playerControl.image_order_num2.transform.position, orderDuration)).Join(card.transform.DOScale(0.8f, orderDuration))
							.AppendInterval(0.5f)
							.Append(card.transform.DOScale(0.3f, orderDuration))
							.onComplete = delegate
						{
							Object.Destroy(card);
						};
					}
					// += keeps the destroy handler already assigned on this same sequence by the
					// other-seat branch.
					sequence.onComplete += delegate
					{
						RefreshPlayerData(seatNum);
						if (playerControl.playerBean.orderCards.Count > 0)
						{
							// The order boom chain starts at the first order card once the move
							// animation finishes.
							StartOrderBoom(seatNum, playerControl.playerBean.orderCards[0]);
						}
						else
						{
							ChangeBoomStatus(false);
							JudgeAfterBoom(playerControl.playerBean);
						}
					};
				};
			};
		}
		else
		{
			Sequence sequence = DOTween.Sequence();
			if (seatNum == meSeat)
			{
				Vector3 position = transform_wantCards.position;
				position = layer_activeShow.transform.InverseTransformPoint(position);
				position.x -= wantedCards.Count * 20;
				cardControl.cardFrom = 4;
				wantedCards.Add(card);
				RefreshSiblingIndexs(wantedCards);
				sequence.Append(card.transform.DOScale(0.325f, 0.5f)).Join(card.transform.DOLocalMove(position, 0.5f));
			}
			else
			{
				card.transform.SetAsLastSibling();
				audioPlayer.playSound(sound_receiveCard);
				sequence.Append(card.transform.DOMove(playerControl.image_order_num2.transform.position, orderDuration)).Join(card.transform.DOScale(0.8f, orderDuration))
					.AppendInterval(0.5f)
					.Append(card.transform.DOScale(0.3f, orderDuration))
					.onComplete = delegate
				{
					Object.Destroy(card);
				};
			}
			sequence.onComplete += delegate
			{
				RefreshPlayerData(seatNum);
				if (playerControl.playerBean.orderCards.Count > 0)
				{
					StartOrderBoom(seatNum, playerControl.playerBean.orderCards[0]);
				}
				else
				{
					ChangeBoomStatus(false);
					JudgeAfterBoom(playerControl.playerBean);
				}
			};
		}
	}

	/// <summary>
	/// Walks orderCards in list order like StartBuildBoom. It has no just-built card to skip, so it
	/// calls PlayerBoomACard with isOrder false and no current card.
	/// </summary>
	private void StartOrderBoom(int seatNum, Gizmos_CardBean cardBean)
	{
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		Gizmos_PlayerBean playerBean = playerControl.playerBean;
		if (!cardBean.hasUse)
		{
			PlayerBoomACard(seatNum, cardBean, 0, false, null, delegate
			{
				int orderIndex = playerBean.orderCards.IndexOf(cardBean);
				if (orderIndex != playerBean.orderCards.Count - 1)
				{
					orderIndex++;
					StartOrderBoom(seatNum, playerBean.orderCards[orderIndex]);
				}
				else
				{
					ChangeBoomStatus(false);
					JudgeAfterBoom(playerBean);
				}
			});
		}
		else
		{
			int orderIndex = playerBean.orderCards.IndexOf(cardBean);
			if (orderIndex != playerBean.orderCards.Count - 1)
			{
				orderIndex++;
				StartOrderBoom(seatNum, playerBean.orderCards[orderIndex]);
			}
			else
			{
				ChangeBoomStatus(false);
				JudgeAfterBoom(playerBean);
			}
		}
	}

	private void RefreshSiblingIndexs(List<GameObject> cards)
	{
		// Places the cards at the end of layer_activeShow's children in reverse order, so cards[0]
		// is drawn on top. With 10 children and 3 cards, the indices are 9, 8 and 7.
		int childCount = layer_activeShow.childCount;
		for (int i = 0; i < cards.Count; i++)
		{
			cards[i].transform.SetSiblingIndex(childCount - 1 - i);
		}
	}
}
