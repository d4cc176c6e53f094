/*
 * Unity panel for conceding: confirming sends the admit-defeat message through the shared message
 * sender, while cancelling only hides the panel.
 */
using UnityEngine;

using UnityEngine.UI;


public class Spice_PanelAdmitDefeat : MonoBehaviour
{
    public void OnClickConfirm()
    {
        // Confirming does not hide the panel here; only Dismiss deactivates it.
        Spice_Game_SendMessage.Instance().SendPlayerAdmitDefeat();

    }

    public void OnClickCancel()
    {
        Dismiss();

    }

    public void Show()
    {
        this.gameObject.SetActive(true);

    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
}
