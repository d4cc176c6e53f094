/// <summary>
/// A player's turn state when a game is restored: seat, action state and time left.
/// </summary>
public class AlvaraBaseRecoverBean
{
    public int playerId;
    public int leftTime;
    public int currentSeatNum;
    public int currentActionState;
}
