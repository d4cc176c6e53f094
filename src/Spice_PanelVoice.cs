/*
 * Voice chat controls for the table: mic and speaker toggle buttons whose sprites follow
 * GVoiceController state, plus per-player speaking indicators kept current through a callback.
 * Start registers RefreshSpeakerStatus with the controller. That callback walks the room members
 * and updates each player panel whose speaking state has changed. Toggles take effect only in
 * online mode.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class Spice_PanelVoice : MonoBehaviour {

	[SerializeField]
	private Sprite sprMicOn;

	[SerializeField]
	private Sprite sprMicOff;

	[SerializeField]
	private Sprite sprSpeakerOn;

	[SerializeField]
	private Sprite sprSpeakerOff;

	[SerializeField]
	private GameObject objectSpeaker;

	[SerializeField]
	private GameObject objectPaimai;

    private void Start()
    {
        // The callback is registered once, when this component starts.
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
	}

	// 根据状态设置图标
	public void UpdateVoiceStates() {
		// Reads both states from the controller and sets the icons without toggling anything.
		SetMicImageOn(GVoiceController.Instance().GetMicStatus());
		SetSpeakerImageOn(GVoiceController.Instance().GetSpeakerStatus());
	}

	//点击麦克风
	public void OnClick_Mic() {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_common");

        if (Spice_Game.Instance().IsRunMode(RunMode.Online))
        {
            // SwitchMic's return value picks the sprite, so the icon shows the state after the
            // toggle. objectPaimai holds the mic icon.
            objectPaimai.transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchMic() ? sprMicOn : sprMicOff;
        }
        else
        {
            CommonFunc.ShowMessage("对不起，您不能启用语音功能。");
        }
	}


	//点击扩音器
	public void OnClick_Speak() {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_common");

        // Outside online mode a speaker click does nothing beyond the sound, without the message
        // the mic button shows.
        if (!Spice_Game.Instance().IsRunMode(RunMode.Online))
        {
            return;
        }	

		objectSpeaker.transform.GetComponent<Image> ().sprite = GVoiceController.Instance().SwitchSpeaker() ? sprSpeakerOn : sprSpeakerOff;
	}

    //更新语音天蓝色扩散状态
    void RefreshSpeakerStatus()
    {

        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;

        // A null or empty member list ends the refresh early.
        if (roomMemberDataList == null || roomMemberDataList.Count <= 0)
        {
            return;
        }

		for (int index = 0; index < roomMemberDataList.Count; index++) {

			Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(roomMemberDataList[index].userid);

			// Members with no player panel are skipped.
			if(panelPlayer != null){

				// A panel is updated only when its speaking state differs from the member's, so
				// unchanged panels are left alone.
				if(roomMemberDataList[index].speakStatus != panelPlayer.IsSpeaking()){

					panelPlayer.UpdateSpeakStatus(roomMemberDataList[index].speakStatus);
				}
			}
		}
    }


    public void SetMicImageOn(bool isOn)
    {
        this.objectPaimai.transform.GetComponent<Image>().sprite = isOn ? sprMicOn : sprMicOff;
    }

    public void SetSpeakerImageOn(bool isOn)
    {
        this.objectSpeaker.transform.GetComponent<Image>().sprite = isOn ? sprSpeakerOn : sprSpeakerOff;
    }
}
