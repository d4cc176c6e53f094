/*
 * Shows and toggles the voice chat microphone and speaker icons through GVoiceController, and
 * keeps each player panel's speaking indicator matched to room member data. Start registers
 * RefreshSpeakerStatus as the controller callback, the two click handlers flip a state and draw
 * the state returned, and UpdateVoiceStates redraws both icons from the controller. The microphone
 * icon is the Image on this object and the speaker icon is the Image on objectSpeaker.
 */
using UnityEngine;
using UnityEngine.UI;

public class Art_PanelVoice : MonoBehaviour
{
	[SerializeField] private Sprite sprMicOn;
	[SerializeField] private Sprite sprMicOff;

	[SerializeField] private Sprite sprSpeakerOn;
	[SerializeField] private Sprite sprSpeakerOff;

	[SerializeField] private GameObject objectSpeaker;//扬声器

    // Use this for initialization
    void Start()
    {
		//初始化语音回调
		GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }


	//更新语音状态
	public void UpdateVoiceStates()
	{
		//更新麦克风状态
		SetMicImageOn(GVoiceController.Instance().GetMicStatus());
		//更新扬声器状态
		SetSpeakerImageOn(GVoiceController.Instance().GetSpeakerStatus());
	}

	/// <summary>
	/// 打开关闭说话
	/// </summary>
	public void OnClick_Mic()
	{
		Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");

		// Outside online run mode the microphone toggle is refused with a message and the icon
		// stays as it is; the speaker toggle has no such check.
		if (!Art_Game.Instance().IsRunMode(RunMode.Online)) //还没有进入房间
		{
			CommonFunc.ShowMessage("对不起，您不能启用语音功能。");
			return;
		}

		transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchMic() ? sprMicOn : sprMicOff;

	}

	/// <summary>
	/// 打开关闭扬声器
	/// </summary>
	public void OnClick_Speak()
	{
		Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");

		objectSpeaker.transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchSpeaker() ? sprSpeakerOn : sprSpeakerOff;
	}

	/// <summary>
	/// 刷新状态的回调
	/// </summary>
	private void RefreshSpeakerStatus()
	{
		// For each non-null player panel, the member with the same userid is found and the panel
		// is updated only when its speaking state differs; the search stops at the first match,
		// and a null member list skips everything.
		var memList = NetManager.Instance().userData.roomMemberDataList;

		if (Art_Game.Instance().panelPlayers != null && Art_Game.Instance().panelPlayers.Count > 0)
		{
			for (int x = 0; x < Art_Game.Instance().panelPlayers.Count; x++)
			{
				Art_PanelPlayerInfo temPanel = Art_Game.Instance().panelPlayers[x];
				if (temPanel != null && memList != null)
				{
					for (int i = 0; i < memList.Count; i++)
					{
						if (memList[i].userid == temPanel.GetPlayerID())
						{
							if (memList[i].speakStatus != temPanel.IsSpeaking())
							{
								temPanel.UpdateSpeakStatus(memList[i].speakStatus);
							}

							break;
						}
					}
				}
			}
		}

	}

	//显示麦克风状态
	public void SetMicImageOn(bool isOn)
	{
		if (isOn)
		{
			transform.GetComponent<Image>().sprite = sprMicOn;
		}
		else
		{
			transform.GetComponent<Image>().sprite = sprMicOff;
		}
	}

	//显示扬声器状态
	public void SetSpeakerImageOn(bool isOn)
	{
		if (isOn)
		{
			objectSpeaker.transform.GetComponent<Image>().sprite = sprSpeakerOn;
		}
		else
		{
			objectSpeaker.transform.GetComponent<Image>().sprite = sprSpeakerOff;
		}
	}
}
