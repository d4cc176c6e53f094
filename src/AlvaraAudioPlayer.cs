/*
 * Plays one clip at a time on a shared AudioSource, which stays muted whenever the user's
 * audioSwitcher is off or rtmpSpeaking is set.
 */
using UnityEngine;

public class AlvaraAudioPlayer : MonoBehaviour
{
    public AudioClip[] sounds;
    public AudioSource player;
    private bool muteState = false;

    // method to play sound
    public void playSound(AudioClip theClip)
    {
        // Stops any current clip first, so the new clip replaces it.
        if (player.isPlaying)
        {
            player.Stop();
        }

        player.clip = theClip;
        player.Play();
    }

    void Awake() {
        bool shouldMute = !NetManager.Instance().userData.audioSwitcher
            || NetManager.Instance().userData.rtmpSpeaking;
        // The flag flips only when it differs from the wanted state, so player.mute is written
        // only on a change. For example, audioSwitcher on and rtmpSpeaking false gives false, so
        // the player stays unmuted.
        if (muteState != shouldMute) {
            muteState = !muteState;
            player.mute = muteState;
        }
    }

    void Update() {
        bool shouldMute = !NetManager.Instance().userData.audioSwitcher
            || NetManager.Instance().userData.rtmpSpeaking;
        if (muteState != shouldMute) {
            muteState = !muteState;
            player.mute = muteState;
        }
    }
}
