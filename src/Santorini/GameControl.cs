/*
 * Runs one two-player board match in a Unity scene: builders move between desk squares and blocks
 * or caps are stacked on those squares. It plays either a single-player game against a local
 * random opponent, or online, AI and history games driven by server messages. Server messages
 * enter through ReceiveAMessage, which drops any older than the stored timestamp and passes the
 * rest to ReceiveBMessage; its PRE_ codes set state, turnSeat and the countdown, and its action
 * codes replay the other side's action. Update reads state and turnSeat every frame to write the
 * hint, run the timer and switch the desk colliders. Taps reach clickRoleCallback,
 * clickDeskCallback and the card handlers, which animate through putRoleToDesk and putBuildToDesk
 * and then report with sendMessage, and each handled message ends in InvokeCompleteMessage, often
 * only after its animation.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Santorini
{
	/// <summary>
	/// Scene controller derived from AlvaraGameControl; it overrides ReceiveAMessage and calls the
	/// base class's HoldAMessage and InvokeCompleteMessage to move through the message queue.
	/// </summary>
	public class GameControl : AlvaraGameControl
	{
		/// <summary>
		/// Sounds are picked by position in audioPlayer.sounds throughout this class, so reordering
		/// that array changes which sound each action plays.
		/// </summary>
		public AlvaraAudioPlayer audioPlayer;
		/// <summary>
		/// Material for squares that can be built on or chosen during setup; it is always paired
		/// with setting DeskControl.canPut to true.
		/// </summary>
		public Material highLightMaterial;
		/// <summary>
		/// Material for squares a selected builder can move to, used by handleHighLightDesk in move
		/// states and by handleAllDeskHighLight.
		/// </summary>
		public Material moveRoleHighLightMaterial;
		/// <summary>
		/// Restores a square's look; cancelAllDeskHighLight applies it together with canPut =
		/// false, so a square with this material cannot be tapped into an action.
		/// </summary>
		public Material defaultMaterial;
		public GameObject DeskLayer;
		public GameObject PlayerLayer;
		public GameObject panel_gameOver;
		public GameObject cardGroup;
		public GameObject panel_playersInfo;
		public GameObject gameHint;
		public GameObject watcherPoint;
		public GameObject btn_chat;
		public GameObject btn_giveUp;
		public GameObject btn_speak;
		public GameObject btn_listen;
		public GameObject btn_exit;

		public GameObject Prefab_firstFloors;
		public GameObject Prefab_secondFloors;
		public GameObject Prefab_thirdFloors;
		public GameObject Prefab_housetops;
		

		/// <summary>
		/// The four TextMesh counters are rewritten every frame in Update as "x" plus floor1count,
		/// floor2count, floor3count and capcount.
		/// </summary>
		public GameObject firstFloorsCount;
		public GameObject secondFloorsCount;
		public GameObject thirdFloorsCount;
		public GameObject housetopsCount;
		/// <summary>
		/// Starts at 1; while it is 1, builder and desk taps are treated as first placement rather
		/// than a move. It is raised on local PRE_BUILD and PRE_MOVE, and after each AI turn in
		/// single mode.
		/// </summary>
		private int roundNum = 1;
		/// <summary>
		/// Current phase; Update derives the hint text and input enabling from it, and the click
		/// callbacks branch on it.
		/// </summary>
		private GameState state = GameState.None;
		/// <summary>
		/// Seconds left in the current step; set to the configured timeout by each PRE_ message, or
		/// to the server's delay on reconnection, and counted down in Update.
		/// </summary>
		private float timeCount = 0;
		public List<GameObject> Floors;
		public List<GameObject> desk;
		public List<GameObject> players;
		/// <summary>
		/// Player list from START or DATA_SYN; PRE_SETUP indexes it by the message's playerindex to
		/// get that player's seat number.
		/// </summary>
		private List<PlayerBean> playerUsers;
		/// <summary>
		/// The two info panels use different child layouts: the local panel's turn image is child
		/// 10 and card info child 9, the opponent's are child 8 and child 7; both hold the card
		/// slot at child 5.
		/// </summary>
		public List<GameObject> playerInfos;//0：玩家2信息，1：玩家1信息（玩家自己）
		/// <summary>
		/// Stays -1 until RefreshplayerState finds the local user among the players, or
		/// InitSingleGamePlayers sets it to 0; exitGame treats -1 as watching rather than playing.
		/// </summary>
		private int meSeat = -1;
		/// <summary>
		/// Position in players of the builder the local player has selected; -1 means none, and 4
		/// is the extra builder that PRE_MOVE can offer.
		/// </summary>
		private int roleIndex = -1;
		/// <summary>
		/// Records the seat of the first PRE_SETUP seen and is never changed after that.
		/// </summary>
		private int firstSeat = -1;
		/// <summary>
		/// Seat whose step is running; Update and the card handlers allow local input only while it
		/// equals meSeat, and clickConfirmButton sets it to -1 once both cards are sent.
		/// </summary>
		private int turnSeat = -1;
		/// <summary>
		/// Highest server timestamp accepted so far; ReceiveAMessage drops older messages and
		/// sendMessage copies it into every outgoing envelope.
		/// </summary>
		private long timestamp = 0;
		/// <summary>
		/// Squares currently legal for the pending choice: setup squares, removable builders, or
		/// the targets of the selected builder taken from possibleMoveIndex.
		/// </summary>
		private List<int> playerPossibleIndex;
		/// <summary>
		/// Server map from a builder's current square index (as a string) to the squares it may
		/// use; the key "-1" stands for the extra builder that is not yet on the board.
		/// </summary>
		private Dictionary<string, List<int>> possibleMoveIndex;
		/// <summary>
		/// User id of the other player, taken from PRE_SETUP_GOD or RefreshplayerState; sent as
		/// finallyuserid when the last card is handed over.
		/// </summary>
		private int otherUserid = -1;
		/// <summary>
		/// Standings change from GAME_OVER, passed to the diamond and protection dialogs.
		/// </summary>
		private int addStanding;
		/// <summary>
		/// Square a builder left on its last local move or build; sent as fromindex, and used to
		/// move the builder back when the server refuses a move.
		/// </summary>
		private int playerFromIndex = -1;
		/// <summary>
		/// Also the square that cancelLastBuildAction undoes after a refused build.
		/// </summary>
		private int currentBuildDeskIndex = -1;//用于记录点击事件中的位置索引
		/// <summary>
		/// Last square that putRoleToDesk vacated; a refused setup frees this square again, and -1
		/// makes the refusal fall back to NetManager.RecoverGame.
		/// </summary>
		private int errorIndex = -1;

		public GameObject btn_useSkill;
		public GameObject btn_endRound;
		public List<GameObject> godCards;
		/// <summary>
		/// Position in godCards of the card last tapped in a picking state; clickConfirmButton acts
		/// on this card.
		/// </summary>
		private int choosedCardIndex = -1;
		/// <summary>
		/// During RoughingCard it collects the confirmed card ids (up to two); during ChooseCard it
		/// holds the two offered ids, and confirming removes the kept one.
		/// </summary>
		private List<int> theChoosedCards;
		private List<int> possibleCardList;
		/// <summary>
		/// The god-card message delivered inside PRE_MOVE; clickUseSkillButton feeds it back into
		/// ReceiveBMessage so the skill's prompt runs locally.
		/// </summary>
		private ReceiveMessageBean godAction;
		/// <summary>
		/// Set by the skill button; the next local move or build then adds an "extra" entry
		/// carrying usedgodcard and clears the flag.
		/// </summary>
		private bool isUseAbility = false;
		private int currentGodCardId = -1;
		/// <summary>
		/// Squares picked for caps during BuildCap; card 54 sends once two are picked, card 50
		/// sends from clickEndRoundButton.
		/// </summary>
		private List<int> deskIndexsForBuildCap;
		/// <summary>
		/// Forced moves collected during MoveOther, sent as "moveinfos" when every movable opponent
		/// builder has a target or when end round is pressed.
		/// </summary>
		private List<moveOtherBean> otherBeanList;
		/// <summary>
		/// Card ids of both sides, -1 until chosen; the long-press and outside-touch handlers
		/// compare tapped cards against them.
		/// </summary>
		private int myGodCardId = -1;
		private int otherGodCardId = -1;
		/// <summary>
		/// Set by RefreshPlayers when any player already has a card, which makes RefreshplayerState
		/// move the cards straight to the avatars.
		/// </summary>
		private bool isGodCard = false;

		/// <summary>
		/// Blocks placed in single mode only; JudgePutBuild and the AI compare their counts with
		/// fixed limits to stop building.
		/// </summary>
		private List<GameObject> firstFloors;
		private List<GameObject> secondFloors;
		private List<GameObject> thirdFloors;
		private List<GameObject> housetops;
		
		/// <summary>
		/// User ids behind the two info panels; GetAimPisitionFromUserId needs both above -1, and
		/// the game-over screen uses them to pick skins.
		/// </summary>
		private int firstPlayerUseId = -1;
		private int secondPlayerUseId = -1;


		/// <summary>
		/// Time the single-player game began; showGameResult subtracts it from the current time for
		/// the duration text.
		/// </summary>
		private DateTime dateStart;
		/// <summary>
		/// Single-mode move targets for one builder, split by the target square's level;
		/// countChooseRolePosition refills them and AIOperation takes the first entry.
		/// </summary>
		private List<int> AIMoveToDesk;
		private List<int> AIMoveFirstFloor;
		private List<int> AIMoveSecondFloor;
		private List<int> AIMoveThirdFloor;
		/// <summary>
		/// Free, uncapped neighbours of the square the AI just moved to; AIOperation builds on its
		/// first entry.
		/// </summary>
		private List<int> AIBuildFloorPosition;
		/// <summary>
		/// Which AI builder (2 or 3) acts this turn, and the random pick into AIMoveToDesk for
		/// first placement.
		/// </summary>
		private int random_player = 0;
		private int random_poisition = 0;
		public GameObject myExperience; 
		public GameObject myStanding; 
		public GameObject myGolds; 
		public GameObject gamecoastTime; 
		public GameObject firstPlayerNickName; 
		public GameObject secondPlayerNickName; 
		public GameObject firstPlayerSkin; 
		public GameObject secondPlayerSkin; 
		public GameObject btn_win; 
		public GameObject btn_lose; 

	    /// <summary>
	    /// Remaining pieces of each kind reported by the server; -1 until the first message that
	    /// carries them.
	    /// </summary>
	    private int floor1count = -1;
	    private int floor2count = -1;
	    private int floor3count = -1;
	    private int capcount = -1;
		
		/// <summary>
		/// Turn clock image; Update sets its fillAmount to timeCount divided by the timeout, so
		/// with a 30 s timeout and 12 s left it is 0.4.
		/// </summary>
		private Image img_turn;
		/// <summary>
		/// True once the local user appears in a player list; when false this client only watches,
		/// and the panels are filled by seat number.
		/// </summary>
		private bool isInGame = false;
		private string firstPlayerSkinUrl;
		private string secondPlayerSkinUrl;

		public GameObject firstPlayerTime;
		public GameObject secondPlayerTime;

		public GameObject img_firstPlayerSkin;
		public GameObject img_secondPlayerSkin;
		
		/// <summary>
		/// Card art in id order: GetGameCardImage maps card id 46 to element 0 through id 55 to
		/// element 9.
		/// </summary>
		[SerializeField] public Sprite[] arrCardSprite;

		public Sprite sprite_micOn;
		public Sprite sprite_micOff;
		public Sprite sprite_voiceOn;
		public Sprite sprite_voiceOff;
		
		void Awake()
		{
			//关闭息屏
			Screen.sleepTimeout = -1; 
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		// Use this for initialization
		void Start ()
		{
			// Callbacks must be wired before any mode starts, since the first placement and
			// messages rely on them.
			InitGame();
			FitSpecialPhonesOfTransform(transform);
			// The voice layer calls RefreshSpeakerStatus when speaking changes, which toggles the
			// speaking marks on both panels.
			GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
			if (GameSettingControl.Instance().mode == GameMode.Single)
			{
				ShowToast("游戏开始");
				// Delay by name so the start toast is shown before StartSingleGame resets the
				// board and begins the first turn.
				Invoke("StartSingleGame", 1.5f);
			}
			else if(GameSettingControl.Instance().mode == GameMode.Online||GameSettingControl.Instance().mode == GameMode.AI)
			{
				// The mic and speaker icons copy the voice controller's current state, because
				// that state can carry over from earlier in the session.
				if (GVoiceController.Instance().GetMicStatus())
				{
					btn_speak.GetComponent<Image>().sprite = sprite_micOn;
				}
				else
				{
					btn_speak.GetComponent<Image>().sprite = sprite_micOff;
				}
				if (GVoiceController.Instance().GetSpeakerStatus())
				{
					btn_listen.GetComponent<Image>().sprite = sprite_voiceOn;
				}
				else
				{
					btn_listen.GetComponent<Image>().sprite = sprite_voiceOff;
				}
			}
			else if(GameSettingControl.Instance().mode == GameMode.History)
			{
				// Replays only watch, so every control that sends or changes anything is hidden;
				// the click handlers also return early in History mode.
				btn_speak.SetActive(false);
				btn_listen.SetActive(false);
				btn_useSkill.SetActive(false);
				btn_endRound.SetActive(false);
				btn_chat.SetActive(false);
				btn_giveUp.SetActive(false);
			}
		}

		private void RefreshSpeakerStatus()
		{
			// Each room member's speakStatus drives one mark: the local user's on panel 1 child 11
			// and the opponent's on panel 0 child 9; other members change nothing.
			var datas = NetManager.Instance().userData.roomMemberDataList;
			foreach (var player in players)
			{
				foreach (RoomMemberData roomMemberData in datas)
				{
					if (roomMemberData.userid == NetManager.Instance().userData.userid)
					{
						this.playerInfos[1].transform.GetChild(11).gameObject.SetActive(roomMemberData.speakStatus);
					}
					else if (roomMemberData.userid == otherUserid)
					{
						this.playerInfos[0].transform.GetChild(9).gameObject.SetActive(roomMemberData.speakStatus);
					}
				}
			}
		}

		void Update()
		{
			// The hint line is rewritten every frame from state alone, so setting state anywhere
			// is enough to change the text shown.
			var hintText = gameHint.transform.GetChild(0).GetComponent<Text>();
			switch (state)
			{
				case GameState.None:
					hintText.text = "";
					break;
				case GameState.Setup:
					hintText.text = "游戏开始！";
					break;
				case GameState.RoughingCard:
					hintText.text = "请选择两张英雄卡";
					break;
				case GameState.ChooseCard:
					hintText.text = "请选择一张英雄卡";
					break;
				case GameState.PlayerTurn:
					hintText.text = "请移动自己的建造师";
					break;
				case GameState.Move:
					hintText.text = "请移动自己的建造师";
					break;
				case GameState.Build:
					hintText.text = "请选择一片区域建造建筑";
					break;
				case GameState.BuildCap:
					hintText.text = "请选择一片建筑放置房顶";
					break;
				case GameState.Wait:
					hintText.text = "请等待其他玩家操作";
					// While waiting, the selection marker (child 1) of every builder is hidden so
					// no earlier choice stays visible.
					foreach (var t in players)
					{
						t.transform.GetChild(1).gameObject.SetActive(false);
					}
				
					break;
				case GameState.UseAbility:
					hintText.text = "发动英雄卡技能中";
					break;
				case GameState.ChooseOtherRole:
					hintText.text = "选择一名对方的建造师";
					break;
				case GameState.MoveOther:
					hintText.text = "选择对方建造师移动至角落";
					break;
				case GameState.isUseCard:
					hintText.text = "是否使用英雄卡技能?";
					break;
				case GameState.checkCardInfo:
					hintText.text = "请等待其他玩家操作";
					break;
				case GameState.Over:
					hintText.text = "游戏结束";
					break;
				default:
					hintText.text = "";
					break;
			}
	
			// Timer work runs only while time remains; GAME_OVER and exitGame set timeCount to 0
			// to stop it.
			if (timeCount > 0)
			{
				// Fires once, on the frame the count passes 5 s: with 5.02 s left and a 0.03 s
				// frame, 5.02 > 5 and 4.99 <= 5, so the warning and sound play once.
				if (timeCount > 5 && timeCount - Time.deltaTime <= 5)
				{
					ShowToast("只剩5秒执行时间了!");
				    audioPlayer.playSound(audioPlayer.sounds[16]);

				}

				// Time is clamped to 0; a seated player who was still in PlayerTurn, Move or Build
				// is moved to Wait so taps stop counting locally.
				timeCount -= Time.deltaTime;
				if (timeCount <= 0)
				{
					timeCount = 0;
					if (meSeat != -1)
					{
						if (state == GameState.PlayerTurn || state == GameState.Move || state == GameState.Build)
						{
							state = GameState.Wait;
						}
					}
				}
				// img_turn stays null until a PRE_ message or the spectator branch below picks a
				// panel, so the fill is skipped until then.
				if (img_turn != null)
					img_turn.fillAmount = timeCount / GameSettingControl.Instance().timeout;

				// A seated player always sees their own clock in secondPlayerTime, matching panel
				// 1; the clock that is not running shows the full timeout.
				if (isInGame)
				{
					
					if (turnSeat == meSeat)
					{
						secondPlayerTime.GetComponent<Text>().text = timeCount.ToString("f0");
						firstPlayerTime.GetComponent<Text>().text = GameSettingControl.Instance().timeout.ToString();
					}

					else
					{
						firstPlayerTime.GetComponent<Text>().text = timeCount.ToString("f0");
						secondPlayerTime.GetComponent<Text>().text = GameSettingControl.Instance().timeout.ToString();
					}
				}
				else
				{
					// A spectator has no own side, so seat 0 maps to the first panel and seat 1 to
					// the second, and the turn image is chosen again each frame.
					switch (turnSeat)
					{
						case 0:
							firstPlayerTime.GetComponent<Text>().text = timeCount.ToString("f0");
							secondPlayerTime.GetComponent<Text>().text = GameSettingControl.Instance().timeout.ToString();
							this.img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
							break;
						case 1:
							secondPlayerTime.GetComponent<Text>().text = timeCount.ToString("f0");
							firstPlayerTime.GetComponent<Text>().text = GameSettingControl.Instance().timeout.ToString();
							this.img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
							break;
						default:
							this.img_turn = null;
							break;
					}
				}
			}
			// Desk colliders are enabled only during the local player's interactive phases, so
			// taps in other states never reach clickDeskCallback; the matching turn image is shown
			// too.
			if (turnSeat == meSeat 
				&& (state == GameState.Move || state == GameState.Build || state == GameState.BuildCap || state == GameState.MoveOther 
					|| state == GameState.RoughingCard || state == GameState.PlayerTurn || state == GameState.ChooseCard))
			{
				handleDeskCanPut();
				this.playerInfos[1].transform.GetChild(10).gameObject.SetActive(true);
				this.playerInfos[0].transform.GetChild(8).gameObject.SetActive(false);
			}
			else
			{
				handleDeskCanNotPut();
				this.playerInfos[1].transform.GetChild(10).gameObject.SetActive(false);
				this.playerInfos[0].transform.GetChild(8).gameObject.SetActive(true);
			}

			// Piece counters are refreshed every frame, so changes to the four count fields need
			// no other UI call.
			this.firstFloorsCount.GetComponent<TextMesh>().text = "x" + floor1count;
			this.secondFloorsCount.GetComponent<TextMesh>().text = "x" + floor2count;
			this.thirdFloorsCount.GetComponent<TextMesh>().text = "x" + floor3count;
			this.housetopsCount.GetComponent<TextMesh>().text = "x" + capcount;

		}

		void InitGame()
		{
			// Hides the result panel and highlights before wiring callbacks, so nothing left in
			// the scene can be tapped into a stale action.
			panel_gameOver.SetActive(false);
			cancelAllDeskHighLight();
			img_turn = null;
			//for desk
			for (var i = 0; i < desk.Count; i++)
			{
				// Squares report taps to clickDeskCallback; blocks built later get the same
				// callback so tapping a block counts as tapping its square.
				desk[i].GetComponent<DeskControl>().clickCallBack = clickDeskCallback;
			}

			//for player
			for (var i = 0; i < players.Count; i++)
			{
				var thePlayer = players[i];
				// All builders start unowned and off the board; RefreshplayerState,
				// InitSingleGamePlayers or the server later marks which ones are local.
				thePlayer.GetComponent<PlayerControl>().clickCallBack = clickRoleCallback;
				thePlayer.GetComponent<PlayerControl>().isMe = false;
				thePlayer.GetComponent<PlayerControl>().state = PlayerState.Idle;
				thePlayer.GetComponent<PlayerControl>().playerChooseIndex = -1;


			}

			//for card
			for (var i = 0; i < godCards.Count; i++)
			{
				var theCard = godCards[i];
				// Cards take short taps, long presses and taps outside; these drive picking, the
				// skill text and hiding the text.
				theCard.GetComponent<CardControl>().clickCallBack = clickCardCallback;
				theCard.GetComponent<CardControl>().longTapCallBack = longTapCard;
				theCard.GetComponent<CardControl>().OutCallBack = touchCardOutside;
			}

			
			var list_player = new List<PlayerBean>();
			// With an empty list both loops in RefreshPlayers run zero times, so only the layers
			// are switched on here.
			RefreshPlayers(list_player);
			DeskLayer.SetActive(true);
			PlayerLayer.SetActive(true);

		}

		void ResetData()
		{
			// Clears levels and occupancy on every square before a restart; InitGameBuildData
			// later removes the block objects themselves.
			for (var i = 0; i < desk.Count; i++)
			{
				var thdDesk = desk[i];
				thdDesk.GetComponent<DeskControl>().bean.floor = 0;
				thdDesk.GetComponent<DeskControl>().hasRole = false;
			}

			for (var i = 0; i < players.Count; i++)
			{
				var thePlayer = players[i];
				thePlayer.GetComponent<PlayerControl>().state = PlayerState.Idle;
				thePlayer.GetComponent<PlayerControl>().playerChooseIndex = -1;
				// canMove is reset because single-mode placement sets it to false on builders that
				// have already been placed.
				thePlayer.GetComponent<PlayerControl>().canMove = true;
			}
		}

		//重置场景
		void ResetScene()
		{
		    panel_gameOver.SetActive(false);
			// Fixed spots beside the board for builders 0 to 3; the extra builder players[4] is
			// not repositioned.
			players[0].transform.position = new Vector3(-8, 14.85f, 7.3f);
			players[1].transform.position = new Vector3(-8, 14.85f, 5.4f);
			players[2].transform.position = new Vector3(8, 15.1f, -7.3f);
			players[3].transform.position = new Vector3(8, 15.25f, 8);
		}

		private Sprite GetGameCardImage(int cardId)
		{
			// Only ids 46 to 55 have art; for example id 49 returns arrCardSprite[3], and any
			// other id returns null, which leaves the card image empty.
			switch (cardId)
			{
				case 46:
					return arrCardSprite[0];
				case 47:
					return arrCardSprite[1];
				case 48:
					return arrCardSprite[2];
				case 49:
					return arrCardSprite[3];
				case 50:
					return arrCardSprite[4];
				case 51:
					return arrCardSprite[5];
				case 52:
					return arrCardSprite[6];
				case 53:
					return arrCardSprite[7];
				case 54:
					return arrCardSprite[8];
				case 55:
					return arrCardSprite[9];
			}

			return null;
		}

		/// <summary>
		/// 接受GameManager转发的消息
		/// </summary>
		/// <param name="message"></param>
	    public void ReceiveMessage(string message)
	    {
	        // Anything that is not a JSON object is dropped before parsing; messages not marked
	        // fromserver are dropped too, so only server traffic is queued through HoldAMessage.
	        if (!(message.StartsWith("{") && message.EndsWith("}")))
	        {
	            return;
	        }
	        ReceiveMessageBean bean = JsonUtility.FromJson<ReceiveMessageBean>(message);
			if (bean == null)
			{
			    return;
			}
			if (!bean.fromserver)
	        {
	            return;
	        }
			HoldAMessage(message);
	    }

		/// <summary>
		/// Every message from the base queue passes here; a message older than the stored timestamp
		/// is completed and dropped, equal or newer ones raise the stored value and are handled.
		/// With 1000 stored, 999 is skipped and 1000 is handled.
		/// </summary>
		public override void  ReceiveAMessage(string message)
	    {
			base.ReceiveAMessage(message);
			ReceiveMessageBean bean = JsonUtility.FromJson<ReceiveMessageBean>(message);
			if (bean.timestamp < timestamp)
			{
				//过期消息 
				InvokeCompleteMessage(0);
				return;
			}
			
			timestamp = bean.timestamp;
			ReceiveBMessage(bean);
		}

		public void ReceiveBMessage(ReceiveMessageBean msg)	
		{
			// Heartbeats change no game state and are completed at once so the queue is not held
			// up.
			if (msg.code == ReceiveMessageType.MessageType_PING)
			{
				//消耗心跳消息 由GameManager处理
				InvokeCompleteMessage(0);
				return;
			}
			
			// The body is parsed twice, as a PlayerBean for the turn fields and as SynData below
			// for board data, because different codes read different fields.
			PlayerBean player_turn = JsonMapper.ToObject<PlayerBean>(msg.body);
			// In Online and AI modes the server relays this client's own actions back; they were
			// already animated locally, so the copy is completed without replaying.
			if (player_turn.userid == NetManager.Instance().userData.userid&& player_turn.isrelay )
			{
				//线上和机器人模式下消耗掉自己转发的消息
				if (GameSettingControl.Instance().mode == GameMode.Online||GameSettingControl.Instance().mode == GameMode.AI)
				{
					InvokeCompleteMessage(0);
					return;
				}
			}

			SynData Data = JsonMapper.ToObject<SynData>(msg.body);
		    List<PlayerBean> playerList = Data.players;
		    switch (msg.code)
		    {
		        // Game start: fills the panels and board, shows the start hint and takes the piece
		        // stock; it is the only branch completing with 1 instead of 0.
		        case ReceiveMessageType.MessageType_START:
		        {
		            playerUsers = Data.players;
		            List<DeskBean> deskData = Data.gameData;
                    RefreshPlayers(playerList);
		            initOnlineGameDesks(deskData);
		            state = GameState.Setup;
		            gameHint.SetActive(true);
                    gameHint.transform.GetChild(0).GetComponent<Text>().text = "游戏开始";
                    
		            ShowToast("游戏开始！");

                    floor1count = Data.floor1count;
                    floor2count = Data.floor2count;
                    floor3count = Data.floor3count;
                    capcount = Data.capcount;
                    
		            InvokeCompleteMessage(1);
		            break;
		        }
		        // Loads the offered card ids onto the card objects in order; the chosen player
		        // picks two (RoughingCard) while everyone else only views (checkCardInfo).
		        case ReceiveMessageType.MessageType_PRE_SETUP_GOD:
		        {
		            cardGroup.SetActive(true);
                    theChoosedCards = new List<int>();
			        timeCount = GameSettingControl.Instance().timeout;
		            for (var i = 0; i < godCards.Count; i++)
		            {
		                var theCard = godCards[i];
		                theCard.GetComponent<CardControl>().bean.id = player_turn.cards[i];
		                theCard.GetComponent<Image>().sprite = GetGameCardImage(player_turn.cards[i]);
		            }

		            if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                state = GameState.RoughingCard;
			        turnSeat = meSeat;
                        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
			        audioPlayer.playSound(audioPlayer.sounds[5]);
		            }
		            else
		            {
			        turnSeat = player_turn.playerindex;
			        otherUserid = player_turn.userid;
			        state = GameState.checkCardInfo;
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();

		            }
		            InvokeCompleteMessage(0);
		            break;
		        }
		        case ReceiveMessageType.MessageType_SETUP_GOD:
		        {
		            // If exactly one card was confirmed locally when the pair arrives, that card
		            // is returned to the deck first; recoverCardPosition also clears
		            // theChoosedCards.
		            if (theChoosedCards.Count == 1)
		            {
		                GameObject card = null;
		                foreach (var theCard in godCards)
		                {
		                    var cardControl = theCard.GetComponent<CardControl>();
		                    if (cardControl.bean.id == theChoosedCards[0])
		                    {
		                        card = theCard;
		                        break;
		                    }
		                }

		                var index = card.GetComponent<CardControl>().index;
		                recoverCardPosition(index);
		            }
		            for (var j = 0; j < godCards.Count; j++)
		            {
		                godCards[j].transform.GetChild(1).gameObject.SetActive(false);
		            }

		            // Replays run for the other player's actions and for anything marked
		            // fromserver; this client's own relayed copies were already consumed above.
		            if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		            {
		                cardGroup.transform.GetChild(1).gameObject.SetActive(false);
                        var index = cardGroup.transform.GetChild(2);
		                foreach (var theCard in godCards)
		                {
		                    var cardControl = theCard.GetComponent<CardControl>();
		                    if (cardControl.bean.id == player_turn.selectedgodcards[0])
		                    {
		                        // The two chosen cards go to slots 0 and 1 of container child 2 at
		                        // the fixed picked-card scale, the same layout clickConfirmButton
		                        // uses.
		                        theCard.transform.DOMove(index.GetChild(0).position, 0.5f);
		                        theCard.transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
		                        theCard.transform.SetParent(index.GetChild(0));
		                    }

		                    if (cardControl.bean.id == player_turn.selectedgodcards[1])
			                    {
		                        theCard.transform.DOMove(index.GetChild(1).position, 0.5f);
		                        theCard.transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
		                        theCard.transform.SetParent(index.GetChild(1));
			                    }

			                    cardGroup.transform.GetChild(0).gameObject.SetActive(false);
		                }
		            }

                    InvokeCompleteMessage(0);
                    break;
                }
		        case ReceiveMessageType.MessageType_PRE_SELECT_GOD:
		        {
			        // Starts the second pick: both players receive the two offered ids, and only
			        // the chosen player gets ChooseCard, which lets clickConfirmButton keep one
			        // card.
			        timeCount = GameSettingControl.Instance().timeout;
		            //点击确定之前
			        theChoosedCards = new List<int>();
			        theChoosedCards = player_turn.possiblegodcards;
			        //点击确定之后 开始才是函数开始
			        if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                //自己选卡
		                state = GameState.ChooseCard;
				        turnSeat = meSeat;
				        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
				        audioPlayer.playSound(audioPlayer.sounds[5]);
                        cardGroup.transform.GetChild(1).gameObject.SetActive(true);

                    }
		            else
		            {

				        turnSeat = player_turn.playerindex;
				        state = GameState.checkCardInfo;
				        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
				        cardGroup.transform.GetChild(1).gameObject.SetActive(true);

                    }
		            InvokeCompleteMessage(0);
		            break;
		        }
		        case ReceiveMessageType.MessageType_SELECT_GOD:
		        {
		            if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
                    {
		                // Slot child 5 of each panel holds that side's card; panel 1 is always the
		                // local player, so the local card goes there whichever user chose.
		                var thePoint1 = this.playerInfos[0].transform.GetChild(5);
		                var thePoint2 = this.playerInfos[1].transform.GetChild(5);
		                GameObject gameObject;
		                GameObject cardGameObject;
		                // finallyuserid names who received the leftover card; when that is the
		                // local user, the local card is finallygodcard and the opponent holds
		                // godcard.
		                if (player_turn.finallyuserid == NetManager.Instance().userData.userid)
		                {
		                    //自己选的
		                    myGodCardId = player_turn.finallygodcard;
		                    otherGodCardId = player_turn.godcard;
		
		                    foreach (var eachCard in godCards)
		                    {
		                        var cardControl = eachCard.GetComponent<CardControl>();
		                        if (cardControl.bean.id == player_turn.godcard)
		                        {
		                            gameObject = eachCard;
		                            gameObject.transform.DOMove(thePoint1.position, 0.5f);
		                            gameObject.transform.GetChild(1).gameObject.SetActive(false);
		                            gameObject.transform.SetParent(thePoint1);
		                            break;
		                        }
		                    }

		                    foreach (var eachCard in godCards)
		                    {
		                        var cardControl = eachCard.GetComponent<CardControl>();
		                        if (cardControl.bean.id == player_turn.finallygodcard)
		                        {
		                            cardGameObject = eachCard;
		                            cardGameObject.transform.DOMove(thePoint2.position, 0.5f);
		                            cardGameObject.transform.GetChild(1).gameObject.SetActive(false);
		                            cardGameObject.transform.SetParent(thePoint2);
		                            break;
		                        }
		                    }
		                }
		                else
		                {
		                    // Otherwise the local player chose, so the card kept is godcard and
		                    // the leftover finallygodcard belongs to the opponent.
		                    myGodCardId = player_turn.godcard;
		                    otherGodCardId = player_turn.finallygodcard;

		                    foreach (var eachCard in godCards)
		                    {
		                        var cardControl = eachCard.GetComponent<CardControl>();
		                        if (cardControl.bean.id == player_turn.finallygodcard)
		                        {
		                            gameObject = eachCard;
		                            gameObject.transform.DOMove(thePoint1.position, 0.5f);
		                            gameObject.transform.GetChild(1).gameObject.SetActive(false);
		                            gameObject.transform.SetParent(thePoint1);
		                            break;
		                        }
		                    }

		                    foreach (var eachCard in godCards)
		                    {
		                        var cardControl = eachCard.GetComponent<CardControl>();
		                        if (cardControl.bean.id == player_turn.godcard)
		                        {
		                            cardGameObject = eachCard;
		                            cardGameObject.transform.DOMove(thePoint2.position, 0.5f);
		                            cardGameObject.transform.GetChild(1).gameObject.SetActive(false);
		                            cardGameObject.transform.SetParent(thePoint2);
		                            break;
		                        }
		                    }
		                }

		                // Card picking is over, so the deck is hidden; the complete call is inside
		                // the replay branch and runs only when that branch does.
		                cardGroup.SetActive(false);
		                InvokeCompleteMessage(0);
                    }
				    break;
		        }
		        case ReceiveMessageType.MessageType_PRE_SETUP:
		        {
		            //1
			        timeCount = GameSettingControl.Instance().timeout;
		            // Setup squares for placing builders arrive as a flat list; clickRoleCallback
		            // highlights them in round 1 of Online and AI modes.
		            playerPossibleIndex = new List<int>();
		            playerPossibleIndex = player_turn.possibleindexs;
		            // The server's playerindex is converted to a seat through playerUsers, so this
		            // needs START or DATA_SYN to have filled that list.
		            turnSeat = playerUsers[player_turn.playerindex].seatnum;
                    if (firstSeat == -1)
		            {
		                firstSeat = turnSeat;
		            }

		            if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                state = GameState.PlayerTurn;
			        turnSeat = meSeat;
                        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
			        audioPlayer.playSound(audioPlayer.sounds[5]);
                        // Builders 2 and 3 are the local pair in Online and AI modes (set by
                        // RefreshplayerState), so their selection markers are shown as a prompt.
                        players[2].transform.GetChild(1).gameObject.SetActive(true);
		                players[3].transform.GetChild(1).gameObject.SetActive(true);
		            }
		            else
		            {
		                state = GameState.Wait;
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
                    }

                    InvokeCompleteMessage(0);
                    break;
		        }
		        case ReceiveMessageType.MessageType_SETUP:
		        {
		            if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		            {
		                
		                //设置建造师的座位
                        List<GameObject> playerGo = new List<GameObject>();
                        // Both builders of the acting user are collected in players order; the
                        // first goes to positionindex and the second to positionindex1.
                        foreach (var player in players)
		                {
		                    var TheplayerControl = player.GetComponent<PlayerControl>();

                            if (TheplayerControl.bean.userid == player_turn.userid)
		                    {
                                playerGo.Add(player);
                            }
		                }
		                // The second placement starts only after the first tween finishes, so both
		                // walks don't overlap; the message is completed at once, without waiting
		                // for either.
		                putRoleToDesk(playerGo[0], desk[player_turn.positionindex].GetComponent<DeskControl>(), () =>
		                {
		                    putRoleToDesk(playerGo[1],
				                        desk[player_turn.positionindex1].GetComponent<DeskControl>(),
				                        cancelAllDeskHighLight);
		                });
		            }
		            InvokeCompleteMessage(0);
				    break;
		        }
		        case ReceiveMessageType.MessageType_PRE_REMOVE_BUILDER:
				    // Offers the removal choice; the tap on an opponent builder is handled in the
				    // ChooseOtherRole branch of clickRoleCallback.
				    timeCount = GameSettingControl.Instance().timeout;
		            if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                playerPossibleIndex = new List<int>();
		                playerPossibleIndex = player_turn.possibleremoveindexs;
		                state = GameState.ChooseOtherRole;
		                handleDeskHighLightForFirstRound(player_turn.possibleremoveindexs);
		                ShowToast("请选择你要移除的对方建造师");
					turnSeat = meSeat;
					img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
					audioPlayer.playSound(audioPlayer.sounds[5]);
				}
		            else
					{
						state = GameState.Wait;
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
                    }
		            InvokeCompleteMessage(0);
				    break;
		        case ReceiveMessageType.MessageType_REMOVE_BUILDER:
		            if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
                    {
		                // The builder standing on the reported square is hidden and the square
		                // freed, mirroring what clickRoleCallback does locally for card 55.
		                foreach (var p in players)
		                {
		                    if (p.GetComponent<PlayerControl>().playerChooseIndex == player_turn.positionindex)
		                    {
		                        p.SetActive(false);
				                    desk[player_turn.positionindex].GetComponent<DeskControl>().bean.userid = -1;
					                desk[player_turn.positionindex].GetComponent<DeskControl>().hasRole = false;
		                    }
		                }
		            }
				    InvokeCompleteMessage(0);
				    break;
		        case ReceiveMessageType.MessageType_PRE_BUILD:
		        {
			        timeCount = GameSettingControl.Instance().timeout;
					//2
					possibleMoveIndex = new Dictionary<string, List<int>>();
		            // For a build step the map keys are builders' squares and the values are
		            // squares they can build on.
		            possibleMoveIndex = player_turn.possibleindexmap;

		            // selectedindex is the square of the builder that just moved; that builder
		            // becomes roleIndex so handleHighLightDesk can look up its build squares.
		            if (player_turn.selectedindex != -1)
		            {
		                //上一次建造师所移动到的位置索引
		                PlayerControl thePlayer = null;
		                foreach (var player in players)
		                {
		                    var playerControl = player.GetComponent<PlayerControl>();
		                    if (player_turn.selectedindex == playerControl.playerChooseIndex)
		                    {
		                        thePlayer = playerControl;
		                    }
		                }

		                if (thePlayer == null)
		                {
		                    Debug.LogWarning("the player is null");

                            InvokeCompleteMessage(0);
                            break;
		                }

		                roleIndex = thePlayer.playerIndex;
		                state = GameState.Build;
		                handleHighLightDesk(player_turn.possibleindexmap);
                    }

					floor1count = player_turn.floor1count;
					floor2count = player_turn.floor2count;
					floor3count = player_turn.floor3count;
					capcount = player_turn.capcount;

		            // Only the acting player enters Build; for everyone else state ends as Wait
		            // even though the squares were highlighted above.
		            if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                state = GameState.Build;
			        turnSeat = meSeat;
		                roundNum++;
		                ShowToast("请放置建筑");
                        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
			        audioPlayer.playSound(audioPlayer.sounds[5]);
				}
		            else
					{
						state = GameState.Wait;
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
                    }
		            InvokeCompleteMessage(0);
				    break;
		        }
		       case ReceiveMessageType.MessageType_BUILD:
		           if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		           {
					   //3
					   floor1count = player_turn.floor1count;
					   floor2count = player_turn.floor2count;
					   floor3count = player_turn.floor3count;
					   capcount = player_turn.capcount;
					   // Completion waits for the block's 0.5 s growth, so the next message cannot
					   // change this square while it is still animating.
					   putBuildToDesk(desk[player_turn.positionindex].GetComponent<DeskControl>(),
					        ()=>InvokeCompleteMessage(0));
		           }
				   break;
		        case ReceiveMessageType.MessageType_PRE_BUILD_CAP:
		        {
			        timeCount = GameSettingControl.Instance().timeout;
					//4
					possibleMoveIndex = new Dictionary<string, List<int>>();
		            // Cap targets are stored under the key "-1", which
		            // handleHighLightDeskForBuildCap reads.
		            possibleMoveIndex = player_turn.possibleindexmap;

					floor1count = player_turn.floor1count;
					floor2count = player_turn.floor2count;
					floor3count = player_turn.floor3count;
					capcount = player_turn.capcount;

		            if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                //自己建造
		                state = GameState.BuildCap;
		                // A fresh pick list for this cap step; clickDeskCallback fills it and
		                // sends it once enough squares are picked.
		                deskIndexsForBuildCap = new List<int>();

		                turnSeat = meSeat;
		                ShowToast("请放置房顶");
		                handleHighLightDeskForBuildCap(possibleMoveIndex);
				        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
				        audioPlayer.playSound(audioPlayer.sounds[5]);
		            }
		            else
					{
						state = GameState.Wait;
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
                    }
		            InvokeCompleteMessage(0);
		            break;
		        }
		        case ReceiveMessageType.MessageType_BUILD_CAP:
                    // Counts are taken from every BUILD_CAP, the local player's relayed copy
                    // included, before the replay check.
                    floor1count = player_turn.floor1count;
                    floor2count = player_turn.floor2count;
                    floor3count = player_turn.floor3count;
                    capcount = player_turn.capcount;
					
		            // Caps appear instantly through buildCap; an empty positionindexs list only
		            // completes the message.
		            if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		            {
					    //5
					    //置建造师到相应位置
					    if (player_turn.positionindexs.Count != 0)
		                buildCap(player_turn.positionindexs);
		                InvokeCompleteMessage(0);
		            }
		            break;
		        case ReceiveMessageType.MessageType_REMOVE_BUILD:
		            //移除建筑方块
		            removeBuildWithDeskIndex(player_turn.removedbuildindexs);
                    InvokeCompleteMessage(0);
					break;
		        case ReceiveMessageType.MessageType_PRE_MOVE:
			        timeCount = GameSettingControl.Instance().timeout;
		            // Skill and end-round buttons are hidden at the start of each move step and
		            // shown again below only if this step offers a skill.
		            btn_useSkill.SetActive(false);
                    btn_endRound.SetActive(false);
		            possibleMoveIndex = new Dictionary<string, List<int>>();
		            possibleMoveIndex = player_turn.possibleindexmap;
		            roleIndex = -1;

					if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                //自己移动
		                if (player_turn.onceonly && player_turn.godaction != null)
		                {
		                    btn_useSkill.SetActive(true);
                            isUseAbility = false;

                            godAction = player_turn.godaction;
                            var bean = JsonMapper.ToObject<PlayerBean>(godAction.body);
                            currentGodCardId = bean.usedgodcard;
                        }

		                // A "-1" key means the extra builder can be placed this turn: players[4]
		                // is shown as the local player's builder and its legal squares are
		                // highlighted.
		                if (possibleMoveIndex.ContainsKey("-1"))
						{
						    //选择移动的是新添加的建造师
		                    players[4].SetActive(true);
							players[4].GetComponent<PlayerControl>().isMe = true;
							players[4].GetComponent<PlayerControl>().bean.userid = NetManager.Instance().userData.userid;
							roleIndex = 4;
							handleHighLightDeskForBuildCap(player_turn.possibleindexmap);
						}
				        turnSeat = meSeat;
				        state = GameState.Move;
		                roundNum++;
		                ShowToast("请移动建造师");
                        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
		                audioPlayer.playSound(audioPlayer.sounds[5]);
		                players[2].transform.GetChild(1).gameObject.SetActive(true);
		                players[3].transform.GetChild(1).gameObject.SetActive(true);

		            }
		            else
					{
				        // For the other side, turnSeat is the message's playerindex used directly
				        // as a seat, unlike PRE_SETUP, which maps it through playerUsers.
				        turnSeat = player_turn.playerindex;
						state = GameState.Wait;
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
                    }
		            InvokeCompleteMessage(0);
				    break;
		        case ReceiveMessageType.MessageType_MOVE:
		        {
		            btn_useSkill.SetActive(false);
					//8
					if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		            {
		                //加载对方移动动作
						if (player_turn.fromindex != -1)
						{
						    //非创建的建造师
						    GameObject thePlayer = null;
							foreach (var player in players)
							{
							    var playerControl = player.GetComponent<PlayerControl>();
								if (playerControl.bean.userid == player_turn.userid && playerControl.playerChooseIndex == player_turn.fromindex)
								{
								    thePlayer = player;
									break;
								}
							}
							// With no builder matching, the message is completed at once so the
							// queue keeps running.
							if (thePlayer == null)
							{
								Debug.LogWarning("the user is null");

                                InvokeCompleteMessage(0);
                                break;
							}
							//需要播放移动动画 然后再加载消息消耗掉这条消息
                            putRoleToDesk(thePlayer, desk[player_turn.positionindex].GetComponent<DeskControl>(),
                                () => InvokeCompleteMessage(0));
						}
						else
						{
						    //新生成的建造师
                            players[4].SetActive(true);
							// The extra builder is given the target square and the mover's id
							// before it walks, so later lookups by square and owner find it.
							players[4].GetComponent<PlayerControl>().playerChooseIndex = player_turn.positionindex;
							players[4].GetComponent<PlayerControl>().bean.userid = player_turn.userid;
		                    putRoleToDesk(players[4], desk[player_turn.positionindex].GetComponent<DeskControl>(),
			                    () => InvokeCompleteMessage(0));
	                    }
                    }
		            break;
		        }
		        case ReceiveMessageType.MessageType_PRE_MOVE_OTHER:
			        timeCount = GameSettingControl.Instance().timeout;
		            possibleMoveIndex = new Dictionary<string, List<int>>();
		            // For a forced move the keys are the opponent builders within reach, and the
		            // values are the squares each may be sent to.
		            possibleMoveIndex = player_turn.possibleindexmap;
		            roleIndex = -1;

					if (player_turn.userid == NetManager.Instance().userData.userid)
					{
						//轮到自己
                        state = GameState.MoveOther;
					    currentGodCardId = player_turn.usedgodcard;

					    // One entry is added per forced move; clickDeskCallback sends the list
					    // when it has as many entries as the map has keys.
					    otherBeanList = new List<moveOtherBean>();

					    turnSeat = meSeat;	                
		                ShowToast("请选择对方的建造师移动至角落");
		                // End round lets the player send the forced moves made so far without
		                // using every key.
		                btn_endRound.SetActive(true);
				        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
					    audioPlayer.playSound(audioPlayer.sounds[5]);
                    }
		            else
					{
						state = GameState.Wait;
				        turnSeat = player_turn.playerindex;
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
                    }
		            InvokeCompleteMessage(0);
					break;
		        case ReceiveMessageType.MessageType_MOVE_OTHER:
		        {
					//加载对方移动动作
					if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		            {
		                // Each forced move is replayed with no follow-up; the builder is found by
		                // its square and moved by its playerIndex, which must equal its position
		                // in players.
		                var moveInfos = player_turn.moveinfos;
		                foreach (var moveInfo in moveInfos)
		                {
		                    foreach (var makingPlayer in players)
		                    {
							    //拿到fromindex所对应的playerGameObject
		                        var playerControl = makingPlayer.GetComponent<PlayerControl>();
							    if (playerControl.playerChooseIndex== moveInfo.fromindex)
							    {
								    putRoleToDesk(players[playerControl.playerIndex], desk[moveInfo.positionindex].GetComponent<DeskControl>(), () => {});
							    }
		                    }
                        }
                    }
		            InvokeCompleteMessage(0);
					break;
				}
		        case ReceiveMessageType.MessageType_PRE_SELECT_BUILDER:
			        timeCount = GameSettingControl.Instance().timeout;
		            // Offers a choice of opponent builder for card effects; the ChooseOtherRole
		            // branch of clickRoleCallback reports the tap.
		            currentGodCardId = player_turn.usedgodcard;
		            playerPossibleIndex = new List<int>();
		            playerPossibleIndex = player_turn.possibleindexs;
		            if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                state = GameState.ChooseOtherRole;
				        turnSeat = meSeat;
				        //处理可移动索引
		                handleDeskHighLightForFirstRound(player_turn.possibleindexs);
		                ShowToast("请选择一名对方的建造师");
                        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
				        audioPlayer.playSound(audioPlayer.sounds[5]);
                    }
		            else
					{
						state = GameState.Wait;
				        turnSeat = player_turn.playerindex;
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
                    }
		            
					InvokeCompleteMessage(0);
					break;
		        case ReceiveMessageType.MessageType_SELECT_BUILDER:
		            if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		            {
				        InvokeCompleteMessage(0);
		            }
					break;
		        case ReceiveMessageType.MessageType_GAME_OVER:
		        {
		            // Ending stops the clock and turns off giving up before the result screen is
		            // filled.
		            state = GameState.Over;
					timeCount = 0;
					GameOverData cmd = JsonMapper.ToObject<GameOverData>(msg.body);
                    btn_giveUp.SetActive(false);
                    showGameResult(cmd);
		            // For the local player, sortnum 0 plays sound 14 and any other rank sound 15;
		            // the sign of standings picks the win or lose button, and zero hides both.
		            foreach (var item in cmd.playerlist)
		            {
		                if (item.userid == NetManager.Instance().userData.userid)
		                {
		                    if (item.sortnum == 0)
		                    {
				                audioPlayer.playSound(audioPlayer.sounds[14]);

		                    }
		                    else
					        {
					            audioPlayer.playSound(audioPlayer.sounds[15]);

		                    }

		                    addStanding = item.standings;
		                    if (item.standings > 0)
		                    {
		                        btn_win.SetActive(true);
		                        btn_lose.SetActive(false);
		                    }
		                    else if (item.standings < 0)
		                    {
		                        btn_lose.SetActive(true);
		                        btn_win.SetActive(false);
		                    }
		                    else
		                    {
		                        btn_lose.SetActive(false);
		                        btn_win.SetActive(false);
		                    }

		                    // The local player's row ends the handling here with return, so the
		                    // spectator sound below is skipped.
		                    InvokeCompleteMessage(0);
		                    //break流程 由于游戏结束 就不在处理该游戏数据 退出即可
		                    return;
		                }
		            }
                    
                    // Spectators who are not listed players hear sound 14.
                    if(!isInGame)
                    audioPlayer.playSound(audioPlayer.sounds[14]);

                    InvokeCompleteMessage(0);
                    break;
		        }
		        case ReceiveMessageType.MessageType_ACTION_REFUSE:
                    // The server explains a refusal only in Data.message, so each recovery below
                    // is chosen by exact text and will stop matching if the server wording
                    // changes.
                    Debug.Log("<color=#ff0000ff>[Net]>>> 动作被拒绝 <<<</color>" + Data.message);
                    
					// Only refusals addressed to this user are acted on; all refusals are
					// completed.
					if (Data.userid == NetManager.Instance().userData.userid)
                    {
		                ShowToast(Data.message);
                        // A refused move puts the selected builder back on playerFromIndex, the
                        // square it left.
                        if (Data.message == "还没轮到你执行移动动作")
		                {
                            putRoleToDesk(players[roleIndex], desk[playerFromIndex].GetComponent<DeskControl>(), () => {});
		                }

                        // A refused build removes the last block locally, undoing what
                        // clickDeskCallback showed before the server replied.
                        if (Data.message == "还没轮到你执行建造动作")
		                {
					        //仅取消上一次的建造
		                    cancelLastBuildAction();
		                }

		                // When a piece type is out of stock the build is undone and Build is
		                // entered again, so the player can choose another square without waiting
		                // for a new message.
		                if (Data.message == "第一层建筑数量不足" || Data.message == "第二层建筑数量不足"|| Data.message == "第三层建筑数量不足" || Data.message == "已经没有屋顶了")
		                {
					        //仅取消上一次的建造,进入可以建造状态
					        cancelLastBuildAction();
					        state = GameState.Build;
					        turnSeat = meSeat;
					        roundNum++;
		                    ShowToast("请放置建筑");
					        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
					        audioPlayer.playSound(audioPlayer.sounds[5]);
					    }

					    //还没轮到你执行设置动作
		                if (Data.message == "还没轮到你执行设置动作")
		                {
		                    // For a refused setup, the last square left by putRoleToDesk is freed;
		                    // with no such square the whole game is recovered from the server.
		                    if (errorIndex >= 0)
		                    {
		                        desk[errorIndex].GetComponent<DeskControl>().bean.userid = -1;
		                        desk[errorIndex].GetComponent<DeskControl>().hasRole = false;
		                    }
                            else
		                    {
		                        NetManager.Instance().RecoverGame();
		                    }
		                }
		            }
					    InvokeCompleteMessage(0);
					    break;
		        case ReceiveMessageType.MessageType_PRE_USE_GOD_CARD:
			        // Asks whether to use a card; the acting player keeps isUseCard and both
			        // buttons, everyone else is moved to Wait.
			        state = GameState.isUseCard;
			        timeCount = GameSettingControl.Instance().timeout;
		            if (player_turn.userid == NetManager.Instance().userData.userid)
		            {
		                currentGodCardId = player_turn.usedgodcard;
		                btn_useSkill.SetActive(true);
		                btn_endRound.SetActive(true);
                        img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
		                audioPlayer.playSound(audioPlayer.sounds[20]);
				}
		            else
		            {
		                state = GameState.Wait;
		                btn_useSkill.SetActive(false);
		                btn_endRound.SetActive(false);
                        img_turn = this.playerInfos[0].transform.GetChild(8).gameObject.GetComponent<Image>();
                    }
		            InvokeCompleteMessage(0);
		            break;
		        case ReceiveMessageType.MessageType_USE_GOD_CARD:
		            if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		            {
				        InvokeCompleteMessage(0);
		            }
					break;
				case ReceiveMessageType.MessageType_USER_GIVE_UP:
		            if (player_turn.userid != NetManager.Instance().userData.userid || msg.fromserver)
		            {
				        InvokeCompleteMessage(0);
					}
				    break;
		        case ReceiveMessageType.MessageType_DATA_SYN:
		        {
		            //数据同步时先停止所有动画
		            if (state != GameState.None)
		            {
		                // Reconnection rebuilds everything, so running tweens are killed first to
		                // stop old callbacks from moving builders after the rebuild.
		                DOTween.KillAll();
		            }

			        if (Data.message != null)
			        {
				        ShowToast(Data.message);
				    }
		            // Builders are reset to Idle and squares to unoccupied because SynOnlineDesks
		            // only places builders that are still Idle.
		            foreach (var t in players)
		            {
		                t.GetComponent<PlayerControl>().state = PlayerState.Idle;
				    }

				    foreach (var t in desk)
				    {
				        t.GetComponent<DeskControl>().hasRole = false;
			        }

			        gameHint.SetActive(true);
		            playerUsers = Data.players;
					floor1count = Data.floor1count;
					floor2count = Data.floor2count;
					floor3count = Data.floor3count;
					capcount = Data.capcount;

		            // isInGame must be known before the loop below, which treats the local and the
		            // other player differently.
		            foreach (var item in playerUsers)
		            {
		                if (item.userid == NetManager.Instance().userData.userid)
		                {
		                    isInGame = true;
		                }
                    }

		            // selfPlayer ends as the last entry of playerUsers, so it is null only when
		            // that list is empty.
		            PlayerBean selfPlayer = null;
		            foreach (var each_player in playerUsers)
		            {
		                selfPlayer = each_player;
		                if (isInGame)
		                {
		                    if (each_player.userid == NetManager.Instance().userData.userid)
		                    {
		                        if (each_player.godcard > 0)
		                        {
		                            myGodCardId = each_player.godcard;
		                            // Card 51 with godcanuse still set keeps the extra builder on
		                            // the board after a reconnect, owned by whichever player holds
		                            // that card.
		                            if (myGodCardId == 51 && each_player.godcanuse)
		                            {
		                                players[4].SetActive(true);
		                                players[4].GetComponent<PlayerControl>().isMe = true;
		                                players[4].GetComponent<PlayerControl>().bean.userid = each_player.userid;
		                                players[4].GetComponent<PlayerControl>().state = PlayerState.Idle;
		                            }
		                        }
		                    }
		                    else
		                    {
		                        if (each_player.godcard > 0)
		                        {
		                            otherGodCardId = each_player.godcard;
		                            if (otherGodCardId == 51 && each_player.godcanuse)
		                            {
		                                players[4].SetActive(true);
		                                players[4].GetComponent<PlayerControl>().bean.userid = each_player.userid;
		                                players[4].GetComponent<PlayerControl>().state = PlayerState.Idle;
		                            }
		                        }
		                    }
		                }
                    }

		            if (selfPlayer == null)
		            {
		                Debug.Log("self Player is null.");
		                InvokeCompleteMessage(0);
		                break;
		            }

                    // Panels are refreshed before the board, so builders have owners when
                    // SynOnlineDesks matches them to squares.
                    this.RefreshPlayers(playerList);
		            var deskData = Data.gameData;
		            SynOnlineDesks(deskData);

                // If the pending step belongs to the local user, the step is resumed from the
                // numeric code with the server's remaining delay; otherwise this client only
                // waits.
                if (Data.currentCodeData.userid == NetManager.Instance().userData.userid)
				{
					turnSeat = Data.currentCodeData.playerindex;
					timeCount = Data.delay;
					Debug.Log("断线重连时当前code:" + Data.currentCode.ToString());
					switch (Data.currentCode)
					{
						// Resumes the two-card pick: the card objects get the offered ids and art
						// again and theChoosedCards starts empty.
						case 5:// MessageType_PRE_SETUP_GOD
						{
							Debug.Log("断线重连 选出两张英雄卡");
							cardGroup.SetActive(true);
							theChoosedCards = new List<int>();
							possibleCardList = new List<int>();
							possibleCardList = Data.currentCodeData.cards;
							for (var i = 0; i < godCards.Count; i++)
							{
								godCards[i].GetComponent<CardControl>().bean.id = possibleCardList[i];
								godCards[i].GetComponent<Image>().sprite = GetGameCardImage(possibleCardList[i]);
							}

							if (isInGame)
							{
								state = GameState.RoughingCard;
								turnSeat = meSeat;
								ShowToast("请选择英雄卡");
								img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
							}

							InvokeCompleteMessage(0);
							break;
						}
						case 7:// MessageType_PRE_SELECT_GOD
						{
							Debug.Log("断线重连  选出一张英雄卡");
							cardGroup.SetActive(true);
							theChoosedCards = new List<int>();
							theChoosedCards = Data.currentCodeData.possiblegodcards;
							//点击确定之后 开始才是函数开始
							var index = cardGroup.transform.GetChild(2);
							// Resumes the one-card pick by putting the two offered cards into the
							// picked slots; card objects are matched by their index field.
							foreach (var theCard in godCards)
							{
								var control = theCard.GetComponent<CardControl>();
								if (control.index == 0)
								{
									control.bean.id = theChoosedCards[0];
									godCards[0].transform.DOMove(index.GetChild(0).position, 0.5f);
									godCards[0].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
									godCards[0].transform.SetParent(index.GetChild(0));
									godCards[0].GetComponent<Image>().sprite = GetGameCardImage(theChoosedCards[0]);
								}

								if (control.index == 1)
								{
									control.bean.id = theChoosedCards[1];
									godCards[1].transform.DOMove(index.GetChild(1).position, 0.5f);
									godCards[1].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
									godCards[1].transform.SetParent(index.GetChild(1));
									godCards[1].GetComponent<Image>().sprite = GetGameCardImage(theChoosedCards[1]);
								}

								cardGroup.transform.GetChild(0).gameObject.SetActive(false);
							}

							if (isInGame)
							{
								state = GameState.ChooseCard;
								turnSeat = meSeat;
								ShowToast("请选择英雄卡");
								img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
							}

							InvokeCompleteMessage(0);
							break;
						}
						case 9:// MessageType_PRE_SETUP
						{
							// Resuming setup needs the local player to be seated; then the setup
							// squares are restored for clickRoleCallback.
							if (!isInGame)
								break;

							state = GameState.PlayerTurn;
							playerPossibleIndex = new List<int>();
							playerPossibleIndex = Data.currentCodeData.possibleindexs;
							ShowToast("设置建造师起始位置");
							InvokeCompleteMessage(0);
							img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();

							break;
						}
						// Resumes a build: the builder standing on selectedindex is found and its
						// build squares highlighted.
						case 13:// MessageType_PRE_BUILD
						{
							PlayerControl pc = null;
							foreach (var player in players)
							{
								var playerControl = player.GetComponent<PlayerControl>();
								if (Data.currentCodeData.selectedindex == playerControl.playerChooseIndex)
								{
									pc = playerControl;
								}
							}
							if (pc == null)
							{
								Debug.Log("thePlayer1 is null.");

								InvokeCompleteMessage(0);
								break;
							}

							if (isInGame)
							{
								state = GameState.Build;
								possibleMoveIndex = new Dictionary<string, List<int>>();
								possibleMoveIndex = Data.currentCodeData.possibleindexmap;
								roleIndex = pc.playerIndex;
								handleHighLightDesk(possibleMoveIndex);

								ShowToast("请放置建筑");
								img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
							}

							InvokeCompleteMessage(0);
							break;
						}
						case 18:// MessageType_PRE_MOVE
						{
							if (isInGame)
							{
								state = GameState.Move;
								// Resuming a move forces roundNum to 2 so taps are handled as
								// moves, not as first placement.
								roundNum = 2;
								possibleMoveIndex = new Dictionary<string, List<int>>();
								possibleMoveIndex = Data.currentCodeData.possibleindexmap;
								ShowToast("请移动建造师");
								timeCount = Data.delay;
								img_turn = this.playerInfos[1].transform.GetChild(10).gameObject.GetComponent<Image>();
							}

							InvokeCompleteMessage(0);
							break;
						}
						default:
							InvokeCompleteMessage(0);
							break;
					}
				}
				else
				{
					// When another player acts, this client only restores the cards that player is
					// looking at, then waits.
					if (Data.currentCode == 5)// MessageType_PRE_SETUP_GOD
					{
						cardGroup.SetActive(true);
						theChoosedCards = new List<int>();
						possibleCardList = new List<int>();
						possibleCardList = Data.currentCodeData.cards;
						for (var i = 0; i < godCards.Count; i++)
						{
							godCards[i].GetComponent<CardControl>().bean.id = possibleCardList[i];
							godCards[i].GetComponent<Image>().sprite = GetGameCardImage(possibleCardList[i]);
						}
					}

					if (Data.currentCode == 7) // MessageType_PRE_SELECT_GOD
					{
						cardGroup.SetActive(true);
						theChoosedCards = new List<int>();
						theChoosedCards = Data.currentCodeData.possiblegodcards;
						//点击确定之后 开始才是函数开始
						var index = cardGroup.transform.GetChild(2);
						foreach (var theCard in godCards)
						{
							var control = theCard.GetComponent<CardControl>();
							if (control.index == 0)
							{
								control.bean.id = theChoosedCards[0];
								godCards[0].transform.DOMove(index.GetChild(0).position, 0.5f);
								godCards[0].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
								godCards[0].transform.SetParent(index.GetChild(0));
								godCards[0].GetComponent<Image>().sprite = GetGameCardImage(theChoosedCards[0]);
							}

							if (control.index == 1)
							{
								control.bean.id = theChoosedCards[1];
								godCards[1].transform.DOMove(index.GetChild(1).position, 0.5f);
								godCards[1].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
								godCards[1].transform.SetParent(index.GetChild(1));
								godCards[1].GetComponent<Image>().sprite = GetGameCardImage(theChoosedCards[1]);
							}

							cardGroup.transform.GetChild(0).gameObject.SetActive(false);
						}
					}

					// Every non-local resume ends in Wait with a waiting toast.
					state = GameState.Wait;
					ShowToast("等待其他玩家执行!");
					InvokeCompleteMessage(0);
				}

				break;
			}

            default:
             	InvokeCompleteMessage(0);
                break;
            }
		}

		/// <summary>
		/// 取消上一次的建造
		/// </summary>
		private void cancelLastBuildAction()
		{
			// Undoes the last local build on currentBuildDeskIndex: a block at level n lives in
			// child n-1 of the square, and the level drops by one.
			var bean = desk[currentBuildDeskIndex].GetComponent<DeskControl>();
			// Without a cap, the top block is removed; for example level 2 destroys the block
			// under child 1 and sets the level to 1, and level 0 changes nothing.
			if (!bean.bean.iscap)
			switch (bean.bean.floor)
			{
				case 1:
					Destroy(desk[currentBuildDeskIndex].transform.GetChild(0).GetChild(0).gameObject);
					bean.bean.floor = 0;
					break;
				case 2:
					Destroy(desk[currentBuildDeskIndex].transform.GetChild(1).GetChild(0).gameObject);
					bean.bean.floor = 1;
					break;
				case 3:
					Destroy(desk[currentBuildDeskIndex].transform.GetChild(2).GetChild(0).gameObject);
					bean.bean.floor = 2;
					break;
			}

			// A cap is removed from child 3; the level is then set to 3 and the cap flag cleared.
			if (bean.bean.iscap)
			{
				Destroy(desk[currentBuildDeskIndex].transform.GetChild(3).GetChild(0).gameObject);
				bean.bean.floor = 3;
				bean.bean.iscap = false;
			}
		}

		/// <summary>
		/// 刷新当前玩家状态(线上模式)
		/// </summary>
		public void RefreshOnlineGamePlayers()
		{
			// Builds a player record from each room member (id, name, icon, seat and online flag)
			// and refreshes that player's panel with it.
			var roomMemberDatas = NetManager.Instance().userData.roomMemberDataList;
			foreach (var roomMemberData in roomMemberDatas)
			{
				var bean = new PlayerBean();
				bean.userid = roomMemberData.userid;
				bean.nickname = roomMemberData.nickName;
				bean.iconurl = roomMemberData.iconUrl;
				bean.seatnum = roomMemberData.seatNum;
				bean.isonline = !roomMemberData.offLine;
				RefreshplayerState(bean);
			}
		}

		/// <summary>
		/// 刷新当前玩家状态
		/// </summary>
		/// <param name="list_player"></param>
		public void RefreshPlayers(List<PlayerBean> list_player)
		{
			//确定玩家族
			foreach (var item in list_player)
			{
				// The first pass only sets flags (local user present, any card already held)
				// because RefreshplayerState branches on both for every player.
				if (item.userid == NetManager.Instance().userData.userid)
				{
					isInGame = true;
					btn_giveUp.SetActive(true);
				}

				if (item.godcard > 0)
				{
					isGodCard = true;
				}
			}

			// The second pass fills the panels now that isInGame and isGodCard are final for this
			// list.
			foreach (var item in list_player)
			{
				RefreshplayerState(item);
			}
		}

		/// <summary>
		/// 具体判断每个玩家的信息及对局属性（回合、座位）
		/// </summary>
		/// <param name="bean"></param>
		private void RefreshplayerState(PlayerBean bean)
		{
			// A seated client always shows itself on panel 1 with builders 2 and 3 and the
			// opponent on panel 0 with builders 0 and 1; a spectator uses the seat number for both
			// choices.
			if (isInGame)
			{
				if (bean.userid == NetManager.Instance().userData.userid)
				{
					// Sets the local name, avatar and skin, marks the local panel with child 6,
					// and records meSeat from this player's seat.
					var playerGO = playerInfos[1];
					playerGO.transform.GetChild(2).GetComponent<Text>().text = bean.nickname;
					var other = playerGO.transform.GetChild(0).gameObject;
					other.GetComponent<AsyncImageDownload>()
						.SetAsyncImage(bean.iconurl, other.GetComponent<Image>());
					var secondPlayerSkin = this.img_secondPlayerSkin;
					var alvaraAsyncImageDownload2 = secondPlayerSkin.GetComponent<AsyncImageDownload>();
					if (bean.skinurl != null)
					{
						alvaraAsyncImageDownload2
							.SetAsyncImage(bean.skinurl[0], secondPlayerSkin.GetComponent<Image>());
					}

					playerGO.transform.GetChild(6).gameObject.SetActive(true);
					// Builders 2 and 3 get the local id and name, and isMe lets clickRoleCallback
					// accept taps on them.
					meSeat = bean.seatnum;
					for (var i = 2; i < 4; i++)
					{
						players[i].GetComponent<PlayerControl>().bean.userid = bean.userid;
						players[i].GetComponent<PlayerControl>().bean.nickname = bean.nickname;
						players[i].GetComponent<PlayerControl>().isMe = true;
					}

					secondPlayerUseId = bean.userid;
					if (bean.skinurl != null)
					{
						secondPlayerSkinUrl = bean.skinurl[0];
					}

					if (bean.isvip)
					{
						playerGO.transform.GetChild(12).GetChild(0).gameObject.SetActive(true);
					}
					else
					{
						playerGO.transform.GetChild(12).GetChild(1).gameObject.SetActive(true);
					}
				}
				else
				{
					// The opponent's skin url is stored first because the skin image below loads
					// from that field.
					if (bean.skinurl != null)
					{
						firstPlayerSkinUrl = bean.skinurl[0];
					}

					firstPlayerUseId = bean.userid;
					otherUserid = bean.userid;
					var playerGO = playerInfos[0];
					playerGO.transform.GetChild(2).GetComponent<Text>().text = bean.nickname;
					var other = playerGO.transform.GetChild(0).gameObject;
					other.GetComponent<AsyncImageDownload>()
						.SetAsyncImage(bean.iconurl, other.GetComponent<Image>());

					var firstPlayerSkin = this.img_firstPlayerSkin;
					firstPlayerSkin.GetComponent<AsyncImageDownload>()
						.SetAsyncImage(firstPlayerSkinUrl, firstPlayerSkin.GetComponent<Image>());

					playerGO.transform.GetChild(6).gameObject.SetActive(false);
					// Builders 0 and 1 take the opponent's id and name so incoming moves can be
					// matched by owner.
					for (var i = 0; i < 2; i++)
					{
						players[i].GetComponent<PlayerControl>().bean.userid = bean.userid;
						players[i].GetComponent<PlayerControl>().bean.nickname = bean.nickname;
					}

					if (bean.isvip)
					{
						playerGO.transform.GetChild(10).GetChild(0).gameObject.SetActive(true);
					}
					else
					{
						playerGO.transform.GetChild(10).GetChild(1).gameObject.SetActive(true);
					}
				}

				// When cards are already assigned, both cards are moved straight onto the avatars
				// with their art, local card on panel 1 and opponent card on panel 0.
				if (isGodCard)
				{
					//英雄卡先创建飘到头像上
					this.cardGroup.SetActive(true);
					var index = playerInfos[0].transform.GetChild(5);
					var index1 = playerInfos[1].transform.GetChild(5);
					foreach (var theCard in godCards)
					{
						var cardControl = theCard.GetComponent<CardControl>();
						if (cardControl.index == 0)
						{
							cardControl.bean.id = myGodCardId;
							godCards[0].transform.DOMove(index1.position, 0.5f);
							godCards[0].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
							godCards[0].transform.SetParent(index1);
							godCards[0].GetComponent<Image>().sprite = GetGameCardImage(myGodCardId);
						}

						if (cardControl.index == 1)
						{
							cardControl.bean.id = otherGodCardId;
							godCards[1].transform.DOMove(index.position, 0.5f);
							godCards[1].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
							godCards[1].transform.SetParent(index);
							godCards[1].GetComponent<Image>().sprite = GetGameCardImage(otherGodCardId);
						}

						this.cardGroup.SetActive(false);
					}
				}
			
				// An opponent id of 0 hides both voice buttons.
				if (firstPlayerUseId == 0)
				{
					btn_speak.SetActive(false);
					btn_listen.SetActive(false);
				}
			}
			else
			{
				// A spectator picks the panel by seat number, so seat 0 fills panel 0 and builders
				// 0 and 1, seat 1 fills panel 1 and builders 2 and 3.
				var playerGO = playerInfos[bean.seatnum];
				playerGO.transform.GetChild(2).GetComponent<Text>().text = bean.nickname;
				var other = playerGO.transform.GetChild(0).gameObject;
				other.GetComponent<AsyncImageDownload>()
					.SetAsyncImage(bean.iconurl, other.GetComponent<Image>());
			
				// Seat 0: its id becomes firstPlayerUseId and its skin url is kept for the result
				// screen.
				if (bean.seatnum == 0)
				{
					firstPlayerUseId = bean.userid;
					var firstPlayerSkin = this.img_firstPlayerSkin;
					var alvaraAsyncImageDownload1 = firstPlayerSkin.GetComponent<AsyncImageDownload>();
					if (bean.skinurl != null)
					{
						firstPlayerSkinUrl = bean.skinurl[0];
						alvaraAsyncImageDownload1
							.SetAsyncImage(bean.skinurl[0], firstPlayerSkin.GetComponent<Image>());
					}

					for (var i = 0; i < 2; i++)
					{
						players[i].GetComponent<PlayerControl>().bean.userid = bean.userid;
					}

					if (bean.isvip)
					{
						playerGO.transform.GetChild(10).GetChild(0).gameObject.SetActive(true);
					}
					else
					{
						playerGO.transform.GetChild(10).GetChild(1).gameObject.SetActive(true);
					}
				}

				// Seat 1: its id becomes secondPlayerUseId; the VIP marks are under child 12, as
				// on the local panel.
				if (bean.seatnum == 1)
				{
					secondPlayerUseId = bean.userid;
					var secondPlayerSkin = this.img_secondPlayerSkin;
					var alvaraAsyncImageDownload2 = secondPlayerSkin.GetComponent<AsyncImageDownload>();
					if (bean.skinurl != null)
					{
						secondPlayerSkinUrl = bean.skinurl[0];
						alvaraAsyncImageDownload2
							.SetAsyncImage(bean.skinurl[0], secondPlayerSkin.GetComponent<Image>());
					}

					for (var i = 2; i < 4; i++)
					{
						players[i].GetComponent<PlayerControl>().bean.userid = bean.userid;
					}

					if (bean.isvip)
					{
						playerGO.transform.GetChild(12).GetChild(0).gameObject.SetActive(true);
					}
					else
					{
						playerGO.transform.GetChild(12).GetChild(1).gameObject.SetActive(true);
					}
				}

				// Each seat's card is placed on its own avatar: seat 0 uses card object 0 and
				// panel 0, seat 1 uses card object 1 and panel 1.
				if (isGodCard)
				{
					//英雄卡先创建飘到头像上
					this.cardGroup.SetActive(true);
					var index = playerInfos[0].transform.GetChild(5);
					var index1 = playerInfos[1].transform.GetChild(5);
					if (bean.seatnum == 0)
					{
						foreach (var theCard in godCards)
						{
							var cardControl = theCard.GetComponent<CardControl>();
							if (cardControl.index == 0)
							{
								cardControl.bean.id = bean.godcard;
								godCards[0].transform.DOMove(index.position, 0.5f);
								godCards[0].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
								godCards[0].transform.SetParent(index);
								godCards[0].GetComponent<Image>().sprite = GetGameCardImage(bean.godcard);
							}
						}
					}

					if (bean.seatnum == 1)
					{
						foreach (var theCard in godCards)
						{
							var cardControl = theCard.GetComponent<CardControl>();
							if (cardControl.index == 1)
							{
								cardControl.bean.id = bean.godcard;
								godCards[1].transform.DOMove(index1.position, 0.5f);
								godCards[1].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
								godCards[1].transform.SetParent(index1);
								godCards[1].GetComponent<Image>().sprite = GetGameCardImage(bean.godcard);
							}
						}

						this.cardGroup.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// 初始化游戏棋盘数据
		/// </summary>
		/// <param name="deskData"></param>
		public void initOnlineGameDesks(List<DeskBean> deskData)
		{
			// Applies each entry from the start message to the board through
			// initOnlineGameDesksState.
			foreach (var item in deskData)
			{
				initOnlineGameDesksState(item);
			}
		  
		}
		
		/// <summary>
		/// 对局中，刷新座位和小人状态（小人在第几层位置和是否有建造师）
		/// </summary>
		/// <param name="bean"></param>
		private void initOnlineGameDesksState(DeskBean bean)
		{
			// Copies the given level, owner and cap flag onto the desks.
			foreach (var t in desk)
			{
				var deskControl = t.GetComponent<DeskControl>();
				deskControl.bean.floor = bean.floor;
				deskControl.bean.userid = bean.userid;
				deskControl.bean.iscap = bean.iscap;
			}

			// The single-mode block lists are reset and highlights cleared, so the online game
			// begins with no square tappable.
			this.firstFloors = new List<GameObject>();
			this.secondFloors = new List<GameObject>();
			this.thirdFloors = new List<GameObject>();
			this.housetops = new List<GameObject>();
			cancelAllDeskHighLight();
		}
		
		/// <summary>
		/// 初始化时候高亮座位
		/// </summary>
		/// <param name="indexData"></param>
		/// <returns></returns>
		private void handleDeskHighLightForFirstRound(List<int> indexData)
		{
			//处理索引
			foreach (var item in indexData)
			{
				// Highlights every listed square and makes it tappable, whether or not a builder
				// stands on it.
				var theDesk = desk[item].GetComponent<DeskControl>();
				theDesk.GetComponent<Renderer>().material = highLightMaterial;
				theDesk.canPut = true;
			}
		}
		
		//idle移动
		/// <summary>
		/// 对局中，第二轮移动时根据点击的建造师ID高亮座位
		/// </summary>
		/// <param name="indexDic">可能移动的索引</param>
		/// <returns></returns>
		private void handleHighLightDesk(Dictionary<string, List<int>> indexDic)
		{
			// The selected builder's current square is the map key; if the key is missing,
			// playerPossibleIndex keeps its earlier value.
			string theKey = players[roleIndex].GetComponent<PlayerControl>().playerChooseIndex.ToString();

			if (indexDic.ContainsKey(theKey))
				playerPossibleIndex = indexDic[theKey];
			foreach (var index in playerPossibleIndex)
			{
				DeskControl theDesk = desk[index].GetComponent<DeskControl>();
				// Occupied squares are never offered, whatever the server listed.
				if (!theDesk.hasRole)
				{
					// The material depends on state: the move material for Move, PlayerTurn and
					// MoveOther, the build material for Build; canPut is set either way.
					if (state == GameState.Move || state == GameState.PlayerTurn || state == GameState.MoveOther)
					{
						theDesk.GetComponent<Renderer>().material = moveRoleHighLightMaterial;
					}

					if (state == GameState.Build)
					{
						theDesk.GetComponent<Renderer>().material = highLightMaterial;
					}

					theDesk.canPut = true;
				}
			}		
			
		}

		private void handleHighLightDeskForBuildCap(Dictionary<string, List<int>> indexDic)
		{
			// Cap targets and extra-builder targets are stored under "-1", so this highlights
			// whatever list that key holds.
			string theKey = "-1";

			if (indexDic.ContainsKey(theKey))
				playerPossibleIndex = indexDic[theKey];
			foreach (var index in playerPossibleIndex)
			{
				DeskControl theDesk = desk[index].GetComponent<DeskControl>();
				theDesk.GetComponent<Renderer>().material = highLightMaterial;
				theDesk.canPut = true;
			}
		}

		/// <summary>
		/// 对局中同步服务器下发的软件状态
		/// </summary>
		/// <param name="trays"></param>
		/// <returns></returns>
		private void SynOnlineDesks(List<DeskBean> trays)
		{
			//(1)同步座位是否有建造师和上面的建筑（楼层和顶部）
			foreach (var t in desk)
			{
				// Every square is rebuilt from the server: old blocks are removed, the level and
				// cap are recreated instantly, then an owner's builder is placed.
				var deskControl = t.GetComponent<DeskControl>();
				var theTray = desk[deskControl.deskIndex].transform;
				for (var j = 0; j < theTray.childCount; j++)
				{
					var theFloor = theTray.GetChild(j);
					// Children are detached before Destroy and walked from the end, so the
					// hierarchy is emptied at once even though Destroy takes effect later.
					for (var k = theFloor.childCount - 1; k >= 0; k--)
					{
						var oldBlock = theFloor.GetChild(k).gameObject;
						oldBlock.transform.SetParent(null);
						Destroy(oldBlock);
					}
				}
				// The server list must be in the same order as desk, because the bean is picked by
				// the square's position in that list.
				deskControl.bean = trays[desk.IndexOf(t)];
				// Levels are rebuilt bottom-up; level 2, for example, creates the level 1 and
				// level 2 blocks with no animation.
				switch (deskControl.bean.floor)
				{
					case 1:
						buildMoveToDesk(deskControl, 1);
						break;
					case 2:
						buildMoveToDesk(deskControl, 1);
						buildMoveToDesk(deskControl, 2);
						break;
					case 3:
						buildMoveToDesk(deskControl, 1);
						buildMoveToDesk(deskControl, 2);
						buildMoveToDesk(deskControl, 3);
						break;
				}

				// The cap holder is moved to the top of the stack: local y -4.8 at level 0, -4 at
				// 1, -2 at 2 and 0.4 at 3.
				if (deskControl.bean.iscap)
				{
					var floor = Instantiate(Prefab_housetops);
					floor.transform.SetParent(theTray.GetChild(3).transform, false);
					floor.transform.localScale = Vector3.zero;
					floor.transform.DOScale(new Vector3(0.6f, 5f, 0.6f), 0);
					switch (deskControl.bean.floor)
					{
						case 0:
							theTray.GetChild(3).transform.localPosition = new Vector3(0, -4.8f, 0);
							floor.transform.position = theTray.GetChild(3).transform.position;
							break;
						case 1:
							theTray.GetChild(3).transform.localPosition = new Vector3(0, -4f, 0);
							floor.transform.position = theTray.GetChild(3).transform.position;
							break;
						case 2:
							theTray.GetChild(3).transform.localPosition = new Vector3(0, -2f, 0);
							floor.transform.position = theTray.GetChild(3).transform.position;
							break;
						case 3:
							theTray.GetChild(3).transform.localPosition = new Vector3(0, .4f, 0);
							floor.transform.position = theTray.GetChild(3).transform.position;
							break;
					}
				}

				// Squares with no owner (userid 0 or less) have no builder to place.
				if (deskControl.bean.userid <= 0) continue;
				foreach (var p in players)
				{
					var playerControl = p.GetComponent<PlayerControl>();
					// Only an Idle builder of the owner is taken, and placing it changes its
					// state, so two squares owned by one user receive that user's two builders.
					if (playerControl.bean.userid != deskControl.bean.userid ||
					    playerControl.state != PlayerState.Idle)
					{
						continue;
					}

					// Height above the square follows the level: 0, 0.8, 1.6 or 2.3; the builder
					// state, its square index and the occupancy flag are set together.
					switch (deskControl.bean.floor)
					{
						case 0:
							playerControl.transform.position = theTray.position;
							playerControl.playerChooseIndex = deskControl.deskIndex;
							playerControl.state = PlayerState.onDesk;
							deskControl.hasRole = true;
							break;
						case 1:
							playerControl.transform.position = new Vector3(theTray.position.x,theTray.position.y+.8f,theTray.position.z);
							playerControl.playerChooseIndex = deskControl.deskIndex;
							playerControl.state = PlayerState.onFirstFloor;
							deskControl.hasRole = true;
							break;
						case 2:
							playerControl.transform.position = new Vector3(theTray.position.x,theTray.position.y+1.6f,theTray.position.z);
							playerControl.playerChooseIndex = deskControl.deskIndex;
							playerControl.state = PlayerState.onSecondFloor;
							deskControl.hasRole = true;
							break;
						case 3:
							playerControl.transform.position = new Vector3(theTray.position.x,theTray.position.y+2.3f,theTray.position.z);
							playerControl.playerChooseIndex = deskControl.deskIndex;
							playerControl.state = PlayerState.onThirdFloor;
							deskControl.hasRole = true;
							break;
					}

					break;
				}
			}

		}
		
		/// <summary>
		/// 对局中建造建造楼层方块
		/// </summary>
		/// <param name="theDesk"></param>
		/// <param name="floorLevel"></param>
		/// <returns></returns>
		//idle建造
		private void buildMoveToDesk(DeskControl theDesk, int floorLevel)
		{
		    // Creates one block at once (zero-length scale tween) for reconnection; level n goes
		    // into child n-1 and each higher block is narrower, 0.9 to 0.6.
		    Transform trans = desk[theDesk.deskIndex].transform;
	        switch (floorLevel)
		    {
				// Levels 1 to 3 get the square and the tap callback, so tapping a block counts as
				// tapping its square; the cap at level 4 gets neither.
				case 1:
					var firstFloor = Instantiate(Prefab_firstFloors);
					var firstFloorControl = firstFloor.GetComponent<BuildingControl>();
					firstFloorControl.deskControl = theDesk;
					firstFloorControl.clickCallback = this.clickDeskCallback;
					firstFloor.transform.SetParent(trans.GetChild(0).transform, false);
					firstFloor.transform.position = trans.GetChild(0).transform.position;
					firstFloor.transform.localScale = Vector3.zero;
					firstFloor.transform.DOScale(new Vector3(0.9f, 5f, 0.9f), 0);
					
		            break;
		        case 2:
		            var secondFloor = Instantiate(Prefab_secondFloors);
					var secondFloorControl = secondFloor.GetComponent<BuildingControl>();				
					secondFloorControl.deskControl = theDesk;
					secondFloorControl.clickCallback = this.clickDeskCallback;
					secondFloor.transform.SetParent(trans.GetChild(1).transform, false);
		            secondFloor.transform.position = trans.GetChild(1).transform.position;
					secondFloor.transform.localScale = Vector3.zero;
					secondFloor.transform.DOScale(new Vector3(0.8f, 5f, 0.8f), 0);
		            break;
		        case 3:
					var thirdFloor = Instantiate(Prefab_thirdFloors);
					var thirdFloorControl = thirdFloor.GetComponent<BuildingControl>();
					thirdFloorControl.deskControl = theDesk;
					thirdFloorControl.clickCallback = this.clickDeskCallback;
					thirdFloor.transform.SetParent(trans.GetChild(2).transform, false);
					thirdFloor.transform.position = trans.GetChild(2).transform.position;
					thirdFloor.transform.localScale = Vector3.zero;
					thirdFloor.transform.DOScale(new Vector3(0.7f, 5f, 0.7f), 0);
		            break;
		        case 4:
		            var floor = Instantiate(Prefab_housetops);
					floor.transform.SetParent(trans.GetChild(3).transform, false);
					floor.transform.position = trans.GetChild(3).transform.position;
					floor.transform.localScale = Vector3.zero;
					floor.transform.DOScale(new Vector3(0.6f, 5f, 0.6f), 0);
					return;
			}
		}
		
		/// <summary>
		/// 点击建造师回调
		/// </summary>
		/// <param name="thePlayer"></param>
		//idle
		private void clickRoleCallback(PlayerControl thePlayer)
		{
			// Replays and the cap or card phases ignore builder taps entirely.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
			if (state == GameState.BuildCap 
			    || state == GameState.RoughingCard 
			    ||state == GameState.ChooseCard)			{
				//在放房顶或者选英雄卡状态下，不能选择棋子
			    return;
			}
			
			// Only the tapped builder shows its selection marker (child 1); the sound depends on
			// its playerIndex, with a shared sound for the extra builder.
			foreach (var t in players)
			{
				t.transform.GetChild(1).gameObject.SetActive(false);
			}
			thePlayer.transform.GetChild(1).gameObject.SetActive(true);
			switch (thePlayer.playerIndex)
			{
				case 0:
					audioPlayer.playSound(audioPlayer.sounds[6]);
					break;
				case 1:
					audioPlayer.playSound(audioPlayer.sounds[8]);
					break;
				case 2:
					audioPlayer.playSound(audioPlayer.sounds[7]);
					break;
				case 3:
					audioPlayer.playSound(audioPlayer.sounds[9]);
					break;
				default:
					audioPlayer.playSound(audioPlayer.sounds[3]);
					break;
			}
			// Any state other than Wait, MoveOther and ChooseOtherRole treats the tap as choosing
			// one of the player's own builders to move or build with.
			if (state != GameState.Wait && state != GameState.MoveOther &&
			    state != GameState.ChooseOtherRole)
			{
				cancelAllDeskHighLight();
				btn_useSkill.SetActive(false);
				if (thePlayer.isMe)
				{
					// Round 1 is placement: single mode offers every empty square, online offers
					// the server's setup squares.
					if (roundNum == 1)
					{
						//AI模式
						if (GameSettingControl.Instance().mode == GameMode.Single)
						{
							// countChooseRolePosition runs first because it rebuilds the AI lists
							// and, after round 1, sets canMove, which the check below reads.
							countChooseRolePosition(thePlayer);
							if (thePlayer.canMove)
							{
								roleIndex = thePlayer.playerIndex;
								handleAllDeskHighLight();
								state = GameState.Move;
							}
							else
							{
								ShowToast("请选择另一名建造师");
							}
						}
						else if (playerPossibleIndex != null && playerPossibleIndex.Count > 0)
						{
							// Online placement requires setup squares from PRE_SETUP; with none
							// the tap does nothing.
							roleIndex = thePlayer.playerIndex;
							handleDeskHighLightForFirstRound(playerPossibleIndex);
							state = GameState.Move;
						}
					}
					else
					{
						if (GameSettingControl.Instance().mode == GameMode.Single)
						{
							countChooseRolePosition(thePlayer);
							if (thePlayer.canMove)
							{
								roleIndex = thePlayer.playerIndex;
								// Later single-mode rounds highlight neighbours the builder can
								// climb to, using the level rules in handleDeskHighLightMoveRole.
								handleDeskHighLightMoveRole(thePlayer.playerChooseIndex);
								state = GameState.Move;
							}
							else
							{
								ShowToast("请选择另一名建造师");
							}
						}
						else
						{
							// Online moves and builds are limited to the server's map, keyed by
							// the builder's current square.
							var theKey = thePlayer.playerChooseIndex.ToString();

							if (possibleMoveIndex != null && possibleMoveIndex.ContainsKey(theKey))
							{
								playerPossibleIndex = possibleMoveIndex[theKey];
								if (playerPossibleIndex.Count != 0)
								{
									if (state == GameState.Move)
									{
										roleIndex = thePlayer.playerIndex;
										handleHighLightDesk(possibleMoveIndex);
									}

									// In Build, tapping the other builder switches the highlighted
									// build squares to that builder's list.
									if (state == GameState.Build)
									{
										roleIndex = thePlayer.playerIndex;
										cancelAllDeskHighLight();
										handleDeskHighLightForFirstRound(playerPossibleIndex);
									}
								}
								else
								{
									ShowToast("此建造师不可移动");
								}
							}
							else
							{
								ShowToast("请选择另一名建造师");
							}
						}
					}
				}
				else
				{
					ShowToast("请选择自己的建造师");
				}
			}
			else if (state == GameState.MoveOther)
			{
				// Forced moves need an opponent builder that is still movable and listed in the
				// map; canMove is cleared after each one is moved.
				if (thePlayer.isMe)
				{
					ShowToast("请选择对方的建造师");
				}
				else
				{
					if (thePlayer.canMove)
					{
						var theKey = thePlayer.playerChooseIndex.ToString();

						if (possibleMoveIndex != null && possibleMoveIndex.ContainsKey(theKey))
						{
							playerPossibleIndex = possibleMoveIndex[theKey];
							if (playerPossibleIndex.Count != 0)
							{
								roleIndex = thePlayer.playerIndex;
								handleHighLightDesk(possibleMoveIndex);
							}
						}
						else
						{
							ShowToast("请选择另一名建造师");
						}
					}
					else
					{
						ShowToast("请选择另一名建造师");
					}
				}
			}
			else
			{
				// Choosing an opponent builder for a card effect: the tapped builder must stand on
				// one of the listed squares.
				if (state == GameState.ChooseOtherRole)
				{
					if (thePlayer.isMe)
					{
						ShowToast("请选择对方的建造师");
					}
					else
					{
						// Only the tapped square and the local user id are sent, with the card id
						// in "extra".
						if (playerPossibleIndex != null && playerPossibleIndex.Contains(thePlayer.playerChooseIndex))
						{
							cancelAllDeskHighLight();
							//选中了建造师，准备发送消息
                            var bean = new ExtraDataBean();
                            bean.usedgodcard = currentGodCardId;

							//发送的请求里仅包含userid和点击索引 
							var dictionary = new Dictionary<string, object>();
							dictionary.Add("positionindex", thePlayer.playerChooseIndex);
							dictionary.Add("userid", NetManager.Instance().userData.userid);
							dictionary.Add("extra", bean);
							
                            // Card 55 removes the builder, so it is hidden and its square freed
                            // right away; other cards only report the selection.
                            if (currentGodCardId == 55)
                            {
                                sendMessage(ReceiveMessageType.MessageType_REMOVE_BUILDER, dictionary);

                                thePlayer.transform.gameObject.SetActive(false);
                                desk[thePlayer.playerChooseIndex].GetComponent<DeskControl>().bean.userid = -1;
				                desk[thePlayer.playerChooseIndex].GetComponent<DeskControl>().hasRole = false;

                            }
                            else
                            {
                                sendMessage(ReceiveMessageType.MessageType_SELECT_BUILDER, dictionary);
                            }

                            InvokeCompleteMessage(0);
						}
						else
						{
							ShowToast("请选择另一名建造师");
						}
					}
				}
				else
				{

					ShowToast("还没轮到你");
				}
			}
		}


		/// <summary>
		/// 点击格子回调
		/// </summary>
		/// <param name="theDesk"></param>
		//idle
		private void clickDeskCallback(DeskControl theDesk)
		{

			// Replays ignore square taps.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
			// Colliders are switched off for the rest of this frame; Update switches them back on
			// the next frame while the local phase continues.
			handleDeskCanNotPut();
			// Only highlighted squares (canPut) start an action; any other tap only switches off
			// colliders.
			if (theDesk.canPut)
			{
				// What happens depends on state: place or move a builder, build, pick cap squares,
				// or choose a forced-move target.
				if (state == GameState.Move)
				{
					// First placement: the builder walks to the square and the callback decides
					// whether the other local builder still needs placing.
					if (roundNum == 1)
					{
						//player的移动动作
						putRoleToDesk(players[roleIndex], theDesk, () =>
						{
							if (GameSettingControl.Instance().mode == GameMode.Single) //AI模式
							{
								if (turnSeat == meSeat) //AI完成移动
								{
									// A placed builder has left Idle, so canMove is cleared to
									// keep it from being picked again; once both are placed the
									// turn passes to the AI and canMove is restored.
									var firstPlayerControl = players[0].GetComponent<PlayerControl>();
									var secondPlayerControl = players[1].GetComponent<PlayerControl>();
									if (firstPlayerControl.state != PlayerState.Idle)
									{
										firstPlayerControl.canMove = false;
									}

									if (secondPlayerControl.state != PlayerState.Idle)
									{
										secondPlayerControl.canMove = false;
									}
                            
									if (firstPlayerControl.state != PlayerState.Idle &&
									    secondPlayerControl.state != PlayerState.Idle)
									{
										state = GameState.Wait;
										nextTurn();
										cancelAllDeskHighLight();
										firstPlayerControl.canMove = true;
										secondPlayerControl.canMove = true;
										ShowToast("等待AI执行第一轮");
									}
									else
									{
										state = GameState.PlayerTurn;
										ShowToast("请移动另一位建造师");
									}
								}
							}
							else //线上模式
							{
								//注：AI模式 玩家需要将本轮剩余棋子移动完才可以点击结束按钮进入下一回合
								//线上模式不同之处在于 进入下一回合不需要移动另一位建造师
								if (turnSeat == meSeat) //自己先完成第一轮，并将情况发送给对手，由对方决定是否继续行动还是将轮次交给自己进行
								{
									// Online first placement uses the builders marked isMe, taking
									// the first two in players order.
									var playerControlList = new List<PlayerControl>();
									foreach (var player in players)
									{
										var playerControl = player.GetComponent<PlayerControl>();
										if (playerControl.isMe)
											playerControlList.Add(playerControl);
									}

									var playerControl1 = playerControlList[0];
									var playerControl2 = playerControlList[1];
									if (playerControl1.state != PlayerState.Idle)
									{
										playerControl1.canMove = false;
									}

									if (playerControl2.state != PlayerState.Idle)
									{
										playerControl2.canMove = false;
									}
                            
									// When both are on the board their squares are sent in one
									// SETUP message and the player waits; otherwise the other
									// builder still has to be placed.
									if (playerControl1.state != PlayerState.Idle &&
									    playerControl2.state != PlayerState.Idle)
									{
										state = GameState.Wait;
										cancelAllDeskHighLight();
										playerControl1.canMove = true;
										playerControl2.canMove = true;
										//发消息给对手看看Ta自己是否要选另一个棋子
										ShowToast("等待其他玩家操作");

										var dictionary = new Dictionary<string, object>();
										dictionary.Add("positionindex", playerControl1.playerChooseIndex);
										dictionary.Add("positionindex1", playerControl2.playerChooseIndex);
										dictionary.Add("userid", NetManager.Instance().userData.userid);
										sendMessage(ReceiveMessageType.MessageType_SETUP, dictionary);
									}
									else
									{
										state = GameState.PlayerTurn;
										ShowToast("请移动另一位建造师");
									}
								}
							}
						});
						//加载第一次放置棋子的动作
					}
					else
					{
						// The square being left is kept for fromindex and for undoing a refused
						// move.
						playerFromIndex = players[roleIndex].GetComponent<PlayerControl>().playerChooseIndex;
						if (GameSettingControl.Instance().mode == GameMode.Single)
						{
							// Single mode checks the climb rules locally; after the move the
							// builder colliders are switched off so only squares can be tapped for
							// the build.
							if (JudgePutRole(players[roleIndex], theDesk))
							{
								putRoleToDesk(players[roleIndex], theDesk, () =>
								{
									state = GameState.Build;
									foreach (var t in players)
									{
										t.GetComponent<PlayerControl>().GetComponent<BoxCollider>().enabled = false;
									}
								});
							}
							else
							{
								ShowToast("不可移动至此位置");
							}
						}
						else
						{
							// Online moves are shown at once and then reported; the server either
							// continues or sends a refusal that moves the builder back.
							audioPlayer.playSound(audioPlayer.sounds[10]);
							putRoleToDesk(players[roleIndex], theDesk, () =>
							{
								// After a skill, the card id goes along in "extra" and the flag is
								// cleared so later moves are plain.
								if (isUseAbility)
								{
									var bean = new ExtraDataBean();
									bean.usedgodcard = currentGodCardId;

									var dictionary = new Dictionary<string, object>();
									dictionary.Add("fromindex", playerFromIndex);
									dictionary.Add("positionindex", theDesk.deskIndex);
									dictionary.Add("userid", NetManager.Instance().userData.userid);
									dictionary.Add("extra", bean);
									sendMessage(ReceiveMessageType.MessageType_MOVE, dictionary);
									isUseAbility = false;
									state = GameState.Wait;
								}
								else
								{
									var dictionary = new Dictionary<string, object>();
									dictionary.Add("fromindex", playerFromIndex);
									dictionary.Add("positionindex", theDesk.deskIndex);
									dictionary.Add("userid", NetManager.Instance().userData.userid);
									sendMessage(ReceiveMessageType.MessageType_MOVE, dictionary);
								}

								InvokeCompleteMessage(0);
								state = GameState.Wait;
							});
						}

						// Highlights are cleared while the builder is still walking so no second
						// target can be tapped.
						cancelAllDeskHighLight();
					}
				}
				else if (state == GameState.Build)
				{
					if (GameSettingControl.Instance().mode == GameMode.Single)
					{
						//加载底层建造动作
						if (JudgePutBuild(players[roleIndex], theDesk)) //建造建筑
						{
							// Single mode builds, then nextTurn hands the turn to the AI.
							putBuildToDesk(theDesk, nextTurn);
						}
						else
						{
							// When JudgePutBuild refuses, the game ends: turnSeat is moved off
							// meSeat, so with meSeat 0 it becomes 1 and showGameResult declares
							// the computer the winner.
							ShowToast("所建的建筑数已达上限");
							if (turnSeat == meSeat)
							{
								turnSeat = meSeat + 1; // 跳过AI建造步骤
							}

							showGameResult(null);
						}
					}
					else
					{
						// This square is remembered so a refused build can be undone by
						// cancelLastBuildAction.
						currentBuildDeskIndex = theDesk.deskIndex; //用于断线重连
						playerFromIndex = players[roleIndex].GetComponent<PlayerControl>().playerChooseIndex;
						// The block appears first; the BUILD message is sent only when its growth
						// animation completes.
						putBuildToDesk(theDesk, () =>
						{
							if (isUseAbility)
							{
								var bean = new ExtraDataBean();
								bean.usedgodcard = currentGodCardId;
								bean.selectedindex = playerFromIndex;

								var dictionary = new Dictionary<string, object>();
								dictionary.Add("positionindex", theDesk.deskIndex);
								dictionary.Add("userid", NetManager.Instance().userData.userid);
								dictionary.Add("extra", bean);
								sendMessage(ReceiveMessageType.MessageType_BUILD, dictionary);
								isUseAbility = false;
								state = GameState.Wait;
							}
							else
							{
								var dictionary = new Dictionary<string, object>();
								dictionary.Add("positionindex", theDesk.deskIndex);
								dictionary.Add("userid", NetManager.Instance().userData.userid);
								sendMessage(ReceiveMessageType.MessageType_BUILD, dictionary);
								state = GameState.Wait;
							}

							//减去已建的物品
							switch (theDesk.bean.floor)
						    {
						        // putBuildToDesk has already raised the level, so the new level
						        // picks the piece used: building on level 2 gives level 3 and
						        // floor3count goes from 10 to 9.
						        case 1:
						            floor1count--;
						            break;
						        case 2:
						            floor2count--;
						            break;
						    }

						    // A cap counts only against capcount, so a level-3 square with a cap
						    // does not lower floor3count.
						    if (theDesk.bean.floor == 3 && !theDesk.bean.iscap)
						    {
						        floor3count--;
						    }

				            if (theDesk.bean.iscap)
						    capcount--;


						    InvokeCompleteMessage(0);
						});
						cancelAllDeskHighLight();
					}
				}
				else if (state == GameState.BuildCap)
				{
					// The tapped square is recorded first, since both cap cards read it.
					currentBuildDeskIndex = theDesk.deskIndex;//用于点击事件
					// Card 54 needs two caps in stock; the first tap greys out its square and the
					// second builds both caps, lowers capcount by 2 and sends the pair.
					if (currentGodCardId == 54)
					{
						// With fewer than two caps left the tap is refused and nothing is picked.
						if (capcount < 2)
						{
							ShowToast("屋顶数量不足！");
							InvokeCompleteMessage(0);
							return;
						}

						// The pick list never grows past two entries.
						if (deskIndexsForBuildCap.Count < 2)
						{
							deskIndexsForBuildCap.Add(currentBuildDeskIndex);
						}

						if (deskIndexsForBuildCap.Count == 1)
						{
							desk[deskIndexsForBuildCap[0]].GetComponent<DeskControl>().canPut = false;
							desk[deskIndexsForBuildCap[0]].GetComponent<Renderer>().material = defaultMaterial;
						}

						if (deskIndexsForBuildCap.Count == 2)
						{
							btn_useSkill.SetActive(false);
							btn_endRound.SetActive(false);
							this.buildCap(deskIndexsForBuildCap);
							capcount -= deskIndexsForBuildCap.Count;

							var dictionary = new Dictionary<string, object>();

							var bean = new ExtraDataBean();
							bean.usedgodcard = currentGodCardId;

							dictionary.Add("positionindexs", deskIndexsForBuildCap);
							dictionary.Add("userid", NetManager.Instance().userData.userid);
							dictionary.Add("extra", bean);
							sendMessage(ReceiveMessageType.MessageType_BUILD_CAP, dictionary);

							cancelAllDeskHighLight();
							InvokeCompleteMessage(0);
						}
						else
						{
							InvokeCompleteMessage(0);
							return;
						}
					}
					else if (currentGodCardId == 50)
					{
						// Card 50 picks any number of squares; each one is greyed out and the caps
						// are built and sent from clickEndRoundButton.
						deskIndexsForBuildCap.Add(currentBuildDeskIndex);
						theDesk.canPut = false;
                        theDesk.GetComponent<Renderer>().material = defaultMaterial;
							}
					else
					{
						// Other cards have no cap picks, so the tap is ignored.
						return;
					}
				}
				else if (state == GameState.MoveOther)
				{
					// A forced move: the chosen opponent builder walks to this square, and the
					// move is added to otherBeanList.
					var theRole = players[roleIndex];
					var thePlayer = theRole.GetComponent<PlayerControl>();
					playerFromIndex = thePlayer.playerChooseIndex;
					theDesk.canPut = false;
                    theDesk.GetComponent<Renderer>().material = defaultMaterial;

                    moveOtherBean bean = new moveOtherBean();
					bean.fromindex = playerFromIndex;
					bean.positionindex = theDesk.deskIndex;
					otherBeanList.Add(bean);

					// canMove is cleared after the walk so the same opponent builder cannot be
					// chosen twice.
					putRoleToDesk(theRole, theDesk, () =>
					{
						thePlayer.canMove = false;
					});

					// The moves are sent once every key of the map has one move; with two movable
					// opponent builders, the second tap sends the list.
					if (possibleMoveIndex.Count == otherBeanList.Count)
					{
						var bean2 = new ExtraDataBean();
						bean2.usedgodcard = currentGodCardId;

						var dictionary = new Dictionary<string, object>();
						btn_endRound.SetActive(false);

						dictionary.Add("moveinfos", otherBeanList);
						dictionary.Add("userid", NetManager.Instance().userData.userid);
						dictionary.Add("extra", bean2);

						sendMessage(ReceiveMessageType.MessageType_MOVE_OTHER, dictionary);
						InvokeCompleteMessage(0);
					}
				}

				// The tapped square stops being a target so the same tap cannot repeat the action.
				theDesk.canPut = false;
			}
		}


		/// <summary>
		/// 点击卡牌回调
		/// </summary>
		/// <param name="theCard"></param>
		private void clickCardCallback(CardControl theCard)
		{
			// Replays ignore card taps.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
			// In any card phase a tap shows that card's text, typed over 0.8 s, in the deck's text
			// field, and hides both avatar card texts.
			if (state == GameState.RoughingCard || state == GameState.ChooseCard || state == GameState.checkCardInfo)
			{
				audioPlayer.playSound(audioPlayer.sounds[4]);
				playerInfos[0].transform.GetChild(7).gameObject.SetActive(false);
				playerInfos[1].transform.GetChild(9).gameObject.SetActive(false);
					//展示英雄卡技能介绍
					var theText = cardGroup.transform.GetChild(1).GetChild(0).GetComponent<Text>();
					// Ids 46 to 55 each have their own text; any other id clears the field.
					switch (theCard.bean.id)
					{
						case 46:
							theText.DOText("七窍\t 【在你的回合开始时】移动前额外获得一次建造机会。", .8f, true);
							break;
						case 47:
							theText.DOText("魅惑\t 【在你的回合结束时】如果可能的话，指定一名敌方建造师下一回合必须在你的临近区域内结束他的回合。", .8f, true);
							break;
						case 48:
							theText.DOText("土遁\t 【在你的回合开始时】你的建造师想移动几步都可以。", .8f, true);
							break;
						case 49:
							theText.DOText("飞行\t 【在你的回合开始时】你的建造师可以一次往上爬两层的高度。", .8f, true);
							break;
						case 50:
							theText.DOText("镇压\t 【在你的回合结束时】让你的两位建造师在任意高度建造任意数量的楼顶。", .8f, true);
							break;
						case 51:
							theText.DOText("恶犬\t 【在你的回合开始时】放弃你的一个正常回合，将额外的那位建造师放在任意一个未被占领的地面上，接着执行建造行动。",
								.8f, true);
							break;
						case 52:
							theText.DOText("抽筋\t 【在你的回合结束时】移除你没移动的那位建造师临近区域内的对手建造师脚下的楼层。", .8f, true);
							break;
						case 53:
							theText.DOText("喝退\t 【在你的回合开始时】强迫你邻近区域内任意数量的对手建造师移动到未被占领的图板角落。", .8f, true);
							break;
						case 54:
							theText.DOText("封印\t 【在你的回合结束时】在未被占领的任意位置上盖最多2个楼顶。", .8f, true);
							break;
						case 55:
							theText.DOText("陷害\t 【在你的回合结束时】当你的建造师刚好比临近区域内的对方建造师低两个楼层时，你可以把其中一位对方建造师移出游戏。", .8f, true);
							break;
						default:
							theText.text = "";
							break;
					}
			}

			// Only the picking player, in RoughingCard or ChooseCard, can mark a card; its confirm
			// overlay is shown and its index kept for clickConfirmButton.
			if ((state == GameState.RoughingCard && turnSeat == meSeat)
			    || (state == GameState.ChooseCard && turnSeat == meSeat))
			{
			// Cards with index 0 to 9 are handled and the index is stored unchanged; other index
			// values mark nothing.
			switch (theCard.index)
			{
				case 0:
					showConfirmButton(0);
					choosedCardIndex = 0;
					break;
				case 1:
					showConfirmButton(1);
					choosedCardIndex = 1;
					break;
				case 2:
					showConfirmButton(2);
					choosedCardIndex = 2;
					break;
				case 3:
					showConfirmButton(3);
					choosedCardIndex = 3;
					break;
				case 4:
					showConfirmButton(4);
					choosedCardIndex = 4;
					break;
				case 5:
					showConfirmButton(5);
					choosedCardIndex = 5;
					break;
				case 6:
					showConfirmButton(6);
					choosedCardIndex = 6;
					break;
				case 7:
					showConfirmButton(7);
					choosedCardIndex = 7;
					break;
				case 8:
					showConfirmButton(8);
					choosedCardIndex = 8;
					break;
				case 9:
					showConfirmButton(9);
					choosedCardIndex = 9;
					break;
			}

		    audioPlayer.playSound(audioPlayer.sounds[4]);
			}

        }

		/// <summary>
		/// 长按卡牌 展示英雄的技能描述
		/// </summary>
		/// <param name="theCard"></param>
		private void longTapCard(CardControl theCard)
		{
			// Replays ignore long presses.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
			audioPlayer.playSound(audioPlayer.sounds[3]);

			// Outside the picking phases a long press shows the full text of whichever held card
			// was pressed; a card id of -1 shows nothing.
			if (state != GameState.RoughingCard && state != GameState.ChooseCard)
			{
				if (theCard.bean.id == myGodCardId&&myGodCardId>-1)
				{
					showMyCardInfo(myGodCardId);
				}

				if (theCard.bean.id == otherGodCardId && otherGodCardId > -1)
				{
					showOtherCardInfo(otherGodCardId);
				}
			}
		}
		
		/// <summary>
		/// 触屏卡片之外的位置
		/// </summary>
		/// <param name="theCard"></param>
		private void touchCardOutside(CardControl theCard)
		{
			// Touching outside hides the text of the held card that was touched.
			if (theCard.bean.id == myGodCardId&&myGodCardId>-1)
			{
				hideMyCardInfo();
			}

			if (theCard.bean.id == otherGodCardId&&otherGodCardId>-1)
			{
				hideOtherCardInfo();
			}
		}

		/// <summary>
		/// 选择英雄卡，点击确认后触发
		/// </summary>
		public void clickConfirmButton()
		{
			// Replays ignore confirms.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
		    audioPlayer.playSound(audioPlayer.sounds[1]);

			//选择英雄时的状态，还未真正确认 
			if (state == GameState.RoughingCard)
			{
				// In RoughingCard the number already confirmed decides the slot: the first card
				// goes to slot 0 of container child 2 and its confirm button is disabled.
				var index = cardGroup.transform.GetChild(2);
				switch (theChoosedCards.Count)
				{
					// First confirm: the card moves to slot 0 and the player picks again.
					case 0:
						godCards[choosedCardIndex].transform.DOMove(index.transform.GetChild(0).position, 0.5f);
						godCards[choosedCardIndex].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
						godCards[choosedCardIndex].transform.SetParent(index.transform.GetChild(0), false);
						theChoosedCards.Add(godCards[choosedCardIndex].transform.GetComponent<CardControl>().bean.id);

						godCards[choosedCardIndex].transform.GetChild(1).GetComponent<Button>().interactable = false;
						godCards[choosedCardIndex].transform.GetChild(1).gameObject.SetActive(false);
						break;
					// Second confirm: the card moves to slot 1, the deck is hidden and both ids
					// are sent as selectedgodcards.
					case 1:
						godCards[choosedCardIndex].transform.DOMove(index.transform.GetChild(1).position, 0.5f);
						godCards[choosedCardIndex].transform.localScale = new Vector3(1.25f, 1.2711865f, 1.0f);
						godCards[choosedCardIndex].transform.SetParent(index.transform.GetChild(1), false);
						theChoosedCards.Add(godCards[choosedCardIndex].transform.GetComponent<CardControl>().bean.id);
						cardGroup.transform.GetChild(0).gameObject.SetActive(false);
						godCards[choosedCardIndex].transform.GetChild(1).gameObject.SetActive(false);

						var dictionary = new Dictionary<string, object>();
						dictionary.Add("selectedgodcards", theChoosedCards);
						dictionary.Add("userid", NetManager.Instance().userData.userid);
						sendMessage(ReceiveMessageType.MessageType_SETUP_GOD, dictionary);
						// turnSeat -1 matches no seat, so Update and the card handlers stop local
						// input until the server's next step.
						turnSeat = -1;
						
						cardGroup.transform.GetChild(1).gameObject.SetActive(false);

						break;
				}
			}
			//转牌时发送
			else
			{
				// Otherwise this is the one-card pick: the marked card goes to the local avatar
				// and the other offered card to the opponent's.
				var index = playerInfos[1].transform.GetChild(5);
				var dictionary = new Dictionary<string, object>();

				godCards[choosedCardIndex].transform.DOMove(index.transform.position, 0.5f);
				godCards[choosedCardIndex].transform.GetChild(1).gameObject.SetActive(false);
				godCards[choosedCardIndex].transform.SetParent(index.transform);
				// The kept id is removed from theChoosedCards so the one left is the opponent's;
				// with [47, 52] and 52 chosen, RemoveAt(1) leaves [47].
				if (godCards[choosedCardIndex].GetComponent<CardControl>().bean.id == theChoosedCards[0])
				{
					theChoosedCards.RemoveAt(0);
				}
				else
				{
					theChoosedCards.RemoveAt(1);
				}

				// The leftover card object is found by its id and moved to the opponent's slot,
				// child 5 of panel 0.
				var index1 = playerInfos[0].transform.GetChild(5);
				GameObject forEveryCard = null;
				foreach (var card in godCards)
				{
					if (card.GetComponent<CardControl>().bean.id == theChoosedCards[0])
					{
						forEveryCard = card;
						break;
					}
				}

				forEveryCard.transform.DOMove(index1.transform.position, 0.5f);
				forEveryCard.transform.GetChild(1).gameObject.SetActive(false);
				forEveryCard.transform.SetParent(index1.transform);
				cardGroup.SetActive(false);

				index.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
				forEveryCard.transform.GetChild(1).gameObject.SetActive(false);
				
				// godcard is the local choice and finallygodcard with finallyuserid gives the
				// leftover to the opponent; both card ids are also stored locally.
				dictionary.Add("godcard", godCards[choosedCardIndex].transform.GetComponent<CardControl>().bean.id);
				dictionary.Add("userid", NetManager.Instance().userData.userid);
				dictionary.Add("finallygodcard", theChoosedCards[0]);
				dictionary.Add("finallyuserid", otherUserid);
				sendMessage(ReceiveMessageType.MessageType_SELECT_GOD, dictionary);
				myGodCardId = godCards[choosedCardIndex].transform.GetComponent<CardControl>().bean.id;
				otherGodCardId = theChoosedCards[0];
			}

		}

		/// <summary>
		/// 点选英雄卡之后的状态
		/// </summary>
		/// <param name="cardIndex"></param>
		private void showConfirmButton(int cardIndex)
		{
			// Child 1 of each card is its confirm overlay; only the tapped card's overlay stays
			// visible.
			for (var i = 0; i < godCards.Count; i++)
			{
				godCards[i].transform.GetChild(1).gameObject.SetActive(false);
			}

			godCards[cardIndex].transform.GetChild(1).gameObject.SetActive(true);
		}

		/// <summary>
		/// 卡片回位
		/// </summary>
		/// <param name="cardIndex"></param>
		private void recoverCardPosition(int cardIndex)
		{
			// Puts a confirmed card back in the deck (child 0 of cardGroup) with no animation and
			// clears the picked ids, so picking starts again from the first slot.
			var card = godCards[cardIndex];
			card.transform.GetChild(1).gameObject.SetActive(false);
			var index = cardGroup.transform.GetChild(0);
			card.transform.DOMove(index.transform.position, 0f);
			card.transform.localScale = new Vector3(130f, 200f, 1.0f);
			card.transform.SetParent(index.transform);
			theChoosedCards.Clear();
		}

		/// <summary>
		/// 使用英雄卡技能回调
		/// </summary>
		public void clickUseSkillButton()
		{
			// Replays ignore the skill button.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}

		    // Marks the skill as in use so the next move or build carries the card id, then clears
		    // highlights so the skill's own prompt can set new ones.
		    isUseAbility = true;
		    state = GameState.UseAbility;
		    audioPlayer.playSound(audioPlayer.sounds[13]);
		    cancelAllDeskHighLight();
		    btn_useSkill.SetActive(false);
			// Cards 46, 48, 49, 51 and 53 replay the god action kept from PRE_MOVE through
			// ReceiveBMessage, which shows the skill's prompt without waiting for the server.
			if (currentGodCardId == 46 || currentGodCardId == 48 || currentGodCardId == 49 || currentGodCardId == 53|| currentGodCardId == 51)
			{
                ReceiveBMessage(godAction);
		    }
		    else
		    {
		        // Cards 47, 52 and 55 hide end round; any other card shows it; all of these then
		        // ask the server to use the card.
		        if (currentGodCardId == 47 || currentGodCardId == 52|| currentGodCardId == 55)
		        {
		            btn_endRound.SetActive(false);
		        }
		        else
		        {
		            btn_endRound.SetActive(true);
		        }

		        var dictionary = new Dictionary<string, object>();
                
                var bean = new ExtraDataBean();
                bean.usedgodcard = currentGodCardId;
                  
		        dictionary.Add("isusegodcard", true);
		        dictionary.Add("userid", NetManager.Instance().userData.userid);
		        sendMessage(ReceiveMessageType.MessageType_USE_GOD_CARD, dictionary);
		    }
		}

		/// <summary>
		/// End round回调
		/// </summary>
		public void clickEndRoundButton()
		{
			// Replays ignore end round.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
		    audioPlayer.playSound(audioPlayer.sounds[1]);


		    btn_endRound.SetActive(false);
		    var dictionary = new Dictionary<string, object>();

            var bean = new ExtraDataBean();
            bean.usedgodcard = currentGodCardId;
		    // For the cap cards 50 and 54, picked squares that fit in capcount are capped and
		    // sent; with no picks or too few caps, the card is declined instead.
		    if (currentGodCardId == 50 || currentGodCardId == 54)
		    {
		        if (deskIndexsForBuildCap != null && deskIndexsForBuildCap.Count > 0
		            && deskIndexsForBuildCap.Count <= capcount)
		        {
		            this.buildCap(deskIndexsForBuildCap);
		            dictionary.Add("positionindexs", deskIndexsForBuildCap);
		            dictionary.Add("userid", NetManager.Instance().userData.userid);
		            dictionary.Add("extra", bean);
		            sendMessage(ReceiveMessageType.MessageType_BUILD_CAP, dictionary);

		            cancelAllDeskHighLight();
		        }
		        else
		        {
		            dictionary.Add("isusegodcard", false);
		            dictionary.Add("userid", NetManager.Instance().userData.userid);
		            sendMessage(ReceiveMessageType.MessageType_USE_GOD_CARD, dictionary);
		            btn_useSkill.SetActive(false);
		            cancelAllDeskHighLight();
		        }

		        // The stock toast appears when more squares were picked than there are caps, for
		        // example two picks with one cap left.
		        if (deskIndexsForBuildCap != null && deskIndexsForBuildCap.Count > 0
		            && deskIndexsForBuildCap.Count > capcount)
		        {
		            ShowToast("屋顶数量不足！");
					return;
		        }
		    }
		    else
		    {
		        // Card 53 sends the forced moves collected so far, even if not every listed
		        // builder was moved.
		        if (currentGodCardId == 53)
		        {
					var dictionary1 = new Dictionary<string, object>();

					dictionary1.Add("moveinfos", otherBeanList);
					dictionary1.Add("userid", NetManager.Instance().userData.userid);
                    dictionary1.Add("extra", bean);
					sendMessage(ReceiveMessageType.MessageType_MOVE_OTHER, dictionary1);
		        }
		        else
		        {
		            // Any other card: ending the round declines the card.
		            dictionary.Add("isusegodcard", false);
		            dictionary.Add("userid", NetManager.Instance().userData.userid);
		            sendMessage(ReceiveMessageType.MessageType_USE_GOD_CARD, dictionary);
		            btn_useSkill.SetActive(false);
		        }
		    }
		}


		//选完房顶放置之后的建造
		/// <summary>
		/// 建造房顶
		/// </summary>
		/// <param name="buildCapIndexs"></param>
		/// <returns></returns>
		private void buildCap(List<int> buildCapIndexs)
		{
			// Each listed square gets a cap at once; the cap holder is placed on top of the
			// current level (local y -4.8, -4, -2 or 0.4 for levels 0 to 3) and the square is
			// marked capped.
			foreach (var index in buildCapIndexs)
			{
                var theDesk = desk[index].GetComponent<DeskControl>();
                var trans = desk[index].transform;
                var floor = Instantiate(Prefab_housetops);
                floor.transform.SetParent(trans.GetChild(3).transform, false);
                floor.transform.localScale = Vector3.zero;
                floor.transform.DOScale(new Vector3(0.6f, 5f, 0.6f), 0);
                switch (theDesk.bean.floor)
                {
                    case 0:
                        trans.GetChild(3).transform.localPosition = new Vector3(0, -4.8f, 0);
                        floor.transform.position = trans.GetChild(3).transform.position;
                        break;
                    case 1:
                        trans.GetChild(3).transform.localPosition = new Vector3(0, -4f, 0);
                        floor.transform.position = trans.GetChild(3).transform.position;
                        break;
                    case 2:
                        trans.GetChild(3).transform.localPosition = new Vector3(0, -2f, 0);
                        floor.transform.position = trans.GetChild(3).transform.position;
                        break;
                    case 3:
                        trans.GetChild(3).transform.localPosition = new Vector3(0, 0.4f, 0);
                        floor.transform.position = trans.GetChild(3).transform.position;
                        break;
                }

                theDesk.bean.iscap = true;
			}
		}
		
		/// <summary>
		/// 移除建筑方式
		/// </summary>
		/// <param name="removeBuildIndexs"></param>
		/// <returns></returns>
		private void removeBuildWithDeskIndex(List<int> removeBuildIndexs)
		{
			// Each listed square loses its top block, taken from child level-1.
			foreach (var index in removeBuildIndexs)
			{
				var theDesk = desk[index].GetComponent<DeskControl>();
				var deskIndex = theDesk.deskIndex;
				switch (theDesk.bean.floor)
				{
					// At levels 1 and 2 the builder standing there is put onto the same square
					// again to drop to the new height; putRoleToDesk frees the square before its
					// occupancy check, so this move is allowed.
					case 1:
						Destroy(desk[theDesk.deskIndex].transform.GetChild(0).GetChild(0).gameObject);
					    theDesk.bean.floor = 0;
					    GameObject thePlayer1 = null;
					    foreach (var player in players)
					    {
					        var playerControl = player.GetComponent<PlayerControl>();
					        if (deskIndex == playerControl.playerChooseIndex)
					            thePlayer1 = playerControl.gameObject;
					    }
					    // If no builder stands on a lowered square, the message is completed and
					    // the remaining squares are skipped.
					    if (thePlayer1 == null)
					    {
					        Debug.Log("thePlayer1 is null.");

					        InvokeCompleteMessage(0);
					        return;
					    }
					    putRoleToDesk(thePlayer1, theDesk, () => {});
						break;
					case 2:
						Destroy(desk[theDesk.deskIndex].transform.GetChild(1).GetChild(0).gameObject);
                        theDesk.bean.floor = 1;
					    GameObject thePlayers = null;
					    foreach (var player in players)
					    {
					        var playerControl = player.GetComponent<PlayerControl>();
					        if (deskIndex == playerControl.playerChooseIndex)
					            thePlayers = playerControl.gameObject;
					    }
					    if (thePlayers == null)
					    {
					        Debug.Log("thePlayers is null.");

					        InvokeCompleteMessage(0);
					        return;
					    }
					    putRoleToDesk(thePlayers, theDesk, () => {});
                        break;
					// Removing a level-3 block moves no builder.
					case 3:
						Destroy(desk[theDesk.deskIndex].transform.GetChild(2).GetChild(0).gameObject);
                        theDesk.bean.floor = 2;
                        break;
				}
			}
		}

		/// <summary>
		/// 发消息
		/// </summary>
		/// <param name="code"></param>
		/// <param name="body"></param>
		/// <returns></returns>
		private void sendMessage(ReceiveMessageType code, object body)
		{
			// The envelope carries the code as an int, the body as a JSON string inside the JSON,
			// fromserver false and the last accepted timestamp.
			var baseM = new Dictionary<string, object>();
			baseM.Add("code", (int) code);
			baseM.Add("body", JsonMapper.ToJson(body));
			baseM.Add("fromserver", false);
			baseM.Add("timestamp", timestamp);

			NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(baseM));
		}

		/// <summary>
		/// 展示自己拿到的英雄技能文字描述
		/// </summary>
		/// <param name="CardId"></param>
		private void showMyCardInfo(int CardId)
		{
			// The local card text is panel 1 child 9, with the name in child 0 and the description
			// in child 1.
			playerInfos[1].transform.GetChild(9).gameObject.SetActive(true);
			var theText = playerInfos[1].transform.GetChild(9).GetChild(1).GetComponent<Text>();
			var theName = playerInfos[1].transform.GetChild(9).GetChild(0).GetComponent<Text>();
			switch (CardId)
			{
				case 46:
					theName.text = "比干";
					theText.text = " 七窍\t【在你的回合开始时】移动前额外获得一次建造机会。";
					break;
				case 47:
					theName.text = "妲己";
					theText.text = " 魅惑\t【在你的回合结束时】如果可能的话，指定一名敌方建造师下一回合必须在你的临近区域内结束他的回合。";
					break;
				case 48:
					theName.text = "土行孙";
					theText.text = " 土遁\t【在你的回合开始时】你的建造师想移动几步都可以。";
					break;
				case 49:
					theName.text = "雷震子";
					theText.text = " 飞行\t【在你的回合开始时】你的建造师可以一次往上爬两层的高度。";
					break;
				case 50:
					theName.text = "李靖";
					theText.text = " 镇压\t【在你的回合结束时】让你的两位建造师在任意高度建造任意数量的楼顶。";
					break;
				case 51:
					theName.text = "杨戬";
					theText.text = " 恶犬\t【在你的回合开始时】放弃你的一个正常回合，将额外的那位建造师放在任意一个未被占领的地面上，接着执行建造行动。";
					break;
				case 52:
					theName.text = "哪吒";
					theText.text = " 抽筋\t【在你的回合结束时】移除你没移动的那位建造师临近区域内的对手建造师脚下的楼层。";
					break;
				case 53:
					theName.text = "纣王";
					theText.text = " 喝退\t【在你的回合开始时】强迫你邻近区域内任意数量的对手建造师移动到未被占领的图板角落。";
					break;
				case 54:
					theName.text = "姜子牙";
					theText.text = " 封印\t【在你的回合结束时】在未被占领的任意位置上盖最多2个楼顶。";
					break;
				case 55:
					theName.text = "申公豹";
					theText.text = " 陷害\t【在你的回合结束时】当你的建造师刚好比临近区域内的对方建造师低两个楼层时，你可以把其中一位对方建造师移出游戏。";
					break;
				default:
					theText.text = "";
					break;
			}
		}

		/// <summary>
		/// 隐藏自己拿到的英雄技能文字描述
		/// </summary>
		private void hideMyCardInfo()
		{
			// Hides the local card text opened by showMyCardInfo.
			playerInfos[1].transform.GetChild(9).gameObject.SetActive(false);
		}

		/// <summary>
		/// 展示对方拿到的英雄技能文字描述
		/// </summary>
		/// <param name="cardId"></param>
		private void showOtherCardInfo(int cardId)
		{
			// The opponent's card text is panel 0 child 7, with the same name and description
			// children.
			playerInfos[0].transform.GetChild(7).gameObject.SetActive(true);
			var theText = playerInfos[0].transform.GetChild(7).GetChild(1).GetComponent<Text>();
			var theName = playerInfos[0].transform.GetChild(7).GetChild(0).GetComponent<Text>();
			switch (cardId)
			{
				case 46:
					theName.text = "比干";
					theText.text = " 七窍\t【在你的回合开始时】移动前额外获得一次建造机会。";
					break;
				case 47:
					theName.text = "妲己";
					theText.text = " 魅惑\t【在你的回合结束时】如果可能的话，指定一名敌方建造师下一回合必须在你的临近区域内结束他的回合。";
					break;
				case 48:
					theName.text = "土行孙";
					theText.text = " 土遁\t【在你的回合开始时】你的建造师想移动几步都可以。";
					break;
				case 49:
					theName.text = "雷震子";
					theText.text = " 飞行\t【在你的回合开始时】你的建造师可以一次往上爬两层的高度。";
					break;
				case 50:
					theName.text = "李靖";
					theText.text = " 镇压\t【在你的回合结束时】让你的两位建造师在任意高度建造任意数量的楼顶。";
					break;
				case 51:
					theName.text = "杨戬";
					theText.text = " 恶犬\t【在你的回合开始时】放弃你的一个正常回合，将额外的那位建造师放在任意一个未被占领的地面上，接着执行建造行动。";
					break;
				case 52:
					theName.text = "哪吒";
					theText.text = " 抽筋\t【在你的回合结束时】移除你没移动的那位建造师临近区域内的对手建造师脚下的楼层。";
					break;
				case 53:
					theName.text = "纣王";
					theText.text = " 喝退\t【在你的回合开始时】强迫你邻近区域内任意数量的对手建造师移动到未被占领的图板角落。";
					break;
				case 54:
					theName.text = "姜子牙";
					theText.text = " 封印\t【在你的回合结束时】在未被占领的任意位置上盖最多2个楼顶。";
					break;
				case 55:
					theName.text = "申公豹";
					theText.text = " 陷害\t【在你的回合结束时】当你的建造师刚好比临近区域内的对方建造师低两个楼层时，你可以把其中一位对方建造师移出游戏。";
					break;
				default:
					theText.text = "";
					break;
			}
		}

		/// <summary>
		/// 隐藏对方拿到的英雄技能文字描述
		/// </summary>
		private void hideOtherCardInfo()
		{
			// Hides the opponent's card text.
			playerInfos[0].transform.GetChild(7).gameObject.SetActive(false);
		}

		/// <summary>
		/// 单人模式开始游戏
		/// </summary>
		private void StartSingleGame()
		{
			// Order matters: seats and owners first, then levels and flags, then the block
			// objects, and only then the first turn, which reads all of them.
			state = GameState.Setup;
			dateStart = DateTime.Now;
			InitSingleGamePlayers();
			InitSingleGameDeskData();
			InitGameBuildData();
			startPlayerTurn();
		}

		/// <summary>
		/// 单人模式、初始人物座位信息
		/// </summary>
		private void InitSingleGamePlayers()
		{
			// The human always sits at seat 0 with builders 0 and 1; builders 2 and 3 get seat 1
			// and are moved by AIOperation.
			meSeat = 0;
			for (var i = 0; i < players.Count; i++)
			{
				var thePlayer = players[i];
				var thePlayerControl = thePlayer.GetComponent<PlayerControl>();
				if (i < 2)
				{
					thePlayerControl.bean.seatnum = meSeat;
					thePlayerControl.bean.userid = NetManager.Instance().userData.userid;
					thePlayerControl.isMe = true;
					panel_playersInfo.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = NetManager.Instance().userData.nickname.ToString();
				}
				else
				{
					thePlayerControl.bean.seatnum = 1;
					//AI自动取名
					panel_playersInfo.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "机器人1号";
				}
			}
		}

		/// <summary>
		/// 单人模式清空桌面数据（楼层个数、建筑物清空）
		/// </summary>
		private void InitSingleGameDeskData()
		{
            this.firstFloors = new List<GameObject>();
            this.secondFloors = new List<GameObject>();
            this.thirdFloors = new List<GameObject>();
            this.housetops = new List<GameObject>();

			// The human moves first: turn 0 and round 1, with no builder selected.
			turnSeat = 0;
			roleIndex = -1;

			roundNum = 1;
			foreach (var item in desk)
			{
				var thId = item.GetComponent<DeskControl>();
				thId.hasRole = false;
				
				// Levels and caps are cleared on every square; block objects are removed
				// separately in InitGameBuildData.
				thId.bean.floor = 0;
				thId.bean.iscap = false;

			}

			cancelAllDeskHighLight();
		}

		/// <summary>
		/// 单人模式删除建筑物建造物
		/// </summary>
		private void InitGameBuildData()
		{
			// Destroy takes effect at the end of the frame, so the children stay in place and a
			// forward loop over childCount reaches every block.
			for (var i = 0; i < desk.Count; i++)
			{
				var currentDesk = desk[i].transform;
				for (var j = 0; j < currentDesk.childCount; j++)
				{
					var theFloor = currentDesk.GetChild(j);
					for (var t = 0; t < theFloor.childCount; t++)
					{
						Destroy(theFloor.GetChild(t).gameObject);
					}
				}
			}
		}

		/// <summary>
		/// 单人模块开始轮次
		/// </summary>
		private void startPlayerTurn()
		{
			// On the human's seat, the builder colliders are switched on and PlayerTurn waits for
			// taps; otherwise they are switched off and the AI acts at once.
			if (turnSeat == meSeat)
			{
				if (roundNum == 1)
				{
					ShowToast("请移动自己的建造师");
				}
				else
				{
					ShowToast("轮你了");
				}

				state = GameState.PlayerTurn;
				handleRoleCanPut();
			}
			else
			{
				state = GameState.Wait;
				handleRoleCanNotPut();
				AIOperation();
			}
		}

		//AI相关的操作
		/// <summary>
		/// AI第一轮随机选取一个空位
		/// </summary>
		private void countAIRandomPosition()
		{
			// Lists every empty square; random_poisition is drawn from 0 up to Count minus 1.
			AIMoveToDesk = new List<int>();
			foreach (var item in desk)
			{
				var thisDesk = item.GetComponent<DeskControl>();
				if (!thisDesk.hasRole)
					AIMoveToDesk.Add(thisDesk.deskIndex);
			}
			random_poisition = UnityEngine.Random.Range(0, AIMoveToDesk.Count);
		}

		/// <summary>
		/// AI的随机摆放位置
		/// </summary>
		private void AIOperation()
		{
			//AI第一轮
			if (roundNum == 1)
			{
				// AI placement: builder 3 goes to a random empty square, then the empty list is
				// rebuilt so builder 2 cannot land on the same square.
				handleAllDeskHighLight();
				countAIRandomPosition();
				// JudgePutRole needs canPut, which the highlight above set on every empty square.
				if (JudgePutRole(players[3], desk[AIMoveToDesk[random_poisition]].GetComponent<DeskControl>()))
				{
					putRoleToDesk(players[3], desk[AIMoveToDesk[random_poisition]].GetComponent<DeskControl>(), () =>
					{
						countAIRandomPosition();
						putRoleToDesk(players[2], desk[AIMoveToDesk[random_poisition]].GetComponent<DeskControl>(), () =>
						{
							// Round 1 ends only when both AI builders are placed; the turn then
							// passes back.
							roundNum++;
							nextTurn();
						});
					});
				}
			}
			else
			{
				//AI第2、3、、N轮
				random_player = UnityEngine.Random.Range(2,4);
				// The AI picks builder 2 or 3 at random (the upper bound 4 is excluded) and
				// switches to the other if the first has no move.
				countChooseRolePosition(players[random_player].GetComponent<PlayerControl>());
				if (!players[random_player].GetComponent<PlayerControl>().canMove)
				{
					if (random_player == 2)
					{
						random_player = 3;
					}
					else
					{
						random_player = 2;
					}
				}

				// The lists are rebuilt for the builder finally chosen; if neither can move,
				// turnSeat is set to meSeat and the human wins.
				countChooseRolePosition(players[random_player].GetComponent<PlayerControl>());
				if (!players[2].GetComponent<PlayerControl>().canMove &&
				    !players[3].GetComponent<PlayerControl>().canMove)
				{
					turnSeat = meSeat;
					showGameResult(null);
					return;
				}

				// The neighbours of the chosen builder are highlighted because JudgePutRole only
				// accepts squares with canPut.
				var desk1 = desk[players[random_player].GetComponent<PlayerControl>().playerChooseIndex]
					.GetComponent<DeskControl>();
				handleDeskHighLight(desk1.deskIndex);
				AIBuildFloorPosition = new List<int>();
				// The AI prefers climbing one level, otherwise it stays level or steps down,
				// always taking the first square listed.
				if (players[random_player].GetComponent<PlayerControl>().state == PlayerState.onDesk)
				{
					if (AIMoveFirstFloor.Count != 0)
					{
						if (JudgePutRole(players[random_player], desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>()))
						{
							putRoleToDesk(players[random_player],
								desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>(), () =>
								{
									var theTray = desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>();
									// After the move, putRoleToDesk has highlighted the new
									// square's neighbours; the free, uncapped ones become build
									// targets while the block counts are within their limits.
									for (var i = 0; i < theTray.neighborResult.Count; i++)
									{
										var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
										if (!thisDesk.hasRole && !thisDesk.bean.iscap && firstFloors.Count <= 22
										                                      && secondFloors.Count <= 18 &&
										                                      thirdFloors.Count <= 14
										                                      && housetops.Count <= 14)
										{
											AIBuildFloorPosition.Add(thisDesk.deskIndex);
										}
									}

									// The AI builds on the first target; if JudgePutBuild refuses,
									// the human is declared the winner.
									var AIBuildFirstPosition = desk[AIBuildFloorPosition[0]].GetComponent<DeskControl>();
									if (JudgePutBuild(players[random_player], AIBuildFirstPosition))
									{
										putBuildToDesk(AIBuildFirstPosition, nextTurn);
									}
									else
									{
										ShowToast("所建的建筑数已达上限");
										turnSeat = meSeat;
										showGameResult(null);
									}
								});
						}
					}
					else if (JudgePutRole(players[random_player], desk[AIMoveToDesk[0]].GetComponent<DeskControl>()))
					{
						putRoleToDesk(players[random_player], desk[AIMoveToDesk[0]].GetComponent<DeskControl>(), () =>
						{
							var theTray = desk[AIMoveToDesk[0]].GetComponent<DeskControl>();
							for (var i = 0; i < theTray.neighborResult.Count; i++)
							{
								var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
								if (!thisDesk.hasRole && !thisDesk.bean.iscap && firstFloors.Count <= 22
								                                      && secondFloors.Count <= 18 && thirdFloors.Count <= 14
								                                      && housetops.Count <= 14)
								{
									AIBuildFloorPosition.Add(thisDesk.deskIndex);
								}
							}

							var AIBuildFirstPosition = desk[AIBuildFloorPosition[0]].GetComponent<DeskControl>();
							if (JudgePutBuild(players[random_player], AIBuildFirstPosition))
							{
								putBuildToDesk(AIBuildFirstPosition, nextTurn);
							}
							else
							{
								ShowToast("所建的建筑数已达上限");
								turnSeat = meSeat;
								showGameResult(null);
							}
						});
					}
				}
				else if (players[random_player].GetComponent<PlayerControl>().state == PlayerState.onFirstFloor)
				{
					// From level 1 the AI tries level 2 first, then level 1, then the ground.
					if (AIMoveSecondFloor.Count != 0)
					{
						if (JudgePutRole(players[random_player], desk[AIMoveSecondFloor[0]].GetComponent<DeskControl>()))
						{
							putRoleToDesk(players[random_player],
								desk[AIMoveSecondFloor[0]].GetComponent<DeskControl>(), () =>
								{
									var theTray = desk[AIMoveSecondFloor[0]].GetComponent<DeskControl>();
									for (var i = 0; i < theTray.neighborResult.Count; i++)
									{
										var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
										if (!thisDesk.hasRole && !thisDesk.bean.iscap && firstFloors.Count <= 22
										                                      && secondFloors.Count <= 18 &&
										                                      thirdFloors.Count <= 14
										                                      && housetops.Count <= 14)
										{
											AIBuildFloorPosition.Add(thisDesk.deskIndex);
										}
									}

									var AIBuildSecondPosition =
										desk[AIBuildFloorPosition[0]].GetComponent<DeskControl>();
									if (JudgePutBuild(players[random_player], AIBuildSecondPosition))
									{
										putBuildToDesk(AIBuildSecondPosition, nextTurn);
									}
									else
									{
										ShowToast("所建的建筑数已达上限");
										turnSeat = meSeat;
										showGameResult(null);
									}
								});
						}
					}
					else if (AIMoveFirstFloor.Count != 0)
					{
						if (JudgePutRole(players[random_player], desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>()))
						{
							putRoleToDesk(players[random_player],
								desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>(), () =>
								{
									var theTray = desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>();
									for (var i = 0; i < theTray.neighborResult.Count; i++)
									{
										var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
										if (!thisDesk.hasRole && !thisDesk.bean.iscap && firstFloors.Count <= 22
										                                      && secondFloors.Count <= 18 &&
										                                      thirdFloors.Count <= 14
										                                      && housetops.Count <= 14)
										{
											AIBuildFloorPosition.Add(thisDesk.deskIndex);
										}
									}

									var AIBuildSecondPosition =
										desk[AIBuildFloorPosition[0]].GetComponent<DeskControl>();
									if (JudgePutBuild(players[random_player], AIBuildSecondPosition))
									{
										putBuildToDesk(AIBuildSecondPosition, nextTurn);
									}
									else
									{
										ShowToast("所建的建筑数已达上限");
										turnSeat = meSeat;
										showGameResult(null);
									}
								});
						}
					}
					else if (JudgePutRole(players[random_player], desk[AIMoveToDesk[0]].GetComponent<DeskControl>()))
					{
						putRoleToDesk(players[random_player], desk[AIMoveToDesk[0]].GetComponent<DeskControl>(), () =>
						{
							var theTray = desk[AIMoveToDesk[0]].GetComponent<DeskControl>();
							for (var i = 0; i < theTray.neighborResult.Count; i++)
							{
								var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
								if (!thisDesk.hasRole && !thisDesk.bean.iscap && firstFloors.Count <= 22
								                                      && secondFloors.Count <= 18 && thirdFloors.Count <= 14
								                                      && housetops.Count <= 14)
								{
									AIBuildFloorPosition.Add(thisDesk.deskIndex);
								}
							}

							var AIBuildSecondPosition = desk[AIBuildFloorPosition[0]].GetComponent<DeskControl>();
							if (JudgePutBuild(players[random_player], AIBuildSecondPosition))
							{
								putBuildToDesk(AIBuildSecondPosition, nextTurn);
							}
							else
							{
								ShowToast("所建的建筑数已达上限");
								turnSeat = meSeat;
								showGameResult(null);
							}
						});
					}
				}
				else if (players[random_player].GetComponent<PlayerControl>().state == PlayerState.onSecondFloor)
				{
					// From level 2 a reachable level 3 is tried first, and stepping onto it ends
					// the game through showGameResult.
					if (AIMoveThirdFloor.Count != 0)
					{
						if (JudgePutRole(players[random_player], desk[AIMoveThirdFloor[0]].GetComponent<DeskControl>()))
						{
							putRoleToDesk(players[random_player],
								desk[AIMoveThirdFloor[0]].GetComponent<DeskControl>(), () => { showGameResult(null); });
						}
					}
					else if (AIMoveSecondFloor.Count != 0)
					{
						if (JudgePutRole(players[random_player], desk[AIMoveSecondFloor[0]].GetComponent<DeskControl>()))
						{
							putRoleToDesk(players[random_player],
								desk[AIMoveSecondFloor[0]].GetComponent<DeskControl>(), () =>
								{
									var theTray = desk[AIMoveSecondFloor[0]].GetComponent<DeskControl>();
									for (var i = 0; i < theTray.neighborResult.Count; i++)
									{
										var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
										if (!thisDesk.hasRole && !thisDesk.bean.iscap && firstFloors.Count <= 22
										                                      && secondFloors.Count <= 18 &&
										                                      thirdFloors.Count <= 14
										                                      && housetops.Count <= 14)
										{
											AIBuildFloorPosition.Add(thisDesk.deskIndex);
										}
									}

									var AIBuildThirdPosition =
										desk[AIBuildFloorPosition[0]].GetComponent<DeskControl>();
									if (JudgePutBuild(players[random_player], AIBuildThirdPosition))
									{
										putBuildToDesk(AIBuildThirdPosition, nextTurn);
									}
									else
									{
										ShowToast("所建的建筑数已达上限");
										turnSeat = meSeat;
										showGameResult(null);
									}
								});
						}
					}
					else if (AIMoveFirstFloor.Count != 0)
					{
						if (JudgePutRole(players[random_player], desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>()))
						{
							putRoleToDesk(players[random_player],
								desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>(), () =>
								{
									var theTray = desk[AIMoveFirstFloor[0]].GetComponent<DeskControl>();
									for (var i = 0; i < theTray.neighborResult.Count; i++)
									{
										var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
										if (!thisDesk.hasRole && !thisDesk.bean.iscap && firstFloors.Count <= 22
										                                      && secondFloors.Count <= 18 &&
										                                      thirdFloors.Count <= 14
										                                      && housetops.Count <= 14)
										{
											AIBuildFloorPosition.Add(thisDesk.deskIndex);
										}
									}

									var AIBuildThirdPosition =
										desk[AIBuildFloorPosition[0]].GetComponent<DeskControl>();
									if (JudgePutBuild(players[random_player], AIBuildThirdPosition))
									{
										putBuildToDesk(AIBuildThirdPosition, nextTurn);
									}
									else
									{
										ShowToast("所建的建筑数已达上限");
										turnSeat = meSeat;
										showGameResult(null);
									}
								});
						}
					}
					else if (AIMoveToDesk.Count != 0)
					{
						if (JudgePutRole(players[random_player], desk[AIMoveToDesk[0]].GetComponent<DeskControl>()))
						{
							putRoleToDesk(players[random_player], desk[AIMoveToDesk[0]].GetComponent<DeskControl>(),
								() =>
								{
									var theTray = desk[AIMoveToDesk[0]].GetComponent<DeskControl>();
									for (var i = 0; i < theTray.neighborResult.Count; i++)
									{
										var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
										if (!thisDesk.hasRole && !thisDesk.bean.iscap && firstFloors.Count <= 22
										                                      && secondFloors.Count <= 18 &&
										                                      thirdFloors.Count <= 14
										                                      && housetops.Count <= 14)
										{
											AIBuildFloorPosition.Add(thisDesk.deskIndex);
										}
									}
									
									var AIBuildThirdPosition =
										desk[AIBuildFloorPosition[0]].GetComponent<DeskControl>();
									if (JudgePutBuild(players[random_player], AIBuildThirdPosition))
									{
										putBuildToDesk(AIBuildThirdPosition, nextTurn);
									}
									else
									{
										ShowToast("所建的建筑数已达上限");
										turnSeat = meSeat;
										showGameResult(null);
									}
								});
						}
					}
					else
					{
						// A builder on level 2 with no target at all ends the game as a human win.
						turnSeat = meSeat;
						showGameResult(null);
					}
				}

				// Highlights are cleared and the round advanced right away, while the AI's move
				// may still be animating.
				cancelAllDeskHighLight();
				roundNum++;
			}
		}
		
		/// <summary>
		/// next轮
		/// </summary>
		private void nextTurn()
		{
			// Moves to the next seat and wraps at playerNum; with 2 players seat 1 becomes 0.
			turnSeat++;
			if (turnSeat == GameSettingControl.Instance().playerNum)
				turnSeat = 0;

			// The next turn starts after 0.5 s so the last animation can settle.
			Invoke("startPlayerTurn", 0.5f);
			cancelAllDeskHighLight();
		}
		

		
		/// <summary>
		/// player可以放置
		/// </summary>
		/// <returns></returns>
		private void handleDeskCanPut()
		{
			// Enables tap detection on every square; Update calls this every frame during local
			// phases.
			foreach (var thisDesk in desk)
			{
				var deskControl = thisDesk.GetComponent<DeskControl>();
				deskControl.GetComponent<BoxCollider>().enabled = true;
			}
		}

		/// <summary>
		/// 对于局外 不可以放置
		/// </summary>
		private void handleDeskCanNotPut()
		{
			// Disables tap detection on every square.
			foreach (var player in desk)
			{
				var deskControl = player.GetComponent<DeskControl>();
				deskControl.GetComponent<BoxCollider>().enabled = false;
			}
		}

		/// <summary>
		/// 对于局外 小人不可以放置
		/// </summary>
		private void handleRoleCanNotPut()
		{
			// Disables tap detection on all builders, so the human cannot pick a builder during
			// the AI's turn.
			foreach (var player in players)
			{
				var deskControl = player.GetComponent<PlayerControl>();
				deskControl.GetComponent<BoxCollider>().enabled = false;
			}
		}

		/// <summary>
		/// 对局中放置小人
		/// </summary>
		private void handleRoleCanPut()
		{
			// Enables tap detection on all builders for the human's turn.
			foreach (var player in players)
			{
				var deskControl = player.GetComponent<PlayerControl>();
				deskControl.GetComponent<BoxCollider>().enabled = true;
			}
		}

		private void handleAllDeskHighLight()
		{
			// Offers every unoccupied square as a move target, whatever its level.
			foreach (var allDesk in desk)
			{
				var deskControl = allDesk.GetComponent<DeskControl>();
				if (!deskControl.hasRole)
				{
					deskControl.GetComponent<Renderer>().material = this.moveRoleHighLightMaterial;
					deskControl.canPut = true;
				}
			}
		}

		private void cancelAllDeskHighLight()
		{
			// Resets every square's material and clears canPut, so no square can start an action
			// until it is highlighted again.
			foreach (var t in desk)
			{
				var theDesk = t.GetComponent<DeskControl>();
				theDesk.GetComponent<Renderer>().material = this.defaultMaterial;
				theDesk.canPut = false;
			}
		}

		/// <summary>
		/// 照常建造或移动
		/// </summary>
		/// <param name="deskIndex"></param>
		private void handleDeskHighLight(int deskIndex)
		{
			// Offers the neighbours of a square that are neither occupied nor capped.
			foreach (var indexNumber in desk[deskIndex].GetComponent<DeskControl>().neighborResult)
			{
				var theDesk = desk[indexNumber].GetComponent<DeskControl>();
				if (!theDesk.hasRole && !theDesk.bean.iscap)
				{
					theDesk.GetComponent<Renderer>().material = this.highLightMaterial;
					theDesk.GetComponent<DeskControl>().canPut = true;
				}
			}
		}

		/// <summary>
		/// 点中和上一轮相同的小人执行移动（若上轮发生过移动错误行为，需手动更改，使得只有被移动过的建造师才可以移动）
		/// </summary>
		/// <param name="deskIndex"></param>
		private void handleDeskHighLightMoveRole(int deskIndex)
		{
			// Climb rule for single-mode moves: from the ground only levels 0 and 1, from level 1
			// anything but level 3, from level 2 anything; a builder on level 3 gets no targets.
			var desk = this.desk[deskIndex].GetComponent<DeskControl>();
			var player = players[roleIndex].GetComponent<PlayerControl>();
			foreach (var indexNumber in desk.neighborResult)
			{
				var theDesk = this.desk[indexNumber].GetComponent<DeskControl>();
				if (!theDesk.hasRole && !theDesk.bean.iscap)
				{
					if (player.state == PlayerState.onDesk && theDesk.bean.floor != 2 && theDesk.bean.floor != 3)
					{
						theDesk.GetComponent<Renderer>().material = moveRoleHighLightMaterial;
						theDesk.GetComponent<DeskControl>().canPut = true;
					}
					else if (player.state == PlayerState.onFirstFloor && theDesk.bean.floor != 3)
					{
						theDesk.GetComponent<Renderer>().material = moveRoleHighLightMaterial;
						theDesk.GetComponent<DeskControl>().canPut = true;
					}
					else if (player.state == PlayerState.onSecondFloor)
					{
						theDesk.GetComponent<Renderer>().material = moveRoleHighLightMaterial;
						theDesk.GetComponent<DeskControl>().canPut = true;
					}
				}
			}
		}

		/// <summary>
		/// 单人模式计算选择可以用的小人
		/// </summary>
		/// <param name="thePlayer"></param>
		private void countChooseRolePosition(PlayerControl thePlayer)
		{
			// Clears all four level lists, then fills them for this builder.
			AIMoveToDesk = new List<int>();
			AIMoveFirstFloor = new List<int>();
			AIMoveSecondFloor = new List<int>();
			AIMoveThirdFloor = new List<int>();
			// In round 1 only empty ground squares are listed and canMove is left unchanged.
			if (roundNum == 1)
			{
				foreach (var playerDesk in desk)
				{
					var thisDesk = playerDesk.GetComponent<DeskControl>();
					if (thisDesk.bean.floor == 0)
					{
						if (!thisDesk.hasRole)
						{
							AIMoveToDesk.Add(thisDesk.deskIndex);
						}
					}
				}
			}
			else
			{
				AIMoveToDesk = new List<int>();
				// Otherwise the neighbours are sorted by level, within the builder's climb limit;
				// level 3 is reachable only from level 2 and only without a cap.
				var theTray = desk[thePlayer.playerChooseIndex].GetComponent<DeskControl>();
				for (var i = 0; i < theTray.neighborResult.Count; i++)
				{
					var thisDesk = desk[theTray.neighborResult[i]].GetComponent<DeskControl>();
					var player = thePlayer.GetComponent<PlayerControl>();
					if (player.state == PlayerState.onDesk)
					{
						if (thisDesk.bean.floor == 0)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveToDesk.Add(thisDesk.deskIndex);
							}
						}
						else if (thisDesk.bean.floor == 1)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveFirstFloor.Add(thisDesk.deskIndex);
							}
						}
					}
					else if (player.state == PlayerState.onFirstFloor)
					{
						if (thisDesk.bean.floor == 0)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveToDesk.Add(thisDesk.deskIndex);
							}
						}
						else if (thisDesk.bean.floor == 1)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveFirstFloor.Add(thisDesk.deskIndex);
							}
						}
						else if (thisDesk.bean.floor == 2)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveSecondFloor.Add(thisDesk.deskIndex);
							}
						}
					}
					else if (player.state == PlayerState.onSecondFloor)
					{
						if (thisDesk.bean.floor == 0)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveToDesk.Add(thisDesk.deskIndex);
							}
						}
						else if (thisDesk.bean.floor == 1)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveFirstFloor.Add(thisDesk.deskIndex);
							}
						}
						else if (thisDesk.bean.floor == 2)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveSecondFloor.Add(thisDesk.deskIndex);
							}
						}
						else if (thisDesk.bean.floor == 3 && !thisDesk.bean.iscap)
						{
							if (!thisDesk.hasRole)
							{
								AIMoveThirdFloor.Add(thisDesk.deskIndex);
							}
						}
					}
				}


				// canMove is false only when all four lists are empty, which the AI and the tap
				// handler use to pick another builder.
				if (AIMoveToDesk.Count + AIMoveFirstFloor.Count + AIMoveSecondFloor.Count + AIMoveThirdFloor.Count == 0)
				{
					thePlayer.canMove = false;
				}
				else
				{
					thePlayer.canMove = true;
				}
			}

		}

		/// <summary>
		/// 放置选手到选的位置上
		/// </summary>
		private void putRoleToDesk(GameObject thePlayer, DeskControl theDeskControl, Action finishCallBack)
		{
			// Moves a builder onto a square: the old square is freed right away, while the new
			// square is only marked occupied when the walk ends.
			var thisPlayer = thePlayer.GetComponent<PlayerControl>();
			var deskControl = theDeskControl.GetComponent<DeskControl>();
			var trans = desk[deskControl.deskIndex].transform;


			// The freed square is kept in errorIndex so a refused setup can free it again.
			if (thisPlayer.playerChooseIndex >= 0)
			{
				desk[thisPlayer.playerChooseIndex].GetComponent<DeskControl>().hasRole = false;
				desk[thisPlayer.playerChooseIndex].GetComponent<DeskControl>().bean.userid = -1;
				errorIndex = thisPlayer.playerChooseIndex;
			}

			// A short walk animation is played for 0.4 s: builders 0 and 2 use the "boyState"
			// parameter, builders 1, 3 and 4 use "girlState".
			if (thisPlayer.playerIndex == 0 || thisPlayer.playerIndex == 2)
			{
				thisPlayer.animator.SetInteger("boyState", 1);
				DOTween.Sequence().AppendInterval(.4f)
					.onComplete = () => thisPlayer.animator.SetInteger("boyState", 0);
			}

			if (thisPlayer.playerIndex == 1 || thisPlayer.playerIndex == 3 || thisPlayer.playerIndex == 4)
			{
				thisPlayer.animator.SetInteger("girlState", 1);
				DOTween.Sequence().AppendInterval(.4f)
					.onComplete = () => thisPlayer.animator.SetInteger("girlState", 0);
			}

			// The builder's square is updated before the walk, so lookups by square find it while
			// it is still moving.
			thisPlayer.playerChooseIndex = deskControl.deskIndex;
			// The target must be unoccupied and at level 0 to 3; otherwise no tween starts and
			// finishCallBack is never called.
			if (deskControl.bean.floor == 0 && !deskControl.hasRole)
			{
				thisPlayer.transform.DOMove(new Vector3(trans.position.x,trans.position.y+.1f,trans.position.z), 0.6f)
					.onComplete = () =>
				{
					audioPlayer.playSound(audioPlayer.sounds[10]);
					// Occupancy, builder state and owner are recorded only when a callback is
					// given; in single mode the new square's neighbours are highlighted for the
					// build.
					if (finishCallBack != null)
					{
						deskControl.hasRole = true;
						thisPlayer.state = PlayerState.onDesk;
						deskControl.bean.userid = thisPlayer.bean.userid;

						cancelAllDeskHighLight();
						if (GameSettingControl.Instance().mode == GameMode.Single)
						{
							handleDeskHighLight(thisPlayer.playerChooseIndex);
						}

						finishCallBack();
					}
				};
			}
			else if (deskControl.bean.floor == 1 && !deskControl.hasRole)
			{
				thisPlayer.transform.DOMove(new Vector3(trans.position.x,trans.position.y+1.0f,trans.position.z), 0.6f).onComplete =
					() =>
					{
						audioPlayer.playSound(audioPlayer.sounds[10]);
						if (finishCallBack != null)
						{
							deskControl.hasRole = true;
							thisPlayer.state = PlayerState.onFirstFloor;
							deskControl.bean.userid = thisPlayer.bean.userid;
							cancelAllDeskHighLight();
							if (GameSettingControl.Instance().mode == GameMode.Single)
							{
								handleDeskHighLight(thisPlayer.playerChooseIndex);
							}


							finishCallBack();
						}
					};
			}
			else if (deskControl.bean.floor == 2 && !deskControl.hasRole)
			{
				thisPlayer.transform.DOMove(new Vector3(trans.position.x,trans.position.y+1.8f
					,trans.position.z), 0.6f).onComplete = () =>
				{
					audioPlayer.playSound(audioPlayer.sounds[10]);
					if (finishCallBack != null)
					{
						deskControl.hasRole = true;
						thisPlayer.state = PlayerState.onSecondFloor;
						deskControl.bean.userid = thisPlayer.bean.userid;

						cancelAllDeskHighLight();
						if (GameSettingControl.Instance().mode == GameMode.Single)
						{
							handleDeskHighLight(thisPlayer.playerChooseIndex);
						}

						finishCallBack();
					}
				};
			}
			else if (deskControl.bean.floor == 3 && !deskControl.hasRole)
			{
				// Reaching level 3 is a win in single mode, so the result screen opens before the
				// callback runs.
				thisPlayer.transform.DOMove(new Vector3(trans.position.x,trans.position.y+2.5f
					,trans.position.z), 0.6f).onComplete =
					() =>
					{
						if (finishCallBack != null)
						{
							deskControl.hasRole = true;
							thisPlayer.state = PlayerState.onThirdFloor;
							deskControl.bean.userid = thisPlayer.bean.userid;

							cancelAllDeskHighLight();
							//判断如果触及（建满）顶层则游戏结束
							if (GameSettingControl.Instance().mode == GameMode.Single)
							{
								showGameResult(null);
							}

							finishCallBack();
						}
					};
			}


		}

		/// <summary>
		/// 单机游戏判断是否可以摆放小人
		/// </summary>
		private bool JudgePutRole(GameObject thePlayer, DeskControl theDeskControl)
		{
			var playerControl = thePlayer.GetComponent<PlayerControl>();
			var deskControl = theDeskControl.GetComponent<DeskControl>();
			// Rejects a target that is not highlighted, is occupied or capped, or is too high:
			// from the ground, levels 2 and 3; from level 1, level 3.
			if (!deskControl.canPut)
				return false;
			if (playerControl == null)
				return false;
			if (deskControl.hasRole)
				return false;
			if (deskControl.bean.iscap)
				return false;
			//没有平台时建筑者不能移到2，3层；
			if (playerControl.state == PlayerState.onDesk && deskControl.bean.floor == 2)
				return false;
			if (playerControl.state == PlayerState.onDesk && deskControl.bean.floor == 3)
				return false;
			//有平台之后建造者不能移到3层
			if (playerControl.state == PlayerState.onFirstFloor && deskControl.bean.floor == 3)
				return false;
			return true;
		}

		/// <summary>
		/// 摆放建筑
		/// </summary>
		/// <returns></returns>
		//idle,在移动之后
		private void putBuildToDesk(DeskControl theDeskControl, Action finishCallBack)
		{
			// Adds the next piece on a square: level n gives a block in child n, and level 3 gives
			// a cap.
			var deskControl = theDeskControl.GetComponent<DeskControl>();
			var trans = desk[deskControl.deskIndex].transform;
			// The square's level is raised only when the 0.5 s growth finishes and a callback is
			// given, just before the callback runs.
			if (deskControl.bean.floor == 0)
			{
				var floor = Instantiate(Prefab_firstFloors);
				var buildingControl = floor.GetComponent<BuildingControl>();
				buildingControl.deskControl = deskControl;
				buildingControl.clickCallback = this.clickDeskCallback;
				floor.transform.SetParent(trans.GetChild(0).transform, false);
				floor.transform.position = trans.GetChild(0).transform.position;
				floor.transform.localScale = Vector3.zero;
			    audioPlayer.playSound(audioPlayer.sounds[17]);
				floor.transform.DOScale(new Vector3(0.9f, 5f, 0.9f), 0.5f).onComplete = () =>
				{
					// Single mode also adds the block to its list so JudgePutBuild can count
					// pieces.
					if (finishCallBack != null)
					{
						deskControl.bean.floor = 1;
						cancelAllDeskHighLight();
						if (GameSettingControl.Instance().mode == GameMode.Single) //AI模式
						{
							this.firstFloors.Add(floor);
						}

						finishCallBack();
					}
				};
			}
			else if (deskControl.bean.floor == 1)
			{
				var floor = Instantiate(Prefab_secondFloors);
				var buildingControl = floor.GetComponent<BuildingControl>();
				buildingControl.deskControl = deskControl;
				buildingControl.clickCallback = this.clickDeskCallback;
				floor.transform.SetParent(trans.GetChild(1).transform, false);
				floor.transform.position = trans.GetChild(1).transform.position;
				floor.transform.localScale = Vector3.zero;
			    audioPlayer.playSound(audioPlayer.sounds[18]);
				floor.transform.DOScale(new Vector3(0.8f, 5f, 0.8f), 0.5f).onComplete = () =>
				{
					if (finishCallBack != null)
					{
						deskControl.bean.floor = 2;
						cancelAllDeskHighLight();
						if (GameSettingControl.Instance().mode == GameMode.Single) //AI模式
						{
							this.secondFloors.Add(floor);
						}

						finishCallBack();
					}
				};
			}
			else if (deskControl.bean.floor == 2)
			{
				var floor = Instantiate(Prefab_thirdFloors);
				var buildingControl = floor.GetComponent<BuildingControl>();
				buildingControl.deskControl = deskControl;
				buildingControl.clickCallback = this.clickDeskCallback;
				floor.transform.SetParent(trans.GetChild(2).transform, false);
				floor.transform.position = trans.GetChild(2).transform.position;
				floor.transform.localScale = Vector3.zero;
			    audioPlayer.playSound(audioPlayer.sounds[19]);
				floor.transform.DOScale(new Vector3(0.7f, 5f, 0.7f), 0.5f).onComplete = () =>
				{
					if (finishCallBack != null)
					{
						deskControl.bean.floor = 3;
						cancelAllDeskHighLight();
						if (GameSettingControl.Instance().mode == GameMode.Single) //AI模式
						{
							this.thirdFloors.Add(floor);
						}

						finishCallBack();
					}
				};
			}
			else if (deskControl.bean.floor == 3)
			{
				// A cap on level 3 sets iscap instead of raising the level.
				var floor = Instantiate(Prefab_housetops);
				floor.transform.SetParent(trans.GetChild(3).transform, false);
				floor.transform.position = trans.GetChild(3).transform.position;
				floor.transform.localScale = Vector3.zero;
			    audioPlayer.playSound(audioPlayer.sounds[11]);
				floor.transform.DOScale(new Vector3(0.6f, 5f, 0.6f), 0.5f).onComplete = () =>
				{
					if (finishCallBack != null)
					{
						deskControl.bean.iscap = true;
						cancelAllDeskHighLight();
						if (GameSettingControl.Instance().mode == GameMode.Single) //AI模式
						{
							this.housetops.Add(floor);
						}

						finishCallBack();
					}
				};
			}
		}

		/// <summary>
		/// 单人模式判断是否建造
		/// </summary>
		private bool JudgePutBuild(GameObject thePlayer, DeskControl theDeskControl)
		{
			var playerControl = thePlayer.GetComponent<PlayerControl>();
			var deskControl = theDeskControl.GetComponent<DeskControl>();
			if (!deskControl.canPut)
				return false;
			if (playerControl == null)
				return false;
			if (deskControl.hasRole)
				return false;
			// Rejects occupied or capped squares and, in single mode, builds once any block list
			// is over its limit: more than 22 first-floor blocks, 18 second, 14 third or 14 caps.
			if (deskControl.bean.iscap)
				return false;
			//层数判断
			if (firstFloors.Count > 22 || secondFloors.Count > 18 || thirdFloors.Count > 14 || housetops.Count > 14)
				return false;

			return true;
		}

		/// <summary>
		/// 游戏结算
		/// </summary>
		private void showGameResult(GameOverData resultBean)
		{
            // Hides the in-game controls and clears highlights before filling the result panel.
            gameHint.SetActive(false);
            btn_giveUp.SetActive(false);
		    cardGroup.SetActive(false);
            if (GameSettingControl.Instance().mode == GameMode.History)
			{
				this.cardGroup.SetActive(false);
			}
			// Over stops all hint prompts and, through Update, all local desk input.
			state = GameState.Over;
			//highLight
			cancelAllDeskHighLight();
			panel_gameOver.SetActive(true);
			var theStanding = myStanding.GetComponent<Text>();
			var theExp = myExperience.GetComponent<Text>();
			var theGolds = myGolds.GetComponent<Text>();
			var theCostTime = gamecoastTime.GetComponent<Text>();
			var timeString = "";
			if (GameSettingControl.Instance().mode == GameMode.Single)
			{
				// Single mode reports the elapsed time, leaving out zero parts: 75 s becomes
				// "1分钟15秒".
				var time = DateTime.Now - dateStart;
				if (time.Hours > 0) timeString += time.Hours + "小时";
				if (time.Minutes > 0) timeString += time.Minutes + "分钟";
				if (time.Seconds > 0) timeString += time.Seconds + "秒";
				//单人模式下，当对应回合玩家无法行动时，电脑获胜（此时机器人行动回合数比玩家多一回合）
				if (turnSeat == meSeat)
				{
					// The human wins exactly when turnSeat equals meSeat at the end; every call
					// that should favour the human sets it that way first.
					panel_gameOver.transform.GetChild(1).GetComponent<Text>().text = "你赢了";
				}
				else
				{
					panel_gameOver.transform.GetChild(1).GetComponent<Text>().text = "电脑赢了";
				}

				theExp.text = "经验+0";
				theGolds.text = "金币+0";
				theStanding.text = "战力+0";
				theCostTime.text = timeString;
			}
			else if (GameSettingControl.Instance().mode == GameMode.Online ||
			         GameSettingControl.Instance().mode == GameMode.AI ||
			         GameSettingControl.Instance().mode == GameMode.History)
			{
				// Online and replay games read the duration in seconds from the server: 3725 s
				// gives 1 hour, then 125 s gives 2 minutes, leaving 5 seconds.
				var time = resultBean.gamecosttime;
				var hours = time / 3600;
				if (hours > 0)
				{
					timeString += hours + "小时";
					time = time % 3600;
				}

				var mins = time / 60;
				if (mins > 0)
				{
					timeString += mins + "分钟";
					time = time % 60;
				}

				var sec = time;
				if (sec > 0)
				{
					timeString += sec + "秒";
				}

				// The round count from the server is added to the duration text.
				theCostTime.text = "本局游戏历时" + timeString + resultBean.countor + "轮次";

				var firstNickName = this.firstPlayerNickName.GetComponent<Text>();
				var secondNickName = this.secondPlayerNickName.GetComponent<Text>();
				// The local player's row fills experience, gold and standings, with "+" in front
				// of a standings change of zero or more.
				foreach (var result in resultBean.playerlist)
				{
					
					if (result.userid == NetManager.Instance().userData.userid)
					{
					theExp.text = result.exp.ToString();
					theGolds.text = result.gold.ToString();
						if (result.standings >= 0)
					{
						theStanding.text = "+" + result.standings;
					}
					else
					{
						theStanding.text = result.standings.ToString();
					}
					}

					// sortnum 0 fills the first slot and sortnum 1 the second; the skin is taken
					// from firstPlayerUseId's url when the ids match, otherwise from the second
					// player's.
					if (result.sortnum == 0)
					{
						firstNickName.text = result.nickname;
						var firstPlayerSkin = this.firstPlayerSkin.gameObject;
						var asyncImage = firstPlayerSkin.GetComponent<AsyncImageDownload>();
						if (result.userid == firstPlayerUseId)
						{
							asyncImage
								.SetAsyncImage(this.firstPlayerSkinUrl, firstPlayerSkin.GetComponent<Image>());
						}
						else
						{
							asyncImage
								.SetAsyncImage(this.secondPlayerSkinUrl, firstPlayerSkin.GetComponent<Image>());
						}
						
					}

					if (result.sortnum == 1)
					{
						secondNickName.text = result.nickname;
						var secondPlayerSkin = this.secondPlayerSkin.gameObject;
						var asyncImage1 = secondPlayerSkin.GetComponent<AsyncImageDownload>();
						if (result.userid == firstPlayerUseId)
						{
							asyncImage1
								.SetAsyncImage(this.firstPlayerSkinUrl, secondPlayerSkin.GetComponent<Image>());
						}
						else
						{
							asyncImage1
								.SetAsyncImage(this.secondPlayerSkinUrl, secondPlayerSkin.GetComponent<Image>());
						}

					}
				}
			}

		}

		/// <summary>
		/// 点击退出游戏回调
		/// </summary>
		public void exitGame()
		{
			// Stops the timer and restores the system sleep setting (-2).
			timeCount = 0;
			Screen.sleepTimeout = -2;
			if (GameSettingControl.Instance().mode == GameMode.Online ||
			    GameSettingControl.Instance().mode == GameMode.AI)
			{
				// A watcher (meSeat -1) leaves the room explicitly before the game screen closes.
				if (meSeat == -1)
				{
					NetManager.Instance().RequestLeaveRoom();
				}

				CommonFunc.FinishGame();
			}
			else
			{
				SceneManager.LoadScene("Hall");
			}
			// The game runs in landscape, so portrait is set back on the way out.
			SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
		}

		/// <summary>
		/// 点击继续按钮
		/// </summary>
		public void Btn_click_continueGame()
		{
		    audioPlayer.playSound(audioPlayer.sounds[3]);

			// Replays do nothing here; single mode restarts on the same scene after resetting data
			// and builder spots, while online and AI exit.
			if (GameSettingControl.Instance().mode != GameMode.History)
			{
				ResetData();
				ResetScene();
				if (GameSettingControl.Instance().mode == GameMode.Single)
				{
					StartSingleGame();
				}
				else if (GameSettingControl.Instance().mode == GameMode.Online ||
				         GameSettingControl.Instance().mode == GameMode.AI)
				{
					exitGame();
				    audioPlayer.playSound(audioPlayer.sounds[2]);

				}
			}
		}

		/// <summary>
		/// 点击退出按钮
		/// </summary>
		public void Btn_click_exitGame()
		{
		    audioPlayer.playSound(audioPlayer.sounds[3]);

			if (GameSettingControl.Instance().mode != GameMode.History)
			{
				exitGame();
			}
		}

		/// <summary>
		/// 点击开启麦克风
		/// </summary>
		public void btn_begSpeak_click()
		{
			// Only Online mode, and only seated players, can switch the mic; SwitchMic returns the
			// new state, which sets the icon.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
		    audioPlayer.playSound(audioPlayer.sounds[3]);


			if (GameSettingControl.Instance().mode != GameMode.Online)
				return;

			if(!isInGame)
			{
				ShowToast("你在旁观，不能发言");
				return;
			}
			if (GVoiceController.Instance().SwitchMic())
			{
				btn_speak.GetComponent<Image>().sprite = sprite_micOn;
			}
			else
			{
				btn_speak.GetComponent<Image>().sprite = sprite_micOff;
			}
		}

		/// <summary>
		/// 点击开启声音
		/// </summary>
		public void btn_listen_click()
		{
		if (GameSettingControl.Instance().mode == GameMode.History)
		{
			return;
		}
		    audioPlayer.playSound(audioPlayer.sounds[3]);

			// SwitchSpeaker returns the new speaker state, which picks the icon.
			if (GVoiceController.Instance().SwitchSpeaker())
			{
				btn_listen.GetComponent<Image>().sprite = sprite_voiceOn;
			}
			else
			{
				btn_listen.GetComponent<Image>().sprite = sprite_voiceOff;
			}
		}

		/// <summary>
		/// 点击分享游戏结果
		/// </summary>
		public void Btn_shareGameResult()
		{
			// Replays are excluded, then the share call goes through the GlobalListener object in
			// the scene.
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
		    audioPlayer.playSound(audioPlayer.sounds[3]);


			//回放模式不需要分享游戏结果
			if (GameSettingControl.Instance().mode != GameMode.History)
				GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_ShareScore();
		}
		
		/// <summary>
		/// 设置礼物回调
		/// </summary>
		public void click_firstPlayer()
		{
		    audioPlayer.playSound(audioPlayer.sounds[3]);

			// Gifts are offered only in Online mode and only when the panel has a non-zero user
			// id.
			if (this.firstPlayerUseId != 0)
			{
				if (GameSettingControl.Instance().mode != GameMode.Online)
					return;
				CommonFunc.ShowGiftDlg("Root/UILayer/Canvas", this.firstPlayerUseId);
			}
		}

		/// <summary>
		/// 设置礼物回调
		/// </summary>
		public void click_secondPlayer()
		{
			audioPlayer.playSound(audioPlayer.sounds[3]);

			// Same rule for the second panel's user.
			if (this.secondPlayerUseId != 0)
			{
				if (GameSettingControl.Instance().mode != GameMode.Online)
					return;
				CommonFunc.ShowGiftDlg("Root/UILayer/Canvas", this.secondPlayerUseId);
			}
		}
		
		/// <summary>
		/// 根据userId查找人物位置
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		private Transform GetAimPisitionFromUserId(int userId)
		{
			// Needs both ids above -1; the matching id gives panel 0, and any other id, including
			// an unknown one, gives panel 1.
			if (firstPlayerUseId > -1 && secondPlayerUseId > -1)
			{
				if (firstPlayerUseId == userId)
					return playerInfos[0].transform;
				else
					return playerInfos[1].transform;
			}
			else
				return null;
		}

		/// <summary>
		/// 接受服务器下发的赠送礼物
		/// </summary>
		/// <param name="receiveGiftData"></param>
		public void PlaySendGift(ReceiveGiftData receiveGiftData)
		{
			// The gift animation runs only if the gift dialog exists at that scene path and the
			// target resolves to a panel.
			GameObject dialog = GameObject.Find("Root/UILayer/Canvas/ImageGift");
			if (dialog != null)
			{
				GiftDlg giftDialog = dialog.GetComponent<GiftDlg>();
				Transform aimPosition = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
				if (aimPosition != null)
				{
					giftDialog.StartCatanSendGiftAnim(aimPosition.position, receiveGiftData.giftid);
				}
			}
		}

		/// <summary>
		/// 游戏内赠送礼物回调
		/// </summary>
		/// <param name="receiveGiftData"></param>
		public void PlaySantoriniGiftAnim(ReceiveGiftData receiveGiftData)
		{
			// A gift between two known panels flies from sender to target.
			Transform userTransform = GetAimPisitionFromUserId(receiveGiftData.userid);
			Transform targetTransform = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
			if (userTransform != null && targetTransform != null)
			{
				GiftAnimUtil.Instance().PlayReceiveGiftAnim(userTransform.position, targetTransform.position,
					receiveGiftData.giftid);
			}

			if (userTransform == null && targetTransform != null)
			{
				GiftAnimUtil.Instance().PlayReceiveGiftAnim(watcherPoint.transform.position, targetTransform.position,
					receiveGiftData.giftid);
			}
		}

		public void OnClick_Chat()
		{
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}

			// Opens the chat dialog under the parent path that CommonFunc gives for this scene.
			CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
		}
		
		/// <summary>
		/// 点击认输按钮
		/// </summary>
		public void OnClick_giveUp()
		{
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
			// Giving up sends only the user id; the result arrives later as server messages.
			var dictionary = new Dictionary<string, object>();

			dictionary.Add("userid", NetManager.Instance().userData.userid);
			sendMessage(ReceiveMessageType.MessageType_USER_GIVE_UP, dictionary);
		}
		
		/// <summary>
		/// 点击战力兵牌
		/// </summary>
		public void Btn_ZSJL_Click()
		{
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
			// Uses the standings change from GAME_OVER; the win button is disabled once the dialog
			// reports success.
			CommonFunc.OnClickDiamond(addStanding, () =>
			{
				btn_win.GetComponent<Button>().interactable = false;
			});
		}

		/// <summary>
		/// 点击战力保护
		/// </summary>
		public void Btn_ZLBH_Click()
		{
			if (GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
			// Same as above for the protection dialog, disabling the lose button.
			CommonFunc.OnClickProtected(addStanding, () =>
			{
				btn_lose.GetComponent<Button>().interactable = false;
			});
		}

		private string numListToString(List<int> list)
		{
			// Joins numbers with a trailing space: [1, 2] gives "1 2 ".
			string numbers = "";
			foreach (var item in list)
			{
				numbers = numbers + item.ToString() + " ";
			}

			return numbers;
		}

		private string mapToString(Dictionary<string, List<int>> dic)
		{
			// One line per key, as "key:values": {"3": [1, 2]} gives "3:1 2 \n".
			string dicString = "";
			foreach (KeyValuePair<string, List<int>> item in dic)
			{
				dicString = dicString + item.Key + ":" + numListToString(item.Value) + "\n";
			}

			return dicString;
		}
	}
}
