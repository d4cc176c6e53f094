/*
 * Builds and runs a confirm box from a prefab: the static creators instantiate it, set the message
 * and, in one overload, the button captions, store the confirm and cancel callbacks, and parent it
 * under the pop-up root, a given transform or the Canvas. Each button handler runs its stored
 * callback, if any, and then destroys the dialog, so one instance answers once. The push creators
 * return early on empty data or the Splash and Switch scenes, replace an earlier child named
 * ConfirmDlg, and pass a callback that opens a web view or starts a replay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ConfirmDlg : MonoBehaviour
{
    [SerializeField]
    Text textlebal;
    [SerializeField]
    Text oklebal;
    [SerializeField]
    Text cancellebal;

    /// <summary>
    /// Callbacks take no arguments; the caller captures whatever it needs in a closure.
    /// </summary>
    public delegate void ConfirmAction();
    public event ConfirmAction confirmAction;
    public event ConfirmAction cancelAction;

    /// <summary>
    /// The callback runs before Destroy, and Destroy only removes the object after the current
    /// frame, so the callback can still read this dialog.
    /// </summary>
    public void OnClick_Confirm()
    {
        if (confirmAction != null)
        {
            confirmAction();
        }

        Destroy(this.gameObject);
    }

    public void OnClick_Cancel()
    {
        if (cancelAction != null)
        {
            cancelAction();
        }

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Closing skips both callbacks.
    /// </summary>
    public void OnClick_Close()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 显示确认对话框
    /// </summary>
    internal static void CreatConfirmDlg(GameObject prefab, string label, ConfirmAction callback, ConfirmAction cancel = null)
    {
        GameObject obj = Object.Instantiate(prefab);
        obj.name = "ConfirmDlg";

        ConfirmDlg confirmDlg = obj.GetComponent<ConfirmDlg>();
        confirmDlg.textlebal.text = label;
        // Assigning the events here replaces any earlier handlers rather than adding to them; a
        // null cancel leaves the cancel button only closing the dialog.
        confirmDlg.confirmAction = callback;
        confirmDlg.cancelAction = cancel;

        obj.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
    }

    /// <summary>
    /// 显示确认对话框2
    /// </summary>
    internal static void CreatSplitConfirmDlg(GameObject prefab, string label, Transform parent, ConfirmAction callback, ConfirmAction cancel = null)
    {
        GameObject obj = Object.Instantiate(prefab);
        obj.name = "ConfirmDlg";

        ConfirmDlg confirmDlg = obj.GetComponent<ConfirmDlg>();
        confirmDlg.textlebal.text = label;
        confirmDlg.confirmAction = callback;
        confirmDlg.cancelAction = cancel;

        obj.transform.SetParent(parent, false);
    }

    /// <summary>
    /// 显示修改
    /// </summary>
    internal static void CreatSplitConfirmDlg(GameObject prefab, string label, Transform parent, string oktext, ConfirmAction callback, string canceltext, ConfirmAction cancel)
    {
        GameObject obj = Object.Instantiate(prefab);
        obj.name = "ConfirmDlg";

        ConfirmDlg confirmDlg = obj.GetComponent<ConfirmDlg>();
        confirmDlg.textlebal.text = label;
        // Unlike the other creators, this overload also sets both button captions.
        confirmDlg.oklebal.text = oktext;
        confirmDlg.confirmAction = callback;

        confirmDlg.cancellebal.text = canceltext;
        confirmDlg.cancelAction = cancel;

        obj.transform.SetParent(parent, false);
    }


    /// <summary>
    /// 创建推送的确认提示框
    /// </summary>
    public static void CreatePushConfirmDlg(PushData data)
    {
        if (string.IsNullOrEmpty(data.url))
        {
            return;
        }

        // No push dialog is shown while the Splash or Switch scene is active.
        string scenename = SceneManager.GetActiveScene().name;
        if (scenename == "Splash" || scenename == "Switch")
        {
            return;
        }

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            GameObject prefab = Resources.Load("Prefabs/UI/ConfirmDlg") as GameObject;
            if (prefab == null)
            {
                return;
            }

            // The private overload below is chosen by its four-argument signature; no cancel
            // action is given, so cancelling just closes.
            ConfirmDlg.CreatePushConfirmDlg(prefab, data.urldesc, canvas.transform, () =>
            {
                GameObject obj = Resources.Load("Prefabs/UI/WebViewDlg_New") as GameObject;
                if (obj == null)
                {
                    return;
                }

                // The |= keeps the landscape flag set once it has been true, even after the screen
                // turns back.
                WebViewDlg_New.isForceLandscape |= Screen.orientation == ScreenOrientation.LandscapeLeft;
                if (WebViewDlg_New.isForceLandscape)
                {
                    // In landscape the canvas scaler reference becomes 1334 by 750 before the web
                    // view is created.
                    canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1334, 750);                    
                }

                WebViewDlg_New.CreatPushWebView(data.url, data.title, obj, canvas.transform);
            });
        }
    }

    static void CreatePushConfirmDlg(GameObject prefab, string urldesc, Transform transParent, ConfirmAction callback)
    {
        // Removing a previous dialog with the same name keeps a newer push from stacking on an
        // older one under this parent.
        Transform tmp = transParent.Find("ConfirmDlg");
        if (tmp != null)
        {
            Destroy(tmp.gameObject);
        }

        GameObject obj = Instantiate(prefab);
        obj.name = "ConfirmDlg";

        // An empty description falls back to a fixed prompt, so the box never shows a blank
        // message.
        if (string.IsNullOrEmpty(urldesc))
        {
            urldesc = "收到一条推送链接，确认打开？";
        }

        ConfirmDlg confirmDlg = obj.GetComponent<ConfirmDlg>();
        confirmDlg.textlebal.text = urldesc;
        confirmDlg.confirmAction = callback;
        
        obj.transform.SetParent(transParent, false);
    }

    /// <summary>
    /// 创建推送的战报确认提示框
    /// </summary>
    /// <param name="data"></param>
    public static void CreatePushReportConfirmDlg(PushData data)
    {
        if (string.IsNullOrEmpty(data.reportTxt))
        {
            return;
        }

        string scenename = SceneManager.GetActiveScene().name;
        if (scenename == "Splash" || scenename == "Switch")
        {
            return;
        }

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            GameObject prefab = Resources.Load("Prefabs/UI/ConfirmDlg") as GameObject;
            if (prefab == null)
            {
                return;
            }

            CreatePushReportConfirmDlg(prefab, data.content, canvas.transform, () =>
            {
                // int.Parse throws if gameid is not an integer; a game type that does not match
                // the current one shows an error and starts nothing.
                if (!CommonFunc.CompareGameType(int.Parse(data.gameid)))
                {
                    CommonFunc.ShowMessage("数据异常，请稍后再试", 0f, null);
                    return;
                }

                if (!string.IsNullOrEmpty(data.reportTxt))
                {
                    // The report text is decrypted before it is handed to the replay loader with
                    // the parsed game id.
                    string decryTxt = DESEncrypt.Decrypt(data.reportTxt);                    
                    CommonFunc.StartLoadReplay(decryTxt, int.Parse(data.gameid), true);                    
                }
                else
                {
                    CommonFunc.ShowMessage("数据解析失败，请稍后再试", 0f, null);
                }
            });
        }
    }

    /// <summary>
    /// 创建推送战报内容框
    /// </summary>
    static void CreatePushReportConfirmDlg(GameObject prefab, string content, Transform transParent, ConfirmAction callback)
    {
        // Same replacement rule as the link dialog: an existing ConfirmDlg under the parent is
        // destroyed first.
        Transform tmp = transParent.Find("ConfirmDlg");
        if (tmp != null)
        {
            Destroy(tmp.gameObject);
        }

        GameObject obj = Instantiate(prefab);
        obj.name = "ConfirmDlg";

        // An empty content string falls back to a fixed prompt.
        if (string.IsNullOrEmpty(content))
        {
            content = "收到一条战报，点击确定查看";
        }

        ConfirmDlg confirmDlg = obj.GetComponent<ConfirmDlg>();
        confirmDlg.textlebal.text = content;
        confirmDlg.confirmAction = callback;

        obj.transform.SetParent(transParent, false);
    }
}
