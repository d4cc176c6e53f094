// Stand-in for the engine's art assets (Sprite, Texture, Texture2D, RenderTexture, AudioClip,
// Material, Shader, Font): blank placeholders that keep their name, size and what is set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = Color.white; return t; } }

        int Index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
        public Color GetPixel(int x, int y) { return pixels.Length == 0 ? Color.clear : pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { if (pixels.Length > 0) pixels[Index(x, y)] = color; }
        public void Apply() { }
        public bool Resize(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; return true; }
        /// <summary>No image is decoded here: the texture keeps its size and the data is accepted.</summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        /// <summary>A blank encoding: a short header standing for the picture (nothing is drawn here).</summary>
        public byte[] EncodeToPNG() { return new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }; }
        public byte[] EncodeToJPG() { return new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }; }
    }

    public sealed class RenderTexture : Texture { }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>The sprite's extent in world units around its pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3(rect.width / 2f - pivot.x, rect.height / 2f - pivot.y, 0f) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        public Sprite() { texture = new Texture2D(2, 2); rect = new Rect(0f, 0f, 2f, 2f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>A blank clip lasts no time: a source playing it once stops in the next frame.</summary>
        public float length { get; private set; }
    }

    public sealed class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Color color { get { return values.TryGetValue("_Color", out object v) ? (Color)v : Color.white; } set { values["_Color"] = value; } }
        public void SetFloat(string n, float v) { values[n] = v; }
        public float GetFloat(string n) { return values.TryGetValue(n, out object v) && v is float f ? f : 0f; }
        public void SetColor(string n, Color v) { values[n] = v; }
        public void SetTexture(string n, Texture v) { values[n] = v; }
        public void EnableKeyword(string k) { keywords.Add(k); }
        public void DisableKeyword(string k) { keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
        /// <summary>A blank shader declares nothing: a property exists once a value is set for it.</summary>
        public bool HasProperty(string n) { return values.ContainsKey(n); }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        /// <summary>Nothing is rasterised; glyph metrics come from GetCharacterInfo directly.</summary>
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        /// <summary>A plain layout: wide (CJK and full-width) glyphs advance the font size, others half of it.</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            if (size <= 0) size = 14;
            info = new CharacterInfo { index = ch, size = size, advance = ch >= 0x2E80 ? size : (size + 1) / 2 };
            return true;
        }
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public int advance { get; set; }
    }
}
