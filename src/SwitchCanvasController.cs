/*
 * Shows the portrait or landscape canvas, chosen by SwitchScene.IsVertical from nextSceneName.
 * Awake activates only the matching canvas and sets the screen orientation. Start begins the
 * SwitchDlg animation on that canvas, and ReturnHall cancels through the same SwitchDlg.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchCanvasController : MonoBehaviour
{
    [SerializeField] private Transform canvasVertical;
    [SerializeField] private Transform canvasHorizontal;
    
    void Awake()
    {
        var isVertical = SwitchScene.IsVertical();
        canvasVertical.gameObject.SetActive(isVertical);
        canvasHorizontal.gameObject.SetActive(!isVertical);
        // Awake runs before Start, so the orientation and active canvas are already set when the
        // animation starts.
        if (isVertical)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        else
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }
    
    void Start()
    {
        if (SwitchScene.IsVertical())
        {
            canvasVertical.Find("ImageVertical").GetComponent<SwitchDlg>().StartAnim();
        }
        else
        {
            canvasHorizontal.Find("ImageHorizontal").GetComponent<SwitchDlg>().StartAnim();
        }
    }
    
    public void ReturnHall()
    {
        if (SwitchScene.IsVertical())
        {
            canvasVertical.Find("ImageVertical").GetComponent<SwitchDlg>().CancelGame();
        }
        else
        {
            canvasHorizontal.Find("ImageHorizontal").GetComponent<SwitchDlg>().CancelGame();
        }
    }
}
