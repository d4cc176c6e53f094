/*
 * Forwards network events for this game to the CatanIsland.GameControl component on the scene
 * object named "Root". Each handler looks up that object and component again and returns without
 * action if either is missing, so events that arrive while the scene is absent are dropped. The
 * data-sync and room-refresh callbacks reuse the in-game message and player-status handlers. A
 * static helper copies the current room's settings into the game settings singleton.
 */
using UnityEngine;

/// <summary>
/// 辟括游戏，接收消息 --- 系统消息。由于发送消息的点过多，暂时不太适合集装到一个类中，所以，消息的发送还是各个发送消息的类
/// 在用。此类响应系统消息，则统一处理就可以了。 2013-03-21
/// 
/// </summary>
public class NetRecvMsgCatan : NetRecvMsgBase 
{

    /**
    * 收到游戏消息
    */
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        GameObject gameController = GameObject.Find("Root");
        if (gameController == null)
        {
            return;
        }

        CatanIsland.GameControl gameControl = gameController.GetComponent<CatanIsland.GameControl>();
        if (gameControl == null)
        {
            return;
        }

        gameControl.ReceiveMessage(message);
    }

    /// <summary>
    /// 收到刷新玩家状态值
    /// </summary>

    public void RecvFlushPlayersStatu()
    {
        GameObject gameController = GameObject.Find("Root");
        if (gameController == null)
        {
            return;
        }

        CatanIsland.GameControl gameControl = gameController.GetComponent<CatanIsland.GameControl>();
        if (gameControl == null)
        {
            return;
        }

        gameControl.RefreshOnlineGamePlayers();
    }

    /// <summary>
    /// 服务器主动发起数据一致性检测
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, LitJson.JsonData jsonData)
    {
        // The msg and jsonData arguments are not passed on; only the raw message string reaches
        // GameControl.ReceiveMessage.
        RecvMessageInGame(message, null);
    }

    public override void RefreshMembersInRoom()
    {
        RecvFlushPlayersStatu();
    }

    /**
     *  收到礼物
     * 2014-3-22 
     */
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
            return;

        GameObject go = GameObject.Find("Root");
        if (go != null)
        {
            CatanIsland.GameControl gameControl = go.GetComponent<CatanIsland.GameControl>();

            if (gameControl != null)
            {
                // The sender id is compared with the local user's id: a gift sent by the local
                // player plays the sending effect, and any other sender's gift plays the gift
                // animation.
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {//本人发的礼物
                    gameControl.PlaySendGift(receiveGiftData);
                }
                else
                {//别人发的礼物

                    gameControl.PlayCatanGiftAnim(receiveGiftData);
                }
            }
        }
    }

    /**
     * 点击加载辟括游戏场景
     */
    public override void GameSceneLoadComplete()
    {

    }

    /// <summary>
    /// Reads NetManager's curRoomData, so a current room must be set before this call. Its title,
    /// maximum player count and timeout are written into the settings along with the given mode.
    /// </summary>
    public static void ResetBeforeLoadCatan(GameMode mode)
    {
        CatanIsland.GameSettingControl.Instance().mode = mode;
        CatanIsland.GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
        CatanIsland.GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
        CatanIsland.GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
    }
}
