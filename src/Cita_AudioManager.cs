/*
 * Plays the game's music and sound effects through four AudioSource components on one GameObject,
 * picked by index: 0 for background music, 1 for hero voices and special sounds, 2 for skill
 * sounds and the game-over sound, 3 for common effects. Clips are looked up by name in audioClips,
 * so each constant below must equal the name of an assigned clip. Every play method first checks
 * CommonFunc.EnablePlayBackgroundMusic, so that one setting gates effects as well as music. Each
 * play method also stops whatever its source is playing before starting the new clip, so a source
 * plays one clip at a time. Access goes through Instance, which creates the object from a prefab
 * when none exists.
 */
using UnityEngine;

public class Cita_AudioManager : MonoBehaviour
{
    /// <summary>
    /// Shared by Awake, OnDestroy and Instance. It is null between the destruction of one manager
    /// and the next access to Instance.
    /// </summary>
    public static Cita_AudioManager instance = null;
    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;

    public const string Music_Bg = "music_bg";//背景音乐
    public const string Music_Hero_Killer = "music_hero_action_killer";//角色特写  killer
    public const string Music_Hero_Thief = "music_hero_action_thief";//角色特写  thief
    public const string Music_Hero_Magician = "music_hero_action_magician";//角色特写  magician
    public const string Music_Hero_King = "music_hero_action_king";//角色特写  king
    public const string Music_Hero_Businessman = "music_hero_action_businessman";//角色特写  Businessman
    public const string Music_Hero_Monk = "music_hero_action_monk";//角色特写 monk  
    public const string Music_Hero_Architect = "music_hero_action_architect";//角色特写  architect
    public const string Music_Hero_General = "music_hero_action_general";//角色特写  general

    public const string Music_HeroSkill_Businesstax = "music_heroskill_businesstax";//商人技能   CollectBusinessTax
    public const string Music_HeroSkill_Destroycard = "music_heroskill_destroycard";//将军技能  destroycard
    public const string Music_HeroSkill_Exchangecards = "music_heroskill_exchangecards";//魔术师技能  exchangecards
    public const string Music_HeroSkill_Generaltax = "music_heroskill_generaltax";//将军技能  CollectGeneralTax
    public const string Music_HeroSkill_Kill = "music_heroskill_kill";//刺客技能  kill
    public const string Music_HeroSkill_Kingtax = "music_heroskill_kingtax";//国王技能  collectkingtax
    public const string Music_HeroSkill_Monktax = "music_heroskill_monktax";// 僧侣技能  collectgmonktax
    public const string Music_HeroSkill_Resetcards = "music_heroskill_resetcards";//魔术师技能 resetcards
    public const string Music_HeroSkill_Steal = "music_heroskill_steal";//小偷技能 steal

    public const string Music_HeroSkill_Gaincard2 = "music_heroskill_gaincard2";//建筑师技能
    public const string Music_Button_Common = "music_button_common";
    public const string Music_Dilog_Button = "music_dilog_button";
    public const string Music_Game_Winner = "music_game_winner";
    public const string Music_Game_Lose = "music_game_lose";
    public const string Music_Coin_Get = "music_coin_get";
    public const string Music_Coin_Losed = "music_coin_losed";
    public const string Music_Handout_Card = "music_handout_card";
    public const string Music_Countdown_Time5 = "music_countdown_time5";
    public const string Music_Countdown_Time10 = "music_countdown_time10";
    public const string Music_Builded_Card = "music_builded_card";
    public const string Music_Button_Round_End = "music_button_round_end";
    public const string Music_Selecthero_Start = "music_selecthero_start";
    public const string Music_Selecthero_Start_Self = "music_selecthero_start_self";
    public const string Music_Place_HeroCard = "music_place_herocard";
    public const string Music_Gain_Card = "music_gain_card";
    public const string Music_Selected_Hero_Finished = "music_selected_hero_finished";
    public const string Music_Card_Splode = "music_card_splode";//炸牌



    /// <summary>
    /// Searched by GetAudioClip. Null entries are skipped, and if two clips share a name the first
    /// one in the array is used.
    /// </summary>
    public AudioClip[] audioClips;
    private AudioSource bgmAudioSource;
    private AudioSource heroAudioSource;
    private AudioSource skillAudioSource;
    private AudioSource commonAudioSource;

    private static readonly object lockHeler = new object();

    /// <summary>
    /// Double-checked lazy creation: the outer test skips the lock once a manager exists. The
    /// prefab must carry a Cita_AudioManager and the four AudioSources that the methods index into.
    /// </summary>
    public static Cita_AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockHeler)
                {
                    if (instance == null)
                    {
                        GameObject prefabAudioManager = (GameObject)(Cita_Game.Instance().resourceRoot.prefab_AudioManager);
                        instance = GameObject.Instantiate(prefabAudioManager).GetComponent<Cita_AudioManager>();
                    }

                }
            }
            return Cita_AudioManager.instance;
        }
    }

  

    /// <summary>
    /// A manager already placed in a scene registers itself here; a later one does not replace an
    /// existing instance.
    /// </summary>
    void Awake()
    {
        //Check if there is already an instance of SoundManager
        if (instance == null)
        {
            //if not, set it to this.
            instance = this;
        }
    }

    /// <summary>
    /// Clearing the reference lets the next Instance call build a fresh manager from the prefab.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBackGroundSound()
    {
        if (!CommonFunc.EnablePlayBackgroundMusic())
            return;
        // The source is looked up by position on every call, so the order of the AudioSource
        // components on the prefab decides which channel each method uses.
        bgmAudioSource = this.GetComponents<AudioSource>()[0];
        if(bgmAudioSource.isPlaying)
        {
            bgmAudioSource.Stop();
        }
        bgmAudioSource.clip = GetAudioClip(Music_Bg);
        bgmAudioSource.Play();
    }
    /// <summary>
    /// 停止背景音乐
    /// </summary>
    public void StopBackGroundSound()
    {
        bgmAudioSource = this.GetComponents<AudioSource>()[0];
        if (bgmAudioSource.isPlaying)
        {
            bgmAudioSource.Stop();
        }
    }

    /// <summary>
    /// 播放角色声音
    /// </summary>
    public void PlaySoundHeroAciton( int heroid)
    {
        if (!CommonFunc.EnablePlayBackgroundMusic())
            return;
        heroAudioSource = this.GetComponents<AudioSource>()[1];
        if (heroAudioSource.isPlaying)
        {
            heroAudioSource.Stop();
        }

        // Hero ids 1 to 8 each map to their own clip, with 5 for the monk and 6 for the
        // businessman. Any other id has no case and keeps the initial strClip.
        string strClip = "";
        switch (heroid)
        {
            case 1:
                strClip = Music_Hero_Killer;
                break;
            case 2:
                strClip = Music_Hero_Thief;
                break;
            case 3:
                strClip = Music_Hero_Magician;
                break;
            case 4:
                strClip = Music_Hero_King;
                break;
            case 6:
                strClip = Music_Hero_Businessman;
                break;
            case 5:
                strClip = Music_Hero_Monk;
                break;
            case 7:
                strClip = Music_Hero_Architect;
                break;
            case 8:
                strClip = Music_Hero_General;
                break;
        }

        heroAudioSource.clip = GetAudioClip(strClip);
        heroAudioSource.Play();
    }

  
    /// <summary>
    /// 停止角色声音
    /// </summary>
    public void StopSoundHero()
    {
           
        heroAudioSource = this.GetComponents<AudioSource>()[1];
        if (heroAudioSource.isPlaying)
        {
            heroAudioSource.Stop();
        }
    }

    /// <summary>
    /// 播放角色技能
    /// </summary>
    public void PlaySoundHeroSkill(int skillid)
    {
        if (!CommonFunc.EnablePlayBackgroundMusic())
            return;

        skillAudioSource = this.GetComponents<AudioSource>()[2];
        if (skillAudioSource.isPlaying)
        {
            skillAudioSource.Stop();
        }
        // The numbers are the skill keys that Cita_PlayerData.ResetHeroInfo puts in skillKeys. For
        // example, hero 3 gets keys 2 and 3, which play resetcards and exchangecards here. Keys 5,
        // 7, 9 and 11 have no case.
        string strClip = "";
       
        switch (skillid)
        {
            case 0:
                strClip = Music_HeroSkill_Kill;
                break;
            case 1:
                strClip = Music_HeroSkill_Steal;
                break;
            case 2:
                strClip = Music_HeroSkill_Resetcards;
                break;
            case 3:
                strClip = Music_HeroSkill_Exchangecards;
                break;
            case 4:
                strClip = Music_HeroSkill_Kingtax;
                break;
            case 8:
                strClip = Music_HeroSkill_Businesstax;
                break;
            case 6:
                strClip = Music_HeroSkill_Monktax;
                break;
            case 10:
                strClip = Music_HeroSkill_Gaincard2;
                break;
            case 13:
                strClip = Music_HeroSkill_Destroycard;
                break;
            case 12:
                strClip = Music_HeroSkill_Generaltax;
                break;
        }
        skillAudioSource.clip = GetAudioClip(strClip);
        skillAudioSource.Play();
    }


    /// <summary>
    /// 停止角色技能
    /// </summary>
    public void StopSoundHeroSkill()
    {
        skillAudioSource = this.GetComponents<AudioSource>()[2];
        if (skillAudioSource.isPlaying)
        {
            skillAudioSource.Stop();
        }
    }
    /// <summary>
    /// 播放通用音效
    /// </summary>
    /// <param name="strclip"></param>
    public void PlaySoundGameCommon(string strclip)
    {
        // A zero-length name returns before the setting check and before the source is touched, so
        // the current common sound keeps playing.
        if (strclip.Length <= 0)
            return;
        if (!CommonFunc.EnablePlayBackgroundMusic())
            return;
        commonAudioSource = this.GetComponents<AudioSource>()[3];
        if (commonAudioSource.isPlaying)
        {
            commonAudioSource.Stop();
        }
        commonAudioSource.clip =  GetAudioClip(strclip);
        commonAudioSource.Play();
    }

     /// <summary>
    /// 停止通用音效
    /// </summary>
    public void StopSoundGameCommon()
    {
        commonAudioSource = this.GetComponents<AudioSource>()[3];
        if (commonAudioSource.isPlaying)
        {
            commonAudioSource.Stop();
        }
    }

    /// <summary>
    /// 播放特殊音效音效
    /// </summary>
    /// <param name="strclip"></param>
    public void PlaySpecialSound(string strclip)
    {
        if (strclip.Length <= 0)
            return;
        if (!CommonFunc.EnablePlayBackgroundMusic())
            return;
        // This shares source 1 with PlaySoundHeroAciton, so a special sound cuts off a hero voice
        // and a hero voice cuts off a special sound.
        heroAudioSource = this.GetComponents<AudioSource>()[1];
        if (heroAudioSource.isPlaying)
        {
            heroAudioSource.Stop();
        }
        heroAudioSource.clip = GetAudioClip(strclip);
        heroAudioSource.Play();
    }

    /// <summary>
    /// 停止特殊音效
    /// </summary>
    public void StopSpecialSound()
    {
        heroAudioSource = this.GetComponents<AudioSource>()[1];
        if (heroAudioSource.isPlaying)
        {
            heroAudioSource.Stop();
        }
    }

    /// <summary>
    /// 游戏结束声音
    /// </summary>
    /// <param name="strClip"></param>
    public void PlayGameOver(string strClip)
    {
        if (!CommonFunc.EnablePlayBackgroundMusic())
            return;

        // This uses the skill source, so a game-over clip stops any skill sound still playing.
        skillAudioSource = this.GetComponents<AudioSource>()[2];
        if (skillAudioSource.isPlaying)
        {
            skillAudioSource.Stop();
        }
        
        skillAudioSource.clip = GetAudioClip(strClip);
        skillAudioSource.Play();
    }


    /// <summary>
    /// 获取指定声音
    /// </summary>
    /// <param name="audioName"></param>
    /// <returns></returns>
    public AudioClip GetAudioClip(string audioName)
    {
        // A linear search by clip name. It returns null when audioName is null or when no clip in
        // audioClips matches.
        AudioClip returnClip = null;
        if (audioName == null) return returnClip;
        foreach (AudioClip clip in audioClips)
        {
            if (clip != null && clip.name.Equals(audioName))
            {
                returnClip = clip;
                break;
            }

        }
        return returnClip;
    }



    /// <summary>
    /// 停止所有的音乐
    /// </summary>
    public void StopAllSound()
    {
        // StopSoundHero and StopSpecialSound both stop source 1, so that source is checked twice;
        // all four sources end up stopped.
        StopBackGroundSound();
        StopSoundHero();
        StopSoundHeroSkill();
        StopSoundGameCommon();
        StopSpecialSound();
    }


}
