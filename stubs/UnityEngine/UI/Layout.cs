// Stand-in for the engine's UI layout and canvas helpers (UnityEngine.UI HorizontalLayoutGroup,
// VerticalLayoutGroup, GridLayoutGroup, LayoutElement, ContentSizeFitter, LayoutRebuilder,
// CanvasScaler, GraphicRaycaster). Layout groups place their active children from the top-left
// corner (keeping the children's own sizes; a grid gives each its cell size) when a layout is
// rebuilt: by SetLayoutHorizontal/Vertical, LayoutRebuilder.ForceRebuildLayoutImmediate or
// Canvas.ForceUpdateCanvases. A ContentSizeFitter fits the preferred height, as the lists in this
// project's scenes do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        protected RectTransform rectTransform { get { return (RectTransform)transform; } }

        protected List<RectTransform> Children()
        {
            var list = new List<RectTransform>();
            foreach (Transform t in transform.children)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var le = t.gameObject.GetComponent(typeof(LayoutElement), false) as LayoutElement;
                if (le != null && le.isActiveAndEnabled && le.ignoreLayout) continue;
                list.Add((RectTransform)t);
            }
            return list;
        }

        /// <summary>Puts a child's rect with its top-left corner at (left, top) of this rect's space.</summary>
        protected static void Place(RectTransform child, float left, float top)
        {
            Vector2 size = child.sizeDelta;
            Vector3 p = child.localPosition;
            child.localPosition = new Vector3(left + size.x * child.pivot.x, top - size.y * (1f - child.pivot.y), p.z);
        }

        internal abstract float Preferred(int axis);
        public virtual void CalculateLayoutInputVertical() { }
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        protected abstract int MainAxis { get; }

        internal override float Preferred(int axis)
        {
            List<RectTransform> kids = Children();
            if (axis != MainAxis) return kids.Count == 0 ? 0f : kids.Max(k => k.sizeDelta[axis]);
            return kids.Sum(k => k.sizeDelta[axis]) + spacing * Math.Max(0, kids.Count - 1);
        }

        void Arrange()
        {
            Rect r = rectTransform.rect;
            List<RectTransform> kids = Children();
            int main = MainAxis;
            float along = main == 0 ? r.xMin : r.yMax;
            foreach (RectTransform k in kids)
            {
                Vector2 s = k.sizeDelta;
                if (main == 0)
                {
                    Place(k, along, r.yMax);
                    along += s.x + spacing;
                }
                else
                {
                    Place(k, r.xMin, along);
                    along -= s.y + spacing;
                }
            }
        }
        public override void SetLayoutHorizontal() { Arrange(); }
        public override void SetLayoutVertical() { Arrange(); }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int MainAxis { get { return 0; } } }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int MainAxis { get { return 1; } } }

    /// <summary>Fills rows left to right, as many cells to a row as the width holds.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;

        int Columns(int count)
        {
            float w = rectTransform.rect.width;
            int cols = (int)Math.Floor((w + spacing.x + 0.001f) / (cellSize.x + spacing.x));
            return Math.Max(1, Math.Min(cols, Math.Max(1, count)));
        }
        internal override float Preferred(int axis)
        {
            int n = Children().Count;
            if (n == 0) return 0f;
            int cols = Columns(n), rows = (n + cols - 1) / cols;
            return axis == 0 ? cols * cellSize.x + (cols - 1) * spacing.x : rows * cellSize.y + (rows - 1) * spacing.y;
        }
        void Arrange()
        {
            Rect r = rectTransform.rect;
            List<RectTransform> kids = Children();
            if (kids.Count == 0) return;
            int cols = Columns(kids.Count);
            float left = r.xMin, top = r.yMax;
            for (int i = 0; i < kids.Count; i++)
            {
                kids[i].sizeDelta = cellSize;
                Place(kids[i], left + (i % cols) * (cellSize.x + spacing.x), top - (i / cols) * (cellSize.y + spacing.y));
            }
        }
        public override void SetLayoutHorizontal() { Arrange(); }
        public override void SetLayoutVertical() { Arrange(); }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>The width is left as it is.</summary>
        public void SetLayoutHorizontal() { }
        /// <summary>Sets the height to the preferred height.</summary>
        public void SetLayoutVertical()
        {
            var rt = (RectTransform)transform;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, LayoutRebuilder.PreferredSize(rt, 1));
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>The size an object asks for: the largest of its layout group's, text's and image's.</summary>
        internal static float PreferredSize(RectTransform rt, int axis)
        {
            GameObject go = rt.gameObject;
            float size = 0f;
            foreach (LayoutGroup g in go.GetComponents<LayoutGroup>()) if (g.isActiveAndEnabled) size = Math.Max(size, g.Preferred(axis));
            foreach (Text t in go.GetComponents<Text>()) if (t.isActiveAndEnabled) size = Math.Max(size, axis == 0 ? t.preferredWidth : t.preferredHeight);
            foreach (Image i in go.GetComponents<Image>())
                if (i.isActiveAndEnabled && i.sprite != null) size = Math.Max(size, axis == 0 ? i.sprite.rect.width : i.sprite.rect.height);
            return size;
        }

        /// <summary>Lays out the object and everything under it: children first, so fitted sizes are known to their groups.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            foreach (Transform child in layoutRoot.children.ToArray())
                if (child.gameObject.activeInHierarchy) ForceRebuildLayoutImmediate((RectTransform)child);
            foreach (ContentSizeFitter f in layoutRoot.gameObject.GetComponents<ContentSizeFitter>())
                if (f.isActiveAndEnabled) { f.SetLayoutHorizontal(); f.SetLayoutVertical(); }
            foreach (LayoutGroup g in layoutRoot.gameObject.GetComponents<LayoutGroup>())
                if (g.isActiveAndEnabled) { g.SetLayoutHorizontal(); g.SetLayoutVertical(); }
        }

        internal static void RebuildAll()
        {
            foreach (GameObject root in SceneManagement.SceneManager.AllRoots().ToArray())
                if (root.activeInHierarchy) ForceRebuildLayoutImmediate((RectTransform)root.transform);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }

        /// <summary>Scales with the screen: the width and height ratios to the reference, blended by matchWidthOrHeight in log space.</summary>
        internal float ScaleFor(Canvas canvas)
        {
            if (referenceResolution.x <= 0f || referenceResolution.y <= 0f) return 1f;
            double logW = Math.Log(Screen.width / referenceResolution.x, 2), logH = Math.Log(Screen.height / referenceResolution.y, 2);
            return (float)Math.Pow(2, logW + (logH - logW) * matchWidthOrHeight);
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>The graphics under this canvas that take raycasts and whose rect holds the position (world space taken as screen pixels), topmost first.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = new List<RaycastResult>();
            var corners = new Vector3[4];
            foreach (Graphic g in GetComponentsInChildren<Graphic>())
            {
                if (!g.isActiveAndEnabled || !g.raycastTarget || !CanvasGroup.Allows(g.transform, true)) continue;
                g.rectTransform.GetWorldCorners(corners);
                Vector2 p = eventData.position;
                if (p.x < corners[0].x || p.x > corners[2].x || p.y < corners[0].y || p.y > corners[2].y) continue;
                if (!FiltersPass(g.transform, p)) continue;
                hits.Add(new RaycastResult { gameObject = g.gameObject, module = this });
            }
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }

        /// <summary>Raycast filters on the graphic's object and its parents (up to this canvas) may let the point through.</summary>
        bool FiltersPass(Transform from, Vector2 p)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                foreach (ICanvasRaycastFilter f in t.gameObject.GetComponents<ICanvasRaycastFilter>())
                    if (!(f is Behaviour b) || b.isActiveAndEnabled)
                        if (!f.IsRaycastLocationValid(p, null)) return false;
                if (t == transform) break;
            }
            return true;
        }
    }

}
