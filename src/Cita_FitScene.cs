/*
 * Moves parts of a UI hierarchy under a given root by fixed offsets. Each child is found by its
 * path and changed only if found, so a missing child is skipped. Most shifts add to the current
 * anchoredPosition, so calling this twice doubles them.
 */
using UnityEngine;

public class Cita_FitScene :MonoBehaviour {

	
	/// <summary>
	/// The paths are resolved under the transform passed in by Transform.Find.
	/// </summary>
	public  static void  FitiPhoneX(Transform transform) {
		Transform objQuit=transform.Find ("PanelTop/BtnQuit");
		if (objQuit != null) {
			RectTransform rectQuit = objQuit.GetComponent<RectTransform> ();
			rectQuit.anchoredPosition = new Vector2 (rectQuit.anchoredPosition.x + 30, rectQuit.anchoredPosition.y);
		}
		Transform objPanelPlayer1=transform.Find ("PanelPlayers/PanelPlayer1");
		if (objPanelPlayer1 != null) {
			RectTransform rectPanelPlayer1 = objPanelPlayer1.GetComponent<RectTransform> ();
			rectPanelPlayer1.anchoredPosition = new Vector2 (rectPanelPlayer1.anchoredPosition.x + 40, rectPanelPlayer1.anchoredPosition.y);
		}
		Transform objPanelPlayer2=transform.Find ("PanelPlayers/PanelPlayer2");
		if (objPanelPlayer2 != null) {
			RectTransform rectPanelPlayer2 = objPanelPlayer2.GetComponent<RectTransform> ();
			rectPanelPlayer2.anchoredPosition = new Vector2 (rectPanelPlayer2.anchoredPosition.x + 40, rectPanelPlayer2.anchoredPosition.y);
		}
		Transform objPanelPlayer0=transform.Find ("PanelPlayers/PanelPlayer0");
		if (objPanelPlayer0 != null) {
			RectTransform rectPanelPlayer0 = objPanelPlayer0.GetComponent<RectTransform> ();
			rectPanelPlayer0.anchoredPosition = new Vector2 (rectPanelPlayer0.anchoredPosition.x + 40, rectPanelPlayer0.anchoredPosition.y);
		}
		// PanelPlayer0 has already moved 40 to the right, so the net shift of BuildCards is 40 -
		// 70 = -30, if nothing in between is scaled.
		Transform objPlayer0BuildCards=transform.Find ("PanelPlayers/PanelPlayer0/Content/BuildCards");
		if (objPlayer0BuildCards != null) {
			RectTransform rectPlayer0BuildCards = objPlayer0BuildCards.GetComponent<RectTransform> ();
			rectPlayer0BuildCards.anchoredPosition = new Vector2 (rectPlayer0BuildCards.anchoredPosition.x - 70, rectPlayer0BuildCards.anchoredPosition.y);
		}
		Transform objPlayer0HandCards=transform.Find ("PanelPlayers/PanelPlayer0/Content/Cards");
		if (objPlayer0HandCards != null) {
			RectTransform rectPlayer0HandCards = objPlayer0HandCards.GetComponent<RectTransform> ();
			// Unlike the other steps, this sets absolute insets inside the parent's rect: 444 from
			// the left, 190 from the bottom, 480 from the right and 0 from the top. Repeated calls
			// give the same result.
			rectPlayer0HandCards.offsetMin = new Vector2 (444, 190);
			rectPlayer0HandCards.offsetMax = new Vector2 (-480, 0);
		}

		Transform objPanelVoice=transform.Find ("PanelVoice");
		if (objPanelVoice != null) {
			RectTransform rectPanelVoice = objPanelVoice.GetComponent<RectTransform> ();
			rectPanelVoice.anchoredPosition = new Vector2 (rectPanelVoice.anchoredPosition.x + 60, rectPanelVoice.anchoredPosition.y);
		}
		Transform objButtonChat=transform.Find ("ButtonChat");
		if (objButtonChat != null) {
			RectTransform rectButtonChat = objButtonChat.GetComponent<RectTransform> ();
			// This moves left by 30, opposite to most of the other shifts.
			rectButtonChat.anchoredPosition = new Vector2 (rectButtonChat.anchoredPosition.x -30, rectButtonChat.anchoredPosition.y);
		}
	}

}
