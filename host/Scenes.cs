// The scene list: for each scene the code loads, the root objects and components that the scene
// would hold and that nothing in the code creates (the objects found by name, the component that
// starts the scene). The engine stand-in builds the rest on first use.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            // The build's first scene on a device (the code checks its name): the start logs in a saved account.
            SceneManager.Register("Splash", Splash);
            // The login scene that deleting an account loads (PersonalDlg.QuitGame).
            SceneManager.Register("LoginTemp", LoginTempScene);
            SceneManager.Register("Login", () =>
            {
                Global();
                Transform root = UIRoot();
                UIRootDialogs(root);
                Make(root, "ReUseUI/Login", typeof(LoginDlg));
                // The main panel's pages, named by MainPage; MainPanelDlg shows the start page.
                foreach (var page in new[] { ("PK", typeof(PKGameDlg)), ("Encyclopedia", typeof(EncyclopediaDlg)), ("Info", typeof(InfoDlg)), ("Personal", typeof(MainUI_PersonalDlg)) })
                    Hidden(root, "MainPanel/UpPanel/" + page.Item1, page.Item2);
                root.Find("MainPanel").gameObject.AddComponent<MainPanelDlg>();
                BuildMain(root);
                // Dialog prefabs whose script the code does not ask for before the player uses it.
                var manager = root.GetComponent<UIRootManager>();
                manager.prefabFindPwd.GetComponent<FindPwdDlg>();
                manager.prefabBindPhoneSetPwd.GetComponent<BindPhoneSetPwdDlg>();
                // The loudspeaker dialog is copied into the popup layer from its prefab (UIRootManager.CreatNotificationDlg).
                NoticeList(manager.prefabNotification.GetComponent<NotificationDlg>());
                SceneData.Lacks(root.Find("PopWindow"), "NotificationDlg");
                // The settings dialog's phone-binding prefab: WebManager finds its copy by the prefab's name.
                GameObject bind = Resources.Load<GameObject>("BindMobileDlg");
                bind.GetComponent<BindMobileDlg>();
                var setup = Resources.Load<GameObject>("SetupDlg").GetComponent<SetupDlg>();
                Set(setup, "prefabBindMoblie", bind);
                // Its change-password and invitation-code prefabs, whose copies WebManager finds by these names.
                GameObject password = Resources.Load<GameObject>("ChangePasswordDlg");
                password.GetComponent<ChangePasswordDlg>();
                Set(setup, "prefabChangePassword", password);
                var invitor = Resources.Load<GameObject>("BindInvitor").GetComponent<BindInvitorDlg>();
                Set(invitor, "invitationCodeInput", invitor.transform.Find("InputField").GetComponent<InputField>());
                if (!invitor.transform.Cast<Transform>().Any(c => c.name == "ButtonConfirm"))   // wired once: the prefab stays loaded
                    UnityEditor.Events.UnityEventTools.AddPersistentListener(invitor.transform.Find("ButtonConfirm").gameObject.AddComponent<Button>().onClick, invitor.OnClick_Confirm);
                Set(setup, "prefabBindInvitor", invitor.gameObject);
                Set(manager, "prefabSetup", setup.gameObject);
                Make(Canvas(), "FPS", typeof(FPSShower));
                // The Hall's pages and room panel and the Shop are other scenes' (WebManager.Recv_QueryUserInfo and Recv_Ready,
                // NetRecvMessage's room messages look them up first).
                SceneData.Lacks(Canvas(), "Personal", "Shop", "Hall", "Room");
            });
            SceneManager.Register("Hall", () =>
            {
                Global();
                Make(Canvas(), "Hall", typeof(HallDlg));
                Make(Canvas(), "HallBottom", typeof(HallBottomDlg));
                // The room panel, hidden until HallDlg.EnterRoom: a seat per player (up to 10), and
                // four under the team-mode root.
                Transform room = Hidden(Canvas(), "Room", typeof(RoomDlg)).transform;
                for (int i = 0; i < 10; i++) Set(Make(room, "PlayerInfoRoot/Seat" + i, typeof(RoomMemberItem)), "seatID", i);
                for (int i = 0; i < 4; i++) Set(Make(room, "Player2VS2Root/PlayerInfoRoot/Seat" + i, typeof(RoomMemberItem)), "seatID", i);
                RoomDialogs(room);
                HallPages(Canvas());
                // The hall's canvas has no main panel's UIRoot, which the code looks up before the hall's own dialogs.
                SceneData.Lacks(Canvas(), "UIRoot", "Shop");
            });
            SceneManager.Register("Switch", () =>
            {
                Global();
                var switcher = Make(Canvas(), "Switch", typeof(SwitchCanvasController));
                // Each orientation's loading image, its progress bar starting empty.
                foreach (string side in new[] { "Vertical", "Horizontal" })
                {
                    Transform canvas = (Transform)typeof(SwitchCanvasController).GetField("canvas" + side, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(switcher);
                    Make(canvas, "Image" + side, typeof(SwitchDlg)).transform.Find("progressbar").GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
                }
            });
            SceneManager.Register("Shop", () =>
            {
                Global();
                BuildShop();
            });
            SceneManager.Register("WebGame", () =>
            {
                Global();
                BuildWebGame();
                InGame();
            });
            // Each game's scene: what its part's file (Scenes.<Part>.cs) builds in a method Build<GameType name>.
            foreach (string game in Enum.GetNames(typeof(GameType)))
            {
                MethodInfo build = typeof(Scenes).GetMethod("Build" + game, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                SceneManager.Register(game, () => { Global(); Canvas(); build?.Invoke(null, null); InGame(); });
            }
        }

        /// <summary>The objects the first scene makes and that live across scene loads.</summary>
        static void Global()
        {
            // The lost-connection dialogs' prefabs (CommonFunc.ShowEnsureDlg, ShowOnlyEnsureDlg) and the idle
            // warning's (WebSendMessage.ShowSuspendedDlg) with their scripts.
            Resources.Load<GameObject>("Prefabs/UI/EnsureDlg").GetComponent<EnsureDlg>();
            Resources.Load<GameObject>("Prefabs/UI/OnlyEnsureDlg").GetComponent<OnlyEnsureDlg>();
            Resources.Load<GameObject>("Prefabs/UI/CheckUserSuspend").GetComponent<CheckUserSuspendDlg>();
            // The in-game gift dialog's prefab, which CommonFunc.ShowGiftDlg copies under a game's canvas.
            GiftSlots(Resources.Load<GameObject>("Prefabs/UI/ImageGift").GetComponent<GiftDlg>().transform);
            if (GameObject.Find("GlobalListener") != null) return;
            new GameObject("WebSendMessage", typeof(WebSendMessage));
            new GameObject("MOBMessageReceiver", typeof(MobMessageReceive), typeof(cn.sharesdk.unity3d.ShareSDK), typeof(cn.sharesdk.unity3d.MobSDK));
            new GameObject("GlobalListener", typeof(GlobalListener));
            new GameObject("Receiver", typeof(Receiver));
            new GameObject("GVoiceController", typeof(GVoiceController));
            new GameObject("AudioManager", typeof(AudioManager));
            new GameObject("AssetBundleLoader", typeof(AssetBundleLoader));
            var icons = new GameObject("GameIconsCache", typeof(GameIconsCache)).GetComponent<GameIconsCache>();
            Set(icons, "sprGameIcon", Array.ConvertAll(Enum.GetNames(typeof(GameType)), n => new Sprite { name = n }));
            new GameObject("UnityPurchaseHelper", typeof(UnityPurchaseHelper), typeof(UnityVIPPurchaseHelper));
        }

        /// <summary>A game scene's canvas holds no idle warning: WebSendMessage.ShowSuspendedDlg copies its prefab there.
        /// Nor does the object a game opens the gift dialog under (GiftParents): CommonFunc.ShowGiftDlg copies its prefab there.</summary>
        static void InGame()
        {
            SceneData.Lacks(Canvas(), "CheckUserSuspend");
            foreach (string path in GiftParents)
                if (GameObject.Find(path) is GameObject parent) SceneData.Lacks(parent.transform, "ImageGift");
        }

        /// <summary>The games' parents of the gift dialog (the paths they give CommonFunc.ShowGiftDlg).</summary>
        static readonly string[] GiftParents = { "/Canvas", "Canvas/Root", "Canvas/GameRoot", "Root/Canvas", "Root/Canvas/RootScale",
            "Root/UILayer/Canvas", "Root/UI/Canvas/UI", "UIMain/Camera/Canvas/PanelMain/PanelPopupTip" };

        internal static Transform Canvas()
        {
            GameObject canvas = GameObject.Find("/Canvas");
            if (canvas != null) return canvas.transform;
            Transform made = new GameObject("Canvas", typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler), typeof(CanvasController)).transform;
            SceneData.Lacks(made, Popups);
            return made;
        }

        /// <summary>The dialogs CommonFunc.ShowSingleDlg copies from their prefabs into the popup layer when it holds none.</summary>
        static readonly string[] Popups = { "EnsureDlg", "OnlyEnsureDlg", "AdReward", "NewbieReward" };

        /// <summary>Canvas/UIRoot with its three layers wired to UIRootManager, less the ones it LACKS.</summary>
        static Transform UIRoot(params string[] lacks)
        {
            Transform root = Canvas().Find("UIRoot");
            SceneData.Lacks(root, lacks);
            var manager = root.gameObject.AddComponent<UIRootManager>();
            Set(manager, "transMainPanel", root.Find("MainPanel"));
            Set(manager, "transReUseUI", root.Find("ReUseUI"));
            Set(manager, "transPopWindow", root.Find("PopWindow"));
            SceneData.Lacks(root.Find("PopWindow"), Popups);
            return root;
        }

        internal static Component Make(Transform parent, string path, Type component)
        {
            return parent.Find(path).gameObject.AddComponent(component);
        }

        /// <summary>Make, on an object the scene holds hidden until the code shows it.</summary>
        static Component Hidden(Transform parent, string path, Type component)
        {
            parent.Find(path).gameObject.SetActive(false);
            return Make(parent, path, component);
        }

        /// <summary>Seat i's place in the screen's corners, where gifts fly to and from (a seat at the origin reads as no seat).</summary>
        internal static Vector3 SeatCorner(int i) { return new Vector3(i < 2 ? -800 : 800, i % 3 == 0 ? -400 : 400, 0); }

        /// <summary>n blank assets (sprites, sounds) named NAME0, NAME1, ...: the art the scene would list.</summary>
        internal static T[] Blanks<T>(int n, string name) where T : UnityEngine.Object, new()
        {
            var a = new T[n];
            for (int i = 0; i < n; i++) a[i] = new T { name = name + i };
            return a;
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
