/*
 * ResetPanelGoods shows every goods object, and DisplayGoods then hides those whose indices are
 * listed, e.g. {1,3} hides objects 1 and 3. The chat button opens the chat dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Manila;

public class PanelGoods : MonoBehaviour {
	public GameObject[] goodsObjects;

	public void ResetPanelGoods() {
		for (int i = 0; i < goodsObjects.Length; i++) {
			goodsObjects [i].SetActive (true);
		}
	}

	public void DisplayGoods(int[] goodids) {
		for (int i = 0; i < goodids.Length; i++) {
			goodsObjects [goodids[i]].SetActive (false);
		}
	}

    /*聊天*/
    public void OnClick_Chat()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
    }
}
