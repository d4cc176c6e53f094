/*
 * Plays a free-build skill for one player. After dimming highlights for 0.5 s, a face-up copy of
 * the card appears over the player's top era-card spot, and the "SkillFree" frame animation loops
 * on it for one second. Every panel is then dimmed and the copy flies into the player's target
 * card image over one second. The copy is then destroyed, and eventOnAnimFinish gets userid and
 * eraCardid. If the player has no panel, nothing is shown and the callback fires at once.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_AnimSkillBuildFree
{
    public float costTime;
    public delegate void EventOnAnimFinish(int userid, int eraCardid);
    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private int eraCardid;

    private Wonder_EraCard_Data eraCardData;

    public Wonder_AnimSkillBuildFree(MonoBehaviour monoBehaviour, Wonder_ActionData actionData, EventOnAnimFinish eventOnAnimFinish = null)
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
        // No panel means nothing plays, and the finish callback fires at once.
        if (panelPlayer == null)
        {
            OnAnimFinish();
            yield break;
        }
        
        Wonder_Game.Instance().PlayAnimUpdateAllImagesLight(false);
        yield return new WaitForSeconds(0.5f);
        
        Transform tranCanvas = GameObject.Find("Canvas").transform;
        var imageTargetEraCard = Wonder_Game.Instance().GetTargetEraCardImage(userid, eraCardid);
        int centerUserid = Wonder_Game.Instance().GetCenterUserid();
        
        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_card_rotate");
        
        GameObject objectAnimEraCard = GameObject.Instantiate(Wonder_PrefabsManager.Instance().GetEraCard(userid));
        objectAnimEraCard.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().GetEraCardSprite(eraCardid);
        objectAnimEraCard.transform.Find("Text").GetComponent<Text>().text = eraCardData.name;
        // Centre cards are 115 by 189 and all others 127 by 189, before scaling.
        objectAnimEraCard.GetComponent<RectTransform>().sizeDelta =
            userid == centerUserid ? new Vector2(115, 189) : new Vector2(127, 189);
        
        
        objectAnimEraCard.transform.SetParent(tranCanvas);
        // Centre cards use scale 1 and a 40-unit offset; others use 0.82 and 60.
        objectAnimEraCard.transform.localScale = userid == centerUserid ? Vector3.one : new Vector3(0.82f, 0.82f, 0.82f);
        objectAnimEraCard.transform.position = panelPlayer.transTopEraCards.position + new Vector3(0, Wonder_Tools.TransformToDeviceY(userid == centerUserid ? 40 : 60), 0);
        
        // The SkillFree child holds the frame animation. It is looped and activated, then stopped
        // and hidden after 1 s.
        var transAnimEraCard = objectAnimEraCard.transform.Find("SkillFree");
        Wonder_Anim_Frame animSkillFree = transAnimEraCard.GetComponent<Wonder_Anim_Frame>();

        Wonder_AudioManager.Instance.PlayGame1AudioSource("music_skill_flash");
        
        animSkillFree.play_loop();
        transAnimEraCard.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        animSkillFree.stop_anim();
        transAnimEraCard.gameObject.SetActive(false);
        
        // Each non-null panel in panelPlayerList dims its own images; null entries are skipped.
        foreach (var tempPanel in Wonder_Game.Instance().panelPlayerList)
        {
            if (tempPanel != null)
            {
                tempPanel.PlayAnimUpdateAllImagesLight(false);
            }
        }

        // Non-centre copies shrink from 0.82 to 0.719 during the 1 s flight, while centre copies
        // stay at 1.
        objectAnimEraCard.transform.DOScale(userid == centerUserid ? (Vector3.one) : (new Vector3(0.719f, 0.719f, 0.719f)), 1f);
        objectAnimEraCard.transform.DOMove(imageTargetEraCard.transform.position, 1.0f);

        // Waits out the 1 s tweens before the copy is destroyed.
        yield return new WaitForSeconds(1.0f);
        
        GameObject.Destroy(objectAnimEraCard);
        // The callback fires only after the copy is gone.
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
