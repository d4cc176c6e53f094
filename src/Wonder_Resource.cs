using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Values 0 to 3 are the first resource group and 4 to 6 the second.
/// </summary>
public class Wonder_Resource
{
    public const int CLAY = 0;  //泥土
    public const int FUR =1 ;   //兽皮
    public const int STONE =2 ; //石头
    public const int WOOD =3 ;  //木材

    public const int GLASS =4 ; //玻璃
    public const int ORE =5 ;   //石器
    public const int PAPER = 6; //布料
}
