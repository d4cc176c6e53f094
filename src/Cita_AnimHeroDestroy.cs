/*
 * Plays the destruction of one built card on a target player's table and changes the data to
 * match. The coroutine finds the card in the target's build list, shows coins spent by the acting
 * user, explodes the card's slot, removes the card and redraws the panel, lowers the target's
 * score, then flies a copy of the card to the table pile. Player data and the panel are changed in
 * place through the game singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Cita_AnimHeroDestroy {
    public delegate void EventOnAnimFinish ();

    public EventOnAnimFinish eventOnAnimFinish;
    public float totalCostTime;
    private MonoBehaviour monoBehaviour;

    private int userid;
    private int targetUserid;
    private Cita_SkillData skillData;
    private List<int> destroyCardIds;

    public float COST_TIME = 0.5f;

    // constructor
    public Cita_AnimHeroDestroy (MonoBehaviour monoBehaviour, int userid, Cita_SkillData skillData, EventOnAnimFinish eventOnAnimFinish) {
        this.monoBehaviour = monoBehaviour;
        this.skillData = skillData;
        this.eventOnAnimFinish = eventOnAnimFinish;

        this.userid = userid;
        targetUserid = skillData.targetUserid;
        // The single destroyCardid is wrapped in a list, so the outer loop runs exactly once.
        destroyCardIds = new List<int>();
        destroyCardIds.Add(skillData.destroyCardid);
    }

    // public method
    public void Play () {
        Debug.Log("Cita_AnimHeroDestroy Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    // private method
    //////////////////////////// coroutine ////////////////////
    private IEnumerator AnimStart () {
        if (destroyCardIds != null) {
            foreach (int destroyCardId in destroyCardIds) {
                // playerBuildCards is the player data's own list, so the Remove further down
                // changes game state, not a copy.
                List<int> playerBuildCards = Cita_Game.Instance().GetPlayerDataByUserid(targetUserid).buildCards;
                // The index i names the UI slot: the third build card is found at
                // "Content/BuildCards/Card2".
                for (int i = 0; i < playerBuildCards.Count; ++i) {
                    int playerBuildCardId = playerBuildCards[i];
                    if (destroyCardId == playerBuildCardId) {
                        // The acting user pays one less than the cost: a card of cost 3 shows 2
                        // coins abandoned, while the target later loses the full 3 points.
                        Cita_AnimCoinAbandon animCoinAbandon = 
                            new Cita_AnimCoinAbandon(monoBehaviour, userid, Cita_CardHelper.Instance().GetCardDataByID(skillData.destroyCardid).cost - 1, null);
                        animCoinAbandon.Play();
                        yield return new WaitForSeconds(animCoinAbandon.totalCostTime);

                        // animation of CardSplode
                        Transform cvs = GameObject.Find("Canvas").transform;
                        GameObject objectCardSplode = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCardSplode);
                        objectCardSplode.transform.SetParent(cvs);
                        objectCardSplode.transform.position = Cita_Game.Instance().GetPanelPlayerByUserid(targetUserid).transform.Find("Content/BuildCards/Card" + i.ToString()).position;
                        // SetParent keeps world scale by default, so multiplying the adjusted
                        // local scale by the canvas scale gives the prefab its own scale in canvas
                        // space.
                        objectCardSplode.transform.localScale = new Vector3(objectCardSplode.transform.localScale.x * cvs.localScale.x,
                                                                            objectCardSplode.transform.localScale.y * cvs.localScale.y,
                                                                            objectCardSplode.transform.localScale.z * cvs.localScale.z);
                        Ciat_Anim_Frame animFrame = objectCardSplode.GetComponent<Ciat_Anim_Frame>();
                        Cita_AudioManager.Instance.PlaySoundGameCommon("music_card_splode");
                        // The explosion object destroys itself when its single run ends; the fixed
                        // one-second wait below does not depend on how long that run takes.
                        animFrame.play_once(()=>{
                            GameObject.DestroyImmediate(objectCardSplode);
                        });
                        yield return new WaitForSeconds(1);
                        // Remove drops the first entry equal to the id, and the panel is refreshed
                        // right after, so the slot empties before the copy flies off.
                        playerBuildCards.Remove(playerBuildCardId);
                        Cita_Game.Instance().GetPanelPlayerByUserid(targetUserid).UpdatePlayerInfo();

                        new Cita_AnimScoreChange(monoBehaviour, skillData.targetUserid, -Cita_CardHelper.Instance().GetCardDataByID(skillData.destroyCardid).cost, null).Play();
                        // animation of card destroy
                        GameObject objectCard = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimCardBack);
                        objectCard.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(playerBuildCardId);
                        objectCard.transform.SetParent(cvs);
                        objectCard.transform.position = Cita_Game.Instance().GetPanelPlayerByUserid(targetUserid).transform.Find("Content/BuildCards/Card" + i.ToString()).position;
                        // The master user's panel draws build cards larger, so the copy starts at
                        // 0.542 of its prefab size there and 0.458 elsewhere, then shrinks to 0.39
                        // at the pile.
                        float scale = targetUserid == Cita_Game.Instance().GetMasterUserid() ? 0.542f : 0.458f;
                        objectCard.transform.localScale = new Vector3(objectCard.transform.localScale.x * cvs.localScale.x * scale,
                                                                            objectCard.transform.localScale.y * cvs.localScale.y * scale,
                                                                            objectCard.transform.localScale.z * cvs.localScale.z * scale);
                        objectCard.transform.DOMove(Cita_Game.Instance().panelTable.transform.Find("Content/CardPile").position, COST_TIME);
                        Vector3 endScale = new Vector3(0.39f , 0.39f , 0.39f);
                        objectCard.transform.DOScale(endScale, COST_TIME);

                        yield return new WaitForSeconds(COST_TIME);
                        GameObject.DestroyImmediate(objectCard);
                        // Break stops at the first matching slot, so a duplicate id on the table
                        // is destroyed only once.
                        break;
                    }
                }
            }
        }

        OnAnimFinish();
    }

    private void OnAnimFinish () {
        if (eventOnAnimFinish != null) {
            eventOnAnimFinish();
        }
    }
}
