/*
 * Keeps one object that survives scene loads and carries a guide page number, a game id and
 * recommended-game data. CreatDlg instantiates the prefab; Awake stores the newest instance in the
 * static field, and the caller then writes the fields. In the Login scene only page is set; in
 * Hall all three fields are set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class GuideCache : MonoBehaviour {

    public int page = 0;
    public int gameid = 0;
	public JsonData recommendGameData;

    static GuideCache instance;
    public static GuideCache Instance()
    {
        return instance;
    }

    void Awake()
    {
        // Each new instance replaces the static reference; earlier instances are not destroyed
        // here.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    
    internal static void CreatDlg(GameObject prefab, int page, int gameId = 0, JsonData regameData = null) {
        // In any scene other than Login or Hall, nothing is created.
        if (SceneManager.GetActiveScene().name == "Login")
        {
            GameObject obj = GameObject.Instantiate(prefab);
            obj.name = "GuideCache";
            obj.GetComponent<GuideCache>().page = page;
        }
        else if (SceneManager.GetActiveScene().name == "Hall")
        {
            GameObject obj = GameObject.Instantiate(prefab);
            obj.name = "GuideCache";
            GuideCache cache = obj.GetComponent<GuideCache>();
            cache.page = page;
            cache.recommendGameData = regameData;
            cache.gameid = gameId;
        }
    }
}
