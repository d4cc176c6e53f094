/*
 * Groups five separate integer lists and a point counter for one player; the constructor creates
 * every list empty, so callers can add without null checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData  {


	public int userid;

	public List<int> allCardList;
	public List<int> abandonCardList;
	public List<int> readyCardList;
	public List<int> shownCardList;
	public List<int> handCardList;


	public int pointNum;
	public PlayerData(){
		userid = -1;
		pointNum = 3 ;
		allCardList = new List<int> ();
		abandonCardList = new List<int> ();
		readyCardList = new List<int> ();
		shownCardList = new List<int> ();
		handCardList = new List<int> ();
	}

}
