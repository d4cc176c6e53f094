/// <summary>
/// Holds the application keys and secrets for the ShareSDK, WeChat and QQ sharing services.
/// </summary>
public class CommonDefine
{
    public const string ShareSDK_appKey = "YOUR_SHARESDK_APP_KEY";
    public const string ShareSDK_appSecret = "YOUR_SHARESDK_APP_SECRET";

    public const string Wechat_appid = "YOUR_WECHAT_APP_ID";
    public const string Wechat_appSecret = "YOUR_WECHAT_APP_SECRET";

    /// <summary>
    /// These QQ values are static fields rather than constants, so they can be reassigned at run
    /// time.
    /// </summary>
    public static string QQ_appid = "YOUR_QQ_APP_ID";
    public static string QQ_appkey = "YOUR_QQ_APP_KEY";
}
