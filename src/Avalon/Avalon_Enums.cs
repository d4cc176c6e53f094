namespace Avalon
{
    /// <summary>
    /// Index into Avalon_GVoiceControl.audios, in the order the game plays them.
    /// </summary>
    public enum audioType
    {
        Confirm,            //确认身份
        TeamMake,           //队长选人
        TeamVote,           //队伍投票
        TeamSuccess,        //组队成功
        TeamFail,           //组队失败
        MissionVote,        //任务投票
        MissionSuccess,     //任务成功
        MissionFail,        //任务失败
        AssassinStart,      //开始刺杀
        AssassionFail,      //刺杀失败
        AssassionSuccess,   //刺杀成功
        LoyalWin,           //忠臣胜利
        LackeyWin,          //爪牙胜利
    }

    /// <summary>
    /// The role numbers the server sends in myRole / playerroles that the handler names: the
    /// assassin (Avalon_Data.Role.Assassin), who picks the target in state 5.
    /// </summary>
    public enum Avalon_Role
    {
        MollHero = (int)Avalon_Data.Role.Assassin,
    }

    /// <summary>
    /// Names the voice control checks before letting a player toggle the mic freely. Avalon's
    /// states are 1 to 5 (speak, pick the team, team vote, mission vote, assassination) and its
    /// roles 1 to 10 (Avalon_Data.Role); these stand after both, so no Avalon state or role
    /// matches them and the mic button keeps its end-of-turn meaning.
    /// </summary>
    public class AvalonEnum
    {
        public enum State
        {
            PLAYER_RE_SPEAK_SELECT = 6,
        }

        public enum MyRole
        {
            SchoolLeader = 11,
            LoyalGeneralAssistant,
            King,
            Master,
        }
    }
}
