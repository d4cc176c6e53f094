/// <summary>
/// One player's end-of-game result, keyed by userid.
/// </summary>
public class AlvaraJavaGameOverPlayerBean
{
    public int userid;
    public int standings;
    public int exp;
    public int gold;
    public int iswin;
    public bool isescape;
    public int sortnum;
}
