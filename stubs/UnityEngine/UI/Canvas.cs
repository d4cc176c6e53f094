// Stand-in for the engine's Canvas and CanvasGroup (namespace UnityEngine) and the text anchor
// enum: a canvas keeps its sorting and takes its scale from a CanvasScaler beside it; a canvas
// group's alpha, interactable and blocksRaycasts apply to the UI under it.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4,
        MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8
    }

    /// <summary>A component that decides whether a raycast at a screen point hits its object.</summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class Canvas : Behaviour
    {
        float ownScale = 1f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        /// <summary>Set by the CanvasScaler on the same object when there is one.</summary>
        public float scaleFactor
        {
            get { var s = gameObject.GetComponent(typeof(UI.CanvasScaler), false) as UI.CanvasScaler; return s != null ? s.ScaleFor(this) : ownScale; }
            set { ownScale = value; }
        }

        /// <summary>Brings every layout up to date, as the engine does before it draws.</summary>
        public static void ForceUpdateCanvases() { UI.LayoutRebuilder.RebuildAll(); }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;
        public float alpha { get { return groupAlpha; } set { groupAlpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        /// <summary>Whether the groups from this object up allow interaction or raycasts.</summary>
        internal static bool Allows(Transform from, bool raycasts)
        {
            for (Transform t = from; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled) continue;
                    if (!(raycasts ? g.blocksRaycasts : g.interactable)) return false;
                }
            return true;
        }
    }
}
