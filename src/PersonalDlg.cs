/*
 * Drives the personal-info panel. It shows the player's profile and game stats from NetManager's
 * user data, and it toggles the music, sound, mic and invitation settings kept in PlayerPrefs. It
 * also handles nickname and avatar changes and runs a multi-step account-deletion flow. Deletion
 * starts with a server pre-check whose response picks the verification path: phone login checks a
 * code sent to the phone, while QQ or WeChat login authorizes again and must return the same id as
 * the stored username. Both paths meet at a final confirmation, after which QuitGame wipes the
 * local session and loads the login scene. The currentDestroy fields carry state between these
 * steps, so PreDestroyCallback must fill them before any later step runs.
 */
using DG.Tweening;
using cn.sharesdk.unity3d;
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PersonalDlg :  ChangeAvatar
{
    /// <summary>
    /// Read by the QQ/WeChat reauthorization step and its result handler, so it must be non-null by
    /// the time the deletion flow reaches them.
    /// </summary>
    private GlobalListener globalListener;
    bool isQQEnable = false;
    bool isWechatEnable = false;

    /// <summary>
    /// Login type from the pre-destroy response, routed below as 1 phone, 2 QQ, 3 WeChat. It is
    /// also sent with the final deletion request.
    /// </summary>
    int currentDestroyLogintype = 0;
    /// <summary>
    /// Phone number from the pre-destroy response, only overwritten when the response has a
    /// phonenum key. The number the user types must equal it before a code is requested.
    /// </summary>
    string currentDestroyPhonenum = null;
    /// <summary>
    /// The six-character code typed on the phone path, sent with the final deletion request. It is
    /// never set on the QQ/WeChat path.
    /// </summary>
    string currentDestroyCode = null;
    /// <summary>
    /// Account username from the pre-destroy response, compared with the id returned by QQ or
    /// WeChat reauthorization.
    /// </summary>
    string currentDestroyUsername = null;
    
    [SerializeField]
    Text[] userData;
    [SerializeField]
    RectangleImage userHead;
    [SerializeField]
    Image userAvator;
    [SerializeField]
    GameObject musicBtn;
    [SerializeField]
    GameObject AudioBtn;
    [SerializeField]
    GameObject SetMicBtn;
    [SerializeField]
    GameObject SetInvitedBtn;
    [SerializeField]
    GameObject destroyBtn;
    [SerializeField]
    InputField destroyPhonenum;
    [SerializeField]
    InputField destroyCode;

    private void OnEnable()
    {
        // Asks the server for fresh user info every time the panel is shown.
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    //点击关闭
    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        // Switches the hall bottom bar back to the main page before this panel is hidden.
        canvasTransform.Find("HallBottom").GetComponent<HallBottomDlg>().OnClick_Main();
        canvasTransform.Find("Personal").gameObject.SetActive(false);
    }

    //点击称号
    public void OnClick_Title()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject.Find("Canvas").transform.Find("TitleOption").gameObject.SetActive(true);
    }

    //点击音乐开关
    public void OnClick_Music()
    {
        AudioManager.Instance().PlayBtnClick();
        // The stored value is the new state: turning music off writes 0 and turning it on writes
        // 1. Start reads this back to sync the button.
        bool isOn = NetManager.Instance().userData.musicSwitcher;
        NetManager.Instance().userData.musicSwitcher = !isOn;
        PlayerPrefs.SetInt("music", isOn ? 0 : 1);
    }

    //点击音效开关
    public void OnClick_Audio()
    {
        AudioManager.Instance().PlayBtnClick();
        bool isOn = NetManager.Instance().userData.audioSwitcher;
        NetManager.Instance().userData.audioSwitcher = !isOn;
        // Same 0/1 scheme as music, under the audio key that Start checks.
        PlayerPrefs.SetInt("audio", isOn ? 0 : 1);
    }
    
    //点击开麦推流开关
    public void OnClick_SetMic()
    {
        AudioManager.Instance().PlayBtnClick();
        string key = string.Format("{0}_closeMic", NetManager.Instance().userData.userid.ToString());
        // GetInt yields 0 for a missing key, so the first click stores 1. The key includes the
        // user id, so each account keeps its own setting.
        int value = PlayerPrefs.GetInt(key);
        PlayerPrefs.SetInt(key, value == 0 ? 1 : 0);
    }

    //点击是否拒绝邀请开关
    public void OnClick_SetInvited()
    {
        AudioManager.Instance().PlayBtnClick();
        string key = string.Format("{0}_invited", NetManager.Instance().userData.userid.ToString());
        // Same per-user 0/1 flip as the mic setting; a missing key counts as 0.
        int value = PlayerPrefs.GetInt(key);
        PlayerPrefs.SetInt(key, value == 0 ? 1 : 0);
    }

    //点击改名
    public void OnClick_ChangeName()
    {
        AudioManager.Instance().PlayBtnClick();
        transform.Find("Nickname").gameObject.SetActive(true);
    }

    //点击确认改名
    public void OnClick_ConfirmNickname()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform NicknameTransform = GameObject.Find("Canvas/Personal/Nickname").transform;
        string nickname = NicknameTransform.Find("ImageBG/InputField").GetComponent<InputField>().text;
        // Only sends the request. The local name is changed by ModifyNickName, which reads the
        // same input field.
        WebSendMessage.Instance().SendModifyNicknameService(nickname);
    }

    //点击取消改名
    public void OnClick_CloseNickname()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform NicknameTransform = GameObject.Find("Canvas/Personal/Nickname").transform;
        // Clearing the field here means ModifyNickName sees the new name only if it runs before
        // this.
        NicknameTransform.Find("ImageBG/InputField").GetComponent<InputField>().text = string.Empty;
        NicknameTransform.gameObject.SetActive(false);
    }

    //点击加金币按钮
    public void OnClick_AddGold()
    {
        AudioManager.Instance().PlayBtnClick();
        transform.Find("StoneExchangeGoldDlg").gameObject.SetActive(true);
    }

    //点击加钻石按钮
    public void OnClick_AddDiamond()
    {
        AudioManager.Instance().PlayBtnClick();
        CommonFunc.ShowChargeDlg();
    }

    public void OnClick_DestroyAccount()
    {
        AudioManager.Instance().PlayBtnClick();

        // First deletion dialog; confirming it sends the pre-destroy check.
        GameObject.Find("Canvas").transform.Find("DestroyConfirm").gameObject.SetActive(true);
    }
    
    public void OnClick_DestroyAccountCancel()
    {
        AudioManager.Instance().PlayBtnClick();

        GameObject.Find("Canvas").transform.Find("DestroyConfirm").gameObject.SetActive(false);
    }

    public void OnClick_DestroyAccountOK()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject.Find("Canvas").transform.Find("DestroyConfirm").gameObject.SetActive(false);
        Debug.Log("OnClick_DestroyAccountOK");
        // PreDestroyCallback receives the account's login details and picks the next dialog.
        WebSendMessage.Instance().SendPreDestroyService(PreDestroyCallback);
    }

    public void PreDestroyCallback(JsonData jsonData)
    {
        Debug.Log("jsonData:" + jsonData.ToJson());

        // logintype and username are read without a key check, unlike phonenum, so the response is
        // expected to carry both.
        int logintype = (int)jsonData["logintype"];

        string username = (string)jsonData["username"];

        // When the key is absent, currentDestroyPhonenum keeps whatever value it already held.
        if(((IDictionary)jsonData).Contains("phonenum")) {
            string phonenum = (string)jsonData["phonenum"];
            currentDestroyPhonenum = phonenum;
        }

        currentDestroyLogintype = logintype;
        currentDestroyUsername = username;

        // Type 1 with a known phone number goes to code verification, and types 2, 3 and 5 go to
        // the QQ/WeChat dialog. Anything else, including type 1 without a number, shows the
        // failure dialog.
        if (logintype == 1 && currentDestroyPhonenum != null) {
            GameObject.Find("Canvas").transform.Find("DestroyConfirmPhone").gameObject.SetActive(true);
        } else if (logintype == 2) {
            GameObject.Find("Canvas").transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(true);
        } else if (logintype == 3) {
            GameObject.Find("Canvas").transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(true);
        } else if (logintype == 5) {
            GameObject.Find("Canvas").transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(true);
        } else {
            GameObject.Find("Canvas").transform.Find("DestroyAccountFail").gameObject.SetActive(true);
        }
    }
    
    public void OnClick_DestroyAccountCancelWeQQ()
    {
        AudioManager.Instance().PlayBtnClick();

        GameObject.Find("Canvas").transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(false);
    }

    public void OnClick_DestroyAccountOKWeQQ()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject.Find("Canvas").transform.Find("DestroyConfirmWeQQ").gameObject.SetActive(false);

        Debug.Log("OnClick_DestroyAccountOKWeQQ");

        // Only type 2 (QQ) and type 3 (WeChat) authorize again here. Type 5 is also shown this
        // dialog, but it ends at the failure dialog.
        if (currentDestroyLogintype == 2) {
            globalListener.ShareSDK_AuthorizeLogin(PlatformType.QQ, OnGetUserInfoResultHandler);           
        } else if (currentDestroyLogintype == 3) {
            globalListener.ShareSDK_AuthorizeLogin(PlatformType.WeChat, OnGetUserInfoResultHandler);            
        } else {
            GameObject.Find("Canvas").transform.Find("DestroyAccountFail").gameObject.SetActive(true);
        }
    }

    public void OnClick_DestroyAccountCancelPhone()
    {
        AudioManager.Instance().PlayBtnClick();

        GameObject.Find("Canvas").transform.Find("DestroyConfirmPhone").gameObject.SetActive(false);
    }

    public void OnClick_DestroyAccountOKPhone()
    {
        AudioManager.Instance().PlayBtnClick();
        // Only the length is checked here. The code is then stored and sent later with the final
        // deletion request.
        if (destroyCode.text.Length != 6) {
            CommonFunc.ShowMessage("请输入验证码");
            return;
        }
        currentDestroyCode = destroyCode.text;

        Transform transform = GameObject.Find("Canvas").transform;

        transform.Find("DestroyConfirmPhone").gameObject.SetActive(false);
        // The phone path skips reauthorization and goes straight to the final confirmation.
        transform.Find("DestroyConfirmFinal").gameObject.SetActive(true);

        Debug.Log("OnClick_DestroyAccountOKPhone");
    }

    //点击获取验证码
    public void OnClick_DestroyGetCode()
    {
        AudioManager.Instance().PlayBtnClick();
        // The typed number must equal the one from the pre-destroy check before a code is
        // requested.
        if (!currentDestroyPhonenum.Equals(destroyPhonenum.text)) {
            CommonFunc.ShowMessage("手机号码不正确");
            return;
        }
        WebSendMessage.Instance().SendDestroyCodeService(destroyPhonenum.text, DestroyCodeCallback);
        Debug.Log("OnClick_DestroyGetCode");
    }

    public void DestroyCodeCallback(JsonData jsonData)
    {
        // Only reports that the code was sent; the response content is not read.
        CommonFunc.ShowMessage("验证码已发送");
    }

    public void OnClick_DestroyConfirmFinalCancel()
    {
        AudioManager.Instance().PlayBtnClick();

        GameObject.Find("Canvas").transform.Find("DestroyConfirmFinal").gameObject.SetActive(false);
    }

    public void OnClick_DestroyConfirmFinalOK()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject.Find("Canvas").transform.Find("DestroyConfirmFinal").gameObject.SetActive(false);

        // Sends the stored login type and code; on the QQ/WeChat path the code is still null.
        // DestroyCallback then shows the success dialog.
        WebSendMessage.Instance().SendDestroyService(currentDestroyLogintype, currentDestroyCode, DestroyCallback);
    }

    public void DestroyCallback(JsonData jsonData)
    {
        // Shown for any response that reaches this callback. Its OK button calls QuitGame.
        GameObject.Find("Canvas").transform.Find("DestroyAccountSuccess").gameObject.SetActive(true);
    }

    public void OnClick_DestroyAccountFailOK()
    {
        AudioManager.Instance().PlayBtnClick();

        GameObject.Find("Canvas").transform.Find("DestroyAccountFail").gameObject.SetActive(false);
    }

    public void OnClick_DestroyAccountSuccessOK()
    {
        AudioManager.Instance().PlayBtnClick();

        GameObject.Find("Canvas").transform.Find("DestroyAccountSuccess").gameObject.SetActive(false);

        // After a deletion the session is torn down and the login scene is loaded.
        QuitGame();
    }

    /// <summary>
    /// Turns a reauthorization result into an id and checks it against currentDestroyUsername.
    /// WeChat reads unionid from the result, while QQ reads uid on Android or userID on iOS from
    /// the stored auth info. Failure, cancel, an empty result or a missing key leave the id null
    /// and show the failure dialog. An unexpected platform returns without showing either dialog.
    /// </summary>
    void OnGetUserInfoResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        String unionid = null;
        int platformType;
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            if ((null != result) && (result.Count > 0))
            {
                switch (type)
                {
                    case cn.sharesdk.unity3d.PlatformType.WeChat:
                        {
                            if(result["unionid"] != null) {
                                unionid = (string)result["unionid"];
                            }
                            break;
                        }
                    case cn.sharesdk.unity3d.PlatformType.QQ:
                        {
                            Hashtable authInfo = globalListener.sharesdk.GetAuthInfo(cn.sharesdk.unity3d.PlatformType.QQ);
                            // QQ's id key differs by client platform; any other client type leaves
                            // the id null.
                            platformType = NetDefine.GetClientType();
                            switch(platformType)
                            {
                                case (int)ClientPlatformType.Android:
                                    if(authInfo["uid"] != null) {
                                        unionid = (string)authInfo["uid"];
                                    }
                                    break;
                                case (int)ClientPlatformType.IOS:                                    
                                    if(authInfo["userID"] != null) {
                                        unionid = (string)authInfo["userID"];
                                    }
                                    break;
                            }                        
                            break;
                        }
                    default:
                        {
                            print("PlatformType unknown");
                            return;
                        }
                }
            }
            else
            {
                print("authorize success !" + "Platform :" + type);
            }

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            platformType = NetDefine.GetClientType();
            switch(platformType)
            {
                case (int)ClientPlatformType.Android:
                    print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
                    break;
                case (int)ClientPlatformType.IOS:
                    print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
                    break;
            }
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
        }

        // Exact, case-sensitive comparison with the username from the pre-destroy response.
        if(unionid != null && unionid.Equals(currentDestroyUsername)) {
            GameObject.Find("Canvas").transform.Find("DestroyConfirmFinal").gameObject.SetActive(true);
        } else {
            GameObject.Find("Canvas").transform.Find("DestroyAccountFail").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the local session and returns to the login scene; here it is called after a
    /// successful deletion.
    /// </summary>
    public void QuitGame()
    {
        // 游戏开关, 默认关闭
        NetManager.Instance().systemConfigData.isOpenGame = false;

        CommonFunc.DeleteAccountInfo();

        NetManager.Instance().ResetAllClient();

        // The push account is unset with the user id before ResetData below clears it. An id of -1
        // is skipped.
        if (NetManager.Instance().userData.userid != -1)
        {
            XLMiPush.unsetAccount(NetManager.Instance().userData.userid.ToString());
        }

        // Cancels WeChat and QQ authorization only when the GlobalListener object exists.
        if (GameObject.Find("GlobalListener") != null)
        {
            ShareSDK temp = GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk;
            temp.CancelAuthorize(PlatformType.WeChat);
            temp.CancelAuthorize(PlatformType.QQ);
        }

        NetManager.Instance().userData.ResetData();
        FriendData.Instance().ResetFriendData();
        // Keeps only the first loudspeaker record and removes the same count from roomInfoList.
        // For example, 5 records remove 4 entries from index 1 in both lists, so roomInfoList must
        // hold at least as many entries.
        if (NetManager.Instance().netLoudspeaker.louderRecords.Count > 1)
        {
            int removeCount = NetManager.Instance().netLoudspeaker.louderRecords.Count - 1;
            NetManager.Instance().netLoudspeaker.louderRecords.RemoveRange(1, removeCount);
            NetManager.Instance().netLoudspeaker.roomInfoList.RemoveRange(1, removeCount);
        }

        // Loaded last, after all state has been reset.
        SceneManager.LoadScene("LoginTemp");
    }

    public void OnClick_CloseAddDiamond()
    {
        transform.Find("ImageCharge").gameObject.SetActive(false);
    }

    public void OnClick_CloseTip()
    {
        transform.Find("ImageTip").gameObject.SetActive(false);
    }

    public void OnClick_RecordInfo()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        canvasTransform.Find("Personal").gameObject.SetActive(false);
        canvasTransform.Find("RecordInfo").gameObject.SetActive(true);
    }

    public void OnClick_Head()
    {
        ChangeAvatarRequest();
    }

    /// <summary>
    /// If not yet initialized, it starts initialization and shows a notice, and the user has to
    /// click again once that finishes.
    /// </summary>
    public void OnClick_PersonGoGangSDK()
    {
        if (NetManager.Instance().userData.isGangSDKInit)
        {
            GangSDKUnity.GangSDK.start();
        }
        else
        {
            CommonFunc.ShowMessage("社群正在初始化...", 2);
            LoginDlg.InitGangSDK();
        }
    }

    public void OnClick_PersonGoSign()
    {
        WebSendMessage.Instance().SendQuerySignInService();
    }

    /// <summary>
    /// Opens the avatar-change confirmation for a picked image, showing a cost of 0 for VIP users
    /// and changeIconCost for others. AvatarChangeDlg keeps the texture. A null texture only logs
    /// an error.
    /// </summary>
    internal override void CreatUpdataAvatar(Texture2D texture2D)
    {
        if (texture2D != null)
        {
            GameObject objChangeHead = this.transform.Find("ChangeHead").gameObject;
            objChangeHead.SetActive(true);

            int ChangeIconCost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg avatarChangeDlg = objChangeHead.GetComponent<AvatarChangeDlg>();
            if (NetManager.Instance().userData.isvip)
            {
                avatarChangeDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 0 \n确认修改");
            }
            else
            {
                avatarChangeDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", ChangeIconCost.ToString());
            }
            avatarChangeDlg.texture2D = texture2D;
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }

    void Start()
    {
        // Each toggle's image-change callback is hooked only when none is set, so it is never
        // added twice.
        ToggleButtonController musicBtn_ToggleBtn = musicBtn.GetComponent<ToggleButtonController>();
        ToggleButtonController audioBtn_ToggleBtn = AudioBtn.GetComponent<ToggleButtonController>();
        ToggleButtonController setMic_ToggleBtn = SetMicBtn.GetComponent<ToggleButtonController>();
        ToggleButtonController setInvited_ToggleBtn = SetInvitedBtn.GetComponent<ToggleButtonController>();

        if (musicBtn_ToggleBtn._toggleButtonClickCallBack == null)
            musicBtn_ToggleBtn._toggleButtonClickCallBack += musicBtn_ToggleBtn.ChangeButtonImage;
        if (audioBtn_ToggleBtn._toggleButtonClickCallBack == null)
            audioBtn_ToggleBtn._toggleButtonClickCallBack += audioBtn_ToggleBtn.ChangeButtonImage;
        if (setMic_ToggleBtn._toggleButtonClickCallBack == null)
            setMic_ToggleBtn._toggleButtonClickCallBack += setMic_ToggleBtn.ChangeButtonImage;
        if (setInvited_ToggleBtn._toggleButtonClickCallBack == null)
            setInvited_ToggleBtn._toggleButtonClickCallBack += setInvited_ToggleBtn.ChangeButtonImage;  

        // Syncs the button visuals with saved settings: a stored 0 on a button that shows on gets
        // one ToggleButtonClick. A missing key leaves the button's default state.
        if (PlayerPrefs.HasKey("music") && PlayerPrefs.GetInt("music") == 0 && musicBtn_ToggleBtn.isOn == true)
        {
            musicBtn_ToggleBtn.ToggleButtonClick();
        }
        if (PlayerPrefs.HasKey("audio") && PlayerPrefs.GetInt("audio") == 0 && audioBtn_ToggleBtn.isOn == true)
        {
            audioBtn_ToggleBtn.ToggleButtonClick();
        }
        string setMicKey = string.Format("{0}_closeMic", NetManager.Instance().userData.userid.ToString());
        // The mic and invitation keys include the user id, matching OnClick_SetMic and
        // OnClick_SetInvited.
        if (PlayerPrefs.HasKey(setMicKey) && PlayerPrefs.GetInt(setMicKey) == 0 && setMic_ToggleBtn.isOn == true)
        {
            setMic_ToggleBtn.ToggleButtonClick();
        }
        string setInvitedKey = string.Format("{0}_invited", NetManager.Instance().userData.userid.ToString());
        if (PlayerPrefs.HasKey(setInvitedKey) && PlayerPrefs.GetInt(setInvitedKey) == 0 && setInvited_ToggleBtn.isOn == true)
        {
            setInvited_ToggleBtn.ToggleButtonClick();
        }

        RefreshGameName();
    }

    /// <summary>
    /// 个人信息界面数据刷新
    /// </summary>
    public void Refresh()
    {
        //玩家个人信息
        UserData ud = NetManager.Instance().userData;
        userHead.cornerSize = 0.5f;
        userHead.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(ud.iconurl, userHead);

        //显示装扮
        if (ud.wearedUrlList.Count > 0)
        {
            var dressID = ud.wearedUrlList[0];
            userAvator.GetComponent<AsyncImageDownload>().SetAsyncImage(dressID, userAvator);
        }

        userData[0].text = ud.nickname;
        userData[2].text = ud.meili.ToString();
        userData[3].text = ud.gold.ToString();
        userData[4].text = ud.diamond.ToString();
        RefreshTitle();

        //玩家游戏数据个人信息
        UserGameData ugd = ud.GetCurUserGameData();
        // Without current game data, the game-stat slots keep their previous text.
        if (ugd != null)
        {
            userData[1].text = ugd.exp.ToString();
            userData[5].text = ugd.standings.ToString();
            userData[6].text = ugd.winbout.ToString();
            userData[7].text = ugd.totalbout.ToString();
            userData[8].text = ugd.score.ToString();
            // Escape rate as a whole percent, rounded down: 3 escapes in 40 bouts gives 300 / 40 =
            // 7%. Zero bouts shows 0% rather than dividing by zero.
            userData[9].text = (ugd.totalbout == 0 ? 0 : ugd.escapebout * 100 / ugd.totalbout).ToString() + "%";
            userData[10].text = string.Format("Lv:{0}", ugd.level.ToString());
        }
    }

    public void RefreshTitle()
    {
        UserData ud = NetManager.Instance().userData;
        // A null or empty title shows a placeholder.
        if(string.IsNullOrEmpty(ud.title)) {
            userData[11].text = "无";
        } else {
            userData[11].text = ud.title;
        }
    }

    /// <summary>
    /// 修改个人昵称
    /// </summary>
    public void ModifyNickName()
    {
        // Applies the typed name locally and closes the panel; the field itself is not cleared
        // here.
        Transform NicknameTransform = GameObject.Find("Canvas/Personal/Nickname").transform;
        string newNickname = NicknameTransform.Find("ImageBG/InputField").GetComponent<InputField>().text;
        NetManager.Instance().userData.nickname = newNickname;
        userData[0].text = newNickname;
        NicknameTransform.gameObject.SetActive(false);
    }

    public void RefreshAvatar(string iconurl)
    {
        userHead.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(iconurl, userHead);
    }

    

    private void RefreshGameName()
    {
        // Skipped when the cache object is missing. Otherwise the sprite for the player's gameid
        // replaces the top title image.
        GameObject gameTitleCache = GameObject.Find("/Canvas/GameTitleCache");
        if (gameTitleCache != null)
        {
            Sprite gameTitle = gameTitleCache.GetComponent<GameTitleCache>().GetGameTitle(NetManager.Instance().userData.gameid);
            transform.Find("Top/ImageTitle").GetComponent<Image>().sprite = gameTitle;
        }
    }

    //图片 当返回Base64时
    private void Callback_PickImage_With_Base64(string base64)
    {
        // Same confirmation setup as CreatUpdataAvatar, except the picked image is first decoded
        // from Base64.
        if (!string.IsNullOrEmpty(base64))
        {
            Texture2D texture = CommonFunc.Base64StringToTexture2D(base64);

            GameObject objChangeHead = this.transform.Find("ChangeHead").gameObject;
            objChangeHead.SetActive(true);

            int ChangeIconCost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg avatarChangeDlg = objChangeHead.GetComponent<AvatarChangeDlg>();
            if (NetManager.Instance().userData.isvip)
            {
                avatarChangeDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 0 \n确认修改");
            }
            else
            {
                avatarChangeDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", ChangeIconCost.ToString());
            }
            avatarChangeDlg.texture2D = texture;
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }  

    //图片 当返回Texture2D数据时, 安卓调用
    private void AndroidCallBack_PickImage_With_Texture(Texture2D texture2D)
    {
        // Rescales so the longer side becomes 200 pixels, keeping the aspect ratio with integer
        // division. A larger image shrinks: 800x600 becomes 200x150. An image within 200 on both
        // sides is enlarged the same way: 100x50 becomes 200x100. A square takes the width branch
        // and becomes 200x200.
        if(texture2D != null)
        {
            //压缩尺寸
            int width = texture2D.width;
            int height = texture2D.height;
            int maxSideLength = 200;
            int setWidth = 0;
            int setHeight = 0;

            if (width > maxSideLength || height > maxSideLength)
            {
                if (height > width)
                {
                    //以高度为固定尺寸
                    setHeight = maxSideLength;
                    setWidth = (width * maxSideLength) / height;
                }
                else
                {
                    //以宽度为固定尺寸
                    setWidth = maxSideLength;
                    setHeight = (height* maxSideLength) / width;
                }
            }
            else if(height > width)
            {
                //以高度为定边长
                setHeight = maxSideLength;
                setWidth = (width * maxSideLength) / height;
            }
            else
            {
                setWidth = maxSideLength;
                setHeight = (height * maxSideLength) / width;
            }

            TextureUtility.ScaleBilinear(texture2D, setWidth, setHeight);

            GameObject objChangeHead = this.transform.Find("ChangeHead").gameObject;
            objChangeHead.SetActive(true);

            int ChangeIconCost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg avatarChangeDlg = objChangeHead.GetComponent<AvatarChangeDlg>();
            if (NetManager.Instance().userData.isvip)
            {
                avatarChangeDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 0 \n确认修改");
            }
            else
            {
                avatarChangeDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", ChangeIconCost.ToString());
            }
            avatarChangeDlg.texture2D = texture2D;
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }
}
