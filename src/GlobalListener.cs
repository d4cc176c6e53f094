/*
 * A persistent MonoBehaviour that handles app-wide events: the Escape key, pause and focus
 * changes, SDK callbacks, clipboard checks, sharing and location reporting. Update reads the
 * active scene name and sends Escape to one of three Close*Panel methods, each of which closes
 * only the topmost matching UI element. Pause and focus handlers record the pause time, tell the
 * server whether the app is active, and check the clipboard when focus returns. Static GangSDK
 * callbacks and JSON response handlers update NetManager's user data or jump into a room. The
 * share methods set a ShareSDK handler before each request, so the matching result handler
 * receives the outcome.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using cn.sharesdk.unity3d;
using GangSDKUnity;

/// <summary>
/// 全局监听器
/// </summary>
public class GlobalListener : MonoBehaviour
{
    /// <summary>
    /// Holds Time.realtimeSinceStartup, which keeps counting while the app is paused, so the resume
    /// branch of HandlePause can measure how long the pause lasted.
    /// </summary>
    float lastPauseRealTime;                //程序暂停时保存当前时间用于防止发呆后客户端移除游戏数据
    /// <summary>
    /// Measured in seconds against the realtimeSinceStartup difference in HandlePause.
    /// </summary>
    const float pauseTimeLimit = 10;        //程序暂停时的时间上限
    /// <summary>
    /// Assigned in Start from the MOBMessageReceiver object; stays null until Start has run.
    /// </summary>
    public MobSDK mobsdk = null;
    /// <summary>
    /// Also assigned in Start. Every ShareSDK_* method dereferences it, so those methods must not
    /// be called before Start.
    /// </summary>
    public ShareSDK sharesdk = null;
    void Awake()
    {
        // Keeps this listener alive across scene loads, so Update's scene-name switch and the SDK
        // callbacks keep working in the Login, Hall and Shop scenes.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // GameObject.Find only returns an active object, so MOBMessageReceiver must exist and be
        // active in the first scene that loads.
        GameObject MOBMessageReceiverGo = GameObject.Find("MOBMessageReceiver");
        sharesdk = MOBMessageReceiverGo.GetComponent<ShareSDK>();
        mobsdk = MOBMessageReceiverGo.GetComponent<MobSDK>();
        // Reports a granted policy result to MobSDK once at startup, before any share or login
        // call can use the SDK.
        mobsdk.submitPolicyGrantResult(true);
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // GetKeyUp fires once when Escape is released, so holding the key closes only one layer.
        // Scenes other than Login, Hall and Shop ignore the key.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            string sceneName = SceneManager.GetActiveScene().name;
            if (sceneName == "Login")
            {
                CloseLoginPanel();
            }
            else if (sceneName == "Hall")
            {
                CloseHallPanel();
            }
            else if (sceneName == "Shop")
            {
                CloseShopPanel();
            }
        }
    }

    /// <summary>
    /// 商城界面
    /// </summary>
    private void CloseShopPanel()
    {
        // Checks are ordered top-down: an active popwindow directly under Canvas takes priority
        // over anything in Canvas's first child.
        Transform canvas = GameObject.Find("Canvas").transform;

        if (canvas != null)
        {
            // Walks from the last (front-most) child down to index 1 and hides only the first
            // active popwindow it finds, so each Escape closes one window.
            for (int i = canvas.childCount - 1; i > 0; i--)
            {
                GameObject go = canvas.GetChild(i).gameObject;
                if (go.activeInHierarchy && go.tag == "popwindow")
                {
                    go.SetActive(false);
                    return;
                }
            }

            // Reached only when no top-level popwindow was active. Here the first active child
            // decides the action: a popwindow is hidden, and any other active child triggers the
            // Shop dialog's return action.
            for (int i = canvas.GetChild(0).childCount - 1; i > 0; i--)
            {
                GameObject go = canvas.GetChild(0).GetChild(i).gameObject;

                if (go.activeInHierarchy == true)
                {
                    if (go.tag == "popwindow")
                    {
                        go.SetActive(false);
                    }
                    else
                    {
                        canvas.Find("Shop").GetComponent<ShopDlg>().OnClick_Return();
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// 登录界面
    /// </summary>
    private void CloseLoginPanel()
    {
        // Escape closes layers in priority order: popup windows first, then reusable dialogs, and
        // finally a quit confirmation on the main panel.
        Transform popwindow = UIRootManager.Instance.transPopWindow;

        if (popwindow.gameObject.activeSelf && popwindow.childCount != 0)
        {
            // Popups are destroyed, not hidden, and only the front-most active one goes per key
            // press.
            for (int i = popwindow.childCount - 1; i >= 0; i--)
            {
                GameObject go = popwindow.GetChild(i).gameObject;
                if (go.activeSelf)
                {
                    GameObject.Destroy(go);
                    return;
                }
            }
        }

        Transform reuseui = UIRootManager.Instance.transReUseUI;
        if (reuseui.gameObject.activeSelf && reuseui.childCount != 0)
        {
            // Walks from the front-most child backward. An active child whose name is not in the
            // switch does not stop the loop, so the next active dialog behind it can still be
            // returned from.
            for (int i = reuseui.childCount - 1; i >= 0; i--)
            {
                GameObject go = reuseui.GetChild(i).gameObject;
                if (go.activeSelf)
                {
                    // Cases match exact GameObject names. The "(Clone)" entries are instantiated
                    // prefabs, so renaming a prefab or an object silently removes it from Escape
                    // handling.
                    switch (go.name)
                    {
                        case "Login":
                            go.GetComponent<LoginDlg>().OnClick_Return();
                            return;
                        case "GameDetailsDlg":
                            go.GetComponent<GameDetailsDlg>().Onclick_Return();
                            return;
                        case "Register":
                            go.GetComponent<RegisterDlg>().OnClick_Return();
                            return;
                        case "SearchDlg":
                            go.GetComponent<SearchDlg>().OnClick_Return();
                            return;
                        case "SetupDlg":
                            go.GetComponent<SetupDlg>().OnClick_Return();
                            return;
                        case "WebView":
                            go.GetComponent<WebViewDlg_New>().ReturnBtnClick();
                            return;
                        case "RecommendRecord":
                            go.GetComponent<RecommendRecordDlg>().OnClick_Return();
                            return;
                        case "Friend":
                            go.GetComponent<FriendDlg>().OnClick_Return();
                            return;
                        case "FriendList(Clone)":
                            go.GetComponent<FriendListDlg>().OnClick_Return();
                            return;
                        case "FriendChat(Clone)":
                            go.GetComponent<FriendChatDlg>().OnClick_Return();
                            return;
                        case "Support":
                            go.GetComponent<SupportDlg>().OnClick_Return();
                            return;
                        case "Competition":
                            go.GetComponent<CompetitionDlg>().OnClick_Return();
                            return;
                        case "AllGame":
                            go.GetComponent<AllGameDlg>().OnClick_Return();
                            return;
                        case "SignIn":
                            go.GetComponent<SignInDlg>().OnClick_Return();
                            return;
                    }
                }
            }
        }

        // Reached only when no popup or listed dialog handled the key. Quitting then requires the
        // user to accept the confirmation dialog.
        if (UIRootManager.Instance.transMainPanel.gameObject.activeSelf)
        {
            UIRootManager.Instance.CreatConfirmDlg("确定要退出应用吗？", QuitCallback);
        }
    }

    private void QuitCallback()
    {
        // Tells the server the client is going inactive before Application.Quit, the same call
        // OnApplicationFocus makes when focus is lost.
        WebSendMessage.Instance().SendChangeActiveService(false);
        Application.Quit();
    }


    /// <summary>
    /// 大厅界面
    /// </summary>
    private void CloseHallPanel()
    {
        // Scans Canvas children from front-most to back. Inactive children and active children
        // with unlisted names are skipped, and the first match ends the handling.
        Transform canvas = GameObject.Find("Canvas").transform;

        for (int i = canvas.childCount - 1; i >= 0; i--)
        {
            Transform go = canvas.GetChild(i);
            // Skipped so that an open message box does not absorb the Escape press handled here.
            if (go.name == "MessageBox(Clone)")
                continue;

            if (go.gameObject.activeSelf == true)
            {
                if (go.tag == "popwindow")
                {
                    go.gameObject.SetActive(false);
                    return;
                }

                if (go.name == "OtherPlayer")
                {
                    go.GetComponent<OtherPlayerDlg>().OnClick_Return();
                    return;
                }

                if (go.name == "Competition")
                {
                    go.GetComponent<CompetitionDlg>().OnClick_Return();
                    return;
                }

                if (go.name == "Room")
                {
                    // Inside Room, the front-most active child from the last one down to index 1
                    // decides: a popwindow is hidden, anything else returns from the room.
                    for (int j = go.childCount - 1; j > 0; j--)
                    {
                        GameObject gameObj = go.GetChild(j).gameObject;
                        if (gameObj.activeSelf == true)
                        {
                            if (gameObj.tag == "popwindow")
                            {
                                gameObj.gameObject.SetActive(false);
                                return;
                            }
                            else
                            {
                                go.GetComponent<RoomDlg>().OnClick_Return();
                                return;
                            }
                        }
                    }
                    // Falls back to leaving the room when none of the children checked above is
                    // active.
                    go.GetComponent<RoomDlg>().OnClick_Return();
                    return;
                }

                if (go.name == "HallBottom")
                {
                    // HallBottom returns through the Hall dialog when one exists. Either way the
                    // press stops here, so dialogs behind HallBottom are not checked.
                    if (canvas.Find("Hall") != null)
                    {
                        canvas.Find("Hall").GetComponent<HallDlg>().OnClick_ReturnNews();
                    }
                    return;
                }

                if (go.name == "Rank")
                {
                    go.GetComponent<RankDlg>().OnClick_Return();
                    return;
                }

                if (go.name == "RuleIntroduce")
                {
                    go.GetComponent<WebViewDlg_New>().ReturnBtnClick();
                    return;
                }

                if (go.name == "RecordInfo")
                {
                    go.GetComponent<RecordInfoDlg>().OnClick_Return();
                    return;
                }

                if (go.name == "Personal")
                {
                    go.GetComponent<PersonalDlg>().OnClick_Return();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Raises the application pause event.  程序暂停谨慎使用
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Voice handling runs first and only when its singleton exists. HandlePause runs on every
        // pause and resume.
        if (GVoiceController.Instance() != null)
        {
            GVoiceController.Instance().HandleApplicationPause(pauseStatus);
        }

        HandlePause(pauseStatus);
    }

    /// <summary>
    /// 处理程序暂停功能
    /// </summary>
    private void HandlePause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Pausing stamps the unscaled real time for comparison on resume.
            lastPauseRealTime = Time.realtimeSinceStartup;
        }
        else
        {
            // On resume the timestamp is reset only after a long pause. Example: paused at 100 s
            // and resumed at 115 s gives 15 > 10, so lastPauseRealTime becomes 115; resuming at
            // 105 s leaves it at 100.
            if (Time.realtimeSinceStartup - lastPauseRealTime > pauseTimeLimit)
            {
                lastPauseRealTime = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// 处理暂停唤醒功能
    /// </summary>
    private void HandlePauseAwake()
    {
        // Asks NetManager to check the main client connection first and then the loudspeaker
        // client.
        NetManager.Instance().CheckClient();
        NetManager.Instance().CheckLoudspeakerClient();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus == false)
        {
            // Losing focus on the Login scene closes an open match dialog found by its full
            // hierarchy path, so a match does not continue in the background.
            if (SceneManager.GetActiveScene().name == "Login")
            {
                //处于匹配游戏暂时作为暂停处理
                GameObject go = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
                if (go != null)
                {
                    go.GetComponent<MatchGameDlg>().CloseMatchDlg();
                }
            }
        }

        // Sent on both gain and loss of focus, so the server always learns the current active
        // state.
        WebSendMessage.Instance().SendChangeActiveService(focus);

        if (focus == true)
        {
            // Clipboard is checked only when focus returns, for example after the user copied a
            // shared record link in another app.
            CheckClipboardText();
        }
    }


    /// <summary>
    /// 初始化顽双SDK回调函数
    /// </summary>
    public static void InitGangCallBack()
    {
        // Registers the static handlers below with GangSDK. Until this runs, the follow, invite
        // and start/stop events are not routed to this class.
        GangSDK.onReceivedGangFriendFollowGame = GangSDKOnReceivedGangFriendFollowGame;
        GangSDK.onReceivedGangFriendInvite = GangSDKOnReceivedGangFriendInvite;
        GangSDK.onClickedGangFriendInvite = GangSDKOnClickedGangFriendInvite;
        GangSDK.startedCallback = GangSDKStartedCallback;
        GangSDK.stopedCallback = GangSDKStopedCallback;
    }

    /// <summary>
    /// 顽双登陆成功回调函数
    /// </summary>
    public static void GangSDKLoginSuccessCallback(string XLUserData)
    {
        // The init flag is set before parsing, so it is true even if the payload has no
        // consortiaid.
        NetManager.Instance().userData.isGangSDKInit = true;
        JsonData data = JsonMapper.ToObject(XLUserData);
        // The key is read only when it is present and non-null. LitJson's explicit int cast
        // requires the value to be a JSON integer.
        if (data.Keys.Contains("consortiaid") && data["consortiaid"] != null)
        {
            NetManager.Instance().userData.consortiaid = (int)data["consortiaid"];
        }
    }

    /// <summary>
    /// 顽双登陆失败回调函数
    /// </summary>
    public static void GangSDKLoginFailureCallback(string errorDomain, int errorCode, string errorDescription)
    {
        Debug.Log("errorDomain = " + errorDomain + "errorCode = "
        + errorCode + "errorDescription" + errorDescription);
    }

    /// <summary>
    /// 顽双跟随回调函数
    /// </summary>
    public static void GangSDKOnReceivedGangFriendFollowGame(GangFriendFollowGameBean bean)
    {
        Debug.Log("gameuserid = " + bean.gameuserid);
        // Only a positive user id triggers the follow. The SDK UI is closed first, then the
        // room-info request is sent; FollowAndGetUserRoomInfoSuccess reads the same gameid, roomid
        // and password fields from a response.
        if (bean.gameuserid > 0)
        {
            GangSDK.exit();
            Debug.Log("准备发起获取房间的网络请求");

            WebSendMessage.Instance().SendGetUserRoomInfoService(bean.gameuserid);
        }
        else
        {
            Debug.Log("跟随未获取到目标用户id");
        }
    }

    /// <summary>
    /// 顽双收到邀请的回调函数
    /// </summary>
    public static void GangSDKOnReceivedGangFriendInvite(GangFriendInviteBean bean)
    {

    }

    /// <summary>
    /// 顽双点击邀请信息的回调函数
    /// </summary>
    public static void GangSDKOnClickedGangFriendInvite(GangFriendInviteBean bean)
    {
        // Acts only on invites carrying extra data. The SDK UI is closed before the checks below,
        // so it stays closed even when the jump is refused.
        Debug.Log("GangSDKOnClickedGangFriendInvite");
        if (bean.extra != null)
        {
            Debug.Log("bean.extra:" + bean.extra);
            GangSDK.exit();
            Debug.Log("准备加入房间");
            // gameid and roomid must be JSON integers and password a string, or the explicit
            // LitJson casts fail.
            int gameId = (int)bean.extra["gameid"];
            int roomId = (int)bean.extra["roomid"];
            string roomPwd = (string)bean.extra["password"];

            //关闭游戏
            if (NetManager.Instance().systemConfigData.isOpenGame == false)
            {
                Debug.Log("Is not open game");
                return;
            }

            //游戏类型检测
            if (CommonFunc.CompareGameType(gameId) == false)
            {
                Debug.Log("版本错误");
                CommonFunc.ShowMessage("当前版本不支持,请更新");
                return;
            }

            // Runs only after both checks pass.
            NetManager.Instance().JumpIntoRoomForNormalMode(gameId, roomId, roomPwd);
        }
        else
        {
            Debug.Log("点击聊天界面的邀请消息 bean.extra= null");
        }
    }

    /// <summary>
    /// 顽双SDK启动回调函数
    /// </summary>
    public static void GangSDKStartedCallback()
    {
        Debug.Log("GangSDKStartedCallback");
    }

    /// <summary>
    /// 顽双SDK停止回调函数
    /// </summary>
    public static void GangSDKStopedCallback()
    {
        Debug.Log("GangSDKStopedCallback");
    }


    /// <summary>
    /// 顽双发送聊天消息回调
    /// </summary>
    public void OnSendGangSDKMessageCallback(string message)
    {
        (GangSDK.gangSDKOnReceivedTextMessage)?.Invoke(message);
    }

    /// <summary>
    /// 顽双接收到聊天记录的回调
    /// </summary>
    public void OnReceivedGangSDKMessageHistroyCallback(string message)
    {
        // Null or empty history is dropped before reaching the history delegate.
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        (GangSDK.gangSDKOnReceivedMessageHistroy)?.Invoke(message);
    }

    /// <summary>
    /// 顽双接收到家族的聊天消息
    /// </summary>
    public void OnConsortiaMessageReceived(string message)
    {
        // Every received message is parsed and appended to the shared consortiaChats list, which
        // is created on first use, even when no chat UI is open.
        XLMessageBody msgBody = JsonMapper.ToObject<XLMessageBody>(message);
        if (NetManager.Instance().userData.consortiaChats == null)
        {
            NetManager.Instance().userData.consortiaChats = new List<XLMessageBody>();
        }
        NetManager.Instance().userData.consortiaChats.Add(msgBody);
        GameObject chatGo = GameObject.Find(CommonFunc.GetChatFullPathInScene());
        if (chatGo != null)
        {
            // Adding the item is deferred by the coroutine below, while the barrage is shown in
            // the same frame.
            StartCoroutine(IRecvConsortiaMessage(msgBody, chatGo));

            // In Hall the barrage appears only when the chat object's parent is active. In every
            // other scene it appears whenever the chat object exists.
            if (SceneManager.GetActiveScene().name == "Hall")
            {
                if (chatGo.transform.parent.gameObject.activeSelf)
                {
                    CommonFunc.ShowBarrageDlg(msgBody.nickname, msgBody.message, "家族", "00ff00");
                }
            }
            else
            {
                CommonFunc.ShowBarrageDlg(msgBody.nickname, msgBody.message, "家族", "00ff00");
            }
        }
        else
        {
            // With no chat object in the scene, only the unread alert is shown. The message still
            // waits in consortiaChats.
            CommonFunc.SetChatAlertVisible(true);
        }
    }
    IEnumerator IRecvConsortiaMessage(XLMessageBody msg, GameObject chatGo)
    {
        // Waits one frame, then adds the item only if the chat object is active at that moment.
        // Otherwise the message remains only in consortiaChats.
        yield return null;
        if (chatGo.activeSelf)
        {
            chatGo.GetComponent<ChatDlg>().AddNewGangItem(msg);
        }
    }

    /// <summary>
    /// 顽双接收到好友聊天的回调
    /// </summary>
    public void OnFrientMessageReceived(string message)
    {

    }

    /// <summary>
    /// 顽双接收到家族解散的回调
    /// </summary>
    public void OnReceiveGangDissolved(string message)
    {
        // Resetting consortiaid to 0 marks the user as having no consortium. Kickout below applies
        // the same reset.
        NetManager.Instance().userData.consortiaid = 0;
    }

    /// <summary>
    /// 顽双接收到被踢出家族的回调
    /// </summary>
    public void OnReceiveKickout(string message)
    {
        NetManager.Instance().userData.consortiaid = 0;
    }

    /// <summary>
    /// 检查剪切板类型，当邀请战绩时，展示对应的战绩
    /// </summary>
    public static void CheckClipboardText()
    {
        // Skipped for negative user ids, meaning no logged-in user.
        if (NetManager.Instance().userData.userid < 0)
        {
            return;
        }

        // Skipped inside a game and on the Switch and Splash scenes, so a shared record never
        // interrupts play or startup.
        if (CommonFunc.IsInGameScene() || SceneManager.GetActiveScene().name == "Switch" || SceneManager.GetActiveScene().name == "Splash")
        {
            return;
        }

        string pasteText = CommonFunc.GetStringFromClipboard();

        if (!string.IsNullOrEmpty(pasteText))
        {
            // The raw clipboard text is stored on WebManager before parsing, even when it turns
            // out not to be a record link.
            WebManager.Instance().tempCopyText = pasteText;
            // Splits on the U+00A5 character and drops empty pieces. Example: "abc¥XYZ¥" gives
            // ["abc", "XYZ"], so texts[1] is "XYZ". "¥XYZ" gives only ["XYZ"], so it is ignored.
            string[] texts = pasteText.Split(new char[] { '\u00A5' }, StringSplitOptions.RemoveEmptyEntries);
            if (texts.Length > 1)
            { 
                string tmpStr = texts[1];
                // Only the second piece is decrypted. An empty decryption result ends the check.
                string text = DESEncrypt.Decrypt(tmpStr);
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                //格式：    userid#recordid
                string[] contents = text.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                // int.Parse throws on non-numeric text, so the decrypted text must follow the
                // userid#recordid format shown above.
                int reusertId = int.Parse(contents[0]);
                // Links to the user's own record are ignored and left on the clipboard. For
                // another user's record, the record is requested and the clipboard is cleared so
                // it does not trigger again on the next focus.
                if (reusertId != NetManager.Instance().userData.userid)
                {
                    int recordId = int.Parse(contents[1]);
                    WebSendMessage.Instance().SendGetGameRecordInfoService(recordId);
                    CommonFunc.CopyToClipboard("");
                }
            }
        }
    }

    public static void FollowAndGetUserRoomInfoSuccess(JsonData data)
    {
        Debug.Log("GetUserRoomInfoSuccess");
        if (data != null)
        {
            // The three fields are read with explicit LitJson casts before any check, so they must
            // be present and correctly typed even when the game turns out to be closed.
            int gameId = (int)data["gameid"];
            int roomId = (int)data["roomid"];
            string roomPwd = (string)data["password"];

            //关闭游戏
            if (NetManager.Instance().systemConfigData.isOpenGame == false)
            {
                Debug.Log("Is not open game");
                return;
            }

            //自动跳转房间时，游戏类型检测
            if (CommonFunc.CompareGameType(gameId) == false)
            {
                Debug.Log("版本错误");
                CommonFunc.ShowMessage("当前版本不支持,请更新");
                return;
            }

            // The jump happens inside the unlock callback, and only when both ids are positive and
            // a password string exists. Otherwise the user is told the target is not in a room.
            WebSendMessage.Instance().SendCheckGameUnlocked(gameId, () =>
            {
                if (gameId > 0 && roomId > 0 && roomPwd != null)
                {
                    NetManager.Instance().JumpIntoRoomForNormalMode(gameId, roomId, roomPwd);
                }
                else
                {
                    Debug.Log("跟随未获取到目标用户gameId roomId数据");
                    CommonFunc.ShowMessage("当前用户不在游戏房间");
                }
            });
        }
        else
        {
            Debug.Log("跟随未获取到目标用户data数据");
            CommonFunc.ShowMessage("当前用户不在游戏房间");
        }
    }
    /// <summary>
    /// Gives the same user message as a missing or empty room in the success path.
    /// </summary>
    public static void FollowAndGetUserRoomInfoFailure()
    {
        Debug.Log("GetUserRoomInfoFailure");
        CommonFunc.ShowMessage("当前用户不在游戏房间");
    }

    /// <summary>
    /// 通过SDK调取三方登录并获取用户信息（回调方法：showUserHandler）
    /// </summary>
    /// <param name="platformType">平台类型</param>
    /// <param name="eventHandler">监听回调方法</param>
    public void ShareSDK_Login(PlatformType platformType, ShareSDK.EventHandler eventHandler)
    {
        // Each ShareSDK_* method initialises the SDK and replaces one handler before starting its
        // request, so only the most recently set handler receives the result.
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        // The user-info result goes to showUserHandler, replacing any handler set by an earlier
        // call.
        sharesdk.showUserHandler = eventHandler;
        sharesdk.GetUserInfo(platformType);
    }

    /// <summary>
    /// 通过SDK调取三方授权登录（回调方法：authHandler）
    /// </summary>
    /// <param name="platformType">平台类型</param>
    /// <param name="eventHandler">监听回调方法</param>
    public void ShareSDK_AuthorizeLogin(PlatformType platformType, ShareSDK.EventHandler eventHandler)
    {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        // Authorization results go to authHandler instead of showUserHandler.
        sharesdk.authHandler = eventHandler;
        sharesdk.Authorize(platformType);
    }


    /// <summary>
    /// 通过SDK调取分享菜单（回调方法：shareHandler）
    /// </summary>
    public void ShareSDK_ShareScore()
    {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        // The result of this share goes to ShareScroeResultHandler, which sends the share reward
        // on success.
        sharesdk.shareHandler = new ShareSDK.EventHandler(ShareScroeResultHandler);
        // GameUISharePopUp must be on this same GameObject. Share runs when Shareaction is raised
        // with the screenshot's image path.
        GameUISharePopUp gameUISharePopUp = this.gameObject.GetComponent<GameUISharePopUp>();
        gameUISharePopUp.Shareaction += Share;
        gameUISharePopUp.ScreenShot();
    }

    /// <summary>
    /// Builds image-share content from the screenshot path and offers only the platforms whose
    /// client passes IsClientValid.
    /// </summary>
    private void Share(string imagePath)
    {
        Debug.Log("share+++++");
        string content = "点击网页链接下载，快来与我一决高下！";
        string title = "经典桌游在线玩";
        ShareContent scontent = new ShareContent();
        scontent.SetText(content);
        scontent.SetImagePath(imagePath);
        scontent.SetTitle(title);
        scontent.SetTitleUrl(NetManager.Instance().systemConfigData.officialWebsite);
        scontent.SetShareType(2);
        // A valid WeChat client adds both WeChat and WeChatMoments, and a valid QQ client adds
        // both QQ and QZone.
        List<PlatformType> arrayListImageUrl = new List<PlatformType>();
        if (sharesdk.IsClientValid(PlatformType.WeChat))
        {
            arrayListImageUrl.Add(PlatformType.WeChat);
            arrayListImageUrl.Add(PlatformType.WeChatMoments);
        }
        if (sharesdk.IsClientValid(PlatformType.QQ))
        {
            arrayListImageUrl.Add(PlatformType.QQ);
            arrayListImageUrl.Add(PlatformType.QZone);
        }

        sharesdk.ShowPlatformList(arrayListImageUrl.ToArray(), scontent, 100, 100);
    }


    /// <summary>
    /// 通过SDK调取分享菜单（回调方法：shareHandler）
    /// </summary>
    public void ShareSDK_Invite(bool hasComment = false)
    {
        // Invite results go to ShareInviteResultHandler, which only shows messages and grants no
        // reward.
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        sharesdk.shareHandler = new ShareSDK.EventHandler(ShareInviteResultHandler);
        string text = "点击网页链接下载，快来与我一决高下！";
        string title = "经典桌游在线玩";
        string titleUrl = NetManager.Instance().systemConfigData.officialWebsite;
        // Without an official website URL there is no link to share, so the invite stops before
        // any menu is shown.
        if (string.IsNullOrEmpty(titleUrl))
        {
            Debug.Log("没有邀请的链接");
            return;
        }
        string imageUrl = "http://images.example/logo200.png";
        if (string.IsNullOrEmpty(imageUrl))
        {
            Debug.Log("没有分享的图片地址");
            return;
        }
        // The promotion-code comment is attached only when hasComment is true; otherwise null is
        // passed to ShareConfig.
        string comment = string.Format("下载哇哦桌游app,注册填写邀请码：{0},到游戏里与我一起玩桌游！", NetManager.Instance().userData.promotioncode);
        ShareContent content = CommonFunc.ShareConfig(text, false, imageUrl, title, titleUrl, 4, hasComment ? comment : null);
        List<PlatformType> arrayListImageUrl = new List<PlatformType>();
        if (sharesdk.IsClientValid(PlatformType.WeChat))
        {
            arrayListImageUrl.Add(PlatformType.WeChat);
            arrayListImageUrl.Add(PlatformType.WeChatMoments);
        }
        if (sharesdk.IsClientValid(PlatformType.QQ))
        {
            arrayListImageUrl.Add(PlatformType.QQ);
            arrayListImageUrl.Add(PlatformType.QZone);
        }
        // The menu is shown only when at least one supported client is valid. Otherwise the invite
        // just logs and ends.
        if (arrayListImageUrl.Count > 0)
        {
            // Copies the list into an array for ShowPlatformList, the same as the ToArray call in
            // Share.
            PlatformType[] types = new PlatformType[arrayListImageUrl.Count];

            for (int i = 0; i < arrayListImageUrl.Count; i++)
            {
                types[i] = arrayListImageUrl[i];
            }
            sharesdk.ShowPlatformList(types, content, 100, 100);
        }
        else
        {
            Debug.Log("没有安装微信和QQ客户端，邀请失败");
        }
    }

    private void ShareScroeResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        Debug.Log("ShareScroeResult");
        // Only a successful score share calls the reward service.
        if (state == ResponseState.Success)
        {
            //成功，分享新玩法
            WebSendMessage.Instance().SendShareRewardService();         
        }
        else if (state == ResponseState.Fail)
        {
            //失败
            CommonFunc.ShowMessage("分享失败~！", 0f, null);
            // On failure the SDK's data table is read for error_code and error_msg to log them.
            MonoBehaviour.print("fail! error code = " + data["error_code"] + "; error msg = " + data["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            //取消
            CommonFunc.ShowMessage("取消分享~！", 0f, null);
            MonoBehaviour.print("cancel !");
        }
    }

    private void ShareInviteResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        if (state == ResponseState.Success)
        {
            CommonFunc.ShowMessage("分享成功~！", 0f, null);
            MonoBehaviour.print("share result : 邀请成功");
            // Logs the whole success payload as JSON through MiniJSON.
            MonoBehaviour.print(MiniJSON.jsonEncode(data));
        }
        else if (state == ResponseState.Fail)
        {
            CommonFunc.ShowMessage("分享失败~！", 0f, null);
            MonoBehaviour.print("fail! error code = " + data["error_code"] + "; error msg = " + data["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            CommonFunc.ShowMessage("用户取消分享~！", 0f, null);
            MonoBehaviour.print("cancel !");
        }
    }


    /// <summary>
    /// 邀请跳转
    /// </summary>
    /// <param name="nickname"></param>
    /// <param name="gamename"></param>
    /// <param name="roomtitle"></param>
    /// <param name="icon"></param>
    /// <param name="mobid">string格式的gameId + roomId + "" + roomPwd</param>
    /// <param name="platformType"></param>
    public void ShareSDK_InviteByQQAndWeChat(string nickname, string gamename, string roomtitle, string icon, string mobid, PlatformType platformType)
    {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");

        sharesdk.shareHandler = new ShareSDK.EventHandler(ShareInviteResultHandler);

        string text = string.Format("{0}邀请你来哇哦桌游玩{1}，请尝试在<浏览器>打开~", nickname, gamename);
        string title = string.Format("速来哇哦桌游->{0}房间【{1}】找我，在线等，很急的！点击进入房间＞＞", gamename, roomtitle);
        string imageUrl = icon;
        // Uses the default logo when no icon is given.
        if (string.IsNullOrEmpty(imageUrl))
        {
            imageUrl = "http://images.example/logo200.png";
        }

        // The room's mobid becomes the last path segment of the shared title link.
        string titleUrl = string.Format("https://invite.example/{0}", mobid);

        ShareContent content = CommonFunc.ShareConfig(text, false, imageUrl, title, titleUrl, 4);

        // The request goes to the chosen platform only if its client family is valid. Any platform
        // other than the four listed sends nothing.
        if (platformType == PlatformType.WeChat || platformType == PlatformType.WeChatMoments)
        {
            if (sharesdk.IsClientValid(PlatformType.WeChat))
            {
                sharesdk.ShareContent(platformType, content);
            }
            else
            {
                Debug.Log("没有安装微信客户端，邀请失败");
            }
        }
        else if (platformType == PlatformType.QQ || platformType == PlatformType.QZone)
        {
            if (sharesdk.IsClientValid(PlatformType.QQ))
            {
                sharesdk.ShareContent(platformType, content);
            }
            else
            {
                Debug.Log("没有安装QQ客户端，邀请失败");
            }
        }
    }

    public void StartCoroutineForLocation()
    {
        // Location is requested only for positive user ids.
        if (NetManager.Instance().userData.userid > 0)
        {
            StartCoroutine(GetLocation());
        }
    }

    private IEnumerator GetLocation()
    {
        // Ends at once when the user has turned off location services, before Start is called.
        if (Input.location.isEnabledByUser == false)
            yield break;

        Input.location.Start();

        // Polls once per second for up to 20 seconds. Example: if the service is still
        // initializing after 20 polls, maxWait reaches 0 and the coroutine ends.
        int maxWait = 20;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        if (maxWait < 1)
        {
            yield break;
        }

        // A Failed status ends the coroutine without sending anything.
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            yield break;
        }
        else
        {
            // Sent only when both latitude and longitude are above 0.00001, so a position at or
            // below that on either axis is not reported.
            if (Input.location.lastData.latitude > 0.00001f && Input.location.lastData.longitude  > 0.00001f)
            {
                if (Input.location.lastData.latitude > 0.00001f)
                {
                    WebSendMessage.Instance().SendUpdateLocationService(Input.location.lastData.latitude, Input.location.lastData.longitude, Input.location.lastData.altitude);
                }
            }
        }

        Input.location.Stop();
    }


    /// <summary>
    /// 玩家加入游戏后延时激活顶部喇叭
    /// </summary>
    public void PlayLoudspeakerAfterLoadGame()
    {
        // Invoke finds the method by its name string, so renaming PlayLoudspeakerInGame breaks
        // this without a compile error. The 3-second delay is in scaled time.
        Invoke("PlayLoudspeakerInGame", 3.0f);
    }
    private void PlayLoudspeakerInGame()
    {
        // Starts playback on NetManager's shared loudspeaker.
        NetManager.Instance().netLoudspeaker.PlayLouder();
    }
}
