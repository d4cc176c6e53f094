/*
 * Lays the local player's hand cards out in a row centred on this object. The cards spread over
 * the RectTransform's width but sit at most fMaxWidth apart, and each position is saved as that
 * card's originPos for cancelled drags.
 */
using UnityEngine;

/*
	标题：    Uno_CardsBtmController.cs
	功能：    我方（下方）牌堆的控制
*/

public class Uno_CardsBtmController : MonoBehaviour
{
    public const float fMaxWidth = 80f;
    /// <summary>
    /// Awake replaces this with the RectTransform width.
    /// </summary>
    private float fWidth = 560f;

    private void Awake()
    {
        RectTransform trans = transform.GetComponent<RectTransform>();
        fWidth = trans.sizeDelta.x;
    }

    public void ArrangeBtmCard(int count)
    {
        // A single card sits at the centre, and its originPos is not updated. A count of 0 or
        // below does nothing.
        if (count == 1)
        {
            transform.GetChild(0).localPosition = Vector3.zero;
        }
        else if(count > 1)
        {
            // Example: a width of 560 and 5 cards give 140, capped to 80, so x runs -160, -80, 0,
            // 80, 160. With 15 cards the spacing is 40 and the row spans exactly the width.
            float fDis = fWidth / (count - 1);
            // 当牌数张狂时 最大宽度
            if (fDis > fMaxWidth)
            {
                fDis = fMaxWidth;
            }
            for (int i = 0; i < count; i++)
            {
                // If count exceeds the real child count, the extra only narrows the spacing.
                if (i >= transform.childCount)
                {
                    break;
                }
                Transform card = transform.GetChild(i);
                card.localPosition = new Vector3((i - 0.5f * (count - 1)) * fDis, 0f, 0f);
                card.GetComponent<Uno_CardInHand>().SetOriginPos(card.localPosition);
            }
        }
    }

    /// <summary>
    /// Repeats ArrangeBtmCard's spacing to return the rightmost card's x, for example 160 for 5
    /// cards at width 560.
    /// </summary>
    public float GetLastCardPosX(int count)
    {
        if (count > 1)
        {
            float fDis = fWidth / (count - 1);
            // 当牌数张狂时 最大宽度
            if (fDis > fMaxWidth)
            {
                fDis = fMaxWidth;
            }
            return 0.5f * (count - 1) * fDis;
        }
        return 0f;
    }
}
