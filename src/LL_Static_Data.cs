/*
 * Maps the eight card codes 1 to 8 to display names and prefab names, using a code's position in
 * cardcodeList as the index into cardName.
 */
using System.Collections.Generic;
using UnityEngine;



public static class LL_Static_Data
{
    private static readonly int[] cardcode = new int[] { 1,2,3,4,5,6,7,8 };
    public static List<int> cardcodeList = new List<int>(cardcode);

    /// <summary>
    /// 获取卡牌名字
    /// </summary>
    /// <param name="cardcode"></param>
    /// <returns></returns>
    public static string GetCardName(int cardcode) {
        int index = cardcodeList.IndexOf(cardcode);
        if (index == -1)
        {
            // Unknown codes give an empty string.
            return "";
        }
        else {
            return cardName[index];
        }
    }
    /// <summary>
    /// 获取预制体名字
    /// </summary>
    /// <param name="cardcode"></param>
    /// <returns></returns>
    public static string GetCardPrefabName(int cardcode) {
        int index = cardcodeList.IndexOf(cardcode);
        if (index == -1)
        {
            return "";
        }
        else
        {
            // The prefab name is the code itself; for example, 3 gives "3".
            return cardcode.ToString();
        }
    }

    public static string[] cardName = new string[] { "护卫","僧侣","王爷","丫鬟","皇子","帝王","嫔妃","公主"};





}
