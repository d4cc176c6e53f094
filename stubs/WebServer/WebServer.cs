// Stand-in for the project's web API servers (and any address the code downloads from). Nothing goes
// over the network: UnityWebRequest and WWW hand each request here; the server keeps it and answers
// with the response the host or a test set for its service (the URL's last path segment, or a path such
// as "user/LoginService"), a blank texture for an image URL, or HTTP 404. A service answers only for the
// base URL it was set for: a name the code calls as a service of its own (given by the host) does not
// answer another base URL's service ending in it. For the URL prefixes given to EncryptFor, the `data` member
// of a JSON answer is encrypted as the real server does (the host passes the project's DESEncrypt).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;

namespace WebServerStandIn
{
    /// <summary>One request the client made, as the server received it.</summary>
    public sealed class WebRequestRecord
    {
        public string Url;
        public string Service;
        public string Method;
        /// <summary>The raw body the client posted (for the API services: the encrypted JSON), or null.</summary>
        public string Body;
        /// <summary>Form fields (WWWForm or a field dictionary).</summary>
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        /// <summary>Binary form parts (WWWForm.AddBinaryData).</summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
        /// <summary>Simulated time the request was sent.</summary>
        public float Time;

        public override string ToString()
        {
            var sb = new StringBuilder(Method + " " + Url);
            if (Body != null) sb.Append(" body=").Append(Body);
            foreach (var f in Fields) sb.Append(' ').Append(f.Key).Append('=').Append(f.Value);
            foreach (var f in Files) sb.Append(' ').Append(f.Key).Append("=<").Append(f.Value.Length).Append(" bytes>");
            return sb.ToString();
        }
    }

    /// <summary>What the server answers: HTTP status (0 = no connection), body text or bytes, or an image.</summary>
    public sealed class WebAnswer
    {
        public int StatusCode = 200;
        public string Text = "";
        public byte[] Bytes;
        public bool IsImage;
        public string Error
        {
            get
            {
                if (StatusCode == 0) return "Cannot connect to destination host";
                if (StatusCode >= 400) return "HTTP/1.1 " + StatusCode + (StatusCode == 404 ? " Not Found" : " Error");
                return null;
            }
        }
    }

    public static class WebServer
    {
        static readonly List<WebRequestRecord> requests = new List<WebRequestRecord>();
        static readonly Dictionary<string, WebAnswer> responses = new Dictionary<string, WebAnswer>();
        static readonly Dictionary<string, Queue<WebAnswer>> once = new Dictionary<string, Queue<WebAnswer>>();
        static readonly List<KeyValuePair<string, Func<string, string>>> encrypted = new List<KeyValuePair<string, Func<string, string>>>();
        static readonly string[] imageTypes = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tga" };
        static readonly HashSet<string> services = new HashSet<string>();

        /// <summary>The services the code calls, as paths after their base URL ("LoginService", "user/LoginService").</summary>
        public static void Serve(IEnumerable<string> paths) { services.UnionWith(paths); }

        /// <summary>Fires when a request arrives (before it is answered).</summary>
        public static event Action<WebRequestRecord> RequestReceived;

        /// <summary>Answers under this URL prefix have their JSON `data` member encrypted with the given function
        /// (the host passes DESEncrypt.Encrypt for WebManager.BaseURL).</summary>
        public static void EncryptFor(string urlPrefix, Func<string, string> encrypt)
        {
            encrypted.RemoveAll(p => p.Key == urlPrefix);
            if (encrypt != null) encrypted.Add(new KeyValuePair<string, Func<string, string>>(urlPrefix, encrypt));
        }

        /// <summary>Sets the answer (HTTP 200, this body) for every later request to the service, until replaced or cleared.</summary>
        public static void SetResponse(string service, string body) { SetResponse(service, 200, body); }
        /// <summary>Sets the answer with an HTTP status (0 stands for a failed connection).</summary>
        public static void SetResponse(string service, int statusCode, string body)
        {
            responses[service] = new WebAnswer { StatusCode = statusCode, Text = body ?? "" };
        }
        /// <summary>Sets a binary answer (a file download: replay, asset bundle...).</summary>
        public static void SetResponse(string service, byte[] bytes)
        {
            responses[service] = new WebAnswer { Bytes = bytes, Text = Encoding.UTF8.GetString(bytes ?? new byte[0]) };
        }
        /// <summary>Queues a one-time answer for the service's next request; it goes before the standing answer.</summary>
        public static void QueueResponse(string service, string body) { QueueResponse(service, 200, body); }
        public static void QueueResponse(string service, int statusCode, string body)
        {
            if (!once.TryGetValue(service, out var q)) once[service] = q = new Queue<WebAnswer>();
            q.Enqueue(new WebAnswer { StatusCode = statusCode, Text = body ?? "" });
        }
        public static void ClearResponse(string service) { responses.Remove(service); once.Remove(service); }
        public static void ClearResponses() { responses.Clear(); once.Clear(); }

        /// <summary>Every request kept since the last clear, oldest first.</summary>
        public static IReadOnlyList<WebRequestRecord> Requests { get { return requests; } }
        /// <summary>The kept requests to one service.</summary>
        public static List<WebRequestRecord> RequestsTo(string service) { return requests.Where(r => r.Service == service).ToList(); }
        /// <summary>Returns the kept requests and forgets them.</summary>
        public static List<WebRequestRecord> TakeRequests() { var all = requests.ToList(); requests.Clear(); return all; }
        public static void ClearRequests() { requests.Clear(); }
        /// <summary>Forgets requests, answers, encryption settings and services.</summary>
        public static void Reset() { requests.Clear(); ClearResponses(); encrypted.Clear(); services.Clear(); }

        /// <summary>The service a URL addresses: its last path segment, without query.</summary>
        public static string ServiceOf(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            string path = url;
            int q = path.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) path = path.Substring(0, q);
            path = path.TrimEnd('/');
            int slash = path.LastIndexOf('/');
            return slash >= 0 ? path.Substring(slash + 1) : path;
        }

        static bool IsImage(string service)
        {
            string s = service.ToLowerInvariant();
            return imageTypes.Any(s.EndsWith);
        }

        /// <summary>Keeps a request as it is sent (called by the UnityWebRequest/WWW stand-in).</summary>
        internal static void Receive(WebRequestRecord r)
        {
            r.Service = ServiceOf(r.Url);
            r.Time = UnityEngine.Time.time;
            requests.Add(r);
            RequestReceived?.Invoke(r);
        }

        /// <summary>Answers a kept request (called when the request completes, a frame after it was sent).</summary>
        internal static WebAnswer Answer(WebRequestRecord r, bool wantsImage)
        {
            WebAnswer set = null;
            // An answer set for a path ("user/LoginService") is for URLs ending in it, before the last segment's;
            // a service's own name does not answer a longer service path ending in it.
            string path = (r.Url ?? "").Split('?', '#')[0];
            string key = responses.Keys.Concat(once.Keys).FirstOrDefault(k => k.IndexOf('/') > 0 && path.EndsWith("/" + k, StringComparison.Ordinal)) ?? r.Service;
            bool another = key == r.Service && services.Contains(key) && services.Any(k => k.Length > key.Length && path.EndsWith("/" + k, StringComparison.Ordinal));
            if (another) set = null;
            else if (once.TryGetValue(key, out var q) && q.Count > 0) set = q.Dequeue();
            else responses.TryGetValue(key, out set);
            if (set == null)
            {
                if (wantsImage || IsImage(r.Service)) return new WebAnswer { IsImage = true, Bytes = new byte[0] };
                return new WebAnswer { StatusCode = 404, Text = "" };
            }
            var answer = new WebAnswer { StatusCode = set.StatusCode, Text = set.Text, Bytes = set.Bytes, IsImage = set.IsImage };
            if (answer.StatusCode == 200 && answer.Bytes == null)
            {
                var enc = encrypted.FirstOrDefault(p => r.Url != null && r.Url.StartsWith(p.Key, StringComparison.Ordinal));
                if (enc.Value != null) answer.Text = EncryptData(answer.Text, enc.Value);
            }
            return answer;
        }

        static string EncryptData(string body, Func<string, string> encrypt)
        {
            JsonData json;
            try { json = JsonMapper.ToObject(body); }
            catch (Exception) { return body; }
            if (json == null || !json.IsObject || !json.ContainsKey("data")) return body;
            JsonData data = json["data"];
            if ((object)data == null) return body;
            string plain = data.IsString ? (string)data : data.ToJson();
            if (plain.Length == 0) return body;
            json["data"] = encrypt(plain);
            return json.ToJson();
        }
    }
}
