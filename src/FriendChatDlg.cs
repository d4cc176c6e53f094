using System.Collections.Generic;
using GangSDKUnity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat with one friend (FriendDlg.chatFriend), opened by FriendDlg as "FriendChat(Clone)":
/// the messages of FriendData.chatMsgList and an input to send a text message
/// (friend/SendMessageFromGameService; WebManager calls SendMessageSuccessCallback).
/// </summary>
public class FriendChatDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject chatItemPrefab;

    private string sendingText;

    void Start()
    {
        FriendData.FriendBean friend = FriendDlg.chatFriend;
        transform.Find("TextTitle").GetComponent<Text>().text = friend != null ? friend.nickname : "";
        Refresh();
    }

    public void Refresh()
    {
        Transform content = transform.Find("ScrollView/Viewport/Content");
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        List<FriendData.ChatMsgBean> list = FriendData.Instance().chatMsgList;
        for (int i = 0; i < list.Count; i++)
        {
            AddItem(content, list[i], i);
        }
    }

    void AddItem(Transform content, FriendData.ChatMsgBean msg, int index)
    {
        GameObject go = Instantiate(chatItemPrefab);
        go.name = "Message" + index;
        go.transform.SetParent(content, false);
        go.SetActive(true);
        go.transform.Find("TextName").GetComponent<Text>().text = msg.nickname;
        // Only text messages are shown, as in the family chat.
        go.transform.Find("TextLine").GetComponent<Text>().text =
            msg.messagetype == XLMessageType.MESSAGE_TYPE_TEXT ? msg.message : "[暂不支持的消息类型]";
    }

    public void OnClick_Send()
    {
        AudioManager.Instance().PlayBtnClick();
        InputField input = transform.Find("InputField").GetComponent<InputField>();
        string text = input.text;
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            CommonFunc.ShowMessage("请输入聊天内容");
            return;
        }
        if (FriendDlg.chatFriend == null)
        {
            return;
        }
        sendingText = text;
        WebSendMessage.Instance().SendGangsdkMessageRequestRequest(FriendDlg.chatFriend.friendid, XLMessageType.MESSAGE_TYPE_TEXT, text);
    }

    /// <summary>
    /// The message was taken: it is added below the others and the input emptied.
    /// </summary>
    public void SendMessageSuccessCallback()
    {
        FriendData.ChatMsgBean msg = new FriendData.ChatMsgBean();
        msg.message = sendingText;
        msg.messagetype = XLMessageType.MESSAGE_TYPE_TEXT;
        msg.nickname = NetManager.Instance().userData.nickname;
        msg.createtime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        FriendData.Instance().chatMsgList.Add(msg);
        sendingText = null;
        transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
        Refresh();
    }

    /// <summary>
    /// Closes the chat; the friends page opens again with its chats asked for anew.
    /// </summary>
    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform friend = transform.parent.Find("Friend");
        if (friend != null)
        {
            friend.gameObject.SetActive(true);
        }
        WebSendMessage.Instance().SendGangsdkGetChatListRequest();
        Destroy(gameObject);
    }
}
