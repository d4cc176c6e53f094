using System;

/// <summary>
/// Card code helpers. GetCardEnName is the CardKind name, which is also the name of the card's
/// prefab and sprite; GetCardType is 1 for an action card (101-126), 2 for a treasure (127-129),
/// 3 for a victory card (130-132) and 4 for the curse (133), 0 for an unknown code.
/// </summary>
public static class Dominion_Func
{
    public static string GetCardEnName(int cardCode)
    {
        return Enum.GetName(typeof(CardKind), cardCode);
    }

    public static string GetCardName(int cardCode)
    {
        switch (cardCode)
        {
            case 109: return "市集";
            case 111: return "间谍";
            case 117: return "嘉年华";
            case 124: return "哨所";
            case 127: return "铜币";
            case 128: return "银币";
            case 129: return "金币";
            case 130: return "庄园";
            case 131: return "公国";
            case 132: return "行省";
            case 133: return "诅咒";
        }
        string name = GetCardEnName(cardCode);
        return name != null ? name : cardCode.ToString();
    }

    public static int GetCardType(int cardCode)
    {
        if (cardCode >= 101 && cardCode <= 126) return 1;
        if (cardCode >= 127 && cardCode <= 129) return 2;
        if (cardCode >= 130 && cardCode <= 132) return 3;
        if (cardCode == 133) return 4;
        return 0;
    }

    /// <summary>
    /// The price of a card: the treasures and victory cards at their printed costs, and the
    /// kingdom cards the code names (市集 5, 间谍 4, 嘉年华 5, 哨所 5); other kingdom cards cost 3.
    /// </summary>
    public static int GetCardCost(int cardCode)
    {
        switch (cardCode)
        {
            case 109: return 5;
            case 111: return 4;
            case 117: return 5;
            case 124: return 5;
            case 127: return 0;
            case 128: return 3;
            case 129: return 6;
            case 130: return 2;
            case 131: return 5;
            case 132: return 8;
            case 133: return 0;
        }
        return cardCode >= 101 && cardCode <= 126 ? 3 : 0;
    }
}
