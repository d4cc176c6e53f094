/*
 * Rules panel that only shows and hides its own game object.
 */
using UnityEngine;

public class Wonder_PanelGameRule : MonoBehaviour {

    public void OnClickedClose()
    {
        Dismiss();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
