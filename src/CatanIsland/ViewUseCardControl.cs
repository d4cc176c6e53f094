/*
 * Each opening clears the old card buttons and builds one per card the local player holds, with
 * the card's image from CardImgs[cardType - 1] and its index as the button's name. Only usable
 * cards of type 1 to 4 get an interactable button. Clicks are ignored until PrepareView sets isOn,
 * and confirm closes the dialog before calling sureBtnClickCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace CatanIsland{
	/// <summary>
	/// Card dialog: lists the local player's cards; a usable action card (types 1 to 4, canUse)
	/// can be picked and confirmed, which answers sureBtnClickCallback(index in the player's
	/// cards). isOn is true while a card may be picked.
	/// </summary>
	public class ViewUseCardControl : MonoBehaviour{
		public Transform cardsLayer;
		public Button Btn_Sure;
		public GameControl gameControl;
		public Action<int> sureBtnClickCallback;
		[HideInInspector]
		public bool isOn;
		int choosedIndex = -1;

		public void PrepareView(){
			choosedIndex = -1;
			isOn = true;
			for (int i = cardsLayer.childCount - 1; i >= 0; i--) {
				Destroy(cardsLayer.GetChild(i).gameObject);
			}
			CatanPlayerControl myControl = gameControl.playerControls[gameControl.meSeat];
			for (int i = 0; i < myControl.cards.Count; i++) {
				var card = myControl.cards[i];
				GameObject go = Instantiate(gameControl.Prefab_UseCard);
				go.name = i.ToString();
				go.GetComponent<Image>().sprite = gameControl.CardImgs[card.cardType - 1];
				go.transform.SetParent(cardsLayer, false);
				// Copies i because a for loop shares one variable across iterations; capturing i
				// itself would give every listener the final count.
				int index = i;
				Button btn = go.GetComponent<Button>();
				btn.interactable = card.canUse && card.cardType <= 4;
				btn.onClick.AddListener(() => CardClick(index));
			}
			Btn_Sure.interactable = false;
		}

		public void CardClick(int cardIndex){
			if (!isOn) {
				return;
			}
			CatanPlayerControl myControl = gameControl.playerControls[gameControl.meSeat];
			var card = myControl.cards[cardIndex];
			if (!card.canUse || card.cardType > 4) {
				return;
			}
			choosedIndex = cardIndex;
			Btn_Sure.interactable = true;
		}

		public void Btn_sure_Click(){
			if (!isOn || choosedIndex == -1) {
				return;
			}
			// The index is saved because CloseView resets choosedIndex to -1; closing first also
			// clears isOn before the callback runs.
			int index = choosedIndex;
			CloseView();
			if (sureBtnClickCallback != null) {
				sureBtnClickCallback(index);
			}
		}

		public void CloseView(){
			gameObject.SetActive(false);
			isOn = false;
			choosedIndex = -1;
		}
	}
}
