// Stand-in for the engine's GameObject: a named node that holds components and a transform, with
// active flags, tags and lookup by name. Scenes are not written, so a component that is asked for
// and missing is added (see GetComponent) and Transform.Find makes missing children.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        /// <summary>A prefab: an object outside every scene whose scripts do not run until it is copied.</summary>
        internal bool isAsset;
        internal HashSet<Type> lackingComponents;   // what the scene declares it does not hold (SceneData.Lacks)
        bool active = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        /// <summary>
        /// Every object not kept with DontDestroyOnLoad reports the active scene here, whereas
        /// Unity reports the scene the object belongs to.
        /// </summary>
        public Scene scene { get { return transform.root.gameObject.dontDestroy ? new Scene("DontDestroyOnLoad") : SceneManager.GetActiveScene(); } }
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub; in Unity only UI objects hold a
            // RectTransform and the rest hold a plain Transform.
            transform = new RectTransform();
            transform.Attach(this);
            this.components.Add(transform);
            SceneManager.AddRoot(this);
            foreach (Type t in components) AddComponent(t);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal static GameObject Asset(string name)
        {
            var go = new GameObject(name) { isAsset = true };
            SceneManager.RemoveRoot(go);
            return go;
        }
        public bool isStatic { get; set; }
        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            Refresh();
        }

        internal void Refresh()
        {
            foreach (Component c in components.ToArray()) (c as Behaviour)?.RefreshLive();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type.IsAbstract || type.IsInterface) return null;
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r, false) == null) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            SceneData.Fill(c);
            (c as Behaviour)?.RefreshLive();
            return c;
        }

        /// <summary>
        /// Unlike Unity, which returns null when no such component is attached, a public lookup
        /// adds one, unless the type is abstract, an interface or not a Component, or the object is
        /// marked as lacking that type.
        /// </summary>
        internal Component GetComponent(Type type, bool add)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return add && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && (lackingComponents == null || !lackingComponents.Contains(type)) ? AddComponent(type) : null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T), true); }
        public Component GetComponent(Type type) { return GetComponent(type, true); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

        /// <summary>
        /// There is no check that the tag is defined, as Unity makes; an unknown tag just compares
        /// false.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled) found |= Messages.Call(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// The options argument is ignored: each object is sent the message without requiring a
        /// receiver, so nothing is logged when no component anywhere receives it, as Unity's
        /// RequireReceiver would log.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (Transform t in transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy) t.gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Finds an active object by name, or by a path of names from a root.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            string first = path.Split('/')[0];
            foreach (GameObject root in SceneManager.AllRoots())
            {
                if (!root.activeInHierarchy) continue;
                if (path.Contains("/"))
                {
                    if (root.name != first) continue;
                    Transform t = root.transform.FindExisting(path.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (!name.StartsWith("/"))
                {
                    foreach (Transform t in root.transform.SelfAndDescendants())
                        if (t.name == name && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (root.name == path) return root;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneManager.AllRoots().SelectMany(r => r.transform.SelfAndDescendants())
                .Select(t => t.gameObject).Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // The engine disables the whole tree before it destroys any of it.
            foreach (Transform t in transform.SelfAndDescendants())
                foreach (Component c in t.gameObject.components.ToArray()) (c as Behaviour)?.Disable();
            DestroyTree();
        }

        void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in components.ToArray()) c.DestroyNow();
            destroyed = true;
            transform.DetachFromParent();
            SceneManager.RemoveRoot(this);
        }

        internal void RemoveComponent(Component c) { components.Remove(c); }

        /// <summary>Copies a hierarchy as the engine does: each component is made anew (its field
        /// initialisers run) and gets the original's serialized values; references inside the copy point into it.</summary>
        internal static GameObject CloneTree(GameObject source, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyNode(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) SceneData.CopySerialized(c, (Component)pair.Value, map);
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            clone.active = source.active;
            clone.Refresh();
            return clone;
        }

        static GameObject CopyNode(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = false, lackingComponents = source.lackingComponents };
            map[source] = go;
            go.transform.CopyFrom(source.transform);
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyNode(child.gameObject, map);
                childCopy.active = child.gameObject.active;
                childCopy.transform.SetParent(go.transform, false);
                childCopy.transform.CopyFrom(child);
            }
            return go;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
