/*
 * Builds the outgoing JSON messages for the duel card game and sends them to the room. Each public
 * method fills a fresh JsonData body with its action's fields and passes it with a numeric code to
 * SendRoomMessage. SendRoomMessage stamps in the player id, wraps body and code in an envelope and
 * hands the string to NetManager. Codes 301 to 308 pick the message kind, and code 302 covers
 * three actions told apart by actionType.
 */
using UnityEngine;

public class NetSendMsgDuel
{
    /// <summary>
    /// 玩家选择了奇迹卡
    /// </summary>
    /// <param name="cardNo"></param>
    /// <param name="turn"></param>
    public void Send_SelectWonderCardComplete(int[] cardNo, int turn)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        // Round-tripping through ToJson and ToObject turns the int array into a JsonData array, so
        // it nests inside body instead of being stored as a string.
        body["cardNo"] = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(cardNo));
        body["turn"] = turn;
        SendRoomMessage(body, 301);
    }

    /// <summary>
    /// 玩家建造纪元卡
    /// </summary>
    public void SendBuildEarCard( int eraCard,  Duel_BuildCardResourece wanted)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["eraCard"] = eraCard;
        // -1 marks that no wonder card is involved; under code 302, actionType 0 is an era build,
        // 2 is a wonder build and 1 is a discard.
        body["wonderCard"] = -1;
        body["actionType"] = 0;
        body["wanted"] = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(wanted));

        SendRoomMessage(body, 302);
    }

    /// <summary>
    /// 玩家建造奇迹卡
    /// </summary>
    public void SendBuildWonderCard( int eraCard,  int wonderCard,  Duel_BuildCardResourece wanted)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["eraCard"] = eraCard;
        body["wonderCard"] = wonderCard;
        body["actionType"] = 2;
        body["wanted"] = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(wanted));

        SendRoomMessage(body, 302);
    }

    /// <summary>
    /// 玩家丢弃纪元卡（换钱）
    /// </summary>
    public void SendAbandonEraCard( int eraCard)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["eraCard"] = eraCard;
        body["wonderCard"] = -1;
        body["actionType"] = 1;
        // A default-constructed wanted keeps this 302 body the same shape as the two build
        // messages.
        body["wanted"] = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(new Duel_BuildCardResourece()));

        SendRoomMessage(body, 302);
    }

    /// <summary>
    /// 发展完成
    /// </summary>
    public void Send_SelectDevelopSignComplete( int develop,  int from)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["develop"] = develop;
        body["from"] = from;

        SendRoomMessage(body, 303);
    }

    /// <summary>
    /// 玩家丢弃了对手的一张手牌
    /// </summary>
    public void Send_AbandonOppoHandCard( int oppoPlayerId,  int cardNo,  int abandonType)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["rivalId"] = oppoPlayerId;
        body["cardNo"] = cardNo;
        body["abandonType"] = abandonType;

        SendRoomMessage(body, 304);
    }

    /// <summary>
    /// 玩家丢弃了指定的建造牌
    /// </summary>
    public void Send_BuildAbandonCard( int cardNo)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["eraCard"] = cardNo;

        SendRoomMessage(body, 305);
    }

    /// <summary>
    /// 玩家确认新时代先手次序
    /// </summary>
    public void Send_ConfirmNewEraPlayerStart( int playerId)
    {
        LitJson.JsonData body = new LitJson.JsonData();
        body["choiceOne"] = playerId;

        SendRoomMessage(body, 306);
    }

    /// <summary>
    /// 承认对局失败
    /// </summary>
    public void Send_AdmitGameDefeat()
    {
        // Sent with no fields of its own; SendRoomMessage adds playerId only when userid is
        // positive.
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, 308);
    }


    /// <summary>
    /// 重连后恢复房间
    /// </summary>
    public void Send_RequestRecover()
    {
        LitJson.JsonData body = new LitJson.JsonData();

        SendRoomMessage(body, 307);
    }

    /// <summary>
    /// Mutates the caller's body by adding playerId, then serializes body to a string, so the
    /// envelope's body field holds JSON text rather than a nested object.
    /// </summary>
    private void SendRoomMessage(LitJson.JsonData sendbody,  int code)
    {
        if (sendbody != null && NetManager.Instance().userData.userid > 0)
        {
            sendbody["playerId"] = NetManager.Instance().userData.userid;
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
