/*
 * Drives the bottom HUD of a match. Update counts the turn timer down each frame, and
 * RefreshCountdown shows it and plays countdown beeps. OK and Cancel move a placed tile through a
 * two-step confirm, using camera zooms on CCS_TilesMgr and delayed Invoke callbacks before
 * RoundEnd hands the round to the network or runs the next local round. It also shows the flag and
 * tile counters, the hint banner and voice-chat buttons whose sprites follow GVoiceController
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCS_GameBottomDlg : MonoBehaviour {
    /// <summary>
    /// Seconds at which a beep plays, matched in order from playIndex; each entry is used once per
    /// turn.
    /// </summary>
    private int[] playCountdownTimeArray = {15, 10, 5, 4, 3, 2, 1, 0 };
    /// <summary>
    /// Remaining turn time in seconds, counted down in Update and clamped at 0.
    /// </summary>
    float fCountdown = 0;
    /// <summary>
    /// Set by SetBtnsVisible and read by OnClick_OK: 0 confirms the first placement, and 1 confirms
    /// or cancels the second step.
    /// </summary>
    int btnMode = 0;

    [SerializeField]
    private Sprite sprMicOff;
    [SerializeField]
    private Sprite sprMicOn;
    [SerializeField]
    private Sprite sprSpeakerOff;
    [SerializeField]
    private Sprite sprSpeakerOn;

    Transform transEnd;
    private CCS_TilesMgr tilesMgr;

    Text textCountdown = null;
    int playIndex = 0;

    void Start() {
        GameObject gameObjectCanvas = GameObject.Find("/Canvas");
        if (gameObjectCanvas != null) {
            transEnd = gameObjectCanvas.transform.Find("GameEnd");
        }

        GameObject gameObjectLevel = GameObject.Find("TileRoot");
        if (gameObjectLevel != null) {
            tilesMgr = gameObjectLevel.GetComponent<CCS_TilesMgr>();
        }

        textCountdown = transform.Find("TextCountDown").GetComponent<Text>();
        ResetCountdownTime();
        RefreshCountdown();
    }

    public void RefreshChatVoice() {
        var buttonMic = transform.Find("ButtonMic");
        var buttonSpeaker = transform.Find("ButtonSpeaker");
        if (CCS_Data.runMode == RunMode.Single) {
            buttonMic.gameObject.SetActive(false);
            buttonSpeaker.gameObject.SetActive(false);
        }
        // Sprites follow voice state even in Single mode, where both buttons are already hidden;
        // the Watch and replay checks below run afterwards, so they override these results.
        if (GVoiceController.Instance().GetMicStatus()) {
            buttonMic.GetComponent<Image>().sprite = sprMicOn;
        } else {
            buttonMic.GetComponent<Image>().sprite = sprMicOff;
        }
        if (GVoiceController.Instance().GetSpeakerStatus()) {
            buttonSpeaker.GetComponent<Image>().sprite = sprSpeakerOn;
        } else {
            buttonSpeaker.GetComponent<Image>().sprite = sprSpeakerOff;
        }
        // 关闭麦克风
        if (CCS_Data.runMode == RunMode.Watch) {
            buttonMic.GetComponent<Image>().sprite = sprMicOff;
        }
        // 如果是回放，关闭掉语音
        if (GameObject.Find("/Canvas/Replay") != null) {
            buttonMic.gameObject.SetActive(false);
            buttonSpeaker.gameObject.SetActive(false);
        }
    }

    public void ResetCountdownTime() {
        playIndex = 0;
        // Starts from the room's timeOut; playIndex 0 re-arms every beep for the new turn.
        fCountdown = NetManager.Instance().userData.curRoomData.timeOut;
    }

    public void StopCountdownTime() {
        // Moving playIndex past the end disables further beeps until ResetCountdownTime.
        playIndex = playCountdownTimeArray.Length;
        fCountdown = 0;
        textCountdown.text = "0s";
        // 倒计时停止后，块随机确认显示隐藏
        Transform transTile = transform.Find("ImageTile");
        if (transTile != null) {
            transTile.gameObject.SetActive(false);
        }
    }

    public void UpdateFlagCount(int nCount) {
        Text textCount = transform.Find("FlagLeftCount").GetComponent<Text>();
        // Shows remaining flags against a fixed total of 7, so 3 becomes "3/7".
        textCount.text = string.Format("{0}/7", nCount);
    }

    public void RefreshTileCount(int nCount) {
        Text textCount = transform.Find("TileLeftCount").GetComponent<Text>();
        textCount.text = nCount.ToString();
    }

    private void RefreshCountdown() {
        int nCountdown = (int)fCountdown;
        if (textCountdown != null) {
            textCountdown.text = string.Format("{0}s", (int)fCountdown);
        }
        // An entry matches only when the truncated time equals it exactly. For example, with 15.4
        // s left nCountdown is 15, the first entry matches and the next target becomes 10. The
        // index advances even when the sound is suppressed below.
        if (playIndex < playCountdownTimeArray.Length && nCountdown == playCountdownTimeArray[playIndex]) {
            playIndex++;

            // No beep plays while the game-end panel is open or a flag animation is flying.
            if (transEnd != null && transEnd.gameObject.activeSelf) {
                return;
            }
            if (tilesMgr != null && tilesMgr.IsAnimFlagFlying()) {
                return;
            }

            CCS_AudioManager.Instance().PlayExfSound(AudioType.count_down);
        }
    }

    void Update() {
        fCountdown -= Time.deltaTime;
        // Clamping at 0 lets the final 0 entry match and keeps the text from going negative.
        if (fCountdown < 0) fCountdown = 0;
        RefreshCountdown();
    }

    /// <summary>
    /// Mode 0 shows only OK, mode 1 shows OK and Cancel, and any other mode hides both; bVisible
    /// false hides both in every mode.
    /// </summary>
    public void SetBtnsVisible(bool bVisible, int mode = 0) {
        btnMode = mode;
        GameObject gameObjectCanvas = GameObject.Find("/Canvas");
        if (gameObjectCanvas) {
            bool bOk = false;
            bool bCancel = false;
            switch (mode) {
                case 0:// 共放置一次块
                    bOk = bVisible;
                    break;
                case 1:// 共放置二次块后，可以确认
                    bOk = bVisible;
                    bCancel = bVisible;
                    break;
            }
            gameObjectCanvas.transform.Find("GameBottom/ButtonOK").gameObject.SetActive(bOk);
            gameObjectCanvas.transform.Find("GameBottom/ButtonCancel").gameObject.SetActive(bCancel);
        }
    }

    public void SetBtnsGrey(bool bGrey) {
        GameObject gameObjectCanvas = GameObject.Find("/Canvas");
        if (gameObjectCanvas == null) {
            return;
        }
        // bGrey is passed straight to interactable, so SetBtnsGrey(false) makes both buttons
        // unclickable.
        gameObjectCanvas.transform.Find("GameBottom/ButtonOK").GetComponent<Button>().interactable = bGrey;
        gameObjectCanvas.transform.Find("GameBottom/ButtonCancel").GetComponent<Button>().interactable = bGrey;
    }

    public void OnClick_OK() {
        CCS_AudioManager.Instance().PlayExfSound(AudioType.btn_click);
        // The click sound plays before this check, so a press while bCameraIsON is false is heard
        // but ignored.
        if (!CCS_CameraController.bCameraIsON){
            return;
        }

        switch (btnMode) {
            case 0:
                {
                    // 隐藏按钮
                    SetBtnsVisible(false, btnMode);

                    CCS_TilesMgr levelBase = GameObject.Find("TileRoot").GetComponent<CCS_TilesMgr>();
                    levelBase.FinishNewTile();
                    // When GoNextStepFlag is true, the flow waits 0.3 s for CameraZoomInOver,
                    // which re-shows the buttons in mode 1 for the second confirmation; otherwise
                    // the round ends at once.
                    if (levelBase.GoNextStepFlag()) {
                        // 摄像机运镜-拉近
                        levelBase.ZoomInCamera();
                        // Invoke finds the method by name, so renaming CameraZoomInOver or
                        // CameraZoomOutOver silently stops these callbacks.
                        Invoke("CameraZoomInOver", 0.3f);
                    } else {
                        RoundEnd();
                    }
                    break;
                }
            case 1:
                {
                    // 隐藏按钮
                    if (CCS_Data.runMode==RunMode.Single) {
                        SetBtnsVisible(false, btnMode);
                    } else if (CCS_Data.runMode == RunMode.Online) {
                        // Online only greys the buttons instead of hiding them; other modes leave
                        // them as they are.
                        SetBtnsGrey(false);
                    }
                    // 摄像机运镜-拉远
                    GameObject.Find("TileRoot").GetComponent<CCS_TilesMgr>().ZoomOutCamera();
                    Invoke("CameraZoomOutOver", 0.3f);
                    break;
                }
        }
        if (CCS_Data.runMode == RunMode.Tutorial) {
            GameObject gameObjectTutorial = GameObject.Find("/Canvas/Tutorial");
            if (gameObjectTutorial != null) {
                // The tutorial switches btnMode itself because CameraZoomInOver returns early in
                // Tutorial mode and never calls SetBtnsVisible(true, 1).
                if (btnMode == 0) {
                    btnMode = 1;
                    gameObjectTutorial.GetComponent<CCS_Tutorial>().GoNextStep(6);
                } else {
                    gameObjectTutorial.GetComponent<CCS_Tutorial>().GoNextStep(8);
                }
            }
        }
    }

    void CameraZoomInOver() {
        if (CCS_Data.runMode == RunMode.Tutorial) {
            return;
        }
        SetBtnsVisible(true, 1);
    }

    void CameraZoomOutOver() {
        RoundEnd();
    }

    /// <summary>
    /// Online sends the placed tile and the user id. Single places the border, scores the last
    /// round, starts the next and resets the timer and tile counter. Test only scores and restarts.
    /// Other modes do nothing here.
    /// </summary>
    private void RoundEnd() {
        CCS_TilesMgr tilesMgr = GameObject.Find("TileRoot").GetComponent<CCS_TilesMgr>();
        switch (CCS_Data.runMode) {
            case RunMode.Online:
                // Online and Single do nothing when there is no new tile; Test has no such check.
                if (tilesMgr.NewTile != null) {
                    CCS_TileController tileCtrl = tilesMgr.NewTile.GetComponent<CCS_TileController>();
                    NetManager.Instance().netSendMsg.ccs.Send_GameRoundPrepareEnd(tileCtrl, NetManager.Instance().userData.userid);
                }
                break;
            case RunMode.Single:
                if (tilesMgr.NewTile != null) {
                    tilesMgr.NewTile.GetComponent<CCS_TileController>().PlaceBorder(0);
                    tilesMgr.CalcLastRoundData(false);
                    tilesMgr.RoundStart(); 

                    GameObject gameObjectBottom = GameObject.Find("/Canvas/GameBottom");
                    if (gameObjectBottom != null) {
                        var gameBottom = gameObjectBottom.GetComponent<CCS_GameBottomDlg>();
                        gameBottom.ResetCountdownTime();
                        // For example, GetCurTileIndex 10 with maxTileCount 72 gives nCurTileIndex
                        // 9 and a counter of 72 - 1 - 9 = 62.
                        int nCurTileIndex = tilesMgr.GetCurTileIndex()-1;
                        gameBottom.RefreshTileCount(tilesMgr.maxTileCount - 1 - nCurTileIndex);
                    }
                }
                break;
            // 非联网，每轮直接计算每轮得分
            case RunMode.Test:
                tilesMgr.CalcLastRoundData(false);
                tilesMgr.RoundStart();
                break;
        }
    }

    public void OnClick_Cancel() {
        CCS_AudioManager.Instance().PlayExfSound(AudioType.btn_click);
        CCS_TilesMgr tilesMgr = GameObject.Find("TileRoot").GetComponent<CCS_TilesMgr>();
        tilesMgr.RevertToPlaceNewTile();
        // 拉远摄像机：新块放置后，重新摆块
        tilesMgr.ZoomOutCamera();
    }

    public void UpdateHintBG(bool visible, string strHint = "") {
        Transform transHintBG = GameObject.Find("/Canvas").transform.Find("HintBG");
        if (transHintBG != null) {
            transHintBG.gameObject.SetActive(visible);
            if (visible) {
                var text = transHintBG.GetComponentInChildren<Text>();
                // An empty strHint keeps whatever text the banner already had.
                if (strHint.Length>0) {
                    text.text = strHint;
                }
            }
        }
    }

    public void OnClick_TileLibrary() {
        if (CCS_Data.runMode == RunMode.Tutorial) {
            return;
        }
        GameObject.Find("/Canvas").transform.Find("TileLibrary").gameObject.SetActive(true);
    }

    public void OnClick_Mic() {
        // SwitchMic's return value is taken as the new mic state and picks the sprite;
        // OnClick_Speaker does the same for the speaker.
        bool bRet = GVoiceController.Instance().SwitchMic();
        if (bRet) {
            transform.Find("ButtonMic").GetComponent<Image>().sprite = sprMicOn;
        } else {
            transform.Find("ButtonMic").GetComponent<Image>().sprite = sprMicOff;
        }
    }

    public void OnClick_Speaker() {
        bool bRet = GVoiceController.Instance().SwitchSpeaker();
        if (bRet) {
            transform.Find("ButtonSpeaker").GetComponent<Image>().sprite = sprSpeakerOn;
        } else {
            transform.Find("ButtonSpeaker").GetComponent<Image>().sprite = sprSpeakerOff;
        }
    }

    public void OnClick_Chat() {
        string parentPath = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(parentPath);
    }
}
