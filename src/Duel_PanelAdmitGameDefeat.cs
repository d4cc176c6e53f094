/*
 * Confirmation panel for conceding the duel: Show opens it and reports a panel open, Confirm sends
 * the concede message and closes through Cancel, which reports the panel closed; Dismiss only
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;


public class Duel_PanelAdmitGameDefeat : MonoBehaviour {

    public void Show() {
        gameObject.SetActive(true);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    public void Dismiss() {
        gameObject.SetActive(false);
    }

    public void Cancel() {
        gameObject.SetActive(false);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void Confirm() {
        NetManager.Instance().netSendMsg.duel.Send_AdmitGameDefeat();
        Cancel();

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

}
