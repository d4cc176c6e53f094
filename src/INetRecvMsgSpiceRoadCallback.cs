/*
 * Declares the callbacks by which Spice Road messages reach the game. Start callbacks pass the
 * user id with a timeout, and the send-back start also passes the spice group held before sending
 * back. Complete callbacks pass the resulting data, and a failed admission of defeat carries a
 * status code and the time left.
 */
using System.Collections.Generic;

/*
 * 接收消息的回调接口 (NetRecvMsgSpiceRoad 调用, Spice_Game 实现)
 * */
public interface INetRecvMsgSpiceRoadCallback
{
	void OnRecvInitGameInfo(List<Spice_PlayerData> playerList, Spice_TableData tableData);
	void OnRecvPlayerActionStart(int userid, int timeout, int roundnum);
	void OnRecvPlayerActionComplete(int userid, Spice_ActionData actionData);
	void OnRecvPlayerSendbackSpiceStart(int userid, Spice_SpiceGroup beforeSendBackSpice, int timeout);
	void OnRecvPlayerSendbackSpiceComplete(int userid, Spice_SpiceGroup spiceGroup);
	void OnRecvGameOver(List<Spice_PlayerResultClient> playerResultList);
	void OnRecvPlayerDataError(int userid, string dataError);
	void OnRecvSelectRobotStart(List<Spice_SelectRobotItem> list);
	void OnRecvSelectRobotComplete(int robotNum);
	void OnRecvPlayerAdmitDefeatFailed(int failedStatusCode, int surrenderPlayerId, int leftTime);
	void OnRecvGameDataSyn(int userid, Spice_GameRecoverData recoverData);
}
