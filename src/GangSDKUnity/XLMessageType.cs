namespace GangSDKUnity
{
    /// <summary>
    /// Values of XLMessageBody.messagetype (the family and friend chat messages); only text
    /// messages are drawn, other kinds show a placeholder.
    /// </summary>
    public static class XLMessageType
    {
        public const int MESSAGE_TYPE_TEXT = 1;
    }
}
