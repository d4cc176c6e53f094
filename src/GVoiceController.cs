/*
 * Wraps a real-time voice chat engine in one persistent controller that manages room membership,
 * microphone and speaker for the current player. Setup gets the engine, sets the app info,
 * initialises it, switches to real-time mode and subscribes the join, quit and member-voice
 * handlers; Update then polls the engine every frame so those handlers run. Joins and quits are
 * tracked by two records: curEvent holds the request in flight or the settled state, and nextEvent
 * holds one request queued behind it. The completion handlers move both records forward. Opening
 * the mic or speaker runs Setup if needed and asks to join the room recorded by JoinRoom.
 */
using UnityEngine;
using System.Collections.Generic;
using gcloud_voice;
using UnityEngine.SceneManagement;

public class GVoiceController : MonoBehaviour
{
	/// <summary>
	/// Null until Setup gets the engine; every engine call is guarded against null.
	/// </summary>
	private IGCloudVoice sVoiceEngine;
	/// <summary>
	/// Set true only when Init returns 0; polling, mode changes, joins and quits all require it.
	/// </summary>
	private bool IsInited = false;
	private bool IsMicOn = false;
	private bool IsSpeakerOn = false;
	/// <summary>
	/// In watch mode SwitchMic refuses to toggle and a completed join does not open the mic.
	/// </summary>
	private bool IsGameWatchMode = false;

	/// <summary>
	/// Set by JoinRoom and used by OpenMic and OpenSpeaker as the room to join; joinedRoom records
	/// the last name passed to realJoinRoom.
	/// </summary>
	private string currentRoomName = "";
	private string joinedRoom = "";

	//////////////////////////////语音命令/////////////////////////////////
	private enum VoiceStatus
	{
		RequestJoin,
		JoinComplete,
		RequestQuit,
		QuitComplete,
	}
	private class VoiceEvent
	{
		public VoiceStatus status;
		public string roomName;

		public VoiceEvent(VoiceStatus v, string s)
		{
			status = v;
			roomName = s;
		}
	}
	/// <summary>
	/// nextEvent.status QuitComplete means nothing is queued, and queuing a new request overwrites
	/// any earlier one, so at most one request waits.
	/// </summary>
	private VoiceEvent curEvent = new VoiceEvent(VoiceStatus.QuitComplete, "") ;
	private VoiceEvent nextEvent = new VoiceEvent(VoiceStatus.QuitComplete, "") ;

	public delegate void RefreshSpeakerCallback();
	private RefreshSpeakerCallback _refreshSpeakerCallback = null;

	public bool GetMicStatus()
	{
		return IsMicOn;
	}

	public bool GetSpeakerStatus()
	{
		return IsSpeakerOn;
	}

	public void InitCallback(RefreshSpeakerCallback func)
	{
		_refreshSpeakerCallback = func;
	}

	public void ResetCallback()
	{
		_refreshSpeakerCallback = null;
	}

	private static GVoiceController instance;

	public static GVoiceController Instance()
	{		
		return instance;
	}

	/// <summary>
	/// The first instance survives scene loads and later copies destroy their own GameObject, so
	/// Instance() keeps returning the first.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			//不被Destroy
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			//销毁挂件
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Each step stops on a nonzero result; handlers are subscribed only after Init succeeds, and a
	/// failed SetAppInfo leaves IsInited unchanged.
	/// </summary>
	public void Setup()
	{
		if (sVoiceEngine == null)
		{
			sVoiceEngine = IGCloudVoice.GCloudVoice.GetEngine();
		}
		if (sVoiceEngine == null)
		{
			CommonFunc.ShowMessage("语音模块启动失败", 0, null);
			return;
		}
		sVoiceEngine.EnableLog(false);
		string appKey_ = "YOUR_GVOICE_APP_KEY";
		string appId_ = "YOUR_GVOICE_APP_ID";
		// The player's user id from NetManager identifies this client to the engine, so
		// NetManager's user data must already be filled.
		string gameUserId = NetManager.Instance().userData.userid.ToString();
		int rlt = sVoiceEngine.SetAppInfo(appId_, appKey_, gameUserId);
		if (rlt != 0)
		{
			return;
		}

		rlt = sVoiceEngine.Init();
		if (rlt == 0)
		{
			IsInited = true;
		}
		else
		{
			IsInited = false;
			return;
		}
		SetRealTimeMode();

		sVoiceEngine.OnJoinRoomComplete += JoinRoomCompleteCallback;
		sVoiceEngine.OnQuitRoomComplete += QuitRoomCompleteCallback;
		sVoiceEngine.OnMemberVoice += MemberVoiceCallback;
	}

	private void Update()
	{
		if (sVoiceEngine != null && IsInited)
		{
			// Engine completion events are delivered during Poll, so without this call no join,
			// quit or voice callback ever runs.
			sVoiceEngine.Poll();
		}
	}

	private void SetRealTimeMode()
	{
		if (sVoiceEngine != null && IsInited)
		{
			int rlt = sVoiceEngine.SetMode(GCloudVoiceMode.RealTime);
		}
	}

	private void SetMessageMode()
	{
		if (sVoiceEngine != null && IsInited)
		{
			int rlt = sVoiceEngine.SetMode(GCloudVoiceMode.Messages);
		}
	}

	private void SetRsttMode()
	{
		if (sVoiceEngine != null && IsInited)
		{
			int rlt = sVoiceEngine.SetMode(GCloudVoiceMode.RSTT);
		}
	}

	public void HandleApplicationPause(bool bPauseStatus)
	{
		if (bPauseStatus)
		{
			PauseVoice();
		}
		else
		{
			ResumeVoice();
		}
	}

	private void ResumeVoice()
	{
		if (sVoiceEngine != null)
		{
			sVoiceEngine.Resume();
		}
	}

	private void PauseVoice()
	{
		if (sVoiceEngine != null)
		{
			sVoiceEngine.Pause();
		}
	}

	/// <summary>
	/// Only records the room name; the engine join happens later in realJoinRoom, when the mic or
	/// speaker is opened.
	/// </summary>
	public void JoinRoom(string roomName)
	{
		currentRoomName = roomName;
	}

	/// <summary>
	/// Starts a join with a 10000 timeout only when settled; a repeat for the join already in
	/// flight cancels any queued request, and any other room is queued. Example: joining "A" is in
	/// flight and realJoinRoom("B") runs, so nextEvent becomes RequestJoin "B"; when "A" succeeds,
	/// the callback sees the queued join and quits "A" first.
	/// </summary>
	public void realJoinRoom(string roomName)
	{
		if (sVoiceEngine == null || IsInited == false)
		{
			return;
		}
		if (string.IsNullOrEmpty(roomName))
		{
			return;
		}
		joinedRoom = roomName;
		if(curEvent.status == VoiceStatus.QuitComplete)
		{
			curEvent.status = VoiceStatus.RequestJoin;
			curEvent.roomName = roomName;
            int rlt = sVoiceEngine.JoinTeamRoom(roomName, 10000);
		}
		else if (curEvent.status == VoiceStatus.RequestJoin && curEvent.roomName == roomName)
		{
			nextEvent.status = VoiceStatus.QuitComplete;
		}
		else
		{
			nextEvent.status = VoiceStatus.RequestJoin;
			nextEvent.roomName = roomName;
		}
	}

	/// <summary>
	/// Nothing happens when no room is held; only a completed join is quit directly, with mic and
	/// speaker closed first, and during an in-flight request the quit is queued instead.
	/// </summary>
	public void QuitRoom()
	{
		if (sVoiceEngine == null || IsInited == false)
		{
			return;
		}
		if(curEvent.status == VoiceStatus.QuitComplete)
		{
			return;
		}
		if (string.IsNullOrEmpty(curEvent.roomName))
		{
			return;
		}
		if (curEvent.status == VoiceStatus.JoinComplete)
		{
			CloseMic();
			CloseSpeaker();
			curEvent.status = VoiceStatus.RequestQuit;

            int rlt = sVoiceEngine.QuitRoom(curEvent.roomName, 10000);
        }
        else
		{
			nextEvent.status = VoiceStatus.RequestQuit;
		}
	}

	/// <summary>
	/// On success a queued quit is cleared and performed, and a queued join first quits this room;
	/// only with nothing queued are the speaker and mic set, the hall room dialog refreshed and the
	/// member id sent to the server.
	/// </summary>
	private void JoinRoomCompleteCallback(gcloud_voice.GCloudVoiceCompleteCode code, string roomName, int memberID)
	{
		if (GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC == code)
		{
			curEvent.status= VoiceStatus.JoinComplete;
			if (nextEvent.status == VoiceStatus.RequestQuit)
			{
				nextEvent.status = VoiceStatus.QuitComplete;
				QuitRoom();
			}
			else if (nextEvent.status == VoiceStatus.RequestJoin)
			{
				QuitRoom();
			}
			else
			{
				OpenSpeaker();
				// The preference key is the user id followed by "_closeMic".
				if (PlayerPrefs.GetInt(string.Format("{0}_closeMic", NetManager.Instance().userData.userid)) == 1)
				{
					if (!IsGameWatchMode)
                        OpenMic();
				}
				else
                    CloseMic();
				Scene curScene = SceneManager.GetActiveScene();
				if (curScene.name == "Hall")
				{
					GameObject roomDlgObj = GameObject.Find("/Canvas/Room");
					if (roomDlgObj != null)
					{
						roomDlgObj.GetComponent<RoomDlg>().RefreshVoiceStatus();
					}
				}
				NetManager.Instance().netSendMsg.Send_VoiceMemberIDChange(memberID);
			}
		}
		else
		{
			// Both records are reset on failure so the next realJoinRoom starts a fresh join; a
			// network error gets its own message.
			curEvent.status = VoiceStatus.QuitComplete;
			nextEvent.status = VoiceStatus.QuitComplete;
			string strRltText = "连接语音服务器出现错误";
			if (GCloudVoiceCompleteCode.GV_ON_NET_ERR == code)
			{
				strRltText = "网络欠佳，连接语音服务器出现错误";
			}
			CommonFunc.ShowMessage(strRltText, 0, null);
		}
	}

	private void QuitRoomCompleteCallback(gcloud_voice.GCloudVoiceCompleteCode code, string roomName, int memberID)
	{
		if (code == GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC)
		{
			// A queued join is consumed here by recording its room name through JoinRoom.
			curEvent.status = VoiceStatus.QuitComplete;
			if (nextEvent.status == VoiceStatus.RequestJoin)
			{
				nextEvent.status = VoiceStatus.QuitComplete;
				JoinRoom(nextEvent.roomName);
			}
		}
	}

    /// <summary>
    /// members is a flat array of id and status pairs and count is the number of pairs; the break
    /// keeps id+1 inside the array. Example: {7,1,9,0} with count 2 marks member 7 as speaking and
    /// member 9 as silent. Ids of 0 or less are never matched.
    /// </summary>
    private void MemberVoiceCallback(int[] members, int count)
	{
		List<RoomMemberData> roomMembers = NetManager.Instance().userData.roomMemberDataList;
		for (int i = 0; i < count; i++)
		{
			int id = i * 2 ;
			if (id >= members.Length - 1)
			{
				break;
			}
			for (int j = 0; j < roomMembers.Count; j++)
			{
				if (roomMembers[j].voiceMemberID > 0 && roomMembers[j].voiceMemberID == members[id])
				{
					roomMembers[j].speakStatus = members[id+1] > 0 ? true : false;
				}
			}
		}
		if (_refreshSpeakerCallback != null)
		{
			_refreshSpeakerCallback();
		}
	}

	/// <summary>
	/// IsMicOn follows the engine result, so a failed OpenMic leaves it false.
	/// </summary>
	private void OpenMic()
	{
		if (!IsInited)
		{
			Setup();
		}

		realJoinRoom(currentRoomName);

      	if (sVoiceEngine != null && IsInited && !IsMicOn)
		{
			int rlt = sVoiceEngine.OpenMic();
			if (rlt == 0)
			{
				IsMicOn = true;
			}
			else
			{
				IsMicOn = false;
			}
		}
	}

	/// <summary>
	/// Closing mirrors opening: the flag becomes false only when the engine reports success.
	/// </summary>
	private void CloseMic()
	{
		if (sVoiceEngine != null && IsInited && IsMicOn)
		{
			int rlt = sVoiceEngine.CloseMic();
			if (rlt == 0)
			{
				IsMicOn = false;
			}
			else
			{
				IsMicOn = true;
			}
		}
	}

	private void OpenSpeaker()
	{
        if (!IsInited)
        {
            Setup();
        }

		realJoinRoom(currentRoomName);

		if (sVoiceEngine != null && IsInited && !IsSpeakerOn)
		{
			int rlt = sVoiceEngine.OpenSpeaker();
			if (rlt == 0)
			{
				IsSpeakerOn = true;
			}
			else
			{
				IsSpeakerOn = false;
			}
		}
	}

	private void CloseSpeaker()
	{
		if (sVoiceEngine != null && IsInited && IsSpeakerOn)
		{
			int rlt = sVoiceEngine.CloseSpeaker();
			if (rlt == 0)
			{
				IsSpeakerOn = false;
			}
			else
			{
				IsSpeakerOn = true;
			}
		}
	}

	/// <summary>
	/// Returns the mic state after toggling; in watch mode it returns false without touching the
	/// mic.
	/// </summary>
	public bool SwitchMic()
	{
        if (IsGameWatchMode)
        {
            return false;
        }
        
		if (IsMicOn)
		{
			CloseMic();
		}
		else
		{
			OpenMic();
		}

		return IsMicOn;
	}

	public bool SwitchSpeaker()
	{
		if (IsSpeakerOn)
		{
			CloseSpeaker();
		}
		else
		{
			OpenSpeaker();
		}

		return IsSpeakerOn;
	}

	/// <summary>
	/// Entering watch mode closes an open mic before setting the flag.
	/// </summary>
	public void SetWatchMode(bool bWatch)
	{
        if (bWatch && IsMicOn)
            CloseMic();
		IsGameWatchMode = bWatch;
	}
}
