// Part of the engine stand-in: what an unwritten scene or prefab would have set in a component's
// serialized fields. A serialized field (public or [SerializeField]) of an engine object type that
// is null when the component is added gets a blank one named after the field; arrays, lists and
// strings are empty rather than null, as the engine's serializer leaves them. A GameObject field
// named as a prefab gets a blank prefab (an object outside the scene) rather than a child. The host's
// scene list declares what a scene's object does not hold (Lacks), which Transform.Find then does not make.
// Instantiate gives a copy the original's serialized values, deep-copied (CopySerialized).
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

        /// <summary>Declares components that the scene's object GO does not hold: GetComponent gives null for them,
        /// as the engine does, instead of adding them.</summary>
        public static void Lacks(GameObject go, params Type[] components)
        {
            if (go.lackingComponents == null) go.lackingComponents = new HashSet<Type>();
            go.lackingComponents.UnionWith(components);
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

        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields the engine serializes: a script's public or [SerializeField] fields, and all
        /// of the engine's own state (the stand-in's UnityEngine types), of a type the serializer keeps.</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool engineState = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    if ((engineState || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Keeps(f.FieldType)) list.Add(f);
                }
            return serializedFields[type] = list.ToArray();
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>Primitives, strings, enums, engine objects, [Serializable] classes and structs (the
        /// engine's own structs too), and one-level arrays and lists of those.</summary>
        static bool Keeps(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && KeepsElement(t.GetElementType());
            if (IsList(t)) return KeepsElement(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }
        static bool KeepsElement(Type t) { return !t.IsArray && !IsList(t) && Keeps(t); }

        /// <summary>Gives a copy made by Instantiate the original's serialized values, deep-copied;
        /// references to objects inside the copied tree point at their copies.</summary>
        internal static void CopySerialized(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, 0));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth), i);
                return arr;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(Copy(e, map, depth));
                return copy;
            }
            // The engine's serializer stops at ten levels of nested plain classes.
            if (depth >= 10) return t.IsValueType ? v : null;
            object made = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in SerializedFields(t)) f.SetValue(made, Copy(f.GetValue(v), map, depth + 1));
            return made;
        }
    }
}
