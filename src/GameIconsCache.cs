/*
 * Persistent singleton that maps one-based game ids to inspector-assigned sprites, keeping the
 * first instance across scene loads and destroying later duplicates.
 */
using UnityEngine;

public class GameIconsCache : MonoBehaviour {
    /// <summary>
    /// 游戏图标缓存
    /// </summary>
    [SerializeField]
    private Sprite[] sprGameIcon;
    private static GameIconsCache instance = null;
    /// <summary>
    /// 获取图标缓存实例
    /// </summary>
    public static GameIconsCache Instance()
    {
        return GameIconsCache.instance;
    }
    void Awake()
    {
        if (null == GameIconsCache.instance)
        {
            instance = this;
            GameObject.DontDestroyOnLoad(gameObject);
        }
        else if (GameIconsCache.instance != this)
        {
            Destroy(gameObject);
        }
    }

    public Sprite GetGameIcon(int gameid)
    {
        // Ids outside 1..Length fall back to the first sprite, so with 5 icons, id 0 or 6 returns
        // sprGameIcon[0] and id 3 returns sprGameIcon[2].
        if (gameid <= 0 || gameid > sprGameIcon.Length)
        {
            return sprGameIcon[0];
        }
        return sprGameIcon[gameid - 1];
    }
}
