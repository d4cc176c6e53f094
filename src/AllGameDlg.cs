/*
 * Lists board games page by page in a looping scroll view and routes the back and support buttons.
 * Enabling it requests page 1 from scratch. The games are held in userData.fightList, which
 * ShowGameList reads to set the item count and the next page number. Mod is read in OnEnable, so
 * it must be set before the dialog is activated.
 */
using System;
using cn.sharesdk.unity3d;
using SG;
using UnityEngine;
using UnityEngine.UI;

public class AllGameDlg : MonoBehaviour
{
    public Action onClickReturnCallback = null;

    private int mod = 0;
    /// <summary>
    /// Next page to request, counting from 1. A clearing request resets it, and ShowGameList
    /// recomputes it from the list size.
    /// </summary>
    private int page = 1;

    /// <summary>Values of Mod (NewDirDlg sets them).</summary>
    public static class Mode { public const int NORMAL = 0; public const int UNLOCK = 1; }

    public int Mod
    {
        get { return mod; }
        set { mod = value; }
    }

    private const int countInPage = 24;

    [SerializeField] private Transform scrollView;

    private void OnEnable()
    {
        SendFreshGameList(true);

        var tips = transform.Find("ImageTip");
        // Mod 1 (Mode.UNLOCK) shows the unlock tip in place of the match button, and any other
        // value shows the match button.
        if (Mod == 1)
        {
            tips.Find("UnlockTip").gameObject.SetActive(true);
            tips.Find("ButtonMatch").gameObject.SetActive(false);
        }
        else
        {
            tips.Find("ButtonMatch").gameObject.SetActive(true);
            tips.Find("UnlockTip").gameObject.SetActive(false);
        }

        var shareSdk = GameObject.Find("GlobalListener").GetComponent<GlobalListener>().sharesdk;
        // The share button is switched on only when both the QQ and WeChat clients are valid, and
        // nothing here switches it off again.
        if (shareSdk.IsClientValid(PlatformType.QQ) && shareSdk.IsClientValid(PlatformType.WeChat))
        {
            var b = transform.Find("ButtonShare");
            if (b != null)
            {
                b.gameObject.SetActive(true);
            }
        }
    }

    public void SendFreshGameList(bool isClear, string panelName = "AllGame")
    {
        // A clearing request restarts at page 1 and empties fightList first, so nothing from
        // earlier pages remains.
        if (isClear)
        {
            page = 1;
            NetManager.Instance().userData.fightList.Clear();
        }
        var form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("page", page);
        form.AddField("limit", countInPage);
        form.AddField("gameType", 2);
        var userid = NetManager.Instance().userData.userid;
        if (userid != -1)
        {
            form.AddField("userId", userid);
        }
        WebSendMessage.Instance().SendBoardWebRequest(form, "encyclopaedia/GetBoardGamesInfo", panelName);
    }

    public void ShowGameList()
    {
        var fightList = NetManager.Instance().userData.fightList;
        if (fightList.Count == 0)
        {
            CommonFunc.ShowMessage("roomList 未检索到数据");
            return;
        }

        var loopSrc = transform.Find("Loop Vertical Scroll Rect");
        if (fightList.Count >= 0)
        {
            // The next page follows from the items held: 24 items gives page 2, and 30 items also
            // gives page 2, since 30/24 is 1.
            page = fightList.Count/countInPage + 1;
        }
        else
        {
            page = 1;
        }
        
        loopSrc.GetComponent<LoopVerticalScrollRect>().totalCount = fightList.Count;
        loopSrc.GetComponent<InitOnStart>().Refresh();
    }

    public void OnDragUpEnd()
    {
        // Dragging past the bottom asks for the next page and keeps the current list.
        SendFreshGameList(false);
    }

    public void OnDragDownEnd()
    {
        // Dragging past the top reloads from page 1.
        SendFreshGameList(true);
    }

    public void OnClick_Return()
    {
        // A registered return callback is one-shot: it runs, is cleared, and the dialog hides
        // without touching the main panels.
        if (onClickReturnCallback != null)
        {
            onClickReturnCallback();
            onClickReturnCallback = null;
            gameObject.SetActive(false);
            return;
        }
        var canvas = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel");
        if (canvas != null)
        {
            var pk = canvas.transform.Find("PK");
            if (pk != null)
            {
                pk.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
        // Without the PK panel the dialog stays visible. The bottom panel is restored either way,
        // except on iPhone.
        var ts = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
        if (ts != null)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                ts.gameObject.SetActive(true);
            }
        }
    }

    public void OnClick_Support()
    {
        if (!UIRootManager.CheckLogin(gameObject))
        {
            return;
        }
        var canvas = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (canvas != null)
        {
            var support = canvas.transform.Find("Support");
            if (support != null)
            {
                support.gameObject.SetActive(true);
                gameObject.SetActive(false);
                // Support's return callback shows this dialog again, since it is hidden while
                // support is open.
                support.GetComponent<SupportDlg>().OnClickReturnCallback = () => { gameObject.SetActive(true); };
            }
        }
    }
}
