using LitJson;
using MillionsOfDollars;

// 发射给服务器的 消息 (百万生辰纲): each body names the field the matching RECV message echoes
// (role, index/toindex, dealnum, action, attitude) and carries the sender's userid.
public class NetSendMsgMillionsOfDollars : NetSendMessage
{
    public void Send_RequestRecover()
    {
        JsonData sendBody = new JsonData();
        SendRoomMessage(sendBody, (int)ServerCode.RECOVER_GAME);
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

    // 选择角色 (role 1-5, MillionsOfDollars_Data.Role)
    public void CHOOSE_ROLE(int role)
    {
        JsonData jsonBody = new JsonData();
        jsonBody["role"] = role;
        SendRoomMessage(jsonBody, (int)ServerCode.CHOOSE_ROLE);
    }

    // 出卖: the role to kick, 0 for none
    public void ROB_GAOMIZHE_SEND(int role)
    {
        JsonData jsonBody = new JsonData();
        jsonBody["role"] = role;
        SendRoomMessage(jsonBody, (int)ServerCode.ROB_GAOMIZHE_SEND);
    }

    // 交易: give dealnum to the player at toIndex
    public void DEAL_SEND(int toIndex, int dealnum)
    {
        JsonData jsonBody = new JsonData();
        jsonBody["toindex"] = toIndex;
        jsonBody["dealnum"] = dealnum;
        SendRoomMessage(jsonBody, (int)ServerCode.DEAL_SEND);
    }

    // 威胁 the player at toIndex
    public void THREATEN_SEND(int toIndex)
    {
        JsonData jsonBody = new JsonData();
        jsonBody["toindex"] = toIndex;
        SendRoomMessage(jsonBody, (int)ServerCode.THREATEN_SEND);
    }

    // 坚持/退出 (MillionsOfDollars_Data.ACTION_INSIST / ACTION_QUIT)
    public void ACTION_SEND(int action)
    {
        JsonData jsonBody = new JsonData();
        jsonBody["action"] = action;
        SendRoomMessage(jsonBody, (int)ServerCode.ACTION_SEND);
    }

    // 宣称角色
    public void DECLARE_ROLE_SEND(int role)
    {
        JsonData jsonBody = new JsonData();
        jsonBody["role"] = role;
        SendRoomMessage(jsonBody, (int)ServerCode.DECLARE_ROLE_SEND);
    }

    // 宣称态度
    public void DECLARE_ATTITUDE_SEND(int attitude)
    {
        JsonData jsonBody = new JsonData();
        jsonBody["attitude"] = attitude;
        SendRoomMessage(jsonBody, (int)ServerCode.DECLARE_ATTITUDE_SEND);
    }
}
