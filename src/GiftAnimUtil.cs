/*
 * Plays and cancels flying gift icons on the UI Canvas for sends and receives. Each play call
 * checks the gift id, creates that gift's prefab under the Canvas with its start icon, and tweens
 * it with DOTween. At the end the icon swaps to the end sprite, grows to 1.5x and is destroyed.
 * Live objects and their tweens are kept in two dictionaries, one for sends and one for receives,
 * on a single lazily created shared instance. The Stop methods kill those tweens, destroy the
 * objects and clear the dictionaries. Completion callbacks also remove entries on their own.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftAnimUtil
{
	/// <summary>
	/// Highest gift id that has a prefab; ids 1 to 8 play, and any other id returns before anything
	/// is created.
	/// </summary>
	private const int gift_maxnum = 8;

    private static GiftAnimUtil instance;
    /// <summary>
    /// Created on first use; every caller gets the same object, so all share the two tween
    /// dictionaries below.
    /// </summary>
    public static GiftAnimUtil Instance()
    {
        if (instance == null)
        {
            instance = new GiftAnimUtil();
        }
        return instance;
    }

    /// <summary>
    /// Moves the gift in a straight line from startPosition to endposition over 2 seconds. It then
    /// shows the end icon, scales to 1.5 over 1 second and destroys the object.
    /// </summary>
    public void PlaySendGiftAnim(Vector3 startPosition, Vector3 endposition, int giftid)
    {
        if(giftid < 1 || giftid > gift_maxnum)
        {
            return;
        }

		// The prefab is picked by number, so giftid 3 loads "Prefabs/Gift/ImageGift3".
		GameObject imagegift = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Gift/ImageGift"+ giftid.ToString()));
        imagegift.GetComponent<Image>().sprite = imagegift.GetComponent<AnimGiftEffect>().startIcon;
        imagegift.transform.SetParent(GameObject.Find("Canvas").transform);
        Transform trans = GameObject.Find("Canvas").transform;
        // Multiplies the local scale by the Canvas local scale axis by axis; a prefab scale of 1
        // under a Canvas scaled 0.5 ends up at 0.5.
        imagegift.transform.localScale = new Vector3(imagegift.transform.localScale.x * trans.localScale.x, imagegift.transform.localScale.y * trans.localScale.y, imagegift.transform.localScale.z * trans.localScale.z);
        imagegift.transform.position = startPosition;

        Tweener tweener = null;
        // The entry is removed when the move ends, not after the scale-up, so the 1.5x phase is no
        // longer in dicSend and StopSendGiftAnim does not reach it.
        tweener = imagegift.transform.DOMove(endposition, 2).OnComplete(()=> {
            Image imageEndIcon = imagegift.GetComponent<Image>();
            imageEndIcon.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;
            imageEndIcon.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).OnComplete(()=> {
                GameObject.Destroy(imagegift);
            });
            if(dicSend.Count > 0)
            {
                dicSend.Remove(imagegift);
            }
        });
        
        // Each Instantiate gives a new object, so this key is never already present when Add runs.
        dicSend.Add(imagegift, tweener);
    }

    /// <summary>
    /// Maps each live gift object to its tween so the Stop methods can find and end it; entries
    /// leave through completion callbacks or Clear.
    /// </summary>
    Dictionary<GameObject, Tweener> dicReceive = new Dictionary<GameObject, Tweener>();
    Dictionary<GameObject, Tweener> dicSend = new Dictionary<GameObject, Tweener>();
    /// <summary>
    /// Like the send animation, but the gift follows a curve, or just grows in place when start and
    /// end are the same point.
    /// </summary>
    public void PlayReceiveGiftAnim(Vector3 startPosition, Vector3 endposition, int giftid)
    {
        if (giftid < 1 || giftid > gift_maxnum)
        {
            return;
        }

        Tweener tweener = null;

		GameObject imagegift = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Gift/ImageGift" + giftid.ToString()));
        imagegift.GetComponent<Image>().sprite = imagegift.GetComponent<AnimGiftEffect>().startIcon;
        imagegift.transform.SetParent(GameObject.Find("Canvas").transform);
        Transform trans = GameObject.Find("Canvas").transform;
        imagegift.transform.localScale = new Vector3(imagegift.transform.localScale.x * trans.localScale.x, imagegift.transform.localScale.y * trans.localScale.y, imagegift.transform.localScale.z * trans.localScale.z);
        imagegift.transform.position = startPosition;

        Vector3[] posArray = new Vector3[3];
        posArray[0] = startPosition;
        posArray[2] = endposition;
        // With nothing to travel, there is no path: the icon swaps at once and scales up with
        // InQuad easing before it is destroyed.
        if (endposition == startPosition)
        {
            Image imageEndIcon = imagegift.GetComponent<Image>();
            imageEndIcon.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;
            tweener = imageEndIcon.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).SetEase(Ease.InQuad).OnComplete(() => {
                GameObject.Destroy(imagegift);
                if(dicReceive.Count > 0)
                {
                    dicReceive.Remove(imagegift);
                }
            });
            dicReceive.Add(imagegift, tweener);
            return;
        }
        else
        {
            // Chooses the curve's middle point. Horizontal: from (0,0) to (200,0) with Canvas
            // scale 1 gives (100,100), an arc 100 above. Vertical: the point moves 100 to the
            // right instead. Otherwise the midpoint is used, so the path runs close to straight.
            // The z value always comes from the start.
            if (endposition.y - startPosition.y == 0)
            {
                posArray[1] = new Vector3(startPosition.x + (endposition.x - startPosition.x) / 2, startPosition.y + 100 * trans.localScale.y, startPosition.z);
            }
            else if (endposition.x - startPosition.x == 0)
            {
                posArray[1] = new Vector3(startPosition.x + 100 * trans.localScale.x, startPosition.y + (endposition.y - startPosition.y) / 2, startPosition.z);
            }
            else
            {
                posArray[1] = new Vector3(startPosition.x + (endposition.x - startPosition.x) / 2, startPosition.y + (endposition.y - startPosition.y) / 2, startPosition.z);
            }
        }

        // CatmullRom through the three points, 10 samples per segment, 2 seconds; a loop count of
        // 1 plays the path once with no return.
        tweener = imagegift.transform.DOPath(posArray, 2, PathType.CatmullRom, PathMode.Full3D, 10).SetLoops(1, LoopType.Yoyo).SetEase(Ease.InQuad).OnComplete(() =>
        {
            Image imageEndIcon = imagegift.GetComponent<Image>();
            imageEndIcon.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;
            imageEndIcon.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).OnComplete(() =>
            {
                GameObject.Destroy(imagegift);
                if(dicReceive.Count > 0)
                {
                    dicReceive.Remove(imagegift);
                }
            });
        });
        // Here removal happens only after the scale-up finishes, so the entry covers the whole
        // life of a received gift.
        dicReceive.Add(imagegift, tweener);
    }

    public void StopReceiveGiftAnim()
    {
        if(dicReceive == null || dicReceive.Count <= 0)
        {
            return;
        }

        foreach(GameObject obj_key in dicReceive.Keys)
        {
            // Kill without completion skips OnComplete, so the object is destroyed here. The
            // dictionary is cleared after the loop because removing entries while enumerating Keys
            // would throw.
            TweenExtensions.Kill(dicReceive[obj_key]);
            GameObject.Destroy(obj_key);
        }
        dicReceive.Clear();
    }

    public void StopSendGiftAnim()
    {
        if(dicSend == null || dicSend.Count <= 0)
        {
            return;
        }

        foreach(GameObject obj_key in dicSend.Keys)
        {
            TweenExtensions.Kill(dicSend[obj_key]);
            GameObject.Destroy(obj_key);
        }
        dicSend.Clear();
    }

    /// <summary>
    /// Does both Stop operations in one call, send entries first.
    /// </summary>
    public void StopAllAnim()
    {
        if(dicSend != null && dicSend.Count > 0)
        {
            foreach (GameObject obj_key in dicSend.Keys)
            {
                TweenExtensions.Kill(dicSend[obj_key]);
                GameObject.Destroy(obj_key);
            }
        }

        if(dicReceive != null && dicReceive.Count > 0)
        {
            foreach (GameObject obj_key in dicReceive.Keys)
            {
                TweenExtensions.Kill(dicReceive[obj_key]);
                GameObject.Destroy(obj_key);
            }
        }

        dicSend.Clear();
        dicReceive.Clear();
    }
}
