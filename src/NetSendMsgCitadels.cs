/*
 * Sends the card game's actions to the server: role selection, turn end, coin and card picks,
 * building, skill use, recovery and final scores. Each method builds a JSON body under its own
 * code. SendRoomMessage adds the userid, serializes the body into a string field and sends the
 * envelope.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class NetSendMsgCitadels
{
    //发送给服务器 选角完成 消息
    public void SendSelectHeroRoleComplete(int heroid)
    {
        JsonData sendBody = new JsonData();
        sendBody["heroid"] = heroid;
        SendRoomMessage(sendBody, 304);
    }

    //发送 行动改变回合 完成
    public void SendPlayerActionComplete(int heroid)
    {
        JsonData sendBody = new JsonData();
        sendBody["heroid"] = heroid;
        SendRoomMessage(sendBody, 306);
    }

    //发送 行动收集金币 完成
    public void SendPlayerActionPickCoin()
    {
        JsonData sendBody = new JsonData();
        SendRoomMessage(sendBody, 307);
    }

    //发送 行动抽取建筑牌 请求
    public void SendPlayerActionPickCardAskfor()
    {
        JsonData sendBody = new JsonData();
        SendRoomMessage(sendBody, 308);
    }

    //发送 行动抽取建筑牌 完成
    public void SendPlayerActionPickCardComplete(int cardid)
    {
        JsonData sendBody = new JsonData();
        sendBody["cardid"] = cardid;
        SendRoomMessage(sendBody, 309);
    }

    //发送 行动建造建筑牌
    public void SendPlayerActionBuildCard(int cardid)
    {
        JsonData sendBody = new JsonData();
        sendBody["cardid"] = cardid;
        SendRoomMessage(sendBody, 310);
    }

    //发送 行动使用英雄技能 
    public void SendPlayerActionUseSkill(Cita_SkillData skillData)
    {
        JsonData sendBody = new JsonData();
        // Serializing and then parsing turns skillData into a JsonData object, so it nests inside
        // the body.
        sendBody["skilldata"] = JsonMapper.ToObject(JsonMapper.ToJson(skillData));
        SendRoomMessage(sendBody, 311);
    }

    //发送 请求恢复中途加入游戏
    public void Send_RequestRecover()
    {
        JsonData sendBody = new JsonData();
        SendRoomMessage(sendBody, 320);
    }

    //发送 本局游戏结束
    public void SendGameEnd(List<Cita_PlayerScores> playerScoresList)
    {
        // The body is a JSON array of scores, so SendRoomMessage adds no userid to it.
        JsonData sendBody = JsonMapper.ToObject(JsonMapper.ToJson(playerScoresList));
        SendRoomMessage(sendBody, 125);
    }

    //发送房间内消息
    private void SendRoomMessage(JsonData sendbody, int code)
    {
        // A userid key can only be set on an object body, and only a positive ID is added.
        if (null != sendbody && !sendbody.IsArray)
        {
            if (NetManager.Instance().userData.userid > 0)
            {
                sendbody["userid"] = NetManager.Instance().userData.userid;
            }
        }

        JsonData data = new JsonData();
        data["code"] = code;
        // The body is embedded as a string, to be parsed a second time on receipt.
        data["body"] = JsonMapper.ToJson(sendbody);
        data["fromserver"] = false;

        string message = JsonMapper.ToJson(data);
        NetManager.Instance().SendMsgByRoom(message);
    }
}
