/*
 * Runs a whole BearsPark game inside the client. InitPlayers and InitGameData build the seats and
 * the centre piles, StartGame deals the start maps and first cards over timed delays, and
 * PlayerTurn then moves from seat to seat until GameOver. Moves from a person
 * (ReceivePlayerActionMessage) and from robots or timeouts (AutoAction through NextRobotAction)
 * all pass through DoAction. DoAction checks each move against the turn state and the rule helpers
 * TakeCard, TakeMap, PutMap and PutCard, and a move it accepts is broadcast as message 5. A turn
 * is a small state machine held in fields: turnState, the reward codes in resources, and a pending
 * map in needPutMap and mapToPut; turnId stamps each turn so that delayed callbacks from an
 * earlier turn do nothing.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The game master run on the device (against the computer, and to build the tutorial's tables):
/// it deals, moves the turn, checks each move by the rules of BearsPark_Tool and the game control,
/// and plays the robots. Messages out: 1 the table, 2 start maps, 3 first cards, 4 turn, 5 a move,
/// 100 a rejoin's data, 125 the result.
/// A turn: lay a hand card (4) and then take each reward its covered cells give (2 a card, 1 a map
/// and 3 lay it), or take a small card from the centre (2). When a seat's four maps are full the
/// round is played out and the game ends.
/// </summary>
public class BearsPark_Master : AlvaraBaseMaster
{
    /// <summary>
    /// One bean per seat, indexed by seat number; InitPlayers fills it in the order the players are
    /// given, so nowSeat and action.seatNum are used directly as indexes here.
    /// </summary>
    public List<BearsPark_PlayerBean> playerBeans = new List<BearsPark_PlayerBean>();
    /// <summary>
    /// The centre piles. The last element of a pile is its top, which TakeCard, TakeMap and the
    /// bonus and score handlers take; fences are the exception and are taken by exact type.
    /// </summary>
    public BearsPark_GameBean game = new BearsPark_GameBean();

    // The turn: 0 none, 1 the seat may act, 2 it takes its rewards.
    private int turnState;
    /// <summary>
    /// Reward codes still to spend this turn, as Rewards builds them: 1 lets the seat take a small
    /// card, 2 a house or anything cheaper, 3 a fence or anything cheaper, and 4 a map. DoAction
    /// removes one code for each take.
    /// </summary>
    private List<int> resources = new List<int>();
    /// <summary>
    /// True from TakeMap until PutMap lays the map. While it is true, no other map can be taken and
    /// the turn cannot end.
    /// </summary>
    private bool needPutMap;
    /// <summary>
    /// The map TakeMap just took; PutMap lays it when the move gives mapType 0.
    /// </summary>
    private BearsPark_MapBean mapToPut;
    /// <summary>
    /// Set by PutCard once a seat has four full maps. PlayerTurn then ends the game the next time
    /// nowSeat equals startSeat, and nothing here clears the flag again.
    /// </summary>
    private bool lastRound;
    /// <summary>
    /// Counts seats passed in a row because they could do nothing. It goes back to 0 as soon as a
    /// seat can act, and reaching playerNum ends the game.
    /// </summary>
    private int passCount;
    /// <summary>
    /// Raised by every PlayerTurn. Delayed callbacks capture it and do nothing if another turn has
    /// begun since.
    /// </summary>
    private int turnId;

    #region 基础
    public override void InitPlayers(List<AlvaraBasePlayerBean> players)
    {
        // The list is rebuilt from scratch, so calling this again drops all earlier seat state.
        playerBeans = new List<BearsPark_PlayerBean>();
        foreach (var item in players)
        {
            var playerBean = new BearsPark_PlayerBean();
            playerBean.RefreshBaseInfo(item);
            playerBeans.Add(playerBean);
        }
    }

    /// <summary>
    /// The centre: 3 small cards of each kind per player, four houses of each animal (2 to 5
    /// points, best on top), the twelve fences, the unused start maps and the regular maps, 16
    /// score cards (best on top) and three bonus piles of random types (best on top; two players
    /// leave the best out).
    /// </summary>
    public override void InitGameData()
    {
        // The time limit for each move comes from the game settings.
        actionTime = BearsPark_GameSettingControl.Instance().timeout;
        game = new BearsPark_GameBean();
        var cards = BearsPark_GameDatas.cards;
        // Small cards get score 0, three of each of the four kinds per player; four players give
        // 12 of each kind, for example.
        for (int i = 0; i < 3 * playerNum; i++)
        {
            game.wcCards.Add(CopyCard(cards[0], 0));
            game.playgrounds.Add(CopyCard(cards[1], 0));
            game.foodStreets.Add(CopyCard(cards[2], 0));
            game.rivers.Add(CopyCard(cards[3], 0));
        }
        // Scores are added in the order 2, 3, 4, 5, so the 5-point house ends up last, on top.
        for (int score = 2; score <= 5; score++)
        {
            game.houses_bjx.Add(CopyCard(cards[4], score));
            game.houses_xm.Add(CopyCard(cards[5], score));
            game.houses_gbx.Add(CopyCard(cards[6], score));
            game.houses_wwx.Add(CopyCard(cards[7], score));
        }
        // Each fence keeps the score given in its data table.
        foreach (var fence in BearsPark_GameDatas.cards_fence)
        {
            game.fences.Add(CopyCard(fence, fence.score));
        }
        // StartGame later reads the first playerNum entries of maps1 as the start types.
        foreach (var map in BearsPark_GameDatas.StartMapList) game.maps1.Add(CopyMap(map));
        foreach (var map in BearsPark_GameDatas.normalMapList) game.maps2.Add(CopyMap(map));
        RandomChange(game.maps1);
        RandomChange(game.maps2);
        // Two score cards of each value 1 to 8 are added from low to high, so the top card is an 8
        // and later full maps get lower or equal scores.
        for (int score = 1; score <= 8; score++)
        {
            game.scoreCards.Add(new BearsPark_ScoreCardBean { score = score });
            game.scoreCards.Add(new BearsPark_ScoreCardBean { score = score });
        }
        // The first three of the ten shuffled indexes choose which bonus tables this game uses.
        var goldTypes = RandomChange(new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        for (int k = 0; k < 3; k++)
        {
            var tiers = BearsPark_GameDatas.goldList[goldTypes[k]];
            var pile = new List<BearsPark_GoldCardBean>();
            // The table is walked backwards so that tiers[0] lands last, on top. With two players
            // the loop stops at index 1 and tiers[0] is never added. Example: four tiers and three
            // players give a pile of tiers 3, 2, 1, 0, with 0 on top.
            for (int t = tiers.Count - 1; t >= (playerNum == 2 ? 1 : 0); t--)
            {
                pile.Add(new BearsPark_GoldCardBean { type = tiers[t].type, score = tiers[t].score });
            }
            game.goldCardBeansList.Add(pile);
        }
    }

    public override void StartGame()
    {
        // Seat i gets the type of the i-th map in the shuffled start pile.
        var startTypes = new List<int>();
        for (int i = 0; i < playerNum; i++) startTypes.Add(game.maps1[i].type);
        // Start maps are given before message 1 is sent, so that message already shows them gone
        // from maps1 and laid for each seat.
        GiveStartMaps(startTypes);
        SendMessage(1, JsonMapper.ToJson(game));
        // Nested delays pace the opening: 1 s to the start maps (message 2), 2 s more to the first
        // cards (message 3), then 2 s more to the first turn.
        Delay(1f, () =>
        {
            SendMessage(2, JsonMapper.ToJson(startTypes));
            Delay(2f, () =>
            {
                // Each seat starts with a wc card.
                var firstCards = new List<int>();
                for (int i = 0; i < playerNum; i++)
                {
                    TakeCard(i, CardType.Tree_1, 0);
                    firstCards.Add(CardType.Tree_1);
                }
                SendMessage(3, JsonMapper.ToJson(firstCards));
                Delay(2f, PlayerTurn);
            });
        });
    }

    public override void RefreshPlayers(List<AlvaraBasePlayerBean> players)
    {
        // Seat i is updated from player i, and entries beyond the shorter of the two lists are
        // ignored.
        for (int i = 0; i < players.Count && i < playerBeans.Count; i++)
        {
            playerBeans[i].RefreshBaseInfo(players[i]);
        }
    }

    public override string GetMasterName()
    {
        return "bearsparkmaster";
    }

    public override List<AlvaraJaveOrderPlayerBean> GetPlayersCompareData()
    {
        var list = new List<AlvaraJaveOrderPlayerBean>();
        foreach (var item in playerBeans)
        {
            // score1 carries each seat's number of bonus cards alongside its points.
            list.Add(new AlvaraJaveOrderPlayerBean { playerId = item.playerId, score = item.score, score1 = item.goldCards.Count });
        }
        return list;
    }

    public override List<AlvaraBasePlayerBean> GetPlayersInfo()
    {
        var list = new List<AlvaraBasePlayerBean>();
        foreach (var item in playerBeans)
        {
            list.Add(new AlvaraBasePlayerBean { playerId = item.playerId, isrobot = item.isrobot, offLine = item.offLine });
        }
        return list;
    }

    public override string GetGameOverBodyJsonString(List<AlvaraJavaGameOverPlayerBean> playerAddsBean, AlvaraBaseGameOverBean gameOverBean)
    {
        var list = new List<BearsPark_GameOverPlayerBean>();
        foreach (var playerBean in playerBeans)
        {
            var bean = new BearsPark_GameOverPlayerBean { score = playerBean.score };
            bean.RefreshBaseInfo(playerBean);
            // Without server data, no seat gets added info and the seats are ranked by score
            // below.
            var adds = playerAddsBean == null ? null : playerAddsBean.Find(b => b.userid == playerBean.playerId);
            if (adds != null)
            {
                bean.SetAddInfo(adds);
                bean.sortnum = adds.sortnum;
            }
            list.Add(bean);
        }
        if (playerAddsBean != null)
        {
            // Server results already carry each seat's rank, so the list is ordered by it.
            list.Sort((a, b) => a.sortnum.CompareTo(b.sortnum));
        }
        else
        {
            // Locally, ranks follow score from high to low and every seat sharing the top score
            // counts as a winner. Example: scores 12, 12 and 9 give ranks 1, 2, 3 and iswin 1, 1,
            // 0.
            list.Sort((a, b) => b.score.CompareTo(a.score));
            for (int i = 0; i < list.Count; i++)
            {
                list[i].sortnum = i + 1;
                list[i].iswin = list[i].score == list[0].score ? 1 : 0;
            }
        }
        // The time is sent as text with the seconds suffix appended.
        return JsonMapper.ToJson(new BearsPark_GameOverBean
        {
            useTime = gameOverBean.useTime + "秒",
            useStep = gameOverBean.useStep,
            players = list
        });
    }

    public override void ResetNowPlayerAction()
    {
        // Clears the per-turn fields; PlayerTurn calls this before it opens each turn.
        turnState = 0;
        resources = new List<int>();
        needPutMap = false;
        mapToPut = null;
    }
    #endregion

    #region 回合
    private void PlayerTurn()
    {
        // Delayed calls can still arrive after the end, so they stop here.
        if (isGameOver) return;
        if (lastRound && nowSeat == startSeat)
        {
            GameOver();
            return;
        }
        var player = playerBeans[nowSeat];
        // The new turn starts in state 1, with no rewards and no map pending.
        ResetNowPlayerAction();
        turnState = 1;
        turnId++;
        // A seat that can neither lay a card nor take one is passed; when all are, the game ends.
        if (FindBestPut(player) == null && SmallTypeToTake() == 0)
        {
            if (++passCount >= playerNum)
            {
                GameOver();
                return;
            }
            ToNextSeat();
            // The recursion is bounded: each pass raises passCount, and playerNum passes in a row
            // end the game.
            PlayerTurn();
            return;
        }
        passCount = 0;
        // Message 4 announces with code 1 whose turn it is.
        SendMessage(4, JsonMapper.ToJson(new Dictionary<string, object> { { "code", 1 }, { "seatNum", nowSeat } }));
        TurnNowPlayer(player);
    }

    private void EndTurn()
    {
        // The turn is captured so that this callback does nothing if a newer turn or the game end
        // comes within the 1 s pause.
        int id = turnId;
        // Setting state 0 at once stops AutoAction's chain and makes this seat's further moves
        // rejected.
        turnState = 0;
        StopTimer();
        Delay(1f, () =>
        {
            if (id != turnId || isGameOver) return;
            ToNextSeat();
            PlayerTurn();
        });
    }

    private void GameOver()
    {
        isGameOver = true;
        turnState = 0;
        StopTimer();
        // Online, the result goes to the server; offline, it is sent locally with no server data.
        if (mode == Mode_Online)
        {
            SendGameOverMsgToServer();
        }
        else
        {
            SendGameOverMsg(null);
        }
    }

    /// <summary>
    /// A robot's step (or a timed-out player's); the steps of one turn follow each other.
    /// </summary>
    public override void AutoAction()
    {
        // There is nothing to do between turns or after the end.
        if (isGameOver || turnState == 0) return;
        var player = playerBeans[nowSeat];
        // The third automatic step played for an online person, with no move of their own in
        // between, kicks them and restarts the count. The step below is still played for them.
        if (mode == Mode_Online && !player.isrobot && ++player.noActionCount == 3)
        {
            player.noActionCount = 0;
            KickPlayer(player.playerId);
        }
        // Robots and players who timed out share the same choice logic.
        var action = NextRobotAction(player);
        // With no possible move the turn ends, and any rewards left are given up.
        if (action == null)
        {
            EndTurn();
            return;
        }
        action.seatNum = nowSeat;
        action.playerId = player.playerId;
        action.isrobot = true;
        // An action the rules refuse also ends the turn instead of being retried.
        if (!DoAction(action))
        {
            EndTurn();
            return;
        }
        SendMessage(5, JsonMapper.ToJson(action));
        // While the turn is still open, the next step follows 1.5 s later; the captured turnId
        // stops it once another turn has begun.
        if (turnState != 0)
        {
            int id = turnId;
            Delay(1.5f, () =>
            {
                if (id == turnId) AutoAction();
            });
        }
    }

    public override void ReceivePlayerActionMessage(string jsonString)
    {
        var action = JsonMapper.ToObject<BearsPark_ActionBean>(jsonString);
        // A move is accepted only from the turn seat, while a turn is open and DoAction agrees;
        // otherwise the sender gets an error.
        if (isGameOver || action.seatNum != nowSeat || turnState == 0 || !DoAction(action))
        {
            ActionError(action.playerId);
            return;
        }
        // A real move clears the count AutoAction uses to kick idle players.
        playerBeans[action.seatNum].noActionCount = 0;
        SendMessage(5, JsonMapper.ToJson(action));
    }

    public override void ReceiveRequestRecoverMessage(int playerId)
    {
        // Message 100 carries the rejoin data; its reward list is filled only for the turn seat's
        // player.
        SendMessage(100, JsonMapper.ToJson(BuildRecover(playerId)));
    }

    /// <summary>Plays one move of the turn seat; false when the rules forbid it.</summary>
    private bool DoAction(BearsPark_ActionBean action)
    {
        int seat = action.seatNum;
        switch (action.actionType)
        {
            // Taking a map is allowed only while spending rewards, with a map reward (4) held and
            // no map still waiting to be laid. One 4 is spent, and needPutMap then keeps the turn
            // open.
            case 1:
                if (turnState != 2 || needPutMap || !resources.Contains(4) || TakeMap(seat, action.mapIndex) == null) return false;
                resources.Remove(4);
                break;
            case 2:
                if (turnState == 1)
                {
                    // Taking a small card is the whole turn.
                    if (action.cardType > 4 || TakeCard(seat, action.cardType, 0) == null) return false;
                    EndTurn();
                    return true;
                }
                // The cost of the card asked for: 1 for a small card (types 1 to 4), 2 for a house
                // (5 to 8) and 3 for a fence (9 and up).
                int need = action.cardType < 5 ? 1 : (action.cardType < 9 ? 2 : 3);
                int used = -1;
                // Picks the smallest non-map reward that covers the cost, so stronger rewards are
                // kept. Example: with rewards [3, 1, 2], a house (cost 2) spends the 2 and a small
                // card spends the 1.
                for (int i = 0; i < resources.Count; i++)
                {
                    if (resources[i] != 4 && resources[i] >= need && (used == -1 || resources[i] < resources[used])) used = i;
                }
                // The phase check comes after the search, so outside state 2, or with no fitting
                // reward, nothing is taken.
                if (turnState != 2 || used == -1 || TakeCard(seat, action.cardType, 0) == null) return false;
                resources.RemoveAt(used);
                break;
            case 3:
                // Laying a map is checked only by needPutMap, which only TakeMap sets, so it
                // happens in the reward phase.
                if (!needPutMap || !PutMap(seat, action.xy, action.mapType)) return false;
                break;
            case 4:
                // Laying a card is allowed once per turn, as the first move.
                if (turnState != 1) return false;
                var gained = PutCard(seat, action.cardType, action.cardRotateIndex, action.xy);
                if (gained == null) return false;
                // The covered cells' rewards become the turn's rewards; an empty list ends the
                // turn at once below.
                resources = gained;
                turnState = 2;
                break;
            default:
                return false;
        }
        // The turn ends by itself once every reward is spent and no taken map is waiting to be
        // laid.
        if (turnState == 2 && resources.Count == 0 && !needPutMap)
        {
            EndTurn();
        }
        return true;
    }
    #endregion

    #region 规则
    private static BearsPark_CardBean CopyCard(BearsPark_CardBean card, int score)
    {
        // The copy takes the score passed in, not the source's, and is reset to rotation 0.
        var copy = new BearsPark_CardBean { type = card.type, bearType = card.bearType, score = score, pices = card.pices };
        BearsPark_Tool.ChangeCardBeanForRotateCard(copy, 0);
        return copy;
    }

    private static BearsPark_MapBean CopyMap(BearsPark_MapBean map)
    {
        // Only the type and each cell's xy and reward kind are set on the copy.
        var copy = new BearsPark_MapBean { type = map.type };
        foreach (var pice in map.pices)
        {
            copy.pices.Add(new BearsPark_MapPiceBean { xy = pice.xy, actionType = pice.actionType });
        }
        return copy;
    }

    private List<BearsPark_CardBean> CenterCards(int type)
    {
        // Types 1 to 4 are the small piles and 5 to 8 the house piles; any other value falls to
        // the fences.
        switch (type)
        {
            case 1: return game.wcCards;
            case 2: return game.playgrounds;
            case 3: return game.foodStreets;
            case 4: return game.rivers;
            case 5: return game.houses_bjx;
            case 6: return game.houses_xm;
            case 7: return game.houses_gbx;
            case 8: return game.houses_wwx;
            default: return game.fences;
        }
    }

    /// <summary>Each seat's start map, by seat, laid at slot (0,0).</summary>
    public void GiveStartMaps(List<int> types)
    {
        for (int i = 0; i < types.Count; i++)
        {
            // The matching entry leaves the shuffled pile, and the seat gets a fresh copy read
            // from StartMapList at index types[i] - 1.
            var map = game.maps1.Find(m => m.type == types[i]);
            if (map != null) game.maps1.Remove(map);
            map = CopyMap(BearsPark_GameDatas.StartMapList[types[i] - 1]);
            // Every start map sits at slot (0,0), the root that CanPutMap grows the park from.
            map.placeXy = new[] { 0, 0 };
            BearsPark_Tool.ChangeMapBeanForAddMap(map, map.placeXy);
            playerBeans[i].finishedMaps.Add(map);
            // allMapPices holds every laid cell; Cell, Cover and FindBestPut all search it.
            playerBeans[i].allMapPices.AddRange(map.pices);
        }
    }

    /// <summary>The top card of the type's pile (a fence by its type) goes to the seat's hand.</summary>
    public BearsPark_CardBean TakeCard(int seat, int type, int rotateIndex)
    {
        var pile = CenterCards(type);
        // Fences are taken by exact type, other piles give their last, top card. The result is
        // null when nothing matches, and the hand is then left unchanged.
        var card = type > 8 ? pile.Find(c => c.type == type) : (pile.Count > 0 ? pile[pile.Count - 1] : null);
        if (card == null) return null;
        pile.Remove(card);
        playerBeans[seat].HandCards(type).Add(card);
        BearsPark_Tool.ChangeCardBeanForRotateCard(card, rotateIndex);
        return card;
    }

    /// <summary>The top map of pile 1 or 2 goes to the seat, to be laid next.</summary>
    public BearsPark_MapBean TakeMap(int seat, int pileIndex)
    {
        // Index 1 is the start-map pile; any other value reads the regular pile.
        var pile = pileIndex == 1 ? game.maps1 : game.maps2;
        if (pile.Count == 0) return null;
        var map = pile[pile.Count - 1];
        pile.RemoveAt(pile.Count - 1);
        // The map waits in the seat's maps list until PutMap moves it to finishedMaps.
        playerBeans[seat].maps.Add(map);
        needPutMap = true;
        mapToPut = map;
        return map;
    }

    /// <summary>Lays the map taken at a free slot next to a laid one (never below row 0).</summary>
    public bool PutMap(int seat, int[] xy, int mapType = 0)
    {
        var player = playerBeans[seat];
        // mapType 0 means the map just taken; any other value means a held map of that type.
        var map = mapType == 0 ? mapToPut : player.maps.Find(m => m.type == mapType);
        if (map == null || xy == null || !CanPutMap(player, xy[0], xy[1])) return false;
        map.placeXy = xy;
        player.maps.Remove(map);
        player.finishedMaps.Add(map);
        BearsPark_Tool.ChangeMapBeanForAddMap(map, xy);
        player.allMapPices.AddRange(map.pices);
        // Clearing the pending map lets DoAction end the turn if no rewards remain.
        needPutMap = false;
        mapToPut = null;
        return true;
    }

    private static bool CanPutMap(BearsPark_PlayerBean player, int x, int y)
    {
        // A slot is valid when no map lies on it and a laid map is next to it. A map above the
        // slot (y + 1) counts only when that map is not on row 0, while maps below or beside
        // always count. Example: with only (0,0) laid, (0,1), (-1,0) and (1,0) are valid, but
        // (0,-1) is not.
        bool offered = false;
        foreach (var m in player.finishedMaps)
        {
            int mx = m.placeXy[0], my = m.placeXy[1];
            if (mx == x && my == y) return false;
            if ((mx == x && my == y + 1 && my != 0) || (mx == x && my == y - 1) || (my == y && Math.Abs(mx - x) == 1)) offered = true;
        }
        return offered;
    }

    private static BearsPark_MapPiceBean Cell(BearsPark_PlayerBean player, int x, int y)
    {
        // Looks a cell up by its park position among all laid cells; null when it is off the park.
        return player.allMapPices.Find(p => p.mapXy[0] == x && p.mapXy[1] == y);
    }

    private static bool Filled(BearsPark_PlayerBean player, int x, int y)
    {
        var cell = Cell(player, x, y);
        return cell != null && cell.filled;
    }

    /// <summary>
    /// The cells the card (as turned) covers with its first cell on xy, or null: every cell must
    /// be on a map, free and not 不能进, and after the first card one must touch a covered cell.
    /// </summary>
    private static List<BearsPark_MapPiceBean> Cover(BearsPark_PlayerBean player, BearsPark_CardBean card, int[] xy)
    {
        // The first card needs no neighbour; later ones must touch a filled cell.
        bool touch = player.finishedCards.Count == 0;
        var cells = new List<BearsPark_MapPiceBean>();
        foreach (var pice in card.rotatePices)
        {
            // Each card cell is offset from xy by its rotated position.
            int x = pice.xy[0] + xy[0], y = pice.xy[1] + xy[1];
            var cell = Cell(player, x, y);
            // A cell off the park, already filled, or of kind 5 rejects the whole placement.
            if (cell == null || cell.filled || cell.actionType == 5) return null;
            cells.Add(cell);
            // Neighbours are checked before this card fills anything, so only cells filled earlier
            // count, such as cards, score-card cells and tutorial fills.
            touch = touch || Filled(player, x, y + 1) || Filled(player, x, y - 1) || Filled(player, x - 1, y) || Filled(player, x + 1, y);
        }
        return touch ? cells : null;
    }

    /// <summary>
    /// Lays a hand card; gives the rewards of the covered cells, or null when it may not lie there.
    /// Bonus cards, then full maps (each takes the top score card onto its 不能进 cell), are scored
    /// as the game control shows them.
    /// </summary>
    public List<int> PutCard(int seat, int type, int rotateIndex, int[] xy)
    {
        var player = playerBeans[seat];
        var hand = player.HandCards(type);
        // For types up to 8 the first card of that hand is used; fences are found by exact type.
        var card = type > 8 ? hand.Find(c => c.type == type) : (hand.Count > 0 ? hand[0] : null);
        if (card == null || xy == null) return null;
        // The rotation is set on the hand card itself, before the fit check.
        BearsPark_Tool.ChangeCardBeanForRotateCard(card, rotateIndex);
        if (Cover(player, card, xy) == null) return null;

        // PlayerPutACard returns the cells now covered, and these decide the rewards.
        var covered = BearsPark_Tool.PlayerPutACard(player, card, xy);
        hand.Remove(card);
        player.finishedCards.Add(card);
        // Small cards are created with score 0 and add nothing here.
        if (card.score > 0) player.score += card.score;
        // Rewards are counted before the bonus cards and map scoring run.
        var gained = Rewards(player, covered);

        // On each call, the seat takes the top card of the named bonus pile and its points.
        BearsPark_Tool.JudgePlayerReceiveAGoldCard(player, game.goldCardBeansList, (listIndex, cardBeans, mapBeans) =>
        {
            var pile = game.goldCardBeansList[listIndex];
            var gold = pile[pile.Count - 1];
            pile.Remove(gold);
            player.goldCards.Add(gold);
            player.score += gold.score;
        });
        BearsPark_Tool.JudgePlayerFinishAMap(player, map =>
        {
            // Once all 16 score cards are gone, a full map scores nothing more.
            if (game.scoreCards.Count == 0) return;
            var scoreCard = game.scoreCards[game.scoreCards.Count - 1];
            game.scoreCards.RemoveAt(game.scoreCards.Count - 1);
            player.scoreCards.Add(scoreCard);
            player.score += scoreCard.score;
            // The score card is placed on the map's kind-5 cell, which is marked filled, so it now
            // counts as a neighbour in Cover.
            var lockPice = map.pices.Find(p => p.actionType == 5);
            if (lockPice != null)
            {
                lockPice.filled = true;
                scoreCard.xyOnMap = lockPice.mapXy;
            }
        });
        // Four laid maps that are all full start the last round.
        if (player.finishedMaps.Count == 4 && player.finishedMaps.TrueForAll(m => m.isFull))
        {
            lastRound = true;
        }
        return gained;
    }

    /// <summary>
    /// As PutTheCard counts them: each reward cell takes from the cheapest pile that still has
    /// enough (a missing house falls back to a small card, a missing fence to a house or small
    /// card); a map only while the seat has fewer than four.
    /// </summary>
    private List<int> Rewards(BearsPark_PlayerBean player, List<BearsPark_MapPiceBean> covered)
    {
        // Supply counts let each reward cell claim only what is really left. Cells are counted in
        // order, and a cell falls back to a cheaper kind when its own kind is used up.
        int small = game.wcCards.Count + game.playgrounds.Count + game.foodStreets.Count + game.rivers.Count;
        int house = game.houses_bjx.Count + game.houses_xm.Count + game.houses_gbx.Count + game.houses_wwx.Count;
        int fence = game.fences.Count;
        int smallNeed = 0, houseNeed = 0, fenceNeed = 0;
        var gained = new List<int>();
        foreach (var pice in covered)
        {
            switch (pice.actionType)
            {
                case 1:
                    smallNeed++;
                    if (small >= smallNeed) gained.Add(1);
                    break;
                case 2:
                    houseNeed++;
                    if (house >= houseNeed) gained.Add(2);
                    else if (house + small >= houseNeed + smallNeed) gained.Add(1);
                    break;
                // Example: with no fences and two houses, covered cells of kinds 3 then 2 give [2,
                // 2]; the fence cell falls back to a house, and the house cell still finds one.
                case 3:
                    fenceNeed++;
                    if (fence >= fenceNeed) gained.Add(3);
                    else if (fence + house >= fenceNeed + houseNeed) gained.Add(2);
                    else if (fence + house + small >= fenceNeed + houseNeed + smallNeed) gained.Add(1);
                    break;
                // A map reward is given only while fewer than four maps are laid; other kinds,
                // including 5, give nothing.
                case 4:
                    if (player.finishedMaps.Count < 4) gained.Add(4);
                    break;
            }
        }
        return gained;
    }
    #endregion

    #region 机器人
    /// <summary>
    /// The robot lays the card worth most (cells covered, reward cells, points), else takes a
    /// small card; it takes the best card each reward allows, and lays maps keeping the park
    /// compact.
    /// </summary>
    private BearsPark_ActionBean NextRobotAction(BearsPark_PlayerBean player)
    {
        if (turnState == 1)
        {
            // This is the same search PlayerTurn uses to decide on passing. When it finds nothing,
            // the robot takes the most plentiful small card, or ends the turn.
            var put = FindBestPut(player);
            if (put != null) return put;
            int smallType = SmallTypeToTake();
            return smallType == 0 ? null : new BearsPark_ActionBean { actionType = 2, cardType = smallType };
        }
        if (needPutMap)
        {
            var slot = BestMapSlot(player);
            // mapType is given explicitly, and PutMap resolves it from the seat's held maps.
            return slot == null ? null : new BearsPark_ActionBean { actionType = 3, mapType = mapToPut.type, xy = slot };
        }
        // Strongest rewards come first, so a map or fence reward is spent before the smaller ones.
        resources.Sort((a, b) => b.CompareTo(a));
        while (resources.Count > 0)
        {
            int r = resources[0];
            if (r == 4)
            {
                // A map is taken only while a pile has one and laid plus held maps stay under
                // four; the start pile is preferred.
                if (game.maps1.Count + game.maps2.Count > 0 && player.finishedMaps.Count + player.maps.Count < 4)
                {
                    return new BearsPark_ActionBean { actionType = 1, mapIndex = game.maps1.Count > 0 ? 1 : 2 };
                }
            }
            else
            {
                int type = 0;
                // For a fence reward, the highest-scoring fence left is chosen, the first one on
                // ties.
                if (r >= 3 && game.fences.Count > 0)
                {
                    var best = game.fences[0];
                    foreach (var f in game.fences) if (f.score > best.score) best = f;
                    type = best.type;
                }
                if (type == 0 && r >= 2)
                {
                    int bestScore = -1;
                    // Otherwise, the house pile whose top card scores most is chosen; on ties the
                    // lower type is kept.
                    for (int t = 5; t <= 8; t++)
                    {
                        var pile = CenterCards(t);
                        if (pile.Count > 0 && pile[pile.Count - 1].score > bestScore)
                        {
                            bestScore = pile[pile.Count - 1].score;
                            type = t;
                        }
                    }
                }
                // Failing both, a small card is asked for. DoAction then spends the cheapest
                // reward that covers it, which may be a different one than r.
                if (type == 0) type = SmallTypeToTake();
                if (type != 0) return new BearsPark_ActionBean { actionType = 2, cardType = type };
            }
            // Nothing left that this reward could take.
            resources.RemoveAt(0);
        }
        // When no reward can take anything, null makes AutoAction end the turn.
        return null;
    }

    /// <summary>The small card kind with the most cards left, 0 when none is.</summary>
    private int SmallTypeToTake()
    {
        // Only strictly more cards wins, so ties keep the lower type; when all piles are empty,
        // the result is 0.
        int type = 0, most = 0;
        for (int t = 1; t <= 4; t++)
        {
            if (CenterCards(t).Count > most)
            {
                most = CenterCards(t).Count;
                type = t;
            }
        }
        return type;
    }

    private BearsPark_ActionBean FindBestPut(BearsPark_PlayerBean player)
    {
        // The candidates are the first card of each hand type 1 to 8, plus every fence held.
        var candidates = new List<BearsPark_CardBean>();
        for (int t = 1; t <= 8; t++)
        {
            var hand = player.HandCards(t);
            if (hand.Count > 0) candidates.Add(hand[0]);
        }
        candidates.AddRange(player.cards_fence);

        BearsPark_ActionBean best = null;
        int bestValue = -1;
        foreach (var card in candidates)
        {
            int oldRotate = card.rotateIndex;
            // Every rotation index from 0 to 11 is tried, with each free cell not of kind 5 as the
            // anchor.
            for (int rotate = 0; rotate < 12; rotate++)
            {
                BearsPark_Tool.ChangeCardBeanForRotateCard(card, rotate);
                foreach (var anchor in player.allMapPices)
                {
                    if (anchor.filled || anchor.actionType == 5) continue;
                    var cells = Cover(player, card, anchor.mapXy);
                    if (cells == null) continue;
                    // The value is the cells covered, plus twice the card's score, plus 3 per
                    // reward cell (kinds 1 to 4). Example: three cells, score 2 and one reward
                    // cell give 3 + 4 + 3 = 10. The first placement reaching the highest value
                    // wins.
                    int value = cells.Count + 2 * card.score;
                    foreach (var cell in cells) if (cell.actionType >= 1 && cell.actionType <= 4) value += 3;
                    if (value > bestValue)
                    {
                        bestValue = value;
                        best = new BearsPark_ActionBean { actionType = 4, cardType = card.type, cardRotateIndex = rotate, xy = anchor.mapXy };
                    }
                }
            }
            // The card's rotation is restored, because the search turns the real hand card.
            BearsPark_Tool.ChangeCardBeanForRotateCard(card, oldRotate);
        }
        return best;
    }

    private static int[] BestMapSlot(BearsPark_PlayerBean player)
    {
        int[] best = null;
        // Among valid slots beside laid maps, the one that keeps the park's bounding box smallest
        // wins, taking the larger of width and height, and the first found wins ties. Example:
        // with only (0,0) laid, all three valid slots give span 1, so (0,1), tried first, is
        // chosen.
        int bestSpan = int.MaxValue;
        foreach (var m in player.finishedMaps)
        {
            int[][] sides = { new[] { m.placeXy[0], m.placeXy[1] + 1 }, new[] { m.placeXy[0], m.placeXy[1] - 1 }, new[] { m.placeXy[0] - 1, m.placeXy[1] }, new[] { m.placeXy[0] + 1, m.placeXy[1] } };
            foreach (var slot in sides)
            {
                if (!CanPutMap(player, slot[0], slot[1])) continue;
                int minX = slot[0], maxX = slot[0], minY = slot[1], maxY = slot[1];
                foreach (var o in player.finishedMaps)
                {
                    minX = Math.Min(minX, o.placeXy[0]); maxX = Math.Max(maxX, o.placeXy[0]);
                    minY = Math.Min(minY, o.placeXy[1]); maxY = Math.Max(maxY, o.placeXy[1]);
                }
                int span = Math.Max(maxX - minX, maxY - minY);
                if (span < bestSpan)
                {
                    bestSpan = span;
                    best = slot;
                }
            }
        }
        // Null when no valid slot exists; the robot then ends its turn.
        return best;
    }
    #endregion

    #region 恢复与引导
    private BearsPark_RecoverBean BuildRecover(int playerId)
    {
        // Only the turn seat's own player gets the pending reward list. actionType carries
        // turnState, and a negative remaining time is sent as 0.
        bool isTurnPlayer = nowSeat < playerBeans.Count && playerBeans[nowSeat].playerId == playerId;
        return new BearsPark_RecoverBean
        {
            playerId = playerId,
            leftTime = Math.Max(leftTime, 0),
            currentSeatNum = nowSeat,
            currentActionState = playerActionState,
            isTimeOut = playerActionState == PlayerActionState_TimeOut,
            actionType = turnState,
            needPutMap = needPutMap,
            coveredResources = isTurnPlayer ? new List<int>(resources) : null,
            gameBean = game,
            playerBeans = playerBeans
        };
    }

    /// <summary>The table as a rejoin's data with seat's turn in the given state (1 or 2).</summary>
    public string GuideRecoverJson(int playerId, int seat, int actionType)
    {
        // These set the master's live turn seat and state, not a copy.
        nowSeat = seat;
        turnState = actionType;
        return JsonMapper.ToJson(BuildRecover(playerId));
    }

    /// <summary>Covers the seat's start map but for the open cells (tutorial tables).</summary>
    public void FillForGuide(int seat, int[][] openCells)
    {
        // Only the seat's first laid map, its start map, is touched, and its kind-5 cells also
        // stay open.
        foreach (var pice in playerBeans[seat].finishedMaps[0].pices)
        {
            // openCells holds park positions, which are compared with each cell's mapXy.
            bool open = Array.Exists(openCells, c => c[0] == pice.mapXy[0] && c[1] == pice.mapXy[1]);
            if (!open && pice.actionType != 5) pice.filled = true;
        }
    }
    #endregion
}
