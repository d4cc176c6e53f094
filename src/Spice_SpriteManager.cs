/*
 * Serves the game's sprites from arrays filled in the Unity editor and is reached through the
 * scene object named "SpriteManager". Card design lookups go through Spice_CardHelper to turn a
 * card id into its design number.
 */
using UnityEngine;
/// <summary>
/// 图片资源管理器
/// </summary>
public class Spice_SpriteManager : MonoBehaviour
{
    public Sprite[] cardSpice;
    public Sprite[] spice;
    public Sprite traderCardBg;
    public Sprite scoreCardBg;
    public Sprite[] cardBorder;
    public Sprite[] traderCardDesign;
    public Sprite[] scoreCardDesign;
    public Sprite goldCoin;
    public Sprite silverCoin;
    public Sprite[] repeatNumBig;
    //实现单例模式
    private static Spice_SpriteManager instance;
    public static Spice_SpriteManager Instance()
    {
        // Returns null while no object named "SpriteManager" exists, and searches again on each
        // such call.
        if (instance == null && GameObject.Find("SpriteManager") != null)
        {
            instance = GameObject.Find("SpriteManager").GetComponent<Spice_SpriteManager>();
        }
        return instance;
    }
    public Sprite GetCardSpiceSprite(int spiceIndex)
    {
        return cardSpice[spiceIndex];
    }
    public Sprite GetSpiceSprite(bool isLittle, int spiceIndex)
    {
        // The spice array holds two banks of five: little sprites at 0 to 4 and the others at 5 to
        // 9. So isLittle false with index 2 returns spice[7].
        return isLittle ? spice[spiceIndex] : spice[spiceIndex + 5];
    }
    public Sprite GetTraderCardBg()
    {
        return traderCardBg;
    }
    public Sprite GetScoreCardBg()
    {
        return scoreCardBg;
    }
    public Sprite GetCardBorder(int index)
    {
        return cardBorder[index];
    }
    public Sprite GetTraderCardDesignByID(int cardID)
    {
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardID);
        // designid counts from 1, so design 1 is element 0 of the array.
        return traderCardDesign[cardData.designid - 1];
    }
    public Sprite GetScoreCardDesignByID(int cardID)
    {
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardID);
        return scoreCardDesign[cardData.designid - 1];
    }
    public Sprite GetGoldCoinSprite()
    {
        return goldCoin;
    }
    public Sprite GetSilverCoinSprite()
    {
        return silverCoin;
    }
    public Sprite GetRepeatNumBigSprite(int index)
    {
        // Spice_TableTraderCard indexes this by a single digit, so the array needs entries 0 to 9.
        return repeatNumBig[index];
    }
}
