using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace CatanIsland{
	/// <summary>
	/// Resource picking dialog. chooseType 1: discard chooseMax of the local player's own
	/// resources; 2: name one resource for the monopoly card; 3: take chooseMax resources from the
	/// bank (harvest card). Resource types are 1-based in Btns order: 1 wood, 2 brick, 3 sheep,
	/// 4 rice, 5 stone. Confirm answers sureBtnClickCallback(chooseType, the chosen types, one
	/// entry per unit).
	/// </summary>
	public class ViewChooseResourcesControl : MonoBehaviour{
		public List<GameObject> Btns;
		public List<Text> chooseNumLabels;
		public Text text_info;
		public Button Btn_Sure;
		public GameControl gameControl;
		public Action<int, List<int>> sureBtnClickCallback;
		[HideInInspector]
		public int chooseType;
		[HideInInspector]
		public int chooseMax;
		List<int> choosed = new List<int>();

		public void PrepareView(){
			choosed.Clear();
			switch (chooseType) {
			case 1:
				text_info.text = "请弃掉" + chooseMax + "张资源";
				break;
			case 2:
				text_info.text = "请选择要垄断的资源";
				break;
			case 3:
				text_info.text = "请选择" + chooseMax + "张资源";
				break;
			}
			RefreshView();
		}

		/// <summary>
		/// Picks one more unit of resourceType; a discard may not take more than the player holds.
		/// Picking once the count is full does nothing.
		/// </summary>
		public void ResourceClick(int resourceType){
			if (choosed.Count >= chooseMax) {
				return;
			}
			if (chooseType == 1) {
				int have = HoldNum(resourceType);
				int picked = choosed.FindAll(r => r == resourceType).Count;
				if (picked >= have) {
					return;
				}
			}
			choosed.Add(resourceType);
			RefreshView();
		}

		/// <summary>
		/// Takes back one picked unit of resourceType.
		/// </summary>
		public void ResourceCancelClick(int resourceType){
			choosed.Remove(resourceType);
			RefreshView();
		}

		public void Btn_sure_Click(){
			if (choosed.Count != chooseMax) {
				return;
			}
			if (sureBtnClickCallback != null) {
				sureBtnClickCallback(chooseType, new List<int>(choosed));
			}
			CloseView();
		}

		public void CloseView(){
			gameObject.SetActive(false);
			choosed.Clear();
		}

		int HoldNum(int resourceType){
			CatanPlayerControl myControl = gameControl.playerControls[gameControl.meSeat];
			switch (resourceType) {
			case 1:
				return myControl.wood;
			case 2:
				return myControl.brick;
			case 3:
				return myControl.sheep;
			case 4:
				return myControl.rice;
			case 5:
				return myControl.stone;
			}
			return 0;
		}

		void RefreshView(){
			for (int i = 0; i < chooseNumLabels.Count; i++) {
				chooseNumLabels[i].text = choosed.FindAll(r => r == i + 1).Count.ToString();
			}
			Btn_Sure.interactable = choosed.Count == chooseMax;
		}
	}
}
