// The start: runs the frame loop and the typed commands that stand for the player's touches and
// the servers' answers (see README). Tests drive the same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public class Session
    {
        readonly TextWriter output;
        static bool registered;

        public Session(TextWriter output) { this.output = output; }

        /// <summary>Registers the scene list once and loads the build's first scene, "Splash", at the next frame: its
        /// SplashCtrl asks for the system config then, so a session sets `web GetSysConfigService ...` first.</summary>
        public void Start()
        {
            if (!registered) { Scenes.Register(); registered = true; }
            EngineLoop.Reset();
            Servers.Reset();
            SceneManager.LoadScene("Splash");
        }

        /// <summary>Runs one typed command; false on quit.</summary>
        public bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] parts = line.Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "quit": return false;
                    case "wait": EngineLoop.RunFor(float.Parse(rest, CultureInfo.InvariantCulture)); return true;
                    case "scene": output.WriteLine(SceneManager.GetActiveScene().name); return true;
                    case "show": Show(rest); return true;
                    case "sent": Sent(); return true;
                    case "tap": Tap(rest); break;
                    case "click": Click(rest); break;
                    case "type": Type(rest); break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                    case "server": Servers.DeliverGameMessage(rest); break;
                    case "web":
                        string[] w = rest.Split(new[] { ' ' }, 2);
                        Servers.SetWebResponse(w[0], w.Length > 1 ? w[1] : "");
                        break;
                    default: output.WriteLine("unknown command: " + parts[0]); return true;
                }
                EngineLoop.RunFor(0.2f);
            }
            catch (Exception e) { output.WriteLine("error: " + Program.Innermost(e)); }
            return true;
        }

        /// <summary>Finds an active object by name, or by its path from a live root ("Canvas/UIRoot/ReUseUI/Login");
        /// what the unwritten scene would hold below the root is made on first use, as Transform.Find does.</summary>
        public static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            int slash = path.IndexOf('/', 1);
            if (go == null && slash > 0 && GameObject.Find(path.Substring(0, slash)) is GameObject root)
                go = root.transform.Find(path.Substring(slash + 1)).gameObject;
            if (go == null || !go.activeInHierarchy) throw new ArgumentException("no active object " + path);
            return go;
        }

        void Tap(string rest)
        {
            string[] a = rest.Split(new[] { ' ' }, 3);
            GameObject go = Find(a[0]);
            string[] cm = a[1].Split('.');
            Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == cm[0]);
            if (c == null) throw new ArgumentException(a[0] + " has no " + cm[0]);
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == cm[1] && x.GetParameters().Length == (a.Length > 2 ? 1 : 0)).FirstOrDefault();
            if (m == null) throw new ArgumentException(cm[0] + " has no method " + cm[1]);
            object[] args = null;
            if (a.Length > 2)
            {
                Type t = m.GetParameters()[0].ParameterType;
                args = new[] { t == typeof(string) ? a[2] : t.IsEnum ? Enum.Parse(t, a[2]) : t == typeof(GameObject) ? Find(a[2]) : t == typeof(Transform) ? Find(a[2]).transform : Convert.ChangeType(a[2], t, CultureInfo.InvariantCulture) };
            }
            m.Invoke(c, args);
        }

        void Click(string path)
        {
            GameObject go = Find(path);
            var handler = go.GetComponents<Component>().OfType<IPointerClickHandler>().FirstOrDefault();
            if (handler == null) throw new ArgumentException(path + " has nothing to click");
            handler.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        void Type(string rest)
        {
            string[] a = rest.Split(new[] { ' ' }, 2);
            InputField field = Find(a[0]).GetComponent<InputField>();
            field.text = a.Length > 1 ? a[1] : "";
            field.onEndEdit.Invoke(field.text);
        }

        void Sent()
        {
            foreach (string s in Servers.TakeSent()) output.WriteLine(s);
        }

        void Show(string path)
        {
            var sb = new StringBuilder();
            if (path.Length > 0) Describe(Find(path).transform, 0, sb);
            else foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects().Concat(DontDestroyRoots()))
                    if (root.activeSelf) Describe(root.transform, 0, sb);
            output.Write(sb.ToString());
        }

        static IEnumerable<GameObject> DontDestroyRoots()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct()
                .Where(g => g.scene.name == "DontDestroyOnLoad");
        }

        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            var line = new StringBuilder(new string(' ', depth * 2) + t.name);
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text x: line.Append(" text=\"" + x.text + "\""); break;
                    case InputField x: line.Append(" input=\"" + x.text + "\""); break;
                    case Image x when x.sprite != null: line.Append(" sprite=" + x.sprite.name); break;
                    case Toggle x: line.Append(" toggle=" + (x.isOn ? "on" : "off")); break;
                    case Button x when !x.interactable: line.Append(" (disabled)"); break;
                }
            }
            sb.AppendLine(line.ToString());
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Describe(child, depth + 1, sb);
        }
    }
}
