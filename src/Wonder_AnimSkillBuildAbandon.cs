/*
 * Shows a card drawn from the abandon pile into a player's area. After a 0.5 s pause with
 * highlights off, a face-down copy appears at the top panel's abandon pile and flies toward the
 * player's top era-card spot for one second. It then turns face up with its name for one second,
 * and shrinks into the player's target card image over 0.7 s. The copy is then destroyed and
 * eventOnAnimFinish gets userid and eraCardid. The waits total 3.2 s.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_AnimSkillBuildAbandon
{
    public float costTime;
    public delegate void EventOnAnimFinish(int userid, int eraCardid);
    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private int eraCardid;

    public Wonder_AnimSkillBuildAbandon(MonoBehaviour monoBehaviour, int userid, int eraCardid, EventOnAnimFinish eventOnAnimFinish = null)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.eraCardid = eraCardid;
        this.eventOnAnimFinish = eventOnAnimFinish;
        this.costTime = 2.0f;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }
    
    public IEnumerator AnimStart()
    {
        var panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(userid);
        var eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(eraCardid);
        // No panel means the player is not shown, so nothing plays and the finish callback fires
        // at once.
        if (panelPlayer == null)
        {
            OnAnimFinish();
            yield break;
        }
        
        // Turns off highlighting before the card moves.
        Wonder_Game.Instance().PlayAnimUpdateAllImagesLight(false);
        yield return new WaitForSeconds(0.5f);

        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_card_rotate");
        int centerUserid = Wonder_Game.Instance().GetCenterUserid();
        
        Transform tranCanvas = GameObject.Find("Canvas").transform;
        var imageTargetEraCard = Wonder_Game.Instance().GetTargetEraCardImage(userid, eraCardid);
        GameObject objectAbandonCard = GameObject.Instantiate(Wonder_PrefabsManager.Instance().GetEraCard(userid));
        objectAbandonCard.transform.SetParent(tranCanvas);
        objectAbandonCard.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        objectAbandonCard.transform.position = Wonder_Game.Instance().panelTop.transAbandonPile.position;
        // The centre player's spot is 40 device units above its top era cards, with scale 1; other
        // players' spots are 60 units above, with scale 0.82.
        objectAbandonCard.transform.DOMove(panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(userid == centerUserid ? 40 : 60), 0), 1f);
        objectAbandonCard.transform.DOScale((userid == centerUserid ? (Vector3.one) : (new Vector3(0.82f, 0.82f, 0.82f))), 1f);
        objectAbandonCard.transform.DOLocalRotate(new Vector3(0, 0, -720), 1f);
        // The name stays hidden while the back shows.
        objectAbandonCard.transform.Find("Text").gameObject.SetActive(false);
        // Integer division keeps the hundreds, so an id of 205 gives index 205/100 - 1 = 1, the
        // same back that era 2 uses elsewhere.
        objectAbandonCard.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().eraCard_back[eraCardid/100-1];
        yield return new WaitForSeconds(1f);

        objectAbandonCard.transform.Find("Text").gameObject.SetActive(true);
        objectAbandonCard.transform.Find("Text").GetComponent<Text>().text = eraCardData.name;
        
        // Swapping to the face sprite once the first flight ends reads as the flip.
        objectAbandonCard.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(eraCardid);
        yield return new WaitForSeconds(1f);

        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_card_build_fly");
        // Non-centre cards end at 0.719 and centre cards at 1, taking the same 0.7 s as the move
        // and the wait.
        objectAbandonCard.transform.DOScale(userid == centerUserid ? (Vector3.one) : (new Vector3(0.719f, 0.719f, 0.719f)), 0.7f);
        objectAbandonCard.transform.DOMove(imageTargetEraCard.transform.position, 0.7f);

        yield return new WaitForSeconds(0.7f);
        
        // Destroyed before the callback, so only the target image remains.
        GameObject.Destroy(objectAbandonCard);
        
        OnAnimFinish();
    }
    
    void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, eraCardid);
        }
    }
}
