/*
 * Decodes Spice Road server messages by code and hands typed data to one
 * INetRecvMsgSpiceRoadCallback. The constructor binds that callback to the Spice_Game component on
 * the object named Game. A static flag on Spice_Game gates processing. ResetBeforeLoadSpiceRoad
 * clears the flag before the scene loads, except in Replay where it sets it, and
 * GameSceneLoadComplete sets it. Until the flag is set, only code 100 passes. The same reset
 * chooses Replay, Single, Online or Watch mode from the room data.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class NetRecvMsgSpiceRoad : NetRecvMsgBase
{

    /// <summary>
    /// Set by the constructor when the Game object carries Spice_Game, or later through
    /// setNetRecvMessageCallback.
    /// </summary>
    public INetRecvMsgSpiceRoadCallback recvMessageCallback;

    public void setNetRecvMessageCallback(INetRecvMsgSpiceRoadCallback recvMessageCallback)
    {
        this.recvMessageCallback = recvMessageCallback;
    }

    /// <summary>
    /// 接收信息 通知界面做出反馈
    /// </summary>
    /// <param name="message">message未完全解析的字符串，内部包含了头部信息以及body部分</param>
    /// <param name="msg">JSON解析的部分</param>
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // Before the scene is ready only code 100 gets through. The switch has no case for 100, so
        // such a message is parsed and then ignored.
        if (!Spice_Game.gameScenceFine && msg.code != 100)
        {
            //场景还未加载成功，接受的消息并不会执行，这个验证内部的场景加载完成属性主要还是避免可能出现的意外状态
            return;
        }
        // Each typed payload is a sub-object of the body; it is turned back into text with ToJson
        // and parsed again into its class.
        JsonData data = JsonMapper.ToObject(msg.body);
        switch (msg.code)
        {
            case 301://游戏开始初始化游戏数据通知
                recvMessageCallback.OnRecvInitGameInfo(
                    JsonMapper.ToObject<List<Spice_PlayerData>>(data["playerDatas"].ToJson())
                    , JsonMapper.ToObject<Spice_TableData>(data["tableData"].ToJson()));
                break;
            case 302://玩家开始行动通知
                recvMessageCallback.OnRecvPlayerActionStart((int)data["userid"], (int)data["timeout"], (int)data["roundnum"]);
                break;
            case 303://服务器返回玩家操作信息，界面进行状态的更新
                recvMessageCallback.OnRecvPlayerActionComplete((int)data["userid"], JsonMapper.ToObject<Spice_ActionData>(data["actionData"].ToJson()));
                break;
            case 304://玩家开始行动通知
                recvMessageCallback.OnRecvPlayerSendbackSpiceStart((int)data["userid"], JsonMapper.ToObject<Spice_SpiceGroup>(data["beforeSendBackSpice"].ToJson()), (int)data["timeout"]);
                break;
            case 305://服务器返回玩家操作信息，界面进行状态的更新
                recvMessageCallback.OnRecvPlayerSendbackSpiceComplete((int)data["userid"], JsonMapper.ToObject<Spice_SpiceGroup>(data["spiceGroup"].ToJson()));
                break;
            case 125://游戏结束通知
                // For code 125 the whole body is mapped as the list of player results.
                recvMessageCallback.OnRecvGameOver(JsonMapper.ToObject<List<Spice_PlayerResultClient>>(data.ToJson()));
                break;

            case 500://数据错误警告，在没有断线的情况下如果下一步操作接受到了其他客户端的数据会反馈这个消息，界面要做的应该是提示并建议重新登录
                recvMessageCallback.OnRecvPlayerDataError((int)data["userid"], (string)data["dataError"]);
                break;
            case 310://选择机器人数量开始
                recvMessageCallback.OnRecvSelectRobotStart(JsonMapper.ToObject<List<Spice_SelectRobotItem>>(data["selectRobotItems"].ToJson()));
                break;
            case 311://选择机器人数量完成
                recvMessageCallback.OnRecvSelectRobotComplete((int)data["robotNum"]);
                break;
            // Codes 306 to 309 are accepted and ignored, as is any code without a case.
            case 306:
            case 307:
            case 308:
            case 309:
                break;
            case 127://认输失败
                recvMessageCallback.OnRecvPlayerAdmitDefeatFailed((int)data["failedStatusCode"],(int)data["surrenderPlayerId"],(int)data["leftTime"]);
                break;
        }
    }
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // Skipped when no callback is bound; otherwise the body's userid and gameRecoverData
        // snapshot go to OnRecvGameDataSyn.
        if (recvMessageCallback != null)
        {
            JsonData data = JsonMapper.ToObject(msg.body);
            recvMessageCallback.OnRecvGameDataSyn((int)data["userid"], JsonMapper.ToObject<Spice_GameRecoverData>(data["gameRecoverData"].ToJson()));
        }
    }

    public override void GameSceneLoadComplete()
    {
        Spice_Game.gameScenceFine = true;
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        // Ignored when the gift data is null or no Spice_Game instance exists. A gift from the
        // local user plays the send animation; others play the receive animation.
        if (receiveGiftData == null || Spice_Game.Instance() == null)
        {
            return;
        }
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            Spice_Game.Instance().PlaySendGiftAnim(receiveGiftData);
        }
        else
        {
            Spice_Game.Instance().PlayReceiveGiftAnim(receiveGiftData);
        }
    }

    /// <summary>
    /// 设置游戏模式并初始化玩家信息
    /// </summary>
    public static void ResetBeforeLoadSpiceRoad(RunMode mode)
    {
        //设置所有需要加载场景完成后的初始化状态
        //目前包括本地游戏的定义以及玩家信息的赋值  
        Spice_Game.gameScenceFine = false;
        // Replay marks the scene ready at once, so its messages are handled without waiting for
        // GameSceneLoadComplete.
        if (RunMode.Replay == mode)
        {
            Spice_Game.gameScenceFine = true;
            Spice_Game.SetRunMode(RunMode.Replay);
        }
        else
        {
            UserData userData = NetManager.Instance().userData;
            // A room with maxNum 1 is single-player. Otherwise, finding the local user among the
            // room members (index >= 0) gives Online and not finding it gives Watch. For example,
            // maxNum 4 with index -1 gives Watch.
            if (userData.curRoomData.maxNum == 1)
            {
                //座位在自己的房间
                Spice_Game.SetRunMode(RunMode.Single);
            }
            else
            {
                if (userData.GetIndexOfRoomMemberDataByUserID(userData.userid) >= 0)
                {
                    //座位在自己的房间
                    Spice_Game.SetRunMode(RunMode.Online);
                }
                else
                {
                    //座位是观战模式
                    Spice_Game.SetRunMode(RunMode.Watch);
                }
            }
        }
    }

    public override void RefreshMembersInRoom()
    {
        Spice_Game.Instance().OnRecvFlushRoomPlayers();
    }

    /// <summary>
    /// Binds the callback only when Game exists and carries Spice_Game; otherwise
    /// recvMessageCallback stays null until it is set explicitly.
    /// </summary>
    public NetRecvMsgSpiceRoad()
    {
        GameObject gameObj = GameObject.Find("Game");
        if (gameObj != null)
        {
            Spice_Game spiceRoad = gameObj.GetComponent<Spice_Game>();
            if (spiceRoad != null)
            {
                setNetRecvMessageCallback(spiceRoad);
            }
        }

    }
}
