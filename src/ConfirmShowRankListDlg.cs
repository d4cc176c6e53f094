/*
 * Confirm saves the rank-list preference, switches the hall bottom bar to the rank page and asks
 * the rank dialog for the power list; both buttons then hide the ConfirmShowRankList object under
 * Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmShowRankListDlg : MonoBehaviour {
	public void OnClick_Confirm(){
		AudioManager.Instance().PlayBtnClick ();
		// The flag is saved as 1 before any lookup under Canvas, so it is stored even if a later
		// step fails.
		PlayerPrefs.SetInt ("isShowRankList",1);
		GameObject canvas = GameObject.Find ("Canvas");
		GameObject bottom = canvas.transform.Find ("HallBottom").gameObject;
		if (bottom!=null) {
			bottom.GetComponent<HallBottomDlg> ().ShowingPage = HallPageEnum.rank;
			GameObject rankDlg = canvas.transform.Find ("Rank").gameObject;
			if (rankDlg!=null) {
				rankDlg.GetComponent<RankDlg> ().SendFreshRankList (RankType.Power);
			}
		}
		Hide ();
	}

	public void OnClick_Cancel(){
		AudioManager.Instance ().PlayBtnClick();
		Hide ();
	}

	void Hide(){
		GameObject canvas = GameObject.Find ("Canvas");
		canvas.transform.Find ("ConfirmShowRankList").gameObject.SetActive (false);
	}
}
