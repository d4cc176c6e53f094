/*
 * Flips a hero image to reveal a hero. The image turns edge-on, switches to the hero's sprite, and
 * turns back face-on, then the callback runs after about one second. If imageHero is null or
 * destroyed, nothing animates and the callback never runs.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Cita_AnimTurnHero
{
    public EventOnAnimFinish eventOnAnimFinish;
    public delegate void EventOnAnimFinish();

    private MonoBehaviour monoBehaviour;
    private Image imageHero;
    private int heroid;

    public Cita_AnimTurnHero(MonoBehaviour monoBehaviour, int heroid, Image imageHero, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.imageHero = imageHero;
        this.eventOnAnimFinish = eventOnAnimFinish;
        this.heroid = heroid;
    }
    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {

        if (imageHero)
        {
            imageHero.transform.DOLocalRotate(new Vector3(0, -90, 0), 0.5f);
            yield return new WaitForSeconds(0.5f);
            imageHero.sprite = Cita_SpriteManager.Instance().GetHeroSprite(heroid);
            // Rotating a further -180 degrees takes the image from -90 to the equivalent of 90,
            // still edge-on but from the other side. The final tween from there to 0 then keeps
            // turning in the same direction, so the reveal reads as one continuous flip.
            imageHero.transform.Rotate(new Vector3(0, -180, 0));
            imageHero.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
            yield return new WaitForSeconds(0.5f);
            OnAnim1Complete();
        }


    }


    void OnAnim1Complete()
    {

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }


}
