namespace Stones
{
    /// <summary>
    /// What the table waits for from the local player.
    /// </summary>
    public enum GameState
    {
        Start,
        Wait,
        PlayerTurn,
        PullStones,
        PutFortress,
        ChooseExtStone,
    }

    /// <summary>
    /// Where a table card is: face up in a row, or reserved (ordered) by a player.
    /// </summary>
    public enum CardState
    {
        IsShowing,
        IsOrder,
        /// <summary>Face down on a draw pile (clickStone's third case sends such a card back).</summary>
        IsInCards,
    }

    /// <summary>
    /// The room's gameMode (curRoomData.gameMode) for Stones, in StoneGameVersion order.
    /// </summary>
    public enum GameType
    {
        NORMAL,
        CITY_EXPAND,
        HONOUR_EXPAND,
        EASTDOOR_EXPAND,
        TRADEWAY_EXPAND,
    }

    /// <summary>
    /// The code of a game-server message (ReceiveMessageBean.code). The data sync's pending
    /// action names 8 (pick card), 10 (choose noble), 11 (stones pulled), 16 (put fortress), 17
    /// (award round) and 18 (choose skill); the others take the free numbers in the order
    /// StonesGame handles them (12 to 15 sit between 11 and 16 in that order).
    /// </summary>
    public enum ReceiveMessageType
    {
        MessageType_START = 6,
        MessageType_DEALCARD = 7,
        MessageType_PRO_PICKCARD = 8,
        MessageType_POST_PICKCARD = 9,
        MessageType_PRO_PICKNOBEL = 10,
        MessageType_PRO_PUllSTONE = 11,
        MessageType_GAMEOVER = 12,
        MessageType_DATASYN = 13,
        MessageType_OFFLINE = 14,
        MessageType_SURRENDER = 15,
        MessageType_PUTFORTRESS = 16,
        MessageType_AWARDROUND = 17,
        MessageType_CHOOSEEXTSTONE = 18,
        MessageType_PRO_BOOK_NOBLE = 19,
        MessageType_PRO_PICKCARD_FREE = 20,
        MessageType_RECOVERGAME = 21,
        MessageType_SURRENDERGAME = 22,
    }
}
