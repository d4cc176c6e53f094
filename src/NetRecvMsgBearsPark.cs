/*
 * Forwards network events for the BearsPark room to the BearsPark_GameControl component on the
 * scene's Root object, which parses the raw message text itself. Every forwarder looks Root up
 * again on each call and quietly drops the event when the object or its component is missing. A
 * static helper copies the current room's title, player limit and timeout into the settings
 * singleton ahead of loading.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;

public class NetRecvMsgBearsPark : NetRecvMsgBase
{
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        GameObject gameRoot = GameObject.Find("Root");
        if (gameRoot == null)
        {
            return;
        }
        BearsPark_GameControl gameCtr = gameRoot.GetComponent<BearsPark_GameControl>();

        if (gameCtr == null)
        {
            return;
        }

        gameCtr.ReceiveMessage(message);
    }

    public void RecvFlushPlayersStatu()
    {
        GameObject gameRoot = GameObject.Find("Root");
        if (gameRoot == null)
        {
            return;
        }
        BearsPark_GameControl gameCtr = gameRoot.GetComponent<BearsPark_GameControl>();

        if (gameCtr == null)
        {
            return;
        }

        gameCtr.RefreshOnlineGamePlayers();
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // RecvMessageInGame never reads msg, so the sync forwards only the raw text and passes
        // null.
        RecvMessageInGame(message, null);
    }

    public override void RefreshMembersInRoom()
    {
        RecvFlushPlayersStatu();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        GameObject gameRoot = GameObject.Find("Root");
        if (gameRoot != null)
        {
            BearsPark_GameControl gameCtr = gameRoot.GetComponent<BearsPark_GameControl>();
            if (gameCtr != null)
            {
                // The local user's own gifts play the sending animation; gifts from others play
                // the receiving one.
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    gameCtr.PlaySendGift(receiveGiftData);
                }
                else
                {
                    gameCtr.PlayCatanGiftAnim(receiveGiftData);
                }
            }
        }
    }

    public override void GameSceneLoadComplete()
    {

    }

    public static void ResetBeforeLoadBearsPark(GameMode mode)
    {
        BearsPark_GameSettingControl.Instance().mode = mode;
        BearsPark_GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
        BearsPark_GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
        BearsPark_GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
    }
}
