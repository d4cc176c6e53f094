/*
 * Plays the game's sound through four AudioSource components set in the Inspector: short effects,
 * card-purchase clips, long one-off clips and background music. The one scene instance registers
 * itself in a static field, so other code reaches it through Instance(). Effects and long clips
 * play only when NetManager's user data has audioSwitcher on, and background music only when
 * musicSwitcher is on. The game-start clip hands over to background music through a coroutine once
 * it ends.
 */
using UnityEngine;
using System.Collections;

using UnityEngine;
using System;
/// <summary>  
/// 音频管理类  
/// 支持播放音效、背景音乐  
/// </summary>  
public class Dominion_AudioManager : MonoBehaviour
{

    /// <summary>
    /// The order of these values follows the actionAudio indexes in PlayExfSound, from commonButton
    /// at 0 to Countdown5 at 12, so actionAudio needs at least 13 clips.
    /// </summary>
    public enum AudioType
    {
        commonButton,
        getCoin,
        costCoin,
        playOutActionCard,
        playOutAttackCard,
        getCard,
        exit,
        StartTurn,
        deleteCard,
        finishButton,
        TurnCard,//翻牌音效
        Countdown10,//10秒倒计时
        Countdown5,//5秒倒计时
    };

    [SerializeField]
    private AudioSource efxSource;                    //音效源
    [SerializeField]
    private AudioSource musicSource;                  //背景音乐源  
    [SerializeField]
    private AudioSource buyCardSource;                //购买卡牌音效源

    [SerializeField]
    private AudioSource longExfSource;                //比较长的音效


    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance() returns null before this component
    /// wakes or after it is destroyed.
    /// </summary>
    private static Dominion_AudioManager instance;

    public AudioClip [] actionAudio;

    [Space]
    public AudioClip[] cardAudio;//购买卡牌的音频

    //背景音效
    [Space]
    public AudioClip[] bgAudio;

    public static Dominion_AudioManager Instance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }
    void OnDestroy()
    {
        instance = null;
    }
    public void PlaySingle(AudioClip clip)
    {

        efxSource.clip = clip;
        efxSource.Play();
    }

    public void PlayCardSound(int cardCode)
    {
        // Takes the first clip whose name contains the code's decimal digits, so for cardCode 7 a
        // clip named "card_17" earlier in the array would match. If none matches, the clip left by
        // the previous call stays on the source.
        foreach (AudioClip clip in cardAudio)
        {
            if (clip.name.Contains(cardCode.ToString()))
            {
                buyCardSource.clip = clip;
                break;
            }
        }

        if (NetManager.Instance().userData.audioSwitcher&&buyCardSource.clip!=null)
        {
            buyCardSource.PlayOneShot(buyCardSource.clip, 1);
        }
    }



    public void PlayExfSound(AudioType soundType)
    {
        switch (soundType)
        {
            case AudioType.commonButton:
                efxSource.clip = actionAudio[0];
                break;
            case AudioType.getCoin:
                efxSource.clip = actionAudio[1];
                break;
            case AudioType.costCoin:
                efxSource.clip = actionAudio[2];
                break;
            case AudioType.playOutActionCard:
                efxSource.clip = actionAudio[3];
                break;
            case AudioType.playOutAttackCard:
                efxSource.clip = actionAudio[4];
                break;
            case AudioType.getCard:
                efxSource.clip = actionAudio[5];
                break;
            case AudioType.exit:
                efxSource.clip = actionAudio[6];
                break;
            case AudioType.StartTurn:
                efxSource.clip = actionAudio[7];
                break;
            case AudioType.deleteCard:
                efxSource.clip = actionAudio[8];
                break;
            case AudioType.finishButton:
                efxSource.clip = actionAudio[9];
                break;
            case AudioType.TurnCard:
                efxSource.clip = actionAudio[10];
                break;
            case AudioType.Countdown10:
                efxSource.clip = actionAudio[11];
                break;
            case AudioType.Countdown5:
                efxSource.clip = actionAudio[12];
                break;
        }

        // PlayOneShot lets a new effect overlap one still sounding. A value outside the switch
        // leaves the earlier clip on the source.
        if (NetManager.Instance().userData.audioSwitcher && efxSource.clip != null)
        {
            efxSource.PlayOneShot(efxSource.clip, 1);
        }
    }

    /// <summary>
    /// delayTime is in seconds. With the music switch off, nothing is stopped or started.
    /// </summary>
    public void PlayBackgroundMusic(float delayTime=0)
    {
        if (!NetManager.Instance().userData.musicSwitcher)
        {
            return;
        }
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
        musicSource.PlayDelayed(delayTime);
    }

    public float lowPitchRange = .95f;              //音调下限  
    public float highPitchRange = 1.05f;            //音调上限  

 
    public void PlayGameStartMusic()
    {
        // With effects off, the start clip is skipped and music starts after a fixed 2-second
        // delay, still subject to the music switch.
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            PlayBackgroundMusic(2.0f);
            return;
        }
        if (longExfSource.isPlaying)
        {
            longExfSource.Stop();
        }
        // This class reads bgAudio at index 3 for the start clip, 1 for victory and 2 for failure,
        // so the array needs at least four entries.
        longExfSource.clip = bgAudio[3];
        longExfSource.loop = false;
        longExfSource.Play();
        //开场音效播放完后播放背景音乐
        StartCoroutine(IGameStartMusic());

    }

    IEnumerator IGameStartMusic()
    {
        // Waits the clip's full length so the music begins as the clip ends. WaitForSeconds uses
        // scaled time, so the wait grows if Time.timeScale is lowered.
        float waitTime = bgAudio[3].length;
        yield return new WaitForSeconds(waitTime);
        PlayBackgroundMusic();
    }


    //播放胜利音效
    public void PlayVectoryMusic()
    {
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            return;
        }
        if (longExfSource.isPlaying)
        {
            longExfSource.Stop();
        }
        longExfSource.clip = bgAudio[1];
        longExfSource.loop = false;
        longExfSource.Play();
    }


    //播放失败音效
    public void PlayFailureMusic()
    {
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            return;
        }
        if (longExfSource.isPlaying)
        {
            longExfSource.Stop();
        }
        longExfSource.clip = bgAudio[2];
        longExfSource.loop = false;
        longExfSource.Play();
    }


    //背景音乐暂停
    public void PauseBackgroundMusic()
    { 
        // Pause keeps the playback position, so UnPauseBackgroundMusic resumes the track from the
        // same point.
        if (musicSource.isPlaying)
        {
            musicSource.Pause();
        }
     
    }

    //背景音乐继续
    public void UnPauseBackgroundMusic()
    {
        if (!musicSource.isPlaying)
        {
            musicSource.UnPause();
        }
    }

}
