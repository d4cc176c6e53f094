/*
 * Runs a whole game on the device and keeps its own copy of the table. InitPlayers and
 * InitGameData build the players and the shuffled decks. StartGame sends those decks, deals the
 * face-up rows and the ball display, then schedules the start cards and the first turn. Each move
 * comes through ReceivePlayerActionMessage and is checked by CanAct. ApplyAction changes the table
 * through UseAction, Boom and TakeCard, and ApplyAndGoOn then either ends the turn with EndTurn or
 * schedules AutoAction for a computer seat or a timed-out player. TurnDone and UseAction are
 * public statics, so the table can count actions with the same rules.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The game master for a game on the device: it deals, gives the turns, keeps the table as the
/// clients draw it (decks with the top card last, the face-up rows by slot, the box and the ball
/// display), applies every move with the same rules the table uses and plays the computer seats.
/// Messages: 1 game data, 2 the start cards (card i to seat i), 3 the turn (seat), 4 a player's
/// move (Gizmos_PlayerActionBean), 100 the recover data, 125 the result.
/// </summary>
public class Gizmos_Master : AlvaraBaseMaster
{
    /// <summary>
    /// Indexed by seat: nowSeat, playerSeat and the start-card loop all use a seat number as the
    /// list index.
    /// </summary>
    public List<Gizmos_PlayerBean> playerBeans;
    /// <summary>
    /// Draw piles, with the top card as the last element: Refill and GetCard read from the end, and
    /// PutBack moves cards to index 0, the bottom.
    /// </summary>
    public List<Gizmos_CardBean> cards1, cards2, cards3;
    /// <summary>
    /// Face-up rows with fixed slots: 4, 3 and 2. A slot holds null when it is taken and its deck
    /// is empty.
    /// </summary>
    public List<Gizmos_CardBean> cards1_show, cards2_show, cards3_show;
    /// <summary>
    /// Colours 1 to 4. Draws take the last element, and balls that are paid or handed back go in at
    /// index 0, so they come out last.
    /// </summary>
    public List<int> boxBalls = new List<int>();
    public List<int> showBalls = new List<int>();
    /// <summary>
    /// 0 when no search is open, otherwise the deck code (5, 6 or 7) being searched. TakeCard and
    /// PutBack set it back to 0.
    /// </summary>
    public int nowSearchCardFrom;
    /// <summary>
    /// Set by PlayerTurn and cleared by UseAction on the turn's first main action, which cancels
    /// the other grants.
    /// </summary>
    public bool isFirstAct;
    /// <summary>
    /// Once EndTurn sets this, it stays set for the rest of the game, so every later seat plays its
    /// last turn.
    /// </summary>
    private bool lastRound;
    private List<Gizmos_CardBean> startCards;
    /// <summary>
    /// Set by ApplyAction for the move just applied. ApplyAndGoOn uses it to wait until the table
    /// has shown the move.
    /// </summary>
    private float actionDelay;
    private readonly Random random = new Random();

    public override void InitPlayers(List<AlvaraBasePlayerBean> players)
    {
        playerBeans = new List<Gizmos_PlayerBean>();
        foreach (var item in players)
        {
            var playerBean = new Gizmos_PlayerBean();
            playerBean.RefreshBaseInfo(item);
            playerBeans.Add(playerBean);
        }
    }

    public override void InitGameData()
    {
        Gizmos_Datas datas = new Gizmos_Datas();
        // Shuffle returns new lists, so the Gizmos_Datas lists stay in their listed order.
        cards1 = Shuffle(datas.cards1);
        cards2 = Shuffle(datas.cards2);
        cards3 = Shuffle(datas.cards3);
        cards1_show = new List<Gizmos_CardBean> { null, null, null, null };
        cards2_show = new List<Gizmos_CardBean> { null, null, null };
        cards3_show = new List<Gizmos_CardBean> { null, null };
        // 13 balls of each colour.
        boxBalls = new List<int>();
        for (int color = 1; color <= 4; color++)
            for (int i = 0; i < 13; i++)
                boxBalls.Add(color);
        // 4 colours of 13 balls each gives 52 balls before the deal.
        boxBalls = Shuffle(boxBalls);
        showBalls = new List<int>();
        // Start cards are not shuffled: seat i gets listed card i. With more seats than start
        // cards, only the first cardsStart.Count seats get one.
        startCards = datas.cardsStart.GetRange(0, Math.Min(playerNum, datas.cardsStart.Count));
    }

    public override void StartGame()
    {
        // The decks and the box are sent before anything is dealt, as copies, so clients receive
        // them in the order the deal will draw from.
        SendMessage(MsgType.GameStart, JsonMapper.ToJson(new Gizmos_GameDataBean
        {
            cards1 = new List<Gizmos_CardBean>(cards1),
            cards2 = new List<Gizmos_CardBean>(cards2),
            cards3 = new List<Gizmos_CardBean>(cards3),
            boxBalls = new List<int>(boxBalls)
        }));
        // As the table deals: row i gets 5 - i cards from its deck's top, six balls from the box.
        for (int row = 1; row < 4; row++)
            for (int j = 0; j < 5 - row; j++)
                Refill(row, j);
        for (int i = 0; i < 6; i++)
            TakeBoxBall();
        // The start cards are built 3 s after the start, and the first turn begins at 6 s. The
        // delays are counted from now, not chained.
        Delay(3f, () =>
        {
            for (int i = 0; i < startCards.Count; i++)
                playerBeans[i].BuildACard(startCards[i]);
            SendMessage(MsgType.AddWantedCards, JsonMapper.ToJson(startCards));
        });
        Delay(6f, () =>
        {
            nowSeat = startSeat;
            PlayerTurn();
        });
    }

    public override void RefreshPlayers(List<AlvaraBasePlayerBean> players)
    {
        for (int i = 0; i < players.Count; i++)
            playerBeans[i].RefreshBaseInfo(players[i]);
    }

    public override string GetMasterName()
    {
        return "gizmosmaster";
    }

    public override List<AlvaraJaveOrderPlayerBean> GetPlayersCompareData()
    {
        List<AlvaraJaveOrderPlayerBean> list = new List<AlvaraJaveOrderPlayerBean>();
        foreach (var item in playerBeans)
            list.Add(new AlvaraJaveOrderPlayerBean { playerId = item.playerId, score = item.AllScore, score1 = item.CardNum, score2 = item.BallNum });
        return list;
    }

    public override List<AlvaraBasePlayerBean> GetPlayersInfo()
    {
        var list = new List<AlvaraBasePlayerBean>();
        foreach (var item in playerBeans)
            list.Add(new AlvaraBasePlayerBean { playerId = item.playerId, isrobot = item.isrobot, offLine = item.offLine });
        return list;
    }

    public override void ReceiveRequestRecoverMessage(int playerId)
    {
        Gizmos_PlayerBean now = playerBeans[nowSeat];
        // The live lists go straight into the bean and are serialised at this point.
        // isNeedPullBall is derived from the current seat's ball count against its limit.
        SendMessage(JsonMapper.ToJson(new AlvaraBaseMessageBean
        {
            fromserver = true,
            code = 100,
            body = JsonMapper.ToJson(new Gizmos_RecoverDataBean
            {
                playerId = playerId,
                leftTime = leftTime,
                currentSeatNum = nowSeat,
                currentActionState = playerActionState,
                startSeat = startSeat,
                cards1 = cards1,
                cards2 = cards2,
                cards3 = cards3,
                cards1_show = cards1_show,
                cards2_show = cards2_show,
                cards3_show = cards3_show,
                boxBalls = boxBalls,
                showBalls = showBalls,
                playersData = playerBeans,
                nowSearchCardFrom = nowSearchCardFrom,
                isNeedPullBall = now.BallNum > now.ballMaxNum,
                isFirstAct = isFirstAct
            })
        }));
    }

    /// <summary>
    /// Ranked by total score, then cards, then balls. Online the server's rank (sortnum) and
    /// rewards are used.
    /// </summary>
    public override string GetGameOverBodyJsonString(List<AlvaraJavaGameOverPlayerBean> playerAddsBean, AlvaraBaseGameOverBean gameOverBean)
    {
        var players = new List<Gizmos_PlayerBean>(playerBeans);
        // Online, when the server sent rank data, the rank comes from sortnum, and players missing
        // from that data keep their current sortnum.
        if (mode == Mode_Online && playerAddsBean != null)
        {
            foreach (var playerBean in players)
            {
                var bean = playerAddsBean.Find(b => b.userid == playerBean.playerId);
                if (bean != null)
                {
                    playerBean.sortnum = bean.sortnum;
                    playerBean.SetAddInfo(bean);
                }
            }
            players.Sort((a, b) => a.sortnum.CompareTo(b.sortnum));
        }
        else
        {
            // Sorted by descending total score, then card count, then ball count. Example: scores
            // 10 and 10, cards 5 and 4, so the 5-card player ranks first. Ranks 1 to n follow the
            // sorted order, so equal players still get different ranks.
            players.Sort((a, b) => a.AllScore != b.AllScore ? b.AllScore.CompareTo(a.AllScore) : a.CardNum != b.CardNum ? b.CardNum.CompareTo(a.CardNum) : b.BallNum.CompareTo(a.BallNum));
            for (int i = 0; i < players.Count; i++)
                players[i].sortnum = i + 1;
        }
        return JsonMapper.ToJson(new Gizmos_GameOverBean { useTime = gameOverBean.useTime, useStep = gameOverBean.useStep, players = players });
    }

    /// <summary>
    /// Clears the current seat's cards and action counts and marks no search open. No deck cards
    /// are moved.
    /// </summary>
    public override void ResetNowPlayerAction()
    {
        var player = playerBeans[nowSeat];
        player.ResetCards();
        player.ResetActionNum();
        nowSearchCardFrom = 0;
    }

    #region 回合

    /// <summary>
    /// A turn grants one build, one ball and one search, and one order when the player may order
    /// and has room (the table grants the same on message 3).
    /// </summary>
    private void PlayerTurn()
    {
        var player = playerBeans[nowSeat];
        player.ResetCards();
        player.ResetActionNum();
        player.enableBuildCardNum = 1;
        // An order is granted only when ordering is allowed and the wanted list is below
        // orderMaxNum. A search is granted only when searching is allowed.
        if (!player.forbidOrder && player.wantCards.Count < player.orderMaxNum)
            player.enableOrderNum = 1;
        player.enableChooseBallNum = 1;
        if (!player.forbidSearch)
            player.enableSearchNum = 1;
        // A new turn, so the next main action will be the first one. Any search marker left open
        // is cleared.
        isFirstAct = true;
        nowSearchCardFrom = 0;
        SendMessage(MsgType.GameTurn, nowSeat.ToString());
        TurnNowPlayer(player);
    }

    /// <summary>
    /// After the 4th level-3 card or the 16th card of a player the round is played to its end
    /// (up to the seat before the first one), then the game is over.
    /// </summary>
    private void EndTurn(float delay)
    {
        var player = playerBeans[nowSeat];
        StopTimer();
        playerActionState = PlayerActionState_Wait;
        // level3CardsNum > 3 means a 4th level-3 card, and CardNum > 15 means a 16th card.
        if (player.level3CardsNum > 3 || player.CardNum > 15)
            lastRound = true;
        if (lastRound)
            player.hasFinishLastTurn = true;
        // Computed before ToNextSeat, while nowSeat is still the seat that just finished. Example:
        // startSeat 2 with 4 players gives (2 + 3) % 4 = 1, so seat 1 closes the round.
        bool roundEnd = nowSeat == (startSeat + playerNum - 1) % playerNum;
        ToNextSeat();
        if (lastRound && roundEnd)
        {
            isGameOver = true;
            gameOverSeat = nowSeat;
            // The result waits one second longer than the move takes to show. Online, it goes
            // through the server; otherwise it is sent locally.
            Delay(delay + 1f, () =>
            {
                if (mode == Mode_Online)
                    SendGameOverMsgToServer();
                else
                    SendGameOverMsg(null);
            });
        }
        else
        {
            Delay(delay, PlayerTurn);
        }
    }

    /// <summary>Done: no draw owed, within the ball limit and no action left.</summary>
    public static bool TurnDone(Gizmos_PlayerBean p)
    {
        // Open searches are not counted here. Callers also check nowSearchCardFrom == 0 before
        // they end a turn.
        return p.randomBallNum <= 0 && p.BallNum <= p.ballMaxNum && p.enableChooseBallNum <= 0 && p.enableBuildCardNum <= 0
            && p.enableOrderNum <= 0 && p.enableSearchNum <= 0 && p.enableFreeBuildCard1Num <= 0;
    }

    /// <summary>
    /// One use of an action (1 ball, 2 build, 3 order, 5 search, 6 order from the search, 7 build
    /// from the search, 8 close the search). The turn's first main action (1, 2, 3 or 5) is its
    /// only one: the other grants lapse, later ones come from triggers. A build spends a free
    /// level-1 build if it has one, else the build, and the discounts that lowered its price.
    /// </summary>
    public static void UseAction(Gizmos_PlayerBean p, int kind, Gizmos_CardBean card, ref bool isFirstAct)
    {
        // On the first main action, every other grant drops to 0. Example: taking a ball first
        // zeroes build, order and search, then the take counter drops to 0, so the turn is done
        // unless a trigger grants more.
        if (isFirstAct && (kind == 1 || kind == 2 || kind == 3 || kind == 5))
        {
            isFirstAct = false;
            if (kind != 1) p.enableChooseBallNum = 0;
            if (kind != 2) p.enableBuildCardNum = 0;
            if (kind != 3) p.enableOrderNum = 0;
            if (kind != 5) p.enableSearchNum = 0;
        }
        switch (kind)
        {
            case 1: p.enableChooseBallNum--; break;
            case 3: p.enableOrderNum--; break;
            case 5: p.enableSearchNum--; break;
            case 2:
            case 7:
                // A build without a card spends nothing. Kinds 6 and 8 fall through the switch and
                // change no counter here.
                if (card == null)
                    break;
                // A free level-1 build uses neither the build grant nor any discount.
                if (card.level == 1 && p.enableFreeBuildCard1Num > 0)
                {
                    p.enableFreeBuildCard1Num--;
                    break;
                }
                // A build from the search (kind 7) leaves the build counter alone, so it costs
                // only what the search cost.
                if (kind == 2)
                    p.enableBuildCardNum--;
                // Discounts are applied in order: search, then wanted card, then level 2. Each
                // takes at most what is still owed. Example: payNum 3, kind 7 with 1 search
                // discount leaves 2. If the card is wanted and 2 order discounts remain, they take
                // 2, leaving 0. A level-2 discount then uses nothing.
                int need = card.payNum;
                if (kind == 7)
                    need -= Spend(ref p.enableBuildSearchCardMinus1BallNum, need);
                // This relies on the card still being in wantCards. ApplyAction calls UseAction
                // before TakeCard removes it.
                if (p.wantCards.Contains(card))
                    need -= Spend(ref p.enableBuildOrderCardMinus1BallNum, need);
                if (card.level == 2)
                    Spend(ref p.enableBuildCard2Minus1BallNum, need);
                break;
        }
        // The clamp keeps the counters at or above 0 after a decrement or after the first-action
        // zeroing.
        p.enableChooseBallNum = Math.Max(0, p.enableChooseBallNum);
        p.enableBuildCardNum = Math.Max(0, p.enableBuildCardNum);
        p.enableOrderNum = Math.Max(0, p.enableOrderNum);
        p.enableSearchNum = Math.Max(0, p.enableSearchNum);
    }

    private static int Spend(ref int discount, int need)
    {
        // Uses min(discount, need) and never less than 0. Example: discount 2, need 1 uses 1 and
        // leaves 1 discount. A negative discount or need uses 0.
        int used = Math.Max(0, Math.Min(discount, need));
        discount -= used;
        return used;
    }

    /// <summary>
    /// The effect of one unused trigger card, as the table's PlayerBoomACard: order cards when a
    /// card is ordered, take-cards on a ball of their colours, build cards on a built card of
    /// their colour (full colour matches all). Returns whether it fired (then it is used).
    /// </summary>
    public static bool Boom(Gizmos_PlayerBean p, Gizmos_CardBean c, int ball, bool isOrdered, Gizmos_CardBean built)
    {
        // Each card gives at most one effect. In every else-if chain, the first condition that
        // matches wins, and a card that matches nothing stays unused.
        bool fired = true;
        switch (c.type)
        {
            case 3:
                var o = c.orderCardSkillBean;
                // Order cards (type 3) fire regardless of the ball or the built card.
                if (o.choose1Ball) p.enableChooseBallNum++;
                else if (o.random1Ball) p.randomBallNum++;
                else if (o.random3Ball) p.randomBallNum += 3;
                else if (o.add1Score) p.scoreCardsNum++;
                else fired = false;
                break;
            case 4:
                // Take-cards (type 4) fire when the taken ball's colour is in their list. Build
                // triggers pass ball 0.
                if (c.chooseBallSkillToRandomColors.Contains(ball)) p.randomBallNum++;
                else fired = false;
                break;
            case 5:
                var b = c.buildCardSkillBean;
                // Build cards (type 5) read the colour of the built card. The caller has to pass
                // it for this type, or built.color fails.
                int col = built.color;
                // A colour flag matches when the built card has that colour or colour 5. Example:
                // blueChooseBall matches col 2 or 5.
                Func<bool, bool, bool, bool, bool> m = (k, u, y, r) => (k && (col == 1 || col == 5)) || (u && (col == 2 || col == 5)) || (y && (col == 3 || col == 5)) || (r && (col == 4 || col == 5));
                if (m(b.blackChooseBall, b.blueChooseBall, b.yellowChooseBall, b.redChooseBall)) p.enableChooseBallNum++;
                else if (m(b.blackAdd1Score, b.blueAdd1Score, b.yellowAdd1Score, b.redAdd1Score)) p.scoreCardsNum++;
                else if (m(b.blackAdd2Score, b.blueAdd2Score, b.yellowAdd2Score, b.redAdd2Score)) p.scoreCardsNum += 2;
                else if (p.wantCards.Count < p.orderMaxNum && !p.forbidOrder && m(b.blackAppendOrder, b.blueAppendOrder, b.yellowAppendOrder, b.redAppendOrder)) p.enableOrderNum++;
                else if (!p.forbidSearch && m(b.blackAppendSearch, b.blueAppendSearch, b.yellowAppendSearch, b.redAppendSearch)) p.enableSearchNum++;
                else if (m(b.blackAppendFreeBuyBuildLevel1Card, b.blueAppendFreeBuyBuildLevel1Card, b.yellowAppendFreeBuyBuildLevel1Card, b.redAppendFreeBuyBuildLevel1Card)) p.enableFreeBuildCard1Num++;
                else if (b.buildOrderCardChoose2Ball && isOrdered) p.enableChooseBallNum += 2;
                else if (b.buildOrderCardAdd2Score && isOrdered) p.scoreCardsNum += 2;
                else if (b.buildCard2Choose2Ball && built.level == 2) p.enableChooseBallNum += 2;
                else fired = false;
                break;
            default:
                fired = false;
                break;
        }
        if (fired)
            c.hasUse = true;
        return fired;
    }

    #endregion

    #region 玩家行动

    public override void ReceivePlayerActionMessage(string jsonString)
    {
        var actionBean = JsonMapper.ToObject<Gizmos_PlayerActionBean>(jsonString);
        // Moves are rejected when the game is over, when the seat is not the current one, or when
        // CanAct fails. ActionError goes to the sender.
        if (isGameOver || actionBean.playerSeat != nowSeat || !CanAct(actionBean))
        {
            ActionError(actionBean.playerId);
            return;
        }
        // Online, the raw move is passed on to the clients before the master's own table changes.
        if (mode == Mode_Online)
            SendMessage(MsgType.GamePlayerAction, jsonString);
        ApplyAndGoOn(actionBean);
    }

    /// <summary>
    /// The checks the table makes before it offers a move.
    /// </summary>
    private bool CanAct(Gizmos_PlayerActionBean a)
    {
        var p = playerBeans[a.playerSeat];
        switch (a.actionType)
        {
            case 1:
                return p.enableChooseBallNum > 0 && a.chooseBallIndex >= 0 && a.chooseBallIndex < showBalls.Count;
            case 2:
                {
                    var card = GetCard(p, a.cardFrom, a.cardIndex);
                    // A build needs the card to exist and the paid balls to be held. A build from
                    // the search needs that deck to be the one open, and then no build grant is
                    // needed.
                    if (card == null || a.payBalls == null || !Holds(p, a.payBalls.payBalls))
                        return false;
                    if (a.cardFrom > 4)
                        return a.cardFrom == nowSearchCardFrom;
                    return p.enableBuildCardNum > 0 || (card.level == 1 && p.enableFreeBuildCard1Num > 0);
                }
            case 3:
                // Wanted cards (cardFrom 4) cannot be ordered again. An order from the search
                // needs the open deck, and any other order needs an order grant.
                if (GetCard(p, a.cardFrom, a.cardIndex) == null || a.cardFrom == 4 || p.forbidOrder || p.wantCards.Count >= p.orderMaxNum)
                    return false;
                return a.cardFrom > 4 ? a.cardFrom == nowSearchCardFrom : p.enableOrderNum > 0;
            case 4:
                return p.randomBallNum > 0 && a.randomBallIndex >= 0 && a.randomBallIndex < boxBalls.Count;
            case 5:
                // Only one search can be open at a time, and only on decks 5 to 7.
                return p.enableSearchNum > 0 && nowSearchCardFrom == 0 && a.cardFrom >= 5 && a.cardFrom <= 7;
            case 6:
                return a.pullBalls != null && Holds(p, a.pullBalls);
            case 7:
            case 8:
                // Ending the turn (7) and closing the search (8) always pass.
                return true;
        }
        return false;
    }

    private static bool Holds(Gizmos_PlayerBean p, List<int> balls)
    {
        // A missing list counts as held, so a build with no paid balls passes.
        if (balls == null)
            return true;
        // Slot 0 stays unused, so a colour indexes its own count. Example: [3, 3] needs yellow of
        // at least 2. Any value outside 1 to 4 fails.
        int[] n = new int[5];
        foreach (int b in balls)
        {
            if (b < 1 || b > 4)
                return false;
            n[b]++;
        }
        return n[1] <= p.black && n[2] <= p.blue && n[3] <= p.yellow && n[4] <= p.red;
    }

    private void ApplyAndGoOn(Gizmos_PlayerActionBean a)
    {
        // Ending the turn skips ApplyAction and its delay. It uses a fixed 1.5 s instead.
        if (a.actionType == 7)
        {
            EndTurn(1.5f);
            return;
        }
        ApplyAction(a);
        var p = playerBeans[nowSeat];
        // When the box is empty, owed random balls are dropped, so they cannot keep the turn open.
        if (p.randomBallNum > 0 && boxBalls.Count == 0)
            p.randomBallNum = 0;
        // With an open search the turn goes on even at zero counters, so the seat must build,
        // order or close. Otherwise a computer seat or a timed-out player gets its next move after
        // the delay.
        if (nowSearchCardFrom == 0 && TurnDone(p))
            EndTurn(actionDelay + 1f);
        else if (nowIsRobot || playerActionState == PlayerActionState_TimeOut)
            Delay(actionDelay + 0.5f, AutoAction);
    }

    /// <summary>
    /// A move on the master's table, in the order the table shows it; actionDelay is about how
    /// long the table takes to show it.
    /// </summary>
    private void ApplyAction(Gizmos_PlayerActionBean a)
    {
        var p = playerBeans[a.playerSeat];
        int fired = 0;
        switch (a.actionType)
        {
            case 1:
                {
                    // The grants are counted before the ball moves. A replacement comes from the
                    // box only while it has balls, and it goes on the end of the display.
                    UseAction(p, 1, null, ref isFirstAct);
                    int ball = showBalls[a.chooseBallIndex];
                    showBalls.RemoveAt(a.chooseBallIndex);
                    p.AddBall(ball);
                    if (boxBalls.Count > 0)
                        TakeBoxBall();
                    foreach (var c in p.chooseCards)
                        if (!c.hasUse && Boom(p, c, ball, false, null)) fired++;
                    actionDelay = 1.5f;
                }
                break;
            case 2:
                {
                    // The card is read before TakeCard refills or removes its slot. UseAction then
                    // runs while a wanted card is still in wantCards.
                    var card = GetCard(p, a.cardFrom, a.cardIndex);
                    UseAction(p, a.cardFrom > 4 ? 7 : 2, card, ref isFirstAct);
                    var pay = a.payBalls;
                    foreach (var use in pay.useCardActions ?? new List<Gizmos_PayBallCardActionBean>())
                        if (use.cardIndex >= 0 && use.cardIndex < p.exchangeCards.Count) p.exchangeCards[use.cardIndex].hasUse = true;
                    foreach (int b in pay.payBalls ?? new List<int>())
                    {
                        p.MinusBall(b);
                        // Paid balls go under the box, to be drawn last.
                        boxBalls.Insert(0, b);
                    }
                    TakeCard(p, a.cardFrom, a.cardIndex);
                    p.BuildACard(card);
                    // Every built card except the new one may fire once, in build order, over a
                    // copy of the list.
                    foreach (var c in new List<Gizmos_CardBean>(p.buildCards))
                        if (c != card && !c.hasUse && Boom(p, c, 0, a.cardFrom == 4, card)) fired++;
                    // 2.5 s plus 0.1 s for each paid ball. Example: 3 balls give 2.8 s, before
                    // trigger time is added.
                    actionDelay = 2.5f + 0.1f * (pay.payBalls == null ? 0 : pay.payBalls.Count);
                }
                break;
            case 3:
                {
                    UseAction(p, a.cardFrom > 4 ? 6 : 3, null, ref isFirstAct);
                    p.wantCards.Add(TakeCard(p, a.cardFrom, a.cardIndex));
                    foreach (var c in p.orderCards)
                        if (!c.hasUse && Boom(p, c, 0, false, null)) fired++;
                    actionDelay = 2f;
                }
                break;
            case 4:
                {
                    // randomBallIndex is a position anywhere in the box, chosen by the mover. It
                    // is not the top ball.
                    int ball = boxBalls[a.randomBallIndex];
                    boxBalls.RemoveAt(a.randomBallIndex);
                    p.AddBall(ball);
                    p.randomBallNum--;
                    actionDelay = 0.8f;
                }
                break;
            case 5:
                UseAction(p, 5, null, ref isFirstAct);
                nowSearchCardFrom = a.cardFrom;
                actionDelay = 1f;
                break;
            case 6:
                // Handed-back balls go under the box like paid ones.
                foreach (int b in a.pullBalls)
                {
                    p.MinusBall(b);
                    boxBalls.Insert(0, b);
                }
                actionDelay = 1f;
                break;
            case 8:
                PutBack(p, true);
                actionDelay = 0.5f;
                break;
        }
        // Each trigger that fired adds 0.9 s. Example: a ball with two fired take-cards gives 1.5
        // + 1.8 = 3.3 s.
        actionDelay += 0.9f * fired;
    }

    #endregion

    #region 桌面

    private List<Gizmos_CardBean> Deck(int cardFrom)
    {
        // Codes 5, 6 and 7 are the level 1 to 3 decks. Any other code gives null.
        return cardFrom == 5 ? cards1 : cardFrom == 6 ? cards2 : cardFrom == 7 ? cards3 : null;
    }

    private List<Gizmos_CardBean> Row(int cardFrom)
    {
        // Codes 1, 2 and 3 are the face-up rows. Code 4 (wanted) and the deck codes give null.
        return cardFrom == 1 ? cards1_show : cardFrom == 2 ? cards2_show : cardFrom == 3 ? cards3_show : null;
    }

    /// <summary>cardFrom/cardIndex as the table's GetTheCardBean reads them; null when absent.</summary>
    private Gizmos_CardBean GetCard(Gizmos_PlayerBean p, int cardFrom, int cardIndex)
    {
        // Rows and the wanted list use the index directly, and an empty row slot gives null.
        List<Gizmos_CardBean> list = cardFrom == 4 ? p.wantCards : Row(cardFrom);
        if (list != null)
            return cardIndex >= 0 && cardIndex < list.Count ? list[cardIndex] : null;
        list = Deck(cardFrom);
        // A deck index counts down from the top and only reaches the seen cards. Example: 10 cards
        // with searchMaxNum 3 gives index 2 as element 7, and index 3 as null.
        if (list == null || cardIndex < 0 || cardIndex >= Math.Min(list.Count, p.searchMaxNum))
            return null;
        return list[list.Count - 1 - cardIndex];
    }

    /// <summary>Takes the card off the table: a row slot is refilled from its deck, a searched
    /// deck puts its other seen cards under itself.</summary>
    private Gizmos_CardBean TakeCard(Gizmos_PlayerBean p, int cardFrom, int cardIndex)
    {
        var card = GetCard(p, cardFrom, cardIndex);
        if (cardFrom == 4)
        {
            p.wantCards.Remove(card);
        }
        else if (cardFrom < 4)
        {
            // The slot is cleared first, so it stays null when the deck cannot refill it.
            Row(cardFrom)[cardIndex] = null;
            Refill(cardFrom, cardIndex);
        }
        else
        {
            Deck(cardFrom).Remove(card);
            // The taken card is already out of the deck, so PutBack moves only searchMaxNum - 1
            // cards, the others that were seen, to the bottom. It also closes the search.
            PutBack(p, false);
        }
        return card;
    }

    private void Refill(int row, int slot)
    {
        var deck = Deck(row + 4);
        // An empty deck leaves the slot as it is.
        if (deck.Count == 0)
            return;
        Row(row)[slot] = deck[deck.Count - 1];
        deck.RemoveAt(deck.Count - 1);
    }

    private void PutBack(Gizmos_PlayerBean p, bool isClose)
    {
        var deck = Deck(nowSearchCardFrom);
        if (deck != null)
        {
            // Each step moves the current top card to index 0. Closing moves all searchMaxNum seen
            // cards, and the loop stops early if the deck runs out.
            for (int i = 0; i < p.searchMaxNum - (isClose ? 0 : 1) && deck.Count > 0; i++)
            {
                var top = deck[deck.Count - 1];
                deck.RemoveAt(deck.Count - 1);
                deck.Insert(0, top);
            }
        }
        // Cleared even when no deck was open.
        nowSearchCardFrom = 0;
    }

    private void TakeBoxBall()
    {
        // Takes the top (last) box ball. Callers other than StartGame check first that the box is
        // not empty.
        showBalls.Add(boxBalls[boxBalls.Count - 1]);
        boxBalls.RemoveAt(boxBalls.Count - 1);
    }

    private List<T> Shuffle<T>(List<T> list)
    {
        // Shuffles a copy from the end down, swapping each slot with a random one at or below it.
        // The input list is unchanged.
        var copy = new List<T>(list);
        for (int i = copy.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            T t = copy[i];
            copy[i] = copy[j];
            copy[j] = t;
        }
        return copy;
    }

    #endregion

    #region AI

    /// <summary>
    /// The computer's move, one at a time, each through the table's own checks: a running search
    /// ends in a build or order of a seen card (or is closed); owed random balls are drawn; balls
    /// over the limit are handed back (the most held colour first); then the best card it can
    /// build, a ball while under the limit, an order, a search, or the end of the turn. A player
    /// who ran out of time gets only the closing moves.
    /// </summary>
    public override void AutoAction()
    {
        if (isGameOver || needDestroy)
            return;
        var p = playerBeans[nowSeat];
        // A seat that is not a robot gets here only by running out of time, so it gets
        // ForcedMove's closing moves.
        bool forced = !nowIsRobot;
        var a = forced ? ForcedMove(p) : RobotMove(p);
        a.playerId = p.playerId;
        a.playerSeat = nowSeat;
        a.isrobot = true;
        // A move that fails the same checks as a player's is replaced by ending the turn, so a
        // computer move cannot stall the game.
        if (!CanAct(a))
            a = new Gizmos_PlayerActionBean { playerId = p.playerId, playerSeat = nowSeat, isrobot = true, actionType = 7 };
        // The move is sent before it is applied. ApplyAndGoOn then schedules the next AutoAction
        // until TurnDone, which makes one move per call.
        SendMessage(MsgType.GamePlayerAction, JsonMapper.ToJson(a));
        ApplyAndGoOn(a);
    }

    private Gizmos_PlayerActionBean ForcedMove(Gizmos_PlayerBean p)
    {
        // The order matters: close an open search, draw owed balls, hand back balls over the
        // limit, then end the turn.
        if (nowSearchCardFrom != 0)
            return new Gizmos_PlayerActionBean { actionType = 8 };
        if (p.randomBallNum > 0 && boxBalls.Count > 0)
            return new Gizmos_PlayerActionBean { actionType = 4, randomBallIndex = random.Next(boxBalls.Count) };
        if (p.BallNum > p.ballMaxNum)
            return new Gizmos_PlayerActionBean { actionType = 6, pullBalls = PullBalls(p) };
        return new Gizmos_PlayerActionBean { actionType = 7 };
    }

    private Gizmos_PlayerActionBean RobotMove(Gizmos_PlayerBean p)
    {
        if (nowSearchCardFrom != 0)
        {
            var deck = Deck(nowSearchCardFrom);
            int best = -1, order = -1;
            // Among the seen cards, best is the highest-scoring card it can build from the search,
            // and order is the highest-scoring card of any kind. Strict > keeps the card nearer
            // the top on equal scores.
            for (int i = 0; i < Math.Min(deck.Count, p.searchMaxNum); i++)
            {
                var card = deck[deck.Count - 1 - i];
                if (Gizmos_Tool.ComputePlayerCanBuildCard(p, card, true, false) && (best < 0 || card.score > deck[deck.Count - 1 - best].score))
                    best = i;
                if (order < 0 || card.score > deck[deck.Count - 1 - order].score)
                    order = i;
            }
            if (best >= 0)
                return new Gizmos_PlayerActionBean { actionType = 2, cardFrom = nowSearchCardFrom, cardIndex = best, payBalls = Gizmos_Tool.ComputePlayerBuildCardPayBalls(p, deck[deck.Count - 1 - best], true) };
            if (order >= 0 && !p.forbidOrder && p.wantCards.Count < p.orderMaxNum)
                return new Gizmos_PlayerActionBean { actionType = 3, cardFrom = nowSearchCardFrom, cardIndex = order };
            return new Gizmos_PlayerActionBean { actionType = 8 };
        }
        // Search and closing moves go first. Only when ForcedMove would end the turn does the
        // computer choose a free move.
        var forced = ForcedMove(p);
        if (forced.actionType != 7)
            return forced;

        // The best card it can build and pay for.
        Gizmos_PlayerActionBean build = null;
        int buildScore = -1;
        for (int from = 1; from <= 4; from++)
        {
            var list = from == 4 ? p.wantCards : Row(from);
            for (int i = 0; i < list.Count; i++)
            {
                var card = list[i];
                // The free level-1 build counts only from row 1 or the wanted list. A row 2 or 3
                // card needs the build grant.
                if (card == null || !(p.enableBuildCardNum > 0 || (p.enableFreeBuildCard1Num > 0 && card.level == 1 && (from == 1 || from == 4))))
                    continue;
                if (!Gizmos_Tool.ComputePlayerCanBuildCard(p, card, false, false))
                    continue;
                var pay = Gizmos_Tool.ComputePlayerBuildCardPayBalls(p, card, false);
                // Value = score × 10 + level, plus 5 for a wanted card. Example: score 3, level 2
                // from a row gives 32, while score 3, level 1 wanted gives 36.
                int value = card.score * 10 + card.level + (from == 4 ? 5 : 0);
                if (Holds(p, pay.payBalls) && value > buildScore)
                {
                    buildScore = value;
                    build = new Gizmos_PlayerActionBean { actionType = 2, cardFrom = from, cardIndex = i, payBalls = pay };
                }
            }
        }
        if (build != null)
            return build;

        if (p.enableChooseBallNum > 0 && showBalls.Count > 0 && p.BallNum < p.ballMaxNum)
        {
            // A colour that fires an unused take-card, else the colour it holds least of.
            int pick = -1;
            // Scans the display from the left and picks the first ball whose colour fires an
            // unused take-card.
            for (int i = 0; i < showBalls.Count && pick < 0; i++)
                foreach (var c in p.chooseCards)
                    if (!c.hasUse && c.chooseBallSkillToRandomColors.Contains(showBalls[i])) { pick = i; break; }
            if (pick < 0)
            {
                // held is indexed by colour, slot 0 unused. Equal counts keep the earlier ball.
                int[] held = { 0, p.black, p.blue, p.yellow, p.red };
                pick = 0;
                for (int i = 1; i < showBalls.Count; i++)
                    if (held[showBalls[i]] < held[showBalls[pick]]) pick = i;
            }
            return new Gizmos_PlayerActionBean { actionType = 1, chooseBallIndex = pick };
        }

        if (p.enableOrderNum > 0 && !p.forbidOrder && p.wantCards.Count < p.orderMaxNum)
        {
            int bestFrom = 0, bestIndex = 0, bestScore = -1;
            // Takes the highest-scoring face-up card over rows 1 to 3, with earlier rows and slots
            // winning ties. bestScore starts at -1, so any card with a score of 0 or more
            // qualifies.
            for (int from = 1; from <= 3; from++)
                for (int i = 0; i < Row(from).Count; i++)
                    if (Row(from)[i] != null && Row(from)[i].score > bestScore) { bestScore = Row(from)[i].score; bestFrom = from; bestIndex = i; }
            if (bestScore >= 0)
                return new Gizmos_PlayerActionBean { actionType = 3, cardFrom = bestFrom, cardIndex = bestIndex };
        }

        if (p.enableSearchNum > 0)
        {
            // Tries the level-3 deck first, then level 2, then level 1. A deck is searched only if
            // it has cards, and levels 2 and 3 need at least 2 × (from − 4) balls: 4 for level 2
            // and 6 for level 3.
            for (int from = 7; from >= 5; from--)
                if (Deck(from).Count > 0 && (from == 5 || p.BallNum >= 2 * (from - 4)))
                    return new Gizmos_PlayerActionBean { actionType = 5, cardFrom = from };
        }

        // Reached when a ball could not be taken under the limit. On the first action the computer
        // still takes a random ball rather than ending with nothing.
        if (p.enableChooseBallNum > 0 && showBalls.Count > 0 && isFirstAct)
            return new Gizmos_PlayerActionBean { actionType = 1, chooseBallIndex = random.Next(showBalls.Count) };

        return new Gizmos_PlayerActionBean { actionType = 7 };
    }

    private static List<int> PullBalls(Gizmos_PlayerBean p)
    {
        int[] held = { 0, p.black, p.blue, p.yellow, p.red };
        var pull = new List<int>();
        // Hands back one ball at a time from the colour held most, with ties going to the lower
        // colour number. Example: black 2, blue 3, yellow 3, red 1, limit 7, holding 9 gives [2,
        // 3].
        for (int n = p.BallNum; n > p.ballMaxNum; n--)
        {
            int most = 1;
            for (int c = 2; c <= 4; c++)
                if (held[c] > held[most]) most = c;
            held[most]--;
            pull.Add(most);
        }
        return pull;
    }

    #endregion
}
