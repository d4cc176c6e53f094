/*
 * Declares the calls through which received Manila messages reach the game, one method per event.
 * Most turn phases come in pairs: a Start call with the acting seat and a timeout (the director
 * bid also carries a price), then a Complete call with that seat's choice. Dice rolls, loans,
 * round and game results, the full data sync and the room-player refresh each arrive as a single
 * call. The dice, loan, round-over and game-over calls take no timeout.
 */
using System.Collections.Generic;
using Manila;

/*
 * 接收消息的回调接口 (NetRecvMsgManila 调用, MNL_MainGame 实现)
 * */
public interface NetRecvMsgManilaCallback
{
	void OnRecvInitPlayerInfoData(InitGameData initGameData);
	void OnRecvBidDirectorPlayerStart(int seatnum, int price, int timeout);
	void OnRecvBidDirectorPlayerFinish(int seatnum, int price);
	void OnRecvBidDirectorComplete(int seatnum, int coinnum);
	void OnRecvBuyStockStart(int seatnum, List<StockData> list, int timeout);
	void OnRecvBuyStockComplete(int seatnum, int stockflag, bool isskip);
	void OnRecvSelectStockStart(int seatnum, int timeout);
	void OnRecvSelectStockComplete(int seatnum, int[] goodids);
	void OnRecvSetShipPointStart(int seatnum, int timeout);
	void OnRecvSetShipPointComplete(int seatnum, int[] steps);
	void OnRecvPutPartnerStart(int seatnum, int timeout);
	void OnRecvPutPartnerComplete(int seatnum, bool isskip, int positionflag, int coinnum);
	void OnRecvRockDiceStart(int[] nums);
	void OnRecvLoanComplete(PlayerInfoData infodata);
	void OnNavigatorMoveShipStart(int seatnum, int positionflag, int timeout);
	void OnNavigatorMoveShipComplete(int seatnum, int[] steps);
	void OnRecvPirateStartBoard(int seatnum, int position, int timeout);
	void OnRecvPirateBoardComplete(int seatnum, int position, int toposition, bool isboarding);
	void OnRecvPirateStartRobbery(int seatnum, int position, int timeout);
	void OnRecvPirateRobberyComplete(int seatnum, Dictionary<string, bool> dictionary);
	void OnRecvGameRoundOver(List<PlayerScore> list);
	void OnRecvGameOver(List<MNL_GameOverData> list);
	void OnRecvDataSyn(GameAllData data);
	void OnRecvFlushRoomPlayers();
}
