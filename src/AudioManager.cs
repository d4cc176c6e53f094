/*
 * Plays the button click sound through one persistent instance. Instance() builds it from the
 * Resources prefab on first use, and Awake sets the static field during that Instantiate call.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField]
    AudioClip btn_click;
      
    AudioSource efxSource;

    private static AudioManager instance;

    public static AudioManager Instance()
    {
        if (instance == null)
        {
            Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/AudioManager"));
        }
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;            
        }
        else if (instance != this)
        {
            // A second copy destroys itself, so only the first instance's AudioSource plays.
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        efxSource = gameObject.GetComponent<AudioSource>();
    }

    public void PlayBtnClick()
    {
        // Plays nothing when the user's audio switch is off.
        if(NetManager.Instance().userData.audioSwitcher)
        {
            efxSource.PlayOneShot(btn_click, 1.0f);
        }
    }
}
