using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 领土 game-server messages (7xx; the client sends 702 play, 703 buy, 706 play all coins, 708 a
/// card's effect, 709 give up, 710 recover, 712 end turn). Like the Avalon and MillionsOfDollars
/// handlers, messages run one at a time: a handler ends with MessageEndCallback, and messages that
/// arrive meanwhile wait in order. A buy (703) moves the bought card through
/// Dominion_Animation.Recv_MAIPAI; a data sync (710) keeps the table's data for
/// Dominion_GameProcedure to build from. Codes with no handler here finish at once.
/// </summary>
public class NetRecvMsgDominion : NetRecvMsgBase
{
    public const int CODE_MAIPAI = 703;
    public const int CODE_RECOVER = 710;

    private Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();
    private bool bmessageIsExecutting = false;

    /// <summary>
    /// Sets the mode for the table about to load and clears the last game's data.
    /// </summary>
    public static void ResetBeforeLoadDominion(Dominion_RunMode mode)
    {
        Dominion_Data.Instance().ResetData();
        Dominion_Data.runMode = mode;
    }

    /// <summary>
    /// Drops queued messages; called when the table closes.
    /// </summary>
    public void Reset()
    {
        messageQueue.Clear();
        bmessageIsExecutting = false;
    }

    public void MessageEndCallback()
    {
        bmessageIsExecutting = false;
        if (messageQueue.Count != 0)
        {
            ExecuteMessage(messageQueue.Dequeue());
        }
    }

    /// <summary>Seconds a replay waits after the message: a buy plays its animation, the rest a short beat.</summary>
    public float GetReplayMessageDelayTime(string msg)
    {
        return JsonMapper.ToObject<MessageBaseBean>(msg).code == CODE_MAIPAI ? 2f : 1f;
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (!bmessageIsExecutting)
        {
            ExecuteMessage(msg);
        }
        else
        {
            messageQueue.Enqueue(msg);
        }
    }

    private void ExecuteMessage(MessageBaseBean msg)
    {
        bmessageIsExecutting = true;
        switch (msg.code)
        {
            case CODE_MAIPAI:
                {
                    Dominion_Animation anim = FindAnimation();
                    if (anim == null)
                    {
                        MessageEndCallback();
                        return;
                    }
                    anim.Recv_MAIPAI(msg.body, MessageEndCallback);
                }
                break;
            case CODE_RECOVER:
            case (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_DATA_SYNC:   // DataSync hands the sync on with its own code
                RecoverData(msg);
                break;
            default:
                MessageEndCallback();
                break;
        }
    }

    /// <summary>
    /// Keeps the snapshot's supply piles and players; the table is then built from them with
    /// isRecoverGame set (Dominion_GameProcedure.InitUI / Recv_InitGameData).
    /// </summary>
    private void RecoverData(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        Dominion_Data gameData = Dominion_Data.Instance();
        if (data.Keys.Contains("actioncards")) gameData.actioncards = JsonMapper.ToObject<List<int>>(data["actioncards"].ToJson());
        if (data.Keys.Contains("actioncardsnum")) gameData.actioncardsnum = JsonMapper.ToObject<List<int>>(data["actioncardsnum"].ToJson());
        if (data.Keys.Contains("goldcards")) gameData.goldcards = JsonMapper.ToObject<List<int>>(data["goldcards"].ToJson());
        if (data.Keys.Contains("goldcardsnum")) gameData.goldcardsnum = JsonMapper.ToObject<List<int>>(data["goldcardsnum"].ToJson());
        if (data.Keys.Contains("pointcards")) gameData.pointcards = JsonMapper.ToObject<List<int>>(data["pointcards"].ToJson());
        if (data.Keys.Contains("pointcardsnum")) gameData.pointcardsnum = JsonMapper.ToObject<List<int>>(data["pointcardsnum"].ToJson());
        if (data.Keys.Contains("allPlayerData")) gameData.allPlayerData = JsonMapper.ToObject<List<PlayerData>>(data["allPlayerData"].ToJson());
        if (data.Keys.Contains("NowActionUserid")) gameData.NowActionUserid = (int)data["NowActionUserid"];
        if (data.Keys.Contains("actionNum")) gameData.actionNum = (int)data["actionNum"];
        if (data.Keys.Contains("buyNum")) gameData.buyNum = (int)data["buyNum"];
        if (data.Keys.Contains("goldNum")) gameData.goldNum = (int)data["goldNum"];
        // The turn is open to this client when the acting player is this user (StartTurn then
        // offers the hand and the buttons); a watcher or a replay never acts.
        gameData.isOpenInteraction = gameData.NowActionUserid == NetManager.Instance().userData.userid
            && (Dominion_Data.runMode == Dominion_RunMode.Net || Dominion_Data.runMode == Dominion_RunMode.AI);
        gameData.isRecoverGame = true;

        GameObject canvas = GameObject.Find("Canvas");
        Dominion_GameProcedure procedure = canvas != null ? canvas.GetComponent<Dominion_GameProcedure>() : null;
        if (procedure != null)
        {
            // A recovered table is laid out at once (no deal), and that path does not call back.
            procedure.InitUI();
        }
        MessageEndCallback();
    }

    private Dominion_Animation FindAnimation()
    {
        GameObject canvas = GameObject.Find("Canvas");
        return canvas != null ? canvas.GetComponent<Dominion_Animation>() : null;
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        RecvMessageInGame(message, msg);
    }

    public override void RefreshMembersInRoom()
    {
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
    }

    public override void GameSceneLoadComplete()
    {
    }
}
