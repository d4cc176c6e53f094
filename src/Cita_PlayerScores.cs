/// <summary>
/// Score record for one player: a total plus building-count, colour-variety and city-bonus parts.
/// </summary>
public class Cita_PlayerScores
{
    public int playerId;
    public int score;
    /** 建造区数量总分 */
    public int score1;
    /** 不同颜色加成总分 */
    public int score2;
    /** 城建奖励总分 */
    public int score3;
}
