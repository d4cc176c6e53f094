namespace Santorini
{
    /// <summary>
    /// What the board waits for: GameControl switches the touches it accepts on this.
    /// </summary>
    public enum GameState
    {
        None,
        Wait,
        Setup,
        PlayerTurn,
        RoughingCard,
        ChooseCard,
        checkCardInfo,
        isUseCard,
        UseAbility,
        Move,
        MoveOther,
        ChooseOtherRole,
        Build,
        BuildCap,
        Over,
    }

    /// <summary>
    /// Where a builder piece stands: still beside the board, or on the ground or a floor of a building.
    /// </summary>
    public enum PlayerState
    {
        Idle,
        onDesk,
        onFirstFloor,
        onSecondFloor,
        onThirdFloor,
    }

    /// <summary>
    /// The code of a game-server message (ReceiveMessageBean.code, and the code sendMessage puts in
    /// what the client sends). The reconnect switch in GameControl names 5, 7, 9, 13 and 18; the rest
    /// follow in the order GameControl handles them.
    /// </summary>
    public enum ReceiveMessageType
    {
        MessageType_PING = 0,
        MessageType_START = 4,
        MessageType_PRE_SETUP_GOD = 5,
        MessageType_SETUP_GOD = 6,
        MessageType_PRE_SELECT_GOD = 7,
        MessageType_SELECT_GOD = 8,
        MessageType_PRE_SETUP = 9,
        MessageType_SETUP = 10,
        MessageType_PRE_REMOVE_BUILDER = 11,
        MessageType_REMOVE_BUILDER = 12,
        MessageType_PRE_BUILD = 13,
        MessageType_BUILD = 14,
        MessageType_PRE_BUILD_CAP = 15,
        MessageType_BUILD_CAP = 16,
        MessageType_REMOVE_BUILD = 17,
        MessageType_PRE_MOVE = 18,
        MessageType_MOVE = 19,
        MessageType_PRE_MOVE_OTHER = 20,
        MessageType_MOVE_OTHER = 21,
        MessageType_PRE_SELECT_BUILDER = 22,
        MessageType_SELECT_BUILDER = 23,
        MessageType_GAME_OVER = 24,
        MessageType_ACTION_REFUSE = 25,
        MessageType_PRE_USE_GOD_CARD = 26,
        MessageType_USE_GOD_CARD = 27,
        MessageType_USER_GIVE_UP = 28,
        // A rejoin's sync reaches the game only as the platform's data sync (code 100, which
        // NetRecvMessage hands to NetRecvMsgSantorini.DataSync), as Bricks' twin handler reads it.
        MessageType_DATA_SYN = 100,
    }
}
