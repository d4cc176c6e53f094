// Stand-in for the engine's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage,
// Text), the mesh types (VertexHelper, UIVertex) and the mesh effects (BaseMeshEffect, Shadow,
// Outline). Nothing is drawn: each graphic keeps its state (sprite, colour, fill, text) for the
// code and the host to read. Text measures itself with a plain per-character width.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultGraphicMaterial;
        Material graphicMaterial;
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial ?? (defaultGraphicMaterial = new Material { name = "Default UI Material" }); } }
        public virtual Material material { get { return graphicMaterial ?? defaultMaterial; } set { graphicMaterial = value; } }
        public virtual Texture mainTexture { get { return Texture2D.whiteTexture; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        /// <summary>The quad covering the rect, in this graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            vh.Clear();
            Color32 c = color;
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMin), color = c, uv0 = new Vector2(0f, 0f) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMax), color = c, uv0 = new Vector2(0f, 1f) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMax), color = c, uv0 = new Vector2(1f, 1f) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMin), color = c, uv0 = new Vector2(1f, 0f) });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>Builds the mesh as the canvas would before drawing: the graphic's own, then each mesh effect in order.</summary>
        internal VertexHelper BuildMesh()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
                if (effect.isActiveAndEnabled) effect.ModifyMesh(vh);
            return vh;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public float alphaHitTestMinimumThreshold { get; set; }
        public override Texture mainTexture { get { return sprite != null ? sprite.texture : base.mainTexture; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override Texture mainTexture { get { return texture != null ? texture : base.mainTexture; } }
    }

    public class Text : MaskableGraphic
    {
        string content = "";
        public Text() { color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }
        public virtual string text { get { return content; } set { content = value ?? ""; } }
        /// <summary>A scene's text always has a font: a blank one here.</summary>
        public Font font { get; set; } = new Font("font");
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }

        /// <summary>The text as shown, without rich-text tags.</summary>
        string Shown { get { return Regex.Replace(content, "<[^<>]+>", ""); } }
        float LineWidth(string line)
        {
            float w = 0f;
            foreach (char ch in line) w += ch < 128 ? fontSize * 0.5f : fontSize;
            return w;
        }
        /// <summary>The width of the longest line, with half a font size for a narrow character and a full one otherwise.</summary>
        public float preferredWidth
        {
            get { float w = 0f; foreach (string line in Shown.Split('\n')) w = Math.Max(w, LineWidth(line)); return w; }
        }
        /// <summary>The height of the lines once wrapped to the rect's width.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = 0;
                foreach (string line in Shown.Split('\n'))
                    lines += width > 0f ? Math.Max(1, (int)Math.Ceiling(LineWidth(line) / width)) : 1;
                return lines * fontSize;
            }
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector4 uv0;
    }

    /// <summary>The vertices and triangles a graphic's mesh is built from.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) { verts.Add(v); }
        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }
        /// <summary>The triangles as a list of three vertices each.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = this.verts.Count;
            this.verts.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3) AddTriangle(start + i, start + i + 1, start + i + 2);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponents<Graphic>().Length > 0 ? GetComponents<Graphic>()[0] : null; } }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        protected readonly Vector2 effectDistance = new Vector2(1f, -1f);
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

        /// <summary>Adds a copy of the mesh under it, moved by the distance and in the effect colour.</summary>
        protected void AddCopy(List<UIVertex> stream, int count, Vector2 offset)
        {
            for (int i = 0; i < count; i++)
            {
                UIVertex v = stream[i];
                v.position += new Vector3(offset.x, offset.y, 0f);
                Color32 c = effectColor;
                c.a = (byte)(c.a * stream[i].color.a / 255);
                v.color = c;
                stream.Add(v);
            }
        }
        protected void Rebuild(VertexHelper vh, Vector2[] offsets)
        {
            if (!IsActive()) return;
            var stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            int count = stream.Count;
            foreach (Vector2 o in offsets) AddCopy(stream, count, o);
            // The copies are drawn first, so they sit under the original.
            var ordered = stream.GetRange(count, stream.Count - count);
            ordered.AddRange(stream.GetRange(0, count));
            vh.Clear();
            vh.AddUIVertexTriangleStream(ordered);
        }
        public override void ModifyMesh(VertexHelper vh) { Rebuild(vh, new[] { effectDistance }); }
    }

    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            Vector2 d = effectDistance;
            Rebuild(vh, new[] { d, new Vector2(d.x, -d.y), new Vector2(-d.x, d.y), new Vector2(-d.x, -d.y) });
        }
    }
}
