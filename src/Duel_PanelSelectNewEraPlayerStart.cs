/*
 * Panel that asks which player starts the new era. Each button sends the chosen player's id to the
 * server, hides the panel and plays the click sound. In replay mode the buttons do nothing. If the
 * chosen player's info is null, nothing is sent and the panel stays open.
 */
using UnityEngine;
public class Duel_PanelSelectNewEraPlayerStart : MonoBehaviour
{

    public void Show()
    {
        gameObject.SetActive( true );
    }

    public void BtnSelectedPlayerSelfStart()
    {
        if ( Duel_Game.runMode == RunMode.Replay )
        {
            return;
        }
        //warming 发送协议给服务器， 自己先行动
        if ( Duel_Game.Instance().GetSelfPlayerInfo() != null )
        {
            NetManager.Instance().netSendMsg.duel.Send_ConfirmNewEraPlayerStart( Duel_Game.Instance().GetSelfPlayerInfo().playerId );
            Dismiss();

            Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
        }
    }

    public void BtnSelectedPlayerOppoStart()
    {
        if ( Duel_Game.runMode == RunMode.Replay )
        {
            return;
        }
        //warming 发送协议给服务器， 对方先行动
        if ( Duel_Game.Instance().GetOppoPlayerInfo() != null )
        {
            NetManager.Instance().netSendMsg.duel.Send_ConfirmNewEraPlayerStart( Duel_Game.Instance().GetOppoPlayerInfo().playerId );
            Dismiss();

            Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
        }
    }

    // 消失
    public void Dismiss()
    {
        gameObject.SetActive( false );
    }

}
