/*
 * Builds client requests to the game's web services and hands them to WebManager coroutines from
 * one persistent Unity object. Most public methods fill a fresh LitJson object with their own
 * fields, then pass it through GenBaseRequestData, which adds shared version, client, user, game,
 * device and channel fields. The resulting JSON string and a service name are then passed to
 * WebManager.SendWebRequest. A few senders use WWWForm bodies, or the GenGangsdk builders with
 * SendGangsdkWebRequest, instead. Two callbacks are parked on WebManager fields before their
 * request starts. The class also runs a restartable 180-second timer that shows an in-game panel
 * while the player is still seated in a room.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System;
using LitJson;
using System.Linq;

/// <summary>
/// A singleton MonoBehaviour. Coroutines started here run on this component, so they stop if its
/// GameObject is destroyed or deactivated; that is why the first instance is kept alive across
/// scene loads.
/// </summary>
public class WebSendMessage : MonoBehaviour
{
   /// <summary>
   /// Set by the first Awake to run. Until a scene containing this component has loaded, it stays
   /// null, and Instance() returns null.
   /// </summary>
   private static WebSendMessage instance = null;
   /// <summary>
   /// Returns the stored singleton, which need not be the object a method is running on.
   /// SendLoginInBackground and the WWWForm senders route through it explicitly.
   /// </summary>
   public static WebSendMessage Instance()
   {
      return instance;
   }
    /// <summary>
    /// The first instance claims the slot and survives scene changes. Any later copy, such as one
    /// in a scene that loads again, destroys its own GameObject, so only one sender keeps timers
    /// and coroutines running.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Silently logs in again from saved PlayerPrefs. The string "defaultValue" marks a missing
    /// key, and all three of account, password and logintype must be present or nothing is sent.
    /// </summary>
    public void SendLoginInBackground()
    {
        string userAccount = PlayerPrefs.GetString("account", "defaultValue");
        string userPassword = PlayerPrefs.GetString("password", "defaultValue");
        string loginType = PlayerPrefs.GetString("logintype", "defaultValue");
        if (userAccount != "defaultValue" && userPassword != "defaultValue" && loginType != "defaultValue")
        {
            // logintype is stored as a string. int.Parse throws FormatException if the saved value
            // is not an integer, and the request is then never sent.
            int type = int.Parse(loginType);
            // The stored password goes to SendLoginService, which hashes it. sex is sent as 0 on
            // this path.
            Instance().SendLoginService(userAccount, userPassword, type, 0);
        }
    }

    /// <summary>
    /// Cancels a pending ShowSuspendedDlg that CheckUserSuspended scheduled. Invoke and
    /// CancelInvoke match by method-name string, so renaming ShowSuspendedDlg would silently break
    /// both.
    /// </summary>
    public void StopCheckUserSuspended()
    {
        CancelInvoke("ShowSuspendedDlg");
    }

    /// <summary>
    /// Unlike most senders here, it passes serviceCallback through to
    /// WebManager.SendWebRequestWithCallBack. The body holds only the base fields.
    /// </summary>
    public void SendPreDestroyService(WebManager.ServiceCallback serviceCallback)
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequestWithCallBack(jsonString, "PreDestroyService", serviceCallback));
    }

    /// <summary>
    /// type and code are sent as given alongside the base fields, and the reply is routed to
    /// serviceCallback.
    /// </summary>
    public void SendDestroyService(int type, string code, WebManager.ServiceCallback serviceCallback)
    {
        JsonData jd = new JsonData();
        jd["type"] = type;
        jd["code"] = code;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequestWithCallBack(jsonString, "DestroyService", serviceCallback));
    }

    /// <summary>
    /// type is fixed at 1 here, whereas SendDestroyService lets the caller choose it. phonenum is
    /// sent unvalidated.
    /// </summary>
    public void SendDestroyCodeService(string phonenum, WebManager.ServiceCallback serviceCallback)
    {
        JsonData jd = new JsonData();
        jd["type"] = 1;
        jd["phonenum"] = phonenum;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequestWithCallBack(jsonString, "DestroyCodeService", serviceCallback));
    }

    /// <summary>
    /// Each call restarts a 3-minute countdown, but only while the player is in a room (roomid &gt;
    /// 0), in a game scene and listed as a room member. CancelInvoke drops any pending timer first,
    /// so repeated calls push the dialog back instead of stacking several. If the conditions fail,
    /// an already pending timer is left running.
    /// </summary>
    public void CheckUserSuspended()
    {
        if (NetManager.Instance().userData.curRoomData.roomid > 0
            && CommonFunc.IsInGameScene()
            && NetManager.Instance().userData.GetCurRoomMemberData() != null)
        {
            CancelInvoke("ShowSuspendedDlg");
            float delay = 3 * 60; //180 秒
            Invoke("ShowSuspendedDlg", delay);
        }
    }

    /// <summary>
    /// Runs when the timer fires and re-checks the same three conditions, because the player may
    /// have left the room or the scene during the 180-second wait.
    /// </summary>
    void ShowSuspendedDlg()
    {
        if (NetManager.Instance().userData.curRoomData.roomid > 0
            && CommonFunc.IsInGameScene()
            && NetManager.Instance().userData.GetCurRoomMemberData() != null)
        {
            // Requires an active object named Canvas in the scene. If there is none, reading
            // transform on the null result of GameObject.Find throws.
            Transform canvas = GameObject.Find("Canvas").transform;
            Transform trans = canvas.Find("CheckUserSuspend");
            // If Canvas already has a child named CheckUserSuspend, the method stops and creates
            // nothing.
            if (trans != null)
            {
                return;
            }
            GameObject infoPanel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/CheckUserSuspend"));
            // Passing false keeps the prefab's local layout relative to the canvas rather than
            // preserving its world position.
            infoPanel.transform.SetParent(canvas, false);
        }
    }

    /// <summary>
    /// Mutates the caller's JsonData in place and returns it serialized. version, clienttype, udid
    /// and channel are always written and overwrite same-named caller fields. userid is added only
    /// when the id is positive, so requests made before login carry none. gameid comes from
    /// userData only if the caller has not set it, so SendGetRecommendGameRecordService and
    /// SendGetGameSourceVersion keep their own game id.
    /// </summary>
    public string GenBaseRequestData(JsonData jsonData)
    {
        jsonData["version"] = NetManager.Instance().systemConfigData.version;
        jsonData["clienttype"] = NetDefine.GetClientType();
        if (NetManager.Instance().userData.userid > 0)
        {
            jsonData["userid"] = NetManager.Instance().userData.userid;
        }
        // Keys is safe here because the indexer writes above have already made jsonData a JSON
        // object. For SendGetGameSourceVersion(5) the key exists, so 5 is kept.
        if (!jsonData.Keys.Contains("gameid")) {
            jsonData["gameid"] = NetManager.Instance().userData.gameid;
        }
        jsonData["udid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["channel"] = CommonFunc.GetChannel();

        // Serializes with JsonMapper. Keys appear in insertion order, so caller fields come before
        // the base fields.
        return JsonMapper.ToJson(jsonData);
    }

    //发起登陆的请求
    public void SendLoginService(string userAccount, string userPassword, int logintype, int sex)
    {
        // Builds the login body. The channel fields are added only when known, the password passes
        // through MD5Encrypt.Encrypt before sending, and fromtype repeats the client type that
        // GenBaseRequestData also writes as clienttype.
        JsonData jd = new JsonData();

        // SplashCtrl.mobchannel_new is a static read at call time. If it is null or empty, the key
        // is left out.
        if (!string.IsNullOrEmpty(SplashCtrl.mobchannel_new))
            jd["mobchannel_new"] = SplashCtrl.mobchannel_new;
        // A missing mobchannel pref comes back as the "defaultValue" sentinel and is mapped to
        // null. A missing value and an empty stored value therefore both leave out
        // mobchannel_install.
        string mobchannel = PlayerPrefs.GetString("mobchannel", "defaultValue");
        if (mobchannel == "defaultValue")
            mobchannel = null;
        if (!string.IsNullOrEmpty(mobchannel))
            jd["mobchannel_install"] = mobchannel;
        jd["username"] = userAccount;
        jd["sex"] = sex;
        jd["password"] = MD5Encrypt.Encrypt(userPassword);
        jd["fromtype"] = NetDefine.GetClientType();
        jd["logintype"] = logintype;

        string jsonString = GenBaseRequestData(jd);
        // No callback is passed, so nothing is returned to this method's caller.
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "LoginService"));
    }
    /// <summary>
    /// roomclassid is written as the long 0L, and limit asks for 18 rooms per page.
    /// SendGetRoomListService(2) yields {"roomclassid":0,"page":2,"limit":18,...} followed by the
    /// base fields.
    /// </summary>
    public void SendGetRoomListService(int page)
    {
        JsonData jd = new JsonData();
        jd["roomclassid"] = 0L;
        jd["page"] = page;
        jd["limit"] = 18;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetRoomListService"));
    }

    //获取全部的房间列表
    public void SendGetAllRoomListServer(int page){
        // Same body as SendGetRoomListService; only the service name GetAllRoomListService
        // differs.
        JsonData jd = new JsonData();
        jd["roomclassid"] = 0L;
        jd["page"] = page;
        jd["limit"] = 18;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetAllRoomListService"));
    }

    /// <summary>
    /// Has no fields of its own; the body is just what GenBaseRequestData adds.
    /// </summary>
    public void SendFastJoinRoomService()
    {
        JsonData jd = new JsonData();

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "FastJoinRoomService"));
    }

    /// <summary>
    /// roomid is a long here, while the other room calls take int. pwd is sent as given, without
    /// MD5Encrypt, unlike the account passwords.
    /// </summary>
    public void SendJoinRoomService(long roomid, string pwd)
    {
        JsonData jd = new JsonData();
        jd["roomid"] = roomid;
        jd["password"] = pwd;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "JoinRoomService"));
    }

    public void SendShareRewardService()
    {
        JsonData jd = new JsonData();

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ShareRewardService"));
    }

    /// <summary>
    /// The target goes under targetuserid, while the caller's own id still goes in userid once
    /// logged in.
    /// </summary>
    public void SendGetUserRoomInfoService(int targetUserid)
    {
        JsonData jd = new JsonData();
        jd["targetuserid"] = targetUserid;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetUserRoomInfoService"));
    }

    public void SendGetGiftListService()
    {
        JsonData jd = new JsonData();

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGiftListService"));
    }

    /// <summary>
    /// Same body as SendGetUserRoomInfoService, sent to QueryUserInfoService instead.
    /// </summary>
    public void SendQueryUserInfoService(int targetUserid)
    {
        JsonData jd = new JsonData();
        jd["targetuserid"] = targetUserid;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "QueryUserInfoService"));
    }

    /// <summary>
    /// isused is sent as a JSON boolean, not as 0 or 1.
    /// </summary>
    public void SendUpdateGoodsUseService(int id, bool isused)
    {
        JsonData jd = new JsonData();
        jd["goodsid"] = id;
        jd["isused"] = isused;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "UpdateGoodsUseService"));
    }

    public void SendBuyGoodsService(int goodsid, int goodsnum)
    {
        JsonData jd = new JsonData();
        jd["goodsid"] = goodsid;
        jd["goodsnum"] = goodsnum;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "BuyGoodsService"));
    }

    /// <summary>
    /// goodsclassid is fixed at 0, matching SendGetGoodsListService.
    /// </summary>
    public void SendGetMyGoodsListService()
    {
        JsonData jd = new JsonData();
        jd["goodsclassid"] = 0;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetMyGoodsListService"));
    }

    public void SendGetChargeInfoService()
    {
        JsonData jd = new JsonData();

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetChargeInfoService"));
    }
    public void SendGetVIPInfoService()
    {
        JsonData jd = new JsonData();

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetVipInfoService"));
    }
    /// <summary>
    /// VIPid goes out as lowercase vipid. paymoney is sent as the int the caller passed, with no
    /// unit conversion here.
    /// </summary>
    public void SendCreateVipPayOrderService(int paytype,int VIPid, int paymoney)
    {
        JsonData jd = new JsonData();
        jd["paytype"] = paytype;
        jd["vipid"] = VIPid;
        jd["paymoney"] = paymoney;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "CreateVipPayOrderService"));
    }
    public void SendGetGoodsListService() //获取商品列表
    {
        JsonData jd = new JsonData();
        jd["goodsclassid"] = 0; //暂时只获取0商品

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGoodsListService"));
    }

    /// <summary>
    /// The password passes through MD5Encrypt.Encrypt, as for login. invitationcode is left out
    /// only when InvitorCode is null, so an empty string is still sent.
    /// </summary>
    public void SendRegisterService(string username, string password, string nickname, int logintype, int sex, string InvitorCode = null)
    {
        JsonData jd = new JsonData();
        jd["username"] = username;
        jd["password"] = MD5Encrypt.Encrypt(password);
        jd["nickname"] = nickname;
        jd["sex"] = sex;
        jd["logintype"] = logintype;
        if(InvitorCode != null)
            jd["invitationcode"] = InvitorCode;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "RegisterService"));
    }

    //玩家坐下，站着请求
    public void SendSeatService(int roomid, bool isSeat)
    {
        // isseat is a JSON boolean and no seat number is sent. SendSeatChoiceService, by contrast,
        // always sends isseat true plus seatnum.
        JsonData jd = new JsonData();

        jd["roomid"] = roomid;
        jd["isseat"] = isSeat;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "SeatService"));
    }

    //玩家准备请求
    public void SendReadyService(int roomid, bool isReady)
    {
        // This overload lets the caller set isready either way and sends no isbot key.
        JsonData jd = new JsonData();

        jd["roomid"] = roomid;
        jd["isready"] = isReady;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ReadyService"));
    }

    /// <summary>
    /// The roomid-only overload always sends isready true and adds isbot true. It shares the
    /// ReadyService endpoint with the two-argument version.
    /// </summary>
    public void SendReadyService(int roomid)
    {
        JsonData jd = new JsonData();
        jd["isready"] = true;
        jd["roomid"] = roomid;
        jd["isbot"] = true;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ReadyService"));
    }

    //选座位
    public void SendSeatChoiceService(int roomid, int seatnum)
    {
        // isseat is hard-wired to true, so this path can only sit the player down, at the chosen
        // seatnum.
        JsonData jd = new JsonData();

        jd["roomid"] = roomid;
        jd["isseat"] = true;
        jd["seatnum"] = seatnum;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "SeatChoiceService"));
    }

    //获取围观列表
    public void SendGetLookerListService(int roomid)
    {
        // Sends only the room id under roomid. The requesting user is identified by the base
        // fields.
        JsonData jd = new JsonData();
        jd["roomid"] = roomid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetLookerListService"));
    }
    //获取个人游戏记录
    public void SendGetUserGameRecordService(int page)
    {
        // limit is fixed at 10 records per page, unlike the 18 used by the room lists.
        JsonData jd = new JsonData();
        jd["page"] = page;
        jd["limit"] = 10;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetUserGameRecordService"));
    }

    //绑定邀请码
    public void SendBindInvitationCodeService(string invitationcode)
    {
        // invitationcode is sent as given. The same key is set optionally at registration by
        // SendRegisterService.
        JsonData jd = new JsonData();
        jd["invitationcode"] = invitationcode;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "BindInvitationCodeService"));
    }
    public void SendqueryInvitationCodeService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "queryInvitationCodeService"));
    }

    /// <summary>
    /// costtype is fixed at 2 here, while SendSignUpRaceService takes it from the caller.
    /// </summary>
    public void SendBuyGameReport(int recordID)
    {
        JsonData jd = new JsonData();
        jd["recordid"] = recordID;
        jd["costtype"] = 2;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "BuyGameReport"));
    }

    public void SendGetGameCostItems()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGameCostItems"));
    }

    public void SendGetGameConfigService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGameConfigService"));
    }

    /// <summary>
    /// rankType is sent under the key sorttype.
    /// </summary>
    public void SendGetGameSortedListService(int rankType)
    {
        JsonData jd = new JsonData();
        jd["sorttype"] = rankType;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGameSortedListService"));
    }

    //修改昵称
    public void SendModifyNicknameService(string strNickname)
    {
        // strNickname is sent unchanged. No length or content check happens here.
        JsonData jd = new JsonData();
        jd["nickname"] = strNickname;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ModifyNicknameService"));
    }

    /// <summary>
    /// roomInfo is sent as a single string under roominfo. The service name is SendLouderService,
    /// including the Send prefix.
    /// </summary>
    public void SendLouderService(string message, string roomInfo)
    {
        JsonData jd = new JsonData();
        jd["message"] = message;
        jd["roominfo"] = roomInfo;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "SendLouderService"));
    }

    /// <summary>
    /// roomid is read from curRoomData at call time rather than passed in, so the gift carries
    /// whatever room the user data currently holds.
    /// </summary>
    public void SendSendGiftService(int giftid, int targetUserid)
    {
        JsonData jd = new JsonData();
        jd["giftid"] = giftid;
        jd["targetuserid"] = targetUserid;
        jd["roomid"] = NetManager.Instance().userData.curRoomData.roomid;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "SendGiftService"));
    }

    /// <summary>
    /// Like the gift request, it takes roomid from curRoomData at call time. Only the target is a
    /// parameter.
    /// </summary>
    public void SendKickUserService(int kickuserid)
    {
        JsonData jd = new JsonData();

        jd["roomid"] = NetManager.Instance().userData.curRoomData.roomid;
        jd["kickuserid"] = kickuserid;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "KickUserService"));
    }

    /// <summary>
    /// Skips the request entirely when NetManager reports the loudspeaker client is not connected.
    /// Nothing tells the caller that no request went out.
    /// </summary>
    public void SendCheckUserInRoomService()
    {
        if (!NetManager.Instance().IsLoudspeakerClientConnected())
        {
            return;
        }
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "CheckUserInRoomService"));
    }

    /// <summary>
    /// Only the new password is hashed. checkcode is sent as entered, and userid appears only if
    /// the player is already logged in.
    /// </summary>
    public void SendForgetPwdService(string strMobileNum, string strPwd, string checkcode)
    {
        JsonData jd = new JsonData();
        jd["phonenum"] = strMobileNum;
        jd["newpwd"] = MD5Encrypt.Encrypt(strPwd);
        jd["checkcode"] = checkcode;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ForgetPwdService"));
    }

    public void SendGetGameUrlListService()
    {
        JsonData jd = new JsonData();

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGameUrlListService"));
    }

    /// <summary>
    /// Schedules SendGetGameUrlListService 5 seconds later by method name. Each call adds another
    /// pending invocation, and nothing in this class cancels them.
    /// </summary>
    public void SendGetGameUrlListServiceDelay()
    {
        Invoke("SendGetGameUrlListService", 5);
    }

    /// <summary>
    /// Carries the same optional mobchannel_new and mobchannel_install fields as SendLoginService,
    /// built by the same sentinel-and-empty check.
    /// </summary>
    public void SendGetSysConfigService()
    {
        JsonData jd = new JsonData();
        if (!string.IsNullOrEmpty(SplashCtrl.mobchannel_new))
            jd["mobchannel_new"] = SplashCtrl.mobchannel_new;
        string mobchannel = PlayerPrefs.GetString("mobchannel", "defaultValue");
        if (mobchannel == "defaultValue")
            mobchannel = null;
        if (!string.IsNullOrEmpty(mobchannel))
            jd["mobchannel_install"] = mobchannel;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetSysConfigService"));
    }

    /// <summary>
    /// The three coordinates go out as floats exactly as passed; nothing here validates or rounds
    /// them.
    /// </summary>
    public void SendUpdateLocationService(float latitude, float longitude, float altitude)
    {
        JsonData jd = new JsonData();

        jd["latitude"] = latitude;
        jd["longitude"] = longitude;
        jd["altitude"] = altitude;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "UpdateLocationService"));
    }

    //创建房间请求
    public void SendCreateRoomService(string strRoomName, int gameMode, int bountyMode, int teammode,
                                      int maxMemberCount, int roundTime, string strRoomPwd = "")
    {
        // bountyid is included only when bountyMode > 0, so zero or a negative value sends no
        // bounty. roomclassid is the long 0L, as in the room lists. password is always sent, as an
        // empty string when none is given.
        JsonData jd = new JsonData();

        jd["title"] = strRoomName;
        jd["roomclassid"] = 0L;
        jd["maxnum"] = maxMemberCount;
        jd["timeout"] = roundTime;
        jd["gamemode"] = gameMode;
        if (bountyMode > 0)
        {
            jd["bountyid"] = bountyMode;
        }
        jd["teammode"] = teammode;
        jd["password"] = strRoomPwd;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "CreateRoomService"));
    }

    //创建充值订单
    public void SendCreatePayOrderService(int paytype, int chargeid, int paymoney)
    {
        // Mirrors SendCreateVipPayOrderService but sends chargeid where that method sends vipid.
        JsonData jd = new JsonData();
        jd["paytype"] = paytype;
        jd["chargeid"] = chargeid;
        jd["paymoney"] = paymoney;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "CreatePayOrderService"));
    }
    //玩家修改密码
    public void SendModifyPwdService(string strOld, string strNew)
    {
        // Both the old and the new password pass through MD5Encrypt.Encrypt before sending, as
        // they do at login and registration.
        JsonData jd = new JsonData();
        jd["oldpwd"] = MD5Encrypt.Encrypt(strOld);
        jd["newpwd"] = MD5Encrypt.Encrypt(strNew);

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ModifyPwdService"));
    }
    public void SendBindPhonenumService(string phoneNum, string checkcode)
    {
        // phoneNum and checkcode go out unchanged, under the same keys SendForgetPwdService uses.
        JsonData jd = new JsonData();
        jd["phonenum"] = phoneNum;
        jd["checkcode"] = checkcode;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "BindPhonenumService"));
    }
    //玩家改头像
    public void SendModifyIconService(string url)
    {
        // url is sent as given under iconurl. This method uploads nothing itself.
        JsonData jd = new JsonData();
        jd["iconurl"] = url;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ModifyIconService"));
    }
    public void SendQueryRecentOnlineUsers()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "QueryRecentOnlineUsers"));
    }
    /// <summary>
    /// targetUserids is one string, not a JSON array, so several ids have to be packed into it by
    /// the caller. The endpoint name is the singular InviteUserService.
    /// </summary>
    public void SendInviteUsers(string targetUserids, string nickname, string gamename, int roomid, string password, string roomname, int invitetype)
    {
        JsonData jd = new JsonData();
        jd["targetuserids"] = targetUserids;
        jd["nickname"] = nickname;
        jd["gamename"] = gamename;
        jd["roomid"] = roomid;
        jd["password"] = password;
        jd["roomname"] = roomname;
        jd["invitetype"] = invitetype;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "InviteUserService"));
    }
    public void SendUpdateInviteStateService(int inviteid, int invitestate)
    {
        JsonData jd = new JsonData();
        // Both values are ints sent as given; the meaning of each invitestate number is not
        // defined here.
        jd["inviteid"] = inviteid;
        jd["invitestate"] = invitestate;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "UpdateInviteStateService"));
    }
    /// <summary>
    /// Sends only when logged in (userid &gt; 0).
    /// </summary>
    public void SendChangeActiveService(bool bPause)
    {
        if (NetManager.Instance().userData.userid > 0)
        {
            JsonData jd = new JsonData();
            // bPause true becomes actived 1, and false becomes 0.
            jd["actived"] = bPause ? 1 : 0;
            string jsonString = GenBaseRequestData(jd);
            StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ChangeActiveService"));
        }
    }
    /// <summary>
    /// Uses a WWWForm body instead of GenBaseRequestData, so only boardGameId and userId are sent,
    /// with userId sent even when it is 0. The request goes through SendBoardWebRequest on the
    /// singleton.
    /// </summary>
    public void SendGetGameUnlockCost(int boardGameId)
    {
        WWWForm form = new WWWForm();
        form.AddField("boardGameId", boardGameId);
        form.AddField("userId", NetManager.Instance().userData.userid);
        Instance().SendBoardWebRequest(form, "encyclopaedia/GetGameUnlockCost");
    }
    /// <summary>
    /// The callback is stored in a single WebManager field before the request starts. A second call
    /// before the reply arrives replaces the first caller's callback.
    /// </summary>
    public void SendCheckGameUnlocked(int boardGameId, Action callback)
    {
        WebManager.Instance().RecvCheckGameUnlockedSuccessCallback = callback;
        WWWForm form = new WWWForm();
        form.AddField("boardGameId", boardGameId);
        form.AddField("userId", NetManager.Instance().userData.userid);
        Instance().SendBoardWebRequest(form, "encyclopaedia/CheckGameUnlocked");
    }
    /// <summary>
    /// Follows the same single-field callback pattern as SendCheckGameUnlocked, but the callback
    /// takes an int. The gameid set here is kept by GenBaseRequestData instead of being replaced by
    /// the current game.
    /// </summary>
    public void SendGetGameSourceVersion(int gameId, Action<int> callback)
    {
        WebManager.Instance().GetGameSourceVersionSuccessCallback = callback;
        JsonData jd = new JsonData();
        jd["gameid"] = gameId;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGameSourceVersion"));
    }
    public void SendStoneToGoldExchangeService(int stonenum)
    {
        JsonData jd = new JsonData();
        jd["stonenum"] = stonenum;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "StoneToGoldExchangeService"));
    }

    public void SendBuyGameService(int gameid, int buytype)
    {
        JsonData jd = new JsonData();
        // The gameid argument is sent under the key gamelaunchid, not gameid.
        jd["gamelaunchid"] = gameid;
        jd["buytype"] = buytype;    //对应ClientConstValue:ECostTypeItem
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "BuyGameService"));
    }

    //发送邀请
    public void SendInviteRecentService(string nickname, string gamename, int roomid, string password, string roomname, int invitetype)
    {
        // Carries the same fields as SendInviteUsers except targetuserids, which this request does
        // not send.
        JsonData jd = new JsonData();
        jd["nickname"] = nickname;
        jd["gamename"] = gamename;
        jd["roomid"] = roomid;
        jd["password"] = password;
        jd["roomname"] = roomname;
        jd["invitetype"] = invitetype;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "InviteRecentService"));
    }

    //获取当前的红点数据
    public void SendGetRedPointService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetRedPointService"));
    }

    /// <summary>
    /// These honor and achievement calls use service names without the Service suffix
    /// (GetAllUserHonor, ActiveUserHonor, and so on), unlike most calls above.
    /// </summary>
    public void SendGetAllUserHonorService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetAllUserHonor"));
    }
    public void SendActiveUserHonorService(int honorid)
    {
        JsonData jd = new JsonData();
        jd["honorid"] = honorid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ActiveUserHonor"));
    }
    public void SendGetAllUserAchievementService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetAllUserAchievement"));
    }
    public void SendActiveAchievementService(int achievementid)
    {
        JsonData jd = new JsonData();
        jd["achievementid"] = achievementid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ActiveAchievement"));
    }
    /// <summary>
    /// pageType is sent as type. The gameid set here survives GenBaseRequestData's default.
    /// </summary>
    public void SendGetRecommendGameRecordService(int pageType, int gameid)
    {
        JsonData jd = new JsonData();
        jd["type"] = pageType;
        jd["gameid"] = gameid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetRecommendGameRecordService"));
    }
    /// <summary>
    /// As in SendBuyGameReport, costtype is fixed at 2. strTitle goes out under comment.
    /// </summary>
    public void SendRecommendGameReport(int recordid, string strTitle)
    {
        JsonData jd = new JsonData();
        jd["recordid"] = recordid;
        jd["costtype"] = 2;
        jd["comment"] = strTitle;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "RecommendGameReport"));
    }
    /// <summary>
    /// recordid and step are sent as given. SendAddGameRecordComment sends the same pair plus the
    /// comment text.
    /// </summary>
    public void SendAddGameRecordSupport(int recordid, int step)
    {
        JsonData jd = new JsonData();
        jd["recordid"] = recordid;
        jd["step"] = step;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AddGameRecordSupport"));
    }
    public void SendAddGameRecordComment(int recordid, int step, string comment)
    {
        JsonData jd = new JsonData();
        jd["recordid"] = recordid;
        jd["step"] = step;
        jd["comment"] = comment;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AddGameRecordComment"));
    }
    public void SendAddGameRecordPlay(int recordid)
    {
        JsonData jd = new JsonData();
        jd["recordid"] = recordid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AddGameRecordPlay"));
    }
    public void SendGetGameRecordInfoService(int recordid)
    {
        JsonData jd = new JsonData();
        jd["recordid"] = recordid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGameRecordInfoService"));
    }
    public void SendGetRaceListService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetRaceListService"));
    }
    /// <summary>
    /// costType comes from the caller here, unlike the fixed 2 in the report purchases.
    /// </summary>
    public void SendSignUpRaceService(int raceid, int costType)
    {
        JsonData jd = new JsonData();
        jd["raceid"] = raceid;
        jd["costtype"] = costType;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "SignUpRaceService"));
    }
    public void SendStartRaceService(int raceid)
    {
        JsonData jd = new JsonData();
        jd["raceid"] = raceid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "StartRaceService"));
    }
    /// <summary>
    /// raceid comes from userData.competitionRaceID rather than a parameter, so that field must be
    /// set before calling. roomclassid is a plain int here, not the long 0L used by the room lists.
    /// </summary>
    public void SendGetRaceRoomListService(int roomclassid = 0)
    {
        JsonData jd = new JsonData();
        jd["roomclassid"] = roomclassid;
        jd["raceid"] = NetManager.Instance().userData.competitionRaceID;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetRaceRoomListService"));
    }
    public void SendGetRaceGroupService(int raceid)
    {
        JsonData jd = new JsonData();
        jd["raceid"] = raceid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetRaceGroupService"));
    }
    public void SendGetRaceRewardService(int raceid, int rewardid)
    {
        JsonData jd = new JsonData();
        jd["raceid"] = raceid;
        jd["rewardid"] = rewardid;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetRaceRewardService"));
    }
    /// <summary>
    /// gameids must not be null. Each id is appended in order with Add, which makes gameidsItem a
    /// JSON array, so [3, 7] becomes "gameIds":[3,7]. The keys in this body are camelCase, unlike
    /// the lowercase keys elsewhere.
    /// </summary>
    public void SendQuickMatchSerivce(List<int> gameids, int rivalLevel, int gameBountyLevel)
    {
        JsonData jd = new JsonData();

        JsonData gameidsItem = new JsonData();

        for (int i = 0; i < gameids.Count; i++)
        {
            gameidsItem.Add(gameids[i]);
        }

        jd["gameIds"] = gameidsItem;
        jd["rivalLevel"] = rivalLevel;
        jd["gameBountyLevel"] = gameBountyLevel;

        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "QuickMatchSerivce"));
    }
    public void SendGetQuickMatchInfo()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetQuickMatchInfo"));
    }
    public void SendCancleMatchService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "CancleMatchService"));
    }
    /// <summary>
    /// Each Ad sender from here to SendAdGetStandingsLose carries only the base fields; they differ
    /// solely by service name.
    /// </summary>
    public void SendAdGetStone()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AdGetStone"));
    }
    public void SendAdGetStandings()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AdGetStandings"));
    }
    public void SendAdGetCount()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AdGetCount"));
    }
    public void SendAdGetGold()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AdGetGold"));
    }
    public void SendAdCanGetGold()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AdCanGetGold"));
    }
    public void SendAdGetStandingsWin()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AdGetStandingsWin"));
    }
    public void SendAdGetStandingsLose()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "AdGetStandingsLose"));
    }
    public void SendReGameService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "ReGameService"));
    }
    /// <summary>
    /// dayInWeek is sent as passed under a camelCase key, with no range check here.
    /// </summary>
    public void SendSignInService(int dayInWeek)
    {
        JsonData jd = new JsonData();
        jd["dayInWeek"] = dayInWeek;
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "SignInService"));
    }
    public void SendQuerySignInService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "QuerySignInService"));
    }
    /// <summary>
    /// Apart from typeclass, the body holds only the base fields.
    /// </summary>
    public void SendNoMoreTips()
    {
        JsonData jd = new JsonData();
        jd["typeclass"] = 1;      //标识免费豆领取弹窗
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "NoMoreTips"));
    }
    public void SendGetFreeGold()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetFreeGold"));
    }
    public void SendGetSysGift()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetSysGift"));
    }
    public void SendGetGameCardInfoService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetGameCardInfoService"));
    }
    public void SendGetMyGameCardNumService()
    {
        JsonData jd = new JsonData();
        string jsonString = GenBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendWebRequest(jsonString, "GetMyGameCardNumService"));
    }
    /// <summary>
    /// Forwards the caller's form and service to WebManager unchanged. No base fields are added.
    /// </summary>
    public void SendUpLoadTextureRequest(WWWForm form, string service)
    {
        StartCoroutine(WebManager.Instance().SendUpLoadTextureRequest(form, service));
    }
    /// <summary>
    /// panelName defaults to null and is forwarded as is. SendGetGameUnlockCost and
    /// SendCheckGameUnlocked leave it unset.
    /// </summary>
    public void SendBoardWebRequest(WWWForm form, string service, string panelName = null)
    {
        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, service, panelName));
    }

    /// <summary>
    /// Builds the body for the friend and chat endpoints without GenBaseRequestData. gameid is
    /// overwritten with the fixed 68 even if the caller set one, platform is always android and
    /// version is the fixed 1.3.0. userid is written even when it is 0, and no udid, channel or
    /// clienttype is added.
    /// </summary>
    public string GenGangsdkBaseRequestData(JsonData jsonData)
    {
        //这是gangsdk接口的随便一个固定ganggameid和platform
        jsonData["gameid"] = 68;
        jsonData["platform"] = "android";
        jsonData["packagename"] = Application.identifier;
        jsonData["version"] = "1.3.0";
        jsonData["userid"] = NetManager.Instance().userData.userid;

        return JsonMapper.ToJson(jsonData);
    }

    /// <summary>
    /// Builds the body for user/LoginService. One device identifier fills udid, deviceid and
    /// gangudid, and userData's id is sent as gameuserid. nickname and iconurl are copied as they
    /// stand at call time.
    /// </summary>
    public string GenGangsdkLoginRequestData(JsonData jsonData)
    {
        jsonData["version"] = "1.3.0";
        jsonData["nickname"] = NetManager.Instance().userData.nickname;
        jsonData["iconurl"] = NetManager.Instance().userData.iconurl;
        jsonData["gamekey"] = "YOUR_GAME_KEY";
        jsonData["gameuserid"] = NetManager.Instance().userData.userid;
        jsonData["udid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["deviceid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["ganggameid"] = 68;
        jsonData["gangudid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["gangplatform"] = "android";
        jsonData["platform"] = "android";
        jsonData["packagename"] = Application.identifier;

        return JsonMapper.ToJson(jsonData);
    }

    /// <summary>
    /// Goes through SendGangsdkWebRequest with path-style service names such as friend/..., not the
    /// plain names used with SendWebRequest.
    /// </summary>
    public void SendGangsdkGetFriendListRequest()
    {
        JsonData jd = new JsonData();
        string jsonString = GenGangsdkBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(jsonString, "friend/GetFriendListFromGameService"));
    }

    //请求好友
    public void SendAddFriendForGameServiceRequest(string friendid)
    {
        // friendid is a string here but an int in the message calls below.
        JsonData jd = new JsonData();
        jd["friendid"] = friendid;
        string jsonString = GenGangsdkBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(jsonString, "friend/AddFriendForGameService"));
    }

    //获取聊天好友列表
    public void SendGangsdkGetChatListRequest()
    {
        JsonData jd = new JsonData();
        string jsonString = GenGangsdkBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(jsonString, "friend/GetFriendChatListFromGameService"));
    }
    //获取好友聊天记录
    public void SendGangsdkGetFriendMessageRequest(int friendid)
    {
        // Takes the friend id as an int and sends it with only the Gangsdk base fields.
        JsonData jd = new JsonData();
        jd["friendid"] = friendid;
        string jsonString = GenGangsdkBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(jsonString, "friend/GetFriendMessageListFromGameService"));
    }
    //发送信息给好友
    public void SendGangsdkMessageRequestRequest(int friendid, int messagetype, string message = null, int voicetime = 0)
    {
        // message is left out only when null, so an empty string is still sent. voicetime is left
        // out only when it is 0. messagetype is always sent.
        JsonData jd = new JsonData();
        jd["friendid"] = friendid;
        jd["messagetype"] = messagetype;
        if (message != null)
        {
            jd["message"] = message;
        }
        if (voicetime != 0)
        {
            jd["voicetime"] = voicetime;
        }
        string jsonString = GenGangsdkBaseRequestData(jd);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(jsonString, "friend/SendMessageFromGameService"));
    }

    #region gangsdk接口
    //登陆接口
    public void SendGangsdkLoginRequest()
    {
        // Uses GenGangsdkLoginRequestData instead of the base builder, so the body carries the
        // profile and device fields that builder sets.
        JsonData jd = new JsonData();
        string jsonString = GenGangsdkLoginRequestData(jd);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(jsonString, "user/LoginService"));
    }
    #endregion gangsdk接口
}
