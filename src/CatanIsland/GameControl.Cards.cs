/*
 * Handles what follows a card play, resource discards against the computer, the rider and
 * longest-road flags, score labels, the end-of-game results and the action buttons, all as part of
 * GameControl. Most visible steps are DOTween sequences, and the game logic that must wait for
 * them runs in the sequence's onComplete. Shared fields such as playerControls, meSeat, turnSeat,
 * actionState, riderSeat, usingCard and dropPlayerSeats tie these methods together. In the game
 * against the computer, the discard flow loops: SingleGamePlayersDropResources starts the
 * discards, and ThePlayerDropResources calls it again when a player's last card has flown away,
 * until no one is left above seven resources.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CatanIsland
{
	public partial class GameControl : AlvaraGameControl
	{
		/// <summary>
		/// The card leaves the hand at once, and its effect runs only when the 1.5 s animation
		/// completes: 0.5 s to the screen point of the world origin while growing to 1.5, a 0.5 s
		/// hold, then 0.5 s to 20 units right of the player's dice at scale 0.8. cardType is
		/// 1-based, so CardImgs is indexed with cardType - 1.
		/// </summary>
		void UseCard(int playerSeat, int cardIndex, Action callBack)
		{
			var playerControl = playerControls[playerSeat];
			// The type is read before RemoveAt, because removing the card shifts every later index
			// down by one.
			var cardType = playerControl.cards[cardIndex].cardType;
			playerControl.cards.RemoveAt(cardIndex);

			// usingCard is a field rather than a local so that ShowGameOver can destroy it if the
			// game ends while it is shown; cases 1 and 4 destroy it here only against the
			// computer.
			usingCard = GameObject.Instantiate(Prefab_UseCard);
			usingCard.GetComponent<Image>().sprite = CardImgs[cardType - 1];
			usingCard.transform.SetParent(layer_adder.transform, false);
			usingCard.transform.position = playerControl.flag.position;
			// Starting at scale zero makes the card grow out of the player's flag.
			usingCard.transform.localScale = Vector3.zero;
			var sequence = DOTween.Sequence();
			sequence.Append(usingCard.transform.DOMove(MainCamera.WorldToScreenPoint(Vector3.zero), 0.5f));
			sequence.Join(usingCard.transform.DOScale(1.5f, 0.5f));
			sequence.AppendInterval(0.5f);
			sequence.Append(usingCard.transform.DOMove(playerControls[playerSeat].dices.position + new Vector3(20f, 0f, 0f), 0.5f));
			sequence.Join(usingCard.transform.DOScale(0.8f, 0.5f));
			sequence.onComplete = () =>
			{
				// Against the computer no server message follows a card: its turn goes on after the effect.
				bool backToTurn = GameSettingControl.Instance().mode == GameMode.Single;
				switch (cardType)
				{
					// The bank panel opens for the local player in every mode; against the
					// computer ToActionState runs first.
					case 1:
						if (backToTurn)
						{
							Destroy(usingCard);
							ToActionState();
						}
						if (playerSeat == meSeat)
							Btn_Bank_Click();
						break;

					case 2:
						// The player's own road card: the slots it can build on light, and two taps lay free
						// roads (CreateRoad's RoadCard branch), the second ends the card.
						if (playerSeat == meSeat)
						{
							// The list is rebuilt only for the local seat; for another seat,
							// whatever FreeRoadLocations already holds is what gets lit below.
							playerControls[playerSeat].FreeRoadLocations.Clear();
							for (int i = 0; i < roadControls.Count; i++)
								if (JudgeCanRoad(playerSeat, roadControls[i]))
									playerControls[playerSeat].FreeRoadLocations.Add(i);
							actionState = PlayerActionState.RoadCard;
							roadCardNum = 0;
						}
						for (int i = 0; i < playerControls[playerSeat].FreeRoadLocations.Count; i++)
						{
							// Moves each candidate road onto layer 0, Unity's Default layer,
							// before it is lit.
							roadControls[playerControls[playerSeat].FreeRoadLocations[i]].gameObject.layer = 0;
							roadControls[playerControls[playerSeat].FreeRoadLocations[i]].ShowColor(0, true);
						}
						break;

					case 3:
						// Clears every highlight and turns useCardControl off before the rider
						// count rises and its label refreshes.
						CancelAllHighlight();
						useCardControl.isOn = false;
						playerControls[playerSeat].riderNum++;
						RefreshPlayerInfo(playerSeat);
						// The holder is the table's riderSeat (-1: nobody yet). The comparison uses >=,
						// so matching the current holder's count passes this check.
						if (riderSeat == -1 || playerControls[playerSeat].riderNum >= playerControls[riderSeat].riderNum)
						{
							// A seat that already holds the flag and is not the local one still
							// takes the else branch: for example, AI seat 1 holds it and plays
							// another rider card, so riderSeat is set to 1 again and the flag
							// animation and toast replay.
							if (playerSeat == meSeat && riderSeat == meSeat)
							{
								ShowToast("你现在已经拥有最多侠客卡标记");
								HighlightCanRobeBuilds(true);
							}
							else
							{
								riderSeat = playerSeat;
								PlayerOwnRiderFlag(playerSeat, () =>
								{
									HighlightCanRobeBuilds(true);
								});
							}
						}
						else
						{
							HighlightCanRobeBuilds(true);
						}
						break;

					// Calls GetResourceFromPlayer with resource type 1 (wood in
					// PlayerDropAResource's numbering) once for each other seat, all with the same
					// 0.2f argument and no callback.
					case 4:
						for (int i = 0; i < playerControls.Count; i++)
						{
							if (i != playerSeat)
							{
								GetResourceFromPlayer(playerSeat, i, 1, 0.2f, null);
							}
						}
						if (backToTurn)
						{
							Destroy(usingCard);
							ToActionState();
						}
						break;

					// Types 5 to 9 have no effect here. ShowPlayersScoreCards treats every type
					// above 4 as a score card, which is revealed at game end.
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
						break;
				}
			};
		}

		/// <summary>
		/// RiderFlag is a single shared object. It grows to 10× at the screen point of the world
		/// origin, then shrinks back to 1× at the player's riderFlag slot, taking 1 s in all, and
		/// the callback runs after that.
		/// </summary>
		void PlayerOwnRiderFlag(int playerSeat, Action callback)
		{
			if (playerSeat == meSeat)
			{
				ShowToast("你获得了最多侠客卡标记");
			}
			else
			{
				ShowToast((playerSeat + 1).ToString() + "号玩家获得了最多侠客卡标记");

			}
			RiderFlag.SetActive(true);
			var sequence = DOTween.Sequence();
			sequence.Append(RiderFlag.transform.DOScale(10f, 0.5f));
			sequence.Join(RiderFlag.transform.DOMove(MainCamera.WorldToScreenPoint(Vector3.zero), 0.5f));
			sequence.Append(RiderFlag.transform.DOScale(1f, 0.5f));
			sequence.Join(RiderFlag.transform.DOMove(playerControls[playerSeat].riderFlag.transform.position, 0.5f));
			sequence.onComplete = () =>
			{
				callback?.Invoke();
			};
		}

		/// <summary>
		/// The given roads blink off and on twice at 0.2 s steps, 0.8 s in all, and the flag then
		/// follows the same 10×-and-back path as RiderFlag, ending at the player's roadFlag slot.
		/// </summary>
		void PlayerOwnLongestRoadFlag(int playerSeat, List<RoadControl> roads, Action callback)
		{
			if (playerSeat == meSeat)
			{
				ShowToast("你获得了最长道路标记");
			}
			else
			{
				ShowToast((playerSeat + 1).ToString() + "号玩家获得了最长道路标记");
			}
			DOTween.Sequence()
			.AppendInterval(0.2f)
			.AppendCallback(() =>
			{
				foreach (var line in roads)
				{
					line.gameObject.SetActive(false);
				}
			})
			.AppendInterval(0.2f)
			.AppendCallback(() =>
			{
				foreach (var line in roads)
				{
					line.gameObject.SetActive(true);
				}
			})
			.AppendInterval(0.2f)
			.AppendCallback(() =>
			{
				foreach (var line in roads)
				{
					line.gameObject.SetActive(false);
				}
			})
			.AppendInterval(0.2f)
			.AppendCallback(() =>
			{
				foreach (var line in roads)
				{
					line.gameObject.SetActive(true);
				}
			}).onComplete = () =>
			{
				RoadFlag.SetActive(true);
				var sequence = DOTween.Sequence();
				sequence.Append(RoadFlag.transform.DOScale(10f, 0.5f));
				sequence.Join(RoadFlag.transform.DOMove(MainCamera.WorldToScreenPoint(Vector3.zero), 0.5f));
				sequence.Append(RoadFlag.transform.DOScale(1f, 0.5f));
				sequence.Join(RoadFlag.transform.DOMove(playerControls[playerSeat].roadFlag.transform.position, 0.5f));
				sequence.onComplete = () =>
				{
					callback?.Invoke();
				};
			};
		}





		/// <summary>
		/// dropPlayerSeats is created on first use and rebuilt from current counts on each call, so
		/// a re-entry after a discard no longer lists a player now at seven or fewer. The threshold
		/// is ResourceCount &gt; 7, so 8 is the smallest hand that must discard.
		/// </summary>
		void SingleGamePlayersDropResources()
		{
			if (dropPlayerSeats == null)
			{
				dropPlayerSeats = new List<int>();
			}
			dropPlayerSeats.Clear();
			for (int i = 0; i < playerControls.Count; i++)
			{
				if (playerControls[i].ResourceCount > 7)
				{
					dropPlayerSeats.Add(i);
				}
			}

			// With nobody left to discard, the robber is placed: the local player places it by
			// tapping a highlighted spot, and the AI seat is given a spot by CatanAIControl.
			if (dropPlayerSeats.Count == 0)
			{
				if (turnSeat == meSeat)
				{
					HighlightCanRobePices(true);
					ShowToastInfo("请点击放置强盗");
				}
				else
				{
					int robePosition = CatanAIControl.Instance().ComputePlaceTheRobe(this, turnSeat);
					PutRobber(robePosition, true, delegate ()
					{
						int robePlayer = CatanAIControl.Instance().ComputeRobePlayer(this, robePosition, turnSeat);
						// -1 means the AI found no player to rob, so the dice are hidden and the
						// AI goes straight on with its turn.
						if (robePlayer == -1)
						{
							dice1.gameObject.SetActive(false);
							dice2.gameObject.SetActive(false);
							AIAction();
						}
						else
						{
							var robePlayerScript = playerControls[robePlayer];

							//随机抢劫一张资源卡
							int resourceType = ComputeRobeResource(robePlayerScript);
							if (robePlayer == meSeat)
							{
								ShowToast("你被抢劫了!");
							}
							GetResourceFromPlayer(turnSeat, robePlayer, resourceType, 0f, delegate ()
							{
								dice1.gameObject.SetActive(false);
								dice2.gameObject.SetActive(false);
								AIAction();
							});
						}
					});
				}
			}
			else
			{
				for (int i = 0; i < dropPlayerSeats.Count; i++)
				{
					var playerScript = playerControls[dropPlayerSeats[i]];
					if (dropPlayerSeats[i] == meSeat)
					{
						// chooseMax uses integer division, so 9 resources gives 4 and 8 gives 4.
						// Use-cards stays disabled while the choice is open.
						Btn_UseCards.interactable = false;
						chooseResourceControl.gameObject.SetActive(true);
						chooseResourceControl.chooseType = 1;
						chooseResourceControl.chooseMax = playerScript.ResourceCount / 2;
						chooseResourceControl.PrepareView();
						ShowToastInfo("请弃资源!");
					}
					else
					{
						// AI discards start at once, and each AI seat's animation runs alongside
						// the others.
						ThePlayerDropResources(dropPlayerSeats[i], CatanAIControl.Instance().ComputeDropCards(this, dropPlayerSeats[i]));
					}
				}
			}

		}

		/// <summary>
		/// PlayerDropAResource lowers each count immediately, and the animations are staggered by
		/// 0.1 s per index: 4 cards start at 0, 0.1, 0.2 and 0.3 s. An empty list plays no sound
		/// and schedules nothing, so SingleGamePlayersDropResources is not re-entered from here.
		/// </summary>
		void ThePlayerDropResources(int playerSeat, List<int> resourceTypes)
		{
			if (resourceTypes.Count > 0)
			{
				audioPlayer.playSound(sound_sendResources);
			}
			for (int i = 0; i < resourceTypes.Count; i++)
			{
				var resourceType = resourceTypes[i];
				var sequence = PlayerDropAResource(playerSeat, resourceType, 0.1f * i);
				if (i == resourceTypes.Count - 1)
				{
					// += keeps the Destroy handler that PlayerDropAResource already set on this
					// sequence.
					sequence.onComplete += () =>
					{
						// This runs only after the last card of this player is animated away. In the
						// game against the computer it re-enters the discard check so the next step
						// waits until this player's discard has finished; online and in a replay the
						// server's (the record's) messages drive the next step.
						if (GameSettingControl.Instance().mode == GameMode.Single)
							SingleGamePlayersDropResources();
					};
				}
			}
		}

		/// <summary>
		/// Types 1 to 5 lower wood, brick, sheep, rice and stone; any other value changes no count
		/// but still indexes Prefabs_UIResource with resourceType - 1. The count falls before the
		/// animation, so the labels update at once. The returned sequence lets the caller attach
		/// its own completion.
		/// </summary>
		Sequence PlayerDropAResource(int playerSeat, int resourceType, float delayTime)
		{
			var playerScript = playerControls[playerSeat];
			switch (resourceType)
			{
				case 1:
					playerControls[playerSeat].wood--;
					break;
				case 2:
					playerControls[playerSeat].brick--;
					break;
				case 3:
					playerControls[playerSeat].sheep--;
					break;
				case 4:
					playerControls[playerSeat].rice--;
					break;
				case 5:
					playerControls[playerSeat].stone--;
					break;
			}
			RefreshPlayerInfo(playerSeat);

			var img = GameObject.Instantiate(Prefabs_UIResource[resourceType - 1]);
			img.transform.SetParent(layer_adder.transform, false);
			img.transform.position = playerScript.flag.position;

			var sequence = DOTween.Sequence();
			sequence.AppendInterval(delayTime);
			// The image flies to the robber's screen position over 1 s while shrinking to 0.5, and
			// it is destroyed on completion.
			sequence.Append(img.transform.DOMove(MainCamera.WorldToScreenPoint(Robber.transform.position), 1f));
			sequence.Join(img.transform.DOScale(0.5f, 1f));
			sequence.onComplete = () =>
			{
				Destroy(img);
			};
			return sequence;
		}

		/// <summary>
		/// The four buy buttons follow the local seat's affordability checks, whichever seat's turn
		/// it is.
		/// </summary>
		void HighLightEnableActions()
		{
			var curTurnPlayer = playerControls[meSeat];

			Btn_road.interactable = JudgeCanBuyRoad(meSeat);
			Btn_build.interactable = JudgeCanBuyBuild(meSeat);
			Btn_levelUpBuild.interactable = JudgeCanBuyLevelUpBuild(meSeat);
			Btn_BuyCard.interactable = JudgeCanBuyCard(meSeat);
		}

		/// <summary>
		/// All three placement highlights are cleared first, so only the chosen kind is lit. Values
		/// outside 1 to 4 only clear them.
		/// </summary>
		void ChooseAction(int actionType)
		{
			HighlightCanBuildsLocations(false);
			HighlightCanRoadLocations(false);
			HighlightCanLevelUpBuilds(false);

			switch (actionType)
			{
				case 1:
					ShowToastInfo("请点击放置建筑!");
					HighlightCanBuildsLocations(true);
					break;
				case 2:
					ShowToastInfo("请点击修建道路");
					HighlightCanRoadLocations(true);
					break;
				case 3:
					ShowToastInfo("请点击升级建筑!");
					HighlightCanLevelUpBuilds(true);
					break;
				case 4:
					// The card purchase waits in actionBeanHold behind the confirm view;
					// Btn_Cancel_Click drops it.
					actionBeanHold = new PlayerActionBean();
					actionBeanHold.playerId = NetManager.Instance().userData.userid;
					actionBeanHold.actionType = (int)PlayerBehavior.BUYCARD;

					view_Sure.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// Disables the four buy buttons and clears all five kinds of board highlight.
		/// </summary>
		void CancelAllHighlight()
		{
			Btn_build.interactable = false;
			Btn_road.interactable = false;
			Btn_levelUpBuild.interactable = false;
			Btn_BuyCard.interactable = false;

			HighlightCanBuildsLocations(false);
			HighlightCanRoadLocations(false);
			HighlightCanLevelUpBuilds(false);
			HighlightCanRobePices(false);
			HighlightCanRobeBuilds(false);
		}

		/// <summary>
		/// The five resource labels show only the local seat's counts. The score label shows
		/// allScore for the local seat, and for others only once actionState is GameOver; until
		/// then other seats show score, so points counted in allScore but not in score stay hidden.
		/// </summary>
		void RefreshPlayerInfo(int playerSeat)
		{
			var playerControl = playerControls[playerSeat];
			if (playerSeat == meSeat)
			{
				woodLabel.text = playerControl.wood.ToString();
				brickLabel.text = playerControl.brick.ToString();
				sheepLabel.text = playerControl.sheep.ToString();
				riceLabel.text = playerControl.rice.ToString();
				stoneLabel.text = playerControl.stone.ToString();
			}
			playerControl.scoreLabel.text = "得分 " + (playerSeat == meSeat? playerControl.allScore: (actionState==PlayerActionState.GameOver? playerControl.allScore:playerControl.score));
			playerControl.resourceLabel.text = "资源 " + (playerControl.wood + playerControl.brick + playerControl.sheep + playerControl.rice + playerControl.stone);
			playerControl.roadCountLabel.text = "道路 " + playerControl.roadLength;
			playerControl.riderCountLabel.text = "侠客 " + playerControl.riderNum;
		}

		/// <summary>
		/// The change is added to score, not allScore. The floating text reads "+2" for 2, "-1" for
		/// -1 and "0" for zero, then rises 20 units, grows to 2× and fades out over 2 s before it
		/// is destroyed and the callback runs.
		/// </summary>
		void PlayerAddScore(int playerSeat, int score, Action callback = null)
		{
			audioPlayer.playSound(sound_addScore);
			var playerScript = playerControls[playerSeat];
			playerScript.score += score;

			RefreshPlayerInfo(playerSeat);

			GameObject text = Instantiate(Prefabs_Score);
			text.GetComponent<Text>().text = (score > 0 ? "+" : "") + score;
			text.transform.SetParent(layer_adder.transform, false);
			text.transform.position = playerScript.scoreLabel.transform.position;
			Vector3 finalPosition = new Vector3(text.transform.position.x, text.transform.position.y + 20, 0);

			var sequence = DOTween.Sequence();
			sequence.Append(text.transform.DOMove(finalPosition, 2f));
			sequence.Join(text.transform.DOScale(2, 2f));
			sequence.Join(text.GetComponent<Text>().DOFade(0, 2f));

			sequence.onComplete = () =>
			{
				Destroy(text);
				callback?.Invoke();
			};
		}

		void FlashAtPositioin(Vector3 atPosition)
		{
			// Only x and y come from the argument; the flash keeps its own z.
			Vector3 pos = new Vector3(atPosition.x, atPosition.y, flashing.transform.position.z);
			flashing.SetActive(true);
			flashing.transform.position = pos;
			// Invoke finds the method by name, so this string must match HideFrash exactly.
			Invoke("HideFrash", 1f);
		}
		void HideFrash()
		{
			flashing.SetActive(false);
		}

		void HideRobeToast()
		{
			RobToast.SetActive(false);
		}






		/// <summary>
		/// The break after a seat's first type above 4 keeps each seat listed once. With no such
		/// seat, the callback runs at once; otherwise it is attached only to the final card of the
		/// final listed seat.
		/// </summary>
		void ShowPlayersScoreCards(Action callback)
		{
			List<int> PlayerSeatsHaveScoreCard = new List<int>();
			for (int i = 0; i < playerControls.Count; i++)
			{
				foreach (var card in playerControls[i].cards)
				{
					if (card.cardType > 4)
					{
						PlayerSeatsHaveScoreCard.Add(i);
						break;
					}
				}
			}
			if (PlayerSeatsHaveScoreCard.Count == 0)
			{
				callback?.Invoke();
				return;
			}

			for (int i = 0; i < PlayerSeatsHaveScoreCard.Count; i++)
			{
				var playerScript = playerControls[PlayerSeatsHaveScoreCard[i]];
				List<CardBean> cardsScore = new List<CardBean>();
				foreach (var card in playerScript.cards)
				{
					if (card.cardType > 4)
					{
						cardsScore.Add(card);
					}
				}
				for (int j = 0; j < cardsScore.Count; j++)
				{
					var card = cardsScore[j];
					if (i == PlayerSeatsHaveScoreCard.Count - 1 && j == cardsScore.Count - 1)
					{
						ShowPlayerScoreCard(PlayerSeatsHaveScoreCard[i], card.cardType, j, j * 0.2f, () =>
						{
							callback?.Invoke();
						});
					}
					else
					{
						ShowPlayerScoreCard(PlayerSeatsHaveScoreCard[i], card.cardType, j, j * 0.2f, null);
					}
				}
			}
		}



		/// <summary>
		/// Each card goes to its own slot at dices.x + 20 + index * 20, so index 2 lands 60 units
		/// right of the dice, and it starts after delayTime (0.2 s per index).
		/// </summary>
		void ShowPlayerScoreCard(int playerSeat, int cardType, int index, float delayTime, Action callback)
		{
			var playerControl = playerControls[playerSeat];
			var card = GameObject.Instantiate(Prefab_UseCard);
			card.GetComponent<Image>().sprite = CardImgs[cardType - 1];
			card.transform.SetParent(layer_adder.transform, false);
			card.transform.position = playerControl.flag.position;
			card.transform.localScale = Vector3.zero;

			var sequence = DOTween.Sequence();
			sequence.AppendInterval(delayTime);
			sequence.Append(card.transform.DOMove(new Vector3(playerControl.dices.position.x + 20f + index * 20, playerControl.dices.position.y, playerControl.dices.position.z), 0.5f));
			sequence.Join(card.transform.DOScale(0.8f, 0.5f));
			sequence.onComplete = () =>
			{
				RefreshPlayerInfo(playerSeat);
				callback?.Invoke();
			};
		}



		void ShowGameOver(GameOverBean gameOverBean = null)
		{
			ToForbidActionState();
			// GameOver is set before the score cards are shown so that RefreshPlayerInfo then
			// shows allScore for every seat.
			actionState = PlayerActionState.GameOver;

			if (usingCard != null)
			{
				Destroy(usingCard);
			}
			toastView.SetActive(false);

			timeNow = 0;
			var playerControl = playerControls[turnSeat];
			playerControl.turnBg.SetActive(false);
			playerControl.turnImage.gameObject.SetActive(false);
			playerControl.timeView.SetActive(false);
			// Removes every child of the turn player's timeView, using a child count read once
			// before the loop starts.
			for (int i = 0, childCount = playerControl.timeView.transform.childCount; i < childCount; i++)
			{
				Destroy(playerControl.timeView.transform.GetChild(i).gameObject);
			}
			ShowPlayersScoreCards(() =>
			{
				List<PlayerGameResult> results = new List<PlayerGameResult>();
				int rankingIndex = 0;
				// Ticks are 100 ns, so 10,000,000 make a second: 1,200,000,000 ticks gives 120 s.
				int gameTime = gameOverBean != null ? gameOverBean.gamecosttime : (int)((DateTime.UtcNow.Ticks - dateStart.Ticks) / (10000L * 1000L));
				if (gameOverBean == null)
				{
					List<CatanPlayerControl> playerControlsNow = new List<CatanPlayerControl>();
					foreach (var playercontrol in playerControls)
					{
						playerControlsNow.Add(playercontrol);
					}
					// A bubble sort by allScore, highest first. It swaps only on strictly lower
					// scores, so tied players keep seat order, and sortnum is the resulting place.
					for (int i = 0; i < playerControlsNow.Count; i++)
					{
						for (int j = 0; j < playerControlsNow.Count - 1 - i; j++)
						{
							if (playerControlsNow[j].allScore < playerControlsNow[j + 1].allScore)
							{
								var ii = playerControlsNow[j + 1];
								playerControlsNow[j + 1] = playerControlsNow[j];
								playerControlsNow[j] = ii;
							}
						}
					}
					for (int i = 0; i < playerControlsNow.Count; i++)
					{
						var playerScript = playerControlsNow[i];
						results.Add(new PlayerGameResult()
						{
							userid = playerScript.playerId,
							score = playerScript.allScore,
							nickname = playerScript.nicknameLabel.text,
							sortnum = i,
							avatarUrl = playerScript.skinUrlList[0]
						});
					}

					if (playerControlsNow[0] == playerControls[meSeat])
					{
						audioPlayer.playSound(sound_win);
					}
					else
					{
						audioPlayer.playSound(sound_lose);
					}
				}
				else
				{
					if (gameOverBean.surrenderPlayerId != 0)
					{
						if (meSeat == -1)
						{
							// With meSeat at -1, the surrendering seat is looked up by player id;
							// an id that matches no seat leaves it at 0, shown as player 1.
							int surrenderSeat = 0;
							for (int i = 0; i < playerControls.Count; i++)
							{
								if (playerControls[i].playerId == gameOverBean.surrenderPlayerId)
								{
									surrenderSeat = i;
									break;
								}
							}
							ShowToast((surrenderSeat + 1).ToString() + "号玩家认输了");
						}
						else if (gameOverBean.surrenderPlayerId == NetManager.Instance().userData.userid)
						{
							ShowToast("你认输了");
						}
						else
						{
							ShowToast("对方认输了");
						}
					}
					// Here the order and sortnum come from gameOverBean.playerlist, and only
					// nickname and avatar come from the matching local control.
					for (int i = 0; i < gameOverBean.playerlist.Count; i++)
					{
						var player = gameOverBean.playerlist[i];
						CatanPlayerControl playerReal = null;
						foreach (var playercontrol in playerControls)
						{
							if (playercontrol.playerId == player.playerId)
							{
								playerReal = playercontrol;
								break;
							}
						}
						results.Add(new PlayerGameResult()
						{
							userid = player.playerId,
							score = player.score,
							nickname = playerReal.nicknameLabel.text,
							sortnum = i,
							avatarUrl = playerReal.skinUrlList[0],
							addExp = player.addExp,
							addGold = player.addGold,
							addStanding = player.addStanding
						});
					}
					// The win sound also plays when there is no local seat (meSeat is -1).
					if (gameOverBean.winnerId == NetManager.Instance().userData.userid || meSeat == -1)
					{
						audioPlayer.playSound(sound_win);
					}
					else
					{
						audioPlayer.playSound(sound_lose);
					}
				}

				// The second argument is true only online with a local seat. Without a bean the
				// round shown is rankingIndex, which stays 0.
				CommonFunc.ShowGameOverDlg("Root/Canvas",
				GameSettingControl.Instance().mode == GameMode.Online && meSeat != -1,
				gameOverBean != null ? gameOverBean.gameround : rankingIndex, results, gameTime, () =>
				{
					Btn_Continue_Click();
				});
			});
		}












		public void Btn_SurrenderGame()
		{
			view_SureSurrender.SetActive(true);
		}

		public void Btn_CancelSurrender_Click()
		{
			view_SureSurrender.SetActive(false);
		}

		/// <summary>
		/// Only sends message code 310 with the local user id. body is serialized to a JSON string
		/// first and then nested in the outer JSON. The game ends here only when ShowGameOver later
		/// receives a bean with surrenderPlayerId.
		/// </summary>
		public void Btn_SureSurrender_Click()
		{
			view_SureSurrender.SetActive(false);

			Dictionary<string, object> jsonData = new Dictionary<string, object>();
			jsonData.Add("code", 310);

			Dictionary<string, object> body = new Dictionary<string, object>();
			body.Add("playerId", NetManager.Instance().userData.userid);
			jsonData.Add("body", LitJson.JsonMapper.ToJson(body));

			NetManager.Instance().SendMsgByRoom(LitJson.JsonMapper.ToJson(jsonData));
		}




		/// <summary>
		/// The toast stays up until something hides it; ShowGameOver hides it.
		/// </summary>
		void ShowToastInfo(string info)
		{
			toastView.SetActive(true);
			text_toast.text = info;
		}





		#region 点击事件
		/// <summary>
		/// In Guide mode the click counts only at its step (2, 4, 6 or 8 across these buttons);
		/// otherwise it is ignored after the sound plays. A valid click hides that step's guide
		/// child and advances the guide, except Btn_BuyCard_Click, which does not call
		/// ShowNextStepInPage.
		/// </summary>
		public void Btn_Road_Click()
		{
			audioPlayer.playSound(sound_buyCreate);
			if (GameSettingControl.Instance().mode == GameMode.Guide)
			{
				if (guideStep != 2)
					return;
				guideView.transform.GetChild(1).gameObject.SetActive(false);
				ShowNextStepInPage();
			}
			ChooseAction(2);
		}
		public void Btn_Build_Click()
		{
			audioPlayer.playSound(sound_buyCreate);
			if (GameSettingControl.Instance().mode == GameMode.Guide)
			{
				if (guideStep != 4)
					return;
				guideView.transform.GetChild(3).gameObject.SetActive(false);
				ShowNextStepInPage();
			}
			ChooseAction(1);
		}
		public void Btn_LevelUp_Click()
		{
			audioPlayer.playSound(sound_buyCreate);
			if (GameSettingControl.Instance().mode == GameMode.Guide)
			{
				if (guideStep != 6)
					return;
				guideView.transform.GetChild(5).gameObject.SetActive(false);
				ShowNextStepInPage();
			}
			ChooseAction(3);
		}
		public void Btn_BuyCard_Click()
		{
			audioPlayer.playSound(sound_buyCreate);
			if (GameSettingControl.Instance().mode == GameMode.Guide)
			{
				if (guideStep != 8)
					return;
				guideView.transform.GetChild(6).gameObject.SetActive(false);
			}
			ChooseAction(4);
		}
		/// <summary>
		/// In Guide mode the bank, use-cards and cancel buttons play their sound and do nothing
		/// else.
		/// </summary>
		public void Btn_Bank_Click()
		{
			audioPlayer.playSound(sound_market);
			if (GameSettingControl.Instance().mode == GameMode.Guide)
			{
				return;
			}
			buyResourceControl.gameObject.SetActive(true);
			buyResourceControl.PrepareView();
		}

		public void Btn_UseCards_Click()
		{
			audioPlayer.playSound(sound_useCards);
			if (GameSettingControl.Instance().mode == GameMode.Guide)
			{
				return;
			}
			useCardControl.gameObject.SetActive(true);
			useCardControl.PrepareView();
		}

		public void Btn_Cancel_Click()
		{
			audioPlayer.playSound(sound_btn);
			if (GameSettingControl.Instance().mode == GameMode.Guide)
			{
				return;
			}
			view_Sure.SetActive(false);
			actionBeanHold = null;
		}
		#endregion
	}
}
