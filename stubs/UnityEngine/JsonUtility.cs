// Stand-in for the engine's JsonUtility: JSON to and from an object's serialized fields (public or
// [SerializeField], not [NonSerialized]); properties are skipped, enums are numbers, nested data
// classes, lists and arrays are read into, and left empty rather than null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                // Any type is created here, an engine object such as a MonoBehaviour included,
                // whereas Unity's FromJson refuses MonoBehaviour and ScriptableObject types and
                // asks for FromJsonOverwrite.
                object target = Activator.CreateInstance(type, true);
                Fill(target, doc.RootElement, 0);
                return target;
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(Inst))
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
                        yield return f;
        }

        /// <summary>A plain data class. The engine asks for [Serializable]; the server's beans here are read without it.</summary>
        static bool IsClassData(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(IEnumerable).IsAssignableFrom(t)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }
        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }
        static bool Supported(Type t)
        {
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && Supported(e);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || IsClassData(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsValueType && !t.IsPrimitive && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static void Fill(object target, JsonElement obj, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object value = null;
                if (obj.ValueKind == JsonValueKind.Object && obj.TryGetProperty(f.Name, out JsonElement e) && e.ValueKind != JsonValueKind.Null)
                {
                    value = Read(e, f.FieldType, f.GetValue(target), depth);
                    if (value != null) f.SetValue(target, value);
                }
                if (f.GetValue(target) == null) f.SetValue(target, Empty(f.FieldType, depth));
            }
        }

        static object Empty(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (ElementType(t) != null) return Activator.CreateInstance(t);
            if (IsClassData(t) && depth < MaxDepth)
            {
                object o = Activator.CreateInstance(t, true);
                Fill(o, default(JsonElement), depth + 1);
                return o;
            }
            return null;
        }

        static object Read(JsonElement e, Type t, object current, int depth)
        {
            try
            {
                if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
                if (t.IsEnum)
                {
                    if (e.ValueKind == JsonValueKind.String) return Enum.Parse(t, e.GetString(), true);
                    return Enum.ToObject(t, e.GetInt64());
                }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                    if (t == typeof(char)) return text.Length > 0 ? text[0] : '\0';
                    if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
                        return Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                    return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                }
                Type elem = ElementType(t);
                if (elem != null)
                {
                    if (e.ValueKind != JsonValueKind.Array) return null;
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        object v = item.ValueKind == JsonValueKind.Null ? null : Read(item, elem, null, depth + 1);
                        list.Add(v ?? (elem.IsValueType ? Activator.CreateInstance(elem) : Empty(elem, depth + 1)));
                    }
                    if (!t.IsArray) return list;
                    Array arr = Array.CreateInstance(elem, list.Count);
                    list.CopyTo(arr, 0);
                    return arr;
                }
                if (e.ValueKind != JsonValueKind.Object) return null;
                object o = current ?? Activator.CreateInstance(t, true);
                Fill(o, e, depth + 1);
                return o;
            }
            catch (FormatException) { return null; }
            catch (OverflowException) { return null; }
            catch (ArgumentException) { return null; }
            catch (InvalidOperationException) { return null; }
        }

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, int depth)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { sb.Append(((int)(char)v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive || t == typeof(decimal)) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            Type elem = ElementType(t);
            if (elem != null)
            {
                sb.Append('[');
                if (v != null)
                {
                    bool first = true;
                    foreach (object item in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteValue(sb, item, elem, depth + 1);
                    }
                }
                sb.Append(']');
                return;
            }
            if (v == null) v = depth < MaxDepth ? Activator.CreateInstance(t, true) : null;
            if (v == null) { sb.Append("{}"); return; }
            WriteObject(sb, v, depth + 1);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
