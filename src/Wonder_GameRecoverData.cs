/*
 * Snapshot for restoring a game: table and player state, string-keyed action and skill records,
 * remaining time, current message code and round number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_GameRecoverData
{
    public Wonder_TableData tableData;
    public List<Wonder_PlayerData> playerDataList;
    public Dictionary<string,Wonder_ActionData> allActionDataDict;
    public Dictionary<string, Wonder_SkillData> allSkillDataDict;
    public int timeLeft;
    public int nowMsgCode;

    public bool isMovie;
    
	public int roundNum;
    public List<PlayerGameResult> playerResultList; //断线重连的恢复数据
}
