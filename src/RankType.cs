/// <summary>
/// The rank lists of the Rank page; the number is the web API's "sorttype". RankDlg.btns is
/// ordered by these values from 1 (charm, score, power, as its OnClick handlers).
/// </summary>
public enum RankType
{
    Meili = 1,
    Score = 2,
    Power = 3,
}
