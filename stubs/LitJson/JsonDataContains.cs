// Stand-in for JsonData.Contains(key), the key test of the LitJson build the project was written
// against; the LitJson package (0.19.0) has it only as the explicit IDictionary.Contains.
using System.Collections;

namespace LitJson
{
    public static class JsonDataContains
    {
        /// <summary>Whether data is an object with the key.</summary>
        public static bool Contains(this JsonData data, string key)
        {
            return data != null && data.IsObject && ((IDictionary)data).Contains(key);
        }
    }
}
