/*
 * Routes the local player's game actions by run mode. In Online mode each call goes to
 * NetManager's cita sender. In Single mode it goes to Cita_SendMessageToRobotJudge together with
 * Cita_Game's master userid. In any other mode, such as Tutorial or Watch, nothing is sent. The
 * class keeps no state besides its lazily created instance, so the order of calls is set by the
 * game flow, not by this class.
 */
using System.Linq;

/// <summary>
/// Every method checks Online before Single, so at most one destination receives each message.
/// </summary>
internal class Cita_Game_SendMessage
{
    private static Cita_Game_SendMessage instance;

    /// <summary>
    /// Creates the instance on the first call and returns the same one on every later call.
    /// </summary>
    public static Cita_Game_SendMessage Instance()
    {
        if (instance == null)
        {
            instance = new Cita_Game_SendMessage();
        }

        return instance;
    }

    /// <summary>
    /// 选角完毕
    /// </summary>
    public void SendSelectHeroRoleComplete(int heroid)
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendSelectHeroRoleComplete(heroid);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendSelectHeroRoleComplete(Cita_Game.Instance().GetMasterUserid(), heroid);
        }
    }

    /// <summary>
    /// 英雄行动完成
    /// </summary>
    public void SendPlayerActionComplete(int heroid)
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionComplete(heroid);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendHeroActionComplete(Cita_Game.Instance().GetMasterUserid(), heroid);
        }
    }

    /// <summary>
    /// 拿一枚硬币
    /// </summary>
    public void SendPlayerActionPickCoin()
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionPickCoin();
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCoin(Cita_Game.Instance().GetMasterUserid());
        }
    }

    /// <summary>
    /// 请求拿卡
    /// </summary>
    public void SendPlayerActionPickCardAskfor()
    {
        // Asking for cards and finishing the pick are two separate messages; only
        // SendPlayerActionPickCardComplete carries the chosen cardid.
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionPickCardAskfor();
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCardAskfor(Cita_Game.Instance().GetMasterUserid());
        }
    }

    /// <summary>
    /// 完成拿卡
    /// </summary>
    public void SendPlayerActionPickCardComplete(int cardid)
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionPickCardComplete(cardid);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCardComplete(Cita_Game.Instance().GetMasterUserid(), cardid);
        }
    }

    /// <summary>
    /// 建造卡牌
    /// </summary>
    public void SendPlayerActionBuildCard(int cardid)
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionBuildCard(cardid);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionBuildCard(Cita_Game.Instance().GetMasterUserid(), cardid);
        }
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    public void SendPlayerActionUseSkill(Cita_SkillData skillData)
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            // The same skillData object goes to whichever receiver is chosen; only the robot judge
            // call also gets the master userid.
            NetManager.Instance().netSendMsg.cita.SendPlayerActionUseSkill(skillData);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionUseSkill(Cita_Game.Instance().GetMasterUserid(), skillData);
        }
    }
}
