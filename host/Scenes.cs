// The scene list: for each scene the code loads, the root objects and components that the scene
// would hold and that nothing in the code creates (the objects found by name, the component that
// starts the scene). The engine stand-in builds the rest on first use.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.Register("Login", () =>
            {
                Global();
                Transform root = UIRoot();
                Make(root, "ReUseUI/Login", typeof(LoginDlg));
            });
            SceneManager.Register("Hall", () =>
            {
                Global();
                UIRoot();
                Make(Canvas(), "Hall", typeof(HallDlg));
                Make(Canvas(), "HallBottom", typeof(HallBottomDlg));
            });
            SceneManager.Register("Switch", () =>
            {
                Global();
                Make(Canvas(), "Switch", typeof(SwitchCanvasController));
            });
            SceneManager.Register("Shop", () =>
            {
                Global();
                Make(Canvas(), "Shop", typeof(ShopDlg));
            });
            SceneManager.Register("WebGame", () =>
            {
                Global();
                Make(Canvas(), "WebGame", typeof(Games.WebGame.WebGame));
            });
            // Each game's scene: what its part's file (Scenes.<Part>.cs) builds in a method Build<GameType name>.
            foreach (string game in Enum.GetNames(typeof(GameType)))
            {
                MethodInfo build = typeof(Scenes).GetMethod("Build" + game, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                SceneManager.Register(game, () => { Global(); Canvas(); build?.Invoke(null, null); });
            }
        }

        /// <summary>The objects the first scene makes and that live across scene loads.</summary>
        static void Global()
        {
            if (GameObject.Find("GlobalListener") != null) return;
            new GameObject("WebSendMessage", typeof(WebSendMessage));
            new GameObject("MOBMessageReceiver", typeof(MobMessageReceive), typeof(cn.sharesdk.unity3d.ShareSDK), typeof(cn.sharesdk.unity3d.MobSDK));
            new GameObject("GlobalListener", typeof(GlobalListener));
            new GameObject("GVoiceController", typeof(GVoiceController));
            new GameObject("AudioManager", typeof(AudioManager));
            new GameObject("AssetBundleLoader", typeof(AssetBundleLoader));
            new GameObject("GameIconsCache", typeof(GameIconsCache));
            new GameObject("UnityPurchaseHelper", typeof(UnityPurchaseHelper), typeof(UnityVIPPurchaseHelper));
        }

        internal static Transform Canvas()
        {
            GameObject canvas = GameObject.Find("/Canvas");
            return canvas != null ? canvas.transform : new GameObject("Canvas", typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler)).transform;
        }

        /// <summary>Canvas/UIRoot with its three layers wired to UIRootManager.</summary>
        static Transform UIRoot()
        {
            Transform root = Canvas().Find("UIRoot");
            var manager = root.gameObject.AddComponent<UIRootManager>();
            Set(manager, "transMainPanel", root.Find("MainPanel"));
            Set(manager, "transReUseUI", root.Find("ReUseUI"));
            Set(manager, "transPopWindow", root.Find("PopWindow"));
            return root;
        }

        internal static Component Make(Transform parent, string path, Type component)
        {
            return parent.Find(path).gameObject.AddComponent(component);
        }

        /// <summary>Sets a serialized field as the scene would, dropping the blank the stand-in made for it.</summary>
        internal static void Set(Component c, string field, object value)
        {
            FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object old = f.GetValue(c);
            GameObject blank = old as GameObject ?? (old as Component)?.gameObject;
            if (blank != null && blank.name == field && blank != (value as Component)?.gameObject) UnityEngine.Object.DestroyImmediate(blank);
            f.SetValue(c, value);
        }
    }
}
