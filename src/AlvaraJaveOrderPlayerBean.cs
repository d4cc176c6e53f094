/// <summary>
/// A player id paired with three score values.
/// </summary>
public class AlvaraJaveOrderPlayerBean
{
    public int playerId;
    public int score;
    public int score1;
    public int score2;
}
