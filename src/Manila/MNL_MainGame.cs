/*
 * Runs the client side of a networked Manila board game. Server messages arrive through the
 * OnRecv... callbacks and update the shared players, ships, red-cost buttons and ports. Most
 * phases come as a Start/Complete pair. Start records current_seatnum and opens an action panel
 * when the seat is userself_seatnum; otherwise it shows a hint about the remote player, and in
 * either case it starts that seat's countdown. Complete sets current_seatnum back to -1, dismisses
 * the panel or hint and stops the countdown. Several values are static (players, userself_seatnum,
 * mode, gameScenceFine, isGameCalculating) so other classes can read them without a reference.
 * Round-end scoring runs as a coroutine of coin animations that stops once isGameCalculating is
 * cleared, and GameRestore rebuilds the board after a reconnect and replays the current action as
 * a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

namespace Manila
{
    /**
     * 游戏主逻辑
     */
	public class MNL_MainGame : MonoBehaviour, NetRecvMsgManilaCallback{
		/// <summary>
		/// Static delegate raised by OnRecvLoanComplete only when the loan result belongs to the
		/// local seat; it receives the current value of temp_loan_type.
		/// </summary>
		public static EventStockLoanComplete eventStockLoanComplete; 
        public delegate  void EventStockLoanComplete(int type);

		/// <summary>
		/// Cached by Instance() and cleared in OnDestroy, so that after a scene reload the next
		/// Instance() call searches for the "Game" object again.
		/// </summary>
		private static MNL_MainGame instance = null;
		/// <summary>
		/// Default seconds per action. InitGamePanel overwrites it with the room's timeOut when
		/// roomid &gt; 0. GetPlayerActionTimeout returns it for online seats and
		/// ACTION_TIMEOUT_OFFLINE for offline ones.
		/// </summary>
		public static int ACTION_TIMEOUT = 20;
		public static int ACTION_TIMEOUT_OFFLINE = 10;
		/// <summary>
		/// Cleared when the app is paused and set again only at the end of GameRestore. While it is
		/// false, StartShipMove moves no ships and OnShipArrivedPort raises no stock price.
		/// </summary>
		public static bool gameScenceFine = false;
        /// <summary>
        /// Set at the start of CalculatePlayerScore and cleared in ResetNewGameRound. The scoring
        /// coroutine and the OnCalculate... callbacks check it, so a new round or a restore stops
        /// pending payouts and coin updates.
        /// </summary>
        public static bool isGameCalculating = false;
		public static RunMode mode = RunMode.Online;
		public PanelBidDirector panelBidDirector = null;
		public PanelBuyStock panelBuyStock = null;
		public PanelSelectStock panelSelectStock = null;
		public PanelShipSetPoint panelShipSetPoint = null;
        public PanelMortgageHintMessage panelMortgageHintMessage = null;
		public PanelGameActionHint panelGameActionHint = null;
		public PanelGameOver panelGameOver = null;
		public PanelNavigatorMoveShip panelNavigatorMoveShip = null;
		public PanelMortgageStock panelMortgageStock = null;
		public PanelPirateBoardAction panelPirateBoardAction  = null;
		public PanelPirateRobberyAction panelPirateRobberyAction = null;
		public PanelPutPartnerToShip panelPutPartnerToship = null;
		public PanelMarketStockPrice panelMarketStockPrice = null;
		public DicesRock dicesRock = null;
		public PanelPlayer[] panelPlayers;
		public PanelUserInfo panelPlayerSelf = null;
		public PanelSkipPutPartner panelSkipPutPartner = null;
        public PanelUnableActionHintMessage panelUnableActionHintMessage = null;
        public PanelPayCoinHint panelPayCoinHint = null;
        // 货物
        public PanelGoods panelGoods = null;
        public PanelSpeaker panelSpeaker = null;
		public Text textRoomName = null;
		public Text textRoomID = null;
		public Pirates pirates = null;
		public Ship[] ships;
		public Goods[] goods;
		public Port[] ports;
		public RedCostButton[] redCostButtons;
		/// <summary>
		/// Indexed by seat number. InitPlayerInfoData rebuilds it with a length equal to the
		/// received list's count.
		/// </summary>
		public static MNL_Player[] players;
        public MNL_ResourceRoot resourceRoot = null;
		/// <summary>
		/// Seat whose action is in progress, or -1 between actions. OnRecvFlushRoomPlayers uses it
		/// to reset the timer of the acting player when they come back online.
		/// </summary>
		private int current_seatnum = -1;
		/// <summary>
		/// Scratch list reused by the pirate board and robbery handlers; it is cleared before each
		/// use.
		/// </summary>
		private List<Ship> boardlist = new List<Ship>();
		/// <summary>
		/// Stays -1 when the local user has no seat in the player list or the mode is Watch. In
		/// that case every handler treats all seats as remote.
		/// </summary>
		private static int userself_seatnum = -1;
		public static int temp_loan_type = 0;
		/// <summary>
		/// Seat and price of the highest bid so far. Both are reset to 0 in ResetNewGameRound and
		/// restored from harborMaster in GameRestore.
		/// </summary>
		private int bidDirector_seatnum = 0;
		private int bidDirector_price = 0;
		// 开始
		public static MNL_MainGame Instance()
		{
			// Lazily finds the component on the scene object named "Game"; the result stays null
			// if that object does not exist.
			if (instance == null) {
				if (GameObject.Find("Game") != null) {
					instance = GameObject.Find("Game").GetComponent<MNL_MainGame>();
				}
			}
			return instance;
		}

		void Start () {
			// Starts the background music and the speaker panel one second after Start.
			Invoke ("music",1f);
		}
        /// <summary>
        /// panelSpeaker.Init needs panelPlayers, which is assigned in the scene.
        /// </summary>
        void music(){
            AudioManager_Manila.Instance.PlayBackgroundMusic ();
			panelSpeaker.Init (panelPlayers);
		}



		/// <summary>
		/// Instance() runs first so the static reference is set before the audio call below and the
		/// subscriptions in InitLocalData use it.
		/// </summary>
		void Awake(){
            // 单例
            Instance();
			// 帧数
			Application.targetFrameRate = 60;
			// Keeps the game running while the window is unfocused, so network messages are still
			// processed.
			Application.runInBackground = true;
			AudioManager_Manila.Instance.PlayExfSound (Instance ().resourceRoot.clip_Game_Start);

			// 本地数据
			InitLocalData ();
			// micManager
			InitVoiceModule ();
		}

		void OnDestroy() {
            instance = null;
        }

		/// <summary>
		/// On resume, asks the server to resume its pushed messages. On pause, clears
		/// gameScenceFine so ship moves are ignored until a GameRestore sets it again.
		/// </summary>
		void OnApplicationPause(bool isPause) {
			if (!isPause) {
				// 请求恢复服务器推送语音消息
				NetSendMsgManila netSendMsgManila = new NetSendMsgManila ();
				netSendMsgManila.Send_RequestRecover ();
			}else{
                gameScenceFine = false;
            }
		}

		void OnApplicationFocus(bool isFocus) {
		}

		/// <summary>
		/// Copies the voice controller's mic and speaker states onto the speaker panel icons. It
		/// does nothing when there is no userData.
		/// </summary>
		public void InitVoiceModule() {
			if (NetManager.Instance ().userData != null) {
				// 微信和浏览器打开都开启语音
				if(GVoiceController.Instance().GetMicStatus())
				{
					panelSpeaker.SetMicImageOn (true);
				}
				else
				{
					panelSpeaker.SetMicImageOn (false);
				}
				// 浏览器隐藏 speaker砖头 要不然耳机状态会显示错误的状态
				if(GVoiceController.Instance().GetSpeakerStatus())
				{
					panelSpeaker.SetSpeakerImageOn (true);
				}
				else
				{
					panelSpeaker.SetSpeakerImageOn (false);
				}
			}
		}

		private void InitLocalData() {
			// 仆从
		    panelPutPartnerToship.eventPutPartnerSuccess += PutPartnerSuccess;
			// 游戏界面
			InitGamePanel();

            // 船只界面
            InitShip();


			// 标准骰
			InitDicesRock();

            // 红桃按钮
			InitRedCostButtons();
			// 初始化海盗
			InitPirates();

        }
        /// <summary>
        /// Hides every player panel, then shows one per room member, indexed by that member's
        /// seatNum, with avatar and offline icon. A seatNum must therefore be a valid index into
        /// panelPlayers.
        /// </summary>
        private void InitGamePanel() {
			foreach (PanelPlayer panel in panelPlayers) {
				panel.gameObject.SetActive (false);
			}
			RoomData room = NetManager.Instance ().userData.curRoomData;
			if (room.roomid > 0) {
				textRoomName.text = room.title;
				textRoomID.text = string.Format ("房号:{0}", room.roomid);
				ACTION_TIMEOUT = room.timeOut;
			}
			foreach (RoomMemberData member in NetManager.Instance ().userData.roomMemberDataList) {
				panelPlayers[member.seatNum].gameObject.SetActive (true);
				panelPlayers[member.seatNum].SetPlayerAvatar (member.iconUrl);
				panelPlayers[member.seatNum].transform.Find ("IconOffline").gameObject.SetActive (member.offLine);
			}
			// 退出
			Button btn_back = GameObject.Find ("Canvas/RoomTop/Content/BtnGameBack").GetComponent<Button>();
			UserData user = NetManager.Instance ().userData;
			if (user != null && btn_back != null) {
				// Seated room members get no back button; spectators see it. Btn_BackGame still
				// applies its own mode check.
				if (user.GetIndexOfRoomMemberDataByUserID (user.userid) >= 0) {
					btn_back.gameObject.SetActive (false);
				} else {
					btn_back.gameObject.SetActive (true);
				}
			}
			// 玩家游戏数据
			panelPlayerSelf.gameObject.SetActive (false);
		}

		/**
		*  放置仆从成功
		*/
		private void PutPartnerSuccess(RedCostButton redCostButton, bool flag) {
			if (redCostButton != null) {
				redCostButton.Callback (flag);
			}
		}


		/*
		*  初始化船公司和交易所
		*/
		void InitMarketStockData(List<StockData> stockDataList) {
			panelMarketStockPrice.InitStockPrice (stockDataList);
		}

        /// <summary>
        /// Each ship reports port and wreck arrivals back here and gets the shared
        /// partner-placement panel.
        /// </summary>
        void InitShip() {
            for (int index = 0; index < ships.Length; index++)
            {
				ships[index].onArrivedPortEvent += OnShipArrivedPort;
				ships[index].onArrivedWreckEvent += OnShipArrivedWreck;
				ships[index].Init (panelPutPartnerToship);
            }
        }

		void InitDicesRock() {
			// 骰字动画
			dicesRock.onDicesRockResultEvent += OnDicesRockResult;
		}

        /// <summary>
        /// Partner placement starts disabled on every button; OnRecvPutPartnerStart enables it for
        /// the local player's turn.
        /// </summary>
        void InitRedCostButtons() {
			// 红桃按钮
			for (int index = 0; index < redCostButtons.Length; index++) {
				redCostButtons[index].Init (panelPayCoinHint, panelMortgageHintMessage, panelUnableActionHintMessage);
				redCostButtons [index].SetLayPartnerEnable (false);
			}

        }


		/// <summary>
		/// The pirate object shares the pay-coin hint panel with the red-cost buttons.
		/// </summary>
		void InitPirates() {
			if (pirates != null) {
				pirates.Init (panelPayCoinHint);
			}
		}

		/**
		 * 初始化:设置玩家位置,初始化游戏界面等
		*/
		void InitPlayerInfoData(List<PlayerInfoData> list) {
			// Only seats 0 to 4 are set up. Names, VIP flag and icon are copied from the room
			// member with the same seat, because the broadcast list carries none. players has
			// list.Count entries but is indexed by seatnum, so seat numbers must be below the list
			// count.
			if (list != null && list.Count > 0) {
				userself_seatnum = -1;
				players = new MNL_Player[list.Count];
				for (int index = 0; index < list.Count; index++) {
					if (list[index].seatnum >= 0 && list[index].seatnum < 5) {
						/************************广播里面没有姓名 是互加室的,所以需要拿房间里面的************************/
						foreach (RoomMemberData memberData in NetManager.Instance ().userData.roomMemberDataList) {
							if (list[index].seatnum == memberData.seatNum) {
								list[index].nickname = memberData.nickName;
								list[index].isvip = memberData.isvip;
								list[index].iconurl = memberData.iconUrl;
								break;
							}
						}
						// The player object is found by scene path, for example seat 2 maps to
						// "/Game/Players/player2".
						players [list[index].seatnum] = GameObject.Find ("/Game/Players/player"+list[index].seatnum.ToString()).GetComponent<MNL_Player>();
						players [list[index].seatnum].SavePlayerInfo (list[index]);
						players [list[index].seatnum].InitPlayerInfo (list [index].userid, list [index].seatnum, list [index].nickname, redCostButtons, ships, pirates);
                        panelPlayers [list [index].seatnum].Init (list [index]);
						panelPlayers [list [index].seatnum].SetPlayerAvatar (list [index].iconurl);

					}
					// The local player is matched by user id. In Watch mode this branch is skipped
					// and userself_seatnum stays -1.
					if(list[index] != null && NetManager.Instance().userData.userid == list[index].userid && mode != RunMode.Watch) {
						panelPlayerSelf.gameObject.SetActive (true);
						panelPlayerSelf.Init (list [index]);
						panelPlayerSelf.UpdateUserStockNumIcon (list [index].stocks);
						panelPlayerSelf.SetPlayerAvatar (NetManager.Instance().userData.iconurl);
						userself_seatnum = list[index].seatnum;
					}
				}
			}
		}


		/// <summary>
		/// Leaves the room and loads the "Hall" scene, but only in modes other than Tutorial and
		/// Online.
		/// </summary>
		public void Btn_BackGame() {
			if (mode == RunMode.Tutorial || mode == RunMode.Online) {
				return;
			}
			AudioManager_Manila.Instance.StopBackgroundMusic();
			NetManager.Instance().RequestLeaveRoom();
			SceneManager.LoadScene("Hall");
		}

		// 牌局人员名单
		public void OnRecvInitPlayerInfoData(InitGameData initGameData) {
			// The reset runs before the new list is read, so ResetNewGameRound still iterates the
			// previous players array.
			current_seatnum = -1;
			// 游戏数据初始化
			ResetNewGameRound ();

			InitPlayerInfoData (initGameData.playerlist);
			InitMarketStockData (initGameData.stocks);
			panelGameActionHint.Dismiss ();
		}

		// 董事长 -> 开始
		public void OnRecvBidDirectorPlayerStart(int seatnum, int price, int timeout) {
			// Seats outside players are ignored, but current_seatnum is still recorded.
			current_seatnum = seatnum;
			if (seatnum < players.Length && seatnum >= 0) {
				if (userself_seatnum == seatnum) {
					// A negative opening price is shown as 0 in the bid panel.
					if (price < 0) {
						price = 0;
					}
					// 弹出ui操作框
					panelBidDirector.Show (price, timeout);
                    AudioManager_Manila.Instance.PlayExfSound (Instance ().resourceRoot.clip_Start_For_You);
				} else {
					// 远端玩家
					panelGameActionHint.ShowBidDirector (players [bidDirector_seatnum].nickname, bidDirector_price, players [seatnum].nickname, timeout);
					// 还要关闭之前玩弹窗
					panelBidDirector.Dismiss ();
				}
				// 开始倒计时
				PanelPlayerStartCountDown (seatnum, timeout);
			}
		}

		// 董事长 -> 结束 (监听，每个人都会触发)
		public void OnRecvBidDirectorPlayerFinish(int seatnum, int price) {
			current_seatnum = -1;
			if (seatnum < players.Length && seatnum >= 0) {
				// Only a strictly higher bid replaces the leader. For example, seat 1 bids 5 and
				// then seat 2 bids 5: seat 1 stays the leader.
				if (price > bidDirector_price) {
					bidDirector_price = price;
					bidDirector_seatnum = seatnum;
				}
				if (userself_seatnum == seatnum) {
					// 关闭弹出框
					panelBidDirector.Dismiss ();
				} else {
					// 还要关闭之前玩弹窗
					panelGameActionHint.Dismiss ();
				}
				// 停止倒计时
				panelPlayers [seatnum].StopCountDown ();
			}
		}

		// 董事长 -> 执行动作
		public void OnRecvBidDirectorComplete(int seatnum, int coinnum) {
			// coinnum is the amount paid. UpdatePlayerCoin applies it, the panels are refreshed
			// from the stored money, and the score animation shows -coinnum.
			current_seatnum = -1;
			if (coinnum >= 0 && seatnum < players.Length && seatnum >= 0) {
				players [seatnum].UpdatePlayerCoin (coinnum);
				panelPlayers [seatnum].SetPlayerCoinNum (players [seatnum].GetPlayerInfo ().money);
				panelPlayers [seatnum].ShowDirectorIcon (true);
				if (userself_seatnum == seatnum) {
					panelPlayerSelf.SetPlayerCoinNum (players [seatnum].GetPlayerInfo ().money);
					panelPlayerSelf.ShowDirectorIcon (true);

				}
				// 动画增减钱
				PanelPlayerScoreAnimPlay(seatnum, -coinnum);
				// 声音
				AudioManager_Manila.Instance.PlayExfSound (Instance ().resourceRoot.clip_Win_Director);
			}
		}

		// 单次减钱动画
		public void PanelPlayerScoreAnimPlay(int seatnum, int coinnum) {
			// The sign of coinnum decides how the floating score is shown; callers pass a negative
			// amount for a payment.
			Anim_PanelPlayerScore anim_PanelPlayerScore = new Anim_PanelPlayerScore (this, panelPlayers [seatnum], coinnum);
			anim_PanelPlayerScore.Play ();
		}


		// 导航员 -> 开始
		public void OnRecvBuyStockStart(int seatnum, List<StockData> list, int timeout) {
			current_seatnum = seatnum;
			if (seatnum < players.Length && seatnum >= 0) {
				if (userself_seatnum == seatnum) {
					// 弹出ui操作框
					panelBuyStock.Show (list, timeout);
				} else {
					// 远端玩家
					panelGameActionHint.ShowAction (players[seatnum].nickname, "正在购买股票", timeout);
					// 还要关闭之前玩弹窗
					panelBuyStock.Dismiss ();
				}
				// 开始倒计时
				PanelPlayerStartCountDown(seatnum, timeout);
			}
		}

		// 导航员 -> 完成动作
		public void OnRecvBuyStockComplete(int seatnum, int stockflag, bool isskip) {
			current_seatnum = -1;
			if (seatnum < players.Length && seatnum >= 0) {
				players[seatnum].UpdateStockInfo (stockflag);
				if (userself_seatnum == seatnum) {
					// 关闭弹出框
					panelBuyStock.Dismiss();
				} else {
					// 还要关闭之前玩弹窗
					panelGameActionHint.Dismiss ();
				}
				// A skipped purchase changes no money. Otherwise the charge is the chosen stock's
				// market price, but at least 5. For example, a price of 0 costs 5 and a price of
				// 12 costs 12. A stockflag that is not an index of stockprice charges nothing.
				if (!isskip) {
						int[] stockprice = panelMarketStockPrice.GetStockPrice();
						if (stockprice != null) {
							for (int index = 0; index < stockprice.Length; index++) {
								if (stockflag == index) {
									int coinnum = 0;
									if (stockprice [stockflag] <= 5) {
										coinnum = 5;
									} else {
										coinnum = stockprice [stockflag];
									}
									// 更新玩家钱数本地显示
									players [seatnum].UpdatePlayerCoin (coinnum);
									// 同步信息
									panelPlayers [seatnum].SetPlayerCoinNum (players [seatnum].GetPlayerInfo ().money);
									panelPlayers [seatnum].UpdateStockNumIcon (players [seatnum].GetPlayerInfo ().stocks);
									if (userself_seatnum == seatnum) {
										panelPlayerSelf.SetPlayerCoinNum (players [seatnum].GetPlayerInfo ().money);
										panelPlayerSelf.UpdateUserStockNumIcon (players [seatnum].GetPlayerInfo ().stocks);
									}
									// 动画增减钱
									PanelPlayerScoreAnimPlay (seatnum, -coinnum);
									// 声音
									AudioManager_Manila.Instance.PlayExfSound (Instance ().resourceRoot.clip_Get_Stock);
								}
							}
						}
				}
				// 停止倒计时
				panelPlayers [seatnum].StopCountDown ();
			}
		}


		// 挑选货物 -> 开始
		public void OnRecvSelectStockStart(int seatnum, int timeout) {
			current_seatnum = seatnum;
			if (seatnum < players.Length && seatnum >= 0) {
				if (userself_seatnum == seatnum) {
					// 弹出ui操作框
					panelSelectStock.Show (timeout);
				} else {
					// 远端玩家
					panelGameActionHint.ShowAction (players [seatnum].nickname, "正在挑选货物上船", timeout);
					// 还要关闭之前玩弹窗
					panelSelectStock.Dismiss ();
				}
				// 开始倒计时
				PanelPlayerStartCountDown(seatnum, timeout);
			}
		}

		// 挑选货物 -> 完成动作
		public void OnRecvSelectStockComplete(int seatnum, int[] goodids) {
			current_seatnum = -1;
			if (seatnum < players.Length && seatnum >= 0) {
				StartShipsCarryGoods (goodids);

				if (userself_seatnum == seatnum) {
					// 关闭弹出框
					panelSelectStock.Dismiss ();
				} else {
					// 还要关闭之前玩弹窗
					panelGameActionHint.Dismiss ();
				}
				// 停止倒计时
				panelPlayers [seatnum].StopCountDown ();
			}
		}

		// 开始船装载
		void StartShipsCarryGoods(int[] goodIds) {
			// Needs at least three goods ids. Ship i loads goods[goodIds[i]], so each id must be a
			// valid index into goods.
			if (goodIds == null || goodIds.Length < 3) {
				return;
			}
			if (goodIds.Length >= 3) {
				for (int index = 0; index < ships.Length; index++) {
					ships [index].CarryGoods (goods [goodIds [index]]);
				}
			}
		}


		// 领航员，设置船只轮数 -> 开始
		public void OnRecvSetShipPointStart(int seatnum, int timeout) {
			current_seatnum = seatnum;
			if (seatnum < players.Length && seatnum >= 0) {
				if (userself_seatnum == seatnum) {
					// 弹出ui操作框
					panelShipSetPoint.Show(ships, timeout);
				} else {
					// 远端玩家
					panelGameActionHint.ShowAction (players[seatnum].nickname, "正在设置船只起始位置", timeout);
					// 还要关闭之前玩弹窗
					panelShipSetPoint.Dismiss ();
				}
				// 开始倒计时
				PanelPlayerStartCountDown(seatnum, timeout);
			}
		}

		// 设置船只轮数 -> 完成动作
		public void OnRecvSetShipPointComplete(int seatnum, int[] steps) {
			current_seatnum = -1;
			// This handler has no seat range check; seatnum is used directly as an index into
			// panelPlayers.
			if (userself_seatnum == seatnum) {
				// 关闭弹出框
				panelShipSetPoint.Dismiss();
			} else {
				// 还要关闭之前玩弹窗
				panelGameActionHint.Dismiss ();
			}
			// 设置船只起始位置
			SetShipStartPoint(steps);

			// 停止倒计时
			panelPlayers [seatnum].StopCountDown ();
		}

		/// <summary>
		/// point[i] is the starting move for ship i. Ships already in port are skipped, and an
		/// empty or null array moves nothing.
		/// </summary>
		void SetShipStartPoint(int[] point){
			if (point != null && point.Length > 0) {
				for (int index = 0; index < ships.Length; index++) {
					if (ships [index].isShipArrivedPort () == false) {
						ships [index].nextMove (point [index]);
					}
				}
			}
		}

		// 租赁仆从 -> 开始
		public void OnRecvPutPartnerStart(int seatnum, int timeout) {
			current_seatnum = seatnum;
			if (seatnum < players.Length && seatnum >= 0) {
				if (userself_seatnum == seatnum) {
					// 提示  新手教程先不提示
				    if (mode != RunMode.Tutorial) {
						// The tutorial does not show the "place a partner" prompt.
						CommonFunc.ShowMessage("请放置仆从", 0, null);
					}
					// 显示跳过按钮
					panelSkipPutPartner.Show(timeout);
					GetPlayer ().EnableLayPartner (true);
	                AudioManager_Manila.Instance.PlayExfSound (Instance ().resourceRoot.clip_Start_For_You);
				} else {
					// 远端玩家
					panelGameActionHint.ShowAction (players[seatnum].nickname, "正在放置仆从", timeout);
					// 关闭仆从使能
					if (GetPlayer() != null) {
						GetPlayer ().EnableLayPartner (false);
					}
					panelSkipPutPartner.Dismiss ();
				}
				// 开始倒计时
				PanelPlayerStartCountDown(seatnum, timeout);
			}
		}

		// 租赁仆从 -> 完成动作
		public void OnRecvPutPartnerComplete(int seatnum, bool isskip, int positionflag, int coinnum) {
			current_seatnum = -1;
			// Negative positionflag or coinnum discards the whole message, including the panel
			// cleanup and the countdown stop.
			if (seatnum < players.Length && seatnum >= 0 && positionflag >= 0 && coinnum >= 0) {
				if (userself_seatnum == seatnum) {
					// 仆从关闭
					GetPlayer().EnableLayPartner(false);
					// 隐藏跳过按钮
					panelSkipPutPartner.Dismiss();
				} else {
					// 还要关闭之前玩弹窗
					panelGameActionHint.Dismiss ();
				}

				// 如果仆从不跳过，执行动作
				if (isskip == false) {
					// 通用动作
					RedCostButton redCostButton = null;
					Partner partner = null;

					// 空闲,并且设置了仆从
					if (players [seatnum] != null) {
						// The partner is taken from the acting player's free partners for this
						// position. Nothing is placed unless both the partner and the button
						// exist.
						partner = players [seatnum].GetFreePartner (positionflag);
					}
					// 红桃按钮
					if (redCostButtons [positionflag] != null) {
						redCostButton = redCostButtons [positionflag];
					}
					if (partner != null && redCostButton != null)
					{
						// 仆从标记
						redCostButton.SetPartnerStayOn (partner, true);
                        // Position 10 costs no coins here. Anim_PartnerScore instead pays the
                        // player 10, and the partner is attached to the button at once. Every
                        // other position charges coinnum through PutPartnerAnimPlay, and the
                        // partner is attached when that animation finishes.
                        if (positionflag == 10)
                        {
							new Anim_PartnerScore (this, panelPlayers [seatnum], redCostButton.transform, System.Math.Abs(10))
                            {
								eventPartnerScoreAnimFinish = OnPartnerScoreAnimFinish,
								eventPartnerOneScoreAnimFinish = OnPartnerOneScoreAnimFinish
                            }.Play();
							partner.stayOnRedCostButton(redCostButton, true, true);
                        }
                        else
                        {
							PutPartnerAnimPlay(seatnum, redCostButton, partner, coinnum);
                        }

						// The partner count is updated with 1 before the panels are refreshed from
						// the stored value.
						players [seatnum].UpdatePlayerPartnerNum (1);
						panelPlayers [seatnum].SetPlayerPartnerNum (players [seatnum].GetPlayerInfo ().partnernum);
						if (userself_seatnum == seatnum) {
							panelPlayerSelf.SetPlayerPartnerNum (players [seatnum].GetPlayerInfo ().partnernum);
						}
					}
				}

				// 停止倒计时
				panelPlayers [seatnum].StopCountDown ();
			}
		}


		/// <summary>
		/// The partner flies to the button while coins fly from the player. Each coin triggers
		/// OnOneCoinFlyAnimStart to update money step by step, while the score panel shows the full
		/// -coinnum at once.
		/// </summary>
		public void PutPartnerAnimPlay(int seatnum, RedCostButton targetRedCostButton, Partner partner, int coinnum) {
			new Anim_PutPartner(this, panelPlayers [seatnum], targetRedCostButton.transform, partner.gameObject, coinnum) 
			{
					eventPutPartnerAnimFinish = OnPutPartnerAnimFinish,
					eventOneCoinFlyAnimStart = OnOneCoinFlyAnimStart
			}.Play();

			// 动画增减钱
			Anim_PanelPlayerScore anim_PanelPlayerScore = new Anim_PanelPlayerScore (this, panelPlayers [seatnum], -coinnum);
			anim_PanelPlayerScore.Play ();
		}

		// 单个价值返回
		public void OnOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score) {
			int seatnum = panelPlayer.GetPlayerInfoData ().seatnum;
			// 更新单个变化数据
			players [seatnum].UpdatePlayerCoinNew (score);
			panelPlayers [seatnum].SetPlayerCoinNum (players[seatnum].GetPlayerInfo().money);
			if (userself_seatnum == seatnum) {
				panelPlayerSelf.SetPlayerCoinNum (players [seatnum].GetPlayerInfo ().money);
			}
		}
		// 结算价值返回回调
		public void OnCalculateOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score) {
		    // Scoring version of the coin step. It is ignored once isGameCalculating is cleared,
		    // so an interrupted scoring changes no more money.
		    if (!isGameCalculating) return;
            OnOneCoinFlyAnimStart(panelPlayer, score);
		}

		// 仆从动画结束后马上呆到红桃
		public void OnPutPartnerAnimFinish(Partner partner, RedCostButton redCostButton) {
			if (partner != null && redCostButton != null) {
				partner.stayOnRedCostButton (redCostButton, true, true);
			}
		}


		/// <summary>
		/// Rolls the dice for the current goods. The result comes back through OnDicesRockResult,
		/// which moves the ships.
		/// </summary>
		public void OnRecvRockDiceStart(int[] nums) {
			current_seatnum = -1;
			// 播放骰子摇动
			StartDicesRock (nums);
			// 关闭领航员
			panelNavigatorMoveShip.Dismiss();
			// 游戏动作
			panelGameActionHint.Dismiss();
		}

		public void StartDicesRock(int[] dicenums) {
			// A null or empty dice array plays no animation.
			if (dicenums == null || dicenums.Length == 0) {
				return;
			}
			// 开始摇骰子
			dicesRock.showDicesRock (GetSelectGoodsIDs(), dicenums);
		}

		/// <summary>
		/// Subscribed to dicesRock in InitDicesRock.
		/// </summary>
		private void OnDicesRockResult(int[] nums) {
			StartCoroutine (StartShipMove (nums));
		}

		/// <summary>
		/// Moves each ship that is not yet in port by its own entry, diceNums[i]. All moves are
		/// issued in the same frame before the single yield. The navigator result reuses this
		/// coroutine with its step array.
		/// </summary>
		IEnumerator StartShipMove(int[] diceNums) {
			if (diceNums != null && diceNums.Length != 0) {
				for (int index = 0; index < ships.Length; index++) {
                    if (ships[index].isShipArrivedPort() == false && gameScenceFine)
                    {
						ships [index].nextMove (diceNums [index]);
					}
				}
			}
			yield return null;
		}


		// 领航员，前进后退 -> 开始
		public void OnNavigatorMoveShipStart(int seatnum, int positionflag, int timeout) {
			current_seatnum = seatnum;
			if (seatnum < players.Length && seatnum >= 0 && positionflag >= 0) {
				if (userself_seatnum == seatnum) {
					// 记录当前轮数
					int[] currentChannels = new int[ships.Length];
					// positionflag 0 opens the panel with type 1; any other value opens it with
					// type 2. The current channel of every ship is passed so the panel can show
					// their positions.
					int seatType = 1;
					for (int index = 0; index < ships.Length; index++) {
						currentChannels [index] = ships [index].GetCurrentChannel ();
					}
					if (positionflag == 0){
						seatType = 1;
					} else {
						seatType = 2;
					}
					// 弹出ui操作框
					panelNavigatorMoveShip.Show(ships, currentChannels, seatType, timeout);
				} else {
					// 远端玩家
					panelGameActionHint.ShowAction (players[seatnum].nickname, "正在执行领航员动作", timeout);
					// 还要关闭之前玩弹窗
					panelNavigatorMoveShip.Dismiss ();
				}
				// 开始倒计时
				PanelPlayerStartCountDown(seatnum, timeout);
			}
		}


		/**
		 * 领航员点击动作结果
		*/
		public void OnNavigatorMoveShipComplete(int seatnum, int[] steps) {
			// Navigator steps go through StartShipMove, so nothing moves while gameScenceFine is
			// false.
			current_seatnum = -1;
			if (seatnum < players.Length && seatnum >= 0) {
				if (userself_seatnum == seatnum) {
					// 关闭弹出框
					panelNavigatorMoveShip.Dismiss ();
				} else {
					// 还要关闭之前玩弹窗
					panelGameActionHint.Dismiss ();
				}
				// 对船只做处理
				StartCoroutine(StartShipMove (steps));

				// 停止倒计时
				panelPlayers [seatnum].StopCountDown ();
			}
		}




		/// <summary>
		/// Clears isGameCalculating first, so a running scoring coroutine stops at its next check.
		/// The bid leader is reset, ships are reset only when there are exactly three, and every
		/// player, button, port and countdown is reset, along with the hint, the skip panel and the
		/// dice.
		/// </summary>
		private void ResetNewGameRound() {
            // 结算标志
            isGameCalculating = false;

			bidDirector_seatnum = 0;
			bidDirector_price = 0;
			// 船
			if (ships != null && ships.Length == 3) {
				for (int index = 0; index < ships.Length; index++) {
					ships [index].ResetShip ();
				}
			}
			// 玩家
			if (players != null && players.Length > 0) {
				for (int index = 0; index < players.Length; index++) {
					players [index].ResetPlayer ();
				}
			}
			// 红桃
			if (redCostButtons != null && redCostButtons.Length > 0) {
				for (int index = 0; index < redCostButtons.Length; index++) {
					redCostButtons [index].ResetRedCostButton ();
				}
			}
			// 港口
			if (ports != null && ports.Length > 0) {
				for (int index = 0; index < ports.Length; index++) {
					ports[index].Init();
				}
			}
			// 玩家面板 关闭倒计时
			if (panelPlayers != null && panelPlayers.Length > 0) {
				for (int index = 0; index < panelPlayers.Length; index++) {
					panelPlayers [index].StopCountDown ();
				}
			}
			panelGameActionHint.Dismiss ();
			panelSkipPutPartner.Dismiss ();
			dicesRock.ForceStopDicesRock ();
		}

        //**************************************************
        //**************************************************
		// 船走到港口事件
        //**************************************************
        //**************************************************
		void OnShipArrivedPort(Ship ship) {
		    // Raises the stock price of the arrived ship's goods, but only while the scene is
		    // marked ready.
		    if (!gameScenceFine) return;
			panelMarketStockPrice.StockPriceRise (ship.GetGoods ().id);
		}

		void OnShipArrivedWreck(Ship ship) {
		}

		/**
		*  海盗乘坐 -> 开始
		*/
		public void OnRecvPirateStartBoard(int seatnum, int position, int timeout) {
			current_seatnum = seatnum;
			if (seatnum < players.Length && seatnum >= 0) {
				if (userself_seatnum == seatnum) {
					// 海盗可以登船的船只列表
					boardlist.Clear();
					// Ships can be boarded only when their channel is 13 and they still have free
					// partner slots.
					foreach (Ship ship in ships) {
						if (13 == ship.GetCurrentChannel () && ship.isPartnersFull() == false) {
							boardlist.Add (ship);
						}
					}
					if (boardlist == null || boardlist.Count <= 0) {
						CommonFunc.ShowMessage ("船只已满。", 0, null);
						// When no ship can be boarded, the client waits 2 seconds and then tells
						// the server the pirate did not board (toposition -1).
						StartCoroutine (PirateUnableBoard (position));
					} else {
						// 弹出ui操作框
						panelPirateBoardAction.Show (position, boardlist, timeout);
					}
				} else {
					// 远端玩家
					panelGameActionHint.ShowAction (players[seatnum].nickname, "正在执行海盗动作", timeout);
					// 还要关闭之前玩弹窗
					panelPirateBoardAction.Dismiss ();
				}
				// 开始倒计时
				PanelPlayerStartCountDown(seatnum, timeout);
			}
		}

		IEnumerator PirateUnableBoard(int position) {
			yield return new WaitForSeconds (2);
			// Sent through the shared network manager's Manila sender.
			NetManager.Instance ().netSendMsg.manila.Send_PirateBoardComplete (position, -1, false);
		}


		/**
		*  海盗乘坐 -> 完成动作
		*/
		public void OnRecvPirateBoardComplete(int seatnum, int position, int toposition, bool isboarding) {
			current_seatnum = -1;
			if (seatnum < players.Length && seatnum >= 0) {
				if (userself_seatnum == seatnum) {
					// 海盗登船取消
					panelPirateBoardAction.Dismiss ();
					for (int index =0; index < ships.Length; index++) {
						ships [index].SetStayOnShipEnable (false);
					}
				} else {
					// 还要关闭之前玩弹窗
					panelGameActionHint.Dismiss ();
				}

				// 是否登船
				if (isboarding) {
					RedCostButton toRedCostButton = null;
					Partner partner = null;
					if (redCostButtons [position] != null) {
						partner = redCostButtons [position].GetPartner ();
					}
					if (redCostButtons [toposition] != null) {
						toRedCostButton = redCostButtons [toposition];
					}
					toRedCostButton.SetPartnerStayOn (partner, true);
					PirateBoardAnimPlay (partner, toRedCostButton);
                    // 声音
                    AudioManager_Manila.Instance.PlayExfSound (Instance ().resourceRoot.clip_Pirate_Board_Ship);
				} else {
					//海盗乘船时，如果海盗2船先登船 海盗1船只后登船 则由海盗1替换海盗2的位置。
					if(position == 3){
						Partner pir2_partner = pirates.redCostButton_Pirate2.GetPartner ();
						if(  !pirates.redCostButton_Pirate1.HasPartnerStayOn () && pirates.redCostButton_Pirate2.HasPartnerStayOn () && pir2_partner != null){
							pir2_partner.stayOnRedCostButton (pirates.redCostButton_Pirate2, false, false);
							pir2_partner.stayOnRedCostButton (pirates.redCostButton_Pirate1, true, false);
						}
					}
				}
				// 停止倒计时
				panelPlayers [seatnum].StopCountDown ();
			}
		}


		public void PirateBoardAnimPlay(Partner partner, RedCostButton toRedCostButton) {
			new Anim_PirateBoard (partner, toRedCostButton){
				eventPirateBoardAnimFinish = OnPirateBoardAnimFinish
			}.Play ();
		}

		/// <summary>
		/// Detaches the partner from its source button before attaching it to the target button.
		/// </summary>
		public void OnPirateBoardAnimFinish(Partner partner, RedCostButton fromRedCostButton, RedCostButton toRedCostButton) {
			if (partner != null && fromRedCostButton != null && toRedCostButton != null) {
				partner.stayOnRedCostButton (fromRedCostButton, false, false);
				partner.stayOnRedCostButton (toRedCostButton, true, false);
			}
		}


		/**
		 * 海盗抢劫 -> 开始
		 * position id
		*/
		public void OnRecvPirateStartRobbery(int seatnum, int position, int timeout) {
			current_seatnum = seatnum;
			if (seatnum < players.Length && seatnum >= 0) {
				// Ships at channel 13 are the robbery candidates. If there are none, the local
				// player gets no panel, but the countdown and sound still start.
				if (userself_seatnum != seatnum) {
					// 远端玩家
					panelGameActionHint.ShowAction (players[seatnum].nickname, "正在执行海盗动作", timeout);
					// 还要关闭之前玩弹窗
					panelPirateRobberyAction.Dismiss ();
				} else {
					// 海盗可以抢劫的船只列表
					boardlist.Clear();
					foreach (Ship ship in ships) {
						if (13 == ship.GetCurrentChannel ()) {
							boardlist.Add (ship);
						}
					}
					if (boardlist != null && boardlist.Count > 0) {
						// 弹出ui操作框
						panelPirateRobberyAction.Show (boardlist, timeout);
					}
				}
				// 开始倒计时
				PanelPlayerStartCountDown(seatnum, timeout);
                // 声音
                AudioManager_Manila.Instance.PlayExfSound (Instance ().resourceRoot.clip_Pirate_Rob_Ship);
			}
		}

		// 海盗抢劫 -> 结果
		public void OnRecvPirateRobberyComplete(int seatnum, Dictionary<string, bool> dictionary) {
			current_seatnum = -1;
			if (seatnum < players.Length && seatnum >= 0 && dictionary != null) {
				// Keys are ship indices as strings. true sends the ship to port and false sends it
				// to the wreck. Either way the ship is marked as robbed, which
				// PartnerScoreAnimPlay later uses to pay the pirates.
				foreach (string key in dictionary.Keys) {
					// 船走进港口 或者沉船
					if (dictionary [key]) {
						ships [int.Parse (key)].moveToPort ();
					} else {
						ships [int.Parse (key)].moveToWreck();
					}
					// 船可登船可带人取消
					ships [int.Parse (key)].SetStayOnShipEnable (false);
					// 设定船只的为海盗抢劫过
					ships[int.Parse(key)].SetShipPirateRobbery(true);
				}
				if (userself_seatnum != seatnum) {
					// 还要关闭之前玩弹窗
					panelGameActionHint.Dismiss ();
				} else {
					// 关闭ui操作框
					panelPirateRobberyAction.Dismiss ();
				}

				// 停止倒计时
				panelPlayers [seatnum].StopCountDown ();
			}
		}

		// 游戏轮次结束
		public void OnRecvGameRoundOver(List<PlayerScore> list){
			current_seatnum = -1;
			// Any ship still at sea goes to port if it is at channel 13, otherwise to the wreck.
			// Scoring then waits 3 seconds for those animations, or 0 seconds if every ship had
			// already arrived.
			float animationTimeout = 0f;
			if (ships != null){
				for (int index = 0; index < ships.Length; index++) {
					if(ships[index].isShipArrivedPort() == false) {
						if (ships [index].GetCurrentChannel () == 13) {
							ships [index].moveToPort ();
						} else {
							ships [index].moveToWreck ();
						}
						animationTimeout = 3.0f;
					}
				}
			}
			// 新手教程特殊判断
			if (mode == RunMode.Tutorial) {
				StartCoroutine (CalculatePlayerScore (list, animationTimeout));
				return;
			}

			if (list != null){
				StartCoroutine (CalculatePlayerScore (list, animationTimeout));
			} else {
				panelGameActionHint.Show (string.Format("游戏正在结算，请稍侯...", userself_seatnum), ACTION_TIMEOUT);
			}
		}

		/// <summary>
		/// Sets the scoring flag, waits for ship animations, and starts the payout coroutine
		/// without waiting for it. The "settling" hint is then shown at once and blocks input.
		/// </summary>
		public IEnumerator CalculatePlayerScore(List<PlayerScore> list, float animationTimeout){
		    isGameCalculating = true;
			yield return new WaitForSeconds (animationTimeout);
            // 结果动画
            StartCoroutine(PartnerScoreAnimPlay(list));


            // 显示结算中字符，禁止玩家操作
            panelGameActionHint.Show(string.Format("游戏正在结算，请稍侯...", userself_seatnum),ACTION_TIMEOUT);
        }

        // 抢劫船动画
        public IEnumerator PartnerScoreAnimPlay(List<PlayerScore> list) {
			// Payout order: robbed ships pay the partners on buttons 2 and 3; unrobbed ships in
			// ports[0..2] pay the partners on their goods buttons; buttons 4 to 9 pay out when
			// ports[index-4] holds a ship; button 10 is charged the sum of buttons 7 to 9 with
			// occupied ports; a stock price of 30 or more ends the game. Each payout checks
			// isGameCalculating first.
			foreach (Ship ship in ships) {
				// 抢劫成功 ship.isShipPirateRobbery() = true
				if (ship.isShipPirateRobbery () == true) {
					int coinnum = ship.GetGoods ().GetCoinnum ();
					List<Partner> list_pirate = new List<Partner> ();
					// 找出抢劫的 单个
					for (int index = 2; index <= 3; index++) {
						RedCostButton redCostButton = redCostButtons [index];
						if (redCostButton.GetPartner () != null) {
							list_pirate.Add (redCostButton.GetPartner ());
						}
					}
					if (list_pirate.Count != 0) {
						// Integer division drops the remainder. For example, 25 coins shared by 2
						// pirates pays 12 each.
						int partnerWinCoinnum = coinnum / list_pirate.Count;
						foreach (Partner partner in list_pirate) {
						    if (!isGameCalculating) yield break;
							ScoreAnimPlay (partner.playerSeatnum, partner.GetRedCostButton (), partnerWinCoinnum);
						}
						yield return new WaitForSeconds (2f);
					}
				}
			}

			// 抢船报表
			int index2 = 4;
			// index2 runs 4 to 6, which checks ports[0] to ports[2].
			while (index2 <= 6) {
				Port port = ports[index2 - 4];
				if (port != null && port.isShipArrived()) {
					Ship ship = port.GetArrivedShip();
					if (ship.isShipPirateRobbery () == false) {
						Goods goods = ship.GetGoods ();
						int coinnum = goods.GetCoinnum ();
						RedCostButton[] redCostButtons = goods.GetRedCostButtons ();
						List<Partner> list_west_country = new List<Partner> ();
						// 找出3种仆从分配的钱数
						foreach (RedCostButton tmpRedCostButton in redCostButtons) {
							if (tmpRedCostButton.HasPartnerStayOn ()) {
								list_west_country.Add (tmpRedCostButton.GetPartner ());
							}
						}
						if (list_west_country.Count != 0) {
							// Each partner on the goods' buttons gets an equal integer share, and
							// the payouts are 0.2 seconds apart.
							int partnerWinCoinnum = coinnum / list_west_country.Count;
							foreach (Partner partner in list_west_country) {
                                if (!isGameCalculating) yield break;
                                ScoreAnimPlay(partner.playerSeatnum, partner.GetRedCostButton(), partnerWinCoinnum);
								yield return new WaitForSeconds (0.2f);
							}
							yield return new WaitForSeconds (2f);
						}
					}
				}
			    index2++;
			}

			// 投资报表都是红桃5.6.7.8.9的加持,而且船拉到了对应的港口
			for (int index = 4; index <= 9; index++) {
				RedCostButton redCostButton = redCostButtons[index];
				// 中了投资
				if (redCostButton.HasPartnerStayOn () && ports [index - 4].isShipArrived ()) {
					int playerSeatNum = redCostButton.GetPartner ().playerSeatnum;
					int goldNum = redCostButton.GetCoinnum ();
                    if (!isGameCalculating) yield break;
                    ScoreAnimPlay(playerSeatNum, redCostButton, goldNum);
					yield return new WaitForSeconds (2f);
				}
			}

			// 红桃11是特殊的情况
			RedCostButton redCostButton3 = redCostButtons [10];
			// 不为空并且有仆从
			if (redCostButton3 != null && redCostButton3.HasPartnerStayOn ()) {
				int playerCoinNum = 0;
				int playerSeatNum = redCostButton3.GetPartner ().playerSeatnum;
				// 计算中评的钱
				for (int index = 7; index <= 9; index++) {
					if(ports[index - 4].isShipArrived()){
						RedCostButton redCostButton = redCostButtons [index];
						playerCoinNum += redCostButton.GetCoinnum ();
					}
				}
				if (!isGameCalculating) yield break;
				ScoreAnimPlay (playerSeatNum, redCostButton3, -playerCoinNum);
				yield return new WaitForSeconds (2f);
			}
			int[] stockprice = panelMarketStockPrice.GetStockPrice ();
			// Only the first price of 30 or more matters. The stock animation gets 10 seconds,
			// then the stored game-over result is shown.
			foreach (int price in stockprice) {
				if (price >= 30) {
				    if (!isGameCalculating) break;
				    // 结算动画
				    Anim_StockCalculate anim_StockCalculate = new Anim_StockCalculate (this);
				    anim_StockCalculate.PlayStockAnim ();
					// 结算动画还需要10秒
				    yield return new WaitForSeconds (10f);
				    // 显示
				    ShowGameOverResult ();
					break;
				}
			}
        }

		/// <summary>
		/// A non-negative amount flies coins from the button to the player, and the total is added
		/// as one score animation when it finishes. A negative amount flies coins without a partner
		/// object, and the score panel shows the loss at once; each coin step passes through the
		/// scoring-guarded callbacks.
		/// </summary>
		public void ScoreAnimPlay(int seatnum, RedCostButton targetRedCostButton, int coinnum) {
			if (coinnum >= 0) {
				new Anim_PartnerScore (this, panelPlayers [seatnum], targetRedCostButton.transform, System.Math.Abs(coinnum))
                  {
						eventPartnerScoreAnimFinish = OnCalculatePartnerScoreAnimFinish,
						eventPartnerOneScoreAnimFinish = OnCalculatePartnerOneScoreAnimFinish
				  }.Play ();
			} else {
				new Anim_PutPartner(this, panelPlayers[seatnum], targetRedCostButton.transform, null, System.Math.Abs(coinnum)) 
				{
					eventOneCoinFlyAnimStart = OnCalculateOneCoinFlyAnimStart
				}.Play();
				// 动画增减钱
				Anim_PanelPlayerScore anim_PanelPlayerScore = new Anim_PanelPlayerScore (this, panelPlayers [seatnum], coinnum);
				anim_PanelPlayerScore.Play ();
			}
		}

		/// <summary>
		/// Per-coin money update for Anim_PartnerScore, mirrored to the local panel when the seat
		/// is the user's.
		/// </summary>
		public void OnPartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score) {
			int seatnum = panelPlayer.GetPlayerInfoData ().seatnum;
			// 更新单个变化数据
			players [seatnum].UpdatePlayerCoinNew (score);
			panelPlayers [seatnum].SetPlayerCoinNum (players[seatnum].GetPlayerInfo().money);
			if (seatnum == userself_seatnum) {
				panelPlayerSelf.SetPlayerCoinNum (players [seatnum].GetPlayerInfo ().money);
			}
		}

		public void OnCalculatePartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score) {
		    if (!isGameCalculating) return;
			OnPartnerOneScoreAnimFinish(panelPlayer, score);
		}

		/// <summary>
		/// Plays the floating total once the coins of an Anim_PartnerScore have landed.
		/// </summary>
		public void OnPartnerScoreAnimFinish(PanelPlayer panelPlayer, int score) {
			Anim_PanelPlayerScore anim_PanelPlayerScore = new Anim_PanelPlayerScore (this, panelPlayer, score);
			anim_PanelPlayerScore.Play ();
		}

		/// <summary>
		/// Scoring version of the total animation; it does nothing after scoring is cancelled.
		/// </summary>
		public void OnCalculatePartnerScoreAnimFinish(PanelPlayer panelPlayer, int score) {
		    if (!isGameCalculating) return;			
			OnPartnerScoreAnimFinish(panelPlayer, score);
		}

		// 游戏结束
		private List<MNL_GameOverData> gameOverResult;
		/// <summary>
		/// Stores the result. It is shown at once only when the first entry's iscomplete is false.
		/// A completed game's result waits until PartnerScoreAnimPlay reaches a price of 30 or
		/// more.
		/// </summary>
		public void OnRecvGameOver(List<MNL_GameOverData> list) {
			current_seatnum = -1;
			// 判断用这个，甲板管家解散
			gameOverResult = list;
			if (list != null && list.Count > 0 && list[0] != null && !list[0].iscomplete) {
				ShowGameOverResult();
			}
		}

		/// <summary>
		/// With no result data, a spectator (userself_seatnum &lt; 0) gets a message and
		/// Btn_BackGame is called, subject to its mode check. In all cases the local panel is
		/// reset, the hint closed and the music stopped.
		/// </summary>
		public void ShowGameOverResult() {
			// 显示结算页
			if (gameOverResult != null && gameOverResult.Count > 0) {
				panelGameOver.Show (gameOverResult);
			} else {
				// 游戏解散，自己是观众的情况下是空的，还会出现观局
				if (userself_seatnum < 0) {
					CommonFunc.ShowMessage("游戏结束！",0,null);
					Btn_BackGame ();
				}
			}
			// 恢复游戏
			panelPlayerSelf.ResetPanel ();
			// 游动衍生
			panelGameActionHint.Dismiss ();
			// 背景音乐
			AudioManager_Manila.Instance.StopBackgroundMusic ();
			
		}

        // 贷款 (钱数和总板块数有变化)
        public void OnRecvLoanComplete(PlayerInfoData infodata) {
            current_seatnum = -1;
            if (infodata == null)
            {
				return;
			}
			int loan = 0;
			// infodata.seatnum is used directly as an index into players and panelPlayers.
			foreach (StockData stock in players[infodata.seatnum].GetPlayerInfo().stocks) {
			    foreach (StockData stock2 in infodata.stocks) {
			        if (stock.flag == stock2.flag) {
						stock.loannum = stock2.loannum;
						loan += stock2.loannum;
						players [infodata.seatnum].GetPlayerInfo ().loannum = loan;
					}
				}
			}
			// 现金
			players [infodata.seatnum].GetPlayerInfo ().money = infodata.money;
			// 同步信息
			panelPlayers [infodata.seatnum].SetPlayerCoinNum (infodata.money);
			panelPlayers [infodata.seatnum].UpdateStockNumIcon (players [infodata.seatnum].GetPlayerInfo ().stocks);
			// 自己
			if (infodata.seatnum == userself_seatnum) {
				if (eventStockLoanComplete != null) {
					eventStockLoanComplete (temp_loan_type);
				}
				panelPlayerSelf.SetPlayerCoinNum (infodata.money);
				panelPlayerSelf.UpdateUserStockNumIcon (players [infodata.seatnum].GetPlayerInfo ().stocks);
			}
		}



		/// <summary>
		/// Static access to the shared seat-indexed array; it is null before the first
		/// InitPlayerInfoData.
		/// </summary>
		public static MNL_Player[] GetPlayers(){
			return players;
		}

		/// <summary>
		/// Returns null when the user has no seat or players is not built yet. Callers in this
		/// class check for null in the remote branch.
		/// </summary>
		public static MNL_Player GetPlayer(){
			if (players != null && userself_seatnum < players.Length && userself_seatnum >= 0) {
				return players [userself_seatnum];
			}
			return null;
		}
		// 自己ID
		public static int GetUserselfSeatnum() {
			return userself_seatnum;
		}
			

		/// <summary>
		/// One goods id per ship, with 0 for ships without goods; returns null when there are no
		/// ships. Used to show the dice for the current cargo.
		/// </summary>
		int[] GetSelectGoodsIDs() {
			if (ships != null && ships.Length > 0) {
				int[] goodIDs = new int[ships.Length];
				for (int index = 0; index < ships.Length; index++) {
					if (ships [index].GetGoods () != null)
					{
						goodIDs [index] = ships [index].GetGoods ().id;
					}
					else
					{
						goodIDs [index] = 0;
					}
				}
				return goodIDs;
			}
			return null;
		}




		/**
		*  数据重连
		*/
		public void OnRecvDataSyn(GameAllData data) {
			// Sync data for another user id is ignored.
			if (data != null && data.userid == NetManager.Instance().userData.userid) {
				StartCoroutine(GameRestore(data));
			}
		}

		// 重连
		public IEnumerator GameRestore(GameAllData data) {
			if (data != null) {
				// Stops every coroutine on this object, including scoring and pending pirate
				// replies, before rebuilding the board from scratch.
				this.StopAllCoroutines();
				// 所有数据,先还原到没有人任何状态
				ResetNewGameRound();

				// 人员
				InitPlayerInfoData(data.playerlist);
				// 初始化价格
				InitMarketStockData (data.gameinfo.stocks);


			    // Before action 28, the price rise is re-applied for each ship whose step is past
			    // 13.
			    if (data.action < 28) {
					for (int index = 0; index < ships.Length; index++) {
					    if (data.gameinfo.ships != null && index < data.gameinfo.ships.Count && data.gameinfo.ships[index] != null && data.gameinfo.ships[index].step > 13) {
							panelMarketStockPrice.StockPriceRise (data.gameinfo.ships[index].goods.flag);
					    }
					}
				}

				// 船
				for (int index = 0; index < ships.Length; index++) {
					if (data.gameinfo.ships != null && index < data.gameinfo.ships.Count && data.gameinfo.ships[index] != null) {
						// Each ship reloads its cargo by goods flag, which must be a valid index
						// into goods.
						GameInfo.GameInfo_Goods goodData = data.gameinfo.ships [index].goods;

						if (goodData != null) {
							// 船只载着货物
							ships [index].CarryGoods (goods [goodData.flag]);
						}
					}

				}

				// 仆从
				for (int i = 0; i < data.gameinfo.positions.Count;i++) {
					// Each occupied position takes a free partner from its seat and attaches it to
					// the button with the same flag, without animation. A seatnum of -1 means the
					// position is empty.
					int seatnum = data.gameinfo.positions [i].seatnum;
					if (seatnum > -1) {
						int flag = data.gameinfo.positions[i].flag;

						RedCostButton redCostButton = redCostButtons[flag];
						players [seatnum].GetFreePartner (flag).stayOnRedCostButton (redCostButton, true, false);
					}
				}


				// 船
				for (int index = 0; index < ships.Length; index++) {
					// Ship positions are restored only after cargo and partners are in place.
					if (data.gameinfo.ships != null && index < data.gameinfo.ships.Count && data.gameinfo.ships[index] != null && ships[index] != null) {
						ships [index].RestoreScence (data.gameinfo.ships [index]);
					}
				}

				// 与gamecode有关系补发消息
				JsonData body = new JsonData ();



				if (data.player != null) {
					// 当前轮到玩玩家id
					body ["seatnum"] = data.player.seatnum;
				}
				// A negative timeout is sent as 0, so the handler still runs and the game can move
				// on.
				if (data.timeout >= 0) {
					// 倒计时的时间(如果重连后已经超时则值为0)
					body ["timeout"] = data.timeout;
				} else {
					// 如果倒计时已经结束，则为0，这样即使没有执行动作，游戏界面也能动起来
					body ["timeout"] = 0;
				}

				// Some actions need more fields. Action 7 replaces the body with a full
				// InitGameData. Actions 8 to 10 restore the bid leader and add its price. Action
				// 11 adds the stock list. Actions 22, 24 and 26 add the position. Action 28 sends
				// an empty body without seat or timeout.
				switch (data.action) {
				
				case 7: // 开始游戏
					body = JsonMapper.ToObject (JsonMapper.ToJson (new InitGameData(){playerlist = data.playerlist, stocks = data.gameinfo.stocks}));
					break;
				case 8: // 董事长开始
				case 9://董事长结束
				case 10://董事长完成
					if (data.gameinfo.harborMaster != null) {
						bidDirector_seatnum = data.gameinfo.harborMaster.seatnum;
						bidDirector_price = data.gameinfo.harborMaster.price;
						// 董事长出价金额
						body ["price"]  = data.gameinfo.harborMaster.price;
					}
					break;
				case 11: // 导航员股票购买完成
					// 当前选择的股票列表
					if (data.gameinfo.stocks != null) {
						body ["stocks"]  = JsonMapper.ToObject(JsonMapper.ToJson(data.gameinfo.stocks));
					}
					break;
				case 22: // 仆从
				case 24: // 已租仆从
				case 26: // 临时仆从
					body ["position"] = data.position;
					break;
				case 28: // 打骰动画
                    body = new JsonData();
					break;
				default://船行，此时可以直接发送谁领航员消息，倒计时结束，由领航员发船行消息
                    break;
				}
				// After action 10 the director icon is shown for the harborMaster seat, which must
				// then be present.
				if (data.action > 10) {
					panelPlayers [data.gameinfo.harborMaster.seatnum].ShowDirectorIcon (true);
					if (userself_seatnum == data.gameinfo.harborMaster.seatnum) {
						panelPlayerSelf.ShowDirectorIcon (true);
					}
				}

				// The scene is marked ready before the replay, so ship moves triggered by it are
				// applied.
				gameScenceFine = true;
                MessageBaseBean messageBaseBean = new MessageBaseBean ();
				messageBaseBean.code = data.action;

				messageBaseBean.body = JsonMapper.ToJson (body);
				NetRecvMsgManila manila = null;
				if (NetManager.Instance ().netRecvMsg.gameRecvMsg is NetRecvMsgManila) {
					manila = (NetRecvMsgManila)NetManager.Instance ().netRecvMsg.gameRecvMsg;
				}
				if (manila != null)
				{
					// The message is fed back through the normal receive path, which requires the
					// current game receiver to be a NetRecvMsgManila.
					manila.RecvMessageInGame ("", messageBaseBean);
				}
			}
			yield return null;

		}

		// 点击头像
		public void Click_Avatar(int index) {
			AudioManager_Manila.Instance.PlayExfSound (Instance ().resourceRoot.clip_Btn_Click);
			// 礼物盘
			CommonFunc.ShowGiftDlg("/Canvas", players[index].GetPlayerInfo ().userid);
			WebSendMessage.Instance().SendGetGiftListService();
		}

		/**
		*  广播礼物数据
		*/

		public void PlayManilaGiftAnim(ReceiveGiftData receiveGiftData) {
			// Sender and target panels are found among the children of "Canvas/PlayerInfo" by user
			// id. A sender without a seat starts from "Canvas/WatchPosition". No animation plays
			// unless a target panel is found.
			Transform fromTf = null;
			Transform toTf = null;

			Transform panelObject = GameObject.Find("Canvas/PlayerInfo").transform;
			if (panelObject != null) { 
				for(int index = 0; index < panelObject.childCount; index ++) {
					Transform tf = panelObject.GetChild (index);
					PanelPlayer panelPlayer = tf.GetComponent<PanelPlayer> ();
					if (panelPlayer.GetPlayerInfoData () != null) {
						if (panelPlayer.GetPlayerInfoData ().userid == receiveGiftData.userid) {
							fromTf = tf;
						}
						if (panelPlayer.GetPlayerInfoData ().userid == receiveGiftData.targetuserid) {
							toTf = tf;
						}
					}
				}
			} 
			// 旁观者的情况
			if (fromTf == null) {
				fromTf = GameObject.Find ("Canvas/WatchPosition").transform;
			}
			if (fromTf != null && toTf != null) {
				GiftAnimUtil.Instance ().PlayReceiveGiftAnim (fromTf.position, toTf.position, receiveGiftData.giftid);
			}
		}


		// 收到房间内玩家信息推送
		public void OnRecvFlushRoomPlayers() {
			foreach (RoomMemberData memberData in NetManager.Instance ().userData.roomMemberDataList) {
				panelPlayers[memberData.seatNum].transform.Find ("IconOffline").gameObject.SetActive (memberData.offLine);
				// 当前玩家的战斗操作时间恢复
				if (memberData.seatNum == current_seatnum && !memberData.offLine) {
					panelPlayers [memberData.seatNum].actionTotalTime = GetPlayerActionTimeout (memberData.seatNum);
				}
			}
		}
		/// <summary>
		/// Returns ACTION_TIMEOUT_OFFLINE for an offline member of the seat, otherwise
		/// ACTION_TIMEOUT, including when no member has that seat.
		/// </summary>
		public static int GetPlayerActionTimeout(int seatnum) {
			foreach (RoomMemberData memberData in NetManager.Instance ().userData.roomMemberDataList) {
				if (seatnum == memberData.seatNum) {
					if (memberData.offLine) {
						return ACTION_TIMEOUT_OFFLINE;
					} else {
						return ACTION_TIMEOUT;
					}
				}
			}
			return ACTION_TIMEOUT;
		}

		/**
		*  面板开始倒计时
		*/
		public void PanelPlayerStartCountDown(int seatnum, int timeout) {
			foreach (PanelPlayer panelPlayer in panelPlayers) {
				if (panelPlayer != null && panelPlayer.GetPlayerInfoData() != null) {
					if (panelPlayer.GetPlayerInfoData().seatnum == seatnum) {
						panelPlayer.StartCountDown (timeout);
					} else {
						panelPlayer.StopCountDown ();
					}
				}
			}
		}
	}

}
