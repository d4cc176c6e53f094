/*
 * Drives replay playback. Recorded network messages from userData.replayNetMsgList are fed one at
 * a time into netRecvMsg.RecvMessageInGame, with play, pause, step, 4x speed, progress and
 * countdown display, plus likes and flying comments for recommended records. StartPlay must run
 * first, because it sets list, the start index and the per-game interval. Most games are stepped
 * from Update through PlayMsgInside, and each message can change the delay. Games that set
 * bReadyPlayNetMsg get only their first message from Update; later messages arrive when
 * PlayReplayMsgByGame or LaterRunReplayMsg is called from outside. index always points at the next
 * message, and GetCurStep, which is one less, is the step shown and sent with likes and comments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReplayDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject play;

    [SerializeField]
    private GameObject pause; 

    [SerializeField]
    private Button next;

    [SerializeField]
    private Text num;

    [SerializeField]
    private Image progress;

    [SerializeField]
    private GameObject progressHandle;

    [SerializeField]
    private Image countDown;

    [SerializeField]
    private GameObject commentRoot;

    [SerializeField]
    private BarrageDlg barrageDlg;

    [SerializeField]
    private GameObject recommendBtnRoot;

    [SerializeField]
    private Image imgCurtain;

    [SerializeField]
    private Sprite sprCurtainOpen;

    [SerializeField]
    private Sprite sprCurtainClose;

    [SerializeField]
    private Image imgSpeed;

    [SerializeField]
    private Sprite sprSpeed4;

    [SerializeField]
    private Sprite sprSpeed1;

    [SerializeField]
    private Image imgSupport;

    [SerializeField]
    private Sprite sprSupported;

    /// <summary>
    /// Seconds between messages. StartPlay sets it per game, and ChangeIntervalByCode or
    /// PlayReplayMsgByGame can change it per message.
    /// </summary>
    private float interval = 2.5f;
    /// <summary>
    /// Interval passed when Update plays the first message of games that set bReadyPlayNetMsg.
    /// </summary>
    private float firstIntervalByGame = 0;
    private bool bPause;
    private int index;
    /// <summary>
    /// Value of fTime when the current interval started; fTime adds up scaled frame time, so 4x
    /// speed shortens real waits.
    /// </summary>
    private float fLastPlayTime;
    private float fTime;
    private List<string> list;
    /// <summary>
    /// PlayMsgInside stops at this index unless it is asked for the end message.
    /// </summary>
    private int nLoopMsgCount;
    private bool bReadyPlayNetMsg;
    private bool bSpeed4Time;
    public static bool bGoBackLogin;
    List<RecommendRecordInfo.Comment> commentList;

    void Awake()
    {
        commentList = new List<RecommendRecordInfo.Comment>();
    }

    public void OnClick_Support()
    {
        var recordid = NetManager.Instance().userData.curRecommendRecordInfo.recordid;
        if (recordid < 0)
        {
            return;
        }
        imgSupport.sprite = sprSupported;
        // The like is tagged with the step currently on screen.
        int step = GetCurStep();
        WebSendMessage.Instance().SendAddGameRecordSupport(recordid, step);
    }

    public void OnClick_SwitchCurtain()
    {
        bool bAct = barrageDlg.gameObject.activeSelf;
        barrageDlg.gameObject.SetActive(!bAct);
        // The curtain sprite shows closed after the barrage is hidden and open after it is shown.
        imgCurtain.sprite = bAct ? sprCurtainClose : sprCurtainOpen;
    }

    public void OnClick_Comment()
    {
        commentRoot.SetActive(true);
        // Playback pauses while the comment box is open; SendComment resumes it.
        OnClick_Pause();
    }

    public void SendComment(string comment)
    {
        if (string.IsNullOrEmpty(comment))
        {
            return;
        }
        var recordid = NetManager.Instance().userData.curRecommendRecordInfo.recordid;
        if (recordid < 0)
        {
            return;
        }
        int step = GetCurStep();
        WebSendMessage.Instance().SendAddGameRecordComment(recordid, step, comment);        
        // The user's own comment flies on screen at once, using the user's VIP flag.
        barrageDlg.FlyOneComment(comment, NetManager.Instance().userData.isvip, true);
        commentRoot.SetActive(false);
        OnClick_Play();
    }

    public void OnClick_Return()
    {
        CommonFunc.ReturnSceneFromReplay();
    }

    public void OnClick_Restart()
    {
        play.SetActive(true);
        pause.SetActive(false);
        CommonFunc.ReplayStart();
    }

    public void OnClick_Play()
    {
        bPause = false;
        play.SetActive(false);
        pause.SetActive(true);
        // Next stays disabled during playback; Update enables it once an interval passes while
        // paused.
        next.interactable = false;
        // For games driven from outside, resuming plays the next message at once through
        // PlayMsgInside.
        if (bReadyPlayNetMsg)
        {
            PlayMsgInside();
        }
    }

    public void OnClick_Pause()
    {
        bPause = true;
        play.SetActive(true);
        pause.SetActive(false);
    }

    public void OnClick_PlayNext()
    {
        next.interactable = false;
        // Restarting the timer makes Update wait a full interval after the manual step.
        fLastPlayTime = fTime;
        PlayMsgInside();
    }

    public void StartPlay()
    {
        HideButtons();
        GameStart();
        bPause = false;
        // index is 1 during RefreshProgress so the display starts at step 0. It is then set to 2,
        // so list[2] is the first message played, and list[0] and list[1] are not played here.
        index = 1;
        fLastPlayTime = 0;
        fTime = 0;
        list = NetManager.Instance().userData.replayNetMsgList;
        nLoopMsgCount = list.Count;
        // Games in the fixed-interval cases play every message from Update. Stones, Bricks, Gizmos
        // and Stockpile instead set bReadyPlayNetMsg and firstIntervalByGame and keep the interval
        // they had.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Carcassonne:
                interval = 3f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.Duel:
                interval = 3f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.Stones:
                bReadyPlayNetMsg = true;
                firstIntervalByGame = 1f;
                break;
            case GameType.Bricks:
                bReadyPlayNetMsg = true;
                firstIntervalByGame = 1f;
                break;
            case GameType.CatanIsland:
                interval = 3f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.BearsPark:
                interval = 3f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.Dominion:
                interval = 3f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.Citadels:
                interval = 5f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.Uno:
                interval = 0.5f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.Gizmos:
                bReadyPlayNetMsg = true;
                firstIntervalByGame = 0.5f;
                break;
            case GameType.Stockpile:
                bReadyPlayNetMsg = true;
                firstIntervalByGame = 1f;
                break;
            default:
                interval = 3f;
                nLoopMsgCount = list.Count;
                break;
        }
        play.SetActive(false);
        pause.SetActive(true);
        next.interactable = false;
        RefreshProgress();
        index = 2;
    }

    void HideButtons()
    {
        var bRecommend = NetManager.Instance().userData.curRecommendRecordInfo.recordid > 0;
        recommendBtnRoot.SetActive(bRecommend);
        barrageDlg.gameObject.SetActive(bRecommend);
    }

    void GameStart()
    {
        GameType t = (GameType)NetManager.Instance().userData.gameid;
        if (t == GameType.Carcassonne)
        {
            NetRecvMsgCarcassonne carcassonne = null;
            if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
            {
                carcassonne = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
            }
            if (carcassonne != null)
            {
                carcassonne.NetGameStart(true);
            }
        }
    }

    void Update()
    {
        fTime += Time.deltaTime;

        // After interval seconds the timer restarts; in between, the countdown fills from 0 to 1.
        // For example, with an interval of 3 and 1.5 seconds elapsed, the fill is 0.5.
        if (fTime - fLastPlayTime > interval)
        {
            fLastPlayTime = fTime;
            if (index < list.Count)
            {
                countDown.fillAmount = 1;
                // While paused, the end of each interval enables Next and leaves the countdown
                // full.
                if (bPause && !next.IsInteractable())
                {
                    next.interactable = true;
                }
            }

            if (bPause)
            {
                return;
            }
            if (!bReadyPlayNetMsg)
            {
                PlayMsgInside();
            }
            // Only the message at index 2 is started here; once index has moved on, this branch
            // stays idle.
            if (bReadyPlayNetMsg && index == 2)
            {
                PlayReplayMsgByGame(firstIntervalByGame);
            }
        }
        else if (index < list.Count)
        {
            // When paused with a full bar, the countdown stays full instead of restarting from 0.
            if (bPause && Math.Abs(countDown.fillAmount - 1f) <= 0.001f)
                return;
            countDown.fillAmount = (fTime - fLastPlayTime) / interval;
        }
    }

    /// <summary>
    /// With bEndMsg it jumps to the last message regardless of nLoopMsgCount; otherwise it stops at
    /// nLoopMsgCount.
    /// </summary>
    void PlayMsgInside(bool bEndMsg = false)
    {
        if (bEndMsg)
        {
            index = list.Count - 1;
        }
        else
        {
            if (index >= nLoopMsgCount)
                return;
        }
        NetManager.Instance().netRecvMsg.RecvMessageInGame(list[index]);
        // ChangeIntervalByCode reads list[index] before index advances, so the wait before the
        // next message depends on the message just played.
        ChangeIntervalByCode();
        DoFlyComment();
        Refresh();
        var recordid = NetManager.Instance().userData.curRecommendRecordInfo.recordid;
        if (recordid > 0)
        {
            // A play is reported once, when index equals list.Count/4 + 1; for example, 40
            // messages give index 11.
            int playPosition = (list.Count / 4) + 1;
            if (index == playPosition)
            {
                WebSendMessage.Instance().SendAddGameRecordPlay(recordid);
            }
        }
        index++;
    }

    /// <summary>
    ///   播放最后一条回放消息
    /// </summary>
    public void PlayFinalReplayMsg()
    {
        PlayMsgInside(true);
    }

    // 获取回放消息
    public string GetReplayMsg()
    {
        // Returns the next message to be played, or an empty string once the list is exhausted.
        if (index < list.Count)
        {
            return list[index];
        }
        return "";
    }

    // 按照游戏类型播放消息
    public void PlayReplayMsgByGame(float fInterval)
    {
        if (bPause)
        {
            return;
        }
        if (index >= list.Count)
        {
            return;
        }
        NetManager.Instance().netRecvMsg.RecvMessageInGame(list[index]);
        interval = fInterval;
        DoFlyComment();
        Refresh();
        var recordid = NetManager.Instance().userData.curRecommendRecordInfo.recordid;
        if (recordid > 0)
        {
            int playPosition = (list.Count / 4) + 1;
            if (index == playPosition)
            {
                WebSendMessage.Instance().SendAddGameRecordPlay(recordid);
            }
        }        
        index++;
    }

    int GetCurStep()
    {
        return index - 1;
    }

    void RefreshProgress()
    {
        float fPercent = 1.0f;
        if (list.Count > 2)
        {
            // Steps count from list[2], so there are list.Count - 2 of them; for example, 12
            // messages at index 5 give 4/10 = 0.4. With two or fewer messages, the fill is left as
            // it is and the handle sits at the full position.
            fPercent = GetCurStep() / (list.Count - 2f);
            progress.fillAmount = fPercent;
        }
        // Maps the fraction 0..1 to an x position from -300 to 300.
        progressHandle.transform.localPosition = new Vector2(fPercent * 600.0f - 300, 0);
        num.text = string.Format("{0}/{1}", GetCurStep(), list.Count - 2);
    }

    void Refresh()
    {
        RefreshProgress();
        // Refresh runs before index advances, so this is true when the message just played is the
        // last one. It locks play, pause and Next and leaves the countdown full.
        if (index == list.Count - 1)
        {
            play.GetComponent<Button>().interactable = false;
            pause.GetComponent<Button>().interactable = false;
            next.interactable = false;
            countDown.fillAmount = 1;
        }
        else
        {
            countDown.fillAmount = 0;
        }
    }

    public void LaterRunReplayMsg()
    {
        // Waits 0.2 seconds of scaled time, then plays the next message with a 1 second interval.
        Invoke("LaterFunc", 0.2f);
    }

    private void LaterFunc()
    {
        PlayReplayMsgByGame(1f);
    }

    /// <summary>
    /// Parses the characters from position 8 up to the first comma of the current message. For
    /// example, a comma at position 11 parses characters 8 to 10; a comma at position 8 or earlier,
    /// or no comma, gives 0.
    /// </summary>
    private int GetCode()
    {
        var s = list[index];
        int findIndex = s.IndexOf(',');
        if (findIndex > 8)
        {
            return int.Parse(s.Substring(8, findIndex - 8));
        }
        return 0;
    }

    void ChangeIntervalByCode()
    {
        // Carcassonne, Manila and Uno look up the delay by the numeric code, while Duel, Dominion,
        // Art, LoveLetter and Wonder pass the whole message. The handler is used only when it has
        // the expected type; other games keep the current interval.
        GameType t = (GameType)NetManager.Instance().userData.gameid;
        switch (t)
        {
            case GameType.Carcassonne:
                int code = GetCode();
                NetRecvMsgCarcassonne carcassonne = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
                {
                    carcassonne = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (carcassonne != null)
                    interval = carcassonne.GetReplayMessageDelayTime(code);
                break;
            case GameType.Manila:
                int code2 = GetCode();
                NetRecvMsgManila manila = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgManila)
                {
                    manila = (NetRecvMsgManila)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (manila != null)
                    interval = manila.GetReplayMessageDelayTime(code2);
                break;
            case GameType.Duel:
                NetRecvMsgDuel duel = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgDuel)
                {
                    duel = (NetRecvMsgDuel)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (duel != null)
                    interval = duel.GetReplayMessageDelayTime(list[index]);
                break;
            case GameType.Dominion:
                NetRecvMsgDominion dominion = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgDominion)
                {
                    dominion = (NetRecvMsgDominion)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (dominion != null)
                    interval = dominion.GetReplayMessageDelayTime(list[index]);
                break;
            case GameType.Art:
                NetRecvMsgArt art = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgArt)
                {
                    art = (NetRecvMsgArt)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (art != null)
                    interval = art.GetReplayMessageDelayTime(list[index]);
                break;
            case GameType.LoveLetter:
                NetRecvMsgLoveLetter loveletter = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgLoveLetter)
                {
                    loveletter = (NetRecvMsgLoveLetter)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (loveletter != null)
                    interval = loveletter.GetReplayMessageDelayTime(list[index]);
                break;
            case GameType.Uno:
                int code4 = GetCode();
                NetRecvMsgUno uno = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgUno)
                {
                    uno = (NetRecvMsgUno)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (uno != null)
                    interval = uno.GetReplayMessageDelayTime(code4);
                break;
            case GameType.Wonder:
                NetRecvMsgWonder wonder = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgWonder)
                {
                    wonder = (NetRecvMsgWonder)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (wonder != null)
                    interval = wonder.GetReplayMessageDelayTime(list[index]);
                break;
            case GameType.Stones:
                break;
            case GameType.Bricks:
                break;
            case GameType.MrJack:
                break;
            case GameType.Santorini:
                break;
            default:
                break;
        }
    }

    public void OnClick_SpeedUp4Times()
    {
        bSpeed4Time = !bSpeed4Time;
        ChangePlaySpeed(bSpeed4Time);
    }

    void ChangePlaySpeed(bool bSpeedUp)
    {
        if (bSpeedUp)
        {
            // fixedDeltaTime is scaled with timeScale so fixed steps per real second match the
            // default rate of 0.02.
            Time.timeScale = 4f;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            imgSpeed.sprite = sprSpeed4;
        }
        else
        {
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            imgSpeed.sprite = sprSpeed1;
        }
    }

    private void OnDestroy()
    {
        // Time.timeScale is global, so it is set back to 1 when the replay dialog is destroyed.
        ChangePlaySpeed(false);
    }

    void DoFlyComment()
    {
        // Every stored comment whose step matches the current step is collected into commentList,
        // which is cleared and refilled on each call, and then flown.
        var step = GetCurStep();
        var rrInfo = NetManager.Instance().userData.curRecommendRecordInfo;
        commentList.Clear();
        for (int i = 0; i < rrInfo.commentList.Count; i++)
        {
            if (rrInfo.commentList[i].step == step)
            {
                commentList.Add(rrInfo.commentList[i]);
            }
        }
        int count = commentList.Count;
        for (int i = 0; i < count; i++)
        {
            barrageDlg.FlyOneComment(commentList[i].comment, commentList[i].bVIP, false);
        }
    }
}
