/// <summary>
/// Pieces and cards of Mr. Jack, sent to and from the server by number (chess_num, jack_choose_card,
/// player_choosed_card, current_round_card). Pieces in the scene are named by these names. Other (0)
/// is "no Jack chosen yet". The eight characters run Sherlock_Holmes..Jeremy_Bert, with Goodley
/// between Watson and Smith and Gull just before Bert (the skill ranges of MrJack_MessageBox).
/// Lamp_1..Lamp_6, ManholeCover_1/_2 and PoliceCordon_1/_2 bracket the light, cap and police board
/// pieces, so the skills' range checks take those pieces.
/// </summary>
public enum ChessUnitKind
{
    Other = 0,
    Sherlock_Holmes = 1,
    John_H_Watson = 2,
    Sergeant_Goodley = 3,
    John_Smith = 4,
    Inspector_Lestrade = 5,
    Miss_Stealthy = 6,
    Sir_William_Gull = 7,
    Jeremy_Bert = 8,
    Mrs_Hudson = 9,
    Professor_Moriarty = 10,
    Lamp_1 = 11,
    light1 = 12,
    light2 = 13,
    light3 = 14,
    light4 = 15,
    light5 = 16,
    light6 = 17,
    Lamp_6 = 18,
    ManholeCover_1 = 19,
    cap0 = 20,
    cap1 = 21,
    ManholeCover_2 = 22,
    PoliceCordon_1 = 23,
    PoliceBoardA = 24,
    PoliceBoardB = 25,
    PoliceCordon_2 = 26,
    PoliceBoardEmpty = 27,
}

/// <summary>
/// The local player's side. alleyway is the Jack side under the name the Jack card reveal reads.
/// </summary>
public enum RoleKind
{
    Undefine = 0,
    Detective = 1,
    Jack = 2,
    alleyway = Jack,
}

/// <summary>
/// Kinds of map cells.
/// </summary>
public enum MapUnitKind
{
    Street,
    House,
    Architecture,
    Well,
    LightHolder,
    PoliceBoardHolder,
    EscapeRoute,
    Central,
    SpaceArea,
    Woods,
}

/// <summary>
/// How a route is drawn; sent and received as route_form. The sender's names stand for the values
/// the route and the recover compare: one value each.
/// </summary>
public enum RouteForm
{
    defaultForm = 0,
    detectiveForm = 1,
    jackForm = 2,
    detective_selectStory = detectiveForm,
    jack_skill = jackForm,
    jack_startMessage = defaultForm,
}

/// <summary>
/// How a game ended, the game_end message's overtype (numbers chosen; 5 is giving up, the end that
/// MrJack_Map shows at once, the queue left waiting).
/// </summary>
public enum EndMode
{
    JackEscape = 0,
    CatchJackCorrect = 1,
    CatchJackWrong = 2,
    TimeOut = 3,
    GiveUp = 5,
}

/// <summary>
/// The step the player is at, which sets the card list titles and what a tap on a card does.
/// </summary>
public enum CMD
{
    system_allocation_card,
    jack_choose_card,
    jack_choose_firstcard,
    jack_choose_secondcard,
    detective_choose_firstcard,
    detective_choose_secondcard,
    holmes_choose_innocent,
}

/// <summary>
/// The pending step in a rejoin's game info (status).
/// </summary>
public enum ResetGame_Status
{
    ServerUnknown = 0,
    ChooseJackCard = 1,
    ChoosePlayerCard = 2,
    ChooseSkillOrMoveWindow = 3,
    ChooseSkillThing = 4,
    MoveSearchRoute = 5,
    HolmesChooseInnocent = 6,
    WatsonChooseSkill = 7,
    GoodleyChooseRole = 8,
    WaitForEnd = 9,
}

/// <summary>
/// An action that can be taken back once (MrJack_CommandManager).
/// </summary>
public interface ICommand
{
    void Execute();
    void Undo();
}
