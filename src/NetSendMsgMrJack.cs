using UnityEngine;

/// <summary>
/// Mr. Jack sender. Every message is an action object ({"action":...}) tagged with the sender's
/// "userid" as a string, which is how MrJack_Map reads it back, sent in the room envelope.
/// </summary>
public class NetSendMsgMrJack
{
    // The game's one room code; the action inside the body tells the messages apart.
    private const int CODE_ROOM_MESSAGE = 200;

    /// <summary>
    /// 玩家重新登录后请求恢复: the server answers the user with a gameinfo action.
    /// </summary>
    public void Send_RequestRecover()
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["action"] = MrJack_UIControllerConst.Request_gameinfo;

        SendRoomMessage(body);
    }

    public void SendRoomMessage(LitJson.JsonData sendbody)
    {
        if (sendbody != null)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid.ToString();
        }

        string msg = LitJson.JsonMapper.ToJson(new LitJson.JsonData()
        {
            ["code"] = CODE_ROOM_MESSAGE,
            ["fromserver"] = false,
            ["body"] = LitJson.JsonMapper.ToJson(sendbody),
        });

        NetManager.Instance().SendMsgByRoom(msg);
    }
}
