/// <summary>
/// Time and step counts describing how a finished game went.
/// </summary>
public class AlvaraBaseGameOverBean
{
    public int useTime;
    public int useStep;
}
