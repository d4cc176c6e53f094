/*
 * A popup whose Confirm calls GiveupStockLoan with the type given to Show and whose Cancel just
 * closes it. Confirm, Cancel and the action timeout all hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class PanelUnableActionHintMessage : MonoBehaviour
{

    /// <summary>
    /// Stays -1 until Show sets it.
    /// </summary>
    private int type = -1;

    public void Show(int type)
    {
        this.type = type;
        this.gameObject.SetActive(true);
        this.Invoke("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
    }

    private void Dismiss()
    {
        this.gameObject.SetActive(false);
        this.CancelInvoke("Dismiss");
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        MNL_MainGame.GetPlayer().GiveupStockLoan(type);
        this.Dismiss();
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        // Only the unablePutpartner type re-enables partner placement on cancel.
        if (this.type == (int)GameResultType.unablePutpartner)
        {
            MNL_MainGame.GetPlayer().EnableLayPartner(true);
        }
        this.Dismiss();
    }
}
