/*
 * Forwards network events for the Stockpile game to the StockpileGame component on "Canvas/Root",
 * returning silently when that object or component is missing. In-game and sync messages both
 * reach ReceiveMessage as the raw string, and member refreshes rerun its online-player refresh.
 * Gifts pick a send or receive animation by sender. ResetBeforeLoadScence copies the run mode and
 * the current room's title, player count and timeout into static fields of AlvaraBaseGameControl.
 */
using UnityEngine;
using Stockpile;
using LitJson;

public class NetRecvMsgStockpile : NetRecvMsgBase
{
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        GameObject obj = GameObject.Find("Canvas/Root");
        if (obj == null)
        {
            return;
        }
        StockpileGame gameController = obj.GetComponent<StockpileGame>();
        if (gameController == null)
        {
            return;
        }
        gameController.ReceiveMessage(message);
    }

    public void RecvFlushPlayersStatu()
    {
        GameObject obj = GameObject.Find("Canvas/Root");
        if (obj == null)
        {
            return;
        }
        StockpileGame gameController = obj.GetComponent<StockpileGame>();
        if (gameController == null)
        {
            return;
        }
        gameController.RefreshOnlineGamePlayers();
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        GameObject obj = GameObject.Find("Canvas/Root");
        if (obj == null)
        {
            return;
        }
        StockpileGame gameController = obj.GetComponent<StockpileGame>();
        if (gameController == null)
        {
            return;
        }
        // The game is set up for the synced mode first, unless the scene's Start already set it up
        // (a rejoiner's table, trimmed once, has its bidding callbacks); then the sync message is
        // replayed through the normal in-game path; a null bean is fine because only the raw string
        // is used there.
        if (gameController.biddingArea[0].GetComponent<StockpileBiddingManager>().callback_click == null)
        {
            gameController.InitGame();
        }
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
            var rootScript = rootObj.GetComponent<StockpileGame>();
            if (rootScript != null)
            {
                // A gift sent by the local user plays the sending animation, and a gift from
                // anyone else plays the incoming one.
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    rootScript.PlaySendGift(receiveGiftData);
                }
                else
                {
                    rootScript.PlayCatanGiftAnim(receiveGiftData);
                }
            }
        }
    }

    public override void GameSceneLoadComplete()
    {
    }

    /// <summary>
    /// Reads NetManager's current room, so curRoomData must be set when this is called. maxNum
    /// becomes playerNum and timeOut becomes timeout.
    /// </summary>
    public static void ResetBeforeLoadScence(RunMode mode)
    {
        AlvaraBaseGameControl.mode = mode;
        AlvaraBaseGameControl.title = NetManager.Instance().userData.curRoomData.title;
        AlvaraBaseGameControl.playerNum = NetManager.Instance().userData.curRoomData.maxNum;
        AlvaraBaseGameControl.timeout = NetManager.Instance().userData.curRoomData.timeOut;
    }
}
