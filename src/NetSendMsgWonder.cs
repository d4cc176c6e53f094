/*
 * Sends wonder game room messages for tribe card choice (303), action completion (305), skill use
 * (307), conceding (312) and recovery (320). Action and skill messages carry the same
 * Wonder_ActionData shape and differ only in code. SendRoomMessage adds userid when it is
 * positive, wraps the body as a JSON string alongside the code, and sends it via NetManager.
 */
using UnityEngine;

public class NetSendMsgWonder
{

    /// <summary>
    /// 玩家选择部落卡完成
    /// </summary>
    /// <param name="tribeCardid"></param>
    public void SendPlayerSelectTribeCardComplete(int tribeCardid)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["tribeCardid"] = tribeCardid;

        SendRoomMessage(body, 303);
    }

    /// <summary>
    /// 玩家行动完成
    /// </summary>
    public void SendPlayerActionComplete(Wonder_ActionData actionData)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["actionData"] = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(actionData));

        SendRoomMessage(body, 305);
    }

    /// <summary>
    /// 玩家使用技能完成
    /// </summary>
    public void SendPlayerSkillComplete(Wonder_ActionData actionData)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        // Same body layout as SendPlayerActionComplete; only code 307 marks this as a skill.
        body["actionData"] = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(actionData));

        SendRoomMessage(body, 307);
    }

    /// <summary>
    /// 玩家认输
    /// </summary>
    public void SendPlayerAdmitDefeat()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, 312);
    }


    /// <summary>
    /// 玩家重新登录后请求恢复
    /// </summary>
    public void Send_RequestRecover()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, 320);
    }

    private void SendRoomMessage(LitJson.JsonData sendbody,  int code)
    {
        if (sendbody != null && NetManager.Instance().userData.userid > 0)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid;
        }

        // Body is serialized first and stored as text, so a receiver has to parse body a second
        // time after parsing the envelope.
        string msg = LitJson.JsonMapper.ToJson(new LitJson.JsonData()
        {
            ["code"] = code,
            ["body"] = LitJson.JsonMapper.ToJson(sendbody),
            ["fromserver"] = false               //是否为服务端发的消息
        });

        NetManager.Instance().SendMsgByRoom(msg);
    }
}
