/*
 * Plays a skill that copies a card from a neighbour. It finds which neighbour holds eraCardid and
 * makes two copies of that card at the neighbour's top era-card spot. A "SkillPurple" effect loops
 * for one second above the copying player's spot, then travels onto one copy over one second. That
 * copy then lights its own SkillPurple child and flies into the player's target card image, while
 * the other copy stays at the neighbour's spot. The target image is hidden for the whole sequence
 * and shown again once both copies are destroyed. After that, eventOnAnimFinish gets userid and
 * eraCardid.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_AnimSkillCopyPurple 
{
    public float costTime;
    public delegate void EventOnAnimFinish(int userid, int eraCardid);
    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private int eraCardid;
    private Wonder_EraCard_Data eraCardData;

    public Wonder_AnimSkillCopyPurple(MonoBehaviour monoBehaviour, Wonder_ActionData actionData, EventOnAnimFinish eventOnAnimFinish = null)
    {
        this.monoBehaviour = monoBehaviour;
        this.eventOnAnimFinish = eventOnAnimFinish;
        this.userid = actionData.userid;
        this.eraCardid = actionData.eraCardid;
        this.costTime = 2.0f;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    public IEnumerator AnimStart()
    {
        var eraCardData = Wonder_EraCardHelper.Instance().GetCardDataByID(eraCardid);
        var panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(userid);
        // A missing panel or a card id of zero or less ends the animation at once with the
        // callback.
        if (panelPlayer == null || eraCardid <= 0)
        {
            OnAnimFinish();
            yield break;
        }
        
        Wonder_Game.Instance().PlayAnimUpdateAllImagesLight(false);
        yield return new WaitForSeconds(0.5f);
        
        Wonder_PlayerData originPlayerData = null;
        var leftData = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid);
        var rightData = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid);

        int centerUserid = Wonder_Game.Instance().GetCenterUserid();
        
        // The left neighbour is checked first, so if both neighbours hold the card, the left one
        // is the source.
        if (leftData.ContainEraCard(eraCardid))
        {
            originPlayerData = leftData;
        }
        else if(rightData.ContainEraCard(eraCardid))
        {
            originPlayerData = rightData;
        }

        // The source panel is looked up from whichever neighbour holds the card.
        var originPanelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(originPlayerData.userid);
        Transform tranCanvas = GameObject.Find("Canvas").transform;
        var imageTargetEraCard = Wonder_Game.Instance().GetTargetEraCardImage(userid, eraCardid);
        // Hides the slot so it looks empty until the copy lands.
        imageTargetEraCard.enabled = false;
        
        // This copy stays at the source spot with its effect hidden, so the card still shows there
        // while the second copy leaves.
        GameObject objectAnimEraCard1 = GameObject.Instantiate(Wonder_PrefabsManager.Instance().GetEraCard(originPlayerData.userid));
        objectAnimEraCard1.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(eraCardid);
        objectAnimEraCard1.transform.Find("Text").GetComponent<Text>().text = eraCardData.name;
        // Here the centre size is 127 by 189 and others 115 by 189. Scale and offset follow the
        // source seat: 1 and 40 for the centre, 0.82 and 60 otherwise.
        objectAnimEraCard1.GetComponent<RectTransform>().sizeDelta = originPlayerData.userid == centerUserid ?
            new Vector2(127, 189) : new Vector2(115, 189);
        objectAnimEraCard1.transform.SetParent(tranCanvas);
        objectAnimEraCard1.transform.localScale = (originPlayerData.userid == centerUserid ? Vector3.one : new Vector3(0.82f, 0.82f, 0.82f));
        objectAnimEraCard1.transform.position = originPanelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(originPlayerData.userid == centerUserid ? 40 : 60), 0);
        objectAnimEraCard1.transform.Find("SkillPurple").gameObject.SetActive(false);
        
        // The copy that will fly, built the same way as the one left behind.
        GameObject objectAnimEraCard = GameObject.Instantiate(Wonder_PrefabsManager.Instance().GetEraCard(originPlayerData.userid));
        objectAnimEraCard.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(eraCardid);
        objectAnimEraCard.transform.Find("Text").GetComponent<Text>().text = eraCardData.name;
        objectAnimEraCard.GetComponent<RectTransform>().sizeDelta = originPlayerData.userid == centerUserid ?
            new Vector2(127, 189) : new Vector2(115, 189);
        objectAnimEraCard.transform.SetParent(tranCanvas);
        objectAnimEraCard.transform.localScale = (originPlayerData.userid == centerUserid ? Vector3.one : new Vector3(0.82f, 0.82f, 0.82f));
        objectAnimEraCard.transform.position = originPanelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(originPlayerData.userid == centerUserid ? 40 : 60), 0);
        
        // The moving copy's SkillPurple child stays hidden until the effect reaches it.
        var transAnimEraCard = objectAnimEraCard.transform.Find("SkillPurple");
        transAnimEraCard.gameObject.SetActive(false);
        
        GameObject objectAnimSkillPurple = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animSkillPurple);
        objectAnimSkillPurple.transform.SetParent(tranCanvas);
        // The effect's prefab scale is multiplied by the canvas scale, and the effect starts above
        // the copying player's own top era cards.
        objectAnimSkillPurple.transform.localScale = Vector3.Scale(objectAnimSkillPurple.transform.localScale, tranCanvas.localScale);
        objectAnimSkillPurple.transform.position = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(userid == centerUserid ? 40 : 60), 0);
        
        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_skill_flash");

        // The frame animation on the effect's "Anim" child loops for 1 s and is then stopped.
        Wonder_Anim_Frame animSkillPurple = objectAnimSkillPurple.transform.Find("Anim").GetComponent<Wonder_Anim_Frame>();
        animSkillPurple.play_loop();
        yield return new WaitForSeconds(1.0f);
        animSkillPurple.stop_anim();
        // Over 1 s the effect travels onto the moving copy, then is destroyed.
        objectAnimSkillPurple.transform.DOMove(objectAnimEraCard.transform.position, 1f);
        
        yield return new WaitForSeconds(1.0f);
        GameObject.Destroy(objectAnimSkillPurple);

        // Lights the moving copy once the effect arrives, followed by the copy sound and a 0.5 s
        // pause.
        transAnimEraCard.gameObject.SetActive(true);
        
        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_skill_card_copy");

        yield return new WaitForSeconds(0.5f);
        
        // Each non-null panel in panelPlayerList dims its own images.
        foreach (var tempPanel in Wonder_Game.Instance().panelPlayerList)
        {
            if (tempPanel != null)
            {
                tempPanel.PlayAnimUpdateAllImagesLight(false);
            }
        }

        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_card_build_fly");
        // Flies into the target slot over 0.7 s, ending at 0.719 for non-centre players and 1 for
        // the centre.
        objectAnimEraCard.transform.DOScale(userid == centerUserid ? (Vector3.one) : (new Vector3(0.719f, 0.719f, 0.719f)), 0.7f);
        objectAnimEraCard.transform.DOMove(imageTargetEraCard.transform.position, 0.7f);

        yield return new WaitForSeconds(0.7f);
        
        // Both temporary cards are removed, the target slot is shown again and the finish callback
        // is invoked.
        GameObject.Destroy(objectAnimEraCard);
        GameObject.Destroy(objectAnimEraCard1);
        imageTargetEraCard.enabled = true;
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
