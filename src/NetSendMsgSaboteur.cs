/*
 * Sends the saboteur recovery request under code 1991; SendRoomMessage is public, so other code
 * can send any body and code through the same envelope.
 */
using UnityEngine;

public class NetSendMsgSaboteur:NetSendMessage
{

    /// <summary>
    /// 玩家重新登录后请求恢复
    /// </summary>
    public void Send_RequestRecover()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, 1991);
    }



    public void SendRoomMessage(LitJson.JsonData sendbody,  int code)
    {
        if (sendbody != null)
        {
            // Here the id goes in as a number, with no positive check.
            sendbody["userid"] = NetManager.Instance().userData.userid;
        }
        string msg = LitJson.JsonMapper.ToJson(new LitJson.JsonData()
        {
            ["code"] = code,
            ["fromserver"] = false,
            ["body"] = LitJson.JsonMapper.ToJson(sendbody),
        });

        NetManager.Instance().SendMsgByRoom(msg);
    }
}
