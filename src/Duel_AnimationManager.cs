using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Holds the game server's messages that arrive while an animation plays and hands them on, in
/// order, once the animation reports it is finished. A message handler that starts an animation
/// calls StartToDelayMessage first; the animation's end calls FinishToContinueMessage.
/// </summary>
public class Duel_AnimationManager
{
    /// <summary>
    /// Which part of a held message is still to run.
    /// </summary>
    public enum DUEL_ANIM_STEP
    {
        ANIM_STEP_1 = 1,  // 204 新时代开始
        ANIM_STEP_2,      // 211 当前玩家变更
        ANIM_STEP_3,      // 208/210 选择成果卡
        ANIM_STEP_4,      // 210 摧毁对手的卡牌
        ANIM_STEP_5,      // 210 从弃牌堆建造
        ANIM_STEP_6       // 213 游戏结束
    }

    private class NetStep
    {
        public DUEL_ANIM_STEP step;
        public MessageBaseBean msg;
    }

    private static Duel_AnimationManager instance = null;
    private static readonly object lockHeler = new object();

    public static Duel_AnimationManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockHeler)
                {
                    if (instance == null)
                    {
                        instance = new Duel_AnimationManager();
                    }
                }
            }
            // A new game scene starts with nothing playing and nothing held.
            Duel_Game game = Duel_Game.Instance();
            if (!object.ReferenceEquals(instance.game, game))
            {
                instance.game = game;
                instance.isPlaying = false;
                instance.netSteps.Clear();
            }
            return instance;
        }
    }

    private Duel_Game game;
    private bool isPlaying;
    private Queue<NetStep> netSteps = new Queue<NetStep>();

    public bool IsPlaying()
    {
        return isPlaying;
    }

    /// <summary>
    /// 动画开始，之后收到的消息先保存
    /// </summary>
    public void StartToDelayMessage()
    {
        isPlaying = true;
    }

    /// <summary>
    /// 保存动画播放时收到的消息
    /// </summary>
    public void SetNetStep(DUEL_ANIM_STEP step, MessageBaseBean msg)
    {
        NetStep netStep = new NetStep();
        netStep.step = step;
        netStep.msg = msg;
        netSteps.Enqueue(netStep);
    }

    /// <summary>
    /// 动画播放完成，继续处理保存的消息, until one of them starts another animation.
    /// </summary>
    public void FinishToContinueMessage()
    {
        isPlaying = false;
        while (!isPlaying && netSteps.Count > 0)
        {
            NetStep netStep = netSteps.Dequeue();
            ContinueMessage(netStep.step, netStep.msg);
        }
    }

    private void ContinueMessage(DUEL_ANIM_STEP step, MessageBaseBean msg)
    {
        NetRecvMsgDuel recvMsgDuel = NetManager.Instance().netRecvMsg.gameRecvMsg as NetRecvMsgDuel;
        if (recvMsgDuel == null || msg == null)
        {
            return;
        }
        INetRecvMsgDuelCallback callback = recvMsgDuel.recvMessageCallback;
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        switch (step)
        {
            // The whole message was held: it goes through the receiver again.
            case DUEL_ANIM_STEP.ANIM_STEP_1:
            case DUEL_ANIM_STEP.ANIM_STEP_2:
            case DUEL_ANIM_STEP.ANIM_STEP_6:
                recvMsgDuel.SetDelayRecvMessage(msg);
                recvMsgDuel.RecvMessageInGame();
                break;
            // Only the follow-up action of a card choice was held.
            case DUEL_ANIM_STEP.ANIM_STEP_3:
                callback.OnRecvSelectedDevelopCardStart((int)jsonData["playerId"], JsonMapper.ToObject<int[]>(jsonData["action"]["develop"].ToJson()), (int)jsonData["action"]["from"]);
                break;
            case DUEL_ANIM_STEP.ANIM_STEP_4:
                callback.OnRecvAbandonOppoHandCardStart((int)jsonData["playerId"], (int)jsonData["action"]["rivalId"], JsonMapper.ToObject<int[]>(jsonData["action"]["rivalCards"].ToJson()), (int)jsonData["action"]["abandonType"]);
                break;
            case DUEL_ANIM_STEP.ANIM_STEP_5:
                callback.OnRecvBuildAbandonCardStart((int)jsonData["playerId"], JsonMapper.ToObject<int[]>(jsonData["action"]["abandonEra"].ToJson()));
                break;
        }
    }
}
