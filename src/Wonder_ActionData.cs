/*
 * Serializable record of one player's single action, naming the acting user, an action code, an
 * era card, and optional skill and purchase details.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/*
单个玩家的一次操作
*/
[Serializable]
public class Wonder_ActionData
{
	public int userid;
    public int actionid;
    public int eraCardid;
    public int functionid;
    public int skillid;
    public bool isChain;
    public Wonder_ResourceBean buyResPlan;

    public Wonder_ActionData()
    {

    }
    /// <summary>
    /// Sets only the three ids; other fields keep their defaults.
    /// </summary>
    public Wonder_ActionData(int userid, int actionid, int eraCardid)
    {
        this.userid = userid;
        this.actionid = actionid;
        this.eraCardid = eraCardid;
    }
}
