/*
 * Holds int-keyed sprite and texture caches and runs image load requests one at a time. Each
 * request records a URL, a target image and the coroutine that loads it; the first request starts
 * the loop, and each finished load starts the next queued one until the list is empty. The manager
 * creates itself on first access and keeps a disk folder path for cached images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesCache<T>
{
    /// <summary>
    /// Keyed by int; what the key stands for is left to the callers.
    /// </summary>
    public Dictionary<int, T> cacheDic;

    public ResourcesCache()
    {
        cacheDic = new Dictionary<int, T>();
    }

}

/// <summary>
/// 统一管理图片的加载的请求队列
/// </summary>
public class CoroutineItem
{
    /// <summary>
    /// Only one of the three targets is set per request, together with its matching loader.
    /// </summary>
    public string url;

    public Image img;
    public CircleImage circleImg;
    public RectangleImage rectangleImg;

    public Func<string, Image, IEnumerator> loadImageFunc;
    public Func<string, CircleImage, IEnumerator> loadCircleImageFunc;
    public Func<string, RectangleImage, IEnumerator> loadRectangleImageFunc;
}

public class MemoryCacheManager : MonoBehaviour
{
    private static MemoryCacheManager instance;

    public ResourcesCache<Sprite> resourcesCacheSprite;
    public ResourcesCache<Texture2D> resourcesCacheTexture;

    /// <summary>
    /// Pending requests in arrival order; the head is always the one being loaded.
    /// </summary>
    List<CoroutineItem> CoroutineItemList;
    /// <summary>
    /// Non-null while a load is running; the request methods start the loop only when it is null.
    /// </summary>
    CoroutineItem curCoroutineItem;

    public string path;


    /// <summary>
    /// AddComponent runs Awake at once, which sets instance, so the first call returns the new
    /// manager.
    /// </summary>
    public static MemoryCacheManager Instance()
    {
        if (instance == null)
        {
            GameObject MemoryCacheManagerObj = new GameObject();
            MemoryCacheManagerObj.AddComponent<MemoryCacheManager>();
            MemoryCacheManagerObj.name = "MemoryCacheManager";
        }
        return instance;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            instance.resourcesCacheSprite = new ResourcesCache<Sprite>();
            instance.resourcesCacheTexture = new ResourcesCache<Texture2D>();
            instance.CoroutineItemList = new List<CoroutineItem>();

            // Creates the image cache folder under the persistent data path if it is missing.
            path = Application.persistentDataPath + "/ImageCache/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void RequestLoadImage(string url, Image image, Func<string, Image, IEnumerator> func)
    {
        CoroutineItem item = new CoroutineItem();
        item.url = url;
        item.img = image;
        item.loadImageFunc = func;
        instance.CoroutineItemList.Add(item);
        // Only the first request into an idle queue starts the loop; later ones just wait in the
        // list.
        if (curCoroutineItem == null)
        {
            curCoroutineItem = item;
            StartCoroutine(LoadImage());
        }
    }

    public void RequestLoadCircleImage(string url, CircleImage image, Func<string, CircleImage, IEnumerator> func)
    {
        CoroutineItem item = new CoroutineItem();
        item.url = url;
        item.circleImg = image;
        item.loadCircleImageFunc = func;
        instance.CoroutineItemList.Add(item);
        if (curCoroutineItem == null)
        {
            curCoroutineItem = item;
            StartCoroutine(LoadImage());
        }
    }

    public void RequestLoadRectangleImage(string url, RectangleImage image, Func<string, RectangleImage, IEnumerator> func)
    {
        CoroutineItem item = new CoroutineItem();
        item.url = url;
        item.rectangleImg = image;
        item.loadRectangleImageFunc = func;
        instance.CoroutineItemList.Add(item);
        if (curCoroutineItem == null)
        {
            curCoroutineItem = instance.CoroutineItemList[0];
            StartCoroutine(LoadImage());
        }
    }

    /// <summary>
    /// Waits for the item's loader to finish, then removes the head and starts the next item or
    /// marks the queue idle. An item with no target set is removed without loading.
    /// </summary>
    IEnumerator LoadImage()
    {
        if (curCoroutineItem.img != null)
        {
            yield return this.StartCoroutine(curCoroutineItem.loadImageFunc(curCoroutineItem.url, curCoroutineItem.img));
        }
        else if (curCoroutineItem.circleImg != null)
        {
            yield return this.StartCoroutine(curCoroutineItem.loadCircleImageFunc(curCoroutineItem.url, curCoroutineItem.circleImg));
        }
        else if (curCoroutineItem.rectangleImg != null)
        {
            yield return this.StartCoroutine(curCoroutineItem.loadRectangleImageFunc(curCoroutineItem.url, curCoroutineItem.rectangleImg));
        }

        CoroutineItemList.RemoveAt(0);

        if (CoroutineItemList.Count > 0)
        {
            curCoroutineItem = CoroutineItemList[0];
            StartCoroutine(LoadImage());
        }
        else
        {
            curCoroutineItem = null;
        }
    }
}
