// Stand-in for the engine's UI controls (UnityEngine.UI Selectable, Button, Toggle, ToggleGroup,
// InputField, Dropdown, ScrollRect). Each keeps its state and fires its event when the code or the
// host changes it. The host's touches arrive through the handler entries (OnPointerClick, OnDrag...),
// which act only while the control is active and interactable, as in the engine.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
        /// <summary>The image the control shows: a scene's control uses the one on its own object.</summary>
        public Image image { get { return gameObject.GetComponent<Image>(); } }
        /// <summary>Interactable, and no canvas group above forbids it.</summary>
        public virtual bool IsInteractable() { return interactable && CanvasGroup.Allows(transform, false); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        ToggleGroup toggleGroup;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Fires onValueChanged when it changes; in a group, turning on turns the others off.</summary>
        public bool isOn { get { return on; } set { Set(value, false); } }

        internal void Set(bool value, bool byGroup)
        {
            if (on == value) return;
            bool inGroup = !byGroup && toggleGroup != null && toggleGroup.isActiveAndEnabled && IsActive();
            if (inGroup && !value && !toggleGroup.allowSwitchOff) return;
            on = value;
            if (inGroup && on) toggleGroup.NotifyToggleOn(this);
            onValueChanged.Invoke(on);
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup?.UnregisterToggle(this);
                toggleGroup = value;
                if (value != null && IsActive()) value.RegisterToggle(this);
                if (value != null && on && IsActive()) value.NotifyToggleOn(this);
            }
        }

        protected override void OnEnable() { if (toggleGroup != null) { toggleGroup.RegisterToggle(this); if (on) toggleGroup.NotifyToggleOn(this); } }
        protected override void OnDisable() { toggleGroup?.UnregisterToggle(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();
        internal bool allowSwitchOff;
        internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }
        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToArray()) if (t != toggle) t.Set(false, true);
        }
        public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }
    }

    public class InputField : Selectable
    {
        [System.Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [System.Serializable] public class SubmitEvent : UnityEvent<string> { }
        string content = "";
        [SerializeField] Text m_TextComponent;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        /// <summary>The label that shows the typed text (the scene's field wires its child "Text").</summary>
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; if (value != null) value.text = content; } }
        /// <summary>Setting the text shows it in the label and fires onValueChanged when it changes (the host's typing comes this way too).</summary>
        public string text
        {
            get { return content; }
            set
            {
                string v = value ?? "";
                if (v == content) return;
                content = v;
                if (m_TextComponent != null) m_TextComponent.text = content;
                onValueChanged.Invoke(content);
            }
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        [System.Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Image m_CaptionImage;
        int selected;
        GameObject blocker;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; } }

        public int value
        {
            get { return selected; }
            set
            {
                int v = Mathf.Clamp(value, 0, options.Count - 1 < 0 ? 0 : options.Count - 1);
                if (v == selected) return;
                selected = v;
                onValueChanged.Invoke(selected);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }

        /// <summary>Opens the list: a blocker over the root canvas catches the touch that closes it.</summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || blocker != null) return;
            Canvas root = null;
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent(typeof(Canvas), false) is Canvas c) root = c;
            blocker = CreateBlocker(root);
        }
        public void Hide()
        {
            if (blocker == null) return;
            DestroyBlocker(blocker);
            blocker = null;
        }

        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            var go = new GameObject("Blocker");
            if (rootCanvas != null) go.transform.SetParent(rootCanvas.transform, false);
            go.AddComponent<Image>().color = Color.clear;
            go.AddComponent<Button>().onClick.AddListener(Hide);
            return go;
        }
        protected virtual void DestroyBlocker(GameObject blocker) { Destroy(blocker); }
    }

    /// <summary>A scrolling view: its content moves under the view (the object's own rect).</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        RectTransform contentRect;
        /// <summary>The scene's scroll view holds its content at Viewport/Content.</summary>
        public RectTransform content
        {
            get { if (contentRect == null) contentRect = (RectTransform)transform.Find("Viewport/Content"); return contentRect; }
            set { contentRect = value; }
        }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        RectTransform View { get { return (RectTransform)transform; } }
        Vector2 Normalized { get { return new Vector2(GetNormalized(0), GetNormalized(1)); } }

        /// <summary>The content's corners in the view's space.</summary>
        void ContentBounds(out Vector2 min, out Vector2 max)
        {
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 w in corners)
            {
                Vector3 p = View.InverseTransformPoint(w);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
        }

        /// <summary>0 at the content's start (left or bottom), 1 at its end.</summary>
        float GetNormalized(int axis)
        {
            ContentBounds(out Vector2 min, out Vector2 max);
            Rect view = View.rect;
            float viewMin = axis == 0 ? view.xMin : view.yMin, viewSize = axis == 0 ? view.width : view.height;
            float hidden = (max[axis] - min[axis]) - viewSize;
            if (hidden <= 0f) return viewMin > min[axis] ? 1f : 0f;
            return (viewMin - min[axis]) / hidden;
        }

        /// <summary>Moves the content so the view shows the given point of it; fires onValueChanged.</summary>
        void SetNormalized(float value, int axis)
        {
            ContentBounds(out Vector2 min, out Vector2 max);
            Rect view = View.rect;
            float viewMin = axis == 0 ? view.xMin : view.yMin, viewSize = axis == 0 ? view.width : view.height;
            float hidden = (max[axis] - min[axis]) - viewSize;
            float shift = (viewMin - value * hidden) - min[axis];
            if (Mathf.Abs(shift) <= 0.01f) return;
            Vector3 p = content.localPosition;
            if (axis == 0) p.x += shift; else p.y += shift;
            content.localPosition = p;
            onValueChanged.Invoke(Normalized);
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        /// <summary>Nothing keeps moving after a drag here (no inertia), so there is nothing to stop.</summary>
        public void StopMovement() { }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>Moves the content with the finger.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || eventData == null || eventData.delta == Vector2.zero) return;
            content.anchoredPosition += eventData.delta;
            onValueChanged.Invoke(Normalized);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
