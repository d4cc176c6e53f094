using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 领土 game-server messages (7xx; the client sends 702 play, 703 buy, 706 play all coins, 708 a
/// card's effect, 709 give up, 710 recover, 712 end turn). Like the Avalon and MillionsOfDollars
/// handlers, messages run one at a time: a handler ends with MessageEndCallback, and messages that
/// arrive meanwhile wait in order. A buy (703) moves the bought card through
/// Dominion_Animation.Recv_MAIPAI; a data sync (710) keeps the table's data for
/// Dominion_GameProcedure to build from. Codes with no handler here finish at once.
/// Chosen, as no code or record names them: the server answers each client code with the same
/// code (702 a play, 703 a buy, 706 the coins, 708 an effect's outcome, 712 the next turn), and
/// deals with 701; their bodies use the sync's field names (allPlayerData, NowActionUserid,
/// actionNum, buyNum, goldNum, the supply piles) and the fields the client sends (userid,
/// cardcode, qipais, yichupais), plus the chosen fields read in PlayEffects. The game over is the
/// games' shared 125, its body (chosen) the rounds and the seconds played (useStep, useTime, as
/// Gizmos' and Stockpile's) and the PlayerGameResult list (players).
/// </summary>
public class NetRecvMsgDominion : NetRecvMsgBase
{
    public const int CODE_FAPAI = 701;      // chosen: the deal
    public const int CODE_DAPAI = 702;      // chosen: a play, as the client's 702
    public const int CODE_MAIPAI = 703;
    public const int CODE_DAJIN = 706;      // chosen: the coins played, as the client's 706
    public const int CODE_ZHIXING = 708;    // chosen: an effect's outcome, as the client's 708
    public const int CODE_RECOVER = 710;
    public const int CODE_OVERTURN = 712;   // chosen: the next turn, as the client's 712
    public const int CODE_GAMEOVER = 125;   // chosen: {"useStep":rounds,"useTime":seconds,"players":[the results in their ranking, a giver last]}, as the games' shared 125

    private Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();
    private bool bmessageIsExecutting = false;

    /// <summary>
    /// Sets the mode for the table about to load and clears the last game's data.
    /// </summary>
    public static void ResetBeforeLoadDominion(Dominion_RunMode mode)
    {
        Dominion_Data.Instance().ResetData();
        Dominion_Data.runMode = mode;
    }

    /// <summary>
    /// Drops queued messages; called when the table closes.
    /// </summary>
    public void Reset()
    {
        messageQueue.Clear();
        bmessageIsExecutting = false;
    }

    public void MessageEndCallback()
    {
        bmessageIsExecutting = false;
        if (messageQueue.Count != 0)
        {
            ExecuteMessage(messageQueue.Dequeue());
        }
    }

    /// <summary>Seconds a replay waits after the message: a buy plays its animation, the rest a short beat.</summary>
    public float GetReplayMessageDelayTime(string msg)
    {
        return JsonMapper.ToObject<MessageBaseBean>(msg).code == CODE_MAIPAI ? 2f : 1f;
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (!bmessageIsExecutting)
        {
            ExecuteMessage(msg);
        }
        else
        {
            messageQueue.Enqueue(msg);
        }
    }

    private void ExecuteMessage(MessageBaseBean msg)
    {
        bmessageIsExecutting = true;
        Dominion_Animation anim = FindAnimation();
        if (anim == null && msg.code != CODE_RECOVER && msg.code != (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_DATA_SYNC)
        {
            MessageEndCallback();
            return;
        }
        switch (msg.code)
        {
            case CODE_FAPAI:
                RecoverData(msg, false);
                break;
            case CODE_MAIPAI:
                {
                    JsonData data = JsonMapper.ToObject(msg.body);
                    int cardcode = (int)data["cardcode"];
                    TakeFromPile(data, cardcode);
                    SetData(data);
                    anim.Recv_MAIPAI(msg.body, () => AfterAction(anim, data));
                }
                break;
            case CODE_DAPAI:
                {
                    JsonData data = JsonMapper.ToObject(msg.body);
                    SetData(data);
                    int userid = Int(data, "userid");
                    int cardcode = (int)data["cardcode"];
                    Action next = () => PlayEffects(anim, data, userid, cardcode);
                    if (IsLocalPlayer(userid))
                        anim.ReducePlayerCardWithCount(userid, 1, next);   // the card left the hand when it was tapped
                    else
                    {
                        if (!IsViewed(userid)) anim.ReducePlayerCardWithCount(userid, 1);
                        anim.DaPaiWatch(cardcode, userid, next);
                    }
                }
                break;
            case CODE_DAJIN:
                {
                    JsonData data = JsonMapper.ToObject(msg.body);
                    SetData(data);
                    int userid = Int(data, "userid");
                    List<int> coins = Ints(data, "cardcodes");
                    if (NetManager.Instance().CheckIsSelf(userid)) Dominion_Data.Instance().isEndAction = true;
                    // The player's own coins all leave the hand at once (PlayAllCoins, as the
                    // button's 706 asks); another player's show on the table through DaPaiWatch.
                    if (IsLocalPlayer(userid))
                    {
                        anim.ReducePlayerCardWithCount(userid, coins.Count);
                        anim.PlayAllCoins(() => AfterAction(anim, data));
                    }
                    else
                    {
                        if (!IsViewed(userid)) anim.ReducePlayerCardWithCount(userid, coins.Count);
                        anim.DaPaiWatch(coins, userid, () => AfterAction(anim, data));
                    }
                }
                break;
            case CODE_ZHIXING:
                {
                    JsonData data = JsonMapper.ToObject(msg.body);
                    SetData(data);
                    PlayEffects(anim, data, Int(data, "userid"), Int(data, "cardcode"));
                }
                break;
            case CODE_OVERTURN:
                ChangeTurn(anim, JsonMapper.ToObject(msg.body));
                break;
            case CODE_GAMEOVER:
                GameOver(anim, JsonMapper.ToObject(msg.body));
                break;
            case CODE_RECOVER:
            case (int)MessageBaseBean.MSG_CODE.MSG_MOBILE_DATA_SYNC:   // DataSync hands the sync on with its own code
                RecoverData(msg, true);
                break;
            default:
                MessageEndCallback();
                break;
        }
    }

    /// <summary>
    /// Keeps the snapshot's supply piles and players; the table is then built from them
    /// (Dominion_GameProcedure.InitUI / Recv_InitGameData): a sync (recover) is laid out at once,
    /// a deal (701) deals the viewed player's hand and calls back when dealt.
    /// </summary>
    private void RecoverData(MessageBaseBean msg, bool recover)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        Dominion_Data gameData = Dominion_Data.Instance();
        SetData(data);
        // The turn is open to this client when the acting player is this user (StartTurn then
        // offers the hand and the buttons); a watcher or a replay never acts.
        gameData.isOpenInteraction = IsLocalPlayer(gameData.NowActionUserid);
        gameData.isRecoverGame = recover;

        GameObject canvas = GameObject.Find("Canvas");
        Dominion_GameProcedure procedure = canvas != null ? canvas.GetComponent<Dominion_GameProcedure>() : null;
        Dominion_Animation anim = FindAnimation();
        bool built = anim == null || anim.transPurchaseRoot.childCount > 0;
        if (procedure != null)
        {
            // A recovered table is laid out at once (no deal), and that path does not call back;
            // the deal calls MessageEndCallback once the hand is dealt.
            procedure.InitUI();
        }
        if (anim != null)
        {
            RefreshInfos(anim);
            StartCountDown(anim, gameData.NowActionUserid);
        }
        if (recover || procedure == null || built)
        {
            MessageEndCallback();
        }
    }

    /// <summary>
    /// Takes the fields a message carries into Dominion_Data: the supply piles and their counts,
    /// every player's cards and score (allPlayerData), whose turn it is and its counters.
    /// </summary>
    private void SetData(JsonData data)
    {
        Dominion_Data gameData = Dominion_Data.Instance();
        if (data.Keys.Contains("actioncards")) gameData.actioncards = Ints(data, "actioncards");
        if (data.Keys.Contains("actioncardsnum")) gameData.actioncardsnum = Ints(data, "actioncardsnum");
        if (data.Keys.Contains("goldcards")) gameData.goldcards = Ints(data, "goldcards");
        if (data.Keys.Contains("goldcardsnum")) gameData.goldcardsnum = Ints(data, "goldcardsnum");
        if (data.Keys.Contains("pointcards")) gameData.pointcards = Ints(data, "pointcards");
        if (data.Keys.Contains("pointcardsnum")) gameData.pointcardsnum = Ints(data, "pointcardsnum");
        if (data.Keys.Contains("allPlayerData")) gameData.allPlayerData = JsonMapper.ToObject<List<PlayerData>>(data["allPlayerData"].ToJson());
        if (data.Keys.Contains("NowActionUserid")) gameData.NowActionUserid = (int)data["NowActionUserid"];
        if (data.Keys.Contains("actionNum")) gameData.actionNum = (int)data["actionNum"];
        if (data.Keys.Contains("buyNum")) gameData.buyNum = (int)data["buyNum"];
        if (data.Keys.Contains("goldNum")) gameData.goldNum = (int)data["goldNum"];
    }

    /// <summary>
    /// A card's effect as the server tells it (the answer to a play, 702, or its outcome, 708), one
    /// step after another: cards drawn (chouPais), discarded (qipais) or trashed (yichupais) by
    /// userid, a card gained (gaincard, to the hand when gaintohand is 1), a card revealed by the
    /// vassal (fanpaicardcode, isaction), the bandit's reveal (banditcards: userid to codes), the
    /// moats shown (moatuserids), then the choice the card asks of this client: of its acting
    /// player a discard of canselectnum hand cards, a gain costing up to maxcost, the vassal's
    /// action card to play or not (isaction 1), a trash of up to canremovenum hand cards, the
    /// throne room's card (wangzuo 1) or the library's reveal (librarycards), of a player it
    /// attacks (attackeduserids) the reaction first when it holds one (reactuserids), then the
    /// attack's own choice. All these field names are chosen.
    /// </summary>
    private void PlayEffects(Dominion_Animation anim, JsonData data, int userid, int cardcode)
    {
        Dominion_Data gameData = Dominion_Data.Instance();
        bool viewed = IsViewed(userid);
        List<Action<Action>> steps = new List<Action<Action>>();
        List<int> qipais = Ints(data, "qipais");
        List<int> yichupais = Ints(data, "yichupais");
        List<int> chouPais = Ints(data, "chouPais");
        Dominion_TempController temp = anim.transTempRoot.GetComponent<Dominion_TempController>();
        if (qipais.Count > 0)
        {
            if (viewed && anim.transTempRoot.childCount > 0) steps.Add(next => temp.RemoveTempCard(anim.transAbandonRoot, next));
            else if (viewed) steps.Add(next => temp.ShowTempCardForWatch(qipais, anim.transAbandonRoot, 1f, true, next));
            else steps.Add(next => anim.ReduceWithListAndType(userid, qipais, Dominion_Animation.ReduceType.Qi_Pai, next));
            steps.Add(next => { anim.transAbandonRoot.GetComponent<Dominion_AbandonController>().ChangeTopImage(userid); anim.ChangeAbandonCardWithUserid(userid, next); });
        }
        // 114 and 123 trashed their card when it was confirmed (Send_QUERENYICHU).
        if (yichupais.Count > 0 && !(IsLocalPlayer(userid) && (cardcode == 114 || cardcode == 123)))
        {
            if (viewed && anim.transTempRoot.childCount > 0) steps.Add(next => temp.RemoveTempCard(anim.transDestroyRoot, next));
            else if (viewed) steps.Add(next => temp.ShowTempCardForWatch(yichupais, anim.transDestroyRoot, 1f, false, next));
            else steps.Add(next => anim.ReducePlayerCardWithCount(userid, yichupais.Count, next));
        }
        if (chouPais.Count > 0)
        {
            if (viewed) steps.Add(next => anim.ChouPai(chouPais, next, null, userid));
            else steps.Add(next => anim.AddPlayerDefaultTypeCardWithCount(userid, chouPais.Count, next));
        }
        int gaincard = Int(data, "gaincard");
        if (gaincard > 0)
        {
            TakeFromPile(data, gaincard);
            Transform pile = anim.GetCardTrans(gaincard);
            // The card flies from the pile into the hand (ChouPai); the pile's count follows the data
            // (TakeFromPile, RefreshGameCardsNum), as GetCardToHand would lower it a second time.
            if (viewed && pile != null && Int(data, "gaintohand") == 1) steps.Add(next => anim.ChouPai(new List<int> { gaincard }, next, pile, userid));
            else if (viewed && pile != null) steps.Add(next => anim.LinearMoveCard(pile, anim.transAbandonRoot, true, true, 0.5f, () =>
            {
                anim.transAbandonRoot.GetComponent<Dominion_AbandonController>().ChangeTopImage(userid);
                next();
            }));
            else steps.Add(next => anim.AddPlayerSingleCardWithCode(userid, gaincard, next));
            steps.Add(next => { anim.RefreshGameCardsNum(); next(); });
        }
        int fanpai = Int(data, "fanpaicardcode");
        if (fanpai > 0 && viewed)
        {
            int isAction = IsLocalPlayer(userid) ? Int(data, "isaction") : 0;
            steps.Add(next => anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().ShowVassalCard(fanpai, isAction, next));
        }
        if (data.Keys.Contains("banditcards"))
        {
            foreach (string key in data["banditcards"].Keys)
            {
                int target = int.Parse(key);
                List<int> cards = Ints(data["banditcards"], key);
                int index = Dominion_Data.GetPlayerIndex(target);
                if (index >= 0) steps.Add(next => anim.PlayerShowBanditCard(cards, target, index, next));
            }
        }
        foreach (int target in Ints(data, "moatuserids"))
        {
            steps.Add(next => anim.ShowMoatCardAtPlayer(target, next));
        }
        RunSteps(steps, 0, () =>
        {
            Dominion_UIRootController ui = anim.transUIRoot.GetComponent<Dominion_UIRootController>();
            bool choice = false;
            if (IsLocalPlayer(userid) && userid == gameData.NowActionUserid && cardcode > 0)
            {
                gameData.zhixingCardCode = cardcode;
                if (data.Keys.Contains("canselectnum"))
                {
                    // A discard: the hand's cards are picked into the temp area, then QueRenQiDiao.
                    choice = true;
                    gameData.canSelectCardNum = (int)data["canselectnum"];
                    anim.transTempRoot.GetComponent<Dominion_TempController>().tempCardCount = 0;
                    anim.handCtrl.generalHandCardStatus = HandCardStatus.QiPai;
                    anim.handCtrl.HandCardStatus = HandCardStatus.QiPai;
                    ui.ChangeButtons(Buttons.QueRenQiDiao);
                    ui.ChangeHandAndTempMaskImgActive(true);
                }
                else if (data.Keys.Contains("maxcost"))
                {
                    // A gain: the piles up to maxcost answer a tap with the buy message.
                    choice = true;
                    gameData.cardAddGoldNum = (int)data["maxcost"];
                    anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
                    ui.ChangeButtons();
                    anim.RefreshBuyCardForGameCard(gameData.cardAddGoldNum);
                }
                else if (Int(data, "isaction") == 1)
                {
                    choice = true;   // the vassal's card: Send_DACHUXINGDONGKA or Send_BUDACHU
                    ui.ChangeButtons(Buttons.DaChuXingDongKa, Buttons.BuDaChu);
                }
                else if (data.Keys.Contains("canremovenum"))
                {
                    // A trash: up to canremovenum hand cards are picked into the temp area in the
                    // card's hand state (112 QianZhuang, 123 KuangKeng, the others YiChu), then
                    // Send_QUERENYICHU trashes them (114 and 123 then offer the gain) or Send_BUYICHU ends it.
                    choice = true;
                    gameData.canSelectCardNum = (int)data["canremovenum"];
                    temp.tempCardCount = 0;
                    HandCardStatus state = cardcode == 112 ? HandCardStatus.QianZhuang : cardcode == 123 ? HandCardStatus.KuangKeng : HandCardStatus.YiChu;
                    anim.handCtrl.generalHandCardStatus = state;
                    anim.handCtrl.HandCardStatus = state;
                    ui.ChangeButtons(Buttons.QueRenYiChu, Buttons.BuYiChu);
                    ui.ChangeHandAndTempMaskImgActive(true);
                }
                else if (Int(data, "wangzuo") == 1)
                {
                    // The throne room: an action card tapped in WangZuo is played (702) with
                    // iswangzuo, and the server plays it twice; Send_BUFADONGJINENG plays none.
                    choice = true;
                    gameData.iswangzuo = true;
                    anim.handCtrl.HandCardStatus = HandCardStatus.WangZuo;
                    ui.ChangeButtons(Buttons.BuFaDongJiNeng);
                }
                else if (data.Keys.Contains("librarycards"))
                {
                    // Card 121: the deck's top cards, revealed one by one (LibraryGetCard): an action
                    // card waits for Send_BAOLIU / Send_TIAOGUO. The loop stops when the kept cards
                    // and the hand make 8, so the answer's hand (allPlayerData) is the one before the
                    // play, the played card in it: seven in hand. A deck run out (isover) is answered
                    // with the next cards.
                    choice = true;
                    gameData.libraryReadyCardList.AddRange(Ints(data, "librarycards"));
                    anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
                    ui.ChangeButtons();
                    anim.LibraryGetCard();
                }
            }
            int self = NetManager.Instance().userData.userid;
            if (Ints(data, "attackeduserids").Contains(self) && IsLocalPlayer(self))
            {
                // The attack's own choice, as not showing a reaction opens it; a player holding a
                // reaction card (reactuserids) is offered it first.
                gameData.zhixingCardCode = cardcode;
                if (Ints(data, "reactuserids").Contains(self))
                {
                    choice = true;
                    ui.ChangeButtons(Buttons.FaDongJiNeng, Buttons.BuFaDongJiNeng);
                }
                else ui.Send_BUFADONGJINENG();
            }
            if (choice)
            {
                RefreshInfos(anim);
                MessageEndCallback();
            }
            else AfterAction(anim, data);
        });
    }

    private void RunSteps(List<Action<Action>> steps, int index, Action done)
    {
        if (index >= steps.Count)
        {
            done();
            return;
        }
        steps[index](() => RunSteps(steps, index + 1, done));
    }

    /// <summary>
    /// After a play, the coins or a buy: the counters and scores are shown again, and the acting
    /// player (this client) gets the hand and the buttons that fit what is left of the turn.
    /// </summary>
    private void AfterAction(Dominion_Animation anim, JsonData data)
    {
        Dominion_Data gameData = Dominion_Data.Instance();
        anim.RefreshGameCardsNum();
        RefreshInfos(anim);
        if (IsLocalPlayer(gameData.NowActionUserid) && gameData.isOpenInteraction)
        {
            gameData.zhixingCardCode = 0;
            gameData.cardAddGoldNum = 0;
            gameData.iswangzuo = false;
            gameData.libraryReadyCardList.Clear();
            gameData.libraryCardList.Clear();
            gameData.libraryKeepCardCount = 0;
            anim.handCtrl.HandCardStatus = HandCardStatus.DaPai;
            anim.transUIRoot.GetComponent<Dominion_UIRootController>().ShowActionButton(gameData.NowActionPlayerData);
        }
        MessageEndCallback();
    }

    /// <summary>
    /// The turn ends (712): the played cards go to the discard pile, the player who ended it shows
    /// the new hand (dealt to the viewed player, as icons on another's seat), a watcher takes the
    /// seat it picked (WatchChangePlayer), and the next player's turn starts with its countdown.
    /// </summary>
    private void ChangeTurn(Dominion_Animation anim, JsonData data)
    {
        Dominion_Data gameData = Dominion_Data.Instance();
        Dominion_UIRootController ui = anim.transUIRoot.GetComponent<Dominion_UIRootController>();
        Dominion_GameProcedure procedure = anim.GetComponent<Dominion_GameProcedure>();
        int ended = gameData.NowActionUserid;
        ui.ClearAllCountDown();
        ui.ChangeButtons();
        anim.ClearBuyCard();
        anim.CheckRootCardAndClear();
        SetData(data);
        gameData.NowActionUserid = ended;
        int next = data.Keys.Contains("NowActionUserid") ? (int)data["NowActionUserid"] : ended;
        bool changeView = Dominion_Data.runMode == Dominion_RunMode.Watch && gameData.nextwatchUserid != gameData.watchUserid;
        anim.ClearShownCard(anim.transAbandonRoot, () =>
        {
            Action startTurn = () =>
            {
                gameData.NowActionUserid = next;
                gameData.isEndAction = false;
                gameData.TimeoutFlag = false;
                gameData.zhixingCardCode = 0;
                gameData.isOpenInteraction = IsLocalPlayer(next);
                anim.ChangeAbandonCardWithUserid(ended);
                RefreshInfos(anim);
                procedure.StartTurn();
                StartCountDown(anim, next);
                MessageEndCallback();
            };
            PlayerData endedData = gameData.GetPlayerDataWithUserid(ended);
            int handCount = endedData != null ? endedData.handCardList.Count : 0;
            if (IsViewed(ended) || changeView)
            {
                anim.ClearHandCard(() =>
                {
                    if (changeView) gameData.watchUserid = gameData.nextwatchUserid;
                    anim.transAbandonRoot.GetComponent<Dominion_AbandonController>().ChangeTopImage(changeView ? gameData.watchUserid : ended);
                    procedure.DealCards(startTurn);
                });
                anim.ClearPlayerCard(ended, () => anim.AddPlayerDefaultTypeCardWithCount(ended, handCount));
            }
            else
            {
                anim.ClearPlayerCard(ended, () => anim.AddPlayerDefaultTypeCardWithCount(ended, handCount, startTurn));
            }
        });
    }

    /// <summary>
    /// The game over (125): the table takes no more actions, the countdowns stop and the common
    /// result shows over the table in the server's order. Its continue leads on as the other
    /// games' does (CommonFunc.FinishGame online and watching, the records after a replay). The
    /// queue stays held: the game has ended.
    /// </summary>
    private void GameOver(Dominion_Animation anim, JsonData data)
    {
        List<PlayerGameResult> results = JsonMapper.ToObject<List<PlayerGameResult>>(data["players"].ToJson());
        anim.GetComponent<Dominion_GameProcedure>().CloseTurn();
        anim.transUIRoot.GetComponent<Dominion_UIRootController>().ClearAllCountDown();
        PlayerGameResult mine = results.Find(r => r.userid == NetManager.Instance().userData.userid);
        if (mine == null || mine.iswin == 1) Dominion_AudioManager.Instance().PlayVectoryMusic();   // a watcher hears the win
        else Dominion_AudioManager.Instance().PlayFailureMusic();
        bool replay = Dominion_Data.runMode == Dominion_RunMode.PlayVideo;
        CommonFunc.ShowGameOverDlg("Canvas", !replay, Int(data, "useStep"), results, Int(data, "useTime"), replay ? CommonFunc.ReturnSceneFromReplay : (Action)null);
    }

    private void RefreshInfos(Dominion_Animation anim)
    {
        anim.transUIRoot.GetComponent<Dominion_UIRootController>().UI_RefreshPlayerData();
    }

    /// <summary>The acting player's seat counts the room's turn time down (Dominion_PlayerController).</summary>
    private void StartCountDown(Dominion_Animation anim, int userid)
    {
        int index = Dominion_Data.GetPlayerIndex(userid);
        if (index < 0) return;
        Transform seat = anim.transUIRoot.Find(string.Format("Players/ImagePlayer{0}", index));
        Dominion_PlayerController player = seat.GetComponent<Dominion_PlayerController>();
        if (player == null) player = seat.gameObject.AddComponent<Dominion_PlayerController>();
        player.StartCountDown(NetManager.Instance().userData.curRoomData.timeOut, userid);
    }

    /// <summary>The pile loses the bought or gained card, unless the message sends the piles' counts.</summary>
    private void TakeFromPile(JsonData data, int cardcode)
    {
        if (data.Keys.Contains("actioncardsnum") || data.Keys.Contains("goldcardsnum") || data.Keys.Contains("pointcardsnum")) return;
        Dominion_Data gameData = Dominion_Data.Instance();
        foreach (var pile in new[] { new { codes = gameData.actioncards, nums = gameData.actioncardsnum }, new { codes = gameData.goldcards, nums = gameData.goldcardsnum }, new { codes = gameData.pointcards, nums = gameData.pointcardsnum } })
        {
            int i = pile.codes.IndexOf(cardcode);
            if (i >= 0 && i < pile.nums.Count && pile.nums[i] > 0)
            {
                pile.nums[i]--;
                return;
            }
        }
    }

    /// <summary>This client acts for userid: it is this user, seated or against the computer.</summary>
    private static bool IsLocalPlayer(int userid)
    {
        return NetManager.Instance().CheckIsSelf(userid)
            && (Dominion_Data.runMode == Dominion_RunMode.Net || Dominion_Data.runMode == Dominion_RunMode.AI);
    }

    /// <summary>The player whose hand the table shows: this user, or the one a watcher or replay follows.</summary>
    private static bool IsViewed(int userid)
    {
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
            return userid == Dominion_Data.Instance().watchUserid;
        return NetManager.Instance().CheckIsSelf(userid);
    }

    private static int Int(JsonData data, string key)
    {
        if (!data.Keys.Contains(key)) return 0;
        return data[key].IsString ? int.Parse((string)data[key]) : (int)data[key];
    }

    /// <summary>A list of card codes or userids, as an array or as the client's comma-joined string.</summary>
    private static List<int> Ints(JsonData data, string key)
    {
        List<int> list = new List<int>();
        if (!data.Keys.Contains(key) || data[key] == null) return list;
        JsonData value = data[key];
        if (value.IsString)
        {
            foreach (string part in ((string)value).Split(','))
                if (part.Trim().Length > 0) list.Add(int.Parse(part));
            return list;
        }
        for (int i = 0; i < value.Count; i++) list.Add((int)value[i]);
        return list;
    }

    private Dominion_Animation FindAnimation()
    {
        GameObject canvas = GameObject.Find("Canvas");
        return canvas != null ? canvas.GetComponent<Dominion_Animation>() : null;
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        RecvMessageInGame(message, msg);
    }

    public override void RefreshMembersInRoom()
    {
    }

    /// <summary>The sender sees the send animation, the others the receive animation, as in the other games.</summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        Dominion_Animation anim = FindAnimation();
        if (receiveGiftData == null || anim == null) return;
        Dominion_UIRootController ui = anim.transUIRoot.GetComponent<Dominion_UIRootController>();
        if (receiveGiftData.userid == NetManager.Instance().userData.userid) ui.StartDominionSendGiftAnim(receiveGiftData);
        else ui.PlayDominionGiftAnim(receiveGiftData);
    }

    public override void GameSceneLoadComplete()
    {
    }
}
