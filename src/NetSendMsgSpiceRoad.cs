/*
 * Sends spice road room messages for action completion (303), returning spice (305), choosing the
 * robot count (311), conceding (312) and recovery (320). Each method builds a body and hands it to
 * SendRoomMessage. SendRoomMessage adds userid when it is positive, encodes body as a JSON string
 * inside an envelope with the code and a false fromserver flag, and sends it through NetManager.
 */
using UnityEngine;

public class NetSendMsgSpiceRoad
{

    /// <summary>
    /// 玩家行动完成
    /// </summary>
    /// <param name="actionData"></param>
    public void SendPlayerActionComplete(Spice_ActionData actionData)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        // The ToJson then ToObject round trip copies the action's serialized fields into a
        // JsonData tree, so they nest as an object under actionData.
        body["actionData"] = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(actionData));

        SendRoomMessage(body, 303);
    }

    /// <summary>
    /// 玩家返还香料完成
    /// </summary>
    public void SendPlayerSendBackSpiceComplete(Spice_SpiceGroup spiceGroup)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["spiceGroup"] = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(spiceGroup));

        SendRoomMessage(body, 305);
    }

    /// <summary>
    /// 玩家选择机器人数量完成
    /// </summary>
    public void SendSelectRobotComplete(int robotNum)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["robotNum"] = robotNum;

        SendRoomMessage(body, 311);
    }


    /// <summary>
    /// 认输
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
        // With userid zero or negative, the body goes out without a userid field.
        if (sendbody != null && NetManager.Instance().userData.userid > 0)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid;
        }

        string msg = LitJson.JsonMapper.ToJson(new LitJson.JsonData()
        {
            ["code"] = code,
            ["body"] = LitJson.JsonMapper.ToJson(sendbody),
            ["fromserver"] = false
        });

        NetManager.Instance().SendMsgByRoom(msg);
    }

}
