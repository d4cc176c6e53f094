/*
 * Moves a partner piece onto another red cost button with a one-second, single-hop jump tween.
 * When the tween ends, it reports the partner, its old button and its new button through the
 * finish delegate, which must be assigned before Play.
 */
using UnityEngine;
using DG.Tweening;
using Manila;

public class Anim_PirateBoard
{
    public delegate void EventPirateBoardAnimFinish(Manila.Partner partner, RedCostButton fromRedCostButton, RedCostButton toRedCostButton);
    public EventPirateBoardAnimFinish eventPirateBoardAnimFinish;

    Manila.Partner partner;
    RedCostButton fromRedCostButton;
    RedCostButton toRedCostButton;

    public Anim_PirateBoard(Manila.Partner partner, RedCostButton toRedCostButton)
    {
        this.partner = partner;
        this.toRedCostButton = toRedCostButton;
        // Read at construction, before any move, so it keeps the button the partner started on.
        this.fromRedCostButton = partner.GetRedCostButton();
    }

    public void Play()
    {
        Vector3 target_pos = toRedCostButton.transform.position;

        Vector2 pos = new Vector2(target_pos.x, target_pos.y);

        partner.transform.DOJump(pos, 1.0f, 1, 1.0f, false).OnComplete(OnPirateBoardAnimFinish);
    }

    void OnPirateBoardAnimFinish()
    {
        eventPirateBoardAnimFinish(partner, fromRedCostButton, toRedCostButton);
    }
}
