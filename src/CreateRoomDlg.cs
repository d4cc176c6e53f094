/*
 * Runs the create-room form with groups of option buttons for team mode, game mode, bounty, player
 * count and round time. In every group the loops skip the last child. Awake loads defaults through
 * CommonFunc.SetCreateRoomInfo and records the background height. OnEnable resets the choices and
 * rebuilds each group. The player-count, bounty and game-mode steps each add their unused rows to
 * minusHeight, and the background shrinks by 40 for each such row. Toggle handlers store the
 * chosen value and restyle the buttons with ChangeBtnStatus, and OnClick_Create sends every choice
 * with the typed name and password.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 创建房间
/// </summary>
public class CreateRoomDlg : MonoBehaviour
{
    [SerializeField] private GameObject goRoomMode;
    [SerializeField] private GameObject goGameMode;
    [SerializeField] private GameObject goBountyMode;
    [SerializeField] private GameObject goNum;
    [SerializeField] private GameObject goTime;
    [SerializeField] private GameObject imageDiamond;
    [Space]
    [SerializeField] private InputField inputName;
    [SerializeField] private InputField inputPWD;
    [Space]
    [SerializeField] private Text textCost;
    [SerializeField] private Text textDiamond;
    [SerializeField] private Sprite spriteEmptyDot;
    [SerializeField] private Sprite spriteSelectDot;
    /// <summary>
    /// Round time in seconds that is sent on create.
    /// </summary>
    private int roundTime = 45;
    /// <summary>
    /// Smallest and largest player count, filled by SetCreateRoomInfo and sorted ascending in place
    /// by InitNumList.
    /// </summary>
    private int[] memberCount = new int[2];
    /// <summary>
    /// Player count sent on create. OnEnable sets it to the smallest count.
    /// </summary>
    private int maxMemberCount = 0;
    private int[] roundTimes = new int[] { 25, 45, 60, 120 };
    /// <summary>
    /// Holds an id taken from gameModeList, not a button index.
    /// </summary>
    private int gameMode = 0;
    private int teamMode = 0;
    private int bountyMode = 0;
    private List<int> gameModeList;
    private List<string> gameModeNameList;

    private float bgOriginH;
    /// <summary>
    /// Number of 40-unit rows removed from the background height, rebuilt from zero on every
    /// enable.
    /// </summary>
    private int minusHeight;
    private Color normalColor;
    private Color selColor;

    void Awake()
    {
        gameModeNameList = new List<string>();
        gameModeList = new List<int>();
        // Fills round time, the member-count range, the round-time list and the game-mode ids and
        // names through ref parameters.
        CommonFunc.SetCreateRoomInfo(ref roundTime, ref memberCount, ref roundTimes, ref gameModeList, ref gameModeNameList);

        normalColor = CommonFunc.HexToColor("004a69FF");
        selColor = CommonFunc.HexToColor("0cebbeFF");
        bgOriginH = transform.Find("ImageBG").GetComponent<RectTransform>().sizeDelta.y;
        // When 2v2 is off, only the first team-mode button stays visible.
        if (!IsOpen2V2())
        {
            for (int i = 0; i < goRoomMode.transform.childCount - 1; i++)
            {
                goRoomMode.transform.GetChild(i).gameObject.SetActive(i == 0);
            }
        }
    }

    void OnEnable()
    {
        // Defaults to the first game mode, or to 0 when none are set up.
        gameMode = gameModeList.Count > 0 ? gameModeList[0] : 0;
        teamMode = 0;
        if (IsOpen2V2())
        {
            for (int i = 0; i < goRoomMode.transform.childCount - 1; i++)
            {
                Transform roomChild = goRoomMode.transform.GetChild(i);
                // The selected team button is made non-interactable and every other one is
                // enabled, the same pattern OnClick_ToggleTeamMode uses.
                roomChild.GetComponent<Button>().interactable = i != 0;
                ChangeBtnStatus(i == 0, roomChild);
            }
        }
        // Must be zeroed before the Init calls, because each of them adds to it.
        minusHeight = 0;
        InitNumList();
        // Read after InitNumList sorts memberCount, so it equals the smallest count, which is the
        // button marked as selected.
        maxMemberCount = memberCount[0];
        InitRoundTimeList();
        InitBountyModeList();
        InitCreateRoomCost();
        InitGameMode();
        RectTransform subBgRt = transform.Find("ImageBG").GetComponent<RectTransform>();
        // For example, 3 player counts (1 row), 2 bounty items and 3 game modes (2 rows) give 2 +
        // 1 + 0 = 3, so the background shrinks by 120.
        subBgRt.sizeDelta = new Vector2(subBgRt.sizeDelta.x, bgOriginH - 40 * minusHeight);
    }
    
    /// <summary>
    /// 改变按钮状态
    /// </summary>
    private void ChangeBtnStatus(bool bSelect, Transform child)
    {        
        if(bSelect)
        {
            child.Find("Text").GetComponent<Text>().color = selColor;
            child.Find("ImageDot").GetComponent<Image>().sprite = spriteSelectDot;
        } else
        {
            child.Find("Text").GetComponent<Text>().color = normalColor;
            child.Find("ImageDot").GetComponent<Image>().sprite = spriteEmptyDot;
        }
    }

    /// <summary>
    /// 初始化 人数列表
    /// </summary>
    private void InitNumList()
    {
        // Buttons run from memberCount[0] to memberCount[1], one per count and three per 48-unit
        // row. For example, 2 and 4 show 2, 3 and 4 players in 1 row and add 2 to minusHeight.
        Array.Sort(memberCount);
        Transform childAt = null;
        for (int i = 0; i < goNum.transform.childCount - 1; i++)
        {            
            childAt = goNum.transform.GetChild(i);
            childAt.gameObject.SetActive(i < memberCount[1] - memberCount[0] + 1);
            childAt.Find("Text").GetComponent<Text>().text = string.Format("{0}人", memberCount[0] + i);
            ChangeBtnStatus(i == 0, childAt);
        }

        int count = Mathf.CeilToInt((memberCount[1] - memberCount[0] + 1) / 3f);
        RectTransform rt = goNum.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, count * 48);
        minusHeight += 3 - count;
    }

    /// <summary>
    /// 初始化 回合时间列表
    /// </summary>
    private void InitRoundTimeList()
    {        
        Transform childAt = null;
        for (int i = 0; i < goTime.transform.childCount - 1; i++)
        {
            childAt = goTime.transform.GetChild(i);
            // With fewer than two round times, roundTime keeps its earlier value and no visible
            // button is marked.
            childAt.gameObject.SetActive(i < roundTimes.Length);
            if (i < roundTimes.Length)
            {
                childAt.Find("Text").GetComponent<Text>().text = string.Format("{0}s", roundTimes[i]);
                if (i == 1) { roundTime = roundTimes[i]; }
            }
            // The second time option is marked selected and roundTime follows it.
            ChangeBtnStatus(i == 1, childAt);
        }
    }

    /// <summary>
    /// 设置描述界面高度
    /// </summary>
    private void SetBountyBgHeight(int count)
    {
        // Rows here are 42 units high, and any count below 3 adds the difference to minusHeight.
        RectTransform rt = goBountyMode.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, count * 42);
        minusHeight += 3 - count;
    }

    /// <summary>
    /// 初始化 赏金模式 列表
    /// </summary>
    void InitBountyModeList()
    {
        BountyInfos bounty = NetManager.Instance().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
        // Games without bounty info show one unsupported label in the first button, hide the rest,
        // and leave bountyMode as it was.
        if(bounty == null)
        {
            goBountyMode.transform.GetChild(0).Find("Text").GetComponent<Text>().text = "不支持赏金模式";
            for (int i = 1; i < goBountyMode.transform.childCount - 1; i++)
            {
                goBountyMode.transform.GetChild(i).gameObject.SetActive(false);
            }
            SetBountyBgHeight(1);
            return;
        }
        // Precondition: bountyInfoItemList holds at least one item, and the first one is the
        // default.
        bountyMode = bounty.bountyInfoItemList[0].bountyid;
        Transform childAt = null;
        for (int i = 0; i < bounty.bountyInfoItemList.Count; i++)
        {
            if(i >= goBountyMode.transform.childCount - 1) { break; }
            childAt = goBountyMode.transform.GetChild(i);
            BountyInfoItem item = bounty.bountyInfoItemList[i];
            // A rate of 0 gets a label that ignores the score difference. Any other rate shows
            // gold per point next to the maximum reward.
            if(item.rate == 0)
            {
                childAt.Find("Text").GetComponent<Text>().text = string.Format("最大赏金{0} 不计分差", item.maxreward);
            } else
            {
                childAt.Find("Text").GetComponent<Text>().text = string.Format("最大赏金{0} 1分{1}金", item.maxreward, item.rate);
            }            
            ChangeBtnStatus(i == 0, childAt);
        }
        // Buttons beyond the item count are hidden, and the height uses the smaller of the item
        // count and the button count.
        for (int i = bounty.bountyInfoItemList.Count; i < goBountyMode.transform.childCount - 1; i++)
        {
            goBountyMode.transform.GetChild(i).gameObject.SetActive(false);
        }
        SetBountyBgHeight( Mathf.Min(goBountyMode.transform.childCount - 1, bounty.bountyInfoItemList.Count));
    }


    /// <summary>
    /// 初始化创建房间消耗
    /// </summary>
    private void InitCreateRoomCost()
    {
        // The no-password cost goes into the cost line and the password cost into textDiamond.
        string strCost  = string.Format("创建房间需消耗  <color=#0098d7ff>{0}</color>", NetManager.Instance().systemConfigData.createRoomNoPwdCost);
        string strDiamond = NetManager.Instance().systemConfigData.createRoomPwdCost.ToString();
        textCost.text = strCost;        
        textDiamond.text = strDiamond;
    }

    /// <summary>
    /// 初始化游戏模式
    /// </summary>
    void InitGameMode()
    {
        Transform childAt = null;
        for (int i = 0; i < goGameMode.transform.childCount - 1; i++)
        {
            childAt = goGameMode.transform.GetChild(i);
            childAt.gameObject.SetActive(i < gameModeNameList.Count);
            if(i < gameModeNameList.Count)
            {
                childAt.Find("Text").GetComponent<Text>().text = gameModeNameList[i];
            }            
            ChangeBtnStatus(i == 0, childAt);
        }

        // Game modes sit two per 48-unit row, with two rows as the full size. For example, 3 modes
        // take 2 rows and add nothing, while 1 mode adds 1.
        int count = Mathf.CeilToInt(gameModeNameList.Count / 2f);
        RectTransform rt = goGameMode.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, count * 48);
        minusHeight += 2 - count;
    }

    /// <summary>
    ///  确认
    /// </summary>
    public void OnClick_Create()
    {
        AudioManager.Instance().PlayBtnClick();
        // Empty names and names longer than 7 characters are rejected with a message before any
        // request is sent.
        string name = transform.Find("ImageBG/subRoot/InputFieldRoomName").GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(name))
        {
            CommonFunc.ShowMessage("房间名字不可为空");
            return;
        }

        if (name.Length > 7)
        {
            CommonFunc.ShowMessage("房间名字不得大于7个字");
            return;
        }

        string pwd = transform.Find("ImageBG/subRoot/InputFieldRoomPwd").GetComponent<InputField>().text;

        // Leaves any current room before sending the create request.
        NetManager.Instance().RequestLeaveRoom();
        WebSendMessage.Instance().SendCreateRoomService(name, gameMode, bountyMode, teamMode, maxMemberCount, roundTime, pwd);
        // 让列表等房间服返回后关闭，防止在这里关闭收不到创建房间失败消息
    }

    /// <summary>
    /// 游戏模式切换
    /// </summary>
    public void OnClick_ToggleGameMode(int mode)
    {
        AudioManager.Instance().PlayBtnClick();
        // mode is a button index mapped through gameModeList, and indexes outside the list are
        // ignored.
        if (gameModeList.Count <= mode) { return; }
        gameMode = gameModeList[mode];
        Transform childAt = null;
        for (int i = 0; i < goGameMode.transform.childCount - 1; i++)
        {
            childAt = goGameMode.transform.GetChild(i);
            ChangeBtnStatus(i == mode, childAt);
        }
    }

    private bool IsOpen2V2()
    {
        // gameid is cast to GameType, and only the four listed types allow team mode.
        GameType gameType = (GameType)NetManager.Instance().userData.gameid;
        switch (gameType)
        {
            case GameType.Carcassonne:
            case GameType.Stones:
            case GameType.Bricks:
            case GameType.Dominion:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// 战斗模式
    /// </summary>
    public void OnClick_ToggleTeamMode(int index)
    {
        // Only games allowed by IsOpen2V2 respond. Index 0 sets 2 players, shows buttons whose i +
        // 2 lies within memberCount and marks the one at memberCount[0]. Any other index sets 4
        // players and shows only the button for 4.
        if (IsOpen2V2())
        {
            Transform childAt = null;
            for (int i = 0; i < goRoomMode.transform.childCount - 1; i++)
            {
                childAt = goRoomMode.transform.GetChild(i);
                childAt.GetComponent<Button>().interactable = i != index;
                ChangeBtnStatus(i == index, childAt);
            }
            teamMode = index;
            if (index == 0)
            {
                maxMemberCount = 2;
                for (int i = 0; i < goNum.transform.childCount - 1; i++)
                {
                    childAt = goNum.transform.GetChild(i);
                    childAt.gameObject.SetActive(i + 2 >= memberCount[0] && i + 2 <= memberCount[1]);
                    ChangeBtnStatus(i + 2 == memberCount[0], childAt);
                }
            }
            else
            {
                maxMemberCount = 4;
                for (int i = 0; i < goNum.transform.childCount - 1; i++)
                {
                    childAt = goNum.transform.GetChild(i);
                    childAt.gameObject.SetActive(memberCount[0] + i == 4);
                    if(memberCount[0] + i == 4)
                    {
                        ChangeBtnStatus(true, childAt);
                    }
                }
            }
        }        
    }

    /// <summary>
    /// 人数变换
    /// </summary>
    public void OnClick_TogglePlayerNum(int index)
    {
        AudioManager.Instance().PlayBtnClick();
        // index is an offset from the smallest count, so memberCount {2, 4} with index 1 gives 3
        // players.
        maxMemberCount = memberCount[0] + index;
        Transform childAt = null;
        for (int i = 0; i < goNum.transform.childCount - 1; i++)
        {
            childAt = goNum.transform.GetChild(i);
            ChangeBtnStatus(i == index, childAt);
        }
    }

    /// <summary>
    /// 时间变换
    /// </summary>
    public void OnClick_ToggleTime(int index)
    {
        AudioManager.Instance().PlayBtnClick();
        // index picks an entry of roundTimes directly.
        roundTime = roundTimes[index];
        Transform childAt = null;
        for (int i = 0; i < goTime.transform.childCount - 1; i++)
        {
            childAt = goTime.transform.GetChild(i);
            ChangeBtnStatus(i == index, childAt);
        }
    }

    /// <summary>
    /// 赏金模式切换
    /// </summary>
    public void OnClick_ToggleBounty(int index)
    {
        AudioManager.Instance().PlayBtnClick();
        BountyInfos bounty = NetManager.Instance().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
        // bountyMode changes only for an index inside the current game's bounty item list.
        if (bounty == null || index < 0 || index >= bounty.bountyInfoItemList.Count) { return; }
        bountyMode = bounty.bountyInfoItemList[index].bountyid;
        Transform childAt = null;
        for (int i = 0; i < goBountyMode.transform.childCount - 1; i++)
        {
            childAt = goBountyMode.transform.GetChild(i);
            ChangeBtnStatus(i == index, childAt);
        }
    }

    /// <summary>
    /// 取消
    /// </summary>
    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        // Hiding the dialog runs OnDisable, which clears the name and password fields.
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        inputName.text = string.Empty;
        inputPWD.text = string.Empty;
    }

    void OnDestroy()
    {
        // Restores the round-time defaults when the component is destroyed.
        roundTime = 45;
        roundTimes = new int[] { 45, 60, 120 };
    }
}
