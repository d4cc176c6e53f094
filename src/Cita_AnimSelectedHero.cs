/*
 * Animates one player's chosen hero card. A card is spawned on the canvas at the start position
 * with a sound and held for half a second. It then moves to the end position while shrinking over
 * another half second, is destroyed, and the callback is told which player and hero finished. Only
 * the master user's card shows the real hero sprite; other players' cards use the sprite for id 0,
 * so their picks are not shown.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 单个玩家选择角色动画
/// </summary>
public class Cita_AnimSelectedHero
{

    private int userid = -1;
    private int heroid;
    private bool islast;
    private MonoBehaviour monoBehaviour;
    private Vector3 endPosition = Vector3.zero;
    private Vector2 startPosition = Vector3.zero;
    /// <summary>
    /// Invoked with userid, heroid and islast, in that order. islast is not read by this class,
    /// only handed back.
    /// </summary>
    public EventOnAnimFinish eventOnAnimFinish;
    public delegate void EventOnAnimFinish(int hero, int userid,bool islast);

    public Cita_AnimSelectedHero(MonoBehaviour monoBehaviour, int userid, int heroid, bool islast, Vector3 startPosition, Vector3 endPosition,
        EventOnAnimFinish eventOnAnimFinish)
    {
        this.userid = userid;
        this.heroid = heroid;
        this.islast = islast;
        this.monoBehaviour = monoBehaviour;
        this.startPosition = startPosition;
        this.endPosition = endPosition;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }
    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Cita_AudioManager.Instance.PlaySpecialSound(Cita_AudioManager.Music_Selected_Hero_Finished);

        GameObject objectCard = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_ImageHeroCard);
        if (userid == Cita_Game.Instance().GetMasterUserid())
        {
            objectCard.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(heroid);
        }
        else
        {
            objectCard.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(0);
        }
        objectCard.transform.SetParent(canvasTransform);
        // The same scale correction as after any SetParent that keeps the world scale: multiplying
        // by the canvas scale restores the prefab's local scale.
        objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, canvasTransform.localScale);
        objectCard.transform.position = startPosition;
        yield return new WaitForSeconds(0.5f);
        objectCard.transform.DOMove(endPosition, 0.5f);


        // The final size is absolute, 0.6 for the master's card and 0.4 for the others, whatever
        // scale the prefab started with.
        if (userid == Cita_Game.Instance().GetMasterUserid())
        {
            objectCard.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.5f);
        }
        else
        {
            objectCard.transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), 0.5f);
        }

        yield return new WaitForSeconds(0.5f);
        // Destroy takes effect at the end of the frame, so the callback below runs while the card
        // object still exists.
        GameObject.Destroy(objectCard);
        OnAnimFinish();
    }

   
    void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, heroid,islast);
        }
    }
   


}
