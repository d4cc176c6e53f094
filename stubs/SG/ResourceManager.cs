// Stand-in for the LoopScrollRect package's SG.ResourceManager: a pool of cell objects per prefab
// name, kept under one object that lives across scenes. A prefab is taken from Resources by name; a
// list whose scene named no prefab gets blank cells.
using System.Collections.Generic;
using UnityEngine;

namespace SG
{
    public class ResourceManager : MonoBehaviour
    {
        static ResourceManager instance;
        readonly Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();
        readonly Dictionary<GameObject, string> poolOf = new Dictionary<GameObject, string>();
        readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static ResourceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("ResourceManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<ResourceManager>();
                }
                return instance;
            }
        }

        GameObject Prefab(string poolName)
        {
            if (prefabs.TryGetValue(poolName ?? "", out GameObject p) && p != null) return p;
            p = string.IsNullOrEmpty(poolName) ? null : Resources.Load<GameObject>(poolName);
            if (p == null)
            {
                p = new GameObject(string.IsNullOrEmpty(poolName) ? "Cell" : poolName);
                p.SetActive(false);
                p.transform.SetParent(transform, false);
            }
            prefabs[poolName ?? ""] = p;
            return p;
        }

        /// <summary>
        /// In this stub the size is ignored and the pool starts empty, so each cell is made only
        /// when GetObjectFromPool asks for one. The package's pool makes that many objects when it
        /// is set up.
        /// </summary>
        public void InitPool(string poolName, int size)
        {
            if (!pools.ContainsKey(poolName ?? "")) pools[poolName ?? ""] = new Stack<GameObject>();
        }

        public GameObject GetObjectFromPool(string poolName, bool autoActive = true)
        {
            string key = poolName ?? "";
            if (!pools.TryGetValue(key, out var pool)) pools[key] = pool = new Stack<GameObject>();
            GameObject go = null;
            while (pool.Count > 0 && go == null) go = pool.Pop();
            if (go == null)
            {
                GameObject prefab = Prefab(poolName);
                go = Instantiate(prefab);
                go.name = prefab.name;
                poolOf[go] = key;
            }
            if (autoActive) go.SetActive(true);
            return go;
        }

        public void ReturnObjectToPool(GameObject go)
        {
            if (go == null) return;
            if (!poolOf.TryGetValue(go, out string key)) { Destroy(go); return; }
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            pools[key].Push(go);
        }
    }
}
