/// <summary>
/// The result of a surrender: status code, surrendering player and time left.
/// </summary>
public class AlvaraSurrenderResultBean
{
    public int failedStatusCode;
    public int surrenderPlayerId;
    public int leftTime;
}
