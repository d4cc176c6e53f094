/*
 * Plays game audio through four inspector-assigned AudioSources: short action cues, per-card
 * sounds, background music, and one-off victory or failure tracks. Other code reaches the
 * component through the static Instance(), which Awake fills and OnDestroy clears. Sound effects
 * and card sounds depend on the user's audioSwitcher flag read from NetManager. Background music
 * depends on musicSwitcher. Clips come from three inspector arrays selected by fixed index.
 */
using UnityEngine;

public class LLAudioManager : MonoBehaviour
{
    //Drag a reference to the audio source which will play the sound effects.
    [SerializeField]
    private AudioSource efxSource;
    //Drag a reference to the audio source which will play the music.
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource CardSource;
    [SerializeField]
    private AudioSource longExfSource;
    //Used to hold a reference to the Singleton class object.
    private static LLAudioManager instance = null;
    //The lowest pitch variation of the sound effect.
    public float lowPitchRange = .95f;
    //The highest pitch variation of the sound effect.
    public float highPitchRange = 1.05f;

    //动作音效
    public AudioClip[] actionAudio;
    [Space]
    //牌音库
    public AudioClip[] cardAudio;
    [Space]
    //背景音库
    public AudioClip[] bgAudio;

    //Returns the instance of this singleton.
    public static LLAudioManager Instance()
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

    // Play a single clip through the sound effects source.
    public void PlaySingle(AudioClip clip)
    {
        efxSource.clip = clip;
        efxSource.Play();
    }

    /// <summary>
    /// The card code is used directly as the cardAudio index, so code 5 plays cardAudio[5]; codes
    /// of zero or below return early and slot 0 is never played.
    /// </summary>
    public void PlayCardSound(int cardCode)
    {
        if (cardCode <= 0)
        {
            return;
        }
        if (NetManager.Instance().userData.audioSwitcher)
        {
            CardSource.clip = cardAudio[cardCode];
            // PlayOneShot lets successive card sounds overlap instead of cutting each other off.
            if (CardSource.clip != null) CardSource.PlayOneShot(CardSource.clip, 1f);
        }
    }

    /// <summary>
    /// Each enum value selects a fixed actionAudio slot, commonButton at 0 through redHeart at 14.
    /// A value without a case keeps the clip assigned last.
    /// </summary>
    public void PlayExfSound(AudioType soundType)
    {
        switch (soundType)
        {
            case AudioType.commonButton:
                efxSource.clip = actionAudio[0]; break;
            case AudioType.unableClick:
                efxSource.clip = actionAudio[1]; break;
            case AudioType.popWindowClick:
                efxSource.clip = actionAudio[2]; break;
            case AudioType.returnButtonClick:
                efxSource.clip = actionAudio[3]; break;
            case AudioType.xiPai:
                efxSource.clip = actionAudio[4]; break;
            case AudioType.faPaiLong:
                efxSource.clip = actionAudio[5]; break;
            case AudioType.faPaiShort:
                efxSource.clip = actionAudio[6]; break;
            case AudioType.beOut:
                efxSource.clip = actionAudio[7]; break;
            case AudioType.paiDui:
                efxSource.clip = actionAudio[8]; break;
            case AudioType.Overturn:
                efxSource.clip = actionAudio[9]; break;
            case AudioType.show1:
                efxSource.clip = actionAudio[10]; break;
            case AudioType.show2:
                efxSource.clip = actionAudio[11]; break;
            case AudioType.show3:
                efxSource.clip = actionAudio[12]; break;
            case AudioType.showWrong:
                efxSource.clip = actionAudio[13]; break;
            case AudioType.redHeart:
                efxSource.clip = actionAudio[14]; break;
        }
        // The clip is assigned before the switcher check, so it stays set even when sound is off.
        if (NetManager.Instance().userData.audioSwitcher && efxSource.clip != null)
        {
            efxSource.PlayOneShot(efxSource.clip, 1f);
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="delayTime">延迟时间</param>
    public void PlayBackgroundMusic(float delayTime = 0)
    {
        if (!NetManager.Instance().userData.musicSwitcher)
        {
            return;
        }

        if (musicSource.isPlaying)
            musicSource.Stop();

        musicSource.clip = bgAudio[0];

        //开始播放背景音乐
        musicSource.PlayDelayed(delayTime);
    }

    /// <summary>
    /// Uses bgAudio[1] on longExfSource with looping off; it shares that source with
    /// PlayFailureMusic, so either call cuts off the other.
    /// </summary>
    public void PlayVectoryMusic()
    {
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            return;
        }
        if (longExfSource.isPlaying)
            longExfSource.Stop();

        longExfSource.clip = bgAudio[1];
        longExfSource.loop = false;
        longExfSource.Play();
    }

    /// <summary>
    /// Same path as PlayVectoryMusic but with bgAudio[2].
    /// </summary>
    public void PlayFailureMusic()
    {
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            return;
        }
        if (longExfSource.isPlaying)
            longExfSource.Stop();

        longExfSource.clip = bgAudio[2];
        longExfSource.loop = false;
        longExfSource.Play();
    }


    //暂停播放背景音乐
    public void PauseBackgroundMusic()
    {
        if (musicSource.isPlaying)
            musicSource.Pause();
    }

    //取消暂停播放背景音乐
    public void UnPauseBackgroundMusic()
    {
        if (!musicSource.isPlaying)
            musicSource.UnPause();
    }

    /// <summary>
    /// Adding a value requires a matching case in PlayExfSound and a new actionAudio entry in the
    /// inspector.
    /// </summary>
    public enum AudioType
    {
        commonButton,//普通的点击按钮
        unableClick,//不能点击点击按钮提示
        popWindowClick,//窗口弹出时点击
        returnButtonClick,//返回按钮点击
        xiPai,//洗牌
        faPaiLong,//长音发牌
        faPaiShort,//短音发牌
        beOut,//扣鸡
        paiDui,//起牌
        Overturn,//翻牌
        show1,//水果机，起牌等界面奖励音效1
        show2,//水果机，起牌等界面奖励音效2
        show3,//水果机，起牌等界面奖励音效3
        showWrong,//水果机，起牌等界面奖励音效4
        redHeart,//红桃A播放音效
    }
}
