/*
 * Holds sprite arrays assigned in the scene and serves them by id or number through an instance
 * found by object name. Each getter maps its input to an array index and falls back to a default
 * sprite when the index is out of range.
 */
using UnityEngine;
using UnityEngine.UI;

public class Art_SpriteManager : MonoBehaviour
{
    public Sprite cardBg;
    public Sprite[] card_0;
    public Sprite[] card_1;
    public Sprite[] card_2;
    public Sprite[] card_3;
    public Sprite[] card_4;
    public Sprite[] bidTitle;
    public Sprite[] buyerFlag;
    public Sprite[] numIcon;
    public Sprite[] seasonIcon;
    public Sprite[] cardNumIcon;
    public Sprite[] bidPriceIcon;

    static Art_SpriteManager instance;

    public static Art_SpriteManager Instance()
    {
        // Searches for the object named SpriteManager until it is found; returns null while none
        // exists.
        if (instance == null)
        {
            if (GameObject.Find("SpriteManager") != null)
            {
                instance = GameObject.Find("SpriteManager").GetComponent<Art_SpriteManager>();
            }
        }

        return instance;
    }

    public Sprite GetCardSprite(int cardID)
    {
        Sprite sp = null;

        // Each of five id ranges maps to its own array starting at index 0; for example, 205 gives
        // card_2[4]. Ids outside every range return null.
        if ((cardID >= 1) && (cardID <= 12))
        {
            sp = card_0[cardID - 1];
        }
        else if ((cardID >= 101) && (cardID <= 113))
        {
            sp = card_1[cardID - 101];
        }
        else if ((cardID >= 201) && (cardID <= 214))
        {
            sp = card_2[cardID - 201];
        }
        else if ((cardID >= 301) && (cardID <= 315))
        {
            sp = card_3[cardID - 301];
        }
        else if ((cardID >= 401) && (cardID <= 416))
        {
            sp = card_4[cardID - 401];
        }

        return sp;
    }

    public Sprite GetGameSeasonIcom(int season)
    {
        // Seasons are 1-based, so season 3 gives seasonIcon[2]; out-of-range values give the first
        // icon.
        if (season < 1 || season > seasonIcon.Length)
        {
            return seasonIcon[0];
        }

        return seasonIcon[season - 1];
    }

    public Sprite GetCardNumIcon(int num)
    {
        if (num < 0 || num >= cardNumIcon.Length)
        {
            return cardNumIcon[0];
        }

        return cardNumIcon[num];
    }

    public Sprite GetBuyerFlag(int flag)
    {
        if (flag < 0 || flag >= buyerFlag.Length)
        {
            return buyerFlag[0];
        }

        return buyerFlag[flag];
    }

    public Sprite GetNumberIcon(int num)
    {
        // Negative numbers give the first icon and numbers past the end give the last, so 99 with
        // ten icons gives numIcon[9].
        if (num < 0)
        {
            return numIcon[0];
        }
        if (num >= numIcon.Length)
        {
            return numIcon[numIcon.Length - 1];
        }
        return this.numIcon[num];
    }

    /// <summary>
    /// 获取扑克背景图片
    /// </summary>
    /// <returns></returns>
    public Sprite GetCardBg()
    {
        return this.cardBg;
    }
}
