/*
 * Declares the callbacks by which Wonder messages reach the game. Start callbacks carry a timeout.
 * Action and skill completions pass string-keyed results together with an isAllComplete flag.
 * Tribe wars, game over and data sync each deliver their own result objects, and data errors
 * arrive as a string.
 */
using System.Collections.Generic;

/*
 * 接收消息的回调接口 (NetRecvMsgWonder calls these; Wonder_Game implements them)
 * */
public interface INetRecvMsgWonderCallback
{
    void OnRecvInitGameInfo(List<Wonder_PlayerData> playerDataList, Wonder_TableData tableData);
    void OnRecvPlayerSelectTribeCardStart(int timeout);
    void OnRecvPlayerSelectTribeCardComplete(int userid, int tribeCardid, List<Wonder_SelectTribeCardData> result);
    void OnRecvPlayerActionStart(Wonder_TableData tableData, int timeout);
    void OnRecvPlayerActionComplete(int userid, Dictionary<string, Wonder_ActionData> result, bool isAllComplete);
    void OnRecvPlayerSkillStart(Dictionary<string, Wonder_SkillData> allPlayerOptions, int timeout);
    void OnRecvPlayerSkillComplete(int userid, Dictionary<string, Wonder_ActionData> result, bool isAllComplete);
    void OnRecvTribeWar(List<Wonder_TribeWarResult> tribeWarResults, int timeout);
    void OnRecvGameOver(List<PlayerGameResult> playerResultList);
    void OnRecvGameDataSyn(int userid, Wonder_GameRecoverData recoverData);
    void OnRecvPlayerDataError(int userid, string dataError);
    void OnRecvPlayerAdmitDefeatFailed(int failedStatusCode, int surrenderPlayerId, int leftTime);
}
