/*
 * Runs the client side of a round-based card game scene. Network or robot callbacks named OnRecv*
 * update the shared table data and per-player data, then drive the panels and animation objects.
 * Many animations call back into this class when they end, and those callbacks commit the result
 * (a chosen hero, a built card, stolen coins) and open the next step, so data often changes only
 * after an animation finishes. Player data and player panels are index-aligned, with the local
 * player at index 0, and currentUserid names whoever is picking or acting. OnRecvInitGameInfo or
 * OnRecvGameDataSyn must run before the other handlers, because every later lookup searches the
 * arrays they build.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class Cita_Game : MonoBehaviour ,INetRecvMsgCitadelsCallback{
	/// <summary>
	/// Starts at 1 and is raised by OnRecvInitNewRound. A recovery message overwrites it only with
	/// a positive value, and the final count is passed to the game-over dialog.
	/// </summary>
	public int roundNum = 1;	//轮数
	public static int ACTION_TIMEOUT_OFFLINE = 10; // 典型设置为10秒
	/// <summary>
	/// Cached by Instance on the first successful lookup and stays null until a GameObject named
	/// Game exists.
	/// </summary>
	private static Cita_Game instance = null;
	/// <summary>
	/// Static, so every IsRunMode check and SetRunMode call share one value; Start also reads it to
	/// decide whether to start the local robot judge.
	/// </summary>
	public static RunMode runMode = RunMode.Online;
	/// <summary>
	/// Set true only after OnRecvGameDataSyn has rebuilt the scene for the local player. It is
	/// cleared when an online or spectator game is paused, or resumed after it is over.
	/// </summary>
	public static bool gameScenceFine = false; // 游戏界面是否已完成初始化

	//## View coponent ##		
	public Cita_PanelTable panelTable;
	public Cita_PanelImplementActionByHero panelImplementActionByHero;	//角色承担技能
	public Cita_PanelPreviewOrDestroyCard panelPreviewOrDestroyCard;	//预览或销毁牌
	public Cita_PanelPlayerAction panelPlayerAction;			//玩家操作面板
	public Cita_PanelPlayerAcitonHint panelPlayerAcitonHint;	//玩家操作提示
	public Cita_PanelSelectCard panelSelectCard;				//选择牌
	public Cita_PanelSelectCoinOrCardAction panelSelectCoinOrCardAction; //商贾拿金币或牌
	public Cita_UseCardSkillHint panelUseCardSkillHint;
	public Cita_PanelSelectedHero panelSelectedHero;			//展示选择的角色
	public Cita_PanelTop panelTop;								//计时器
	public Cita_PanelVoice panelVoice;							//语音
	/// <summary>
	/// The indices used during setup assume seven panels in scene order. InitPanelPlayerInfo
	/// removes the unused seats, after which panel i displays playerDatas[i].
	/// </summary>
	public List<Cita_PanelPlayer> panelPlayerList;				//玩家界面对象列表
	/// <summary>
	/// Darkened backdrop, toggled together with the clickable state of every player panel by
	/// SetPanelPlayerHight.
	/// </summary>
	public GameObject bgPanelHight;							//背景变黑
	/// <summary>
	/// Origin point for gift animations whose sender has no player panel, such as a spectator.
	/// </summary>
	[SerializeField]
	private Transform watchPosition;                            //围观者位置
	

	//## Data ##
	private bool isFirstSelectHero;	 						 //是否选择角色阶段的第一位玩家
	/// <summary>
	/// Replaced wholesale by init, new-round and recovery messages. The kill and steal targets
	/// stored here decide whether the acting hero skips its turn or loses its coins.
	/// </summary>
	private Cita_TableData tableData;						//牌桌数据
	/// <summary>
	/// Seat-sorted so that the local player sits at index 0. It is null until the first init, and
	/// every lookup helper returns null or -1 in that case.
	/// </summary>
	private Cita_PlayerData[] playerDatas;					//玩家数据
	/// <summary>
	/// Set to -1 after each selection or action completes, so helpers reading it between turns find
	/// no player.
	/// </summary>
	private int currentUserid;								//当前玩家Id号
	/// <summary>
	/// Taken from playerDatas[0] after seat sorting, so it is the local player's id.
	/// </summary>
	private int masterUserid;								//自己的id号


	/// <summary>
	/// Once true, resuming the app no longer requests a game recovery.
	/// </summary>
	private bool isGameOver;	// 游戏是否结束

	public Cita_ResourceRoot resourceRoot;


	/// <summary>
	/// Resolves the singleton lazily by finding the scene object named Game. While no such object
	/// exists it returns null, and it searches again on the next call.
	/// </summary>
	public static Cita_Game Instance(){
		if (instance == null) {
			if (GameObject.Find ("Game") != null) {
				instance = GameObject.Find ("Game").GetComponent <Cita_Game> ();
			}
		}
		return instance;
	}

	/// <summary>
	/// Awake runs before Start, so the card table is loaded before any panel or message needs card
	/// data. runInBackground keeps the player running while the window lacks focus.
	/// </summary>
	void Awake ()
	{
		Application.runInBackground = true;
		isGameOver = false;
		//牌类初始化
		Cita_CardHelper.Instance().InitCards();
	}
		
		
	/**
	 * 暂停 或 正常启动
	 */
	void OnApplicationPause(bool isPause)
	{
		// Only online and spectator games talk to the server. Resuming an unfinished game asks for
		// a recovery, which comes back as OnRecvGameDataSyn; pausing, or resuming after game over,
		// marks the scene as not ready.
		if (IsRunMode(RunMode.Online, RunMode.Watch))
		{
			if (!isPause && !isGameOver)
			{ 
				NetManager.Instance().RecoverGame();

			}
			else
			{
				gameScenceFine = false;
			}
		}
	}

	// Use this for initialization
	void Start (){
		//游戏初始化
		InitGamePanel();

		// Unity's Invoke calls the method by its name string after one second, so renaming
		// PlayGameBgMusic would silently stop the music.
		Invoke("PlayGameBgMusic", 1);

		//游戏语音打开或关闭
		panelVoice.UpdateVoiceStates();

		// Only single mode starts the local robot judge here; the other modes wait for messages
		// from the server.
		if(runMode == RunMode.Single) {
			Cita_RobotGameJudge.Instance().InitGame(4);
		}
	}
	
	void PlayGameBgMusic(){
		Cita_AudioManager.Instance.PlayBackGroundSound();
	}	 	
	
	
	/**
	 *	游戏面板初始化
	 *
	 */
	private void InitGamePanel(){
		// Returns the panels to an idle state: no action buttons, no countdown, no highlighted or
		// clickable player panels, and a fresh table view. Recovery calls it again before
		// rebuilding the state.
		panelPlayerAction.Dismiss();
		panelTop.StopCountDown();
		SetPanelPlayerHight(false, Cita_ClickPanelType.None);
		panelTable.InitView ();
	}
	
	/**
	 *	服务器请求 初始化游戏信息
	 *
	 */
	public void OnRecvInitGameInfo(List<Cita_PlayerData> playerList,Cita_TableData tableData){
		// A null or empty list returns before tableData is stored, so the previous table stays in
		// place.
		if (playerList == null || playerList.Count <= 0) {return;};
		this.tableData = tableData;

		//更新玩家界面数据
		InitPanelPlayerInfo (playerList);
		// Makes the next OnRecvSelectHeroRoleStart give the crown to whoever picks first.
		isFirstSelectHero = true;

		//播放 发牌动画
		new Cita_AnimHandoutCards (this, playerDatas, OnAnimHandoutCardsFinish).Play ();
		roundNum = 1;
		CommonFunc.ShowMessage ("第" + roundNum + "轮", 0);
	}

	/**
	 * 初始化小界面玩家信息
	 */
	private void InitPanelPlayerInfo(List<Cita_PlayerData> playerList){
		if (playerList == null || playerList.Count <= 0) {return;};

		//界面根据玩家数量移除空位显示,提升界面的显示位置
		if (playerList.Count < panelPlayerList.Count) {
			// Removes the seat panels a smaller table does not use, always in descending index
			// order so that no RemoveAt shifts an index still to be removed. With 4 players,
			// panels 0, 2, 3 and 5 remain, and MoveDownPanelPlayer lowers new indices 1 and 3,
			// which were indices 2 and 5. Counts the switch does not name (such as 3 or 7) keep
			// all seven panels, and the loop below hides the extras. Because the list shrinks, a
			// later call with the same count skips this block.
			switch (playerList.Count) {
				case 2://两位玩家
					panelPlayerList [6].Dismiss ();
					panelPlayerList [5].Dismiss ();
					panelPlayerList [4].Dismiss ();
					panelPlayerList [2].Dismiss ();
					panelPlayerList [1].Dismiss ();
					panelPlayerList.RemoveAt (6);
					panelPlayerList.RemoveAt (5);
					panelPlayerList.RemoveAt (4);
					panelPlayerList.RemoveAt (2);
					panelPlayerList.RemoveAt (1);
				break;
				case 4:
					panelPlayerList [6].Dismiss ();
					panelPlayerList [4].Dismiss ();
					panelPlayerList [1].Dismiss ();
					panelPlayerList.RemoveAt (6);
					panelPlayerList.RemoveAt (4);
					panelPlayerList.RemoveAt (1);
					MoveDownPanelPlayer (1);
					MoveDownPanelPlayer (3);
				break;
				case 5:
					panelPlayerList [6].Dismiss ();
					panelPlayerList [1].Dismiss ();
					panelPlayerList.RemoveAt (6);
					panelPlayerList.RemoveAt (1);
					MoveDownPanelPlayer (1);
					MoveDownPanelPlayer (4);
					break;
				case 6:
					panelPlayerList [4].Dismiss ();
					panelPlayerList.RemoveAt (4);
					break;
				default:
					break;
			}
		}

		//真实玩家数据
		foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList) {
			// Copies profile fields from room membership onto the matching player data. Skins are
			// copied only when the member has some, so an empty list keeps the player's existing
			// skins, and players with no room entry keep all of their own fields.
			foreach (Cita_PlayerData playerData in playerList) {
				if (playerData.userid == roomMemberData.userid) {
					if (roomMemberData.skinUrlList.Count > 0) {
						playerData.skinUrlList = new List<string>(roomMemberData.skinUrlList);
					}
					playerData.nickName = roomMemberData.nickName;
					playerData.seatNum = roomMemberData.seatNum;
					playerData.iconUrl = roomMemberData.iconUrl;
					playerData.isvip = roomMemberData.isvip;
					break;
				}
			}
		}

		// Sorting puts the local player first, which is why the master id comes from index 0.
		playerDatas = SortPlayersBySelfSeatnum(playerList);
		if (playerDatas != null && playerDatas.Length > 0) {
			SetMasterUserid (playerDatas [0].userid);
		}


		Debug.Log ("初始化 玩家界面信息！！！");

		// Binds panel i to playerDatas[i], then refreshes and shows it. Panels beyond the player
		// count are hidden.
		for (int i = 0; i < panelPlayerList.Count; i++) {
			if (i < playerDatas.Length) {
				panelPlayerList [i].Init (playerDatas [i]);
				panelPlayerList [i].UpdateHeroRole ();
				panelPlayerList [i].Show ();
			} else {
				panelPlayerList [i].Dismiss ();
			}
		}
	}

	//玩家界面下降显示
	private void MoveDownPanelPlayer(int index){
		// Lowers a panel by 100 units of anchored position so the remaining seats sit lower on
		// screen.
		if(index<0 || index<panelPlayerList.Count){
			RectTransform playerRectTranform = panelPlayerList [index].GetComponent <RectTransform> ();
			playerRectTranform.anchoredPosition = new Vector2 (playerRectTranform.anchoredPosition.x, playerRectTranform.anchoredPosition.y - 100);
		}
	}

	/**
	 *	服务器请求 游戏初始化新的回合
	 *
	 */
	public void OnRecvInitNewRound(Cita_TableData tableData){
		// Set before the null check, so the crown still moves on the next selection even when no
		// table arrives.
		isFirstSelectHero = true;

		if(tableData == null){return;};

		//重置牌桌数据
		this.tableData.InitTableData();
		this.tableData = tableData;;

		//重置界面牌桌数据
		panelTable.ResetTableHero();
		panelTable.InitView();
		DismissPanelDialog ();
		panelTop.StopCountDown ();

		//取消界面变黑，隐藏选中的标志
		SetPanelPlayerHight (false, Cita_ClickPanelType.None);

		//重置玩家数据
		for (int i=0; i < playerDatas.Length; i ++) {
			playerDatas [i].ResetHeroInfo (0,false);
			panelPlayerList [i].UpdatePlayerInfo ();
			panelPlayerList [i].UpdateHeroRole ();
		}
		// Counts the new round and replays the hero placement animation before announcing the
		// round number.
		roundNum++;
		panelSelectedHero.PlayAnimPlaceHero();
		CommonFunc.ShowMessage ("第" + roundNum + "轮", 0);
	}
	
	/**
	 *	服务器请求 开始选择角色
	 *
	 */
	public void OnRecvSelectHeroRoleStart(int userid, int timeout, bool isLast){
		// Recorded so that the action flags and the other helpers know who is picking.
		currentUserid = userid;                                          
		
		//倒计时
		panelTop.StartCountDown(timeout);

		//玩家提示
		if (userid == masterUserid) {
			Cita_AudioManager.Instance.PlaySoundGameCommon("music_selecthero_start_self");
		} else {
			Cita_AudioManager.Instance.PlaySoundGameCommon("music_selecthero_start");
		}

		//根据isFirstSelectHero 设置皇冠
		if (isFirstSelectHero) {
			UpdatePlayerCrownFlagByUserid(userid);
			isFirstSelectHero = false;
		}

		//更新行动标志
		UpdatPanelPlayerActionFlag ();

		//显示选择的角色
		panelSelectedHero.ShowPlayerSelectedHero(isLast, userid);
		// A panel count of 7 means no seats were removed at setup. In that layout the last pick
		// hides the abandoned heroes, and UpdateAbandonHero rebuilds that list from scratch.
		if (panelPlayerList.Count == 7 & isLast) {
			panelTable.HideAbandonHero();
		}
	}
	
	/**
	 *	服务器请求 更新选择角色
	 *
	 */
	public void OnRecvSelectHeroRoleComplete(int userid, int heroid, bool isLast){
		//取消倒计时
		panelTop.StopCountDown();

		//关闭提示窗
		panelPlayerAcitonHint.Dismiss();

		// The hero joins selectedHeroRoles before the animation starts, so the abandon check at
		// the end of picking already excludes it.
		currentUserid = -1;
		tableData.selectedHeroRoles.Add(heroid);

		//播放角色移动动画
		Vector3 playerOriginPoint = GetPanelPlayerByUserid(userid).imageHero.transform.position;
		Vector3 playerTargetPoint = panelSelectedHero.GetSelectedHeroPosition(userid, heroid);
		new Cita_AnimSelectedHero(this, userid, heroid, isLast, playerTargetPoint, playerOriginPoint, PlayAnimSelectedHeroFinished).Play();


	}

	/**
	 *	更新弃用角色
	 *
	 */
	private void UpdateAbandonHero(){
		// In the seven-panel layout the hidden list is rebuilt from scratch; otherwise new ids are
		// appended to it. Every hero in heroRoles that nobody selected becomes abandoned: for
		// example, 8 roles with 6 picked leaves 2. Each flies into the next invisible abandon
		// image, and once none is left the table is refreshed without animation.
		if (panelPlayerList.Count == 7) {
			tableData.hideHeroRoles.Clear ();
		}
		foreach(int heroid in tableData.heroRoles){
			if (!tableData.selectedHeroRoles.Contains (heroid)) {
				tableData.hideHeroRoles.Add (heroid);
				//放到弃用角色，播放动画
				if (panelTable.GetUnVisbleAbandonHeroImage () != null) {
					Vector3 originPoint = panelSelectedHero.GetSelectedHeroPosition (-1, heroid);//竖着排列的角色目标位置
					Vector3 targetPoint = panelTable.GetUnVisbleAbandonHeroImage ().transform.position;
					new Cita_AnimAbandonHero (this, 0, originPoint, targetPoint, panelTable.GetUnVisbleAbandonHeroImage ()).Play ();
				} else {
					panelTable.UpdateAbandonHero ();
				}
			}
		}
	}
	
	//动画：选择角色结束
	private void PlayAnimSelectedHeroFinished (int userid, int heroid, bool islast){
		// Commits the hero to the player only now that the move animation has finished. The last
		// pick then moves every unchosen hero to the abandon area.
		GetPlayerDataByUserid (userid).ResetHeroInfo (heroid, false);
		GetPanelPlayerByUserid (userid).UpdateHeroRole ();
		if (islast) { //最后一个
			UpdateAbandonHero ();//弃用角色显示
		}
	}
	
	/**
	 *	服务器请求 角色开始执行动作
	 *
	 */
	public void OnRecvPlayerActionStart(int heroid, int timeout){
		DismissPanelDialog ();

		Cita_AudioManager.Instance.PlaySoundHeroAciton(heroid);

		//倒计时
		panelTop.StartCountDown(timeout);

		//获取角色执行动作的玩家
		currentUserid = GetPlayerUseridByHeroid(heroid);

		UpdatPanelPlayerActionFlag ();
		
		//角色执行动作动画
		panelTable.PlayAnimTableHero(heroid, PlayAnimTableHeroFinished);
	}

	/**
	 * 更新界面之前展示玩家角色执行动作的相关信息
	 *
	 */
	private void UpdataPlayerInfoBeforeAction(){
		// Hero 6 gains one coin and hero 4 takes the crown, both shown by animation before the
		// action panel opens. The hand count is refreshed afterwards for every hero.
		Cita_PlayerData playerData = GetPlayerDataByUserid (currentUserid);
		if (playerData == null) {
			return;
		}
		if (playerData.heroid == 6) { //商贾
			new Cita_AnimCoinGain (this, currentUserid, 1, null).Play (); //获得一个金币
		} else if (playerData.heroid == 4) { //天子
			new Cita_AnimCrown (this, currentUserid, null).Play ();
		}

		//刷新界面上手牌数量
		GetPanelPlayerByUserid (currentUserid).UpdatePlayerInfo ();
	}

	//动画回调：当前角色执行动作动画结束
	private void PlayAnimTableHeroFinished(int currentHeroId){
		Debug.Log ("执行动作玩家ID currentUserid = " + currentUserid);
		Cita_PlayerData playerData = GetPlayerDataByUserid(currentUserid);
		if(playerData == null){return;}
		// A killed hero stops here: it is never revealed and gets no action UI.
		if (playerData.heroid == tableData.killheroId) {
			return;
		}
		playerData.isHeroAppear = true;
		GetPanelPlayerByUserid(currentUserid).UpdateHeroRole();
		//小偷
		if (playerData.heroid == tableData.stealheroId) {
			panelTable.PlayAnimTableHeroSteal_2(tableData.stealheroId, OnAnimHeroStealFinish2);
		} else {
			PlayerActionStart();
		}
	}
	
	/**
	 *	角色开始执行动作
	 *
	 */
	public void PlayerActionStart(){
		//执行角色动作前，相关玩家数据和界面变化
		UpdataPlayerInfoBeforeAction();

		Cita_PlayerData playerData = GetPlayerDataByUserid(currentUserid);
		// The local actor gets the action panel, which stays hidden in watch mode although skill
		// clicks are still enabled. The buttons follow pickNum: with pickNum 1 the coin-or-card
		// button is on and the stop button off, and with pickNum 0 it is the other way round.
		// Building is allowed only while buildNum is above 0.
		if(currentUserid == masterUserid){
			CommonFunc.ShowMessage(GetPlayerDataByUserid(currentUserid).nickName + " 请执行动作");

			if (IsRunMode (RunMode.Watch)) {
				panelPlayerAction.Dismiss ();
			} else {
				panelPlayerAction.Show ();
			}
			GetPanelPlayerByUserid(currentUserid).SetSkillClickEnable(true);
			panelPlayerAction.SetBtnCoinOrCardClickEnable(playerData.pickNum >= 1	? true : false);
			panelPlayerAction.SetBtnActionStopClickEnable(playerData.pickNum < 1	? true : false);
			panelPlayerAction.SetBtnBuildCardClickEnable(playerData.buildNum	> 0 ? true : false);
			Debug.Log ("######执行动作##### build enable = " + (playerData.buildNum <= 0));
		} else{
			// Remote actors show a hint naming their hero and nickname instead.
			panelPlayerAcitonHint.ShowAction (GetHeroName(GetPlayerDataByUserid(currentUserid).heroid), GetPlayerDataByUserid(currentUserid).nickName, "正在执行动作");
		}
	}
	
	//动画回调：小偷技能动作动画结束2
	public void OnAnimHeroStealFinish2(){
		Cita_PlayerData playerData = GetPlayerDataByUserid(currentUserid);
		// All of the robbed player's coins go to the holder of hero 2. For example, 5 robbed coins
		// and a thief holding 2 leave the thief with 7 and the robbed player with 0. stealheroId
		// is set to -1 so the transfer happens only once, and the action starts whether or not a
		// steal happened.
		if (playerData.heroid == tableData.stealheroId) {
			int targetUserid = GetPlayerUseridByHeroid(2);
			GetPlayerDataByUserid(targetUserid).coin += playerData.coin;
			GetPanelPlayerByUserid(targetUserid).UpdatePlayerInfo();
			playerData.coin = 0;
			GetPanelPlayerByUserid(currentUserid).UpdatePlayerInfo();
			tableData.stealheroId = -1;
		}
		PlayerActionStart();
	}
	
	/**
	 *	清空玩家界面中皇冠
	 *
	 */
	public void ClearAllPlayerCrownFlag(){
		if (panelPlayerList != null && panelPlayerList.Count > 0) {
			foreach(Cita_PanelPlayer panelPlayer in panelPlayerList){
				panelPlayer.UpdateCrown(false);
			}
		}
	}
	
	/**
	 *	根据玩家userid 更新玩家界面中皇冠
	 *
	 */
	public void UpdatePlayerCrownFlagByUserid(int userid){
		// Leaves exactly the panel whose player matches userid crowned; every other panel loses
		// its crown.
		if (panelPlayerList != null && panelPlayerList.Count > 0) {
			foreach (Cita_PanelPlayer panelPlayer in panelPlayerList) {
				if (panelPlayer.playerData.userid == userid) {
					panelPlayer.UpdateCrown (true);
				} else {
					panelPlayer.UpdateCrown (false);
				}
			}
		}
	}
	
	/**
	 *	服务器请求 角色执行动作完成
	 *	玩家可以进行行动的按钮
	 */
	public void OnRecvPlayerActionComplete(int userid, int heroid){
		//取消倒计时
		panelTop.StopCountDown();
		// Resets currentUserid to -1 until the next action start. The acting player's skill clicks
		// are switched off and every panel refreshes its action flag.
		currentUserid = -1;

		panelPlayerAcitonHint.Dismiss();
		DismissPanelDialog ();
		GetPanelPlayerByUserid(userid).SetSkillClickEnable(false);

		//更新行动标志
		UpdatPanelPlayerActionFlag ();
	}
	
	/**
	 * 隐藏页面中弹窗界面
	 */
	private void DismissPanelDialog(){
		// Hides every pop-up panel at once; it is used at round, action and game-over boundaries
		// so that no stale dialog stays open.
		panelImplementActionByHero.Dismiss ();
		panelSelectedHero.Dismiss ();
		panelSelectCard.Dismiss();
		panelPlayerAction.Dismiss ();
		panelPreviewOrDestroyCard.Dismiss ();
		panelSelectCoinOrCardAction.Dismiss ();
		panelUseCardSkillHint.Dismiss ();
	}
	
	/**
	 *	服务器请求 玩家执行动作（拿金币）
	 *
	 */
	public void OnRecvPlayerActionPickCoin(int userid){
		Debug.Log ("玩家选择拿去金币，剩余建造次数 ="+ GetPlayerDataByUserid(userid).buildNum);
		
		//只能拿一次金币
		panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
		if (!IsRunMode (RunMode.Tutorial)) {
			panelPlayerAction.SetBtnActionStopClickEnable(true);
		}
		//动画：金币增加2
		new Cita_AnimCoinGain (this, userid, 2, null).Play ();
	}
	
	/**
	 *	服务器请求 玩家执行动作（拿牌（询问sid））
	 *
	 */
	public void OnRecvPlayerActionPickCardAskfor(int userid, List<int> cards){
		if (cards == null) {return;}
		Cita_PlayerData playerData = GetPlayerDataByUserid(userid);
		// With card 30 built, every offered card goes straight into the hand and the pick buttons
		// close as if the choice were already made.
		if (playerData != null && playerData.buildCards.Contains(30)){//城廓中包含商学院（30），直接拿两张牌放入手牌
			panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
			panelPlayerAction.SetBtnActionStopClickEnable(true);
			//动画：获得一张牌
			new Cita_AnimCardGain (this, userid, cards, null, Cita_AnimCardGain.AnimType.PICK).Play ();
		} else {
			//只有玩家本人才显示界面
			if (masterUserid == userid && IsRunMode(RunMode.Online, RunMode.Single)) {
				//根据返回的摸牌数量，显示选择界面
				panelSelectCard.Show (cards);
			}
		}
	}
	
	/**
	 *	服务器请求 玩家执行动作（拿牌（确认sid））
	 *
	 */
	public void OnRecvPlayerActionPickCardComplete(int userid, int cardid){
		//只能拿一次牌
		panelSelectCard.Dismiss();
		panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
		panelPlayerAction.SetBtnActionStopClickEnable(true);
		//动画：获得一张牌
		List<int> pickCards = new List<int> ();
		pickCards.Add (cardid);
		new Cita_AnimCardGain (this, userid, pickCards, null, Cita_AnimCardGain.AnimType.PICK).Play ();
	}
	
	/**
	 *	服务器请求 玩家执行动作（建造）
	 *
	 */
	public void OnRecvPlayerActionBuildCard(int userid, int cardid){
		//卡牌
		Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
		Cita_PlayerData playerData = GetPlayerDataByUserid(userid);

		//我在数据刷新修改到协议命令中
		switch (cardid) {
		case 22:
			playerData.cardSkill.Add (100.ToString(), false);
			break;
		case 25:
			playerData.cardSkill.Add (101.ToString(), false);
			break;
		}

		// Type-4 cards cost one coin less when card 23 is built. For example, a cost of 5 passes 4
		// to the build animation. OnAnimBuildCardFinish then commits the card.
		if (cardData.type == 4 && playerData.buildCards.Contains(23)) {
			//由服务器发回建造所需费用，减少了贵族时贵族少一个金币
			new Cita_AnimCardBuild (this, userid, cardid, cardData.cost - 1, OnAnimBuildCardFinish).Play ();
		} else {//动画：建造卡牌
			new Cita_AnimCardBuild (this, userid, cardid, cardData.cost, OnAnimBuildCardFinish).Play ();
		}

	}

	/**
	 *	服务器请求 玩家执行动作（使用技能）
	 */
	public void OnRecvPlayerActionUseSkill(int userid, Cita_SkillData skillData, Cita_SkillResult skillResult){
		if (skillData == null) {return;};
		Cita_PlayerData playerData = GetPlayerDataByUserid(userid);
		Cita_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
		if(playerData == null || panelPlayer == null){return;}

		//播放技能音效
		Cita_AudioManager.Instance.PlaySoundHeroSkill(skillData.skillid);

		/**
		 * 1、技能1-3可以发动1次，技能4-10或牌桌上的技能每轮可以发动1次。
		 * 2、牌桌上的技能需要先点选自己牌桌上的技能，在点选需要选择的牌，若有卡牌预览，则会弹出卡牌预览，若无则直接发动技能。
		 */
		//技能存在，设置是否能使用技能
		if (playerData.skill.ContainsKey (skillData.skillid.ToString())) {
			// Skill flags are keyed by the skill id as a string, and only ids already in the
			// dictionary are marked. Skills 2 and 3 share one use, so using either marks both.
			if (skillData.skillid == 2 || skillData.skillid == 3) {//换牌师
				playerData.skill [2.ToString()] = true;
				playerData.skill [3.ToString()] = true;
			} else {
				playerData.skill [skillData.skillid.ToString()] = true;
			}
			GetPanelPlayerByUserid (userid).SetSkillClickEnable(true);
		}

		switch (skillData.skillid) {
		case 0: //刺客
			// The stored kill target makes PlayAnimTableHeroFinished skip that hero's turn when it
			// comes up.
			tableData.killheroId = skillData.targetHeroid;
			panelTable.PlayAnimTableHeroKill(skillData.targetHeroid, OnAnimHeroKillFinish);
			break;
		case 1: //小偷
			// The stored steal target is consumed when that hero acts, through
			// OnAnimHeroStealFinish2.
			tableData.stealheroId = skillData.targetHeroid;
			panelTable.PlayAnimTableHeroSteal_1(skillData.targetHeroid, OnAnimHeroStealFinish1);
			break;
		case 2: //换牌师
			if (skillResult != null) {
				// The reset animation gets the new cards from the result and the given-up cards
				// from skillData; without a result it is skipped, but the panel still closes.
				Cita_AnimHeroCardReset animReset = new Cita_AnimHeroCardReset (this, userid, skillResult.cards, skillData.cards, null);
				animReset.Play ();
			}
			panelPlayerAction.OnClickedResetCancel();
			GetPanelPlayerByUserid(userid).SetSkillClickEnable(false);
			break;
		case 3: //换牌师
			SetPanelPlayerHight(false, Cita_ClickPanelType.None);
			int targetUserid = skillData.targetUserid;
			GetPanelPlayerByUserid (targetUserid).DismissSelectedFlag ();
			// The exchange animation gets both current hand lists before each player's cards field
			// is pointed at a fresh empty list.
			Cita_AnimHeroExchange animExchange = new Cita_AnimHeroExchange (this, userid, targetUserid, playerData.cards, GetPlayerDataByUserid (targetUserid).cards, null);
			animExchange.Play ();
			panelPlayerAction.OnClickedResetCancel();
			GetPanelPlayerByUserid(userid).SetSkillClickEnable(false);
			playerData.cards = new List<int>();
			GetPlayerDataByUserid (targetUserid).cards = new List<int>();
			GetPanelPlayerByUserid(userid).UpdatePlayerInfo();
			GetPanelPlayerByUserid (targetUserid).UpdatePlayerInfo ();
			break;
		case 4: //皇帝征金币
			//动画：征金币
			new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
			ToastSkillTaxNoCoin (skillResult.coin);
			break;
		case 6: //主教征金币
			//动画：征金币
			new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
			ToastSkillTaxNoCoin (skillResult.coin);
			break;
		case 8: //富贾征金币
			//动画：征金币
			new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
			ToastSkillTaxNoCoin (skillResult.coin);
			break;
		case 10:
			if (skillResult != null) {
				//动画：摸卡牌
				new Cita_AnimCardGain (this, userid, skillResult.cards, null, Cita_AnimCardGain.AnimType.PICK).Play ();
			}
			break;
		case 12: //工匠征金币
			//动画：征金币
			new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
			ToastSkillTaxNoCoin (skillResult.coin);
			break;
		case 13: //破坏者
			//隐藏卡牌预览对话框
			panelPreviewOrDestroyCard.Dismiss();
			//玩家被破坏列表区域，取消选中标记
			GetPanelPlayerByUserid(skillData.targetUserid).DismissSelectedFlag();
			//动画：建筑被破坏
			new Cita_AnimHeroDestroy(this, userid, skillData, null).Play();
			break;

			//以上为角色技能区域


		//金币使用三种牌桌上牌的技能区域
		case 100://第一种牌桌上牌的技能
			// Marks the table-card skill used only if the card registered it at build time. The
			// coin value may be negative, so its absolute value is shown as coins spent; for
			// example, -2 shows 2 coins.
			if (playerData.cardSkill.ContainsKey(skillData.skillid.ToString())) {
				playerData.cardSkill [skillData.skillid.ToString()] = true;
			}
			if (skillResult != null) {
				//被抵消的金币数  isPlusCoin=false
				new Cita_AnimCoinAbandon (this, userid, Mathf.Abs(skillResult.coin), null).Play ();
				//动画：摸卡牌
				new Cita_AnimCardGain (this, userid, skillResult.cards, null, Cita_AnimCardGain.AnimType.PICK).Play ();
			}
			break;
		case 101://第二种牌桌上牌的技能
			if (playerData.cardSkill.ContainsKey(skillData.skillid.ToString())) {
				playerData.cardSkill [skillData.skillid.ToString()] = true;
			}

			//动画：弃卡牌
			new Cita_AnimCardAbandon(this, userid, skillData.abandonCards, null).Play();
			if (skillResult != null) {
				//动画：金币增加
				new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
			}
			break;
			//以上为卡牌区域
		}

		// The final refresh brings the actor's coin and card counts up to date after whichever
		// case ran.
		GetPanelPlayerByUserid(userid).UpdatePlayerInfo();
	}

	/**
	 *	服务器请求 游戏结束
	 *
	 */		
	public void OnRecvGameOver(List<Cita_GameOverPlayerResult> playerResultList){
		if (playerResultList == null || playerResultList.Count <= 0) {return;};

		// Set before anything else so that a later app resume does not request recovery.
		isGameOver = true;

		DismissPanelDialog ();

		//分数统计动画
		new Cita_AnimCalculateSocre (this, playerResultList, PlayAnimCalculateSorceFinish).Play ();
	}
	
	//动画回调：分数统计动画完毕并且延时3秒
	private void PlayAnimCalculateSorceFinish(List<Cita_GameOverPlayerResult> playerResultList){
		if (playerResultList == null || playerResultList.Count <= 0) {return;};
		Cita_AudioManager.Instance.StopBackGroundSound();

		//输赢音效
		foreach (Cita_GameOverPlayerResult playerResult in playerResultList) {
			if (playerResult.playerId == masterUserid) {
				// Only the local player's result chooses the sound: iswin 0 or 1 plays the winner
				// track, and any other value plays the losing one.
				if (playerResult.iswin == 0 || playerResult.iswin == 1) {
					Cita_AudioManager.Instance.PlayGameOver ("music_game_winner");
				} else {
					Cita_AudioManager.Instance.PlayGameOver ("music_game_lose");
				}
			}
		}

		List<PlayerGameResult> game_playerResultList = new List<PlayerGameResult>();
		if(panelPlayerList != null){
			// Each player's first skin URL becomes the avatar shown in the results. Players
			// without skins keep the avatarUrl the server sent.
			foreach(Cita_PlayerData pData in playerDatas){
				foreach(Cita_GameOverPlayerResult gData in playerResultList){
					if(pData.userid == gData.playerId){
						if(pData.skinUrlList.Count <= 0){
							break;
						}
						gData.avatarUrl = pData.skinUrlList [0];
						break;
					}
				}
			}
		}
		
		// Copies every result into the shared result type used by the game-over dialog, taking the
		// score from scoreSet.totalScore.
		foreach(Cita_GameOverPlayerResult gData in playerResultList){
			PlayerGameResult result = new PlayerGameResult ();
			result.userid = gData.playerId;
			result.addGold = gData.addGold;
			result.addStanding = gData.addStanding;
			result.addExp = gData.addExp;
			result.nickname = gData.nickname;
			result.avatarUrl = gData.avatarUrl;
			result.sortnum = gData.sortnum;
			result.iswin = gData.iswin;
			result.score = gData.scoreSet.totalScore;
			game_playerResultList.Add(result);
		}
		bool isOnlineGameType = IsRunMode (RunMode.Online);
		CommonFunc.ShowGameOverDlg("/Canvas",isOnlineGameType,roundNum,game_playerResultList);
	}
	
	/**
	 *	服务器请求 游戏数据请求同步（恢复游戏）
	 *
	 */
	public void OnRecvGameDataSyn(int userid, Cita_GameRecoverData recoverData){
		if (recoverData == null || recoverData.tableData == null || recoverData.playerDataList == null) {return;}

		//结算消息码
		if (recoverData.nowMsgCode == 125) {
			isGameOver = true;
		}

		// The countdown restarts only when time remains.
		if (recoverData.timeLeft > 0) {
			panelTop.StartCountDown (recoverData.timeLeft);
		}

		//给自己的恢复数据
		if (userid == NetManager.Instance ().userData.userid) {
			currentUserid = recoverData.currentPlayerId;
			tableData = recoverData.tableData;
			//判断轮数是否有大于1的正常值
			if (recoverData.roundNum > 0) {
				roundNum = recoverData.roundNum;
			}
			//游戏初始化
			InitGamePanel ();
			InitPanelPlayerInfo (recoverData.playerDataList);
			panelTable.UpdateKilledHero(recoverData.tableData.killheroId);
			panelTable.UpdateStealedHero(recoverData.tableData.stealheroId);
			panelTable.UpdateAbandonHero();
			panelTable.UpdateCurrentHero(recoverData.currentHeroId);
			UpdatePlayerCrownFlagByUserid (recoverData.currentCrownPlayerID);

			//当前行动的玩家是自己，可以选择的动作按钮
			if(recoverData.currentPlayerId == masterUserid){
				switch (recoverData.nowMsgCode) {
				case 308:	//选择拿牌
					OnRecvPlayerActionPickCardAskfor (recoverData.currentPlayerId, recoverData.forPickCardList);
					panelPlayerAction.Show ();
					GetPanelPlayerByUserid (recoverData.currentPlayerId).SetSkillClickEnable (true);
					panelPlayerAction.SetBtnCoinOrCardClickEnable (false);
					panelPlayerAction.SetBtnActionStopClickEnable (true);
					panelPlayerAction.SetBtnBuildCardClickEnable (GetPlayerDataByUserid (recoverData.currentPlayerId).buildNum > 0 ? true : false);
					Debug.Log ("######断线重连玩家选择拿去卡牌##### build enable = " + (GetPlayerDataByUserid (recoverData.currentPlayerId).buildNum <= 0));
					panelTable.UpdateCurrentHero(recoverData.currentHeroId);
					break;
				case 305:
				case 307:
				case 309:
				case 310:
				case 311:
					//断线重连玩家执行操作
					Cita_PlayerData playerData = GetPlayerDataByUserid (recoverData.currentPlayerId);

					if (IsRunMode (RunMode.Watch)) {
						panelPlayerAction.Dismiss ();
					} else {
						panelPlayerAction.Show ();
					}
					GetPanelPlayerByUserid (recoverData.currentPlayerId).SetSkillClickEnable (true);
					panelPlayerAction.SetBtnCoinOrCardClickEnable (playerData.pickNum >= 1 ? true : false);
					panelPlayerAction.SetBtnActionStopClickEnable (playerData.pickNum < 1 ? true : false);
					panelPlayerAction.SetBtnBuildCardClickEnable (playerData.buildNum > 0 ? true : false);
					Debug.Log ("######断线重连玩家执行操作##### build enable = " + (GetPlayerDataByUserid (recoverData.currentPlayerId).buildNum <= 0));
					break;
				}
	 		
			} else {
				//其他玩家执行动作的提示
				if (recoverData.currentPlayerId > 0) {
					panelPlayerAcitonHint.ShowAction (GetHeroName(GetPlayerDataByUserid(currentUserid).heroid), GetPlayerDataByUserid(currentUserid).nickName, "正在执行动作");
				}
			}

			//角色选择阶段，角色选择提示
			if (recoverData.nowMsgCode == 303) {
				panelPlayerAcitonHint.Dismiss ();
				bool isLast = recoverData.tableData.heroRoles.Count - recoverData.tableData.selectedHeroRoles.Count == 2 ? true : false;
				OnRecvSelectHeroRoleStart (currentUserid, recoverData.timeLeft, isLast);
			}
			// Marks the scene ready only after a full rebuild for the local player.
			gameScenceFine = true;
		} 
	}

	/**
	 * 获取相关的玩家数据错误
	 * 发送恢复游戏请求 给自己得恢复数据
	 */
	public void OnRecvPlayerDataError(int userid, string dataError){
		// Only an error about the local user triggers a new recovery request; the reply arrives as
		// OnRecvGameDataSyn.
		if (userid == NetManager.Instance ().userData.userid) {
			NetManager.Instance().netSendMsg.cita.Send_RequestRecover ();
		}
	}
	//----------------------------------------          游戏动画回调           --------------------------------------


	//动画回调：刺客技能动作动画结束
	public void OnAnimHeroKillFinish(){
		panelTable.UpdateKilledHero(tableData.killheroId);
	}
	
	//动画回调：发牌动画结束
	public void OnAnimHandoutCardsFinish(){
		// Hero placement starts only after the deal animation ends.
		panelSelectedHero.PlayAnimPlaceHero();
	}
	
	//动画回调：小偷技能动作动画结束1
	public void OnAnimHeroStealFinish1(){
		panelTable.UpdateStealedHero(tableData.stealheroId);
	}

	//动画回调：建造卡牌动画结束
	public void OnAnimBuildCardFinish(int userid, int cardid){
		// The built card and the reduced build count are committed here, after the build
		// animation, not when the message arrives.
		Cita_PlayerData playerData = GetPlayerDataByUserid (userid);
		playerData.buildCards.Add(cardid);
		playerData.buildNum--;
		GetPanelPlayerByUserid(userid).UpdatePlayerInfo();

		// A seventh building sets buildNum to 0, which turns the build button off below, and
		// announces the milestone to the local player or by name.
		if (playerData.buildCards.Count == 7) {
			/** 当一个玩家建成七大建筑后：
			 1.本轮可继续拿金币、摸牌，免费建造所有的建筑
			 2.若该玩家六格以下，建不了本回合已拿金币获摸牌之和过多的建筑，角色执行完毕后游戏直接结束
			 */
			playerData.buildNum = 0;
			if (userid == masterUserid) {
				CommonFunc.ShowMessage ("恭喜您已经建成七个建筑！");
			} else {
				CommonFunc.ShowMessage ("恭喜 " + playerData.nickName + " 已经建成七个建筑！");
			}
		}

		// Only the local player's build button reflects the new count.
		if (userid == masterUserid) {
			panelPlayerAction.SetBtnBuildCardClickEnable(playerData.buildNum	> 0 ? true : false);
		}
	}

	//工具函数:获取玩家的相应类型个数 根据牌的类型获取个数
	private int GetCardNumByCardType(Cita_PlayerData playerData,int cardType){
		// Counts built cards of the given type, plus one more when card 28 is built. For example,
		// two type-3 buildings plus card 28 gives 3.
		int cardTypeNum = 0;
		foreach (int cardId in playerData.buildCards) {
			if(Cita_CardHelper.Instance ().GetCardDataByID (cardId).type == cardType){
				cardTypeNum++;
			}
		}
		if (playerData.buildCards.Contains (28)) {
			cardTypeNum++;
		}
		return cardTypeNum;
	}

	/**
	 * 
	 * 更新界面玩家行动标志
	 */
	private void UpdatPanelPlayerActionFlag(){
		// Each panel refreshes its own action flag, presumably from shared state such as
		// currentUserid.
		foreach (Cita_PanelPlayer panelPlayer in panelPlayerList) {
			panelPlayer.ShowActionFlag ();
		}
	}
	
	/**
	 *	是否选择弃牌界面
	 *
	 */
	public void SetPanelPlayerHight(bool isHight, Cita_ClickPanelType clickPanelType){
		// Darkens the background and sets each panel's click mode together, so turning the
		// highlight off also makes the panels unclickable.
		bgPanelHight.SetActive (isHight);
		foreach (Cita_PanelPlayer panelPlayer in panelPlayerList) {
			panelPlayer.SetPanelClickEnabale(isHight, clickPanelType);
		}
	}
	
	/**
	 *	是否存在能进入弃牌界面
	 *
	 */
	public bool IsExistBuildedCard(){
		// Returns true as soon as any built card on the table, including the actor's own, costs at
		// most the actor's coins once one coin is taken off. For example, a cost-3 card with 2
		// coins in hand returns true.
		foreach (Cita_PlayerData playerData in playerDatas) {
			if (playerData.buildCards.Count > 0) {
				foreach (int cardId in playerData.buildCards) {
					int buildCost = Cita_CardHelper.Instance().GetCardDataByID(cardId).cost - 1;
					if (GetPlayerDataByUserid(currentUserid).coin >= buildCost) {
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/**
	 *	Toast提示没有相关金币或者建筑
	 *
	 */
	public void ToastSkillTaxNoCoin(int coin){
		// The toast shows only for a zero or negative tax result while the local player is acting.
		if (coin <= 0 && currentUserid == masterUserid) {
			CommonFunc.ShowMessage ("您无相关建筑，征税为零", 0.5f);
		}
	}
	
	//getset--------------------------------------------------------------------------
	
	/**
	 *	根据玩家id获取玩家相关数据
	 *
	 */
	public Cita_PlayerData GetPlayerDataByUserid(int userid){
		// Linear search that returns the first match, or null before init or when no player has
		// the id.
		if (playerDatas == null || playerDatas.Length == 0) {
			return null;
		}
		foreach (Cita_PlayerData playerData in playerDatas) {
			if (playerData.userid == userid) {
				return playerData;
			} 
		}
		return null;
	}
	
	/**
	 *	根据角色id获取玩家相关数据
	 *
	 */
	public Cita_PlayerData GetPlayerDataByHeroid(int heroid){
		foreach (Cita_PlayerData playerData in playerDatas) {
			if (playerData.heroid == heroid) {
				return playerData;
			}
		}
		return null;
	}
	
	/**
	 *	根据角色id获取玩家id
	 *
	 */
	public int GetPlayerUseridByHeroid(int heroid){
		// Returns -1 when no player holds the hero, for example an abandoned one.
		foreach (Cita_PlayerData playerData in playerDatas) {
			if (playerData.heroid == heroid) {
				return playerData.userid;
			}
		}
		return -1;
	}
	
	/**
	 *	根据玩家id获取玩家界面对象
	 *
	 */
	public Cita_PanelPlayer GetPanelPlayerByUserid(int userid){
		// Panels not yet bound to player data are skipped, and null is returned when no panel
		// matches.
		foreach (Cita_PanelPlayer panelPlayer in panelPlayerList) {
			if (panelPlayer.playerData != null && panelPlayer.playerData.userid == userid) {
				return panelPlayer;
			}
		}
		return null;
	}
	
	/**
	 *	根据玩家角色id获取玩家界面对象
	 *
	 */
	public Cita_PanelPlayer GetPanelPlayerByHeroid(int heroid){
		foreach (Cita_PanelPlayer panelPlayer in panelPlayerList) {
			if (panelPlayer.playerData.heroid == heroid) {
				return panelPlayer;
			}
		}
		return null;
	}
	
	/**
	 *	判断玩家是否可以破坏
	 *
	 */
	public bool IsDestroyCardByUserid(int userid){
		// Returns false without a table or a matching player. Hero 5 is protected unless it is the
		// killed hero, and a player with seven buildings is protected; everyone else can be
		// targeted.
		if (tableData != null && GetPlayerDataByUserid (userid) != null) {
			if (GetPlayerDataByUserid (userid).heroid != tableData.killheroId && GetPlayerDataByUserid (userid).heroid == 5) {
				return false;
			}
			if (GetPlayerDataByUserid(userid).buildCards.Count == 7){
				return false;
			}
			return true;
		}
		return false;
	}
	
	public void SetMasterUserid(int masterUserid){
		this.masterUserid = masterUserid;
	}
	
	public int GetMasterUserid(){
		return masterUserid;
	}
	
	public int GetCurrentUserid(){
		return currentUserid;
	}
	
	public Cita_TableData GetTableData(){
		return tableData;
	}	

	public void DebugLog(string msg){
		Debug.Log(msg);
	}

	/**
	 * 根据本人userid排序玩家数据
	 */
	private Cita_PlayerData[] SortPlayersBySelfSeatnum(List<Cita_PlayerData> players){
		// Rotates seats so the local player lands at index 0. For example, with own seat 2 and 4
		// players, seat 0 goes to index 2, seat 1 to 3, seat 2 to 0 and seat 3 to 1. Seat numbers
		// must run from 0 to the player count minus 1 for every index to stay inside the array,
		// and own seat falls back to 0 when the local user is not in the room list.
		int selfSeatnum = 0;
		Cita_PlayerData [] resArray = new Cita_PlayerData[players.Count];
		if (players == null || players.Count <= 0) {
			return resArray;
		}
		foreach (RoomMemberData roomMumber in NetManager.Instance().userData.roomMemberDataList) {
			if (NetManager.Instance().userData.userid == roomMumber.userid) {
				selfSeatnum = roomMumber.seatNum;
				break;
			}
		}

		for(int i=0; i<players.Count; i ++){
			int tempSeatnum = 0;
			if (players[i].seatNum < selfSeatnum) {
				tempSeatnum = players.Count + (int)players [i].seatNum - selfSeatnum;
			} else if (players[i].seatNum > selfSeatnum) {
				tempSeatnum = players[i].seatNum - selfSeatnum;
			} else if (players[i].seatNum == selfSeatnum) {
				tempSeatnum = 0;
			}
			resArray[tempSeatnum] = players[i];
		}
		return resArray;
	}

	//判断游戏模式是否单个在列表中
	public bool IsRunMode(params RunMode[] modes){
		// Returns true when the current mode matches any of the arguments; with no arguments it is
		// false.
		foreach (RunMode mode in modes) {
			if (runMode == mode) {
				return true;
			}
		}
		return false;
	}

	public static void SetRunMode(RunMode mode){
		runMode = mode;
	}

	public void OnClick_Chat(){//聊天按钮点击事件
		// Chat opens only in online and spectator games.
		if(IsRunMode(RunMode.Online, RunMode.Watch))
		{
			CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
		}

	}
	
	//播放收礼物角色动画
	public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData){
		if (receiveGiftData == null || GetPanelPlayerByUserid (receiveGiftData.targetuserid) == null) {
			return;
		}
		// A sender with no player panel, such as a spectator, starts the gift animation from
		// watchPosition.
		Transform originTransForm = null;
		if (GetPanelPlayerByUserid (receiveGiftData.userid) == null) {
			originTransForm = watchPosition;
		} else {
			originTransForm = GetPanelPlayerByUserid (receiveGiftData.userid).imageSkin.transform;
		}
		Transform targetTransform = GetPanelPlayerByUserid (receiveGiftData.targetuserid).imageSkin.transform;
		if(originTransForm != null && targetTransform != null)
		{
			GiftAnimUtil.Instance().PlayReceiveGiftAnim(originTransForm.position, targetTransform.position, receiveGiftData.giftid);
		}
	}

	//界面礼物选择之后，选中的礼物动画
	public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData){
		if (receiveGiftData == null || GetPanelPlayerByUserid (receiveGiftData.targetuserid) == null) {
			return;
		}
		// The send animation runs only when the scene has a Canvas/ImageGift object with a GiftDlg
		// component.
		GameObject giftRootObject = GameObject.Find ("Canvas/ImageGift");
		if(giftRootObject != null)
		{
			GiftDlg giftDlg = giftRootObject.GetComponent<GiftDlg>();
			if(giftDlg != null)
			{
				giftDlg.StartArtSendGiftAnim(GetPanelPlayerByUserid (receiveGiftData.targetuserid).imageSkin.transform, receiveGiftData.giftid);
			}
		}
	}

	/**
	 * 处于在线游戏模式
	 * 接受刷新游戏房间内的玩家状态
	 */
	public void OnRecvFlushRoomPlayers(){
		// Room members with no player panel are ignored. The others get their offline status
		// updated.
		foreach (RoomMemberData roomMumber in NetManager.Instance().userData.roomMemberDataList) {
			Cita_PanelPlayer panelPlayer = GetPanelPlayerByUserid (roomMumber.userid);
			if (panelPlayer != null) {
				panelPlayer.UpdatePlayerOfflineStatus (roomMumber.offLine);
			}
		}
	}

	private string GetHeroName(int heroid){
		string heroName = "";

		// Maps hero ids 1 to 8 to display names for the action hints, and leaves the name blank
		// for any other id.
		switch (heroid) {
		case 1:
			heroName = "刺客";
			break;
		case 2:
			heroName = "小偷";
			break;
		case 3:
			heroName = "法师";
			break;
		case 4:
			heroName = "天子";
			break;
		case 5:
			heroName = "方丈";
			break;
		case 6:
			heroName = "商贾";
			break;
		case 7:
			heroName = "工匠";
			break;
		case 8:
			heroName = "将军";
			break;

		}

		return heroName;
	}
}
