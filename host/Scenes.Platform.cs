// Platform core: the build's first scene, "Splash", which the host starts in (the code names it in
// GlobalListener, ConfirmDlg, LoginTemp): /Canvas/Image with SplashCtrl, which WebManager finds
// there when the system configuration and a saved account's login are answered.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public static void Splash()
        {
            Global();
            Make(Canvas(), "Image", typeof(SplashCtrl));
        }
    }
}
