/*
 * Relays actions to one Cita_RobotGameJudge through a lazily created shared instance: each Send
 * method calls the judge's matching OnRecv handler with the same arguments, and until Init
 * supplies a non-null judge every call is dropped.
 */
using UnityEngine;

class Cita_SendMessageToRobotJudge
{
	private static Cita_SendMessageToRobotJudge instance = null;

	private Cita_RobotGameJudge robotGameJudge;

	/// <summary>
	/// Creates the shared object on the first call and returns that same object on every later
	/// call, so the judge set by Init is seen by all callers.
	/// </summary>
	public static Cita_SendMessageToRobotJudge Instance()
	{
		if (Cita_SendMessageToRobotJudge.instance == null)
		{
			Cita_SendMessageToRobotJudge.instance = new Cita_SendMessageToRobotJudge();
		}
		return Cita_SendMessageToRobotJudge.instance;
	}

	/// <summary>
	/// Replaces any earlier judge; passing null makes every Send method a no-op.
	/// </summary>
	public void Init(Cita_RobotGameJudge robotGameJudge)
	{
		this.robotGameJudge = robotGameJudge;
	}

	public void SendSelectHeroRoleComplete(int userid, int heroid)
	{
		// Messages sent before Init are discarded, not queued or replayed later.
		if (this.robotGameJudge != null)
		{
			this.robotGameJudge.OnRecvSelectHeroRoleComplete(userid, heroid);
		}
	}

	public void SendHeroActionComplete(int userid, int heroid)
	{
		if (this.robotGameJudge != null)
		{
			this.robotGameJudge.OnRecvHeroActionComplete(userid, heroid);
		}
	}

	public void SendPlayerActionPickCoin(int userid)
	{
		if (this.robotGameJudge != null)
		{
			this.robotGameJudge.OnRecvPlayerActionPickCoin(userid);
		}
	}

	public void SendPlayerActionPickCardAskfor(int userid)
	{
		if (this.robotGameJudge != null)
		{
			this.robotGameJudge.OnRecvPlayerActionPickCardAskfor(userid);
		}
	}

	public void SendPlayerActionPickCardComplete(int userid, int cardid)
	{
		if (this.robotGameJudge != null)
		{
			this.robotGameJudge.OnRecvPlayerActionPickCardComplete(userid, cardid);
		}
	}

	public void SendPlayerActionBuildCard(int userid, int cardid)
	{
		if (this.robotGameJudge != null)
		{
			this.robotGameJudge.OnRecvPlayerActionBuildCard(userid, cardid);
		}
	}

	public void SendPlayerActionUseSkill(int userid, Cita_SkillData skillData)
	{
		if (this.robotGameJudge != null)
		{
			this.robotGameJudge.OnRecvPlayerActionUseSkill(userid, skillData);
		}
	}
}
