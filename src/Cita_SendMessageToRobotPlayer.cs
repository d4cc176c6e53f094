/*
 * Broadcasts game events: every Send method calls the matching OnRecv handler on the Cita_Game
 * singleton, and the three start or ask-for methods then repeat the call to each robot in the list
 * given to Init. The game is always notified before any robot. If Init was never called, or
 * received null, only the game hears these events. The two init messages hand the game the results
 * of Cita_Tools.Clone instead of the caller's objects.
 */
using System.Collections.Generic;
using UnityEngine;

class Cita_SendMessageToRobotPlayer
{
	private static Cita_SendMessageToRobotPlayer instance = null;
	private List<Cita_Robot> robotList;

	public static Cita_SendMessageToRobotPlayer Instance()
	{
		if (Cita_SendMessageToRobotPlayer.instance == null)
		{
			Cita_SendMessageToRobotPlayer.instance = new Cita_SendMessageToRobotPlayer();
		}
		return Cita_SendMessageToRobotPlayer.instance;
	}

	/// <summary>
	/// Stores the caller's list reference, so robots later added to or removed from that list
	/// change who receives broadcasts.
	/// </summary>
	public void Init(List<Cita_Robot> robotList)
	{
		this.robotList = robotList;
	}

	public void SendInitGameInfo(List<Cita_PlayerData> playerList, Cita_TableData tableData)
	{
		Cita_Game.Instance().OnRecvInitGameInfo(
			Cita_Tools.Clone<List<Cita_PlayerData>>(playerList),
			Cita_Tools.Clone<Cita_TableData>(tableData));
	}

	public void SendInitNewRound(Cita_TableData tableData)
	{
		Cita_Game.Instance().OnRecvInitNewRound(Cita_Tools.Clone<Cita_TableData>(tableData));
	}

	public void SendSelectHeroRoleStart(int userid, int timeout, bool isLast)
	{
		Cita_Game.Instance().OnRecvSelectHeroRoleStart(userid, timeout, isLast);
		if (this.robotList != null)
		{
			// The list must not change while this loop runs; List<T> enumeration throws
			// InvalidOperationException if it does.
			foreach (Cita_Robot r in this.robotList)
			{
				r.OnRecvSelectHeroRoleStart(userid, timeout, isLast);
			}
		}
	}

	public void SendSelectHeroRoleComplete(int userid, int heroid, bool isLast)
	{
		Cita_Game.Instance().OnRecvSelectHeroRoleComplete(userid, heroid, isLast);
	}

	public void SendPlayerActionStart(int heroid, int timeout)
	{
		Cita_Game.Instance().OnRecvPlayerActionStart(heroid, timeout);
		if (this.robotList != null)
		{
			foreach (Cita_Robot r in this.robotList)
			{
				r.OnRecvPlayerActionStart(heroid, timeout);
			}
		}
	}

	public void SendPlayerActionComplete(int userid, int heroid)
	{
		Cita_Game.Instance().OnRecvPlayerActionComplete(userid, heroid);
	}

	public void SendPlayerActionPickCoin(int userid)
	{
		Cita_Game.Instance().OnRecvPlayerActionPickCoin(userid);
	}

	public void SendPlayerActionPickCardAskfor(int userid, List<int> cards)
	{
		// The same cards list object goes to the game and to every robot, unlike the cloned data
		// in the init messages.
		Cita_Game.Instance().OnRecvPlayerActionPickCardAskfor(userid, cards);
		if (this.robotList != null)
		{
			foreach (Cita_Robot r in this.robotList)
			{
				r.OnRecvPlayerActionPickCardAskfor(userid, cards);
			}
		}
	}

	public void SendPlayerActionPickCardComplete(int userid, int cardid)
	{
		Cita_Game.Instance().OnRecvPlayerActionPickCardComplete(userid, cardid);
	}

	public void SendPlayerActionBuildCard(int userid, int cardid)
	{
		Cita_Game.Instance().OnRecvPlayerActionBuildCard(userid, cardid);
	}

	public void SendPlayerActionUseSkill(int userid, Cita_SkillData skillData, Cita_SkillResult skillResult)
	{
		Cita_Game.Instance().OnRecvPlayerActionUseSkill(userid, skillData, skillResult);
	}

	public void SendGameOver(List<Cita_GameOverPlayerResult> playerResultList)
	{
		Cita_Game.Instance().OnRecvGameOver(playerResultList);
	}
}
