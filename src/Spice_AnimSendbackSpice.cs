/*
 * Discards surplus spice tokens when a player's heap overflows and closes the gaps among the
 * tokens left. The constructor takes the token list and sets costTime to 1.5. Play records the
 * user, the spice counts to end with and the callback, then starts AnimStart. AnimStart counts the
 * tokens per type, plays a frame animation on each surplus token, hides it and slides the rest
 * together. At the end it destroys the game object of every token in the list and reports
 * afterSendbackSpiceGroup.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spice_AnimSendbackSpice
{
    public delegate void EventOnAnimFinish(int userid, Spice_SpiceGroup afterSendbackSpiceGroup);
    public EventOnAnimFinish eventOnAnimFinish;
    public float costTime;

    int userid;
    Spice_ActionData actionData;
    /// <summary>
    /// The per-type counts the player should keep; the callback receives this same object.
    /// </summary>
    Spice_SpiceGroup afterSendbackSpiceGroup;
    List<Spice_AnimSpiceObject> allObjectSpiceList;

    public Spice_AnimSendbackSpice(List<Spice_AnimSpiceObject> allObjectSpiceList)
    {
        this.allObjectSpiceList = allObjectSpiceList;
        costTime = 1.5f;
    }

    public void Play(MonoBehaviour monoBehaviour, int userid, Spice_SpiceGroup afterSendbackSpiceGroup, EventOnAnimFinish eventOnAnimFinish)
    {
        this.userid = userid;
        this.afterSendbackSpiceGroup = afterSendbackSpiceGroup;
        this.eventOnAnimFinish = eventOnAnimFinish;

        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_spice_overflow_destroy");

        Spice_SpiceGroup spiceGroup = new Spice_SpiceGroup();
        foreach (Spice_AnimSpiceObject objectSpice in allObjectSpiceList)
        {
            switch (objectSpice.GetFromSpiceType())
            {
                case 0:
                    spiceGroup.yellow_num++;
                    break;
                case 1:
                    spiceGroup.red_num++;
                    break;
                case 2:
                    spiceGroup.green_num++;
                    break;
                case 3:
                    spiceGroup.brown_num++;
                    break;
            }
        }

        // The surplus per type is the token count minus the count to keep; zero or a negative
        // value means no token of that type is removed.
        Spice_SpiceGroup tempSpiceGroup = new Spice_SpiceGroup();
        tempSpiceGroup.yellow_num = spiceGroup.yellow_num - afterSendbackSpiceGroup.yellow_num;
        tempSpiceGroup.red_num = spiceGroup.red_num - afterSendbackSpiceGroup.red_num;
        tempSpiceGroup.green_num = spiceGroup.green_num - afterSendbackSpiceGroup.green_num;
        tempSpiceGroup.brown_num = spiceGroup.brown_num - afterSendbackSpiceGroup.brown_num;

        List<Spice_AnimSpiceObject> removeObjectSpiceList = new List<Spice_AnimSpiceObject>();
        List<Spice_AnimSpiceObject> remainObjectSpiceList = new List<Spice_AnimSpiceObject>();

        // Tokens are scanned from last to first, so the surplus is taken from the end of each
        // type's run. For example, yellow 4, red 4 and green 3 on slots 0 to 10 with a target of
        // yellow 3, red 4, green 3 removes only the yellow token on slot 3.
        for (int i = allObjectSpiceList.Count - 1; i >= 0; i--)
        {
            Spice_AnimSpiceObject objectSpice = allObjectSpiceList[i];
            if (tempSpiceGroup.yellow_num > 0 && objectSpice.GetFromSpiceType() == 0)
            {
                removeObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.yellow_num--;
            }
            else if (tempSpiceGroup.red_num > 0 && objectSpice.GetFromSpiceType() == 1)
            {
                removeObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.red_num--;
            }
            else if (tempSpiceGroup.green_num > 0 && objectSpice.GetFromSpiceType() == 2)
            {
                removeObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.green_num--;
            }
            else if (tempSpiceGroup.brown_num > 0 && objectSpice.GetFromSpiceType() == 3)
            {
                removeObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.brown_num--;
            }
            else
            {
                remainObjectSpiceList.Add(objectSpice);
            }
        }

        // UI播放
        Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateSpices(false);

        foreach (Spice_AnimSpiceObject objectSpice in removeObjectSpiceList)
        {
            // Each token needs an AnimDestroy child with a Spice_Anim_Frame, whose animation plays
            // once with no callback.
            Transform transAnimDestroy = objectSpice.transform.Find("AnimDestroy");
            transAnimDestroy.gameObject.SetActive(true);
            transAnimDestroy.GetComponent<Spice_Anim_Frame>().play_once(null);
        }

        // The destroy effect runs for 0.7 seconds, then the token image is hidden and 0.4 seconds
        // pass before the effect object is switched off.
        yield return new WaitForSeconds(0.7f);

        foreach (Spice_AnimSpiceObject objectSpice in removeObjectSpiceList)
        {
            objectSpice.transform.GetComponent<Image>().enabled = false;
        }

        yield return new WaitForSeconds(0.4f);

        foreach (Spice_AnimSpiceObject objectSpice in removeObjectSpiceList)
        {
            Transform transAnimDestroy = objectSpice.transform.Find("AnimDestroy");
            transAnimDestroy.gameObject.SetActive(false);
        }

        if (remainObjectSpiceList != null && remainObjectSpiceList.Count > 0)
        {
            // Sorting by type first and old slot second, then renumbering from 0, closes the gaps.
            // In the example the yellow tokens on slots 0 to 2 stay put, and the reds move from 4
            // to 7 down to 3 to 6.
            remainObjectSpiceList.Sort((x, y) => x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2);
            for (int i = 0; i < remainObjectSpiceList.Count; i++)
            {
                remainObjectSpiceList[i].SetToIndex(i);
            }
            AdjustSpicePlace(remainObjectSpiceList);
            yield return new WaitForSeconds(0.7f);
        }

        foreach (Spice_AnimSpiceObject objectSpice in allObjectSpiceList)
        {
            GameObject.Destroy(objectSpice.gameObject);
        }

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, afterSendbackSpiceGroup);
        }
    }

    /// <summary>
    /// Moves each token to the heap child at its toIndex over 0.7 seconds, the same length as the
    /// wait that follows the call.
    /// </summary>
    private void AdjustSpicePlace(List<Spice_AnimSpiceObject> objectSpiceList)
    {
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        Transform transHeap = userid == Spice_Game.Instance().GetMasterUserid() ? panelPlayer.transform.Find("Content/Right/SpiceHeap") : panelPlayer.transform.Find("Content/Center/SpiceHeap");
        if (objectSpiceList != null)
        {
            foreach (Spice_AnimSpiceObject objectSpice in objectSpiceList)
            {
                objectSpice.transform.DOMove(transHeap.GetChild(objectSpice.GetToIndex()).position, 0.7f);
            }
        }
    }
}
