/// <summary>
/// 【麦考伊福尔摩斯】选完无辜市民之后，这四张选定的无辜市民牌中，哪张是杰克的牌(杰克则为1 非杰克则为0)
/// </summary>
public class Choosed_card
{
    /// <summary>
    /// Follows the class comment: 1 marks Jack's card and 0 marks any other.
    /// </summary>
    public int card;
    public int isjack;
}
