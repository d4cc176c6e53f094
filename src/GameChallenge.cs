/// <summary>
/// Two lookup tables of constants keyed by game identifier. GameChineseName gives each game's
/// Chinese display name. GameSceneScreenOrientation holds one boolean screen-orientation flag per
/// scene, for the login and hall scenes and a subset of the games. Most identifiers appear in both
/// classes.
/// </summary>
public class GameChineseName 
{
    public const string Carcassonne = "卡卡城";
    public const string Manila = "马尼拉";
    public const string Stones = "宝石商人";
    public const string Bricks = "花砖新语";
    public const string CatanIsland = "坎探岛";
    public const string BearsPark = "熊熊家园";
    public const string MrJack = "杰克先生";
    public const string Duel = "长安对决";
    public const string Dominion = "领地";
    public const string Art = "拍卖艺术";

    public const string Avalon = "阿瓦隆";
    public const string Santorini = "圣坛封神传";

    public const string LoveLetter = "情书";
    public const string MillionsOfDollars = "百万生辰纲";
    public const string Citadels = "富饶之地";
    public const string Uno = "游诺牌";

   public const string Stockpile = "股海风云";

    public const string Saboteur = "矮人矿工";

    public const string Gizmos = "武学发明";

    public const string SpiceRoad = "香料物语";

    public const string Wonder = "七大部落";

    //双人游戏
    public const string GoGame = "围棋";
    public const string CChess = "中国象棋";
    public const string Gomoku = "五子棋";
}
/// <summary>
/// Avalon, LoveLetter, MillionsOfDollars, Citadels, Uno, Saboteur, SpiceRoad and the two-player
/// games have no orientation field here.
/// </summary>
public class GameSceneScreenOrientation 
{
    /// <summary>
    /// The two lobby scenes share the true value with Carcassonne, Manila, Bricks and Duel; every
    /// other listed game is false.
    /// </summary>
    public const bool Login = true;
    public const bool Hall = true;

    public const bool Carcassonne = true;
    public const bool Manila = true;
    public const bool Stones = false;
    public const bool Bricks = true;
    public const bool CatanIsland = false;
    public const bool BearsPark = false;
    public const bool MrJack = false;
    public const bool Duel = true;
    public const bool Dominion = false;
    public const bool Art = false;

    public const bool Santorini = false;
    public const bool Stockpile = false;
	public const bool Gizmos = false;
	public const bool Wonder = false;
}
