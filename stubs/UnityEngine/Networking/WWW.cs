// Stand-in for the engine's older download class WWW and its form WWWForm. Like UnityWebRequest,
// a WWW hands its request to the web server stand-in when made and is done at the start of the next
// frame with the server's answer (an image URL gives a blank texture); nothing goes over the network.
using System;
using System.Collections.Generic;
using System.Text;
using WebServerStandIn;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebRequestRecord record = new WebRequestRecord();
        WebAnswer answer;
        Texture2D image;
        AssetBundle bundle;

        public string url { get; }
        public bool isDone { get { return answer != null; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return answer?.Error; } }
        public string text { get { return answer == null || answer.StatusCode != 200 ? "" : answer.Text; } }
        public byte[] bytes { get { return answer == null || answer.StatusCode != 200 ? new byte[0] : answer.Bytes ?? Encoding.UTF8.GetBytes(answer.Text ?? ""); } }
        public Texture2D texture
        {
            get
            {
                if (answer == null || answer.StatusCode != 200) return null;
                return image ?? (image = BlankTexture());
            }
        }
        /// <summary>A downloaded bundle, like one read from a file, holds the scene named as it (see AssetBundle).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (answer == null || answer.StatusCode != 200) return null;
                return bundle ?? (bundle = new AssetBundle { name = record.Service });
            }
        }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            record.Url = url;
            record.Method = form == null ? "GET" : "POST";
            form?.CopyTo(record);
            WebServer.Receive(record);
            EngineLoop.NextFrame(() => answer = WebServer.Answer(record, false));
        }

        public void Dispose() { }

        internal static Texture2D BlankTexture()
        {
            // 8x8 is what the engine leaves when it cannot decode an image, so a blank picture is larger.
            return new Texture2D(64, 64);
        }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
        }

        internal void CopyTo(WebRequestRecord r)
        {
            foreach (var f in fields) r.Fields[f.Key] = f.Value;
            foreach (var f in files) r.Files[f.Key] = f.Value;
        }
    }
}
