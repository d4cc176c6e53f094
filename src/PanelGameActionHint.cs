/*
 * Shows a short timed hint in one of two child areas: a plain or player-prefixed message, or the
 * harbour-master bidding status. Each Show method first hides both areas, fills the text and
 * schedules Dismiss after timeout seconds. Dismiss hides both areas and cancels that schedule but
 * leaves the panel itself active.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Manila;
using DG.Tweening;

public class PanelGameActionHint : MonoBehaviour {
	public GameObject gameObjectHint;
	public GameObject gameObjectBidDirectorHint;

	//通用提示
	public void Show(string str, int timeout) {
		ResetAllDismiss ();

		Text TextHint = gameObjectHint.transform.Find ("TextHint").GetComponent<Text> ();
		gameObject.SetActive (true);
		gameObjectHint.SetActive (true);
		TextHint.gameObject.SetActive (true);

		if (str != null) {
			TextHint.text = str;
		}

		Invoke ("Dismiss", (float)timeout);
	}

	//船只信息
	public void ShowAction(string player_name, string actionStr, int timeout){
		ResetAllDismiss ();

		Text TextHint = gameObjectHint.transform.Find ("TextHint").GetComponent<Text> ();
		gameObject.SetActive (true);
		gameObjectHint.SetActive (true);
		TextHint.gameObject.SetActive (true);

		if (actionStr != null && player_name != null) {
			// Rich text colours the player name, and the action text follows it after a space.
			TextHint.text = string.Format ("<color=#09FFFFFF>{0}</color> " + actionStr, player_name);
		}

		Invoke ("Dismiss", (float)timeout);
	}

	//竞选港务长
	public void ShowBidDirector(string player1_name, int player1_price, string player2_name, int timeout){
		ResetAllDismiss ();

		Text TextBidDirectorHint = gameObjectBidDirectorHint.transform.Find ("TextBidDirectorHint").GetComponent<Text> ();
		gameObject.SetActive (true);
		gameObjectBidDirectorHint.SetActive (true);
		TextBidDirectorHint.gameObject.SetActive (true);
		string actionStr = "";

		// With a price above zero the text has three lines: the title, the first bidder and
		// amount, then who is bidding now. With zero or less the first-bidder line is left out.
		if(player1_price > 0){
			actionStr = string.Format ("竞选港务局长\r\n<color=#09FFFFFF>{0}</color> 竞价<color=#FBFF00FF>{1}</color>金币\r\n<color=#09FFFFFF>{2}</color> 正在出价……", player1_name, player1_price,  player2_name);
		} else {
			actionStr = string.Format ("竞选港务局长\r\n<color=#09FFFFFF>{0}</color> 正在出价……",  player2_name);
		}

		if (actionStr != null) {
			TextBidDirectorHint.text = actionStr;
		}

		Invoke ("Dismiss", (float)timeout);
	}


	public void ResetAllDismiss() {
		gameObjectHint.SetActive (false);
		gameObjectBidDirectorHint.SetActive (false);
	}

	public void Dismiss() {
		gameObjectHint.SetActive (false);
		gameObjectBidDirectorHint.SetActive (false);

		CancelInvoke ("Dismiss");
	}
}
