namespace MillionsOfDollars
{
    /// <summary>
    /// Game-server message codes of this game. Like Avalon's 13xx (game 11), this game (14) uses the
    /// 16xx block: play codes from 1600, the reconnect request and data 1621, the timer 1690/1692.
    /// NetRecvMsgMillionsOfDollars switches on the RECV ones, NetSendMsgMillionsOfDollars sends the
    /// SEND ones.
    /// </summary>
    public enum ServerCode
    {
        GAME_START = 1600,              //游戏开始
        CHOOSE_ROLE_START = 1601,       //开始选择角色
        CHOOSE_ROLE = 1602,             //选择角色(发送)
        CHOOSE_ROLE_RESULT = 1603,      //选择角色结果
        ROB_GAOMIZHE_RECV = 1604,       //出卖白日鼠
        ROB_GAOMIZHE_SEND = 1605,       //出卖白日鼠(发送)
        ROB_GAOMIZHE_RESULT = 1606,     //出卖结果
        DISCUSS_START = 1607,           //开始探盘
        DEAL_SEND = 1608,               //交易(发送)
        DEAL_RECV = 1609,               //交易
        THREATEN_SEND = 1610,           //威胁(发送)
        THREATEN_RECV = 1611,           //威胁
        ACTION_SEND = 1612,             //坚持/退出(发送)
        ACTION_RECV = 1613,             //坚持/退出
        DECLARE_ROLE_SEND = 1614,       //宣称角色(发送)
        DECLARE_ROLE_RECV = 1615,       //宣称角色
        DECLARE_ATTITUDE_SEND = 1616,   //宣称态度(发送)
        DECLARE_ATTITUDE_RECV = 1617,   //宣称态度
        ROB_RECV = 1618,                //抢劫结果
        ROUND_RESULT = 1619,            //本轮结果
        GAME_OVER = 1620,               //游戏结束
        RECOVER_GAME = 1621,            //断线重连数据(请求用同一code)
        TIME_NUM = 1690,                //倒计时
        STOPTIME = 1692,                //结束倒计时
    }

    /// <summary>
    /// The "state" of the game (MillionsOfDollars_Data.gameState), the phases of
    /// MillionsOfDollars_Data.GameStatus: 1 picking roles, 2 the discussion, 3 the robbery, 4 the
    /// split.
    /// </summary>
    public enum GameState
    {
        COUNT_ROLE = 1,     //摸画
        DISCUSS = 2,        //探盘
        ROB = 3,            //抢劫
        DIVIDE = 4,         //分赃
    }

    /// <summary>
    /// A seat's "playerstate", the cases of MillionsOfDollars_GameRootControl.UpdatePlayerState:
    /// 1 still in (speaking), 2 fled, 3 insisting, 4 out in a conflict.
    /// </summary>
    public enum PlayerState
    {
        SPEAK = 1,
        OUT = 2,
        INSISIT = 3,
        CONFLICT = 4,
    }

    /// <summary>
    /// The voice controls check gameState against gameState.PLAY: the discussion, the one phase
    /// where players talk.
    /// </summary>
    public class GEnum
    {
        public enum gameState
        {
            PLAY = 2,
        }
    }

    /// <summary>
    /// Index into MillionsOfDollars_GVoiceControl.clickAudio.
    /// </summary>
    public enum clickAudioType
    {
        BtnClick,
        BtnPopWindowClick,
        BtnChooseRole,
        BtnReturn,
        BtnExplain,
        Insisit,
        Quit,
    }

    /// <summary>
    /// Index into MillionsOfDollars_GVoiceControl.processAudio.
    /// </summary>
    public enum processAudioType
    {
        Start,
        StartNewRound,
        ChooseRole,
        Deal,
        Threaten,
        CostMoney,
        StartSpeak,
        EndSpeak,
        CountDown,
        CountDown10S,
        RobFail,
        GaomizheOut,
        BaotuOut,
        SijiOut,
        EgunOut,
        MoushiOut,
    }

    /// <summary>
    /// Index into MillionsOfDollars_GVoiceControl.bgAudio.
    /// </summary>
    public enum bgAudioType
    {
        Start,
        Fenzang,
        Win,
        Lose,
    }

    /// <summary>
    /// Index into MillionsOfDollars_GVoiceControl.bgMusic.
    /// </summary>
    public enum bgMusicType
    {
        Team,
        Action,
    }
}
