/*
 * Sends a room game's player actions to the server. Each Send method builds a JSON body with a
 * fixed code and hands it to SendRoomMessage. That method adds the local userid as a string and
 * wraps the serialized body in a code, fromserver and body envelope.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// 发射给服务器的 消息 
public class NetSendMsgAvalon : NetSendMessage
{
    // Use this for initialization
    void Start()
    {

    }

    public void Send_RequestRecover()
    {
        JsonData sendBody = new JsonData();
        SendRoomMessage(sendBody, 1321);
    }
    
    private void SendRoomMessage(JsonData sendbody, int code)
    {
        if (null != sendbody)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid.ToString();
        }

        JsonData json = new JsonData();
        json["code"] = code;
        json["fromserver"] = false;
        json["body"] = JsonMapper.ToJson(sendbody);

        string data = JsonMapper.ToJson(json);
        NetManager.Instance().SendMsgByRoom(data);
    }

	public void SendOVERSPEAK()
	{
		JsonData jsonBody = new JsonData();
		SendRoomMessage(jsonBody,1302);
	}

	public void SendTEAMMAKE(List<int> chooseList)
	{
		JsonData jsonBody = new JsonData();
		string data = JsonMapper.ToJson(chooseList);
		// The round trip through JSON turns the list into a JsonData array, so it nests as an
		// array and not as a string.
		jsonBody["teammembers"] = JsonMapper.ToObject(data);
		SendRoomMessage(jsonBody,1304);
	}

	public void SendTEAMVOTE(int v)
	{
		JsonData jsonBody = new JsonData();
		jsonBody["votetype"] = v;
		SendRoomMessage(jsonBody,1306);
	}

	public void SendACTIONVOTE(int v)
	{
		JsonData jsonBody = new JsonData();
		jsonBody["votetype"] = v;
		SendRoomMessage(jsonBody,1309);
	}

	public void SendSPEAKTURN(int v)
	{
		JsonData jsonBody = new JsonData();
		jsonBody["votetype"] = v;
		SendRoomMessage(jsonBody,1309);
	}

	public void SendKILLMEILINRESULT(List<int> chooseList)
	{
		JsonData jsonBody = new JsonData();
		// Only the first chosen index is sent; an empty list throws before anything is sent.
		jsonBody["toindex"] = chooseList[0];
		SendRoomMessage(jsonBody,1316);
	}


}
