/*
 * Runs the Dominion game screen. Awake sizes the canvas and builds the table from the shared
 * Dominion_Data and NetManager state, then starts the opening music. Recv_InitGameData runs once,
 * guarded by isInit. It picks a run mode (AI, PlayVideo, Net or Watch) from who is in the room,
 * sets up the buttons and seats, and creates the supply, cash and score piles. It then either
 * rebuilds a resumed hand and starts the turn, or lays out the whole deck, clears it after two
 * seconds and deals the hand, which ends in StartTurn. StartTurn and CloseTurn switch the hand
 * between playing and waiting and choose the action buttons. The voice buttons, the give-up and
 * exit dialogs, and the reset on destroy complete the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Expects to sit on a canvas object with a CanvasScaler and a Dominion_Animation, and with
/// children found by fixed paths such as UIRoot, HandCardRoot, ShownCardRoot and PlayerShowRoot. A
/// renamed child makes Find return null and the next call on it throw.
/// </summary>
public class Dominion_GameProcedure : MonoBehaviour
{
    /// <summary>
    /// The mic and speaker sprites come in on/off pairs. The buttons show whichever one matches the
    /// state the voice controller reports or returns after a switch.
    /// </summary>
    [SerializeField]
    private Sprite sprSpeakOff;
    [SerializeField]
    private Sprite sprSpeakOn;
    [SerializeField]
    private Sprite sprLouderOff;
    [SerializeField]
    private Sprite sprLouderOn;

    /// <summary>
    /// The seat-number badge uses the "me" sprite for the viewed user (the local user, or the
    /// watched user in Watch and PlayVideo) and the other sprite for everyone else.
    /// </summary>
    public Sprite sprSeatNumImgMe;
    public Sprite sprSeatNumImgOther;

    /// <summary>
    /// Passed to Dominion_ConfirmController for both the surrender and the exit dialogs. The
    /// confirmed action runs in the lambda given with it.
    /// </summary>
    [SerializeField]
    private GameObject panelConfirmPrefab;
    [SerializeField]
    private GameObject giveUpBtn;
    [SerializeField]
    private GameObject returnBtn;

    /// <summary>
    /// Searched by GetCardPrefab, so each prefab's GameObject name must equal the name
    /// Dominion_Func.GetCardEnName returns for its card code.
    /// </summary>
    [Space]
    public GameObject[] cardPrefabs;

    [Space]
    public Sprite[] NumberSprites;

    /// <summary>
    /// Set on the first call to Recv_InitGameData and never cleared here, so the table is built
    /// only once for the life of this component. InitUI also checks it before calling.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// Awake builds the table at once, so the game data must already be in Dominion_Data when the
    /// scene loads. If actioncards is still empty, InitUI does nothing and has to be called again
    /// later.
    /// </summary>
    private void Awake()
    {
        FitScreen();
        this.StartGame();

        Dominion_AudioManager.Instance().PlayGameStartMusic();
    }

    private void FitScreen()
    {
        // For example, 2340x1080 gives 2.17, which is at least 1.8, so the scaler matches height.
        // 1920x1080 gives 1.78, so the scaler keeps the match value set on it in the scene.
        float canvasRatio = (1f * Screen.width / Screen.height);
        if (canvasRatio >= 1.8f)
        {
            //宽屏
            GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
        }
    }

    /// <summary>
    /// Public entry point that only forwards to InitUI, so a caller can retry once the data has
    /// arrived.
    /// </summary>
    public void StartGame()
    {
        this.InitUI();
    }

    /// <summary>
    /// Registers RefreshSpeakerStatus with the voice controller. Start runs after Awake, so the
    /// seat objects this callback looks up already exist.
    /// </summary>
    void Start()
    {
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    /// <summary>
    /// 初始化部分ui
    /// </summary>
    public void InitUI()
    {
        // Read from the static runMode before Recv_InitGameData runs, because that method
        // overwrites runMode by its own rules.
        bool isVideo = false;
        if (Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            //播放战报
            isVideo = true;
        }
        // A non-empty actioncards list is taken as the sign that the first game data has arrived.
        // The message handler must be the Dominion one. Its MessageEndCallback is only called once
        // the first deal finishes, and only on the fresh-game path.
        if (!isInit && Dominion_Data.Instance().actioncards.Count > 0)
        {
            NetRecvMsgDominion dominionRecv = null;
            if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgDominion)
                dominionRecv = NetManager.Instance().netRecvMsg.gameRecvMsg as NetRecvMsgDominion;
            if (dominionRecv != null)
                this.Recv_InitGameData(dominionRecv.MessageEndCallback, Dominion_Data.Instance().isRecoverGame, isVideo);
        }
    }

    /// <summary>
    /// 获取初始游戏数据
    /// </summary>
    /// <param name="initDataCallback">初始数据获取成功之后的回调</param>
    public void Recv_InitGameData(System.Action initDataCallback = null, bool isRecoverGame = false, bool isPlayVideo = false)
    {
        // Guard against a second build. Without it, the piles and the hand would be instantiated
        // twice under the same roots.
        if (isInit)
            return;
        isInit = true;

        // All button and seat lookups below hang off this child. A missing UIRoot throws on the
        // next Find.
        Transform uiRootTrans = transform.Find("UIRoot");

        Transform speakBtnTrans = uiRootTrans.Find("ButtonSpeak");
        Transform louderBtnTrans = uiRootTrans.Find("ButtonLouder");
        // Uses Unity's object truth test. When the controller exists, both buttons start with the
        // sprite matching its current mic and speaker state.
        if (GVoiceController.Instance())
        {
            if (GVoiceController.Instance().GetMicStatus())
                speakBtnTrans.GetComponent<Image>().sprite = sprSpeakOn;
            else
                speakBtnTrans.GetComponent<Image>().sprite = sprSpeakOff;

            if (GVoiceController.Instance().GetSpeakerStatus())
                louderBtnTrans.GetComponent<Image>().sprite = sprLouderOn;
            else
                louderBtnTrans.GetComponent<Image>().sprite = sprLouderOff;
        }

        // A PlayerData with userid 0 is what marks a game against the AI here. In that case the
        // mode is set to AI, any open mic or speaker is switched off, its sprite is updated, and
        // both voice buttons are hidden.
        if (Dominion_Data.Instance().GetPlayerDataWithUserid(0) != null)
        {
            //机器人对战
            Dominion_Data.runMode = Dominion_RunMode.AI;
            //直接隐藏返回
            giveUpBtn.SetActive(true);
            // In an AI game the give-up button is the only way out shown; the return button stays
            // hidden.
            returnBtn.SetActive(false);

            //只要是人机，就关闭语音
            if (GVoiceController.Instance().GetMicStatus())
            {
                GVoiceController.Instance().SwitchMic();
                speakBtnTrans.GetComponent<Image>().sprite = sprSpeakOff;
            }
            if (GVoiceController.Instance().GetSpeakerStatus())
            {
                GVoiceController.Instance().SwitchSpeaker();
                louderBtnTrans.GetComponent<Image>().sprite = sprLouderOff;
            }
            speakBtnTrans.gameObject.SetActive(false);
            louderBtnTrans.gameObject.SetActive(false);
        }

        // Replay takes priority and overrides the AI mode set just above. The watched seat is the
        // local user's own seat if they were in the game; otherwise it is the first member.
        // GetPlayerIndex returns -1 when the user is not found, and at least one room member is
        // needed.
        if (isPlayVideo)
        {
            //回放战报
            Dominion_Data.runMode = Dominion_RunMode.PlayVideo;
            //隐藏放弃、退出
            giveUpBtn.SetActive(false);
            returnBtn.SetActive(false);

            int index = Dominion_Data.GetPlayerIndex(NetManager.Instance().userData.userid);
            RoomMemberData playerData = null;
            if (index != -1)
            {
                playerData = NetManager.Instance().userData.roomMemberDataList[index];
            }
            else
            {
                playerData = NetManager.Instance().userData.roomMemberDataList[0];
            }
            // watchUserid decides whose hand, ready pile and "me" badge are shown everywhere below
            // and in later deals.
            Dominion_Data.Instance().watchUserid = playerData.userid;

            speakBtnTrans.gameObject.SetActive(false);
            louderBtnTrans.gameObject.SetActive(false);
        }
        else if (NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) != null && Dominion_Data.runMode != Dominion_RunMode.AI)
        {
            //人人对战
            Dominion_Data.runMode = Dominion_RunMode.Net;
            // Net mode is reached when the local user is in the room list and the mode is not AI.
            // Players never get the return button; they leave through give-up.
            returnBtn.SetActive(false);

            // Give-up is offered only at tables of two or fewer. With two members it is shown;
            // with three or four it is hidden.
            if (NetManager.Instance().userData.roomMemberDataList.Count <= 2) {
                giveUpBtn.SetActive(true);
            } else {
                giveUpBtn.SetActive(false);
            }
            speakBtnTrans.gameObject.SetActive(true);
            louderBtnTrans.gameObject.SetActive(true);
        }
        else if (Dominion_Data.runMode != Dominion_RunMode.AI)
        {
            //旁观
            Dominion_Data.runMode = Dominion_RunMode.Watch;
            //默认第一
            var playerData = NetManager.Instance().userData.roomMemberDataList[0];
            //旁观状态指示
            Dominion_Data.Instance().watchUserid = playerData.userid;
            // A spectator starts on the first member. Both the current and the next watched id
            // point to them, so nothing switches until something else changes nextwatchUserid.
            Dominion_Data.Instance().nextwatchUserid = playerData.userid;
            //隐藏放弃、显示退出
            giveUpBtn.SetActive(false);
            // A spectator sees return instead of give-up. Their mic sprite is forced off, and
            // OnClick_Mic refuses to switch it in Watch mode.
            returnBtn.SetActive(true);
            //旁观不能发言
            speakBtnTrans.GetComponent<Image>().sprite = sprSpeakOff;

            speakBtnTrans.gameObject.SetActive(true);
            louderBtnTrans.gameObject.SetActive(true);
        }

        // Infos is always shown. Chat is shown in every mode except PlayVideo, because only Net,
        // Watch and AI are listed.
        uiRootTrans.Find("Infos").gameObject.SetActive(true);
        uiRootTrans.Find("ButtonChat").gameObject.SetActive(
            Dominion_Data.runMode == Dominion_RunMode.Net ||
            Dominion_Data.runMode == Dominion_RunMode.Watch ||
            Dominion_Data.runMode == Dominion_RunMode.AI);
        //生成供应牌
        CreateCard(Dominion_Data.Instance().actioncards, Dominion_Data.Instance().actioncardsnum, "PurchaseCardRoot", WarCardPosition.Purchase, true);

        //生成采购牌
        CreateCard(Dominion_Data.Instance().goldcards, Dominion_Data.Instance().goldcardsnum, "CashCardRoot", WarCardPosition.Cash, true);

        //生成得分牌
        CreateCard(Dominion_Data.Instance().pointcards, Dominion_Data.Instance().pointcardsnum, "ScoreCardRoot", WarCardPosition.Score, true);

        //生成玩家手里的牌
        if (isRecoverGame)
        {
            // The flag is cleared before the resume steps, so a later data load does not take this
            // branch again by mistake.
            Dominion_Data.Instance().isRecoverGame = false;
            //续局不会发牌，直接获取
            this.RefreshAllMembersOffLine();
            // A resumed game has no deal animation from a full deck. Offline marks are set, the
            // ready pile is pointed at the viewed user, that user's hand is dealt animated, and
            // StartTurn runs at once without waiting for the deal to finish.
            var gameAni = this.GetComponent<Dominion_Animation>();
            int userid = NetManager.Instance().userData.userid;
            if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
                userid = Dominion_Data.Instance().watchUserid;
            gameAni.transReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(userid);
            CreatePlayerCard(Dominion_Data.Instance().GetPlayerDataWithUserid(userid).handCardList, "HandCardRoot", WarCardPosition.Hand);
            //开始游戏
            this.StartTurn();
        }
        else
        {
            // A fresh game first lays the actor's whole card list flat in the hand area (fold
            // false, so no animation). The coroutine then clears it and deals the real hand,
            // passing the caller's callback along.
            CreatePlayerCard(Dominion_Data.Instance().NowActionPlayerData.allCardList, "HandCardRoot", WarCardPosition.Hand, false);
            //创建卡牌结束后直接处理洗牌
            StartCoroutine(ClearHandCard(initDataCallback));
        }

        //初始化玩家数据
        this.RefreshMembers();

        this.transform.GetComponent<Dominion_Animation>().InitQueueList();
    }

    /// <summary>
    /// Waits two seconds so the laid-out deck stays visible. It then asks Dominion_Animation to
    /// clear the hand toward the Ready position, and FirstDealCards runs from that clear's
    /// completion callback.
    /// </summary>
    IEnumerator ClearHandCard(System.Action callBack)
    {
        //初始化第一个位置的牌组
        yield return new WaitForSeconds(2);
        this.GetComponent<Dominion_Animation>().ClearHandCard(() =>
        {
            FirstDealCards(callBack);
        }, true, WarCardPosition.Ready);
        int userid = NetManager.Instance().userData.userid;
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
            userid = Dominion_Data.Instance().watchUserid;
        // Called right after starting the clear, without waiting for its callback.
        this.GetComponent<Dominion_Animation>().transReadyRoot.GetComponent<Dominion_ReadyController>().BeforeChangeReadyCard(userid);
    }

    private void FirstDealCards(System.Action callback)
    {
        // Watch and PlayVideo show the watched user's cards; every other mode shows the local
        // user's. DealCards and the resume path choose the user the same way.
        int userid = NetManager.Instance().userData.userid;
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
            userid = Dominion_Data.Instance().watchUserid;
        this.GetComponent<Dominion_Animation>().transReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(userid);
        // Animated deal (fold true). The outside callback runs first and StartTurn second, so
        // anything the message handler finishes is in place before the turn opens.
        CreatePlayerCard(Dominion_Data.Instance().GetPlayerDataWithUserid(userid).handCardList, "HandCardRoot", WarCardPosition.Hand, true, () =>
        {
            if (callback != null)
                callback();
            this.StartTurn();
        });
    }

    /// <summary>
    /// Used for later deals. It does nothing when the viewed user has no PlayerData, and then
    /// dealCardsCallback is never called.
    /// </summary>
    public void DealCards(System.Action dealCardsCallback = null)
    {
        int userid = NetManager.Instance().userData.userid;
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
            userid = Dominion_Data.Instance().watchUserid;
        this.GetComponent<Dominion_Animation>().transReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(userid);
        var playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);
        if (playerData != null)
        {
            CreatePlayerCard(playerData.handCardList, "HandCardRoot", WarCardPosition.Hand, true, dealCardsCallback);
        }
    }

    /// <summary>
    /// 开始轮流
    /// </summary>
    public void StartTurn()
    {
        // ChangeTurn marks the acting user. isOpenInteraction decides whether the local side may
        // act this turn; only then is the hand set to the playing state and are buttons offered.
        Dominion_Animation dominionAnim = transform.GetComponent<Dominion_Animation>();
        Dominion_UIRootController uiRootController = dominionAnim.transUIRoot.GetComponent<Dominion_UIRootController>();
        uiRootController.ChangeTurn(Dominion_Data.Instance().NowActionUserid);
        if (Dominion_Data.Instance().isOpenInteraction)
        {
            Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.StartTurn);
            // The turn prompt is shown for one second, together with the start-turn sound.
            CommonFunc.ShowMessage("该你执行动作了", 1f, null);
            //自己的回合才开启信息层
            dominionAnim.handCtrl.HandCardStatus = HandCardStatus.DaPai;

            //根据手牌判断按钮加高出现什么按钮
            bool hasActionCard = Dominion_Data.Instance().CheckPlayerHasActionCard(Dominion_Data.Instance().NowActionUserid);
            bool hasGoldCard = Dominion_Data.Instance().CheckPlayerHasGoldCard(Dominion_Data.Instance().NowActionUserid);
            // With no action card in hand, the buy options are refreshed at once, since there is
            // nothing to play first.
            if (!hasActionCard)
            {
                //没有行动牌就进行刷新购买牌
                dominionAnim.RefreshBuyCard();
            }
            if (hasActionCard)
            {
                // The button set follows from the hand. An action card with actions left shows
                // only end-action. An action card with no actions left shows auto-play-coins plus
                // end-buy if there is a coin card, otherwise end-buy alone.
                if (Dominion_Data.Instance().actionNum > 0)
                {
                    uiRootController.ChangeButtons(Buttons.JieShuXingDong);
                }
                else
                {
                    if (hasGoldCard)
                    {
                        uiRootController.ChangeButtons(Buttons.ZiDongDaChuQianBi, Buttons.JieShuGouMai);
                    }
                    else
                    {
                        uiRootController.ChangeButtons(Buttons.JieShuGouMai);
                    }
                }
            }
            else
            {
                // Without action cards, auto-play-coins appears only if the hand has a coin card
                // and buyNum is above 0. For example, coins with buyNum 1 give both buttons, while
                // the same hand with buyNum 0 gives end-buy only.
                if (hasGoldCard && Dominion_Data.Instance().buyNum > 0)//添加购买权限判断
                {
                    uiRootController.ChangeButtons(Buttons.ZiDongDaChuQianBi, Buttons.JieShuGouMai);
                }
                else
                {
                    uiRootController.ChangeButtons(Buttons.JieShuGouMai);
                }
            }
        }
        else
        {
            //其他人回合准备出牌
            dominionAnim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
        }
    }

    /// <summary>
    /// The table takes no more actions (a give-up sent, the game over): the turn's buttons hide,
    /// the hand and the piles no longer answer.
    /// </summary>
    public void CloseTurn()
    {
        Dominion_Animation dominionAnim = transform.GetComponent<Dominion_Animation>();
        // Clearing the flag first means a later StartTurn takes the waiting branch until the flag
        // is opened again. ChangeButtons with no arguments sets an empty button list.
        Dominion_Data.Instance().isOpenInteraction = false;
        dominionAnim.transUIRoot.GetComponent<Dominion_UIRootController>().ChangeButtons();
        dominionAnim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
        dominionAnim.ClearBuyCard();
    }

    public GameObject GetCardPrefab(string cardName)
    {
        // Linear search that returns the first prefab with a matching name, or null. A card code
        // with no prefab therefore reaches Instantiate with null, which throws.
        foreach (var card in cardPrefabs)
        {
            if (card.name == cardName)
                return card;
        }
        return null;
    }

    /// <summary>
    /// 生成大牌堆的牌
    /// </summary>
    /// <param name="cardCodeArray">卡牌数据</param>
    /// <param name="rootName">根目录</param>
    /// <param name="position">类型</param>
    /// <param name="bAnswerInput">是否有手牌处理</param>
    public void CreateCard(List<int> cardCodeArray, List<int> cardNumArray, string rootName, WarCardPosition position, bool bAnswerInput = false/*是否点击处理*/)
    {
        // One instance per pile. cardNumArray is read at the same index, so it must be at least as
        // long as cardCodeArray. For example, 10 action codes need 10 counts, such as 10 each.
        for (int i = 0; i < cardCodeArray.Count; ++i)
        {
            string resName = Dominion_Func.GetCardEnName(cardCodeArray[i]);
            var cardUnit = GameObject.Instantiate(GetCardPrefab(resName));
            cardUnit.name = resName;
            //隐藏卡牌背面
            cardUnit.transform.Find("back").gameObject.SetActive(false);
            //更新卡牌信息
            var card = cardUnit.GetComponentInChildren<Dominion_Card>();
            // Piles show the card's small sprite with the back hidden, so the face is visible on
            // the board.
            card.transform.Find("CardImage").GetComponent<Image>().sprite = card.smallSprite;

            //点击判断
            cardUnit.transform.SetParent(transform.Find(rootName), false);
            
            cardUnit.GetComponentInChildren<Dominion_Card>().warPosition = position;
            cardUnit.GetComponentInChildren<Dominion_Card>().CardNum = cardNumArray[i];
            cardUnit.GetComponentInChildren<Dominion_Card>().bAnswerInput = bAnswerInput;
        }
    }

    /// <summary>
    /// 生成玩家手中的牌
    /// </summary>
    /// <param name="cardCodeArray">卡牌数据</param>
    public void CreatePlayerCard(List<int> cardCodeArray, string rootName, WarCardPosition position, bool fold = true, System.Action creatPlayerCardCallback = null, bool bAnswerInput = false)
    {
        Transform root = transform.Find(rootName);
        if (fold)
        {
            // The animated path hands the list to Dominion_Animation.ChouPai along with the
            // current actor's userid. The callback is passed to it and runs when it chooses.
            GetComponent<Dominion_Animation>().ChouPai(cardCodeArray, creatPlayerCardCallback, null, Dominion_Data.Instance().NowActionUserid);
        }
        else
        {
            var handCtrl = GetComponentInChildren<Dominion_HandCardController>();
            // getPosition returns one slot per card, and those slots are stored back on the hand
            // controller. For example, 10 codes produce 10 positions, and card i is placed at
            // positions[i].
            List<Vector3> positions = handCtrl.Positions = handCtrl.getPosition(cardCodeArray.Count);
            for (int i = 0; i < cardCodeArray.Count; ++i)
            {
                string resName = Dominion_Func.GetCardEnName(cardCodeArray[i]);
                var cardUnit = GameObject.Instantiate(GetCardPrefab(resName));
                cardUnit.name = resName;
                cardUnit.transform.SetParent(root, false);
                
                //更新卡牌信息
                var card = cardUnit.GetComponentInChildren<Dominion_Card>();
                //点击判断
                cardUnit.GetComponentInChildren<Dominion_Card>().CardNum = 1;
                cardUnit.GetComponentInChildren<Dominion_Card>().warPosition = position;
                cardUnit.GetComponentInChildren<Dominion_Card>().bAnswerInput = bAnswerInput;
                //隐藏右角数字相关
                Transform cardRoot = card.transform;
                // Assumes the corner count display is made of the card object's last two children.
                // A card with fewer than two children throws here.
                int childCount = cardRoot.childCount;
                cardRoot.GetChild(childCount - 1).gameObject.SetActive(false);
                cardRoot.GetChild(childCount - 2).gameObject.SetActive(false);

                RectTransform rect = cardUnit.GetComponent<RectTransform>();
                // Cards are resized to the hand controller's cell size and then placed at the
                // computed world position with no rotation.
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
                rect.SetPositionAndRotation(positions[i], Quaternion.identity);
            }
            // The flat layout is synchronous, so its callback runs before CreatePlayerCard
            // returns.
            if (creatPlayerCardCallback != null)
                creatPlayerCardCallback();
        }
    }

    /// <summary>
    /// 刷新兑换区域
    /// </summary>
    public void RecoverCreateShownRootCard()
    {
        // Nothing is built for an empty shown list. Otherwise the current actor's shown cards are
        // laid out flat under ShownCardRoot.
        if (Dominion_Data.Instance().NowActionPlayerData.shownCardList.Count == 0)
            return;
        CreatePlayerCard(Dominion_Data.Instance().NowActionPlayerData.shownCardList, "ShownCardRoot", WarCardPosition.Shown, false);
    }

    /// <summary>
    /// Builds one card of count 1 under the given root, with its corner count hidden, and returns
    /// it to the caller. bAnswerInput is not set here, so it keeps whatever the prefab holds.
    /// </summary>
    public GameObject CreateSingleCard(int cardCode, string rootName, WarCardPosition position)
    {
        Transform root = transform.Find(rootName);

        string resName = Dominion_Func.GetCardEnName(cardCode);
        var cardUnit = GameObject.Instantiate(GetCardPrefab(resName));
        cardUnit.name = resName;
        cardUnit.transform.SetParent(root, false);

        cardUnit.GetComponentInChildren<Dominion_Card>().CardNum = 1;
        cardUnit.GetComponentInChildren<Dominion_Card>().warPosition = position;
        //隐藏右角数字相关
        Transform cardRoot = cardUnit.GetComponentInChildren<Dominion_Card>().transform;
        int childCount = cardRoot.childCount;
        cardRoot.GetChild(childCount - 1).gameObject.SetActive(false);
        cardRoot.GetChild(childCount - 2).gameObject.SetActive(false);

        return cardUnit;
    }

    #region 新手引导
    /// <summary>
    /// Fills Dominion_Data with a fixed table: ten supply piles of 10, three cash piles and four
    /// score piles with set counts, one player with a five-card hand, and two room members. The
    /// local user is made the actor with a ten-card deck. The lists are added to, not cleared, so a
    /// second call duplicates members.
    /// </summary>
    void InitDataForGuide()
    {
        //供应牌数据
        int[] actioncardsArr = { 101, 102, 103, 104, 105, 106, 107, 108, 109, 110 };
        Dominion_Data.Instance().actioncards = new List<int>(actioncardsArr);
        int[] actioncardsnumArr = { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 };
        Dominion_Data.Instance().actioncardsnum = new List<int>(actioncardsnumArr);

        //采购牌数据
        int[] goldcardsArr = { 129, 128, 127 };
        Dominion_Data.Instance().goldcards = new List<int>(goldcardsArr);
        int[] goldcardsnumArr = { 30, 40, 46 };
        Dominion_Data.Instance().goldcardsnum = new List<int>(goldcardsnumArr);

        //得分牌数据
        int[] pointcardsArr = { 132, 131, 130, 133 };
        Dominion_Data.Instance().pointcards = new List<int>(pointcardsArr);
        int[] pointcardsnumArr = { 8, 8, 8, 10 };
        Dominion_Data.Instance().pointcardsnum = new List<int>(pointcardsnumArr);

        PlayerData playerData = new PlayerData();
        int[] handcardsnumArr = { 127, 127, 127, 130, 130 };
        playerData.handCardList = new List<int>(handcardsnumArr);
        Dominion_Data.Instance().allPlayerData.Add(playerData);

        // The chained assignment gives the local user and the new player record the same negative
        // id, so lookups by the local userid find this record.
        NetManager.Instance().userData.userid = playerData.userid = -100000;
        RoomMemberData gameUserData = new RoomMemberData();
        gameUserData.userid = -100000;
        RoomMemberData gameUserData2 = new RoomMemberData();
        gameUserData2.userid = -200000;
        NetManager.Instance().userData.roomMemberDataList.Add(gameUserData);
        NetManager.Instance().userData.roomMemberDataList.Add(gameUserData2);

        //主角
        Dominion_Data.Instance().NowActionUserid = -100000;
        int[] NowActionCardArr = { 127, 130, 130, 130, 130, 127, 127, 130, 130, 130 };
        Dominion_Data.Instance().NowActionPlayerData.allCardList = new List<int>(NowActionCardArr);
    }

    /// <summary>
    /// Same setup as the guide data, but with different pile counts and a 62-card hand.
    /// </summary>
    void InitDataForTest()
    {
        //供应牌数据
        int[] actioncardsArr = { 101, 102, 103, 104, 105, 106, 107, 108, 109, 110 };
        Dominion_Data.Instance().actioncards = new List<int>(actioncardsArr);
        int[] actioncardsnumArr = { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 };
        Dominion_Data.Instance().actioncardsnum = new List<int>(actioncardsnumArr);

        //采购牌数据
        int[] goldcardsArr = { 129, 128, 127 };
        Dominion_Data.Instance().goldcards = new List<int>(goldcardsArr);
        int[] goldcardsnumArr = { 15, 16, 17 };
        Dominion_Data.Instance().goldcardsnum = new List<int>(goldcardsnumArr);

        //得分牌数据
        int[] pointcardsArr = { 132, 131, 130, 133 };
        Dominion_Data.Instance().pointcards = new List<int>(pointcardsArr);
        int[] pointcardsnumArr = { 11, 12, 13, 14 };
        Dominion_Data.Instance().pointcardsnum = new List<int>(pointcardsnumArr);

        PlayerData playerData = new PlayerData();
        int[] handcardsnumArr = { 101, 102, 103, 104, 104, 105, 105, 106, 106, 107,
                                  107, 108, 108, 109, 109, 110, 111, 112, 113, 114,
                                  115, 116, 117, 118, 119, 120, 121, 122, 123, 124,
                                  125, 101, 102, 103, 104, 104, 105, 105, 106, 106,
                                  107, 107, 108, 108, 109, 109, 110, 111, 112, 113,
                                  114, 115, 116, 117, 118, 119, 120, 121, 122, 123,
                                  124, 125};
        playerData.handCardList = new List<int>(handcardsnumArr);
        Dominion_Data.Instance().allPlayerData.Add(playerData);

        NetManager.Instance().userData.userid = playerData.userid = -100000;
        RoomMemberData gameUserData = new RoomMemberData();
        gameUserData.userid = -100000;
        RoomMemberData gameUserData2 = new RoomMemberData();
        gameUserData2.userid = -200000;
        NetManager.Instance().userData.roomMemberDataList.Add(gameUserData);
        NetManager.Instance().userData.roomMemberDataList.Add(gameUserData2);

        //主角
        Dominion_Data.Instance().NowActionUserid = -100000;
        int[] NowActionCardArr = { 127, 130, 130, 130, 130, 127, 127, 130, 130, 130 };
        Dominion_Data.Instance().NowActionPlayerData.allCardList = new List<int>(NowActionCardArr);
    }
    #endregion

    /// <summary>
    /// 刷新玩家队列
    /// </summary>
    private void RefreshMembers()
    {
        // Seat i is the member's position in roomMemberDataList. Seat objects are looked up as
        // ImagePlayer0 to ImagePlayer3, so a fifth member would make Find return null.
        List<RoomMemberData> _roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        int _count = _roomMemberDataList.Count;
        RoomMemberData dataMember = null;

        for (int i = 0; i < _count; i++)
        {
            Transform uiRootTrans = this.transform.Find("UIRoot");
            GameObject ImagePlayer = uiRootTrans.Find(string.Format("Players/ImagePlayer{0}", i)).gameObject;
            ImagePlayer.SetActive(true);
            //player头像称号等玩家信息
            GameObject TextPlayer = uiRootTrans.Find(string.Format("Players/TextPlayer{0}", i)).gameObject;
            TextPlayer.SetActive(true);
            //player的头像
            GameObject CirclePhoto = uiRootTrans.Find(string.Format("Players/Avatar{0}", i)).gameObject;
            CirclePhoto.SetActive(true);
            //小玩家操作状态的显示
            GameObject playerShowState = this.transform.Find(string.Format("PlayerShowRoot/ImagePlayer{0}", i)).gameObject;
            playerShowState.SetActive(true);
            dataMember = _roomMemberDataList[i];

            // The seat whose userid equals the viewed user gets the "me" badge. In Watch and
            // PlayVideo that is the watched player, not the local user.
            int userid = NetManager.Instance().userData.userid;
            if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
                userid = Dominion_Data.Instance().watchUserid;
            //设置序号图片
            var seatPointImage = ImagePlayer.transform.Find("ImageNum").GetComponent<Image>();
            if (dataMember.userid == userid)
                seatPointImage.sprite = sprSeatNumImgMe;
            else
                seatPointImage.sprite = sprSeatNumImgOther;

            //display name & head
            TextPlayer.transform.Find("NickRoot/TextName").GetComponent<Text>().text = dataMember.nickName;
            TextPlayer.transform.Find("NickRoot/Image").gameObject.SetActive(dataMember.isvip);
            //玩家score
            PlayerData playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(dataMember.userid);
            if(playerData != null )
                TextPlayer.transform.Find("TextScore").GetComponent<Text>().text = $"得分: {playerData.pointNum}";
            //生成每个玩家的卡牌背面
            var _animation = this.transform.GetComponent<Dominion_Animation>();//获取动画部分
            // Card backs and the discard display are built only for members with a PlayerData. The
            // score text is also left unchanged when there is none.
            if (playerData != null)
            {
                _animation.InstantiatePlayerCard(dataMember.userid, playerData.handCardList.Count);
                _animation.ChangeAbandonCardWithUserid(dataMember.userid);
            }
            if (CirclePhoto.activeSelf)
            {
                var _player = CirclePhoto.GetComponent<CircleImage>();
                //异步加载头像
                uiRootTrans.Find("Players").GetComponent<AsyncImageDownload>().SetAsyncCircleImage(dataMember.iconUrl, _player);
            }
        }
        //是否是测试模式
        if (NetManager.Instance().userData.curRoomData.roomid > 0)
        {
            //隐藏空位的人的头像和姓名信息
            for (int i = _count; i < 4; i++)
            {
                // Seats from the member count up to 3 are hidden, except seat 1 in AI mode. For
                // example, an AI game with one member hides seats 2 and 3 and leaves seat 1 for
                // InitAIGameUI.
                if (Dominion_Data.runMode != Dominion_RunMode.AI || i != 1)
                {
                    transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}", i)).gameObject.SetActive(false);
                    transform.Find(string.Format("UIRoot/Players/TextPlayer{0}", i)).gameObject.SetActive(false);
                    transform.Find(string.Format("UIRoot/Players/Avatar{0}", i)).gameObject.SetActive(false);
                    transform.Find(string.Format("PlayerShowRoot/ImagePlayer{0}", i)).gameObject.SetActive(false);
                }
            }
            if (Dominion_Data.runMode == Dominion_RunMode.AI)
            {
                this.InitAIGameUI();
            }
        }
    }

    /// <summary>
    /// 设置单机模式对战UI
    /// </summary>
    private void InitAIGameUI()
    {
        // Fills seat 1 for the AI opponent: a fixed name, the score of the PlayerData with userid
        // 0, a fixed avatar, and that player's card backs and discard pile.
        Transform uiRootTrans = this.transform.Find("UIRoot");
        GameObject ImagePlayer = uiRootTrans.Find("Players/ImagePlayer1").gameObject;
        ImagePlayer.SetActive(true);
        //player头像称号等玩家信息
        GameObject TextPlayer = uiRootTrans.Find("Players/TextPlayer1").gameObject;
        TextPlayer.SetActive(true);
        //player的头像
        GameObject CirclePhoto = uiRootTrans.Find("Players/Avatar1").gameObject;
        CirclePhoto.SetActive(true);
        //小玩家操作状态的显示
        GameObject playerShowState = this.transform.Find("PlayerShowRoot/ImagePlayer1").gameObject;
        playerShowState.SetActive(true);

        //display name & head
        TextPlayer.transform.Find("NickRoot/TextName").GetComponent<Text>().text = "机器人";
        //玩家score
        PlayerData playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(0);
        if (playerData != null)
            TextPlayer.transform.Find("TextScore").GetComponent<Text>().text = $"得分: {playerData.pointNum}";

        var _image = CirclePhoto.GetComponent<CircleImage>();
        //异步加载头像
        string iconUrl = "http://images.example/wao/icon/base.png";
        uiRootTrans.Find("Players").GetComponent<AsyncImageDownload>().SetAsyncCircleImage(iconUrl, _image);

        //生成每个玩家的卡牌背面
        var _animation = this.transform.GetComponent<Dominion_Animation>();//获取动画部分
        _animation.InstantiatePlayerCard(0, playerData.handCardList.Count);
        _animation.ChangeAbandonCardWithUserid(0);
    }

    /// <summary>
    /// 刷新所有玩家离线状态
    /// </summary>
    public void RefreshAllMembersOffLine()
    {
        // The offline mark on each member's seat is shown or hidden from its offLine flag. A
        // member whose looked-up index is outside 0 to 4 stops the whole loop, so later members
        // are not updated.
        List<RoomMemberData> _roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData _dataMember = null;
        for (int i = 0; i < _roomMemberDataList.Count; i++)
        {
            _dataMember = _roomMemberDataList[i];
            int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(_dataMember.userid);
            if ((index < 0) || (index > 4))
            {
                break;
            }
            transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}", i)).gameObject.SetActive(true);
            transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}/OffLine", index)).gameObject.SetActive(_dataMember.offLine);
        }
        // In an AI game, seat 1 is shown and never marked offline.
        if (Dominion_Data.runMode == Dominion_RunMode.AI)
        {
            this.transform.Find("UIRoot/Players/ImagePlayer1").gameObject.SetActive(true);
            this.transform.Find("UIRoot/Players/ImagePlayer1/OffLine").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Voice callback. For each of the four seats that has a member at the same index, the
    /// ImageLouder icon is made to match that member's speakStatus. SetActive is called only on a
    /// change, and seats past the member count are left as they are.
    /// </summary>
    public void RefreshSpeakerStatus()
    {
        List<RoomMemberData> roomMemberDatas = NetManager.Instance().userData.roomMemberDataList;
        Transform playerRoot = this.transform.Find("UIRoot/Players");
        Transform louderRoot = null;
        for (int i = 0; i < 4; i++)
        {
            louderRoot = playerRoot.Find(string.Format("ImagePlayer{0}", i)).Find("ImageLouder");
            if (i < roomMemberDatas.Count)
            {
                bool louderStatus = roomMemberDatas[i].speakStatus;
                if (louderStatus != louderRoot.gameObject.activeSelf)
                    louderRoot.gameObject.SetActive(louderStatus);
            }
        }
    }

    /// <summary>
    /// A player who confirms sends a give-up and stays on this screen, where the table takes no
    /// more actions until the server's game over shows the result. A non-player resets the data
    /// and leaves for the hall.
    /// </summary>
    public void GiveUp()
    {
        // The confirmed action checks the local user's player index: -1 means not a player, so
        // that user takes the leave path.
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        Dominion_ConfirmController.CreateWithContentAndAction(ConfirmType.Surrender, panelConfirmPrefab, () =>
        {
            //派出的时候客户端直接输掉
            if (Dominion_Data.GetPlayerIndex(NetManager.Instance().userData.userid) != -1)
            {
                NetManager.Instance().netSendMsg.dominion.Send_Giveup();
                this.CloseTurn();
            }
            else
            {
                // The leave path matches ReturnBtnClick: shared data is reset, runMode returns to
                // Net, leaving the room is requested and the Hall scene loads. Loading Hall
                // destroys this object, and OnDestroy resets once more.
                Dominion_Data.Instance().ResetData();
                Dominion_Data.runMode = Dominion_RunMode.Net;
                //调用请求离开房间数据
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
            
        });
    }

    public void ReturnBtnClick()
    {
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        // Exit always leaves the table, with the same reset and scene change as a non-player's
        // give-up.
        Dominion_ConfirmController.CreateWithContentAndAction(ConfirmType.Exit, panelConfirmPrefab, () =>
        {
            Dominion_Data.Instance().ResetData();
            Dominion_Data.runMode = Dominion_RunMode.Net;
            //调用请求离开房间数据
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        });
    }
    #region 控制语音
    /// <summary>
    /// Spectators, replays and AI games get a refusal message instead of a mic switch.
    /// </summary>
    public void OnClick_Mic()
    {
        if (Dominion_Data.runMode == Dominion_RunMode.Watch)
        {
            CommonFunc.ShowMessage("旁观玩家不能发言", 0f, null);
            return;
        }
        else if (Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            CommonFunc.ShowMessage("播放战报不能发言", 0f, null);
            return;
        }
        else if (Dominion_Data.runMode == Dominion_RunMode.AI)
        {
            CommonFunc.ShowMessage("人机对战不能发言", 0f, null);
            return;
        }
        Transform speakBtnTrans = this.transform.Find("UIRoot/ButtonSpeak");
        if (speakBtnTrans == null)
            return;
        // SwitchMic's return value is used as the new state: true shows the on sprite, false the
        // off sprite.
        if (GVoiceController.Instance().SwitchMic())
        {
            speakBtnTrans.GetComponent<Image>().sprite = sprSpeakOn;
        }
        else
        {
            speakBtnTrans.GetComponent<Image>().sprite = sprSpeakOff;
        }
    }

    /// <summary>
    /// There is no mode check here, so the speaker can be switched in any mode where the button can
    /// be pressed.
    /// </summary>
    public void OnClick_Louder()
    {
        Transform louderBtnTrans = this.transform.Find("UIRoot/ButtonLouder");
        if (louderBtnTrans == null)
            return;
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            louderBtnTrans.GetComponent<Image>().sprite = sprLouderOn;
        }
        else
        {
            louderBtnTrans.GetComponent<Image>().sprite = sprLouderOff;
        }
    }
    #endregion

    //销毁
    void OnDestroy()
    {
        // Resets the Dominion message handler if it is the current one, then clears the shared
        // game data and puts runMode back to Net, so the next scene starts from those defaults.
        NetRecvMsgDominion dominionRecv = null;
        if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgDominion)
            dominionRecv = NetManager.Instance().netRecvMsg.gameRecvMsg as NetRecvMsgDominion;
        if (dominionRecv != null)
            dominionRecv.Reset();

        Dominion_Data.Instance().ResetData();
        Dominion_Data.runMode = Dominion_RunMode.Net;
    }
}
