/*
 * Shows the reward panel that follows watching an ad. SetPlayAdBtn stores the reward kind, the
 * button that opened the panel and, for standing, the current value. Refresh then uses that stored
 * state to show one of three reward groups and fill in its text, so it must run after
 * SetPlayAdBtn. Closing sends a user info query for the current user id, then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 看广告领取奖励，项目特殊性，不能公用的面板
/// </summary>
public class AdRewardDlg : MonoBehaviour
{
    public enum RewardType
    {
        eDiamond,
        eStanding,
        eGold
    }

    [SerializeField]
    private GameObject goPower;
    [SerializeField]
    private GameObject goDiamond;
    [SerializeField]
    private GameObject goGold;

    [SerializeField]
    private Text power;
    [SerializeField]
    private Text powerOff;
    [SerializeField]
    private Text diamond;
    [SerializeField]
    private Text gold;

    private GameObject playAdBtn;
    private int nCurStanding;
    /// <summary>
    /// Defaults to eDiamond, the first enum member, if SetPlayAdBtn is never called.
    /// </summary>
    private RewardType rewardType;

    public void OnClick_Close()
    {
        //实现关闭的时候，发送查询个人信息命令
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置看广告按钮
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="nType"></param>
    /// <param name="nValue">战斗必须穿入当前的nValue</param>
    public void SetPlayAdBtn(GameObject btn, RewardType nType, int nValue)
    {
        rewardType = nType;
        playAdBtn = btn;
        // Only Refresh's eStanding branch reads this, as the standing shown before the change.
        nCurStanding = nValue;
    }

    /// <summary>
    /// 刷新值
    /// </summary>
    /// <param name="nValue"></param>
    public void Refresh(int nValue)
    {
        // Exactly one of the three groups is visible, matching rewardType.
        goDiamond.SetActive(rewardType == RewardType.eDiamond);
        goPower.SetActive(rewardType == RewardType.eStanding);
        goGold.SetActive(rewardType == RewardType.eGold);

        switch (rewardType)
        {
            case RewardType.eDiamond:
                diamond.text = string.Format("钻石：+{0}", nValue);
                break;
            case RewardType.eStanding:
                power.text = string.Format("战力：{0}", nCurStanding);
                // In the standing case nValue is the amount taken off, e.g. nCurStanding 120 and
                // nValue 5 show "战力：120" and "-5".
                powerOff.text = string.Format("-{0}", nValue);
                break;
            case RewardType.eGold:
                gold.text = string.Format("金币：+{0}", nValue);
                break;
        }
        // The button stored by SetPlayAdBtn is made non-interactable once the reward is displayed;
        // a null button is skipped.
        if(playAdBtn != null)
        {
            playAdBtn.GetComponent<Button>().interactable = false;
        }   
    }
}
