/*
 * Runs the server side of a multi-round stock card game as a step machine held in nowGameStep.
 * Step 6 places two start cards into the bidding slots, 7 claims a slot with a bid, 8 applies
 * action cards to company prices, 9 cashes in chosen stock cards, and 10 settles the round. Client
 * messages enter through ReceivePlayerActionMessage and robot or idle moves through AutoAction;
 * both hand the action to PlayerAction, which checks seat and step and changes the shared decks,
 * biddingBeans, companyValue and player beans. PlayerAction then uses Delay to pass the turn to
 * PlayerTurn, which skips seats with nothing to do and moves to the next step when the turn
 * returns to startSeat. InitPlayers and InitGameData must run before StartGame; after the last
 * round, stock worth and shareholder bonuses are added to money and the game-over message is sent.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Random = System.Random;

public class Stockpile_Master : AlvaraBaseMaster
{
    /// <summary>
    /// Current phase: 6 start cards, 7 bidding, 8 action cards, 9 stock cards, 10 round settlement.
    /// PlayerTurn, PlayerAction and AutoAction all branch on these exact values.
    /// </summary>
    public int nowGameStep; // 游戏步骤

    /// <summary>
    /// Rounds still to play, counting down. InitGameData sets it from the seat count, and each new
    /// round decrements it, so the round in which it equals 1 ends the game.
    /// </summary>
    public int nowGameRound;

    /// <summary>
    /// Indexed by seat, so playerBeans[nowSeat] is the acting player; RefreshPlayers relies on the
    /// incoming list keeping the same order.
    /// </summary>
    public List<Stockpile_PlayerBean> playerBeans;
    /// <summary>
    /// Company cards for the current round. Index i is dealt to seat i and is paired with
    /// cardsForecast[i] at round end.
    /// </summary>
    public List<Stockpile_CardBean> cardsCompany = new List<Stockpile_CardBean>(); //角色卡
    public List<Stockpile_CardBean> cardsForecast = new List<Stockpile_CardBean>(); //预测标记
    /// <summary>
    /// Whole stock deck. Its first playerNum cards are the opening hands, and the rest are mixed
    /// into cardsFunction.
    /// </summary>
    public List<Stockpile_CardBean> cardsStockpile = new List<Stockpile_CardBean>(); //股票牌
    /// <summary>
    /// Shared draw pile of action cards and leftover stock cards, dealt from the end of the list
    /// and never refilled after InitGameData.
    /// </summary>
    public List<Stockpile_CardBean> cardsFunction = new List<Stockpile_CardBean>(); //功能牌
    /// <summary>
    /// Price per company, indexed by company number minus one. Every price starts at 5 and wraps
    /// through the settle rules in step 8 and showCompanyForecastCards.
    /// </summary>
    public List<int> companyValue = new List<int> { 5, 5, 5, 5, 5, 5 }; //企业股价
    /// <summary>
    /// Final stock worth per seat. InitGameData trims it to playerNum entries and
    /// countPlayerStockpileValue fills it.
    /// </summary>
    public List<int> playerStockpileValue = new List<int> { 0, 0, 0, 0, 0 };
    /// <summary>
    /// Maps a company number, as a string key, to the seats holding the most units of that company.
    /// countShareHolder rebuilds it, and its entry count sets the closing delay.
    /// </summary>
    public Dictionary<string, List<int>> shareHolderDic_master = new Dictionary<string, List<int>>();

    /// <summary>
    /// Five bidding slots, trimmed to one per player in InitGameData. Each slot gathers face-up and
    /// face-down cards in step 6 and records the seat that claims it in step 7.
    /// </summary>
    public List<Stockpile_biddingBean> biddingBeans = new List<Stockpile_biddingBean>
    {
        new Stockpile_biddingBean(),
        new Stockpile_biddingBean(),
        new Stockpile_biddingBean(),
        new Stockpile_biddingBean(),
        new Stockpile_biddingBean()
    };

    /// <summary>
    /// Slot indexes claimed in the current bidding step. Duplicates are removed before its size is
    /// compared with playerNum, and that comparison is how the end of bidding is detected.
    /// </summary>
    private List<int> biddingIndexList = new List<int>();

    /// <summary>
    /// Total stock cards held at game end. It sets the last delay before game over, at 0.85 per
    /// card.
    /// </summary>
    private int allPlayerStockpileCardsCount;

    /// <summary>
    /// Zero-based company index with the most units in the acting player's hand.
    /// countPlayerMostStockpileId sets it, it stays -1 until the first count, and the robot uses it
    /// for up cards.
    /// </summary>
    private int mostCompanyId = -1;

    /// <summary>
    /// Zero-based company index with the fewest units, including zero, in the acting player's hand.
    /// The robot uses it for down cards.
    /// </summary>
    private int leastCompanyId = -1;

    /// <summary>
    /// Builds one player bean per incoming player in list order, so bean index and seat line up.
    /// </summary>
    public override void InitPlayers(List<AlvaraBasePlayerBean> players)
    {
        playerBeans = new List<Stockpile_PlayerBean>();
        foreach (var item in players)
        {
            var playerBean = new Stockpile_PlayerBean();
            playerBean.RefreshBaseInfo(item);
            playerBeans.Add(playerBean);
        }
    }

    /// <summary>
    /// Sizes the game by player count and builds the decks, before StartGame broadcasts them.
    /// </summary>
    public override void InitGameData()
    {
        // Fewer players play more rounds with fewer slots: 3 players get 7 rounds and 3 slots, 4
        // get 6 and 4, 5 get 5 and 5. Any other count leaves the round count and list sizes
        // unchanged.
        switch (playerNum)
        {
            case 3:
                nowGameRound = 7;
                biddingBeans.RemoveRange(3, 2);
                playerStockpileValue.RemoveRange(3, 2);
                break;
            case 4:
                nowGameRound = 6;
                biddingBeans.RemoveRange(4, 1);
                playerStockpileValue.RemoveRange(4, 1);
                break;
            case 5:
                nowGameRound = 5;
                break;
        }

        Stockpile_Datas datas = new Stockpile_Datas();

        //角色牌洗牌
        cardsCompany = new List<Stockpile_CardBean>();
        // RandomChange is applied twice, and the second result becomes the company deck; the
        // forecast deck below is built the same way.
        var tempListCompany = RandomChange(datas.cardsCompany);
        cardsCompany = RandomChange(tempListCompany); //洗牌两次

        //预测牌洗牌
        cardsForecast = new List<Stockpile_CardBean>();
        var tempListForecast = RandomChange(datas.cardsForecast);
        cardsForecast = RandomChange(tempListForecast); //洗牌两次

        //股票牌洗牌
        cardsStockpile = RandomChange(datas.cardsStockpile);
        var tempListStockpile = new List<Stockpile_CardBean>();
        tempListStockpile.AddRange(cardsStockpile);
        // With 4 players and, say, 12 stock cards, indexes 0 to 3 are the hands and 8 cards go on
        // to the draw pile.
        tempListStockpile.RemoveRange(0, playerNum);

        //功能牌洗牌
        var tempList = new List<Stockpile_CardBean>();
        tempList.AddRange(datas.cardsAction);
        // Leftover stock cards join the action cards in one pile, so stock cards can also be won
        // through bidding.
        tempList.AddRange(tempListStockpile);
        cardsFunction = RandomChange(tempList);
    }

    /// <summary>
    /// Broadcasts the decks, then deals in timed stages: opening stock cards, then company and
    /// forecast cards, then function cards. The last stage sets step 6 and calls PlayerTurn for
    /// nowSeat.
    /// </summary>
    public override void StartGame()
    {
        SendGameDatas();
        Delay(1f, () => { sendStartStockpileCards(); });
        Delay(6f, () =>
        {
            sendCompanyCards();
            sendForecastCards();
        });
        Delay(15f, () => { sendFunctionCards(); });

        Delay(18f, () =>
        {
            nowGameStep = 6;
            PlayerTurn();
        });
    }

    /// <summary>
    /// Plays the current step for a robot or an idle player. It builds the same action bean a
    /// client would send, relays it as message 7 and passes it to PlayerAction.
    /// </summary>
    public override void AutoAction()
    {
        var player = playerBeans[nowSeat];
        //可能是断线重连过来的玩家在这里被托管某个号的id会不匹配
        if (mode == 2 && !player.isrobot)
        {
            player.noActionCount++;
            if (player.noActionCount == 3)
            {
                player.noActionCount = 0; // 重置计数器
                KickPlayer(player.playerId);
            }
        }

        // Steps outside 6 to 9 produce no move.
        switch (nowGameStep)
        {
            default:
                return;
            case 6: //初始牌
                var ran = new Random();
                var actionData_er1 = new Stockpile_PlayerActionBean();
                actionData_er1.playerId = player.playerId;
                actionData_er1.nowGameStep = 6;
                actionData_er1.playerSeat = nowSeat;
                // Indexes 0 and 1 are read directly, so the player must hold at least two start
                // cards. The last pass sets both ids in either branch, so the result is card 0 in
                // front and card 1 behind.
                for (int o = 0; o < player.playerStartActionCards.Count; o++)
                {
                    if (player.playerStartActionCards[o].payNum > 0)
                    {
                        actionData_er1.backCardId = player.playerStartActionCards[o].id;
                        if (o == 0)
                        {
                            actionData_er1.fontCardId = player.playerStartActionCards[1].id;
                        }

                        if (o == 1)
                        {
                            actionData_er1.fontCardId = player.playerStartActionCards[0].id;
                        }
                    }
                    else
                    {
                        actionData_er1.fontCardId = player.playerStartActionCards[0].id;
                        actionData_er1.backCardId = player.playerStartActionCards[1].id;
                    }
                }

                // The start seat picks both slots at random. Random.Next excludes its upper bound,
                // so both indexes are valid slots.
                if (actionData_er1.playerSeat == startSeat)
                {
                    actionData_er1.backCardIndex = ran.Next(0, biddingBeans.Count);
                    actionData_er1.fontCardIndex = ran.Next(0, biddingBeans.Count);
                }
                else
                {
                    // Other seats put the back card on a slot whose card count equals the smallest
                    // non-zero count, and the last such slot wins. For example, counts [2,1,0,1]
                    // give the sorted list [1,1,2] with minimum 1, so slot 3 is chosen.
                    var list = new List<int>();
                    for (int i = 0; i < biddingBeans.Count; i++)
                    {
                        if (biddingBeans[i].biddingCards.Count > 0)
                        {
                            list.Add(biddingBeans[i].biddingCards.Count);
                        }
                    }

                    if (list.Count > 0)
                    {
                        list.Sort();
                        for (int j = 0; j < biddingBeans.Count; j++)
                        {
                            if (biddingBeans[j].biddingCards.Count == list[0])
                            {
                                actionData_er1.backCardIndex = j;
                            }
                        }

                        actionData_er1.fontCardIndex = ran.Next(0, biddingBeans.Count);
                    }
                    else
                    {
                        // If every slot is empty, only the back index is randomised; the front
                        // index stays as the new bean was built.
                        actionData_er1.backCardIndex = ran.Next(0, biddingBeans.Count);
                    }
                }

                // isrobot marks the move as automatic, so PlayerAction does not clear
                // noActionCount.
                actionData_er1.isrobot = true;
                SendMessage(7, JsonMapper.ToJson(actionData_er1));
                PlayerAction(actionData_er1);
                break;
            case 7: //竞价
                // Picks the last slot whose playerSeat is -1 and bids 0. If no slot is free,
                // biddingIndex keeps the bean's initial value, which PlayerAction still checks for
                // range.
                var actionData_er2 = new Stockpile_PlayerActionBean();
                for (int i = 0; i < biddingBeans.Count; i++)
                {
                    if (biddingBeans[i].playerSeat == -1)
                    {
                        actionData_er2.biddingIndex = i;
                    }
                }

                actionData_er2.playerId = player.playerId;
                actionData_er2.nowGameStep = 7;
                actionData_er2.playerSeat = nowSeat;
                actionData_er2.biddingMoney = 0;
                actionData_er2.isrobot = true;
                // The same index is added again in PlayerAction. The HashSet pass before counting
                // removes the duplicate.
                biddingIndexList.Add(actionData_er2.biddingIndex);
                SendMessage(7, JsonMapper.ToJson(actionData_er2));
                PlayerAction(actionData_er2);
                break;

            case 8: //动作牌
                // Refreshes mostCompanyId and leastCompanyId from this player's stock hand before
                // targets are chosen.
                countPlayerMostStockpileId();
                var actionData_er3 = new Stockpile_PlayerActionBean();
                if (player.playerActionCards.Count > 0)
                {
                    actionData_er3.actionCards.AddRange(player.playerActionCards);
                    if (actionData_er3.actionCards.Count > 0)
                    {
                        for (int i = 0; i < actionData_er3.actionCards.Count; i++)
                        {
                            // up_down 1 raises a company and 2 lowers one, with one entry per
                            // card, so two up cards raise the same company twice. The entries are
                            // companyValue indexes, and the fixed values 1 and 2 are used when the
                            // counted index is not above 0.
                            if (actionData_er3.actionCards[i].up_down == 1)
                            {
                                if (mostCompanyId > 0)
                                {
                                    actionData_er3.stockpileUpCompany.Add(mostCompanyId);
                                }
                                else
                                {
                                    actionData_er3.stockpileUpCompany.Add(1);
                                }
                            }

                            if (actionData_er3.actionCards[i].up_down == 2)
                            {
                                if (leastCompanyId > 0)
                                {
                                    actionData_er3.stockpileDownCompany.Add(leastCompanyId);
                                }
                                else
                                {
                                    actionData_er3.stockpileDownCompany.Add(2);
                                }
                            }
                        }
                    }
                }

                actionData_er3.playerId = player.playerId;
                actionData_er3.nowGameStep = 8;
                actionData_er3.playerSeat = nowSeat;
                actionData_er3.isrobot = true;
                SendMessage(7, JsonMapper.ToJson(actionData_er3));
                PlayerAction(actionData_er3);
                break;
            case 9: //购买股票
                // Cashes in stock cards for the robot. With no stock cards it sends an empty list,
                // which still ends the turn.
                var actionData_er4 = new Stockpile_PlayerActionBean();
                if (player.playerStockCards.Count > 0)
                {
                    //判断横纵总股市场角色
                    Stockpile_CardBean type = null;
                    var newCompanyList = new List<Stockpile_CardBean>();
                    int wantCompanyIndex = -1;
                    int wantCompanyId = -1;
                    // forecastType 6 is the forecast that cuts a price by 3 at round end. The
                    // company card at the same index names the company, and every held card of
                    // that company is cashed in.
                    foreach (var card in cardsForecast)
                    {
                        if (card.forecastType == 6)
                        {
                            type = card;
                            break;
                        }
                    }

                    if (type != null)
                    {
                        newCompanyList.AddRange(cardsForecast);
                        wantCompanyIndex = newCompanyList.IndexOf(type);
                        if (wantCompanyIndex >= 0)
                        {
                            wantCompanyId = cardsCompany[wantCompanyIndex].company;
                        }
                    }

                    // If the targeted company is found but the player holds none of its cards, the
                    // list stays empty and nothing is sold.
                    if (wantCompanyId >= 0)
                    {
                        foreach (var card in player.playerStockCards)
                        {
                            if (card.company == wantCompanyId)
                            {
                                actionData_er4.stockpileCards.Add(card);
                            }
                        }
                    }
                    else
                    {
                        // With no type 6 forecast, only the last stock card in hand is cashed in.
                        actionData_er4.stockpileCards.Add(player.playerStockCards[player.playerStockCards.Count - 1]);
                    }
                }

                actionData_er4.playerId = player.playerId;
                actionData_er4.nowGameStep = 9;
                actionData_er4.playerSeat = nowSeat;
                actionData_er4.isrobot = true;
                SendMessage(7, JsonMapper.ToJson(actionData_er4));
                PlayerAction(actionData_er4);
                break;
        }
    }

    /// <summary>
    /// Counts the acting player's units per company, with a double card counting twice, then stores
    /// the zero-based indexes of the lowest and highest counts. Later checks overwrite earlier
    /// ones, so ties go to the highest index. For example, counts [2,0,1,0,0,3] give least 4 and
    /// most 5. With an empty hand both ids keep their previous values.
    /// </summary>
    private void countPlayerMostStockpileId()
    {
        var player = playerBeans[nowSeat];
        if (player.playerStockCards.Count > 0)
        {
            for (int i = 0; i < player.playerStockCards.Count; i++)
            {
                var card = player.playerStockCards[i];
                switch (card.company)
                {
                    case 1:
                        player.playerStockpile1++;
                        break;
                    case 2:
                        player.playerStockpile2++;
                        break;
                    case 3:
                        player.playerStockpile3++;
                        break;
                    case 4:
                        player.playerStockpile4++;
                        break;
                    case 5:
                        player.playerStockpile5++;
                        break;
                    case 6:
                        player.playerStockpile6++;
                        break;
                }

                if (card.isDouble)
                {
                    switch (card.company)
                    {
                        case 1:
                            player.playerStockpile1++;
                            break;
                        case 2:
                            player.playerStockpile2++;
                            break;
                        case 3:
                            player.playerStockpile3++;
                            break;
                        case 4:
                            player.playerStockpile4++;
                            break;
                        case 5:
                            player.playerStockpile5++;
                            break;
                        case 6:
                            player.playerStockpile6++;
                            break;
                    }
                }
            }

            var listStockpile = new List<int>();
            listStockpile.Add(player.playerStockpile1);
            listStockpile.Add(player.playerStockpile2);
            listStockpile.Add(player.playerStockpile3);
            listStockpile.Add(player.playerStockpile4);
            listStockpile.Add(player.playerStockpile5);
            listStockpile.Add(player.playerStockpile6);
            listStockpile.Sort(); //最后一位即最大数

            if (listStockpile[0] == player.playerStockpile1)
            {
                leastCompanyId = 0;
            }

            if (listStockpile[0] == player.playerStockpile2)
            {
                leastCompanyId = 1;
            }

            if (listStockpile[0] == player.playerStockpile3)
            {
                leastCompanyId = 2;
            }

            if (listStockpile[0] == player.playerStockpile4)
            {
                leastCompanyId = 3;
            }

            if (listStockpile[0] == player.playerStockpile5)
            {
                leastCompanyId = 4;
            }

            if (listStockpile[0] == player.playerStockpile6)
            {
                leastCompanyId = 5;
            }

            if (listStockpile[listStockpile.Count - 1] == player.playerStockpile1)
            {
                mostCompanyId = 0;
            }

            if (listStockpile[listStockpile.Count - 1] == player.playerStockpile2)
            {
                mostCompanyId = 1;
            }

            if (listStockpile[listStockpile.Count - 1] == player.playerStockpile3)
            {
                mostCompanyId = 2;
            }

            if (listStockpile[listStockpile.Count - 1] == player.playerStockpile4)
            {
                mostCompanyId = 3;
            }

            if (listStockpile[listStockpile.Count - 1] == player.playerStockpile5)
            {
                mostCompanyId = 4;
            }

            if (listStockpile[listStockpile.Count - 1] == player.playerStockpile6)
            {
                mostCompanyId = 5;
            }
        }

        // The counters are zeroed on exit. countPlayerStockpileCount adds into the same fields at
        // game end, so leftovers would inflate that tally.
        player.playerStockpile1 = 0;
        player.playerStockpile2 = 0;
        player.playerStockpile3 = 0;
        player.playerStockpile4 = 0;
        player.playerStockpile5 = 0;
        player.playerStockpile6 = 0;
    }

    public override void ResetNowPlayerAction()
    {
        var player = playerBeans[nowSeat];
    }

    /// <summary>
    /// Updates base info by position, so players must not have more entries than playerBeans.
    /// </summary>
    public override void RefreshPlayers(List<AlvaraBasePlayerBean> players)
    {
        for (int i = 0; i < players.Count; i++)
        {
            playerBeans[i].RefreshBaseInfo(players[i]);
        }
    }

    public override string GetMasterName()
    {
        return "stockpilemaster";
    }

    /// <summary>
    /// Each player's score for ranking is their current money.
    /// </summary>
    public override List<AlvaraJaveOrderPlayerBean> GetPlayersCompareData()
    {
        List<AlvaraJaveOrderPlayerBean> list = new List<AlvaraJaveOrderPlayerBean>();
        foreach (var item in playerBeans)
        {
            list.Add(new AlvaraJaveOrderPlayerBean()
            {
                playerId = item.playerId,
                score = item.money
            });
        }

        return list;
    }

    /// <summary>
    /// Returns new beans carrying only the id, robot flag and offline flag.
    /// </summary>
    public override List<AlvaraBasePlayerBean> GetPlayersInfo()
    {
        var playerBeansTemp = new List<AlvaraBasePlayerBean>();
        foreach (var item in playerBeans)
        {
            playerBeansTemp.Add(new AlvaraBasePlayerBean()
            {
                playerId = item.playerId,
                isrobot = item.isrobot,
                offLine = item.offLine
            });
        }

        return playerBeansTemp;
    }

    /// <summary>
    /// Rejects a message from any seat but nowSeat. In mode 2 a valid message is relayed as code 7
    /// before it is applied.
    /// </summary>
    public override void ReceivePlayerActionMessage(string jsonString)
    {
        var actionBean = JsonMapper.ToObject<Stockpile_PlayerActionBean>(jsonString);
        if (actionBean.playerSeat != nowSeat)
        {
            ActionError(actionBean.playerId);
            return;
        }

        if (mode == 2)
        {
            SendMessage(7, jsonString);
        }

        PlayerAction(actionBean);
        return;
    }

    public override void ReceiveRequestRecoverMessage(int playerId)
    {
        SendRecoverDatas(playerId);
    }

    /// <summary>
    /// Builds the result list for game over.
    /// </summary>
    public override string GetGameOverBodyJsonString(List<AlvaraJavaGameOverPlayerBean> playerAddsBean, AlvaraBaseGameOverBean gameOverBean)
    {
        var tempPlayerBeans = new List<Stockpile_PlayerBean>();
        // Mode 2 keeps only players found in the server's result list, takes their sortnum and
        // added info, and orders them by ascending sortnum.
        if (mode == 2)
        {
            foreach (var playerBean in playerBeans)
            {
                foreach (var bean in playerAddsBean)
                {
                    if (playerBean.playerId == bean.userid)
                    {
                        playerBean.sortnum = bean.sortnum;
                        playerBean.SetAddInfo(bean);
                        tempPlayerBeans.Add(playerBean);
                        break;
                    }
                }
            }

            tempPlayerBeans.Sort((a, b) => { return a.sortnum > b.sortnum ? 1 : a.sortnum == b.sortnum ? 0 : -1; });
        }
        else
        {
            foreach (var playerBean in playerBeans)
            {
                tempPlayerBeans.Add(playerBean);
            }

            // Other modes keep every player, ordered by money from highest to lowest.
            tempPlayerBeans.Sort((a, b) => { return a.money >= b.money ? -1 : 1; });
        }

        return JsonMapper.ToJson(new Stockpile_GameOverBean()
        {
            useTime = gameOverBean.useTime,
            useStep = gameOverBean.useStep,
            players = tempPlayerBeans,
        });
    }

    /// <summary>
    /// Sends every deck and the prices as message 1. The lists are copied into new lists before the
    /// bean is built.
    /// </summary>
    private void SendGameDatas()
    {
        var tempCompanyCards = new List<Stockpile_CardBean>();
        tempCompanyCards.AddRange(cardsCompany);
        var tempForecastCards = new List<Stockpile_CardBean>();
        tempForecastCards.AddRange(cardsForecast);
        var tempStockpileCards = new List<Stockpile_CardBean>();
        tempStockpileCards.AddRange(cardsStockpile);
        var tempFunctionCards = new List<Stockpile_CardBean>();
        tempFunctionCards.AddRange(cardsFunction);
        var tempCompanyValue = new List<int>();
        tempCompanyValue.AddRange(companyValue);

        var gameDataBean = new Stockpile_GameDataBean()
        {
            companyCards = tempCompanyCards,
            forecastCards = tempForecastCards,
            stockpileCards = tempStockpileCards,
            functionCards = tempFunctionCards,
            companyValue = tempCompanyValue,
            nowGameRound = nowGameRound
        };
        SendMessage(1, JsonMapper.ToJson(gameDataBean));
    }

    //分发股票牌,每人1张
    private void sendStartStockpileCards()
    {
        for (int i = 0; i < playerBeans.Count; i++)
        {
            var player = playerBeans[i];
            player.money = 20;
            player.playerStockCards.Add(cardsStockpile[i]);
        }

        // The whole stock deck is broadcast, including the dealt cards.
        SendMessage(2, JsonMapper.ToJson(cardsStockpile));
    }

    //分发角色牌
    private void sendCompanyCards()
    {
        // Seat i gets company card i; the full list goes out as code 3.
        for (int i = 0; i < playerBeans.Count; i++)
        {
            playerBeans[i].playerCompanyCards.Add(cardsCompany[i]);
        }

        SendMessage(3, JsonMapper.ToJson(cardsCompany));
    }

    //分发预测牌
    private void sendForecastCards()
    {
        // Seat i gets forecast card i; the full list goes out as code 4.
        for (int i = 0; i < playerBeans.Count; i++)
        {
            playerBeans[i].playerForecastCards.Add(cardsForecast[i]);
        }

        SendMessage(4, JsonMapper.ToJson(cardsForecast));
    }

    //分发功能牌
    private void sendFunctionCards()
    {
        SendMessage(5, JsonMapper.ToJson(cardsFunction));
        // Two passes give each seat two start cards, then one card seeds each slot. With 4 players
        // this takes 8 + 4 = 12 cards. The pile is never refilled, so it needs 3 × playerNum cards
        // for every round.
        for (int j = 0; j < 2; j++)
        {
            for (int o = 0; o < playerBeans.Count; o++)
            {
                var indexRemove = cardsFunction.Count - 1;
                playerBeans[o].playerStartActionCards.Add(cardsFunction[indexRemove]);
                cardsFunction.RemoveAt(indexRemove);
            }
        }

        for (int i = 0; i < biddingBeans.Count; i++)
        {
            var indexRemove = cardsFunction.Count - 1;
            biddingBeans[i].biddingCards.Add(cardsFunction[indexRemove]);
            cardsFunction.RemoveAt(indexRemove);
        }
    }

    //下个人行动
    private void PlayerTurn()
    {
        var player = playerBeans[nowSeat];
        //有牌
        bool next = false;
        for (int i = 0; i < biddingBeans.Count; i++)
        {
            if (biddingBeans[i].playerSeat == nowSeat)
            {
                next = true;
            }
        }

        // Bidding ends when the deduplicated slot list reaches playerNum entries. The slots are
        // then paid out, and step 8 starts at startSeat after a Delay of 2.
        if (nowGameStep == 7 && next)
        {
            ToNextSeat();
            var set1 = new HashSet<int>(biddingIndexList);
            biddingIndexList = new List<int>(set1);
            if (biddingIndexList.Count == playerNum)
            {
                sendBiddingCardsToPlayer();
                Delay(2f, () =>
                {
                    nowGameStep++;
                    nowSeat = startSeat;
                    PlayerTurn();
                    // Slots are cleared only after message 8 has gone out and step 8 has begun, so
                    // the next round's sendFunctionCards seeds empty slots.
                    clearBiddingBeans();
                });
            }
            else
            {
                PlayerTurn();
            }
        }
        else if (nowGameStep == 8 && player.playerActionCards.Count == 0)
        {
            ToNextSeat();
            if (nowSeat == startSeat)
            {
                nowGameStep++;
            }

            PlayerTurn();
        }
        else if (nowGameStep == 9 && player.playerStockCards.Count == 0)
        {
            ToNextSeat();
            if (nowSeat == startSeat)
            {
                nowGameStep++;
                if (nowGameStep == 10)
                {
                    // The player here has no stock cards, so num is Ceiling(0 × 0.9) = 0.
                    var num = (int) Math.Ceiling(player.playerStockCards.Count * 0.9f);
                    Delay(num, () =>
                    {
                        showCompanyForecastCards();

                        // If rounds remain, the round is settled, then initNewRound runs after 22.
                        // After a further 12, step 6 starts with nowGameRound one lower and
                        // startSeat moved one seat on, wrapping to 0 after the last seat.
                        if (nowGameRound > 1)
                        {
                            Delay(22f, () =>
                            {
                                initNewRound();
                                Delay(12f, () =>
                                {
                                    nowGameStep = 6;
                                    nowGameRound--;
                                    if (startSeat < playerNum - 1)
                                    {
                                        startSeat++;
                                    }
                                    else
                                    {
                                        startSeat = 0;
                                    }

                                    nowSeat = startSeat;

                                    PlayerTurn();
                                });
                            });
                        }
                        else
                        {
                            // On the last round, shareholders are shown, then after 4.5 per holder
                            // entry the stock values are shown. After 0.85 per held card the game
                            // is flagged over and reported, to the server in mode 2.
                            Delay(23f, () =>
                            {
                                showShareHolders();
                                Delay(4.5f * shareHolderDic_master.Count, () =>
                                {
                                    showPlayersCards();
                                    Delay(allPlayerStockpileCardsCount * 0.85f, () =>
                                    {
                                        isGameOver = true;
                                        if (mode == 2)
                                        {
                                            SendGameOverMsgToServer();
                                        }
                                        else
                                        {
                                            SendGameOverMsg(null);
                                        }
                                    });
                                });
                            });
                        }
                    });
                    // Returns so the recursive PlayerTurn below does not run during step 10.
                    return;
                }
            }

            // Moves on to check the next seat, which may also be skipped.
            PlayerTurn();
        }
        else
        {
            TurnNowPlayer(playerBeans[nowSeat]);
            var dic = new Dictionary<string, object>();
            dic.Add("nowGameStep", nowGameStep);
            dic.Add("playerSeat", nowSeat);
            dic.Add("nowGameRound", nowGameRound);
            SendMessage(6, JsonMapper.ToJson(dic));
        }
    }

    /// <summary>
    /// Sends a full snapshot as code 100 so a reconnecting player can rebuild the table. It carries
    /// turn, start seat, remaining time, decks, player beans, prices, step, round and slots.
    /// </summary>
    private void SendRecoverDatas(int playerId)
    {
        SendMessage(JsonMapper.ToJson(new AlvaraBaseMessageBean()
        {
            fromserver = true,
            code = 100,
            body = JsonMapper.ToJson(new Stockpile_RecoverDataBean()
            {
                leftTime = leftTime,
                playerId = playerId,
                currentSeatNum = nowSeat,
                startSeat = startSeat,
                currentActionState = playerActionState,
                showCompanyCards = cardsCompany,
                showForecastCards = cardsForecast,
                showActionCards = cardsFunction,
                playersData = playerBeans,
                companyValue = companyValue,
                nowGameRound = nowGameRound,
                nowGameStep = nowGameStep,
                biddingBeans = biddingBeans
            })
        }));
    }

    #region 处理玩家消息

    /// <summary>
    /// Checks and applies one action. When playerActionState is 0 it schedules the hand-off to the
    /// next seat; otherwise it may schedule AutoAction.
    /// </summary>
    private void PlayerAction(Stockpile_PlayerActionBean actionBean)
    {
        // The seat indexes playerBeans before it is compared with nowSeat, so it must already be a
        // valid seat.
        var player = playerBeans[actionBean.playerSeat];
        //玩家不是目前行动玩家非法提交
        if (actionBean.playerSeat != nowSeat)
        {
            ActionError(player.playerId);
            return;
        }

        // An action stamped with another step is rejected.
        if (actionBean.nowGameStep != nowGameStep)
        {
            ActionError(player.playerId);
            return;
        }

        //不连续
        if (!actionBean.isrobot)
        {
            player.noActionCount = 0;
        }

        switch (actionBean.nowGameStep)
        {
            //分发2张初始牌
            case 6:
                // The local names are crossed. The card matching fontCardId goes face up into
                // fontCardIndex, and the card matching backCardId is flagged isBack and goes into
                // backCardIndex.
                Stockpile_CardBean backCard = null;
                foreach (var card in player.playerStartActionCards)
                {
                    if (actionBean.fontCardId == card.id)
                    {
                        backCard = card;
                        break;
                    }
                }

                Stockpile_CardBean fontCard = null; //被挡住的牌
                foreach (var card in player.playerStartActionCards)
                {
                    if (actionBean.backCardId == card.id)
                    {
                        fontCard = card;
                        break;
                    }
                }

                // Both ids must match the player's start cards and both indexes must be valid
                // slots. The two indexes may name the same slot.
                if (backCard == null || fontCard == null ||
                    !IsValidIndex(actionBean.fontCardIndex, biddingBeans.Count) ||
                    !IsValidIndex(actionBean.backCardIndex, biddingBeans.Count))
                {
                    ActionError(player.playerId);
                    return;
                }

                fontCard.isBack = true;
                biddingBeans[actionBean.fontCardIndex].biddingCards.Add(backCard);
                biddingBeans[actionBean.backCardIndex].biddingCards.Add(fontCard);
                playerActionState = 0;
                // The start hand is emptied; the next two cards come from sendFunctionCards in the
                // next round.
                player.playerStartActionCards.Clear();
                break;
            //竞标
            case 7:
                // The slot takes the sender's seat, id and bid whatever it held before. The bid is
                // only stored here and is charged in sendBiddingCardsToPlayer.
                if (!IsValidIndex(actionBean.biddingIndex, biddingBeans.Count))
                {
                    ActionError(player.playerId);
                    return;
                }

                biddingBeans[actionBean.biddingIndex].biddingMoney = actionBean.biddingMoney;
                biddingBeans[actionBean.biddingIndex].biddingIndex = actionBean.biddingIndex;
                biddingBeans[actionBean.biddingIndex].playerSeat = actionBean.playerSeat;
                biddingBeans[actionBean.biddingIndex].playerId = actionBean.playerId;
                biddingIndexList.Add(actionBean.biddingIndex);
                playerActionState = 0;
                break;
            //动作牌
            case 8:
                // Each entry is a zero-based company index that moves that price by 2, and invalid
                // indexes are skipped. For example, up [0,0] and down [3] turn 5,5,5,5,5,5 into
                // 9,5,5,3,5,5.
                if (actionBean.stockpileUpCompany.Count > 0)
                {
                    for (int i = 0; i < actionBean.stockpileUpCompany.Count; i++)
                    {
                        if (!IsValidIndex(actionBean.stockpileUpCompany[i], companyValue.Count))
                        {
                            continue;
                        }

                        companyValue[actionBean.stockpileUpCompany[i]] += 2;
                    }
                }

                if (actionBean.stockpileDownCompany.Count > 0)
                {
                    for (int i = 0; i < actionBean.stockpileDownCompany.Count; i++)
                    {
                        if (!IsValidIndex(actionBean.stockpileDownCompany[i], companyValue.Count))
                        {
                            continue;
                        }

                        companyValue[actionBean.stockpileDownCompany[i]] -= 2;
                    }
                }

                // Settles every price. At 0 or below, that company's stock cards are removed from
                // every hand. At 11 or above, each held card of it becomes double, or pays 10 if
                // it is already double.
                for (int i = 0; i < companyValue.Count; i++)
                {
                    if (companyValue[i] <= 0)
                    {
                        //物价小于1
                        var tempCardBeans = new List<Stockpile_CardBean>();
                        for (int j = 0; j < playerBeans.Count; j++)
                        {
                            var player1 = playerBeans[j];
                            if (player1.playerStockCards.Count > 0)
                            {
                                for (int o = 0; o < player1.playerStockCards.Count; o++)
                                {
                                    var card = player1.playerStockCards[o];
                                    if (card.company - 1 == i)
                                    {
                                        tempCardBeans.Add(card);
                                    }
                                }
                            }

                            if (tempCardBeans.Count > 0)
                            {
                                for (int o = 0; o < tempCardBeans.Count; o++)
                                {
                                    player1.playerStockCards.Remove(tempCardBeans[o]);
                                }
                            }
                        }
                    }

                    if (companyValue[i] >= 11)
                    {
                        //物价大于11
                        for (int j = 0; j < playerBeans.Count; j++)
                        {
                            if (playerBeans[j].playerStockCards.Count > 0)
                            {
                                var player1 = playerBeans[j];
                                for (int o = 0; o < playerBeans[j].playerStockCards.Count; o++)
                                {
                                    var card = player1.playerStockCards[o];
                                    if (card.company - 1 == i)
                                    {
                                        if (card.isDouble)
                                        {
                                            player1.money += 10;
                                        }
                                        else
                                        {
                                            card.isDouble = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Wrap rule: 0 or below resets to 5, and above 11 subtracts 5. So 11 becomes
                    // 6, 12 becomes 7 and 13 becomes 8.
                    if (companyValue[i] <= 0)
                    {
                        companyValue[i] = 5;
                    }
                    else if (companyValue[i] > 11)
                    {
                        companyValue[i] = companyValue[i] - 11 + 6;
                    }
                    else if (companyValue[i] == 11 || companyValue[i] == 12)
                    {
                        companyValue[i] = 6;
                    }
                }

                playerActionState = 0;
                break;
            //购买股票牌
            case 9:
                // Each listed card is matched by id against the hand, scanning backward so
                // RemoveAt does not shift cards not yet visited. The player gains the company's
                // price, twice for a double card: price 7 pays 14. Null entries and unmatched ids
                // are ignored.
                if (actionBean.stockpileCards.Count > 0)
                {
                    for (int i = 0; i < actionBean.stockpileCards.Count; i++)
                    {
                        var soldCard = actionBean.stockpileCards[i];
                        if (soldCard == null)
                        {
                            continue;
                        }

                        for (int j = player.playerStockCards.Count - 1; j >= 0; j--)
                        {
                            var ownedCard = player.playerStockCards[j];
                            if (ownedCard.id == soldCard.id)
                            {
                                if (IsValidIndex(ownedCard.company - 1, companyValue.Count))
                                {
                                    player.money += companyValue[ownedCard.company - 1];
                                    if (ownedCard.isDouble)
                                    {
                                        player.money += companyValue[ownedCard.company - 1];
                                    }
                                }

                                player.playerStockCards.RemoveAt(j);
                            }
                        }
                    }
                }

                playerActionState = 0;
                break;
        }

        // State 0 means the action is done. After a Delay of 2 the seat advances and the same
        // end-of-step checks as PlayerTurn run.
        if (playerActionState == 0)
        {
            Delay(2f, () =>
            {
                ToNextSeat();
                // Step 7 ends by slot count, not by the turn returning to startSeat, so the step
                // advance below is bypassed.
                if (nowGameStep == 7)
                {
                    var set1 = new HashSet<int>(biddingIndexList);
                    biddingIndexList = new List<int>(set1);
                    if (biddingIndexList.Count == playerNum)
                    {
                        sendBiddingCardsToPlayer();
                        Delay(2f, () =>
                        {
                            nowGameStep++;
                            nowSeat = startSeat;
                            PlayerTurn();
                            clearBiddingBeans();
                        });
                    }
                    else
                    {
                        PlayerTurn();
                    }

                    return;
                }

                // Any other step advances when the turn wraps to startSeat; step 9 wrapping gives
                // 10 and starts settlement.
                if (nowSeat == startSeat)
                {
                    nowGameStep++;
                }

                //全部买完
                if (nowGameStep == 10)
                {
                    // Settlement waits about 0.9 per card just cashed in: 3 cards give
                    // Ceiling(2.7) = 3.
                    var num = (int) Math.Ceiling(actionBean.stockpileCards.Count * 0.9f);
                    Delay(num, () =>
                    {
                        //角色牌加成
                        showCompanyForecastCards();
                        if (nowGameRound > 1)
                        {
                            Delay(22f, () =>
                            {
                                initNewRound();
                                Delay(12f, () =>
                                {
                                    nowGameStep = 6;
                                    nowGameRound--;
                                    if (startSeat < playerNum - 1)
                                    {
                                        startSeat++;
                                    }
                                    else
                                    {
                                        startSeat = 0;
                                    }

                                    nowSeat = startSeat;
                                    PlayerTurn();
                                });
                            });
                        }
                        else
                        {
                            Delay(23f, () =>
                            {
                                showShareHolders();
                                // This path waits 4 per holder entry, where the copy in PlayerTurn
                                // waits 4.5.
                                Delay(4 * shareHolderDic_master.Count, () =>
                                {
                                    showPlayersCards();
                                    Delay(allPlayerStockpileCardsCount * 0.85f, () =>
                                    {
                                        isGameOver = true;
                                        if (mode == 2)
                                        {
                                            SendGameOverMsgToServer();
                                        }
                                        else
                                        {
                                            SendGameOverMsg(null);
                                        }
                                    });
                                });
                            });
                        }
                    });
                    return;
                }

                var timeOut = 2;
                if (nowGameStep == 9)
                {
                    timeOut += 2;
                }

                // PlayerTurn then skips any seats with nothing to do in the new step.
                Delay(2f, () => { PlayerTurn(); });
            });
        }
        else
        {
            // When the action is not finished, robots, or any player when the state is 2, get an
            // automatic move after a Delay of 2.
            if (player.isrobot || playerActionState == 2)
            {
                int timeOut = 2;
                if (nowGameStep == 9)
                {
                    timeOut += 2;
                }

                Delay(2f, () => { AutoAction(); });
            }
        }
    }

    /// <summary>
    /// True only for 0 &lt;= index &lt; count, so a count of 0 rejects every index.
    /// </summary>
    private static bool IsValidIndex(int index, int count)
    {
        return index >= 0 && index < count;
    }

    /// <summary>
    /// Pays out each slot to the seat that claimed it. Type 1 cards join the stock hand, type 2
    /// cards cost their payNum of 1 to 3, type 3 cards join the action hand, and a positive bid is
    /// subtracted. Every slot needs a valid playerSeat here, because it indexes playerBeans.
    /// </summary>
    private void sendBiddingCardsToPlayer()
    {
        for (int i = 0; i < biddingBeans.Count; i++)
        {
            var player = playerBeans[biddingBeans[i].playerSeat];
            if (biddingBeans[i].biddingCards.Count > 0)
            {
                for (int j = 0; j < biddingBeans[i].biddingCards.Count; j++)
                {
                    // Cards are turned face up before the slots are broadcast as message 8.
                    biddingBeans[i].biddingCards[j].isBack = false;
                    switch (biddingBeans[i].biddingCards[j].type)
                    {
                        case 1:
                            player.playerStockCards.Add(biddingBeans[i].biddingCards[j]);
                            break;
                        case 2:
                            switch (biddingBeans[i].biddingCards[j].payNum)
                            {
                                case 1:
                                    player.money -= 1;
                                    break;
                                case 2:
                                    player.money -= 2;
                                    break;
                                case 3:
                                    player.money -= 3;
                                    break;
                            }

                            break;
                        case 3:
                            player.playerActionCards.Add(biddingBeans[i].biddingCards[j]);
                            break;
                    }
                }
            }

            if (biddingBeans[i].biddingMoney > 0)
            {
                player.money -= biddingBeans[i].biddingMoney;
            }
        }

        SendMessage(8, JsonMapper.ToJson(biddingBeans));
    }

    /// <summary>
    /// Empties the claim list and sets each slot's seat, id, index and bid to -1. AutoAction's step
    /// 7 treats playerSeat -1 as a free slot.
    /// </summary>
    private void clearBiddingBeans()
    {
        biddingIndexList.Clear();
        for (int i = 0; i < biddingBeans.Count; i++)
        {
            biddingBeans[i].biddingCards.Clear();
            biddingBeans[i].biddingIndex = -1;
            biddingBeans[i].biddingMoney = -1;
            biddingBeans[i].playerSeat = -1;
            biddingBeans[i].playerId = -1;
        }
    }

    /// <summary>
    /// Applies the round-end forecasts, with forecast i acting on company card i, so cardsForecast
    /// must be at least as long as cardsCompany.
    /// </summary>
    private void showCompanyForecastCards()
    {
        for (int i = 0; i < cardsCompany.Count; i++)
        {
            var card = cardsCompany[i];
            // Types 1, 2 and 3 raise the price by 1, 2 and 4, and types 5 and 6 lower it by 2 and
            // 3. Type 4 leaves the price alone and pays 2 per held card of that company, 4 for a
            // double.
            switch (cardsForecast[i].forecastType)
            {
                case 1:
                    companyValue[cardsCompany[i].company - 1] += 1;
                    break;
                case 2:
                    companyValue[cardsCompany[i].company - 1] += 2;
                    break;
                case 3:
                    companyValue[cardsCompany[i].company - 1] += 4;
                    break;
                case 4:
                    for (int j = 0; j < playerBeans.Count; j++)
                    {
                        var player = playerBeans[j];
                        for (int o = 0; o < player.playerStockCards.Count; o++)
                        {
                            var card1 = player.playerStockCards[o];
                            if (card1.company == card.company)
                            {
                                player.money += 2;
                                if (card1.isDouble)
                                {
                                    player.money += 2;
                                }
                            }
                        }
                    }

                    break;
                case 5:
                    companyValue[cardsCompany[i].company - 1] -= 2;
                    break;
                case 6:
                    companyValue[cardsCompany[i].company - 1] -= 3;
                    break;
            }
        }

        //物价涨跌
        for (int i = 0; i < companyValue.Count; i++)
        {
            if (companyValue[i] <= 0)
            {
                var cardBeans = new List<Stockpile_CardBean>();
                for (int j = 0; j < playerBeans.Count; j++)
                {
                    var player = playerBeans[j];
                    if (player.playerStockCards.Count > 0)
                    {
                        for (int o = 0; o < player.playerStockCards.Count; o++)
                        {
                            var card = player.playerStockCards[o];
                            if (card.company - 1 == i)
                            {
                                cardBeans.Add(card);
                            }
                        }
                    }

                    if (cardBeans.Count > 0)
                    {
                        for (int o = 0; o < cardBeans.Count; o++)
                        {
                            player.playerStockCards.Remove(cardBeans[o]);
                        }
                    }
                }
            }

            if (companyValue[i] >= 11)
            {
                for (int j = 0; j < playerBeans.Count; j++)
                {
                    for (int o = 0; o < playerBeans[j].playerStockCards.Count; o++)
                    {
                        var card = playerBeans[j].playerStockCards[o];
                        if (card.company - 1 == i)
                        {
                            if (card.isDouble)
                            {
                                playerBeans[j].money += 10;
                            }
                            else
                            {
                                card.isDouble = true;
                            }
                        }
                    }
                }
            }

            if (companyValue[i] <= 0)
            {
                companyValue[i] = 5;
            }
            else if (companyValue[i] > 11)
            {
                companyValue[i] = companyValue[i] - 11 + 6;
            }
            else if (companyValue[i] == 11 || companyValue[i] == 12)
            {
                companyValue[i] = 6;
            }
        }

        // The settled prices are sent alone as code 9.
        SendMessage(JsonMapper.ToJson(new AlvaraBaseMessageBean()
        {
            fromserver = true,
            code = 9,
            body = JsonMapper.ToJson(new Stockpile_GameDataBean()
            {
                companyValue = companyValue
            })
        }));
    }

    //一轮结束，初始化数据
    private void initNewRound()
    {
        for (int i = 0; i < playerBeans.Count; i++)
        {
            var player = playerBeans[i];
            player.playerActionCards.Clear();
            player.playerStartActionCards.Clear();
            player.playerCompanyCards.Clear();
            player.playerForecastCards.Clear();
        }

        var datas = new Stockpile_Datas();

        //角色牌洗牌
        cardsCompany = new List<Stockpile_CardBean>();
        // Unlike InitGameData, one RandomChange pass is used here for each deck.
        cardsCompany = RandomChange(datas.cardsCompany);

        //预测牌洗牌
        cardsForecast = new List<Stockpile_CardBean>();
        cardsForecast = RandomChange(datas.cardsForecast);

        // Company and forecast cards are redealt after 2 and function cards after 12, so slots and
        // start hands are refilled before step 6 returns.
        Delay(2f, () =>
        {
            sendCompanyCards();
            sendForecastCards();
        });
        Delay(12f, () => { sendFunctionCards(); });
    }


    /// <summary>
    /// Totals the held stock cards for the closing delay and sends per-seat stock values as code
    /// 11. It runs after showShareHolders, which fills playerStockpileValue.
    /// </summary>
    private void showPlayersCards()
    {
        countPlayerCardsNum();
        var bean = new Stockpile_GameDataBean();
        if (playerStockpileValue.Count > 0)
        {
            bean.playerStockpileValue.AddRange(playerStockpileValue);
        }

        SendMessage(JsonMapper.ToJson(new AlvaraBaseMessageBean()
        {
            fromserver = true,
            code = 11,
            body = JsonMapper.ToJson(bean)
        }));
    }

    /// <summary>
    /// Adds stock worth to money, counts units per company, then pays majority bonuses.
    /// countShareHolder reads the counts filled by countPlayerStockpileCount, so the order matters.
    /// The holder map goes out as code 10.
    /// </summary>
    private void showShareHolders()
    {
        countPlayerStockpileValue();
        countPlayerStockpileCount();
        countShareHolder();
        var bean = new Stockpile_GameDataBean();
        // An empty map is not assigned, so the bean is sent with its own default.
        if (shareHolderDic_master.Count > 0)
        {
            bean.shareHolderDic = shareHolderDic_master;
        }

        SendMessage(JsonMapper.ToJson(new AlvaraBaseMessageBean()
        {
            fromserver = true,
            code = 10,
            body = JsonMapper.ToJson(bean)
        }));
    }

    /// <summary>
    /// Adds into the field without resetting it, so a second call would double the total.
    /// </summary>
    private void countPlayerCardsNum()
    {
        for (int i = 0; i < playerBeans.Count; i++)
        {
            var player = playerBeans[i];
            allPlayerStockpileCardsCount += player.playerStockCards.Count;
        }
    }

    /// <summary>
    /// Adds each player's units per company, with a double card counting twice, into the counters
    /// that countShareHolder reads. These counters were zeroed by countPlayerMostStockpileId.
    /// </summary>
    private void countPlayerStockpileCount()
    {
        for (int i = 0; i < playerBeans.Count; i++)
        {
            var player = playerBeans[i];
            if (player.playerStockCards.Count > 0)
            {
                for (int j = 0; j < player.playerStockCards.Count; j++)
                {
                    var card = player.playerStockCards[j];
                    switch (card.company)
                    {
                        case 1:
                            player.playerStockpile1++;
                            break;
                        case 2:
                            player.playerStockpile2++;
                            break;
                        case 3:
                            player.playerStockpile3++;
                            break;
                        case 4:
                            player.playerStockpile4++;
                            break;
                        case 5:
                            player.playerStockpile5++;
                            break;
                        case 6:
                            player.playerStockpile6++;
                            break;
                    }

                    if (card.isDouble)
                    {
                        switch (card.company)
                        {
                            case 1:
                                player.playerStockpile1++;
                                break;
                            case 2:
                                player.playerStockpile2++;
                                break;
                            case 3:
                                player.playerStockpile3++;
                                break;
                            case 4:
                                player.playerStockpile4++;
                                break;
                            case 5:
                                player.playerStockpile5++;
                                break;
                            case 6:
                                player.playerStockpile6++;
                                break;
                        }
                    }
                }
            }
        }
    }

    //计算玩家股票价值
    private void countPlayerStockpileValue()
    {
        for (int i = 0; i < playerBeans.Count; i++)
        {
            var player = playerBeans[i];
            if (player.playerStockCards.Count > 0)
            {
                for (int j = 0; j < player.playerStockCards.Count; j++)
                {
                    var card = player.playerStockCards[j];
                    playerStockpileValue[i] += companyValue[card.company - 1];
                    if (card.isDouble)
                    {
                        playerStockpileValue[i] += (companyValue[card.company - 1]);
                    }
                }
            }

            player.money += playerStockpileValue[i];
        }
    }

    /// <summary>
    /// For companies 1 to 6 in turn, finds the highest positive unit count, lists every seat with
    /// that count under the company number, and pays 10 to a sole holder or 5 to each tied holder.
    /// Companies that nobody holds get no entry. For example, counts 3, 3 and 1 give two seats,
    /// each +5.
    /// </summary>
    private void countShareHolder()
    {
        shareHolderDic_master = new Dictionary<string, List<int>>();
        var list = new List<int>();
        var list1 = new List<int>();
        var list2 = new List<int>();
        var list3 = new List<int>();
        var list4 = new List<int>();
        var list5 = new List<int>();
        var list1Player = new List<int>();
        var list2Player = new List<int>();
        var list3Player = new List<int>();
        var list4Player = new List<int>();
        var list5Player = new List<int>();
        var list6Player = new List<int>();
        for (int i = 0; i < playerBeans.Count; i++)
        {
            if (playerBeans[i].playerStockpile1 > 0)
            {
                list.Add(playerBeans[i].playerStockpile1);
            }
        }

        if (list.Count > 0)
        {
            // After sorting high to low, list[0] is the maximum; the backward loop only removes
            // smaller values, so list[0] is unchanged.
            list.Sort();
            list.Reverse();
            var sortNum = list[0];
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] < sortNum)
                {
                    list.Remove(list[i]);
                }
            }

            foreach (var player in playerBeans)
            {
                // Seats are stored by seatNum, and the bonus loop matches players by the same
                // field.
                if (player.playerStockpile1 == list[0])
                {
                    list1Player.Add(player.seatNum);
                }
            }

            shareHolderDic_master.Add("1", list1Player);
        }

        // The key exists only when someone holds this company; more than one seat in it means a
        // tie and the smaller bonus.
        if (shareHolderDic_master.ContainsKey("1"))
        {
            if (shareHolderDic_master["1"].Count > 1)
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["1"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 5;
                    }
                }
            }
            else
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["1"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 10;
                    }
                }
            }
        }

        for (int i = 0; i < playerBeans.Count; i++)
        {
            if (playerBeans[i].playerStockpile2 > 0)
            {
                list1.Add(playerBeans[i].playerStockpile2);
            }
        }

        if (list1.Count > 0)
        {
            list1.Sort();
            list1.Reverse();
            var sortNum = list1[0];
            for (var i = list1.Count - 1; i >= 0; i--)
            {
                if (list1[i] < sortNum)
                {
                    list1.Remove(list1[i]);
                }
            }

            foreach (var player in playerBeans)
            {
                if (player.playerStockpile2 == list1[0])
                {
                    list2Player.Add(player.seatNum);
                }
            }

            shareHolderDic_master.Add("2", list2Player);
        }

        if (shareHolderDic_master.ContainsKey("2"))
        {
            if (shareHolderDic_master["2"].Count > 1)
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["2"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 5;
                    }
                }
            }
            else
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["2"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 10;
                    }
                }
            }
        }

        for (int i = 0; i < playerBeans.Count; i++)
        {
            if (playerBeans[i].playerStockpile3 > 0)
            {
                list2.Add(playerBeans[i].playerStockpile3);
            }
        }

        if (list2.Count > 0)
        {
            list2.Sort();
            list2.Reverse();
            var sortNum = list2[0];
            for (var i = list2.Count - 1; i >= 0; i--)
            {
                if (list2[i] < sortNum)
                {
                    list2.Remove(list2[i]);
                }
            }

            foreach (var player in playerBeans)
            {
                if (player.playerStockpile3 == list2[0])
                {
                    list3Player.Add(player.seatNum);
                }
            }

            shareHolderDic_master.Add("3", list3Player);
        }

        if (shareHolderDic_master.ContainsKey("3"))
        {
            if (shareHolderDic_master["3"].Count > 1)
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["3"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 5;
                    }
                }
            }
            else
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["3"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 10;
                    }
                }
            }
        }

        for (int i = 0; i < playerBeans.Count; i++)
        {
            if (playerBeans[i].playerStockpile4 > 0)
            {
                list3.Add(playerBeans[i].playerStockpile4);
            }
        }

        if (list3.Count > 0)
        {
            list3.Sort();
            list3.Reverse();
            var sortNum = list3[0];
            for (var i = list3.Count - 1; i >= 0; i--)
            {
                if (list3[i] < sortNum)
                {
                    list3.Remove(list3[i]);
                }
            }

            foreach (var player in playerBeans)
            {
                if (player.playerStockpile4 == list3[0])
                {
                    list4Player.Add(player.seatNum);
                }
            }

            shareHolderDic_master.Add("4", list4Player);
        }

        if (shareHolderDic_master.ContainsKey("4"))
        {
            if (shareHolderDic_master["4"].Count > 1)
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["4"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 5;
                    }
                }
            }
            else
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["4"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 10;
                    }
                }
            }
        }

        for (int i = 0; i < playerBeans.Count; i++)
        {
            if (playerBeans[i].playerStockpile5 > 0)
            {
                list4.Add(playerBeans[i].playerStockpile5);
            }
        }

        if (list4.Count > 0)
        {
            list4.Sort();
            list4.Reverse();
            var sortNum = list4[0];
            for (var i = list4.Count - 1; i >= 0; i--)
            {
                if (list4[i] < sortNum)
                {
                    list4.Remove(list4[i]);
                }
            }

            foreach (var player in playerBeans)
            {
                if (player.playerStockpile5 == list4[0])
                {
                    list5Player.Add(player.seatNum);
                }
            }

            shareHolderDic_master.Add("5", list5Player);
        }

        if (shareHolderDic_master.ContainsKey("5"))
        {
            if (shareHolderDic_master["5"].Count > 1)
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["5"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 5;
                    }
                }
            }
            else
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["5"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 10;
                    }
                }
            }
        }

        for (int i = 0; i < playerBeans.Count; i++)
        {
            if (playerBeans[i].playerStockpile6 > 0)
            {
                list5.Add(playerBeans[i].playerStockpile6);
            }
        }

        if (list5.Count > 0)
        {
            list5.Sort();
            list5.Reverse();
            var sortNum = list5[0];
            for (var i = list5.Count - 1; i >= 0; i--)
            {
                if (list5[i] < sortNum)
                {
                    list5.Remove(list5[i]);
                }
            }

            foreach (var player in playerBeans)
            {
                if (player.playerStockpile6 == list5[0])
                {
                    list6Player.Add(player.seatNum);
                }
            }

            shareHolderDic_master.Add("6", list6Player);
        }

        if (shareHolderDic_master.ContainsKey("6"))
        {
            if (shareHolderDic_master["6"].Count > 1)
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["6"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 5;
                    }
                }
            }
            else
            {
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    if (shareHolderDic_master["6"].Contains(playerBeans[i].seatNum))
                    {
                        playerBeans[i].money += 10;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Joins the values with a space after each: [1, 2] gives "1 2 ".
    /// </summary>
    private string numListToString(List<int> list)
    {
        string data = "";
        foreach (var i in list)
        {
            data += i.ToString() + " ";
        }

        return data;
    }

    /// <summary>
    /// Writes one line per key, as the key, a colon and the values from numListToString.
    /// </summary>
    private string mapToString(Dictionary<string, List<int>> dic)
    {
        string data = "";
        foreach (var keyValue in dic)
        {
            data += keyValue.Key + ":" + numListToString(keyValue.Value) + "\n";
        }

        return data;
    }

    #endregion
}
