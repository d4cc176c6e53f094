/// <summary>
/// The "status" of a web API answer. 1 is success, as the GangSDK answers also use.
/// </summary>
public enum WebStatus
{
    Failed = 0,
    Success = 1,
    ServerError = 2,
    UserUnRegist = 3,
}
