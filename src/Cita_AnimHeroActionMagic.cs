/*
 * Plays a two-way card move for two players: both hand-card objects snap to their player anchors,
 * glide to their place anchors over two seconds, then start gliding back while the finish callback
 * fires. The caller supplies the host MonoBehaviour and every transform, so the class does no
 * scene lookups.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Cita_AnimHeroActionMagic {
    public delegate void EventOnAnimFinish ();

    public EventOnAnimFinish eventOnAnimFinish;
    private MonoBehaviour monoBehaviour;

    private Transform transPlayer1;
    private Transform transPlayer2;
    private Transform transPlace1;
    private Transform transPlace2;
    private GameObject objectHandcards1;
    private GameObject objectHandcards2;

    // constructor
    public Cita_AnimHeroActionMagic (MonoBehaviour monoBehaviour,
                               Transform transPlayer1,
                               Transform transPlayer2,
                               Transform transPlace1,
                               Transform transPlace2,
                               GameObject objectHandcards1,
                               GameObject objectHandcards2,
                               EventOnAnimFinish eventOnAnimFinish) {
        this.monoBehaviour = monoBehaviour;

        this.transPlayer1 = transPlayer1;
        this.transPlayer2 = transPlayer2;
        this.transPlace1 = transPlace1;
        this.transPlace2 = transPlace2;
        this.objectHandcards1 = objectHandcards1;
        this.objectHandcards2 = objectHandcards2;

        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    // public method
    public void Play () {
        // The coroutine lives on the host; if the host's GameObject is deactivated or the host is
        // destroyed, the run stops and the callback is not reached.
        monoBehaviour.StartCoroutine(AnimStart());
    }

    // private method
    //////////////////////////// coroutine ////////////////////
    private IEnumerator AnimStart () {
        float costTime = 2.0f;

        // Snapping to the player anchors first makes every play start from the same spot, whatever
        // an earlier tween left behind.
        objectHandcards1.transform.position = transPlayer1.position;
        objectHandcards2.transform.position = transPlayer2.position;
        objectHandcards1.transform.DOMove(transPlace1.transform.position, costTime);
        objectHandcards2.transform.DOMove(transPlace2.transform.position, costTime);
        yield return new WaitForSeconds(costTime);

        // These return tweens are started but not waited for, so the finish callback runs at the
        // start of this second two-second move.
        objectHandcards1.transform.DOMove(transPlayer1.position, costTime);
        objectHandcards2.transform.DOMove(transPlayer2.position, costTime);

        OnAnimFinish();
    }

    private void OnAnimFinish () {
        if (eventOnAnimFinish != null) {
            eventOnAnimFinish();
        }
    }
}
