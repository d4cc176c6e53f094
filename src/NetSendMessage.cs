/*
 * Builds JSON messages for a room-based client that hosts many games, and sends them through
 * NetManager. For the current game id it picks a recover handler and a watch handler and hands
 * both to NetManager. It also offers shared room messages: room entry, status query, chat, voice
 * member changes and a score request. Init must run first: it clears every per-game sender, then
 * two setup passes create at most one sender for the current game and pass on its methods. Every
 * message built here is a JSON object with a numeric "code" and a "body" that is itself a JSON
 * string, sent by SendMsgByRoom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

/// <summary>
/// Holds no state beyond the per-game sender fields. Everything else, such as user id and nickname,
/// is read from NetManager.Instance().userData at the moment a message is built, so a change to the
/// user data shows up in the next send.
/// </summary>
public class NetSendMessage
{
    /// <summary>
    /// One sender per game. Init creates only the one that matches the current game id and leaves
    /// the rest null, so any code that reads a field for another game has to check for null first.
    /// </summary>
    public NetSendMsgCarcassonne ccs;
    public NetSendMsgManila manila;
    public NetSendMsgMrJack mrJack;
    public NetSendMsgDominion dominion;
    public NetSendMsgDuel duel;
    public NetSendMsgArt art;
    public NetSendMsgCitadels cita;
    public NetSendMsgAvalon avalon;
    public NetSendMsgLoveLetter loveLetter;
    public NetSendMsgUno uno;
    public NetSendMsgMillionsOfDollars millionsOfDollars;
    public NetSendMsgSaboteur saboteur;
    public NetSendMsgSpiceRoad spiceRoad;
    public NetSendMsgWonder wonder;

    /// <summary>
    /// Order matters. The reset must run before the two setup passes. The recover pass runs before
    /// the watch pass, so the watch pass finds the sender already created and both handlers are
    /// bound to the same instance. Calling Init again after the game id changes drops the old
    /// sender objects and builds new ones.
    /// </summary>
    public void Init()
    {
        ResetAllSend();
        InitSendRequestRecoverData();
        InitSendRequestWatchData();
    }

    /// <summary>
    /// Nulls every per-game sender so the lazy creation below starts fresh. Without this, a sender
    /// from an earlier game would stay in its field after the game id changes.
    /// </summary>
    private void ResetAllSend()
    {
        ccs = null;
        manila = null;
        mrJack = null;
        dominion = null;
        duel = null;
        art = null;
        cita = null;
        avalon = null;
        loveLetter = null;
        uno = null;
        millionsOfDollars = null;
        saboteur = null;
        spiceRoad = null;
        wonder = null;
    }

    private void InitSendRequestRecoverData()
    {
        // The game id from userData is cast to GameType. An id with no matching case passes no
        // handler at all. Games with a sender class create their field only if it is still null,
        // and after ResetAllSend it always is, so it is created here. Games without one get a
        // local method of this class.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Carcassonne:
                if (ccs == null)
                {
                    ccs = new NetSendMsgCarcassonne();
                }
                // Passes a method group, not a call. No request goes out here; it is sent only if
                // NetManager later invokes the delegate.
                NetManager.Instance().InitRecoverRequest(ccs.Send_RequestRecover);
                break;
            case GameType.Manila:
                if (manila == null)
                {
                    manila = new NetSendMsgManila();
                }
                NetManager.Instance().InitRecoverRequest(manila.Send_RequestRecover);
                break;
            case GameType.Stones:
                NetManager.Instance().InitRecoverRequest(Stones_Send_RequestRecover);
                break;
            case GameType.Bricks:
                NetManager.Instance().InitRecoverRequest(Bricks_Send_RequestRecover);
                break;
            case GameType.CatanIsland:
                NetManager.Instance().InitRecoverRequest(Catan_Send_RequestRecover);
                break;
            case GameType.BearsPark:
                NetManager.Instance().InitRecoverRequest(BearsPark_Send_RequestRecover);
                break;
            case GameType.MrJack:
                if (mrJack == null)
                {
                    mrJack = new NetSendMsgMrJack();
                }
                NetManager.Instance().InitRecoverRequest(mrJack.Send_RequestRecover);
                break;
            case GameType.Duel:
                if (duel == null)
                {
                    duel = new NetSendMsgDuel();
                }
                NetManager.Instance().InitRecoverRequest(duel.Send_RequestRecover);
                break;
            case GameType.Dominion:
                if (dominion == null)
                {
                    dominion = new NetSendMsgDominion();
                }
                NetManager.Instance().InitRecoverRequest(dominion.Send_RequestRecover);
                break;
            case GameType.Art:
                if (art == null)
                {
                    art = new NetSendMsgArt();
                }
                NetManager.Instance().InitRecoverRequest(art.Send_RequestRecover);
                break;
            case GameType.Citadels:
                if (cita == null)
                {
                    cita = new NetSendMsgCitadels();
                }
                NetManager.Instance().InitRecoverRequest(cita.Send_RequestRecover);
                break;
            case GameType.Avalon:
                if (avalon == null)
                {
                    avalon = new NetSendMsgAvalon();
                }
                NetManager.Instance().InitRecoverRequest(avalon.Send_RequestRecover);
                break;
            case GameType.LoveLetter:
                if (loveLetter == null)
                {
                    loveLetter = new NetSendMsgLoveLetter();
                }
                NetManager.Instance().InitRecoverRequest(loveLetter.Send_RequestRecover);
                break;
            case GameType.Santorini:
                NetManager.Instance().InitRecoverRequest(Santorini_Send_RequestRecover);
                break;
            case GameType.Uno:
                if (uno == null)
                {
                    uno = new NetSendMsgUno();
                }
                NetManager.Instance().InitRecoverRequest(uno.Send_RequestRecover);
                break;
            case GameType.MillionsOfDollars:
                if (millionsOfDollars == null)
                {
                    millionsOfDollars = new NetSendMsgMillionsOfDollars();
                }
                NetManager.Instance().InitRecoverRequest(millionsOfDollars.Send_RequestRecover);
                break;
            case GameType.Stockpile:
                NetManager.Instance().InitRecoverRequest(Stockpile_Send_RequestRecover);
                break;
            case GameType.Saboteur:
                if (saboteur == null)
                {
                    saboteur = new NetSendMsgSaboteur();
                }
                NetManager.Instance().InitRecoverRequest(saboteur.Send_RequestRecover);
                break;
            case GameType.Gizmos:
                NetManager.Instance().InitRecoverRequest(Gizmos_Send_RequestRecover);
                break;
            case GameType.SpiceRoad:
                if (spiceRoad == null)
                {
                    spiceRoad = new NetSendMsgSpiceRoad();
                }
                NetManager.Instance().InitRecoverRequest(spiceRoad.Send_RequestRecover);
                break;
            case GameType.Wonder:
                if (wonder == null)
                {
                    wonder = new NetSendMsgWonder();
                }
                NetManager.Instance().InitRecoverRequest(wonder.Send_RequestRecover);
                break;
            // Paotuan is matched but passes nothing, so no recover handler is set for it.
            case GameType.Paotuan:
                break;
        }
    }

    private void InitSendRequestWatchData()
    {
        // Mirrors the recover pass but hands handlers to InitWatchRequest. The recover pass has
        // already built the sender for the current game, so the null checks here find it set and
        // reuse it. Carcassonne is the only game that passes a separate observer method. Every
        // other game with a handler passes the same method it passed for recovery, and MrJack and
        // Paotuan pass none.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Carcassonne:
                if (ccs == null)
                {
                    ccs = new NetSendMsgCarcassonne();
                }
                NetManager.Instance().InitWatchRequest(ccs.Send_RequestObserverIn);
                break;
            case GameType.Manila:
                if (manila == null)
                {
                    manila = new NetSendMsgManila();
                }
                NetManager.Instance().InitWatchRequest(manila.Send_RequestRecover);
                break;
            case GameType.Stones:
                NetManager.Instance().InitWatchRequest(Stones_Send_RequestRecover);
                break;
            case GameType.Bricks:
                NetManager.Instance().InitWatchRequest(Bricks_Send_RequestRecover);
                break;
            case GameType.CatanIsland:
                NetManager.Instance().InitWatchRequest(Catan_Send_RequestRecover);
                break;
            case GameType.BearsPark:
                NetManager.Instance().InitWatchRequest(BearsPark_Send_RequestRecover);
                break;
            case GameType.Duel:
                if (duel == null)
                {
                    duel = new NetSendMsgDuel();
                }
                NetManager.Instance().InitWatchRequest(duel.Send_RequestRecover);
                break;
            case GameType.Dominion:
                if (dominion == null)
                {
                    dominion = new NetSendMsgDominion();
                }
                NetManager.Instance().InitWatchRequest(dominion.Send_RequestRecover);
                break;
            case GameType.Art:
                if (art == null)
                {
                    art = new NetSendMsgArt();
                }
                NetManager.Instance().InitWatchRequest(art.Send_RequestRecover);
                break;
            case GameType.Citadels:
                if (cita == null)
                {
                    cita = new NetSendMsgCitadels();
                }
                NetManager.Instance().InitWatchRequest(cita.Send_RequestRecover);
                break;
            case GameType.Avalon:
                if (avalon == null)
                {
                    avalon = new NetSendMsgAvalon();
                }
                NetManager.Instance().InitWatchRequest(avalon.Send_RequestRecover);
                break;
            case GameType.Santorini:
                NetManager.Instance().InitWatchRequest(Santorini_Send_RequestRecover);
                break;
            case GameType.LoveLetter:
                if (loveLetter == null)
                {
                    loveLetter = new NetSendMsgLoveLetter();
                }
                NetManager.Instance().InitWatchRequest(loveLetter.Send_RequestRecover);
                break;
            case GameType.Uno:
                if (uno == null)
                {
                    uno = new NetSendMsgUno();
                }
                NetManager.Instance().InitWatchRequest(uno.Send_RequestRecover);
                break;
            case GameType.MillionsOfDollars:
                if (millionsOfDollars == null)
                {
                    millionsOfDollars = new NetSendMsgMillionsOfDollars();
                }
                NetManager.Instance().InitWatchRequest(millionsOfDollars.Send_RequestRecover);
                break;
            case GameType.Stockpile:
                NetManager.Instance().InitWatchRequest(Stockpile_Send_RequestRecover);
                break;
            case GameType.Saboteur:
                if (saboteur == null)
                {
                    saboteur = new NetSendMsgSaboteur();
                }
                NetManager.Instance().InitWatchRequest(saboteur.Send_RequestRecover);
                break;
            case GameType.Gizmos:
                NetManager.Instance().InitWatchRequest(Gizmos_Send_RequestRecover);
                break;
            case GameType.SpiceRoad:
                if (spiceRoad == null)
                {
                    spiceRoad = new NetSendMsgSpiceRoad();
                }
                NetManager.Instance().InitWatchRequest(spiceRoad.Send_RequestRecover);
                break;
            case GameType.Wonder:
                if (wonder == null)
                {
                    wonder = new NetSendMsgWonder();
                }
                NetManager.Instance().InitWatchRequest(wonder.Send_RequestRecover);
                break;
            case GameType.MrJack:
            case GameType.Paotuan:
                break;
        }
    }

    #region 石器时代断线重连

    /// <summary>
    /// Sends code 99 with the user id as the body, turned into a string by adding an empty string.
    /// For user id 42 the text sent is {"code":99,"body":"42"}.
    /// </summary>
    void Stones_Send_RequestRecover()
    {
        Dictionary<string, object> sendInfo = new Dictionary<string, object>();
        sendInfo.Add("code", 99);
        sendInfo.Add("body", NetManager.Instance().userData.userid + "");

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendInfo));
    }

    #endregion

    #region 砖量时代断线重连

    /// <summary>
    /// Unlike the plain-id handlers, this body is a nested JSON object that is serialized to a
    /// string first, so it ends up escaped inside the outer message. For user id 42 the result is
    /// {"code":207,"body":"{\"playerId\":42}"}. The inner dictionary is typed int, so the id stays
    /// a number inside the body.
    /// </summary>
    private void Bricks_Send_RequestRecover()
    {
        Dictionary<string, object> sendInfo = new Dictionary<string, object>();
        sendInfo.Add("code", 207);
        Dictionary<string, int> dic = new Dictionary<string, int>();
        dic.Add("playerId", NetManager.Instance().userData.userid);
        sendInfo.Add("body", JsonMapper.ToJson(dic));

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendInfo));
    }

    #endregion

    #region 卡坦岛断线重连

    /// <summary>
    /// Same shape as the Bricks handler, a body holding the string-encoded {"playerId": id}, but
    /// with code 309.
    /// </summary>
    private void Catan_Send_RequestRecover()
    {
        Dictionary<string, object> sendInfo = new Dictionary<string, object>();
        sendInfo.Add("code", 309);
        Dictionary<string, int> dic = new Dictionary<string, int>();
        dic.Add("playerId", NetManager.Instance().userData.userid);
        sendInfo.Add("body", JsonMapper.ToJson(dic));

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendInfo));
    }

    #endregion

    #region 熊公园断线重连

    /// <summary>
    /// Sends code 302 with the user id as a plain string body. For user id 7 that is
    /// {"code":302,"body":"7"}.
    /// </summary>
    void BearsPark_Send_RequestRecover()
    {
        Dictionary<string, object> sendInfo = new Dictionary<string, object>();
        sendInfo.Add("code", 302);
        sendInfo.Add("body", NetManager.Instance().userData.userid + "");

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendInfo));
    }

    #endregion

    #region 重力装置断线重连

    /// <summary>
    /// Output is identical to the BearsPark handler: code 302 with the user id as a string body.
    /// </summary>
    void Gizmos_Send_RequestRecover()
    {
        Dictionary<string, object> sendInfo = new Dictionary<string, object>();
        sendInfo.Add("code", 302);
        sendInfo.Add("body", NetManager.Instance().userData.userid + "");

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendInfo));
    }

    #endregion

    #region 圣托里尼断线重连

    /// <summary>
    /// Builds the same message as the Stones handler: code 99 with the user id as a string body.
    /// </summary>
    void Santorini_Send_RequestRecover()
    {
        Dictionary<string, object> sendInfo = new Dictionary<string, object>();
        sendInfo.Add("code", 99);
        sendInfo.Add("body", NetManager.Instance().userData.userid + "");

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendInfo));
    }

    #endregion

    #region 仓储断线重连

    /// <summary>
    /// Sends code 302 with the user id as a string body, matching the BearsPark and Gizmos
    /// handlers.
    /// </summary>
    void Stockpile_Send_RequestRecover()
    {
        Dictionary<string, object> sendInfo = new Dictionary<string, object>();
        sendInfo.Add("code", 302);
        sendInfo.Add("body", NetManager.Instance().userData.userid + "");

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendInfo));
    }

    #endregion

    #region 进入房间

    /// <summary>
    /// Built with LitJson JsonData rather than a Dictionary, but the result has the same shape. The
    /// body is serialized to a string before it is stored under "body", so it arrives
    /// double-encoded. With user id 42 this sends
    /// {"code":110,"body":"{\"action\":\"\",\"userid\":42}"}. The empty action field is always
    /// included.
    /// </summary>
    public void Send_AlreadyInGame()
    {
        JsonData jsonBody = new JsonData();

        jsonBody["action"] = "";
        jsonBody["userid"] = NetManager.Instance().userData.userid;

        JsonData jsonData = new JsonData();
        jsonData["code"] = 110;
        jsonData["body"] = JsonMapper.ToJson(jsonBody);

        string sendInfo = JsonMapper.ToJson(jsonData);

        NetManager.Instance().SendMsgByRoom(sendInfo);
    }

    #endregion

    #region 房间状态查询

    /// <summary>
    /// Sends code 112. The id key here is "playerid", not the "userid" used by the other room
    /// messages in this class, so any change to key names has to follow what each code expects.
    /// </summary>
    public void Send_CheckRoomStatus()
    {
        JsonData jsonBody = new JsonData();

        jsonBody["action"] = "";
        jsonBody["playerid"] = NetManager.Instance().userData.userid;

        JsonData jsonData = new JsonData();
        jsonData["code"] = 112;
        jsonData["body"] = JsonMapper.ToJson(jsonBody);

        string sendInfo = JsonMapper.ToJson(jsonData);

        NetManager.Instance().SendMsgByRoom(sendInfo);        
    }

    #endregion

    #region 发送聊天信息

    /// <summary>
    /// Sends the text exactly as given under "content", with the user's nickname, as code 120.
    /// There is no length or emptiness check, so an empty string goes out as an empty content
    /// field. LitJson escapes quotes and control characters in the text when it writes the JSON.
    /// </summary>
    public void Send_ChatMsg(string strChat)
    {
        JsonData jsonBody = new JsonData();

        jsonBody["action"] = "";
        jsonBody["username"] = NetManager.Instance().userData.nickname;
        jsonBody["content"] = strChat;

        JsonData jsonData = new JsonData();
        jsonData["code"] = 120;
        jsonData["body"] = JsonMapper.ToJson(jsonBody);

        string sendInfo = JsonMapper.ToJson(jsonData);

        NetManager.Instance().SendMsgByRoom(sendInfo);
    }

    /// <summary>
    /// Sends code 117 with both the caller's user id and the memberid argument, which is passed
    /// through unchanged.
    /// </summary>
    public void Send_VoiceMemberIDChange(int memberid)
    {
        JsonData jsonBody = new JsonData();

        jsonBody["action"] = "";
        jsonBody["userid"] = NetManager.Instance().userData.userid;
        jsonBody["memberid"] = memberid;

        JsonData jsonData = new JsonData();
        jsonData["code"] = 117;
        jsonData["body"] = JsonMapper.ToJson(jsonBody);

        string sendInfo = JsonMapper.ToJson(jsonData);

        NetManager.Instance().SendMsgByRoom(sendInfo);
    }

    /// <summary>
    /// Sends code 119 with only the action field and the user id; the message itself carries no
    /// score values.
    /// </summary>
    public void Send_CompetitionScore()
    {
        JsonData jsonBody = new JsonData();

        jsonBody["action"] = "";
        jsonBody["userid"] = NetManager.Instance().userData.userid;

        JsonData jsonData = new JsonData();
        jsonData["code"] = 119;
        jsonData["body"] = JsonMapper.ToJson(jsonBody);

        string sendInfo = JsonMapper.ToJson(jsonData);

        NetManager.Instance().SendMsgByRoom(sendInfo);
    }

    #endregion

}
