/*
 * A login dialog built on LoginTemp that adds a return button, an autofill of the account and
 * password a registration just stored in the static fields, and the community SDK start-up after
 * login. ResetAccountAndPwd consumes those fields, and InitGangSDK reads the user from NetManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GangSDKUnity;

/// <summary>
/// 登录界面（UIRoot/ReUseUI/Login）。账号登录、三方登录、注册、找回密码和登录后的处理都与
/// LoginTemp 相同；这里加上返回、注册后填入账号密码和顽双社群的初始化。
/// </summary>
public class LoginDlg : LoginTemp
{
    /// <summary>
    /// 注册成功时 RegisterDlg 留下的账号和密码，由 ResetAccountAndPwd 填入输入框
    /// </summary>
    public static string registeredAccount;
    public static string registeredPassword;

    /// <summary>
    /// 关闭登录界面，回到打开它的界面（transCall）
    /// </summary>
    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        // With no transCall set, the button only hides this dialog.
        if (transCall != null)
        {
            transCall.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 注册成功后，把刚注册的账号密码填入输入框
    /// </summary>
    public void ResetAccountAndPwd()
    {
        if (string.IsNullOrEmpty(registeredAccount))
        {
            return;
        }
        transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>().text = registeredAccount;
        transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>().text = registeredPassword;
        // Clearing both fields makes the autofill happen once per registration; a later call finds
        // no account and returns early.
        registeredAccount = null;
        registeredPassword = null;
    }

    /// <summary>
    /// 登录后初始化顽双社群：回调、SDK 登录（仅手机上），并向社群服务登录以取得家族信息
    /// </summary>
    public static void InitGangSDK()
    {
        UserData userData = NetManager.Instance().userData;
        // A userid of zero or less means there is no logged-in user, so nothing is initialized.
        if (userData.userid <= 0)
        {
            return;
        }
        GlobalListener.InitGangCallBack();
        // The SDK init and login run only on Android and iPhone players; the community-service
        // login request below is sent on every platform.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GangSDK.init("YOUR_GANGSDK_GAME_KEY", "", false);
            GangSDK.login(userData.userid.ToString(), userData.nickname, userData.iconurl, 1, "", new Dictionary<string, object>(),
                GlobalListener.GangSDKLoginSuccessCallback, GlobalListener.GangSDKLoginFailureCallback);
        }
        WebSendMessage.Instance().SendGangsdkLoginRequest();
    }
}
