/*
 * Tutorial prompt panel, reached through a lazily cached singleton. Confirming starts the guide at
 * its first step, while cancelling switches from tutorial to online mode, leaves the room and
 * loads another scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Spice_PanelGameGuideNotice : MonoBehaviour
{
	static private Spice_PanelGameGuideNotice instance;

	static public Spice_PanelGameGuideNotice Instance()
	{
		if (instance == null)
		{
			// Found once by path under the Canvas object and then cached; a panel of that name
			// must exist there.
			instance = GameObject.Find("Canvas").transform.Find("PanelGuideNotice").GetComponent<Spice_PanelGameGuideNotice>();
		}

		return instance;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void BtnConfirm()
	{
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");
		Dismiss();
		Spice_GameGuide.Instance().OnStepFinish(Spice_GameGuide.GuideStep.STEP_0);
	}

	public void BtnCancel()
	{
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
		Dismiss();
		Spice_AudioManager.Instance.StopAllSound();
		Spice_Game.runMode = RunMode.Online;
		NetManager.Instance().RequestLeaveRoom();
		// A non-null guide cache loads the Login scene; otherwise the Hall scene is loaded.
		if (CommonFunc.GetGuideCache() != null)
		{
			SceneManager.LoadScene("Login");
		}
		else
		{
			SceneManager.LoadScene("Hall");
		}
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}

}
