/*
 * Confirmation dialog for choosing the user's first game to unlock. CreatUnlockDlg instantiates
 * it, fills the question with the game's Chinese name, stores the id and icon, shows the guide
 * button only for games with a tutorial, and parents it to the UI root's pop-up layer. Confirm
 * sends the purchase and turns off the newcomer flag, Guide records a resume point and resets the
 * tutorial flag, and VIP swaps to the Support page with a callback that restores this dialog.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class UnlockFirstGameDlg : MonoBehaviour
{
    public Action vipCallback;
    public Action guideCallback;

    public Text content;
    public GameObject guideButton;
    public GameObject vipButton;

    private int gameId;
    private string gameIcon;

    /// <summary>
    /// 点击取消按钮
    /// </summary>
    public void OnClick_Cancel()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Clears showdialogs in memory and in PlayerPrefs, which makes UIRootManager.Start skip the
    /// newcomer branch next time; alllocked is cleared right after the request is sent.
    /// </summary>
    public void OnClick_Confirm()
    {
        NetManager.Instance().userData.showdialogs = false;
        PlayerPrefs.SetInt("showdialogs", 0);
        WebSendMessage.Instance().SendBuyGameService(gameId, 1);
        NetManager.Instance().userData.alllocked = false;
    }

    internal static void CreatUnlockDlg(GameObject prefab, int gameId, string gameIcon)
    {
        GameObject dlg = Instantiate(prefab);
        dlg.name = "UnlockFirstGameDlg";

        UnlockFirstGameDlg script = dlg.GetComponent<UnlockFirstGameDlg>();

        script.content.text = string.Format("确定选择【{0}】作为你开启线上桌游生涯的第一款桌游吗？",
                                            CommonFunc.GetGameChineseName(gameId));

        script.gameId = gameId;
        script.gameIcon = gameIcon;

        script.guideButton.gameObject.SetActive(CommonFunc.GetBHasGameTutorial(gameId));

        dlg.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
    }

    
    /// <summary>
    /// Creates a GuideCache only when none exists: page 2 if NewDirDlg is open, page 3 otherwise,
    /// for UIRootManager.Start to read. Deleting the game's PlayerPrefs key makes CheckTutorial
    /// treat the tutorial as unseen.
    /// </summary>
    public void OnClick_Guide()
    {
        NetManager.Instance().userData.DescribeData.gameLaunchId = gameId;
        if (CommonFunc.GetGuideCache() == null)
        {
            if (UIRootManager.Instance.transPopWindow.Find("NewDirDlg"))
            {
                UIRootManager.Instance.CreatGuideCache(2);
            }
            else
            {
                UIRootManager.Instance.CreatGuideCache(3);
            }
        }

        PlayerPrefs.DeleteKey(((GameType)gameId).ToString());
        // 检查玩家当前是否有正在房间中的游戏
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    /// <summary>
    /// Returns after CheckLogin has shown the login dialog. Otherwise hides this dialog and AllGame
    /// while Support is shown, and Support's return callback activates both again.
    /// </summary>
    public void OnClick_VIP()
    {
        // 判断是否登陆
        if (!UIRootManager.CheckLogin(this.gameObject))
        {
            return;
        }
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
            }
        }
    }
}
