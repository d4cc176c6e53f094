/*
 * Shows which sciences a player owns, with the newly gained one fading into the next free slot. It
 * then flies all of them back to the player's avatar on the info panel. The coroutine places the
 * already owned science images at numbered slots on a shared canvas panel, using the self or
 * opponent layout. After that it fades in the new science, hides the panel, moves and shrinks
 * every image toward the avatar, destroys them, and raises the optional finish event. Replay mode
 * halves the move and wait times.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimGainScience
{
    public delegate void EventAnimFinish();
    public EventAnimFinish eventAnimFinish;
    private MonoBehaviour monoBehaviour;
    private Duel_PlayerInfo playerInfo;
    private Duel_PanelPlayerInfo panelPlayerInfo;
    private int newScienceID;
    private GameObject panelGainScienceObject;
    private GameObject[] imageScienceObjects;

    public Duel_AnimGainScience(MonoBehaviour monoBehaviour, int newScienceID, Duel_PanelPlayerInfo panelPlayerInfo, Duel_PlayerInfo playerInfo)
    {
        this.monoBehaviour = monoBehaviour;
        this.newScienceID = newScienceID;
        this.panelPlayerInfo = panelPlayerInfo;
        this.playerInfo = playerInfo;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        float move_time = 1f;
        // In replay, both the opening wait and the fly-back take half a second instead of one.
        if (Duel_Game.runMode == RunMode.Replay)
        {
            move_time = 0.5f;
        }

        GameObject goCanvas = GameObject.Find("/Canvas");
        panelGainScienceObject = goCanvas.transform.Find("AnimPanelGainScience").gameObject;
        panelGainScienceObject.SetActive(true);

        // The count includes every science with a positive count, the new one among them, so the
        // array has one slot per image that will be shown.
        int cardCount = 0;
        foreach (int key in playerInfo.ownScience.Keys)
        {
            if (playerInfo.ownScience[key] > 0)
            {
                cardCount++;
            }
        }

        // The loop below fills the slots in front, and the new science takes the slot after them.
        // This only fits if newScienceID is itself owned with a positive count. For example, with
        // owned {3:1, 5:2, 7:1} and a new science of 7, science 3 goes to slot 0 at Pos_1, science
        // 5 to slot 1 at Pos_2, and 7 to slot 2 at Pos_3.
        imageScienceObjects = new GameObject[cardCount];
        Transform transStart = panelPlayerInfo.transform.Find("BtnMenu/PlayerInfo/ImageAvatar");
        int index = 0;

        foreach (int key in playerInfo.ownScience.Keys)
        {
            if (playerInfo.ownScience[key] == 0 || key == newScienceID)
                continue;

            Transform transPos;
            // The local player's sciences use the content_self slots and the other player's use
            // content_oppo; the slot names start at Pos_1.
            if (playerInfo.playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId)
            {
                transPos = panelGainScienceObject.transform.Find("content_self/Pos_" + (index + 1).ToString());
            }
            else
            {
                transPos = panelGainScienceObject.transform.Find("content_oppo/Pos_" + (index + 1).ToString());
            }

            imageScienceObjects[index] = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_ImageScience) as GameObject;
            imageScienceObjects[index].GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteScienceAnim(key);
            imageScienceObjects[index].transform.SetParent(GameObject.Find("/Canvas").transform);
            imageScienceObjects[index].transform.localScale = new Vector3(1f, 1f, move_time);
            imageScienceObjects[index].transform.position = transPos.position;
            index++;
        }
        yield return new WaitForSeconds(move_time);

        Transform transEnd;
        // index now equals the number of already owned sciences placed, so the new science lands
        // in the next slot.
        if (playerInfo.playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId)
        {
            transEnd = panelGainScienceObject.transform.Find("content_self/Pos_" + (index + 1).ToString());
        }
        else
        {
            transEnd = panelGainScienceObject.transform.Find("content_oppo/Pos_" + (index + 1).ToString());
        }

        //闪入该位置
        imageScienceObjects[index] = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_ImageScience) as GameObject;
        imageScienceObjects[index].transform.SetParent(GameObject.Find("/Canvas").transform);
        imageScienceObjects[index].transform.localScale = new Vector3(1f, 1f, 1f);
        Image imageScience = imageScienceObjects[index].GetComponent<Image>();
        imageScience.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteScienceAnim(newScienceID);
        imageScience.transform.position = transEnd.position;
        // An alpha of 0 makes the image start invisible for the fade-in below.
        imageScience.color = new Color(255, 255, 255, 0);

        imageScience.DOFade(1, 1.5f);
        // The wait matches the 1.5 second fade, so the fly-back starts only once the new science
        // is fully shown.
        yield return new WaitForSeconds(1.5f);

        // The panel is hidden before the fly-back; the images survive because they are parented to
        // the canvas, not the panel.
        panelGainScienceObject.SetActive(false);
        //飘回人物头像
        foreach (GameObject imageScience1 in imageScienceObjects)
        {
            // Every image, the new one included, moves to the avatar and shrinks to 0.4 over
            // move_time.
            imageScience1.transform.DOMove(transStart.position, move_time);
            imageScience1.transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), move_time);
        }
        yield return new WaitForSeconds(move_time);

        //清除飘动的卡图
        foreach (GameObject imageScience2 in imageScienceObjects)
        {
            GameObject.Destroy(imageScience2);
        }

        OnAnimFinish();
    }

    public void OnAnimFinish()
    {
        // A listener is optional here; with none assigned, the animation simply ends.
        if (eventAnimFinish != null)
        {
            eventAnimFinish();
        }
    }
}
