using XMPP;

/// <summary>
/// 定义网络标准消息
/// </summary>

public class NetDefine
{
    /// <summary>
    /// The numbers GetClientType() gives: 2 is Android (its comment), 1 is iOS.
    /// </summary>
    public static class ClientType
    {
        public const int IOS = 1;
        public const int ANDROID = 2;
    }

    /// <summary>
    /// Returns the same value on every build; no platform check is made.
    /// </summary>
    public static int GetClientType()
    {
        return 2;   //标识是安卓端，根据ProtocalType定义
    }
}
