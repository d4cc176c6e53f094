// Stand-in for the engine's renderers (Renderer, SpriteRenderer): nothing is drawn, they keep
// what is set on them (sprite, color, material, sorting order, enabled).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>A blank material until one is set.</summary>
        public Material material { get { if (mat == null) mat = new Material(); return mat; } set { mat = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
