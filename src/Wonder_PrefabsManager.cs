/*
 * Serves prefab references assigned on the scene object named PrefabsManager, reached through a
 * lazily cached Instance. The per-user getters return the big variant for the center userid and
 * the small one for any other userid.
 */
using UnityEngine;

public class Wonder_PrefabsManager : MonoBehaviour {
    public GameObject cardStackBig;
    public GameObject cardStackSmall;

    public GameObject animAddScore;
    public GameObject animChangeCoin;
    public GameObject animChangeScore;

    public GameObject animChangeCoinLittle;
    public GameObject animChangeScoreLittle;

    public GameObject animAbandonCard;
    public GameObject animEraAppearBig;
    public GameObject animEraAppearSmall;

    public GameObject animEraCard;
    public GameObject animFlyCoinStack;
    public GameObject animFlyCoin;

    public GameObject animFlyResStack;
    public GameObject animFlyRes;

    /// <summary>
    /// Icon prefab spawned by the war panel's fly animations; its root needs an Image component.
    /// </summary>
    public GameObject animWarResult;

    public GameObject seeAndSelectEraCard;

    //声音资源
    public GameObject audioManager;

    //链式效果动画
    public GameObject animChainCardsSmall;
    public GameObject animChainCardsBig;
    public GameObject animSkillPurple;

    static Wonder_PrefabsManager instance;

    /// <summary>
    /// Searches by name only while nothing is cached. If the object is absent it returns null, and
    /// callers that use the result throw.
    /// </summary>
    public static Wonder_PrefabsManager Instance () {
        if (instance == null && GameObject.Find ("PrefabsManager") != null)
            instance = GameObject.Find ("PrefabsManager").GetComponent<Wonder_PrefabsManager> ();
        return instance;
    }

    /// <summary>
    /// The center userid gets animEraAppearBig; any other userid gets animEraAppearSmall.
    /// </summary>
    public GameObject GetAnimEraAppear (int userid) {
        if (userid == Wonder_Game.Instance ().GetCenterUserid ()) {
            return animEraAppearBig;
        } else {
            return animEraAppearSmall;
        }
    }

    public GameObject GetCardStack (int userid) {
        if (userid == Wonder_Game.Instance ().GetCenterUserid ()) {
            return cardStackBig;
        } else {
            return cardStackSmall;
        }
    }

    /// <summary>
    /// The userid is not used; every player gets animEraCard.
    /// </summary>
    public GameObject GetEraCard (int userid) {
        return animEraCard;
    }

    public GameObject GetChainCards (int userid) {
        if (userid == Wonder_Game.Instance ().GetCenterUserid ()) {
            return animChainCardsBig;
        } else {
            return animChainCardsSmall;
        }
    }
}
