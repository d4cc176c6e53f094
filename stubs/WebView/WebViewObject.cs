// Stand-in for the in-app web view plugin component. No page is shown or loaded: it keeps what the
// code set (URL, margins, visibility, scripts it evaluated). A test may play the page's part with
// PageLoaded/PageCall/PageError, which reach the code's callbacks in the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> onCall, onError, onHttpError, onLoaded, onStarted;
    public bool transparent, visible;
    public string userAgent, url;
    public int marginLeft, marginTop, marginRight, marginBottom;
    /// <summary>Scripts passed to EvaluateJS, oldest first.</summary>
    public readonly List<string> evaluated = new List<string>();

    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> httpErr,
        Action<string> ld, bool enableWKWebView, Action<string> started)
    {
        onCall = cb; this.transparent = transparent; userAgent = ua; onError = err; onHttpError = httpErr; onLoaded = ld; onStarted = started;
    }

    public void LoadURL(string url) { this.url = url; }
    public void EvaluateJS(string js) { evaluated.Add(js); }
    public void SetMargins(int left, int top, int right, int bottom) { marginLeft = left; marginTop = top; marginRight = right; marginBottom = bottom; }
    public void SetVisibility(bool v) { visible = v; }
    public void ClearCookies() { }

    /// <summary>The page finished loading (the code's load callback gets the URL).</summary>
    public void PageLoaded() { Later(onLoaded, url); }
    /// <summary>The page called into the app with a message.</summary>
    public void PageCall(string message) { Later(onCall, message); }
    /// <summary>The page failed to load.</summary>
    public void PageError(string error) { Later(onError, error); }

    void Later(Action<string> a, string arg) { if (a != null) EngineLoop.NextFrame(() => { if (this) a(arg); }); }
}
