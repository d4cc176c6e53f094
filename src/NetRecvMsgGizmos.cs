/*
 * Passes this game's network events to the Gizmos_GameControl component on the scene object named
 * "Root", and does nothing when either is missing. A data sync first calls InitGame and then
 * handles the message as an in-game one. A member refresh updates the players, and in replay mode
 * it schedules the next replay step after two seconds. ResetBeforeLoadScence copies the run mode
 * and the current room's settings into AlvaraBaseGameControl's static fields.
 */
using UnityEngine;

public class NetRecvMsgGizmos: NetRecvMsgBase {
	public override void RecvMessageInGame (string message, MessageBaseBean msg)
	{
		GameObject l_goRoot = GameObject.Find ("Root");

		if (l_goRoot == null)
			return;

		Gizmos_GameControl l_comGame = l_goRoot.GetComponent<Gizmos_GameControl> ();

		if (l_comGame == null)
			return;

		l_comGame.ReceiveMessage (message);
	}

	public void RecvFlushPlayersStatu()
	{
		GameObject l_goRoot = GameObject.Find ("Root");
		if (l_goRoot == null)
			return;

		Gizmos_GameControl l_comGame = l_goRoot.GetComponent<Gizmos_GameControl> ();
		if (l_comGame == null) {
			return;
		}

		l_comGame.RefreshOnlineGamePlayers ();
		// A replay's 101 is a step of its own: the next one is asked for as after a game message.
		if (AlvaraBaseGameControl.mode == RunMode.Replay)
			l_comGame.Invoke ("InvokeRunNextReplayMsg", 2);
	}


	public override void DataSync(string message, MessageBaseBean msg, LitJson.JsonData jsonData) {
		GameObject l_goRoot = GameObject.Find ("Root");
		if (l_goRoot == null)
			return;

		Gizmos_GameControl l_comGame = l_goRoot.GetComponent<Gizmos_GameControl> ();
		if (l_comGame == null) 
			return;
		// InitGame runs before the message is passed on, so the synced data is applied to a
		// freshly initialised game.
		l_comGame.InitGame ();
		RecvMessageInGame(message,null);
	}

	public override void RefreshMembersInRoom() {
		RecvFlushPlayersStatu();
	}

	public override void ReceiveGift(ReceiveGiftData receiveGiftData) {
		if(receiveGiftData==null) return;
		GameObject goLoadGame = GameObject.Find ("Root");
		if(goLoadGame!=null) {
			Gizmos_GameControl loadGameControl = goLoadGame.GetComponent<Gizmos_GameControl>();
			if(loadGameControl!=null) {
				// When the gift's userid matches the local user, PlaySendGift runs; any other id
				// runs PlayCatanGiftAnim.
				if (receiveGiftData.userid == NetManager.Instance().userData.userid)
				{
					loadGameControl.PlaySendGift(receiveGiftData);
				}
				else 
				{
					loadGameControl.PlayCatanGiftAnim(receiveGiftData);
				}
			}
		}
	}


	public override void GameSceneLoadComplete() {

	}

	public static void ResetBeforeLoadScence (RunMode mode) {
		AlvaraBaseGameControl.mode = mode;
		// curRoomData's fields are read without a null check, so curRoomData must already be set.
		AlvaraBaseGameControl.title = NetManager.Instance().userData.curRoomData.title;
		AlvaraBaseGameControl.playerNum = NetManager.Instance().userData.curRoomData.maxNum;
		AlvaraBaseGameControl.timeout = NetManager.Instance().userData.curRoomData.timeOut;
	}



}
