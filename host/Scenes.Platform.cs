// Platform core: the build's first scene, "Splash", which the host starts in (the code names it in
// GlobalListener, ConfirmDlg, LoginTemp): /Canvas/Image with SplashCtrl, which WebManager finds
// there when the system configuration and a saved account's login are answered. And "LoginTemp",
// which deleting an account loads: the LoginTemp script on its root, over the login panel it reads.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public static void Splash()
        {
            Global();
            Make(Canvas(), "Image", typeof(SplashCtrl));
        }

        public static void LoginTempScene()
        {
            Global();
            Transform canvas = Canvas();
            foreach (string input in new[] { "AccountLine/Account", "PasswordLine/Password" }) canvas.Find("LoginPanel/" + input).GetComponent<InputField>();
            canvas.gameObject.AddComponent<LoginTemp>();
        }
    }
}
