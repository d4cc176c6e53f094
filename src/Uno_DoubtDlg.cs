/*
 * Shows a challenge prompt after a player casts a king card and sends the local player's answer to
 * Uno_GameController. ShowDlg stores the next and casting player indexes; each button hides the
 * dialog and passes them on with true to challenge or false to decline.
 */
using UnityEngine;
using UnityEngine.UI;

public class Uno_DoubtDlg : MonoBehaviour
{
	[SerializeField]
	Text textContent;

	int nextPlayerIndex;

	int castPlayerIndex;

	public void OnClick_Doubt ()
	{  
		// In watch and replay modes the button does nothing and the dialog stays open.
		if(Uno_GameController.runMode == RunMode.Watch || Uno_GameController.runMode == RunMode.Replay)
		{
			return;
		}
		Uno_GameController.Instance().PlayerSoundClickDoubt(true);
		gameObject.SetActive ( false);
		Uno_GameController.Instance().DoubtProcedure(true,nextPlayerIndex,castPlayerIndex);
	}

	public void OnClick_CloseDoubt ()
	{  
		if(Uno_GameController.runMode == RunMode.Watch || Uno_GameController.runMode == RunMode.Replay)
		{
			return;
		}
		Uno_GameController.Instance().PlayerSoundClickDoubt(false);
		gameObject.SetActive ( false);
		Uno_GameController.Instance().DoubtProcedure(false,nextPlayerIndex,castPlayerIndex);
	}

	public void ShowDlg(int nextIndex, int castIndex, int color)
	{
		gameObject.SetActive ( true);

		nextPlayerIndex = nextIndex;
		castPlayerIndex = castIndex;

		// castIndex indexes the controller's player list directly, so it must be in range.
		string str = Uno_GameController.Instance().GetPlayerList()[castIndex].GetPlayerName();
		textContent.text = string.Format("{0}打出了王牌\n是否质疑他有{1}牌？",str,Uno_Data.GetColorString(color));
	}
}
