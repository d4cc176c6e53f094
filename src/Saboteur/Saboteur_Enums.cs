namespace Saboteur
{
    /// <summary>
    /// The "action" field of a player's move (1902 sent, 1903 received); the numbers are the ones
    /// Saboteur_Card writes into the move.
    /// </summary>
    public enum ActionType
    {
        PUT = 1,        //放置地图牌
        DESTORY = 2,    //毁坏地图牌 (card 31)
        PEEK = 3,       //看底牌 (card 21)
        BROKE = 4,      //破坏工具 (cards 22-24)
        REPAIR = 5,     //修复工具 (cards 25-30)
        REMOVE = 6,     //移除手牌
    }

    /// <summary>
    /// Card ids: 0 is a face-down goal, 1 the start card, 2 to 4 the three goal cards, 5 to 20 and
    /// 109 to 134 path cards, 21 to 31 action cards.
    /// </summary>
    public enum CardCode
    {
        Treasure_Gold = 2,
    }

    /// <summary>
    /// The tools a player can have broken; brokenToolList holds these 1-based values (card 22
    /// breaks 1, 23 breaks 2, 24 breaks 3; card 28 repairs 1 or 2 and hides the Hoe button, 29
    /// repairs 1 or 3 and hides Car, 30 repairs 2 or 3 and hides Light).
    /// </summary>
    public enum Tool
    {
        Light = 1,
        Car = 2,
        Hoe = 3,
    }

    /// <summary>
    /// Index into Saboteur_GVoiceControl.clickAudio.
    /// </summary>
    public enum clickAudioType
    {
        BtnConfirm,
        BtnCancel,
        BtnChooseCard,
        BtnReturn,
        CardPlayOut,
        CardRotate,
    }

    /// <summary>
    /// Index into Saboteur_GVoiceControl.processAudio.
    /// </summary>
    public enum processAudioType
    {
        Start,
        StartTurn,
        Left10S,
        Left5S,
        GetCard,
        Abandon,
        PopWindow,
        Peek,
        Broke,
        Repair,
        Destroy,
        TreasureGold,
        TreasureStone,
        Win,
        Lose,
    }
}
