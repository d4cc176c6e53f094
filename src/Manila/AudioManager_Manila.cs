/*
 * Single audio manager for the Manila game, reached through the static Instance property. The
 * first access creates it from the prefab in MNL_MainGame's resource root unless a scene copy has
 * already registered itself in Awake. It drives three AudioSources: efxSource for short effects,
 * musicSource for background music, and longSource for longer clips. The play methods first check
 * CommonFunc's enable switches, and playback of short effects can also be turned off with the
 * "audio" PlayerPrefs key.
 */
using UnityEngine;
namespace Manila
{
    public class AudioManager_Manila : MonoBehaviour
    {
        public float lowPitchRange = .95f; //设计最低声波范围
        public float highPitchRange = 1.05f; //声波的最高范围

        /// <summary>
        /// Shared lock for the double-checked creation inside Instance.
        /// </summary>
        private static readonly object lockHeler = new object();
        public AudioSource efxSource;       //指定音效/sfx's 控制组件
        public AudioSource musicSource;     //指定背景音乐控制组件
        public AudioSource longSource;    //声音控制组件
        public static AudioManager_Manila Instance  //单例模式
        {
            // The null check runs both outside and inside the lock. After the first creation,
            // reads skip the lock, and two threads racing in cannot create two copies.
            get
            {
                if (instance == null)
                {
                    lock (lockHeler)
                    {
                        if (instance == null)
                        {
                            instance = Instantiate(MNL_MainGame.Instance().resourceRoot.prefab_AudioManager).GetComponent<AudioManager_Manila>();//实例化该单例
                        }
                    }
                }
                return instance;//有实例对象就返回。
            }
        }
        /// <summary>
        /// Public and static, so Awake, OnDestroy and the Instance getter all read and write this
        /// one slot.
        /// </summary>
        public static AudioManager_Manila instance = null;//一个静态变量保存该脚本的实例。
        private void Awake()
        {
            // A copy placed in the scene claims the slot only when it is still empty, so the first
            // copy to register wins.
            if (instance == null)
                instance = this;//保证单例只有一个
        }
        private void OnDestroy()
        {
            // Clearing the slot means the next Instance access creates a fresh manager from the
            // prefab.
            instance = null;//释放单例
        }

        //播放音效
        public void PlayExfSound(AudioClip clip)
        {
            if (!CommonFunc.EnablePlayAudio())
            {
                return;
            }
            this.efxSource.clip = clip;

            //如果音效开启，则播放音乐
            if (!PlayerPrefs.HasKey("audio"))    //没有该音频键值则直接播放
            {
                //sfx在音乐暂停时也会播放，保证音乐与sfx同时播放。
                this.efxSource.PlayOneShot(this.efxSource.clip, 1.0f);
            }
            else
            {
                if (PlayerPrefs.GetInt("audio") != 0 && efxSource.clip != null)   //如果音频开关开启，且音效文件不为空
                {
                    //sfx在音乐暂停时也会播放，保证音乐与sfx同时播放。
                    this.efxSource.PlayOneShot(this.efxSource.clip, 1.0f);
                }
            }
        }

        /***
         * 停止音频
         * ***/
        public void StopExfSound()
        {
            if (efxSource.isPlaying)
                efxSource.Stop();
        }

        /***
         * 申明音效
         * ***/
        public void PlayExfSound(AudioType soundType)
        {
            switch (soundType)
            {
                case AudioType.btn_click:
                    this.efxSource.clip = this.btn_click;
                    break;
                case AudioType.game_start:
                    this.efxSource.clip = this.gameStart;
                    break;
                case AudioType.game_win:
                    this.efxSource.clip = this.gameWin;
                    break;
            }
        }

        /***
         * 播放背景音乐
         * ***/
        public void PlayBackgroundMusic()
        {
            if (!CommonFunc.EnablePlayBackgroundMusic())
            {
                return;
            }
            if (this.musicSource.isPlaying)//如果音乐正在运行则停止
            {
                this.musicSource.Stop();
            }
            // A stop is done first, so a call while music is playing restarts the track from the
            // beginning.
            this.musicSource.Play();       //播放背景音乐
        }

        /***
        * 停止背景音乐
        * ***/
        public void StopBackgroundMusic()
        {
            if (this.musicSource.isPlaying)//如果音乐正在运行则停止
            {
                this.musicSource.Stop();
            }
        }

        /***
        * 暂停背景音乐
        * ***/
        public void PauseBackgroundMusic()
        {
            if (this.musicSource.isPlaying)//如果音乐正在运行则暂停
            {
                this.musicSource.Pause();
            }
        }
        /***
        * 恢复暂停
        * ***/
        public void UnPauseBackgroundMusic()
        {
            // UnPause is only attempted while the source is not playing, so calling this during
            // playback does nothing.
            if (!this.musicSource.isPlaying) //如果音乐没有运行则运行
            {
                this.musicSource.UnPause();
            }
        }

        /***
         * 播放长音乐
         * ***/
        public void PlayLongSound(AudioClip clip)
        {
            if (!CommonFunc.EnablePlayAudio())
            {
                return;
            }

            if (this.longSource.isPlaying)//如果音乐正在运行则停止
            {
                this.longSource.Stop();
            }

            this.longSource.clip = clip;
            this.longSource.Play();       //播放长音效
        }

        /***
         * 停止长音乐
         * ***/
        public void StopLongSound()
        {
            if (this.longSource.isPlaying)//如果数据正在运行则停止
            {
                this.longSource.Stop();
            }

        }

        /// <summary>
        /// The integer Random.Range excludes its upper bound, so randomIndex falls in
        /// 0..clips.Length-1. The float version includes both bounds, so pitch falls in 0.95..1.05
        /// with the defaults. The pitch stays set on efxSource after this call.
        /// </summary>
        public void RandomizeSfx(params AudioClip[] clips)
        {
            int randomIndex = Random.Range(0, clips.Length);
            float randomPitch = Random.Range(lowPitchRange, highPitchRange);//产生一个随机值，并在lowPitchRange highPitchRange区间领域

            this.efxSource.pitch = randomPitch;  //改变声音模块
            this.efxSource.clip = clips[randomIndex];//改变原声音
            this.efxSource.Play();//播放
        }

        /// <summary>
        /// Stops all three sources. Paused music counts as not playing, so it is left paused.
        /// </summary>
        public void StopAllSound()
        {
            StopLongSound();
            StopBackgroundMusic();
            StopExfSound();
        }

        [SerializeField]
        private AudioClip btn_click;
        [SerializeField]
        private AudioClip gameStart;
        [SerializeField]
        private AudioClip gameWin;
    }
}
