/*
 * Sends love letter room messages for recovery (1010), giving up (1009) and playing a card (1002),
 * each wrapped by SendRoomMessage with the user id written as a string.
 */
using UnityEngine;

public class NetSendMsgLoveLetter
{

    /// <summary>
    /// 玩家重新登录后请求恢复
    /// </summary>
    public void Send_RequestRecover()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, 1010);
    }

    /// <summary>
    /// 认输
    /// </summary>
    public void Send_Giveup()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, 1009);
    }

    /// <summary>
    /// 打牌
    /// </summary>
    public void Send_DAPAI(LitJson.JsonData body)
    {
        // Outside the NORMAL and AI run modes the play is dropped silently and nothing reaches the
        // room.
        if (LLData.runMode != LLRunMode.NORMAL && LLData.runMode != LLRunMode.AI)
        {
            return;
        }

        SendRoomMessage(body, 1002);
    }

    private void SendRoomMessage(LitJson.JsonData sendbody,  int code)
    {
        if (sendbody != null)
        {
            // Writes into the caller's object, so the JsonData passed to Send_DAPAI also gains
            // this key.
            sendbody["userid"] = NetManager.Instance().userData.userid.ToString();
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
