/*
 * Shows a hero being killed on the hero strip. It switches the strip to that hero, turns on the
 * hero's "kill" overlay in two stages while shaking the hero card, then switches back to the
 * current hero and calls the finish callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Cita_AnimHerosKill {
    public delegate void EventOnAnimFinish ();

    public EventOnAnimFinish eventOnAnimFinish;
    private MonoBehaviour monoBehaviour;

    private GameObject objectKilledHero;
    private GameObject objectKill;
    private Image imageKill_1;
    private Image imageKill_2;
    private int killedHeroId;

    // constructor
    public Cita_AnimHerosKill (MonoBehaviour monoBehaviour, int killedHeroId, GameObject objectKilledHero, EventOnAnimFinish eventOnAnimFinish) {
        this.monoBehaviour = monoBehaviour;
        this.killedHeroId = killedHeroId;
        this.objectKilledHero = objectKilledHero;
        this.eventOnAnimFinish = eventOnAnimFinish;

        objectKill = objectKilledHero.transform.Find("kill").gameObject;
        imageKill_1 = objectKill.transform.Find("Kill1").GetComponent<Image>();
        imageKill_2 = objectKill.transform.Find("Kill2").GetComponent<Image>();
    }

    // public method
    public void Play () {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    // private method
    //////////////////////////// coroutine ////////////////////
    private IEnumerator AnimStart () {
        Cita_Game.Instance().panelTable.scrollHeros.PlayAnimSwitch(killedHeroId, null);
        yield return new WaitForSeconds(0.5f);

        objectKill.SetActive(true);

        imageKill_1.gameObject.SetActive(true);
        imageKill_2.gameObject.SetActive(false);
        float costTime = 0.5f;
        // The shake lasts 2 seconds with strength 10 on x and 15 on z, 5 vibrations, no randomness
        // and a fade-out, though only half a second is waited.
        objectKilledHero.transform.DOShakePosition(2.0f, new Vector3(10, 0, 15), 5, 0, false, true);

        yield return new WaitForSeconds(costTime);
        // DOKill(false) stops the first shake where it is, without jumping to its end, so the
        // second can start as Kill2 appears.
        objectKilledHero.transform.DOKill(false);
        imageKill_2.gameObject.SetActive(true);
        objectKilledHero.transform.DOShakePosition(2.0f, new Vector3(10, 0, 15), 5, 0, false, true);

        // The second shake is left running for its full two seconds, past the switch back and the
        // callback one second later.
        yield return new WaitForSeconds(costTime);
        Cita_Game.Instance().panelTable.scrollHeros.PlayAnimSwitch(Cita_Game.Instance().panelTable.GetCurrentHeroId(), null);
        yield return new WaitForSeconds(0.5f);

        OnAnimFinish();
    }

    private void OnAnimFinish () {
        if (eventOnAnimFinish != null) {
            eventOnAnimFinish();
        }
    }
}
