/*
 * Loads images from URLs into Image, RectangleImage and CircleImage components, keyed by the URL's
 * string hash code. Each Set method checks MemoryCacheManager's in-memory dictionary first. On a
 * miss it shows the default and passes a coroutine method to the manager's RequestLoad method: a
 * download coroutine if no file named by the hash exists under the cache path, or a local-file
 * loader if one does. The download coroutines write the encoded texture to that file and add the
 * result to the dictionary, so later calls for that URL hit memory. The rectangle path caches
 * textures; the others cache sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Networking;
using System.IO;
using System;

public class AsyncImageDownload : MonoBehaviour
{
	[HideInInspector]
	public string defaulturl = "placeholder";

    /// <summary>
    /// Cache files are named path plus the hash code, with no separator added here.
    /// </summary>
    string path
    {
        get
        {
            return MemoryCacheManager.Instance().path;
        }
    }

	[SerializeField]
	private Sprite defaultSprite;

	[SerializeField]
	private Texture2D defaultTexture;

	/// <summary>
	/// Used only by DownloadRectangleImage, before encoding and caching, so the file and the
	/// dictionary hold the returned texture. SetGrayArea fits this signature.
	/// </summary>
	public Func<Texture2D, Texture2D> downloadImageCallback;

	/// <summary>
	/// If defaultSprite is null, the image keeps whatever sprite it had.
	/// </summary>
	public void ResetImage(Image img){
		StopAllCoroutines ();
		if (defaultSprite != null)
		    img.sprite = defaultSprite;
	}

	public void SetAsyncImage(string url, Image image)
	{
		StopAllCoroutines ();
		if (string.IsNullOrEmpty (url)) {
			return;
		}
		// This is a substring test anywhere in the URL, so "a.png?x=1" passes. A URL with none of
		// these returns without touching the image.
		if (!url.Contains (".png") && !url.Contains (".jpg") && !url.Contains (".jpeg")) {
			Debug.LogWarning ("error image format：Only '.png' format could be used, AsyncImage url = " + url);
			return;
		}
		// The same number keys the memory dictionary and names the cache file, so two URLs with
		// equal hash codes share one entry.
		int hashKey = url.GetHashCode ();
		if (MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey (hashKey))
		{
			image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashKey];
		}
		else
		{
			// The default stays visible until the coroutine assigns the loaded sprite.
			image.sprite = defaultSprite;
			if (!File.Exists (path + hashKey.ToString ())) 
			{
				MemoryCacheManager.Instance().RequestLoadImage(url, image, DownloadImage);
			}
			else 
			{
				MemoryCacheManager.Instance().RequestLoadImage(url, image, LoadLocalImage);
			}
		}
	}

	public void SetAsyncRectangleImage(string url, RectangleImage image)
	{
		StopAllCoroutines ();
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        if (!url.Contains (".png") && !url.Contains (".jpg") && !url.Contains (".jpeg")) 
        {
            Debug.LogWarning ("error image format：Only '.png' format could be used, AsyncImage url = " + url);
            return;
		}

		int hashKey = url.GetHashCode ();
		// Rectangle images use the separate texture dictionary and defaultTexture, not the sprite
		// ones.
		if (MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey (hashKey)) 
		{
			image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[hashKey];
		} 
		else 
		{
			image.texture = defaultTexture;
			if (!File.Exists (path + hashKey.ToString ())) 
			{
				MemoryCacheManager.Instance().RequestLoadRectangleImage(url, image, DownloadRectangleImage);
			}
			else 
			{
				MemoryCacheManager.Instance().RequestLoadRectangleImage(url, image, LoadLocalRectangleImage);
			}
		}
	}

	//在网络请求中拿Texture2D转码，不然不可读
	IEnumerator DownloadImage(string url, Image image)
	{
        UnityWebRequest www = new UnityWebRequest(url);
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        www.downloadHandler = texDl;

        yield return www.SendWebRequest();
		if (!www.isNetworkError && !www.isHttpError) 
		{
            Texture2D tex2d = texDl.texture;
			if (tex2d != null) 
			{
				// PNG is tried first, and JPG only if PNG yields no bytes. Either way the file has
				// no extension and is found again only by hash code.
				byte[] bytes = tex2d.EncodeToPNG();
				if (bytes == null || bytes.Length == 0)
				{
					bytes = tex2d.EncodeToJPG();
				}
				int hashKey = url.GetHashCode();
				// The file is written before the dictionary check, so it is overwritten even when
				// another request for the URL already cached a sprite.
				File.WriteAllBytes(path + hashKey.ToString(), bytes);
				Sprite sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0, 0));
				// With a null image the file is still saved but nothing is cached, so the next
				// request for the URL loads from disk.
				if (image != null) 
				{
					// A concurrent request for the same URL may have finished first. Reusing its
					// sprite keeps one entry per key, since Add would throw on a duplicate.
					if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashKey)) 
					{
						MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add (hashKey, sprite);
						image.sprite = sprite;
					}
					else 
					{
						image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashKey];
					}
				}
			}
            www.Dispose();
		}
	}

	IEnumerator DownloadRectangleImage(string url, RectangleImage image)
	{
        UnityWebRequest www = new UnityWebRequest(url);
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        www.downloadHandler = texDl;

        yield return www.SendWebRequest();
		if (!www.isNetworkError && !www.isHttpError) 
		{
            Texture2D tex2d = texDl.texture;
			if (downloadImageCallback != null) 
			{
				// The callback may return a different texture or null. Null skips both the file
				// write and the cache.
				tex2d = downloadImageCallback(tex2d);
			}
			if (tex2d != null) 
			{
				byte[] bytes = tex2d.EncodeToPNG();
				if (bytes == null || bytes.Length == 0)
				{
					bytes = tex2d.EncodeToJPG();
				}
				int hashKey = url.GetHashCode();
				File.WriteAllBytes(path + hashKey.ToString(), bytes);
				if (!MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey(hashKey)) {
					MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.Add (hashKey, tex2d);
					image.texture = tex2d;
				} else {
					image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[hashKey];
				}
			}
            www.Dispose();
		}
	}

	IEnumerator LoadLocalImage(string url, Image image)
	{
		int hashCode = url.GetHashCode ();

        // Reads the cached file through UnityWebRequest, so the same texture handler decodes it.
        // Only whether a texture came back is checked, not the request's error state.
        UnityWebRequest www = new UnityWebRequest("file://" + path + hashCode.ToString());
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        www.downloadHandler = texDl;

        yield return www.SendWebRequest();
        Texture2D tex2d = texDl.texture;

        if (tex2d != null) 
		{
			Sprite sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0,0));
			if (image != null) {
				if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode)) 
				{
					MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add (hashCode, sprite);
					image.sprite = sprite;
				}
				else 
				{
					image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
				}
			}
		}
        www.Dispose();
    }

	IEnumerator LoadLocalRectangleImage(string url, RectangleImage image)
	{
		int hashCode = url.GetHashCode ();

        UnityWebRequest www = new UnityWebRequest("file://" + path + hashCode.ToString());
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        www.downloadHandler = texDl;

        yield return www.SendWebRequest();
        Texture2D tex2d = texDl.texture;

        if (tex2d != null) 
		{
			// Same duplicate-key guard as the download path, for textures.
			if (!MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.ContainsKey(hashCode)) 
			{
				MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic.Add (hashCode, tex2d);
				image.texture = tex2d;
			} 
			else 
			{
				image.texture = MemoryCacheManager.Instance().resourcesCacheTexture.cacheDic[hashCode];
			}
		}
        www.Dispose();
    }

	//圆形头像
	public void SetAsyncCircleImage(string url, CircleImage image)
	{
		StopAllCoroutines ();
		if (string.IsNullOrEmpty (url)) {
			// Unlike SetAsyncImage, an empty URL here resets the circle image to the default
			// sprite.
			image.sprite = defaultSprite;
			return;
		}
		if (!url.Contains (".png") && !url.Contains (".jpg") && !url.Contains (".jpeg")) {
			Debug.LogWarning ("error image format：Only '.png' format could be used, AsyncImage url = " + url);
			return;
		}
		int hashKey = url.GetHashCode ();
		if (MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey (hashKey)) {
			image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashKey];
		} else {
			image.sprite = defaultSprite;
			if (!File.Exists (path + hashKey.ToString ())) {
				MemoryCacheManager.Instance().RequestLoadCircleImage(url, image, DownloadCircleImage);
			}
			else {
				MemoryCacheManager.Instance().RequestLoadCircleImage(url, image, LoadLocalCircleImage);
			}
		}
	}

	IEnumerator DownloadCircleImage(string url, CircleImage image)
	{
        UnityWebRequest www = new UnityWebRequest(url);
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        www.downloadHandler = texDl;

        yield return www.SendWebRequest();
		if (!www.isNetworkError && !www.isHttpError) 
		{
            Texture2D tex2d = texDl.texture;
			if (tex2d != null) 
			{
				byte[] bytes = tex2d.EncodeToPNG();
				if (bytes == null || bytes.Length == 0)
				{
					bytes = tex2d.EncodeToJPG();
				}
				int hashKey = url.GetHashCode();
				File.WriteAllBytes(path + hashKey.ToString(), bytes);
				Sprite sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0, 0));
				if (image != null) 
				{
					if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashKey)) 
					{
						MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add (hashKey, sprite);
						image.sprite = sprite;
					}
					else 
					{
						image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashKey];
					}
				}
			}
            www.Dispose();
		}
	}

	IEnumerator LoadLocalCircleImage(string url, CircleImage image)
	{
		int hashCode = url.GetHashCode ();

        UnityWebRequest www = new UnityWebRequest("file://" + path + hashCode.ToString());
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        www.downloadHandler = texDl;

        yield return www.SendWebRequest();
        Texture2D tex2d = texDl.texture;

        if (tex2d != null) 
		{
			Sprite sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0,0));
			if (image != null) {
				if (!MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.ContainsKey(hashCode)) 
				{
					MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic.Add (hashCode, sprite);
					image.sprite = sprite;
				}
				else 
				{
					image.sprite = MemoryCacheManager.Instance().resourcesCacheSprite.cacheDic[hashCode];
				}
			}
		}
        www.Dispose();
    }

    /// <summary>
    /// Darkens the bottom strip in place and returns the same texture. Rows 0 through round(height
    /// * 0.208) are covered inclusively: height 100 gives rows 0–21, 22 rows. The texture must be
    /// readable for GetPixel and SetPixel.
    /// </summary>
    public Texture2D SetGrayArea(Texture2D texture)
    {        
        int height = texture.height;
        int width = texture.width;

        for (int i = 0; i <= Mathf.RoundToInt(height * 0.208f); i++)
        {
            for (int j = 0; j <= width; j++)
            {
                var pixel = texture.GetPixel(j, i);
                // Multiplying the Color by 0.4 scales all four channels, so alpha drops too.
                texture.SetPixel(j, i, pixel*0.4f);
            }
        }

        // Without Apply the pixel edits stay on the CPU copy and the displayed texture does not
        // change.
        texture.Apply();

        return texture;
    }

	//加载默认的image
	public void SetDefaultSprite(Image image)
	{
		if (defaultSprite != null) {
			image.sprite = defaultSprite;
		}
	}
}
