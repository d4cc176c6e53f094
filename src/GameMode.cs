/// <summary>
/// How a game scene runs: online against other players, alone against the computer, as the
/// tutorial, or replaying a record.
/// </summary>
public enum GameMode
{
    Online,
    Single,
    // Bricks reads the mode the hall's AI button sets (Single) under this name: one value.
    SingleGame = Single,
    AI,
    Guide,
    History,
}
