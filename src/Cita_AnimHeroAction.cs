/*
 * Animates one hero acting on another. Over 0.6 seconds, the current hero's object moves onto the
 * target and scales to 1. The target's child named kill is then shown. The hero moves back to its
 * recorded position and scale over another 0.6 seconds before the finish delegate fires.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英雄行动的动画
/// </summary>
public class Cita_AnimHeroAction
{
    public const int HeroAction_Killer = 1;
    public const int HeroAction_Thief = 2;

    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;
    private GameObject objectCurrentHero;
    private GameObject objectTargetHero;

    public Cita_AnimHeroAction(MonoBehaviour monoBehaviour, GameObject objectCurrentHero, GameObject objectTargetHero, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.objectCurrentHero = objectCurrentHero;
        this.objectTargetHero = objectTargetHero;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        // Start position and scale are captured before any tween, so the return trip restores
        // them.
        Vector3 currentHeroStartPos = this.objectCurrentHero.transform.position;
        Vector3 currentHeroStartScale = this.objectCurrentHero.transform.localScale;

        float costTime = 0.6f;
        objectCurrentHero.transform.DOMove(objectTargetHero.transform.position, costTime);
        objectCurrentHero.transform.DOScale(1.0f, costTime);

        yield return new WaitForSeconds(costTime);

        // The target's kill child is activated on every run, and nothing here hides it again.
        this.objectTargetHero.transform.Find("kill").gameObject.SetActive(true);
        objectCurrentHero.transform.DOMove(currentHeroStartPos, costTime);
        objectCurrentHero.transform.DOScale(currentHeroStartScale, costTime);

        yield return new WaitForSeconds(costTime);

        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
            eventOnAnimFinish();
    }

    public delegate void EventOnAnimFinish();
}
