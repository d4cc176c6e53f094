using UnityEngine;

/// <summary>
/// Uno sender. Each request goes in the room envelope {"code","fromserver":false,"body"}, with the
/// body as JSON text carrying the numeric "userid" the server's answers carry back.
/// </summary>
public class NetSendMsgUno
{
    /// <summary>
    /// 玩家重新登录后请求恢复
    /// </summary>
    public void Send_RequestRecover()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, (int)MsgCode.Code.Code_Uno_RequestRecover);
    }

    /// <summary>
    /// 出牌，cardID 为 -1 时表示不出
    /// </summary>
    public void Send_ReqCast(int cardID)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["cardid"] = cardID;

        SendRoomMessage(body, (int)MsgCode.Code.Code_Uno_ChooseCast);
    }

    /// <summary>
    /// 抽牌
    /// </summary>
    public void Send_ReqDraw()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, (int)MsgCode.Code.Code_Uno_ChooseDraw);
    }

    /// <summary>
    /// 万能牌选择颜色
    /// </summary>
    public void Send_ReqChooseColor(int color, int cardID)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["color"] = color;
        body["cardid"] = cardID;

        SendRoomMessage(body, (int)MsgCode.Code.Code_Uno_ChooseColor);
    }

    /// <summary>
    /// 是否质疑
    /// </summary>
    public void Send_ReqDoubt(bool bDoubt)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["doubt"] = bDoubt;

        SendRoomMessage(body, (int)MsgCode.Code.Code_Uno_ChooseDoubt);
    }

    /// <summary>
    /// 喊UNO
    /// </summary>
    public void Send_ReqUno()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, (int)MsgCode.Code.Code_Uno_ChooseUno);
    }

    private void SendRoomMessage(LitJson.JsonData sendbody, int code)
    {
        if (sendbody != null)
        {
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
