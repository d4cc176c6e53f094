/// <summary>
/// The pages of the Hall scene. HallBottomDlg.pages is indexed by these values.
/// </summary>
public enum HallPageEnum
{
    main = 0,
    rank = 2,
    personal = 4,
    Competition = 5,
}
