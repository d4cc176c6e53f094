/*
 * Connects the game to an Android push plugin. The static methods call the Java class loaded in
 * initMiPush, so initMiPush must run before any of them or plugin is still unset. Results come
 * back as JSON strings to onMessageReceived, which turns the numeric cmd and result fields into
 * enums and raises the static pushCallback event for subscribers. The component stays across scene
 * loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class XLMiPush : MonoBehaviour
{
    /// <summary>
    /// Values must match the integers in the cmd field of incoming JSON; onMessageReceived maps any
    /// integer not listed here to UNKNOWN.
    /// </summary>
    public enum XLMiPushCMD
    {
        UNKNOWN = 0,
        REGISTER = 1,
        SET_ALIAS = 2,
        UNSET_ALIAS = 3,
        SET_ACCOUNT = 4,
        UNSET_ACCOUNT = 5,
        SUBSCRIBE_TOPIC = 6,
        UNSUBSCRIBE_TOPIC = 7,
        SET_ACCEPT_TIME = 8,
        PassThroughMessage = 9,
        NotificationClicked = 10,
        NotificationArrived = 11,
        PermissionDenied = 12,
    }

    /// <summary>
    /// Only 0 counts as SUCCESS; every other integer result is read as FAIL.
    /// </summary>
    public enum XLMiPushResult
    {
        SUCCESS = 0,
        FAIL = 1
    }

    public delegate void MiPushCallback(XLMiPushCMD cmd, XLMiPushResult result, Dictionary<string, object> data);

    private static XLMiPush instance;

    /// <summary>
    /// Static, so subscribers receive messages whichever instance gets them.
    /// </summary>
    public static event MiPushCallback pushCallback;

    static AndroidJavaClass plugin;

    static XLMiPush()
    {
    }

    private XLMiPush()
    {
    }

    /// <summary>
    /// Only the first instance is stored in instance, but every instance is kept across scene
    /// loads.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Parses a JSON object with integer cmd and result fields and an optional data object. For
    /// example {"cmd":2,"result":5,"data":{}} becomes SET_ALIAS with FAIL.
    /// </summary>
    void onMessageReceived(string paramsStr)
    {
        Debug.Log("onMessageReceived:" + paramsStr);

        object obj = XLJson.Json.Deserialize(paramsStr);
        bool arrived = false;

        if (obj is Dictionary<string, object>)
        {
            Dictionary<string, object> Params = (Dictionary<string, object>)obj;
            if (Params.ContainsKey("cmd") && Params.ContainsKey("result"))
            {
                object cmdObject = Params["cmd"];
                object resultObject = Params["result"];

                // Both values must deserialize as boxed int; any other type skips the message.
                if ((cmdObject is int) && (resultObject is int))
                {
                    XLMiPushCMD cmd = XLMiPushCMD.UNKNOWN;
                    switch ((int)cmdObject)
                    {
                        case (int)XLMiPushCMD.REGISTER:
                            cmd = XLMiPushCMD.REGISTER;
                            break;
                        case (int)XLMiPushCMD.SET_ALIAS:
                            cmd = XLMiPushCMD.SET_ALIAS;
                            break;
                        case (int)XLMiPushCMD.UNSET_ALIAS:
                            cmd = XLMiPushCMD.UNSET_ALIAS;
                            break;
                        case (int)XLMiPushCMD.SET_ACCOUNT:
                            cmd = XLMiPushCMD.SET_ACCOUNT;
                            break;
                        case (int)XLMiPushCMD.UNSET_ACCOUNT:
                            cmd = XLMiPushCMD.UNSET_ACCOUNT;
                            break;
                        case (int)XLMiPushCMD.SUBSCRIBE_TOPIC:
                            cmd = XLMiPushCMD.SUBSCRIBE_TOPIC;
                            break;
                        case (int)XLMiPushCMD.UNSUBSCRIBE_TOPIC:
                            cmd = XLMiPushCMD.UNSUBSCRIBE_TOPIC;
                            break;
                        case (int)XLMiPushCMD.SET_ACCEPT_TIME:
                            cmd = XLMiPushCMD.SET_ACCEPT_TIME;
                            break;
                        case (int)XLMiPushCMD.PassThroughMessage:
                            cmd = XLMiPushCMD.PassThroughMessage;
                            break;
                        case (int)XLMiPushCMD.NotificationClicked:
                            cmd = XLMiPushCMD.NotificationClicked;
                            break;
                        case (int)XLMiPushCMD.NotificationArrived:
                            cmd = XLMiPushCMD.NotificationArrived;
                            break;
                        case (int)XLMiPushCMD.PermissionDenied:
                            cmd = XLMiPushCMD.PermissionDenied;
                            break;
                        case (int)XLMiPushCMD.UNKNOWN:
                        default:
                            cmd = XLMiPushCMD.UNKNOWN;
                            break;
                    }

                    XLMiPushResult result;
                    if ((int)resultObject == (int)XLMiPushResult.SUCCESS)
                    {
                        result = XLMiPushResult.SUCCESS;
                    }
                    else
                    {
                        result = XLMiPushResult.FAIL;
                    }

                    Dictionary<string, object> data = null;
                    if (Params.ContainsKey("data"))
                    {
                        object dataObject = Params["data"];
                        if (dataObject is Dictionary<string, object>)
                        {
                            data = (Dictionary<string, object>)dataObject;
                            // The event fires only when data is present and is a JSON object; a
                            // message without data, or with a non-object data field, leads to the
                            // warning below.
                            pushCallback(cmd, result, data);
                            arrived = true;
                        } 
                    }
                }
            }
        }
        if (!arrived)
        {
            Debug.LogWarning("XLMiPush parse data error.");
        }
    }

    /// <summary>
    /// Creates the Java class handle that every other static method uses, then passes it the app
    /// credentials.
    /// </summary>
    public static void initMiPush(string appId, string appKey)
    {
        plugin = new AndroidJavaClass("com.xl.mipush.XLMiPush");
        plugin.CallStatic("initMiPush", appId, appKey);
    }

    public static void setAlias(string alias)
    {
        plugin.CallStatic("setAlias", alias);
    }

    public static void unsetAlias(string alias)
    {
        plugin.CallStatic("unsetAlias", alias);
    }

    public static void setAccount(string account)
    {
        plugin.CallStatic("setAccount", account);
    }

    public static void unsetAccount(string account)
    {
        plugin.CallStatic("unsetAccount", account);
    }

    public static void subscribe(string topic)
    {
        plugin.CallStatic("subscribe", topic);
    }

    public static void unsubscribe(string topic)
    {
        plugin.CallStatic("unsubscribe", topic);
    }

    /// <summary>
    /// Asks the plugin to open the app's settings page.
    /// </summary>
    public static void showAppSetting()
    {
        plugin.CallStatic("showAppSetting");
    }
}
