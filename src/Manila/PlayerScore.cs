/*
 * Holds a player's id, seat, list of per-position coin entries and total score.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Manila{
public class PlayerScore
{
	public int userid;
	public int seatnum;
	public List<PartnerScore> score;
	public int totalscore;
}

public class PartnerScore
{
	public int position;
	public int coin;
	
}
}
