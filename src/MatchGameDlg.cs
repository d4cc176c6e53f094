/*
 * Drives a quick-match dialog through three panels: one for choosing games, power mode and bounty
 * tier, a waiting view with an animated spinner and elapsed timer, and a ready view with player
 * heads and a countdown. Selections live in chooseGameList, where entry i means game ID i+1, and
 * are saved to and restored from PlayerPrefs. OnClick_Match filters the ticked games, asks the
 * asset bundle loader what must be downloaded, and either hands off the download or sends the
 * match request. ShowMatching, ShowMatched, RefreshHead and CancelMatch are public entry points
 * that switch panels and redraw them, while Update advances the spinner and the timers.
 */
using UnityEngine;
using UnityEngine.UI;
using SG;
using System.Collections.Generic;

public class MatchGameDlg : MonoBehaviour {

    public Sprite sprEmpty;
    public Sprite sprSelect;
    public Sprite sprLock;
    [SerializeField]
    private Sprite[] sprAnim;
    public Sprite sprUnready;
    public Sprite sprReady;
    [SerializeField]
    private GameObject goChooseGame;
    [SerializeField]
    private GameObject goMatchGame;
    [SerializeField]
    private GameObject goReady;
    [SerializeField]
    private GameObject goHead;
    [SerializeField]
    private GameObject scrollView;
    [SerializeField]
    private Image imgPowerNone;
    [SerializeField]
    private Image imgPowerNear;
    [SerializeField]
    private Image imgChooseAllGame;
    [SerializeField]
    private Image imgGold100;
    [SerializeField]
    private Image imgGold200;
    [SerializeField]
    private Image imgGold300;
    [SerializeField]
    private Image imgAnim;
    [SerializeField]
    private Image imgReady;
    [SerializeField]
    private Text textTime;
    [SerializeField]
    private Text textEstimate;
    [SerializeField]
    private Image imgGameIcon;
    [SerializeField]
    private Text textGameName;
    [SerializeField]
    private Text textBountyMode;
    [SerializeField]
    private Text textReadyCount;
    [SerializeField]
    private Text textReadyTime;

    [SerializeField]
    private AudioClip clipFailed;
    [SerializeField]
    private AudioClip clipSuccess;
    [SerializeField]
    private AudioClip clipReady;
    private AudioSource audioSource;

    /// <summary>
    /// Holds 1-based game IDs. ReadBtnInfo loads them from PlayerPrefs and OnClick_Match rebuilds
    /// them, and they are the IDs sent with the match request.
    /// </summary>
    private List<int> gameIDList = new List<int>();
    [HideInInspector]
    public List<bool> chooseGameList = new List<bool>();
    [HideInInspector]
    public bool bChooseAllGame = false;
    /// <summary>
    /// Set by OnClick_ChoosePower. A value of 0 lights the "near" image, and any other value lights
    /// the "none" image.
    /// </summary>
    private int nPowerMode = 1;
    /// <summary>
    /// Bounty tier from 0 to 3. The three gold images fill cumulatively up to this tier.
    /// </summary>
    private int nBountyMode = 0;

    //动画倒计时
    private bool bAnimUpdate = false;
    /// <summary>
    /// Time accumulated since the last frame switch. It keeps its remainder, so the frame timing
    /// does not drift.
    /// </summary>
    private float fAnimTime = 0f;
    private float fAnimIntervalTime = 0.2f;
    private int nAnimIndex = 0;
    //等待时间
    private float fWaitTime = 0f;
    /// <summary>
    /// Value of fWaitTime at the last timer redraw, so the text updates roughly once a second
    /// rather than every frame.
    /// </summary>
    private float fLastChangeText = 0f;
    //预估时间
    private int estimateSecond;
    //倒计时
    private float fReadyCountdown;

    //灰色
    private Color grey = new Color(0.4f,0.4f,0.4f);

    /// <summary>
    /// Loads the saved selections once, before OnEnable or any click reads chooseGameList.
    /// </summary>
    void Awake ()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        ReadBtnInfo();
    }
    /// <summary>
    /// Every time the dialog opens, it returns to the choose panel and asks the server for
    /// quick-match info.
    /// </summary>
    private void OnEnable()
    {
        goChooseGame.SetActive(true);
        goMatchGame.SetActive(false);
        goReady.SetActive(false);

        WebSendMessage.Instance().SendGetQuickMatchInfo();
    }

    void Update ()
    {
        //动画帧率刷新
        if (bAnimUpdate) {
            //动画
            fAnimTime += Time.deltaTime;
            // With the 0.2 s interval, a frame of 0.25 s leaves 0.05 after the subtraction, so the
            // next switch comes correspondingly sooner.
            if (fAnimTime > fAnimIntervalTime) {
                fAnimTime -= fAnimIntervalTime;
                // Wraps around the frames; with 4 sprites the index runs 0, 1, 2, 3, 0.
                nAnimIndex = (nAnimIndex + 1) % sprAnim.Length;
                imgAnim.sprite = sprAnim[nAnimIndex];
            }

            //等待时间
            fWaitTime += Time.deltaTime;
            if (fWaitTime - fLastChangeText > 1) {
                fLastChangeText = fWaitTime;
                // Shows the elapsed seconds as minutes:seconds, so 75.3 s displays as 01:15.
                textTime.text = string.Format("{0:D2}:{1:D2}",(int)(fWaitTime / 60),(int)(fWaitTime % 60));
            }
        }
        // The ready countdown runs independently of bAnimUpdate and only while the ready panel is
        // active.
        if (goReady.activeSelf) {
            fReadyCountdown -= Time.deltaTime;
            if (fReadyCountdown > 0) {
                textReadyTime.text = string.Format("倒计时：{0}s", (int)fReadyCountdown);
            }
            else {
                // Clamps at zero so the text never shows a negative count.
                fReadyCountdown = 0;
                textReadyTime.text = "倒计时：0s";
            }
        }
    }

    public void OnClick_CloseGameChooseDlg ()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Stops the spinner and resets the panels before hiding, then asks the server to cancel
    /// matching.
    /// </summary>
    public void OnClick_CloseMatchGameDlg ()
    {
        bAnimUpdate = false;
        goChooseGame.SetActive(true);
        goMatchGame.SetActive(false);
        gameObject.SetActive(false);

        WebSendMessage.Instance().SendCancleMatchService();
    }

    /// <summary>
    /// Builds the request from the ticked games and saves the choices. It then either passes
    /// missing bundles to the loader or sends the request at once.
    /// </summary>
    public void OnClick_Match ()
    {
        gameIDList.Clear();
        for (int i = 0; i < chooseGameList.Count; i++) {
            // Skips indices 4 and 11 and any game the server list marks locked. The lookup expects
            // a server entry for every ticked game ID.
            if (chooseGameList[i] && i != 11 && i != 4 && NetManager.Instance().netLoudspeaker.gameInfoInMatchList.Find(info => info.gameid == i + 1).unlock) {
                gameIDList.Add(i + 1);
            }
        }
        // If nothing usable is chosen, it shows a prompt and sends nothing.
        if (gameIDList.Count == 0) {
            CommonFunc.ShowMessage("请先选择一款游戏...", 0);
            return;
        }

        RecordBtnInfo();

        List<string> abTypeList = new List<string>();
        for (int i = 0; i < gameIDList.Count; i++) {
            // Bundle names are the lower-cased GameType names of the chosen IDs, kept in the same
            // order as the version list.
            abTypeList.Add(((GameType)gameIDList[i]).ToString().ToLower());
        }
        List<int> version = GetSourceVersionList(gameIDList);
        List<string> notExistAssetList = new List<string>();
        List<int> notExistVersionList = new List<int>();
        // Fills the two ref lists in parallel with the bundles and versions the loader reports as
        // needing download.
        AssetBundleLoader.Instance().GetNeedDownload(abTypeList, version, ref notExistAssetList, ref notExistVersionList);

        if (notExistAssetList.Count > 0) {
            // The dialog hides itself and passes its own GameObject to the loader for the
            // download.
            gameObject.SetActive(false);
            AssetBundleLoader.Instance().DownloadAssetBundleList(notExistAssetList, notExistVersionList, gameObject);
        }
        else {
            // No bundle is missing, so the match request goes out immediately.
            AfterDownloadAction(true);
        }
    }
    /// <summary>
    /// Returns one source version per ID, in the same order as gameIDList, taken from the server's
    /// game info list.
    /// </summary>
    private List<int> GetSourceVersionList(List<int> gameIDList) {
        List<GameInfoInMatch> gameInfoInMatchs = NetManager.Instance().netLoudspeaker.gameInfoInMatchList;
        List<int> lst = new List<int>();
        foreach (int id in gameIDList) {
            lst.Add(gameInfoInMatchs.Find(i => i.gameid == id).sourceversion);
        }
        return lst;
    }
    /// <summary>
    /// Sends gameIDList together with the current power and bounty modes as the match request.
    /// </summary>
    private void AfterDownloadAction(bool bFromDisk)
    {
        WebSendMessage.Instance().SendQuickMatchSerivce(gameIDList, nPowerMode, nBountyMode);
    }

    public void OnClick_ChoosePower (int mode)
    {
        nPowerMode = mode;
        if (nPowerMode == 0) {
            imgPowerNone.sprite = sprEmpty;
            imgPowerNear.sprite = sprSelect;
        } else {
            imgPowerNone.sprite = sprSelect;
            imgPowerNear.sprite = sprEmpty;
        }
    }
    /// <summary>
    /// Keeps bChooseAllGame and its checkbox sprite in step with each other.
    /// </summary>
    private void RefreshChooseAllGame (bool bAll)
    {
        bChooseAllGame = bAll;
        if (bChooseAllGame) {
            imgChooseAllGame.sprite = sprSelect;
        } else {
            imgChooseAllGame.sprite = sprEmpty;
        }
    }
    /// <summary>
    /// Toggles every game at once, but indices 4 and 11 are always cleared, matching their
    /// exclusion in OnClick_Match.
    /// </summary>
    public void OnClick_ChooseAllGame ()
    {
        RefreshChooseAllGame(!bChooseAllGame);
        for (int i = 0; i < chooseGameList.Count; i++) {
            if (i == 4 || i == 11) {
                chooseGameList[i] = false;
            }
            else {
                chooseGameList[i] = bChooseAllGame;
            }
        }
        
        RefreshScrollView();
    }
    public void OnClick_ChooseGold (int mode)
    {
        List<BountyInfoInMatch> bountyInfoInMatchList  = NetManager.Instance ().netLoudspeaker.bountyInfoInMatchList;
        // A tier the server marks locked makes the click do nothing. A tier absent from the list
        // is let through.
        for (int i = 0; i < bountyInfoInMatchList .Count; i++) {
            if (bountyInfoInMatchList [i].level == mode) {
                if (!bountyInfoInMatchList [i].unlock) {
                    return;
                } else {
                    break;
                }
            }
        }

        // Clicking the current top tier steps down one tier. For example, at tier 2, clicking 2
        // gives 1, clicking 3 gives 3, and clicking 1 gives 1.
        if (nBountyMode== 1 && mode == 1) {
            nBountyMode = 0;
        } else if (nBountyMode== 2 && mode == 2) {
            nBountyMode= 1;
        } else if (nBountyMode == 3 && mode == 3) {
            nBountyMode = 2;
        } else {
            nBountyMode = mode;
        }

        // Values outside 0 to 3 leave the images unchanged.
        switch (nBountyMode) {
            case 0:
                imgGold100.sprite = sprEmpty;
                imgGold200.sprite = sprEmpty;
                imgGold300.sprite = sprEmpty;
                break;
            case 1:
                imgGold100.sprite = sprSelect;
                imgGold200.sprite = sprEmpty;
                imgGold300.sprite = sprEmpty;
                break;
            case 2:
                imgGold100.sprite = sprSelect;
                imgGold200.sprite = sprSelect;
                imgGold300.sprite = sprEmpty;
                break;
            case 3:
                imgGold100.sprite = sprSelect;
                imgGold200.sprite = sprSelect;
                imgGold300.sprite = sprSelect;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the ready sound and reports readiness for the current room. RefreshHead later disables
    /// the button once the server list shows this user as ready.
    /// </summary>
    public void OnClick_Ready ()
    {
        if (audioSource != null) {
            audioSource.clip = clipReady;
            audioSource.Play();
        }
        WebSendMessage.Instance().SendReadyService(NetManager.Instance().userData.curRoomData.roomid,true);
    }

    public void RefreshAllGameLock ()
    {
        // Resets the tier to 0 first, so OnClick_ChooseGold applies the saved tier directly
        // instead of stepping down when the saved tier equals the current one.
        nBountyMode = 0;
        int power = PlayerPrefs.GetInt("MatchPower", 1);
        int bounty = PlayerPrefs.GetInt("MatchBounty", 0);
        OnClick_ChoosePower(power);
        OnClick_ChooseGold(bounty);
        // The all-games checkbox lights only when exactly 24 IDs are stored.
        RefreshChooseAllGame(gameIDList.Count == 24);
        RefreshScrollView();
    }
    private void RefreshScrollView() {
        // The scroll list is fixed at 24 entries and rebuilt through InitOnStart.
        scrollView.GetComponent<LoopVerticalScrollRect>().totalCount = 24;
        scrollView.GetComponent<InitOnStart>().Refresh();
    }
    public void ResetChooseAllGameBtn() {
        bChooseAllGame = false;
        if (bChooseAllGame) {
            imgChooseAllGame.sprite = sprSelect;
        } else {
            imgChooseAllGame.sprite = sprEmpty;
        }
    }

    /// <summary>
    /// Only stores the value. ShowMatching formats it, so it has to be set before that call for the
    /// estimate to be current.
    /// </summary>
    public void SetEstimatedTime (int est)
    {
        estimateSecond = est;
    }
    /// <summary>
    /// Switches to the waiting panel and restarts the spinner and elapsed timer. An estimate of 125
    /// s shows as 02:05.
    /// </summary>
    public void ShowMatching ()
    {
        goChooseGame.SetActive(false);
        goMatchGame.SetActive(true);
        goReady.SetActive(false);

        bAnimUpdate = true;
        nAnimIndex = 0;
        imgAnim.sprite = sprAnim[nAnimIndex];
        fWaitTime = 0;
        fLastChangeText = 0;
        textTime.text = "00:00";
        textEstimate.text = string.Format("预估时间：{0:D2}:{1:D2}", estimateSecond / 60, estimateSecond % 60);
    }
    /// <summary>
    /// Switches to the ready panel, draws one head per matched player, and fetches the room's game
    /// bundle so the room connection can follow.
    /// </summary>
    public void ShowMatched (int countdown)
    {
        if (audioSource != null) {
            audioSource.clip = clipSuccess;
            audioSource.Play();
        }
        fReadyCountdown = countdown;
        goMatchGame.SetActive(false);
        goReady.SetActive(true);
        imgReady.sprite = sprUnready;
        // Re-enables the ready button, which RefreshHead disables once this user is ready.
        imgReady.GetComponent<Button>().interactable = true;

        List<PlayerDataInMatch> playersInMatchList = NetManager.Instance().netLoudspeaker.playersInMatchList;
        int userid = NetManager.Instance().userData.userid;
        int curMode = 0;
        RectangleImage rectIcon = null;

        // Head slots beyond the player count are hidden, and players beyond the slot count get no
        // head.
        for (int i = 0; i < goHead.transform.childCount; i++) {
            if (playersInMatchList.Count > i) {
                Transform transPlayer = goHead.transform.GetChild(i);
                transPlayer.gameObject.SetActive(true);
                Transform transIcon = transPlayer.GetChild(0);
                rectIcon = transIcon.GetComponent<RectangleImage>();
                // Icons start grey; RefreshHead turns the ready players white.
                rectIcon.color = grey;
                transIcon.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(playersInMatchList[i].iconurl, rectIcon);

                if (playersInMatchList[i].userId == userid) {
                    // The bounty label follows this user's own level, so a level of 2 shows 200.
                    curMode = playersInMatchList[i].gameBountyLevel;
                }
            }
            else {
                goHead.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        RoomData roomData = NetManager.Instance().userData.curRoomData;
        imgGameIcon.sprite = GameIconsCache.Instance().GetGameIcon(roomData.gameid);
        textGameName.text = CommonFunc.GetGameChineseName(roomData.gameid);
        textReadyCount.text = string.Format("{0}/{1} 已就绪", 0, playersInMatchList.Count);
        textReadyTime.text = string.Format("倒计时：{0}s", countdown);

        if (curMode == 0) {
            textBountyMode.text = "无赏金";
        } else {
            textBountyMode.text = string.Format("{0}赏金", 100 * curMode);
        }

        // Requests the game's source version, downloads that bundle, and on completion connects to
        // the room.
        WebSendMessage.Instance().SendGetGameSourceVersion(roomData.gameid, 
            (int gameVersion)=> {
                string abType = ((GameType)roomData.gameid).ToString().ToLower();
                AssetBundleLoader.Instance().DownloadAssetBundle(abType.ToLower(), gameVersion, AfterDownloadCurSceneAction);
            }
        );
    }
    /// <summary>
    /// Records the room's game as the current game and opens the XMPP connection to the room's host
    /// and port.
    /// </summary>
    private void AfterDownloadCurSceneAction()
    {
        RoomData roomInfo = NetManager.Instance().userData.curRoomData;
        NetManager.Instance().userData.gameid = roomInfo.gameid;
        NetManager.Instance().XMPPConnect(roomInfo.host, roomInfo.port);
    }
    /// <summary>
    /// Recounts ready players from the server list on every call and recolours the heads. Only
    /// players that have a head slot are counted as ready.
    /// </summary>
    public void RefreshHead()
    {
        int readyCount = 0;
        int userid = NetManager.Instance().userData.userid;
        List<PlayerDataInMatch> playersInMatchList = NetManager.Instance().netLoudspeaker.playersInMatchList;
        for (int i = 0; i < playersInMatchList.Count; i++) {
            Transform transIcon = null;
            if (i < goHead.transform.childCount) {
                transIcon = goHead.transform.GetChild(i).GetChild(0);
                if (playersInMatchList[i].ready) {
                    readyCount++;
                    transIcon.GetComponent<RectangleImage>().color = Color.white;
                } else {
                    transIcon.GetComponent<RectangleImage>().color = grey;
                }
                // Once this user is ready, the button shows the ready sprite and stops taking
                // clicks.
                if (playersInMatchList[i].userId == userid && playersInMatchList[i].ready) {
                    imgReady.sprite = sprReady;
                    imgReady.GetComponent<Button>().interactable = false;
                }
            }
        }
        textReadyCount.text = string.Format("{0}/{1} 已就绪", readyCount, playersInMatchList.Count);
    }

    /// <summary>
    /// From the choose panel it only resets. From the waiting panel it also cancels matching on the
    /// server. From the ready panel it does nothing.
    /// </summary>
    public void CloseMatchDlg() {
        if (goChooseGame.activeSelf) {
            ResetDlg();
        } else if (goMatchGame.activeSelf) {
            ResetDlg();
            WebSendMessage.Instance().SendCancleMatchService();
        }
    }

    private void ResetDlg() {
        gameObject.SetActive(false);
        goChooseGame.SetActive(true);
        goMatchGame.SetActive(false);
        goReady.SetActive(false);
    }

    /// <summary>
    /// Plays the failure sound, returns to the choose panel and leaves the room. The dialog itself
    /// stays open.
    /// </summary>
    public void CancelMatch ()
    {
        if (audioSource != null) {
            audioSource.clip = clipFailed;
            audioSource.Play();
        }
        bAnimUpdate = false;
        goChooseGame.SetActive(true);
        goMatchGame.SetActive(false);
        goReady.SetActive(false);
        
        NetManager.Instance().RequestLeaveRoom();
    }
    
    /// <summary>
    /// Saves the ticked indices as comma-separated 1-based IDs, so ticks at 0 and 2 store "1,3". It
    /// also saves the power and bounty modes.
    /// </summary>
    private void RecordBtnInfo() {
        int nCount = 0;
        string str = "";
        for (int i = 0; i < chooseGameList.Count; i++) {
            if (chooseGameList[i]) {
                if (nCount == 0) {
                    str = string.Format("{0}", i + 1);
                } else {
                    str = string.Format("{0},{1}", str, i + 1);
                }
                ++nCount;
            }
        }
        PlayerPrefs.SetString("MatchGameID", str);
        PlayerPrefs.SetInt("MatchPower", nPowerMode);
        PlayerPrefs.SetInt("MatchBounty", nBountyMode);
    }
    /// <summary>
    /// Parses the saved IDs, then rebuilds chooseGameList with one flag per GameType from
    /// Carcassonne while the value stays below 27. Each flag is set where that value appears in the
    /// saved list.
    /// </summary>
    private void ReadBtnInfo() {
        gameIDList.Clear();
        string str = PlayerPrefs.GetString("MatchGameID", "");
        if (!string.IsNullOrEmpty(str)) {
            string[] arrayGameID = str.Split(',');
            for (int i = 0; i < arrayGameID.Length; i++) {
                // int.Parse throws if a stored piece is not a number.
                gameIDList.Add(int.Parse(arrayGameID[i]));
            }
        }
        chooseGameList.Clear();
        bool bResult = false;
        for (GameType e = GameType.Carcassonne; (int)e < 27; e++) {
            bResult = false;
            for (int i = 0; i < gameIDList.Count; i++) {
                if (gameIDList[i] == (int)e) {
                    bResult = true;
                }
            }
            chooseGameList.Add(bResult);
        }
    }

}
