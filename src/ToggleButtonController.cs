/*
 * Forwards clicks on this object's Button to one assignable callback and, separately, flips isOn
 * and swaps the Image sprite between two sprites. A click does not change isOn; callers must call
 * ChangeButtonImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButtonController : MonoBehaviour
{
    public delegate void ToggleButtonClickCallBack();


    public ToggleButtonClickCallBack _toggleButtonClickCallBack;
    public Button _toggleButton;

    public Sprite _onImage;
    public Sprite _offImage;

    public bool isOn = false;
    
    // Use this for initialization
    void Start()
    {
        // Overwrites any inspector-assigned Button with the one on this GameObject.
        _toggleButton = GetComponent<Button>();
        _toggleButton.onClick.AddListener(ToggleButtonClick);
    }

    public void ToggleButtonClick()
    {
        // A click with no callback assigned does nothing.
        if (_toggleButtonClickCallBack != null)
        {
            _toggleButtonClickCallBack();
        }


    }

    public void ChangeButtonImage()
    {
        isOn = !isOn;
        if(isOn)
        {
            GetComponent<Image>().sprite = _onImage;
        }
        else
        {
            GetComponent<Image>().sprite = _offImage;
        }
    }
}
