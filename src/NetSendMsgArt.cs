/*
 * Builds auction messages for a room game and sends them through NetManager. Each public method
 * fills a JSON body and passes it, with a fixed code, to SendRoomMessage. That method stamps the
 * local player ID, wraps the serialized body in an envelope and sends it.
 */
using LitJson;

public class NetSendMsgArt
{
    /// <summary>
    /// 发送（拍卖响应）
    /// </summary>
    /// <param name="cardNo"></param>
    /// <param name="price"></param>
    /// <param name="unionCardNo"></param>
    public void Send_SelectedAutionCardComplete(int cardNo, int price,int unionCardNo)
    {
        JsonData sendbody = new JsonData();
        sendbody["cardNo"] = cardNo;
        sendbody["price"] = price;
        sendbody["unionCardNo"] = unionCardNo;
        SendRoomMessage(sendbody, 301);
    }

    /// <summary>
    /// 发送（竞价出价者）
    /// </summary>
    /// <param name="price"></param>
    /// <param name="isBid"></param>
    public void Send_BidPriceComplete(int price, bool isBid)
    {
        JsonData sendbody = new JsonData();
        sendbody["price"] = price;
        // A bid is sent as 0, anything else as 1.
        sendbody["bidModel"] = isBid ?  0:1;
        SendRoomMessage(sendbody, 302);
    }

    /// <summary>
    /// 发送（收到拍卖主动拍卖）
    /// </summary>
    /// <param name="price"></param>
    public void Send_UnionSelectedAutionCardComplete(int cardNo,int price, bool isGiveup)
    {
        JsonData sendbody = new JsonData();
        sendbody["cardNo"] = cardNo;
        sendbody["price"] = price;
        // Giving up is sent as 1, otherwise 0.
        sendbody["auctionType"] = isGiveup ? 1 :  0;
        SendRoomMessage(sendbody, 304);
    }
    
    /// <summary>
    /// 请求恢复数据
    /// </summary>
    public void Send_RequestRecover()
    {
        JsonData sendBody = new JsonData();
        SendRoomMessage(sendBody, 305);
    }
    
    private void SendRoomMessage(JsonData sendbody, int code)
    {
        if (null != sendbody)
        {
            // playerId is added only for a positive user ID, so a body can go out without it.
            if (NetManager.Instance().userData.userid > 0)
            {
                sendbody["playerId"] = NetManager.Instance().userData.userid;
            }
        }

        JsonData data = new JsonData();
        data["code"] = code;
        // The body goes in as a JSON string, not a nested object, so the receiver has to parse it
        // twice.
        data["body"] = JsonMapper.ToJson(sendbody);
        data["fromserver"] = false;

        string message = JsonMapper.ToJson(data);
        NetManager.Instance().SendMsgByRoom(message);
    }
}
