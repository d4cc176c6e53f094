/*
 * Builds the card table and runs turns for a gem-and-card game. addCard takes the top card object
 * from one of six deck lists, chosen by slot index, and builds a fresh card styled from its bean.
 * It then animates that card from the deck onto its slot. initShowCards fills 12 or 18 slots this
 * way, and initShowSkills lays out skill cards in the slots from cardGroup child 32 on. startTurn
 * highlights the player at index_turn; for the local player it enables input, and for a computer
 * it picks an action and schedules it on the completion of the tween that OpenChooseBox returns.
 * clickStone and clickDeleteStone handle the local player's gem taps and undo taps, gated by game
 * mode, state and forbidClick.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Stones
{
	public partial class StonesGame : AlvaraGameControl
	{
		/// <summary>
		/// Creates one SkillCard object for each non-null entry in skillBeans and stores it in
		/// showSkills at the same index, so a null entry leaves a null element. When skillBeans is
		/// null the method returns at once and showSkills keeps its previous value.
		/// </summary>
		private void initShowSkills()
		{
			if (skillBeans == null)
			{
				return;
			}
			showSkills = new GameObject[skillBeans.Count];
			for (int i = 0; i < skillBeans.Count; i++)
			{
				SkillCardBean skillCardBean = skillBeans[i];
				if (skillCardBean != null)
				{
					GameObject skillCardObj = UnityEngine.Object.Instantiate(Prefab_skillcard);
					Image skillBg = skillCardObj.GetComponent<Image>();
					// Ids outside 1–5 keep the prefab's own background sprite.
					switch (skillCardBean.id)
					{
						case 1:
							skillBg.sprite = bg_skill1;
							break;
						case 2:
							skillBg.sprite = bg_skill2;
							break;
						case 3:
							skillBg.sprite = bg_skill3;
							break;
						case 4:
							skillBg.sprite = bg_skill4;
							break;
						case 5:
							skillBg.sprite = bg_skill5;
							break;
						default:
							break;
					}
					Transform costIcon = null;
					int[] costs = new int[5]
					{
					skillCardBean.white,
					skillCardBean.blue,
					skillCardBean.green,
					skillCardBean.red,
					skillCardBean.brown
					};
					// Non-zero costs fill consecutive children starting at child 0 of the skill
					// card, since there is no score badge here. A skill costing only green and red
					// therefore uses children 0 and 1, and zero-cost colors leave their slot
					// inactive.
					int costSlot = 0;
					int colorIndex = 0;
					while (colorIndex < costs.Length)
					{
						int cost = costs[colorIndex];
						if (cost > 0)
						{
							Transform costView = skillCardObj.transform.GetChild(costSlot);
							costView.gameObject.SetActive(value: true);
							costIcon = costView.GetChild(0);
							Text costText = costView.GetChild(1).GetComponent<Text>();
							costText.text = cost.ToString();
							Image costImage = costIcon.GetComponent<Image>();
							// colorIndex follows the order of the costs array: white, blue, green,
							// red, brown. Skill costs use the CardNum sprites, while table cards
							// below use the StoneNum sprites.
							switch (colorIndex)
							{
								case 0:
									costImage.sprite = bg_whiteCardNum;
									costText.color = CommonFunc.HexToColor("717171FF");
									break;
								case 1:
									costImage.sprite = bg_blueCardNum;
									costText.color = CommonFunc.HexToColor("AEFCFFFF");
									break;
								case 2:
									costImage.sprite = bg_greenCardNum;
									costText.color = CommonFunc.HexToColor("E3FFBCFF");
									break;
								case 3:
									costImage.sprite = bg_redCardNum;
									costText.color = CommonFunc.HexToColor("FFD7B6FF");
									break;
								case 4:
									costImage.sprite = bg_brownCardNum;
									costText.color = CommonFunc.HexToColor("FFB866FF");
									break;
								default:
									break;
							}
							costSlot++;
						}
						colorIndex++;
					}
					SkillCard skillCard = skillCardObj.GetComponent<SkillCard>();
					skillCard.bean = skillCardBean;
					// Only a long-tap callback is wired for skill cards; no click callback is set.
					skillCard.longTapCallBack = new Action<SkillCard>(longTapSkillCard);
					showSkills[i] = skillCardObj;
					// Skill slot positions are cardGroup children from 32 on, so skillBeans index
					// 2 lands at child 34. The slot's localPosition is copied as-is into
					// stonesLayer, not converted from world space.
					Transform skillSlot = cardGroup.transform.GetChild(32 + i);
					skillCardObj.transform.SetParent(stonesLayer.transform, worldPositionStays: false);
					skillCardObj.transform.localPosition = skillSlot.localPosition;
					if (animated)
					{
						// Pulses the card from 1 to 1.1 and back, each step taking AnimationTime.
						DOTween.Sequence().Append(skillCardObj.transform.DOScale(1.1f, AnimationTime)).Append(skillCardObj.transform.DOScale(1f, AnimationTime));
					}
				}
			}
		}

		/// <summary>
		/// Turns on child 8 of each of the first gameRule.num children of playersLayer, so that
		/// layer must hold at least that many player objects.
		/// </summary>
		private void showPlayerSkillMark()
		{
			for (int i = 0; i < GameRuleSetting.instance().gameRule.num; i++)
			{
				GameObject skillMark = playersLayer.transform.GetChild(i).GetChild(8).gameObject;
				skillMark.SetActive(value: true);
			}
		}

		/// <summary>
		/// showCards is reallocated with 18 slots when the extra rows are shown and 12 otherwise.
		/// When a slot's deck is empty, addCard returns null and the element stays null.
		/// </summary>
		private void initShowCards()
		{
			if (needShowEastCard)
			{
				showCards = new GameObject[18];
				for (int i = 0; i < 18; i++)
				{
					addCard(i);
				}
			}
			else
			{
				showCards = new GameObject[12];
				for (int j = 0; j < 12; j++)
				{
					addCard(j);
				}
			}
		}

		/// <summary>
		/// The current player's object is moved to last sibling so it draws above the others. A
		/// computer player tries four options in order: buy the first affordable showing card, act
		/// on the first affordable card in its wanteds, reserve the cheapest card when it holds at
		/// least 8 stones and fewer than 3 wanteds, or take stones. Each action runs only on
		/// completion of the OpenChooseBox tween.
		/// </summary>
		private void startTurn()
		{
			GameObject player_turn = players[index_turn];
			player_turn.transform.SetAsLastSibling();
			HighlightTurePlayer(player_turn);
			if (me == player_turn)
			{
				audioPlayer.playSound(audioPlayer.sounds[1]);
				stepCount++;
				state = GameState.PlayerTurn;
				ShowToast("该你选了!");
				HandleCardHighlight(highlight: true);
			}
			else
			{
				HandleCardHighlight(highlight: false);
				state = GameState.Wait;
				Player computer = player_turn.GetComponent<Player>();
				UserActionBean actionBean = computer.actionBean;
				// Scans slots in order, so higher slots lose to lower ones; slots 0–3 are level-3
				// cards, so a level-3 card is chosen first whenever one is affordable.
				GameObject affordableCard = null;
				foreach (GameObject cardObj in showCards)
				{
					if (cardObj != null)
					{
						Card card = cardObj.GetComponent<Card>();
						if (judgeCard(player_turn, card.bean))
						{
							affordableCard = cardObj;
							break;
						}
					}
				}
				CardBean cardReach_order = null;
				// The second option checks the computer's own wanteds list; the first entry that
				// judgeCard accepts is the one used.
				foreach (CardBean want in computer.bean.wanteds)
				{
					if (judgeCard(player_turn, want))
					{
						cardReach_order = want;
						break;
					}
				}
				if (affordableCard != null)
				{
					Card cardScript = affordableCard.GetComponent<Card>();
					{
						// When OpenChooseBox returns null, no action is scheduled by this branch
						// and the method still returns.
						Tweener tweener = OpenChooseBox(player_turn);
						if (tweener != null)
						{
							tweener.onComplete = delegate
							{
								// Setting isWanted to false here, and to true in the reserve
								// branch below, is the only difference between the two cardClick
								// calls in this method.
								actionBean.isWanted = false;
								cardScript.cardClick();
							};
						}
						return;
					}
				}
				if (cardReach_order != null)
				{
					Tweener tweener = OpenChooseBox(player_turn);
					if (tweener != null)
					{
						tweener.onComplete = delegate
						{
							AddWanted(computer, cardReach_order);
							clickRejectCard();
						};
					}
					return;
				}
				// Seed for the cheapest-card search. If slot 0 is empty (its deck ran out) this is
				// null and the first non-empty slot becomes the seed.
				GameObject cheapestCard = showCards[0];
				// Keeps the card with the smallest stonesNeed(). Ties keep the earlier slot
				// because the comparison is strict; with needs 5, 3, 3 in slots 0–2, slot 1 wins.
				foreach (GameObject cardObj in showCards)
				{
					if (cardObj != null)
					{
						Card cheapest = (cheapestCard != null) ? cheapestCard.GetComponent<Card>() : null;
						Card card = cardObj.GetComponent<Card>();
						if (cheapest == null || cheapest.bean.stonesNeed() > card.bean.stonesNeed())
						{
							cheapestCard = cardObj;
						}
					}
				}
				Card cheapestCardScript = cheapestCard.GetComponent<Card>();
				// For example, 8 stones with 2 wanteds takes the reserve path, while 7 stones or 3
				// wanteds goes to stone picking.
				if (computer.bean.stones.allStoneNum() >= 8 && computer.bean.wanteds.Count < 3)
				{
					if (cheapestCardScript != null)
					{
						actionBean.isWanted = true;
						Tweener tweener = OpenChooseBox(player_turn);
						if (tweener != null)
						{
							tweener.onComplete = delegate
							{
								cheapestCardScript.cardClick();
							};
						}
						return;
					}
				}
				else
				{
					// hasChoose is captured by the action closure, so its value carries from one
					// run of action to the next as action re-queues itself.
					int hasChoose = 0;
					Tweener tweener = OpenChooseBox(player_turn);
					// action is declared before it is assigned so the lambda can refer to itself
					// when it re-attaches to a stone tween below.
					TweenCallback action = null;
					action = delegate
					{
						Tween lastTween = null;
						// judgeStone is called again on every run, so the stones added in an
						// earlier fallback round can change its result.
						ArrayList stoneChoices = judgeStone(computer);
						if (stoneChoices.Count >= 3)
						{
							int[] picks = new int[3]
							{
							(int)stoneChoices[0],
							(int)stoneChoices[1],
							(int)stoneChoices[2]
							};
							// All three addChooseStone calls start at once; only the last tween's
							// completion triggers the follow-up, which relies on that tween
							// finishing last.
							for (int i = 0; i < 3; i++)
							{
								int stoneIndex = picks[i];
								lastTween = addChooseStone(player_turn, stoneIndex);
							}
							if (lastTween != null)
							{
								lastTween.onComplete += delegate
								{
									// With no cheapest card the turn ends. Otherwise
									// Random.Range(0, 100) returns 0–99, so values 0–49 (half the
									// range) call clickRejectCard and the rest click the cheapest
									// card.
									if (cheapestCardScript == null)
									{
										EndTurn();
									}
									else if (UnityEngine.Random.Range(0, 100) < 50)
									{
										clickRejectCard();
									}
									else
									{
										cheapestCardScript.cardClick();
									}
								};
							}
							return;
						}
						// Fallback rounds: hasChoose == 0 tries index set 13–15, hasChoose == 1
						// tries 22–24. Each index is the gem checked with isStoneTaken.
						if (hasChoose < 2)
						{
							int[] candidates = null;
							if (hasChoose == 0)
							{
								candidates = new int[3]
								{
								13,
								14,
								15
								};
							}
							if (hasChoose == 1)
							{
								candidates = new int[3]
								{
								22,
								23,
								24
								};
							}
							int candidateIndex = 0;
							// The while loop only checks whether any candidate is free; if all
							// three are taken, it breaks with lastTween null, and action is
							// neither re-queued nor followed by EndTurn.
							while (true)
							{
								if (candidateIndex < candidates.Length)
								{
									int stoneIndex = candidates[candidateIndex];
									if (isStoneTaken(stoneIndex))
									{
										candidateIndex++;
										continue;
									}
								}
								else
								{
									break;
								}
								// hasChoose now counts the stones added in this round. With 1 the
								// next run tries 22–24; with 2 or 3 the next run ends the turn.
								// For example, if only 14 is free, hasChoose becomes 1 and the
								// next round uses 22–24.
								hasChoose = 0;
								foreach (int stoneIndex in candidates)
								{
									if (!isStoneTaken(stoneIndex))
									{
										lastTween = addChooseStone(player_turn, stoneIndex);
										hasChoose++;
									}
								}
								break;
							}
							if (lastTween != null)
							{
								// Re-attaches action so the next round starts after this round's
								// last stone animation.
								lastTween.onComplete += action;
							}
						}
						else
						{
							// Reached once a round has added two or more stones, or after the
							// second fallback round.
							EndTurn();
						}
					};
					// The first round starts only after the choose box has opened; tweener must
					// be non-null here, unlike the other branches.
					tweener.onComplete = action;
					return;
				}
			}
		}

		/// <summary>
		/// Child 0 of each player object is active only for thePlayer and inactive for every other
		/// player.
		/// </summary>
		private void HighlightTurePlayer(GameObject thePlayer)
		{
			foreach (GameObject player in players)
			{
				player.transform.GetChild(0).gameObject.SetActive(player == thePlayer);
			}
		}

		/// <summary>
		/// Builds a display card for a bean that is not on the table and styles it with the same
		/// steps as addCard. Later sprite assignments win, in this order: fcolor and level, then
		/// special 1 or 2, then the level-2 override, then the fnum override. Index 100 lies
		/// outside the 0–17 slot range, and the card is marked IsOrder before ChooseOrderCard
		/// animates it and returns its tween.
		/// </summary>
		private Tweener otherPlayerChooseOrder(GameObject thePlayer, CardBean bean)
		{
			GameObject cardObj = UnityEngine.Object.Instantiate(Prefab_card);
			Image cardBg = cardObj.GetComponent<Image>();
			switch (bean.fcolor)
			{
				case 1:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_white1;
							break;
						case 2:
							cardBg.sprite = bg_white2;
							break;
						case 3:
							cardBg.sprite = bg_white3;
							break;
						default:
							break;
					}
					break;
				case 2:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_blue1;
							break;
						case 2:
							cardBg.sprite = bg_blue2;
							break;
						case 3:
							cardBg.sprite = bg_blue3;
							break;
						default:
							break;
					}
					break;
				case 3:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_green1;
							break;
						case 2:
							cardBg.sprite = bg_green2;
							break;
						case 3:
							cardBg.sprite = bg_green3;
							break;
						default:
							break;
					}
					break;
				case 4:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_red1;
							break;
						case 2:
							cardBg.sprite = bg_red2;
							break;
						case 3:
							cardBg.sprite = bg_red3;
							break;
						default:
							break;
					}
					break;
				case 5:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_brown1;
							break;
						case 2:
							cardBg.sprite = bg_brown2;
							break;
						case 3:
							cardBg.sprite = bg_brown3;
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
			// Scores 1–7 select a numbered badge; any other positive score shows the badge with
			// the prefab's sprite.
			if (bean.score > 0)
			{
				Transform scoreBadge = cardObj.transform.GetChild(0);
				scoreBadge.gameObject.SetActive(value: true);
				Image scoreImage = scoreBadge.GetComponent<Image>();
				switch (bean.score)
				{
					case 1:
						scoreImage.sprite = num1_stone;
						break;
					case 2:
						scoreImage.sprite = num2_stone;
						break;
					case 3:
						scoreImage.sprite = num3_stone;
						break;
					case 4:
						scoreImage.sprite = num4_stone;
						break;
					case 5:
						scoreImage.sprite = num5_stone;
						break;
					case 6:
						scoreImage.sprite = num6_stone;
						break;
					case 7:
						scoreImage.sprite = num7_stone;
						break;
					default:
						break;
				}
			}
			// Special 1 and 2 replace the background; 3–5 turn on badges under scoreBadge 7.
			if (bean.special > 0)
			{
				Transform specialMarks = cardObj.transform.GetChild(7);
				switch (bean.special)
				{
					case 1:
						cardBg.sprite = bg_anyColor1;
						break;
					case 2:
						cardBg.sprite = bg_goldCard;
						break;
					case 3:
						specialMarks.GetChild(0).gameObject.SetActive(value: true);
						break;
					case 4:
						specialMarks.GetChild(2).gameObject.SetActive(value: true);
						break;
					case 5:
						specialMarks.GetChild(1).gameObject.SetActive(value: true);
						break;
					default:
						break;
				}
				// Level-2 cards with any special other than 4 switch to the East2 background for
				// their fcolor, overriding bg_anyColor1 or bg_goldCard set just above. fcolor 6
				// maps to bg_anyColor2, a value the first switch does not handle.
				if (bean.level == 2 && bean.special != 4)
				{
					switch (bean.fcolor)
					{
						case 1:
							cardBg.sprite = bg_whiteEast2;
							break;
						case 2:
							cardBg.sprite = bg_blueEast2;
							break;
						case 3:
							cardBg.sprite = bg_greenEast2;
							break;
						case 4:
							cardBg.sprite = bg_redEast2;
							break;
						case 5:
							cardBg.sprite = bg_brownEast2;
							break;
						case 6:
							cardBg.sprite = bg_anyColor2;
							break;
						default:
							break;
					}
				}
			}
			// fnum 2 applies the same East2 mapping whatever the special value.
			if (bean.fnum == 2)
			{
				switch (bean.fcolor)
				{
					case 1:
						cardBg.sprite = bg_whiteEast2;
						break;
					case 2:
						cardBg.sprite = bg_blueEast2;
						break;
					case 3:
						cardBg.sprite = bg_greenEast2;
						break;
					case 4:
						cardBg.sprite = bg_redEast2;
						break;
					case 5:
						cardBg.sprite = bg_brownEast2;
						break;
					case 6:
						cardBg.sprite = bg_anyColor2;
						break;
					default:
						break;
				}
			}
			// Every child of the required-color group gets the same sprite, taken from the CardNum
			// set, not the StoneNum set used for costs.
			if (bean.rcolor > 0)
			{
				Transform requiredColorMarks = cardObj.transform.GetChild(7).GetChild(3);
				requiredColorMarks.gameObject.SetActive(value: true);
				Image image = null;
				for (int i = 0; i < requiredColorMarks.childCount; i++)
				{
					image = requiredColorMarks.GetChild(i).GetChild(0).GetComponent<Image>();
					switch (bean.rcolor)
					{
						case 1:
							image.sprite = bg_whiteCardNum;
							break;
						case 2:
							image.sprite = bg_blueCardNum;
							break;
						case 3:
							image.sprite = bg_greenCardNum;
							break;
						case 4:
							image.sprite = bg_redCardNum;
							break;
						case 5:
							image.sprite = bg_brownCardNum;
							break;
						default:
							break;
					}
				}
			}
			Transform costIcon = null;
			int[] costs = new int[5]
			{
			bean.white,
			bean.blue,
			bean.green,
			bean.red,
			bean.brown
			};
			// Cost slots start at scoreBadge 1 because scoreBadge 0 is the score badge; non-zero costs fill
			// consecutive slots, so a card costing only red and brown uses children 1 and 2.
			int costSlot = 1;
			for (int j = 0; j < costs.Length; j++)
			{
				int cost = costs[j];
				if (cost > 0)
				{
					Transform costView = cardObj.transform.GetChild(costSlot);
					costView.gameObject.SetActive(value: true);
					costIcon = costView.GetChild(0);
					Text costText = costView.GetChild(1).GetComponent<Text>();
					costText.text = cost.ToString();
					Image costImage = costIcon.GetComponent<Image>();
					switch (j)
					{
						case 0:
							costImage.sprite = bg_whiteStoneNum;
							costText.color = CommonFunc.HexToColor("717171FF");
							break;
						case 1:
							costImage.sprite = bg_blueStoneNum;
							costText.color = CommonFunc.HexToColor("AEFCFFFF");
							break;
						case 2:
							costImage.sprite = bg_greenStoneNum;
							costText.color = CommonFunc.HexToColor("E3FFBCFF");
							break;
						case 3:
							costImage.sprite = bg_redStoneNum;
							costText.color = CommonFunc.HexToColor("FFD7B6FF");
							break;
						case 4:
							costImage.sprite = bg_brownStoneNum;
							costText.color = CommonFunc.HexToColor("FFB866FF");
							break;
						default:
							break;
					}
					costSlot++;
				}
			}
			Card card = cardObj.GetComponent<Card>();
			card.bean = bean;
			// index 100 and IsOrder tell clickStone to use SendBackOrderCard rather than
			// sendBackCard for this card.
			card.index = 100;
			card.state = CardState.IsOrder;
			return ChooseOrderCard(thePlayer, cardObj);
		}

		/// <summary>
		/// Slot index picks the deck: 0–3 level 3, 4–7 level 2, 8–11 level 1, 12–13 level 3 east,
		/// 14–15 level 2 east, 16–17 level 1 east. The last list element is treated as the top card
		/// and removed. Returns null when that deck is empty or the index is 18 or more, leaving
		/// showCards[index] unchanged; otherwise it returns the animation sequence.
		/// </summary>
		private Sequence addCard(int index)
		{
			GameObject deckCard = null;
			GameObject nextDeckCard = null;
			if (index < 4)
			{
				if (level3Cards.Count > 0)
				{
					deckCard = level3Cards[level3Cards.Count - 1];
					level3Cards.RemoveAt(level3Cards.Count - 1);
					if (level3Cards.Count > 0)
					{
						nextDeckCard = level3Cards[level3Cards.Count - 1];
					}
				}
			}
			else if (index < 8)
			{
				if (level2Cards.Count > 0)
				{
					deckCard = level2Cards[level2Cards.Count - 1];
					level2Cards.RemoveAt(level2Cards.Count - 1);
					if (level2Cards.Count > 0)
					{
						nextDeckCard = level2Cards[level2Cards.Count - 1];
					}
				}
			}
			else if (index < 12)
			{
				if (level1Cards.Count > 0)
				{
					deckCard = level1Cards[level1Cards.Count - 1];
					level1Cards.RemoveAt(level1Cards.Count - 1);
					if (level1Cards.Count > 0)
					{
						nextDeckCard = level1Cards[level1Cards.Count - 1];
					}
				}
			}
			else if (11 < index && index < 14)
			{
				if (level3Cards_east.Count > 0)
				{
					deckCard = level3Cards_east[level3Cards_east.Count - 1];
					level3Cards_east.RemoveAt(level3Cards_east.Count - 1);
					if (level3Cards_east.Count > 0)
					{
						nextDeckCard = level3Cards_east[level3Cards_east.Count - 1];
					}
				}
			}
			else if (13 < index && index < 16)
			{
				if (level2Cards_east.Count > 0)
				{
					deckCard = level2Cards_east[level2Cards_east.Count - 1];
					level2Cards_east.RemoveAt(level2Cards_east.Count - 1);
					if (level2Cards_east.Count > 0)
					{
						nextDeckCard = level2Cards_east[level2Cards_east.Count - 1];
					}
				}
			}
			else if (15 < index && index < 18 && level1Cards_east.Count > 0)
			{
				deckCard = level1Cards_east[level1Cards_east.Count - 1];
				level1Cards_east.RemoveAt(level1Cards_east.Count - 1);
				if (level1Cards_east.Count > 0)
				{
					nextDeckCard = level1Cards_east[level1Cards_east.Count - 1];
				}
			}
			if (deckCard == null)
			{
				return null;
			}
			// The card now on top of the deck is moved 4 units right and 4 down.
			if (nextDeckCard != null)
			{
				Vector3 localPosition = nextDeckCard.transform.localPosition;
				localPosition.x += 4f;
				localPosition.y -= 4f;
				nextDeckCard.transform.localPosition = localPosition;
			}
			GameObject cardObj = UnityEngine.Object.Instantiate(Prefab_card);
			if (needShowEastCard)
			{
				// Shrinks the card to 93% in x and y when 18 slots are shown; z scale is set to 1.
				cardObj.transform.localScale = new Vector3(cardObj.transform.localScale.x * 0.93f, cardObj.transform.localScale.y * 0.93f, 1f);
			}
			Transform slot = null;
			// Slot transforms come from cardGroup_east when the extra rows are shown, so that
			// group must have a child for every index used; otherwise they come from cardGroup.
			slot = ((!needShowEastCard) ? cardGroup.transform.GetChild(index) : cardGroup_east.transform.GetChild(index));
			// The bean is read from the deck object, which is destroyed further down, and is
			// shared by the new card.
			CardBean bean = deckCard.GetComponent<Card>().bean;
			Image cardBg = cardObj.GetComponent<Image>();
			switch (bean.fcolor)
			{
				case 1:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_white1;
							break;
						case 2:
							cardBg.sprite = bg_white2;
							break;
						case 3:
							cardBg.sprite = bg_white3;
							break;
						default:
							break;
					}
					break;
				case 2:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_blue1;
							break;
						case 2:
							cardBg.sprite = bg_blue2;
							break;
						case 3:
							cardBg.sprite = bg_blue3;
							break;
						default:
							break;
					}
					break;
				case 3:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_green1;
							break;
						case 2:
							cardBg.sprite = bg_green2;
							break;
						case 3:
							cardBg.sprite = bg_green3;
							break;
						default:
							break;
					}
					break;
				case 4:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_red1;
							break;
						case 2:
							cardBg.sprite = bg_red2;
							break;
						case 3:
							cardBg.sprite = bg_red3;
							break;
						default:
							break;
					}
					break;
				case 5:
					switch (bean.level)
					{
						case 1:
							cardBg.sprite = bg_brown1;
							break;
						case 2:
							cardBg.sprite = bg_brown2;
							break;
						case 3:
							cardBg.sprite = bg_brown3;
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
			if (bean.score > 0)
			{
				Transform scoreBadge = cardObj.transform.GetChild(0);
				scoreBadge.gameObject.SetActive(value: true);
				Image scoreImage = scoreBadge.GetComponent<Image>();
				switch (bean.score)
				{
					case 1:
						scoreImage.sprite = num1_stone;
						break;
					case 2:
						scoreImage.sprite = num2_stone;
						break;
					case 3:
						scoreImage.sprite = num3_stone;
						break;
					case 4:
						scoreImage.sprite = num4_stone;
						break;
					case 5:
						scoreImage.sprite = num5_stone;
						break;
					case 6:
						scoreImage.sprite = num6_stone;
						break;
					case 7:
						scoreImage.sprite = num7_stone;
						break;
					default:
						break;
				}
			}
			if (bean.special > 0)
			{
				Transform specialMarks = cardObj.transform.GetChild(7);
				switch (bean.special)
				{
					case 1:
						cardBg.sprite = bg_anyColor1;
						break;
					case 2:
						cardBg.sprite = bg_goldCard;
						break;
					case 3:
						specialMarks.GetChild(0).gameObject.SetActive(value: true);
						break;
					case 4:
						specialMarks.GetChild(2).gameObject.SetActive(value: true);
						break;
					case 5:
						specialMarks.GetChild(1).gameObject.SetActive(value: true);
						break;
					default:
						break;
				}
				if (bean.level == 2 && bean.special != 4)
				{
					switch (bean.fcolor)
					{
						case 1:
							cardBg.sprite = bg_whiteEast2;
							break;
						case 2:
							cardBg.sprite = bg_blueEast2;
							break;
						case 3:
							cardBg.sprite = bg_greenEast2;
							break;
						case 4:
							cardBg.sprite = bg_redEast2;
							break;
						case 5:
							cardBg.sprite = bg_brownEast2;
							break;
						case 6:
							cardBg.sprite = bg_anyColor2;
							break;
						default:
							break;
					}
				}
			}
			if (bean.fnum == 2)
			{
				switch (bean.fcolor)
				{
					case 1:
						cardBg.sprite = bg_whiteEast2;
						break;
					case 2:
						cardBg.sprite = bg_blueEast2;
						break;
					case 3:
						cardBg.sprite = bg_greenEast2;
						break;
					case 4:
						cardBg.sprite = bg_redEast2;
						break;
					case 5:
						cardBg.sprite = bg_brownEast2;
						break;
					case 6:
						cardBg.sprite = bg_anyColor2;
						break;
					default:
						break;
				}
			}
			if (bean.rcolor > 0)
			{
				Transform requiredColorMarks = cardObj.transform.GetChild(7).GetChild(3);
				requiredColorMarks.gameObject.SetActive(value: true);
				Image image = null;
				for (int i = 0; i < requiredColorMarks.childCount; i++)
				{
					image = requiredColorMarks.GetChild(i).GetChild(0).GetComponent<Image>();
					switch (bean.rcolor)
					{
						case 1:
							image.sprite = bg_whiteCardNum;
							break;
						case 2:
							image.sprite = bg_blueCardNum;
							break;
						case 3:
							image.sprite = bg_greenCardNum;
							break;
						case 4:
							image.sprite = bg_redCardNum;
							break;
						case 5:
							image.sprite = bg_brownCardNum;
							break;
						default:
							break;
					}
				}
			}
			Transform costIcon = null;
			int[] costs = new int[5]
			{
			bean.white,
			bean.blue,
			bean.green,
			bean.red,
			bean.brown
			};
			int costSlot = 1;
			for (int j = 0; j < costs.Length; j++)
			{
				int cost = costs[j];
				if (cost > 0)
				{
					Transform costView = cardObj.transform.GetChild(costSlot);
					costView.gameObject.SetActive(value: true);
					costIcon = costView.GetChild(0);
					Text costText = costView.GetChild(1).GetComponent<Text>();
					costText.text = cost.ToString();
					Image costImage = costIcon.GetComponent<Image>();
					switch (j)
					{
						case 0:
							costImage.sprite = bg_whiteStoneNum;
							costText.color = CommonFunc.HexToColor("717171FF");
							break;
						case 1:
							costImage.sprite = bg_blueStoneNum;
							costText.color = CommonFunc.HexToColor("AEFCFFFF");
							break;
						case 2:
							costImage.sprite = bg_greenStoneNum;
							costText.color = CommonFunc.HexToColor("E3FFBCFF");
							break;
						case 3:
							costImage.sprite = bg_redStoneNum;
							costText.color = CommonFunc.HexToColor("FFD7B6FF");
							break;
						case 4:
							costImage.sprite = bg_brownStoneNum;
							costText.color = CommonFunc.HexToColor("FFB866FF");
							break;
						default:
							break;
					}
					costSlot++;
				}
			}
			Card card = cardObj.GetComponent<Card>();
			card.bean = bean;
			// index links the card back to its showCards slot.
			card.index = index;
			card.state = CardState.IsShowing;
			card.clickCallBack = new Action<Card>(clickCard);
			card.longTapCallBack = new Action<Card>(longTapCard);
			showCards[index] = cardObj;
			// Runs after the card is stored, so the highlight refresh includes the new card.
			HandleCardHighlight(index_turn == meSeat);
			// The card starts turned 60 degrees about y at the deck object's position, converted
			// into showCardsLayer local space. It then turns flat while sliding 70 units right,
			// and finally moves to its slot; Join steps run together and Append runs after them,
			// about 2 × AnimationTime in total.
			cardObj.transform.Rotate(new Vector3(0f, 60f, 0f));
			cardObj.transform.SetParent(showCardsLayer.transform, worldPositionStays: false);
			// The deck object's position is read before Destroy is called on it on the next line.
			cardObj.transform.localPosition = showCardsLayer.transform.InverseTransformPoint(deckCard.transform.position);
			UnityEngine.Object.Destroy(deckCard);
			// Last sibling draws the new card above the other showing cards during the move.
			cardObj.transform.SetAsLastSibling();
			Sequence sequence = DOTween.Sequence();
			sequence.Join(cardObj.transform.DORotate(new Vector3(0f, 0f, 0f), AnimationTime));
			Vector3 slidePosition = cardObj.transform.localPosition;
			slidePosition.x += 70f;
			sequence.Join(cardObj.transform.DOMove(showCardsLayer.transform.TransformPoint(slidePosition), AnimationTime));
			return sequence.Append(cardObj.transform.DOMove(slot.position, AnimationTime));
		}

		/// <summary>
		/// Handles a local tap on a gem. History mode ignores it. Guide mode accepts only stone 15
		/// + guidePageStep on page 1 while the step is below 3 (at step 1 only stone 16) and
		/// advances the guide before continuing. Input is accepted only in PlayerTurn or
		/// ChooseExtStone.
		/// </summary>
		private void clickStone(Stone stoneScript)
		{
			if (GameRuleSetting.instance().mode == GameMode.History)
			{
				return;
			}
			if (GameRuleSetting.instance().mode == GameMode.Guide)
			{
				if (guidePageIndex == 1 && stoneScript.index == 15 + guidePageStep && guidePageStep < 3)
				{
					StartNextGuideStep();
				}
				else
				{
					return;
				}
			}
			if (state != GameState.PlayerTurn && state != GameState.ChooseExtStone)
			{
				return;
			}
			UserActionBean actionBean = me.GetComponent<Player>().actionBean;
			// A tap on the stone with index 20 acts only when that stone is the held stone_gold;
			// it returns both the stone and the pending card.
			if (stoneScript.index == 20)
			{
				if (stoneScript.gameObject == actionBean.stone_gold)
				{
					sendBackStone(actionBean.stone_gold);
					sendBackCard();
				}
				return;
			}
			// Tapping a stone already chosen returns it, so taps toggle a choice.
			if (stoneScript.choosed)
			{
				sendBackStone(stoneScript.gameObject);
				return;
			}
			// Picking a stone cancels any pending card choice. The send-back used depends on the
			// card's state, the paste-card chooser closes for specials 1 and 3, and any held
			// stone_gold is returned.
			if (actionBean.card_click != null)
			{
				Card clickedCard = actionBean.card_click.GetComponent<Card>();
				if (clickedCard.state == CardState.IsOrder)
				{
					SendBackOrderCard();
					if (clickedCard.bean.special == 1 || clickedCard.bean.special == 3)
					{
						view_choosePasteCard.SetActive(value: false);
					}
				}
				else if (clickedCard.state == CardState.IsShowing)
				{
					sendBackCard();
					if (clickedCard.bean.special == 1 || clickedCard.bean.special == 3)
					{
						view_choosePasteCard.SetActive(value: false);
					}
				}
				else
				{
					SendBackOrderInCards();
				}
				if (actionBean.stone_gold != null)
				{
					sendBackStone(actionBean.stone_gold);
				}
			}
			// In ChooseExtStone the stone at rejectStoneIndex is refused and only one stone may be
			// picked; each rule shows a toast instead.
			if (state == GameState.ChooseExtStone && stoneScript.index == rejectStoneIndex)
			{
				ShowToast("请选择其他宝石");
				return;
			}
			if (state == GameState.ChooseExtStone && actionBean.stones_click.Count == 1)
			{
				ShowToast("已经选了一个了");
				return;
			}
			if (JudgeStone(me, stoneScript.index))
			{
				// forbidClick blocks further taps while the choose box opens. It is cleared when
				// the box tween completes, or right away when no tween is returned.
				if (forbidClick)
				{
					return;
				}
				forbidClick = true;
				Tweener tweener = OpenChooseBox(me);
				if (tweener != null)
				{
					tweener.onComplete = delegate
					{
						forbidClick = false;
						// After the stone animation the submit button appears once the limit is
						// reached (1 stone in ChooseExtStone, 3 otherwise), or earlier when
						// JudgeHaveStones returns false.
						playerChooseStone(me, stoneScript.index).onComplete += delegate
						{
							if (state == GameState.ChooseExtStone)
							{
								if (actionBean.stones_click.Count == 1 || !JudgeHaveStones())
								{
									ShowSubmitBtn();
								}
							}
							else if (actionBean.stones_click.Count == 3 || !JudgeHaveStones())
							{
								ShowSubmitBtn();
							}
						};
					};
					return;
				}
				// With no choose-box tween, the stone is taken at once and the same submit check
				// follows.
				forbidClick = false;
				playerChooseStone(me, stoneScript.index).onComplete += delegate
				{
					if (state == GameState.ChooseExtStone)
					{
						if (actionBean.stones_click.Count == 1 || !JudgeHaveStones())
						{
							ShowSubmitBtn();
						}
					}
					else if (actionBean.stones_click.Count == 3 || !JudgeHaveStones())
					{
						ShowSubmitBtn();
					}
				};
			}
		}

		/// <summary>
		/// Returns the stone linked to a DeleteStone tap after playing sound 5; in Guide mode the
		/// tap is ignored.
		/// </summary>
		private void clickDeleteStone(DeleteStone deleteStoneScript)
		{
			if (GameRuleSetting.instance().mode == GameMode.Guide)
			{
				return;
			}
			audioPlayer.playSound(audioPlayer.sounds[5]);
			GameObject stone = deleteStoneScript.stone;
			sendBackStone(stone);
		}
	}
}
