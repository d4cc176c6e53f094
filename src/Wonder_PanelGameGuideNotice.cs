/*
 * Tutorial start prompt, found lazily under the Canvas. Confirming begins the guide at step 0.
 * Cancelling switches to online mode, leaves the room and returns to the Hall scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Wonder_PanelGameGuideNotice : MonoBehaviour
{
    private static Wonder_PanelGameGuideNotice instance;
    public static Wonder_PanelGameGuideNotice Instance()
    {
        if (instance == null)
        {
            // Transform.Find can reach the panel even while it is inactive; the result is cached
            // after the first lookup.
            instance = GameObject.Find("Canvas").transform.Find("PanelGuideNotice").GetComponent<Wonder_PanelGameGuideNotice>();
        }
        return instance;
    }


    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void BtnConfirm()
    {
        Dismiss();
        Wonder_GameGuide.Instance().OnStepFinish(Wonder_GameGuide.GuideStep.STEP_0);
    }

    public void BtnCancel()
    {
        Dismiss();
        // Run mode is reset before leaving, so the Hall scene no longer sees tutorial mode.
        Wonder_Game.runMode = RunMode.Online;
        NetManager.Instance().RequestLeaveRoom();

        SceneManager.LoadScene("Hall");
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
