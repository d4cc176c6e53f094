/// <summary>
/// Holds one player's user id, score and flag colour, which starts red.
/// </summary>
public class CCS_Player
{
    public int userid;
    public int score;
    public CCS_FlagColor flagColor = CCS_FlagColor.Red;
}
