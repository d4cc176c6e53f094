/*
 * Runs a first-run dialog with a level page and a beginner page, offering guide games, AI games,
 * unlocking a first game, or skipping. CreatDlg instantiates the prefab under a parent and stores
 * a callback that only OnClick_Skip invokes. The old-player and unlock buttons hide this dialog
 * and open a shared dialog found under the canvas. They also register a return callback that shows
 * this dialog again.
 */
using UnityEngine;
using UnityEngine.UI;
public class NewDirDlg : MonoBehaviour
{
    private System.Action callback;
    internal static void CreatDlg(Transform transParent, GameObject prefab, System.Action callback)
    {
        GameObject obj = GameObject.Instantiate(prefab);
        obj.name = "NewDirDlg";
        // Passing false keeps the prefab's local layout relative to the parent rather than its
        // world position.
        obj.transform.SetParent(transParent, false);
        obj.GetComponent<NewDirDlg>().callback = callback;
    }

    /// <summary>
    /// On iPhone X both page headers get a height of 158.
    /// </summary>
    private void Start()
    {
        if (CommonFunc.IsiPhoneX())
        {
            var goHead1 = transform.Find("ImageLevel/ImageHeader");
            var goHead2 = transform.Find("ImageBeginer/ImageHeader");

            goHead1.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 158);
            goHead2.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 158);
        }
    }

    public void OnClick_NewPlayer()
    {
        transform.Find("ImageLevel").gameObject.SetActive(false);
        transform.Find("ImageBeginer").gameObject.SetActive(true);
    }

    public void OnClick_NewPlayerReturn()
    {
        transform.Find("ImageLevel").gameObject.SetActive(true);
        transform.Find("ImageBeginer").gameObject.SetActive(false);
    }

    public void OnClick_OldPlayer()
    {
        // Stops here if the login check fails.
        if (!UIRootManager.CheckLogin(gameObject)) return;

        GameObject root = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (root != null)
        {
            Transform child = root.transform.Find("AllGame");
            if (child != null)
            {
                this.gameObject.SetActive(false);

                AllGameDlg dlg = child.GetComponent<AllGameDlg>();
                // Users with all games locked see the game list in unlock mode.
                if (NetManager.Instance().userData.alllocked)
                {
                    dlg.Mod = AllGameDlg.Mode.UNLOCK;
                }
                else
                {
                    dlg.Mod = AllGameDlg.Mode.NORMAL;
                }

                child.gameObject.SetActive(true);

                dlg.onClickReturnCallback = () =>
                {
                    this.gameObject.SetActive(true);
                };
            }
        }
    }


    public void OnClick_Skip()
    {
        NetManager.Instance().userData.showdialogs = false;
        PlayerPrefs.SetInt("showdialogs", 0);
        // Destroy takes effect at the end of the frame, so the server notice and the callback
        // below still run.
        Destroy(gameObject);
        WebSendMessage.Instance().SendNoMoreTips();
        callback?.Invoke(); 
    }


    /// <summary>
    /// Maps the button index to a launch game ID: 0 to 3, 1 to 4, and 2 to 1.
    /// </summary>
    public void OnClick_Guide(int index)
    {
        int nEnterPath = 0;
        switch (index)
        {
            case 0:
                nEnterPath = 3;
                break;
            case 1:
                nEnterPath = 4;
                break;
            case 2:
                nEnterPath = 1;
                break;
        }

        NetManager.Instance().userData.DescribeData.gameLaunchId = nEnterPath;

        if (CommonFunc.GetGuideCache() == null)
        {
            UIRootManager.Instance.CreatGuideCache(1);
        }
        // Turns the numeric ID into its GameType name and deletes the PlayerPrefs key with that
        // name.
        PlayerPrefs.DeleteKey(System.Enum.Parse(typeof(GameType), nEnterPath.ToString()).ToString());
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    public void OnClick_AI(int index)
    {
        if (CommonFunc.GetGuideCache() == null)
        {
            UIRootManager.Instance.CreatGuideCache(1);
        }
        // Sets the current game ID before starting the matching AI game, using the same index
        // mapping as the guide buttons.
        switch (index)
        {
            case 0:
                NetManager.Instance().userData.gameid = 3;
                HallDlg.InitStonesAIGame();
                break;
            case 1:
                NetManager.Instance().userData.gameid = 4;
                HallDlg.InitBricksAIGame();
                break;
            case 2:
                NetManager.Instance().userData.gameid = 1;
                HallDlg.InitCarcassonneAIGame();
                break;
        }
    }

    /// <summary>
    /// Asks for confirmation. Only on confirm does it record the launch ID and request buying the
    /// game with the argument 1.
    /// </summary>
    public void OnClickConfirm(int index)
    {
        int gameid = 0;
        switch (index)
        {
            case 0:
                gameid = 3;
                break;
            case 1:
                gameid = 4;
                break;
            case 2:
                gameid = 1;
                break;
        }

        UIRootManager.Instance.CreatConfirmDlg(string.Format("确认要解锁[{0}]作为第一款桌游吗？",
            CommonFunc.GetGameChineseName(gameid)),
                    () =>
                    {
                        NetManager.Instance().userData.DescribeData.gameLaunchId = gameid;
                        WebSendMessage.Instance().SendBuyGameService(gameid, 1);
                    });
    }

    /// <summary>
    /// Works like OnClick_OldPlayer but opens the Support dialog instead.
    /// </summary>
    public void OnClick_Unlock()
    {
        if (!UIRootManager.CheckLogin(gameObject)) return;

        GameObject root = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (root != null)
        {
            Transform child = root.transform.Find("Support");
            if (child != null)
            {
                child.gameObject.SetActive(true);
                this.gameObject.SetActive(false);

                SupportDlg dlg = child.GetComponent<SupportDlg>();
                dlg.OnClickReturnCallback = () =>
                {
                    this.gameObject.SetActive(true);
                };
            }
        }
    }
}
