/*
 * Runs the login dialog, both for account/password login and for QQ or WeChat login through
 * ShareSDK. Both paths end in WebSendMessage.SendLoginService. Before sending, they record the
 * account, password and login type in fields. SetupModules then calls LoginXMPP, which saves those
 * fields to PlayerPrefs, connects the loudspeaker XMPP client and loads the next scene.
 * PopSetNicknameWindow passes the same fields, plus any third-party nickname and sex, to a
 * nickname dialog. OnDisable clears the input boxes and most of that state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

public class LoginTemp : MonoBehaviour
{
	/// <summary>
	/// Looked up by object name in Start, so OnClick_QQLogin and OnClick_WechatLogin need Start to
	/// have run first.
	/// </summary>
	private GlobalListener globalListener;
	/// <summary>
	/// Filled only by OnGetUserInfoResultHandler. Read by PopSetNicknameWindow to prefill the
	/// nickname.
	/// </summary>
	private string thirdLogin_nickname;
	private int thirdSex;
	private string thirdLogin_userid;
	/// <summary>
	/// The last login attempt, kept for LoginXMPP and PopSetNicknameWindow. OnClick_Login(int, ...)
	/// or the third-party handler sets it, and OnDisable resets it to null.
	/// </summary>
	private string userAccount;
	private string userPassword;
	private string userLogintype;
	public Transform transCall;

	void Start()
	{
		
		// Throws if no object named GlobalListener with that component exists in the scene.
		globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
		ShareSDK sharesdk = globalListener.sharesdk;

		// The check runs only in iOS and Android players, so both third-party buttons stay visible
		// in the editor and on desktop.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			//判断是否安装QQ
			if (!sharesdk.IsClientValid(PlatformType.QQ))
			{
				transform.Find("LoginPanel/ButtonQQLogin").gameObject.SetActive(false);
			}

			//判断是否安装微信
			if (!sharesdk.IsClientValid(PlatformType.WeChat))
			{
				transform.Find("LoginPanel/ButtonWeChatLogin").gameObject.SetActive(false);
			}
		}
	}
	//普通登录
	public void OnClick_Login()
	{
		// These child paths must match the ones cleared in OnDisable.
		string account = transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>().text;
		string password = transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>().text;

		// Only empty input is rejected; a value of spaces passes through.
		if (account.Length == 0) {
			CommonFunc.ShowMessage("用户名不可为空", 0f, null);
			return;
		}
		if (password.Length == 0) {
			CommonFunc.ShowMessage("密码不可为空", 0f, null);
			return;
		}
		// Login type 1 marks plain account login, and sex is sent as 0.
		OnClick_Login(1,account, password, 0);
	}

	//登录公用
	public void OnClick_Login(int logintype,string account,string password,int sex)
	{
		// Stored as text, so type 1 becomes "1", the same string kept in userLogintype.
		WebManager.Instance().loginType = logintype.ToString();

		userAccount = account;
		userPassword = password;
		userLogintype = logintype.ToString();

		// The server reply is not handled here.
		WebSendMessage.Instance().SendLoginService(userAccount,userPassword,logintype,sex);
	}

	//QQ登录
	public void OnClick_QQLogin()
	{
		globalListener.ShareSDK_Login(PlatformType.QQ,OnGetUserInfoResultHandler);
	}

	//微信登陆
	public void OnClick_WechatLogin()
	{
		globalListener.ShareSDK_Login(PlatformType.WeChat,OnGetUserInfoResultHandler);
	}

	//苹果登录
	public void OnClick_AppleLogin()
	{
	}

	//注册
	public void OnClick_Register()
	{
		UIRootManager.Instance.CreatRegist(transform);
	}

	//忘记密码
	public void OnClick_ForgetPassword()
	{
		UIRootManager.Instance.CreatFindPwd();
	}

	/// <summary>
	/// Disabling the dialog wipes typed credentials, so reopening shows empty fields.
	/// thirdLogin_nickname and thirdSex are not reset here.
	/// </summary>
	void OnDisable()
	{
		InputField objtext1 = gameObject.transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>();
		InputField objtext2 = gameObject.transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>();

		//清空账号登录窗口的账号密码信息
		objtext1.text="";
		objtext2.text="";
		userAccount = null;
		userPassword = null;
		userLogintype = null;
		thirdLogin_userid = null;
	}

	/// <summary>
	/// LoginXMPP goes first, and it loads a new scene before the voice setup and the newbie reward
	/// run.
	/// </summary>
	public void SetupModules() {
		LoginXMPP();
		GVoiceController.Instance ().Setup ();
		if (NetManager.Instance ().userData.bNewbieForGift) {
			// LoginXMPP has just loaded the next scene, which destroys this dialog: the delay runs on
			// the object that lives across scenes.
			WebSendMessage.Instance ().StartCoroutine (ShowNewbieReward ());
		}
	}
	private IEnumerator ShowNewbieReward() {
		// A half-second wait before the reward window opens.
		yield return new WaitForSeconds (0.5f);
		CommonFunc.ShowNewbieReward ();
	}
	public void LoginXMPP()
	{
        // PlayerPrefs is written only when all three values are non-empty. After OnDisable has
        // nulled them, the earlier saved values stay unchanged.
        if (!string.IsNullOrEmpty(userAccount) && !string.IsNullOrEmpty(userPassword) && !string.IsNullOrEmpty(userLogintype))
        {
            PlayerPrefs.SetString("account", userAccount);
            PlayerPrefs.SetString("password", userPassword);
            PlayerPrefs.SetString("logintype", userLogintype);
        }

        Connect ();

        LoginDlg.InitGangSDK();
		// With the game switch off, the user data is preset to game 3 and its icon before Hall
		// loads, instead of the Login scene.
		if (NetManager.Instance().systemConfigData.isOpenGame) {
			SceneManager.LoadScene("Login");
		} else {
			NetManager.Instance().userData.DescribeData.gameLaunchId = 3;
			NetManager.Instance().userData.DescribeData.gameIcon = "http://cdn.example/wao/gameinfo/1531366061998.png";
			NetManager.Instance().userData.gameid = 3;
			NetManager.Instance().userData.gameIcon = NetManager.Instance().userData.DescribeData.gameIcon;
			SceneManager.LoadScene("Hall");
		}
    }

	public void LoginXMPPFailed()
	{
		CommonFunc.CloseLoadingDlg();
	}

	/// <summary>
	/// Server and port come from systemConfigData. connectCallback receives the client once the
	/// connection is made.
	/// </summary>
	private void Connect()
	{
			CommonFunc.CloseLoadingDlg();
			NetManager.Instance().XMPPLoudspeakerClientConnect(NetManager.Instance().systemConfigData.trumpetServer, NetManager.Instance().systemConfigData.trumpetPort, connectCallback);
    }

	void HandleThirdPartyData() {
		//在xmpp消息服务器连接成功后，处理小程序跳转过来的数据
		if (NetManager.Instance ().userData.mobLinkScene != null) {
			if (SceneManager.GetActiveScene ().name != "Splash") {
				SplashCtrl.ReceiveMobLinkInvite (NetManager.Instance ().userData.mobLinkScene);
			}
		} else if (NetManager.Instance ().userData.pushData != null) {
			if (SceneManager.GetActiveScene ().name != "Splash") {
				SplashCtrl.HandlePushData (NetManager.Instance ().userData.pushData);
			}
		} 
	}
	//连接
	private void connectCallback(XMPP.XMPPClient client)
	{
		// The client is handed to NetManager before the third-party data is processed.
		CommonFunc.CloseLoadingDlg();

		NetManager.Instance().LoudspeakerConnectCallback(client);

		HandleThirdPartyData ();
	}

	/// <summary>
	/// Raises the get user info result handler event.
	/// 第三方授权返回信息
	/// </summary>
	/// <param name="reqID">Request I.</param>
	/// <param name="state">State.</param>
	/// <param name="type">Type.</param>
	/// <param name="result">Result.</param>
	void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		if (state == ResponseState.Success)
		{
            if (result != null && result.Count > 0)
            {
                if (type == PlatformType.WeChat)
                {
                    // WeChat uses unionid as the user id. A missing sex converts to 0, and any
                    // value other than 1 or 2 also becomes 0.
                    if (result["unionid"] != null)
                    {
                        thirdLogin_userid = (string)result["unionid"];
                        string nickname = (string)result["nickname"];
                        if (nickname != null)
                        {
                            thirdLogin_nickname = nickname;
                        }
                        int sex = Convert.ToInt32(result["sex"]);
                        if (sex == 1)
                        {
                            thirdSex = 1;
                        }
                        else if (sex == 2)
                        {
                            thirdSex = 2;
                        }
                        else
                        {
                            thirdSex = 0;
                        }
                    }
                }
                else if (type == PlatformType.QQ)
                {
                    // The auth info supplies the user id on both QQ client types, and the display
                    // name on type 2.
                    Hashtable AuthInfo = globalListener.sharesdk.GetAuthInfo(PlatformType.QQ);

                    string gender = (string)result["gender"];
                    // Male maps to 1, female to 2, and anything else, including a missing gender,
                    // to 0.
                    if (gender == "男")
                    {
                        thirdSex = 1;
                    }
                    else if (gender == "女")
                    {
                        thirdSex = 2;
                    }
                    else
                    {
                        thirdSex = 0;
                    }

                    // Client type 1 takes the nickname from result and the id from
                    // AuthInfo["uid"]. Type 2 takes both from AuthInfo. Any other type sets
                    // neither field.
                    int clientType = NetDefine.GetClientType();
                    if (clientType == 1)
                    {
                        string nickname = (string)result["nickname"];
                        if (nickname != null)
                        {
                            thirdLogin_nickname = nickname;
                        }
                        
                        if (AuthInfo["uid"] != null)
                        {
                            thirdLogin_userid = (string)AuthInfo["uid"];
                        }
                    }
                    else if (clientType == 2)
                    {
                        if (AuthInfo["userID"] != null)
                        {
                            thirdLogin_userid = (string)AuthInfo["userID"];
                        }

                        string userName = (string)AuthInfo["userName"];
                        if (userName != null)
                        {
                            thirdLogin_nickname = userName;
                        }
                    }
                }
                else
                {
                    print("PlatformType unknown");
                    return;
                }

                if (thirdLogin_userid != null)//发送第三方账号登录
                {
                    // Only QQ (2) or WeChat (3) reach here, because the other platforms return
                    // early, so 0 is never sent.
                    int logintype = 0;
                    if (type == PlatformType.QQ)
                    {
                        logintype = 2;
                    }
                    else if (type == PlatformType.WeChat)
                    {
                        logintype = 3;
                    }

                    // Stored so LoginXMPP and PopSetNicknameWindow see the third-party account.
                    // Only the login type goes to PlayerPrefs at this point.
                    userAccount = thirdLogin_userid;
                    userPassword = "123456";
                    userLogintype = logintype.ToString();
                    PlayerPrefs.SetString("logintype", logintype.ToString());
                    WebSendMessage.Instance().SendLoginService(thirdLogin_userid, "123456", logintype, thirdSex);
                }
            }
            else
            {
                // Success with an empty or null result only logs; no login is sent.
                print("authorize success !Platform :" + type);
            }
        }else if (state == ResponseState.Fail)
	    {
            // The failure fields differ by client type. Types other than 1 and 2 print nothing.
            int clientType = NetDefine.GetClientType();
            switch (clientType)
            {
                case 1:
                    print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
                    break;
                case 2:
                    print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
                    break;
            }
		}
		else if (state == ResponseState.Cancel) {

			print ("cancel !");
		}
	}

	/// <summary>
	/// Copies the stored login into the new dialog. The input is prefilled only when a third-party
	/// nickname is non-empty.
	/// </summary>
	public void PopSetNicknameWindow()
	{
		SetNicknameDlg dlg = UIRootManager.Instance.CreatSetNickname();
		dlg.userAccount = userAccount;
		dlg.userPwd = userPassword;
		dlg.thirdLoginName = thirdLogin_nickname;
		dlg.logintype = userLogintype;
		dlg.thirdSex = thirdSex;
		if(!string.IsNullOrEmpty(thirdLogin_nickname))
		{
			dlg.nicknameInputF.text = thirdLogin_nickname;
		}
	}
}
