/*
 * Runs the client side of a multiplayer art-auction card game scene. Server callbacks (the OnRecv
 * methods) update a seat-ordered players array, the matching panelPlayers views, the table, the
 * hand-card slide view and the bid dialogs, while button handlers send the local player's choices
 * back through NetManager. InitPanelPlayerInfo rebuilds players so that index 0 is the local seat,
 * and every lookup by id goes through GetSelfIndexByPlayerId, so players[i] and panelPlayers[i]
 * must stay aligned. Animation callbacks (hammer hit, card play, progress bar) apply the money and
 * card-count changes once each animation ends. A static runMode switches Online, Watch, Replay and
 * Tutorial behaviour, and the bid handlers share currentHighestPrice, currentAuctors and
 * isBidFirst.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 艺术品游戏主控制器
/// </summary>
public class Art_Game : MonoBehaviour, INetRecvMsgArtCallback
{
    /// <summary>
    /// Cached scene singleton. Instance() fills it lazily and OnDestroy clears it, so a reloaded
    /// scene binds to its own component.
    /// </summary>
    private static Art_Game instance = null;
    /** 自动操作时间：10秒 */
    public static int ACTION_TIMEOUT_OFFLINE = 10;
    [SerializeField]
    // 手牌拍卖界面
    private Art_PanelBidLandDialog panelBidLandDialog;
    /// <summary>
    /// Fixed-price dialog. It is shown only for PRIVATE bids, and only to the player whose turn it
    /// is.
    /// </summary>
    [SerializeField]
    private Art_PanelFixedBidDialog panelFixedBidDialog;
    [SerializeField]
    // 地产竞标进度
    public Art_PanelLandProgress panelLandProgress;
    [SerializeField]
    // 聊天、语音互动、操作面板
    private Art_PanelVoice panelVoice;
    [SerializeField]
    // 桌面状态界面
    private Art_PanelTable panelTable;
    [SerializeField]
    // 结算阶段的资金数量状态提示面板
    private PanelCalculateGoldHint panelCalculateGoldHint;
    [SerializeField]
    // 发牌拍卖按钮
    private Button btnHitCard;
    [SerializeField]
    // 跳过按钮
    private Button btnUnionSkip;
    [SerializeField]
    // 获取拍卖季图标
    private Image imageGameSeason;
    /// <summary>
    /// Player panels in seat order after sorting. InitPanelPlayerInfo removes entries so the count
    /// matches the player count, and index i shows players[i].
    /// </summary>
    [SerializeField]
    // 玩家面板列表
    public List<Art_PanelPlayerInfo> panelPlayers;
    [SerializeField]
    // 手牌container
    public Art_SlideView slideView;
    [SerializeField]
    // 观战者头像位置
    private Transform watchPosition;
    // 游戏玩家列表
    public Art_PlayerInfo[] players = null;
    // 产品竞标过程中最高价
    private int currentHighestPrice = 0;
    // 当前拍卖地产的玩家
    private int[] currentAuctors = new int[2] { -1, -1 };
    // true:拍卖时首次竞价的玩家，false:非拍卖时的竞价
    private bool isBidFirst = true;
    // 游戏运行模式类型
    private static RunMode runMode = RunMode.Online;

    /// <summary>
    /// Called from OnRecvConfirmBidPriceByPublic with another player's new public bid, so the local
    /// bid dialog can follow the price.
    /// </summary>
    public delegate void EventUpdatePriceByPublicBid(int price);
    // 回调更新价格-当前玩家竞价
    public EventUpdatePriceByPublicBid eventUpdatePriceByPublicBid;

    public Art_ResourceRoot resourceRoot;

    /// <summary>
    /// 游戏场景是否加载完成
    /// </summary>
    public static bool gameScenceFine = false;

    /// <summary>
    /// 是否游戏结束
    /// </summary>
    private bool isGameOver = false;

    /// <summary>
    /// Finds the GameObject named "Game" on first use and caches its Art_Game component. It returns
    /// null while no such object exists.
    /// </summary>
    public static Art_Game Instance()
    {
        if (instance == null)
        {
            if (GameObject.Find("Game") != null)
            {
                instance = GameObject.Find("Game").GetComponent<Art_Game>();
            }
        }
        return instance;
    }

    /// <summary>
    /// runInBackground keeps the scene updating when the app loses focus. Instance() binds the
    /// static before InitGamePanel resets the panels and the voice module is initialised.
    /// </summary>
    void Awake()
    {
        Application.runInBackground = true;
        isGameOver = false;
        Instance();
        InitGamePanel();
        // 初始化当前设备语音组件
        InitVoiceModule();
        // 隐藏游戏设置界面
        if (runMode != RunMode.Tutorial)
        {
            // The guide overlay stays visible only in tutorial mode.
            Art_GameGuide.Instance().Dismiss();
        }
    }

    private void PlayGameBgMusic()
    {
        Art_AudioManager.Instance.PlayBackGroundSound();
    }

    void Start()
    {
        // Invoke works by method name, so renaming PlayGameBgMusic would silently stop the
        // one-second-delayed music.
        Invoke("PlayGameBgMusic", 1);
    }

    /// <summary>
    /// On pause the scene is marked not ready. On resume a recovery is requested from the server
    /// unless the game is over; OnRecvGameDataSyn sets gameScenceFine back to true once the sync
    /// arrives.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause == true)
        {
            gameScenceFine = false;
            return;
        }
        else if (isGameOver == false)
        {
            NetManager.Instance().RecoverGame();
        }
        else
        {
            gameScenceFine = false;
        }

    }

    /// <summary>
    /// Clears the static so Instance() re-finds the component after a scene reload, and tears down
    /// the animation manager for this scene.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        Art_AnimManager.Instance.Destroy();
    }

    /// <summary>
    /// 初始化当前设备语音组件
    /// </summary>
    public void InitVoiceModule()
    {
        panelVoice.UpdateVoiceStates();
    }

    /// <summary>
    /// 初始化游戏面板
    /// </summary>
    public void InitGamePanel()
    {
        // The card table is initialised first because later handlers resolve card ids through
        // GetCardDataByID.
        Art_CardHelper.Instance().Init();
        foreach (var one in panelPlayers)
        {
            one.Dismiss();
        }
        // Every dialog, progress bar and emoji panel returns to its starting state. This runs on
        // Awake and again at the start of each full recovery sync.
        panelBidLandDialog.IintPanelBidDialog();
        panelFixedBidDialog.Dismiss();
        panelLandProgress.InitPanelProgress();
        Art_PanelEmoji.Instance().Dismiss();
        InitRoomTitle();
        DismissButton();
        // 初始化拍卖轮数图标
        imageGameSeason.sprite = Art_SpriteManager.Instance().GetGameSeasonIcom(1);
    }

    /// <summary>
    /// 初始化房间标题
    /// </summary>
    private void InitRoomTitle()
    {
        // The room id label is written only for a positive room id; the label is found by a fixed
        // path under "Canvas".
        RoomData curRoomData = NetManager.Instance().userData.curRoomData;
        if (curRoomData.roomid > 0)
        {
            GameObject.Find("Canvas").transform.Find("RoomTitile/TitleID/TextID").GetComponent<Text>().text = curRoomData.roomid.ToString();
        }
    }

    /// <summary>
    /// 重排玩家基本信息，界面固定自己玩家头像在中下部位置（下标为[0]）
    /// </summary>
    /// <param name="players"></param>
    /// <returns></returns>
    private Art_PlayerInfo[] SortPlayersBySelfSeatnum(List<Art_PlayerInfo> players)
    {
        // Rotates seats so the local player lands at index 0 and the others follow in seat order.
        // Example: four players on seats 0-3 with self on seat 2 gives seat 2→0, seat 3→1, seat
        // 0→4+0-2=2, seat 1→3. A viewer with no room entry keeps selfSeatnum 0, so seat 0 comes
        // first. Seat numbers must be distinct and within 0..Count-1, or two players share a slot
        // or the index leaves the array.
        int selfSeatnum = 0;
        Art_PlayerInfo[] sortPlayers = new Art_PlayerInfo[players.Count];
        if (players == null || players.Count <= 0)
        {
            return sortPlayers;
        }
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (NetManager.Instance().userData.userid == roomMemberData.userid)
            {
                selfSeatnum = roomMemberData.seatNum;
                break;
            }
        }
        for (int i = 0; i < players.Count; i++)
        {
            int idx = 0;
            if (players[i].seatnum < selfSeatnum)
            {
                idx = players.Count + players[i].seatnum - selfSeatnum;
            }
            else if (players[i].seatnum > selfSeatnum)
            {
                idx = players[i].seatnum - selfSeatnum;
            }
            else if (players[i].seatnum == selfSeatnum)
            {
                idx = 0;
            }
            sortPlayers[idx] = (players[i]);
        }
        return sortPlayers;
    }

    /// <summary>
    /// Linear search over players for any player id, not only the local one. Returns -1 when
    /// players is null, empty or has no match, so callers test the result before indexing.
    /// </summary>
    private int GetSelfIndexByPlayerId(int playerId)
    {
        int index = -1;
        if (players != null && players.Length > 0)
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (playerId == players[i].playerId)
                {
                    index = i;
                    break;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// 获取当前玩家数据在players下标
    /// </summary>
    /// <returns></returns>
    public Art_PlayerInfo GetPlayerSelfInfo()
    {
        // Returns null for a spectator, because the local user id is not among the players.
        int index = GetSelfIndexByPlayerId(NetManager.Instance().userData.userid);
        if (index < 0 || index >= players.Length)
        {
            return null;
        }
        return players[index];
    }

    #region 接收服务器数据处理

    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="playersInfo"></param>
    public void OnRecvInitPlayerInfo(int nextPlayerId, List<Art_PlayerInfo> list, int season)
    {
        // An empty deal is ignored. Otherwise buttons, table cards and progress bars are cleared
        // before the seats are rebuilt.
        if (list == null || list.Count <= 0)
        {
            return;
        }

        DismissButton();
        panelTable.DismissContent();
        panelLandProgress.InitPanelProgress();
        // Must run before the checks below because it rebuilds players; after it, players[0] is
        // the local seat.
        InitPanelPlayerInfo(list);
        // A spectator gets the deal animation without hand cards; a seated player passes their own
        // hand from players[0].
        if (GetSelfIndexByPlayerId(NetManager.Instance().userData.userid) == -1)
        {
            PlayHandoutCardAnim(season, nextPlayerId, null);
        }
        else
        {
            PlayHandoutCardAnim(season, nextPlayerId, players[0].handCard);
        }

        imageGameSeason.sprite = Art_SpriteManager.Instance().GetGameSeasonIcom(season);
    }

    // 初始化玩家头像栏
    public void InitPanelPlayerInfo(List<Art_PlayerInfo> list)
    {
        if (list == null || list.Count <= 0)
        {
            return;
        }
        // Trims the panel list once when the seat count differs. For three players it removes
        // slots 4 and then 1, so index 1 still points at the right panel when it is removed; for
        // four players only slot 4 goes. This needs at least five panels to start with, and later
        // calls with the same count skip it.
        if (panelPlayers.Count != list.Count)
        {
            // 3人场时，移除两个玩家面板和头像
            if (list.Count == 3)
            {
                panelPlayers[1].Dismiss();
                panelPlayers[4].Dismiss();
                panelPlayers.RemoveAt(4);
                panelPlayers.RemoveAt(1);
            }
            // 4人场时，移除一个玩家面板和头像
            else if (list.Count == 4)
            {
                panelPlayers[4].Dismiss();
                panelPlayers.RemoveAt(4);
            }
        }
        // Copies nickname, seat, avatar, skin and VIP flag from the room member with the same id.
        // It also clears the per-type buy counts and the give-up flag, which the seat sort then
        // depends on.
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            foreach (Art_PlayerInfo one in list)
            {
                if (one.playerId == roomMemberData.userid)
                {
                    if (roomMemberData.skinUrlList.Count > 0)
                    {
                        one.skinUrl = roomMemberData.skinUrlList[0];
                    }
                    one.nickname = roomMemberData.nickName;
                    one.seatnum = roomMemberData.seatNum;
                    one.avatarUrl = roomMemberData.iconUrl;
                    one.InitBuyCardNumData();
                    one.isGiveUp = false;
                    one.isVip = roomMemberData.isvip;
                    break;
                }
            }
        }
        // 排序playerinfo，以自己位置在玩家查询进度栏第一个
        players = SortPlayersBySelfSeatnum(list);

        // Walks panelPlayers.Count entries, so players must have at least as many entries as there
        // are panels after trimming.
        for (int j = 0; j < panelPlayers.Count; j++)
        {
            // 观战者
            if (j == 0 && IsRunMode(RunMode.Watch))
            {
                // In watch mode the seat-0 player's money is shown as zero.
                players[j].money = 0;
            }

            panelPlayers[j].InitPanelInfo(players[j]);
            panelPlayers[j].UpdateSpeakStatus(false);
        }
        // 刷新房间成员
        OnRecvFlushRoomPlayers();
    }

    /// <summary>
    /// 下一季开始，重置进度条
    /// </summary>
    /// <param name="playerId"></param>
    public void OnRecvSeasonAddPlayerHandCard(int nextPlayerId, int season, List<SeasonAddHandCard> list)
    {
        // 重置进度条
        panelLandProgress.SeasonEndResetProgress();
        // The settlement hint is hidden even when no new cards come, so a season change never
        // leaves it on screen.
        panelCalculateGoldHint.Dismiss();
        if (list == null || list.Count <= 0)
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_NewSeason_Start");
        imageGameSeason.sprite = Art_SpriteManager.Instance().GetGameSeasonIcom(season);
        panelTable.DismissContent();
        DismissButton();
        // From season 4 on no cards are dealt; control goes straight to the next hit-card turn and
        // the animation queue is released.
        if (season >= 4)
        {
            Art_AnimManager.Instance.NextActionHitCard(nextPlayerId);
            Art_AnimManager.Instance.PlayAnimFinished();
            return;
        }
        foreach (SeasonAddHandCard seasonAddHandCard in list)
        {
            // Picks the entry for the local player, or in watch mode the player shown at seat 0,
            // since only that hand is visible.
            if (seasonAddHandCard.playerId == NetManager.Instance().userData.userid || (IsRunMode(RunMode.Watch) && seasonAddHandCard.playerId == players[0].playerId))
            {
                if (GetSelfIndexByPlayerId(seasonAddHandCard.playerId) < 0 || GetSelfIndexByPlayerId(seasonAddHandCard.playerId) >= players.Length)
                {
                    continue;
                }
                // New cards join the hand model before the animation; the slide view gets each
                // card later through PlayAnimFinished.
                players[GetSelfIndexByPlayerId(seasonAddHandCard.playerId)].handCard.AddRange(seasonAddHandCard.handCard);
                PlayHandoutCardAnim(season, nextPlayerId, seasonAddHandCard.handCard);
                break;
            }
        }
    }

    /// <summary>
    /// 播放发牌动画
    /// </summary>
    /// <param name="season"></param>
    /// <param name="handCards"></param>
    private void PlayHandoutCardAnim(int season, int nextPlayerId, List<int> handCards)
    {
        // Avatar positions in seat order are the targets the deal animation flies cards to.
        Vector3[] pos = new Vector3[panelPlayers.Count];
        for (int i = 0; i < panelPlayers.Count; i++)
        {
            pos[i] = panelPlayers[i].imageAvatar.transform.position;
        }
        Art_AnimHandOutCard.GetInstance().PlayHandOutCardAnim(season, nextPlayerId, pos, this, handCards);
        // The per-card callback adds each dealt card to the slide view as its flight ends.
        Art_AnimHandOutCard.GetInstance().animFinished = PlayAnimFinished;
    }

    /// <summary>
    /// Receives one card number from the deal animation and adds that card to the visible hand.
    /// </summary>
    private void PlayAnimFinished(int cardNo)
    {
        slideView.AddOneHandCard(cardNo);
    }

    /// <summary>
    /// 开始竞拍
    /// </summary>
    /// <param name="nextPlayerId"></param>
    /// <param name="playerId"></param>
    /// <param name="bidType"></param>
    /// <param name="auctionCard"></param>
    public void OnRecvBidStart(int nextPlayerId, int playerId, int bidType, int price, int[] auctionCard)
    {
        // The first auctioned card decides the card-type part of the bidding sound.
        DismissButton();
        Art_AudioManager.Instance.PlayGameSound("Sound_StartBidding");
        Art_Card_Data card = Art_CardHelper.Instance().GetCardDataByID(auctionCard[0]);

        Art_AudioManager.Instance.PlayMusicBidType(card.type ,bidType);
        // For a PRIVATE auction the initiator's fixed price is shown on the initiator's panel.
        if (bidType == (int)CommonConst.BidliandType.PRIVATE)
        {
            int index = GetSelfIndexByPlayerId(playerId);
            if (index >= 0 && index < panelPlayers.Count)
            {
                panelPlayers[index].ShowFixedPrice(price);
            }
        }
        // 如果拍卖地产，且第一张卡类型是独家，地产数量为2张，且地产类型不一致
        if (!IsRunMode(RunMode.Watch))
        {
            // In a two-card auction where either card has bidType 5, non-spectators see the
            // CARD_UNION emoji.
            if (auctionCard.Length == 2)
            {
                if (Art_CardHelper.Instance().GetCardDataByID(auctionCard[0]).bidType == 5 || Art_CardHelper.Instance().GetCardDataByID(auctionCard[1]).bidType == 5)
                {
                    Art_PanelEmoji.Instance().ShowEmoji(Art_EmojiType.CARD_UNION);
                }
            }
        }
        // The dialog opens and hand cards are locked so no card can be played while bidding runs.
        ShowPanelBidPriceDialog(nextPlayerId, bidType, price);
        slideView.SetEnablePlayCard(false);
    }

    /// <summary>
    /// 轮到的玩家正在竞拍
    /// </summary>
    /// <param name="nextPlayerId"></param> 下一个玩家
    /// <param name="isGiveUp"></param>
    /// <param name="lastPrice"></param>
    public void OnRecvTurnPlayerBidPriceStart(int nextPlayerId, bool isGiveUp, int lastPrice, Dictionary<string, int> bidingMap, int bidType)
    {
        // isBidFirst mutes the bid sound for the first non-give-up bid of an auction;
        // OnRecvBidLandComplete sets it back to true.
        if (isGiveUp)
        {
            Art_AudioManager.Instance.PlayMusicGiveUp();
        }
        else
        {
            if (!isBidFirst)
            {
                Art_AudioManager.Instance.PlayMusicBidPrice();
            }
            else
            {
                isBidFirst = false;
            }
        }

        // -1 makes the highest bid in the map the highlighted one and updates currentHighestPrice.
        ShowPanelBidPricesByBidingMap(-1, bidingMap);
        // A negative nextPlayerId means no further turn, so the dialog is not reopened.
        if (nextPlayerId > -1)
        {
            ShowPanelBidPriceDialog(nextPlayerId, bidType, lastPrice);
        }
    }

    /// <summary>
    /// 选择第二张拍卖地产卡阶段
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="cardNo"></param>
    public void OnRecvUnionSelectedAuctionCardStart(int playerId, int cardNo)
    {
        // Only the selecting player's timer runs while the second card is chosen.
        StartCountDownTimeByPlayerId(playerId);
        SelectedAuctionCardStart(playerId, cardNo);
    }

    private void SelectedAuctionCardStart(int playerId, int cardNo)
    {
        // The local selector gets the hit and skip buttons, can play hand cards and drag table
        // cards as a union pair, and the dimmed background turns on. Everyone else has all of this
        // disabled.
        if (playerId == NetManager.Instance().userData.userid)
        {
            Art_AudioManager.Instance.PlayGameSound("Sound_ActionHint_Self");
            btnHitCard.gameObject.SetActive(true);
            btnUnionSkip.gameObject.SetActive(true);
            slideView.SetEnablePlayCard(true);
            panelTable.SetAakForUnionCardsDraggedEnable();
            Art_GameAlphaBg.Instance().SetActive(true);
        }
        else
        {
            DismissButton();
            slideView.SetEnablePlayCard(false);
            panelTable.SetCardsDraggedEnable(false);
            Art_GameAlphaBg.Instance().SetActive(false);
        }
    }

    /// <summary>
    /// 拍卖完成，谁拍到地产
    /// </summary>
    /// <param name="nextPlayerId"></param>
    /// <param name="playerId"></param>
    /// <param name="price"></param>
    /// <param name="auctionCard"></param>
    public void OnRecvBidLandComplete(int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard, Dictionary<string, int> bidingMap, int nextPlayerId)
    {
        // Closes every bid UI and timer, then clears give-up flags so the next auction starts with
        // everyone bidding.
        DismissButton();
        StopAllCountDownTime();
        panelBidLandDialog.Dismiss();
        panelFixedBidDialog.Dismiss();
        panelTable.DismissTitleAndBorder();
        isBidFirst = true;
        foreach (var one in players)
        {
            one.isGiveUp = false;
        }
        // Queues the next hit-card turn for nextPlayerId before the hammer animation starts, so it
        // can follow the animation.
        Art_AnimManager.Instance.NextActionHitCard(nextPlayerId);
        // The hammer plays toward the winner's panel; AnimHammerHitFinish later applies cards and
        // money. The winner id must be seated, since its index is used unchecked.
        Art_AnimHammerHit.Instance().Play(panelTable, panelPlayers[GetSelfIndexByPlayerId(playerId)], AnimHammerHitFinish, playerId, auctionPlayerId, unionPlayerId, price, auctionCard, GetEmojiType(playerId, auctionPlayerId, unionPlayerId));
        Art_Card_Data card = Art_CardHelper.Instance().GetCardDataByID(auctionCard[0]);
        // A single-card auction whose card has bidType 5 ends here, without showing bid prices or
        // the delayed hint close.
        if (auctionCard.Length == 1 && card.bidType == 5)
        {
            return;
        }
        ShowPanelBidPricesByBidingMap(playerId, bidingMap);
        // Final bids stay visible for two seconds before ClosedBidPriceHint clears them and resets
        // the highest price.
        StartCoroutine(ClosedBidPriceHint());
    }

    /// <summary>
    /// 执行动画结束后回调
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="auctionPlayerId"></param>
    /// <param name="unionPlayerId"></param>
    /// <param name="price"></param>
    /// <param name="auctionCard"></param>
    private void AnimHammerHitFinish(int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard)
    {
        // Applies the auction result after the hammer animation: the card count goes to the
        // winner, then the gold moves.
        Art_PanelEmoji.Instance().Dismiss();
        int index = GetSelfIndexByPlayerId(playerId);
        if (index < 0 || index >= players.Length)
        {
            Debug.Log("拍买人不存在！！！");
            return;
        }
        Vector3 startPosition = panelPlayers[index].transform.Find("FixedPosition/AnimMoney").transform.position;
        Art_Card_Data card = Art_CardHelper.Instance().GetCardDataByID(auctionCard[0]);
        // buyCardNum counts bought cards per card type; each auction adds its card count (one or
        // two) under the type of the first card.
        if (players[index].buyCardNum.ContainsKey(card.type))
        {
            players[index].buyCardNum[card.type] += (auctionCard.Length);
        }
        else
        {
            players[index].buyCardNum.Add(card.type, auctionCard.Length);
        }
        panelPlayers[index].UpdateBuyedCardNum(card.type, players[index].buyCardNum[card.type]);
        // The winner is charged the full price. The money flies from the winner's money anchor to
        // each seller.
        BidCompleteUpdateGold(startPosition, playerId, -price);
        // With a separate union partner, sale money is split and any odd unit goes to the auction
        // player. Example: price 7 gives the auction player 4 (7/2+1) and the union player 3;
        // price 8 gives 4 and 4. When the winner is one of the two sellers, only the other
        // seller's share is credited.
        if (unionPlayerId > 0 && unionPlayerId != auctionPlayerId)
        {
            if (playerId != auctionPlayerId && playerId != unionPlayerId)
            {
                BidCompleteUpdateGold(startPosition, auctionPlayerId, price % 2 == 0 ? price / 2 : price / 2 + 1);
                BidCompleteUpdateGold(startPosition, unionPlayerId, price / 2);
            }
            else if (playerId == auctionPlayerId && playerId != unionPlayerId)
            {
                BidCompleteUpdateGold(startPosition, unionPlayerId, price / 2);
            }
            else if (playerId != auctionPlayerId && playerId == unionPlayerId)
            {
                BidCompleteUpdateGold(startPosition, auctionPlayerId, price % 2 == 0 ? price / 2 : price / 2 + 1);
            }
        }
        else
        {
            // With one seller, the seller gets the full price unless they bought their own
            // auction, in which case only the charge applies.
            if (playerId != auctionPlayerId)
            {
                BidCompleteUpdateGold(startPosition, auctionPlayerId, price);
            }
        }
    }

    IEnumerator ClosedBidPriceHint()
    {
        // Waits two seconds so the final bids stay readable, then clears every panel's bid hint
        // and zeroes currentHighestPrice.
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < panelPlayers.Count; i++)
        {
            panelPlayers[i].ClosedBidPriceHint();
        }

        ResetHighestPrice();
    }

    // 更新显示飞入的金币数
    private void BidCompleteUpdateGold(Vector3 startPosition, int playerId, int goldNum)
    {
        // goldNum is negative for payments. The model money changes at once while the coin
        // animation runs, and the panel is refreshed except in watch mode. Ids without a seat are
        // ignored.
        int index = GetSelfIndexByPlayerId(playerId);
        if (index < 0 || index >= players.Length)
        {
            return;
        }
        Vector3 endPos = panelPlayers[index].transform.Find("FixedPosition/AnimMoney").transform.position;
        Art_AnimMoneyFly animMoney = new Art_AnimMoneyFly();
        animMoney.PlayMoneyAnimStart(startPosition, endPos, goldNum, this);
        players[index].money += goldNum;
        if (!IsRunMode(RunMode.Watch))
        {
            panelPlayers[index].InitPanelInfo(players[index]);
        }
    }

    /// <summary>
    /// Hides both the hit-card and union-skip buttons; many handlers call it first to clear the
    /// action state.
    /// </summary>
    public void DismissButton()
    {
        btnUnionSkip.gameObject.SetActive(false);
        btnHitCard.gameObject.SetActive(false);
    }

    /// <summary>
    /// 玩家可以发牌拍卖地产
    /// 由玩家选取地产，【发牌】拍卖
    /// </summary>
    ///
    /// <param name="playerId"> 所在发牌玩家某Id </param>
    public void ActionHitCard(int playerId)
    {
        // Starts only the acting player's countdown, then sets up the hit-card UI.
        StartCountDownTimeByPlayerId(playerId);
        HitCardStart(playerId);
    }

    private void HitCardStart(int playerId)
    {
        // 重置拍卖人发亮状态
        ResetAuctorsFlag();
        // The player about to put up cards becomes the master auctor, after the previous
        // highlights and currentAuctors are cleared.
        UpdateAuctorFlag_Master(playerId);

        // Clears the table's selected card numbers so a new selection starts empty.
        panelTable.InitCardNoData();
        btnUnionSkip.gameObject.SetActive(false);
        if (playerId == NetManager.Instance().userData.userid)
        {
            Art_AudioManager.Instance.PlayGameSound("Sound_ActionHint_Self");
            // Only the acting local player gets the prompt, the hit button, card play and card
            // dragging; everyone else has them turned off.
            CommonFunc.ShowMessage("请您选择要拍卖的地产！", 0f);
            btnHitCard.gameObject.SetActive(true);
            slideView.SetEnablePlayCard(true);
            panelTable.SetStartSelectCardsVisible(true);
            panelTable.SetCardsDraggedEnable(true);
            Art_GameAlphaBg.Instance().SetActive(true);
        }
        else
        {
            btnHitCard.gameObject.SetActive(false);
            slideView.SetEnablePlayCard(false);
            panelTable.SetStartSelectCardsVisible(false);
            panelTable.SetCardsDraggedEnable(false);
            Art_GameAlphaBg.Instance().SetActive(false);
        }
    }

    /// <summary>
    /// 显示当前玩家的拍卖界面
    /// </summary>
    /// <param name="nextPlayerId"></param>玩家Id，判断是否是当前玩家进行自动操作
    /// <param name="bidType"></param>竞价方式
    /// <param name="price"></param>价格信息，更新拍卖界面显示最高价
    public void ShowPanelBidPriceDialog(int nextPlayerId, int bidType, int price)
    {
        // PUBLIC and BLIND let every player bid at once, so every seat's countdown runs; other bid
        // types are turn-based and time only nextPlayerId.
        if (bidType == (int)CommonConst.BidliandType.PUBLIC || bidType == (int)CommonConst.BidliandType.BLIND)
        {
            StartAllCountDownTime();
            // Replay and tutorial show timers but never open bid dialogs.
            if (IsRunMode(RunMode.Replay, RunMode.Tutorial))
            {
                return;
            }
            // Every seated player sees the open or blind bid dialog, while a spectator has it
            // closed.
            if (GetSelfIndexByPlayerId(NetManager.Instance().userData.userid) > -1)
            {
                panelBidLandDialog.Show(bidType, price);
            }
            else
            {
                panelBidLandDialog.Dismiss();
            }
        }
        else
        {
            StartCountDownTimeByPlayerId(nextPlayerId);
            if (IsRunMode(RunMode.Replay, RunMode.Tutorial))
            {
                return;
            }
            if (nextPlayerId == NetManager.Instance().userData.userid)
            {
                // On the local player's turn a PRIVATE auction uses the fixed-price dialog and
                // other turn-based types use the general bid dialog.
                if (bidType == (int)CommonConst.BidliandType.PRIVATE)
                {
                    panelFixedBidDialog.Show(price);
                }
                else
                {
                    panelBidLandDialog.Show(bidType, price);
                }
            }
            else
            {
                panelFixedBidDialog.Dismiss();
                panelBidLandDialog.Dismiss();
            }
        }
    }

    /// <summary>
    /// 公开竞拍时玩家的报价信息
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="price"></param>
    public void OnRecvConfirmBidPriceByPublic(int playerId, int price, bool isGiveUp)
    {
        // Handles one player's public bid or give-up. An id with no seat is ignored.
        int index = GetSelfIndexByPlayerId(playerId);
        if (index <= -1 || index > players.Length)
        {
            return;
        }
        // A give-up marks the player, shows -1 on their panel and stops only their timer.
        if (isGiveUp)
        {
            Art_AudioManager.Instance.PlayMusicGiveUp();
            players[index].isGiveUp = true;
            panelPlayers[index].ShowBidPrice(-1, false);
            panelPlayers[index].StopCountDown();
            return;
        }

        // An echo of the local player's own bid that is not above the known highest price changes
        // nothing.
        if (playerId == NetManager.Instance().userData.userid && price <= currentHighestPrice)
        {
            return;
        }
        // Every new public bid restarts all timers, and the sound is skipped for the first bid of
        // the auction.
        StartAllCountDownTime();
        if (!isBidFirst)
        {
            Art_AudioManager.Instance.PlayMusicBidPrice();
        }
        else
        {
            isBidFirst = false;
        }
        // Replay and tutorial only show the bid on the bidder's panel.
        if (IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            ShowPanelBidPrice(panelPlayers[index], price);
            panelPlayers[index].StopCountDown();
        }
        else
        {
            // Per seat: given-up players show -1 with their timer stopped. When someone else bid,
            // the local seat gets the price through eventUpdatePriceByPublicBid. The bidder's
            // panel shows the bid, highlighted if it beats currentHighestPrice, and the bidder's
            // timer stops.
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].isGiveUp)
                {
                    panelPlayers[i].ShowBidPrice(-1, false);
                    panelPlayers[i].StopCountDown();
                }
                else
                {
                    if (!isGiveUp && playerId != NetManager.Instance().userData.userid && NetManager.Instance().userData.userid == players[i].playerId)
                    {
                        // 非当前玩家给出的报价,且该玩家没有放弃报价
                        eventUpdatePriceByPublicBid(price);
                    }
                    else if (playerId == players[i].playerId)
                    {
                        // 显示当前玩家报价并停止倒记
                        ShowPanelBidPrice(panelPlayers[i], price);
                        panelPlayers[i].StopCountDown();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 季度结算
    /// </summary>
    /// <param name="season"></param>
    /// <param name="artRank"></param>
    public void OnRecvSeasonEnd(int season, int[] artRank, Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo)
    {
        // Season settlement runs as a chain: the progress bar animation ends in
        // PlayProgressAnimFinished, which starts CalculatePlayerGold.
        DismissButton();
        panelTable.DismissContent();
        StopAllCountDownTime();
        ResetAuctorsFlag();
        ResetHighestPrice();
        Art_AnimManager.Instance.SetPlayStatus(true);
        // The callback is set before UpdateLandPrice so it is in place when the progress animation
        // ends.
        panelLandProgress.eventUpdateProgressFinish = PlayProgressAnimFinished;
        panelLandProgress.UpdateLandPrice(artRank, playerInfo, artRankInfo);
    }

    private void PlayProgressAnimFinished(Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo, int[] artRank)
    {
        StartCoroutine(CalculatePlayerGold(playerInfo, artRankInfo, artRank));
    }

    /// <summary>
    /// Settles gold seat by seat. Before each seat it waits the previous seat's animation time, and
    /// after the last seat it waits that seat's time. Example: if seat 0 bought two card types,
    /// seat 1 starts 3.0 seconds after seat 0.
    /// </summary>
    private IEnumerator CalculatePlayerGold(Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo, int[] artRank)
    {
        Art_AnimManager.Instance.SetPlayStatus(true);
        for (int i = 0; i < players.Length; i++)
        {
            if (i != 0)
            {
                yield return new WaitForSeconds(GetPlayerCalculateGoldTime(players[i-1].playerId));
            }
            panelPlayers[i].CalculatePlayerGold(players[i], artRankInfo, artRank);
        }
        yield return new WaitForSeconds(GetPlayerCalculateGoldTime(players[players.Length - 1].playerId));
        // Releases the animation queue and clears buy counts for the next season, once all
        // settlement animations have had their time.
        Art_AnimManager.Instance.PlayAnimFinished();
        if (players != null && players.Length > 0)
        {
            for (int i = 0; i < players.Length; i++)
            {
                players[i].InitBuyCardNumData();
            }
        }
    }

    /// <summary>
    /// Gives 1.5 seconds per card type the player bought at least one of. A player with none gets
    /// 0.3 seconds, so even empty seats pause briefly. Example: three types give 4.5 seconds.
    /// </summary>
    private float GetPlayerCalculateGoldTime(int playerId)
    {
        float time = 0;
        if (players != null && players.Length > 0)
        {
            foreach (var one in players)
            {
                if (playerId == one.playerId)
                {
                    foreach (var card in one.buyCardNum.Keys)
                    {
                        if (one.buyCardNum[card] > 0)
                        {
                            time += 1.5f;
                        }
                    }
                }
            }
        }
        return time < 0.001f ? 0.3f : time;
    }

    /// <summary>
    /// Total settlement time across all seats. Example: four players who bought nothing give 4 ×
    /// 0.3 = 1.2 seconds.
    /// </summary>
    public float SeasonEndGetAnimTime()
    {
        float time = 0;
        if (players != null && players.Length > 0)
        {
            for (int i = 0; i < players.Length; i++)
            {
                time += GetPlayerCalculateGoldTime(players[i].playerId);
            }
        }
        return time;
    }

    /// <summary>
    /// 收到服务器请求重连消息
    /// </summary>
    /// <param name="playerId"> 断线重连玩家Id</param>
    public void OnRecvError(int playerId)
    {
        // A recover request is sent only when the error concerns the local player.
        if (playerId == NetManager.Instance().userData.userid)
        {
            NetManager.Instance().netSendMsg.art.Send_RequestRecover();
        }
    }

    /// <summary>
    /// 发牌给拍卖行的地产
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="cardNos"></param>
    public void OnRecvConfirmBidCard(int playerId, int[] cardNos)
    {
        // Clears pending animation data and the settlement hint before handling the played cards.
        // An empty or null card list is ignored.
        Art_AnimManager.Instance.ResetAnimData();
        panelCalculateGoldHint.Dismiss();
        if (cardNos != null && cardNos.Length > 0)
        {
            panelTable.SetCardsDraggedEnable(false);
            // 别人发牌
            if ((playerId != NetManager.Instance().userData.userid) || IsRunMode(RunMode.Watch))
            {
                // Cards played by others, or any play in watch mode, fly from the player's panel
                // to the table before AnimPlayCardFinish runs; the player must be seated.
                new Art_AnimPlayCard(this, cardNos, panelTable, panelPlayers[GetSelfIndexByPlayerId(playerId)], AnimPlayCardFinish).Play();
            }
            // 自己发牌
            else
            {
                // The local player's own play skips the flight and updates the table at once.
                AnimPlayCardFinish(playerId, cardNos);
            }

        }
    }

    /// <summary>
    /// Puts played cards on the table, updates the land progress and, for the local or watched
    /// seat, removes the cards from the hand.
    /// </summary>
    private void AnimPlayCardFinish(int playerId, int[] cardNos)
    {
        if (cardNos == null || cardNos.Length <= 0)
        {
            return;
        }
        if (playerId < 0)
        {
            return;
        }
        Art_Card_Data card = Art_CardHelper.Instance().GetCardDataByID(cardNos[0]);
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_HitCard");
        // 只拍卖一张地产
        if (cardNos.Length == 1 && card.bidType == (int)CommonConst.BidliandType.UNION)
        {
            // A single union-type card plays the bid-type sound here, since no separate bid start
            // follows yet.
            Art_AudioManager.Instance.PlayMusicBidType(card.type, card.bidType);
        }

        // Hand removal only applies to the seat whose hand is shown: the local player, or the
        // player in watch mode.
        if (playerId == NetManager.Instance().userData.userid || IsRunMode(RunMode.Watch))
        {
            if (GetSelfIndexByPlayerId(playerId) <= -1 || GetSelfIndexByPlayerId(playerId) >= players.Length)
            {
                return;
            }
            foreach (int cardno in cardNos)
            {
                players[GetSelfIndexByPlayerId(playerId)].handCard.Remove(cardno);
            }
            slideView.RemoveHandCards(cardNos);
            slideView.SetEnablePlayCard(false);
            panelTable.SetCardsDraggedEnable(false);
        }
        // A normal play clears the table's card selection. When a union partner was being asked
        // for, the earlier master becomes the assist and the player who just played becomes
        // master.
        if (!panelTable.isAskForUnion)
        {
            panelTable.InitCardNoData();
        }
        else
        {
            // 联合拍卖地产成功
            int assistId = currentAuctors[0];
            // assistId is read on the previous line because ResetAuctorsFlag sets currentAuctors
            // back to -1.
            ResetAuctorsFlag();
            UpdateAuctorFlag_Master(playerId);
            UpdateAuctorFlag_Assist(assistId);
        }
        panelTable.ShowContentCards(cardNos);
        // The progress bar for the first card's type grows by the number of cards played.
        panelLandProgress.UpdateProgeress(card.type, cardNos.Length);
    }

    /// <summary>
    /// 收到游戏结束消息
    /// </summary>
    /// <param name="playerList"></param>
    public void OnRecvGameOver(List<GameOverPlayerInfo> playerList)
    {
        // isGameOver stops OnApplicationPause from asking for a recovery after this point.
        isGameOver = true;
        panelCalculateGoldHint.Dismiss();
        StopAllCountDownTime();
        DismissButton();
        panelTable.DismissContent();
        Art_AudioManager.Instance.StopAllSound();
        // With up to three players only the first entry counts as a win for the local player; with
        // more players the first two entries count.
        if (playerList.Count <= 3)
        {
            if (playerList[0].playerId == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Win");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Defeat");
            }
        }
        else
        {
            if ((playerList[0].playerId == NetManager.Instance().userData.userid) || (playerList[1].playerId == NetManager.Instance().userData.userid))
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Win");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Defeat");
            }
        }

        // Copies each result into the shape the shared game-over dialog takes. Nickname and skin
        // come from the matching seated player.
        List<PlayerGameResult> findList = new List<PlayerGameResult>();
        // 填充游戏结束界面的玩家信息
        if (players != null)
        {
            foreach (Art_PlayerInfo one in players)
            {
                foreach (GameOverPlayerInfo gameOverPlayerInfo in playerList)
                {
                    if (gameOverPlayerInfo.playerId == one.playerId)
                    {
                        // The result entry's avatarUrl is replaced with the player's skin URL, not
                        // their icon URL.
                        gameOverPlayerInfo.nickname = one.nickname;
                        gameOverPlayerInfo.avatarUrl = one.skinUrl;  
                        break;
                    }
                }
            }
        }
        foreach (GameOverPlayerInfo p in playerList)
        {
            PlayerGameResult info = new PlayerGameResult();
            info.userid = p.playerId;
            info.addGold = p.addGold;
            info.addStanding = p.addStanding;
            info.addExp = p.addExp;
            info.avatarUrl = p.avatarUrl;
            info.nickname = p.nickname;
            info.score = p.score;
            findList.Add(info);
        }
        bool isOnline = IsRunMode(RunMode.Online);
        CommonFunc.ShowGameOverDlg("/Canvas", isOnline, 4, findList, 0);
    }

    /// <summary>
    /// 游戏状态断线同步
    /// </summary>
    /// <param name="gameData"></param>
    public void OnRecvGameDataSyn(GameRecoverData gameData)
    {
        // Rebuilds the whole table from a recovery snapshot, but only when the snapshot is for the
        // local user. RecoverPlayersCountDownTime runs for every non-null snapshot.
        if (gameData == null)
        {
            return;
        }
        if (gameData.playerId == NetManager.Instance().userData.userid)
        {
            // Animation playback is turned off before the panels are reset, so rebuilt state is
            // not replayed as animation.
            Art_AnimManager.Instance.SetPlayStatus(false);
            // 重置游戏界面
            InitGamePanel();
            // Offline flags are refreshed against the current seating before it is rebuilt below.
            OnRecvFlushRoomPlayers();
            // 初始化拍卖轮数图标
            imageGameSeason.sprite = Art_SpriteManager.Instance().GetGameSeasonIcom(gameData.currentAuctionSeason);
            if (gameData.artRanking != null)
            {
                foreach (TableCardInfo one in gameData.artRanking)
                {
                    // Each art ranking row restores one type's price history and current card
                    // count on the progress bar.
                    panelLandProgress.RecoverLandPrice(one.ranking, one.historyPrice, one.currentArts.Count);
                }
            }
            if (gameData.players != null && gameData.players.Count > 0)
            {
                // Rebuilds players and the seat order; everything below indexes the new array.
                InitPanelPlayerInfo(gameData.players);
            }
            int index = GetSelfIndexByPlayerId(gameData.playerId);
            if (index >= 0 && index < players.Length)
            {
                // The visible hand is the local player's, or the seat-0 player's for a spectator.
                slideView.UpdateHandCard(players[index].handCard);
            }
            else if (IsRunMode(RunMode.Watch))
            {
                slideView.UpdateHandCard(players[0].handCard);
            }
            // Buy counts are rebuilt from each player's table cards, one per card. Example: two
            // table cards of type A and one of type B give A=2, B=1, and those counts are pushed
            // to the panel.
            for (int i = 0; i < players.Length; i++)
            {
                players[i].InitBuyCardNumData();
                if (players[i].tableCard != null && players[i].tableCard.Count > 0)
                {
                    foreach (int cardno in players[i].tableCard)
                    {
                        Art_Card_Data card = Art_CardHelper.Instance().GetCardDataByID(cardno);
                        if (players[i].buyCardNum.ContainsKey(card.type))
                        {
                            players[i].buyCardNum[card.type] += 1;
                        }
                        else
                        {
                            players[i].buyCardNum.Add(card.type, 1);
                        }
                    }
                }
                foreach (int type in players[i].buyCardNum.Keys)
                {
                    panelPlayers[i].UpdateBuyedCardNum(type, players[i].buyCardNum[type]);
                }
            }

            // 重置拍卖人状态
            ResetAuctorsFlag();
            // 显示当前拍卖人和副拍卖人
            if (gameData.currentCardNo != null && gameData.currentCardNo.Length >= 0)
            {
                // For any non-null card array this branch runs, since Length is never negative.
                // With both initiators known, the auction initiator is master and the union
                // initiator is assist; with one known, that one is master.
                if (gameData.unionInitiator > -1 && gameData.auctionInitiator > -1)
                {
                    UpdateAuctorFlag_Master(gameData.auctionInitiator);
                    UpdateAuctorFlag_Assist(gameData.unionInitiator);
                }
                else if (gameData.unionInitiator > -1 && gameData.auctionInitiator <= -1)
                {
                    UpdateAuctorFlag_Master(gameData.unionInitiator);
                }
                else if (gameData.unionInitiator <= -1 && gameData.auctionInitiator > -1)
                {
                    UpdateAuctorFlag_Master(gameData.auctionInitiator);
                }
            }
            else
            {
                // With no card array the current player is shown as master, as at the start of a
                // hit-card turn.
                UpdateAuctorFlag_Master(gameData.currentPlayerId);
            }

            // 更新玩家的出价状态（放弃/加价）
            foreach (string key in gameData.biddingMap.Keys)
            {
                // Only negative statuses are applied, and they mark a give-up; other players keep
                // the isGiveUp false that InitPanelPlayerInfo set.
                if (GetSelfIndexByPlayerId(int.Parse(key)) > -1)
                {
                    int status = gameData.biddingMap[key];
                    if (status <= -1)
                    {
                        Art_PlayerInfo info = players[GetSelfIndexByPlayerId(int.Parse(key))];
                        info.isGiveUp = (status > -1 ? false : true);
                    }
                }
            }
            // 重置玩家出价状态以及倒记时
            if (gameData.currentAuctionWay != (int)CommonConst.BidliandType.BLIND)
            {
                // Blind bids are never shown; for other ways this also sets currentHighestPrice
                // from the map.
                ShowPanelBidPricesByBidingMap(-1, gameData.biddingMap);
            }
            // 显示定价
            if (gameData.currentAuctionWay == (int)CommonConst.BidliandType.PRIVATE)
            {
                // In a PRIVATE auction the initiator's panel shows the fixed price.
                ShowPanelFixedPrice(gameData.auctionInitiator, gameData.currentPrice);
            }
            // The scene counts as ready again from here, after the pause that cleared it.
            gameScenceFine = true;
            // 当前桌面地产卡牌
            panelTable.DismissContent();
            if (gameData.currentCardNo != null && gameData.currentCardNo.Length > 0)
            {
                panelTable.ShowContentCards(gameData.currentCardNo);
            }
            // 是否播放最后一轮结算动画
            if (gameData.isMovie && gameData.currentPlayerId <= -1 && gameData.timeLeft <= 0)
            {
                // A movie with no current player and no time left is the season-end settlement, so
                // only the hint is shown.
                panelCalculateGoldHint.Show("拍卖季结束，正在结算中......");
            }
            else if (gameData.isMovie && gameData.currentPlayerId > -1)
            {
                // A movie with a current player means an animation was running;
                // RecoverHitCardAction waits it out before the hint closes.
                panelCalculateGoldHint.Show("游戏数据同步中......");
                Art_AnimManager.Instance.ResetAnimData();
                StartCoroutine(RecoverHitCardAction(gameData.currentPlayerId));
            }
            else
            {
                panelCalculateGoldHint.Dismiss();
                // 是否显示"发牌"按钮
                if (gameData.currentCardNo == null || gameData.currentCardNo.Length == 0)
                {
                    // With no cards on the table the current player is picking cards, so the
                    // hit-card UI is restored.
                    HitCardStart(gameData.currentPlayerId);
                }
                else if (gameData.currentCardNo != null && gameData.currentCardNo.Length == 1 && gameData.isUnion)
                {
                    // One card on the table in a union auction means the current player is picking
                    // a second card.
                    SelectedAuctionCardStart(gameData.currentPlayerId, gameData.currentCardNo[0]);
                }
                else
                {
                    // 显示拍卖界面
                    RecoverShowBidDialog(gameData.currentPlayerId, gameData.currentAuctionWay, gameData.timeLeft, gameData.currentPrice, gameData.biddingMap);
                }
            }
        }
        RecoverPlayersCountDownTime(gameData);
    }

    /// <summary>
    /// Queues the hit-card turn, holds the sync hint for seven seconds, then releases the animation
    /// queue and hides the hint.
    /// </summary>
    public IEnumerator RecoverHitCardAction(int playerId)
    {
        Art_AnimManager.Instance.NextActionHitCard(playerId);
        yield return new WaitForSeconds(7f);
        Art_AnimManager.Instance.PlayAnimFinished();
        panelCalculateGoldHint.Dismiss();
    }

    /// <summary>
    /// 断线恢复-竞拍界面
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="currentAuctionWay"></param>
    /// <param name="timeLeft"></param>
    /// <param name="currentPrice"></param>
    /// <param name="biddingMap"></param>
    private void RecoverShowBidDialog(int playerId, int currentAuctionWay, int timeLeft, int currentPrice, Dictionary<string, int> biddingMap)
    {
        // Spectators never get a bid dialog back.
        int index = GetSelfIndexByPlayerId(NetManager.Instance().userData.userid);
        if (index <= -1)
        {
            return;
        }
        // 定价拍卖
        if (currentAuctionWay == (int)CommonConst.BidliandType.PRIVATE)
        {
            if (playerId == NetManager.Instance().userData.userid)
            {
                panelFixedBidDialog.Show(currentPrice);
            }
        }
        // 公开竞拍方式报价界面
        else if (currentAuctionWay == (int)CommonConst.BidliandType.PUBLIC && !players[index].isGiveUp)
        {
            // Public: the dialog returns if the local player is in the map and is not the top
            // bidder, or nobody has priced yet. Example: own bid 30 with current price 40 shows
            // it; own bid 30 with price 30 hides it.
            if (biddingMap.ContainsKey(NetManager.Instance().userData.userid.ToString()))
            {
                if (currentPrice == 0 || currentPrice > biddingMap[NetManager.Instance().userData.userid.ToString()])
                {
                    panelBidLandDialog.Show(currentAuctionWay, currentPrice);
                }
                else
                {
                    panelBidLandDialog.Dismiss();
                }
            }
        }
        // 暗标报价界面
        else if (currentAuctionWay == (int)CommonConst.BidliandType.BLIND && !players[index].isGiveUp)
        {
            // Blind: the dialog returns only while the local player has no positive bid recorded.
            if (biddingMap.ContainsKey(NetManager.Instance().userData.userid.ToString()) && biddingMap[NetManager.Instance().userData.userid.ToString()] <= 0)
            {
                panelBidLandDialog.Show(currentAuctionWay, 0);
            }
            else
            {
                panelBidLandDialog.Dismiss();
            }
        }
        else
        {
            // Other ways, or public and blind for a player who gave up: the dialog opens only on
            // the local player's turn, and a blind one is closed otherwise.
            if (playerId == NetManager.Instance().userData.userid)
            {
                panelBidLandDialog.Show(currentAuctionWay, currentPrice);
            }
            else if (currentAuctionWay == (int)CommonConst.BidliandType.BLIND)
            {
                panelBidLandDialog.Dismiss();
            }
        }
    }


    /// <summary>
    /// Restores timers from the snapshot. Nothing happens during a movie or once time has run out.
    /// Every biddingMap key must belong to a seated player, as its index is used unchecked.
    /// </summary>
    public void RecoverPlayersCountDownTime(GameRecoverData gameData)
    {
        if (panelPlayers == null || panelPlayers.Count <= 0)
        {
            return;
        }
        if (gameData.isMovie)
        {
            return;
        }
        if (gameData.timeLeft > 0)
        {
            switch (gameData.currentAuctionWay)
            {
                case (int)CommonConst.BidliandType.PUBLIC:
                    // Public: the player whose bid equals currentHighestPrice (set during the
                    // sync) has their timer stopped unless the bid is 0; other active bidders
                    // resume and given-up players stay stopped.
                    foreach (string key in gameData.biddingMap.Keys)
                    {
                        int index = GetSelfIndexByPlayerId(int.Parse(key));
                        if (!players[index].isGiveUp)
                        {
                            if (currentHighestPrice != gameData.biddingMap[key] || gameData.biddingMap[key] == 0)
                            {
                                RecoverStartCountDownTime(panelPlayers[index], gameData);
                            }
                            else
                            {
                                panelPlayers[index].StopCountDown();
                            }
                        }
                        else
                        {
                            panelPlayers[index].StopCountDown();
                        }
                    }
                    break;
                case (int)CommonConst.BidliandType.BLIND:
                    // Blind: every bidder's timer resumes, because all bid at once without seeing
                    // each other.
                    foreach (string key in gameData.biddingMap.Keys)
                    {
                        int index = GetSelfIndexByPlayerId(int.Parse(key));
                        RecoverStartCountDownTime(panelPlayers[index], gameData);
                    }
                    break;
                default:
                    // Turn-based ways: only the current player's timer resumes.
                    foreach (string key in gameData.biddingMap.Keys)
                    {
                        int index = GetSelfIndexByPlayerId(int.Parse(key));
                        if (gameData.currentPlayerId == int.Parse(key))
                        {
                            RecoverStartCountDownTime(panelPlayers[index], gameData);
                        }
                        else
                        {
                            panelPlayers[index].StopCountDown();
                        }
                    }
                    break;
            }
        }

    }

    /// <summary>
    /// For a seated local user in online or watch mode, offline players get ACTION_TIMEOUT_OFFLINE
    /// and others the snapshot's timeLeft. A watch-mode viewer with no seat always uses timeLeft,
    /// and replay and tutorial start no timer.
    /// </summary>
    public void RecoverStartCountDownTime(Art_PanelPlayerInfo panelPlayerInfo, GameRecoverData gameData)
    {
        if (GetSelfIndexByPlayerId(gameData.playerId) != -1)
        {
            if (IsRunMode(RunMode.Online, RunMode.Watch))
            {
                if (panelPlayerInfo.IsPlayerOffline())
                {
                    panelPlayerInfo.StartCountDown(ACTION_TIMEOUT_OFFLINE);
                }
                else
                {
                    panelPlayerInfo.StartCountDown(gameData.timeLeft);
                }
            }
        }
        else if (IsRunMode(RunMode.Watch))
        {
            panelPlayerInfo.StartCountDown(gameData.timeLeft);
        }
    }

    /// <summary>
    /// 开始游戏阶段性倒计时
    /// </summary>
    /// <param name="playerId"></param>
    private void StartCountDownTimeByPlayerId(int playerId)
    {
        // Stops every timer first so only the acting player's countdown runs. Ids with no seat
        // start none.
        StopAllCountDownTime();
        int index = GetSelfIndexByPlayerId(playerId);
        if (index > -1 && index < panelPlayers.Count)
        {
            panelPlayers[index].StartCountDown(GetCountDownTime(playerId));
        }
    }

    /// <summary>
    /// Each seat's timer length comes from GetCountDownTime for that seat's player.
    /// </summary>
    private void StartAllCountDownTime()
    {
        StopAllCountDownTime();
        if (players != null && players.Length > 0)
        {
            for (int i = 0; i < panelPlayers.Count; i++)
            {
                panelPlayers[i].StartCountDown(GetCountDownTime(players[i].playerId));
            }
        }
    }

    /// <summary>
    /// Starts the same countdown on every seat after stopping all; a time of zero or less leaves
    /// every timer stopped.
    /// </summary>
    private void RecoverStartAllCountDownTime(int time)
    {
        StopAllCountDownTime();
        if (players != null && players.Length > 0 && time > 0)
        {
            for (int i = 0; i < panelPlayers.Count; i++)
            {
                panelPlayers[i].StartCountDown(time);
            }
        }
    }

    private void StopAllCountDownTime()
    {
        if (panelPlayers != null && panelPlayers.Count > 0)
        {
            for (int i = 0; i < panelPlayers.Count; i++)
            {
                panelPlayers[i].StopCountDown();
            }
        }
    }

    /// <summary>
    /// 获取倒计时数值
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    private int GetCountDownTime(int playerId)
    {
        // The room's timeOut for online members, ACTION_TIMEOUT_OFFLINE for offline ones, and 0
        // for ids not in the room member list.
        int time = 0;
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (playerId == roomMemberData.userid)
            {
                if (roomMemberData.offLine)
                {
                    time = ACTION_TIMEOUT_OFFLINE;
                }
                else
                {
                    time = NetManager.Instance().userData.curRoomData.timeOut;
                }
                break;
            }
        }
        return time;
    }

    /// <summary>
    /// 显示玩家离线状态
    /// </summary>
    public void OnRecvFlushRoomPlayers()
    {
        //更新房间内玩家人
        foreach (RoomMemberData memberData in NetManager.Instance().userData.roomMemberDataList)
        {
            // Loops over the room members; the first member with no seat, such as a spectator,
            // ends the whole loop.
            int index = GetSelfIndexByPlayerId(memberData.userid);
            if (index < 0 || index >= panelPlayers.Count)
            {
                return;
            }
            if (panelPlayers == null || panelPlayers.Count <= 0)
            {
                return;
            }
            panelPlayers[index].UpdatePlayerOfflineStatus(memberData.offLine);
        }
    }
    #endregion

    #region 按钮点击回调

    /// <summary>
    /// 是否离开房间
    /// </summary>
    public void Btn_BackRoom()
    {
        // Only spectators may leave mid-game: they leave the room, load the Hall scene and go back
        // to portrait. Seated players get a message. Nothing happens before players exists.
        if (IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        if (players != null && players.Length > 0)
        {
            if (GetSelfIndexByPlayerId(NetManager.Instance().userData.userid) <= -1)
            {
                Art_AudioManager.Instance.StopAllSound();
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
                SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
            }
            else
            {
                CommonFunc.ShowMessage("您正在游戏中，不能提前退出！", 0f);
            }
        }
    }

    /// <summary>
    /// 发牌选中的两张地产竞拍
    /// </summary>
    public void Btn_HitCard()
    {
        // A pending union second card takes priority over a normal play and is sent on its own.
        if (IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        if (panelTable.GetUnionCardNo() > -1)
        {
            Send_UnionSelectedAuctionCard(panelTable.GetUnionCardNo());
            DismissButton();
            return;
        }
        int[] cardNos = panelTable.GetBidCardNos();
        // cardNos[0] of -1 or less means no card is selected.
        if (cardNos[0] <= -1)
        {
            CommonFunc.ShowMessage("请选择要拍卖的地产！", 0f);
            return;
        }
        Art_Card_Data one = Art_CardHelper.Instance().GetCardDataByID(cardNos[0]);
        if (panelLandProgress.artRankData.ContainsKey(one.type))
        {
            // Cards being played (one or two) plus that type's cards already on the progress bar.
            // Above MAX the play is refused. Below MAX a fixed-price auction opens the price
            // dialog first. Exactly MAX is sent straight away with no price dialog, as is any
            // non-fixed play.
            int num = (cardNos[1] == -1 ? 1 : 2) + panelLandProgress.artRankData[one.type].num;
            if (num > (int)CommonConst.CardNumType.MAX)
            {
                CommonFunc.ShowMessage("您最多打出一张这种类型卡牌！", 0f);
                return;
            }
            else if (num < (int)CommonConst.CardNumType.MAX && panelTable.isBidTypeFixed())
            {
                panelBidLandDialog.SetFixedPrice(cardNos);
            }
            else
            {
                Send_SelectedCardInfo(cardNos);
            }
        }
        else
        {
            if (panelTable.isBidTypeFixed())
            {
                panelBidLandDialog.SetFixedPrice(cardNos);
            }
            else
            {
                Send_SelectedCardInfo(cardNos);
            }
        }
        DismissButton();
    }

    // 跳过按钮点击事件
    public void Btn_SkipHitCard()
    {
        // Skipping the union second card sends -1 with the skip flag, clears the table's second
        // card and shows only the first card again.
        if (IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(-1, 0, true);
        panelTable.ClearCurSecondCardData();
        panelTable.ShowContentCards(new int[] { panelTable.GetCurCardData().ID });
    }

    /// <summary>
    /// 发送联合拍卖第二张地产数据
    /// </summary>
    /// <param name="unionCardNo"></param>
    private void Send_UnionSelectedAuctionCard(int unionCardNo)
    {
        // If the second card would bring its type to MAX or beyond, it is sent at once without a
        // fixed price; otherwise a fixed-price auction asks for the price first.
        if (unionCardNo > -1)
        {
            Art_Card_Data card = Art_CardHelper.Instance().GetCardDataByID(unionCardNo);
            if (panelLandProgress.artRankData.ContainsKey(card.type))
            {
                if (panelLandProgress.artRankData[card.type].num + 1 >= (int)CommonConst.CardNumType.MAX)
                {
                    NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(unionCardNo, 0, false);
                }
                else
                {
                    if (panelTable.isBidTypeFixed())
                    {
                        panelBidLandDialog.SetFixedPrice(new int[] { -1, unionCardNo});
                    }
                    else
                    {
                        NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(unionCardNo, 0, false);
                    }

                }
            }
            else
            {
                NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(unionCardNo, 0, false);
            }

        }
    }

    /// <summary>
    /// 发送拍卖行地产
    /// </summary>
    /// <param name="cardNos"></param>
    private void Send_SelectedCardInfo(int[] cardNos)
    {
        // Maps the two table slots to the send order. A single UNION card goes in the third
        // argument with -1 first, a single other card goes first with -1 third, and a pair sends
        // cardNos[1] first and cardNos[0] third.
        if (cardNos.Length != 2)
        {
            return;
        }
        if (cardNos[0] <= -1 && cardNos[1] <= -1)
        {
            return;
        }
        if (cardNos[1] <= -1)
        {
            if (Art_CardHelper.Instance().GetCardDataByID(cardNos[0]).bidType == (int)CommonConst.BidliandType.UNION)
            {
                NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(-1, 0, cardNos[0]);
            }
            else
            {
                NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(cardNos[0], 0, -1);
            }
        }
        else
        {
            NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(cardNos[1], 0, cardNos[0]);
        }
    }

    /// <summary>
    /// 收到礼物消息,播放接收礼物动画
    /// </summary>
    /// <param name="receiveGiftData"></param>
    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // The gift target must be seated. A sender with no seat, such as a spectator, is drawn
        // from watchPosition.
        if (receiveGiftData == null || GetSelfIndexByPlayerId(receiveGiftData.targetuserid) == -1)
        {
            return;
        }
        Transform startSeatTr = null;
        if (GetSelfIndexByPlayerId(receiveGiftData.userid) == -1)
        {
            startSeatTr = watchPosition;
        }
        else
        {
            startSeatTr = panelPlayers[GetSelfIndexByPlayerId(receiveGiftData.userid)].imageAvatar.transform;
        }
        Transform endSeatTr = panelPlayers[GetSelfIndexByPlayerId(receiveGiftData.targetuserid)].imageAvatar.transform;

        if(startSeatTr != null&& endSeatTr != null){
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(startSeatTr.position, endSeatTr.position, receiveGiftData.giftid);
        }
    }

    /// <summary>
    /// 发送礼物消息,播放发送礼物动画
    /// </summary>
    /// <param name="receiveGiftData"></param>
    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null || GetSelfIndexByPlayerId(receiveGiftData.targetuserid) == -1)
        {
            return;
        }

        // The send animation runs on the gift dialog found by scene path; if the dialog or its
        // component is absent, nothing plays.
        GameObject giftDlgObject = GameObject.Find("Canvas/ImageGift");
        if (giftDlgObject != null)
        {
            GiftDlg giftDlg = giftDlgObject.GetComponent<GiftDlg>();
            if (giftDlg != null)
            {
                giftDlg.StartArtSendGiftAnim(panelPlayers[GetSelfIndexByPlayerId(receiveGiftData.targetuserid)].imageAvatar.transform, receiveGiftData.giftid);
            }

        }
    }

    #endregion

    #region 高亮发牌者和拍卖人

    /// <summary>
    /// 重置所有拍卖人的状态
    /// </summary>
    public void ResetAuctorsFlag()
    {
        // currentAuctors[0] holds the master id and [1] the assist id, with -1 meaning none; every
        // panel's auctor flag is hidden.
        currentAuctors[0] = -1;
        currentAuctors[1] = -1;
        if (panelPlayers != null)
        {
            foreach (var one in panelPlayers)
            {
                one.DismissFlagAuctor();
            }
        }
    }

    /// <summary>
    /// 更新当前拍卖人
    /// </summary>
    /// <param name="playerID"></param>
    public void UpdateAuctorFlag_Master(int playerID)
    {
        // The id is stored even when the player has no seat, so a later union completion can use
        // it as the assist. Flag style 1 marks the master.
        currentAuctors[0] = playerID;
        if (GetSelfIndexByPlayerId(playerID) > -1)
        {
            panelPlayers[GetSelfIndexByPlayerId(playerID)].ShowFlagAuctor(1);
        }
    }

    /// <summary>
    /// 更新跟拍者
    /// </summary>
    /// <param name="playerID"></param>
    public void UpdateAuctorFlag_Assist(int playerID)
    {
        // Flag style 2 marks the assist, also called the follower.
        currentAuctors[1] = playerID;
        if (GetSelfIndexByPlayerId(playerID) > -1)
        {
            panelPlayers[GetSelfIndexByPlayerId(playerID)].ShowFlagAuctor(2);
        }
    }

    /// <summary>
    /// Zeroes the shared highest price so the next auction's first bid counts as highest.
    /// </summary>
    private void ResetHighestPrice()
    {
        currentHighestPrice = 0;
    }

    private int GetHighestPricePlayerIDByBidingMap(Dictionary<string, int> bidingMap)
    {
        // status holds the leading player id, and 0 means none found yet. A strictly higher price
        // replaces the leader, so on a tie the first entry in enumeration order stays. Example:
        // {"11":20,"12":35,"13":35} gives 12 if enumerated in that order. Returns 0 when no key is
        // seated.
        int status = 0;
        int price = -1;
        foreach (var key in bidingMap.Keys)
        {
            int index = GetSelfIndexByPlayerId(int.Parse(key));
            if (index >= 0 && index < players.Length)
            {
                if (status == 0 || bidingMap[key] > price)
                {
                    status = int.Parse(key);
                    price = bidingMap[key];
                }
            }
        }
        return status;
    }

    /// <summary>
    /// 遍历高价玩家，更新界面显示报价状态
    /// </summary>
    /// <param name="buyerPlayerID"></param>
    /// <param name="bidingMap"></param>
    private void ShowPanelBidPricesByBidingMap(int buyerPlayerID, Dictionary<string, int> bidingMap)
    {
        // Shows each seated bidder's price and highlights the buyer, or the top bidder when -1 is
        // passed. currentHighestPrice takes the highlighted bid.
        int buyerId = buyerPlayerID;
        if (buyerId == -1)
        {
            buyerId = GetHighestPricePlayerIDByBidingMap(bidingMap);
        }

        foreach (var key in bidingMap.Keys)
        {
            int index = GetSelfIndexByPlayerId(int.Parse(key));
            if (index >= 0 && index < players.Length)
            {
                if (int.Parse(key) == buyerId)
                {
                    panelPlayers[index].ShowBidPrice(bidingMap[key], true);
                    currentHighestPrice = bidingMap[key];
                }
                else
                {
                    panelPlayers[index].ShowBidPrice(bidingMap[key], false);
                }
            }
        }
    }

    /// <summary>
    /// Shows a fixed price on the seat of the given player; ids with no seat are ignored.
    /// </summary>
    private void ShowPanelFixedPrice(int playerID, int price)
    {
        int index = GetSelfIndexByPlayerId(playerID);
        if (index >= 0 && index < panelPlayers.Count)
        {
            panelPlayers[index].ShowFixedPrice(price);
        }
    }

    /// <summary>
    /// Clears every panel's highlight, then highlights this bid only if it strictly beats
    /// currentHighestPrice, which it then becomes.
    /// </summary>
    private void ShowPanelBidPrice(Art_PanelPlayerInfo panelPlayer, int price)
    {
        foreach(Art_PanelPlayerInfo one in panelPlayers)
        {
            one.UpdateBidPriceColor(false, false);
        }

        if (price > currentHighestPrice)
        {
            currentHighestPrice = price;
            panelPlayer.ShowBidPrice(price, true);
        }
        else
        {
            panelPlayer.ShowBidPrice(price, false);

        }

    }

    #endregion

    #region 外部获取UI属性函数

    /// <summary>
    /// 获取手牌容器对象
    /// </summary>
    /// <returns></returns>
    public Art_SlideView GetSlideView()
    {
        // Returns the serialized hand-card container.
        return slideView;
    }

    /// <summary>
    /// 获取桌面状态界面对象
    /// </summary>
    /// <returns></returns>
    public Art_PanelTable GetPanelTable()
    {
        return panelTable;
    }

    /// <summary>
    /// 点击聊天界面按钮
    /// </summary>
    public void OnClick_Chat()
    {
        CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
    }

    #endregion

    #region 是否为指定类型游戏运行模式

    /// <summary>
    /// 游戏运行模式是否为指定类型其中之一
    /// </summary>
    /// <param name="modes"></param>
    /// <returns></returns>
    public bool IsRunMode(params RunMode[] modes)
    {
        // True if the static runMode equals any of the given modes; with no arguments it returns
        // false.
        foreach (RunMode mode in modes)
        {
            if (runMode == mode)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 设置游戏运行模式
    /// </summary>
    /// <param name="mode"></param>
    public static void SetRunMode(RunMode mode)
    {
        // Static, so it must be set before the scene's Awake runs, since Awake reads runMode to
        // decide whether to hide the guide.
        runMode = mode;
    }

    #endregion

    /// <summary>
    /// 是否播放买卡成功或者失败表情
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="auctionPlayerId"></param>
    /// <param name="unionPlayerId"></param>
    /// <returns></returns>
    private Art_EmojiType GetEmojiType(int playerId,int auctionPlayerId,int unionPlayerId)
    {
        // Picks the result emoji from the local user's role: the winner gets BUY_SUCCESS, a seller
        // (auction or union player) gets SELL_SUCCESS, and anyone else gets BUY_FAIL.
        Art_EmojiType type = Art_EmojiType.BUY_FAIL;
        int userId = NetManager.Instance().userData.userid;
        if (userId == playerId)
        {
            type = Art_EmojiType.BUY_SUCCESS;
        }
        else if (userId == auctionPlayerId || userId == unionPlayerId)
        {
            type = Art_EmojiType.SELL_SUCCESS;
        }
        else
        {
            type = Art_EmojiType.BUY_FAIL;
        }
        return type;
    }
}
