/*
 * Instance builds the object from the Duel prefab on first use, and Awake registers it and makes
 * sure it has three AudioSources. Each Play method first checks the matching on/off setting, then
 * replaces whatever its own source is playing with the clip found by name in audioClips. OnDestroy
 * clears the static field so the next access builds a new object. StopAllSound halts the three
 * sources together.
 */
using UnityEngine;

/// <summary>
/// Plays the Duel sounds through three AudioSource components on this object: 0 long sounds
/// (game start, era change, win or lose), 1 game effects, 2 button clicks and one-shots. Created
/// from Duel_ResourceRoot.prefab_AudioManager on first use.
/// </summary>
public class Duel_AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake during Instantiate and cleared in OnDestroy, so once the object is destroyed
    /// the getter creates a fresh one.
    /// </summary>
    public static Duel_AudioManager instance = null;

    /// <summary>
    /// Assigned on the prefab; GetAudioClip matches these by asset name.
    /// </summary>
    public AudioClip[] audioClips;

    private static readonly object lockHeler = new object();

    public static Duel_AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockHeler)
                {
                    if (instance == null)
                    {
                        GameObject prefabAudioManager = Duel_Game.Instance().resourceRoot.prefab_AudioManager;
                        // Instantiate runs Awake at once, which already stores the component; this
                        // assignment stores the same one.
                        instance = GameObject.Instantiate(prefabAudioManager).GetComponent<Duel_AudioManager>();
                    }
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            // A second copy leaves the static field pointing at the first.
            instance = this;
        }
        // One source per kind of sound.
        while (GetComponents<AudioSource>().Length < 3)
        {
            // Sources already on the prefab count toward the three, so a prefab with one source
            // gets two more here.
            gameObject.AddComponent<AudioSource>();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private AudioSource GetSource(int index)
    {
        // The index follows the component order on the object; GetComponents builds a new array on
        // every call.
        return GetComponents<AudioSource>()[index];
    }

    private void PlayOnSource(int index, string audioName)
    {
        AudioSource source = GetSource(index);
        // Stopping first makes a new sound cut off the previous sound of the same kind, while the
        // three kinds can still play together.
        if (source.isPlaying)
        {
            source.Stop();
        }
        // An unknown name gives a null clip, and Play then plays nothing.
        source.clip = GetAudioClip(audioName);
        source.Play();
    }

    /// <summary>
    /// 播放较长的声音（开始、时代切换、输赢）
    /// </summary>
    public void PlayLongSound(string audioName)
    {
        // Long sounds follow the background music switch, not the effects switch that the other
        // two use.
        if (!CommonFunc.EnablePlayBackgroundMusic())
            return;
        PlayOnSource(0, audioName);
    }

    /// <summary>
    /// 播放游戏音效
    /// </summary>
    public void PlayGameSound(string audioName)
    {
        if (!CommonFunc.EnablePlayAudio())
            return;
        PlayOnSource(1, audioName);
    }

    /// <summary>
    /// 播放按钮音效
    /// </summary>
    public void PlayOperateSound(string audioName)
    {
        if (!CommonFunc.EnablePlayAudio())
            return;
        PlayOnSource(2, audioName);
    }

    /// <summary>
    /// 播放面板自带的声音
    /// </summary>
    public void PlaySelfAudioSourceOneShot(AudioSource audioSource)
    {
        if (!CommonFunc.EnablePlayAudio() || audioSource == null)
            return;
        // PlayOneShot lets repeated calls overlap and leaves the three sources here untouched, so
        // StopAllSound does not stop these.
        audioSource.PlayOneShot(audioSource.clip);
    }

    /// <summary>
    /// 停止所有的声音
    /// </summary>
    public void StopAllSound()
    {
        foreach (AudioSource source in GetComponents<AudioSource>())
        {
            if (source.isPlaying)
            {
                source.Stop();
            }
        }
    }

    public AudioClip GetAudioClip(string audioName)
    {
        if (audioName == null || audioClips == null)
            return null;
        // Linear search by exact name; with duplicate names the earlier array entry wins.
        foreach (AudioClip clip in audioClips)
        {
            if (clip != null && clip.name.Equals(audioName))
            {
                return clip;
            }
        }
        return null;
    }
}
