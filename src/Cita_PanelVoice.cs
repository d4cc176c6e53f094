/*
 * Drives the voice bar's mic and speaker buttons. Clicking a button toggles the GVoice mic or
 * speaker, but only in Online mode, and sets the button sprite to the state the controller
 * returns. UpdateVoiceStates repaints both buttons from the controller's current state. The
 * callback registered in Start copies each room member's speak status into that member's player
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelVoice : MonoBehaviour
{
	[SerializeField]
	private Sprite sprMicOn, sprMicOff, sprSpeakerOn, sprSpeakerOff;
	[SerializeField]
	private GameObject objectSpeaker, objectPaimai;
	// Use this for initialization
	void Start()
	{
		GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
	}

	public void UpdateVoiceStates()
	{
		SetMicImageOn(GVoiceController.Instance().GetMicStatus());
		SetSpeakerImageOn(GVoiceController.Instance().GetSpeakerStatus());
	}

	/// <summary>
	/// 按钮Mic点击处理。
	/// </summary>
	public void OnClick_Mic()
	{
		// Outside Online mode the mic click only shows a message, whereas the speaker click just
		// returns.
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online))
		{
			CommonFunc.ShowMessage("对不起，您不能启用语音功能。", 0f, null);
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		// The sprite follows the state SwitchMic returns, not the sprite shown before.
		bool isOn = GVoiceController.Instance().SwitchMic();
		objectPaimai.transform.GetComponent<Image>().sprite = isOn ? sprMicOn : sprMicOff;
	}

	/// <summary>
	/// 按钮Speaker点击处理。
	/// </summary>
	public void OnClick_Speak()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online)) return;
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		bool isOn = GVoiceController.Instance().SwitchSpeaker();
		objectSpeaker.transform.GetComponent<Image>().sprite = isOn ? sprSpeakerOn : sprSpeakerOff;
	}

	/// <summary>
	/// 刷新扬声器状态。
	/// </summary>
	private void RefreshSpeakerStatus()
	{
		List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
		// A null or empty member list means there is nothing to update.
		if (roomMemberDataList == null || roomMemberDataList.Count <= 0) return;
		for (int i = 0; i < roomMemberDataList.Count; i++)
		{
			Cita_PanelPlayer panel = Cita_Game.Instance().GetPanelPlayerByUserid(roomMemberDataList[i].userid);
			// Members without a panel are skipped, and a panel is updated only when its state
			// differs.
			if (panel != null && roomMemberDataList[i].speakStatus != panel.IsSpeaking())
			{
				panel.UpdateSpeakStatus(roomMemberDataList[i].speakStatus);
			}
		}
	}

	/// <summary>
	/// 设置按钮Mic Sprite状态
	/// </summary>
	public void SetMicImageOn(bool isOn)
	{
		objectPaimai.transform.GetComponent<Image>().sprite = isOn ? sprMicOn : sprMicOff;
	}

	/// <summary>
	/// 设置按钮Speaker Sprite状态
	/// </summary>
	public void SetSpeakerImageOn(bool isOn)
	{
		objectSpeaker.transform.GetComponent<Image>().sprite = isOn ? sprSpeakerOn : sprSpeakerOff;
	}
}
