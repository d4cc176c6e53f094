using UnityEngine;
using LitJson;

/// <summary>
/// Lives across scene loads.
/// </summary>
public class MobMessageReceive : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
