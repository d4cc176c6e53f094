// Part of the engine stand-in: what an unwritten scene or prefab would have set in a component's
// serialized fields. A serialized field (public or [SerializeField]) of an engine object type that
// is null when the component is added gets a blank one named after the field; arrays, lists and
// strings are empty rather than null, as the engine's serializer leaves them. A GameObject field
// named as a prefab gets a blank prefab (an object outside the scene) rather than a child. The host's
// scene list declares what a scene's object does not hold (Lacks), which Transform.Find then does not make.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneData
    {
        /// <summary>Declares children that the scene's object PARENT does not hold: Transform.Find gives null
        /// for them, as the engine does, instead of making them (an object of that name made later is found).</summary>
        public static void Lacks(Transform parent, params string[] names)
        {
            if (parent.lacking == null) parent.lacking = new HashSet<string>();
            parent.lacking.UnionWith(names);
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static void Fill(Component c)
        {
            if (c.GetType().Assembly == engine) return;
            FieldInfo[] fields = AllFields(c.GetType()).Where(Serialized).ToArray();
            foreach (FieldInfo f in fields)
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (typeof(Object).IsAssignableFrom(t)) value = Blank(c, t, f.Name, fields.Count(o => o.FieldType == t) == 1);
                else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
                    value = Activator.CreateInstance(t);
                if (value != null) f.SetValue(c, value);
            }
        }

        /// <summary>A blank for the field; a script's one field of a scene script's type (a manager)
        /// points at the one in its own tree, or else the live one, as the scene would have wired it.</summary>
        static Object Blank(Component owner, Type type, string name, bool single)
        {
            if (type.IsAbstract || type.IsInterface) return null;
            if (type == typeof(GameObject)) return name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? GameObject.Asset(name) : Child(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (single && type.Assembly != engine && !type.Assembly.GetName().Name.StartsWith("Stubs"))
                {
                    Object live = owner.transform.root.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType)
                        ?? Object.FindObjectOfType(type);
                    if (live != null) return live;
                }
                GameObject go = Child(owner, name);
                return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            }
            if (type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        static GameObject Child(Component owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        internal static void NewIdentity(Object o) { o.id = Object.NewId(); o.destroyed = false; }

        /// <summary>Points a copied component's references into the copied tree, and gives it its own lists.</summary>
        internal static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    object v = f.GetValue(c);
                    if (v is Object o) { if (map.TryGetValue(o, out Object m)) f.SetValue(c, m); }
                    else if (v is Array a && !(v is string))
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(c, copy);
                    }
                    else if (v is ICloneOnInstantiate k) f.SetValue(c, k.CloneFor(map));
                }
        }

        internal static void ResetList(MonoBehaviour mb)
        {
            typeof(MonoBehaviour).GetField("coroutines", Fields).SetValue(mb, new List<Coroutine>());
        }
    }

    /// <summary>Engine state (events, UI lists) that a copy made by Instantiate must not share.</summary>
    internal interface ICloneOnInstantiate { object CloneFor(Dictionary<Object, Object> map); }
}
