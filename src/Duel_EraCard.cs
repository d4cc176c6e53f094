/*
 * Holds one era card's data plus its front and back sprites, and shows one face on this object's
 * SpriteRenderer. SetCardSprites must run before DisplayFront, or the renderer is given a null
 * sprite; IsDisplayFront returns the face last requested, defaulting to the back.
 */
using UnityEngine;

public class Duel_EraCard : MonoBehaviour
{
    private Duel_EraCard_Data card_Data;

    private Sprite spriteCardFront;
    private Sprite spriteCardBack;

    /// <summary>
    /// 当前卡牌是否为正面
    /// </summary>
    private bool isFront = false;

    public void SetCardData(Duel_EraCard_Data card_Data)
    {
        this.card_Data = card_Data;
    }

    public void SetCardSprites(Sprite spriteCardFront, Sprite spriteCardBack)
    {
        this.spriteCardFront = spriteCardFront;
        this.spriteCardBack = spriteCardBack;
    }

    /// <summary>
    /// 显示时代卡牌
    /// </summary>
    /// <param name="isFront"></param>
    public void DisplayFront(bool isFront)
    {
        this.isFront = isFront;
        if (isFront)
        {
            // GetComponent runs on every call, so the object must carry a SpriteRenderer or
            // setting the sprite throws.
            GetComponent<SpriteRenderer>().sprite = spriteCardFront;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = spriteCardBack;
        }
    }

    public bool IsDisplayFront()
    {
        return isFront;
    }

    public Duel_EraCard_Data GetCardData()
    {
        return card_Data;
    }
}
