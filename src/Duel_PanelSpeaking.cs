/*
 * Mic and loudspeaker toggle buttons backed by GVoiceController. The panel also mirrors each room
 * member's speaking state onto that player's info panel. Start registers RefreshSpeakerStatus as
 * the controller's callback. Each toggle sets its icon from the new state returned by the switch
 * call. SetMicImageOn and SetSpeakerImageOn let other code set the icons without switching
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSpeaking : MonoBehaviour
{
    private const int SPEAKER_STATE_ON = 1;
    private const int SPEAKER_STATE_OFF = 0;

    [SerializeField]
    private Sprite sprSpeakOff;
    [SerializeField]
    private Sprite sprSpeakOn;

    [SerializeField]
    private Sprite sprLoudspeakerOff;
    [SerializeField]
    private Sprite sprLoudspeakerOn;

    [SerializeField]
    private GameObject objectLoudspeaker;

    void Start()
    {
        GVoiceController.Instance().InitCallback( RefreshSpeakerStatus );
    }

    public void OnClick_Mic()
    {
        Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );

        // The mic can only be enabled in online mode. The loudspeaker toggle has no such check.
        if ( Duel_Game.runMode != RunMode.Online )
        {
            CommonFunc.ShowMessage( "对不起，您不能启用语音功能。" );
            return;
        }
        // The sprite follows the state returned by SwitchMic, so the icon matches the controller
        // even if switching fails.
        if ( GVoiceController.Instance().SwitchMic() )
        {
            transform.GetComponent<Image>().sprite = sprSpeakOn;
        }
        else
        {
            transform.GetComponent<Image>().sprite = sprSpeakOff;
        }
    }

    public void OnClick_Speak()
    {
        Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
        if ( GVoiceController.Instance().SwitchSpeaker() )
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
        // Room members are matched to players by userid equal to playerId. If either list is null,
        // no panel is updated.
        List<RoomMemberData> memberDatas = NetManager.Instance().userData.roomMemberDataList;

        if ( Duel_Game.Instance().GetPlayerInfos() != null )
        {
            for ( int i = 0; i < Duel_Game.Instance().GetPlayerInfos().Length; i++ )
            {
                Duel_PlayerInfo playerInfo = Duel_Game.Instance().GetPlayerInfos()[i];
                if ( playerInfo != null )
                {
                    Duel_PanelPlayerInfo panel = Duel_Game.Instance().GetPanelPlayerInfoById( playerInfo.playerId );
                    if ( panel != null && memberDatas != null )
                    {
                        for ( int j = 0; j < memberDatas.Count; j++ )
                        {
                            if ( memberDatas[j].userid == playerInfo.playerId )
                            {
                                // The panel is only updated when its speaking state differs from
                                // the member's. Either way the search stops at the first matching
                                // member.
                                if ( memberDatas[j].speakStatus == panel.IsSpeaking() )
                                {
                                    break;
                                }

                                panel.UpdateSpeakStatus( memberDatas[j].speakStatus );
                                break;
                            }
                        }

                    }
                }
            }

        }
    }

    public void SetMicImageOn( bool isOn )
    {
        if ( isOn )
        {
            transform.GetComponent<Image>().sprite = sprSpeakOn;
        }
        else
        {
            transform.GetComponent<Image>().sprite = sprSpeakOff;
        }
    }

    public void SetSpeakerImageOn( bool isOn )
    {
        if ( isOn )
        {
            objectLoudspeaker.transform.GetComponent<Image>().sprite = sprLoudspeakerOn;
        }
        else
        {
            objectLoudspeaker.transform.GetComponent<Image>().sprite = sprLoudspeakerOff;
        }
    }
}
