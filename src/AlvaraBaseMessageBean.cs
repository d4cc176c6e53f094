/// <summary>
/// A message envelope holding a numeric code and a string body.
/// </summary>
public class AlvaraBaseMessageBean
{
    public bool fromserver;
    public bool datarecord;
    public int code;
    public string body;
}
