/*
 * Lazily located singleton for the guide notice dialog. Confirm hides the dialog and advances the
 * guide step. Cancel hides it, stops all sounds, switches the run mode to Online, and loads Login
 * when a guide cache exists, otherwise Hall.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Duel_PanelGuideNotice : MonoBehaviour
{
    private static Duel_PanelGuideNotice instance;

    public static Duel_PanelGuideNotice Instance()
    {
        if (instance == null)
        {
            // Transform.Find also reaches an inactive panel, but Canvas itself must be active for
            // GameObject.Find to locate it.
            instance = GameObject.Find("Canvas").transform.Find("PanelGuideNotice").GetComponent<Duel_PanelGuideNotice>();
        }
        return instance;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void BtnConfirm()
    {
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");

        Dismiss();
        Duel_Guide.Instance().OnStepFinish();
    }

    public void BtnCancel()
    {
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");

        Dismiss();

        Duel_AudioManager.Instance.StopAllSound();

        Duel_Game.runMode = RunMode.Online;
        if (CommonFunc.GetGuideCache() != null)
        {
            SceneManager.LoadScene("Login");
        }
        else
        {
            SceneManager.LoadScene("Hall");
        }
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
