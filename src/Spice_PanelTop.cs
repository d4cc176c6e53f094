/*
 * Top bar that shows either a quit button or a concede button depending on the run mode, and
 * handles both clicks. Quit leaves the room and loads the Login or Hall scene; concede sends a
 * defeat message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//顶部面板
public class Spice_PanelTop : MonoBehaviour {

	public GameObject objectQuit;
	public GameObject objectAdmitDefeat;

	//初始化
	public void Init(){

		//联机模式，并且两个人在房间内显示认输按钮
		if (Spice_Game.Instance ().IsRunMode (RunMode.Online) && NetManager.Instance ().userData.roomMemberDataList.Count == 2) {

			// Concede appears only online with exactly two room members. Watch, tutorial and
			// replay show Quit, and any other mode leaves both buttons as they are.
			ShowBtnAdmitDefeat ();

		} else if (Spice_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Tutorial, RunMode.Replay)) {

            ShowBtnQuit ();

		}
	}

    //返回大厅
	public void OnClickedQuit(){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_goback");

        if (Spice_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Tutorial, RunMode.Replay))
        {
			
            // The leave request is sent before the scene loads. A non-null guide cache selects
            // Login; otherwise Hall loads.
            NetManager.Instance().RequestLeaveRoom();

            //如果是新手教程模式，返回login场景，否则返回大厅
            if (CommonFunc.GetGuideCache() != null)
            {
                SceneManager.LoadScene("Login");
            }
            else
            {
                SceneManager.LoadScene("Hall");
            }
        }

	}

	//认输
	public void OnClickedAdmitDefeat(){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_goback");

        // The defeat message is sent in Good mode, or online with exactly two players. In any
        // other case the click only plays its sound.
        if (Spice_Game.Instance().IsRunMode(RunMode.Good) || 
			(Spice_Game.Instance().IsRunMode(RunMode.Online) && Spice_Game.Instance().GetPlayerDataList().Count == 2)) {

			//发送认输
			Spice_Game_SendMessage.Instance ().SendPlayerAdmitDefeat ();

		}
	}

	//显示退出按钮
	public void ShowBtnQuit(){

		objectQuit.SetActive (true);
		objectAdmitDefeat.SetActive (false);

	}

	//显示认输按钮
	public void ShowBtnAdmitDefeat(){

		objectQuit.SetActive (false);
		objectAdmitDefeat.SetActive (true);
	}
}
