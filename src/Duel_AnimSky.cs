/*
 * Flashes a lightning object and plays a thunder sound first at 10 seconds, then every 90 seconds,
 * hiding the object one second after each flash.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_AnimSky : MonoBehaviour
{
    public GameObject lightGameObject;
    public AudioSource thunderAudio;
    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("StartToLight", 10, 90);
    }
    private void StartToLight() {
        lightGameObject.SetActive(true);
        Duel_AudioManager.Instance.PlaySelfAudioSourceOneShot(thunderAudio);
        Invoke("LightFinish",1);
    }

    private void LightFinish()
    {
        lightGameObject.SetActive(false);
    }
}
