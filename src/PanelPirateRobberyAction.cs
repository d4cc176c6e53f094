/*
 * Lets the pirate mark each ship either as staying in port or as wrecked. Show hides all ship
 * rows, then for each ship shows a row with its goods icon, stores its id and starts it at port.
 * OnClick toggles a row between port and wreck, and Confirm sends the map from id to flag. In
 * tutorial mode no timeout runs and the result goes to the local game and the guide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Manila;

public class PanelPirateRobberyAction : MonoBehaviour {
	public Image[] imageSeaport;
	public Image[] imageWreck;
	public GameObject[] gameObjectShip;
	public Image[] shipIcon;
	public Sprite[] spriteShip;

	private int[] shipid;
	/// <summary>
	/// true means the port image is showing; false means the wreck image is showing.
	/// </summary>
	private bool[] flag;
	public void Show(List<Ship> ships, int timeout) {

		foreach (GameObject gameObj in gameObjectShip) {
			gameObj.SetActive (false);
		}

		foreach (Image image in imageSeaport) {
			image.gameObject.SetActive (true);
		}

		foreach (Image image in imageWreck) {
			image.gameObject.SetActive (false);
		}

		if (ships != null && ships.Count > 0) {
			shipid = new int[ships.Count];
			flag = new bool[ships.Count];
			for (int i = 0; i < ships.Count; i++) {
				gameObjectShip [i].SetActive (true);
				shipIcon [i].sprite = spriteShip [ships [i].GetGoods ().id];

				shipid [i] = ships [i].id;
				flag [i] = true;
			}
		}

		gameObject.SetActive (true);

		if (MNL_MainGame.mode != RunMode.Tutorial) {
			Invoke ("Dismiss", (float)timeout);
		}
	}

	public void OnClick(int index) {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		// A row's state is read from which image is active, and flag is kept in step with it.
		if (imageSeaport [index].gameObject.activeInHierarchy) {
			imageSeaport [index].gameObject.SetActive (false);
			imageWreck [index].gameObject.SetActive (true);
			flag [index] = false;
		} else {
			imageSeaport [index].gameObject.SetActive (true);
			imageWreck [index].gameObject.SetActive (false);
			flag [index] = true;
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

		Dictionary<string, bool> heavyLooting = new Dictionary<string, bool> ();
		// Keys are the decimal ship ids, e.g. ship 7 gives "7". The ids must be distinct, since
		// Dictionary.Add throws on a repeated key, and Show must have run with ships so that
		// shipid is set.
		for (int i = 0; i < shipid.Length; i++) {
			heavyLooting.Add (string.Format("{0}", shipid [i]), flag [i]);					//大抽
		}

		Dismiss ();
		if (MNL_MainGame.mode == RunMode.Tutorial) {
			MNL_MainGame.Instance().OnRecvPirateRobberyComplete(0, heavyLooting);
			MNL_GameGuide.Instance ().OnStepFinish ();
		} else {
			NetManager.Instance().netSendMsg.manila.Send_PirateRobberyComplete(heavyLooting);
		}
	}

}
