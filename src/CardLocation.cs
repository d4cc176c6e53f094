/// <summary>
/// Holds two integers, chess_num and map_num, and has no behavior.
/// </summary>
public class CardLocation
{
    public int chess_num;
    public int map_num;
}
