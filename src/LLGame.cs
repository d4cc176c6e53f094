/*
 * Drives the in-game canvas for the card table. On Awake it adapts the canvas scaler and, once
 * player data is loaded, runs Recv_InitGameData a single time to choose the run mode (AI, replay,
 * networked player or spectator) from LLData and NetManager state and set the buttons to match.
 * InitGameUI then hands card layout to the ready-card root controller, while OverTurnClearGameUI
 * and OverTurnInitGameUI tear cards down and rebuild them between turns. The other methods serve
 * UI requests: seats found by player index under PlayerRoot, voice and chat buttons, gift
 * animations, tips, a one-at-a-time message box, and leaving the room. The static LLData.runMode
 * is set here and put back to Net on exit and on destroy.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class LLGame : MonoBehaviour
{
    public Vector3 HandCardScale { get { return Vector3.one; } }
    public Vector3 DragCardScale { get { return Vector3.one; } }
    public Vector3 CompareCardScale { get { return new Vector3(1.31f, 1.31f, 1.31f); } }
    public Vector3 SingleCardOnPlayerScale { get { return new Vector3(1.31f, 1.31f, 1.31f); } }
    public Vector3 SingleCardScale { get { return new Vector3(2.0f, 2.0f, 2.0f); } }
    public Vector3 PlayerRootCardScale { get { return new Vector3(0.276f, 0.276f, 0.276f); } }
    public Vector3 AbandonCardScale { get { return new Vector3(0.276f, 0.276f, 0.276f); } }
    public Vector3 ReadyCardScale { get { return new Vector3(0.21f, 0.21f, 0.21f); } }
    public Vector2 CardSize { get { return new Vector2(191, 290); } }
    public Vector2 CardColliderSize { get { return new Vector2(4, 4); } }
    /// <summary>
    /// Messages that arrive while a box is already open wait here; ShowLLMessageBox drains them one
    /// at a time from each box's destroy callback.
    /// </summary>
    private Queue<string> messagequeue = new Queue<string>();
    public Transform darkCard;
    public Transform readyCardRoot;
    public Transform RoundTextRoot;
    public Transform playerRoot;
    public Transform tipsRoot;
    public Transform handCardRoot;
    public Transform abandonCardRoot;
    public Transform guardGuessRoot;
    public Transform removeCardRoot;
    [SerializeField]
    private Sprite sprSpeakOff;
    [SerializeField]
    private Sprite sprSpeakOn;
    [SerializeField]
    private Sprite sprLouderOff;
    [SerializeField]
    private Sprite sprLouderOn;
    [SerializeField]
    private GameObject panelConfirmPrefab;
    [SerializeField]
    public GameObject panelPlayResultPrefab;
    [SerializeField]
    private GameObject ShowCardStackPrefab;
    [SerializeField]
    private GameObject MessageBoxPrefab;
    [SerializeField]
    private GameObject giveUpBtn;
    [SerializeField]
    private GameObject returnBtn;
    public Sprite sprSeatNumImgMe;
    public Sprite sprSeatNumImgOther;
    /// <summary>
    /// Searched in order by both GetCardPrefab overloads, either by LLCard code or by object name.
    /// </summary>
    public GameObject[] cardsList;
    [HideInInspector]
    public GameObject toPlayer;
    public Material mat;
    /// <summary>
    /// Set by Recv_InitGameData before any other setup, so a later call, for example from InitUI,
    /// returns at once.
    /// </summary>
    [HideInInspector]
    public bool isInit = false;
    void Awake()
    {
        FitScreen();
        StartGame();
    }

    void FitScreen()
    {
        // Applies only to wide screens. A 2340x1080 screen gives about 2.17, which is at least
        // 1.8, so the scaler matches height. A 1920x1080 screen gives about 1.78 and keeps the
        // prefab's setting.
        if ((Screen.width * 1.0f / Screen.height) >= 1.8f)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 1.0f;
        }
    }

    public void StartGame()
    {
        InitUI();
    }

    void Start()
    {
        LLAudioManager.Instance().PlayBackgroundMusic(2);
    }

    /// <summary>
    /// Does nothing until player data exists and the current game message handler is a
    /// NetRecvMsgLoveLetter. That handler's MessageEndCallback is passed through as the callback
    /// for card setup.
    /// </summary>
    public void InitUI()
    {
        bool isPlayVideo = LLData.runMode == LLRunMode.PlayVideo;
        if (isInit == false && LLData.Instance().allPlayerData.Count > 0)
        {
            NetRecvMsgLoveLetter loveLetterCallBack = null;
            if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgLoveLetter)
                loveLetterCallBack = (NetRecvMsgLoveLetter)NetManager.Instance().netRecvMsg.gameRecvMsg;
            if (loveLetterCallBack != null)
                Recv_InitGameData(loveLetterCallBack.MessageEndCallback, LLData.Instance().isRecoverGame, isPlayVideo);
        }
    }

    public void Recv_InitGameData(System.Action initDataCallback = null, bool isRecoverGame = false, bool isPlayVideo = false)
    {
        if (isInit)
        {
            return;
        }
        isInit = true;

        Transform buttonSpeak = transform.Find("ButtonSpeak");
        Transform buttonLouder = transform.Find("ButtonLouder");

        // Brings the mic and speaker button sprites in line with the voice controller's current
        // state, when a controller exists.
        if (GVoiceController.Instance())
        {
            if (GVoiceController.Instance().GetMicStatus())
                buttonSpeak.GetComponent<Image>().sprite = sprSpeakOn;
            else
                buttonSpeak.GetComponent<Image>().sprite = sprSpeakOff;

            if (GVoiceController.Instance().GetSpeakerStatus())
                buttonLouder.GetComponent<Image>().sprite = sprLouderOn;
            else
                buttonLouder.GetComponent<Image>().sprite = sprLouderOff;
        }

        // A player with userid 0 marks a game against the computer. Run mode becomes AI and the
        // give-up button shows. Mic and speaker are switched off if they are on, and both voice
        // buttons are hidden.
        if (LLData.Instance().GetPlayerDataWithUserid(0) != null)
        {
            LLData.runMode = LLRunMode.AI;
            giveUpBtn.SetActive(true);
            returnBtn.SetActive(false);
            if (GVoiceController.Instance() && GVoiceController.Instance().GetMicStatus())
            {
                GVoiceController.Instance().SwitchMic();
                buttonSpeak.GetComponent<Image>().sprite = sprSpeakOff;
            }
            if (GVoiceController.Instance() && GVoiceController.Instance().GetSpeakerStatus())
            {
                GVoiceController.Instance().SwitchSpeaker();
                buttonLouder.GetComponent<Image>().sprite = sprLouderOff;
            }
            buttonSpeak.gameObject.SetActive(false);
            buttonLouder.gameObject.SetActive(false);
        }
        // Replay is checked after the AI branch and overwrites runMode. The watched user is the
        // local user if they hold a seat, else the first room member.
        if (isPlayVideo)
        {
            LLData.runMode = LLRunMode.PlayVideo;
            giveUpBtn.SetActive(false);
            returnBtn.SetActive(false);
            int playerindex = LLData.GetPlayerIndex(NetManager.Instance().userData.userid);
            RoomMemberData myUserData;
            if (playerindex != -1)
            {
                myUserData = NetManager.Instance().userData.roomMemberDataList[playerindex];
            }
            else
            {
                myUserData = NetManager.Instance().userData.roomMemberDataList[0];
            }
            LLData.Instance().watchUserid = myUserData.userid;
            buttonSpeak.gameObject.SetActive(false);
            buttonLouder.gameObject.SetActive(false);
        }
        else if (NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) != null && LLData.runMode != LLRunMode.AI)
        {
            // The local user is a room member and this is not an AI game, so they play over the
            // network. Giving up is offered only when there are two or fewer room members.
            LLData.runMode = LLRunMode.Net;
            returnBtn.SetActive(false);
            if (NetManager.Instance().userData.roomMemberDataList.Count <= 2)
            {
                giveUpBtn.SetActive(true);
            }
            else
            {
                giveUpBtn.SetActive(false);
            }
            buttonSpeak.gameObject.SetActive(true);
            buttonLouder.gameObject.SetActive(true);
        }
        else
        {
            // Anyone left is a spectator watching the first room member. If the AI branch already
            // set the mode, nothing here changes.
            if (LLData.runMode != LLRunMode.AI)
            {
                LLData.runMode = LLRunMode.Watch;
                RoomMemberData myUserData = NetManager.Instance().userData.roomMemberDataList[0];
                LLData.Instance().watchUserid = myUserData.userid;
                LLData.Instance().nextwatchUserid = myUserData.userid;
                giveUpBtn.SetActive(false);
                returnBtn.SetActive(true);
                buttonSpeak.GetComponent<Image>().sprite = sprSpeakOff;
                buttonSpeak.gameObject.SetActive(true);
                buttonLouder.gameObject.SetActive(true);
            }
        }
        // Chat stays visible in Net, Watch and AI modes and is hidden in any other mode, such as
        // replay.
        transform.Find("ButtonChat").gameObject.SetActive(LLData.runMode == LLRunMode.Net || LLData.runMode == LLRunMode.Watch || LLData.runMode == LLRunMode.AI);

        // The recover flag is cleared so recovery is handled once, then the offline marker of
        // every seat is refreshed.
        if (isRecoverGame)
        {
            LLData.Instance().isRecoverGame = false;
            RefreshAllMembersOffLine();
        }

        InitGameUI(initDataCallback);
    }
    /// <summary>
    /// Shows the seats, hides the unused ones and lines up a two-player table. It then has the
    /// ready-card root build the removed card, the draw pile (sized by paiduicards.Count) and each
    /// player's cards. The callback goes to InitPlayerRootCard.
    /// </summary>
    public void InitGameUI(System.Action initDataCallback = null)
    {
        abandonCardRoot.gameObject.SetActive(true);
        playerRoot.GetComponent<LLPlayerRoot>().UI_RefreshPlayerData();
        HideOtherPlayer();
        SetTwoPlayerPosition();

        if (LLData.Instance().isOpenInteraction)
            ShowTips("你的回合，请出牌");
        transform.Find("RemoveCardRoot").Find("RemoveCard").gameObject.SetActive(true);

        readyCardRoot.GetComponent<LLReadyCardRootController>().InitRemoveCard();
        readyCardRoot.GetComponent<LLReadyCardRootController>().InitReadyRootCard(LLData.Instance().paiduicards.Count);
        readyCardRoot.GetComponent<LLReadyCardRootController>().InitPlayerRootCard(initDataCallback);
    }

    public void OverTurnClearGameUI()
    {
        //玩家的移除牌
        Transform removeCard = transform.Find("RemoveCardRoot/RemoveCard");
        // Each container is emptied with Destroy plus DetachChildren. Destroy takes effect at the
        // end of the frame, so detaching removes the children from the hierarchy at once, and a
        // rebuild in the same frame finds empty roots.
        foreach (Transform card in removeCard)
        {
            Destroy(card.gameObject);
        }
        removeCard.DetachChildren();
        Transform removeCardForTwo = transform.Find("RemoveCardRoot/RemoveCardForTwo");
        foreach (Transform card in removeCardForTwo)
        {
            Destroy(card.gameObject);
        }
        removeCardForTwo.DetachChildren();
        //玩家手牌
        foreach (Transform item in handCardRoot)
        {
            Destroy(item.gameObject);
        }
        handCardRoot.DetachChildren();
        //玩家对面牌
        foreach (Transform FuturePlayer in playerRoot)
        {
            foreach (Transform card in FuturePlayer.Find("PlayerCard"))
            {
                Destroy(card.gameObject);
            }
            FuturePlayer.Find("PlayerCard").DetachChildren();
        }

        abandonCardRoot.GetComponent<LLAbandonCardController>().ClearAbandonTopImage();
        readyCardRoot.GetComponent<LLReadyCardRootController>().ClearReadyRoot();
    }

    /// <summary>
    /// Counterpart that rebuilds after OverTurnClearGameUI. Unlike InitGameUI, it leaves seat
    /// visibility and positions as they are.
    /// </summary>
    public void OverTurnInitGameUI(System.Action overTurnInitCallback = null)
    {
        if (LLData.Instance().isOpenInteraction)
            ShowTips("你的回合，请出牌");

        readyCardRoot.GetComponent<LLReadyCardRootController>().InitRemoveCard();
        readyCardRoot.GetComponent<LLReadyCardRootController>().InitReadyRootCard(LLData.Instance().paiduicards.Count);
        readyCardRoot.GetComponent<LLReadyCardRootController>().InitPlayerRootCard(overTurnInitCallback);
    }

    /// <summary>
    /// Seat objects are named 0 to n-1 under playerRoot and matched to allPlayerData by that same
    /// index. Seats whose userid is in scoreuserids also play the score effect; a null list only
    /// refreshes.
    /// </summary>
    public void RefreshAllPlayerGameUI(List<int> scoreuserids)
    {
        for (int i = 0; i < LLData.Instance().allPlayerData.Count; i++)
        {
            LLPlayer llPlayer = playerRoot.Find(i.ToString()).GetComponent<LLPlayer>();
            llPlayer.OverTurnRefreshPlayer();
            if (scoreuserids != null)
            {
                if (scoreuserids.Contains(LLData.Instance().allPlayerData[i].userid))
                {
                    llPlayer.PlayGetScoreExf();
                }
            }
        }
    }

    public GameObject GetCardPrefab(int cardCode)
    {
        foreach (GameObject card in cardsList)
        {
            LLCard cardcontroller = card.GetComponent<LLCard>();
            // Scans cardsList in order. A prefab without an LLCard ends the scan with null, and
            // finding no matching code also gives null.
            if (cardcontroller == null)
            {
                return null;
            }
            if (cardcontroller.cardCode == cardCode)
            {
                return card;
            }
        }
        return null;

    }

    /// <summary>
    /// Compares GameObject names; the first match wins, and null is returned when none matches.
    /// </summary>
    public GameObject GetCardPrefab(string cardName)
    {
        foreach (GameObject card in cardsList)
        {
            if (card.name == cardName)
            {
                return card;
            }
        }
        return null;
    }

    public void HideOtherPlayer()
    {
        // Seats run from 0 to 3. Every seat at or above the player count is hidden and its z reset
        // to 0. With 3 players only seat 3 is hidden; with 2, seats 2 and 3 are.
        for (int i = LLData.Instance().allPlayerData.Count; i < 4; i++)
        {
            Transform otherplayertrm = transform.Find(string.Format("PlayerRoot/{0}", i));
            otherplayertrm.gameObject.SetActive(false);
            otherplayertrm.localPosition = new Vector3(otherplayertrm.localPosition.x, otherplayertrm.localPosition.y, 0f);
        }
    }

    public void SetTwoPlayerPosition()
    {
        // In a two-player game, seats 0 and 1 move to the y of the discard pile's TopImage and
        // keep their x. The two-argument Vector3 gives them z 0.
        if (LLData.Instance().allPlayerData.Count == 2)
        {
            Transform otherplayertrm1 = transform.Find(string.Format("PlayerRoot/{0}", 0));
            Transform otherplayertrm2 = transform.Find(string.Format("PlayerRoot/{0}", 1));
            Transform topImg = abandonCardRoot.Find("TopImage");
            otherplayertrm1.position = new Vector3(otherplayertrm1.position.x, topImg.position.y);
            otherplayertrm2.position = new Vector3(otherplayertrm2.position.x, topImg.position.y);
        }
    }

    public void RefreshAllMembersOffLine()
    {
        RoomMemberData myUserData = null;
        for (int i = 0; i < LLData.Instance().allPlayerData.Count; i++)
        {
            LLPlayerData playerData = LLData.Instance().allPlayerData[i];
            // userid 0 gets a robot placeholder in place of a room lookup. Other ids not found in
            // the room list are skipped.
            if (playerData.userid == 0)
            {
                myUserData = new RoomMemberData()
                {
                    skinUrl = "",
                    nickName = "机器人",
                    isvip = false,
                    userid = 0
                };
            }
            else
            {
                myUserData = NetManager.Instance().userData.GetRoomMemberDataByUserID(playerData.userid);
            }

            if (myUserData != null)
            {
                // The seat comes from GetPlayerIndex, not from the loop index, and its offline
                // marker follows offLine.
                transform.Find("PlayerRoot/" + LLData.GetPlayerIndex(myUserData.userid)).Find("OfflineImage").gameObject.SetActive(myUserData.offLine);
            }
        }
    }

    public void RefreshSpeakerStatus()
    {
        List<RoomMemberData> roomlist = NetManager.Instance().userData.roomMemberDataList;
        Transform playerRoot = transform.Find("PlayerRoot");
        Transform Louder = null;
        for (int i = 0; i < 4; i++)
        {
            Louder = playerRoot.Find(i.ToString()).Find("Louder");
            // The Louder icon of seat i follows the speakStatus of room member i. Seats past the
            // end of the list keep their current state.
            if (i < roomlist.Count)
            {
                Louder.gameObject.SetActive(roomlist[i].speakStatus);
            }
        }
    }

    public void GiveUp()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.commonButton);
        LLConfirmController.CreateWithContentAndAction(ConfirmType.Surrender, panelConfirmPrefab, () =>
        {
            // After confirmation, a seated player sends a give-up message and stays in the scene.
            // Anyone else resets data, leaves the room, clears bIsPlaying and loads the Hall
            // scene.
            if (LLData.GetPlayerIndex(NetManager.Instance().userData.userid) != -1)
                NetManager.Instance().netSendMsg.loveLetter.Send_Giveup();
            else
            {
                LLData.Instance().ResetData();
                LLData.runMode = LLRunMode.Net;
                NetManager.Instance().RequestLeaveRoom();
                NetManager.Instance().userData.bIsPlaying = false;
                UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
            }
        });
    }

    /// <summary>
    /// Exit button for spectators. After confirmation it resets data, restores Net mode, leaves the
    /// room and loads the Hall, but does not clear bIsPlaying.
    /// </summary>
    public void ReturnBtnClick()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.commonButton);
        LLConfirmController.CreateWithContentAndAction(ConfirmType.Exit, panelConfirmPrefab, () =>
        {
            LLData.Instance().ResetData();
            LLData.runMode = LLRunMode.Net;
            NetManager.Instance().RequestLeaveRoom();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
        });
    }

    public void OnClick_Mic()
    {
        // Speaking is refused with a message box in Watch, PlayVideo and AI modes.
        if (LLData.runMode == LLRunMode.Watch)
        {
            GetLLGameScript().ShowLLMessageBox("旁观玩家不能发言");
            return;
        }
        else if (LLData.runMode == LLRunMode.PlayVideo)
        {
            GetLLGameScript().ShowLLMessageBox("播放战报不能发言");
            return;
        }
        else if (LLData.runMode == LLRunMode.AI)
        {
            GetLLGameScript().ShowLLMessageBox("人机对战不能发言");
            return;
        }

        Transform buttonSpeak = transform.Find("ButtonSpeak");
        if (buttonSpeak == null)
            return;

        // The sprite follows SwitchMic's return value, which is used as the new mic state.
        if (GVoiceController.Instance().SwitchMic())
            buttonSpeak.GetComponent<Image>().sprite = sprSpeakOn;
        else
            buttonSpeak.GetComponent<Image>().sprite = sprSpeakOff;
    }

    /// <summary>
    /// Unlike the mic, the speaker can be toggled in every mode; the sprite follows SwitchSpeaker's
    /// return value.
    /// </summary>
    public void OnClick_Louder()
    {
        Transform buttonLouder = transform.Find("ButtonLouder");
        if (buttonLouder == null)
            return;

        if (GVoiceController.Instance().SwitchSpeaker())
            buttonLouder.GetComponent<Image>().sprite = sprLouderOn;
        else
            buttonLouder.GetComponent<Image>().sprite = sprLouderOff;
    }

    public void OnClick_Chat()
    {
        CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
    }

    public void AvatarClick(int index)
    {
        ShowGiftPanel(index);
    }

    /// <summary>
    /// Gifts are unavailable in replay and AI modes. The index selects a room member, and indexes
    /// past the end of the list are ignored.
    /// </summary>
    private void ShowGiftPanel(int index)
    {
        if (LLData.runMode == LLRunMode.PlayVideo || LLData.runMode == LLRunMode.AI)
            return;

        GameObject MainCanvas = GameObject.Find("Canvas");
        if (MainCanvas == null)
            return;

        GiftDlg giftReport = MainCanvas.transform.Find("ImageGift").transform.GetComponent<GiftDlg>();
        if (null != giftReport)
        {
            List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
            if (index >= roomMemberDataList.Count)
                return;

            RoomMemberData player = roomMemberDataList[index];
            if (LLData.runMode == LLRunMode.AI && player.userid == 0)
            {
                GetLLGameScript().ShowLLMessageBox("对不起，机器人拒绝接受任何礼物。");
                return;
            }
            giftReport.ShowDialogGift(player.userid);
        }
    }

    public void StartLLSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        GameObject MainCanvas = GameObject.Find("ImageGift");
        if (MainCanvas == null)
            return;
        GiftDlg giftReport = MainCanvas.GetComponent<GiftDlg>();
        // The animation starts at the gift button clicked in the gift dialog, found by putting
        // btn_click_index into its path, and ends at the target's seat. A target without a seat is
        // skipped.
        Transform startTransf = MainCanvas.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftReport.btn_click_index + "/Button" + giftReport.btn_click_index).transform;
        int playerIndex = LLData.GetPlayerIndex(receiveGiftData.targetuserid);
        if (playerIndex == -1)
            return;
        Transform playerRoot = transform.Find("PlayerRoot");
        GiftAnimUtil.Instance().PlaySendGiftAnim(startTransf.position, playerRoot.Find(string.Format("{0}", playerIndex)).position, receiveGiftData.giftid);
    }
    public void PlayLLGiftAnim(ReceiveGiftData receiveGiftData)
    {
        int playerIndex1 = LLData.GetPlayerIndex(receiveGiftData.targetuserid);
        if (playerIndex1 == -1)
            return;
        int playerIndex2 = LLData.GetPlayerIndex(receiveGiftData.userid);
        Transform playerRoot = transform.Find("PlayerRoot");
        // The sender may have no seat, for example a spectator. In that case the animation starts
        // at (Screen.width, Screen.height).
        Vector3 position1 = playerIndex2 == -1 ? new Vector3(Screen.width, Screen.height, 0) : playerRoot.Find(string.Format("{0}", playerIndex2)).position;
        GiftAnimUtil.Instance().PlayReceiveGiftAnim(position1, playerRoot.Find(string.Format("{0}", playerIndex1)).position, receiveGiftData.giftid);
    }
    /// <summary>
    /// Leaving the scene resets the game message handler, LLData and the run mode, so the next game
    /// starts in Net mode.
    /// </summary>
    private void OnDestroy()
    {
        NetRecvMsgLoveLetter loveLetterCallBack = null;
        if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgLoveLetter)
            loveLetterCallBack = (NetRecvMsgLoveLetter)NetManager.Instance().netRecvMsg.gameRecvMsg;
        if (loveLetterCallBack != null)
            loveLetterCallBack.Reset();

        LLData.Instance().ResetData();
        LLData.runMode = LLRunMode.Net;
    }

    /// <summary>
    /// Looks up the fixed path Canvas/GameRoot; returns null when no Canvas object exists.
    /// </summary>
    public static LLGame GetLLGameScript()
    {
        GameObject MainCanvas = GameObject.Find("Canvas");
        if (MainCanvas == null)
            return null;

        LLGame llGame = MainCanvas.transform.Find("GameRoot").GetComponent<LLGame>();
        if (llGame == null)
            return null;

        return llGame;
    }

    public void ShowTips(string text)
    {
        tipsRoot.gameObject.SetActive(true);
        tipsRoot.Find("Text").GetComponent<Text>().text = text;
        // Pending Invoke calls are not cancelled, so each earlier call still hides the root 2
        // seconds after it was made.
        Invoke("HideTips", 2.0f);
    }

    void HideTips()
    {
        tipsRoot.gameObject.SetActive(false);
    }

    public void ShowCardStack(List<int> cardCodes)
    {
        GameObject ShowCard = Instantiate(ShowCardStackPrefab, transform);
        // Made the last child so it draws over the rest of the game UI.
        ShowCard.transform.SetAsLastSibling();
        ShowCard.GetComponent<LLShowCardController>().ShowCardStack(cardCodes);
    }

    public Canvas AddLayer(Transform card)
    {
        Canvas tmpCanvas = null;

        if (null == card.GetComponent<Canvas>())
        {
            tmpCanvas = card.gameObject.AddComponent<Canvas>();
        }
        else
        {
            tmpCanvas = card.GetComponent<Canvas>();
            tmpCanvas.enabled = true;
        }

        // Override sorting with order 11 makes the card draw above the other UI under the main
        // canvas. An existing canvas on the card is re-enabled and reused.
        tmpCanvas.overrideSorting = true;
        int tmpSortOrder = GameObject.Find("Canvas").GetComponent<Canvas>().sortingOrder;
        tmpCanvas.sortingOrder = 11;
        return tmpCanvas;
    }

    /// <summary>
    /// A card with its own canvas needs its own GraphicRaycaster to receive pointer events. An
    /// existing raycaster is re-enabled.
    /// </summary>
    public GraphicRaycaster AddGraphicRaycaster(Transform card)
    {
        GraphicRaycaster tmpGraphicRaycaster = null;

        if (null == card.GetComponent<GraphicRaycaster>())
        {
            tmpGraphicRaycaster = card.gameObject.AddComponent<GraphicRaycaster>();
        }
        else
        {
            tmpGraphicRaycaster = card.GetComponent<GraphicRaycaster>();
            tmpGraphicRaycaster.enabled = true;
        }

        return tmpGraphicRaycaster;
    }

    public LayoutElement AddLayoutElement(Transform card)
    {
        LayoutElement tmpLayoutElement = null;

        if (null == card.GetComponent<LayoutElement>())
        {
            tmpLayoutElement = card.gameObject.AddComponent<LayoutElement>();
        }
        else
        {
            tmpLayoutElement = card.GetComponent<LayoutElement>();
        }

        // ignoreLayout lets the card be placed freely even under a layout group.
        tmpLayoutElement.ignoreLayout = true;
        return tmpLayoutElement;
    }

    public void ShowGameEndPanel(LLGameEndController.GameEndData data)
    {
        LLGameEndController.ShowGameEndPanel(data);
    }

    public void RefreshRound(int gamenum)
    {
        RoundTextRoot.Find("Text").GetComponent<Text>().text = string.Format("第{0}轮", gamenum);
        // The round text shows from round 1 on; a round of 0 or less hides it.
        RoundTextRoot.gameObject.SetActive(gamenum >= 1);
    }

    private bool bMessageIsShown = false;
    /// <summary>
    /// Only one box is shown at a time and later messages queue. The box is told whether more
    /// messages are waiting. Its ondestroy clears the flag and shows the next queued message,
    /// chaining until the queue is empty.
    /// </summary>
    public void ShowLLMessageBox(string message)
    {
        if (bMessageIsShown == false)
        {
            bMessageIsShown = true;
            GameObject MessageBoxs = Instantiate(MessageBoxPrefab, GameObject.Find("Canvas").transform, false);
            MessageBoxs.GetComponent<LLMessageBox>().ShowLLMessageBox(message, messagequeue.Count > 0 ? true : false);
            MessageBoxs.GetComponent<LLMessageBox>().ondestroy = () =>
            {
                bMessageIsShown = false;
                if (messagequeue.Count > 0)
                {
                    string messagestr = messagequeue.Dequeue();
                    ShowLLMessageBox(messagestr);
                }
            };
        }
        else
        {
            messagequeue.Enqueue(message);
        }
    }
}
