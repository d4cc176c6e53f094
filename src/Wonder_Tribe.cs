/*
 * Tribe identifiers 1 to 7 paired with their display names, plus a lookup that turns an id into
 * its name. Adding a tribe needs a new ID constant, a matching NAME constant and a new case in
 * GetNameByID; without the case, the lookup returns an empty string for that id.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_Tribe
{
    public const int ID_WOMEN = 1;//女族
    public const int ID_CHIYOU = 2;//蚩尤
    public const int ID_ORC = 3;//兽人
    public const int ID_DWARF = 4;//矮人
    public const int ID_SPIRIT = 5;//精灵
    public const int ID_WASTELAND = 6;//荒原
    public const int ID_MAYA = 7;//玛雅

    public const string NAME_WOMEN = "女族部落";
    public const string NAME_CHIYOU = "蚩尤部落";
    public const string NAME_ORC = "兽人部落";
    public const string NAME_DWARF = "矮人部落";
    public const string NAME_SPIRIT = "精灵部落";
    public const string NAME_WASTELAND = "荒原部落";
    public const string NAME_MAYA = "玛雅部落";

    public static string GetNameByID(int id)
    {
        // Starts empty so that an id outside 1 to 7, such as 0 or 8, falls through the switch and
        // yields an empty string rather than null.
        string str = "";
        switch(id){
            case ID_WOMEN:
                str = NAME_WOMEN;
                break;
            case ID_CHIYOU:
                str = NAME_CHIYOU;
                break;
            case ID_ORC:
                str = NAME_ORC;
                break;
            case ID_DWARF:
                str = NAME_DWARF;
                break;
            case ID_SPIRIT:
                str = NAME_SPIRIT;
                break;
            case ID_WASTELAND:
                str = NAME_WASTELAND;
                break;
            case ID_MAYA:
                str = NAME_MAYA;
                break;
        }
        return str;
    }
}
