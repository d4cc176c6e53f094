/*
 * Base for UI controllers; CloseUI destroys the whole attached GameObject.
 */
using UnityEngine;

public abstract class UIControllerBase : MonoBehaviour {

    public void CloseUI()
    {
        Destroy(gameObject);
    }
}
