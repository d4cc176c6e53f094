/*
 * Marks a hero as robbed on the hero strip. It switches the strip to that hero, fades in the flag
 * on the hero's "nomoney" overlay over two seconds, then switches the strip back to the current
 * hero and calls the finish callback. The overlay is hidden when the object is built and stays
 * shown after the animation ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Cita_AnimHeroSteal1 {
    public delegate void EventOnAnimFinish ();

    public EventOnAnimFinish eventOnAnimFinish;
    private MonoBehaviour monoBehaviour;

    private int stealedHeroId;
    private GameObject objectStealedHero;
    private GameObject objectBg;
    private Image imageFlag;

    // constructor
    public Cita_AnimHeroSteal1 (MonoBehaviour monoBehaviour, int stealedHeroId, GameObject objectStealedHero, EventOnAnimFinish eventOnAnimFinish) {
        this.monoBehaviour = monoBehaviour;
        this.stealedHeroId = stealedHeroId;
        this.objectStealedHero = objectStealedHero;
        this.eventOnAnimFinish = eventOnAnimFinish;

        objectBg = objectStealedHero.transform.Find("nomoney/Bg").gameObject;
        imageFlag = objectStealedHero.transform.Find("nomoney/Flag").gameObject.GetComponent<Image>();
        objectStealedHero.transform.Find("nomoney").gameObject.SetActive(false);
    }

    // public method
    public void Play () {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    // private method
    //////////////////////////// coroutine ////////////////////
    private IEnumerator AnimStart () {
        Cita_Game.Instance().panelTable.scrollHeros.PlayAnimSwitch(stealedHeroId, null);
        // Each strip switch gets half a second before the next step, so a run takes about three
        // seconds: 0.5 + 2 + 0.5.
        yield return new WaitForSeconds(0.5f);

        float costTime = 2.0f;

        objectStealedHero.transform.Find("nomoney").gameObject.SetActive(true);
        objectBg.SetActive(true);

        imageFlag.gameObject.SetActive(true);
        imageFlag.color = new Color(255, 255, 255, 0);
        imageFlag.DOFade(1.0f, costTime);

        yield return new WaitForSeconds(costTime);
        // Setting the color after the wait pins the flag at full opacity once the fade has had its
        // time.
        imageFlag.color = new Color(255, 255, 255, 255);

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
