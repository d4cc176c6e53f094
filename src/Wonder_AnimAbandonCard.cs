/*
 * Plays a card-discard animation as a coroutine hosted on a supplied MonoBehaviour, then reports
 * completion through the callback with the stored userid and eraCardid. Play starts AnimStart.
 * AnimStart dims all images and spawns a card back under the Canvas above the player's panel. It
 * then flies the card to the abandon pile, destroys it and runs the panel's coin animation with 3.
 * If no panel is found for the userid, the coroutine ends early and the callback never fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Wonder_AnimAbandonCard
{
    //时间控制
    public float costTime;

    public delegate void EventOnAnimFinish(int userid,int eraCardid);
    public EventOnAnimFinish eventOnAnimFinish;

    private int userid;
    private int eraCardid;

    private MonoBehaviour monoBehaviour;
    public Wonder_AnimAbandonCard(MonoBehaviour monoBehaviour, int userid,int eraCardid, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;

        this.userid = userid;
        this.eraCardid = eraCardid;
        this.eventOnAnimFinish = eventOnAnimFinish;

        costTime = 2;
    }

    /// <summary>
    /// 开始动画
    /// </summary>
    public void Play()
    {
        // The coroutine belongs to the supplied MonoBehaviour, so it stops if that behaviour is
        // destroyed or its GameObject is deactivated.
        monoBehaviour.StartCoroutine(AnimStart());

    }

    public IEnumerator AnimStart()
    {
        //显示卡牌动画
        Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(userid);
        if(panelPlayer == null)
        {
            yield break ;
        }


        Wonder_Game.Instance().PlayAnimUpdateAllImagesLight(false);

        yield return new WaitForSeconds(0.5f);

        Transform rootParentTransform =GameObject.Find("Canvas").transform;
        {
            GameObject objectAbandonCard = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animAbandonCard);
            objectAbandonCard.transform.SetParent(rootParentTransform);
            // The center user's card keeps full scale; any other player's card is shown at 0.82.
            objectAbandonCard.transform.localScale = userid == Wonder_Game.Instance().GetCenterUserid()? Vector3.one:new Vector3(0.82f, 0.82f, 0.82f);

            // The card is raised 40 units for the center user and 60 for others, converted by
            // TransformToDeviceY.
            objectAbandonCard.transform.position = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(userid == Wonder_Game.Instance().GetCenterUserid()? 40:60), 0);


            // eraAge is 1-based, so eraAge 1 picks index 0; it must be at least 1.
            objectAbandonCard.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().eraCard_back[Wonder_Game.Instance().GetTableData().eraAge - 1];


            yield return new WaitForSeconds(1);

            Wonder_AudioManager.Instance.PlayGame1AudioSource("music_card_rotate");
 
            objectAbandonCard.transform.DOMove(Wonder_Game.Instance().panelTop.transAbandonPile.position, 1);
            objectAbandonCard.transform.DOScale(new Vector3(0.4f,0.4f,0.4f),1);
            objectAbandonCard.transform.DOLocalRotate(new Vector3(0, 0, -720), 1, RotateMode.Fast);
            // This wait matches the one-second tweens, so the object is destroyed only after they
            // end.
            yield return new WaitForSeconds(1);

            GameObject.Destroy(objectAbandonCard);
        }
       

        yield return panelPlayer.AnimChangeCoinStart(3);

        OnAnimFinish();
    }


    private void OnAnimFinish()
    {
        // A null callback is allowed and simply skipped.
        if (eventOnAnimFinish != null)
            eventOnAnimFinish(userid,eraCardid);
    }


}
