/*
 * Shows a message on the top UI layer and hides it after a delay; the instance is built on first
 * use from the ShowIdentityPanel UI and cleared when destroyed, so the next use builds a new one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The identity reveal ("本局你的身份是...") shown on the top layer for a while.
/// </summary>
public class MrJack_ShowIdentityPanelController : MonoBehaviour
{
    private static MrJack_ShowIdentityPanelController _instance = null;

    public static MrJack_ShowIdentityPanelController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_Top, "ShowIdentityPanel", 100).GetComponent<MrJack_ShowIdentityPanelController>();
            }
            return _instance;
        }
    }

    void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }

    public void ShowMsg(string msg, float timeDelay)
    {
        // Cancelling the pending hide first makes a second call restart the delay rather than be
        // cut short by the earlier timer.
        CancelInvoke("Hide");
        MrJack_PanelMainUIController.Instance.PanelTop.SetActive(true);
        gameObject.SetActive(true);
        transform.Find("Text").GetComponent<Text>().text = msg;
        Invoke("Hide", timeDelay);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
