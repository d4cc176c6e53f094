/*
 * Shows another player's profile in a portrait or a landscape layout. Start reads the orientation
 * once and picks which background is visible. ShowDlg then writes the player's details into the
 * matching OtherPlayerObject and filters the unlocked games into unlockGameDataList, which the
 * scroll cells read through OtherPlayerItem. The page set with SetLastPage decides what
 * OnClick_Return reopens, and the user id kept by ShowDlg is what OnClick_AddFriend sends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the UI references of one layout, so the same filling code can target either the portrait
/// set or the landscape set.
/// </summary>
[System.Serializable]
public class OtherPlayerObject
{
    public GameObject avatar;
    public GameObject head;
    public Text tName;
    public Text tMeili;
    public GameObject titleBg;
    public Text tTitle;
    public GameObject imageVIP;
}

public class OtherPlayerDlg : MonoBehaviour
{
    /// <summary>
    /// verticalValues is used in portrait and horizontalValues in landscape, chosen each time from
    /// bPortrait.
    /// </summary>
    public OtherPlayerObject verticalValues;
    public OtherPlayerObject horizontalValues;

    // 用户是否为竖屏
    bool bPortrait = true;

    // 点击item的玩家id
    int playerUserID = -1;
    // 记录点击玩家信息的上一级页面
    HallPageEnum lastPage;

    // 所有解锁游戏的数据列表
    public List<UserGameData> unlockGameDataList = new List<UserGameData>();

    public void SetLastPage(HallPageEnum e)
    {
        lastPage = e;
    }

    void OnEnable()
    {
        // Unity runs OnEnable before Start, so on the first activation bPortrait still holds its
        // default and the portrait set is used.
        OtherPlayerObject CurValues = verticalValues;
        if (false == bPortrait) CurValues = horizontalValues;

        // The VIP mark is hidden on every enable and shown again only when RefreshInfo finds that
        // the player is a VIP.
        CurValues.imageVIP.SetActive(false);
    }

    void Start()
    {
        // 是否为竖屏
        bPortrait = CommonFunc.IsScreenOrientPortrait();
        transform.Find("ImageVBg").gameObject.SetActive(bPortrait);
        transform.Find("ImageHBg").gameObject.SetActive(!bPortrait);

        if (CommonFunc.IsiPhoneX())
        {
            FitiPhoneX();
        }
    }

    void FitiPhoneX()
    {
        if (bPortrait)
        {
            // A sizeDelta x of 0 leaves the width to the anchors, so only the top bar's height is
            // set, to 148.
            transform.Find("ImageVBg/ImageTopBg").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
        }
        else
        {
            transform.Find("ImageHBg/ImageTopBg").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
        }
    }

    // 显示界面
    public void ShowDlg(UserData userData)
    {
        // Kept for OnClick_AddFriend; it stays -1 until the first call.
        playerUserID = userData.userid;

        // 刷新显示
        RefreshInfo(userData);
        // 清理数据
        CleanUpData(userData);

        // CleanUpData must run before this point, since totalCount is taken from the filtered
        // list.
        if (bPortrait)
        {
            Transform verticalScrollview = transform.Find("ImageVBg/ImageScrollView/Loop Vertical Scroll Rect");
            // Each cell then gets its row by index through OtherPlayerItem.ScrollCellIndex.
            verticalScrollview.GetComponent<LoopVerticalScrollRect>().totalCount = unlockGameDataList.Count;
            verticalScrollview.GetComponent<SG.InitOnStart>().Refresh();
        }
        else
        {
            Transform horizontalScrollview = transform.Find("ImageHBg/ImageInfo/Loop Vertical Scroll Rect");
            horizontalScrollview.GetComponent<LoopVerticalScrollRect>().totalCount = unlockGameDataList.Count;
            horizontalScrollview.GetComponent<SG.InitOnStart>().Refresh();
        }
    }

    // 刷新玩家信息的显示
    private void RefreshInfo(UserData userData)
    {
        OtherPlayerObject CurValues = verticalValues;
        if (false == bPortrait) CurValues = horizontalValues;

        // 加载头像资源
        string avatarImageUrl = null;
        // Only the first worn item URL is used as the avatar; with none, or with an empty URL, no
        // download starts and the previous image stays.
        if (userData.wearedUrlList.Count > 0) avatarImageUrl = userData.wearedUrlList[0];
        if (!string.IsNullOrEmpty(avatarImageUrl))
        {
            Image avatarImage = CurValues.avatar.GetComponent<Image>();
            CurValues.avatar.GetComponent<AsyncImageDownload>().SetAsyncImage(avatarImageUrl, avatarImage);
        }

        // 加载玩家头像
        if (!string.IsNullOrEmpty(userData.iconurl))
        {
            RectangleImage HeadImage = CurValues.head.GetComponent<RectangleImage>();
            CurValues.head.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(userData.iconurl, HeadImage);
        }

        //显示玩家昵称
        CurValues.tName.text = userData.nickname;

        //显示魅力值
        CurValues.tMeili.text = userData.meili.ToString();
        // 刷新头衔的显示
        CurValues.tTitle.text = userData.title;

        CurValues.imageVIP.SetActive(userData.isvip);

        // 如果没有称号，则隐藏称号
        if (string.IsNullOrEmpty(userData.title))
        {
            // An empty or null title hides both the title background and the title text.
            CurValues.titleBg.SetActive(false);
            CurValues.tTitle.gameObject.SetActive(false);
        }
        else
        {
            CurValues.titleBg.SetActive(true);
            CurValues.tTitle.gameObject.SetActive(true);
        }
    }

    // 整理列表数据
    private void CleanUpData(UserData userData)
    {
        // 整理出已经解锁的游戏
        unlockGameDataList.Clear();
        // Only unlocked entries are kept, in their original order, so the row numbers follow the
        // order of gamedataList.
        for (int i = 0; i < userData.gamedataList.Count; i++)
        {
            if (userData.gamedataList[i].unlocked)
            {
                unlockGameDataList.Add(userData.gamedataList[i]);
            }
        }
    }

    // 返回上一层界面
    public void OnClick_Return()
    {
        this.gameObject.SetActive(false);
        // Only the rank and Competition pages are reopened; for any other lastPage the dialog just
        // hides.
        if (HallPageEnum.rank == lastPage)
        {
            GameObject goCanvas = GameObject.Find("Canvas");
            if (goCanvas != null)
            {
                Transform rankCanvas = goCanvas.transform.Find("Rank");
                if (rankCanvas != null) rankCanvas.gameObject.SetActive(true);
            }
        }
        if (HallPageEnum.Competition == lastPage)
        {
            string sceneName = SceneManager.GetActiveScene().name;
            // The Competition page lives under the reused UI root in the Login scene and under the
            // root Canvas in the Hall scene; in other scenes nothing reopens.
            if ("Login" == sceneName)
            {
                UIRootManager.Instance.transReUseUI.Find("Competition").gameObject.SetActive(true);
            }
            else if ("Hall" == sceneName)
            {
                GameObject goCanvas = GameObject.Find("/Canvas");
                if (goCanvas != null)
                {
                    goCanvas.transform.Find("Competition").gameObject.SetActive(true);
                }
            }
        }
    }

    // 添加好友
    public void OnClick_AddFriend()
    {
        // This also catches a press before ShowDlg has stored an id.
        if (playerUserID <= 0)
        {
            CommonFunc.ShowMessage("添加好友异常");
            return;
        }
        WebSendMessage.Instance().SendAddFriendForGameServiceRequest(playerUserID.ToString());
    }

    // 添加好友后，成功或者失败的回调
    private void AddFriendSuccessCallback()
    {
        CommonFunc.ShowMessage("添加好友成功");
    }

    private void AddFriendFailureCallback(string message)
    {
        if (message.Contains("reason"))
        {
            // Takes the text between the last '=' and the last '}': "{reason=full}" gives iLast 7
            // and iDot 12, so Substring(8, 4) returns "full". If '}' comes before '=', the length
            // is 0 and the message becomes empty.
            int iLast = message.LastIndexOf('=');
            int iDot = message.LastIndexOf('}');
            message = message.Substring(iLast + 1, Math.Max(0, iDot - iLast - 1));
        }
        CommonFunc.ShowMessage(message);
    }
}
