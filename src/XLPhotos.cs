/*
 * Opens a native photo picker and returns the chosen images to C#. The public overloads fill in
 * defaults and pass to a single entry point, which stores the caller's callback in a static field
 * and calls the native showPhotoPicker with a statically held handler. That handler turns the
 * native JSON string and integer result code into a list of XLPhoto objects and a Result value.
 * Only one callback is stored at a time, so a second picker call replaces the callback of the
 * first.
 */
using System.Runtime.InteropServices;
using AOT;
using System.Collections.Generic;
using UnityEngine;


public class XLPhotos
{
    /// <summary>
    /// Order gives the values 0 to 3, which the native handler matches by number.
    /// </summary>
    public enum Result
    {
        Success,
        Cancel,
        PermissionDenied,
        Restricted

    }

    public class XLPhoto
    {
        public string thumbBase64;
        public string originBase64;
        public string path;
    }

    public delegate void XLPhotoCallback(List<XLPhoto> photos, Result result);

    private delegate void XLPhotoNitaveCallback(string photos, int result);

    private const string LIBRARY_NAME = "xl_photos";

    /// <summary>
    /// Replaced on each showPhotoPicker call; results go only to the latest caller.
    /// </summary>
    private static XLPhotoCallback xlPhotoCallback;

    /// <summary>
    /// Held in a static field so the delegate passed to the native side is never collected.
    /// </summary>
    private static XLPhotoNitaveCallback xlPhotoNitaveCallback = new XLPhotoNitaveCallback(HandleXLPhotoNitaveCallback);

    [DllImport(LIBRARY_NAME, EntryPoint = "showPhotoPicker")]
    private static extern void showPhotoPicker(XLPhotoNitaveCallback callback, int maxSelectedCount, int gifEnable, int cropWidth, int cropHeight);

    /// <summary>
    /// Runs once before the class is first used and initialises the Java side.
    /// </summary>
    static XLPhotos()
    {
        using (AndroidJavaClass cls = new AndroidJavaClass("com.xl.xlphotos.XLPhoto"))
        {
            cls.CallStatic("init");
        }
    }

    [MonoPInvokeCallback(typeof(XLPhotoNitaveCallback))]
    static void HandleXLPhotoNitaveCallback(string photos, int result)
    {
        if (xlPhotoCallback != null)
        {
            List<XLPhoto> xlPhotos = new List<XLPhoto>();
            switch (result)
            {
                case 0:
                {
                    object obj = XLJson.Json.Deserialize(photos);
                    foreach (Dictionary<string, object> i in (List<object>)obj)
                    {
                        if (i.ContainsKey("origin"))
                        {
                            string origin = (string)i["origin"];
                            XLPhoto photo = new XLPhoto();
                            photo.originBase64 = origin;
                            xlPhotos.Add(photo);
                        }
                        if (i.ContainsKey("path"))
                        {
                            string path = (string)i["path"];
                            XLPhoto photo = new XLPhoto();
                            photo.path = path;
                            xlPhotos.Add(photo);
                        }
                    }
                    xlPhotoCallback(xlPhotos, Result.Success);
                    break;
                }
                case 1:
                {
                    xlPhotoCallback(xlPhotos, Result.Cancel);
                    break;
                }
                case 2:
                {
                    xlPhotoCallback(xlPhotos, Result.PermissionDenied);
                    break;
                }
                case 3:
                {
                    xlPhotoCallback(xlPhotos, Result.Restricted);
                    break;
                }
                default:
                    break;
            }
        }
    }

    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount, int gifEnable, int cropWidth, int cropHeight)
    {
        Debug.Log("showPhotoPicker");
        xlPhotoCallback = callback;
        // The same statically held delegate is passed to the native side on every call.
        showPhotoPicker(xlPhotoNitaveCallback, maxCount, gifEnable, cropWidth, cropHeight);
    }

    /// <summary>
    /// With no GIF option, gifEnable is passed as 0.
    /// </summary>
    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount, int cropWidth, int cropHeight)
    {
        showPhotoPicker(callback, maxCount, 0, cropWidth, cropHeight);
    }

    /// <summary>
    /// Crop width and height default to 0.
    /// </summary>
    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount, int gifEnable)
    {
        showPhotoPicker(callback, maxCount, gifEnable, 0, 0);
    }

    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount)
    {
        showPhotoPicker(callback, maxCount, 0, 0, 0);
    }

    public static void showPhotoPicker(XLPhotoCallback callback)
    {
        // Default picks a single photo, with GIFs and cropping set to 0.
        showPhotoPicker(callback, 1, 0, 0, 0);
    }

}
