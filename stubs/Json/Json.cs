// Stand-in for the plugins' small JSON helpers (XLJson.Json used by the push/photo bridges,
// GangSDKUnity.Json used by GangSDK): they hand on to LitJson and give objects as
// Dictionary<string,object>, arrays as List<object>, numbers as int/long/double, plus string/bool/null.
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace XLJson
{
    public static class Json
    {
        /// <summary>Parses JSON text; null for null/empty or unparsable text.</summary>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try { return Convert(JsonMapper.ToObject(json)); }
            catch (System.Exception) { return null; }
        }

        /// <summary>Writes dictionaries, lists, strings, numbers, bools and null as JSON text.</summary>
        public static string Serialize(object value)
        {
            if (value == null) return "null";
            return JsonMapper.ToJson(value);
        }

        static object Convert(JsonData d)
        {
            if (d == null) return null;
            if (d.IsObject)
            {
                Dictionary<string, object> map = new Dictionary<string, object>();
                foreach (string k in d.Keys) map[k] = Convert(d[k]);
                return map;
            }
            if (d.IsArray)
            {
                List<object> list = new List<object>();
                for (int i = 0; i < d.Count; i++) list.Add(Convert(d[i]));
                return list;
            }
            if (d.IsString) return (string)d;
            if (d.IsInt) return (int)d;
            if (d.IsLong) return (long)d;
            if (d.IsDouble) return (double)d;
            if (d.IsBoolean) return (bool)d;
            return null;
        }
    }
}

namespace GangSDKUnity
{
    public static class Json
    {
        public static object Deserialize(string json) { return XLJson.Json.Deserialize(json); }
        public static string Serialize(object value) { return XLJson.Json.Serialize(value); }
    }
}
