/*
 * Plays one clip at a time, and mutes the audio source whenever the user's music switch is off or
 * rtmpSpeaking is set. muteState holds the mute last applied, so player.mute is written only when
 * that condition flips.
 */
using UnityEngine;

public class AlvaraSoundPlayer : MonoBehaviour
{
	public AudioClip[] sounds;

	public AudioSource player;

	private bool muteState;

	public void PlaySound(AudioClip theClip)
	{
		if (player.isPlaying)
		{
			player.Stop();
		}
		player.clip = theClip;
		player.Play();
	}

	private void Awake()
	{
		// Checked once at Awake and again every frame in Update.
		if (muteState != (!NetManager.Instance().userData.musicSwitcher || NetManager.Instance().userData.rtmpSpeaking))
		{
			muteState = !muteState;
			player.mute = muteState;
		}
	}

	private void Update()
	{
		if (muteState != (!NetManager.Instance().userData.musicSwitcher || NetManager.Instance().userData.rtmpSpeaking))
		{
			muteState = !muteState;
			player.mute = muteState;
		}
	}
}
