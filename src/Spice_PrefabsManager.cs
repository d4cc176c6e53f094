/*
 * Holds prefab references set through its public fields in the Unity editor, and hands out the
 * instance found on the scene object named "PrefabsManager".
 */
using UnityEngine;
/// <summary>
/// 预制件管理器
/// </summary>
public class Spice_PrefabsManager : MonoBehaviour
{
    public GameObject animCoin;
    public GameObject animSpiceLittle;
    public GameObject animSpiceSmall;
    public GameObject animAddSpiceScore;
    public GameObject audioManager;
    public GameObject handCardPos;
    public GameObject handTraderCard;
    public GameObject playerHandTraderCard;
    public GameObject spiceOnCard;
    public GameObject tableScoreCard;
    public GameObject tableTraderCard;
    private static Spice_PrefabsManager instance;
    public static Spice_PrefabsManager Instance()
    {
        // The scene search runs only while nothing is cached. If no such object exists, the method
        // returns null and searches again on the next call.
        if (instance == null && GameObject.Find("PrefabsManager") != null)
        {
            instance = GameObject.Find("PrefabsManager").GetComponent<Spice_PrefabsManager>();
        }
        return instance;
    }
}
