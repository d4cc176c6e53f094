/*
 * Plays game sound through five AudioSource components on one GameObject. Each component is picked
 * by its position: index 0 loops background music, and indices 1 to 4 each carry one effect clip
 * at a time. Callers pass one of the string constants below, and GetAudioClip looks it up by clip
 * name in audioClips. The static Instance creates the manager from a prefab on first use, Awake
 * registers a manager already in the scene, and OnDestroy clears that reference. Play methods
 * first check the CommonFunc switches; stop methods do not.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Wonder_AudioManager : MonoBehaviour
{
    /// <summary>
    /// Each constant's value equals its own name and is passed as audioName. GetAudioClip compares
    /// it with AudioClip.name, so a clip in audioClips must carry exactly this name to be found.
    /// </summary>
    public const string music_background_game = "music_background_game";
    public const string music_background_trible = "music_background_trible";
    public const string music_background_war = "music_background_war";

    public const string music_abandon_card = "music_abandon_card";
    public const string music_card_build_success = "music_card_build_success";
    public const string music_tribe_build_success = "music_tribe_build_success";
    public const string music_tribe_upgrade_success = "music_tribe_upgrade_success";

    public const string music_game_start = "music_game_start";
    public const string music_place_cards = "music_place_cards";
    public const string music_select_cards_appear = "music_select_cards_appear";
    public const string music_select_cards_round = "music_select_cards_round";
    public const string music_war_begin = "music_war_begin";
    public const string music_war_win = "music_war_win";
    public const string music_war_draw = "music_war_draw";
    public const string music_war_lose = "music_war_lose";
    public const string music_card_type_gray = "music_card_type_gray";
    public const string music_card_type_red = "music_card_type_red";
    public const string music_card_type_yellow = "music_card_type_yellow";
    public const string music_card_type_green = "music_card_type_green";
    public const string music_card_type_blue = "music_card_type_blue";
    public const string music_card_type_purple = "music_card_type_purple";
    public const string music_war_score_fly = "music_war_score_fly";
    public const string music_top_tittle_down = "music_top_tittle_down";
    public const string music_eratime_start = "music_eratime_start";
    public const string music_time_countdown = "music_time_countdown";
    public const string music_game_win = "music_game_win";
    public const string music_game_lose = "music_game_lose";
    public const string music_chain_cards = "music_chain_cards";
    public const string music_card_rotate = "music_card_rotate";
    public const string music_card_build_fly = "music_card_build_fly";
    public const string music_card_fly_1s = "music_card_fly_1s";
    public const string music_skill_flash = "music_skill_flash";
    public const string music_skill_card_copy = "music_skill_card_copy";

    public const string music_add_coin = "music_add_coin";
    public const string music_coin_fly = "music_coin_fly";
    public const string music_add_score = "music_add_score";

    public const string music_click_1 = "music_click_1";
    public const string music_click_2 = "music_click_2";
    public const string music_click_display = "music_click_display";


    /// <summary>
    /// Lock object for Instance, so that two threads cannot both pass the null check and each
    /// instantiate the prefab.
    /// </summary>
    private static readonly object lockHeler = new object();
    /// <summary>
    /// Shared by Instance, Awake and OnDestroy. It is public, so code that reads the field directly
    /// can see null before Instance has ever run.
    /// </summary>
    public static Wonder_AudioManager instance = null;//the static instance

    //Audio Clips
    public AudioClip[] audioClips;

    //Audio
    private AudioSource bgmAudioSource;

    //2D音效GameState，特效音乐，多对象
    private AudioSource game1AudioSource;
    /// <summary>
    /// Every play or stop call reassigns these channel fields from GetComponents. They hold the
    /// last lookup rather than a reference set up once, and the component order on the GameObject
    /// decides which source each one gets.
    /// </summary>
    private AudioSource game2AudioSource;
    private AudioSource clickAudioSource;
    private AudioSource cartoonAudioSource;


    //Random pitch adjustment range.
    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;

    //音效实例
    public static Wonder_AudioManager Instance
    {
        get
        {
            // The outer check skips the lock on the common path. The inner check inside the lock
            // catches the case where another thread created the instance while this one waited.
            if (instance == null)
            {
                lock (lockHeler)
                {
                    if (instance == null)
                    {
                        // If the prefab is active, its Awake runs during Instantiate and already
                        // sets instance to the new component, because instance is still null. This
                        // assignment then stores the same component.
                        instance = GameObject.Instantiate(Wonder_PrefabsManager.Instance().audioManager).GetComponent<Wonder_AudioManager>();
                    }
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // Only the first manager to wake becomes the instance. Later copies keep running but
        // cannot be reached through Instance.
        if (instance == null)
        {

            instance = this;
        }
    }
    void OnDestroy()
    {
        // Clears the static reference whenever any Wonder_AudioManager is destroyed, so the next
        // Instance access instantiates a fresh copy of the prefab.
        instance = null;
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="audioName"></param>
    public void PlayBackGroundSound(string audioName)
    {
        // 是否允许播放
        if (!CommonFunc.EnablePlayBackgroundMusic())
        {
            // 不播放，则直接退出
            return;
        }

        // Index 0 of this GameObject's AudioSource components is the background channel. The
        // object needs at least five AudioSource components for the indices 0 to 4 used in this
        // class.
        bgmAudioSource = this.GetComponents<AudioSource>()[0];
        if (bgmAudioSource.isPlaying)
        {
            // Stopping before swapping the clip means a new track replaces the old one instead of
            // the two overlapping on this source.
            bgmAudioSource.Stop();
        }

        // Background music is fixed at half volume and looped. It repeats until
        // StopBackGroundSound, StopAllSound or another PlayBackGroundSound call.
        bgmAudioSource.volume = 0.5f;
        bgmAudioSource.clip = GetAudioClip(audioName);
        bgmAudioSource.loop = true;
        bgmAudioSource.Play();
    }

    /// <summary>
    /// 停止背景音乐
    /// </summary>
    public void StopBackGroundSound()
    {
        // This does not check EnablePlayBackgroundMusic, so stopping works even while music is
        // switched off.
        bgmAudioSource = this.GetComponents<AudioSource>()[0];
        if (bgmAudioSource.isPlaying)
        {
            bgmAudioSource.Stop();
        }
    }

    /// <summary>
    /// 播放1号音效通道
    /// </summary>
    /// <param name="audioName"></param>
    public void PlayGame1AudioSource(string audioName)
    {
        // 是否允许播放
        if (!CommonFunc.EnablePlayAudio())
        {
            // 不播放，则直接退出
            return;
        }

        // Channel 1. A new call cuts off whatever clip this channel was still playing, so two
        // effects sent to the same channel never sound together.
        game1AudioSource = this.GetComponents<AudioSource>()[1];


        if (game1AudioSource.isPlaying)
        {
            game1AudioSource.Stop();
        }

        // A name with no matching clip leaves the clip null here.
        game1AudioSource.clip = GetAudioClip(audioName);
        game1AudioSource.Play();
    }

    /// <summary>
    /// 停止1号音效通道
    /// </summary>
    public void StopGame1AudioSource()
    {

        game1AudioSource = this.GetComponents<AudioSource>()[1];
        if (game1AudioSource.isPlaying)
        {
            game1AudioSource.Stop();
        }
    }



    /// <summary>
    /// 播放2号音效通道
    /// </summary>
    /// <param name="audioName"></param>
    public void PlayGame2AudioSource(string audioName)
    {
        // 是否允许播放
        if (!CommonFunc.EnablePlayAudio())
        {
            // 不播放，则直接退出
            return;
        }
        // Channel 2 has the same cut-off rule as channel 1, but on its own source, so it can sound
        // alongside channel 1.
        game2AudioSource = this.GetComponents<AudioSource>()[2];


        if (game2AudioSource.isPlaying)
        {
            game2AudioSource.Stop();
        }

        game2AudioSource.clip = GetAudioClip(audioName);
        game2AudioSource.Play();
    }

    /// <summary>
    /// 停止2号音效通道
    /// </summary>
    public void StopGame2AudioSource()
    {
        game2AudioSource = this.GetComponents<AudioSource>()[2];
        
        if (game2AudioSource.isPlaying)
        {
            game2AudioSource.Stop();
        }
    }



    /// <summary>
    /// 播放点击音效
    /// </summary>
    /// <param name="audioName"></param>
    public void PlayClickAudioSource(string audioName)
    {
        // 是否允许播放
        if (!CommonFunc.EnablePlayAudio())
        {
            // 不播放，则直接退出
            return;
        }

        // Channel 3, for click sounds. A rapid second click restarts the sound rather than
        // layering it.
        clickAudioSource = this.GetComponents<AudioSource>()[3];


        if (clickAudioSource.isPlaying)
        {
            clickAudioSource.Stop();
        }

        clickAudioSource.clip = GetAudioClip(audioName);
        clickAudioSource.Play();
    }

    /// <summary>
    /// 停止点击音效
    /// </summary>
    public void StopClickAudioSource()
    {
        clickAudioSource = this.GetComponents<AudioSource>()[3];

        if (clickAudioSource.isPlaying)
        {
            clickAudioSource.Stop();
        }
    }

    /// <summary>
    /// 播放卡牌音效
    /// </summary>
    /// <param name="audioName"></param>
    public void PlayCartoonAudioSource(string audioName)
    {
        // 是否允许播放
        if (!CommonFunc.EnablePlayAudio())
        {
            // 不播放，则直接退出
            return;
        }

        // Channel 4 is the last of the five sources this class indexes.
        cartoonAudioSource = this.GetComponents<AudioSource>()[4];


        if (cartoonAudioSource.isPlaying)
        {
            cartoonAudioSource.Stop();
        }

        cartoonAudioSource.clip = GetAudioClip(audioName);
        cartoonAudioSource.Play();
    }

    /// <summary>
    /// 停止卡牌音效
    /// </summary>
    public void StopCartoonAudioSource()
    {
        cartoonAudioSource = this.GetComponents<AudioSource>()[4];

        if (cartoonAudioSource.isPlaying)
        {
            cartoonAudioSource.Stop();
        }
    }

    /// <summary>
    /// 根据音频名称返回一个音频实例
    /// </summary>
    /// <param name="audioName"></param>
    /// <returns></returns>
    public AudioClip GetAudioClip(string audioName)
    {
        AudioClip audioClip = null;
        // A null name returns null without scanning the array.
        if (audioName == null) return audioClip;
        // Linear search that stops at the first clip whose name matches. With two clips named
        // "music_click_1", the one earlier in audioClips wins.
        for (int i = 0; i < audioClips.Length; i++)
        {
            // Empty slots in audioClips are skipped rather than dereferenced.
            if (audioClips[i] != null && audioClips[i].name.Equals(audioName))
            {
                audioClip = audioClips[i];
                break;
            }
        }
        return audioClip;
    }

    /// <summary>
    /// Each stop call fetches its own source by index, so the order of these calls does not matter.
    /// </summary>
    public void StopAllSound()
    {

        //停止背景音效
        StopBackGroundSound();

        //停止游戏音效
        StopGame1AudioSource();

        //停止游戏音效
        StopGame2AudioSource();

        //停止点击音效
        StopClickAudioSource();

        //停止卡牌音效
        StopCartoonAudioSource();
    }


}
