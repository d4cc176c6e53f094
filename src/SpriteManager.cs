/*
 * Maps card and chain numbers to sprites held in arrays set in the inspector. Any number outside a
 * method's accepted range returns nomalIcon. Each method turns a card number into an array index
 * by subtracting a base. The ranges are: wonders 1 to 12, era cards grouped by hundreds, science 1
 * to 8, science animation 0 to 8, develop cards above 400, and chain ids through a fixed
 * enum-to-slot table.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteManager : MonoBehaviour
{
    [SerializeField]
    private Sprite nomalIcon;

    [SerializeField]
    private Sprite[] spriteWonderCards;

    [SerializeField]
    private Sprite[] spriteEraCards_1;

    [SerializeField]
    private Sprite[] spriteEraCards_2;

    [SerializeField]
    private Sprite[] spriteEraCards_3;

    [SerializeField]
    private Sprite[] spriteScience;

    [SerializeField]
    private Sprite[] spriteScienceAnim;

    // 法令
    [SerializeField]
    private Sprite[] spriteDevelopsNormal;

	[SerializeField]
	private Sprite[] spriteDevelopsLight;

    [SerializeField]
    private Sprite[] spriteChains;

	/*** 连锁ID ***/
	enum Duel_ChainStatus
	{
        LIGHTHOUSE = 302,  // 灯塔
        FORTRESS = 306, // 要塞
        HORSE = 210,   // 马厩
        BARRACKS = 211,// 兵营
        LIBRARY = 217, // 图书馆
        MEDICINE = 218, // 诊所
        FANE = 220,    // 神庙
        STATUE = 221,   // 雕像
		WATER = 223,// 水渠
        ARENA = 305, // 竞技场
        ABATTOIR = 307, // 屠宰场
        DATAPULT = 308, // 投石机
        COLLEGE = 312, //学院
        OBSERVATORY = 311, //天文台
        PARLIAMENT = 315,  //议会大厅
        PANTHEON = 318,  //万神殿
        GARDEN = 317, //空中花园
    }

    public Sprite GetSpriteWonderCard(int cardNo)
    {
        if ( cardNo < 1 || cardNo > 12 )
        {
            return nomalIcon;
        }
        // The index is one-based to zero-based, so card 5 uses element 4.
        return spriteWonderCards[cardNo - 1];
    }

    public Sprite GetSpriteEraCard( int cardNo )
    {
        // The hundreds digit picks the array and the remainder is the index, so 215 gives
        // spriteEraCards_2[15].
        if ( cardNo >= 100 && cardNo < 200 )
        {
            return spriteEraCards_1[cardNo - 100];
        }
        else if ( cardNo >= 200 && cardNo < 300 )
        {
            return spriteEraCards_2[cardNo - 200];
        }
        else if ( cardNo >= 300 )
        {
            return spriteEraCards_3[cardNo - 300];
        }

        return nomalIcon;
    }

    public Sprite GetSpriteScience(int cardNo)
    {
        if ( cardNo >= 1 && cardNo <= 8 )
        {
            return spriteScience[cardNo - 1];
        }
        return nomalIcon;
    }

    public Sprite GetSpriteScienceAnim( int cardNo )
    {
        // Unlike GetSpriteScience, this method accepts 0 and indexes directly, so it needs nine
        // entries.
        if ( cardNo >= 0 && cardNo <= 8 )
        {
            return spriteScienceAnim[cardNo];
        }
        return nomalIcon;
    }

    public Sprite GetSpriteDevelop(int cardNo)
    {
        if ( cardNo > 400 )
        {
            // 403 gives element 2. There is no upper bound, so the array must cover every develop
            // id used.
            return spriteDevelopsNormal[cardNo - 401];
        }
        return nomalIcon;
    }

	public Sprite GetSpriteDevelopLight( int cardNo )
	{
		if ( cardNo > 400 )
		{
			return spriteDevelopsLight[cardNo - 401];
		}
		return nomalIcon;
	}

    public Sprite GetChainSprite( int chainId )
    {
        // Any int can be cast to the enum. Ids that match no case return nomalIcon, and 210
        // (HORSE) returns element 2.
        switch ( ( Duel_ChainStatus )chainId )
        {
            case Duel_ChainStatus.LIGHTHOUSE:
                return spriteChains[0];
            case Duel_ChainStatus.FORTRESS:
                return spriteChains[1];
			case Duel_ChainStatus.HORSE:
                return spriteChains[2];
            case Duel_ChainStatus.BARRACKS:
                return spriteChains[3];
            case Duel_ChainStatus.LIBRARY:
                return spriteChains[4];
            case Duel_ChainStatus.MEDICINE:
                return spriteChains[5];
            case Duel_ChainStatus.FANE:
                return spriteChains[6];
            case Duel_ChainStatus.STATUE:
                return spriteChains[7];
            case Duel_ChainStatus.WATER:
                return spriteChains[8];
            case Duel_ChainStatus.ARENA:
                return spriteChains[9];
            case Duel_ChainStatus.ABATTOIR:
                return spriteChains[10];
            case Duel_ChainStatus.DATAPULT:
                return spriteChains[11];
            case Duel_ChainStatus.COLLEGE:
                return spriteChains[12];
            case Duel_ChainStatus.OBSERVATORY:
                return spriteChains[13];
            case Duel_ChainStatus.PARLIAMENT:
                return spriteChains[14];
            case Duel_ChainStatus.PANTHEON:
                return spriteChains[15];
            case Duel_ChainStatus.GARDEN:
                return spriteChains[16];

        }
        return nomalIcon;
    }
}
