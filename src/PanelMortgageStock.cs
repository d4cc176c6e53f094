/*
 * Lets the player choose how many shares of each stock kind to mortgage and sends the choice as a
 * loan request. Show resets the counters from the player's holdings and arms the ACTION_TIMEOUT
 * close. Each OnClick adds one share of a kind to loanList, and Confirm sends loanList only when
 * it is non-empty. Cancel undoes the pending action by type, the same way the mortgage hint panel
 * does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Manila;

public class PanelMortgageStock : MonoBehaviour {

	public Text[] textStockHoldNum;
	public Text[] textStockMortgageNum;
	public Image[] imagStatus;

	/// <summary>
	/// Holds at most one entry per stock kind, and that entry's num is the total chosen for the
	/// kind.
	/// </summary>
	private List<StockData> loanList = new List<StockData>();

	private int[] holdNum = new int[4];
	private int[] mortgageNum = new int[4]; 
	private int type = -1;

	public void Show(int type) {
		PanelSkipPutPartner.eventSkipPutpartner = Dismiss;

		this.type = type;

		for (int i = 0; i < imagStatus.Length; i++) {
			imagStatus [i].gameObject.SetActive (false);
		}

		if (MNL_MainGame.GetPlayer ().GetPlayerInfo () != null) {
			PlayerInfoData playerInfo = MNL_MainGame.GetPlayer ().GetPlayerInfo ();
			if (playerInfo.stocks != null && playerInfo.stocks.Count > 0) {
				for (int i = 0; i < playerInfo.stocks.Count; i++) {
					// Only shares not already loaned can be mortgaged: num 4 with loannum 1 gives
					// 3.
					holdNum [playerInfo.stocks [i].flag] = playerInfo.stocks [i].num - playerInfo.stocks [i].loannum;
					textStockHoldNum [playerInfo.stocks [i].flag].text = holdNum [playerInfo.stocks [i].flag] + "";

					mortgageNum [playerInfo.stocks [i].flag] = 0;
					textStockMortgageNum [playerInfo.stocks [i].flag].text = mortgageNum [playerInfo.stocks [i].flag] + "";
				}
			}
		}

		// Cleared on each Show so that picks from an earlier opening are not sent again.
		loanList.Clear ();

		gameObject.SetActive (true);
		Invoke ("Dismiss", (float)MNL_MainGame.ACTION_TIMEOUT);
	}

	private void Dismiss() {
		gameObject.SetActive (false);
		CancelInvoke ("Dismiss");
	}

	public void OnClick(int index) {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		// Counts stop at holdNum, so with 3 free shares a fourth click changes nothing.
		if (index >= 0 && mortgageNum [index] < holdNum [index]) {
			imagStatus [index].gameObject.SetActive (true);
			mortgageNum [index]++;
			textStockMortgageNum [index].text = mortgageNum [index] + "";

			StockData stock = new StockData ();
			stock.flag = index;
			stock.num = mortgageNum [index];
			// Every click replaces the entry for this stock with one holding the running count. Three
			// clicks on stock 1 leave a single entry with num 3.
			loanList.RemoveAll (s => s.flag == index);
			loanList.Add (stock);
		}
	}

	public void Confirm() { 
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		if (loanList != null && loanList.Count > 0) {
			NetManager.Instance ().netSendMsg.manila.Send_LoanStart (loanList);
			Dismiss ();
		} else {
			CommonFunc.ShowMessage ("请选择需要抵押的股票。", 0, null);
		}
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
