/*
 * Chains two card animations for one user: the abandoned cards are shown leaving first, then the
 * gained cards are dealt in, and only after both waits does the finish callback run. Each
 * sub-animation gets a null callback, and its totalCostTime sets the wait instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cita_AnimHeroCardReset {
    public delegate void EventOnAnimFinish ();

    public EventOnAnimFinish eventOnAnimFinish;
    public float totalCostTime;
    private MonoBehaviour monoBehaviour;

    private int userid;
    private List<int> gainCardIds;
    private List<int> abandonCardIds;

    public float COST_TIME = 0.15f;

    // constructor
    public Cita_AnimHeroCardReset (MonoBehaviour monoBehaviour, int userid, List<int> gainCardIds, List<int> abandonCardIds, EventOnAnimFinish eventOnAnimFinish) {
        this.monoBehaviour = monoBehaviour;

        this.userid = userid;
        this.gainCardIds = gainCardIds;
        this.abandonCardIds = abandonCardIds;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    // public method
    public void Play () {
        Debug.Log("Cita_AnimGainCard Playing");
        monoBehaviour.StartCoroutine(AnimStart());
    }

    // private method
    //////////////////////////// coroutine ////////////////////
    private IEnumerator AnimStart () {
        Cita_AnimCardAbandon animCardAbandon = new Cita_AnimCardAbandon(monoBehaviour, userid, abandonCardIds, null);
        animCardAbandon.Play();
        // Waiting on totalCostTime keeps the gain from overlapping the discard; if that field is
        // zero, the two play almost together.
        yield return new WaitForSeconds(animCardAbandon.totalCostTime);

        Cita_AnimCardGain animCardGain = new Cita_AnimCardGain(monoBehaviour, userid, gainCardIds, null, Cita_AnimCardGain.AnimType.HANDOUT);
        animCardGain.Play();
        yield return new WaitForSeconds(animCardGain.totalCostTime);

        OnAnimFinish();
    }

    private void OnAnimFinish () {
        if (eventOnAnimFinish != null) {
            eventOnAnimFinish();
        }
    }
}
