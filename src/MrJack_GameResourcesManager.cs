/*
 * Loads prefabs from Resources under MrJack/<folder>/<name> through one instance made on first
 * call, caching them by that path, so each getter is a thin wrapper that only names its folder.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads and keeps the game's prefabs from Resources, one folder per kind, by name.
/// </summary>
public class MrJack_GameResourcesManager
{
    private static MrJack_GameResourcesManager instance;
    private readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

    public static MrJack_GameResourcesManager Instance()
    {
        if (instance == null)
        {
            instance = new MrJack_GameResourcesManager();
        }
        return instance;
    }

    private GameObject Load(string folder, string name)
    {
        // For example GetUIPrefab("Card") looks up and caches MrJack/UI/Card.
        string path = "MrJack/" + folder + "/" + name;
        GameObject prefab;
        // A cached null, left by a failed load or a destroyed asset, counts as a miss, so the load
        // and its error log repeat on every call until the prefab is found.
        if (!cache.TryGetValue(path, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("MrJack prefab not found: " + path);
            }
            cache[path] = prefab;
        }
        return prefab;
    }

    public GameObject GetPrefab(string name) { return Load("Prefabs", name); }
    public GameObject GetUIPrefab(string name) { return Load("UI", name); }
    public GameObject GetEndGamePrefab(string name) { return Load("EndGame", name); }
    public GameObject GetInnocentCardPrefab(string name) { return Load("InnocentCard", name); }
    public GameObject GetLargeCardPrefab(string name) { return Load("LargeCard", name); }
    public GameObject GetRoleCardListPrefab(string name) { return Load("RoleCardList", name); }
    public GameObject GetRoundCardPrefab(string name) { return Load("RoundCard", name); }
}
