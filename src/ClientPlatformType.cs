/// <summary>
/// The client platform as NetDefine.GetClientType() numbers it (2 is Android, per its comment).
/// </summary>
public enum ClientPlatformType
{
    IOS = 1,
    Android = 2,
}
