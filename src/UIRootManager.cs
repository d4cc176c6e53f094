/*
 * Spawns or reuses the dialog windows under the UI root, and sends a launched game either straight
 * to the Hall scene or through a tutorial scene first. A lazily found singleton gives other
 * dialogs three parent transforms: the main panel, a container of existing dialogs that are
 * switched on rather than instantiated, and a pop-up layer. On Start it may open the newcomer
 * guide and, if GuideCache.Instance returns an object, resumes the guide at that cache's page and
 * then destroys it. Launching runs AfterCheckStart, NormalStart, an optional asset-bundle
 * download, AfterDownloadAction and CheckTutorial, which hands ResetBeforeLoadGuideScene and
 * GuideSceneLoadComplete to SwitchScene as its before-load and completion actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 挂在UIRoot上，管理所有窗体的生成
/// </summary>
public class UIRootManager : MonoBehaviour
{
    /// <summary>
    /// Cached component; OnDestroy clears it so the next Instance access searches the scene again.
    /// </summary>
    private static UIRootManager instance;
    private static readonly object lockHelper = new object();
    /// <summary>
    /// Resolves the component on the object at the absolute path /Canvas/UIRoot with double-checked
    /// locking. When that object is absent it returns null and caches nothing, so later calls retry
    /// the search; callers such as NormalStart and UnlockGameDlg.CreatUnlockDlg test for null.
    /// </summary>
    public static UIRootManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        GameObject obj = GameObject.Find("/Canvas/UIRoot");
                        if (!obj)
                        {
                            return null;
                        }
                        instance = obj.GetComponent<UIRootManager>();
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Parent whose children are looked up by path, such as UpPanel/PK, and which several dialog
    /// factories receive.
    /// </summary>
    public Transform transMainPanel;
    /// <summary>
    /// Holds dialogs already present in the scene, such as Login and AllGame, which are found by
    /// name and activated instead of instantiated.
    /// </summary>
    public Transform transReUseUI;
    /// <summary>
    /// Layer that newly instantiated pop-up dialogs are parented to.
    /// </summary>
    public Transform transPopWindow;

    //Prefabs
    public GameObject prefabLogin;
    /// <summary>
    /// Prefab references assigned in the inspector and handed to each dialog's static factory.
    /// </summary>
    public GameObject prefabGameDetailsDlg;
    public GameObject prefabSearchDlg;
    public GameObject prefabConfirmDlg;
    public GameObject prefabRegist;
    public GameObject prefabUpdate;
    public GameObject prefabSetup;
    public GameObject prefabNickNameChange;
    public GameObject prefabAvatarChange;
    public GameObject prefabFindPwd;
    public GameObject prefabNotification;
    public GameObject prefabWebViewDlg;
    public GameObject prefabSetTitle;
    public GameObject prefabNickname;
    public GameObject prefabBindPhoneSetPwd;
    public GameObject prefabCheckInOtherGameDlg;
    public GameObject prefabNewDirDlg;
    public GameObject prefabUnlockFirstGameDlg;
    public GameObject prefabGuideCache;

    // Use this for initialization
    void Start()
    {
        // Only a logged-in user (userid not -1) with games enabled in the config reaches the guide
        // logic; otherwise Start does nothing.
        if (NetManager.Instance().userData.userid != -1 &&
           NetManager.Instance().systemConfigData.isOpenGame)
        {
            // UnlockFirstGameDlg.OnClick_Confirm stores 0 here, so after a first game is unlocked
            // the else branch runs; a missing key also reads as 0.
            if (PlayerPrefs.GetInt("showdialogs") != 0)
            {
                // 找到PK页面
                Transform pkTrans = transMainPanel.Find("UpPanel/PK");
                // The PK page stays hidden while the newcomer guide is open; the callback given to
                // CreatDirDlg shows it again and refreshes its game list.
                pkTrans.gameObject.SetActive(false);
                // 创建/消除新人向导
                CreatDirDlg(() =>
                {
                    pkTrans.gameObject.SetActive(true);
                    pkTrans.GetComponent<PKGameDlg>().SendFreshGameList();
                });
                // 操作向导界面
                GuideCache guideCache = GuideCache.Instance();
                if (guideCache != null)
                {
                    // Relies on the guide dialog that CreatDirDlg just created being found under
                    // transPopWindow with the name NewDirDlg.
                    NewDirDlg Dirdlg = transPopWindow.Find("NewDirDlg").GetComponent<NewDirDlg>();
                    int pageGuide = guideCache.GetComponent<GuideCache>().page;
                    Debug.Log("page : " + pageGuide);
                    // Page 1 resumes at the new-player branch and page 2 at the old-player branch;
                    // UnlockFirstGameDlg.OnClick_Guide records page 2 while NewDirDlg is open. Any
                    // other page value does nothing here.
                    switch (pageGuide)
                    {
                       // 从第一页开始
                       case 1:
                            {
                                Dirdlg.OnClick_NewPlayer();
                                break;
                            }
                       // 从第二页开始
                       case 2:
                            {
                                Dirdlg.OnClick_OldPlayer();
                                break;
                            }
                    }
                    // Destroying the cache makes each recorded resume point act once.
                    Destroy(guideCache.gameObject);
                }
            }
            else
            {
                // 操作向导界面
                GuideCache guideCache = GuideCache.Instance();
                if (guideCache != null)
                {
                    int pageGuide = guideCache.GetComponent<GuideCache>().page;
                    Debug.Log("page : " + pageGuide);
                    // Page 3 is recorded by UnlockFirstGameDlg when no NewDirDlg is open, or by
                    // UnlockGameDlg in the Login scene while AllGame is shown, and reopens the PK
                    // page's more-games view; page 4 only consumes the cache.
                    switch (pageGuide)
                    {
                        // 从第四页开始（游戏内逻辑）
                        case 3:
                            {
                                // 连线PK
                                transMainPanel.Find("UpPanel/PK").GetComponent<PKGameDlg>().OnClick_GetMore();
                                break;
                            }
                        // 从第五页开始（游戏内逻辑）
                        case 4:
                            {                                
                                break;
                            }
                    }
                    Destroy(guideCache.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Clears the static reference so Instance does not return this destroyed component after the
    /// object goes away.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
    }

    internal void CreatSearchDlg(int type)
    {
        SearchDlg.CreatSearchDlg(transMainPanel, transReUseUI, prefabSearchDlg, type);
    }

    internal void CreatGameDetailsDlg()
    {
        GameDetailsDlg.CreatGameDetailsDlg(transMainPanel, transReUseUI, prefabGameDetailsDlg);
    }

    /// <summary>
    /// Reuses the Login child of transReUseUI: activates it, moves it last so it draws above its
    /// siblings, and stores the caller in LoginDlg.transCall. Throws if no child named Login
    /// exists.
    /// </summary>
    internal Transform CreatLogin(Transform creatTrans)
    {
        GameObject dlg = transReUseUI.Find("Login").gameObject;
        dlg.SetActive(true);
        dlg.transform.SetAsLastSibling();
        dlg.GetComponent<LoginDlg>().transCall = creatTrans;
        return dlg.transform;
    }

    internal SetNicknameDlg CreatSetNickname()
    {
        return SetNicknameDlg.CreatSetNickname(transPopWindow, prefabNickname);
    }

    /// <summary>
    /// Passes null as the factory's fourth argument and leaves parenting to
    /// ConfirmDlg.CreatConfirmDlg.
    /// </summary>
    internal void CreatConfirmDlg(string label, ConfirmDlg.ConfirmAction callback)
    {
        ConfirmDlg.CreatConfirmDlg(prefabConfirmDlg, label, callback, null);
    }

    /// <summary>
    /// Static because UnlockGameDlg loads its own prefab from Resources and picks its own parent,
    /// so no instance fields are needed.
    /// </summary>
    internal static void CreatUnlockGameDlg(GameUnlockCostData data, UnlockGameDlg.GoldAction callback, UnlockGameDlg.StoneAction cancelCallBack)
    {
        UnlockGameDlg.CreatUnlockDlg(data, callback, cancelCallBack);
    }

    internal void CreatRegist(Transform creatTrans)
    {
        RegisterDlg.CreatRegistDlg(creatTrans, transReUseUI, prefabRegist);
    }

    internal void CreatUpdate()
    {
        EncyclopediaDlg.CreateUpdateDlg(transPopWindow, prefabUpdate);
    }

    internal void CreatSetup(Transform creatTrans)
    {
        SetupDlg.CreatSetupDlg(creatTrans, transReUseUI, prefabSetup);
    }

    /// <summary>
    /// Shows nothing until the system config has arrived; then passes the configured rename cost.
    /// </summary>
    internal void CreatUpdateNickName()
    {
        if(NetManager.Instance().systemConfigData != null)
        {
            int changeNickNameCost = NetManager.Instance().systemConfigData.changeNickNameCost;
            NicknameChangeDlg.CreatNicknameChangeDlg(transPopWindow, prefabNickNameChange, changeNickNameCost);
        }
    }

    internal void CreatFindPwd()
    {
        FindPwdDlg.CreatFindPwd(transPopWindow, prefabFindPwd);
    }

    /// <summary>
    /// Instantiates directly instead of through a factory, names the clone, and parents it to the
    /// pop-up layer keeping its local layout (worldPositionStays false).
    /// </summary>
    internal void CreatBindPwd()
    {
        GameObject dlg = GameObject.Instantiate(prefabBindPhoneSetPwd);
        dlg.name = "BindPhoneSetPwdDlg";
        dlg.transform.SetParent(Instance.transPopWindow, false);
    }

    internal void CreatSetTitle()
    {
        SetTitleDlg.CreatSetTitle(transPopWindow, prefabSetTitle);
    }

    internal void CreatWebView(Transform transcall, string url, string title)
    {
        WebViewDlg_New.CreatWebView(transcall, url, title, prefabWebViewDlg, transReUseUI);
    }

    internal void CreatReceiveInviteDlg(string username1, string password1, int gameid1, int roomid1, int inviteid1)
    {
        ReceiveInviteDlg.CreatReceiveInviteDlg(transPopWindow, username1, password1, gameid1, roomid1, inviteid1);
    }

    /// <summary>
    /// Opens only when the config is loaded and games are enabled, passing the configured trumpet
    /// cost.
    /// </summary>
    public void CreatNotificationDlg()
    {
        if (NetManager.Instance().systemConfigData != null &&
            NetManager.Instance().systemConfigData.isOpenGame)
        {
            int trumpetCost = NetManager.Instance().systemConfigData.sendTrumpetCost;
            NotificationDlg.CreatNotification(transPopWindow, prefabNotification, trumpetCost);
        }
    }

    public void CreateCheckInOtherGame(RoomData item)
    {
        CheckInOtherGameDlg.CreateDlg(transPopWindow, prefabCheckInOtherGameDlg, item);
    }

    /// <summary>
    /// Opens the newcomer guide and, when fightList is null or empty, asks the AllGame dialog to
    /// refresh the game list from the server.
    /// </summary>
    public void CreatDirDlg(System.Action callback)
    {
        // 创建小白向导界面
        NewDirDlg.CreatDlg(transPopWindow, prefabNewDirDlg, callback);
        // 请求向导服务器中的数据
        if (NetManager.Instance().userData.fightList == null ||
            NetManager.Instance().userData.fightList.Count == 0)
        {
            transReUseUI.Find("AllGame").GetComponent<AllGameDlg>().SendFreshGameList(true);
        }
    }

    public void CreatUnlockFirstGameDlg(int gameId, string gameIcon)
    {
        UnlockFirstGameDlg.CreatUnlockDlg(prefabUnlockFirstGameDlg, gameId, gameIcon);
    }

    /// <summary>
    /// gameid defaults to 0 and regameData to null; UnlockGameDlg calls GuideCache.CreatDlg
    /// directly when it needs page 5 with those filled.
    /// </summary>
    public void CreatGuideCache(int page, int gameid = 0, LitJson.JsonData regameData = null)
    {
        GuideCache.CreatDlg(prefabGuideCache, page, gameid, regameData);
    }

    /// <summary>
    /// Returns true when a user is logged in. Otherwise it opens the login dialog with g as the
    /// caller, hides g and returns false; if Canvas has no UIRoot child it falls through and
    /// returns true.
    /// </summary>
    public static bool CheckLogin(GameObject g)
    {
        // 判断是否登陆
        if (NetManager.Instance().userData.userid == -1)
        {
            // 定义窗体挂载对象
            Transform transPopWindow = GameObject.Find("Canvas").transform.Find("UIRoot");
            if (transPopWindow)
            {
                transPopWindow.GetComponent<UIRootManager>().CreatLogin(g.transform);
                g.SetActive(false);
                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// Takes the first active child of UpPanel and parses its name as a MainPage member, so an
	/// active child named PK gives MainPage.PK; a name that does not parse gives Encyclopedia. With
	/// no active child, PK is chosen when games are enabled, else Encyclopedia.
	/// </summary>
	public MainPage GetActivePanel()
	{
		// 获取当前页面开始索引

		Transform upPanel = transMainPanel.Find("UpPanel");
		foreach(Transform trans in upPanel)
		{
			if (trans.gameObject.activeSelf)
			{
				try
				{
					return (MainPage)System.Enum.Parse(typeof(MainPage), trans.gameObject.name);
				}
				catch(Exception)
				{
					return MainPage.Encyclopedia;
				}
			}
		}
		if (NetManager.Instance().systemConfigData.isOpenGame)
		{
			return MainPage.PK;
		}
		return MainPage.Encyclopedia;
	}

    /// <summary>
    /// When the room's game differs from the game being launched, record mode is turned off and the
    /// other-game dialog opens; otherwise launching continues.
    /// </summary>
    public void AfterCheckStart(RoomData item)
    {
        if (item.gameid != NetManager.Instance().userData.DescribeData.gameLaunchId)
        {
            NetManager.Instance().enterRecordMode = false;
            // 创建检查退出界面
            Instance.CreateCheckInOtherGame(item);
        }
        else
        {
            NormalStart();
        }
    }    

    /// <summary>
    /// Copies the launch id and icon from DescribeData into the user data and saves the current
    /// main page in MainPanelDlg.startPage before opening the game.
    /// </summary>
    public static void NormalStart()
    {
        // 登陆逻辑
        NetManager.Instance().userData.gameid = NetManager.Instance().userData.DescribeData.gameLaunchId;
        NetManager.Instance().userData.gameIcon = NetManager.Instance().userData.DescribeData.gameIcon;

        // When Instance cannot be resolved, PK becomes the start page.
        if (Instance)
        {
            // 获取当前页面开始索引
            MainPanelDlg.startPage = Instance.GetActivePanel();
        }
        else
        {
            MainPanelDlg.startPage = MainPage.PK;
        }

        // 老游戏更新机制
        if (NetManager.Instance().userData.gameid >= 24)
        {
            // 直接打开
            AfterDownloadAction();
        }
        else
        {
            if (NetManager.Instance().userData.gameid != 3)
            {
                // 老游戏有更新，打开资源下载界面
                WebSendMessage.Instance().SendGetGameSourceVersion(NetManager.Instance().userData.gameid, (gameVersion) =>
                {
			        // An id with no named GameType member formats as its number, which then
			        // becomes the bundle name.
			        String GameResourcePath = ((GameType)NetManager.Instance().userData.gameid).ToString();
			        AssetBundleLoader.Instance().DownloadAssetBundle(GameResourcePath.ToLower(), gameVersion, AfterDownloadAction);
                });
            }
            else
            {
                // 直接打开
                AfterDownloadAction();
            }
        }
    }

    /// <summary>
    /// Loads the Hall scene unless the game has a tutorial and CheckTutorial has already started a
    /// scene switch; returning avoids a second LoadScene.
    /// </summary>
    public static void AfterDownloadAction()
    {
        if (CommonFunc.GetBHasGameTutorial(NetManager.Instance().userData.gameid))
        {
            if (CheckTutorial((GameType)NetManager.Instance().userData.gameid))
            {
                return;
            }
        }
        SceneManager.LoadScene("Hall");
    }

    /// <summary>
    /// Uses a PlayerPrefs key equal to the GameType name as a tutorial-seen flag, where 0 means
    /// unseen. A true result means the Switch scene is already loading and the caller must stop.
    /// </summary>
    private static bool CheckTutorial(GameType gameType)
    {
        string GameName = gameType.ToString();

        UserGameData gameData = NetManager.Instance().userData.gamedataList.Find(g => g.gameid == (int)gameType);
        // For a locked game the flag is never set here, so the tutorial runs on each launch while
        // it stays 0.
        if (gameData != null && !gameData.unlocked)
        {
            // 游戏是未解锁状态，必须进新人向导
            if (PlayerPrefs.GetInt(GameName, 0) == 0)
            {
                // 设置要加载的场景
                SwitchScene.nextSceneName = GameName;
                // 设置加载场景前的回调方法
                SwitchScene.beforeLoadAction = new Action(ResetBeforeLoadGuideScene);
                // 设置加载完成后的回调方法
                SwitchScene.completeAction = new Action(GuideSceneLoadComplete);
                // 跳转到场景Switch进行加载
                SceneManager.LoadScene("Switch");
                return true;
            }
            return false;
        }
        else
        {
            // For an unlocked game, or one missing from gamedataList, the flag is set to 1 before
            // switching, so the tutorial runs once until the key is deleted, as the Guide buttons
            // do.
            if (PlayerPrefs.GetInt(GameName, 0) == 0)
            {
                // 记录已操作向导标记
                PlayerPrefs.SetInt(GameName, 1);
                // Written to disk before the scene change so the flag persists even if the app
                // exits during loading.
                PlayerPrefs.Save();
                // 设置要加载的场景
                SwitchScene.nextSceneName = GameName;
                // 设置加载场景前的回调方法
                SwitchScene.beforeLoadAction = new Action(ResetBeforeLoadGuideScene);
                // 设置加载完成后的回调方法
                SwitchScene.completeAction = new Action(GuideSceneLoadComplete);
                // 跳转到场景Switch进行加载
                SceneManager.LoadScene("Switch");
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Runs as SwitchScene's before-load action: puts the current game's static or singleton
    /// settings into tutorial or guide mode and, for some games, sets gameScenceFine. The MrJack to
    /// MillionsOfDollars group and any unlisted id change nothing.
    /// </summary>
    public static void ResetBeforeLoadGuideScene()
    {
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            // 小杜向导模式
            case GameType.Duel:
                {
                    Duel_Game.runMode = RunMode.Tutorial;
                    Duel_Game.gameScenceFine = true;
                    break;
                }
            // 艺术品向导模式
            case GameType.Art:
                {
                    Art_Game.SetRunMode(RunMode.Tutorial);
                    Art_Game.gameScenceFine = true;
                    break;
                }
            // 城镇向导模式
            case GameType.Citadels:
                {
                    Cita_Game.SetRunMode(RunMode.Tutorial);
                    Cita_Game.gameScenceFine = true;
                    break;
                }
            // 马尼拉向导模式
            case GameType.Manila:
                {
                    Manila.MNL_MainGame.mode = RunMode.Tutorial;
                    Manila.MNL_MainGame.gameScenceFine = true;
                    break;
                }
            // 丝路向导模式
            case GameType.SpiceRoad:
                {
                    Spice_Game.SetRunMode(RunMode.Tutorial);
                    Spice_Game.gameScenceFine = true;
                    break;
                }
            // 奇迹向导模式
            case GameType.Wonder:
                {
                    Wonder_Game.SetRunMode(RunMode.Tutorial);
                    Wonder_Game.gameScenceFine = true;
                    break;
                }
            // 彩石向导模式
            case GameType.Stones:
                {
                    Stones.GameRuleSetting.instance().mode = GameMode.Guide;
                    break;
                }
            // 布里奇向导模式
            case GameType.Bricks:
                {
                    Bricks.GameSettingControl.Instance().mode = GameMode.Guide;
                    break;
                }
            // 东方骑士团向导模式
            case GameType.CatanIsland:
                {
                    CatanIsland.GameSettingControl.Instance().mode = GameMode.Guide;
                    break;
                }
            // 熊巢向导模式
            case GameType.BearsPark:
                {
                    BearsPark_GameSettingControl.Instance().mode = GameMode.Guide;
                    break;
                }
            // uno向导模式
            case GameType.Uno:
                {
                    Uno_GameController.runMode = RunMode.Tutorial;
                    break;
                }
            // 卡坎向导模式
            case GameType.Carcassonne:
                {
                    CCS_Data.runMode = RunMode.Tutorial;
                    break;
                }
            // 破坏者向导模式
            case GameType.Saboteur:
                {
                    Saboteur.Saboteur_GameData.Instance().runMode = RunMode.Tutorial;
                    break;
                }
            // 神奇机械向导模式
            case GameType.Gizmos:
                {
                    AlvaraBaseGameControl.mode = RunMode.Tutorial;
                    break;
                }
            // 老牌向导模式
            case GameType.Stockpile:
                {
                    AlvaraBaseGameControl.mode = RunMode.Tutorial;
                    break;
                }
            // 新模式向导
            case GameType.MrJack:
            case GameType.Dominion:
            case GameType.Santorini:
            case GameType.LoveLetter:
            case GameType.Paotuan:
            case GameType.Avalon:
            case GameType.MillionsOfDollars:
                {
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Runs as SwitchScene's completion action and starts the game's guide controller in the new
    /// scene. Carcassonne instead finds /Canvas/Tutorial and shows its ask-guide prompt, doing
    /// nothing if either object is missing; Gizmos, Stockpile and other games start nothing here.
    /// </summary>
    public static void GuideSceneLoadComplete()
    {
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Duel:
                {
                    Duel_Guide.Instance().StartGuide();
                    break;
                }
            case GameType.Manila:
                {
                    MNL_GameGuide.Instance().StartGuide();
                    break;
                }
            case GameType.Carcassonne:
                {
                    GameObject obj = GameObject.Find("/Canvas");
                    if (obj != null)
                    {
                        Transform targetTransform = obj.transform.Find("Tutorial");
                        if (targetTransform != null)
                        {
                            targetTransform.GetComponent<CCS_Tutorial>().ShowAskGuide();
                        }
                    }
                    break;
                }
            case GameType.Art:
                {
                    Art_GameGuide.Instance().StartGuide();
                    break;
                }
            case GameType.Citadels:
                {
                    Cita_GameGuide.Instance().StartGuide();
                    break;
                }
            case GameType.SpiceRoad:
                {
                    Spice_GameGuide.Instance().StartGuide();
                    break;
                }
            case GameType.Wonder:
                {
                    Wonder_GameGuide.Instance().StartGuide();
                    break;
                }
            case GameType.Saboteur:
                {
                    Saboteur.Saboteur_GameGuide.Instance().StartGuide();
                    break;
                }
            case GameType.Gizmos:
            case GameType.Stockpile:
            default:
                break;
        }
    }
}
