/// <summary>
/// 分享信息
/// </summary>
public class ShareInfo
{
    /// <summary>
    /// 分享标题
    /// </summary>
    public const string shareTitle = "经典桌游在线玩";

    /// <summary>
    /// 分享内容
    /// </summary>
    public const string shareText = "点击网页链接下载，快来与我一决高下！";

    /// <summary>
    /// 截图标题
    /// </summary>
    public const string screenshotText = "经典在线对战桌游";

    /// <summary>
    /// 截图内容
    /// </summary>
    public const string screenshotQRText = "立刻扫码下载与我一决高下";

    /// <summary>
    /// Unlike the const texts above, these vary per instance and start as null.
    /// </summary>
    public string shareUrl;

    public string shareImagePath;

    public string screenshotTitle;

    public string screenshotQR;
}
