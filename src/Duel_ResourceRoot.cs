/*
 * Holds prefab references assigned in the Unity inspector, so other code can create card, audio,
 * animation and score objects from this one scene object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Duel_ResourceRoot : MonoBehaviour
{
    public GameObject prefab_AbandonEraCard;
    public GameObject prefab_AudioManager;
    public GameObject prefab_TakeEraCard;
    public GameObject prefab_HandEraCard;
    public GameObject prefab_SeeEraCardItem;
    public GameObject prefab_ImageScience;
    public GameObject prefab_TableEraCard;
    public GameObject prefab_Item_calculate;
    public GameObject prefab_AnimGold;
    public GameObject prefab_ImageDestroyCard;
    public GameObject prefab_AnimScore;
    public GameObject prefab_WonderImageCard;
}
