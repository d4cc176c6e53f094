/*
 * Plays sound effects and background music through two serialized AudioSources, one for effects
 * and one for music, and exposes itself through a static instance that Awake sets and OnDestroy
 * clears. Effect and music playback first check the audio and music switches in NetManager's user
 * data, while the pause, resume and stop calls do not.
 */
using UnityEngine;
using static CCS_Util;

public class CCS_AudioManager : MonoBehaviour
{
    [SerializeField] AudioSource efxSource;
    [SerializeField] AudioSource musicSource;
    /// <summary>
    /// Instance() returns null before Awake runs or after this object is destroyed.
    /// </summary>
    private static CCS_AudioManager instance;

    public AudioClip btn_click;//按钮点击
    public AudioClip put_tile;//播放下牌音效
    public AudioClip put_flag;//播放插旗
    public AudioClip game_lose;//播放失败
    public AudioClip game_win;//播放胜利
    public AudioClip game_start;//播放开始
    public AudioClip your_round;//播放你的回合
    public AudioClip conut_down;//播放倒计时
    public AudioClip settle_account;//播放结算
    public AudioClip bg_music_game;
    /// <summary>
    /// RandomizeSfx picks a pitch between these two bounds, and the float overload of Random.Range
    /// can return either bound.
    /// </summary>
    public float lowPitchRange = 0.95f;
    public float highPitchRange = 1.05f;



    public static CCS_AudioManager Instance()
    {
       
        return instance;
    }

    //属性初始化
    void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// 播放一段音频 
    /// </summary>
    /// <param name="clip"></param>
    public void PlaySingle(AudioClip clip)
    {
        // Play replaces whatever efxSource is currently playing.
        efxSource.clip = clip;
        efxSource.Play();
    }

    /// <summary>
    /// 播放自定义音频片段 音频类型对应枚举在AudioType中
    /// </summary>
    /// <param name="soundType"></param>
    public void PlayExfSound(AudioType soundType)
    {
        // An AudioType with no case leaves efxSource.clip as it was, so the check below tests the
        // clip set by an earlier call.
        switch (soundType)
        {
            case AudioType.btn_click://按钮点击
                efxSource.clip = btn_click;                
                break;
            case AudioType.put_tile://放置方块音效
                efxSource.clip = put_tile;
                break;
            case AudioType.put_flag://放置旗帜音效
                efxSource.clip = put_flag;
                break;
            case AudioType.game_lose:
                efxSource.clip = game_lose;
                break;
            case AudioType.game_win:
                efxSource.clip = game_win;
                break;
            case AudioType.game_start:
                efxSource.clip = game_start;
                break;
            case AudioType.your_round:
                efxSource.clip = your_round;
                break;
            case AudioType.count_down:
                efxSource.clip = conut_down;
                break;
            case AudioType.settle_account:
                efxSource.clip = settle_account;
                break;
        }
       
        // PlayOneShot layers the clip over sounds already playing on efxSource instead of cutting
        // them off.
        if (NetManager.Instance().userData.audioSwitcher && efxSource.clip!=null)
        {
            efxSource.PlayOneShot(efxSource.clip, 1f);
        }
    }

    /// <summary>
    /// Remembers the requested music so that asking again for the same type does nothing.
    /// </summary>
    private BgAudioType playingBgAudioType = BgAudioType.unknow;

    public void PlayBackgroundMusic(BgAudioType bgAudioType)
    {
        if (!NetManager.Instance().userData.musicSwitcher) return;
        if (bgAudioType == playingBgAudioType) return;

        if (musicSource.isPlaying) {
            //停止上一个AudioClip
            musicSource.Stop();
        }
        //获取新的AudioClip并播放
        switch (bgAudioType) {
            // Hall assigns no clip, so PlayDelayed below plays whatever clip musicSource already
            // holds.
            case BgAudioType.hall:
                playingBgAudioType = BgAudioType.hall;
                break;
            case BgAudioType.game:
                musicSource.clip = bg_music_game;
                playingBgAudioType = BgAudioType.game;
                break;
            default:
                break;
        }
        // Delay is in seconds, and the default branch also reaches this line.
        musicSource.PlayDelayed(2);
    }

    public void StopBackgroundMusic()
    {
        if (musicSource.isPlaying)
        {
            // The type is reset only when music is playing, so after a pause the stored type stays
            // unchanged.
            playingBgAudioType = BgAudioType.unknow;
            musicSource.Stop();
        }

    }

    /// <summary>
    /// 随机播放一段音频
    /// </summary>
    /// <param name="clips"></param>
    public void RandomizeSfx(params AudioClip[] clips)
    {
        // The integer overload excludes the upper bound, so three clips give an index from 0 to 2.
        int randomIndex = Random.Range(0, clips.Length);
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);

        // This pitch stays on efxSource and also applies to later PlaySingle and PlayExfSound
        // calls.
        efxSource.pitch = randomPitch;
        efxSource.clip = clips[randomIndex];
        efxSource.Play();
    }

    public void PauseBackgroundMusic()
    {
        if (musicSource.isPlaying)
        {
            musicSource.Pause();
        }
    }

    public void UnPauseBackgroundMusic()
    {
        if (!musicSource.isPlaying)
        {
            musicSource.UnPause();
        }
    }
}
