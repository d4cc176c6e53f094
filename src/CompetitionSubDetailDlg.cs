/*
 * Fills the competition detail panel from a CompetitionInfo given to Refresh, which is also the
 * only place that stores the info the click handler reads. Refresh fills up to three winner slots
 * through RefreshResult and RefreshResultPlayer. It then writes up to three reward lines through
 * RefreshRewardTxt, a two-line schedule entry for each race step, and the rule text. Last, it
 * starts a coroutine that resizes the schedule block, the rule block and their shared parent one
 * frame later. OnClick_Icon uses the stored info to open a winner's profile and hide this panel's
 * parent.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 赛事子界面：详情
/// </summary>
public class CompetitionSubDetailDlg : MonoBehaviour
{
    /// <summary>
    /// Shown only while the current race step has step type 2. Slots player1 to player3 take
    /// rewardPlayerList entries 0 to 2.
    /// </summary>
    [Header("-- Result --")]
    [SerializeField] Transform result;
    [SerializeField] Transform player1;
    [SerializeField] Transform player2;
    [SerializeField] Transform player3;

    /// <summary>
    /// Each reward text takes raceRewardList entries 0 to 2 and is hidden when the list is shorter.
    /// </summary>
    [Header("-- Reward --")]
    [SerializeField] Text reward1;
    [SerializeField] Text reward2;
    [SerializeField] Text reward3;

    /// <summary>
    /// Its height is recomputed from the arrange text by RefreshArrangeHeight, and its parent must
    /// have a VerticalLayoutGroup.
    /// </summary>
    [Header("-- Arrangement --")]
    [SerializeField] Transform transArrange;
    [SerializeField] Text arrange;    

    [Header("-- Rule --")]
    [SerializeField] Transform transRule;
    [SerializeField] Text rule;

    /// <summary>
    /// Null until Refresh runs, and while it is null OnClick_Icon does nothing.
    /// </summary>
    private CompetitionInfo curInfo;

    /// <summary>
    /// id is a 0-based winner index, and an id not below rewardPlayerList.Count is ignored. For a
    /// valid id the other-player dialog opens with the Competition page and the server is asked for
    /// that user's info. The panel's parent is then hidden.
    /// </summary>
    public void OnClick_Icon(int id)
    {
        if (curInfo == null) { return; }

        if (curInfo.rewardPlayerList.Count > id)
        {
            CompetitionInfo.RewardPlayer Pinfo = curInfo.rewardPlayerList[id];
            CommonFunc.ShowOtherPlayerDlg(HallPageEnum.Competition);
            WebSendMessage.Instance().SendQueryUserInfoService(Pinfo.userid);
            transform.parent.gameObject.SetActive(false);
        }        
    }

    /// <summary>
    /// Looks up children of slot r by name. Each reward image and amount shows only when its amount
    /// is above zero, so rewardstone 0, rewardgold 500 and rewardcash 0 leave just the gold pair
    /// visible.
    /// </summary>
    private void RefreshResultPlayer(CompetitionInfo.RewardPlayer p, Transform r)
    {
        Transform ti = r.Find("ImageIcon");
        CircleImage Icon = ti.GetComponent<CircleImage>(); // 需设置圆形图片        
        ti.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(p.iconurl, Icon);
        r.Find("TextName").GetComponent<Text>().text = p.nickname;
        Transform ts = r.Find("TextDiamondNum");
        ts.GetComponent<Text>().text = p.rewardstone.ToString();
        Transform tg = r.Find("TextGold");
        tg.GetComponent<Text>().text = p.rewardgold.ToString();
        Transform tm = r.Find("TextMoney");
        tm.GetComponent<Text>().text = p.rewardcash.ToString();

        r.Find("ImageDiamond").gameObject.SetActive(p.rewardstone > 0);
        ts.gameObject.SetActive(p.rewardstone > 0);
        r.Find("ImageGold").gameObject.SetActive(p.rewardgold > 0);
        tg.gameObject.SetActive(p.rewardgold > 0);
        r.Find("ImageMoney").gameObject.SetActive(p.rewardcash > 0);
        tm.gameObject.SetActive(p.rewardcash > 0);
    }

    private void RefreshResult(CompetitionInfo c)
    {
        // Keeps the type of the last step whose id matches the current step id. It stays 0 when
        // nothing matches, and that hides the result panel.
        int steptype = 0;
        for(int i = 0; i < c.raceStepList.Count; i++)
        {
            if (c.raceStepList[i].stepid == c.raceInfo.currentstepid)
            {
                steptype = c.raceStepList[i].steptype; //如果是1代表是海选阶段，2代表是正常比赛阶段 3代表是结算阶段
            }
        }

        result.gameObject.SetActive(steptype == 2);
        
        // Each slot is filled and shown only if the list has that many winners, even while the
        // result panel is hidden.
        if (c.rewardPlayerList.Count > 0)
        {
            CompetitionInfo.RewardPlayer p = c.rewardPlayerList[0];
            RefreshResultPlayer(p, player1);
            result.Find("ImageBg/Player1").gameObject.SetActive(true);
        } else
        {
            result.Find("ImageBg/Player1").gameObject.SetActive(false);
        }

        if (c.rewardPlayerList.Count > 1)
        {
            CompetitionInfo.RewardPlayer p = c.rewardPlayerList[1];
            RefreshResultPlayer(p, player2);
            result.Find("ImageBg/Player2").gameObject.SetActive(true);
        }
        else
        {
            result.Find("ImageBg/Player2").gameObject.SetActive(false);
        }

        if (c.rewardPlayerList.Count > 2)
        {
            CompetitionInfo.RewardPlayer p = c.rewardPlayerList[2];
            RefreshResultPlayer(p, player3);
            result.Find("ImageBg/Player3").gameObject.SetActive(true);
        }
        else
        {
            result.Find("ImageBg/Player3").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Starts with the rank name and appends each positive amount, putting " + " before an amount
    /// only if an earlier one was written. For stone 0, gold 100 and cash 5 this gives the prefix,
    /// then " 100" gold, then " + 5RMB". With all three at zero only the prefix remains.
    /// </summary>
    private void RefreshRewardTxt(Text t, string rankName, int stone, int gold, int cash)
    {
        string str = string.Format("{0}奖励:", rankName);
        if (stone > 0)
        {
            str = string.Format("{0} {1}钻石", str, stone);
        }

        if (gold > 0)
        {
            if (stone > 0)
            {
                str = string.Format("{0} + {1}金币", str, gold);
            }
            else
            {
                str = string.Format("{0} {1}金币", str, gold);
            }
        }

        if (cash > 0)
        {
            if (stone > 0 || gold > 0)
            {
                str = string.Format("{0} + {1}RMB", str, cash);
            }
            else
            {
                str = string.Format("{0} {1}RMB", str, cash);
            }
        }

        t.text = str;
    }

    public void Refresh(CompetitionInfo c)
    {
        curInfo = c;
        RefreshResult(c);

        // Uses the same pattern as RefreshResult: indexes 0 to 2 feed reward1 to reward3, and
        // missing entries hide their text.
        if (c.raceRewardList.Count > 0)
        {
            RefreshRewardTxt(reward1, c.raceRewardList[0].rankname, c.raceRewardList[0].rewardstone, c.raceRewardList[0].rewardgold, c.raceRewardList[0].rewardcash);
            reward1.gameObject.SetActive(true);
        }
        else
        {
            reward1.gameObject.SetActive(false);
        }

        if (c.raceRewardList.Count > 1)
        {
            RefreshRewardTxt(reward2, c.raceRewardList[1].rankname, c.raceRewardList[1].rewardstone, c.raceRewardList[1].rewardgold, c.raceRewardList[1].rewardcash);
            reward2.gameObject.SetActive(true);
        }
        else
        {
            reward2.gameObject.SetActive(false);
        }

        if (c.raceRewardList.Count > 2)
        {
            RefreshRewardTxt(reward3, c.raceRewardList[2].rankname, c.raceRewardList[2].rewardstone, c.raceRewardList[2].rewardgold, c.raceRewardList[2].rewardcash);
            reward3.gameObject.SetActive(true);
        }
        else
        {
            reward3.gameObject.SetActive(false);
        }

        // Writes a start line and an end line for each step, each tagged with the step title.
        // Steps after the first are appended after a newline, and an empty step list leaves the
        // text empty.
        string str = "";
        for(int i = 0; i < c.raceStepList.Count; i++)
        {
            System.DateTime start = CommonFunc.ConvertJavaLongtimeToDatetime(c.raceStepList[i].starttime, true);
            System.DateTime end = CommonFunc.ConvertJavaLongtimeToDatetime(c.raceStepList[i].endtime, true);

            if (i == 0)
            {                
                str = string.Format("[{0}] 开始时间: {1}\n[{2}] 结束时间: {3}", c.raceStepList[i].title, start.ToString("yyyy/MM/dd HH:mm:ss"), c.raceStepList[i].title, end.ToString("yyyy/MM/dd HH:mm:ss"));
            } else
            {
                str = string.Format("{0}\n[{1}] 开始时间: {2}\n[{3}] 结束时间: {4}", str, c.raceStepList[i].title, start.ToString("yyyy/MM/dd HH:mm:ss"), c.raceStepList[i].title, end.ToString("yyyy/MM/dd HH:mm:ss"));
            }            
        }
        arrange.text = str;

        rule.text = c.raceInfo.rule;

        // Heights are measured in a coroutine that waits one frame after the new text is set.
        StartCoroutine(RefreshArrangeHeight());
    }

    private IEnumerator RefreshArrangeHeight()
    {
        yield return null;
        RectTransform rt = transArrange.GetComponent<RectTransform>();
        // Fixed padding is added on top of the text heights: 76 for the schedule block and 70 for
        // the rule block.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, arrange.preferredHeight + 76);
        rt = transRule.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rule.preferredHeight + 70);

        // Once the layout group has placed its children, the parent's height is set to the sum of
        // every active child's height plus 20. Inactive children add nothing.
        transArrange.parent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
        float totalHeight = 0;      
        for(int i = 0; i < transArrange.parent.childCount; i++)
        {
            Transform t = transArrange.parent.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                rt = t.GetComponent<RectTransform>();
                totalHeight += rt.sizeDelta.y;
            }
        }
        rt = transArrange.parent.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, totalHeight + 20);
    }
}
