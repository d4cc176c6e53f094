/*
 * Routes Citadels game messages from the network layer to one callback object, which the
 * constructor looks up on the scene object named "Game". RecvMessageInGame parses the JSON body
 * once and uses the message code to turn named fields into typed arguments for the matching
 * callback method. Until GameSceneLoadComplete sets the shared static Cita_Game.gameScenceFine
 * flag, every message except code 100 is dropped. ResetBeforeLoadCitadels clears that flag and
 * picks the run mode, so it has to run before the scene loads. Data sync, gift and room-refresh
 * events from the base class go to the callback or to the Cita_Game instance.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * 接收消息的回调接口
 * */
public interface INetRecvMsgCitadelsCallback
{
	/// <summary>
	/// Each method receives one server message that is already deserialized. NetRecvMsgCitadels
	/// calls exactly one of them per handled code.
	/// </summary>
	void OnRecvInitGameInfo(List<Cita_PlayerData> playerDatas, Cita_TableData tableData);
	void OnRecvInitNewRound(Cita_TableData tableData);
	void OnRecvSelectHeroRoleStart(int userid, int timeout, bool isLast);
	void OnRecvSelectHeroRoleComplete(int userid, int heroid, bool isLast);
	void OnRecvPlayerActionStart(int heroid, int timeout);
	void OnRecvPlayerActionComplete(int userid, int heroid);
	void OnRecvPlayerActionPickCoin(int userid);
	void OnRecvPlayerActionPickCardAskfor(int userid, List<int> cards);
	void OnRecvPlayerActionPickCardComplete(int userid, int cardid);
	void OnRecvPlayerActionBuildCard(int userid, int cardid);
	void OnRecvPlayerActionUseSkill(int userid, Cita_SkillData skilldata, Cita_SkillResult skillresult);
	void OnRecvGameOver(List<Cita_GameOverPlayerResult> gameOver);
	void OnRecvGameDataSyn(int synUserid, Cita_GameRecoverData gameRecoverData);
	void OnRecvPlayerDataError(int userid, string dataerror);
}

public class NetRecvMsgCitadels : NetRecvMsgBase
{
	/// <summary>
	/// The single receiver of every dispatched message. The constructor sets it when a Cita_Game
	/// component exists, and setNetRecvMessageCallback can set it too. It has to be set before any
	/// message gets past the gate in RecvMessageInGame.
	/// </summary>
	public INetRecvMsgCitadelsCallback recvMessageCallback;

	public void setNetRecvMessageCallback(INetRecvMsgCitadelsCallback recvMessageCallback)
	{
		this.recvMessageCallback = recvMessageCallback;
	}

	public override void RecvMessageInGame( string message , MessageBaseBean msg )
	{
		
		Debug.Log ("NetRecvMsgCitadels RecvMessageInGame");
		// Before the scene reports loaded, only code 100 gets through here. Everything else is
		// thrown away, not queued.
		if (!Cita_Game.gameScenceFine) 
		{
			if (msg.code != 100) 
			{
				return;
			}
		}

		// The body is parsed once. Each case reads its fields by name, and nested objects are
		// written back out with ToJson so that JsonMapper can map them onto typed classes.
		JsonData jsonData = JsonMapper.ToObject( msg.body );
		switch ( msg.code ) 
		{
			case 301:
				recvMessageCallback.OnRecvInitGameInfo(JsonMapper.ToObject<List<Cita_PlayerData>>(jsonData["playerDatas"].ToJson()), JsonMapper.ToObject<Cita_TableData>(jsonData["tableData"].ToJson()));
				break ;
			// 新的一轮开始
			case 302:
				recvMessageCallback.OnRecvInitNewRound(JsonMapper.ToObject<Cita_TableData>(jsonData["tableData"].ToJson()));
				break ;
			case 303:
				recvMessageCallback.OnRecvSelectHeroRoleStart((int)jsonData["userid"], (int)jsonData["timeout"], (bool)jsonData["isLast"]);
				break ;
			case 304:
				recvMessageCallback.OnRecvSelectHeroRoleComplete((int)jsonData["userid"], (int)jsonData["heroid"], (bool)jsonData["isLast"]);
				break ;
			case 305:
				recvMessageCallback.OnRecvPlayerActionStart((int)jsonData["heroid"], (int)jsonData["timeout"]);
				break ;
			case 306:
				recvMessageCallback.OnRecvPlayerActionComplete((int)jsonData["userid"], (int)jsonData["heroid"]);
				break ;
			case 307:
				recvMessageCallback.OnRecvPlayerActionPickCoin((int)jsonData["userid"]);
				break ;
			case 308:
				recvMessageCallback.OnRecvPlayerActionPickCardAskfor((int)jsonData["userid"], JsonMapper.ToObject<List<int>>(jsonData["cards"].ToJson()));
				break ;
			case 309:
				recvMessageCallback.OnRecvPlayerActionPickCardComplete((int)jsonData["userid"], (int)jsonData["cardid"]);
				break ;
			case 310:
				recvMessageCallback.OnRecvPlayerActionBuildCard((int)jsonData["userid"], (int)jsonData["cardid"]);
				break ;
			case 311:
				recvMessageCallback.OnRecvPlayerActionUseSkill((int)jsonData["userid"], JsonMapper.ToObject<Cita_SkillData>(jsonData["skilldata"].ToJson()), JsonMapper.ToObject<Cita_SkillResult>(jsonData["skillresult"].ToJson()));
				break ;
			// Game over arrives as code 125, outside the 301–311 range used for play messages.
			case 125:
				recvMessageCallback.OnRecvGameOver(JsonMapper.ToObject<List<Cita_GameOverPlayerResult>>(jsonData["gameOver"].ToJson()));
				break ;
			case 500:
				recvMessageCallback.OnRecvPlayerDataError((int)jsonData["userid"], (string)jsonData["dataError"]);
				break ;
		}
	}

	#region virtual
	/// <summary>
	/// Reads userid and gameRecoverData from msg.body. Nothing happens when no callback is
	/// registered.
	/// </summary>
	public override void DataSync(string message , MessageBaseBean msg , JsonData jsonData)
	{
		if (recvMessageCallback != null) 
		{
			JsonData msgResult = JsonMapper.ToObject (msg.body);
			recvMessageCallback.OnRecvGameDataSyn((int)msgResult["userid"], JsonMapper.ToObject<Cita_GameRecoverData>(msgResult["gameRecoverData"].ToJson()));
		}
	}

	/// <summary>
	/// Opens the gate in RecvMessageInGame, so gameplay codes are handled from now on.
	/// </summary>
	public override void GameSceneLoadComplete()
	{
		Cita_Game.gameScenceFine = true;
	}

	/// <summary>
	/// Gifts from the local user play the send animation. Gifts for anyone else play the receive
	/// animation.
	/// </summary>
	public override void ReceiveGift(ReceiveGiftData receiveGiftData)
	{
		if (receiveGiftData == null || Cita_Game.Instance() == null)
			return;
		
		if (receiveGiftData.userid == NetManager.Instance().userData.userid) 
		{
			Cita_Game.Instance().PlaySendGiftAnim(receiveGiftData);
		} 
		else 
		{
			Cita_Game.Instance().PlayReceiveGiftAnim(receiveGiftData);
		}
	}

	/// <summary>
	/// Closes the message gate and chooses the run mode. Replay reopens the gate at once and runs
	/// as Watch. Otherwise a room with maxNum 1 runs as Single, a room that lists the local user as
	/// a member runs as Online, and anyone else watches.
	/// </summary>
	public static void ResetBeforeLoadCitadels(RunMode mode)
	{
		Cita_Game.gameScenceFine = false;
		if (mode == RunMode.Replay) 
		{
			Cita_Game.gameScenceFine = true;
			Cita_Game.SetRunMode (RunMode.Watch);
		} 
		else 
		{
			UserData tmpUserData = NetManager.Instance ().userData;
			if (tmpUserData.curRoomData.maxNum == 1) 
			{
				Cita_Game.SetRunMode (RunMode.Single);
			} 
			else if (tmpUserData.GetIndexOfRoomMemberDataByUserID(tmpUserData.userid) >= 0)
			{
				Cita_Game.SetRunMode (RunMode.Online);
			}
			else
			{
				Cita_Game.SetRunMode(RunMode.Watch);
			}
		}
	}

	public override void RefreshMembersInRoom()
	{
		Cita_Game.Instance ().OnRecvFlushRoomPlayers ();
	}
	#endregion
	
	/// <summary>
	/// Binds to the Cita_Game component only if the "Game" object and the component both exist when
	/// this runs. Otherwise the callback stays unset until setNetRecvMessageCallback is called.
	/// </summary>
	public NetRecvMsgCitadels()
	{
		GameObject gameObject = GameObject.Find ("Game");
		if (gameObject != null) {
			Cita_Game citaGame = gameObject.GetComponent<Cita_Game> ();
			if (citaGame != null) {
				setNetRecvMessageCallback (citaGame);
			}
		}
	}
}
