/*
 * Plain record of one player's id, seat, ready and online state.
 */
using UnityEngine;

namespace Manila{
public class PlayerData
{
	public int userid;
	public int seatnum;
	public bool isready;
	public bool isonline;
}
}
