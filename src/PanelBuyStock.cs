/*
 * Lets the player pick one of four stock kinds and buy it, or pass. Show fills each kind's price
 * and remaining count from the server list and arms a timeout. Onclick records the choice in
 * stock_index. Confirm checks the stock left and the player's coins, then sends the purchase,
 * opens the mortgage hint or shows the unable hint. In tutorial mode only kind 0 can be picked, no
 * timeout runs, and Confirm reports completion locally instead of sending it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Manila;

public class PanelBuyStock : MonoBehaviour {
	private int stock_index = -1;
	public PanelMortgageHintMessage panelHintMessage;
	public PanelUnableActionHintMessage panelUnableActionHintMessage;
	public Image[] stocks;
	public Text[] nums;
	public Text[] prices;
	private int[] stockPrice = new int[4];
	private int[] stockNum = new int[4];

	public void Onclick(int index) {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		if (MNL_MainGame.mode == RunMode.Tutorial && index != 0) {
			return;
		}

		stock_index = index;

		for (int i = 0; i < stocks.Length; i++) {
			if (i == index) {
				stocks [i].gameObject.SetActive (true);
			} else {
				stocks [i].gameObject.SetActive (false);
			}
		}
	}

	public void Show(List<StockData> list, int timeout) {
		stock_index = -1;
		for (int i = 0; i < stocks.Length; i++) {
			stocks [i].gameObject.SetActive (false);
		}

		if (list != null && list.Count > 0) {
			for (int i = 0; i < list.Count; i++) {
				// Prices at or below 5 are shown and checked as 5: a price of 3 becomes 5, while a
				// price of 8 stays 8.
				if(list [i].price <= 5){
					stockPrice [list [i].flag] = 5;
				} else {
					stockPrice [list [i].flag] = list [i].price;
				}

				stockNum [list [i].flag] = list [i].num;
				nums [list [i].flag].text = string.Format ("{0}", stockNum [list [i].flag]);	//剩余数量
				prices [list [i].flag].text = string.Format ("{0}金", stockPrice [list [i].flag]);	//售价
			}
		}

		gameObject.SetActive (true);

		if (MNL_MainGame.mode != RunMode.Tutorial) {
			Invoke ("Dismiss", (float)timeout);
		}
	}

	public void Dismiss() {
		gameObject.SetActive (false);

		if (MNL_MainGame.mode != RunMode.Tutorial) {
			CancelInvoke ("Dismiss");
		}
	}

	public void Confirm() { 
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		if (MNL_MainGame.mode == RunMode.Tutorial) {
			if (stock_index == 0) {
				MNL_MainGame.Instance().OnRecvBuyStockComplete (0, stock_index, false);
				MNL_GameGuide.Instance ().OnStepFinish ();

				Dismiss ();
			}
		} else {

			if(stock_index >= 0){
				if (stockNum [stock_index] <= 0) {
					CommonFunc.ShowMessage ("此股票已经买完，请重新选择股票种类", 0, null);
					return;
				}

				// This is registered before the coin check, so once a stock loan of type 2
				// finishes, StockLoanComplete re-runs Confirm with the same stock_index.
				MNL_MainGame.eventStockLoanComplete = StockLoanComplete;
				MNL_MainGame.temp_loan_type = 2;

				// Coins are checked first, then whether a stock loan could cover the price. The
				// hint panel gets type 2, which its Cancel handles by only closing.
				if (MNL_MainGame.GetPlayer ().CompareCoin (stockPrice [stock_index])) {
					NetManager.Instance ().netSendMsg.manila.Send_BuyStockComplete (stock_index, false);
					Dismiss ();
				} else if (MNL_MainGame.GetPlayer ().CompareLoanStock (stockPrice [stock_index])) {
					panelHintMessage.Show (2);
				} else {
					panelUnableActionHintMessage.Show (2);
				}
			}
		}
	}

	public void Cancel() { 
		if (MNL_MainGame.mode != RunMode.Online) {
			return;
		}

		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Back);

		NetManager.Instance().netSendMsg.manila.Send_BuyStockComplete (-1, true);
		Dismiss ();
	}

	private void StockLoanComplete(int type) {
		if (type == 2) {
			Confirm ();
		}
	}
}
