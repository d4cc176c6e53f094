// Stand-in for the engine's Transform and RectTransform: the object tree (parent, children,
// sibling order, lookup by path) and position, rotation and scale, local and in the world; a
// RectTransform's anchored position is measured from its anchors in the parent's rect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>Names of children the scene does not hold (SceneData.Lacks): Find gives null for them.</summary>
        internal HashSet<string> lacking;
        Transform parentNode;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentNode; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentNode != null) t = t.parentNode; return t; } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// Moves never set this here, unlike Unity, which sets it to true whenever the transform
        /// changes; it holds only what code assigns.
        /// </summary>
        public bool hasChanged { get; set; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentNode && !ReferenceEquals(p, null)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            DetachFromParent();
            if (!Object.Alive(p)) SceneManagement.SceneManager.AddRoot(gameObject);
            else
            {
                SceneManagement.SceneManager.RemoveRoot(gameObject);
                parentNode = p;
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parentNode != null ? parentNode.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            gameObject.Refresh();
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        internal void DetachFromParent()
        {
            if (parentNode != null) parentNode.children.Remove(this);
            parentNode = null;
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            if (other.lacking != null) lacking = new HashSet<string>(other.lacking);   // a copy lacks what its original lacks
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        /// <summary>
        /// A root object gives 0 here, unlike Unity, which gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return parentNode != null ? parentNode.children.IndexOf(this) : 0; }
        public void SetSiblingIndex(int index)
        {
            // Root objects are not reordered here, unlike Unity, where this moves a root among the
            // scene's roots.
            if (parentNode == null) return;
            parentNode.children.Remove(this);
            parentNode.children.Insert(Math.Max(0, Math.Min(index, parentNode.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentNode) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        /// <summary>Finds a child by name or path; what the unwritten scene would hold is made on first use,
        /// and what it does not hold (SceneData.Lacks) is null, as the engine gives it.</summary>
        public Transform Find(string path)
        {
            Transform found = FindExisting(path);
            if (found != null) return found;
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    if (t.lacking != null && t.lacking.Contains(part)) return null;
                    // A missing name is created as a new child here instead of being reported,
                    // unlike Unity, where Find gives null for any path that does not exist; only
                    // names in lacking give null.
                    var go = new GameObject(part);
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        internal Transform FindExisting(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = part == ".." ? t.parentNode : t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public new T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public new T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Transform t in SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && t != this) continue;
                Component c = t.gameObject.GetComponent(typeof(T), false);
                if (c != null) return (T)(object)c;
            }
            return (T)(object)gameObject.GetComponent(typeof(T), true);
        }
        public new T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy || t == this)
                .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        }
        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parentNode)
            {
                // Inactive objects are searched too here, unlike Unity, which returns only
                // components on active objects from this overload.
                Component c = t.gameObject.GetComponent(typeof(T), false);
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentNode != null ? parentNode.lossyScale : Vector3.one;
                return Vector3.Scale(p, localScale);
            }
        }
        public Quaternion rotation
        {
            get { return parentNode != null ? parentNode.rotation * localRotation : localRotation; }
            set { localRotation = parentNode != null ? Quaternion.Inverse(parentNode.rotation) * value : value; }
        }
        public Vector3 position
        {
            get { return parentNode != null ? parentNode.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentNode != null ? parentNode.InverseTransformPoint(value) : value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
        public void Translate(Vector3 d) { Translate(d, Space.Self); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(Vector3 d, Space relativeTo) { position += relativeTo == Space.World ? d : TransformDirection(d); }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void SetPositionAndRotation(Vector3 p, Quaternion q) { position = p; rotation = q; }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }
    }

    public enum Space { World = 0, Self = 1 }

    /// <summary>Every object's transform is a RectTransform here, as the UI's would be.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>The anchor reference point in the parent's space: the point of the parent's rect at the
        /// anchors (where they are apart, at the pivot's place between them).</summary>
        Vector2 AnchorRef
        {
            get
            {
                if (!(parent is RectTransform p)) return Vector2.zero;
                Vector2 a = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return Vector2.Scale(a - p.pivot, p.rect.size);
            }
        }
        /// <summary>The pivot's place relative to the anchor reference point.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorRef; }
            set { Vector2 v = value + AnchorRef; localPosition = new Vector3(v.x, v.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        /// <summary>
        /// Only sizeDelta gives the size here, unlike Unity, where the width and height also add
        /// the parent's size times the gap between anchorMin and anchorMax.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            // The inset is ignored and anchors and position stay as they are, unlike Unity, which
            // moves the anchors to that parent edge and places the rect the inset away from it.
            SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }
    }
}
