/*
 * Flies several wonder card images at once through a lazily created shared instance. PlayerAnim
 * starts one animation per wonder number, taking each start and end position from the same index.
 * Each image moves to its end position and shrinks to 0.4 over 0.8 seconds, while a sound plays at
 * the start. play_num counts finished moves, and eventAnimFinish fires once all of them are done.
 * Both position arrays must be at least as long as wonderNos.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimaWonderCard
{
    private static Duel_AnimaWonderCard instance = null;

    public static Duel_AnimaWonderCard Instance()
    {
        if (instance == null)
            instance = new Duel_AnimaWonderCard();

        return instance;
    }

    public delegate void EventAnimFinish();
    public EventAnimFinish eventAnimFinish;

    private int[] wonderNos;
    private int play_num = 0;

    public void PlayerAnim(int[] wonderNos, Vector3[] startPosition, Vector3[] endPosition)
    {
        this.wonderNos = wonderNos;

        for (int i = 0; i < wonderNos.Length; i++)
        {
            PlaySelectedWonderAnim(wonderNos[i], startPosition[i], endPosition[i]);
        }
    }

    private void PlaySelectedWonderAnim(int cardNo, Vector3 startPosition, Vector3 endPosition)
    {
        GameObject imageWonderCard = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_WonderImageCard) as GameObject;
        Image imageWonder = imageWonderCard.GetComponent<Image>();


        // Only card numbers 1 to 12 are animated. Other numbers return here without moving,
        // playing the sound, or adding to play_num.
        if (cardNo > 0 && cardNo <= 12)
        {
            imageWonder.sprite = GameObject.Find("/Game").GetComponent<Duel_Game>().GetSpriteManager().GetSpriteWonderCard(cardNo);
        }
        else
        {
            return;
        }

        imageWonderCard.transform.SetParent(GameObject.Find("Canvas").transform);
        Transform transCanvas = GameObject.Find("Canvas").transform;
        imageWonder.transform.localScale = new Vector3(imageWonder.transform.localScale.x * transCanvas.localScale.x, imageWonder.transform.localScale.y * transCanvas.localScale.y, imageWonder.transform.localScale.z * transCanvas.localScale.z);
        imageWonder.transform.position = startPosition;
        imageWonder.transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), 0.8f);
        imageWonder.transform.DOMove(endPosition, 0.8f).OnComplete(() =>
        {
            // The count is raised before the check, so the last finished move triggers the event;
            // with three wonders, the event fires on the third completion.
            play_num++;
            PlayAnimFinish();
            GameObject.Destroy(imageWonderCard);
        });

        Duel_AudioManager.Instance.PlayGameSound("Sound_TakeWonderCard");
    }

    private void PlayAnimFinish()
    {
        if (play_num == wonderNos.Length)
        {
            // The counter is reset before the event so that a new PlayerAnim call made from the
            // handler counts from zero.
            play_num = 0;
            eventAnimFinish();
        }
    }
}
