/*
 * Holds the shared state of one tile game: game mode, players, how often each tile ID has been
 * used, and the saved records used to rebuild a game in progress. A lazily created singleton sets
 * itself up from the run mode and the current room, and then callers fill the player list from the
 * local AI or from room members. The tile manager uses this state to build a shuffled tile index
 * list, and saved records are replayed onto the board before control goes back to the network
 * round flow. A second class carries end-of-game scores and sorts them from highest to lowest.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using System;

public class CCS_Data
{
	public const int maxFlagCount = 7;
	public int gameMode;
	// 0表示24张的, 1表示36张的

	public bool bGameOver = false;

	public CCS_TileInfoMgr tileInfoMgr;

	public CCS_Player curPlayer;
	public List<CCS_Player> playerList;

	public const int AIUserID = -666;
	public const string AIUserNickName = "聪明的电脑";

	// 牌ID使用状况
	public int[] usedTileIDArray;

	public bool bReplay = false;
	public List<int> replayNextStepTileID;

	/// <summary>
	/// The three recover values are read by PlayRecordData after a replay to resume the live round;
	/// ResetAllRecordData sets the tile index to -1, meaning there is nothing to resume.
	/// </summary>
	public int recoverCurUserid = 0;
	public int recoverCurTileIndex;
	public int recoverCurTileID = 0;
	
	public List<CCS_RecordData> recordDataList;
	private string fileSavePath;

	private static CCS_Data instance = null;
	public static RunMode runMode = RunMode.Online;

	//是否可以操作鼠标按键
	public bool netControllClickable = true;
	/// <summary>
	/// Sizes usedTileIDArray and bounds the tile IDs counted during replay; Init sets it to 24 or
	/// 36 from gameMode.
	/// </summary>
	public int maxTileCategory = 24;//卡的种类数目最大值

	/// <summary>
	/// Init runs only when a new instance is built, so after Destroy the next call reads the game
	/// mode again from the current run mode and room.
	/// </summary>
	public static CCS_Data Instance()
	{
		if (instance == null)
		{
			instance = new CCS_Data();
			instance.Init();
		}

		return instance;
	}

	/// <summary>
	/// Order matters: gameMode must be settled before maxTileCategory is chosen, and
	/// usedTileIDArray must exist before ResetData writes into it. In ThirtySix mode the array gets
	/// 36 slots and ResetData marks slot 24.
	/// </summary>
	private void Init()
	{
		ResetGameMode();

		tileInfoMgr = new CCS_TileInfoMgr ();

		playerList = new List<CCS_Player> ();

		replayNextStepTileID = new List<int> ();

		if(recordDataList == null)
		{
			recordDataList = new List<CCS_RecordData>();
		}

		if (gameMode == (int)CCS_gameMode.TwentyFour) {
			maxTileCategory = 24;
		} else if (gameMode == (int)CCS_gameMode.ThirtySix) {
			maxTileCategory = 36;	
		}

		usedTileIDArray = new int[maxTileCategory];

		ResetData();

		// Records are saved under the app's persistent data folder, and the folder is created if
		// it is missing.
		fileSavePath = UnityEngine.Application.persistentDataPath + "//CCS_Record//";
		if(!Directory.Exists(fileSavePath))
		{
			Directory.CreateDirectory(fileSavePath);
		}
	}

	public void Destroy()
	{
		instance = null;
	}

	/// <summary>
	/// Falls back to the 24-tile mode unless the run mode is Online or Watch and the player is in a
	/// room with a positive ID.
	/// </summary>
	private void ResetGameMode()
	{
		gameMode = (int)CCS_gameMode.TwentyFour;

		if (runMode == RunMode.Watch || runMode == RunMode.Online) {
			if (NetManager.Instance ().userData.curRoomData.roomid > 0) {
				gameMode = NetManager.Instance ().userData.curRoomData.gameMode;
			}
		}
	}

	/// <summary>
	/// Clears all use counts, then marks the starting tile as used once: ID 3 in 24-tile mode,
	/// otherwise ID 24.
	/// </summary>
	public void ResetData()
	{
		bGameOver = false;

		//使用过哪些牌
		for (int i = 0; i < usedTileIDArray.Length; ++i) {
			usedTileIDArray [i] = 0;
		}

		//设置起始卡ID
		if(gameMode == (int)CCS_gameMode.TwentyFour)
		{
			usedTileIDArray [3] = 1;
		}else{
			usedTileIDArray [24] = 1;
		}
	}

	public void ResetAllRecordData()
	{
		recoverCurUserid = 0;
		recoverCurTileIndex = -1;
		recoverCurTileID = 0;

		recordDataList.Clear();
	}

	/// <summary>
	/// Each player's flag color is its position cast to CCS_FlagColor, so the first ID gets color
	/// value 0. curPlayer stays null if the given ID is not in the list, and the last match wins if
	/// IDs repeat.
	/// </summary>
	public void InitPlayers(int curPlayerUserID, List<int> useidList)
	{
		playerList.Clear ();
		curPlayer = null;

		for (int i = 0; i < useidList.Count; ++i) {

			CCS_Player player = new CCS_Player ();

			player.userid = useidList [i];
			player.flagColor = (CCS_FlagColor)i;

			playerList.Add (player);

			if (player.userid == curPlayerUserID) {
				curPlayer = player;
			}
		}
	}

	/// <summary>
	/// The local user goes first, which makes them the host and gives them the first flag color.
	/// </summary>
	public void InitPlayersFromAI()
	{
		List<int> playerUserIdList = new List<int> ();
		playerUserIdList.Add (NetManager.Instance().userData.userid);
		playerUserIdList.Add(CCS_Data.AIUserID);

		CCS_Data.Instance().InitPlayers (NetManager.Instance().userData.userid, playerUserIdList);
	}

	/// <summary>
	/// Room member order decides both flag colors and which player is host.
	/// </summary>
	public void InitPlayersFromNet()
	{
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;

		List<int> playerUserIdList = new List<int> ();
		for (int i = 0; i < roomMemberDataList.Count; ++i) {
			playerUserIdList.Add (roomMemberDataList[i].userid);
		}

		CCS_Data.Instance().InitPlayers (NetManager.Instance().userData.userid, playerUserIdList);

	}

	public bool IsHostPlayer()
	{
		if (curPlayer == null || playerList.Count == 0)
			return false;
		
		bool bHost = (curPlayer == playerList [0]) ? true : false;

		return bHost;
	}

	/// <summary>
	/// The stored flag keeps the passed value, but in Watch mode the hint background is always
	/// hidden and the Watch panel is shown.
	/// </summary>
	public void SetClickable(bool able)
	{
		netControllClickable = able;

		if(runMode == RunMode.Watch)
		{
			able = true;

			GameObject canvas = GameObject.Find ("Canvas");
			if (canvas != null) {
				Transform watchTrans = canvas.transform.Find ("Watch");
				if (watchTrans) {
					watchTrans.gameObject.SetActive(true);
				}
			}
		}

		if (GameObject.Find ("Canvas"))
		{
			GameObject gameBottomGO = GameObject.Find ("Canvas/GameBottom");

			if (gameBottomGO != null) {
				gameBottomGO.GetComponent<CCS_GameBottomDlg> ().UpdateHintBG (!able, "");
			}
		}

	}

	/// <summary>
	/// Writes each category index i into the list tileCountArray[i] times, which assumes the counts
	/// add up to 71 or 83. In 24-tile mode all 71 entries are shuffled. In 36-tile mode only the
	/// first 72 are shuffled, the untouched entries 72–82 are swapped into positions 0–10, and then
	/// positions 0–9 are shuffled among themselves, because Random.Range with int arguments
	/// excludes its upper bound.
	/// </summary>
	public void InitNewTilemap(out int[] tileIndexList)
	{
		int[] tileCountArray = tileInfoMgr.tileCountArray;

		int loop0 = 0;
		int loop1 = 0;
		int rangeLoop0 = 0;

		if (gameMode == (int)CCS_gameMode.TwentyFour) {
			loop0 = maxTileCategory;
			loop1 = 71;
			rangeLoop0 = loop1;
		} else {

			loop0 = maxTileCategory;
			loop1 = 83;
			rangeLoop0 = loop1 - 11;
		}

		tileIndexList = new int[loop1];

		int count = 0;
		for (int i = 0; i < loop0; ++i) {
			for (int j = 0; j < tileCountArray [i]; ++j) {
				tileIndexList [count] = i;
				count++;
			}
		}

		//shuffle
		count = 0;
		int temp = 0;
		for (int i = 0; i < rangeLoop0; ++i) {//先打乱前 rangeLoop0 个
			count = UnityEngine.Random.Range (0, rangeLoop0);
			temp = tileIndexList [i];
			tileIndexList [i] = tileIndexList [count];
			tileIndexList [count] = temp;
		}

		if (gameMode == (int)CCS_gameMode.ThirtySix) {
			//起始牌'L'要在最前面，先将L放到for循环中心值位置，再打乱一次
			for (int i = 0; i < 11; ++i) { 
				count = 72 + i;  //将'L'放到最前面
				temp = tileIndexList [i];
				tileIndexList [i] = tileIndexList [count];
				tileIndexList [count] = temp;
			}

			for (int i = 0; i < 10; ++i) {  //打乱前 10 个卡牌
				count = UnityEngine.Random.Range (0, 10);
				temp = tileIndexList [i];
				tileIndexList [i] = tileIndexList [count];
				tileIndexList [count] = temp;
			}
		}
	}

	/// <summary>
	/// True when any 2D collider lies under the mouse's world position.
	/// </summary>
	public bool IsPointerOverGameObject()
	{  
		Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		return colliders.Length != 0;
	}

	/// <summary>
	/// Raycasts only against the GraphicRaycaster on the object named "Canvas".
	/// </summary>
	public bool IsPointerOverUI()
	{
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		GraphicRaycaster raycaster = GameObject.Find("Canvas").GetComponent<GraphicRaycaster>();
		raycaster.Raycast(eventData, results);
		return results.Count > 0;
	}

	/// <summary>
	/// Input stays disabled while records are replayed in order. A record is skipped when the tile
	/// manager already has a new tile, and replay stops at the first record whose board position
	/// has no back tile. The flag color falls back to None for unknown users. Afterwards the
	/// message handler is told the last replayed tile index, the saved round is resumed, and the
	/// records are cleared so they are not replayed again.
	/// </summary>
	public void PlayRecordData()
	{
		SetClickable (false);

		NetRecvMsgCarcassonne netMsg = null;
		if (NetManager.Instance ().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne) {
			netMsg = (NetRecvMsgCarcassonne)NetManager.Instance ().netRecvMsg.gameRecvMsg;
		}

		GameObject rootGO = GameObject.Find ("TileRoot");
		if (rootGO != null) {
			CCS_TilesMgr tileMgr = rootGO.GetComponent<CCS_TilesMgr> ();
			for (int i = 0; i < recordDataList.Count; ++i) {
				CCS_RecordData data = recordDataList [i];
				tileMgr.Net_GameBeginRound(data.tileID);

				if (data.tileID >= 0 && data.tileID < maxTileCategory) {
					usedTileIDArray [data.tileID] += 1;
				}

				//moveCard动画中
				if (tileMgr.NewTile)
				{
					continue;
				}

				CCS_BackTileController backTileControllerRef = tileMgr.GetBackTile (data.indexX, data.indexY);
				if (backTileControllerRef == null) 
				{
					break;
				}

				CCS_FlagColor flagColor = CCS_FlagColor.None;
				//查找缓存的相应颜色
				for( int j = 0; j < CCS_Data.Instance().playerList.Count; ++j ) 
				{   
					if (CCS_Data.Instance().playerList[j].userid == data.userid) 
					{
						flagColor = CCS_Data.Instance().playerList[j].flagColor;
						break;
					}
				}

				tileMgr.Net_SetCurTileID (data.tileID);
				tileMgr.AddTile( backTileControllerRef.gameObject );

				CCS_TileController tileController = tileMgr.NewTile.GetComponent<CCS_TileController> ();
				tileController.SetIndex (data.indexX, data.indexY);
				tileController.Net_RotateTile (data.direct);  //--设置卡牌旋转角度
				tileController.Net_PlaceFlag (data.seq, flagColor); //--放置flag
				int borderColorIndex = NetManager.Instance ().userData.GetIndexOfRoomMemberDataByUserID (data.userid);
				tileController.PlaceBorder (borderColorIndex);  //放置颜色

				tileMgr.Net_PlusCurTileIndex ();
				tileMgr.CalcLastRoundData (false);
			}

			{
				//恢复负分记录
				int curTileIndex = tileMgr.GetCurTileIndex ();
				netMsg.SetNetRecvTileIndex (curTileIndex - 1);
			}
		}


		SetClickable (true);

		//do game round monitor
		if (CCS_Data.runMode == RunMode.Online || CCS_Data.runMode == RunMode.Watch) {
			int userID = recoverCurUserid;
			int tileIndex = recoverCurTileIndex;
			int tileID = recoverCurTileID;
			if (tileIndex > -1) {
				// A tile ID of -1 means no tiles remain, so an online client ends the game at
				// once.
				if( tileID != -1 ) {
					netMsg.GoGameRoundCard (userID, tileIndex, tileID);
				} else if(CCS_Data.runMode == RunMode.Online) {
					//牌已经放完了，不要等 10s 了。
					NetManager.Instance ().netSendMsg.ccs.Send_GameEnd ();
				}
			}
		}
			
		ResetAllRecordData ();
	}

	/// <summary>
	/// Returns the robot opponent's ID only in a two-member room, and -1 in every other case.
	/// </summary>
	public int GetMatchModeAIUserID()
	{
		List<RoomMemberData> list = NetManager.Instance ().userData.roomMemberDataList;
		if (list.Count == 2)
		{
			for (int idx = 0; idx < list.Count; ++idx) {
				if (list [idx].isRobot && list [idx].userid != NetManager.Instance ().userData.userid) {
					return list[idx].userid;
				}
			}
		}

		return -1;
	}
}

/// <summary>
/// End-of-game payload: winner, count and per-user scores.
/// </summary>
public class CCS_MsgGameEnd
{
	public class ScoreData
	{
		public int userid;
		public string url;
		public int score;

		public ScoreData()
		{
		}

		public ScoreData(int userID, string strUrl, int nScore)
		{
			userid = userID;
			url = strUrl;
			score = nScore;
		}
	}

	public int action;
	public string winner;
	public int count;
	public List<ScoreData> data;

	public CCS_MsgGameEnd()
	{
		data = new List<ScoreData>();
	}

	public void SortList()
	{
		data.Sort(Compare);
	}

	/// <summary>
	/// Negating CompareTo sorts in descending order, so scores 3, 9, 5 become 9, 5, 3; List.Sort
	/// does not keep the order of equal scores.
	/// </summary>
	private static int Compare(ScoreData a, ScoreData b)
	{
		return -(a.score.CompareTo(b.score));
	}
}
