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
					GameObject gameObject = UnityEngine.Object.Instantiate(Prefab_skillcard);
					Image component = gameObject.GetComponent<Image>();
					switch (skillCardBean.id)
					{
						case 1:
							component.sprite = bg_skill1;
							break;
						case 2:
							component.sprite = bg_skill2;
							break;
						case 3:
							component.sprite = bg_skill3;
							break;
						case 4:
							component.sprite = bg_skill4;
							break;
						case 5:
							component.sprite = bg_skill5;
							break;
						default:
							break;
					}
					Transform transform = null;
					int[] array = new int[5]
					{
					skillCardBean.white,
					skillCardBean.blue,
					skillCardBean.green,
					skillCardBean.red,
					skillCardBean.brown
					};
					int num = 0;
					int num2 = 0;
					while (num2 < array.Length)
					{
						int num3 = array[num2];
						if (num3 > 0)
						{
							Transform child = gameObject.transform.GetChild(num);
							child.gameObject.SetActive(value: true);
							transform = child.GetChild(0);
							Text component2 = child.GetChild(1).GetComponent<Text>();
							component2.text = num3.ToString();
							Image component3 = transform.GetComponent<Image>();
							switch (num2)
							{
								case 0:
									component3.sprite = bg_whiteCardNum;
									component2.color = CommonFunc.HexToColor("717171FF");
									break;
								case 1:
									component3.sprite = bg_blueCardNum;
									component2.color = CommonFunc.HexToColor("AEFCFFFF");
									break;
								case 2:
									component3.sprite = bg_greenCardNum;
									component2.color = CommonFunc.HexToColor("E3FFBCFF");
									break;
								case 3:
									component3.sprite = bg_redCardNum;
									component2.color = CommonFunc.HexToColor("FFD7B6FF");
									break;
								case 4:
									component3.sprite = bg_brownCardNum;
									component2.color = CommonFunc.HexToColor("FFB866FF");
									break;
								default:
									break;
							}
							num++;
						}
						num2++;
					}
					SkillCard component4 = gameObject.GetComponent<SkillCard>();
					component4.bean = skillCardBean;
					component4.longTapCallBack = new Action<SkillCard>(longTapSkillCard);
					showSkills[i] = gameObject;
					Transform transform2 = cardGroup.transform.GetChild(32 + i);
					gameObject.transform.SetParent(stonesLayer.transform, worldPositionStays: false);
					gameObject.transform.localPosition = transform2.localPosition;
					if (animated)
					{
						DOTween.Sequence().Append(gameObject.transform.DOScale(1.1f, AnimationTime)).Append(gameObject.transform.DOScale(1f, AnimationTime));
					}
				}
			}
		}

		private void showPlayerSkillMark()
		{
			for (int i = 0; i < GameRuleSetting.instance().gameRule.num; i++)
			{
				GameObject gameObject = playersLayer.transform.GetChild(i).GetChild(8).gameObject;
				gameObject.SetActive(value: true);
			}
		}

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

		private void startTurn()
		{
			// The active player is moved to last sibling so its panel and the choose box draw
			// above the other players.
			GameObject player_turn = players[index_turn];
			player_turn.transform.SetAsLastSibling();
			HighlightTurePlayer(player_turn);
			if (me == player_turn)
			{
				// Only the human's turn bumps stepCount; computer turns leave it unchanged.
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
				GameObject gameObject = null;
				// Scans the face-up rows in slot order, so the lowest-index affordable card is
				// bought, not the best one.
				foreach (GameObject obj in showCards)
				{
					if (obj != null)
					{
						Card component = obj.GetComponent<Card>();
						if (judgeCard(player_turn, component.bean))
						{
							gameObject = obj;
							break;
						}
					}
				}
				CardBean cardReach_order = null;
				// Reserved cards are checked only when no face-up card is affordable.
				foreach (CardBean want in computer.bean.wanteds)
				{
					if (judgeCard(player_turn, want))
					{
						cardReach_order = want;
						break;
					}
				}
				if (gameObject != null)
				{
					Card cardScript = gameObject.GetComponent<Card>();
					{
						// The action runs in the choose-box tween's onComplete; if OpenChooseBox
						// returns null nothing is scheduled and the turn stalls in GameState.Wait.
						Tweener tweener = OpenChooseBox(player_turn);
						if (tweener != null)
						{
							tweener.onComplete = delegate
							{
								// isWanted is cleared so cardClick treats this as a purchase, not
								// a reservation.
								actionBean.isWanted = false;
								cardScript.cardClick();
							};
						}
						return;
					}
				}
				if (cardReach_order != null)
				{
					Tweener tweener2 = OpenChooseBox(player_turn);
					if (tweener2 != null)
					{
						tweener2.onComplete = delegate
						{
							AddWanted(computer, cardReach_order);
							clickRejectCard();
						};
					}
					return;
				}
				// Seed for the cheapest-card search. If slot 0 is empty (its deck ran out) this is
				// null and the first non-empty slot becomes the seed.
				GameObject gameObject2 = showCards[0];
				foreach (GameObject obj2 in showCards)
				{
					if (obj2 != null)
					{
						// Compares against the running minimum; a strict ">" keeps the earliest
						// card on ties.
						Card component2 = (gameObject2 != null) ? gameObject2.GetComponent<Card>() : null;
						Card component3 = obj2.GetComponent<Card>();
						if (component2 == null || component2.bean.stonesNeed() > component3.bean.stonesNeed())
						{
							gameObject2 = obj2;
						}
					}
				}
				Card cardScript2 = gameObject2.GetComponent<Card>();
				// Reserve branch: e.g. 8 gems held and 2 reserves, so the computer reserves the
				// cheapest face-up card instead of taking more gems.
				if (computer.bean.stones.allStoneNum() >= 8 && computer.bean.wanteds.Count < 3)
				{
					if (cardScript2 != null)
					{
						// isWanted is set before cardClick so the click reserves the card rather
						// than buying it.
						actionBean.isWanted = true;
						Tweener tweener2 = OpenChooseBox(player_turn);
						if (tweener2 != null)
						{
							tweener2.onComplete = delegate
							{
								cardScript2.cardClick();
							};
						}
						return;
					}
				}
				else
				{
					// Counts gems taken in the current fallback round; it starts at 0 and the
					// delegate below re-runs itself through tween callbacks.
					int hasChoose = 0;
					Tweener tweener2 = OpenChooseBox(player_turn);
					TweenCallback action = null;
					// action is declared before it is assigned so the delegate can chain itself
					// onto lastTween.onComplete.
					action = delegate
					{
						Tween lastTween = null;
						ArrayList arrayList = judgeStone(computer);
						// judgeStone's first three entries are taken as three distinct gem picks;
						// with at least three the turn takes them and then buys, reserves or ends.
						if (arrayList.Count >= 3)
						{
							int[] array3 = new int[3]
							{
							(int)arrayList[0],
							(int)arrayList[1],
							(int)arrayList[2]
							};
							for (int i = 0; i < 3; i++)
							{
								int num5 = array3[i];
								lastTween = addChooseStone(player_turn, num5);
							}
							if (lastTween != null)
							{
								lastTween.onComplete += delegate
								{
									if (cardScript2 == null)
									{
										EndTurn();
									}
									else if (UnityEngine.Random.Range(0, 100) < 50)
									{
										clickRejectCard();
									}
									else
									{
										cardScript2.cardClick();
									}
								};
							}
							return;
						}
						// Fallback rounds: hasChoose == 0 tries index set 13–15, hasChoose == 1
						// tries 22–24. Each index is the gem checked with isStoneTaken.
						if (hasChoose < 2)
						{
							int[] array5 = null;
							if (hasChoose == 0)
							{
								array5 = new int[3]
								{
								13,
								14,
								15
								};
							}
							if (hasChoose == 1)
							{
								array5 = new int[3]
								{
								22,
								23,
								24
								};
							}
							int num6 = 0;
							// Looks for the first index whose gem is still available; if all are
							// taken the loop exits without choosing.
							while (true)
							{
								if (num6 < array5.Length)
								{
									int num7 = array5[num6];
									if (isStoneTaken(num7))
									{
										num6++;
										continue;
									}
								}
								else
								{
									break;
								}
								// Reached only when some index is free. hasChoose is reset and
								// then counts the gems actually taken this round, which selects
								// the next round's index set.
								hasChoose = 0;
								foreach (int num9 in array5)
								{
									if (!isStoneTaken(num9))
									{
										lastTween = addChooseStone(player_turn, num9);
										hasChoose++;
									}
								}
								break;
							}
							// When nothing was chosen lastTween stays null, so the chain stops and
							// EndTurn is never called from this path.
							if (lastTween != null)
							{
								lastTween.onComplete += action;
							}
						}
						else
						{
							EndTurn();
						}
					};
					// The first round starts only after the choose box has opened; tweener2 must
					// be non-null here, unlike the other branches.
					tweener2.onComplete = action;
					return;
				}
			}
		}

		private void HighlightTurePlayer(GameObject thePlayer)
		{
			foreach (GameObject gameObject in players)
			{
				// Child 0 of each player panel is the turn highlight; exactly one panel shows it.
				gameObject.transform.GetChild(0).gameObject.SetActive(gameObject == thePlayer);
			}
		}

		/// <summary>
		/// Builds a copy of a reserved card for another player and sends it to their reserve area
		/// through ChooseOrderCard. The card is marked IsOrder with index 100 so it is never taken
		/// for a face-up slot.
		/// </summary>
		private Tweener otherPlayerChooseOrder(GameObject thePlayer, CardBean bean)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(Prefab_card);
			Image component = gameObject.GetComponent<Image>();
			switch (bean.fcolor)
			{
				case 1:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_white1;
							break;
						case 2:
							component.sprite = bg_white2;
							break;
						case 3:
							component.sprite = bg_white3;
							break;
						default:
							break;
					}
					break;
				case 2:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_blue1;
							break;
						case 2:
							component.sprite = bg_blue2;
							break;
						case 3:
							component.sprite = bg_blue3;
							break;
						default:
							break;
					}
					break;
				case 3:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_green1;
							break;
						case 2:
							component.sprite = bg_green2;
							break;
						case 3:
							component.sprite = bg_green3;
							break;
						default:
							break;
					}
					break;
				case 4:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_red1;
							break;
						case 2:
							component.sprite = bg_red2;
							break;
						case 3:
							component.sprite = bg_red3;
							break;
						default:
							break;
					}
					break;
				case 5:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_brown1;
							break;
						case 2:
							component.sprite = bg_brown2;
							break;
						case 3:
							component.sprite = bg_brown3;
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
				Transform child = gameObject.transform.GetChild(0);
				child.gameObject.SetActive(value: true);
				Image component2 = child.GetComponent<Image>();
				switch (bean.score)
				{
					case 1:
						component2.sprite = num1_stone;
						break;
					case 2:
						component2.sprite = num2_stone;
						break;
					case 3:
						component2.sprite = num3_stone;
						break;
					case 4:
						component2.sprite = num4_stone;
						break;
					case 5:
						component2.sprite = num5_stone;
						break;
					case 6:
						component2.sprite = num6_stone;
						break;
					case 7:
						component2.sprite = num7_stone;
						break;
					default:
						break;
				}
			}
			// Special 1 and 2 replace the background; 3–5 turn on badges under child 7.
			if (bean.special > 0)
			{
				Transform child2 = gameObject.transform.GetChild(7);
				switch (bean.special)
				{
					case 1:
						component.sprite = bg_anyColor1;
						break;
					case 2:
						component.sprite = bg_goldCard;
						break;
					case 3:
						child2.GetChild(0).gameObject.SetActive(value: true);
						break;
					case 4:
						child2.GetChild(2).gameObject.SetActive(value: true);
						break;
					case 5:
						child2.GetChild(1).gameObject.SetActive(value: true);
						break;
					default:
						break;
				}
				// Level-2 special cards, except special 4, switch to the East level-2 background,
				// overriding what special set above.
				if (bean.level == 2 && bean.special != 4)
				{
					switch (bean.fcolor)
					{
						case 1:
							component.sprite = bg_whiteEast2;
							break;
						case 2:
							component.sprite = bg_blueEast2;
							break;
						case 3:
							component.sprite = bg_greenEast2;
							break;
						case 4:
							component.sprite = bg_redEast2;
							break;
						case 5:
							component.sprite = bg_brownEast2;
							break;
						case 6:
							component.sprite = bg_anyColor2;
							break;
						default:
							break;
					}
				}
			}
			// Cards worth two of their colour also use the East level-2 background; this runs
			// last, so it overrides the choices above.
			if (bean.fnum == 2)
			{
				switch (bean.fcolor)
				{
					case 1:
						component.sprite = bg_whiteEast2;
						break;
					case 2:
						component.sprite = bg_blueEast2;
						break;
					case 3:
						component.sprite = bg_greenEast2;
						break;
					case 4:
						component.sprite = bg_redEast2;
						break;
					case 5:
						component.sprite = bg_brownEast2;
						break;
					case 6:
						component.sprite = bg_anyColor2;
						break;
					default:
						break;
				}
			}
			if (bean.rcolor > 0)
			{
				Transform child3 = gameObject.transform.GetChild(7).GetChild(3);
				child3.gameObject.SetActive(value: true);
				Image image = null;
				for (int i = 0; i < child3.childCount; i++)
				{
					image = child3.GetChild(i).GetChild(0).GetComponent<Image>();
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
			Transform transform = null;
			int[] array = new int[5]
			{
			bean.white,
			bean.blue,
			bean.green,
			bean.red,
			bean.brown
			};
			// Cost slots start at child 1 because child 0 is the score badge; non-zero costs fill
			// consecutive slots, so a card costing only red and brown uses children 1 and 2.
			int num = 1;
			for (int j = 0; j < array.Length; j++)
			{
				int num2 = array[j];
				if (num2 > 0)
				{
					Transform child4 = gameObject.transform.GetChild(num);
					child4.gameObject.SetActive(value: true);
					transform = child4.GetChild(0);
					Text component3 = child4.GetChild(1).GetComponent<Text>();
					component3.text = num2.ToString();
					Image component4 = transform.GetComponent<Image>();
					switch (j)
					{
						case 0:
							component4.sprite = bg_whiteStoneNum;
							component3.color = CommonFunc.HexToColor("717171FF");
							break;
						case 1:
							component4.sprite = bg_blueStoneNum;
							component3.color = CommonFunc.HexToColor("AEFCFFFF");
							break;
						case 2:
							component4.sprite = bg_greenStoneNum;
							component3.color = CommonFunc.HexToColor("E3FFBCFF");
							break;
						case 3:
							component4.sprite = bg_redStoneNum;
							component3.color = CommonFunc.HexToColor("FFD7B6FF");
							break;
						case 4:
							component4.sprite = bg_brownStoneNum;
							component3.color = CommonFunc.HexToColor("FFB866FF");
							break;
						default:
							break;
					}
					num++;
				}
			}
			Card component5 = gameObject.GetComponent<Card>();
			component5.bean = bean;
			component5.index = 100;
			component5.state = CardState.IsOrder;
			return ChooseOrderCard(thePlayer, gameObject);
		}

		/// <summary>
		/// Deals the top card of the matching deck into face-up slot index. Slots 0–3 take level 3,
		/// 4–7 level 2 and 8–11 level 1; with the East rows, 12–13, 14–15 and 16–17 take East
		/// levels 3, 2 and 1. Returns null and leaves the slot untouched when that deck is empty.
		/// </summary>
		private Sequence addCard(int index)
		{
			GameObject gameObject = null;
			GameObject gameObject2 = null;
			if (index < 4)
			{
				if (level3Cards.Count > 0)
				{
					gameObject = level3Cards[level3Cards.Count - 1];
					level3Cards.RemoveAt(level3Cards.Count - 1);
					if (level3Cards.Count > 0)
					{
						gameObject2 = level3Cards[level3Cards.Count - 1];
					}
				}
			}
			else if (index < 8)
			{
				if (level2Cards.Count > 0)
				{
					gameObject = level2Cards[level2Cards.Count - 1];
					level2Cards.RemoveAt(level2Cards.Count - 1);
					if (level2Cards.Count > 0)
					{
						gameObject2 = level2Cards[level2Cards.Count - 1];
					}
				}
			}
			else if (index < 12)
			{
				if (level1Cards.Count > 0)
				{
					gameObject = level1Cards[level1Cards.Count - 1];
					level1Cards.RemoveAt(level1Cards.Count - 1);
					if (level1Cards.Count > 0)
					{
						gameObject2 = level1Cards[level1Cards.Count - 1];
					}
				}
			}
			else if (11 < index && index < 14)
			{
				if (level3Cards_east.Count > 0)
				{
					gameObject = level3Cards_east[level3Cards_east.Count - 1];
					level3Cards_east.RemoveAt(level3Cards_east.Count - 1);
					if (level3Cards_east.Count > 0)
					{
						gameObject2 = level3Cards_east[level3Cards_east.Count - 1];
					}
				}
			}
			else if (13 < index && index < 16)
			{
				if (level2Cards_east.Count > 0)
				{
					gameObject = level2Cards_east[level2Cards_east.Count - 1];
					level2Cards_east.RemoveAt(level2Cards_east.Count - 1);
					if (level2Cards_east.Count > 0)
					{
						gameObject2 = level2Cards_east[level2Cards_east.Count - 1];
					}
				}
			}
			else if (15 < index && index < 18 && level1Cards_east.Count > 0)
			{
				gameObject = level1Cards_east[level1Cards_east.Count - 1];
				level1Cards_east.RemoveAt(level1Cards_east.Count - 1);
				if (level1Cards_east.Count > 0)
				{
					gameObject2 = level1Cards_east[level1Cards_east.Count - 1];
				}
			}
			if (gameObject == null)
			{
				return null;
			}
			if (gameObject2 != null)
			{
				Vector3 localPosition = gameObject2.transform.localPosition;
				localPosition.x += 4f;
				localPosition.y -= 4f;
				gameObject2.transform.localPosition = localPosition;
			}
			GameObject gameObject3 = UnityEngine.Object.Instantiate(Prefab_card);
			if (needShowEastCard)
			{
				// With 18 slots the cards are scaled by 0.93 to fit the wider layout.
				gameObject3.transform.localScale = new Vector3(gameObject3.transform.localScale.x * 0.93f, gameObject3.transform.localScale.y * 0.93f, 1f);
			}
			Transform transform = null;
			// Slot anchors come from cardGroup_east when the East rows are shown, so the same
			// index maps to a different position.
			transform = ((!needShowEastCard) ? cardGroup.transform.GetChild(index) : cardGroup_east.transform.GetChild(index));
			CardBean bean = gameObject.GetComponent<Card>().bean;
			Image component = gameObject3.GetComponent<Image>();
			switch (bean.fcolor)
			{
				case 1:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_white1;
							break;
						case 2:
							component.sprite = bg_white2;
							break;
						case 3:
							component.sprite = bg_white3;
							break;
						default:
							break;
					}
					break;
				case 2:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_blue1;
							break;
						case 2:
							component.sprite = bg_blue2;
							break;
						case 3:
							component.sprite = bg_blue3;
							break;
						default:
							break;
					}
					break;
				case 3:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_green1;
							break;
						case 2:
							component.sprite = bg_green2;
							break;
						case 3:
							component.sprite = bg_green3;
							break;
						default:
							break;
					}
					break;
				case 4:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_red1;
							break;
						case 2:
							component.sprite = bg_red2;
							break;
						case 3:
							component.sprite = bg_red3;
							break;
						default:
							break;
					}
					break;
				case 5:
					switch (bean.level)
					{
						case 1:
							component.sprite = bg_brown1;
							break;
						case 2:
							component.sprite = bg_brown2;
							break;
						case 3:
							component.sprite = bg_brown3;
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
				Transform child = gameObject3.transform.GetChild(0);
				child.gameObject.SetActive(value: true);
				Image component2 = child.GetComponent<Image>();
				switch (bean.score)
				{
					case 1:
						component2.sprite = num1_stone;
						break;
					case 2:
						component2.sprite = num2_stone;
						break;
					case 3:
						component2.sprite = num3_stone;
						break;
					case 4:
						component2.sprite = num4_stone;
						break;
					case 5:
						component2.sprite = num5_stone;
						break;
					case 6:
						component2.sprite = num6_stone;
						break;
					case 7:
						component2.sprite = num7_stone;
						break;
					default:
						break;
				}
			}
			if (bean.special > 0)
			{
				Transform child2 = gameObject3.transform.GetChild(7);
				switch (bean.special)
				{
					case 1:
						component.sprite = bg_anyColor1;
						break;
					case 2:
						component.sprite = bg_goldCard;
						break;
					case 3:
						child2.GetChild(0).gameObject.SetActive(value: true);
						break;
					case 4:
						child2.GetChild(2).gameObject.SetActive(value: true);
						break;
					case 5:
						child2.GetChild(1).gameObject.SetActive(value: true);
						break;
					default:
						break;
				}
				if (bean.level == 2 && bean.special != 4)
				{
					switch (bean.fcolor)
					{
						case 1:
							component.sprite = bg_whiteEast2;
							break;
						case 2:
							component.sprite = bg_blueEast2;
							break;
						case 3:
							component.sprite = bg_greenEast2;
							break;
						case 4:
							component.sprite = bg_redEast2;
							break;
						case 5:
							component.sprite = bg_brownEast2;
							break;
						case 6:
							component.sprite = bg_anyColor2;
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
						component.sprite = bg_whiteEast2;
						break;
					case 2:
						component.sprite = bg_blueEast2;
						break;
					case 3:
						component.sprite = bg_greenEast2;
						break;
					case 4:
						component.sprite = bg_redEast2;
						break;
					case 5:
						component.sprite = bg_brownEast2;
						break;
					case 6:
						component.sprite = bg_anyColor2;
						break;
					default:
						break;
				}
			}
			if (bean.rcolor > 0)
			{
				Transform child3 = gameObject3.transform.GetChild(7).GetChild(3);
				child3.gameObject.SetActive(value: true);
				Image image = null;
				for (int i = 0; i < child3.childCount; i++)
				{
					image = child3.GetChild(i).GetChild(0).GetComponent<Image>();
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
			Transform transform2 = null;
			int[] array = new int[5]
			{
			bean.white,
			bean.blue,
			bean.green,
			bean.red,
			bean.brown
			};
			int num = 1;
			for (int j = 0; j < array.Length; j++)
			{
				int num2 = array[j];
				if (num2 > 0)
				{
					Transform child4 = gameObject3.transform.GetChild(num);
					child4.gameObject.SetActive(value: true);
					transform2 = child4.GetChild(0);
					Text component3 = child4.GetChild(1).GetComponent<Text>();
					component3.text = num2.ToString();
					Image component4 = transform2.GetComponent<Image>();
					switch (j)
					{
						case 0:
							component4.sprite = bg_whiteStoneNum;
							component3.color = CommonFunc.HexToColor("717171FF");
							break;
						case 1:
							component4.sprite = bg_blueStoneNum;
							component3.color = CommonFunc.HexToColor("AEFCFFFF");
							break;
						case 2:
							component4.sprite = bg_greenStoneNum;
							component3.color = CommonFunc.HexToColor("E3FFBCFF");
							break;
						case 3:
							component4.sprite = bg_redStoneNum;
							component3.color = CommonFunc.HexToColor("FFD7B6FF");
							break;
						case 4:
							component4.sprite = bg_brownStoneNum;
							component3.color = CommonFunc.HexToColor("FFB866FF");
							break;
						default:
							break;
					}
					num++;
				}
			}
			Card component5 = gameObject3.GetComponent<Card>();
			component5.bean = bean;
			component5.index = index;
			component5.state = CardState.IsShowing;
			component5.clickCallBack = new Action<Card>(clickCard);
			component5.longTapCallBack = new Action<Card>(longTapCard);
			showCards[index] = gameObject3;
			// Newly dealt cards follow the current highlight state, which is on only during the
			// human's turn.
			HandleCardHighlight(index_turn == meSeat);
			// The card starts turned 60° about Y at the deck's position. The deck object is
			// destroyed once its world position has been copied.
			gameObject3.transform.Rotate(new Vector3(0f, 60f, 0f));
			gameObject3.transform.SetParent(showCardsLayer.transform, worldPositionStays: false);
			gameObject3.transform.localPosition = showCardsLayer.transform.InverseTransformPoint(gameObject.transform.position);
			UnityEngine.Object.Destroy(gameObject);
			gameObject3.transform.SetAsLastSibling();
			Sequence sequence = DOTween.Sequence();
			// Flip and a 70-unit slide out of the deck run together, then the card moves to its
			// slot; callers can chain on the returned sequence.
			sequence.Join(gameObject3.transform.DORotate(new Vector3(0f, 0f, 0f), AnimationTime));
			Vector3 localPosition2 = gameObject3.transform.localPosition;
			localPosition2.x += 70f;
			sequence.Join(gameObject3.transform.DOMove(showCardsLayer.transform.TransformPoint(localPosition2), AnimationTime));
			return sequence.Append(gameObject3.transform.DOMove(transform.position, AnimationTime));
		}

		private void clickStone(Stone stoneScript)
		{
			if (GameRuleSetting.instance().mode == GameMode.History)
			{
				return;
			}
			if (GameRuleSetting.instance().mode == GameMode.Guide)
			{
				// In the guide, only the tutorial's expected gem (15 + step, for the first three
				// steps of page 1) may be tapped; every other tap is ignored.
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
			// Index 20 is the gold gem slot. Tapping the chosen gold gem returns it along with the
			// card being reserved.
			if (stoneScript.index == 20)
			{
				if (stoneScript.gameObject == actionBean.stone_gold)
				{
					sendBackStone(actionBean.stone_gold);
					sendBackCard();
				}
				return;
			}
			// Tapping a gem already picked puts it back instead of picking another.
			if (stoneScript.choosed)
			{
				sendBackStone(stoneScript.gameObject);
				return;
			}
			// Picking a gem cancels any pending card choice, reserve or purchase, and its gold
			// gem, because one turn cannot mix the two actions.
			if (actionBean.card_click != null)
			{
				Card component = actionBean.card_click.GetComponent<Card>();
				if (component.state == CardState.IsOrder)
				{
					SendBackOrderCard();
					if (component.bean.special == 1 || component.bean.special == 3)
					{
						view_choosePasteCard.SetActive(value: false);
					}
				}
				else if (component.state == CardState.IsShowing)
				{
					sendBackCard();
					if (component.bean.special == 1 || component.bean.special == 3)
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
			// In the extra-gem state the gem just returned cannot be taken again, and only one gem
			// may be picked.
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
				// forbidClick blocks a second tap while the choose box is still opening; it is
				// cleared before the pick starts.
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
						playerChooseStone(me, stoneScript.index).onComplete += delegate
						{
							if (state == GameState.ChooseExtStone)
							{
								// Submit appears after one pick in the extra-gem state, after
								// three in a normal turn, or earlier when no more gems can be
								// taken.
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

		private void clickDeleteStone(DeleteStone deleteStoneScript)
		{
			// Returning gems is disabled during the guide.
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
