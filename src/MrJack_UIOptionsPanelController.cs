/*
 * Settings popup with a back button and music and sound toggles. The first read of Instance adds
 * the UIOptionsPanel prefab to the top layer and caches its controller. Both settings live in
 * PlayerPrefs as the strings "true" and "false". At Start each toggle gets one click unless its
 * stored value is "false", so a missing key counts as on. The music callback starts or stops
 * background music, while the sound callback only records the preference.
 */
using UnityEngine;
using UnityEngine.UI;
using Mr_Jack;

public class MrJack_UIOptionsPanelController : MonoBehaviour {

    /// <summary>
    /// 单例锁
    /// </summary>
    private static readonly object _lockHelper = new object(); 

    /// <summary>
    /// 静态对象
    /// </summary>
    private static MrJack_UIOptionsPanelController _instance;

    /// <summary>
    /// 获取对象
    /// </summary>
    public static MrJack_UIOptionsPanelController Instance {

        // Double-checked lock: the inner null test stops a second AddUI call if two callers pass
        // the outer test together.
        get {
            if (_instance == null)
            {

                lock (_lockHelper)
                {

                    if (_instance == null)
                    {

                        GameObject UIOptionsPanelInstance = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_Top, "UIOptionsPanel", 100);

                        _instance = UIOptionsPanelInstance.GetComponent<MrJack_UIOptionsPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

    public Button _backBtn;
    public Button _musicBtn;
    public Button _soundBtn;

    void Awake()
    {
        if (CommonFunc.IsiPhoneX())
        {
            // Moves the back button 50 units right when CommonFunc reports an iPhone X.
            _backBtn.transform.localPosition += Vector3.right * 50;
        }
    }

    void Start () {
        _backBtn.onClick.AddListener(BackBtnClick);

        _musicBtn.GetComponent<Mr_Jack.ToggleButtonController>()._toggleButtonClickCallBack = MusicBtnClick;
        _soundBtn.GetComponent<Mr_Jack.ToggleButtonController>()._toggleButtonClickCallBack = SoundBtnClick;

        if (PlayerPrefs.GetString("SoundStatus", "defaultValue") != "false")
        {
            _soundBtn.GetComponent<Mr_Jack.ToggleButtonController>().ToggleButtonClick();
        }

        if (PlayerPrefs.GetString("MusicStatus", "defaultValue") != "false")
        {
            _musicBtn.GetComponent<Mr_Jack.ToggleButtonController>().ToggleButtonClick();
        }
    }

    private void BackBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // Back hides the shared popup layer and destroys this panel.
        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
        Destroy(gameObject);
    }

    private void MusicBtnClick(bool IsOn)
    {
        if (IsOn)
        {
            // When music is already "true", the method returns at once. Otherwise the preference
            // is saved in any scene, but playback starts only if the active scene is named MrJack.
            if (PlayerPrefs.GetString("MusicStatus","defaultValue") == "true")
            {
                return;
            }
            PlayerPrefs.SetString("MusicStatus", "true");
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MrJack")
            {
                MrJack_SoundManager.instance.PlayBackgroundMusic();
            }
        }
        else
        {
            // Turning music off stops it whatever the scene, unlike turning it on.
            PlayerPrefs.SetString("MusicStatus", "false");
            MrJack_SoundManager.instance.StopBackgroundMusic();
        }
    }

    private void SoundBtnClick(bool IsOn)
    {
        if (IsOn)
        {
            PlayerPrefs.SetString("SoundStatus", "true");
        }
        else
        {
            PlayerPrefs.SetString("SoundStatus", "false");
        }
    }
}
