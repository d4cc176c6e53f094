/*
 * Drives the voice-chat buttons and the game's three audio channels. On Start it takes the first
 * three AudioSources on this object for process sounds, clicks and background audio. If a voice
 * controller exists, it then forces mic and speaker off, wires the two buttons and registers a
 * speaker-status callback with the game root. The button handlers act only while the game state is
 * PLAY, and the Open and Close methods toggle only when the current state differs. Every change
 * updates the button sprite, with index 0 for on and 1 for off. The Play methods stop the
 * channel's current clip, start the new one and run an optional callback after it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_GVoiceControl : MonoBehaviour
    {
        /// <summary>
        /// Each array is indexed by the matching enum cast to int, so the order set in the
        /// Inspector must follow the enum order.
        /// </summary>
        public AudioClip[] processAudio;
        [Space]
        public AudioClip[] clickAudio;
        [Space]
        public AudioClip[] bgAudio;
        [Space]
        public AudioClip[] bgMusic;
        [Space]
        public AudioClip countDownTip;
        [Space]
        public Transform micBtn;
        public Transform speakerBtn;
        [Space]
        public Sprite[] micBtnBgs;
        [Space]
        public Sprite[] speakerBtnBgs;

        GVoiceController gvoice;

        AudioSource processAudioSource;
        AudioSource clickAudioSource;
        AudioSource bgAudioSource;

        void Start()
        {
            Init();
        }

        void Init()
        {
            gvoice = GVoiceController.Instance();

            var audioSources = GetComponents<AudioSource>();

            // The object must carry at least three AudioSources, and their component order decides
            // which channel each one becomes.
            processAudioSource = audioSources[0];

            clickAudioSource = audioSources[1];

            bgAudioSource = audioSources[2];

            // The sources are assigned before this check, so the Play methods still work without
            // voice, but the buttons are never wired.
            if (gvoice == null)
            {
                Debug.LogWarning("Gvoice is null");
                return;
            }

            CloseMic();

            CloseSpeaker();

            micBtn.GetComponent<Button>().onClick.AddListener(OnClick_MicBtn);

            speakerBtn.GetComponent<Button>().onClick.AddListener(OnClick_SpeakerBtn);

            GVoiceController.Instance().InitCallback(MillionsOfDollars_GameRootControl.Instance().RefreshSpeakerStatus);
        }

        void OnClick_SpeakerBtn()
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GEnum.gameState.PLAY)
            {
                Debug.Log("现在不允许发言");
                return;
            }
            SwitchSpeaker();
        }

        void OnClick_MicBtn()
        {
            if (MillionsOfDollars_Data.Instance().gameState != (int)GEnum.gameState.PLAY)
            {
                Debug.Log("现在不允许打开语音");
                return;
            }
            SwitchMic();
        }

        void SwitchMic()
        {
            // The controller's SwitchMic return value is taken as the new mic state, with true
            // meaning open.
            if (gvoice.SwitchMic())
            {
                Debug.Log("------mic is open");
                micBtn.GetComponent<Image>().sprite = micBtnBgs[0];
            }
            else
            {
                Debug.Log("------mic is close");
                micBtn.GetComponent<Image>().sprite = micBtnBgs[1];
            };
        }

        void SwitchSpeaker()
        {
            // The speaker toggle's return value is not used here, so the state is read back
            // afterwards.
            gvoice.SwitchSpeaker();
            //speaker is open ?
            if (gvoice.GetSpeakerStatus())
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[0];
            }
            else
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[1];
            }
        }

        public void OpenMic()
        {
            Debug.Log("open mic before : " + gvoice.GetMicStatus());
            if (gvoice.GetMicStatus())
            {
                // When the mic is already open, only the sprite is refreshed, so it matches the
                // real state.
                micBtn.GetComponent<Image>().sprite = micBtnBgs[0];
                Debug.Log("open mic after : " + gvoice.GetMicStatus());
                return;
            }
            SwitchMic();
        }

        public void CloseMic()
        {
            Debug.Log("close mic before : " + gvoice.GetMicStatus());
            if (gvoice.GetMicStatus())
            {
                SwitchMic();
                Debug.Log("close mic after : " + gvoice.GetMicStatus());
            }
        }

        public void OpenSpeaker()
        {
            Debug.Log("open speaker before : " + gvoice.GetSpeakerStatus());
            //speaker is open ?
            if (gvoice.GetSpeakerStatus())
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[0];
                Debug.Log("open speaker after : " + gvoice.GetSpeakerStatus());
                return;
            }
            SwitchSpeaker();
        }

        public void CloseSpeaker()
        {
            Debug.Log("close speaker before : " + gvoice.GetSpeakerStatus());
            //speaker is open ?
            if (gvoice.GetSpeakerStatus())
            {
                SwitchSpeaker();
                Debug.Log("close speaker after : " + gvoice.GetSpeakerStatus());
            }
        }

        public void PlayTeamMakeMusic()
        {
            if (bgAudioSource.isPlaying) bgAudioSource.Stop();
            // Background music and PlayerBgAudio share one source, so starting either one replaces
            // the other.
            bgAudioSource.clip = bgMusic[(int)bgMusicType.Team];
            bgAudioSource.Play();
        }

        public void PlayActionMusic()
        {
            if(bgAudioSource.isPlaying) bgAudioSource.Stop();
            bgAudioSource.clip = bgMusic[(int)bgMusicType.Action];
            bgAudioSource.Play();
        }

        public void PlayClickAudio(clickAudioType type, Action callback = null)
        {
            if (clickAudioSource.isPlaying) clickAudioSource.Stop();
            clickAudioSource.clip = clickAudio[(int)type];
            clickAudioSource.Play();
            // The callback fires 0.1 s after the clip's length, so a 2 s clip calls back at 2.1 s.
            // Stopping or replacing the clip does not cancel that wait, so a callback from an
            // earlier call still runs.
            float time = clickAudioSource.clip.length + 0.1f;
            StartCoroutine(AudioCallback(time, callback));
        }

        public void PlayProcessAudio(processAudioType type, Action callback = null)
        {
            if (processAudioSource.isPlaying) processAudioSource.Stop();
            processAudioSource.clip = processAudio[(int)type];

            processAudioSource.Play();

            float time = processAudioSource.clip.length + 0.1f;

            StartCoroutine(AudioCallback(time, callback));
        }

      public void PlayerBgAudio(bgAudioType type, Action callback = null)
        {
            if (bgAudioSource.isPlaying) bgAudioSource.Stop();
            bgAudioSource.clip = bgAudio[(int)type];
            bgAudioSource.Play();
            float time = bgAudioSource.clip.length + 0.1f;

            StartCoroutine(AudioCallback(time, callback));
        }

        IEnumerator AudioCallback(float length, Action callback)
        {
            yield return new WaitForSeconds(length);

            callback?.Invoke();
        }

        internal void StopBgAudio()
        {
            if (bgAudioSource.isPlaying) bgAudioSource.Stop();
            bgAudioSource.clip = null;
        }
    }
}
