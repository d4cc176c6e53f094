/*
 * Pop-up shown at tutorial step 0 that either starts the guided match or backs out of it. Confirm
 * closes it and tells MNL_GameGuide the step is finished, which builds the fake players. Cancel
 * stops all sound, sets the run mode back to Online, requests leaving the room and loads the Login
 * or Hall scene.
 */
using Manila;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MNL_PanelGameGuideNotice : MonoBehaviour {
    private static MNL_PanelGameGuideNotice instance;
    public static MNL_PanelGameGuideNotice Instance() {
        if (instance == null) {
            // Found through Transform.Find under Canvas, which also reaches an inactive panel;
            // GameObject.Find only returns active objects.
            instance = GameObject.Find("Canvas").transform.Find("PanelGuideNotice").GetComponent<MNL_PanelGameGuideNotice>();
        }
        return instance;
    }

    // 显示弹窗
    public void Show() {
        this.gameObject.SetActive(true);
    }

    // 确定
    public void BtnConfirm() {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        Dismiss();
        MNL_GameGuide.Instance().OnStepFinish();
    }

    // 取消
    public void BtnCancel() {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        Dismiss();
        AudioManager_Manila.Instance.StopAllSound();
        // The mode is reset before the scene change, so Tutorial-only branches such as the guide's
        // steps stop acting.
        MNL_MainGame.mode = RunMode.Online;
        NetManager.Instance().RequestLeaveRoom();

        // 如果是从登录界面进来的
        if (CommonFunc.GetGuideCache() != null) {
            SceneManager.LoadScene("Login");
            return;
        }
        SceneManager.LoadScene("Hall");
    }

    // 关闭弹窗
    public void Dismiss() {
        this.gameObject.SetActive(false);
    }
}
