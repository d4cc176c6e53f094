/*
 * Voice-chat controls and speaking indicators for the match. Buttons toggle the microphone and
 * loudspeaker through GVoiceController, and a callback from it refreshes an ImageSpeak marker on
 * each player's panel. Init must pass the player panels, indexed by seat, before that callback can
 * show anything. Background music is paused while the microphone is on, or while a refresh turns a
 * speaker's marker on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Manila;

public class PanelSpeaker : MonoBehaviour
{
    private const int SPEAKER_STATE_ON = 1;
    private const int SPEAKER_STATE_OFF = 0;
    [SerializeField] private Sprite sprSpeakOff;
    [SerializeField] private Sprite sprSpeakOn;
    [SerializeField] private Sprite sprLoudspeakerOff;
    [SerializeField] private Sprite sprLoudspeakerOn;
    [SerializeField] private GameObject objectLoudspeaker;
    private PanelPlayer[] panelPlayers;


    private void Start()
    {
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    public void Init(PanelPlayer[] panelPlayers) {
        this.panelPlayers = panelPlayers;
    }

    public void OnClick_Mic()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        UserData pMe = NetManager.Instance().userData;
        // Voice needs online mode and the local user in the room member list.
        if (MNL_MainGame.mode != RunMode.Online || pMe.GetIndexOfRoomMemberDataByUserID(pMe.userid) == -1) {
            CommonFunc.ShowMessage("对不起，您不能启用语音功能。");
            return;
        }

        // The toggle's return value picks the sprite: true shows the on icon and pauses the music.
        if (GVoiceController.Instance().SwitchMic())
        {
            transform.GetComponent<Image>().sprite = sprSpeakOn;
            AudioManager_Manila.Instance.PauseBackgroundMusic();
        }
        else
        {
            transform.GetComponent<Image>().sprite = sprSpeakOff;
            AudioManager_Manila.Instance.UnPauseBackgroundMusic();
        }
    }

    public void OnClick_Speak()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            objectLoudspeaker.transform.GetComponent<Image>().sprite = sprLoudspeakerOn;
        }
        else
        {
            objectLoudspeaker.transform.GetComponent<Image>().sprite = sprLoudspeakerOff;
        }
    }

    private void RefreshSpeakerStatus()
    {
        List<RoomMemberData> data = NetManager.Instance().userData.roomMemberDataList;
        // Nothing happens, including music changes, until Init has run and the game has a player
        // list.
        if (this.panelPlayers != null && MNL_MainGame.GetPlayers() != null)
        {
            bool speakerStatus = false;
            for (int i = 0; i < MNL_MainGame.GetPlayers().Length; i++)
            {
                int userid = MNL_MainGame.GetPlayers()[i].userid;
                int seatnum = MNL_MainGame.GetPlayers()[i].seatnum;
                // Players whose seat has no panel, or whose panel lacks ImageSpeak, are skipped.
                if (seatnum >= 0 && seatnum < this.panelPlayers.Length)
                {
                    Transform speakTransform = this.panelPlayers[seatnum].transform.Find("ImageSpeak");
                    if (data != null && speakTransform != null)
                    {
                        for (int j = 0; j < data.Count; j++)
                        {
                            // Only members whose marker differs from their status are touched, and
                            // the break stops at the first such match.
                            if (data[j].userid == userid && data[j].speakStatus != speakTransform.gameObject.activeSelf)
                            {
                                // speakerStatus turns true only when a marker is switched on in
                                // this call. Example: if one member is already shown speaking and
                                // nothing changes, it stays false and the music is unpaused.
                                if (data[j].speakStatus) speakerStatus = data[j].speakStatus;
                                speakTransform.gameObject.SetActive(data[j].speakStatus);
                                break;
                            }
                        }
                    }
                }
            }

            if (speakerStatus)
            {
                AudioManager_Manila.Instance.PauseBackgroundMusic();
            }
            else
            {
                AudioManager_Manila.Instance.UnPauseBackgroundMusic();
            }
        }
    }

    public void SetMicImageOn(bool isOn)
    {
        // Both setters change only sprites and leave the voice state as it is.
        if (isOn)
        {
            transform.GetComponent<Image>().sprite = sprSpeakOn;
        }
        else
        {
            transform.GetComponent<Image>().sprite = sprSpeakOff;
        }
    }

    public void SetSpeakerImageOn(bool isOn)
    {
        if (isOn)
        {
            objectLoudspeaker.transform.GetComponent<Image>().sprite = sprLoudspeakerOn;
        }
        else
        {
            objectLoudspeaker.transform.GetComponent<Image>().sprite = sprLoudspeakerOff;
        }
    }
}
