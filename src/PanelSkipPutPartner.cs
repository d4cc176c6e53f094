/*
 * Offers an online-only skip of the partner-placement turn. The static eventSkipPutpartner lets
 * other popups close along with this one.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class PanelSkipPutPartner : MonoBehaviour
{
    public delegate void EventSkipPutpartner();

    public static EventSkipPutpartner eventSkipPutpartner;

    private void Awake()
    {
        // This assignment replaces any handlers already attached, leaving this panel's Dismiss as
        // the only one at that point.
        eventSkipPutpartner = Dismiss;
    }

    public void Show(int timeout)
    {
        this.gameObject.SetActive(true);
        if (MNL_MainGame.mode != RunMode.Tutorial)
        {
            this.Invoke("Dismiss", timeout);
        }
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
        if (MNL_MainGame.mode != RunMode.Tutorial)
        {
            this.CancelInvoke("Dismiss");
        }
    }

    public void Skip()
    {
        if (MNL_MainGame.mode != RunMode.Online)
        {
            return;
        }
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        // Awake makes sure the event is not null here. The skip is sent with zeros and the true
        // flag.
        eventSkipPutpartner();
        NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(0, 0, true);
        this.Dismiss();
    }
}
