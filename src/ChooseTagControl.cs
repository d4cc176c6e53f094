/*
 * Starts and stops an endless linear yoyo scale pulse with DOTween, restoring unit scale when
 * stopped.
 */
using UnityEngine;
using DG.Tweening;

public class ChooseTagControl : MonoBehaviour
{
    Tweener t;
    public void DoTagScale(float toScale)
    {
        t = transform.DOScale(toScale, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    public void MoveTagScale()
    {
        if (t != null)
        {
            t.Kill(false);
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

    }
}
