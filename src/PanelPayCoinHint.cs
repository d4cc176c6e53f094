/*
 * Confirms paying coins to take a job position. Show names the position, shows the cost text and
 * disables partner placement. Confirm reports true through evetConfirmCancel, Cancel re-enables
 * placement and reports false, and both close the panel. In tutorial mode Confirm instead applies
 * a fixed put-partner result locally and advances the guide.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Manila;

public class PanelPayCoinHint : MonoBehaviour {
	public delegate void EventConfirmCancel(bool flag);
	/// <summary>
	/// This must be set before Confirm or Cancel runs outside tutorial mode, because both call it
	/// without a null check.
	/// </summary>
	public EventConfirmCancel evetConfirmCancel;

	public Text textCostNum;
	public Text textPositionName;
	private string positionname = "";

	public void Confirm() { 
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		Dismiss ();

		if (MNL_MainGame.mode == RunMode.Tutorial) {
			MNL_MainGame.Instance().OnRecvPutPartnerComplete(0, false, 2, 5);
			MNL_GameGuide.Instance ().OnStepFinish ();

			Dismiss();
		} else {
			evetConfirmCancel (true);
		}
	}

	public void Cancel() { 
		// Outside online mode Cancel does nothing and the panel stays open.
		if (MNL_MainGame.mode != RunMode.Online) {
			return;
		}

		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		MNL_MainGame.GetPlayer().EnableLayPartner (true);
		evetConfirmCancel (false);
		Dismiss ();
	}

	private void Dismiss() {
		gameObject.SetActive (false);
	}

	public void Show(int position, string content) {
		PanelSkipPutPartner.eventSkipPutpartner = Dismiss;

		// An id not listed here keeps positionname from the previous Show.
		switch (position) {
		case MNL_Job.ID_NAVIGATOR_SMALL:
			positionname = "小领航员";
			break;

		case MNL_Job.ID_NAVIGATOR_BIG:
			positionname = "大领航员";
			break;

		case MNL_Job.ID_PIRATE_CAPTAIN:
			positionname = "海盗船长";
			break;

		case MNL_Job.ID_PIRATE:
			positionname = "海盗";
			break;

		case MNL_Job.ID_SHIP_LOADING_A:
			positionname = "码头A";
			break;

		case MNL_Job.ID_SHIP_LOADING_B:
			positionname = "码头B";
			break;

		case MNL_Job.ID_SHIP_LOADING_C:
			positionname = "码头C";
			break;

		case MNL_Job.ID_SHIP_REPAIR_A:
			positionname = "修理厂A";
			break;

		case MNL_Job.ID_SHIP_REPAIR_B:
			positionname = "修理厂B";
			break;

		case MNL_Job.ID_SHIP_REPAIR_C:
			positionname = "修理厂C";
			break;

		case MNL_Job.ID_INSURANCE:
			positionname = "保险公司";
			break;
		}

		if (positionname != null && positionname.Length > 0) {
			textPositionName.text = positionname;
		}

		if (content != null && positionname.Length > 0) {
			textCostNum.text = content;
		}

		gameObject.SetActive (true);

		MNL_MainGame.GetPlayer ().EnableLayPartner (false);
	}
}
