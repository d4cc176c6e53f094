/*
 * Plays the animated game moves: building and upgrading, dice rolls and the resources they
 * produce, bank trades, the robber, taking resources from other players and buying cards. Each
 * move changes the player counts first and then runs a DOTween chain. The caller's callback runs
 * only when the last tween completes, so moves can be queued one after another. In every switch
 * here, resource codes 1 to 5 mean wood, brick, sheep, rice and stone, and code minus one indexes
 * Prefabs_UIResource. SendResourceToBuild and SendResourceToPlayer subtract or add one card and
 * fly its icon between a player's flag and a board or button position; most of the other moves are
 * built from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace CatanIsland
{
	public partial class GameControl : AlvaraGameControl
	{
		//创建建筑
		private void CreateBuild(int playerSeat, int bcPosition, float delayTime, Action callBack)
		{
			// All state changes (level, owner, counters, port check) happen at once; only the
			// visuals wait for delayTime.
			BuildControl bc = buildControls[bcPosition];
			CatanPlayerControl playerControl = playerControls [playerSeat];

			bc.level = 1;
			bc.playerSeat = playerSeat;
			// Builded1Num counts this player's level-1 buildings. The local player sees 5 minus
			// it, so after the fifth building the label reads 0 and the build button is disabled.
			playerControl.Builded1Num++;
			if (playerSeat == meSeat)
			{
				text_build1Num.text = (5 - playerControl.Builded1Num).ToString();
				if (playerControl.Builded1Num > 4) {
					Btn_build.interactable = false;
				}
			}
			//判断玩家是否到达港口
			JudgePlayerReachPort(playerControl, buildControls.IndexOf(bc));
			// When gameInitState is 2, the cost (wood, brick, sheep, rice) flies from the player's
			// flag to the site at 0.1 s steps, and the pillar appears only after the fourth card
			// lands. In any other state no resources are paid and road lengths are not recomputed.
			DOTween.Sequence().AppendInterval(delayTime).onComplete = () => {
				if (gameInitState == 2) {
					audioPlayer.playSound(sound_sendResources);
					SendResourceToBuild(playerSeat, 1, Camera.main.WorldToScreenPoint(bc.transform.position), 0, null);
					SendResourceToBuild(playerSeat, 2, Camera.main.WorldToScreenPoint(bc.transform.position), 0.1f, null);
					SendResourceToBuild(playerSeat, 3, Camera.main.WorldToScreenPoint(bc.transform.position), 0.2f, null);
					SendResourceToBuild(playerSeat, 4, Camera.main.WorldToScreenPoint(bc.transform.position), 0.3f, () => {
						audioPlayer.playSound(sound_createBuild);
						//点亮粒子效果
						FlashAtPositioin(bc.transform.position);
						DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
							//生成建筑柱
							GameObject caylinder = GameObject.Instantiate (Prefabs_Build1[playerSeat]);
							caylinder.transform.SetParent (bc.transform, false);
							caylinder.transform.localScale = new Vector3(0, 0, 0);
							caylinder.transform.DOScale(1, 0.5f).onComplete = () => {
								// Road lengths and the longest-road holder are refreshed first;
								// scoring and the game-over check run in that method's callback.
								RefreshPlayerRoadLengthAndComputeLongestRoadPlayerSeat(false, () => {
									// The building is worth one point. If JudgeGameOver reports
									// the end, callBack is skipped, so no further queued move
									// starts.
									PlayerAddScore(playerSeat, 1);
									//这里判定游戏是否结束
									if (JudgeGameOver((CatanPlayerControl)playerControl))
									{
										return;
									}

									if (callBack != null) {
										callBack();
									}
								});
							};
						};
					});
				} else {
					audioPlayer.playSound(sound_createBuild);
					//点亮粒子效果
					FlashAtPositioin(bc.transform.position);
					DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
						//生成建筑柱
						GameObject caylinder = GameObject.Instantiate (Prefabs_Build1[playerSeat]);
						caylinder.transform.SetParent (bc.transform, false);
						caylinder.transform.localScale = new Vector3(0, 0, 0);
						caylinder.transform.DOScale(1, 0.5f).onComplete = () => {
							// Same ending as the paid branch: one point, then callBack runs unless
							// the game is over.
							PlayerAddScore(playerSeat, 1);
							//这里判定游戏是否结束
							if (JudgeGameOver((CatanPlayerControl)playerControl))
							{
								return;
							}

							if (callBack != null) {
								callBack();
							}
						};
					};
				}
			};
		}

		//升级建筑
		private void LevelUpBuild(int playerSeat, int bcPosition, float delayTime, Action callBack)
		{
			BuildControl bc = buildControls[bcPosition];
			bc.level = 2;
			CatanPlayerControl playerControl = playerControls [playerSeat];
			//代表升级到两级
			playerControl.Builded2Num++;
			playerControl.Builded1Num--;
			// Labels follow the local player's turn here, while CreateBuild checks the building's
			// owner. The upgrade button turns off once four upgrades exist, when the label 4 minus
			// Builded2Num reaches 0.
			if (turnSeat == meSeat) {
				text_build1Num.text = (5 - playerControl.Builded1Num).ToString();
				if (playerControl.Builded1Num < 5) {
					Btn_build.interactable = true;
				}
				text_build2Num.text = (4 - playerControl.Builded2Num).ToString();
				if (playerControl.Builded2Num > 3) {
					Btn_levelUpBuild.interactable = false;
				}
			}

			//建造动作和建房一样，这里需要延时
			DOTween.Sequence().AppendInterval(delayTime).onComplete = () => {
				// The cost is two rice and three stone, paid at 0.1 s steps. Only the fifth flight
				// carries the continuation, so the upgrade effect starts after the last card
				// arrives.
				audioPlayer.playSound(sound_sendResources);
				SendResourceToBuild(playerSeat, 4, Camera.main.WorldToScreenPoint(bc.transform.position), 0, null);
				SendResourceToBuild(playerSeat, 4, Camera.main.WorldToScreenPoint(bc.transform.position), 0.1f, null);
				SendResourceToBuild(playerSeat, 5, Camera.main.WorldToScreenPoint(bc.transform.position), 0.2f, null);
				SendResourceToBuild(playerSeat, 5, Camera.main.WorldToScreenPoint(bc.transform.position), 0.3f, null);
				SendResourceToBuild(playerSeat, 5, Camera.main.WorldToScreenPoint(bc.transform.position), 0.4f, () => {
					audioPlayer.playSound(sound_levelUp);
					//点亮粒子效果
					FlashAtPositioin(bc.transform.position);
					// The level-1 pillar is taken to be child 0 of the building and is replaced by
					// the level-2 prefab.
					DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
						//生成建成物
						//先将原来的建筑销毁
						Destroy(bc.transform.GetChild(0).gameObject);
						//生成建筑柱
						GameObject caylinder = GameObject.Instantiate (Prefabs_Build2[playerSeat]);
						caylinder.transform.SetParent (bc.transform, false);
						caylinder.transform.localScale = new Vector3(0, 0, 0);
						caylinder.transform.DOScale(1, 0.5f).onComplete = () => {
							// The upgrade adds one point on top of the one the building already
							// gave.
							PlayerAddScore(playerSeat, 1);
							//这里判定游戏是否结束
							if (JudgeGameOver((CatanPlayerControl)playerControl))
							{
								return;
							}

							if (callBack != null) {
								callBack();
							}
						};
					};
				});
			};
		}

		//发送资源到建筑
		private void SendResourceToBuild(int playerSeat, int resourceType, Vector3 toPosition, 
			float delayTime = 0f, Action callback = null)
		{
			// The card is subtracted before its icon flies, so the counts and panel are already
			// final while the animation plays. An unknown code subtracts nothing.
			CatanPlayerControl playerControl = playerControls [playerSeat];
			switch (resourceType)
			{
			case 1:
				playerControl.wood--;
				break;
			case 2:
				playerControl.brick--;
				break;
			case 3:
				playerControl.sheep--;
				break;
			case 4:
				playerControl.rice--;
				break;
			case 5:
				playerControl.stone--;
				break;
			}
			RefreshPlayerInfo(playerSeat);
			// Outside history replay, the local player's available actions are re-evaluated after
			// each payment made on their own turn.
			if (GameSettingControl.Instance().mode != GameMode.History && turnSeat == meSeat)
			{
				HighLightEnableActions();
			}
				
			//这里播放资源飞向建筑的动画
			GameObject res = GameObject.Instantiate(Prefabs_UIResource[resourceType - 1]);
			res.transform.SetParent(layer_adder.transform, false);
			res.transform.position = playerControl.flag.position;
			// Timeline: wait delayTime, then a 1 s move from the flag to toPosition while
			// shrinking to half size. For example, with delay 0.3 the icon lands at 1.3 s and the
			// callback runs then.
			DOTween.Sequence().AppendInterval (delayTime).Append (res.transform.DOMove (toPosition, 1f)).Join (res.transform.DOScale (0.5f, 1f)).onComplete = () => {
				Destroy (res);
				if (callback != null) {
					callback ();
				}
			};
		}

		//掷色子，这里传入一个玩家ID
		//这里必须指向你这个玩家进行掷色子
		private void ShowPlayerDicing(int playerSeat, float delayTime, Action callback)
		{
			// Resets both dice to half scale at x = -1.5 and 1.5 and starts them rocking. They
			// keep rocking until ShowPlayerDiceNum calls Stop.
			audioPlayer.playSound(sound_dicing);
			isDicing = true;
			dice1.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			dice2.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			dice1.transform.position = new Vector3(-1.5f, 0, 0);
			dice2.transform.position = new Vector3(1.5f, 0, 0);
			dice1.gameObject.SetActive (true);
			dice2.gameObject.SetActive (true);
			dice1.StartRock();
			dice2.StartRock();
			//需要延时多少秒后再显示点数
			if (delayTime > 0)
			{
				// The callback is scheduled only for a positive delay; with zero or less nothing
				// is called back here.
				DOTween.Sequence().AppendInterval(delayTime).onComplete = () => {
					if (callback != null)
					{
						callback();
					}
				};
			}
		}

		//显示最终的色子数字
		private void ShowPlayerDiceNum(int playerSeat, List<int> nums, Action callback)
		{
			//不再随机
			isDicing = false;
			// nums must hold at least two values: the faces for dice 1 and 2.
			dice1.Stop(nums[0]);
			dice2.Stop(nums[1]);
			//这里随便弄个位置给色子，让那个玩家过去（色子汇聚效果）
			Vector3 toPosition1 = MainCamera.ScreenToWorldPoint(playerControls[playerSeat].dice1.position);
			toPosition1.z = 0;
			Vector3 toPosition2 = MainCamera.ScreenToWorldPoint(playerControls[playerSeat].dice2.position);
			toPosition2.z = 0;
			// Timeline: a 0.5 s pause, then the robber banner if the total is 7, then a 0.5 s
			// flight while shrinking to 0.1, then another 0.5 s before the callback, 1.5 s in all.
			DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => {
				if (nums[0] + nums[1] == 7)
				{
					audioPlayer.playSound(sound_rob);
					//如果产生的是小偷骰子，播放一下字幕界面
					RobToast.SetActive(true);
					//2秒后关闭字幕
					Invoke("HideRobeToast", 2);
				}
			}).Append(dice1.transform.DOMove(toPosition1, 0.5f)).
			Join(dice2.transform.DOMove(toPosition2, 0.5f)).Join(dice1.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f)).
			Join(dice2.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f)).
			AppendInterval(0.5f).
			onComplete = () => {
				if (callback != null) {
					callback();
				}
			};
		}

		//掷骰子产出资源
		private void SendResourcesAfterDice(int num, Action callBack)
		{
			// pcList collects every tile showing num, and each of them pulses. sendPcList keeps
			// only the tiles that produce: not the robber's tile, and holding at least one owned
			// building (playerSeat other than -1).
			List<PiceCoontrol> pcList = new List<PiceCoontrol>();
			List<PiceCoontrol> sendPcList = new List<PiceCoontrol>();
			//先找到这个点数的资源地块并且逐个晃动
			for (int i = 0; i < piceCoontrols.Count; i++)
			{
				PiceCoontrol pc = piceCoontrols[i];
				if (pc.num == num)
				{
					pcList.Add(pc);
					//Robber占位的资源不会产生资源
					if (i != RobberPosition) {
						//如果地块没有被建筑器占据，那么不闪烁
						foreach (var bc in pc.buildControls)
						{
							if (bc.playerSeat != -1) {//只有建筑的人不为-1，代表已经设置玩家，代表已经产生建筑
								//查看地块类型
								sendPcList.Add(pc);
								break;
							}
						}
					}
				}
			}
			//即便产出这个数字的地块没有钱建筑
			Sequence sqc = DOTween.Sequence();
			// All matching tiles shrink to 0.8 together in 0.25 s and then grow back together. The
			// first tween of each pass is appended and the rest are joined, so the two passes run
			// one after the other.
			for (int j = 0; j < pcList.Count; j++)
			{
				PiceCoontrol pc = pcList[j];
				//首次缩小
				if (j == 0)
				{
					sqc.Append(pc.transform.DOScale(0.8f, 0.25f));
				}
				else
				{
					//同时缩小
					sqc.Join(pc.transform.DOScale(0.8f, 0.25f));
				}
			}
			for (int j = 0; j < pcList.Count; j++)
			{
				PiceCoontrol pc = pcList[j];
				//首次放大
				if (j == 0)
				{
					sqc.Append(pc.transform.DOScale(1f, 0.25f));
				}
				else
				{
					//同时放大
					sqc.Join(pc.transform.DOScale(1f, 0.25f));
				}
			}
			//这里才是重点，发送资源到玩家身上
			sqc.onComplete = () => {
				//以下代码片段不用延时
				if (sendPcList.Count == 0)
				{
					//开始下一个动作
					if (callBack != null) {
						callBack();
					}
				}
				else
				{
					audioPlayer.playSound(sound_sendResources);
					//判定范围内的建筑情况
					for (int k = 0; k < sendPcList.Count; k++)
					{
						// Each owned building on a producing tile gets one card per level,
						// staggered 0.1 s within that building. For example, a tile with a level-1
						// and a level-2 building sends three cards, at delays 0, 0 and 0.1.
						PiceCoontrol pc = sendPcList[k];
						List<BuildControl> bcList = new List<BuildControl>();
						foreach (var bc in pc.buildControls)
						{
							if (bc.playerSeat != -1) {
								bcList.Add(bc);
							}
						}
						//分发到每个建筑的建筑角标
						for (int n = 0; n < bcList.Count; n++)
						{
							BuildControl bc = bcList[n];
							//如果1级
							for (int m =0; m < bc.level; m++) {
								//获取建筑的屏幕左下脚角标
								Vector3 fromPosition = MainCamera.WorldToScreenPoint(bc.transform.position);
								// Only the final card (last tile, last building, last level)
								// carries callBack, so it runs once per roll.
								if (k == (sendPcList.Count -1) && n == (bcList.Count -1) && m == (bc.level -1)) {
									SendResourceToPlayer(bc.playerSeat, pc.resourceType, fromPosition, m * 0.1f, () => {
										//开始下一个动作
										if (callBack != null) {
											callBack();
										}
									});
								} else {
									SendResourceToPlayer(bc.playerSeat, pc.resourceType, fromPosition, m * 0.1f, null);
								}
							}
						}
					}
				}
			};
		}

		//发送资源到玩家
		private void SendResourceToPlayer(int playerSeat, int resourceType, Vector3 fromPosition, float delayTime, Action callback)
		{
			//生成一个资源卡片从地块到玩家
			//直接将资源数增加，直接改变界面我怕导致意外
			CatanPlayerControl playerControl = playerControls [playerSeat];
			// The count rises at once, but the panel is refreshed only when the icon arrives.
			switch (resourceType)
			{
			case 1:
				playerControl.wood++;
				break;
			case 2:
				playerControl.brick++;
				break;
			case 3:
				playerControl.sheep++;
				break;
			case 4:
				playerControl.rice++;
				break;
			case 5:
				playerControl.stone++;
				break;
			}

			//这里播放资源飞向玩家的动画
			GameObject res = GameObject.Instantiate(Prefabs_UIResource[resourceType - 1]);
			res.transform.SetParent(layer_adder.transform, false);
			res.transform.position = fromPosition;
			res.transform.localScale = Vector3.zero;
			// Timeline: wait delayTime, grow from 0 to 1.5 in 0.5 s, then a 1 s flight to the flag
			// while shrinking to 0.5.
			DOTween.Sequence().AppendInterval (delayTime).Append (res.transform.DOScale (1.5f, 0.5f)).Append (res.transform.DOMove (playerControl.flag.position, 1f)).Join (res.transform.DOScale (0.5f, 1f)).onComplete = () => {
				Destroy (res);
				//更新实际数据
				RefreshPlayerInfo(playerSeat);
				//发送完毕，执行额外动作
				if (callback != null) {
					callback();
				}
			};
		}

		//玩家进行买入操作（贸易栏买入）
		private void PlayerBuyResource(int playerSeat, int buyResource, List<int> payResources, Action callBack)
		{
			// Each paid card flies to the bank button at 0.1 s steps. For example, four paid cards
			// use delays 0 to 0.3, and only when the fourth lands does the bought card fly from
			// the bank to the player, after which callBack runs.
			audioPlayer.playSound(sound_sendResources);
			for (int i =0; i < payResources.Count; i++) {
				var resourceType = payResources[i];
				//找到支出资源的位置
				if (i == (payResources.Count -1)) {
					SendResourceToBuild(playerSeat, resourceType, Btn_Bank.transform.position, i * 0.1f, () => {
						audioPlayer.playSound(sound_getResources);
						//将资源发送到玩家位置
						SendResourceToPlayer(playerSeat, buyResource, Btn_Bank.transform.position, 0, () => {
							//开始下一个动作
							if (callBack != null) {
								callBack();
							}
						});
					});
				} else {
					SendResourceToBuild(playerSeat, resourceType, Btn_Bank.transform.position, i * 0.1f, null);
				}
			}
		}

		//放置制敌者
		private void PutRobber(int pcPosition, bool animated, Action callBack)
		{
			//关闭高亮资源地块
			HighlightCanRobePices(false);
			// RobberPosition is set before any movement, so SendResourcesAfterDice skips the new
			// tile immediately.
			RobberPosition = pcPosition;
			PiceCoontrol pc = piceCoontrols[pcPosition];
			//将小偷移动到这个位置
			Vector3 toPosition = Robber.transform.localPosition;
			toPosition.x = pc.transform.localPosition.x;
			toPosition.y = pc.transform.localPosition.y;
			if (animated)
			{
				// One jump of height 1 lasting 1 s; the sound, flash and callBack run when it
				// completes.
				Robber.transform.DOLocalJump(toPosition, 1f, 1, 1).onComplete = () => {
					audioPlayer.playSound(sound_putRobor);
					//点亮粒子效果
					FlashAtPositioin(Robber.transform.position);
					if (callBack != null)
					{
						callBack();
					}
				};
			} 
			else
			{
				// Without animation the robber is only repositioned; no sound, flash or callback
				// follows.
				Robber.transform.localPosition = toPosition;
			}
		}

		//玩家需要抢夺对方玩家的某个资源（不同人）
		private void PlayerLDResources(int playerSeat, int resourceType, Action callBack)
		{
			//先找到有这个资源的其他人
			List<int> hasResousePlayerSeats = new List<int>();
			// Collects every other seat holding at least one card of resourceType. Each of them
			// then loses its whole stock of it to playerSeat.
			for (int i = 0; i < playerControls.Count; i++)
			{
				if (i != playerSeat) 
				{
					CatanPlayerControl playerControl = playerControls [i];
					int resourceNum = 0;
					switch (resourceType) {
					case 1:
						resourceNum = playerControl.wood;
						break;
					case 2:
						resourceNum = playerControl.brick;
						break;
					case 3:
						resourceNum = playerControl.sheep;
						break;
					case 4:
						resourceNum = playerControl.rice;
						break;
					case 5:
						resourceNum = playerControl.stone;
						break;
					}
					if (resourceNum > 0)
					{
						hasResousePlayerSeats.Add(i);
					}
				}
			}
			// callBack rides on the last victim's transfer; with no victims it runs at once.
			if (hasResousePlayerSeats.Count > 0)
			{
				for (int i =0; i < hasResousePlayerSeats.Count; i++)
				{
					if (i == hasResousePlayerSeats.Count - 1) {//最后一次递归执行下一次动作
						GetResourcesFromPlayer(playerSeat, hasResousePlayerSeats[i], resourceType, () => {
							//开始下一个动作
							if (callBack != null) {
								callBack();
							}
						});
					} else {
						GetResourcesFromPlayer(playerSeat, hasResousePlayerSeats[i], resourceType, null);
					}
				}
			}
			else//没有资源不执行
			{
				if (callBack != null) {
					callBack();
				}
			}
		}

		//从某玩家那里拿取多个资源
		private void GetResourcesFromPlayer(int playerSeat, int robedPlayerSeat, int resourceType, Action callBack)
		{
			CatanPlayerControl playerControl = playerControls [robedPlayerSeat];
			// The stock is read once before any card moves. GetResourceFromPlayer subtracts
			// immediately, so reading it later would shrink the loop.
			int resoureNums = 0;
			switch (resourceType) {
			case 1:
				resoureNums = playerControl.wood;
				break;
			case 2:
				resoureNums = playerControl.brick;
				break;
			case 3:
				resoureNums = playerControl.sheep;
				break;
			case 4:
				resoureNums = playerControl.rice;
				break;
			case 5:
				resoureNums = playerControl.stone;
				break;
			}
			if(resoureNums > 0)
			{
				// Cards move one at a time, 0.1 s apart. For example, three wood gives delays 0,
				// 0.1 and 0.2, with callBack on the third.
				for (int i = 0; i < resoureNums; i++)
				{
					if (i == resoureNums  - 1)
					{
						GetResourceFromPlayer(playerSeat, robedPlayerSeat, resourceType, i * 0.1f, () => {
							//开始下一个动作
							if (callBack != null) {
								callBack();
							}
						});
					}
					else
					{
						GetResourceFromPlayer(playerSeat, robedPlayerSeat, resourceType, i * 0.1f, null);
					}
				}
			}
			else
			{
				if (callBack != null) {
					callBack();
				}
			}
		}

		//玩家抢对方玩家资源（单个）
		private void GetResourceFromPlayer(int playerSeat, int robedPlayerSeat, int resourceType, float delayTime, Action callback)
		{
			CatanPlayerControl playerControl = playerControls [playerSeat];
			CatanPlayerControl robedPlayerControl = playerControls [robedPlayerSeat];
			switch (resourceType) {
			case 1:
				robedPlayerControl.wood--;
				break;
			case 2:
				robedPlayerControl.brick--;
				break;
			case 3:
				robedPlayerControl.sheep--;
				break;
			case 4:
				robedPlayerControl.rice--;
				break;
			case 5:
				robedPlayerControl.stone--;
				break;
			}
			// The victim's panel refreshes now; the gainer's panel waits for the icon to arrive.
			RefreshPlayerInfo(robedPlayerSeat);
			switch (resourceType) {
			case 1:
				playerControl.wood++;
				break;
			case 2:
				playerControl.brick++;
				break;
			case 3:
				playerControl.sheep++;
				break;
			case 4:
				playerControl.rice++;
				break;
			case 5:
				playerControl.stone++;
				break;
			}

			//这里播放资源飞向玩家的动画
			GameObject res = GameObject.Instantiate(Prefabs_UIResource[resourceType - 1]);
			res.transform.SetParent(layer_adder.transform, false);
			res.transform.position = robedPlayerControl.flag.position;
			res.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			// Path: grow to 1.5 in 0.5 s, then 0.5 s to a point 200 units right of the midpoint
			// between both flags while shrinking to 0.5, then 0.5 s to the gainer's flag. Total is
			// 1.5 s plus delayTime.
			DOTween.Sequence().AppendInterval (delayTime).Append (res.transform.DOScale (1.5f, 0.5f)).Append (res.transform.DOMove ((robedPlayerControl.flag.position + playerControl.flag.position) / 2 + new Vector3(200f, 0, 0), 0.5f)).Join(
				res.transform.DOScale (0.5f, 0.5f)).Append (res.transform.DOMove (playerControl.flag.position, 0.5f)).onComplete = () => {
					Destroy (res);
					RefreshPlayerInfo(playerSeat);
					//发送完毕，执行额外动作
					if (callback != null) {
						callback();
					}
				};
		}

		//与其他玩家进行资源交易
		private void TradeWithOther(int playerSeat, int tradePlayerSeat, List<int> useGoods, List<int> tradeGoods, Action callBack)
		{
			// Refreshes only the initiating player's panel and runs callBack synchronously; no
			// counts change and no animation plays here.
			CatanPlayerControl playerControl = playerControls [playerSeat];
			CatanPlayerControl anotherPlayerControl = playerControls [tradePlayerSeat];
			RefreshPlayerInfo(playerSeat);
			if (callBack != null) {
				callBack();
			}
		}

		//抽卡方法
		private void PlayerBuyCard(int playerSeat, int cardType, Action callBack = null)
		{
			CatanPlayerControl playerControl = playerControls [playerSeat];
			//先将卡片发送到玩家身上
			playerControl.cards.Add(new CardBean { cardType = cardType, canUse = false});
			// In single and guide modes the cost (sheep, rice, stone) is paid. The local player
			// sees the card face from CardImgs[cardType - 1]; others see only the card back.
			if (GameSettingControl.Instance().mode == GameMode.Single || GameSettingControl.Instance().mode == GameMode.Guide)
			{
				//执行三次发射动作，注意分次执行的后面递归包裹前面
				SendResourceToBuild(playerSeat, 3, Btn_BuyCard.transform.position, 0, null);
				SendResourceToBuild(playerSeat, 4, Btn_BuyCard.transform.position, 0.1f, null);
				SendResourceToBuild(playerSeat, 5, Btn_BuyCard.transform.position, 0.2f, () => {
					audioPlayer.playSound(sound_buyCard);
					//不用细看对手持有了什么卡片
					GameObject send = null;
					if (playerSeat == meSeat) {
						send = Instantiate(Prefab_UseCard);
						send.GetComponent<Image>().sprite = CardImgs[cardType - 1];
					} else {
						send = Instantiate(Prefab_SendCard);
					}
					send.transform.SetParent(layer_adder.transform, false);
					send.transform.position = Btn_BuyCard.transform.position;
					send.transform.localScale = Vector3.zero;
					//卡片总数减1
					gameCards.RemoveAt(0);
					// Here the shown count comes from gameCards, which loses its first entry per
					// purchase.
					CardsNum.text = gameCards.Count.ToString();

					//先移动到场景中间，再移动到玩家身上
					DOTween.Sequence().Append(send.transform.DOMove(MainCamera.WorldToScreenPoint(Vector3.zero), 1f)).
					Join (send.transform.DOScale(1.5f, 1f)).AppendInterval(0.5f).Append(send.transform.
					DOMove(playerControl.flag.position, 0.5f)).Join(send.transform.DOScale(0.1f, 0.5f)).onComplete = () => {
						Destroy(send);
						// Card types above 4 may end the game; if JudgeGameOver reports the end,
						// callBack is skipped.
						RefreshPlayerInfo(playerSeat);
						//是否买到胜利卡
						if (cardType > 4 && JudgeGameOver(playerControl))
						{
							return;
						}

						if (callBack != null) {
							callBack();
						}
					};
				});
			}
			else
			{
				
				// For an online purchase by the local player, ToActionState runs first and no
				// payment flight is shown. The remaining count is parsed from the CardsNum label
				// and decremented, and the buy button is disabled at zero.
				if (playerSeat == meSeat && GameSettingControl.Instance().mode == GameMode.Online)
				{
					ToActionState();

					GameObject send = Instantiate(Prefab_UseCard);
					send.GetComponent<Image>().sprite = CardImgs[cardType - 1];
					send.transform.SetParent(layer_adder.transform, false);
					send.transform.position = Btn_BuyCard.transform.position;
					send.transform.localScale = Vector3.zero;
					int num = int.Parse(CardsNum.text);
					--num;
					CardsNum.text = num.ToString();
					//卡片没了更新
					if (num == 0)
					{
						Btn_BuyCard.interactable = false;
					}
					//先移动到场景中间，再移动到玩家身上
					DOTween.Sequence().Append(send.transform.DOMove(MainCamera.WorldToScreenPoint(Vector3.zero), 1f)).
					Join (send.transform.DOScale(1.2f, 1f)).AppendInterval(0.5f).Append(send.transform.
					DOMove(playerControl.flag.position, 0.5f)).Join(send.transform.DOScale(0.1f, 0.5f)).onComplete = () => {
						Destroy(send);
						RefreshPlayerInfo(playerSeat);
						if (callBack != null) {
							callBack();
						}
					};
				}
				else
				{
					// Every other case pays the cost and shows the card back. It decrements the
					// label without touching gameCards or the buy button.
					SendResourceToBuild(playerSeat, 3, Btn_BuyCard.transform.position, 0, null);
					SendResourceToBuild(playerSeat, 4, Btn_BuyCard.transform.position, 0.1f, null);
					SendResourceToBuild(playerSeat, 5, Btn_BuyCard.transform.position, 0.2f, () => {
						//不用细看对手持有了什么卡片
						GameObject send = Instantiate(Prefab_SendCard);
						send.transform.SetParent(layer_adder.transform, false);
						send.transform.position = Btn_BuyCard.transform.position;
						send.transform.localScale = Vector3.zero;
						//卡片总数减1
						int num = int.Parse(CardsNum.text);
						--num;
						CardsNum.text = num.ToString();
						//先移动到场景中间，再移动到玩家身上
						DOTween.Sequence().Append(send.transform.DOMove(MainCamera.WorldToScreenPoint(Vector3.zero), 1f)).
						Join (send.transform.DOScale(1.2f, 1f)).AppendInterval(0.5f).Append(send.transform.
						DOMove(playerControl.flag.position, 0.5f)).Join(send.transform.DOScale(0.1f, 0.5f)).onComplete = () => {
							Destroy(send);
							RefreshPlayerInfo(playerSeat);
							if (callBack != null) {
								callBack();
							}
						};
					});
				}
			}
		}
	}
}
