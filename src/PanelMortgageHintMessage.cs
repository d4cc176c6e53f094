/*
 * Asks whether to mortgage stocks, and closes itself after ACTION_TIMEOUT or when the skip-partner
 * event fires. Confirm hands the stored type to the mortgage panel. Cancel re-enables partner
 * placement for type 3, gives up the loan for type 1, and only closes for other types such as 2.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Manila;

public class PanelMortgageHintMessage : MonoBehaviour {
	public PanelMortgageStock panelMortgageStock;

	private int type = -1;

	public void Show(int type) {
		PanelSkipPutPartner.eventSkipPutpartner = Dismiss;

		this.type = type;

		gameObject.SetActive (true);
		Invoke ("Dismiss", (float)MNL_MainGame.ACTION_TIMEOUT);
	}

	private void Dismiss() {
		gameObject.SetActive (false);
		CancelInvoke ("Dismiss");
	}

	public void Confirm() { 
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		panelMortgageStock.Show (type);
		Dismiss ();
	}

	public void Cancel() { 
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		if (type == 3) {
			MNL_MainGame.GetPlayer().EnableLayPartner (true);
		} else if (type == 1) {
			MNL_MainGame.GetPlayer ().GiveupStockLoan (type);
		}

		Dismiss ();
	}
}
