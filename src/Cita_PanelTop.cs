/*
 * Runs the top bar: the quit button leaves the game in a way that depends on the run mode. A
 * repeating one-second invoke counts down the action time shown in textTime. Warning sounds play
 * only when the current turn belongs to the local user.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Cita_PanelTop : MonoBehaviour
{
	[SerializeField]
	private Text textTime;
	private int actionTotalTime;

	public void OnClickedQuit()
	{
		// Online games cannot be left, so only a message is shown. Watch and Single modes leave
		// the room and load the Hall scene, and Single mode first ends the robot judge.
		if (Cita_Game.Instance().IsRunMode(RunMode.Online))
		{
			Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
			CommonFunc.ShowMessage("您正在游戏中不能退出游戏！", 0f, null);
			return;
		}
		else if (Cita_Game.Instance().IsRunMode(RunMode.Watch))
		{
			Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
			NetManager.Instance().RequestLeaveRoom();
			SceneManager.LoadScene("Hall");
		}
		else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
		{
			Cita_RobotGameJudge.Instance().GameDestroy();
			Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
			NetManager.Instance().RequestLeaveRoom();
			SceneManager.LoadScene("Hall");
		}
		// Portrait orientation is set on every path except Online, which returns early.
		SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
	}

	public void StartCountDown(int time)
	{
		if (time <= 0) return;
		StopCountDown();
		actionTotalTime = time;
		if (IsInvoking("UpdateDownTimeImage")) CancelInvoke("UpdateDownTimeImage");
		// A zero delay shows the full time at once; e.g. time 30 shows 30, 29 and so on down to 0.
		InvokeRepeating("UpdateDownTimeImage", 0, 1.0f);
	}

	public void StopCountDown()
	{
		actionTotalTime = 0;
		CancelInvoke("UpdateDownTimeImage");
		textTime.text = actionTotalTime.ToString();
	}

	private void UpdateDownTimeImage()
	{
		// Once the counter drops below zero the invoke keeps running and decrementing, but the
		// text stays at 0.
		if (actionTotalTime >= 0)
		{
			// The sound plays at exactly 10 and on every tick from 5 down to 0.
			if (actionTotalTime == 10 &&
			    Cita_Game.Instance().GetCurrentUserid() == NetManager.Instance().userData.userid)
			{
				Cita_AudioManager.Instance.PlaySpecialSound("music_countdown_time10");
			}
			else if (actionTotalTime <= 5 && 
			    Cita_Game.Instance().GetCurrentUserid() == NetManager.Instance().userData.userid)
			{
				Cita_AudioManager.Instance.PlaySpecialSound("music_countdown_time5");
			}
			textTime.text = actionTotalTime.ToString();
		}
		actionTotalTime--;
	}
}
