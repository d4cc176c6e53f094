/// <summary>
/// The rule set of a Stones game: the base game or one of its expansions.
/// </summary>
public enum StoneGameVersion
{
    Normal,
    CityExpand,
    HonourExPand,
    EastDoorExpand,
    TradeWayExpand,
}
