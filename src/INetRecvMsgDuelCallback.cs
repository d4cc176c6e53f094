/*
 * 接收消息的回调接口 (NetRecvMsgDuel calls these; Duel_Game implements them)
 * */
public interface INetRecvMsgDuelCallback
{
    /// <summary>
    /// Wonder and develop cards arrive as int arrays of card numbers, alongside the turn value.
    /// </summary>
    void OnRecvInitGameData(int playerId, int[] wonders, int[] develops, int turn);
    void OnRecvSelectWonderCardComplete(int playerId, int turn, int confirmId, int[] wonderNos);
    /// <summary>
    /// eraData is a plain int array, while the era age and conflict indicator come as separate
    /// ints.
    /// </summary>
    void OnRecvGameStart(int playerId, int eraAge, int conflictIndicator, int[] eraData);
    void OnRecvNewEraGameStart(int playerId, int eraAge, int startType, int[] eraData);
    void OnRecvSelectedDevelopCardComplete(int playerId, int cardNo);
    void OnRecvNewEraPlayerStartAction(int playerId);
    void OnRecvBuildAbandonCardComplete(int playerId, int eraCard);
    void OnRecvSelectedDevelopCardStart(int playerId, int[] develop, int from);
    void OnRecvAbandonOppoHandCardComplete(int playerId, int oppoPlayerId, int cardNo, int cardType);
    /// <summary>
    /// One completion callback covers both era and wonder cards, with actionType telling which
    /// action the selection was.
    /// </summary>
    void OnRecvSelectedCardComplete(int playerId, int eraCard, int wonderCard, int actionType);
    void OnRecvAbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType);
    void OnRecvBuildAbandonCardStart(int playerId, int[] abandonEra);
    void OnRecvGameTurnPlayer(int playerId);
    void OnRecvGameOver(Duel_GameOverData gameOverData);
    /// <summary>
    /// The whole Duel_GameRestoreData comes in one call, so an implementation can rebuild its state
    /// from this object alone.
    /// </summary>
    void OnRecvGameDataSyn(Duel_GameRestoreData gameRestoreData);
    /// <summary>
    /// Errors carry only the player id and an int code, with no message text.
    /// </summary>
    void OnRecvErrorMessage(int playerId, int errorCode);
    void OnRecvFlushRoomPlayers();
}
