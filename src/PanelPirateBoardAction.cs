/*
 * Lets a pirate choose one ship to board, or decline. Show copies the ship list, resets each ship
 * view and the selection, and shows one view per ship indexed by its goods id. It also schedules
 * Cancel at the timeout, so giving no answer counts as declining. Onclick marks the chosen ship,
 * Confirm sends the boarding spot's id, and Dismiss stops the timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

using Manila;

public class PanelPirateBoardAction : MonoBehaviour {
	private int selectedIndex = -1;
	private int currentPosition;
    public Image[] stockSelected;
	public PirateBoardShip[] pirateBoardShip;

	private List<Ship> list = new List<Ship>();
	public void Show(int position, List<Ship> ships, int timeout) {
		// With no ships the panel is not shown and no timer starts.
		if (ships == null || ships.Count <= 0) {
			return;
		}

		currentPosition = position;
		selectedIndex = -1;

        list.Clear();
        list.AddRange(ships);

		foreach (PirateBoardShip pBoardShip in pirateBoardShip) {
			pBoardShip.Dismiss ();
		}

		for (int i = 0; i < stockSelected.Length; i++) {
			stockSelected [i].gameObject.SetActive (false);
		}

		foreach (Ship ship in ships) {
			pirateBoardShip [ship.GetGoods ().id].Show (ship);
		}

		gameObject.SetActive (true);
		Invoke ("Cancel", (float)timeout);
	}

	public void Onclick(int index) {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        selectedIndex = index;

		for (int i = 0; i < stockSelected.Length; i++) {
			if (i == index) {
				stockSelected [i].gameObject.SetActive (true);
			} else {
				stockSelected [i].gameObject.SetActive (false);
			}
		}

        // Only the selected ship shows as boarded; the others are reset.
        foreach (Ship ship in list) {
            if (index == ship.GetGoods().id) {
                pirateBoardShip[ship.GetGoods().id].BoardShip();
            }
            else {
                pirateBoardShip[ship.GetGoods().id].CancelBoardShip();
            }
        }
    }

    /*确认登陆*/
	public void Confirm() {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        if (selectedIndex < 0)
        {
            CommonFunc.ShowMessage("请选择登陆船只", 0, null);
            return;
        }
        
        int redCostButtonsId = -1;
        foreach (Ship ship in list) {
            if (selectedIndex == ship.GetGoods().id)
            {
                // The red cost button is chosen by the view's num. If no ship matches
                // selectedIndex, the id stays -1.
                redCostButtonsId = ship.GetGoods().GetRedCostButtons()[pirateBoardShip[ship.GetGoods().id].num].ID;
            }
        }

        NetManager.Instance ().netSendMsg.manila.Send_PirateBoardComplete (currentPosition, redCostButtonsId, true);
		Dismiss ();
    }

	public void Cancel() {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
		// Sends -1 with false to decline; the timeout also ends up here.
		NetManager.Instance ().netSendMsg.manila.Send_PirateBoardComplete (currentPosition, -1, false);

		Dismiss ();
	}

	public void Dismiss() {
		gameObject.SetActive (false);
		CancelInvoke ("Cancel");
	}
}
