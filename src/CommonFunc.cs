/*
 * Static helpers that put shared UI into whatever scene is active. Most dialogs are loaded from
 * Resources/Prefabs/UI, given a fixed name and parented under a root picked from the scene name,
 * then found again by that name, so each dialog has one copy; MessageBox is the exception and is
 * created fresh on every call. Scene names also decide game detection through GameType, the screen
 * orientation and the chat and replay paths. Replay runs from StartLoadReplay through ReplayStart
 * and the Switch scene's actions to ReplaySceneLoadComplete, and ends in ReturnSceneFromReplay.
 * Static state shared across calls includes RecvAdGetStandingsCallback, bChatAlertVisible and
 * ReplayDlg.bGoBackLogin.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using cn.sharesdk.unity3d;

/// <summary>
/// 公共方法：提示、对话框、场景信息、回放、聊天、广告等各处共用的功能
/// </summary>
public class CommonFunc
{
    #region 枚举

    /// <summary>
    /// 马尼拉：合作伙伴的放置位置（positionflag，即 redCostButtons 的下标）
    /// </summary>
    public enum ELayPartnerPosition
    {
        /// <summary>
        /// Each POSITION_n has the value n, so a positionflag casts straight to this enum and back
        /// to an index.
        /// </summary>
        POSITION_0, POSITION_1, POSITION_2, POSITION_3, POSITION_4, POSITION_5,
        POSITION_6, POSITION_7, POSITION_8, POSITION_9, POSITION_10, POSITION_11,
        POSITION_12, POSITION_13, POSITION_14, POSITION_15, POSITION_16, POSITION_17,
        POSITION_18, POSITION_19, POSITION_20, POSITION_21, POSITION_22, POSITION_23,
    }

    /// <summary>
    /// 马尼拉：钱不够时的抵押类型，与 StockLoan.LOAN_TYPE_* 相同
    /// </summary>
    public enum IM
    {
        ESTATE_STOCK_IOU_COST_NOT_ENOUGH = 1,   //竞选港务长
        ESTATE_STOCK_STOCK_COST_NOT_ENOUGH = 2, //购买股票
        ESTATE_STOCK_HIGH_PRICE = 3,            //放置合作伙伴
    }

    /// <summary>
    /// 马尼拉：股票价格的档位
    /// </summary>
    public enum PriceType
    {
        /// <summary>
        /// Each member's value equals the price it names, so (int)PriceType.PRICE20 is 20 and can
        /// be used as an amount directly.
        /// </summary>
        PRICE0 = 0,
        PRICE5 = 5,
        PRICE10 = 10,
        PRICE20 = 20,
        PRICE30 = 30,
    }

    #endregion

    #region 提示与加载

    /// <summary>
    /// 在 Canvas 上弹出一条提示（MessageBoxDlg），显示 1 + fTimeToHide 秒后消失并执行回调。
    /// 场景里没有 Canvas 时只记日志，回调立即执行。
    /// </summary>
    public static void ShowMessage(string strContent, float fTimeToHide = 0, MessageBoxDlg.CompleteFunc completeFunc = null)
    {
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            Debug.Log("ShowMessage: " + strContent);
            if (completeFunc != null)
            {
                completeFunc();
            }
            return;
        }
        // A new MessageBox is made on every call, so several can be on screen at once;
        // SetAsLastSibling draws the newest above its siblings.
        GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/MessageBox") as GameObject);
        go.name = "MessageBox(Clone)";
        go.transform.SetParent(canvas.transform, false);
        go.transform.SetAsLastSibling();
        go.SetActive(true);
        go.GetComponent<MessageBoxDlg>().ShowMessage(strContent, fTimeToHide, completeFunc);
    }

    /// <summary>
    /// 显示 Canvas 下的 LoadingDlg（没有就创建）
    /// </summary>
    public static void ShowLoadingDlg(LoadingDlg.ShowType showType = LoadingDlg.ShowType.eNone)
    {
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            return;
        }
        // The dialog is looked up by the exact name it gets when created, so repeated calls reuse
        // one instance instead of stacking copies.
        Transform trans = canvas.transform.Find("LoadingDlg");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/LoadingDlg") as GameObject);
            go.name = "LoadingDlg";
            go.transform.SetParent(canvas.transform, false);
            trans = go.transform;
        }
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
        trans.GetComponent<LoadingDlg>().ShowLoadingDlg(showType);
    }

    /// <summary>
    /// 关闭 LoadingDlg；只有打开时的类型才能关闭它
    /// </summary>
    public static void CloseLoadingDlg(LoadingDlg.ShowType showType = LoadingDlg.ShowType.eNone)
    {
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            return;
        }
        Transform trans = canvas.transform.Find("LoadingDlg");
        // A missing or inactive LoadingDlg is left alone; whether showType matches is decided
        // inside LoadingDlg.
        if (trans != null && trans.gameObject.activeSelf)
        {
            trans.GetComponent<LoadingDlg>().CloseLoadingDlg(showType);
        }
    }

    /// <summary>
    /// 被挤下线：只能确认的对话框（确认后清除账号并回到登录）
    /// </summary>
    public static void ShowOnlyEnsureDlg()
    {
        ShowSingleDlg("OnlyEnsureDlg");
    }

    /// <summary>
    /// 断线：确认后重新连接
    /// </summary>
    public static void ShowEnsureDlg()
    {
        ShowSingleDlg("EnsureDlg");
    }

    /// <summary>
    /// Finds the child called name under the popup parent and creates it from Prefabs/UI/name when
    /// absent. It then activates the dialog and brings it to the front. It returns null without
    /// creating anything when there is no popup parent.
    /// </summary>
    private static GameObject ShowSingleDlg(string name)
    {
        Transform parent = GetPopupParent();
        if (parent == null)
        {
            return null;
        }
        Transform trans = parent.Find(name);
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/" + name) as GameObject);
            go.name = name;
            go.transform.SetParent(parent, false);
            trans = go.transform;
        }
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
        return trans.gameObject;
    }

    /// <summary>
    /// 弹窗的父节点：登录场景是 UIRoot 的 PopWindow，其他场景是 Canvas
    /// </summary>
    private static Transform GetPopupParent()
    {
        // Both conditions are needed; in Login without a UIRootManager instance the search falls
        // through to Canvas.
        if (SceneManager.GetActiveScene().name == "Login" && UIRootManager.Instance != null)
        {
            return UIRootManager.Instance.transPopWindow;
        }
        GameObject canvas = GameObject.Find("Canvas");
        return canvas != null ? canvas.transform : null;
    }

    /// <summary>
    /// Walks up to the root, prefixing each parent's name, and adds a leading slash so
    /// GameObject.Find treats the result as an absolute path; C under B under root A gives
    /// "/A/B/C".
    /// </summary>
    private static string GetPath(Transform trans)
    {
        string path = trans.name;
        while (trans.parent != null)
        {
            trans = trans.parent;
            path = trans.name + "/" + path;
        }
        return "/" + path;
    }

    #endregion

    #region 场景

    /// <summary>
    /// 当前场景是否是游戏场景（场景名是 GameType 中的游戏，或网页游戏的 WebGame）
    /// </summary>
    public static bool IsInGameScene()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // WebGame is tested before the enum check because it is not a GameType name.
        if (sceneName == "WebGame")
        {
            return true;
        }
        return IsGameSceneName(sceneName);
    }

    private static bool IsGameSceneName(string sceneName)
    {
        // Enum.IsDefined with a string matches member names exactly and case-sensitively, so
        // Enum.Parse below cannot fail; a scene named Citadels passes, Hall or Login does not.
        if (string.IsNullOrEmpty(sceneName) || !Enum.IsDefined(typeof(GameType), sceneName))
        {
            return false;
        }
        GameType t = (GameType)Enum.Parse(typeof(GameType), sceneName);
        // Max and every value from GAME_Fruit upward are not counted as game scenes, even though
        // their names are enum members.
        return t != GameType.Max && t < GameType.GAME_Fruit;
    }

    /// <summary>
    /// 游戏界面的根节点路径（赠送礼物、他人信息、回放等挂在这里），与 WebManager 刷新礼物时用的一致
    /// </summary>
    private static string GetGameUIRootPath()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Login")
        {
            return "/Canvas/UIRoot/ReUseUI";
        }
        // Any non-game scene falls back to /Canvas. These paths must match the real hierarchy:
        // GameObject.Find returns null for a wrong one, and the callers then show nothing.
        if (!IsGameSceneName(sceneName))
        {
            return "/Canvas";
        }
        switch ((GameType)Enum.Parse(typeof(GameType), sceneName))
        {
            case GameType.Stones:
                return "/Canvas/Root";
            case GameType.Bricks:
            case GameType.Santorini:
                return "/Root/UILayer/Canvas";
            case GameType.CatanIsland:
                return "/Root/Canvas";
            case GameType.BearsPark:
                return "/Root/UI/Canvas/UI";
            case GameType.MrJack:
                return "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip";
            case GameType.Avalon:
            case GameType.MillionsOfDollars:
            case GameType.Saboteur:
                return "/Canvas/GameRoot";
            case GameType.Stockpile:
                return "/Canvas/Root";
            case GameType.Gizmos:
                return "/Root/Canvas/RootScale";
            default:
                return "/Canvas";
        }
    }

    /// <summary>
    /// 他人信息界面（OtherPlayer）的父节点路径；回放界面（Replay）挂在同一节点下
    /// </summary>
    public static string GetOtherPlayerRootPath(bool bForReplay = false)
    {
        // The same root is returned whatever bForReplay is.
        return GetGameUIRootPath();
    }

    /// <summary>
    /// 聊天界面（Chat）的父节点：大厅是房间界面，回放时是回放界面，游戏中是游戏界面的根节点
    /// </summary>
    public static string GetChatParentPathInScene()
    {
        if (SceneManager.GetActiveScene().name == "Hall")
        {
            return "/Canvas/Room";
        }
        string root = GetGameUIRootPath();
        // When a Replay object exists under the game root, chat is placed inside it, so chat goes
        // into the replay view while one is open.
        GameObject replay = GameObject.Find(root + "/Replay");
        if (replay != null)
        {
            return root + "/Replay";
        }
        return root;
    }

    public static string GetChatFullPathInScene()
    {
        // Appends the child name that ShowChatDlg gives the chat object.
        return GetChatParentPathInScene() + "/Chat";
    }

    /// <summary>
    /// 充值界面（ImageCharge）的父节点路径；没有时返回空串
    /// </summary>
    public static string GetChargeDlgParentPath()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Shop")
        {
            return "/Canvas/Shop";
        }
        // In Login the path is rebuilt from the real popup transform with GetPath. An empty string
        // means no charge dialog can be shown, and ShowChargeDlg then returns early.
        if (sceneName == "Login")
        {
            if (UIRootManager.Instance != null)
            {
                return GetPath(UIRootManager.Instance.transPopWindow);
            }
            return "";
        }
        if (sceneName == "Hall")
        {
            return "/Canvas";
        }
        return "";
    }

    /// <summary>
    /// 当前场景是否竖屏
    /// </summary>
    public static bool IsScreenOrientPortrait()
    {
        return IsScreenOrientPortraitBySceneName(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// 场景是否竖屏：GameSceneScreenOrientation 中有同名标记的按标记，
    /// 没有的按 CanvasController 对横屏场景的设置，其余为竖屏
    /// </summary>
    public static bool IsScreenOrientPortraitBySceneName(string sceneName)
    {
        // A null or empty name is treated as portrait.
        if (string.IsNullOrEmpty(sceneName))
        {
            return true;
        }
        // Reflection looks for a public static field named exactly like the scene; its value is
        // cast to bool, so such a field must be a bool or the cast throws InvalidCastException.
        FieldInfo field = typeof(GameSceneScreenOrientation).GetField(sceneName, BindingFlags.Public | BindingFlags.Static);
        if (field != null)
        {
            return (bool)field.GetValue(null);
        }
        // Scenes without a field use this fixed landscape list, and every other name is portrait.
        switch (sceneName)
        {
            case "SpiceRoad":
            case "Wonder":
            case "Citadels":
            case "MrJack":
            case "Uno":
                return false;
        }
        return true;
    }

    /// <summary>
    /// 刘海屏（iPhone X 一类的全面屏）
    /// </summary>
    public static bool IsiPhoneX()
    {
        // On every platform other than iOS the answer is false without asking the native side.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return IOSTool.Unity_IOS_IsFullScreen();
        }
        return false;
    }

    /// <summary>
    /// 横屏时宽高比大于 16:9
    /// </summary>
    public static bool IsLongLandScape()
    {
        float w = Mathf.Max(Screen.width, Screen.height);
        float h = Mathf.Min(Screen.width, Screen.height);
        // The longer side is divided by the shorter one, so rotation does not matter, and h > 0
        // guards the division. A 2340 by 1080 screen gives about 2.17, which is above the 1.788
        // limit, so the result is true. A 1920 by 1080 screen gives 1.778, so the result is false.
        return h > 0 && w / h > 16f / 9f + 0.01f;
    }

    /// <summary>
    /// 竖屏时高宽比大于 16:9
    /// </summary>
    public static bool IsLongPortrait()
    {
        // The landscape test already compares the longer side with the shorter one, so it gives
        // the same answer in either orientation.
        return IsLongLandScape();
    }

    #endregion

    #region 游戏信息

    /// <summary>
    /// 游戏的中文名：本地游戏取 GameChineseName 中的同名常量，网页游戏取游戏列表中的名字
    /// </summary>
    public static string GetGameChineseName(int gameid)
    {
        // Known local games are resolved first through a GameChineseName field named after the
        // GameType member; an id without such a field falls through to the network data.
        if (Enum.IsDefined(typeof(GameType), gameid))
        {
            FieldInfo field = typeof(GameChineseName).GetField(((GameType)gameid).ToString(), BindingFlags.Public | BindingFlags.Static);
            if (field != null)
            {
                return (string)field.GetValue(null);
            }
        }
        UserData userData = NetManager.Instance().userData;
        // The fight list is searched in order, and the first entry with the same id and a
        // non-empty name wins. DescribeData is only consulted after that, and an empty string is
        // returned when nothing matches.
        if (userData.fightList != null)
        {
            foreach (GameItemData item in userData.fightList)
            {
                if (item.gameLaunchId == gameid && !string.IsNullOrEmpty(item.gameNameCh))
                {
                    return item.gameNameCh;
                }
            }
        }
        if (userData.DescribeData != null && userData.DescribeData.gameLaunchId == gameid && !string.IsNullOrEmpty(userData.DescribeData.gameNameCh))
        {
            return userData.DescribeData.gameNameCh;
        }
        return "";
    }

    public static string GetCurGameChineseName()
    {
        return GetGameChineseName(NetManager.Instance().userData.gameid);
    }

    /// <summary>
    /// 本版本是否支持这个游戏
    /// </summary>
    public static bool CompareGameType(int gameid)
    {
        // Ids at or above GAME_Fruit are accepted with no further check; below it the id must be
        // positive, below Max and a defined member.
        if (gameid >= (int)GameType.GAME_Fruit)
        {
            return true;
        }
        return gameid > 0 && gameid < (int)GameType.Max && Enum.IsDefined(typeof(GameType), gameid);
    }

    /// <summary>
    /// 游戏是否有新手向导（UIRootManager.ResetBeforeLoadGuideScene 为其设置了向导模式）
    /// </summary>
    public static bool GetBHasGameTutorial(int gameid)
    {
        // Casting an unknown id to GameType does not throw; it reaches default and returns false.
        switch ((GameType)gameid)
        {
            case GameType.Duel:
            case GameType.Art:
            case GameType.Citadels:
            case GameType.Manila:
            case GameType.SpiceRoad:
            case GameType.Wonder:
            case GameType.Stones:
            case GameType.Bricks:
            case GameType.CatanIsland:
            case GameType.BearsPark:
            case GameType.Uno:
            case GameType.Carcassonne:
            case GameType.Saboteur:
            case GameType.Gizmos:
            case GameType.Stockpile:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// 新手向导的缓存（从向导进入游戏时存在）
    /// </summary>
    public static GuideCache GetGuideCache()
    {
        return GuideCache.Instance();
    }

    /// <summary>
    /// 创建房间的选项：回合时间、人数范围（最少、最多）、回合时间选项、游戏模式及其名字
    /// </summary>
    public static void SetCreateRoomInfo(ref int roundTime, ref int[] memberCount, ref int[] roundTimes, ref List<int> gameModeList, ref List<string> gameModeNameList)
    {
        // Defaults for any game not listed: 2 to 4 players, 45-second turns, and the choices 25,
        // 45, 60 and 120 seconds.
        int min = 2;
        int max = 4;
        roundTime = 45;
        roundTimes = new int[] { 25, 45, 60, 120 };
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            // Mode ids and names are appended in pairs, so index i of gameModeList matches index i
            // of gameModeNameList; nothing here clears those lists first.
            case GameType.Carcassonne:
                min = 2; max = 5;
                gameModeList.Add((int)CCS_gameMode.TwentyFour); gameModeNameList.Add("基础版");
                gameModeList.Add((int)CCS_gameMode.ThirtySix); gameModeNameList.Add("扩展版");
                break;
            case GameType.Manila: min = 3; max = 5; break;
            case GameType.Stones:
                min = 2; max = 4;
                gameModeList.Add((int)Stones.GameType.NORMAL); gameModeNameList.Add("标准版");
                gameModeList.Add((int)Stones.GameType.CITY_EXPAND); gameModeNameList.Add("城市扩展");
                gameModeList.Add((int)Stones.GameType.HONOUR_EXPAND); gameModeNameList.Add("荣耀扩展");
                gameModeList.Add((int)Stones.GameType.EASTDOOR_EXPAND); gameModeNameList.Add("东门扩展");
                gameModeList.Add((int)Stones.GameType.TRADEWAY_EXPAND); gameModeNameList.Add("商路扩展");
                break;
            case GameType.Bricks: min = 2; max = 4; break;
            case GameType.MrJack: min = 2; max = 2; break;
            case GameType.CatanIsland: min = 3; max = 4; break;
            case GameType.BearsPark: min = 2; max = 4; break;
            case GameType.Duel: min = 2; max = 2; break;
            // Dominion is the only case that changes the default turn time, to 90 seconds.
            case GameType.Dominion: min = 2; max = 4; roundTime = 90; break;
            case GameType.Art: min = 3; max = 5; break;
            case GameType.Avalon: min = 5; max = 10; break;
            case GameType.Santorini: min = 2; max = 2; break;
            case GameType.LoveLetter: min = 2; max = 4; break;
            case GameType.MillionsOfDollars: min = 4; max = 7; break;
            case GameType.Citadels: min = 2; max = 7; break;
            case GameType.Uno: min = 2; max = 8; break;
            case GameType.Stockpile: min = 2; max = 5; break;
            case GameType.Saboteur: min = 3; max = 10; break;
            case GameType.Gizmos: min = 2; max = 4; break;
            case GameType.SpiceRoad: min = 2; max = 5; break;
            case GameType.Wonder: min = 3; max = 7; break;
        }
        // A null or too-short array is replaced so that index 0 (minimum) and index 1 (maximum)
        // can be written; because the parameter is ref, the caller sees the new array.
        if (memberCount == null || memberCount.Length < 2)
        {
            memberCount = new int[2];
        }
        memberCount[0] = min;
        memberCount[1] = max;
    }

    #endregion

    #region 游戏结束

    /// <summary>
    /// 在线游戏结束后回到大厅：标记游戏结束，查询玩家最新数据，收到后（WebManager）进入大厅的房间
    /// </summary>
    public static void FinishGame()
    {
        UserData userData = NetManager.Instance().userData;
        // The flags are set before the query is sent, so whatever handles the reply already sees
        // the game as ended.
        userData.bIsGameEnd = true;
        userData.bIsPlaying = false;
        userData.ResetRoomMemberReadyStatus();
        // Time.timeScale goes back to 1 so the next scene runs at normal speed whatever the game
        // left it at, and GC.Collect forces a collection before leaving.
        Time.timeScale = 1;
        GC.Collect();
        WebSendMessage.Instance().SendQueryUserInfoService(userData.userid);
    }

    /// <summary>
    /// 通用的游戏结算界面（GameOverDlg），挂在 parentPath 下
    /// </summary>
    public static void ShowGameOverDlg(string parentPath, bool isOnline, int round, List<PlayerGameResult> results, int useTime = 0, Action continueCallback = null)
    {
        // Falls back to the scene's Canvas when parentPath is not found; with neither, no result
        // screen is shown.
        GameObject parent = GameObject.Find(parentPath);
        if (parent == null)
        {
            parent = GameObject.Find("Canvas");
        }
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform.Find("GameOver");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/GameOver") as GameObject);
            go.name = "GameOver";
            go.transform.SetParent(parent.transform, false);
            trans = go.transform;
        }
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
        trans.GetComponent<GameOverDlg>().Show(isOnline, round, results, useTime, continueCallback);
    }

    #endregion

    #region 广告与奖励

    /// <summary>
    /// 收到广告战力奖励（加倍或保护）后执行一次
    /// </summary>
    public static Action RecvAdGetStandingsCallback;

    /// <summary>
    /// 结算后还能否看广告：赢了加倍战力，输了抵消战力（次数由 AdGetCount 查询）
    /// </summary>
    public static bool CouldPlayAdInGame(bool bWin)
    {
        // Ads are refused outright when isOpenGame is off in the system config. Otherwise only the
        // count matters: a used count of 3 with a limit of 3 returns false.
        UserData userData = NetManager.Instance().userData;
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
            return false;
        }
        return userData.adStandingscount < userData.adStandingscountlimit;
    }

    /// <summary>
    /// 输了：看广告抵消本次减少的战力
    /// </summary>
    public static void OnClickProtected(int addStanding, Action callback)
    {
        // The callback is stored in the shared static before the dialog opens and replaces any
        // earlier one; it stays set even when no popup parent is found.
        RecvAdGetStandingsCallback = callback;
        Transform parent = GetPopupParent();
        if (parent == null)
        {
            return;
        }
        // Mathf.Abs makes the shown number positive, so a change of -15 reads as 15; the locked
        // argument is not used, and confirming only sends the lose request.
        GameOverConfirmDlg.CreatConfirmDlg(parent, string.Format("观看广告可抵消本次减少的{0}战力", Mathf.Abs(addStanding)),
            GameOverConfirmDlg.Type.confirm, (locked) => { WebSendMessage.Instance().SendAdGetStandingsLose(); });
    }

    /// <summary>
    /// 赢了：看广告使本次增加的战力加倍
    /// </summary>
    public static void OnClickDiamond(int addStanding, Action callback)
    {
        RecvAdGetStandingsCallback = callback;
        Transform parent = GetPopupParent();
        if (parent == null)
        {
            return;
        }
        // Same flow as the loss case, but confirming sends the win request; an addStanding of 20
        // offers to double 20.
        GameOverConfirmDlg.CreatConfirmDlg(parent, string.Format("观看广告可使本次增加的{0}战力加倍", Mathf.Abs(addStanding)),
            GameOverConfirmDlg.Type.confirm, (locked) => { WebSendMessage.Instance().SendAdGetStandingsWin(); });
    }

    /// <summary>
    /// 取得（没有就创建）广告奖励界面并设置看广告按钮和奖励类型
    /// </summary>
    public static GameObject InstantiateAdRewardDlg(GameObject btn, AdRewardDlg.RewardType type)
    {
        GameObject dlg = ShowSingleDlg("AdReward");
        if (dlg == null)
        {
            return null;
        }
        // Only the standing reward reads a value: the current game's standings, or 0 when there is
        // no current game data. Every other reward type passes 0.
        int value = 0;
        if (type == AdRewardDlg.RewardType.eStanding)
        {
            UserGameData gameData = NetManager.Instance().userData.GetCurUserGameData();
            if (gameData != null)
            {
                value = gameData.standings;
            }
        }
        dlg.GetComponent<AdRewardDlg>().SetPlayAdBtn(btn, type, value);
        return dlg;
    }

    /// <summary>
    /// 显示广告奖励的数值
    /// </summary>
    public static void ShowAdRewardDlg(int nValue)
    {
        // Goes through ShowSingleDlg, so it reuses the dialog from InstantiateAdRewardDlg if it
        // still exists, or creates a fresh one.
        GameObject dlg = ShowSingleDlg("AdReward");
        if (dlg != null)
        {
            dlg.GetComponent<AdRewardDlg>().Refresh(nValue);
        }
    }

    /// <summary>
    /// 新手奖励
    /// </summary>
    public static void ShowNewbieReward()
    {
        GameObject dlg = ShowSingleDlg("NewbieReward");
        if (dlg != null)
        {
            dlg.GetComponent<NewbieRewardDlg>();
        }
    }

    /// <summary>
    /// 充值界面（ImageCharge），并请求充值信息（收到后 WebManager 刷新它）
    /// </summary>
    public static void ShowChargeDlg()
    {
        string path = GetChargeDlgParentPath();
        // An empty path from GetChargeDlgParentPath means this scene has no charge dialog, so Find
        // is skipped.
        GameObject parent = string.IsNullOrEmpty(path) ? null : GameObject.Find(path);
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform.Find("ImageCharge");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/ImageCharge") as GameObject);
            go.name = "ImageCharge";
            go.transform.SetParent(parent.transform, false);
            trans = go.transform;
        }
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
        // The dialog is shown first with what it already holds, and the request for charge info is
        // sent after it.
        trans.GetComponent<ChargeInfoDlg>().ShowChargeInfo();
        WebSendMessage.Instance().SendGetChargeInfoService();
    }

    /// <summary>
    /// 钻石兑换金币界面（大厅在个人界面下，登录场景在弹窗层）
    /// </summary>
    public static void ShowExchangeDiamondDlg()
    {
        Transform parent = null;
        if (SceneManager.GetActiveScene().name == "Login" && UIRootManager.Instance != null)
        {
            parent = UIRootManager.Instance.transPopWindow;
        }
        else
        {
            // The leading slash makes Find look only at root objects. The dialog goes under that
            // Canvas's Personal child, and without Personal nothing is shown.
            GameObject canvas = GameObject.Find("/Canvas");
            if (canvas != null)
            {
                parent = canvas.transform.Find("Personal");
            }
        }
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.Find("StoneExchangeGoldDlg");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/StoneExchangeGoldDlg") as GameObject);
            go.name = "StoneExchangeGoldDlg";
            go.transform.SetParent(parent, false);
            trans = go.transform;
        }
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
    }

    #endregion

    #region 玩家、礼物、聊天

    /// <summary>
    /// 打开他人信息界面，数据由随后的 QueryUserInfoService 的回应填入；lastPage 是关闭后要回到的页面
    /// </summary>
    public static void ShowOtherPlayerDlg(HallPageEnum lastPage)
    {
        GameObject root = GameObject.Find(GetOtherPlayerRootPath());
        if (root == null)
        {
            return;
        }
        Transform trans = root.transform.Find("OtherPlayer");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/OtherPlayer") as GameObject);
            go.name = "OtherPlayer";
            go.transform.SetParent(root.transform, false);
            trans = go.transform;
        }
        // The return page is set on every call, also when the dialog already exists, so it
        // reflects the latest caller.
        OtherPlayerDlg dlg = trans.GetComponent<OtherPlayerDlg>();
        dlg.SetLastPage(lastPage);
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
    }

    /// <summary>
    /// 打开玩家的礼物界面（parentPath 下的 ImageGift）
    /// </summary>
    public static void ShowGiftDlg(string parentPath, int userid)
    {
        GameObject parent = GameObject.Find(parentPath);
        if (parent == null)
        {
            return;
        }
        // Same find-or-create as the other dialogs, but the object is not activated here;
        // ShowDialogGift receives the user id.
        Transform trans = parent.transform.Find("ImageGift");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/ImageGift") as GameObject);
            go.name = "ImageGift";
            go.transform.SetParent(parent.transform, false);
            trans = go.transform;
        }
        trans.SetAsLastSibling();
        trans.GetComponent<GiftDlg>().ShowDialogGift(userid);
    }

    /// <summary>
    /// 打开 parentPath 下的聊天界面（Chat）
    /// </summary>
    public static void ShowChatDlg(string parentPath)
    {
        GameObject parent = GameObject.Find(parentPath);
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform.Find("Chat");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/Chat") as GameObject);
            go.name = "Chat";
            go.transform.SetParent(parent.transform, false);
            trans = go.transform;
        }
        trans.gameObject.SetActive(true);
        trans.SetAsLastSibling();
    }

    /// <summary>
    /// 是否有未读的聊天（聊天按钮上的红点 ButtonChat/ImageAlert）
    /// </summary>
    public static bool bChatAlertVisible;

    public static void SetChatAlertVisible(bool bVisible)
    {
        // The flag is stored even when no chat button is found in the scene.
        bChatAlertVisible = bVisible;
        GameObject parent = GameObject.Find(GetChatParentPathInScene());
        if (parent == null)
        {
            return;
        }
        // Only the red dot under ButtonChat is toggled; a parent without that child is left
        // unchanged.
        Transform alert = parent.transform.Find("ButtonChat/ImageAlert");
        if (alert != null)
        {
            alert.gameObject.SetActive(bVisible);
        }
    }

    /// <summary>
    /// 弹幕：channel 不为空时加上“[channel]”，名字用 colorHex 着色
    /// </summary>
    public static void ShowBarrageDlg(string name, string content, string channel, string colorHex)
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // Only the Hall and game scenes show barrage; in Hall the root falls back to /Canvas, and
        // other scenes drop the message.
        if (sceneName != "Hall" && !IsInGameScene())
        {
            return;
        }
        GameObject parent = GameObject.Find(GetGameUIRootPath());
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform.Find("Barrage");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/Barrage") as GameObject);
            go.name = "Barrage";
            go.transform.SetParent(parent.transform, false);
            trans = go.transform;
        }
        trans.gameObject.SetActive(true);
        // For name A, content hi, channel X and colorHex ff0000 the result is
        // "[X]<color=#ff0000>A</color>:hi".
        string text = string.Format("<color=#{0}>{1}</color>:{2}", colorHex, name, content);
        if (!string.IsNullOrEmpty(channel))
        {
            text = string.Format("[{0}]{1}", channel, text);
        }
        trans.GetComponent<BarrageDlg>().FlyOneComment(text, false);
    }

    /// <summary>
    /// 游戏中显示喇叭消息
    /// </summary>
    public static void ShowLoudspeakerInGame(string msgInfo, string roomInfo)
    {
        // Outside a game scene the message is dropped, not queued.
        if (!IsInGameScene())
        {
            return;
        }
        GameObject parent = GameObject.Find(GetGameUIRootPath());
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform.Find("LoudspeakerInGame");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/LoudspeakerInGame") as GameObject);
            go.name = "LoudspeakerInGame";
            go.transform.SetParent(parent.transform, false);
            trans = go.transform;
        }
        trans.gameObject.SetActive(true);
        trans.GetComponent<LoudspeakerInGame>().ShowMsg(msgInfo, roomInfo);
    }

    /// <summary>
    /// 战力的颜色：越高越醒目
    /// </summary>
    public static Color GetColorByPower(int power)
    {
        // Tiers are tested from the highest down and the first threshold reached wins; 2200 gets
        // the 2000 tier's colour and 999 gets white.
        if (power >= 2500) return HexToColor("ffad23ff");
        if (power >= 2000) return HexToColor("c050ffff");
        if (power >= 1500) return HexToColor("3ca8ffff");
        if (power >= 1000) return HexToColor("5ce65cff");
        return HexToColor("ffffffff");
    }

    #endregion

    #region 回放

    /// <summary>
    /// 下载战报文件并播放；bGoBackLogin 为真时播放完回到登录场景，否则回到大厅的战绩界面
    /// </summary>
    public static void StartLoadReplay(string url, int gameid, bool bGoBackLogin = false)
    {
        // The flag is static on ReplayDlg, so it survives the scene changes until
        // ReturnSceneFromReplay reads and clears it.
        ReplayDlg.bGoBackLogin = bGoBackLogin;
        // The loader lives on a root object kept across scene loads, so it keeps running when
        // scenes change; later calls find and reuse it by name.
        GameObject go = GameObject.Find("/LoadReplay");
        if (go == null)
        {
            go = new GameObject("LoadReplay");
            GameObject.DontDestroyOnLoad(go);
        }
        LoadReplay loadReplay = go.GetComponent<LoadReplay>();
        if (loadReplay == null)
        {
            loadReplay = go.AddComponent<LoadReplay>();
        }
        loadReplay.StartLoad(url, gameid);
    }

    /// <summary>
    /// 战报已载入 replayNetMsgList：以回放模式经 Switch 场景进入游戏场景，载入后开始播放
    /// </summary>
    public static void ReplayStart()
    {
        NetManager netManager = NetManager.Instance();
        Time.timeScale = 1;
        // Receivers are reset and the message cache is turned off before the game handler is set
        // up, so replay begins from an empty receive state.
        netManager.netRecvMsg.ResetAllRecv();
        netManager.netRecvMsg.SetMessageCache(false);
        netManager.InitGameNetHandler();

        // The target scene is the GameType member name for the game id, the same kind of name
        // IsGameSceneName accepts.
        SwitchScene.nextSceneName = ((GameType)netManager.userData.gameid).ToString();
        // The Switch scene runs this before loading the game scene: the header is applied first,
        // then the receiver is prepared for replay.
        SwitchScene.beforeLoadAction = () =>
        {
            ReplayHead(netManager.userData);
            netManager.netRecvMsg.ResetBeforeLoadReplay();
        };
        SwitchScene.completeAction = ReplaySceneLoadComplete;
        SceneManager.LoadScene("Switch");
    }

    /// <summary>
    /// 战报的前两行不作为步骤播放（ReplayDlg 从第三行开始），它们给回放一局在线游戏从房间得到的东西。
    /// 两行的内容是这里选定的：第一行是房间，字段同加入房间的回复（maxnum 人数、timeout 每步时间）；
    /// 第二行是服务器的 101（座位上的玩家，同在线时）。
    /// </summary>
    private static void ReplayHead(UserData userData)
    {
        // replayNetMsgList must hold at least two entries; a missing entry, or a maxnum or timeout
        // that is not an integer, throws here.
        LitJson.JsonData room = LitJson.JsonMapper.ToObject(userData.replayNetMsgList[0]);
        userData.curRoomData.maxNum = (int)room["maxnum"];
        userData.curRoomData.timeOut = (int)room["timeout"];
        // The second line goes through the normal in-game receive path, so seating is built the
        // same way as in online play.
        NetManager.Instance().netRecvMsg.RecvMessageInGame(userData.replayNetMsgList[1]);
    }

    private static void ReplaySceneLoadComplete()
    {
        // The game's receiver is told the scene is ready before the replay dialog starts playing.
        NetRecvMsgBase gameRecvMsg = NetManager.Instance().netRecvMsg.gameRecvMsg;
        if (gameRecvMsg != null)
        {
            gameRecvMsg.GameSceneLoadComplete();
        }
        ReplayDlg replayDlg = FindReplayDlg();
        if (replayDlg != null)
        {
            replayDlg.gameObject.SetActive(true);
            replayDlg.StartPlay();
        }
    }

    private static ReplayDlg FindReplayDlg()
    {
        // Looks under the same root as OtherPlayer and creates Replay from its prefab when
        // missing, so it returns null only when that root is absent.
        GameObject root = GameObject.Find(GetOtherPlayerRootPath(true));
        if (root == null)
        {
            return null;
        }
        Transform trans = root.transform.Find("Replay");
        if (trans == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/Replay") as GameObject);
            go.name = "Replay";
            go.transform.SetParent(root.transform, false);
            trans = go.transform;
        }
        return trans.GetComponent<ReplayDlg>();
    }

    /// <summary>
    /// 由游戏决定节奏的回放：fInterval 秒后播放下一条
    /// </summary>
    public static void RunReplayMsg(float fInterval)
    {
        GameObject root = GameObject.Find(GetOtherPlayerRootPath(true));
        if (root == null)
        {
            return;
        }
        // Unlike FindReplayDlg this does not create the dialog, and with no Replay object the call
        // does nothing.
        Transform trans = root.transform.Find("Replay");
        if (trans != null)
        {
            trans.GetComponent<ReplayDlg>().PlayReplayMsgByGame(fInterval);
        }
    }

    /// <summary>
    /// 退出回放
    /// </summary>
    public static void ReturnSceneFromReplay()
    {
        Time.timeScale = 1;
        NetManager.Instance().netRecvMsg.ResetAllRecv();
        if (ReplayDlg.bGoBackLogin)
        {
            ReplayDlg.bGoBackLogin = false;
            SceneManager.LoadScene("Login");
        }
        else
        {
            // enterRecordMode is set before the Hall loads, so the hall can open the records page
            // that StartLoadReplay's summary names.
            NetManager.Instance().enterRecordMode = true;
            SceneManager.LoadScene("Hall");
        }
    }

    #endregion

    #region 声音

    public static bool EnablePlayAudio()
    {
        // Both switches are read from user data on every call, so a change takes effect on the
        // next sound.
        return NetManager.Instance().userData.audioSwitcher;
    }

    public static bool EnablePlayBackgroundMusic()
    {
        return NetManager.Instance().userData.musicSwitcher;
    }

    #endregion

    #region 账号、渠道、分享

    /// <summary>
    /// 清除保存的账号（LoginTemp 登录成功时保存）
    /// </summary>
    public static void DeleteAccountInfo()
    {
        PlayerPrefs.DeleteKey("account");
        PlayerPrefs.DeleteKey("password");
        PlayerPrefs.DeleteKey("logintype");
        // Save writes the deletions to storage right away rather than at a normal application
        // exit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 渠道：安卓取包的渠道，iOS 是 appstore，其他是官方（guanfang）
    /// </summary>
    public static string GetChannel()
    {
        // The channel string decides IsGuanfang; only a platform that is neither Android nor iOS,
        // such as the editor, gets guanfang.
        if (Application.platform == RuntimePlatform.Android)
        {
            return AndroidTool.GetChannel();
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "appstore";
        }
        return "guanfang";
    }

    public static bool IsGuanfang()
    {
        return GetChannel() == "guanfang";
    }

    /// <summary>
    /// 分享内容
    /// </summary>
    public static ShareContent ShareConfig(string text, bool bLocalImage, string image, string title, string titleUrl, int shareType, string comment = null)
    {
        ShareContent content = new ShareContent();
        content.SetText(text);
        // bLocalImage decides whether the same image argument is a file path or a URL; comment is
        // only set when it is non-empty.
        if (bLocalImage)
        {
            content.SetImagePath(image);
        }
        else
        {
            content.SetImageUrl(image);
        }
        content.SetTitle(title);
        content.SetTitleUrl(titleUrl);
        if (!string.IsNullOrEmpty(comment))
        {
            content.SetComment(comment);
        }
        content.SetShareType(shareType);
        return content;
    }

    /// <summary>
    /// 打开QQ
    /// </summary>
    public static void GoQQ()
    {
        Application.OpenURL("mqq://");
    }

    public static void CopyToClipboard(string text)
    {
        // systemCopyBuffer is the system clipboard in Unity, both for writing here and for reading
        // below.
        GUIUtility.systemCopyBuffer = text;
    }

    public static string GetStringFromClipboard()
    {
        return GUIUtility.systemCopyBuffer;
    }

    #endregion

    #region 工具

    /// <summary>
    /// "RRGGBB" 或 "RRGGBBAA"（可带 #）转为颜色
    /// </summary>
    public static Color HexToColor(string hex)
    {
        if (string.IsNullOrEmpty(hex))
        {
            return Color.white;
        }
        // The leading # is stripped and each pair of hex digits becomes one byte. "#ff8000" gives
        // 1, about 0.5, 0 and alpha 1. Fewer than six digits makes Substring throw, and a non-hex
        // digit makes Convert.ToByte throw.
        hex = hex.TrimStart('#');
        byte r = Convert.ToByte(hex.Substring(0, 2), 16);
        byte g = Convert.ToByte(hex.Substring(2, 2), 16);
        byte b = Convert.ToByte(hex.Substring(4, 2), 16);
        byte a = hex.Length >= 8 ? Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Java 的毫秒时间戳转为时间；bLocalTime 为真时转为本地时间，否则为 UTC
    /// </summary>
    public static DateTime ConvertJavaLongtimeToDatetime(long javaTime, bool bLocalTime = true)
    {
        // The Java value counts milliseconds from the Unix epoch in UTC; 0 gives the epoch itself,
        // or its local time when bLocalTime is true.
        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(javaTime);
        return bLocalTime ? time.ToLocalTime() : time;
    }

    /// <summary>
    /// 版本号字符串转数字："1.3.0" → 10300
    /// </summary>
    public static int GetVersionNumWithString(string version)
    {
        int num = 0;
        if (string.IsNullOrEmpty(version))
        {
            return num;
        }
        string[] parts = version.Split('.');
        for (int i = 0; i < 3; i++)
        {
            int n = 0;
            if (i < parts.Length)
            {
                int.TryParse(parts[i], out n);
            }
            num = num * 100 + n;
        }
        return num;
    }

    /// <summary>
    /// 文字以 text 的字号显示时的宽度（全角字符一个字号宽，半角字符半个字号宽）
    /// </summary>
    public static int CalculateLengthOfText(string message, Text text)
    {
        if (string.IsNullOrEmpty(message))
        {
            return 0;
        }
        // With no Text or a zero font size, 14 is assumed.
        int fontSize = text != null && text.fontSize > 0 ? text.fontSize : 14;
        float length = 0;
        bool inTag = false;
        // At font size 20, "<b>A中</b>" skips both tags, counts A as 10 and 中 as 20, and returns
        // 30; any '<' starts a skipped span up to the next '>'.
        foreach (char c in message)
        {
            // 富文本标签不占宽度
            if (c == '<') { inTag = true; continue; }
            if (inTag) { if (c == '>') inTag = false; continue; }
            length += c > 127 ? fontSize : fontSize * 0.5f;
        }
        return Mathf.CeilToInt(length);
    }

    /// <summary>
    /// 超出 text 宽度的文字截断并加“...”
    /// </summary>
    public static string TruncateTextHorizontal(Text text, string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return content;
        }
        // A zero or negative width leaves the text unchanged.
        float width = text.GetComponent<RectTransform>().rect.width;
        if (width <= 0 || CalculateLengthOfText(content, text) <= width)
        {
            return content;
        }
        // Prefixes are tried from the longest down, and the first that fits with "..." wins. For
        // width 50, font size 20 and "abcdefgh" (80 wide) the result is "ab..." (20 + 30). When
        // not even one character fits, "..." alone is returned.
        for (int len = content.Length - 1; len > 0; len--)
        {
            string s = content.Substring(0, len) + "...";
            if (CalculateLengthOfText(s, text) <= width)
            {
                return s;
            }
        }
        return "...";
    }

    public static Texture2D Base64StringToTexture2D(string base64)
    {
        byte[] bytes = Convert.FromBase64String(base64);
        // The 2 by 2 size is only a starting size that LoadImage replaces with the decoded image's
        // size; invalid base64 makes FromBase64String throw.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        return texture;
    }

    #endregion
}
