// Stand-in for the ShareSDK plugin (third-party sign-in and sharing): no client app is installed and
// nothing is authorised, so sign-in and share requests answer the code's handler with Fail (or Cancel
// for the share menu, which offers no platform) in a later frame.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { QQ, QZone, WeChat, WeChatMoments }
    public enum ResponseState { Success, Fail, Cancel }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler showUserHandler;
        public EventHandler shareHandler;

        public string appKey, appSecret;
        int reqID;

        public void InitSDK(string appKey, string appSecret) { this.appKey = appKey; this.appSecret = appSecret; }

        /// <summary>No client app is installed on this device.</summary>
        public bool IsClientValid(PlatformType type) { return false; }

        /// <summary>Nothing is authorised: an empty table.</summary>
        public Hashtable GetAuthInfo(PlatformType type) { return new Hashtable(); }

        public void CancelAuthorize(PlatformType type) { }

        public int Authorize(PlatformType type) { return Answer(() => authHandler, type, ResponseState.Fail); }

        public int GetUserInfo(PlatformType type) { return Answer(() => showUserHandler, type, ResponseState.Fail); }

        public int ShareContent(PlatformType type, ShareContent content) { return Answer(() => shareHandler, type, ResponseState.Fail); }

        /// <summary>The share menu has no platform to offer; the player closes it.</summary>
        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            PlatformType type = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat;
            return Answer(() => shareHandler, type, ResponseState.Cancel);
        }

        int Answer(System.Func<EventHandler> handler, PlatformType type, ResponseState state)
        {
            int id = ++reqID;
            Hashtable data = new Hashtable();
            if (state == ResponseState.Fail)
            {
                data["error_code"] = -1;
                data["error_msg"] = "client not installed";
                data["msg"] = "client not installed";
                data["stack"] = "";
            }
            EngineLoop.NextFrame(() => { EventHandler h = handler(); if (h != null) h(id, state, type, data); });
            return id;
        }
    }

    /// <summary>What to share; the stand-in only keeps the values.</summary>
    public class ShareContent
    {
        public readonly Hashtable content = new Hashtable();
        public void SetText(string text) { content["text"] = text; }
        public void SetTitle(string title) { content["title"] = title; }
        public void SetTitleUrl(string url) { content["titleUrl"] = url; }
        public void SetImagePath(string path) { content["imagePath"] = path; }
        public void SetImageUrl(string url) { content["imageUrl"] = url; }
        public void SetComment(string comment) { content["comment"] = comment; }
        public void SetShareType(int type) { content["shareType"] = type; }
    }

    /// <summary>The plugin's JSON writer.</summary>
    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return XLJson.Json.Serialize(json); }
    }
}
