/*
 * Receives UNO room messages, decodes each JSON body with LitJson and passes the values to the
 * Uno_GameController singleton. RecvMessageInGame picks a handler by message code. Several
 * handlers read a list field that is itself a JSON string, so they parse it a second time. The
 * cast, color-choice and doubt replies also pass any extra draws on through RecvUnoDrawCards. Late
 * joiners are restored through DataSync, which only applies recovery data meant for the local
 * user. The class also sets replay pacing per message code, handles the offline refresh and routes
 * gift animations.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class NetRecvMsgUno : NetRecvMsgBase
{
    //UNO传递id用这个class
    public class Uno_NetDrawCards
    {
        /// <summary>
        /// Owner of the cards; in the initial deal, -1 marks the trailing system entry.
        /// </summary>
        public int userid;
        /// <summary>
        /// Card IDs; in the initial deal each member's entry needs at least seven, since cards 0 to
        /// 6 are read by index.
        /// </summary>
        public List<int> cardList;
    }
    
    //UNO新加入者接收到的整体数据
    public class Uno_GameRecoverData
    {
        /// <summary>
        /// 服务器当前回合数
        /// </summary>
        public int roundNum;
        /// <summary>
        /// 服务器当前底牌卡牌ID
        /// </summary>
        public int revealCardID;
        /// <summary>
        /// 服务器当前色彩方向
        /// </summary>
        public int color;
        /// <summary>
        /// 服务器当前方向
        /// </summary>
        public int direct;
        /// <summary>
        /// 服务器当前操作者
        /// </summary>
        public int curUserID;
        /// <summary>
        /// 服务器当前操作者是否已点击UNO
        /// </summary>
        public bool bUno;
        /// <summary>
        /// 服务器当前每个玩家的数据，list里排序对应房间Member排序。
        /// </summary>
        public List<NetRecvMsgUno.Uno_NetDrawCards> playerDataList;
        /// <summary>
        /// 服务器计时器剩余时间
        /// </summary>
        public int timeLeft;
        /// <summary>
        /// 服务器计时器状态 ：比如可能是开始状态、计时完了回调状态
        /// </summary>
        public int curMsgCode;
    }



    #region Recv_Message
    /// <summary>
    /// Codes not listed reach the default branch and are ignored; recovery data arrives through
    /// DataSync, not here.
    /// </summary>
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        switch (msg.code)
        {
            //收到初始7张牌
            case 301:
                Recv_Draw7Cards(msg.body);
                break;

            //轮到谁行动
            case 302:
                Recv_PlayerActionStart(msg.body);
                break;

            //回复 牌
            case 304:
                Recv_AckCast(msg.body);
                break;
            
            //回复 抽牌牌结果（系统发）
            case 306:
                Recv_AckDraw(msg.body);
                break;
            
            //接收回复 选择颜色结果
            case 308:
                Recv_AckChooseColor(msg.body);
                break;

            //接收回复  质疑结果
            case 310:
                Recv_AckDoubt(msg.body);
                break;
            
            //接收回复  UNO！结果
            case 312:
                Recv_AckUno(msg.body);
                break;

            //接收回复  公布战绩 结果
            case 125:
                Recv_GameEnd(msg.body);
                break;
            default:
                break;
        }
    }

    //收到初始7张牌
    void Recv_Draw7Cards(string strBody)
    {
        //处理数据
        HandleData_Draw7Cards(strBody);
        
        //开始游戏
        Uno_GameController.Instance().StartGame();
    }
    
    //处理初始7张牌信息
    void HandleData_Draw7Cards(string strBody)
    {
        // Player entries are matched by userid below, so their order in the body doesn't matter,
        // but the system entry must come last.
        List<Uno_NetDrawCards> netData = JsonMapper.ToObject<List<Uno_NetDrawCards>>(strBody);
        List<RoomMemberData> memberList = NetManager.Instance().userData.roomMemberDataList;
        // Expects one entry per room member plus one system entry: for example, 4 members need 5
        // entries, or nothing is dealt.
        if (netData.Count != memberList.Count+1)
        {
            Debug.LogWarningFormat("Recv_Draw7Cards : length is {0}, not {1}", netData.Count, memberList.Count+1);
            return;
        }

        // The list is cleared first so the pushes below rebuild it; an early return further down
        // leaves it partly filled.
        Uno_GameController.Instance().gameData.ClearCardIDList();
        bool bFound = false;
        // Cards are pushed in dealing order: card 0 for every member in room order, then card 1,
        // and so on. With 3 members that is 21 pushes before the system card.
        for (int i = 0; i< 7; i++)
        {
            for (int j = 0; j < memberList.Count; j++)
            {
                bFound = false;
                
                for (int k = 0; k< netData.Count; k++)
                {
                    if (netData[k].userid != memberList[j].userid)
                    {
                        continue;
                    }
                    //发送非系统牌
                    bFound = true;
                    Uno_GameController.Instance().gameData.PushOneCardFromServer(netData[k].cardList[i]);
                    break;
                }
                // A member with no entry in the body stops the whole deal, and only the cards
                // pushed so far remain.
                if (!bFound)
                {
                    Debug.LogWarningFormat("Recv_Draw7Cards : userid [{0}], Turn[{1}]", memberList[j].userid, i);
                    return;
                }
            }
        }
        
        //加入1张系统牌
        Uno_NetDrawCards netData2 = netData[netData.Count - 1];
        // The last entry must be the system one (userid -1); only its first card is pushed, after
        // all the hands.
        if (netData2.userid != -1)
        {
            Debug.LogWarning("Recv_Draw7Cards : System real card's userid is wrong");
            return;
        }
        if (netData2.cardList.Count < 1)
        {
            Debug.LogWarningFormat("Recv_Draw7Cards : System card length is wrong : {0}", netData2.cardList.Count);
            return;
        }

        Uno_GameController.Instance().gameData.PushOneCardFromServer(netData2.cardList[0]);
    }

    //轮到谁行动
    void Recv_PlayerActionStart(string strBody)
    {
        // The body is an object whose userid names the player whose turn starts.
        JsonData data = JsonMapper.ToObject(strBody);
        int chosenUserid = (int)data["userid"];
        Uno_GameController.Instance().ServerChooseWhoCurGo(chosenUserid);
    }
    
    //收到回复  出牌结果
    void Recv_AckCast(string strBody)
    {
        JsonData data = JsonMapper.ToObject(strBody);
        int oprUserid = (int)data["userid"];
        int castCardID = (int)data["cardid"];
        // drawcardidlist holds a JSON array encoded as a string, so it is parsed again into card
        // IDs.
        List<int> drawCardMove = JsonMapper.ToObject<List<int>>((string)data["drawcardidlist"]);

        Uno_GameController.Instance().ServerCastCard(oprUserid, castCardID, drawCardMove);
        
        //UNO推送抽牌数据
        RecvUnoDrawCards(data);
    }
    
    //收到回复  抽牌结果
    void Recv_AckDraw(string strBody)
    {
        JsonData data = JsonMapper.ToObject(strBody);
        int oprUserid = (int)data["userid"];
        int drawCardID = (int)data["cardid"];

        Uno_GameController.Instance().ServerDrawCard(oprUserid, drawCardID);
    }
    
    //收到回复  出万能牌选择颜色结果
    void Recv_AckChooseColor(string strBody)
    {
        JsonData data = JsonMapper.ToObject(strBody);
        int colorUserid = (int)data["userid"];
        int colorColor = (int)data["color"];
        int cardid = (int) data["cardid"];
        // The chosen color and the wild card ID go to the controller together; any forced draw
        // comes after through unodrawcards.
        Uno_GameController.Instance().ServerChooseColor(colorUserid, colorColor, cardid);
        //UNO推送抽牌数据
        RecvUnoDrawCards(data);
    }
    
    //收到回复  质疑结果
    void Recv_AckDoubt(string strBody)
    {
        JsonData data = JsonMapper.ToObject(strBody);
        int result = (int)data["result"];
        int doubtUserid = (int)data["doubtuserid"];
        int castUserid = (int)data["castuserid"];
        // Same nested-string list as in the cast reply, parsed a second time.
        List<int> drawCardMove = JsonMapper.ToObject<List<int>>((string)data["drawcardidlist"]);
        // result is passed on unchanged; ServerDoubt decides what each value means.
        Uno_GameController.Instance().ServerDoubt(result, doubtUserid, castUserid, drawCardMove);
        
        //UNO推送抽牌数据
        RecvUnoDrawCards(data);
    }

    //接收回复  玩家按下UNO结果
    void Recv_AckUno(string strBody)
    {
        JsonData data = JsonMapper.ToObject(strBody);
        int oprUserid = (int)data["userid"];
        Uno_GameController.Instance().ServerClickUno(oprUserid);
    }
    
    /// <summary>
    /// Static, so it can set the controller's run mode without an instance of this class.
    /// </summary>
    public static void ResetBeforeLoadUno(RunMode mode)
    {
        Uno_GameController.runMode = mode;
    }
    void RecvUnoDrawCards(JsonData jsonData)
    {
        // unodrawcards is an optional nested JSON string naming one user and their drawn cards;
        // null or empty means nothing to draw.
        string str = (string) jsonData["unodrawcards"];
        if (string.IsNullOrEmpty(str))
        {
            return;
        }

        Uno_NetDrawCards outObj = JsonMapper.ToObject<Uno_NetDrawCards>(str);
        Uno_GameController.Instance().ServerUnoDrawCards(outObj.userid, outObj.cardList);
    }

    //接收回复  公布战绩 结果
    void Recv_GameEnd(string strBody)
    {
        // An empty body skips ServerGameEnd entirely.
        if (string.IsNullOrEmpty(strBody))
        {
            return;
        }
        
        List<PlayerGameResult> scoreList = JsonMapper.ToObject<List<PlayerGameResult>>(strBody);
        Uno_GameController.Instance().ServerGameEnd(scoreList);
    }
    
    void Recv_RecoverData(JsonData jsonData)
    {
        int playerId = (int)jsonData["userid"];
        // Recovery messages carry a target userid; data meant for any other player is ignored.
        if (playerId != NetManager.Instance().userData.userid)
        {
            return;
        }

        // recover is itself a JSON string; its playerDataList follows the order of the room
        // members.
        Uno_GameRecoverData Data = JsonMapper.ToObject<Uno_GameRecoverData>((string)jsonData["recover"]);
        Uno_GameController.Instance().ServerSyncData(Data);
    }
    #endregion

    
    #region download_record

    /// <summary>
    /// Replay wait per recorded code: the deal (301) waits 5.5, a doubt result (310) 3.3, code 101
    /// none, and every other code 2.
    /// </summary>
    public float GetReplayMessageDelayTime(int code)
    {
        float delayTime = 0;
        switch (code)
        {
            case 101:
                delayTime = 0f;
                break;
            //发牌动作
            case 301:
                delayTime = 5.5f;
                break;
            //质疑结果
            case 310:
                delayTime = 3.3f;
                break;
            default:
                delayTime = 2f;
                break;
        }
        return delayTime;
    }
    #endregion
    

    #region 中途加入
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        Recv_RecoverData(jsonData);
    }
    #endregion
    
    #region 刷新屏幕内玩家在线状态
    public override void RefreshMembersInRoom()
    {
        Uno_GameController.Instance().RefreshAllMembersOffLine();
    }
    #endregion
    
    #region Receive送礼
    //接收到送礼
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        // A gift that arrives with no controller, or with no data, does nothing.
        if (Uno_GameController.Instance() == null)
        {
            return;
        }

        if (receiveGiftData == null)
        {
            return;
        }

        // When the gift's userid is the local user, the send animation starts; otherwise
        // PlayGiftAnim runs.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            Uno_GameController.Instance().StartSendGiftAnim(receiveGiftData);
        }
        else
        {
            Uno_GameController.Instance().PlayGiftAnim(receiveGiftData);
        }
    }

    #endregion
    
    public override void GameSceneLoadComplete()
    {
    }

}
