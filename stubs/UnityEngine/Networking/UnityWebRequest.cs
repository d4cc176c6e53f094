// Stand-in for the engine's web request API (UnityEngine.Networking). A request is handed to the web
// server stand-in (WebServerStandIn.WebServer) when sent, and completes at the start of the next frame
// with the server's answer; no address is called over the network.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using WebServerStandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        readonly WebRequestRecord record = new WebRequestRecord();
        UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>
        /// Stored but never used, so a request never times out, unlike Unity.
        /// </summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer() };
            r.record.Body = postData;
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer() };
            formData?.CopyTo(r.record);
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer() };
            if (formFields != null) foreach (var f in formFields) r.record.Fields[f.Key] = f.Value;
            return r;
        }

        public static string EscapeURL(string s) { return s == null ? null : WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }

        public void SetRequestHeader(string name, string value) { record.Headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation(this);
            record.Url = url;
            record.Method = method;
            WebServer.Receive(record);
            EngineLoop.NextFrame(Complete);
            return operation;
        }

        void Complete()
        {
            WebAnswer answer = WebServer.Answer(record, downloadHandler is DownloadHandlerTexture);
            responseCode = answer.StatusCode;
            error = answer.Error;
            isNetworkError = answer.StatusCode == 0;
            isHttpError = answer.StatusCode >= 400;
            downloadHandler?.Receive(answer);
            isDone = true;
            operation.Finish();
        }

        /// <summary>
        /// Does nothing; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
    }

    public class DownloadHandler : IDisposable
    {
        byte[] bytes;
        string body;
        public byte[] data { get { return bytes; } }
        public string text { get { return body; } }
        internal virtual void Receive(WebAnswer answer)
        {
            body = answer.Text ?? "";
            bytes = answer.Bytes ?? Encoding.UTF8.GetBytes(body);
        }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool readable;
        public Texture2D texture { get; private set; }
        public DownloadHandlerTexture() : this(false) { }
        public DownloadHandlerTexture(bool readable) { this.readable = readable; }
        internal override void Receive(WebAnswer answer)
        {
            base.Receive(answer);
            // A blank texture stands in on status 200; the answer's bytes are never decoded as an
            // image, as Unity would.
            if (answer.StatusCode == 200) texture = WWW.BlankTexture();
        }
    }
}
