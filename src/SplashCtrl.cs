/*
 * Runs once at start-up: on Android and iOS it initialises push, then it asks for the system
 * config and the game URL list. The config reply decides the next step: a saved account, password
 * and numeric login type lead to an automatic login, and anything else leads to the Login scene. A
 * failed config request is sent again from the message's callback. A successful automatic login
 * connects the loudspeaker client, whose callback handles a pending invite link or, if there is
 * none, a pending push; both static handlers clear the pending value before acting, so each runs
 * once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.moblink.unity3d;

/// <summary>
/// 启动画面（Splash 场景的 /Canvas/Image）：取系统配置和网页游戏地址列表，有保存的账号时自动登录，然后进入登录场景。
/// 另处理从邀请链接（MobLink）和推送进入的数据。
/// </summary>
public class SplashCtrl : MonoBehaviour
{
    /// <summary>
    /// 小米推送已注册（手机上），登录后才绑定账号
    /// </summary>
    public static bool isRegistMiPush = false;

    /// <summary>
    /// 从邀请链接安装时的渠道，随登录和配置请求发送
    /// </summary>
    public static string mobchannel_new = null;

    void Start()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            XLMiPush.initMiPush("YOUR_MIPUSH_APP_ID", "YOUR_MIPUSH_APP_KEY");
            isRegistMiPush = true;
        }
        WebSendMessage.Instance().SendGetSysConfigService();
        WebSendMessage.Instance().SendGetGameUrlListService();
    }

    /// <summary>
    /// 系统配置已取得：有保存的账号就自动登录，否则进入登录场景
    /// </summary>
    public void GetCurrentSystemConfigSuccess()
    {
        string account = PlayerPrefs.GetString("account", "");
        string password = PlayerPrefs.GetString("password", "");
        string logintype = PlayerPrefs.GetString("logintype", "");
        int type;
        // All three saved values are needed; a logintype that doesn't parse as a number goes to
        // the Login scene instead of logging in.
        if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password) && int.TryParse(logintype, out type))
        {
            WebManager.Instance().IsAutoLogin = true;
            WebManager.Instance().loginType = logintype;
            WebSendMessage.Instance().SendLoginService(account, password, type, 0);
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }

    /// <summary>
    /// 取配置失败：提示后重试
    /// </summary>
    public void GetCurrentSystemConfigFailure()
    {
        // The retry runs in the message's callback, so each failure shows the message once and
        // sends one new request.
        CommonFunc.ShowMessage("网络异常，正在重新连接", 1, () =>
        {
            WebSendMessage.Instance().SendGetSysConfigService();
        });
    }

    /// <summary>
    /// 自动登录成功：与账号登录后相同，连接喇叭服务器、初始化社群和语音，再进入场景
    /// </summary>
    public void AutoLoginSuccess()
    {
        WebManager.Instance().IsAutoLoginSuccess = true;
        NetManager netManager = NetManager.Instance();
        netManager.XMPPLoudspeakerClientConnect(netManager.systemConfigData.trumpetServer, netManager.systemConfigData.trumpetPort, (client) =>
        {
            NetManager.Instance().LoudspeakerConnectCallback(client);
            // An invite link comes first; a pending push is only handled when no invite is
            // waiting, and otherwise it stays stored.
            if (NetManager.Instance().userData.mobLinkScene != null)
            {
                ReceiveMobLinkInvite(NetManager.Instance().userData.mobLinkScene);
            }
            else if (NetManager.Instance().userData.pushData != null)
            {
                HandlePushData(NetManager.Instance().userData.pushData);
            }
        });
        LoginDlg.InitGangSDK();
        GVoiceController.Instance().Setup();
        // With isOpenGame off, the player goes straight to the Hall with game id 3 set as both the
        // launch id and the current game.
        if (netManager.systemConfigData.isOpenGame)
        {
            SceneManager.LoadScene("Login");
        }
        else
        {
            netManager.userData.DescribeData.gameLaunchId = 3;
            netManager.userData.gameid = 3;
            SceneManager.LoadScene("Hall");
        }
    }

    /// <summary>
    /// 自动登录失败：进入登录场景，由玩家登录
    /// </summary>
    public void AutoLoginFailure()
    {
        SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// 邀请链接：参数中有游戏、房间和密码时进入该房间
    /// </summary>
    public static void ReceiveMobLinkInvite(MobLinkScene scene)
    {
        // Cleared before any check, so an invite that fails to parse is dropped and not tried
        // again on the next login.
        NetManager.Instance().userData.mobLinkScene = null;
        if (scene == null || scene.customParams == null)
        {
            return;
        }
        Hashtable p = scene.customParams;
        int gameid, roomid;
        // Both ids must be present and numeric; a Hashtable gives null for a missing key, so the
        // null checks come before ToString.
        if (p["gameid"] == null || p["roomid"] == null
            || !int.TryParse(p["gameid"].ToString(), out gameid) || !int.TryParse(p["roomid"].ToString(), out roomid))
        {
            return;
        }
        string password = p["password"] != null ? p["password"].ToString() : "";
        // A game type this build does not know stops here with an update prompt.
        if (!CommonFunc.CompareGameType(gameid))
        {
            CommonFunc.ShowMessage("当前版本不支持,请更新");
            return;
        }
        // The room is joined only from the unlock check's callback.
        WebSendMessage.Instance().SendCheckGameUnlocked(gameid, () =>
        {
            NetManager.Instance().JumpIntoRoomForNormalMode(gameid, roomid, password);
        });
    }

    /// <summary>
    /// 推送：房间邀请弹出邀请框，战报询问是否观看，其他带链接的询问是否打开
    /// </summary>
    public static void HandlePushData(PushData data)
    {
        NetManager.Instance().userData.pushData = null;
        if (data == null)
        {
            return;
        }
        switch (data.pushtype)
        {
            case "roomInvite":
                {
                    int gameid, roomid, inviteid;
                    // Without a UIRootManager instance, or with a game or room id that doesn't
                    // parse, the invite is dropped; an inviteid that doesn't parse is passed as 0.
                    if (UIRootManager.Instance != null && int.TryParse(data.gameid, out gameid) && int.TryParse(data.roomid, out roomid))
                    {
                        int.TryParse(data.inviteid, out inviteid);
                        UIRootManager.Instance.CreatReceiveInviteDlg(data.fromnick, data.password, gameid, roomid, inviteid);
                    }
                    break;
                }
            case "report":
                ConfirmDlg.CreatePushReportConfirmDlg(data);
                break;
            default:
                ConfirmDlg.CreatePushConfirmDlg(data);
                break;
        }
    }
}
