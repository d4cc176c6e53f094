/*
 * Plays a scripted tutorial match with two bot seats by making the same MNL_MainGame handler calls
 * a network match would, one step at a time. GoToStep runs the action for step_num and shows only
 * the child object whose index equals that step. OnStepFinish hides that child and starts
 * AnimStart, which waits a per-step delay, sometimes changes the fake state, then increments
 * step_num and calls GoToStep again. Steps advance either when UI panels call OnStepFinish or, for
 * steps 7, 8 and 10, from GoToStep itself. Neither GoToStep nor OnStepFinish does anything outside
 * Tutorial mode.
 */
using System.Collections;
using System.Collections.Generic;
using Manila;
using static Manila.GameInfo;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MNL_GameGuide : MonoBehaviour {
	private const int STEP_MAX = 11;//引导步骤最大值

	// 引导步骤
	public enum GuideStep {
		STEP_0, // 提示
		STEP_1, // 主持人出价
		STEP_2, // 买股票
		STEP_3, // 选择股票
		STEP_4, // 放置船只
		STEP_5, // 放置伙伴
		STEP_6, // 支付金币
		STEP_7, // 掷骰子
		STEP_8, // 掷骰子
		STEP_9, // 海盗来袭
		STEP_10,// 回合结算
		STEP_11,// 游戏结算
		STEP_12,
		STEP_13,
		STEP_14,
		STEP_15,
		STEP_16,
		STEP_17,
		STEP_18,
		STEP_19,
		STEP_20,
		None, // 引导已结束
	}

	/// <summary>
	/// Fake match state kept across steps: InitPanelPlayerInfo fills it at step 0, RestPlayerData
	/// overwrites prices and money after step 7, and SendGameOverData reads the money back.
	/// </summary>
	private InitGameData initGameData = new InitGameData();

	private const int PLAYER_NUM = 3;
	private static MNL_GameGuide instance;
	/// <summary>
	/// Starts at STEP_0, the enum's default value, so the first GoToStep shows the notice pop-up.
	/// </summary>
	private GuideStep step_num;

	public static MNL_GameGuide Instance() {
		if (instance == null) {
			// Cached after the first lookup of the scene object named GameGuide.
			instance = GameObject.Find("GameGuide").GetComponent<MNL_GameGuide>();
		}

		return instance;
	}

	// 开始引导
	public void StartGuide() {
		Instance();
		GoToStep();
	}

	// 初始化假数据
	private void InitPanelPlayerInfo() {
		initGameData.playerlist = new List<PlayerInfoData>();
		// 添加玩家
		for (int i = 0; i < PLAYER_NUM; i++) {
			PlayerInfoData playerInfoData = new PlayerInfoData();
			if (i == 0) {
				playerInfoData.userid = NetManager.Instance().userData.userid;
				playerInfoData.nickname = NetManager.Instance().userData.nickname;
				playerInfoData.iconurl = NetManager.Instance().userData.iconurl;
				playerInfoData.isvip = NetManager.Instance().userData.isvip;
			} else {
				playerInfoData.userid = -100 - i;
				playerInfoData.nickname = string.Format("机器人{0}号", i);
				playerInfoData.iconurl = "http://cdn.example/icon/base.png";
				playerInfoData.isvip = false;
			}

			playerInfoData.seatnum = i;
			playerInfoData.money = 40;
			playerInfoData.partnernum = 3;
			playerInfoData.stocknum = 4;
			playerInfoData.loannum = 0;
			// 添加股票
			for (int j = 0; j < 4; j++) {
				StockData stockData = new StockData();
				stockData.num = 1;
				stockData.flag = j;
				stockData.loannum = 0;
				stockData.price = 0;
				playerInfoData.stocks.Add(stockData);
				playerInfoData.initstocks.Add(j);
			}
			initGameData.playerlist.Add(playerInfoData);
		}
		// 添加市场股票
		initGameData.stocks = new List<StockData>();
		for (int i = 0; i < 4; i++) {
			StockData stockData = new StockData();
			stockData.num = 3;
			stockData.flag = i;
			stockData.loannum = 0;
			stockData.price = 0;
			initGameData.stocks.Add(stockData);
		}
		MNL_MainGame.Instance().OnRecvInitPlayerInfoData(initGameData);
	}

	// 进入下一个步骤
	public void GoToStep() {
		if (MNL_MainGame.mode != RunMode.Tutorial) {
			return;
		}
		// Past STEP_11 nothing runs and the visible children stay as they were.
		if (step_num > GuideStep.STEP_11) {
			return;
		}
		switch (step_num) {
			case GuideStep.STEP_0: {
					MNL_PanelGameGuideNotice.Instance().Show();
					break;
				}
			case GuideStep.STEP_1: {
					MNL_MainGame.Instance().OnRecvBidDirectorPlayerStart(0, 10, 0);
					break;
				}
			case GuideStep.STEP_2: {
					MNL_MainGame.Instance().OnRecvBuyStockStart(0, initGameData.stocks, 0);
					break;
				}
			case GuideStep.STEP_3: {
					MNL_MainGame.Instance().OnRecvSelectStockStart(0, 0);
					break;
				}
			case GuideStep.STEP_4: {
					MNL_MainGame.Instance().OnRecvSetShipPointStart(0, 0);
					break;
				}
			case GuideStep.STEP_5: {
					MNL_MainGame.Instance().OnRecvPutPartnerStart(0, 0);
					break;
				}
			case GuideStep.STEP_6: {
					MNL_MainGame.Instance().panelPayCoinHint.Show(2, "5金币");
					break;
				}
			case GuideStep.STEP_7: {
					// Fixed dice values make the demonstration the same on every run; this step
					// then advances by itself after AnimStart's 10 second wait.
					int[] data = new int[] { 4, 2, 5 };
					MNL_MainGame.Instance().OnRecvRockDiceStart(data);
                    OnStepFinish();
                    break;
				}
			case GuideStep.STEP_8: {
					int[] data2 = new int[] { 4, 3, 2 };
					MNL_MainGame.Instance().OnRecvRockDiceStart(data2);
                    OnStepFinish();
                    break;
				}
			case GuideStep.STEP_9: {
					MNL_MainGame.Instance().OnRecvPirateStartRobbery(0, 2, 0);
					break;
				}
			case GuideStep.STEP_10: {
					MNL_MainGame.Instance().OnRecvGameRoundOver(null);
					// Step 10 advances by itself: AnimStart waits 20 seconds and calls
					// SendGameOverData, then step 11 calls OnRecvGameOver again with null.
					OnStepFinish();
					break;
				}
			case GuideStep.STEP_11: {
					MNL_MainGame.Instance().OnRecvGameOver(null);
					break;
				}
		}
		// Runs after the step's action, so that step's child is the only one visible.
		RefreshViewByStep();
	}

	// 根据引导进度隐藏或显示物体
	private void RefreshViewByStep() {
		for (int i = 0; i < this.transform.childCount; i++) {
			if (step_num == (GuideStep)i) {
				this.transform.GetChild(i).gameObject.SetActive(true);
			} else {
				this.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	// 当前步骤完成
	public void OnStepFinish() {
		if (MNL_MainGame.mode != RunMode.Tutorial) {
			return;
		}
		// Needs a child at this step's index; GetChild fails for an index past childCount.
		this.transform.GetChild((int)step_num).gameObject.SetActive(false);
        StartCoroutine(AnimStart());
	}

	// 开始动画演示
	private IEnumerator AnimStart() {
		// Steps with no case here (3, 5 and 11 upward) contain no yield, so step_num increments
		// and GoToStep runs at once inside StartCoroutine.
		switch (step_num) {
			case GuideStep.STEP_0: {
					// The fake players must exist before step 1 starts the director bid.
					InitPanelPlayerInfo();
					yield return new WaitForSeconds(0.5f);
					break;
				}
			case GuideStep.STEP_1: {
					yield return new WaitForSeconds(1.5f);
					break;
				}
			case GuideStep.STEP_2: {
					yield return new WaitForSeconds(1.5f);
					break;
				}
			case GuideStep.STEP_4: {
					yield return new WaitForSeconds(3.0f);
					break;
				}
			case GuideStep.STEP_6: {
					yield return new WaitForSeconds(0.5f);
					break;
				}
			case GuideStep.STEP_7: {
					yield return new WaitForSeconds(10.0f);
					// After the first dice demonstration, the board is set to a fixed mid-round
					// position before the second roll at step 8.
					RestPlayerData();
					break;
				}
			case GuideStep.STEP_8: {
					yield return new WaitForSeconds(10.0f);
					break;
				}
			case GuideStep.STEP_9: {
					yield return new WaitForSeconds(3.0f);
					break;
				}
			case GuideStep.STEP_10: {
					yield return new WaitForSeconds(20.0f);
					SendGameOverData();
					break;
				}
			default: {
					break;
				}
		}
		// Incrementing and then calling GoToStep is what chains each step to the next.
		step_num++;
		GoToStep();
	}

	// 恢复玩家数据
	private void RestPlayerData() {
		List<GameInfo_Position> pos = new List<GameInfo_Position>();
		for (int i = 0; i < 8; i++) {
			GameInfo_Position item = new GameInfo_Position();
			switch (i) {
				case 0: {
						item.flag = 20;
						item.seatnum = 0;
						break;
					}
				case 1: {
						item.flag = 14;
						item.seatnum = 0;
						break;
					}
				case 2: {
						item.flag = 21;
						item.seatnum = 1;
						break;
					}
				case 3: {
						item.flag = 15;
						item.seatnum = 1;
						break;
					}
				case 4: {
						item.flag = 4;
						item.seatnum = 1;
						break;
					}
				case 5: {
						item.flag = 7;
						item.seatnum = 2;
						break;
					}
				case 6: {
						item.flag = 11;
						item.seatnum = 2;
						break;
					}
				case 7: {
						item.flag = 21;
						item.seatnum = 2;
						break;
					}
			}
			pos.Add(item);
		}
		for (int i = 0; i < pos.Count; i++) {
			int seatnum = pos[i].seatnum;
			if (seatnum > -1) {
				int flag = pos[i].flag;
				RedCostButton button = MNL_MainGame.Instance().redCostButtons[flag];
				MNL_MainGame.players[seatnum].GetFreePartner(flag).stayOnRedCostButton(button, true, false);
			}
		}
		for (int i = 0; i < MNL_MainGame.Instance().ships.Length; i++) {
			GameInfo_Ship ship = new GameInfo_Ship();
			// Ship 0 goes to step 11, ship 1 to step 10, and so on.
			ship.step = 11 - i;
			ship.isarrive = false;
			// The bound is inclusive, so ship 0 at step 11 has its lights 0 to 11 turned off,
			// twelve in all.
			for (int j = 0; j <= ship.step; j++) {
				MNL_MainGame.Instance().ships[i].SetChannelLight(j, false);
			}
			MNL_MainGame.Instance().ships[i].RestoreScence(ship);
		}
		initGameData.stocks[0].price = 20;
		initGameData.stocks[1].price = 20;
		initGameData.stocks[2].price = 10;
		initGameData.stocks[3].price = 5;
		MNL_MainGame.Instance().panelMarketStockPrice.InitStockPrice(initGameData.stocks);
		initGameData.playerlist[0].partnernum = 0;
		initGameData.playerlist[0].money = 52;
		initGameData.playerlist[1].partnernum = 0;
		initGameData.playerlist[1].money = 65;
		initGameData.playerlist[2].partnernum = 0;
		initGameData.playerlist[2].money = 36;
		// Loops over three seats, matching PLAYER_NUM and the three entries of playerlist.
		for (int i = 0; i < 3; i++) {
			MNL_MainGame.Instance().panelPlayers[i].SetPlayerCoinNum(initGameData.playerlist[i].money);
			MNL_MainGame.Instance().panelPlayers[i].SetPlayerPartnerNum(initGameData.playerlist[i].partnernum);
		}
		MNL_MainGame.Instance().panelPlayerSelf.SetPlayerCoinNum(initGameData.playerlist[0].money);
		MNL_MainGame.Instance().panelPlayerSelf.SetPlayerPartnerNum(0);
	}

	// 发送假的结算数据
	private void SendGameOverData() {
		List<MNL_GameOverData> mNL_GameOverDatas = new List<MNL_GameOverData>();
		for (int i = 0; i < PLAYER_NUM; i++) {
			MNL_GameOverData data = new MNL_GameOverData();
			if (i == 0) {
				data.userid = NetManager.Instance().userData.userid;
				data.nickname = NetManager.Instance().userData.nickname;
				data.iconurl = NetManager.Instance().userData.iconurl;
			} else {
				data.userid = -100 - i;
				data.nickname = string.Format("机器人{0}号", i);
				data.iconurl = "http://cdn.example/icon/base.png";
			}
			data.money = initGameData.playerlist[i].money;
			data.standings = 0;
			data.gold = 0;
			data.exp = 0;
			data.seatnum = i;
			mNL_GameOverDatas.Add(data);
		}
		MNL_MainGame.Instance().OnRecvGameOver(mNL_GameOverDatas);
	}
}
