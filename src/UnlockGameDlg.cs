/*
 * Purchase dialog for unlocking a game with either of two currencies, each shown as a discounted
 * or a full-price button. CreatUnlockDlg loads the prefab from Resources, fills prices from
 * GameUnlockCostData, stores the two callbacks as events, and parents the dialog to the UI root's
 * pop-up layer, or to Canvas when no UI root is found. Each purchase button invokes its callback
 * and destroys the dialog; Guide and VIP follow UnlockFirstGameDlg but also handle scenes without
 * the UI root.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UnlockGameDlg : MonoBehaviour
{
    public delegate void StoneAction();

    public delegate void GoldAction();

    public Action vipCallback;
    public Action guideCallback;
    /// <summary>
    /// Assigned with = inside CreatUnlockDlg, which the declaring class may do, replacing any
    /// earlier handlers.
    /// </summary>
    public event StoneAction StoneActions;
    public event GoldAction GoldActions;

    public Text textlebal;

    public Text stoneDiscountPrice;
    public Text stoneDiscount;
    public Text stoneButtonOriginPrice;
    public Text stoneOriginPrice;
    public Text goldDiscountPrice;
    public Text goldDiscount;
    public Text goldButtonOriginPrice;
    public Text goldOriginPrice;

    public GameObject stoneButton;
    public GameObject goldButton;

    public GameObject stoneOriginButton;
    public GameObject goldOriginButton;

    public GameObject guideButton;
    public GameObject vipButton;

    private int gameId;

    /// <summary>
    /// 点击顶石按钮
    /// </summary>
    public void OnClick_Stone()
    {
        // The callback runs before Destroy, and Unity destroys the object only after the current
        // frame's update, so the callback can still use it.
        if(StoneActions != null)StoneActions();
        Destroy(gameObject);
    }
    /// <summary>
    /// 点击法币按钮按钮
    /// </summary>
    public void OnClick_Gold()
    {
        if(GoldActions != null)GoldActions();
        Destroy(gameObject);
    }

    /// <summary>
    /// 点击取消按钮
    /// </summary>
    public void OnClick_Cancel()
    {
        Destroy(gameObject);
    }

    internal static void CreatUnlockDlg(GameUnlockCostData data, UnlockGameDlg.GoldAction goldActionCallback, UnlockGameDlg.StoneAction stoneActionCallback)
    {
		GameObject prefab = Resources.Load("Prefabs/UI/UnLockGameDlg") as GameObject;
        GameObject dlg = Instantiate(prefab);
        dlg.name = "UnlockGameDlg";

        UnlockGameDlg script = dlg.GetComponent<UnlockGameDlg>();

        if (!string.IsNullOrEmpty(data.discountcontent))
        {
            script.textlebal.text = data.discountcontent;
        }
        
        // A discount in [0,1) shows the discounted button; anything else, including 1 or a
        // negative value, shows only the full price. Example: goldprice 100 and golddiscount 0.8
        // give Floor(80) = 80 and the label 8.0折.
        if (data.golddiscount >= 0 && data.golddiscount < 1)
        {
            script.goldButton.SetActive(true);
            script.goldOriginButton.SetActive(false);

            script.goldDiscountPrice.text = Mathf.Floor((data.goldprice * (float)data.golddiscount)).ToString();
            script.goldButtonOriginPrice.text = data.goldprice.ToString();
            script.goldDiscount.text = string.Format("{0}折", (data.golddiscount * 10).ToString("0.0"));
        }
        else
        {
            script.goldButton.SetActive(false);
            script.goldOriginButton.SetActive(true);
            script.goldOriginPrice.text = data.goldprice.ToString();
        }

        // Same rule and formatting for the stone price.
        if (data.stonediscount >= 0 && data.stonediscount < 1)
        {
            script.stoneButton.SetActive(true);
            script.stoneOriginButton.SetActive(false);

            script.stoneDiscountPrice.text = Mathf.Floor((data.stoneprice * (float)data.stonediscount)).ToString();
            script.stoneButtonOriginPrice.text = data.stoneprice.ToString();
            script.stoneDiscount.text = string.Format("{0}折", (data.stonediscount * 10).ToString("0.0"));
        }
        else
        {
            script.stoneButton.SetActive(false);
            script.stoneOriginButton.SetActive(true);
            script.stoneOriginPrice.text = data.stoneprice.ToString();
        }

        script.StoneActions = stoneActionCallback;
        script.GoldActions = goldActionCallback;

        script.gameId = data.gameid;

        script.guideButton.gameObject.SetActive(CommonFunc.GetBHasGameTutorial(data.gameid));
        // Without a UI root the dialog attaches to the root Canvas, so it can also open in game
        // scenes.
        if (UIRootManager.Instance != null)
        {
            dlg.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
        }
        else
        {
            dlg.transform.SetParent(GameObject.Find("Canvas").transform, false);
        }
    }

    /// <summary>
    /// Creates a resume point only if no GuideCache exists. In the Login scene it records page 3
    /// when AllGame is active and page 4 otherwise; elsewhere it records page 5 with the current
    /// game id and the Hall dialog's regame data, using a prefab from Resources. The game's
    /// PlayerPrefs key is then deleted so CheckTutorial treats the tutorial as unseen.
    /// </summary>
    public void OnClick_Guide()
    {
        NetManager.Instance().userData.DescribeData.gameLaunchId = gameId;
        if (CommonFunc.GetGuideCache() == null)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Login")
            {
                if (UIRootManager.Instance.transReUseUI.Find("AllGame").gameObject.activeSelf)
                {
                    // 向导第三页开始
                    UIRootManager.Instance.CreatGuideCache(3);
                }
                else
                {
                    // 向导第四页开始
                    UIRootManager.Instance.CreatGuideCache(4);
                }
            }
            else
            {
                GameObject hall = GameObject.Find("Canvas");
                if (hall != null)
                {
                    // Throws if Canvas has no Hall child carrying a HallDlg.
                    LitJson.JsonData regameJd = hall.transform.Find("Hall").GetComponent<HallDlg>().regameServiceData;
                    GameObject prefab = Resources.Load("Prefabs/UI/GuideCache") as GameObject;
                    GuideCache.CreatDlg(prefab, 5, NetManager.Instance().userData.gameid, regameJd);
                }
            }
        }

        PlayerPrefs.DeleteKey(((GameType)gameId).ToString());
        // 检查玩家当前是否有正在房间中的游戏
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    public void OnClick_VIP()
    {
        // 判断是否登陆
        if (!UIRootManager.CheckLogin(this.gameObject))
        {
            return;
        }
        // 判断UI当前是否举起，否则创建客户端界面
        GameObject reUseUI = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (reUseUI != null)
        {
            // 获取客户端界面对象
            Transform supportTrans = reUseUI.transform.Find("Support");
            if (supportTrans != null)
            {
                supportTrans.gameObject.SetActive(true);
                gameObject.SetActive(false);
                var allGame = UIRootManager.Instance.transReUseUI.Find("AllGame");
                allGame.gameObject.SetActive(false);
                supportTrans.GetComponent<SupportDlg>().OnClickReturnCallback = () =>
                {
                    allGame.gameObject.SetActive(true);
                    gameObject.SetActive(true);
                };
                return;
            }
        }
        else
        {
            // 客户端窗体允许单例嵌套方式存在,实例化窗体为当前游戏界面树下
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas != null)
            {
                GameObject prefab = Resources.Load("Prefabs/UI/Support") as GameObject;
                GameObject dlg = Instantiate(prefab);
                dlg.name = "Support";
                dlg.transform.SetParent(canvas.transform, false);
                dlg.gameObject.SetActive(true);
                dlg.GetComponent<SupportDlg>().OnClickReturnCallback = () =>
                {
                    Destroy(dlg.gameObject);
                };
            }
        }
    }
}
