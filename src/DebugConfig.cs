/// <summary>
/// Compile-time switches for several debug logs, ad debug mode and asset bundle loading, plus a
/// replay address.
/// </summary>
public class  DebugConfig
{
    public const bool xmppClientDebugLog = false;
    public const bool unityDebugLog = false;
    public const bool gCloudVoiceDebugLog = false;
    public const bool AdDebugMode = false;

    public const bool AssetBundleMode = true;

    public const string ReplayURL = "";
}
