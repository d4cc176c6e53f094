/*
 * Opens an in-app web page for the current game and relays messages between that page and the
 * network room. Start takes the first entry in NetManager's web game list whose launch id matches
 * the user's game id. It then builds the web view dialog and wires its load, message and back
 * callbacks to this component. If there is no match, it leaves the room and returns to the Hall
 * scene instead. After the page loads, the stored web view lets user data and room messages be
 * pushed into the page, and page messages become room sends or commands.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using LitJson;

namespace Games.WebGame
{
    public class WebGame : MonoBehaviour
    {
        public GameObject prefabWebViewDlg;

        WebViewObject webViewObject;

        void Start()
        {
            // Stays null unless a matching entry is found; the loop stops at the first match.
            string url = null;
            int npGameId = NetManager.Instance().userData.gameid;
            foreach (WebGameInfo x in NetManager.Instance().webGameInfos)
            {
                if(x.gameLaunchId == npGameId)
                {
                    url = x.gameDownloadUrl;
                    break;
                }
            }

            // With no game matching the id, no dialog is created and the player goes straight back
            // to the Hall.
            if(url == null)
            {
                BackCallback();
                return;
            }

            // The dialog is parented under the root-level object named Canvas.
            GameObject goCanvas = GameObject.Find("/Canvas");
            GameObject goWebViewDlg = WebViewDlg_New.CreatWebGame(url, NetManager.Instance().userData.DescribeData.gameNameCh, prefabWebViewDlg, goCanvas.transform);
            goWebViewDlg.GetComponent<WebViewDlg_New>().webViewLoadCallback = WebViewLoadCallback;
            goWebViewDlg.GetComponent<WebViewDlg_New>().webViewMessageCallback = WebViewMessageCallback;
            goWebViewDlg.GetComponent<WebViewDlg_New>().backCallback = BackCallback;
        }

        public void BackCallback()
        {
            NetManager.Instance().RequestLeaveRoom();

            SceneManager.LoadScene("Hall");
        }

        public void WebViewLoadCallback(WebViewObject webViewObject)
        {
            Debug.Log("WebViewLoadCallback");

            // Kept so InitUserInfo and ReceiveMessage can reach the page; before this callback
            // runs, both do nothing.
            this.webViewObject = webViewObject;

            // Defines CocosUnityBridge.tounity in the page. It posts through the webkit
            // unityControl handler when that exists, and otherwise navigates to a 'unity:' URL
            // that carries the message.
            webViewObject.EvaluateJS(
              @"
                  if (window && window.webkit && window.webkit.messageHandlers && window.webkit.messageHandlers.unityControl) {
                    CocosUnityBridge.tounity = function(msg) {
                      window.webkit.messageHandlers.unityControl.postMessage(msg);
                    }
                  } else {
                    CocosUnityBridge.tounity = function(msg) {
                      window.location = 'unity:' + msg;
                    }
                  }
                ");
        }

        public void InitUserInfo()
        {
            if(webViewObject != null)
            {
                // The JSON is URL-escaped before it goes inside the single-quoted JS literal, so
                // quotes in the data cannot end the string early.
                string data = JsonUtility.ToJson(NetManager.Instance().userData);
                webViewObject.EvaluateJS(string.Format("CocosUnityBridge.userinfo('{0}')", UnityWebRequest.EscapeURL(data)));
            }
        }

        //from WebGame
        public void WebViewMessageCallback(string message)
        {
            // Unescaped first, so the brace test and the command comparisons below see plain text.
            message = UnityWebRequest.UnEscapeURL(message);

            Debug.Log(string.Format("WebViewMessageCallback[{0}]", message));


            //玩家操作**要调用 sendmsginroom
            bool bOperation = message.StartsWith("{") && message.EndsWith("}");

            if (bOperation)
            {
                //用 json 封装玩家的操作内容
                NetManager.Instance().SendMsgByRoom(message);
            }
            else
            {
                if (message == "request_userinfo")
                {
                    InitUserInfo();
                }
                else if (message == "request_exit")
                {
                    BackCallback();
                }
            }
        }

        //send to WebGame
        public void ReceiveMessage(string message)
        {
            Debug.Log(string.Format("ReceiveMessage[{0}]", message));

            if (webViewObject != null)
            {
                // Escaped the same way as the user info, so the page's tococos receives
                // URL-escaped text.
                webViewObject.EvaluateJS(string.Format("CocosUnityBridge.tococos('{0}')", UnityWebRequest.EscapeURL(message)));
            }
        }

        public void RefreshOnlineGamePlayers()
        {
            foreach (RoomMemberData data in NetManager.Instance().userData.roomMemberDataList)
            {
            }
        }

        void Update()
        {
        }
    }

}
