/*
 * Plays sound effects by type and loops background music, each only when the user's matching
 * switch on NetManager's userData is on. Each Awake takes over the static instance, and the getter
 * creates a bare object holding the component when none exists.
 */
using UnityEngine;

public enum MrJack_SoundType
{
    btn_click,      //按钮点击
    chess_move,     //棋子移动
    choose_card,    //选牌
    game_start,
    game_win,
    game_lose,
}

/// <summary>
/// Plays the game's effects and background music, if the player has them switched on. Made on
/// first use when the scene holds none.
/// </summary>
public class MrJack_SoundManager : MonoBehaviour
{
    private static MrJack_SoundManager _instance;
    public static MrJack_SoundManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("MrJack_SoundManager").AddComponent<MrJack_SoundManager>();
            }
            return _instance;
        }
    }

    public AudioSource efxSource;
    public AudioSource musicSource;
    public AudioClip btn_click;
    public AudioClip chess_move;
    public AudioClip choose_card;
    public AudioClip game_start;
    public AudioClip game_win;
    public AudioClip game_lose;
    public AudioClip bg_music;

    void Awake()
    {
        _instance = this;
        // A component added at runtime has no AudioSources set in the Inspector, so both are
        // created here; its clip fields stay null then, and PlayExfSound plays nothing.
        if (efxSource == null) efxSource = gameObject.AddComponent<AudioSource>();
        if (musicSource == null) musicSource = gameObject.AddComponent<AudioSource>();
    }

    void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }

    public void PlayExfSound(MrJack_SoundType soundType)
    {
        AudioClip clip = null;
        switch (soundType)
        {
            case MrJack_SoundType.btn_click: clip = btn_click; break;
            case MrJack_SoundType.chess_move: clip = chess_move; break;
            case MrJack_SoundType.choose_card: clip = choose_card; break;
            case MrJack_SoundType.game_start: clip = game_start; break;
            case MrJack_SoundType.game_win: clip = game_win; break;
            case MrJack_SoundType.game_lose: clip = game_lose; break;
        }
        // A type whose clip is not assigned leaves clip null and is skipped here.
        if (NetManager.Instance().userData.audioSwitcher && clip != null)
        {
            efxSource.PlayOneShot(clip, 1f);
        }
    }

    public void PlayBackgroundMusic()
    {
        // Returning while music plays keeps repeated calls from restarting the track; turning the
        // switch off does not stop music already playing, only StopBackgroundMusic does.
        if (!NetManager.Instance().userData.musicSwitcher || musicSource.isPlaying) return;
        musicSource.clip = bg_music;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void StopBackgroundMusic()
    {
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
    }
}
