/*
 * One player's total score plus three further score fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_PlayerScores
{
    public int playerId;
    public int score;
    
    //科技数量2级分;3级分;4级分
    public int score1;
    public int score2;
    public int score3;
}
