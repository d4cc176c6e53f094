using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All the player's friends (FriendData.FriendDefaultList), opened by FriendDlg as
/// "FriendList(Clone)". A row opens the chat with that friend; WebManager closes this list when
/// the chat's messages arrive.
/// </summary>
public class FriendListDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject friendItemPrefab;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        Transform content = transform.Find("ScrollView/Viewport/Content");
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        List<FriendData.FriendBean> list = FriendData.Instance().FriendDefaultList;
        for (int i = 0; i < list.Count; i++)
        {
            FriendData.FriendBean bean = list[i];
            GameObject go = Instantiate(friendItemPrefab);
            go.name = "Friend" + i;
            go.transform.SetParent(content, false);
            go.SetActive(true);
            go.transform.Find("TextName").GetComponent<Text>().text = bean.nickname;
            RectangleImage head = go.transform.Find("Head/Avatar").GetComponent<RectangleImage>();
            go.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(bean.iconurl, head);
            go.GetComponent<Button>().onClick.AddListener(() => FriendDlg.OpenChat(bean));
        }
        if (list.Count == 0)
        {
            CommonFunc.ShowMessage("你还有没添加好友，添加好友后可查看");
        }
    }

    /// <summary>
    /// Closes the list and shows the friends page again.
    /// </summary>
    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform friend = transform.parent.Find("Friend");
        if (friend != null)
        {
            friend.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }
}
