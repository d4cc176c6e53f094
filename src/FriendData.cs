using System.Collections.Generic;

/// <summary>
/// The player's friends from the GangSDK web service, kept for the friend and invite dialogs.
/// FriendDefaultList is the friend list (friend/GetFriendListFromGameService), friendList the
/// friends with a chat (friend/GetFriendChatListFromGameService), chatMsgList the messages of the
/// open chat (friend/GetFriendMessageListFromGameService). WebManager fills them.
/// </summary>
public class FriendData
{
    private static FriendData instance;

    public static FriendData Instance()
    {
        if (instance == null)
        {
            instance = new FriendData();
        }
        return instance;
    }

    public List<FriendBean> FriendDefaultList = new List<FriendBean>();
    public List<FriendBean> friendList = new List<FriendBean>();
    public List<ChatMsgBean> chatMsgList = new List<ChatMsgBean>();

    /// <summary>
    /// On log out: no friend, chat or message of the last player stays.
    /// </summary>
    public void ResetFriendData()
    {
        FriendDefaultList = new List<FriendBean>();
        friendList = new List<FriendBean>();
        chatMsgList = new List<ChatMsgBean>();
    }

    /// <summary>
    /// A friend as the web service lists it; isSelected is the invite dialog's tick.
    /// </summary>
    public class FriendBean
    {
        public int friendid;
        public int gameuserid;
        public string iconurl;
        public string nickname;
        public bool isSelected;
    }

    /// <summary>
    /// A message of a friend chat.
    /// </summary>
    public class ChatMsgBean
    {
        public string message;
        public int messagetype;
        public string nickname;
        public long createtime;
    }
}
