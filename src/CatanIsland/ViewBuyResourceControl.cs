/*
 * Runs the bank trade dialog. The player picks a resource to buy with ResourceClick and a resource
 * to pay with ResourceCopyClick, and the pay count comes from GameControl.JudgeBuyResourcePayNum.
 * The paying button's shown count drops by that amount as a preview, and confirm is enabled once
 * both sides are chosen. Btn_sure_Click passes the choice to sureBtnClickCallback, then closes and
 * resets the view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

namespace CatanIsland{
	public class ViewBuyResourceControl :MonoBehaviour{
		public List<GameObject> Btns;
		public Image img_bank;
		public Text text_percent;
		public Image img_own;
		public List<GameObject> Btn_Copys;
		public Button Btn_Sure;
		public List<GameObject> chooseIcons;
		public GameControl gameControl;
        /// <summary>
        /// Receives the bought resource type and a list holding the paid type once per unit paid.
        /// </summary>
        public Action<int, List<int>> sureBtnClickCallback;
		/// <summary>
		/// Resource types are 1-based, with 0 meaning nothing is chosen yet.
		/// </summary>
		int buyResourceType;
		int payResourceType;
		int payNum;

		/// <summary>
		/// Port icons: chooseIcons[i] is shown only when reachPorts contains i+1, and the last icon
		/// is never touched. Copy buttons 0 to 4 show wood, brick, sheep, rice and stone, which are
		/// resource types 1 to 5.
		/// </summary>
		public void PrepareView(){
			CatanPlayerControl myControl = gameControl.playerControls [gameControl.meSeat];
			for(int i = 0; i < chooseIcons.Count; i++){
				if(i != chooseIcons.Count - 1){
					chooseIcons [i].SetActive (myControl.reachPorts.Contains(i + 1));
				}

			}
			for(int i = 0; i < Btn_Copys.Count; i++){
				switch (i) {
				case 0:
					ChangeBtnNum (Btn_Copys [i], myControl.wood);
					break;
				case 1:
					ChangeBtnNum (Btn_Copys [i], myControl.brick);
					break;
				case 2:
					ChangeBtnNum (Btn_Copys [i], myControl.sheep);
					break;
				case 3:
					ChangeBtnNum (Btn_Copys [i], myControl.rice);
					break;
				case 4:
					ChangeBtnNum (Btn_Copys [i], myControl.stone);
					break;
				}
			}
		}
		/// <summary>
		/// Child 1's text holds the plain count that other methods parse back, while child 0's
		/// digit images are rebuilt. For example, 12 gives a tens image 1 and a ones image 2, and 7
		/// gives only one image.
		/// </summary>
		void ChangeBtnNum(GameObject btn, int num){
			btn.transform.GetChild (1).GetComponent<Text> ().text = num + "";
			Transform t = btn.transform.GetChild (0);
			int childCount = t.childCount;
			for (int i = 0; i < childCount; i++) {
				Destroy(t.GetChild(i).gameObject);
			}
			int shiWei = 0;
			int geWei = 0;
			shiWei = num / 10;
			geWei = num % 10;
			if (shiWei > 0) {
				GameObject n1 = GameObject.Instantiate (gameControl.Prefab_countNum);
				n1.GetComponent<Image>().sprite = gameControl.countNums[shiWei];
				n1.transform.SetParent (t);
			}
			GameObject n2 = GameObject.Instantiate (gameControl.Prefab_countNum);
			n2.GetComponent<Image>().sprite =  gameControl.countNums[geWei];
			n2.transform.SetParent (t);
		}
		public void ResourceClick(int resourceType){
			buyResourceType = resourceType;
			img_bank.sprite = Btns [resourceType - 1].GetComponent<Image> ().sprite;
			img_bank.gameObject.SetActive (true);
			if (payResourceType != 0) {
				Btn_Sure.interactable = true;
			}
		}

		/// <summary>
		/// A result of -1 rejects the choice and leaves everything unchanged. Otherwise the
		/// previous deduction is undone first. Example: wood showing 5 at a rate of 4 gives "4:1",
		/// the wood button shows 1 and img_own shows 4.
		/// </summary>
		public void ResourceCopyClick(int resourceType){
			int num = gameControl.JudgeBuyResourcePayNum (gameControl.meSeat, resourceType);
			if (num != -1) {
				CancelChoose ();
				payResourceType = resourceType;
				payNum = num;
				text_percent.text = payNum.ToString () + ":1";
				GameObject btnCopy = Btn_Copys [payResourceType - 1];
				Text t = btnCopy.transform.GetChild (1).GetComponent<Text> ();
				int oldnum = int.Parse (t.text);
				ChangeBtnNum (btnCopy, oldnum - payNum);
				img_own.sprite = Btn_Copys [resourceType - 1].GetComponent<Image> ().sprite;
				ChangeBtnNum (img_own.gameObject, payNum);
				img_own.gameObject.SetActive (true);
				if (buyResourceType != 0) {
					Btn_Sure.interactable = true;
				}

			}
		}
		/// <summary>
		/// The view closes even without a callback. Example: payNum 3 with type 2 sends [2,2,2].
		/// </summary>
		public void Btn_sure_Click(){
			if(sureBtnClickCallback != null){
                List<int> l = new List<int>();
                for (int i = 0; i < payNum; i++) {
                    l.Add (payResourceType);
                }
				sureBtnClickCallback(
					buyResourceType,
					l
				);
			}
			CloseView ();
		}
		public void CloseView(){
			gameObject.SetActive (false);
			ResetView ();
		}
		/// <summary>
		/// Adds payNum back to the shown count but leaves payResourceType and payNum for the caller
		/// to overwrite.
		/// </summary>
		void CancelChoose(){
			if (payResourceType != 0) {
				GameObject btnCopy = Btn_Copys [payResourceType - 1];
				Text t = btnCopy.transform.GetChild (1).GetComponent<Text> ();
				int oldnum = int.Parse (t.text);
				ChangeBtnNum (btnCopy, oldnum + payNum);
			}
				
		}
		/// <summary>
		/// Button counts are not restored here; only PrepareView rewrites them.
		/// </summary>
		void ResetView(){
			img_bank.gameObject.SetActive (false);
			img_own.gameObject.SetActive (false);
			buyResourceType = 0;
			payResourceType = 0;
			payNum = 0;
			Btn_Sure.interactable = false;
		}
			
	
	}
}
