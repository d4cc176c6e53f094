/*
 * Animates a hero card flying from a start point to an end point, then reveals a target Image
 * showing the same hero. Play starts a coroutine on the supplied MonoBehaviour. The coroutine
 * spawns a card from a prefab under the object named Canvas, jumps and shrinks it for half a
 * second, destroys it, and then sets the target image.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Cita_AnimAbandonHero
{
    private MonoBehaviour monoBehaviour;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Image imageAbandhero;
    private int heroid;

    public Cita_AnimAbandonHero(MonoBehaviour monoBehaviour, int heroid, Vector3 startPosition, Vector3 endPosition, Image imageAbandhero)
    {
        this.monoBehaviour = monoBehaviour;
        this.startPosition = startPosition;
        this.endPosition = endPosition;
        this.imageAbandhero = imageAbandhero;
        this.heroid = heroid;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Transform transCanvasRoot = GameObject.Find("Canvas").transform;

        //UI
        GameObject objectCard = GameObject.Instantiate(Cita_Game.Instance().resourceRoot.prefab_ImageHeroCard);
        objectCard.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(heroid);
        objectCard.transform.SetParent(transCanvasRoot);
        objectCard.transform.position = startPosition;

        //移动
        objectCard.transform.DOJump(endPosition, 1.0f, 1, 0.5f);
        objectCard.transform.DOScale(new Vector3(0.3f, 0.3f, 0.3f), 0.5f);

        // This wait matches the 0.5-second jump and scale tweens, so the card is destroyed as both
        // finish.
        yield return new WaitForSeconds(0.5f);

        GameObject.Destroy(objectCard);
        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        // The target image is optional. With null, the flying card still plays but nothing is
        // revealed afterwards.
        if (imageAbandhero != null)
        {
            imageAbandhero.gameObject.SetActive(true);
            imageAbandhero.sprite = Cita_SpriteManager.Instance().GetHeroSprite(heroid);
        }
    }
}
