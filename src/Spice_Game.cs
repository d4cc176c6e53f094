/*
 * Runs the client side of a Spice Road match. It takes server events through the callback
 * interface, keeps local copies of the table and player data, and turns each event into panel
 * updates and animations. A typical path starts in an OnRecv handler, which closes open dialogs
 * and updates the player panels, then starts an animation whose finish callback changes the player
 * data and refreshes that player's panel. Player data and panels are matched by user id, and the
 * player list is sorted so the master player comes first, which lines it up with the panel list by
 * index. The static run mode survives scene loads and limits recovery and chat to online or watch
 * play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class Spice_Game : MonoBehaviour, INetRecvMsgSpiceRoadCallback
{
    /// <summary>
    /// Start and the message handlers call these panels without null checks, so they have to be set
    /// before Start runs; only panelSelectRobot is checked before use.
    /// </summary>
    public Spice_PanelTop panelTop = null;
    public Spice_PanelTable panelTable = null;
    public Spice_PanelActionCard panelActionCard = null;
    public Spice_PanelSpiceUpgrade panelSpiceUpgrade = null;
    public Spice_PanelSpiceOverflow panelSpiceOverflow = null;
    public Spice_PanelPlayerAcitonHint panelPlayerAcitonHint = null;
    public Spice_PanelDiscardCard panelDiscardCard = null;
    public Spice_PanelVoice panelVoice = null;
    public Spice_PanelSelectRobot panelSelectRobot = null;
    public Spice_PanelAdmitDefeat panelAdmitDefeat = null;
    /// <summary>
    /// Seat panels in display order. After InitPanelPlayerInfo, entry i shows playerDataList[i].
    /// The trimming there indexes up to entry 4, so it expects five entries whenever there are
    /// fewer players than panels.
    /// </summary>
    public List<Spice_PanelPlayer> panelPlayerList = null;

    /// <summary>
    /// Countdown seconds that GetCountDownTime returns for a room member marked offline, instead of
    /// the room's own timeout.
    /// </summary>
    public static int ACTION_TIMEOUT_OFFLINE = 10;//10秒进行操作默认值
    /// <summary>
    /// Static, so the mode set before the scene loads is still in effect here;
    /// SingleGameOverContinue puts it back to Online before returning to the hall.
    /// </summary>
    public static RunMode runMode = RunMode.Online;
    private static Spice_Game instance = null;
    /// <summary>
    /// Cleared when the app pauses in online or watch mode, or when it resumes after the game is
    /// over. Set again only after OnRecvGameDataSyn rebuilds the state for the local user.
    /// </summary>
    public static bool gameScenceFine = false;

    /// <summary>
    /// -1 means nobody is acting. It is set at the start of each action or sendback, and
    /// GetCurrentActionNo and IsMasterAction read it.
    /// </summary>
    private int currentUserid = -1;
    /// <summary>
    /// Round shown in the game-over dialog. It comes from each action-start event and from recovery
    /// data when that value is positive.
    /// </summary>
    public int roundNum = 1;

    /// <summary>
    /// Start point of the gift animation when the sender has no seat panel, for example a
    /// spectator.
    /// </summary>
    public UnityEngine.Transform watchPosition;

    /// <summary>
    /// Replaced as a whole by the server's table in the pick-card finish callbacks. Other actions
    /// keep it and only redraw from it.
    /// </summary>
    private Spice_TableData tableData;
    private List<Spice_PlayerData> playerDataList;

    /// <summary>
    /// Built ahead of time by CreateAnimSendbackSpice. While it is null, a completed sendback is
    /// applied at once with no animation.
    /// </summary>
    private Spice_AnimSendbackSpice animSendbackSpice;

    /// <summary>
    /// The player shown in the first panel. Their turns get the sound and toast, and they get the
    /// overflow panel instead of a hint.
    /// </summary>
    private int masterUserid = 0;

    /// <summary>
    /// Set on game over or on a recovery sync that reports the end. It stops OnApplicationPause
    /// from asking for recovery on resume.
    /// </summary>
    private bool isGameOver;

    /// <summary>
    /// Finds the scene object named "Game" on first use and caches its component. If the object or
    /// component is missing, it returns null and searches again on the next call.
    /// </summary>
    public static Spice_Game Instance()
    {
        if (instance == null)
        {
            GameObject go = GameObject.Find("Game");
            if (go != null)
            {
                instance = go.GetComponent<Spice_Game>();
            }
        }
        return instance;
    }

    void Awake()
    {
        // Keeps the Unity player loop running while the window is unfocused, so incoming game
        // messages keep being handled.
        Application.runInBackground = true;
        isGameOver = false;
        // Card definitions load here, before Start and before any message, because every handler
        // resolves cards through Spice_CardHelper.
        Spice_CardHelper.Instance().InitCards();
    }

    /// <summary>
    /// When an online or watch game resumes and is not over, it asks the server to resend the full
    /// game state. When it pauses or the game is over, it clears the ready flag until that resync
    /// arrives.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if(IsRunMode(RunMode.Online, RunMode.Watch))
        {
            if (!isPause && !isGameOver)
            {
                NetManager.Instance().RecoverGame();
            }
            else
            {
                gameScenceFine = false;
            }
        }
    }

    void Start()
    {
        panelTop.Init();
        InitPreforeGamePanel();
        // Invoke finds the method by its string name, so renaming PlayGameBgMusic silently stops
        // the music; the call runs one second after Start.
        Invoke("PlayGameBgMusic", 1);

        panelVoice.UpdateVoiceStates();
    }

    void PlayGameBgMusic()
    {
        Spice_AudioManager.Instance.PlayBackGroundSound();
    }


    //游戏准备阶段时，将游戏者信息呈现至界面
    void InitPreforeGamePanel()
    {
        // Watch mode is skipped, because a spectator has no room-member entry of their own to
        // preview in the first panel.
        if (IsRunMode(RunMode.Online, RunMode.Single))
        {
            if (panelPlayerList != null && panelPlayerList.Count > 0)
            {
                panelPlayerList[0].InitPreforeGame(NetManager.Instance().userData.GetCurRoomMemberData());
            }
        }
    }

    /// <summary>
    /// Resets the round and the current actor for a new match. Player panels are built right away,
    /// but the table is drawn only when the start animation hands the table back.
    /// </summary>
    public void OnRecvInitGameInfo(List<Spice_PlayerData> playerList, Spice_TableData tableData)
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_game_start");
        roundNum = 1;
        currentUserid = -1;
        
        if(IsRunMode(RunMode.Single))
        {
            panelTop.ShowBtnAdmitDefeat();
        }

        InitPanelPlayerInfo(playerList);
        new Spice_AnimGameStart(this, tableData, OnAnimGameStart).Play();
    }

    void OnAnimGameStart(Spice_TableData tableData)
    {
        InitPanelTable(tableData);
    }

    /// <summary>
    /// The second argument is false here and after each action completes; it is true only in
    /// OnRecvPlayerActionStart.
    /// </summary>
    public void InitPanelTable(Spice_TableData tableData)
    {
        this.tableData = tableData;
        panelTable.UpdateTableUI(tableData);
        panelTable.UpdateCardState(tableData, false);
    }

    public void InitPanelPlayerInfo(List<Spice_PlayerData> playerList)
    {
        playerDataList = playerList;
        if (playerDataList == null || playerDataList.Count <= 0)
        {
            return;
        }
        // Removes unused seats from the end, highest index first, so each RemoveAt leaves the
        // lower indices unchanged. Example: 3 players and 5 panels removes index 4, then index 3,
        // and keeps 3 panels. Removed panels stay gone for the rest of the scene.
        if (playerDataList.Count < panelPlayerList.Count)
        {
            if (playerDataList.Count < 5)
            {
                panelPlayerList[4].Dismiss();
                panelPlayerList.RemoveAt(4);
            }
            if (playerDataList.Count < 4)
            {
                panelPlayerList[3].Dismiss();
                panelPlayerList.RemoveAt(3);
            }
            if (playerDataList.Count < 3)
            {
                panelPlayerList[2].Dismiss();
                panelPlayerList.RemoveAt(2);
            }
        }

        //补充userdata中的数据

        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            foreach (Spice_PlayerData spicePlayerData in playerDataList)
            {
                // Copies display fields from the room roster into the matching player. Skins are
                // replaced only when the roster has some, and the inner loop stops at the first
                // matching user id.
                if (spicePlayerData.userid == roomMemberData.userid)
                {
                    if (roomMemberData.skinUrlList.Count > 0)
                    {
                        spicePlayerData.skinUrlList = new List<string>();
                        spicePlayerData.skinUrlList.AddRange(roomMemberData.skinUrlList);
                    }
                    spicePlayerData.nickName = roomMemberData.nickName;
                    spicePlayerData.seatNum = roomMemberData.seatNum;
                    spicePlayerData.iconUrl = roomMemberData.iconUrl;
                    spicePlayerData.isvip = roomMemberData.isvip;
                    break;
                }
            }
        }

        //设置发起者
        UserData userData = NetManager.Instance().userData;
        // The master is the local user if they are a room member or the game is single-player;
        // otherwise, as for a spectator, it is the first player sent by the server. It must be set
        // before sorting, because the sort moves the master to the front.
        SetMasterUserid(userData.GetIndexOfRoomMemberDataByUserID(userData.userid) >= 0 || IsRunMode(RunMode.Single) ? userData.userid : playerDataList[0].userid );

        //排序，按照玩家行动顺序（主动玩家最先行动）
        SortPlayersByActionNo();

        // Panels beyond the player count are hidden. The speaking indicator is reset on every
        // panel, shown or hidden.
        for (int i = 0; i < panelPlayerList.Count; i++)
        {
            if (i < playerDataList.Count)
            {
                panelPlayerList[i].Init(playerDataList[i]);
                panelPlayerList[i].Show();
            }
            else
            {
                //隐藏无用的PanelPlayer
                panelPlayerList[i].Dismiss();
            }

            panelPlayerList[i].UpdateSpeakStatus(false);
        }

        //对刷新的房间数据进行处理
        OnRecvFlushRoomPlayers();
    }
    
    /// <summary>
    /// Records the round and the acting user first, so panels and IsMasterAction see the new turn,
    /// then enables card interaction on the table.
    /// </summary>
    public void OnRecvPlayerActionStart(int userid, int timeout, int roundnum)
    {
        //设置回合数
        roundNum = roundnum;
        DismissPanelDialog();
        currentUserid = userid;
        panelTable.UpdateCardState(tableData, true);
        foreach (Spice_PlayerData player in playerDataList)
        {
            // Expects every player to have a seat panel, because the lookup result is used without
            // a null check.
            GetPanelPlayerByUserid(player.userid).UpdatePanelToStartAction(userid, timeout);
        }

        // Only the master's turn plays the turn sound and toast; any other player's turn shows the
        // hint panel with their nickname.
        if (userid == masterUserid)
        {
            Spice_AudioManager.Instance.PlayGame1AudioSource("music_your_turn");
            CommonFunc.ShowMessage(GetPlayerDataByUserid(userid).nickName + " 请执行动作", 0);
        }
        else
        {
            panelPlayerAcitonHint.ShowAction(GetPlayerDataByUserid(userid).nickName, "正在执行动作");
        }
    }
    /// <summary>
    /// A null action is ignored and changes nothing. Otherwise it closes dialogs, disables table
    /// cards, and starts the animation for the action id.
    /// </summary>
    public void OnRecvPlayerActionComplete(int userid, Spice_ActionData actionData)
    {
        if(actionData == null )
        {
            return;
        }
        DismissPanelDialog();
        panelTable.UpdateCardState(tableData, false);
        
        foreach (Spice_PlayerData player in playerDataList)
        {
            GetPanelPlayerByUserid(player.userid).UpdatePanelToCompleteAction(userid);
        }

        switch (actionData.actionid)
        {
            case 0://获取香料
                {
                    new Spice_AnimActionSpice(this, userid, actionData, OnAnimActionSpiceFinish).Play();
                    break;
                }
            case 1://拿取交易卡
                {
                    // The taken card's slot is found while tableData still holds the table from
                    // before the action, so the finish callback knows where to close the gap.
                    int placeIndex = tableData.traderCards.FindIndex(a => a.ID == actionData.cardid);

                    new Spice_AnimPickTraderCard(this, userid, actionData, placeIndex, null, OnAnimPickTraderCardFinish2).Play();
                    break;
                }
            case 2://回收交易卡
                {
                    new Spice_AnimRecycleTraderCard(this, userid, actionData, OnAnimRecycleTraderCard).Play();
                    break;
                }
            case 3://拿取分数卡
                {
                    // The first callback takes off the spice cost during the animation, and the
                    // second one awards the card and score.
                    int placeIndex = tableData.scoreCards.FindIndex(p => p == actionData.cardid);

                    new Spice_AnimPickScoreCard(this, userid, actionData, placeIndex, OnAnimPickScoreCardFinish1, OnAnimPickScoreCardFinish2).Play();
                    break;
                }
        }

        // Getting spice and recycling never replace tableData, so the table is redrawn from it at
        // once. Pick actions redraw later through their card-move animations.
        switch (actionData.actionid)
        {
            case 0:
            case 2:
                {
                    panelTable.UpdateTableUI(tableData);
                    break;
                }
        }
    }

    /// <summary>
    /// Adds the card to the hand, switches to the server's table, and then slides the remaining
    /// trader cards from the emptied slot.
    /// </summary>
    public void OnAnimPickTraderCardFinish2(int userid, Spice_ActionData actionData, int placeIndex)
    {
        Spice_PlayerData targetPlayer = GetPlayerDataByUserid(userid);
        Spice_PanelPlayer targetPanelPlayer = GetPanelPlayerByUserid(userid);

        targetPlayer.traderCards.Add(actionData.cardid);
        targetPanelPlayer.UpdateHandTraderCards();

        tableData = actionData.tableData;

        panelTable.PlayAnimTraderCardsMove(placeIndex, tableData);
    }

    /// <summary>
    /// The cost is read from the card's content1 as a spice group and taken from the player's
    /// stock.
    /// </summary>
    public void OnAnimPickScoreCardFinish1(int userid, Spice_ActionData actionData)
    {
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        Spice_PlayerData targetPlayer = GetPlayerDataByUserid(userid);
        Spice_PanelPlayer targetPanelPlayer = GetPanelPlayerByUserid(userid);

        //去除玩家花费掉的香料
        Spice_SpiceGroup spices = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        // Example: with 3 yellow and 2 red and a cost of 2 yellow and 1 red, 1 yellow and 1 red
        // are left. There is no check against going below zero.
        targetPlayer.spiceGroup.yellow_num -= spices.yellow_num;
        targetPlayer.spiceGroup.red_num -= spices.red_num;
        targetPlayer.spiceGroup.green_num -= spices.green_num;
        targetPlayer.spiceGroup.brown_num -= spices.brown_num;

        targetPanelPlayer.UpdateSpices(true);
    }

    public void OnAnimPickScoreCardFinish2(int userid, Spice_ActionData actionData)
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_get_score");
        //播放语音
        Spice_AudioManager.Instance.PlayCartoonGetScoreCardAudio();
        // This index has to be read before tableData is replaced further down, because it locates
        // the taken card in the old table.
        int placeIndex = tableData.scoreCards.FindIndex(a => a == actionData.cardid);
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        Spice_PlayerData targetPlayer = GetPlayerDataByUserid(userid);
        Spice_PanelPlayer targetPanelPlayer = GetPanelPlayerByUserid(userid);

        targetPlayer.scoreCards.Add(actionData.cardid);
        // The card's content2 is parsed as its point value. Int32.Parse throws FormatException if
        // the text is not an integer.
        targetPlayer.score += Int32.Parse(cardData.content2);
        targetPanelPlayer.UpdateScoreInfo();
        targetPanelPlayer.UpdateFinishedState();
        
        //设置新的tableData
        tableData = actionData.tableData;

        panelTable.PlayAnimScoreCardsMove(placeIndex, tableData);
    }

    /// <summary>
    /// Applies the spice change only for action id 0, using the card type to choose between
    /// gaining, upgrading and exchanging.
    /// </summary>
    public void OnAnimActionSpiceFinish(int userid, Spice_ActionData actionData)
    {
        Spice_PanelPlayer targetPanelPlayer = GetPanelPlayerByUserid(userid);
        Spice_PlayerData targetPlayer = GetPlayerDataByUserid(userid);
        
        Spice_SpiceGroup actionSpices;
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        Spice_SpiceGroup cardSpices = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);

        if (actionData.actionid == 0)
        {
            cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
            switch (cardData.type)
            {
                case 0://获取香料
                    {
                        targetPlayer.spiceGroup.yellow_num += cardSpices.yellow_num;
                        targetPlayer.spiceGroup.red_num += cardSpices.red_num;
                        targetPlayer.spiceGroup.green_num += cardSpices.green_num;
                        targetPlayer.spiceGroup.brown_num += cardSpices.brown_num;
                        break;
                    }
                case 2://兑换香料
                    {
                        actionSpices = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                        Spice_SpiceGroup toActionSpices = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);

                        // A transform count of zero or less counts as one exchange. Example: a
                        // card trading 2 yellow for 1 green, used 3 times, removes 6 yellow and
                        // adds 3 green.
                        int transferTimes = actionData.transformTimes > 0 ? actionData.transformTimes : 1;
                        targetPlayer.spiceGroup.yellow_num -= actionSpices.yellow_num * transferTimes;
                        targetPlayer.spiceGroup.red_num -= actionSpices.red_num * transferTimes;
                        targetPlayer.spiceGroup.green_num -= actionSpices.green_num * transferTimes;
                        targetPlayer.spiceGroup.brown_num -= actionSpices.brown_num * transferTimes;
                        targetPlayer.spiceGroup.yellow_num += toActionSpices.yellow_num * transferTimes;
                        targetPlayer.spiceGroup.red_num += toActionSpices.red_num * transferTimes;
                        targetPlayer.spiceGroup.green_num += toActionSpices.green_num * transferTimes;
                        targetPlayer.spiceGroup.brown_num += toActionSpices.brown_num * transferTimes;
                        break;
                    }
                case 1://升级香料
                    {
                        //如果是升级香料
                        foreach (Spice_UpgradeSpice upgradeSpice in actionData.upgradeSpiceGroup)
                        {
                            //先减去升级之前的香料
                            switch (upgradeSpice.fromSpiceType)
                            {
                                // Spice type ids 0 to 3 stand for yellow, red, green and brown.
                                // Each upgrade entry moves one unit, and an id outside 0 to 3
                                // leaves that half unchanged.
                                case 0:
                                    targetPlayer.spiceGroup.yellow_num--;
                                    break;
                                case 1:
                                    targetPlayer.spiceGroup.red_num--;
                                    break;
                                case 2:
                                    targetPlayer.spiceGroup.green_num--;
                                    break;
                                case 3:
                                    targetPlayer.spiceGroup.brown_num--;
                                    break;
                            }

                            //然后增加升级之后的香料
                            switch (upgradeSpice.toSpiceType)
                            {
                                case 0:
                                    targetPlayer.spiceGroup.yellow_num++;
                                    break;
                                case 1:
                                    targetPlayer.spiceGroup.red_num++;
                                    break;
                                case 2:
                                    targetPlayer.spiceGroup.green_num++;
                                    break;
                                case 3:
                                    targetPlayer.spiceGroup.brown_num++;
                                    break;
                            }
                        }
                        break;
                    }
            }
            // The panel is redrawn once, after every change for the card type has been applied.
            targetPanelPlayer.UpdateSpices(true);
        }
    }

    /// <summary>
    /// All played trader cards go back to the hand, appended after the cards already held, and the
    /// played pile is emptied.
    /// </summary>
    public void OnAnimRecycleTraderCard(int userid, Spice_ActionData actionData)
    {
        Spice_PlayerData targetPlayer = GetPlayerDataByUserid(userid);
        Spice_PanelPlayer targetPanelPlayer = GetPanelPlayerByUserid(userid);

        targetPlayer.traderCards.AddRange(targetPlayer.usedTraderCards);
        targetPlayer.usedTraderCards.Clear();
        targetPanelPlayer.UpdateHandTraderCards();
        targetPanelPlayer.UpdateUsedTraderCards();
    }

    //玩家开始退还香料
    public void OnRecvPlayerSendbackSpiceStart(int userid, Spice_SpiceGroup beforeSendBackSpice, int timeout)
    {
        // The master gets the overflow panel with the spices held before returning; every other
        // player shows as returning in the hint panel.
        DismissPanelDialog();

        foreach (Spice_PlayerData player in playerDataList)
        {
            GetPanelPlayerByUserid(player.userid).UpdatePanelToStartSendbackSpice(userid, timeout);
        }

        currentUserid = userid;
        if (userid == masterUserid)
        {
            panelSpiceOverflow.Show(beforeSendBackSpice);
            
        }
        else
        {
            panelPlayerAcitonHint.ShowAction(GetPlayerDataByUserid(userid).nickName, "正在退还礼物");
        }
    }
    //玩家完成退还香料
    public void OnRecvPlayerSendbackSpiceComplete(int userid, Spice_SpiceGroup spiceGroup)
    {
        DismissPanelDialog();

        foreach (Spice_PlayerData player in playerDataList)
        {
            GetPanelPlayerByUserid(player.userid).UpdatePanelToCompleteSendbackSpice(userid);
        }

        // If an animation was built in advance, the spice update waits for its callback; otherwise
        // it is applied at once.
        if (animSendbackSpice != null)
        {
            animSendbackSpice.Play(this, userid, spiceGroup, OnAnimSendbackSpiceFinish);
        }
        else
        {
            OnAnimSendbackSpiceFinish(userid, spiceGroup);
        }
    }

    public void OnAnimSendbackSpiceFinish(int userid, Spice_SpiceGroup spiceGroup)
    {
        // The server's group replaces the player's spices as a whole, not as a change.
        GetPlayerDataByUserid(userid).spiceGroup = spiceGroup;
        GetPanelPlayerByUserid(userid).UpdatePlayerInfo();
    }

    //游戏结束
    public void OnRecvGameOver(List<Spice_PlayerResultClient> playerResultList)
    {
        // Null or empty results return early, so isGameOver stays unchanged in that case.
        if (playerResultList == null || playerResultList.Count <= 0)
        {
            return;
        }
        isGameOver = true;
        DismissPanelDialog();
        StopAllPlayersCountDown();

        List<PlayerGameResult> gameResultList = new List<PlayerGameResult>();
        if(playerDataList != null)
        {
            // Adds the nickname and first skin URL from local player data to each result. A player
            // with no skins keeps whatever avatar URL the server sent.
            foreach (Spice_PlayerData spicePlayerData in playerDataList)
            {
                foreach (Spice_PlayerResultClient spicePlayerResult in playerResultList)
                {
                    if(spicePlayerResult.userid == spicePlayerData.userid)
                    {
                        spicePlayerResult.nickname = spicePlayerData.nickName;
                        if(spicePlayerData.skinUrlList.Count <= 0)
                        {
                            break;
                        }
                        spicePlayerResult.avatarUrl = spicePlayerData.skinUrlList[0];
                        break;
                    }
                }
            }
        }

        foreach (Spice_PlayerResultClient recvResult in playerResultList)
        {
            PlayerGameResult playerGameResult = new PlayerGameResult();
            playerGameResult.userid = recvResult.userid;
            playerGameResult.addGold = recvResult.addGold;
            playerGameResult.addStanding = recvResult.addStanding;
            playerGameResult.addExp = recvResult.addExp;
            playerGameResult.avatarUrl = recvResult.avatarUrl;

            playerGameResult.nickname = recvResult.nickname;
            playerGameResult.score = recvResult.score;
            playerGameResult.iswin = recvResult.iswin;

            gameResultList.Add(playerGameResult);
        }

        // Buttons in the dialog can be clicked only in online mode.
        bool btnClickable = IsRunMode(RunMode.Online);
        StartCoroutine(PlayAnimAddScoreFromSpice(btnClickable, gameResultList));

    }

    /// <summary>
    /// Plays each panel's score-from-spice animation in action order and waits for each one to
    /// finish, then plays the win or lose sound for the master, where iswin 1 or 2 counts as a win,
    /// and opens the dialog.
    /// </summary>
    public System.Collections.IEnumerator PlayAnimAddScoreFromSpice(bool btnClickable, List<PlayerGameResult> gameResultList)
    {
        for (int i = 0; i < playerDataList.Count; i++)
        {
            // Expects action numbers 0 through count-1; a missing number makes the lookup return
            // null.
            Spice_PanelPlayer panelPlayer = GetPanelPlayerByActionNo(i);
            yield return panelPlayer.AnimAddScoreFromSpiceStart();
        }

        foreach (PlayerGameResult gameResult in gameResultList)
        {
            if (gameResult.userid == masterUserid)
            {
                Spice_AudioManager.Instance.PlayGame1AudioSource((gameResult.iswin == 1 || gameResult.iswin == 2) ? "music_win" : "music_lose");
            }
        }

        if(runMode == RunMode.Single)
        {
            CommonFunc.ShowGameOverDlg("/Canvas", btnClickable, roundNum, gameResultList, 0/* 0游戏类型 */, SingleGameOverContinue);
        }
        else
        {
            CommonFunc.ShowGameOverDlg("/Canvas", btnClickable, roundNum, gameResultList, 0/* 0游戏类型 */, null);
        }
        yield return null;
    }
    
    //单机游戏结束，重新开始的委托函数
    public void SingleGameOverContinue()
    {
        // The mode is reset before leaving, so the next game defaults to online.
        runMode = RunMode.Online;
        NetManager.Instance().RequestLeaveRoom();
        SceneManager.LoadScene("Hall");
    }

    public void OnRecvGameDataSyn(int userid, Spice_GameRecoverData recoverData)
    {
        // A sync without the table or the players is dropped completely, including any game-over
        // flag it carries.
        if(recoverData == null || recoverData.tableData == null ||recoverData.playerDataList == null)
        {
            return;
        }
        
        // Marks a finished game so a later resume does not ask for recovery again; the board is
        // still rebuilt below.
        if(recoverData.nowMsgCode == 125)//游戏结束
        {
            isGameOver = true;
        }

        panelTop.Init();
        DismissPanelDialog();

        // Only a sync addressed to the local user rebuilds the state; syncs for other user ids
        // change nothing after the dialogs close.
        if (userid == NetManager.Instance().userData.userid)
        {
            currentUserid = recoverData.currentPlayerId;
            tableData = recoverData.tableData;

            // A recovery round of zero or less keeps the current round number.
            if(recoverData.roundNum > 0)
            {
                roundNum = recoverData.roundNum;
            }
            InitPanelPlayerInfo(recoverData.playerDataList);
            InitPanelTable(recoverData.tableData);
            // All timers stop first; for codes 302 and 304 the replayed start event then starts
            // the current player's timer again with the time left.
            foreach (Spice_PlayerData spicePlayer in playerDataList)
            {
                GetPanelPlayerByUserid(spicePlayer.userid).StopCountDown();
            }

            switch (recoverData.nowMsgCode)
            {
                case 302://开始执行动作
                {
                    OnRecvPlayerActionStart(recoverData.currentPlayerId, recoverData.timeLeft, recoverData.roundNum);
                    break;
                }
                case 304://开始退还香料
                {
                    // The current player's spices from the recovery data stand in as the amounts
                    // held before returning.
                    Spice_PlayerData currentPlayer = GetPlayerDataByUserid(currentUserid);
                    OnRecvPlayerSendbackSpiceStart(recoverData.currentPlayerId, currentPlayer.spiceGroup, recoverData.timeLeft);
                    break;
                }
            }

            // Marks the scene as synced only after a local rebuild.
            gameScenceFine = true;
        }
    }

    /// <summary>
    /// A data error about the local user triggers a full recovery request; errors about other users
    /// are ignored.
    /// </summary>
    public void OnRecvPlayerDataError(int userid, string dataError)
    {
        if (userid == NetManager.Instance().userData.userid)
        {
            NetManager.Instance().netSendMsg.spiceRoad.Send_RequestRecover();
        }
    }

    public void OnRecvSelectRobotStart(List<Spice_SelectRobotItem> list)
    {
        if (panelSelectRobot != null)
        {
            panelSelectRobot.Show(list);
        }
    }

    public void OnRecvSelectRobotComplete(int robotNum)
    {
        if (panelSelectRobot != null)
        {
            panelSelectRobot.Dismiss();
        }
    }

    /// <summary>
    /// Only the player who asked to surrender sees a message: code 1 rejects the room type, and
    /// code 2 shows the seconds left. Other codes show nothing.
    /// </summary>
    public void OnRecvPlayerAdmitDefeatFailed(int failedStatusCode, int surrenderPlayerId, int leftTime)
    {
        if (NetManager.Instance().userData.userid == surrenderPlayerId)
        {
            switch (failedStatusCode)
            {
                case 1:
                    CommonFunc.ShowMessage("对不起，此房间类型不支持投降", 0);
                    break;
                case 2:
                    CommonFunc.ShowMessage("对不起，游戏开始5分钟后才可以投降，还剩" + leftTime.ToString() + "秒", 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Called before each state change so no dialog from the previous phase stays open.
    /// </summary>
    private void DismissPanelDialog()
    {
        panelActionCard.Dismiss();
        panelSpiceUpgrade.Dismiss();
        panelSpiceOverflow.Dismiss();
        panelPlayerAcitonHint.Dismiss();
    }

    /// <summary>
    /// Linear search by user id. It returns null when nothing matches or the list is null or empty.
    /// </summary>
    public Spice_PlayerData GetPlayerDataByUserid(int userid)
    {
        if (playerDataList == null || playerDataList.Count <= 0)
        {
            return null;
        }
        foreach (Spice_PlayerData spicePlayer in playerDataList)
        {
            if (spicePlayer.userid == userid)
            {
                return spicePlayer;
            }
        }
        return null;
    }

    /// <summary>
    /// Panels with no player data, such as hidden or preview seats, are skipped. It returns null
    /// when no panel matches.
    /// </summary>
    public Spice_PanelPlayer GetPanelPlayerByUserid(int userid)
    {
        foreach (Spice_PanelPlayer panelPlayer in panelPlayerList)
        {
            if (panelPlayer.GetPlayerData() != null && panelPlayer.GetPlayerData().userid == userid)
            {
                return panelPlayer;
            }
        }
        return null;
    }

    public Spice_PanelPlayer GetPanelPlayerByActionNo(int actionNo)
    {
        foreach (Spice_PanelPlayer panelPlayer in panelPlayerList)
        {
            if (panelPlayer.GetPlayerData() != null && panelPlayer.GetPlayerData().actionNo == actionNo)
            {
                return panelPlayer;
            }
        }
        return null;
    }

    public void SetMasterUserid(int masterUserid)
    {
        this.masterUserid = masterUserid;
    }

    public int GetMasterUserid()
    {
        return masterUserid;
    }

    public void SetCurrentUserid(int currentUserid)
    {
        this.currentUserid = currentUserid;
    }

    public int GetCurrentUserid()
    {
        return currentUserid;
    }

    public Spice_TableData GetTableData()
    {
        return tableData;
    }

    public List<Spice_PlayerData> GetPlayerDataList()
    {
        return playerDataList;
    }
    
    public bool IsMasterAction()
    {
        return masterUserid == currentUserid;
    }

    /// <summary>
    /// Needs 6 score cards to end with 2 or 3 players and 5 with any other count. The test is exact
    /// equality; for example, with 4 players, anyone holding 5 cards makes this true.
    /// </summary>
    public bool IsLastRound()
    {
        bool isLastRound = false;

        int numOfPlayer = GetPlayerDataList().Count;
        int numOfScoreCardWon = ((numOfPlayer == 2 || numOfPlayer == 3) ? 6 : 5);

        foreach (Spice_PlayerData player in playerDataList)
        {
            if (player.scoreCards.Count == numOfScoreCardWon)
            {
                isLastRound = true;
            }
        }

        return isLastRound;
    }

    public bool IsGameOver()
    {
        return isGameOver;
    }

    /// <summary>
    /// Returns -1 when no player is acting or the acting id is not in the list.
    /// </summary>
    public int GetCurrentActionNo()
    {
        int myActionNo = -1;
        Spice_PlayerData currentPlayer = GetPlayerDataByUserid(currentUserid);
        if (currentPlayer != null)
        {
            myActionNo = currentPlayer.actionNo;
        }

        return myActionNo;
    }

    public void DebugLog(string msg)
    {
    }

    //按照玩家行动顺序排序，主动玩家排在最前
    private void SortPlayersByActionNo()
    {
        // Sorts a copy, so the list passed to InitPanelPlayerInfo, such as the one in the recovery
        // data, keeps its order.
        List<Spice_PlayerData> sortList = new List<Spice_PlayerData>(playerDataList);//复制列表
        if (playerDataList != null && playerDataList.Count > 0)
        {
            // Sorts by action number, lowest first, then moves the master to the front. Example:
            // action numbers 0, 1, 2 with the master at 2 gives master, 0, 1.
            sortList.Sort((Spice_PlayerData a, Spice_PlayerData b) =>
            {
                return a.actionNo.CompareTo(b.actionNo);
            });

            //将主动玩家调到最前面
            Spice_PlayerData masterPlayer = GetPlayerDataByUserid(masterUserid);
            sortList.Remove(masterPlayer);
            sortList.Insert(0, masterPlayer);
        }
        playerDataList = sortList;
    }

    /// <summary>
    /// 判断当前游戏处于什么模式
    /// </summary>
    /// <param name="modes"></param>
    /// <returns></returns>
    public bool IsRunMode(params RunMode[] modes)
    {
        // True if the current mode equals any argument; no arguments gives false.
        foreach(RunMode mode in modes)
        {
            if (runMode == mode)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 设置游戏模式
    /// </summary>
    /// <param name="mode"></param>
    public static void SetRunMode(RunMode mode)
    {
        // Static, so every instance sees the change and it lasts across scene loads.
        Spice_Game.runMode = mode;
    }

    public void OnClick_Chat()
    {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_common");
        // The click sound always plays, but chat opens only in online or watch mode.
        if (IsRunMode(RunMode.Online, RunMode.Watch))
        {
            CommonFunc.ShowChatDlg(CommonFunc.GetChatParentPathInScene());
        }
    }

    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // Needs a seat panel for the receiver. A sender with no panel animates from watchPosition
        // instead.
        if(receiveGiftData == null || GetPanelPlayerByUserid(receiveGiftData.targetuserid) == null)
        {
            return;
        }

        Transform fromTransform = null;
        if (GetPanelPlayerByUserid(receiveGiftData.userid) == null)
        {
            fromTransform = watchPosition;
        }
        else
        {
            fromTransform = GetPanelPlayerByUserid(receiveGiftData.userid).imageSkin.transform;
        }

        Transform toTransform = GetPanelPlayerByUserid(receiveGiftData.targetuserid).imageSkin.transform;
        if(fromTransform != null && toTransform != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(fromTransform.position, toTransform.position, receiveGiftData.giftid);
        }
    }

    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null || GetPanelPlayerByUserid(receiveGiftData.targetuserid) == null)
        {
            return;
        }

        // Looks up the gift dialog by scene path on each call and does nothing if it or its
        // component is missing.
        GameObject giftGameObject = GameObject.Find("Canvas/ImageGift");
        if (giftGameObject != null)
        {
            GiftDlg giftDlg = giftGameObject.GetComponent<GiftDlg>();//获得已经挂载的组件
            if (giftDlg != null)
            {
                giftDlg.StartArtSendGiftAnim(GetPanelPlayerByUserid(receiveGiftData.targetuserid).imageSkin.transform, receiveGiftData.giftid);//艺术道具
            }
        }
    }

    public void OnRecvFlushRoomPlayers()
    {
        // Applies each roster member's offline flag to their seat panel; members with no panel are
        // skipped.
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            Spice_PanelPlayer panelPlayer = GetPanelPlayerByUserid(roomMemberData.userid);
            if(panelPlayer != null)
            {
                panelPlayer.UpdatePlayerOfflineStatus(roomMemberData.offLine);
            }
        }
    }

    /// <summary>
    /// Returns the offline fallback for an offline member, the room timeout for an online one, and
    /// 0 for an id not in the roster.
    /// </summary>
    private int GetCountDownTime(int playerId)
    {
        int countDownTime = 0;
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (playerId == roomMemberData.userid)
            {
                if (roomMemberData.offLine)
                {
                    countDownTime = ACTION_TIMEOUT_OFFLINE;
                    break;
                }
                else
                {
                    countDownTime = NetManager.Instance().userData.curRoomData.timeOut;
                    break;
                }
            }
        }
        return countDownTime;
    }

    public void StopAllPlayersCountDown()
    {
        foreach (Spice_PanelPlayer panelPlayer in panelPlayerList)
        {
            // Null entries in the panel list are skipped.
            if (panelPlayer != null)
            {
                panelPlayer.StopCountDown();
            }
        }
    }

    //由于播放退还香料的延迟，将创建退还动画部分提前
    public void CreateAnimSendbackSpice(int userid, List<Spice_AnimSpiceObject> allObjectSpiceList)
    {
        // Each call replaces the stored animation. It is never cleared, so later sendbacks reuse
        // the last one built.
        animSendbackSpice = new Spice_AnimSendbackSpice(allObjectSpiceList);
    }
}
