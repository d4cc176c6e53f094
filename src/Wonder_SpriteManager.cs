/*
 * Maps game ids to sprite arrays filled on the scene object named SpriteManager, reached through
 * the same lazy Instance lookup as the prefab manager. Each getter turns an id range or code into
 * an array index. Ids outside the handled ranges either return null or, where the index is
 * computed directly, run past the array.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_SpriteManager : MonoBehaviour {
    public Sprite[] eraCard_1;
    public Sprite[] eraCard_2;
    public Sprite[] eraCard_3;

    public Sprite[] eraCard_back;
    public Sprite[] tribeCards;

    public Sprite[] tribeCardElements_01;
    public Sprite[] tribeCardElements_02;
    public Sprite[] tribeCardElements_03;
    public Sprite[] tribeCardElements_04;
    public Sprite[] tribeCardElements_05;
    public Sprite[] tribeCardElements_06;
    public Sprite[] tribeCardElements_07;
    public Sprite[] tribeCardElements_08;
    public Sprite[] tribeCardElements_09;
    public Sprite[] tribeCardElements_10;
    public Sprite[] tribeCardElements_11;
    public Sprite[] tribeCardElements_12;
    public Sprite[] tribeCardElements_13;
    public Sprite[] tribeCardElements_14;

    public Sprite[] resourceSprites;

    public Sprite[] eraAge;
    public Sprite[] roundNum;
    public Sprite[] buildNoticeSelector;
    public Sprite[] warResult;
    public Sprite[] btnSkill;
    public Sprite[] btnDisplay;

    //资源
    public Sprite[] elements;

    static Wonder_SpriteManager instance;

    public static Wonder_SpriteManager Instance () {
        if (instance == null && GameObject.Find ("SpriteManager") != null)
            instance = GameObject.Find ("SpriteManager").GetComponent<Wonder_SpriteManager> ();
        return instance;
    }

    /// <summary>
    /// Tags 1001 to 1999, 2001 to 2999 and 3001 to 3999 index the three era arrays from zero, so
    /// tag 2003 gives eraCard_2[2]. Tags 1000, 2000 and 3000, and anything outside these ranges,
    /// give null.
    /// </summary>
    public Sprite GetEraCardSprite (int eraCardID) {
        int tag = Wonder_EraCardHelper.Instance ().GetCardDataByID (eraCardID).tagID;
        if (tag > 1000 && tag < 2000) {
            return eraCard_1[tag - 1001];
        } else if (tag > 2000 && tag < 3000) {
            return eraCard_2[tag - 2001];
        } else if (tag > 3000 && tag < 4000) {
            return eraCard_3[tag - 3001];
        } else {
            return null;
        }
    }

    /// <summary>
    /// No range check: id 101 gives index 0 and 105 gives 4, while an id below 101 or past the
    /// array's end throws.
    /// </summary>
    public Sprite GetTribeCardSprite (int tribeCardID) {
        return tribeCards[tribeCardID - 101];
    }

    public Sprite GetTribeCardElementSprite (int tribeCardID, int index, bool isComplete) {
        // Each element has two sprites side by side, incomplete at the even index and complete at
        // the odd one: index 2 gives 4, or 5 when complete.
        int spriteIndex = isComplete ? (index * 2 + 1) : (index * 2);

        // Ids 101 to 114 each pick their own array; any other id returns null.
        switch (tribeCardID) {
            case 101:
                return tribeCardElements_01[spriteIndex];
            case 102:
                return tribeCardElements_02[spriteIndex];
            case 103:
                return tribeCardElements_03[spriteIndex];
            case 104:
                return tribeCardElements_04[spriteIndex];
            case 105:
                return tribeCardElements_05[spriteIndex];
            case 106:
                return tribeCardElements_06[spriteIndex];
            case 107:
                return tribeCardElements_07[spriteIndex];
            case 108:
                return tribeCardElements_08[spriteIndex];
            case 109:
                return tribeCardElements_09[spriteIndex];
            case 110:
                return tribeCardElements_10[spriteIndex];
            case 111:
                return tribeCardElements_11[spriteIndex];
            case 112:
                return tribeCardElements_12[spriteIndex];
            case 113:
                return tribeCardElements_13[spriteIndex];
            case 114:
                return tribeCardElements_14[spriteIndex];
        }
        return null;
    }

    /// <summary>
    /// Used for the war icons: -1 gives warResult[0], 0 gives warResult[2], and 1, 3 or 5 give
    /// warResult[1]. Any other score returns null.
    /// </summary>
    public Sprite GetWarResultSprite (int warScore) {
        switch (warScore) {
            case -1:
                return warResult[0];
            case 0:
                return warResult[2];
            case 1:
            case 3:
            case 5:
                return warResult[1];
        }
        return null;
    }

    /// <summary>
    /// Codes 1 to 8 map to elements[code - 1], and 11 maps to elements[8]. Codes 9 and 10, like all
    /// other codes, return null.
    /// </summary>
    public Sprite GetElement (int element) {
        switch (element) {
            case 1:
                return elements[0];
            case 2:
                return elements[1];
            case 3:
                return elements[2];
            case 4:
                return elements[3];
            case 5:
                return elements[4];
            case 6:
                return elements[5];
            case 7:
                return elements[6];
            case 8:
                return elements[7];
            case 11:
                return elements[8];
        }
        return null;
    }
}
