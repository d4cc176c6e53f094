using System;


#if UNITY_ANDROID && !UNITY_EDITOR

using UnityEngine;

public class AndroidTool : MonoBehaviour
{
    public static string GetChannel()
    {
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        return activity.Call<string>("getAppMetaData", "BoardGame_channel");
    }

    public static void GetMobScene()
    {
    }


    // 检测是否安装APP
    public static bool Unity_Android_IsInstallApp(string pkgName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager"))
                {
                    using (AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
                    {
                        if (intent != null)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }




    /// <summary>
    /// 第三方应用程序启动
    /// </summary>
    /// <returns>true:启动 false：未启动</returns>
    /// <param name="pkgName">第三方应用的包名</param>
    public static bool Unity_Android_OpenApp(String pkgName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager"))
                {
                    using (AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
                    {
                        if (intent != null)
                        {
                            jo.Call("startActivity", intent);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}


#else

using UnityEngine;

public class AndroidTool : MonoBehaviour
{
    public static string GetChannel()
    {
        return "";
    }


    public static void GetMobScene()
    {

    }

    public static bool Unity_Android_IsInstallApp(string pkgName)
    {
        return true;
    }

    public static bool Unity_Android_OpenApp(String pkgName)
    {
        return true;
    }
}

#endif
