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
using XMPP;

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
                    case "focus": EngineLoop.Focus(rest != "off"); break;
                    case "drag": Drag(rest); break;
                    case "touch":
                        string[] xy = rest.Split(' ');
                        Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
                        break;
                    case "server": Servers.DeliverGameMessage(rest); break;
                    case "broadcast": GameServer.Broadcast(rest); break;
                    case "kick": GameServer.Kick(rest); break;
                    case "drop": GameServer.Drop((XMPPClient.DisConnType)Enum.Parse(typeof(XMPPClient.DisConnType), rest, true)); break;
                    case "web":
                        string[] w = rest.Split(new[] { ' ' }, 2);
                        string text = w.Length > 1 ? w[1] : "";   // a JSON string literal ("...") gives text of several lines
                        Servers.SetWebResponse(w[0], text.StartsWith("\"") ? System.Text.Json.JsonSerializer.Deserialize<string>(text) : text);
                        break;
                    default: output.WriteLine("unknown command: " + parts[0]); return true;
                }
                EngineLoop.RunFor(0.2f);
            }
            catch (Exception e) { output.WriteLine("error: " + Program.Innermost(e)); }
            return true;
        }

        /// <summary>The active object at PATH as it stands (by name, or by its path from a live root: "Canvas/UIRoot/ReUseUI/Login"):
        /// a tap, click, type, drag or show on a path that does not exist says so.
        /// A segment "[N]" is the parent's child at index N (of cells or cards that share one name); "NAME[N]" is the
        /// Nth of the children, or in a first segment of the scene's root objects, named NAME.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            int first = Array.FindIndex(parts, p => p.EndsWith("]"));
            Transform t = first == 0 ? null : GameObject.Find(first < 0 ? path : string.Join("/", parts, 0, first))?.transform;
            for (int i = first; first >= 0 && (t != null || i == 0) && i < parts.Length; i++)
            {
                int open = parts[i].LastIndexOf('[');
                string name = open < 0 ? parts[i] : parts[i].Substring(0, open);
                int n = open < 0 ? 0 : int.Parse(parts[i].Substring(open + 1).TrimEnd(']'));
                IEnumerable<Transform> among = i == 0 ? SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.transform) : t.Cast<Transform>();
                t = (name.Length == 0 ? among : among.Where(c => c.name == name)).ElementAtOrDefault(n);
            }
            if (t == null || !t.gameObject.activeInHierarchy) throw new ArgumentException("no active object " + path);
            return t.gameObject;
        }

        /// <summary>Takes the first word off REST: a path, where double quotes keep spaces ("A/Loop Vertical Scroll Rect/B").</summary>
        static string Word(ref string rest)
        {
            var word = new StringBuilder();
            bool quoted = false;
            int i = 0;
            for (; i < rest.Length && (quoted || rest[i] != ' '); i++)
                if (rest[i] == '"') quoted = !quoted; else word.Append(rest[i]);
            rest = rest.Substring(i).Trim();
            return word.ToString();
        }

        void Tap(string rest)
        {
            string path = Word(ref rest);
            string[] a = rest.Split(new[] { ' ' }, 2);
            GameObject go = Find(path);
            string[] cm = a[0].Split('.');
            Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == cm[0]);
            if (c == null) throw new ArgumentException(path + " has no " + cm[0]);
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == cm[1] && x.GetParameters().Length == (a.Length > 1 ? 1 : 0)).FirstOrDefault();
            if (m == null) throw new ArgumentException(cm[0] + " has no method " + cm[1]);
            object[] args = null;
            if (a.Length > 1)
            {
                Type t = m.GetParameters()[0].ParameterType;
                args = new[] { t == typeof(string) ? a[1] : t.IsEnum ? Enum.Parse(t, a[1]) : t == typeof(GameObject) ? Find(Word(ref a[1])) : t == typeof(Transform) ? Find(Word(ref a[1])).transform : Convert.ChangeType(a[1], t, CultureInfo.InvariantCulture) };
            }
            m.Invoke(c, args);
        }

        void Click(string rest)
        {
            string path = Word(ref rest);
            GameObject go = Find(path);
            var handler = go.GetComponents<Component>().OfType<IPointerClickHandler>().FirstOrDefault();
            Vector2 at = Input.mousePosition;
            var e = new PointerEventData(EventSystem.current) { position = at, pressPosition = at };
            if (handler != null) { handler.OnPointerClick(e); return; }
            // No click handler: the touch as the input module gives it, the pointer entering the object and its
            // parents, then down, held for the given seconds (a frame by default), up, and the touch leaving them.
            for (Transform t = go.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, e, ExecuteEvents.pointerEnterHandler);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler);
            if (pressed == null) throw new ArgumentException(path + " has nothing to click");
            if (rest.Length > 0) EngineLoop.RunFor(float.Parse(rest, CultureInfo.InvariantCulture)); else EngineLoop.RunFrame();
            ExecuteEvents.Execute(pressed, e, ExecuteEvents.pointerUpHandler);
            for (Transform t = go.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, e, ExecuteEvents.pointerExitHandler);
        }

        /// <summary>A pointer drag from the object at PATH to the object at TO (or to the touch position), as the
        /// engine's input module delivers it: pointer down, begin-drag, a drag each frame on the way, trigger-enter
        /// on TO as the dragged object comes over it, then pointer up and end-drag.</summary>
        void Drag(string rest)
        {
            string path = Word(ref rest);
            GameObject from = Find(path), to = rest.Length > 0 ? Find(Word(ref rest)) : null;
            Vector2 start = ScreenPoint(from), end = to != null ? ScreenPoint(to) : (Vector2)Input.mousePosition;
            var e = new PointerEventData(EventSystem.current) { position = start, pressPosition = start };
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(from, e, ExecuteEvents.pointerDownHandler);
            GameObject dragged = ExecuteEvents.GetEventHandler<IDragHandler>(from);
            if (pressed == null && dragged == null) throw new ArgumentException(path + " has nothing to drag");
            EngineLoop.RunFrame();
            e.dragging = true;
            ExecuteEvents.Execute(dragged, e, ExecuteEvents.beginDragHandler);
            for (int i = 1; i <= 4; i++)
            {
                Vector2 p = Vector2.Lerp(start, end, i / 4f);
                e.delta = p - e.position;
                e.position = p;
                ExecuteEvents.Execute(dragged, e, ExecuteEvents.dragHandler);
                EngineLoop.RunFrame();
            }
            if (to != null) to.SendMessage("OnTriggerEnter2D", from.GetComponents<Component>().OfType<Collider2D>().FirstOrDefault(), SendMessageOptions.DontRequireReceiver);
            ExecuteEvents.Execute(pressed, e, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(dragged, e, ExecuteEvents.endDragHandler);
        }

        /// <summary>Where an object is on the screen: a UI object's position is in screen pixels, a world object's goes through the camera.</summary>
        static Vector2 ScreenPoint(GameObject go)
        {
            return go.GetComponentInParent<Canvas>() != null ? go.transform.position : Camera.main.WorldToScreenPoint(go.transform.position);
        }

        void Type(string rest)
        {
            string path = Word(ref rest);
            InputField field = Find(path).GetComponents<InputField>().FirstOrDefault();
            if (field == null) throw new ArgumentException(path + " has no input field");
            field.text = rest;
            field.onEndEdit.Invoke(field.text);
        }

        void Sent()
        {
            foreach (string s in Servers.TakeSent()) output.WriteLine(s);
        }

        void Show(string path)
        {
            var sb = new StringBuilder();
            if (path.Length > 0) Describe(Find(Word(ref path)).transform, 0, sb);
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
