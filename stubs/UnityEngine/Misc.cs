// Stand-in for smaller engine pieces: TextMesh (3D text, keeps its text), Ping (the simulated
// network answers from the next frame while it is up), Graphics (draws nothing), GUIUtility
// (the clipboard, kept in memory).
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public sealed class Ping
    {
        /// <summary>Whether the simulated network answers pings; the host or a test may take it down.</summary>
        public static bool NetworkUp = true;
        readonly int sentFrame;
        readonly bool answered;
        public Ping(string address) { ip = address; sentFrame = Time.frameCount; answered = NetworkUp; }
        public string ip { get; private set; }
        public bool isDone { get { return answered && Time.frameCount > sentFrame; } }
        /// <summary>Round-trip milliseconds once done, -1 before.</summary>
        public int time { get { return isDone ? 1 : -1; } }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
