/*
 * Shows the end-of-game ranking and the local player's rewards, then sends the player out of the
 * game scene. Show fills one rank row per result entry. For the entry whose userid matches the
 * logged-in user, it writes gold, experience and standings, and in online mode it stores standings
 * in addStanding for the two diamond buttons. Dismiss and BtnGameContinue both lead to
 * Back_RoomReady, which does nothing in replay mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Manila;

public class PanelGameOver : MonoBehaviour {
    
    public PanelPlayerRankInfo[] playerRankInfo;

    public GameObject btn_zlbh;
    public GameObject btn_zsjl;
    /// <summary>
    /// Holds the local player's standings change, set only in online mode; the diamond button
    /// handlers pass it on.
    /// </summary>
    int addStanding;

    GlobalListener globalListener;

	public void Show(List<MNL_GameOverData> list){
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Game_Win);

        for (int i = 0; i < playerRankInfo.Length; i++) {
			playerRankInfo [i].gameObject.SetActive (false);
		}
			
		if(list != null && list.Count>0){
			for (int i = 0; i < list.Count; i++) {
				// Rows are matched by list order, so the list must not be longer than
				// playerRankInfo.
				playerRankInfo [i].InitData (list [i], i);

                if (list[i].userid == NetManager.Instance().userData.userid) {
                    if (MNL_MainGame.mode == RunMode.Online) {
                        addStanding = list[i].standings;
                        // A loss enables the protection button and a gain enables the reward
                        // button; zero enables neither.
                        if (list[i].standings < 0)
                        {
                            btn_zlbh.SetActive(true);
                        }
                        else if (list[i].standings > 0)
                        {
                            btn_zsjl.SetActive(true);
                        }
                    }

                    Text textgold = transform.Find ("Content/BottomText/Gold/TextGold").GetComponent<Text> ();
					textgold.text = string.Format("+{0}",list [i].gold);

					Text textEXP = transform.Find ("Content/BottomText/Exp/TextEXP").GetComponent<Text> ();
					textEXP.text = string.Format("+{0}",list [i].exp);

					Text TextPower = transform.Find ("Content/BottomText/Power/TextPower").GetComponent<Text> ();
                    // Negative values already carry a minus sign, so only zero and gains get a
                    // plus: -3 shows "-3", 0 shows "+0" and 7 shows "+7".
                    if (list[i].standings < 0)
                    {
                        TextPower.text = string.Format("{0}", list[i].standings);
                    }
                    else
                    {
                        TextPower.text = string.Format("+{0}", list[i].standings);
                    }
                }
			}
		}

		gameObject.SetActive (true);

        Button BunttonShared = transform.Find ("Content/BunttonShared").GetComponent<Button> ();
		BunttonShared.onClick.AddListener (BtnGameShared);

        // BtnGameShared uses this reference, so it depends on Show having run first.
        globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
    }

    public void Dismiss() {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
		Back_RoomReady ();
	}

	public void BtnGameContinue() {	
		if (MNL_MainGame.mode == RunMode.Replay) {
			return;
		}

		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
		Back_RoomReady ();
	}

	private void UpdateUserDataGotoRoom() {
		DestroyImmediate (AudioManager_Manila.instance.gameObject);
		CommonFunc.FinishGame ();
	}

	public void BtnGameShared() {
		if (MNL_MainGame.mode == RunMode.Replay) {
			return;
		}

		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        //分享
        globalListener.ShareSDK_ShareScore();
    }
		
	private void Back_RoomReady() {
		if (MNL_MainGame.mode == RunMode.Replay) {
			return;
		}

		// A seated player (non-negative seat number) leaves through UpdateUserDataGotoRoom, which
		// destroys the audio manager object before finishing the game. Other players load the
		// Login scene when a guide cache exists, and the Hall scene otherwise.
		if (MNL_MainGame.GetUserselfSeatnum () >= 0) {
			UpdateUserDataGotoRoom ();
		} else {
			if (CommonFunc.GetGuideCache () != null) {
				SceneManager.LoadScene ("Login");
			} else {
				SceneManager.LoadScene ("Hall");
			}
		}
	}

    /*珍稀钻石-战绩荣誉*/
    public void Btn_ZSJL_Click()
    {
        CommonFunc.OnClickDiamond(addStanding, () =>
        {
            btn_zsjl.GetComponent<Button>().interactable = false;
        });
    }

    /*珍稀钻石-战绩保护*/
    public void Btn_ZLBH_Click()
    {
        CommonFunc.OnClickProtected(addStanding, () =>
        {
            btn_zlbh.GetComponent<Button>().interactable = false;
        });
    }
}
