/*
 * Adds per-game gains, score and win and escape flags to the base player fields.
 */
using DG.Tweening;

public class AlvaraGameResultPlayerBean : AlvaraBasePlayerBean
{
    public int isWin ;
    public int addGold;
    public int addStanding;
    public int addExp;
    public int score;
    public bool isEscape;
}
