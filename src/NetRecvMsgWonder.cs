/*
 * Turns server messages for the Wonder game into calls on an INetRecvMsgWonderCallback, normally
 * the Wonder_Game component found on the "Game" object at construction. Each message's body string
 * is parsed as JSON, and fields are deserialized with LitJson into typed objects chosen by the
 * numeric code. A static gameScenceFine flag gates delivery: ResetBeforeLoadWonder clears it
 * before loading except in replay, and GameSceneLoadComplete sets it. Gifts and member refreshes
 * go straight to the Wonder_Game singleton. GetReplayMessageDelayTime gives replay pacing in
 * seconds for each code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class NetRecvMsgWonder : NetRecvMsgBase {
    /// <summary>
    /// Stays null if the constructor finds no "Game" object or no Wonder_Game on it, until
    /// setNetRecvMessageCallback supplies one.
    /// </summary>
    public INetRecvMsgWonderCallback recvMessageCallback;


    public void setNetRecvMessageCallback(INetRecvMsgWonderCallback recvMessageCallback) {
        this.recvMessageCallback = recvMessageCallback;
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // Before the scene reports loaded, every code except 100 is dropped; code 100 has no case
        // below, so it passes the gate but reaches default.
        if (!Wonder_Game.gameScenceFine && msg.code != 100) {
            return;
        }
        // The body is parsed before the switch, so every code, including unhandled ones, needs a
        // body string LitJson can parse.
        JsonData body = JsonMapper.ToObject(msg.body);
        switch (msg.code) {
            case 301:
                recvMessageCallback.OnRecvInitGameInfo(
                    JsonMapper.ToObject<List<Wonder_PlayerData>>(body["playerDatas"].ToJson()),
                    JsonMapper.ToObject<Wonder_TableData>(body["tableData"].ToJson())
                );
                break;
            case 302:
                recvMessageCallback.OnRecvPlayerSelectTribeCardStart((int)body["timeout"]);
                break;
            case 303:
                recvMessageCallback.OnRecvPlayerSelectTribeCardComplete((int)body["userid"],
                    (int)body["tribeCardid"],
                    JsonMapper.ToObject<List<Wonder_SelectTribeCardData>>(body["allPlayerResults"].ToJson())
                );
                break;
            case 304:
                recvMessageCallback.OnRecvPlayerActionStart(
                    JsonMapper.ToObject<Wonder_TableData>(body["tableData"].ToJson()),
                   (int)body["timeout"]);
                break;
            case 305:
                recvMessageCallback.OnRecvPlayerActionComplete((int)body["userid"],
                    JsonMapper.ToObject<Dictionary<string, Wonder_ActionData>>(body["allPlayerResults"].ToJson()),
                    (bool)body["isAllComplete"]);
                break;
            case 306:
                recvMessageCallback.OnRecvPlayerSkillStart(
                    JsonMapper.ToObject<Dictionary<string, Wonder_SkillData>>(body["allPlayerOptions"].ToJson()),
                    (int)body["timeout"]);
                break;
            case 307:
                recvMessageCallback.OnRecvPlayerSkillComplete((int)body["userid"],
                    JsonMapper.ToObject<Dictionary<string, Wonder_ActionData>>(body["allPlayerResults"].ToJson()),
                    (bool)body["isAllComplete"]);
                break;
            case 308:
                recvMessageCallback.OnRecvTribeWar(
                    JsonMapper.ToObject<List<Wonder_TribeWarResult>>(body["tribeWarResults"].ToJson()),
                   (int)body["timeout"]);
                break;

            // Unlike the other codes, the whole body is the payload here: it is deserialized as a
            // list of PlayerGameResult rather than read from a named field.
            case 125:
                recvMessageCallback.OnRecvGameOver(JsonMapper.ToObject<List<PlayerGameResult>>(body.ToJson()));
                break;

            case 500:
                recvMessageCallback.OnRecvPlayerDataError((int)body["userid"], (string)body["dataError"]);
                break;

            case 127:
                recvMessageCallback.OnRecvPlayerAdmitDefeatFailed((int)body["failedStatusCode"], (int)body["surrenderPlayerId"], (int)body["leftTime"]);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Sync is delivered only when a callback is set, and it bypasses the gameScenceFine gate, so
    /// recovery data can arrive before the scene reports loaded.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData) {
        if (recvMessageCallback != null) {
            JsonData body = JsonMapper.ToObject(msg.body);
            recvMessageCallback.OnRecvGameDataSyn((int)body["userid"], JsonMapper.ToObject<Wonder_GameRecoverData>(body["gameRecoverData"].ToJson()));
        }
    }
    public override void GameSceneLoadComplete() {
        Wonder_Game.gameScenceFine = true;
    }
    /// <summary>
    /// The sender check picks the animation: if the gift's userid is the local user's, the send
    /// animation plays; otherwise the receive animation plays.
    /// </summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData) {
        if (receiveGiftData == null || Wonder_Game.Instance() == null) {
            return;
        }
        if (receiveGiftData.userid == NetManager.Instance().userData.userid) {
            Wonder_Game.Instance().PlaySendGiftAnim(receiveGiftData);
        } else {
            Wonder_Game.Instance().PlayReceiveGiftAnim(receiveGiftData);
        }
    }
    /// <summary>
    /// Must be called before loading the Wonder scene, because it decides both the gate flag and
    /// the run mode that Wonder_Game uses.
    /// </summary>
    public static void ResetBeforeLoadWonder(RunMode mode) {
        //默认不允许进入场景
        Wonder_Game.gameScenceFine = false;

        if (mode == RunMode.Replay) {
            //回放模式，允许立即进入场景
            Wonder_Game.gameScenceFine = true;
            Wonder_Game.SetRunMode(RunMode.Replay);
        } else {
            UserData ud = NetManager.Instance().userData;
            // A room with a maximum of one player is treated as single play, whatever the member
            // list holds.
            if (ud.curRoomData.maxNum == 1) {
                Wonder_Game.SetRunMode(RunMode.Single);
            } else {
                // A user found in the room's member list plays online; a user not in it, with
                // index -1, only watches.
                if (ud.GetIndexOfRoomMemberDataByUserID(ud.userid) >= 0) {
                    Wonder_Game.SetRunMode(RunMode.Online);
                } else {
                    Wonder_Game.SetRunMode(RunMode.Watch);
                }
            }
        }
    }
    public override void RefreshMembersInRoom() {
        Wonder_Game.Instance().OnRecvFlushRoomPlayers();
    }

    /// <summary>
    /// The callback is bound only if the "Game" object and its Wonder_Game already exist when this
    /// handler is created.
    /// </summary>
    public NetRecvMsgWonder() {
        GameObject gameObj = GameObject.Find("Game");
        if (gameObj != null) {
            Wonder_Game game = gameObj.GetComponent<Wonder_Game>();
            if (game != null) {
                setNetRecvMessageCallback(game);
            }
        }
    }

    /// <summary>
    /// Returns how many seconds replay should wait after the given raw message, chosen by its code;
    /// codes without a case, including 306, give 0.
    /// </summary>
    public float GetReplayMessageDelayTime(string msg) {
        float rs = 0;

        // An empty or null message yields 0 without any parsing.
        if (msg == null || msg.Length <= 0) {
            return rs;
        }
        MessageBaseBean mm = JsonMapper.ToObject<MessageBaseBean>(msg);
        JsonData body = JsonMapper.ToObject(mm.body);

        switch (mm.code) {
            case 301:
                //body 中数据： tableData  playerDatas
                rs = 2.0f;
                break;
            case 302:
                //body 中数据：timeout
                rs = 10.0f;
                break;
            case 303:
                //body 中数据：
                //allPlayerResults:List< Wonder_SelectTribeCardData>  tribeCardid   userid
                rs = 2.0f;
                break;
            case 304:
                //body 中数据：timeout   tableData
                rs = 3.0f;
                break;
            case 305:
                // A single player's action finishing gets 2 seconds; when isAllComplete is true
                // the wait grows with the table's eraAge, so eraAge 2 gives 20, while an eraAge
                // outside 1 to 3 keeps 2.
                rs = 2.0f;
                if ((bool)body["isAllComplete"]) {
                    //body 中数据：
                    //allPlayerResults         Dictionary<string, Wonder_ActionData>
                    //userid

                    switch (Wonder_Game.Instance().GetTableData().eraAge) {
                        case 1:
                            rs = 15.0f;
                            break;
                        case 2:
                            rs = 20.0f;
                            break;
                        case 3:
                            rs = 25.0f;
                            break;
                        default:
                            break;
                    }
                }

                break;
            case 306:
                //body 中数据：
                //allPlayerOptions  Dictionary<string, Wonder_SkillData>
                //timeout

                break;
            case 307:
                //Dictionary<string, Wonder_ActionData> allPlayerResults
                rs = 2.0f;

                // Uses the same era-based timing as code 305, so for example eraAge 3 gives 25
                // seconds once every player's skill is complete.
                if ((bool)body["isAllComplete"]) {

                    switch (Wonder_Game.Instance().GetTableData().eraAge) {
                        case 1:
                            rs = 15.0f;
                            break;
                        case 2:
                            rs = 20.0f;
                            break;
                        case 3:
                            rs = 25.0f;
                            break;
                        default:
                            break;
                    }
                }


                break;

            case 308:
                //body 中数据：
                //List<Wonder_TribeWarResult> tribeWarResults
                //timeout
                rs = 20.0f;

                break;
            case 208:
                // The wait scales with the number of players in Wonder_Game: for example, 4
                // players gives 4 * 3 = 12 seconds.
                rs = Wonder_Game.Instance().GetPlayerDataList().Count * 3;
                break;
        }

        return rs;
    }
}
