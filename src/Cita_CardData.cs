/// <summary>
/// 建筑牌数据
/// One row of the card table in Cita_CardHelper: type is a Cita_CardType, cost is also the card's
/// score, num is the number of copies in the deck.
/// </summary>
[System.Serializable]
public class Cita_CardData
{
    public int ID;
    public int type;
    public int cost;
    public int num;
}
