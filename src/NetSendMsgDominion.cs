/*
 * Sends the card game's actions to the server, each under its own code. SendRoomMessage adds the
 * userid as a string, plus the iswangzuo and isjiachenplay flags from Dominion_Data. It clears
 * isjiachenplay once written, so that flag goes out with a single message. Execute messages (708)
 * are dropped unless the run mode is ONLINE or AI.
 */
using UnityEngine;
using LitJson;

public class NetSendMsgDominion
{

    public void Send_RequestRecover()
    {
        JsonData sendBody = new JsonData();
        this.SendRoomMessage(sendBody, 710);
    }
    public void Send_Giveup()
    {
        JsonData sendBody = new JsonData();
        this.SendRoomMessage(sendBody, 709);
    }
    public void Send_ZiDongDaChuQianBi()
    {
        JsonData sendBody = new JsonData();
        this.SendRoomMessage(sendBody, 706);
    }
    public void Send_MAIPAI(int cardcode, int cardtype)
    {
        JsonData sendBody = new JsonData();
        sendBody["cardcode"] = cardcode;
        sendBody["cardtype"] = cardtype;
        this.SendRoomMessage(sendBody, 703);
    }

    public void Send_DAPAI(int cardcode)
    {
        JsonData sendBody = new JsonData();
        sendBody["cardcode"] = cardcode;
        this.SendRoomMessage(sendBody, 702);
    }
    public void Send_ZHIXING(int cardcode, string zhixingvalue, string zhixing_action, string action = null, int cardindex = -1)
    {
        if (Dominion_Data.runMode != Dominion_RunMode.ONLINE && Dominion_Data.runMode != Dominion_RunMode.AI) return;
        JsonData sendBody = new JsonData();
        // zhixingvalue is stored under the key named by zhixing_action, and only when both are
        // non-empty.
        if (!string.IsNullOrEmpty(zhixingvalue) && !string.IsNullOrEmpty(zhixing_action))
            sendBody[zhixing_action] = zhixingvalue;

        if (!string.IsNullOrEmpty(action))
            sendBody["action"] = action;

        // A cardindex of -1 means no index, so the key is left out.
        if (cardindex != -1)
            sendBody["cardindex"] = cardindex;

        if (Dominion_Data.Instance().iswangzuo)
        {
            sendBody["iswangzuo"] = true;
        }
        if (Dominion_Data.Instance().isjiachenplay)
        {
            sendBody["isjiachenplay"] = true;
            // Cleared here, so SendRoomMessage finds it false and doesn't write it again.
            Dominion_Data.Instance().isjiachenplay = false;
        }
        sendBody["cardcode"] = cardcode;
        this.SendRoomMessage(sendBody, 708);
    }

    /// <summary>
    /// 有合并卡片信息等特殊数据的执行指令
    /// </summary>
    public void Send_ZHIXING(JsonData body)
    {
        if (Dominion_Data.runMode != Dominion_RunMode.ONLINE && Dominion_Data.runMode != Dominion_RunMode.AI) return;
        // The caller's body is sent as it is, apart from the keys SendRoomMessage writes into that
        // same object.
        this.SendRoomMessage(body, 708);
    }

    public void Send_OVERTURN()
    {
        JsonData sendBody = new JsonData();
        this.SendRoomMessage(sendBody, 712);
    }

    private void SendRoomMessage(JsonData sendbody, int code)
    {
        if (null != sendbody)
        {
            // userid is sent as a string.
            sendbody["userid"] = NetManager.Instance().userData.userid.ToString();
            if (Dominion_Data.Instance().iswangzuo)
            {
                sendbody["iswangzuo"] = true;
            }
            if (Dominion_Data.Instance().isjiachenplay)
            {
                sendbody["isjiachenplay"] = true;
                // One-shot flag: it is reset right after being written, so the next message goes
                // out without it.
                Dominion_Data.Instance().isjiachenplay = false;
            }
        }

        JsonData json = new JsonData();
        json["code"] = code;
        json["fromserver"] = false;
        json["body"] = JsonMapper.ToJson(sendbody);

        string data = JsonMapper.ToJson(json);
        NetManager.Instance().SendMsgByRoom(data);
    }
}
