/*
 * Passes Stones network events to the StonesGame component. Raw messages, data sync and gifts look
 * for it on Canvas/Root, while the player-status refresh looks for it on an object named Root.
 * Each path returns quietly when the object or component is not found. ResetBeforeLoadStones
 * stores the game mode, maps the room's integer gameMode to a StoneGameVersion, and copies the
 * room fields into a new RoomBean in GameRuleSetting.
 */
using LitJson;
using Stones;
using UnityEngine;

public class NetRecvMsgStones : NetRecvMsgBase
{
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        GameObject root = GameObject.Find("Canvas/Root");
        if (root == null)
        {
            return;
        }
        StonesGame gameControl = root.GetComponent<StonesGame>();
        if (gameControl == null)
        {
            return;
        }
        // StonesGame receives the unparsed message string and handles its decoding itself.
        gameControl.ReceiveMessage(message);
    }

    public void RecvFlushPlayersStatu()
    {
        GameObject root = GameObject.Find("Root");
        if (root == null)
        {
            return;
        }
        StonesGame gameControl = root.GetComponent<StonesGame>();
        if (gameControl == null)
        {
            return;
        }
        gameControl.RefreshOnlineGamePlayers();
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // Snapshots follow the in-game path: only the raw string reaches ReceiveMessage, and msg
        // is passed as null.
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
        GameObject rootObj = GameObject.Find("Canvas/Root");
        if (rootObj != null)
        {
            StonesGame gameControl = rootObj.GetComponent<StonesGame>();
            if (gameControl != null)
            {
                // A gift from the local user plays the sending animation; gifts from others play
                // the Stones receiving animation.
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    gameControl.PlaySendGift(receiveGiftData);
                }
                else
                {
                    gameControl.PlayStonesGiftAnim(receiveGiftData);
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
    public static void ResetBeforeLoadStones(GameMode mode)
    {
        GameRuleSetting.instance().mode = mode;

        // A gameMode that matches none of the five GameType values leaves stoneVersion as it was.
        switch (NetManager.Instance().userData.curRoomData.gameMode)
        {
            case (int)Stones.GameType.NORMAL:
                GameRuleSetting.instance().stoneVersion = StoneGameVersion.Normal;
                break;
            case (int)Stones.GameType.CITY_EXPAND:
                GameRuleSetting.instance().stoneVersion = StoneGameVersion.CityExpand;
                break;
            case (int)Stones.GameType.HONOUR_EXPAND:
                GameRuleSetting.instance().stoneVersion = StoneGameVersion.HonourExPand;
                break;
            case (int)Stones.GameType.EASTDOOR_EXPAND:
                GameRuleSetting.instance().stoneVersion = StoneGameVersion.EastDoorExpand;
                break;
            case (int)Stones.GameType.TRADEWAY_EXPAND:
                GameRuleSetting.instance().stoneVersion = StoneGameVersion.TradeWayExpand;
                break;
        }
        // Each call builds a fresh RoomBean from the current room data, replacing the previous
        // one.
        GameRuleSetting.instance().room = new Stones.RoomBean()
        {
            roomid = NetManager.Instance().userData.curRoomData.roomid,
            title = NetManager.Instance().userData.curRoomData.title,
            nownum = NetManager.Instance().userData.curRoomData.nowNum,
            maxnum = NetManager.Instance().userData.curRoomData.maxNum,
            timeout = NetManager.Instance().userData.curRoomData.timeOut
        };
    }
}
