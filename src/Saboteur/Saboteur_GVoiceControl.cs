/*
 * Plays the game's sound effects and background music and drives the microphone and speaker toggle
 * buttons. It uses three AudioSource components on the same GameObject, chosen by component order,
 * for process cues, button clicks and looping background music. On Start it reads the voice
 * controller's mic and speaker state to pick each button's sprite, wires both buttons, and passes
 * the root controller's RefreshSpeakerStatus to InitCallback. Process and click playback stop
 * whatever is playing on that source and start the new clip. A coroutine then runs an optional
 * callback 0.1 s after the clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// 管理麦克风与音效
    /// </summary>
    public class Saboteur_GVoiceControl : MonoBehaviour
    {
        public AudioClip[] processAudio;
        [Space]
        public AudioClip[] clickAudio;
        [Space]
        public AudioClip[] bgAudio;
        [Space]
        public AudioClip countDownTip;
        [Space]
        public Transform micBtn;
        public Transform speakerBtn;
        [Space]
        public Sprite[] micBtnBgs;
        [Space]
        public Sprite[] speakerBtnBgs;

        /// <summary>
        /// Set in Init. If it is null, Init returns early, so the mic and speaker buttons get no
        /// listeners.
        /// </summary>
        private GVoiceController gvoice;

        private AudioSource processAudioSource;//流程音效
        private AudioSource clickAudioSource;//按钮点击音效
        private AudioSource bgAudioSource;//背景音乐



        void Start()
        {
            Init();
        }

        private void Init()
        {
            gvoice = GVoiceController.Instance();
            // At least three AudioSource components are needed, or the indexing below throws.
            // Element 0 plays process cues, 1 plays clicks and 2 plays music, so the component
            // order on the object decides which source plays what.
            var asArr = GetComponents<AudioSource>();
            processAudioSource = asArr[0];
            clickAudioSource = asArr[1];
            bgAudioSource = asArr[2];

            // The sources are assigned before this check, so sound playback still works when the
            // voice controller is missing.
            if (gvoice == null)
            {
                Debug.LogWarning("Gvoice is null");
                return;
            }

            // Sprite index 0 means enabled and 1 means disabled; SwitchMic and SwitchSpeaker use
            // the same rule.
            if (gvoice.GetMicStatus())
            {
                micBtn.GetComponent<Image>().sprite = micBtnBgs[0];
            }
            else
            {
                micBtn.GetComponent<Image>().sprite = micBtnBgs[1];
            }

            if (gvoice.GetSpeakerStatus())
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[0];
            }
            else
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[1];
            }

            micBtn.GetComponent<Button>().onClick.AddListener(OnClick_MicBtn);
            speakerBtn.GetComponent<Button>().onClick.AddListener(OnClick_SpeakerBtn);
            // Only reached when gvoice is non-null.
            GVoiceController.Instance().InitCallback(Saboteur_GameRootControl.Instance().RefreshSpeakerStatus);
        }

        private void OnClick_SpeakerBtn()
        {
            // In any other run mode the click does nothing and the sprite keeps its state from
            // Init.
            if (Saboteur_GameData.Instance().runMode == RunMode.Online)
            {
                SwitchSpeaker();
            }
        }

        private void OnClick_MicBtn()
        {
            if (Saboteur_GameData.Instance().runMode == RunMode.Online)
            {
                SwitchMic();
            }
        }

        private void SwitchMic()
        {
            // The value SwitchMic returns is used directly as the new mic state to pick the
            // sprite.
            if (gvoice.SwitchMic())
            {
                micBtn.GetComponent<Image>().sprite = micBtnBgs[0];
            }
            else
            {
                micBtn.GetComponent<Image>().sprite = micBtnBgs[1];
            }
        }

        private void SwitchSpeaker()
        {

            // The speaker is toggled first, then its state is read back with GetSpeakerStatus to
            // choose the sprite.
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
        /// 点击按钮音效
        /// </summary>
        /// <param name="type"></param>
        /// <param name="callback">回调 传null（播放完时间回调）</param>
        public void PlayClickAudio(clickAudioType type, System.Action callback = null)
        {
            // A new click cuts off one still playing on the same source. The earlier coroutine is
            // not stopped, so its callback still fires on its own schedule.
            if (clickAudioSource.isPlaying)
            {
                clickAudioSource.Stop();
            }
            // The enum value is cast to an array index, so clickAudio must be ordered like
            // clickAudioType.
            clickAudioSource.clip = clickAudio[(int)type];
            clickAudioSource.Play();

            // Example: a 1.5 s clip runs its callback after 1.6 s. WaitForSeconds uses scaled
            // time, so a timeScale of 0 holds the callback back.
            float length = clickAudioSource.clip.length + 0.1f;
            StartCoroutine(AudioCallback(length, callback));
        }

        /// <summary>
        /// 流程音效
        /// </summary>
        /// <param name="type"></param>
        /// <param name="callback">回调 传null（播放完时间回调）</param>
        public void PlayProcessAudio(processAudioType type, System.Action callback = null)
        {
            if (processAudioSource.isPlaying)
            {
                processAudioSource.Stop();
            }
            // The enum value indexes processAudio, so the array order must match processAudioType.
            processAudioSource.clip = processAudio[(int)type];
            processAudioSource.Play();

            float length = processAudioSource.clip.length + 0.1f;
            StartCoroutine(AudioCallback(length, callback));
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        public void PlayerBgAudio(System.Action callback = null)
        {
            // Music that is already playing is left alone, so repeated calls do not restart it.
            if (bgAudioSource.isPlaying)
            {
                return;
            }
            else
            {
                // Always the first clip, set to loop until StopBgAudio.
                bgAudioSource.clip = bgAudio[0];
                bgAudioSource.loop = true;
                bgAudioSource.Play();
            }
        }
        /// <summary>
        /// 播放回调
        /// </summary>
        /// <param name="length">音效长度</param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        private IEnumerator AudioCallback(float length, System.Action callback)
        {
            yield return new WaitForSeconds(length);
            if (callback != null)
            {
                callback();
            }
        }

        //sabo--停止播放背景音乐
        internal void StopBgAudio()
        {
            if (bgAudioSource.isPlaying)
            {
                bgAudioSource.Stop();
            }
            // The clip is cleared even when nothing was playing. The next PlayerBgAudio call
            // assigns bgAudio[0] again.
            bgAudioSource.clip = null;
        }
    }
}
