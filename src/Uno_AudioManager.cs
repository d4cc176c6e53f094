/*
 * Plays background music and up to three overlapping sound effects. Start fades music in from
 * silence to volume 0.6 over four seconds when the user's music switch is on, and stops it
 * otherwise. PlaySound hands the clip to the first idle effect source.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//声音全局控制单例
public class Uno_AudioManager : MonoBehaviour
{
	public enum ClipType {
		
		eFirstDraw,
		eCast,
		eDraw,
		eReverse,
		eSkip,
		eDraw2,
		eGeneral,
        eKing,
        eChooseColor,
        eYourTurn,
        eWin,
        eLose,
		eCountdown5,
		eCountdown10,
        eUno,
        eNoUno,
        eChanllenge,
        eNoChanllenge,
		eRevealCard,
		eNone,
	}

	[SerializeField]
	AudioSource musicSource;

	[SerializeField]
	AudioSource efxSource;

    [SerializeField]
    AudioSource efxSource2;

    [SerializeField]
    AudioSource efxSource3;

	[SerializeField]
    AudioClip[] clips;

    void Start()
    {
        if(!NetManager.Instance().userData.musicSwitcher)
		{
			musicSource.Stop();
		}
		else
		{
			musicSource.volume = 0;
			musicSource.DOFade(0.6f,4);
		}
    }

    public void StopBackgroundMusic()
    {
        musicSource.Stop();
    }

	public void PlaySound(ClipType clipType)
	{
        // eNone marks the end of the playable values, and each enum value indexes clips directly,
        // so clips must follow the enum order: eSkip plays clips[4].
        if (clipType < 0 || clipType >= ClipType.eNone)
            return;

        // Sources are tried in order; when all three are busy the sound is dropped rather than
        // cutting one off.
        if(!efxSource.isPlaying)
        {
            efxSource.clip = clips[(int)clipType];
            efxSource.Play();
        }else if(!efxSource2.isPlaying)
        {
            efxSource2.clip = clips[(int)clipType];
            efxSource2.Play();
        }else if(!efxSource3.isPlaying)
        {
            efxSource3.clip = clips[(int)clipType];
            efxSource3.Play();
        }
	}
}
