/*
 * Forwards Santorini network events to the GameControl component on the scene object named Root,
 * and does nothing when that object or component is missing. In-game messages and data-sync
 * snapshots both arrive at ReceiveMessage as the unparsed string, so GameControl parses them
 * itself. ResetBeforeLoadSantorini copies the mode and the current room's title, seat count and
 * timeout into GameSettingControl.
 */
using LitJson;
using Santorini;
using UnityEngine;

public class NetRecvMsgSantorini: NetRecvMsgBase
{
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        GameObject root = GameObject.Find("Root");
        if (root == null)
        {
            return;
        }
        GameControl gameControl = root.GetComponent<GameControl>();
        if (gameControl == null)
        {
            return;
        }
        // Only the raw string is passed on; the parsed msg is not needed here.
        gameControl.ReceiveMessage(message);
    }

    public void RecvFlushPlayersStatu()
    {
        GameObject root = GameObject.Find("Root");
        if (root == null)
        {
            return;
        }
        GameControl gameControl = root.GetComponent<GameControl>();
        if (gameControl == null)
        {
            return;
        }
        gameControl.RefreshOnlineGamePlayers();
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // A snapshot goes down the in-game path with msg as null, which is safe because
        // RecvMessageInGame only forwards the raw string.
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
        GameObject rootObj = GameObject.Find("Root");
        if (rootObj != null)
        {
            GameControl gameControl = rootObj.GetComponent<GameControl>();
            if (gameControl != null)
            {
                // A gift from the local user plays the sending animation; gifts from others play
                // the Santorini receiving animation.
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    gameControl.PlaySendGift(receiveGiftData);
                }
                else
                {
                    gameControl.PlaySantoriniGiftAnim(receiveGiftData);
                }
            }
        }
    }

    public override void GameSceneLoadComplete()
    {

    }

    /// <summary>
    /// 设置游戏模式并初始化玩家信息
    /// </summary>
    public static void ResetBeforeLoadSantorini(GameMode mode)
    {
        GameSettingControl.Instance().mode = mode;
        GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
        GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
        GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
    }
}
