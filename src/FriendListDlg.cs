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
        List<FriendData.FriendBean> list = FriendData.Instance().FriendDefaultList;
        FriendDlg.ShowFriends(transform, friendItemPrefab, list);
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
