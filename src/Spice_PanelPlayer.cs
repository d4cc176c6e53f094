/*
 * Drives one player's seat panel in the spice game UI. Init stores the player's data and then
 * redraws name, seat, avatar, VIP flag, score, spice heap and trader cards from it. Turn events
 * from the game call the start and complete methods, which toggle the action border, the master
 * player's clickable hand and a once-per-second countdown run through InvokeRepeating. Most
 * methods split on whether the panel belongs to the master user from Spice_Game: that panel gets
 * clickable hand cards and a used-card heap under Content/Right, while other players get
 * display-only cards and a score that may be hidden. Init must run before the update methods,
 * since they read playerData and handTraderCardList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

// 玩家头像面板
public class Spice_PanelPlayer : MonoBehaviour {
    // 用户昵称
    [SerializeField]
    private Text textPlayerName;

    // 座位号
    [SerializeField]
    private Text textSeatNum;
    // 卡片数
    [SerializeField]
    private Text textScoreCardNum;
    // 分数
    [SerializeField]
    private Text textScoreNum;

    // 头像
    [SerializeField]
    public Image imageSkin;

    // 宝石堆
    [SerializeField]
    private Transform transSpiceHeap;

    // 动作倒计时时间
    [SerializeField]
    private GameObject objectCountDown;

    // 背景框
    [SerializeField]
    private GameObject bgActionFlag;

    // 讲话的状态
    [SerializeField]
    private Image imageSpeakStatus;

    // 离线
    [SerializeField]
    private GameObject offLine;

    // 玩家是否为Vip
    [SerializeField]
    private GameObject objectVip;

    // 完成的标志
    [SerializeField]
    private GameObject objectGameFinish;

    /// <summary>
    /// Label found in objectCountDown's child named Text. It is filled in Init and written on every
    /// tick by UpdateDownTimeImage, so it stays null when objectCountDown is unassigned.
    /// </summary>
    private Text textCountDown;

    // 玩家数据
    private Spice_PlayerData playerData;

    // 用户手上的店员牌
    private List<Spice_HandTraderCard> handTraderCardList;

    // 倒计时时间
    private int actionTimeTotal;

    // 使用过的店员牌堆是否可以点击
    private bool enableUsedTraderCardClick = false;

    // ---------------------------------------------------------------
    // 初始化玩家显示面板
    // ---------------------------------------------------------------
    public void Init(Spice_PlayerData playerData) {
        // Set first, because every update call that follows reads it.
        this.playerData = playerData;
        if (objectCountDown != null) {
            // Cached once here. Panels that start or stop the countdown need objectCountDown
            // assigned, because StartCountDown and StopCountDown use it directly.
            textCountDown = objectCountDown.transform.Find("Text").GetComponent<Text>();
        }

        // 构造玩家对应的牌
        this.handTraderCardList = new List<Spice_HandTraderCard>();

        // 更新玩家信息
        this.UpdatePlayerInfo();
        // 更新面板框
        this.UpdatePanelBorder(false);
        // 更新手上的卡片操作状态
        this.UpdateHandTraderCardState(false);
    }

    // ---------------------------------------------------------------
    // 开局之前的玩家面板的初始化
    // ---------------------------------------------------------------
    public void InitPreforeGame(RoomMemberData memberData) {
        // Before play only room membership data exists. A null member leaves the panel as it was.
        if (memberData == null) {
            return;
        }

        if (textSeatNum != null) {
            // Shows 0 until play starts; UpdatePlayerInfo later replaces it with actionNo + 1.
            textSeatNum.text = "0";
        }
        if (textPlayerName != null) {
            textPlayerName.text = memberData.nickName;
        }

        // 头像的问题
        if (memberData.skinUrlList != null && memberData.skinUrlList.Count > 0) {
            // Only the first avatar URL is used. The AsyncImageDownload component on this same
            // object loads it into imageSkin.
            GetComponent<AsyncImageDownload>().SetAsyncImage(memberData.skinUrlList[0], imageSkin);
        }

        // vip标志
        if (objectVip != null) {
            objectVip.SetActive(memberData.isvip);
        }
    }

    // ---------------------------------------------------------------
    // 玩家做动作开始
    // ---------------------------------------------------------------
    public void UpdatePanelToStartAction(int userid, int timeout) {
        // 玩家正在做动作(自动店员牌没有此操作)
        bool isAction = playerData.userid == userid && userid != Spice_Game.Instance().GetMasterUserid();
        // Every panel gets the same event. The border lights only on the acting player's panel,
        // and never on the master's own panel, which has its hand enabled below instead.
        this.UpdatePanelBorder(isAction);

        // 自动店员牌
        bool isMasterAction = playerData.userid == userid && userid == Spice_Game.Instance().GetMasterUserid();
        // Hand cards and the used-card heap become clickable only when the master user is the one
        // acting. Example: with master 7 and userid 7, isAction is false and isMasterAction is
        // true; with userid 5 on player 5's panel, the reverse holds.
        this.UpdateHandTraderCardState(isMasterAction);

        // 倒数计时器
        if (playerData.userid == userid) {
            // The countdown runs only on the acting player's panel and is stopped on all others,
            // so at most one panel counts down for a given event.
            this.StartCountDown(timeout);
        } else {
            this.StopCountDown();
        }
    }

    // ---------------------------------------------------------------
    // 玩家做动作结束
    // ---------------------------------------------------------------
    public void UpdatePanelToCompleteAction(int userid) {
        // Turn end clears the highlights for everyone and refreshes the finished marker. That
        // refresh also redraws the score, because a player's actionNo may now fall within the last
        // round's completed range.
        this.UpdatePanelBorder(false);
        this.UpdateHandTraderCardState(false);
        this.UpdateFinishedState();

        // 倒数计时器
        this.StopCountDown();
    }

    // ---------------------------------------------------------------
    // 发送宝石开始
    // ---------------------------------------------------------------
    public void UpdatePanelToStartSendbackSpice(int userid, int timeout) {
        // Uses the same border rule as an action start, but the hand stays disabled for everyone
        // while spices are being sent back.
        bool isAction = playerData.userid == userid && userid != Spice_Game.Instance().GetMasterUserid();
        this.UpdatePanelBorder(isAction);
        this.UpdateHandTraderCardState(false);

        // 倒数计时器
        if (playerData.userid == userid) {
            this.StartCountDown(timeout);
        } else {
            this.StopCountDown();
        }
    }

    // ---------------------------------------------------------------
    // 发送宝石结束
    // ---------------------------------------------------------------
    public void UpdatePanelToCompleteSendbackSpice(int userid) {
        this.UpdatePanelBorder(false);
        this.UpdateHandTraderCardState(false);

        // 倒数计时器
        this.StopCountDown();
    }

    // ---------------------------------------------------------------
    // 更新面板框
    // ---------------------------------------------------------------
    public void UpdatePanelBorder(bool isShow) {
        // 店员牌自己没有面板框
        if (playerData.userid != Spice_Game.Instance().GetMasterUserid()) {
            // The border is looked up by path on each call, so the prefab must keep a
            // Content/Border child for non-master panels.
            this.transform.Find("Content/Border").gameObject.SetActive(isShow);
        }

    }

    // ---------------------------------------------------------------
    // 更新自己的手牌状态
    // ---------------------------------------------------------------
    public void UpdateHandTraderCardState(bool enable) {
        // Only the master's panel holds interactive hand cards; on other panels this call does
        // nothing at all.
        if (playerData.userid == Spice_Game.Instance().GetMasterUserid()) {
            // 更新手牌状态
            foreach (Spice_HandTraderCard handTraderCard in this.handTraderCardList) {
                // Each card updates its own clickable state.
                handTraderCard.UpdateState(enable);
            }
            // 更新使用过的店员牌堆是否可以点击
            enableUsedTraderCardClick = enable;

            // 更新牌堆选择框
            if (playerData.usedTraderCards != null && playerData.usedTraderCards.Count > 0) {
                // The heap's selection frame shows only when there is at least one used card to
                // take back. With a null or empty list it stays off whatever enable says.
                this.transform.Find("Content/Right/UsedCardHeap/Border").gameObject.SetActive(enable);
            } else {
                this.transform.Find("Content/Right/UsedCardHeap/Border").gameObject.SetActive(false);
            }
        }
    }

    // ---------------------------------------------------------------
    // 更新分数相关信息(卡片数，分数)
    // ---------------------------------------------------------------
    public void UpdateScoreInfo() {
        this.UpdateScoreCardNum();
        this.UpdateScoreNum();
    }

    // ---------------------------------------------------------------
    // 更新卡片数
    // ---------------------------------------------------------------
    public void UpdateScoreCardNum() {
        if (textScoreCardNum != null) {
            // 计算卡片总数量
            int totalPlayNum = Spice_Game.Instance().GetPlayerDataList().Count;
            // The target card count depends on table size: 2 or 3 players gives 6, and any other
            // count gives 5. For example, a player holding 2 score cards at a 4-player table reads
            // 2/5.
            int cardNum = (totalPlayNum == 2 || totalPlayNum == 3) ? 6 : 5;
            textScoreCardNum.text = playerData.scoreCards.Count.ToString() + "/" + cardNum.ToString();
        }
    }

    // ---------------------------------------------------------------
    // 更新分数
    // ---------------------------------------------------------------
    public void UpdateScoreNum() {
        if (textScoreNum != null) {
            // The master always sees their own score, with a unit suffix.
            if (playerData.userid == Spice_Game.Instance().GetMasterUserid()) {
                textScoreNum.text = System.Convert.ToString(playerData.score) + "分";
            } else {
                // Other players' scores stay hidden as ? until that player has acted in the last
                // round (actionNo at or before the current action number) or the game is over.
                // Example: in the last round with current action 2, a player with actionNo 1 is
                // revealed and one with actionNo 3 is not.
                bool isLastRoundAction = Spice_Game.Instance().IsLastRound() && playerData.actionNo <= Spice_Game.Instance().GetCurrentActionNo();
                if (isLastRoundAction || Spice_Game.Instance().IsGameOver()) { 
                    textScoreNum.text = System.Convert.ToString(playerData.score);
                } else {
                    textScoreNum.text = "?";
                }
            }
        }
    }

    // ---------------------------------------------------------------
    // 更新宝石显示
    // ---------------------------------------------------------------
    public void UpdateSpices(bool isShow) {
        // index runs across all four colors in the order yellow, red, green, brown, so each spice
        // takes the next slot of transSpiceHeap. It starts at -1 because it is incremented before
        // use.
        int index = -1;
        // Sprites differ between the master and other players. GetSpiceSprite takes this flag
        // together with a color slot 0 to 3, and slot 4 for a hidden or empty spice.
        bool isPlayer = !(playerData.userid == Spice_Game.Instance().GetMasterUserid()) ;
        // 更新黄色宝石
        for (int i = 0; i < playerData.spiceGroup.yellow_num; i++) {
            index++;
            // There are only 15 slots, so spices beyond the fifteenth are not drawn. Slots 10 to
            // 14 are extras that are switched on only when occupied.
            if (index >= 0 &&index < 15) {
                // When isShow is false, each occupied slot gets the slot 4 sprite instead of its
                // color, so only the count is visible.
                transSpiceHeap.GetChild(index).GetComponent<Image>().sprite = isShow ? Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 0) : Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 4);
                if (index >= 10) {
                    transSpiceHeap.GetChild(index).GetComponent<Image>().enabled = true;
                }
            }
            
        }

        // 更新红色宝石
        for (int i = 0; i < playerData.spiceGroup.red_num; i++) {
            index++;
            if (index >= 0 && index < 15) {
                transSpiceHeap.GetChild(index).GetComponent<Image>().sprite = isShow ? Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 1) : Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 4);
                if (index >= 10) {
                    transSpiceHeap.GetChild(index).GetComponent<Image>().enabled = true;
                }
            }
        }

        // 更新绿色宝石
        for (int i = 0; i < playerData.spiceGroup.green_num; i++) {
            index++;
            if (index >= 0 && index < 15) {
                transSpiceHeap.GetChild(index).GetComponent<Image>().sprite = isShow ? Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 2) : Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 4);
                if (index >= 10) {
                    transSpiceHeap.GetChild(index).GetComponent<Image>().enabled = true;
                }
            }

        }

        // 更新棕色宝石
        for (int i = 0; i < playerData.spiceGroup.brown_num; i++) {
            index++;
            if (index >= 0 && index < 15) {
                transSpiceHeap.GetChild(index).GetComponent<Image>().sprite = isShow ? Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 3) : Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 4);
                if (index >= 10) {
                    transSpiceHeap.GetChild(index).GetComponent<Image>().enabled = true;
                }
            }
        }

        // 更新未启用的宝石
        for (int i = index + 1; i < 15; i++) {
            // Resets the remaining slots: those below 10 show the empty sprite and those from 10
            // to 14 are hidden. Example: 3 yellow and 2 red leave index at 4, so slots 5 to 9 get
            // the empty sprite and 10 to 14 are disabled. With 15 or more spices the loop does not
            // run.
            index++;
            if (index >= 0 && index < 10) {
                transSpiceHeap.GetChild(index).GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(isPlayer, 4);
            }

            if (index >= 10) {
                transSpiceHeap.GetChild(index).GetComponent<Image>().enabled = false;
            }
        }
    }

    // ---------------------------------------------------------------
    // 更新手上的店员牌
    // ---------------------------------------------------------------
    public void UpdateHandTraderCards() {
        // The Canvas scale is multiplied into each new card's scale so cards match the canvas in
        // portrait layouts.
        Transform canvasTrans = GameObject.Find("Canvas").transform;

        // The master's hand is rebuilt as interactive cards inside handCardPos wrappers; other
        // players get display-only card objects under a different parent.
        if (playerData.userid == Spice_Game.Instance().GetMasterUserid()) {
            // 更新自己的店员牌
            Transform backupParent = this.transform.Find("Content/Center/Cards");
            // 删除之前创建的节点
            backupParent.DetachChildren();
            // The children are detached first, so the old objects leave the layout at once,
            // because Destroy only takes effect at the end of the frame. Each master card sits
            // under a wrapper, so the wrapper (the card's parent) is what gets destroyed.
            for (int i = 0; i < this.handTraderCardList.Count; i++) {
                GameObject.Destroy(this.handTraderCardList[i].transform.parent.gameObject);
            }
            this.handTraderCardList.Clear();

            // One card is made for each entry in playerData.traderCards, in list order, so the
            // hand always mirrors the data after a rebuild.
            for (int i = 0; i < this.playerData.traderCards.Count; i++) {
                GameObject pos = GameObject.Instantiate(Spice_PrefabsManager.Instance().handCardPos);
                pos.transform.SetParent(backupParent);
                // 兼容竖屏的放缩问题
                pos.transform.localScale = Vector3.Scale(pos.transform.localScale, canvasTrans.localScale);
                // The list keeps the inner HandTraderCard component, not the wrapper, so
                // GetHandTraderCard and state updates act on the card itself.
                Spice_HandTraderCard handTraderCard = pos.transform.Find("HandTraderCard").GetComponent<Spice_HandTraderCard>();
                handTraderCard.Init(this.playerData.traderCards[i]);
                this.handTraderCardList.Add(handTraderCard);
            }
        } else {
            Transform backupParent = this.transform.Find("Content/Center/TraderCardHeap");
            // 删除之前创建的节点
            backupParent.DetachChildren();
            // 删除之前创建的节点
            for (int i = 0; i < this.handTraderCardList.Count; i++) {
                // Here the card component sits on the spawned object itself, so that object is
                // destroyed directly.
                GameObject.Destroy(this.handTraderCardList[i].gameObject);
            }
            this.handTraderCardList.Clear();
            // 手上的卡片仅仅是显示
            for (int i = 0; i < this.playerData.traderCards.Count; i++) {
                GameObject playerHandTraderCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().playerHandTraderCard);
                playerHandTraderCard.transform.SetParent(backupParent);
                // 兼容竖屏的放缩问题
                playerHandTraderCard.transform.localScale = Vector3.Scale(playerHandTraderCard.transform.localScale, canvasTrans.localScale);
                Spice_HandTraderCard handTraderCard = playerHandTraderCard.transform.GetComponent<Spice_HandTraderCard>();
                handTraderCard.Init(this.playerData.traderCards[i]);
                this.handTraderCardList.Add(handTraderCard);
            }
        }
    }

    // ---------------------------------------------------------------
    // 更新用过的卡片
    // ---------------------------------------------------------------
    public void UpdateUsedTraderCards() {
        Transform parent = null;
        // The used-card heap sits under Content/Right for the master and under Content/Center for
        // other players.
        if (playerData.userid == Spice_Game.Instance().GetMasterUserid()) {
            parent = this.transform.Find("Content/Right/UsedCardHeap");
        } else {
            parent = this.transform.Find("Content/Center/UsedCardHeap");
        }
        
        if (parent != null) {
            // The heap is hidden when empty; otherwise its Text child shows how many cards have
            // been used.
            parent.gameObject.SetActive(playerData.usedTraderCards.Count > 0);
            Text text = parent.Find("Text").GetComponent<Text>();
            text.text = playerData.usedTraderCards.Count.ToString();
        }
    }

    // ---------------------------------------------------------------
    // 更新玩家信息
    // ---------------------------------------------------------------
    public void UpdatePlayerInfo() {
        if (textSeatNum != null) {
            // actionNo is zero-based, so it is shown plus one: actionNo 0 displays seat 1.
            textSeatNum.text = (playerData.actionNo + 1).ToString();
        }
        if (textPlayerName != null) {
            textPlayerName.text = playerData.nickName;
        }

        // 头像的问题
        if (playerData.skinUrlList != null && playerData.skinUrlList.Count > 0) {
            GetComponent<AsyncImageDownload>().SetAsyncImage(playerData.skinUrlList[0], imageSkin);
        }

        // vip标志
        if (objectVip != null) {
            objectVip.SetActive(playerData.isvip);
        }

        // 更新完成标志
        this.UpdateFinishedState();
        // 更新分数相关(卡片数，分数)
        this.UpdateScoreInfo();
        // 更新宝石
        this.UpdateSpices(true);
        // 更新店员牌
        this.UpdateHandTraderCards();
        // 更新使用的店员牌
        this.UpdateUsedTraderCards();
    }

    // ---------------------------------------------------------------
    // 给手牌加一张牌
    // ---------------------------------------------------------------
    public Spice_HandTraderCard AddHandTraderCard(int traderCardid) {
        // Appends one interactive card to the master layout under Content/Center/Cards without
        // rebuilding the rest, and returns it to the caller. playerData.traderCards is not changed
        // here, so the next UpdateHandTraderCards rebuild follows the data, not this list.
        Transform canvasTrans = GameObject.Find("Canvas").transform;

        // 更新自己的店员牌
        Transform backupParent = this.transform.Find("Content/Center/Cards");
        GameObject pos = GameObject.Instantiate(Spice_PrefabsManager.Instance().handCardPos);
        pos.transform.SetParent(backupParent);
        // 兼容竖屏的放缩问题
        pos.transform.localScale = Vector3.Scale(pos.transform.localScale, canvasTrans.localScale);
        Spice_HandTraderCard handTraderCard = pos.transform.Find("HandTraderCard").GetComponent<Spice_HandTraderCard>();
        handTraderCard.Init(traderCardid);
        this.handTraderCardList.Add(handTraderCard);
        return handTraderCard;
    }


    // ---------------------------------------------------------------
    // 获取手牌
    // ---------------------------------------------------------------
    public List<Spice_HandTraderCard> GetHandTraderCardList() {
        // Returns the live list. Rebuilds clear and refill this same object, so a caller holding
        // it sees later changes.
        return this.handTraderCardList;
    }


    // ---------------------------------------------------------------
    // 获取手牌
    // ---------------------------------------------------------------
    public Spice_HandTraderCard GetHandTraderCard(int cardid) {
        // A linear search by card ID that returns the first match, or null when no card in the
        // hand has that ID.
        Spice_HandTraderCard handTraderCard = null;
        foreach (Spice_HandTraderCard card in this.handTraderCardList) {
            if (card.GetCardData().ID == cardid) {
                handTraderCard = card;
                break;
            }
        }

        return handTraderCard;
    }

    // ---------------------------------------------------------------
    // 显示玩家面板
    // ---------------------------------------------------------------
    public void Show() {
        this.gameObject.SetActive(true);
    }

    // ---------------------------------------------------------------
    // 隐藏玩家面板
    // ---------------------------------------------------------------
    public void Dismiss() {
        this.gameObject.SetActive(false);
    }

    // ---------------------------------------------------------------
    // 获取当前选择的牌
    // ---------------------------------------------------------------
    public List<int> GetSelectedCardid() {
        // Builds a new list on each call from the selections reported by the
        // Cita_UpdateSelfHandCard component under Content/Cards.
        List<int> selectedCard = new List<int>();
        Transform traderCardsTrans = this.transform.Find("Content/Cards").transform;
        if (traderCardsTrans != null) {
            selectedCard.AddRange(traderCardsTrans.GetComponent<Cita_UpdateSelfHandCard>().GetSelectedIds());
        }

        return selectedCard;
    }

    // ---------------------------------------------------------------
    // 获取玩家数据
    // ---------------------------------------------------------------
    public Spice_PlayerData GetPlayerData() {
        return this.playerData;
    }

    // ---------------------------------------------------------------
    // 点击玩家面板 回调(CLICK_PANEL_PLAYER)
    // ---------------------------------------------------------------
    public void OnClickedPanelPlayer() {

    }

    // ---------------------------------------------------------------
    // 点击卡片回收
    // ---------------------------------------------------------------
    public void OnClickedRecycle() {
        // Watchers and replays cannot take cards back. In the tutorial the click only advances the
        // guide step and sends nothing to the server.
        if (Spice_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay)) {
            return;
        } else if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial)) {
            Spice_GameGuide.Instance().OnStepFinish(Spice_GameGuide.GuideStep.STEP_8);
        } else {
            // Online, the request is sent only if there are used cards and
            // UpdateHandTraderCardState has enabled the heap during the master's own action.
            if (playerData.usedTraderCards != null && playerData.usedTraderCards.Count > 0 && this.enableUsedTraderCardClick) {
                Spice_ActionData actionData = new Spice_ActionData();
                actionData.actionid = 2;
                Spice_Game_SendMessage.Instance().SendPlayerActionComplete(actionData);
            }
        }
    }

    // ---------------------------------------------------------------
    // 显示操作中标志
    // ---------------------------------------------------------------
    public void ShowActionFlag() {
        if (bgActionFlag != null) {
            // Shows the flag only when this panel's user is the current user reported by
            // Cita_Game, and hides it otherwise.
            bgActionFlag.SetActive(Cita_Game.Instance().GetCurrentUserid() == playerData.userid);
        }
    }

    // ---------------------------------------------------------------
    // 隐藏已经选中的标志
    // ---------------------------------------------------------------
    public void DismissSelectedFlag() {
        this.SetPanelClickEnabale(false, Cita_ClickPanelType.None);
    }

    // ---------------------------------------------------------------
    // 设置卡片选中状态
    // ---------------------------------------------------------------
    public void SetHandCardSelectedType(Cita_HandCardSelectedType selectedType) {
        Transform traderCardsTrans = this.transform.Find("Content/Cards").transform;
        if (traderCardsTrans != null) {
            traderCardsTrans.GetComponent<Cita_UpdateSelfHandCard>().SetSelectedStatus(selectedType);
        }
    }

    // ---------------------------------------------------------------
    // 设置点击状态
    // ---------------------------------------------------------------
    public void SetPanelClickEnabale(bool isEanble, Cita_ClickPanelType clickPanelType) {
    }

    // ---------------------------------------------------------------
    // 更新讲话的状态
    // ---------------------------------------------------------------
    public void UpdateSpeakStatus(bool status) {
        if (imageSpeakStatus != null) {
            // Speaking state is kept only as the icon's active flag, which IsSpeaking reads back.
            imageSpeakStatus.gameObject.SetActive(status);
        }
    }

    // ---------------------------------------------------------------
    // 返回讲话状态是否(在讲话|沉默状态)
    // ---------------------------------------------------------------
    public bool IsSpeaking() {
        if (imageSpeakStatus != null) {
            // activeSelf reflects the icon's own flag even if a parent object is inactive.
            return imageSpeakStatus.gameObject.activeSelf;
        } else {
            return false;
        }
    }

    // ---------------------------------------------------------------
    // 更新玩家的离线状态(暂时为玩家离线了才会调用)
    // ---------------------------------------------------------------
    public void UpdatePlayerOfflineStatus(bool isOffline) {
        if (offLine != null) {
            offLine.SetActive(isOffline);
        }
    }

    // ---------------------------------------------------------------
    // 更新游戏结束的状态
    // ---------------------------------------------------------------
    public void UpdateFinishedState() {
        // A player counts as finished when the game is in its last round and their actionNo is at
        // or before the current action number. The score is redrawn afterwards because the same
        // condition reveals hidden scores.
        bool isLastRoundActionComplete = Spice_Game.Instance().IsLastRound() && playerData.actionNo <= Spice_Game.Instance().GetCurrentActionNo();
        if (objectGameFinish != null) {
            objectGameFinish.SetActive(isLastRoundActionComplete);
        }

        this.UpdateScoreNum();
    }

    // 头像被点击
    public void Clicked_Skin() {
        // 打开礼物列表
        if (Spice_Game.Instance().IsRunMode(RunMode.Online, RunMode.Watch)) {
            // The gift dialog opens only in online or watch mode, and only for non-negative user
            // ids.
            if (playerData.userid < 0) {
                return;
            }
            CommonFunc.ShowGiftDlg("/Canvas", playerData.userid);
        }
    }

    // 开始倒计时
    public void StartCountDown(int time) {
        // A zero or negative timeout shows no countdown and leaves any countdown already running
        // untouched.
        if (time <= 0) {
            return;
        }

        // Clears any previous countdown before showing the new one, so two timers never tick on
        // one panel.
        this.StopCountDown();
        objectCountDown.SetActive(true);
        actionTimeTotal = time;

        // 先取消之前没有执行完的调用，防止重复调用出错
        if (this.IsInvoking("UpdateDownTimeImage")) {
            this.CancelInvoke("UpdateDownTimeImage");
        }
        // The first tick runs at once and then repeats every second. With time 3 the label reads
        // 3, 2, 1, 0 and then stays at 0 until the countdown is stopped.
        this.InvokeRepeating("UpdateDownTimeImage", 0.0f, 1.0f);
    }

    // 结束倒计时
    public void StopCountDown() {
        // Zeroing the count and cancelling the ticks together leave the label hidden with no
        // pending updates.
        actionTimeTotal = 0;
        this.CancelInvoke("UpdateDownTimeImage");
        objectCountDown.SetActive(false);
    }

    // 刷新时间
    private void UpdateDownTimeImage() {
        // 字符串
        textCountDown.text = actionTimeTotal.ToString();

        // At 0 the label keeps showing 0 and nothing else happens.
        if (actionTimeTotal > 0) {
            // Warning sounds play only on the master's own panel: the 10s clip is called when 6 to
            // 10 seconds remain, and the 5s clip when 5 or fewer remain, once on each such tick.
            if (Spice_Game.Instance().GetMasterUserid() == playerData.userid) {
                if (actionTimeTotal <= 5) {
                    Spice_AudioManager.Instance.PlayGame2AudioSource("music_countdown_5s");
                } else if (actionTimeTotal <= 10) {
                    Spice_AudioManager.Instance.PlayGame2AudioSource("music_countdown_10s");
                }
            } 

            actionTimeTotal--;
        }
    }

    // ---------------------------------------------------------------
    // 播放分数增加的动作
    // ---------------------------------------------------------------
    public void PlayAnimAddScoreFromSpice() {
        // Runs as a coroutine on this object, so deactivating the panel stops the animation
        // partway through.
        this.StartCoroutine(this.AnimAddScoreFromSpiceStart());
    }

    // ---------------------------------------------------------------
    // 加分的过度动画
    // ---------------------------------------------------------------
    public IEnumerator AnimAddScoreFromSpiceStart() {
        Transform cvs = GameObject.Find("Canvas").transform;

        // The score label's parent is scaled up to 1.2 over one second, and the floating text
        // appears only after that wait.
        Transform transScoreSet = textScoreNum.transform.parent;
        Transform transStart = this.transform.Find("PosAnimAddSpiceScore");
        transScoreSet.DOScale(1.2f, 1.0f);
        yield return new WaitForSeconds(1.0f);

        GameObject objectAddSpiceScore = GameObject.Instantiate(Spice_PrefabsManager.Instance().animAddSpiceScore);
        objectAddSpiceScore.transform.SetParent(cvs);
        objectAddSpiceScore.transform.position = transStart.position;
        objectAddSpiceScore.transform.localScale = Vector3.Scale(objectAddSpiceScore.transform.localScale, cvs.localScale);
        // The gain is GetTotalNum minus the yellow count. For example, if GetTotalNum returns 7
        // with 3 yellow, the gain is 4.
        int margin = playerData.spiceGroup.GetTotalNum() - playerData.spiceGroup.yellow_num;
        objectAddSpiceScore.GetComponent<Text>().text = "礼物+" + margin.ToString() + "分";
        // The text floats upward by a device-adjusted offset over 1.5 seconds while the score
        // scale eases back to 1.
        objectAddSpiceScore.transform.DOMoveY(transStart.position.y + Spice_Tools.TransformToDeviceY(80), 1.5f);
        // The score changes locally in playerData, so UpdateScoreNum shows it at once, still as ?
        // where the hiding rule applies.
        playerData.score += margin;
        this.UpdateScoreNum();
        transScoreSet.DOScale(1.0f, 1.0f);
        yield return new WaitForSeconds(1.5f);

        // Removed only after the 1.5 second float has finished.
        GameObject.Destroy(objectAddSpiceScore);
    }
}
