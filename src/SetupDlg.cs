/*
 * Drives the settings screen: push toggle, phone and invitation binding, password change, cache
 * clearing, logout and a multi-step account deletion. Deletion walks through child panels of this
 * object: DestroyConfirm, then a server pre-check whose reply picks DestroyConfirmPhone or
 * DestroyConfirmWeQQ, then either a six-character code or a QQ/WeChat re-authorisation whose id
 * must match the server's username, then DestroyConfirmFinal, the delete request and
 * DestroyAccountSuccess, whose OK runs QuitGame. The currentDestroy fields carry state between
 * these steps. CreatSetupDlg hides the calling screen and OnClick_Return shows it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

public class SetupDlg : MonoBehaviour
{
    /// <summary>
    /// Looked up by name in Start; the QQ and WeChat deletion check calls through it, so that
    /// object must exist in the scene.
    /// </summary>
    private GlobalListener globalListener;
    public GameObject pushBtn;
    public GameObject prefabBindMoblie;
    public GameObject prefabChangePassword;
    public GameObject prefabClearCache;
    public GameObject prefabBindInvitor;
    /// <summary>
    /// Screen hidden by CreatSetupDlg; OnClick_Return reactivates it when it is set.
    /// </summary>
    private Transform transCall;

    // 下面为临时变量，只供注销账号流程使用
    private int currentDestroyLogintype;
    /// <summary>
    /// Only assigned when the pre-destroy reply contains a phonenum key; otherwise it keeps any
    /// earlier value or stays null.
    /// </summary>
    private string currentDestroyPhonenum;
    private string currentDestroyCode;
    private string currentDestroyUsername;
    private GameObject destroyBtn;
    [SerializeField]
    private InputField destroyPhonenum;
    [SerializeField]
    private InputField destroyCode;

    //===============================================================================================
    // Use this for initialization
    void Start()
    {
        globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();

        ToggleButtonController bgMusicToggle = pushBtn.GetComponent<ToggleButtonController>();
        // Attaches the image swap only when no handler is set, so it is never subscribed twice.
        if (bgMusicToggle._toggleButtonClickCallBack == null)
        {
            bgMusicToggle._toggleButtonClickCallBack += bgMusicToggle.ChangeButtonImage;
        }

        // A stored 0 means push was turned off, so the toggle is flipped to match; a missing key
        // or 1 leaves the toggle as it is.
        if (PlayerPrefs.HasKey("push"))
        {
            if (PlayerPrefs.GetInt("push") == 0)
            {
                if (bgMusicToggle.isOn)
                {
                    bgMusicToggle.ToggleButtonClick();
                }
            }
        }

        FitiPhoneX();
    }

    private void FitiPhoneX()
    {
        if (CommonFunc.IsiPhoneX())
        {
            // On iPhone X the bar becomes 158 units tall and the top edge of Setting moves down by
            // the same amount so the content starts below the bar.
            transform.Find("NavigationBar").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158f);
            Transform trans = transform.Find("Setting");
            trans.GetComponent<RectTransform>().offsetMax = new Vector2(trans.GetComponent<RectTransform>().offsetMax.x, -158f);
        }
    }

    //===============================================================================================
    public void OnClick_Return()
    {
        if (transCall != null)
        {
            transCall.gameObject.SetActive(true);
        }

        Destroy(gameObject);
    }

    //===============================================================================================
    public void OnClick_Push()
    {
        // Stores the new state: turning push off from on writes 0, which Start reads back to set
        // the toggle off on the next open.
        bool bAudio = NetManager.Instance().userData.pushSetting;
        NetManager.Instance().userData.pushSetting = !bAudio;
        PlayerPrefs.SetInt("push", bAudio ? 0 : 1);
    }

    //===============================================================================================
    public void OnClick_BindMoblie()
    {
        if (!string.IsNullOrEmpty(NetManager.Instance().userData.phonenum))
        {
            // The pattern keeps the first three and last four of eleven digits, e.g. 12345678901
            // is shown as 123****8901. A bound phone stops the bind dialog from opening.
            CommonFunc.ShowMessage("已绑定手机：" + Regex.Replace(NetManager.Instance().userData.phonenum, @"(\d{3})\d{4}(\d{4})", "$1****$2"), 2);
            return;
        }

        if (prefabBindMoblie)
        {
            CreatDlg(prefabBindMoblie);
        }
    }

    /// <summary>
    /// 被邀请码绑定
    /// </summary>
    public void OnClick_BindInvitor()
    {
        WebSendMessage.Instance().SendqueryInvitationCodeService();
    }
    
    public void QueryInvitationCodeCallback(LitJson.JsonData jsData)
    {
        // A null or empty code means nothing is bound yet, so the bind dialog opens; otherwise the
        // existing code is shown in a message.
        string invitationcode =(string)jsData["invitationcode"];
        if (string.IsNullOrEmpty(invitationcode))
        {
            CreatDlg(prefabBindInvitor);
        }
        else
        {
            CommonFunc.ShowMessage(string.Format("您的账号已经绑定邀请码：{0}",invitationcode));
        }
    }

    public void OnClick_ChangePassword()
    {
        if (prefabChangePassword)
        {
            CreatDlg(prefabChangePassword);
        }
    }

    ///===============================================================================================
    public void OnClick_ClearCache()
    {
        // Caching.ClearCache empties Unity's downloaded asset bundle cache.
        Caching.ClearCache();
        CommonFunc.ShowMessage("缓存已清理", 1f, null);
    }

    //===============================================================================================
    public void OnClick_QuitTip()
    {
        // QuitGame only runs if the user confirms the prompt.
        UIRootManager.Instance.CreatConfirmDlg("确定要退出账号么？", this.QuitGame);
    }

    //===============================================================================================
    public void OnClick_DestroyAccount()
    {
        AudioManager.Instance().PlayBtnClick(); 
        // First step of deletion; nothing is sent until the user confirms on this panel.
        gameObject.transform.Find("DestroyConfirm").gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击注销-取消
    /// </summary>
    public void OnClick_DestroyAccountCancel()
    {
        AudioManager.Instance().PlayBtnClick(); 
        gameObject.transform.Find("DestroyConfirm").gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击注销-确定
    /// </summary>
    public void OnClick_DestroyAccountOK()
    {
        AudioManager.Instance().PlayBtnClick(); 
        gameObject.transform.Find("DestroyConfirm").gameObject.SetActive(false);
        Debug.Log("OnClick_DestroyAccountOK");
        // The reply goes to PreDestroyCallback, which chooses the next panel from the account's
        // login type.
        WebSendMessage.Instance().SendPreDestroyService(PreDestroyCallback);
    }

    public void PreDestroyCallback(LitJson.JsonData jsonData)
    {
        Debug.Log("jsonData:" + jsonData.ToJson());
        // logintype and username are read unconditionally; username is kept to compare against the
        // id returned by QQ or WeChat later.
        int logintype = (int)jsonData["logintype"];
        string username = (string)jsonData["username"];
            
        // phonenum is optional in the reply and is read only when the key is present.
        if (((IDictionary)jsonData).Contains("phonenum"))
        {
            string phonenum = (string)jsonData["phonenum"];
            currentDestroyPhonenum = phonenum;
            
        }

        currentDestroyLogintype = logintype;
        currentDestroyUsername = username;
        
        // Type 1 needs a phone number for the code step; without one it falls to the fail panel.
        // Types 2, 3 and 5 share the QQ/WeChat panel, though that panel's OK accepts only 2 and 3.
        if (logintype == 1 && currentDestroyPhonenum!=null)
        {
            gameObject.transform.Find("DestroyConfirmPhone").gameObject.SetActive(true);
        }
        else if (logintype == 2)
        {
             gameObject.transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(true);
        }
        else if (logintype == 3)
        {
            gameObject.transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(true);
        }
        else if (logintype == 5)
        {
            gameObject.transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(true);
        }
        else
        {
        
            gameObject.transform.Find("DestroyAccountFail").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 点击注销-取消-微信QQ
    /// </summary>
    public void OnClick_DestroyAccountCancelWeQQ()
    {
        AudioManager.Instance().PlayBtnClick();
        gameObject.transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击注销-确定-微信QQ
    /// </summary>
    public void OnClick_DestroyAccountOKWeQQ()
    {
        AudioManager.Instance().PlayBtnClick(); 
        gameObject.transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(false);
        Debug.Log("OnClick_DestroyAccountOKWeQQ");
        
        // 2 re-authorises with QQ and 3 with WeChat; OnGetUserInfoResultHandler then compares the
        // returned id with currentDestroyUsername. Any other type, including 5, shows the fail
        // panel.
        if (currentDestroyLogintype == 2)
        {
            globalListener.ShareSDK_AuthorizeLogin(PlatformType.QQ,OnGetUserInfoResultHandler);
        }
        else if (currentDestroyLogintype == 3)
        {
            globalListener.ShareSDK_AuthorizeLogin(PlatformType.WeChat,OnGetUserInfoResultHandler);
        }
        else
        {
            gameObject.transform.Find("DestroyAccountFail").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 点击注销-取消-手机
    /// </summary>
    public void OnClick_DestroyAccountCancelPhone()
    {
        AudioManager.Instance().PlayBtnClick(); 
        gameObject.transform.Find("DestroyConfirmPhone").gameObject.SetActive(false);
    }
    
    /// <summary>
    /// 点击注销-确定-手机
    /// </summary>
    public void OnClick_DestroyAccountOKPhone()
    {
        AudioManager.Instance().PlayBtnClick(); 
         // Only the length is checked here: the code must be exactly six characters. The server
         // sees it later through SendDestroyService.
         if (destroyCode.text.Length != 6)
         {
             CommonFunc.ShowMessage("请输入验证码");
             return;
         }
         currentDestroyCode = destroyCode.text;
        
         // This local named gameObject shadows the component property and holds this object's
         // Transform.
         Transform gameObject = this.gameObject.transform;
         gameObject.Find("DestroyConfirmPhone").gameObject.SetActive(false);
         gameObject.Find("DestroyConfirmFinal").gameObject.SetActive(true);

        Debug.Log("OnClick_DestroyAccountOKPhone");
    }
    
    /// <summary>
    /// The success panel is shown whatever the reply contains; its OK button then logs the user
    /// out.
    /// </summary>
    public void DestroyCallback(LitJson.JsonData jsonData)
    {
        gameObject.transform.Find("DestroyAccountSuccess").gameObject.SetActive(true);
    }
    
    /// <summary>
    /// 点击手机获取验证码
    /// </summary>
    public void OnClick_DestroyGetCode()
    {
        AudioManager.Instance().PlayBtnClick();
        //获取验证码
        if (!currentDestroyPhonenum.Equals(destroyPhonenum.text))
        {
            CommonFunc.ShowMessage("手机号码不正确");
            return;
        }
        WebSendMessage.Instance().SendDestroyCodeService(destroyPhonenum.text, DestroyCodeCallback);
        Debug.Log("OnClick_DestroyGetCode");
    }
    
    
    
    public void DestroyCodeCallback(LitJson.JsonData jsonData)
    {
        // Only confirms the request was answered; the code itself is entered separately and
        // checked in OnClick_DestroyAccountOKPhone.
        CommonFunc.ShowMessage("验证码已发送");

    }
//=========================================================================
    /// <summary>
    /// 点击注销最后确定--取消
    /// </summary>
    public void OnClick_DestroyConfirmFinalCancel()
    {
        AudioManager.Instance().PlayBtnClick(); 
        gameObject.transform.Find("DestroyConfirmFinal").gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击注销最后确定--确定
    /// </summary>
    public void OnClick_DestroyConfirmFinalOK()
    {
        AudioManager.Instance().PlayBtnClick(); 
        gameObject.transform.Find("DestroyConfirmFinal").gameObject.SetActive(false);
        // Sends the login type and stored code. On the QQ and WeChat paths no code is entered, so
        // currentDestroyCode is null unless a phone code was stored earlier.
        WebSendMessage.Instance().SendDestroyService(currentDestroyLogintype,currentDestroyCode, DestroyCallback);
    }

    /// <summary>
    /// 点击失败提示
    /// </summary>
    public void OnClick_DestroyAccountFailOK()
    {
        AudioManager.Instance().PlayBtnClick(); 
        gameObject.transform.Find("DestroyAccountFail").gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击成功完成-确定
    /// </summary>
    public void OnClick_DestroyAccountSuccessOK()
    {
        AudioManager.Instance().PlayBtnClick(); 
        gameObject.transform.Find("DestroyAccountSuccess").gameObject.SetActive(false);
        // Deletion succeeded, so the same logout path as the quit button runs.
        QuitGame();
    }

    /// <summary>
    /// 取消账户回调
    /// </summary>
    private void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            // username stays null on failure, cancel, an empty result or a missing key, and a null
            // username always leads to the fail panel below.
            string username = null;
            if (state == ResponseState.Success)
            {
                if (result != null && result.Count > 0)
                {
                    if (type == PlatformType.WeChat)
                    {
                        // For WeChat the account id is the unionid in the returned user info.
                        if (result["unionid"] != null)
                        {
                            username = (string)result["unionid"];
                        }
                    }
                    else if (type == PlatformType.QQ)
                    {
                        // For QQ the id comes from the stored auth info, under userID on iOS and
                        // uid on Android; other client types leave username null.
                        var auth = globalListener.sharesdk.GetAuthInfo(PlatformType.QQ);
                        switch (NetDefine.GetClientType())
                        {
                            case NetDefine.ClientType.IOS:
                                if (auth["userID"] != null)
                                {
                                    username = (string)auth["userID"];
                                }
                                break;
                            case NetDefine.ClientType.ANDROID:
                                if (auth["uid"] != null)
                                {
                                    username = (string)auth["uid"];
                                }
                                break;
                        }
                    }
                    else
                    {
                        print("PlatformType unknown" );
                        // Returns without opening either result panel, so no deletion panel stays
                        // open.
                        return;

                    }


                }
                else
                {
                    print("authorize success !" + "Platform :" + type);
                }
            }
            else if (state == ResponseState.Fail)
            {
                switch (NetDefine.GetClientType())
                {
                    case NetDefine.ClientType.ANDROID:
                        print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
                        break;
                    case NetDefine.ClientType.IOS:
                        print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
                        break;
                }
            }
            else if (state == ResponseState.Cancel)
            {
                print("cancel !");
            }

            // Only an id equal to the pre-destroy username proves it is the same account, and that
            // opens the final confirmation.
            if (username != null && username.Equals(currentDestroyUsername))
            {//验证通过
                gameObject.transform.Find("DestroyConfirmFinal").gameObject.SetActive(true);
            }
            else
            {
                gameObject.transform.Find("DestroyAccountFail").gameObject.SetActive(true);
            }
        }

    //===============================================================================================
    public void QuitGame()
    {
        NetManager.Instance().systemConfigData.isOpenGame = false;
        // Official builds land on the PK page; others land on Encyclopedia and hide PK.
        if (CommonFunc.IsGuanfang())
        {
            MainPanelDlg mainPanel = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
            MainPanelDlg.startPage = MainPage.PK;
            MainPanelDlg.shown = MainPage.PK;
            mainPanel.ExchangePanel(MainPage.PK);
        }
        else
        {
            MainPanelDlg mainPanel = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
            MainPanelDlg.startPage = MainPage.Encyclopedia;
            MainPanelDlg.shown = MainPage.Encyclopedia;
            mainPanel.ExchangePanel(MainPage.Encyclopedia);
            mainPanel.HidePanel(MainPage.PK);
        }
        CommonFunc.DeleteAccountInfo();
        NetManager.Instance().ResetAllClient();
        // -1 means no logged-in user. The id is read here, before ResetData runs below.
        if (NetManager.Instance().userData.userid != -1)
        {
            XLMiPush.unsetAccount(NetManager.Instance().userData.userid.ToString()); //退出登录
        }
        if (GameObject.Find("GlobalListener") != null)
        {
            ShareSDK sharesdk = GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk;
            sharesdk.CancelAuthorize(PlatformType.WeChat); //断开微信
            sharesdk.CancelAuthorize(PlatformType.QQ); //断开QQ
        }

        NetManager.Instance().userData.ResetData(); //清空玩家数据
        FriendData.Instance().ResetFriendData(); //清空好友数据
        // Keeps only the first entry. Example: 4 records gives c = 3, and RemoveRange(1, 3) leaves
        // index 0. roomInfoList drops the same range, so it must hold at least as many entries.
        if (NetManager.Instance().netLoudspeaker.louderRecords.Count > 1)
        {//清空凼边的游戏分类
            int c =  NetManager.Instance().netLoudspeaker.louderRecords.Count -1;
            NetManager.Instance().netLoudspeaker.louderRecords.RemoveRange(1, c);
            NetManager.Instance().netLoudspeaker.roomInfoList.RemoveRange(1, c);//删除房间与分类缓存
        }
       
        // Destroy takes effect at frame end, so the reloads below still run.
        Destroy(gameObject); //关闭自己
        if (UIRootManager.Instance != null)
        {
            Transform encyclopedia = UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia");
            if (encyclopedia != null)
            {
                encyclopedia.GetComponent<EncyclopediaDlg>().DelayReloadData();
            }
            Transform pkRoom = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
            if (pkRoom != null)
            {
                pkRoom.GetComponent<PKGameDlg>().RefreshPlayerInfo();    
            }
        }
    }

    //===============================================================================================
    public static void CreatDlg(GameObject prefab)
    {
        GameObject nf = GameObject.Instantiate(prefab);
        nf.name = prefab.name;
        // Passing false keeps the prefab's local position, rotation and scale under the popup
        // root.
        nf.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
    }

    //===============================================================================================
    public static void CreatSetupDlg(Transform transCall, Transform transParent, GameObject prefab)
    {
        GameObject nf = GameObject.Instantiate(prefab);
        nf.name = "SetupDlg";
        SetupDlg dlg = nf.GetComponent<SetupDlg>();
        dlg.transCall = transCall;
        nf.transform.SetParent(transParent, false);
        // The hidden caller is shown again by OnClick_Return.
        transCall.gameObject.SetActive(false);
    }

}
