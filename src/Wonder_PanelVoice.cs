/*
 * Keeps the mic and speaker button images in step with the voice controller and, when the
 * controller calls back, pushes each room member's speaking flag to the rank panel. Start
 * registers RefreshSpeakerStatus with the controller; the click handlers toggle state only in
 * Online run mode and show the state returned by the switch call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_PanelVoice : MonoBehaviour
{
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

    void Start()
    {
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    public void UpdateVoiceStates()
    {
        SetMicImageOn(GVoiceController.Instance().GetMicStatus());
        SetSpeakerImageOn(GVoiceController.Instance().GetSpeakerStatus());
    }

    public void OnClick_Mic()
    {
        // Outside Online mode the mic click only shows a message, while the speaker click below
        // returns silently.
        bool isOnNetwork = Wonder_Game.Instance().IsRunMode(new RunMode[] { RunMode.Online });
        if (!isOnNetwork)
        {
            CommonFunc.ShowMessage("对不起，您不能启用语音功能。");
            return;
        }

        // The sprite follows the value SwitchMic returns, not the sprite shown before.
        objectPaimai.transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchMic() ? sprMicOn : sprMicOff;
    }

    public void OnClick_Speak()
    {
        bool isOnNetwork = Wonder_Game.Instance().IsRunMode(new RunMode[] { RunMode.Online });
        if (!isOnNetwork)
        {
            return;
        }

        objectSpeaker.transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchSpeaker() ? sprSpeakerOn : sprSpeakerOff;
    }

    private void RefreshSpeakerStatus()
    {
        List<RoomMemberData> userDataList = NetManager.Instance().userData.roomMemberDataList;
        // A null or empty member list leaves the rank panel unchanged.
        if (userDataList == null || userDataList.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < userDataList.Count; i++)
        {
            Wonder_PlayerData playerData = Wonder_Game.Instance().GetPlayerDataByUserid(userDataList[i].userid);
            // Members with no player data are skipped, and the rank panel is updated only when its
            // flag for that seat differs from the member's status.
            if (playerData != null && userDataList[i].speakStatus != Wonder_Game.Instance().panelRank.IsSpeaking(playerData.gameSeatNum))
            {
                Wonder_Game.Instance().panelRank.UpdateSpeakerStatus(playerData.gameSeatNum, userDataList[i].speakStatus);
            }
        }
    }

    /// <summary>
    /// These setters only change images and never toggle the controller; UpdateVoiceStates uses
    /// them to match the controller's current state.
    /// </summary>
    public void SetMicImageOn(bool isOn)
    {
        objectPaimai.transform.GetComponent<Image>().sprite = isOn ? sprMicOn : sprMicOff;
    }

    public void SetSpeakerImageOn(bool isOn)
    {
        objectSpeaker.transform.GetComponent<Image>().sprite = isOn ? sprSpeakerOn : sprSpeakerOff;
    }
}
