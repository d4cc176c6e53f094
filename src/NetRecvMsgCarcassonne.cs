/*
 * Handles Carcassonne game messages by code, turning each JSON body into updates to the tile
 * manager, the dialogs and the shared CCS_Data, all found by scene object path. Two index fields
 * keep rounds in order. net_roundCardTileIndex must advance by exactly one per dealt card, or a
 * full game recovery is requested. net_roundEndTileIndex drops a repeated placement for the same
 * round. Both are reset to -1 at game start and after the score screen. While NetManager is
 * recovering, only code 212 is handled. It rebuilds the CCS_Data record list, clears the recovery
 * flag and restarts the tile manager. When a flag-fly animation is pending, dealing and game end
 * are deferred through Invoke on the tile manager.
 */
using UnityEngine;
using LitJson;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

public class NetRecvMsgCarcassonne : NetRecvMsgBase
{
	// 记录收到的放置卡片的index值
	private int net_roundCardTileIndex = -1;

	/// <summary>
	/// The last accepted deal. GoGameRoundCard_RefreshUI reads it from these fields rather than
	/// from parameters, so the refresh can run later than the call that stored it.
	/// </summary>
	private int roundCard_userid;
	private int roundCard_tileIndex;
	private int roundCard_tileID;

	// 记录收到的放置卡片的index（net_index）值，防止播放动画时收到客户端重发的（net_index）导致出错
	private int net_roundEndTileIndex = -1;

	/// <summary>
	/// Changing this value changes whether the next deal passes the one-step check in
	/// GoGameRoundCard.
	/// </summary>
	public void SetNetRecvTileIndex(int index)
	{
		net_roundCardTileIndex = index;
	}

	public int GetNetRecvTileIndex()
	{
		return net_roundCardTileIndex;
	}

	public override void RecvMessageInGame( string message , MessageBaseBean msg )
	{
		// During recovery every other code is dropped, so deals or placements that arrive before
		// 212 are never applied.
		if ( NetManager.Instance().isInRecoverStatus && ( msg.code != 212 ))
		{
			return ;
		}

		JsonData jsonData = JsonMapper.ToObject( msg.body );

		switch ( msg.code ) 
		{
		case 210:
			// 错误消息
			Recv_ErrorMsg( msg.body , jsonData );
			break ;
		case 221:
			// 发抽牌动作，其他玩家因此可以做点击卡牌
			Recv_GameRoundCard( jsonData );
			break ;
		case 220:
			// 放下卡牌
			Recv_GameRoundEnd( jsonData );
		break ;
		case 212:
			// 断线重连后，服务器发过来游戏恢复数据，客户端模拟放牌
			Recv_RecoverData( jsonData );
		break ;
		case 214:
			// 得分统计完成
			Recv_ShowScores( jsonData );
		break ;
		case 209:
			// 仅剩一个玩家在牌桌上，另外一个玩家断线时间过长，通知等待的玩家
			Recv_LastIsWinner();
		break ;
		// 211 and 213 are accepted and ignored, the same as any unknown code.
		case 211:
		case 213:
			break;
		default:
			break ;
		}
	}

	void Recv_ErrorMsg( string strMsg , JsonData data )
	{
		// A message is shown only for errors addressed to the local player through playerId. Codes
		// other than 501 and 502 show nothing.
		if (data.Contains ("errorCode") && data ["errorCode"] != null) 
		{
			if ((int)data ["playerId"] != NetManager.Instance().userData.userid)
			{
				return;
			}
			int errorCode = (int)data ["errorCode"];
			if (errorCode == 501) 
			{
				// 不是双人对战模式
				CommonFunc.ShowMessage ( "当前游戏不是双人对战模式" );
			} 
			else if (errorCode == 502) 
			{
				// 匹配模式小于五分钟
				CommonFunc.ShowMessage ( "当前游戏进行不足5分钟" );
			} 
		}
	}

	/// <summary>
	/// Runs on scene load through GameSceneLoadComplete. It clears ready states, both round indexes
	/// and all CCS_Data records before choosing the mode. Replay runs as Watch, a room member runs
	/// as Online, and anyone else runs as Watch.
	/// </summary>
	public void NetGameStart(bool bInReplayMode = false)
	{
		// 游戏开始，把其他玩家的ready状态重置
		NetManager.Instance().userData.ResetRoomMemberReadyStatus();

		net_roundCardTileIndex = -1;
		net_roundEndTileIndex = -1;

		CCS_Data.Instance().ResetAllRecordData();
		
		if (bInReplayMode) 
		{
			CCS_Data.runMode = RunMode.Watch;
		}
		else
		{
			if(NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) != null )
			{
				CCS_Data.runMode = RunMode.Online;
			}
			else
			{
				CCS_Data.runMode = RunMode.Watch;
			}
		}
		RootGameStart();
	}

	// 机器人发牌结束后开启游戏
	public void RootGameStart()
	{
		// Nothing happens if there is no TileRoot object. Both NetGameStart and GoRecoverData
		// finish by calling this.
		GameObject gameobj = GameObject.Find ("TileRoot");
		if (gameobj) 
		{
			CCS_TilesMgr script = gameobj.GetComponent<CCS_TilesMgr> ();
			script.GameStart ();
		}
	}

	void Recv_GameRoundCard( JsonData data )
	{
		GameObject gameobj = GameObject.Find ("TileRoot");
		if (gameobj) 
		{
			CCS_TilesMgr script = gameobj.GetComponent<CCS_TilesMgr> ();
			// 如果之前处于等待状态，那么隐藏等待提示
			script.SetVisibleWaitingForOthers(false);
		}

		// roundCard has the form "userid,tileIndex,tileID". For example, "42,7,15" deals tile type
		// 15 as card 7 to user 42. Any other number of fields aborts with a message. A tileID of
		// -1 ends the game instead of dealing.
		string [] array = ((string)data ["roundCard"]).Split (',');
		if (array.Length != 3) 
		{
			CommonFunc.ShowMessage ( "GameRoundEnd, roundCard not correct" );
			Debug.LogWarning ("GameRoundCard, roundCard not correct");
			return;
		}
		int userid = int.Parse (array [0]);
		int tileIndex = int.Parse (array [1]);
		int tileID = int.Parse (array [2]);
		if (tileID != -1) 
		{
			GoGameRoundCard(userid, tileIndex, tileID);

			if (tileIndex == 0) 
			{
				// 第一张牌，则发牌完成
				// 关掉loading
				CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

			}
		} 
		else
		{
			// 游戏结束
			GoGameEnd();
		}
	}

	public void GoGameRoundCard(int userid, int tileIndex, int tileID)
	{
		// Worked case: once card 6 is accepted, card 7 passes because 7-6=1. Card 9, or card 6
		// sent again, counts as a gap. It shows a sync notice whose delegate calls RecoverGame,
		// and the stored deal stays unchanged.
		if (net_roundCardTileIndex == -1)
		{
			net_roundCardTileIndex = tileIndex;
		} 
		else
		{
			if ((tileIndex - net_roundCardTileIndex) != 1) 
			{
				Debug.LogWarning( string.Format("Server send card index:{0}, localIndex:{1}, tileID:{2}", tileIndex, net_roundCardTileIndex, tileID));

				// 数据有跳跃, 这个有可能是打开app重连进入游戏，那么就重连
				CommonFunc.ShowMessage( "正在同步最新游戏数据", 0.5f, delegate {
					NetManager.Instance().RecoverGame();
				});
				return;
			}
			net_roundCardTileIndex = tileIndex;
		}


		// 在播放动画完成后会发送发牌广播协议, 如果此时静态牌尚未生成
		GameObject rootObj = GameObject.Find("/TileRoot");
		if (rootObj != null)
		{
			CCS_TilesMgr tilesManager = rootObj.GetComponent<CCS_TilesMgr>();
			// A deal can only be shown if its index is below the number of tiles the manager
			// holds. With 50 tiles, indexes 0 to 49 are valid, and index 50 triggers the same
			// recovery.
			if (tilesManager.GetAllTileCount() <= tileIndex)
			{
				Debug.LogWarning( string.Format(">>>Server send card index:{0}, localIndex:{1}, tileID:{2}", tileIndex, (tilesManager.GetAllTileCount() - 1), tileID));

				// 数据有跳跃, 这个有可能是打开app重连进入游戏，那么就重连
				CommonFunc.ShowMessage( "正在同步最新游戏数据", 0.5f, delegate {
					NetManager.Instance().RecoverGame();
				});
				return;
			}
		}

		roundCard_userid = userid;
		roundCard_tileIndex = tileIndex;
		roundCard_tileID = tileID;
		
		// Without a TileRoot the deal is stored but the UI is never refreshed.
		if (rootObj != null)
		{
			CCS_TilesMgr tilesMgr = rootObj.GetComponent<CCS_TilesMgr> ();
			// m_nAnimFlagFly is read as tenths of a second, so 15 delays GameRoundCardAfterAnim by
			// 1.5 s. The counter is then cleared so the next deal does not wait again.
			if (tilesMgr.m_nAnimFlagFly > 0) 
			{
				float delay = ((float)tilesMgr.m_nAnimFlagFly) / 10f;
				
				tilesMgr.Invoke ("GameRoundCardAfterAnim", delay);
				tilesMgr.m_nAnimFlagFly = 0;
			}
			else
			{
				GoGameRoundCard_RefreshUI();
			}
		}
	}

	/// <summary>
	/// Applies the stored deal in this order: reset the countdown, update the remaining-card count,
	/// highlight the acting player, begin the round with tileID, count the tile type, then set who
	/// may click.
	/// </summary>
	public void GoGameRoundCard_RefreshUI()
	{
		int userid = roundCard_userid;
		int tileIndex = roundCard_tileIndex;
		int tileID = roundCard_tileID;

		GameObject gameObj = GameObject.Find ("/Canvas/GameBottom");
		if (gameObj != null) 
		{
			CCS_GameBottomDlg gameBottomDlg = gameObj.GetComponent<CCS_GameBottomDlg>();

			// 刷新时间
			gameBottomDlg.ResetCountdownTime ();

			GameObject tileRootObj = GameObject.Find ("/TileRoot");
			if (tileRootObj != null) 
			{
				// 刷新剩余牌数目
				CCS_TilesMgr tilesMgr = tileRootObj.GetComponent<CCS_TilesMgr>();
				// The count leaves out the card just dealt. With maxTileCount 72 and tileIndex 0,
				// it shows 71.
				gameBottomDlg.RefreshTileCount(tilesMgr.maxTileCount - 1 - tileIndex);
			}
		}

		// 刷新玩家选中头像
		GameObject gameTopObj = GameObject.Find ("/Canvas/GameTop");
		if(gameTopObj)
		{
			gameTopObj.GetComponent<CCS_GameTopDlg>().UpdateWhoAct(userid);
		}

		// 下一轮
		GameObject rootObj = GameObject.Find("/TileRoot");
		if (rootObj) 
		{
			rootObj.GetComponent <CCS_TilesMgr>().Net_GameBeginRound(tileID);
		}

		if (userid == NetManager.Instance().userData.userid && CCS_AudioManager.Instance() != null) 
		{
			CCS_AudioManager.Instance().PlayExfSound(AudioType.your_round);
		}

		// Only tile types 0 to 23 are counted in usedTileIDArray. Other IDs leave it unchanged.
		if (tileID >= 0 && tileID < 24) 
		{
			CCS_Data.Instance().usedTileIDArray[tileID]++;
		}

		// Watchers can never click. Otherwise only the user whose turn it is can click.
		if( CCS_Data.runMode == RunMode.Watch )
		{
			CCS_Data.Instance().SetClickable(false);
		}
		else
		{
			CCS_Data.Instance().SetClickable((userid == NetManager.Instance().userData.userid)? true : false);
		}

		// In online play, when the acting user is the match-mode AI (a positive id), the tile
		// manager is asked to send the AI message for it.
		if( CCS_Data.runMode == RunMode.Online )
		{
			int aiUserID = CCS_Data.Instance().GetMatchModeAIUserID();
			if ((aiUserID > 0) && (aiUserID == userid)) 
			{
				if(rootObj != null)
				{
					CCS_TilesMgr tileMgr = rootObj.GetComponent<CCS_TilesMgr>();
					if(tileMgr != null)
					{
						tileMgr.SendMatchAIMsg(aiUserID);
					}
				}
			}
		}
	}

	/// <summary>
	/// Nothing happens without a TileRoot. If a flag-fly animation is pending, GameEndAfterAnim is
	/// invoked after m_nAnimFlagFly/10 seconds instead. Otherwise only online players send the
	/// game-end message, and watchers send nothing.
	/// </summary>
	private void GoGameEnd()
	{
		// 在查看动画，不进行下一轮操作
		GameObject rootObj = GameObject.Find ("TileRoot");
		if (rootObj != null) 
		{
			CCS_TilesMgr tilesMgr = rootObj.GetComponent <CCS_TilesMgr> ();
			if (tilesMgr.m_nAnimFlagFly > 0) 
			{
				float delay = ((float)tilesMgr.m_nAnimFlagFly) / 10f;
				
				tilesMgr.Invoke ("GameEndAfterAnim", delay);
				tilesMgr.m_nAnimFlagFly = 0;
			}
			else
			{
				if( CCS_Data.runMode == RunMode.Online )
				{
					NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
				}
			}
		}
	}

	/// <summary>
	/// 重置下方按钮
	/// </summary>
	private void ResetBottomBtn()
	{
		GameObject gameObj = GameObject.Find ("Canvas/GameBottom");
		if (gameObj != null) 
		{
			CCS_GameBottomDlg gameBottomDlg = gameObj.GetComponent <CCS_GameBottomDlg> ();
			gameBottomDlg.SetBtnsGrey (true);
			gameBottomDlg.SetBtnsVisible (false , 1);
		}
	}
	
	void Recv_GameRoundEnd( JsonData data )
	{
		ResetBottomBtn ();

		// roundData has the form "userid,tileID,x,y,direct,seq". gameRound is passed on as the
		// tileIndex used for duplicate detection, and cardover marks the final round.
		int gameRound = (int)data ["gameRound"];
		bool bFinalRound = (bool)data ["cardover"];
		string [] array = ((string)data ["roundData"]).Split (',');
		if (array.Length != 6) 
		{
			CommonFunc.ShowMessage ( "GameRoundEnd, roundData not correct" );
			return;
		}
		int userid = int.Parse (array [0]);
		int tileID = int.Parse (array [1]);
		int indexX = int.Parse (array [2]);
		int indexY = int.Parse (array [3]);
		int direct = int.Parse (array [4]);
		int seq = int.Parse (array [5]);

		GoGameRoundEnd (userid, gameRound, tileID, indexX, indexY, direct, seq, bFinalRound);
	}

	private void GoGameRoundEnd(int userid, int tileIndex, int tileID, int indexX, int indexY, int direct, int seq, bool bFinalRound)
	{
		// The index is recorded before any scene lookup. A round that later stops because no back
		// tile exists at (indexX, indexY) still counts as seen.
		if (tileIndex == net_roundEndTileIndex)
		{
			return;
		}
		net_roundEndTileIndex = tileIndex;

		GameObject rootObj = GameObject.Find("TileRoot");
		if(rootObj)
		{
			CCS_TilesMgr trilesMgr = rootObj.GetComponent <CCS_TilesMgr>();

			// This branch creates the tile on the back tile. The else branch works on a NewTile
			// that already exists.
			if(!trilesMgr.NewTile)
			{
				CCS_BackTileController backTileCtr = trilesMgr.GetBackTile(indexX, indexY);
				if (backTileCtr == null) 
				{
					return;
				}

				// 确定玩家的颜色
				CCS_FlagColor flagColor = CCS_FlagColor.None;

				// Linear search of the player list. If the user is not found, the flag is placed
				// with CCS_FlagColor.None.
				for(int i = 0; i < CCS_Data.Instance().playerList.Count; i++ )
				{
					if (CCS_Data.Instance ().playerList [i].userid == userid) 
					{
						flagColor = CCS_Data.Instance().playerList[i].flagColor;
						break;
					}
				}

				// Order matters here: the current tile ID is set, then the tile is added, and only
				// then is NewTile read for its controller.
				trilesMgr.Net_SetCurTileID(tileID);

				// 产生属于这一草块的新牌,
				trilesMgr.AddTile( backTileCtr.gameObject );

				// 新牌设置index值
				CCS_TileController tileCtr = trilesMgr.NewTile.GetComponent<CCS_TileController>();
				tileCtr.SetIndex(indexX, indexY);
				tileCtr.Net_RotateTile(direct);
				tileCtr.Net_PlaceFlag(seq, flagColor);

				// The border is chosen by the user's position in the room member list, not by user
				// id.
				int memberIndex = NetManager.Instance ().userData.GetIndexOfRoomMemberDataByUserID (userid);
				tileCtr.PlaceBorder (memberIndex);

				// 增加trilesMgr管理的index值
				trilesMgr.Net_PlusCurTileIndex();

				// 如果这张牌是我自己放下的， 那么相机就不需要移动
				if (userid != NetManager.Instance().userData.userid) 
				{
					// Only placements by other users move the camera.
					trilesMgr.MoveCamera();
				}

				// 计算查看的数据
				trilesMgr.CalcLastRoundData (bFinalRound);
			}
			else 
			{
				// 观看录像, 已经生成了NewTile


				CCS_BackTileController backTileCtr = trilesMgr.GetBackTile(indexX, indexY);
				if (backTileCtr == null) 
				{
					return;
				}
				
				CCS_TileController newTileCtr = trilesMgr.NewTile.GetComponent<CCS_TileController>();

				// For seq -1 the tile is moved onto the back tile, its rotation is reset and then
				// set to direct, its flag is destroyed and the tile is confirmed. For any other
				// seq, only the border and the index counter below change.
				if(seq == -1 )
				{
					// 以前的版本播放的是，发牌时直接播放完所有的动画效果
					// 所以只需要设置index, 无需做任何旋转和放旗子的操作
					trilesMgr.ResetNewTilePos( backTileCtr.transform.position );
					newTileCtr.SetIndex (indexX, indexY);
					newTileCtr.ResetRotate ();
					newTileCtr.Net_RotateTile (direct);
					newTileCtr.DestroyFlag ();
					newTileCtr.ConfirmTile ();
				}

				int memberIndex = NetManager.Instance ().userData.GetIndexOfRoomMemberDataByUserID (userid);
				newTileCtr.PlaceBorder (memberIndex);



				// 是因为回放时发送的数据里无tileIndex
				// 因为之前服务器发的tileIndex错误，那么在这里增加trilesMgr管理的index值
				trilesMgr.Net_PlusCurTileIndex();

				// In this branch the camera always moves, even for the local user's own
				// placements.
				trilesMgr.MoveCamera();
				
				// 计算查看的数据
				trilesMgr.CalcLastRoundData (bFinalRound);
			}
		}

		GameObject gameobj = GameObject.Find ("Canvas/GameBottom");
		if (gameobj != null ) 
		{
			CCS_GameBottomDlg bottomDlg = gameobj.GetComponent<CCS_GameBottomDlg>();
			bottomDlg.SetBtnsVisible(false, 0);
		}
	}

	// 断线重连后，服务器发过来游戏恢复数据，客户端模拟放牌
	public void Recv_RecoverData( JsonData data )
	{
		// Recovery data meant for another user is ignored. The current deal from roundCard is kept
		// in the recoverCur fields of CCS_Data.
		int userid = (int)data ["userid"];

		// 如果不是指发给自己
		if (userid != NetManager.Instance().userData.userid) 
		{
			return;
		}

		string [] array = ((string)data ["roundCard"]).Split (',');
		if (array.Length != 3) 
		{
			CommonFunc.ShowMessage ( "RecoverData, roundCard not correct" );
			return;
		}

		int curUserid = int.Parse (array [0]);
		int curTileIndex = int.Parse (array [1]);
		int curTileID = int.Parse (array [2]);

		CCS_Data.Instance().recoverCurUserid = curUserid;
		CCS_Data.Instance().recoverCurTileIndex = curTileIndex;
		CCS_Data.Instance().recoverCurTileID = curTileID;

		if (NetManager.Instance().userData.GetRoomMemberDataByUserID(userid) != null)
		{
			CCS_Data.runMode = RunMode.Online;
		}
		else
		{
			CCS_Data.runMode = RunMode.Watch;
		}

		string recoverData = (string)data ["data"];

		GoRecoverData (recoverData);
		
		// This is the only place the recovery flag is cleared. It is skipped when the data is for
		// another user or roundCard is malformed, and in those cases non-212 codes keep being
		// dropped.
		NetManager.Instance().isInRecoverStatus = false;
	}

	private void GoRecoverData(string recoverData)
	{
		// If the text "empty" appears anywhere in the data, the game returns to the Hall scene
		// without restarting.
		if (recoverData.Contains ("empty")) 
		{
			// token信息出现问题，返回大厅
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Hall");
			return;
		}
			
		// 上次断线时的牌
		List<CCS_RecordData> recoverList = CCS_Data.Instance().recordDataList;
		recoverList.Clear ();
		// Placements are separated by ';' and each one has the form
		// "userid,tileID,x,y,direct,seq". For example, "1,5,0,0,0,-1;2,8,1,0,1,3;" gives two
		// records, and the empty piece after the last ';' is skipped. A piece with fewer than six
		// fields stops parsing and skips the restart.
		string [] pieces = recoverData.Split(';');
		for (int i = 0; i < pieces.Length; i++) 
		{
			if (pieces [i].Length == 0)
				continue;
			
			string [] item = pieces [i].Split (',');
			if (item.Length < 6) 
			{
				return;
			}
			CCS_RecordData newData = new CCS_RecordData ();
			newData.userid = int.Parse(item[0]);
			newData.tileID = int.Parse(item[1]);
			newData.indexX = int.Parse(item[2]);
			newData.indexY = int.Parse(item[3]);
			newData.direct = int.Parse(item[4]);
			newData.seq = int.Parse(item[5]);
			recoverList.Add( newData );
		}

		RootGameStart ();
		return;

	}

	/// <summary>
	/// Copies each entry of "players" into the room member data. The local user is always marked
	/// online, and other users are offline when onLine is 0.
	/// </summary>
	void Recv_ObserverPlayers( JsonData jsonData )
	{
		if( jsonData["players"] == null )
		{
			return;
		}
		JsonData playerList = jsonData["players"];
		for(int i = 0; i < playerList.Count; i++ )
		{
			RoomMemberData roomMemberData = new RoomMemberData();
			roomMemberData.nickName = (string)playerList[i]["nickname"];
			roomMemberData.userid = (int)playerList[i]["userid"];
			roomMemberData.iconUrl = (string)playerList[i]["avatarurl"];
			roomMemberData.level = (int)playerList[i]["level"];
			if (roomMemberData.userid == NetManager.Instance ().userData.userid) 
			{
				roomMemberData.offLine = false;
			}
			else
			{
				roomMemberData.offLine = ((int)playerList[i]["onLine"] == 0)?true:false;
			}
			NetManager.Instance().userData.UpdateRoomMemberData(roomMemberData);
		}
	}

	void Recv_ShowScores( JsonData data )
	{
		// A count of zero or less skips the whole score screen.
		if ((int)data ["count"] <= 0) {
			return;
		}
		
		// 元素以字符串表示
		List<string> winnerNameList = new List<string> ();
		List<string> nameList = new List<string> ();
		List<string> urlList = new List<string> ();
		List<int> scoreList = new List<int> ();

		// 游戏结束显示失败原因
		if (data.Contains ("surrenderPlayerId") && (data ["surrenderPlayerId"] != null)) 
		{
			int failUserId = (int)data ["surrenderPlayerId"];

			if( failUserId == NetManager.Instance().userData.userid )
			{
				CommonFunc.ShowMessage ( "你已认输..." , 2.0f );
			}
			else
			{
				string failNickName = NetManager.Instance ().userData.GetNickNameByUserid (failUserId);
				
				if( !string.IsNullOrEmpty(failNickName) )
				{
					CommonFunc.ShowMessage ( string.Format( "{0}已认输，恭喜你赢了！" , failNickName) , 2.0f );
				}
			}
		}


		// 获取胜利者
		string winnerUserids = (string)data ["winner"];
		// winner holds one id, or a comma-separated list of ids for a tie. "12,34" adds two names.
		if (winnerUserids.IndexOf (',') > -1) {
			string [] array = winnerUserids.Split (',');
			for (int i = 0; i < array.Length; i++) {
				string nickName = NetManager.Instance ().userData.GetNickNameByUserid (int.Parse (array [i]));
				winnerNameList.Add (nickName);
			}
		} 
		else 
		{
			int userid = int.Parse (winnerUserids);
			string nickName = NetManager.Instance ().userData.GetNickNameByUserid (userid);
			winnerNameList.Add (nickName);
		}

		JsonData jsonData = data ["data"];

		int curExp = 0;
		int curGold = 0;
		int curStanding = 0;

		CCS_MsgGameEnd msgGameEnd = new CCS_MsgGameEnd ();
		for(int i = 0; i < jsonData.Count; i++ )
		{
			int userid = (int)jsonData[i]["userid"];
			int score = (int)jsonData[i]["score"];
			int goldNum = (int)jsonData[i]["gold"];
			int expNum = (int)jsonData[i]["exp"];
			int standingNum = (int)jsonData[i]["standing"];

			CCS_MsgGameEnd.ScoreData scoreData = new CCS_MsgGameEnd.ScoreData ();
			scoreData.userid = userid;
			scoreData.url = NetManager.Instance ().userData.GetAvatarUrlByUserid (userid);
			scoreData.score = score;
			msgGameEnd.data.Add (scoreData);

			{
				// Exp and standings are added to the cached data of every listed room member. Gold
				// is added only to the local user.
				RoomMemberData rmd = NetManager.Instance ().userData.GetRoomMemberDataByUserID (userid);
				if (rmd != null) {
					rmd.userGameData.exp += expNum;
					rmd.userGameData.standings += standingNum;
				}
			}

			// 更新自己的金币数目
			if (userid == NetManager.Instance ().userData.userid) 
			{
				NetManager.Instance().userData.gold += goldNum;

				curExp = expNum;
				curGold = goldNum;
				curStanding = standingNum;
			}
		}
		
		// 单人模式, 获取胜利的排名
		List<int> awards = new List<int>();
		// Holds the local user's exp, gold and standing, in that order. All three stay 0 when the
		// local user has no score entry.
		awards.Add( curExp );
		awards.Add( curGold );
		awards.Add( curStanding );
		
		// Entries are sorted only when teamMode is 0. The name, url and score lists are built
		// afterwards, so they follow the final order.
		if( NetManager.Instance().userData.curRoomData.teamMode == 0 ) 
		{
			msgGameEnd.SortList ();
		}

		for(int i = 0; i < msgGameEnd.data.Count; i++ )
		{
			string nickName = NetManager.Instance().userData.GetNickNameByUserid(msgGameEnd.data[i].userid);
			nameList.Add(nickName);
			urlList.Add(msgGameEnd.data[i].url);
			scoreList.Add(msgGameEnd.data[i].score);
		}

		CCS_Data.Instance().bGameOver = true;

		ShowScores ( winnerNameList , nameList, urlList, scoreList , awards );

		// Watchers leave the room as soon as the score dialog has been shown.
		if (CCS_Data.runMode == RunMode.Watch) 
		{
			NetManager.Instance().RequestLeaveRoom();
		}
	}

	void ShowScores(List<string> winnerNameList, List<string> nameList, List<string> urlList, List<int> scoreList, List<int> awards)
	{
		GameObject gameObj = GameObject.Find ("Canvas");
		if (gameObj != null) 
		{
			Transform trans = gameObj.transform.Find("GameEnd");
			if( trans != null )
			{
				trans.gameObject.SetActive(true);
				CCS_GameEndDlg gameEndDlg = trans.GetComponent<CCS_GameEndDlg>();
				gameEndDlg.RefreshScore(winnerNameList, nameList, urlList, scoreList, awards);
				gameEndDlg.MoveInsideAnim();
				trans.GetComponent<CCS_GameEndDlg>().ResetData();
			}
		}

		// Resetting both indexes makes the next game's first deal count as a fresh start.
		net_roundCardTileIndex = -1;
		net_roundEndTileIndex = -1;
	}

	void Recv_LastIsWinner()
	{
		CommonFunc.ShowMessage ( "其他玩家掉线时间过长，您赢得了胜利" , 1.0f );
		// Only online players send the game-end message.
		if( CCS_Data.runMode == RunMode.Online )
		{
			NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
		}
	}

	// 旁观进入房间后，服务器发过来游戏数据，客户端模拟放牌
	private void Recv_ObserverData( JsonData data )
	{
		// Works like recovery, except that it forces Watch mode, refreshes the room players before
		// parsing, and leaves the recovery flag unchanged.
		int userid = (int)data ["userid"];

		// 如果不是指发给自己
		if (NetManager.Instance().userData.userid != userid) 
		{
			return;
		}

		string [] array = ((string)data ["roundCard"]).Split (',');
		if (array.Length != 3) 
		{
			CommonFunc.ShowMessage ( "ObserverData, roundCard not correct" );
			return;
		}

		int curUserid = int.Parse (array [0]);
		int curTileIndex = int.Parse (array [1]);
		int curTileID = int.Parse (array [2]);

		CCS_Data.Instance().recoverCurUserid = curUserid;
		CCS_Data.Instance().recoverCurTileIndex = curTileIndex;
		CCS_Data.Instance().recoverCurTileID = curTileID;
		
		CCS_Data.runMode = RunMode.Watch;
		Recv_ObserverPlayers( data );

		string recoverData = (string)data ["data"];
		GoRecoverData (recoverData);
	}

	#region virtual
	public void RefreshMemberStatus()
	{
		GameObject gameTop = GameObject.Find ("Canvas/GameTop"); 
		if( gameTop != null )
		{
			// 更新玩家的状态
			gameTop.GetComponent<CCS_GameTopDlg>().RefreshAllMembersOffLine();
		}
	}
	#endregion

	// 游戏开始失败
	void Recv_GameCancel()
	{
		// Closes loading and the waiting hint, then shows StartGameFailDlg under Canvas if both
		// objects exist.
		CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

		GameObject gameobj = GameObject.Find ("TileRoot");
		if (gameobj) 
		{
			// 隐藏等待提示
			gameobj.GetComponent<CCS_TilesMgr>().SetVisibleWaitingForOthers(false);
		}

		GameObject canvasObj = GameObject.Find ("Canvas");
		if (canvasObj == null) 
		{
			return;
		}

		// 显示开始游戏失败的对话框
		Transform trans = canvasObj.transform.Find("StartGameFailDlg");
		if (trans != null) 
		{
			trans.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Returns the seconds to wait before the next replay message. A placement (220) waits 2.5, or
	/// the flag-fly time plus 1.5 when an animation is pending: m_nAnimFlagFly 20 gives 3.5. Scores
	/// (214) wait 1.5, and everything else waits 3.0.
	/// </summary>
	public  float GetReplayMessageDelayTime(int code)
	{
		float deleyTime = 3.0f;

		switch( code )
		{
			case 220:
			deleyTime = 2.5f;

			// 需要根据当前动画状况看是否调整delaytime
			GameObject rootObj = GameObject.Find("/TileRoot");
			if (rootObj != null) {
				
				CCS_TilesMgr tilesMgr = rootObj.GetComponent <CCS_TilesMgr> ();
				if (tilesMgr.m_nAnimFlagFly > 0) {
					deleyTime = ((float)tilesMgr.m_nAnimFlagFly)/10f + 1.5f;
				}
			}
			break;
			case 214:
			deleyTime = 1.5f;
			break;
			case 221:
				deleyTime = 3.0f;
			break;
			default:
			deleyTime = 3.0f;
			break;
		}
		
		return deleyTime;
	}

	#region override
	/// <summary>
	/// Passes the jsonData argument on directly, so recovery here does not depend on the message
	/// switch or its recovery-mode gate.
	/// </summary>
	public override void DataSync(string message , MessageBaseBean msg , JsonData jsonData)
	{
		Recv_RecoverData( jsonData );
	}
	
	public override void RefreshMembersInRoom()
	{
		RefreshMemberStatus();
	}
	
	public override void ReceiveGift(ReceiveGiftData receiveGiftData)
	{
		if (receiveGiftData == null)
			return;
		
		// The local user's own gift plays the send animation on the GameTop dialog. Any other gift
		// plays the receive animation there.
		Transform targetTrans = GameObject.Find ("Canvas").transform.Find("GameTop");
		if (receiveGiftData.userid == NetManager.Instance().userData.userid) 
		{
			targetTrans.GetComponent<CCS_GameTopDlg> ().StartCarcassonneSendGiftAnim (receiveGiftData);
		} 
		else 
		{
			targetTrans.GetComponent<CCS_GameTopDlg>().PlayCarcassonneGiftAnim(receiveGiftData);
		}
	}

	public override void GameSceneLoadComplete()
	{
		// Scene load starts the game outside replay mode, so the run mode comes from room
		// membership.
		NetGameStart ();
	}
	#endregion
}
