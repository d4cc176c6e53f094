// Platform core: the build's first scene, "Splash", which the host starts in (the code names it in
// GlobalListener, ConfirmDlg, LoginTemp): /Canvas/Image with SplashCtrl, which WebManager finds
// there when the system configuration and a saved account's login are answered. And "LoginTemp",
// which deleting an account loads: a UIRoot with no main panel, whose login dialog is shown.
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
            // LoginTemp's register, find-password and nickname dialogs come from UIRootManager, and
            // WebManager.Recv_Login goes on through its login dialog, LoginDlg (a LoginTemp).
            Transform root = UIRoot("MainPanel");
            foreach (string input in new[] { "AccountLine/Account", "PasswordLine/Password" }) root.Find("ReUseUI/Login/LoginPanel/" + input).GetComponent<InputField>();
            Set(Make(root, "ReUseUI/Login", typeof(LoginDlg)), "transCall", null);
        }
    }
}
