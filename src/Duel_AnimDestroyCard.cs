/*
 * Plays a destroy animation for an era card through a lazily created shared instance.
 * PlayDestroyCardAnim spawns the card image at a given position, grows it sevenfold and moves it
 * to the screen centre over one second. PlayAnimFinished then runs another one-second move to that
 * same centre, destroys the image and tells Duel_AnimationManager to continue. The goCard field
 * carries the image from the first step to the second.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimDestroyCard
{
    static Duel_AnimDestroyCard instance = null;
    GameObject goCard = null;

    public static Duel_AnimDestroyCard Instance()
    {
        if (instance == null)
        {
            instance = new Duel_AnimDestroyCard();
        }
        return instance;
    }

    public void PlayDestroyCardAnim(int cardNo, Vector3 startPosition)
    {
        // Card numbers of zero or below produce no animation and no continue message.
        if (cardNo <= 0)
        {
            return;
        }

        Transform transCanvas = GameObject.Find("Canvas").transform;
        GameObject goDestroy = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_ImageDestroyCard) as GameObject;
        goCard = goDestroy;
        Image imgDestroy = goCard.transform.GetComponent<Image>();
        // The canvas scale is folded into the image's scale while the image still has no parent.
        imgDestroy.transform.localScale = new Vector3(imgDestroy.transform.localScale.x * transCanvas.localScale.x, imgDestroy.transform.localScale.y * transCanvas.localScale.y, imgDestroy.transform.localScale.z * transCanvas.localScale.z);
        imgDestroy.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardNo);
        goDestroy.transform.SetParent(GameObject.Find("Canvas").transform);
        // Screen centre in pixels; integer division rounds down, so a width of 1921 gives x = 960.
        Vector3 middlePos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        imgDestroy.transform.position = startPosition;

        imgDestroy.transform.DOScale(7f, 1f);
        TweenCallback callback = new TweenCallback(PlayAnimFinished);
        imgDestroy.transform.DOMove(middlePos, 1f).onComplete = callback;
    }

    void PlayAnimFinished()
    {
        Vector3 middlePos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        // The image is already at the centre, so this move acts as a one-second hold before
        // cleanup.
        goCard.transform.DOMove(middlePos, 1f).OnComplete(() =>
        {
            GameObject.Destroy(goCard);
            goCard = null;
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        });
    }
}
