/*
 * Integer identifiers for view-managed element kinds: seven era card colours numbered 1 to 7, then
 * Function, Coin, Science and WarDec numbered 8 to 11.
 */
using UnityEngine;
using UnityEngine.UI;

//试图管理的模块类型
public class Wonder_Element_Type
{
    public const int EraCard_Brown = 1;
    public const int EraCard_Gray = 2;
    public const int EraCard_Yellow =   3;
    public const int EraCard_Green = 4;
    public const int EraCard_Red = 5;
    public const int EraCard_Blue = 6;
    public const int EraCard_Purple = 7;
    public const int Function = 8;

    public const int Coin = 9;
    public const int Science = 10;
    public const int WarDec = 11;
}
