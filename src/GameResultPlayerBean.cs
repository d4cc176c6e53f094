/*
 * Plain holder of one player's flags, name strings and integer id, with no methods.
 */
using UnityEngine;

public class GameResultPlayerBean  {

	public bool isonline;
	public bool isready;
	public string iconurl;
	public bool isrobot;
	public string nickname;
	public int userid;
}
