/*
 * Shows the details page for one board game and lets the user like or dislike it. OnEnable fills
 * every label, the star row and the like/dislike state from the shared NetManager DescribeData
 * each time the page is shown. The button handlers send web requests or open the login and
 * web-view pages. RefreshRecommend then updates the local counts and button highlight, using
 * requestType to know which vote button was pressed. CreatGameDetailsDlg builds the page from a
 * prefab, hides the calling panel, and stores it in transCall so that Onclick_Return can show it
 * again.
 */
using System;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;

public class GameDetailsDlg : MonoBehaviour
{
    [SerializeField] Button buttonReturn;
    [SerializeField] Button buttonStart;
    [SerializeField] Button buttonVideo;
    [SerializeField] Button buttonRule;

    [Space]
    [SerializeField] Button buttonRecommend;
    /// <summary>
    /// Two sprites: index 0 is the normal look and index 1 the highlighted look, chosen by the
    /// RecommendHighted setter.
    /// </summary>
    [SerializeField] Sprite[] recommendImage;
    bool recommendHighted;
    bool notRecommendHighted;
    /// <summary>
    /// Setting this also swaps the button sprite. Assigning the backing field recommendHighted
    /// directly changes the state without touching the sprite.
    /// </summary>
    bool RecommendHighted
    {
        get
        {
            return recommendHighted;
        }
        set
        {
            recommendHighted = value;
            buttonRecommend.GetComponent<Image>().sprite = recommendImage[recommendHighted ? 1 : 0];
        }
    }

    [Space]
    [SerializeField] Button buttonNotRecommend;
    [SerializeField] Sprite[] notRecommendImage;
    /// <summary>
    /// Same rule as RecommendHighted, using notRecommendImage for the dislike button.
    /// </summary>
    bool NotRecommendHighted
    {
        get
        {
            return notRecommendHighted;
        }
        set
        {
            notRecommendHighted = value;
            buttonNotRecommend.GetComponent<Image>().sprite = notRecommendImage[
                notRecommendHighted ? 1 : 0];
        }
    }

    [Space]
    [SerializeField] Text textTitle;
    [SerializeField] Text textName;
    [SerializeField] Text textRank;
    [SerializeField] Text textScore;
    [SerializeField] Text textNum;
    [SerializeField] Text textTime;
    [SerializeField] Text textDifficulty;
    [SerializeField] Text textDescribe;
    [SerializeField] Text textRecommend;
    [SerializeField] Text numRecommend;
    [SerializeField] Text textNotRecommend;
    [SerializeField] Text numNotRecommend;

    [Space]
    [SerializeField] Transform starYellowRoot;
    [SerializeField] Sprite halfStar;

    [Space]
    [SerializeField] Image imageGame;

    GameItemData data;
    /// <summary>
    /// The panel hidden while this page is open; Onclick_Return activates it again before
    /// destroying this page.
    /// </summary>
    public Transform transCall;
    /// <summary>
    /// Records which action last started a request: 0 is login from the start button, 1 is like, 2
    /// is dislike. RefreshRecommend reads it to choose which counter and button to update.
    /// </summary>
    internal int requestType;

    void Start()
    {
        FitiPhoneX();

        buttonReturn.onClick.AddListener(Onclick_Return);
        buttonVideo.onClick.AddListener(Onclick_ButtonVideo);
        buttonRule.onClick.AddListener(Onclick_ButtonRule);
    }

    /// <summary>
    /// On devices that CommonFunc reports as iPhone X, enlarges the navigation bar and moves the
    /// top edge of the description view to fit that screen.
    /// </summary>
    void FitiPhoneX()
    {
        if (CommonFunc.IsiPhoneX())
        {
            transform.Find("NavigationBar").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

            Transform transDescribeView = transform.Find("DescribeView");
            transDescribeView.GetComponent<RectTransform>().offsetMax = new Vector2(transDescribeView.GetComponent<RectTransform>().offsetMax.x, -830.0f);
        }
    }

    void OnEnable()
    {
        // Reads the shared DescribeData again each time the page becomes active, so reopening it
        // shows the latest data.
        data = NetManager.Instance().userData.DescribeData;

        textTitle.text = data.gameNameCh;

        if (data.gameNameEn == null || data.gameNameEn == "")
            textName.text = CommonFunc.TruncateTextHorizontal(textName, data.gameNameCh);
        else
            textName.text = CommonFunc.TruncateTextHorizontal(textName, data.gameNameCh + "/" + data.gameNameEn);

        // A ranking of -1 means there is no rank to show.
        if (data.gameRanking == -1)
            textRank.text = "暂无排名";
        else
            textRank.text = "排名： " + data.gameRanking.ToString();
        textScore.text = Mathf.Approximately(-1.0f, (float)data.gameGrade) ? "无" : data.gameGrade.ToString();

        // The grade is out of 10 and the row has five stars. For a grade of 7.2: score 3.6, full
        // 3, so stars named above 3 are hidden; remain is 7.2 - 6 = 1.2, so child index 3 gets the
        // half-star sprite.
        if (starYellowRoot)
        {
            float score = ((float)data.gameGrade) * 0.5f;
            // A grade of -1 means not rated. full becomes 0 and remain becomes -1, so the child at
            // index 0 is hidden as well.
            if (Mathf.Approximately(-1.0f, (float)data.gameGrade))
                score = 0;
            int full = Mathf.FloorToInt(score);
            foreach (Transform child in starYellowRoot)
                if (int.Parse(child.gameObject.name) > full)
                    child.gameObject.SetActive(false);
            float remain = ((float)data.gameGrade - full * 2);

            // When full is 5 (grade 10) there is no partial star to set, and GetChild(5) is never
            // called.
            if (full<5)
            {
                Transform trans = starYellowRoot.GetChild(full);
                if (remain < 0.5)
                    trans.gameObject.SetActive(false);
                else if (remain >= 0.5 && remain <= 1.5)
                {
                    trans.gameObject.SetActive(true);
                    trans.GetComponent<Image>().sprite = halfStar;
                }
                else
                    trans.gameObject.SetActive(true);
            }
        }

        // A single count is shown only when min, max and optimum are all equal. For example, 3/6/4
        // becomes "3-6" followed by the recommended 4.
        if (data.gameMaxPlayer == data.gameOptimumPlayer && data.gameMinPlayer == data.gameOptimumPlayer)
            textNum.text = data.gameOptimumPlayer.ToString() + "人";
        else
            textNum.text = data.gameMinPlayer.ToString() + "-" + data.gameMaxPlayer.ToString()
            + "（推荐" + data.gameOptimumPlayer.ToString() + "人）";


        if (data.gameMaxDuration == data.gameMinDuration)
            textTime.text = string.Format("时长 ：{0}分钟", data.gameMinDuration);
        else textTime.text = string.Format("时长 ：{0}-{1}分钟", data.gameMinDuration, data.gameMaxDuration);
 
        textDifficulty.text = "难度 ： " + data.GameDifficultyCH;

        // Removes plain spaces from the description and indents the first line and every line
        // after a newline with two full-width spaces.
        textDescribe.text = Regex.Replace(data.gameDescription, " ", "", RegexOptions.IgnoreCase);
        textDescribe.text = "　　" + textDescribe.text;
        textDescribe.text = Regex.Replace(textDescribe.text, "\n", "\n　　", RegexOptions.IgnoreCase);

        // The cover loads asynchronously through AsyncImageDownload, so it can show up after the
        // rest of the page.
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(data.gameCover, imageGame);

        numRecommend.text = data.recommendNum.ToString();
        numNotRecommend.text = data.unRecommendNum.ToString();
        // Both vote buttons start in the neutral color and sprite, so a state left over from a
        // previous page never shows.
        RecommendHighted = false;
        textRecommend.color = CommonFunc.HexToColor("888888ff");
        numRecommend.color = CommonFunc.HexToColor("888888ff");
        NotRecommendHighted = false;
        textNotRecommend.color = CommonFunc.HexToColor("888888ff");
        numNotRecommend.color = CommonFunc.HexToColor("888888ff");
        // recommendStatus 1 means the user has liked the game and 2 means disliked; 0 and any
        // other value leave both buttons neutral.
        switch (data.recommendStatus)
        {
            case 1:
                SetRecommendButton();
                recommendHighted = true;
                break;
            case 2:
                SetNotRecommendButton();
                notRecommendHighted = true;
                break;
            case 0:
            default:
                break;
        }

        // The start button is hidden when there is no launch id or when the system config turns
        // games off.
        if (data.gameLaunchId == 0)
            buttonStart.gameObject.SetActive(false);
        if (!NetManager.Instance().systemConfigData.isOpenGame)
            buttonStart.gameObject.SetActive(false);

        if (data.unLocked)
            buttonStart.GetComponentInChildren<Text>().text = "启动";
        else buttonStart.GetComponentInChildren<Text>().text = "解锁";
    }

    public void Onclick_Return()
    {
        if (transCall)
            transCall.gameObject.SetActive(true);
        Destroy(gameObject);
    }

    public void Onclick_ButtonStart()
    {
        // A userid of -1 means no user is logged in, so the login page is opened in place of
        // starting the game.
        if (NetManager.Instance().userData.userid == -1)
        {
            requestType = 0;

            UIRootManager.Instance.CreatLogin(transform);
        }
        else
        {
            if (data.unLocked)
                WebSendMessage.Instance().SendCheckUserInRoomService();
            else
                WebSendMessage.Instance().SendGetGameUnlockCost(data.gameLaunchId);
        }
    }

    public void Onclick_ButtonDescribe()
    {

    }

    public void Onclick_ButtonVideo()
    {
        // A video URL that contains "landscape=1" switches the app to landscape with a matching
        // reference resolution before the web view opens.
        if (data.gameVideoUrl.Contains("landscape=1"))
        {
            WebViewDlg_New.isForceLandscape = true;
            if (transform.root.GetComponent<CanvasScaler>())
                transform.root.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1334, 750);
            SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
        }
        UIRootManager.Instance.CreatWebView(transform, data.gameVideoUrl, "视 频 介 绍");
    }

    public void Onclick_ButtonRule()
    {
        UIRootManager.Instance.CreatWebView(transform, data.gameRuleUrl, "规 则 说 明");
    }

    /// <summary>
    /// Pressing like again while it is highlighted sends 0, which clears the vote. requestType is
    /// set even when login is shown, so it names the last button pressed.
    /// </summary>
    public void Onclick_ButtonRecommend()
    {
        if (NetManager.Instance().userData.userid == -1)
            UIRootManager.Instance.CreatLogin(transform);
        else
        {
            if (recommendHighted)
                SendRecommendRequest(0);
            else SendRecommendRequest(1);
        }

        requestType = 1;
    }

    /// <summary>
    /// Works like Onclick_ButtonRecommend: sends 2 to dislike, or 0 when the dislike is already
    /// highlighted.
    /// </summary>
    public void Onclick_ButtonNotRecommend()
    {
        if (NetManager.Instance().userData.userid == -1)
        {
            UIRootManager.Instance.CreatLogin(transform);
        }
        else
        {
            if (notRecommendHighted)
                SendRecommendRequest(0);
            else SendRecommendRequest(2);
        }

        requestType = 2;
    }

    /// <summary>
    /// Posts the vote (0 none, 1 like, 2 dislike) for the current game and user. No callback is
    /// passed here; the count and highlight change in RefreshRecommend.
    /// </summary>
    public void SendRecommendRequest(int recommend)
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", data.id);
        form.AddField("userId", NetManager.Instance().userData.userid);
        form.AddField("recommend", recommend);

        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "encyclopaedia/RecommendBoardGame", null));
    }

    public static void CreatGameDetailsDlg(Transform transCall, Transform transParent, GameObject prefab)
    {
        GameObject creatObj = Instantiate(prefab);
        creatObj.name = "GameDetailsDlg";

        creatObj.GetComponent<GameDetailsDlg>().transCall = transCall;
        creatObj.transform.SetParent(transParent, false);
        // The caller's panel is hidden while the details page is shown and made active again by
        // Onclick_Return.
        transCall.gameObject.SetActive(false);
    }

    /// <summary>
    /// Requests details for the game id stored in userData. The user id is sent only when someone
    /// is logged in.
    /// </summary>
    internal void SendBoardGameInfoRequest()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", NetManager.Instance().userData.gameid);
        int userId = NetManager.Instance().userData.userid;
        if (userId != -1)
            form.AddField("userId", userId);

        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "encyclopaedia/GetBoardGameInfo", null));
    }

    /// <summary>
    /// Toggles the pressed button. The new status is set before the other button is reset, so that
    /// reset's own decrement fires only when switching. Example: when going from dislike to like,
    /// status becomes 1, the like count rises by one, and ResetNotRecommendButton lowers the
    /// dislike count by one.
    /// </summary>
    internal void RefreshRecommend(JsonData jsonData)
    {
        data = NetManager.Instance().userData.DescribeData;
        switch (requestType)
        {
            case 1://点赞
                if (RecommendHighted)
                {
                    data.recommendStatus = 0;
                    MinusCount(numRecommend);
                    ResetRecommendButton();
                }
                else
                {
                    data.recommendStatus = 1;
                    AddCount(numRecommend);
                    SetRecommendButton();
                }
                if (notRecommendHighted)
                    ResetNotRecommendButton();
                break;
            case 2://点踩
                if (NotRecommendHighted)
                {
                    data.recommendStatus = 0;
                    MinusCount(numNotRecommend);
                    ResetNotRecommendButton();
                }
                else
                {
                    data.recommendStatus = 2;
                    AddCount(numNotRecommend);
                    SetNotRecommendButton();
                }
                if (RecommendHighted)
                    ResetRecommendButton();
                break;
        }
    }

    /// <summary>
    /// Parses the label text as an integer and never lets it go below 0.
    /// </summary>
    public void MinusCount(Text commend)
    {
        int count = int.Parse(commend.text);
        count--;
        if (count < 0)
            count = 0;
        commend.text = count.ToString();
    }

    public void AddCount(Text commend)
    {
        int count = int.Parse(commend.text);
        count++;
        commend.text = count.ToString();
    }
    /// <summary>
    /// Besides clearing the highlight, this lowers the like count when the stored status is
    /// non-zero and a user is logged in. This is how an opposing vote is removed when the user
    /// switches.
    /// </summary>
    public void ResetRecommendButton()
    {
        RecommendHighted = false;
        textRecommend.color = CommonFunc.HexToColor("888888ff");
        if (data.recommendStatus != 0 && NetManager.Instance().userData.userid != -1)
            MinusCount(numRecommend);
        numRecommend.color = CommonFunc.HexToColor("888888ff");
    }

    public void SetRecommendButton()
    {
        RecommendHighted = true;
        textRecommend.color = CommonFunc.HexToColor("ffad23ff");
        numRecommend.color = CommonFunc.HexToColor("ffad23ff");
    }

    public void ResetNotRecommendButton()
    {
        NotRecommendHighted = false;
        textNotRecommend.color = CommonFunc.HexToColor("888888ff");
        if (data.recommendStatus != 0&& NetManager.Instance().userData.userid != -1)
            MinusCount(numNotRecommend);
        numNotRecommend.color = CommonFunc.HexToColor("888888ff");
    }

    public void SetNotRecommendButton()
    {
        NotRecommendHighted = true;
        textNotRecommend.color = CommonFunc.HexToColor("ff1043ff");
        numNotRecommend.color = CommonFunc.HexToColor("ff1043ff");
    }
}
