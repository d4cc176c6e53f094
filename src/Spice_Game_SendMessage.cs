/*
 * Forwards outgoing game messages to NetManager's spiceRoad sender only when Spice_Game runs in
 * Online or Single mode; in any other mode, Tutorial included, each call does nothing.
 */
using UnityEngine;

internal class Spice_Game_SendMessage {
    private static Spice_Game_SendMessage instance;

    /// <summary>
    /// Creates the instance lazily on first use; it holds no state of its own.
    /// </summary>
    public static Spice_Game_SendMessage Instance() {
        if (instance == null) {
            instance = new Spice_Game_SendMessage();
        }

        return instance;
    }

    /// <summary>发送玩家动作指令完成通知</summary>
    public void SendPlayerActionComplete(Spice_ActionData actionData) {
        if (Spice_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single)) {
            NetManager.Instance().netSendMsg.spiceRoad.SendPlayerActionComplete(actionData);
        }
    }

    /// <summary>玩家回放结束通知</summary>
    public void SendPlayerSendbackSpiceComplete(Spice_SpiceGroup spiceGroup) {
        if (Spice_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single)) {
            NetManager.Instance().netSendMsg.spiceRoad.SendPlayerSendBackSpiceComplete(spiceGroup);
        }
    }

    /// <summary>选择机器人选择结束通知</summary>
    public void SendSelectRobotComplete(int robotNum) {
        if (Spice_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single)) {
            NetManager.Instance().netSendMsg.spiceRoad.SendSelectRobotComplete(robotNum);
        }
    }

    /// <summary>玩家认输消息</summary>
    public void SendPlayerAdmitDefeat() {
        if (Spice_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single)) {
            NetManager.Instance().netSendMsg.spiceRoad.SendPlayerAdmitDefeat();
        }
    }
}
