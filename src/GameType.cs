/// <summary>
/// The games by id. Each name is also the name of the game's scene (SwitchScene loads
/// ((GameType)gameid).ToString()) and, in lower case, of its asset bundle.
/// Known ids: Carcassonne 1, Stones 3, Bricks 4 (NewDirDlg's first-game choices), MrJack 5
/// (WebManager's room check). Ids below Max are the games built into the app; from 24
/// (GAME_Fruit) up the games run in the WebGame scene.
/// </summary>
public enum GameType
{
    Carcassonne = 1,
    Manila = 2,
    Stones = 3,
    Bricks = 4,
    MrJack = 5,
    CatanIsland = 6,
    BearsPark = 7,
    Duel = 8,
    Dominion = 9,
    Art = 10,
    Avalon = 11,
    Santorini = 12,
    LoveLetter = 13,
    MillionsOfDollars = 14,
    Citadels = 15,
    Uno = 16,
    Stockpile = 17,
    Saboteur = 18,
    Gizmos = 19,
    SpiceRoad = 20,
    Wonder = 21,
    Paotuan = 22,
    Max = 23,

    //网页游戏
    GAME_Fruit = 24,
    GAME_Okey = 25,
    GAME_Chess = 26,
    GAME_DDZ = 27,
    GAME_ThreeCardPoker = 28,
    GAME_Blackjack = 29,
    GoGame = 30,
    CChess = 31,
    Gomoku = 32,
}
