/*
 * Shows or hides the income panel. Each button is guarded by the run mode. In tutorial mode only
 * the coin button does anything, and it just advances the guide. In online or single mode a button
 * plays a sound, sends its request and hides the panel.
 */
using UnityEngine;

/// <summary>
/// 拿金币或者摸牌: the player's income choice for the turn.
/// </summary>
public class Cita_PanelSelectCoinOrCardAction : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}

	/**
	 * 拿两个金币
	 */
	public void OnClickedPickCoin()
	{
		// In tutorial mode the guide plays the coin gain itself.
		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
		{
			Cita_GameGuide.Instance().OnStepFinish();
			return;
		}

		// In any other run mode the click does nothing and the panel stays open.
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
		Cita_Game_SendMessage.Instance().SendPlayerActionPickCoin();
		// Hiding right after sending removes the buttons until Show is called again.
		Dismiss();
	}

	/**
	 * 摸牌，服务器返回可选的牌
	 */
	public void OnClickedPickCard()
	{
		if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
		Cita_Game_SendMessage.Instance().SendPlayerActionPickCardAskfor();
		Dismiss();
	}

	public void OnClickedCancel()
	{
		// Cancel is ignored in tutorial mode, so the panel stays up until the guide moves on.
		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		Dismiss();
	}
}
