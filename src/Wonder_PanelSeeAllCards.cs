/*
 * Opens and closes the panel that shows all cards by toggling its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_PanelSeeAllCards : MonoBehaviour
{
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
