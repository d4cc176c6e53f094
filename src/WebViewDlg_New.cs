/*
 * Hosts an in-app web page. A static creator instantiates the panel prefab and sets its URL, title
 * and caller. The Start coroutine then builds a separate WebViewObject, wires its callbacks to
 * this panel's delegates, sets margins below the navigation bar and loads either a remote URL or a
 * local page copied out of StreamingAssets. Update spins the loading image until loading ends or
 * 30 seconds pass, and ReturnBtnClick restores the caller and portrait layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// webview的界面
/// </summary>
public class WebViewDlg_New : MonoBehaviour
{
    public delegate void BackCallback();
    public delegate void WebViewLoadCallback(WebViewObject webViewObject);
    public delegate void WebViewMessageCallback(string message);

    /// <summary>
    /// A frame count rather than a speed: the loading image turns 30 degrees once every fifth
    /// Update.
    /// </summary>
    int rotateSpeed = 5;
    /// <summary>
    /// A non-empty scene name makes the return button load that scene instead of tearing the panel
    /// down.
    /// </summary>
    public string backScene_A = "";

    public string Url;
    public WebViewObject webViewObject;
    public GameObject mygameObject;
    public Text textTitle;
    public Sprite alpha0Sprite;
    public Transform transCall;
    public Transform navBar;
    public bool hideTopBar = false;

    //加载动画
    public Image loadingImage;
    private RectTransform rectTran;
    //记录已经加载的时间长度，如果超过30s则认为加载超时
    private float loadingWaitTime = 0;
    /// <summary>
    /// Counts Update frames for the loading spin.
    /// </summary>
    private int i = 0;

    //是否是强制横屏的类型，(boolean)强制横屏类型使用非刘海屏的偏移量
    public static bool isForceLandscape = false;
    //匹配模式的值
    public static float defaultMatchWidthOrHeight = 0;

    public WebViewLoadCallback webViewLoadCallback = null;
    public WebViewMessageCallback webViewMessageCallback = null;
    public BackCallback backCallback = null;

    /// <summary>
    /// A set backCallback or backScene_A returns early, leaving the web view, caller panel and
    /// orientation untouched, so the callback or scene load must deal with them.
    /// </summary>
    public void ReturnBtnClick()
    {
        if(backCallback != null)
        {
            backCallback();
            return;
        }

        if (backScene_A != "")
        {
            SceneManager.LoadScene(backScene_A);
            return;
        }

        if (transCall)
        {
            //重新显示调用者面板
            transCall.gameObject.SetActive(true);
        }

        if (webViewObject != null)
        {
            webViewObject.ClearCookies();
            DestroyImmediate(webViewObject.gameObject);
        }

        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        if (transform.root.GetComponent<CanvasScaler>())
        {
            // Puts the portrait reference resolution back once orientation returns to portrait.
            transform.root.GetComponent<CanvasScaler>().referenceResolution = new Vector2(750, 1334);
        }

        isForceLandscape = false;

        Destroy(this.gameObject);
        // mygameObject is the separate host created in Start, so it is destroyed together with the
        // panel.
        Destroy(mygameObject);
    }

	private IEnumerator Start()
	{
        //一个单独的刷新游戏的gameobject
        mygameObject = new GameObject("WebViewObject");
        webViewObject = (WebViewObject)mygameObject.AddComponent<WebViewObject>();

        rectTran = loadingImage.GetComponent<RectTransform>();
        ShowLoadingDlg();
        // The first lambda forwards page messages to webViewMessageCallback. The error lambda
        // hides the loader and shows the error. The load lambda hides the loader, hands the view
        // to webViewLoadCallback and asks the page to send its user agent back through Unity.call.
        webViewObject.Init(
            (msg) => {
                if(webViewMessageCallback != null)
                {
                    webViewMessageCallback(msg);
                }
            },
            false,
            "",
            err =>
            {
                
                CloseLoadingDlg();
                CommonFunc.ShowMessage("加载出错：" + err);
            },
            null,
            (msg) =>{
                CloseLoadingDlg();

                if (webViewLoadCallback != null)
                {
                    webViewLoadCallback(webViewObject);
                }

                //Android平台获取UA
                webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");

            }

            , true,
            (JSON) => {
            }

        );

        int navMargin = 0;
        if (!hideTopBar)
        {
            // The bar height is read before FitiPhoneX or FitNavBar resizes the bar, so the margin
            // uses the prefab's height.
            navMargin = Mathf.FloorToInt(navBar.GetComponent<RectTransform>().sizeDelta.y);
        }

        if (CommonFunc.IsiPhoneX() && !isForceLandscape)
        {
            // Scales the bar height from the 750-wide design to screen pixels with integer
            // division. For example, 98 on a 1125-pixel screen gives 147, and the iPhone X
            // portrait case adds 60 when a bar is shown.
            webViewObject.SetMargins(0, navMargin * Screen.width / 750+(navMargin > 0?60:0), 0, 0);

            FitiPhoneX();
        }
        else
        {
            webViewObject.SetMargins(0, navMargin * Screen.width / 750, 0, 0);
            FitNavBar();
        }


        webViewObject.SetVisibility(true);

        // Any URL starting with "http", including https, loads directly, with spaces encoded as
        // %20.
        if (Url.StartsWith("http"))
        {
            webViewObject.LoadURL(Url.Replace(" ", "%20"));
        }
        else
        {
            //本地页面，先从StreamingAssets拷贝到可写目录再加载
            string[] exts = new string[] { ".jpg", ".js", ".html" };
            foreach (var ext in exts)
            {
                // For "page.html" the loop copies page.jpg, page.js and then page.html, so the
                // assets sit beside the page; the html comes last and ends the loop once loaded.
                string url = Url.Replace(".html", ext);
                string src = Path.Combine(Application.streamingAssetsPath, url);
                string dst = Path.Combine(Application.persistentDataPath, url);
                byte[] result = null;
                // StreamingAssets paths with a scheme, such as inside an Android package, can only
                // be read through WWW, which is why Start yields here; plain paths are read
                // directly.
                if (src.Contains("://"))
                {
                    WWW www = new WWW(src);
                    yield return www;
                    result = www.bytes;
                }
                else
                {
                    result = File.ReadAllBytes(src);
                }
                // WriteAllBytes overwrites any earlier copy at the destination.
                File.WriteAllBytes(dst, result);

                if (ext == ".html")
                {
                    webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
                    break;
                }
            }
        }
	}

    /** 创建游戏WebView
    * transCall 							调用者的Transfrom
    * url							加载的URL
* title								标题
* prefab								面板prefab
* trans						     		上级Transfromm
    */
    public static void CreatWebView(Transform transCall, string url,string title,GameObject prefab,Transform trans)
    {
        // Fields are set right after Instantiate, before the panel's Start runs, so Start sees the
        // URL and caller.
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        go.name = "WebView";
        go.GetComponent<WebViewDlg_New>().Url = url;
        go.GetComponent<WebViewDlg_New>().transCall = transCall;
        go.GetComponent<WebViewDlg_New>().textTitle.text = title;
        go.transform.SetParent(trans, false);

        // The caller is reshown only by ReturnBtnClick's default path.
        if (transCall)
        {
            //隐藏调用者面板
            transCall.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 创建推送WebView
    /// </summary>
    public static void CreatPushWebView(string url, string title, GameObject prefab, Transform trans)
    {
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        go.name = "WebView";
        go.GetComponent<WebViewDlg_New>().Url = url;
        if (string.IsNullOrEmpty(title))
        {
            title = "哇哦桌游";
        }
        go.GetComponent<WebViewDlg_New>().textTitle.text = title;
        go.transform.SetParent(trans, false);
        go.transform.SetAsLastSibling();
    }

    /// <summary>
    /// 创建网页游戏WebView
    /// </summary>
    public static GameObject CreatWebGame(string url, string title, GameObject prefab, Transform trans)
    {
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        go.name = "WebView";
        go.GetComponent<WebViewDlg_New>().Url = url;
        if (string.IsNullOrEmpty(title))
        {
            title = "哇哦桌游";
        }
        go.GetComponent<WebViewDlg_New>().textTitle.text = title;
        // Hiding the bar and setting hideTopBar before Start gives a zero top margin and makes the
        // fit methods use their no-bar sizes.
        go.GetComponent<WebViewDlg_New>().navBar.gameObject.SetActive(false);
        go.GetComponent<WebViewDlg_New>().hideTopBar = true;
        // Swaps the panel's background sprite for alpha0Sprite.
        go.GetComponent<Image>().sprite = go.GetComponent<WebViewDlg_New>().alpha0Sprite;
        go.transform.SetParent(trans, false);
        go.transform.SetAsLastSibling();
        return go;
    }

    /// <summary>
    /// Encodes to UTF-8 and decodes back; a well-formed string comes back unchanged, while lone
    /// surrogate characters become the replacement character.
    /// </summary>
    public string UTF8String(string input)
    {
        System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
        return utf8.GetString(utf8.GetBytes(input));
    }

    /// <summary>
    /// With a bar, the bar becomes 158 tall and the WebView child's top sits 158 below the panel
    /// top, with a 20 inset at the bottom. Without a bar, the child is inset 20 at both top and
    /// bottom.
    /// </summary>
    private void FitiPhoneX()
    {
        Transform webview = transform.Find("WebView");
        if (!hideTopBar)
        {
            navBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158f);
            webview.GetComponent<RectTransform>().offsetMax = new Vector2(webview.GetComponent<RectTransform>().offsetMax.x, -158f);
            webview.GetComponent<RectTransform>().offsetMin = new Vector2(webview.GetComponent<RectTransform>().offsetMin.x, 20);
        }
        else
        {
            navBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 20);
            webview.GetComponent<RectTransform>().offsetMax = new Vector2(webview.GetComponent<RectTransform>().offsetMax.x, -20f);
            webview.GetComponent<RectTransform>().offsetMin = new Vector2(webview.GetComponent<RectTransform>().offsetMin.x, 20);
        }
    }

    /// <summary>
    /// Either a 98-unit bar with the child's top 98 units down, or no bar with the child filling
    /// the panel.
    /// </summary>
    private void FitNavBar()
    {
        Transform webview = transform.Find("WebView");
        if (!hideTopBar)
        {
            navBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 98f);
            webview.GetComponent<RectTransform>().offsetMax = new Vector2(webview.GetComponent<RectTransform>().offsetMax.x, -98f);
            webview.GetComponent<RectTransform>().offsetMin = new Vector2(webview.GetComponent<RectTransform>().offsetMin.x, 0); 
        }
        else
        {
            navBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            webview.GetComponent<RectTransform>().offsetMax = new Vector2(webview.GetComponent<RectTransform>().offsetMax.x, 0f);
            webview.GetComponent<RectTransform>().offsetMin = new Vector2(webview.GetComponent<RectTransform>().offsetMin.x, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        loadingWaitTime += Time.deltaTime;
        // CloseLoadingDlg sets the timer to 30, so every later Update passes this check and
        // returns without rotating until ShowLoadingDlg resets it.
        if(loadingWaitTime > 30)
        {
            CloseLoadingDlg();
            return;
        }

        i++;
        if(i % rotateSpeed == 0)
        {
            rectTran.Rotate(Vector3.forward, 30);
        }
    }

    public void ShowLoadingDlg()
    {
        loadingImage.gameObject.SetActive(true);
        // Restarts the 30-second window that Update checks.
        loadingWaitTime = 0;

    }

    public void CloseLoadingDlg()
    {
        loadingImage.gameObject.SetActive(false);
        loadingWaitTime = 30;
    }
}
