/*
 * Drives the invite panel, which has two tabs (friends and recently online players) sharing one
 * scroll view. userType records the active tab. Switching tabs clears the view and sends a
 * request. The reply handlers, GangSDKGetFriendsSuccessCallback and QueryRecentOnlineUsersSuccess,
 * fill the shared lists and draw them only if their tab is still active. OnClick_Invite reads the
 * selection flags on the active tab's list, joins the chosen ids with commas and sends one invite
 * request with the current room's data, after which InviteUserSuccess destroys the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class InviteSubDlg : MonoBehaviour
{
    /// <summary>
    /// 1 means the friends tab and 2 the recently online tab; any other value makes OnClick_Invite
    /// refuse to send.
    /// </summary>
    private int userType;

    void Start()
    {
        // The panel opens on the friends tab, and the reply is drawn by
        // GangSDKGetFriendsSuccessCallback.
        userType = 1;
        GetFriendList();
    }

    public void OnValueChanged(bool isOn)
    {
        // Toggles in a group also fire when switched off, so only the call for the toggle turning
        // on does the work, once per switch.
        if (false == isOn) return;

        // The old rows are cleared first so the other tab's items do not stay visible while the
        // new request is pending.
        transform.Find("Info/ScrollView").GetComponent<SG.InitOnStart>().ClearScrollView();
        Transform tfToggleGroup = transform.Find("Info/ToggleGroup");
        if (tfToggleGroup.GetChild(0).GetComponent<Toggle>().isOn)
        {
            userType = 1;
            GetFriendList();
            // The active tab's label gets the first color and the inactive one the second; the
            // recent-online branch below swaps them.
            tfToggleGroup.GetChild(0).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("ffffffff");
            tfToggleGroup.GetChild(1).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("0f739dff");
        }
        if (tfToggleGroup.GetChild(1).GetComponent<Toggle>().isOn)
        {
            userType = 2;
            WebSendMessage.Instance().SendQueryRecentOnlineUsers();
            tfToggleGroup.GetChild(0).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("0f739dff");
            tfToggleGroup.GetChild(1).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("ffffffff");
        }
    }

    public void QueryRecentOnlineUsersSuccess(JsonData data)
    {
        // The JsonData is written back to JSON text so LitJson can map it into typed beans.
        List<RecentOnlineUserBean> rusList = JsonMapper.ToObject<List<RecentOnlineUserBean>>(JsonMapper.ToJson(data));
        // The shared list is emptied even when the reply is empty, so players from an earlier
        // reply cannot be invited.
        NetManager.Instance().userData.recentOnlineUsersList.Clear();
        if (null == rusList || rusList.Count <= 0)
        {
            CommonFunc.ShowMessage("暂时没有符合的玩家");
        }
        else
        {
            foreach (RecentOnlineUserBean bean in rusList)
            {
                // Each player starts unselected, and OnClick_Invite later reads isSelected.
                XPRecentOnlineUserBean rous = new XPRecentOnlineUserBean();
                rous.bean = bean;
                rous.isSelected = false;
                NetManager.Instance().userData.UpdateRecentOnlineUsersData(rous);
            }
            // The count is checked again after the updates instead of relying on rusList.Count.
            if (NetManager.Instance().userData.recentOnlineUsersList.Count > 0)
            {
                // The reply can arrive after the user has switched back to friends; then the data
                // is stored but not drawn.
                if (2 == userType)
                {
                    ShowRecentUserList();
                }
            }
            else
            {
                CommonFunc.ShowMessage("暂时没有符合的玩家");
            }
        }
    }

    // 关闭邀请界面
    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        Destroy(this.gameObject);
    }

    // 邀请好友或最近在线玩家
    public void OnClick_Invite()
    {
        Debug.Log("OnClick_Invite");
        AudioManager.Instance().PlayBtnClick();
        string selectedGameUserIDs = "";
        if (1 == userType)
        {
            // With no friends the click is ignored without a message.
            if (0 == FriendData.Instance().FriendDefaultList.Count) return;

            // Friend invites need a room id above 0; the recent-online branch sends without this
            // check.
            if (NetManager.Instance().userData.curRoomData.roomid <= 0)
            {
                CommonFunc.ShowMessage("获取邀请信息异常，请退出游戏再试");
                return;
            }
            List<string> selectedList = new List<string>();
            for (int i = 0; i < FriendData.Instance().FriendDefaultList.Count; i++)
            {
                FriendData.FriendBean friendData = FriendData.Instance().FriendDefaultList[i];
                if (friendData.isSelected)
                {
                    // selectedList only serves the count check below, and the ids actually sent
                    // are gameuserid, not friendid.
                    selectedList.Add(friendData.friendid.ToString());
                    // Each id is followed by a comma, so selected gameuserid 12 and 34 give
                    // "12,34,", and the trim below makes "12,34".
                    selectedGameUserIDs += friendData.gameuserid + ",";
                }
            }
            // 从最后一个字符开始，删除1个字符，即删除最后一个',' 必须的
            if (!string.IsNullOrEmpty(selectedGameUserIDs))
                selectedGameUserIDs = selectedGameUserIDs.Remove(selectedGameUserIDs.Length - 1, 1);
            Debug.Log("targetUserids1 = " + selectedGameUserIDs);
            if (0 == selectedList.Count)
            {
                CommonFunc.ShowMessage("你还没有选择好友~！");
                return;
            }
        }
        else if (2 == userType)
        {
            if (0 == NetManager.Instance().userData.recentOnlineUsersList.Count) return;

            for (int i = 0; i < NetManager.Instance().userData.recentOnlineUsersList.Count; i++)
            {
                XPRecentOnlineUserBean rous = NetManager.Instance().userData.recentOnlineUsersList[i];
                if (rous.isSelected)
                {
                    // This tab sends bean.userid for each selected row.
                    selectedGameUserIDs += rous.bean.userid.ToString() + ",";
                }
            }
            // 从最后一个字符开始，删除1个字符，即删除最后一个',' 必须的
            if (!string.IsNullOrEmpty(selectedGameUserIDs))
                selectedGameUserIDs = selectedGameUserIDs.Remove(selectedGameUserIDs.Length - 1, 1);
            else
            {
                // This is reached only when no row was selected, since only selected rows append
                // an id.
                CommonFunc.ShowMessage("你还没有选择玩家~！");
                return;
            }
            Debug.Log("targetUserids2 = " + selectedGameUserIDs);
        }
        else
        {
            // Only userType 1 or 2 reaches the send below, which also receives userType to tell
            // which kind of id the list holds.
            CommonFunc.ShowMessage("邀请异常，请稍后再试");
            return;
        }

        // 发送邀请协议
        UserData user = NetManager.Instance().userData;
        //@param targetUserids		用户id，多个以','分隔
        //@param gromname		邀请人的昵称
        //@param gamename		游戏名称
        //@param fieldid		场次id
        //@param password		密码
        //@param title 		房间名称
        WebSendMessage.Instance().SendInviteUsers(selectedGameUserIDs, user.nickname,
            CommonFunc.GetGameChineseName(user.gameid), user.curRoomData.roomid, user.curRoomData.password, user.curRoomData.title, userType);
    }

    // 获取好友名单
    public void GetFriendList()
    {
        WebSendMessage.Instance().SendGangsdkGetFriendListRequest();
    }

    public void GangSDKGetFriendsSuccessCallback()
    {
        // Friend replies that arrive while the recent-online tab is shown are dropped.
        if (1 != userType) return;
        List<FriendData.FriendBean> friendList = FriendData.Instance().FriendDefaultList;
        if (null != friendList && friendList.Count > 0)
        {
            if (friendList.Count > 0)
                ShowFriendList();
            else
                CommonFunc.ShowMessage("你还有没添加好友，添加好友后可查看");
        }
        else
        {
            CommonFunc.ShowMessage("你还有没添加好友，添加好友后可查看");
        }
    }

    // 邀请成功
    public void InviteUserSuccess()
    {
        CommonFunc.ShowMessage("邀请成功");
        // DestroyImmediate removes the panel in the same frame, rather than at the end of the
        // frame as Destroy does.
        DestroyImmediate(this.gameObject);
    }

    public void InviteUserFailure()
    {

    }

    // 显示好友列表
    private void ShowFriendList()
    {
        // The static userType on InvitePlayerItemUI is set before the refresh so each cell reads
        // from the friends list.
        InvitePlayerItemUI.userType = 1;
        Transform TFScrollView = transform.Find("Info/ScrollView");
        if (null != TFScrollView && FriendData.Instance().FriendDefaultList.Count > 0)
        {
            // totalCount is set before Refresh so the loop scroll view builds one cell per friend;
            // with an empty list the view is left as cleared.
            TFScrollView.GetComponent<LoopVerticalScrollRect>().totalCount = FriendData.Instance().FriendDefaultList.Count;
            TFScrollView.GetComponent<SG.InitOnStart>().Refresh();
        }
    }

    //最近在线玩家列表
    void ShowRecentUserList()
    {
        // As in ShowFriendList, except that the cells read the recent-online list.
        InvitePlayerItemUI.userType = 2;
        Transform TFScrollView = transform.Find("Info/ScrollView");
        if (null != TFScrollView && NetManager.Instance().userData.recentOnlineUsersList.Count > 0)
        {
            TFScrollView.GetComponent<LoopVerticalScrollRect>().totalCount = NetManager.Instance().userData.recentOnlineUsersList.Count;
            TFScrollView.GetComponent<SG.InitOnStart>().Refresh();
        }
    }
}
