/*
 * Sets up each scene's root canvas and holds scene-wide handlers. Awake keeps the screen on and
 * runs iPhone X layout fixes chosen by scene name. It then sets orientation and CanvasScaler
 * matching, clears the game id on the Login scene, and loads the push, music and audio switches
 * from PlayerPrefs into the shared user data. The unlock dialog's callbacks send a buy request,
 * and BuyGameSuccess handles the reply by clearing cached game lists and updating balances.
 * OnDisable and OnDestroy release assets and DOTween state, and OnApplicationQuit resets the
 * network clients.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;
using System;
using DG.Tweening;

public class CanvasController : MonoBehaviour
{
    private void Awake()
    {
        // Stops the device from dimming or sleeping while this canvas is loaded.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // iPhone X fixes run before orientation is set, so they act on the layout as loaded.
        if (CommonFunc.IsiPhoneX())
        {
            FitiPhoneX();
        }
        //适配屏幕方向
        FitScreenOrientation();

        // Only the Login scene resets gameid to 0; other scenes keep the current value.
        if (SceneManager.GetActiveScene().name == "Login")
        {
            NetManager.Instance().userData.gameid = 0;
        }

        InitAudioSetting();

    }

    private void FitiPhoneX()
    {
        Scene scene = SceneManager.GetActiveScene();
        switch (scene.name)
        {
            case "Login":
                //登录界面适配
                LoginFitScreen.FitiPhoneX(transform);
                break;
            case "Hall":
                HallFitScreen.FitiPhoneX(transform);
                break;
            case "Shop":
                // Only the Shop scene is fixed inline: its Top bar gets a height delta of 148 and
                // a width delta of 0.
                transform.Find("Shop/Top").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
                break;
            case "Carcassonne":
                CCS_FitScreen.FitiPhoneX(transform);
                break;
            case "Manila":
                MNL_FItScreen.FitiPhoneX(transform);
                break;
            case "Duel":
                Duel_FitScreen.FitiPhoneX(transform);
                break;
            case "Art":
                Art_FitScene.FitiPhoneX(transform);
                break;
            case "Citadels":
                Cita_FitScene.FitiPhoneX(transform);
                break;
            case "SpiceRoad":
                Spice_FitScene.FitiPhoneX(transform);
                break;
            case "Wonder":
                Wonder_FitScene.FitiPhoneX(transform);
                break;
            // MrJack and any unlisted scene get no iPhone X change.
            case "MrJack":
                break;
            default:
                break;
        }
    }

    //适配屏幕方向
    private void FitScreenOrientation()
    {
        Scene scene = SceneManager.GetActiveScene();
        switch (scene.name)
        {
            case "Carcassonne":
                SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
                break;
            case "SpiceRoad":
            case "Wonder":
            case "Citadels":
                SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
                // matchWidthOrHeight 0 scales by width and 1 by height; long landscape screens
                // scale by width.
                if (CommonFunc.IsLongLandScape())
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }
                else
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                break;
            case "MrJack":
            case "Uno":
                SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
                if (CommonFunc.IsLongLandScape())
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }
                else
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                break;
            // Bricks and CatanIsland leave orientation and the CanvasScaler as they are.
            case "Bricks":
                break;
            case "CatanIsland":
                break;

            default:
                // All other scenes go portrait; long portrait screens scale by height, others by
                // width.
                SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
                if (CommonFunc.IsLongPortrait())
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                else
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }
                break;
        }

    }

    private void InitAudioSetting()
    {
        // Each switch is stored as an int, where any value above 0 means on; a missing key means
        // on.
        if (PlayerPrefs.HasKey("push"))
        {
            NetManager.Instance().userData.pushSetting = PlayerPrefs.GetInt("push") > 0;
        }
        else
        {
            NetManager.Instance().userData.pushSetting = true;
        }

        if (PlayerPrefs.HasKey("music"))
        {
            NetManager.Instance().userData.musicSwitcher = PlayerPrefs.GetInt("music") > 0;
        }
        else
        {
            NetManager.Instance().userData.musicSwitcher = true;
        }

        if (PlayerPrefs.HasKey("audio"))
        {
            NetManager.Instance().userData.audioSwitcher = PlayerPrefs.GetInt("audio") > 0;
        }
        else
        {
            NetManager.Instance().userData.audioSwitcher = true;
        }
    }

    internal void GameCancel()
    {
        CommonFunc.CloseLoadingDlg();
        // If the scene has no StartGameFailDlg, only the loading dialog is closed.
        if (transform.Find("StartGameFailDlg") != null)
        {
            transform.Find("StartGameFailDlg").gameObject.SetActive(true);
        }
    }

    public static void DestoryObjImmediate(GameObject obj)
    {
        GameObject.DestroyImmediate(obj);
    }

    private void OnApplicationQuit()
    {
        NetManager.Instance().ResetAllClient();
    }

    /// <summary>
    /// Runs on every disable, not just at scene change, so unused assets are unloaded and a full
    /// collection runs each time.
    /// </summary>
    private void OnDisable()
    {
        //回收渲染资源
        Resources.UnloadUnusedAssets();
        //回收内存资源
        GC.Collect();
        // Kills every running tween without completing it, so OnComplete callbacks of tweens in
        // flight do not run.
        DOTween.KillAll();
    }

    private void OnDestroy()
    {
        // Resets DOTween fully when the canvas is destroyed.
        DOTween.Clear();
    }

    //创建解锁游戏弹窗
    public void CreatUnlockGameDlg(GameUnlockCostData unlockData)
    {
        // The first callback (logged as a gold unlock) sends payment type 1, the second (logged as
        // a diamond unlock) sends type 2.
        UIRootManager.CreatUnlockGameDlg(unlockData, () =>
        {
            Debug.Log("金币解锁");
            WebSendMessage.Instance().SendBuyGameService(unlockData.gameid, 1);
        }, () =>
        {
            Debug.Log("钻石解锁");

            WebSendMessage.Instance().SendBuyGameService(unlockData.gameid, 2);
        });
    }

    //解锁商店游戏成功
    public void BuyGameSuccess(JsonData jsData)
    {
        // 游戏解锁，需要清除所有缓存，请求新的游戏图鉴数据
        NetManager.Instance().userData.encyclopediaJsonData = null;
        // Clearing the cached encyclopedia and fight lists makes the next view fetch them again.
        NetManager.Instance().userData.encyclopediaList.Clear();
        NetManager.Instance().userData.fightList.Clear();

        // The JsonData is serialized and parsed again to map it onto BuyGameResultData; its stone
        // field becomes the user's diamond count.
        BuyGameResultData data = JsonMapper.ToObject<BuyGameResultData>(jsData.ToJson());
        string strDesc = data.gamename + "已解锁，快去体验吧";
        CommonFunc.ShowMessage(strDesc);
        NetManager.Instance().userData.gold = data.gold;
        NetManager.Instance().userData.diamond = data.stone;
       
        // Only the Login scene gets its dialog removed and the PK page refreshed; other scenes
        // only get the balance update and room check.
        if (SceneManager.GetActiveScene().name == "Login")
        {
            GameObject destoryGo = GameObject.Find("Canvas/UIRoot/PopWindow/NewDirDlg");
            if (destoryGo)
            {
                Destroy(destoryGo);
            }
            // The main panel's game page shows the new balance and asks again for its list.
            Transform pk = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
            // The refresh happens only while the PK page is active.
            if (pk.gameObject.activeSelf)
            {
                pk.GetComponent<PKGameDlg>().RefreshPlayerInfo();
                pk.GetComponent<PKGameDlg>().SendFreshGameList();
            }
        }
        // Sent after every successful unlock, whatever the scene.
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }
}
