/*
 * The Login scene's main panel, which shows one page of UpPanel at a time, picked by MainPage
 * name. Start hides PK when games are closed and the build isn't the official one. Page buttons
 * check the login except for Encyclopedia and Info. The match button first asks the server whether
 * the user is in a room, and ShowMatchDlg opens the dialog afterwards.
 */
using UnityEngine;

/// <summary>
/// 登录场景的主界面（UIRoot/MainPanel）：UpPanel 下每个页面以 MainPage 命名，一次显示一个。
/// startPage 是进入场景时显示的页面（登录后、从大厅返回时由别处设置）。
/// </summary>
public class MainPanelDlg : MonoBehaviour
{
    public static MainPage startPage = MainPage.PK;
    public static MainPage shown = MainPage.PK;

    /// <summary>
    /// 点了匹配：检查玩家是否在房间中，不在时（WebManager）打开匹配界面
    /// </summary>
    [HideInInspector]
    public bool btnMatchClick;

    void Start()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame && !CommonFunc.IsGuanfang())
        {
            HidePanel(MainPage.PK);
            // If startPage stayed PK, ExchangePanel would switch the page just hidden back on, so
            // the start moves to Encyclopedia.
            if (startPage == MainPage.PK)
            {
                startPage = MainPage.Encyclopedia;
            }
        }
        ExchangePanel(startPage);
    }

    /// <summary>
    /// 显示 page，隐藏其他页面
    /// </summary>
    public void ExchangePanel(MainPage page)
    {
        Transform upPanel = transform.Find("UpPanel");
        string name = page.ToString();
        // Each MainPage value needs a child of UpPanel with exactly that name, or Find returns
        // null and this line throws.
        upPanel.Find(name).gameObject.SetActive(true);
        foreach (Transform trans in upPanel)
        {
            if (trans.name != name)
            {
                trans.gameObject.SetActive(false);
            }
        }
        // shown tells OnClick_Page and OnClick_Match which page to pass to CheckLogin.
        shown = page;
    }

    public void HidePanel(MainPage page)
    {
        Transform trans = transform.Find("UpPanel/" + page.ToString());
        trans.gameObject.SetActive(false);
    }

    /// <summary>
    /// 底部按钮：切换页面（参数为 MainPage 的名字）
    /// </summary>
    public void OnClick_Page(string pageName)
    {
        AudioManager.Instance().PlayBtnClick();
        // Enum.Parse is case-sensitive here and throws on a name that is not a MainPage member.
        MainPage page = (MainPage)System.Enum.Parse(typeof(MainPage), pageName);
        if (page != MainPage.Encyclopedia && page != MainPage.Info && !UIRootManager.CheckLogin(transform.Find("UpPanel/" + shown.ToString()).gameObject))
        {
            return;
        }
        ExchangePanel(page);
    }

    public void OnClick_Match()
    {
        if (!UIRootManager.CheckLogin(transform.Find("UpPanel/" + shown.ToString()).gameObject))
        {
            return;
        }
        // The flag is raised before the request is sent, so it is already set when the answer
        // arrives.
        btnMatchClick = true;
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    public void ShowMatchDlg()
    {
        Transform match = UIRootManager.Instance.transReUseUI.Find("Match");
        match.gameObject.SetActive(true);
        // SetAsLastSibling draws Match above the other ReUseUI dialogs.
        match.SetAsLastSibling();
    }
}
