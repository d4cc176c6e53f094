/*
 * Drives the voice-chat microphone and speaker through GVoiceController, keeping the button
 * sprites and mic label in step with the state it reports, and plays the game's narration and
 * background music. Start runs Init, which caches the controller and this object's two AudioSource
 * components. It then opens the session with the mic closed and the speaker on. Later StartMic and
 * EndMic always set the two together, speaker off while speaking and back on after. Narration,
 * player-number and countdown clips share the first AudioSource, so each new clip cuts off the
 * previous one; background music uses the second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Avalon
{
    public class Avalon_GVoiceControl : MonoBehaviour
    {
        public AudioClip[] fayanAudio;  //1-10发言
        [Space]
        public AudioClip[] playerAudio;  //阿瓦隆1-10玩家编号
        [Space]
        public AudioClip[] audios;  //1-16 游戏进程语音
        [Space]
        public AudioClip[] bgMusic;//背景音乐 0组队背景 1行动背景
        [Space]
        public AudioClip countDownTip; //倒计时音效
        [Space]
        public Transform MicBtn;
        public Transform speakerBtn;
        [Space]
        public Sprite[] micBtnBgs;
        [Space]
        public Sprite[] speakerBtnBgs;


        private GVoiceController gvoice;
        private AudioSource audioSource;
        private AudioSource bgAudioSource;

        void Start()
        {
            Init();
        }

        void Init()
        {
            gvoice = GVoiceController.Instance();
            AudioSource[] audioSources = this.GetComponents<AudioSource>();
            // The order of the AudioSource components on this object matters: index 0 carries
            // narration and the countdown, index 1 the looping background music. At least two must
            // be attached.
            audioSource = audioSources[0];
            bgAudioSource = audioSources[1];

            // Without a controller, Init returns before the button listeners are added, so neither
            // button responds.
            if (gvoice == null)
            {
                Debug.LogWarning("Gvoice is null");
                return;
            }
            // Brings the session to a known start state: the mic is toggled closed if it was open,
            // and the speaker toggled on if it was off.
            if (gvoice.GetMicStatus())
            {
                SwitchMic();
            }

            if (!gvoice.GetSpeakerStatus())
            {
                SwitchSpeaker();
            }


            MicBtn.GetComponent<Button>().onClick.AddListener(OnClick_MicBtn);
            speakerBtn.GetComponent<Button>().onClick.AddListener(OnClick_SpeakerBtn);
        }


        void OnClick_SpeakerBtn()
        {
            SwitchSpeaker();
        }

        void OnClick_MicBtn()
        {
            // Only these four roles may toggle the mic freely, and only while the game is in
            // PLAYER_RE_SPEAK_SELECT.
            bool isCorrectPlayer = Avalon_Data.Instance().myRole == (int)AvalonEnum.MyRole.SchoolLeader || Avalon_Data.Instance().myRole == (int)AvalonEnum.MyRole.LoyalGeneralAssistant||
                  Avalon_Data.Instance().myRole == (int)AvalonEnum.MyRole.King || Avalon_Data.Instance().myRole == (int)AvalonEnum.MyRole.Master;
            if (Avalon_Data.Instance().state == (int)AvalonEnum.State.PLAYER_RE_SPEAK_SELECT && isCorrectPlayer)
            {
                SwitchMic();
                return;
            }


            // Any other press can only end a turn: a player whose mic is open reports the end of
            // speaking to the server and hands back to listening. A closed mic just shows the "not
            // allowed to speak" message.
            if (gvoice.GetMicStatus())
            {
                NetManager.Instance().netSendMsg.avalon.SendOVERSPEAK();
                EndMic();
            }
            else
            {
                CommonFunc.ShowMessage("您暂时不允许发言");
            }
        }


        void SwitchMic()
        {
            // The return value of gvoice.SwitchMic is taken as the new state: true means open,
            // giving sprite 0 and the "speaking" label. False gives sprite 1 and "mic closed". The
            // label is found by path under this object on every call.
            if (gvoice.SwitchMic())
            {
                Debug.Log("------mic is open");
                MicBtn.GetComponent<Image>().sprite = micBtnBgs[0];
                transform.Find("ImageBottom/TextMic").GetComponent<Text>().text = "发言中";
            }
            else
            {
                Debug.Log("------mic is close");
                MicBtn.GetComponent<Image>().sprite = micBtnBgs[1];
                transform.Find("ImageBottom/TextMic").GetComponent<Text>().text = "闭麦中";
            }
        }

        void SwitchSpeaker()
        {
            // Toggles first, then reads the resulting status back, so the sprite reflects the real
            // state: index 0 for on, 1 for off.
            gvoice.SwitchSpeaker();
            if (gvoice.GetSpeakerStatus())
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[0];
            }
            else
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[1];
            }
        }

        /// <summary>
        /// 开启麦克风
        /// </summary>
        public void OpenMic()
        {
            // The status guards make Open and Close idempotent, since SwitchMic and SwitchSpeaker
            // only toggle.
            if (gvoice.GetMicStatus())
                return;
            SwitchMic();
        }

        /// <summary>
        /// 关闭麦克风
        /// </summary>
        public void CloseMic()
        {
            if (gvoice.GetMicStatus())
            {
                SwitchMic();
            }
        }

        /// <summary>
        /// 开启扬声器
        /// </summary>
        public void OpenSpeaker()
        {
            if (gvoice.GetSpeakerStatus())
                return;
            SwitchSpeaker();
        }

        /// <summary>
        /// 关闭扬声器
        /// </summary>
        public void CloseSpeaker()
        {
            if (gvoice.GetSpeakerStatus())
            {
                SwitchSpeaker();
            }
        }

        /// <summary>
        /// 开始说话
        /// </summary>
        public void StartMic()
        {
            // The speaker goes off while this player talks, and EndMic reverses both.
            OpenMic();
            CloseSpeaker();
        }

        /// <summary>
        /// 停止说话
        /// </summary>
        public void EndMic()
        {
            CloseMic();
            OpenSpeaker();
        }


        /// <summary>
        /// 播放组队背景音乐
        /// </summary>
        public void PlayTeamMakeMusic()
        {
            // Stopping before swapping the clip restarts the track from its beginning even if the
            // same music was already playing.
            if (bgAudioSource.isPlaying)
                bgAudioSource.Stop();
            bgAudioSource.clip = bgMusic[0];
            bgAudioSource.Play();
        }

        /// <summary>
        /// 停止背景音乐
        /// </summary>
        public void StopBgMusic()
        {
            if (bgAudioSource.isPlaying)
                bgAudioSource.Stop();
        }
        /// <summary>
        /// 播放行动背景音乐
        /// </summary>
        public void PlayActionMusic()
        {
            if (bgAudioSource.isPlaying)
                bgAudioSource.Stop();
            bgAudioSource.clip = bgMusic[1];
            bgAudioSource.Play();
        }


        /// <summary>
        /// 倒计时音效
        /// </summary>
        public void PlayCountDownMusic()
        {
            // Shares the narration source, so the countdown cuts off any narration in progress. A
            // callback coroutine already started by PlayAudio still fires on its own timer.
            if (audioSource.isPlaying)
                audioSource.Stop();
            audioSource.clip = countDownTip;
            audioSource.Play();
        }

        /// <summary>
        /// 播放语音
        /// </summary>
        /// <param name="type"></param>
        /// <param name="callback">播放完成回调</param>
        public void PlayAudio(audioType type, System.Action callback = null)
        {
            if (audioSource.isPlaying)
                audioSource.Stop();
            // The enum value is used directly as the array index.
            audioSource.clip = audios[(int)type];
            audioSource.Play();

            // The callback waits 0.1 s past the clip's length: a 2.5 s clip calls back at 2.6 s.
            // The player-number overload below waits exactly the clip length.
            float length = audioSource.clip.length + 0.1f;

            StartCoroutine(AudioCallback(length, callback));
        }

        /// <summary>
        /// 播放发言语音
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="callback">播放完成回调</param>
        public void PlayAudio(int playerIndex, System.Action callback = null)
        {
            if (audioSource.isPlaying)
                audioSource.Stop();
            audioSource.clip = fayanAudio[playerIndex];
            audioSource.Play();
            float length = audioSource.clip.length;
            StartCoroutine(AudioCallback(length, callback));
        }

       
        /// <summary>
        /// 播放组合语音
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="type"></param>
        /// <param name="callback">播放完成回调</param>
        public void PlayCombineAudio(int playerIndex, audioType type, System.Action callback = null)
        {
            if (audioSource.isPlaying)
                audioSource.Stop();
            audioSource.clip = playerAudio[playerIndex];
            audioSource.Play();
            float length = audioSource.clip.length;
            // Chains two clips: the player-number clip plays now, and the coroutine overload of
            // PlayAudio starts the event clip once it ends. With a 0.8 s number clip and a 2 s
            // event clip, the event clip starts at 0.8 s and the callback runs at 2.8 s.
            StartCoroutine(PlayAudio(length, audios[(int)type], callback));
        }

        /// <summary>
        /// This private coroutine shares the PlayAudio name with the public methods and is told
        /// apart by its parameter list.
        /// </summary>
        IEnumerator PlayAudio(float length, AudioClip clip, System.Action callback)
        {
            yield return new WaitForSeconds(length);
            if (audioSource.isPlaying)
                audioSource.Stop();
            audioSource.clip = clip;
            audioSource.Play();

            length = audioSource.clip.length;

            StartCoroutine(AudioCallback(length, callback));
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so the delay stretches with Time.timeScale. A null
        /// callback just ends the coroutine.
        /// </summary>
        IEnumerator AudioCallback(float length, System.Action callback)
        {
            yield return new WaitForSeconds(length);
            if (callback != null)
            {
                callback();
            }
        }

    }
}
