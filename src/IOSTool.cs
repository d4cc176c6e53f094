/*
 * Exposes three native iOS functions, linked into the player through DllImport("__Internal"), as
 * public static methods that pass their argument straight through and return the native result.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class IOSTool : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern bool _IOS_IsInstallApp(string packageIOSName);

    [DllImport("__Internal")]
    private static extern bool _IOS_OpenApp(string packageIOSName);

    [DllImport("__Internal")]
    private static extern bool _IOS_IsFullScreen();

    /// <summary>
    /// Keeps the latest install-check answer per queried name; querying the same name again
    /// overwrites the earlier entry.
    /// </summary>
    private static Dictionary<string, bool> IsInstallAppTable = new Dictionary<string, bool>();
    public static bool Unity_IOS_IsInstallApp(string packageIOSName) 
    {
        bool isInstall = _IOS_IsInstallApp(packageIOSName);
        IsInstallAppTable[packageIOSName] = isInstall;
        return isInstall;
    }

    public static bool Unity_IOS_OpenApp(string packageIOSName) 
    {
        bool isInstall = _IOS_OpenApp(packageIOSName);
        return isInstall;
    }

    public static bool Unity_IOS_IsFullScreen()
    {
        bool ret = _IOS_IsFullScreen();
        return ret;
    }
}
