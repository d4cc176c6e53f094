/*
 * Lets a user pick a photo and turns it into a scaled texture for an avatar change.
 * ChangeAvatarRequest opens the picker only when systemConfigData.isOpenGame is set. The callback
 * takes the first photo and starts a coroutine that loads it from a file path, or from base64 data
 * when the path is empty. ScaleImage resizes the texture so its longer side is 200.
 * CreatUpdataAvatar, which subclasses may override, passes the texture and the configured change
 * cost to AvatarChangeDlg.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using DG.Tweening;

public class ChangeAvatar : MonoBehaviour
{
    protected void ChangeAvatarRequest()
    {
        if (NetManager.Instance().systemConfigData.isOpenGame)
        {
            XLPhotos.showPhotoPicker(PickImageCallBack, 1, 1, 1);
        }
    }

    private void PickImageCallBack(List<XLPhotos.XLPhoto> photos, XLPhotos.Result result)
    {
        // Results other than Success are ignored silently.
        if (result == XLPhotos.Result.Success)
        {
            if (photos != null && photos.Count > 0)
            {
                XLPhotos.XLPhoto photo = photos[0];
                StartCoroutine(SetPhotos(photo));
            }
            else
            {
                Debug.Log("photos.Count <= 0");
            }
        }
    }

    /// <summary>
    /// A coroutine is used because the file load yields until WWW finishes.
    /// </summary>
    IEnumerator SetPhotos(XLPhotos.XLPhoto photo)
    {
        if (!string.IsNullOrEmpty(photo.path))
        {
            Debug.Log("photo.path + " + photo.path);

            WWW www = new WWW("file:///" + photo.path);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);

                CommonFunc.ShowMessage("图片加载失败，请更换图片~！");
            }
            else
            {
                Texture2D texture = www.texture;
                // An 8x8 texture is treated as a failed decode, and the user is asked for another
                // picture.
                if (texture.width == 8 && texture.height == 8)
                {
                    CommonFunc.ShowMessage("很抱歉图片识别不了，请更换图片~！");
                }
                else
                {
                    ScaleImage(texture);
                }
            }
        }
        else if (!string.IsNullOrEmpty(photo.originBase64))
        {
            Texture2D texture = Base64ToTexture2d(photo.originBase64);

            if (texture.width == 8 && texture.height == 8)
            {
                CommonFunc.ShowMessage("很抱歉图片识别不了，请更换图片~！");
            }
            else
            {
                ScaleImage(texture);
            }
        }
    }

    private Texture2D Base64ToTexture2d(String originBase64)
    {
        // The 128x128 size is only a start; LoadImage resizes the texture to the decoded image.
        // Invalid base64 throws FormatException out of FromBase64String.
        Texture2D texture2D = new Texture2D(128, 128);

        byte[] bytes = Convert.FromBase64String(originBase64);

        texture2D.LoadImage(bytes);
        return texture2D;
    }

    //图片缩放
    private void ScaleImage(Texture2D texture2D)
    {
        if (texture2D != null)
        {
            int width = texture2D.width;
            int height = texture2D.height;
            int standard = 200;
            int nWidth = 0;
            int nHeight = 0;
            // Both branches of this check do the same as the outer ones: the longer side becomes
            // 200 and the other keeps the ratio, so small images are enlarged. For example, 100x50
            // becomes 200x100 and 400x300 becomes 200x150. Integer division truncates, so 300x700
            // becomes 85x200. Square images take the width branch and become 200x200.
            if (width <= standard && height <= standard)
            {
                if (height > width)
                {
                    nHeight = standard;
                    nWidth = (width * standard) / height;
                }

                else
                {
                    nWidth = standard;
                    nHeight = (height * standard) / width;
                }
            }

            else if (height > width)
            {
                nHeight = standard;
                nWidth = (width * standard) / height;
            }

            else
            {
                nWidth = standard;
                nHeight = (height * standard) / width;
            }


            Texture2D newTexture2d = TextureUtility.ScaleBilinear(texture2D, nWidth, nHeight);
            CreatUpdataAvatar(newTexture2d);
        }

        else
        {
            Debug.LogError("照片读取异常");
        }
    }

    internal virtual void CreatUpdataAvatar(Texture2D texture2D)
    {
        // With no system config loaded, no dialog opens and the scaled texture is not used.
        if (NetManager.Instance().systemConfigData != null)
        {
            int changeIconCost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg.CreatAvatarChangeDlg(UIRootManager.Instance.transPopWindow, UIRootManager.Instance.prefabAvatarChange,
                changeIconCost, texture2D);
        }
    }
}
