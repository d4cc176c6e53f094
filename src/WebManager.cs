/*
 * Acts as the client-side gateway between the game's UI and several HTTP back ends: the main
 * encrypted API, a second domain for the encyclopaedia, advertising and infomation paths, a
 * verification-code endpoint and the Gangsdk friend endpoint. Callers start one of the Send
 * coroutines with a service name; the coroutine posts the request, waits, and hands the
 * UnityWebRequest to a matching Handle method. Each Handle method closes the loading dialog and
 * maps network, HTTP and server status codes to messages. On success it switches on the service
 * name to a Recv_ method. The Recv_ methods decode the payload, write it into the shared
 * NetManager.Instance().userData or systemConfigData, and then find open dialogs by hierarchy path
 * to refresh them. Failures route through HandleFailedMsg to the RecvFailed_ methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// A plain class, not a MonoBehaviour, so the Send coroutines below do nothing until a caller runs
/// them with StartCoroutine on some MonoBehaviour. The handlers run inside that coroutine after its
/// yield, on Unity's main thread, which is why they can search the scene with GameObject.Find and
/// call UI components directly. The state kept between calls lives in the public fields further
/// down, reached through the lazily created Instance().
/// </summary>
public class WebManager {
	/// <summary>
	/// Root for the main API. SendWebRequest, SendWebRequestWithCallback and
	/// SendUpLoadTextureRequest append a service constant to it. Each constant in the block below
	/// is therefore used twice: as the URL suffix sent to the server, and as the case label that
	/// HandleRequestWithWWW and HandleFailedMsg switch on.
	/// </summary>
	public const string BaseURL = "http://api.boardgame.example/waoapi/";
	/// <summary>
	/// A constant's value, not its name, is what travels and what the switches compare. Changing a
	/// value renames the endpoint and the dispatch key together. Two constants with the same value
	/// cannot both appear as case labels in one switch, because the compiler rejects duplicate
	/// labels.
	/// </summary>
	public const string PreDestroyService = "PreDestroyService";//注销账号:前置
	public const string DestroyService = "DestroyService";//注销账号
	public const string DestroyCodeService = "DestroyCodeService";//注销账号
	public const string LoginService = "LoginService";//登录
	public const string RegisterService = "RegisterService";//注册
	public const string ModifyPwdService = "ModifyPwdService"; //修改密码
	public const string ForgetPwdService = "ForgetPwdService"; //找回密码
	public const string ModifyNicknameService = "ModifyNicknameService";//修改昵称
	public const string ModifyIconService = "ModifyIconService";//修改头像
	public const string QueryUserInfoService = "QueryUserInfoService";//玩家信息查询
	public const string BindPhonenumService = "BindPhonenumService";//绑定手机号
	public const string SendLouderService = "SendLouderService";//发送扩音器消息
	public const string CreateRoomService = "CreateRoomService";//发送创建房间请求
	public const string JoinRoomService = "JoinRoomService";//发送加入房间请求
	public const string FastJoinRoomService = "FastJoinRoomService"; //免费房/密码房快速加入
	public const string ReadyService = "ReadyService";  //准备请求
	public const string KickUserService = "KickUserService"; //踢人服务
	public const string SeatService = "SeatService";//请求入座服务
	public const string SeatChoiceService = "SeatChoiceService";//请求选择座位服务
	public const string GetRoomListService = "GetRoomListService";//获得房间列表服务
	public const string GetLookerListService = "GetLookerListService"; //获取房间围观者列表服务
	public const string CheckUserInRoomService = "CheckUserInRoomService"; //检查玩家是否已在房间服务
	public const string ShareRewardService = "ShareRewardService"; //领取分享奖励

	/// <summary>
	/// These three record services are dispatched to Recv_GetUserGameRecord, Recv_BuyGameReport and
	/// Recv_GetGameCostItems. The last of these expects an array whose first two entries carry the
	/// costs.
	/// </summary>
	public const string GetUserGameRecordService = "GetUserGameRecordService";  //获取我的游戏战报
	public const string BuyGameReport = "BuyGameReport"; //购买回放
	public const string GetGameCostItems = "GetGameCostItems"; //获取战报出售的报价信息

	/// <summary>
	/// Success goes to GlobalListener.FollowAndGetUserRoomInfoSuccess with the decrypted data, and
	/// failure goes to FollowAndGetUserRoomInfoFailure. Both outcomes therefore leave WebManager
	/// through GlobalListener.
	/// </summary>
	public const string GetUserRoomInfoService = "GetUserRoomInfoService"; //通过userid获取玩家房间信息（服务器中无此接口

	public const string UpdateLocationService = "UpdateLocationService"; //上传玩家的位置信息
	public const string BindInvitationCodeService = "BindInvitationCodeService"; //绑定邀请码
	/// <summary>
	/// Its value begins with a lowercase letter, unlike its neighbours. String case labels compare
	/// exactly, so the value must stay as written for Recv_QueryInvitationCodeService to be
	/// reached.
	/// </summary>
	public const string QueryInvitationCodeService = "queryInvitationCodeService"; //查询是否绑定邀请码
	public const string GetGoodsListService = "GetGoodsListService";  //获取商城物品列表
	public const string BuyGoodsService = "BuyGoodsService"; //购买物品
	public const string UpdateGoodsUseService = "UpdateGoodsUseService";  //修改物品使用
	public const string GetMyGoodsListService = "GetMyGoodsListService";  //获取本人物品列表
	public const string GetGiftListService = "GetGiftListService";  //获取玩家礼物列表
	public const string SendGiftService = "SendGiftService";  //发送礼物
	public const string GetChargeInfoService = "GetChargeInfoService";  //获取充值信息
	public const string CreatePayOrderService = "CreatePayOrderService"; //创建支付单
	/// <summary>
	/// The value spells Vip where the constant name has VIP. Only the value reaches the server and
	/// the switch.
	/// </summary>
	public const string GetVIPInfoService = "GetVipInfoService";  //获得VIP会员列表
	public const string CreateVIPPayOrderService = "CreateVipPayOrderService"; //创建VIP支付单

	/// <summary>
	/// These four values drop the Service suffix that the constant names carry; the values are what
	/// the requests use.
	/// </summary>
	public const string GetAllUserHonorService = "GetAllUserHonor";//获取该用户所有的称号
	public const string ActiveUserHonorService = "ActiveUserHonor";//激活称号
	public const string GetAllUserAchievementService = "GetAllUserAchievement";//获取该用户所有的成就
	public const string ActiveAchievementService = "ActiveAchievement";//领取成就

	public const string GetRecommendGameRecordService = "GetRecommendGameRecordService";  //获取游戏战报
	public const string RecommendGameReport = "RecommendGameReport";//申请查看战报
	public const string AddGameRecordSupport = "AddGameRecordSupport";//给当前攻略点赞
	public const string AddGameRecordComment = "AddGameRecordComment";//给当前攻略评论
	public const string AddGameRecordPlay = "AddGameRecordPlay";//当前用户播放攻略自动添加播放量

	/// <summary>
	/// Recv_GetGameRecordInfoService handles this service and also starts a replay download. On
	/// failure, HandleFailedMsg clears tempCopyText and the clipboard.
	/// </summary>
	public const string GetGameRecordInfoService = "GetGameRecordInfoService";
	public const string GetGameConfigService = "GetGameConfigService";
	public const string GetGameSortedListService = "GetGameSortedListService";
	/// <summary>
	/// GetSysConfigService and GetGameUrlListService are among the seven services that
	/// SendWebRequest posts without the loading dialog. A failed GetGameUrlListService is also the
	/// one case where HandleFailedMsg shows no message.
	/// </summary>
	public const string GetSysConfigService = "GetSysConfigService";
	public const string GetGameUrlListService = "GetGameUrlListService";
	public const string FileUpload = "FileUpload";//上传文件
	public const string QueryRecentOnlineUsers = "QueryRecentOnlineUsers";  //玩家间邀请

	public const string InviteUserService = "InviteUserService";  //玩家间邀请开桌游戏
	public const string UpdateInviteStateService = "UpdateInviteStateService";  //更新玩家间邀请的状态
	public const string ChangeActiveService = "ChangeActiveService";  //设置玩家活跃状态
	public const string BuyGameService = "BuyGameService";  //购买游戏
	public const string StoneToGoldExchangeService = "StoneToGoldExchangeService";  //钻石兑换金币
	public const string InviteRecentService = "InviteRecentService"; //邀请最近进入房间的人

	/// <summary>
	/// Separate root for the friend endpoints. SendGangsdkWebRequest appends the values below,
	/// which already include a friend/ or user/ path segment. Their replies go through
	/// HandleGangsdkRequestWithWWW instead of HandleRequestWithWWW.
	/// </summary>
	public const string GangsdkBaseUrl = "http://service.gangsdk.com/gangsdk/api/";
	public const string GetFriendListFromGameService = "friend/GetFriendListFromGameService";  //获得好友列表
	public const string GetFriendChatListFromGameService = "friend/GetFriendChatListFromGameService";  //获得好友聊天列表
	public const string GetFriendMessageListFromGameService = "friend/GetFriendMessageListFromGameService";  //获得好友聊天信息
	public const string SendMessageFromGameService = "friend/SendMessageFromGameService";  //发送聊天信息
	public const string AddFriendForGameService = "friend/AddFriendForGameService";  //添加好友
	/// <summary>
	/// Its value, user/LoginService, differs from LoginService, so the two never collide in a
	/// switch. This one is handled only in HandleGangsdkRequestWithWWW.
	/// </summary>
	public const string GangSdkLoginService = "user/LoginService";//登录

	/// <summary>
	/// Race replies fill userData.competitionInfoList and competitionGroupInfoList.
	/// GetRaceRoomListService reuses the ordinary room-list parser.
	/// </summary>
	public const string GetRaceListService = "GetRaceListService"; //获取赛事列表
	public const string SignUpRaceService = "SignUpRaceService"; //赛事报名
	public const string StartRaceService = "StartRaceService"; //开始赛事
	public const string GetRaceRoomListService = "GetRaceRoomListService"; //获得赛事房间供围观
	public const string GetRaceGroupService = "GetRaceGroupService"; //获得赛事分组
	public const string GetRaceRewardService = "GetRaceRewardService";//领取比赛奖励

    /// <summary>
    /// The spellings QuickMatchSerivce and CancleMatchService are part of the string values. They
    /// must stay as written to match the server and the switch labels.
    /// </summary>
    public const string QuickMatchSerivce = "QuickMatchSerivce";   //快速比赛
    public const string GetQuickMatchInfo = "GetQuickMatchInfo";   //获取快速比赛信息
    public const string CancleMatchService = "CancleMatchService";  //取消快速比赛

    /// <summary>
    /// Most ad-reward replies hand an amount from the decrypted data to CommonFunc.ShowAdRewardDlg.
    /// AdGetStandingsWin and AdGetStandingsLose instead close the GameOverConfirmDlg and fire
    /// CommonFunc.RecvAdGetStandingsCallback.
    /// </summary>
    public const string AdGetStone = "AdGetStone";  //广告获取钻石
	public const string AdGetStandings = "AdGetStandings";  //广告抵消战力
	public const string AdGetCount = "AdGetCount";  //广告可领次数
	public const string AdGetGold = "AdGetGold";  //金币奖励
	public const string AdCanGetGold = "AdCanGetGold";  //是否可以金币进入游戏
	public const string GetFreeGold = "GetFreeGold";  //免费领取金币
	public const string GetSysGift="GetSysGift"; //领取系统礼品

	public const string GetMyGameCardNumService = "GetMyGameCardNumService"; //获取用户局卡
	public const string GetGameCardInfoService = "GetGameCardInfoService";
	public const string AdGetStandingsWin = "AdGetStandingsWin";  //广告战力加倍
	public const string AdGetStandingsLose = "AdGetStandingsLose";  //广告战力保护
	public const string ReGameService = "ReGameService"; //主动发起再来一局
	public const string NoMoreTips="NoMoreTips"; //不再记录超时未准备

	/// <summary>
	/// Sign-in replies are shown in a SignIn dialog. It is looked up first under the reused hall UI
	/// and then under Personal.
	/// </summary>
	public const string SignInService = "SignInService";  //签到
	public const string QuerySignInService = "QuerySignInService";  //查询签到

	/// <summary>
	/// UnityWebRequest.timeout is measured in seconds, so both regular requests and uploads give up
	/// after 30 seconds.
	/// </summary>
	public const int TimeOut = 30;
	public const int UpLoadTimeOut = 30;
	public const int CountInPage = 18;

	/// <summary>
	/// IsAutoLogin is a one-shot flag. Recv_Login and RecvFailed_LoginService each clear it, then
	/// tell the SplashCtrl under /Canvas/Image whether the automatic login worked, in place of
	/// driving the normal login dialog.
	/// </summary>
	public bool IsAutoLogin = false;
	public bool IsAutoLoginSuccess = false;

	/// <summary>
	/// Root for the encyclopaedia, advertising and infomation paths below. SendBoardWebRequest
	/// posts plain WWWForm data to it without encryption, but replies still go through
	/// HandleRequestWithWWW. Their Recv_ handlers read the data field as a JSON object directly
	/// rather than through GetJsonData.
	/// </summary>
	public const string BoardDomain = "http://api.boardgame.example/BoardGame/";
	public const string GetBoardGamesInfo = "encyclopaedia/GetBoardGamesInfo"; //获得游戏列表
	public const string GetAds = "advertising/GetAds"; //获得广告列表
	public const string FuzzySearchByName = "encyclopaedia/FuzzySearchByName"; //模糊搜索
	public const string GetBoardGameInfo = "encyclopaedia/GetBoardGameInfo"; //获得游戏详情
	public const string GetBoardGameInner = "encyclopaedia/GetBoardGameInner"; //进入游戏界面
	public const string GetBoardGameComments = "encyclopaedia/GetBoardGameComments"; //获取玩家对游戏的评论
	public const string GetBoardGamesInfoCount = "encyclopaedia/GetBoardGamesInfoCount"; //玩家游戏总数统计

	public const string RecommendBoardGame = "encyclopaedia/RecommendBoardGame"; //获取安利游戏

	public const string CommentOnBoardGame = "encyclopaedia/CommentOnBoardGame"; //评论游戏

	public const string GetInfomations = "infomation/GetInfomations"; //获得资讯列表
	public const string GetInfomationsComments = "infomation/GetInfomationsComments"; //获取玩家对资讯的评论
	public const string CommentOnInfomation = "infomation/CommentOnInfomation"; //评论资讯

	/// <summary>
	/// These two encyclopaedia paths are answered through Recv_GetGameUnlockCost and
	/// Recv_CheckGameUnlocked. Both also read data as a plain object.
	/// </summary>
	public const string GetGameUnlockCost = "encyclopaedia/GetGameUnlockCost"; //获取游戏解锁&购买信息
	public const string CheckGameUnlocked = "encyclopaedia/CheckGameUnlocked"; //检查游戏是否解锁

	/// <summary>
	/// The first sourceversion entry of the reply is handed to GetGameSourceVersionSuccessCallback.
	/// </summary>
	public const string GetGameSourceVersion = "GetGameSourceVersion"; //获取游戏资源版本

	/// <summary>
	/// The reply needs both recommendrecordid and friendmessageid before the PK page red dot is
	/// updated.
	/// </summary>
	public const string GetRedPointService = "GetRedPointService";

	public const string GetAllRoomListService = "GetAllRoomListService"; //获得全部房间列表

	/// <summary>
	/// Root for the verification-code endpoint. SendCodeRequest appends one of the four values
	/// below. Replies go through HandleCodeRequestWithWWW, which reads the error text from message
	/// instead of msg.
	/// </summary>
	public const string CodeBaseURL = "http://api.boardgame.example/mns/";
	public const string SendCode = "SendCode";
	public const string SendForgetCode = "SendForgetCode";
	public const string SendBindPhone = "SendBindPhone";
	public const string CheckCode = "CheckCode";
	/// <summary>
	/// Chooses which dialog receives a CheckCode reply, both on success in HandleCodeRequestWithWWW
	/// and on failure in RecvFailed_CheckCode. It keeps the last value assigned, so it has to match
	/// the flow in progress before CheckCode is sent. The default routes to the Register dialog.
	/// </summary>
	public CodeType codeType = CodeType.SendAuthCode;

	public const string DefaultPassword = "123456";
	public string loginType = "";
	public string registType = "";
	public const int BoardGameCountInPage = 15;

	/// <summary>
	/// Recv_CheckUserInRoom reads gameid and infourl from this cache and clears the field at once,
	/// so it acts a single time. When set, this path takes precedence over every other use of that
	/// reply.
	/// </summary>
	public ReportCacheData reportCacheData = null;
	/// <summary>
	/// Holds copied share text. StartLoadReplay parses it and then empties it. A failed
	/// GetGameRecordInfoService also empties it, together with the clipboard.
	/// </summary>
	public string tempCopyText = "";
	/// <summary>
	/// Read in Recv_CheckUserInRoom only after reportCacheData is null, and cleared there on first
	/// use.
	/// </summary>
	public bool bCheckInRoomFromLouder; //邀请，已经在房间弹窗中判断是否在房间中，减少重复请求
	/// <summary>
	/// When true, the next JoinRoomService or FastJoinRoomService success skips parsing and calls
	/// NetManager.HandleRoomJoinNative. The flag is cleared first, so only one reply is diverted.
	/// </summary>
	public bool reJoinRoomByNative = false;
	/// <summary>
	/// Created on the first Instance() call and reused afterwards. Handlers inside the class also
	/// reach their own fields through Instance(), which returns this same object.
	/// </summary>
	private static WebManager instance = null;
	/// <summary>
	/// Invoked with no arguments by Recv_CheckGameUnlocked when data.unLocked is true. It is a
	/// single shared slot, so only whoever assigned it last is notified.
	/// </summary>
	public System.Action RecvCheckGameUnlockedSuccessCallback;
	/// <summary>
	/// Receives the first element of the sourceversion list from Recv_GetGameSourceVersion. Like
	/// the action above, it is one shared slot that each assignment overwrites.
	/// </summary>
	public System.Action<int> GetGameSourceVersionSuccessCallback;
	public static WebManager Instance()
	{
		if (instance == null) {
			instance = new WebManager();
		}
		return instance;
	}

	/// <summary>
	/// Posts to the Gangsdk endpoint as a form with two fields, gamekey and json; json holds the
	/// payload encrypted by DESEncrypt.GangsdkEncrypt. After the yield, the reply goes to
	/// HandleGangsdkRequestWithWWW. No loading dialog is shown for these calls, though the handler
	/// still closes it.
	/// </summary>
	public IEnumerator SendGangsdkWebRequest(string data, string service)
	{
		string encrypt = DESEncrypt.GangsdkEncrypt(data);
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add ("gamekey", "YOUR_GANGSDK_GAME_KEY");
		dict.Add ("json", encrypt);

		// Post with a dictionary sends the pairs as form fields. The header line below restates
		// the form content type with a UTF-8 charset.
		var www = UnityWebRequest.Post(GangsdkBaseUrl + service, dict);
		www.SetRequestHeader ("content-type", "application/x-www-form-urlencoded;charset=UTF-8");
		www.timeout = TimeOut;
		yield return www.SendWebRequest ();
		HandleGangsdkRequestWithWWW (www, service);
		// Disposed only after the handler returns, because the handler reads downloadHandler.text
		// from this object.
		www.Dispose();
	}

	/// <summary>
	/// Main-API request. The payload string is encrypted with DESEncrypt.Encrypt and posted as the
	/// raw body under a JSON content type. A loading dialog appears before the wait, except for
	/// seven quiet services. HandleRequestWithWWW closes it when the reply or error arrives, then
	/// dispatches by service name.
	/// </summary>
	public IEnumerator SendWebRequest(string data, string service)
	{
		string encrypt = DESEncrypt.Encrypt (data);
		var www = UnityWebRequest.Post(BaseURL + service, encrypt);
		www.SetRequestHeader("content-type", "application/json;charset=UTF-8");
		www.timeout = TimeOut;
		// Quiet list: GetGiftList, SendGift, UpdateInviteState, GetSysConfig, ChangeActive,
		// GetAllRoomList and GetGameUrlList post without the loading dialog. Adding a service here
		// keeps it from covering the screen; the handlers close the dialog regardless.
		if (!service.Equals (GetGiftListService) && !service.Equals (SendGiftService)
		    && !service.Equals(UpdateInviteStateService) && !service.Equals(GetSysConfigService) 
		    && !service.Equals(ChangeActiveService) && !service.Equals(GetAllRoomListService)
		    && !service.Equals(GetGameUrlListService))
		{
			CommonFunc.ShowLoadingDlg (LoadingDlg.ShowType.eNone);
		}
		yield return www.SendWebRequest ();
		HandleRequestWithWWW (www, service);
		www.Dispose();
	}

	/// <summary>
	/// Same request and loading-dialog rules as SendWebRequest, but success skips the service
	/// switch and calls serviceCallback with the decrypted data. Failure still runs
	/// HandleFailedMsg, so the per-service failure cleanup there applies to callback requests too.
	/// </summary>
	public IEnumerator SendWebRequestWithCallBack(string data, string service, ServiceCallback serviceCallback)
	{
		string encrypt = DESEncrypt.Encrypt (data);
		var www = UnityWebRequest.Post(BaseURL + service, encrypt);
		www.SetRequestHeader("content-type", "application/json;charset=UTF-8");
		www.timeout = TimeOut;
		if (!service.Equals (GetGiftListService) && !service.Equals (SendGiftService)
		    && !service.Equals(UpdateInviteStateService) && !service.Equals(GetSysConfigService) 
		    && !service.Equals(ChangeActiveService) && !service.Equals(GetAllRoomListService)
		    && !service.Equals(GetGameUrlListService))
		{
			CommonFunc.ShowLoadingDlg (LoadingDlg.ShowType.eNone);
		}
		yield return www.SendWebRequest ();
		HandleRequestWithCallback (www, service, serviceCallback);
		www.Dispose();
	}

	/// <summary>
	/// Posts a WWWForm to BoardDomain without encryption or a loading dialog. panelName matters
	/// only on failure: HandleFailedMsg passes it to RecvFailed_GetBoardGamesInfo, which uses
	/// Encyclopedia or PK to choose the panel to reset.
	/// </summary>
	public IEnumerator SendBoardWebRequest(WWWForm data, string service, string panelName = null)
	{
		var www = UnityWebRequest.Post(BoardDomain + service, data);
		www.timeout = TimeOut;
		yield return www.SendWebRequest ();
		HandleRequestWithWWW (www, service, panelName);
		www.Dispose();
	}

	/// <summary>
	/// Posts a WWWForm to the main API root without encryption, using UpLoadTimeOut. The reply is
	/// handled like any main-API reply, so FileUpload success and failure reach Recv_FileUpload and
	/// RecvFailed_FileUpload.
	/// </summary>
	public IEnumerator SendUpLoadTextureRequest(WWWForm data, string service)
    {
		var www = UnityWebRequest.Post(BaseURL + service, data);
		www.timeout = UpLoadTimeOut;
        yield return www.SendWebRequest();
        HandleRequestWithWWW(www, service);
        www.Dispose();
    }

	/// <summary>
	/// Verification-code requests post a plain WWWForm to CodeBaseURL. HandleCodeRequestWithWWW
	/// answers them with its own status handling and reads codeType for CheckCode.
	/// </summary>
	public IEnumerator SendCodeRequest(WWWForm data, string service)
	{
		var www = UnityWebRequest.Post(CodeBaseURL + service, data);
		www.timeout = TimeOut;
		yield return www.SendWebRequest ();
		HandleCodeRequestWithWWW (www, service);
		www.Dispose();
	}
    

	/// <summary>
	/// Unwraps a main-API reply. The data field holds an encrypted string, which is decrypted with
	/// DESEncrypt.Decrypt and parsed again with JsonMapper. It returns null when data is a JSON
	/// null or an empty string, so callers that index the result check for null first.
	/// </summary>
	public JsonData GetJsonData(JsonData jsonData)
	{
		// The object cast makes this a plain reference comparison against null.
		if ((object)jsonData["data"] == null) {
			return null;
		}
		else {
			// data must be a JSON string for this cast. The BoardDomain handlers, whose data is an
			// object, read it directly instead.
			string data = (string)jsonData["data"];
			if (String.IsNullOrEmpty (data)) {
				return null;
			}
			else {
				string decrypt = DESEncrypt.Decrypt (data);
				JsonData result = JsonMapper.ToObject(decrypt);
				return result;
			}
		}
	}

	/// <summary>
	/// Variant for replies whose decrypted data is a bare value, such as an order id, rather than
	/// JSON. It returns the decrypted text unparsed, and an empty string where GetJsonData would
	/// return null, so callers test it with String.IsNullOrEmpty.
	/// </summary>
	private string GetStringFromJsonData(JsonData jsonData)
	{
		if ((object)jsonData["data"] == null) {
			return "";
		}
		else {
			string data = (string)jsonData["data"];
			if (String.IsNullOrEmpty (data)) {
				return "";
			}
			else {
				string decrypt = DESEncrypt.Decrypt (data);
				return decrypt;
			}
		}
	}
	
	/// <summary>
	/// Central reply handler for SendWebRequest, SendBoardWebRequest and SendUpLoadTextureRequest.
	/// Transport failures and non-success statuses end in HandleFailedMsg or HandleErrorMsg.
	/// Success hands the whole parsed reply, data still encrypted, to the Recv_ method chosen by
	/// serviceString, and each Recv_ decides whether to call GetJsonData.
	/// </summary>
	private void HandleRequestWithWWW(UnityWebRequest www, string serviceString, string panelName = null)
	{
		// Closed first, so every branch below runs with the dialog already dismissed.
		CommonFunc.CloseLoadingDlg (LoadingDlg.ShowType.eNone);
		// isNetworkError covers failures to reach the server; isHttpError covers replies carrying
		// an HTTP error code. Both pass panelName on, unlike the server-status failures below.
		if (www.isNetworkError) {
			HandleFailedMsg(serviceString, "网络异常，请稍后再试~!", panelName);
		} else if (www.isHttpError) {
			HandleFailedMsg(serviceString, "访问服务器超时，请稍后再试~!", panelName);
		} else {
			// The body is plain JSON with at least status; msg and data are read only in the
			// branches that need them. A body that is not JSON makes JsonMapper throw here, before
			// any Recv_ runs.
			JsonData result = JsonMapper.ToObject (www.downloadHandler.text);
			// status is read as an int and cast to WebStatus. A value outside the four branches
			// below falls to the final else and shows a generic request error.
			WebStatus status = (WebStatus)((int)result ["status"]);
			if (status == WebStatus.Failed) {
				// No panelName is passed for Failed. On this path RecvFailed_GetBoardGamesInfo
				// receives null and resets neither panel.
				HandleFailedMsg (serviceString, (string)result ["msg"]);
			} else if (status == WebStatus.ServerError) {
				HandleErrorMsg (serviceString, result);
			} else if (status == WebStatus.UserUnRegist) {
				if (serviceString == LoginService) {
					Transform transReUseUI = UIRootManager.Instance.transReUseUI;
					if (transReUseUI != null) {
						Transform login = transReUseUI.transform.Find ("Login");
						if (login != null && login.GetComponent<LoginDlg> () != null) {
							login.GetComponent < LoginDlg> ().PopSetNicknameWindow ();
						}
					}
				} else {
					HandleFailedMsg(serviceString, "服务器异常，请稍后再试~!", panelName);
				}
			} else if (status == WebStatus.Success) {
				// Each case calls one Recv_ method with the full reply. FastJoinRoomService shares
				// Recv_JoinRoom with JoinRoomService. The BoardDomain paths, such as
				// encyclopaedia/GetAds, appear here as full path strings because
				// SendBoardWebRequest uses this same handler.
				switch (serviceString) {
				case PreDestroyService: {
						Recv_PreDestroy (result);
						break;
					}
				case DestroyService: {
						Recv_Destroy (result);
						break;
					}
				case DestroyCodeService:{
						Recv_DestroyCode(result);
						break;
					}
				case RegisterService: {
						Recv_Register ();
						break;
					}
				case LoginService: {
						Recv_Login (result);
						break;
					}
				case CreateRoomService: {
						Recv_CreateRoom (result);
						break;
					}
				case JoinRoomService: {
						Recv_JoinRoom (result);
						break;
					}
				case FastJoinRoomService: {
						Recv_JoinRoom (result);
						break;
					}
				case ReadyService: {
						Recv_Ready ();
						break;
					}
				case SeatChoiceService: {
						Recv_SeatChoiceService (result);
						break;
					}
				case GetRoomListService: {
						Recv_GetRoomList (result);
						break;
					}
				case GetLookerListService: {
						Recv_GetRoomLookerList (result);
						break;
					}
				case CheckUserInRoomService: {
						Recv_CheckUserInRoom (result);
						break;
					}
				case QueryUserInfoService: {
						Recv_QueryUserInfo (result);
						break;
					}
				case QueryInvitationCodeService: {
						Recv_QueryInvitationCodeService (result);
						break;
					}
				case ModifyNicknameService: {
						Recv_ModifyNickName (result);
						break;
					}
				case BindPhonenumService: {
						Recv_BindPhonenumService (result);
						break;
					}
				case BindInvitationCodeService: {
						Recv_BindInvitationCodeService (result);
						break;
					}
				case ModifyPwdService: {
						Recv_ModifyPwdService (result);
						break;
					}
				case ForgetPwdService: {
						Recv_FindPwd (result);
						break;
					}
				case GetGoodsListService: {
						Recv_GetGoodsList (result);
						break;
					}
				case BuyGoodsService: {
						Recv_BuyGoods (result);
						break;
					}
				case UpdateGoodsUseService: {
						Recv_UpdateGoodsUse (result);
						break;
					}
				case GetMyGoodsListService: {
						Recv_GetMyGoodsList (result);
						break;
					}
				case GetGiftListService: {
						Recv_GetGiftList (result);
						break;
					}
				case GetChargeInfoService: {
						Recv_GetChargeInfoList (result);
						break;
					}
				case GetVIPInfoService: {
						Recv_GetVipInfoService (result);
						break;
					}

				case CreatePayOrderService:
					{
						Recv_CreatePayOrderServiceSuccess (result);
						break;
					}
				case CreateVIPPayOrderService:
					{
						Recv_CreateVipPayOrderService (result);
						break;
					}
				case GetSysConfigService: {
						Recv_GetSystemConfig (result);
						break;
					}
				case GetGameUrlListService: {
						Recv_GetGameUrlListService (result);
						break;
					}
				case GetGameConfigService: {
						Recv_GetGameConfigService (result);
						break;
					}
				case GetGameSortedListService: {
						Recv_GetGameSortedList (result);
						break;
					}
				case GetUserGameRecordService: {
						Recv_GetUserGameRecord (result);
						break;
					}
				case BuyGameReport: {
						Recv_BuyGameReport (result);
						break;
					}
				case GetGameCostItems: {
						Recv_GetGameCostItems (result);
						break;
					}
				case GetAllUserHonorService: {
						Recv_GetAllUserHonor (result);
						break;
					}
				case ActiveUserHonorService: {
						Recv_ActiveUserHonor (result);
						break;
					}
				case GetAllUserAchievementService: {
						Recv_GetAllUserAchievement (result);
						break;
					}
				case ActiveAchievementService: {
						Recv_ActiveAchievement (result);
						break;
					}
				case GetRecommendGameRecordService: {
						Recv_GetRecommendGameRecordService (result);
						break;
					}
				case GetGameRecordInfoService: {
						Recv_GetGameRecordInfoService (result);
						break;
					}
				case GetRaceListService:{
						Recv_GetRaceListService (result);
						break;
					}
				case SignUpRaceService:{
						Recv_SignUpRaceService (result);
						break;
					}
				case StartRaceService:{
						Recv_StartRaceService (result);
						break;
					}
				case GetRaceRoomListService:{
						Recv_GetRaceRoomListService (result);
						break;
					}
				case GetRaceGroupService:{
						Recv_GetRaceGroupService (result);
						break;
					}
				case GetRaceRewardService:{
						Recv_GetRaceRewardService (result);
						break;
					}
				case QuickMatchSerivce:{
						Recv_QuickMatchSerivce (result);
						break;
					}
				case GetQuickMatchInfo:{
						Recv_GetQuickMatchInfo (result);
						break;
					}
				case CancleMatchService:{
						Recv_CancleMatchService (result);
						break;
					}
				case AdGetStone:{
						Recv_AdGetStone (result);
						break;
					}
				case AdGetStandings:{
						Recv_AdGetStandings (result);
						break;
					}
				case AdGetGold:{
						Recv_AdGetGold (result);
						break;
					}
				case AdCanGetGold:{
						Recv_AdCanGetGold (result);
						break;
					}
				case AdGetCount:{
						Recv_AdGetCount (result);
						break;
					}
				case GetSysGift:{
						Recv_GetSysGift (result);
						break;
					}	
				case GetFreeGold:{
						Recv_GetFreeGold (result);
						break;
					}					
				case GetGameCardInfoService:{
						Recv_GetGameCardInfoService (result);
						break;
					}
				case GetMyGameCardNumService:{
						Recv_GetMyGameCardNumService (result);
						break;
					}
				case GetBoardGamesInfo:{
						Recv_GetBoardGamesInfo (result);
						break;
					}
				case FuzzySearchByName:{
						Recv_FuzzySearchByName (result);
						break;
					}
				case GetAds:{
						Recv_GetAds (result);
						break;
					}
				case GetInfomations:{
						Recv_GetInfomations (result);
						break;
					}
				case GetBoardGameInfo:{
						Recv_GetBoardGameInfo (result);
						break;
					}
				case RecommendBoardGame:{
						Recv_RecommendBoardGame (result);
						break;
					}
				case FileUpload:{
						Recv_FileUpload (result);
						break;
					}
				case ModifyIconService:{
						Recv_ModifyIconService (result);
						break;
					}
				case ShareRewardService:{
						Recv_ShareRewardService (result);
						break;
					}
				case GetBoardGameInner:{
						Recv_GetBoardGameInner (result);
						break;
					}
				case GetUserRoomInfoService:{
						Recv_GetUserRoomInfoService (result);
						break;
					}
				case QueryRecentOnlineUsers:{
						Recv_QueryRecentOnlineUsers (result);
						break;
					}
				case InviteUserService:{
						Recv_InviteUserService (result);
						break;
					}
				case GetGameUnlockCost:{
						Recv_GetGameUnlockCost (result);
						break;
					}
				case CheckGameUnlocked:{
						Recv_CheckGameUnlocked (result);
						break;
					}
				case GetGameSourceVersion:{
						Recv_GetGameSourceVersion (result);
						break;
					}
				case BuyGameService:{
						Recv_BuyGameService (result);
						break;
					}
				case StoneToGoldExchangeService:{
						Recv_StoneToGoldExchangeService (result);
						break;
					}
				case InviteRecentService:{
						Recv_InviteRecent (result);
						break;
					}
				case GetRedPointService:{
						Recv_GetRedPointService (result);
						break;
					}
				case GetAllRoomListService:{
						Recv_GetAllRoomListService (result);
						break;
					}
				case AdGetStandingsWin:{
						Recv_AdGetStandingsWin (result);
						break;
					}
				case AdGetStandingsLose:{
						Recv_AdGetStandingsLose (result);
						break;
					}
				case ReGameService:{
						Recv_ReGameService (result);
						break;
					}
				case NoMoreTips:{
						Recv_NoMoreTips (result);
						break;
					}
				case SignInService:{
						Recv_Sign (result);
						break;
					}
				case QuerySignInService:{
						Recv_QuerySign (result);
						break;
					}
				// Services without a case, such as SendLouderService or KickUserService, get no
				// follow-up on success beyond the closed loading dialog.
				default:
					break;
				}
			} else {
				HandleFailedMsg(serviceString, "请求错误，请稍后再试~!", panelName);
			}
		}
	}
	/// <summary>
	/// Receives GetJsonData's result, which is null when the reply has no data.
	/// </summary>
	public delegate void ServiceCallback(JsonData jsonData);
	/// <summary>
	/// Mirror of HandleRequestWithWWW for SendWebRequestWithCallback, with identical error and
	/// status handling. On success it replaces the reply with its decrypted data and passes that to
	/// the callback instead of a Recv_ method. A null callback means success has no effect at all.
	/// </summary>
	private void HandleRequestWithCallback(UnityWebRequest www, string serviceString, ServiceCallback serviceCallback, string panelName = null)
	{
		CommonFunc.CloseLoadingDlg (LoadingDlg.ShowType.eNone);
		if (www.isNetworkError) {
			HandleFailedMsg(serviceString, "网络异常，请稍后再试~!", panelName);
		} else if (www.isHttpError) {
			HandleFailedMsg(serviceString, "访问服务器超时，请稍后再试~!", panelName);
		} else {
			JsonData result = JsonMapper.ToObject (www.downloadHandler.text);
			WebStatus status = (WebStatus)((int)result ["status"]);
			if (status == WebStatus.Failed) {
				HandleFailedMsg (serviceString, (string)result ["msg"]);
			} else if (status == WebStatus.ServerError) {
				HandleErrorMsg (serviceString, result);
			} else if (status == WebStatus.UserUnRegist) {
				if (serviceString == LoginService) {
					Transform transReUseUI = UIRootManager.Instance.transReUseUI;
					if (transReUseUI != null) {
						Transform login = transReUseUI.transform.Find ("Login");
						if (login != null && login.GetComponent<LoginDlg> () != null) {
							login.GetComponent < LoginDlg> ().PopSetNicknameWindow ();
						}
					}
				} else {
					HandleFailedMsg(serviceString, "服务器异常，请稍后再试~!", panelName);
				}
			} else if (status == WebStatus.Success) {
				if (serviceCallback != null) {
					result = GetJsonData (result);
					serviceCallback (result);
				}
			} else {
				HandleFailedMsg(serviceString, "请求错误，请稍后再试~!", panelName);
			}
		}
	}
	
	/// <summary>
	/// Shared failure path for every handler. It closes the loading dialog again and shows msg
	/// unless the service is GetGameUrlListService. It then lets the failed service reset its UI;
	/// services without a case get only the message.
	/// </summary>
	private void HandleFailedMsg(string serviceString, string msg, string panelName = null)
	{
		CommonFunc.CloseLoadingDlg (LoadingDlg.ShowType.eNone);
		// GetGameUrlListService fails without a message; RecvFailed_GetGameUrlListService
		// schedules a delayed resend instead.
		if(!serviceString.Equals(GetGameUrlListService))
			CommonFunc.ShowMessage (msg);

		switch (serviceString) {
		case ModifyIconService: {
				RecvFailed_ModifyIconService ();
				break;
			}

		// BuyGoodsService failure only hides the AskBuy confirmation. Success also hides it, but
		// only in the Shop scene (see Recv_BuyGoods).
		case BuyGoodsService: {
				HideAskBuy ();
				break;
			}
		case GetBoardGamesInfo: {
				RecvFailed_GetBoardGamesInfo (panelName);
				break;
			}
		case GetInfomations: {
				RecvFailed_GetInfomations ();
				break;
			}
		case SendCode: {
				RecvFailed_SendCode ();
				break;
			}
		case SendForgetCode: {
				RecvFailed_SendForgetCode ();
				break;
			}
		case SendBindPhone: {
				RecvFailed_SendBindPhone ();
				break;
			}
		case CheckCode: {
				RecvFailed_CheckCode ();
				break;
			}
		case FileUpload: {
				RecvFailed_FileUpload ();
				break;
			}
		case CreatePayOrderService: {
				RecvFailed_CreatePayOrderServiceFailure ();
				break;
			}
		case CreateVIPPayOrderService: {
				RecvFailed_CreateVipPayOrderServiceFailure ();
				break;
			}
		case GetUserRoomInfoService: {
				GlobalListener.FollowAndGetUserRoomInfoFailure ();
				break;
			}
		case LoginService: {
				RecvFailed_LoginService ();
				break;
			}
		case RegisterService: {
				RecvFailed_RegisterService ();
				break;
			}
		case GetSysConfigService: {
				RecvFailed_GetSysConfigService ();
				break;
			}
		case GetGameUrlListService: {
				RecvFailed_GetGameUrlListService ();
				break;
			}
		// Both join variants share one reset. It re-requests the race list in competition mode, or
		// page 1 of the room list otherwise.
		case JoinRoomService: {
				RecvFailed_JoinRoom ();
				break;
			}
		case FastJoinRoomService: {
				RecvFailed_JoinRoom ();
				break;
			}
		case InviteUserService: {
				RecvFailed_InviteUserService ();
				break;
			}
		case CheckGameUnlocked: {
				RecvFailed_CheckGameUnlocked ();
				break;
			}
		case GetGameSourceVersion: {
				RecvFailed_GetGameSourceVersion ();
				break;
			}
		case GetRaceListService:{
				RecvFailed_GetRaceListService ();
				break;
			}
		case GetAllRoomListService:{
				RecvFailed_GetAllRoomListService ();
				break;
			}
		case ReGameService:{
				RecvFailed_ReGameService ();
				break;
			}
		// Clears both the stored share text and the clipboard, so StartLoadReplay will not act on
		// that text later.
		case GetGameRecordInfoService: {
				Instance ().tempCopyText = "";
				CommonFunc.CopyToClipboard ("");
				break;
			}
		default:
			break;
		}
	}
	
	/// <summary>
	/// Handles the verification-code endpoint, whose replies are unencrypted JSON. ServerError only
	/// shows a message, and there is no UserUnRegist branch. Success calls the Register, FindPwd or
	/// BindMobileDlg dialog's success method for the code that was sent or checked.
	/// </summary>
	private void HandleCodeRequestWithWWW(UnityWebRequest www, string serviceString)
	{
		CommonFunc.CloseLoadingDlg (LoadingDlg.ShowType.eNone);
		if (www.isNetworkError) {
			// Both transport errors are also logged with the service name and Unity's error
			// string.
			Debug.LogFormat ("www.error : {0}\n{1}", serviceString, www.error);
			HandleFailedMsg (serviceString, "网络异常，请稍后再试~!");
		} else if (www.isHttpError) {
			Debug.LogFormat ("www.error : {0}\n{1}", serviceString, www.error);
			HandleFailedMsg (serviceString, "HTTP请求超时，请稍后再试~!");
		} else {
			JsonData result = JsonMapper.ToObject (www.downloadHandler.text);
			WebStatus status = (WebStatus)((int)result ["status"]);
			if (status == WebStatus.Failed) {
				HandleFailedMsg (serviceString, (string)result ["message"]);
			} else if (status == WebStatus.ServerError) {
				// Unlike the main handler, this branch does not call HandleErrorMsg, so server
				// errors here never reach RecvError_SeatService.
				HandleFailedMsg (serviceString, "服务器异常，请稍后再试~!");
			} else if (status == WebStatus.Success) {
				switch (serviceString) {
				// The Register dialog sits under transReUseUI, while the FindPwd and BindMobileDlg
				// dialogs live under transPopWindow; that is why the lookups in these cases
				// differ.
				case SendCode: {
						if (UIRootManager.Instance != null) {
							Transform transReUseUI = UIRootManager.Instance.transReUseUI;
							if (transReUseUI != null) {
								Transform transRegister = transReUseUI.transform.Find ("Register");
								if (transRegister != null) {
									transRegister.GetComponent<RegisterDlg> ().GetVerificationCodeSuccess ();
								}
							}
						}
						break;
					}
				case SendForgetCode: {
						if(UIRootManager.Instance!=null)
						{
							Transform transPopWindow = UIRootManager.Instance.transPopWindow;
							if(transPopWindow!=null)
							{
								Transform transFindPwd = transPopWindow.transform.Find("FindPwd");
								if(transFindPwd!=null)
								{
									transFindPwd.GetComponent<FindPwdDlg>().GetVerificationCodeSuccess();
								}
							}
						}
						break;
					}
				case SendBindPhone: {
						if(UIRootManager.Instance!=null)
						{
							Transform transPopWindow = UIRootManager.Instance.transPopWindow;
							if(transPopWindow!=null)
							{
								Transform transBindMobileDlg = transPopWindow.transform.Find("BindMobileDlg");
								if(transBindMobileDlg!=null)
								{
									transBindMobileDlg.GetComponent<BindMobileDlg>().GetVerificationCodeSuccess();
								}
							}
						}
						break;
					}
				// The reply does not say which flow the code was for, so codeType decides:
				// SendAuthCode goes to RegisterDlg, SendForgetCode to FindPwdDlg and SendBindPhone
				// to BindMobileDlg. A stale codeType sends the confirmation to a different dialog,
				// or nowhere if that dialog is not open.
				case CheckCode: {
						if(codeType == CodeType.SendAuthCode)
						{
							if (UIRootManager.Instance != null) 
							{
								Transform transReUseUI = UIRootManager.Instance.transReUseUI;
								if (transReUseUI != null) 
								{
									Transform transRegister = transReUseUI.transform.Find ("Register");
									if (transRegister != null) 
									{
										transRegister.GetComponent<RegisterDlg> ().CommitVerificationCodeSuccess ();
									}
								}
							}
						}
						else if(codeType == CodeType.SendForgetCode)
						{
							if(UIRootManager.Instance!=null)
							{
								Transform transPopWindow = UIRootManager.Instance.transPopWindow;
								if(transPopWindow!=null)
								{
									Transform transFindPwd = transPopWindow.transform.Find("FindPwd");
									if(transFindPwd!=null)
									{
										transFindPwd.GetComponent<FindPwdDlg>().CommitVerificationCodeSuccess();
									}
								}
							}
						}
						else if(codeType == CodeType.SendBindPhone)
						{
							if(UIRootManager.Instance!=null)
							{
								Transform transPopWindow = UIRootManager.Instance.transPopWindow;
								if(transPopWindow!=null)
								{
									Transform transBindMobileDlg = transPopWindow.transform.Find("BindMobileDlg");
									if(transBindMobileDlg!=null)
									{
										transBindMobileDlg.GetComponent<BindMobileDlg>().CommitVerificationCodeSuccess();
									}
								}
							}
						}
						break;
					}
				default: {
						break;
					}
				}
			} else {
				// Any other status, including UserUnRegist, falls here.
				HandleFailedMsg(serviceString, "请求错误，请稍后再试~!");
			}
		}
	}

	/// <summary>
	/// Handles Gangsdk replies. Network and HTTP errors are dropped without a message. The reply's
	/// json field is decrypted with DESEncrypt.GangsdkDecrypt and parsed again. Status 1 switches
	/// on the full path string; anything else shows the server's message.
	/// </summary>
	private void HandleGangsdkRequestWithWWW(UnityWebRequest www, string service)
	{
		CommonFunc.CloseLoadingDlg (LoadingDlg.ShowType.eNone);
		if (www.isNetworkError) {
		} else if (www.isHttpError) {
		} else {
			JsonData result = JsonMapper.ToObject (www.downloadHandler.text);
			string decrypt = DESEncrypt.GangsdkDecrypt((string)result ["json"]);

			result = JsonMapper.ToObject (decrypt);

			// The inner status is compared with 1 directly, not through WebStatus. Any other value
			// shows message and stops.
			if(1 != (int)result ["status"])
			{
				CommonFunc.ShowMessage ((string)result ["message"]);
			}
			else{
				switch (service) {
				case GetFriendListFromGameService: {
						Recv_GangsdkFriendList (result);
						break;
					}
				case GetFriendChatListFromGameService: {
						Recv_GangsdkFriendChatList (result);
						break;
					}
				case GetFriendMessageListFromGameService: {
						Recv_GangsdkFriendMessageList (result);
						break;
					}
				case SendMessageFromGameService: {
						Recv_GangsdkSendMessageList (result);
						break;
					}
				case AddFriendForGameService:{
						Recv_AddFriendForGameService (result);
						break;
					}
				case GangSdkLoginService:{
						Recv_GangSdkLoginService (result);
						break;
					}
				default:{
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Replaces FriendData.FriendDefaultList with the data array. In the main UI, the Friend panel
	/// under ReUseUI is deactivated and asked to show its list panel; elsewhere the room's Invite
	/// sub-dialog is notified instead. Friend is used without a null check, so it must exist
	/// whenever ReUseUI does.
	/// </summary>
	private void Recv_GangsdkFriendList(JsonData jsonData)
	{
		Debug.Log ("Recv_GangsdkFriendList = " + jsonData.ToJson ());
		FriendData.Instance ().FriendDefaultList = JsonMapper.ToObject<List<FriendData.FriendBean>>(jsonData ["data"].ToJson ());
		GameObject objCanvas = GameObject.Find ("/Canvas/UIRoot/ReUseUI");
		if (objCanvas != null) {
			Transform transFriend = objCanvas.transform.Find ("Friend");
			transFriend.gameObject.SetActive (false);
			transFriend.GetComponent<FriendDlg> ().ShowFriendListPanel ();
		} else {
			GameObject friendGoObj = GameObject.Find ("Canvas/Room/Invite");
			if (friendGoObj != null) {
				friendGoObj.GetComponent<InviteSubDlg> ().GangSDKGetFriendsSuccessCallback ();
			}
		}
	}

	/// <summary>
	/// Stores the chat list in FriendData.friendList, then refreshes the relevant friend view.
	/// Under /Canvas/UIRoot it prefers the Gang page's Friend panel when userData.isGangToFriend is
	/// set, and otherwise uses the ReUseUI Friend panel. Separately, in the Hall scene it hides
	/// HallBottom and Hall and shows the Canvas Friend panel. Both branches can run in one call.
	/// </summary>
	private void Recv_GangsdkFriendChatList(JsonData jsonData)
	{
		FriendData.Instance ().friendList = JsonMapper.ToObject<List<FriendData.FriendBean>>(jsonData ["data"].ToJson ());
		GameObject objCanvas = GameObject.Find ("/Canvas/UIRoot");
		if (objCanvas != null) {
			Transform transGangGang = objCanvas.transform.Find ("MainPanel/UpPanel/Gang");
			// 公会聊天好友点击了公会聊天界面
			if (transGangGang != null && NetManager.Instance ().userData.isGangToFriend) {
				Transform transGangFriend = transGangGang.transform.Find ("Friend");
				if (null != transGangFriend) {
					transGangFriend.GetComponent<FriendDlg> ().Refresh ();
				}
			} // 有好友功能的界面刷新
			else {
				Transform transReUseUI = objCanvas.transform.Find ("ReUseUI");
				if (transReUseUI != null) {
					Transform transFriend = transReUseUI.transform.Find ("Friend");
					if (transFriend != null) {
						// RefreshData is a delegate on FriendDlg. When it is null, the panel is
						// opened and the PK page hidden; when set, it is invoked instead and
						// visibility is left alone.
						System.Action action = transFriend.GetComponent<FriendDlg> ().RefreshData;
						if (null == action) {
							transFriend.gameObject.SetActive (true);
							Transform transPKPage = objCanvas.transform.Find ("MainPanel/UpPanel/PK");
							if (transPKPage != null) {
								transPKPage.gameObject.SetActive (false);
							}
						} else {
							action.Invoke ();
						}
					}
				}
			}
		}

		Scene currentScene = SceneManager.GetActiveScene ();
		if (currentScene.name == "Hall") {
			// In the Hall scene, Canvas, HallBottom and Hall must all exist, since these lookups
			// are used without null checks; only Friend is optional.
			Transform canvas = GameObject.Find ("Canvas").transform;
			Transform transHallBottomDlg = canvas.Find ("HallBottom");
			transHallBottomDlg.gameObject.SetActive (false);
			Transform transHallDlg = canvas.Find ("Hall");
			transHallDlg.gameObject.SetActive (false);
			//俱乐部界面好友接口回包引起界面显示
			Transform transFriend = canvas.Find ("Friend");
			if(null != transFriend){
				transFriend.gameObject.SetActive (true);
				transFriend.GetComponent<FriendDlg> ().Refresh();
			}
		} 
	}
	/// <summary>
	/// Stores the message list in FriendData.chatMsgList and asks the Friend panel to show its
	/// message panel, then hides the panel. A FriendList(Clone) instance is destroyed if one is
	/// present.
	/// </summary>
	private void Recv_GangsdkFriendMessageList(JsonData jsonData)
	{
		FriendData.Instance ().chatMsgList = JsonMapper.ToObject<List<FriendData.ChatMsgBean>>(jsonData ["data"].ToJson ());

		GameObject objCanvas = GameObject.Find ("/Canvas/UIRoot/ReUseUI");
		if (objCanvas != null) {
			
			Transform transFriend = objCanvas.transform.Find ("Friend");
			transFriend.GetComponent<FriendDlg> ().ShowFriendMessagePanel ();
			transFriend.gameObject.SetActive (false);

			Transform transFriendList = objCanvas.transform.Find ("FriendList(Clone)");

			if (null != transFriendList) {
				GameObject.Destroy (transFriendList.gameObject);
			}
		}
	}
	/// <summary>
	/// Send success only notifies an open FriendChat(Clone) dialog; the reply body is not read.
	/// </summary>
	private void Recv_GangsdkSendMessageList(JsonData jsonData)
	{
		GameObject objCanvas = GameObject.Find("/Canvas/UIRoot/ReUseUI");
		if (objCanvas != null) {
			Transform transFriendChat = objCanvas.transform.Find ("FriendChat(Clone)");
			if (null != transFriendChat) {
				transFriendChat.GetComponent<FriendChatDlg> ().SendMessageSuccessCallback ();
			}
		}
	}

	private void Recv_AddFriendForGameService(JsonData jsonData)
	{
		//添加好友
		CommonFunc.ShowMessage ("添加好友成功");
	}

	/// <summary>
	/// Only consortiaid is taken from the decrypted login reply, and only when the key exists and
	/// is not null. An absent key leaves the previous value in place.
	/// </summary>
	private void Recv_GangSdkLoginService(JsonData jsonData)
	{
		//用户数据
		if (jsonData.Keys.Contains ("consortiaid") && null != jsonData ["consortiaid"]) {
			NetManager.Instance ().userData.consortiaid = (int)jsonData ["consortiaid"];
		}
	}

	/// <summary>
	/// Registration success. The register dialog fills the new account and password into the login
	/// form and returns; after that, the login dialog's ResetAccountAndPwd runs. An open Nickname
	/// popup is closed.
	/// </summary>
	private void Recv_Register()
	{
		CommonFunc.ShowMessage ("注册成功");
		Transform transReUseUI = UIRootManager.Instance.transReUseUI;
		if (transReUseUI != null) {
			Transform transRegister = transReUseUI.transform.Find ("Register");
			if (transRegister != null) {
				RegisterDlg register = transRegister.GetComponent<RegisterDlg>();
				register.FillAccountAndPwd();
				register.OnClick_Return();
			}
			Transform transLogin = transReUseUI.transform.Find ("Login");
			if (transLogin != null && transLogin.GetComponent<LoginDlg> () != null) {
				transLogin.GetComponent <LoginDlg> ().ResetAccountAndPwd ();
			}
		}
		Transform transPopWindow = UIRootManager.Instance.transPopWindow;
		if (transPopWindow != null) {
			Transform transSetNickName = transPopWindow.transform.Find ("Nickname");
			if (transSetNickName != null) {
				transSetNickName.GetComponent<SetNicknameDlg> ().OnClick_Close ();
			}
		}
		string channel = CommonFunc.GetChannel ();
		Dictionary<string, object> userInfoDic = new Dictionary<string, object> ();
		userInfoDic.Add ("channel", channel);
	}

	/// <summary>
	/// The three account-removal handlers work alike. Each acts only when /Canvas/Personal exists,
	/// and passes the decrypted data, which may be null, to the matching PersonalDlg callback.
	/// </summary>
	private void Recv_PreDestroy(JsonData jsonData)
	{
		GameObject gameObj = GameObject.Find ("/Canvas/Personal");
		if (null != gameObj) {
			PersonalDlg personalDlg = gameObj.GetComponent<PersonalDlg> ();
			jsonData = GetJsonData (jsonData);
			personalDlg.PreDestroyCallback (jsonData);
		}
	}

	private void Recv_Destroy(JsonData jsonData)
	{
		GameObject gameObj = GameObject.Find ("/Canvas/Personal");
		if (null != gameObj) {
			PersonalDlg personalDlg = gameObj.GetComponent<PersonalDlg> ();
			jsonData = GetJsonData (jsonData);
			personalDlg.DestroyCallback (jsonData);
		}
	}

	private void Recv_DestroyCode(JsonData jsonData)
	{
		GameObject gameObj = GameObject.Find ("/Canvas/Personal");
		if (null != gameObj) {
			PersonalDlg personalDlg = gameObj.GetComponent<PersonalDlg> ();
			jsonData = GetJsonData (jsonData);
			personalDlg.DestroyCodeCallback (jsonData);
		}
	}

	/// <summary>
	/// Login success. UpdateUserData with bLogin true fills the shared user data, including
	/// bIsPlaying; the per-user PlayerPrefs defaults and start page follow, then
	/// ChangeActiveService is sent. An automatic login only notifies the splash screen. A manual
	/// one sets up the login dialog's modules and refreshes or hides the PK page. LoginFor3Party
	/// runs on both paths.
	/// </summary>
	private void Recv_Login(JsonData jsonData)
	{
		UpdateUserData (jsonData,false,true);

		//记录静音、邀请初始状态
		string closeMic = string.Format("{0}_closeMic", NetManager.Instance ().userData.userid);
		// The keys are prefixed with the user id, so each account has its own entry. They are set
		// to 1 only when missing, which keeps any value already stored.
		if (!PlayerPrefs.HasKey (closeMic)) {
			PlayerPrefs.SetInt (closeMic, 1);
		}
		string invited = string.Format("{0}_invited", NetManager.Instance().userData.userid);
		if (!PlayerPrefs.HasKey (invited)) {
			PlayerPrefs.SetInt (invited, 1);
		}

		// systemConfigData.isOpenGame is overwritten from the account's isgameopen flag; whichever
		// of this and Recv_GetSystemConfig runs last decides the value. For example, bIsGameOpen
		// false makes Encyclopedia both the start page and the shown page.
		NetManager.Instance ().systemConfigData.isOpenGame = NetManager.Instance ().userData.bIsGameOpen;
		if (NetManager.Instance ().userData.bIsGameOpen) {
			MainPanelDlg.startPage = MainPage.PK;
			MainPanelDlg.shown = MainPage.PK;
		}
		else{
			MainPanelDlg.startPage = MainPage.Encyclopedia;
			MainPanelDlg.shown = MainPage.Encyclopedia;
		}
		WebSendMessage.Instance ().SendChangeActiveService (true);
		// Clearing IsAutoLogin consumes the flag, so a later manual login takes the else branch.
		if (Instance ().IsAutoLogin) {
			Instance ().IsAutoLogin = false;
			GameObject objCanvas = GameObject.Find("/Canvas/Image");
			if(null != objCanvas){
				objCanvas.GetComponent<SplashCtrl>().AutoLoginSuccess();
			}
		} else {
			if (UIRootManager.Instance != null) {
				Transform transReUseUI = UIRootManager.Instance.transReUseUI;
				if (transReUseUI != null) {
					Transform transLogin = transReUseUI.transform.Find ("Login");
					if (transLogin != null && transLogin.GetComponent<LoginDlg> () != null) {
						transLogin.GetComponent <LoginDlg> ().SetupModules ();
					}
				}

				Transform transMainPanel = UIRootManager.Instance.transMainPanel;

				if (transMainPanel != null) {
					if (NetManager.Instance ().systemConfigData.isOpenGame) {						
						Transform transPK = transMainPanel.Find ("UpPanel/PK");
						// With showdialogs set, the PK page is hidden and CreatDirDlg gets a
						// callback that shows the page again and requests the game list. Without
						// it, the list is requested at once.
						if (NetManager.Instance().userData.showdialogs) {
							UIRootManager.Instance.CreatDirDlg (() => {
								transPK.gameObject.SetActive(true);
								transPK.GetComponent<PKGameDlg>().SendFreshGameList();
							});
							transPK.gameObject.SetActive(false);
						} else {
							if (transPK != null) {
								transPK.GetComponent<PKGameDlg> ().SendFreshGameList ();
							}
						}
					}
				}
				// When games are closed and CommonFunc.IsGuanfang() is false, the PK page is
				// hidden and the main panel switches to Encyclopedia, matching the start page
				// chosen above.
				if (!NetManager.Instance ().systemConfigData.isOpenGame && !CommonFunc.IsGuanfang ()) {
					var transScript = UIRootManager.Instance.transMainPanel.GetComponent < MainPanelDlg> ();
					transScript.HidePanel (MainPage.PK);
					transScript.ExchangePanel (MainPage.Encyclopedia);
				}
			}
		}
		LoginFor3Party ();
	}

	private void LoginFor3Party(){
		//小米推送
		if (PlayerPrefs.GetString ("XLMiPushAccount") != "defaultValue") {
			// The account stored under XLMiPushAccount is unset unless it equals the string
			// defaultValue.
			XLMiPush.unsetAccount (PlayerPrefs.GetString("XLMiPushAccount"));
		}
		// The new account is registered only when a user id is known (not -1) and
		// SplashCtrl.isRegistMiPush is set.
		if (NetManager.Instance ().userData.userid != -1 && SplashCtrl.isRegistMiPush) {
			Debug.Log ("setAccount1 = " + NetManager.Instance ().userData.userid.ToString());
			XLMiPush.setAccount (NetManager.Instance ().userData.userid.ToString());
		}
		//数数统计
		string channel = CommonFunc.GetChannel ();
		Dictionary<string, object> userInfoDic = new Dictionary<string, object> ();
		userInfoDic.Add ("channel", channel);
	}

	/// <summary>
	/// Room-creation success. The decrypted data is required; without it the player is told
	/// creation failed. The game is chosen from userData.gameid, not from the reply. For the listed
	/// games, maxnum 1 sets the game's single or AI mode and connects to XMPP directly, skipping
	/// ShowRooms. Any other maxnum sets the online mode and goes through ShowRooms.
	/// </summary>
	private void Recv_CreateRoom(JsonData jsonData)
	{
		JsonData jsData = GetJsonData(jsonData);
		if ((object)jsData == null) 
		{
			CommonFunc.ShowMessage ("创建房间失败");
			return;
		}
		switch ((GameType)Enum.ToObject (typeof(GameType), NetManager.Instance ().userData.gameid)) {
		case GameType.MrJack: {
				// For example, a Duel room with maxnum 1 sets Duel_Game.runMode to Single and
				// connects to roomData.host and port. The same game with maxnum 4 sets Online, and
				// ShowRooms also closes the CreateRoom dialog and refreshes the hall.
				if ((int)jsData ["maxnum"] == 1) {
					MrJack_GameDefaultManager.Instance.isRobotRoom = true;
					RoomData roomData = NetManager.Instance ().userData.curRoomData;
					ParseRoomData (jsData, roomData);
					NetManager.Instance ().watchModeWhenJoin = false;
					NetManager.Instance ().XMPPConnect (roomData.host, roomData.port);
				} else {
					MrJack_GameDefaultManager.Instance.isRobotRoom = false;
					ShowRooms (jsData, jsonData);
				}
				break;
			}
		case GameType.Duel: {
				if ((int)jsData ["maxnum"] == 1) {
					Duel_Game.runMode = RunMode.Single;
					RoomData roomData = NetManager.Instance ().userData.curRoomData;
					ParseRoomData (jsData, roomData);
					NetManager.Instance ().watchModeWhenJoin = false;
					NetManager.Instance ().XMPPConnect (roomData.host, roomData.port);
				} else {
					Duel_Game.runMode = RunMode.Online;
					ShowRooms (jsData, jsonData);
				}
				break;
			}

		case GameType.Dominion: {
				if ((int)jsData ["maxnum"] == 1) {
					Dominion_Data.runMode = Dominion_RunMode.AI;
					RoomData roomData = NetManager.Instance ().userData.curRoomData;
					ParseRoomData (jsData, roomData);
					NetManager.Instance ().watchModeWhenJoin = false;
					NetManager.Instance ().XMPPConnect (roomData.host, roomData.port);
				} else {
					Dominion_Data.runMode = Dominion_RunMode.Net;
					ShowRooms (jsData, jsonData);
				}
				break;			
			}	
		case GameType.Santorini: {
				if ((int)jsData ["maxnum"] == 1) {
					Santorini.GameSettingControl.Instance ().mode = GameMode.AI;
					RoomData roomData = NetManager.Instance ().userData.curRoomData;
					ParseRoomData (jsData, roomData);
					NetManager.Instance ().watchModeWhenJoin = false;
					NetManager.Instance ().XMPPConnect (roomData.host, roomData.port);
				} else {
					Santorini.GameSettingControl.Instance ().mode = GameMode.Online;
					ShowRooms (jsData, jsonData);
				}
				break;
			}	
			case GameType.LoveLetter: {
				if ((int)jsData["maxnum"] == 1) {
					LLData.runMode = LLRunMode.AI;
					RoomData roomData = NetManager.Instance().userData.curRoomData;
					ParseRoomData(jsData, roomData);
					NetManager.Instance().watchModeWhenJoin = false;
					NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
				}
				else {
					LLData.runMode = LLRunMode.Net;
					ShowRooms(jsData, jsonData);
				}
				break;
			}
		case GameType.Citadels: {
				if ((int)jsData["maxnum"] == 1) {
					Cita_Game.runMode=RunMode.Single;
					RoomData roomData = NetManager.Instance().userData.curRoomData;
					ParseRoomData(jsData, roomData);
					NetManager.Instance().watchModeWhenJoin = false;
					NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
				}
				else {
					Cita_Game.runMode=RunMode.Online;
					ShowRooms(jsData, jsonData);
				}
				break;
			}
		case GameType.SpiceRoad: {
				if ((int)jsData["maxnum"] == 1) {
					Spice_Game.runMode=RunMode.Single;
					RoomData roomData = NetManager.Instance().userData.curRoomData;
					ParseRoomData(jsData, roomData);
					NetManager.Instance().watchModeWhenJoin = false;
					NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
				}
				else {
					Spice_Game.runMode=RunMode.Online;
					ShowRooms(jsData, jsonData);
				}
				break;
			}
		case GameType.Wonder: {
				if ((int)jsData["maxnum"] == 1) {
					Wonder_Game.runMode=RunMode.Single;
					RoomData roomData = NetManager.Instance().userData.curRoomData;
					ParseRoomData(jsData, roomData);
					NetManager.Instance().watchModeWhenJoin = false;
					NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
				}
				else {
					Wonder_Game.runMode=RunMode.Online;
					ShowRooms(jsData, jsonData);
				}
				break;
			}
		// Games without a case keep whatever mode state they had and always go through ShowRooms.
		default: {
				ShowRooms (jsData, jsonData);
				break;
			}
		}
	}
		
	/// <summary>
	/// Used for online room creation. Parses the room into the shared curRoomData, turns watch mode
	/// off, and connects to that room's XMPP host and port. It then closes the CreateRoom dialog
	/// and refreshes the hall list; total defaults to 1 when the reply has none.
	/// </summary>
	private void ShowRooms(JsonData jsData, JsonData jsonData)
	{
		RoomData roomData = NetManager.Instance ().userData.curRoomData;
		ParseRoomData(jsData, roomData);
		NetManager.Instance().watchModeWhenJoin = false;
		NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
		GameObject objCreateRoom = GameObject.Find ("Canvas/CreateRoom");
		if (null != objCreateRoom) {
			objCreateRoom.GetComponent<CreateRoomDlg> ().OnClick_Close ();
		}
		GameObject objHall = GameObject.Find ("Canvas/Hall");
		if (null != objHall) {
			HallDlg hall = objHall.GetComponent<HallDlg> ();
			int total = 1;
			if (((IDictionary)jsData).Contains ("total")) {
				total = (int)jsData ["total"];
			}
			hall.RefreshRooms (total);
		}
	}
		
	/// <summary>
	/// Join success, shared by JoinRoomService and FastJoinRoomService. The decrypted room fills
	/// curRoomData. Watch mode is chosen from the room status unless the player is already marked
	/// as playing, and the XMPP connection is opened with the parsed host and port.
	/// </summary>
	private void Recv_JoinRoom(JsonData jsonData)
	{
		if (reJoinRoomByNative) {
			reJoinRoomByNative = false;
			NetManager.Instance ().HandleRoomJoinNative ();
		} else {
			JsonData jsData = GetJsonData (jsonData);
			if ((object)jsData == null) {
				CommonFunc.ShowMessage ("加入房间失败");
			} else {
				RoomData roomData = NetManager.Instance ().userData.curRoomData;
				ParseRoomData (jsData, roomData);
				// bIsPlaying comes from the login reply or from Recv_CheckUserInRoom, and forces a
				// normal join. Otherwise any status above 0 joins as a watcher: status 0 joins
				// normally and status 2 joins in watch mode.
				if (NetManager.Instance ().userData.bIsPlaying) {
					//如果是玩家自己，就忽略status=5，让他连接XMPP服务器，跳转到游戏中
					NetManager.Instance ().watchModeWhenJoin = false;
				} else {
					NetManager.Instance ().watchModeWhenJoin = (roomData.status > 0);
				}
				// For gameid 5, the MrJack_GameDefaultManager robot flag is cleared. If that join
				// would be in watch mode, a message is shown, roomid is set to -1, and the method
				// returns before connecting.
				if (NetManager.Instance ().userData.gameid == 5) {
					MrJack_GameDefaultManager.Instance.isRobotRoom = false;
					if (NetManager.Instance ().watchModeWhenJoin) {
						CommonFunc.ShowMessage ("杰克先生暂时不支持观战", 1.5f);
						roomData.roomid = -1;
						return;
					}
				}
				NetManager.Instance ().XMPPConnect (roomData.host, roomData.port);
			}
		}
	}

	/// <summary>
	/// Ready success shows the loading dialog again when the hall reports an online AI game; it
	/// then stays up until a later reply or event closes it. For other games nothing happens here.
	/// </summary>
	private void Recv_Ready()
	{
		GameObject gameObj = GameObject.Find ("/Canvas");
		if (null != gameObj) {
			Transform transHall = gameObj.transform.Find ("Hall");
			if (null != transHall) {
				if (transHall.GetComponent<HallDlg> ().IsOnlineAIGame()) {
					CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eNone);
				}	
			}
		}
	}

	private void Recv_SeatChoiceService(JsonData jsonData)
	{
	}

	/// <summary>
	/// Room-list page. Page 1 clears userData.roomItemDataList, and later pages are merged into it
	/// through UpdateRoomItemDataInRoomList. lightAchievement drives the achievement red dot, and
	/// the hall list is refreshed with the server's total.
	/// </summary>
	private void Recv_GetRoomList(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			CommonFunc.ShowMessage ("更新房间失败");
		} else {
			UserData userData = NetManager.Instance ().userData;
			int page = (int)jsData ["page"];
			int total = (int)jsData ["total"];
			if (page == 1) {
				userData.roomItemDataList.Clear ();
			}

			bool bUnlock = false;
			// custom is optional, but when present it must carry lightAchievement as a boolean.
			JsonData tempData = jsData ["custom"];
			if ((object)tempData != null) {
				bUnlock = (bool)tempData ["lightAchievement"];
			}
				
			JsonData jsd = jsData ["content"];
			for (int i = 0; i < jsd.Count; i++) {
				RoomItemData item = new RoomItemData ();
				ParseRoomItemData (jsd [i], item);
				userData.UpdateRoomItemDataInRoomList (item);
			}

			// Bounty prices come from the BountyInfos cached for the current gameid by
			// Recv_GetGameConfigService. Each room in the whole accumulated list takes the
			// maxreward of the first bounty whose id matches its bountyID. For example, a room
			// with bountyID 3 and a cached bounty 3 with maxreward 500 shows gold 500. Rooms
			// without a match, or no cache at all, keep their gold.
			BountyInfos bInfos = NetManager.Instance ().userData.GetBountyInfoByGameID (NetManager.Instance ().userData.gameid);
			if (bInfos != null)
			{
				for (int m = 0; m < userData.roomItemDataList.Count; m++)
				{
					for (int n = 0; n < bInfos.bountyInfoItemList.Count; n++)
					{
						if (userData.roomItemDataList[m].bountyID == bInfos.bountyInfoItemList[n].bountyid)
						{
							userData.roomItemDataList[m].gold = bInfos.bountyInfoItemList[n].maxreward;
							break;
						}
					}
				}
			}

			GameObject objHall = GameObject.Find ("/Canvas/Hall");
			if (null != objHall) {
				objHall.GetComponent<HallDlg> ().RefreshRooms (total);
			}

			GameObject hallBottomGoObj = GameObject.Find("/Canvas/HallBottom");
			if (null != hallBottomGoObj)                                        
				hallBottomGoObj.GetComponent<HallBottomDlg>().ShowAchivementRedDot(bUnlock);
		}
	}

	/// <summary>
	/// The decrypted array is mapped straight to RoomLookerData objects and shown in the room's
	/// Watch tab if it is open. A null payload is ignored.
	/// </summary>
	private void Recv_GetRoomLookerList(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData != null) {
			List<RoomLookerData> watcherList = JsonMapper.ToObject<List<RoomLookerData>> (jsData.ToJson ());
			GameObject watchGameObj = GameObject.Find ("Canvas/Room/Watch");
			if (null != watchGameObj) {
				watchGameObj.GetComponent<WatchSubDlg> ().ShowLookerData (watcherList);
			}
		}
	}

	/// <summary>
	/// Answers whether the player is already in a room: null decrypted data means not in one,
	/// otherwise data describes the room. One reply serves three purposes, checked in order: a
	/// pending replay (reportCacheData), a loudspeaker jump (bCheckInRoomFromLouder), and the
	/// normal start-up decision. The first two return early after clearing their trigger.
	/// </summary>
	private void Recv_CheckUserInRoom(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		// 战报查看     launch->海岛
		if (Instance ().reportCacheData != null) {
			// A replay opens only when the player is not in a room and CommonFunc.CompareGameType
			// accepts the game. infourl is stored encrypted and is decrypted just before loading.
			int gameID = Instance ().reportCacheData.gameid;
			string infourl = Instance ().reportCacheData.infourl;
			Instance ().reportCacheData = null;
			if (null == jsData) {
				if (CommonFunc.CompareGameType (gameID)) {
					if (!String.IsNullOrEmpty (infourl)) {
						CommonFunc.StartLoadReplay (DESEncrypt.Decrypt (infourl), gameID, true);
					} else {
						CommonFunc.ShowMessage ("数据解析失败，请稍后再试");		
					}
				} else {
					CommonFunc.ShowMessage ("暂时无法查看该战报，请稍后再试");	
				}
			} else {
				CommonFunc.ShowMessage ("检测到你正在进行游戏，无法查看此战报");	
			}
			return;
		}
		// 使用大喇叭邀请
		if (bCheckInRoomFromLouder) {
			// On the loudspeaker path, not being in a room makes LoudspeakerInGame jump; being in
			// one shows the in-game message.
			bCheckInRoomFromLouder = false;
			if (jsData == null) {
				GameObject objCanvas = GameObject.Find ("Canvas");
				if (objCanvas != null) {
					Transform transLoudspeakerInGame = objCanvas.transform.Find ("LoudspeakerInGame");
					if (transLoudspeakerInGame != null) {
						transLoudspeakerInGame.GetComponent<LoudspeakerInGame> ().Jump ();	
					}
				}
			} else {
				CommonFunc.ShowMessage ("检测到你正在进行游戏，无法查看此战报");
			}
			return;
		} 

		// In the Hall scene, the reply only triggers UIRootManager.NormalStart, whatever it
		// contains, and bIsPlaying is not updated.
		if (SceneManager.GetActiveScene ().name == "Hall") {
			UIRootManager.NormalStart ();
		} else {
			// Outside Hall, /Canvas/UIRoot must exist, because its component is fetched without a
			// null check.
			UIRootManager manager = GameObject.Find ("/Canvas/UIRoot").GetComponent<UIRootManager> ();
			// Not in a room: bIsPlaying is cleared. Then a pending competition check opens the
			// competition dialog, a pending match click opens the match dialog, and otherwise the
			// normal start runs. Each pending flag is cleared before its dialog opens.
			if ((object)jsData == null) {
				NetManager.Instance ().userData.bIsPlaying = false;
				if (manager != null) {
					Transform pk = manager.transMainPanel.Find ("UpPanel/PK");
					if (pk != null) {
						PKGameDlg pkDlg = pk.GetComponent<PKGameDlg> ();
						if (pkDlg != null && pkDlg.bSendCheckFromCompetition) {
							pkDlg.bSendCheckFromCompetition = false;
							pkDlg.ShowCompetitionDlg ();
							return;
						}
					}
				}
				MainPanelDlg _mainPanelDlg = manager.transMainPanel.GetComponent<MainPanelDlg> ();
				if (_mainPanelDlg.btnMatchClick == true) {
					_mainPanelDlg.btnMatchClick = false;
					_mainPanelDlg.ShowMatchDlg ();
				} else {
					if (manager != null) {
						UIRootManager.NormalStart ();
					}
				}
			} else {
				// In a room: bIsPlaying is set and curRoomData is filled. A non-null raceid turns
				// competitionMode on before AfterCheckStart resumes the room; competitionMode is
				// only set here, never cleared.
				NetManager.Instance ().userData.bIsPlaying = true;
				RoomData roomData = NetManager.Instance ().userData.curRoomData;
				ParseRoomData (jsData, roomData);
				if (((IDictionary)jsData).Contains ("raceid") && (object)jsData ["raceid"] != null) {
					NetManager.Instance ().userData.competitionMode = true;
				}
				if (manager != null) {
					manager.AfterCheckStart (roomData);
				}
			}
		}
	}

	/// <summary>
	/// Copies a user-info reply into a UserData. The target is the shared NetManager user when no
	/// one is logged in (userid -1) or the ids match; otherwise a fresh object is filled. With
	/// bCheckOnlyMe, a different id returns an empty UserData at once. For example, logged in as
	/// 100, a reply for 200 fills a new object, or with bCheckOnlyMe returns a blank one.
	/// </summary>
	public UserData UpdateUserData(JsonData resultData,bool bCheckOnlyMe = false,bool bLogin=false)
	{
		JsonData jsonData = GetJsonData (resultData);
		// userid and nickname are required. The decrypted data must not be null, since it is
		// indexed without a check.
		int requrestUserId = (int)jsonData ["userid"];
		if (bCheckOnlyMe && requrestUserId != NetManager.Instance ().userData.userid) {
			//退出房间，玩家数据重连的可能会引发串号
			return new UserData ();
		}
		UserData userData;
		if (-1 == NetManager.Instance ().userData.userid || requrestUserId == NetManager.Instance ().userData.userid) {
			userData = NetManager.Instance ().userData;
		} else {
			userData = new UserData ();
		}
		userData.userid = requrestUserId;
		userData.nickname = jsonData ["nickname"].ToString ();
		// isplayer is read only on login, so other refreshes keep the playing state set by login
		// or by Recv_CheckUserInRoom.
		if (bLogin) {
			userData.bIsPlaying = (bool)jsonData ["isplayer"];
		}
		// The optional keys below overwrite a field only when present and non-null, so a partial
		// reply keeps the old values. The stone key goes into diamond and cangetsysgift into
		// bNewbieForGift.
		if(((IDictionary)jsonData).Contains ("phonenum") && (object)jsonData ["phonenum"] != null) {
			userData.phonenum = jsonData ["phonenum"].ToString ();
		}
		if(((IDictionary)jsonData).Contains ("iconurl") && (object)jsonData ["iconurl"] != null) {
			userData.iconurl = jsonData ["iconurl"].ToString ();
		}
		if(((IDictionary)jsonData).Contains ("title") && (object)jsonData ["title"] != null) {
			userData.title = jsonData ["title"].ToString ();
		}
		if(((IDictionary)jsonData).Contains ("gold") && (object)jsonData ["gold"] != null) {
			userData.gold = (int)jsonData ["gold"];
		}
		if(((IDictionary)jsonData).Contains ("stone") && (object)jsonData ["stone"] != null) {
			userData.diamond = (int)jsonData ["stone"];
		}
		if(((IDictionary)jsonData).Contains ("meili") && (object)jsonData ["meili"] != null) {
			userData.meili = (int)jsonData ["meili"];
		}
		if(((IDictionary)jsonData).Contains ("integral") && (object)jsonData ["integral"] != null) {
			userData.integral = (int)jsonData ["integral"];
		}
		if(((IDictionary)jsonData).Contains ("promotioncode") && (object)jsonData ["promotioncode"] != null) {
			userData.promotioncode = (string)jsonData ["promotioncode"];
		}
		if(((IDictionary)jsonData).Contains ("invitationcode") && (object)jsonData ["invitationcode"] != null) {
			userData.invitationcode = (string)jsonData ["invitationcode"];
		}
		if(((IDictionary)jsonData).Contains ("isgameopen") && (object)jsonData ["isgameopen"] != null) {
			userData.bIsGameOpen = (bool)jsonData ["isgameopen"];
		}
		// gamedatas replaces the whole per-game list. Each entry requires all listed fields except
		// gameiconurl.
		if(((IDictionary)jsonData).Contains ("gamedatas") && (object)jsonData ["gamedatas"] != null) {
			userData.gamedataList.Clear();
			JsonData gamedatasData = jsonData ["gamedatas"];
			for (int i = 0; i < gamedatasData.Count; i++) {
				UserGameData gameData = new UserGameData();
				gameData.gameid = (int)gamedatasData[i]["gameid"];
				gameData.userid = (int)gamedatasData[i]["userid"];
				gameData.gamename = (string)gamedatasData[i]["gamename"];
				if ((object)gamedatasData[i]["gameiconurl"] != null) {
					gameData.gameiconurl = (string)gamedatasData[i]["gameiconurl"];
				}
				gameData.score = (int)gamedatasData[i]["score"];
				gameData.exp = (int)gamedatasData[i]["exp"];
				gameData.level = (int)gamedatasData[i]["level"];
				gameData.totalbout = (int)gamedatasData[i]["totalbout"];
				gameData.winbout = (int)gamedatasData[i]["winbout"];
				gameData.losebout = (int)gamedatasData[i]["losebout"];
				gameData.escapebout = (int)gamedatasData[i]["escapebout"];
				gameData.standings = (int)gamedatasData[i]["standings"];
				gameData.unlocked = (bool)gamedatasData[i]["unlocked"];
				userData.gamedataList.Add(gameData);
			}
		}
		//清空被商家使用物品列表(常有该共用数据)
		if(((IDictionary)jsonData).Contains ("goods") && (object)jsonData ["goods"] != null) {
			// goods replaces the worn URL list and skips duplicates; for example, [a, b, a] stores
			// a and b once.
			userData.wearedUrlList.Clear();
			JsonData goodsData = jsonData ["goods"];
			for (int i = 0; i < goodsData.Count; i++) {
				string gData = (string)(goodsData[i]);
				if(!userData.wearedUrlList.Contains(gData)){
					userData.wearedUrlList.Add(gData);
				}
			}
		}
		// showdialogs is also stored in PlayerPrefs as 1 or 0.
		if(((IDictionary)jsonData).Contains ("showdialogs") && (object)jsonData ["showdialogs"] != null) {
			userData.showdialogs = (bool)jsonData ["showdialogs"];
			//记录强提示
			if(userData.showdialogs)
			{
				PlayerPrefs.SetInt("showdialogs" , 1);
			}
			else
			{
				PlayerPrefs.SetInt("showdialogs" , 0);
			}
		}
		if(((IDictionary)jsonData).Contains ("alllocked") && (object)jsonData ["alllocked"] != null) {
			userData.alllocked = (bool)jsonData ["alllocked"];
		}
		if(((IDictionary)jsonData).Contains ("isvip") && (object)jsonData ["isvip"] != null) {
			userData.isvip = (bool)jsonData ["isvip"];
		}
		if(((IDictionary)jsonData).Contains ("vipoverdate") && (object)jsonData ["vipoverdate"] != null) {
			userData.vipoverdate = (long)jsonData ["vipoverdate"];
		}
		if(((IDictionary)jsonData).Contains ("cangetsysgift") && (object)jsonData ["cangetsysgift"] != null) {
			userData.bNewbieForGift = (bool)jsonData ["cangetsysgift"];
		}
		return userData;
	}

	/// <summary>
	/// Merges the goods array under data into the shared user through UserData.UpdateGoodsData. A
	/// null goods entry leaves the user untouched.
	/// </summary>
	private void UpdateGoodsDataInUserData(JsonData data)
	{
		if ((object)data["goods"] == null) {
			return;
		}
		UserData userData = NetManager.Instance ().userData;
		JsonData jsd = data["goods"];
		for (int i = 0; i < jsd.Count; i++) {
			JsonData gd = jsd[i];
			GoodsData item = new GoodsData ();
			UpdateGoodsData (gd, item);
			userData.UpdateGoodsData (item);
		}
	}

	/// <summary>
	/// Fills one GoodsData. Every field up to issingle is required and cast directly, so a missing
	/// or mistyped one throws; keepdays, sex, goodsnum and isweared are optional. stonenum maps to
	/// diamondNum. isweared arrives as an int, and any value above 0 means worn.
	/// </summary>
	private void UpdateGoodsData(JsonData jsonData, GoodsData gd)
	{
		gd.id = (int)jsonData["id"];
		gd.classid = (int)jsonData["classid"];
		gd.goodsname = (string)jsonData["goodsname"];
		gd.goodsdec = (string)jsonData["goodsdec"];
		gd.goodstype = (int)jsonData["goodstype"];
		gd.iconurl = (string)jsonData["iconurl"];
		gd.userurl = (string)jsonData["userurl"];
		gd.gameurl = (string)jsonData ["gameurl"];
		gd.goldnum = (int)jsonData["goldnum"];
		gd.diamondNum = (int)jsonData["stonenum"];
		gd.canbuy = (bool)jsonData["canbuy"];
		gd.issingle = (bool)jsonData["issingle"];
		if(((IDictionary)jsonData).Contains ("keepdays") && (object)jsonData ["keepdays"] != null) {
			gd.keepdays = (int)jsonData ["keepdays"];
		}
		if(((IDictionary)jsonData).Contains ("sex") && (object)jsonData ["sex"] != null) {
			gd.sex = (int)jsonData ["sex"];
		}
		if(((IDictionary)jsonData).Contains ("goodsnum") && (object)jsonData ["goodsnum"] != null) {
			gd.goodsnum = (int)jsonData ["goodsnum"];
		}
		if(((IDictionary)jsonData).Contains ("isweared") && (object)jsonData ["isweared"] != null) {
			gd.isweared = ((int)jsonData ["isweared"] > 0);
		}
	}
	//系统房间和创建房间的服务器返回相同,但是id字段不同
	public void ParseRoomItemData(JsonData jsData, RoomItemData item)
	{
		// Fills a RoomItemData for list display. The fields before password are required. The rest
		// are optional and, when absent, keep the item's previous value, which for a fresh item is
		// its default. userinfo is mapped to PKRoomUserInfo objects.
		item.roomid = (int)jsData["roomid"];
		item.title = jsData["title"].ToString();
		item.nowNum = (int)jsData["nownum"];
		item.maxNum = (int)jsData["maxnum"];
		item.timeOut = (int)jsData["timeout"];
		item.status = (int)jsData["status"];
		item.gameMode = (int)jsData["gamemode"];
		item.teamMode = (int)jsData["teammode"];
		if (((IDictionary)jsData).Contains ("password") && (object)jsData ["password"] != null) {
			item.password = jsData["password"].ToString();
		}
		if (((IDictionary)jsData).Contains ("bountyid") && (object)jsData ["bountyid"] != null) {
			item.bountyID = (int)jsData ["bountyid"];
		}
		if (((IDictionary)jsData).Contains ("gameid") && (object)jsData ["gameid"] != null) {
			item.gameid = (int)jsData ["gameid"];
		}
		if (((IDictionary)jsData).Contains ("userinfo") && (object)jsData ["userinfo"] != null) {
			item.userinfo = JsonMapper.ToObject<List<PKRoomUserInfo>>(jsData ["userinfo"].ToJson());
		}
		if (((IDictionary)jsData).Contains ("unlocked") && (object)jsData ["unlocked"] != null) {
			item.unlocked = (bool)jsData ["unlocked"];
		}
	}

	/// <summary>
	/// Fills a RoomData, usually the shared curRoomData that is reused across rooms. roomid,
	/// nownum, maxnum, timeout and status are required. Optional fields keep the last room's value
	/// when absent, except bountyID, which resets to -1 so a room without a bounty does not inherit
	/// one.
	/// </summary>
	public void ParseRoomData(JsonData jsData, RoomData item)
	{
		item.roomid = (int)jsData["roomid"];
		item.nowNum = (int)jsData["nownum"];
		item.maxNum = (int)jsData["maxnum"];
		item.timeOut = (int)jsData["timeout"];
		item.status = (int)jsData["status"];
		if(((IDictionary)jsData).Contains ("title") && (object)jsData ["title"] != null) {
			item.title = jsData["title"].ToString();
		}
		if(((IDictionary)jsData).Contains ("gameid") && (object)jsData ["gameid"] != null) {
			item.gameid = (int)jsData ["gameid"];
		}
		if(((IDictionary)jsData).Contains ("gamemode") && (object)jsData ["gamemode"] != null) {
			item.gameMode = (int)jsData ["gamemode"];
		}
		if(((IDictionary)jsData).Contains ("bountyid") && (object)jsData ["bountyid"] != null) {
			item.bountyID = (int)jsData ["bountyid"];
		} else {
			item.bountyID = -1;
		}
		if(((IDictionary)jsData).Contains ("teammode") && (object)jsData ["teammode"] != null) {
			item.teamMode = (int)jsData ["teammode"];
		}
		if(((IDictionary)jsData).Contains ("chatid") && (object)jsData ["chatid"] != null) {
			item.chatid = jsData["chatid"].ToString();
		}
		if(((IDictionary)jsData).Contains ("host") && (object)jsData ["host"] != null) {
			item.host = jsData["host"].ToString();
		}
		if(((IDictionary)jsData).Contains ("port") && (object)jsData ["port"] != null) {
			item.port = (int)jsData ["port"];
		}
		if(((IDictionary)jsData).Contains ("domain") && (object)jsData ["domain"] != null) {
			item.domain = jsData["domain"].ToString();
		}
		if(((IDictionary)jsData).Contains ("nickname") && (object)jsData ["nickname"] != null) {
			item.nickName = jsData["nickname"].ToString();
		}
		if(((IDictionary)jsData).Contains ("chatservice") && (object)jsData ["chatservice"] != null) {
			item.chatService = jsData["chatservice"].ToString();
		}
		if(((IDictionary)jsData).Contains ("password") && (object)jsData ["password"] != null) {
			item.password = jsData["password"].ToString();
		}
	}

	/// <summary>
	/// The shop list is cleared before the null check, so an empty reply leaves the shop empty and
	/// the Shop dialog is not refreshed. Each entry is parsed by UpdateGoodsData and merged through
	/// UserData.UpdateGoodsData.
	/// </summary>
	private void Recv_GetGoodsList(JsonData jsonData)
	{
		UserData userData = NetManager.Instance ().userData;
		userData.shopGoods.Clear ();
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		for (int i = 0; i < jsData.Count; i++) {
			JsonData gd = jsData[i];
			GoodsData item = new GoodsData ();
			UpdateGoodsData (gd, item);
			userData.UpdateGoodsData (item);
		}

		GameObject obj = GameObject.Find ("Canvas/Shop");
		if (null != obj) {
			obj.GetComponent<ShopDlg> ().ShowSkins ();
		}
	}

	/// <summary>
	/// Clears the owned-goods list and the gift list before the null check. It then merges each
	/// entry through UpdateMyGoodsData and refreshes the Shop dialog.
	/// </summary>
	private void Recv_GetMyGoodsList(JsonData jsonData)
	{
		UserData userData = NetManager.Instance ().userData;
		userData.myGoodsDataList.Clear ();
		NetManager.Instance ().userData.giftItemDataList.Clear ();
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		for (int i = 0; i < jsData.Count; i++) {
			JsonData gd = jsData[i];
			GoodsData item = new GoodsData ();
			UpdateGoodsData (gd, item);
			userData.UpdateMyGoodsData (item);
		}
		GameObject obj = GameObject.Find ("Canvas/Shop");
		if (null != obj) {
			obj.GetComponent<ShopDlg> ().ShowSkins ();
		}
	}

	/// <summary>
	/// Purchase success reads nothing from the reply. In Hall, an open Room requests the game-card
	/// count and refreshes its bounty. In Shop, the user data is re-requested and AskBuy is hidden.
	/// Other scenes only show the message.
	/// </summary>
	private void Recv_BuyGoods(JsonData jsData)
	{
		CommonFunc.ShowMessage ("购买成功");
		string name = SceneManager.GetActiveScene ().name;
		if (name == "Hall") {
			//如果是/自定义桌已经使用了新购买的商品
			GameObject objCanvas = GameObject.Find("/Canvas/Room");
			if (null != objCanvas)
			{
				WebSendMessage.Instance().SendGetMyGameCardNumService();
				objCanvas.GetComponent<RoomDlg>().RefreshBounty();
			}
		}
		else if (name == "Shop") {
			GameObject objCanvas = GameObject.Find("/Canvas/Shop");
			if (null != objCanvas)
			{
				objCanvas.GetComponent<ShopDlg>().SendRefreshUserDataRequest();
			}
			HideAskBuy ();
		}
	}
	//隐藏购买确认界面
	private void HideAskBuy()
	{
		// Canvas must exist; AskBuy is optional.
		Transform transAskBuy = GameObject.Find ("Canvas").transform.Find ("AskBuy");
		if (null != transAskBuy)
		{
			transAskBuy.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// goodsid and isused come from the decrypted data. Turning an item on first clears the worn
	/// flag on every owned item, so at most one item is worn; turning it off clears only that item.
	/// For example, wearing item 7 while item 3 is worn leaves only 7 worn. Unknown ids are
	/// ignored.
	/// </summary>
	private void Recv_UpdateGoodsUse(JsonData jsonData)
	{
		NetManager.Instance().userData.giftItemDataList.Clear();
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		int goodsid = (int)jsData ["goodsid"];
		bool isused = (bool)jsData ["isused"];
		GoodsData gd = NetManager.Instance ().userData.GetMyGoodsDataByid (goodsid);
		if (gd != null) {
			if (isused) {
				NetManager.Instance ().userData.ResetAllMyGoodsDataWearedStatus ();
			}
			gd.isweared = isused;
			GameObject obj = GameObject.Find ("Canvas/Shop");
			if (null != obj) {
				ShopDlg dlg = obj.GetComponent<ShopDlg> ();
				dlg.ShowSkins ();
				dlg.SendRefreshUserDataRequest ();
			}
		}
	}

	/// <summary>
	/// Gift catalogue: the list is cleared, refilled from the decrypted array and then shown. In a
	/// game scene the gift dialog lives under a different root for each GameType; in Hall, the Room
	/// dialog shows it.
	/// </summary>
	private void Recv_GetGiftList(JsonData jsonData)
	{
		NetManager.Instance().userData.giftItemDataList.Clear();
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}

		for (int i = 0; i < jsData.Count; i++) {
			GiftItemData item = new GiftItemData ();
			item.id = (int)jsData [i] ["id"];
			item.title = (string)jsData [i] ["title"];
			item.info = (string)jsData [i] ["info"];
			item.iconUrl = (string)jsData [i] ["iconurl"];
			item.meili = (int)jsData [i] ["meili"];
			item.diamond = (int)jsData [i] ["stone"];
			item.gold = (int)jsData [i] ["gold"];
			NetManager.Instance ().userData.UpdateGiftItemData (item);
		}

		if (CommonFunc.IsInGameScene ()) {
			string rootPath = "";
			// gameid is cast straight to GameType, and games without a case use /Canvas as the
			// root.
			switch ((GameType)NetManager.Instance ().userData.gameid) {
			case GameType.Stones:
				{
					rootPath = "/Canvas/Root";
					break;
				}
			case GameType.Bricks: 
				{
					rootPath = "/Root/UILayer/Canvas";
					break;
				}
			case GameType.CatanIsland: 
				{
					rootPath = "/Root/Canvas";
					break;
				}
			case GameType.Santorini: 
				{
					rootPath = "/Root/UILayer/Canvas";
					break;
				}
			case GameType.BearsPark:
				{
					rootPath = "/Root/UI/Canvas/UI";
					break;
				}
			case GameType.MrJack:
				{
					rootPath = "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip";
					break;
				}
			case GameType.Avalon:
			case GameType.MillionsOfDollars:
				{
					rootPath = "/Canvas/GameRoot";
					break;
				}
			case GameType.Stockpile: {
					rootPath = "/Canvas/Root";
					break;
				}
			case GameType.Saboteur: {
					rootPath = "/Canvas/GameRoot";
					break;
				}
			case GameType.Gizmos:{
					rootPath = "/Root/Canvas/RootScale";
					break;
				}
			default: {
					rootPath = "/Canvas";
					break;
				}
			}
			RefreshGiftDlg (rootPath);
		} else if (SceneManager.GetActiveScene ().name == "Hall") {
			GameObject roomGoObj = GameObject.Find ("Canvas/Room");
			if (null != roomGoObj) {
				roomGoObj.GetComponent<RoomDlg> ().ShowGift ();
			}
		}
	}

	/// <summary>
	/// Activates and refreshes the ImageGift child under rootPath. A missing root is ignored, but
	/// an existing root must contain ImageGift.
	/// </summary>
	private void RefreshGiftDlg(string rootPath)
	{
		GameObject gameObj = GameObject.Find (rootPath);
		if (null == gameObj)
			return;
		Transform trans = gameObj.transform.Find ("ImageGift");
		trans.gameObject.SetActive (true);
		trans.GetComponent<GiftDlg> ().Refresh ();
	}

	/// <summary>
	/// Clears and refills chargeInfoDataList, which has separate fields for the iOS variant. It
	/// then refreshes every ImageCharge dialog it finds under the Shop, the pop-up window or the
	/// lobby canvas; more than one may refresh.
	/// </summary>
	private void Recv_GetChargeInfoList(JsonData jsonData)
	{
		NetManager.Instance ().userData.chargeInfoDataList.Clear ();
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}

		for (int i = 0; i < jsData.Count; i++) {
			ChargeInfoData item = new ChargeInfoData ();
			item.id = (int)jsData [i] ["id"];
			item.title = (string)jsData [i] ["title"];
			item.iconUrl = (string)jsData [i] ["iconurl"];
			item.costMoney = (int)jsData [i] ["costmoney"];
			item.diamondNum = (int)jsData [i] ["stonenum"];

			item.iostitle = (string)jsData [i] ["iostitle"];
			item.iosiconUrl = (string)jsData [i] ["iosiconurl"];
			item.ioscostMoney = (int)jsData [i] ["ioscostmoney"];
			item.iosdiamondNum = (int)jsData [i] ["iosstonenum"];
			item.iosproductidnew = (string)jsData [i] ["iosproductidnew"];
			NetManager.Instance ().userData.UpdateChargeInfoData (item);
		}

		GameObject objCanvas = GameObject.Find ("Canvas/Shop/ImageCharge");
		if (null != objCanvas) {
			objCanvas.GetComponent<ChargeInfoDlg> ().ShowChargeInfo ();
		}

		if (UIRootManager.Instance != null) {
			Transform transCharge = UIRootManager.Instance.transPopWindow.Find("ImageCharge");
			if (transCharge != null) {
				transCharge.GetComponent<ChargeInfoDlg> ().ShowChargeInfo ();
			}
		}

		GameObject objLobbyCanvas = GameObject.Find ("Canvas/ImageCharge");
		if (null != objLobbyCanvas) {
			objLobbyCanvas.GetComponent<ChargeInfoDlg> ().ShowChargeInfo ();
		}
	}

	/// <summary>
	/// Works like the charge list, but each item also records its position in the reply as index.
	/// The Support dialog is looked up under UIRoot/ReUseUI first, then as any SupportDlg below
	/// Canvas.
	/// </summary>
	private void Recv_GetVipInfoService(JsonData jsonData)
	{
		NetManager.Instance ().userData.vipInfoDataList.Clear ();
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		for (int i = 0; i < jsData.Count; i++) {
			VIPInfoData item = new VIPInfoData ();
			item.id = (int)jsData [i] ["id"];
			item.title = (string)jsData [i] ["title"];
			item.iconUrl = (string)jsData [i] ["iconurl"];
			item.costMoney = (int)jsData [i] ["costmoney"];
			item.vipDays = (int)jsData [i] ["vipdays"];

			item.iostitle = (string)jsData [i] ["iostitle"];
			item.iosiconUrl = (string)jsData [i] ["iosiconurl"];
			item.ioscostMoney = (int)jsData [i] ["ioscostmoney"];
			item.iosvipDays = (int)jsData [i] ["iosvipdays"];
			item.iosproductidnew = (string)jsData [i] ["iosproductidnew"];
			item.index = i;
			NetManager.Instance ().userData.UpdateVipInfoData (item);
		}

		GameObject canvasObj = GameObject.Find ("Canvas");
		if (null != canvasObj) {
			var supportObj = canvasObj.transform.Find ("UIRoot/ReUseUI/Support");
			// In WelComeSceneTwo,Can't find support object !
			if (null != supportObj) {
				supportObj.GetComponent<SupportDlg> ().UpdateVIPList (NetManager.Instance ().userData.vipInfoDataList);
			} else {
				// This is used for Active replace,don't delete it.
				var dlg = canvasObj.GetComponentInChildren<SupportDlg> ();
				if (dlg)
					dlg.UpdateVIPList (NetManager.Instance ().userData.vipInfoDataList);
			}
		}
	}

	/// <summary>
	/// The order id is the decrypted data as a plain string. It reaches the Support dialog only in
	/// the Login scene; any other scene shows an order-failure message. An empty id returns
	/// silently.
	/// </summary>
	private void Recv_CreateVipPayOrderService(JsonData jsonData)
	{
		string orderid = GetStringFromJsonData (jsonData);
		if (String.IsNullOrEmpty (orderid)) {
			return;
		}
		string name = SceneManager.GetActiveScene ().name;
		if (name == "Login") {
			GameObject canvasObj = GameObject.Find ("Canvas");
			if (canvasObj) {
				var supportObj = canvasObj.transform.Find ("UIRoot/ReUseUI/Support");
				if (supportObj) {
					supportObj.GetComponent<SupportDlg> ().CreateVIPPayOrderServiceSuccess (orderid);
				}
			}
		} else {
			CommonFunc.ShowMessage ("获取订单信息失败", 2f);
		}
	}

	/// <summary>
	/// System configuration. Most values arrive as strings and are converted with int.Parse, which
	/// throws on a non-numeric value and stops the rest of the handler, including the splash
	/// notification at the end. record_share_key and update_info are optional.
	/// </summary>
	private void Recv_GetSystemConfig(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		SystemConfigData data = NetManager.Instance ().systemConfigData;
		data.common_source_version = int.Parse((string)jsData ["common_source_version"]);
		data.trumpetServer = (string)jsData ["louder_server"];
		data.trumpetPort = int.Parse((string)jsData ["louder_port"]);
		data.changeNickNameCost = int.Parse((string)jsData ["modify_nickname_cost"]);
		data.changeIconCost = int.Parse((string)jsData ["modify_icon_cost"]);
		data.createRoomNoPwdCost = int.Parse((string)jsData ["create_room_nopwd_cost"]);
		data.createRoomPwdCost = int.Parse((string)jsData ["create_room_pwd_cost"]);
		data.sendTrumpetCost = int.Parse((string)jsData ["speak_louder_cost"]);
		data.kickUserCost = int.Parse((string)jsData ["kick_user_cost"]);
		data.stoneExGoldRate = int.Parse((string)jsData ["stone_ex_gold_rate"]);
		data.isOpenGame = (bool)jsData ["is_game_open"];
		data.notification = (string)jsData ["louder_default_message"];
		data.officialWebsite = (string)jsData ["official_website"];
		data.shareRewardGold = int.Parse((string)jsData ["share_reward_gold"]);
		data.welcome_pic_url= (string)jsData ["welcome_pic_url"];
		data.welcome_pic_delay= (string)jsData ["welcome_pic_delay"];
		data.ad_stone_limit = int.Parse((string)jsData ["ad_stone_limit"]);
		data.ad_standings_limit = int.Parse((string)jsData ["ad_standings_limit"]);
		data.ad_stone_count = int.Parse((string)jsData ["ad_stone_count"]);
		data.ad_gold_count=int.Parse((string)jsData ["ad_gold_count"]);
		data.ad_gold_limit=int.Parse((string)jsData ["ad_gold_limit"]);
		data.ad_gold_delay=int.Parse((string)jsData ["ad_gold_delay"]);

		data.gift_daily_gold_count=int.Parse((string)jsData ["gift_daily_gold_count"]);
		data.gift_daily_gold_limit=int.Parse((string)jsData ["gift_daily_gold_limit"]);
		data.gift_sys_gold_count=int.Parse((string)jsData ["gift_sys_gold_count"]);
		data.gift_sys_gamecard_count=int.Parse((string)jsData ["gift_sys_gamecard_count"]);
		data.web_charge_url= (string)jsData ["web_charge_url"];
		//神秘暗号key
		if(((IDictionary)jsData).Contains ("record_share_key") && (object)jsData ["record_share_key"] != null) {
			data.record_share_key= (string)jsData ["record_share_key"];
		}
		// isOpenGame is persisted only when true, so a false value does not reset an earlier 1.
		if (NetManager.Instance().systemConfigData.isOpenGame == true) {
			PlayerPrefs.SetInt("isOpenGame" , 1);
		}
		if (((IDictionary)jsData).Contains ("update_info") && (object)jsData ["update_info"] != null) {
			NetManager.Instance ().systemConfigData.updateInfo = (UpdateInfo)JsonMapper.ToObject <UpdateInfo>(jsData ["update_info"].ToJson());
		}
		//游戏系统公告
		GameObject canvasObj = GameObject.Find ("Canvas");
		// A non-empty default message is wrapped in a red rich-text color tag with a prefix and
		// queued as a loudspeaker record. An empty roomInfoList entry is added alongside, so both
		// lists grow together. It plays at once only when EnLouderReady and FiLouderReady are both
		// set.
		if (canvasObj != null && !string.IsNullOrEmpty(NetManager.Instance().systemConfigData.notification)) {
			string strNotifacation = NetManager.Instance().systemConfigData.notification;

			if(!String.IsNullOrEmpty(strNotifacation))
			{
				strNotifacation = "<color=#ff0000ff>[系统]" + strNotifacation + "</color>";
				NetManager.Instance ().netLoudspeaker.louderRecords.Add (strNotifacation);
				NetManager.Instance ().netLoudspeaker.roomInfoList.Add ("");
				NetManager.Instance ().netLoudspeaker.sysLouder = strNotifacation;
				if (NetManager.Instance ().netLoudspeaker.EnLouderReady && NetManager.Instance ().netLoudspeaker.FiLouderReady)
				{
					NetManager.Instance ().netLoudspeaker.PlayLouder ();
				}
			}
		}

		// The splash controller under Canvas/Image is told the config arrived;
		// RecvFailed_GetSysConfigService reports the opposite.
		if (null != canvasObj) {
			Transform objTransImg = canvasObj.transform.Find ("Image");
			if (null != objTransImg) {
				objTransImg.GetComponent<SplashCtrl> ().GetCurrentSystemConfigSuccess ();
			}
		}
	}

	/// <summary>
	/// Replaces NetManager.webGameInfos with the decrypted list. A null payload keeps the old list.
	/// </summary>
	private void Recv_GetGameUrlListService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData != null) {
			NetManager.Instance ().webGameInfos = JsonMapper.ToObject<List<WebGameInfo>> (jsData.ToJson ());
		}
	}

	/// <summary>
	/// Game configuration for the current game; the gameTips and gameBountys arrays must both
	/// exist. A non-empty array replaces the cached entry for userData.gameid or adds a new one,
	/// and an empty array leaves the cache alone. The stored gameid is taken from the first element
	/// of each array.
	/// </summary>
	private void Recv_GetGameConfigService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		JsonData jsonTips = jsData ["gameTips"];
		if (jsonTips.Count > 0) {
			LoadingTips tips = NetManager.Instance ().userData.GetGameTipsByGameID(NetManager.Instance().userData.gameid);
			if (tips == null) {
				tips = new LoadingTips ();
				NetManager.Instance ().userData.gameTipsList.Add(tips);
			} else {
				tips.loadingTipsList.Clear ();
			}
			tips.tipsGameID = (int)jsonTips[0]["gameid"];
			for (int i = 0; i < jsonTips.Count; i++) {
				tips.loadingTipsList.Add ((string)(jsonTips [i] ["tips"]));
			}
		}
		// Recv_GetRoomList and Recv_GetAllRoomListService use these cached bounties to set room
		// gold.
		JsonData jsonBounty = jsData ["gameBountys"];
		if (jsonBounty.Count > 0) {
			BountyInfos bInfos = NetManager.Instance ().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
			if (bInfos == null) {
				bInfos = new BountyInfos ();
				NetManager.Instance ().userData.bountyInfoList.Add(bInfos);
			} else {
				bInfos.bountyInfoItemList.Clear ();
			}
			bInfos.gameid = (int)jsonBounty[0]["gameid"];
			for (int i = 0; i < jsonBounty.Count; i++) {
				BountyInfoItem item = new BountyInfoItem ();
				item.basereward = (int)jsonBounty [i] ["basereward"];
				item.bountyid = (int)jsonBounty [i] ["bountyid"];
				item.gameid = (int)jsonBounty [i] ["gameid"];
				item.isdefault = (int)jsonBounty [i] ["isdefault"];
				item.level = (int)jsonBounty [i] ["level"];
				item.maxreward = (int)jsonBounty [i] ["maxreward"];
				item.rate = (int)jsonBounty [i] ["rate"];
				item.rewardtype = (int)jsonBounty [i] ["rewardtype"];
				bInfos.bountyInfoItemList.Add (item);
			}
		}
	}

	/// <summary>
	/// Leaderboard: sorttype picks one of three lists (Meili, Score, Power); any other value
	/// returns before anything is cleared. The chosen list is refilled and the Rank dialog shows
	/// that type.
	/// </summary>
	private void Recv_GetGameSortedList(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		int nSortType = (int)jsData ["sorttype"];
		JsonData jsSortedList = jsData ["sortedlist"];
		UserData userData = NetManager.Instance ().userData;
		List<RankItemData> currentList = null;
		switch ((RankType)nSortType) {
		case RankType.Meili: {
				currentList = userData.meiliRankItemDataList;
				break;
			}
		case RankType.Score: {
				currentList = userData.scoreRankItemDataList;
				break;
			}
		case RankType.Power: {
				currentList = userData.battleInfoRankItemDataList;
				break;
			}
		default: {
				return;
			}
		}
		currentList.Clear ();
		for (int i = 0; i < jsSortedList.Count; i++) {
			RankItemData item = new RankItemData ();
			item.userid = (int)jsSortedList [i] ["userid"];
			item.nickname = (string)jsSortedList [i] ["nickname"];
			item.iconUrl = (string)jsSortedList [i] ["iconurl"];
			item.value = (int)jsSortedList [i] ["value"];
			userData.UpdateRankItemData(item, currentList);
		}
		GameObject objRank = GameObject.Find ("Canvas/Rank");
		if (null != objRank) {
			objRank.GetComponent<RankDlg> ().ShowRanks ((RankType)nSortType);
		}
	}

	/// <summary>
	/// Record entries are appended to recordItemDataList without clearing, so consecutive pages
	/// accumulate. Each entry's players are added and then ordered by RecordItemData.SortList.
	/// </summary>
	private void Recv_GetUserGameRecord(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}

		for (int i = 0; i < jsData.Count; i++) {
			RecordItemData ri = new RecordItemData ();
			ri.dateTime = (long)jsData[i]["datetime"];
			ri.isOwn = (bool)jsData[i]["isfavourite"];
			if(((IDictionary)jsData[i]).Contains ("recommondhotsort") && (object)jsData[i]["recommondhotsort"] != null) {
				ri.hotSort = (int)jsData[i]["recommondhotsort"];
			}
			if(((IDictionary)jsData[i]).Contains ("recommondnewsort") && (object)jsData[i]["recommondnewsort"] != null) {
				ri.newSort = (int)jsData[i]["recommondnewsort"];
			}
			ri.recordID = (int)jsData[i]["recordid"];
			JsonData players = jsData [i] ["players"];
			for (int j = 0; j < players.Count; j++) {
				RecordPlayerData player = new RecordPlayerData ();
				player.userid = (int)players [j] ["userid"];
				player.nickname = (string)players [j] ["nickname"];
				player.sortnum = (int)players [j] ["sortnum"];
				player.gold = (int)players [j] ["gold"];
				player.exp = (int)players [j] ["exp"];
				player.score = (int)players [j] ["score"];
				player.standings = (int)players [j] ["standings"];
				player.isescape = (bool)players [j] ["isescape"];
				player.iswin = (bool)players [j] ["iswin"];
				// recordUrl comes from a player's reprot key; when several players carry one, the
				// last wins.
				if ((object)players [j] ["reprot"] != null) {
					ri.recordUrl = (string)players [j] ["reprot"];
				}
				ri.recordPlayerList.Add (player);
			}
			ri.SortList ();
			NetManager.Instance ().userData.recordItemDataList.Add (ri);
		}
		GameObject objRecordInfoDlg = GameObject.Find ("Canvas/RecordInfo");
		if (null != objRecordInfoDlg) {
			objRecordInfoDlg.GetComponent<RecordInfoDlg> ().Refresh ();
		}
	}

	/// <summary>
	/// Marks the purchased record as owned. index stays -1 when the record is not in the local
	/// list, and is still passed to RefreshItemStatus.
	/// </summary>
	private void Recv_BuyGameReport(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		int index = -1;
		int recordid = (int)jsData ["recordid"];
		List<RecordItemData> recordItemDataList = NetManager.Instance ().userData.recordItemDataList;
		for (int i = 0; i < recordItemDataList.Count; i++) {
			if (recordid == recordItemDataList [i].recordID) {
				recordItemDataList [i].isOwn = true;
				index = i;
				break;
			}
		}
		GameObject recordInfoDlg = GameObject.Find ("/Canvas/RecordInfo");
		if (null != recordInfoDlg) {
			recordInfoDlg.GetComponent<RecordInfoDlg> ().RefreshItemStatus (index);
		}
	}

	/// <summary>
	/// Needs at least two entries: the first cost becomes buyRecordDiamondCost and the second
	/// onListRecordDiamondCost. Shorter arrays change nothing.
	/// </summary>
	private void Recv_GetGameCostItems(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		if (jsData.Count <= 1) {
			return;
		}
		int gmRecordDiamondCost = (int)jsData [0] ["cost"];
		int onRecordDiamondCost = (int)jsData [1] ["cost"];
		NetManager.Instance ().userData.buyRecordDiamondCost = gmRecordDiamondCost;
		NetManager.Instance ().userData.onListRecordDiamondCost = onRecordDiamondCost;
	}

	/// <summary>
	/// Requests fresh user info, then drops the first entry from the comma-separated
	/// transactionReceipt list in PlayerPrefs. For example, a,b,c becomes b,c, and a single entry
	/// deletes the key. The default value defaultValue means there is nothing to drop.
	/// </summary>
	private void Recv_InAppVerifyService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		Debug.Log ("jsonData = " + jsonData);
		WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);

		string receipt = PlayerPrefs.GetString("transactionReceipt", "defaultValue");
		if(receipt != "defaultValue")
		{
			if(receipt.Contains(","))
			{
				string[] strs = receipt.Split(',');
				PlayerPrefs.SetString("transactionReceipt",  receipt.Replace(strs[0] + ",", ""));
			}
			else
			{
				PlayerPrefs.DeleteKey("transactionReceipt");
			}
		}
	}

	/// <summary>
	/// delay is parsed as an integer cooldown. The current realtimeSinceStartup is stored with it
	/// so the cooldown can be measured later, and the Room dialog receives the same number. An
	/// empty delay stops after the success message.
	/// </summary>
	private void Recv_InviteRecent(JsonData jsonData)
	{
		CommonFunc.ShowMessage ("邀请成功");
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		string delay = (string)jsData ["delay"];
		if (string.IsNullOrEmpty (delay)) {
			return;
		}
		int delayNum = Int32.Parse (delay);
		NetManager.Instance ().userData.callRoomMemberRealTime = Time.realtimeSinceStartup;
		NetManager.Instance ().userData.callRoomMemberCoolDownTime = delayNum;

		GameObject gameObj = GameObject.Find ("Canvas/Room");
		if (gameObj != null) {
			gameObj.GetComponent<RoomDlg> ().CalledRoomMember (delayNum);
		}
	}

	/// <summary>
	/// Red-dot update for the PK page. Both ids must be present and non-null, otherwise nothing
	/// changes.
	/// </summary>
	private void Recv_GetRedPointService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		if (((IDictionary)jsData).Contains ("recommendrecordid") && (object)jsData ["recommendrecordid"] != null && 
			((IDictionary)jsData).Contains ("friendmessageid") && (object)jsData ["friendmessageid"] != null) {
			int recommendRecordID = (int)jsData ["recommendrecordid"];
			int friendMessageID = (int)jsData ["friendmessageid"];
			GameObject gameObj = GameObject.Find ("/Canvas/UIRoot/MainPanel/UpPanel/PK");
			if (null != gameObj) {
				gameObj.GetComponent<PKGameDlg> ().ShowRedDot (recommendRecordID, friendMessageID);
			}
		}
	}

	/// <summary>
	/// Same page merge and bounty pricing as Recv_GetRoomList, but without the achievement flag.
	/// The PK page is refreshed only while it is active, and /Canvas must exist.
	/// </summary>
	private void Recv_GetAllRoomListService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}

		UserData userData = NetManager.Instance ().userData;
		int page = (int)jsData ["page"];
		int total = (int)jsData ["total"];
		if (page == 1) {
			userData.roomItemDataList.Clear ();
		}
		JsonData jsd = jsData ["content"];
		for (int i = 0; i < jsd.Count; i++) {
			RoomItemData item = new RoomItemData ();
			ParseRoomItemData (jsd [i], item);
			userData.UpdateRoomItemDataInRoomList (item);
		}

		BountyInfos bInfos = NetManager.Instance ().userData.GetBountyInfoByGameID (NetManager.Instance ().userData.gameid);
		if (bInfos != null)
		{
			for (int m = 0; m < userData.roomItemDataList.Count; m++)
			{
				for (int n = 0; n < bInfos.bountyInfoItemList.Count; n++)
				{
					if (userData.roomItemDataList[m].bountyID == bInfos.bountyInfoItemList[n].bountyid)
					{
						userData.roomItemDataList[m].gold = bInfos.bountyInfoItemList[n].maxreward;
						break;
					}
				}
			}
		}

		Transform transPkGameDlg = GameObject.Find ("/Canvas").transform.Find ("UIRoot/MainPanel/UpPanel/PK");
		if (null != transPkGameDlg && transPkGameDlg.gameObject.activeSelf) {
			transPkGameDlg.GetComponent<PKGameDlg> ().ShowRoomList ();
		}
	}

	/// <summary>
	/// Both standings handlers close the first GameOverConfirmDlg found under Canvas and show their
	/// own message. They then run CommonFunc.RecvAdGetStandingsCallback if one is registered.
	/// </summary>
	private void Recv_AdGetStandingsLose(JsonData jsonData){
		GameObject gameObj = GameObject.Find("Canvas");
		if (gameObj != null) {
			GameOverConfirmDlg confirmDlg = gameObj.transform.GetComponentInChildren < GameOverConfirmDlg>();
			if (confirmDlg != null) {
				confirmDlg.DestroyObj ();
			}
		}
		CommonFunc.ShowMessage ("战力保护成功");
		if (CommonFunc.RecvAdGetStandingsCallback != null) {
			CommonFunc.RecvAdGetStandingsCallback ();
		}
	}

	private void Recv_AdGetStandingsWin(JsonData jsonData){
		GameObject gameObj = GameObject.Find("Canvas");
		if (gameObj != null) {
			GameOverConfirmDlg confirmDlg = gameObj.transform.GetComponentInChildren < GameOverConfirmDlg>();
			if (confirmDlg != null) {
				confirmDlg.DestroyObj ();
			}
		}
		CommonFunc.ShowMessage ("战力加倍成功");
		Debug.Log (GetJsonData (jsonData));
		if (CommonFunc.RecvAdGetStandingsCallback != null) {
			CommonFunc.RecvAdGetStandingsCallback ();
		}
	}

	/// <summary>
	/// Public, and also reached from the switch. Does nothing while games are closed. Otherwise the
	/// decrypted data, possibly null, goes to the Hall dialog, which must exist under /Canvas.
	/// </summary>
	public void Recv_ReGameService(JsonData jsonData)
	{
		if (!NetManager.Instance ().systemConfigData.isOpenGame) {
			return;
		}
		JsonData jsData = GetJsonData (jsonData);
		GameObject gameObj = GameObject.Find ("/Canvas");
		if (null != gameObj) {
			Transform hallTrans = gameObj.transform.Find ("Hall");
			HallDlg hall = hallTrans.GetComponent<HallDlg> ();
			hall.ShowGameOverConfirmDlgForReGameService (jsData);
		}

	}

	private void Recv_NoMoreTips(JsonData jsonData){
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
	}
	//查询签到
	private void Recv_QuerySign(JsonData jsonData){
		// The SignIn dialog is taken from the reused hall UI if present, otherwise from Personal.
		// It is opened if hidden and refreshed with the data mapped to SignInInfo. The decrypted
		// data must not be null here.
		JsonData jsData = GetJsonData (jsonData);
		GameObject gameObj = GameObject.Find ("/Canvas");
		if (null == gameObj) {
			return;
		}

		// 大厅
		Transform transSignIn = gameObj.transform.Find ("UIRoot/ReUseUI/SignIn");
		if (null == transSignIn) {
			// 个人
			transSignIn = gameObj.transform.Find ("Personal/SignIn");
		}

		if (null == transSignIn) {
			return;
		}

		// 先打开
		if (false == transSignIn.gameObject.activeSelf) {
			transSignIn.gameObject.SetActive (true);
		}

		SignInInfo data = JsonMapper.ToObject <SignInInfo>(jsData.ToJson());
		transSignIn.GetComponent<SignInDlg> ().Refresh (data);
	}
	//签到
	private void Recv_Sign(JsonData jsonData){
		// weekIndex and dayInWeek are read before the dialog search, so a reply without them
		// throws even when no dialog is open.
		JsonData jsData = GetJsonData (jsonData);
		int weekIndex= (int)jsData ["weekIndex"];
		int dayInWeek= (int)jsData ["dayInWeek"];

		GameObject gameObj = GameObject.Find ("/Canvas");
		if (null == gameObj) {
			return;
		}

		//大厅
		Transform transSignIn=gameObj.transform.Find ("UIRoot/ReUseUI/SignIn");
		if (null == transSignIn) {
			// 个人
			transSignIn = gameObj.transform.Find ("Personal/SignIn");
		}

		if (null == transSignIn) {
			return;
		}
			
		transSignIn.GetComponent<SignInDlg> ().RecvSignIn (dayInWeek,weekIndex);
	}

	/// <summary>
	/// Routes a user-info reply by state. After a game (bIsGameEnd), it updates only the current
	/// user, resets voice callbacks and loads Hall. Otherwise an open OtherPlayer dialog takes the
	/// data as another player's profile. Failing that, the current user is updated and the first
	/// active panel among Personal, main Personal, PK and Shop is refreshed.
	/// </summary>
	private void Recv_QueryUserInfo(JsonData jsonData)
	{
		//如果战斗结束，单纯要刷新玩家数据，直接返回到大厅
		if (NetManager.Instance ().userData.bIsGameEnd) {
			// bIsGameEnd is consumed here, so the next user-info reply takes the normal path.
			NetManager.Instance ().userData.bIsGameEnd = false;
			UpdateUserData (jsonData, true);
			GVoiceController.Instance ().ResetCallback ();
			SceneManager.LoadScene ("Hall");
		} else {
			if (LookOtherPlayerInfo (jsonData))
				return;
			UpdateUserData (jsonData, true);
			GameObject gameObj = GameObject.Find ("/Canvas");
			if (null != gameObj) {
				Transform tempTrans = gameObj.transform;
				Transform transPersonalDlg = tempTrans.Find ("Personal");
				if (transPersonalDlg != null && transPersonalDlg.gameObject.activeSelf) {
					transPersonalDlg.GetComponent<PersonalDlg> ().Refresh ();
					return;
				}
				Transform transMainUI_PersonalDlg = tempTrans.Find ("UIRoot/MainPanel/UpPanel/Personal");
				if (transMainUI_PersonalDlg != null && transMainUI_PersonalDlg.gameObject.activeSelf) {
					transMainUI_PersonalDlg.GetComponent<MainUI_PersonalDlg> ().Refresh (NetManager.Instance ().userData);
					return;
				}
				Transform transPKGameDlg = tempTrans.Find ("UIRoot/MainPanel/UpPanel/PK");
				if (transPKGameDlg != null && transPKGameDlg.gameObject.activeSelf) {	
					transPKGameDlg.GetComponent<PKGameDlg> ().RefreshPlayerInfo ();
					return;
				}
				Transform transShopDlg = tempTrans.Find ("Shop");
				if (transShopDlg != null && transShopDlg.gameObject.activeSelf) {
					transShopDlg.GetComponent<ShopDlg> ().RefreshDiamond ();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Forwards the decrypted data, possibly null, to the Setup dialog's invitation callback.
	/// </summary>
	private void Recv_QueryInvitationCodeService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		GameObject gameObj = GameObject.Find ("Canvas");
		if (null != gameObj) {
			Transform transSetupDlg = gameObj.transform.Find ("UIRoot/ReUseUI/SetupDlg");
			if (null != transSetupDlg) {
				transSetupDlg.GetComponent<SetupDlg> ().QueryInvitationCodeCallback (jsData);
			}
		}
	}

	/// <summary>
	/// Returns true when an OtherPlayer dialog is open under the root from
	/// CommonFunc.GetOtherPlayerRootPath, after filling it through UpdateUserData without
	/// bCheckOnlyMe. A reply about the current user therefore still updates the shared data.
	/// </summary>
	private bool LookOtherPlayerInfo(JsonData jsonData)
	{
		string rootPath = CommonFunc.GetOtherPlayerRootPath (false);
		GameObject otherPlayerGo = GameObject.Find (string.Format ("{0}/OtherPlayer", rootPath));
		if (otherPlayerGo != null) {
			UserData otherUserData = UpdateUserData (jsonData, false);
			otherPlayerGo.GetComponent<OtherPlayerDlg> ().ShowDlg (otherUserData);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The bind dialog receives the raw reply, data still encrypted. The success message appears
	/// only when the data decrypts to something.
	/// </summary>
	private void Recv_BindPhonenumService(JsonData jsonData)
	{
		Transform transBindMobileDlg = UIRootManager.Instance.transPopWindow.Find ("BindMobileDlg");
		if (transBindMobileDlg != null) {
			transBindMobileDlg.GetComponent<BindMobileDlg> ().RespondRequest (jsonData);
		}
		JsonData jsonResult = GetJsonData (jsonData);
		if ((object)jsonResult != null) {
			CommonFunc.ShowMessage ("绑定成功！");
		}
	}

	/// <summary>
	/// The BindInvitor popup is destroyed, not hidden.
	/// </summary>
	private void Recv_BindInvitationCodeService(JsonData jsonData)
	{
		Transform bindInitorTrans = UIRootManager.Instance.transPopWindow.Find ("BindInvitor");
		if (bindInitorTrans != null) {
			GameObject.Destroy (bindInitorTrans.gameObject);
		}
		CommonFunc.ShowMessage ("绑定成功");
	}

	/// <summary>
	/// Notifies whichever of the two password dialogs is open; both can be notified.
	/// </summary>
	private void Recv_ModifyPwdService(JsonData jsonData)
	{
		Transform tfChangePassword = UIRootManager.Instance.transPopWindow.Find ("ChangePasswordDlg");
		if (null != tfChangePassword) {
			tfChangePassword.GetComponent<ChangePasswordDlg> ().ChangePasswordsuccess ();
		}

		Transform tfBindPhoneSetPwd= UIRootManager.Instance.transPopWindow.Find ("BindPhoneSetPwdDlg");
		if (null != tfBindPhoneSetPwd) {
			tfBindPhoneSetPwd.GetComponent<BindPhoneSetPwdDlg> ().BindPasswordsuccess ();
		}
	}

	/// <summary>
	/// Goes to the hall Personal dialog when it exists, otherwise to the NicknameChange popup.
	/// </summary>
	private void Recv_ModifyNickName(JsonData jsonData){
		GameObject gameObject = GameObject.Find ("Canvas/Personal");
		if (null != gameObject) {
			gameObject.GetComponent<PersonalDlg> ().ModifyNickName();
		} else {
			if (UIRootManager.Instance) {
				Transform nickNameChangeDlg = UIRootManager.Instance.transPopWindow.transform.Find ("NicknameChange");
				if (nickNameChangeDlg) {
					nickNameChangeDlg.GetComponent<NicknameChangeDlg> ().ModifyNickName();
				}
			}
		}
	}

	private void Recv_FindPwd(JsonData jsonData)
	{
		Transform transFindPwd = UIRootManager.Instance.transPopWindow.Find ("FindPwd");
		if (null != transFindPwd) {
			transFindPwd.GetComponent<FindPwdDlg> ().OnClick_Close ();
		}
		CommonFunc.ShowMessage ("密码找回成功，请登录~！");
	}

	/// <summary>
	/// The order id is the decrypted string. The ImageCharge dialog under the path from
	/// CommonFunc.GetChargeDlgParentPath receives it. An empty path shows a failure message and a
	/// missing root is ignored, but an existing root must contain ImageCharge.
	/// </summary>
	private void Recv_CreatePayOrderServiceSuccess(JsonData jsonData)
	{
		string orderID = GetStringFromJsonData (jsonData);
		if (String.IsNullOrEmpty (orderID)) {
			return;
		}
		string rootPath = CommonFunc.GetChargeDlgParentPath ();
		if (String.IsNullOrEmpty (rootPath)) {
			CommonFunc.ShowMessage ("获取订单信息失败", 2f);
			return;
		}
		GameObject rootGo = GameObject.Find(rootPath);
		if (null == rootGo) {
			return;
		}
		GameObject goCharge = rootGo.transform.Find ("ImageCharge").gameObject;
		goCharge.transform.GetComponent<ChargeInfoDlg> ().CreatePayOrderServiceSuccess (orderID);
	}

	/// <summary>
	/// Refills the title list from the decrypted array, then adds an extra entry with id -1 and an
	/// empty title at the end. A non-array payload returns before clearing. Hall refreshes
	/// TitleOption, and Login refreshes the SetTitleDlg popup.
	/// </summary>
	private void Recv_GetAllUserHonor (JsonData resultData)
	{
		var result = GetJsonData (resultData);
		if (!result.IsArray)
			return;

		List<TitleItemData> tempList = NetManager.Instance ().userData.titleItemDataList;
		tempList.Clear ();
		for (int i = 0; i < result.Count; i++) {
			TitleItemData tempItemData = new TitleItemData ();
			tempItemData.id = (int)result [i] ["honorid"];
			tempItemData.title = (string)result [i] ["title"];
			tempList.Add (tempItemData);
		}

		TitleItemData itemData = new TitleItemData ();
		itemData.id = -1;
		itemData.title = "";
		tempList.Add (itemData);

		string sceneName = SceneManager.GetActiveScene ().name;
		if (sceneName == "Hall") {
			GameObject titleOptionObj = GameObject.Find ("/Canvas/TitleOption");
			if (null != titleOptionObj) {
				TitleDlg dlg = titleOptionObj.GetComponent<TitleDlg> ();
				if (null != dlg) {
					dlg.Refresh ();
				}
			}
		} else if (sceneName == "Login") {
			GameObject setTitleDlgObj = GameObject.Find ("/Canvas/UIRoot/PopWindow/SetTitleDlg");
			if (null != setTitleDlgObj) {
				SetTitleDlg dlg = setTitleDlgObj.GetComponent<SetTitleDlg> ();
				if (null != dlg) {
					dlg.Refresh ();
				}
			}
		}
	}

	/// <summary>
	/// Reads nothing from the reply. In Hall, the new title is copied from the local TitleOption
	/// choice into userData.title before Personal refreshes. In Login, only the displays refresh,
	/// and userData.title is left as it was.
	/// </summary>
	private void Recv_ActiveUserHonor(JsonData resultData)
	{
		CommonFunc.ShowMessage ("称号设置成功");
		string sceneName = SceneManager.GetActiveScene ().name;
		if (sceneName == "Hall") {
			GameObject canvasObj = GameObject.Find ("Canvas");
			Transform titleOptionTrans = canvasObj.transform.Find ("TitleOption");
			if (null != titleOptionTrans) {
				TitleDlg titleOptionDlg = titleOptionTrans.GetComponent<TitleDlg> ();
				if (null != titleOptionDlg) {
					NetManager.Instance ().userData.title = titleOptionDlg.GetLocalActiveTitle ();
				}
			}
			Transform personalTrans = canvasObj.transform.Find ("Personal");
			if (null != personalTrans) {
				PersonalDlg personalDlg = personalTrans.GetComponent<PersonalDlg> ();
				if (null != personalDlg ) {
					personalDlg.RefreshTitle();
				}
			}
		} else if (sceneName == "Login") {
			GameObject upPanelObj = GameObject.Find ("/Canvas/UIRoot/MainPanel/UpPanel");
			if (null != upPanelObj) {
				Transform personalTrans = upPanelObj.transform.Find ("Personal");
				if (null != personalTrans) {
					MainUI_PersonalDlg personalDlg = personalTrans.GetComponent<MainUI_PersonalDlg> ();
					if (null != personalDlg ) {
						personalDlg.RefreshTitle ();
					}
				}
				Transform pkTrans = upPanelObj.transform.Find ("PK");
				if (null != pkTrans) {
					PKGameDlg pkDlg = pkTrans.GetComponent<PKGameDlg> ();
					if (null != pkDlg) {
						pkDlg.RefreshTitle ();
					}
				}
			}
		}
	}

	/// <summary>
	/// A non-array payload returns before clearing. isaward and isfinished arrive as ints, where
	/// values above 0 mean true. A null honor becomes an empty string and a null honorid becomes 0.
	/// </summary>
	private void Recv_GetAllUserAchievement(JsonData resultData)
	{
		var result = GetJsonData (resultData);
		if (!result.IsArray)
			return;
		List<AchievementItemData> tempList = NetManager.Instance ().userData.achievementItemDataList;
		tempList.Clear ();
		for (int i = 0; i < result.Count; i++) {
			AchievementItemData item = new AchievementItemData ();
			item.gameid = (int)result [i] ["gameid"];
			item.achievementid = (int)result [i] ["achievementid"];
			item.name = (string)result [i] ["name"];
			item.description = (string)result [i] ["description"];
			item.icon = (string)result [i] ["icon"];
			item.gold = (int)result [i] ["gold"];
			item.stone = (int)result [i] ["stone"];
			item.meili = (int)result [i] ["meili"];
			item.skin = (string)result [i] ["skin"];
			item.asknum = (int)result [i] ["asknum"];
			item.series = (int)result [i] ["series"];
			item.nownum = (int)result [i] ["nownum"];
			item.isaward = (int)result [i] ["isaward"] > 0;
			item.isfinished = (int)result [i] ["isfinished"] > 0;
			if ((object)result [i] ["honor"] == null) {
				item.honor = "";
			} else {
				item.honor = (string)result [i] ["honor"];
			}
			if ((object)result [i] ["honorid"] == null) {
				item.honorid = 0;
			} else {
				item.honorid = (int)result [i] ["honorid"];
			}
			tempList.Add (item);
		}
		GameObject objAchievementDlg = GameObject.Find("/Canvas/Achievement");
		if (null != objAchievementDlg) {
			AchievementDlg chDlg = objAchievementDlg.GetComponent<AchievementDlg> ();
			if (null != chDlg) {
				chDlg.Refresh ();
			}
		}
	}

	/// <summary>
	/// After claiming, the whole achievement list is requested again, so the dialog refreshes
	/// through Recv_GetAllUserAchievement.
	/// </summary>
	private void Recv_ActiveAchievement (JsonData resultData)
	{
		CommonFunc.ShowMessage ("成就奖励领取成功");
		WebSendMessage.Instance ().SendGetAllUserAchievementService ();
	}

	/// <summary>
	/// Replaces recommendRecordList and refreshes both RecommendRecord dialogs that may exist. Each
	/// player's reprot value goes into gamereport.
	/// </summary>
	private void Recv_GetRecommendGameRecordService(JsonData resultData)
	{
		var result = GetJsonData (resultData);
		if ((object)result == null) {
			return;
		}
		if (!result.IsArray)
			return;
		List<RecommendRecord> recommendRecordList = NetManager.Instance ().userData.recommendRecordList;
		recommendRecordList.Clear ();
		for (int i = 0; i < result.Count; i++) {
			RecommendRecord item = new RecommendRecord ();
			item.recordid = (int)result [i] ["recordid"];
			item.gameid = (int)result [i] ["gameid"];
			item.dateTime = (long)result [i] ["datetime"];
			item.playCount = (int)result [i] ["playcount"];
			item.supportCount = (int)result [i] ["supportcount"];
			item.commentCount = (int)result [i] ["commentcount"];
			item.strTitle = (string)(result [i]["comment"]);
			JsonData players = result [i] ["players"];
			for (int j = 0; j < players.Count; j++) {
				RecommendRecord.CommentPlayer cp = new RecommendRecord.CommentPlayer ();
				cp.userid = (int)players [j] ["userid"];
				cp.nickname = (string)players [j] ["nickname"];
				cp.iconurl = (string)players[j] ["iconurl"];
				cp.sortnum = (int)players [j] ["sortnum"];
				cp.gold = (int)players [j] ["gold"];
				cp.exp = (int)players [j] ["exp"];
				cp.score = (int)players [j] ["score"];
				cp.standings = (int)players [j] ["standings"];
				cp.isescape = (bool)players [j] ["isescape"];
				cp.iswin = (bool)players [j] ["iswin"];
				cp.recordid = (int)players [j] ["recordid"];
				cp.gamereport = (string)players [j] ["reprot"];
				item.commentPlayerList.Add (cp);
			}
			recommendRecordList.Add (item);
		}
		GameObject recommendRecordDlg = GameObject.Find ("/Canvas/UIRoot/ReUseUI/RecommendRecord");
		if (null != recommendRecordDlg) {
			RecommendRecordDlg dlg = recommendRecordDlg.GetComponent<RecommendRecordDlg> ();
			if (null != dlg) {
				dlg.Refresh ();
			}
		}
		GameObject recentRecommendRecordObj = GameObject.Find ("/Canvas/RecommendRecord");
		if (null != recentRecommendRecordObj) {
			RecommendRecordDlg dlg = recentRecommendRecordObj.GetComponent<RecommendRecordDlg> ();
			if (null != dlg) {
				dlg.Refresh ();
			}
		}
	}

	/// <summary>
	/// Fills the shared curRecommendRecordInfo, replacing its comments and supports, then chains
	/// two asynchronous steps. The game's resource version is requested, then the asset bundle
	/// named after the GameType is downloaded at that version, and only then does StartLoadReplay
	/// run. The lambdas capture the shared info object, so they see whatever it holds when they
	/// run.
	/// </summary>
	private void Recv_GetGameRecordInfoService (JsonData resultData)
	{
		var result = GetJsonData (resultData);
		if ((object)result == null) {
			return;
		}

		RecommendRecordInfo info = NetManager.Instance ().userData.curRecommendRecordInfo;
		info.userid = (int)result ["userid"];
		info.gameid = (int)result ["gameid"];
		info.recordid = (int)result ["recordid"];
		info.gameReport = (string)result ["gamereport"];
		info.createTime = (long)result ["createtime"];
		info.commentList.Clear ();
		JsonData comments = result ["comments"];
		for (int i = 0; i < comments.Count; i++) {
			RecommendRecordInfo.Comment t = new RecommendRecordInfo.Comment ();
			t.id = (int)comments [i] ["id"];
			t.bVIP = (bool)comments [i] ["isvip"];
			t.userid = (int)comments [i] ["userid"];
			t.recordid = (int)comments [i] ["recordid"];
			t.step = (int)comments [i] ["step"];
			t.comment = (string)comments [i] ["comment"];
			t.createTime = (long)comments [i] ["createtime"];
			t.nickname = (string)comments [i] ["nickname"];
			info.commentList.Add (t);
		}
		info.supportList.Clear ();
		JsonData supports = result ["supports"];
		for (int i = 0; i < supports.Count; i++) {
			RecommendRecordInfo.Support s = new RecommendRecordInfo.Support ();
			s.id = (int)supports [i] ["id"];
			s.userid = (int)supports [i] ["userid"];
			s.recordid = (int)supports [i] ["recordid"];
			s.step = (int)supports [i] ["step"];
			s.createTime = (long)supports [i] ["createtime"];
			info.supportList.Add (s);
		}

		WebSendMessage.Instance ().SendGetGameSourceVersion (info.gameid, (int gameVersion) => {
			// For example, a gameid whose GameType is Santorini yields the bundle name santorini.
			string strGameName = ((GameType)info.gameid).ToString ().ToLower ();
			AssetBundleLoader.Instance ().DownloadAssetBundle (strGameName, (int)gameVersion, () => {
				StartLoadReplay(info, info.gameReport, info.gameid, true);
			});
		}); // 使用game-report-url下载战报文件
	}

	/// <summary>
	/// Copied share text is split on ¥, and the second piece is decrypted and split on #. With at
	/// least three parts, a first part that differs from the current user id opens
	/// WatchShareRelayDlg with the third part; when it is the current user, neither branch runs.
	/// Fewer parts, or no second piece, load the replay directly. The text is cleared either way.
	/// </summary>
	private void StartLoadReplay(RecommendRecordInfo g, string url, int gameid, bool bGoBackLogin)
	{
		// 拷贝的查看战报
		if (!String.IsNullOrEmpty (Instance ().tempCopyText)) {
			string text = Instance ().tempCopyText;
			if (!String.IsNullOrEmpty (text)) {
				// For example, text x¥ENC splits into x and ENC. If ENC decrypts to 100#a#b, the
				// parts are 100, a and b, and user 200 gets the share dialog with b.
				string[] copyTextArray = text.Split(new char[]{ '¥' }, StringSplitOptions.RemoveEmptyEntries);
				if (copyTextArray.Length > 1) {
					string[] payloadArray = DESEncrypt.Decrypt (copyTextArray [1]).Split (new char[]{ '#' }, StringSplitOptions.RemoveEmptyEntries);
					if (payloadArray.Length > 2) {
						if (int.Parse (payloadArray [0]) != NetManager.Instance ().userData.userid) {
							WatchShareRelayDlg.CreateWatchShareRelayDlg (payloadArray [2], g.createTime, g.gameid, g.gameReport);
						}
					} else {
						CommonFunc.StartLoadReplay (g.gameReport, g.gameid, true);
					}
				} else {
					CommonFunc.StartLoadReplay (g.gameReport, g.gameid, true);
				}
			} else {
				CommonFunc.StartLoadReplay (g.gameReport, g.gameid, true);
			}
			Instance ().tempCopyText = "";
			return;
		}
		// Without share text, the replay starts from the stored gameReport and gameid.
		CommonFunc.StartLoadReplay (g.gameReport, g.gameid, true);
	}

	/// <summary>
	/// Game-list reply from BoardDomain, read without GetJsonData. fromType 1 merges items into the
	/// encyclopedia list and caches the whole reply when it has content. fromType 2 merges into the
	/// fight-game list and refreshes the PK page and AllGame dialog while they are active. A
	/// missing fromType is only logged, and other values do nothing.
	/// </summary>
	private void Recv_GetBoardGamesInfo(JsonData jsonData)
	{
		UserData userData = NetManager.Instance ().userData;
		if (((IDictionary)jsonData["data"]).Contains ("fromType")) {
			int nFromType = (int)jsonData ["data"] ["fromType"];
			if (nFromType == 1) {
				JsonData jsonContentArray = jsonData ["data"] ["content"];
				for (int i = 0; i < jsonContentArray.Count; ++i) {
					GameItemData item = JsonMapper.ToObject <GameItemData> (jsonContentArray [i].ToJson ());
					userData.UpdateGameItemData (item);
				}

				if (jsonContentArray.Count > 0) {
					userData.encyclopediaJsonData = jsonData;
				}
					
				if (UIRootManager.Instance != null) {
					Transform transEncylodedia = UIRootManager.Instance.transMainPanel.Find ("UpPanel/Encyclopedia");
					if (transEncylodedia != null) {
						transEncylodedia.GetComponent<EncyclopediaDlg> ().ShowGameList (jsonData);
					}
				}
			} else if (nFromType == 2) {
				JsonData jsonContentArray = jsonData ["data"] ["content"];
				for (int i = 0; i < jsonContentArray.Count; ++i) {
					GameItemData item = JsonMapper.ToObject <GameItemData> (jsonContentArray [i].ToJson ());
					userData.UpdateFightGameItemData (item);
				}

				if (UIRootManager.Instance != null) {
					Transform transPK = UIRootManager.Instance.transMainPanel.Find ("UpPanel/PK");
					if (transPK != null && transPK.gameObject.activeSelf) {
						transPK.GetComponent<PKGameDlg> ().ShowGameList ();
					}
					Transform transAllGame = UIRootManager.Instance.transReUseUI.Find ("AllGame");
					if (transAllGame != null && transAllGame.gameObject.activeSelf) {
						transAllGame.GetComponent<AllGameDlg> ().ShowGameList ();
					}
				}
			}
		} else {
			Debug.Log ("未获取fromType");
			return;
		}
	}

	private void Recv_FuzzySearchByName(JsonData jsonData)
	{
		GameObject objSearchDlg = UIRootManager.Instance.transReUseUI.Find("SearchDlg").gameObject;
		if (null != objSearchDlg) {
			objSearchDlg.GetComponent<SearchDlg> ().ShowList (jsonData);
		}
	}

	/// <summary>
	/// Replaces userData.adList with data mapped to AdItemData, and refreshes an existing
	/// Ads(Clone) scroll view.
	/// </summary>
	private void Recv_GetAds(JsonData jsonData)
	{
		NetManager.Instance ().userData.adList = JsonMapper.ToObject<List<AdItemData>> (jsonData ["data"].ToJson ());
		Transform content = GameObject.Find("Canvas").transform.Find("UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads(Clone)");
		if (null != content) {
			content.gameObject.GetComponent<AdsScrollView> ().ShowAds ();
		}
	}

	/// <summary>
	/// Page 1 clears infoList, then the items are merged. The reply is cached and shown only if the
	/// Info panel exists, and the cache is updated only for non-empty pages.
	/// </summary>
	private void Recv_GetInfomations(JsonData jsonData)
	{
		UserData userData = NetManager.Instance ().userData;
		if ((int)jsonData ["data"]["page"] == 1) {
			userData.infoList.Clear ();
		}

		JsonData jsonContentArray = jsonData ["data"] ["content"];
		for (int i = 0; i < jsonContentArray.Count; ++i) {
			InfoItemData item = JsonMapper.ToObject <InfoItemData> (jsonContentArray [i].ToJson ());
			userData.UpdateInfoItemData (item);
		}
		Transform content = GameObject.Find("Canvas").transform.Find("UIRoot/MainPanel/UpPanel/Info");
		if (null != content) {
			if (jsonContentArray.Count > 0) {
				userData.infoJsonData = jsonData;
			}
			content.GetComponent<InfoDlg> ().ShowList (jsonData);
		}
	}

	/// <summary>
	/// Stores the game detail as DescribeData, then asks UIRootManager to create the details
	/// dialog.
	/// </summary>
	private void Recv_GetBoardGameInfo(JsonData jsonData)
	{
		NetManager.Instance().userData.DescribeData = JsonMapper.ToObject<GameItemData>(jsonData ["data"].ToJson());
		UIRootManager.Instance.CreatGameDetailsDlg ();
	}

	/// <summary>
	/// Forwards the raw reply to an open GameDetailsDlg.
	/// </summary>
	private void Recv_RecommendBoardGame(JsonData jsonData)
	{
		Transform transGameDetailsDlg = UIRootManager.Instance.transReUseUI.Find ("GameDetailsDlg");
		if (transGameDetailsDlg) {
			transGameDetailsDlg.GetComponent<GameDetailsDlg> ().RefreshRecommend (jsonData);
		}
	}

	/// <summary>
	/// The pop-up avatar dialog ConfirmChangeAvatar takes precedence; the hall Personal/ChangeHead
	/// dialog is tried only when it is absent. Both receive the decrypted data, and a null payload
	/// stops without notifying either.
	/// </summary>
	private void Recv_FileUpload(JsonData jsonData)
	{
		if (UIRootManager.Instance != null) {
			Transform transPopWindow = UIRootManager.Instance.transPopWindow;
			if (transPopWindow != null) {
				Transform transAvataChangekDlg = transPopWindow.transform.Find ("ConfirmChangeAvatar");
				if (transAvataChangekDlg != null) {
					JsonData url = GetJsonData (jsonData);
					if (null == url) {
						return;
					}
					transAvataChangekDlg.GetComponent<AvatarChangeDlg> ().UpLoadTextureSuccess (url);
					return;
				}
			}
		}

		GameObject gameObj = GameObject.Find("Canvas");
		if (null != gameObj) {
			Transform hallChangeHead = gameObj.transform.Find ("Personal/ChangeHead");
			if (null != hallChangeHead) {
				JsonData url = GetJsonData (jsonData);
				if (null == url)
					return;
				hallChangeHead.GetComponent<AvatarChangeDlg> ().UpLoadTextureSuccess (url);
			}
		}
	}

	/// <summary>
	/// Same two-place lookup as Recv_FileUpload; the hall dialog gets HallUpdateAvatarSuccess
	/// instead.
	/// </summary>
	private void Recv_ModifyIconService(JsonData jsonData)
	{
		if (UIRootManager.Instance != null) {
			Transform transPopWindow = UIRootManager.Instance.transPopWindow;
			if (transPopWindow != null) {
				Transform transAvataChangekDlg = transPopWindow.transform.Find ("ConfirmChangeAvatar");
				if (transAvataChangekDlg != null) {
					transAvataChangekDlg.GetComponent<AvatarChangeDlg> ().UpdateAvatarSuccess ();
					return;
				}
			}
		}

		GameObject gameObj = GameObject.Find("Canvas");
		if (null != gameObj) {
			Transform hallChangeHead = gameObj.transform.Find ("Personal/ChangeHead");
			if (null != hallChangeHead) {
				hallChangeHead.GetComponent<AvatarChangeDlg> ().HallUpdateAvatarSuccess ();
			}
		}
	}

	/// <summary>
	/// Shows a reward message only when isreward is true; a false value is silent.
	/// </summary>
	private void Recv_ShareRewardService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		bool bIsreward = (bool)jsData ["isreward"];
		if (bIsreward) {
			CommonFunc.ShowMessage ("获取奖励成功!");
		}
	}

	/// <summary>
	/// Hands the raw reply to the Hall dialog.
	/// </summary>
	private void Recv_GetBoardGameInner(JsonData jsonData)
	{
		GameObject objHallDlg = GameObject.Find ("Canvas/Hall");
		if (null != objHallDlg) {
			objHallDlg.GetComponent<HallDlg> ().GetBoardGameInnerRequestSuccess (jsonData);
		}
	}

	private void Recv_GetUserRoomInfoService(JsonData jsonData)
	{
		GlobalListener.FollowAndGetUserRoomInfoSuccess (GetJsonData (jsonData));
	}

	/// <summary>
	/// The decrypted users, possibly null, go to the room's Invite tab.
	/// </summary>
	private void Recv_QueryRecentOnlineUsers(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		GameObject gameObj = GameObject.Find ("Canvas/Room/Invite");
		if (null != gameObj) {
			gameObj.GetComponent<InviteSubDlg> ().QueryRecentOnlineUsersSuccess (jsData);
		}
	}

	private void Recv_InviteUserService(JsonData jsonData)
	{
		GameObject gameObj = GameObject.Find ("Canvas/Room/Invite");
		if (null != gameObj) {
			gameObj.GetComponent<InviteSubDlg> ().InviteUserSuccess ();
		}
	}

	/// <summary>
	/// data maps straight to GameUnlockCostData, and the CanvasController on Canvas opens the
	/// unlock dialog; Canvas must carry that component.
	/// </summary>
	private void Recv_GetGameUnlockCost(JsonData jsonData)
	{
		GameUnlockCostData tmpGameUnLockCostData = JsonMapper.ToObject<GameUnlockCostData> (jsonData ["data"].ToJson ());
		GameObject objCanvas = GameObject.Find ("Canvas");
		if (null != objCanvas) {
			objCanvas.GetComponent<CanvasController> ().CreatUnlockGameDlg (tmpGameUnLockCostData);
		}
	}

	/// <summary>
	/// data.unLocked true fires RecvCheckGameUnlockedSuccessCallback if one is set; false tells the
	/// player to unlock first.
	/// </summary>
	private void Recv_CheckGameUnlocked(JsonData jsonData)
	{
		if ((bool)jsonData ["data"] ["unLocked"]) {
			if (RecvCheckGameUnlockedSuccessCallback != null) {
				RecvCheckGameUnlockedSuccessCallback ();
			}
		} else {
			CommonFunc.ShowMessage ("你没有解锁该游戏，请解锁后加入");
		}
	}

	/// <summary>
	/// A null payload shows a message and the callback is not called. sourceversion needs at least
	/// one element.
	/// </summary>
	private void Recv_GetGameSourceVersion(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			CommonFunc.ShowMessage ("资源版本未知，请刷新重试");
			return;
		}
		List<int> tempSourceVserion = JsonMapper.ToObject<List<int>> (jsData ["sourceversion"].ToJson ());
		if (GetGameSourceVersionSuccessCallback != null) {
			GetGameSourceVersionSuccessCallback (tempSourceVserion [0]);
		}
	}

	/// <summary>
	/// Hands the decrypted purchase data to the CanvasController on /Canvas.
	/// </summary>
	private void Recv_BuyGameService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		GameObject objCanvas = GameObject.Find ("/Canvas");
		if (null != objCanvas) {
			objCanvas.GetComponent<CanvasController> ().BuyGameSuccess (jsData);
		}
	}

	/// <summary>
	/// UpdateUserData without bCheckOnlyMe updates the shared user when the ids match. The hall
	/// dialog under Personal is preferred; otherwise the pop-up dialog in the login UI is used.
	/// </summary>
	private void Recv_StoneToGoldExchangeService(JsonData jsonData)
	{
		UserData userData = UpdateUserData (jsonData,false);
		GameObject objCanvas = GameObject.Find ("/Canvas");
		if (null != objCanvas) {
			Transform transHallStoneExchangeGoldDlg = objCanvas.transform.Find("Personal/StoneExchangeGoldDlg");
			if(null != transHallStoneExchangeGoldDlg)  //大厅同样调用此接口
			{
				StoneExchangeGoldDlg dlg = transHallStoneExchangeGoldDlg.GetComponent<StoneExchangeGoldDlg> ();
				dlg.HallStoneToGoldExchangeSuccess(userData);
				return;
			}

			Transform transStoneExchangeGoldDlg = objCanvas.transform.Find("UIRoot/PopWindow/StoneExchangeGoldDlg");

			if (null != transStoneExchangeGoldDlg) {
				StoneExchangeGoldDlg dlg = transStoneExchangeGoldDlg.GetComponent<StoneExchangeGoldDlg> ();
				if(null != dlg){
					dlg.LoginStoneToGoldExchangeSuccess(userData);
				}
			}
		}
	}

	/// <summary>
	/// The race list is cleared, and each race is added before UpdateOneRaceInfo fills it. The
	/// competition dialog is found under ReUseUI in the Login scene and at /Canvas/Competition
	/// elsewhere.
	/// </summary>
	private void Recv_GetRaceListService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		List<CompetitionInfo> currentList = NetManager.Instance ().userData.competitionInfoList;
		currentList.Clear ();
		// eg. jsData.count = 2，有赛事
		for (int i = 0; i < jsData.Count; i++) {
			CompetitionInfo item = new CompetitionInfo ();
			currentList.Add (item);
			UpdateOneRaceInfo (item, jsData [i]);
		}
		if (SceneManager.GetActiveScene().name == "Login") {
			Transform tfCompetitionDlg = UIRootManager.Instance.transReUseUI.Find("Competition");
			if (tfCompetitionDlg != null) {
				tfCompetitionDlg.GetComponent<CompetitionDlg>().Refresh();
			}
		} else {
			GameObject objDlg = GameObject.Find ("/Canvas/Competition");
			if (null != objDlg) {
				objDlg.GetComponent<CompetitionDlg>().Refresh();
			}
		}
	}

	/// <summary>
	/// Fills one CompetitionInfo from a race entry. Every field is optional and is set only when
	/// present and non-null. The step, reward and reward-player arrays are appended to the info's
	/// lists, and raceplayerinfo describes the current player. SortList runs last, after all lists
	/// are filled.
	/// </summary>
	private void UpdateOneRaceInfo (CompetitionInfo c, JsonData jsData)
	{
		JsonData raceinfo = jsData ["raceinfo"];
		if ((object)raceinfo != null) {
			if (((IDictionary)raceinfo).Contains ("createtime") && (object)raceinfo ["createtime"] != null) {
				c.raceInfo.createtime = (long)raceinfo ["createtime"];
			}
			if (((IDictionary)raceinfo).Contains ("currentstepid") && (object)raceinfo ["currentstepid"] != null) {
				c.raceInfo.currentstepid = (int)raceinfo ["currentstepid"];
			}
			if (((IDictionary)raceinfo).Contains ("factioncount") && (object)raceinfo ["factioncount"] != null) {
				c.raceInfo.factioncount = (int)raceinfo ["factioncount"];
			}
			if (((IDictionary)raceinfo).Contains ("factionplayercount") && (object)raceinfo ["factionplayercount"] != null) {
				c.raceInfo.factionplayercount = (int)raceinfo ["factionplayercount"];
			}
			if (((IDictionary)raceinfo).Contains ("gameid") && (object)raceinfo ["gameid"] != null) {
				c.raceInfo.gameid = (int)raceinfo ["gameid"];
			}
			if (((IDictionary)raceinfo).Contains ("gamemode") && (object)raceinfo ["gamemode"] != null) {
				c.raceInfo.gamemode = (int)raceinfo ["gamemode"];
			}
			if (((IDictionary)raceinfo).Contains ("maxplayercount") && (object)raceinfo ["maxplayercount"] != null) {
				c.raceInfo.maxplayercount = (int)raceinfo ["maxplayercount"];
			}
			if (((IDictionary)raceinfo).Contains ("minplayercount") && (object)raceinfo ["minplayercount"] != null) {
				c.raceInfo.minplayercount = (int)raceinfo ["minplayercount"];
			}
			if (((IDictionary)raceinfo).Contains ("raceid") && (object)raceinfo ["raceid"] != null) {
				c.raceInfo.raceid = (int)raceinfo ["raceid"];
			}
			if (((IDictionary)raceinfo).Contains ("roomtimeout") && (object)raceinfo ["roomtimeout"] != null) {
				c.raceInfo.roomtimeout = (int)raceinfo ["roomtimeout"];
			}
			if (((IDictionary)raceinfo).Contains ("rule") && (object)raceinfo ["rule"] != null) {
				c.raceInfo.rule = (string)raceinfo ["rule"];
			}
			if (((IDictionary)raceinfo).Contains ("signcostgold") && (object)raceinfo ["signcostgold"] != null) {
				c.raceInfo.signcostgold = (int)raceinfo ["signcostgold"];
			}
			if (((IDictionary)raceinfo).Contains ("signcoststone") && (object)raceinfo ["signcoststone"] != null) {
				c.raceInfo.signcoststone = (int)raceinfo ["signcoststone"];
			}
			if (((IDictionary)raceinfo).Contains ("state") && (object)raceinfo ["state"] != null) {
				c.raceInfo.state = (int)raceinfo ["state"];
			}
			if (((IDictionary)raceinfo).Contains ("title") && (object)raceinfo ["title"] != null) {
				c.raceInfo.title = (string)raceinfo ["title"];
			}
		}
		// A null racesteps, racerewardinfos or racerewardplayerinfos leaves its list as it was.
		JsonData racesteps = jsData ["racesteps"];
		// eg. jsData.count = 0，没有开赛比赛
		if ((object)racesteps != null) {
			for (int i = 0; i < racesteps.Count; i++) {
				CompetitionInfo.RaceStep step = new CompetitionInfo.RaceStep ();
				if (((IDictionary)racesteps[i]).Contains ("starttime") && (object)racesteps[i]["starttime"] != null) {
					step.starttime = (long)racesteps [i] ["starttime"];
				}
				if (((IDictionary)racesteps[i]).Contains ("endtime") && (object)racesteps[i]["endtime"] != null) {
					step.endtime = (long)racesteps [i] ["endtime"];
				}
				if (((IDictionary)racesteps[i]).Contains ("lasttime") && (object)racesteps[i]["lasttime"] != null) {
					step.lasttime = (long)racesteps [i] ["lasttime"];
				}
				if (((IDictionary)racesteps[i]).Contains ("racecount") && (object)racesteps[i]["racecount"] != null) {
					step.racecount = (int)racesteps [i] ["racecount"];
				}
				if (((IDictionary)racesteps[i]).Contains ("raceid") && (object)racesteps[i]["raceid"] != null) {
					step.raceid = (int)racesteps [i] ["raceid"];
				}
				if (((IDictionary)racesteps[i]).Contains ("stepid") && (object)racesteps[i]["stepid"] != null) {
					step.stepid = (int)racesteps [i] ["stepid"];
				}
				if (((IDictionary)racesteps[i]).Contains ("steptype") && (object)racesteps[i]["steptype"] != null) {
					step.steptype = (int)racesteps [i] ["steptype"];
				}
				if (((IDictionary)racesteps[i]).Contains ("title") && (object)racesteps[i]["title"] != null) {
					step.title = (string)racesteps [i] ["title"];
				}
				c.raceStepList.Add (step);
			}
		}
		JsonData racerewardinfos = jsData ["racerewardinfos"];
		// eg. jsData.count = 0，没有开赛比赛
		if ((object)racerewardinfos != null) {
			for (int i = 0; i < racerewardinfos.Count; i++) {
				CompetitionInfo.RaceReward reward = new CompetitionInfo.RaceReward ();
				if (((IDictionary)racerewardinfos[i]).Contains ("raceid") && (object)racerewardinfos[i]["raceid"] != null) {
					reward.raceid = (int)racerewardinfos [i] ["raceid"];
				}
				if (((IDictionary)racerewardinfos[i]).Contains ("rankid") && (object)racerewardinfos[i]["rankid"] != null) {
					reward.rankid = (int)racerewardinfos [i] ["rankid"];
				}
				if (((IDictionary)racerewardinfos[i]).Contains ("rankname") && (object)racerewardinfos[i]["rankname"] != null) {
					reward.rankname = (string)racerewardinfos [i] ["rankname"];
				}
				if (((IDictionary)racerewardinfos[i]).Contains ("ranking") && (object)racerewardinfos[i]["ranking"] != null) {
					reward.ranking = (int)racerewardinfos [i] ["ranking"];
				}
				if (((IDictionary)racerewardinfos[i]).Contains ("rewardid") && (object)racerewardinfos[i]["rewardid"] != null) {
					reward.rewardid = (int)racerewardinfos [i] ["rewardid"];
				}
				if (((IDictionary)racerewardinfos[i]).Contains ("rewardcash") && (object)racerewardinfos[i]["rewardcash"] != null) {
					reward.rewardcash = (int)racerewardinfos [i] ["rewardcash"];
				}
				if (((IDictionary)racerewardinfos[i]).Contains ("rewardgold") && (object)racerewardinfos[i]["rewardgold"] != null) {
					reward.rewardgold = (int)racerewardinfos [i] ["rewardgold"];
				}
				if (((IDictionary)racerewardinfos[i]).Contains ("rewardstone") && (object)racerewardinfos[i]["rewardstone"] != null) {
					reward.rewardstone = (int)racerewardinfos [i] ["rewardstone"];
				}
				c.raceRewardList.Add (reward);
			}
		}
		JsonData racerewardplayerinfos = jsData ["racerewardplayerinfos"];
		// eg. jsData.count = 0，没有开赛比赛
		if ((object)racerewardplayerinfos != null) {
			for (int i = 0; i < racerewardplayerinfos.Count; i++) {
				CompetitionInfo.RewardPlayer player = new CompetitionInfo.RewardPlayer ();
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("rewardid") && (object)racerewardplayerinfos[i]["rewardid"] != null) {
					player.rewardid = (int)racerewardplayerinfos [i] ["rewardid"];
				}
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("ranking") && (object)racerewardplayerinfos[i]["ranking"] != null) {
					player.ranking = (int)racerewardplayerinfos [i] ["ranking"];
				}
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("rewardcash") && (object)racerewardplayerinfos[i]["rewardcash"] != null) {
					player.rewardcash = (int)racerewardplayerinfos [i] ["rewardcash"];
				}
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("rewardgold") && (object)racerewardplayerinfos[i]["rewardgold"] != null) {
					player.rewardgold = (int)racerewardplayerinfos [i] ["rewardgold"];
				}
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("rewardstone") && (object)racerewardplayerinfos[i]["rewardstone"] != null) {
					player.rewardstone = (int)racerewardplayerinfos [i] ["rewardstone"];
				}
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("nickname") && (object)racerewardplayerinfos[i]["nickname"] != null) {
					player.nickname = (string)racerewardplayerinfos [i] ["nickname"];
				}
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("iconurl") && (object)racerewardplayerinfos[i]["iconurl"] != null) {
					player.iconurl = (string)racerewardplayerinfos [i] ["iconurl"];
				}
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("userid") && (object)racerewardplayerinfos[i]["userid"] != null) {
					player.userid = (int)racerewardplayerinfos [i] ["userid"];
				}
				if (((IDictionary)racerewardplayerinfos[i]).Contains ("raceid") && (object)racerewardplayerinfos[i]["raceid"] != null) {
					player.raceid = (int)racerewardplayerinfos [i] ["raceid"];
				}
				c.rewardPlayerList.Add (player);
			}
		}

		JsonData raceplayerinfo = jsData ["raceplayerinfo"];
		if ((object)raceplayerinfo != null) {
			if (((IDictionary)raceplayerinfo).Contains ("raceid") && (object)raceplayerinfo ["raceid"] != null) {
				c.racePlayer.raceid = (int)raceplayerinfo ["raceid"];
			}
			if (((IDictionary)raceplayerinfo).Contains ("status") && (object)raceplayerinfo ["status"] != null) {
				c.racePlayer.status = (string)raceplayerinfo ["status"];
			}
			if (((IDictionary)raceplayerinfo).Contains ("userid") && (object)raceplayerinfo ["userid"] != null) {
				c.racePlayer.userid = (int)raceplayerinfo ["userid"];
			}
			if (((IDictionary)raceplayerinfo).Contains ("isrise") && (object)raceplayerinfo ["isrise"] != null) {
				c.racePlayer.isrise = (int)raceplayerinfo ["isrise"];
			}
			if (((IDictionary)raceplayerinfo).Contains ("groupid") && (object)raceplayerinfo ["groupid"] != null) {
				c.racePlayer.groupid = (int)raceplayerinfo ["groupid"];
			}
			if (((IDictionary)raceplayerinfo).Contains ("groupname") && (object)raceplayerinfo ["groupname"] != null) {
				c.racePlayer.groupname = (string)raceplayerinfo ["groupname"];
			}
			if (((IDictionary)raceplayerinfo).Contains ("nickname") && (object)raceplayerinfo ["nickname"] != null) {
				c.racePlayer.nickname = (string)raceplayerinfo ["nickname"];
			}
		}
		c.SortList ();
	}

	/// <summary>
	/// The success message shows first. The decrypted race is parsed into a new CompetitionInfo
	/// that replaces every entry with the same raceid; if none matches, the list is unchanged. The
	/// competition dialog then refreshes.
	/// </summary>
	private void Recv_SignUpRaceService(JsonData jsonData)
	{
		CommonFunc.ShowMessage ("报名成功");
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		CompetitionInfo competition = new CompetitionInfo ();
		UpdateOneRaceInfo (competition, jsData);
		List<CompetitionInfo> currentList = NetManager.Instance ().userData.competitionInfoList;
		for (int i = 0; i < currentList.Count; i++) {
			if (competition.raceInfo.raceid == currentList [i].raceInfo.raceid) {
				currentList [i] = competition;
			}
		}
		if (SceneManager.GetActiveScene().name == "Login") {
			Transform tfCompetitionDlg = UIRootManager.Instance.transReUseUI.Find("Competition");
			if (tfCompetitionDlg != null) {
				tfCompetitionDlg.GetComponent<CompetitionDlg>().Refresh();
			}
		} else {
			GameObject objDlg = GameObject.Find ("/Canvas/Competition");
			if (null != objDlg) {
				objDlg.GetComponent<CompetitionDlg>().Refresh();
			}
		}
	}

	/// <summary>
	/// Jumps into the reply's roomid for userData.competitionGameID with an empty password.
	/// </summary>
	private void Recv_StartRaceService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		int roomid = (int)jsData ["roomid"];
		NetManager.Instance().JumpIntoRoomForCompetition (NetManager.Instance().userData.competitionGameID, roomid, "");
	}

	/// <summary>
	/// Race room lists share the ordinary room-list parser, including page clearing and bounty
	/// pricing.
	/// </summary>
	private void Recv_GetRaceRoomListService(JsonData jsonData)
	{
		Recv_GetRoomList (jsonData);
	}

	/// <summary>
	/// Fills a group from groupid, groupname and isend (stored as bOver), then each team with its
	/// players. All keys are required here, unlike in UpdateOneRaceInfo.
	/// </summary>
	private void UpdateRaceGroupInfo(JsonData jsonData, CompetitionGroupInfo c)
	{
		c.groupid = (int)jsonData ["groupid"];
		c.groupname = (string)jsonData ["groupname"];
		c.bOver = (bool)jsonData ["isend"];
		JsonData raceteam = jsonData ["raceteams"];
		for (int i = 0; i < raceteam.Count; i++) {
			CompetitionGroupInfo.RaceTeam team = new CompetitionGroupInfo.RaceTeam ();
			team.groupid = (int)raceteam [i] ["groupid"];
			team.teamid = (int)raceteam [i] ["teamid"];
			team.nRise = (int)raceteam [i] ["isrise"];
			team.winCount = (int)raceteam [i] ["wincount"];
			JsonData raceplayer = raceteam [i] ["raceplayers"];
			for (int j = 0; j < raceplayer.Count; j++) {
				CompetitionInfo.RacePlayer rp = new CompetitionInfo.RacePlayer ();
				rp.raceid = (int)raceplayer [j] ["raceid"];
				rp.status = (string)raceplayer [j] ["status"];
				rp.userid = (int)raceplayer [j] ["userid"];
				rp.groupid = (int)raceplayer [j] ["groupid"];
				rp.groupname = (string)raceplayer [j] ["groupname"];
				rp.nickname = (string)raceplayer [j] ["nickname"];
				rp.iconurl = (string)raceplayer [j] ["iconurl"];
				team.playerList.Add (rp);
			}
			c.teams.Add (team);
		}
	}

	/// <summary>
	/// The group list is cleared and refilled. An empty array shows a waiting message but still
	/// refreshes the schedule dialog, found under ReUseUI in Login and under /Canvas elsewhere.
	/// </summary>
	private void Recv_GetRaceGroupService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		List<CompetitionGroupInfo> currentList = NetManager.Instance ().userData.competitionGroupInfoList;
		currentList.Clear ();
		if (jsData.Count == 0) {
			CommonFunc.ShowMessage ("等待其他选手报名中，当前对阵未安排");
		}
		for (int i = 0; i < jsData.Count; i++) {
			CompetitionGroupInfo item = new CompetitionGroupInfo ();
			UpdateRaceGroupInfo (jsData [i], item);
			currentList.Add (item);
		}
		if (SceneManager.GetActiveScene().name == "Login") {
			Transform tfScheduleDlg = UIRootManager.Instance.transReUseUI.Find("Competition/Schedule");
			if (tfScheduleDlg != null) {
				tfScheduleDlg.GetComponent<CompetitionSubScheduleDlg>().Refresh();
			}
		} else {
			GameObject objDlg = GameObject.Find ("/Canvas/Competition/Schedule");
			if (null != objDlg) {
				objDlg.GetComponent<CompetitionSubScheduleDlg>().Refresh();
			}
		}
	}

	/// <summary>
	/// estimatedSecond is passed to the Match dialog before it shows its matching state.
	/// </summary>
	private void Recv_QuickMatchSerivce(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		int estimatedSecond = (int)jsData ["estimatedSecond"];
		GameObject canvasObj = GameObject.Find ("/Canvas");
		if (canvasObj != null) {
			Transform matchTrans = canvasObj.transform.Find ("UIRoot/ReUseUI/Match");
			if (matchTrans != null) {
				MatchGameDlg matchDlg = matchTrans.GetComponent<MatchGameDlg> ();
				matchDlg.SetEstimatedTime (estimatedSecond);
				matchDlg.ShowMatching ();
			}
		}
	}

	/// <summary>
	/// NetManager's loudspeaker object parses the quick-match info, then the Match dialog re-checks
	/// its game locks.
	/// </summary>
	private void Recv_GetQuickMatchInfo(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		NetManager.Instance ().netLoudspeaker.ParseGameAndBounty(jsData);
		GameObject gameObj = GameObject.Find ("/Canvas/UIRoot/ReUseUI/Match");
		if (gameObj != null) {
			gameObj.GetComponent<MatchGameDlg> ().RefreshAllGameLock ();
		}
	}

	/// <summary>
	/// The cancellation reaches the Match dialog only when the reply has data.
	/// </summary>
	private void Recv_CancleMatchService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		GameObject gameObj = GameObject.Find ("/Canvas/UIRoot/ReUseUI/Match");
		if (gameObj != null) {
			gameObj.GetComponent<MatchGameDlg> ().CancelMatch ();
		}
	}

	/// <summary>
	/// User info is re-requested so the local totals reflect the claimed reward.
	/// </summary>
	private void Recv_GetRaceRewardService(JsonData jsonData)
	{
		CommonFunc.ShowMessage ("成功领取奖励");
		WebSendMessage.Instance ().SendQueryUserInfoService (NetManager.Instance ().userData.userid);
	}

	/// <summary>
	/// Stone, standings and free-gold counts are required; the gold counts are optional and keep
	/// their old values when absent. An open NotEnoughGold dialog refreshes its free-get state.
	/// </summary>
	private void Recv_AdGetCount(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		var data = NetManager.Instance().userData;
		data.adStonecountlimit = (int)jsData ["stonecountlimit"];
		data.adStonecount = (int)jsData ["stonecount"];
		data.adStandingscountlimit = (int)jsData ["standingscountlimit"];
		data.adStandingscount = (int)jsData ["standingscount"];
		if(((IDictionary)jsData).Contains ("goldcountlimit") && (object)jsData ["goldcountlimit"] != null) {
			data.adGoldcountlimit = (int)jsData ["goldcountlimit"];
		}
		if(((IDictionary)jsData).Contains ("goldcount") && (object)jsData ["goldcount"] != null) {
			data.adGoldcount = (int)jsData ["goldcount"];
		}

		data.adFreeGoldcountlimit = (int)jsData ["freegoldcountlimit"];
		data.adFreeGoldcount = (int)jsData ["freegoldcount"];
		GameObject gameObj = GameObject.Find ("/Canvas");
		if (null != gameObj) {
			Transform _tempTrans = gameObj.transform.Find ("NotEnoughGold");
			if (_tempTrans != null) {
				_tempTrans.GetComponent<NotEnoughGoldDlg> ().RefreshFreeGet ();
			}
		}	
	}

	/// <summary>
	/// gold and gamecard are added to the local totals rather than re-reading user info. For
	/// example, 100 gold and 2 cards on top of 500 and 1 give 600 and 3.
	/// </summary>
	private void Recv_GetSysGift(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}

		//操作
		var gold=(int)jsData ["gold"];
		var gamecard = (int)jsData ["gamecard"];
		NetManager.Instance().userData.gold +=gold;
		NetManager.Instance().userData.roomCardNum += gamecard;

		CommonFunc.ShowMessage (string.Format("恭喜你获得了{0}金币，{1}张局卡！",gold,gamecard));

		if (UIRootManager.Instance != null) {
			Transform transPKPage = UIRootManager.Instance.transMainPanel.Find ("UpPanel/PK");
			if (transPKPage != null) {
				transPKPage.GetComponent<PKGameDlg> ().RefreshPlayerInfo ();
			}
		}
	}
	/// <summary>
	/// Game-card info arrives in the goods format, so UpdateGoodsData parses it into
	/// userData.roomCardData before BuyRoomCard opens.
	/// </summary>
	private void Recv_GetGameCardInfoService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}

		//赋值
		UpdateGoodsData (jsData, NetManager.Instance().userData.roomCardData);

		var roomObj = GameObject.Find ("/Canvas");
		if (null != roomObj) {
			Transform _tempCardTrans = roomObj.transform.Find("BuyRoomCard");
			if (_tempCardTrans != null) {
				_tempCardTrans.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The card count is updated only for the current user; a reply for another id is dropped.
	/// </summary>
	private void Recv_GetMyGameCardNumService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		int requestUserID = (int)jsData ["userid"];
		if(requestUserID != NetManager.Instance().userData.userid)
		{
			return;
		}
		NetManager.Instance().userData.roomCardNum = (int)jsData ["num"];

		GameObject gameObj = GameObject.Find ("/Canvas/Room");
		if (null != gameObj) {
			gameObj.GetComponent<RoomDlg> ().RefreshRoom();
		}
	}

	/// <summary>
	/// The stone and standings handlers show their message before the payload check, so it appears
	/// even when data is empty; the amount dialog needs data.
	/// </summary>
	private void Recv_AdGetStone(JsonData jsonData)
	{
		CommonFunc.ShowMessage ("恭喜获得额外钻石奖励");

		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		CommonFunc.ShowAdRewardDlg ((int)jsData["stone"]);
	}

	private void Recv_AdGetStandings(JsonData jsonData)
	{
		CommonFunc.ShowMessage ("本次战力减少被抵消");
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		CommonFunc.ShowAdRewardDlg ((int)jsData["standings"]);
	}

	/// <summary>
	/// Shows only the amount dialog, without a message.
	/// </summary>
	private void Recv_AdGetGold(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		CommonFunc.ShowAdRewardDlg ((int)jsData["gold"]);
	}

	private void Recv_AdCanGetGold(JsonData jsonData)
	{
	}

	/// <summary>
	/// The reward dialog is instantiated for the gold type, then shown with the amount.
	/// </summary>
	private void Recv_GetFreeGold(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}

		var gold = (int)jsData ["gold"];

		var root = CommonFunc.InstantiateAdRewardDlg (null, AdRewardDlg.RewardType.eGold);
		CommonFunc.ShowAdRewardDlg (gold);
	}


	/// <summary>
	/// panelName from SendBoardWebRequest chooses which panel resets; null or any other name resets
	/// none.
	/// </summary>
	private void RecvFailed_GetBoardGamesInfo(string panelName)
	{
		if (UIRootManager.Instance != null) {
			if (panelName == "Encyclopedia") {
				Transform transEncyclopedia = UIRootManager.Instance.transMainPanel.Find ("UpPanel/Encyclopedia");
				if (transEncyclopedia != null) {
					transEncyclopedia.GetComponent<EncyclopediaDlg> ().HandleFailedRequest ();
				}
			} else if (panelName == "PK") {
				Transform transPK = UIRootManager.Instance.transMainPanel.Find ("UpPanel/PK");
				if (transPK != null) {
					transPK.GetComponent<PKGameDlg> ().HandleFailedRequest ();
				}
			}
		}
	}

	/// <summary>
	/// Resets the Info panel after a failed information request.
	/// </summary>
	private void RecvFailed_GetInfomations()
	{
		if (UIRootManager.Instance != null) {
			Transform transInfo = UIRootManager.Instance.transMainPanel.Find ("UpPanel/Info");
			if (transInfo != null) {
				transInfo.GetComponent<InfoDlg> ().HandleFailedRequest ();
			}
		}
	}

	/// <summary>
	/// The three send-code failures mirror the success routing in HandleCodeRequestWithWWW:
	/// Register under ReUseUI, FindPwd and BindMobileDlg under PopWindow.
	/// </summary>
	private void RecvFailed_SendCode()
	{
		if (UIRootManager.Instance != null) {
			Transform transReUseUI = UIRootManager.Instance.transReUseUI;
			if (transReUseUI != null) {
				Transform transRegister = transReUseUI.transform.Find ("Register");
				if (transRegister != null) {
					transRegister.GetComponent<RegisterDlg> ().GetVerificationCodeFailed ();
				}
			}
		}
	}

	private void RecvFailed_SendForgetCode()
	{
		if (UIRootManager.Instance != null) {
			Transform transPopWindow = UIRootManager.Instance.transPopWindow;
			if (transPopWindow != null) {
				Transform transFindPwd = transPopWindow.transform.Find ("FindPwd");
				if (transFindPwd != null) {
					transFindPwd.GetComponent<FindPwdDlg> ().GetVerificationCodeFailed ();
				}
			}
		}
	}

	private void RecvFailed_SendBindPhone()
	{
		if (UIRootManager.Instance != null) {
			Transform transPopWindow = UIRootManager.Instance.transPopWindow;
			if (transPopWindow != null) {
				Transform transBindMobileDlg = transPopWindow.transform.Find ("BindMobileDlg");
				if (transBindMobileDlg != null) {
					transBindMobileDlg.GetComponent<BindMobileDlg> ().GetVerificationCodeFailed ();
				}
			}
		}
	}

	/// <summary>
	/// Uses codeType the same way as the success path, so the same rule about setting it before
	/// sending applies.
	/// </summary>
	private void RecvFailed_CheckCode()
	{
		if (codeType == CodeType.SendAuthCode) {
			if (UIRootManager.Instance != null) {
				Transform transReUseUI = UIRootManager.Instance.transReUseUI;
				if (transReUseUI != null) {
					Transform transRegister = transReUseUI.transform.Find ("Register");
					if (transRegister != null) {
						transRegister.GetComponent<RegisterDlg> ().CommitVerificationCodeFailed ();
					}
				}
			}
		} else if (codeType == CodeType.SendForgetCode) {
			if (UIRootManager.Instance != null) {
				Transform transPopWindow = UIRootManager.Instance.transPopWindow;
				if (transPopWindow != null) {
					Transform transFindPwd = transPopWindow.transform.Find ("FindPwd");
					if (transFindPwd != null) {
						transFindPwd.GetComponent<FindPwdDlg> ().CommitVerificationCodeFailed ();
					}
				}
			}
		} else if (codeType == CodeType.SendBindPhone) {
			if (UIRootManager.Instance != null) {
				Transform transPopWindow = UIRootManager.Instance.transPopWindow;
				if (transPopWindow != null) {
					Transform transBindMobileDlg = transPopWindow.transform.Find ("BindMobileDlg");
					if (transBindMobileDlg != null) {
						transBindMobileDlg.GetComponent<BindMobileDlg> ().CommitVerificationCodeFailed ();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Follows Recv_FileUpload's lookup order: the pop-up first, and the hall ChangeHead only when
	/// the pop-up is absent.
	/// </summary>
	private void RecvFailed_FileUpload()
	{
		if (UIRootManager.Instance != null) {
			Transform transPopWindow = UIRootManager.Instance.transPopWindow;
			if (transPopWindow != null) {
				Transform transAvataChangekDlg = transPopWindow.transform.Find ("ConfirmChangeAvatar");
				if (transAvataChangekDlg != null) {
					transAvataChangekDlg.GetComponent<AvatarChangeDlg> ().UpLoadTextureFailure ();
					return;
				}
			}
		}

		GameObject gameObj = GameObject.Find("/Canvas");
		if (null != gameObj) {
			Transform hallChangeHead = gameObj.transform.Find ("Personal/ChangeHead");
			if (null != hallChangeHead) {
				hallChangeHead.GetComponent<AvatarChangeDlg> ().UpLoadTextureFailure ();
			}
		}
	}

	private void RecvFailed_ModifyIconService()
	{
		if (UIRootManager.Instance != null) {
			Transform transPopWindow = UIRootManager.Instance.transPopWindow;
			if (transPopWindow != null) {
				Transform transAvataChangekDlg = transPopWindow.transform.Find ("ConfirmChangeAvatar");
				if (transAvataChangekDlg != null) {
					transAvataChangekDlg.GetComponent<AvatarChangeDlg> ().UpdateAvatarFailure ();
					return;
				}
			}
		}

		GameObject gameObj = GameObject.Find("Canvas");
		if (null != gameObj) {
			Transform hallChangeHead = gameObj.transform.Find ("Personal/ChangeHead");
			if (null != hallChangeHead) {
				hallChangeHead.GetComponent<AvatarChangeDlg> ().UpdateAvatarFailure ();
			}
		}
	}

	/// <summary>
	/// Shows a message only in the Shop or Login scene; the Shop case also needs a Canvas.
	/// </summary>
	private void RecvFailed_CreatePayOrderServiceFailure()
	{
		string name = SceneManager.GetActiveScene ().name;
		if (name == "Shop") {
			GameObject objCanvas = GameObject.Find("Canvas");
			if (null == objCanvas) {
				return;
			}
			CommonFunc.ShowMessage ("获取订单信息失败", 0f);
		} else if (name == "Login") {
			CommonFunc.ShowMessage ("获取订单信息失败", 0f);
		}
	}

	private void RecvFailed_CreateVipPayOrderServiceFailure()
	{
		CommonFunc.ShowMessage ("获取订单信息失败", 0f);
	}

	/// <summary>
	/// Clears IsAutoLogin and tells the splash screen the automatic login failed. A manual login
	/// failure only shows the message from HandleFailedMsg.
	/// </summary>
	private void RecvFailed_LoginService()
	{
		if (Instance ().IsAutoLogin) {
			Instance ().IsAutoLogin = false;
			GameObject objCanvas = GameObject.Find("/Canvas/Image");
			if(null != objCanvas){
				objCanvas.GetComponent<SplashCtrl>().AutoLoginFailure();
			}
		}
		string channel = CommonFunc.GetChannel ();
		Dictionary<string, object> userInfoDic = new Dictionary<string, object> ();
		userInfoDic.Add ("channel", channel);
	}

	private void RecvFailed_RegisterService()
	{
		string channel = CommonFunc.GetChannel ();
		Dictionary<string, object> userInfoDic = new Dictionary<string, object> ();
		userInfoDic.Add ("channel", channel);
	}

	/// <summary>
	/// Tells the splash controller the config request failed.
	/// </summary>
	private void RecvFailed_GetSysConfigService()
	{
		GameObject canvasObj = GameObject.Find ("/Canvas");
		if (null != canvasObj) {
			Transform objTransImg = canvasObj.transform.Find ("Image");
			if (null != objTransImg) {
				objTransImg.GetComponent<SplashCtrl> ().GetCurrentSystemConfigFailure ();
			}
		}
	}

	/// <summary>
	/// Asks WebSendMessage to resend the URL list after a delay. HandleFailedMsg shows nothing for
	/// this service, so repeated failures are never shown to the player.
	/// </summary>
	private void RecvFailed_GetGameUrlListService()
	{
		WebSendMessage.Instance ().SendGetGameUrlListServiceDelay ();
	}

	/// <summary>
	/// Refreshes the list the player joined from: races in competitionMode, otherwise room-list
	/// page 1, which Recv_GetRoomList clears and rebuilds.
	/// </summary>
	private void RecvFailed_JoinRoom()
	{
		if (NetManager.Instance ().userData.competitionMode) {
			WebSendMessage.Instance ().SendGetRaceListService ();
		} else {
			WebSendMessage.Instance ().SendGetRoomListService (1);
		}
	}

	private void RecvFailed_InviteUserService()
	{
		GameObject gameObj = GameObject.Find ("Canvas/Room/Invite");
		if (null != gameObj) {
			gameObj.GetComponent<InviteSubDlg> ().InviteUserFailure ();
		}
	}

	/// <summary>
	/// Lets an open ReceiveInviteDlg load from the network instead, checking Canvas first and then
	/// the pop-up window. Without one, the player gets a join-failure message.
	/// </summary>
	private void RecvFailed_CheckGameUnlocked()
	{
		if (GameObject.Find ("Canvas") != null) {
			Transform receiveInviteDlgTrans = GameObject.Find ("Canvas").transform.Find ("ReceiveInviteDlg");
			if (receiveInviteDlgTrans != null) {
				receiveInviteDlgTrans.GetComponent<ReceiveInviteDlg> ().LoadFromNet ();
				return;
			}
			Transform transReceiveInviteDlg = UIRootManager.Instance.transPopWindow.Find ("ReceiveInviteDlg");
			if (transReceiveInviteDlg != null) {
				transReceiveInviteDlg.GetComponent<ReceiveInviteDlg> ().LoadFromNet ();
				return;
			}
			CommonFunc.ShowMessage ("加入游戏失败，请稍后再试");
		} else {
			CommonFunc.ShowMessage ("加入游戏失败，请稍后再试");
		}
	}

	private void RecvFailed_GetGameSourceVersion()
	{
		CommonFunc.ShowMessage ("获取资源失败，请稍后再试");
	}

	/// <summary>
	/// Still refreshes the competition dialog after a failed race-list request.
	/// </summary>
	private void RecvFailed_GetRaceListService()
	{
		if (SceneManager.GetActiveScene().name == "Login") {
			Transform tfCompetitionDlg = UIRootManager.Instance.transReUseUI.Find("Competition");
			if (tfCompetitionDlg != null) {
				tfCompetitionDlg.GetComponent<CompetitionDlg>().Refresh();
			}
		} else {
			GameObject objDlg = GameObject.Find ("/Canvas/Competition");
			if (null != objDlg) {
				objDlg.GetComponent<CompetitionDlg>().Refresh();
			}
		}
	}

	private void RecvFailed_GetAllRoomListService()
	{
	}

	private void RecvFailed_ReGameService()
	{
	}

	/// <summary>
	/// ServerError path: closes the loading dialog, then shows msg with a duration argument of 0.6.
	/// For SeatService or ReadyService it also checks whether the error carries a gold shortfall.
	/// </summary>
	private void HandleErrorMsg(string serviceString, JsonData jsonData)
	{
		CommonFunc.CloseLoadingDlg (LoadingDlg.ShowType.eNone);
		CommonFunc.ShowMessage ((string)jsonData["msg"], 0.6f);

		if (serviceString == SeatService || serviceString == ReadyService) {
			RecvError_SeatService (jsonData);
		}
	}

	/// <summary>
	/// Reads needgold from the error's decrypted data. Only in Hall does it refresh NotEnoughGold
	/// with that amount and hide the Room dialog's bubble tip; other scenes or a null payload
	/// change nothing.
	/// </summary>
	private void RecvError_SeatService(JsonData jsonData)
	{
		JsonData jsData = GetJsonData (jsonData);
		if ((object)jsData == null) {
			return;
		}
		//加入房间超过限制
		int needgold = (int)jsData ["needgold"];
		Scene currentScene= SceneManager.GetActiveScene ();
		if (currentScene.name == "Hall") {
			GameObject objNotEnough = GameObject.Find ("/Canvas");
			if (null != objNotEnough) {
				Transform tempTrans = objNotEnough.transform.Find ("NotEnoughGold");
				if (null != tempTrans) {
					tempTrans.GetComponent<NotEnoughGoldDlg> ().Refresh (needgold);
				}
				//金币不足时不用显示战报窗口的气泡
				tempTrans = objNotEnough.transform.Find ("Room");
				if(null != tempTrans)
				{
					tempTrans.GetComponent<RoomDlg> ().HideBubbleTip ();
				}
			}
		}
	}
}
