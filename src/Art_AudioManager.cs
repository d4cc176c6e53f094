/*
 * Plays game, animation, background and bid-related audio through four AudioSource components on
 * one prefab object, chosen by index 0 to 3. Clips are looked up by name in the audioClips array,
 * and the string constants give those names. Each channel's play method first checks the player's
 * audio settings in CommonFunc. It then stops whatever its own source is playing and starts the
 * new clip, so a new sound cuts off only the previous one on that channel. The instance is created
 * from a prefab on first access and cleared when the object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public class Art_AudioManager : MonoBehaviour
{
    /// <summary>
    /// Public and static, so it is shared by every caller; Awake and OnDestroy keep it pointing at
    /// the live object.
    /// </summary>
    public static Art_AudioManager instance = null;

    private static readonly object lockHeler = new object();

    public const string Music_Bg = "Music_Bg";
    public const string Sound_Handout_Card = "Sound_Handout_Card";
    public const string Sound_StartBidding = "Sound_StartBidding";
    public const string Sound_GameOver_Defeat = "Sound_GameOver_Defeat";
    public const string Sound_GameOver_Win = "Sound_GameOver_Win";

    public const string Sound_Btn_BackOrSkip = "Sound_Btn_BackOrSkip";
    public const string Sound_Btn_BidPrice = "Sound_Btn_BidPrice";
    public const string Sound_Btn_HitCard = "Sound_Btn_HitCard";
    public const string Sound_ActionHint_Self = "Sound_ActionHint_Self";
    public const string Sound_BidEnd_GetCard = "Sound_BidEnd_GetCard";

    public const string Sound_CountDown_Time5 = "Sound_CountDown_Time5";
    public const string Sound_CountDown_Time10 = "Sound_CountDown_Time10";

    public const string Sound_Gold_Get = "Sound_Gold_Get";
    public const string Sound_Gold_Losed = "Sound_Gold_Losed";

    public const string Sound_NewSeason_Start = "Sound_NewSeason_Start";
    /// <summary>
    /// Lookup matches the string value, so the clip must be named Sound_SeasonEnd_RankOne even
    /// though the constant ends in 1.
    /// </summary>
    public const string Sound_SeasonEnd_Rank1 = "Sound_SeasonEnd_RankOne";
    public const string Sound_SeasonEnd_Rank2 = "Sound_SeasonEnd_RankTwo";
    public const string Sound_SeasonEnd_Rank3 = "Sound_SeasonEnd_RankThree";
    public const string Sound_HammerHit = "Sound_HammerHit";

    public const string Sound_Emoji_BidUnion = "Sound_Emoji_BidUnion";
    public const string Sound_Emoji_BuyFail = "Sound_Emoji_BuyFail";
    public const string Sound_Emoji_BuySuccess = "Sound_Emoji_BuySuccess";
    public const string Sound_Emoji_Frantic = "Sound_Emoji_Frantic";
    public const string Sound_Emoji_SellSuccess = "Sound_Emoji_SellSuccess";

    /// <summary>
    /// PlayMusicBidedType builds these names from the landType number, so landType values 0 to 4
    /// have a clip name here.
    /// </summary>
    public const string Soun_Land0 = "Soun_Land0";
    public const string Soun_Land1 = "Soun_Land1";
    public const string Soun_Land2 = "Soun_Land2";
    public const string Soun_Land3 = "Soun_Land3";
    public const string Soun_Land4 = "Soun_Land4";

    public const string Sound_BidType_Dark = "Sound_BidType_Dark";
    public const string Sound_BidType_Fixed = "Sound_BidType_Fixed";
    public const string Sound_BidType_Public = "Sound_BidType_Public";
    public const string Sound_BidType_RoundOne = "Sound_BidType_RoundOne";
    public const string Sound_BidType_Union = "Sound_BidType_Union";

    public const string Sound_Btn_GiveUp0 = "Sound_Btn_GiveUp0";
    public const string Sound_Btn_GiveUp1 = "Sound_Btn_GiveUp1";

    public const string Sound_BidPrice_Big0 = "Sound_BidPrice_Big0";
    public const string Sound_BidPrice_Big1 = "Sound_BidPrice_Big1";

    /// <summary>
    /// Assigned on the prefab; GetAudioClip returns the first entry whose name equals the requested
    /// name, skipping null entries.
    /// </summary>
    public AudioClip[] audioClips;

    private AudioSource gameAudioSource;
    private AudioSource animAudioSource;
    private AudioSource bgAudioSource;
    private AudioSource priceOrBidAudioSource;

    public float lowPitchRange = 0.95f;
    public float highPitchRange = 1.05f;

    public static Art_AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockHeler)
                {
                    if (instance == null)
                    {
                        // Instantiating the prefab runs Awake, which already sets instance; the
                        // assignment here stores the same component.
                        instance = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_AudioManager).GetComponent<Art_AudioManager>();
                    }
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Keeps the first object that woke; a later copy does not replace it.
        if (instance == null)
        {
            instance = this;   
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void PlayGameSound(string soundFile)
    {
        if (!CommonFunc.EnablePlayAudio())
        {
            return;
        }

        if (soundFile == null || soundFile.Equals(""))
        {
            return;
        }

        // Index 0 is the game channel; the object needs at least four AudioSource components,
        // since these methods read indexes 0 to 3.
        gameAudioSource = GetComponents<AudioSource>()[0];
        if (gameAudioSource.isPlaying)
        {
            gameAudioSource.Stop();
        }

        // An unknown name yields null from GetAudioClip, and that null becomes the clip.
        gameAudioSource.clip = GetAudioClip(soundFile);
        gameAudioSource.Play();
    }

    public void StopGameSound()
    {
        gameAudioSource = GetComponents<AudioSource>()[0];
        if (gameAudioSource.isPlaying)
        {
            gameAudioSource.Stop();
        }
    }

    public void PlayAnimSound(string soundFile)
    {
        if (!CommonFunc.EnablePlayAudio())
        {
            return;
        }

        if (soundFile == null || soundFile.Equals(""))
        {
            return;
        }

        animAudioSource = GetComponents<AudioSource>()[1];
        if (animAudioSource.isPlaying)
        {
            animAudioSource.Stop();
        }

        animAudioSource.clip = GetAudioClip(soundFile);
        animAudioSource.Play();
    }

    public void StopAnimSound()
    {
        animAudioSource = GetComponents<AudioSource>()[1];
        if (animAudioSource.isPlaying)
        {
            animAudioSource.Stop();
        }
    }

    public void PlayBackGroundSound()
    {
        // Uses the background-music setting rather than the general audio setting used by the
        // other channels.
        if (!CommonFunc.EnablePlayBackgroundMusic())
        {
            return;
        }

        bgAudioSource = GetComponents<AudioSource>()[2];
        if (bgAudioSource.isPlaying)
        {
            bgAudioSource.Stop();
        }

        bgAudioSource.clip = GetAudioClip(Music_Bg);
        bgAudioSource.Play();
    }

    public void StopBackGroundSound()
    {
        bgAudioSource = GetComponents<AudioSource>()[2];
        if (bgAudioSource.isPlaying)
        {
            bgAudioSource.Stop();
        }
    }

    private void PlayGamePriceOrBidSound(string audioName)
    {
        if (!CommonFunc.EnablePlayAudio())
        {
            return;
        }

        // Shared by the give-up, bid-price and bid-type sounds, so any of them stops the one
        // before it.
        priceOrBidAudioSource = GetComponents<AudioSource>()[3];
        if (priceOrBidAudioSource.isPlaying)
        {
            priceOrBidAudioSource.Stop();
        }

        priceOrBidAudioSource.clip = GetAudioClip(audioName);
        priceOrBidAudioSource.Play();
    }

    public void StopGamePriceOrBidSound()
    {
        priceOrBidAudioSource = GetComponents<AudioSource>()[3];
        if (priceOrBidAudioSource.isPlaying)
        {
            priceOrBidAudioSource.Stop();
        }
    }

    public AudioClip GetAudioClip(string audioName)
    {
        AudioClip audioClip = null;
        // Only null is rejected here; an empty or unknown name falls through the loop and also
        // returns null.
        if (audioName == null)
        {
            return audioClip;
        }

        foreach (AudioClip clip in audioClips)
        {
            if (clip != null && clip.name.Equals(audioName))
            {
                audioClip = clip;
                break;
            }
        }
        return audioClip;
    }

    public void StopAllSound()
    {
        // Stops all four channels without checking the audio settings.
        StopAnimSound();
        StopGameSound();
        StopBackGroundSound();
        StopGamePriceOrBidSound();
    }

    //播放放弃抢地主 抢农民声音
    public void PlayMusicGiveUp()
    {
        // The int overload excludes the upper bound, so rand is 0 or 1, giving Sound_Btn_GiveUp0
        // or Sound_Btn_GiveUp1.
        int rand = UnityEngine.Random.Range(0, 2);
        string audioName = "Sound_Btn_GiveUp" + rand;
        PlayGamePriceOrBidSound(audioName);
    }

    //播放叫价声音
    public void PlayMusicBidPrice()
    {
        int rand = UnityEngine.Random.Range(0, 2);
        string audioName = "Sound_BidPrice_Big" + rand;
        PlayGamePriceOrBidSound(audioName);
    }

    //播放抢地主 抢农民的声音
    public void PlayMusicBidType(int landType, int bidWay)
    {
        StartCoroutine(PlayMusicBidedType(landType, bidWay));
    }
    private IEnumerator PlayMusicBidedType(int landType, int bidWay)
    {
        //地主0 农民 1 
        string audioName = "Soun_Land" + landType;
        PlayGamePriceOrBidSound(audioName);

        // The 1.5 s pause lets the land sound play before the bid-way sound on the same channel
        // stops it.
        yield return new WaitForSeconds(1.5f);
        // bidWay 1 to 5 picks public, round-one, dark, fixed or union; any other value plays
        // nothing after the land sound.
        switch (bidWay)
        {
            case 1:
                PlayGamePriceOrBidSound(Sound_BidType_Public);
                break;
            case 2:
                PlayGamePriceOrBidSound(Sound_BidType_RoundOne);
                break;
            case 3:
                PlayGamePriceOrBidSound(Sound_BidType_Dark);
                break;
            case 4:
                PlayGamePriceOrBidSound(Sound_BidType_Fixed);
                break;
            case 5:
                PlayGamePriceOrBidSound(Sound_BidType_Union);
                break;
        }
        yield return null;
    }
}
