// The WebGame scene (part WebGame): NetRecvMsgWebGame looks for the WebGame component on the root
// "/Canvas" itself.
namespace Host
{
    public static partial class Scenes
    {
        public static void BuildWebGame()
        {
            Canvas().gameObject.AddComponent<Games.WebGame.WebGame>();
        }
    }
}
