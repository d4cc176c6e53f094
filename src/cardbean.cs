/*
 * Field-only card record marked Serializable, so serializers such as Unity's can include its
 * public fields when stored.
 */
using System;
using UnityEngine;

[Serializable]
public class CardBean  {

	public int cardcode;

	public string cardname;

	public int actionnum;

	public int buynum;

	public int takecardnum;

	public string cardurl;

	public int goldnum;

	public int isattack;

	public int isdefence;

	public int hasaction;

	public int costnum;

	public int cardtype;

	public string cardenname;
}
