/*
 * Binds one race cell of the competition list and runs its button. ScrollCellIndex takes a list
 * index and finds the race's current step to get a title, deadline and step type. It then reads
 * the player's own status and picks one of five actions for the button. RefreshTime rewrites the
 * countdown from the stored deadline. Compete and watch first fetch the game version and download
 * its asset bundle, then finish in callbacks that read actionRace.
 */
using System;
using SG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CompetitionItem : MonoBehaviour
{
    [SerializeField] private Image imageBg;
    [SerializeField] private Text title;
    [SerializeField] private Text stopTime;
    [SerializeField] private Text process;
    [SerializeField] private Text myStatus;
    [SerializeField] private Text myRow;
    [SerializeField] private GameObject btnSchedule;
    [SerializeField] private Button btnAction;
    [SerializeField] private Text action;
    [SerializeField] private Image gameIcon;

    /// <summary>
    /// Found three parents up (Content, then the scroll rect, then the dialog) on the first bind,
    /// then cached.
    /// </summary>
    private CompetitionDlg dlg;
    /// <summary>
    /// List index of the bound race, which the click handlers use to look the race up again.
    /// </summary>
    private int id;

    /// <summary>
    /// Deadline in the server's long time form: the current step's endtime, or the race's
    /// createtime when no step matches.
    /// </summary>
    private long endTime;
    private bool bProcessing;
    private enumActionType actionType;
    /// <summary>
    /// Race captured at click time, because the download callbacks run later.
    /// </summary>
    private CompetitionInfo actionRace;

    private void ScrollCellIndex(int idx)
    {
        var list = NetManager.Instance().userData.competitionInfoList;
        if (idx >= list.Count)
        {
            return;
        }
        id = idx;
        var c = list[id];
        var r = c.raceInfo;
        title.text = r.title;
        var strTitle = "赛事准备中";
        // The createtime, the preparing title and step type 0 are the defaults that stay when no
        // current step matches.
        endTime = r.createtime;
        var stepType = 0;
        bProcessing = GetProcessStatus(c, r.currentstepid, ref strTitle, ref endTime, ref stepType);
        if (r.state == -1)
        {
            process.text = "比赛进度：报名人数不足";
        }
        else
        {
            process.text = string.Format("比赛进度：{0}", strTitle);
        }

        RefreshTime();
        var status = "未参赛";
        var group = "未分组";
        var bGoNext = false;
        // The not-entered and ungrouped defaults remain when the user is not this race's
        // racePlayer.
        var bMyStatus = GetMyStatus(c, ref status, ref group, ref bGoNext);

        myStatus.text = string.Format("我的状态：{0}", status);
        myRow.text = string.Format("我的分组：{0}", group);
        // Step 0 is sign-up, enabled only when a current step was found. Step 1 always enables the
        // button, offering compete to an advancing player and watch otherwise. Step 2 offers the
        // reward to a participant.
        switch (stepType)
        {
            case 0:
                actionType = enumActionType.eSignUp;
                action.text = "报名参赛";
                btnAction.interactable = bProcessing;
                break;
            case 1:
                btnAction.interactable = true;
                if (bMyStatus && bGoNext)
                {
                    actionType = enumActionType.eCompete;
                    action.text = "开始比赛";
                }
                else
                {
                    actionType = enumActionType.eWatch;
                    action.text = "赛场观战";
                }
                break;
            case 2:
                if (bMyStatus)
                {
                    actionType = enumActionType.eGetReward;
                    action.text = "领取奖励";
                }
                else
                {
                    actionType = enumActionType.eOver;
                    action.text = "比赛已结束";
                }
                var bGot = false;
                // At step 2 the button is enabled only if the user appears in rewardPlayerList,
                // whichever label is shown.
                for (var i = 0; i < c.rewardPlayerList.Count; i++)
                {
                    if (c.rewardPlayerList[i].userid == NetManager.Instance().userData.userid)
                    {
                        bGot = true;
                        break;
                    }
                }
                btnAction.interactable = bGot;
                break;
        }
        // The schedule button shows only at step 1. Any other step type keeps the label, state and
        // action left by this cell's previous binding.
        btnSchedule.SetActive(stepType == 1);
        if (dlg == null)
        {
            dlg = transform.parent.parent.parent.GetComponent<CompetitionDlg>();
        }
        if (dlg != null)
        {
            //判断类型
            if (r.gameid > 0 && r.gameid < 27)
            {
                gameIcon.sprite = GameIconsCache.Instance().GetGameIcon(r.gameid);
            }
            // Backgrounds cycle by index, so with 3 sprites, index 4 uses sprite 1.
            var index = id%dlg.sprItemBg.Length;
            imageBg.sprite = dlg.sprItemBg[index];
        }
    }

    public void RefreshTime()
    {
        var targetTime = CommonFunc.ConvertJavaLongtimeToDatetime(endTime, false);
        var now = DateTime.Now;
        // Remaining time shows whole days, hours and minutes, so 1 day 2 h 30 min 45 s shows
        // 1天2小时30分.
        if (targetTime > now)
        {
            var gap = targetTime - now;
            stopTime.text = string.Format("本轮剩余时间：{0}天{1}小时{2}分", gap.Days, gap.Hours, gap.Minutes);    
        }
        else
        {
            // Past the deadline, a found step reads as ended and a missing step reads as not yet
            // started.
            if (bProcessing)
            {
                stopTime.text = "本轮时间已截止";    
            }
            else
            {
                stopTime.text = "本轮时间还未开始";    
            }
        }
    }

    /// <summary>
    /// Linear search for the matching stepid. The ref outputs are written only on a match, so the
    /// caller's defaults survive a miss. The endTime parameter shadows the field that
    /// ScrollCellIndex passes in by ref.
    /// </summary>
    private bool GetProcessStatus(CompetitionInfo c, int curStepID, ref string strTitle, ref long endTime, ref int stepType)
    {
        var list = c.raceStepList;
        for (var i = 0; i < list.Count; i++)
        {
            if (list[i].stepid == curStepID)
            {
                strTitle = list[i].title;    
                endTime = list[i].endtime;
                stepType = list[i].steptype;
                return true;
            }
        }
        return false;
    }

    private bool GetMyStatus(CompetitionInfo c, ref string myStatus, ref string myGroup, ref bool bGoNext)
    {
        var userid = NetManager.Instance().userData.userid;
        if (c.racePlayer.userid == userid)
        {
            // bGoNext is true when isrise is 0, which lets step 1 offer the compete action.
            bGoNext = c.racePlayer.isrise == 0;
            myStatus = c.racePlayer.status;
            if (c.racePlayer.groupname != null)
            {
                myGroup = c.racePlayer.groupname;
            }
            return true;
        }
        bGoNext = false;
        return false;
    }

    public void OnClick_Schedule()
    {
        // The schedule panel opens before the index check, so an out-of-range index still shows it
        // but sends no request.
        var ts = transform.parent.parent.parent.Find("Schedule");
        ts.gameObject.SetActive(true);

        var list = NetManager.Instance().userData.competitionInfoList;
        if (id >= list.Count)
        {
            return;
        }

        var c = list[id];

        WebSendMessage.Instance().SendGetRaceGroupService(c.raceInfo.raceid);
    }

    public void OnClick_Detail()
    {
        var ts = transform.parent.parent.parent.Find("Detail Scroll View");
        ts.gameObject.SetActive(true);

        var list = NetManager.Instance().userData.competitionInfoList;
        if (id >= list.Count)
        {
            return;
        }

        var c = list[id];
        ts.GetComponent<CompetitionSubDetailDlg>().Refresh(c);
    }

    public void OnClick_Action()
    {
        var list = NetManager.Instance().userData.competitionInfoList;
        var c = list[id];
        actionRace = c;
        switch (actionType)
        {
            case enumActionType.eSignUp:
                transform.parent.parent.parent.GetComponent<CompetitionDlg>().ShowAskSignUpDlg(c);
                return;
            case enumActionType.eCompete:
                WebSendMessage.Instance()
                    .SendGetGameSourceVersion(c.raceInfo.gameid, (gameVersion) =>
                    {
                        // The asset bundle name is the GameType enum name for the game id, in
                        // lower case.
                        var gameName = ((GameType)c.raceInfo.gameid).ToString().ToLower();
                        AssetBundleLoader.Instance()
                            .DownloadAssetBundle(gameName, gameVersion, AfterDownloadCompeteAction);
                    });
                return;
            case enumActionType.eWatch:
                WebSendMessage.Instance()
                    .SendGetGameSourceVersion(c.raceInfo.gameid, (gameVersion) =>
                    {
                        var gameName = ((GameType)c.raceInfo.gameid).ToString().ToLower();
                        AssetBundleLoader.Instance()
                            .DownloadAssetBundle(gameName, gameVersion, AfterDownloadWatchAction);
                    });
                return;
            case enumActionType.eGetReward:
                var bWinning = false;
                // Only the first reward entry for the user is claimed, using that entry's raceid
                // and rewardid.
                for (var i = 0; i < c.rewardPlayerList.Count; i++)
                {
                    if (c.rewardPlayerList[i].userid == NetManager.Instance().userData.userid)
                    {
                        bWinning = true;
                        WebSendMessage.Instance()
                            .SendGetRaceRewardService(c.rewardPlayerList[i].raceid, c.rewardPlayerList[i].rewardid);
                        break;
                    }
                }
                if (!bWinning)
                {
                    CommonFunc.ShowMessage("您未获得名次，无法获得奖励");
                }
                break;
            case enumActionType.eOver:
                CommonFunc.ShowMessage("比赛已结束，敬请期待下届比赛");
                break;
        }
    }

    private void AfterDownloadCompeteAction()
    {
        var c = actionRace;
        //开始比赛
        NetManager.Instance().userData.competitionGameID = c.raceInfo.gameid;
        NetManager.Instance().userData.competitionRaceID = c.raceInfo.raceid;
        WebSendMessage.Instance().SendStartRaceService(c.raceInfo.raceid);
    }

    private void AfterDownloadWatchAction()
    {
        var c = actionRace;
        //查看比赛
        NetManager.Instance().userData.gameid = c.raceInfo.gameid;
        NetManager.Instance().userData.competitionRaceID = c.raceInfo.raceid;
        NetManager.Instance().userData.competitionMode = true;
        SceneManager.LoadScene("Hall");
    }

    private enum enumActionType
    {
        /// <summary>
        /// eSignUp is 0 and the others follow as 1 to 4, so actionType is eSignUp before any
        /// binding.
        /// </summary>
        eSignUp = 0, eCompete, eWatch, eGetReward, eOver
    }
}
