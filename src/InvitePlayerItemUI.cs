/*
 * Shows one row of the invite list, either a friend or a recent online user, as chosen by the
 * static userType that every row shares. ScrollCellIndex fills the row from the matching list by
 * index. The toggle writes the selection back into that bean, so the choice survives when the row
 * is reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitePlayerItemUI:MonoBehaviour {
    FriendData.FriendBean xpBean;
    XPRecentOnlineUserBean xpRecentBean;
    /// <summary>
    /// Because it is static, one value applies to all rows. It must hold the tab's value before
    /// rows are filled; any other value leaves rows unfilled.
    /// </summary>
    public static int userType;

    void ScrollCellIndex(int idx)
    {
        if(userType == (int)LookInfoDlg.tabEnum.friend)
        {
            // An index past the end of the list leaves the row as it was.
            if (idx >= FriendData.Instance().FriendDefaultList.Count)
                return;
            FriendData.FriendBean bean = FriendData.Instance().FriendDefaultList[idx];
            Refresh(bean);
        }
        else if(userType == (int)LookInfoDlg.tabEnum.recentUser)
        {
            if (idx >= NetManager.Instance().userData.recentOnlineUsersList.Count)
                return;
            XPRecentOnlineUserBean bean = NetManager.Instance().userData.recentOnlineUsersList[idx];
            Refresh(bean);
        }
    }

    public void Refresh(FriendData.FriendBean bean)
    {
        xpBean = bean;
        RectangleImage headIcon = transform.Find("Head/Avatar").GetComponent<RectangleImage>();
        transform.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(xpBean.iconurl, headIcon);
        transform.Find("Head/Nickname").GetComponent<Text>().text = xpBean.nickname;
        transform.GetComponent<Toggle>().isOn = xpBean.isSelected;
    }

    public void Refresh(XPRecentOnlineUserBean bean)
    {
        xpRecentBean = bean;
        RectangleImage headIcon = transform.Find("Head/Avatar").GetComponent<RectangleImage>();
        transform.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(xpRecentBean.bean.iconurl, headIcon);
        transform.Find("Head/Nickname").GetComponent<Text>().text = xpRecentBean.bean.nickname;
        transform.GetComponent<Toggle>().isOn = bean.isSelected;
    }

    public void OnValueChange(bool isOn)
    {
        // The selection is stored on the bean, not on the row, so it follows the data rather than
        // the reused row.
        if (userType == (int)LookInfoDlg.tabEnum.friend)
            xpBean.isSelected = isOn;
        else if (userType == (int)LookInfoDlg.tabEnum.recentUser)
            xpRecentBean.isSelected = isOn;
    }
}
