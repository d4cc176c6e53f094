/*
 * Sends the tile game's actions as flat JSON messages keyed by action (203 to 207), not as a code
 * and body envelope. Recovery, observer, give-up and round messages carry a userid. The round
 * message reads the current round from the active receive handler. The end message works out the
 * winner list locally from CCS_Data.
 */
using UnityEngine;
using LitJson;

public class NetSendMsgCarcassonne
{
    //发送客户端请求恢复数据
    public void Send_RequestRecover()
    {
        JsonData json = new JsonData();
        json["action"] = 205;
        json["userid"] = NetManager.Instance().userData.userid;

        string data = JsonMapper.ToJson(json);
        NetManager.Instance().SendMsgByRoom(data);
    }

    //请求观察
    public void Send_RequestObserverIn()
    {
        JsonData json = new JsonData();
        json["action"] = 206;
        json["userid"] = NetManager.Instance().userData.userid;

        string data = JsonMapper.ToJson(json);
        NetManager.Instance().SendMsgByRoom(data);
    }

    //发送本轮的形成和位置信息
    public void Send_GameRoundPrepareEnd(CCS_TileController newTc, int userid)
    {
        // With no tile, nothing is sent.
        if (newTc == null)
        {
            return;
        }

        // The active receive handler must be a NetRecvMsgCarcassonne, or this cast throws.
        NetRecvMsgCarcassonne netRecvMsgCC = (NetRecvMsgCarcassonne)(NetManager.Instance().netRecvMsg.gameRecvMsg);
        JsonData json = new JsonData();
        json["action"] = 203;
        json["userid"] = userid;
        json["gameRound"] = netRecvMsgCC.GetNetRecvTileIndex();

        // Packs the placement as a comma-separated string: userid, tile ID, X, Y, direction and
        // placed-flag sequence.
        string roundData = string.Format("{0},{1},{2},{3},{4},{5}", userid, newTc.GetTileID(), newTc.GetIndexX(), newTc.GetIndexY(),
            newTc.GetDirect(), newTc.GetPlacedFlagDataSequence());

        json["roundData"] = roundData;

        string data = JsonMapper.ToJson(json);
        NetManager.Instance().SendMsgByRoom(data);
    }

    //游戏结束发送结果
    public void Send_GameEnd()
    {
        int playerCount = CCS_Data.Instance().playerList.Count;
        int maxScore = 0;
        // Players tied at the top score are joined with commas: scores 5, 8, 8 give the second and
        // third user IDs separated by a comma.
        string maxUserID = "Draw";//初始值，多个最高分则返回所有的id

        CCS_MsgGameEnd msgEnd = new CCS_MsgGameEnd()
        {
            action = 204,
            count = playerCount,
        };
        for (int i = 0; i < playerCount; i++)
        {
            CCS_MsgGameEnd.ScoreData sd = new CCS_MsgGameEnd.ScoreData();
            sd.userid = CCS_Data.Instance().playerList[i].userid;
            sd.score = CCS_Data.Instance().playerList[i].score;

            msgEnd.data.Add(sd);

            if (sd.score > maxScore)
            {
                maxScore = sd.score;
                maxUserID = sd.userid.ToString();
            }
            else if (sd.score == maxScore)
            {//相同最高分
                maxUserID += "," + sd.userid.ToString();
            }
        }

        // The winner string is sent alongside the full per-player score list.
        msgEnd.winner = maxUserID;

        string data = JsonMapper.ToJson(msgEnd);
        NetManager.Instance().SendMsgByRoom(data);
    }

    public void Send_GiveUp()
    {
        JsonData json = new JsonData();
        json["action"] = 207;
        json["userid"] = NetManager.Instance().userData.userid;

        string data = JsonMapper.ToJson(json);
        NetManager.Instance().SendMsgByRoom(data);
    }
}
