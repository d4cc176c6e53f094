using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Personal page of the Login scene's main panel (UIRoot/MainPanel/UpPanel/Personal): the
/// player's avatar, nickname, title, gold and gems. WebManager refreshes it when the user info
/// answers; the nickname, avatar and title dialogs refresh their part.
/// </summary>
public class MainUI_PersonalDlg : ChangeAvatar
{
    void OnEnable()
    {
        Refresh(NetManager.Instance().userData);
    }

    public void Refresh(UserData userData)
    {
        bool bLogin = userData.userid != -1;
        RefreshNickname(bLogin ? userData.nickname : "未登录");
        transform.Find("Info/TextGold").GetComponent<Text>().text = bLogin ? userData.gold.ToString() : "0";
        transform.Find("Info/TextDiamond").GetComponent<Text>().text = bLogin ? userData.diamond.ToString() : "0";
        transform.Find("Info/TextMeili").GetComponent<Text>().text = bLogin ? userData.meili.ToString() : "0";
        if (bLogin)
        {
            RefreshAvatar(userData.iconurl);
        }
        RefreshTitle();
    }

    public void RefreshTitle()
    {
        UserData ud = NetManager.Instance().userData;
        // A null or empty title is shown as "无", as on the hall's personal page.
        transform.Find("Info/TextTitle").GetComponent<Text>().text = string.IsNullOrEmpty(ud.title) ? "无" : ud.title;
    }

    public void RefreshNickname(string nickname)
    {
        transform.Find("Info/TextName").GetComponent<Text>().text = nickname;
    }

    public void RefreshAvatar(string iconurl)
    {
        RectangleImage userHead = transform.Find("Head/Avatar").GetComponent<RectangleImage>();
        transform.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(iconurl, userHead);
    }

    /// <summary>
    /// The avatar button: the photo picker, then (ChangeAvatar) the scaled picture goes to the
    /// avatar change dialog, which calls RefreshAvatar when the upload is done.
    /// </summary>
    public void OnClick_ChangeAvatar()
    {
        AudioManager.Instance().PlayBtnClick();
        ChangeAvatarRequest();
    }

    public void OnClick_ChangeNickname()
    {
        AudioManager.Instance().PlayBtnClick();
        UIRootManager.Instance.CreatUpdateNickName();
    }

    public void OnClick_SetTitle()
    {
        AudioManager.Instance().PlayBtnClick();
        UIRootManager.Instance.CreatSetTitle();
    }

    /// <summary>
    /// The daily sign-in, as on the hall's personal page: WebManager shows ReUseUI/SignIn with the answer.
    /// </summary>
    public void OnClick_SignIn()
    {
        AudioManager.Instance().PlayBtnClick();
        WebSendMessage.Instance().SendQuerySignInService();
    }

    public void OnClick_Setup()
    {
        AudioManager.Instance().PlayBtnClick();
        UIRootManager.Instance.CreatSetup(transform);
    }
}
