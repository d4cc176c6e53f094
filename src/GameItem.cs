/*
 * Fills one row of a game list and handles its clicks. Refresh(GameItemData) is used for the game
 * lists and Refresh(UserGameData) for personal-page rows; both keep the ids and unlock state the
 * click handlers need later. The row index picks one of five repeating styles. Start and lock
 * elements appear only for games whose gameBelongType is 1. Starting or unlocking first writes the
 * launch id into the shared DescribeData, then sends the matching WebSendMessage request.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using LitJson;
using DG.Tweening;

public class GameItem : MonoBehaviour
{
    [SerializeField] Sprite halfStar;
    [SerializeField] Sprite yellowStar;
    int gameLaunchId;
    int gameid;
    string gameIcon;
    /// <summary>
    /// Only the value 1 enables starting, the online count and the lock icon.
    /// </summary>
    int gameBelongType;
    bool unLocked;
    /// <summary>
    /// backgrounds, shadows, colors, onlineTextColors and locks are indexed by row index % 5, so
    /// each needs at least five entries.
    /// </summary>
    [SerializeField] Sprite[] backgrounds;
    [SerializeField] Sprite[] shadows;
    [SerializeField] string[] colors;
    [SerializeField] string[] onlineTextColors;
    [SerializeField] Sprite[] locks;

    /// <summary>
    /// Both optional start buttons share the same handler.
    /// </summary>
    void Start()
    {
        Transform buttonStart = transform.Find("ButtonStart");
        if (buttonStart)
            buttonStart.GetComponent<Button>().onClick.AddListener(OnClick_startButton);

        Transform buttonStartFight = transform.Find("ButtonStartFight");
        if (buttonStartFight)
            buttonStartFight.GetComponent<Button>().onClick.AddListener(OnClick_startButton);
    }
    void OnClick_startButton()
    {
        // Clicks are ignored for rows whose gameBelongType is not 1.
        if (gameBelongType == 1)
        {
            if (NetManager.Instance().userData.userid == -1)
            {
                // When no one is logged in, the login page opens over the Encyclopedia panel,
                // which is then hidden.
                Transform transCall = UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia");
                UIRootManager.Instance.CreatLogin(transCall);
                transCall.gameObject.SetActive(false);
                return;
            }

            // The launch id and icon are stored in the shared DescribeData before the request, the
            // same object GameDetailsDlg reads.
            NetManager.Instance().userData.DescribeData.gameLaunchId = gameLaunchId;
            NetManager.Instance().userData.DescribeData.gameIcon = gameIcon;

            if (unLocked)
                WebSendMessage.Instance().SendCheckUserInRoomService();
            else
                WebSendMessage.Instance().SendGetGameUnlockCost(gameLaunchId);
        }
    }

    /// <summary>
    /// Requests full details for this row's game. The user id is added only when someone is logged
    /// in.
    /// </summary>
    public void OnClick_Item()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", gameid);
        int userId = NetManager.Instance().userData.userid;
        if (userId != -1)
            form.AddField("userId", userId);

        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "encyclopaedia/GetBoardGameInfo", null));
    }

    public void OnClick_PersonalPageItem()
    {
        // Unlocked games enter record mode and check the user's room; locked games only show a
        // message.
        if (unLocked)
        {
            NetManager.Instance().userData.DescribeData.gameLaunchId = gameLaunchId;
            NetManager.Instance().enterRecordMode = true;
            WebSendMessage.Instance().SendCheckUserInRoomService();
        }
        else
        {
            CommonFunc.ShowMessage("该游戏未解锁，请解锁后查看战报");
        }
        
    }
    /// <summary>
    /// A row of AllGame's loop list, which sends each cell its index: the fight list's entry.
    /// </summary>
    void ScrollCellIndex(int idx)
    {
        // idx must be a valid index into fightList.
        Refresh(NetManager.Instance().userData.fightList[idx], idx);
    }

    public void Refresh(GameItemData data, int idx)
    {
        gameid = data.id;
        gameLaunchId = data.gameLaunchId;
        gameIcon = data.gameIcon;
        gameBelongType = data.gameBelongType;
        unLocked = data.unLocked;

        // Row styles repeat every five rows. For example, idx 7 uses style 2 and shows the number
        // 8.
        int spriteIndex = idx % 5;
        GetComponent<Image>().sprite = backgrounds[spriteIndex];
        Transform transShadow = transform.Find("ImageShadow");
        if (transShadow)
            transShadow.GetComponent<Image>().sprite = shadows[spriteIndex];

        transform.Find("TextNum").GetComponent<Text>().text = string.Format("{0}", idx + 1);
        transform.Find("TextName").GetComponent<Text>().text = (data.gameNameCh);
        RectangleImage imageHead = transform.Find("ImageHead").GetComponent<RectangleImage>();
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(data.gameIcon, imageHead);

        transform.Find("Detail/PlayerCount").GetComponent<Text>().text
            = string.Format("<color=#{2}>{0}-{1}人</color>", data.gameMinPlayer, data.gameMaxPlayer, colors[spriteIndex]);
        Text textTime = transform.Find("Detail/Time").GetComponent<Text>();
        if (data.gameMaxDuration == data.gameMinDuration)
            textTime.text = string.Format("<color=#{1}>{0}分钟</color>", data.gameMinDuration, colors[spriteIndex]);
        else textTime.text = string.Format("<color=#{2}>{0}-{1}分钟</color>", data.gameMinDuration, data.gameMaxDuration, colors[spriteIndex]);

        Transform transTextDifficulty = transform.Find("Detail/Difficulty");
        if (transTextDifficulty)
            transTextDifficulty.GetComponent<Text>().text = string.Format("<color=#{1}>{0}</color>", data.GameDifficultyCH, colors[spriteIndex]);

        Transform transTextComment = transform.Find("TextComment");
        if (transTextComment)
        {
            // The comment-count label is left empty when there are no comments.
            if (data.commentNum > 0)
            {
                transTextComment.GetComponent<Text>().text = data.commentNum.ToString() + "条评价";
            }
            else
                transTextComment.GetComponent<Text>().text = "";
        }

        Transform transTextScore = transform.Find("TextScore");
        if (transTextScore)
        {
            Text textScore = transTextScore.GetComponent<Text>();
            // Treats a grade of -1 as not rated.
            if (Math.Abs((float)(data.gameGrade + 1)) <= float.Epsilon)//-1
                textScore.text = "暂无评分";
            else
                textScore.text = string.Format("{0}分", data.gameGrade);
        }

        Transform transTitle = transform.Find("Title");
        if (transTitle)
            transTitle.GetComponent<Text>().text = data.gameIntro;

        Transform transTextOnline = transform.Find("OnlineCount");
        if (transTextOnline)
        {
            transTextOnline.GetComponent<Text>().text = string.Format("<color=#{1}>{0}人在线</color>", data.gameOnlineNum.ToString(), onlineTextColors[spriteIndex]);
            if (gameBelongType == 1)
                transTextOnline.gameObject.SetActive(true);
            else transTextOnline.gameObject.SetActive(false);
        }

        Transform transButtonStart = transform.Find("ButtonStart");
        if (transButtonStart)
        {
            if (unLocked)
                transButtonStart.GetComponentInChildren<Text>().text = "启动";
            else transButtonStart.GetComponentInChildren<Text>().text = "解锁";

            // When games are turned on, the button is hidden first and shown again only for
            // gameBelongType 1.
            if (!NetManager.Instance().systemConfigData.isOpenGame)
                transButtonStart.gameObject.SetActive(false);
            else
            {
                transButtonStart.gameObject.SetActive(false);
                if (gameBelongType == 1)
                    transButtonStart.gameObject.SetActive(true);
            }
        }

        Transform transButtonStartFight = transform.Find("ButtonStartFight");
        if (transButtonStartFight)
        {
            if (unLocked)
                transButtonStartFight.GetComponentInChildren<Text>().text = "启动";
            else transButtonStartFight.GetComponentInChildren<Text>().text = "解锁";

            if (!NetManager.Instance().systemConfigData.isOpenGame)
                transButtonStartFight.gameObject.SetActive(false);
            else
            {
                transButtonStartFight.gameObject.SetActive(false);
                if (gameBelongType == 1)
                    transButtonStartFight.gameObject.SetActive(true);
            }
        }


        Transform transImageLock = transform.Find("ImageHead/ImageLock");
        if (transImageLock)
        {
            transImageLock.GetComponent<Image>().sprite = locks[spriteIndex];
            // The lock shows only for gameBelongType 1 games that are still locked.
            if (gameBelongType == 1)
            {
                if (!data.unLocked)
                    transImageLock.gameObject.SetActive(true);
                else transImageLock.gameObject.SetActive(false);
            }
            else transImageLock.gameObject.SetActive(false);
        }

        Transform transStarYellowRoot = transform.Find("StarYellowRoot");
        if (transStarYellowRoot)
        {
            // Every star is made active and yellow again first, because an earlier Refresh may
            // have hidden a star or set it to a half star.
            foreach (Transform child in transStarYellowRoot)
            {
                child.gameObject.SetActive(true);
                child.GetComponent<Image>().sprite = yellowStar;
            }
            // For a grade of 8.6: full is 4, remain is 0.6, so the star at child index 4 becomes a
            // half star. For a grade of -1, full is -1: every star named above -1 is hidden and
            // the method returns.
            int full = Mathf.FloorToInt(((float)data.gameGrade) / 2.0f);
            foreach (Transform child in transStarYellowRoot)
                if (int.Parse(child.gameObject.name) > full)
                    child.gameObject.SetActive(false);

            if (Math.Abs((float)(data.gameGrade + 1)) <= float.Epsilon)//-1
                return;

            float remain = ((float)data.gameGrade - full * 2);

            if (full < 5)
            {
                Transform trans = transStarYellowRoot.GetChild(full);
                if (remain < 0.5)
                {
                    trans.gameObject.SetActive(false);
                }
                else if (remain >= 0.5 && remain <= 1.5)
                {
                    trans.gameObject.SetActive(true);
                    trans.GetComponent<Image>().sprite = halfStar;
                }
                else
                    trans.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Personal-page version of Refresh. It sets only gameLaunchId and unLocked, and shows the lock
    /// whenever the game is locked, whatever its type.
    /// </summary>
    internal void Refresh(UserGameData itemData, int itemDataIndex)
    {
        int spriteIndex = itemDataIndex % 5;
        gameLaunchId = itemData.gameid;
        unLocked = itemData.unlocked;

        GetComponent<Image>().sprite = backgrounds[spriteIndex];
        Transform transShadow = transform.Find("ImageShadow");
        if (transShadow)
            transShadow.GetComponent<Image>().sprite = shadows[spriteIndex];

        transform.Find("TextNum").GetComponent<Text>().text = string.Format("{0}", itemDataIndex + 1);
        transform.Find("TextName").GetComponent<Text>().text = (itemData.gamename);
        transform.Find("TextName/TextLevel").GetComponent<Text>().text = string.Format("Lv {0}", itemData.level);
        RectangleImage imageHead = transform.Find("ImageHead").GetComponent<RectangleImage>();
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(itemData.gameiconurl, imageHead);

        transform.Find("TextWin").GetComponent<Text>().text
            = "全场最佳次数：" + itemData.winbout.ToString();
        transform.Find("PlayCount").GetComponent<Text>().text
            = "总场数：" + itemData.totalbout.ToString();

        transform.Find("TextStandings").GetComponent<Text>().text
            = "战力：" + itemData.standings.ToString();
        transform.Find("Score").GetComponent<Text>().text
            = "总积分：" + itemData.score.ToString();

        Transform transImageLock = transform.Find("ImageHead/ImageLock");
        if (transImageLock)
        {
            transImageLock.GetComponent<Image>().sprite = locks[spriteIndex];
            if (itemData.unlocked)
                transImageLock.gameObject.SetActive(false);
            else transImageLock.gameObject.SetActive(true);
        }
    }
}
