/*
 * Lazily finds a panel under Canvas that offers two choices during the tutorial. Confirm closes it
 * and advances the guide step. Cancel closes it, stops all sound, sets the run mode to Online and
 * requests leaving the room, then loads the Login scene if a guide cache exists and the Hall scene
 * otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

// 退出教学引导面板
public class Cita_PanelGameGuideNotice : MonoBehaviour
{
	//单例
	private static Cita_PanelGameGuideNotice instance;

	public static Cita_PanelGameGuideNotice Instance()
	{
		if (instance == null)
		{
			instance = GameObject.Find("Canvas").transform.Find("PanelGuideNotice").GetComponent<Cita_PanelGameGuideNotice>();
		}
		return instance;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
	public void BtnConfirm()
	{
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		Dismiss();
		Cita_GameGuide.Instance().OnStepFinish();
	}
	public void BtnCancel()
	{
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		Dismiss();
		// 停止背景音乐
		Cita_AudioManager.Instance.StopAllSound();
		Cita_Game.runMode = RunMode.Online;
		
		NetManager.Instance().RequestLeaveRoom();

		// 判断是否有新手引导记录，存在则返回登录页面
		if(CommonFunc.GetGuideCache() != null)
        {
			SceneManager.LoadScene("Login");
			return;
        }
		SceneManager.LoadScene("Hall");
	}
	public void Dismiss()
	{
		gameObject.SetActive(false);
	}
}
