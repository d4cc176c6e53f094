/*
 * Relays in-game traffic for the web game to a Games.WebGame.WebGame component attached to the
 * root "/Canvas" object. Message and sync traffic go to its ReceiveMessage, and room-member
 * changes go to RefreshOnlineGamePlayers. If the object or component is missing, the call simply
 * does nothing. The static helper copies the current room's settings into the Santorini settings
 * singleton.
 */
using UnityEngine;
using LitJson;

public class NetRecvMsgWebGame : NetRecvMsgBase {

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // The target is looked up again on every call rather than cached, so it is picked up
        // whenever the component exists in the loaded scene.
        GameObject backBtnObj = GameObject.Find("/Canvas");
        if (backBtnObj == null)
        {
            return;
        }
        Games.WebGame.WebGame webGame = backBtnObj.GetComponent<Games.WebGame.WebGame>();
        if(webGame == null)
        {
            return;
        }

        webGame.ReceiveMessage(message);
    }

    public void RecvFlushPlayersStatu()
    {
        GameObject backBtnObj = GameObject.Find("/Canvas");
        if (backBtnObj == null)
        {
            return;
        }
        Games.WebGame.WebGame webGame = backBtnObj.GetComponent<Games.WebGame.WebGame>();
        if (webGame == null)
        {
            return;
        }

        webGame.RefreshOnlineGamePlayers();
    }

    /// <summary>
    /// The sync message is handled like an ordinary in-game message, with the parsed bean and JSON
    /// discarded.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData) {
        RecvMessageInGame(message, null);
    }

    public override void RefreshMembersInRoom() {
        RecvFlushPlayersStatu();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        GameObject backBtnObj = GameObject.Find("/Canvas");
        if (backBtnObj != null)
        {
            Games.WebGame.WebGame webGame = backBtnObj.GetComponent<Games.WebGame.WebGame>();
        }
    }

    public override void GameSceneLoadComplete() {
    }

    /// <summary>
    /// Must run while NetManager still holds the current room, because title, player count and
    /// timeout are read from its curRoomData.
    /// </summary>
    public static void ResetBeforeLoadSantorini(GameMode mode)
    {
        Santorini.GameSettingControl.Instance().mode = mode;
        Santorini.GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
        Santorini.GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
        Santorini.GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
    }
}
