/*
 * Declares the callbacks through which received Art messages reach the game, one per message kind.
 * Most pass the acting player's id and, where play moves on, a nextPlayerId. Auction cards travel
 * as int arrays and bids as string-keyed dictionaries. OnRecvGameDataSyn hands over a whole
 * GameRecoverData, and OnRecvFlushRoomPlayers carries no data at all.
 */
using System.Collections.Generic;

/*
 * 接收消息的回调接口 (NetRecvMsgArt 调用, Art_Game 实现)
 * */
public interface INetRecvMsgArtCallback
{
	void OnRecvInitPlayerInfo(int nextPlayerId, List<Art_PlayerInfo> list, int season);
	void OnRecvSeasonAddPlayerHandCard(int nextPlayerId, int season, List<SeasonAddHandCard> list);
	void OnRecvBidStart(int nextPlayerId, int playerId, int bidType, int price, int[] auctionCard);
	void OnRecvTurnPlayerBidPriceStart(int nextPlayerId, bool isGiveUp, int lastPrice, Dictionary<string, int> bidingMap, int bidType);
	void OnRecvConfirmBidPriceByPublic(int playerId, int price, bool isGiveUp);
	void OnRecvUnionSelectedAuctionCardStart(int playerId, int cardNo);
	void OnRecvBidLandComplete(int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard, Dictionary<string, int> bidingMap, int nextPlayerId);
	void OnRecvGameOver(List<GameOverPlayerInfo> playerList);
	void OnRecvSeasonEnd(int season, int[] artRank, Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo);
	void OnRecvError(int playerId);
	void OnRecvConfirmBidCard(int playerId, int[] cardNos);
	void OnRecvGameDataSyn(GameRecoverData gameData);
	void OnRecvFlushRoomPlayers();
}
