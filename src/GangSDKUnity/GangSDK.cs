using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using AOT;
using UnityEngine;

namespace GangSDKUnity {
	public class GangSDK {

    // 是否在Unity主线程调用
    internal static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == GangSDK.mainThreadId;

    private static int mainThreadId;

    static GangSDK()
    {
      mainThreadId = Thread.CurrentThread.ManagedThreadId;
    }

    const string LIBRARY_NAME = "gangunity";
    public delegate void GangSDKLoginSuccessCallback (string XLUserDataStr);
    public delegate void GangSDKLoginFailureCallback (string errorDomain, int errorCode, string errorDescription);

    public delegate void GangSDKStartedCallback ();
    public delegate void GangSDKStopedCallback ();

    public delegate void GangSDKOnReceivedGangFriendFollowGame(GangFriendFollowGameBean bean);
    public delegate void GangSDKOnReceivedGangFriendInvite(GangFriendInviteBean bean);
    public delegate void GangSDKOnClickedGangFriendInvite(GangFriendInviteBean bean);

    //获取好友列表
    public delegate void GangSDKGetFriendsSuccessCallback(List<GangFriendBean> friends);
    public delegate void GangSDKGetFriendsFailureCallback(string message);
    //添加好友
    public delegate void GangSDKAddFriendSuccessCallback();
    public delegate void GangSDKAddFriendFailureCallback(string message);
    //发邀请
    public delegate void GangSDKSendInviteMessageSuccessCallback(string message);
    public delegate void GangSDKSendInviteMessageFailureCallback(string message);

    public delegate void GangSDKOnReceivedTextMessage(string message);

    public delegate void GangSDKOnReceivedMessageHistroy(string message);

    #region native methods
    // ----------------------------------------
    // dll interface
    // ----------------------------------------
    [DllImport (LIBRARY_NAME, EntryPoint = "loginGangSDK")]
    static extern void loginGangSDK (string userid, string nickname, string headIconUrl, int gameLevel, string gameRole,string extParams,GangSDKLoginSuccessNativeCallback success, GangSDKLoginFailureNativeCallback failure);

    delegate void GangSDKLoginSuccessNativeCallback (string XLUserDataStr);
    delegate void GangSDKLoginFailureNativeCallback (string errorDomain, int errorCode, string errorDescription);

    [DllImport (LIBRARY_NAME, EntryPoint = "jumpGangSDK")]
    static extern void jumpGangSDK(bool needPauseUnity,GangSDKStartedNativeCallback startCallback, GangSDKStopedNativeCallback stopCallback);

    [DllImport (LIBRARY_NAME, EntryPoint = "jumpFriendGangSDK")]
    static extern void jumpFriendGangSDK(bool needPauseUnity,GangSDKStartedNativeCallback startCallback, GangSDKStopedNativeCallback stopCallback);

    [DllImport (LIBRARY_NAME, EntryPoint = "registerReceiverGangSDK")]
    static extern void registerReceiverGangSDK(GangSDKOnReceivedGangFriendFollowGameNative onReceivedGangFriendFollowGameNative,GangSDKOnReceivedGangFriendInviteNative onReceivedGangFriendInviteNative, GangSDKOnClickedGangFriendInviteNative onClickedGangFriendInviteNative);

    delegate void GangSDKOnReceivedGangFriendFollowGameNative(string jsonString);
    delegate void GangSDKOnReceivedGangFriendInviteNative(string jsonString);
    delegate void GangSDKOnClickedGangFriendInviteNative(string jsonString);
    
    delegate void GangSDKStartedNativeCallback ();
    delegate void GangSDKStopedNativeCallback ();

    [DllImport (LIBRARY_NAME, EntryPoint = "exitGangSDK")]
    static extern void exitGangSDK(int isUnityMain);

    [DllImport (LIBRARY_NAME, EntryPoint = "getFriends")]
    static extern void getFriends(GangSDKGetFriendsSuccessNativeCallback getFriendsSuccessNativeCallback, GangSDKGetFriendsFailureNativeCallback getFriendsFailureNativeCallback);
    delegate void GangSDKGetFriendsSuccessNativeCallback(string jsonString);
    delegate void GangSDKGetFriendsFailureNativeCallback(string message);

    [DllImport (LIBRARY_NAME, EntryPoint = "addFriend")]
    static extern void addFriend(string userid ,GangSDKAddFriendSuccessNativeCallback addFriendSuccessNativeCallback, GangSDKAddFriendFailureNativeCallback addFriendFailureNativeCallback);
    delegate void GangSDKAddFriendSuccessNativeCallback(string message);
    delegate void GangSDKAddFriendFailureNativeCallback(string message);

    [DllImport (LIBRARY_NAME, EntryPoint = "sendInviteMessage")]
    static extern void sendInviteMessage(string userids, string message, GangSDKSendInviteMessageSuccessNativeCallback sendInviteMessageSuccessNativeCallback, GangSDKSendInviteMessageFailureNativeCallback sendInviteMessageFailureNativeCallback);
    delegate void GangSDKSendInviteMessageSuccessNativeCallback(string message);
    delegate void GangSDKSendInviteMessageFailureNativeCallback(string message);

    [DllImport (LIBRARY_NAME, EntryPoint = "showFriendList")]
    static extern void showFriendList(bool needPauseUnity,GangSDKStartedNativeCallback startCallback, GangSDKStopedNativeCallback stopCallback);



    #endregion

    public static GangSDKLoginSuccessCallback loginSuccessCallBack;
    public static GangSDKLoginFailureCallback loginFailureCallBack;

    public static GangSDKStartedCallback startedCallback;
    public static GangSDKStopedCallback stopedCallback;

    public static GangSDKOnReceivedGangFriendFollowGame onReceivedGangFriendFollowGame;
    public static GangSDKOnReceivedGangFriendInvite onReceivedGangFriendInvite;
    public static GangSDKOnClickedGangFriendInvite onClickedGangFriendInvite;

    public static GangSDKOnReceivedTextMessage gangSDKOnReceivedTextMessage;
    public static GangSDKOnReceivedMessageHistroy gangSDKOnReceivedMessageHistroy;

    /// <summary>
    /// Raises the loging success native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKLoginSuccessNativeCallback))]
    private static void gangSDKLoginSuccessNativeCallback(string XLUserDataStr)
    {
      isInited = true;

      if (loginSuccessCallBack != null) {
        if (IsMainThread) {
          loginSuccessCallBack(XLUserDataStr);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            loginSuccessCallBack(XLUserDataStr);
          }, null);
        } else {
          loginSuccessCallBack(XLUserDataStr);
        }
      }
    }

    /// <summary>
    /// Raises the loging failure native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKLoginFailureNativeCallback))]
    private static void gangSDKLoginFailureNativeCallback (string errorDomain, int errorCode, string errorDescription)
    {
      if (loginFailureCallBack != null) {
        if (IsMainThread) {
          loginFailureCallBack(errorDomain, errorCode, errorDescription);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            loginFailureCallBack(errorDomain, errorCode, errorDescription);
          }, null);
        } else {
          loginFailureCallBack(errorDomain, errorCode, errorDescription);
        }
      }
    }

    /// <summary>
    /// Raises the started native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKStartedNativeCallback))]
    private static void gangSDKStartedNativeCallback()
    {
      if (startedCallback != null) {
        if (IsMainThread) {
          startedCallback();
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            startedCallback();
          }, null);
        } else {
          startedCallback();
        }
      }
    }

    /// <summary>
    /// Raises the stoped native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKStopedNativeCallback))]
    private static void gangSDKStopedNativeCallback()
    {
      Debug.Log("gangSDKStopedNativeCallback");
      if (stopedCallback != null) {
        Debug.Log("gangSDKStopedNativeCallback111");
        if (IsMainThread) {
          stopedCallback();
        } else if (uiContext != null) {
          Debug.Log("gangSDKStopedNativeCallback222");
          SynchronizationContext context=uiContext;
          Debug.Log("gangSDKStopedNativeCallback666");
          context.Post((object state) =>{
            Debug.Log("gangSDKStopedNativeCallback555");
            stopedCallback();
          }, null);
          Debug.Log("gangSDKStopedNativeCallback333");
        } else {
          Debug.Log("gangSDKStopedNativeCallback444");
          stopedCallback();
        }
      }
    }

    
    
    /// <summary>
    /// Raises the get friends success native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKGetFriendsSuccessNativeCallback))]
    private static void gangSDKGetFriendsSuccessNativeCallback(string jsonString)
    {
      if (getFriendsSuccessCallback != null) {
        
         List<GangFriendBean> friendBeans = new List<GangFriendBean>();
        if (jsonString.StartsWith("[",System.StringComparison.Ordinal)){
          var frindsDics=(List<object>)jsonStringToObject(jsonString);
          foreach( var d in frindsDics){
            if(d is Dictionary<string, object>){
              var dic=(Dictionary<string, object>)d;
              GangFriendBean bean=new GangFriendBean();
              bean.init(dic);
              friendBeans.Add(bean);
            }
          }
        } else if(jsonString.StartsWith("{",System.StringComparison.Ordinal)){
          var dictionary=(Dictionary<string, object>)jsonStringToObject(jsonString);
          if(dictionary.ContainsKey("data")){
            var frindsDics=(List<object>)dictionary["data"];
            foreach( var d in frindsDics){
              if(d is Dictionary<string, object>){
                var dic=(Dictionary<string, object>)d;
                GangFriendBean bean=new GangFriendBean();
                bean.init(dic);
                friendBeans.Add(bean);
              }
            }
          }
        } else {
          Debug.Log("GangSDK.getFriendList ==> the data from server is error.");
        }

        if (IsMainThread) {
          getFriendsSuccessCallback(friendBeans);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            getFriendsSuccessCallback(friendBeans);
          }, null);
        } else {
          getFriendsSuccessCallback(friendBeans);
        }
      }
    }

    /// <summary>
    /// Raises the get friends failure native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKGetFriendsFailureNativeCallback))]
    private static void gangSDKGetFriendsFailureNativeCallback(string message)
    {
      if (getFriendsFailureCallback != null) {
        if (IsMainThread) {
          getFriendsFailureCallback(message);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            getFriendsFailureCallback(message);
          }, null);
        } else {
          getFriendsFailureCallback(message);
        }
      }
    }

    /// <summary>
    /// Raises the add friend success native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKAddFriendSuccessNativeCallback))]
    private static void gangSDKAddFriendSuccessNativeCallback(string message)
    {
      if (addFriendSuccessCallback != null) {
        if (IsMainThread) {
          addFriendSuccessCallback();
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            addFriendSuccessCallback();
          }, null);
        } else {
          addFriendSuccessCallback();
        }
      }
    }

    /// <summary>
    /// Raises the add friend failure native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKAddFriendFailureNativeCallback))]
    private static void gangSDKAddFriendFailureNativeCallback(string message)
    {
      if (addFriendFailureCallback != null) {
        if (IsMainThread) {
          addFriendFailureCallback(message);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            addFriendFailureCallback(message);
          }, null);
        } else {
          addFriendFailureCallback(message);
        }
      }
    }


    /// <summary>
    /// Raises the send invite message success native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKSendInviteMessageSuccessNativeCallback))]
    private static void gangSDKSendInviteMessageSuccessNativeCallback(string message)
    {
      if (sendInviteMessageSuccessCallback != null) {
        if (IsMainThread) {
          sendInviteMessageSuccessCallback(message);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            sendInviteMessageSuccessCallback(message);
          }, null);
        } else {
          sendInviteMessageSuccessCallback(message);
        }
      }
    }

    /// <summary>
    /// Raises the send invite message failure native callback event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKSendInviteMessageFailureNativeCallback))]
    private static void gangSDKSendInviteMessageFailureNativeCallback(string message)
    {
      if (sendInviteMessageFailureCallback != null) {
        if (IsMainThread) {
          sendInviteMessageFailureCallback(message);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            sendInviteMessageFailureCallback(message);
          }, null);
        } else {
          sendInviteMessageFailureCallback(message);
        }
      }
    }

    /// <summary>
    /// Raises the received gang friend follow game event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKOnReceivedGangFriendFollowGameNative))]
    private static void gangSDKOnReceivedGangFriendFollowGameNative(string jsonString)
    {
      if (onReceivedGangFriendFollowGame != null) {
        GangFriendFollowGameBean bean = new GangFriendFollowGameBean();
        bean.init((Dictionary<string, object>)jsonStringToObject(jsonString));
        if (IsMainThread) {
          onReceivedGangFriendFollowGame(bean);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            onReceivedGangFriendFollowGame(bean);
          }, null);
        } else {
          onReceivedGangFriendFollowGame(bean);
        }
      }
    }

    /// <summary>
    /// Raises the received gang friend invite event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKOnReceivedGangFriendInviteNative))]
    private static void gangSDKOnReceivedGangFriendInviteNative(string jsonString)
    {
      if (onReceivedGangFriendInvite != null) {
        GangFriendInviteBean bean = new GangFriendInviteBean();
        bean.init((Dictionary<string, object>)jsonStringToObject(jsonString));
        if (IsMainThread) {
          onReceivedGangFriendInvite(bean);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            onReceivedGangFriendInvite(bean);
          }, null);
        } else {
          onReceivedGangFriendInvite(bean);
        }
      }
    }

    /// <summary>
    /// Raises the clicked gang friend invite event.
    /// </summary>
    [MonoPInvokeCallback (typeof (GangSDKOnClickedGangFriendInviteNative))]
    private static void gangSDKOnClickedGangFriendInviteNative(string jsonString)
    {
      if (onClickedGangFriendInvite != null) {
        GangFriendInviteBean bean = new GangFriendInviteBean();
        bean.init((Dictionary<string, object>)jsonStringToObject(jsonString));
        if (IsMainThread) {
          onClickedGangFriendInvite(bean);
        } else if (uiContext != null) {
          uiContext.Post((object state) =>{
            onClickedGangFriendInvite(bean);
          }, null);
        } else {
          onClickedGangFriendInvite(bean);
        }
      }
    }

    private static bool isInited=false;
    private static SynchronizationContext uiContext;

    public static void OnApplicationPause (bool pauseStatus)
    {
      Debug.Log("GangSDKUnity OnApplicationPause: " + IsMainThread);
      if (pauseStatus) {
        uiContext = null;
      } else {
        uiContext = SynchronizationContext.Current;
      }
    }

    public static void init(string appkey, string iOSResourceBundleIdentifier, bool showDebug)
    {
      Debug.Log("GangSDKUnity init");
      uiContext = SynchronizationContext.Current;
#if UNITY_ANDROID && !UNITY_EDITOR
      using (var androidJavaClass = new AndroidJavaClass ("com.qm.gangsdkunity.GangSDKUnity")) {
        androidJavaClass.CallStatic("initGangSDK",appkey);
      }
#endif
    }

    public static void login(string userid, string nickname, string headIconUrl, int gameLevel, string gameRole, Dictionary<string, object> extParams, GangSDKLoginSuccessCallback success, GangSDKLoginFailureCallback failure)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        loginSuccessCallBack = success;
        loginFailureCallBack = failure;
        string extParamsStr =objectToJsonString(extParams);
        loginGangSDK(userid, nickname, headIconUrl, gameLevel, gameRole,extParamsStr, gangSDKLoginSuccessNativeCallback, gangSDKLoginFailureNativeCallback);

        registerReceiverGangSDK(gangSDKOnReceivedGangFriendFollowGameNative, gangSDKOnReceivedGangFriendInviteNative, gangSDKOnClickedGangFriendInviteNative);
#endif
    }

    public static void SendTextMessage(string message,int channeltype,GangSDKOnReceivedTextMessage gangSDKTextMessage)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        gangSDKOnReceivedTextMessage = gangSDKTextMessage;
        using (var androidJavaClass = new AndroidJavaClass ("com.qm.gangsdkunity.GangSDKUnity")) {
        androidJavaClass.CallStatic("sendMessage",message,channeltype);
      }
#endif
    }

    public static void SendMessageHistroy(int consortiaId,int channelType,int pageSize,GangSDKOnReceivedMessageHistroy gangSDKMessageHistroy){
#if UNITY_ANDROID && !UNITY_EDITOR
      gangSDKOnReceivedMessageHistroy = gangSDKMessageHistroy;
      using (var androidJavaClass = new AndroidJavaClass ("com.qm.gangsdkunity.GangSDKUnity")) {
       androidJavaClass.CallStatic("getMessageHistory",consortiaId,channelType,pageSize);
     }
#endif
    }

    public static void start(bool needPauseUnity,GangSDKStartedCallback started, GangSDKStopedCallback stoped)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        if (started != null) {
          startedCallback = started;
        }
        if(stoped != null) {
          stopedCallback = stoped;
        }
        if (isInited)
        {
          jumpGangSDK(needPauseUnity,gangSDKStartedNativeCallback, gangSDKStopedNativeCallback);
        }
        else
        {
          Debug.Log("GangSDK login failed. Please call login method to login first.");
        }

#endif
    }

    public static void startFriend(bool needPauseUnity,GangSDKStartedCallback started, GangSDKStopedCallback stoped)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
      if (started != null) {
        startedCallback = started;
      }
      if(stoped != null) {
        stopedCallback = stoped;
      }
      if (isInited)
      {
        jumpFriendGangSDK(needPauseUnity,gangSDKStartedNativeCallback, gangSDKStopedNativeCallback);
      }
      else
      {
        Debug.Log("GangSDK login failed. Please call login method to login first.");
      }

#endif
    }

    public static void startFriendList(bool needPauseUnity, GangSDKStartedCallback started, GangSDKStopedCallback stoped)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        if (started != null) {
          startedCallback = started;
        }
        if(stoped != null) {
          stopedCallback = stoped;
        }

        if (isInited)
        {
          showFriendList(needPauseUnity,gangSDKStartedNativeCallback, gangSDKStopedNativeCallback);
        }
        else
        {
          Debug.Log("GangSDK login failed. Please call login method to login first.");
        }
#endif
    }

    public static void start(bool needPauseUnity)
    {
        start( needPauseUnity, null, null);
    }

    public static void startFriend(bool needPauseUnity)
    {
        startFriend( needPauseUnity, null, null);
    }

    public static void start()
    {
      start(true);
    }

    public static void startFriend()
    {
      startFriend(true);
    }

    public static void exit()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        using (var androidJavaClass = new AndroidJavaClass ("com.qm.gangsdkunity.GangSDKUnity")) {             
         androidJavaClass.CallStatic("exitGangSDK");
        }
#endif
    }

    // getFriendsSuccessCallback
    private static GangSDKGetFriendsSuccessCallback getFriendsSuccessCallback;
    private static GangSDKGetFriendsFailureCallback getFriendsFailureCallback;
    public static void getFriendList(GangSDKGetFriendsSuccessCallback successCallback, GangSDKGetFriendsFailureCallback failureCallback)
    {
      getFriendsSuccessCallback = successCallback;
      getFriendsFailureCallback = failureCallback;
#if UNITY_ANDROID && !UNITY_EDITOR
      getFriends(gangSDKGetFriendsSuccessNativeCallback, gangSDKGetFriendsFailureNativeCallback);
#endif
    }

    // addFriendSuccessCallback
    private static GangSDKAddFriendSuccessCallback addFriendSuccessCallback;
    private static GangSDKAddFriendFailureCallback addFriendFailureCallback;
    public static void addFriend(string friendid, GangSDKAddFriendSuccessCallback successCallback, GangSDKAddFriendFailureCallback failureCallback)
    {
      addFriendSuccessCallback = successCallback;
      addFriendFailureCallback = failureCallback;
#if UNITY_ANDROID && !UNITY_EDITOR
      addFriend(friendid, gangSDKAddFriendSuccessNativeCallback, gangSDKAddFriendFailureNativeCallback);
#endif
    }

    // sendInviteMessageSuccessCallback
    private static GangSDKSendInviteMessageSuccessCallback sendInviteMessageSuccessCallback;
    private static GangSDKSendInviteMessageFailureCallback sendInviteMessageFailureCallback;
    public static void sendMessage(List<string> userids, GangFriendInviteBean message, GangSDKSendInviteMessageSuccessCallback successCallback, GangSDKSendInviteMessageFailureCallback failureCallback)
    {
      string useridsStr = "";
      for (int i = 0; i < userids.Count; i++)
      {
        string tempid = userids[i];
        useridsStr += tempid;
        if (i != userids.Count - 1)
        {
          useridsStr += ",";
        }
      }
      string messageStr = objectToJsonString(message.toDictionary());
      Debug.Log("sendInviteMessage:" + messageStr);
      sendInviteMessageSuccessCallback = successCallback;
      sendInviteMessageFailureCallback = failureCallback;
#if UNITY_ANDROID && !UNITY_EDITOR
      sendInviteMessage(useridsStr, messageStr, gangSDKSendInviteMessageSuccessNativeCallback, gangSDKSendInviteMessageFailureNativeCallback);
#endif
    }

    public static void fixiPhoneX()
    {
    }

    public static void initAliPay(string alipayScheme)
    {
    }

    #region json methods
    public static string objectToJsonString(object value)
    {
      if(value==null){
        return null;
      }
      return Json.Serialize(value);
    }

    public static object jsonStringToObject(string JsonData)
    {
      if(JsonData==null){
        return null;
      }
      return Json.Deserialize(JsonData);
    }
    #endregion
  }
}
