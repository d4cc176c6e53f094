/*
 * Plain container for game info, the player list, one player's record, and action, position and
 * timeout values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Manila{
public class GameAllData
{
	public GameInfo gameinfo;
	public List<PlayerInfoData> playerlist;
	public int userid;
	public int action;
	public int position;
	public int timeout;
	public PlayerData player;
}
}
