/// <summary>
/// How a game scene runs: online against other players, alone against the computer, as the
/// tutorial, or replaying a record.
/// </summary>
public enum GameMode
{
    Online,
    Single,
    SingleGame,
    AI,
    Guide,
    History,
}
